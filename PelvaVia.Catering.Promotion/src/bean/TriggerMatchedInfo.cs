/*
 * Records what a single trigger entry matched in an order: quantities by key, the TriggerDataBean
 * entry itself, and the dishes that satisfied it. TriggerAllMatchedInfo keeps these in
 * triggerMatchedInfoList.
 */
using System;
using System.Collections.Generic;

namespace PelvaVia.Catering.Promotion.bean
{
    public class TriggerMatchedInfo
    {
        /// <summary>
        /// 此项没用
        /// </summary>
        public double isMatched { get; set; }

        /**
         * {money:120}
         */
        public IDictionary<String, double> matchedItems { get; set; }

        /// <summary>
        /// 被匹配到的项目
        /// </summary>
        public TriggerDataBean triggerDataItem { get; set; }

        /// <summary>
        ///  被匹配到的项目菜品 比如triggerDataItem是   {matchedDishes : [{num:1,post:costomizeName1,price:5},{num:1,post:costomizeName2,price:15}]
        /// </summary>
        public List<DishesBean> matchedDishes { get; set; }

        /// <summary>
        /// isMatched here is a double, unlike the bool flag in TriggerAllMatchedInfo, and it
        /// defaults to 0.
        /// </summary>
        public double getIsMatched()
        {
            return isMatched;
        }

        public void setIsMatched(double isMatched)
        {
            this.isMatched = isMatched;
        }

        /// <summary>
        /// The map's keys follow the money/dish pattern from TriggerAllMatchedInfo. For example,
        /// {A:3} records three portions of dish A for this entry. The stored dictionary is
        /// returned, not a copy.
        /// </summary>
        public IDictionary<String, double> getMatchedItems()
        {
            return matchedItems;
        }

        public void setMatchedItems(IDictionary<String, double> matchedItems)
        {
            this.matchedItems = matchedItems;
        }

        public TriggerDataBean getTriggerDataItem()
        {
            return triggerDataItem;
        }

        public void setTriggerDataItem(TriggerDataBean triggerDataItem)
        {
            this.triggerDataItem = triggerDataItem;
        }

        /// <summary>
        /// The dishes that satisfied this entry, returned by reference, so one DishesBean may be
        /// shared with the order's own list.
        /// </summary>
        public List<DishesBean> getMatchedDishes()
        {
            return matchedDishes;
        }

        public void setMatchedDishes(List<DishesBean> matchedDishes)
        {
            this.matchedDishes = matchedDishes;
        }
    }
}
