/*
 * Runs a hidden window that links an external wireless terminal process, a backend service and KDS
 * devices through window messages and text files in the TXT folder. WndProc receives message 1280
 * from that process. It reads the numbered request file T{n}.txt, passes it to a business class
 * chosen by its 4-character command, writes the reply to R{n}.txt and then signals the same slot
 * back. When KDS is enabled, a 3-second timer fetches pending tasks per station, asks the wireless
 * process for each device's status, writes BLTX.txt and waits for WndProc to set KdsStart or clear
 * bStart from the replies, so the timer thread and the message hook share those flags and the
 * current-task fields. Startup checks the licence, and then Loaded launches the wireless
 * executable with this window's handle and loads the user, dish and table caches on a pool thread.
 * A panel button regenerates the menu and table text files on another pool thread and reports the
 * outcome in a dialog.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Threading;
using System.IO;
using System.Text;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.UIs.WpfTerminal.Api;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using PelvaVia.Catering.UIs.WpfTerminal.Biz;
using System.Data;
using PelvaVia.Catering.UIs.WpfTerminal.Utils;
using WebUtils = PelvaVia.Catering.UIs.WpfTerminal.Utils.WebUtils;
using PelvaVia.Catering.Licenses;
using PelvaVia.Catering.Models;
using System.Timers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.UIs.WpfTerminal
{
    /// <summary>
    /// StartWindow.xaml 的交互逻辑
    /// </summary>
    public partial class StartWindow : Window
    {
        #region 全局变量
        /// <summary>
        /// Root folder for every exchange file. The trailing backslash lets callers append bare
        /// names such as "T1.txt" or "BLTX.txt".
        /// </summary>
        static string sPath = AppDomain.CurrentDomain.BaseDirectory + "TXT\\";
        /// <summary>
        /// 反馈给无线的消息值
        /// </summary>
        const int WM_H = 1280;
        /// <summary>
        /// 无线进程句柄
        /// </summary>
        int Wx_Handle = 0;
        /// <summary>
        /// SendMessage is synchronous and returns only after the target window has processed the
        /// message, so each reply below is signalled only once the reply file is on disk. Handles
        /// are passed as 32-bit ints.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("User32.dll", EntryPoint = "SendMessage")]
        private static extern int SendMessage(int hWnd, int Msg, int wParam, int lParam);

        /// <summary>
        /// POS消息值
        /// </summary>
        const int POS_H = 1281;
        /// <summary>
        /// POS window handle parsed from the "Pos_Handle" application property in
        /// StartWindow_Loaded.
        /// </summary>
        int Pos_Handle = 0;

        /// <summary>
        /// Tray icon built in Init. Its menu and a double-click are how the hidden window is shown
        /// again.
        /// </summary>
        private System.Windows.Forms.NotifyIcon notifyIcon;
        /// <summary>
        /// Set by CloseWin. StartWindow_Loaded checks it first and closes the window instead of
        /// launching the wireless process.
        /// </summary>
        private bool bForceToClose = false;
        /// <summary>
        /// Pending KDS tasks for the station being processed, one row per task, replaced for each
        /// station in _timer_Elapsed.
        /// </summary>
        private DataTable dtPrintInfo;
        /// <summary>
        /// True while a pushed KDS row waits for its acknowledgement. The timer thread sets it and
        /// WndProc clears it on lParam 13, so the wait loops observe it across threads.
        /// </summary>
        public bool bStart;
        private bool _timerStatus;
        /// <summary>
        /// Set once per station before its rows are processed. Both 30-second waits measure from
        /// it.
        /// </summary>
        public DateTime bStartTime;
        public DateTime bEndTime;
        /// <summary>
        /// Field separator for every KDS body line. Each field is followed by one, including the
        /// last field.
        /// </summary>
        private String FenGeFu = "#";
        /// <summary>
        /// Selects the status line that ExecDC and ExecLSC place after the header: true gives
        /// "点菜成功!" and false gives "点菜完成!".
        /// </summary>
        private Boolean IS_AUTO_CLEAR_DC = true;
        /// <summary>
        /// Id of the KDS task being pushed, kept as text and converted with Convert.ToInt32 inside
        /// the SQL helpers, so it must hold digits when they run.
        /// </summary>
        private string fdiid = "";
        /// <summary>
        /// Forwarding flag of the current task. A value of 1 makes TouTop use the device number,
        /// adds the forwarding remark to type 1 rows and sends retry overflow to status 4.
        /// </summary>
        private int fdizfflag;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, not on the UI thread. That
        /// is what lets its busy-wait loops see the updates WndProc makes.
        /// </summary>
        private System.Timers.Timer _timer = new System.Timers.Timer();
        /// <summary>
        /// Set to false once the current device times out or reports busy. That ends the row loop
        /// for the station.
        /// </summary>
        public bool DeviceStart = true;
        /// <summary>
        /// Device status from the last lParam 14 reply: -1 while waiting, 1 for a wParam of at most
        /// 1000, and 0 above that. It is reset to -1 before each status request.
        /// </summary>
        public int KdsStart = -1;
        /// <summary>
        /// kdsspare and kdsnopare come from the task row. When both are non-empty, retry overflow
        /// passes them to SQLkdsExecZF as station and device.
        /// </summary>
        private string kdsspare = "";
        private string kdsnopare = "";
        private string bydesinfo = "";
        /// <summary>
        /// Failure count per device number. The entry is removed whenever that device answers
        /// available or acknowledges a push, and CountDeviceRetry increases it on each failure.
        /// </summary>
        private Dictionary<string, int> DicDeviceStart = new Dictionary<string, int>();
        /// <summary>
        /// Device number of the current row. It is sent as wParam in the status request and is the
        /// key into DicDeviceStart.
        /// </summary>
        private string KDSdeviceno = "";
        /// <summary>
        /// kdsname and parekdsname form the remark "；kdsname--&gt;parekdsname" on type 1 rows of
        /// forwarded tasks.
        /// </summary>
        private string kdsname = "";
        private string parekdsname = "";
        #endregion

        #region 消息处理
        /// <summary>
        /// Attaches WndProc to this window's HwndSource so that custom Win32 messages reach it.
        /// Without the hook, the wireless and POS messages would not be seen.
        /// </summary>
        private void win_SourceInitialized(object sender, EventArgs e)
        {
            // The cast yields null when the window is not hosted in an HwndSource, and in that
            // case no hook is added.
            HwndSource hwndSource = PresentationSource.FromVisual(this) as HwndSource;
            if (hwndSource != null)
            {
                hwndSource.AddHook(new HwndSourceHook(WndProc));
            }
        }

        /// <summary>
        /// The native handle exists only from SourceInitialized onward, so this is the earliest
        /// point to add the hook. It also comes before Loaded, where the handle is handed to other
        /// processes.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            win_SourceInitialized(this, e);
        }

        /// <summary>
        /// Dispatches by message number: 1280 from the wireless process, 1281 from the POS, and
        /// 1282 for a licence re-check. handled is never set, so WPF still processes every message
        /// after this hook.
        /// </summary>
        protected virtual IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_H)
            {
                WriteLog(string.Format("【WXX】hwnd:{0}, msg:{1}, wParam:{2}, lParam:{3}, handled:{4}", hwnd, msg, wParam, lParam, handled));
                // The wireless process is started with this window's handle as its argument. Its
                // first WM_H message carries its own handle in lParam, and every later message is
                // a command index.
                if (Wx_Handle == 0)
                {
                    //第一次消息带来无线进程句柄
                    Wx_Handle = lParam.ToInt32();
                }
                else
                {
                    // iIndex is the slot or action number chosen by the wireless process. Values 1
                    // to 8, 10, 11, 13 and 14 are acted on, and other values are ignored.
                    int iIndex = lParam.ToInt32();
                    // Indexes 1 to 8 are terminal slots, each with its own T{n}.txt request file
                    // and R{n}.txt reply file.
                    if (iIndex >= 1 && iIndex <= 8)
                    {
                        // GetRequest fills str with every line of T{n}.txt and cmd with the
                        // trimmed first 4 characters. When it returns false, no reply message is
                        // sent for that slot.
                        string cmd = "";
                        string[] str = null;
                        // The reply message is sent only after SetFeedback has written R{n}.txt,
                        // so the wireless process never reads a partial reply.
                        if (GetRequest(ref str, ref cmd, iIndex))
                        {
                            // Several codes share one handler, for example TC and TCA, or ZDCX and
                            // ZDCA. The handler receives the full request, including its first
                            // line.
                            switch (cmd)
                            {
                                case "DL":
                                    ExecLogin(str, iIndex);
                                    SendMessage(Wx_Handle, WM_H, 0, iIndex);
                                    break;
                                case "DC":
                                    ExecDC(str, iIndex);
                                    SendMessage(Wx_Handle, WM_H, 0, iIndex);
                                    break;
                                // DX sends its own notification with lParam 0 and gets no per-slot
                                // reply.
                                case "DX":
                                    ExecDX(str, iIndex);
                                    break;
                                case "XGMM":
                                    ExecXGMM(str, iIndex);
                                    SendMessage(Wx_Handle, WM_H, 0, iIndex);
                                    break;
                                case "KT":
                                    ExecKT(str, iIndex);
                                    SendMessage(Wx_Handle, WM_H, 0, iIndex);
                                    break;
                                case "HT":
                                    ExecHT(str, iIndex);
                                    SendMessage(Wx_Handle, WM_H, 0, iIndex);
                                    break;
                                case "BT":
                                    ExecBT(str, iIndex);
                                    SendMessage(Wx_Handle, WM_H, 0, iIndex);
                                    break;
                                case "XGTT":
                                    ExecXGTT(str, iIndex);
                                    SendMessage(Wx_Handle, WM_H, 0, iIndex);
                                    break;
                                case "YDDD":
                                    ExecYDDD(str, iIndex);
                                    SendMessage(Wx_Handle, WM_H, 0, iIndex);
                                    break;
                                case "DJZD":
                                    ExecDJZD(str, iIndex);
                                    SendMessage(Wx_Handle, WM_H, 0, iIndex);
                                    break;
                                case "TC":
                                case "TCA":
                                    ExecTC(str, iIndex);
                                    SendMessage(Wx_Handle, WM_H, 0, iIndex);
                                    break;
                                case "ZDCX":
                                case "ZDCA":
                                    ExecZDCX(str, iIndex);
                                    SendMessage(Wx_Handle, WM_H, 0, iIndex);
                                    break;
                                case "GQLB":
                                    ExecGQLB(str, iIndex);
                                    SendMessage(Wx_Handle, WM_H, 0, iIndex);
                                    break;
                                case "DXFD":
                                case "DYDC":
                                    ExecDXFD(str, iIndex);
                                    SendMessage(Wx_Handle, WM_H, 0, iIndex);
                                    break;
                                // ZZCC and ZZQC share the ZZCC handler. The three timestamped log
                                // lines mark the start, the end of processing and the end of the
                                // reply, so the log shows how long each stage took.
                                case "ZZCC":
                                case "ZZQC":
                                    Common.WriteLog("9999011", "ZZCC", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "CLCC接收开始处理");
                                    ExecZZCC(str, iIndex);
                                    Common.WriteLog("9999012", "ZZCC", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "CLCC接收处理完毕");
                                    SendMessage(Wx_Handle, WM_H, 0, iIndex);
                                    Common.WriteLog("9999013", "ZZCC", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "CLCC写反馈完毕");
                                    break;
                                case "CLCC":
                                    Common.WriteLog("9999001", "CLCC", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "CLCC接收开始处理");
                                    ExecCLCC(str, iIndex);
                                    Common.WriteLog("9999002", "CLCC", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "CLCC接收处理完毕");
                                    SendMessage(Wx_Handle, WM_H, 0, iIndex);
                                    Common.WriteLog("9999003", "CLCC", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "CLCC写反馈完毕");
                                    break;
                                case "CPCC":
                                case "CPCA":
                                    ExecCPCC(str, iIndex);
                                    SendMessage(Wx_Handle, WM_H, 0, iIndex);
                                    break;
                                case "BFZT":
                                    ExecBFZT(str, iIndex);
                                    SendMessage(Wx_Handle, WM_H, 0, iIndex);
                                    break;
                                case "LSC":
                                case "JC":
                                    ExecLSC(str, iIndex);
                                    SendMessage(Wx_Handle, WM_H, 0, iIndex);
                                    break;
                                case "CT":
                                    ExecCT(str, iIndex);
                                    SendMessage(Wx_Handle, WM_H, 0, iIndex);
                                    break;
                                case "HJFW":
                                    ExecHJFW(str, iIndex);
                                    SendMessage(Wx_Handle, WM_H, 0, iIndex);
                                    break;
                                // All six of these codes go to one biz class, and the command text
                                // is passed along with the request.
                                case "XJZ1":
                                case "XJZ2":
                                case "WJZ1":
                                case "WJZ2":
                                case "ZJZ1":
                                case "ZJZ2":
                                    ExecYDZFS(str, iIndex, cmd);
                                    SendMessage(Wx_Handle, WM_H, 0, iIndex);
                                    break;
                                case "ZZKS":
                                    ExecZZKS(str, iIndex);
                                    SendMessage(Wx_Handle, WM_H, 0, iIndex);
                                    break;
                                case "ZZWC":
                                    ExecZZWC(str, iIndex);
                                    SendMessage(Wx_Handle, WM_H, 0, iIndex);
                                    break;
                                case "ZZQX":
                                    ExecZZQX(str, iIndex);
                                    SendMessage(Wx_Handle, WM_H, 0, iIndex);
                                    break;
                                case "CFGQ":
                                    ExecCFGQ(str, iIndex);
                                    SendMessage(Wx_Handle, WM_H, 0, iIndex);
                                    break;
                                // JLWC is served by ExecCFCZ, not by a method of the same name.
                                case "JLWC":
                                    ExecCFCZ(str, iIndex);
                                    SendMessage(Wx_Handle, WM_H, 0, iIndex);
                                    break;
                                // Unknown commands still receive a reply, so the terminal is not
                                // left waiting.
                                default:
                                    WriteLog(string.Format("【YSC】Wx_Handle:{0}, WM_H:{1}, lParam:{2}", Wx_Handle, WM_H, iIndex));
                                    ExecYSC(str, iIndex);
                                    SendMessage(Wx_Handle, WM_H, 0, iIndex);
                                    WriteLog(string.Format("【SND】Wx_Handle:{0}, WM_H:{1}, lParam:{2}", Wx_Handle, WM_H, iIndex));
                                    break;
                            }
                        }
                    }
                    else if (iIndex == 13)
                    {
                        //KDS反馈
                        string kdsCmd = "";
                        // GetKDSRequest reads BLRX.txt, the acknowledgement written by the
                        // wireless process.
                        string[] kdsStr = null;
                        GetKDSRequest(ref kdsStr, ref kdsCmd);
                        // GetKDSRequest returns false without touching kdsStr when the file is
                        // missing, so the null check covers that case. A one-line file would still
                        // fail on kdsStr[1].
                        if (kdsStr != null)
                        {
                            // The second line of the acknowledgement is "#"-separated: field 0 is
                            // the verdict and field 1 the serial number that is logged. For
                            // "y#1024", parts[0] is "y" and parts[1] is "1024".
                            string[] parts = kdsStr[1].Split('#');
                            // The verdict is trimmed and lower-cased before the comparison, so "Y"
                            // and " y" also count as positive.
                            if (parts[0].Trim().ToLower() == "y")
                            {
                                int ret;
                                // SQLExeRet marks task fdiid done. fdiid still names the row the
                                // timer is waiting on, because the timer loop does not move on
                                // until bStart is cleared below.
                                SQLExeRet(out ret);
                                if (ret > 0)
                                {
                                    Common.WriteLog("", "KDS", string.Format("【BLRX】成功:CMD:{0}, 流水号:{1}", bSubstringClass.bSubstring(kdsStr[0], 0, 4).Trim(), parts[1].Trim()));
                                }
                                else
                                {
                                    Common.WriteLog("", "KDS", string.Format("【BLRX】第一次更新数据失败:CMD:{0}, 流水号:{1}，错误号：{2}", bSubstringClass.bSubstring(kdsStr[0], 0, 4).Trim(), parts[1].Trim(), ret));
                                    // After a failed update, one more attempt is made. Only a
                                    // successful second attempt is logged.
                                    SQLExeRet(out ret);
                                    if (ret > 0)
                                    {
                                        Common.WriteLog("", "KDS", string.Format("【BLRX】第二次成功:CMD:{0}, 流水号:{1}", bSubstringClass.bSubstring(kdsStr[0], 0, 4).Trim(), parts[1].Trim()));
                                    }
                                }
                            }
                            else
                            {
                                // A negative verdict marks nothing done. The whole acknowledgement
                                // is logged, and the timer still treats the push as finished.
                                Common.WriteLog("", "KDS", string.Join("\r\n", kdsStr));
                            }
                            // Clearing bStart releases the wait loop in _timer_Elapsed, whether or
                            // not the acknowledgement was positive.
                            bStart = false;
                        }
                    }
                    else if (iIndex == 14)
                    {
                        //KDS设备状态
                        if (wParam.ToInt32() <= 1000)
                        {
                            // A wParam of 1000 or less reports the device busy, and anything above
                            // reports it free. For example, 800 gives 1 and 1500 gives 0. The
                            // status wait loop in _timer_Elapsed reads the result.
                            KdsStart = 1;
                        }
                        else
                        {
                            KdsStart = 0;
                        }
                    }
                    else
                    {
                        // Index 10 rewrites DL.txt as "1" before acknowledging. Index 11 is
                        // acknowledged with no other work.
                        if (iIndex == 10)
                        {
                            // ExecOperatorLogin rewrites DL.txt before the acknowledgement goes
                            // out, so the wireless process finds the new content when it receives
                            // the reply.
                            ExecOperatorLogin();
                            SendMessage(Wx_Handle, WM_H, 0, iIndex);
                        }
                        if (iIndex == 11)
                        {
                            SendMessage(Wx_Handle, WM_H, 0, iIndex);
                        }
                    }
                }
            }
            else if (msg == POS_H)
            {
                WriteLog(string.Format("【POS】hwnd:{0}, msg:{1}, wParam:{2}, lParam:{3}, handled:{4}", hwnd, msg, wParam, lParam, handled));
                // POS commands are ignored until a POS handle has been received through the
                // "Pos_Handle" application property.
                if (Pos_Handle != 0)
                {
                    // POS command numbers: 18 hides the window, 19 shows it and 20 runs the
                    // shutdown path. Other values are ignored.
                    int posCmd = lParam.ToInt32();
                    if (posCmd == 18)
                    {
                        Visibility = Visibility.Hidden;
                    }
                    else if (posCmd == 19)
                    {
                        Visibility = Visibility.Visible;
                    }
                    else if (posCmd == 20)
                    {
                        // Called with null arguments. StartWindow_Closed does not use them and
                        // exits only when the wireless handle is known.
                        StartWindow_Closed(null, null);
                    }
                }
            }
            else if (msg == 1282)
            {
                // Message 1282 with wParam 1000 triggers a licence re-check. The result is
                // discarded.
                if (wParam.ToInt32() == 1000)
                {
                    string lic_msg = "";
                    CheckLicense(out lic_msg);
                }
            }
            // The hook's result is always zero for every message.
            return IntPtr.Zero;
        }
        #endregion

        #region 窗口初始化、窗口关闭事件
        /// <summary>
        /// 启动软件
        /// </summary>
        public StartWindow()
        {
            // InitializeComponent must run first so that wXData1, dUData1, tabControl1 and
            // lbWindowStatus exist before handlers are attached to them.
            InitializeComponent();
            // Topmost is set here, and initMW clears it again for the standalone window.
            this.Topmost = true;
            initMW();
            // Init creates the tray icon before the licence check, so the icon appears even when
            // the licence fails.
            Init();
            string lic_msg = string.Empty;
            // On an invalid licence no event handlers are attached, so the Loaded and Closed logic
            // never runs.
            if (CheckLicense(out lic_msg))
            {
                //只在没有独立授权的情况下在无线服务界面设置，如果是菜单授权则在菜单界面设置
                if (!Common.IS_FROM_MAIN_PROGRAM)
                {
                    // Each service URL is replaced by the value ManualGetApiUrl returns for it and
                    // then logged. Later biz calls use the replaced addresses.
                    Common.ApiURL = WebUtils.ManualGetApiUrl(Common.ApiURL, 0);
                    Common.ApiWXURL = WebUtils.ManualGetApiUrl(Common.ApiWXURL, 1);
                    Common.ALURL = WebUtils.ManualGetApiUrl(Common.ALURL, 1);
                    Common.WriteLog("", "URL", Common.ApiURL);
                    Common.WriteLog("", "URL", Common.ApiWXURL);
                    Common.WriteLog("", "URL", Common.ALURL);

                    Public.LocalIpV4HostIPList = new List<string>();
                    // The local IPv4 list is kept in Public and decides the branch below.
                    Public.LocalIpV4HostIPList = NetworkUtil.GetLocalIpV4HostIPList();

                    // Without a local IPv4 address the base-station file cannot be built, so the
                    // window closes.
                    if (Public.LocalIpV4HostIPList.Count > 0)
                    {
                        string iMsg = "";
                        // Builds the base-station content from every local IPv4 address.
                        new getBaseStation().CreateBasestationsFileContent(
                            new getBaseStation.getBaseStationBizContent
                            {
                                computerip = Public.LocalIpV4HostIPList,
                            }, out iMsg
                            );
                    }
                    else
                    {
                        Common.WriteLog("", "手动启动", "本机ip地址列表为空");
                        lic_msg = "无线服务手动启动,本机ip地址列表为空";
                        // CloseWin only shuts down when the wireless handle is known, which is
                        // never the case this early. bForceToClose is then read in
                        // StartWindow_Loaded, but only if that handler was attached.
                        CloseWin(lic_msg);
                    }



                }
                // Loaded starts the real work: hiding the window, registering with the POS,
                // loading caches, launching the wireless process and starting the KDS timer.
                this.Loaded += new RoutedEventHandler(StartWindow_Loaded);
                this.Closed += new EventHandler(StartWindow_Closed);
                // All panel button handlers are wired here, so none of the buttons respond after a
                // failed licence.
                this.wXData1.CancelButtonClick += new EventHandler(wXData1_CancelButtonClick);
                this.dUData1.CancelButtonClick += new EventHandler(dUData1_CancelButtonClick);
                this.dUData1.OKButtonClick += new EventHandler(dUData1_OKButtonClick);
                this.dUData1.CreateFileButtonClick += new EventHandler(dUData1_CreateFileButtonClick);
                this.dUData1.OpenWXButtonClick += new EventHandler(dUData1_OpenWXButtonClick);
                // Tab changes refresh the request and reply views. The Loaded handler has an empty
                // body.
                this.tabControl1.Loaded += new RoutedEventHandler(tabControl1_Loaded);
                this.tabControl1.SelectionChanged += new SelectionChangedEventHandler(tabControl1_SelectionChanged);
            }
            else
            {
                CloseWin(lic_msg);
            }

            // Runs on every start, even when the licence check fails.
            DeleteLog();  //删除日志
        }


        /// <summary>
        /// Shows the reason in a blocking message box, then goes through the tray Close overload,
        /// which needs the wireless handle.
        /// </summary>
        private void CloseWin(string lic_msg)
        {
            System.Windows.MessageBox.Show(lic_msg, "提示", MessageBoxButton.OK, MessageBoxImage.Hand);
            Close(null, null);
            // Set after Close so that StartWindow_Loaded closes the window if it still loads.
            bForceToClose = true;
        }
        /// <summary>
        /// Each tab change reloads the concatenated R*.txt and T*.txt contents into the two text
        /// boxes. SelectionChanged is a bubbling routed event, so a selection change in a nested
        /// list or combo box also triggers the reload.
        /// </summary>
        private void tabControl1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (this.wXData1.FindName("txtDCB") as TextBox).Text = ReadTxt("R");
            (this.wXData1.FindName("txtWX") as TextBox).Text = ReadTxt("T");
        }

        private void tabControl1_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Sends lParam 12 to the wireless process. Before its handle is registered, the click does
        /// nothing.
        /// </summary>
        private void dUData1_OpenWXButtonClick(object sender, EventArgs e)
        {
            if (this.Wx_Handle > 0)
            {
                SendMessage(this.Wx_Handle, WM_H, 0, 12);
            }
        }

        /// <summary>
        /// Chooses the menu id for the download files, saves it to the menu-id text file that
        /// cacheUserList reads at startup, and starts generation on a pool thread.
        /// </summary>
        private void dUData1_CreateFileButtonClick(object sender, EventArgs e)
        {
            // With the menu-id option on, the backend menu list for today's date decides between a
            // picker dialog, an early return and a single automatic choice.
            if (Common.IS_BY_MENU_ID_CREATE_FILE)
            {
                string url, errorMsg;
                var menuids = new getMenu().getMenuList(new getMenu.getMenuBizContent { menuid = 0, ptid = 0, time = DateTime.Now.ToString("yyyy-MM-dd") }, out url, out errorMsg);
                // More than one menu means the user picks one in a dialog. That dialog's callback
                // starts generation, which is why this path returns here.
                if (menuids != null && menuids.Count() > 1)
                {
                    //弹窗方式请求菜谱列表
                    ChooseMenuWindow cmw = new ChooseMenuWindow(menuids, sender);
                    cmw.OnMenuChoosed += new ChooseMenuWindow.OnMenuChoosedHanlder(cmw_OnMenuChoosed);
                    // Generation for the picked menu is started from cmw_OnMenuChoosed, so this
                    // path must not fall through to BeginBind after the dialog closes.
                    cmw.ShowDialog();
                    return;
                }
                else if (menuids == null || menuids.Count == 0)
                {
                    // No menus, or a failed request, leave the button enabled and generate
                    // nothing.
                    return;
                }
                else
                {//只有一个菜谱时不弹窗，下载那个菜谱的所有信息
                    // With exactly one menu, its id is used directly without a dialog.
                    Common.CURRENT_MENU_ID = menuids[0].menuid;
                    //并且将查询的菜单ID写到菜单ID文件中
                    CreateTxtFile("品智菜谱", Common.CURRENT_MENU_ID.ToString());
                }
            }
            else
            {
                //都不是的时候显示全部的营业地点都拉取过来的菜单
                Common.CURRENT_MENU_ID = -4;
                //并且将查询的菜单ID写到菜单ID文件中
                CreateTxtFile("品智菜谱", Common.CURRENT_MENU_ID.ToString());
            }

            ((Button)sender).Content = "正在生成...";
            ((Button)sender).IsEnabled = false;
            // The button stays disabled until DownLoadFiles or EndBind resets it on the UI thread.
            BeginBind();
        }

        /// <summary>
        /// sender is the button passed into ChooseMenuWindow, so it can be disabled here just as in
        /// the direct path.
        /// </summary>
        private void cmw_OnMenuChoosed(int menuid, object sender)
        {
            Common.CURRENT_MENU_ID = menuid;
            //并且将查询的菜单ID写到菜单ID文件中
            CreateTxtFile("品智菜谱", Common.CURRENT_MENU_ID.ToString());
            ((Button)sender).Content = "正在生成..."; ((Button)sender).IsEnabled = false;
            BeginBind();
        }
        /// <summary>
        /// Runs when the window first loads and starts all the background work. On a forced close,
        /// it stops before any of it.
        /// </summary>
        private void StartWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (bForceToClose == true)
            {
                // base.Close calls Window.Close, not the tray Close(object, EventArgs) overload
                // declared in this class.
                base.Close();
                return;
            }
            // Starts hidden, and the tray icon or a POS command shows it.
            Visibility = Visibility.Hidden;
            // The title carries DCJ_VERSION, the same value that decides which wireless executable
            // is launched.
            Title = string.Format("无线服务{0}", Common.DCJ_VERSION);
            this.lbTitle.Content = this.Title;
            if (Application.Current.Properties["Pos_Handle"] != null)
            {
                // int.Parse below throws on a non-numeric property value. That would stop Loaded
                // before the cache load and the wireless process start.
                string posHandle = Application.Current.Properties["Pos_Handle"].ToString();

                // Registers with the POS by sending this window's handle through POS_H with wParam
                // 1, so the POS can send show, hide and close commands back.
                Pos_Handle = int.Parse(posHandle);

                // By Loaded the native window exists, so this is the handle that WndProc listens
                // on.
                var hwndSource = new System.Windows.Interop.WindowInteropHelper(this);
                IntPtr hwnd = hwndSource.Handle;

                SendMessage(Pos_Handle, POS_H, 1, hwnd.ToInt32());
            }
            // The cache loads on a pool thread, so handlers can run before the user, dish and
            // station lists are filled.
            BeginCacheData();

            // The path is reset after the cache starts, but the cache reads sPath, so both values
            // must stay the same.
            sPath = AppDomain.CurrentDomain.BaseDirectory + "TXT\\";

            // Kills any running wireless process for this version before starting a new one. This
            // keeps two copies from answering the same handle.
            ExecBootWX();  //启动无线进行

            // KdsStartup equal to 1 turns KDS polling on. Any other value leaves the timer idle.
            if (Common.KdsStartup == 1)
            {
                _timer.Elapsed += _timer_Elapsed;
                _timer.AutoReset = true;//设置定时器一次或多次
                // The timer ticks every 3000 ms while it is enabled.
                _timer.Interval = 3 * 1000;//设置发生时间间隔 单位毫秒
                // Setting Enabled to true starts the timer, and the Start call that follows has
                // the same effect.
                _timer.Enabled = true;
                this._timer.Start();
                Common.WriteLog("", "KDS", "KdsDataStar");
            }
            else
            {
                Common.WriteLog("", "KDS", "没有开启KDS功能");
            }
        }

        /// <summary>
        /// Pushes pending KDS tasks one station at a time: fetch the rows, ask each row's device
        /// for its status, build and write the body, then wait for the acknowledgement that WndProc
        /// handles. Any exception ends the whole pass and is logged.
        /// </summary>
        private void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // Stops the timer so that a slow pass (up to 30 seconds per device wait) cannot
                // overlap with the next 3-second tick. Every exit path below restarts it.
                _timer.Stop();
                Common.WriteLog("", "KDS", "timer_Elapsed");
                // stationNoList is filled from 基站.txt by cacheUserList on a background thread. The
                // timer can fire before that cache has finished, and then a pass covers fewer
                // stations or none.
                foreach (Int32 station in Common.stationNoList)
                {
                    // Both flags are cleared for each station, so a station with no rows leaves
                    // them false.
                    this.bStart = false;
                    DeviceStart = false;
                    string ret, retJson, bodyString = "";
                    List<string> sendList;
                    var dbService = new DbwirelessService();
                    // operationtype 3 with the station number asks the service for that station's
                    // pending tasks. bodyString holds the raw JSON reply.
                    if (dbService.post(new DbwirelessService.DbwirelessServiceBizContent
                    {
                        operationtype = 3, stationno = station.ToString()
                    }, out retJson, out ret, out bodyString))
                    {
                        // On success the service returns the pending KDS tasks for this station as
                        // JSON under "kdsInfos". Each row is one push task.
                        var jobject = (JObject)JsonConvert.DeserializeObject(bodyString);
                        // A reply without "kdsInfos" makes the JObject indexer return null, and
                        // the ToString call then throws, which ends the pass.
                        dtPrintInfo = JsonClassloc.JsonToDataTable(jobject["kdsInfos"].ToString());
                    }
                    else
                    {
                        //请求出错
                        dtPrintInfo = new DataTable();
                        // A failed request logs the station and the reply and leaves an empty
                        // table, so the row loop skips this station.
                        Common.WriteLog("", "KDS", "operationtype = 3, stationno = " + station + retJson + ret);
                    }
                    // Converting through ToString and back drops the sub-second part, so the
                    // 30-second checks below move in whole-second steps.
                    bStartTime = DateTime.Parse(System.DateTime.Now.ToString());
                    foreach (DataRow Row in dtPrintInfo.Rows)
                    {
                        // The flags are reset for every row. KdsStart goes back to -1 so that a
                        // status from the previous row is not read as this row's answer.
                        bStart = true;
                        DeviceStart = true;
                        KdsStart = -1;
                        // These fields hold the current row's task and are read later by
                        // CountDeviceRetry and the SQL* helpers, so they must be set before any of
                        // those calls.
                        fdiid = Row["id"].ToString();
                        // The trimmed device number must parse as an int, because it is sent as
                        // wParam to the wireless process.
                        KDSdeviceno = Row["deviceno"].ToString().Trim();//设备号
                        // zfflag is parsed only when the field is non-empty, so an empty value
                        // leaves the previous row's flag in fdizfflag.
                        if (!string.IsNullOrEmpty(Row["zfflag"].ToString().Trim()))
                            fdizfflag = int.Parse(Row["zfflag"].ToString().Trim());//转发类型
                        // kdsinfo is the task body as JSON, and its shape depends on the row's
                        // type.
                        string kdsinfo = Row["kdsinfo"].ToString();
                        kdsspare = Row["kdsspare"].ToString();//转发设备 
                        // These four checks turn a null into an empty string, so later comparisons
                        // with "" treat missing and blank cells alike.
                        if (kdsspare == null || kdsspare == "")
                        {
                            kdsspare = "";
                        }
                        kdsnopare = Row["kdsnopare"].ToString();//原设备号
                        if (kdsnopare == null || kdsnopare == "")
                        {
                            kdsnopare = "";
                        }
                        kdsname = Row["kdsname"].ToString();
                        if (kdsname == null || kdsname == "")
                        {
                            kdsname = "";
                        }
                        parekdsname = Row["parekdsname"].ToString();//转发设备
                        if (parekdsname == null || parekdsname == "")
                        {
                            parekdsname = "";
                        }
                        // A fresh list per row holds the TouTop header followed by the body lines.
                        // Next, the device status is requested with the device number as wParam
                        // and lParam 14, and the answer arrives as a separate 1280 message that
                        // sets KdsStart.
                        sendList = new List<string>();

                        //KDS请求
                        SendMessage(this.Wx_Handle, WM_H, Int32.Parse(KDSdeviceno), 14);
                        Common.WriteLog("", "KDS", "DataStar:2");
                        // Busy-waits with no sleep until the message hook sets KdsStart from a
                        // device-status reply (lParam 14), so it relies on WndProc running on a
                        // different thread from this timer callback. If both ran on one thread,
                        // the loop could only leave through the 30-second check.
                        while (true)
                        {
                            // bEndTime is refreshed on every spin. Truncating it to whole seconds
                            // keeps it comparable with bStartTime.
                            bEndTime = DateTime.Parse(System.DateTime.Now.ToString());
                            TimeSpan ts = bEndTime.Subtract(this.bStartTime);
                            // TimeSpan.Seconds is only the seconds component, which wraps at 60,
                            // so the timeout holds only while less than a minute has passed.
                            // bStartTime is set once per station, before the row loop, so every
                            // row on that station shares one 30-second budget.
                            if (ts.Seconds >= 30)
                            {
                                DeviceStart = false;
                                break;
                            }
                            // Status 0 means the device is available, so its retry count is
                            // cleared.
                            if (KdsStart == 0)
                            {
                                if (DicDeviceStart.ContainsKey(KDSdeviceno))
                                {
                                    DicDeviceStart.Remove(KDSdeviceno);
                                }
                                break;
                            }
                            // Status 1 means the device is unavailable, which counts as one retry.
                            if (KdsStart == 1)
                            {
                                DeviceStart = false;
                                CountDeviceRetry(",获取设备状态");
                                break;
                            }
                        }
                        // Any row whose device fails to answer, or answers busy, ends the whole
                        // row loop for this station. The rows after it wait for the next tick.
                        if (!DeviceStart)
                        {
                            break;
                        }
                        Common.WriteLog("", "KDS", "DataStar:3");
                        // type selects both the JSON shape of kdsinfo and the body layout. Every
                        // case except 11 writes a header line through TouTop first, then
                        // "#"-separated fields, each with a trailing "#".
                        int t = Int32.Parse(Row["type"].ToString());
                        // The type is parsed with int.Parse, so an empty or non-numeric value
                        // throws and ends the pass. A type outside 1 to 11 adds no lines, so
                        // KDSSetFeedback leaves BLTX.txt unchanged while the lParam 13 message
                        // below still goes out.
                        switch (t)
                        {
                            case 1://点菜
                                // Types 1, 2 and 5 carry a JSON array with one element per dish
                                // line. The other types carry a single object.
                                var orderdishes = JsonClassloc.DeserializeJsonToList<BLTXModelClass.Orderdishes>(kdsinfo);
                                // Takes the header from the first item, so an empty list throws
                                // and ends the pass through the catch.
                                TouTop(sendList, orderdishes[0].typecode, orderdishes[0].terminalnumber, fdizfflag, KDSdeviceno);
                                // For forwarded tasks the remark is appended to the bill note
                                // inside the same field. For example, devices named A and B give
                                // "；A-->B". Other tasks get an empty remark.
                                foreach (var orderdish in orderdishes)
                                {
                                    //附加套菜名称、转发内容
                                    if (fdizfflag == 1)
                                    {
                                        orderdish.zhuanFaRemark = "";
                                        orderdish.zhuanFaRemark = "；" + kdsname + "-->" + parekdsname;//原设备-》转发设备
                                    }
                                    else
                                    {
                                        orderdish.zhuanFaRemark = "";
                                    }
                                    // Field order here is the wire layout the KDS reads. Adding,
                                    // removing or reordering fields shifts every later column.
                                    sendList.Add(orderdish.dishesstaus + FenGeFu + orderdish.dishesno + FenGeFu
                                                    + orderdish.dishesname + FenGeFu + orderdish.billno + FenGeFu
                                                    + orderdish.dishesnumber + FenGeFu + orderdish.tablename + FenGeFu
                                                    + orderdish.num + FenGeFu + orderdish.unit + FenGeFu
                                                    + orderdish.price + FenGeFu + orderdish.peoplenum + FenGeFu
                                                    + orderdish.waitstaus + FenGeFu + orderdish.Remindertime + FenGeFu
                                                    + orderdish.practicename + FenGeFu
                                                    + orderdish.billnote + orderdish.zhuanFaRemark + FenGeFu + orderdish.userno + FenGeFu
                                                    + orderdish.packagename + FenGeFu + orderdish.packageno + FenGeFu
                                                    + orderdish.ordertime + FenGeFu);
                                }
                                break;
                            case 2://改菜品
                                // Each change line holds the dish number and its new wait status.
                                var changedishes = JsonClassloc.DeserializeJsonToList<BLTXModelClass.Changedishes>(kdsinfo);
                                TouTop(sendList, changedishes[0].typecode, changedishes[0].terminalnumber, fdizfflag, KDSdeviceno);
                                foreach (var changedish in changedishes)
                                {
                                    sendList.Add(changedish.dishesnumber + FenGeFu + changedish.waitstaus + FenGeFu);
                                }
                                break;
                            case 3://改份数
                                // Types 3 and 4 share the Changenum shape and the same body. Only
                                // the typecode in the JSON header tells them apart.
                                var changenum3 = JsonConvert.DeserializeObject<BLTXModelClass.Changenum>(kdsinfo);
                                TouTop(sendList, changenum3.typecode, changenum3.terminalnumber, fdizfflag, KDSdeviceno);
                                sendList.Add(changenum3.dishesnumber + FenGeFu + changenum3.num + FenGeFu);
                                break;
                            case 4://退菜
                                var changenum4 = JsonConvert.DeserializeObject<BLTXModelClass.Changenum>(kdsinfo);
                                TouTop(sendList, changenum4.typecode, changenum4.terminalnumber, fdizfflag, KDSdeviceno);
                                sendList.Add(changenum4.dishesnumber + FenGeFu + changenum4.num + FenGeFu);
                                break;
                            case 5://单菜上菜
                                var singleTable = JsonClassloc.DeserializeJsonToList<BLTXModelClass.SingleTable>(kdsinfo);
                                TouTop(sendList, singleTable[0].typecode, singleTable[0].terminalnumber, fdizfflag, KDSdeviceno);
                                foreach (var single in singleTable)
                                {
                                    sendList.Add(single.dishesno + FenGeFu + single.billno + FenGeFu + single.tablename + FenGeFu);
                                }
                                break;
                            case 6://全台上菜
                                // Type 6 writes one line with the dish number, open status, bill
                                // count and total count.
                                var allTable = JsonConvert.DeserializeObject<BLTXModelClass.Openbill>(kdsinfo);
                                TouTop(sendList, allTable.typecode, allTable.terminalnumber, fdizfflag, KDSdeviceno);
                                sendList.Add(allTable.dishesnumber + FenGeFu + allTable.openstaus + FenGeFu + allTable.billnum + FenGeFu + allTable.totalnum + FenGeFu);
                                break;
                            case 7://改台菜品状态
                                var changebill = JsonConvert.DeserializeObject<BLTXModelClass.ChangewholeBill>(kdsinfo);
                                TouTop(sendList, changebill.typecode, changebill.terminalnumber, fdizfflag, KDSdeviceno);
                                sendList.Add(changebill.billno + FenGeFu + changebill.waitstaus + FenGeFu);
                                break;
                            case 8://改台人数
                                var changepeople = JsonConvert.DeserializeObject<BLTXModelClass.ChangePeople>(kdsinfo);
                                TouTop(sendList, changepeople.typecode, changepeople.terminalnumber, fdizfflag, KDSdeviceno);
                                sendList.Add(changepeople.dishesnumber + FenGeFu + changepeople.peoplenum + FenGeFu + changepeople.totalnum + FenGeFu);
                                break;
                            case 9://并台信息
                                var mergeBill = JsonConvert.DeserializeObject<BLTXModelClass.MergeBill>(kdsinfo);
                                TouTop(sendList, mergeBill.typecode, mergeBill.terminalnumber, fdizfflag, KDSdeviceno);
                                sendList.Add(mergeBill.billno + FenGeFu + mergeBill.billflow + FenGeFu);
                                break;
                            case 10://换台信息
                                var removetable = JsonConvert.DeserializeObject<BLTXModelClass.RemoveTable>(kdsinfo);
                                TouTop(sendList, removetable.typecode, removetable.terminalnumber, fdizfflag, KDSdeviceno);
                                sendList.Add(removetable.billno + FenGeFu + removetable.oldtablename + FenGeFu + removetable.tablename + FenGeFu);
                                break;
                            // Type 11 sends only its typecode and marks the task done straight
                            // away, without waiting for a KDS acknowledgement.
                            case 11://置空sendList
                                // Type 11 reuses the Openbill shape but reads only typecode and
                                // skips TouTop, so the file holds that single value.
                                var typecode = JsonConvert.DeserializeObject<BLTXModelClass.Openbill>(kdsinfo);
                                sendList.Add(typecode.typecode);

                                int ret3;
                                SQLExeRet(out ret3);
                                // Clearing bStart makes the wait loop below finish at once and
                                // clear the device's retry count.
                                bStart = false;
                                break;
                        }
                        Common.WriteLog("", "KDS", "DataStar:4");
                        // Writes BLTX.txt and then signals lParam 13 to the wireless process. The
                        // file must be complete before the message goes out.
                        KDSSetFeedback(sendList.ToArray());
                        SendMessage(this.Wx_Handle, WM_H, 0, 13);
                        // Waits for this row's KDS acknowledgement (lParam 13 in WndProc), which
                        // clears bStart and, when positive, marks task fdiid done, before the next
                        // row overwrites fdiid. If bStart has not cleared within the shared 30-second
                        // window, the send counts as a retry.
                        bool sendFinished = false;
                        // This wait measures from the same station-wide bStartTime as the status
                        // wait, so time spent there shortens the time allowed here.
                        while (true)
                        {
                            bEndTime = DateTime.Parse(System.DateTime.Now.ToString());
                            if (bEndTime.Subtract(this.bStartTime).Seconds >= 30)
                            {
                                break;
                            }
                            if (!bStart)
                            {
                                if (DicDeviceStart.ContainsKey(KDSdeviceno))
                                {
                                    DicDeviceStart.Remove(KDSdeviceno);
                                }
                                sendFinished = true;
                                break;
                            }
                        }
                        if (!sendFinished)
                        {
                            // A push that is not acknowledged in time is counted against the
                            // device, just like a busy status.
                            bStart = false;
                            CountDeviceRetry(",向kds发送数据");
                        }
                    }

                    Common.WriteLog("", "KDS", "DataStar:5");
                }
                Common.WriteLog("", "KDS", "DataStar:6");
                // Restarts the timer only if a nested SQL* helper has not already restarted it.
                if (!_timer.Enabled)
                {
                    this._timer.Start();
                }
            }
            catch (Exception ex)
            {
                // The message and stack trace go to the KDS log, and the remaining stations in
                // this pass are skipped.
                Common.WriteLog("", "KDS", "出错" + ex.Message + ex.StackTrace);
                if (!_timer.Enabled)
                {
                    this._timer.Start();
                }
            }
        }

        /// <summary>
        /// 记录设备重试次数，超过30次时修改任务状态
        /// </summary>
        private void CountDeviceRetry(string stage)
        {
            // The first failure for a device only records a count of 1.
            if (!DicDeviceStart.ContainsKey(KDSdeviceno))
            {
                DicDeviceStart.Add(KDSdeviceno, 1);
                return;
            }
            // The count rises by one per failure until it reaches 30. From then on it stays at 30,
            // and each further failure runs the status update again. Tracing it through, failures
            // 1 to 30 set counts 1 to 30, and the 31st failure is the first to change the task.
            int retryCount = DicDeviceStart[KDSdeviceno];
            if (retryCount >= 30)
            {
                // Three outcomes: a forwarded task gets status 4 with zfflag 1. A task with both
                // kdsspare and kdsnopare set is reassigned through SQLkdsExecZF. Any other task
                // gets status 5 with zfflag 0 through the same operationtype 4 call.
                if (fdizfflag == 1)
                {
                    //转发 改状态
                    int result = SQLExeWrongRet(4, 1);
                    if (result > 0)
                        Common.WriteLog("", "KDS", fdiid + "任务，任务状态改为转发失败：=" + KDSdeviceno);
                    else
                        Common.WriteLog("", "KDS", fdiid + "任务，任务状态改为转发失败：=" + KDSdeviceno + "ret=" + result);
                }
                else if (kdsspare != "" && kdsnopare != "")
                {
                    //置原设备
                    int result = SQLkdsExecZF(KDSdeviceno);
                    if (result > 0)
                        Common.WriteLog("", "KDS", fdiid + "任务，置转发原设备号：=" + KDSdeviceno);
                    else
                        Common.WriteLog("", "KDS", fdiid + "任务，置转发原设备号出错：=" + KDSdeviceno + "ret=" + result);
                }
                else
                {
                    //无转发 修改状态为二次推送
                    int result = SQLExeWrongRet(5, 0);
                    if (result > 0)
                        Common.WriteLog("", "KDS", fdiid + "任务，未设置转发：=" + KDSdeviceno);
                    else
                        Common.WriteLog("", "KDS", fdiid + "任务，未设置转发：=" + KDSdeviceno + "ret=" + result);
                }
            }
            else
            {
                // The logged number is the count after this failure, so the first logged retry is
                // 2.
                retryCount++;
                Common.WriteLog("", "KDS", fdiid + "任务第" + retryCount + "次重试，kds设备号" + KDSdeviceno + stage);
                DicDeviceStart[KDSdeviceno] = retryCount;
            }
        }

        /// <summary>
        /// Builds the header line: typecode cut or padded to 4 characters, a space, then a
        /// 3-character device or terminal number. For example, "DC" and "5" become "DC   5  ".
        /// Forwarded tasks use the KDS device number in place of the terminal number.
        /// </summary>
        private void TouTop(List<string> sArray, string typecode, string terminalnumber, int zfflag, string Kdsdeviceno)
        {
            // The two branches differ only in the second field: the KDS device number when zfflag
            // is 1, otherwise the terminal number.
            if (zfflag == 1)
            {
                sArray.Add(Common.StringPadRightChar(bSubstringClass.bSubstring(typecode, 0, 4), 4) + " "
                    + Common.StringPadRightChar(bSubstringClass.bSubstring(Kdsdeviceno, 0, 3), 3));
            }
            else
            {
                sArray.Add(Common.StringPadRightChar(bSubstringClass.bSubstring(typecode, 0, 4), 4) + " "
                    + Common.StringPadRightChar(bSubstringClass.bSubstring(terminalnumber, 0, 3), 3));
            }
        }
        /// <summary>
        /// 修改任务状态
        /// </summary>
        /// <param name="statusInt">修改任务执行结果的状态</param>
        /// <param name="zhuanFaInt">修改转发状态为失败状态</param>
        private int SQLExeWrongRet(int statusInt, int zhuanFaInt)
        {
            try
            {
                // These helpers stop and restart the shared timer themselves. Because they are
                // called from inside the timer callback, the timer can start again while that
                // callback is still running.
                _timer.Stop();
                string ret, retJson;
                int result;
                var dbService = new DbwirelessService();
                // operationtype 4 writes statusInt and zhuanFaInt onto task fdiid. An fdiid that
                // is not numeric makes Convert.ToInt32 throw, and the method then returns -55555.
                if (dbService.post(new DbwirelessService.DbwirelessServiceBizContent
                {
                    operationtype = 4,
                    status = statusInt,
                    zfflag = zhuanFaInt,
                    id = Convert.ToInt32(fdiid)
                }, out retJson, out ret))
                {
                    result = 1;
                }
                else
                {
                    Common.WriteLog("", "KDS", "operationtype = 4, id = " + fdiid + retJson + ret);
                    result = 0;
                }
                if (!_timer.Enabled)
                {
                    this._timer.Start();
                }
                return result;
            }
            catch (Exception e)
            {
                if (!_timer.Enabled)
                {
                    this._timer.Start();
                }
                Common.WriteLog("", "KDS", e.Source + e.InnerException + e.Message + e.StackTrace);
                // Negative sentinel so that callers can tell an exception apart from a 0 "request
                // failed". Callers treat only values above 0 as success.
                return -55555;
            }
        }
        /// <summary>
        /// Sends operationtype 5 with kdsspare as the station and kdsnopare as the device for task
        /// fdiid. It returns 1, 0 or -55555 with the same meanings as SQLExeWrongRet.
        /// </summary>
        private int SQLkdsExecZF(string devicenos)
        {
            try
            {
                _timer.Stop();
                string ret, retJson;
                int result;
                var dbService = new DbwirelessService();
                if (dbService.post(new DbwirelessService.DbwirelessServiceBizContent
                {
                    operationtype = 5,
                    stationno = kdsspare,
                    deviceno = kdsnopare,
                    id = Convert.ToInt32(fdiid)
                }, out retJson, out ret))
                {
                    result = 1;
                }
                else
                {
                    Common.WriteLog("", "KDS", "operationtype = 5, id = " + fdiid + retJson + ret);
                    result = 0;
                }
                if (!_timer.Enabled)
                {
                    this._timer.Start();
                }
                return result;
            }
            catch (Exception e)
            {
                if (!_timer.Enabled)
                {
                    this._timer.Start();
                }
                Common.WriteLog("", "KDS", e.Source + e.InnerException + e.Message + e.StackTrace);
                return -55555;
            }
        }
        /// <summary>
        /// operationtype 1 marks task fdiid as done. ret is 1 on success, 0 when the request fails,
        /// and -44444 on an exception.
        /// </summary>
        private void SQLExeRet(out int ret)
        {
            try
            {

                _timer.Stop();
                
                string code, retJson;
                var dbService = new DbwirelessService();
                if (dbService.post(new DbwirelessService.DbwirelessServiceBizContent
                {
                    operationtype = 1
                    ,
                    id = Convert.ToInt32(fdiid)
                }, out retJson, out code))
                {
                    ret = 1;
                }
                else
                {
                    //请求出错
                    Common.WriteLog("", "KDS", "operationtype = 1, id = " + fdiid + retJson + code);
                    ret = 0;
                }
                if (!_timer.Enabled)
                {
                    this._timer.Start();
                }
            }
            catch (Exception e)
            {
                if (!_timer.Enabled)
                {
                    this._timer.Start();
                }
                Common.WriteLog("", "KDS", e.Source + e.InnerException + e.Message + e.StackTrace);
                ret = -44444;
            }
        }
        #endregion
        #region 系统托盘功能

        /// <summary>
        /// Shutdown path for the window's Closed event and for POS command 20. Nothing happens
        /// until the wireless handle is known.
        /// </summary>
        private void StartWindow_Closed(object sender, EventArgs e)
        {
            if (this.Wx_Handle > 0)
            {
                // 0x0010 is WM_CLOSE, which closes the wireless process. The application exits
                // only when that process is known.
                SendMessage(this.Wx_Handle, 0x0010, 0, 0);
                // Shutdown is only requested here. Environment.Exit then ends the process at once,
                // so nothing after it runs.
                Application.Current.Shutdown();
                System.Environment.Exit(System.Environment.ExitCode);
            }

        }

        /// <summary>
        /// The OK button and both Cancel buttons only hide the window, and the process keeps
        /// serving from the tray.
        /// </summary>
        private void dUData1_OKButtonClick(object sender, EventArgs e)
        {
            Visibility = Visibility.Hidden;
        }

        private void dUData1_CancelButtonClick(object sender, EventArgs e)
        {
            Visibility = Visibility.Hidden;
        }
        private void wXData1_CancelButtonClick(object sender, EventArgs e)
        {
            Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// Builds the tray icon with an Open item, an Exit item and a left double-click that shows
        /// the window.
        /// </summary>
        private void Init()
        {
            notifyIcon = new System.Windows.Forms.NotifyIcon();
            notifyIcon.BalloonTipText = "品智无线服务";  //设置程序启动路时的气泡提示文本  
            notifyIcon.ShowBalloonTip(2000);
            notifyIcon.Text = "品智无线服务";
            // The tray icon is the executable's own associated icon.
            notifyIcon.Icon = System.Drawing.Icon.ExtractAssociatedIcon(System.Windows.Forms.Application.ExecutablePath);//程序图标  
            notifyIcon.Visible = true;

            System.Windows.Forms.MenuItem open = new System.Windows.Forms.MenuItem("打开");

            open.Click += new EventHandler(Show);

            System.Windows.Forms.MenuItem close = new System.Windows.Forms.MenuItem("退出");

            // Exit goes to the tray Close overload, not to Window.Close, so it depends on the
            // wireless handle.
            close.Click += new EventHandler(Close);

            System.Windows.Forms.MenuItem[] childen = new System.Windows.Forms.MenuItem[] { open, close };

            notifyIcon.ContextMenu = new System.Windows.Forms.ContextMenu(childen);

            notifyIcon.MouseDoubleClick += (object o, System.Windows.Forms.MouseEventArgs e) =>

            {

                if (e.Button == System.Windows.Forms.MouseButtons.Left) Show(o, e);

            };
        }
        /// <summary>
        /// Makes the window visible, puts it in the taskbar and activates it. Hide reverses the
        /// first two steps.
        /// </summary>
        private void Show(object sender, EventArgs e)
        {
            Visibility = Visibility.Visible;
            this.ShowInTaskbar = true;
            this.Activate();
        }
        private void Hide(object sender, EventArgs e)
        {
            this.ShowInTaskbar = false;
            Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// Tray "Exit" does nothing until the wireless process has registered its handle.
        /// </summary>
        private void Close(object sender, EventArgs e)
        {
            if (this.Wx_Handle > 0)
            {
                SendMessage(this.Wx_Handle, 0x0010, 0, 0);
                // Unlike StartWindow_Closed, this path has no Environment.Exit and ends through
                // the WPF shutdown sequence.
                Application.Current.Shutdown();
            }
        }
        /// <summary>
        /// Inside the main program, the window becomes a full-screen borderless black overlay at
        /// 60% opacity. On its own, it is a fixed 706 by 568 window that can only be minimized.
        /// </summary>
        private void initMW()
        {
            if (Common.IS_FROM_MAIN_PROGRAM)
            {
                this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                this.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
                this.Background.Opacity = 0.6;
                this.WindowStyle = WindowStyle.None;
                // AllowsTransparency requires WindowStyle.None, which is why the style is set
                // first.
                this.AllowsTransparency = true;
                this.WindowState = WindowState.Maximized;
            }
            else
            {
                this.Width = 706;
                this.Height = 568;
                ResizeMode = ResizeMode.CanMinimize;
                Topmost = false;
            }
        }
        /// <summary>
        /// Closes any running copy of the wireless executable for the current DCJ_VERSION, then
        /// starts it again with this window's handle. A failed start or a missing file ends the
        /// application.
        /// </summary>
        private void ExecBootWX()
        {
            if (Common.DCJ_VERSION == Common.DCJ_VERSION_BL09_J)
            {
                closeProc("WXbl-09j");
            }
            else if (Common.DCJ_VERSION == Common.DCJ_VERSION_BL09_MSKD_1_3)
            {
                closeProc("WXbl-09MSKD");
            }
            else
            {
                closeProc("WX");
            }

            string WXPath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\');
            // Loaded runs after SourceInitialized, so this is the same handle whose hook receives
            // the wireless messages.
            var hwndSource = new System.Windows.Interop.WindowInteropHelper(this);
            IntPtr hwnd = hwndSource.Handle;
            ProcessStartInfo si = new ProcessStartInfo();
            //打开文件目录
            if (Common.DCJ_VERSION == Common.DCJ_VERSION_BL09_J)
            {
                si.FileName = WXPath + "\\WXbl-09j.exe";
            }
            else if (Common.DCJ_VERSION == Common.DCJ_VERSION_BL09_MSKD_1_3)
            {
                si.FileName = WXPath + "\\WXbl-09MSKD.exe";
            }
            else
            {
                si.FileName = WXPath + "\\wx.exe";
            }

            // A missing executable cannot be recovered from: the message box is shown and the
            // process exits with code 0.
            if (File.Exists(si.FileName))
            {
                // The wireless process learns this window's handle from its command-line argument.
                si.Arguments = hwnd.ToString();
                // The working directory is the application folder.
                si.WorkingDirectory = WXPath;
                try
                {
                    Process.Start(si);
                }
                catch
                {
                    MessageBox.Show("驱动接口软件失败！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Information);
                    System.Environment.Exit(0);
                }
            }
            else
            {
                MessageBox.Show("找不到接口软件WX.exe，请确认已正确安装！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Information);
                System.Environment.Exit(0);
            }
        }
        #endregion

        #region 文件请求处理

        /// <summary>
        /// Replies with the header line and either "1 name" or "0 reason". The reason is an unknown
        /// employee number, an empty password, or a login the service refused.
        /// </summary>
        private void ExecLogin(string[] str, int iIndex)
        {
            string[] rs = null;
            // GetLoginBizContent parses the request. A null result takes the 工号 error branch.
            var loginabizContent = Common.GetLoginBizContent(str);
            if (loginabizContent != null)
            {
                if (string.IsNullOrEmpty(loginabizContent.password))
                {
                    rs = new string[] { str[0].Trim(), string.Format("0 {0}", "密码为空") };
                }
                else
                {
                    string ret, retJson;
                    var loginSerivce = new login();
                    // Only the service's boolean result decides success here.
                    if (loginSerivce.get(loginabizContent, out retJson, out ret))
                    {
                        // Looks up the employee in the cache by number. If the login succeeds but
                        // the number is missing from AllEpUserList, the reply carries no name.
                        var epUser = Common.AllEpUserList == null ? null : Common.AllEpUserList.Where(o => o.EpNo == loginabizContent.loginNo).FirstOrDefault();
                        rs = new string[] { str[0].Trim(), "1 " + (epUser != null ? epUser.EpName : "") };
                        // Caches the password just verified for later per-user calls.
                        if (epUser != null)
                            epUser.UserPwd = loginabizContent.password;
                    }
                    else
                    {
                        rs = new string[] { str[0].Trim(), string.Format("0 {0}", "密码错误") };
                    }
                }
            }
            else
            {
                rs = new string[] { str[0].Trim(), string.Format("0 {0}", "工号错误") };
            }
            SetFeedback(rs, iIndex);
        }

        /// <summary>
        /// Writes the alert text to DX.txt with Encoding.Default and signals lParam 0 instead of
        /// the slot, so no R{n}.txt reply is written.
        /// </summary>
        private void ExecDX(string[] str, int iIndex)
        {
            FileStream dx = new FileStream(sPath + "DX.txt", FileMode.Create, FileAccess.Write);
            StreamWriter streamDX = new StreamWriter(dx, Encoding.Default);
            // Codes starting with "200" are call-staff alerts. Characters 4 and 5 equal to "01"
            // summon the floor manager, and anything else is the urgent case. Other codes pass
            // through as they are. The terminal id is characters 5 to 7 of the first line.
            if (str[1].Trim().Substring(0, 3) == "200")
            {
                // For a second line "200 01", Substring(4, 2) is "01", so the floor-manager text
                // is written. "200 02" gives the urgent text.
                if (str[1].Trim().Substring(4, 2) == "01")
                {
                    streamDX.WriteLine(str[0].Trim().Substring(5, 3) + " 005 请领班速来!!");
                }
                else
                {
                    streamDX.WriteLine(str[0].Trim().Substring(5, 3) + " 005 紧急,请老板速来!!");
                }
            }
            else
            {
                streamDX.WriteLine(str[0].Trim().Substring(5, 3) + " " + str[1].Trim());
            }
            streamDX.Close();
            dx.Close();
            SendMessage(Wx_Handle, WM_H, 0, 0);
        }

        /// <summary>
        /// DC.Exec produces the reply lines and, when an order was built, its body. The reply is
        /// the original first line, a status line when Exec succeeds, and then the biz lines.
        /// </summary>
        private void ExecDC(string[] str, int iIndex)
        {
            string[] rs = null;
            orderDishes.orderDishesBizContent ordbc;
            List<string> sArray;
            DC biz = new DC();
            // The failure path also inserts into sArray, so DC.Exec must hand back a list on both
            // outcomes.
            if (biz.Exec(str, out sArray, out ordbc))
            {
                if (IS_AUTO_CLEAR_DC)
                {
                    // Reply layout: original header line, then a status line, then the business
                    // lines.
                    sArray.Insert(0, str[0].Trim());
                    sArray.Insert(1, "点菜成功!");
                    rs = sArray.ToArray();
                }
                else
                {
                    sArray.Insert(0, str[0].Trim());
                    sArray.Insert(1, "点菜完成!");
                    rs = sArray.ToArray();
                }
                // Stores the reply and request text under the order's infokey, but only when an
                // order body was produced.
                if (ordbc != null)
                    biz.SetInfoKey(ordbc.infokey, string.Join("\r\n", sArray), string.Join("\r\n", str), ordbc);
            }
            else
            {
                sArray.Insert(0, str[0].Trim());
                rs = sArray.ToArray();
            }
            SetFeedback(rs, iIndex);
        }

        /// <summary>
        /// Same flow as ExecDC with the LSC biz class. Both the LSC and the JC codes arrive here.
        /// </summary>
        private void ExecLSC(string[] str, int iIndex)
        {
            string[] rs = null;
            orderDishes.orderDishesBizContent ordbc;
            List<string> sArray;
            LSC biz = new LSC();
            if (biz.Exec(str, out sArray, out ordbc))
            {
                if (IS_AUTO_CLEAR_DC)
                {
                    sArray.Insert(0, str[0].Trim());
                    sArray.Insert(1, "点菜成功!");
                    rs = sArray.ToArray();
                }
                else
                {
                    sArray.Insert(0, str[0].Trim());
                    sArray.Insert(1, "点菜完成!");
                    rs = sArray.ToArray();
                }
                if (ordbc != null)
                    biz.SetInfoKey(ordbc.infokey, string.Join("\r\n", sArray), string.Join("\r\n", str), ordbc);
            }
            else
            {
                sArray.Insert(0, str[0].Trim());
                rs = sArray.ToArray();
            }
            SetFeedback(rs, iIndex);
        }

        /// <summary>
        /// Reply for unknown codes: the untrimmed first line followed by a fixed not-available
        /// message.
        /// </summary>
        private void ExecYSC(string[] str, int iIndex)
        {
            // The double assignment is harmless; it is a single array.
            string[] rs = rs = new string[] { str[0], "该功能此版本暂未开通,如需服务，请呼叫服务员。" };

            SetFeedback(rs, iIndex);
        }

        /// <summary>
        /// Any exception is swallowed so that the slot-10 acknowledgement in WndProc is still sent.
        /// </summary>
        private void ExecOperatorLogin()
        {
            try
            {
                string dl_file = sPath + "DL.txt";
                if (!File.Exists(dl_file))
                    return;
                // Only the presence of content matters. The parsed handle and info are not used
                // before the file is overwritten with "1".
                string[] dl = File.ReadAllLines(dl_file.Trim(), Encoding.Default);
                if (dl.Length != 0)
                {
                    // A first line shorter than 5 characters throws here, and the catch then
                    // leaves DL.txt unchanged.
                    string wx_handle = dl[0].Substring(0, 5).Trim();
                    if (dl[0].Length > 5)
                    {
                        string wx_info = dl[0].Substring(5, dl[0].Length - 5).Trim();
                    }
                    FileStream dlr = new FileStream(dl_file, FileMode.Create, FileAccess.Write);
                    StreamWriter dlstream = new StreamWriter(dlr, Encoding.Default);
                    // DL.txt is truncated and replaced by a single "1" line, written with
                    // Encoding.Default.
                    dlstream.WriteLine("1");
                    dlstream.Close();
                    dlr.Close();
                }
            }
            catch
            {
            }
        }

        #region 读取写入文件

        private bool GetRequest(ref string[] str, ref string cmd, int iIndex)
        {
            try
            {
                // Slot 3, for example, reads T3.txt in the TXT folder.
                string FILE_T = sPath + "T" + iIndex.ToString() + ".txt";
                if (!File.Exists(FILE_T))
                    return false;
                // Request files are GB2312. The command is the first 4 characters of the first
                // line, trimmed, so "DL  ..." gives "DL". A first line shorter than 4 characters
                // throws and is treated as no request.
                str = File.ReadAllLines(FILE_T.Trim(), Encoding.GetEncoding("gb2312"));
                if (str.Length != 0)
                {
                    cmd = str[0].Substring(0, 4).Trim();
                    WriteLog(string.Format("【REQ】 \r\n CMD:{0} \r\n MSG \r\n {1}", cmd, string.Join("\r\n", str)));
                    return true;
                }
                return false;

            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the reply for slot iIndex to R{n}.txt, one line per array element. An empty array
        /// writes nothing and leaves the previous file in place, but still returns true.
        /// </summary>
        private bool SetFeedback(string[] str, int iIndex)
        {
            try
            {
                string wrStingTemp = "";
                int iLineNum = str.Length;
                if (iLineNum > 0)
                {
                    // FileMode.Create truncates an existing reply, so no stale lines from a longer
                    // earlier reply remain.
                    FileStream dc = new FileStream(sPath + "R" + iIndex.ToString() + ".txt", FileMode.Create, FileAccess.Write);
                    StreamWriter streamDCB = new StreamWriter(dc, Encoding.GetEncoding("gb2312"));
                    for (int i = 0; i < iLineNum; i++)
                    {
                        // Both BL09 variants read plain text. Every other terminal expects each
                        // line DES-encrypted.
                        if (Common.DCJ_VERSION == Common.DCJ_VERSION_BL09_J || Common.DCJ_VERSION == Common.DCJ_VERSION_BL09_MSKD_1_3)
                        {
                            streamDCB.WriteLine(str[i]);
                        }
                        else
                        {
                            wrStingTemp = str[i];
                            streamDCB.WriteLine(EncodeHelper.DesEncrypt(wrStingTemp));
                            wrStingTemp = "";
                        }
                    }
                    streamDCB.Close();
                    dc.Close();

                }
                // WriteLog has an empty body, so these log calls do nothing. Common.WriteLog is
                // the logger that records output.
                WriteLog(string.Format("【FED】\r\n Index:{0} \r\n MSG \r\n {1}", iIndex, string.Join("\r\n", str)));
                return true;
            }
            catch (Exception e)
            {
                // A write failure shows a modal message box. This runs inside WndProc, so message
                // handling waits until the box is dismissed, and the caller still sends the reply
                // message afterwards.
                System.Windows.MessageBox.Show(e.Message);

                return false;
            }
        }
        #region KDS

        /// <summary>
        /// Reads BLRX.txt in GB2312 the same way GetRequest reads a slot file, returning false for
        /// a missing, empty or unreadable file.
        /// </summary>
        private bool GetKDSRequest(ref string[] str, ref string cmd)
        {
            try
            {
                string FILE_T = sPath + "BLRX.txt";
                if (!File.Exists(FILE_T))
                    return false;
                str = File.ReadAllLines(FILE_T.Trim(), Encoding.GetEncoding("gb2312"));
                if (str.Length != 0)
                {
                    cmd = str[0].Substring(0, 4).Trim();
                    WriteLog(string.Format("【REQ】 \r\n CMD:{0} \r\n MSG \r\n {1}", cmd, string.Join("\r\n", str)));
                    return true;
                }
                return false;

            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Writes the KDS body to BLTX.txt in GB2312 as plain text. Unlike SetFeedback, it never
        /// encrypts, whatever the version.
        /// </summary>
        private bool KDSSetFeedback(string[] str)
        {
            try
            {
                int iLineNum = str.Length;
                if (iLineNum > 0)
                {
                    FileStream dc = new FileStream(sPath + "BLTX.txt", FileMode.Create, FileAccess.Write);
                    StreamWriter streamDCB = new StreamWriter(dc, Encoding.GetEncoding("gb2312"));
                    for (int i = 0; i < iLineNum; i++)
                    {
                        streamDCB.WriteLine(str[i]);
                    }
                    streamDCB.Close();
                    dc.Close();
                }
                WriteLog(string.Format("【FED】\r\n Index:{0} \r\n MSG \r\n {1}", 0, string.Join("\r\n", str)));
                return true;
            }
            catch (Exception e)
            {
                // Called from the timer thread, so this message box holds up that KDS pass until
                // it is dismissed.
                System.Windows.MessageBox.Show(e.Message);
                return false;
            }
        }
        #endregion

        #endregion

        //修改密码
        private void ExecXGMM(string[] str, int iIndex)
        {
            // The reply echoes the first 8 characters of the second line, trimmed, after "1 " or
            // "0 ". A second line shorter than 8 characters throws.
            string[] rs = str;
            List<string> result;
            if (new XGMM().Exec(str, out result))
                rs = new string[] { str[0], "1 " + str[1].Substring(0, 8).Trim() };
            else
                rs = new string[] { str[0], "0 " + str[1].Substring(0, 8).Trim() };
            SetFeedback(rs, iIndex);
        }

        private void ExecKT(string[] str, int iIndex)
        {
            // The table is named by the first 4 characters of the second line, trimmed, so "A12
            // ..." gives "A12 台开台正常". On failure, the biz class's first message line is added as a
            // third line.
            string[] rs = str;
            List<string> result;
            if (new KT().Exec(str, out result))
                rs = new string[] { str[0], str[1].Substring(0, 4).Trim() + " 台开台正常" };
            else
                rs = new string[] { str[0], str[1].Substring(0, 4).Trim() + " 台开台失败", result[0] };
            SetFeedback(rs, iIndex);
        }

        //换台
        private void ExecHT(string[] str, int iIndex)
        {
            // Same reply layout as ExecKT, with the change-table texts.
            string[] rs = str;
            List<string> result;
            if (new HT().Exec(str, out result))
                rs = new string[] { str[0], str[1].Substring(0, 4).Trim() + " 换台正常" };
            else
                rs = new string[] { str[0], str[1].Substring(0, 4).Trim() + " 换台失败", result[0] };
            SetFeedback(rs, iIndex);
        }

        private void ExecBT(string[] str, int iIndex)
        {
            // The two tables sit in columns 0-3 and 8-11 of the second line, each trimmed. "A01"
            // in the first and "A02" in the second make the text start with "A01+A02".
            string[] rs = str;
            List<string> result;
            if (new BT().Exec(str, out result))
                rs = new string[] { str[0], str[1].Substring(0, 4).Trim() + "+" + str[1].Substring(8, 4).Trim() + " 并台成功" };
            else
                rs = new string[] { str[0], str[1].Substring(0, 4).Trim() + "+" + str[1].Substring(8, 4).Trim() + " 并台失败", result[0] };
            SetFeedback(rs, iIndex);
        }

        private void ExecXGTT(string[] str, int iIndex)
        {
            string[] rs = str;
            List<string> result;
            if (new XGTT().Exec(str, out result))
                rs = new string[] { str[0], str[1].Substring(0, 4).Trim() + " 台修改台头成功" };
            else
                rs = new string[] { str[0], str[1].Substring(0, 4).Trim() + " 台修改台头失败", result[0] };
            SetFeedback(rs, iIndex);
        }

        private void ExecYDDD(string[] str, int iIndex)
        {
            // The biz result becomes the whole reply on both outcomes, so the starting value of rs
            // is always replaced.
            string[] rs = str;
            List<string> result;
            if (new YDDD().Exec(str, out result))
                rs = result.ToArray();
            else
                rs = result.ToArray();
            SetFeedback(rs, iIndex);
        }

        private void ExecTC(string[] str, int iIndex)
        {
            // Each handler from here on follows the same pattern: the reply is exactly the lines
            // the biz class returned, whatever its boolean result.
            string[] rs = str;
            List<string> result;
            if (new TC().Exec(str, out result))
                rs = result.ToArray();
            else
                rs = result.ToArray();
            SetFeedback(rs, iIndex);
        }

        private void ExecZSA(string[] str, int iIndex)
        {
            string[] rs = str;
            List<string> result = new List<string>();
            if (new ZSA().Exec(str, out result))
                rs = result.ToArray();
            else
                rs = result.ToArray();
            SetFeedback(rs, iIndex);
        }

        //转单查询
        private void ExecZDCX(string[] str, int iIndex)
        {
            string[] rs = str;
            List<string> result = new List<string>();
            if (new ZDCX().Exec(str, out result))
                rs = result.ToArray();
            else
                rs = result.ToArray();
            SetFeedback(rs, iIndex);
        }

        //估清列表
        private void ExecGQLB(string[] str, int iIndex)
        {
            string[] rs = str;
            List<string> result = new List<string>();
            if (new GQLB().Exec(str, out result))
                rs = result.ToArray();
            else
                rs = result.ToArray();
            SetFeedback(rs, iIndex);
        }

        private void ExecDXFD(string[] str, int iIndex)
        {
            string[] rs = str;
            List<string> result = new List<string>();
            if (new DXFD().Exec(str, out result))
                rs = result.ToArray();
            else
                rs = result.ToArray();
            SetFeedback(rs, iIndex);
        }

        private void ExecZZCC(string[] str, int iIndex)
        {
            string[] rs = str;
            List<string> result = new List<string>();
            if (new ZZCC().Exec(str, out result))
                rs = result.ToArray();
            else
                rs = result.ToArray();
            SetFeedback(rs, iIndex);
        }

        private void ExecCLCC(string[] str, int iIndex)
        {
            string[] rs = str;
            List<string> result = new List<string>();
            if (new CLCC().Exec(str, out result))
                rs = result.ToArray();
            else
                rs = result.ToArray();
            SetFeedback(rs, iIndex);
        }

        private void ExecCPCC(string[] str, int iIndex)
        {
            string[] rs = str;
            List<string> result = new List<string>();
            if (new CPCC().Exec(str, out result))
                rs = result.ToArray();
            else
                rs = result.ToArray();
            SetFeedback(rs, iIndex);
        }

        //报废暂停
        private void ExecBFZT(string[] str, int iIndex)
        {
            string[] rs = str;
            List<string> result = new List<string>();
            // Served by the BFZTcs biz class.
            if (new BFZTcs().Exec(str, out result))
                rs = result.ToArray();
            else
                rs = result.ToArray();
            SetFeedback(rs, iIndex);
        }

        private void ExecCT(string[] str, int iIndex)
        {
            string[] rs = str;
            List<string> result = new List<string>();
            if (new CT().Exec(str, out result))
                rs = result.ToArray();
            else
                rs = result.ToArray();
            SetFeedback(rs, iIndex);
        }

        //呼叫服务
        private void ExecHJFW(string[] str, int iIndex)
        {
            string[] rs = str;
            List<string> result = new List<string>();
            if (new HJFW().Exec(str, out result))
                rs = result.ToArray();
            else
                rs = result.ToArray();
            SetFeedback(rs, iIndex);
        }

        //呼叫服务员、结账、打印小票、打印外卖
        private void ExecYDZFS(string[] str, int iIndex, string cmd)
        {
            // XJZ1, XJZ2, WJZ1, WJZ2, ZJZ1 and ZJZ2 all reach this one biz class.
            string[] rs = str;
            List<string> result = new List<string>();
            if (new YDZFS().Exec(str, out result))
                rs = result.ToArray();
            else
                rs = result.ToArray();
            SetFeedback(rs, iIndex);
        }

        private void ExecDJZD(string[] str, int iIndex)
        {
            string[] rs = str;
            List<string> result = new List<string>();
            if (new DJZD().Exec(str, out result))
                rs = result.ToArray();
            else
                rs = result.ToArray();
            SetFeedback(rs, iIndex);
        }

        //造单开始
        private void ExecZZKS(string[] str, int iIndex)
        {
            string[] rs = str;
            List<string> result = new List<string>();
            if (new ZZKS().Exec(str, out result))
                rs = result.ToArray();
            else
                rs = result.ToArray();
            SetFeedback(rs, iIndex);
        }

        private void ExecZZWC(string[] str, int iIndex)
        {
            string[] rs = str;
            List<string> result = new List<string>();
            if (new ZZWC().Exec(str, out result))
                rs = result.ToArray();
            else
                rs = result.ToArray();
            SetFeedback(rs, iIndex);
        }

        private void ExecZZQX(string[] str, int iIndex)
        {
            string[] rs = str;
            List<string> result = new List<string>();
            if (new ZZQX().Exec(str, out result))
                rs = result.ToArray();
            else
                rs = result.ToArray();
            SetFeedback(rs, iIndex);
        }

        private void ExecCFGQ(string[] str, int iIndex)
        {
            string[] rs = str;
            List<string> result = new List<string>();
            if (new CFGQ().Exec(str, out result))
                rs = result.ToArray();
            else
                rs = result.ToArray();
            SetFeedback(rs, iIndex);
        }

        private void ExecCFCZ(string[] str, int iIndex)
        {
            // Serves the JLWC command through the CFCZ biz class.
            string[] rs = str;
            List<string> result = new List<string>();
            if (new CFCZ().Exec(str, out result))
                rs = result.ToArray();
            else
                rs = result.ToArray();
            SetFeedback(rs, iIndex);
        }

        #endregion

        #region 本地菜单缓存

        /// <summary>
        /// Loads the menu id, station numbers, users, dishes, tables, practices and notes into
        /// Common on a pool thread, posting progress to the status label through the dispatcher. A
        /// throw at any step skips the rest, and EndCacheData logs it.
        /// </summary>
        private void cacheUserList()
        {
            string FILE_T = sPath + "品智菜谱.txt";
            if (!File.Exists(FILE_T))
            {
                // Menu id sentinels: -1 means no menu file, -3 means an empty menu file, and -4 is
                // set when all locations are chosen.
                Common.CURRENT_MENU_ID = -1;
            }
            else
            {
                string[] str = File.ReadAllLines(FILE_T.Trim(), System.Text.Encoding.GetEncoding("gb2312"));
                if (str.Length != 0)
                {
                    // The first line must parse as an int. For example, "12" selects menu 12,
                    // while a non-numeric line throws and ends the load.
                    Common.CURRENT_MENU_ID = int.Parse(str[0].Trim());
                }
                else
                {
                    Common.CURRENT_MENU_ID = -3;
                }
            }

            string FILE_basestation = sPath + "基站.txt";
            // Without 基站.txt the station list is left unchanged.
            if (File.Exists(FILE_basestation))
            {
                string[] str = File.ReadAllLines(FILE_basestation.Trim(), System.Text.Encoding.GetEncoding("gb2312"));
                foreach (var baststation in str)
                {
                    // Only the first character of each line is used as the station number, so only
                    // stations 0 to 9 can be listed. A non-numeric first character throws and
                    // stops the rest of the cache load.
                    Common.stationNoList.Add(Int32.Parse(bSubstringClass.bSubstring(baststation.Trim(), 0, 1)));
                }
                Common.WriteLog("", "KDS", "StationNoList" + Common.stationNoList.Count);
            }
            //cache后台管理员的菜谱方案
            var mcList = Common.getMClist;
            // Runs on a pool thread, so UI updates go through the dispatcher.
            lbWindowStatus.Dispatcher.BeginInvoke(new Action(() => { lbWindowStatus.Content = "正在缓存用户信息..."; }), new object[0]);

            // Users are fetched only once. Login later writes passwords into this cached list.
            if (Common.AllEpUserList == null || Common.AllEpUserList.Count <= 0)
            {
                //查询出所有的用户
                string error, str;
                // If the user request yields null, the foreach throws and stops the rest of the
                // caching.
                var users = new getUserlist().get(out error, out str);
                List<AllEpUserListItem> userr = new List<AllEpUserListItem>();
                foreach (var user in users)
                {
                    // Each cached user keeps the number, its hash from Common.HashEpNo, the name
                    // and the id. ExecLogin looks users up by EpNo.
                    userr.Add(new AllEpUserListItem { EpName = user.epname, EpNo = user.epno, HashEpNo = Common.HashEpNo(user.epno), EpId = user.epid });
                }
                Common.AllEpUserList = userr;
            }


            lbWindowStatus.Dispatcher.BeginInvoke(new Action(() => { lbWindowStatus.Content = "用户信息缓存完成，开始缓存菜品信息..."; }), new object[0]);
            // The remaining loads run one after another, and each label update is queued only
            // after its step finishes.
            Common.AllDishesList = Common.GetAllDishesList();
            lbWindowStatus.Dispatcher.BeginInvoke(new Action(() => { lbWindowStatus.Content = "菜品信息缓存完成,开始缓存桌台信息..."; }), new object[0]);
            Common.GetAllTables();
            lbWindowStatus.Dispatcher.BeginInvoke(new Action(() => { lbWindowStatus.Content = "桌台信息缓存完成，开始缓存做法信息..."; }), new object[0]);
            Common.GetAllDishesPracticesList();
            lbWindowStatus.Dispatcher.BeginInvoke(new Action(() => { lbWindowStatus.Content = "做法信息缓存完成，开始缓存备注信息..."; }), new object[0]);
            Common.GetAllDishesNote();
            lbWindowStatus.Dispatcher.BeginInvoke(new Action(() => { lbWindowStatus.Content = "全部信息缓存完成。"; }), new object[0]);


            // Holds the completion text for 5 seconds before clearing it. The delay blocks only
            // the pool thread.
            Thread.Sleep(5000);
            lbWindowStatus.Dispatcher.BeginInvoke(new Action(() => { lbWindowStatus.Content = ""; }), new object[0]);

        }

        #endregion

        #region UI数据文件生成

        /// <summary>
        /// Writes fileContent to TXT\{fileName}.txt in Common.ENCODING, replacing any old content.
        /// Any exception returns false.
        /// </summary>
        private bool CreateTxtFile(string fileName, string fileContent)
        {
            try
            {
                // An empty content string leaves any existing file untouched and still reports
                // success.
                if (fileContent.Length > 0)
                {
                    FileStream file = new FileStream(sPath + fileName + ".txt", FileMode.Create, FileAccess.Write);
                    file.SetLength(0);
                    StreamWriter sw = new StreamWriter(file, Common.ENCODING);
                    sw.Write(fileContent);
                    sw.Close();
                    file.Close();
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        //新的菜品生成方式，自动生成方式
        private bool CreateDishes()
        {
            // _errMsg, _errMsgale, _errMsgspe and _errMsgfla are written out as file contents, not
            // reported as errors.
            string _errMsg;
            string _errMsgale, _errMsgspe, _errMsgfla;
            string fileContent = new getMenu().CreateDishesFileContent(out _errMsg, out _errMsgale, out _errMsgspe, out _errMsgfla);
            if (Common.DCJ_VERSION == Common.DCJ_VERSION_BL09_MSKD_1_3)
            {
                CreateTxtFile("临时菜品表", _errMsg);
                CreateTxtFile("时价菜品表", _errMsgale);
                CreateTxtFile("菜品规格表", _errMsgspe);
                CreateTxtFile("菜品做法表", _errMsgfla);
            }
            // The result reflects only the main dish table. The four extra tables for the
            // BL09_MeiShiKouDai_1_3 variant are written as a side effect.
            return CreateTxtFile("菜品表", fileContent);
        }

        /// <summary>
        /// Pattern shared by the Create* helpers below: an empty msg means the content is written;
        /// any msg means nothing is written and false is returned, with msg passed up for the
        /// report.
        /// </summary>
        private bool CreateDishesCategory(out string msg)
        {
            var content = new getMenuCategory().CreateDishesCategoryFileContent(out msg);
            if (msg.Length == 0)
                return CreateTxtFile("菜品类别表", content);
            return false;
        }
        private bool CreateDishesFatherCategory(out string msg)
        {
            var content = new getMenuCategory().CreateDishesFatherCategoryFileContent(out msg);
            if (msg.Length == 0)
                return CreateTxtFile("菜品类别分组表", content);
            return false;
        }
        private bool CreateDishesFatherAndsecondCategory(out string msg)
        {
            var content = new getMenuCategory().CreateDishesFatherAndsecondCategoryFileContent(out msg);
            if (msg.Length == 0)
                return CreateTxtFile("菜品类别分组内容表", content);
            return false;
        }

        /// <summary>
        /// cblocation is a second content string, written only for the DCJ_VERSION_BL09_MSKD_1_3
        /// version.
        /// </summary>
        private bool CreateTables(out string msg)
        {
            string cblocation;
            var content = new getTableByBlid().CreateTablesFileContent(out msg, out cblocation);

            if (msg.Length == 0)
            {
                if (Common.DCJ_VERSION == Common.DCJ_VERSION_BL09_MSKD_1_3)
                    CreateTxtFile("包房分组内容表", cblocation);

                return CreateTxtFile("包房名称表", content);
            }
            return false;
        }
        //创建包房分组
        private bool CreateTableGroup(out string msg)
        {
            string content = new getBusinessLoc().CreateTableGroupFileContent(out msg);
            if (msg.Length == 0)
                return CreateTxtFile("包房分组表", content);
            return false;
        }

        private bool CreateTableStatus(out string msg)
        {
            string content = new getTableByBlid().CreateTableStatusFileContent(out msg);
            if (msg.Length == 0)
                return CreateTxtFile("包房状态表", content);
            return false;
        }

        private bool CreateQiCaiStatus(out string msg)
        {
            string content = new getByDntype().CreateQiCaiStatusFileContent(out msg);
            if (msg.Length == 0)
                return CreateTxtFile("起菜方式表", content);
            return false;
        }

        private bool CreateKHYQ(out string msg)
        {
            string content = new getByDntype().GetCustomersRequirementFileContent(out msg);
            if (msg.Length == 0)
                return CreateTxtFile("客户要求表", content);
            return false;
        }
        private bool CreateKHYQLB(out string msg)
        {
            string content = new getByDntype().GetCustomersTypeRequirementFileContent(out msg);
            if (msg.Length == 0)
                return CreateTxtFile("客户要求类别表", content);
            return false;
        }

        /// <summary>
        /// The same reasons content goes to a different file name for the DCJ_VERSION_BL09_MSKD_1_3
        /// version.
        /// </summary>
        private bool CreateTCLY(out string msg)
        {
            var content = new getByDntype().GetFoodBackReasonFileContent(out msg);

            if (msg.Length == 0)
            {
                if (Common.DCJ_VERSION == Common.DCJ_VERSION_BL09_MSKD_1_3)
                    return CreateTxtFile("理由表", content);
                else
                    return CreateTxtFile("退菜理由表", content);
            }
            return false;
        }

        private bool CreateYGB(out string msg)
        {
            var content = new getKdsUser().CreateKdsUserFileContent(out msg);
            if (msg.Length == 0)
                return CreateTxtFile("员工表", content);
            return false;
        }
        /// <summary>
        /// 新增菜品套餐、菜品套餐内容生成
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private bool CreateTC(out string msg)
        {
            // Empty content with no msg is rejected. The details table is written only after the
            // package table has been written.
            msg = string.Empty;
            var content = new getMenu().CreatePackageFileContent(out msg);
            if (msg.Length == 0)
            {
                // Empty content with no error is treated as duplicate package numbers.
                if (content.Length == 0)
                {
                    msg = "菜品套餐表生成失败，请检查是否有重复的套餐编号。";
                    return false;
                }
                if (CreateTxtFile("菜品套餐表", content))
                {
                    var details = new getPackageDetail_v2().CreatePackageDetailsFileContent();
                    return CreateTxtFile("菜品套餐内容表", details);
                }
            }
            else
            {
                return false;
            }
            // Reached when CreateTxtFile for the package table fails, and still reports true.
            return true;
        }


        /// <summary>
        /// Runs every generator in turn, even after earlier ones fail, and collects one success or
        /// failure line per table for the final dialog. Apart from the dish table, the report is
        /// based on each generator's msg, not on its return value.
        /// </summary>
        private void DownLoadFiles()
        {
            StringBuilder sb = new StringBuilder();
            //菜品
            var dishesCreated = CreateDishes();
            string errorMsgCategory, errorMsgTable, errorMsgCous, errorMsgReson, errorMsgTC, errorMsgYGB;
            string haohuaofenzu = "";
            string haohuaofenzu_content = "";
            string haohuabaofang = "";
            string haohuabaofangzl = "";
            string haohuaqicai = "";
            string haohuakehuyaoqiulb = "";

            CreateDishesCategory(out errorMsgCategory);
            CreateTables(out errorMsgTable);
            CreateKHYQ(out errorMsgCous);
            CreateTCLY(out errorMsgReson);
            // CreateTC runs for every version, and its msg is checked later, with one specific
            // message accepted as success.
            CreateTC(out errorMsgTC);

            // The DCJ_VERSION_BL09_MSKD_1_3 version gets six more tables.
            if (Common.DCJ_VERSION == Common.DCJ_VERSION_BL09_MSKD_1_3)
            {
                CreateDishesFatherCategory(out haohuaofenzu);
                CreateDishesFatherAndsecondCategory(out haohuaofenzu_content);

                CreateTableGroup(out haohuabaofang);
                CreateTableStatus(out haohuabaofangzl);
                CreateQiCaiStatus(out haohuaqicai);
                CreateKHYQLB(out haohuakehuyaoqiulb);
            }
            if (dishesCreated == true)
            {
                sb.Append("生成菜品表成功!\r\n");
            }
            else
            {
                sb.Append("生成菜品表失败!\r\n");
            }
            CreateYGB(out errorMsgYGB);

            if (errorMsgCategory.Length > 0)
            {
                sb.Append("生成菜品类别表失败！\r\n");
                sb.Append(errorMsgCategory);
                sb.Append("\r\n");
            }
            else
            {
                sb.Append("生成菜品类别表成功！\r\n");
            }

            if (Common.DCJ_VERSION == Common.DCJ_VERSION_BL09_MSKD_1_3)
            {
                if (haohuaofenzu.Length > 0)
                {
                    sb.Append("生成菜品类别分组表失败！\r\n");
                    sb.Append(haohuaofenzu);
                    sb.Append("\r\n");
                }
                else
                {
                    sb.Append("生成菜品类别分组表成功！\r\n");
                }

                if (haohuaofenzu_content.Length > 0)
                {
                    sb.Append("生成菜品类别分组内容表失败！\r\n");
                    sb.Append(haohuaofenzu_content);
                    sb.Append("\r\n");
                }
                else
                {
                    sb.Append("生成菜品类别分组内容表成功！\r\n");
                }
                if (haohuabaofangzl.Length > 0)
                {
                    sb.Append("生成包房状态表失败\r\n");
                    sb.Append(haohuabaofangzl);
                    sb.Append("\r\n");
                }
                else
                {
                    sb.Append("生成包房状态表成功\r\n");
                }
                if (haohuaqicai.Length > 0)
                {
                    sb.Append("生成起菜方式表失败\r\n");
                    sb.Append(haohuaqicai);
                    sb.Append("\r\n");
                }
                else
                {
                    sb.Append("生成起菜方式表成功\r\n");
                }
                if (haohuakehuyaoqiulb.Length > 0)
                {
                    sb.Append("生成客户要求类别表失败\r\n");
                    sb.Append(haohuakehuyaoqiulb);
                    sb.Append("\r\n");
                }
                else
                {
                    sb.Append("生成客户要求类别表成功\r\n");
                }
            }
            if (errorMsgTable.Length > 0)
            {
                sb.Append("生成包房名称表失败\r\n");
                sb.Append(errorMsgTable);
                sb.Append("\r\n");
            }
            else
            {
                sb.Append("生成包房名称表成功\r\n");
            }

            if (errorMsgCous.Length > 0)
            {
                sb.Append("生成客户要求表失败\r\n");
                sb.Append(errorMsgCous);
                sb.Append("\r\n");
            }
            else
            {
                sb.Append("生成客户要求表成功\r\n");
            }

            if (errorMsgReson.Length > 0)
            {
                if (Common.DCJ_VERSION == Common.DCJ_VERSION_BL09_MSKD_1_3)
                    sb.Append("生成理由表失败\r\n");
                else
                    sb.Append("生成退菜理由表失败\r\n");
                sb.Append(errorMsgReson);
            }
            else
            {
                sb.Append("生成退菜理由表成功\r\n");
            }
            // "无套餐信息。" means there are no packages at all, which counts as success.
            if (errorMsgTC.Length > 0 && errorMsgTC != "无套餐信息。")
            {
                sb.Append("生成套餐表失败\r\n");
            }
            else
            {
                sb.Append("生成套餐表和套餐内容表成功\r\n");
            }

            if (errorMsgYGB.Length > 0)
            {
                sb.Append("生成员工表失败\r\n");
                sb.Append(errorMsgYGB);
                sb.Append("\r\n");
            }
            else
            {
                sb.Append("生成员工表成功\r\n");
            }

            // DownLoadFiles runs on a pool thread. The button reset and the result dialog must go
            // through the dispatcher.
            this.Dispatcher.Invoke(new Action(() =>
            {
                // This runs on the UI thread through Dispatcher.Invoke, which is synchronous, so
                // the pool thread waits until the result dialog closes.
                var btn = this.dUData1.FindName("btnCreate") as System.Windows.Controls.Button;
                btn.Content = "生成下载文件";
                btn.IsEnabled = true;
                MessageWindow win = new MessageWindow("生成下载文件", sb.ToString(), 18);
                win.ShowDialog();
            }));
        }

        /// <summary>
        /// Kills every process whose name equals ProcName exactly, and falls back to
        /// CloseMainWindow when Kill is refused. It returns true if any process matched, even when
        /// neither call succeeded. An error while enumerating is swallowed.
        /// </summary>
        private bool closeProc(string ProcName)
        {
            bool isClosed = false;
            try
            {
                ArrayList arr = new ArrayList();
                string AppName = "";
                foreach (Process process in System.Diagnostics.Process.GetProcesses())
                {
                    AppName = process.ProcessName;//应用程序名字；
                    arr.Add(AppName);
                    // Matches the process name without extension. If Kill is denied, it falls back
                    // to asking the process to close.
                    if (AppName == ProcName)//进程等于需要关闭的名字
                    {
                        if (!process.HasExited)
                        {
                            try
                            {
                                process.Kill();
                            }
                            catch (Exception) //拒绝访问
                            {
                                process.CloseMainWindow();
                            }
                        }
                        isClosed = true;
                    }
                }
            }
            catch (Exception)
            { }
            return isClosed;
        }

        #endregion

        #region UI文件读取
        /// <summary>
        /// Concatenates every TXT file whose name starts with t, each under a header made of its
        /// name without the extension and its last write time. ReadTxt("R") therefore covers R1.txt
        /// to R8.txt and any other file starting with R.
        /// </summary>
        private string ReadTxt(string t)
        {
            string DIR = AppDomain.CurrentDomain.BaseDirectory + "TXT\\";
            StringBuilder sb = new StringBuilder();
            DirectoryInfo logdir = new DirectoryInfo(DIR);
            foreach (FileInfo f in logdir.GetFiles(t + "*.txt"))
            {
                sb.AppendFormat("【{0} {1}】\r\n", f.Name.Substring(0, f.Name.LastIndexOf(".")), f.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss"));
                // ReadWrite sharing lets the files be read while the wireless process may be
                // writing them.
                using (FileStream fstream = new FileStream(f.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    StreamReader strReader = new StreamReader(fstream, Common.ENCODING);
                    sb.Append(strReader.ReadToEnd());
                }
                sb.Append("\r\n");
            }
            return sb.ToString();
        }

        #endregion

        #region 创建数据文件线程
        /// <summary>
        /// Parameterless delegate used to run DownLoadFiles asynchronously.
        /// </summary>
        private delegate void BindDataAsync();

        private void BeginBind()
        {
            BindDataAsync task = new BindDataAsync(DownLoadFiles);
            // Delegate BeginInvoke runs generation on a pool thread, which .NET Framework
            // supports. EndBind calls EndInvoke, so an exception thrown in DownLoadFiles surfaces
            // there on the pool thread, is logged, and the button is reset for another try.
            task.BeginInvoke(new AsyncCallback(EndBind), task);
        }

        /// <summary>
        /// Completion callback on the pool thread. A normal finish needs nothing here, because
        /// DownLoadFiles resets the button itself.
        /// </summary>
        private void EndBind(IAsyncResult ar)
        {
            try
            {
                ((BindDataAsync)ar.AsyncState).EndInvoke(ar);
            }
            catch (Exception e)
            {
                Common.WriteLog("", "Files", e.Source + e.InnerException + e.Message + e.StackTrace);
                this.Dispatcher.Invoke(new Action(() =>
                {
                    var btn = this.dUData1.FindName("btnCreate") as System.Windows.Controls.Button;
                    btn.Content = "生成下载文件";
                    btn.IsEnabled = true;
                }));
            }
        }
        #endregion

        #region 缓存信息线程

        private delegate void InitCacheDataAsync();

        /// <summary>
        /// Starts cacheUserList on a pool thread with the same delegate pattern as BeginBind.
        /// EndCacheData only logs failures.
        /// </summary>
        private void BeginCacheData()
        {
            InitCacheDataAsync task = new InitCacheDataAsync(cacheUserList);
            task.BeginInvoke(new AsyncCallback(EndCacheData), task);
        }

        private void EndCacheData(IAsyncResult ar)
        {
            try
            {
                ((InitCacheDataAsync)ar.AsyncState).EndInvoke(ar);
            }
            catch (Exception e)
            {
                Common.WriteLog("", "Cache", e.Source + e.InnerException + e.Message + e.StackTrace);
            }
        }

        #endregion
        #region 授权检查
        /// <summary>
        /// Returns true for a licence file that is present, named and unexpired, and copies its
        /// values into Commons.Public. Otherwise msg holds the reason to show the user.
        /// </summary>
        private bool CheckLicense(out string msg)
        {
            msg = string.Empty;
            int _return = 0;
            if (!Validates.ValidateLicenseExist())   //无license文件返回1
                _return = 1;
            else
            {
                // ValidateLicense loads the licence fields that the checks below read.
                Validates.ValidateLicense(); //读取license文件
                // The name is checked first and the expiry second. The expiry is compared with
                // today's date at midnight, so a licence dated today still passes and one dated
                // yesterday fails.
                if (Licenses.Licenses.ognname.Equals(""))  //license文件有问题，名称为空，返回2
                    _return = 2;
                else if (Licenses.Licenses.validate < DateTime.Parse(DateTime.Now.ToShortDateString()))  //license有问题，已过期，返回3
                    _return = 3;
                else   //license没问题，有效期内，返回0
                {
                    // These values feed the service calls, so they must be set before any biz call
                    // runs.
                    Commons.Public.OgnNo = Licenses.Licenses.ognno;
                    Commons.Public.OgnName = Licenses.Licenses.ognname;
                    Commons.Public.License = Licenses.Licenses.license;
                    Commons.Public.YunServerIP = Licenses.Licenses.serverip;
                    _return = 0;
                }
            }


            // Codes 1 and 2 show the same not-licensed text, and code 3 shows the expired text.
            switch (_return)
            {
                case 1:
                    msg = "无线服务未授权";
                    break;
                case 2:
                    msg = "无线服务未授权";
                    break;
                case 3:
                    msg = "无线服务已到期";
                    break;
                default:
                    break;
            }
            return _return == 0;
        }
        #endregion

        #region 日志记录

        private void WriteLog(string content)
        {
        }

        public void DeleteLog()
        {
            try
            {
                // Only the log folder beside the executable is cleaned.
                DirectoryInfo logDir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory + "log");
                if (logDir.Exists)
                {
                    DateTime now = DateTime.Now.Date;
                    //遍历所有文件夹和文件，若此文件夹一个子文件夹也没有，则为当月的，直接删除
                    foreach (DirectoryInfo dir in logDir.GetDirectories())
                    {
                        // Log directories with no subfolders are deleted outright. Otherwise each
                        // day folder is dated from the parent folder name (yyyyMM) plus its own
                        // name, and removed once it is more than 60 days old. For example,
                        // log\202401\05 becomes 2024/01/05.
                        if (dir.GetDirectories().Count() <= 0)
                        {
                            dir.Delete(true);
                        }
                        else
                        {
                            foreach (DirectoryInfo dir2 in dir.GetDirectories())
                            {
                                // Convert.ToDateTime parses with the current culture. A folder
                                // name that is not a date throws, and the catch then stops
                                // cleaning the remaining folders.
                                DateTime cycDate = Convert.ToDateTime(string.Format("{0}/{1}/{2}", dir.Name.Substring(0, 4), dir.Name.Substring(4, 2), dir2.Name));
                                // The limit is strictly more than 60 days: a folder 60 days old is
                                // kept, and one 61 days old is deleted.
                                if (now.Subtract(cycDate).Days > 60)
                                {
                                    dir2.Delete(true);
                                }
                            }

                        }
                    }
                }
            }
            catch (Exception e)
            {
                WriteLog("删除日志异常" + e.Source + e.InnerException + e.Message + e.StackTrace);
            }
        }
        #endregion
    }
}
