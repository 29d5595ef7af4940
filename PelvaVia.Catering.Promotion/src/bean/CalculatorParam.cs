/*
 * Bundles the inputs for a promotion calculation: promotion and manual-promotion text, the member,
 * the dish lines, the total, source codes, shop identifiers and chosen promotion ids. Each
 * property also has a get/set method pair that reads or writes the same auto-property, so both
 * styles see one value.
 */
using PelvaVia.Catering.Models;
using System.Collections.Generic;

namespace PelvaVia.Catering.Promotion.bean
{
    public class CalculatorParam
    {
        public string promotionInfo { get; set; }
        public MemberBean memberInfo { get; set; }
        public List<DishesBean> dishesList { get; set; }
        /// <summary>
        /// Starts at -1, not 0, until a total is set.
        /// </summary>
        public double totalPrice { get; set; } = -1;
        public int source { get; set; }

        /// <summary>
        /// Kept apart from source; setting one does not change the other.
        /// </summary>
        public List<int> sourceList { get; set; }
        public OgnInfo ognInfo { get; set; }
        public string manualPromotionInfo { get; set; }
        /// <summary>
        /// Promotion ids held as strings, the same form ManualPromotionControl publishes.
        /// </summary>
        public List<string> selectedPromotionIds { get; set; }
        #region 
        /// <summary>
        /// The setters store the reference they are given; lists and beans are not copied, so later
        /// changes made by the caller show through here.
        /// </summary>
        public string getPromotionInfo()
        {
            return promotionInfo;
        }

        public void setPromotionInfo(string promotionInfo)
        {
            this.promotionInfo = promotionInfo;
        }

        public MemberBean getMemberInfo()
        {
            return memberInfo;
        }

        public void setMemberInfo(MemberBean memberInfo)
        {
            this.memberInfo = memberInfo;
        }

        public List<DishesBean> getDishesList()
        {
            return dishesList;
        }

        public void setDishesList(List<DishesBean> dishesList)
        {
            this.dishesList = dishesList;
        }

        public double getTotalPrice()
        {
            return totalPrice;
        }

        public void setTotalPrice(double totalPrice)
        {
            this.totalPrice = totalPrice;
        }

        public int getSource()
        {
            return source;
        }

        public void setSource(int source)
        {
            this.source = source;
        }

        public OgnInfo getOgnInfo()
        {
            return ognInfo;
        }

        public void setOgnInfo(OgnInfo ognInfo)
        {
            this.ognInfo = ognInfo;
        }

        public string getManualPromotionInfo()
        {
            return manualPromotionInfo;
        }

        public void setManualPromotionInfo(string manualPromotionInfo)
        {
            this.manualPromotionInfo = manualPromotionInfo;
        }
        public List<string> getSelectedPromotionIds()
        {
            return selectedPromotionIds;
        }

        public void setSelectedPromotionIds(List<string> selectedPromotionIds)
        {
            this.selectedPromotionIds = selectedPromotionIds;
        }

        public List<int> getSourceList()
        {
            return sourceList;
        }

        public void setSourceList(List<int> sourceList)
        {
            this.sourceList = sourceList;
        }
        #endregion 
    }
}
