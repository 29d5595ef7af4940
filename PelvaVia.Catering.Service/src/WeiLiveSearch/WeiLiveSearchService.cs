/*
 * Offers member search calls for charge records, consumption and activities over a single
 * WeiLiveSearchApi instance. Each method forwards its request and isBlock unchanged and returns
 * the API's model, or null if the call throws.
 */
using Pelvavia.Catering.Api.WeiLiveSearch;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models;
namespace PelvaVia.Catering.Service.WeiLiveSearch
{
    public class WeiLiveSearchService
    {
        /// <summary>
        /// One instance per service object, shared by all three methods.
        /// </summary>
        WeiLiveSearchApi weiLiveSearchApi = new WeiLiveSearchApi();
        /// <summary>
        /// 获取充值记录
        /// </summary>
        /// <param name="mcr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public MemChargeReturnsModel GetChargeList(MemChargeRequests mcr, bool isBlock = true)
        {
            try
            {
                // isBlock defaults to true here but to false for the two queries below.
                return weiLiveSearchApi.ChargeList(mcr, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 消费查询
        /// </summary>
        /// <param name="cvr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public PelvaVia.Catering.Models.SettleAccounts.ConsumeViewReturnInfoModel GetConsumeView(PelvaVia.Catering.Models.SettleAccounts.ConsumeViewRequest cvr, bool isBlock = false)
        {
            try
            {
                // Both types come from the SettleAccounts namespace and are spelled out in full in
                // the signature.
                return weiLiveSearchApi.ConsumeView(cvr, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 会员活动查询
        /// </summary>
        /// <param name="alr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public PelvaVia.Catering.Models.Member.ActivityListInfoModel GetActivityList(PelvaVia.Catering.Models.Member.ActivityListRequest alr, bool isBlock = false)
        {
            try
            {
                // The request and result types are from the Member namespace; the model is
                // returned as the API built it.
                return weiLiveSearchApi.ActivityList(alr, isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
