/*
 * Builds the addresses of the back-office and cloud services from configured URL templates, checks
 * privileges and network access, and turns per-user quick-key settings into WPF keys. Each URL
 * getter parses a configured URL, puts a host held on Public (ServerIP for the local API,
 * YunServerIP for the cloud ones) in place of its host, and often swaps the final file name for
 * another endpoint. Quick keys are fetched once through SettleAccounts.Api, cached in a static
 * field on getfromWindowFlagClass, and read by GetUserQuickKeyByPvno, which records each lookup in
 * InitQuickKeyStaticLists and converts the stored key text with GetKeys.
 */
using PelvaVia.Catering.WpfControls;
using System.Collections.Generic;
using System.Configuration;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Input;

namespace PelvaVia.Catering.UIs.WpfPos
{
    public static class APICommons
    {
        /// <summary>
        /// These are read once, when the class is first used, from the application's appSettings; a
        /// missing key leaves the field null, and then any getter below that parses that field
        /// throws.
        /// </summary>
        public static readonly string ApiURL = ConfigurationManager.AppSettings["api_url"];
        public static readonly string WlApiURL = ConfigurationManager.AppSettings["wl_url"];
        public static readonly string TakeOutFoodApiURL = ConfigurationManager.AppSettings["takeoutfood_url"];
        public static readonly string WXApiURL = ConfigurationManager.AppSettings["WX_url"];
        public static readonly string ALApiURL = ConfigurationManager.AppSettings["WX_urlAL"];

        /// <summary>
        /// Chooses which cloud payment endpoint GetWlApiUrl(PayType) returns.
        /// </summary>
        public enum PayType
        {
            /// <summary>
            /// 微生活扫码
            /// </summary>
            WeiShengHuo,
            /// <summary>
            /// 微信扫码
            /// </summary>
            WeiXin,
            /// <summary>
            /// 支付宝扫码
            /// </summary>
            Alipay
        }

        /// <summary>
        /// Returns true when the logged-in privilege list holds at least one entry whose pvno
        /// equals priName exactly (case-sensitive). Any exception, such as a null PrivilegeList,
        /// makes the answer false rather than an error.
        /// </summary>
        public static bool ValidatePrivilege(string priName)
        {
            try
            {
                var privilegeList =
                Public.PrivilegeList.Where(o => o.pvno == priName).ToList();
                if (privilegeList.Count() > 0)
                {
                    return true;
                }
                return false;
            }
            catch (Exception exp)
            {
                return false;
            }
        }

        /// <summary>
        /// Bundles the session's language, country, omsid (as text), local IPv4, organisation
        /// number and licence with the API method name and JSON body into the parameter map that
        /// WindowCommon builds for a request.
        /// </summary>
        public static IDictionary<string, string> CreateParamsMap(string method, string bizContentJson)
        {
            return WindowCommon.CreateParamsMap(Public.LanguageId, Public.Language, Public.Contury,
                Public.omsid.ToString(), Public.LocalIpV4HostIP,
                method, Public.OgnNo, Public.License, bizContentJson);
        }

        /// <summary>
        /// Gives the local API URL with its host replaced by Public.ServerIP, so a template whose
        /// host is oldhost becomes the same URL with the ServerIP host in its place and the scheme,
        /// port and path kept. String.Replace swaps every occurrence of the host text, not just the
        /// authority part.
        /// </summary>
        public static string GetApiUrl()
        {
            var hostName = "127.0.0.1";
            try
            {
                Uri uri = new Uri(ApiURL);
                hostName = uri.Host;
                return ApiURL.Replace(hostName, Public.ServerIP);
            }
            catch (Exception exp)
            {
                return "127.0.0.1";
            }
        }

