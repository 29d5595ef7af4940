/*
 * Fetches and deletes prepayment information on the server. Both calls take the same
 * getPrePayInfoRequestsClass, build the address from ApiURL and Commons.Public.ServerIP, and
 * return null on any exception.
 */
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Commons;
using System.Windows;
using PelvaVia.Catering.Api;
using PelvaVia.Catering.Models.Common;
using Commons = PelvaVia.Catering.Commons;
namespace Pelvavia.Catering.Api.Payment
{
    public class PrePayInfoApi : BaseApi
    {
        /// <summary>
        /// 获取预支付接口
        /// </summary>
        /// <returns></returns>
        public getPrePayInfoClass GetPrePayInfo(getPrePayInfoRequestsClass getPrePayInfoRequestsCls,bool isBlock)
        {
            try
            {
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                return Get<getPrePayInfoClass>(url, "getPrePayInfo", getPrePayInfoRequestsCls, "post",isBlock);
            }
            catch
            {
                // Null covers both an exception and a null result from Get.
                return null;
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <returns></returns>
        public ApiModel DelPrePayInfo(getPrePayInfoRequestsClass getPrePayInfoRequestsCls, bool isBlock)
        {
            try
            {
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                // The same request model used for fetching is posted for deletion, and only the
                // method name and the plain ApiModel reply differ.
                return Get<ApiModel>(url, "delPrePayInfo", getPrePayInfoRequestsCls, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
