/*
 * Implements a POS title bar showing the login name, a brand logo and caption, a clock refreshed
 * every second, a terminal-service wifi indicator and a kitchen print error indicator. The wifi
 * icon follows Public flags at construction and afterwards the Start and Close messages raised by
 * Global.ServiceWindow. The quit button and the user menu both find the hosting window by walking
 * Parent links and let CheckWindow veto the action depending on which window hosts the bar.
 * Quitting may release the current table through TableService, closes the other windows and opens
 * a new LoginWindow, while the menu opens password, shortcut key and order shortcut windows.
 */
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.UIs.WpfPos.CustomizeKeys;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Returns;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using PelvaVia.Catering.Service.Table;
using PelvaVia.Catering.Service.Print;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
using PelvaVia.Catering.UIs.WpfPos.dishes;
using PelvaVia.Catering.FastFood;

namespace PelvaVia.Catering.UIs.WpfPos
{
    public partial class WindowTitleControl : UserControl
    {
        /// <summary>
        /// Ticks on the UI dispatcher to refresh SysDateTime, and is stopped and released in
        /// UserControl_Unloaded.
        /// </summary>
        public DispatcherTimer dTimerTime = new DispatcherTimer();

        private LoginOutConfirm msgBox;
        private LoginWindow lw;
        DishesWindow mm;
        private SettleAccounts.SettleAccountsKCMain KcMain;
        NoOrderReminder nor;
        private int choiceType = 0;
        /// <summary>
        /// Replaced with a fresh list on each click of the print error icon, then filled from
        /// PrintService and handed to kitchenPrintErrWindow.
        /// </summary>
        private List<getExceptionalPrintersClass> getExceptionalPrintersCls=new List<getExceptionalPrintersClass>();
        public WindowTitleControl()
        {
            InitializeComponent();
            Global.ServiceWindow.DoWorkEvent += SubscribeTerminalService;
            // The subscription is removed on Unloaded so a title bar taken out of the visual tree
            // no longer receives Start and Close messages.
            this.Unloaded += (s, e) => { Global.ServiceWindow.DoWorkEvent -= SubscribeTerminalService; };
            Operation.Text = BasicsStaticInformationClass.GetLoginNameAndWorkType();
            DefaultLogo();
            dTimerTime.Tick += dTimerTime_Tick;
            // 1000 ms, so the clock text changes once per second.
            dTimerTime.Interval = new TimeSpan(0, 0, 0, 0, 1000);
            dTimerTime.Start();
            wifiButton.MouseLeftButtonDown += wifiButton_MouseLeftButtonDown;
            wifiButton.TouchDown += wifiButton_MouseLeftButtonDown;
            imgdayin.MouseUp += new MouseButtonEventHandler(imgdayin_MouseUp);
            imgdayin.TouchDown += new EventHandler<TouchEventArgs>(imgdayin_MouseUp);
            btnUserInfo.Click += btnUserInfo_Click;
            btnUserInfo.TouchDown += btnUserInfo_Click;
            // The wifi icon is shown only when StartTerminal is set, and StartedTerminal then
            // picks the on or off image.
            if(PelvaVia.Catering.Commons.Public.StartTerminal)
            {
               wifiButton.Visibility = Visibility.Visible;
               if (PelvaVia.Catering.Commons.Public.StartedTerminal)
               {
                   wifiButton.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/wifi.png", UriKind.Relative));
               }
               else
               {
                   wifiButton.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/wifi-off.png", UriKind.Relative));
               }
            }
            else
            {
                wifiButton.Visibility = Visibility.Collapsed;
            }
            // Uid records which icon is shown: "0" for the normal print image, "1" for the error
            // image. imgdayin_MouseUp acts only on "1", and a null, empty or "0" flag counts as no
            // error.
            if (PelvaVia.Catering.Models.Returns.getfromWindowFlagClass.imgdayin == "0" || string.IsNullOrEmpty(PelvaVia.Catering.Models.Returns.getfromWindowFlagClass.imgdayin))
            {
                imgdayin.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/dayin.png", UriKind.Relative));
                imgdayin.Uid = "0";
            }
            else
            {
                imgdayin.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/dayinbaocuo.png", UriKind.Relative));
                imgdayin.Uid = "1";
            }

        }

