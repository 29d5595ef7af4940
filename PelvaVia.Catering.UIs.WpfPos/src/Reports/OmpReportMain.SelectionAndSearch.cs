/*
 * Handles the report window's bill-detail drill-down, bill printing, dish search boxes, popup
 * hiding, dish-sales sorting and the member-recharge date toggles. Selecting a row in the
 * bill-query, set-meal or expense grid loads that bill's details. The same handlers set the shared
 * fields billnos, billInvoiceflag and queryflag, and the print buttons later read billnos and
 * billtype from them. Both print buttons build a request and hand it to DoBillPrint. DoBillPrint
 * sends it to the report service, the operate service or the take-out service, depending on the
 * method string and billtype. Three text-box/list-box pairs share SearchDishes over listDishes.
 * Their GotFocus, TextChanged and MouseUp handlers open, filter and close the lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.Report;
using PelvaVia.Catering.Models.Report.Omp;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Service.Operate;
using PelvaVia.Catering.Service.TakeOutFood;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Service.Report;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;
using PelvaVia.Catering.UIs.WpfPos.dishes;
using PelvaVia.Catering.UpdateHelper;

using PelvaVia.Catering.WpfControls;
namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
    /// <summary>
    /// OmpReportMain.xaml 的交互逻辑
    /// </summary>
    public partial class OmpReportMain : Window
    {
        /// <summary>
        /// 账单列表选中事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Dg_zdcx_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // Clearing SelectedItem at the end of this handler raises SelectionChanged again with
            // no selection, and this guard ends that second call.
            if (dg_zdcx.SelectedItem == null)
            {
                e.Handled = true;
                return;
            }

            var item = dg_zdcx.SelectedItem as billReportBind;

            // billnos is the shared bill number that Btn_byyj_Click and Btn_byjz_Click print, so a
            // row must be selected before either button does anything useful.
            billnos = item.billno;

            billInvoiceflag = item.invoiceflag;

            // i only receives a value from the three-argument GetBillInfoReport overload used for
            // checked-out bills; for other bills it stays 0.
            var i = 0;
            if (item.isCheckout == 1)
            {
                i = GetBillInfoReport(item.billno, item.ognid, item.billid);
            }
            else
            {
                GetBillInfoReport(item.billno);
            }


            // A queryflag of 31 is left untouched. Otherwise a checked-out bill whose load
            // returned 1 gives 11, any other checked-out bill gives 1, and a bill that is not
            // checked out gives 11. For example, isCheckout 1 with i 0 sets queryflag to 1.
            if (queryflag != 31)
            {
                if (item.isCheckout == 1)
                {
                    if (i == 1)
                    {
                        queryflag = 11;
                    }
                    else
                    {
                        queryflag = 1;
                    }
                }
                else
                {
                    queryflag = 11;
                }
            }

            //账单取消选中,不要遮盖其他选项
            dg_zdcx.SelectedItem = null;
            // Marking the event handled keeps the selection change from bubbling to parent
            // handlers.
            e.Handled = true;
        }

        #region 打印预结单
        /// <summary>
        /// 打印预结单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_byyj_Click(object sender, RoutedEventArgs e)
        {
            // e is null-checked because this handler may be invoked directly from code with a null
            // argument.
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // languageID is captured by the OnSuccessed lambda below, so it only holds a
                // chosen language if that event fires before the dialog closes.
                int languageID = 0;

                var requestdata = new BillPrintRequests();
                requestdata.computerip = Public.LocalIpV4HostIP;
                requestdata.epno = Public.LoginNo;
                requestdata.billno = billnos;
                requestdata.billtype = billtype;
                // type 1 is the pre-settlement bill; DoBillPrint maps it to reportType 2 when
                // billtype is 2.
                requestdata.type = 1;//预结单
                requestdata.printtype = 0;
                // When preprinttype is 2 the user must pick a print language first. Cancelling the
                // dialog returns without printing.
                if (Public.preprinttype == 2)
                {
                    LanguageChoice language = new LanguageChoice(Public.preprintlanguage) { Owner = this, Background = { Opacity = 0.7 }, ShowInTaskbar = false };
                    language.OnSuccessed += (languageid) =>
                    {
                        languageID = languageid;
                    };

                    if (language.ShowDialog().Value)
                    {
                        requestdata.printlanguageid = languageID;
                    }
                    else
                    {
                        return;
                    }
                }
                // The method string "billPrint" makes DoBillPrint treat the request as a
                // BillPrintRequests.
                DoBillPrint(requestdata, "billPrint");

            }
            catch (Exception)
            {

            }

        }
        #endregion

        #region 预结单重印
        /// <summary>
        /// 预结单重印
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_byjz_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {

                #region 重印权限
                //重印权限
                if (Public.PrivilegeList.Where(o => o.pvno == "reprintBill").Count() <= 0 && !Authorizations("", "", "reprintBill"))
                {
                    return;
                }
                #endregion


                int languageID = 0;
                var requestdata = new BillPrintRequests();
                requestdata.billtype = billtype;
                requestdata.computerip = Public.LocalIpV4HostIP;
                requestdata.billno = billnos;
                requestdata.epno = Public.LoginNo;
                // type 2 is the checkout bill; DoBillPrint maps it to reportType 3 when billtype
                // is 2.
                requestdata.type = 2;//结账单
                requestdata.printtype = 0;
                // Uses the checkout-print settings checkprinttype and checkprintlanguage, not the
                // pre-settlement ones used by Btn_byyj_Click.
                if (Public.checkprinttype == 2)
                {
                    LanguageChoice language = new LanguageChoice(Public.checkprintlanguage) { Owner = this, Background = { Opacity = 0.7 }, ShowInTaskbar = false };
                    language.OnSuccessed += (languageid) =>
                    {
                        languageID = languageid;
                    };

                    if (language.ShowDialog().Value)
                    {
                        requestdata.printlanguageid = languageID;
                    }
                    else
                    {
                        return;
                    }
                }
                // A bill number whose first character is "2" with billtype 1 is reprinted through
                // the take-out checkout print. That request carries only the bill number and IP,
                // so the language chosen above is not sent on this path.
                if (billnos.Substring(0, 1) == "2" && billtype == 1)
                {
                    var takeOutFoodPrintAMealbtnClass = new TakeOutFoodPrintAMealbtnClass
                    {
                        orderid = "",
                        billno = billnos,
                        computerip = Public.LocalIpV4HostIP
                    };
                    // The method string selects the take-out branch in DoBillPrint, which casts
                    // objecttype to TakeOutFoodPrintAMealbtnClass.
                    DoBillPrint(takeOutFoodPrintAMealbtnClass, "takeOutFoodBillCheckOutPrint");
                }
                else
                {
                    DoBillPrint(requestdata, "billPrint");
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region 打印预结单/预结单重印方法
        /// <summary>
        /// 打印预结单/预结单重印方法
        /// </summary>
        /// <param name="objecttype"></param>
        /// <param name="methodtype"></param>
        private void DoBillPrint(object objecttype, string methodtype)
        {
            // objecttype must match methodtype: a BillPrintRequests for "billPrint", and a
            // TakeOutFoodPrintAMealbtnClass for any other string. A mismatch throws an
            // InvalidCastException, which the catch below logs.
            try
            {
                // msg and code start empty, so a service that returns null leaves code as "" and
                // is reported as a failure below.
                string msg = "";
                string code = "";
                if (methodtype == "billPrint")
                {
                    #region 预结单/结账单重印
                    // For billtype 2 the print goes through the report service, wrapped in
                    // Omp_Print_Report_RequestModel. Other bill types call OperateService
                    // directly.
                    if (billtype == 2)
                    {

                        // The report type is derived from the request's type: 1 becomes 2
                        // (pre-settlement), anything else becomes 3 (checkout).
                        Omp_Print_Report_RequestModel ommodel = new Omp_Print_Report_RequestModel()
                        {
                            reportType = (((BillPrintRequests)objecttype).type == 1 ? 2 : 3), //类型，1，树形报表；2，预结单打印；3，结账单打印；
                            computerIp = Public.LocalIpV4HostIP,
                            fileOSSUrl = printList.Where(s => s.Item1 == 2)?.FirstOrDefault()?.Item2,
                            reportQuery = objecttype
                        };

                        var returns = reportService.Print(ommodel, true);
                        if (returns != null)
                        {
                            msg = returns.msg;
                            code = returns.code;
                        }
                        /*
                        printtype 账单打印模式：0, 正常，重印显示‘补’; 菜品; 1,补印 打印‘补印第*次’; 2,类别；
                        type （打印）类型：1，预结单；2，结账单；
                        */
                    }
                    else
                    {
                        ApiModel returns = new OperateService().GetBillPrintService((BillPrintRequests)objecttype, true);
                        if (returns != null)
                        {
                            msg = returns.msg;
                            code = returns.code;
                        }
                    }
                    #endregion
                }
                else
                {
                    ApiModel returns = new TakeOutFoodService().TakeOutFoodBillCheckOutPrint((TakeOutFoodPrintAMealbtnClass)objecttype, true);
                    if (returns != null)
                    {
                        msg = returns.msg;
                        code = returns.code;
                    }
                }
                // Any code other than "0" counts as failure, including "" when the service
                // returned null. The service message is shown if there is one, otherwise the
                // generic "try again later" resource text.
                if (code != "0")
                {
                    MsgBox msgBox;
                    if (string.IsNullOrEmpty(msg))
                    {
                        msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_Pleasetryagainlater").ToString(), MsgBoxButton.OK, 0)
                        { Owner = this, ShowInTaskbar = false };
                    }
                    else
                    {
                        msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK, 0)
                        { Owner = this, ShowInTaskbar = false };
                    }
                    msgBox.ShowDialog();

                }
                else
                {
                    // Success shows the same reprint-success toast for first prints and reprints
                    // alike, anchored on gd_desc.
                    Toast.makeText(gd_desc, Application.Current.TryFindResource("str_Reprintsuccessfully").ToString()).show();
                }
            }
            catch (Exception ex)
            {

                // The log entry joins the localized failure text, the exception message and the
                // stack trace before the user sees the retry toast.
                WriteLog(Application.Current.TryFindResource("str_Reprintfailed").ToString() + ex.Message + ex.StackTrace);
                //当前打印失败，请重新尝试打印
                Toast.makeText(gd_desc, Application.Current.TryFindResource("str_Reprintfailedpleasetryagain").ToString()).show();
            }
        }
        #endregion

        #region 套菜明细 选择某条记录时，查看里面的账单详情
        /// <summary>
        /// 套菜明细 选择某条记录时，查看里面的账单详情
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Dg_Tcmx_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // As in the bill-query grid, this returns early on the second SelectionChanged raised
            // when the handler clears the selection.
            if (dg_tcmx.SelectedItem == null)
            {
                e.Handled = true;
                return;
            }

            var item = dg_tcmx.SelectedItem as getReportsDetails;

            billnos = item.billno;


            // Here invoiceflag is numeric: 0 becomes the localized "No" text and any other value
            // "Yes", because billInvoiceflag holds display text. The bill-query grid copies its
            // string invoiceflag straight across.
            if ((dg_tcmx.SelectedItem as getReportsDetails).invoiceflag == 0)
            {
                billInvoiceflag = Application.Current.TryFindResource("str_No").ToString();
            }
            else
            {
                billInvoiceflag = Application.Current.TryFindResource("str_Yes").ToString(); ;
            }
            //将查询出来的数据传到账单详情上
            GetBillInfoReport(item.billno);
            // queryflag is always 41 after a set-meal row is opened, with no check for 31 as in
            // the bill-query grid.
            queryflag = 41;
            //账单取消选中，不要遮盖其他选项
            dg_tcmx.SelectedItem = null;
            e.Handled = true;
        }
        #endregion

        #region 支出明细 选择某条记录时，查看里面的账单详情
        /// <summary>
        /// 支出明细 选择某条记录时，查看里面的账单详情
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Dg_zcmx_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            if (dg_zcmx.SelectedItem == null)
            {
                e.Handled = true;
                return;
            }

            var item = dg_zcmx.SelectedItem as getReportsDetails;

            billnos = item.billno;


            if ((dg_zcmx.SelectedItem as getReportsDetails).invoiceflag == 0)
            {
                billInvoiceflag = Application.Current.TryFindResource("str_No").ToString();
            }
            else
            {
                billInvoiceflag = Application.Current.TryFindResource("str_Yes").ToString(); ;
            }
            //将查询出来的数据传到账单详情上
            if (string.IsNullOrEmpty(item.ognid))
            {
                GetBillInfoReport(item.billno);
            }
            else
            {
                GetBillInfoReport(item.billno, item.ognid, item.billid);
            }

            // queryflag is always 51 after an expense row is opened.
            queryflag = 51;
            //账单取消选中，不要遮盖其他选项
            dg_zcmx.SelectedItem = null;
            e.Handled = true;
        }
        #endregion

        #region 菜品销售
        /// <summary>
        /// 菜品销售 选择某条记录时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Dg_cpxs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        #endregion

        #region 菜品模糊查询
        /// <summary>
        /// 查询菜品信息
        /// </summary>
        /// <param name="dishesStr"></param>
        /// <param name="listbox"></param>
        /// <returns></returns>
        private List<DishesForReport> SearchDishes(string dishesStr, ListBox listbox)
        {
            // Returns null when listDishes has not been loaded, and an empty list when nothing
            // matches.
            List<DishesForReport> finds = new List<DishesForReport>();
            if (listDishes != null)
            {
                // string.Contains is case-sensitive. Callers upper-case the input, so typing "ab"
                // searches for "AB": a mnemonic stored as "ABC" matches and one stored as "abc"
                // does not. A dish matches if its mnemonic, number or name contains the text.
                finds = listDishes.FindAll(d =>
                d.mnemonic.Contains(dishesStr)
                || d.dishesno.Contains(dishesStr)
                || d.dishesname.Contains(dishesStr)
                );
                // The list box is only rebound when there are matches, so on zero matches it keeps
                // showing its previous items.
                if (finds.Count() > 0)
                {
                    listbox.ItemsSource = finds;
                    // SelectedValuePath and DisplayMemberPath are reset on every rebind so the
                    // list shows dish names while its value is the dish number.
                    listbox.SelectedValuePath = "dishesno";
                    listbox.DisplayMemberPath = "dishesname";
                    return finds;
                }
                else
                {
                    return finds;
                }
            }
            else return null;
        }
        #endregion

        /// <summary>
        /// 菜品 获取焦点时打开列表框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Txt_cpxsDishes_GotFocus(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // The calendars are null-checked before hiding, so focusing a dish box closes any open
            // date picker.
            if (cld_timeStart != null)
            {
                cld_timeStart.Visibility = Visibility.Hidden;
            }
            if (cld_timeEnd != null)
            {
                cld_timeEnd.Visibility = Visibility.Hidden;
            }
            // Clearing a non-empty box raises TextChanged with empty text, and that handler binds
            // the full dish list. If the box is already empty no TextChanged occurs, and the list
            // shows whatever it was last bound to.
            txt_cpxsDishes.Text = "";

            lst_cpxsDishes.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 菜品 获取焦点时打开列表框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Txt_tcmxDishes_GotFocus(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Same calendar-hiding step as the dish-sales box, so only one popup is open at a
            // time.
            if (cld_timeStart != null)
            {
                cld_timeStart.Visibility = Visibility.Hidden;
            }
            if (cld_timeEnd != null)
            {
                cld_timeEnd.Visibility = Visibility.Hidden;
            }
            // Clearing the text here relies on Txt_tcmxDishes_TextChanged to repopulate the list
            // with every dish.
            txt_tcmxDishes.Text = "";

            lst_tcmxDishes.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 菜品 获取焦点时打开列表框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Txt_zcmxDishes_GotFocus(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Same calendar-hiding step as the other dish boxes.
            if (cld_timeStart != null)
            {
                cld_timeStart.Visibility = Visibility.Hidden;
            }
            if (cld_timeEnd != null)
            {
                cld_timeEnd.Visibility = Visibility.Hidden;
            }
            // Clearing the text here relies on Txt_zcmxDishes_TextChanged to repopulate the list
            // with every dish.
            txt_zcmxDishes.Text = "";

            lst_zcmxDishes.Visibility = Visibility.Visible;
        }


        /// <summary>
        /// 菜品销售选中菜品，强制搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Lst_tcmxDishes_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // The chosen DishesForReport is kept in the text box's Tag, because the box only holds
            // its display name.
            if (lst_tcmxDishes.SelectedItem != null)
            {
                var item = (lst_tcmxDishes.SelectedItem as DishesForReport);
                // Setting Text raises TextChanged, which may re-show the list with search results
                // for the name, so the hide below must come after this assignment.
                txt_tcmxDishes.Text = item.dishesname;
                txt_tcmxDishes.Tag = item;
            }
            // The list is hidden only when the box has text. A click with no selection on an empty
            // box leaves the list open.
            if (txt_tcmxDishes.Text.ToString() != "")
            {
                lst_tcmxDishes.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// 菜品销售选中菜品，强制搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Lst_cpxsDishes_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // The chosen DishesForReport is kept in the text box's Tag, because the box only holds
            // its display name.
            if (lst_cpxsDishes.SelectedItem != null)
            {
                var item = (lst_cpxsDishes.SelectedItem as DishesForReport);
                txt_cpxsDishes.Text = item.dishesname;
                txt_cpxsDishes.Tag = item;
            }
            // Hidden after the Text assignment so that the TextChanged search it raises cannot
            // leave the list open.
            if (txt_cpxsDishes.Text.ToString() != "")
            {
                lst_cpxsDishes.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// 菜品销售选中菜品，强制搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Lst_zcmxDishes_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // The chosen DishesForReport is kept in the text box's Tag, because the box only holds
            // its display name.
            if (lst_zcmxDishes.SelectedItem != null)
            {
                var item = (lst_zcmxDishes.SelectedItem as DishesForReport);
                txt_zcmxDishes.Text = item.dishesname;
                txt_zcmxDishes.Tag = item;
            }
            // Hidden after the Text assignment so that the TextChanged search it raises cannot
            // leave the list open.
            if (txt_zcmxDishes.Text.ToString() != "")
            {
                lst_zcmxDishes.Visibility = Visibility.Hidden;
            }
        }

        #region 菜品销售输入框事件
        /// <summary>
        /// 菜品销售输入框发生改变检索菜品
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Txt_zcmxDishes_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // The input is upper-cased before searching, matching SearchDishes' case-sensitive
                // Contains against upper-case data.
                string text = txt_zcmxDishes.Text.ToString().ToUpper();
                if (!string.IsNullOrWhiteSpace(text))
                {
                    var finds = SearchDishes(text, lst_zcmxDishes);

                    // A search with no matches does not hide the list; it stays as it was.
                    if (finds.Count() > 0)
                    {
                        lst_zcmxDishes.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    // An empty box clears the shared dishesno, which all three dish boxes share,
                    // and shows the full unfiltered dish list.
                    dishesno = null;
                    txt_zcmxDishes.Focus();
                    lst_zcmxDishes.Visibility = Visibility.Visible;
                    lst_zcmxDishes.ItemsSource = listDishes;
                    lst_zcmxDishes.DisplayMemberPath = "dishesname";
                    lst_zcmxDishes.SelectedValuePath = "dishesno";
                }
            }
            catch (Exception ex)
            {
                // Exceptions, including a null result from SearchDishes when listDishes is not
                // loaded, are logged rather than shown.
                WriteLog("txt_zcmxDishes_TextChanged方法：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 菜品销售输入框发生改变检索菜品
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Txt_tcmxDishes_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Same flow as the expense box: upper-case, search when non-blank, otherwise reset
                // to the full list.
                string text = txt_tcmxDishes.Text.ToString().ToUpper();
                if (!string.IsNullOrWhiteSpace(text))
                {
                    var finds = SearchDishes(text, lst_tcmxDishes);

                    if (finds.Count() > 0)
                    {
                        lst_tcmxDishes.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    // Clearing this box also clears the shared dishesno used by the other two dish
                    // boxes.
                    dishesno = null;
                    txt_tcmxDishes.Focus();
                    lst_tcmxDishes.Visibility = Visibility.Visible;
                    lst_tcmxDishes.ItemsSource = listDishes;
                    lst_tcmxDishes.DisplayMemberPath = "dishesname";
                    lst_tcmxDishes.SelectedValuePath = "dishesno";
                }
            }
            catch (Exception ex)
            {
                WriteLog("txt_tcmxDishes_TextChanged方法：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 菜品销售输入框发生改变检索菜品
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Txt_cpxsDishes_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Same flow as the other two boxes, bound to the dish-sales list.
                string text = txt_cpxsDishes.Text.ToString().ToUpper();
                if (!string.IsNullOrWhiteSpace(text))
                {
                    var finds = SearchDishes(text, lst_cpxsDishes);

                    if (finds.Count() > 0)
                    {
                        lst_cpxsDishes.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    // Clearing this box also clears the shared dishesno used by the other two dish
                    // boxes.
                    dishesno = null;
                    txt_cpxsDishes.Focus();
                    lst_cpxsDishes.Visibility = Visibility.Visible;
                    lst_cpxsDishes.ItemsSource = listDishes;
                    lst_cpxsDishes.DisplayMemberPath = "dishesname";
                    lst_cpxsDishes.SelectedValuePath = "dishesno";
                }
            }
            catch (Exception ex)
            {
                WriteLog("txt_cpxsDishes_TextChanged方法：" + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        #region 加载 业绩查询
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When Public.yzorwsh is 2 or 7 the two borders bd_djbgjl and bd_hyczjl are collapsed;
            // every other value shows them.
            if (Public.yzorwsh == 2 || Public.yzorwsh == 7)
            {
                bd_djbgjl.Visibility = Visibility.Collapsed;
                bd_hyczjl.Visibility = Visibility.Collapsed;
            }
            else
            {
                bd_djbgjl.Visibility = Visibility.Visible;
                bd_hyczjl.Visibility = Visibility.Visible;
            }
            // Business locations and bill sources are loaded before the payment lists and before
            // the bill-query tab is opened below.
            LoadBusinessloc(BasicsStaticInformationClass.businesslocListAll);
            LoadBillsourse();
           
            //付款方式下拉框数据绑定
            if (APICommons.ValidatePrivilege("BlindAccountability"))
            {
                // Users with the BlindAccountability privilege get no payment panel, and
                // LoadPayMent is skipped for them. The two payment loaders below run in every
                // case.
                sp_payment.Visibility = Visibility.Collapsed;
            }
            else
            {
                sp_payment.Visibility = Visibility.Visible;
                //付款方式下拉框 数据绑定
                LoadPayMent();
            }
            //绑定付款方式  单据报告
            LoadPayMentForDjbg();
            //绑定付款方式  会员充值
            LoadPayMentForHycz(); ;

            // When is_sq is 0 the bill-query tab is opened as if clicked, by calling its MouseDown
            // handler with null arguments.
            if (is_sq == 0)
            {
                //账单查询子项MouseDown
                gd_MouseDown(gd_zdcx, null);
            }
        }
        #endregion

        #region 快捷键 esc 返回 f1 帮助文档

        /// <summary>
        /// 快捷键 esc 返回 f1 帮助文档
        /// </summary>
        private void InitQuickBack()
        {
            try
            {
                // Clearing first means repeated calls leave exactly these two bindings, but it
                // also removes any other command bindings on the window.
                this.CommandBindings.Clear();
                menuItemBack = new MenuItem();
                menuItemBack.Header = Application.Current.TryFindResource("str_Return").ToString();
                menuItemBack.Name = "Return";
                // Escape with no modifiers is bound to the Return command. Its Executed handler
                // leads through QuickBack to CloseReportMain.
                PelvaViaAppCommands cmd_back = new PelvaViaAppCommands(Key.Escape, ModifierKeys.None, menuItemBack.Header.ToString());
                menuItemBack.Command = cmd_back.MyCommand;
                CommandBinding cmdback = new CommandBinding();
                cmdback.Command = cmd_back.MyCommand;
                cmdback.Executed += new ExecutedRoutedEventHandler(cbBack_Executed);
                this.CommandBindings.Add(cmdback);

                menuItemHelp = new MenuItem();
                menuItemHelp.Header = Application.Current.TryFindResource("str_Checktheinstructions").ToString();
                menuItemHelp.Name = "Checktheinstructions";
                // F1 with no modifiers is bound to the help command, which opens the instructions
                // through PublicTool.OpenDirection.
                PelvaViaAppCommands cmd_help = new PelvaViaAppCommands(Key.F1, ModifierKeys.None, menuItemHelp.Header.ToString());
                menuItemHelp.Command = cmd_help.MyCommand;
                CommandBinding cmdhelp = new CommandBinding();
                cmdhelp.Command = cmd_help.MyCommand;
                cmdhelp.Executed += new ExecutedRoutedEventHandler(CbHelp_Executed);
                this.CommandBindings.Add(cmdhelp);
            }
            catch { }
        }

        #region 帮助文档
        /// <summary>
        /// 帮助
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CbHelp_Executed(object sender, ExecutedRoutedEventArgs e)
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
        #endregion

        /// <summary>
        /// ESC返回
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbBack_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            QuickBack();
        }
        /// <summary>
        /// 返回按钮
        /// </summary>
        private void QuickBack()
        {
            CloseReportMain();
        }
        #endregion

        #region 时间控件弹出框中只有一个弹出框可用

        /// <summary>
        /// 输入框获取焦点时时间选择框和菜品列表框隐藏
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Txt_Focus_GotFocus(object sender, RoutedEventArgs e)
        {
            // Only the start calendar is hidden here, while all three dish lists are closed.
            cld_timeStart.Visibility = Visibility.Hidden;
            lst_cpxsDishes.Visibility = Visibility.Hidden;
            lst_tcmxDishes.Visibility = Visibility.Hidden;
            lst_zcmxDishes.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 时间选择框处理，如果有时间选择框显示，点击别的地方时让时间选择框消失
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Gd_Right_PreviewMouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            // Popups are closed based on the full type name of the clicked element. This is a
            // Preview (tunnelling) handler, so it runs before the clicked control handles the
            // click.
            string sourceTypeName = e.Source.GetType().FullName;
            // Clicking a ListBox or TextBox keeps the dish lists open. A click on, say, a Button,
            // whose type name is System.Windows.Controls.Button, closes all three lists.
            if (!sourceTypeName.Contains("ListBox") && !sourceTypeName.Contains("TextBox"))
            {
                lst_cpxsDishes.Visibility = Visibility.Hidden;
                lst_tcmxDishes.Visibility = Visibility.Hidden;
                lst_zcmxDishes.Visibility = Visibility.Hidden;
            }

            // Any click whose source type name does not contain "Calendar" closes both date
            // pickers.
            if (!sourceTypeName.Contains("Calendar"))
            {
                if (cld_timeStart != null)
                {
                    cld_timeStart.Visibility = Visibility.Hidden;
                }

                if (cld_timeEnd != null)
                {
                    cld_timeEnd.Visibility = Visibility.Hidden;
                }
            }
        }
        #endregion

        #region 业绩查询专属代码

        #region 菜品销售表头排序
        /// <summary>
        /// 菜品销售表头排序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dg_cpxs_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // The DataGrid's Tag holds the current direction: "asc" means the next click sorts
            // descending, and then flips the Tag to "desc".
            DataGrid dg0 = sender as DataGrid;

            if (dg0.Tag.ToString().Equals("asc"))
            {
                // Columns are recognised by their localized header text. Only the quantity and
                // amount columns are sorted; other headers leave list_cpxs and the Tag unchanged.
                if (e.Column.Header.ToString().Equals(Application.Current.TryFindResource("str_Quantity").ToString()))
                {
                    // Rows stay grouped by fatherrcno and then fatherrcname, and only the order
                    // within each group changes.
                    list_cpxs = list_cpxs.OrderBy(l => l.fatherrcno).ThenBy(l => l.fatherrcname).ThenByDescending(l => l.count).ToList();
                    dg0.Tag = "desc";
                }
                else if (e.Column.Header.ToString().Equals(Application.Current.TryFindResource("str_Amount").ToString()))
                {
                    list_cpxs = list_cpxs.OrderBy(l => l.fatherrcno).ThenBy(l => l.fatherrcname).ThenByDescending(l => l.price).ToList();
                    dg0.Tag = "desc";
                }
            }
            else
            {
                if (e.Column.Header.ToString().Equals(Application.Current.TryFindResource("str_Quantity").ToString()))
                {
                    list_cpxs = list_cpxs.OrderBy(l => l.fatherrcno).ThenBy(l => l.fatherrcname).ThenBy(l => l.count).ToList();
                    dg0.Tag = "asc";
                }
                else if (e.Column.Header.ToString().Equals(Application.Current.TryFindResource("str_Amount").ToString()))
                {
                    list_cpxs = list_cpxs.OrderBy(l => l.fatherrcno).ThenBy(l => l.fatherrcname).ThenBy(l => l.price).ToList();
                    dg0.Tag = "asc";
                }
            }
            // Only the current page of the re-sorted list is rebound. For example, pageindex_cpxs
            // 2 with pagesize_cpxs 20 shows items 40 to 59.
            dg_cpxs.DataContext = list_cpxs.Skip(pageindex_cpxs * pagesize_cpxs).Take(pagesize_cpxs);
            // Handled suppresses the DataGrid's built-in column sort, so only the manual ordering
            // above applies.
            e.Handled = true;
        }
        #endregion

        #region 会员充值
        /// <summary>
        /// 今日充值按钮 -- 界面重绘 -- 搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rb_todayRecord_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Both range labels are set to today in yyyy-MM-dd form.
            lbl_hyczTimeStart.Content = System.DateTime.Today.ToString("yyyy-MM-dd");
            lbl_hyczTimeEnd.Content = System.DateTime.Today.ToString("yyyy-MM-dd");

            sp_hycztime.Visibility = Visibility.Hidden;
            // A height of 0 as well as Hidden makes the date row take no space.
            sp_hycztime.Height = 0;
            sp_hyczczy.Visibility = Visibility.Collapsed;
            lbl_clear_MouseDown(null, null);                                                                       //搜索日期前端清零并强制搜索本日

            // queryScope 1 means today only and 2 means all records, as read by the recharge
            // query.
            queryScope = 1;//查询范围 1当日 2全部 
            txthycz_cardno.Text = "";
            if (cld_timeStart != null)
            {
                cld_timeStart.Visibility = Visibility.Hidden;
            }
            if (cld_timeEnd != null)
            {
                cld_timeEnd.Visibility = Visibility.Hidden;
            }
            // Setting IsChecked keeps the radio button checked when this handler is called
            // directly with null arguments.
            rb_todayRecord.IsChecked = true;
        }


        /// <summary>
        /// 全部充值按钮 -- 界面重绘 -- 搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rb_AllRecord_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // The range labels are reset to today, so the "all" view starts on a one-day range
            // until the user changes it.
            lbl_hyczTimeStart.Content = System.DateTime.Today.ToString("yyyy-MM-dd");
            lbl_hyczTimeEnd.Content = System.DateTime.Today.ToString("yyyy-MM-dd");
            if (cld_timeStart != null)
            {
                cld_timeStart.Visibility = Visibility.Hidden;
            }
            if (cld_timeEnd != null)
            {
                cld_timeEnd.Visibility = Visibility.Hidden;
            }

            txthycz_cardno.Text = "";

            rb_AllRecord.IsChecked = true;
            sp_hycztime.Visibility = Visibility.Visible;
            // Height 40 restores the date row that the today handler shrank to 0.
            sp_hycztime.Height = 40;
            sp_hyczczy.Visibility = Visibility.Visible;

            queryScope = 2;//查询范围 1当日 2全部 
            // dt_start and dt_end are parsed back from the labels just set, so both become today's
            // date at midnight. No query is issued from this handler.
            dt_start = Convert.ToDateTime(lbl_hyczTimeStart.Content.ToString());
            dt_end = Convert.ToDateTime(lbl_hyczTimeEnd.Content.ToString());
        }
        #endregion

        #endregion
    }
}
