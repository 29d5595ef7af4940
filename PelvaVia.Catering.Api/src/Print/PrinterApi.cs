/*
 * Wraps two printer-related server endpoints as typed methods on BaseApi. Both post through Get<T>
 * to the address GetApiUrl builds from ApiURL and Public.ServerIP, pass the caller's isBlock flag
 * and "utf-8", and return null on any exception.
 */
using Newtonsoft.Json;
using System;
using PelvaVia.Catering.Api;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Print;

namespace Pelvavia.Catering.Api.Print
{
    public class PrinterApi : BaseApi
    {
        /// <summary>
        /// 异常打印
        /// </summary>
        /// <returns></returns>
        public ExceptionalPrinterModel GetExceptionalPrinters(int dataType, bool isBlock)
        {
            try
            {
                // Only dataType is sent, under a member named after the parameter; its value is
                // not checked here.
                return this.Get<ExceptionalPrinterModel>(GetApiUrl(ApiURL, Public.ServerIP), "getExceptionalPrinters", new { dataType }, "post", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 获取标签机信息
        /// </summary>
        /// <param name="pc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public PrinterdeviceModel GetPrinter(PrinterClass pc, bool isBlock)
        {
            try
            {
                return this.Get<PrinterdeviceModel>(GetApiUrl(ApiURL, Public.ServerIP), "getPrinter", pc, "post", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }
        }
    }
}
