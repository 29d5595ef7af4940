/*
 * Handles the checkout window's events and the helpers they call. Its jobs are loading a table's
 * dishes, shortcut dialogs for remarks and tips, opening the pre-bill preview, searching payment
 * methods by typed text, full-keyboard navigation over the payment grids, focus handling for the
 * receipts box, window activation and close cleanup, and launching the member-card payment dialog.
 * Most handlers read or update shared window state: the SAM_MenuModel bill, the focus flags
 * isPayFocused and isMorePayFocused, the indices focusPayIndex, focusMorePayIndex and
 * paymentCellIndex, and nextToPayGridFlag. PreviewKeyDown first changes these indices and flags,
 * then moves the highlight borders to match, and on Return hands off to PayMethod1_CellClick or
 * the confirm path. Member payment runs in order: checks, SetParams, a modal PayWindow, then a
 * follow-up that recalculates and may auto-confirm.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.Models;
using System.Windows.Input;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Models.Member;
using System.Windows.Controls;
using PelvaVia.Catering.Models.Returns;
using System.Windows.Automation;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.UIs.WpfPos;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    public partial class SettleAccountsMain : Window,IPluginHost
    {
        #region【切台优化方案】

        /// <summary>
        /// 获取桌台信息
        /// </summary>
        /// <param name="tableno">台桌号</param>
        /// <param name="tableInfo">台桌信息</param>
        /// <param name="msg">msg</param>
        /// <param name="code">code</param>
        public void GetTableInfo(string tableno, out List<Dishess> tableInfo, out string msg, out string code)
        {
            // All three out parameters are assigned on every path, including the exception path,
            // so callers can read them unconditionally. tableInfo is non-null only when the
            // service returns code "0" with at least one dish.
            try
            {
                DishesMenuRequestsClass dmrc = new DishesMenuRequestsClass();
                dmrc.tableno = tableno;
                // The request carries the table number and this machine's IPv4 address from
                // Public.LocalIpV4HostIP.
                dmrc.computerip = Public.LocalIpV4HostIP;
                var drm = new PelvaVia.Catering.Service.Dishes.DishesQueryService().GetOrderDishes(dmrc);
                // A null service reply gets the same localized retry message and "44444" code as
                // the exception path, so callers see both cases alike.
                if (drm == null)
                {
                    tableInfo = null;
                    msg = Application.Current.TryFindResource("str_Pleasetryagain").ToString();
                    code = "44444";
                    return;
                }
                msg = drm.msg;
                code = drm.code;
                // Example: code "0" with an empty list still leaves tableInfo null, while msg and
                // code keep the server's values.
                if (code == "0" && drm.list != null && drm.list.Count != 0)
                {
                    // A successful, non-empty result resets the shared static getmenuid.getMenuid
                    // to -1 before the list is handed back.
                    PelvaVia.Catering.Models.Returns.getmenuid.getMenuid = -1;
                    tableInfo = drm.list;
                }
                else
                {
                    tableInfo = null;
                }
            }
            catch (Exception error)
            {
                string exceptionMsg = Application.Current.TryFindResource("str_Pleasetryagain").ToString();
                code = "44444";
                msg = exceptionMsg;
                tableInfo = null;
                // The out values are already set before logging, so the method returns normally
                // after the failure is written to the log.
                WriteLog(Application.Current.TryFindResource("str_Gettheabnormaltableinformation").ToString() + error.Message + error.StackTrace);
            }
        }
        #endregion
        #region 快捷键功能实现
        /// <summary>
        /// 快捷备注
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LblRemark_MouseDown(object sender, RoutedEventArgs e)
        {
            // The null check lets this handler be called directly without event args. When args
            // exist, marking them handled stops the click from routing further.
            if (e != null)
            {
                e.Handled = true;
            }
            // The dialog starts from the current Remarks and is owned by this window. ShowDialog
            // blocks until it closes.
            UserRemarkWindow urw = new UserRemarkWindow(this.Remarks) { Owner = this, ShowInTaskbar = false };
            // The callback stores the new remark in Remarks and mirrors it into the statement
            // panel. An empty remark clears the panel text instead of showing the bare prefix.
            urw.OnSuccessed += delegate(string remark)
            {
                this.Remarks = remark;
                if (!string.IsNullOrEmpty(remark))
                {
                    statement1.txbRemars.Text = Application.Current.TryFindResource("str_RemarksMaohao").ToString() + remark;
                }
                else
                {
                    statement1.txbRemars.Text = "";
                }
                // Whatever remark was entered, the label caption is reset to the localized notes
                // text.
                lblRemark.Content = Application.Current.TryFindResource("str_Notes").ToString();
            };
            urw.ShowDialog();
        }
        /// <summary>
        /// 打赏
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblTip_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // gratuity stays 0 unless the dialog's OnSuccessed callback fires before the dialog
            // closes.
            double gratuity = 0;
            TippingWindow tw = new TippingWindow(SAM_MenuModel.gratuity) { Owner = this, Background = { Opacity = 0.7 }, ShowInTaskbar = false };
            tw.OnSuccessed += delegate(double tip)
            {
                gratuity = tip;
            };
            // ShowDialog returns a nullable bool that is cast directly. Only a true result saves
            // the tip.
            var confirmed = tw.ShowDialog();
            if ((bool)confirmed)
            {
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    // Passing false replaces the bill's gratuity with the entered amount instead
                    // of adding it to SAM_MenuModel.gratuity.
                    setGratuitysaveAndRefreshSAM_MenuModel(false, SAM_MenuModel.billid, gratuity);
                }));
            }
        }
        /// <summary>
        /// 调用设置打赏接口并且刷新SAM_MenuModel
        /// </summary>
        /// <param name="jiaOrDengyuBool"></param>
        /// <param name="billidTmp"></param>
        /// <param name="gratuityTmp"></param>
        private void setGratuitysaveAndRefreshSAM_MenuModel(bool jiaOrDengyuBool, string billidTmp, double gratuityTmp)
        {
            string message;
            string erron_Result;
            // The posted amount is rounded to two decimals, midpoint away from zero. Example: with
            // jiaOrDengyuBool true, an existing gratuity of 10 and a tip of 2.5 post 12.5; with
            // false, only 2.5 is posted.
            Api.gratuitysavePost(billidTmp, Math.Round((jiaOrDengyuBool ? SAM_MenuModel.gratuity + gratuityTmp : gratuityTmp), 2, MidpointRounding.AwayFromZero), out message, out erron_Result);
            // Only error code "0" reloads the bill through RefreshSAM_MenuModel with the current
            // activity. Any other code shows the service message in a topmost box and leaves the
            // bill untouched.
            if (erron_Result == "0")
            {
                RefreshSAM_MenuModel(this.activity);
            }
            else
            {
                new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), message, MsgBoxButton.OK, 0) { Topmost = true, ShowInTaskbar = false }.ShowDialog();
            }
        }
        /// <summary>
        /// 打开预结单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LblPresettlement_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            if (!this.HandleMember())//有会员卡未“校验”的情况
            {
                return;
            }
            // DoOpenPreBill's boolean result is ignored here; its failures are shown or logged
            // inside it.
            DoOpenPreBill();
        }
        /// <summary>
        /// 打开预结
        /// </summary>
        /// <returns></returns>
        private bool DoOpenPreBill()
        {
            // Returns false when the table-message lookup fails, when the preview window reports
            // nflagyouhui as 1, or on an exception. Otherwise it returns true, even if no
            // MainWindow was found to host the preview.
            bool result;
            try
            {
                string message;
                string erron_Result;
                // A failed lookup returns false at once. GetTableMessage itself shows a box for
                // non-"0" replies and only logs exceptions. A non-empty message from a successful
                // lookup is shown before the preview opens.
                GetTableMessage(out message, out erron_Result);
                if (erron_Result == "0")
                {
                    if (!string.IsNullOrEmpty(message))
                    {
                        new MsgBox(Application.Current.TryFindResource("str_Deskmessage").ToString(), message, MsgBoxButton.OK, 0) { Owner = this, ShowInTaskbar = false }.ShowDialog();
                    }
                }
                else
                {
                    return false;
                }
                int nflagyouhui = 0;
                // The preview window's constructor reports through nflagyouhui. A value of 1 makes
                // this method close the new window, swallowing any close error, and give up.
                PreviewBillWindow preWin = new PreviewBillWindow(this.TableNo, this, out nflagyouhui);

                if (nflagyouhui == 1)
                {
                    try
                    {
                        preWin.Close();
                    }
                    catch (Exception) { }
                    return false;
                }

                string errormsg = "";
                // The preview is shown only under a MainWindow, and only if CheckOutUsing(2, ...)
                // succeeds. It is then owned by that MainWindow, and this checkout window closes
                // itself.
                foreach (Window win in Application.Current.Windows)
                {

                    // The type test short-circuits first, so CheckOutUsing is evaluated only for
                    // windows that are a MainWindow.
                    if (win is MainWindow && this.CheckOutUsing(2,out errormsg))
                    {
                        try
                        {
                            preWin.Owner = win;
                            preWin.ShowInTaskbar = false;
                            preWin.Show();
                            // Closing raises this window's Closed event after the preview is
                            // already visible. An error here is logged and does not change the
                            // true result.
                            this.Close();
                        }
                        catch (Exception ex)
                        {
                            this.WriteLog("LblAddDishes_MouseDown_This_打开预结出错：" + ex.Message + ex.StackTrace + ex.InnerException);
                        }
                    }
                }
                result = true;
            }
            catch (Exception err)
            {
                WriteLog("DoOpenPreBill出错:" + err.Source + err.InnerException + err.Message + err.StackTrace);
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Both out values are always assigned. Code "0" yields the first listed message or an
        /// empty string. A non-"0" reply yields its code and msg plus a topmost box; if the reply
        /// is null, both values are null. An exception yields "9999" with an empty message.
        /// </summary>
        private void GetTableMessage(out string tableMessage, out string tableErrCode)
        {
            try
            {
                TableOperationRequestsClass tableOperation = new TableOperationRequestsClass();
                tableOperation.tableno = TableNo;
                ApiModel<getTableOpeationReturnsClass> getTableOpeationReturns = new PelvaVia.Catering.Service.Table.TableService().ShowTableInfo(tableOperation);
                if (getTableOpeationReturns != null && getTableOpeationReturns.code == "0")
                {
                    tableErrCode = getTableOpeationReturns.code;
                    tableMessage = "";
                    if (getTableOpeationReturns.list.Count > 0)
                    {
                        // Only the first entry's message is used; any later entries are ignored.
                        tableMessage = getTableOpeationReturns.list[0].message;
                    }
                }
                else
                {
                    tableErrCode = getTableOpeationReturns?.code;
                    tableMessage = getTableOpeationReturns?.msg;
                    new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), getTableOpeationReturns?.msg, MsgBoxButton.OK, 0) { Topmost = true, ShowInTaskbar = false }.ShowDialog();
                }
            }
            catch (Exception errorLog)
            {
                tableErrCode = "9999";
                tableMessage = "";
                WriteLog("GetTableMessage出错:" + errorLog.Source + errorLog.InnerException + errorLog.Message + errorLog.StackTrace);
            }
        }
        private void TxtPaymethodPinyin_TextChanged(object sender, TextChangedEventArgs e)
        {
             // Searching runs only in full-keyboard mode. Clearing the text empties and hides the
             // suggestion list.
             if (Public.isFullKeyboard)
            {
                if (!string.IsNullOrEmpty(txtPaymethodPinyin.Text.ToString()))
                {
                FindPayment(txtPaymethodPinyin.Text.ToString());

                }
                else
                {
                    LsbPayment.ItemsSource = null;
                    LsbPayment.Visibility = Visibility.Hidden;
                }
            }
        }
        /// <summary>
        /// 支付方式搜索
        /// </summary>
        /// <param name="payname"></param>
        private void FindPayment(string payname)
        {
            try
            {
                // listPay is rebuilt from the API on each call, so the class field holds the
                // latest filtered list rather than an accumulated one.
                listPay = new List<payment>();
                string message; string erron_Result;

                // The message and erron_Result returned with the list are not inspected here; the
                // list is used as returned.
                var payinfo= Api.GetPaymentList(out message, out erron_Result);
                listPay.AddRange(payinfo);
     
                // The list first passes through PaymentHelper.ChecklistPay. Then every entry with
                // pmtype 2 is removed from the candidates.
                listPay = PaymentHelper.ChecklistPay(listPay, true);
                listPay.RemoveAll(p => p.pmtype == 2);
                // Matching is a substring test against the lower-cased pmnamesp or pmno. Example:
                // typing "xj" matches an entry whose pmnamesp is "XJZF".
                List<payment> listfind = listPay.FindAll(o => o.pmnamesp.ToLower().Contains(payname) || o.pmno.ToLower().Contains(payname));
                if (listfind != null && listfind.Count > 0)
                {
                    // Matches are displayed by pmname with pmid as the selected value, and the
                    // first match is preselected.
                    LsbPayment.Visibility = Visibility.Visible;
                    LsbPayment.ItemsSource = listfind;
                    LsbPayment.DisplayMemberPath = "pmname";
                    LsbPayment.SelectedValuePath = "pmid";
                    LsbPayment.SelectedIndex = 0;
                }
                else
                {
                    LsbPayment.ItemsSource = null;
                    LsbPayment.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                this.WriteLog("FindPayment出错" + ex.Message + ex.StackTrace + ex.InnerException);
            }
        }
        #endregion
        #region 页面级事件
        private void SettleAccountsMain_Activated(object sender, EventArgs e)
        {
            // On every activation in full-keyboard mode, hot keys are re-initialised through
            // InitHotKeys. The window is forced back to maximized whenever it is not.
            if (Public.isFullKeyboard)
            {
              this.InitHotKeys();
            }
            if (this.WindowState != WindowState.Maximized)
            {
                this.WindowState = WindowState.Maximized;
            }
        }
        private void TimerForCarryovers_Tick(object sender, EventArgs e)
        {
            // The timer only re-runs CarryoversValid; its boolean result is discarded.
            this.CarryoversValid();
        }
        private void TxtReceipts_PreviewMouseDown(object sender, RoutedEventArgs e)
        {
            // The handler marks the press handled and focuses the box in code. It is attached only
            // while the box lacks focus, so the first click focuses the box and GotFocus selects
            // all, instead of the click placing the caret.
            if(e!=null)
            {
                e.Handled = true;
            }
            System.Windows.Controls.TextBox txtTmp = sender as System.Windows.Controls.TextBox;
            if (txtTmp != null)
            {
                txtTmp.Focus();
                e.Handled = true;
            }
        }
        private void TxtReceipts_LostFocus(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.TextBox txtTmp = sender as System.Windows.Controls.TextBox;
            if (txtTmp != null)
            {
                // Re-attaching on LostFocus arms the click interception for the next time the box
                // is entered. GotFocus removes it again, so clicks inside an already focused box
                // behave normally.
                txtTmp.PreviewMouseDown += TxtReceipts_PreviewMouseDown;
            }
        }
        private void TxtReceipts_GotFocus(object sender, RoutedEventArgs e)
        {
           
            if (sender != null)
            {
                System.Windows.Controls.TextBox txtTmp = sender as System.Windows.Controls.TextBox;
                // Selecting all on focus lets newly typed digits replace the whole amount.
                txtTmp.SelectAll();
                txtTmp.PreviewMouseDown -= TxtReceipts_PreviewMouseDown;
            }
        }
        private void SettleAccountsMain_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Keyboard navigation works on three grids. Arrow keys move whichever index is active;
            // Return activates the highlighted cell or confirms payment; other keys are matched
            // against user quick keys. At the end, each active highlight border is moved to its
            // index's cell.
            try
            {
                if (Public.isFullKeyboard)
                {
                    // While the search suggestion list is visible, keys are left to it and nothing
                    // here runs.
                    if (this.LsbPayment.Visibility == Visibility.Visible)
                    {
                        return;
                    }
                    if (e.Key == Key.Return)
                    {
                        // With the payment picker canvas open, Return acts on the highlighted
                        // cell's Tag. A payment Tag runs PayMethod1_CellClick, the string "0"
                        // pages back, "1" pages forward, and a null Tag does nothing.
                        if (paymentWrapCanvas.Visibility == Visibility.Visible)
                        {
                            ContentControl cct = paymentControlGrid.Children[paymentCellIndex] as ContentControl;
                            if (cct != null)
                            {
                                if (cct.Tag == null)
                                {
                                    return;
                                }
                                if (cct.Tag.GetType() == typeof(payment))
                                {
                                    PayMethod1_CellClick(cct, null);
                                }
                                else if (cct.Tag.GetType() == typeof(string))
                                {
                                    if (cct.Tag.ToString() == "0")
                                    {
                                        // The page is decremented first and then clamped. Example:
                                        // pageIndex 1 becomes 0, is reset to 1, and the method
                                        // returns without rebinding.
                                        paymentControl.pageIndex--;
                                        if (paymentControl.pageIndex < 1)
                                        {
                                            paymentControl.pageIndex = 1;
                                            return;
                                        }
                                        paymentControl.BindPaymentList(paymentControl.pageIndex);
                                        this.PaymentControlInit();
                                    }
                                    else if (cct.Tag.ToString() == "1")
                                    {
                                        paymentControl.pageIndex++;
                                        // Forward paging clamps at maxPage the same way, so this
                                        // picker never wraps from the last page to the first.
                                        if (paymentControl.pageIndex > paymentControl.maxPage)
                                        {
                                            paymentControl.pageIndex = paymentControl.maxPage;
                                            return;
                                        }
                                        paymentControl.BindPaymentList(paymentControl.pageIndex);
                                        this.PaymentControlInit();
                                    }
                                }
                            }

                        }
                        else
                        {
                            if (payAlert.Visibility == Visibility.Visible)
                            {
                                // If payAlert is shown and neither grid has focus, the first
                                // Return hides the pay highlight and moves focus to the pinyin
                                // search box. Setting nextToPayGridFlag to 2 makes the next Return
                                // skip this step.
                                if (nextToPayGridFlag < 2 && !isPayFocused && !isMorePayFocused)
                                {
                                    nextToPayGridFlag = 2;
                                    isPayFocused = false;
                                    isMorePayFocused = false;
                                    focusedPayBorder.Visibility = Visibility.Hidden;
                                    txtPaymethodPinyin.Focus();
                                    return;
                                }
                                else
                                {
                                    // When either focus flag is false, the flag returns to 0, so
                                    // the search-box step can happen again on a later Return.
                                    if (!isPayFocused || !isMorePayFocused)
                                    {
                                        nextToPayGridFlag = 0;
                                    }
                                }
                            }
                            double doReceipts;     //实收金额
                            // An unparsable receipts text leaves doReceipts at 0, which then
                            // satisfies the comparison below for any non-negative dFuKuanJE.
                            double.TryParse(txtReceipts.Text,out doReceipts);
                            // Return confirms checkout only when the rounded dFuKuanJE is at least
                            // the amount received and payMethodWrap has more than four children.
                            // Otherwise it works the payment-method grids. Example: dFuKuanJE
                            // 100.004 rounds to 100.00, so a receipts text of 100 qualifies.
                            if (Math.Round(dFuKuanJE, 2, MidpointRounding.AwayFromZero) >= doReceipts && payMethodWrap.Children.Count > 4)
                            {
                                BtnOkPayMethodCellClick();
                                e.Handled = true;
                            }
                            else
                            {
                                if (!isPayFocused)
                                {
                                    // With the pay grid unfocused, Return sets up the dinner
                                    // payment highlight through DinnerPaymentControlBorderInit,
                                    // but only while the more-pay canvas is collapsed.
                                    if (morePayWrapCanvas.Visibility == Visibility.Collapsed)
                                    {
                                        DinnerPaymentControlBorderInit();
                                    }
                                }
                                else
                                {
                                    ContentControl cct = paymethodRootGrid.Children[focusPayIndex] as ContentControl;
                                    if (cct != null)
                                    {
                                        // A Tag of "1" advances the page and wraps from maxPage
                                        // back to 1, unlike the picker above, which clamps. After
                                        // rebinding, the highlight border is added to the grid
                                        // again.
                                        if (cct.Tag.ToString() == "1")
                                        {
                                            payMethod1.pageIndex++;

                                            if (payMethod1.pageIndex > payMethod1.maxPage)
                                            {
                                                payMethod1.pageIndex = 1;
                                            }
                                            payMethod1.BindPaymentType(payMethod1.pageIndex);
                                            paymethodRootGrid.Children.Add(focusedPayBorder);
                                        }
                                        else
                                        {
                                            // isPayFocused is cleared before the cell is
                                            // activated. A payment Tag goes to
                                            // PayMethod1_CellClick and any other Tag to
                                            // PayMethod1_PaymentTypeClick.
                                            isPayFocused = false;
                                            if (cct.Tag.GetType() == typeof(payment))
                                            {
                                                PayMethod1_CellClick(cct, null);
                                            }
                                            else
                                            {
                                                PayMethod1_PaymentTypeClick(cct, null);
                                            }
                                            focusedPayBorder.Visibility = Visibility.Hidden;
                                        }
                                    }

                                }
                                if (isMorePayFocused)
                                {
                                    // In the more-pay panel, Return activates the content of the
                                    // bordered cell, hides the panel and resets its index to 0.
                                    isMorePayFocused = false;
                                    Border bt = morePaymethodGrid.Children[focusMorePayIndex] as Border;
                                    ContentControl cct = bt.Child as ContentControl;
                                    PayMethod1_CellClick(cct, null);
                                    morePayWrapCanvas.Visibility = Visibility.Hidden;
                                    focusMorePayIndex = 0;
                                }
                            }
                        }
                    }
                    else if (e.Key == Key.Right)
                    {
                        // Right and Left wrap around. focusPayIndex cycles over payListCount
                        // entries, focusMorePayIndex over morePayListCount, and paymentCellIndex
                        // over 0 to 14. Example: with payListCount 8, Right at index 7 goes to 0.
                        if (isPayFocused)
                        {
                            if (focusPayIndex < payListCount - 1)
                            {
                                focusPayIndex++;
                            }
                            else
                            {
                                focusPayIndex = 0;
                            }
                        }
                        if (isMorePayFocused)
                        {
                            if (focusMorePayIndex < morePayListCount - 1)
                            {
                                focusMorePayIndex++;
                            }
                            else
                            {
                                focusMorePayIndex = 0;
                            }
                        }
                        if (paymentWrapCanvas.Visibility == Visibility.Visible)
                        {
                            if (paymentCellIndex < 14)
                            {
                                paymentCellIndex++;
                            }
                            else
                            {
                                paymentCellIndex = 0;
                            }
                        }
                    }
                    else if (e.Key == Key.Left)
                    {
                        if (isPayFocused)
                        {
                            if (focusPayIndex > 0)
                            {
                                focusPayIndex--;
                            }
                            else
                            {
                                focusPayIndex = payListCount - 1;
                            }
                        }
                        if (isMorePayFocused)
                        {
                            if (focusMorePayIndex > 0)
                            {
                                focusMorePayIndex--;
                            }
                            else
                            {
                                focusMorePayIndex = morePayListCount - 1;
                            }
                        }
                        if (paymentWrapCanvas.Visibility == Visibility.Visible)
                        {
                            if (paymentCellIndex > 0)
                            {
                                paymentCellIndex--;
                            }
                            else
                            {
                                // Left at picker cell 0 wraps to cell 14, the last of the fifteen
                                // positions used here.
                                paymentCellIndex = 14;
                            }
                        }
                    }
                    else if (e.Key == Key.Up)
                    {
                        // Up and Down move a whole row and stop at the edge instead of wrapping.
                        // The pay grid steps by 4, the more-pay grid by 3, and the picker by 5.
                        // Example: focusPayIndex 2 ignores Up, while 6 moves to 2.
                        if (isPayFocused)
                        {
                            if (focusPayIndex > 3)
                            {
                                focusPayIndex -= 4;
                            }
                        }
                        if (isMorePayFocused)
                        {
                            if (focusMorePayIndex > 2)
                            {
                                focusMorePayIndex -= 3;
                            }
                        }
                        if (paymentWrapCanvas.Visibility == Visibility.Visible)
                        {
                            if (paymentCellIndex > 4)
                            {
                                paymentCellIndex -= 5;
                            }
                        }
                    }
                    else if (e.Key == Key.Down)
                    {
                        if (isPayFocused)
                        {
                            // Down in the pay grid moves only from indices 0 to 3, adding 4 to the
                            // index.
                            if (focusPayIndex < 4)
                            {
                                focusPayIndex += 4;
                            }
                        }
                        if (isMorePayFocused)
                        {
                            // The more-pay grid moves down only when a cell exists three places
                            // ahead. Example: with morePayListCount 7, index 3 moves to 6 and
                            // index 4 stays.
                            if (focusMorePayIndex < morePayListCount - 3)
                            {
                                focusMorePayIndex += 3;
                            }
                        }
                        if (paymentWrapCanvas.Visibility == Visibility.Visible)
                        {
                            // The picker moves down only from its first two rows. Example: index 9
                            // goes to 14, while index 10 stays.
                            if (paymentCellIndex < 10)
                            {
                                paymentCellIndex += 5;
                            }
                        }
                    }
                    else
                    {
                        // Other keys are looked up in APICommons.UserQuickkeys among entries whose
                        // pvno exceeds 1000. A Ctrl chord matches only entries whose keymodifiers
                        // is "ctrl", a plain key only entries with no modifier, and the first
                        // match wins.
                        GetUserQuickKeysReturn uqkr = null;
                        if ((e.KeyboardDevice.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                        {
                            // Pressing Ctrl by itself returns early so it is not treated as a
                            // shortcut.
                            if (e.Key.ToString() == "LeftCtrl" || e.Key.ToString() == "RightCtrl")
                            {
                                return;
                            }
                            //先匹配CTrl+
                            uqkr = APICommons.UserQuickkeys.Where(o => long.Parse(o.pvno) > 1000 && o.keymodifiers != null && o.keymodifiers.ToLower() == "ctrl" && APICommons.GetKeys(o.quickkeys) == e.Key).FirstOrDefault();
                        }
                        else
                        {
                            //匹配全部
                            uqkr = APICommons.UserQuickkeys.Where(o => long.Parse(o.pvno) > 1000 && (o.keymodifiers == null || o.keymodifiers.ToLower() == "") && APICommons.GetKeys(o.quickkeys) == e.Key).FirstOrDefault();
                        }

                        // Only a match with pvno above 5000 is executed here, and only then is the
                        // key marked handled. Matches from 1001 to 5000 do nothing in this
                        // handler.
                        if (uqkr != null)
                        {
                            if (long.Parse(uqkr.pvno) > 5000)
                            {
                                e.Handled = true;
                                QuickKeyFunction(uqkr.pvno);
                            }
                        }
                    }
                    // After any key, each focused grid's highlight border moves to the Grid row
                    // and column of the cell at the current index, so the index changes above
                    // become visible.
                    if (isPayFocused)
                    {
                        ContentControl cct = paymethodRootGrid.Children[focusPayIndex] as ContentControl;
                        if (cct != null)
                        {
                            int r = Grid.GetRow(cct);
                            int c = Grid.GetColumn(cct);
                            Grid.SetRow(focusedPayBorder, r);
                            Grid.SetColumn(focusedPayBorder, c);
                        }
                    }
                    if (isMorePayFocused)
                    {

                        // The more-pay grid holds Border children, so the cell position is read
                        // from the Border itself.
                        Border bt = morePaymethodGrid.Children[focusMorePayIndex] as Border;
                        int r = Grid.GetRow(bt);
                        int c = Grid.GetColumn(bt);
                        Grid.SetRow(focusedMorePayBorder, r);
                        Grid.SetColumn(focusedMorePayBorder, c);
                    }
                    if (paymentWrapCanvas.Visibility == Visibility.Visible)
                    {
                        ContentControl cct = paymentControlGrid.Children[paymentCellIndex] as ContentControl;
                        if (cct != null)
                        {
                            int r = Grid.GetRow(cct);
                            int c = Grid.GetColumn(cct);
                            Grid.SetColumn(this.paymentControlBorder, c);
                            Grid.SetRow(this.paymentControlBorder, r);
                        }
                    }
                }
            }
            catch (Exception error)
            {

                // Any exception during navigation is logged with source, inner exception, message
                // and stack trace, and the key is otherwise left unhandled.
                WriteLog("SettleAccountsMain_PreviewKeyDown出错:" + error.Source + error.InnerException + error.Message + error.StackTrace);
            }
        }
        private void BtnOkPayMethodCellClick(string btnOKTmp = "btnOK")
        {
                // Confirmation first clears isJieZhangClick. It then sends PayMethod1_CellClick a
                // new Button whose only set property is its Name, which defaults to "btnOK".
                this.isJieZhangClick = false;
                Button btn = new Button();
                btn.Name = btnOKTmp;
                PayMethod1_CellClick(btn, null);
        }
        private void SattxtReceiptsText()
        {
            // Fills the receipts box with totalconsume, plus deposit_amount when the syj box is
            // visible and checked, rounded to two places. Example: totalconsume 88.5 with a
            // deposit of 20 gives "108.50".
            txtReceipts.Text = Math.Round(SAM_MenuModel.totalconsume + (syj.Visibility == Visibility.Visible && syj.IsChecked.Value == true ? deposit_amount : 0), 2, MidpointRounding.AwayFromZero).ToString("0.00");
        }
        private void txtReceipts_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Fewer than five children in payMethodWrap shows payAlert. Every edit then
                // recalculates through Change(true).
                if (payMethodWrap.Children.Count < 5)
                {
                    payAlert.Visibility = Visibility.Visible;
                }
                this.Change(true);
            }
            catch (Exception errorLog)
            {
                WriteLog("txtReceipts_TextChanged出错" + errorLog.Message + errorLog.StackTrace + errorLog.InnerException);
            }
        }
        private void SettleAccountsMain_Closed(object sender, EventArgs e)
        {
            // Cleanup sets the static autoTableStatusStarOrStop flag to true and stops the
            // carry-over timer if it is running. It then clears the auxiliary screen's bill
            // details and drops references to the parent window, activity, authorization objects
            // and pay list. Cleanup failures are only logged.
            PelvaVia.Catering.Models.Returns.getfromWindowFlagClass.autoTableStatusStarOrStop = true;
            if (this.timerForCarryovers != null && this.timerForCarryovers.IsEnabled)
            {
                this.timerForCarryovers.Stop(); 
            }
            try
            {
                AuxiliaryScreenClass.clearFuPingBillDetail();
                this.ParentWindow = null;
                this.activity = null;
                this.AuthorizationRequestsCls = null;
                this.AuthorizationReturnsCls = null;
                this.paylist = null;
            }
            catch (Exception error)
            {
                this.WriteLog("关闭结账发生出错" + error.Message);
            }
        }
        /// <summary>
        /// The handler is empty, so closing is never cancelled here.
        /// </summary>
        public void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }
        #endregion
        #region 会员支付按钮
        /// <summary>
        /// 会员支付按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MemberButton_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Member payment is refused with a toast when the receipts text is blank, or when a
            // checkout payment of type PublicClass.MIANDAN_TYPE_ID already exists.
            if (this.txtReceipts.Text.Trim() == "")
            {
                PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(this.mainGrid, Application.Current.TryFindResource("str_Thepaidamountcannotbeempty").ToString()).show();
                return;
            }
            if ((from o in GetCheckOutPaymentList(false) where o.pmtype == PublicClass.MIANDAN_TYPE_ID select o).Count() > 0)
            {
                PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(this.mainGrid, Application.Current.TryFindResource("str_NootherpaymentmethodisallowedafterExemption").ToString()).show();
                return;
            }
            else
            {
                // Passing that check clears IsAutoShowMemberPayWindow before the remaining checks
                // run.
                IsAutoShowMemberPayWindow = false;
            }
            if (!CarryoversValid())
            {
                return;
            }
            // A received amount of 0 is blocked unless NOT_VALID_SSJE0 is set.
            if (dShiShouJE == 0 && !NOT_VALID_SSJE0)
            {
                PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(this.mainGrid,Application.Current.TryFindResource("str_AmountReceived0").ToString()).show();
                return;
            }
            MemberCardPaySourceParms memberParams = this.SetParams();
            // A null sender adds PrechargeCard_No to the parameters; a real click leaves it unset.
            if (sender == null)
            {
                memberParams.PrechargeCardNo = this.PrechargeCard_No;
            }
            // A clone of the current activity is kept in oldActivityInfo before the dialog can
            // report discount changes through OnDiscountChanged.
            this.oldActivityInfo = this.activity.Clone() as ActivityInfo;
            // Both the deposit amount and IsCollectDeposit depend on syj being visible and
            // checked. IsCollectDeposit is 1 only when IsCollectDeposited() also returns false.
            // Money is taken from dShangQianJE.
            PayWindowSource data = new PayWindowSource
            {
                isStoreCard = isStoreCard,

                // 设置储值卡抵用金额
                #region 赠送金额
                depositMoney = (syj.Visibility == Visibility.Visible && syj.IsChecked.Value == true ? deposit_amount : 0),

                benefitLists = SAM_MenuModel.benefitList,
                IsCollectDeposit = (syj.Visibility == Visibility.Visible && syj.IsChecked.Value == true && !IsCollectDeposited()? 1:0),
                #endregion

                IsWeiXinGain = IsWeiXinGain,
                Params = memberParams,
                Money = dShangQianJE,
                PmType = PaymentType.释放现金,
                CanEditMoney = true,
                MemberCouponsPrice = membercouponsprice,
                PayTypeInfo = 1,
                membercouponspriceYouhuiMoney = membercouponspriceYouhuiMoney
            };
 
            // The three subscribed handlers receive results while the dialog is open. ShowDialog
            // blocks until it closes, then ClosePayWindowVoid runs on the closed dialog.
            PayWindow dlg = new PayWindow(data);
            dlg.PayWindowSuccessful += this.CRM_PayWindowSuccessful;
            dlg.PayWindowSuccessfulForWshCoupon += this.WeiShengHuoCoupon_PayWindowSuccessful;
            dlg.OnDiscountChanged += this.CRM_OnDiscountChanged;
            dlg.ShowInTaskbar = false;
            dlg.Owner = this;
            // IsCanBack stays false while the dialog is up and is restored to true only when the
            // payment is cancelled.
            IsCanBack = false;
            dlg.ShowDialog();
            this.ClosePayWindowVoid(dlg);
            // Dispatcher.Invoke called from the window's own thread runs this follow-up
            // synchronously.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                if (!PaySuccessfulResultIsCancel)//成功
                {
                    WriteLog("MemberButton_Click_btnOK");
                    this.Change(true);
                    int btnOkTime = 0;
                    // The auto-confirm value is the automaticpayment of the payment whose pmid is
                    // PublicClass.Pmid1001, or 0 if there is none. When isDanDuHeXiaoQuan is 1,
                    // isDanDuHeXiaoQuanZiDongJianZhang is used instead.
                    var currentPayment = BasicsStaticInformationClass.PaymentListsForSettleAccounts.Where(s => s.pmid == PublicClass.Pmid1001).FirstOrDefault();
                    if (currentPayment != null)
                    {
                        btnOkTime = currentPayment.automaticpayment;
                    }
                    this.CheckdShangQianJEBtnOkPayMethodClick(isDanDuHeXiaoQuan == 1 ? isDanDuHeXiaoQuanZiDongJianZhang : btnOkTime,
                        Application.Current.TryFindResource("str_Thememberpaidsuccessfullyandtheoutstandingamountis0Autoclicktoconfirmthecheckoutbutton").ToString(),
                        Application.Current.TryFindResource("str_Paymentcannotbedirectlysettledbythememberandtheoutstandingamountis").ToString());
                }
                else
                {
                    IsCanBack = true;
                }
            }));
        }

        /// <summary>
        /// 会员支付及会员卡种银联支付参数
        /// </summary>
        /// <returns></returns>
        private MemberCardPaySourceParms SetParams()
        {
            // Collects the bill, table, coupon, card and pay-method state into one parameter
            // object, which MemberButton_Click passes to PayWindow.
            MemberCardPaySourceParms mcpsp = new MemberCardPaySourceParms();
            mcpsp.isEditMember = isEditMemberInfo;
            mcpsp.CpqListOld = this.UsedCqpList;
            try
            {
                // An exception while reading FirstCardCouponExp is swallowed, leaving the property
                // at its default.
                mcpsp.FirstCardCouponExp = this.FirstCardCouponExp;
            }
            catch (Exception) { }
            mcpsp.PaymethodWrapChildren = this.payMethodWrap.Children;
            mcpsp.TableNo = TableNo;
            mcpsp.TableName = TableName;
            mcpsp.BillInfo = SAM_MenuModel;
            // BizID is extended with the time of day as HHmmssffff and a random number from 1000
            // to 9998. Example: "B" at 12:30:45.1234 with 4321 gives "B12304512344321".
            mcpsp.BizID = string.Format("{0}{1}{2}", BizID, System.DateTime.Now.ToString("HHmmssffff"), new System.Random().Next(1000, 9999));
            // IsFromPreBill becomes true when the parent is a PreviewBillWindow. It also becomes
            // true when a pre-bill card number exists, printlines is above 0 and member info is
            // not being edited.
            if (this.ParentWindow is PreviewBillWindow)
            {
                mcpsp.IsFromPreBill = true;
            }
            if ((!string.IsNullOrEmpty(this.PreBillCardNumber)) && SAM_MenuModel.printlines > 0 && !isEditMemberInfo)
            {
                mcpsp.IsFromPreBill = true;
            }
            mcpsp.PreBillCardNumber = this.PreBillCardNumber;
            mcpsp.PreBillDis = this.OldActivity;
            // The first-card fields are filled only when the bill already carries a member number.
            if (!string.IsNullOrEmpty(SAM_MenuModel.memberno))
            {
                mcpsp.FirstCardNo = SAM_MenuModel.memberno;
                mcpsp.FirstCardMemberpricetype = SAM_MenuModel.memberpricetype;
                mcpsp.FirstCardUserBalance = SAM_MenuModel.reservebalance;
            }
            // A statement discount with discountid 0 replaces PreBillDis with an ActivityInfo
            // having activityId -1 and activityType 0, keeping the discount's mutualpmid.
            if (this.statement1.modelForDiscount != null && this.statement1.modelForDiscount.discountid == 0)
            {
                mcpsp.PreBillDis = new ActivityInfo
                {
                    activityId = -1,
                    activityType = 0,
                    mutualpmid = this.statement1.modelForDiscount.mutualpmid
                };
            }
            double dReceivable;     //应收金额
            double.TryParse(lbReceivable.Content.ToString(), out dReceivable);
            double doReceipts;     //实收金额
            // The receipts text falls back to 0 when it is not a number, and that value becomes
            // SSMoney.
            double.TryParse(txtReceipts.Text.Trim(), out doReceipts);
            // InvoiceFlag is 1 only when the invoice box is both visible and checked; otherwise it
            // is 0.
            if (chk_invoice.Visibility == Visibility.Visible && chk_invoice.IsChecked == true)
            {
                mcpsp.InvoiceFlag = 1;
            }
            else
            {
                mcpsp.InvoiceFlag = 0;
            }
            mcpsp.ListMemCard = this.listMemCard;
            mcpsp.hasMember = HasMemberCardPayMethod();
            mcpsp.SSMoney = doReceipts;
            mcpsp.ChangeAmount = SAM_MenuModel.handlechangeamount;
            // OpenTableCno falls back to OPEN_TABLE_CNO when the bill has no member number.
            mcpsp.OpenTableCno = string.IsNullOrEmpty(SAM_MenuModel.memberno) ? OPEN_TABLE_CNO : SAM_MenuModel.memberno;
            // UsedCouponPrice is computed only when membercouponsprice or memberintegralprice
            // differs from -1; otherwise it keeps its default.
            if (membercouponsprice != -1 || memberintegralprice != -1)//当有使用到券的时候
            {
                mcpsp.UsedCouponPrice = getUsedCouponPrice();
            }
            return mcpsp;
        }
        #endregion
    }
}
