/*
 * Request body holding a list of payment-type entries, each pairing an integer payment type ID
 * with that type's share as a double.
 */
using System.Collections.Generic;
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models.Requests
{
    public class addPaymentPercentRequest
    {
        /// <summary>
        /// Nothing here checks that the shares add up to any total.
        /// </summary>
        public List<addPaymentPercent> list { get; set; }
    }

    public class addPaymentPercent
    {
        /// <summary>
        /// 支付类型ID
        /// </summary>
        public int pmtypeid { get; set; }
        /// <summary>
        /// 支付类型占比
        /// </summary>
        public double pmtypepercent { get; set; }
    }
}
