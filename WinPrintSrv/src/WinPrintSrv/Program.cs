/*
 * Lets only one copy of the program run, makes sure the executable's config file has every
 * expected appSettings key, and then shows the main form. A named mutex detects a second launch
 * and exits it early. Each missing key is added with a default value, and the file is saved only
 * if something was added. The settings section is then reloaded so later reads see the new keys.
 * Command-line arguments go to the form, and the mutex is kept reachable until the form closes.
 */
using System;
using System.Windows.Forms;

using System.Configuration;
using System.Threading;
using System.Diagnostics;


namespace WinPrintSrv
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            #region 加入新增配置的新参数
            Boolean createdNew = false;
            // The mutex name is the process name, which comes from the executable's file name, so
            // a renamed copy gets a different mutex and is not blocked. Passing true asks for
            // initial ownership; createdNew comes back false when a mutex with that name already
            // exists.
            Mutex mut = new Mutex(true, Process.GetCurrentProcess().ProcessName, out createdNew);
            if (!createdNew)
            {
                System.Windows.Forms.MessageBox.Show("本程序已经在运行了，请不要重复运行！");
                // The process ends here, so the second instance never gets to the config check or
                // opens a form.
                Environment.Exit(0);
            }

            try
            {
                // Set when at least one key is added, so the config file is written only when it
                // actually changed.
                Boolean isChange = false;
                Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                // Reads go through the loaded AppSettings while additions go to the separate
                // config object. A key that exists with an empty value is not null, so it is kept
                // as it is. Only keys that are entirely absent get a default.
                if (ConfigurationManager.AppSettings["Server"] == null)
                {
                    isChange = true;
                    config.AppSettings.Settings.Add("Server", "192.168.1.153");
                }
                if (ConfigurationManager.AppSettings["api_url"] == null)
                {
                    isChange = true;
                    config.AppSettings.Settings.Add("api_url", "http://192.168.1.153:8899/ixletix-api/ixletix.do");
                }
                if (ConfigurationManager.AppSettings["WaitForPerpare"] == null)
                {
                    isChange = true;
                    config.AppSettings.Settings.Add("WaitForPerpare", "180");
                }
                if (ConfigurationManager.AppSettings["PrinterAlert_TimerUpper"] == null)
                {
                    isChange = true;
                    config.AppSettings.Settings.Add("PrinterAlert_TimerUpper", "0");
                }
                if (ConfigurationManager.AppSettings["PrinterAlert_TimerLower"] == null)
                {
                    isChange = true;
                    config.AppSettings.Settings.Add("PrinterAlert_TimerLower", "600");
                }
                if (ConfigurationManager.AppSettings["RunSpeedTest_ReadPrinterInfoTime"] == null)
                {
                    isChange = true;
                    config.AppSettings.Settings.Add("RunSpeedTest_ReadPrinterInfoTime", "500");
                }
                if (ConfigurationManager.AppSettings["RunSpeedTest_AllotPrinterTaskTime"] == null)
                {
                    isChange = true;
                    config.AppSettings.Settings.Add("RunSpeedTest_AllotPrinterTaskTime", "501");
                }
                if (ConfigurationManager.AppSettings["ForceLogOn"] == null)
                {
                    isChange = true;
                    config.AppSettings.Settings.Add("ForceLogOn", "false");
                }
                if (ConfigurationManager.AppSettings["AutoStart"] == null)
                {
                    isChange = true;
                    config.AppSettings.Settings.Add("AutoStart", "true");
                }
                if (ConfigurationManager.AppSettings["PrinterAlert_Computers"] == null)
                {
                    isChange = true;
                    config.AppSettings.Settings.Add("PrinterAlert_Computers", "");
                }
                if (ConfigurationManager.AppSettings["NoTaskStateTime"] == null)
                {
                    isChange = true;
                    config.AppSettings.Settings.Add("NoTaskStateTime", "8000");
                }
                if (ConfigurationManager.AppSettings["TranTask_Lisen"] == null)
                {
                    isChange = true;
                    config.AppSettings.Settings.Add("TranTask_Lisen", "");
                }
                if (ConfigurationManager.AppSettings["ClientSettingsProvider.ServiceUri"] == null)
                {
                    isChange = true;
                    config.AppSettings.Settings.Add("ClientSettingsProvider.ServiceUri", "");
                }
                if (ConfigurationManager.AppSettings["SocketReceiveTimeout"] == null)
                {
                    isChange = true;
                    config.AppSettings.Settings.Add("SocketReceiveTimeout", "4000");
                }
                if (ConfigurationManager.AppSettings["SocketSendTimeout"] == null)
                {
                    isChange = true;
                    config.AppSettings.Settings.Add("SocketSendTimeout", "4000");
                }
                if (ConfigurationManager.AppSettings["StatusSimplify"] == null)
                {
                    isChange = true;
                    config.AppSettings.Settings.Add("StatusSimplify", "false");
                }
                if (ConfigurationManager.AppSettings["IsOpenSocketSendTimeout"] == null)
                {
                    isChange = true;
                    config.AppSettings.Settings.Add("IsOpenSocketSendTimeout", "1");
                }
                if (ConfigurationManager.AppSettings["DrivePrintContentCount"] == null)
                {
                    isChange = true;
                    config.AppSettings.Settings.Add("DrivePrintContentCount", "0");
                }
                if (ConfigurationManager.AppSettings["DrivePrintHeadLineFeed"] == null)
                {
                    isChange = true;
                    config.AppSettings.Settings.Add("DrivePrintHeadLineFeed", "0");
                }
                if (ConfigurationManager.AppSettings["DrivePrintTailLineFeed"] == null)
                {
                    isChange = true;
                    config.AppSettings.Settings.Add("DrivePrintTailLineFeed", "0");
                }
                
                // For example, if only "AutoStart" is missing, one key is added, isChange becomes
                // true, and the file is saved once.
                if (isChange)
                {
                    config.Save();
                    // Without this refresh, the cached appSettings section would still lack the
                    // added keys, and later reads of ConfigurationManager.AppSettings would keep
                    // returning null for them.
                    ConfigurationManager.RefreshSection("appSettings");
                }

            }
            catch (Exception)
            {

            }
            #endregion

            // If any step in the try block throws, such as a failed save, the exception is
            // swallowed and startup continues. Any keys that were not written stay missing.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Both branches pass a non-null array to FrmMain; with no arguments it gets a fresh
            // empty array.
            if (args.Length == 0)
            {
                Application.Run(new FrmMain(new string[0]));
                // Runs only after Application.Run returns, which happens once the main form has
                // closed.
                Thread.Sleep(300);
            }
            else
            {
                Application.Run(new FrmMain(args));
                Thread.Sleep(300);
            }
            // Keeps the mutex from being garbage-collected while the form runs. If it were
            // collected, its handle could be released early and a second instance would then see
            // createdNew as true.
            GC.KeepAlive(mut);
        }
    }
}
