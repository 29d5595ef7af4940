/*
 * Checks the server for an update package and, depending on the reply's download status, its
 * API-update flag and the trigger string, either asks the user or hands the package straight to
 * the external updater. AutoUpdate queries OperateService on the calling thread, then queues the
 * decision on the WPF dispatcher because that step can open a modal window and end the process.
 * The paths that go ahead reach PosOrPrintsOrTerminalUpdateExe, which keeps only entries whose
 * installed version differs from the offered one, fills in URLs and station data, starts the
 * updater and exits. The static code field keeps the last status code, and LoginUpdateFlag becomes
 * 1 just before the updater starts.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Diagnostics;
using System.IO;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Service.Operate;
using PelvaVia.Catering.UpdateHelper;
using PelvaVia.Catering.PosInfos;
using PelvaVia.Catering.Service.Common;
using Newtonsoft.Json;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
namespace PelvaVia.Catering.UIs.WpfPos
{
    /// <summary>
    /// 自动更新
    /// 包含POS、打印、平板三种类型的程序
    /// </summary>
    public class UpdateAutoClass
    {
        /// <summary>
        /// 信息
        /// </summary>
        static string msg;
        /// <summary>
        /// 状态码
        /// </summary>
        static string code;

        /// <summary>
        /// 自动更新线程启动
        /// </summary>
        /// <param name="udpMsgStr"></param>
        public static void AutoUpdate(object udpMsgStr)
        {
            // Failures in the service call or in reading the reply are logged here; the dispatched
            // lambda runs later on the UI thread, outside this try.
            try
            {
                // The trigger arrives as object so the method can serve as a thread entry with one
                // state argument; the values compared later are "updateexe" and "loginclick",
                // case-insensitively.
                string udpMsgString = udpMsgStr as string;
                OperateService service = new OperateService();
                AutoUpdateReturn model = service.GetAutoUpdate(false);
                // A null reply means there is no update information, so nothing happens.
                if (model == null)
                { 
                    return;
                }
                code = model.code;
                // Only status code "0" continues; the code is kept in the static field either way.
                if (code != "0")
                {
                    return;
                }
                
                string downloadStatus = string.Empty;
                if (model.downloadStatus != null)
                {
                    downloadStatus = model.downloadStatus;//1=下载2=自动安装
                }
                else
                {
                    // A reply without downloadStatus is treated as "1", so it takes the same
                    // branch as an explicit download request.
                    downloadStatus = "1";//1=下载2=自动安装
                }
                Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    string apiNeedUpdate = model.apiNeedUpdate;//是否需要更新接口0=不需要1=需要

                    // Statuses "1" and "2" are handled alike; any other value skips the dialog and
                    // upgrades at once when the API needs no update.
                    if (downloadStatus == "1" || downloadStatus == "2")//如果指定升级包下载
                    {
                        if (apiNeedUpdate == "1")
                        {
                            apiNeedUpdateGo(udpMsgString, model);
                        }
                        else
                        {
                            // The dialog's confirm button broadcasts "updateexe"; that trigger
                            // upgrades directly, while any other trigger goes through
                            // UpdateMsgOpen.
                            if (udpMsgString.ToLower() == "updateexe")
                            {
                                if (model.upgradeInfo != null)
                                {
                                    WriteLog("有升级包正在下载：PosOrPrintsOrTerminalUpdateExe");
                                    // A clone is passed because the upgrade routine removes
                                    // entries and rewrites AppDir on the object it receives;
                                    // apiflag 0 also drops AppType 4 entries.
                                    PosOrPrintsOrTerminalUpdateExe((AppUpdateInfo)model.upgradeInfo.Clone(), 0,0);//升级pos程序或升级打印程序或升级平板程序
                                }
                            }
                            else
                            {
                                if (model.upgradeInfo != null)
                                {
                                    WriteLog("有升级包正在下载：PosOrPrintsOrTerminalUpdateExe");
                                    // UpdateMsgOpen forwards to the same routine without a dialog,
                                    // so this call behaves like the one above.
                                    UpdateMsgOpen((AppUpdateInfo)model.upgradeInfo.Clone(),0,0);//升级pos程序或升级打印程序或升级平板程序
                                }
                            }
                        }
                    }
                    else
                    {
                        if (apiNeedUpdate == "1")
                        {
                            apiNeedUpdateGo(udpMsgString,model);
                        }
                        else
                        {
                            if (model.upgradeInfo != null)
                            {
                                WriteLog("不下载升级包API不需要升级");
                                PosOrPrintsOrTerminalUpdateExe((AppUpdateInfo)model.upgradeInfo.Clone(),0,0);//升级pos程序或升级打印程序或升级平板程序
                            }
                        }
                    }
                }), null);

            }
            catch (Exception ex)
            {
                WriteLog("AutoUpdate出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// API升级控制
        /// </summary>
        /// <param name="udpMsgString"></param>
        /// <param name="model"></param>
        private static void  apiNeedUpdateGo(string udpMsgString, AutoUpdateReturn model)
        {

            // Without upgradeInfo no API upgrade is attempted.
            if (model.upgradeInfo != null)
            {
                AppUpdateInfo info = (AppUpdateInfo)model.upgradeInfo.Clone();
                // The parent of the base directory is used: a base of C:\Pos\Bin\ is trimmed to
                // C:\Pos\Bin and cut to C:\Pos, and each AppDir is appended to that.
                string path = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\');
                if (path.LastIndexOf('\\') > -1)
                {
                    path = path.Substring(0, path.LastIndexOf('\\'));
                }

                // On the server, non-API entries are checked against installed versions first, so
                // the user is only prompted when something is out of date.
                if (PosInfo.PosType == 0)//如果这个电脑是服务器
                {
                    for (int i = info.AppList.Count - 1; i >= 0; i--)
                    {
                        // AppType 4 entries are neither prefixed nor checked here, so a list
                        // holding one always passes the count test below.
                        if (info.AppList[i].AppType != 4)
                        {
                            info.AppList[i].AppDir = path + info.AppList[i].AppDir;
                            //检测要升级是否已经是最新的情况
                            if (!CheckVersion(info.AppList[i]))
                            {
                                info.AppList.Remove(info.AppList[i]);
                            }
                        }
                    }
                    if (info.AppList != null && info.AppList.Count > 0)
                    {
                        if (udpMsgString.ToLower() == "updateexe")//更新升级当控制升级主程序
                        {
                            // A fresh clone is taken because the filtered copy already has
                            // prefixed AppDir values, and the upgrade routine prefixes and filters
                            // again itself.
                            info = (AppUpdateInfo)model.upgradeInfo.Clone();
                            if (info != null)
                            {
                                WriteLog("API需要升级updateexe：PosOrPrintsOrTerminalUpdateExe");
                                PosOrPrintsOrTerminalUpdateExe(info, 1,1);//升级pos程序或升级打印程序或升级平板程序
                            }
                        }
                        else//更新升级下载升级包时
                        {
                            // A "loginclick" trigger stops here without a prompt or upgrade.
                            if (udpMsgString.ToLower() == "loginclick")//升级登录时控制停止发送api升级开关
                            {
                                return;
                            }
                            else
                            {
                                // The upgrade goes ahead only when the dialog returns true;
                                // closing it or an error in showing it gives false.
                                if(OpenUpdateMsgInfo(info))
                                {
                                    info = (AppUpdateInfo)model.upgradeInfo.Clone();
                                    if (info != null)
                                    {
                                        WriteLog("API需要升级PosOrPrintsOrTerminalUpdateExe");
                                        UpdateMsgOpen(info, 1, 1);//升级pos程序或升级打印程序或升级平板程序
                                    }
                                }
                            }
                        }
                    }
                }
                else//如果不是服务器
                {

                    // Off the server, no local version pre-check is done; the dialog and upgrade
                    // receive the unfiltered clone.
                    if (udpMsgString.ToLower() == "updateexe")//下载升级包当更新升级当控制升级主程序
                    {
                        info = (AppUpdateInfo)model.upgradeInfo.Clone();
                        if (info != null)
                        {
                            WriteLog("API需要升级updateexe：PosOrPrintsOrTerminalUpdateExe");
                            PosOrPrintsOrTerminalUpdateExe(info, 1,1);//升级pos程序或升级打印程序或升级平板程序
                        }
                    }
                    else//更新升级下载升级包时
                    {
                        if (udpMsgString.ToLower() == "loginclick")//升级登录时控制停止发送api升级开关
                        {
                            return;
                        }
                        else
                        {
                            if (OpenUpdateMsgInfo(info))
                            {
                                WriteLog("API需要升级，但这个电脑不是服务器PosOrPrintsOrTerminalUpdateExe");
                                UpdateMsgOpen(info, 1, 1);//升级pos程序或升级打印程序或升级平板程序
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Set to 1 only when PosOrPrintsOrTerminalUpdateExe is about to start the updater.
        /// </summary>
        public static int LoginUpdateFlag = 0;
        /// <summary>
        /// 升级pos程序或升级打印程序或升级平板程序
        /// </summary>
        /// <param name="info"></param>
        /// <param name="apiflag"></param>
        /// <param name="IsUpgradeApi"></param>
       private static void PosOrPrintsOrTerminalUpdateExe(AppUpdateInfo info,int apiflag,int IsUpgradeApi)
        {
            // The JSON is taken before filtering and URL rewriting, so the updater also receives
            // the package data as it arrived.
            string updateMsg = ToJson(info);
            string path = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\');
            if (path.LastIndexOf('\\') > -1)
            {
                path = path.Substring(0, path.LastIndexOf('\\'));
            }
            // Walking backwards keeps the indices of unvisited entries valid after a removal.
            for (int i = info.AppList.Count - 1; i >= 0; i--)
            {
                if (info.AppList[i].AppType == 4)
                {
                    // AppType 4 entries stay only when apiflag is 1, and they skip the directory
                    // prefix and version check.
                    if (apiflag == 0)
                    {
                        info.AppList.Remove(info.AppList[i]);
                    }
                }
                else
                {
                    info.AppList[i].AppDir = path + info.AppList[i].AppDir;
                    //检测要升级是否已经是最新的情况
                    if (!CheckVersion(info.AppList[i]))
                    {
                        info.AppList.Remove(info.AppList[i]);
                    }
                }
            }
            // If every entry was removed, the method returns and the application keeps running.
            if (info.AppList != null && info.AppList.Count > 0)
            {
                LoginUpdateFlag = 1;
                OgnInfo ognInfo = new OgnInfo();
                ognInfo.OgnName = Public.OgnName;
                ognInfo.OgnNo = Public.OgnNo;
                ognInfo.OgnPosIP = Public.LocalIpV4HostIP;
                // The API URL with "/ixletix-api/ixletix.do" removed becomes the base; for example
                // base/ixletix-api/ixletix.do plus a relative zip path gives base plus that path.
                info.UpdateZipUrl = APICommons.GetApiUrl().Replace("/ixletix-api/ixletix.do", "") + info.UpdateZipUrl;
                // Only the "ixletix.do" part is replaced, so the "/ixletix-api/" segment stays in
                // the upgrade query URL.
                info.ApiUpgradeGetUrl = APICommons.GetApiUrl().Replace("ixletix.do", "upgrade/get.do");
                info.ApiServerIP = Public.ServerIP;
                info.IsUpgradeApi = IsUpgradeApi;
                // PosType 0 (server) maps to IsStation 0, every other type to 1.
                if (PosInfo.PosType == 0)
                {
                    info.IsStation = 0;
                }
                else
                {
                    info.IsStation = 1;
                }


                ExcuteUpdate.StartUpdate(info, ognInfo, updateMsg);
                ognInfo = null;
                updateMsg = "";
                // The process ends here once the updater has been started.
                Environment.Exit(0);
                Application.Current.Shutdown();
            }
        }


        /// <summary>
        /// 将对象转换为json字符串
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t"></param>
        /// <returns></returns>
        public static string ToJson<T>(T t)
        {
            // Serialization failures return the type name followed by a failure note instead of
            // throwing.
            string json = string.Empty;
            try
            {
                json = JsonConvert.SerializeObject(t);
            }
            catch
            {
                json = t.GetType().ToString() + "转换json失败。";
            }
            return json;
        }



        /// <summary>
        /// 判断文件版本是否与升级版本不同,true-需要更新,false-不需要更新
        /// </summary>
        /// <param name="app"></param>
        /// <returns></returns>
        public static bool CheckVersion(AppInfo app)
        {
            // Any failure, such as a missing file or an unparsable version, is logged and returns
            // false, so that entry counts as up to date and is dropped.
            try
            {
                Version oldVersion = GetAppVersion(System.IO.Path.Combine(app.AppDir, app.AppName));
                Version newVersion = new Version(app.AppVersion);
                WriteLog("CheckVersion:" + app.AppName + "old" + oldVersion.ToString() + "cur" + newVersion.ToString());
                if (oldVersion.ToString() != newVersion.ToString())
                {
                    oldVersion = null;
                    newVersion = null;
                    return true;
                }
                else
                {
                    oldVersion = null;
                    newVersion = null;
                    return false;
                }
            }
            catch(Exception ex)
            {
                WriteLog("CheckVersion出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return false;
            }
        }

        ElectronicScaleClass ElectronicScaleCls = new ElectronicScaleClass();
        /// <summary>
        /// 获取文件版本
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static Version GetAppVersion(string fileName)
        {
            // ProductVersion is used, not FileVersion; the Version constructor throws on a null
            // value or text such as "1.0-beta", which CheckVersion catches.
            var versionInfo = FileVersionInfo.GetVersionInfo(fileName);
            return new Version(versionInfo.ProductVersion);
        }


        /// <summary>
        /// 弹出升级提示窗口
        /// </summary>
        private static bool OpenUpdateMsgInfo(AppUpdateInfo info)
        {
            try
            {
                // The prompt stays on top and has no taskbar entry.
                UpdateMsgInfo update = new UpdateMsgInfo(info)
                {
                    Topmost = true,
                    ShowInTaskbar = false,
                };
                // These handlers turn autoTableStatusStarOrStop off while the prompt is loaded and
                // back on when it unloads.
                update.Loaded += update_Loaded;
                update.Unloaded += update_Unloaded;
                update.Background.Opacity = 0.7;
                // ShowDialog blocks until the window closes and gives true from confirm and false
                // from the close control.
                bool? result = update.ShowDialog();
                return (bool)result;
            }
            catch (Exception ex)
            {
                WriteLog("OpenUpdateMsgInfo出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return false;
            }
        }
        /// <summary>
        /// 操作升级
        /// </summary>
        private static void UpdateMsgOpen(AppUpdateInfo info, int apiflag, int IsUpgradeApi)
        {
            // Forwards its arguments unchanged, so it behaves exactly like the direct call.
            PosOrPrintsOrTerminalUpdateExe(info, apiflag, IsUpgradeApi);//升级pos程序或升级打印程序或升级平板程序
        }

        static void update_Unloaded(object sender, RoutedEventArgs e)
        {
            // Turns the flag back on once the prompt is gone.
            getfromWindowFlagClass.autoTableStatusStarOrStop = true;
        }
        static void update_Loaded(object sender, RoutedEventArgs e)
        {
            // Turns the flag off while the prompt is shown.
            getfromWindowFlagClass.autoTableStatusStarOrStop = false;
        }
        #region 日志相关
        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="content"></param>
        static void WriteLog(string content)
        {
            // All entries go under one fixed log category.
            PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api.WriteLog("登录", content);
        }
        #endregion

    }
}
