/*
 * Wraps three calls to the print server API through the inherited Get helper. Each call takes its
 * base address from APICommons.GetApiUrl and returns null instead of letting an exception escape.
 */
using Models;
using Models.Requests;
using Models.Returns;
using WinPrintSrv;
namespace DbEngine.PrinterApi
{
    public  class PrinterApi: BaseApi
    {
       

        public ApiModel GetPMSPrinter(PMSPrinterModel pc)
        {
            try
            {
                return Get<ApiModel>(APICommons.GetApiUrl(), "PMSPrinter", pc);
            }
            catch
            {
                return null;
            }
        }

        public T GetDbforprinterApi<T>(object pc) where T : ApiModel, new()
        {
            try
            {
                return Get<T>(APICommons.GetApiUrl(), "DbforprinterService", pc);
            }
            catch
            {
                return null;
            }
        }

        public OnLineModel OnLine()
        {
            try
            {
                // The path text pzcatering.do in the configured address is swapped for online.do.
                // If the address lacks that text, it is sent unchanged.
                return Get<OnLineModel>(
                WinPrintSrv.APICommons.GetApiUrl().Replace("pzcatering.do", "online.do"), "online.do", new {});
            }
            catch
            {
                return null;
            }
        }
    }
}
