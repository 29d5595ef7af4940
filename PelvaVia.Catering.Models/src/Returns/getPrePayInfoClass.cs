/*
 * Describes a pre-payment reply as an ApiModel holding a list of order-number and amount entries,
 * plus a small request shape carrying an order number and a bill id.
 */
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Returns
{
    public class getPrePayInfoClass : Common.ApiModel
    {
        public List<getPrePayInfoRetrnsClass> list { get; set; }
    }


    public class getPrePayInfoRetrnsClass
    {
        public string bizOrderNo { get; set; }

        public string finalOrderNo { get; set; }

        public double amount { get; set; }
    }

    /// <summary>
    /// 解码报文
    /// </summary>
    public class getPrePayInfoRequestsClass
    {
        public string orderNo { get; set; }

        public string billid { get; set; }
    }
}
