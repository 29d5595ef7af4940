/*
 * Handles the table side of the POS main window. It makes server calls that merge tables and mark
 * a table as in use or free, and it runs the table-number search box with its on-screen numeric
 * keypad. Status filter buttons reload the table grid. InitQuickKeys registers keyboard shortcuts
 * as WPF command bindings, and PreCheckOutOrPayCheckOutToAlreadyOrder loads a table's ordered
 * dishes before pre-checkout, checkout or the order list. The handlers share window state:
 * tablestatusId, tableCurentPage, WeiXdeskCls, AlreadyOrderlist and the menuItem fields. Almost
 * every method catches its own exceptions and passes them to WriteLog, which falls back to debug
 * output if logging fails.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Service.Table;
using PelvaVia.Catering.UIs.WpfPos.FastFood;
using PelvaVia.Catering.UIs.WpfPos.OpenTable;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;
using System.Windows.Threading;
namespace PelvaVia.Catering.UIs.WpfPos
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    /// 主界面
    /// </summary>
    public partial class MainWindow
    {
        #region 合并接口
        /// <summary>
        /// 合并接口
        /// </summary>
        /// <param name="mergeTableClass"></param>
        /// <param name="code"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        private bool MergeTable(MergeTableClass mergeTableClass, out string code, out string msg)
        {
            // The request goes to tableService with true as the second argument. The code and msg
            // from the reply are copied out, and both are null when no reply comes back. Only code
            // "0" counts as success, so on false a caller can still show msg.
            var model = tableService.MergeTable(mergeTableClass, true);
            code = model?.code;
            msg = model?.msg;
            if (model != null && model.code == "0")
                return true;
            return false;
        }
        #endregion
        #region 桌台是否被使用 BillTableUsing(tableno, "", PelvaVia.Catering.Commons.Public.LoginNo, "", 0) useflag 0：空闲  1：开台
        /// <summary>
        /// 桌台是否被使用
        /// </summary>
        /// <param name="tableno">桌台号码</param>
        /// <param name="group">集团号</param>
        /// <param name="useepno">工号</param>
        /// <param name="computername">计算机名称</param>
        /// <param name="useflag">0：空闲  1：开台</param>
        /// <returns></returns>
        private bool BillTableUsing(string tableno, string group, string useepno, string computername, int useflag)
        {
            // Outcomes: no reply gives false; "0" gives true; "1907" goes through the privilege
            // check and one retry; "1100" shows a modal message. Any other code queues a prompt on
            // the UI thread, and all of these return false. Exceptions are logged and also give
            // false.
            try
            {
                // useFlagNew is derived from useflag. For example, useflag 5 gives useFlagNew 1,
                // while useflag 0 or 1 gives 0. The machine's IPv4 address from Public goes with
                // every request.
                BillTableUsingRequestsClass model = new BillTableUsingRequestsClass()
                {
                    tableno = tableno,
                    group = group,
                    useepno = useepno,
                    computername = computername,
                    useflag = useflag,
                    computerip = Public.LocalIpV4HostIP,
                    useFlagNew = useflag == 5 ? 1 : 0
                };
                var apimodel = tableService.SetUseTable(model, true);
                if (apimodel == null)
                {
                    return false;
                }
                if (apimodel.code == "0")
                {
                    return true;
                }
                else if (apimodel.code == "1907")///需要授权
                {
                    // On "1907" the user needs the "checkoutpretable" privilege. Without it, the
                    // server message and code go to gdIsLockVisibleMouseDown and the call fails
                    // without a retry.
                    if (!APICommons.ValidatePrivilege("checkoutpretable"))
                    {
                        gdIsLockVisibleMouseDown(apimodel.msg, apimodel.code);
                        return false;
                    }
                    // The same request object is resent with useflag 5 and useFlagNew 1, the pair
                    // the initializer would have produced for useflag 5. Table number, group and
                    // employee are unchanged.
                    model.useflag = 5;
                    model.useFlagNew = 1;
                    apimodel = tableService.SetUseTable(model, true);
                    if (apimodel == null)
                    {
                        return false;
                    }
                    // After the retry, only a reply with code "0" counts as success.
                    return apimodel.code == "0";
                }
                else if (apimodel.code == "1100")
                {
                    // The modal dialog is owned by this window and kept off the taskbar. Its
                    // Loaded and Unloaded events are wired to the autoTableStatusStarOrStop
                    // handlers, as is done for every dialog this file opens.
                    MsgBox msg = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), apimodel.msg, 1, MsgBoxButton.OK) { Owner = this, ShowInTaskbar = false };
                    msg.Loaded += autoTableStatusStarOrStop_Loaded;
                    msg.Unloaded += autoTableStatusStarOrStop_Unloaded;
                    msg.ShowDialog();
                    return false;
                }
                // BeginInvoke only queues the prompt, so the method returns false before the
                // prompt is shown. The lambda captures apimodel, tableno and useflag.
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    // For useflag 1 or 5, code "1902" records the table in WeiXdeskCls with islock
                    // 1, and any other code clears WeiXdeskCls to null. Both paths then pass msg
                    // and code to gdIsLockVisibleMouseDown. Other useflag values, such as 0 when a
                    // table is released, only show a toast on grdDesk.
                    if (useflag == 1 || useflag == 5)
                    {
                        if (apimodel.code == "1902")//优惠券需要的提示
                        {
                            WeiXdeskCls = new DeskClass();
                            WeiXdeskCls.strTableNo = tableno;
                            WeiXdeskCls.islock = 1;
                        }
                        else
                        {
                            WeiXdeskCls = null;
                        }
                        gdIsLockVisibleMouseDown(apimodel.msg, apimodel.code);
                    }
                    else
                    {
                        Toast.makeText(grdDesk, apimodel.msg).show();
                    }
                }));
                return false;
            }
            catch (Exception ex)
            {
                WriteLog("BillTableUsing出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return false;
            }
        }
        #endregion
        #region TableNoToSearchButton_MouseDown 按编号搜索
        /// <summary>
        /// The empty-text check happens before any search. An empty box shows a localized toast
        /// asking for a table number; otherwise ToSearchTableToOpen does the lookup.
        /// </summary>
        private void TableNoSearchButton_MouseDown(object sender, RoutedEventArgs e)
        {
            // Many handlers in this file test e for null, because code also calls them directly
            // with null arguments, as the shortcut handlers below do.
            if (e != null) { e.Handled = true; }
            try
            {
                if (TableNoToSearch.Text.ToString() != "")
                {
                    ToSearchTableToOpen();
                }
                else
                {
                    Toast.makeText(grdDesk, Application.Current.TryFindResource("str_Pleaseenterthetablenumber").ToString()).show();
                }
            }
            catch (Exception ex)
            {
                WriteLog("TableNoSearchButton_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Scans the first entry of BasicsStaticInformationClass.tableList for a table whose
        /// tableno or tablecardid equals the search text exactly, case included. The first match
        /// wins. With no match, tables is a fresh empty Tables and the result is false. A missing
        /// or empty tableList throws, and the catch gives the same empty result.
        /// </summary>
        private bool ValidateTableExis(out Tables tables)
        {
            try
            {
                bool found = false;
                tables = new Tables();
                // The counter is 1-based and reads element i - 1. For example, a list of 3 tables
                // has i running 1 to 3 and reads indices 0 to 2.
                for (int i = 1; i <= BasicsStaticInformationClass.tableList[0].list.Count; i++)
                {
                    if (TableNoToSearch.Text == BasicsStaticInformationClass.tableList[0].list[i - 1].tableno || TableNoToSearch.Text == BasicsStaticInformationClass.tableList[0].list[i - 1].tablecardid)
                    {
                        tables = BasicsStaticInformationClass.tableList[0].list[i - 1];
                        found = true;
                        break;
                    }
                }
                return found;
            }
            catch (Exception ex)
            {
                tables = new Tables();
                WriteLog("ValidateTableExis出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return false;
            }
        }
        #endregion
        #region TableNoToSearch事件
        private void calculator11_CloseClick(object sender, EventArgs e)
        {
            try
            {
                // Closing the keypad resets the whole search state, not just the keypad.
                TableNoToSearchInit();
            }
            catch (Exception ex)
            {
                WriteLog("calculator11_CloseClick出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Hides the keypad, clears the search text, then clears and focuses the focus box. If
        /// TableNoToSearch had focus, moving focus away also fires its LostFocus handler.
        /// </summary>
        private void TableNoToSearchInit()
        {
            try
            {
                num_calculator.Visibility = Visibility.Collapsed;
                TableNoToSearch.Text = "";
                focus.Text = "";
                focus.Focus();
            }
            catch (Exception ex)
            {
                WriteLog("TableNoToSearchInit出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        private void TableNoToSearch_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            try
            {
                WriteLog("TableNoToSearch按下事件");
                // A mouse press always shows the keypad, even in full-keyboard mode, unlike
                // GotFocus, which hides it in that mode.
                num_calculator.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                WriteLog("TableNoToSearch_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        private void TableNoToSearch_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // With a full keyboard the numeric keypad stays hidden. Otherwise focusing the box
                // opens it.
                if (Public.isFullKeyboard == true)
                {
                    num_calculator.Visibility = Visibility.Collapsed;
                }
                else
                {
                    num_calculator.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                WriteLog("TableNoToSearch_GotFocus出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        #endregion
        #region 按状态查询桌台
        /// <summary>
        /// Every status button follows one pattern: move focus to the focus box, set tablestatusId,
        /// reset tableCurentPage to 1 and reload page 1 with the current page size and business
        /// location. Occupys uses 1, Frees 0, Recoverlist 2, Bookings 3 and Unmades 4.
        /// </summary>
        private void SPOccupys_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            try
            {
                WriteLog("SPOccupys");
                focus.Focus();
                tablestatusId = 1;
                tableCurentPage = 1;
                TableLoad(tablePageSize, 1, tablestatusId, currentBusinessLoc);
            }
            catch (Exception ex)
            {
                WriteLog("SPOccupys_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        private void SPFrees_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            try
            {
                WriteLog("SPFrees");
                focus.Focus();
                tablestatusId = 0;
                tableCurentPage = 1;
                // If Public.choosedishesflag is not 0, this button does not reload the table grid.
                // It replays a click on the first child of locsp, with the same event args, and
                // does nothing when locsp is null or empty. tablestatusId and the page are already
                // reset either way. The cast gives null if that child is not a ButtonsControl.
                if (Public.choosedishesflag == 0)
                    TableLoad(tablePageSize, 1, tablestatusId, currentBusinessLoc);
                else if (locsp != null && locsp.Children.Count > 0)
                    ctrbuttoncon_MouseLeftButtonUp(locsp.Children[0] as ButtonsControl, e);
            }
            catch (Exception ex)
            {
                WriteLog("SPFrees_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        private void SPBookings_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            try
            {
                WriteLog("SPBookings");
                focus.Focus();
                tablestatusId = 3;
                tableCurentPage = 1;
                TableLoad(tablePageSize, 1, tablestatusId, currentBusinessLoc);
            }
            catch (Exception ex)
            {
                WriteLog("SPBookings_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        private void SPUnmades_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            try
            {
                WriteLog("SPUnmades");
                focus.Focus();
                tablestatusId = 4;
                tableCurentPage = 1;
                TableLoad(tablePageSize, 1, tablestatusId, currentBusinessLoc);
            }
            catch (Exception ex)
            {
                WriteLog("SPUnmades_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        private void SPRecoverlist_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            try
            {
                WriteLog("SPRecoverlist");
                focus.Focus();
                tablestatusId = 2;
                tableCurentPage = 1;
                TableLoad(tablePageSize, 1, tablestatusId, currentBusinessLoc);
            }
            catch (Exception ex)
            {
                WriteLog("SPRecoverlist_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        #endregion
        #region 快捷键事件
        private void TableNoToSearch_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Leaving the search box always hides the keypad, whatever the keyboard mode.
                num_calculator.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                WriteLog("TableNoToSearch_LostFocus出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        private void InitQuickKeys()
        {
            try
            {
                string s = "";
                // All of the window's command bindings are cleared first, so calling this again
                // replaces the shortcuts instead of adding to them.
                this.CommandBindings.Clear();
                //帮助
                menuItemHelp = new MenuItem();
                // If a resource key is missing, TryFindResource returns null and ToString throws.
                // The catch then logs it, and only the bindings added before that point stay
                // registered.
                menuItemHelp.Header = Application.Current.TryFindResource("str_Checktheinstructions").ToString();
                menuItemHelp.Name = "Checktheinstructions";
                // Each shortcut wraps a key, modifiers and header in PelvaViaAppCommands. Its
                // MyCommand is given to both the MenuItem and a CommandBinding, so the menu entry
                // and the key press reach the same Executed handler. Help is fixed to F1 with no
                // modifier.
                PelvaViaAppCommands myCommand = new PelvaViaAppCommands(Key.F1, ModifierKeys.None, menuItemHelp.Header.ToString());
                menuItemHelp.Command = myCommand.MyCommand;
                CommandBinding CommBind = new CommandBinding();
                CommBind.Command = myCommand.MyCommand;
                CommBind.Executed += new ExecutedRoutedEventHandler(CbHelp_Executed);
                this.CommandBindings.Add(CommBind);
                this.CommandBindings.Add(CommBind);
                //主菜单
                menuItemMenu = new MenuItem();
                menuItemMenu.Header = Application.Current.TryFindResource("str_Mainmenu").ToString();
                menuItemMenu.Name = "Mainmenu";
                // The key comes from APICommons.GetUserQuickKeyByPvno for code "1001". The out
                // string s picks the modifier: null or empty means the key alone, anything else
                // means Ctrl plus the key. s is reused and overwritten by each later lookup.
                PelvaViaAppCommands myCommandMenu = new PelvaViaAppCommands(APICommons.GetUserQuickKeyByPvno("1001", menuItemMenu.Header.ToString(), out s), string.IsNullOrEmpty(s) == true ? ModifierKeys.None : ModifierKeys.Control, menuItemMenu.Header.ToString());
                menuItemMenu.Command = myCommandMenu.MyCommand;
                CommandBinding CommBindMenu = new CommandBinding();
                CommBindMenu.Command = myCommandMenu.MyCommand;
                CommBindMenu.Executed += new ExecutedRoutedEventHandler(CbMenu_Executed);
                this.CommandBindings.Add(CommBindMenu);
                //搜索
                menuItemSearch = new MenuItem();
                menuItemSearch.Header = Application.Current.TryFindResource("str_Tablesearch").ToString();
                menuItemSearch.Name = "Tablesearch";
                // Search is fixed to Ctrl+F rather than read from the user's settings.
                PelvaViaAppCommands myCommandSearch = new PelvaViaAppCommands(Key.F, ModifierKeys.Control, menuItemSearch.Header.ToString());
                menuItemSearch.Command = myCommandSearch.MyCommand;
                CommandBinding CommBindSearch = new CommandBinding();
                CommBindSearch.Command = myCommandSearch.MyCommand;
                CommBindSearch.Executed += new ExecutedRoutedEventHandler(cbSearch_Executed);
                this.CommandBindings.Add(CommBindSearch);
                //预结  
                menuItemStart = new MenuItem();
                menuItemStart.Header = Application.Current.TryFindResource("str_Presettlement").ToString();
                menuItemStart.Name = "Presettlement";
                // The pre-settlement key is looked up with code "3005", using the same rule for
                // the Ctrl modifier.
                PelvaViaAppCommands myCommandStart = new PelvaViaAppCommands(APICommons.GetUserQuickKeyByPvno("3005", menuItemStart.Header.ToString(), out s), string.IsNullOrEmpty(s) == true ? ModifierKeys.None : ModifierKeys.Control, menuItemStart.Header.ToString());
                menuItemStart.Command = myCommandStart.MyCommand;
                CommandBinding CommBindStart = new CommandBinding();
                CommBindStart.Command = myCommandStart.MyCommand;
                CommBindStart.Executed += new ExecutedRoutedEventHandler(CbStart_Executed);
                this.CommandBindings.Add(CommBindStart);
                //结账
                menuItemPoint = new MenuItem();
                menuItemPoint.Header = Application.Current.TryFindResource("str_checkOut").ToString();
                menuItemPoint.Name = "checkOut";
                // The checkout key uses code "3006".
                PelvaViaAppCommands myCommandPoint = new PelvaViaAppCommands(APICommons.GetUserQuickKeyByPvno("3006", menuItemPoint.Header.ToString(), out s), string.IsNullOrEmpty(s) == true ? ModifierKeys.None : ModifierKeys.Control, menuItemPoint.Header.ToString());
                menuItemPoint.Command = myCommandPoint.MyCommand;
                CommandBinding CommBindPoint = new CommandBinding();
                CommBindPoint.Command = myCommandPoint.MyCommand;
                CommBindPoint.Executed += new ExecutedRoutedEventHandler(CbPoint_Executed);
                this.CommandBindings.Add(CommBindPoint);
                //快印
                menuItemKuaiYin = new MenuItem();
                menuItemKuaiYin.Header = Application.Current.TryFindResource("str_Presettlementbill").ToString();
                menuItemKuaiYin.Name = "Presettlementbill";
                // The quick-print key uses code "1009".
                PelvaViaAppCommands myCommandKuaiYin = new PelvaViaAppCommands(APICommons.GetUserQuickKeyByPvno("1009", menuItemKuaiYin.Header.ToString(), out s), string.IsNullOrEmpty(s) == true ? ModifierKeys.None : ModifierKeys.Control, menuItemKuaiYin.Header.ToString());
                menuItemKuaiYin.Command = myCommandKuaiYin.MyCommand;
                CommandBinding CommBindKuaiYin = new CommandBinding();
                CommBindKuaiYin.Command = myCommandKuaiYin.MyCommand;
                CommBindKuaiYin.Executed += new ExecutedRoutedEventHandler(cbKuaiYin_Executed);
                this.CommandBindings.Add(CommBindKuaiYin);
                //值台单
                menuItemZhiTaiDan = new MenuItem();
                menuItemZhiTaiDan.Header = Application.Current.TryFindResource("str_Orderlist").ToString();
                menuItemZhiTaiDan.Name = "Orderlist";
                // The order-list key uses code "3007".
                PelvaViaAppCommands myCommandZhiTaiDan = new PelvaViaAppCommands(APICommons.GetUserQuickKeyByPvno("3007", menuItemZhiTaiDan.Header.ToString(), out s), string.IsNullOrEmpty(s) == true ? ModifierKeys.None : ModifierKeys.Control, menuItemZhiTaiDan.Header.ToString());
                menuItemZhiTaiDan.Command = myCommandZhiTaiDan.MyCommand;
                CommandBinding CommBindZhiTaiDan = new CommandBinding();
                CommBindZhiTaiDan.Command = myCommandZhiTaiDan.MyCommand;
                CommBindZhiTaiDan.Executed += new ExecutedRoutedEventHandler(cbZhiTaiDan_Executed);
                this.CommandBindings.Add(CommBindZhiTaiDan);
                //开台
                menuItemKaiTai = new MenuItem();
                menuItemKaiTai.Header = Application.Current.TryFindResource("str_Opentablefororder").ToString();
                menuItemKaiTai.Name = "Opentablefororder";
                // The open-table key uses code "2006".
                PelvaViaAppCommands myCommandKaiTai = new PelvaViaAppCommands(APICommons.GetUserQuickKeyByPvno("2006", menuItemKaiTai.Header.ToString(), out s), string.IsNullOrEmpty(s) == true ? ModifierKeys.None : ModifierKeys.Control, menuItemKaiTai.Header.ToString());
                menuItemKaiTai.Command = myCommandKaiTai.MyCommand;
                CommandBinding CommBindKaiTai = new CommandBinding();
                CommBindKaiTai.Command = myCommandKaiTai.MyCommand;
                CommBindKaiTai.Executed += new ExecutedRoutedEventHandler(cbKaiTai_Executed);
                this.CommandBindings.Add(CommBindKaiTai);
                //正桌复制
                menuItemZhengZhuoFuZhi = new MenuItem();
                menuItemZhengZhuoFuZhi.Header = Application.Current.TryFindResource("str_Opentablefororder").ToString();
                menuItemZhengZhuoFuZhi.Name = "Opentablefororder";
                // The table-copy key uses code "2005" and is bound to cbZhengZhuoFuZhi_Executed.
                PelvaViaAppCommands myCommandZhengZhuoFuZhi = new PelvaViaAppCommands(APICommons.GetUserQuickKeyByPvno("2005", menuItemZhengZhuoFuZhi.Header.ToString(), out s), string.IsNullOrEmpty(s) == true ? ModifierKeys.None : ModifierKeys.Control, menuItemZhengZhuoFuZhi.Header.ToString());
                menuItemZhengZhuoFuZhi.Command = myCommandZhengZhuoFuZhi.MyCommand;
                CommandBinding CommBindZhengZhuoFuZhi = new CommandBinding();
                CommBindZhengZhuoFuZhi.Command = myCommandZhengZhuoFuZhi.MyCommand;
                CommBindZhengZhuoFuZhi.Executed += new ExecutedRoutedEventHandler(cbZhengZhuoFuZhi_Executed);
                this.CommandBindings.Add(CommBindZhengZhuoFuZhi);
            }
            catch (Exception ex)
            {
                WriteLog("InitQuickKeys出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 值台单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbZhiTaiDan_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The localized header is written to the log before rb_btnCustomer_Click runs with
                // null arguments.
                WriteLog(Application.Current.TryFindResource("str_Orderlist").ToString());
                rb_btnCustomer_Click(null, null);
            }
            catch (Exception ex)
            {
                WriteLog("cbZhiTaiDan_Executed出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 开台
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbKaiTai_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // rb_openTable_Click with null arguments selects the open-table mode. The search
                // box is then focused again in full-keyboard mode.
                rb_openTable_Click(null, null);
                if (Public.isFullKeyboard == true)
                {
                    TableNoToSearch.Focus();
                }
            }
            catch (Exception ex)
            {
                WriteLog("cbKaiTai_Executed出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 正桌复制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbZhengZhuoFuZhi_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                string tables = "";
                // Both copy dialogs are owned by this window's Owner, not by this window, and
                // their background is set to opacity 0.7.
                var copytableclass = new CopyTable() { Owner = this.Owner, ShowInTaskbar = false, Background = { Opacity = 0.7 } };
                copytableclass.Loaded += autoTableStatusStarOrStop_Loaded;
                copytableclass.Unloaded += autoTableStatusStarOrStop_Unloaded;
                // OnSuccessed stores the chosen tables string in the local variable. If the dialog
                // returns true without raising it, CopyTableTarget gets an empty string. If the
                // dialog is cancelled, the second dialog is not opened.
                copytableclass.OnSuccessed += new CopyTable.OnSuccessHandler(tabletableTmp =>
                {
                    tables = tabletableTmp;
                });
                if (copytableclass.ShowDialog() == true)
                {
                    new CopyTableTarget(tables) { Owner = this.Owner, ShowInTaskbar = false, Background = { Opacity = 0.7 } }.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                WriteLog("cbKaiTai_Executed出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 快印
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbKuaiYin_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                WriteLog("快印按下事件");
                // Quick print goes through rb_quickPrint_Click with null arguments and then
                // refocuses the search box in full-keyboard mode.
                rb_quickPrint_Click(null, null);
                if (Public.isFullKeyboard == true)
                {
                    TableNoToSearch.Focus();
                }
            }
            catch (Exception ex)
            {
                WriteLog("cbKuaiYin_Executed出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 预结
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CbStart_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                QuickStart();
            }
            catch (Exception ex)
            {
                WriteLog("CbStart_Executed出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        private void QuickStart()
        {
            try
            {
                WriteLog("*按下事件");
                // Pre-checkout only selects the pre-checkout mode and focuses the search box. The
                // work on a table happens later, through the search.
                rb_preCheckout_Click(null, null);
                if (Public.isFullKeyboard == true)
                {
                    TableNoToSearch.Focus();
                }
            }
            catch (Exception ex)
            {
                WriteLog("QuickStart出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 结账
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CbPoint_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                QuickPoint();
            }
            catch (Exception ex)
            {
                WriteLog("CbPoint_Executed出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        private void QuickPoint()
        {
            try
            {
                WriteLog(".按下事件");
                // Checkout works like pre-checkout but selects the checkout mode instead.
                rb_checkout_Click(null, null);
                if (Public.isFullKeyboard == true)
                {
                    TableNoToSearch.Focus();
                }
            }
            catch (Exception ex)
            {
                WriteLog("QuickPoint出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbSearch_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Without a full keyboard the search shortcut does nothing.
                if (Public.isFullKeyboard == true)
                {
                    TableNoToSearch.Focus();
                }
            }
            catch (Exception ex)
            {
                WriteLog("cbSearch_Executed出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 主菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CbMenu_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                QuickOpenMainMenu();
            }
            catch (Exception ex)
            {
                WriteLog("CbMenu_Executed出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        #region 已点菜品查询
        /// <summary>
        /// 查询已点菜色查询
        /// </summary>
        /// <param name="tableno"></param>
        /// <param name="tablename"></param>
        /// <param name="PreOrPayFlag"></param>
        private bool PreCheckOutOrPayCheckOutToAlreadyOrder(string tableno, string tablename, int PreOrPayFlag, bool isBlock = true)
        {
            try
            {
                // AlreadyOrderlist is reset to an empty list first, so a failed query leaves no
                // dishes from an earlier table.
                AlreadyOrderlist = new List<getMenuByTableMenuListItem>();
                getMenuByTableModel model = new getMenuByTableModel();
                Models.Requests.AlreadyOrderRequestClass already = new Models.Requests.AlreadyOrderRequestClass()
                {
                    tableno = tableno,
                    epno = Public.LoginNo,
                    type = 1,
                    dsid = 0,
                    dstype = 0,
                    expandid = "history",
                    computerIp = Public.LocalIpV4HostIP,
                    couponusedflag = "1",
                };
                // The request asks for type 1 with expandid "history" and couponusedflag "1" for
                // the given table and the logged-in employee. isBlock is passed straight to the
                // service.
                var apimodel = new Service.Dishes.DishesQueryService().GetAlreadyDishes(already, isBlock);
                if (apimodel != null)
                {
                    if (apimodel.code != "0")
                    {
                        // Any non-"0" reply first releases the table by calling BillTableUsing
                        // with useflag 0, then shows the server message in a modal box and fails.
                        // A failed release queues its own toast.
                        BillTableUsing(tableno, "", Public.LoginNo, "", 0);
                        MsgBox msg = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), apimodel.msg, MsgBoxButton.OK) { Owner = this, ShowInTaskbar = false };
                        msg.Loaded += autoTableStatusStarOrStop_Loaded;
                        msg.Unloaded += autoTableStatusStarOrStop_Unloaded;
                        msg.ShowDialog();
                        return false;
                    }
                    // Only the first entry of the reply list is used. If the list is empty, model
                    // is null and the next line throws. The catch then releases the table and
                    // returns false.
                    model = apimodel.list.FirstOrDefault();
                    AlreadyOrderlist = model.list;
                    // PreOrPayFlag 2, 3 and 4 each go to CheckTableCourses, but only flag 3 passes
                    // isBlock on; 2 and 4 use the callee's default. Any other flag just loads
                    // AlreadyOrderlist and returns true.
                    if (PreOrPayFlag == 2)//30005
                    {
                        CheckTableCourses(AlreadyOrderlist, tableno, tablename, PreOrPayFlag, model);
                    }
                    else if (PreOrPayFlag == 3)//30006 结账
                    {
                        CheckTableCourses(AlreadyOrderlist, tableno, tablename, PreOrPayFlag, model, isBlock);
                    }
                    else if (PreOrPayFlag == 4)//30007 值台单
                    {
                        CheckTableCourses(AlreadyOrderlist, tableno, tablename, PreOrPayFlag, model);
                    }
                    return true;
                }
                else
                {
                    // With no reply at all, the table is released and the call fails without a
                    // dialog.
                    BillTableUsing(tableno, "", Public.LoginNo, "", 0);
                    return false;
                }
            }
            catch (Exception ex)
            {
                // On an exception the table is also released, so a failed query never leaves it
                // marked as in use.
                BillTableUsing(tableno, "", Public.LoginNo, "", 0);
                WriteLog("PreCheckOutOrPayCheckOutToAlreadyOrder出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return false;
            }
        }
        #endregion
        /// <summary>
        /// 快捷键打开主菜单
        /// </summary>
        private void QuickOpenMainMenu()
        {
            try
            {
                // The main menu opens through the ImgOrder mouse handler with null arguments.
                ImgOrder_MouseDown(null, null);
            }
            catch (Exception ex)
            {
                WriteLog("QuickOpenMainMenu出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 帮助收藏夹
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CbHelp_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                QuickOpenHelp();
            }
            catch (Exception ex)
            {
                WriteLog("CbHelp_Executed出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 快捷键打开帮助收藏夹
        /// </summary>
        private void QuickOpenHelp()
        {
            try
            {
                // The help shortcut only calls PublicTool.OpenDirection.
                PublicTool.OpenDirection();
            }
            catch (Exception ex)
            {
                WriteLog("QuickOpenHelp出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        #region 搜索
        /// <summary>
        /// 搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TableNoToSearch_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Only Enter starts SearchTable. The event is not marked handled, so other keys
                // reach the box as normal typing.
                if (e.Key == Key.Return)
                {
                    SearchTable();
                }
            }
            catch (Exception ex)
            {
                WriteLog("TableNoToSearch_KeyDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        #endregion
        /// <summary>
        /// If logging itself throws, the error is written to the debug output instead.
        /// </summary>
        private void WriteLog(string content)
        {
            try
            {
                // Entries are logged under the localized "str_Tableinterface" category. Every
                // catch in this file routes through here, and failures inside the catch go only to
                // the debug output, so logging never throws to the caller.
                Api.WriteLog(Application.Current.TryFindResource("str_Tableinterface").ToString(), content);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("WriteLog出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        private void rb_openTable_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            try
            {
                // Both branches focus the search box in full-keyboard mode. The only difference is
                // that an unchecked open-table button gets checked first.
                if (rb_openTable.IsChecked == false)
                {
                    rb_openTable.IsChecked = true;
                    if (Public.isFullKeyboard == true)
                    {
                        TableNoToSearch.Focus();
                    }
                }
                else
                {
                    if (Public.isFullKeyboard == true)
                    {
                        TableNoToSearch.Focus();
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog("rb_openTable_Click出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        private void rb_preCheckout_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            try
            {
                // Pre-checkout is checked unconditionally, even if it is already selected. Any
                // mode change follows from IsChecked becoming true.
                rb_preCheckout.IsChecked = true;
                if (Public.isFullKeyboard == true)
                {
                    TableNoToSearch.Focus();
                }
            }
            catch (Exception ex)
            {
                WriteLog("rb_preCheckout_Click出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        private void rb_checkout_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            try
            {
                // Checkout follows the same pattern as pre-checkout: set IsChecked and focus the
                // search box when a full keyboard is in use.
                rb_checkout.IsChecked = true;
                if (Public.isFullKeyboard == true)
                {
                    TableNoToSearch.Focus();
                }
            }
            catch (Exception ex)
            {
                WriteLog("rb_checkout_Click出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        #endregion
    }
}
