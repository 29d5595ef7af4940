/*
 * Static helpers shared across the POS WPF app: they find, close, minimize and maximize windows in
 * Application.Current.Windows, read and write appSettings, and load plugins and JSON or
 * appSettings configuration into the static Public class at startup. Most window helpers leave
 * ServiceWindow and FuPingWindow open, and several filter on ShowActivated. GetAllOpenWindow
 * copies that filtered set so callers can close windows while looping over it. The device
 * initializers fill Public fields that InitFunctionControlConfig later reads, so
 * InitElectronicScale has to run first for the scale-dependent buttons to be blanked. Many methods
 * swallow exceptions and return null, a default or nothing.
 */
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Config;
using PelvaVia.Catering.Models.Returns;
using Newtonsoft.Json;
using PelvaVia.Catering.Service.Common;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.ComponentModel.Composition;
using PelvaVia.Catering.Models;

namespace PelvaVia.Catering.UIs.WpfPos
{
    /// <summary>
    /// All members are static, so the class works as a global helper holder; its only stored state
    /// is the ServiceWindow property.
    /// </summary>
    public class Global
    {
        /// <summary>
        /// 服务窗口
        /// </summary>
        public static ServiceWindow ServiceWindow { get; set; }
        /// <summary>
        /// 获取到当前打开窗口
        /// </summary>
        /// <returns></returns>
        public static Window GetCurrentWindow(bool VisibilityVisible = true)
        {
            // Collects every window whose ShowActivated is true, and also Visible when
            // VisibilityVisible is true, then returns the last one in Application.Current.Windows
            // order. With no match, LastOrDefault gives null, and passing false also counts hidden
            // or collapsed windows.
            try
            {
                List<Window> oOpenWindowList = new List<Window>();
                foreach (Window oWindow in Application.Current.Windows)
                {
                    if (oWindow.ShowActivated)
                    {
                        if (VisibilityVisible)
                        {
                            if (oWindow.Visibility == Visibility.Visible)
                            {
                                oOpenWindowList.Add(oWindow);
                            }
                        } else
                        {
                            oOpenWindowList.Add(oWindow);
                        }
                        
                    }
                }
                return oOpenWindowList.LastOrDefault();
            }
            catch
            {
                // Any exception, for example when Application.Current is null, also ends in null,
                // so callers see the same result as when no window is found.
                return null;
            }
        }
        /// <summary>
        /// 返回到主窗口
        /// </summary>
        public static void BackToMainWindow()
        {
            // Closes every window except ServiceWindow, FuPingWindow and MainWindow, and activates
            // MainWindow if one is present; exceptions are swallowed, so a failure partway leaves
            // the remaining windows open.
            try
            {
                // Walks by index from the end so that a window dropping out of
                // Application.Current.Windows on Close does not shift the entries still to be
                // visited.
                for (int i = Application.Current.Windows.Count - 1; i >= 0; i--)
                {
                    Window oWindow = Application.Current.Windows[i];
                    if ((!(oWindow is ServiceWindow)) && (!(oWindow is FuPingWindow)) && (!(oWindow is MainWindow)))
                    {
                        oWindow.Close();
                    } else if (oWindow is MainWindow)
                    {
                        oWindow.Activate();
                        // Set only when a MainWindow is reached; if none is open, this flag keeps
                        // its previous value.
                        PelvaVia.Catering.Models.Returns.getfromWindowFlagClass.autoTableStatusStarOrStop = true;
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// 获取所有打开窗口
        /// </summary>
        /// <returns></returns>
        public static List<Window> GetAllOpenWindow()
        {
            // Copies the ShowActivated windows into a new list, so ShutdownWindow, GetMainWindow
            // and GetWindow can close or inspect windows without iterating the live collection. It
            // returns null, not an empty list, when an exception occurs.
            try
            {
                List<Window> oOpenWindowList = new List<Window>();
                foreach (Window oWindow in Application.Current.Windows)
                {
                    if (oWindow.ShowActivated)
                    {
                        oOpenWindowList.Add(oWindow);
                    }
                }
                return oOpenWindowList;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 关闭指定类型的窗口
        /// </summary>
        /// <param name="windowType">指定窗口类型</param>
        public static void ShutdownWindow(Type windowType)
        {
            // Matches exact runtime types only, so a subclass of windowType stays open. Windows
            // with ShowActivated false are never seen, because they are not in GetAllOpenWindow's
            // list, and errors are swallowed.
            try
            {
                foreach (Window oWindow in GetAllOpenWindow())
                {
                    if (oWindow.GetType() == windowType)
                    {
                        oWindow.Close();
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// 返回到登录窗口
        /// </summary>
        /// <param name="isShowWelcome"></param>
        /// <param name="clearDataPrompt">1:返回登录界面,-1:回到登录界面,功能在登录窗口控制</param>
        public static void BackToLogin(bool isShowWelcome = false, int clearDataPrompt = -1)
        {
            // Closes everything except ServiceWindow and FuPingWindow, MainWindow included, before
            // the login window is created, so the new LoginWindow is not closed by this loop.
            // There is no try/catch here, so an exception reaches the caller.
            foreach (Window oWindow in Application.Current.Windows)
            {
                if ((!(oWindow is ServiceWindow)) && (!(oWindow is FuPingWindow)))
                {
                    oWindow.Close();
                }
            }

            // isShowWelcome and clearDataPrompt are passed through unchanged; per the summary,
            // what clearDataPrompt does is decided inside LoginWindow.
            LoginWindow oLoginWindow = new LoginWindow(isShowWelcome, clearDataPrompt);
            oLoginWindow.Show();
        }
        /// <summary>
        /// 关闭除指定窗口类型的所有窗口
        /// </summary>
        /// <param name="windowType">指定窗口类型</param>
        public static void CloseItemWindow(Type windowType)
        {
            // Keeps windows whose exact type equals windowType, plus ServiceWindow and
            // FuPingWindow, and closes all others regardless of ShowActivated. There is no
            // exception handling.
            foreach (Window oWindow in Application.Current.Windows)
            {
                if ((!(oWindow is ServiceWindow)) && (!(oWindow is FuPingWindow)))
                {
                    if (oWindow.GetType() != windowType)
                        oWindow.Close();
                }
            }
        }
        /// <summary>
        /// 最小化所有打开窗口
        /// </summary>
        public static void SetWindowMin()
        {
            // FuPingWindow is left alone and windows with ShowActivated false are skipped; a
            // ServiceWindow with ShowActivated set is minimized too.
            foreach (Window oWindow in Application.Current.Windows)
            {
                if (oWindow.ShowActivated && (!(oWindow is FuPingWindow)))
                {
                    oWindow.WindowState = WindowState.Minimized;
                }
            }
        }
        /// <summary>
        /// 最大化所有打开窗口
        /// </summary>
        public static void SetWindowMax()
        {
            // Each match is maximized and then activated in collection order, so the last matching
            // window is the one left active.
            foreach (Window oWindow in Application.Current.Windows)
            {
                if (oWindow.ShowActivated && (!(oWindow is FuPingWindow)))
                {
                    oWindow.WindowState = WindowState.Maximized;
                    oWindow.Activate();
                }
            }
        }
        /// <summary>
        /// 获取配置文件值
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="defaultValue">默认值</param>
        /// <returns>value</returns>
        public static string GetConfigValue(string key, string defaultValue)
        {
            // Returns defaultValue when the key is absent from appSettings or when reading the
            // configuration throws; an existing key returns its stored text even if it is empty.
            try
            {
                if (ConfigurationManager.AppSettings[key] != null)
                {
                    return ConfigurationManager.AppSettings[key].ToString();
                }
                else {
                    return defaultValue;
                }
                
            }
            catch
            {
                return defaultValue;
            }
        }
        /// <summary>
        /// 添加配置文件值
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="value">值</param>
        /// <returns></returns>
        public static int SetConfigValue(string key, string value)
        {
            // Opens the executable's own config file for editing, separately from the cached
            // ConfigurationManager.AppSettings that GetConfigValue reads.
            try
            {
                Configuration oAppConfig = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                // The key is removed first because KeyValueConfigurationCollection.Add on an
                // existing key appends the new value after a comma instead of replacing it.
                if (ConfigurationManager.AppSettings[key] != null)
                {
                    oAppConfig.AppSettings.Settings.Remove(key);
                }

                oAppConfig.AppSettings.Settings.Add(key, value);
                oAppConfig.Save();
                // Without this refresh, GetConfigValue would keep returning the cached value read
                // before the save.
                ConfigurationManager.RefreshSection("appSettings");
                // 1 means saved and refreshed; any failure, such as an unwritable config file,
                // returns -1.
                return 1;
            }
            catch
            {
                return -1;
            }
        }
        /// <summary>
        /// 是否联网
        /// </summary>
        /// <returns></returns>
        public static bool IsOnLine()
        {
            // Only a non-null reply whose code is exactly "0" counts as online; a null reply, any
            // other code or a thrown exception gives false.
            try
            {
                CommonService commonService = new CommonService();
                OnLineModel onlineModel = commonService.OnLine(false);
                if (onlineModel != null && onlineModel.code == "0")
                    return true;
                 else
                    return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 获取插件
        /// </summary>
        public static void GetPlugins()
        {
            // The folder is found under the base directory, so the returned file names are
            // already absolute paths.
            foreach (string item in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugins")))
            {
                // LoadFile needs an absolute path, and every file in the folder is tried as an
                // assembly; a file that is not an assembly is skipped.
                Assembly assembly;
                try
                {
                    assembly = Assembly.LoadFile(item);
                }
                catch (BadImageFormatException)
                {
                    // Only BadImageFormatException is treated as "not an assembly"; other load
                    // failures propagate to the caller.
                    continue;
                }
                // Only public types are inspected, and a type with no ExportMetadata attributes is
                // passed over.
                var types = assembly.GetExportedTypes();
                foreach (var type in types)
                {
                    // 得到所有特性
                    var attrs = type.GetCustomAttributes(typeof(ExportMetadataAttribute), true) as ExportMetadataAttribute[];

                    // A type counts as a plugin when exactly one metadata entry has Name IsPlugger
                    // and a Value whose text is "True". For example, [ExportMetadata("IsPlugger",
                    // true)] qualifies because true.ToString() gives "True".
                    if (attrs.Length > 0)
                    {
                        // 判断是不是插件
                        // 4.0以前为反射出来，单个为false
                        // 4.0之后这样方式导出的类型不需要反射出来，设置为true就是标识插件
                        if (attrs.Where(s => s.Name == "IsPlugger" && s.Value.ToString() == "True").Count() == 1)
                        {
                            // A plugin type must also carry PluginName and PluginType metadata,
                            // since First throws when either is missing and nothing in this method
                            // catches it.
                            string title = attrs.Where(s => s.Name == "PluginName").First().Value.ToString();
                            string pluginType = attrs.Where(s => s.Name == "PluginType").First().Value.ToString();
                            // Each plugin is appended to Public.Pluggers as (type, title,
                            // pluginType); the type is only registered here, not instantiated.
                            Public.Pluggers.Add(new Tuple<Type, string, string>(type, title, pluginType));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 初始化功能控制的json,
        /// </summary>
        public static void InitFunctionControlConfig()
        {
            //先判断要求的目录存在否，不存在新建
            if (!Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "/Config/System"))
            {
                // Both Config/System and Config/User are created when missing, so the file writes
                // below do not fail on an absent folder.
                Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "/Config/System");
            }
            if (!Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "/Config/User"))
            {
                Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "/Config/User");
            }

            //获取默认配置 并且保存一份到system文件夹(新增数据丢失，导致程序报错)
            FunctionControlConfigViewModel defaultFunctionControlConfig = PublicTool.GetDefaultFunctionControlConfig();
            // Existing files are never overwritten: the default is written only when a file is
            // missing, so edits in the User copy survive restarts.
            if (!File.Exists(AppDomain.CurrentDomain.BaseDirectory + "/Config/System/FunctionControlConfig.json"))
            {
                File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "/Config/System/FunctionControlConfig.json", JsonConvert.SerializeObject(defaultFunctionControlConfig));
            }
            if (!File.Exists(AppDomain.CurrentDomain.BaseDirectory + "/Config/User/FunctionControlConfig.json"))
            {
                //保存默认
                File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "/Config/User/FunctionControlConfig.json", JsonConvert.SerializeObject(defaultFunctionControlConfig));
            }
            // The working config always comes from the User copy; the System copy is written but
            // not read here. Bad JSON makes DeserializeObject throw, and this method has no
            // try/catch.
            Public.functionContolConfig = JsonConvert.DeserializeObject<FunctionControlConfigViewModel>(File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "/Config/User/FunctionControlConfig.json"));
            // When IsOpenDeposit is 0, the first entries whose data is "17" and "18" become blank
            // buttons: the background and font size are set, and every label, command and plugin
            // name is cleared. This changes only the in-memory config, not the JSON file.
            if (Public.IsOpenDeposit == 0)
            {
                FunctionControlConfigDataViewModel it = Public.functionContolConfig.data.Where(s => s.data == "17").FirstOrDefault();
                if (it != null)
                {
                    it.background = "#6fa6bb";
                    it.fontSize = 18;
                    it.pluginName = "";
                    it.command = "";
                    it.data = "";
                    it.viewName = "";
                    it.viewName_cht = "";
                    it.viewName_en = "";
                    it.viewName_other = "";
                    it.viewName_zh = "";
                }

                // Only the first entry per key is blanked; any later duplicate with the same data
                // keeps its settings.
                it = Public.functionContolConfig.data.Where(s => s.data == "18").FirstOrDefault();
                if (it != null)
                {
                    it.background = "#6fa6bb";
                    it.fontSize = 18;
                    it.pluginName = "";
                    it.command = "";
                    it.data = "";
                    it.viewName = "";
                    it.viewName_cht = "";
                    it.viewName_en = "";
                    it.viewName_other = "";
                    it.viewName_zh = "";
                }
            }

            //电子秤设置
            if (Public.gElectronicScaleCls != null && Public.gElectronicScaleCls.Count > 0)
            {
                // Relies on InitElectronicScale having filled gElectronicScaleCls; when the list
                // is null or empty, entries "19" and "20" stay as loaded. Otherwise they are
                // blanked the same way whenever the first scale's brand is anything but 1.
                if (Public.gElectronicScaleCls[0].electronicscalebrand != 1)
                {
                    FunctionControlConfigDataViewModel it = Public.functionContolConfig.data.Where(s => s.data == "19").FirstOrDefault();
                    if (it != null)
                    {
                        it.background = "#6fa6bb";
                        it.fontSize = 18;
                        it.pluginName = "";
                        it.command = "";
                        it.data = "";
                        it.viewName = "";
                        it.viewName_cht = "";
                        it.viewName_en = "";
                        it.viewName_other = "";
                        it.viewName_zh = "";
                    }

                    it = Public.functionContolConfig.data.Where(s => s.data == "20").FirstOrDefault();
                    if (it != null)
                    {
                        it.background = "#6fa6bb";
                        it.fontSize = 18;
                        it.pluginName = "";
                        it.command = "";
                        it.data = "";
                        it.viewName = "";
                        it.viewName_cht = "";
                        it.viewName_en = "";
                        it.viewName_other = "";
                        it.viewName_zh = "";
                    }
                }
            }
        }
        /// <summary>
        /// 初始化API的json
        /// </summary>
        public static void InitApiConfig()
        {
            try
            {
                // Loads the list from Config/System/ApiConfig.json; a missing file or bad JSON is
                // swallowed, and Public.apiConfig keeps its previous value.
                Public.apiConfig = JsonConvert.DeserializeObject<List<ApiConfigViewModel>>(File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "/Config/System/ApiConfig.json"));
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Only reads the Public.IsConnectedApi flag and does not probe the API. When the flag is
        /// false, it shows a modal, topmost error box that blocks until dismissed, then returns
        /// false.
        /// </summary>
        public static bool CheckApiIsOnLine()
        {
            if (!Public.IsConnectedApi)
            {
                MsgBox oMsgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.FindResource("str_TheAPIinterfaceisnotrespondingTryingtoreconnect").ToString(), MsgBoxButton.OK, MsgBoxImage.Error);
                oMsgBox.Topmost = true;
                oMsgBox.ShowInTaskbar = false;
                oMsgBox.ShowDialog();
                return false;
            }
            return true;
        }

        public static void InitElectronicScale()
        {
            try
            {
                // Runs only when electronicScale_switch is exactly "1"; missing settings fall back
                // to "-1", which parses to -1.
                if (GetConfigValue("electronicScale_switch", "0") == "1")
                {
                    //读取配置文件数据
                    string electronicScaleCls_brand = GetConfigValue("electronicScale_brand", "-1");
                    string electronicScaleCls_electronicscaletype = GetConfigValue("electronicScale_model", "-1");
                    string electronicScaleCls_porttype = GetConfigValue("electronicScale_port", "-1");
                    string electronicScaleCls_portbaudrate = GetConfigValue("electronicScale_bps", "-1");
                    //插入全局变量
                    Public.gElectronicScaleCls = new List<getElectronicScaleClass>()
                    {
                        new getElectronicScaleClass() {
                           // int.Parse throws on an empty or non-numeric value; the catch below
                           // logs it, and gElectronicScaleCls and IsOpenElectronicScale stay
                           // unchanged.
                           electronicscalebrand = int.Parse(electronicScaleCls_brand),
                           electronicscaletype= int.Parse(electronicScaleCls_electronicscaletype),
                           porttype = int.Parse(electronicScaleCls_porttype),
                            portbaudrate = int.Parse(electronicScaleCls_portbaudrate)

                        }
                    };

                    Public.IsOpenElectronicScale = true;
                    //调用接口
                    if (Public.ElectronicScaleDev == 0)
                    {

                        // Only when ElectronicScaleDev is 0 is a scale object fetched from the
                        // provider; otherwise the existing PublicClass.ElectronicScaleCls is kept.
                        PublicForms.PublicClass.ElectronicScaleCls = ElectronicScale.ElectronicScaleProvide.getElectronicScaleClass();

                    }
                }
            }
            catch (Exception ex)
            {

                WebUtils.WriteLog("InitElectronicScale错误：", ex.Message + ex.StackTrace);
            }
        }

        public static void InitIcCard()
        {
            try
            {
                // Same switch pattern as the scale: nothing is read unless icCardReader_switch is
                // "1".
                if (GetConfigValue("icCardReader_switch", "0") == "1")
                {
                    //获取后台配置参数.
                    string icCard_brand = GetConfigValue("icCardReader_brand", "0");
                    string icCard_NFCReaderModel = GetConfigValue("icCardReader_model", "0");
                    string icCard_readingcardtype = GetConfigValue("icCardReader_type", "0");
                    string icCard_type = GetConfigValue("icCardReader_pattern", "0");
                    string icCard_port = GetConfigValue("icCardReader_port", "0");
                    string icCard_portbaudrate = GetConfigValue("icCardReader_bps", "0");
                    // icCardReader_sq holds a JSON array of sector and area entries; an empty
                    // value yields an empty list instead of a parse.
                    string icCard_SectorAndareaList = GetConfigValue("icCardReader_sq", "");

                    //标识为读卡功能启动
                    Public.IsStartFindICCard = true;
                    //添加全局变量
                    Public.ReadCardDeviceCls = new List<ReadCardDeviceClass>() {
                        new ReadCardDeviceClass() {
                           // Empty strings become 0 instead of failing, but a non-numeric value
                           // still throws into the logging catch below.
                           pattern = string.IsNullOrEmpty(icCard_type) ?  0 : int.Parse(icCard_type) ,
                           portbaudrate = string.IsNullOrEmpty(icCard_portbaudrate) ? 0 : int.Parse(icCard_portbaudrate),
                           porttype = string.IsNullOrEmpty(icCard_port) ? (short)0 : short.Parse(icCard_port),
                           readingcardbrand = string.IsNullOrEmpty(icCard_brand) ? 0 : int.Parse(icCard_brand),
                           readingcardtype = string.IsNullOrEmpty(icCard_NFCReaderModel) ? 0 : int.Parse(icCard_NFCReaderModel),
                           SectorAndareaList = string.IsNullOrEmpty(icCard_SectorAndareaList) ? new List<ReadCardDeviceSectorAndareaClass>() : JsonConvert.DeserializeObject<List<ReadCardDeviceSectorAndareaClass>>(icCard_SectorAndareaList),
                       }
                    };
                }
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("InitElectronicScale错误：", ex.Message + ex.StackTrace);
            }
        }

        public static void InitIntelligenceType()
        {
            try
            {
                // Enabled only by intelligenceType_switch "1"; empty settings map to 0, and
                // non-numeric ones throw into the logging catch.
                if (GetConfigValue("intelligenceType_switch", "0") == "1")
                {
                    //获取后台配置参数.
                    string intelligenceType_brand = GetConfigValue("intelligenceType_brand", "0");
                    string intelligenceType_model = GetConfigValue("intelligenceType_model", "0");
                    string intelligenceType_port = GetConfigValue("intelligenceType_port", "0");
                    string intelligenceType_bps = GetConfigValue("intelligenceType_bps", "0");
                    Public.intelligenceTypeList = new List<getIntelligenceTypeClass>()
                    {
                        new getIntelligenceTypeClass()
                        {
                            brands=string.IsNullOrEmpty(intelligenceType_brand) ?  0 : int.Parse(intelligenceType_brand),
                            bdTypes = string.IsNullOrEmpty(intelligenceType_model) ?  0 : int.Parse(intelligenceType_model),
                            portbaudrate = string.IsNullOrEmpty(intelligenceType_bps) ?  0 : int.Parse(intelligenceType_bps),
                            porttype = string.IsNullOrEmpty(intelligenceType_port) ?  0 : int.Parse(intelligenceType_port),
                        }
                    };
                    // The open flag is set as soon as the list is built, before the device calls
                    // below run.
                    Public.IntelligencetypeIsOpenBool = true;
                    //智能电神初始化设备一次
                    if (Public.intelligencetypeInit == 0)
                    {
                        // When intelligencetypeInit is 0, an infrastructure instance is fetched
                        // and its disk is initialised with the single entry just placed in
                        // intelligenceTypeList, so index 0 exists here.
                        PublicForms.PublicClass.intelligenceTypeInfrastru = intelligenceTypeLibrary.IntelligenceTypeInfrastructureProvide.getIntelligenceTypeInfrastructure();
                        PublicForms.PublicClass.intelligenceTypeInfrastru.intelligenceDiskCommons.IntelligenceDiskInit(Public.intelligenceTypeList[0]);
                    }
                }
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("InitIntelligenceType错误：", ex.Message + ex.StackTrace);
            }

        }

        /// <summary>
        /// 获取主窗口
        /// </summary>
        /// <returns></returns>
        public static MainWindow GetMainWindow()
        {
            // Returns the first ShowActivated window whose exact type is MainWindow, or null when
            // there is none or an error occurs.
            try
            {
                foreach (Window oWindow in GetAllOpenWindow())
                {
                    if (oWindow.GetType() == typeof(MainWindow))
                    {
                        return oWindow as MainWindow;
                    }
                }
                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取指定窗口
        /// </summary>
        /// <returns></returns>
        public static T GetWindow<T>(Type windowType) where T : class
        {
            // windowType selects the window by exact runtime type, and T only shapes the result.
            // If the found window is not a T, "as" gives null, the same as when nothing matches;
            // for example, use GetWindow<MainWindow>(typeof(MainWindow)).
            try
            {
                foreach (Window oWindow in GetAllOpenWindow())
                {
                    if (oWindow.GetType() == windowType)
                    {
                        return oWindow as T;
                    }
                }
                return default(T);
            }
            catch
            {
                return default(T);
            }
        }
    }
}
