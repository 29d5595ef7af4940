/*
 * Puts four Alipay response shapes under one alipay property, next to a trade_status string, so
 * one object can carry any of them. Each nested property stays null unless it is assigned. Every
 * amount field is a string, so callers must parse it before doing arithmetic.
 */
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models
{
    public class AliPayClassModel : ApiModel
    {
        public AliPayClass alipay { get; set; }

        public string trade_status { get; set; }
    }

    public class AliPayClass
    {

        public AlipayRefundResponse alipay_trade_refund_response { get; set; }

        public AlipayTradeFastpayRefundQueryResponse alipay_trade_fastpay_refund_query_response { get; set; }

        public AlipayTradeQueryResponse alipay_trade_query_response { get; set; }

        public AlipayTradePayResponse alipay_trade_pay_response { get; set; }
    }

    public class AlipayRefundResponse
    {
        public string send_back_fee { get; set; }
    }

    public class AlipayTradeFastpayRefundQueryResponse
    {
        /// <summary>
        /// code is also text here, so a caller checks it by string comparison, not as a number.
        /// </summary>
        public string code { get; set; }

        public string send_back_fee { get; set; }
    }

    public class AlipayTradeQueryResponse
    {
        public string receipt_amount { get; set; }

        public string total_amount { get; set; }
    }

    public class AlipayTradePayResponse
    {
        public string receipt_amount { get; set; }
    }
}
