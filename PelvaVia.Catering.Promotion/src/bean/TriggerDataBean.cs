/*
 * Describes one trigger condition of a rule, with slots for a string array, a typed condition and
 * a dish list. The existing comments tie each slot to a rule type, but the class itself does not
 * stop several from being set at once.
 */
using System;
using System.Collections.Generic;

namespace PelvaVia.Catering.Promotion.bean
{
    public class TriggerDataBean
    {
        public String[] data { get; set; }                        // 规则的 type 为precondition的时候会有的
        public TriggerDataConditionsBean conditions { get; set; } // 规则的 type 为condition的时候会有的
        public List<TriggerDataDishesBean> dishes { get; set; }   // 规则的 type 为dishes的时候会有的
        public String[] dataWithDn { get; set; }                  // 当为菜品规则的时候，name，多重口味的菜品name 加上 duid
        // 当为重复参加的时候用到
        public String[] getData()
        {
            return data;
        }

        public void setData(String[] data)
        {
            this.data = data;
        }

        public TriggerDataConditionsBean getConditions()
        {
            return conditions;
        }

        public void setConditions(TriggerDataConditionsBean conditions)
        {
            this.conditions = conditions;
        }

        /// <summary>
        /// This returns the stored list itself, so dishes a caller adds become part of this
        /// condition.
        /// </summary>
        public List<TriggerDataDishesBean> getDishes()
        {
            return dishes;
        }

        public void setDishes(List<TriggerDataDishesBean> dishes)
        {
            this.dishes = dishes;
        }
    }
}
