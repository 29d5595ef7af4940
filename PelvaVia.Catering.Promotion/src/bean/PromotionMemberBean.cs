/*
 * Carries a promotion's member restriction: a limit mode string, the member list and the coupon
 * list used for high/low grade coupons. Each has a get/set pair over the same property.
 */
using PelvaVia.Catering.Models;
using System.Collections.Generic;

namespace PelvaVia.Catering.Promotion.bean
{
    public class PromotionMemberBean
    {
        public string memberLimit { get; set; }		//会员限制    规则的 type 为 price 的会员的具体信息
        public string[] memberList { get; set; }	//会员列表	 限制的会员手机号码 [手机号码]
	
        /// <summary>
        /// The list is null until set, so callers that iterate it must check for null first.
        /// </summary>
        public List<HighGradeCouponBean> highGradeCouponList { get; set; } //高低级优惠券用到的信息

        public string getMemberLimit()
        {
            return memberLimit;
        }

        public void setMemberLimit(string memberLimit)
        {
            this.memberLimit = memberLimit;
        }

        public string[] getMemberList()
        {
            return memberList;
        }

        public void setMemberList(string[] memberList)
        {
            this.memberList = memberList;
        }

        /// <summary>
        /// This returns the stored list itself, so items a caller adds or removes are seen by every
        /// holder of this bean.
        /// </summary>
        public List<HighGradeCouponBean> getHighGradeCouponList() {
            return highGradeCouponList;
        }

        public void setHighGradeCouponList(List<HighGradeCouponBean> highGradeCouponList) {
            this.highGradeCouponList = highGradeCouponList;
        }
    }
}
