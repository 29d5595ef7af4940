/*
 * Holds a coupon code with its count, several string identifiers and a double deal_price, all as
 * plain auto-properties with no logic.
 */
namespace PelvaVia.Catering.Models
{
    public class VirCoupon
    {
        /// <summary>
        /// 优惠码
        /// </summary>
        public string couponcode { get; set; }
        /// <summary>
        /// 数目
        /// </summary>
        public int count { get; set; }
        public string eid { get; set; }
        public string ename { get; set; }
        public string eorderid { get; set; }
        public string out_bill_no { get; set; }

        public double deal_price { get; set; }
    }
}
