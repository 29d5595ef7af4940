/*
 * Runs several report queries for a point-of-sale report window and renders the results. A query
 * runs on a background task while a wait dialog is shown. The reply is then either loaded into a
 * paged grid with a totals strip, or reported in a toast or message box. The load methods store
 * the full list plus paging fields (page index, page size, page count) and hand the grid only the
 * first page, sized from the border height. The rest of the handlers switch the member-level query
 * between today and a date range, copy tagged text to the clipboard, pick a recharge type, run the
 * invoice flow with optional splitting, and reopen a logged print job for reprinting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.UIs.WpfPos.Operate;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.Service;
using System.Windows.Threading;
using PelvaVia.Catering.Models.Returns;
using System.Text;
using PelvaVia.Catering.UIs.WpfPos.Invoice;
using PelvaVia.Catering.Service.Member;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Commons;
using System.Diagnostics;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.BusinessMethodService;
using Pelvavia.Catering.Infrastructure.PromptForms.PageWait;
using PelvaVia.Catering.UIs.WpfPos.dishes;
using System.Threading.Tasks;
using System.Windows.Controls;
using PelvaVia.Catering.Service.Report;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Service.BasicData;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder.Report;
using PelvaVia.Catering.Models.Enum;

using PelvaVia.Catering.WpfControls;
namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
    /// <summary>
    /// 报表界面主页面
    /// </summary>
    public partial class ReportMain : Window
    {
        /// <summary>
        /// 查询会员调价变动报表
        /// </summary>
        /// <param name="djbgReq"></param>
        private void GetMemberLvChg(reportMemberShipLevelChgRequest djbgReq)
        {
            string msg = "";
            string code = "";
            ReportMemberShipLevelChgReturnsModel result = null;
            // The wait dialog is created and its CloseEvent hooked before the task starts, so a
            // dialog that closes on its own is always observed.
            IPageWaiting pageWait = new PageWaitingService().CreateReportPageWaiting();
            bool isContinue = true;  //继续加载
            pageWait.CloseEvent += (s, e) =>
            {
                // Setting code "-1" here makes the later check on code fail, so the user sees the
                // empty-result text in a message box instead of a report.
                isContinue = false;  //加载超时,引发窗口关闭事件,停止继续加载,防止关闭窗口后,进入加载
                result = new ReportMemberShipLevelChgReturnsModel() { code = "-1", msg = System.Windows.Application.Current.FindResource("str_Thequeryresultisempty").ToString() };
            };
            // The service call runs on a thread-pool task, so the UI thread stays free to show the
            // wait dialog; closing it has to go back through the Dispatcher because the dialog
            // belongs to the UI thread.
            Task.Factory.StartNew(
               () =>
               {
                   result = memberService.GetReportMemberShipLevelChg(djbgReq);
                   this.Dispatcher.Invoke(
                          new Action(
                              () =>
                              {
                                  // isContinue is false once the dialog has already closed itself,
                                  // so _Close is then skipped.
                                  if (isContinue && pageWait != null)
                                  {
                                      pageWait._Close();
                                  }
                              }));
               });
            // After _Show returns, result holds the service reply or the model set by CloseEvent;
            // the block below reads it.
            pageWait._Show();
            this.Dispatcher.Invoke(
                new Action(
                    () =>
                    {
                        // code and msg start as empty strings, so a null result falls to the else
                        // branch and shows a message box with an empty message.
                        if (result != null)
                        {
                            msg = result.msg;
                            code = result.code;
                        }
                        if (code == "0")
                        {
                            string startdate = result.startdate;
                            string enddate = result.enddate;
                            List<reportMemberShipLevelChgReturns> lists = result.list;

                            // A successful reply with zero rows shows a toast over gd_desc rather
                            // than switching the view to an empty grid.
                            if (lists.Count > 0)
                            {
                                LoadDjbgReport(lists, startdate, enddate);
                            }
                            else
                            {
                                Toast.makeText(gd_desc, System.Windows.Application.Current.TryFindResource("str_Thequeryresultisempty").ToString()).show();
                            }
                        }
                        else
                        {
                            // Any non-"0" code, including "-1" from CloseEvent, is shown with the
                            // server or timeout message in a dialog owned by this window.
                            MsgBox message = new MsgBox(System.Windows.Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK);
                            message.Owner = this;
                            message.ShowDialog();
                            message.ShowInTaskbar = false;
                        }
                    }));
        }


        /// <summary>
        /// 加载会员调价变动
        /// </summary>
        /// <param name="lists"></param>
        public void LoadDjbgReport(List<reportMemberShipLevelChgReturns> lists, string startdate, string enddate)
        {
            // Switches the window from the description panel to the report grid; the print image
            // is made visible because this report can be printed.
            img_print.Visibility = Visibility.Visible;
            lbl_tjmx.Visibility = Visibility.Hidden;
            gd_desc.Visibility = Visibility.Hidden;
            gd_reportData.Visibility = Visibility.Visible;
            // The report border fills the screen height minus 130; the page size below is derived
            // from this height.
            bd_djbg.Height = ScreenH - 130;
            bd_djbg.Visibility = Visibility.Visible;
            // queryScope is 1 after the today button and 2 after the range button. Scope 1 formats
            // the description from the date the server returned, and any other scope uses the
            // dates shown in the two range labels.
            if (queryScope == 1)
            {
                lbl_desc.Text = string.Format(System.Windows.Application.Current.TryFindResource("str_0to1levelchangeinshift").ToString(), startdate, startdate);
            }
            else
            {
                lbl_desc.Text = string.Format(System.Windows.Application.Current.TryFindResource("str_0to1alllevelchanges").ToString(), lbl_djbgTimeStart.Content.ToString(), lbl_djbgTimeEnd.Content.ToString());
            }

            //合计
            Double totalsettleAmount = 0;
            // Sums chgamount over every row, not only the visible page. For example, 12.5 and
            // 7.456 give 19.956, shown as "19.96" by the F2 format.
            foreach (reportMemberShipLevelChgReturns item in lists)
            {
                totalsettleAmount += item.chgamount;
            }
            // The totals strip is cleared first, so repeated queries replace the labels instead of
            // appending more; l1 and l2 are fields that are recreated on each load.
            sp_hj.Children.Clear();
            l1 = new Label();
            l1.Content = System.Windows.Application.Current.TryFindResource("str_Totalreceivables").ToString();
            l1.FontSize = 18;
            l1.Margin = new Thickness(30, 0, 0, 0);
            l1.Foreground = brush333333;
            l2 = new Label();
            l2.Content = totalsettleAmount.ToString("F2");
            l2.FontSize = 22;
            l2.Margin = new Thickness(30, 0, 0, 0);
            l2.Foreground = brush333333;
            sp_hj.Children.Add(l1);
            sp_hj.Children.Add(l2);

            // The whole result list is kept in list_djbg, and the page index is reset to 0. The
            // grid only receives one page of it.
            list_djbg = lists;
            pageindex_djbg = 0;
            count_djbg = list_djbg.Count;

            double ths = bd_djbg.Height / 60;
            // Each row is taken as 60 units high. For example, ScreenH 1080 gives a height of 950,
            // and 950/60 = 15.83 is floored to 15 rows per page.
            pagesize_djbg = Convert.ToInt32(Math.Floor(ths));
            // An empty list shows page 0 rather than page 1.
            int shownPageNumber = count_djbg == 0 ? 0 : pageindex_djbg + 1;
            // Rounds the page count up. With 32 rows and 15 per page, 32 % 15 = 2 is non-zero, so
            // 32/15 + 1 = 3 pages, and the label reads "1/3".
            pagecount_djbg = (this.count_djbg % pagesize_djbg == 0 ? this.count_djbg / pagesize_djbg : this.count_djbg / pagesize_djbg + 1);
            lbl_pageShow.Content = string.Format("{0}/{1}", shownPageNumber, pagecount_djbg);
            // Take yields the first pagesize_djbg rows as a lazy sequence that becomes the grid's
            // DataContext.
            dg_djbg.DataContext = list_djbg.Take(pagesize_djbg);

        }


        /// <summary>
        /// 查询打印日志报表
        /// </summary>
        /// <param name="rplReq"></param>
        private void GetPrintLogReport(ReportPrintLogRequest rplReq, string printname, string documentname)
        {
            // Follows the same wait-dialog and background-task pattern as the member-level query,
            // but calls BasicDataService for print log entries.
            ApiModel<ReportPrintLogReturns> result = null;
            IPageWaiting pageWait = new PageWaitingService().CreateReportPageWaiting();
            bool isContinue = true;  //继续加载
            pageWait.CloseEvent += (s, e) =>
            {
                isContinue = false;  //加载超时,引发窗口关闭事件,停止继续加载,防止关闭窗口后,进入加载
                result = new ApiModel<ReportPrintLogReturns>() { code = "-1", msg = System.Windows.Application.Current.FindResource("str_Thequeryresultisempty").ToString() };
            };
            Task.Factory.StartNew(
               () =>
               {
                   result = new BasicDataService().GetPrintLog(rplReq);
                   this.Dispatcher.Invoke(
                          new Action(
                              () =>
                              {
                                  if (isContinue && pageWait != null)
                                  {
                                      pageWait._Close();
                                  }
                              }));
               });
            pageWait._Show();
            this.Dispatcher.Invoke(
                new Action(
                    () =>
                    {
                        // The null-conditional makes a null result fail this check, so the message
                        // box shows a null message in that case.
                        if (result?.code == "0")
                        {
                            List<ReportPrintLogReturns> lists = result.list;
                            if (lists.Count > 0)
                            {
                                // The request's pdguid and pibguid are passed along as the printer
                                // and document ids. LoadrplReport treats an empty string as "all"
                                // when it builds the description.
                                LoadrplReport(lists, printname, documentname, rplReq.pdguid, rplReq.pibguid);
                            }
                            else
                            {
                                Toast.makeText(gd_desc, System.Windows.Application.Current.TryFindResource("str_Thequeryresultisempty").ToString()).show();
                            }
                        }
                        else
                        {
                            MsgBox message = new MsgBox(System.Windows.Application.Current.TryFindResource("str_Systemnote").ToString(), result?.msg, MsgBoxButton.OK);
                            message.Owner = this;
                            message.ShowDialog();
                            message.ShowInTaskbar = false;
                        }
                    }));
        }


        /// <summary>
        /// 加载会日志
        /// </summary>
        /// <param name="lists"></param>
        public void LoadrplReport(List<ReportPrintLogReturns> lists, string printname, string documentname, string printid, string documentid)
        {
            // The print image is hidden because this view has no print action of its own.
            img_print.Visibility = Visibility.Hidden;
            lbl_tjmx.Visibility = Visibility.Hidden;
            gd_desc.Visibility = Visibility.Hidden;
            gd_reportData.Visibility = Visibility.Visible;
            bd_dyrz.Height = ScreenH - 130;
            bd_dyrz.Visibility = Visibility.Visible;

            // Builds the description as printer/document/time. For example, printid "" and
            // documentid "12" give the all-printers text, then "/", then documentname, then "/",
            // then the time window.
            StringBuilder sb = new StringBuilder();
            if (printid == "")
            {
                sb.Append(System.Windows.Application.Current.TryFindResource("str_AllPrinter").ToString());
            }
            else
            {
                sb.Append(printname);
            }
            sb.Append("/");
            if (documentid == "")
            {
                sb.Append(System.Windows.Application.Current.TryFindResource("str_AllDocumentType").ToString());
            }
            else
            {
                sb.Append(documentname);
            }
            sb.Append("/");

            // startHour, startMinute, endHour and endMinute are fields of the window and are
            // placed into the localized time template.
            sb.Append(string.Format(System.Windows.Application.Current.TryFindResource("str_SearchOrderTime").ToString(), startHour, startMinute, endHour, endMinute));
            lbl_desc.Text = sb.ToString();

            // Maps each numeric status to localized text: -1 failed, -2 retry, 0 pending, 1
            // succeeded, 2 forwarded. Any other value leaves statusStr as it came from the
            // service.
            foreach (ReportPrintLogReturns item in lists)
            {
                if (item.status == -1)
                {
                    item.statusStr = System.Windows.Application.Current.TryFindResource("str_Failed").ToString();
                }
                if (item.status == -2)
                {
                    item.statusStr = System.Windows.Application.Current.TryFindResource("str_btn_retry").ToString();
                }
                if (item.status == 0)
                {
                    item.statusStr = System.Windows.Application.Current.TryFindResource("str_PendingPrinting").ToString();
                }
                if (item.status == 1)
                {
                    item.statusStr = System.Windows.Application.Current.TryFindResource("str_Succeeded").ToString();
                }
                if (item.status == 2)
                {
                    item.statusStr = System.Windows.Application.Current.TryFindResource("str_forwarded").ToString();
                }

                // pibguid arrives as a string and is converted to an int to pick a visibility.
                // Convert.ToInt32 throws on text that is not numeric.
                int pibguid = Convert.ToInt32(item.pibguid);
                // item.show is Visible only for the document-type ids listed below, and Collapsed
                // for every other id.
                switch (pibguid)
                {
                    case 47:
                    case 7:
                    case 87:
                    case 10:
                    case 50:
                    case 90:
                    case 49:
                    case 89:
                    case 9:
                    case 48:
                    case 8:
                    case 88:
                    case 107:
                    case 108:
                    case 27:
                    case 28:
                    case 67:
                    case 68:
                    case 16:
                    case 56:
                    case 96:
                    case 13:
                    case 53:
                    case 93:
                    case 39:
                    case 79:
                    case 119:
                        item.show = Visibility.Visible;
                        break;
                    default:
                        item.show = Visibility.Collapsed;
                        break;
                }
            }

            sp_hj.Children.Clear();
            l1 = new Label();
            l1.Content = System.Windows.Application.Current.TryFindResource("str_TaskCount").ToString();
            l1.FontSize = 18;
            l1.Margin = new Thickness(30, 0, 0, 0);
            l1.Foreground = brush333333;
            l2 = new Label();
            // The total is the number of log entries across all pages, not the rows on the first
            // page.
            int total = lists.Count();
            l2.Content = total.ToString();
            l2.FontSize = 22;
            l2.Margin = new Thickness(10, 0, 0, 0);
            l2.Foreground = brush333333;
            sp_hj.Children.Add(l1);
            sp_hj.Children.Add(l2);

            // Stores the full print log list and paging state in the dyrz fields.
            // PrintDishesInfo_MouseDown later searches list_rplr by printerinfoid.
            list_rplr = lists;
            pageindex_dyrz = 0;
            count_dyrz = list_rplr.Count;

            double ths = bd_dyrz.Height / 60;
            // Page size is the floored count of 60-unit rows that fit the border; the page count
            // and "n/m" label are computed as in LoadDjbgReport.
            pagesize_dyrz = Convert.ToInt32(Math.Floor(ths));
            int shownPageNumber = count_dyrz == 0 ? 0 : pageindex_dyrz + 1;
            pagecount_dyrz = (this.count_dyrz % pagesize_dyrz == 0 ? this.count_dyrz / pagesize_dyrz : this.count_dyrz / pagesize_dyrz + 1);
            lbl_pageShow.Content = string.Format("{0}/{1}", shownPageNumber, pagecount_dyrz);
            dg_dyrz.DataContext = list_rplr.Take(pagesize_dyrz);

        }


        /// <summary>
        /// 打印会员调价变动
        /// </summary>
        private void PrintReportMemberShipLevelChg(reportMemberShipLevelChgRequest djbgReq)
        {
            try
            {
                // Stamps the request with this machine's IPv4 address before the synchronous print
                // call.
                djbgReq.computerip = Commons.Public.LocalIpV4HostIP;
                string code = "";
                string msg = "";
                // Runs on the calling thread with no wait dialog. A "0" code shows a success
                // toast, any other code a message box, and an exception a log entry plus a retry
                // toast.
                ApiModel result = reportService.GetPrintReportMemberShipLevelChg(djbgReq, true);
                if (result != null)
                {
                    msg = result.msg;
                    code = result.code;
                }
                if (code == "0")
                {
                    ToastOpenMsg(System.Windows.Application.Current.TryFindResource("str_Printsuccessfully").ToString());
                }
                else
                {
                    MsgBox message = new MsgBox(System.Windows.Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK);
                    message.Owner = this;
                    message.ShowDialog();
                    message.ShowInTaskbar = false;
                }
            }
            catch (Exception ex)
            {
                // The log line joins the localized failure text with the exception message and
                // stack trace.
                WriteLog(System.Windows.Application.Current.TryFindResource("str_Memberlevelchangetableprintfailed").ToString() + ex.Message + ex.StackTrace);
                Toast.makeText(gd_desc, System.Windows.Application.Current.TryFindResource("str_Printfailedpleasetryagain").ToString()).show();
            }
        }


        #region

        /// <summary>
        /// 会员查询调价变动报表（今天）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rb_todayChange_Checked(object sender, RoutedEventArgs e)
        {
            // e is null-checked because these handlers are also called directly with null
            // arguments, as lbl_clear_MouseDown is below.
            if (e != null)
            {
                e.Handled = true;
            }
            lbl_djbgTimeStart.Content = System.DateTime.Today.ToString("yyyy-MM-dd");
            lbl_djbgTimeEnd.Content = System.DateTime.Today.ToString("yyyy-MM-dd");
            // The date-range panel is hidden and also given height 0, so it takes no layout space
            // in today mode.
            sp_djbgtime.Visibility = Visibility.Hidden;
            sp_djbgtime.Height = 0;
            sp_djbgczy.Visibility = Visibility.Collapsed;
            // Calls the clear handler with null sender and args to reset the other query inputs.
            lbl_clear_MouseDown(null, null);
            // Scope 1 tells LoadDjbgReport to describe the result as a today-only change.
            queryScope = 1;
            txtdjbg_cardno.Text = "";
            if (cld_timeStart != null)
            {
                cld_timeStart.Visibility = Visibility.Hidden;
            }
            if (cld_timeEnd != null)
            {
                cld_timeEnd.Visibility = Visibility.Hidden;
            }
            // IsChecked is set explicitly so that calling the handler directly also selects the
            // radio button.
            rb_todayChange.IsChecked = true;
        }


        /// <summary>
        /// 会员查询调价变动报表（调价变动时间段）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rb_AllChange_Checked(object sender, RoutedEventArgs e)
        {

            if (e != null)
            {
                e.Handled = true;
            }
            // Both range labels reset to today, so a new range always starts as a one-day window.
            lbl_djbgTimeStart.Content = System.DateTime.Today.ToString("yyyy-MM-dd");
            lbl_djbgTimeEnd.Content = System.DateTime.Today.ToString("yyyy-MM-dd");

            if (cld_timeStart != null)
            {
                cld_timeStart.Visibility = Visibility.Hidden;
            }
            if (cld_timeEnd != null)
            {
                cld_timeEnd.Visibility = Visibility.Hidden;
            }
            txtdjbg_cardno.Text = "";
            rb_AllChange.IsChecked = true;
            sp_djbgtime.Visibility = Visibility.Visible;
            // Restores the 40-unit height that today mode set to 0, and shows the operator panel.
            sp_djbgtime.Height = 40;
            sp_djbgczy.Visibility = Visibility.Visible;
            queryScope = 2;
            // dt_start and dt_end are parsed back from the labels so they hold the same dates as
            // the visible range; a label that does not parse as a date would throw here.
            dt_start = Convert.ToDateTime(lbl_djbgTimeStart.Content.ToString());
            dt_end = Convert.ToDateTime(lbl_djbgTimeEnd.Content.ToString());
        }
        #endregion

        #region 复制
        /// <summary>
        /// 复制会员号码到内存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgCopy_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // FindName searches the name scope of the clicked Image for the TextBlock named
                // TxbCopy, and its Tag holds the text to copy. A missing element, a null Tag or a
                // clipboard error all end in the catch and are only logged.
                Clipboard.SetText((((sender as Image).FindName("TxbCopy")) as TextBlock).Tag.ToString());
            }
            catch (Exception ex)
            {
                WriteLog(ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 复制纳税人识别号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgCopyNsrsbh_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // Same lookup as ImgCopy_MouseDown, but against the TextBlock named TxbNsrCopy.
                Clipboard.SetText((((sender as Image).FindName("TxbNsrCopy")) as TextBlock).Tag.ToString());
            }
            catch (Exception ex)
            {
                WriteLog(ex.Message + ex.StackTrace);
            }
        }
        #endregion

        /// <summary>
        /// 会员充值赠送类型选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadRechargeType_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            RadioButton rad = sender as RadioButton;
            rad.IsChecked = true;
            // The recharge type comes from the radio button's Tag. A Tag that is not numeric
            // throws, because there is no catch here.
            rechargetype = Convert.ToInt32(rad.Tag.ToString());
            // Types 1 and 3 show the payment-method panel, and 0 and 2 hide it. Any other value
            // leaves the panel as it was.
            switch (rechargetype)
            {
                case 1:
                case 3:
                    sp_hyczpayment.Visibility = Visibility.Visible;
                    break;
                case 0:
                case 2:
                    sp_hyczpayment.Visibility = Visibility.Collapsed;
                    break;
            }
            // When payment options exist, the first checkbox is checked as the default choice.
            if (wp_hyczpayment.Children.Count > 0)
            {
                (wp_hyczpayment.Children[0] as CheckBox).IsChecked = true;
            }
        }



        /// <summary>
        /// 开票
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_byInvoice_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                int languageID = 0;

                // The language picker appears only when checkprinttype is 2; otherwise languageID
                // stays 0. Cancelling the picker aborts the whole invoice flow.
                if (PelvaVia.Catering.Commons.Public.checkprinttype == 2)
                {
                    LanguageChoice langs = new LanguageChoice(PelvaVia.Catering.Commons.Public.checkprintlanguage);
                    langs.Owner = this;
                    // 遮罩层
                    langs.Background.Opacity = 0.7;
                    langs.ShowInTaskbar = false;
                    langs.OnSuccessed += langid =>
                    {
                        languageID = langid;
                    };
                    // 弹窗
                    bool? langIsok;
                    langIsok = langs.ShowDialog();
                    if (!langIsok.Value)
                        return;
                }

                // An empty list means one unsplit invoice. It is replaced only when the split
                // window returns more than one amount.
                List<double> splitAmounts = new List<double>();

                #region 发票拆分
                int yjflag = 0; //云监控上传标识：先暂时默认0
                // billInvoiceflag is compared with the localized "Yes" text. Any other value is
                // treated as not yet invoiced and goes straight to the optional split; "Yes" first
                // asks whether to reissue.
                if (billInvoiceflag != (System.Windows.Application.Current.TryFindResource("str_Yes").ToString()))
                {
                    //拆分
                    if (Commons.Public.InvoiceSplit)
                    {
                        SplitInvoiceReminder sir = new SplitInvoiceReminder();
                        sir.ShowInTaskbar = false;
                        sir.Topmost = true;
                        sir.ShowDialog();
                        // returnState 2 cancels and 1 opens the split window. Any other value
                        // skips splitting and continues with a single invoice.
                        if (sir.returnState == 2)
                        {
                            //发起者点击取消，直接退出，不开发票。
                            return;
                        }
                        else if (sir.returnState == 1)
                        {
                            // 发票拆分
                            SplitInvoiceWindow sw = new SplitInvoiceWindow(double.Parse(string.IsNullOrEmpty(details.grantinvoice) ? "0" : details.grantinvoice), MsgBoxButton.OkAndCancel);
                            sw.ShowInTaskbar = false;
                            sw.Topmost = true;
                            bool? sIsok;
                            sIsok = sw.ShowDialog();
                            if (!sIsok.Value)
                            {
                                return;
                            }
                            // A split into just one part is ignored, so splitAmounts stays empty.
                            if (sw.list != null && sw.list.Count > 1)
                            {
                                splitAmounts = sw.list;
                            }
                        }
                    }
                }
                else
                {
                    InvoiceReminderWindow invoiceReminder = new InvoiceReminderWindow();
                    invoiceReminder.Owner = this;
                    invoiceReminder.ShowDialog();

                    // In the reissue path, returnState 2 cancels and 1 marks the upload flag as a
                    // reprint. Any other value continues with yjflag 0 and no split.
                    if (invoiceReminder.returnState == 2)
                    {
                        return;
                    }
                    else if (invoiceReminder.returnState == 1)
                    {
                        yjflag = 1; //发票补打
                        if (Commons.Public.InvoiceSplit)
                        {
                            SplitInvoiceReminder sir = new SplitInvoiceReminder();
                            sir.ShowInTaskbar = false;
                            sir.Topmost = true;
                            sir.ShowDialog();
                            if (sir.returnState == 2)
                            {
                                //发起者点击取消，直接退出，不开发票。
                                return;
                            }
                            else if (sir.returnState == 1)
                            {
                                // 发票拆分
                                SplitInvoiceWindow sw = new SplitInvoiceWindow(double.Parse(string.IsNullOrEmpty(details.grantinvoice) ? "0" : details.grantinvoice), MsgBoxButton.OkAndCancel);
                                sw.ShowInTaskbar = false;
                                sw.Topmost = true;
                                bool? sIsok;
                                sIsok = sw.ShowDialog();
                                if (!sIsok.Value)
                                {
                                    return;
                                }
                                if (sw.list != null && sw.list.Count > 1)
                                {
                                    splitAmounts = sw.list;
                                }
                            }
                        }
                    }
                }
                #endregion

                bool? isok;

                // The second argument is 2 here and 1 in the recharge reissue handler; billnos
                // identifies the bills for this invoice.
                invoiceMsg invoice = new invoiceMsg(yjflag, 2, billnos, languageID, "", splitAmounts);
                invoice.Owner = this;
                // 遮罩层
                invoice.Background.Opacity = 0.7;
                invoice.ShowInTaskbar = false;
                // 弹窗
                isok = invoice.ShowDialog();
                // On success the flag becomes the localized "Yes", so the next click takes the
                // reissue path. Any exception in this handler is caught and nothing is shown or
                // logged.
                if (isok.Value)
                {
                    billInvoiceflag = (System.Windows.Application.Current.TryFindResource("str_Yes").ToString());
                    ToastOpenMsg(System.Windows.Application.Current.TryFindResource("str_Printsuccessfully").ToString());
                }
            }
            catch (Exception)
            {
            }
        }





        /// <summary>
        /// 会员充值补印发票
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LblReInvoicePrint_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                int yjflag = 0; //云监控上传标识：先暂时默认0
                List<double> splitAmounts = new List<double>();
                // The Label's Tag holds "businessno,flag". For example, "A100,0" gives bussno
                // "A100", and flag "0" takes the first-invoice path. Any other flag asks whether
                // to reissue first.
                if (((sender as Label).Tag.ToString().Trim().Split(','))[1] == "0")
                {
                    //拆分
                    if (Commons.Public.InvoiceSplit)
                    {
                        SplitInvoiceReminder sir = new SplitInvoiceReminder();
                        sir.ShowInTaskbar = false;
                        sir.Topmost = true;
                        sir.ShowDialog();
                        if (sir.returnState == 2)
                        {
                            //发起者点击取消，直接退出，不开发票。
                            return;
                        }
                        else if (sir.returnState == 1)
                        {
                            // 发票拆分
                            string bussno = ((sender as Label).Tag.ToString().Trim().Split(','))[0];
                            // Finds the recharge row in list_hycz whose trimmed businessno
                            // matches. If none matches, no split window opens and the invoice is
                            // issued unsplit.
                            PelvaVia.Catering.Models.Returns.ReportMemberCityPaymentReturns member = (from s in list_hycz where s.businessno.Trim() == bussno select s).FirstOrDefault();
                            if (member != null)
                            {
                                // The split window starts from the recharge amount of the matched
                                // row.
                                SplitInvoiceWindow sw = new SplitInvoiceWindow(member.amount, MsgBoxButton.OkAndCancel);
                                sw.ShowInTaskbar = false;
                                sw.Topmost = true;
                                bool? sIsok;
                                sIsok = sw.ShowDialog();
                                if (!sIsok.Value)
                                {
                                    return;
                                }
                                if (sw.list != null && sw.list.Count > 1)
                                {
                                    splitAmounts = sw.list;
                                }
                            }
                        }
                    }
                }

                else
                {
                    InvoiceReminderWindow invoiceReminder = new InvoiceReminderWindow();
                    invoiceReminder.Owner = this;
                    invoiceReminder.ShowDialog();

                    // returnState 2 cancels. Only 1 sets the reprint flag and offers splitting;
                    // any other value proceeds with yjflag 0 and no split.
                    if (invoiceReminder.returnState == 2)
                    {
                        return;
                    }
                    else if (invoiceReminder.returnState == 1)
                    {
                        yjflag = 1; //发票补打
                        if (Commons.Public.InvoiceSplit)
                        {
                            SplitInvoiceReminder sir = new SplitInvoiceReminder();
                            sir.ShowInTaskbar = false;
                            sir.Topmost = true;
                            sir.ShowDialog();
                            if (sir.returnState == 2)
                            {
                                //发起者点击取消，直接退出，不开发票。
                                return;
                            }
                            else if (sir.returnState == 1)
                            {
                                // 发票拆分
                                string bussno = ((sender as Label).Tag.ToString().Trim().Split(','))[0];
                                PelvaVia.Catering.Models.Returns.ReportMemberCityPaymentReturns member = (from s in list_hycz where s.businessno.Trim() == bussno select s).FirstOrDefault();
                                if (member != null)
                                {
                                    SplitInvoiceWindow sw = new SplitInvoiceWindow(member.amount, MsgBoxButton.OkAndCancel);
                                    sw.ShowInTaskbar = false;
                                    sw.Topmost = true;
                                    bool? sIsok;
                                    sIsok = sw.ShowDialog();
                                    if (!sIsok.Value)
                                    {
                                        return;
                                    }
                                    if (sw.list != null && sw.list.Count > 1)
                                    {
                                        splitAmounts = sw.list;
                                    }
                                }
                            }
                        }
                    }
                }

                // Recharge invoices use type 1 and language 0, keyed by the business number from
                // the Tag.
                invoiceMsg invoice = new invoiceMsg(yjflag, 1, (sender as Label).Tag.ToString().Trim().Split(',')[0], 0, "", splitAmounts);
                invoice.Owner = this;
                // 遮罩层
                invoice.Background.Opacity = 0.7;
                invoice.ShowInTaskbar = false;

                // 弹窗
                bool? isok;
                isok = invoice.ShowDialog();
                if (isok.Value)
                {
                    ToastOpenMsg(System.Windows.Application.Current.TryFindResource("str_Reissuesuccessfully").ToString());
                    // After a successful reissue, the recharge report is queried again with
                    // reporthycz so the list shows the current invoice state.
                    GetMemberCityPament(reporthycz);
                }
            }
            catch (Exception ex)
            {
                WriteLog("会员充值补印发票出错：" + ex.Message + ex.StackTrace);
            }

        }


        /// <summary>
        /// 重打报表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PrintDishesInfo_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // The clicked TextBlock's Tag carries the printerinfoid of the log entry to
                // reprint.
                int printerinfoid = Convert.ToInt32((sender as TextBlock).Tag);
                reprintingClass rc = new reprintingClass();
                rc.printerinfoid = printerinfoid;
                string tableno = "";
                string postagename = "";
                if (list_rplr.Count > 0)
                {
                    // Stops at the first entry with a matching printerinfoid and copies its dish
                    // data into the shared dishesDatalist field. If nothing matches,
                    // dishesDatalist keeps its earlier value, and tableno and postagename stay
                    // empty.
                    foreach (ReportPrintLogReturns item in list_rplr)
                    {
                        if (printerinfoid == item.printerinfoid)
                        {
                            dishesDatalist = item.dishesdata;
                            tableno = item.headdata.tableno;
                            postagename = item.headdata.postagename;
                            rc.printerType = item.printerType;
                            break;
                        }
                    }
                }
                // The reprint dialog receives the printer id and type in rc, plus the dish list,
                // table number and postage name found above.
                PrintDishesInfo pdi = new PrintDishesInfo(rc, dishesDatalist, tableno, postagename);
                pdi.Background.Opacity = 0.7;
                pdi.Owner = this;
                pdi.ShowInTaskbar = false;
                pdi.ShowDialog();
            }
            catch (Exception ex)
            {
                // The log line adds the exception's source and inner exception to the message and
                // stack trace.
                WriteLog("PrintDishesInfo_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
    }
}
