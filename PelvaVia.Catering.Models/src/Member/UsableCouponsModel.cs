using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models.Member
{
    /// <summary>
    /// Coupon usable on an order; deno is an int here, while MemberModel_Coupon holds it as a
    /// double.
    /// </summary>
    public class UsableCouponsModel
    {
        /// <summary>
        /// 优惠券ID
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// 优惠券code
        /// </summary>
        public string coupon_id { get; set; }

        /// <summary>
        /// 优惠券标题
        /// </summary>
        public string title { get; set; }

        /// <summary>
        /// 抵用金额
        /// </summary>
        public int deno { get; set; }
    }
}
