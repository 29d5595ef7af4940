/*
 * Asks the upgrade service for table-call data for this machine by sending every local IPv4
 * address, and returns the response as JSON text. An empty string stands for any failure. The
 * request object is kept in a static field that each call rebuilds.
 */
namespace PelvaVia.Catering.UIs.WpfPos
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using PelvaVia.Catering.Service.upgrade;
    using PelvaVia.Catering.UIs.WpfPos;

    /// <summary>
    /// 语音频呼叫查询
    /// </summary>
    public class CallingGetDataClass
    {
        /// <summary>
        /// Shared by every call to GetData. It is rebuilt at the start of each call and replaced
        /// with a fresh empty instance after a successful query.
        /// </summary>
        private static Models.Requests.PrinterClass PrinterListCls;
        /// <summary>
        /// 获取服务器
        /// </summary>
        /// <returns></returns>
        public static string GetData()
        {
            try
            {
                PrinterListCls = new Models.Requests.PrinterClass();
                PrinterListCls.computerip = new List<string>();
                PrinterListCls.computerip.AddRange(Commons.Public.LocalIpV4HostIPList);
                Service.upgrade.UpgradeAndSearchService tem = new Service.upgrade.UpgradeAndSearchService();
                var resMoldel = tem.GetTablecallQuery(PrinterListCls);
                // The whole response model is serialized as is, so a null response gives the text
                // "null" rather than an empty string.
                string callingString = Newtonsoft.Json.JsonConvert.SerializeObject(resMoldel);
                PrinterListCls = new Models.Requests.PrinterClass();
                return callingString;
            }
            catch (Exception ex)
            {
                // Any exception, from the service call or from serialization, returns "", so
                // callers must treat an empty result as failure.
                return "";
            }
        }


        public static void WriteLog(string content)
        {
            // Forwards the content to the shared API logger under a fixed category label.
            PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api.WriteLog("外卖API相关", content);
        }

    }
}
