/*
 * Handles part of a report window: three dish pickers, each a text box and a pop-up list, filter
 * dishes as the user types and fill the box from a clicked row. Window startup shows or hides
 * panels by Public.yzorwsh and a privilege check, Escape and F1 get command bindings, and clicks
 * outside the pop-ups close the lists and calendars. Header clicks on the list_cpxs grid are
 * sorted by hand. The member recharge report flows from two radio handlers that set queryScope and
 * the date labels, through GetMemberCityPament, which fetches rows on a background task behind a
 * wait window, into LoadHyczReport, which totals, flags and pages the rows. list_hycz and the hycz
 * paging fields are shared with the reprint handler.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Printing;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using PelvaVia.Catering.Commons;
using static PelvaVia.Catering.Models.Dishes;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Pelvavia.Catering.Infrastructure.PromptForms.PageWait;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

using PelvaVia.Catering.WpfControls;
namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
    /// <summary>
    /// ReportMain.xaml 的交互逻辑
    /// </summary>
    public partial class ReportMain : Window
    {
        #region 菜品起售明细
       
        /// <summary>
        /// Copies the picked row's dishesname into the box and keeps the whole DishesForReport in
        /// Tag. Setting Text raises Txt_tcmxDishes_TextChanged, which can show the list again, so
        /// the hide has to come after the assignment. The list hides only when the box ends up
        /// non-empty. e may be null when the handler is called directly.
        /// </summary>
        private void Lst_tcmxDishes_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            if (lst_tcmxDishes.SelectedItem != null)
            {
                // The selected item must be a DishesForReport; any other type makes item null and
                // the next line throws.
                DishesForReport item = lst_tcmxDishes.SelectedItem as DishesForReport;
                txt_tcmxDishes.Text = item.dishesname;
                txt_tcmxDishes.Tag = item;
            }
            if (txt_tcmxDishes.Text.ToString() != "")
                lst_tcmxDishes.Visibility = Visibility.Hidden;
        }
      
       
        #endregion
        #region 菜品下市明细

        /// <summary>
        /// Same pick-and-hide steps as the first picker, for txt_cpxsDishes and lst_cpxsDishes.
        /// </summary>
        private void Lst_cpxsDishes_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            if (lst_cpxsDishes.SelectedItem != null)
            {
                DishesForReport item = lst_cpxsDishes.SelectedItem as DishesForReport;
                txt_cpxsDishes.Text = item.dishesname;
                txt_cpxsDishes.Tag = item;
            }
            if (txt_cpxsDishes.Text.ToString() != "")
                lst_cpxsDishes.Visibility = Visibility.Hidden;
        }
       
        #endregion
        #region 菜品赠出明细
        /// <summary>
        /// Same pick-and-hide steps, for txt_zcmxDishes and lst_zcmxDishes; the assignment to Text
        /// raises Txt_zcmxDishes_TextChanged before the list is hidden.
        /// </summary>
        private void Lst_zcmxDishes_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            if (lst_zcmxDishes.SelectedItem != null)
            {
                DishesForReport item = lst_zcmxDishes.SelectedItem as DishesForReport;
                txt_zcmxDishes.Text = item.dishesname;
                txt_zcmxDishes.Tag = item;
            }
            if (txt_zcmxDishes.Text.ToString() != "")
                lst_zcmxDishes.Visibility = Visibility.Hidden;
        }
       
        /// <summary>
        /// Typed text goes to SearchDishes together with this picker's list, and the list is shown
        /// only when that result has at least one item; otherwise it keeps its current visibility.
        /// An empty or whitespace box resets the picker to the full listDishes, showing dishesname
        /// and using dishesno as the selected value. Exceptions are logged with their stack trace
        /// and are not rethrown.
        /// </summary>
        private void Txt_zcmxDishes_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Upper-casing means SearchDishes always receives the key in capitals, whatever
                // case the user typed.
                string key = txt_zcmxDishes.Text.ToString().ToUpper();
                if (!string.IsNullOrWhiteSpace(key))
                {
                    int count = SearchDishes(key, lst_zcmxDishes).Count();
                    if (count > 0)
                        lst_zcmxDishes.Visibility = Visibility.Visible;
                }
                else
                {
                    // dishesno is one field used by all three pickers, so clearing any one box
                    // resets it for the others too.
                    dishesno = null;
                    this.txt_zcmxDishes.Focus();
                    lst_zcmxDishes.Visibility = Visibility.Visible;
                    lst_zcmxDishes.ItemsSource = listDishes;
                    lst_zcmxDishes.DisplayMemberPath = "dishesname";
                    lst_zcmxDishes.SelectedValuePath = "dishesno";
                }
            }
            catch (Exception ey)
            {
                this.WriteLog("txt_zcmxDishes_TextChanged方法：" + ey.Message + ey.StackTrace);
            }
        }
        /// <summary>
        /// Same filtering steps as the picker above, applied to txt_tcmxDishes and lst_tcmxDishes.
        /// </summary>
        private void Txt_tcmxDishes_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                string key = txt_tcmxDishes.Text.ToString().ToUpper();
                if (!string.IsNullOrWhiteSpace(key))
                {
                    int count = SearchDishes(key, lst_tcmxDishes).Count();
                    if (count > 0)
                        lst_tcmxDishes.Visibility = Visibility.Visible;
                }
                else
                {
                    dishesno = null;
                    this.txt_tcmxDishes.Focus();
                    lst_tcmxDishes.Visibility = Visibility.Visible;
                    lst_tcmxDishes.ItemsSource = listDishes;
                    lst_tcmxDishes.DisplayMemberPath = "dishesname";
                    lst_tcmxDishes.SelectedValuePath = "dishesno";

                }
            }
            catch (Exception ey)
            {
                this.WriteLog("txt_tcmxDishes_TextChanged方法：" + ey.Message + ey.StackTrace);
            }

        }
        /// <summary>
        /// Same filtering steps again, for txt_cpxsDishes and lst_cpxsDishes; an empty box likewise
        /// clears the shared dishesno.
        /// </summary>
        private void Txt_cpxsDishes_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                string key = txt_cpxsDishes.Text.ToString().ToUpper();
                if (!string.IsNullOrWhiteSpace(key))
                {
                    int count = SearchDishes(key, lst_cpxsDishes).Count();
                    if (count > 0)
                        lst_cpxsDishes.Visibility = Visibility.Visible;
                }
                else
                {
                    dishesno = null;
                    this.txt_cpxsDishes.Focus();
                    lst_cpxsDishes.Visibility = Visibility.Visible;
                    lst_cpxsDishes.ItemsSource = listDishes;
                    lst_cpxsDishes.DisplayMemberPath = "dishesname";
                    lst_cpxsDishes.SelectedValuePath = "dishesno";
                }
            }
            catch (Exception ey)
            {
                this.WriteLog("txt_cpxsDishes_TextChanged方法：" + ey.Message + ey.StackTrace);
            }
        }
        #endregion
        /// <summary>
        /// When Public.yzorwsh is 2 or 7, the bd_djbgjl and bd_hyczjl panels are collapsed; any
        /// other value shows them.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if ((Public.yzorwsh == 2 ) || (Public.yzorwsh == 7))
            {
                this.bd_djbgjl.Visibility = Visibility.Collapsed;
                this.bd_hyczjl.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.bd_djbgjl.Visibility = Visibility.Visible;
                this.bd_hyczjl.Visibility = Visibility.Visible;
            }
            LoadBusinessloc(BasicsStaticInformationClass.businesslocListAll);
            LoadBillsourse();
            // Holding the BlindAccountability privilege collapses sp_payment and skips
            // LoadPayMent. The two later payment loads run in either case.
            if (APICommons.ValidatePrivilege("BlindAccountability"))
            {
                this.sp_payment.Visibility = Visibility.Collapsed;
            }
            else
            {
                sp_payment.Visibility = Visibility.Visible;
                LoadPayMent();
            }

            LoadPayMentForDjbg();
            LoadPayMentForHycz();
            // When is_sq is 0, gd_MouseDown runs on gd_zdcx with a null event, as if that grid had
            // been clicked.
            if (is_sq == 0) { gd_MouseDown(gd_zdcx, null); }
        }

        /// <summary>
        /// Binds Escape to a Return command that closes the window through QuickBack, and F1 to a
        /// help command that calls PublicTool.OpenDirection. Header texts come from application
        /// resources. Any exception is swallowed, including the NullReferenceException from
        /// ToString when TryFindResource finds no resource, so a binding added before the failure
        /// stays in place.
        /// </summary>
        private void InitQuickBack()
        {

            try
            {
                // Clearing first keeps repeated calls from stacking duplicate bindings, but it
                // also removes any binding the window had before.
                this.CommandBindings.Clear();
                menuItemBack = new MenuItem();
                menuItemBack.Header = Application.Current.TryFindResource("str_Return").ToString();
                menuItemBack.Name = "Return";
                // The same MyCommand instance is set on the menu item and on the CommandBinding,
                // and that shared instance is what routes the key to cbBack_Executed.
                var key0 = new PelvaViaAppCommands(Key.Escape,ModifierKeys.None, menuItemBack.Header.ToString());
                menuItemBack.Command = key0.MyCommand;
                var cb = new CommandBinding();
                cb.Command = key0.MyCommand;
                cb.Executed += cbBack_Executed;
                this.CommandBindings.Add(cb);         
                menuItemHelp = new MenuItem();
                menuItemHelp.Header = Application.Current.TryFindResource("str_Checktheinstructions").ToString();
                menuItemHelp.Name = "Checktheinstructions";
                var key1 = new PelvaViaAppCommands(Key.F1, ModifierKeys.None, menuItemHelp.Header.ToString());
                menuItemHelp.Command = key1.MyCommand;
                var c1 = new CommandBinding();
                c1.Command = key1.MyCommand;
                c1.Executed += CbHelp_Executed;
                this.CommandBindings.Add(c1);
            }
            catch (Exception) { }
        }
        private void CbHelp_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            QuickOpenHelp();
        }
        private void QuickOpenHelp()
        {
            Catering.Commons.PublicTool.OpenDirection();
        }
        private void cbBack_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            QuickBack();
        }
        private void QuickBack()
        {
            // Escape therefore closes the report through CloseReportMain.
            CloseReportMain();
        }
        #region mouse down显示
        /// <summary>
        /// Focusing an input hides cld_timeStart and all three dish lists; cld_timeEnd is not
        /// touched here.
        /// </summary>
        private void Txt_Focus_GotFocus(object sender, RoutedEventArgs e)
        {
            cld_timeStart.Visibility = Visibility.Hidden;
            lst_cpxsDishes.Visibility = Visibility.Hidden;
            lst_tcmxDishes.Visibility = Visibility.Hidden;
            lst_zcmxDishes.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// Decides by the full type name of the clicked element. Any type name without ListBox and
        /// TextBox closes the three dish lists. Any type name without Calendar closes both
        /// calendars. Matching is by substring, so clicking a ListBoxItem row keeps the lists open,
        /// because its name contains ListBox.
        /// </summary>
        private void Gd_Right_PreviewMouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            string vv = e.Source.GetType().FullName;
            if (!vv.Contains("ListBox") && !vv.Contains("TextBox"))
            {
                lst_cpxsDishes.Visibility = Visibility.Hidden;
                lst_tcmxDishes.Visibility = Visibility.Hidden;
                lst_zcmxDishes.Visibility = Visibility.Hidden;
            }
            if (!vv.Contains("Calendar"))
            {
                if (cld_timeStart != null) cld_timeStart.Visibility = Visibility.Hidden;
                if (cld_timeEnd != null) cld_timeEnd.Visibility = Visibility.Hidden;
            }
        }
        #endregion
        #region 菜品下市明细排序
        /// <summary>
        /// Replaces the grid's built-in sort. The grid's Tag holds "asc" or "desc" and flips on
        /// each click of the Quantity or Amount column. Rows always stay grouped by fatherrcno and
        /// then fatherrcname, and count or price is ordered only within each group. A click on any
        /// other column leaves the list and Tag unchanged but still re-pages.
        /// </summary>
        private void dg_cpxs_Sorting(object sender, DataGridSortingEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;
            // The Tag must be set before the first click; a null Tag throws here.
            if (dataGrid.Tag.ToString().Equals("asc"))
            {
                // Columns are matched by their localized header text, so the header and the
                // resource must resolve to the same string.
                if (e.Column.Header.ToString().Equals(Application.Current.TryFindResource("str_Quantity").ToString()))
                {
                    // With Tag "asc", this click sorts descending and stores "desc" for the next
                    // click.
                    list_cpxs = list_cpxs
                  .OrderBy(l => l.fatherrcno)
                  .ThenBy(l => l.fatherrcname)
                  .ThenByDescending(l => l.count)
                  .ToList();
                    dataGrid.Tag = "desc";
                }
                else if (e.Column.Header.ToString().Equals(Application.Current.TryFindResource("str_Amount").ToString()))
                {
                    list_cpxs = list_cpxs
                .OrderBy(l => l.fatherrcno)
                .ThenBy(l => l.fatherrcname)
                .ThenByDescending(l => l.price)
                .ToList();
                    dataGrid.Tag = "desc";
                }

            }
            else
            {
                if (e.Column.Header.ToString().Equals(Application.Current.TryFindResource("str_Quantity").ToString()))
                {
                    // With Tag "desc", or any value other than "asc", this click sorts ascending
                    // and stores "asc".
                    list_cpxs = list_cpxs
                    .OrderBy(l => l.fatherrcno)
                    .ThenBy(l => l.fatherrcname)
                    .ThenBy(l => l.count)
                    .ToList();
                    dataGrid.Tag = "asc";
                }
                else if (e.Column.Header.ToString().Equals(Application.Current.TryFindResource("str_Amount").ToString()))
                {
                    list_cpxs = list_cpxs
                .OrderBy(l => l.fatherrcno)
                .ThenBy(l => l.fatherrcname)
                .ThenBy(l => l.price)
                .ToList();
                    dataGrid.Tag = "asc";
                }
            }
            
            // Keeps the current page index. On page index 2 with page size 10, items 20 to 29 of
            // the re-sorted list are shown.
            dg_cpxs.DataContext = list_cpxs.Skip(pageindex_cpxs * pagesize_cpxs).Take(pagesize_cpxs);

            // Handling the event stops the grid from applying its own sort over the page that was
            // just set.
            e.Handled = true;
        }
        #endregion

        #region 会员充值报表
        /// <summary>
        /// Sets the current-duty scope: both labels show today as yyyy-MM-dd, and the date row is
        /// hidden and given height 0 so it takes no space. The operator row collapses, filters are
        /// cleared by calling lbl_clear_MouseDown with null arguments, queryScope becomes 1 and the
        /// card number box is emptied.
        /// </summary>
        private void rb_todayRecord_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            lbl_hyczTimeStart.Content = DateTime.Today.ToString("yyyy-MM-dd");
            lbl_hyczTimeEnd.Content = DateTime.Today.ToString("yyyy-MM-dd");
            this.sp_hycztime.Visibility = Visibility.Hidden;
            this.sp_hycztime.Height = 0;
            this.sp_hyczczy.Visibility = Visibility.Collapsed;
            lbl_clear_MouseDown(null, null);
            queryScope = 1;
            txthycz_cardno.Text = "";
            if (cld_timeStart != null) cld_timeStart.Visibility = Visibility.Hidden;
            if (cld_timeEnd != null) cld_timeEnd.Visibility = Visibility.Hidden;
            // Setting IsChecked here means a direct call with null arguments also checks the
            // button.
            this.rb_todayRecord.IsChecked = true;
        }
        /// <summary>
        /// Sets the date-range scope: both labels are reset to today, the 40-high date row and the
        /// operator row are shown, and queryScope becomes 2.
        /// </summary>
        private void rb_AllRecord_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            lbl_hyczTimeStart.Content = DateTime.Today.ToString("yyyy-MM-dd");
            lbl_hyczTimeEnd.Content = DateTime.Today.ToString("yyyy-MM-dd");
            if (cld_timeStart != null) cld_timeStart.Visibility = Visibility.Hidden;
            if (cld_timeEnd != null) cld_timeEnd.Visibility = Visibility.Hidden;
            txthycz_cardno.Text = "";
            this.rb_AllRecord.IsChecked = true;
            this.sp_hycztime.Visibility = Visibility.Visible;
            this.sp_hycztime.Height = 40;
            this.sp_hyczczy.Visibility = Visibility.Visible;
            queryScope = 2;
            // dt_start and dt_end are parsed back from the yyyy-MM-dd label text, so both start at
            // midnight today.
            dt_start = Convert.ToDateTime(lbl_hyczTimeStart.Content.ToString());
            dt_end = Convert.ToDateTime(lbl_hyczTimeEnd.Content.ToString());
        }
        #region 会员充值报表--页面数据
        /// <summary>
        /// Runs memberService.GetReportMemberCityPayment on a background task while a report wait
        /// window is shown. The result in model is read only after _Show returns. Code "0" with
        /// rows loads the report, code "0" with no rows shows a toast, and any other code shows msg
        /// in a modal box.
        /// </summary>
        private void GetMemberCityPament(reportMemberCityPaymentRequest hyczReq)
        {
            string msg = "";
            string code = "";
            ReportMemberCityPaymentReturnsModel model = null;
            IPageWaiting pageWait = new PageWaitingService(PageWaitingType.Type_Report).CreateReportPageWaiting();
            bool isContinue = true;
            // If the user closes the wait window, isContinue goes false and model becomes a code
            // -1 result carrying the empty-result text, which then appears in the message box.
            pageWait.CloseEvent += (s, e) =>
            {
                isContinue = false;
                model = new ReportMemberCityPaymentReturnsModel
                {
                    code = "-1",
                    msg = Application.Current.FindResource("str_Thequeryresultisempty").ToString(),
                };
            };
            // Closing the wait window is marshalled to the UI thread, and is skipped when the user
            // has already closed it.
            Task.Factory.StartNew(() =>
            {
                model = memberService.GetReportMemberCityPayment(hyczReq, false);
                Dispatcher.Invoke(new Action(() =>
                {
                    if (isContinue)
                        if (pageWait != null) pageWait._Close();
                }));
            });
            pageWait._Show();
            // This is called on the UI thread, so Dispatcher.Invoke runs the action inline.
            Dispatcher.Invoke(new Action(() =>
            {
                if (model != null)
                {
                    msg = model.msg;
                    code = model.code;
                }
                // A null model leaves code as "", which falls through to the message box with an
                // empty msg.
                if (code == "0")
                {                   
                    string startDate = model.startdate;
                    string endDate = model.enddate;
                    List<ReportMemberCityPaymentReturns> reportRows = model.list;
                    // When code is "0", model.list must be non-null, because Count is read without
                    // a check.
                    if (reportRows.Count > 0)
                    { 
                        LoadHyczReport(reportRows, startDate, endDate); 
                    }
                    else
                    {
                        Toast.makeText(gd_desc, Application.Current.TryFindResource("str_Thequeryresultisempty").ToString()).show();
                    }
                }
                else { MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK) { Owner = this }; msgBox.ShowDialog(); msgBox.ShowInTaskbar = false;}
            }));
        }
        /// <summary>
        /// 加载会员充值报表
        /// </summary>
        public void LoadHyczReport(List<ReportMemberCityPaymentReturns> lists,string startdate ,string enddate)
        {
            // Shows the report area and sizes bd_hycz to ScreenH minus 150; that height later sets
            // the page size. A queryScope of 1 takes the caption dates from the server; any other
            // value takes them from the two labels.
            img_print.Visibility = Visibility.Visible;
            lbl_tjmx.Visibility = Visibility.Hidden;
            gd_desc.Visibility = Visibility.Hidden;
            gd_reportData.Visibility = Visibility.Visible;
            bd_hycz.Height = (ScreenH - 150);
            bd_hycz.Visibility = Visibility.Visible;
                     
            if (queryScope == 1)
            {
                lbl_desc.Text = string.Format(Application.Current.TryFindResource("str_0to1ondutyrechargerecord").ToString(), startdate, enddate);
            }
            else
            {
                lbl_desc.Text = string.Format(Application.Current.TryFindResource("str_0to1allrechargerecords").ToString(), this.lbl_hyczTimeStart.Content.ToString(), this.lbl_hyczTimeEnd.Content.ToString());
            }

            // Every row counts toward the three totals, whatever its rechargetype or iscancle
            // value.
            double amount = 0;
            double freemoney = 0;
            double totalamount = 0;
            foreach (var item in lists)
            {
                amount += item.amount;
                freemoney += item.freemoney;
                totalamount += item.totalamount;
                // Rows are classed by comparing rechargetype with the localized member-recharge
                // text. A matching row reads Yes when invoiceflag is 1 and No otherwise. Only a
                // matching row with iscancle 0 gets show Visible, and its invoiceshow is left as
                // it was. Cancelled and other-type rows hide both flags, and other types always
                // read No.
                if (item.rechargetype == Application.Current.TryFindResource("str_Memberrecharge").ToString())
                {
                    if (item.iscancle == 0)
                    {
                        item.show = Visibility.Visible;
                        if (item.invoiceflag == 1) { item.invoiceValue = Application.Current.TryFindResource("str_Yes").ToString(); }
                        else { item.invoiceValue = Application.Current.TryFindResource("str_No").ToString(); }
                    }
                    else
                    {
                        if (item.invoiceflag == 1) { item.invoiceValue = Application.Current.TryFindResource("str_Yes").ToString(); }
                        else { item.invoiceValue = Application.Current.TryFindResource("str_No").ToString(); }
                        item.invoiceshow = Visibility.Hidden;
                        item.show = Visibility.Hidden;
                    }
                  
                }
                else
                {
                    item.invoiceValue = Application.Current.TryFindResource("str_No").ToString();
                    item.invoiceshow = Visibility.Hidden;
                    item.show = Visibility.Hidden;
                }
                // Packs businessno and invoiceflag into one string; for example, B01 with flag 1
                // gives "B01,1".
                item.CustomData = item.businessno + "," + item.invoiceflag;
            }
            // Rebuilds the totals strip on each load as three caption and value label pairs, held
            // in l1 to l6. Values use F2, so they always show two decimals.
            sp_hj.Children.Clear();
            this.l1 = new Label();
            l1.Content = Application.Current.TryFindResource("str_Totalreceived").ToString();
            l1.FontSize = 18;
            l1.Margin = new Thickness(30, 0, 0, 0);
            l1.Foreground = brush333333;
            this.l2 = new Label();
            l2.Content = amount.ToString("F2");
            l2.FontSize = 22;
            l2.Margin = new Thickness(30, 0, 0, 0);
            l2.Foreground = brush333333;
            this.l3 = new Label();
            l3.Content = Application.Current.TryFindResource("str_Totalrewards").ToString();
            l3.FontSize = 18;
            l3.Margin = new Thickness(30, 0, 0, 0);
            l3.Foreground = brush333333;
            this.l4 = new Label();
            l4.Content = freemoney.ToString("F2");
            l4.FontSize = 22;
            l4.Margin = new Thickness(30, 0, 0, 0);
            l4.Foreground = brush333333;
            this.l5 = new Label();
            l5.Content = Application.Current.TryFindResource("str_Totalrecharge").ToString();
            l5.FontSize = 18;
            l5.Margin = new Thickness(30, 0, 0, 0);
            l5.Foreground = brush333333;
            this.l6 = new Label();
            l6.Content = totalamount.ToString("F2");
            l6.FontSize = 22;
            l6.Margin = new Thickness(30, 0, 0, 0);
            l6.Foreground = brush333333;
            sp_hj.Children.Add(l1);
            sp_hj.Children.Add(l2);
            sp_hj.Children.Add(l3);
            sp_hj.Children.Add(l4);
            sp_hj.Children.Add(l5);
            sp_hj.Children.Add(l6);
            // list_hycz holds the full row set for paging and for the reprint lookup.
            list_hycz = lists;
            count_hycz = list_hycz.Count;
            // Page size is the number of 60-high rows that fit. With ScreenH 960, bd_hycz is 810,
            // and 810/60 = 13.5 floors to 13. With 27 rows, 27 % 13 = 1, so pagecount is 27/13 + 1
            // = 3. bd_hycz must be at least 60 high so that pagesize is at least 1 for the modulo.
            var height = bd_hycz.Height / 60;
            pagesize_hycz = Convert.ToInt32(Math.Floor(height));
            // hh is the 1-based page shown, or 0 when there are no rows. pageindex_hycz is not
            // reset here, so a new query keeps the previous page index.
            int hh = count_hycz == 0 ? 0 : pageindex_hycz + 1;
            pagecount_hycz = count_hycz % pagesize_hycz == 0 ? count_hycz / pagesize_hycz : count_hycz / pagesize_hycz + 1;
            lbl_pageShow.Content = string.Format("{0}/{1}", hh, pagecount_hycz);
            dg_hycz.DataContext = list_hycz.Skip(pageindex_hycz * pagesize_hycz).Take(pagesize_hycz);

        }
        #endregion
        #region 会员充值报表--报表打印
        /// <summary>
        /// Stamps the local IPv4 address on the request and asks reportService to print. Code "0"
        /// toasts success. Any other code, or a null model, shows msg in a modal box. An exception
        /// is logged with the localized failure text, and a retry toast is shown.
        /// </summary>
        private void PrintReportMemberCityPayment(reportMemberCityPaymentRequest hyczReq)
        {
            try
            {
                hyczReq.computerip = Public.LocalIpV4HostIP;
                string msg = "";
                string code = "";
                var model = reportService.GetPrintReportMemberCityPayment(hyczReq, true);
                if (model != null)
                {
                    msg = model.msg;
                    code = model.code;
                }
                if (code == "0")
                {
                   ToastOpenMsg(Application.Current.TryFindResource("str_Printsuccessfully").ToString());
                }
                else
                {
                    MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK) { Owner = this }; msgBox.ShowDialog(); msgBox.ShowInTaskbar = false;
                }
            }
            catch (Exception ex)
            {
                WriteLog(Application.Current.TryFindResource("str_Memberrechargerecordprintfailed").ToString() + ex.Message + ex.StackTrace); Toast.makeText(gd_desc, Application.Current.TryFindResource("str_Printfailedpleasetryagain").ToString()).show();
            }
        }
        #endregion
        #region 会员充值报表--凭证重印
        /// <summary>
        /// The clicked element must be a Label whose Tag holds the row's business number. The Tag
        /// is sent untrimmed with reprint 1, the login number and the local IP. Code "0" toasts
        /// success; anything else shows msg in a modal box.
        /// </summary>
        private void LblRePrint_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            PrintCityPaymentRequest pcpr = new PrintCityPaymentRequest();
            pcpr.computerip = Public.LocalIpV4HostIP;
            pcpr.epno = Public.LoginNo;
            pcpr.reprint = 1;
            pcpr.businessno = (sender as Label).Tag.ToString();
            string businessno = (sender as Label).Tag.ToString().Trim();
            var lr = list_hycz.Where(s => s.businessno.Trim() == businessno).FirstOrDefault();
            string msg = "";
            string code = "";
            var model = printService.GetPrintCityPayment(pcpr, true);
            if (model != null)
            {
                msg = model.msg;
                code = model.code;
            }
            if (code == "0")
            {
                Toast.makeText(gd_desc, Application.Current.TryFindResource("str_Reprintsuccessfully").ToString()).show();
            }
            else { MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK) { Owner = this }; msgBox.ShowDialog(); msgBox.ShowInTaskbar = false;}
        }
        #endregion
        #endregion
    }
}
