/*
 * Coupon record mixing numeric types: due is decimal, dealValue and couponAmount are double,
 * ticket_amount and buluFlag are int, so arithmetic across them needs explicit casts.
 */
namespace PelvaVia.Catering.Models
{
    public class CouponInfo
    {
        public int ticket_amount { get; set; }
        public string couponCode { get; set; }
        public decimal due { get; set; }
        public double dealValue { get; set; }
        public string checktime { get; set; }
        public string couponId { get; set; }
        public string couponName { get; set; }
        public double couponAmount { get; set; }
        public int buluFlag { get; set; }

        public string verify_id { get; set; }
        public string encrypted_code { get; set; }
    }
}
