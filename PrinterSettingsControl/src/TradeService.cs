/*
 * Thin wrapper that passes printer-settings requests to a TradeGateway it owns. It defaults
 * isBlock to false and returns null when the call throws, so UI code needs only this one entry
 * point.
 */
using PelvaVia.Catering.Models;

namespace PrinterSettingsControl
{
    public class TradeService
    {
        TradeGateway tradeGateway = new TradeGateway();

        /// <summary>
        /// 打印机设置
        /// </summary>
        /// <param name="printerdeviceMode"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public DbforprinterServiceModel DbforprinterService(printerdevice printerdeviceMode, bool isBlock = false)
        {
            try
            {
                return tradeGateway.DbforprinterService(printerdeviceMode, isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
