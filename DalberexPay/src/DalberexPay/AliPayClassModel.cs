/*
 * Defines the response shapes that gateway calls are read into. AliPayClassModel wraps the pay and
 * pay-query payload, and DalberexRefundTradeModel wraps the refund and refund-query payload. Each
 * adds a "dalberex" object to the code and msg it inherits from ApiModel. DalberexPayService
 * copies a few of these fields into out parameters and treats code "0" as success.
 */
using PelvaVia.Catering.Models.Common;
using System;

namespace DalberexPay
{
    /// <summary>
    /// Response envelope for pay and pay-query calls. The payload sits under "dalberex"; code and msg
    /// come from ApiModel.
    /// </summary>
    public class AliPayClassModel : ApiModel
    {
        /// <summary>
        /// After a pay call the service copies merchantOrderId, traceNo and payChannel from here,
        /// each only when non-null; after a query it reads payStatusEnum and userRealPayAmount.
        /// </summary>
        public DalberexPayClass dalberex { get; set; }
    }
    public class DalberexPayClass
    {

        /// <summary>
        /// 支付流水号
        /// </summary>
        public string payOrderId { get; set; }
        /// <summary>
        /// 商户订单ID
        /// </summary>
        public string merchantOrderId { get; set; }
        /// <summary>
        /// Nullable, so a missing amount can be told apart from zero; the query path turns null
        /// into a receipt_amount of 0.
        /// </summary>
        public Nullable<Int64> userRealPayAmount { get; set; }
        public string paySubChannel { get; set; }
        public Nullable<Int64> discountAmount { get; set; }
        public string payWay { get; set; }
        public string remark { get; set; }
        public Nullable<Int64> totalAmount { get; set; }
        public string payChannelDesc { get; set; }
        /// <summary>
        /// Becomes the trade state returned by the query only when it is non-empty; otherwise that
        /// state stays "".
        /// </summary>
        public string payStatusEnum { get; set; }
        public string failReason { get; set; }
        public string payChannel { get; set; }
        public string traceNo { get; set; }
        public string qrcode { get; set; }
        public string payTime { get; set; }
        public string accNo { get; set; }
        public string payTxnId { get; set; }
        public string chnDownTxnId { get; set; }

        public string ccyEnum { get; set; }
        /// <summary>
        /// 实际付款金额
        /// </summary>
        public Nullable<Int64> realCcyAmt { get; set; } 
        /// <summary>
        /// 实际付款币种
        /// </summary>
        public string realCcy { get; set; }
    }


    public class DalberexRefundTradeModel : ApiModel
    {
        /// <summary>
        /// The refund call reads traceNo and refundStatusEnum from here; the refund query reads
        /// refundStatusEnum and, only when that is non-empty, realRefundAmount.
        /// </summary>
        public DalberexRefundPayClass dalberex { get; set; }
    }
    public class DalberexRefundPayClass
    {
        /// <summary>
        /// 支付流水号
        /// </summary>
        public string refundId { get; set; }
        /// <summary>
        /// 商户退款流水号
        /// </summary>
        public string merchantRefundNo { get; set; }
        /// <summary>
        /// 实际退款
        /// </summary>
        public Int64 realRefundAmount { get; set; }
        /// <summary>
        /// Unlike realRefundAmount above, this amount is nullable.
        /// </summary>
        public Nullable<Int64> refundAmount { get; set; }
        /// <summary>
        /// 退款状态
        /// </summary>
        public string refundStatusEnum { get; set; }
        public string traceNo { get; set; } 
        /// <summary>
        /// 0-成功 -1-失败
        /// </summary>
        public string resultCode { get; set; }
        public businessmsg businessMsg { get; set; }
    }
    public class businessmsg
    {
        public Int64 businessCode { get; set; }
        public string businessNote { get; set; }
    }
}