        /// <summary>
        /// Any LogotypeStr other than dalberex (compared case-insensitively), including null or
        /// empty, falls back to the default logo and caption. For dalberex, backgroundType 1 or 2
        /// selects the CyviTor images and text, and any other value selects the DalbeRex ones.
        /// </summary>
        private void DefaultLogo () {
            if(string.IsNullOrEmpty(PelvaVia.Catering.Commons.Public.LogotypeStr)) {
                SetDefaultLogo();
            }
            else {
                if(PelvaVia.Catering.Commons.Public.LogotypeStr.ToLower() == "dalberex") {
                    switch(PelvaVia.Catering.Commons.Public.backgroundType) {
                        case 1:
                        case 2:
                            txtpinzhi.Text = Application.Current.TryFindResource("CyviTorIntelligentPOS").ToString();
                            logo1.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/Public/CyviTor/Logo1.png",
                                                                                       UriKind.Relative));
                            break;
                        default:
                            txtpinzhi.Text = Application.Current.TryFindResource("DALBEREXIntelligentPOS").ToString();
                            logo1.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/Public/DalbeRex/Logo1.png",
                                                                                     UriKind.Relative));
                            break;
                    }
                }
                else {
                    SetDefaultLogo();
                }
            }

        }
        private void SetDefaultLogo()
        {
            txtpinzhi.Text = Application.Current.TryFindResource("str_CXJPINZHIPOSRMS").ToString();
            logo1.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/Public/logoRENMERIO.png",
                                                                       UriKind.Relative));
        }
        /// <summary>
        /// Handles messages from the service window: the first array element selects the icon,
        /// "Start" for on and "Close" for off, and any other value leaves it unchanged. Errors such
        /// as a null or empty array are swallowed.
        /// </summary>
        void SubscribeTerminalService(string[] data)
        {
            try
            {

                switch (data[0])
                {
                    case "Start":
                        wifiButton.Source=new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/wifi.png", UriKind.Relative));
                        break;
                    case "Close" :
                        wifiButton.Source=new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/wifi-off.png", UriKind.Relative));
                        break;
                }
            }
            catch
            { }
        }
        /// <summary>
        /// Shared by MouseUp and TouchDown. Only when the icon is in its error state (Uid "1") does
        /// it query exceptional printers with datatype 0 and show them in a modal window. The
        /// window is owned by the hosting window when one is found and is topmost otherwise. All
        /// exceptions are ignored.
        /// </summary>
        void imgdayin_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                System.Windows.Controls.Image img = sender as System.Windows.Controls.Image;
                // Reset on every click, so a null reply or a code other than "0" shows an empty
                // list rather than an earlier result.
                getExceptionalPrintersCls = new List<getExceptionalPrintersClass>();
                if (img.Uid.ToString().Trim() == "1")
                {
                    Window win = null;
                    FindWindow(this, out win);
                    ExceptionalPrinterType exceptionalPrinterType = new ExceptionalPrinterType();
                    exceptionalPrinterType.datatype = 0;
                    PrintService printService = new PrintService();
                    GetExceptionalPrintersClassModel model = printService.GetExceptionalPrinters(exceptionalPrinterType, true);                    
                    if (model!=null)
                    {
                        if ((model.code=="0")&&(model.list!=null))
                        {
                            getExceptionalPrintersCls = model.list;
                        }
                    }
                    kitchenPrintErrWindow kitchenPrintErrWin = new kitchenPrintErrWindow(getExceptionalPrintersCls);
                    kitchenPrintErrWin.ShowInTaskbar = false;
                    if (win != null)
                    {
                        kitchenPrintErrWin.Owner = win;
                    }
                    else
                    {
                        kitchenPrintErrWin.Topmost = true;
                    }
                    kitchenPrintErrWin.Background.Opacity = 0.7;
                    kitchenPrintErrWin.ShowDialog();
                    win = null;
                    kitchenPrintErrWin = null;
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Opens the terminal service window, and if the service is running afterwards switches the
        /// icon to on. This handler never sets the off image.
        /// </summary>
        void wifiButton_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            Global.ServiceWindow.ShowTerminalServiceWindow();
            if (PelvaVia.Catering.Commons.Public.StartedTerminal)
            {
                wifiButton.Source=new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/wifi.png", UriKind.Relative));
            }

        }
        /// <summary>
        /// 刷新系统时间
        /// </summary>    
        private void dTimerTime_Tick(object sender, EventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
                                                  {
                                                      // 24-hour local time with seconds, year first.
                                                      SysDateTime.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                                                  }), null);
        }
        /// <summary>
        /// Leaves for the login screen like a confirmed quit, but without the confirmation dialog,
        /// CheckWindow or table release; any exception is swallowed.
        /// </summary>
        public void DishesWindowQuit(string tableNo)
        {
            try
            {
                Public.IsListener = true;
                QuitSystem();
                WindowCommon.FlushMemory();
            }
            catch (Exception ex)
            {
            }

        }
        /// <summary>
        /// Asks for confirmation in a modal LoginOutConfirm owned by the hosting window. On yes,
        /// CheckWindow may stop the quit. A PreKnot or SettleAccounts host then releases its table
        /// before the system returns to login, and SettleAccounts can still cancel through its own
        /// closing logic.
        /// </summary>
        private void Quit_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            Window window;
            FindWindow(this, out window);
            msgBox = new LoginOutConfirm();
            msgBox.Owner = window;
            msgBox.ShowInTaskbar = false;
            if (msgBox.ShowDialog() == true)
            {
                if (!CheckWindow(window)) return;
                // Window names are compared case-insensitively, so PreKnot, preknot and PREKNOT
                // all match.
                if (window.Name.ToLower() == "PreKnot".ToLower())
                {
                    PreviewBillWindow preknotWin = window as PreviewBillWindow ;
                    BillTableUsing(preknotWin.tableNo, "", Public.LoginNo, "", 0);
                }
                else if (window.Name.ToLower() == "SettleAccounts".ToLower())
                {
                    SettleAccounts.SettleAccountsMain settleAccObj = window as SettleAccounts.SettleAccountsMain;
                    System.ComponentModel.CancelEventArgs  cancelObj = new System.ComponentModel.CancelEventArgs();
                    // Runs the settle window's own closing logic with a fresh CancelEventArgs. If
                    // that logic sets Cancel, the quit stops and the table is not released.
                    settleAccObj.Window_Closing(settleAccObj, cancelObj);
                    if (cancelObj.Cancel) return;
                    BillTableUsing(settleAccObj.TableNo, "", Public.LoginNo, "", 0);
                }

                Public.IsListener = true;
                QuitSystem();
                WindowCommon.FlushMemory();
            }

            window = null;
            msgBox = null;
        }

        /// <summary>
        /// Returns false to block the quit or menu. A DishesOrder host needs gdOrder and a true
        /// QuickBack, but if QuickBack throws, the table in lblFtNo.Tag is released and the check
        /// still passes. SettleAccountsKC is blocked with a toast while CheckgdOrderCountBool or
        /// payMethodWrapCount returns true. Other windows pass. A null window throws on its Name
        /// and, like any other exception, is logged and reported as false.
        /// </summary>
        private bool CheckWindow (Window window)
        {
            try
            {
                if (window.Name.ToLower() == "DishesOrder".ToLower())
                {
                    mm = window as DishesWindow;
                    if (mm.gdOrder == null) return false;
                    try
                    {
                        if (!mm.QuickBack()) return false;
                        WriteLog("WindowTitleControl-DishesWindow-Quit_MouseDown:QuickBack");
                    }
                    catch (Exception ex)
                    {
                        BillTableUsing(mm.lblFtNo.Tag.ToString(), "", Public.LoginNo, "", 0);
                        WriteLog("WindowTitleControl-DishesWindow-Quit_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                        
                    }
                }
                else if (window.Name.ToLower() == "SettleAccountsKC".ToLower())
                {
                    KcMain = window as SettleAccounts.SettleAccountsKCMain;
                    if (KcMain.CheckgdOrderCountBool() || KcMain.payMethodWrapCount())
                    {
                        SettleAccounts.UserControls.Toast.makeText(KcMain.mainGrid, Application.Current.TryFindResource("Pleasecheckoutoremptytheorderbeforeproceeding").ToString()).show();
                        return false;
                    }
                }
                window = null;
                return true;
            }
            catch (Exception ex)
            {
                WriteLog("WindowTitleControl-DishesWindow-Quit_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return false;
            }
        }
        /// <summary>
        /// Closes every open window except those named ServiceWindowName and FuPingWindowName,
        /// keeps going past any that fail to close, then clears the timeout reminder state and the
        /// secondary screen bill before showing login.
        /// </summary>
        private void QuitSystem()
        {
            foreach (Window win in Application.Current.Windows)
            {
                try
                {
                    if (win.Name != "ServiceWindowName" && win.Name != "FuPingWindowName")
                        win.Close();
                }
                catch (Exception ex)
                {
                }
            }
            getfromWindowFlagClass.timeoutReminderList.Clear();
            getfromWindowFlagClass.TimeoutReminderTickBool = false;
            AuxiliaryScreenClass.clearFuPingBillDetail();
            BackLoginShow();
        }
        private void BackLoginShow()
        {
            try
            {
                lw = null;
                // Creates a new login window named loginwin2, constructed with false and -1; any
                // failure is ignored.
                lw = new LoginWindow(false, -1);
                lw.Name = "loginwin2";
                lw.Show();
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// 桌台使用接口，释放当前桌台
        /// </summary>
        private bool BillTableUsing(string tableno, string group, string useepno,
                                    string computername, int useflag)
        {
            // Sends the request with the machine's local IPv4 address. Every caller in this class
            // passes an empty group and computer name, the login number and useflag 0.
            BillTableUsingRequestsClass bill = new BillTableUsingRequestsClass { tableno = tableno, group = group, useepno = useepno, computername = computername, useflag = useflag, computerip = Public.LocalIpV4HostIP};
            TableService ts = new TableService();
            ApiModel model = ts.SetUseTable(bill, true);
            // A null reply or a code other than "0" shows the reply's message in a topmost dialog,
            // with no message text when the reply is null, and returns false. Callers here do not
            // check the result.
            if (model == null || model.code != "0")
            {
                new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), model == null ? null : model.msg, MsgBoxButton.OK, 0) { Topmost = true, ShowInTaskbar = false }.ShowDialog();
                return false;
            }

            return true;
        }
        void WriteLog(string content)
        {
            SettleAccounts.Api.WriteLog("WindowTitleControl", content);
        }
        /// <summary>
        /// Walks up logical Parent links until a Window is found. It stops with null as soon as an
        /// element has no parent, so a control that is not yet attached gets no window.
        /// </summary>
        private void FindWindow(FrameworkElement e, out Window w)
        {
            w = null;
            if (e.Parent == null)
                return;
            if (e is Window)
            {
                w = e as Window;
            }
            else if (e.Parent is Window)
            {
                w = e.Parent as Window;
            }
            else
            {
                FindWindow(e.Parent as FrameworkElement, out w);
            }
        }
        /// <summary>
        /// 用户信息菜单
        /// </summary>
        private void btnUserInfo_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            //先判断当前界面是哪个界面
            try
            { 
                // An exception while finding or checking the window is ignored and the menu is
                // still shown, but a false result from CheckWindow stops it.
                Window window;
                FindWindow(this, out window);
                if (!CheckWindow(window)) return;
            }
            catch (Exception ex)
            {
            }
            // The shared PopupMenu instance is anchored to btnUserInfo inside titleRootGrid, and
            // the chosen item index comes back through popupMenuItemClick.
            PopupMenu.getInstance().Show(titleRootGrid, btnUserInfo, popupMenuItemClick);
        }
        /// <summary>
        /// 菜单选择事件
        /// </summary>
        private void popupMenuItemClick(int index)
        {
                    // Index 0 opens password change, 1 shortcut key settings and 2 order shortcut
                    // settings, and any other index does nothing. The dialogs for 0 and 2 are
                    // owned by the hosting window when found and are topmost otherwise.
                    Window window = null;
                    FindWindow(this, out window);
            if (index == 0)
            {
                try
                {
                    ChangePwdWindow changePwdWindowwin = new ChangePwdWindow();                   
                    changePwdWindowwin.ShowInTaskbar = false;
                    if (window != null)
                    {
                        changePwdWindowwin.Owner = window;
                    }
                    else
                    {
                        changePwdWindowwin.Topmost = true;
                    }
                    changePwdWindowwin.Background.Opacity = 0.7;
                    changePwdWindowwin.ShowDialog();
                }
                catch (Exception ex)
                {
                }
            }
            else if (index == 1)//快捷键设置
            {
                try
                {
                    // ISOPENEDCKW is set before the settings window is created, so a second click
                    // cannot open another one while it is set.
                    if (!PelvaVia.Catering.Models.Returns.getfromWindowFlagClass.ISOPENEDCKW)
                    {
                        PelvaVia.Catering.Models.Returns.getfromWindowFlagClass.ISOPENEDCKW = true;
						MainControlWindow win=new MainControlWindow("CustomizeKeysSetControl", -1);
						win.ShowInTaskbar = true;
						win.Topmost = true;
						win.Show();
                        // The settings window is shown topmost first so it stays in front while
                        // the current window closes and MainWindow is shut down, and it then loses
                        // Topmost.
                        Window win1 = Window.GetWindow(this);
						if (win1 != null)
						{
							win1.Close();
                            Global.ShutdownWindow(typeof(MainWindow));
						}
						win.Topmost = false;
                    }

                }
                catch (Exception ex)
                {
                }
            }
            else if (index == 2)//设置下单快捷键
            {
                try
                {
                    placeOrderSetWindow placeOrderSetWin = new placeOrderSetWindow();
                    if (window != null)
                    {
                        placeOrderSetWin.Owner = window;
                    }
                    else
                    {
                        placeOrderSetWin.Topmost = true;
                    }
                    placeOrderSetWin.Background.Opacity = 0.7;
                    placeOrderSetWin.ShowInTaskbar = false;
                    if (placeOrderSetWin.ShowDialog() == true)
                    {
                        // The success reminder is queued with BeginInvoke, so it is shown after
                        // this handler returns and not from inside it.
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder winsimpleremider = new PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder(Application.Current.TryFindResource("str_Successfullymodified").ToString(), 1);
                            winsimpleremider.Show();
                        }));
                        placeOrderSetWin = null;
                    }

                }
                catch (Exception ex)
                {
                }
            }
        }

        private void Mini_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Minimising is left to Global.SetWindowMin, which decides which window or windows to
            // minimise.
            Global.SetWindowMin();
        }
        /// <summary>
        /// 卸载事件，释放资源、控件清空
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The timer is stopped and its handler detached before the fields are nulled, so
                // no tick can run against a cleared SysDateTime. After that, named elements and
                // cached objects are dropped and the root grid is emptied, and any exception is
                // swallowed.
                dTimerTime.Stop();
                dTimerTime.Tick -= dTimerTime_Tick;
                dTimerTime = null;
                SysDateTime = null;
                wifiButton = null;
                imgdayin = null;
                img_user = null;
                Operation = null;
                Mini = null;
                imgquit = null;
                btnUserInfo = null;
                bordertitleT = null;
                logo = null;
                getExceptionalPrintersCls = null;             
                lw = null;
                nor = null;
                mm = null;
                KcMain = null;
                msgBox = null;                
                titleRootGrid.Children.Clear();
            }
            catch (Exception ex)
            {
            }
        }

        private void kefu_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            try
            {
                if (e != null)
                {
                    e.Handled = true;
                }
                 // Both coordinates are relative to the hosting window. The customer service
                 // window opens 26 units below the pointer and 335 units to its left; for example,
                 // a click at (800, 10) gives Left 465 and Top 36.
                 double mouseY = Mouse.GetPosition(Window.GetWindow(this)).Y;
                double mouseX = Mouse.GetPosition(Window.GetWindow(this)).X;

                KeFu kfwindow = new KeFu
                {
                    Owner = Window.GetWindow(this),
                     Top = mouseY + 26,
                     Left = mouseX - 350 +15
                };
                kfwindow.ShowDialog();
            }
            catch
            {
                
            }
        }
    }
}
