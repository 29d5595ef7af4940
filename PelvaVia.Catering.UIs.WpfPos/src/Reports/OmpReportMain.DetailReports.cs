/*
 * Fills the detail views of the report window: the withdrawn-dish and gifted-dish lists, two ways
 * of fetching and showing a single bill, and the handlers that switch the dish sales and
 * withdrawal filters between today's and historical data. Each loader hides gd_desc, shows one
 * border panel, writes a heading into lbl_desc and a page counter into lbl_pageShow, and binds
 * only the first page of rows. Paging state lives in window fields such as pageindex_tcmx,
 * pagesize_zcmx and zdmxPageSize. The bill-number lookup hands each returned bill to
 * LoadBillInfoReport through the shared details field. The ognid/billid overload fetches on a
 * worker task behind a page-wait dialog and returns 1 when it shows a bill and 0 otherwise.
 */
using Newtonsoft.Json;
using Pelvavia.Catering.Infrastructure.PromptForms.PageWait;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Report.Omp;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;


namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
    /// <summary>
    /// OmpReportMain.xaml 的交互逻辑
    /// </summary>
    public partial class OmpReportMain : Window
    {
        /// <summary>
        /// Prepares rows for the withdrawal (tzflag 2) or gift (tzflag 3) detail grid and rebuilds
        /// the summary bar; any other tzflag value only runs the row pass. Rows are changed in
        /// place, so the caller's list keeps the shortened times and computed prices afterwards.
        /// </summary>
        private void LoadBackGiveDetails(List<getReportsDetails> listReportsDetails, reportsDetailsRequests req, int tzflag)
        {
            // sl sums count and je sums totalprice over all rows; they become the two totals shown
            // in sp_hj.
            double sl = 0;
            double je = 0;
            foreach (getReportsDetails model in listReportsDetails)
            {
                // Unit price is derived only when count is positive, so a zero-count row keeps the
                // price it arrived with. Example: totalprice 25 and count 3 give 8.33.
                if (model.count > 0)
                {
                    model.price = Math.Round((model.totalprice / model.count), 2);
                }
                // Each time string longer than ten characters loses its first ten characters;
                // values of ten characters or fewer are left whole. ordertime is checked only for
                // null, the others also for empty.
                if (!string.IsNullOrEmpty(model.backtime) && model.backtime.ToString().Length > 10)
                {
                    model.backtime = model.backtime.Remove(0, 10);
                }
                if (model.ordertime != null && model.ordertime.ToString().Length > 10)
                {
                    model.ordertime = model.ordertime.Remove(0, 10);
                }
                if (!string.IsNullOrEmpty(model.detailstatustime) && model.detailstatustime.ToString().Length > 10)
                {
                    model.detailstatustime = model.detailstatustime.Remove(0, 10);
                }
                if (!string.IsNullOrEmpty(model.pretime) && model.pretime.ToString().Length > 10)
                {
                    model.pretime = model.pretime.Remove(0, 10);
                }
                sl = sl + model.count;
                je = je + model.totalprice;
            }

            // Withdrawal details: shows bd_tcmx sized from the screen height, hides the summary
            // panel, sets the toggle label to the view-summary text and records queryflag 4.
            if (tzflag == 2)
            {
                gd_desc.Visibility = Visibility.Hidden;
                gd_reportData.Visibility = Visibility.Visible;

                bd_tcmx.Height = ScreenH - 130;                
                bd_tcmx.Visibility = Visibility.Visible;
                bd_tctj.Visibility = Visibility.Hidden;                
                lbl_tjmx.Visibility = Visibility.Visible;
                lbl_tjmx.Content = Application.Current.TryFindResource("str_Viewsummary").ToString();
                lbl_tjmx.Tag = 1;
                lbl_tjmx.Width = 100;                
                img_print.Visibility = Visibility.Visible;
                queryflag = 4;

                // Operator and reason filters are comma-joined strings. Empty means no filter and
                // shows as the localized All text; otherwise one trailing comma is dropped, so
                // "A,B," becomes "A,B". The fields themselves are overwritten, so later reads see
                // this display form.
                if (tcmx_epnames == "")
                {
                    tcmx_epnames = Application.Current.TryFindResource("str_All").ToString();
                }
                else
                {
                    if (tcmx_epnames.EndsWith(","))
                    {
                        tcmx_epnames = tcmx_epnames.Remove(tcmx_epnames.Length - 1);
                    }
                }
                if (tcmx_reasons == "")
                {
                    tcmx_reasons = Application.Current.TryFindResource("str_All").ToString();

                }
                else
                {
                    if (tcmx_reasons.EndsWith(","))
                    {
                        tcmx_reasons = tcmx_reasons.Remove(tcmx_reasons.Length - 1);
                    }
                }
                // An empty dish search box is likewise shown as All.
                string dish = txt_tcmxDishes.Text.ToString();
                if (dish == "")
                {
                    dish = Application.Current.TryFindResource("str_All").ToString();
                }
                // type 0 selects the heading without a time range; any other type puts
                // req.starttime and req.endtime in front of the operator, reason and dish
                // arguments.
                if (req.type == 0)
                {
                    tcmx_desc = string.Format(Application.Current.TryFindResource("str_UnpaidWithdrwalDetailsOperator0Reasonforwithdrawal1Dishes2").ToString(), tcmx_epnames, tcmx_reasons, dish);
                }
                else
                {
                    tcmx_desc = string.Format(Application.Current.TryFindResource("str_0to1WithdrwaldetailsOperator2Reasonforwithdrawal3Dishes4").ToString(), req.starttime, req.endtime, tcmx_epnames, tcmx_reasons, dish);
                }
                lbl_desc.Text = tcmx_desc;


                // The summary bar is rebuilt from scratch on each load: two caption/value pairs,
                // the count as a plain number and the amount with two decimals, so je 1234.5 shows
                // as 1234.50.
                sp_hj.Children.Clear();
                l1 = new Label();
                l1.Content = Application.Current.TryFindResource("str_Numberofwithdrawdishes").ToString();
                l1.FontSize = 18;
                l1.Foreground = brush333333;
                l2 = new Label();
                l2.Content = sl.ToString();
                l2.FontSize = 22;
                l2.Foreground = brush333333;
                l3 = new Label();
                l3.Content = Application.Current.TryFindResource("str_Totalamountofwithdrawal").ToString();
                l3.FontSize = 18;
                l3.Foreground = brush333333;
                l4 = new Label();
                l4.Content = je.ToString("F2");
                l4.FontSize = 22;
                l4.Foreground = brush333333;
                sp_hj.Children.Add(l1);
                sp_hj.Children.Add(l2);
                sp_hj.Children.Add(l3);
                sp_hj.Children.Add(l4);

                // Paging restarts at index 0. A page holds one row per 60 units of panel height,
                // rounded down: with ScreenH 1080 the panel is 950 high, 950/60 is 15.8 and the
                // page size is 15. The page count rounds up, so 31 rows give 3 pages, and the
                // counter reads 0/0 when there are no rows.
                pageindex_tcmx = 0;
                // The row count comes from the list_tzmx field, not from the listReportsDetails
                // argument, so list_tzmx must already hold the rows being shown for the counter to
                // match the grid.
                count_tcmx = list_tzmx.Count;
                double height = bd_tcmx.Height / 60;
                pagesize_tcmx = Convert.ToInt32(Math.Floor(height));
                int showindex = count_tcmx == 0 ? 0 : pageindex_tcmx + 1;
                pagecount_tcmx = count_tcmx % pagesize_tcmx == 0 ? count_tcmx / pagesize_tcmx : count_tcmx / pagesize_tcmx + 1;
                lbl_pageShow.Content = string.Format("{0}/{1}", showindex, pagecount_tcmx);
                
                // Only the first pagesize_tcmx rows are bound to the grid.
                dg_tcmx.DataContext = listReportsDetails.Take(pagesize_tcmx);
                
            }
            // Gift details mirror the withdrawal branch with the zcmx panel, fields and texts,
            // queryflag 5, and the same 60-unit row height and list_tzmx row count.
            if (tzflag == 3)
            {
                gd_desc.Visibility = Visibility.Hidden;
                gd_reportData.Visibility = Visibility.Visible;
                
                bd_zcmx.Height = ScreenH - 130;
                bd_zcmx.Visibility = Visibility.Visible;
                bd_zctj.Visibility = Visibility.Hidden;
                lbl_tjmx.Visibility = Visibility.Visible;
                lbl_tjmx.Content = Application.Current.TryFindResource("str_Viewsummary").ToString();
                lbl_tjmx.Tag = 1;
                lbl_tjmx.Width = 100;               
                img_print.Visibility = Visibility.Visible;
                queryflag = 5;

                if (zcmx_epnames == "")
                {
                    zcmx_epnames = Application.Current.TryFindResource("str_All").ToString();
                }
                else
                {
                    if (zcmx_epnames.EndsWith(","))
                    {
                        zcmx_epnames = zcmx_epnames.Remove(zcmx_epnames.Length - 1);
                    }
                }
                if (zcmx_reasons == "")
                {
                    zcmx_reasons = Application.Current.TryFindResource("str_All").ToString();
                }
                else
                {
                    if (zcmx_reasons.EndsWith(","))
                    {
                        zcmx_reasons = zcmx_reasons.Remove(zcmx_reasons.Length - 1);
                    }
                }
                string dish = txt_zcmxDishes.Text.ToString();
                if (dish == "")
                {
                    dish = Application.Current.TryFindResource("str_All").ToString();
                }
                if (req.type == 0)
                {
                    zcmx_desc = string.Format(Application.Current.TryFindResource("str_UnpaidOperator0Reasonforgift1Dishes2").ToString(), zcmx_epnames, zcmx_reasons, dish);
                }
                else
                {
                    zcmx_desc = string.Format(Application.Current.TryFindResource("str_0to1Operator2Reasonforgift3Dishes4").ToString(), req.starttime, req.endtime, zcmx_epnames, zcmx_reasons, dish);
                }
                lbl_desc.Text = zcmx_desc;

                sp_hj.Children.Clear();
                l1 = new Label();
                l1.Content = Application.Current.TryFindResource("str_Numberofgifts").ToString();
                l1.FontSize = 18;
                l1.Foreground = brush333333;
                l2 = new Label();
                l2.Content = sl.ToString();
                l2.FontSize = 22;
                l2.Foreground = brush333333;
                l3 = new Label();
                l3.Content = Application.Current.TryFindResource("str_Totalamountofgiftsdishes").ToString();
                l3.FontSize = 18;
                l3.Foreground = brush333333;
                l4 = new Label();
                l4.Content = je.ToString("F2");
                l4.FontSize = 22;
                l4.Foreground = brush333333;
                sp_hj.Children.Add(l1);
                sp_hj.Children.Add(l2);
                sp_hj.Children.Add(l3);
                sp_hj.Children.Add(l4);
                pageindex_zcmx = 0;
                count_zcmx = list_tzmx.Count;
                double height = bd_zcmx.Height / 60;
                pagesize_zcmx = Convert.ToInt32(Math.Floor(height));
                int showindex = count_zcmx == 0 ? 0 : pageindex_zcmx + 1;
                pagecount_zcmx = count_zcmx % pagesize_zcmx == 0 ? count_zcmx / pagesize_zcmx : count_zcmx / pagesize_zcmx + 1;
                lbl_pageShow.Content = string.Format("{0}/{1}", showindex, pagecount_zcmx);
                
                dg_zcmx.DataContext = listReportsDetails.Take(pagesize_zcmx);

            }
        }

        /// <summary>
        /// Looks up a bill by number through reportService. On code "0" it renders every returned
        /// bill in turn; each pass overwrites the details field and the panel, so the last bill in
        /// the list is the one left on screen. Any other code, or a null reply, shows the service
        /// message in an information box.
        /// </summary>
        private void GetBillInfoReport(string billno)
        {
            billReportsDetailsRequests req = new billReportsDetailsRequests();
            req.billno = billno;
            ApiModel<getBillReportDetails> model = reportService.GetBillInfoReport(req, true);
            string msg = model?.msg;
            string code = model?.code;
            if (model != null && code == "0")
            {
                listBillDetails = model.list;


                foreach (var item in listBillDetails)
                {
                    // LoadBillInfoReport reads the details field rather than its parameter, so
                    // details must be assigned before the call; the new instance is replaced at
                    // once by item.
                    details = new getBillReportDetails();
                    details = item;
                    LoadBillInfoReport(details, billno);
                }

            }
            else
            {
                MsgBox box = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK, MsgBoxImage.Information);
                box.Owner = this;
                box.ShowInTaskbar = false;
                box.ShowDialog();
            }
        }


        /// <summary>
        /// Fetches one bill by ognid and billid on a worker task while a page-wait dialog is up,
        /// then fills dg_zdmx_omp with the first page of its items. billno is not sent in the
        /// request; it only feeds the heading and the retry call. Returns 1 when the bill is shown,
        /// 0 on failure or cancel.
        /// </summary>
        private int GetBillInfoReport(string billno,string ognid,string billid)
        {
            Omp_Zdmx_Report_RequestModel billRequets = new Omp_Zdmx_Report_RequestModel();
            billRequets.ognid = ognid;
            billRequets.billid = billid;
            ApiModel<getBillReportDetails> model = null;
            IPageWaiting pageWait = new PageWaitingService(PageWaitingType.Normal).CreateReportPageWaiting();
            Boolean isContinue = true;
            // Closing the wait dialog marks the query as abandoned and puts a code -1 result
            // carrying the empty-result message into model, so the checks below take the message
            // branch.
            pageWait.CloseEvent += new EventHandler((s, e) =>
            {
                isContinue = false;
                model = new ApiModel<getBillReportDetails>()
                {
                    code = "-1",
                    msg = Application.Current.FindResource("str_Thequeryresultisempty").ToString()
                };
            });
            // The worker stores the reply in model and then, on the UI thread, closes the dialog
            // unless the close handler has already run.
            Task.Factory.StartNew(() =>
            {
                model = ompReportService.GetZdmxReport(billRequets);
                this.Dispatcher.Invoke(new Action(() =>
                {
                    if (isContinue && pageWait != null)
                    {
                        pageWait._Close();
                    }
                }));
            });
            // The reply fields below are read once _Show returns.
            pageWait._Show();
            string msg = "";
            string code = "";
            if (model != null)
            {
                msg = model.msg;
                code = model.code;
            }
            // The bill must carry at least one entry with an item list. An empty list falls
            // through to the message below.
            if (model != null && code == "0" && model.list != null && model.list.Count > 0 && model.list[0].list != null)
            {
                // Print data of kind 2 is built from the reply's raw JSON before the view is laid
                // out.
                addPrintData(2, model.jsonData);
                bd_zdmx_omp.Height = ScreenH - 165;
                lbl_desc.Foreground = brush333333;
                lbl_desc.FontSize = 26;
                // The heading is written twice; the second write, using the billno argument, is
                // the one that shows.
                lbl_desc.Text = string.Format(Application.Current.TryFindResource("str_0Billdetails").ToString(), model.list[0].billno);
                sp_by.Visibility = Visibility.Visible;
                double gwth = img_back.ActualWidth;
                double spzdmx = sp_zdmx.ActualWidth;
                lbl_desc.Foreground = brush333333;
                lbl_desc.FontSize = 26;
                lbl_desc.Text = string.Format(Application.Current.TryFindResource("str_0Billdetails").ToString(), billno);
                btn_byyj.Background = brush333333;
                btn_byyj.Opacity = 1;
                btn_byyj.IsEnabled = true;
                btn_byjz.Background = brush333333;
                btn_byjz.Opacity = 1;
                btn_byjz.IsEnabled = true;
                Btn_byInvoice.Background = brush333333;
                Btn_byInvoice.Opacity = 1;
                Btn_byInvoice.IsEnabled = true;
                // The invoice button is hidden when billInvoiceflag equals the localized Yes text,
                // shown when Public.invoiceflag is 1, and hidden otherwise; the heading margin
                // moves with it.
                if (billInvoiceflag == Application.Current.TryFindResource("str_Yes").ToString())
                {
                    BtnbyInvoiceCollapsed(gwth, spzdmx);
                }
                else if (Public.invoiceflag == 1)
                {
                    BtnbyInvoiceVisible(gwth, spzdmx);
                }
                else
                {
                    BtnbyInvoiceCollapsed(gwth, spzdmx);
                }
                // billtype 2 is the same value LoadBillInfoReport gives a bill that has a pay
                // time.
                billtype = 2;
                BillList billlst = new BillList(model.list[0], 1);
                billlst.FontSize = 14;
                billlst.Height = bd_zdmx_omp.Height;
                sp_zdmx_omp.Children.Clear();
                sp_zdmx_omp.Children.Add(billlst);
                ompZdmxItems = model.list[0].list;
                // Rows take about 57 units and one row is held back: with ScreenH 1080 the panel
                // is 915 high, 915/57 truncates to 16, and the page size is 15. Paging here starts
                // at 1, and the counter shows 1/1 even when the item list is empty.
                zdmxPageSize = (int)(bd_zdmx_omp.Height / 57) - 1;
                int count = model.list[0].list.Count;
                zdmxPageIndex = 1;
                zdmxPageCount = (count % zdmxPageSize) == 0 ? (count / zdmxPageSize) : ((count / zdmxPageSize) + 1); ;

                this.dg_zdmx_omp.DataContext = model.list[0].list.Take(zdmxPageSize);
                lbl_pageShow.Content = "1/" + (zdmxPageCount == 0 ? 1 : zdmxPageCount);
                gd_desc.Visibility = Visibility.Hidden;
                gd_reportData.Visibility = Visibility.Visible;
                bd_zdmx_omp.Visibility = Visibility.Visible;
                bd_zdcx.Visibility = Visibility.Hidden;
                bd_tcmx.Visibility = Visibility.Hidden;
                bd_zcmx.Visibility = Visibility.Hidden;
                lbl_tjmx.Visibility = Visibility.Hidden;
                img_print.Visibility = Visibility.Hidden;
                sp_hj.Visibility = Visibility.Collapsed;
                // Bills of businesstype 2 hide the whole sp_by button bar that was enabled above.
                if (model.list[0].businesstype == 2)//外卖
                {
                    sp_by.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                // A -100 reply offers retry or give up. Retry calls this method again with the
                // same arguments, but that call's result is not passed back, so this path returns
                // 0 either way.
                if (code == "-100")//服务端连接失败
                {
                    MsgBox box1 = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.FindResource("m_202105061806").ToString(), MsgBoxButton.OkAndCancel, MsgBoxImage.Question);
                    box1.Owner = this;
                    box1.ShowInTaskbar = false;
                    box1.SetCancelContent(Application.Current.FindResource("str_Giveup").ToString());
                    box1.SetOkContent(Application.Current.FindResource("str_btn_retry").ToString());
                    if ((bool)box1.ShowDialog())
                    {
                        this.GetBillInfoReport(billno,ognid,billid);
                    }
                    return 0;
                }
                // An empty message, including the empty string kept when model is null, is
                // replaced with the empty-result text.
                if (string.IsNullOrEmpty(msg))
                {
                    msg = Application.Current.FindResource("str_Thequeryresultisempty").ToString();
                }
                MsgBox box = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK, MsgBoxImage.Information);
                box.Owner = this;
                box.ShowInTaskbar = false;
                box.ShowDialog();
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// Shows a bill in dg_zdmx and sets up the bill action buttons. The bill drawn is the one
        /// in the details field, not the billinfo argument; billno only feeds the heading and the
        /// invoice rule.
        /// </summary>
        private void LoadBillInfoReport(getBillReportDetails billinfo, string billno)
        {
            gd_desc.Visibility = Visibility.Hidden;
            gd_reportData.Visibility = Visibility.Visible;          
            bd_zdmx.Height = ScreenH - 165;
            bd_zdmx.Visibility = Visibility.Visible;
            bd_zdcx.Visibility = Visibility.Hidden;
            bd_tcmx.Visibility = Visibility.Hidden;
            bd_zcmx.Visibility = Visibility.Hidden;
            lbl_tjmx.Visibility = Visibility.Hidden;            
            img_print.Visibility = Visibility.Hidden;
            sp_hj.Visibility = Visibility.Collapsed;

            double gwth = img_back.ActualWidth;
            double spzdmx = sp_zdmx.ActualWidth;
            lbl_desc.Foreground = brush333333;
            lbl_desc.FontSize = 26;
            lbl_desc.Text = string.Format(Application.Current.TryFindResource("str_0Billdetails").ToString(), billno);
            sp_by.Visibility = Visibility.Visible;
            if (billInvoiceflag == Application.Current.TryFindResource("str_Yes").ToString())
            {
                BtnbyInvoiceCollapsed(gwth, spzdmx);
            }
            else if (Public.invoiceflag == 1)
            {
                // With invoicing on, bill numbers whose first character is 2 still hide the
                // invoice button. billno must be non-empty on this path, since Substring(0, 1)
                // needs one character.
                if (billno.Substring(0, 1) == "2")
                {
                    BtnbyInvoiceCollapsed(gwth, spzdmx);
                }
                else
                {
                    BtnbyInvoiceVisible(gwth, spzdmx);
                }
            }
            else
            {
                BtnbyInvoiceCollapsed(gwth, spzdmx);
            }
            // When details is null nothing below runs, so the buttons and the grid keep their
            // previous state.
            if (details != null)
            {
                // listItems ends up pointing at the bill's own item list, so changes made through
                // it also reach details.
                listItems = new List<BillReportsDetailsListItem>();
                listItems = details.list;
                billlst = new BillList(details, 0);
                billlst.FontSize = 14;
                billlst.Height = bd_zdmx.Height;
                sp_zdmx.Children.Clear();
                sp_zdmx.Children.Add(billlst);

                // btn_byyj is enabled only when printflag is non-zero and notype is 0.
                if (details.printflag == 0)
                {
                    setbtn_byyjIsEnabledfalse(false);
                }
                else
                {
                    if (details.notype != 0)
                    {
                        setbtn_byyjIsEnabledfalse(false);
                    }
                    else
                    {
                        setbtn_byyjIsEnabledfalse(true);
                    }
                }
                // A non-empty pay time gives billtype 2, which enables btn_byjz and the invoice
                // button; without one, billtype 1 greys both out at 0.3 opacity and disables them.
                if (details.paytime != null && details.paytime != "")
                {
                    billtype = 2;
                }
                else
                {
                    billtype = 1;
                }
                if (billtype == 2)
                {
                    btn_byjz.Background = brush333333;
                    btn_byjz.Opacity = 1;
                    btn_byjz.IsEnabled = true;
                    Btn_byInvoice.Background = brush333333;
                    Btn_byInvoice.Opacity = 1;
                    Btn_byInvoice.IsEnabled = true;
                }
                else
                {
                    btn_byjz.Background = brush999999;
                    btn_byjz.Opacity = 0.3;
                    btn_byjz.IsEnabled = false;
                    Btn_byInvoice.Background = brush999999;
                    Btn_byInvoice.Opacity = 0.3;
                    Btn_byInvoice.IsEnabled = false;
                }
                // This grid receives all items through LoadData, so the page counter is cleared.
                lbl_pageShow.Content = "";
                dg_zdmx.LoadData(listItems);
            }
        }

        /// <summary>
        /// Enables btn_byyj when passed true and disables it when passed false. Both states keep
        /// the brush999999 background and differ only in opacity (1 or 0.3) and IsEnabled.
        /// </summary>
        private void setbtn_byyjIsEnabledfalse(bool Typebool)
        {
            if (Typebool)
            {
                btn_byyj.Background = brush999999;
                btn_byyj.Opacity = 1;
                btn_byyj.IsEnabled = true;
            }
            else
            {
                btn_byyj.Background = brush999999;
                btn_byyj.Opacity = 0.3;
                btn_byyj.IsEnabled = false;
            }
        }

        /// <summary>
        /// Shows the invoice button and sets the heading's left margin to w2 minus w1, less another
        /// 122 for the button. Callers pass the back image width as w1 and the panel width as w2;
        /// example: w2 800 and w1 40 give 638 instead of 760.
        /// </summary>
        private void BtnbyInvoiceVisible(double w1, double w2)
        {
            Btn_byInvoice.Visibility = Visibility.Visible;
            lbl_desc.Margin = new Thickness(w2 - w1 - 122, 0, 0, 0);
        }
        /// <summary>
        /// Collapses the invoice button so it takes no space and uses the full w2 - w1 margin.
        /// </summary>
        private void BtnbyInvoiceCollapsed(double w1, double w2)
        {
            Btn_byInvoice.Visibility = Visibility.Collapsed;
            lbl_desc.Margin = new Thickness(w2 - w1, 0, 0, 0);
        }

        /// <summary>
        /// Switches the dish sales filter to cpxs_billtype 1: clears the filters, resets each
        /// filter group to its first option, enables the time range and reads it into dt_start and
        /// dt_end. e is null when the handler is called directly, so Handled is set only for real
        /// events.
        /// </summary>
        private void Rb_Yj_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            lbl_clear_MouseDown(null, null);
            if (cld_timeStart != null)
            {
                cld_timeStart.Visibility = Visibility.Hidden;
            }
            if (cld_timeEnd != null)
            {
                cld_timeEnd.Visibility = Visibility.Hidden;
            }
            // The first child of each filter panel is checked so every group restarts at its first
            // option; an empty panel is skipped.
            if (wp_cpxsbl.Children.Count > 0)
            {
                (wp_cpxsbl.Children[0] as CheckBox).IsChecked = true;
            }
            if (wp_cpxsbusinesstype.Children.Count > 0)
            {
                (wp_cpxsbusinesstype.Children[0] as RadioButton).IsChecked = true;
            }
            if (wp_cpxsdept.Children.Count > 0)
            {
                (wp_cpxsdept.Children[0] as CheckBox).IsChecked = true;
            }
            if (wp_cpxspt.Children.Count > 0)
            {
                (wp_cpxspt.Children[0] as CheckBox).IsChecked = true;
            }

            if (wp_topType.Children.Count > 0)
            {
                (wp_topType.Children[0] as CheckBox).IsChecked = true;
            }
            if (wp_Practice.Children.Count > 0)
            {
                (wp_Practice.Children[0] as CheckBox).IsChecked = true;
            }
            if (wp_ShopShow.Children.Count > 0)
            {
                (wp_ShopShow.Children[0] as CheckBox).IsChecked = true;
            }
            rb_Yj.IsChecked = true;
            cpxs_billtype = 1;
            lbl_cpxsTimeStart.IsEnabled = true;
            lbl_cpxsTimeStart.Foreground = brush333333;
            lbl_cpxsTimeEnd.IsEnabled = true;
            lbl_cpxsTimeEnd.Foreground = brush333333;
            sp_cpxsTime.Visibility = Visibility.Visible;
            // The time labels must hold text that Convert.ToDateTime can parse, or these lines
            // throw.
            dt_start = Convert.ToDateTime(lbl_cpxsTimeStart.Content.ToString());
            dt_end = Convert.ToDateTime(lbl_cpxsTimeEnd.Content.ToString());
            sp_cpxsSearch.Visibility = Visibility.Visible;
            sp_cpxsct.Visibility = Visibility.Collapsed;
            sp_cpxspt.Visibility = Visibility.Visible;
            sp_cpxsbusinesstype.Visibility = Visibility.Visible;
            (wp_cpxsst.FindName("rb_cpxspt") as RadioButton).IsChecked = true;
            // The null checks let this handler run even when these elements are not yet assigned.
            if (spPractice != null)
            {
                spPractice.Visibility = Visibility.Collapsed;
            }
            if (cpxs_tjfs != null)
            {
                cpxs_tjfs.Visibility = Visibility.Collapsed;
            }
            if (cpxs_tctj != null)
            {
                cpxs_tctj.Visibility = Visibility.Collapsed;
            }
            if (cpxs_pltj != null)
            {
                cpxs_pltj.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Switches to cpxs_billtype 0: shows the practice and statistics panels, resets the same
        /// filters, and disables and hides the time range, search bar, pt and business type panels,
        /// leaving dt_start and dt_end as they were.
        /// </summary>
        private void Rb_Wj_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            if (spPractice != null)
            {
                spPractice.Visibility = Visibility.Visible;
            }
            if (cpxs_tjfs != null)
            {
                cpxs_tjfs.Visibility = Visibility.Visible;
            }
            if (cpxs_tctj != null)
            {
                cpxs_tctj.Visibility = Visibility.Visible;
            }
            if (cpxs_pltj != null)
            {
                cpxs_pltj.Visibility = Visibility.Visible;
            }
            lbl_clear_MouseDown(null, null);
            if (cld_timeStart != null)
            {
                cld_timeStart.Visibility = Visibility.Hidden;
            }
            if (cld_timeEnd != null)
            {
                cld_timeEnd.Visibility = Visibility.Hidden;
            }
            if (wp_cpxsbl.Children.Count > 0)
            {
                (wp_cpxsbl.Children[0] as CheckBox).IsChecked = true;
            }
            if (wp_cpxsbusinesstype.Children.Count > 0)
            {
                (wp_cpxsbusinesstype.Children[0] as RadioButton).IsChecked = true;
            }
            if (wp_cpxsdept.Children.Count > 0)
            {
                (wp_cpxsdept.Children[0] as CheckBox).IsChecked = true;
            }
            if (wp_cpxspt.Children.Count > 0)
            {
                (wp_cpxspt.Children[0] as CheckBox).IsChecked = true;
            }
            if (wp_topType.Children.Count > 0)
            {
                (wp_topType.Children[0] as CheckBox).IsChecked = true;
            }
            if (wp_Practice.Children.Count > 0)
            {
                (wp_Practice.Children[0] as CheckBox).IsChecked = true;
            }
            if (wp_ShopShow.Children.Count > 0)
            {
                (wp_ShopShow.Children[0] as CheckBox).IsChecked = true;
            }
            rb_Wj.IsChecked = true;
            cpxs_billtype = 0;
            lbl_cpxsTimeStart.IsEnabled = false;
            lbl_cpxsTimeStart.Foreground = brush999999;
            lbl_cpxsTimeEnd.IsEnabled = false;
            lbl_cpxsTimeEnd.Foreground = brush999999;
            sp_cpxsTime.Visibility = Visibility.Hidden;
            sp_cpxsSearch.Visibility = Visibility.Collapsed;
            sp_cpxsct.Visibility = Visibility.Collapsed;
            sp_cpxspt.Visibility = Visibility.Collapsed;
            sp_cpxsbusinesstype.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Withdrawal filter for today: tcmx_type 0 and tcmx_billtype 0, operator and reason groups
        /// reset to their first option, and the time range disabled and hidden. It also shows
        /// tccx_czy, which the history handler leaves unchanged.
        /// </summary>
        private void Rb_todayTcmx_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            tccx_czy.Visibility = Visibility.Visible;
            lbl_clear_MouseDown(null, null);            
            sp_tctjTime.Visibility = Visibility.Hidden;
            if (cld_timeStart != null)
            {
                cld_timeStart.Visibility = Visibility.Hidden;
            }
            if (cld_timeEnd != null)
            {
                cld_timeEnd.Visibility = Visibility.Hidden;
            }
            if (wp_tctjep.Children.Count > 0)
            {
                (wp_tctjep.Children[0] as RadioButton).IsChecked = true;
            }
            if (wp_tcreason.Children.Count > 0)
            {
                (wp_tcreason.Children[0] as RadioButton).IsChecked = true;
            }
            rb_todayTcmx.IsChecked = true;
            tcmx_type = 0;
            tcmx_billtype = 0;
            lbl_tctjTimeStart.IsEnabled = false;
            lbl_tctjTimeEnd.IsEnabled = false;
            lbl_tctjTimeStart.Foreground = brush999999;
            lbl_tctjTimeEnd.Foreground = brush999999;            
            sp_tctjTime.Visibility = Visibility.Hidden;                    
        }

        /// <summary>
        /// History mode: tcmx_type 3 and tcmx_billtype 1, with the time range enabled and parsed
        /// into dt_start and dt_end, the same fields the dish sales handler writes.
        /// </summary>
        private void Rb_historyTcmx_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            lbl_clear_MouseDown(null, null);
            if (cld_timeStart != null)
            {
                cld_timeStart.Visibility = Visibility.Hidden;
            }
            if (cld_timeEnd != null)
            {
                cld_timeEnd.Visibility = Visibility.Hidden;
            }
            if (wp_tctjep.Children.Count > 0)
            {
                (wp_tctjep.Children[0] as RadioButton).IsChecked = true;
            }
            if (wp_tcreason.Children.Count > 0)
            {
                (wp_tcreason.Children[0] as RadioButton).IsChecked = true;
            }
            rb_historyTcmx.IsChecked = true;
            tcmx_type = 3;
            tcmx_billtype = 1;
            lbl_tctjTimeStart.IsEnabled = true;
            lbl_tctjTimeEnd.IsEnabled = true;
            lbl_tctjTimeStart.Foreground = brush333333;
            lbl_tctjTimeEnd.Foreground = brush333333;            
            sp_tctjTime.Visibility = Visibility.Visible;
            dt_start = Convert.ToDateTime(lbl_tctjTimeStart.Content.ToString());       
            dt_end = Convert.ToDateTime(lbl_tctjTimeEnd.Content.ToString());                              
        }

    }


}
