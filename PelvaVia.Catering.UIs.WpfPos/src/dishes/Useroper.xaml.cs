/*
 * Builds the operator function menu of the point-of-sale. It is a maximized, almost transparent
 * overlay window whose buttons are shown, hidden or moved according to the global settings and
 * privileges read in the constructor, and each click handler opens a follow-up window such as
 * shift handover, bill withdrawal, table operations, sold-out setup or reports. Most handlers
 * follow one pattern: check the carryover flag or a privilege, fall back to an authorization
 * dialog when the privilege is missing, then close this menu and show the next window modally,
 * owned by this menu's own owner. Every child window is wired to a pair of handlers that switch
 * off the shared automatic table-status polling flag while it is loaded and switch it back on when
 * it unloads. Clicks outside the inner grid, the Escape command and the menu quick key all close
 * the menu through Window_MouseUp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using PelvaVia.Catering.UIs.WpfPos.Handover;
using System.Windows;
using System.Windows.Controls;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using Newtonsoft.Json;
using System.Windows.Media;
using Newtonsoft.Json.Linq;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.UIs.WpfPos.Reports;
using PelvaVia.Catering.Commons;
using System.Diagnostics;
using System.Windows.Input;
using PelvaVia.Catering.UIs.WpfPos.OpenTable;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Models.SettleAccounts;

namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    /// <summary>
    /// Useroper.xaml 的交互逻辑
    /// </summary>
    public partial class UserOper : Window
    {
        /// <summary>
        /// Path of the compiled help file opened by sp_help_MouseDown, built from the application
        /// base directory; it is blanked in Window_Unloaded.
        /// </summary>
        private string fileName = System.AppDomain.CurrentDomain.BaseDirectory + "/Help/餐行健-品智版餐饮管理软件使用说明书.chm";
        /// <summary>
        /// Set by a mouse-down on the inner grid and read by Window_MouseUp, so a press that starts
        /// inside the menu does not close it; it is reset after every mouse-up.
        /// </summary>
        private bool gridClick;

        /// <summary>
        /// 支付请求字符串参数集
        /// </summary>
        IDictionary<string, string> paramsMap;

        WebUtils webutils;

        /// <summary>
        /// Message box for the carryover and withdrawal prompts; each handler creates it, shows it
        /// modally and sets it back to null once the dialog returns.
        /// </summary>
        MsgBox msgBox;

        /// <summary>
        /// Menu items built by InitQuickKeys only on a full keyboard; they carry the quick-key
        /// commands, and both are set to null in Window_Unloaded.
        /// </summary>
        MenuItem menuItemMenu;
        MenuItem menuItemBack;

        /// <summary>
        /// Lays out the overlay and decides button visibility from global settings. Order matters:
        /// the dish-mode switch overrides the share-table setting, and in multilingual mode the
        /// member-mode switch is skipped entirely.
        /// </summary>
        public UserOper()
        {
            this.InitializeComponent();
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
            // Width follows the primary screen and the window is maximized further down, so the
            // overlay covers the whole screen.
            this.Width = SystemParameters.PrimaryScreenWidth;//整个窗体适配
            // Quick keys are bound only for a full keyboard; otherwise the command bindings stay
            // as declared in XAML and menuItemMenu and menuItemBack remain null.
            if (Commons.Public.isFullKeyboard)//满键盘
            {
                // Installs the main-menu quick key and Escape as command bindings on this window,
                // both ending in Window_MouseUp.
                InitQuickKeys();
            }
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            // A black brush at 0.01 opacity looks invisible but is a real background, so presses
            // on the empty area reach Window_MouseUp and close the menu.
            this.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
            this.Background.Opacity = 0.01;
            // WindowStyle must be None before AllowsTransparency is set to true; WPF throws
            // InvalidOperationException when transparency is combined with any other window style.
            this.WindowStyle = System.Windows.WindowStyle.None;
            this.AllowsTransparency = true;
            this.WindowState = WindowState.Maximized;
            //是否可以分台
            if (Commons.Public.shareflag == 1)
            {
                // Only a share flag of 1 shows the share-table button here, and the dish-mode
                // switch below may override it. For example, share flag 0 with dish mode 0 and
                // payment mode 0 still ends with the button visible.
                lbl_shareTable.Visibility = Visibility.Visible;
            }
            else
            {
                lbl_shareTable.Visibility = Visibility.Collapsed;
            }
            //选菜模式（0 2为原先功能）
            switch (Commons.Public.choosedishesflag)
            {
                // Dish mode 0 with payment mode 0 is the only path that shows both the share and
                // union buttons. With multilingual mode 1, copy-table is collapsed but refresh is
                // only hidden, so refresh keeps its grid space.
                case 0://正常模式
                    if (Commons.Public.choosepayment == 0)
                    {
                        lbl_shareTable.Visibility = Visibility.Visible;
                        lbl_unionTable.Visibility = Visibility.Visible;
                        if (Commons.Public.multilingual == 1)
                        {
                            CopyTableCollapsed();
                            lbl_refresh.Visibility = Visibility.Hidden;//按钮不见
                        }
                        else
                        {
                            lbl_refresh.Visibility = Visibility.Visible;//按钮显示
                            lbl_copyTable.Visibility = Visibility.Visible;
                        }
                    }
                    else
                    {
                        // A non-zero payment mode hides share and union while keeping their layout
                        // slots, collapses copy-table and moves refresh into row 1, column 1.
                        lbl_shareTable.Visibility = Visibility.Hidden;
                        lbl_unionTable.Visibility = Visibility.Hidden;
                        CopyTableCollapsed();
                        //解决转台下面放置，需要设置SetRow和SetColumn
                        Grid.SetRow(lbl_refresh, 1);
                        Grid.SetColumn(lbl_refresh, 1);
                    }
                    break;
                // Modes 1 and 2 get the same layout as the non-zero payment case, plus a right and
                // bottom border on refresh. Any other mode value matches no case and leaves the
                // visibility set by the share flag.
                case 1:
                case 2://全部桌位模式 暂未开放-对接新的收银台
                    lbl_unionTable.Visibility = Visibility.Hidden;
                    lbl_shareTable.Visibility = Visibility.Hidden;
                    CopyTableCollapsed();
                    Grid.SetRow(lbl_refresh, 1);
                    Grid.SetColumn(lbl_refresh, 1);
                    lbl_refresh.BorderThickness = new Thickness(0, 0, 1, 1);
                    //添加label
                    Label lbl = new Label();
                    // The added label has zero border thickness and ignores hit testing, so it
                    // sits in the refresh cell without taking its clicks; only its brush colour is
                    // set.
                    lbl.BorderThickness = new Thickness(0, 0, 0, 0);
                    lbl.IsHitTestVisible = false;
                    lbl.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#377792"));
                    Grid.SetRow(lbl, 1);
                    Grid.SetColumn(lbl, 1);
                    grdTableOepration.Children.Add(lbl);
                    break;
            }
            //操作权限
            //报表查询权限(如果没有报表查询权限则不显示此按钮)
            if (APICommons.ValidatePrivilege("ReportQuery"))
            {
                this.spBbcx.Visibility = Visibility.Visible;
            }
            else
            {
                this.spBbcx.Visibility = Visibility.Collapsed;
            }
            //报班管理
            if (APICommons.ValidatePrivilege("QueryBAccountReport"))
            {
                // Without this privilege the button is not touched here, so its visibility is
                // whatever the XAML declares.
                this.spBb.Visibility = Visibility.Visible;
            }
            //交班权限
            //1.当班次为空时，不显示交班
            if (string.IsNullOrEmpty(Commons.Public.BillShiftid))
            {
                // A null or empty shift id hides the handover entry; otherwise its XAML visibility
                // stays.
                this.SpJZ.Visibility = Visibility.Collapsed;
            }
            // Multilingual mode hides the member button and returns, so the member-mode switch
            // below never runs in that mode.
            if (Public.multilingual == 1)
            {
                //隐藏会员按钮
                HuiYuanCaoZuCollapsed();
                return;
            }
            switch (Public.yzorwsh)
            {
                // Modes 1, 3, 4 and 5 show the member button; mode 2 and every other value hide
                // it.
                case 1://正记名
                case 3://年卡模式
                case 4://VIP卡模式
                case 5://储值模式
                    HuiYuanCaoZu.Visibility = Visibility.Visible;
                    break;
                case 2://免登录模式
                    //隐藏会员按钮
                    HuiYuanCaoZuCollapsed();
                    break;
                default://备份
                    //隐藏会员按钮
                    HuiYuanCaoZuCollapsed();
                    break;
            }
        }

        /// <summary>
        /// 隐藏复制台按钮
        /// </summary>
        private void CopyTableCollapsed()
        {
            this.lbl_copyTable.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 隐藏会员按钮
        /// </summary>
        private void HuiYuanCaoZuCollapsed()
        {
            this.HuiYuanCaoZu.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Closes the menu without opening anything else.
        /// </summary>
        private void txtbExit_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 退单(检查交班日期是否要先交班)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtbKqxx_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A carryover flag of 1 blocks the withdrawal and tells the operator to close the
            // shift, and confirming opens an old-style handover window instead. The menu itself
            // stays open because this branch never calls Close.
            if (SettleAccounts.Api.CarryoversFlag() == 0x01)//0结转 1不结转
            {
                msgBox = new MsgBox(App.Current.TryFindResource("str_Systemnote").ToString(), App.Current.TryFindResource("str_Thecarrieddowntimehaspassedpleaseclosetheshiftandstartthenewone").ToString(), MsgBoxButton.OK);
                // The prompt is owned by this still-open menu, while the handover window below is
                // owned by the menu's owner.
                msgBox.Owner = this;
                msgBox.ShowInTaskbar = false;
                msgBox.Loaded += autoTableStatusStarOrStop_Loaded;
                msgBox.Unloaded += autoTableStatusStarOrStop_Unloaded;
                if (msgBox.ShowDialog().Value)
                {
                    //弹出交班窗口
                    HandoverWindow handoverWindow = new HandoverWindow(HandOverType.OldHandOver);
                    handoverWindow.IsEnabled = true;
                    handoverWindow.Owner = this.Owner;
                    handoverWindow.Loaded += autoTableStatusStarOrStop_Loaded;
                    handoverWindow.Unloaded += autoTableStatusStarOrStop_Unloaded;
                    handoverWindow.ShowInTaskbar = false;
                    handoverWindow.ShowDialog();
                }
                // Cleared so the next handler starts with a fresh box.
                msgBox = null;
            }
            else
            {
                //退单
                List<Tables> backTableList = new List<Tables>();//存储桌台列表
                #region 服务器请求参数
                // The getBill request carries the login number, shift and pay date as
                // year-month-day text. A null shift is sent as 1, and a shift text that is not an
                // integer makes int.Parse throw before any request is made.
                GetBillClass getbillclass = new GetBillClass();
                getbillclass.epno = Commons.Public.LoginNo;
                getbillclass.payshift = int.Parse(Commons.Public.Shift == null ? "1" : Commons.Public.Shift);
                getbillclass.paydate = Commons.Public.paydate.ToString("yyyy-MM-dd");
                JsonSerializerSettings ss = new JsonSerializerSettings();
                string json = JsonConvert.SerializeObject(getbillclass, ss);
                paramsMap = new Dictionary<string, string>();
                // CreateParamsMap builds the full parameter set for the getBill method from the
                // JSON body, replacing the empty dictionary created just before it.
                paramsMap = APICommons.CreateParamsMap("getBill", json);
                #endregion
                WebUtils webutils = new WebUtils();
                // Synchronous UTF-8 POST to the configured API, so the UI thread waits for the
                // reply.
                string result = webutils.DoPost(APICommons.GetApiUrl(), paramsMap, "UTF-8");
                paramsMap = null;
                // The reply is read as a JSON object with msg and code; if either key is missing,
                // ToString on the null token throws.
                JObject jo = (JObject)JsonConvert.DeserializeObject(result);
                string msg = jo["msg"].ToString();
                string code = jo["code"].ToString();
                // Only code 0 fills the list. Any other code falls through with an empty list and
                // ends in the no-bill message.
                if (code == "0")
                {
                    try
                    {
                        // The list field is turned back into JSON text and parsed as ZtBill items.
                        string tableListStr = jo["list"].ToString();
                        List<ZtBill> tableList = Classloc.DeserializeJsonToList<ZtBill>(tableListStr);
                        // With zero bills the menu closes, and the empty list still reaches the
                        // no-bill message below, which is shown Topmost with no owner.
                        if (tableList.Count <= 0)
                        {
                            this.Close();
                        }
                        else
                        {
                            foreach (ZtBill item in tableList)
                            {
                                // Each bill becomes a Tables entry with its number and name, and
                                // blid is looked up by table number in the cached table groups.
                                Tables tables = new Tables();
                                tables.tableno = item.tableno;
                                tables.tablename = item.tablename;
                                foreach (Tableslist tbls in BasicsStaticInformationClass.tableList)
                                {
                                    foreach (Tables table in tbls.list)
                                    {
                                        // Matching does not stop at the first hit, so when a table
                                        // number appears in several groups the last match's blid
                                        // wins; with no match, blid keeps its default.
                                        if (table.tableno == tables.tableno)
                                        {
                                            tables.blid = table.blid;
                                        }
                                    }
                                }
                                backTableList.Add(tables);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Parsing errors propagate out of the event handler instead of being shown
                        // to the operator.
                        throw ex;
                    }

                }
                if (backTableList.Count <= 0)
                {
                    msgBox = new MsgBox(App.Current.TryFindResource("str_Systemnote").ToString(), App.Current.TryFindResource("str_Nowithdrawbill").ToString(), MsgBoxButton.OK);
                    msgBox.Topmost = true;
                    msgBox.ShowInTaskbar = false;
                    msgBox.Loaded += autoTableStatusStarOrStop_Loaded;
                    msgBox.Unloaded += autoTableStatusStarOrStop_Unloaded;
                    msgBox.ShowDialog();
                    msgBox = null;
                }
                else
                {
                    // The withdrawal window receives the collected tables. It is owned by the
                    // menu's owner, so closing this menu right after does not take it down.
                    BackSettleAccountMain backs = new BackSettleAccountMain(backTableList);
                    // A background opacity of 0.7 lets the screen behind the child show through.
                    backs.Background.Opacity = 0.7;
                    backs.Owner = this.Owner;
                    backs.ShowInTaskbar = false;
                    this.Close();
                    // Handlers are attached after Close but before ShowDialog, which is when
                    // Loaded fires, so polling is still paused for the whole dialog.
                    backs.Loaded += autoTableStatusStarOrStop_Loaded;
                    backs.Unloaded += autoTableStatusStarOrStop_Unloaded;
                    backs.ShowDialog();
                }
            }
        }

        /// <summary>
        /// 会员(检查交班日期是否要先交班)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblUserOper_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Uses the same carryover gate as the withdrawal handler: a flag of 1 shows the prompt
            // and the optional old-style handover, and the member window is not opened.
            if (SettleAccounts.Api.CarryoversFlag() == 0x01)//0结转 1不结转
            {
                msgBox = new MsgBox(App.Current.TryFindResource("str_Systemnote").ToString(), App.Current.TryFindResource("str_Thecarrieddowntimehaspassedpleaseclosetheshiftandstartthenewone").ToString(), MsgBoxButton.OK);
                msgBox.Owner = this;
                msgBox.Loaded += autoTableStatusStarOrStop_Loaded;
                msgBox.Unloaded += autoTableStatusStarOrStop_Unloaded;
                msgBox.ShowInTaskbar = false;
                if (msgBox.ShowDialog().Value)
                {
                    //弹出交班窗口
                    HandoverWindow handoverWindow = new HandoverWindow(HandOverType.OldHandOver);
                    handoverWindow.IsEnabled = true;
                    handoverWindow.Owner = this.Owner;
                    handoverWindow.Loaded += autoTableStatusStarOrStop_Loaded;
                    handoverWindow.Unloaded += autoTableStatusStarOrStop_Unloaded;
                    handoverWindow.ShowInTaskbar = false;
                    handoverWindow.ShowDialog();
                }
                msgBox = null;
            }
            else
            {
                // Member operations open after the menu closes; no privilege is checked here.
                member.MemberOperWindow memberOperWindow = new member.MemberOperWindow();
                memberOperWindow.Owner = this.Owner;
                memberOperWindow.ShowInTaskbar = false;
                this.Close();
                memberOperWindow.Loaded += autoTableStatusStarOrStop_Loaded;
                memberOperWindow.Unloaded += autoTableStatusStarOrStop_Unloaded;
                memberOperWindow.ShowDialog();
            }
        }

        /// <summary>
        /// 停止自动定时查询桌台状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void autoTableStatusStarOrStop_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded handler for every child window. It clears the shared flag that lets automatic
            // table-status polling run, so polling pauses while the child is on screen.
            PelvaVia.Catering.Models.Returns.getfromWindowFlagClass.autoTableStatusStarOrStop = false;
        }

        /// <summary>
        /// 恢复自动定时查询桌台状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void autoTableStatusStarOrStop_Unloaded(object sender, RoutedEventArgs e)
        {
            // Sets the flag back to true. The flag is a single bool rather than a count, so
            // whichever Loaded or Unloaded runs last across nested windows decides whether polling
            // is on.
            PelvaVia.Catering.Models.Returns.getfromWindowFlagClass.autoTableStatusStarOrStop = true;
        }

        /// <summary>
        /// 交班(无权限时提示)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblJz_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Without the handover privilege a toast appears in GrdMsgShow and no authorization
            // dialog is offered, unlike the table operations.
            if (APICommons.ValidatePrivilege("CheckingOutShift"))
            {
                // Opens NewHandOver here, whereas the carryover prompts open OldHandOver.
                HandoverWindow handoverWindow = new HandoverWindow(HandOverType.NewHandOver);
                handoverWindow.Owner = this.Owner;
                handoverWindow.ShowInTaskbar = false;
                this.Close();
                handoverWindow.Loaded += autoTableStatusStarOrStop_Loaded;
                handoverWindow.Unloaded += autoTableStatusStarOrStop_Unloaded;
                handoverWindow.ShowDialog();
            }
            else
            {
                //没有交班权限提示
                SettleAccounts.UserControls.Toast.makeText(GrdMsgShow, App.Current.TryFindResource("str_Youhavenoauthorityofaccountandshiftclosing").ToString()).show();
            }
        }

        /// <summary>
        /// 估清设置(检查权限，无权限时弹出授权窗)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblGq_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // For sold-out setup, the window gets null when the privilege is present, otherwise
            // the result from the authorization dialog. A cancelled authorization leaves the menu
            // open.
            if (APICommons.ValidatePrivilege("GuQingSet"))
            {
                GuQingsWindow guQingsWindow = new GuQingsWindow(null);
                guQingsWindow.Owner = this.Owner;
                guQingsWindow.ShowInTaskbar = false;
                this.Close();
                guQingsWindow.Loaded += autoTableStatusStarOrStop_Loaded;
                guQingsWindow.Unloaded += autoTableStatusStarOrStop_Unloaded;
                guQingsWindow.ShowDialog();
            }
            else
            {
                //没有估清权限弹出授权窗
                AuthorizationRequestsClass authorizationRequestsClass = new AuthorizationRequestsClass();
                // Passes type 1, no table numbers, detail flag 0 and the privilege code; each
                // table operation below uses the same arguments with its own code.
                if (AuthorizationsAuthorizations(1, "", 0, "GuQingSet", out authorizationRequestsClass))
                {
                    GuQingsWindow guQingsWindow = new GuQingsWindow(authorizationRequestsClass);
                    guQingsWindow.Owner = this.Owner;
                    guQingsWindow.ShowInTaskbar = false;
                    this.Close();
                    guQingsWindow.Loaded += autoTableStatusStarOrStop_Loaded;
                    guQingsWindow.Unloaded += autoTableStatusStarOrStop_Unloaded;
                    guQingsWindow.ShowDialog();
                }
            }
        }

        /// <summary>
        /// 报表查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblBb_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Any exception while creating or showing the report window is swallowed, and nothing
            // is logged.
            try
            {
                ReportMain reportMain = new ReportMain();//报表查询（box报表）
                reportMain.Owner = this.Owner;
                reportMain.ShowInTaskbar = false;
                this.Close();
                reportMain.Loaded += autoTableStatusStarOrStop_Loaded;
                reportMain.Unloaded += autoTableStatusStarOrStop_Unloaded;
                reportMain.ShowDialog();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 开钱箱(检查交班日期是否要先交班)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtbKqx_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Behind the same carryover gate this opens RaiseBills; no privilege check is made on
            // this path.
            if (SettleAccounts.Api.CarryoversFlag() == 0x01)//0结转 1不结转
            {
                msgBox = new MsgBox(App.Current.TryFindResource("str_Systemnote").ToString(), App.Current.TryFindResource("str_Thecarrieddowntimehaspassedpleaseclosetheshiftandstartthenewone").ToString(), MsgBoxButton.OK);
                msgBox.Owner = this;
                msgBox.ShowInTaskbar = false;
                msgBox.Loaded += autoTableStatusStarOrStop_Loaded;
                msgBox.Unloaded += autoTableStatusStarOrStop_Unloaded;
                if (msgBox.ShowDialog().Value)
                {
                    //弹出交班窗口
                    HandoverWindow handoverWindow = new HandoverWindow(HandOverType.OldHandOver);
                    handoverWindow.IsEnabled = true;
                    handoverWindow.Owner = this.Owner;
                    handoverWindow.Loaded += autoTableStatusStarOrStop_Loaded;
                    handoverWindow.Unloaded += autoTableStatusStarOrStop_Unloaded;
                    handoverWindow.ShowInTaskbar = false;
                    handoverWindow.ShowDialog();
                }
                msgBox = null;
            }
            else
            {
                RaiseBills raiseBills = new RaiseBills();
                raiseBills.Background.Opacity = 0.7;
                raiseBills.Owner = this.Owner;
                raiseBills.ShowInTaskbar = false;
                this.Close();
                raiseBills.Loaded += autoTableStatusStarOrStop_Loaded;
                raiseBills.Unloaded += autoTableStatusStarOrStop_Unloaded;
                raiseBills.ShowDialog();
            }
        }

        /// <summary>
        /// 判断窗口关闭时间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The grid's bubbling mouse-down runs before the window's mouse-up, marking the press
            // as inside the menu.
            gridClick = true;
        }

        /// <summary>
        /// 判断窗口是否在关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // A press and release on the backdrop leave gridClick false and close the menu. A
            // press inside the grid sets it true, so the release only resets it. The quick-key
            // commands call this with null arguments and close the menu the same way when no grid
            // press is pending.
            if (!gridClick)
            {
                this.Close();
            }
            gridClick = false;
        }

        /// <summary>
        /// 根据权限授权 数据权限
        /// </summary>
        /// <param name="iAccreditType"></param>
        /// <returns></returns>
        private bool AuthorizationsAuthorizations(int iAccreditType, string tablenos, int ibillbackdetailed, string privilegeno, out AuthorizationRequestsClass OutModel, int accreditbillType = 0)
        {
            // Opens the employee-number or card authorization dialog modally over this menu,
            // passing the detail flag as text. The dialog result is returned, and its request
            // model is copied out whether or not authorization succeeded.
            PublicForms.AuthorizationWindow authorizationWindow = new PublicForms.AuthorizationWindow(iAccreditType, tablenos, ibillbackdetailed.ToString(), privilegeno, accreditbillType, App.Current.TryFindResource("str_EnterEmployeeNOorswipecardauthorization").ToString());
            authorizationWindow.Owner = this;
            authorizationWindow.ShowInTaskbar = false;
            authorizationWindow.Background.Opacity = 0.7;
            authorizationWindow.Loaded += autoTableStatusStarOrStop_Loaded;
            authorizationWindow.Unloaded += autoTableStatusStarOrStop_Unloaded;
            bool auth = authorizationWindow.ShowDialog().Value;
            OutModel = authorizationWindow.AuthorizationRequestsCls;
            return auth;
        }

        /// <summary>
        /// 根据权限授权 数据权限 开收银机
        /// </summary>
        /// <param name="iAccreditType"></param>
        /// <returns></returns>
        private bool AuthorizationsAuthorizations_kqx(int iAccreditType, string tablenos, int ibillbackdetailed, string privilegeno, out AuthorizationRequestsClass OutModel, int accreditbillType = 0)
        {
            // Works like AuthorizationsAuthorizations except for the prompt text, which asks for
            // the cash-box authority check.
            PublicForms.AuthorizationWindow authorizationWindow = new PublicForms.AuthorizationWindow(iAccreditType, tablenos, ibillbackdetailed.ToString(), privilegeno, accreditbillType, App.Current.TryFindResource("str_Opencashboxauthoritycheck").ToString());
            authorizationWindow.Owner = this;
            authorizationWindow.Loaded += autoTableStatusStarOrStop_Loaded;
            authorizationWindow.Unloaded += autoTableStatusStarOrStop_Unloaded;
            authorizationWindow.ShowInTaskbar = false;
            authorizationWindow.Background.Opacity = 0.7;
            bool auth = authorizationWindow.ShowDialog().Value;
            OutModel = authorizationWindow.AuthorizationRequestsCls;
            return auth;
        }
        /// <summary>
        /// 打开帮助文档
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sp_help_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                //打开使用说明文档
                Process.Start(fileName);

                this.Close();
            }
            catch (Exception ex)
            {
                WriteLog("sp_help_MouseDown出错:" + ex.Message);
            }
        }
        /// <summary>
        /// 满键盘全键快捷键初始化
        /// </summary>
        private void InitQuickKeys()
        {
            try
            {
                string strappna = "Mainmenu";//菜单
                // Existing command bindings are cleared first, so only the two bindings added here
                // remain on the window.
                this.CommandBindings.Clear();
                menuItemMenu = new MenuItem();
                // The header is the localized main-menu text with spaces removed; that text and
                // page number 1001 are used to look up the user's configured key.
                menuItemMenu.Header = App.Current.TryFindResource("str_Mainmenu").ToString().Replace(" ", "");//获取菜单资源语言
                menuItemMenu.Name = strappna;
                Key valuekey = APICommons.GetUserQuickKeyByPvno("1001", menuItemMenu.Header.ToString(), out _);//页面编号
                PelvaViaAppCommands MenuCmd = new PelvaViaAppCommands(valuekey, ModifierKeys.None, menuItemMenu.Header.ToString());
                menuItemMenu.Command = MenuCmd.MyCommand;
                CommandBinding cbMenuCommand = new CommandBinding();
                cbMenuCommand.Command = MenuCmd.MyCommand;
                cbMenuCommand.Executed += new ExecutedRoutedEventHandler(cbMenu_Executed);
                this.CommandBindings.Add(cbMenuCommand);

                menuItemBack = new MenuItem();
                menuItemBack.Header = App.Current.TryFindResource("str_Return").ToString();//返回
                menuItemBack.Name = "Return";
                // The return command is fixed to Escape rather than looked up.
                Key valuekey2 = Key.Escape;
                PelvaViaAppCommands MenuCmd2 = new PelvaViaAppCommands(valuekey2, ModifierKeys.None, menuItemBack.Header.ToString());
                menuItemBack.Command = MenuCmd2.MyCommand;
                CommandBinding cbMenuCommand2 = new CommandBinding();
                cbMenuCommand2.Command = MenuCmd2.MyCommand;
                cbMenuCommand2.Executed += new ExecutedRoutedEventHandler(cbBack_Executed);
                this.CommandBindings.Add(cbMenuCommand2);
            }
            catch (Exception ex)
            {
                // A missing resource or a failed key lookup is only logged; bindings added before
                // the failure stay.
                WriteLog("InitQuickKeys出错:" + ex.Message);
            }
        }
        /// <summary>
        /// 菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void cbMenu_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Runs the close-on-release logic with null arguments, so the menu closes unless a
            // grid press is pending.
            Window_MouseUp(null, null);
        }
        /// <summary>
        /// 返回
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void cbBack_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Escape handler; like the menu key, it closes the menu through Window_MouseUp.
            Window_MouseUp(null, null);
        } 

        /// <summary>
        /// 換台
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtbHt_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Table switching: without the privilege the authorization dialog must succeed. Its
            // result is not passed to SwitchTable, so both paths open the same window.
            if (APICommons.ValidatePrivilege("ChangeTables"))
            {
                SwitchTable switchTable = new SwitchTable();
                switchTable.Background.Opacity = 0.7;
                switchTable.Owner = this.Owner;
                switchTable.ShowInTaskbar = false;
                this.Close();//关闭主界面
                switchTable.Loaded += autoTableStatusStarOrStop_Loaded;
                switchTable.Unloaded += autoTableStatusStarOrStop_Unloaded;
                switchTable.ShowDialog();
            }
            else
            {
                //授权窗口授权
                AuthorizationRequestsClass authorizationRequestsClass = new AuthorizationRequestsClass();
                if (AuthorizationsAuthorizations(1, "", 0, "ChangeTables", out authorizationRequestsClass))
                {
                    SwitchTable switchTable = new SwitchTable();
                    switchTable.Background.Opacity = 0.7;
                    switchTable.Owner = this.Owner;
                    switchTable.ShowInTaskbar = false;
                    this.Close();//关闭主界面
                    switchTable.Loaded += autoTableStatusStarOrStop_Loaded;
                    switchTable.Unloaded += autoTableStatusStarOrStop_Unloaded;
                    switchTable.ShowDialog();
                }
            }
        }

        /// <summary>
        /// 撤销开台
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtbCt_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Cancelling an opened table follows the same privilege-or-authorization pattern with
            // the BussingTables code.
            if (APICommons.ValidatePrivilege("BussingTables"))
            {
                CancelTable cancelTable = new CancelTable();
                cancelTable.Owner = this.Owner;
                cancelTable.ShowInTaskbar = false;
                this.Close();
                cancelTable.Loaded += autoTableStatusStarOrStop_Loaded;
                cancelTable.Unloaded += autoTableStatusStarOrStop_Unloaded;
                cancelTable.Background.Opacity = 0.7;
                cancelTable.ShowDialog();
            }
            else
            {
                //授权窗口授权
                AuthorizationRequestsClass authorizationRequestsClass = new AuthorizationRequestsClass();
                if (AuthorizationsAuthorizations(1, "", 0, "BussingTables", out authorizationRequestsClass))
                {
                    CancelTable cancelTable = new CancelTable();
                    cancelTable.Owner = this.Owner;
                    cancelTable.ShowInTaskbar = false;
                    this.Close();
                    cancelTable.Loaded += autoTableStatusStarOrStop_Loaded;
                    cancelTable.Unloaded += autoTableStatusStarOrStop_Unloaded;
                    cancelTable.Background.Opacity = 0.7;
                    cancelTable.ShowDialog();

                }
            }
        }

        /// <summary>
        /// 并台
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtbBt_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Combining tables uses the UnionTables code, and both paths open CombineTable the
            // same way.
            if (APICommons.ValidatePrivilege("UnionTables"))
            {
                CombineTable combineTable = new CombineTable();
                combineTable.Owner = this.Owner;
                combineTable.ShowInTaskbar = false;
                this.Close();
                combineTable.Loaded += autoTableStatusStarOrStop_Loaded;
                combineTable.Unloaded += autoTableStatusStarOrStop_Unloaded;
                combineTable.Background.Opacity = 0.7;
                combineTable.ShowDialog();
            }
            else
            {
                //授权窗口授权
                AuthorizationRequestsClass authorizationRequestsClass = new AuthorizationRequestsClass();
                if (AuthorizationsAuthorizations(1, "", 0, "UnionTables", out authorizationRequestsClass))
                {
                    CombineTable combineTable = new CombineTable();
                    combineTable.Owner = this.Owner;
                    combineTable.ShowInTaskbar = false;
                    this.Close();
                    combineTable.Loaded += autoTableStatusStarOrStop_Loaded;
                    combineTable.Unloaded += autoTableStatusStarOrStop_Unloaded;
                    combineTable.Background.Opacity = 0.7;
                    combineTable.ShowDialog();

                }
            }
        }

        /// <summary>
        /// 分台
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtbDt_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Sharing a table is gated first by carryover, then by the TableWithOthers privilege;
            // only the authorized path hands the authorization result to RangeTable.
            if (SettleAccounts.Api.CarryoversFlag() == 0x01)//0结转 1不结转
            {
                msgBox = new MsgBox(App.Current.TryFindResource("str_Systemnote").ToString(), App.Current.TryFindResource("str_Thecarrieddowntimehaspassedpleaseclosetheshiftandstartthenewone").ToString(), MsgBoxButton.OK);
                msgBox.Owner = this;
                msgBox.ShowInTaskbar = false;
                msgBox.Loaded += autoTableStatusStarOrStop_Loaded;
                msgBox.Unloaded += autoTableStatusStarOrStop_Unloaded;
                if (msgBox.ShowDialog().Value)
                {
                    //弹出交班窗口
                    HandoverWindow handoverWindow = new HandoverWindow(HandOverType.OldHandOver);
                    handoverWindow.IsEnabled = true;
                    handoverWindow.Owner = this.Owner;
                    handoverWindow.Loaded += autoTableStatusStarOrStop_Loaded;
                    handoverWindow.Unloaded += autoTableStatusStarOrStop_Unloaded;
                    handoverWindow.ShowInTaskbar = false;
                    handoverWindow.ShowDialog();
                }
                msgBox = null;
            }
            else
            {
                if (APICommons.ValidatePrivilege("TableWithOthers"))
                {
                    RangeTable mRangeTable = new RangeTable();
                    mRangeTable.Owner = this.Owner;
                    mRangeTable.ShowInTaskbar = false;
                    this.Close();//关闭主界面
                    mRangeTable.Loaded += autoTableStatusStarOrStop_Loaded;
                    mRangeTable.Unloaded += autoTableStatusStarOrStop_Unloaded;
                    mRangeTable.Background.Opacity = 0.7;
                    mRangeTable.ShowDialog();
                }
                else
                {
                    //授权窗口授权
                    AuthorizationRequestsClass authorizationRequestsClass = new AuthorizationRequestsClass();
                    if (AuthorizationsAuthorizations(1, "", 0, "TableWithOthers", out authorizationRequestsClass))
                    {
                        RangeTable mRangeTable = new RangeTable(authorizationRequestsClass);
                        mRangeTable.Owner = this.Owner;
                        mRangeTable.ShowInTaskbar = false;
                        this.Close();//关闭主界面
                        mRangeTable.Loaded += autoTableStatusStarOrStop_Loaded;
                        mRangeTable.Unloaded += autoTableStatusStarOrStop_Unloaded;
                        mRangeTable.Background.Opacity = 0.7;
                        mRangeTable.ShowDialog();
                    }
                }
            }
        }

        /// <summary>
        /// 拉台
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtbLt_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Joining tables: carryover gate, then the TableJoint privilege or authorization,
            // opening UnionTable without the authorization result.
            if (SettleAccounts.Api.CarryoversFlag() == 0x01)//0结转 1不结转
            {
                msgBox = new MsgBox(App.Current.TryFindResource("str_Systemnote").ToString(), App.Current.TryFindResource("str_Thecarrieddowntimehaspassedpleaseclosetheshiftandstartthenewone").ToString(), MsgBoxButton.OK);
                msgBox.Owner = this;
                msgBox.ShowInTaskbar = false;
                msgBox.Loaded += autoTableStatusStarOrStop_Loaded;
                msgBox.Unloaded += autoTableStatusStarOrStop_Unloaded;
                if (msgBox.ShowDialog().Value)
                {
                    //弹出交班窗口
                    HandoverWindow handoverWindow = new HandoverWindow(HandOverType.OldHandOver);
                    handoverWindow.IsEnabled = true;
                    handoverWindow.Owner = this.Owner;
                    handoverWindow.Loaded += autoTableStatusStarOrStop_Loaded;
                    handoverWindow.Unloaded += autoTableStatusStarOrStop_Unloaded;
                    handoverWindow.ShowInTaskbar = false;
                    handoverWindow.ShowDialog();
                }
                msgBox = null;
            }
            else
            {
                if (APICommons.ValidatePrivilege("TableJoint"))
                {
                    UnionTable unionTable = new UnionTable();
                    unionTable.Owner = this.Owner;
                    unionTable.ShowInTaskbar = false;
                    this.Close();
                    unionTable.Loaded += autoTableStatusStarOrStop_Loaded;
                    unionTable.Unloaded += autoTableStatusStarOrStop_Unloaded;
                    unionTable.Background.Opacity = 0.7;
                    unionTable.ShowDialog();
                }
                else
                {
                    //授权窗口授权
                    AuthorizationRequestsClass authorizationRequestsClass = new AuthorizationRequestsClass();
                    if (AuthorizationsAuthorizations(1, "", 0, "TableJoint", out authorizationRequestsClass))
                    {
                        UnionTable unionTable = new UnionTable();
                        unionTable.Owner = this.Owner;
                        unionTable.ShowInTaskbar = false;
                        this.Close();
                        unionTable.Loaded += autoTableStatusStarOrStop_Loaded;
                        unionTable.Unloaded += autoTableStatusStarOrStop_Unloaded;
                        unionTable.Background.Opacity = 0.7;
                        unionTable.ShowDialog();
                    }
                }
            }
        }

        /// <summary>
        /// 模式设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SpModeSet_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // ModeSetting is owned by this menu, which stays open while it is shown; its
                // confirm result becomes this menu's DialogResult for whoever opened the menu.
                ModeSetting mode = new ModeSetting()
                {
                    Owner = this,
                    ShowInTaskbar = false
                };
                if (mode.ShowDialog().Value)
                {
                    // Setting DialogResult closes a modally shown window. An exception here, such
                    // as when the menu was not opened with ShowDialog, goes to the log below.
                    this.DialogResult = true;
                }
                else
                {
                    this.DialogResult = false;
                }
                this.Close();
            }
            catch (Exception ex)
            {
                // Logs the source, inner exception, message and stack trace as one string.
                WriteLog("SpModeSet_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 写错误日志
        /// </summary>
        /// <param name="content"></param>
        private void WriteLog(string content)
        {
            // Every log line of this menu goes under the localized cashier menu category.
            SettleAccounts.Api.WriteLog(App.Current.TryFindResource("str_CashierMenuSync").ToString(), content);
        }

        /// <summary>
        /// 报表查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblBaobiao_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Second report entry, opening ABReportMain; unlike lblBb it has no exception guard.
            ABReportMain reportMain = new ABReportMain();
            reportMain.Owner = this.Owner;
            reportMain.ShowInTaskbar = false;
            this.Close();
            reportMain.Loaded += autoTableStatusStarOrStop_Loaded;
            reportMain.Unloaded += autoTableStatusStarOrStop_Unloaded;
            reportMain.ShowDialog();
        }

        /// <summary>
        /// 刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtRefr_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Refresh choice dialog owned by this menu; whether it was confirmed is passed on as
            // this menu's DialogResult.
            RefreshSelectWindow win = new RefreshSelectWindow();
            win.Owner = this;
            win.ShowInTaskbar = false;
            win.Loaded += autoTableStatusStarOrStop_Loaded;
            win.Unloaded += autoTableStatusStarOrStop_Unloaded;
            win.Background.Opacity = 0.7;
            if (win.ShowDialog().Value)
            {
                this.DialogResult = true;
            }
            else
            {
                this.DialogResult = false;
            }
            this.Close();
        }

        /// <summary>
        /// 数据库设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sp_SetDatabase_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Database settings are shown over this still-open menu, and the menu closes after
            // they return, whatever the dialog result.
            SetDatabaseWindow win = new SetDatabaseWindow();
            win.Owner = this;
            win.ShowInTaskbar = false;
            win.Loaded += autoTableStatusStarOrStop_Loaded;
            win.Unloaded += autoTableStatusStarOrStop_Unloaded;
            win.Background.Opacity = 0.7;
            win.ShowDialog();
            this.Close();
        }

        /// <summary>
        /// 复制台
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtCopyTable_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Copy-table opens with no privilege check. It is owned by the menu's owner, so the
            // immediate Close leaves it open.
            CopyTable copy = new CopyTable();//复制台窗口
            copy.Background.Opacity = 0.7;
            copy.Owner = this.Owner;
            copy.ShowInTaskbar = false;
            this.Close();//关闭主界面
            copy.Loaded += autoTableStatusStarOrStop_Loaded;
            copy.Unloaded += autoTableStatusStarOrStop_Unloaded;
            copy.ShowDialog();
        }

        /// <summary>
        /// Drops references held by the menu and calls FlushMemory; any exception during this
        /// cleanup is ignored.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                //清除窗体，释放资源
                fileName = "";
                paramsMap = null;
                webutils = new WebUtils();
                msgBox = null;
                menuItemMenu = null;
                menuItemBack = null;
                PelvaVia.Catering.Commons.WindowCommon.FlushMemory();
            }
            catch (Exception)
            {
            }
        }
    }
}
