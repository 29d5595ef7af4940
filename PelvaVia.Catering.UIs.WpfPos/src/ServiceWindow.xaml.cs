/*
 * Runs the point-of-sale program's background services from a window that is never shown to the
 * user. The constructor sets up global configuration and devices, opens the login window and, when
 * the API is reachable, calls Init. Init starts the tray icon, the print and wireless-terminal
 * child processes, a ZeroMQ subscriber, the serial calling device and several polling timers.
 * Broker messages are split on ';' and handed to DoWork on the UI dispatcher, which acts on them
 * itself or passes them to DoWorkEvent subscribers. Shared state lives in static classes such as
 * Public, BasicsStaticInformationClass and getfromWindowFlagClass, and the Closing handler acw
 * releases devices and stops the timers.
 */
using mq.MQ;
using SimpleReminder = PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.ElectronicEquipment;
using PelvaVia.Catering.Models.Print;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Service.Common;
using PelvaVia.Catering.Service.Dishes;
using PelvaVia.Catering.Service.Member;
using PelvaVia.Catering.Service.Offspring;
using PelvaVia.Catering.Service.Operate;
using PelvaVia.Catering.Service.Print;
using PelvaVia.Catering.Service.upgrade;
using PelvaVia.Catering.Service.User;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos._AppCode;
using PelvaVia.Catering.UIs.WpfPos._AppCode.Print;
using PelvaVia.Catering.UIs.WpfPos.dishes;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.TakeOutOnlineRetailers;
using PelvaVia.Catering.UIs.WpfPos.TimeoutReminderPopup;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using ElectronicEquipment.Config;
using ElectronicEquipment.Fingerprint;
using ElectronicEquipment.GuestDisplay;
using System.Linq;

