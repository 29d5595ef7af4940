/*
 * Sends a manager authorization request to the server's accredit method, at the address built from
 * ApiURL and Public.ServerIP, and maps the reply to AccreditReturns. Any exception is caught and
 * turned into null, so callers get null both when the call fails and when Get yields nothing, and
 * must check before reading the result.
 */
using Newtonsoft.Json;
using PelvaVia.Catering.Api;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;

namespace Pelvavia.Catering.Api.Accredit
{
    /// <summary>
    /// 经理验证
    /// </summary>
    public class AccreditApi : BaseApi
    {
        /// <summary>
        /// 登录验证(对接接口：/accredit/)
        /// </summary>
        /// <param name="AuthorizationRequestsCls">请求类</param>
        /// <param name="isBlock">请求方式 true-同步 false-异步</param>
        public AccreditReturns Accredit(AuthorizationRequestsClass AuthorizationRequestsCls, bool isBlock)
        {
            try
            {
                return Get<AccreditReturns>(GetApiUrl (ApiURL, Public.ServerIP), "accredit", AuthorizationRequestsCls, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
