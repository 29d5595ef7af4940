/*
 * Thin facade over one PrinterApi instance. It fetches printer settings from the server, queries
 * printer settings by a key object, and sends the heartbeat. Every method catches any exception
 * and returns null, so null means either failure or no data.
 */
using DbEngine.Service;
using Models;
using Models.Requests;
using Models.Returns;

namespace DbEngine.Service
{
    public class PrinterService 
    {
        /// <summary>
        /// One PrinterApi is created for each PrinterService and is shared by all three methods.
        /// </summary>
        DbEngine.PrinterApi.PrinterApi printerApi = new DbEngine.PrinterApi.PrinterApi();

        /// <summary>
        /// 从服务器获取打印机配置
        /// </summary>
        /// <param name="mcr"></param>
        /// <returns></returns>
        public ApiModel GetPMSPrinter(PMSPrinterModel mcr)
        {
            try
            {
                return printerApi.GetPMSPrinter(mcr);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 直接从database中获取对应打印机配置
        /// </summary>
        /// <param name="pc"></param>
        /// <returns></returns>
        public T GetDbforprinter<T>(object pc) where T: ApiModel, new()
        {
            try
            {
                return printerApi.GetDbforprinterApi<T>(pc);
            }
            catch
            {
                return null;
            }
        }

        #region 心跳
        /// <summary>
        /// Heartbeat call; an exception comes back as null, the same as an empty reply.
        /// </summary>
        public OnLineModel OnLine()
        {
            try
            {
                return printerApi.OnLine();
            }
            catch
            {
                return null;
            }
        }
        #endregion
    }
}
