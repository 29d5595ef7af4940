/*
 * Sends the dealMutual request to the address built from the inherited ApiURL and Public.ServerIP,
 * and returns the typed rule response. It returns null instead when anything in building or
 * sending the request throws.
 */
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Api;
using PelvaVia.Catering.Commons;

namespace MemberDealMutual
{
    public class ApiClass : BaseApi
    {

        /// <summary>
        /// 会员相互干扰
        /// </summary>
        /// <param name="isstorecard"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public GatewayModel<MemberDealMutualRule> DealMutual(int isstorecard, bool isBlock)
        {
            try
            {
                // Only the store-card flag is sent, as an anonymous object with a single
                // isstorecard property. isBlock is passed straight on to Get.
                var pms = new { isstorecard = isstorecard };
                string posGetOperatorInfoUrl = base.GetApiUrl(ApiURL, Public.ServerIP);
                return Get<GatewayModel<MemberDealMutualRule>>(posGetOperatorInfoUrl, "dealMutual", pms, "post", isBlock, "utf-8", false, false);
            }
            catch
            {
                return null;
            }
        }
    }
}
