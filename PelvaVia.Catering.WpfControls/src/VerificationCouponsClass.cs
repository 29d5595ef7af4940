namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// Coupon codes used when a coupon is verified (written off).
    /// </summary>
    public class VerificationCouponsClass
    {
        /// <summary>
        /// 优惠券类型 (coupon_type): 1=代金券, 2=菜品券
        /// </summary>
        public enum CouponsCategoryClass
        {
            voucher = 1,
            dishs = 2
        }
    }
}
