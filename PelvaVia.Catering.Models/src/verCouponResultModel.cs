/*
 * An ApiModel response whose info carries coupon codes, a deal title, id and double value, a
 * message, a poiid string and an integer result.
 */
using PelvaVia.Catering.Models.Common;
using System.Collections.Generic;

namespace PelvaVia.Catering.Models
{
    public class VerCouponResultModel : ApiModel
    {
        public VerCouponResult info { get; set; }
    }

    public class VerCouponResult
    {
        public List<string> couponCodes { get; set; }

        public string dealTitle { get; set; }

        public int dealid { get; set; }

        public double dealValue { get; set; }

        public string message { get; set; }

        public string poiid { get; set; }

        public int result { get; set; }
    }
}
