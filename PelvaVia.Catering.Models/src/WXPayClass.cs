/*
 * Three response models extend ApiModel for a micropay result, a refund and a refund query. All of
 * their fields are strings, including total_fee and refund_fee, so amounts must be parsed before
 * any arithmetic.
 */
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models
{
    public class WXPayMicropay : ApiModel
    {
        public string total_fee { get; set; }
        public string return_code { get; set; }
        public string result_code { get; set; }
        public string promotion_detail { get; set; }
        public string trade_state { get; set; }
    }

    public class WXPayRefund : ApiModel
    {
        public string return_code { get; set; }
        public string recall { get; set; }
        public string settlement_refund_fee { get; set; }//应结退款金额
        public string refund_fee { get; set; }//退款总金额
        public string result_code { get; set; }
    }

    public class WXRefundQuery : ApiModel
    {
        /// <summary>
        /// The _0 suffix is part of each member name, so name-matching deserializers fill these
        /// only from keys that carry it.
        /// </summary>
        public string refund_status_0 { get; set; }
        public string settlement_refund_fee_0 { get; set; }//应结退款金额
        public string refund_fee_0 { get; set; }//退款总金额
    }
}
