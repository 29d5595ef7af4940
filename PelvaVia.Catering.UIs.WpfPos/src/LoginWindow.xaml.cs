/*
 * Runs the POS login screen. It loads app.config settings into static Public fields and adds any
 * that are missing. It resolves the local and server IPs kept in encoded files and tests the API
 * connection. On the startup path it shows a welcome overlay that a background countdown removes,
 * and a second countdown then checks the license and queues an automatic update. A password, card
 * or fingerprint login goes through ApiLogin, which copies the employee and shift data into Public
 * before MainWindow or the settle-accounts window opens. State is shared through static classes,
 * and background threads reach controls only through the window's Dispatcher.
 */
using PelvaVia.Catering.WpfControls;
using SimpleReminder = PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Operate;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service.Common;
using PelvaVia.Catering.Service.Operate;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos._AppCode;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace PelvaVia.Catering.UIs.WpfPos
{
    /// <summary>
    /// LoginWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LoginWindow : Window, IPluginHost
    {
        /// <summary>
        /// Out value of BasicsStaticInformationClass.IsServerIpExit, refreshed each time that check
        /// runs. TestIp also writes the typed server address here, and the next IsServerIpExit call
        /// replaces it again.
        /// </summary>
        private string serverIP;

        /// <summary>
        /// Out value of IsServerIpExit. PosServerSetShow treats 0 as the mode where this machine
        /// hosts the server, with the IP box locked to the local address. Any other value is the
        /// mode that connects to a server elsewhere.
        /// </summary>
        private int serverType = 0;

        /// <summary>
        /// Out value of BasicsStaticInformationClass.IsSiteIpExit; PosServerSetShow puts it,
        /// trimmed, into the local IP box.
        /// </summary>
        private string siteIP;

        /// <summary>
        /// msg and code receive the out values of the last ApiLogin call, so btn_login_Click can
        /// pick its message and branch on the result code after the call returns.
        /// </summary>
        private string msg;
        /// <summary>
        /// img_version_MouseDown also reuses this field: it sets "0" when update.json exists in the
        /// parent folder and "1" when it does not.
        /// </summary>
        private string code;
        /// <summary>
        /// Guards against opening the post-login window twice. It is set to true just before
        /// SystemBaseDataInitLoad runs and back to false on every rejected or failed attempt. A
        /// successful login while it is still true opens nothing.
        /// </summary>
        private bool isMouseDown;

        /// <summary>
        /// Win32 keyboard-event call. CalPwd_NumClick uses it so the on-screen pad edits the
        /// password at the caret like real typing; flag 0 is key down and 2 is key up.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "keybd_event")]
        private static extern int keybd_event(System.Windows.Forms.Keys bVk, byte bScan, int dwFlags, int dwExtralnfo);

        /// <summary>
        /// thread runs UpdateNewData, threaddLogin runs the welcome countdown in btnLoginSleep5s,
        /// and threaddd runs the polling loop of ThreadstaticApiTestNet. All three are made
        /// background threads, so none of them keeps the process alive.
        /// </summary>
        Thread thread, threaddLogin, threaddd;

        /// <summary>
        /// Login mode sent as LoginRequetClass.useType. "0" reads the employee number and password;
        /// any other value (set to "1") reads the card box. CollapsedOrVisible, the two tab
        /// handlers, ValidateLoginNull and txt_no_TextChanged switch it. Fingerprint logins ignore
        /// it and send "3".
        /// </summary>
        private string usetype = "0";

        /// <summary>
        /// Copy of the constructor flag; getOpenLoadAomipayFunctionPanelVoid does nothing unless it
        /// is true.
        /// </summary>
        private bool IsShowWelcome = false;

        /// <summary>
        /// Set to 1 by the constructor and not changed elsewhere in this class. While it is 1,
        /// Window_Loaded schedules the license and update check, and each login click queues
        /// UpdateAutoClass.AutoUpdate.
        /// </summary>
        private int updateFlag;

        /// <summary>
        /// Dialog currently shown; most paths create it, show it modally and then set the field
        /// back to null.
        /// </summary>
        private MsgBox msgBox;

        /// <summary>
        /// Menu item that carries the F1 help command built in InitQuickKey; LoginWin_Unloaded
        /// replaces it with a new empty item.
        /// </summary>
        private MenuItem menuItemHelp;

        /// <summary>
        /// Delegate.BeginInvoke, used with these two delegates, runs only on .NET Framework. The
        /// matching callback methods call EndInvoke to complete each call, which also rethrows on
        /// the callback thread any exception the target raised.
        /// </summary>
        public delegate void Asyncdelegate(object udpMsgStr);
        public delegate void AsyncdelegateGetNewData(object udpMsgStr);
        /// <summary>
        /// Used by LoginWindow_ContentRendered to queue ScreenFuPing on the dispatcher.
        /// </summary>
        private delegate void DelegateCheckOutOk();
        private delegate void DelegateNewOderRemind();
        private delegate void DelegateUpdateExe(string udpMsgString);

        /// <summary>
        /// Only touched in LoginWin_Unloaded, where it is replaced by a fresh instance.
        /// </summary>
        private PrinterClass PrinterListCls;

        /// <summary>
        /// Receives the out model of the authorization dialog when server settings are opened on an
        /// already configured machine; LoginWin_Unloaded replaces it with a fresh instance.
        /// </summary>
        private AuthorizationRequestsClass AuthorizationRequestsCls;   //内存管理中的授权

        /// <summary>
        /// Local address for the server-setup panel: the first entry of Public.LocalIpV4HostIPList,
        /// or NetworkUtil.GetPhysicsNetworkCardIP when that list is empty.
        /// </summary>
        public string posIp;

        /// <summary>
        /// 0 means this machine hosts the server, which requires the bundled JDK file under the
        /// folder two levels above the app; 1 means a server elsewhere. WriteIpFile stores it at
        /// the front of each IP file.
        /// </summary>
        public int posType = 0;

        /// <summary>
        /// Time of the previous key release in the card box; txt_swipecard_KeyUp measures the gap
        /// against it to separate reader bursts from slow typing.
        /// </summary>
        private DateTime dtLastInputTime;
        /// <summary>
        /// 是否显示系统登录窗口
        /// isShowWelcome : 是否显示系统欢迎窗口
        /// clearDataPrompt（0：清除历史数据，从5改1无提示，1：清除历史数据，从5改1有提示）
        /// </summary>
        public LoginWindow(bool isShowWelcome = false, int clearDataPrompt = -1)
        {
            // All setup steps share this one try. An exception in any step is logged and the
            // remaining steps are skipped, leaving the window partly initialised.
            try
            {
                // Stored before InitializeComponent so Window_Loaded can show the data-clearing
                // overlay when the caller passed 1; the default -1 shows nothing.
                _clearDataPrompt = clearDataPrompt;
                InitializeComponent();
                this.ResizeMode = ResizeMode.NoResize;
                // Only the width follows the primary screen; the height comes from the window's
                // markup.
                this.Width = SystemParameters.PrimaryScreenWidth;
                // Only the startup path prunes log folders more than 60 days old. It also sets
                // isonline to -1, which InitOgnName treats like online, so no offline marker shows
                // before a check has run.
                if (isShowWelcome == true)
                {
                    DeleteLog();
                    WriteLog("LoginWindow()");
                    Public.isonline = -1;
                }
                getfromWindowFlagClass.autoTableStatusStarOrStop = true;
                this.IsShowWelcome = isShowWelcome;
                // The handler is removed again in the Closing handler below, so each window
                // listens only while it is open.
                Global.ServiceWindow.DoWorkEvent += ObserverUdpMsg;//开启udp通信
                this.ContentRendered += LoginWindow_ContentRendered;
                // Detaches both the UDP and fingerprint handlers so a closed window stops reacting
                // to messages and scans; errors while detaching are ignored.
                Closing += (s, e) => //Window closing event handler
                {
                    try
                    {
                        Global.ServiceWindow.DoWorkEvent -= ObserverUdpMsg;
                        ElectronicEquipment.Fingerprint.FingerprintService.Instance.doWorkEvent -= Instance_doWorkEvent;
                    }
                    catch
                    {
                    }
                };
                updateFlag = 1;//0：已升级 1：升级后进入登陆页面
                // Emptied on every construction. The quick-key setup that follows reads
                // Public.isFullKeyboard as it stands before GetModeSetting reloads it from config.
                InitQuickKeyStaticLists.InitQuickKeyStaticList = new List<InitQuickKeyStatics>();
                if (Public.isFullKeyboard)
                {
                    InitQuickKey();
                }
                // Must run before the keyboard icon is chosen below, because it sets
                // Public.isFullKeyboard from FK.dat or app.config.
                GetModeSetting();//读取默认配置
                if (Public.isFullKeyboard)
                {
                    // The icon reflects the current keyboard mode; img_fullkey_MouseDown swaps the
                    // same two images when the mode is toggled.
                    Uri Uri1 = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/keyboard2.png");
                    img_fullkey.Source = new BitmapImage(Uri1);
                }
                else
                {
                    Uri Uri1 = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/touch2.png");
                    img_fullkey.Source = new BitmapImage(Uri1);
                }
                // Starts on the employee number box, whose focus handler shows the number pad in
                // touch mode.
                txt_no.Focus();
                // Binds the local IP list, or shows a blocking warning when no local IPv4 address
                // was found. Window_Loaded and PosServerSetShow call it again, so the warning can
                // repeat.
                getLocalIpV4HostIP();
                // Opens the server settings panel at once when no server IP file is stored.
                InitPosServer();
                // Fills serverIP and serverType from the stored file; the boolean result is not
                // used here.
                BasicsStaticInformationClass.IsServerIpExit(out serverIP, out serverType);
                InitOgnName();
                this.img_mini.MouseLeftButtonDown += img_mini_MouseLeftButtonDown;
                this.img_mini.TouchDown += img_mini_MouseLeftButtonDown;
                // One zero per 190-pixel band of screen height, minus one. For a 1080-pixel
                // screen, 1080 / 190 ≈ 5.68, so i runs from 1 to 5 and five entries are added.
                BasicsStaticInformationClass.PopupList = new List<int>();
                for (double i = 1; i < System.Windows.SystemParameters.PrimaryScreenHeight / 190; i++)
                {
                    BasicsStaticInformationClass.PopupList.Add(0);
                }
                if (isShowWelcome == true)
                {
                    try
                    {
                        // DisableWPFTabletSupport runs only when the MultiTouchBool setting is
                        // true; a failure is logged and startup continues.
                        if (Public.MultiTouch)
                        {
                            WindowCommon.DisableWPFTabletSupport(); //禁用实时触摸
                        }
                    }
                    catch (Exception ex)
                    {
                        WriteLog("DisableWPFTabletSupport出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                    }
                    //新的门店信息加载
                    if (Public.backgroundType != 1 && Public.backgroundType != 2)
                    {
                        // Store data is refreshed in the thread pool only when backgroundType is
                        // neither 1 nor 2.
                        System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(AsyGetNewData), null);
                    }
                    // While this shared flag is true, the countdown loops sleep one second per
                    // step. A "compare" UDP message sets it to false, which lets them finish
                    // without waiting.
                    getfromWindowFlagClass.setthreaddLogin = true;
                    // The login logo is replaced only when the logo type setting equals one
                    // alternate brand string (any case); one of two images is then picked by
                    // backgroundType.
                    if (Public.LogotypeStr != null && Public.LogotypeStr.ToLower() == "dalberex")
                    {
                        if (Public.backgroundType == 1 || Public.backgroundType == 2)
                        {
                            imgLoginLogo.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/Public/HongHuoTai/loginlogo.png", UriKind.Relative));
                        }
                        else
                        {
                            imgLoginLogo.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/Public/DalbeRex/loginlogo.png", UriKind.Relative));
                        }
                    }
                    // The welcome image stays until btnLoginSleep5s hides it and enables the login
                    // button, after about five seconds.
                    img_Welcome.Visibility = Visibility.Visible;
                    threaddLogin = new Thread(btnLoginSleep5s);
                    threaddLogin.IsBackground = true;
                    threaddLogin.Start();
                }
                else
                {
                    // Without the welcome screen, the countdown loops run through without
                    // sleeping.
                    getfromWindowFlagClass.setthreaddLogin = false;
                }
            }
            catch (Exception ex)
            {
                WriteLog(ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Runs after the first render. ScreenFuPing is queued rather than called, so the login
        /// window paints first. The fingerprint handler is attached here and detached in the
        /// Closing handler.
        /// </summary>
        private void LoginWindow_ContentRendered(object sender, EventArgs e)
        {
            this.Dispatcher.BeginInvoke(new DelegateCheckOutOk(ScreenFuPing));
            // Clears the employee number left from an earlier login.
            Public.LoginNo = "";
            Public.IsOpenExceptionalPrinter = 1;
            ElectronicEquipment.Fingerprint.FingerprintService.Instance.doWorkEvent += Instance_doWorkEvent;
        }

        /// <summary>
        /// 双屏第二块屏幕开启
        /// </summary>
        private void ScreenFuPing()
        {
            try
            {
                System.Windows.Forms.Screen[] screens = System.Windows.Forms.Screen.AllScreens;
                WriteLog("主+辅屏窗口个数:" + screens.Length);
                // The second-screen window opens only when more than one screen exists, the
                // fupingOpened setting is true and it has not been opened yet. FuPingOpenBool is
                // static, so only one such window opens across later login windows.
                if (screens.Length > 1 && getfromWindowFlagClass.FuPingOpenFlag && !getfromWindowFlagClass.FuPingOpenBool)
                {
                    getfromWindowFlagClass.FuPingOpenBool = true;
                    // Placed just right of the primary working area: for a primary screen 1920
                    // pixels wide, Left is 1920, which lands on a second screen arranged to the
                    // right. It is then maximised there.
                    var _fuPingWindow = new FuPingWindow
                    {
                        WindowStyle = WindowStyle.None,
                        WindowStartupLocation = WindowStartupLocation.Manual,
                        Left = screens[0].WorkingArea.Width,
                        Top = screens[0].WorkingArea.Top,
                        ShowInTaskbar = false
                    };
                    _fuPingWindow.Show();
                    _fuPingWindow.WindowState = WindowState.Maximized;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Binds the detected local IPv4 addresses to the local IP drop-down. With an empty list it
        /// shows a topmost modal warning instead and leaves the drop-down unbound.
        /// </summary>
        private void getLocalIpV4HostIP()
        {
            if (Public.LocalIpV4HostIPList.Count > 0)
            {
                sitetxt_ip.ItemsSource = Public.LocalIpV4HostIPList;
            }
            else
            {
                msgBox = new MsgBox(TryFindResource("str_Systemnote").ToString() ,TryFindResource("str_PleasecheckiftheIPaddresssettingofthismachineiscorrect").ToString(), MsgBoxButton.OK);
                msgBox.Topmost = true;
                msgBox.ShowDialog();
                msgBox = null;
            }
        }

        /// <summary>
        /// Wired to both mouse and touch in the constructor. It marks the event handled to stop
        /// further routing, then minimises the window; e may be null.
        /// </summary>
        private void img_mini_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Queued through BeginInvoke so UpdateNewData and the UDP handler can call it from other
        /// threads. The label shows the store name cut to 15 characters, so a 20-character name
        /// keeps its first 15.
        /// </summary>
        private void InitOgnName()
        {
            this.Dispatcher.BeginInvoke(new Action(delegate
            {
                var isonline = "";
                if (!String.IsNullOrEmpty(Public.OgnName))
                {
                    var ognName = Public.OgnName;
                    if (ognName.Length > 15)
                    {
                        ognName = ognName.Remove(15);
                    }
                    // The offline suffix appears only when isonline is exactly 0; -1 and 1 both
                    // hide it.
                    if (Public.isonline == 0)
                    {
                        isonline = TryFindResource("str_notonline").ToString();
                        txtIsonline.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        isonline = "";
                        txtIsonline.Visibility = Visibility.Collapsed;
                    }
                    CurrentOgn.Visibility = Visibility.Visible;
                    // backgroundType 1 or 2 shows only the name; other types prefix the store
                    // number as "number-name".
                    if (Public.backgroundType == 1 || Public.backgroundType == 2)
                    {
                        CurrentOgn.Content = ognName + isonline;
                    }
                    else
                    {
                        CurrentOgn.Content = Public.OgnNo + "-" + ognName + isonline;
                    }
                }
                else
                {
                    // Without a store name, both labels are hidden.
                    CurrentOgn.Visibility = Visibility.Collapsed;
                    txtIsonline.Visibility = Visibility.Collapsed;
                }
            }), null);
        }

        #region UDP通信
        //观察者模式
        #region
        private void ObserverUdpMsg(string[] receiveStrings)//观察者-接收通知
        {
            try
            {
                // Null or empty message arrays are ignored.
                if (receiveStrings == null || receiveStrings.Count() == 0)
                {
                    return;
                }
                if (receiveStrings[0].ToLower() == "compare")
                {
                    this.Dispatcher.BeginInvoke(new Action(delegate
                    {
                        // Clearing the flag ends the waits in the countdown loops. The login
                        // layout and store label are then refreshed from the current Public
                        // values, and errors during that refresh are ignored.
                        getfromWindowFlagClass.setthreaddLogin = false;
                        try
                        {
                            CollapsedOrVisible();
                            InitOgnName();
                        }
                        catch
                        {

                        }
                    }));
                }

            }
            catch (Exception ex)
            {
                WriteLog("LoginWindow-udpmsg出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Runs on the UI thread through Invoke. When called from btn_login_Click, it executes
        /// inline and blocks until WindowShow returns. Code "0105" sets ExistShiftToClose; any
        /// other code clears it.
        /// </summary>
        private void SystemBaseDataInitLoad(string code)
        {
            try
            {

                this.Dispatcher.Invoke(new Action(delegate
                {
                    //判断是否需要结班的一个标志位
                    if (code == "0105")
                    {
                        Public.ExistShiftToClose = true;
                    }
                    else
                    {
                        Public.ExistShiftToClose = false;
                    }
                    WindowShow();
                }));
            }
            catch (Exception ex)
            {
                // If the invoked work throws, the user sees the load failure and the login button
                // is reset so a new attempt can start.
                this.btn_login.Dispatcher.Invoke(new Action(delegate
                {
                    msgBox = new MsgBox(TryFindResource("str_Systemnote").ToString(), TryFindResource("str_Loadingthecashierinterfacefailedpleaseloginagain").ToString(), MsgBoxButton.OK);
                    msgBox.Owner = this;
                    msgBox.ShowInTaskbar = false;
                    msgBox.ShowDialog();
                    msgBox = null;
                    btn_login.IsEnabled = true;
                    btn_login.SetResourceReference(Button.ContentProperty, "str_Login");
                    btn_login.Tag = TryFindResource("str_Login").ToString();
                }));
            }

        }

        /// <summary>
        /// Store mode (setting "0" with OgnMudule containing "1") opens MainWindow modally, so the
        /// login click stays blocked until it closes and the login window remains underneath.
        /// Otherwise the settle-accounts window opens non-modally and the login window closes.
        /// </summary>
        private void WindowShow()
        {
            try
            {
                if (Public.strLoginbyDefault == "0" && Public.OgnMudule.Contains("1"))
                {
                    MainWindow main = new MainWindow();
                    // Stops the data-clearing animation before the next window takes over.
                    clerdata.StopAnimate();
                    main.ShowDialog();
                }
                else
                {
                    SettleAccounts.SettleAccountsKCMain kcWindow = new SettleAccounts.SettleAccountsKCMain(true, 1, 0);
                    clerdata.StopAnimate();
                    kcWindow.Show();
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                WriteLog(ex.StackTrace + ex.InnerException);
            }
        }

        /// <summary>
        /// Startup checks run in this order: disk space warning, local IP, server connection, then
        /// the delayed license and update check, the version label and, if requested, the
        /// data-clearing overlay.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The drive letter is the first character of the app's base directory, so this relies
            // on a drive-letter path.
            string diskName= System.AppDomain.CurrentDomain.BaseDirectory.Substring(0, 1);
            long diskSpace =new  CommonService().GetHardDiskSpace(diskName);
            // A warning appears when GetHardDiskSpace reports less than 100 in its own units; it
            // only informs and does not stop startup.
            if (diskSpace < 100)
            {
                new MsgBox(TryFindResource("str_Systemnote").ToString() ,
                    string.Format(TryFindResource("str_DiskSpaceTips_1").ToString(), diskName),
                    22,
                    string.Format(TryFindResource("str_DiskSpaceTips_2").ToString(), diskName), 18,1,
                    MsgBoxButton.OK) { Owner = this, ShowInTaskbar = false }.ShowDialog();
            }
            getLocalIpV4HostIP();
            txt_no.Focus();
            // With exactly one local IP, that IP becomes the machine address. With several, a
            // stored site IP file is required. With neither, login stays disabled and the button
            // shows the server-check text.
            if (Public.LocalIpV4HostIPList.Count == 1)
            {
                Public.LocalIpV4HostIP = Public.LocalIpV4HostIPList[0];
                IsServerIpExitVoid();
            }
            else if (BasicsStaticInformationClass.IsSiteIpExit(out siteIP))
            {
                IsServerIpExitVoid();
            }
            else
            {
                this.btn_login.IsEnabled = false;
                btn_login.SetResourceReference(Button.ContentProperty, "str_Pleasecheckiftheserverisrunningnormally");
                btn_login.Tag = TryFindResource("str_Pleasecheckiftheserverisrunningnormally").ToString();
                // Keeps the exit icon usable while login is disabled.
                this.img_out.IsEnabled = true;
            }
            // Runs WindowLoadSleep5sAutoUpdate in the thread pool so its countdown does not block
            // the UI.
            if (updateFlag == 1)
            {
                System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(WindowLoadSleep5sAutoUpdate), null);
            }
            SystemVersion.Content = "V" + Assembly.GetExecutingAssembly().GetName().Version.ToString();
            if (_clearDataPrompt == 1)
                ClearDataTips();
        }

        #region 清除数据显示提示
        /// <summary>
        /// Shows the monthly data-clearing notice with the configured month value and an animation
        /// over the mask. It starts the polling thread that hides the notice once the API reports
        /// clearing finished, and re-enables the login button meanwhile.
        /// </summary>
        private void ClearDataTips()
        {
            lblClerDatas.Content = string.Format(TryFindResource("str_Cleanupstoredatabefore0atthebeginningofeachmonth").ToString(), Public.configmonth);
            gdClerDataWindows.Visibility = Visibility.Visible;
            zhezhao.Visibility = Visibility.Visible;
            clerdata.AnimatedGIFControlLoaded(1);
            clerdata.StartAnimate();
            staticApiTestNet();
            btn_login.IsEnabled = true;
            btn_login.SetResourceReference(Button.ContentProperty, "str_Login");
            btn_login.Tag = TryFindResource("str_Login").ToString();
        }

        #endregion

        /// <summary>
        /// Waits up to 5.5 seconds: five one-second sleeps while setthreaddLogin is true, then 0.5
        /// s. On the UI thread, with a server IP stored, it checks the license. Results 1, 2 and 3
        /// show blocking messages and end the process when confirmed. An expiry within 1–30 days
        /// shows a countdown dialog, and only then is the auto-update queued.
        /// </summary>
        private void WindowLoadSleep5sAutoUpdate(object stat)
        {
            for (int i = 5; i >= 0; i--)
            {
                if (i > 0)
                {
                    // When the flag is false, the loop still counts down but skips each sleep.
                    if (getfromWindowFlagClass.setthreaddLogin == true)//若登录界面已关闭则不检测更新
                    {
                        Thread.Sleep(1000);
                    }
                }
                else
                {
                    Thread.Sleep(500);
                    break;
                }
            }
            this.Dispatcher.Invoke(new Action(delegate
            {
                // With no server IP file, the license check and the update are skipped entirely.
                if (BasicsStaticInformationClass.IsServerIpExit(out serverIP, out serverType))
                {
                    int checkResult = BasicsStaticInformationClass.CheckLicense();
                    // Results 1, 2 and 3 all return before the update is queued, even when the
                    // dialog is not confirmed.
                    if (checkResult == 1 || checkResult == 2)
                    {
                        if (new MsgBox(TryFindResource("str_Systemnote").ToString() ,TryFindResource("str_IftheserialnumberoftheproductiswrongpleasecontactFoodHealthPelvaviaTechnology4000053223orlocaloperatortoobtaintheproductauthorizationdocument").ToString(), 1, MsgBoxButton.OK) { Topmost = true, ShowInTaskbar = false }.ShowDialog().Value)
                        {
                            // Closes the service window first, then ends the process with exit
                            // code 0.
                            Global.ServiceWindow.Close();
                            Environment.Exit(0);
                            System.Windows.Application.Current.Shutdown();
                        }
                        return;
                    }
                    else if (checkResult == 3)
                    {
                        if (new MsgBox(TryFindResource("str_Systemnote").ToString(),TryFindResource("str_TheproducthasexpiredPleasecontactFoodHealthPelvaviaTechnology4000053223orlocaloperatorforproductauthorizationdocuments").ToString(), 1, MsgBoxButton.OK) { Topmost = true, ShowInTaskbar = false }.ShowDialog().Value)
                        {
                            Global.ServiceWindow.Close();
                            Environment.Exit(0);
                            System.Windows.Application.Current.Shutdown();
                        }
                        return;
                    }

                    // For example, ExpireDay 12 shows a reminder with "12", while 0 or 31 shows
                    // nothing.
                    if (Public.ExpireDay > 0 && Public.ExpireDay <= 30)
                    {
                        licenseMsgWindow licenMsg = new licenseMsgWindow(
                            TryFindResource("str_Authorizationduecountdown").ToString(), Public.ExpireDay.ToString(),
                        TryFindResource("str_day").ToString(), string.Format(
                                                TryFindResource("str_Theproductwillexpirein0dayspleasecontactFoodHealthPelvaviaTechnology4000053223orlocaloperatortoobtaintheproductauthorizationdocument").ToString(), Public.ExpireDay));
                        licenMsg.Topmost = true;
                        licenMsg.ShowInTaskbar = false;
                        licenMsg.ShowDialog();
                    }
                    // The empty string marks a startup update; the login button passes
                    // "loginclick" instead.
                    System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(UpdateAutoClsAutoUpdate), "");
                }
            }));
        }

        /// <summary>
        /// Completes the async AutoUpdate call; EndInvoke rethrows on this callback thread any
        /// exception AutoUpdate raised.
        /// </summary>
        private void CallbackMethod(IAsyncResult ar)
        {
            Asyncdelegate myDelegate = (Asyncdelegate)ar.AsyncState;
            myDelegate.EndInvoke(ar);
        }

        /// <summary>
        /// Runs from the thread pool and starts one more asynchronous delegate call, so AutoUpdate
        /// itself runs on another pool thread.
        /// </summary>
        private void UpdateAutoClsAutoUpdate(object udpMsgStr)
        {
            Asyncdelegate delegateMethod = new Asyncdelegate(UpdateAutoClass.AutoUpdate);
            delegateMethod.BeginInvoke(udpMsgStr, new System.AsyncCallback(CallbackMethod), delegateMethod);
        }

        /// <summary>
        /// Completes the async GetNewData call started by AsyGetNewData.
        /// </summary>
        private void CallbackMethodGetNewData(IAsyncResult ar)
        {
            AsyncdelegateGetNewData myDelegate = (AsyncdelegateGetNewData)ar.AsyncState;
            myDelegate.EndInvoke(ar);
        }

        /// <summary>
        /// Starts BasicsStaticInformationClass.GetNewData asynchronously. The constructor queues
        /// this only on the startup path and for backgroundType other than 1 and 2.
        /// </summary>
        private void AsyGetNewData(object udpMsgStr)
        {
            AsyncdelegateGetNewData delegateMethod = new AsyncdelegateGetNewData(BasicsStaticInformationClass.GetNewData);
            delegateMethod.BeginInvoke(udpMsgStr, new System.AsyncCallback(CallbackMethodGetNewData), delegateMethod);
        }

        /// <summary>
        /// Does nothing without a server IP file. With one, a null result or a code other than "0"
        /// from the API test disables login with the server-check text and restores the default
        /// logo. A "0" starts the data refresh.
        /// </summary>
        private void IsServerIpExitVoid()
        {
            if (BasicsStaticInformationClass.IsServerIpExit(out serverIP, out serverType))
            {
                #region 测试连接
                var onlineResult = BasicsStaticInformationClass.ApiTestNet();
                if (onlineResult != null && onlineResult.code == "0")
                {
                    SystemStartUpdateNewData();
                }
                else
                {
                    this.btn_login.IsEnabled = false;
                    btn_login.SetResourceReference(Button.ContentProperty, "str_Pleasecheckiftheserverisrunningnormally");
                    btn_login.Tag = TryFindResource("str_Pleasecheckiftheserverisrunningnormally").ToString();
                    this.img_out.IsEnabled = true;
                    // Invoke from the UI thread runs the delegate inline.
                    this.Dispatcher.Invoke(new ThreadStart(delegate
                    {
                        DefaultLogo();
                    }));
                }
                #endregion 测试连接
            }
        }

        /// <summary>
        /// Re-reads both stored IPs into the fields, then starts the refresh thread only when the
        /// server file exists.
        /// </summary>
        private void SystemStartUpdateNewData()
        {
            BasicsStaticInformationClass.IsSiteIpExit(out siteIP);
            if (BasicsStaticInformationClass.IsServerIpExit(out serverIP, out serverType))
            {
                UpdateNewDataStart();
            }
        }

        /// <summary>
        /// UpdateNewData开启线程
        /// </summary>
        public void UpdateNewDataStart()
        {
            // Starts UpdateNewData on a background thread so it does not keep the process alive
            // after the windows close.
            try
            {
                thread = new Thread(new ThreadStart(UpdateNewData));
                thread.IsBackground = true;
                thread.Start();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Called from the constructor and after saving a server IP; opens the settings panel
        /// whenever the server IP file is missing.
        /// </summary>
        private void InitPosServer()
        {
            if (!BasicsStaticInformationClass.IsServerIpExit(out serverIP, out serverType))
            {
                PosServerSetShow();
            }
        }

        #region 服务器设置功能
        /// <summary>
        /// 服务器设置功能
        /// </summary>
        private void PosServerSetShow()
        {
            // Shows the settings panel over the mask and fills it. The local IP box gets the
            // stored site IP, or else the first detected address. The server box and mode buttons
            // follow the stored server type, or, with no file, whether the bundled JDK file
            // exists.
            getLocalIpV4HostIP();
            st_setServer.Visibility = Visibility.Visible;
            zhezhao.Visibility = Visibility.Visible;
            txb_ip.Visibility = Visibility.Visible;
            // Fills the label with Public.YunServerIP through the localized format string.
            txb_ip.Text = string.Format(TryFindResource("str_4ThemerchantIPofthehostconnection0").ToString(), Public.YunServerIP);
            if (BasicsStaticInformationClass.IsSiteIpExit(out siteIP))
            {
                sitetxt_ip.Text = siteIP.Trim();
            }
            else
            {
                if (Public.LocalIpV4HostIPList.Count > 0)
                {
                    sitetxt_ip.Text = Public.LocalIpV4HostIPList[0];
                }
            }
            // Mode 0 overwrites the stored server address in the box with this machine's own IP
            // and locks the box. Other modes leave the stored address editable.
            if (BasicsStaticInformationClass.IsServerIpExit(out serverIP, out serverType))
            {
                txt_ip.Text = serverIP;
                if (serverType == 0)
                {
                    if (Public.LocalIpV4HostIPList.Count > 0)
                    {
                        posIp = Public.LocalIpV4HostIPList[0];
                    }
                    else
                    {
                        posIp = NetworkUtil.GetPhysicsNetworkCardIP();
                    }
                    txt_ip.Text = posIp;
                    this.txtServerIp.Visibility = Visibility.Hidden;
                    rb_server.IsChecked = true;
                    rb_site.IsChecked = false;
                    posType = 0;
                    this.lbl_type.Content = TryFindResource("str_ServerIP").ToString();
                    this.txt_ip.IsEnabled = false;
                }
                else
                {
                    rb_server.IsChecked = false;
                    rb_site.IsChecked = true;
                    posType = 1;
                    this.lbl_type.Content = TryFindResource("str_ServerIP").ToString();
                    this.txt_ip.IsEnabled = true;
                    this.txtServerIp.Visibility = Visibility.Visible;
                }
            }
            else
            {
                if (Public.LocalIpV4HostIPList.Count > 0)
                {
                    posIp = Public.LocalIpV4HostIPList[0];
                }
                else
                {
                    posIp = NetworkUtil.GetPhysicsNetworkCardIP();
                }
                // With no server file, the bundled JDK file two folders above the app decides the
                // mode: present selects local-server mode (0), absent selects remote mode (1).
                if (FileUtil.FileIsExist(DirectoryUtil.GetAppParentPath(2) + "\\Server\\Apis\\Java\\Jdk\\bin\\jli.dll"))
                {
                    posType = 0;
                    rb_server.IsChecked = true;
                    rb_site.IsChecked = false;
                    this.lbl_type.Content = TryFindResource("str_ServerIP").ToString();
                    this.txt_ip.IsEnabled = false;
                    this.txtServerIp.Visibility = Visibility.Hidden;
                }
                else
                {
                    posType = 1;
                    rb_server.IsChecked = false;
                    rb_site.IsChecked = true;
                    this.lbl_type.Content = TryFindResource("str_ServerIP").ToString();
                    this.txt_ip.IsEnabled = true;
                    this.txtServerIp.Visibility = Visibility.Visible;
                }
                txt_ip.Text = posIp;
            }
        }
        #endregion

        /// <summary>
        /// Runs on the background thread from UpdateNewDataStart. Invoke waits until the login
        /// button is enabled on the UI thread. The system config is then fetched, and the login
        /// layout and store label are refreshed; both of those marshal their own UI work.
        /// </summary>
        private void UpdateNewData()
        {
            btn_login.Dispatcher.Invoke(new Action(delegate
            {
                btn_login.SetResourceReference(Button.ContentProperty, "str_Login");
                btn_login.IsEnabled = true;
                btn_login.Tag = TryFindResource("str_Login").ToString();
                img_out.IsEnabled = true;
            }));
            BasicsStaticInformationClass.GetSysConfig();
            CollapsedOrVisible();
            InitOgnName();
        }

        #region Api接口登录

        /// <summary>
        /// Sends the login only when Global.IsOnLine reports a connection; otherwise code "44444"
        /// and a reconnect message are produced locally. Codes "0", "0105" and "7003" count as
        /// success and copy the first list entry into Public. Every other code returns false, with
        /// msg and code left for btn_login_Click.
        /// </summary>
        private bool ApiLogin(LoginRequetClass loginReq, out string msg, out string code)
        {
            // Stays null only on the offline path, which sets code "44444" and so never reaches
            // the success branch that reads it.
            getLoginModel modelList = null;
            if (Global.IsOnLine())
            {
                modelList = new OperateService().GetLoginModelService(loginReq, true);
                msg = modelList.msg;
                code = modelList.code;
            }
            else
            {
                code = "44444";
                msg = TryFindResource("str_TheAPIinterfaceisnotrespondingTryingtoreconnect").ToString();
            }
            // The success branch reads list[0], so these codes must come with at least one entry.
            if (code == "0" || code == "0105" || code == "7003")
            {
                // GetLoginInfo runs first and fills privileges, shift data and user mode; the
                // fields below then come from list[0].
                Public.SnKey = loginReq.snKey;
                GetLoginInfo(modelList.list, modelList.code);
                Public.LoginId = modelList.list[0].epid;
                Public.LoginNo = modelList.list[0].epno;
                Public.merchantid = modelList.list[0].merchantid;
                Public.merchantname = modelList.list[0].merchantname;
                Public.LoginPwd = loginReq.password;
                Public.shareflag = modelList.list[0].shareflag;
                Public.choosepayment = modelList.list[0].choosepayment;
                Public.yzorwsh = modelList.list[0].yzorwsh;
                Public.configmonth = modelList.list[0].configmonth;
                Public.ognId = modelList.list[0].thridognid;
                Public.schema = modelList.list[0].merchantcode;
                Public.omp_epid = modelList.list[0].omp_epid;
                Public.byjflag = modelList.list[0].byjflag;
                Public.loginAvatar = modelList.list[0].userPhotoUrl;
                Public.shiftflag = modelList.list[0].shiftflag;
                Public.stid = modelList.list[0].stid;
                Public.chinesemealtype = modelList.list[0].chinesemealtype;
                #region 语言设置
                // Language loading failures are ignored so they cannot block login; a null country
                // is passed as an empty string.
                try
                {
                    BasicsStaticInformationClass.LoadLanguage("", modelList.list[0].languageid.ToString(), modelList.list[0].language.ToString(), modelList.list[0].contury == null ? "" : modelList.list[0].contury.ToString());
                }
                catch (Exception)
                {
                }
                #endregion
                return true;
            }
            else if (code == "44444")
            {
                // Replaces the offline message with the fuller server-connection hint.
                msg = TryFindResource("str_Serverconnectionfailed1Pleasecheckifthenetworkisnormal2PleasecheckiftheIPaddressfilledinServerSettingsiscorrect").ToString();
            }
            else if (code == "002" || code == "003" || code == "004" || code == "005")
            {
                // Codes 002 to 005 append a "syncing, try again" note. When CheckPosInfo returns
                // 1, a message also goes to the terminal and print services. The call then waits
                // 0.5 s on the caller's thread before returning false.
                msg = msg + TryFindResource("str_Indatasynchronizationtryagain").ToString();
                if (BasicsStaticInformationClass.CheckPosInfo() == 1)
                {
                    //同步数据                
                    WindowsApiService wService = new WindowsApiService();
                    wService.SendMessageToTerminalServiceAndPrintService();
                }
                System.Threading.Thread.Sleep(500);
            }
            return false;
        }


        #endregion

        #region 登陆
        /// <summary>
        /// Login entry point for the button, for Enter keys (sender null) and for fingerprint
        /// matches (sender is an employees object). It requires an online service, builds the
        /// request by mode and calls ApiLogin synchronously on the UI thread. It then loads the
        /// navigation and function config, checks privileges, and opens the next window or shows
        /// the failure for the returned code. Errors anywhere are logged and the attempt ends.
        /// </summary>
        private void btn_login_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (e != null)
                {
                    e.Handled = true;//标记该事件为已处理
                }
                // When offline, the click returns without any message and the button keeps its
                // state.
                if (Global.IsOnLine())
                {
                    // The service window is initialised once, on the first online login attempt.
                    if (!Global.ServiceWindow.IsInit)
                    {
                        Global.ServiceWindow.Init();
                    }
                }
                else
                {
                    return;
                }
                #region 初始化系统基础数据明细
                try
                {
                    // Base data is reloaded in the background only when the report category list,
                    // or in store mode the business location list, is empty.
                    if (CheckBusinesslocListBool())
                    {
                        System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(BasicsStaticInformationClass.SystemBaseDataDetialInitLoad), null);
                    }
                }
                catch (Exception)
                {
                }
                #endregion
                getfromWindowFlagClass.PostOrGetSwitchBool = true; //若已登陆,开启切台状态Post交互或Get查询是否换台的后台线程
                getfromWindowFlagClass.TimeoutReminderTickBool = true;
                Public.IsListener = false;
                LoginRequetClass loginReq = new LoginRequetClass();
                // Every request carries the currently chosen local IP.
                loginReq.computerip = Public.LocalIpV4HostIP;
                // Fingerprint path: a fresh snKey, useType "3" and the matched employee number,
                // with no password.
                if (sender != null && sender.GetType() == typeof(employees))
                {
                    employees employee = sender as employees;
                    loginReq.snKey = Guid.NewGuid().ToString();
                    loginReq.useType = "3";
                    loginReq.loginNo = employee.epno;
                }
                else if (usetype == "0")
                {
                    //账号密码
                    if (ValidateLoginNull())
                    {
                        loginReq.loginNo = txt_no.Text.ToString();
                        loginReq.password = pb_pwd.Password.ToString();
                        loginReq.snKey = Guid.NewGuid().ToString();
                        loginReq.useType = usetype;
                    }
                    else
                    {
                        isMouseDown = false;
                        return;
                    }
                }
                else
                {
                    //刷卡
                    loginReq.snKey = Guid.NewGuid().ToString();
                    loginReq.useType = usetype;
                    // The card path needs text in the swipe box; an empty box shows a "swipe
                    // again" toast and keeps focus there.
                    if (String.IsNullOrEmpty(txt_swipecard.Text.ToString()))
                    {
                        isMouseDown = false;
                        SettleAccounts.UserControls.Toast.makeText(bdMain, TryFindResource("str_Pleasereswipe").ToString()).show();
                        txt_swipecard.Focus();
                        return;
                    }
                    else
                    {
                        loginReq.cardNo = txt_swipecard.Text.ToString();
                    }
                }

                // Without a server IP, the attempt stops with a prompt to set one.
                if (!string.IsNullOrEmpty(Public.ServerIP))
                {
                    // Queued with BeginInvoke, so the disabled "signing in" state is applied when
                    // the dispatcher next processes its queue. That can be after the synchronous
                    // ApiLogin call below.
                    this.Dispatcher.BeginInvoke(new Action(delegate
                    {
                        btn_login.IsEnabled = false;
                        btn_login.SetResourceReference(Button.ContentProperty, "str_Signinginpleasewait");
                        btn_login.Tag = TryFindResource("str_Signinginpleasewait").ToString();
                    }));
                    // LoginUpdateFlag is read right after the update is queued, so it still holds
                    // the value from before this run. A non-zero value is reset to 0 and this
                    // attempt ends here.
                    if (updateFlag == 1)
                    {
                        System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(UpdateAutoClsAutoUpdate), "loginclick");
                        if (UpdateAutoClass.LoginUpdateFlag != 0)
                        {
                            UpdateAutoClass.LoginUpdateFlag = 0;
                            return;
                        }
                    }
                    #region 通过接口登录判断有无权限

                    if (ApiLogin(loginReq, out msg, out code))
                    {
                        #region 获取底部导航栏
                        // The bar lists arrive as comma-separated ids, so "1,4,7" becomes 1, 4 and
                        // 7. A non-numeric entry makes int.Parse throw, and the outer catch ends
                        // the attempt with a log entry.
                        var nav = new OperateService().GetNavigationBar(true);
                        if (nav != null && nav.code == "0")
                        {
                            // Both lists are cleared only when the bar request succeeds; on
                            // failure, the lists from an earlier login stay.
                            Public.OneNavList.Clear();
                            Public.MoreNavList.Clear();
                            if (!String.IsNullOrEmpty(nav.firstBars))
                            {
                                foreach (var one in nav.firstBars.Split(','))
                                {
                                    Public.OneNavList.Add(int.Parse(one));
                                }
                            }
                            if (!String.IsNullOrEmpty(nav.moreBars))
                            {
                                foreach (var more in nav.moreBars.Split(','))
                                {
                                    Public.MoreNavList.Add(int.Parse(more));
                                }
                            }
                        }
                        #endregion
                        Global.InitFunctionControlConfig();
                        int privilegeListCount = 0;
                        // backgroundType 1 or 2 accepts any privilege; other types need at least
                        // one privilege whose pvno is "pos" in any case.
                        if (Public.backgroundType == 1 || Public.backgroundType == 2)
                        {
                            privilegeListCount = Public.PrivilegeList.Count;
                        }
                        else
                        {
                            privilegeListCount = Public.PrivilegeList.Where(o => o.pvno.ToLower() == "pos").ToList().Count;
                        }
                        if (privilegeListCount > 0)
                        {

                            //通过接口判断登录成功获取后台IP成功后
                            if (!isMouseDown)
                            {
                                // Reached only while isMouseDown is false, so a repeated success
                                // opens nothing.
                                if (code == "0")
                                {
                                    isMouseDown = true;
                                    //启动UI基础数据同步
                                    SystemBaseDataInitLoad(code);
                                }
                                else if (code == "7003")
                                {
                                    // Code "7003" shows the server's message first and then
                                    // continues as a normal login, passing "0" so no shift-closing
                                    // flag is set.
                                    msgBox = new MsgBox(TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK);
                                    msgBox.Owner = this;
                                    msgBox.ShowInTaskbar = false;
                                    msgBox.ShowDialog();
                                    msgBox = null;
                                    isMouseDown = true;
                                    //启动UI基础数据同步
                                    SystemBaseDataInitLoad("0");
                                }
                                else if (code == "0105")
                                {
                                    // Code "0105" also continues, but SystemBaseDataInitLoad sets
                                    // ExistShiftToClose for it.
                                    isMouseDown = true;
                                    //启动UI基础数据同步
                                    SystemBaseDataInitLoad(code);
                                }
                            }
                        }
                        else
                        {
                            // A login without the required privilege is refused and the button
                            // restored.
                            isMouseDown = false;
                            msgBox = new MsgBox(TryFindResource("str_Systemnote").ToString() ,TryFindResource("str_Youdonthavepermissiontologin").ToString(), MsgBoxButton.OK);
                            msgBox.Owner = this;
                            msgBox.ShowInTaskbar = false;
                            msgBox.ShowDialog();
                            msgBox = null;
                            btn_login.IsEnabled = true;
                            btn_login.SetResourceReference(Button.ContentProperty, "str_Login");
                            btn_login.Tag = TryFindResource("str_Login").ToString();
                        }
                    }
                    else
                    {
                        // Every failure clears the re-entry guard before its code is handled.
                        isMouseDown = false;
                        // For "0109", a message window opens and a countdown thread of about 53
                        // seconds disables the button and then reloads base data. The finally
                        // clears the inputs even if starting that thread fails.
                        if (code == "0109")
                        {
                            #region 获取失败后开启基础资料重新获取
                            try
                            {
                                #region 此处用于登录成功并且主机更新失败比如接口服务崩溃过则主机没有更新成功之类的情况下如果非要登录则用此行代码
                                try
                                {
                                    BasicsStaticInformationClass.OpenMsgWindow(TryFindResource("str_Loginfailed").ToString(), msg);
                                    // Created as a foreground thread, unlike the other countdown
                                    // threads in this class.
                                    Thread mythread = new Thread(btnLoginSleep10s);
                                    mythread.Start();
                                }
                                catch (Exception ex)
                                {
                                    WriteLog("btn_login_Click_GetNewData出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                                }
                                #endregion
                            }
                            finally
                            {
                                #region 恢复隐藏控件的值
                                if (usetype == "0")
                                {
                                    txt_no.Focus();
                                    txt_no.Clear();
                                    pb_pwd.Clear();
                                }
                                else
                                {
                                    txt_swipecard.Clear();
                                    txt_swipecard.Focus();
                                }
                                #endregion
                            }                            
                            #endregion 获取失败后开启基础资料重新获取
                        }
                        else if (code == "4001")
                        {
                            // For "4001", the data-clearing overlay shows and polling starts until
                            // clearing ends; the inputs are cleared.
                            ClearDataTips();
                            #region 恢复隐藏控件的值
                            if (usetype == "0")
                            {
                                txt_no.Focus();
                                txt_no.Clear();
                                pb_pwd.Clear();
                            }
                            else
                            {
                                txt_swipecard.Clear();
                                txt_swipecard.Focus();
                            }
                            #endregion
                        }
                        else if (code == "0101")
                        {
                            // "0101" means an unknown user in password mode and an invalid card in
                            // card mode; the matching input is cleared and the button restored.
                            if (usetype == "0")
                            {
                                msg = TryFindResource("str_Userdoesnotexist").ToString();
                                txt_no.Focus();
                                txt_no.Clear();
                                pb_pwd.Clear();
                            }
                            else
                            {
                                msg = TryFindResource("str_Invalidemployeecard").ToString();
                                txt_swipecard.Clear();
                                txt_swipecard.Focus();
                            }
                            SettleAccounts.UserControls.Toast.makeText(bdMain, msg).show();
                            this.Dispatcher.BeginInvoke(new Action(delegate
                            {
                                btn_login.IsEnabled = true;
                                btn_login.SetResourceReference(Button.ContentProperty, "str_Login");
                                btn_login.Tag = TryFindResource("str_Login").ToString();
                            }));
                        }
                        else if (code == "0102")
                        {
                            // "0102" shows a no-privilege toast and restores the button and inputs
                            // through the dispatcher.
                            msg = TryFindResource("str_Userdoesnothaveloginprivileges").ToString();
                            SettleAccounts.UserControls.Toast.makeText(bdMain, msg).show();
                            this.Dispatcher.BeginInvoke(new Action(delegate
                            {
                                btn_login.IsEnabled = true;
                                btn_login.SetResourceReference(Button.ContentProperty, "str_Login");
                                btn_login.Tag = TryFindResource("str_Login").ToString();
                                if (usetype == "0")
                                {
                                    txt_no.Focus();
                                    txt_no.Clear();
                                    pb_pwd.Clear();
                                }
                                else
                                {
                                    txt_swipecard.Clear();
                                    txt_swipecard.Focus();
                                }
                            }));
                        }
                        else if (code == "0103")
                        {
                            // "0103" clears only the password and keeps the employee number.
                            msg = TryFindResource("str_Wrongpassword").ToString();
                            pb_pwd.Focus();
                            pb_pwd.Clear();
                            SettleAccounts.UserControls.Toast.makeText(bdMain, msg).show();
                            this.Dispatcher.BeginInvoke(new Action(delegate
                            {
                                btn_login.IsEnabled = true;
                                btn_login.SetResourceReference(Button.ContentProperty, "str_Login");
                                btn_login.Tag = TryFindResource("str_Login").ToString();
                            }));
                        }
                        else
                        {
                            // Any other code shows the server's message; the button and inputs are
                            // reset only when the dialog returns true.
                            msgBox = new MsgBox(TryFindResource("str_Systemnote").ToString() ,msg, MsgBoxButton.OK);
                            msgBox.Owner = this;
                            msgBox.ShowInTaskbar = false;
                            if ((bool)msgBox.ShowDialog())
                            {
                                msgBox = null;
                                btn_login.IsEnabled = true;
                                btn_login.SetResourceReference(Button.ContentProperty, "str_Login");
                                btn_login.Tag = TryFindResource("str_Login").ToString();
                                if (usetype == "0")
                                {
                                    txt_no.Focus();
                                    txt_no.Clear();
                                    pb_pwd.Clear();
                                }
                                else
                                {
                                    txt_swipecard.Clear();
                                    txt_swipecard.Focus();
                                }
                            }
                        }
                    }

                    #endregion
                    // Restores the normal font size after txt_no_TextChanged shrank it to hide
                    // card data typed into the number box.
                    txt_no.FontSize = 18;
                }
                else
                {
                    isMouseDown = false;
                    msgBox = new MsgBox(TryFindResource("str_Systemnote").ToString() ,TryFindResource("str_FailedtoidentifytheserverpleasesettheserverIP").ToString(), MsgBoxButton.OK);
                    msgBox.Owner = this;
                    msgBox.ShowInTaskbar = false;
                    msgBox.ShowDialog();
                    msgBox = null;
                    txt_no.FontSize = 18;
                    if (usetype == "0")
                    {
                        txt_no.Focus();
                        txt_no.Clear();
                        pb_pwd.Clear();
                    }
                    else
                    {
                        txt_swipecard.Clear();
                        txt_swipecard.Focus();
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged with an "AutoUpdate" prefix, whichever step failed.
                WriteLog("AutoUpdate出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns true when base data should be reloaded: the report category list is null or
        /// empty, or, with store module "1", the business location list is null or empty. An
        /// exception returns false, so no reload is queued.
        /// </summary>
        private bool CheckBusinesslocListBool()
        {
            try
            {
                bool listsMissing = false;
                if (BasicsStaticInformationClass.reportcategoryYiJiLists == null || BasicsStaticInformationClass.reportcategoryYiJiLists.Count == 0)
                {
                    listsMissing = true;
                }
                if (Public.OgnMudule.Contains("1"))
                {
                    if (BasicsStaticInformationClass.businesslocList == null || BasicsStaticInformationClass.businesslocList.Count == 0)
                    {
                        listsMissing = true;
                    }
                }
                return listsMissing;

            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Counts down 59 steps of 900 ms, about 53 seconds, showing the remaining number on the
        /// disabled button. On the UI thread it then queues a base data reload, pauses 0.5 s there
        /// and restores the login button.
        /// </summary>
        private void btnLoginSleep10s()
        {
            for (int i = 59; i >= 0; i--)
            {
                if (i > 0)
                {
                    this.Dispatcher.BeginInvoke(new Action(delegate ()
                    {
                        btn_login.Content = string.Format(TryFindResource("str_Syncingpleasewait0").ToString(), i);
                        btn_login.IsEnabled = false;
                    }));
                    Thread.Sleep(900);
                }
                else
                {
                    this.Dispatcher.BeginInvoke(new Action(delegate ()
                    {
                        System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(BasicsStaticInformationClass.SystemBaseDataDetialInitLoad), null);
                        // This sleep runs on the UI thread and freezes the window for half a
                        // second.
                        Thread.Sleep(500);
                        btn_login.IsEnabled = true;
                        btn_login.SetResourceReference(Button.ContentProperty, "str_Login");
                        btn_login.Tag = TryFindResource("str_Login").ToString();
                    }));
                }
            }
        }
        /// <summary>
        /// Welcome countdown on its own thread: up to five one-second sleeps while setthreaddLogin
        /// is true. On the UI thread it then enables login, hides the welcome image, may show the
        /// registration plugin and queues a base data reload.
        /// </summary>
        private void btnLoginSleep5s()
        {
            try
            {
                for (int i = 5; i >= 0; i--)
                {
                    if (i > 0)
                    {
                        if (getfromWindowFlagClass.setthreaddLogin == true)
                        {
                            Thread.Sleep(1000);
                        }
                    }
                    else
                    {
                        this.Dispatcher.BeginInvoke(new Action(delegate ()
                        {
                            btn_login.IsEnabled = true;
                            img_Welcome.Visibility = Visibility.Collapsed;
                            getOpenLoadAomipayFunctionPanelVoid();
                            System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(BasicsStaticInformationClass.SystemBaseDataDetialInitLoad), null);
                            System.Threading.Thread.Sleep(500);
                        }));
                    }
                }
            }
            catch
            {
                threaddLogin.Abort();
            }
        }

        /// <summary>
        /// Returns true only when both the employee number and the password contain non-space text.
        /// Otherwise a toast names the first missing field and focus moves there. usetype is set to
        /// "0" on every path except a missing employee number, which returns early.
        /// </summary>
        private bool ValidateLoginNull()
        {
            var filledIn = false;
            if (!String.IsNullOrWhiteSpace(txt_no.Text.Trim().ToString()) && !String.IsNullOrWhiteSpace(pb_pwd.Password.Trim().ToString()))
            {
                filledIn = true;
            }
            else
            {
                if (String.IsNullOrWhiteSpace(txt_no.Text.Trim().ToString()))
                {
                    SettleAccounts.UserControls.Toast.makeText(bdMain, TryFindResource("str_PleaseenterEmployeeNO").ToString()).show();
                    txt_no.Focus();
                    filledIn = false;
                    return filledIn;
                }
                if (String.IsNullOrWhiteSpace(pb_pwd.Password.Trim().ToString()))
                {
                    SettleAccounts.UserControls.Toast.makeText(bdMain, TryFindResource("str_Pleaseenterpassword").ToString()).show();
                    pb_pwd.Focus();
                    filledIn = false;
                }
            }
            usetype = "0";
            return filledIn;
        }
        #endregion

        #region 修改密码
        private void lbl_chgPwd_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Opens the password change dialog modally over this window, with its background at
            // 70% opacity.
            ChangePwdWindow changePwdWindow = new ChangePwdWindow();
            changePwdWindow.Background.Opacity = 0.7;
            changePwdWindow.Owner = this;
            changePwdWindow.ShowInTaskbar = false;
            changePwdWindow.ShowDialog();
        }
        #endregion

        #region 获取登录信息
        /// <summary>
        /// Loops over every returned entry, so with several entries the last one's values win for
        /// the fields set here; ApiLogin reads its other fields from the first. Each pass passes
        /// the server time to DateTimeHelper.SetLocalTime and calls InitEcoService. An exception
        /// stops the loop silently and keeps what was already set.
        /// </summary>
        private void GetLoginInfo(List<getLogin> getlogin, string code)
        {
            try
            {
                // Starts from an empty list, so an empty response leaves no privileges and
                // btn_login_Click then refuses the login.
                Public.PrivilegeList = new List<privilege>();
                foreach (var item in getlogin)
                {
                    WriteLog("Api-Datetime:" + item.datetime);
                    DateTimeHelper.SetLocalTime(item.datetime);
                    Public.loginName = item.username;
                    // Shift data is copied in the same way for codes "0", "7003" and "0105".
                    if (code == "0" || code == "7003")
                    {
                        Public.BillShiftid = item.billshiftid;
                        Public.Shift = item.shift;
                        Public.paydate = item.paydate;
                        Public.dayvalue = item.dayvalue;
                    }
                    else if (code == "0105")
                    {
                        Public.BillShiftid = item.billshiftid;
                        Public.Shift = item.shift;
                        Public.paydate = item.paydate;
                        Public.dayvalue = item.dayvalue;
                    }
                    Public.PrivilegeList = item.privilegeList;
                    Public.MaxChange = item.pgmaxchange;
                    Public.OpenShiftType = item.type;
                    Public.UserGrade = item.grade;
                    Public.ecotype = item.ecotype;
                    Global.ServiceWindow.InitEcoService();
                    Public.ecoisonline = item.isonline;
                    Public.maxdiscount = item.maxdiscount;
                    // A usermode of 0 from the server is resolved locally, after PrivilegeList is
                    // assigned. Holding both the "CheckingOuting" and "PreCheckingOuting"
                    // privileges gives 1, otherwise 2. A non-zero value is taken as is.
                    if (item.usermode == 0)
                    {
                        if (APICommons.ValidatePrivilege("CheckingOuting") && APICommons.ValidatePrivilege("PreCheckingOuting"))
                        {
                            Public.usermode = 1;
                        }
                        else
                        {
                            Public.usermode = 2;
                        }
                    }
                    else
                    {
                        Public.usermode = item.usermode;
                    }


                    Public.singlegivelimit = item.singlegivelimit;
                    Public.ordergivelimit = item.ordergivelimit;
                }
            }
            catch (Exception)
            {

            }
        }
        #endregion


        #region 服务器设置
        /// <summary>
        /// Opens server settings without authorization when no server file exists, or when the
        /// login button's Tag shows the server-check text. Otherwise an authorization window for
        /// the "Server" privilege must succeed first.
        /// </summary>
        private void lbl_chgServer_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            if (!BasicsStaticInformationClass.IsServerIpExit(out serverIP, out serverType))
            {
                PosServerSetShow();
            }
            else
            {
                if (btn_login.Tag.ToString() == TryFindResource("str_Pleasecheckiftheserverisrunningnormally").ToString())
                {
                    PosServerSetShow();
                }
                else
                {
                    AuthorizationRequestsCls = new AuthorizationRequestsClass();
                    // Authorization type 1 with empty bill numbers and details, bill type 0,
                    // titled with the authorized-operation text.
                    if (AuthorizationsAuthorizations(1, "", "", "Server", TryFindResource("str_Authorizedoperation").ToString(), out AuthorizationRequestsCls, 0))
                    {
                        PosServerSetShow();
                    }
                }
            }
        }

        /// <summary>
        /// Second entry point to the same settings check.
        /// </summary>
        private void lbl_serverSetting_MouseDown(object sender, RoutedEventArgs e)
        {
            lbl_chgServer_MouseDown(sender, e);
        }
        #endregion

        /// <summary>
        /// Shows an OK/Cancel risk warning owned by this window; msgBox is cleared only when OK
        /// returns true.
        /// </summary>
        private void NewMethod()
        {
            msgBox = new MsgBox(TryFindResource("str_Riskwarning").ToString() ,TryFindResource("str_TheserversettingsneedtobeoperatedwithcareAreyousuretosetitup").ToString(), MsgBoxButton.OkAndCancel);
            msgBox.Owner = this;
            msgBox.ShowInTaskbar = false;
            if ((bool)msgBox.ShowDialog())
            {
                msgBox = null;
            }
        }


        #region  授权操作

        /// <summary>
        /// 授权操作
        /// </summary>
        /// <param name="iAccreditType">授权类型： 0 单据整单授权，1 单据指定明细授权</param>
        /// <param name="tablenos">单据编号-多个以逗号分隔（整单授权时使用）</param>
        /// <param name="ibillbackdetailed">操作明细（整单授权时为空）</param>
        /// <param name="privilegeno">授权权限编号</param>
        /// <param name="FormTitleString">窗体标题</param>
        /// <param name="OutModel">授权返回值</param>
        /// <returns></returns>
        private bool AuthorizationsAuthorizations(int iAccreditType, string tablenos, string ibillbackdetailed, string privilegeno, string FormTitleString, out AuthorizationRequestsClass OutModel, int accreditbillType = 1)
        {
            // Shows the authorization window modally and returns its dialog result. The out model
            // is read from the window after it closes, whatever the result.
            PublicForms.AuthorizationWindow authorizationWindow = new PublicForms.AuthorizationWindow(iAccreditType, tablenos, ibillbackdetailed, privilegeno, accreditbillType, FormTitleString);
            authorizationWindow.Owner = this;
            authorizationWindow.ShowInTaskbar = false;
            authorizationWindow.Background.Opacity = 0.7;
            bool IsresultValue = authorizationWindow.ShowDialog().Value;
            OutModel = authorizationWindow.AuthorizationRequestsCls;
            return IsresultValue;
        }
        #endregion

        #region 本地IP获取
        /// <summary>
        /// Closing the settings panel requires a selected local IP. A missing site file is written
        /// first, and the panel stays open while no server IP file exists.
        /// </summary>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            if (sitetxt_ip.SelectedValue == null)
            {
                SettleAccounts.UserControls.Toast.makeText(st_setServer, TryFindResource("str_PleasesettheIPaddressofthismachinefirst").ToString()).show();
                return;
            }
            if (!BasicsStaticInformationClass.IsSiteIpExit(out siteIP))
            {
                // Saving fails for an empty or invalid address, or in local-server mode without
                // the JDK file; the file-creation error is then shown.
                if (!this.BtnOKClick(sitetxt_ip.SelectedValue.ToString(), 1))
                {
                    msgBox = new MsgBox(TryFindResource("str_Systemnote").ToString() ,TryFindResource("str_FailedtogeneratelocalIPfilepleasecontacttheadministrator").ToString(), MsgBoxButton.OK);
                    msgBox.Owner = this;
                    msgBox.ShowInTaskbar = false;
                    msgBox.ShowDialog();
                    msgBox = null;
                    return;
                }
            }
            if (!BasicsStaticInformationClass.IsServerIpExit(out serverIP, out serverType))
            {
                st_setServer.Visibility = Visibility.Visible;
                zhezhao.Visibility = Visibility.Visible;
                msgBox = new MsgBox(TryFindResource("str_Systemnote").ToString(), TryFindResource("str_PleasesettheserverIPaddressorlocalIPaddressclickOKtosave").ToString(), MsgBoxButton.OK);
                msgBox.Owner = this;
                msgBox.ShowInTaskbar = false;
                msgBox.ShowDialog();
                msgBox = null;
                return;
            }
            st_setServer.Visibility = Visibility.Collapsed;
            zhezhao.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Saves the local IP first and only then the server address typed in txt_ip, so a rejected
        /// local IP leaves the server address unsaved.
        /// </summary>
        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            string SetIP = string.Empty;
            if (sitetxt_ip.SelectedValue == null)
            {
                SetIP = "";
            }
            else
            {
                SetIP = sitetxt_ip.SelectedValue.ToString();
            }
            if (this.BtnOKClick(SetIP, 1))
            {
                SetIP = txt_ip.Text.ToString();
                this.BtnOKClick(SetIP, 0);
            }
        }

        /// <summary>
        /// Validates and saves one address: IpType 0 is the server, 1 the local site. Empty input
        /// or a NetworkUtil.GetValidIP result of "-1" shows a toast and focuses the matching box.
        /// Local-server mode also requires the bundled JDK file; without it the panel switches to
        /// remote mode and the save fails.
        /// </summary>
        private bool BtnOKClick(string ip, int IpType)
        {
            if (ip == "" || ip == null)
            {
                SettleAccounts.UserControls.Toast.makeText(st_setServer, TryFindResource("str_PleaseenteranIPaddress").ToString()).show();
                if (IpType == 0)
                {
                    txt_ip.Focus();
                }
                else
                {
                    sitetxt_ip.Focus();
                }
                return false;
            }
            if (NetworkUtil.GetValidIP(ip) == "-1")
            {
                SettleAccounts.UserControls.Toast.makeText(st_setServer, TryFindResource("str_PleaseenterthecorrectIPaddress").ToString()).show();
                if (IpType == 0)
                {
                    txt_ip.Focus();
                }
                else
                {
                    sitetxt_ip.Focus();
                }
                return false;
            }
            if (posType == 0)//本机模式
            {
                if (!FileUtil.FileIsExist(DirectoryUtil.GetAppParentPath(2) + "\\Server\\Apis\\Java\\Jdk\\bin\\jli.dll"))
                {
                    SettleAccounts.UserControls.Toast.makeText(st_setServer, TryFindResource("str_Cannotbesetbeforeserverinstalled").ToString()).show();
                    SelectSiteClick();
                    return false;
                }
                SaveServerIP(ip, IpType);
            }
            else
            {
                SaveServerIP(ip, IpType);
            }
            return true;
        }

        /// <summary>
        /// Writes the file and hides the panel. For the server address it also updates
        /// Public.ServerIP and may show the registration plugin. It reopens the panel if the file
        /// is still missing, queues a base data reload, waits 0.5 s on the UI thread and restarts
        /// the data refresh. For the site address it updates Public.LocalIpV4HostIP.
        /// </summary>
        private void SaveServerIP(string ip, int IpType)
        {
            WriteIpFile(ip, posType, IpType);
            st_setServer.Visibility = Visibility.Collapsed;
            zhezhao.Visibility = Visibility.Collapsed;
            if (IpType == 0)
            {
                Public.ServerIP = ip;
                getOpenLoadAomipayFunctionPanelVoid();
                InitPosServer();
                System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(BasicsStaticInformationClass.SystemBaseDataDetialInitLoad), null);
                Thread.Sleep(500);
                SystemStartUpdateNewData();
            }
            else
            {
                Public.LocalIpV4HostIP = ip.Trim();
            }
            InitOgnName();
        }

        /// <summary>
        /// Acts only on the startup path, and only when the API test returns "0", backgroundType is
        /// 1 or 2, schemaOMP is 1 or 2 and registerFlag is 1. The registration plugin then opens
        /// modally, and the store label refreshes if CheckPosInfo returns 1.
        /// </summary>
        private void getOpenLoadAomipayFunctionPanelVoid()
        {
            //非登录界面直接修改服务器及本地IP原因是因为登录界面会有子线程持续访问API接口，故会影响窗口后续接口访问
            if (IsShowWelcome == true)
            {
                var onlineResult = BasicsStaticInformationClass.ApiTestNet();
                if (onlineResult != null && onlineResult.code == "0")
                {
                    //食堂版加载欢迎登录窗口
                    if (Public.backgroundType == 1 || Public.backgroundType == 2)
                    {
                        if (onlineResult.schemaOMP == 1 || onlineResult.schemaOMP == 2)
                        {
                            if (onlineResult.registerFlag == 1)
                            {
                                LoadAomipayFunctionPanel();
                                if (BasicsStaticInformationClass.CheckPosInfo() == 1)
                                {
                                    InitOgnName();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Callable from any thread. The end-of-day icon shows for dailytype 1 or 2, and an Invoke
        /// that waits for completion applies the logo and login layout. orglogintype 1 gives
        /// card-only login with the store label; any other value shows the password form and both
        /// tabs.
        /// </summary>
        private void CollapsedOrVisible()
        {
            if (Public.dailytype == 1 || Public.dailytype == 2)
            {
                this.Dispatcher.BeginInvoke(new Action(delegate
                {
                    img_EndDay.Visibility = Visibility.Visible;
                }));
            }
            else
            {
                imgEndDayCollapsed();
            }

            this.Dispatcher.Invoke(new Action(delegate
            {
                DefaultLogo();
                if (Public.orglogintype == 1)
                {
                    grd_passwordLogin.Visibility = Visibility.Collapsed;
                    bd_passwordLogin.Visibility = Visibility.Collapsed;
                    bd_cardLogin.Visibility = Visibility.Collapsed;
                    bd_Name.Visibility = Visibility.Visible;
                    sp_swipecard.Visibility = Visibility.Visible;
                    lbl_Name.Content = string.Format(TryFindResource("str_ShopName").ToString(), Public.OgnNo, Public.OgnName);
                    txt_swipecard.Clear();
                    txt_swipecard.Focus();
                    this.usetype = "1";
                }
                else
                {
                    grd_passwordLogin.Visibility = Visibility.Visible;
                    bd_passwordLogin.Visibility = Visibility.Visible;
                    bd_cardLogin.Visibility = Visibility.Visible;
                    bd_Name.Visibility = Visibility.Collapsed;
                    sp_swipecard.Visibility = Visibility.Collapsed;
                    this.usetype = "0";
                }
            }));
        }

        /// <summary>
        /// With no logo type, or any value other than the alternate brand string, the default logo
        /// and title are used. The alternate brand picks its images by backgroundType, and for 1 or
        /// 2 it hides three extra logo elements.
        /// </summary>
        private void DefaultLogo()
        {
            if (String.IsNullOrEmpty(Public.LogotypeStr))
            {
                SetDefaultLogo();
            }
            else
            {
                if (Public.LogotypeStr.ToLower() == "dalberex")
                {
                    if (Public.backgroundType == 1 || Public.backgroundType == 2)
                    {
                        lbl_logo.Content = TryFindResource("HongHuoTaiIntelligentPOS").ToString();
                        img_logo.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/Public/HongHuoTai/Logo.png", UriKind.Relative));
                        Imgpzkjlogo.Visibility = Visibility.Collapsed;
                        bdlogoCXJ.Visibility = Visibility.Collapsed;
                        bdacewill.Visibility = Visibility.Collapsed;
                        lblTel.Content = "4000000000";//为了变红直接用硬代码
                    }
                    else
                    {
                        lbl_logo.Content = TryFindResource("DALBEREXIntelligentPOS").ToString();
                        img_logo.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/Public/DalbeRex/Logo.png", UriKind.Relative));
                        Imgpzkjlogo.Visibility = Visibility.Visible;
                        bdlogoCXJ.Visibility = Visibility.Visible;
                        bdacewill.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    SetDefaultLogo();
                }
            }
        }

        /// <summary>
        /// Default title from the resource dictionary and default image from the shared image
        /// assembly.
        /// </summary>
        private void SetDefaultLogo()
        {
            lbl_logo.Content = TryFindResource("str_CXJPINZHIPOSRMS").ToString();
            img_logo.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/Public/logoCXJLogin.png", UriKind.Relative));
        }

        /// <summary>
        /// Queued so background callers can hide the end-of-day icon.
        /// </summary>
        private void imgEndDayCollapsed()
        {
            this.Dispatcher.BeginInvoke(new Action(delegate
            {
                img_EndDay.Visibility = Visibility.Collapsed;
            }));
        }

        /// <summary>
        /// Local-server mode needs the bundled JDK file two folders above the app; without it a
        /// warning shows and the panel falls back to remote mode. With it, txt_ip is filled from
        /// the selected local IP and locked.
        /// </summary>
        private void rb_server_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            if (!FileUtil.FileIsExist(DirectoryUtil.GetAppParentPath(2) + "\\Server\\Apis\\Java\\Jdk\\bin\\jli.dll"))
            {
                msgBox = new MsgBox(TryFindResource("str_Systemnote").ToString(), TryFindResource("str_Cannotbesetbeforeserverinstalled").ToString(), MsgBoxButton.OK);
                msgBox.Owner = this;
                msgBox.ShowInTaskbar = false;
                msgBox.ShowDialog();
                msgBox = null;
                SelectSiteClick();
                return;
            }
            if (Public.LocalIpV4HostIPList.Count > 0)
            {
                posIp = Public.LocalIpV4HostIPList[0];
            }
            else
            {
                posIp = NetworkUtil.GetPhysicsNetworkCardIP();
            }
            if (sitetxt_ip.SelectedValue != null)
            {
                txt_ip.Text = sitetxt_ip.SelectedValue.ToString();
            }
            this.txtServerIp.Visibility = Visibility.Hidden;

            rb_server.IsChecked = true;
            rb_site.IsChecked = false;
            this.lbl_type.Content = TryFindResource("str_ServerIP").ToString();
            this.txt_ip.IsEnabled = false;
            posType = 0;
        }
        /// <summary>
        /// Switches to remote mode and unlocks txt_ip when the radio button ends up checked. Each
        /// click adds another GotFocus subscription; each extra subscription only clears the box
        /// and sets the keypad again.
        /// </summary>
        private void rb_site_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            SelectSiteClick();
            if (rb_site.IsChecked == true)
            {
                txt_ip.IsEnabled = true;
                txt_ip.GotFocus += txt_ip_GotFocus;
            }
        }

        /// <summary>
        /// Shared by the remote radio button and by the fallback when local-server mode is not
        /// allowed; it sets posType to 1 and moves focus to the server box.
        /// </summary>
        private void SelectSiteClick()
        {
            this.txtServerIp.Visibility = Visibility.Visible;
            rb_site.IsChecked = true;
            rb_server.IsChecked = false;
            this.lbl_type.Content = TryFindResource("str_ServerIP").ToString();
            txt_ip.BorderThickness = new Thickness(0, 0, 0, 1);
            posType = 1;
            txt_ip.Focus();
        }

        /// <summary>
        /// Builds the stored text as posType, a fixed separator and the address: posType 1 and
        /// address A give "1", the separator, then A. The text passes through Base64Util.Encrypt
        /// and then EncodeHelper.DesEncrypt with a constant key, and is written to ServerIp.dat
        /// (IpType 0) or SiteIp.dat (IpType 1) in the app folder. Readers must undo the two steps
        /// in reverse order.
        /// </summary>
        private void WriteIpFile(string serverIp, int posType, int IpType)
        {
            var tag = "!PelvaVia@#$!";
            string key = posType + tag + serverIp;
            string iplocalPathFile = string.Empty;
            if (IpType == 0)
            {
                iplocalPathFile = AppDomain.CurrentDomain.BaseDirectory + "ServerIp.dat";
            }
            else
            {
                iplocalPathFile = AppDomain.CurrentDomain.BaseDirectory + "SiteIp.dat";
            }
            key = Base64Util.Encrypt(key);
            key = EncodeHelper.DesEncrypt(key, "CHANGEME");
            FileUtil.CreateAndWriteText(iplocalPathFile, key);
        }
        #endregion

        #region 测试服务器
        /// <summary>
        /// Test button: checks the local IP first and tests the server address only when that check
        /// passes.
        /// </summary>
        private void lbl_test_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            string SetIP = string.Empty;
            if (sitetxt_ip.SelectedValue == null)
            {
                SetIP = "";
            }
            else
            {
                SetIP = sitetxt_ip.SelectedValue.ToString();
            }
            if (this.TestIp(SetIP, 1))
            {
                SetIP = txt_ip.Text.ToString();
                this.TestIp(SetIP, 0);
            }
        }

        /// <summary>
        /// Validation matches BtnOKClick, but nothing is saved. Only the server address (IpType 0)
        /// is actually tested, after hiding the keypad and copying the box text into serverIP.
        /// </summary>
        private bool TestIp(string ip, int IpType)
        {
            if (ip == "" || ip == null)
            {
                SettleAccounts.UserControls.Toast.makeText(bdMain, TryFindResource("str_PleaseenteranIPaddress").ToString()).show();
                if (IpType == 0)
                {
                    txt_ip.Focus();
                }
                else
                {
                    sitetxt_ip.Focus();
                }
                return false;
            }
            if (NetworkUtil.GetValidIP(ip) == "-1")
            {
                SettleAccounts.UserControls.Toast.makeText(bdMain, TryFindResource("str_PleaseenterthecorrectIPaddress").ToString()).show();
                if (IpType == 0)
                {
                    txt_ip.Focus();
                }
                else
                {
                    sitetxt_ip.Focus();
                }
                return false;
            }
            if (IpType == 0)
            {
                this.calt_ip.Visibility = Visibility.Collapsed;
                serverIP = txt_ip.Text.ToString();
                ApiTestNet(serverIP);
            }
            return true;
        }

        /// <summary>
        /// Public.ServerIP is set to the tested address before the test and keeps it whether the
        /// test succeeds or fails.
        /// </summary>
        private void ApiTestNet(string ip)
        {
            Public.ServerIP = ip;
            if (BasicsStaticInformationClass.ApiTestNet().code == "0")
            {
                SettleAccounts.UserControls.Toast.makeText(bdMain, TryFindResource("str_Connectionsucceeded").ToString()).show();
            }
            else
            {
                SettleAccounts.UserControls.Toast.makeText(bdMain, TryFindResource("str_ConnectionfailedPleasechecktheserversettings").ToString()).show();
            }
        }
        #endregion

        #region 退出系统
        /// <summary>
        /// Shows the pressed exit icon, closes the service window and ends the process with code 0.
        /// </summary>
        private void img_out_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            string Uri = "pack://application:,,,/PelvaVia.Catering.Images;component/Public/out2-on.png";
            img_out.Source = new BitmapImage(new Uri(Uri));
            Global.ServiceWindow.Close();
            Environment.Exit(0);
            Application.Current.Shutdown();
        }
        #endregion
        #region 点击软键盘事件
        /// <summary>
        /// Edits txt_ip at the caret. A digit or point replaces any selection: "19" with the caret
        /// at 2, plus "2", gives "192" with the caret at 3. Delete removes the selection or the
        /// character before the caret, so "192" with the caret at 3 becomes "19"; at position 0
        /// with nothing selected it does nothing. Every key, Delete included, must carry non-empty
        /// Num text or it is ignored.
        /// </summary>
        private void calt_ip_NumClick(object sender, PelvaVia.Catering.WpfControls.CalculatorArgs e)
        {
            int position;
            string num = e.Num;
            if (String.IsNullOrEmpty(num))
            {
                return;
            }
            if (e.KeyType == WpfControls.CalculatorKeyType.Num ||
                e.KeyType == WpfControls.CalculatorKeyType.Point)
            {
                position = txt_ip.SelectionStart;
                txt_ip.Text = txt_ip.Text.Substring(0, position) + num + txt_ip.Text.Substring(position + txt_ip.SelectedText.Length);
                position = position + num.Length;
                txt_ip.Focus();
                txt_ip.Select(position, 0);
            }
            else if (e.KeyType == WpfControls.CalculatorKeyType.Delete)
            {
                position = txt_ip.SelectionStart;
                int start = txt_ip.SelectedText.Length > 0 ? position : position - 1;
                if (position != 0 || txt_ip.SelectedText.Length > 0)
                {
                    txt_ip.Text = txt_ip.Text.Substring(0, start) + txt_ip.Text.Substring(position + txt_ip.SelectedText.Length);
                    txt_ip.Focus();
                    txt_ip.Select(start, 0);
                }
            }
            else if (e.KeyType == WpfControls.CalculatorKeyType.DeleteAll)//清除所有
            {
                txt_ip.Clear();
            }            
        }

        /// <summary>
        /// Hides the IP keypad; the box keeps its text.
        /// </summary>
        private void calt_ip_SubmitClick(object sender, EventArgs e)
        {
            this.calt_ip.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Closing behaves like submitting: the keypad hides and the text stays.
        /// </summary>
        private void calt_ip_CloseClick(object sender, EventArgs e)
        {
            this.calt_ip.Visibility = Visibility.Collapsed;
        }
        #endregion

        #region 聚焦项目
        #region IP地址框
        /// <summary>
        /// Clears the IP box on every focus, so entering it again drops the previous address; the
        /// keypad shows only in touch mode.
        /// </summary>
        private void txt_ip_GotFocus(object sender, RoutedEventArgs e)
        {
            if (Public.isFullKeyboard)
            {
                this.calt_ip.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.calt_ip.Visibility = Visibility.Visible;
            }
            txt_ip.Clear();
        }

        #endregion

        #region 员工编号
        /// <summary>
        /// Same caret editing as the IP keypad, for the employee number box, but the caret always
        /// advances by 2 for "00" and by 1 for any other key.
        /// </summary>
        private void key_loginNo_NumClick(object sender, PelvaVia.Catering.WpfControls.CalculatorArgs e)
        {
            int position;
            string num = e.Num;
            if (String.IsNullOrEmpty(num))
            {
                return;
            }
            if (e.KeyType == WpfControls.CalculatorKeyType.Num ||
                e.KeyType == WpfControls.CalculatorKeyType.Point)
            {
                position = txt_no.SelectionStart;
                txt_no.Text = txt_no.Text.Substring(0, position) + num + txt_no.Text.Substring(position + txt_no.SelectedText.Length);
                if (num.Equals("00"))
                {
                    position = position + 2;
                }
                else
                {
                    position = position + 1;
                }

                txt_no.Focus();
                txt_no.Select(position, 0);
            }
            else if (e.KeyType == WpfControls.CalculatorKeyType.Delete)
            {
                position = txt_no.SelectionStart;
                int start = txt_no.SelectedText.Length > 0 ? position : position - 1;
                if (position != 0 || txt_no.SelectedText.Length > 0)
                {
                    txt_no.Text = txt_no.Text.Substring(0, start) + txt_no.Text.Substring(position + txt_no.SelectedText.Length);
                    txt_no.Focus();
                    txt_no.Select(start, 0);
                }
            }
            else if (e.KeyType == WpfControls.CalculatorKeyType.DeleteAll)//清除所有
            {
                txt_no.Text = "";
            }
        }

        /// <summary>
        /// Hides the number pad and moves to the password box, whose focus handler shows its own
        /// pad.
        /// </summary>
        private void key_loginNo_SubmitClick(object sender, EventArgs e)
        {
            this.key_loginNo.Visibility = Visibility.Hidden;
            this.pb_pwd.Focus();
        }

        /// <summary>
        /// In touch mode the number pad replaces the password pad; in full-keyboard mode neither
        /// shows.
        /// </summary>
        private void Txt_no_GotFocus(object sender, RoutedEventArgs e)
        {
            if (!Public.isFullKeyboard)
            {
                CalPwd.Visibility = Visibility.Hidden;
                key_loginNo.Visibility = Visibility.Visible;
            }
            else
            {
                key_loginNo.Visibility = Visibility.Hidden;
            }
        }

        private void txt_no_LostFocus(object sender, RoutedEventArgs e)
        {
            key_loginNo.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Same behaviour as img_mini_MouseLeftButtonDown.
        /// </summary>
        private void img_mini_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            this.WindowState = WindowState.Minimized;
        }
        #endregion
        #endregion

        #region 记录日志
        /// <summary>
        /// The log category is the localized "str_Login" text, so it changes with the UI language.
        /// </summary>
        private void WriteLog(string content)
        {
            PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api.WriteLog(TryFindResource("str_Login").ToString(), content);
        }
        #endregion

        #region
        /// <summary>
        /// The password pad shows only in touch mode.
        /// </summary>
        private void pb_pwd_GotFocus(object sender, RoutedEventArgs e)
        {
            if (Public.isFullKeyboard)
            {
                CalPwd.Visibility = Visibility.Hidden;
            }
            else
            {
                CalPwd.Visibility = Visibility.Visible;
            }
        }
        #endregion

        /// <summary>
        /// Enter moves focus to the next element in tab order; the event is marked handled only
        /// when nothing has keyboard focus.
        /// </summary>
        private void LoginWin_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                TraversalRequest tRequest = new TraversalRequest(FocusNavigationDirection.Next);
                UIElement keyboardFocus = Keyboard.FocusedElement as UIElement;
                if (keyboardFocus != null)
                {
                    keyboardFocus.MoveFocus(tRequest);
                }
                else if (e != null)
                {
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// 全角半角转换
        /// </summary>
        /// <param name="input">任意字符串</param>
        /// <returns>半角字符串</returns>
        public string ToSBC(string input)
        {
            //全角转半角：
            char[] c = input.ToCharArray();
            // Converts full-width characters to half-width. U+3000 (12288) becomes a space, and
            // 65281 to 65374 shift down by 65248, so the full-width semicolon 65307 becomes ';'
            // (59). All other characters pass through unchanged.
            for (int i = 0; i < c.Length; i++)
            {
                if (c[i] == 12288)
                {
                    c[i] = (char)32;
                    continue;
                }
                if (c[i] > 65280 && c[i] < 65375)
                {
                    c[i] = (char)(c[i] - 65248);
                }
            }
            return new string(c);
        }

        /// <summary>
        /// Detects card data typed into the employee box once it holds more than three characters.
        /// A ';' in either width shrinks the font to 0.1 to hide the text. A ';' together with a
        /// '?' sets usetype to "1" and empties the box; without both, usetype goes back to "0".
        /// </summary>
        private void txt_no_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txt_no.Text.Length > 3)
            {
                if (ToSBC(txt_no.Text).Contains(";") == true)
                {
                    txt_no.FontSize = 0.1;
                }
                if (ToSBC(txt_no.Text.ToString()).Contains("?") == true && ToSBC(txt_no.Text.ToString()).Contains(";") == true)
                {
                    usetype = "1";
                    txt_no.Text = ToSBC(txt_no.Text.ToString());
                    // Clearing fires TextChanged again with empty text, which has three characters
                    // or fewer and so changes nothing.
                    txt_no.Clear();
                }
                else
                {
                    usetype = "0";
                }
            }
        }

        /// <summary>
        /// Clears every command binding on the window, then binds F1 to the help command; errors
        /// are logged.
        /// </summary>
        private void InitQuickKey()
        {
            try
            {
                this.CommandBindings.Clear();
                #region 帮助
                menuItemHelp = new MenuItem();
                menuItemHelp.Header = TryFindResource("str_Checktheinstructions").ToString();
                menuItemHelp.Name = "Checktheinstructions";
                PelvaViaAppCommands cbHelp = new PelvaViaAppCommands(Key.F1, ModifierKeys.None, menuItemHelp.Header.ToString());
                menuItemHelp.Command = cbHelp.MyCommand;
                System.Windows.Input.CommandBinding BindHelp = new System.Windows.Input.CommandBinding();
                BindHelp.Command = cbHelp.MyCommand;
                BindHelp.Executed += CbHelp_Executed;
                this.CommandBindings.Add(BindHelp);
                #endregion
            }
            catch (Exception ex)
            {
                WriteLog("InitQuickKey出错" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// F1 opens the help documentation through PublicTool.OpenDirection.
        /// </summary>
        private void CbHelp_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            QuickOpenHelp();
        }

        /// <summary>
        /// 打开帮助文档
        /// </summary>
        private void QuickOpenHelp()
        {
            PublicTool.OpenDirection();
        }

        /// <summary>
        /// Enter in the server box saves as if OK were pressed, with null arguments.
        /// </summary>
        private void txt_ip_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                BtnOK_Click(null, null);
            }
        }

        /// <summary>
        /// Reads each setting from app.config. A missing key is added with its default to a
        /// writable config object, and isAdd triggers one Save and refresh at the end. Some values
        /// go to Public inside the chain, the rest at the end. bool.Parse and Convert.ToBoolean
        /// accept only "true" or "false" in any case; other text throws, the catch logs it, and the
        /// settings after it are neither read nor saved.
        /// </summary>
        private void GetModeSetting()//读取默认配置
        {
            try
            {
                bool isAdd = false;
                var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                //Config/FK.dat
                var FKpath = System.AppDomain.CurrentDomain.BaseDirectory + "Config/FK.dat";
                string isFullKeyboard = "false";
                string fupingOpened = "false";
                string WXReminding = "false";
                string AutoCheckOutReminding = "false";
                //外卖语音提示开关默认开=true
                string TakeOutFoodVoice = "true";
                string KCCheckOutPaymentMsgBool = "false";
                string KCShowTheSameItemInTheSameLineWhenOrderingBool = "false";
                string PrintTaskAbnormalVoiceReminderBool = "true";
                string OrderNoOnOffBool = "true";
                string LoginbyDefault = "0";
                string GetSelectLocs = "";
                string KCDishesTypeRows = "1";
                string KCDishesTypeColumns = "5";
                string KCDishesTypeButtonHeight = "55";
                string KCDishesPanelRows = "4";
                string KCDishesPanelColumns = "5";
                string KCNotePanelRows = "1";
                string KCNotePanelColumns = "5";
                string KCNotePanelButtonHeight = "55";
                string KCInOrOut = "1";
                // FK.dat is a one-shot switch: "1" or "0" sets the keyboard mode, then the file is
                // deleted. Its value survives only when app.config lacks fullKeyboard, where it
                // becomes the saved default; otherwise the config value below replaces it.
                if (File.Exists(FKpath))
                {
                    var fkg = File.ReadAllText(FKpath);
                    if (fkg == "1")
                    {
                        Public.isFullKeyboard = true;
                        isFullKeyboard = "true";
                    }
                    else if (fkg == "0")
                    {
                        Public.isFullKeyboard = false;
                        isFullKeyboard = "false";
                    }
                    File.Delete(FKpath);
                }
                #region
                // Only makes sure the key exists, with an empty value; nothing is read from it
                // here.
                if (ConfigurationManager.AppSettings["overtimeset"] == null)
                {
                    isAdd = true;
                    config.AppSettings.Settings.Add("overtimeset", "");
                }
                if (ConfigurationManager.AppSettings["fullKeyboard"] != null)
                {
                    isFullKeyboard = ConfigurationManager.AppSettings["fullKeyboard"].ToString();
                }
                else
                {
                    isAdd = true;
                    config.AppSettings.Settings.Add("fullKeyboard", isFullKeyboard);
                }

                if (ConfigurationManager.AppSettings["fupingOpened"] != null)
                {
                    fupingOpened = ConfigurationManager.AppSettings["fupingOpened"].ToString();
                }
                else
                {
                    isAdd = true;
                    config.AppSettings.Settings.Add("fupingOpened", fupingOpened);
                }

                if (ConfigurationManager.AppSettings["WXReminding"] != null)
                {
                    WXReminding = ConfigurationManager.AppSettings["WXReminding"].ToString();
                }
                else
                {
                    isAdd = true;
                    config.AppSettings.Settings.Add("WXReminding", WXReminding);
                }

                if (ConfigurationManager.AppSettings["AutoCheckOutReminding"] != null)
                {
                    AutoCheckOutReminding = ConfigurationManager.AppSettings["AutoCheckOutReminding"].ToString();
                }
                else
                {
                    isAdd = true;
                    config.AppSettings.Settings.Add("AutoCheckOutReminding", AutoCheckOutReminding);
                }

                if (ConfigurationManager.AppSettings["getSelectLoc"] != null)
                {
                    GetSelectLocs = ConfigurationManager.AppSettings["getSelectLoc"].ToString();
                }
                else
                {
                    isAdd = true;
                    config.AppSettings.Settings.Add("getSelectLoc", GetSelectLocs);
                }

                if (ConfigurationManager.AppSettings["TakeOutFoodVoice"] != null)
                {
                    TakeOutFoodVoice = ConfigurationManager.AppSettings["TakeOutFoodVoice"].ToString();
                }
                else
                {
                    isAdd = true;
                    config.AppSettings.Settings.Add("TakeOutFoodVoice", TakeOutFoodVoice);
                }

                if (ConfigurationManager.AppSettings["LoginbyDefault"] != null)
                {
                    LoginbyDefault = ConfigurationManager.AppSettings["LoginbyDefault"].ToString();
                }
                else
                {
                    // When missing, the default depends on OgnMudule: containing "1" writes "0",
                    // otherwise containing "2" writes "1". With neither, nothing is added but
                    // isAdd is still set, and the local value stays "0".
                    if (Public.OgnMudule.Contains("1"))//门店
                    {
                        config.AppSettings.Settings.Add("LoginbyDefault", "0");//默认值0代表门店
                    }
                    else if (Public.OgnMudule.Contains("2"))//收银
                    {
                        config.AppSettings.Settings.Add("LoginbyDefault", "1");//默认值1代表收银
                    }
                    isAdd = true;
                }

                if (ConfigurationManager.AppSettings["KCDishesTypeRows"] != null)
                {
                    KCDishesTypeRows = ConfigurationManager.AppSettings["KCDishesTypeRows"].ToString();
                }
                else
                {
                    isAdd = true;
                    config.AppSettings.Settings.Add("KCDishesTypeRows", KCDishesTypeRows);
                }

                if (ConfigurationManager.AppSettings["KCDishesTypeColumns"] != null)
                {
                    KCDishesTypeColumns = ConfigurationManager.AppSettings["KCDishesTypeColumns"].ToString();
                }
                else
                {
                    isAdd = true;
                    config.AppSettings.Settings.Add("KCDishesTypeColumns", KCDishesTypeColumns);
                }

                if (ConfigurationManager.AppSettings["KCDishesTypeButtonHeight"] != null)
                {
                    KCDishesTypeButtonHeight = ConfigurationManager.AppSettings["KCDishesTypeButtonHeight"].ToString();
                }
                else
                {
                    isAdd = true;
                    config.AppSettings.Settings.Add("KCDishesTypeButtonHeight", KCDishesTypeButtonHeight);
                }

                if (ConfigurationManager.AppSettings["KCDishesPanelRows"] != null)
                {
                    KCDishesPanelRows = ConfigurationManager.AppSettings["KCDishesPanelRows"].ToString();
                }
                else
                {
                    isAdd = true;
                    config.AppSettings.Settings.Add("KCDishesPanelRows", KCDishesPanelRows);
                }

                if (ConfigurationManager.AppSettings["KCDishesPanelColumns"] != null)
                {
                    KCDishesPanelColumns = ConfigurationManager.AppSettings["KCDishesPanelColumns"].ToString();
                }
                else
                {
                    isAdd = true;
                    config.AppSettings.Settings.Add("KCDishesPanelColumns", KCDishesPanelColumns);
                }

                if (ConfigurationManager.AppSettings["KCNotePanelRows"] != null)
                {
                    KCNotePanelRows = ConfigurationManager.AppSettings["KCNotePanelRows"].ToString();
                }
                else
                {
                    isAdd = true;
                    config.AppSettings.Settings.Add("KCNotePanelRows", KCNotePanelRows);
                }

                if (ConfigurationManager.AppSettings["KCNotePanelColumns"] != null)
                {
                    KCNotePanelColumns = ConfigurationManager.AppSettings["KCNotePanelColumns"].ToString();
                }
                else
                {
                    isAdd = true;
                    config.AppSettings.Settings.Add("KCNotePanelColumns", KCNotePanelColumns);
                }

                if (ConfigurationManager.AppSettings["KCNotePanelButtonHeight"] != null)
                {
                    KCNotePanelButtonHeight = ConfigurationManager.AppSettings["KCNotePanelButtonHeight"].ToString();
                }
                else
                {
                    isAdd = true;
                    config.AppSettings.Settings.Add("KCNotePanelButtonHeight", KCNotePanelButtonHeight);
                }
                #region 餐厅结账扩展项

                //餐厅结账小键盘收款二次确认 bool类型 已修改为配置文件 若二次确认为TRUE 则先弹出支付方式确认窗口 然后 对单据进行计算 判断
                if (ConfigurationManager.AppSettings["KCCheckOutPaymentMsgBool"] != null)
                {
                    KCCheckOutPaymentMsgBool = ConfigurationManager.AppSettings["KCCheckOutPaymentMsgBool"].ToString();
                }
                else
                {
                    isAdd = true;
                    config.AppSettings.Settings.Add("KCCheckOutPaymentMsgBool", KCCheckOutPaymentMsgBool);
                }

                //餐厅开单添加菜品显示相同菜品时是否在同一行 bool类型 已修改为配置文件
                if (ConfigurationManager.AppSettings["KCShowTheSameItemInTheSameLineWhenOrderingBool"] != null)
                {
                    KCShowTheSameItemInTheSameLineWhenOrderingBool = ConfigurationManager.AppSettings["KCShowTheSameItemInTheSameLineWhenOrderingBool"].ToString();
                }
                else
                {
                    isAdd = true;
                    config.AppSettings.Settings.Add("KCShowTheSameItemInTheSameLineWhenOrderingBool", KCShowTheSameItemInTheSameLineWhenOrderingBool);
                }

                //打印任务异常时语音提醒 bool类型 已修改为配置文件 true 语音提醒  false 不语音提醒
                if (ConfigurationManager.AppSettings["PrintTaskAbnormalVoiceReminderBool"] != null)
                {
                    PrintTaskAbnormalVoiceReminderBool = ConfigurationManager.AppSettings["PrintTaskAbnormalVoiceReminderBool"].ToString();
                }
                else
                {
                    isAdd = true;
                    config.AppSettings.Settings.Add("PrintTaskAbnormalVoiceReminderBool", PrintTaskAbnormalVoiceReminderBool);
                }

                //订单号是否展示 bool类型 已修改为配置文件
                if (ConfigurationManager.AppSettings["OrderNoOnOffBool"] != null)
                {
                    OrderNoOnOffBool = ConfigurationManager.AppSettings["OrderNoOnOffBool"].ToString();
                }
                else
                {
                    isAdd = true;
                    config.AppSettings.Settings.Add("OrderNoOnOffBool", OrderNoOnOffBool);
                }

                //开启估清页签 若开启 则单据界面估菜按钮存在 默认开启
                if (ConfigurationManager.AppSettings["GuQingOnOffBool"] != null)
                {
                    // Stored in Public right away; a missing key defaults to true, unlike most
                    // switches here.
                    Public.GuQingOnOffBool = bool.Parse(ConfigurationManager.AppSettings["GuQingOnOffBool"].ToString());
                }
                else
                {
                    isAdd = true;
                    Public.GuQingOnOffBool = true;
                    config.AppSettings.Settings.Add("GuQingOnOffBool", "true");
                }

                //开启支付上菜 若开启 则餐厅端点菜可选择支付完成后再进行上菜 订单进入已支付状态 有取菜提醒按钮 取菜完成后订单变成已完成状态 默认不开启 先付款再制作功能
                if (ConfigurationManager.AppSettings["PaymentOrderOnOffBool"] != null)
                {
                    Public.PaymentOrderOnOffBool = bool.Parse(ConfigurationManager.AppSettings["PaymentOrderOnOffBool"].ToString());
                }
                else
                {
                    isAdd = true;
                    Public.PaymentOrderOnOffBool = false;
                    config.AppSettings.Settings.Add("PaymentOrderOnOffBool", "false");
                }
                //开启菜品角标显示菜品图片 若开启 则点菜页面 菜品右上角会出现角标 显示菜品的缩略图 默认不开启
                if (ConfigurationManager.AppSettings["CornerMarkOnOffBool"] != null)
                {
                    Public.CornerMarkOnOffBool = bool.Parse(ConfigurationManager.AppSettings["CornerMarkOnOffBool"].ToString());
                }
                else
                {
                    isAdd = true;
                    Public.CornerMarkOnOffBool = false;
                    config.AppSettings.Settings.Add("CornerMarkOnOffBool", "false");
                }

                if (ConfigurationManager.AppSettings["KCInOrOut"] != null)
                {
                    KCInOrOut = ConfigurationManager.AppSettings["KCInOrOut"].ToString();
                }
                else
                {
                    isAdd = true;
                    config.AppSettings.Settings.Add("KCInOrOut", KCInOrOut);
                }

                #endregion

                #region 禁用实时触摸、桌台换色、桌卡提醒、小票上打打印单据备注

                //禁用实时触摸  已修改为配置文件
                if (ConfigurationManager.AppSettings["MultiTouchBool"] != null)
                {
                    Public.MultiTouch = bool.Parse(ConfigurationManager.AppSettings["MultiTouchBool"].ToString());
                }
                else
                {
                    WriteLog("登录添加默认-禁用实时触摸:开");
                    isAdd = true;
                    Public.MultiTouch = true;
                    config.AppSettings.Settings.Add("MultiTouchBool", "true");
                }

                //设置桌台状态显示       已修改为配置文件
                if (ConfigurationManager.AppSettings["IsViewAllDishesCategory"] != null)
                {
                    Public.IsViewAllDishesCategory = bool.Parse(ConfigurationManager.AppSettings["IsViewAllDishesCategory"].ToString());
                }
                else
                {
                    isAdd = true;
                    Public.IsViewAllDishesCategory = false;
                    config.AppSettings.Settings.Add("IsViewAllDishesCategory", "false");
                }
                if (ConfigurationManager.AppSettings["PriceChangingDishes"] != null)
                {
                    Public.PriceChangingDishes = bool.Parse(ConfigurationManager.AppSettings["PriceChangingDishes"].ToString());
                }
                else
                {
                    isAdd = true;
                    Public.PriceChangingDishes = false;
                    config.AppSettings.Settings.Add("PriceChangingDishes", "false");
                }

                //手机支付语音提示       已修改为配置文件 默认不启用
                if (ConfigurationManager.AppSettings["MobilePaymentVoiceReminderIsOpen"] != null)
                {
                    Public.MobilePaymentVoiceReminderIsOpen = bool.Parse(ConfigurationManager.AppSettings["MobilePaymentVoiceReminderIsOpen"].ToString());
                }
                else
                {
                    isAdd = true;
                    Public.MobilePaymentVoiceReminderIsOpen = false;
                    config.AppSettings.Settings.Add("MobilePaymentVoiceReminderIsOpen", "false");
                }

                //手机支付语音提示的语音类型  已修改为配置文件 默认0 三-消费者已完成付款 四-因操作时间过长，该支付订单已失效 五-尊敬的会员，您的账户动了

                if (ConfigurationManager.AppSettings["MobilePaymentVoiceReminderVoiceType"] != null)
                {
                    // int.Parse: a non-numeric value throws and ends the chain like the boolean
                    // cases.
                    Public.MobilePaymentVoiceReminderVoiceType = int.Parse(ConfigurationManager.AppSettings["MobilePaymentVoiceReminderVoiceType"].ToString());
                }
                else
                {
                    isAdd = true;
                    Public.MobilePaymentVoiceReminderVoiceType = 0;
                    config.AppSettings.Settings.Add("MobilePaymentVoiceReminderVoiceType", "0");
                }

                //桌卡贴是否提醒       已修改为配置文件
                if (ConfigurationManager.AppSettings["TableCardNumberRemind"] != null)
                {
                    Public.TableCardNumberRemind = bool.Parse(ConfigurationManager.AppSettings["TableCardNumberRemind"].ToString());
                }
                else
                {
                    isAdd = true;
                    Public.TableCardNumberRemind = false;
                    config.AppSettings.Settings.Add("TableCardNumberRemind", "false");
                }

                //是否根据桌台状态显示不同颜色背景       已修改为配置文件
                if (ConfigurationManager.AppSettings["KcLastStatus"] != null)
                {
                    Public.KcLastStatus = bool.Parse(ConfigurationManager.AppSettings["KcLastStatus"].ToString());
                }
                else
                {
                    isAdd = true;
                    Public.KcLastStatus = false;
                    config.AppSettings.Settings.Add("KcLastStatus", "false");
                }

                //小票上打印单据备注       已修改为配置文件
                if (ConfigurationManager.AppSettings["PrintdishnotesonbillBool"] != null)
                {
                    Public.PrintdishnotesonbillOnOffBool = bool.Parse(ConfigurationManager.AppSettings["PrintdishnotesonbillBool"].ToString());
                }
                else
                {
                    isAdd = true;
                    Public.PrintdishnotesonbillOnOffBool = false;
                    config.AppSettings.Settings.Add("PrintdishnotesonbillBool", "false");
                }

                // Save writes the added keys to the executable's config file, and RefreshSection
                // makes later ConfigurationManager.AppSettings reads see them.
                if (isAdd)
                {
                    config.Save();
                    ConfigurationManager.RefreshSection("appSettings");
                }
                #endregion
                //支付方式 顺序
                if (ConfigurationManager.AppSettings["PaymentTypeOrder"] == null || ConfigurationManager.AppSettings["PaymentTypeOrder"].ToString().Trim() == "")
                {
                    // A blank or missing payment order is replaced through Global.SetConfigValue
                    // with a fixed list of payment type ids.
                    Global.SetConfigValue("PaymentTypeOrder", "1,2,3,4,7,12,8,9,6,13,10");
                }
                // The collected strings are converted last. This happens after the save, so a bad
                // value here does not undo the keys already added.
                Public.isFullKeyboard = System.Convert.ToBoolean(isFullKeyboard);
                getfromWindowFlagClass.FuPingOpenFlag = System.Convert.ToBoolean(fupingOpened);
                Public.isWXReminding = System.Convert.ToBoolean(WXReminding);
                Public.isAutoCOReminding = System.Convert.ToBoolean(AutoCheckOutReminding);
                Public.isTakeOutFoodVoice = System.Convert.ToBoolean(TakeOutFoodVoice);
                Public.GetSelectLocs = GetSelectLocs;
                Public.strLoginbyDefault = LoginbyDefault;
                Public.KCDoubleCheckOutPaymentMsgBool = System.Convert.ToBoolean(KCCheckOutPaymentMsgBool);
                Public.KCShowTheSameItemInTheSameLineWhenOrderingBool = System.Convert.ToBoolean(KCShowTheSameItemInTheSameLineWhenOrderingBool);
                Public.PrintTaskAbnormalVoiceReminderBool = System.Convert.ToBoolean(PrintTaskAbnormalVoiceReminderBool);
                Public.OrderNoOnOffBool = System.Convert.ToBoolean(OrderNoOnOffBool);
                #endregion

            }
            catch (Exception ex)
            {
                WriteLog("GetModeSetting：出错" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Toggles between touch and full-keyboard mode, swaps the icon and saves fullKeyboard to
        /// app.config at once. The key must already exist; GetModeSetting adds it.
        /// </summary>
        private void img_fullkey_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            if (!Public.isFullKeyboard)
            {
                Uri Uri1 = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/keyboard2.png");
                img_fullkey.Source = new BitmapImage(Uri1);
                config.AppSettings.Settings["fullKeyboard"].Value = "true";
                Public.isFullKeyboard = true;
            }
            else
            {
                Uri Uri1 = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/touch2.png");
                img_fullkey.Source = new BitmapImage(Uri1);
                config.AppSettings.Settings["fullKeyboard"].Value = "false";
                Public.isFullKeyboard = false;
            }
            config.Save();
            ConfigurationManager.RefreshSection("appSettings");
        }

        #region 错误密码和输入员工编号
        /// <summary>
        /// Types digits into the password box through synthesized key presses, only while it has
        /// focus. Single digits send a key-down only (flag 0), "00" sends two down/up pairs (flag 2
        /// is key up), and Delete sends Backspace. DeleteAll empties the password even without
        /// focus. An empty Num skips all of this.
        /// </summary>
        private void CalPwd_NumClick(object sender, PelvaVia.Catering.WpfControls.CalculatorArgs e)
        {
            if (String.IsNullOrEmpty(e.Num)) return;
            switch (e.KeyType)
            {
                case WpfControls.CalculatorKeyType.Point:
                case WpfControls.CalculatorKeyType.Num:
                    if (pb_pwd.IsFocused)
                    {
                        switch (e.Num)
                        {
                            case "1":
                                keybd_event(System.Windows.Forms.Keys.D1, 0, 0, 0);
                                break;
                            case "2":
                                keybd_event(System.Windows.Forms.Keys.D2, 0, 0, 0);
                                break;
                            case "3":
                                keybd_event(System.Windows.Forms.Keys.D3, 0, 0, 0);
                                break;
                            case "4":
                                keybd_event(System.Windows.Forms.Keys.D4, 0, 0, 0);
                                break;
                            case "5":
                                keybd_event(System.Windows.Forms.Keys.D5, 0, 0, 0);
                                break;
                            case "6":
                                keybd_event(System.Windows.Forms.Keys.D6, 0, 0, 0);
                                break;
                            case "7":
                                keybd_event(System.Windows.Forms.Keys.D7, 0, 0, 0);
                                break;
                            case "8":
                                keybd_event(System.Windows.Forms.Keys.D8, 0, 0, 0);
                                break;
                            case "9":
                                keybd_event(System.Windows.Forms.Keys.D9, 0, 0, 0);
                                break;
                            case "0":
                                keybd_event(System.Windows.Forms.Keys.D0, 0, 0, 0);
                                break;
                            case "00":
                                keybd_event(System.Windows.Forms.Keys.D0, 0, 0, 0);
                                keybd_event(System.Windows.Forms.Keys.D0, 0, 2, 0);
                                keybd_event(System.Windows.Forms.Keys.D0, 0, 0, 0);
                                keybd_event(System.Windows.Forms.Keys.D0, 0, 2, 0);
                                break;
                        }
                    }
                    break;
                case WpfControls.CalculatorKeyType.Delete:
                    if (pb_pwd.IsFocused)
                    {
                        keybd_event(System.Windows.Forms.Keys.Back, 0, 0, 0);
                    }
                    break;
                case WpfControls.CalculatorKeyType.DeleteAll:
                    pb_pwd.Password = "";
                    break;
            }
        }
        #endregion

        #region 错误密码钱的软键盘确认按钮和输入员工编号
        /// <summary>
        /// Moves focus to a helper element so the password box loses focus, then hides the password
        /// pad.
        /// </summary>
        private void CalPwd_SubmitClick(object sender, EventArgs e)
        {
            txt_focus.Focus();
            CalPwd.Visibility = Visibility.Hidden;
        }

        private void txtFocus_GotFocus(object sender, RoutedEventArgs e)
        {
            if (key_loginNo.Visibility == Visibility.Visible)
            {
                key_loginNo.Visibility = Visibility.Visible;
            }
            if (CalPwd.Visibility == Visibility.Visible)
            {
                CalPwd.Visibility = Visibility.Visible;
            }
        }
        #endregion

        #region 删除日志
        /// <summary>
        /// Prunes the log folder, laid out as log\yyyyMM\dd. Month folders with no subfolders are
        /// deleted, and day folders more than 60 days before today are deleted with their contents;
        /// a 60-day-old folder stays and a 61-day-old one goes. A folder name that does not parse
        /// as a date throws, and the catch ends the whole pass.
        /// </summary>
        public void DeleteLog()
        {
            try
            {
                DirectoryInfo dirInfo = new DirectoryInfo(System.AppDomain.CurrentDomain.BaseDirectory + "log");
                if (dirInfo.Exists)
                {
                    DateTime timeNow = DateTime.Now.Date;
                    foreach (DirectoryInfo dirChild in dirInfo.GetDirectories())
                    {

                        //年月文件夹  201911,为空则直接删除
                        if (dirChild.GetDirectories().Count() <= 0)
                        {
                            dirChild.Delete(true);
                        }
                        else
                        {
                            foreach (DirectoryInfo dirChildCLS in dirChild.GetDirectories())
                            {
                                //日(1-31)文件夹下文件
                                DateTime logDirData = Convert.ToDateTime(string.Format("{0}/{1}/{2}", dirChild.Name.Substring(0, 4), dirChild.Name.Substring(4, 2), dirChildCLS.Name));
                                if (timeNow.Subtract(logDirData).Days > 60)
                                {
                                    dirChildCLS.Delete(true);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog("删除日志出错" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        /// <summary>
        /// Closes the data-clearing overlay by hand; the polling thread started by ClearDataTips
        /// keeps running until the API reports clearing done.
        /// </summary>
        private void gdIsLockClse_MouseDown(object sender, RoutedEventArgs e)
        {

            if (e != null)
            {
                e.Handled = true;
            }
            this.gdClerDataWindows.Visibility = Visibility.Hidden;
            zhezhao.Visibility = Visibility.Collapsed;
            clerdata.StopAnimate();
            btn_login.IsEnabled = true;

        }

        #region PosMobilePayment登录后伪离线情况消除
        /// <summary>
        /// Starts the polling loop on a background thread, so it ends with the process.
        /// </summary>
        public void staticApiTestNet()
        {
            threaddd = new Thread(new ThreadStart(ThreadstaticApiTestNet));
            threaddd.IsBackground = true;
            threaddd.Start();
        }

        /// <summary>
        /// Polls the API every five seconds and stops only when the code is "0" and clear is 0; it
        /// then hides the overlay and enables login on the UI thread. Any other result keeps it
        /// looping.
        /// </summary>
        public void ThreadstaticApiTestNet()
        {
            OnLineModel onlineResult = new OnLineModel();
            while (true)
            {
                onlineResult = BasicsStaticInformationClass.ApiTestNet();
                if (onlineResult.code.Trim() == "0" && onlineResult.clear==0)
                {
                    this.Dispatcher.BeginInvoke(new Action(delegate
                    {
                        WriteLog("ThreadstaticApiTestNet2");
                        this.gdClerDataWindows.Visibility = Visibility.Hidden;
                        zhezhao.Visibility = Visibility.Collapsed;
                        clerdata.StopAnimate();
                        btn_login.IsEnabled = true;
                    }));
                    break;
                }
                System.Threading.Thread.Sleep(5000);
            }
        }
        #endregion

        #region 小程序版本信息
        /// <summary>
        /// Shows the version panel, starting with the local assembly version. It then fetches a
        /// remote update JSON and reads update.json from the parent folder. A remote JSON with
        /// neither "code" nor "msg" is taken as update info; otherwise the local file is used. POS,
        /// print and wireless versions come from the local file; the API version, package version
        /// and description come from the chosen one. An empty remote reply parses to no object, and
        /// the catch logs the failure.
        /// </summary>
        private void img_version_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                this.getVersion.Visibility = Visibility.Visible;
                zhezhao.Visibility = Visibility.Visible;
                setBanBenContent(Assembly.GetExecutingAssembly().GetName().Version.ToString());
                UpdateHelper.AppInfo _AppInfo;
                string returnjson = GetUpdateWebPostOut();//获取json
                string updateJson = "";
                if (FileUtil.FileIsExist(DirectoryUtil.GetAppParentPath(1) + "\\update.json"))
                {
                    updateJson = System.IO.File.ReadAllText(DirectoryUtil.GetAppParentPath(1) + "\\update.json", System.Text.Encoding.GetEncoding("UTF-8"));
                    code = "0";
                }
                else
                {
                    code = "1";
                }
                if ((code == "0" & (updateJson != null || updateJson != "")) && updateJson != TryFindResource("str_Upgradefilenotfound").ToString())
                {
                    UpdateHelper.AppUpdateInfo _appUpdateInfo = Classloc.DeserializeJsonToObject<UpdateHelper.AppUpdateInfo>(updateJson);
                    UpdateHelper.AppUpdateInfo _appUpdateInfo2;
                    Newtonsoft.Json.JsonSerializerSettings setting = new Newtonsoft.Json.JsonSerializerSettings();
                    setting.NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore;
                    Newtonsoft.Json.Linq.JObject jsonData = (Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(returnjson, setting);
                    if (jsonData.Property("code") == null && jsonData.Property("msg") == null)
                    {
                        _appUpdateInfo2 = new UpdateHelper.AppUpdateInfo();
                        _appUpdateInfo2 = Classloc.DeserializeJsonToObject<UpdateHelper.AppUpdateInfo>(returnjson);
                    }
                    else
                    {
                        _appUpdateInfo2 = new UpdateHelper.AppUpdateInfo();
                        _appUpdateInfo2 = _appUpdateInfo;
                    }
                    setBanBenContent(_appUpdateInfo2.UpdateZipVersion);
                    // The POS entry is matched by AppDisplayName equal to "pos" in any case.
                    _AppInfo = _appUpdateInfo.AppList.Where(o => o.AppDisplayName.ToLower() == "pos").FirstOrDefault();
                    if (_AppInfo != null)
                    {
                        lblPosContent.Content = TryFindResource("str_CashierPOSversion").ToString() + _AppInfo.AppVersion;
                    }
                    _AppInfo = _appUpdateInfo2.AppList.Where(o => o.AppDisplayName.ToLower() == "api").FirstOrDefault();
                    if (_AppInfo != null)
                    {
                        lblApiContent.Content = TryFindResource("str_StoreAPIversion").ToString() + _AppInfo.AppVersion;
                    }
                    // The print and wireless entries are matched against localized resource text,
                    // so they match only when the lower-cased AppDisplayName equals that text in
                    // the current language.
                    _AppInfo = _appUpdateInfo.AppList.Where(o => o.AppDisplayName.ToLower() == TryFindResource("str_Printservice").ToString()).FirstOrDefault();
                    if (_AppInfo != null)
                    {
                        lblPrinsContent.Content = TryFindResource("str_Printserviceversion").ToString() + _AppInfo.AppVersion;
                    }
                    _AppInfo = _appUpdateInfo.AppList.Where(o => o.AppDisplayName.ToLower() == TryFindResource("str_Wirelessservice").ToString()).FirstOrDefault();
                    if (_AppInfo != null)
                    {
                        lblTerminalContent.Content = TryFindResource("str_Wirelessserviceversion").ToString() + _AppInfo.AppVersion;
                    }
                    _AppInfo = null;
                    TBupdateDescription.Text = _appUpdateInfo2.UpdateDescription;
                    _appUpdateInfo = new UpdateHelper.AppUpdateInfo();
                    _appUpdateInfo2 = new UpdateHelper.AppUpdateInfo();
                }
            }
            catch (Exception ex)
            {
                WriteLog("img_version_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Picks the version caption. The alternate brand string with backgroundType 1 or 2 uses
        /// its own caption and logo, the same brand with other types swaps only the logo, and every
        /// other case uses the default caption.
        /// </summary>
        private void setBanBenContent(string UpdateZipVersion)
        {
            if (String.IsNullOrEmpty(Public.LogotypeStr))
            {
                BanBenContent.Content = TryFindResource("str_PelvaviaCashierVersionV").ToString() + UpdateZipVersion.ToString();
            }
            else
            {
                if (Public.LogotypeStr.ToLower() == "dalberex")
                {
                    if (Public.backgroundType == 1 || Public.backgroundType == 2)
                    {
                        ImgVersionlogo.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/Public/HongHuoTai/Logo.png", UriKind.Relative));
                        BanBenContent.Content = TryFindResource("str_HongHuoTaiCashierVersionV").ToString() + UpdateZipVersion.ToString();
                    }
                    else
                    {
                        ImgVersionlogo.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/Public/DalbeRex/Logo.png", UriKind.Relative));
                        BanBenContent.Content = TryFindResource("str_PelvaviaCashierVersionV").ToString() + UpdateZipVersion.ToString();
                    }
                }
                else
                {
                    BanBenContent.Content = TryFindResource("str_PelvaviaCashierVersionV").ToString() + UpdateZipVersion.ToString();
                }
            }
        }

        //关闭小程序版本信息
        private void BtnvVersionOK_Click(object sender, RoutedEventArgs e)
        {
            // Hides the version panel and its mask.
            if (e != null)
            {
                e.Handled = true;
            }
            this.getVersion.Visibility = Visibility.Collapsed;
            zhezhao.Visibility = Visibility.Collapsed;
        }
        #endregion

        /// <summary>
        /// Runs the "DayEndControl" plugin with this window as host; a missing plugin does nothing
        /// and errors are ignored.
        /// </summary>
        private void img_EndDay_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                IPlugger pluginInstance = Public.GetPluginByName("DayEndControl");
                if (pluginInstance != null)
                {
                    pluginInstance.Register(this);
                    pluginInstance.Execute("DayEndExe");
                }
            }
            catch (Exception)
            {
            }
        }

        #region 获取versionjson
        // 获取版本url json数据
        private string GetUpdateWebPostOut()
        {
            // Posts an empty form to the update URL as UTF-8; any failure is logged and an empty
            // string returned.
            string result = "";
            try
            {
                Dictionary<string, string> dict = new Dictionary<string, string>();
                result = new WebUtils().DoPost(APICommons.GetUpdateJsonUrl(), dict, "UTF-8");
            }
            catch (Exception ex)
            {
                WriteLog("WebPostOut出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
            return result;
        }
        #endregion

        /// <summary>
        /// Password tab: the selected tab gets a #f5f5f5 background and #333333 text, the other tab
        /// #dddddd and #999999. It shows the password form and sets usetype to "0".
        /// </summary>
        private void bd_passwordLogin_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            bd_passwordLogin.Background = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#f5f5f5"));
            lbl_passwordLogin.Foreground = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#333333"));
            bd_cardLogin.Background = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#dddddd"));
            lbl_cardLogin.Foreground = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#999999"));
            sp_swipecard.Visibility = Visibility.Collapsed;
            grd_passwordLogin.Visibility = Visibility.Visible;
            usetype = "0";
        }

        /// <summary>
        /// The card tab mirrors the password tab's colours, shows the swipe box, focuses it and
        /// sets usetype to "1".
        /// </summary>
        private void bd_cardLogin_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            bd_passwordLogin.Background = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#dddddd"));
            lbl_passwordLogin.Foreground = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#999999"));
            bd_cardLogin.Background = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#f5f5f5"));
            lbl_cardLogin.Foreground = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#333333"));
            sp_swipecard.Visibility = Visibility.Visible;
            grd_passwordLogin.Visibility = Visibility.Collapsed;
            txt_swipecard.Focus();
            usetype = "1";
        }

        /// <summary>
        /// Reports any command routed here as not executable and stops further routing.
        /// </summary>
        private void CommandCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            e.Handled = true;//标记该事件为已处理
        }

        /// <summary>
        /// Enter submits the card login. For other keys, the box is emptied if more than 100 ms
        /// passed since the last key and it has text. A reader burst with keys 20 ms apart keeps
        /// building. The first key after a pause clears the box, including the character just
        /// typed, so slow typing keeps getting cleared.
        /// </summary>
        private void txt_swipecard_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Return)
            {
                btn_login_Click(null, null);
            }
            else
            {
                TextBox tBox = sender as TextBox;
                DateTime now = DateTime.Now;
                if (now.Subtract(dtLastInputTime).TotalMilliseconds > 100 && !string.IsNullOrEmpty(tBox.Text))
                {
                    tBox.Text = "";
                    e.Handled = true;
                }
                dtLastInputTime = now;
            }
        }

        /// <summary>
        /// In full-keyboard mode, Enter in the password box submits; in touch mode the pad's own
        /// submit is used instead.
        /// </summary>
        private void pb_pwd_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (Public.isFullKeyboard)
            {
                if (e.Key == Key.Return || e.Key == Key.Return)
                {
                    btn_login_Click(null, null);
                }
            }
        }

        #region 新订单提醒
        /// <summary>
        /// Plays sound 0 through PublicClass.SoundPlayer when takeout voice alerts are on; errors
        /// are logged.
        /// </summary>
        private void newOrderRemind()
        {
            try
            {
                if (Public.isTakeOutFoodVoice == true)
                {
                    PublicClass.SoundPlayer(0, null);
                }
            }
            catch (Exception ex)
            {
                WriteLog("newOrderRemind出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        /// <summary>
        /// Set by the constructor. A value of 1 makes Window_Loaded show the data-clearing overlay;
        /// any other value shows nothing.
        /// </summary>
        private int _clearDataPrompt = -1;

        /// <summary>
        /// Focuses the touched box so its GotFocus handler shows the right keypad.
        /// </summary>
        private void Txt_no_TouchDown(object sender, TouchEventArgs e)
        {
            TextBox txt = sender as TextBox;
            txt.Focus();
        }

        private void Txt_ip_TouchDown(object sender, TouchEventArgs e)
        {
            TextBox txt = sender as TextBox;
            txt.Focus();
        }

        /// <summary>
        /// Same as the other touch handlers, for the password box, with any error ignored.
        /// </summary>
        private void Pb_pwd_TouchDown(object sender, TouchEventArgs e)
        {
            try
            {
                PasswordBox pb = sender as PasswordBox;
                pb.Focus();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// On unload, stops the animation, removes command bindings and replaces the cached fields
        /// with new or null values; errors are ignored.
        /// </summary>
        private void LoginWin_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                clerdata.StopAnimate();
                this.CommandBindings.Clear();
                menuItemHelp = new MenuItem();

                msgBox = null;

                PrinterListCls = new PrinterClass();

                AuthorizationRequestsCls = new AuthorizationRequestsClass();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Loads the "PosRegisterContorl" plugin with this window as host and shows its content
        /// control as a modal window at 70% background opacity. A missing plugin does nothing, and
        /// errors are logged.
        /// </summary>
        private void LoadAomipayFunctionPanel()
        {
            try
            {
                IPlugger pluginInstance = Public.GetPluginByName("PosRegisterContorl");
                if (pluginInstance != null)
                {
                    pluginInstance.Register(this);
                    Window window = pluginInstance.GetContentControl() as Window;
                    window.Owner = this;
                    window.ShowInTaskbar = false;
                    window.Background.Opacity = 0.7;
                    window.ShowDialog();
                }
            }
            catch (Exception exception)
            {
                SettleAccounts.Api.WriteLog("SettleAccountsMain, LoadAomipayFunctionPanel[错误]:", exception.Message + exception.StackTrace);
            }
        }
        #region PosRegister反射方法

        /// <summary>
        /// Public method that shows a data-sync-success toast; toast errors are logged and anything
        /// else is ignored.
        /// </summary>
        public void PosRegisterInvokeMethod()
        {
            try
            {

                try
                {
                    SettleAccounts.UserControls.Toast.makeText(bdMain, TryFindResource("str_strDatasynchronizationissuccessfulYoucanloginanduseitnormally").ToString()).show();
                }
                catch (Exception ex)
                {
                    SettleAccounts.Api.WriteLog("PosRegisterInvokeMethod出错", ex.Message + ex.StackTrace + ex.InnerException);
                }
            }
            catch
            {
            }
        }
        #endregion

        /// <summary>
        /// Handles a fingerprint scan, acting only while the current window is a LoginWindow. The
        /// scan is cut to len bytes. The device's template store is rebuilt on every scan from the
        /// cached fingerprint list, numbering templates from 1 in order and recording each number's
        /// epid. A positive Identify result is mapped back to an employee, whose number goes to
        /// btn_login_Click as an employees sender; no match shows a reminder dialog.
        /// </summary>
        private void Instance_doWorkEvent(System.Drawing.Bitmap image, byte[] data, int len)
        {
            try
            {
                this.Dispatcher.BeginInvoke(new Action(delegate
                {
                #region 判断页面是否为登录窗口
                bool isContinue = true;
                    // An Invoke on the same dispatcher from inside a queued delegate runs inline,
                    // so isContinue is set before the check below.
                    this.Dispatcher.Invoke(new Action(delegate
                    {
                        Window window = Global.GetCurrentWindow(true);
                        if (window == null || window.GetType() != typeof(LoginWindow))
                        {
                            isContinue = false;
                        }

                    }));

                    if (!isContinue)
                    {
                        return;
                    }
                    #endregion
                    data = data.Take(len).ToArray();
                    // Requires a successful cached response with at least one entry and a
                    // non-empty employee list; otherwise the scan is ignored without a message.
                    if (PublicClass.fingerprintListResponseModel != null && PublicClass.fingerprintListResponseModel.code == "0" && PublicClass.fingerprintListResponseModel.list != null && PublicClass.fingerprintListResponseModel.list.Any() && PublicClass.fingerprintListResponseModel.list[0].fingerPrintLists != null && PublicClass.fingerprintListResponseModel.list[0].fingerPrintLists.Count > 0)
                    {
                        int idx = 0;
                        List<Tuple<int, int>> idList = new List<Tuple<int, int>>();
                        ElectronicEquipment.Fingerprint.FingerprintService.Instance.Clear();
                        foreach (var employeePrints in PublicClass.fingerprintListResponseModel.list[0].fingerPrintLists)
                        {
                            // Employees whose fingerPrintCount is 0 are skipped.
                            if (employeePrints.fingerPrintCount != 0)
                            {
                                foreach (var fingerPrint in employeePrints.fingerPrints)
                                {

                                    // Numbering example: employee A with two prints and employee B
                                    // with one give 1 and 2 for A and 3 for B, so an Identify
                                    // result of 3 maps to B's epid.
                                    idx += 1;
                                    idList.Add(new Tuple<int, int>(idx, fingerPrint.epid));
                                    ElectronicEquipment.Fingerprint.FingerprintService.Instance.Add(ElectronicEquipment.Fingerprint.FingerprintService.Instance.Base64ToByte(fingerPrint.fingerprint), idx);
                                }
                            }
                        }
                        int resultValue = 0;
                        var resultSuccess = resultValue = ElectronicEquipment.Fingerprint.FingerprintService.Instance.Identify(data);
                        if (resultSuccess > 0)
                        {
                            resultValue = idList.Where(s => s.Item1 == resultValue).First().Item2;
                            var employeeModel = PublicClass.fingerprintListResponseModel.list[0].fingerPrintLists.Where(s => s.epid == resultValue).FirstOrDefault();
                            if (employeeModel != null)
                            {
                                // Only epno is set, which is all the fingerprint path of
                                // btn_login_Click reads.
                                btn_login_Click(new employees() { epno = employeeModel.epno }, null);
                            }
                        }
                        else
                        {
                            SimpleReminder wid = new SimpleReminder(Application.Current.FindResource("m_202112070946").ToString(), 2);
                            wid.ShowDialog();
                        }

                    }
                }));

            }
            catch
            {

            }

        }
    }
}
