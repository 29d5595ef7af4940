// Stand-in for the cloud's coupon write-off (the maker's server): "usecouponcode" reads a coupon
// it holds (AddCoupon; coupon_status 3 unused, 1 written off), writes it off when is_verification
// is true (once: the deal id it gives is what a repeal names), and with repeal and that deal id
// puts it back to unused (the back checkout's undo, answered as the plain string the caller reads).
using System.Collections.Generic;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        private class StubCoupon
        {
            public string Code, Name, DealId, Owner;
            public int Type, TemplateId;
            public double Amount;
        }

        private readonly Dictionary<string, StubCoupon> coupons = new Dictionary<string, StubCoupon>();
        private int couponDeals;

        /// <summary>Adds a coupon: type 1 a voucher worth amount, 2 a dish coupon; ownerCardNo: the member who holds it ("getc2uinfo").</summary>
        public void AddCoupon(string code, string name, int type, double amount, int templateId, string ownerCardNo = null)
        {
            lock (sync)
                coupons[code] = new StubCoupon { Code = code, Name = name, Type = type, Amount = amount, TemplateId = templateId, Owner = ownerCardNo };
        }

        void RegisterCoupon()
        {
            Handle("usecouponcode", biz =>
            {
                StubCoupon coupon;
                if (!coupons.TryGetValue((string)biz["coupon_code"] ?? "", out coupon))
                    return Gateway(6001, "no coupon " + biz["coupon_code"]);
                if ((bool?)biz["repeal"] == true)
                {
                    if (coupon.DealId == null || coupon.DealId != (string)biz["deal_id"])
                        return Gateway(6003, "coupon " + coupon.Code + " has no write-off " + biz["deal_id"]);
                    coupon.DealId = null;
                    return Gateway(0, "", "SUCCESS");
                }
                string verification = null;
                if ((bool?)biz["is_verification"] == true)
                {
                    if (coupon.DealId != null)
                        return Gateway(6002, "coupon " + coupon.Code + " is already written off");
                    coupon.DealId = "CD" + (++couponDeals);
                    verification = "SUCCESS";
                }
                return Gateway(0, "", new
                {
                    coupon_code = coupon.Code, coupon_name = coupon.Name, coupon_type = coupon.Type, coupon_amount = coupon.Amount,
                    template_id = coupon.TemplateId, coupon_status = coupon.DealId == null ? 3 : 1, deal_id = coupon.DealId,
                    verification_result = verification, shop_list = new[] { "ALL" }, max_use = 1, mix_use = 1, sale_money = -1
                });
            });
        }
    }
}