namespace PelvaVia.Catering.UIs.WpfPos
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    /// ServiceWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ServiceWindow : Window
    {
        /// <summary>
        /// Set to true only as the last step of Init. It stays false when the API was unreachable
        /// at construction, or when an Init step throws before the end.
        /// </summary>
        public bool IsInit = false;
        /// <summary>
        /// Created in InitNotifyIcon and disposed in acw when the window closes.
        /// </summary>
        private System.Windows.Forms.NotifyIcon notifyIcon;
        /// <summary>
        /// True while a thread-pool worker is draining receiveStringsTTsList through
        /// weixordercheckout. DoWork queues a new worker only while this is false, so spoken
        /// checkout announcements play one after another and never overlap.
        /// </summary>
        bool TTsStar = false;
        /// <summary>
        /// Compared case-insensitively with the token text that GetSnKey returns. On a match the
        /// user is told the shift was closed, instead of being told the account logged in
        /// elsewhere.
        /// </summary>
        private const string shopmanagerchecksandcloses = "shopmanagerchecksandcloses";
        /// <summary>
        /// 打印服务
        /// </summary>
        PrinterService printerService = new PrinterService();
        /// <summary>
        /// Used by ExceptionalPrinterHandle to swap the printer status image and show the count of
        /// abnormal print tasks.
        /// </summary>
        WindowTitleControlService printerWindowService = new WindowTitleControlService();
        /// <summary>
        /// Ticks every 5 seconds. clearTimer_Tick stops it while a network check is in flight and
        /// restarts it afterwards, so no more than one check runs at a time.
        /// </summary>
        private DispatcherTimer clearTimer = new DispatcherTimer();
        /// <summary>
        /// Queue of "weixorder.checkout" messages waiting to be spoken. DoWork appends on the UI
        /// thread, and weixordercheckout reads and removes index 0 on a pool thread.
        /// </summary>
        List<string[]> receiveStringsTTsList = new List<string[]>();
        PlateDishesService plateDishesService = new PlateDishesService();
        /// <summary>
        /// 呼叫器
        /// </summary>
        System.Timers.Timer CallingDeviceTimer = new System.Timers.Timer();
        /// <summary>
        /// Drives the calling-device hardware. CallingDeviceTimer_Elapsed passes it the table
        /// number to call.
        /// </summary>
        CallingDeviceClass CallingDeviceCls = new CallingDeviceClass();
        /// <summary>
        /// Polls every 5 seconds for countdown-reminder dishes when parentchildflag is 1.
        /// </summary>
        private DispatcherTimer timeoutReminderTimer = new DispatcherTimer();
        /// <summary>
        /// Checks for abnormal print tasks every 30 seconds.
        /// </summary>
        private DispatcherTimer exceptionalPrinterTimer = new DispatcherTimer();
        /// <summary>
        /// Logs window count, memory and thread count every 5 minutes.
        /// </summary>
        private DispatcherTimer posUseLogTimer = new DispatcherTimer();
        /// <summary>
        /// Checks every 2 seconds whether the logged-in user's session token is still current.
        /// </summary>
        private DispatcherTimer getUserSnKeyTimer = new DispatcherTimer();
        /// <summary>
        /// 超时
        /// </summary>
        public DispatcherTimer overTimeTimer = new DispatcherTimer();
        /// <summary>
        /// Receives the ';'-split fields of the broker messages that DoWork forwards.
        /// InitTerminalService also raises it with the single values "Start" and "Close".
        /// </summary>
        public delegate void _DoWorkEvent(string[] data);
        public event _DoWorkEvent DoWorkEvent;
        /// <summary>
        /// Construction order matters. Global configuration and devices are prepared before
        /// Global.ServiceWindow is published, and the login window opens before Init, so the user
        /// sees login while the services start.
        /// </summary>
        public ServiceWindow()
        {
            this.InitializeComponent();
            Global.InitApiConfig();
            Global.GetPlugins();
            Global.InitElectronicScale();
            Global.InitIcCard();
            Global.InitIntelligenceType();
            // Publishes this instance globally before the login window is created.
            Global.ServiceWindow = this;
            Global.IsOnLine();
            this.ShowInTaskbar = false;
            // Show followed by Hide creates the Win32 handle without leaving the window visible.
            // That fires OnSourceInitialized, which installs the WndProc hook, and gives
            // InitTerminalService a real handle to pass to the terminal process.
            this.Show();
            this.Hide();
            // acw runs when this window closes, including the Close call made by the tray menu's
            // exit item.
            this.Closing += acw;
            // The fingerprint configuration is read only when the API is reachable, because it
            // comes through the API.
            if (Public.IsConnectedApi)
            {
                BasicsStaticInformationClass.GetFingerprintConfig();
            }
            // The login window opens whether or not the API is reachable. Without a connection
            // Init is skipped and IsInit stays false.
            new LoginWindow(isShowWelcome: true).Show();
            if (Public.IsConnectedApi)
            {
                Init();
            }
        }
        /// <summary>
        /// Starts every background service in a fixed order. Each Init* method attaches its handler
        /// with +=, so a second call would attach a second handler to each timer and to the broker
        /// event. InitPrintService and InitTerminalService use Public.StartedPrint and
        /// Public.StartedTerminal to avoid launching their processes twice. The timer and
        /// guest-display steps have no try/catch, so an exception there propagates and IsInit stays
        /// false.
        /// </summary>
        public void Init()
        {
            BasicsStaticInformationClass.GetSysConfig();
            GetSystemInfo();
            InitNotifyIcon();
            InitPrintService();
            InitMQSocketService();
            InitTerminalService();
            InitCallingDevice();
            InitExceptionalPrinterTimer();
            InitClearTimer();
            InitTickTimeoutReminder();
            InitPosUseLogTimer();
            InitGetUserSnKeyTimer();
            InitOverTimeTimer();
            GetMembershipTagAll();
            InitZp();
            InitGuestDisplay();
            IsInit = true;
        }
        /// <summary>
        /// 初始化客显服务
        /// </summary>
        private void InitGuestDisplay()
        {
            // The GuestDisplay setting must exist, because ToString is called on it directly. It
            // holds five comma-separated fields: enable flag, brand, model, COM port number and
            // baud rate. For example "1,A,B,3,9600" enables the display with Port "COM3" and
            // BaudRate "9600".
            WebUtils.WriteLog("客显服务配置", System.Configuration.ConfigurationManager.AppSettings["GuestDisplay"].ToString());
            string[] tmp = System.Configuration.ConfigurationManager.AppSettings["GuestDisplay"].ToString().Split(',');
            // Any field count other than five leaves Public.GuestDisplay at its previous value and
            // sets up no device.
            if (tmp != null && tmp.Length == 5)
            {
                // Only the exact text "1" enables the display. "true" or " 1" leaves it disabled.
                Public.GuestDisplay = tmp[0] == "1" ? true : false;
                if (Public.GuestDisplay)
                {
                    ElectronicEquipmentConfig.GuestDisplayConfig = new GuestDisplayModel() { Brand = tmp[1], Model = tmp[2], Port = "COM" + tmp[3], BaudRate = tmp[4] };
                    // The singleton is disposed again in acw when Public.GuestDisplay is true.
                    GuestDisplayService.Instance.Init();
                }
            }
        }
        private void InitZp()
        {
            // Starts the fingerprint reader singleton. acw disposes it on close.
            FingerprintService.Instance.Start();
        }
        void InitOverTimeTimer()
        {
            // Fires every second, so the idle time is checked with one-second resolution.
            overTimeTimer.Tick += new EventHandler(this.OverTimeTimer_Tick);
            overTimeTimer.Interval = new TimeSpan(0, 0, 1);
            overTimeTimer.Start();
        }
        void OverTimeTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // The body is queued with BeginInvoke. Exceptions thrown inside it are raised
                // later by the dispatcher and not caught here, so this catch covers only the
                // queuing step.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Reading overtimeset on every tick means an edit to the loaded configuration
                    // takes effect without restarting the timer. A missing or empty setting turns
                    // auto-lock off.
                    if (ConfigurationManager.AppSettings["overtimeset"] != null && ConfigurationManager.AppSettings["overtimeset"].ToString() != "")
                    {
                        Window currentwindow;
                        currentwindow = Global.GetCurrentWindow();

                        if (currentwindow == null)
                        {//获取窗口为空不弹出
                            return;
                        }
                        WindowsApiService win_api = new WindowsApiService();
                        OverTimeClassModel getIdleTick = new OverTimeClassModel();
                        // GetIdleTick is divided by 1000 before the comparison, so overtimeset is
                        // counted in units 1000 times larger than GetIdleTick's. With overtimeset
                        // = 300, the lock appears once GetIdleTick reaches 300000.
                        getIdleTick.tm = win_api.GetIdleTick() / 1000;

                        // The lock is skipped when one is already open (DeblockingBool) and when
                        // the user is on the login window.
                        if ((getIdleTick.tm >= Convert.ToDouble(ConfigurationManager.AppSettings["overtimeset"])) && !BasicsStaticInformationClass.DeblockingBool && currentwindow.GetType() != typeof(LoginWindow))
                        {
                            // Stopping the timer while the modal lock dialog is open keeps later
                            // ticks from stacking a second lock. It restarts only after ShowDialog
                            // returns.
                            overTimeTimer.Stop();
                            // Open popups are closed and forgotten so that none stays above the
                            // lock dialog.
                            if (BasicsStaticInformationClass.popupWindowList.Count > 0)
                            {
                                for (int c = 0; c < BasicsStaticInformationClass.popupWindowList.Count; c++)
                                {
                                    BasicsStaticInformationClass.popupWindowList[c].IsOpen = false;
                                }
                                BasicsStaticInformationClass.popupWindowList.Clear();
                            }

                            PelvaVia.Catering.UIs.WpfPos.dishes.Deblocking winDeblocking = new dishes.Deblocking();
                            winDeblocking.ShowInTaskbar = false;
                            // Owning the dialog by the active window keeps the lock on top of
                            // whatever the user was working in.
                            winDeblocking.Owner = currentwindow;
                            winDeblocking.Background.Opacity = 0.7;
                            winDeblocking.ShowDialog();
                            overTimeTimer.Start();
                        }
                    }
                }));
            }
            catch (Exception ex)
            {
                // An error clears the lock flag and restarts the timer, so auto-lock keeps working
                // after a failed tick.
                BasicsStaticInformationClass.DeblockingBool = false;
                overTimeTimer.Stop();
                overTimeTimer.Start();
                Api.WriteLog("serviceWindow,", "OverTimeTimer_Tick出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Loads member tags synchronously on the UI thread. They are added to
        /// getfromWindowFlagClass.membershipTag only when the reply code is "0" and the list is
        /// non-null. Each call appends without clearing, so calling it twice would list every tag
        /// twice.
        /// </summary>
        public void GetMembershipTagAll()
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                //创建类对象
                MemberService membershipService = new MemberService();
                //定义实体类
                MembershipTagAllModel membershipTagAllModel = new MembershipTagAllModel();
                //定义返回标志
                string code = "";
                membershipTagAllModel = membershipService.GetVipTags();
                // A null reply leaves code empty, so nothing is added.
                if (membershipTagAllModel != null)
                {
                    code = membershipTagAllModel.code;
                }
                if (code == "0")
                {
                    if (membershipTagAllModel.list != null)
                    {
                        for (int i = 0; i < membershipTagAllModel.list.Count; i++)
                        {
                            getfromWindowFlagClass.membershipTag.Add(membershipTagAllModel.list[i]);
                        }
                    }
                }
            }));
        }
        void InitGetUserSnKeyTimer()
        {
            getUserSnKeyTimer.Tick += new EventHandler(this.GetUserSnKeyTimer_Tick);
            // A 2-second interval means a login made elsewhere is noticed within about two
            // seconds.
            getUserSnKeyTimer.Interval = new TimeSpan(0, 0, 2);
            getUserSnKeyTimer.Start();
        }

        /// <summary>
        /// Checks the current user's session token. It is skipped on this window, on the login
        /// window and when nobody is logged in. GetSnKey runs on a background task, and its
        /// continuation (a pool thread) reacts to the reply code. "0" marks the API as connected,
        /// closes the loading box and, if the returned token differs from Public.SnKey, forces a
        /// logout or reports a closed shift. "002" to "005" may notify the terminal and print
        /// services. "44444" marks the API as disconnected and shows the reconnect notice.
        /// </summary>
        void GetUserSnKeyTimer_Tick(object sender, EventArgs e)
        {
            try
            {

                // GetCurrentWindow's result is used directly. If it is null, GetType throws, and
                // the catch below only logs.
                Type type = Global.GetCurrentWindow().GetType();
                if (type != typeof(ServiceWindow) && type != typeof(LoginWindow) && !String.IsNullOrEmpty(Public.LoginNo))
                {
                    EmployeeService employeeService = new EmployeeService();
                    ApiModel model = new ApiModel();
                    Task.Factory.StartNew(() =>
                    {
                        // The lambda writes the captured model, and the continuation reads that
                        // same variable once the request has finished.
                        return model = employeeService.GetSnKey(Public.LoginNo);
                    }).ContinueWith(t =>
                    {
                        // A code of "0" proves the API answered, so the connection flag and the
                        // login retry counter are reset before the token is checked.
                        if (model.code == "0")
                        {
                            Public.IsConnectedApi = true;//API带的连接状态
                            getfromWindowFlagClass.LodingNum = 0;//最近登陆状态的变量（用于等录请求
                            // The continuation runs on a pool thread, so closing the loading box
                            // goes through the dispatcher.
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                if (MsgBox.MsgBoxLoading != null)
                                {
                                    MsgBox.MsgBoxLoading.GdClseMouseDown();
                                }
                            }));
                        }
                        // These codes end the check at the return. The token comparison below
                        // never runs for them.
                        if (model.code == "002" || model.code == "003" || model.code == "004" || model.code == "005")
                        {
                            // The service notification is sent only when CheckPosInfo returns 1.
                            if (BasicsStaticInformationClass.CheckPosInfo() == 1)
                            {
                                WindowsApiService windowsApiService = new WindowsApiService();

                                windowsApiService.SendMessageToTerminalServiceAndPrintService();
                            }
                            return;
                        }

                        // Example: with Public.SnKey "abc", a reply of "0" and "abc" only
                        // refreshes the connection state. A reply of "0" and "xyz" shows the
                        // forced-logout message.
                        if (model.code == "0" && Public.SnKey != model.msg)
                        {
                            if (model.msg.ToLower() != shopmanagerchecksandcloses.ToLower())
                            {
                                // Invoke blocks this pool thread until the modal message and
                                // return to login have finished.
                                this.Dispatcher.Invoke(new Action(() =>
                                {
                                    IsLoginOut(Public.LoginNo, model.msg, Application.Current.TryFindResource("str_Theuserhasloggedinfromadifferentlocationandyouareforcedtoquit").ToString());
                                }));
                            }
                            else
                            {
                                this.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    // An empty snKeys is passed, so GetManagerSnKey decides on the
                                    // login number and the stored token.
                                    GetManagerSnKey(Public.LoginNo, "", Application.Current.TryFindResource("str_Yourcurrentshifthasbeenclosedpleaselogoutandloginagain").ToString());
                                }));
                            }
                        }
                        else if (model.code == "44444")
                        {
                            Public.IsConnectedApi = false;
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                // The final argument 1 is passed through to MsgBoxErrLoadingvoid
                                // unchanged.
                                BasicsStaticInformationClass.MsgBoxErrLoadingvoid(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.FindResource("str_TheAPIinterfaceisnotrespondingTryingtoreconnect").ToString(), MsgBoxButton.OK, 1);
                            }));

                        }
                    });
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("GetUserSnKeyTimer_Tick出错:", ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        void InitPosUseLogTimer()
        {
            posUseLogTimer.Tick += new EventHandler(this.PosUseLogTimer_Tick);
            // Five minutes between resource log lines.
            posUseLogTimer.Interval = new TimeSpan(0, 5, 0);
            posUseLogTimer.Start();
        }
        void PosUseLogTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                Process currentProcess = Process.GetCurrentProcess();
                // Working set is converted from bytes to whole megabytes by dividing twice by 1024
                // and truncating. For example 314572800 bytes logs "Memory300MBThread…".
                Api.WriteLog("Pos使用情况:", "windowCount:" + Application.Current.Windows.Count + "Memory" + ((int)(currentProcess.WorkingSet64 / 1024 / 1024)).ToString() + "MBThread" + currentProcess.Threads.Count.ToString());
            }
            catch (Exception ex)
            {
                clearTimer.Start();
                Api.WriteLog("PosUseLogTimer_Tick出错:", ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        //获取系统信息
        private void GetSystemInfo()
        {
            // Runs on a background task so startup does not wait for the upload. The log line
            // reads indexes 0 to 6 of systemConfigList, and the upload sends the first four
            // entries of posInfoList.
            Task.Factory.StartNew(() =>
            {
                Api.WriteLog("ServiceWindow，", "调用接口:PCPOSInfo.do,门店ID:" + Public.OgnGuid + "，门店号:" + Public.OgnNo + ",门店名称:" + Public.OgnName + ",Pos机号:" + Public.OgnPosNo + ",系统配置（CPU号:" + BasicsStaticInformationClass.systemConfigList[0] + ",CPU型号:" + BasicsStaticInformationClass.systemConfigList[1] + ",内存:" + BasicsStaticInformationClass.systemConfigList[2] + ",硬盘:" + BasicsStaticInformationClass.systemConfigList[3] + ",操作系统:" + BasicsStaticInformationClass.systemConfigList[4] + ",主板Id:" + BasicsStaticInformationClass.systemConfigList[5] + ",网卡MAC:" + BasicsStaticInformationClass.systemConfigList[6] + "）");

                if (BasicsStaticInformationClass.systemConfigList != null && BasicsStaticInformationClass.systemConfigList.Count > 0)
                {
                    List<string> PosInfoString = new List<string>();
                    for (int i = 0; i < 4; i++)
                    {
                        // Null or whitespace-only entries are sent as empty strings, so the upload
                        // always carries exactly four values.
                        PosInfoString.Add(String.IsNullOrWhiteSpace(BasicsStaticInformationClass.posInfoList[i]) ? "" : BasicsStaticInformationClass.posInfoList[i]);
                    }
                    CommonService commonService = new CommonService();
                    commonService.UploadSystemConfig(PosInfoString);
                }
            });
        }
        private void InitClearTimer()
        {
            clearTimer.Tick += new EventHandler(this.clearTimer_Tick);
            // The network and cleanup check repeats every 5 seconds while no check is in flight.
            clearTimer.Interval = new TimeSpan(0, 0, 5);
            clearTimer.Start();
        }

        void clearTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Stopping first keeps a slow ApiTestNet from overlapping the next tick. The timer
                // is restarted only in the final dispatcher callback or in the catch.
                clearTimer.Stop();
                OnLineModel OnLineModelTmp = new OnLineModel();
                Task.Factory.StartNew(() =>
                {
                    // The network test runs on a pool thread. Its result is written to the
                    // captured local that the continuation reads.
                    OnLineModelTmp = BasicsStaticInformationClass.ApiTestNet();
                }).ContinueWith(t =>
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // A non-zero clear value means a data cleanup is scheduled. The user sees
                        // the message with cleardataString inserted at {0} and is sent back to
                        // login.
                        if (OnLineModelTmp.clear != 0)
                        {
                            GetKickoutUser(String.Format(Application.Current.TryFindResource("str_Thesystemwillcleanupthedatabefore0pleaselogoutfirst").ToString(), OnLineModelTmp.cleardataString));
                        }
                        // Restarted after GetKickoutUser returns. Its modal dialog therefore
                        // pauses further checks until the user clicks OK.
                        clearTimer.Start();
                    }));
                });
            }
            catch (Exception ex)
            {
                clearTimer.Start();
                Api.WriteLog("clearTimer_Tick出错:", ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Sets up the tray icon's text, image, exit menu and left-click action. The text comes
        /// from a resource chosen by Public.LogotypeStr and Public.backgroundType. TryFindResource
        /// returns null for a missing key, and the ToString that follows throws. The empty catch
        /// then leaves the icon partly set up, without stopping Init.
        /// </summary>
        private void InitNotifyIcon()
        {
            try
            {
                notifyIcon = new System.Windows.Forms.NotifyIcon();
                if (string.IsNullOrEmpty(Public.LogotypeStr))
                {
                    notifyIcon.BalloonTipText = Application.Current.TryFindResource("str_CXJPINZHIPOSRMS").ToString();
                    notifyIcon.Text = Application.Current.TryFindResource("str_CXJPINZHIPOSRMS").ToString(); ;
                }
                else
                {
                    // The comparison ignores case. Only backgroundType 1 or 2 selects the
                    // alternate resource. Every other value, and every other LogotypeStr, uses the
                    // default text.
                    if (Public.LogotypeStr.ToLower() == "dalberex")
                    {
                        switch (Public.backgroundType)
                        {
                            case 1:
                            case 2:
                                notifyIcon.BalloonTipText = Application.Current.TryFindResource("CyviTorIntelligentPOS").ToString();
                                notifyIcon.Text = Application.Current.TryFindResource("CyviTorIntelligentPOS").ToString(); ;
                                break;
                            default:
                                notifyIcon.BalloonTipText = Application.Current.TryFindResource("str_CXJPINZHIPOSRMS").ToString();
                                notifyIcon.Text = Application.Current.TryFindResource("str_CXJPINZHIPOSRMS").ToString(); ;
                                break;
                        }
                    }
                    else
                    {
                        notifyIcon.BalloonTipText = Application.Current.TryFindResource("str_CXJPINZHIPOSRMS").ToString();
                        notifyIcon.Text = Application.Current.TryFindResource("str_CXJPINZHIPOSRMS").ToString(); ;
                    }
                }
                // The balloon is requested for 2000 milliseconds.
                notifyIcon.ShowBalloonTip(2000);
                // The icon is taken from the running executable's file, so it matches the
                // program's own icon.
                notifyIcon.Icon = System.Drawing.Icon.ExtractAssociatedIcon(System.Windows.Forms.Application.ExecutablePath);
                notifyIcon.Visible = true;
                // The context menu has a single item, which exits the program.
                System.Windows.Forms.MenuItem exit = new System.Windows.Forms.MenuItem(Application.Current.TryFindResource("str_Exitsystem").ToString());
                System.Windows.Forms.MenuItem[] childen = new System.Windows.Forms.MenuItem[] { exit };
                notifyIcon.ContextMenu = new System.Windows.Forms.ContextMenu(childen);
                exit.Click += new EventHandler(Exit_Click);
                notifyIcon.MouseClick += (object o, System.Windows.Forms.MouseEventArgs e) =>
                {
                    // Only the left button restores the window through Global.SetWindowMax.
                    // Right-click is left to the context menu.
                    if (e.Button == System.Windows.Forms.MouseButtons.Left)
                    {
                        Global.SetWindowMax();
                    }
                };
            }
            catch
            {
            }
        }
        void Exit_Click(object sender, EventArgs e)
        {
            try
            {
                // Close triggers acw, which releases devices and stops timers before
                // Environment.Exit ends the process with exit code 0.
                this.Close();
                //退出
                Environment.Exit(0);
                System.Windows.Application.Current.Shutdown();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 初始化打印服务
        /// </summary>
        private void InitPrintService()
        {
            // IsStartPrint first decides whether this terminal needs the print service. The
            // process is launched only when it is needed and not already started by this program.
            try
            {
                IsStartPrint();
                if (Public.StartPrint && !Public.StartedPrint)
                {
                    // Any running instance is closed by name through APICommons.CloseApp. The
                    // one-second pause gives it time to exit before the new copy is launched.
                    APICommons.CloseApp("PrintSrv2.0");
                    Thread.Sleep(1000);
                    // The executable path is built from DirectoryUtil.GetAppParentPath(1) plus
                    // "\Prints\PrintSrv2.0.exe", and Public.ServerIP is its only argument.
                    Process.Start(new ProcessStartInfo
                    {
                        FileName = DirectoryUtil.GetAppParentPath(1) + @"\Prints\PrintSrv2.0.exe",
                        WindowStyle = ProcessWindowStyle.Minimized,
                        Arguments = Public.ServerIP
                    });
                    // Set only after Process.Start returns without throwing. A failed launch lands
                    // in the empty catch with StartedPrint still false.
                    Public.StartedPrint = true;
                    Api.WriteLog("ServiceWindow", "打印服务启动成功");
                }
            }
            catch { }
        }
        /// <summary>
        /// Asks the server for printers bound to any of this machine's IPv4 addresses. Code "0"
        /// with at least one printer sets Public.StartPrint to true, and code "0" with none sets it
        /// to false. Any other code, or a null reply, leaves StartPrint unchanged and only logs the
        /// message.
        /// </summary>
        void IsStartPrint()
        {
            Api.WriteLog("ServiceWindow", "打印IP地址：" + Public.LocalIpV4HostIP);
            PrinterClass printerClass = new PrinterClass();
            printerClass.computerip = new List<string>();
            printerClass.computerip.AddRange(Public.LocalIpV4HostIPList);

            string msg = "";
            string code = "";
            // The second argument false is passed through to GetPrinter unchanged.
            PrinterdeviceModel printerdeviceModel = printerService.GetPrinter(printerClass, false);
            if (printerdeviceModel != null)
            {
                msg = printerdeviceModel.msg;
                code = printerdeviceModel.code;
            }
            if (code == "0")
            {
                List<printerdevice> printerList = printerdeviceModel.list;
                if (printerList != null && printerList.Count > 0)
                {
                    Public.StartPrint = true;
                    Api.WriteLog("ServiceWindow", "需要打开打印服务");
                }
                else
                {
                    Public.StartPrint = false;
                    Api.WriteLog("ServiceWindow", "不需要打开打印服务");
                }
            }
            else
            {
                Api.WriteLog("ServiceWindow", "StartPrint错误:获取失败" + msg);
            }
        }
        /// <summary>
        /// 初始化MQs消息服务
        /// </summary>
        private void InitMQSocketService()
        {
            try
            {
                Api.WriteLog("serviceWindow", "InitMQSocketService:" + Public.omsid.ToString());
                TopicConfig.Topics = new List<string> { Public.omsid.ToString() };
                TopicConfig.PublisherUrl = "tcp://" + Public.ServerIP + ":19999";
                MessageBroker.Instance.OnReceiveMqMessage += ZeroMQService;
                MessageBroker.Instance.Start();
                getfromWindowFlagClass.UdpupdatePacksuccessFlag = true;
                getfromWindowFlagClass.UdpupdateexeFlag = true;
            }
            catch (Exception ex)
            {
                Api.WriteLog("serviceWindow", "InitMQSocketService出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 处理ZeroMq消息
        /// </summary>
        /// <param name="message"></param>
        private void ZeroMQService(MqMessage message)
        {
            // The broker event may arrive off the UI thread, so the parsed fields are handed to
            // DoWork through BeginInvoke. Empty payloads and payloads made only of ';' are
            // dropped.
            try
            {
                if (string.IsNullOrEmpty(message.Data))
                {
                    return;
                }
                Api.WriteLog("ServiceWindow,", "Socket=" + message.Data);
                // RemoveEmptyEntries removes empty fields and shifts the later ones down.
                // "compare;a;;b" becomes ["compare","a","b"], so b sits at index 2 rather than 3.
                var receiveStrings = message.Data.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                if (receiveStrings.Length == 0) { return; }

                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    DoWork(receiveStrings);
                }));
            }
            catch (Exception ex)
            {
                Api.WriteLog("serviceWindow", "udpmsg出错:" + ex.Message);
            }
        }

        /// <summary>
        /// Last "weixorder.receive" key shown. weixorderReceive compares against it and returns the
        /// new value.
        /// </summary>
        string weixOrderreceiveString = "";
        /// <summary>
        /// Paired with weixorderOrcheckoutNew: DoWork stores the incoming key in the New field, and
        /// a handler acts only when New differs from Old, then copies New into Old. A repeated
        /// broadcast of the same key is therefore handled once. The compare and order fields below
        /// work the same way.
        /// </summary>
        string weixorderOrcheckoutOld = "";
        string weixorderOrcheckoutNew = "";
        string comparefailOld = "";
        string comparefailNew = "";
        string newOrder = "";
        string oldOrder = "";
        /// <summary>
        /// Runs on the UI thread because ZeroMQService queues it there, so its Dispatcher.Invoke
        /// calls run inline. The lowercased first field selects the action, and the later fields
        /// are read by fixed index. A message with too few fields throws IndexOutOfRangeException,
        /// and the empty catch at the end drops it silently.
        /// </summary>
        private void DoWork(string[] receiveStrings)
        {
            try
            {
                if (receiveStrings == null || receiveStrings.Length == 0) { return; }

                // Deduplication keys are recorded before any filtering. A message dropped by the
                // login and lock check below still updates its New key.
                if (receiveStrings[0].ToLower() == "weixorder.checkout")
                {
                    // "weixorder.checkout" carries its key in field 2 and "wxcheck" in field 3.
                    // "compare" and "comparefail" share field 1 and therefore one key, so a
                    // "comparefail" followed by a "compare" with the same key handles only the
                    // first.
                    weixorderOrcheckoutNew = receiveStrings[2].ToLower();
                }
                if (receiveStrings[0].ToLower() == "wxcheck")
                {
                    weixorderOrcheckoutNew = receiveStrings[3].ToLower();
                }
                if (receiveStrings[0].ToLower() == "comparefail" || receiveStrings[0].ToLower() == "compare")
                {
                    comparefailNew = receiveStrings[1].ToLower();
                }
                if (receiveStrings[0].ToLower() == "autoreceive_neworders")
                {
                    newOrder = receiveStrings[1].ToLower();
                }

                // Commands in this list are ignored while the login window (named "SystemLogin")
                // or the lock screen is showing. All other commands, such as "databasemsg" or
                // "updateexe", are handled even then.
                switch (receiveStrings[0].ToLower())
                {
                    case "login":
                    case "ecoudpautoreceive":
                    case "canpanorder":
                    case "canpanopentable":
                    case "weixorder.checkout":
                    case "weixorder.receive":
                    case "autoreceive":
                    case "delivery":
                    case "checkout-ok":
                    case "wxcheck":
                    case "usingtable":
                    case "ticktimeout":
                    case "thirdpartycancellationofdelivery":
                    case "comparefail":
                    case "shiftpayment":
                        bool loginOrLockShown = false;
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            Window currentwindow;
                            currentwindow = Global.GetCurrentWindow();
                            if (currentwindow != null)
                            {
                                // Window names are compared in lower case, so "systemlogin" and
                                // "SystemLogin" both match.
                                if (currentwindow.Name.ToLower() == "SystemLogin".ToLower() || BasicsStaticInformationClass.DeblockingBool)
                                {
                                    loginOrLockShown = true;
                                }
                            }
                        }));
                        if (loginOrLockShown)
                        {
                            return;
                        }
                        break;
                }
                switch (receiveStrings[0].ToLower())
                {
                    //全局 切班强制退出
                    case "shiftpayment":
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            GetManagerSnKey(receiveStrings[1], "", Application.Current.TryFindResource("str_Yourcurrentshifthasbeenclosedpleaselogoutandloginagain").ToString());
                        }));
                        break;
                    case "updatepack-success":
                        // The flag makes the update start at most once. It stays false until
                        // InitMQSocketService sets it again, so repeated broadcasts are ignored.
                        if (getfromWindowFlagClass.UdpupdatePacksuccessFlag)
                        {
                            getfromWindowFlagClass.UdpupdatePacksuccessFlag = false;
                            // The update runs on a pool thread with the command name, so the UI
                            // thread is not blocked while it works.
                            Task.Factory.StartNew((Action)(() =>
                            {
                    // 下载完成
                    UpdateAutoClass.AutoUpdate(receiveStrings[0].ToLower());
                            }));
                        }
                        break;
                    //全局 下载更新
                    case "updateexe":
                        // Same one-time guard as "updatepack-success", with its own flag.
                        if (getfromWindowFlagClass.UdpupdateexeFlag)
                        {
                            getfromWindowFlagClass.UdpupdateexeFlag = false;
                            Task.Factory.StartNew(() =>
                            {
                                UpdateAutoClass.AutoUpdate(receiveStrings[0].ToLower());
                            });
                        }
                        break;
                    //主菜单通知 结账完成
                    case "checkout-ok":
                        DoWorkEvent(receiveStrings);
                        break;
                    //系统设置界面操作 基础数据变化通知
                    case "databasemsg":
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            Getdatabasemsg(receiveStrings[1], receiveStrings[2]);
                        }));

                        break;
                    //全局 清理数据
                    case "cleartestdata":
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            //清理数据
                            GetKickoutUser(receiveStrings[1].ToLower());
                        }));
                        break;
                    case "isautoreceive":
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            // int.Parse throws for non-numeric text, and the outer catch then
                            // drops the message without changing AutoreceiveType.
                            TakeOutFoodApiClass.AutoreceiveType = int.Parse(receiveStrings[1].ToString());
                        }));
                        break;
                    //集团消息
                    case "compare":
                        // Runs once per new key. It reloads base data on a pool thread, shows a
                        // popup with the current time in HH:mm format followed by the success text
                        // (for example "09:30" plus the text), and forwards the fields to
                        // subscribers.
                        if (comparefailOld != comparefailNew)
                        {
                            comparefailOld = comparefailNew;
                            ThreadPool.QueueUserWorkItem(new WaitCallback(BasicsStaticInformationClass.SystemBaseDataDetialInitLoad));
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                OpenMgsPopup(this, string.Format(DateTime.Now.ToString("HH:mm"), new object[0]) + Application.Current.TryFindResource("str_Storedatabasesynchronizationsucceeded").ToString());
                            }));
                            DoWorkEvent(receiveStrings);
                        }
                        break;
                    case "comparefail":
                        if (comparefailOld != comparefailNew)
                        {
                            comparefailOld = comparefailNew;
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                // Field 2 holds the failure text, which is shown as a reminder.
                                new SimpleReminder(receiveStrings[2]).Show();
                            }));
                        }
                        break;
                    // 外卖邻居通知有新订单
                    case "autoreceive_neworders":
                        // The sound plays only when the order key in field 1 differs from the last
                        // one handled.
                        if (oldOrder != newOrder)
                        {
                            oldOrder = newOrder;
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                newOrderRemind();
                            }));
                        }
                        break;
                    //微信扫码点餐
                    case "weixorder.receive":
                        // The opposite of the earlier gate, checked again here. The popup is
                        // allowed only when neither the login window nor the lock screen is in
                        // front.
                        bool posInUse = false;
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            Window currentwindow;
                            currentwindow = Global.GetCurrentWindow();
                            if (currentwindow.Name.ToLower() != "SystemLogin".ToLower() && !BasicsStaticInformationClass.DeblockingBool)
                            {
                                posInUse = true;
                            }
                        }));
                        if (!posInUse)
                        {
                            return;
                        }
                        // With exactly three fields, field 2 names the target terminal's IP and
                        // other terminals ignore the message. Two fields, or four and more, are
                        // accepted by every terminal.
                        if (receiveStrings.Length == 2)
                        {
                            weixOrderreceiveString = weixorderReceive(weixOrderreceiveString, receiveStrings);
                        }
                        else if (receiveStrings.Length == 3)
                        {
                            if (Public.LocalIpV4HostIP.Trim() != receiveStrings[2].Trim())
                            {
                                return;
                            }
                            weixOrderreceiveString = weixorderReceive(weixOrderreceiveString, receiveStrings);
                        }
                        else
                        {
                            weixOrderreceiveString = weixorderReceive(weixOrderreceiveString, receiveStrings);
                        }
                        break;
                    case "weixorder.checkout":
                        // The voice queue is fed only for a new key and only when
                        // Public.isAutoCOReminding is on. Subscribers receive the message even
                        // when it is a repeat.
                        if (weixorderOrcheckoutOld != weixorderOrcheckoutNew)
                        {
                            if (Public.isAutoCOReminding)
                            {
                                weixorderOrcheckoutOld = weixorderOrcheckoutNew;
                                receiveStringsTTsList.Add(receiveStrings);
                                if (!TTsStar)
                                {
                                    TTsStar = true;
                                    // The head of the queue is passed as state, but
                                    // weixordercheckout reads receiveStringsTTsList directly and
                                    // drains every entry queued while it runs.
                                    ThreadPool.QueueUserWorkItem(new WaitCallback(weixordercheckout), receiveStringsTTsList[0]);
                                }
                            }
                        }
                        DoWorkEvent(receiveStrings);
                        break;
                    case "wxcheck":
                        if (weixorderOrcheckoutOld != weixorderOrcheckoutNew)
                        {
                            weixorderOrcheckoutOld = weixorderOrcheckoutNew;
                            // Only the terminal whose RefreshSelectTable equals field 1 reacts.
                            // bool.Parse accepts only "true" or "false" in any letter case, and
                            // other text throws and drops the message.
                            if (getfromWindowFlagClass.RefreshSelectTable == receiveStrings[1].ToString())
                            {
                                if (bool.Parse(receiveStrings[2]))
                                {
                                    getfromWindowFlagClass.setthreaddding = 10002;
                                }
                                else
                                {
                                    getfromWindowFlagClass.setthreaddding = 10003;
                                }
                            }
                        }
                        break;
                    case "takeoutbillcountercheckout":
                        // Only the terminal whose IP equals field 2 shows field 3 as a reminder.
                        if (Public.LocalIpV4HostIP.Trim() != receiveStrings[2].Trim())
                        {
                            return;
                        }
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            new SimpleReminder(receiveStrings[3]).Show();
                        }));
                        break;
                    //厨打列表出餐
                    case "canpanorder":
                        DoWorkEvent(receiveStrings);
                        break;
                    //KDS出餐
                    case "canpanopentable":
                        DoWorkEvent(receiveStrings);
                        break;
                    case "canpanorderdish":
                        DoWorkEvent(receiveStrings);
                        break;
                    case "canpanorderdishes":
                        DoWorkEvent(receiveStrings);
                        break;
                    case "ecoudpautoreceive":
                        DoWorkEvent(receiveStrings);
                        break;
                    case "staffmeal":
                        // Convert.ToBoolean accepts "True" or "False" in any letter case. Any
                        // other text throws, and the message is dropped without changing the
                        // setting.
                        Public.IsViewStaffMeal = Convert.ToBoolean(receiveStrings[1]);
                        break;
                    case "kcdefaultordernumber":
                        // Convert.ToInt32 needs numeric text. "12" sets the value to 12, and "abc"
                        // throws and drops the message.
                        Public.KcDefaultOrderNumber = Convert.ToInt32(receiveStrings[1]);
                        break;
                    case "requestsocketbroadcast":
                        Public.InvoiceSplit = Convert.ToBoolean(receiveStrings[1]);
                        break;
                    case "chinesefoodpopupmodifydishescount":
                        Public.ChineseFoodPopupModifyDishesCount = Convert.ToBoolean(receiveStrings[1]);
                        break;
                    case "invoicechannel":
                        Public.InvoiceChannel = Convert.ToInt32(receiveStrings[1]);
                        break;
                    //外卖接单
                    case "autoreceive":
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            // Needs at least seven fields. Fields 1 to 6 are the platform code,
                            // name, order ids, flag, outside order id and a topmost flag.
                            EcoAutoreceive(receiveStrings[1], receiveStrings[2], receiveStrings[3], receiveStrings[4], receiveStrings[5], receiveStrings[6]);
                        }));
                        break;
                    //外卖配送
                    case "delivery":
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            // Fields 1, 3 and 4 are used. Field 2 is skipped.
                            EcoDelivery(receiveStrings[1], receiveStrings[3], receiveStrings[4]);
                        }));
                        break;
                    //申请强占餐桌
                    case "usingtable":
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            // Field 2 is the login number to notify. Field 1 is inserted after the
                            // 【 mark at the start of the message.
                            GetUserOut(receiveStrings[2], "", "【" + receiveStrings[1] + Application.Current.TryFindResource("str_Forciblyoccupythetablepleaseexittheoperationfirst").ToString());
                        }));
                        break;
                    //第三方取消配送通知
                    case "thirdpartycancellationofdelivery":
                        String queryString = "";
                        // The take-out bill list is fetched synchronously with filter -11. The
                        // bill whose outorderid equals field 3 is picked, and if none matches
                        // nothing happens.
                        List<setwaimaiorderReturnsClass> setwaimaiorderReturnsClassList = TakeOutFoodApiClass.GetTakeOutBillList(ref queryString, -11);
                        setwaimaiorderReturnsClass model = setwaimaiorderReturnsClassList.Where(o => o.outorderid == receiveStrings[3]).FirstOrDefault();
                        if (model != null)
                        {
                            RefuseDelivery(model);
                        }

                        break;
                }


            }
            catch { }
        }


        /// <summary>
        /// 判断登录用户账号是否在别处登录
        /// </summary>
        /// <param name="loginNos">当前用户账号</param>
        /// <param name="snKeys">当前登录账号的令牌值</param>
        /// <param name="msgContents">消息提示内容</param>
        private void IsLoginOut(string loginNos, string snKeys, string msgContents)
        {
            // Acts only when loginNos is the current login and snKeys differs from the stored
            // token. Public.IsListener is set before the modal message, so the 2-second token
            // check cannot stack a second one. In this file only GetUserOut clears the flag again.
            // Any exception is logged with the message text and rethrown to the caller.
            try
            {
                String IloginNos = Public.LoginNo;
                String IsnKeys = Public.SnKey;
                String Imsg = msgContents;

                if (IloginNos == loginNos && IsnKeys != snKeys)
                {
                    try//在别的地方登录强制退出
                    {
                        Imsg = msgContents;
                        if (!Public.IsListener)
                        {
                            MsgBox mb = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Imsg, MsgBoxButton.OK, MsgBoxImage.Info);
                            mb.Topmost = true;
                            mb.ShowInTaskbar = false;
                            Public.IsListener = true;
                            mb.ShowDialog();
                            // Runs after the user clicks OK, so the return to login waits on the
                            // modal message.
                            Global.BackToLogin();
                        }
                    }
                    catch (Exception ex)
                    {
                        throw (ex);
                    }
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("ServiceWindow", "GetUserSnKey出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace + msgContents);
                throw (ex);
            }
        }
        /// <summary>
        ///切班消息通知
        /// </summary>
        /// <param name="loginNos">当前用户账号</param>
        /// <param name="snKeys">当前登录账号的令牌值</param>
        /// <param name="msgContents">消息提示内容</param>
        private void GetManagerSnKey(string loginNos, string snKeys, string msgContents)
        {
            // Same login and token gate and the same IsListener guard as IsLoginOut, but with the
            // shift-closed dialog. Both callers pass an empty snKeys. Errors are logged and
            // rethrown.
            try
            {
                String IloginNos = Public.LoginNo;
                String IsnKeys = Public.SnKey;

                if (IloginNos == loginNos && IsnKeys != snKeys)
                {
                    try
                    {
                        if (!Public.IsListener)
                        {
                            MsgBoxShutShift mb = new MsgBoxShutShift();
                            mb.Topmost = true;
                            mb.ShowInTaskbar = false;
                            // Lowering the background opacity lets the window behind show through
                            // while the dialog blocks input.
                            mb.Background.Opacity = .7;
                            Public.IsListener = true;
                            mb.ShowDialog();
                            Global.BackToLogin();
                        }
                    }
                    catch (Exception ex)
                    {
                        throw (ex);
                    }
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("ServiceWindow", "GetUserSnKey出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace + msgContents);
                throw (ex);
            }
        }

        private void Getdatabasemsg(string loginNos, string msgContents)
        {
            // Shown to every logged-in user except the one whose login number the message names.
            // The shared IsListener guard keeps a forced-logout dialog from appearing twice.
            try
            {

                if (Public.LoginNo != loginNos)
                {
                    try
                    {
                        if (!Public.IsListener)
                        {
                            MsgBox mb = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msgContents, MsgBoxButton.OK, MsgBoxImage.Info);
                            mb.Topmost = true;
                            mb.ShowInTaskbar = false;
                            Public.IsListener = true;
                            mb.ShowDialog();
                            Global.BackToLogin();
                        }
                    }
                    catch (Exception ex)
                    {
                        throw (ex);
                    }
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("serviceWindow", "GetUserSnKey出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace + msgContents);
                throw (ex);
            }
        }

        /// <summary>
        /// 打开右下角弹出消息提示框
        /// </summary>
        /// <param name="windowFrom"></param>
        /// <param name="msgString"></param>
        /// <returns></returns>
        private bool OpenMgsPopup(Window windowFrom, string msgString)
        {
            // Returns true when the popup was shown and false after logging a failure. The only
            // caller here does not read the result.
            try
            {
                MsgPopupClass.Show(windowFrom, msgString);
                return true;
            }
            catch (Exception ex)
            {
                Api.WriteLog("ServiceWindow", "OpenMgsPopup出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// 获取被驱除用户
        /// </summary>
        /// <param name="msgContents">消息提示内容</param>
        private void GetKickoutUser(string msgContents)
        {
            // Applies to whoever is logged in, with no login-number check. Only the IsListener
            // guard stops it from overlapping another forced-logout dialog. The arguments false
            // and 1 are passed through to Global.BackToLogin.
            try
            {
                String Imsg = msgContents;
                if (!Public.IsListener)
                {
                    MsgBox mb = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Imsg, MsgBoxButton.OK, MsgBoxImage.Info);
                    mb.Topmost = true;
                    mb.ShowInTaskbar = false;
                    Public.IsListener = true;
                    mb.ShowDialog();
                    Global.BackToLogin(false,1);
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("serviceWindow", "GetUserSnKey出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace + msgContents);
                throw (ex);
            }
        }

        /// <summary>
        /// 打开外卖订单接单弹窗
        /// </summary>
        /// <param name="ecoNo">饿了么（ele）、美团（mt）、百度外卖（bd）、微餐厅(wcying)、微旺（weiwang）、京东(jd)、阿里（ali）</param>
        /// <param name="orderIds">订单ID</param>
        private void EcoAutoreceive(string EcoNos, string CouseNames, string orderids, string trueOrFalse, string outorderid, string topExists)
        {
            // Skipped when no window is current, on the login window and on the lock screen. It
            // also needs the "Single" or "Reject" privilege. An empty topExists counts as true,
            // and any other value goes through Convert.ToBoolean. ShowDialog runs a nested
            // dispatcher loop, so further broker messages are still handled while it is open.
            // Errors are logged and rethrown.
            try
            {
                Window currentwindow;
                currentwindow = Global.GetCurrentWindow();
                if (currentwindow == null) { return; }
                //判断是否为登录窗口
                if (currentwindow.Name.ToLower() == "SystemLogin".ToLower() || BasicsStaticInformationClass.DeblockingBool) { return; }
                if (APICommons.ValidatePrivilege("Single") || APICommons.ValidatePrivilege("Reject"))
                {
                    EcoUdpAutoReceiveWindow ecoAutoreceiveWindow = new EcoUdpAutoReceiveWindow(EcoNos, CouseNames, orderids, trueOrFalse, outorderid, String.IsNullOrEmpty(topExists) || Convert.ToBoolean(topExists));
                    ecoAutoreceiveWindow.ShowInTaskbar = false;
                    ecoAutoreceiveWindow.Topmost = true;
                    ecoAutoreceiveWindow.Background.Opacity = .7;
                    ecoAutoreceiveWindow.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("serviceWindow", "EcoAutoreceive出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                throw (ex);
            }
        }
        /// <summary>
        /// 打开外卖订单配送弹窗
        /// </summary>
        /// <param name="ecoNo">饿了么（ele）、美团（mt）、百度外卖（bd）、微餐厅(wcying)、微旺（weiwang）、京东(jd)、阿里（ali）</param>
        /// <param name="orderIds">订单ID</param>
        private void EcoDelivery(string EcoNos, string orderids, string outorderid)
        {
            // Same window and privilege checks as EcoAutoreceive. It opens the delivery dialog for
            // the given platform code and order ids and rethrows after logging.
            try
            {
                Window currentwindow;
                currentwindow = Global.GetCurrentWindow();
                if (currentwindow == null) { return; }
                //判断是否为登录窗口
                if (currentwindow.Name.ToLower() == "SystemLogin".ToLower() || BasicsStaticInformationClass.DeblockingBool) { return; }
                if (APICommons.ValidatePrivilege("Single") || APICommons.ValidatePrivilege("Reject"))
                {
                    DeliveryWindow deliveryWindow = new DeliveryWindow(EcoNos, orderids, outorderid);
                    deliveryWindow.ShowInTaskbar = false;
                    deliveryWindow.Topmost = true;
                    deliveryWindow.Background.Opacity = .7;
                    deliveryWindow.ShowDialog();

                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("serviceWindow", "EcoDelivery:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                throw (ex);
            }
        }



        /// <summary>
        /// 强制退出消息
        /// </summary>
        /// <param name="loginNos">当前用户登录账号</param>
        /// <param name="snKeys">当前登录账号的令牌值</param>
        /// <param name="msgContents">消息提示内容</param>
        private void GetUserOut(string loginNos, string snKeys, string msgContents)
        {
            // Shows the message only when loginNos is the current login, then returns to the main
            // window rather than to login. Unlike the other forced dialogs it clears
            // Public.IsListener, which lets later forced-logout dialogs show again.
            try
            {
                String Imsg = msgContents;
                if (Public.LoginNo == loginNos)
                {
                    MsgBox mb = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Imsg, MsgBoxButton.OK, MsgBoxImage.Information);
                    mb.Topmost = true;
                    mb.ShowInTaskbar = false;
                    Public.IsListener = false;
                    mb.ShowDialog();
                    Global.BackToMainWindow();
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("serviceWindow", "GetUserOut出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace + msgContents);
                throw (ex);
            }
        }


        /// <summary>
        /// 外卖有新订单声音提醒
        /// </summary>
        private void newOrderRemind()
        {
            // The new-order sound plays only for users with the "Single" or "Reject" privilege and
            // only when take-out voice is enabled.
            try
            {
                if (APICommons.ValidatePrivilege("Single") || APICommons.ValidatePrivilege("Reject"))
                {
                    if (Public.isTakeOutFoodVoice)
                    {
                        PublicClass.SoundPlayer(AlertSound.newEcoOrder, null);
                    }
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("serviceWindow", "newOrderRemind出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 设置微信扫码点餐
        /// </summary>
        /// <param name="weixOrderreceiveString"></param>
        /// <param name="receiveStrings"></param>
        /// <returns></returns>
        private string weixorderReceive(string weixOrderreceiveString, string[] receiveStrings)
        {
            // The popup appears only when field 1, in lower case, differs from the stored key. The
            // returned value becomes the new stored key. For example "T01" followed by "t01" shows
            // one popup.
            try
            {
                if (weixOrderreceiveString != receiveStrings[1].ToLower())
                {
                    weixOrderreceiveString = receiveStrings[1].ToLower();

                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        WeiXinOrderMsgPopupClass.Show();
                    }));
                }
                return weixOrderreceiveString;
            }
            catch(Exception ex)
            {
                Api.WriteLog("serviceWindow", "weixorderReceive:"+ ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                throw (ex);
            }
        }
        /// <summary>
        /// 美团饿了么微餐厅微旺拒单
        /// </summary>
        /// <param name="model"></param>
        private void RefuseDelivery(setwaimaiorderReturnsClass model)
        {
            // Shows the refusal popup on the UI thread over the current window. Errors are logged
            // and rethrown.
            try
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    TakeOutFoodPopupRefuseClass.Show(Global.GetCurrentWindow(),model);
                }));
            }
            catch (Exception ex)
            {
                Api.WriteLog("serviceWindow", "thirdpartycancellationofdelivery:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                throw (ex);
            }
        }

        /// <summary>
        /// 微信扫码点餐
        /// </summary>
        /// <param name="receiveStringsObj"></param>
        private void weixordercheckout(object receiveStringsObj)
        {
            // Runs on a pool thread until the queue is empty. For each entry it plays one sound
            // per digit of field 1, then the checkout sound, removes the entry and waits 4
            // seconds. TTsStar is cleared when the queue is empty, so DoWork may start a new
            // worker.
            try
            {
                while (receiveStringsTTsList.Count > 0)
                {
                    List<string> objwav = new List<string>();
                    // The regex adds a space after every digit except a final one, and the result
                    // is split on spaces. "305" becomes ["3","0","5"] and plays 3.wav, 0.wav and
                    // 5.wav. "A12" becomes ["A1","2"], and only 2.wav plays, because "A1" matches
                    // no case.
                    string[] array = Regex.Replace(receiveStringsTTsList[0][1].Trim(), @"(\d{1}(?!$))", "$1 ").Split(' ');
                    for (int i = 0; i < array.Length; i++)
                    {
                        switch (array[i])
                        {
                            case "0":
                                objwav.Add("0.wav");
                                break;
                            case "1":
                                objwav.Add("1.wav");
                                break;
                            case "2":
                                objwav.Add("2.wav");
                                break;
                            case "3":
                                objwav.Add("3.wav");
                                break;
                            case "4":
                                objwav.Add("4.wav");
                                break;
                            case "5":
                                objwav.Add("5.wav");
                                break;
                            case "6":
                                objwav.Add("6.wav");
                                break;
                            case "7":
                                objwav.Add("7.wav");
                                break;
                            case "8":
                                objwav.Add("8.wav");
                                break;
                            case "9":
                                objwav.Add("9.wav");
                                break;
                        }
                    }
                    objwav.Add("WxAutoCheckout.wav");
                    PublicClass.SoundPlayer(AlertSound.WxAutoCheckout, objwav);

                    // Removal happens after playback, so an entry DoWork appends during playback
                    // waits for the next pass of the loop.
                    if (receiveStringsTTsList.Count > 0)
                    {
                        receiveStringsTTsList.RemoveAt(0);
                    }

                    // The 4-second pause keeps one announcement from overlapping the next.
                    Thread.Sleep(1000 * 4);
                }
                TTsStar = false;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 初始化无线服务
        /// </summary>
        private void InitTerminalService()
        {
            // IsStartTerminal decides whether this terminal runs the wireless service. When it
            // does and the service is not yet running, every process with the terminal's name is
            // killed and a fresh copy is started with seven space-separated arguments. The
            // arguments are the API URL, this window's handle, BLType, the print flag, two more
            // API URLs and KdsStartup. Subscribers get "Start" on launch and "Close" when the
            // process exits.
            try
            {
                IsStartTerminal();
                if (Public.StartTerminal && !Public.StartedTerminal)
                {
                    foreach (var item in Process.GetProcessesByName("PelvaVia.Catering.UIs.WpfTerminal"))
                    {
                        item.Kill();//结束进程
                    }

                    string myExeFolderPath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
                    // The path is the parent of the application folder plus "\Terminal\…". A base
                    // directory of "D:\Pos\App\" is trimmed to "D:\Pos\App", cut to "D:\Pos", and
                    // becomes "D:\Pos\Terminal\PelvaVia.Catering.UIs.WpfTerminal.exe".
                    string terminal_path = myExeFolderPath.Substring(0, myExeFolderPath.LastIndexOf(Path.DirectorySeparatorChar)) + "\\Terminal\\PelvaVia.Catering.UIs.WpfTerminal.exe";
                    WindowInteropHelper windowInteropHelper = new WindowInteropHelper(this);
                    // This handle exists because the constructor called Show before Hide. The
                    // terminal process receives it as an integer argument.
                    IntPtr posHandle = windowInteropHelper.Handle;
                    string apiurl = APICommons.GetApiUrl();
                    string wxapiurl = APICommons.GetWXApiUrl();
                    string alapiurl = APICommons.GetALApiUrl();
                    Process process = new Process();
                    process.StartInfo.FileName = terminal_path;//待执行
                    process.StartInfo.Arguments = string.Format("{0} {1} {2} {3} {4} {5} {6}",
                        apiurl,
                        posHandle.ToInt32(),
                        Public.BLType,
                        Public.BLPrePrintOrCustomerFlag,
                        wxapiurl,
                        alapiurl,
                        Public.KdsStartup);
                    process.StartInfo.WindowStyle = ProcessWindowStyle.Minimized;
                    Public.StartedTerminal = process.Start();
                    process.StartInfo.WindowStyle = ProcessWindowStyle.Minimized;
                    if (Public.StartedTerminal)
                    {
                        this.DoWorkEvent(new string[] { "Start" });
                    }
                    else
                    {
                        // A false return from Process.Start is only logged. StartedTerminal stays
                        // false, so a later call tries again.
                        Api.WriteLog("serviceWindow", Application.Current.TryFindResource("str_Wirelessservicefailedtostart").ToString() + process.StartInfo.Arguments);
                    }
                    if (process != null)
                    {
                        // EnableRaisingEvents must be true for Exited to fire. The handler runs on
                        // a thread-pool thread, so "Close" subscribers are called off the UI
                        // thread.
                        process.EnableRaisingEvents = true;
                        process.Exited += new EventHandler((object s, EventArgs e) =>
                        {
                            try
                            {
                                // Clearing the flag lets the next InitTerminalService call launch
                                // the service again.
                                Public.StartedTerminal = false;
                                this.DoWorkEvent(new string[] { "Close" });
                            }
                            catch (Exception ex)
                            {
                                Api.WriteLog("serviceWindow", "pro_Exited出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                            }
                        });
                    }
                }
            }
            catch (Exception exception)
            {
                Api.WriteLog("serviceWindow", "[Error]InitTerminalService:" + exception.Source + exception.InnerException + exception.Message + exception.StackTrace);
            }
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            // The window handle now exists, so the message hook for the terminal's handle
            // registration can be installed.
            base.OnSourceInitialized(e);
            this.win_SourceInitialized(this, e);
        }

        /// <summary>
        /// Takes the handle and parameters as 32-bit ints, matching Pos_Handle and the int values
        /// below.
        /// </summary>
        [DllImport("User32.dll")]
        private static extern int SendMessage(int hWnd, int Msg, int wParam, int lParam);
        /// <summary>
        /// 当前窗口句柄
        /// </summary>
        public int Pos_Handle = 0;
        /// <summary>
        /// Message id used both ways: WndProc listens for it, and the Show, Hide and Close methods
        /// send it to Pos_Handle.
        /// </summary>
        const int POS_H = 1281;
        /// <summary>
        /// 无线服务显示在最上方
        /// </summary>
        public void ShowTerminalServiceWindow()
        {
            try
            {
                // Sends POS_H with wParam 0 and lParam 19. Only the lParam value differs between
                // this method and the two below.
                SendMessage(Pos_Handle, POS_H, 0, 19);
            }
            catch (Exception exception)
            {
                Api.WriteLog("ServiceWindow", "[Error]ShowTerminalServiceWindow:" + exception.Source + exception.InnerException + exception.Message + exception.StackTrace);
            }
        }
        /// <summary>
        /// 无线服务显示
        /// </summary>
        private void HideTerminalServiceWindow()
        {
            try
            {
                // Same message, with lParam 18.
                SendMessage(Pos_Handle, POS_H, 0, 18);
            }
            catch (Exception exception)
            {
                Api.WriteLog("ServiceWindow", "[Error]HideTerminalServiceWindow:" + exception.Source + exception.InnerException + exception.Message + exception.StackTrace);
            }
        }
        /// <summary>
        /// 关闭无线服务
        /// </summary>
        private void CloseTerminalService()
        {
            try
            {
                // Same message, with lParam 20. acw calls this when the window closes.
                SendMessage(Pos_Handle, POS_H, 0, 20);
            }
            catch (Exception exception)
            {
                Api.WriteLog("ServiceWindow", "[Error]CloseTerminalService:" + exception.Source + exception.InnerException + exception.Message + exception.StackTrace);
            }
        }


        #region 呼叫器

        private void win_SourceInitialized(object sender, EventArgs e)
        {
            // The hook can be installed only after the HwndSource exists. A null source means no
            // window handle yet, and the hook is skipped.
            var helper = PresentationSource.FromVisual(this) as HwndSource;
            if (helper != null)
                helper.AddHook(new HwndSourceHook(WndProc));
        }
        /// <summary>
        /// Records the terminal's window handle from POS_H messages. wParam 1 always replaces
        /// Pos_Handle with lParam, and any other wParam sets it only while it is still 0. Example:
        /// (0, 500) stores 500, a later (0, 600) keeps 500, and (1, 600) stores 600. handled is
        /// never set, so every message still goes on to default processing.
        /// </summary>
        protected virtual IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == POS_H)
            {
                if (wParam.ToInt32() == 1)
                {
                    Pos_Handle = lParam.ToInt32();
                }
                if (Pos_Handle == 0)
                {
                    Pos_Handle = lParam.ToInt32();
                }
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// 判断是否无线
        /// </summary>
        private void IsStartTerminal()
        {
            // Asks the server for base stations bound to this machine's IPv4 addresses.
            // StartTerminal becomes true only when the reply code is "0", the list is non-empty,
            // all stations share one basestationtype, both device texts are non-empty and all
            // three files are written. When the stations' types differ, no branch assigns
            // StartTerminal, so it keeps its previous value.
            Api.WriteLog("ServiceWindow", "无线IP地址：" + Public.LocalIpV4HostIP);

            // Folder that receives the three configuration text files written below.
            string TxtFilePath = DirectoryUtil.GetAppParentPath(1) + "\\Terminal\\TXT";

            PrinterClass printerClass = new PrinterClass();
            printerClass.computerip = new List<string>();
            printerClass.computerip.AddRange(Public.LocalIpV4HostIPList);

            string code = "";
            BasestationsModel basestationsModel = new OperateService().GetBaseStation(printerClass, false);
            if (basestationsModel != null)
            {
                code = basestationsModel.code;
            }
            if (code == "0")
            {
                List<basestations> basestationsList = basestationsModel.list;

                if (basestationsList != null && basestationsList.Count > 0)
                {
                    int BaseType = basestationsList[0].basestationtype;
                    // Read from the first station before the type check, so these two values are
                    // set even when the stations have mixed types.
                    Public.BLPrePrintOrCustomerFlag = basestationsList[0].printcustomerorrecoverflag;
                    Public.KdsStartup = basestationsList[0].kdsstartup;

                    bool BaseDieferentTypes = false;
                    // Starts at index 1 because station 0 supplies the reference type. The first
                    // mismatch ends the scan.
                    for (int i = 1; i < basestationsList.Count; i++)
                    {
                        if (basestationsList[i].basestationtype != BaseType)
                        {
                            BaseDieferentTypes = true;
                            break;
                        }
                    }

                    if (!BaseDieferentTypes)
                    {
                        #region 生成无线终端
                        Public.BLType = basestationsList[0].basestationtype;
                        Public.BLPrePrintOrCustomerFlag = basestationsList[0].printcustomerorrecoverflag;
                        Public.KdsStartup = basestationsList[0].kdsstartup;
                        string basestationText = "";

                        string orderDeviceText = "";
                        for (int i = 0; i < basestationsList.Count; i++)
                        {
                            // One "number port" line per station. A station numbered B1 on port 3
                            // adds "B1 3\r\n".
                            basestationText = basestationText + basestationsList[i].basestationno + " " + basestationsList[i].port + "\r\n";

                            List<mealorder> mealorderlist = basestationsList[i].mealorderlist;
                            for (int j = 0; j < mealorderlist.Count; j++)
                            {
                                // Types 3 and 4 write two columns per device, device number and
                                // station number. Every other type adds zdtype and kdsparameters
                                // as third and fourth columns.
                                if (Public.BLType == 3 || Public.BLType == 4)
                                {
                                    orderDeviceText = orderDeviceText + mealorderlist[j].basestationdeviceno + " " + mealorderlist[j].basestationno + "\r\n";
                                }
                                else
                                {
                                    orderDeviceText = orderDeviceText + mealorderlist[j].basestationdeviceno + " " + mealorderlist[j].basestationno + " " + mealorderlist[j].zdtype + " " + mealorderlist[j].kdsparameters + "\r\n";
                                }
                            }
                        }

                        if (basestationText != "" && orderDeviceText != "")
                        {
                            try
                            {
                                // Trailing line breaks are trimmed, so none of the files ends with
                                // an empty line.
                                FileUtil.CreateAndWriteText(TxtFilePath + "\\酒店名称.txt", Public.OgnName.TrimEnd('\r', '\n'));
                                FileUtil.CreateAndWriteText(TxtFilePath + "\\基站.txt", basestationText.TrimEnd('\r', '\n'));
                                FileUtil.CreateAndWriteText(TxtFilePath + "\\点菜机.txt", orderDeviceText.TrimEnd('\r', '\n'));


                                Public.StartTerminal = true;
                            }
                            catch (Exception)
                            {
                                Public.StartTerminal = false;
                            }
                        }
                        else
                        {
                            Public.StartTerminal = false;
                        }
                    }
                    #endregion

                }
                else
                {
                    Public.StartTerminal = false;
                }

            }
            else
            {
                Public.StartTerminal = false;
            }




        }

        /// <summary>
        /// 开启呼叫功能
        /// </summary>
        void InitCallingDevice()
        {

            // Loads the calling-device list. Public.CallingDeviceStart is only ever set to true
            // here, so a true value set earlier stays even when the list comes back empty.
            BasicsStaticInformationClass.GetCallingDeviceVoid();
            if (BasicsStaticInformationClass.getCallingDeviceCls != null && BasicsStaticInformationClass.getCallingDeviceCls.Count > 0)
            {
                Public.CallingDeviceStart = true;
            }
            if (Public.CallingDeviceStart)
            {
                if (BasicsStaticInformationClass.getCallingDeviceCls.Count > 0)
                {
                    string strErrMsg = "";
                    // Any earlier port is closed and disposed first. Errors, such as a port that
                    // was never opened, are ignored so the reopen below still runs.
                    try
                    {
                        ComPortClass.serialPort.Close();
                        ComPortClass.serialPort.Dispose();
                    }
                    catch
                    {
                    }

                    // Opens the first device's port. beeperporttype 4 gives "COM4". The error text
                    // written to strErrMsg is not checked.
                    ComPortClass.ComPort("COM" + BasicsStaticInformationClass.getCallingDeviceCls[0].beeperporttype.ToString().Trim(), BasicsStaticInformationClass.getCallingDeviceCls[0].portbaudrate, out strErrMsg);
                }




                // A 2-second AutoReset timer polls for table calls. The handler stops it while
                // working and restarts it afterwards.
                CallingDeviceTimer.Elapsed += CallingDeviceTimer_Elapsed;
                CallingDeviceTimer.AutoReset = true;
                CallingDeviceTimer.Interval = 2000; //设置定时时间  
                CallingDeviceTimer.Enabled = true; //使用Enable属性来控制是否执行  
                CallingDeviceTimer.Start();
                Api.WriteLog("ServiceWindow", "开启呼叫器功能");
            }
            else
            {
                Api.WriteLog("ServiceWindow", "没有开启呼叫器功能");
            }


        }

        void CallingDeviceTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Runs on a thread-pool thread, so every UI action goes through
            // Dispatcher.BeginInvoke. The timer is stopped first so a slow request is not
            // overlapped by the next Elapsed event. Only the first call in the returned list is
            // handled per tick. It goes to the device first and is reported to the server only if
            // the device call succeeds.
            try
            {
                CallingDeviceTimer.Stop();
                CallingDeviceTimer.Enabled = false;
                String response = CallingGetDataClass.GetData();
                if (response.Length > 0)
                {
                    Api.WriteLog("ServiceWindow", "tablecall.query接口返回" + response);
                    JsonSerializerSettings jsetting = new JsonSerializerSettings();
                    jsetting.NullValueHandling = NullValueHandling.Ignore;//若使用Newtonsoft.Json解析，则作此设置即可
                    // The response is parsed as a JSON object and its code field decides the
                    // branch. A code other than "0" shows the msg field to the user.
                    JObject jo = (JObject)JsonConvert.DeserializeObject(response, jsetting);
                    if (jo.Property("code") != null)
                    {
                        if (jo["code"].ToString() == "0")
                        {
                            if (jo.Property("list") != null && jo["list"].ToString() != null)
                            {
                                List<getTableCallClass> tableCalls = Classloc.DeserializeJsonToList<getTableCallClass>(jo["list"].ToString());
                                // The first entry must carry a non-empty cid, or the tick ends
                                // without calling anything.
                                if (tableCalls != null && tableCalls.Count > 0 && tableCalls[0].cid != null && tableCalls[0].cid.Length > 0)
                                {
                                    if (BasicsStaticInformationClass.getCallingDeviceCls.Count > 0)
                                    {
                                        string errMsg = "";
                                        String sqlStr = "";
                                        CallingDeviceCls.CallingTableNo(BasicsStaticInformationClass.getCallingDeviceCls[0], tableCalls[0].tableno, ref errMsg);
                                        // A non-empty errMsg from the device skips the server
                                        // update and shows the device error.
                                        if (!String.IsNullOrEmpty(errMsg))
                                        {
                                            this.Dispatcher.BeginInvoke(new Action(() =>
                                            {
                                                new SimpleReminder(errMsg).Show();
                                                Api.WriteLog("ServiceWindow", "呼叫器硬件接口返回失败" + errMsg);
                                            }));
                                        }
                                        else
                                        {
                                            PelvaVia.Catering.Models.Common.ApiModel model = new PelvaVia.Catering.Models.Common.ApiModel();
                                            UpgradeAndSearchService upgradeAndSearchService = new UpgradeAndSearchService();
                                            model = upgradeAndSearchService.GetTablecallUpdate(tableCalls[0]);
                                            // A null reply leaves sqlStr empty, which is not "0",
                                            // so the user sees the empty message and the log
                                            // records the null model.
                                            if (model != null)
                                            {
                                                errMsg = model.msg;
                                                sqlStr = model.code;
                                            }

                                            if (sqlStr != "0")
                                            {
                                                this.Dispatcher.BeginInvoke(new Action(() =>
                                                {
                                                    new SimpleReminder(errMsg).Show();
                                                    Api.WriteLog("ServiceWindow", "tablecall.update接口返回" + JsonConvert.SerializeObject(model));
                                                }));
                                            }

                                        }
                                    }
                                    else
                                    {
                                        this.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            new SimpleReminder(Application.Current.TryFindResource("str_Callerdevicenotset").ToString()).Show();
                                            Api.WriteLog("ServiceWindow", "未设置呼叫器设备"); 
                                        }));
                                    }
                                }
                            }
                            else
                            {
                                Api.WriteLog("ServiceWindow", "tablecall.query接口返回1" + response);
                            }
                        }
                        else
                        {
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                new SimpleReminder(jo["msg"].ToString()).Show();
                            }));

                            Api.WriteLog("ServiceWindow", "tablecall.query接口返回" + response);
                        }
                    }
                    response = "";
                }
                // Restarts the timer on success, whatever the response held.
                if (CallingDeviceTimer.Enabled == false)
                {
                    CallingDeviceTimer.Start();
                    CallingDeviceTimer.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("ServiceWindow", "CallingDeviceTimer_Elapsed出错" + ex.Message + ex.StackTrace);
                // The catch restarts the timer as well, so one bad response does not stop polling.
                if (CallingDeviceTimer.Enabled == false)
                {
                    CallingDeviceTimer.Start();
                    CallingDeviceTimer.Enabled = true;
                }
            }
        }

        #endregion

        public void InitEcoService()
        {
            try
            {
                // ecotype 0 turns take-out polling off. Any other value turns it on and clears
                // EcoTimeStat, so the GetInstance condition below holds whenever ecotype is not 0.
                if (Public.ecotype == 0)
                {
                    dTimerTickClass.TakeOutFoodEnable = false;
                }
                else
                {
                    dTimerTickClass.TakeOutFoodEnable = true;
                    getfromWindowFlagClass.EcoTimeStat = false;
                }
                if (dTimerTickClass.TakeOutFoodEnable && !getfromWindowFlagClass.EcoTimeStat)
                {
                    dTimerTickClass.GetInstance();
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("ServiceWindow", "TakeOutGetWaiMaiIsOpen出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        #region 超时
        /// <summary>
        /// 初始化超时提醒
        /// </summary>
        void InitTickTimeoutReminder()
        {
            // Enables the reminder ticks and clears the "popup open" and "confirmed" flags before
            // the first tick.
            getfromWindowFlagClass.TimeoutReminderTickBool = true;
            getfromWindowFlagClass.TimeoutReminderBool = false;
            getfromWindowFlagClass.TimeoutReminderSureBool = false;
            timeoutReminderTimer.Tick += new EventHandler(this.timeoutReminderTimer_Tick);
            timeoutReminderTimer.Interval = new TimeSpan(0, 0, 5);
            timeoutReminderTimer.Start();
        }

        void timeoutReminderTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Only runs when parentchildflag is 1 and ticks are enabled. The timer is stopped
                // while the list is fetched on the UI thread, so ticks do not pile up behind a
                // slow request. The popup is queued with BeginInvoke and the timer restarted.
                if (Public.parentchildflag == 1 && getfromWindowFlagClass.TimeoutReminderTickBool)
                {
                    timeoutReminderTimer.Stop();

                    GetTimeoutReminderList();
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        OpenTimeoutReminderPopup();
                    }));
                    timeoutReminderTimer.Start();
                }
            }
            catch (Exception ex)
            {
                timeoutReminderTimer.Stop();
                // After an error the timer restarts only if ticks are still enabled.
                if (getfromWindowFlagClass.TimeoutReminderTickBool)
                    timeoutReminderTimer.Start();
                Api.WriteLog("ServiceWindow", "timeoutReminderTimer_Tick出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 打开倒计时时控菜消息通知
        /// </summary>
        private void OpenTimeoutReminderPopup()
        {
            try
            {
                // Shows the head of the reminder list when no reminder popup is open. This method
                // only reads TimeoutReminderBool and only clears TimeoutReminderSureBool.
                if (!getfromWindowFlagClass.TimeoutReminderBool && getfromWindowFlagClass.timeoutReminderList.Count > 0)
                {
                    // A confirmed head is removed before the next one is shown, and the
                    // confirmation is cleared so the following entry is not removed too early.
                    if (getfromWindowFlagClass.TimeoutReminderSureBool)
                    {
                        getfromWindowFlagClass.timeoutReminderList.RemoveAt(0);
                        getfromWindowFlagClass.TimeoutReminderSureBool = false;
                    }

                    // The local IP is stamped on the entry just before it is shown.
                    getfromWindowFlagClass.timeoutReminderList[0].addressIP = Public.LocalIpV4HostIP;
                    TimeoutReminderPopupClass.Show(getfromWindowFlagClass.timeoutReminderList[0]);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 获取倒计时时控菜列表
        /// </summary>
        void GetTimeoutReminderList()//限时控菜
        {
            try
            {
                // Merges the server's reminders into getfromWindowFlagClass.timeoutReminderList by
                // billid. Bills not yet held are appended, held ones are left unchanged, and held
                // bills the server no longer returns stay. Example: held [A, B], server [B, C],
                // result [A, B, C]. An empty held list is replaced by the server's list object
                // itself.
                bool stat = false;
                List<TimeoutReminderClass> newtimeoutReminderList = new List<TimeoutReminderClass>();

                String code = "";
                String msg = "";
                OffspringService offspringService = new OffspringService();
                TimeoutReminderClassModel timeoutReminderClassModel = offspringService.GetTickMsgget();
                if (timeoutReminderClassModel != null)
                {
                    code = timeoutReminderClassModel.code; msg = timeoutReminderClassModel.msg;
                }
                if (code == "0")
                {
                    List<TimeoutReminderClass> timeoutReminderList = timeoutReminderClassModel.list;
                    if (getfromWindowFlagClass.timeoutReminderList.Count > 0)
                    {
                        for (int i = 0; i < timeoutReminderList.Count; i++)
                        {
                            // stat is rewritten on each comparison, and a match ends the loop with
                            // stat true. After the loop it is true only if some held entry shares
                            // the billid.
                            for (int j = 0; j < getfromWindowFlagClass.timeoutReminderList.Count; j++)
                            {
                                if (timeoutReminderList[i].billid == getfromWindowFlagClass.timeoutReminderList[j].billid)
                                {
                                    stat = true;
                                    break;
                                }
                                else
                                {
                                    stat = false;
                                }

                            }
                            if (!stat)
                            {
                                newtimeoutReminderList.Add(timeoutReminderList[i]);
                            }
                        }

                        for (int i = 0; i < newtimeoutReminderList.Count; i++)
                        {
                            getfromWindowFlagClass.timeoutReminderList.Add(newtimeoutReminderList[i]);
                        }
                    }
                    else
                    {
                        getfromWindowFlagClass.timeoutReminderList = timeoutReminderList;
                    }
                }
                else
                {
                    Api.WriteLog("ServiceWindow", "tick.msgsget出错:" + msg);

                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("ServiceWindow", "GetTimeoutReminderList出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }

        }
        #endregion
        #region 打印服务异常处理
        /// <summary>
        /// 打印服务异常处理
        /// </summary>
        private void InitExceptionalPrinterTimer()
        {
            // Checks for abnormal print tasks every 30 seconds.
            exceptionalPrinterTimer.Tick += new EventHandler(this.ExceptionalPrinterHandle);
            exceptionalPrinterTimer.Interval = new TimeSpan(0, 0, 30);
            exceptionalPrinterTimer.Start();
        }


        /// <summary>
        /// Set on the first detection of abnormal tasks so the sound and dialog come once, not
        /// every 30 seconds. It is cleared only when the dialog closes with a false result.
        /// </summary>
        private bool isOpenExceptionalPrinterWindow = false;
        /// <summary>
        /// Checks for abnormal print tasks, except on the login windows or when PostOrGetSwitchBool
        /// is false. Unread tasks (query argument 1) turn the printer icon to the error image with
        /// their count, play the sound once and may open the task dialog. With none unread, a
        /// second query (argument 0) sets the icon by its count. A call with null sender and e
        /// reports read tasks with isBlock true, and a timer tick uses false.
        /// </summary>
        public void ExceptionalPrinterHandle(object sender, EventArgs e)
        {
            try
            {
                String currentWindowName = "";
                // The current window's name is read on the UI thread. An empty name passes the
                // login-window check.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    Window currentwindow = Global.GetCurrentWindow();
                    if (currentwindow != null)
                    {
                        currentWindowName = currentwindow.Name;
                    }
                }));
                if (currentWindowName.ToLower() != "SystemLogin".ToLower() && currentWindowName.ToLower() != "loginwin2".ToLower() && getfromWindowFlagClass.PostOrGetSwitchBool)
                {

                    ExceptionalPrinterModel model = printerService.GetExceptionalPrinters(1);
                    if (model != null && model.code == "0"
                        && model.list != null)
                    {
                        if (model.list.Count > 0)
                        {
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                printerWindowService.SetPrinterImage(new BitmapImage(new Uri(@"/PelvaVia.Catering.Images;component/dayinbaocuo.png", UriKind.Relative)), "1", model.list.Count);
                                if (!isOpenExceptionalPrinterWindow)
                                {
                                    isOpenExceptionalPrinterWindow = true;
                                    if (Public.PrintTaskAbnormalVoiceReminderBool)
                                    {
                                        PublicClass.SoundPlayer(AlertSound.PrintError, null);
                                    }
                                    // A zero setting returns before the dialog, leaving
                                    // isOpenExceptionalPrinterWindow true. Later ticks then only
                                    // refresh the icon.
                                    if (Public.IsOpenExceptionalPrinter == 0)
                                    {
                                        return;
                                    }
                                    kitchenPrintErrWindow kitchenPrintErrWindow = new kitchenPrintErrWindow(model.list);
                                    kitchenPrintErrWindow.ShowInTaskbar = false;
                                    kitchenPrintErrWindow.Topmost = true;
                                    kitchenPrintErrWindow.Background.Opacity = .7;
                                    // ShowDialog returns bool?, and only an explicit false clears
                                    // the flag. A true or null result keeps it set.
                                    var status = kitchenPrintErrWindow.ShowDialog();
                                    if (status == false)
                                    {
                                        isOpenExceptionalPrinterWindow = false;
                                    }
                                    // Reset to 0 after the first dialog, so later detections skip
                                    // the dialog until something sets it again.
                                    Public.IsOpenExceptionalPrinter = 0;
                                    if (sender == null && e == null)
                                    {
                                        SendPrinterID(model.list);
                                    }
                                    else
                                    {
                                        SendPrinterID(model.list, false);
                                    }
                                }
                            }));
                        }
                        else
                        {
                            model = printerService.GetExceptionalPrinters(0);
                            if (model != null && model.code == "0" && model.list != null)
                            {
                                this.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    if (model.list.Count > 0)
                                    {
                                        printerWindowService.SetPrinterImage(new BitmapImage(new Uri(@"/PelvaVia.Catering.Images;component/dayinbaocuo.png", UriKind.Relative)), "1", model.list.Count);
                                    }
                                    else
                                    {
                                        printerWindowService.SetPrinterImage(new BitmapImage(new Uri(@"/PelvaVia.Catering.Images;component/dayin.png", UriKind.Relative)), "0", model.list.Count);
                                    }
                                }));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("ServiceWindow,", "ExceptionalPrinterHandle出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 发送已读打印任期到服务器
        /// </summary>
        /// <param name="printers"></param>
        private void SendPrinterID(List<getExceptionalPrintersClass> printers, bool isBlock = true)
        {
            // Sends the ids of the shown tasks to the server as a comma-separated list. Ids 5, 7
            // and 9 become "5,7,9", and an empty list sends an empty string. A null reply or any
            // code other than "0" shows the message in a modal reminder, and exceptions are only
            // logged.
            string msg = "";
            string code = "";
            string printerIds = "";
            StringBuilder sb = new StringBuilder();
            try
            {

                for (int i = 0; i < printers.Count; i++)
                {
                    sb.Append(printers[i].printerinfoid);
                    if (i + 1 < printers.Count)
                    {
                        sb.Append(",");
                    }
                }
                printerIds = sb.ToString();
                ReceiveExceptionPrint receiveExceptionPrint = new ReceiveExceptionPrint();
                receiveExceptionPrint.printerinfoid = printerIds;
                // isBlock is passed through to GetExceptionprintReceive unchanged.
                ApiModel model = new PrintService().GetExceptionprintReceive(receiveExceptionPrint, isBlock);
                if (model != null)
                {
                    code = model.code;
                    msg = model.msg;
                }
                if (code != "0")
                {
                    new PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder(msg).ShowDialog();
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("ServiceWindow,", "SendPrinterID出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        private void acw(object s, System.ComponentModel.CancelEventArgs e)
        {
            // Closing handler. It disposes the tray icon, electronic scale, guest display,
            // fingerprint reader and broker, asks the wireless terminal to close, and stops
            // timers. Exceptions are swallowed, and a failing step skips every step after it.
            try
            {
                notifyIcon.Dispose();
                // The scale is released only when ElectronicScaleDev is 1, using the first
                // configured scale.
                if (Public.ElectronicScaleDev == 1)
                {
                    string strErrMsg = "";
                    PublicClass.ElectronicScaleCls.ElectronicScaleCls.destoryComm(Public.gElectronicScaleCls[0], out strErrMsg);
                }

                //销毁客显
                if (Public.GuestDisplay)
                {
                    GuestDisplayService.Instance.Dispose();
                }

                FingerprintService.Instance.Dispose();
                //销毁mq
                MessageBroker.Instance.Dispose();
                //关闭无线
                CloseTerminalService();
                //定时器退出
                clearTimer.Stop();
                CallingDeviceTimer.Stop();
                timeoutReminderTimer.Stop();
                exceptionalPrinterTimer.Stop();
                posUseLogTimer.Stop();
                // The intelligence device is released only when it is enabled and was initialised
                // (intelligencetypeInit 1), using the first list entry.
                if (Public.IntelligencetypeIsOpenBool && Public.intelligencetypeInit == 1)
                {
                    PublicClass.intelligenceTypeInfrastru.intelligenceDiskCommons.IntelligenceDiskDisPose(Public.intelligenceTypeList[0]);
                }
            }
            catch { }
        }
    }
}
