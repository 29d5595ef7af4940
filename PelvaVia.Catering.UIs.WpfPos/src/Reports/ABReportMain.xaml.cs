/*
 * Shows two catering reports in one window: a one-day bill query (the zdcx side) and a business
 * daily report over a date range (the yyrb side), both fetched through ABAccountService. On load
 * it sets every date label to today, reads the earliest selectable bill date, sets the bill-query
 * buttons through isupload, and then fetches both reports. Each report is kept in full in a list
 * and paged on the client into its DataGrid, with the page size taken from the height of the
 * grid's border. One pair of arrow images and one page label serve whichever tab dailyTabShown
 * selects. Calendar popups are built on demand and placed in gMain under the label that was
 * clicked.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Service.ABAccount;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using PelvaVia.Catering.WpfControls;
namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
    /// <summary>
    /// ABReportMain.xaml 的交互逻辑
    /// </summary>
    public partial class ABReportMain : Window
    {
        /// <summary>
        /// All bill rows for the selected bill-query date; the grid only ever gets a Skip/Take
        /// slice of it. LoadBillReport rebuilds it, and it is cleared when a query or build returns
        /// nothing. Its count drives the TxtdcForYYRB background on the bill-query tab.
        /// </summary>
        private List<billReportBindB> list_zdcx = new List<billReportBindB>();
        /// <summary>
        /// Daily report rows after getBusinessDaily has replaced the type "4" item with two summary
        /// rows. The export and print handlers do nothing while it is empty.
        /// </summary>
        private List<ABBusinessDailyReturns> list_yyrb = new List<ABBusinessDailyReturns>();
        /// <summary>
        /// Last "page/total" text of each tab, kept so the tab handlers can restore the shared
        /// lbl_pageShow label when the user switches tabs.
        /// </summary>
        string lbl_pageShow_zdcx = "";
        string lbl_pageShow_yyrb = "";
        /// <summary>
        /// Selects the tab the shared paging arrows act on: false for the bill query, true for the
        /// daily report. Only the two tab handlers change it, so the arrows start on the bill-query
        /// lists.
        /// </summary>
        bool dailyTabShown = false;
        /// <summary>
        /// While true, an empty result does not raise the "query result is empty" toast.
        /// GetTodayData clears both flags after the first fetch, so every later empty query shows
        /// the toast.
        /// </summary>
        bool firstzdcx = true;
        bool firstyyrb = true;
        /// <summary>
        /// Shared brushes, named by their hex codes. brush999999 marks buttons when there is no
        /// data and brush1FAE92 when there is. brush377790 marks the active tab and brushDF5143 the
        /// enabled upload button.
        /// </summary>
        private Brush brush333333 = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#333333"));
        private Brush brush999999 = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#999999"));
        private Brush brush1FAE92 = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1FAE92"));
        private Brush brush377790 = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#377790"));
        private Brush brushDF5143 = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#DF5143"));

        ABAccountService aBAccountService = new ABAccountService();

        /// <summary>
        /// Paging state for each tab: a zero-based page index, the row count, the rows per page and
        /// the page count. LoadBillReport and LoadBusinessIncome reset it; the arrow handlers move
        /// the index inside [0, pagecount-1].
        /// </summary>
        int pageindex_zdcx;
        int count_zdcx;
        int pagesize_zdcx;
        int pagecount_zdcx;
        int pageindex_yyrb;
        int count_yyrb;
        int pagesize_yyrb;
        int pagecount_yyrb;
        /// <summary>
        /// Totals over the loaded bills. LoadBillReport resets and sums them, then shows them in
        /// the sp_hj strip.
        /// </summary>
        double zj_price;
        double zj_noconsume;
        double zj_consume;
        double zj_excellent;
        /// <summary>
        /// The label that opened the start or end calendar. It is taken from the sender, so the
        /// same handlers can serve any label wired to them, and the chosen date is written back
        /// into that label.
        /// </summary>
        Label lbl_timeStart;
        Label lbl_timeEnd;
        /// <summary>
        /// These start as calendars that are never attached, so the Visibility checks in the
        /// handlers work before any popup has been opened. Each open replaces the field with a new
        /// instance.
        /// </summary>
        Calendar cld_timeStart = new Calendar();
        Calendar cld_timeEnd = new Calendar();
        Calendar cld_tiemZdcx = new Calendar();

        public ABReportMain()
        {
            // Registers this window as number 11 with the shortcut menu before the XAML is loaded.
            UIs.WpfPos._AppCode.ShortcutMenu.CurrentShortcutMenuWindow = 11;
            InitializeComponent();
            ResizeMode = ResizeMode.NoResize;
            // Fixes the width to the primary screen and blocks resizing; Window_SizeChanged also
            // pushes any normal state back to maximized.
            this.Width = SystemParameters.PrimaryScreenWidth;
            // Once the window has first rendered, the exceptional-printer handler runs on a
            // background task, so showing the window does not wait for it.
            this.ContentRendered += delegate
            {
                System.Threading.Tasks.Task.Factory.StartNew(
                    new Action(
                        () =>
                        {
                            Global.ServiceWindow.ExceptionalPrinterHandle(null, null);
                        }
                        )
                    );
            };
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            // Button status for today is read first, using the same yyyy-MM-dd text that the
            // labels get below.
            isupload(DateTime.Today.ToString("yyyy-MM-dd"));
            lbl_zdcxTimeStart.Content = DateTime.Today.ToString("yyyy-MM-dd");
            lbl_yyrbTimeStart.Content = DateTime.Today.ToString("yyyy-MM-dd");
            lbl_yyrbTimeEnd.Content = DateTime.Today.ToString("yyyy-MM-dd");
            // Seeds the range bounds from the labels, so the first start/end check in the calendar
            // handlers compares against today and not against DateTime's default.
            dt_start = Convert.ToDateTime(lbl_yyrbTimeStart.Content.ToString());
            dt_end = Convert.ToDateTime(lbl_yyrbTimeEnd.Content.ToString());
            // The settings entry is shown only to users with the SetABRate privilege; otherwise it
            // keeps its XAML visibility.
            if (APICommons.ValidatePrivilege("SetABRate"))
            {
                setting.Visibility = Visibility.Visible;
            }

            // Must run before the bill-query calendar is opened, because it sets dt_DisplayStart,
            // which bounds that calendar's blackout range.
            GetBillQueryStartdate();
            GetTodayData();
        }

        /// <summary>
        /// Fetches both reports synchronously through the dispatcher, so the grids are filled
        /// before this returns. The flags are cleared only after both fetches, which keeps the
        /// first empty result silent on each tab.
        /// </summary>
        private void GetTodayData()
        {
            this.Dispatcher.Invoke(new Action(
                () =>
                {
                    getBusinessDaily();
                    getBillQuery();
                    // Uses the bill list because the arrows and buttons start on the bill-query
                    // side; bdzdcx_MouseDown applies the same rule.
                    if (list_zdcx.Count == 0)
                    {
                        TxtdcForYYRB.Background = brush999999;
                    }
                    else
                    {
                        TxtdcForYYRB.Background = brush1FAE92;
                    }
                    firstyyrb = false;
                    firstzdcx = false;
                }
                ));
        }

        /// <summary>
        /// Any resize that leaves the window in the normal state snaps it back to maximized.
        /// Minimizing is still allowed.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (this.WindowState != WindowState.Minimized && this.WindowState != WindowState.Maximized)
            {
                this.WindowState = WindowState.Maximized;
            }
        }

        /// <summary>
        /// Shows the pressed image and then moves the active tab back one page. Nothing happens on
        /// the first page. For example, with 8 rows per page, going from index 2 to 1 binds rows
        /// 8–15 and shows "2/N".
        /// </summary>
        private void img_up_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            img_up.Source = new BitmapImage(new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Reports/up-on.png"));
            // Each branch updates both the visible label and that tab's saved text, so a later tab
            // switch restores the right page.
            if (dailyTabShown == false)
            {
                if (pageindex_zdcx == 0)
                {
                    return;
                }
                pageindex_zdcx -= 1;
                lbl_pageShow.Content = string.Format("{0}/{1}", pageindex_zdcx + 1, pagecount_zdcx);
                lbl_pageShow_zdcx = string.Format("{0}/{1}", pageindex_zdcx + 1, pagecount_zdcx);
                dg_zdcx.DataContext = list_zdcx.Skip(pageindex_zdcx * pagesize_zdcx).Take(pagesize_zdcx);
            }
            else
            {
                if (pageindex_yyrb == 0)
                {
                    return;
                }
                pageindex_yyrb -= 1;
                lbl_pageShow.Content = string.Format("{0}/{1}", pageindex_yyrb + 1, pagecount_yyrb);
                lbl_pageShow_yyrb = string.Format("{0}/{1}", pageindex_yyrb + 1, pagecount_yyrb);
                dg_yyrb.DataContext = list_yyrb.Skip(pageindex_yyrb * pagesize_yyrb).Take(pagesize_yyrb);
            }
        }
        /// <summary>
        /// Moves the active tab forward one page. It stops when the next index would reach the page
        /// count. For example, 20 rows at 8 per page give 3 pages, so from index 2 the check 3
        /// &gt;= 3 returns.
        /// </summary>
        private void img_down_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            img_down.Source = new BitmapImage(new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Reports/down.png"));

            if (dailyTabShown == false)
            {
                // Also returns at once when pagecount is 0, because 0 + 1 >= 0.
                if (pageindex_zdcx + 1 >= pagecount_zdcx)
                {
                    return;
                }
                pageindex_zdcx += 1;
                lbl_pageShow.Content = string.Format("{0}/{1}", pageindex_zdcx + 1, pagecount_zdcx);
                lbl_pageShow_zdcx = string.Format("{0}/{1}", pageindex_zdcx + 1, pagecount_zdcx);
                dg_zdcx.DataContext = list_zdcx.Skip(pageindex_zdcx * pagesize_zdcx).Take(pagesize_zdcx);
            }
            else
            {
                if (pageindex_yyrb + 1 >= pagecount_yyrb)
                {
                    return;
                }
                pageindex_yyrb += 1;
                lbl_pageShow.Content = string.Format("{0}/{1}", pageindex_yyrb + 1, pagecount_yyrb);
                lbl_pageShow_yyrb = string.Format("{0}/{1}", pageindex_yyrb + 1, pagecount_yyrb);
                dg_yyrb.DataContext = list_yyrb.Skip(pageindex_yyrb * pagesize_yyrb).Take(pagesize_yyrb);
            }
        }
        /// <summary>
        /// Restores the unpressed arrow image when the mouse is released.
        /// </summary>
        private void img_up_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            img_up.Source = new BitmapImage(new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Reports/up.png"));
        }

        private void img_down_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            img_down.Source = new BitmapImage(new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Reports/down.png"));
        }

        /// <summary>
        /// Hides any open range calendar, then builds a new one set to the label's date, styled
        /// from resources and placed in gMain just under the label. Earlier instances are only
        /// hidden, not removed from gMain. The label text must parse as a date.
        /// </summary>
        private void Lbl_startTime_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            if (cld_timeEnd.Visibility == Visibility.Visible)
            {
                cld_timeEnd.Visibility = Visibility.Hidden;
            }
            if (cld_timeStart.Visibility == Visibility.Visible)
            {
                cld_timeStart.Visibility = Visibility.Hidden;
            }

            lbl_timeStart = sender as Label;
            cld_timeStart = new Calendar();
            cld_timeStart.SelectedDate = Convert.ToDateTime(lbl_timeStart.Content.ToString());
            // Dates after today cannot be shown or picked.
            cld_timeStart.DisplayDateEnd = DateTime.Today;

            cld_timeStart.Style = (Style)FindResource("CalendarStyle1");
            cld_timeStart.CalendarButtonStyle = (Style)FindResource("CalendarButtonStyle1");
            cld_timeStart.CalendarDayButtonStyle = (Style)FindResource("CalendarDayButtonStyle1");
            cld_timeStart.CalendarItemStyle = (Style)FindResource("CalendarItemStyle1");

            cld_timeStart.HorizontalContentAlignment = HorizontalAlignment.Left;
            cld_timeStart.HorizontalAlignment = HorizontalAlignment.Left;
            cld_timeStart.VerticalContentAlignment = VerticalAlignment.Top;

            gMain.Children.Add(cld_timeStart);

            Point p = new Point(0, 0);

            // TranslatePoint maps the label's top-left corner into gMain coordinates. The margin
            // then places the calendar 10 px to the left of the label and directly below it; this
            // depends on the left alignment set above.
            Point p_s = lbl_timeStart.TranslatePoint(p, gMain);

            double pl = p_s.X - 10;
            double pt = p_s.Y + lbl_timeStart.ActualHeight;

            cld_timeStart.Margin = new Thickness(pl, pt, 0, 0);
            // The selection handler is attached to this new instance only, so hidden older
            // calendars do not write to the labels.
            cld_timeStart.SelectedDatesChanged += cld_starTime_SelectedDatesChanged;
        }

        /// <summary>
        /// Same as Lbl_startTime_MouseDown for the end label. Here any exception, such as a date
        /// that cannot be parsed or a missing style, ends the handler quietly without a popup.
        /// </summary>
        private void Lbl_endTime_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            try
            {
                if (cld_timeEnd.Visibility == Visibility.Visible)
                {
                    cld_timeEnd.Visibility = Visibility.Hidden;
                }
                if (cld_timeStart.Visibility == Visibility.Visible)
                {
                    cld_timeStart.Visibility = Visibility.Hidden;
                }

                lbl_timeEnd = sender as Label;
                cld_timeEnd = new Calendar();
                cld_timeEnd.SelectedDate = Convert.ToDateTime(lbl_timeEnd.Content.ToString());
                cld_timeEnd.DisplayDateEnd = DateTime.Today;

                cld_timeEnd.Style = (Style)FindResource("CalendarStyle1");
                cld_timeEnd.CalendarButtonStyle = (Style)FindResource("CalendarButtonStyle1");
                cld_timeEnd.CalendarDayButtonStyle = (Style)FindResource("CalendarDayButtonStyle1");
                cld_timeEnd.CalendarItemStyle = (Style)FindResource("CalendarItemStyle1");

                cld_timeEnd.HorizontalContentAlignment = HorizontalAlignment.Left;
                cld_timeEnd.HorizontalAlignment = HorizontalAlignment.Left;
                cld_timeEnd.VerticalContentAlignment = VerticalAlignment.Top;

                gMain.Children.Add(cld_timeEnd);

                Point p = new Point(0, 0);

                Point p_s = lbl_timeEnd.TranslatePoint(p, gMain);

                double pl = p_s.X - 10;
                double pt = p_s.Y + lbl_timeEnd.ActualHeight;

                cld_timeEnd.Margin = new Thickness(pl, pt, 0, 0);
                cld_timeEnd.SelectedDatesChanged += cld_endTime_SelectedDatesChanged;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Works as a toggle: a click hides the calendar if it is open, and otherwise builds a new
        /// one for the bill-query date.
        /// </summary>
        private void lbl_zdcxTimeStart_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            try
            {
                if (cld_tiemZdcx.Visibility == Visibility.Visible)
                {
                    cld_tiemZdcx.Visibility = Visibility.Hidden;
                }
                else
                {
                    cld_tiemZdcx = new Calendar();
                    cld_tiemZdcx.SelectedDate = Convert.ToDateTime(lbl_zdcxTimeStart.Content.ToString());
                    cld_tiemZdcx.DisplayDateEnd = DateTime.Today;



                    // Blacks out every day from the fixed start date up to the day before
                    // dt_DisplayStart. If dt_DisplayStart is day D, the first pickable day is D;
                    // with the fallback in GetBillQueryStartdate, that is today.
                    CalendarDateRange cr = new CalendarDateRange();
                    cr.Start = new DateTime(2013, 1, 1);
                    cr.End = dt_DisplayStart.AddDays(-1);
                    cld_tiemZdcx.BlackoutDates.Add(cr);

                    cld_tiemZdcx.Style = (Style)FindResource("CalendarStyle1");
                    cld_tiemZdcx.CalendarButtonStyle = (Style)FindResource("CalendarButtonStyle1");
                    cld_tiemZdcx.CalendarDayButtonStyle = (Style)FindResource("CalendarDayButtonStyle1");
                    cld_tiemZdcx.CalendarItemStyle = (Style)FindResource("CalendarItemStyle1");

                    cld_tiemZdcx.HorizontalContentAlignment = HorizontalAlignment.Left;
                    cld_tiemZdcx.HorizontalAlignment = HorizontalAlignment.Left;
                    cld_tiemZdcx.VerticalContentAlignment = VerticalAlignment.Top;

                    gMain.Children.Add(cld_tiemZdcx);

                    Point p = new Point(0, 0);

                    Point p_s = lbl_zdcxTimeStart.TranslatePoint(p, gMain);

                    double pl = p_s.X - 10;
                    double pt = p_s.Y + lbl_zdcxTimeStart.ActualHeight;
                    cld_tiemZdcx.Margin = new Thickness(pl, pt, 0, 0);
                    cld_tiemZdcx.SelectedDatesChanged += Cld_tiemZdcx_SelectedDatesChanged;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Writes the picked day into the bill-query label and refreshes the buttons for it through
        /// isupload. It does not fetch bills; the make/query button does that. SelectedDate must
        /// hold a value here.
        /// </summary>
        private void Cld_tiemZdcx_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            dt_zdcx = new DateTime();
            dt_zdcx = cld_tiemZdcx.SelectedDate.Value;


            lbl_zdcxTimeStart.Content = dt_zdcx.ToString("yyyy-MM-dd");
            isupload(lbl_zdcxTimeStart.Content.ToString());
            cld_tiemZdcx.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// dt_start and dt_end hold the last range bounds used by the calendar checks. dt_zdcx
        /// holds the last picked bill date. dt_DisplayStart holds the earliest bill date that can
        /// be picked.
        /// </summary>
        DateTime dt_start;
        DateTime dt_end;
        DateTime dt_zdcx;
        DateTime dt_DisplayStart;
        /// <summary>
        /// A start later than dt_end shows a toast and puts dt_end into the label. dt_start is
        /// assigned before the check, so it holds the picked date in both branches.
        /// </summary>
        private void cld_starTime_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            dt_start = new DateTime();
            dt_start = cld_timeStart.SelectedDate.Value;

            if (dt_start.CompareTo(dt_end) > 0)
            {
                Toast.makeText(gMain, Application.Current.TryFindResource("str_Starttimecannotbelaterthanendtime").ToString()).show();
                lbl_timeStart.Content = dt_end.ToString("yyyy-MM-dd");
            }
            else
            {
                lbl_timeStart.Content = cld_timeStart.SelectedDate.Value.ToString("yyyy-MM-dd");
            }

            cld_timeStart.Visibility = Visibility.Hidden;
            // Refreshes the bill-query buttons only while the bill-query panel is showing.
            if (SpForZdcx.Visibility == Visibility.Visible)
            {
                isupload(lbl_zdcxTimeStart.Content.ToString());
            }
        }

        /// <summary>
        /// An end earlier than dt_start shows a toast and resets both the end and its label to
        /// today, not to the start. For example, start = today and pick = yesterday gives an end of
        /// today.
        /// </summary>
        private void cld_endTime_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            dt_end = new DateTime();
            dt_end = cld_timeEnd.SelectedDate.Value;

            if (dt_end.CompareTo(dt_start) < 0)
            {
                Toast.makeText(gMain, Application.Current.TryFindResource("str_Endtimecannotbeearlierthanstarttime").ToString()).show();
                dt_end = DateTime.Today;
                lbl_timeEnd.Content = dt_end.ToString("yyyy-MM-dd");
            }
            else
            {
                lbl_timeEnd.Content = cld_timeEnd.SelectedDate.Value.ToString("yyyy-MM-dd");
            }
            cld_timeEnd.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Switches to the bill-query tab: swaps the panels and tab colours, restores that tab's
        /// page text, hides the print button and collapses the range calendars. TxtdcForYYRB is
        /// recoloured from the bill list.
        /// </summary>
        private void bdzdcx_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            SpForZdcx.Visibility = Visibility.Visible;
            SpForYyrb.Visibility = Visibility.Collapsed;

            bdzdcx.Background = brush377790;
            txtzdcx.Foreground = new SolidColorBrush(Colors.White);
            bdyyrb.Background = new SolidColorBrush(Colors.White);
            txtyyrb.Foreground = brush999999;


            dailyTabShown = false;
            bd_zdcx.Visibility = Visibility.Visible;
            bd_yyrb.Visibility = Visibility.Hidden;

            sp_hj.Visibility = Visibility.Visible;
            lbl_pageShow.Content = lbl_pageShow_zdcx;

            TxtprintForYYRB.Visibility = Visibility.Hidden;

            if (cld_timeEnd.Visibility == Visibility.Visible)
            {
                cld_timeEnd.Visibility = Visibility.Collapsed;
            }
            if (cld_timeStart.Visibility == Visibility.Visible)
            {
                cld_timeStart.Visibility = Visibility.Collapsed;
            }

            if (list_zdcx.Count == 0)
            {
                TxtdcForYYRB.Background = brush999999;
            }
            else
            {
                TxtdcForYYRB.Background = brush1FAE92;
            }

        }

        /// <summary>
        /// Switches to the daily report tab. It mirrors bdzdcx_MouseDown, hides the bill total
        /// strip and the bill calendar, and colours both action buttons from the daily list.
        /// </summary>
        private void bdyyrb_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            SpForYyrb.Visibility = Visibility.Visible;
            SpForZdcx.Visibility = Visibility.Collapsed;

            bdzdcx.Background = new SolidColorBrush(Colors.White);
            txtzdcx.Foreground = brush999999;
            bdyyrb.Background = brush377790;
            txtyyrb.Foreground = new SolidColorBrush(Colors.White);

            dailyTabShown = true;
            bd_zdcx.Visibility = Visibility.Hidden;
            bd_yyrb.Visibility = Visibility.Visible;

            sp_hj.Visibility = Visibility.Hidden;
            lbl_pageShow.Content = lbl_pageShow_yyrb;

            TxtprintForYYRB.Visibility = Visibility.Visible;

            cld_tiemZdcx.Visibility = Visibility.Hidden;

            if (list_yyrb.Count == 0)
            {
                TxtdcForYYRB.Background = brush999999;
                TxtprintForYYRB.Background = brush999999;
            }
            else
            {
                TxtdcForYYRB.Background = brush1FAE92;
                TxtprintForYYRB.Background = brush1FAE92;
            }
        }

        /// <summary>
        /// Runs the daily report again for the dates now shown in the two range labels.
        /// </summary>
        private void txtcx_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            getBusinessDaily();
        }

        /// <summary>
        /// The start and end of the request both come from the one bill-query label, so the query
        /// covers a single day. A null response leaves code empty, which falls into the error box
        /// with an empty message.
        /// </summary>
        private void getBillQuery()
        {
            billQueryRequest request = new billQueryRequest();
            request.startdate = lbl_zdcxTimeStart.Content.ToString();
            request.enddate = lbl_zdcxTimeStart.Content.ToString();
            string msg = "";
            string code = "";
            var response = aBAccountService.GetBillQuery(request, true);
            if (response != null)
            {
                msg = response.msg;
                code = response.code;
            }
            if (code == "0")
            {
                // When the code is "0", the list is read without a null check.
                List<getBillReportsB> results = response.list;
                if (results.Count > 0)
                {
                    LoadBillReport(results);
                }
                else
                {
                    // An empty result clears the list, the totals strip, the grid and the page
                    // text, so nothing from the last date stays visible.
                    list_zdcx.Clear();
                    //第一次进入不弹出 "查询结果为空"提示
                    if (firstzdcx == false)
                    {
                        Toast.makeText(gMain, Application.Current.TryFindResource("str_Thequeryresultisempty").ToString()).show();
                    }
                    sp_hj.Children.Clear();
                    dg_zdcx.DataContext = null;
                    lbl_pageShow_zdcx = "";
                    lbl_pageShow.Content = lbl_pageShow_zdcx;

                }
            }
            else
            {
                // Shows the server message in a modal box owned by this window.
                MsgBox msg_box = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK);
                msg_box.Owner = this;
                msg_box.ShowDialog();
                msg_box.ShowInTaskbar = false;
            }
        }

        /// <summary>
        /// 加载营业报表
        /// </summary>
        private void LoadBillReport(List<getBillReportsB> report)
        {
            // A new list is built and the totals are zeroed on each call, so the totals cover only
            // this report.
            list_zdcx = new List<billReportBindB>();

            zj_price = 0;
            zj_noconsume = 0;
            zj_consume = 0;
            zj_excellent = 0;

            foreach (getBillReportsB item in report)
            {
                billReportBindB billReport = new billReportBindB();
                billReport.billno = item.billno;
                billReport.tableno = item.tableno;
                billReport.totalprice = item.totalprice;
                zj_price = zj_price + item.totalprice;

                billReport.noconsume = item.noconsume;
                zj_noconsume = zj_noconsume + item.noconsume;

                billReport.consume = item.consume;
                zj_consume = zj_consume + item.consume;

                billReport.excellent = item.excellent;
                zj_excellent = zj_excellent + item.excellent;

                // A payname longer than 19 characters goes through bSubstringClass.bSubstring with
                // 0 and 36 and gets an ellipsis appended. Shorter or null names are kept as they
                // are.
                if (item.payname != null && item.payname.Length > 19)
                    billReport.payname = bSubstringClass.bSubstring(item.payname, 0, 36) + "…";
                else
                    billReport.payname = item.payname;

                list_zdcx.Add(billReport);
            }

            // Rebuilds the summary strip as four pairs, each a 16-pt caption and a 20-pt value:
            // total consumption, discounts, received and number of bills. The money values use two
            // decimals.
            sp_hj.Children.Clear();

            Label lb_zj_price_hj = new Label();
            lb_zj_price_hj.Content = Application.Current.TryFindResource("str_Totalconsumption").ToString();
            lb_zj_price_hj.FontSize = 16;
            lb_zj_price_hj.Margin = new Thickness(10, 0, 0, 0);
            lb_zj_price_hj.Foreground = brush333333;
            Label lb_zj_price = new Label();
            lb_zj_price.Content = zj_price.ToString("F2");
            lb_zj_price.FontSize = 20;
            lb_zj_price.Margin = new Thickness(0, 0, 0, 0);
            lb_zj_price.Foreground = brush333333;
            Label lb_zj_excellent_hj = new Label();
            lb_zj_excellent_hj.Content = Application.Current.TryFindResource("str_Totaldiscounts").ToString();
            lb_zj_excellent_hj.FontSize = 16;
            lb_zj_excellent_hj.Margin = new Thickness(10, 0, 0, 0);
            lb_zj_excellent_hj.Foreground = brush333333;
            Label lb_zj_excellent = new Label();
            lb_zj_excellent.Content = zj_excellent.ToString("F2");
            lb_zj_excellent.FontSize = 20;
            lb_zj_excellent.Margin = new Thickness(0, 0, 0, 0);
            lb_zj_excellent.Foreground = brush333333;
            Label lb_zj_consume_hj = new Label();
            lb_zj_consume_hj.Content = Application.Current.TryFindResource("str_Totalreceived").ToString();
            lb_zj_consume_hj.FontSize = 16;
            lb_zj_consume_hj.Margin = new Thickness(10, 0, 0, 0);
            lb_zj_consume_hj.Foreground = brush333333;
            Label lb_zj_consume = new Label();
            lb_zj_consume.Content = zj_consume.ToString("F2");
            lb_zj_consume.FontSize = 20;
            lb_zj_consume.Margin = new Thickness(0, 0, 0, 0);
            lb_zj_consume.Foreground = brush333333;
            Label lb_zj_bills_hj = new Label();
            lb_zj_bills_hj.Content = Application.Current.TryFindResource("str_Numberofbills").ToString();
            lb_zj_bills_hj.FontSize = 16;
            lb_zj_bills_hj.Margin = new Thickness(10, 0, 0, 0);
            lb_zj_bills_hj.Foreground = brush333333;
            Label lb_zj_bills = new Label();
            // The bill count is the input count, which equals list_zdcx.Count because every item
            // is added.
            lb_zj_bills.Content = report.Count.ToString();
            lb_zj_bills.FontSize = 20;
            lb_zj_bills.Margin = new Thickness(0, 0, 0, 0);
            lb_zj_bills.Foreground = brush333333;

            sp_hj.Children.Add(lb_zj_price_hj);
            sp_hj.Children.Add(lb_zj_price);
            sp_hj.Children.Add(lb_zj_excellent_hj);
            sp_hj.Children.Add(lb_zj_excellent);
            sp_hj.Children.Add(lb_zj_consume_hj);
            sp_hj.Children.Add(lb_zj_consume);
            sp_hj.Children.Add(lb_zj_bills_hj);
            sp_hj.Children.Add(lb_zj_bills);

            // Rows per page = floor(border height / 60). For example, a height of 500 gives 8.33,
            // so 8 rows; 20 bills then give 3 pages and the label "1/3". This needs bd_zdcx to be
            // laid out already, because ActualHeight is used.
            pageindex_zdcx = 0;
            count_zdcx = list_zdcx.Count;
            double pageLineHeight = (bd_zdcx.ActualHeight) / 60;  //计算当前分辨率一页能放多少行数据
            dg_zdcx.Height = bd_zdcx.ActualHeight;
            pagesize_zdcx = Convert.ToInt32(Math.Floor(pageLineHeight));   //当前分辨率下一页最多能容纳的数据条数
            // The page shown is 0 only when there are no rows, so an empty list reads "0/0".
            int shownPageNumber = count_zdcx == 0 ? 0 : pageindex_zdcx + 1;
            // Integer ceiling of count / pagesize: 16 rows at 8 per page give 2 pages, and 17 give
            // 3.
            pagecount_zdcx = count_zdcx % pagesize_zdcx == 0 ? count_zdcx / pagesize_zdcx : (count_zdcx / pagesize_zdcx + 1);
            lbl_pageShow.Content = string.Format("{0}/{1}", shownPageNumber, pagecount_zdcx);
            lbl_pageShow_zdcx = string.Format("{0}/{1}", shownPageNumber, pagecount_zdcx);
            // Binds the first page only; the arrow handlers bind the later slices.
            dg_zdcx.DataContext = list_zdcx.Take(pagesize_zdcx);
        }

        /// <summary>
        /// Sets dt_DisplayStart from the first returned start date. On any non-"0" code it falls
        /// back to today, which leaves only today pickable in the bill calendar.
        /// </summary>
        public void GetBillQueryStartdate()
        {
            string msg = "";
            string code = "";
            var response = aBAccountService.GetBillQueryStartdate(true);
            if (response != null)
            {
                msg = response.msg;
                code = response.code;
            }
            if (code == "0")
            {
                List<getBillQueryStartdate> result = response.list;
                // Reads the first entry without checking the count, so an empty list throws here.
                string psstartdate = result[0].startdate;//凌晨开始时间
                dt_DisplayStart = Convert.ToDateTime(psstartdate);
            }
            else
            {
                dt_DisplayStart = DateTime.Today;
            }
        }

        /// <summary>
        /// Fetches the daily report for the range labels. An item of type "4" that has
        /// businessIncomeBean2 is turned into two display rows of table and guest statistics. All
        /// other items add their occurcount and saleamount to sums that decide whether the report
        /// counts as empty.
        /// </summary>
        private void getBusinessDaily()
        {
            billQueryRequest request = new billQueryRequest();
            request.startdate = lbl_yyrbTimeStart.Content.ToString();
            request.enddate = lbl_yyrbTimeEnd.Content.ToString();
            string msg = "";
            string code = "";
            var response = aBAccountService.GetBusinessDaily(request, true);
            if (response != null)
            {
                msg = response.msg;
                code = response.code;
            }
            if (code == "0")
            {
                List<ABBusinessDailyReturns> result = response.list;

                ABBusinessDailyReturns bean1 = null;
                ABBusinessDailyReturns bean2 = null;
                double occurcount_sum = 0;
                double saleamount_sum = 0;
                for (int i = 0; i < result.Count; i++)
                {
                    ABBusinessDailyReturns item = result[i];
                    // Each matching item replaces bean1 and bean2, so when there are several, only
                    // the last one's statistics are kept.
                    if (item.itemtype == "4" && item.businessIncomeBean2 != null)
                    {
                        bean1 = new ABBusinessDailyReturns();
                        bean2 = new ABBusinessDailyReturns();
                        // The resource strings are format patterns; the bean values fill their {0}
                        // place.
                        bean1.itemname = string.Format(Application.Current.TryFindResource("str_Numberoftablesopened0table").ToString(), item.businessIncomeBean2.tablesCount);
                        bean1.occurcount = string.Format(Application.Current.TryFindResource("str_Openingrate0%").ToString(), item.businessIncomeBean2.tablesPercent);
                        bean1.saleamount = string.Format(Application.Current.TryFindResource("str_Averageconsumptionpertable0yuan").ToString(), item.businessIncomeBean2.tablesAverage);
                        bean1.salepercent = string.Format(Application.Current.TryFindResource("str_Pertablereceivedamount0yuan").ToString(), item.businessIncomeBean2.tablesReal);
                        bean2.itemname = string.Format(Application.Current.TryFindResource("str_Numberofguests0").ToString(), item.businessIncomeBean2.membersCount);
                        bean2.occurcount = string.Format(Application.Current.TryFindResource("str_Attendancerate0%").ToString(), item.businessIncomeBean2.membersPercent);
                        bean2.saleamount = string.Format(Application.Current.TryFindResource("str_Percapitaconsumption0yuan").ToString(), item.businessIncomeBean2.membersAverage);
                        bean2.salepercent = string.Format(Application.Current.TryFindResource("str_Percapitareceivedamount0yuan").ToString(), item.businessIncomeBean2.membersReal);
                    }
                    else
                    {
                        if (!String.IsNullOrEmpty(item.occurcount))
                        {
                            // Double.Parse uses the current culture and throws on text that is not
                            // a number. Empty or null fields are skipped.
                            occurcount_sum += Double.Parse(item.occurcount);
                        }
                        if (!String.IsNullOrEmpty(item.saleamount))
                        {
                            saleamount_sum += Double.Parse(item.saleamount);
                        }
                    }
                }
                // The report counts as empty when both sums are zero, even if items came back. The
                // type "4" statistics are not part of the sums.
                if (occurcount_sum == 0 && saleamount_sum == 0)//当营业统计和营业明细均为零时
                {
                    list_yyrb.Clear();
                    //第一次进入不弹出 "查询结果为空"提示
                    if (firstyyrb == false)
                    {
                        Toast.makeText(gMain, Application.Current.TryFindResource("str_Thequeryresultisempty").ToString()).show();
                    }

                    dg_yyrb.DataContext = null;
                    lbl_pageShow_yyrb = "";
                    lbl_pageShow.Content = lbl_pageShow_yyrb;
                    return;
                }
                // The two summary rows go at the end and the first type "4" item is removed. For
                // example, [A, B, T4] becomes [A, B, bean1, bean2]. A type "4" item without
                // businessIncomeBean2 stays in the list as it is.
                if (bean1 != null && bean2 != null)
                {
                    result.Add(bean1);
                    result.Add(bean2);
                    result.Remove(result.FirstOrDefault(o => o.itemtype == "4"));
                }
                LoadBusinessIncome(result);
            }
            else
            {
                MsgBox msg_box = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK);
                msg_box.Owner = this;
                msg_box.ShowDialog();
                msg_box.ShowInTaskbar = false;
            }
        }


        /// <summary>
        /// Colours the export and print buttons from the row count, keeps the given list itself as
        /// list_yyrb and resets paging. The paging uses the same 60-pixel row rule as
        /// LoadBillReport.
        /// </summary>
        private void LoadBusinessIncome(List<ABBusinessDailyReturns> listBusiness)
        {
            if (listBusiness.Count == 0)
            {
                TxtdcForYYRB.Background = brush999999;
                TxtprintForYYRB.Background = brush999999;
            }
            else
            {
                TxtdcForYYRB.Background = brush1FAE92;
                TxtprintForYYRB.Background = brush1FAE92;
            }
            list_yyrb = listBusiness;
            pageindex_yyrb = 0;
            count_yyrb = listBusiness.Count;
            double pageLineHeight = (bd_yyrb.ActualHeight) / 60;  //计算当前分辨率一页能放多少行数据
            dg_yyrb.Height = bd_yyrb.ActualHeight;
            pagesize_yyrb = Convert.ToInt32(Math.Floor(pageLineHeight));   //当前分辨率下一页最多能容纳的数据条数
            int shownPageNumber = count_yyrb == 0 ? 0 : pageindex_yyrb + 1;
            // Integer ceiling of count / pagesize, as for the bill query.
            pagecount_yyrb = count_yyrb % pagesize_yyrb == 0 ? count_yyrb / pagesize_yyrb : (count_yyrb / pagesize_yyrb + 1);
            lbl_pageShow.Content = string.Format("{0}/{1}", shownPageNumber, pagecount_yyrb);
            lbl_pageShow_yyrb = string.Format("{0}/{1}", shownPageNumber, pagecount_yyrb);
            dg_yyrb.DataContext = listBusiness.Take(pagesize_yyrb);
        }

        private void txtdc_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            // Nothing is exported while the daily list is empty.
            if (list_yyrb.Count == 0)
            {
                return;
            }
            try
            {
                // Creates or overwrites the CSV file in the user's desktop folder, in UTF-8.
                System.IO.StreamWriter sw = new System.IO.StreamWriter(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + "\\营业日报.csv", false, Encoding.UTF8);
                // The header line is a localized resource string, written as it is.
                string strHeader = Application.Current.TryFindResource("str_Projectnumberofoccurrencesamountproportion").ToString();
                sw.WriteLine(strHeader);
                foreach (ABBusinessDailyReturns item in list_yyrb)
                {
                    strHeader = "";
                    // Each row is the four text fields joined by commas, as they are, in the
                    // grid's column order.
                    strHeader += item.itemname + ",";
                    strHeader += item.occurcount + ",";
                    strHeader += item.saleamount + ",";
                    strHeader += item.salepercent;
                    sw.WriteLine(strHeader);
                }
                sw.Close();
                Toast.makeText(gMain, Application.Current.TryFindResource("str_Exportsuccessful").ToString()).show();
            }
            catch
            {
                // Any failure, such as the file being open elsewhere, shows the "process is
                // occupied" toast.
                Toast.makeText(gMain, Application.Current.TryFindResource("str_Theprocessisoccupiedpleaseexitandreoperate").ToString()).show();
            }
        }

        private void txtprint_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            // Printing needs loaded daily data; the printing itself is requested from the service.
            if (list_yyrb.Count == 0)
            {
                return;
            }
            printBRequest request = new printBRequest();
            request.startdate = lbl_yyrbTimeStart.Content.ToString();
            request.enddate = lbl_yyrbTimeEnd.Content.ToString();
            // Sends the local IPv4 address with the range, and the service is asked to print the
            // business income report for that range.
            request.computerip = Public.LocalIpV4HostIP;
            string msg = "";
            string code = "";
            var response = aBAccountService.GetBusinessIncomePrintB(request, true);
            if (response != null)
            {
                msg = response.msg;
                code = response.code;
            }
            // Only the outcome is reported, as a toast; the server message is not shown.
            if (code == "0")
            {
                Toast.makeText(gMain, Application.Current.TryFindResource("str_Printsuccessfully").ToString()).show();
            }
            else
            {
                Toast.makeText(gMain, Application.Current.TryFindResource("str_Printfailed").ToString()).show();
            }
        }

        /// <summary>
        /// 新增参数设置
        /// </summary>
        private void setting_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            // Hides the bill calendar so it is not left open behind the modal settings window.
            if (cld_tiemZdcx.Visibility == Visibility.Visible)
            {
                cld_tiemZdcx.Visibility = Visibility.Collapsed;
            }

            // Opens the settings as a modal child with a 70 % opaque background and no taskbar
            // entry.
            Setting window = new Setting();
            window.Background.Opacity = 0.7;
            window.Owner = this;
            window.ShowInTaskbar = false;
            window.ShowDialog();
        }

        /// <summary>
        /// Runs the bill-query action chosen by the button's Tag, which isupload sets. Tag 2 asks
        /// the service to build the bill report for the day and shows the result; any other Tag
        /// runs a plain query. The button state is then re-read in both cases.
        /// </summary>
        private void txtmake_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            try
            {
                if (cld_tiemZdcx.Visibility == Visibility.Visible)
                {
                    cld_tiemZdcx.Visibility = Visibility.Collapsed;
                }
                // isupload stores the Tag as an int, so ToString gives "1" or "2". A null Tag
                // throws, and the outer catch logs it.
                if (TxtmakeForZdcx.Tag.ToString() == "2")//生成数据
                {
                    string startdate = lbl_zdcxTimeStart.Content.ToString();
                    string enddate = lbl_zdcxTimeStart.Content.ToString();
                    buildBillReportB request = new buildBillReportB();
                    request.startdate = startdate;
                    request.enddate = enddate;
                    string msg = "";
                    string code = "";
                    var response = aBAccountService.GetBuildBillReportB(request, true);
                    if (response != null)
                    {
                        msg = response.msg;
                        code = response.code;
                    }
                    try
                    {
                        if (code == "0")
                        {
                            List<getBillReportsB> build_report = response.list;
                            // The old rows, totals and grid are cleared first. An empty build
                            // result leaves them empty and shows no toast, unlike getBillQuery.
                            list_zdcx.Clear();
                            sp_hj.Children.Clear();
                            dg_zdcx.DataContext = null;
                            if (build_report.Count > 0)
                            {
                                LoadBillReport(build_report);
                            }
                        }
                        else
                        {
                            MsgBox msg_box = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK);
                            msg_box.Owner = this;
                            msg_box.ShowDialog();
                            msg_box.ShowInTaskbar = false;
                        }
                    }
                    catch (Exception bmake_mbd_ex)
                    {
                        // Errors while handling the build response are logged with their source,
                        // inner exception, message and stack trace. The status refresh below still
                        // runs.
                        PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api.WriteLog("ABReportMain", "txtmake_MouseDown出错:" + bmake_mbd_ex.Source + bmake_mbd_ex.InnerException + bmake_mbd_ex.Message + bmake_mbd_ex.StackTrace);
                    }
                }
                else
                {
                    getBillQuery();
                }
                // Re-reads the button status for the date after either action, so the build/query
                // text and the upload mode follow the server.
                isupload(lbl_zdcxTimeStart.Content.ToString());
            }
            catch (Exception ex)
            {
                PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api.WriteLog("ABReportMain", "txtmake_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Uploads the bills of the bill-query date. The upload button's Tag becomes isContinue: 0
        /// for "upload" and 1 for "supplement", as set by isupload. uploadtype is always 2. A
        /// success or failure dialog follows, and then the buttons are refreshed.
        /// </summary>
        private void txtupload_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            if (cld_tiemZdcx.Visibility == Visibility.Visible)
            {
                cld_tiemZdcx.Visibility = Visibility.Collapsed;
            }

            string code = "";
            string msg = "";
            string time = lbl_zdcxTimeStart.Content.ToString();
            // int.Parse of the Tag throws if the Tag does not hold a number, and nothing here
            // catches that.
            int isContinue = int.Parse(TxtuploadForZdcx.Tag.ToString());
            billQueryBToUpload request = new billQueryBToUpload();
            request.uploadtype = 2;
            request.isContinue = isContinue;
            request.startdate = time;
            var response = aBAccountService.GetBillToProperty(request, true);
            if (response != null)
            {
                msg = response.msg;
                code = response.code;
            }
            try
            {
                // The code and message are logged inside their own try, so a logging failure does
                // not stop the dialogs.
                PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api.WriteLog("ABReportMain", "billToProperty:" + code + "  " + msg);
            }
            catch (Exception)
            {
            }
            if (code == "0")
            {
                MsgBoxSuccessed messageboxsuccessed = new MsgBoxSuccessed();
                messageboxsuccessed.ShowInTaskbar = false;
                messageboxsuccessed.Owner = this;
                messageboxsuccessed.Background.Opacity = 0.7;
                messageboxsuccessed.ShowDialog();
            }
            else
            {
                // The failure dialog is given the date that was uploaded.
                MsgBoxFailed messageboxfailed = new MsgBoxFailed(lbl_zdcxTimeStart.Content.ToString());
                messageboxfailed.ShowInTaskbar = false;
                messageboxfailed.Owner = this;
                messageboxfailed.Background.Opacity = 0.7;
                messageboxfailed.ShowDialog();
            }
            isupload(lbl_zdcxTimeStart.Content.ToString());
        }
        /// <summary>
        /// 是否显示重建按钮
        /// </summary>
        public void isupload(string time)
        {
            // Reads the button status for a date and applies the first result. On any non-"0" code
            // the buttons keep their current state.
            getBillBtnStauts request = new getBillBtnStauts();
            request.startdate = time;
            string msg = "";
            string code = "";
            var response = aBAccountService.GetBtnUploadStatus(request, true);
            if (response != null)
            {
                msg = response.msg;
                code = response.code;
            }
            if (code == "0")
            {
                List<btnUploadStatusReturns> results = response.list;



                // An empty result list makes FirstOrDefault return null, so the member access
                // throws. A non-zero isDishable disables and greys both buttons and skips
                // everything else.
                if (results.FirstOrDefault().isDishable != 0)
                {
                    TxtmakeForZdcx.Background = brush999999;
                    TxtmakeForZdcx.IsEnabled = false;

                    TxtuploadForZdcx.Background = brush999999;
                    TxtuploadForZdcx.IsEnabled = false;
                }
                else
                {
                    // btnSearchOrBuild 1 means a plain query (Tag 1); any other value means build
                    // (Tag 2), the value txtmake_MouseDown checks.
                    int btnSearchOrBuild = results.FirstOrDefault().btnSearchOrBuild;
                    if (btnSearchOrBuild == 1)
                    {
                        TxtmakeForZdcx.Text = Application.Current.TryFindResource("str_Inquire").ToString();
                        TxtmakeForZdcx.Tag = 1;
                    }
                    else
                    {
                        TxtmakeForZdcx.Text = Application.Current.TryFindResource("str_Startquery").ToString();
                        TxtmakeForZdcx.Tag = 2;
                    }
                    int btnUploadStatus = results.FirstOrDefault().btnUpload;

                    // btnUpload 0 hides the upload button and its spacer. 1 shows "upload" with
                    // Tag 0, and any other value shows "supplement" with Tag 1. That Tag becomes
                    // isContinue in txtupload_MouseDown.
                    if (btnUploadStatus == 0)
                    {
                        TxtuploadForZdcx.Visibility = Visibility.Hidden;
                        LblSpace.Visibility = Visibility.Hidden;
                    }
                    else if (btnUploadStatus == 1)
                    {
                        TxtuploadForZdcx.Visibility = Visibility.Visible;
                        LblSpace.Visibility = Visibility.Visible;
                        TxtuploadForZdcx.Text = Application.Current.TryFindResource("str_Upload").ToString();
                        TxtuploadForZdcx.Tag = 0;
                    }
                    else
                    {
                        TxtuploadForZdcx.Visibility = Visibility.Visible;
                        LblSpace.Visibility = Visibility.Visible;
                        TxtuploadForZdcx.Text = Application.Current.TryFindResource("str_Supplement").ToString();
                        TxtuploadForZdcx.Tag = 1;
                    }
                    // Both buttons are enabled again here, because an earlier isDishable answer
                    // may have disabled them.
                    TxtmakeForZdcx.Background = brush1FAE92;
                    TxtmakeForZdcx.IsEnabled = true;

                    TxtuploadForZdcx.Background = brushDF5143;
                    TxtuploadForZdcx.IsEnabled = true;
                }
            }
        }

        private void lbl_zdcxTimeStart_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Refreshes the bill-query buttons whenever the date label's DataContext changes.
            isupload(lbl_zdcxTimeStart.Content.ToString());
        }
    }
}
