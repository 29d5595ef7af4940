/*
 * Member query calls for charge and bonus details, aggregated consumption search and the activity
 * list, each a BaseApi.Get POST to ApiURL with its host replaced by Public.ServerIP. Each returns
 * its typed model, or null on failure.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.SettleAccounts;
namespace Pelvavia.Catering.Api.WeiLiveSearch
{
    public class WeiLiveSearchApi : PelvaVia.Catering.Api.BaseApi
    {
        /// <summary>
        /// 会员充值赠送详情接口
        /// </summary>
        /// <param name="mcr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public MemChargeReturnsModel ChargeList(MemChargeRequests mcr, bool isBlock)
        {
            // Any exception here, including a URL parse failure in GetApiUrl, becomes null, the
            // same result Get gives for its own failures.
            try
            {
                return Get<MemChargeReturnsModel>(GetApiUrl(ApiURL, Public.ServerIP), "chargeList", mcr, "post", isBlock);
            }
            catch { return null; }
        }
        /// <summary>
        /// 聚合搜索
        /// </summary>
        /// <param name="cvr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ConsumeViewReturnInfoModel ConsumeView(ConsumeViewRequest cvr, bool isBlock)
        {
            try
            {
                // The request model's properties are serialized as the JSON body of the
                // "consumeView" method.
                return Get<ConsumeViewReturnInfoModel>(GetApiUrl(ApiURL, Public.ServerIP), "consumeView", cvr, "post", isBlock);
            }
            catch { return null; }
        }

        /// <summary>
        /// 会员活动列表接口
        /// </summary>
        /// <param name="alr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ActivityListInfoModel ActivityList(ActivityListRequest alr, bool isBlock)
        {
            try
            {
                // The activity list reply is deserialized into ActivityListInfoModel, or null
                // comes back if the call fails.
                return Get<ActivityListInfoModel>(GetApiUrl(ApiURL, Public.ServerIP), "activityList", alr, "post", isBlock);
            }
            catch { return null; }
        }
    }
}
