/*
 * Wraps PrintApi for exception-printer listing and deletion, kitchen reprints, message broadcast,
 * member payment slips, customer statements and stop-sale slips. Every method forwards its request
 * and isBlock flag to one shared PrintApi instance and returns null if the call throws, so callers
 * must null-check. Every method defaults isBlock to true.
 */
using Pelvavia.Catering.Api.Operate;
using Pelvavia.Catering.Api.Print;
using Pelvavia.Catering.Api.Payment;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using System.Collections.Generic;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Returns;

namespace PelvaVia.Catering.Service.Print
{
    public class PrintService
    {
        /// <summary>
        /// Shared by every method of the instance.
        /// </summary>
        private PrintApi printApi = new PrintApi();

        /// <summary>
        /// 获取可用的打印机集合
        /// </summary>
        /// <param name="printerTypeId">(0 手机接单打印机  1 手机出单打印机   2 手机出后厨单打印机  3   手机小票补打打印机   4 手机交班打印机  5 厨显打印机)</param>
        /// <param name="epId"></param>
        /// <param name="paperSize">纸张宽度（2.5寸 4寸）  目前客户端打印机为80MM</param>
        /// <returns></returns>
        public GetExceptionalPrintersClassModel GetExceptionalPrinters(ExceptionalPrinterType ept, bool isBlock = true)
        {
            try
            {
                // Takes a single ExceptionalPrinterType object and forwards it unchanged.
                return printApi.ExceptionalPrinters(ept, isBlock);
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// 后厨打印
        /// </summary>
        /// <param name="rc"></param>
        /// <returns></returns>
        public ApiModel GetReprinting(reprintingClass rc, bool isBlock = true)
        {
            try
            {
                // The reprint request goes to the API as given; null on exception.
                return printApi.Reprinting(rc, isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 后厨打印 外卖补打后厨校验信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public ApiModel GetReprintinginfo(reprintingClass model, bool isBlock = true)
        {
            try
            {
                // Uses the same reprintingClass as GetReprinting but calls the info endpoint
                // instead of printing.
                return printApi.Reprintinginfo(model, isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 消息播报
        /// </summary>
        /// <returns></returns>
        public ApiModel GetExceptionprintReceive(ReceiveExceptionPrint rep, bool isBlock = true)
        {
            try
            {
                // The broadcast request is forwarded unchanged.
                return printApi.ExceptionprintReceive(rep, isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 会员城市领先打印
        /// </summary>
        /// <returns></returns>
        public ApiModel GetPrintCityPayment(Models.Member.PrintCityPaymentRequest pcpr, bool isBlock = true)
        {
            try
            {
                // The request type is written with its Models.Member namespace because that
                // namespace is not imported here.
                return printApi.PrintCityPayment(pcpr, isBlock);
            }
            catch
            {
                return null;
            }

        }

        /// <summary>
        /// 会员城市领先打印(作废成果 反充)
        /// </summary>
        /// <param name="mrc"></param>
        /// <returns></returns>
        public ApiModel GetPrintCityPaymentCancel(MemberRechargeClass mrc, bool isBlock = true)
        {
            try
            {
                // Takes a MemberRechargeClass rather than the PrintCityPaymentRequest used by
                // GetPrintCityPayment.
                return printApi.PrintCityPaymentCancel(mrc, isBlock);
            }
            catch
            {
                return null;
            }

        }

        /// <summary>
        /// 打印客户流水
        /// </summary>
        /// <param name="cpc"></param>
        /// <returns></returns>
        public ApiModel GetCustomerPrint(CustomerPrintClass cpc, bool isBlock = true)
        {
            try
            {
                // The customer print request is forwarded unchanged; null on exception.
                return printApi.CustomerPrint(cpc, isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 停售菜品打印
        /// </summary>
        /// <param name="sor"></param>
        /// <returns></returns>
        public ApiModel GetSellOffPrint(SellOffRequest sor, bool isBlock = true)
        {
            try
            {
                // The stop-sale print request is forwarded unchanged; null on exception.
                return printApi.SellOffPrint(sor, isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 删除打印机
        /// </summary>
        /// <param name="idlist"></param>
        /// <returns></returns>
        public ApiModel DeleteExceptionalPrinters(List<int> idlist, bool isBlock = true)
        {
            try
            {
                // The id list is forwarded as given; an empty or null list is not short-circuited
                // here.
                return printApi.DeleteExceptionalPrinters(idlist, isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
