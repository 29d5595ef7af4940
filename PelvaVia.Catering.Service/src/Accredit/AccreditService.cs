/*
 * Requests authorization by passing the caller's request object and isBlock flag to one
 * AccreditApi instance. It returns the AccreditReturns result, or null if the call throws.
 */
using Pelvavia.Catering.Api.Accredit;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
namespace PelvaVia.Catering.Service.Accredit
{
    public class AccreditService
    {
        AccreditApi accreditApi = new AccreditApi();

        /// <summary>
        /// 获取授权
        /// </summary>
        /// <param name="AuthorizationRequestsCls">请求参数对象</param>
        /// <param name="isBlock">同步异步标识</param>
        /// <returns>授权信息</returns>
        public AccreditReturns GetAccredit(AuthorizationRequestsClass AuthorizationRequestsCls, bool isBlock = true)
        {
            try
            {
                return accreditApi.Accredit(AuthorizationRequestsCls, isBlock);
            }
            catch
            {
                // Null covers every exception, so callers cannot tell a failed call from an empty
                // result.
                return null;
            }
            
        }

    }
}
