namespace PelvaVia.Catering.Models.Member
{
    /// <summary>
    /// 会员充值预览Request类
    /// </summary>
    public class ChargePreviewRequest
    {
        /// <summary>
        /// 是否储值卡 1:是 0:否
        /// </summary>
        public int isstorecard { get; set; }
        /// <summary>
        /// 会员卡号
        /// </summary>
        public string cno { get; set; }
        /// <summary>
        /// 门店ID
        /// </summary>
        public string shop_id { get; set; }
        /// <summary>
        /// Cashier id, sent as a string here while UseCouponCodeClass uses a long.
        /// </summary>
        public string cashier_id { get; set; }
        /// <summary>
        /// 充值金额（单位：分）
        /// </summary>
        public int money { get; set; }
        /// <summary>
        /// 充值类型，定制卡用（CRM加）默认0
        /// </summary>
        public int charge_type { get; set; }
        /// <summary>
        /// 备注,定制卡用，默认为空
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        /// 业务ID 防止重复发送
        /// </summary>
        public string biz_id { get; set; }
        /// <summary>
        /// 搞活动需要给用户发的金额 单位：分
        /// </summary>
        public int reward_money { get; set; }
        /// <summary>
        /// 是否DIY 1-是 0-否
        /// </summary>
        public int is_diy { get; set; }
        /// <summary>
        /// 推荐人手机号
        /// </summary>
        public string recommenderecode { get; set; }
        /// <summary>
        /// Recharge rule id.
        /// </summary>
        public string rule_id { get; set; }
    }
}
