/*
 * Shows today's business totals and a paged list of shift cards, and offers printing, shift
 * closing and shift details, all backed by the shift service. The constructor calls
 * getManagerInspect. It loads the first returned model: its bsb fills the summary fields and
 * payment rows through LoadBusinessInfo, and its mibList becomes lists. LoadManagerInspect and the
 * two page handlers slice lists into pages of five and place them in the named Border slots
 * b_shiftList1 to b_shiftList5, keeping currentpage and zongpage as shared page state. Each
 * ShiftList card routes its three events to the print, close and detail handlers. Confirming the
 * close-shift dialog calls getManagerInspect again, which reloads the whole window.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.Shifts;
using PelvaVia.Catering.Service.Shifts;
using PelvaVia.Catering.UIs.WpfPos._AppCode;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace PelvaVia.Catering.UIs.WpfPos
{
    /// <summary>
    /// 今日营业信息
    /// </summary>
    public partial class TodayBusinessMsgWindow : Window
    {
        /// <summary>
        /// Holds only the card created last; each slot fill overwrites it, so the placed cards are
        /// reachable only through their Border slots.
        /// </summary>
        ShiftList shifList;
        /// <summary>
        /// Shift rows from the last successful fetch; the paging math in LoadManagerInspect and the
        /// page handlers is derived from its Count and indexes into it directly.
        /// </summary>
        List<getManagerInspectReturns> lists = new List<getManagerInspectReturns>();
        /// <summary>
        /// One-based index of the shown page; the page handlers keep it between 1 and zongpage.
        /// </summary>
        int currentpage = 1;
        /// <summary>
        /// Number of five-row pages, computed in LoadManagerInspect; stays at its previous value
        /// when a load returns no rows.
        /// </summary>
        int zongpage = 1;
        /// <summary>
        /// Grey brush for dimmed payment rows and the inactive tab header.
        /// </summary>
        System.Windows.Media.Brush brush999999 = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#999999"));
        /// <summary>
        /// Highlight brush for the active tab header and for amounts whose colortype is 1.
        /// </summary>
        System.Windows.Media.Brush brushCE8886 = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#CE8886"));
        /// <summary>
        /// 构造函数
        /// </summary>
        public TodayBusinessMsgWindow()
        {
            // Sets the shared static before InitializeComponent, so it already holds this window's
            // value while the components are built.
            ShortcutMenu.CurrentShortcutMenuWindow = 8;
            InitializeComponent();
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
            // Window_SizeChanged forces the window to maximized anyway; this width only applies
            // before that happens.
            Width = SystemParameters.PrimaryScreenWidth;
            // The service call runs on the UI thread inside the constructor, so the window is not
            // shown until it returns; InitializeComponent must come first because the named
            // elements are filled here.
            getManagerInspect();
            // Deferred to ContentRendered and run on a background task so the printer handling
            // neither delays nor blocks the first paint; it is called with null sender and
            // arguments.
            ContentRendered += (cro, cre) =>
            {
                Task.Factory.StartNew(() =>
                {
                    Global.ServiceWindow.ExceptionalPrinterHandle(null, null);
                });
            };
        }
        /// <summary>
        /// 保证窗体永远最大化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Any normal state is pushed back to maximized, while minimizing is still allowed;
            // checking Maximized also stops the assignment from re-raising this handler in a loop.
            if (this.WindowState != WindowState.Minimized && this.WindowState != WindowState.Maximized)
            {
                this.WindowState = System.Windows.WindowState.Maximized;
            }
        }

        private void getManagerInspect()
        {
            // Success needs code "0" and a non-empty list; only the first element of the list is
            // used.
            ApiModel<ManagerInspectModel> res = new ShiftService().GetManagerInspect(true);
            if (res != null && res.code == "0" && res.list != null && res.list.Count > 0)
            {
                // Any exception while filling the controls is caught and discarded, so the window
                // can be left partly filled with no log entry.
                try
                {
                    LoadBusinessInfo(res.list[0].bsb);
                    // Replaces the shift rows from any earlier load; cards are placed only when
                    // the new list has rows.
                    this.lists = res.list[0].mibList;
                    if (lists.Count > 0)
                    {
                        LoadManagerInspect();
                    }
                    else
                    {
                        // An empty shift list is logged rather than shown, and the slots are left
                        // as they were.
                        WriteLog(Application.Current.TryFindResource("str_Thequeryresultisempty").ToString());
                    }
                }
                catch (Exception)
                {
                }
            }
            else
            {
                // res may be null here, in which case a null message is logged.
                WriteLog(res?.msg);
            }
        }

        private void WriteLog(string content)
        {
            // Every log entry from this window goes under the localized manager shift check title.
            SettleAccounts.Api.WriteLog(Application.Current.TryFindResource("str_Managershiftcheck").ToString(), content);
        }

        /// <summary>
        /// 填充营业信息的详情
        /// </summary> 
        public void LoadBusinessInfo(getBusinessInfoReturns businessInfo)
        {
            // Numeric fields are converted with ToString, while string fields such as
            // totalconsumes arrive already formatted and are assigned directly.
            this.txt_mdDaytotalconsumes.Text = businessInfo.dailytotalconsumes.ToString();

            this.txt_members.Text = businessInfo.members.ToString();

            this.txt_opentables.Text = businessInfo.opentables.ToString();
            this.txt_closetables.Text = businessInfo.closetables.ToString();
            this.txt_totalconsumes.Text = businessInfo.totalconsumes;

            this.txt_outstandingtables.Text = businessInfo.outstandingtables.ToString();
            this.txt_outstandingamounts.Text = businessInfo.outstandingamounts;
            this.txt_payamounts.Text = businessInfo.payamounts;

            this.txt_memberavg.Text = businessInfo.memberavg;
            this.txt_tableavg.Text = businessInfo.tableavg;

            this.txt_booktotalamount.Text = businessInfo.booktotalamount;

            this.txt_wdtotalconsumes.Text = businessInfo.wdtotalconsumes;
            this.txt_wdbillcounts.Text = businessInfo.wdbillcounts.ToString();
            this.txt_wdbillavg.Text = businessInfo.wdbillavg;
            this.txt_mdexcellent.Text = businessInfo.mdexcellent;
            this.txt_mdtotalamount.Text = businessInfo.mdtotalamount;
            this.txt_mdtotalconsumes.Text = businessInfo.mdtotalconsumes;

            this.txt_recharge.Text = businessInfo.recharge;
            this.txt_cancelrecharge.Text = businessInfo.cancelrecharge;


            // When Public.ecotype is 0 the three wm rows are collapsed and their texts are not
            // updated; any other value shows and fills them.
            if (Public.ecotype == 0)
            {
                this.grd_wmtotalconsumes.Visibility = Visibility.Collapsed;
                this.grd_wmbillcounts.Visibility = Visibility.Collapsed;
                this.grd_wmbillavg.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.grd_wmtotalconsumes.Visibility = Visibility.Visible;
                this.grd_wmbillcounts.Visibility = Visibility.Visible;
                this.grd_wmbillavg.Visibility = Visibility.Visible;
                this.txt_wmbillavg.Text = businessInfo.wmbillavg;
                this.txt_wmbillcounts.Text = businessInfo.wmbillcounts.ToString();
                this.txt_wmtotalconsumes.Text = businessInfo.wmtotalconsumes;
            }

            // Cleared first so that repeated loads, such as the reload after closing a shift, do
            // not stack duplicate payment rows.
            this.s_pmname.Children.Clear();

            // Builds one row per payment: both TextBlocks share the single cell of a Grid, one
            // left-aligned and one right-aligned, so the name and amount sit at opposite edges of
            // the same row.
            foreach (billPay item in businessInfo.billpayList)
            {
                Grid grid = new System.Windows.Controls.Grid();
                grid.Margin = new Thickness(10, 5, 10, 5);

                TextBlock txt_left = new System.Windows.Controls.TextBlock();
                txt_left.Text = item.pmname;
                txt_left.FontSize = 18;
                txt_left.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;

                TextBlock txt_right = new System.Windows.Controls.TextBlock();
                txt_right.Text = item.amount.ToString();
                txt_right.FontSize = 18;
                txt_right.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;

                // A row whose name equals the localized closing-account text is greyed in both
                // columns.
                if (item.pmname == Application.Current.TryFindResource("str_Closingaccount").ToString())
                {
                    txt_left.Foreground = brush999999;
                    txt_right.Foreground = brush999999;
                }

                // Checked after the grey rule, so colortype 1 turns the amount to the highlight
                // color even on a greyed row.
                if (item.colortype == 1)
                {
                    txt_right.Foreground = brushCE8886;
                }

                grid.Children.Add(txt_left);
                grid.Children.Add(txt_right);
                s_pmname.Children.Add(grid);
            }
        }

        /// <summary>
        /// 填充班次信息
        /// </summary> 
        public void LoadManagerInspect()
        {
            // Ceiling division into pages of five: 12 rows gives 12 % 5 = 2, so 12 / 5 + 1 = 3
            // pages; 10 rows gives exactly 2. With 0 rows zongpage becomes 0 and the page label is
            // left unchanged.
            zongpage = lists.Count % 5 == 0 ? lists.Count / 5 : (lists.Count / 5) + 1;
            if (zongpage > 0)
            {
                txt_page.Text = "1/" + zongpage.ToString();
                currentpage = 1;
            }

            // Only the first page is filled here; indexes 5 and above are skipped, and the page
            // handlers place them later.
            for (int i = 0; i < lists.Count; i++)
            {
                if (i < 5)
                {
                    // Slots are looked up by name in the g_shiftList name scope, so the five XAML
                    // names must match b_shiftList1 to b_shiftList5; the as cast yields null for a
                    // missing name.
                    Border border = this.g_shiftList.FindName("b_shiftList" + (i + 1).ToString()) as Border;
                    shifList = new ShiftList(lists[i]);
                    // Each card carries its own row and hands it back through these events, which
                    // is how the handlers know which shift to act on.
                    shifList.budan_mousedown += new ShiftList.buttonMouseDown(budan_MouseDown);
                    shifList.guanban_mousedown += new ShiftList.buttonMouseDown(guanban_MouseDown);
                    shifList.xiangqing_mousedown += new ShiftList.buttonMouseDown(xiangqing_MouseDown);
                    border.Child = shifList;
                    border.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 班次打印
        /// </summary>
        /// <param name="getManagerInspect"></param>
        private void budan_MouseDown(getManagerInspectReturns getManagerInspect)
        {
            // The print request identifies the shift by the row's epno, datatype and billshiftid
            // and adds this machine's IPv4 address; ismang is always sent as 0 from this window.
            billShiftPrintRequest request = new billShiftPrintRequest();
            request.epno = getManagerInspect.epno;
            request.datatype = getManagerInspect.datatype;
            request.billshiftid = getManagerInspect.billshiftid;
            request.computerip = Public.LocalIpV4HostIP;
            request.ismang = 0;
            ApiModel res = new ShiftService().BillShiftPrint(request, true);
            // Code "0" shows a success toast; anything else, including a null response, logs the
            // failure and shows a generic failure toast.
            if (res != null && res.code == "0")
            {
                Toast.makeText(gdTodayBusiness, Application.Current.TryFindResource("str_Printsuccessfully").ToString()).show();
            }
            else
            {
                // A null message concatenates as an empty string, so only the localized failure
                // text is logged.
                WriteLog(Application.Current.TryFindResource("str_Printfailed").ToString() + res?.msg);
                Toast.makeText(gdTodayBusiness, Application.Current.TryFindResource("str_Printfailed").ToString()).show();
            }
        }

        /// <summary>
        /// 班次关班
        /// </summary>
        /// <param name="getManagerInspect"></param>
        private void guanban_MouseDown(getManagerInspectReturns getManagerInspect)
        {
            // Opens a modal close-shift dialog owned by this window; ShowDialog blocks until it
            // closes.
            AssistShutShift assistShutSD = new AssistShutShift(getManagerInspect);
            assistShutSD.Owner = this;
            assistShutSD.ShowInTaskbar = false;
            // Makes the dialog's background brush translucent so this window shows through behind
            // it.
            assistShutSD.Background.Opacity = 0.7;
            // Confirming in the dialog calls getManagerInspect, which refetches and redraws the
            // totals and the shift list.
            assistShutSD.btnOkMouseDown += new AssistShutShift.btnMouseDown(this.getManagerInspect);
            assistShutSD.ShowDialog();
        }

        /// <summary>
        /// 班次详情
        /// </summary>
        /// <param name="getManagerInspect"></param>
        private void xiangqing_MouseDown(getManagerInspectReturns getManagerInspect)
        {
            getShiftPaymentInfoRequest req = new getShiftPaymentInfoRequest();
            req.epno = getManagerInspect.epno;
            req.datatype = getManagerInspect.datatype;
            req.billshiftid = getManagerInspect.billshiftid;
            ApiModel<getShiftPaymentInfoReturns> result = new ShiftService().GetShiftPaymentInfo(req, true);
            // Captured before the branch so the error box below can show it; it is null when there
            // is no response.
            string msg = result?.msg;

            // Details are shown only for a "0" code with at least one entry. Any other result shows
            // the service message in a modal box. The message may be null when there is no response.
            if (result != null && result.code == "0" && result.list != null && result.list.Count > 0)
            {
                // Switches from list view to detail view; clse_MouseDown undoes these four
                // changes, and while b_shiftDetail is visible the up and down handlers scroll
                // instead of paging.
                this.g_shiftList.Visibility = Visibility.Hidden;
                this.b_shiftDetail.Visibility = Visibility.Visible;
                this.txt_page.Visibility = Visibility.Hidden;
                this.txt_page_xiangqing.Text = "1/1";
                this.txt_page_xiangqing.Visibility = Visibility.Visible;

                // Only the first entry of the result is used.
                getShiftPaymentInfoReturns shiftpayment = result.list[0];

                // The title joins the employee number and name from the clicked row, for example
                // "E01-Name".
                this.l_title.Content = getManagerInspect.epno + "-" + getManagerInspect.epname;
                // Each detail line is a localized label resource followed directly by the value.
                this.opentables.Text = Application.Current.TryFindResource("str_Numberofoperatingtablesduringthisshift").ToString() + shiftpayment.opentables.ToString();
                this.members.Text = Application.Current.TryFindResource("str_Numberofdiningguestsduringthisshift").ToString() + shiftpayment.members.ToString();
                this.pettycashs.Text = Application.Current.TryFindResource("str_Reservefund").ToString() + shiftpayment.pettycashs.ToString();
                this.payliness.Text = Application.Current.TryFindResource("str_Checkoutwithdrawtimes").ToString() + shiftpayment.payliness.ToString();
                this.rechargecount.Text = Application.Current.TryFindResource("str_Numberofmembersrecharge").ToString() + shiftpayment.rechargecount.ToString();
                this.recharge.Text = Application.Current.TryFindResource("str_Memberrechargeamount").ToString() + shiftpayment.recharge.ToString();
                this.takelargecounts.Text = Application.Current.TryFindResource("str_Numberofwithdrawlargesumbanknote").ToString() + shiftpayment.takelargecounts.ToString();
                this.cancelrechargecount.Text = Application.Current.TryFindResource("str_Numberofcancelrecharge").ToString() + shiftpayment.cancelrechargecount.ToString();
                this.cancelrecharge.Text = Application.Current.TryFindResource("str_Amountofcancelrecharge").ToString() + shiftpayment.cancelrecharge.ToString();
                this.takelarges.Text = Application.Current.TryFindResource("str_Withdrawlargesumbanknote").ToString() + shiftpayment.takelarges.ToString();
                this.totalconsumes.Text = Application.Current.TryFindResource("str_Totaloperatingamount").ToString() + shiftpayment.totalconsumes.ToString();
                this.excellent.Text = Application.Current.TryFindResource("str_Totaldiscountamount").ToString() + shiftpayment.excellent.ToString();
                this.totalamount.Text = Application.Current.TryFindResource("str_Totalreceivedamount").ToString() + shiftpayment.totalamount.ToString();
                this.totalgathering.Text = Application.Current.TryFindResource("str_Totalreceivables").ToString() + shiftpayment.totalgathering.ToString();

                List<PelvaVia.Catering.Models.Returns.payDetail> payList = shiftpayment.payList;
                List<excDetail> excList = shiftpayment.excList;

                // Both detail lists are cleared before refilling, so a null payList or excList
                // leaves its section empty instead of showing the previous shift's rows.
                this.s_skxq.Children.Clear();

                if (payList != null)
                {
                    foreach (PelvaVia.Catering.Models.Returns.payDetail io in payList)
                    {
                        TextBlock tb = new System.Windows.Controls.TextBlock();
                        // Each entry becomes one TextBlock with the name and amount joined by a
                        // full-width colon.
                        tb.Text = io.pmname + "：" + io.amount;
                        tb.FontSize = 18;
                        tb.Margin = new Thickness(0, 5, 20, 0);

                        s_skxq.Children.Add(tb);
                    }
                }

                this.s_ymxq.Children.Clear();
                if (excList != null)
                {
                    foreach (excDetail io in excList)
                    {
                        TextBlock tb = new System.Windows.Controls.TextBlock();
                        tb.Text = io.pmname + "：" + io.amount;
                        tb.FontSize = 18;
                        tb.Margin = new Thickness(0, 5, 20, 0);

                        s_ymxq.Children.Add(tb);
                    }
                }
            }
            else
            {
                // The service message is shown as is in a modal box owned by this window; it may
                // be empty or null.
                MsgBox mb = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK, 0);
                mb.Owner = this;
                mb.ShowInTaskbar = false;
                mb.ShowDialog();
            }
        }

        /// <summary>
        /// 班次详情关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void clse_MouseDown(object sender, RoutedEventArgs e)
        {
            // The null check lets the handler be called directly with null arguments; marking the
            // event handled stops the routed event from bubbling further.
            if (e != null)
            {
                e.Handled = true;
            }

            // Restores the list view and its page label and hides the detail view; the detail
            // contents stay filled until the next detail load replaces them.
            this.g_shiftList.Visibility = Visibility.Visible;
            this.b_shiftDetail.Visibility = Visibility.Hidden;
            this.txt_page.Visibility = Visibility.Visible;
            this.txt_page_xiangqing.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 营业总额切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void businessSum_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            // The two tabs are toggled as pairs: the b_ elements and the c_ elements of the chosen
            // tab become visible, and the other pair is hidden.
            this.b_businessSum.Visibility = Visibility.Visible;
            this.b_payDetail.Visibility = Visibility.Hidden;
            this.c_businessSum.Visibility = Visibility.Visible;
            this.c_payDetail.Visibility = Visibility.Hidden;

            // The active tab header takes the highlight brush and the other takes the grey one;
            // payDetail_MouseDown applies the mirror image.
            businessSum.Foreground = brushCE8886;
            payDetail.Foreground = brush999999;
        }

        /// <summary>
        /// 支付明细切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void payDetail_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            this.b_businessSum.Visibility = Visibility.Hidden;
            this.b_payDetail.Visibility = Visibility.Visible;
            this.c_businessSum.Visibility = Visibility.Hidden;
            this.c_payDetail.Visibility = Visibility.Visible;
            this.businessSum.Foreground = brush999999;
            this.payDetail.Foreground = brushCE8886;
        }

        /// <summary>
        /// 向下翻页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void img_down_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            // While the detail view is open, this button scrolls the detail by 100 units instead
            // of changing page.
            if (b_shiftDetail.Visibility == Visibility.Visible)
            {
                // Refreshes layout first so that VerticalOffset reflects the current content
                // before the new offset is derived from it.
                this.UpdateLayout();
                this.sc_shiftDetail.ScrollToVerticalOffset(sc_shiftDetail.VerticalOffset + 100);
            }
            else
            {
                // Paging needs rows; with an empty list nothing changes.
                if (lists.Count > 0)
                {
                    // All five slots are emptied and hidden first, so a short last page leaves its
                    // unused slots hidden.
                    for (int i = 0; i < 5; i++)
                    {
                        Border border = this.g_shiftList.FindName("b_shiftList" + (i + 1).ToString()) as Border;
                        border.Child = null;
                        border.Visibility = Visibility.Hidden;
                    }

                    // Stops at the last page; pressing again there redraws the same page.
                    if (currentpage < zongpage)
                    {
                        currentpage += 1;
                    }

                    txt_page.Text = currentpage.ToString() + "/" +
                     zongpage.ToString();

                    // Rows on the last page: 12 rows gives 12 % 5 = 2, and 10 rows gives 5,
                    // because a zero remainder means a full page.
                    int count = lists.Count % 5 == 0 ? 5 : lists.Count % 5;
                    // Only the last page may hold fewer than five rows; for 12 rows, moving to
                    // page 3 fills two slots from indexes (3 - 1) * 5 + 0 = 10 and 11.
                    if (currentpage == zongpage)
                    {

                        for (int i = 0; i < count; i++)
                        {
                            Border border = this.g_shiftList.FindName("b_shiftList" + (i + 1).ToString()) as Border;
                            shifList = new ShiftList(lists[(currentpage - 1) * 5 + i]);
                            shifList.budan_mousedown += new ShiftList.buttonMouseDown(budan_MouseDown);
                            shifList.guanban_mousedown += new ShiftList.buttonMouseDown(guanban_MouseDown);
                            shifList.xiangqing_mousedown += new ShiftList.buttonMouseDown(xiangqing_MouseDown);
                            border.Child = shifList;
                            border.Visibility = Visibility.Visible;
                        }
                    }
                    else
                    {
                        // A page other than the last is always full; page 2 takes indexes 5 to 9.
                        for (int i = 0; i < 5; i++)
                        {
                            Border border = this.g_shiftList.FindName("b_shiftList" + (i + 1).ToString()) as Border;
                            shifList = new ShiftList(lists[(currentpage - 1) * 5 + i]);
                            shifList.budan_mousedown += new ShiftList.buttonMouseDown(budan_MouseDown);
                            shifList.guanban_mousedown += new ShiftList.buttonMouseDown(guanban_MouseDown);
                            shifList.xiangqing_mousedown += new ShiftList.buttonMouseDown(xiangqing_MouseDown);
                            border.Child = shifList;
                            border.Visibility = Visibility.Visible;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 向上翻页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void img_up_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            // As with the down button, an open detail view is scrolled up by 100 instead of
            // paging.
            if (b_shiftDetail.Visibility == Visibility.Visible)
            {
                this.UpdateLayout();
                this.sc_shiftDetail.ScrollToVerticalOffset(sc_shiftDetail.VerticalOffset - 100);
            }
            else
            {
                if (lists.Count > 0)
                {
                    // Slots are cleared before refilling for the same reason as in
                    // img_down_MouseDown.
                    for (int i = 0; i < 5; i++)
                    {
                        Border border = this.g_shiftList.FindName("b_shiftList" + (i + 1).ToString()) as Border;
                        border.Child = null;
                        border.Visibility = Visibility.Hidden;
                    }

                    // Stops at page 1; pressing again there redraws the first page.
                    if (currentpage > 1)
                    {
                        currentpage -= 1;
                    }

                    txt_page.Text = currentpage.ToString() + "/" +
                     zongpage.ToString();
                    // The same last-page row count as in img_down_MouseDown; it is only used when
                    // the page reached is the last one, which happens here when there is a single
                    // page.
                    int count = lists.Count % 5 == 0 ? 5 : lists.Count % 5;
                    if (currentpage == zongpage)
                    {

                        for (int i = 0; i < count; i++)
                        {
                            Border border = this.g_shiftList.FindName("b_shiftList" + (i + 1).ToString()) as Border;
                            shifList = new ShiftList(lists[(currentpage - 1) * 5 + i]);
                            shifList.budan_mousedown += new ShiftList.buttonMouseDown(budan_MouseDown);
                            shifList.guanban_mousedown += new ShiftList.buttonMouseDown(guanban_MouseDown);
                            shifList.xiangqing_mousedown += new ShiftList.buttonMouseDown(xiangqing_MouseDown);
                            border.Child = shifList;
                            border.Visibility = Visibility.Visible;
                        }
                    }
                    else
                    {
                        // Pages before the last are full, so page 1 takes indexes 0 to 4.
                        for (int i = 0; i < 5; i++)
                        {
                            Border border = this.g_shiftList.FindName("b_shiftList" + (i + 1).ToString()) as Border;
                            shifList = new ShiftList(lists[(currentpage - 1) * 5 + i]);
                            shifList.budan_mousedown += new ShiftList.buttonMouseDown(budan_MouseDown);
                            shifList.guanban_mousedown += new ShiftList.buttonMouseDown(guanban_MouseDown);
                            shifList.xiangqing_mousedown += new ShiftList.buttonMouseDown(xiangqing_MouseDown);
                            border.Child = shifList;
                            border.Visibility = Visibility.Visible;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 向上鼠标
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void img_detail_up_MouseUp(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            // Releasing the button restores its normal image; img_detail_up_MouseDown sets the
            // pressed "-on" image, and the two handlers work as a pair.
            Uri uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/ManagerCheck/xiangqing-up.png");
            this.img_detail_up.Source = new BitmapImage(uri);
        }
        private void img_detail_down_MouseUp(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            // Restores the normal image of the down button after release, paired with
            // img_detail_down_MouseDown.
            Uri uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/ManagerCheck/xiangqing-down.png");
            this.img_detail_down.Source = new BitmapImage(uri);
        }

        private void img_detail_up_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            // Shows the pressed image while the button is held, then scrolls the payment list.
            Uri uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/ManagerCheck/xiangqing-up-on.png");
            this.img_detail_up.Source = new BitmapImage(uri);
            this.UpdateLayout();
            // Scrolls the payment-method list sc_pmname up by 200 units, a larger step than the
            // 100 used for the shift detail.
            this.sc_pmname.ScrollToVerticalOffset(sc_pmname.VerticalOffset - 200);
        }

        private void img_detail_down_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            // Shows the pressed image of the down button; its MouseUp handler restores the normal
            // one.
            Uri uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/ManagerCheck/xiangqing-down-on.png");
            this.img_detail_down.Source = new BitmapImage(uri);
            this.UpdateLayout();
            // Scrolls the payment-method list down by 200 units from the offset computed after the
            // layout refresh.
            this.sc_pmname.ScrollToVerticalOffset(sc_pmname.VerticalOffset + 200);
        }

        /// <summary>
        /// 班次汇总打印
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txt_print_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            // The summary print is for the logged-in employee, Public.LoginNo, and this machine's
            // IPv4 address, not for a selected shift.
            printerShiftSummaryRequest request = new printerShiftSummaryRequest();
            request.epno = Public.LoginNo;
            request.computerip = Public.LocalIpV4HostIP;
            ApiModel res = new ShiftService().PrinterShiftSummary(request, true);
            // Taken with a null-conditional because res may be null; in that case the code check
            // below fails and the toast shows no text.
            string msg = res?.msg;

            // The service message is shown in the toast on both outcomes; a failure is also logged
            // with the localized failure text in front of it.
            if (res?.code == "0")
            {
                Toast.makeText(gdTodayBusiness, msg).show();
            }
            else
            {
                WriteLog(Application.Current.TryFindResource("str_Printfailed").ToString() + msg);
                Toast.makeText(gdTodayBusiness, msg).show();
            }
        }
    }
}
