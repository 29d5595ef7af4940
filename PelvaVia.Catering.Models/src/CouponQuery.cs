/*
 * Query pairing a coupon code with a bill number, both strings.
 */
namespace PelvaVia.Catering.Models
{
    public class CouponQuery
    {
        public string couponcode { get; set; }
        public string billno { get; set; }
    }
}