        /// <summary>
        /// When the network check fails, shows a modal, topmost notice and waits until the user
        /// closes it before returning false; nothing is shown when the check passes.
        /// </summary>
        public static bool IsConnectedInternet()
        {
            if (!PelvaVia.Catering.Commons.NetworkUtil.IsConnectedInternet())
            {
                new MsgBox("系统提示", "本机网络异常请检查", MsgBoxButton.OK) { Topmost = true }.ShowDialog();
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Same host swap as GetApiUrl(), but onto a host the caller supplies, and without the
        /// catch, so a bad ApiURL throws here.
        /// </summary>
        public static string GetApiUrl(string url)
        {
            var hostName = "127.0.0.1";
            Uri uri = new Uri(ApiURL);
            hostName = uri.Host;
            return ApiURL.Replace(hostName, url);
        }

        /// <summary>
        /// The cloud gateway URL with its host set to Public.YunServerIP and its path left as
        /// configured.
        /// </summary>
        public static string GetWlApiUrl()
        {
            var hostName = "127.0.0.1";
            Uri uri = new Uri(WlApiURL);
            hostName = uri.Host;
            return WlApiURL.Replace(hostName, Public.YunServerIP);
        }

        /// <summary>
        /// Same host swap as GetWlApiUrl, applied to the separately configured WX_url.
        /// </summary>
        public static string GetWXApiUrl()
        {
            var hostName = "127.0.0.1";
            Uri uri = new Uri(WXApiURL);
            hostName = uri.Host;
            return WXApiURL.Replace(hostName, Public.YunServerIP);
        }

        /// <summary>
        /// Same host swap, applied to the WX_urlAL setting.
        /// </summary>
        public static string GetALApiUrl()
        {
            var hostName = "127.0.0.1";
            Uri uri = new Uri(ALApiURL);
            hostName = uri.Host;
            return ALApiURL.Replace(hostName, Public.YunServerIP);
        }

        /// <summary>
        /// Same host swap, applied to the takeoutfood_url setting.
        /// </summary>
        public static string GetTakeOutFoodApiUrl()
        {
            var hostName = "127.0.0.1";
            Uri uri = new Uri(TakeOutFoodApiURL);
            hostName = uri.Host;
            return TakeOutFoodApiURL.Replace(hostName, Public.YunServerIP);
        }

        /// <summary>
        /// Points at the update manifest beside the local API: a template ending in /pzcatering.do
        /// ends in /update.json once the host has been set to ServerIP. If the template has no
        /// pzcatering.do, only the host changes.
        /// </summary>
        public static string GetUpdateJsonUrl()
        {
            var hostName = "127.0.0.1";
            Uri uri = new Uri(ApiURL);
            hostName = uri.Host;
            return ApiURL.Replace(hostName, Public.ServerIP).Replace("pzcatering.do", "update.json");
        }

        /// <summary>
        /// 工行支付地址
        /// </summary>
        /// <returns></returns>
        public static string GetICBCPayUrl()
        {
            // These four gateway-based getters share one pattern: set the cloud host, then rename
            // pzgateway.do to a sibling endpoint, such as pzgateway.do becoming icbcpay.do here.
            var hostName = "127.0.0.1";
            Uri uri = new Uri(WlApiURL);
            hostName = uri.Host;
            return WlApiURL.Replace(hostName, Public.YunServerIP).Replace("pzgateway.do", "icbcpay.do");
        }

        public static string GetMtApiUrl()
        {
            var hostName = "127.0.0.1";
            Uri uri = new Uri(WlApiURL);
            hostName = uri.Host;
            // The replacement adds a subdirectory, so …/pzgateway.do becomes
            // …/meituan/tuanquanApi.do.
            return WlApiURL.Replace(hostName, Public.YunServerIP).Replace("pzgateway.do", "meituan/tuanquanApi.do");
        }

        public static string GetGzApiUrl()
        {
            var hostName = "127.0.0.1";
            Uri uri = new Uri(WlApiURL);
            hostName = uri.Host;
            // Renames the gateway endpoint to credit.do.
            return WlApiURL.Replace(hostName, Public.YunServerIP).Replace("pzgateway.do", "credit.do");
        }

        public static string GetMtJsApiUrl()
        {
            var hostName = "127.0.0.1";
            Uri uri = new Uri(WlApiURL);
            hostName = uri.Host;
            // Renames the gateway endpoint to meituan/reconciliationApi.do.
            return WlApiURL.Replace(hostName, Public.YunServerIP).Replace("pzgateway.do", "meituan/reconciliationApi.do");
        }

        public static string GetWebApiUrl()
        {
            // The path is rewritten before the host swap, moving from the pzcatering-gateway
            // application to pzcatering-web/crmapi.do; this needs the gateway URL to hold that
            // exact segment, otherwise only the host changes.
            var webUrl = WlApiURL.Replace("pzcatering-gateway/pzgateway.do", "pzcatering-web/crmapi.do");
            var hostName = "127.0.0.1";
            Uri uri = new Uri(webUrl);
            hostName = uri.Host;
            return webUrl.Replace(hostName, Public.YunServerIP);
        }

        public static string GetUploadApiUrl()
        {
            return GetApiUrl().Replace("pzcatering.do", "compare.do");
        }

        /// <summary>
        /// Picks the cloud payment endpoint for a scan-to-pay type after the same host swap as
        /// GetWlApiUrl().
        /// </summary>
        public static string GetWlApiUrl(PayType payType)
        {
            var hostName = "127.0.0.1";
            Uri uri = new Uri(WlApiURL);
            hostName = uri.Host;
            string url = WlApiURL.Replace(hostName, Public.YunServerIP);

            // An enum value outside the three cases keeps this empty string as the result.
            string result = "";
            switch (payType)
            {
                case PayType.WeiShengHuo:
                    // WeiShengHuo uses the gateway endpoint itself, so this replacement leaves the
                    // URL unchanged.
                    result = url.Replace("pzgateway.do", "pzgateway.do");
                    break;
                case PayType.WeiXin:
                    result = url.Replace("pzgateway.do", "weixin.do");
                    break;
                case PayType.Alipay:
                    result = url.Replace("pzgateway.do", "alipay.do");
                    break;
            }
            return result;

        }

        /// <summary>
        /// 按进程名  结束单个进程/多个进程（以逗号分割）
        /// </summary>
        /// <param name="ArrayProcessName">已逗号分割的多个进程名字</param>
        public static void CloseApp(string ArrayProcessName)
        {
            // Names are split on commas without trimming, so "a, b" looks up " b" with its leading
            // space; GetProcessesByName expects names without the .exe extension. A null argument
            // throws here.
            foreach (string processName in ArrayProcessName.Split(','))
            {
                //根据进程名称来获取这个进程
                System.Diagnostics.Process[] Procs = System.Diagnostics.Process.GetProcessesByName(processName);

                //遍历arrProcess这个进程数组，将其关闭
                if (Procs.Length != 0)
                {
                    foreach (Process thisProc in Procs)
                    {
                        // Only processes that are still running are killed; every matching process
                        // is killed, not just the first.
                        if (!thisProc.HasExited)
                        {
                            thisProc.Kill();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 读取用户快捷键
        /// </summary>
        public static List<GetUserQuickKeysReturn> UserQuickkeys
        {
            // Lazy load: the first read fetches the current user's quick keys and caches them in a
            // shared static field. A null result is not cached, so each later read calls the API
            // again until a list comes back; setting the field back to null elsewhere forces a
            // reload.
            get
            {
                if (getfromWindowFlagClass._UserQuickkeys == null)
                {
                    getfromWindowFlagClass._UserQuickkeys = SettleAccounts.Api.GetUserQuickkeys(true);
                }
                return getfromWindowFlagClass._UserQuickkeys;
            }
        }

        /// <summary>
        /// 通过权限号，获取快捷键值
        /// </summary>
        /// <param name="pvno">权限号</param>
        /// <param name="functionName">显示名称</param>
        /// <param name="keymodifiersTmp"></param>
        /// <returns></returns>
        public static Key GetUserQuickKeyByPvno(string pvno, string functionName, out string keymodifiersTmp)
        {
            // The out value is always assigned, and stays empty when no quick key is found for
            // pvno.
            keymodifiersTmp = "";
            InitQuickKeyStatics initQuickKeyStaticsModel = new InitQuickKeyStatics();
            List<GetUserQuickKeysReturn> userQuickKeysList = APICommons.UserQuickkeys;
            if (userQuickKeysList != null && userQuickKeysList.Count() > 0)
            {
                // Only the first setting with this privilege number is used if the user has
                // several.
                var userQuickKeysModel = userQuickKeysList.Where(o => o.pvno == pvno).FirstOrDefault();
                if (userQuickKeysModel != null)
                {
                    initQuickKeyStaticsModel.pvno = pvno;
                    initQuickKeyStaticsModel.quickkeys = userQuickKeysModel.quickkeys;
                    initQuickKeyStaticsModel.functionName = functionName;
                    initQuickKeyStaticsModel.keymodifiers = userQuickKeysModel.keymodifiers;
                    keymodifiersTmp = userQuickKeysModel.keymodifiers;
                    // Removing before adding keeps a single registered entry per pvno when the
                    // same privilege is looked up more than once.
                    InitQuickKeyStaticLists.InitQuickKeyStaticList.RemoveAll(o => o.pvno == pvno);
                    InitQuickKeyStaticLists.InitQuickKeyStaticList.Add(initQuickKeyStaticsModel);
                    initQuickKeyStaticsModel = null;

                    // The text stored for the key, for example F5, becomes Key.F5 here, while the
                    // modifier text goes back to the caller unparsed through keymodifiersTmp.
                    return GetKeys(userQuickKeysModel.quickkeys);
                }
            }
            initQuickKeyStaticsModel = null;
            // Key.None is returned both when the user has no quick keys at all and when none
            // matches pvno.
            return Key.None;
        }

        /// <summary>
        /// Maps stored key text to a WPF Key. Only ESC and delete are matched case-insensitively;
        /// every other name must match exactly, so "f5" or "a" gives Key.None. A null argument
        /// throws on the first comparison.
        /// </summary>
        public static Key GetKeys(string keys)
        {
            // This starting value is always overwritten by one of the branches below.
            Key key = Key.A;
            if (keys.ToUpper() == "ESC")
            {
                key = Key.Escape;
            }
            else if (keys.ToLower() == "delete")
            {
                key = Key.Delete;
            }
            else if (keys == "F1")
            {
                key = Key.F1;
            }
            else if (keys == "F2")
            {
                key = Key.F2;
            }
            else if (keys == "F3")
            {
                key = Key.F3;
            }
            else if (keys == "F4")
            {
                key = Key.F4;
            }
            else if (keys == "F5")
            {
                key = Key.F5;
            }
            else if (keys == "F6")
            {
                key = Key.F6;
            }
            else if (keys == "F7")
            {
                key = Key.F7;
            }
            else if (keys == "F8")
            {
                key = Key.F8;
            }
            else if (keys == "F9")
            {
                key = Key.F9;
            }
            else if (keys == "F10")
            {
                key = Key.F10;
            }
            else if (keys == "F11")
            {
                key = Key.F11;
            }
            else if (keys == "F12")
            {
                key = Key.F12;
            }
            else if (keys == "A")
            {
                key = Key.A;
            }
            else if (keys == "B")
            {
                key = Key.B;
            }
            else if (keys == "C")
            {
                key = Key.C;
            }
            else if (keys == "D")
            {
                key = Key.D;
            }
            else if (keys == "E")
            {
                key = Key.E;
            }
            else if (keys == "F")
            {
                key = Key.F;
            }
            else if (keys == "G")
            {
                key = Key.G;
            }
            else if (keys == "H")
            {
                key = Key.H;
            }
            else if (keys == "I")
            {
                key = Key.I;
            }
            else if (keys == "J")
            {
                key = Key.J;
            }
            else if (keys == "K")
            {
                key = Key.K;
            }
            else if (keys == "L")
            {
                key = Key.L;
            }
            else if (keys == "M")
            {
                key = Key.M;
            }
            else if (keys == "N")
            {
                key = Key.N;
            }
            else if (keys == "O")
            {
                key = Key.O;
            }
            else if (keys == "P")
            {
                key = Key.P;
            }
            else if (keys == "Q")
            {
                key = Key.Q;
            }
            else if (keys == "R")
            {
                key = Key.R;
            }
            else if (keys == "S")
            {
                key = Key.S;
            }
            else if (keys == "T")
            {
                key = Key.T;
            }
            else if (keys == "U")
            {
                key = Key.U;
            }
            else if (keys == "V")
            {
                key = Key.V;
            }
            else if (keys == "W")
            {
                key = Key.W;
            }
            else if (keys == "X")
            {
                key = Key.X;
            }
            else if (keys == "Y")
            {
                key = Key.Y;
            }
            else if (keys == "Z")
            {
                key = Key.Z;
            }
            else if (keys == "0")
            {
                // Plain digits map to the main-row keys D0–D9, while P0–P9 below map to the
                // numeric keypad.
                key = Key.D0;
            }
            else if (keys == "1")
            {
                key = Key.D1;
            }
            else if (keys == "2")
            {
                key = Key.D2;
            }
            else if (keys == "3")
            {
                key = Key.D3;
            }
            else if (keys == "4")
            {
                key = Key.D4;
            }
            else if (keys == "5")
            {
                key = Key.D5;
            }
            else if (keys == "6")
            {
                key = Key.D6;
            }
            else if (keys == "7")
            {
                key = Key.D7;
            }
            else if (keys == "8")
            {
                key = Key.D8;
            }
            else if (keys == "9")
            {
                key = Key.D9;
            }
            else if (keys == "*")
            {
                // The symbol keys *, /, ., minus and + all map to their numeric-keypad keys rather
                // than to the main-keyboard punctuation keys.
                key = Key.Multiply;
            }
            else if (keys == "P0")
            {
                key = Key.NumPad0;
            }
            else if (keys == "P1")
            {
                key = Key.NumPad1;
            }
            else if (keys == "P2")
            {
                key = Key.NumPad2;
            }
            else if (keys == "P3")
            {
                key = Key.NumPad3;
            }
            else if (keys == "P4")
            {
                key = Key.NumPad4;
            }
            else if (keys == "P5")
            {
                key = Key.NumPad5;
            }
            else if (keys == "P6")
            {
                key = Key.NumPad6;
            }
            else if (keys == "P7")
            {
                key = Key.NumPad7;
            }
            else if (keys == "P8")
            {
                key = Key.NumPad8;
            }
            else if (keys == "P9")
            {
                key = Key.NumPad9;
            }
            else if (keys == "/")
            {
                key = Key.Divide;
            }
            else if (keys == ".")
            {
                key = Key.Decimal;
            }
            else if (keys == "—" || keys == "-")
            {
                // A full-width dash is accepted as well as the ASCII hyphen, and both map to the
                // keypad minus key.
                key = Key.Subtract;
            }
            else if (keys == "+")
            {
                key = Key.Add;
            }
            else
            {
                // Any text not listed above, including an empty string, gives Key.None, which
                // callers treat as "no shortcut".
                key = Key.None;
            }
            return key;
        }
    }
}
