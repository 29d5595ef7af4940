/*
 * Pages through and prints the OMP report screens, with `queryflag` selecting which report is
 * active. The down-arrow handler moves that report's page index forward and rebinds its grid to
 * one page-sized slice of a list already held in memory. The two mouse-up handlers only restore
 * the arrow images. The print handler builds a request for the active report from fields saved at
 * query time and from current control state. It then hands the request to one of three print
 * helpers, which call `reportService` and show a message box when the code is not "0", or a toast
 * on success. `Lbl_tjmx_MouseDown` switches between the back/free-dish statistics and detail
 * queries and stores the detail requests in `tcmxreq` and `zcmxreq`, which print cases 4 and 5
 * later reuse.
 */
using PelvaVia.Catering.Commons;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.Report;
using PelvaVia.Catering.Models.Report.Omp;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.Models;
using System.Windows.Threading;
using PelvaVia.Catering.WpfControls;
namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
    public partial class OmpReportMain : Window
    {
        #region 事件
        /// <summary>
        /// 向下翻页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Img_down_MouseDown(object sender, RoutedEventArgs e)
        {
            // `e` can be null when the handler is called directly from code rather than by WPF.
            // Marking the event handled stops it from bubbling further up the element tree.
            if (e != null)
            {
                e.Handled = true;
            }
            // Shows the pressed arrow image. `Img_down_MouseUp` puts back the normal image.
            img_down.Source = new BitmapImage(new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Reports/down-on.png"));
            // Each report keeps its own zero-based page index, page count and page size, so
            // switching reports does not reset the other reports' positions.
            if (queryflag == 1)
            {
                // Stops on the last page. Example: with `pagecount_zdcx` at 3 and the index at 2,
                // 2 + 1 >= 3, so the method returns. With a count of 0 it also returns, because 1
                // >= 0.
                if ((pageindex_zdcx + 1) >= pagecount_zdcx) return;
                pageindex_zdcx++;
                // The label is one-based. For example, index 1 of 3 shows "2/3".
                lbl_pageShow.Content = $"{pageindex_zdcx + 1}/{pagecount_zdcx}";
                // Binds a deferred Skip/Take query over the full list. With a page size of 20 and
                // index 2, it skips 40 rows and shows rows 41 to 60.
                dg_zdcx.DataContext = list_zdcx.Skip(pageindex_zdcx * pagesize_zdcx).Take(pagesize_zdcx);
            }
            else if (queryflag == 2)
            {
                if ((pageindex_yyrb + 1) >= pagecount_yyrb) return;
                pageindex_yyrb++;
                lbl_pageShow.Content = $"{pageindex_yyrb + 1}/{pagecount_yyrb}";
                dg_yyrb.DataContext = list_yyrb.Skip(pageindex_yyrb * pagesize_yyrb).Take(pagesize_yyrb);
            }
            else if (queryflag == 3)
            {
                if ((pageindex_cpxs + 1) >= pagecount_cpxs) return;
                pageindex_cpxs++;
                lbl_pageShow.Content = $"{pageindex_cpxs + 1}/{pagecount_cpxs}";
                dg_cpxs.DataContext = list_cpxs.Skip(pageindex_cpxs * pagesize_cpxs).Take(pagesize_cpxs);
            }
            else if (queryflag == 4)
            {
                if ((pageindex_tcmx + 1) >= pagecount_tcmx) return;
                pageindex_tcmx++;
                lbl_pageShow.Content = $"{pageindex_tcmx + 1}/{pagecount_tcmx}";
                // Flags 4 and 5 both slice `list_tzmx`, each with its own index and page size.
                dg_tcmx.DataContext = list_tzmx.Skip(pageindex_tcmx * pagesize_tcmx).Take(pagesize_tcmx);
            }
            else if (queryflag == 5)
            {
                if ((pageindex_zcmx + 1) >= pagecount_zcmx) return;
                pageindex_zcmx++;
                lbl_pageShow.Content = $"{pageindex_zcmx + 1}/{pagecount_zcmx}";
                dg_zcmx.DataContext = list_tzmx.Skip(pageindex_zcmx * pagesize_zcmx).Take(pagesize_zcmx);
            }
            else if (queryflag == 6)
            {
                if ((pageindex_tctj + 1) >= pagecount_tctj) return;
                pageindex_tctj++;
                lbl_pageShow.Content = $"{pageindex_tctj + 1}/{pagecount_tctj}";
                // Flags 6 and 7 both slice `list_tztj`, each with its own paging fields.
                dg_tctj.DataContext = list_tztj.Skip(pageindex_tctj * pagesize_tctj).Take(pagesize_tctj);
            }
            else if (queryflag == 7)
            {
                if ((pageindex_zctj + 1) >= pagecount_zctj) return;
                pageindex_zctj++;
                lbl_pageShow.Content = $"{pageindex_zctj + 1}/{pagecount_zctj}";
                dg_zctj.DataContext = list_tztj.Skip(pageindex_zctj * pagesize_zctj).Take(pagesize_zctj);
            }
            else if (queryflag == 8)
            {
                if ((pageindex_hycz + 1) >= pagecount_hycz) return;
                pageindex_hycz++;
                lbl_pageShow.Content = $"{pageindex_hycz + 1}/{pagecount_hycz}";
                dg_hycz.DataContext = list_hycz.Skip(pageindex_hycz * pagesize_hycz).Take(pagesize_hycz);
            }
            else if (queryflag == 9)
            {
                if ((pageindex_djbg + 1) >= pagecount_djbg) return;
                pageindex_djbg++;
                lbl_pageShow.Content = $"{pageindex_djbg + 1}/{pagecount_djbg}";
                dg_djbg.DataContext = list_djbg.Skip(pageindex_djbg * pagesize_djbg).Take(pagesize_djbg);
            }
            else if (bd_zdcx.Visibility == Visibility.Visible &&
               queryflag == 31)
            {
                // Flag 31 pages the bill grid only while `bd_zdcx` is visible, and it shares the
                // zdcx paging state with flag 1. When that panel is hidden, flag 31 falls through
                // to the detail branch below.
                if ((pageindex_zdcx + 1) >= pagecount_zdcx) return;
                pageindex_zdcx++;
                lbl_pageShow.Content = $"{pageindex_zdcx + 1}/{pagecount_zdcx}";
                dg_zdcx.DataContext = list_zdcx.Skip(pageindex_zdcx * pagesize_zdcx).Take(pagesize_zdcx);
            }
            else if (bd_zdmx.Visibility == Visibility.Visible &&
               (queryflag == 11 || queryflag == 31 || queryflag == 41 || queryflag == 51))
            {
                // This detail view does not slice a list. Paging is delegated to `PageDown` on
                // `dg_zdmx.ScZcmx`, so the page label is not touched here.
                dg_zdmx.ScZcmx.PageDown();
            }
            else if (bd_zdmx_omp.Visibility == Visibility.Visible && queryflag == 11)
            {
                // This branch is reached for flag 11 only when `bd_zdmx` is hidden, and it uses a
                // one-based index. Example: with a count of 3 and the index at 2, the index
                // becomes 3 and the skip is size × 2. At index 3 nothing happens.
                if (zdmxPageIndex < zdmxPageCount)
                {
                    zdmxPageIndex++;
                    dg_zdmx_omp.DataContext = ompZdmxItems.Skip(zdmxPageSize * (zdmxPageIndex - 1)).Take(zdmxPageSize);
                    lbl_pageShow.Content = zdmxPageIndex + "/" + zdmxPageCount;
                }
            }
            else if (queryflag == 10)
            {
                // Flag 10 binds `dg_dyrz` to pages of `list_rplr`.
                if ((pageindex_dyrz + 1) >= pagecount_dyrz) return;
                pageindex_dyrz++;
                lbl_pageShow.Content = $"{pageindex_dyrz + 1}/{pagecount_dyrz}";
                dg_dyrz.DataContext = list_rplr.Skip(pageindex_dyrz * pagesize_dyrz).Take(pagesize_dyrz);
            }
            else if (queryflag == 12)
            {
                // Flag 12 reuses the yyrb paging fields from flag 2 but binds `dg_cpsdxs` to
                // `cpsdxs_data`. Paging either report therefore moves the same counter.
                if ((pageindex_yyrb + 1) >= pagecount_yyrb) return;
                pageindex_yyrb++;
                lbl_pageShow.Content = $"{pageindex_yyrb + 1}/{pagecount_yyrb}";
                dg_cpsdxs.DataContext = cpsdxs_data.Skip(pageindex_yyrb * pagesize_yyrb).Take(pagesize_yyrb);
            }
        }

        /// <summary>
        /// 向上翻页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Img_up_MouseUp(object sender, RoutedEventArgs e)
        {
            // `e` may be null when the handler is called directly from code.
            if (e != null)
            {
                e.Handled = true;
            }
            // Only restores the released up-arrow image. No page change happens on mouse-up.
            img_up.Source = new BitmapImage(new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Reports/up.png"));
        }

        /// <summary>
        /// 向下翻页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Img_down_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Restores the normal down-arrow image after the press image set in
            // `Img_down_MouseDown`.
            img_down.Source = new BitmapImage(new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Reports/down.png"));

        }

        /// <summary>
        /// Prints the report selected by `queryflag`, building its request from fields captured
        /// when the report was last queried plus the current state of checkboxes, labels and text
        /// boxes.
        /// </summary>
        private void Img_print_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Any exception from building the request or printing is written to the log only. This
            // catch shows nothing to the user.
            try
            {
                // Flags 1 and 31 share one case, and flag 10 is an explicit no-op. Any flag with
                // no case here, such as 11, 41 or 51, prints nothing.
                switch (queryflag)
                {
                    case 1:
                    case 31:
                        {
                            // Reuses `zdcxreq` as it was stored by the last bill query, so the
                            // printout matches the data on screen.
                            PrintBillReport(zdcxreq);
                            e.Handled = true;
                        }
                        break;
                    case 2:
                        {
                            //营业日报表
                            var businessReq = new BusinessDailyRequests();
                            // The business daily request takes its store, business type and
                            // store-id filters from the yyrb fields saved by the last daily-report
                            // query.
                            businessReq.blidname = yyrb_blidname;
                            businessReq.businesstype = businessTypeYyrb;
                            businessReq.blids = yyrb_blids;
                            businessReq.computerip = Public.LocalIpV4HostIP;
                            // The receipt-amount checkbox is sent as 1 when checked and 0
                            // otherwise.
                            businessReq.IsViewReceiptAmount = cb_shss.IsChecked == true ? 1 : 0;
                            businessReq.querymode = querymode;
                            // In query mode 1 the names and ids come from `yyrb_ctnames` and
                            // `yyrbct_stid`, and in mode 2 from the pt fields. Any other mode
                            // leaves `ptname` and `ptids` unset.
                            if (querymode == 1)
                            {
                                businessReq.ptname = yyrb_ctnames;
                                businessReq.ptids = yyrbct_stid;
                            }

                            if (querymode == 2)
                            {
                                businessReq.ptname = yyrb_ptname;
                                businessReq.ptids = yyrb_ptids;
                            }

                            businessReq.searchType = yyrb_type;
                            // Only search type 1 sends a time range, read from the two labels so
                            // that the printed range matches what is displayed.
                            if (businessReq.searchType == 1)
                            {
                                businessReq.beginTime = lbl_yyrbTimeStart.Content.ToString();
                                businessReq.endTime = lbl_yyrbTimeEnd.Content.ToString();
                            }
                            BusinessIncomeReportPrint(businessReq);
                            e.Handled = true;
                        }
                        break;
                    case 3:
                        {
                            //菜品销售统计
                            //菜品销售打印功能
                            var req = new reportPrintRequests();
                            // The filter id lists come from the last dish-sales query.
                            req.blids = cpxs_blids;
                            req.cdids = cpxs_cdids;
                            req.rcids = cpxs_rcids;
                            req.practiceids = cpxs_practiceid;
                            req.storecategoryids = cpxs_shopshowid;
                            // Committype 1 with billtype 1 makes `DishesReportPrint` send report
                            // type 6 through the generic print call.
                            req.committype = 1;
                            req.computerip = Public.LocalIpV4HostIP;
                            req.dishesno = "";
                            req.epno = Public.LoginNo;
                            // `int.Parse` throws if `Public.Shift` is not an integer. The outer
                            // catch then logs the error and nothing is printed.
                            req.shift = int.Parse(Public.Shift);
                            req.printtype = 1;
                            req.billtype = cpxs_billtype;
                            req.querymode = querymode;
                            // The shifts list follows the query mode: the ct shift ids for mode 1,
                            // `cpxs_shifts` for mode 2, and null for anything else.
                            if (req.querymode == 1)
                                req.shifts = cpxsct_stid;
                            else if (req.querymode == 2)
                                req.shifts = cpxs_shifts;
                            else
                                req.shifts = null;


                            // The dish filter is applied only when a dish object is held in the
                            // text box's `Tag` and the text is not empty. Its number and id are
                            // read from that `DishesForReport`.
                            if (txt_cpxsDishes.Tag != null && txt_cpxsDishes.Text != "")
                            {
                                req.dishesno = (txt_cpxsDishes.Tag as DishesForReport).dishesno;
                                req.dishesid = (txt_cpxsDishes.Tag as DishesForReport).dishesid;
                            }
                            // Billtype 1 sends the displayed time range, type 3, and the business
                            // type of the checked radio button. Other billtypes send type 1 and
                            // business type -1.
                            if (req.billtype == 1)
                            {
                                req.starttime = lbl_cpxsTimeStart.Content.ToString();
                                req.endtime = lbl_cpxsTimeEnd.Content.ToString();
                                req.type = 3;

                                // Non-radio children are skipped. If several radio buttons are
                                // checked, the last one wins. If none is checked, `businesstype`
                                // keeps its default.
                                foreach (var control in wp_cpxsbusinesstype.Children)
                                {
                                    if (control is RadioButton)
                                    {
                                        var radio = control as RadioButton;
                                        if (radio.IsChecked == true)
                                        {
                                            // `Convert.ToInt32` turns a null `Tag` into 0 and
                                            // throws if the tag is not numeric.
                                            req.businesstype = Convert.ToInt32(radio.Tag);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                req.type = 1;
                                req.businesstype = -1;
                            }
                            // The two checkboxes are sent as 1 or 0.
                            if (cb_ispractice.IsChecked == true)
                            {
                                req.ispractice = 1;
                            }
                            else
                            {
                                req.ispractice = 0;
                            }
                            if (cb_isrecommend.IsChecked == true)
                            {
                                req.isrecommend = 1;
                            }
                            else
                            {
                                req.isrecommend = 0;
                            }
                            req.ispackageflag = ispackageflag;
                            req.istopping = isToppingflag;
                            req.backremark = "";
                            DishesReportPrint(req);
                            e.Handled = true;
                        }
                        break;
                    case 4:
                        {
                            //退菜明细
                            PrintBackOrFreeDishesReport(tcmxreq);
                            e.Handled = true;
                        }
                        break;
                    case 5:
                        {

                            //赠菜明细
                            PrintBackOrFreeDishesReport(zcmxreq);
                            e.Handled = true;
                        }
                        break;
                    case 6:
                        {
                            // Builds the back-dish statistics print request.
                            var req = new reportPrintRequests();
                            // This billtype is overwritten by `tcmx_billtype` a few lines below,
                            // so the final value comes from that field.
                            req.billtype = 1;
                            // Committype 2 with billtype 1 prints as report type 8 in
                            // `DishesReportPrint`.
                            req.committype = 2;
                            // Sends empty filter lists rather than nulls.
                            req.blids = new List<int>();
                            req.cdids = new List<int>();
                            req.shifts = new List<int>();
                            req.rcids = new List<int>();
                            req.computerip = Public.LocalIpV4HostIP;
                            req.epno = Public.LoginNo;
                            req.dishesno = "";
                            req.mnemonic = "";
                            req.printtype = 2;
                            req.type = tcmx_type;
                            req.billtype = tcmx_billtype;
                            // A time range is sent only for type 3.
                            if (req.type == 3)
                            {
                                req.starttime = lbl_tctjTimeStart.Content.ToString();
                                req.endtime = lbl_tctjTimeEnd.Content.ToString();
                            }
                            req.businesstype = -1;
                            req.backremark = tcmx_backRemarks;
                            req.istopping = checkIstopping;
                            req.epnoKey = tcmx_epnos;
                            DishesReportPrint(req);
                            e.Handled = true;
                        }
                        break;
                    case 7:
                        {
                            //赠菜统计打印
                            var req = new reportPrintRequests();
                            req.billtype = 1;
                            // Committype 3 with billtype 1 prints as report type 10.
                            req.committype = 3;
                            req.blids = new List<int>();
                            req.cdids = new List<int>();
                            req.shifts = new List<int>();
                            req.rcids = new List<int>();
                            req.computerip = Public.LocalIpV4HostIP;
                            req.epno = Public.LoginNo;
                            req.dishesno = "";
                            req.mnemonic = "";
                            req.printtype = 3;
                            req.type = zcmx_type;
                            req.billtype = zcmx_billtype;
                            if (req.type == 3)
                            {
                                req.starttime = lbl_zctjTimeStart.Content.ToString();
                                req.endtime = lbl_zctjTimeEnd.Content.ToString();
                            }
                            req.businesstype = -1;
                            req.backremark = zcmx_giveRemarks;
                            // The free-dish print always sends `istopping` as 1, unlike the
                            // back-dish case, which uses `checkIstopping`.
                            req.istopping = 1;
                            req.epnoKey = zcmx_epnos;
                            DishesReportPrint(req);
                            e.Handled = true;
                        }
                        break;
                    case 8:
                        {
                            //酒楼会员充值
                            PrintReportMemberCityPayment(reporthycz);
                            e.Handled = true;
                        }
                        break;
                    case 9:
                        {
                            //酒楼会员等级变更
                            PrintReportMemberShipLevelChg(reportdjbg);
                            e.Handled = true;
                        }
                        break;
                    case 10:
                        break;
                    case 12:
                        //餐品时段销售
                        {
                            // Takes no request, so it prints whatever the time-slot report's own
                            // state holds.
                            PrintCpsdxsReport();
                            e.Handled = true;
                        }
                        break;

                }
            }
            catch (Exception fd)
            {
                // The log entry joins a localized prefix, the exception message and the stack
                // trace.
                WriteLog(Application.Current.TryFindResource("str_Clicktheprintbuttonabnormal").ToString() + fd.Message + fd.StackTrace);
            }
        }
        #endregion 事件
        #region 私有成员
        /// <summary>
        /// 菜品退赠统计报表打印方法
        /// </summary>
        private void DishesReportPrint(reportPrintRequests req)
        {
            // Handles failures in two ways: a non-"0" result shows a modal box with the service
            // message, and an exception is logged and shown as a toast.
            try
            {

                ApiModel result = null;
                // Billtype 1 goes through the generic print call, with the report type chosen by
                // committype: 1 maps to 6, 2 to 8 and 3 to 10. The template address is the `Item2`
                // of the first `printList` tuple whose `Item1` equals that type. If there is no
                // match, `FirstOrDefault` yields null and so does the address.
                if (req.billtype == 1)
                {
                    // A committype other than 1, 2 or 3 leaves `result` null, which is then
                    // reported through the failure box below.
                    if (req.committype == 1)
                        result = reportService.Print(new Omp_Print_Report_RequestModel { reportType = 6, computerIp = Public.LocalIpV4HostIP, fileOSSUrl = printList.Where(s => s.Item1 == 6)?.FirstOrDefault()?.Item2, reportQuery = req }, true);
                    else if (req.committype == 2)
                        result = reportService.Print(new Omp_Print_Report_RequestModel { reportType = 8, computerIp = Public.LocalIpV4HostIP, fileOSSUrl = printList.Where(s => s.Item1 == 8)?.FirstOrDefault()?.Item2, reportQuery = req }, true);
                    else if (req.committype == 3)
                        result = reportService.Print(new Omp_Print_Report_RequestModel { reportType = 10, computerIp = Public.LocalIpV4HostIP, fileOSSUrl = printList.Where(s => s.Item1 == 10)?.FirstOrDefault()?.Item2, reportQuery = req }, true);
                }
                else
                {
                    // Every billtype other than 1 uses the dedicated dish-report print call.
                    result = reportService.DishesReportPrint(req, true);
                }
                var msg = result?.msg;
                // A null result makes `result?.code` null, which differs from "0". It therefore
                // opens the message box, with an empty (null) message.
                if (result?.code != "0")
                {
                    var msgbox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK, 0);
                    // Owning the dialog keeps it above this window. `ShowDialog` blocks until it
                    // is closed.
                    msgbox.Owner = this;
                    msgbox.ShowInTaskbar = false;
                    msgbox.ShowDialog();
                }
                else
                {
                    ToastOpenMsg(Application.Current.TryFindResource("str_Printsuccessfully").ToString());
                }
            }
            catch (Exception ex)
            {
                // The log entry gets a localized prefix plus the exception details, and the user
                // sees a short retry toast on `gd_desc`.
                WriteLog(Application.Current.TryFindResource("str_Dishesprintingfailed").ToString() +
                    ex.Message + ex.StackTrace);
                Toast.makeText(gd_desc, Application.Current.TryFindResource("str_Printingfailedpleasetryagain").ToString()).show();
            }
        }
        /// <summary>
        /// 吐司打开
        /// </summary>
        /// <param name="msgStr"></param>
        private void ToastOpenMsg(string msgStr)
        {
            // All toasts from this window are shown on the `gd_desc` element.
            Toast.makeText(gd_desc, msgStr).show();
        }
        /// <summary>
        /// 退菜明细报表打印
        /// </summary>
        private void PrintBackOrFreeDishesReport(reportsDetailsRequests req)
        {
            try
            {

                ApiModel result = null;
                // Only billtype 1 combined with committype 2 uses the generic print call, as
                // report type 11. Every other combination, including the committype 1 that
                // `Lbl_tjmx_MouseDown` sets on `tcmxreq`, goes to the dedicated back/free-dish
                // print call.
                if (req.billtype == 1 && req.committype == 2)
                    result = reportService.Print(new Omp_Print_Report_RequestModel { reportType = 11, computerIp = Public.LocalIpV4HostIP, fileOSSUrl = printList.Where(s => s.Item1 == 11)?.FirstOrDefault()?.Item2, reportQuery = req }, true);
                else
                    result = reportService.PrintBackOrFreeDishesReport(req, true);
                var msg = result?.msg;
                // As in `DishesReportPrint`, a null result counts as a failure and opens the box
                // with a null message.
                if (result?.code != "0")
                {
                    var msgbox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK, 0);
                    msgbox.Owner = this;
                    msgbox.ShowInTaskbar = false;
                    msgbox.ShowDialog();
                    return;
                }
                else
                {
                    ToastOpenMsg(Application.Current.TryFindResource("str_Printsuccessfully").ToString());
                }
            }
            catch (Exception ex)
            {
                WriteLog(Application.Current.TryFindResource("str_Dishesprintingfailed").ToString() +
                    ex.Message + ex.StackTrace);
                Toast.makeText(gd_desc, Application.Current.TryFindResource("str_Printingfailedpleasetryagain").ToString()).show();
            }
        }
        /// <summary>
        /// 营业报表打印方法
        /// </summary>
        /// <param name="businessReq"></param>
        private void BusinessIncomeReportPrint(BusinessDailyRequests businessReq)
        {
            try
            {
                // Both values start empty, so a null result leaves `code` as "", which takes the
                // failure path with an empty message.
                string msg = "", code = "";

                // The daily business report always prints as report type 5, with its template
                // looked up in `printList` in the same way as the dish reports.
                var result = reportService.Print(new Omp_Print_Report_RequestModel { reportType = 5, computerIp = Public.LocalIpV4HostIP, fileOSSUrl = printList.Where(s => s.Item1 == 5)?.FirstOrDefault()?.Item2, reportQuery = businessReq }, true);
                if (result != null)
                {
                    msg = result.msg;
                    code = result.code;
                }
                if (code != "0")
                {
                    var msgbox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK, 0);
                    msgbox.Owner = this;
                    msgbox.ShowInTaskbar = false;
                    msgbox.ShowDialog();
                }
                else
                {
                    ToastOpenMsg(Application.Current.TryFindResource("str_Printsuccessfully").ToString());
                }
            }
            catch (Exception ex)
            {
                // Uses its own localized log prefix and toast text, which differ from the
                // dish-print resources.
                WriteLog(Application.Current.TryFindResource("str_Operationsummaryprintingfailed").ToString() +
                    ex.Message + ex.StackTrace);
                Toast.makeText(gd_desc, Application.Current.TryFindResource("str_Printfailedpleasetryagain").ToString()).show();
            }
        }

        #endregion 私有成员

        /// <summary>
        /// 退赠统计明细
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Lbl_tjmx_MouseDown(object sender, RoutedEventArgs e)
        {
            // Marked handled, as in the arrow handlers, when `e` is supplied.
            if (e != null)
            {
                e.Handled = true;
            }
            // The label's `Tag` selects the direction. "1" runs a statistics query for flags 4 and
            // 5, and "0" runs a detail query for flags 6 and 7. Any other tag value, or a flag
            // outside those pairs, does nothing.
            if (lbl_tjmx.Tag.ToString() == "1")
            {
                if (queryflag == 4)
                {
                    //退菜统计
                    var req = new reportsRequests();
                    req.billtype = tcmx_billtype;
                    req.blids = new List<int>();
                    req.cdids = new List<int>();
                    req.shifts = new List<int>();
                    req.committype = 2;
                    req.dishesno = "";
                    req.epno = Public.LoginNo;
                    // The dish-name filter is the trimmed text for billtype 1 and empty for
                    // billtype 0. Any other billtype leaves it unset.
                    if (req.billtype == 1)
                        req.dishesname = txt_tcmxDishes.Text.Trim();
                    else if (req.billtype == 0)
                        req.dishesname = "";
                    req.type = tcmx_type;
                    req.businesstype = -1;
                    req.istopping = checkIstopping;
                    req.backremark = tcmx_backRemarks;
                    req.epnoKey = tcmx_epnos;
                    // Only type 3 carries the time range from the statistics labels.
                    if (tcmx_type == 3)
                    {
                        req.starttime = lbl_tctjTimeStart.Content.ToString();
                        req.endtime = lbl_tctjTimeEnd.Content.ToString();
                    }
                    GetSaleReport(req);
                }
                else if (queryflag == 5)
                {
                    //赠菜统计
                    var req = new reportsRequests();
                    req.billtype = zcmx_billtype;
                    req.blids = new List<int>();
                    req.cdids = new List<int>();
                    req.shifts = new List<int>();
                    req.committype = 3;
                    req.dishesno = "";
                    req.epno = Public.LoginNo;
                    req.mnemonic = "";
                    req.dishesname = txt_zcmxDishes.Text;
                    req.type = zcmx_type;
                    req.businesstype = -1;
                    req.istopping = 1;
                    req.backremark = zcmx_giveRemarks;
                    req.epnoKey = zcmx_epnos;
                    if (zcmx_type == 3)
                    {
                        req.starttime = lbl_zctjTimeStart.Content.ToString();
                        req.endtime = lbl_zctjTimeEnd.Content.ToString();
                    }
                    GetSaleReport(req);
                }

            }
            else if (lbl_tjmx.Tag.ToString() == "0")
            {
                if (queryflag == 6)
                {
                    // Replaces `tcmxreq`, so a later print on flag 4 sends exactly this detail
                    // query.
                    tcmxreq = new reportsDetailsRequests();
                    tcmxreq.committype = 1;
                    // Sends `dnid` -1 and always copies the time range from the labels, whatever
                    // the type, unlike the statistics request.
                    tcmxreq.dnid = -1;
                    tcmxreq.starttime = lbl_tctjTimeStart.Content.ToString();
                    tcmxreq.endtime = lbl_tctjTimeEnd.Content.ToString();
                    tcmxreq.shifts = tcmx_shifts;
                    tcmxreq.type = tcmx_type;
                    tcmxreq.billtype = tcmx_billtype;
                    tcmxreq.isweight = 2;
                    // The dish filter needs both a non-empty code and a non-zero id. Otherwise
                    // `dishesno` is sent empty and `dishesid` keeps the value from the new object.
                    if (!string.IsNullOrEmpty(tcdish) && tcdishid != 0)
                    {
                        tcmxreq.dishesid = tcdishid;
                        tcmxreq.dishesno = tcdish;
                    }

                    else tcmxreq.dishesno = "";
                    tcmxreq.epno = tcmx_epnos;
                    tcmxreq.backremark = tcmx_backRemarks;
                    // The printing employee is the logged-in user, while `epno` carries the
                    // employee filter.
                    tcmxreq.printerepno = Public.LoginNo;
                    tcmxreq.computerip = Public.LocalIpV4HostIP;
                    tcmxreq.istopping = checkIstopping;
                    tcmxreq.backremark = tcmx_backRemarks;
                    tcmxreq.dishesname = txt_tcmxDishes.Text;
                    // The second argument, 2, matches the committype that the back-dish statistics
                    // use. The free-dish call below passes 3.
                    GetBackAndGiveDetails(tcmxreq, 2);
                }
                else if (queryflag == 7)
                {
                    // Replaces `zcmxreq`, which the flag 5 print case reuses.
                    zcmxreq = new reportsDetailsRequests();
                    zcmxreq.committype = 2;
                    zcmxreq.dnid = -1;
                    zcmxreq.starttime = lbl_zctjTimeStart.Content.ToString();
                    zcmxreq.endtime = lbl_zctjTimeEnd.Content.ToString();
                    zcmxreq.type = zcmx_type;
                    zcmxreq.billtype = zcmx_billtype;
                    zcmxreq.isweight = 2;
                    zcmxreq.dishesname = txt_zcmxDishes.Text;
                    // Uses the same rule as the back-dish request: both the code and the id must
                    // be set for the dish filter to apply.
                    if (!string.IsNullOrEmpty(zcdish) && zcdishid != 0)
                    {
                        zcmxreq.dishesid = zcdishid;
                        zcmxreq.dishesno = zcdish;
                    }
                    else zcmxreq.dishesno = "";
                    zcmxreq.epno = zcmx_epnos;
                    zcmxreq.backremark = zcmx_giveRemarks;
                    zcmxreq.printerepno = Public.LoginNo;
                    zcmxreq.computerip = Public.LocalIpV4HostIP;
                    // As in the other free-dish requests, `istopping` is fixed at 1.
                    zcmxreq.istopping = 1;
                    zcmxreq.backremark = zcmx_giveRemarks;
                    GetBackAndGiveDetails(zcmxreq, 3);
                }
            }
        }
    }
}
