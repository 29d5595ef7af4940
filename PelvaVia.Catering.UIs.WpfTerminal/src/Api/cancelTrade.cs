/*
 * Posts an out_trade_no through BaseApi.WXPostApi. cmd selects the endpoint and what code_WXurl
 * returns, such as the trade status for ZJZ2 or WJZ2.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PelvaVia.Catering.UIs.WpfTerminal.Biz;
using PelvaVia.Catering.UIs.WpfTerminal.Utils;

namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    public class cancelTrade: BaseApi
    {
        public class ZFBPayBizContent
        {
            public string out_trade_no { get; set; }
        }

        public bool post(ZFBPayBizContent bizContent, string cmd, out string msg, out string code, out string code_WXurl)
        {
            return base.WXPostApi(bizContent, cmd, out msg, out code, out code_WXurl);
        }
    }
}
