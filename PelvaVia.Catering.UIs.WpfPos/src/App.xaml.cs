/*
 * Runs startup for a WPF point-of-sale client: it installs global handlers for unhandled
 * exceptions, fills in missing appSettings keys with defaults and saves them to the executable's
 * config, resolves network addresses, and checks online state and licence. It then loads the
 * language package and exits if another copy is already running. OnStartup performs these steps in
 * that order and calls the base startup only after all of them. Both exception handlers log
 * through WriteLog and show a modal notice whose texts are looked up in the application resources.
 * Settings are read through the cached ConfigurationManager.AppSettings view but written through a
 * separate Configuration object, and a refresh after saving brings the two back in step.
 */
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.UpdateHelper;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Threading;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;

namespace PelvaVia.Catering.UIs.WpfPos
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Native window calls used by HandleRunningInstance; both take a raw handle taken from
        /// another process.
        /// </summary>
        [DllImport("User32.dll")]
        static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);
        [DllImport("User32.dll")]
        static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Restores the other instance's window with command 1 before raising it, because bringing
        /// a minimized window to the foreground alone would leave it minimized; the Async variant
        /// does not wait on the other process's message loop.
        /// </summary>
        private static void HandleRunningInstance(Process instance)
        {
            ShowWindowAsync(instance.MainWindowHandle, 1); //调用api函数，正常显示窗口
            SetForegroundWindow(instance.MainWindowHandle); //将窗口放置最前端。
        }

        /// <summary>
        /// Each entry is sent to Api.WriteLog with a title looked up in resources on every call and
        /// the caller's text as body.
        /// </summary>
        private static void WriteLog(string content)
        {
            Api.WriteLog(Current.TryFindResource("str_Globalnetworkanomal").ToString(), content);
        }
        /// <summary>
        /// UI线程全局异常
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void App_OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // The exception is marked handled only after the user closes the notice, which keeps
            // the dispatcher and the app running. If logging or the dialog throws, the catch
            // branch shows a plain MessageBox and e.Handled stays false, leaving the exception
            // unhandled.
            try
            {
                // The log text joins the prefix, stack trace, message and inner exception with no
                // separators; a null InnerException adds nothing to the string.
                WriteLog(Current.TryFindResource("str_UIthreadglobalnetworkanomal").ToString() + e.Exception.StackTrace + e.Exception.Message + e.Exception.InnerException);

                new MsgBox(Current.TryFindResource("str_Systemnote").ToString(), Current.TryFindResource("str_ThemachineorserverisabnormalNeedtologoutandloginagain").ToString(), MsgBoxButton.OK)
                {
                    Topmost = true,
                    ShowInTaskbar = false
                }.ShowDialog();
                // Without this flag WPF treats the exception as unhandled and the application
                // shuts down.
                e.Handled = true;
            }
            catch (Exception ex)
            {
                // Logs the handler's own failure and falls back to the framework MessageBox
                // instead of the custom MsgBox window.
                WriteLog(ex.Source + ex.InnerException + ex.Message + ex.StackTrace + Current.TryFindResource("str_UnrecoverableUIthreadglobalexception").ToString());
                MessageBox.Show(Current.TryFindResource("str_ThemachineorserverisabnormalNeedtologoutandloginagain").ToString());
            }
        }
        /// <summary>
        /// 非UI线程全局异常
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // This event only lets the handler observe the failure, and its arguments carry no
            // Handled flag, so the process may still end after the notice is closed.
            try
            {
                // ExceptionObject is typed object and may hold a value that is not an Exception;
                // in that case nothing is logged or shown.
                Exception ex = e.ExceptionObject as Exception;
                if (ex != null)
                {
                    WriteLog(ex + ex.StackTrace + Current.TryFindResource("str_NonUIthreadglobalnetworkanomal").ToString());
                    new MsgBox(Current.TryFindResource("str_Systemnote").ToString(), Current.TryFindResource("str_ThemachineorserverisabnormalNeedtologoutandloginagain").ToString(), MsgBoxButton.OK)
                    {
                        Topmost = true,
                        ShowInTaskbar = false
                    }.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                WriteLog(ex.Source + ex.InnerException + ex.Message + ex.StackTrace + Current.TryFindResource("str_UnrecoverablenonUIthreadglobalnetworkanomal").ToString());
                MessageBox.Show(Current.TryFindResource("str_ThemachineorserverisabnormalNeedtologoutandloginagain").ToString());
            }
        }
        /// <summary>
        /// 程序启动函数
        /// </summary>
        /// <param name="e">参数</param>
        protected override void OnStartup(StartupEventArgs e)
        {
            #region 多语言 变量定义

            // Defaults used when a language key is absent; each missing key is also written back,
            // so the next start reads it from the file.
            string LanguageName = "简体中文";
            string LanguageId = "1";
            string LanguageSuffix = "zh";
            string Contury = "CN";
            // Set whenever any key is added below; it decides whether the config file is saved at
            // the end, so a file that already has every key is not rewritten on each start.
            bool IsChanged = false;

            #endregion

            #region 多语言 变量赋值

            // Writable view of the executable's own config file; additions made to it are
            // invisible to ConfigurationManager.AppSettings until Save and RefreshSection run.
            Configuration ConfigBD = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // Handlers are attached before the configuration, network and licence steps, so
            // unhandled exceptions from those later steps are logged and reported.
            Current.DispatcherUnhandledException += App_OnDispatcherUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            // Each language key follows the same pattern: take the stored value when present,
            // otherwise keep the default and add it for saving. Example: a file holding only
            // LanguageId=2 yields the default name, LanguageId 2, suffix zh and Contury CN, and
            // the other three keys are added.
            if (System.Configuration.ConfigurationManager.AppSettings["LanguageName"] != null)
            {
                LanguageName = System.Configuration.ConfigurationManager.AppSettings["LanguageName"];
            }
            else
            {
                IsChanged = true;
                ConfigBD.AppSettings.Settings.Add("LanguageName", LanguageName);
            }

            if (System.Configuration.ConfigurationManager.AppSettings["LanguageId"] != null)
            {
                LanguageId = System.Configuration.ConfigurationManager.AppSettings["LanguageId"];
            }
            else
            {
                IsChanged = true;
                ConfigBD.AppSettings.Settings.Add("LanguageId", LanguageId);
            }

            // The suffix is stored under the key Language, not under a name matching the local
            // variable.
            if (System.Configuration.ConfigurationManager.AppSettings["Language"] != null)
            {
                LanguageSuffix = System.Configuration.ConfigurationManager.AppSettings["Language"];
            }
            else
            {
                IsChanged = true;
                ConfigBD.AppSettings.Settings.Add("Language", LanguageSuffix);
            }

            if (System.Configuration.ConfigurationManager.AppSettings["Contury"] != null)
            {
                Contury = System.Configuration.ConfigurationManager.AppSettings["Contury"];
            }
            else
            {
                IsChanged = true;
                ConfigBD.AppSettings.Settings.Add("Contury", Contury);
            }

            #endregion

            #region 读取配置文件，若不存在则创建

            // Endpoint and service keys are added only when absent; an existing value is never
            // overwritten, and a key present with an empty value is not null and is left as it is.
            if (System.Configuration.ConfigurationManager.AppSettings["api_url"] == null)
            {
                IsChanged = true;
                ConfigBD.AppSettings.Settings.Add("api_url", "http://192.168.1.153:8899/pos-api/pos.do");
            }
            if (System.Configuration.ConfigurationManager.AppSettings["wl_url"] == null)
            {
                IsChanged = true;
                ConfigBD.AppSettings.Settings.Add("wl_url", "http://203.0.113.10:8899/pos-gateway/gateway.do");
            }
            if (System.Configuration.ConfigurationManager.AppSettings["mt_url"] == null)
            {
                IsChanged = true;
                ConfigBD.AppSettings.Settings.Add("mt_url", "http://203.0.113.10:8899/pos-gateway/meituan/tuanquanApi.do");
            }
            if (System.Configuration.ConfigurationManager.AppSettings["takeoutfood_url"] == null)
            {
                IsChanged = true;
                ConfigBD.AppSettings.Settings.Add("takeoutfood_url", "http://203.0.113.10:8899/pos-gateway/eco.do");
            }
            if (System.Configuration.ConfigurationManager.AppSettings["WX_url"] == null)
            {
                IsChanged = true;
                ConfigBD.AppSettings.Settings.Add("WX_url", "http://192.168.1.138:8899/pos-gateway/weixin.do");
            }
            if (System.Configuration.ConfigurationManager.AppSettings["WX_urlAL"] == null)
            {
                IsChanged = true;
                ConfigBD.AppSettings.Settings.Add("WX_urlAL", "http://192.168.1.138:8899/pos-gateway/alipay.do");
            }
            if (System.Configuration.ConfigurationManager.AppSettings["web_url"] == null)
            {
                IsChanged = true;
                ConfigBD.AppSettings.Settings.Add("web_url", "http://203.0.113.10:8899/pos-web/crmapi.do");
            }

            if (System.Configuration.ConfigurationManager.AppSettings["ompReport_url"] == null)
            {
                IsChanged = true;
                ConfigBD.AppSettings.Settings.Add("ompReport_url", "https://omp-report.example");
            }

            if (System.Configuration.ConfigurationManager.AppSettings["ompReport_SearchTimeInterval"] == null)
            {
                IsChanged = true;
                ConfigBD.AppSettings.Settings.Add("ompReport_SearchTimeInterval", "7");
            }

            if (System.Configuration.ConfigurationManager.AppSettings["oss_endpoint"] == null)
            {
                IsChanged = true;
                ConfigBD.AppSettings.Settings.Add("oss_endpoint", "oss-cn-beijing.aliyuncs.com");
            }
            if (System.Configuration.ConfigurationManager.AppSettings["oss_accessKeyId"] == null)
            {
                IsChanged = true;
                ConfigBD.AppSettings.Settings.Add("oss_accessKeyId", "YOUR_OSS_ACCESS_KEY_ID");
            }
            if (System.Configuration.ConfigurationManager.AppSettings["oss_accessKeySecret"] == null)
            {
                IsChanged = true;
                ConfigBD.AppSettings.Settings.Add("oss_accessKeySecret", "YOUR_OSS_ACCESS_KEY_SECRET");
            }
            if (System.Configuration.ConfigurationManager.AppSettings["oss_bucketName"] == null)
            {
                IsChanged = true;
                ConfigBD.AppSettings.Settings.Add("oss_bucketName", "report-omp-pro");
            }

            // Scale and card reader settings are added as a 0 switch plus empty text fields, so
            // later reads find these keys present instead of null.
            if (System.Configuration.ConfigurationManager.AppSettings["electronicScale_switch"] == null)
            {
                IsChanged = true;
                ConfigBD.AppSettings.Settings.Add("electronicScale_switch", "0");
            }

            if (System.Configuration.ConfigurationManager.AppSettings["electronicScale_brand"] == null)
            {
                IsChanged = true;
                ConfigBD.AppSettings.Settings.Add("electronicScale_brand", "");
            }

            if (System.Configuration.ConfigurationManager.AppSettings["electronicScale_model"] == null)
            {
                IsChanged = true;
                ConfigBD.AppSettings.Settings.Add("electronicScale_model", "");
            }

            if (System.Configuration.ConfigurationManager.AppSettings["electronicScale_port"] == null)
            {
                IsChanged = true;
                ConfigBD.AppSettings.Settings.Add("electronicScale_port", "");
            }

            if (System.Configuration.ConfigurationManager.AppSettings["electronicScale_bps"] == null)
            {
                IsChanged = true;
                ConfigBD.AppSettings.Settings.Add("electronicScale_bps", "");
            }

            if (System.Configuration.ConfigurationManager.AppSettings["icCardReader_switch"] == null)
            {
                IsChanged = true;
                ConfigBD.AppSettings.Settings.Add("icCardReader_switch", "0");
            }

            if (System.Configuration.ConfigurationManager.AppSettings["icCardReader_brand"] == null)
            {
                IsChanged = true;
                ConfigBD.AppSettings.Settings.Add("icCardReader_brand", "");
            }

            if (System.Configuration.ConfigurationManager.AppSettings["icCardReader_model"] == null)
            {
                IsChanged = true;
                ConfigBD.AppSettings.Settings.Add("icCardReader_model", "");
            }

            if (System.Configuration.ConfigurationManager.AppSettings["icCardReader_type"] == null)
            {
                IsChanged = true;
                ConfigBD.AppSettings.Settings.Add("icCardReader_type", "");
            }

            if (System.Configuration.ConfigurationManager.AppSettings["icCardReader_pattern"] == null)
            {
                IsChanged = true;
                ConfigBD.AppSettings.Settings.Add("icCardReader_pattern", "");
            }

            if (System.Configuration.ConfigurationManager.AppSettings["icCardReader_port"] == null)
            {
                IsChanged = true;
                ConfigBD.AppSettings.Settings.Add("icCardReader_port", "");
            }

            if (System.Configuration.ConfigurationManager.AppSettings["icCardReader_bps"] == null)
            {
                IsChanged = true;
                ConfigBD.AppSettings.Settings.Add("icCardReader_bps", "");
            }

            if (System.Configuration.ConfigurationManager.AppSettings["icCardReader_sq"] == null)
            {
                IsChanged = true;
                ConfigBD.AppSettings.Settings.Add("icCardReader_sq", "");
            }

            if (System.Configuration.ConfigurationManager.AppSettings["KCBusinessType"] == null)
            {
                IsChanged = true;
                ConfigBD.AppSettings.Settings.Add("KCBusinessType", "1");
            }
            if (System.Configuration.ConfigurationManager.AppSettings["GuestDisplay"] == null)
            {
                IsChanged = true;
                ConfigBD.AppSettings.Settings.Add("GuestDisplay", "0,0,0,1,9600");
            }
            // One Save writes every queued addition; RefreshSection then drops the cached
            // appSettings so later ConfigurationManager.AppSettings reads see the new keys.
            if (IsChanged)
            {
                ConfigBD.Save();
                System.Configuration.ConfigurationManager.RefreshSection("appSettings");
            }

            #endregion

            #region 配置文件赋值

            //机器IP
            Public.LocalIpV4HostIPList = new List<string>();
            Public.LocalIpV4HostIPList = NetworkUtil.GetLocalIpV4HostIPList();
            // The server and site lookups run only while the matching Public value is still empty;
            // their out results are not used here, and any exception is ignored so startup
            // continues to the online check.
            try
            {
                if (string.IsNullOrEmpty(Public.ServerIP))
                {
                    string strServerIP = "";
                    int intMsgCode = -1;
                    BasicsStaticInformationClass.IsServerIpExit(out strServerIP, out intMsgCode);
                }

                if (string.IsNullOrEmpty(Public.LocalIpV4HostIP))
                {
                    string strCompanyList = "";
                    BasicsStaticInformationClass.IsSiteIpExit(out strCompanyList);
                }
            }
            catch (Exception)
            {
            }
            // Online check, licence check and language loading run in this order, with the
            // language values resolved from the settings above.
            Global.IsOnLine();
            //校验授权
            BasicsStaticInformationClass.CheckLicense();
            //加载语言包
            BasicsStaticInformationClass.LoadLanguage(LanguageName, LanguageId, LanguageSuffix, Contury);

            #endregion
            #region 判断软件是否重复打开

            // Matches processes by executable name and drops this process by its Id, since it
            // carries the same name and would otherwise always be counted.
            List<Process> processList = Process.GetProcessesByName("PelvaVia.Catering.UIs.WpfPos")
                .Where(o => o.Id != Process.GetCurrentProcess().Id).ToList();
            if (processList.Count > 0)
            {
                new MsgBox(Current.TryFindResource("str_Systemnote").ToString(), Current.TryFindResource("str_YouhavestartedthemealmanagementPelvaviaRestaurantManagementSystemcantrestart").ToString(), MsgBoxButton.OK)
                {
                    ShowInTaskbar = false,
                    Topmost = true
                }.ShowDialog();
                // Environment.Exit ends the process directly, so base.OnStartup below never runs
                // for the second copy.
                Environment.Exit(0);
            }
            #endregion
            // Raises the Startup event only after every step above has completed without exiting.
            base.OnStartup(e);
        }
    }
}
