/*
 * Drives the table panels of the POS main window: the locked-table prompt, the clean-table
 * confirmation, the per-table operation menu (add dishes, clean, view all dishes), the WeiX order
 * edit dialog and customer order printing. Most handlers mark the routed event handled and call a
 * service with the login number and a table number. A result code of "0" means success; any other
 * code shows the returned msg in a MsgBox or a toast. The table picked in the operation menu
 * travels in GrdOpreat.Tag as a DeskClass, while the lock prompt uses the WeiXdeskCls or deskCls
 * fields.
 */
using System;
using System.Windows;
using System.Windows.Media;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Service.Dishes;
using PelvaVia.Catering.Service.Operate;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.UIs.WpfPos.dishes;
using PelvaVia.Catering.UIs.WpfPos.TakeOutOnlineRetailers;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.UIs.PublicForms;

namespace PelvaVia.Catering.UIs.WpfPos
{
    /// <summary>  
    /// MainWindow.xaml 的交互逻辑  
    /// </summary>  
    public partial class MainWindow
    {
        /// <summary>
        /// Button on the lock prompt. After the confirmation dialog returns true, a non-null
        /// WeiXdeskCls goes through the server unlock. Otherwise deskCls is marked in use by
        /// BillTableUsing (type 5) and then opened. Either way the ForceRemoveTable privilege, or a
        /// successful Authorize prompt for it, is required first.
        /// </summary>
        private void GoTable_MouseDown(object sender, RoutedEventArgs e)
        {
            // e is null when the handler is invoked directly from code, so Handled can only be set
            // for real events.
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // The lock prompt is collapsed before the confirmation dialog opens, and again on
                // each path that leaves this handler.
                gdIsLockClse_MouseDown(null, null);
                // The arguments 3 and 1 go unchanged to TakeOutFoodBackMsgWindow; the branch runs
                // only when that dialog returns true.
                if (TakeOutFoodBackMsgWindowOpen(3, 1))
                {
                    if (WeiXdeskCls != null)
                    {
                        // A user who holds the privilege skips the Authorize prompt; in both cases
                        // GoTableTableUnlock opens the order screen only if the server accepts the
                        // unlock.
                        if (APICommons.ValidatePrivilege("ForceRemoveTable"))
                        {
                            GoTableTableUnlock();
                        }
                        else if (Authorize(1, WeiXdeskCls.strTableNo, "", "ForceRemoveTable", 1))
                        {
                            GoTableTableUnlock();
                        }
                    }
                    else
                    {
                        if (APICommons.ValidatePrivilege("ForceRemoveTable"))
                        {
                            // The order screen opens in mode 0 only when BillTableUsing returns
                            // true for this table and login.
                            if (BillTableUsing(deskCls.strTableNo, "", Public.LoginNo, "", 5))
                            {
                                gdIsLockClse_MouseDown(null, null);
                                OpenDishiesOrder(deskCls, 0);
                            }
                        }
                        else
                        {
                            gdIsLockClse_MouseDown(null, null);
                            // The && short-circuits, so BillTableUsing runs only after Authorize
                            // succeeds; a refused authorization leaves the table untouched.
                            if (Authorize(1, deskCls.strTableNo, "", "ForceRemoveTable", 1) && BillTableUsing(deskCls.strTableNo, "", Public.LoginNo, "", 5))
                            {
                                OpenDishiesOrder(deskCls, 0);
                            }
                        }
                        // This line is logged on every pass through the deskCls branch, whether or
                        // not the order screen opened.
                        WriteLog("GoTable_MouseDown:WeiXdeskCls为null");
                    }
                }
                else
                {
                    gdIsLockClse_MouseDown(null, null);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged with source, inner exception, message and stack trace,
                // then swallowed, so the click handler never throws.
                WriteLog(string.Concat("GoTable_MouseDown出错:", ex.Source, ex.InnerException, ex.Message, ex.StackTrace));
            }
        }

