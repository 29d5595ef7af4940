using PelvaVia.Catering.Api;
using PelvaVia.Catering.Commons;

namespace Tiktok
{
    /// <summary>
    /// The Tiktok (抖音) group-buying coupon calls of TiktokCouponsPay, sent to the api_url server:
    /// prepare (look the code up), verify (redeem it), query and cancel (undo a redemption).
    /// Any exception gives null, which the window reads as no answer.
    /// </summary>
    public class TradeService : BaseApi
    {
        public fulfilmentPrepareResult GetTiktokFulfilmentPrepare(fulfilmentPrepareRequests req, bool isBlock = true)
        {
            try
            {
                return Get<fulfilmentPrepareResult>(GetApiUrl(ApiURL, Public.ServerIP), "tiktok.fulfilmentPrepare", req, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        public fulfilmentVerifyResult GetTiktokFulfilmentVerify(fulfilmentVerifyRequests req, bool isBlock = true)
        {
            try
            {
                return Get<fulfilmentVerifyResult>(GetApiUrl(ApiURL, Public.ServerIP), "tiktok.fulfilmentVerify", req, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        public fulfilmentQueryResult GetTiktokFulfilmentQuery(fulfilmentQueryRequests req, bool isBlock = true)
        {
            try
            {
                return Get<fulfilmentQueryResult>(GetApiUrl(ApiURL, Public.ServerIP), "tiktok.fulfilmentQuery", req, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        public fulfilmentCancelResult GetTiktokFulfilmentCancel(fulfilmentCancelRequests req, bool isBlock = true)
        {
            try
            {
                return Get<fulfilmentCancelResult>(GetApiUrl(ApiURL, Public.ServerIP), "tiktok.fulfilmentCancel", req, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
