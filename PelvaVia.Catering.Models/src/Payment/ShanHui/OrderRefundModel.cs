namespace PelvaVia.Catering.Models.Payment.ShanHui
{
    /// <summary>
    /// 闪惠订单退款返回Model
    /// </summary>
    public class OrderRefundModel
    {
        /// <summary>
        /// 退款信息
        /// 商户自定义
        /// eg:Pass
        /// </summary>
        public string refundMsg
        {
            get;
            set;
        }
        /// <summary>
        /// 退款状态
        /// 0表示取消成功
        /// 非0表示取消失败,通过refund_msg返回具体原因
        /// eg:1
        /// </summary>
        public int refundStatus
        {
            // 0 means the cancel succeeded. Any other value is a failure, and refundMsg holds the
            // reason.
            get;
            set;
        }
    }
}
