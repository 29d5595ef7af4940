/*
 * Response that extends ApiModel with one CouponData record, which puts deal details, a message
 * and an integer result in the same object.
 */
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models
{
    public class CouponDataModel: ApiModel
    {
        public CouponData info { get; set; }
    }
    public class CouponData {
        public int count { get; set; }
        public double couponBuyPrice { get; set; }
        public int couponCancelStatus { get; set; }
        public string couponCode { get; set; }
        public string couponEndTime { get; set; }
        public string dealBeginTime { get; set; }
        public int dealId { get; set; }
        public string dealTitle { get; set; }
        public double dealValue { get; set; }
        public double dealPrice { get; set; }

        public string message { get; set; }
        /// <summary>
        /// minConsume is an int while the price and value fields are double, so a fractional
        /// minimum cannot be stored here.
        /// </summary>
        public int minConsume { get; set; }
        public int result { get; set; }
        public int volume { get; set; }
        public double singleValue { get; set; }
    }
}
