/*
 * Forwards a mini-program refund request to AppletApi and turns any exception into null. The
 * request is an untyped object, passed through unchanged.
 */
using Pelvavia.Catering.Api.Payment;
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Service.Payment
{
    /// <summary>
    /// 小程序的请求
    /// </summary>
    public class AppletService
    {
        AppletApi appletApi = new AppletApi();
        /// <summary>
        /// 小程序退款
        /// </summary>
        /// <param name="requestData"></param>
        /// <returns></returns>
        public ApiModel OmpRefund(object requestData, bool isBlock = false)
        {
            try
            {
                // Defaults to non-blocking even though it is a refund.
                return appletApi.OmpRefund(requestData, isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
