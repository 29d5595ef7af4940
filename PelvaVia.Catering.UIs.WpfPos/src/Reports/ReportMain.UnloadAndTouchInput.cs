/*
 * Handles tear-down and touch or keyboard input for the report window. When the window unloads, it
 * empties the main grid, aborts any running report search thread, drops the window's cached lists,
 * request models and filter strings, and then calls WindowCommon.FlushMemory. Touch handlers for
 * the two "all second type" checkboxes flip the box themselves and forward the new state to the
 * matching Checked or Unchecked handler. Text boxes take focus on touch. On mouse up, unless the
 * full keyboard setting is on, an on-screen keyboard popup is built if needed, placed above the
 * focused box, and closed on lost focus or by the keyboard's own Close event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Effects;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.UIs.WpfPos;
using PelvaVia.Catering.UIs.WpfPos.member;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.WpfControls;
using System.Windows.Interop;
using PelvaVia.Catering.Models.Report;
using PelvaVia.Catering.UIs.WpfPos.Reports;

namespace PelvaVia.Catering.UIs.WpfPos.Reports {
    /// <summary>
    /// ReportMain.xaml 的交互逻辑
    /// </summary>
    public partial class ReportMain : Window {

        /// <summary>
        /// 页面卸载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReportMainName_Unloaded(object sender, RoutedEventArgs e) {
            // Any exception here is swallowed, so a failure partway through leaves every later
            // field still holding its reference.
            try {
                // The children are cleared while GrdMain is still reachable; once the field is
                // null below, the grid can no longer be emptied from here.
                GrdMain.Children.Clear();
                GrdMain = null;
                menuItemBack = null;
                menuItemHelp = null;
                // The search thread field is only set while a search window thread exists, so it
                // is checked before calling Abort; if Abort throws, the catch skips all of the
                // clearing below.
                if (threadReportsSearchWindow1 != null) {
                    threadReportsSearchWindow1.Abort();
                    threadReportsSearchWindow1 = null;
                }
                authorizationRequestsClass = null;
                listPayMent = null;//支付方式
                listPaymentForHycz = null;
                listPaymentForDjbg = null;
                b = null;
                listBl = null;//门店
                listPe = null;
                periodTimeReturns = null;
                periodTimes = null;
                listPrinterInfo = null;
                listDTA = null;
                em = null;//服务员
                listZCLY = null;
                d = null;
                listBillSourse = null;//账单来源
                listBusinessType = null;
                listTCLY = null;
                dishesList = null;
                listDishes = null;
                listCaiLei = null;
                rc = null;

                zdcxreq = null;
                yyrbreq = null;
                cpxsreq = null;
                tcmxreq = null;

                idNes = null;
                zcmxreq = null;
                //会员充值
                reporthycz = null;
                s = null;
                //会员等级变更
                reportdjbg = null;

                //账单查询
                brb = null;
                //打印日志
                rplr = null;

                // The eight l1 to l8 fields are cleared together on one line and are not
                // referenced anywhere else in this file.
                l1 = null; l2 = null; l3 = null; l4 = null; l5 = null; l6 = null; l7 = null; l8 = null;
                list_yyrb = null;
                lists = null;
                bind = null;
                //营业收入
                list1 = null;
                list1b = null;
                list2b = null;
                list3b = null;
                //查询所有的菜品
                list_cpxs = null;
                //堂主统计
                list_tztj = null;
                listCpxsNew = null;
                re = null; reLast = null; reZj = null;
                listTcNew = null;
                tcRe = null;
                //账单查询
                listBillDetails = null;
                details = null;
                listItems = null;
                billlst = null;
                dishesDatalist = null;
                //时间
                cld_timeStart = null;
                cld_timeEnd = null;
                lbl_timeStart = null;
                lbl_timeEnd = null;
                txt_input = null;
                zdcx_blids = null;
                zdcx_pmids = null;
                hycz_pmids = null;
                djbg_pmids = null;
                yyrb_blidname = null;
                yyrb_blids = null;
                yyrb_ptname = null;
                yyrb_ptids = null;
                yyrbct_stid = null;
                cpxsct_stid = null;
                cpxs_shifts = null;
                cpxs_rcids = null;
                cpxs_cdids = null;
                cpxs_practiceid = null;
                cpxs_shopshowid = null;
                practiceidTemp = null;
                cpxs_blids = null;
                tcmx_shifts = null;
                tcmx_backRemarks = null;
                tcmx_epnos = null;
                zcmx_giveRemarks = null;
                zcmx_epnos = null;
                hycz_epnos = null;
                djbg_epnos = null;
                //退菜明细
                list_tzmx = null;
                //账单查询
                zdcx_pmnames = null;
                zdcx_blnames = null;
                zdcx_zdsource = null;
                zdcx_businesstype = null;
                //营业日报
                yyrb_blnames = null;
                yyrb_ptnames = null;
                yyrb_ctnames = null;
                yyrb_businesstype = null;
                //菜品销售
                cpxs_blnames = null;
                cpxs_deptnames = null;
                cpxs_ptnames = null;
                cpxs_ctnames = null;
                cpxs_dtypenames = null;
                cpxs_ispractice = null;
                cpxs_businesstype = null;
                cpxs_practicenames = null;
                cpxs_shopshownames = null;
                practicenamesTemp = null;
                //退菜明细
                tcmx_epnames = null;
                tcmx_reasons = null;
                //赠菜明细
                zcmx_epnames = null;
                zcmx_reasons = null;
                //会员充值
                hycz_epnames = null;
                //会员等级变更
                djbg_epnames = null;
                //打印日志
                pname = null;
                dtname = null;
                zcdish = null;
                tcdish = null;
                //账单查询
                list_zdcx = null;
                //充值查询
                list_hycz = null;
                //会员变更
                list_djbg = null;
                //打印日志
                list_rplr = null;
                cpsdxsRequestModel = null;
                cpsdxs_data = null;
                // This runs only after every reference above has been set to null.
                WindowCommon.FlushMemory();
            } catch (Exception) {
                
            }
        }

        /// <summary>
        /// 菜品时段销售
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cpsdxs_allSecond_TouchDown(object sender, System.Windows.Input.TouchEventArgs e) {
            // The args may be null, so Handled is only set when an event object exists.
            if (e != null) {
                e.Handled = true;
            }
            try {
                CheckBox cb = sender as CheckBox;
                if (cb != null) {
                    // The box is toggled by hand and the matching handler is called directly with
                    // the box as sender. For example, an unchecked box becomes true and then
                    // cpsdxs_secondType_Checked runs. IsChecked.Value throws for an indeterminate
                    // box, and the catch below absorbs that.
                    if (cb.IsChecked.Value) {
                        cb.IsChecked = false;
                        // The touch args are passed where routed event args are expected, which
                        // works because TouchEventArgs derives from RoutedEventArgs.
                        cpsdxs_secondType_Unchecked(cb, e);
                    } else {
                        cb.IsChecked = true;
                        cpsdxs_secondType_Checked(cb, e);
                    }
                }
            } catch (Exception) {
            }
        }

        /// <summary>
        /// 菜品销售
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cb_allSecond_TouchDown(object sender, System.Windows.Input.TouchEventArgs e) {
            // This handler does the same manual toggle for the dish sales checkbox and forwards to
            // cb_secondType_Checked or cb_secondType_Unchecked.
            if (e != null) {
                e.Handled = true;
            }
            try {
                CheckBox cb = sender as CheckBox;
                if (cb != null) {
                    if (cb.IsChecked.Value) {
                        cb.IsChecked = false;
                        cb_secondType_Unchecked(cb, e);
                    } else {
                        cb.IsChecked = true;
                        cb_secondType_Checked(cb, e);
                    }
                }
            } catch (Exception) {
                
            }
        }

        /// <summary>
        /// 账单查询中台号文本框触摸屏点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Txt_tableno_TouchDown(object sender, System.Windows.Input.TouchEventArgs e) {
            (sender as TextBox).Focus();
        }

        /// <summary>
        /// Like the table number handler, this handler and the ones after it only move keyboard
        /// focus to the touched box. They rely on the sender being a TextBox; any other sender
        /// makes the cast null and Focus throws.
        /// </summary>
        private void Txt_vipno_TouchDown(object sender, System.Windows.Input.TouchEventArgs e) {
            (sender as TextBox).Focus();
        }

        private void Txt_billno_TouchDown(object sender, System.Windows.Input.TouchEventArgs e) {
            (sender as TextBox).Focus();
        }
        private void Txt_cpxsDishes_TouchDown(object sender, System.Windows.Input.TouchEventArgs e) {
            (sender as TextBox).Focus();
        }

        private void Txt_tcmxDishes_TouchDown(object sender, System.Windows.Input.TouchEventArgs e) {
            (sender as TextBox).Focus();
        }

        private void Txt_zcmxDishes_TouchDown(object sender, System.Windows.Input.TouchEventArgs e) {
            (sender as TextBox).Focus();
        }

        private void Txthycz_cardno_TouchDown(object sender, System.Windows.Input.TouchEventArgs e) {
            (sender as TextBox).Focus();
        }

        private void Txtdjbg_cardno_TouchDown(object sender, System.Windows.Input.TouchEventArgs e) {
            (sender as TextBox).Focus();
        }

        /// <summary>
        /// 授权方法
        /// </summary>
        /// <param name="tablenos">权限申请人工号</param>
        /// <param name="ibillbackdetailed">权限备注</param>
        /// <param name="privilegeno">权限工号</param>
        /// <returns></returns>
        private bool Authorizations(string tablenos, string ibillbackdetailed, string privilegeno) {
            // The log entry records the request before the dialog opens. The first and fifth
            // formatted values are the same literal 1 that is passed as the first and fifth
            // constructor arguments below.
            SettleAccounts.Api.WriteLog(Application.Current.TryFindResource("str_Checkoutzeroingauthorization").ToString(), string.Format("Authorizations-开始 iAccreditbillType:{0},tablenos:{1},ibillbackdetailed:{2},privilegeno:{3},iAccreditbillType:{4}",
                1, tablenos, ibillbackdetailed, privilegeno, 1));
            // The dialog is owned by this window, hidden from the taskbar, and has its background
            // brush set to 0.7 opacity.
            PublicForms.AuthorizationWindow aw = new PublicForms.AuthorizationWindow(1, tablenos, ibillbackdetailed, privilegeno, 1, Application.Current.TryFindResource("str_Authorizedoperation").ToString(), null) {
                Owner = this,
                ShowInTaskbar = false,
                Background = { Opacity = 0.7 }
            };
            // This blocks until the dialog closes and returns its DialogResult, so the result is
            // true only when the dialog set it to true.
            return aw.ShowDialog().Value;
        }

        /// <summary>
        /// 鼠标抬起事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_PreviewMouseUp(object sender, RoutedEventArgs e) {
            (sender as TextBox).Focus();
            // On-screen keyboard handling is skipped entirely when the full keyboard flag is set.
            if (Public.isFullKeyboard == false) {
                // A new popup and keyboard, bound to this text box, are built when none exists yet
                // or when the current one is closed. An open popup is kept and only moved.
                if (popupKeyboards == null || !popupKeyboards.IsOpen) {
                    CreateKeyboards(sender as TextBox);
                }
                // This runs in both cases, so an already open keyboard is moved to the box that
                // was just clicked.
                OpenKeyboards(sender as TextBox);
            }
        }

        /// <summary>
        /// 点击打开键盘
        /// </summary>
        /// <param name="tb"></param>
        private void OpenKeyboards(TextBox tb) {
            // Under the full keyboard setting popupKeyboards may never have been created, so the
            // method returns before touching it.
            if (Public.isFullKeyboard)
                return;
            // The popup is closed before PlacementTarget changes and then reopened, so it is
            // placed again over the new target box.
            popupKeyboards.IsOpen = false;
            popupKeyboards.PlacementTarget = tb;
            // The box that receives keyboard input is recorded in focusedTextBox.
            focusedTextBox = tb;
            popupKeyboards.IsOpen = true;
            // StaysOpen is set after opening. While the box holds keyboard focus, the popup
            // ignores clicks outside it; otherwise it closes on the next outside click.
            popupKeyboards.StaysOpen = tb.IsKeyboardFocused;
        }
        /// <summary>
        /// 键盘关闭方法
        /// </summary>
        private void CloseKeyboards() {
            // The popup is null until CreateKeyboards first runs, hence the null check.
            if (Public.isFullKeyboard) return;
            if (popupKeyboards != null) {
                popupKeyboards.IsOpen = false;
            }
        }
        private void CreateKeyboards(TextBox textBox) {
            // A fresh Popup is built on every call and replaces any earlier reference in
            // popupKeyboards.
            popupKeyboards = new Popup();
            // Popup animations such as Slide only run when AllowsTransparency is true.
            popupKeyboards.AllowsTransparency = true;
            // Top placement shows the keyboard above its PlacementTarget text box.
            popupKeyboards.Placement = System.Windows.Controls.Primitives.PlacementMode.Top;
            popupKeyboards.PopupAnimation = System.Windows.Controls.Primitives.PopupAnimation.Slide;
            popupKeyboards.IsOpen = false;
            // The keyboard control receives the target text box when it is constructed.
            KeyBoards kb = new KeyBoards(textBox);
            // The keyboard's own Close event is routed to CloseKeyboards, so it obeys the same
            // full keyboard guard.
            kb.Close += new KeyBoards.CloseHandler(KeyBoards_Close);
            popupKeyboards.Child = kb;
            // The popup is added to gd_desc as a child so that it joins the window's element tree.
            gd_desc.Children.Add(popupKeyboards);
        }
        private void KeyBoards_Close() {
            CloseKeyboards();
        }
        /// <summary>
        /// The keyboard popup closes when the text box this handler is attached to loses focus.
        /// </summary>
        private void Text_LostFocus(object sender, RoutedEventArgs e) {
            CloseKeyboards();
        }


        /// <summary>
        /// 窗体标题拖动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowTitleControl1_MouseMove(object sender, System.Windows.Input.MouseEventArgs e) {
            // Marking the move as handled stops it from reaching other handlers further along the
            // route.
            if (e != null) {
                e.Handled = true;
            }
            try {
                // Focus is moved to txt_focus during a title bar drag, which takes focus away from
                // any text box being edited.
                txt_focus.Focus();
            } catch (Exception ex) {
                // The logged text joins the source, inner exception, message and stack trace with
                // no separators.
                WriteLog("windowTitleControl1_MouseMove出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 统一左快捷菜单拖动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShortcutMenuControl_MouseMove(object sender, System.Windows.Input.MouseEventArgs e) {
            // The shortcut menu move handler repeats the title bar logic: it marks the event
            // handled and then sends focus to txt_focus.
            if (e != null) {
                e.Handled = true;
            }
            try {
                txt_focus.Focus();
            } catch (Exception ex) {
                // This entry is logged in the same concatenated form as the title bar handler,
                // tagged with this handler's name.
                WriteLog("ShortcutMenuControl_MouseMove出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
    }
}
