/*
 * Shapes a reply that carries, beside the ApiModel base members, a list of per-payment-type
 * entries, each giving a percentage, a name and an id.
 */
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Returns
{
    public class GetPaymentPercentReturnsModel : Common.ApiModel
    {
        public List<getPaymentPercentReturns> list { get; set; }
    }
    public class getPaymentPercentReturns
    {
        /// <summary>
        ///  收入比
        /// </summary>
        public double pmtypepercent { get; set; }

       /// <summary>
        ///支付方式名称
       /// </summary>
        public string pmtypename { get; set; }

       /// <summary>
        ///支付方式id
       /// </summary>
        public int pmtypeid { get; set; }
    }
}
