/*
 * Sends payment-confirmation requests to the server by building the address from ApiURL and the
 * server IP, then posting the request object to a named endpoint. Both methods turn any exception
 * into a null return.
 */
using PelvaVia.Catering.Api;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;

namespace ScanCodeToConfirmPayment
{
    public class InterfaceApi : BaseApi
    {
        public ApiModel payConfirm(payConfirmClass atr, bool isBlock = true)
        {
            try
            {
                string url = GetApiUrl(ApiURL, PelvaVia.Catering.Commons.Public.ServerIP);
                // The result is typed as ApiModel, and isBlock is forwarded unchanged.
                return Get<ApiModel>(url, "payConfirm", atr, "post", isBlock);
            }
            catch 
            {
               return null;
            }
        }
        public ApiModel<T> payConfirmTableList<T>(payConfirmTableClass requestModel, bool isBlock = true)
        {
            try
            {
                string url = GetApiUrl(ApiURL, PelvaVia.Catering.Commons.Public.ServerIP);
                return Get<ApiModel<T>>(url,  "payConfirmTableList", requestModel, "post", isBlock);
            }
            catch 
            {
                return null;
            }
        }
        
    }
}
