/*
 * Sends a billPrintBizContent under the class name billPrint and reports success only for a reply
 * code of "0", with the server message in msg.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PelvaVia.Catering.UIs.WpfTerminal.Biz;
using PelvaVia.Catering.UIs.WpfTerminal.Utils;

namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    public class billPrint : BaseApi
    {
        public class billPrintBizContent
        {
            public string billno { get; set; }
            public string tableno { get; set; }
            public string computerip { get; set; }
            /// <summary>
            /// type and billtype are ints, so they go out as JSON numbers rather than strings.
            /// </summary>
            public int type { get; set; }
            public int billtype { get; set; }
            public string epno { get; set; }
        }

        public bool post(billPrintBizContent bizContent, out string msg, out string code)
        {
            return base.PostApi(bizContent, out msg, out code);
        }
    }
}
