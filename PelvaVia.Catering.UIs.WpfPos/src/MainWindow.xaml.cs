/*
 * The main point-of-sale window: it pages a grid of tables, keeps keyboard focus ready for a
 * scanner, and reacts to broadcast messages from the server. The constructor wires Loaded and
 * ContentRendered. It starts a two-second UI-thread timer that moves focus, and a three-second
 * thread-pool timer for table status. udpmsg is removed from Global.ServiceWindow.DoWorkEvent when
 * the window closes. It dispatches on the first string of each message: "compare" reloads the
 * grid, checkout messages refresh table status, and the two canpan messages open a table and start
 * ordering for a matching local IP. The shared deskCls field carries the table being handled into
 * OpenDishiesOrder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Threading;
using System.Windows.Threading;
using System.Windows.Markup;

using PelvaVia.Catering.Commons;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Service.Table;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.Service.WeiXin;
using PelvaVia.Catering.UpdateHelper;
using PelvaVia.Catering.Service.Print;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.UIs.WpfPos._AppCode;


namespace PelvaVia.Catering.UIs.WpfPos
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window, IPluginHost
    {

        #region Auth

        #region 变量
        /// <summary>
        /// 当前窗体title
        /// </summary>
        private string MainwinDowTitleName { get; set; }

        /// <summary>
        /// Page size passed to TableLoad by DelegateLoadGridButtonCtlVoid, together with
        /// tableCurentPage, tablestatusId and currentBusinessLoc.
        /// </summary>
        int tablePageSize = 30;

        /// <summary>
        /// Status filter handed to TableLoad as its tablestatus argument; it starts at 99.
        /// </summary>
        int tablestatusId = 99;

        //台位状态
        List<TableStatusReturnClass> tableStatusRequestCls = new List<TableStatusReturnClass>();

        //当期桌台类
        DeskClass deskCls = new DeskClass();

        //业态页数存变量用
        int tablePages = 0;

        //业态当前页数
        int tableCurentPage;

        /// <summary>
        /// Business location passed to TableLoad as its BusinessLoc argument.
        /// </summary>
        int currentBusinessLoc;

        List<getMenuByTableMenuListItem> AlreadyOrderlist;

        ButtonControlClass buttoncon;

        DeskClass WeiXdeskCls;

        DeskClass LoadGridDeskdeskCls;

        AlreadyOrderControl gdAlreadyOrderCon;

        int Freecount;
        int Occupycount;
        int Recoverlistcount;
        int Bookingcount;
        int Unmadecount;

        int LocPages;
        int locCount;
        int locTotalCount;
        int LocCurrentPage = 1;
        double locSpace = 5d;

        /// <summary>
        /// Created in the constructor with a due time of 0 and a period of 3000 ms, so its callback
        /// first runs at once and then every three seconds on a thread-pool thread, not on the UI
        /// thread. Holding it in a field keeps the timer referenced so it is not collected.
        /// </summary>
        System.Threading.Timer autoTableStatusTimer;

        /// <summary>
        /// Set to true by the "canpanopentable" message just before the synchronous table-status
        /// refresh.
        /// </summary>
        bool CanPanZhanYong;

        Desk desk;

        MenuItem menuItemHelp;
        MenuItem menuItemMenu;
        MenuItem menuItemSearch;
        MenuItem menuItemStart;
        MenuItem menuItemPoint;
        MenuItem menuItemKuaiYin;
        MenuItem menuItemZhiTaiDan;
        MenuItem menuItemKaiTai;
        MenuItem menuItemZhengZhuoFuZhi;

        string md5valuesold = string.Empty;
        string md5values = string.Empty;

        List<getMenuByTableMenuListItem> AlreadyOrders1 = new List<getMenuByTableMenuListItem>();

        List<string[]> receiveStringsTTsList = new List<string[]>();

        JoinTablesInfo joinTablesInfo = new JoinTablesInfo();

        WeixOrderFindWrongRequest req;
        WeixOrderFindWrongReturns weixOrderFindWrong;

        List<businessloc> GetLocSelectList;
        List<Tables> GetTableSelectList;

        bool biliService;
        bool dingeService;
        bool noSameTea;
        bool overZero;
        /// <summary>
        /// Set when the window is closing; the next tick of Auto60sTimerTime sees it, stops the
        /// timer and clears the field.
        /// </summary>
        bool isStop;
        /// <summary>
        /// Guards the checkout messages in udpmsg: while a refresh started by one of them is
        /// running, further checkout messages are dropped. It is reset on both the normal and the
        /// exception path, so a failed refresh does not block later ones.
        /// </summary>
        bool checkoutokBool;

        AuthorizationRequestsClass AuthorizationRequestsClass = new AuthorizationRequestsClass();
        #endregion

        #endregion

        #region 微信

        #region 变量

        List<getweixorderqueryClass> getweixorderqueryCls;

        #endregion

        #endregion

        #region 窗口

        #region 变量

        dishes.DishesWindow disheswindow = null;
        //定义传菜的次数
        int countWrite = 0;
        //定义一个window变量存储当前window对象
        Window MainWindowStatic;

        /// <summary>
        /// Despite its name, the constructor sets its interval to two seconds. Being a
        /// DispatcherTimer, its Tick runs on the UI thread.
        /// </summary>
        public DispatcherTimer Auto60sTimerTime = new DispatcherTimer();

        #endregion

        public MainWindow()
        {
            try
            {
                ShortcutMenu.CurrentShortcutMenuWindow = 1;

                InitializeComponent();

                // The window cannot be resized, and its width is forced to the primary screen
                // width before it is shown.
                ResizeMode = ResizeMode.NoResize;
                //界面加载完以后执行的方法
                this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
                this.Loaded += MainWindow_Loaded;

                this.ContentRendered += MainWindow_ContentRendered;

                Auto60sTimerTime.Tick += new EventHandler(Auto60sTimerTime_Tick);
                // Two seconds between focus checks in Auto60sTimerTime_Tick.
                Auto60sTimerTime.Interval = new TimeSpan(0, 0, 2);
                Auto60sTimerTime.Start();

                //开启台位状态线程
                autoTableStatusTimer = new System.Threading.Timer(autoTableStatusTimer_Elapsed, null, 0, 3000);

                WindowCommon.FlushMemory();

                // Unsubscribing matters: the service window's event would otherwise keep this
                // closed window referenced and keep delivering broadcasts to it. isStop lets the
                // dispatcher timer shut itself down on its next tick.
                this.Closing += (s, e) =>
                {
                    isStop = true;
                    Global.ServiceWindow.DoWorkEvent -= udpmsg;
                };

                #region 启动一个单独的线程处理打印的轮询
                // This is a second ContentRendered handler, added on top of
                // MainWindow_ContentRendered. It calls ExceptionalPrinterHandle once, with null
                // arguments, on a background task so the UI thread is not blocked by printer work.
                ContentRendered += (sender, e) =>
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        Global.ServiceWindow.ExceptionalPrinterHandle(null, null);
                    });
                };
                #endregion
            }
            catch  (Exception ex)
            {
                // Constructor failures are only logged. Every step after the failing one is
                // skipped, so the window can appear without its timers or handlers.
                WriteLog("MainWindow出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Chains to the parameterless constructor, so all of its wiring runs first. On Loaded it
        /// refreshes table status synchronously, puts tableNumber into the search box and runs the
        /// search handler as if clicked. On ContentRendered it closes any MainControlWindow.
        /// </summary>
        public MainWindow(string tableNumber) : this()
        {
            this.Loaded += (s, e) =>
            {
                autoTableStatusTimerElapsedvoid();
                TableNoToSearch.Text = tableNumber;
                TableNoSearchButton_MouseDown(null, null);
            };
            ContentRendered += (s, e) =>
            {
                Global.ShutdownWindow(typeof(MainControlWindow));
            };
        }

        /// <summary>
        /// Lets other windows drive a table search. The search handler is called with null sender
        /// and args, so it must not depend on them.
        /// </summary>
        public void TableNoSearchMouseDown(string tableNumber)
        {
            TableNoToSearch.Text = tableNumber;
            TableNoSearchButton_MouseDown(null,null);
        }

        /// <summary>
        /// PDA桌台选中扫描状态
        /// </summary>
        private void Auto60sTimerTime_Tick(object sender, EventArgs e)
        {
            // Once closing has begun, the timer is stopped and dropped instead of doing focus
            // work. Otherwise the work is queued to the dispatcher.
            if (isStop)
            {
                Auto60sTimerTime.Stop();
                Auto60sTimerTime = null;
                return;
            }
            Dispatcher.BeginInvoke(new Action(() => {
                // The timer is paused while the queued work runs and restarted at the end, so slow
                // focus work cannot pile up ticks.
                Auto60sTimerTime.Stop();

                Type winType = Global.GetCurrentWindow(true).GetType();
                // Focus is only moved while the auto-status flag is on and the current window is
                // this MainWindow. In full-keyboard mode the search box gets focus, unless
                // DeblockingBool is set. Otherwise the hidden focus box gets focus whenever the
                // search box does not already have it, so scanner keystrokes land there.
                if (getfromWindowFlagClass.autoTableStatusStarOrStop && winType == typeof(MainWindow))
                {
                    if (PelvaVia.Catering.Commons.Public.isFullKeyboard)
                    {
                        //新建桌台或者反结账不进行判断
                        if (!BasicsStaticInformationClass.DeblockingBool)
                        {
                            //初始走全键盘逻辑
                            TableNoToSearch.Focus();
                        }
                    }
                    //新建桌台扫描，输入桌台号
                    else if (!TableNoToSearch.IsFocused)
                    {
                        focus.Focus();
                    }
                }
                Auto60sTimerTime.Start();
            }));
        }

        /// <summary>
        /// PDA扫描
        /// </summary>
        void focus_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // PreviewKeyDown fires before the pressed key reaches the text box. The copied text
            // therefore holds what was typed so far. For example, when a scanner sends "A12"
            // followed by Enter, the Enter event sees "A12", copies it into the search box and
            // hands Enter to TableNoToSearch_KeyDown with a null sender.
            var textBox = sender as TextBox;
            if (textBox != null)
            {
                var tableno = textBox.Text;
                TableNoToSearch.Text = tableno;

                TableNoToSearch_KeyDown(null, e);
            }
        }

        public void SPFreesMouseDown()
        {
            try
            {
                // Maximizes the window if needed, then runs the free-tables handler with null
                // arguments. Any exception from either step is swallowed without logging.
                if (WindowState != WindowState.Maximized)
                {
                    WindowState = WindowState.Maximized;
                }
                SPFrees_MouseDown(null, null);
            }
            catch (Exception)
            {
            }
        }

        private void MainWindow_Activated(object sender, EventArgs e)
        {
            // Button captions are rebuilt on every activation. In full-keyboard mode the quick
            // keys are reloaded first and shown in the captions; otherwise the plain function
            // names are used.
            if (PelvaVia.Catering.Commons.Public.isFullKeyboard)
            {
                InitQuickKeys();
                RadioButtonContext(InitQuickKeyStaticLists.InitQuickKeyStaticList, true);
                return;
            }
            RadioButtonContext(InitQuickKeyStaticLists.InitQuickKeyStaticList, false);
        }

        /// <summary>
        /// 按钮显示快捷键
        /// </summary>
        private void RadioButtonContext(List<InitQuickKeyStatics> InitQuickKeyStaticList, bool isNoFullKeyboard)
        {
            // Despite its name, isNoFullKeyboard is true when full-keyboard mode is on (see
            // MainWindow_Activated). Only the five pvno codes below change a button; any other
            // entry is ignored. A key is appended only when the flag is true and quickkeys is not
            // blank. For example, functionName "Checkout" with quickkeys "F6" under code 3006
            // gives "Checkout(F6)", while quickkeys " " gives "Checkout".
            foreach (InitQuickKeyStatics quickKey in InitQuickKeyStaticList)
            {
                switch (quickKey.pvno)
                {
                    case "3005":
                        if (isNoFullKeyboard && quickKey.quickkeys.Trim() != "")
                            rb_preCheckout.Content = quickKey.functionName + "(" + quickKey.quickkeys + ")";
                        else
                            rb_preCheckout.Content = quickKey.functionName;
                        break;
                    case "3006":
                        if (isNoFullKeyboard && quickKey.quickkeys.Trim() != "")
                            rb_checkout.Content = quickKey.functionName + "(" + quickKey.quickkeys + ")";
                        else
                            rb_checkout.Content = quickKey.functionName;
                        break;
                    case "3007":
                        if (isNoFullKeyboard && quickKey.quickkeys.Trim() != "")
                            rb_btnCustomer.Content = quickKey.functionName + "(" + quickKey.quickkeys + ")";
                        else
                            rb_btnCustomer.Content = quickKey.functionName;
                        break;
                    case "1009":
                        if (isNoFullKeyboard && quickKey.quickkeys.Trim() != "")
                            rb_quickPrint.Content = quickKey.functionName + "(" + quickKey.quickkeys + ")";
                        else
                            rb_quickPrint.Content = quickKey.functionName;
                        break;
                    case "2006":
                        if (isNoFullKeyboard && quickKey.quickkeys.Trim() != "")
                            rb_openTable.Content = quickKey.functionName + "(" + quickKey.quickkeys + ")";
                        else
                            rb_openTable.Content = quickKey.functionName;
                        break;
                    default:
                        break;
                }
            }
        }
        #endregion

        #region 服务器广播

        #region 变量
        PelvaVia.Catering.Service.WeiXin.WeiXinService weiXinService = new PelvaVia.Catering.Service.WeiXin.WeiXinService();
        PelvaVia.Catering.Service.Table.TableService tableService = new Service.Table.TableService();
        PelvaVia.Catering.Service.Print.PrintService printService = new Service.Print.PrintService();

        /// <summary>
        /// canpanorderOld and canpanorderNew hold the order token from the fourth message field,
        /// used to drop repeats. canpanorderTable holds the table number currently being processed,
        /// used to block a second message for the same table.
        /// </summary>
        string canpanorderOld = "";
        string canpanorderNew = "";
        string canpanorderTable = "";
        #endregion

        /// <summary>
        /// Handles one broadcast message split into fields. Work that touches the UI is marshalled
        /// through the Dispatcher. Any exception, including a message with too few fields, is
        /// caught at the bottom and logged.
        /// </summary>
        private void udpmsg(string[] receiveStrings)
        {
            try
            {

            // A null or empty message is ignored.
            if ((receiveStrings == null) || (receiveStrings.Count() == 0))
            {
                return;
            }


            #region udp的格式"switch (receiveStrings[0].ToUpper())"

            //receiveStrings[0]          receiveStrings[1]            receiveStrings[2]       receiveStrings[3]
            //        Compare          corporationid_shopid
            //    checkout-ok          60-1                        orderNo

            #endregion

            switch (receiveStrings[0].ToLower())
            {
                case "compare":
                    // Invoke blocks until the UI thread runs DelegateLoadGridButtonCtlVoid, which
                    // itself only queues the two reload steps.
                    this.Dispatcher.Invoke(new Action(() => {
                        DelegateLoadGridButtonCtlVoid();
                    }));
                    break;
                // Both checkout message kinds share this handling. The status refresh runs
                // synchronously on the calling thread.
                case "checkout-ok":
                case "weixorder.checkout":
                    if (checkoutokBool)
                        break;

                    try
                    {
                        checkoutokBool = true;
                        autoTableStatusTimerElapsedvoid();
                        checkoutokBool = false;
                    }
                    catch (Exception)
                    {
                        checkoutokBool = false;
                    }
                    break;

                // Fields used: [1] is the table number, possibly with a "-" suffix; [2] is the
                // tray IP; [3] is the order token. The token is taken only when [2] equals one of
                // this machine's IPv4 addresses.
                case "canpanorder":
                    //这里需要判断餐盘的两个IP
                    foreach(string ipnew in Public.LocalIpV4HostIPList)
                    {
                        if(ipnew == receiveStrings[2].ToLower())
                        {
                            canpanorderNew = receiveStrings[3].ToLower();
                            break;
                        }
                    }

                    // If no local IP matched, canpanorderNew keeps its last value, which equals
                    // canpanorderOld, so the message is dropped here. A repeated token is dropped
                    // the same way. At start both are "", so a first message with an empty token
                    // is also dropped.
                    if (canpanorderOld == canpanorderNew)
                        break;

                    canpanorderOld = canpanorderNew;

                    //避免开同一张台
                    if (!string.IsNullOrEmpty(canpanorderTable) && canpanorderTable == receiveStrings[1].ToLower())
                    {
                        WriteLog("canpanorder提示:" + receiveStrings[1].ToLower() + "桌台正在处理");
                        break;
                    }

                    canpanorderTable = receiveStrings[1].ToLower();

                    // The rest runs later on the UI thread, after udpmsg has returned.
                    Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        #region 当前不在可处理餐盘的界面时，删除餐盘的点菜数据
                        // When a title is set and it is none of the four tray-capable screens, the
                        // message is refused if auto status is off, the login screen is current,
                        // or DeblockingBool is set. The tray's order data for the matching IP is
                        // then deleted. A null or empty title skips this check.
                        if (MainwinDowTitleName != null && MainwinDowTitleName != "" && MainwinDowTitleName.ToLower() != "PosSetMenu".ToLower() && MainwinDowTitleName.ToLower() != "SystemHints".ToLower() && MainwinDowTitleName.ToLower() != "FuPingWindowName".ToLower() && MainwinDowTitleName.ToLower() != "TakeawayOrder".ToLower())
                        {
                            if (!PelvaVia.Catering.Models.Returns.getfromWindowFlagClass.autoTableStatusStarOrStop || MainwinDowTitleName.ToLower() == "SystemLogin".ToLower() || BasicsStaticInformationClass.DeblockingBool)
                            {
                                foreach (string ipnew in Public.LocalIpV4HostIPList)
                                {
                                    if (ipnew == receiveStrings[2].ToLower())
                                    {
                                        deleteCanPanOrderDishesVoid(ipnew);
                                    }
                                }

                                canpanorderTable = "";
                                // canpanorderTable is cleared before returning, so later messages
                                // for this table are not blocked.
                                return;
                            }
                        }
                        #endregion

                        foreach (string ipnew in Public.LocalIpV4HostIPList)
                        {
                            if (ipnew == receiveStrings[2].ToLower())
                            {
                                // Only the part before the first "-" is looked up. For example,
                                // "a05-2" searches for "a05". The lookup compares the lowercased
                                // value exactly against tableno in the first table list.
                                string[] strTableNo = receiveStrings[1].ToLower().Split('-');
                                Tables tableSelect = BasicsStaticInformationClass.tableList[0].list.Where(o => o.tableno == strTableNo[0]).FirstOrDefault();
                                if (tableSelect != null)
                                {
                                    // Replaces the shared deskCls, so later code in this window
                                    // works on this table, marked as coming from the tray with its
                                    // IP.
                                    deskCls = setDeskClass(tableSelect);
                                    deskCls.canpanFlag = 1;
                                    deskCls.CanPanIp = ipnew;

                                    // When choosepayment is 1: a free table, or an occupied one
                                    // with nobillcount 0, is opened and ordering starts with
                                    // source 0. Any other table is loaded as an existing order.
                                    if (Public.choosepayment == 1)
                                    {
                                        if (deskCls.TStatus == 0 || (deskCls.TStatus == 1 && deskCls.nobillcount == 0))
                                        {
                                            string tablenoNew = "";
                                            // On success, the waiter is recorded as the logged-in
                                            // user and the table number returned by OpenTable is
                                            // used from then on. On failure, the tray's data is
                                            // deleted and no ordering starts.
                                            var isOpenTableSuccess = OpenTable(Public.LoginNo, deskCls.strTableNo, deskCls.contain, 1, Public.LoginNo, "", "", "", out tablenoNew, false);
                                            if (isOpenTableSuccess)
                                            {
                                                WaiterNos.openFlag = 1;
                                                WaiterNos.WaiterNo = Public.LoginNo;
                                                WaiterNos.WaiterName = Public.loginName;
                                                deskCls.strTableNo = tablenoNew;
                                                CanPanOpenDishiesOrder(ipnew, deskCls, 0);
                                            }
                                            else
                                            {
                                                deleteCanPanOrderDishesVoid(ipnew);
                                            }
                                        }
                                        else
                                        {
                                            //结账
                                            if (!PublicClass.DishesMenu_Load(deskCls.strTableNo, "", 1, false, 1))
                                            {
                                                deleteCanPanOrderDishesVoid(ipnew);
                                            }
                                            else
                                            {
                                                deskCls.strTableNo = setRequestsClass.tableInfoList[0].tableno;
                                            }
                                            CanPanOpenDishiesOrder(ipnew, deskCls, 0);
                                        }
                                    }
                                    else
                                    {
                                        // Other payment modes: a free table is opened and ordering
                                        // starts with source 1, status 4 only deletes the tray
                                        // data, and every other status orders with source 0.
                                        if (deskCls.TStatus == 0)
                                        {
                                            string tablenoNew = "";
                                            var isOpenTableSuccess = OpenTable(Public.LoginNo, deskCls.strTableNo, deskCls.contain, 1, Public.LoginNo, "", "", "", out tablenoNew, false);
                                            if (isOpenTableSuccess)
                                            {
                                                WaiterNos.openFlag = 1;
                                                WaiterNos.WaiterNo = Public.LoginNo;
                                                WaiterNos.WaiterName = Public.loginName;
                                                deskCls.strTableNo = tablenoNew;
                                                CanPanOpenDishiesOrder(ipnew, deskCls, 1);
                                            }
                                            else
                                            {
                                                deleteCanPanOrderDishesVoid(ipnew);
                                            }
                                        }
                                        else if (deskCls.TStatus == 4)
                                        {
                                            deleteCanPanOrderDishesVoid(ipnew);
                                        }
                                        else
                                        {
                                            CanPanOpenDishiesOrder(ipnew, deskCls, 0);
                                        }
                                    }

                                    // Runs the open-table button handler for any table that was
                                    // found, whichever branch was taken.
                                    rb_openTable_Click(null, null);
                                }
                                else
                                {
                                    // The unknown table number is logged with a localized message
                                    // from the application resources.
                                    WriteLog("canpanorder出错:" + strTableNo[0] + System.Windows.Application.Current.TryFindResource("str_Doesnotexistinthebasedata").ToString());
                                }
                            }
                        }

                        //结束处理操作
                        canpanorderTable = "";
                    }));
                    break;

                // Uses the same IP, token and in-progress checks as "canpanorder". On a screen
                // that cannot take tray work it only clears the guard, without deleting any tray
                // data.
                case "canpanopentable":
                    //这里需要判断餐盘的两个IP
                    foreach (string ipnew in Public.LocalIpV4HostIPList)
                    {
                        if (ipnew == receiveStrings[2].ToLower())
                        {
                            canpanorderNew = receiveStrings[3].ToLower();
                            break;
                        }
                    }

                    if (canpanorderOld == canpanorderNew)
                        break;

                    canpanorderOld = canpanorderNew;

                    //避免开同一张台
                    if (!string.IsNullOrEmpty(canpanorderTable) && canpanorderTable == receiveStrings[1].ToLower())
                    {
                        WriteLog("canpanorder提示:" + receiveStrings[1].ToLower() + "桌台正在处理");
                        break;
                    }

                    canpanorderTable = receiveStrings[1].ToLower();

                    Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        #region 当前不在可处理餐盘的界面时不处理
                        if (MainwinDowTitleName != null && MainwinDowTitleName != "" && MainwinDowTitleName.ToLower() != "PosSetMenu".ToLower() && MainwinDowTitleName.ToLower() != "SystemHints".ToLower() && MainwinDowTitleName.ToLower() != "FuPingWindowName".ToLower() && MainwinDowTitleName.ToLower() != "TakeawayOrder".ToLower())
                        {
                            if (!PelvaVia.Catering.Models.Returns.getfromWindowFlagClass.autoTableStatusStarOrStop || MainwinDowTitleName.ToLower() == "SystemLogin".ToLower() || BasicsStaticInformationClass.DeblockingBool)
                            {
                                //结束处理操作
                                canpanorderTable = "";
                                return;
                            }
                        }
                        #endregion

                        foreach (string ipnew in Public.LocalIpV4HostIPList)
                        {
                            if (ipnew == receiveStrings[2].ToLower())
                            {
                                CanPanZhanYong = true;
                                // Marks the table as taken by the tray, then refreshes status
                                // synchronously on the UI thread before the table is looked up.
                                autoTableStatusTimerElapsedvoid();
                                string[] strTableNo = receiveStrings[1].ToLower().Split('-');
                                Tables tableSelect = BasicsStaticInformationClass.tableList[0].list.Where(o => o.tableno == strTableNo[0]).FirstOrDefault();
                                if (tableSelect != null)
                                {
                                    // Built field by field like setDeskClass, except that
                                    // strTableNo keeps the whole lowercased received number,
                                    // including any "-" suffix. Ordering here uses
                                    // OpenDishiesOrder directly, so a failure does not delete tray
                                    // data.
                                    deskCls = new DeskClass();


                                    deskCls.servicename = tableSelect.servicename;
                                    deskCls.strTableNo = receiveStrings[1].ToLower();
                                    deskCls.strTableName = tableSelect.tablename;
                                    deskCls.iPerNo = tableSelect.member;
                                    deskCls.openMinute = tableSelect.openMinute;
                                    deskCls.islock = tableSelect.islock;
                                    deskCls.isweix = tableSelect.isweix;
                                    deskCls.fBefAccount = tableSelect.price;
                                    deskCls.contain = tableSelect.contain;
                                    deskCls.tableid = tableSelect.tableid;
                                    deskCls.blid = tableSelect.blid;
                                    deskCls.value1 = tableSelect.value1;
                                    deskCls.value2 = tableSelect.value2;
                                    deskCls.value3 = tableSelect.value3;
                                    deskCls.TStatus = tableSelect.tablestatus;
                                    deskCls.shareflag = tableSelect.shareflag;
                                    deskCls.nobillcount = tableSelect.nobillcount;

                                    //低消时间
                                    deskCls.dMinimum = tableSelect.minimum;
                                    //茶位数量名称
                                    deskCls.teaname = tableSelect.teaname;
                                    //茶位费
                                    deskCls.dTea = tableSelect.tea;
                                    //限时服务
                                    deskCls.dQuotaService = tableSelect.quotaservice;
                                    //合台桌号
                                    deskCls.groupno = tableSelect.groupno;
                                    deskCls.jointables = tableSelect.jointables;

                                    OpenDishiesOrder(deskCls, 0);

                                }
                                else
                                {
                                    WriteLog("canpanorder出错:" + strTableNo[0] + System.Windows.Application.Current.TryFindResource("str_Doesnotexistinthebasedata").ToString());
                                }
                            }
                        }

                        //结束处理操作
                        canpanorderTable = "";
                    }));

                    break;

                default:
                    break;
            }
            }
            catch (Exception ex)
            {
                WriteLog("Mainwindow-udpmsg出错:" + ex.Message);
            }
        }

        /// <summary>
        /// Copies a table's basic-data fields into a new DeskClass, using the table's own tableno
        /// as strTableNo. The result starts with canpanFlag and CanPanIp unset.
        /// </summary>
        private DeskClass setDeskClass(Tables tableSelect)
        {
            Catering.Models.DeskClass deskCls = new DeskClass();


            deskCls.servicename = tableSelect.servicename;
            deskCls.strTableNo = tableSelect.tableno;
            deskCls.strTableName = tableSelect.tablename;
            deskCls.iPerNo = tableSelect.member;
            deskCls.openMinute = tableSelect.openMinute;
            deskCls.islock = tableSelect.islock;
            deskCls.isweix = tableSelect.isweix;
            deskCls.fBefAccount = tableSelect.price;
            deskCls.contain = tableSelect.contain;
            deskCls.tableid = tableSelect.tableid;
            deskCls.blid = tableSelect.blid;
            deskCls.value1 = tableSelect.value1;
            deskCls.value2 = tableSelect.value2;
            deskCls.value3 = tableSelect.value3;
            deskCls.TStatus = tableSelect.tablestatus;
            deskCls.shareflag = tableSelect.shareflag;
            deskCls.nobillcount = tableSelect.nobillcount;

            //低消时间
            deskCls.dMinimum = tableSelect.minimum;
            //茶位数量名称
            deskCls.teaname = tableSelect.teaname;
            //茶位费
            deskCls.dTea = tableSelect.tea;
            //限时服务
            deskCls.dQuotaService = tableSelect.quotaservice;
            deskCls.groupno = tableSelect.groupno;
            deskCls.jointables = tableSelect.jointables;

            return deskCls;
        }

        public void DelegateLoadGridButtonCtlVoid()
        {
            // Two items are queued in order on the UI thread: the button grid reload with false,
            // then TableLoad. The paging fields are passed as arguments, so their values at call
            // time are used. Because it only queues work, it can be called from any thread.
            this.Dispatcher.BeginInvoke(new DelegateLoadGridButtonCtl(LoadGridButtonControl), false);
            this.Dispatcher.BeginInvoke(new DelegateTableLoadCtl(TableLoad), tablePageSize, tableCurentPage, tablestatusId, currentBusinessLoc);
        }

        /// <summary>
        /// 餐盘点菜，失败时删除餐盘的点菜数据
        /// </summary>
        private void CanPanOpenDishiesOrder(string ipStr, DeskClass dskcls, int source = 0)
        {
            // Tray data is deleted only when OpenDishiesOrder returns false and an IP was given.
            // An empty ipStr therefore leaves the data in place.
            if (!OpenDishiesOrder(dskcls, source) && !string.IsNullOrEmpty(ipStr))
            {
                deleteCanPanOrderDishesVoid(ipStr);
            }
        }

        /// <summary>
        /// 删除餐盘的点菜数据
        /// </summary>
        private void deleteCanPanOrderDishesVoid(string ipStr)
        {
            // Sends a delete request for the given computer IP with the table number left empty
            // and false as the second argument.
            getCanPanOrderDishesClass request = new getCanPanOrderDishesClass();
            request.computerip = ipStr;
            request.tableno = "";
            new PelvaVia.Catering.Service.CanPan.CanPanService().DeleteCanPanOrderDishes(request, false);
            request = null;
        }
        #endregion

        #region 更新
        /// <summary>
        /// Delegate types used to run work asynchronously or through the Dispatcher. Their
        /// signatures must match the methods handed to them, such as LoadGridButtonControl and
        /// TableLoad.
        /// </summary>
        public delegate void Asyncdelegate(object udpMsgStr);
        public delegate void AsyncdelegateGetNewData(object udpMsgStr);
        public delegate void DelegateCheckOutOk();
        public delegate void DelegateLoadGridButtonCtl(bool loadAll);
        public delegate void DelegateTableLoadCtl(int number, int currentPage, int tablestatus, int BusinessLoc);

        private void CallbackMethod(IAsyncResult ar)
        {
            // Completes an async call started by UpdateAutoClsAutoUpdate. The delegate comes back
            // through AsyncState, and EndInvoke finishes the call and rethrows any exception it
            // raised, on the callback's thread.
            Asyncdelegate d1 = (Asyncdelegate)ar.AsyncState;
            d1.EndInvoke(ar);
        }

        private void UpdateAutoClsAutoUpdate(Object udpMsgStr)
        {
            // Runs UpdateAutoClass.AutoUpdate on a thread-pool thread. The delegate itself is
            // passed as the state object so CallbackMethod can recover it and call EndInvoke.
            Asyncdelegate d = new Asyncdelegate(UpdateAutoClass.AutoUpdate);
            AsyncCallback cb = new AsyncCallback(CallbackMethod);
            IAsyncResult result = d.BeginInvoke(udpMsgStr, cb, d);
        }
        private void CallbackMethodGetNewData(IAsyncResult ar)
        {
            // Same completion pattern for AsyncdelegateGetNewData. The cast fails if the state
            // object is any other delegate type.
            AsyncdelegateGetNewData d1 = (AsyncdelegateGetNewData)ar.AsyncState;
            d1.EndInvoke(ar);
        }
        #endregion

        #region 静态表

        #region 变量

        //全部台位
        List<Tables> LocTablesList;

        #endregion

        #endregion
    }
}
