namespace PelvaVia.Catering.Models.PayCenter
{
    /// <summary>
    /// Refund request sent to the pay centre. total_fee is in fen: a 5.00 yuan refund is 500.
    /// </summary>
    [System.Serializable]
    public class PayCenterRefundPay
    {
        /// <summary>
        /// 退款场景类型
        /// </summary>
        public string scene { get; set; }
        /// <summary>
        /// 预下单 业务系统订单号
        /// </summary>
        public string bizOrderNo { get; set; }
        /// <summary>
        /// 退款金额(分)
        /// </summary>
        public int total_fee { get; set; }
        /// <summary>
        /// 支付中心退款单号
        /// </summary>
        public string bizRefundOrderNo { get; set; }
        /// <summary>
        /// An int amount carried alongside total_fee. It has no comment of its own.
        /// </summary>
        public int amount { get; set; }
        /// <summary>
        /// 支付方式类型
        /// =2则为会员自己的卡
        /// =4会员卡，则上面支付宝传，科目号=3102(内部接口);微信传 s1 = '3102';（内部接口）
        /// =13则为授权运营商收款
        /// 支付宝传 . 科目号 - 3107（内部接口）
        /// </summary>
        public int pay_type_info { get; set; }
        /// <summary>
        /// 优惠规则ID | 定制化红包的误差值
        /// </summary>
        public string baId { get; set; }
        /// <summary>
        /// 商品标题
        /// </summary>
        public string productName { get; set; }
        /// <summary>
        /// 操作员编号
        /// </summary>
        public string operNo { get; set; }
    }

    /// <summary>
    /// 退款支付返回
    /// </summary>
    public class PayCenterRefundPayReturnModel : PelvaVia.Catering.Models.Common.ApiModel
    {
        /// <summary>
        /// 支付中心返回的json字符串
        /// </summary>
        public string bizData { get; set; }
        /// <summary>
        /// 转化类
        /// </summary>
        public PayCenterRefundPayReturn bizDataModel { get; set; }
    }

    /// <summary>
    /// Parsed refund result. refundStatus is a string: "1" accepted, "2" succeeded, "3" failed.
    /// Only "2" marks a completed refund.
    /// </summary>
    [System.Serializable]
    public class PayCenterRefundPayReturn
    {
        /// <summary>
        /// 退款结果状态 1 退款请求已受理 2 退款成功 3 退款失败 
        /// </summary>
        public string refundStatus { get; set; }
        /// <summary>
        /// 支付中心退款单号
        /// </summary>
        public string refundOrderNo { get; set; }
        /// <summary>
        /// 业务系统退款流水号
        /// </summary>
        public string bizRefundOrderNo { get; set; }
        /// <summary>
        /// 业务系统订单号
        /// </summary>
        public string bizOrderNo { get; set; }
        /// <summary>
        /// 优惠方案
        /// </summary>
        public string promotionDetail { get; set; }
        /// <summary>
        /// 交易金额(分)
        /// </summary>
        public int receiptRefundAmount { get; set; }
    }

}
