/*
 * Sends an applet refund request to the server under the method name appletRefund and returns the
 * reply, or null if anything throws.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Member;
using System.Windows;
using PelvaVia.Catering.Api;
using Commons = PelvaVia.Catering.Commons;
namespace Pelvavia.Catering.Api.Payment
{
    public class AppletApi : BaseApi
    {
        /// <summary>
        /// 微信小程序退款接口
        /// </summary>
        /// <param name="requestData"></param>
        /// <returns></returns>
        public ApiModel OmpRefund(object requestData,bool isBlock)
        {
            try
            {
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                // requestData is an untyped object posted as given, so its shape is not checked at
                // compile time.
                return Get<ApiModel>(url, "appletRefund", requestData, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
