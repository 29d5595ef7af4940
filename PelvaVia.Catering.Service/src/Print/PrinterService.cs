/*
 * Reads printer data through PrinterApi: the exceptional printers for a data type, and printer
 * details for a PrinterClass query. Both default to non-blocking and return null when the call
 * throws.
 */
using Pelvavia.Catering.Api.Print;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Print;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;

namespace PelvaVia.Catering.Service.Print
{
    public class PrinterService
    {
        /// <summary>
        /// Shared by both methods of the instance.
        /// </summary>
        private PrinterApi printerApi = new PrinterApi();

        /// <summary>
        /// 获取异常打印机
        /// </summary>
        /// <returns></returns>
        public ExceptionalPrinterModel GetExceptionalPrinters(int dataType, bool isBlock = false)
        {
            try
            {
                // dataType is forwarded without a range check.
                return printerApi.GetExceptionalPrinters(dataType, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 获取打印机信息
        /// </summary>
        /// <param name="pc"></param>
        /// <returns></returns>
        public PrinterdeviceModel GetPrinter(PrinterClass pc, bool isBlock = false)
        {
            try
            {
                return printerApi.GetPrinter(pc, isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
