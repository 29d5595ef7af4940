/*
 * Sets up the report window and its shared date-range and filter controls. The constructor fills
 * every range label with a date and defers Init until the first render. Init then sizes the filter
 * panels, queues data loads and fills the hour lists. Clicking a start or end label builds a fresh
 * Calendar inside gd_right; picking a date writes it back to the label and checks it against the
 * shared dt_start and dt_end fields. gd_MouseDown switches report pages through SetLeftVisble,
 * which records the page in queryflag. On the dish sales page, Init_Cpxs loads clerk boxes and the
 * shift list, and cpxs_shift rebuilds the shift boxes whenever the clerk choice changes.
 */
using SimpleReminder = PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder;
using Microsoft.Win32;
using Newtonsoft.Json;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Common;
using static PelvaVia.Catering.Models.Dishes;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.User;
using PelvaVia.Catering.Service.Dishes;
using PelvaVia.Catering.Service.User;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos._AppCode;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Media.Imaging;

namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
    /// <summary>
    /// ReportMain.xaml 的交互逻辑
    /// </summary>
    public partial class ReportMain : Window
    {
        /// <summary>
        /// Sets every report's date range to today. The daily business range is set to yesterday
        /// instead for users with BlindAccountability.
        /// </summary>
        private void InitDateTimeToday()
        {
            // Each label holds a yyyy-MM-dd string, and the calendar handlers later turn it back
            // into a DateTime with Convert.ToDateTime.
            this.cpsdxs_timeStart.Content = DateTime.Today.ToString("yyyy-MM-dd");
            this.cpsdxs_timeEnd.Content = DateTime.Today.ToString("yyyy-MM-dd");
            this.lbl_zdcxTimeStart.Content = DateTime.Today.ToString("yyyy-MM-dd");
            this.lbl_zdcxTimeEnd.Content = DateTime.Today.ToString("yyyy-MM-dd");
            // The privilege is checked each time this runs. For example, if today is day 10, a
            // BlindAccountability user sees day 9 to day 9 on the daily business page and day 10
            // everywhere else.
            if (APICommons.ValidatePrivilege("BlindAccountability"))
            {
                this.lbl_yyrbTimeStart.Content = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd");
                this.lbl_yyrbTimeEnd.Content = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd");
            }
            else
            {
                this.lbl_yyrbTimeStart.Content = DateTime.Today.ToString("yyyy-MM-dd");
                this.lbl_yyrbTimeEnd.Content = DateTime.Today.ToString("yyyy-MM-dd");
            }

            this.lbl_cpxsTimeStart.Content = DateTime.Today.ToString("yyyy-MM-dd");
            this.lbl_cpxsTimeEnd.Content = DateTime.Today.ToString("yyyy-MM-dd");
            this.lbl_tctjTimeStart.Content = DateTime.Today.ToString("yyyy-MM-dd");
            this.lbl_tctjTimeEnd.Content = DateTime.Today.ToString("yyyy-MM-dd");
            this.lbl_zctjTimeStart.Content = DateTime.Today.ToString("yyyy-MM-dd");
            this.lbl_zctjTimeEnd.Content = DateTime.Today.ToString("yyyy-MM-dd");
            this.lbl_hyczTimeStart.Content = DateTime.Today.ToString("yyyy-MM-dd");
            this.lbl_hyczTimeEnd.Content = DateTime.Today.ToString("yyyy-MM-dd");
            this.lbl_djbgTimeStart.Content = DateTime.Today.ToString("yyyy-MM-dd");
            this.lbl_djbgTimeEnd.Content = DateTime.Today.ToString("yyyy-MM-dd");
        }
        /// <summary>
        /// queryflag starts at 1, the bill query page, and is_sq at 1. InitDateTimeToday must run
        /// before Init so the labels hold dates before any picker reads them.
        /// </summary>
        public ReportMain(AuthorizationRequestsClass authorizationRequestsClass)
        {
            // The shortcut menu is told which window is current before any control exists.
            ShortcutMenu.CurrentShortcutMenuWindow = (int)ShortcutMenu.WindowName.ReportsWin;
            // The named controls used below are only reachable after InitializeComponent has built
            // the XAML tree.
            InitializeComponent();
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
            // The width is set to the primary screen's width, and the SizeChanged handler below
            // keeps the window maximized afterwards.
            this.Width = SystemParameters.PrimaryScreenWidth;
            is_sq = 1;
            InitDateTimeToday();
            queryflag = 1;
            // Init reads ActualWidth and ActualHeight, which are only meaningful after layout, so
            // it waits for ContentRendered instead of running here.
            ContentRendered += (s, e) => Init();
            // The constructor finishes before ContentRendered can fire, so this field is already
            // set by the time Init and the printer task run.
            this.authorizationRequestsClass = authorizationRequestsClass;
            // Once attached, the handler returns the window to maximized after any change in size
            // that is not a minimize.
            this.SizeChanged += ReportMain_SizeChanged;
            // The printer check runs on a background task after the first render, so the window
            // appears without waiting for it.
            ContentRendered += (cro, cre) =>
            {
                Task.Factory.StartNew(() =>
                {
                    // The call gets null for both its sender and its args, and it runs on a task
                    // rather than on the UI thread.
                    Global.ServiceWindow.ExceptionalPrinterHandle(null, null);
                });
            };
        }
        /// <summary>
        /// Any resize that is not a minimize snaps the window back to maximized.
        /// </summary>
        private void ReportMain_SizeChanged(object sender, SizeChangedEventArgs e)
        {

            // For example, restoring a maximized window to normal raises SizeChanged and it is
            // maximized again. A minimized window is left alone, so minimizing still works.
            if (WindowState != WindowState.Minimized)
            {
                this.WindowState = WindowState.Maximized;
            }
        }
        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            //临时加的，目的只是为了显示全键盘  页面和订单页的顶部
            if (Public.isFullKeyboard)
            {
                // The quick-back bar is only set up when the full keyboard flag is on.
                InitQuickBack();
            }
            // Mouse and touch share one handler, so the back image responds to both kinds of
            // input.
            this.img_back.MouseLeftButtonDown += Img_back_MouseDown;
            this.img_back.TouchDown += Img_back_MouseDown;

            // The pack URI loads the back image from the referenced images assembly, not from a
            // file on disk.
            Uri uri = new Uri(@"pack://application:,,,/PelvaVia.Catering.Images;component/Reports/back.png");
            this.img_back.Source = new BitmapImage(uri);

            // The hover handlers are attached after the image source is set.
            this.img_back.MouseEnter += Img_back_MouseEnter;
            this.img_back.MouseLeave += Img_back_MouseLeave;

            // The filter panels get 77 percent of the right grid's width, e.g. 1000 gives 770.
            // Init runs after the content has rendered, so ActualWidth holds the laid-out width.
            double w = this.gd_right.ActualWidth / 100.0 * 77;
            this.wp_cpxsbl.MaxWidth = w;
            this.wp_cpxsdept.MaxWidth = w;
            this.wp_cpxspt.MaxWidth = w;
            this.wp_cpxsct.MaxWidth = w;
            this.wp_Practice.MaxWidth = w;
            this.wp_ShopShow.MaxWidth = w;
            this.cpsdxs_ShopShow.MaxWidth = w;
            this.wp_payment.MaxWidth = w;
            this.wp_secondType.MaxWidth = w;
            this.cpsdxs_secondType.MaxWidth = w;
            this.wp_tcreason.MaxWidth = w;
            this.wp_tctjep.MaxWidth = w;
            this.wp_topType.MaxWidth = w;
            this.cpsdxs_topType.MaxWidth = w;
            this.wp_yyrbbl.MaxWidth = w;
            this.wp_yyrbpt.MaxWidth = w;
            this.wp_yyrbct.MaxWidth = w;
            this.wp_zcreason.MaxWidth = w;
            this.wp_zctjep.MaxWidth = w;
            this.wp_zdcxbl.MaxWidth = w;
            this.wp_hyczczy.MaxWidth = w;
            this.wp_djbgczy.MaxWidth = w;
            this.wp_hyczpayment.MaxWidth = w;
            this.wp_djbgpayment.MaxWidth = w;
            this.wp_billsoure.MaxWidth = w;

            // The print-log filter panels get the same 77 percent cap as the other report panels.
            this.wp_dyrzDocumentType.MaxWidth = w;
            this.wp_dyrzPrint.MaxWidth = w;

            double height = this.gd_right.ActualHeight;
            // These loads are queued on the dispatcher, so they run after the constructor returns
            // and in the order queued.
            this.wp_yyrbpt.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new delegateWp_yyrbpt(LoadPeriodTime));
            // Every element here was created on the window's thread, so all of these delegates go
            // to one UI dispatcher. The delegate type only has to match each method's signature.
            this.wp_cpxsdept.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new delegateWp_cpxsdept(LoadCostDept));
            this.wp_cpxsdept.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new delegateWp_cpxsdept(LoadBackRemark));
            this.wp_cpxsdept.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new delegateWp_cpxsdept(LoadGiveRemark));
            this.wp_cpxsdept.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new delegateWp_hyczpayment(this.GetDishesType));
            this.wp_cpxsdept.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new delegateWp_cpxsdept(this.GetEp));
            this.wp_cpxsdept.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new delegateGetDishesForPosReport(this.GetDishesForPosReport));
            //加载业务分类
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new delegateBusinessType(LoadBusinessType));
            //加载打印机和凭证类型
            this.wp_dyrzPrint.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new delegateWp_dyrzPrint(LoadPrinterAndDocumentType));

            // These three calls run synchronously inside Init. They therefore finish before any of
            // the loads queued above start.
            LoadOrderTime();
            LoadPractice();
            LoadShopShow();

            // Hour choices are 0:00 to 23:00. The defaults 8:00 and 23:00 must match these strings
            // exactly to select an item.
            for (int i = 0; i < 24; i++)
            {
                // The strings have no leading zero, e.g. i = 8 gives "8:00", which is why the
                // default below is "8:00" and not "08:00".
                this.cpsdxs_hourStart.Items.Add(i.ToString() + ":00");
                this.cpsdxs_hourEnd.Items.Add(i.ToString() + ":00");
            }

            this.cpsdxs_hourStart.SelectedValue = "8:00";
            this.cpsdxs_hourEnd.SelectedValue = "23:00";


        }
        /// <summary>
        /// 时间选择  开始时间
        /// </summary>
        private void Lbl_startTime_MouseDown(object sender, RoutedEventArgs e)
        {
            // Marking the event handled stops it from bubbling to parent elements. e is null when
            // the method is called directly.
            if (e != null) e.Handled = true;
            // Any open start or end calendar and the dish lookup lists are hidden first, so only
            // one popup shows at a time.
            if (cld_timeEnd.Visibility == Visibility.Visible)
            {
                this.cld_timeEnd.Visibility = Visibility.Hidden;
            }
            if (cld_timeStart.Visibility == Visibility.Visible)
            {
                this.cld_timeStart.Visibility = Visibility.Hidden;
            }
            this.lst_zcmxDishes.Visibility = Visibility.Hidden;
            this.lst_tcmxDishes.Visibility = Visibility.Hidden;
            this.lst_cpxsDishes.Visibility = Visibility.Hidden;
            // lbl_timeStart remembers which page's label the picked date is written back to, since
            // every report page shares this one handler.
            this.lbl_timeStart = sender as Label;
            // Start and end labels are paired by name, e.g. lbl_cpxsTimeStart pairs with
            // lbl_cpxsTimeEnd and cpsdxs_timeStart with cpsdxs_timeEnd. If no matching label
            // exists, dt_end keeps whatever value it had before.
            Label lbl_pairEnd = this.FindName(lbl_timeStart.Name.Replace("Start", "End")) as Label;
            if (lbl_pairEnd != null)
            {
                this.dt_end = Convert.ToDateTime(lbl_pairEnd.Content.ToString());
            }
            // Each click builds a new Calendar and replaces the field, so the selection handler
            // below is attached to the new instance.
            cld_timeStart = new System.Windows.Controls.Calendar();
            // The label text must parse as a date. InitDateTimeToday fills every range label with
            // yyyy-MM-dd for this.
            this.cld_timeStart.SelectedDate = Convert.ToDateTime(lbl_timeStart.Content.ToString());
            if (lbl_timeStart.Name == "lbl_yyrbTimeStart")
            {
                // Under BlindAccountability the daily business report cannot go past yesterday,
                // matching the default range set in InitDateTimeToday.
                if (APICommons.ValidatePrivilege("BlindAccountability"))
                {
                    cld_timeStart.Style = (Style)this.FindResource("CalendarStyle1");
                    cld_timeStart.DisplayDateEnd = DateTime.Today.AddDays(-1);
                }
                else
                {
                    cld_timeStart.DisplayDateEnd = DateTime.Today;
                    this.cld_timeStart.Style = (Style)this.FindResource("CalendarStyle1");
                }
            }
            else
            {
                cld_timeStart.DisplayDateEnd = DateTime.Today;
                this.cld_timeStart.Style = (Style)this.FindResource("CalendarStyle1");
            }
            // FindResource throws if a style key is missing, so these resource keys must exist in
            // the window's resources or the application resources.
            this.cld_timeStart.CalendarButtonStyle = (Style)this.FindResource("CalendarButtonStyle1");
            this.cld_timeStart.CalendarDayButtonStyle = (Style)this.FindResource("CalendarDayButtonStyle1");
            this.cld_timeStart.CalendarItemStyle = (Style)this.FindResource("CalendarItemStyle1");
            this.cld_timeStart.HorizontalAlignment = HorizontalAlignment.Left;
            this.cld_timeStart.HorizontalContentAlignment = HorizontalAlignment.Left;
            this.cld_timeStart.VerticalContentAlignment = VerticalAlignment.Top;
            // The calendar is a child of gd_right, so the margin computed below positions it
            // relative to gd_right.
            this.gd_right.Children.Add(cld_timeStart);
            Point po = new Point(0, 0);
            // TranslatePoint maps the label's top-left corner into gd_right coordinates, which
            // matches the margin space used below.
            Point loca = lbl_timeStart.TranslatePoint(po, this.gd_right);
            // The popup is placed 10 units left of the label's left edge and just below it, in
            // gd_right coordinates.
            double x = loca.X - 10;
            double y = loca.Y + lbl_timeStart.ActualHeight;
            cld_timeStart.Margin = new Thickness(x, y, 0, 0);
            // The handler is attached only after SelectedDate has been set, so the initial date
            // does not fire it and close the popup at once.
            this.cld_timeStart.SelectedDatesChanged += cld_starTime_SelectedDatesChanged;
        }
        /// <summary>
        /// 时间选择 结束时间
        /// </summary>
        private void Lbl_endTime_MouseDown(object sender, RoutedEventArgs e)
        {
            // Unlike the start picker, this method does not read the paired start label. The end
            // check later relies on dt_start already holding the page's start date.
            if (e != null) e.Handled = true;
            if (cld_timeEnd.Visibility == Visibility.Visible)
            {
                this.cld_timeEnd.Visibility = Visibility.Hidden;
            }
            if (cld_timeStart.Visibility == Visibility.Visible)
            {
                this.cld_timeStart.Visibility = Visibility.Hidden;
            }
            this.lst_zcmxDishes.Visibility = Visibility.Hidden;
            this.lst_tcmxDishes.Visibility = Visibility.Hidden;
            this.lst_cpxsDishes.Visibility = Visibility.Hidden;
            // lbl_timeEnd records which page's end label the picked date goes back to.
            this.lbl_timeEnd = sender as Label;
            cld_timeEnd = new System.Windows.Controls.Calendar();
            // The label must hold a parseable date; Convert.ToDateTime throws on anything else.
            this.cld_timeEnd.SelectedDate = Convert.ToDateTime(lbl_timeEnd.Content.ToString());
            if (lbl_timeEnd.Name == "lbl_yyrbTimeEnd")
            {
                if (APICommons.ValidatePrivilege("BlindAccountability"))
                {
                    cld_timeEnd.Style = (Style)this.FindResource("CalendarStyle1");
                    cld_timeEnd.DisplayDateEnd = DateTime.Today.AddDays(-1);
                }
                else
                {
                    cld_timeEnd.DisplayDateEnd = DateTime.Today;
                    this.cld_timeEnd.Style = (Style)this.FindResource("CalendarStyle1");
                }

            }
            else
            {
                cld_timeEnd.DisplayDateEnd = DateTime.Today;
                this.cld_timeEnd.Style = (Style)this.FindResource("CalendarStyle1");
            }
            this.cld_timeEnd.CalendarButtonStyle = (Style)this.FindResource("CalendarButtonStyle1");
            this.cld_timeEnd.CalendarDayButtonStyle = (Style)this.FindResource("CalendarDayButtonStyle1");
            this.cld_timeEnd.CalendarItemStyle = (Style)this.FindResource("CalendarItemStyle1");
            this.cld_timeEnd.HorizontalAlignment = HorizontalAlignment.Left;
            this.cld_timeEnd.HorizontalContentAlignment = HorizontalAlignment.Left;
            this.cld_timeEnd.VerticalContentAlignment = VerticalAlignment.Top;
            this.gd_right.Children.Add(cld_timeEnd);
            Point po = new Point(0, 0);
            Point loca = lbl_timeEnd.TranslatePoint(po, this.gd_right);
            double x = loca.X - 10;
            double y = loca.Y + lbl_timeEnd.ActualHeight;
            // A width of 360 is taken as the calendar's width. For example, with gd_right at 1200
            // and the label at x 900, x becomes 890 and 890 + 360 = 1250 is more than 1200, so the
            // calendar is right-aligned with a zero left margin.
            if (x + 360 > gd_right.ActualWidth)
            {
                cld_timeEnd.Margin = new Thickness(0, y, 0, 0);
                this.cld_timeEnd.HorizontalAlignment = HorizontalAlignment.Right;
            }
            else
            {
                cld_timeEnd.Margin = new Thickness(x, y, 0, 0);
            }

            this.cld_timeEnd.SelectedDatesChanged += cld_endTime_SelectedDatesChanged;
        }
        /// <summary>
        /// 开始时间 选择事件
        /// </summary>
        private void cld_starTime_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            // dt_start is overwritten with the raw pick before the check, so it can stay later
            // than dt_end even when the label shows a corrected date.
            this.dt_start = new DateTime();
            // SelectedDate.Value requires a selected date, which a pick always provides here.
            this.dt_start = this.cld_timeStart.SelectedDate.Value;
            if (dt_start.CompareTo(this.dt_end) > 0)
            {
                Toast.makeText(gd_desc, Application.Current.TryFindResource("str_Starttimecannotbelaterthanendtime").ToString()).show();
                // The corrected start is the day before the end date, not the end date itself. For
                // example, with the end on day 10, picking day 12 puts day 9 in the label.
                this.lbl_timeStart.Content = dt_end.AddDays(-1).ToString("yyyy-MM-dd");
            }
            else
            {
                // A valid pick is written back in the same yyyy-MM-dd format the other pickers
                // parse.
                this.lbl_timeStart.Content = this.cld_timeStart.SelectedDate.Value.ToString("yyyy-MM-dd");
            }
            // The calendar is hidden, not removed from gd_right.
            this.cld_timeStart.Visibility = Visibility.Hidden;
            // Only the dish sales page (queryflag 3) rebuilds its shift boxes on a date change.
            // The rebuild reuses the clerk boxes and allShifts loaded by Init_Cpxs and does not
            // query again.
            if (queryflag == 3)
            {
                cpxs_shift();
            }
        }
        /// <summary>
        /// 结束时间  选择事件
        /// </summary>
        private void cld_endTime_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            this.dt_end = new DateTime();
            // The raw pick is stored before the check, and on the error path it is replaced below
            // by the calendar's last allowed day.
            this.dt_end = this.cld_timeEnd.SelectedDate.Value;
            if (dt_end.CompareTo(this.dt_start) < 0)
            {
                Toast.makeText(gd_desc, Application.Current.TryFindResource("str_Endtimecannotbeearlierthanstarttime").ToString()).show();
                // DisplayDateEnd.Value is always set by Lbl_endTime_MouseDown before this handler
                // is attached, so it is not null here.
                this.dt_end = cld_timeEnd.DisplayDateEnd.Value;
                // On an end earlier than the start, the end becomes the latest allowed day:
                // yesterday on the BlindAccountability daily business page and today everywhere
                // else.
                lbl_timeEnd.Content = dt_end.ToString("yyyy-MM-dd");
            }
            else
            {
                this.lbl_timeEnd.Content = this.cld_timeEnd.SelectedDate.Value.ToString("yyyy-MM-dd");
            }
            // Like the start picker, this calendar stays in gd_right, only hidden.
            this.cld_timeEnd.Visibility = Visibility.Hidden;
            // The same queryflag 3 rule as in the start handler applies, so shift boxes are
            // rebuilt after an end-date change.
            if (queryflag == 3)
            {
                cpxs_shift();
            }
        }
        /// <summary>
        /// 左侧按钮点击
        /// </summary>
        private void gd_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            // Pages are chosen by the clicked grid's Name string, so renaming a menu grid in XAML
            // breaks its branch here.
            Grid grid = sender as Grid;
            // lbl_clear_MouseDown runs with a null sender and null args before the page changes.
            this.lbl_clear_MouseDown(null, null);
            // The null checks are needed because the calendars only exist after a date label has
            // been clicked once.
            if (this.cld_timeStart != null)
            {
                this.cld_timeStart.Visibility = Visibility.Hidden;
            }
            if (this.cld_timeEnd != null)
            {
                this.cld_timeEnd.Visibility = Visibility.Hidden;
            }
            if (grid.Name == "gd_zdcx")
            {
                // The number passed is the page's queryflag: 1 bill query, 2 daily business, 3
                // dish sales, 12 time period, 4, 5, 8, 9 and 10 for the rest.
                SetLeftVisble(sv_zdcx, grid, 1);
                return;
            }
            if (grid.Name == "gd_yyrb")
            {
                SetLeftVisble(sv_yyrb, grid, 2);
                // The daily business page shows the meal-period panel and hides the class-type
                // panel.
                spClassType.Visibility = Visibility.Collapsed;
                spMealPeriod.Visibility = Visibility.Visible;
                // The meal-period name filter is cleared on each entry.
                yyrb_ctnames = "";
                // The first meal period box is assumed to be its "All" option, and it is checked
                // on entering the page.
                if (wp_yyrbct.Children.Count > 0)
                {
                    ((CheckBox)wp_yyrbct.Children[0]).IsChecked = true;
                }
                (wp_yyrbst.FindName("rbMealSection") as RadioButton).IsChecked = true;
                // Calling the handler directly makes the today range apply even when rb_todayYyrb
                // is already checked, since setting IsChecked again would not raise Checked.
                Rb_todayYyrb_Checked(this.rb_todayYyrb, e);
                return;
            }
            if (grid.Name == "gd_cpxs")
            {
                // Init_Cpxs runs before SetLeftVisble, so queryflag is still the old page while
                // the filters are built.
                Init_Cpxs();
                SetLeftVisble(sv_cpxs, grid, 3);
                // Rb_Yj_Checked is called directly for the same reason, so it runs even when rb_Yj
                // was already checked.
                Rb_Yj_Checked(this.rb_Yj, e);
                return;
            }
            if (grid.Name == "gd_cpsdxs")
            {
                // The time-period page compares its picks against dt_start and dt_end, so these
                // are reloaded from its own labels on entry.
                Init_Cpsdxs();
                // The time-period page uses queryflag 12.
                SetLeftVisble(sv_cpsdxs, grid, 12);
                return;
            }
            if (grid.Name == "gd_tctj")
            {
                SetLeftVisble(sv_tctj, grid, 4);
                return;
            }
            if (grid.Name == "gd_zctj")
            {
                SetLeftVisble(sv_zctj, grid, 5);
                return;
            }
            if (grid.Name == "gd_hyczjl")
            {
                SetLeftVisble(sv_hyczjl, grid, 8);
                return;
            }
            if (grid.Name == "gd_djbgjl")
            {
                SetLeftVisble(sv_djbgjl, grid, 9);
                return;
            }
            if (grid.Name == "gd_plq")
            {
                // The gd_plq menu item opens sv_dyrz with queryflag 10, which makes SetLeftVisble
                // run InitOrderTime.
                SetLeftVisble(sv_dyrz, grid, 10);
                return;
            }

            if (grid.Name == "gd_home")
            {
                // The home item closes the report window instead of switching to a page.
                CloseReportMain();
                return;
            }
        }
        /// <summary>
        /// 初始化菜品销售统计
        /// </summary>
        private void Init_Cpxs()
        {
            try
            {
                // This uses the same 77 percent rule as Init, recomputed from the current width of
                // gd_right.
                double width = this.gd_right.ActualWidth / 100 * 77;
                this.wp_cpxs_user.MaxWidth = width;
                this.wp_cpxs_shift.MaxWidth = width;
                // Both panels are cleared on each entry, so boxes are rebuilt rather than added
                // again beside old ones.
                this.wp_cpxs_user.Children.Clear();
                this.wp_cpxs_shift.Children.Clear();

                // The clerk and shift filters are only built and shown when rb_Yj is checked;
                // otherwise both panels are collapsed.
                if (this.rb_Yj.IsChecked.Value)
                {
                    this.sp_cpxs_user.Visibility = Visibility.Visible;
                    this.sp_cpxs_shift.Visibility = Visibility.Visible;
                    #region 营业员
                    CheckBox all = new CheckBox();
                    all.Content = Application.Current.TryFindResource("str_All").ToString();
                    all.Style = (Style)this.FindResource("cb_styleReport");
                    // The Tag "-1" marks the All box. All_Checked and All_Checked1 use it to skip
                    // that box when clearing the others.
                    all.Tag = "-1";
                    all.Checked += All_Checked;
                    all.TouchDown += All_TouchDown;
                    this.wp_cpxs_user.Children.Add(all);
                    #endregion
                    #region 班次
                    all = new CheckBox();
                    all.Content = Application.Current.TryFindResource("str_All").ToString();
                    all.Style = (Style)this.FindResource("cb_styleReport");
                    all.Tag = "-1";
                    all.Checked += All_Checked1;
                    all.TouchDown += All_TouchDown1;
                    this.wp_cpxs_shift.Children.Add(all);
                    #endregion

                    // allShifts is reset here and filled from every clerk returned for the current
                    // date labels. cpxs_shift uses it when "All" clerks is checked.
                    allShifts = new List<int>();
                    // The query uses the current dish sales date labels, so the clerk list follows
                    // the chosen range.
                    ApiModel<GetCanOpenShiftResponseModel> apiModel = new EmployeeService().GetCanOpenShift(this.lbl_cpxsTimeStart.Content.ToString(), this.lbl_cpxsTimeEnd.Content.ToString(), true);
                    // A code of "0" with a non-empty list counts as success. Anything else falls
                    // to the reminder below.
                    if (apiModel != null && apiModel.code == "0" && apiModel.list != null && apiModel.list.Count > 0)
                    {
                        foreach (var item in apiModel.list)
                        {
                            CheckBox c = new CheckBox();
                            c.Content = item.epName;
                            c.Style = (Style)this.FindResource("cb_styleReport");
                            // The Tag holds the whole response model, so cpxs_shift can read that
                            // clerk's openShifts later.
                            c.Tag = item;
                            // Checking a clerk unchecks the All clerks box, and the shift boxes
                            // are then rebuilt from the checked clerks.
                            c.Checked += (ss, ee) =>
                            {
                                if (ee != null) ee.Handled = true;
                                ((CheckBox)wp_cpxs_user.Children[0]).IsChecked = false;
                                cpxs_shift();
                            };
                            // The touch handler flips IsChecked itself and marks the event
                            // handled. Setting IsChecked still raises the Checked and Unchecked
                            // handlers above.
                            c.TouchDown += (ss, ee) =>
                            {
                                if (ee != null) ee.Handled = true;
                                CheckBox cbItem = ss as CheckBox;
                                if (cbItem != null)
                                {
                                    if (cbItem.IsChecked.Value)
                                    {
                                        cbItem.IsChecked = false;
                                    }
                                    else
                                    {
                                        cbItem.IsChecked = true;
                                        ((CheckBox)wp_cpxs_user.Children[0]).IsChecked = false;
                                    }
                                    cpxs_shift();
                                }
                            };
                            c.Unchecked += (ss, ee) =>
                            {
                                cpxs_shift();
                            };
                            this.wp_cpxs_user.Children.Add(c);

                            // A clerk with null openShifts adds nothing, so allShifts only holds
                            // real shift numbers.
                            allShifts.AddRange(item.openShifts == null ? new List<int>() : item.openShifts);
                        }
                    }
                    else
                    {
                        // On an empty list or error code, the server message is shown. apiModel
                        // may be null, in which case the reminder gets a null message.
                        new SimpleReminder(apiModel?.msg, 2).ShowDialog();
                    }

                    ((CheckBox)wp_cpxs_user.Children[0]).IsChecked = true;
                    // The shift boxes are rebuilt once more after the All clerks box is checked.
                    cpxs_shift();
                }

                else
                {
                    sp_cpxs_user.Visibility = Visibility.Collapsed;
                    sp_cpxs_shift.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are written to the log and not rethrown, so the page still opens with
                // whatever boxes were built.
                WebUtils.WriteLog("报表", "初始化菜品销售统计表错误: " + ex.Message + ex.StackTrace + ex.Source);
            }
        }
        /// <summary>
        /// Rebuilds the shift boxes from the clerk boxes. It relies on wp_cpxs_user.Children[0]
        /// being the "All" box, so Init_Cpxs must add that box before any clerk box and before
        /// calling this.
        /// </summary>
        private void cpxs_shift()
        {
            // Every call clears the shift panel and starts again from a new All box at index 0.
            wp_cpxs_shift.Children.Clear();
            #region 班次
            var all = new CheckBox();
            all.Content = Application.Current.TryFindResource("str_All").ToString();
            all.Style = (Style)this.FindResource("cb_styleReport");
            all.Tag = "-1";
            all.Checked += All_Checked1;
            all.TouchDown += All_TouchDown1;
            this.wp_cpxs_shift.Children.Add(all);
            #endregion
            List<int> listShift = new List<int>();

            // With "All" clerks checked, every shift collected in Init_Cpxs is offered. Otherwise
            // only the shifts of the checked clerks are offered. Distinct below removes
            // duplicates, so clerks sharing shift 2 give one box for 2.
            if (((CheckBox)wp_cpxs_user.Children[0]).IsChecked.Value)
            {
                // listShift points to allShifts itself rather than a copy; Distinct below reads it
                // without changing it.
                listShift = allShifts;
            }
            else
            {
                // The loop includes the unchecked "All" box at index 0. It is skipped only because
                // its IsChecked is false, and its Tag is the string "-1", not a model.
                foreach (CheckBox c in this.wp_cpxs_user.Children)
                {
                    if (c.IsChecked.Value)
                    {
                        // model is only read for checked boxes past index 0, where Tag holds a
                        // GetCanOpenShiftResponseModel.
                        var model = c.Tag as GetCanOpenShiftResponseModel;
                        if (model.openShifts != null)
                        {
                            listShift.AddRange(model.openShifts);
                        }
                    }
                }
            }
            foreach (int shift in listShift.Distinct())
            {
                CheckBox c = new CheckBox();
                // Content and Tag both hold the shift number as an int, e.g. shift 3 shows as "3".
                c.Content = shift;
                c.Style = (Style)this.FindResource("cb_styleReport");
                c.Tag = shift;
                c.Checked += (ss, ee) =>
                {
                    // Checking any shift box unchecks the All shift box, so All and specific
                    // shifts are not both selected.
                    if (ee != null) ee.Handled = true;
                    ((CheckBox)wp_cpxs_shift.Children[0]).IsChecked = false;
                };
                c.TouchDown += (ss, ee) =>
                {
                    if (ee != null) ee.Handled = true;
                    CheckBox cbItem = ss as CheckBox;
                    if (cbItem != null)
                    {
                        if (cbItem.IsChecked.Value)
                        {
                            cbItem.IsChecked = false;
                        }
                        else
                        {
                            cbItem.IsChecked = true;
                            ((CheckBox)wp_cpxs_shift.Children[0]).IsChecked = false;
                        }
                    }
                };
                this.wp_cpxs_shift.Children.Add(c);
            }
            ((CheckBox)wp_cpxs_shift.Children[0]).IsChecked = true;
        }
        /// <summary>
        /// 班次 全部
        /// </summary>
        private void All_TouchDown1(object sender, TouchEventArgs e)
        {
            // Touch toggles the All shift box by hand, and the event is marked handled.
            if (e != null) e.Handled = true;
            CheckBox cbItem = sender as CheckBox;
            if (cbItem != null)
            {
                if (cbItem.IsChecked.Value)
                {
                    cbItem.IsChecked = false;
                }
                else
                {
                    cbItem.IsChecked = true;
                    // All_Checked1 is also called explicitly after checking the box, so the other
                    // shift boxes are cleared.
                    All_Checked1(cbItem, e);
                }

            }
        }
        /// <summary>
        /// 营业员 全部 bug11308
        /// </summary>
        private void All_TouchDown(object sender, TouchEventArgs e)
        {
            if (e != null) e.Handled = true;
            CheckBox cbItem = sender as CheckBox;
            if (cbItem != null)
            {
                if (cbItem.IsChecked.Value)
                {
                    cbItem.IsChecked = false;
                }
                else
                {
                    cbItem.IsChecked = true;
                    All_Checked(cbItem, e);
                }
                // The shift boxes are rebuilt after every touch on All clerks, whether it was
                // checked or unchecked.
                cpxs_shift();
            }
        }
        /// <summary>
        /// 班次 全部
        /// </summary>
        private void All_Checked1(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            foreach (CheckBox each in this.wp_cpxs_shift.Children)
            {
                // Tag.ToString on shift boxes gives the shift number, e.g. 3 gives "3", so only
                // the All box's "-1" survives.
                if (each.Tag.ToString() != "-1")
                {
                    each.IsChecked = false;
                }
            }
        }
        /// <summary>
        /// 营业员 全部
        /// </summary>
        private void All_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            foreach (CheckBox each in this.wp_cpxs_user.Children)
            {
                if (each.Tag.ToString() != "-1")
                {
                    each.IsChecked = false;
                }
            }
            // After all clerk boxes are cleared, cpxs_shift sees All checked and offers every
            // shift in allShifts.
            cpxs_shift();
        }
        /// <summary>
        /// 初始化菜品时段表
        /// </summary>
        private void Init_Cpsdxs()
        {
            // dt_start and dt_end are loaded from this page's own labels, which hold yyyy-MM-dd
            // strings.
            this.dt_start = Convert.ToDateTime(cpsdxs_timeStart.Content.ToString());
            this.dt_end = Convert.ToDateTime(cpsdxs_timeEnd.Content.ToString());
        }
        /// <summary>
        /// 设置左侧菜单可见选中样式
        /// </summary>
        /// <param name="scrollViewer"></param>
        /// <param name="grid">标记背景颜色</param>
        private void SetLeftVisble(ScrollViewer scrollViewer, Grid grid, int queryflag)
        {
            // Every page is hidden first, and then only the chosen one is shown.
            sv_zdcx.Visibility = Visibility.Hidden;
            sv_yyrb.Visibility = Visibility.Hidden;
            sv_cpxs.Visibility = Visibility.Hidden;
            sv_cpsdxs.Visibility = Visibility.Hidden;
            sv_tctj.Visibility = Visibility.Hidden;
            sv_zctj.Visibility = Visibility.Hidden;
            sv_hyczjl.Visibility = Visibility.Hidden;
            sv_djbgjl.Visibility = Visibility.Hidden;
            sv_dyrz.Visibility = Visibility.Hidden;

            scrollViewer.Visibility = Visibility.Visible;

            // Every menu grid gets the plain brush, and then the chosen one gets the highlight
            // brush.
            gd_zdcx.Background = brushFFFFFF;
            gd_yyrb.Background = brushFFFFFF;
            gd_cpxs.Background = brushFFFFFF;
            gd_cpsdxs.Background = brushFFFFFF;
            gd_tctj.Background = brushFFFFFF;
            gd_zctj.Background = brushFFFFFF;
            gd_hyczjl.Background = brushFFFFFF;
            gd_djbgjl.Background = brushFFFFFF;
            gd_plq.Background = brushFFFFFF;
            grid.Background = brushF2F2F2;

            // Entering queryflag 10 runs InitOrderTime before the field changes, so that method
            // still sees the previous page's queryflag.
            if (queryflag == 10)
            {
                InitOrderTime();
            }
            // The parameter has the same name as the field, so this.queryflag is needed to set the
            // field. It is set last, after all the page setup above.
            this.queryflag = queryflag;
        }

    }
}
