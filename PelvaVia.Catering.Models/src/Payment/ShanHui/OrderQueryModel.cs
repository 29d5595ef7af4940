namespace PelvaVia.Catering.Models.Payment.ShanHui
{
    /// <summary>
    /// 订单查询返回Model
    /// </summary>
    public class OrderQueryModel
    {
        /// <summary>
        /// 用户付款时间
        /// 毫秒时间戳
        /// eg:1400663722000
        /// </summary>
        public long payTime { get; set; }
        /// <summary>
        /// 订单手机号信息
        /// </summary>
        public string phoneNo { get; set; }
        /// <summary>
        /// 用户支付订单成功后，返回给用户的优惠券名称。多个优惠券会以英文逗号“,”分隔
        /// 闪惠类优惠券名称
        /// 订单优惠券标题
        /// 可能为空
        /// eg:1元代金,2元代金
        /// </summary>
        public string couponOfferTitles { get; set; }
        /// <summary>
        /// 点评订单ID
        /// eg:13476343942761
        /// </summary>
        public string dpOrderCode { get; set; }
        /// <summary>
        /// 用户可见的订单号，是到店凭证
        /// eg:813612966239102
        /// </summary>
        public string serialNumber { get; set; }
        /// <summary>
        /// 商户传入订单ID
        /// eg:1284930312313510
        /// </summary>
        public string vendorOrderId { get; set; }
        /// <summary>
        /// 订单状态
        /// -1：未付款
        /// 0：已付款
        /// 1：已使用
        /// 2：退款中
        /// 3：已退款
        /// 4：预约退款中（仅预约单会有状态4）
        /// eg:1
        /// </summary>
        public int status { get; set; }
        /// <summary>
        /// 活动金额
        /// eg:1284.00
        /// </summary>
        public double activityAmount { get; set; }
        /// <summary>
        /// 商家活动优惠金额
        /// eg:5.00
        /// </summary>
        public double vendorActivityAmount { get; set; }
        /// <summary>
        /// 点评红包抵扣金额
        /// eg:3.00
        /// </summary>
        public double huiActivityAmount { get; set; }
        /// <summary>
        /// 订单原价
        /// eg:1290.00
        /// </summary>
        public double originalAmount { get; set; }
        /// <summary>
        /// 实际支付总额
        /// eg:1282.00
        /// </summary>
        public double userPayAmount { get; set; }
        /// <summary>
        /// 商家支付的代金券的补贴总额
        /// eg:10.00
        /// </summary>
        public double vendorDiscountAmount { get; set; }
        /// <summary>
        /// 可以给用户发放的代金券总额
        /// eg:9.00
        /// </summary>
        public double vendorNoDiscountAmount { get; set; }
        /// <summary>
        /// 是否可以确认
        /// </summary>
        public bool canConfirm { get; set; }
        /// <summary>
        /// 是否可以退款
        /// </summary>
        public bool canRefund { get; set; }
    }
}
