/*
 * Request body carrying only a coupon code string.
 */
namespace PelvaVia.Catering.Models
{
    public class CouponCodeReq
    {
        public string couponcode { get; set; }
    }
}
