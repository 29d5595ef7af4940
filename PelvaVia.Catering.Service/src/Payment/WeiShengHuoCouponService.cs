/*
 * Verifies and redeems a coupon code through WeiShengHuoCouponApi, passing the request and isBlock
 * unchanged. Any exception becomes a null return.
 */
using Pelvavia.Catering.Api.Payment;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Payment.WeiShengHuo;

namespace PelvaVia.Catering.Service.Payment
{
    /// <summary>
    /// 微生活券
    /// </summary>
    public class WeiShengHuoCouponService
    {
        WeiShengHuoCouponApi weiShengHuoCouponApi = new WeiShengHuoCouponApi();
        /// <summary>
        /// 验券核销
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        public GatewayModel<UseCouponModel> UseCouponCode(UseCouponCodeClass requestModel, bool isBlock = true)
        {
            try
            {
                // A null here means the call threw, so callers must check for null before reading
                // the coupon result.
                return weiShengHuoCouponApi.UseCouponCode(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
