/*
 * Sends print-related requests to the server: listing and clearing exceptional printers,
 * reprinting, receiving exception prints, recharge printing and its cancel, scan-order printing
 * and sell-off printing. Each method builds the address from ApiURL and Commons.Public.ServerIP
 * and posts the caller's model under a fixed method name via the inherited Get with isBlock. Most
 * return the reply as a plain ApiModel. Any exception yields null, and the methods keep no shared
 * state.
 */
using Newtonsoft.Json;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using System.Collections.Generic;
using System.Windows;
using PelvaVia.Catering.Api;
using Commons = PelvaVia.Catering.Commons;
namespace Pelvavia.Catering.Api.Print
{
    /// <summary>
    /// 打印接口
    /// </summary>
    public class PrintApi : BaseApi
    {
        /// <summary>
        /// 获取异常打印机列表
        /// </summary>
        /// <returns></returns>
        public GetExceptionalPrintersClassModel ExceptionalPrinters(ExceptionalPrinterType ept, bool isBlock)
        {
            try
            {
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                // Which printers are listed depends on the ept model passed in, and nothing is
                // filtered on this side.
                return Get<GetExceptionalPrintersClassModel>(url, "getExceptionalPrinters", ept, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 补打触发发送打印请求
        /// </summary>
        /// <param name="rc"></param>
        /// <returns></returns>
        public ApiModel Reprinting(reprintingClass rc, bool isBlock)
        {
            try
            {
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                // Reprinting and Reprintinginfo take the same reprintingClass and differ only in
                // method name, reprinting versus reprintinginfo, so one model can serve both
                // calls.
                return Get<ApiModel>(url, "reprinting", rc, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        ///  获取补打数据
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public ApiModel Reprintinginfo(reprintingClass model, bool isBlock)
        {
            try
            {
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                // Although this call fetches reprint data, the reply is read as a plain ApiModel,
                // so any data comes back through ApiModel's own fields.
                return Get<ApiModel>(url, "reprintinginfo", model, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        ///  异常打印接收
        /// </summary>
        /// <param name="rep"></param>
        /// <returns></returns>
        public ApiModel ExceptionprintReceive(ReceiveExceptionPrint rep, bool isBlock)
        {
            try
            {
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                // The caller's ReceiveExceptionPrint model is posted unchanged, and only a plain
                // ApiModel comes back.
                return Get<ApiModel>(url, "exceptionprint.receive", rep, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 会员充值打印
        /// </summary>
        /// <param name="pcpr">会员充值打印请求</param>
        /// <returns></returns>
        public ApiModel PrintCityPayment(PelvaVia.Catering.Models.Member.PrintCityPaymentRequest pcpr,bool isBlock)
        {
            try
            {
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                // PrintCityPaymentRequest is named with its full namespace because the Member
                // models are not imported here.
                return Get<ApiModel>(url, "printCityPayment", pcpr, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 取消充值打印
        /// </summary>
        /// <returns></returns>
        public ApiModel PrintCityPaymentCancel(MemberRechargeClass mrc,bool isBlock)
        {
            try
            {
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                // Cancellation printing takes a MemberRechargeClass rather than the request type
                // used by PrintCityPayment.
                return Get<ApiModel>(url, "printCityPaymentCancel", mrc, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 扫码点单打印
        /// </summary>
        /// <returns></returns>
        public ApiModel CustomerPrint(CustomerPrintClass cpc,bool isBlock)
        {
            try
            {
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                // The scan-order print model is posted as given, and null is returned for any
                // exception.
                return Get<ApiModel>(url, "customerPrint", cpc, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 下点单
        /// </summary>
        /// <returns></returns>
        public ApiModel SellOffPrint(SellOffRequest sor,bool isBlock)
        {
            try
            {
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                // SellOffRequest is posted as given, and only a plain ApiModel comes back.
                return Get<ApiModel>(url, "sellOffPrint", sor, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 批量设置异常打印机为不打印
        /// </summary>
        /// <param name="idlist"></param>
        /// <returns></returns>
        public ApiModel DeleteExceptionalPrinters(List<int> idlist, bool isBlock)
        {
            try
            {
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                // The ID list is wrapped under printers, and a null or empty list is sent as is,
                // since nothing checks it first.
                object requestInfo = new
                {
                    printers = idlist
                };
                return Get<ApiModel>(url, "deleteExceptionalPrinters", requestInfo, "post",isBlock);
            }
            catch
            {
                // As in the other methods, null stands for either a thrown exception or a null
                // result from Get.
                return null;
            }
        }
    }
}
