/*
 * Carries one coupon record as public settable properties with no logic or validation; prices are
 * doubles, counts and status codes are ints, and the begin and end times are kept as strings.
 */
namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Models
{
    public class CouponData
    {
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
        public int minConsume { get; set; }
        public int result { get; set; }
    }
}
