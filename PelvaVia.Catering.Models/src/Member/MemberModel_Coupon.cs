namespace PelvaVia.Catering.Models.Member
{
    /// <summary>
    /// Coupon as held on an order. deno is stored in cents, so 1 yuan is 100. discountRate is a
    /// percentage, so an 80% price is stored as 80.
    /// </summary>
    public class MemberModel_Coupon
    {
        /// <summary>
        /// 优惠券活动规则，0：通用券，用户领取就能获得的；1：渠道券，用户需要从多个渠道扫码才能获得。  
        /// </summary>
        public int attribute { get; set; }
        /// <summary>
        /// 优惠券模板ID
        /// </summary>
        public string template_id { get; set; }
        /// <summary>
        /// 优惠券ID
        /// </summary>
        public string couponId { get; set; }
        /// <summary>
        /// 优惠券标题名称，用于前端页面显示的优惠券名称，如1元抵用券，8折优惠券，满50-10的优惠红包
        /// </summary>
        public string title { get; set; }
        /// <summary>
        /// 优惠券抵用金额，前端填1元，这里则填100
        /// </summary>
        public double deno { get; set; }
        /// <summary>
        /// 优惠券类型，1抵用|2折扣|3-满减
        /// </summary>
        public int type { get; set; }
        /// <summary>
        /// 优惠券折扣百分比，如8折折扣，这里就存80
        /// </summary>
        public int discountRate { get; set; }
        /// <summary>
        /// 优惠券折扣金额，如8折折扣，折扣优惠券这里不记录折扣金额
        /// </summary>
        public int sale_money { get; set; }
        /// <summary>
        /// 优惠券选菜限制类型 0:全场通用，1：限定活动类型，2：限定分类菜 ，4：限定菜品，99：无限制或全场通用（使用限制规则为空且优惠券为）
        /// </summary>
        public int limit_type { get; set; }
        /// <summary>
        /// 可使用优惠券的订单金额，如果此金额为0，则不限制，0也为默认值
        /// </summary>
        public double enable_amount { get; set; }
        /// <summary>
        /// 优惠券抵扣金额是否直接取用大于优惠券原始金额的行銷案金额
        /// </summary>
        public bool is_diy_deno { get; set; }
        /// <summary>
        /// Amount this coupon takes off the dishes; a separate value is kept for the CRM side.
        /// </summary>
        public double dishesCouponMoney { get; set; }
        public double dishesCouponMoneyForCrm { get; set; }
    }
}
