/*
 * Runs two report queries for this window: the bill query and the daily business income report.
 * Each Get method checks the date range against a configurable day limit and opens a report wait
 * window. It fetches on a background task, then reads the result code once _Show returns: "0"
 * loads the grid, "-100" offers a retry that calls the same method again, and anything else shows
 * a message. The Load methods fill the shared description label, the totals panel sp_hj, the page
 * label and a data grid, keeping paging state in the window's count, page-size and page-count
 * fields. Two text handlers cap the length of the bill number and member number boxes.
 */
using Pelvavia.Catering.Infrastructure.PromptForms.PageWait;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Service.Report;
using PelvaVia.Catering.Models.Report;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Linq;
using PelvaVia.Catering.Models.Requests;
using System.Threading.Tasks;

using PelvaVia.Catering.WpfControls;
namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
    /// <summary>
    /// OmpReportMain.xaml 的交互逻辑
    /// </summary>
    public partial class OmpReportMain : Window
    {
        #region 账单查询
        /// <summary>
        /// Returns the number of bill rows loaded, or 0 when the range is rejected, the result is
        /// empty, the query fails, or a retry is chosen (the retried call's count is discarded).
        /// </summary>
        private int GetBillReport(billReportsRequests billReports)
        {
            int total = 0;

            // Only committype 1 is range-limited here; other commit types skip the check.
            if (billReports.committype == 1)
            {
                // The limit comes from configuration with "7" as the default, and int.Parse throws
                // if the configured value is not an integer.
                var compareTime = int.Parse(Global.GetConfigValue("ompReport_SearchTimeInterval", "7"));
                // The check uses >=, so the limit itself is already too long: with the default of
                // 7, a range 6 days long passes and one exactly 7 days long is rejected.
                if ((DateTime.Parse(billReports.endtime) - DateTime.Parse(billReports.starttime)).TotalDays >= compareTime)
                {
                    Toast.makeText(gd_desc, string.Format("查询间隔日期不能大于{0}天", compareTime)).show();
                    return 0;
                }
            }
            //-------------------打开窗口时先提示报表加载
            total = 0;
            // Written either by the worker task or by the wait window's CloseEvent, then read on
            // this thread after _Show returns.
            ApiModel<getBillReports> model = null;
            var pageWait = new PageWaitingService(PageWaitingType.LoadingFiveSeconds).CreateReportPageWaiting();
            // Cleared when the user closes the wait window, so the worker does not try to close it
            // a second time.
            bool isContinue = true;
            pageWait.CloseEvent += (s, e) =>
            {
                isContinue = false;
                // A closed wait window turns into a "-1" result carrying the empty-result text,
                // which sends the flow into the generic message-box branch below.
                model = new ApiModel<getBillReports>
                {
                    code = "-1",
                    msg = Application.Current.FindResource("str_Thequeryresultisempty").ToString()
                };
                return;
            };
            //==================报表数据==================
            Task.Factory.StartNew(() =>
            {
                // StaffMeal is only filled for committype 1, because only that path goes to
                // GetZdcxReport.
                if (billReports.committype == 1)
                {
                    // The radio buttons belong to the UI thread, so they are read through
                    // Dispatcher.Invoke before the service call on this worker thread.
                    Dispatcher.Invoke(() =>
                    {
                        if (sp_meal.Visibility == Visibility.Visible)
                        {
                            // Mapping: option 1 sends "1", option 2 sends "2", and option 3 sends
                            // "0". If none is checked, StaffMeal keeps whatever value the request
                            // already had.
                            if (rb_meal_1.IsChecked.Value)
                                billReports.StaffMeal = "1";
                            else if (rb_meal_2.IsChecked.Value)
                                billReports.StaffMeal = "2";
                            else if (rb_meal_3.IsChecked.Value)
                                billReports.StaffMeal = "0";
                        }
                        else
                        {
                            // A hidden meal panel sends an empty StaffMeal, so no meal filter is
                            // applied.
                            billReports.StaffMeal = "";
                        }

                    });
                    model = ompReportService.GetZdcxReport(billReports);
                }
                else
                {
                    // Every commit type other than 1 goes to the general report service, with
                    // false as the second argument.
                    model = reportService.GetBillReport(billReports,false);
                }
                // Closing the wait window happens on the UI thread, and is skipped if the user
                // already closed it.
                Dispatcher.Invoke(() =>
                {
                    if (isContinue && pageWait != null)
                    {
                        pageWait._Close();
                    }
                });
            });
            pageWait._Show();

            // With the null-conditional operator, a missing model leaves code null, so it falls
            // into the final else branch.
            var msg = model?.msg;
            var code = model?.code;
            if (model != null && code == "0")
            {
                var ribs = model.list;
                if (ribs.Count > 0)
                {
                    //打印第一联数据
                    if (billReports.committype == 1)
                    {
                        // Print slot 1 receives the raw jsonData only for committype 1. This
                        // matches LoadBillReport, which shows the print icon only when committype
                        // is not 2.
                        addPrintData(1, model.jsonData);
                    }

                    // The return value is the full row count, not the number of rows on one page.
                    total = ribs.Count;
                    LoadBillReport(ribs, billReports);
                }
                else
                {
                    total = 0;
                    Toast.makeText(gd_desc, Application.Current.TryFindResource("str_Thequeryresultisempty").ToString()).show();

                }
            }
            else if (code == "-100")
            {
                // Code "-100" shows a retry/give-up dialog. OK re-runs the whole query with the
                // same request, including the range check and the StaffMeal read.
                var p = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.FindResource("m_202105061806").ToString(), 1, MsgBoxButton.OkAndCancel);
                p.Owner = this;
                p.ShowInTaskbar = false;
                p.SetCancelContent(Application.Current.FindResource("str_Giveup").ToString());
                p.SetOkContent(Application.Current.FindResource("str_btn_retry").ToString());
                if (p.ShowDialog() == true)
                {
                    GetBillReport(billReports);
                }
            }
            else
            {
                total = 0;
                // An empty message from the server or the cancel path falls back to the localized
                // empty-result text.
                if (string.IsNullOrEmpty(msg))
                {
                    msg = Application.Current.FindResource("str_Thequeryresultisempty").ToString();
                }
                var ms = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK)
                {
                    Owner = this
                };
                ms.ShowDialog();
                ms.ShowInTaskbar = false;
            }

            return total;
        }

        /// <summary>
        /// Rebuilds the bill grid from report rows. It sets column visibility and the description
        /// text, builds the binding rows, and adds the totals labels. It then computes paging from
        /// the grid's height and shows the page at pageindex_zdcx.
        /// </summary>
        private void LoadBillReport(List<getBillReports> report, billReportsRequests req)
        {
            // Unpaid bills (committype 2) hide the pay time, payment and invoice columns and the
            // print icon. Every other commit type shows them.
            if (req.committype==2)
            {
                dgtc_paytime.Visibility = Visibility.Collapsed;
                dgtc_payment.Visibility = Visibility.Collapsed;
                dgtc_invoice.Visibility = Visibility.Collapsed;
                img_print.Visibility = Visibility.Collapsed;
            }
            else
            {
                dgtc_paytime.Visibility = Visibility.Visible;
                dgtc_payment.Visibility = Visibility.Visible;
                dgtc_invoice.Visibility = Visibility.Visible;
                img_print.Visibility = Visibility.Visible;
            }

            // The grid area is the screen height minus 130, and this height also sets the page
            // size below.
            bd_zdcx.Height = ScreenH - 130;
            gd_desc.Visibility = Visibility.Hidden;
            gd_reportData.Visibility = Visibility.Visible;
            bd_zdcx.Visibility = Visibility.Visible;
            bd_cpxs.Visibility = Visibility.Hidden;
            lbl_tjmx.Visibility = Visibility.Hidden;
            lbl_tjmx.Width = 0;
            lbl_tjmx.Margin = new Thickness(0, 0, 0, 0);
            // An empty district list is shown as "All". Otherwise the single trailing comma left
            // by the selection builder is dropped, for example "A,B," becomes "A,B".
            if (zdcx_blnames == "")
            {
                zdcx_blnames = Application.Current.TryFindResource("str_All").ToString();
            }
            else
            {
                if (zdcx_blnames.EndsWith(","))
                {
                    zdcx_blnames = zdcx_blnames.Remove(zdcx_blnames.Length - 1);
                }
            }
            if (zdcx_pmnames == "")
            {
                zdcx_pmnames = Application.Current.TryFindResource("str_All").ToString();
            }
            else
            {
                if (zdcx_pmnames.EndsWith(","))
                {
                    zdcx_pmnames = zdcx_pmnames.Remove(zdcx_pmnames.Length - 1);
                }
            }

            // Only three type/committype pairs build a new description. Any other pair leaves
            // zdcx_desc as it was from an earlier query.
            if (req.type == 0 && req.committype == 2)
            {
                zdcx_desc = string.Format(Application.Current.TryFindResource("str_UnpaidBill1BillOperationDistrict0Businesstype2").ToString(), zdcx_blnames, zdcx_zdsource, zdcx_businesstype);
            }
            else if (req.type == 1 && req.committype == 1)
            {
                zdcx_desc = string.Format(Application.Current.TryFindResource("str_Paidonduty2BillPaymentmethod0Operationdistrict1Businesstype3").ToString(), zdcx_pmnames, zdcx_blnames, zdcx_zdsource, zdcx_businesstype);
            }
            else if (req.type == 3 && req.committype == 1)
            {
                zdcx_desc = string.Format(Application.Current.TryFindResource("str_0to14BillPaymentMethod2OperationDistrict3BusinessType5").ToString(), req.starttime, req.endtime, zdcx_pmnames, zdcx_blnames, zdcx_zdsource, zdcx_businesstype);
            }
            // queryflag 3 shows the dish-sales description in place of the bill one, even though
            // the bill grid is being loaded.
            if (queryflag == 3)
            {
                lbl_desc.Text = cpxs_desc;
            }
            else
            {
                lbl_desc.Text = zdcx_desc;
            }

            list_zdcx = new List<billReportBind>();
            // d1 accumulates consumeamount and d3 totalcollection. These two feed the totals
            // labels.
            double d1 = 0;
            double d2 = 0;
            double d3 = 0;
            foreach (var item in report)
            {
                // brb is a window field, but a fresh instance is made for each row, so the rows
                // added to list_zdcx are all distinct.
                brb = new billReportBind();
                brb.ognid = item.ognid;
                brb.billid = item.billid;
                brb.paytime = item.paytime;
                brb.billno = item.billno;
                brb.tableno = item.tableno;
                brb.price = item.price;
                brb.totalcollection = item.totalcollection;
                // Any invoiceflag other than 1, including 0 or an unknown value, shows as "No".
                if (item.invoiceflag == 1)
                {
                    brb.invoiceflag = Application.Current.TryFindResource("str_Yes").ToString(); //"是";
                }
                else
                {
                    brb.invoiceflag = Application.Current.TryFindResource("str_No").ToString();//"否";
                }
                brb.consumeamount = item.consumeamount;
                d1 += item.consumeamount;
                brb.consume = item.consume;
                d2 += item.consume;
                brb.excellent = item.excellent;
                d3 += item.totalcollection;
                if (item.paymentList != null && item.paymentList.Count > 0)
                {
                    // Payment names are joined with commas and the trailing comma is removed:
                    // "Cash" then "Card" gives "Cash,Card," and then "Cash,Card". A row with no
                    // payments keeps its initial payment value.
                    foreach (var item2 in item.paymentList)
                    {
                        brb.payment = brb.payment + item2.pmname + ",";
                    }
                    if (brb.payment.EndsWith(","))
                    {
                        brb.payment = brb.payment.Remove(brb.payment.Length - 1);
                    }
                }

                // Marking rows as checked out only for committype 1 keeps unpaid-bill rows
                // distinguishable in the grid.
                if (req.committype == 1)
                {
                    brb.isCheckout = 1;
                }
                list_zdcx.Add(brb);
            }
            // The totals panel is cleared first so that repeated queries do not stack old labels.
            sp_hj.Children.Clear();
            l1 = new Label();
            l1.Content = Application.Current.TryFindResource("str_Totalconsumption").ToString();
            l1.FontSize = 18;
            l1.Margin = new Thickness(10, 0, 0, 0);
            l1.Foreground = brush333333;
            l2 = new Label();
            // Totals use two decimals, for example a d1 of 1234.5 shows as "1234.50".
            l2.Content = d1.ToString("F2");
            l2.FontSize = 22;
            l2.Margin = new Thickness(5, 0, 0, 0);
            l2.Foreground = brush333333;
            l5 = new Label();
            l5.Content = Application.Current.TryFindResource("str_Totalreceivables").ToString();
            l5.FontSize = 18;
            l5.Margin = new Thickness(10, 0, 0, 0);
            l5.Foreground = brush333333;
            l6 = new Label();
            l6.Content = d3.ToString("F2");
            l6.FontSize = 22;
            l6.Margin = new Thickness(5, 0, 0, 0);
            l6.Foreground = brush333333;
            sp_hj.Children.Add(l1);
            sp_hj.Children.Add(l2);
            sp_hj.Children.Add(l5);
            sp_hj.Children.Add(l6);
            if (req.committype == 1)
            {
                
                Label lb = new Label();
                lb.FontSize = 16;
                lb.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f72e2e"));
                // SetResourceReference binds the text to the resource key, so it follows a
                // resource change such as a language switch. The other labels copy their text
                // once.
                lb.SetResourceReference(Label.ContentProperty, "str_lbl_copymsg3");
                lb.VerticalContentAlignment = VerticalAlignment.Center;
                sp_hj.Children.Add(lb);

            }
            //========计算========
            count_zdcx = list_zdcx.Count;
            // Rows are taken as 60 units tall. With ScreenH 1080, the height is 950, 950/60 =
            // 15.83, and the page size is 15.
            double dd1 = bd_zdcx.Height / 60;
            dg_zdcx.Height = bd_zdcx.Height;
            pagesize_zdcx = Convert.ToInt32(Math.Floor(dd1));
            // An empty result shows page 0 instead of 1, so the label reads "0/0".
            double iTmp1 = count_zdcx == 0 ? 0 : pageindex_zdcx + 1;
            // Page count is the ceiling of count over size: 31 rows at size 15 gives 31 % 15 = 1,
            // so 2 + 1 = 3 pages.
            pagecount_zdcx = count_zdcx % pagesize_zdcx == 0 ? count_zdcx / pagesize_zdcx : (count_zdcx / pagesize_zdcx) + 1;
            lbl_pageShow.Content = $"{iTmp1}/{pagecount_zdcx}";
            // pageindex_zdcx is not reset here, so a new query opens on the page that was current
            // before.
            dg_zdcx.DataContext = list_zdcx.Skip(pageindex_zdcx * pagesize_zdcx).Take(pagesize_zdcx);
        }
        #endregion

        /// <summary>
        /// Setting Text inside TextChanged raises the event again. Each pass drops one trailing
        /// character, so a pasted 40-character value shrinks one character at a time until 30
        /// remain.
        /// </summary>
        private void txt_billno_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The value is trimmed before the length check, so an over-long value also loses its
            // surrounding spaces when it is rewritten.
            var value = txt_billno.Text.Trim();
            if (value.Length > 30)
            {
                txt_billno.Text = value.Remove(value.Length - 1);
            }
        }

        /// <summary>
        /// Same length cap as the bill number box, but at 50 characters.
        /// </summary>
        private void txt_vipno_TextChanged(object sender, TextChangedEventArgs e)
        {
            var value = txt_vipno.Text.Trim();
            if (value.Length > 50)
            {
                txt_vipno.Text = value.Remove(value.Length - 1);
            }
        }

        #region 查询营业日报

        /// <summary>
        /// 查询营业日报
        /// </summary>
        private void GetBusinessIncome(BusinessDailyRequests businessReq)
        {
            // Unlike the bill query, the day limit here applies to every request, whatever its
            // search type.
            var compareTime = int.Parse(Global.GetConfigValue("ompReport_SearchTimeInterval", "7"));
            if ((DateTime.Parse(businessReq.endTime) - DateTime.Parse(businessReq.beginTime)).TotalDays >= compareTime)
            {
                Toast.makeText(gd_desc, string.Format("查询间隔日期不能大于{0}天", compareTime)).show();
                return;
            }
            string msg = "";
            string code = "";
            BusinessDailyReturnsModel model = null;
            var pageWait = new PageWaitingService(PageWaitingType.LoadingFiveSeconds).CreateReportPageWaiting();
            bool isContinue = true;
            pageWait.CloseEvent += (s, e) =>
            {
                isContinue = false;
                model = new BusinessDailyReturnsModel
                {
                    code = "-1",
                    msg = Application.Current.FindResource("str_Thequeryresultisempty").ToString()
                };
                return;
            };
            // No UI controls are read on the worker, so the service call runs directly and only
            // closing the wait window is sent to the UI thread.
            Task.Factory.StartNew(() =>
            {
                model = ompReportService.GetYyrbReport(businessReq);
                Dispatcher.Invoke(() =>
            {
                if (isContinue && pageWait != null)
                {
                    pageWait._Close();
                }
            });
            });
            pageWait._Show();
            // code stays "" when model is null, which leads to the message-box branch.
            if (model!=null)
            {
                msg = model.msg;
                code = model.code;
            }

            // Success also requires list4 of the first returned item to be present. A "0" result
            // without it falls through to the message box with the server's message or the
            // empty-result text.
            if (code == "0" && model.list?.FirstOrDefault()?.list4 != null)
            {
                // Daily report print data goes to slot 5, and the result list is kept in the lists
                // field before loading.
                addPrintData(5, model.jsonData);
                lists = model.list;
                LoadBusinessIncome(lists,businessReq);
            }
            else if (code == "-100")
            {
                var p = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.FindResource("m_202105061806").ToString(), 1, MsgBoxButton.OkAndCancel);
                p.Owner = this;
                p.ShowInTaskbar = false;
                p.SetCancelContent(Application.Current.FindResource("str_Giveup").ToString());
                p.SetOkContent(Application.Current.FindResource("str_btn_retry").ToString());
                if (p.ShowDialog() == true)
                {
                    GetBusinessIncome(businessReq);
                }
            }
            else
            {
                if (string.IsNullOrEmpty(msg))
                {
                    msg = Application.Current.FindResource("str_Thequeryresultisempty").ToString();
                }
                var ms = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK)
                {
                    Owner = this
                };
                ms.ShowDialog();
                ms.ShowInTaskbar = false;
            }
        }

        /// <summary>
        /// 加载营业日报数据
        /// </summary>
        private void LoadBusinessIncome(List<BusinessDailyReturns> listBusiness, BusinessDailyRequests req)
        {
            // Builds one flat row list for the daily report grid. Revenue, discount and
            // received-amount sections come first, each with zero rows filtered out, percentages
            // corrected to total 100 and a summary row added. Receipt rows follow only when
            // requested, then three store-indicator rows per list4 item. The grid then opens on
            // page one.
            bd_yyrb.Height = ScreenH - 130;
            gd_desc.Visibility = Visibility.Hidden;
            gd_reportData.Visibility = Visibility.Visible;
            bd_yyrb.Visibility = Visibility.Visible;
            img_print.Visibility = Visibility.Visible;
            lbl_tjmx.Visibility = Visibility.Collapsed;
            lbl_tjmx.Width = 0;
            lbl_tjmx.Margin = new Thickness(0, 0, 0, 0);
            // The print icon is aligned right for this report. LoadBillReport does not set the
            // alignment.
            img_print.HorizontalAlignment = HorizontalAlignment.Right;

            sp_hj.Children.Clear();
            // Same trimming as the bill report: drop one trailing comma, or show "All" when
            // nothing was selected.
            if (yyrb_blnames != "")
            {
                if (yyrb_blnames.EndsWith(","))
                {
                    yyrb_blnames = yyrb_blnames.Remove(yyrb_blnames.Length - 1);
                }
            }
            else
            {
                yyrb_blnames = Application.Current.TryFindResource("str_All").ToString();
            }
            if (yyrb_ptnames != "")
            {
                if (yyrb_ptnames.EndsWith(","))
                {
                    yyrb_ptnames = yyrb_ptnames.Remove(yyrb_ptnames.Length - 1);
                }
            }
            else
            {
                yyrb_ptnames = Application.Current.TryFindResource("str_All").ToString();
            }
            if (yyrb_ctnames != "")
            {
                if (yyrb_ctnames.EndsWith(","))
                {
                    yyrb_ctnames = yyrb_ctnames.Remove(yyrb_ctnames.Length - 1);
                }
            }
            else
            {
                yyrb_ctnames = Application.Current.TryFindResource("str_All").ToString();
            }
            // searchType 0 shows current-day text and 1 shows the begin and end times. Any other
            // value leaves lbl_desc unchanged.
            if (req.searchType == 0)
            {
                // When shifts are enabled (shiftflag >= 1), the description also names the
                // selected shift types.
                if (Public.shiftflag >= 1)
                {
                    lbl_desc.Text = string.Format(Application.Current.TryFindResource("str_CurrentDayOperationDistrict0Meal1_ClassType").ToString(), yyrb_blnames, yyrb_ptnames, yyrb_ctnames);
                }
                else
                {
                    lbl_desc.Text = string.Format(Application.Current.TryFindResource("str_CurrentDayOperationDistrict0Meal1").ToString(), yyrb_blnames, yyrb_ptnames);
                }
            }
            else if (req.searchType == 1)
            {
                if (Public.shiftflag >= 1)
                {
                    lbl_desc.Text = string.Format(Application.Current.TryFindResource("str_0to1OperationDistrict2Meal3_ClassType").ToString(), req.beginTime, req.endTime, yyrb_blnames, yyrb_ptnames, yyrb_ctnames);
                }
                else
                {
                    lbl_desc.Text = string.Format(Application.Current.TryFindResource("str_0to1OperationDistrict2Meal3").ToString(), req.beginTime, req.endTime, yyrb_blnames, yyrb_ptnames);
                }
            }

            bind = new List<yyrbBind>();

            list1 = new List<BusinessIncomeBean1>();
            // Index 0 is safe because GetBusinessIncome only calls this method after finding list4
            // on the first item.
            list1 = listBusiness[0].list1;//营业收入汇总
            list1b = new List<BusinessIncomeBean1>();
            list2b = new List<BusinessIncomeBean1>();
            list3b = new List<BusinessIncomeBean1>();
            if (list1 != null && list1.Count > 0)
            {
                double d1 = 0;
                double d2 = 0;
                double d3 = 0;

                for (int i = 0; i < list1.Count; i++)
                {
                    // Rows whose amount string is exactly "0.00" are dropped. This is a string
                    // comparison, so "0" or "0.000" would stay.
                    if (list1[i].amount != "0.00")
                    {
                        list1b.Add(list1[i]);
                    }
                }
                for (int i = 0; i < list1b.Count; i++)
                {
                    d1 = d1 + Convert.ToDouble(list1b[i].amount);
                    d2 = d2 + list1b[i].percent;
                    d3 = d3 + Convert.ToDouble(list1b[i].pricediff);
                }
                // Percentages are rounded to two decimals by formatting and parsing again, so the
                // shortfall below is computed on the rounded sum.
                d2 = Convert.ToDouble(d2.ToString("f2"));
                d3 = Convert.ToDouble(d3.ToString("f2"));
                // The rounding remainder goes to the last kept row so that the section totals 100:
                // 33.33 × 3 = 99.99, the shortfall is 0.01, and the last row becomes 33.34. A
                // single row is left as it is.
                if (list1b.Count > 1)
                {
                    var shortfall = 100 - d2;
                    var lastPercent = list1b[list1b.Count - 1].percent;
                    list1b[list1b.Count - 1].percent = Convert.ToDouble((shortfall + lastPercent).ToString("f2"));
                }
                // The summary row is added only when the kept percentages sum above zero. It
                // always shows 100, with the summed amount as an unformatted double string.
                if (d2 > 0)
                {
                    list1b.Add(new BusinessIncomeBean1 { project = Application.Current.TryFindResource("str_Incomesummary").ToString(), amount = d1.ToString(), percent = 100, pricediff = d3.ToString("f2") });
                }
            }

            // The discount section follows the same filter, remainder and summary steps, but has
            // no price-difference column.
            var list2 = listBusiness[0].list2;//折扣优惠汇总
            if (list2 != null && list2.Count > 0)
            {
                double d1 = 0;
                double d2 = 0;

                for (int i = 0; i < list2.Count; i++)
                {
                    if (list2[i].amount != "0.00")
                    {
                        list2b.Add(list2[i]);
                    }
                }
                for (int i = 0; i < list2b.Count; i++)
                {
                    d1 = d1 + Convert.ToDouble(list2b[i].amount);
                    d2 = d2 + list2b[i].percent;
                }
                d2 = Convert.ToDouble(d2.ToString("f2"));
                if (list2b.Count > 1)
                {
                    var shortfall = 100 - d2;
                    var lastPercent = list2b[list2b.Count - 1].percent;
                    list2b[list2b.Count - 1].percent = Convert.ToDouble((shortfall + lastPercent).ToString("f2"));
                }
                if (d2 > 0)
                {
                    list2b.Add(new BusinessIncomeBean1 { project = Application.Current.TryFindResource("str_Discountsummary").ToString(), amount = d1.ToString(), percent = 100 });
                }
            }

            // The received-amount section repeats the same steps, except that the last row's
            // corrected percent is rounded to three decimals.
            var list3 = listBusiness[0].list3;//实收账款汇总
            if (list3 != null && list3.Count > 0)
            {
                double d1 = 0;
                double d2 = 0;

                for (int i = 0; i < list3.Count; i++)
                {
                    if (list3[i].amount != "0.00")
                    {
                        list3b.Add(list3[i]);
                    }
                }
                for (int i = 0; i < list3b.Count; i++)
                {
                    d1 = d1 + Convert.ToDouble(list3b[i].amount);
                    d2 = d2 + list3b[i].percent;
                }
                d2 = Convert.ToDouble(d2.ToString("f2"));
                if (list3b.Count > 1)
                {
                    var shortfall = 100 - d2;
                    var lastPercent = list3b[list3b.Count - 1].percent;
                    list3b[list3b.Count - 1].percent = Convert.ToDouble((shortfall + lastPercent).ToString("f3"));
                }
                if (d2 > 0)
                {
                    list3b.Add(new BusinessIncomeBean1 { project = Application.Current.TryFindResource("str_Receivedsummary").ToString(), amount = d1.ToString(), percent = 100 });
                }
            }
            if (list1b != null & list1b.Count > 0)
            {
                foreach (var item in list1b)
                {
                    // In the income section, a frequency of -10086 is shown as a blank cell. The
                    // other sections print frequency as it is.
                    bind.Add(new yyrbBind
                    {
                        value1 = item.project,
                        value2 = item.frequency == -10086 ? "" : item.frequency.ToString(),
                        value3 = item.amount,
                        value4 = item.percent + "%",
                        value5 = item.pricediff
                    });
                }
            }
            if (list2b.Count > 0)
            {
                foreach (var item in list2b)
                {
                    bind.Add(new yyrbBind
                    {
                        value1 = item.project,
                        value2 = item.frequency.ToString(),
                        value3 = item.amount,
                        value4 = item.percent + "%",
                        value5 = ""
                    });
                }
            }
            if (list3b.Count > 0)
            {
                foreach (var item in list3b)
                {
                    bind.Add(new yyrbBind
                    {
                        value1 = item.project,
                        value2 = item.frequency.ToString(),
                        value3 = item.amount,
                        value4 = item.percent + "%",
                        value5 = ""
                    });
                }
            }
            // Receipt rows from list5 and list6 appear only when the request asks for them.
            if (req.IsViewReceiptAmount == 1)
            {
                if (listBusiness[0].list5 != null && listBusiness[0].list5.Count > 0)
                {
                    foreach (var item in listBusiness[0].list5)
                    {
                        bind.Add(new yyrbBind
                        {
                            value1 = item.project,
                            value2 = "",
                            value3 = item.amount,
                            value4 = (item.percent * 100).ToString("f2") + "%",
                            value5 = ""
                        });
                    }
                }

                if (listBusiness[0].list6 != null && listBusiness[0].list6.Count > 0)
                {
                    foreach (var item in listBusiness[0].list6)
                    {
                        bind.Add(new yyrbBind
                        {
                            value1 = item.project,
                            value2 = "",
                            value3 = item.amount,
                            value4 = (item.percent * 100).ToString("f2") + "%",
                            value5 = ""
                        });
                    }
                }
            }            
            var list4 = listBusiness[0].list4;//店铺运营指标
            if (list4 != null && list4.Count > 0)
            {
                foreach (var item in list4)
                {
                    // Each list4 item adds three rows: table metrics, guest metrics, and a third
                    // row with payliness, returned-dish amount and bill count.
                    bind.Add(new yyrbBind
                    {
                        value1 = string.Format(Application.Current.TryFindResource("str_Opentablenumber0table").ToString(), item.tablesCount),
                        value2 = string.Format(Application.Current.TryFindResource("str_Openingrate0%").ToString(), item.tablesPercent),
                        value3 = string.Format(Application.Current.TryFindResource("str_Pertableconsumptionis0yuan").ToString(), item.tablesAverage),
                        value4 = string.Format(Application.Current.TryFindResource("str_Pertablereceivedamount0yuan").ToString(), item.tablesReal),
                        value5 = ""
                    });
                    bind.Add(new yyrbBind
                    {
                        value1 = string.Format(Application.Current.TryFindResource("str_Numberofguests0").ToString(), item.membersCount),
                        value2 = string.Format(Application.Current.TryFindResource("str_Occupancyrate0%").ToString(), item.membersPercent),
                        value3 = string.Format(Application.Current.TryFindResource("str_Percapitaconsumption0yuan").ToString(), item.membersAverage),
                        value4 = string.Format(Application.Current.TryFindResource("str_Percapitareceivedamount0yuan").ToString(), item.membersReal),
                        value5 = ""
                    });
                    bind.Add(new yyrbBind
                    {
                        value1 = Application.Current.TryFindResource("m_202108260930").ToString()+item.payliness,
                        value2 = Application.Current.TryFindResource("str_Amountofwithdrawdishes1").ToString()+((string.IsNullOrEmpty(item.backDishesAmount))?"0.00":item.backDishesAmount) + Application.Current.FindResource("str_Yuan").ToString(),
                        value3=Application.Current.TryFindResource("m_202202211028").ToString()+item.billsCount,
                        value4="",
                        value5 = ""
                    });;
                }
            }
            //对汇总行字段进行判断是否展示
            for (int i = 0; i < bind.Count; i++)
            {
                // Any row whose first column contains the localized "Summary" word, compared
                // case-insensitively, gets its frequency cell cleared. This covers the summary
                // rows added above.
                if (bind[i].value1.ToLower().Contains((Application.Current.TryFindResource("str_Summary").ToString()).ToLower()))
                    bind[i].value2 = "";
            }

            list_yyrb = new List<yyrbBind>();
            list_yyrb = bind;
            // The daily report always opens on page one, unlike the bill grid, which keeps its
            // page index.
            pageindex_yyrb = 0;
            count_yyrb = bind.Count;
            // Paging uses the same 60-unit rows as the bill grid: with a height of 950 the page
            // size is 15, and 31 rows give 3 pages shown as "1/3".
            double dd1 = bd_yyrb.Height / 60;
            pagesize_yyrb = Convert.ToInt32(Math.Floor(dd1));
            double iTmp1 = count_yyrb == 0 ? 0 : pageindex_yyrb + 1;
            pagecount_yyrb = count_yyrb % pagesize_yyrb == 0 ? count_yyrb / pagesize_yyrb : (count_yyrb / pagesize_yyrb) + 1;
            lbl_pageShow.Content = $"{iTmp1}/{pagecount_yyrb}";
            // Only the first page is bound here.
            dg_yyrb.DataContext = bind.Take(pagesize_yyrb);
        }
        #endregion

    }
}