        /// <summary>
        /// Shows a topmost modal TakeOutFoodBackMsgWindow with no owner, hooking the
        /// autoTableStatusStarOrStop handlers to its Loaded and Unloaded events, and returns the
        /// dialog result's Value.
        /// </summary>
        private bool TakeOutFoodBackMsgWindowOpen(int backType, int backTypeValue)
        {
            TakeOutFoodBackMsgWindow backMsgWindow = new TakeOutFoodBackMsgWindow(backType, backTypeValue) { Topmost = true };
            backMsgWindow.Loaded += autoTableStatusStarOrStop_Loaded;
            backMsgWindow.Unloaded += autoTableStatusStarOrStop_Unloaded;
            backMsgWindow.ShowInTaskbar = false;
            backMsgWindow.Background.Opacity = 0.7;
            return backMsgWindow.ShowDialog().Value;
        }

        /// <summary>
        /// Sends the unlock request for WeiXdeskCls under the current login. code and msg start as
        /// empty strings, so a null result counts as failure and shows an empty message box. On "0"
        /// the prompt is hidden and WeiXdeskCls opens in mode 0.
        /// </summary>
        private void GoTableTableUnlock()
        {
            setweixorderprintClass request = new setweixorderprintClass();
            request.tableno = WeiXdeskCls.strTableNo;
            request.epno = Public.LoginNo;
            string msg = "";
            string code = "";
            ApiModel result = weiXinService.GetTableUnlock(request, true);
            if (result != null)
            {
                msg = result.msg;
                code = result.code;
            }
            if (code == "0")
            {
                gdIsLockClse_MouseDown(null, null);
                OpenDishiesOrder(WeiXdeskCls, 0);
                return;
            }
            msgBoxShowDialog(msg);
        }

        /// <summary>
        /// Puts lblmsgs back to the default resource text and hides the lock panel and the zhezhao
        /// mask. Exceptions are swallowed; if the resource is missing, ToString on the null result
        /// throws before the two Visibility lines, so the panel stays visible.
        /// </summary>
        private void gdIsLockClse_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                lblmsgs.Text = Application.Current.TryFindResource("str_Customerischeckingout").ToString();
                IsLockTableWindows.Visibility = Visibility.Collapsed;
                zhezhao.Visibility = Visibility.Collapsed;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shows the lock panel with msgStr. Code "1907" labels the button with the unlock text;
        /// any other code labels it with the forced-entry text. Both cases set the same two hint
        /// labels and the same button color.
        /// </summary>
        private void gdIsLockVisibleMouseDown(string msgStr, string codeStr)
        {
            lblmsgs.Text = msgStr;
            IsLockTableWindows.Visibility = Visibility.Visible;
            zhezhao.Visibility = Visibility.Visible;
            if (codeStr == "1907")
            {
                lbl1.Text = Application.Current.TryFindResource("str_Ifthereisanabnormalsituationitcanbeforcedenter").ToString();
                lbl2.Text = Application.Current.TryFindResource("str_Thetablewillbeunlockedafterforcedunlockingpleaseoperatecautiously").ToString();
                GoTable.Content = Application.Current.TryFindResource("str_Unlock").ToString();
                // ColorConverter.ConvertFromString returns object, so the cast to Color is needed
                // before building the brush.
                Color unlockColor = (Color)ColorConverter.ConvertFromString("#1fae92");
                GoTable.Foreground = new SolidColorBrush(unlockColor);
                return;
            }
            lbl1.Text = Application.Current.TryFindResource("str_Ifthereisanabnormalsituationitcanbeforcedenter").ToString();
            lbl2.Text = Application.Current.TryFindResource("str_Thetablewillbeunlockedafterforcedunlockingpleaseoperatecautiously").ToString();
            GoTable.Content = Application.Current.TryFindResource("str_Forcedentry").ToString();
            Color enterColor = (Color)ColorConverter.ConvertFromString("#1fae92");
            GoTable.Foreground = new SolidColorBrush(enterColor);
        }

        /// <summary>
        /// Close handler for the clean-table confirmation window; it shares UnmadesClseMouseDown
        /// with the cancel and confirm buttons.
        /// </summary>
        private void gdUnmadesClse_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            UnmadesClseMouseDown();
        }

