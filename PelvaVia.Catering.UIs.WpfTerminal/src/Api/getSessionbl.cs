/*
 * Queries the server with a device number and returns the matching session rows, each holding
 * device number, user number and dltime as strings; msg and code come straight from BaseApi's
 * GetApi.
 */
using PelvaVia.Catering.UIs.WpfTerminal.Utils;
using System.Collections.Generic;

namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    public class getSessionbl : BaseApi
    {
        public List<SessionblListItem> get(getSessionblBizContent bizContent, out string msg, out string code)
        {
            return GetApi<SessionblListItem>(bizContent, out msg, out code);
        }

        public class getSessionblBizContent
        {
            /// <summary>
            /// 设备编号（扫描后传设备编号）
            /// </summary>
            public string deviceno { get; set; }
        }
        public class SessionblListItem
        {
             public string deviceno { get; set; }
             public string userno { get; set; }
             public string dltime { get; set; }
        }
    }
}
