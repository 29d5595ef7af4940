/*
 * Starts the WPF terminal and settles where its service endpoints come from before the first
 * window opens. Two global exception handlers are attached first. Any missing endpoint keys are
 * then written into the exe configuration. Next, Common's static URL, version and flag fields and
 * the application Properties are filled either from command-line arguments, when another program
 * launches the terminal, or from appSettings. Main creates the App, InitializeComponent sets the
 * start window and loads app.xaml, and Run raises startup, which calls OnStartup.
 */
namespace PelvaVia.Catering.UIs.WpfTerminal
{
    using PelvaVia.Catering.UIs.WpfTerminal.Api;
    using System;
    using System.CodeDom.Compiler;
    using System.Configuration;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Windows;
    using System.Windows.Threading;

    public class App : Application
    {
        private bool _contentLoaded;

        /// <summary>
        /// Handles exceptions that escape on the UI thread: it logs the stack, message and inner
        /// exception, asks the user to log in again, and sets Handled so WPF keeps the application
        /// running.
        /// </summary>
        private void App_OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                this.WriteLog("UI线程全局异常" + e.Exception.StackTrace + e.Exception.Message + e.Exception.InnerException);
                MessageBox.Show("本机或服务器异常，需要退出重新登录！");
                e.Handled = true;
            }
            catch (Exception exception)
            {
                // Reached when logging or the message box throws; Handled is not set on this path,
                // so WPF still treats the original exception as unhandled.
                this.WriteLog(exception.Source + exception.InnerException + exception.Message + exception.StackTrace + "不可恢复的UI线程全局异常");
                MessageBox.Show("本机或服务器异常，需要退出重新登录！");
            }
        }

        /// <summary>
        /// Receives exceptions from any thread that reach the AppDomain; this event has no Handled
        /// flag, so it can only log and inform before the runtime ends the process.
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                Exception exceptionObject = e.ExceptionObject as Exception;
                // ExceptionObject need not be an Exception; for any other object nothing is logged
                // or shown.
                if (exceptionObject != null)
                {
                    this.WriteLog(exceptionObject + exceptionObject.StackTrace + "非UI线程全局异常");
                    MessageBox.Show("本机或服务器异常，需要退出重新登录！");
                }
            }
            catch (Exception exception2)
            {
                this.WriteLog(exception2.Source + exception2.InnerException + exception2.Message + exception2.StackTrace + "不可恢复的非UI线程全局异常");
                MessageBox.Show("本机或服务器异常，需要退出重新登录！");
            }
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            bool hasChange;
            Application.Current.DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(this.App_OnDispatcherUnhandledException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(this.CurrentDomain_UnhandledException);
            try
            {
                hasChange = false;
                // Keys are tested through ConfigurationManager.AppSettings, but missing ones are
                // added to this separately opened Configuration; hasChange records whether
                // anything was added.
                Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                if (ConfigurationManager.AppSettings["api_url"] == null)
                {
                    hasChange = true;
                    config.AppSettings.Settings.Add("api_url", "http://192.168.1.153:8899/pos-api/pos.do");
                }
                if (ConfigurationManager.AppSettings["WX_url"] == null)
                {
                    hasChange = true;
                    config.AppSettings.Settings.Add("WX_url", "http://192.168.1.153:8899/pos-gateway/weixin.do");
                }
                if (ConfigurationManager.AppSettings["WX_urlAL"] == null)
                {
                    hasChange = true;
                    config.AppSettings.Settings.Add("WX_urlAL", "http://192.168.1.153:8899/pos-gateway/alipay.do");
                }
                if (ConfigurationManager.AppSettings["Server"] == null)
                {
                    hasChange = true;
                    config.AppSettings.Settings.Add("Server", "192.168.1.153");
                }
                if (hasChange)
                {
                    config.Save();
                    // AppSettings caches values from its first read, so without this refresh the
                    // config-mode reads further down would still see the keys as missing.
                    ConfigurationManager.RefreshSection("appSettings");
                }
            }
            catch (Exception)
            {
            }
            // Positional arguments: [0] API URL, [1] Pos_Handle, [2] version code, [3]
            // pre-print/customer flag, [4] WX_url, [5] WX_urlAL, [6] KdsStartup.
            if ((e.Args != null) && (e.Args.Count<string>() > 0))
            {
                Common.IS_FROM_MAIN_PROGRAM = true;
                this.Properties["API_URL"] = e.Args[0];
                // A trailing "?" is appended so callers can add query text directly after the URL.
                Common.ApiURL = string.Format("{0}?", e.Args[0]);
                // Both gateway URLs need at least six arguments; with five or fewer, these Common
                // fields and Properties keep their previous values.
                if (e.Args.Count<string>() > 5)
                {
                    this.Properties["WX_url"] = e.Args[4];
                    this.Properties["WX_urlAL"] = e.Args[5];
                    Common.ApiWXURL = string.Format("{0}?", e.Args[4]);
                    Common.ALURL = string.Format("{0}?", e.Args[5]);
                    this.WriteLog(Common.ApiWXURL);
                    this.WriteLog(Common.ALURL);
                }
                if (string.IsNullOrEmpty(Common.ApiURL))
                {
                    MessageBox.Show("接口地址为空，无线服务启动失败。", "提示", MessageBoxButton.OK, MessageBoxImage.Hand);
                    Application.Current.Shutdown();
                }
                // A missing second argument shows a message and shuts down; an empty one shuts
                // down without a message.
                if (e.Args.Count<string>() > 1)
                {
                    if (e.Args[1].Length == 0)
                    {
                        Application.Current.Shutdown();
                    }
                    else
                    {
                        this.Properties["Pos_Handle"] = e.Args[1];
                    }
                }
                else
                {
                    MessageBox.Show("启动参数不正确，无线服务启动失败。", "提示", MessageBoxButton.OK, MessageBoxImage.Hand);
                    Application.Current.Shutdown();
                }
                // Codes 1 to 4 select one of four DCJ_VERSION constants. Any other code, or a
                // missing or empty argument, leaves DCJ_VERSION unchanged.
                if ((e.Args.Count<string>() > 2) && (e.Args[2].Length != 0))
                {
                    switch (e.Args[2].Trim())
                    {
                        case "1":
                            Common.DCJ_VERSION = Common.DCJ_VERSION_BL09;
                            break;

                        case "2":
                            Common.DCJ_VERSION = Common.DCJ_VERSION_BL11;
                            break;

                        case "3":
                            Common.DCJ_VERSION = Common.DCJ_VERSION_BL09_J;
                            break;

                        case "4":
                            Common.DCJ_VERSION = Common.DCJ_VERSION_BL09_MSKD_1_3;
                            break;
                    }
                }
                if (e.Args.Count<string>() > 3)
                {
                    // An empty fourth argument defaults the flag to "1"; with three or fewer
                    // arguments the flag is left as it was.
                    if (e.Args[3].Length == 0)
                    {
                        Common.DCJ_PrePrintOrCustomerFlag = "1";
                    }
                    else
                    {
                        Common.DCJ_PrePrintOrCustomerFlag = e.Args[3].Trim();
                    }
                }
                if (e.Args.Count<string>() > 6)
                {
                    Common.KdsStartup = int.Parse(e.Args[6].Trim());
                }
                else
                {
                    // Without a seventh argument KdsStartup is reset to 0 rather than kept.
                    Common.KdsStartup = 0;
                }
                // In argument mode ServerIP comes from Utils.WebUtils.GetApiUrl(), and the Server
                // setting is not read.
                PelvaVia.Catering.Commons.Public.ServerIP = Utils.WebUtils.GetApiUrl();
            }
            else
            {
                Common.IS_FROM_MAIN_PROGRAM = false;
                // Config mode requires a non-empty Server setting; when it is missing, a message
                // is shown and the application shuts down.
                string serverIp = ConfigurationManager.AppSettings["Server"];
                if ((serverIp == null) || (serverIp.Length == 0))
                {
                    MessageBox.Show("请配置服务器IP地址！", "提示", MessageBoxButton.OK, MessageBoxImage.Hand);
                    Application.Current.Shutdown();
                }
                else
                {
                    PelvaVia.Catering.Commons.Public.ServerIP = serverIp;
                }
                // string.Format renders a null setting as empty, so a missing key leaves just "?"
                // in the field.
                Common.ApiURL = string.Format("{0}?", ConfigurationManager.AppSettings["api_url"]);
                Common.ApiWXURL = string.Format("{0}?", ConfigurationManager.AppSettings["WX_url"]);
                Common.ALURL = string.Format("{0}?", ConfigurationManager.AppSettings["WX_urlAL"]);
            }
            base.OnStartup(e);
        }

        /// <summary>
        /// Appends the text as raw UTF-8 to log\log.txt under the base directory, creating the
        /// folder first when needed. No newline or timestamp is added, so consecutive entries run
        /// together. FileShare.ReadWrite lets other handles to the file stay open while this one
        /// writes.
        /// </summary>
        private void WriteLog(string content)
        {
            string path = AppDomain.CurrentDomain.BaseDirectory + @"log\";
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            path = path + @"log.txt";
            using (FileStream stream = new FileStream(path, FileMode.Append, FileAccess.Write, FileShare.ReadWrite, 0x400, false))
            {
                byte[] bytes = Encoding.UTF8.GetBytes(content);
                stream.Write(bytes, 0, bytes.Length);
                stream.Close();
            }
        }

        /// <summary>
        /// _contentLoaded makes repeated calls no-ops. StartWindow.xaml becomes the StartupUri, and
        /// the app.xaml resources are loaded into this instance.
        /// </summary>
        [DebuggerNonUserCode, GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (!this._contentLoaded)
            {
                this._contentLoaded = true;
                base.StartupUri = new Uri("StartWindow.xaml", UriKind.Relative);
                Uri resourceLocator = new Uri("/PelvaVia.Catering.UIs.WpfTerminal;component/app.xaml", UriKind.Relative);
                Application.LoadComponent(this, resourceLocator);
            }
        }

        /// <summary>
        /// WPF requires the STA thread. InitializeComponent must run before Run so that the start
        /// window and resources are in place when startup is raised.
        /// </summary>
        [STAThread, GeneratedCode("PresentationBuildTasks", "4.0.0.0"), DebuggerNonUserCode]
        public static void Main()
        {
            App app = new App();
            app.InitializeComponent();
            app.Run();
        }
    }
}
