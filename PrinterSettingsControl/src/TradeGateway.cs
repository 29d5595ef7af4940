/*
 * Sends a printer-settings request through the inherited BaseApi Get call, posting the given
 * printerdevice to the DbforprinterService endpoint at the configured server address. Any
 * exception is turned into a null result, so callers only need to check for null.
 */
using PelvaVia.Catering.Api;
using PelvaVia.Catering.Models;

namespace PrinterSettingsControl
{
    #region 打印机设置
    public class TradeGateway : BaseApi
    {
        /// <summary>
        /// 打印机设置
        /// </summary>
        /// <param name="printerdeviceMode"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public DbforprinterServiceModel DbforprinterService(printerdevice printerdeviceMode, bool isBlock)
        {
            try
            {
                return Get<DbforprinterServiceModel>(GetApiUrl(ApiURL, PelvaVia.Catering.Commons.Public.ServerIP), "DbforprinterService", printerdeviceMode, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
    #endregion
}