        /// <summary>
        /// Hides the confirmation window and the shared mask; exceptions are swallowed so closing
        /// never fails.
        /// </summary>
        private void UnmadesClseMouseDown()
        {
            try
            {
                OpenUnmadesWindow.Visibility = Visibility.Collapsed;
                zhezhao.Visibility = Visibility.Collapsed;
            }
            catch (Exception)
            {
            }
        }

        private void UnmadesQuxiao_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            UnmadesClseMouseDown();
        }

        /// <summary>
        /// Confirm button: the window is closed before the request, so it is already gone when a
        /// failure message box appears. The table comes from GrdOpreat.Tag. Only on code "0" are
        /// rb_openTable_Click and the status refresh run.
        /// </summary>
        private void UnmadesQueding_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            UnmadesClseMouseDown();
            cleanTableClass request = new cleanTableClass();
            request.epno = Public.LoginNo;
            request.tableno = (GrdOpreat.Tag as DeskClass).strTableNo;
            string msg = "";
            string code = "";
            ApiModel result = tableService.GetCleanTable(request, true);
            if (result != null)
            {
                msg = result.msg;
                code = result.code;
            }
            if (code != "0")
            {
                msgBoxShowDialog(msg);
                return;
            }
            rb_openTable_Click(null, null);
            autoTableStatusTimerElapsedvoid();
        }

        /// <summary>
        /// Clean action from the operation menu. On success the menu closes and table statuses
        /// refresh; on failure a toast appears over GrdOpreat and the menu stays open.
        /// </summary>
        private void ImgCleanTable_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            cleanTableClass request = new cleanTableClass();
            request.epno = Public.LoginNo;
            request.tableno = (GrdOpreat.Tag as DeskClass).strTableNo;
            string msg = "";
            string code = "";
            ApiModel result = tableService.GetCleanTable(request, true);
            if (result != null)
            {
                msg = result.msg;
                code = result.code;
            }
            if (code == "0")
            {
                ImgClose_MouseDown(null, null);
                autoTableStatusTimerElapsedvoid();
                return;
            }
            Toast.makeText(GrdOpreat, msg).show();
        }

        /// <summary>
        /// Cleans a table by explicit number. Unlike the two handlers above,
        /// autoTableStatusTimerElapsedvoid runs whether the request succeeded or not.
        /// </summary>
        private void CleanTable(string tableNo)
        {
            cleanTableClass request = new cleanTableClass();
            request.epno = Public.LoginNo;
            request.tableno = tableNo;
            string msg = "";
            string code = "";
            ApiModel result = tableService.GetCleanTable(request, true);
            if (result != null)
            {
                msg = result.msg;
                code = result.code;
            }
            if (code != "0")
            {
                Toast.makeText(GrdOpreat, msg).show();
            }
            autoTableStatusTimerElapsedvoid();
        }

        /// <summary>
        /// What add-dishes does depends on Public.choosedishesflag. With 0 the table is opened and
        /// the current login becomes the waiter; with 1 or 2 a mealmark order request carrying the
        /// deposit settings is sent instead. Any other value does nothing.
        /// </summary>
        private void ImgAddDishes_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            int chooseDishesFlag = Public.choosedishesflag;
            if (chooseDishesFlag == 0)
            {
                string tableNo = (GrdOpreat.Tag as DeskClass).strTableNo;
                string newTableNo = "";
                // OpenTable is called with the login as both operator and waiter; its out
                // parameter gives the table number that is then used for ordering.
                if (OpenTable(Public.LoginNo, tableNo, 0, 1, Public.LoginNo, "", "", "", out newTableNo, true))
                {
                    WaiterNos.openFlag = 1;
                    WaiterNos.WaiterNo = Public.LoginNo;
                    WaiterNos.WaiterName = Public.loginName;
                    ImgClose_MouseDown(null, null);
                    // The number returned by OpenTable replaces desk.deskClass.strTableNo, so the
                    // order screen opens in mode 1 with that table.
                    desk.deskClass.strTableNo = newTableNo;
                    OpenDishiesOrder(desk.deskClass, 1);
                    rb_openTable_Click(null, null);
                }
                return;
            }
            if (chooseDishesFlag != 1 && chooseDishesFlag != 2)
            {
                return;
            }
            // The menu is collapsed before the request. The failure path collapses it again, which
            // changes nothing further.
            ImgClose_MouseDown(null, null);
            mealmarkorderdishesClass request = new mealmarkorderdishesClass();
            request.devicetype = 1;
            request.epno = Public.LoginNo;
            request.tableno = (GrdOpreat.Tag as DeskClass).strTableNo;
            request.collect_deposit = Public.IsOpenDeposit;
            request.depositmoney = Public.DepositAmount;
            request.deposittype = Public.DepositType;
            ApiModel result = new DishesOperateService().GetMealmarkOrderdishes(request, true);
            string msg = "";
            string code = "";
            if (result != null)
            {
                msg = result.msg;
                code = result.code;
            }
            if (code == "0")
            {
                // GrdOpreat.Tag is still read after the menu was closed, because
                // ImgClose_MouseDown only changes Visibility.
                OpenDishiesOrder(GrdOpreat.Tag as DeskClass, 0);
                rb_openTable_Click(null, null);
                return;
            }
            ImgClose_MouseDown(null, null);
            // The same dialog that msgBoxShowDialog builds, shown inline.
            MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK, 0) { Owner = this, ShowInTaskbar = false };
            msgBox.Loaded += autoTableStatusStarOrStop_Loaded;
            msgBox.Unloaded += autoTableStatusStarOrStop_Unloaded;
            msgBox.ShowDialog();
        }

        /// <summary>
        /// Only collapses the operation menu; GrdOpreat.Tag keeps the selected DeskClass for later
        /// handlers.
        /// </summary>
        private void ImgClose_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            GrdOpreat.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Fetches the dish summary for the menu's table with isPrint sent as 0. On success it
        /// stores the list in AlreadyOrders1 and shows it in a RangedTableAllOperat dialog owned by
        /// this window. Exceptions are logged and swallowed.
        /// </summary>
        private void ImgAllDetailCourse_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                printDishesSummaryClass request = new printDishesSummaryClass();
                request.tableno = (GrdOpreat.Tag as DeskClass).strTableNo;
                request.computerIp = Public.LocalIpV4HostIP;
                request.epno = Public.LoginNo;
                request.isPrint = 0;
                string msg = "";
                string code = "";
                getMenuByTableMenuList result = new OperateService().GetPrintDishesSummaryService(request, true);
                if (result != null)
                {
                    // The result type is read through ApiModel, so its msg and code come from that
                    // base.
                    msg = ((ApiModel)result).msg;
                    code = ((ApiModel)result).code;
                }
                if (code == "0")
                {
                    AlreadyOrders1 = result.list;
                    RangedTableAllOperat allOperatWindow = new RangedTableAllOperat(AlreadyOrders1, (GrdOpreat.Tag as DeskClass).strTableNo);
                    allOperatWindow.Owner = this;
                    allOperatWindow.Background.Opacity = 0.1;
                    allOperatWindow.ShowInTaskbar = false;
                    allOperatWindow.ShowDialog();
                }
                else
                {
                    msgBoxShowDialog(msg);
                }
            }
            catch (Exception ex)
            {
                WriteLog("ImgAllDetailCourse_MouseDown出错：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Shared OK-only message box owned by the main window, kept off the taskbar, with the same
        /// status hooks as the other dialogs.
        /// </summary>
        private void msgBoxShowDialog(string msg)
        {
            MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK, 0) { Owner = this, ShowInTaskbar = false };
            msgBox.Loaded += autoTableStatusStarOrStop_Loaded;
            msgBox.Unloaded += autoTableStatusStarOrStop_Unloaded;
            msgBox.ShowDialog();
        }

        /// <summary>
        /// The confirmation step WeiXOkClickTrue runs only after the edit dialog returns true;
        /// errors are logged, not thrown.
        /// </summary>
        private void setweixorder_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // Called only when WeiXinEditOpen reports that the dialog was confirmed.
                if (WeiXinEditOpen())
                {
                    WeiXOkClickTrue();
                }
            }
            catch (Exception ex)
            {
                WriteLog(string.Concat("setweixorder_MouseDown出错:", ex.Source, ex.InnerException, ex.Message, ex.StackTrace));
            }
        }

        /// <summary>
        /// Opens WeiXinEditWindow with getweixorderqueryCls and setweixorder.Tag parsed as an int.
        /// A null or non-numeric Tag throws inside the try, so no dialog opens and false is
        /// returned.
        /// </summary>
        private bool WeiXinEditOpen()
        {
            try
            {
                WeiXinEditWindow editWindow = new WeiXinEditWindow(getweixorderqueryCls, int.Parse(setweixorder.Tag.ToString()));
                editWindow.Owner = this;
                editWindow.ShowInTaskbar = false;
                editWindow.Background.Opacity = 0.7;
                editWindow.Loaded += autoTableStatusStarOrStop_Loaded;
                editWindow.Unloaded += autoTableStatusStarOrStop_Unloaded;
                bool? dialogResult = editWindow.ShowDialog();
                return dialogResult.Value;
            }
            catch (Exception ex)
            {
                WriteLog(string.Concat("WeiXinEditOpen出错:", ex.Source, ex.InnerException, ex.Message, ex.StackTrace));
                return false;
            }
        }

        /// <summary>
        /// Checks the customer radio button and, when a full keyboard is configured, moves focus to
        /// the table search box.
        /// </summary>
        private void rb_btnCustomer_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                rb_btnCustomer.IsChecked = true;
                if (Public.isFullKeyboard)
                {
                    TableNoToSearch.Focus();
                }
            }
            catch (Exception ex)
            {
                WriteLog(string.Concat("rb_btnCustomer_Click出错:", ex.Source, ex.InnerException, ex.Message, ex.StackTrace));
            }
        }

        /// <summary>
        /// Asks the print service to print the customer order list for tableno from this machine's
        /// IPv4 address. Returns true only on code "0"; success and failure both show a toast over
        /// grdDesk, and exceptions return false.
        /// </summary>
        public bool CustomerPrint(string tableno)
        {
            try
            {
                CustomerPrintClass request = new CustomerPrintClass();
                request.tableno = tableno;
                request.epno = Public.LoginNo;
                request.computerIp = Public.LocalIpV4HostIP;
                string msg = "";
                string code = "";
                ApiModel result = printService.GetCustomerPrint(request, true);
                if (result != null)
                {
                    msg = result.msg;
                    code = result.code;
                }
                if (code != "0")
                {
                    Toast.makeText(grdDesk, msg).show();
                    return false;
                }
                Toast.makeText(grdDesk, Application.Current.TryFindResource("str_Theorderlistisprintedsuccessfully").ToString()).show();
                return true;
            }
            catch (Exception ex)
            {
                WriteLog(string.Concat("CustomerPrint出错:", ex.Source, ex.InnerException, ex.Message, ex.StackTrace));
                return false;
            }
        }

        /// <summary>
        /// Unsubscribes the intelligence work event when the menu view unloads.
        /// </summary>
        private void PosSetMenu_Unloaded(object sender, RoutedEventArgs e)
        {
            reduceDoGetIntelligenceWorkEvent();
        }

        /// <summary>
        /// Removes the handler only while Public.IntelligencetypeIsOpenBool is true, so if the flag
        /// changes between add and remove, the subscription stays.
        /// </summary>
        private void reduceDoGetIntelligenceWorkEvent()
        {
            if (Public.IntelligencetypeIsOpenBool)
            {
                PublicClass.intelligenceTypeInfrastru.DoGetIntelligenceWorkEvent -= IntelligenceTypeInfrastru_DoGetIntelligenceWorkEvent;
            }
        }

        /// <summary>
        /// Each call adds one more subscription when the flag is true; two calls followed by one
        /// removal leave the handler attached once.
        /// </summary>
        private void addDoGetIntelligenceWorkEvent()
        {
            if (Public.IntelligencetypeIsOpenBool)
            {
                PublicClass.intelligenceTypeInfrastru.DoGetIntelligenceWorkEvent += IntelligenceTypeInfrastru_DoGetIntelligenceWorkEvent;
            }
        }
    }
}
