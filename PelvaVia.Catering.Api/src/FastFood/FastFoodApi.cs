/*
 * Forwards fast-food ordering, refund, checkout and function-panel configuration requests to the
 * server. Every method builds the address from ApiURL and Commons.Public.ServerIP, posts the given
 * request object under a fixed method name through the inherited Get with isBlock passed along,
 * and returns Get's result as the declared type. No method keeps state, and each turns any
 * exception into null.
 */
using Newtonsoft.Json;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using System.Windows;
using PelvaVia.Catering.Api;
using Commons = PelvaVia.Catering.Commons;
namespace Pelvavia.Catering.Api.FastFood
{
    /// <summary>
    /// 快餐接口
    /// </summary>
    public class FastFoodApi : BaseApi
    {
        /// <summary>
        /// 退菜与预结后过数据核对
        /// </summary>
        /// <returns></returns>
        public GetMenuByTableModelList PreviewOrCheckout(checkOutPreviewClass copc,bool isBlock)
        {
            try
            {
                // The address is rebuilt on every call from the current Commons.Public.ServerIP,
                // so a change to that value applies to the next request.
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                return Get<GetMenuByTableModelList>(url, "previewOrCheckout", copc, "post",isBlock);
            }
            catch
            {
                // Returning null instead of throwing means callers cannot tell which exception
                // occurred and must check for null before reading fields.
                return null;
            }
        }
        /// <summary>
        /// 直接删除已下单菜品
        /// </summary>
        /// <param name="ddl"></param>
        /// <returns></returns>
        public ApiModel Deletedishes(deleteDishesList ddl,bool isBlock)
        {
            try
            {
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                // The list is posted as given, and nothing checks that it is non-empty before the
                // deletion is sent.
                return Get<ApiModel>(url, "deletedishes", ddl, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 快餐赠送与退菜
        /// </summary>
        /// <returns></returns>
        public GetMenuByTableModelList FastFoodFreeOrBack(FreeOrBackOrOrderClass fobooc,bool isBlock)
        {
            try
            {
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                // The reply shares GetMenuByTableModelList with PreviewOrCheckout, so callers can
                // read both replies with the same type.
                return Get<GetMenuByTableModelList>(url, "fastFoodFreeOrBack", fobooc, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 新增退菜记录通知接口
        /// </summary>
        /// <returns></returns>
        public ApiModel InsertRefundRecords(insertRefundRecordClass irrc, bool isBlock)
        {
            try
            {
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                return Get<ApiModel>(url, "insertRefundRecords", irrc, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 快餐收银员结账V2
        /// </summary>
        /// <returns></returns>
        public GetMenuByTableClassModelList fastFoodCounterCheckoutV2(fastFoodCounterCheckoutClass ffccc,bool isBlock)
        {
            try
            {
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                // The server method carries a _v2 suffix, and the reply is
                // GetMenuByTableClassModelList rather than the GetMenuByTableModelList used by the
                // other checkout-related calls.
                return Get<GetMenuByTableClassModelList>(url, "fastFoodCounterCheckout_v2", ffccc, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }


        public ApiModel<string> GetFunctionControlConfig(int type,bool isBlock)
        {
            try
            {
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                // Only the panel type is sent, and the configuration comes back as a plain string
                // in ApiModel<string>, which leaves any parsing to the caller.
                object requestInfo = new
                { type = type };
                return Get<ApiModel<string>>(url, "getFunctionpanel", requestInfo, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }


        public ApiModel UpdateFunctionControlConfig(int type, string configData,bool isBlock)
        {
            try
            {
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                // This call uses the same type key as GetFunctionControlConfig and sends
                // configData unchanged as config, so a string read with that method can be written
                // back here.
                object requestInfo = new
                { type = type, config=configData};
                return Get<ApiModel>(url, "iUFunctionpanel", requestInfo, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
