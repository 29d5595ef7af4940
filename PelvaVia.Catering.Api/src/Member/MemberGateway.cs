/*
 * Reads and edits member grade rules through the server. Both methods build the address from
 * ApiURL and Commons.Public.ServerIP on each call and return the reply in a GatewayModel wrapper.
 * Each forwards isBlock to the inherited Get and returns null on any exception.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Member;
using System.Windows;
using PelvaVia.Catering.Api;
using Commons = PelvaVia.Catering.Commons;

namespace Pelvavia.Catering.Api.Member
{
    /// <summary>
    /// 会员统一网关
    /// </summary>
    public class MemberGateway:BaseApi
    {
        /// <summary>
        /// 获取会员等级配置
        /// </summary>
        /// <param name="isstorecard"></param>
        /// <returns></returns>
        public GatewayModel<MemberGradeRuleModel> GetGradeRule(bool isBlock, int isstorecard = 0)
        {
            try
            {
                // isstorecard defaults to 0 when the caller omits it, the same default used by
                // MemberApi.GetChargeDetail.
                object requestData = new
                {
                    isstorecard = isstorecard
                };
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                return Get<GatewayModel<MemberGradeRuleModel>>(url, "gradeRule", requestData, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 会员等级编辑
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        public GatewayModel<MemberGradeEditModel> EditGradeRule(MemGradeEditRequest requestModel,bool isBlock)
        {
            try
            {
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                // The edit reply is a GatewayModel<MemberGradeEditModel>, a different payload from
                // the MemberGradeRuleModel returned by the rule query.
                return Get<GatewayModel<MemberGradeEditModel>>(url, "gradeEdit", requestModel, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
