/*
 * Holds the report window's filter state and builds its shell. Fields keep each report's selected
 * IDs, display names, search text and print data, while the constructors, Init and the handlers
 * here set up layout, default dates and the switch between report panels. Both constructors run
 * InitializeComponent, write default dates into every date label, and defer Init to
 * ContentRendered so it can size filter panels from gd_right's rendered width and queue the filter
 * loaders on the dispatcher. Date labels open a freshly built Calendar under the clicked label;
 * the chosen date is checked against the other end of the range through the shared dt_start and
 * dt_end fields, then written back as yyyy-MM-dd text. Clicking a menu grid shows one report's
 * ScrollViewer, highlights that grid and stores the report's number in queryflag.
 */
using Newtonsoft.Json;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Report;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Service.Member;
using PelvaVia.Catering.Service.Print;
using PelvaVia.Catering.Service.Report;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos._AppCode;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Media;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
    /// <summary>
    /// OmpReportMain.xaml 的交互逻辑
    /// </summary>
    public partial class OmpReportMain : Window
    {
        int billSourseType = -1;
        int businessTypeZdcx = -1;
        int businessTypeYyrb = -1;
        int businessTypeCpxs = -1;
        /// <summary>
        /// Read once, when the field initializers run, so it keeps the primary screen height from
        /// the moment the window was created.
        /// </summary>
        double ScreenH = SystemParameters.PrimaryScreenHeight;
        string startHour = "";
        string startMinute = "";
        string endHour = "";
        string endMinute = "";
        /// <summary>
        /// Starts at 1 and is not changed anywhere in this file.
        /// </summary>
        int queryScope = 1;
        /// <summary>
        /// ColorConverter.ConvertFromString parses the hex text into a Color each time a window is
        /// built. SetLeftVisble resets every menu grid to brushFFFFFF and gives the selected grid
        /// brushF2F2F2.
        /// </summary>
        Brush brushFFFFFF = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#FFFFFF")));
        Brush brush333333 = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#333333")));
        Brush brush999999 = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#999999")));
        Brush brushF2F2F2 = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#F2F2F2")));
        /// <summary>
        /// Each window instance creates its own service objects when the field initializers run,
        /// before either constructor body.
        /// </summary>
        MemberService memberService = new MemberService();
        PrintService printService = new PrintService();
        ReportService reportService = new ReportService();
        OmpReportService ompReportService = new OmpReportService();

        /// <summary>
        /// 打印数据List(标签/内容)
        /// </summary>
        List<Tuple<int, string>> printList = new List<Tuple<int, string>>();

        /// <summary>
        /// 鉴权实体类
        /// </summary>
        AuthorizationRequestsClass authorizationRequestsClass = new AuthorizationRequestsClass();

        /// <summary>
        /// 营业时段
        /// </summary>
        Calendar cld_timeStart = new Calendar();

        /// <summary>
        /// 营业时段结束日期
        /// </summary>
        Calendar cld_timeEnd = new Calendar();

        #region 查询参数


        /// <summary>
        /// 栋栋查询_备选门店
        /// </summary>
        List<int> zdcx_blids = new List<int>();

        /// <summary>
        /// 栋栋查询_备选餐厅
        /// </summary>
        List<int> zdcx_pmids = new List<int>();

        /// <summary>
        /// 会员储值消息子分类
        /// </summary>
        List<int> hycz_pmids = new List<int>();

        /// <summary>
        /// 等级变更支付方式
        /// </summary>
        List<int> djbg_pmids = new List<int>();

        #region 营业日报

        /// <summary>
        /// 营业日报门店名称
        /// </summary>
        string yyrb_blidname = "";

        /// <summary>
        /// 营业日报_备选门店ID
        /// </summary>
        List<int> yyrb_blids = new List<int>();

        /// <summary>
        /// 营业日报_事件类型名称
        /// </summary>
        string yyrb_ptname = "";

        /// <summary>
        /// 营业日报_事件类型ID
        /// </summary>
        List<int> yyrb_ptids = new List<int>();

        /// <summary>
        /// 营业日报_餐厅ID
        /// </summary>
        List<int> yyrbct_stid = new List<int>();

        #endregion

        #region 菜品销售

        /// <summary>
        /// 菜品销售_菜品大类ID
        /// </summary>
        List<int> cpxsct_stid = new List<int>();

        /// <summary>
        /// 菜品销售_班次
        /// </summary>
        List<int> cpxs_shifts = new List<int>();

        /// <summary>
        /// 菜品销售_菜品厨房
        /// </summary>
        List<int> cpxs_rcids = new List<int>();

        /// <summary>
        /// 菜品销售_菜品厨打
        /// </summary>
        List<int> cpxs_cdids = new List<int>();

        /// <summary>
        /// 菜品销售演示厅
        /// </summary>
        List<int> cpxs_practiceid = new List<int>();

        /// <summary>
        /// 菜品销售展厅
        /// </summary>
        List<int> cpxs_shopshowid = new List<int>();

        List<int> practiceidTemp = new List<int>();

        /// <summary>
        /// 菜品销售_备选门店
        /// </summary>
        List<int> cpxs_blids = new List<int>();

        #endregion

        #region 退菜统计

        /// <summary>
        ///  退菜统计_员班次
        /// </summary>
        List<int> tcmx_shifts = new List<int>();

        /// <summary>
        /// 退菜统计_退菜原因
        /// </summary>
        string tcmx_backRemarks = "";

        /// <summary>
        /// 退菜统计_员工账号
        /// </summary>
        string tcmx_epnos = "";
        #endregion

        #region 赠菜统计
        /// <summary>
        /// 赠菜统计_赠菜原因
        /// </summary>
        string zcmx_giveRemarks = "";

        /// <summary>
        /// 赠菜统计_员工ID
        /// </summary>
        string zcmx_epnos = "";
        #endregion

        #region 会员充值记录
        /// <summary>
        /// 会员充值记录_员工
        /// </summary>
        string hycz_epnos = "";
        #endregion

        #region 等级变更记录
        /// <summary>
        /// 等级变更记录_员工账号
        /// </summary>
        string djbg_epnos = "";
        #endregion

        #region 年月周查询

        /// <summary>
        /// 菜品中文名
        /// </summary>
        string dishesno = "";

        #endregion

        #endregion

        #region 查询条件展示
        /// <summary>
        /// 栋栋查询_营业点名称
        /// </summary>
        string zdcx_pmnames = Application.Current.TryFindResource(@"str_All").ToString();

        /// <summary>
        /// 栋栋查询_门店名称
        /// </summary>
        string zdcx_blnames = Application.Current.TryFindResource(@"str_All").ToString();

        /// <summary>
        /// 栋栋查询_单据来源
        /// </summary>
        string zdcx_zdsource = Application.Current.TryFindResource(@"str_All").ToString();

        /// <summary>
        /// 栋栋查询_业态
        /// </summary>
        string zdcx_businesstype = Application.Current.TryFindResource(@"str_All").ToString();

        #region 营业日报

        /// <summary>
        /// 营业日报_门店名称
        /// </summary>
        string yyrb_blnames = Application.Current.TryFindResource(@"str_All").ToString();

        /// <summary>
        /// 营业日报_时段名称
        /// </summary>
        string yyrb_ptnames = Application.Current.TryFindResource(@"str_All").ToString();

        /// <summary>
        /// 营业日报餐厅名称
        /// </summary>
        string yyrb_ctnames = Application.Current.TryFindResource(@"str_All").ToString();
        /// <summary>
        /// 营业日报_业态
        /// </summary>
        string yyrb_businesstype = Application.Current.TryFindResource(@"str_All").ToString();
        #endregion

        #region 菜品销售模块
        /// <summary>
        /// 经营点
        /// </summary>
        string cpxs_blnames = Application.Current.TryFindResource(@"str_All").ToString();

        /// <summary>
        /// 消费部门
        /// </summary>
        string cpxs_deptnames = Application.Current.TryFindResource(@"str_All").ToString();

        /// <summary>
        /// 时段
        /// </summary>
        string cpxs_ptnames = Application.Current.TryFindResource(@"str_All").ToString();

        /// <summary>
        /// 餐厅
        /// </summary>
        string cpxs_ctnames = Application.Current.TryFindResource(@"str_All").ToString();

        /// <summary>
        /// 菜品类型
        /// </summary>
        string cpxs_dtypenames = Application.Current.TryFindResource(@"str_All").ToString();

        /// <summary>
        /// 员工模式
        /// </summary>
        string cpxs_ispractice = "";

        /// <summary>
        /// 业态
        /// </summary>
        string cpxs_businesstype = Application.Current.TryFindResource(@"str_All").ToString();

        /// <summary>
        /// 演示厅
        /// </summary>
        string cpxs_practicenames = Application.Current.TryFindResource(@"str_All").ToString();

        /// <summary>
        /// 展厅
        /// </summary>
        string cpxs_shopshownames = Application.Current.TryFindResource(@"str_All").ToString();
        /// <summary>
        /// Starts empty, unlike the display-name fields around it, which start as the localized
        /// str_All text.
        /// </summary>
        string practicenamesTemp = "";

        #endregion

        #region 退菜统计
        /// <summary>
        /// 退菜统计_员工账号
        /// </summary>
        string tcmx_epnames = Application.Current.TryFindResource(@"str_All").ToString();

        /// <summary>
        /// 退菜统计_退菜原因
        /// </summary>
        string tcmx_reasons = Application.Current.TryFindResource(@"str_All").ToString();


        #endregion

        #region 赠菜统计
        /// <summary>
        /// 赠菜统计_员工账号
        /// </summary>
        string zcmx_epnames = Application.Current.TryFindResource(@"str_All").ToString();

        /// <summary>
        /// 赠菜统计_赠菜原因
        /// </summary>
        string zcmx_reasons = Application.Current.TryFindResource(@"str_All").ToString();


        #endregion

        #region 会员充值记录
        /// <summary>
        /// 会员储值_员工帐号
        /// </summary>
        string hycz_epnames = Application.Current.TryFindResource(@"str_All").ToString();
        #endregion

        #region 等级变更记录
        /// <summary>
        /// 等级变更_员工账号
        /// </summary>
        string djbg_epnames = Application.Current.TryFindResource(@"str_All").ToString();
        #endregion

        #region 年月周查询


        #region 菜品
        /// <summary>
        /// 菜品名称
        /// </summary>
        string pname = "";

        /// <summary>
        /// 菜品类型
        /// </summary>
        string dtname = "";

        #endregion

        /// <summary>
        /// 赠菜——菜品
        /// </summary>
        string zcdish = "";

        /// <summary>
        /// 退菜——菜品
        /// </summary>
        string tcdish = "";
        #endregion
        #endregion

        #region 搜索
        /// <summary>
        /// 栋栋查询搜索
        /// </summary>
        string zdcx_desc = "";

        /// <summary>
        /// 菜品销售搜索
        /// </summary>
        string cpxs_desc = "";

        /// <summary>
        /// 赠菜统计搜索
        /// </summary>
        string zcmx_desc = "";

        /// <summary>
        /// 退菜统计搜索
        /// </summary>
        string tcmx_desc = "";
        #endregion

        #region 打印验签

        /// <summary>
        /// 栋栋清单
        /// </summary>
        private List<BillReportsDetailsListItem> ompZdmxItems = new List<BillReportsDetailsListItem>();

        /// <summary>
        /// 栋栋清单的单号汇总
        /// </summary>
        string billnos = "";

        /// <summary>
        /// 验签软件的flag
        /// </summary>
        string billInvoiceflag = "";

        /// <summary>
        /// 会员储值记录
        /// </summary>
        List<ReportMemberCityPaymentReturns> list_hycz = new List<ReportMemberCityPaymentReturns>();

        /// <summary>
        /// 等级变更记录
        /// </summary>
        List<reportMemberShipLevelChgReturns> list_djbg = new List<reportMemberShipLevelChgReturns>();

        /// <summary>
        /// 打印入账
        /// </summary>
        List<ReportPrintLogReturns> list_rplr = new List<ReportPrintLogReturns>();
        #endregion

        /// <summary>
        /// 菜品时段销售请求
        /// </summary>
        DishesTimeIntervalSaleRequestModel cpsdxsRequestModel = new DishesTimeIntervalSaleRequestModel();
        /// <summary>
        /// Starts as an empty list rather than null, so code that reads it before any query sees
        /// zero rows.
        /// </summary>
        List<DishesTimeIntervalSaleModel> cpsdxs_data = new List<DishesTimeIntervalSaleModel>();

        /// <summary>
        /// 报表管理
        /// </summary>
        public OmpReportMain()
        {
            // Field initializers have already run at this point, so the str_All resource must
            // exist in application resources before this window is constructed.
            ShortcutMenu.CurrentShortcutMenuWindow = (int)ShortcutMenu.WindowName.ReportsWin;    //快捷菜单的展示窗口_报表
            ComboboxInit();
            // Named XAML elements are assigned inside InitializeComponent, so AttachEvents and
            // InitDateTimeToday, which touch those elements, must come after this call.
            InitializeComponent();
            AttachEvents();
            ResizeMode = ResizeMode.NoResize;
            // The width is fixed to the primary screen and ResizeMode blocks user resizing;
            // ReportMain_SizeChanged then keeps the window maximized.
            Width = SystemParameters.PrimaryScreenWidth;
            InitDateTimeToday();
            // Flag 1 is the same value gd_MouseDown gives the gd_zdcx report, which makes that
            // report the active one when the window opens.
            this.queryflag = 1;
            SizeChanged += ReportMain_SizeChanged;

            // Init reads gd_right.ActualWidth, so it runs only after the content has rendered and
            // layout sizes exist. The authorised constructor defers Init the same way.
            ContentRendered += (s, e) => Init();
            // Handlers run in the order they were added, so Init runs on the UI thread before this
            // task is started.
            ContentRendered += (cro, cre) =>
            {
                // The call runs on a thread-pool task, so the UI thread is not held up by it. It
                // gets null sender and null args, and nothing here waits on the task or reads its
                // result.
                Task.Factory.StartNew(() =>
                {
                    Global.ServiceWindow.ExceptionalPrinterHandle(null, null);  /*1.12.64  报表下打标签的时候如果没有加载(为了省时间)可以进行加载*/
                });
            };
        }

        /// <summary>
        /// 日期初始化
        /// </summary>
        void InitDateTimeToday()
        {
            //菜品时段销售
            cpsdxs_timeStart.Content = DateTime.Today.ToString("yyyy-MM-dd");
            // Every label gets yyyy-MM-dd text because the calendar handlers and Init_Cpsdxs later
            // turn this text back into a DateTime with Convert.ToDateTime.
            cpsdxs_timeEnd.Content = DateTime.Today.ToString("yyyy-MM-dd");
            //营业时段
            lbl_zdcxTimeStart.Content = DateTime.Today.ToString("yyyy-MM-dd");
            lbl_zdcxTimeEnd.Content = DateTime.Today.ToString("yyyy-MM-dd");
            // With the BlindAccountability privilege, the business daily report defaults to
            // yesterday. This matches the yesterday limit that Lbl_startTime_MouseDown and
            // Lbl_endTime_MouseDown put on that report's calendars. Without the privilege it
            // defaults to today, like every other report.
            if (APICommons.ValidatePrivilege("BlindAccountability"))
            {
                lbl_yyrbTimeStart.Content = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd");
                lbl_yyrbTimeEnd.Content = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd");
            }
            else
            {
                lbl_yyrbTimeStart.Content = DateTime.Today.ToString("yyyy-MM-dd");
                lbl_yyrbTimeEnd.Content = DateTime.Today.ToString("yyyy-MM-dd");
            }
            // The remaining reports always start with a range of today to today, whatever the
            // privilege.
            lbl_cpxsTimeStart.Content = DateTime.Today.ToString("yyyy-MM-dd");
            lbl_cpxsTimeEnd.Content = DateTime.Today.ToString("yyyy-MM-dd");
            lbl_tctjTimeStart.Content = DateTime.Today.ToString("yyyy-MM-dd");
            lbl_tctjTimeEnd.Content = DateTime.Today.ToString("yyyy-MM-dd");
            lbl_zctjTimeStart.Content = DateTime.Today.ToString("yyyy-MM-dd");
            lbl_zctjTimeEnd.Content = DateTime.Today.ToString("yyyy-MM-dd");
            lbl_hyczTimeStart.Content = DateTime.Today.ToString("yyyy-MM-dd");
            lbl_hyczTimeEnd.Content = DateTime.Today.ToString("yyyy-MM-dd");
            lbl_djbgTimeStart.Content = DateTime.Today.ToString("yyyy-MM-dd");
            lbl_djbgTimeEnd.Content = DateTime.Today.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// Any size change outside the minimized state snaps the window back to maximized, so
        /// restoring it or resizing it has no lasting effect.
        /// </summary>
        private void ReportMain_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (this.WindowState != WindowState.Minimized)
                this.WindowState = WindowState.Maximized;
        }

        /// <summary>
        /// 栋栋权限进报表
        /// </summary>
        /// <param name="authorizationRequestsClass"></param>
        public OmpReportMain(AuthorizationRequestsClass authorizationRequestsClass)
        {
            // Runs the same setup steps as the parameterless constructor, in the same order up to
            // the width setting.
            ShortcutMenu.CurrentShortcutMenuWindow = (int)ShortcutMenu.WindowName.ReportsWin;    //快捷菜单的展示窗口_报表
            ComboboxInit();
            InitializeComponent();
            AttachEvents();
            ResizeMode = ResizeMode.NoResize;
            Width = SystemParameters.PrimaryScreenWidth;
            // is_sq marks that the window was opened through the authorisation path. Init runs
            // after the content has rendered, so layout sizes exist and it sees the passed
            // authorizationRequestsClass.
            is_sq = 1;
            InitDateTimeToday();
            this.queryflag = 1;
            ContentRendered += (s, e) => Init();
            // The parameter has the same name as the field, so this. is needed to store it. The
            // assignment finishes before ContentRendered can fire.
            this.authorizationRequestsClass = authorizationRequestsClass;
            SizeChanged += ReportMain_SizeChanged;
            ContentRendered += (cro, cre) =>
            {
                Task.Factory.StartNew(() =>
                {
                    // Same background printer call as in the parameterless constructor, again with
                    // null arguments and not awaited.
                    Global.ServiceWindow.ExceptionalPrinterHandle(null, null);  /*1.12.64  报表下打标签的时候如果没有加载(为了省时间)可以进行加载*/
                });
            };
        }
        /// <summary>
        /// 页面初始化
        /// </summary>
        private void Init()
        {
            // The quick-back setup runs only when the full-keyboard flag is set.
            if (PelvaVia.Catering.Commons.Public.isFullKeyboard)
            {
                InitQuickBack();
            }
            // Mouse and touch presses on the back image both route to the same handler.
            img_back.MouseLeftButtonDown += Img_back_MouseDown;
            img_back.TouchDown += Img_back_MouseDown;
            Uri uri;
            // The pack URI loads back.png as a resource from the PelvaVia.Catering.Images
            // assembly, so the image must be compiled into that assembly under Reports.
            uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Reports/back.png", UriKind.Absolute);
            img_back.Source = new BitmapImage(uri);
            img_back.MouseEnter += Img_back_MouseEnter;
            img_back.MouseLeave += Img_back_MouseLeave;
            // Filter panels may use at most 77 percent of the right grid's rendered width. For
            // example, gd_right at 1300 px gives 1001 px. ActualWidth is 0 before layout, which is
            // why Init is deferred to ContentRendered.
            double zxWidth = (gd_right.ActualWidth / 100) * 77;
            wp_cpxsbl.MaxWidth = zxWidth;
            wp_cpxsdept.MaxWidth = zxWidth;
            wp_cpxspt.MaxWidth = zxWidth;
            wp_cpxsct.MaxWidth = zxWidth;
            wp_Practice.MaxWidth = zxWidth;
            wp_ShopShow.MaxWidth = zxWidth;
            cpsdxs_ShopShow.MaxWidth = zxWidth;
            wp_payment.MaxWidth = zxWidth;
            wp_secondType.MaxWidth = zxWidth;
            cpsdxs_secondType.MaxWidth = zxWidth;
            wp_tcreason.MaxWidth = zxWidth;
            wp_tctjep.MaxWidth = zxWidth;
            wp_topType.MaxWidth = zxWidth;
            cpsdxs_topType.MaxWidth = zxWidth;
            wp_yyrbbl.MaxWidth = zxWidth;
            wp_yyrbpt.MaxWidth = zxWidth;
            wp_yyrbct.MaxWidth = zxWidth;
            wp_zcreason.MaxWidth = zxWidth;
            wp_zctjep.MaxWidth = zxWidth;
            wp_zdcxbl.MaxWidth = zxWidth;
            wp_hyczczy.MaxWidth = zxWidth;
            wp_djbgczy.MaxWidth = zxWidth;
            wp_hyczpayment.MaxWidth = zxWidth;
            wp_djbgpayment.MaxWidth = zxWidth;
            wp_billsoure.MaxWidth = zxWidth;
            wp_dyrzDocumentType.MaxWidth = zxWidth;
            wp_dyrzPrint.MaxWidth = zxWidth;
            // gdHigh is read here but nothing in this method uses it afterwards.
            double gdHigh = gd_right.ActualHeight;
            // BeginInvoke only queues the loaders at Normal priority. They run one by one, in the
            // order queued, after Init returns. The elements here were created on the same UI
            // thread, so they share one Dispatcher, and the element used to reach it does not
            // change the order.
            this.wp_yyrbpt.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new delegateWp_yyrbpt(LoadPeriodTime));
            this.wp_cpxsdept.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new delegateWp_cpxsdept(LoadCostDept));
            this.wp_cpxsdept.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new delegateWp_cpxsdept(LoadBackRemark));
            this.wp_cpxsdept.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new delegateWp_cpxsdept(LoadGiveRemark));
            this.wp_cpxsdept.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new delegateWp_hyczpayment(GetDishesType));
            this.wp_cpxsdept.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new delegateWp_cpxsdept(GetEp));
            this.wp_cpxsdept.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new delegateGetDishesForPosReport(GetDishesForPosReport));
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new delegateBusinessType(LoadBusinessType));

            this.wp_dyrzPrint.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new delegateWp_dyrzPrint(LoadPrinterAndDocumentType));
            // These three loaders run at once, inside Init, so they finish before any of the
            // queued loaders above start.
            LoadOrderTime();
            LoadPractice();
            LoadShopShow();
            //菜品时段销售小时选择
            for (int i = 0; i < 24; i++)
            {
                // Makes 24 items from 0:00 to 23:00, with no leading zero on the hour.
                cpsdxs_hourStart.Items.Add(i.ToString() + ":00");
                cpsdxs_hourEnd.Items.Add(i.ToString() + ":00");
            }
            // The strings must match the item text exactly, so 8:00 and 23:00 are selected; a
            // value such as 08:00 would match no item.
            cpsdxs_hourStart.SelectedValue = "8:00";
            cpsdxs_hourEnd.SelectedValue = "23:00";
            // The staff-meal panel is shown first and then hidden again unless
            // Public.IsViewStaffMeal is true.
            sp_meal.Visibility = Visibility.Visible;
            if (!Public.IsViewStaffMeal)
            {
                sp_meal.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 起始时间选择开始
        /// </summary>
        private void Lbl_startTime_MouseDown(object sender, RoutedEventArgs e)
        {
            // e may be null so that the handler can also be called directly from code.
            if (e != null)
                e.Handled = true;

            // Hides whichever calendar or dish list is open, so that only the new calendar is
            // shown.
            if (cld_timeEnd.Visibility == Visibility.Visible)
                cld_timeEnd.Visibility = Visibility.Hidden;
            if (cld_timeStart.Visibility == Visibility.Visible)
                cld_timeStart.Visibility = Visibility.Hidden;
            lst_zcmxDishes.Visibility = Visibility.Hidden;
            lst_tcmxDishes.Visibility = Visibility.Hidden;
            lst_cpxsDishes.Visibility = Visibility.Hidden;
            // lbl_timeStart remembers which report's label was clicked, so
            // cld_starTime_SelectedDatesChanged writes the chosen date back to that same label.
            this.lbl_timeStart = sender as Label;
            // Finds the matching end label by name. For example, lbl_zdcxTimeStart gives
            // lbl_zdcxTimeEnd, and cpsdxs_timeStart gives cpsdxs_timeEnd. If no label has that
            // name, dt_end keeps its earlier value.
            Label lbl_pairEnd = this.lbl_timeStart.FindName(lbl_timeStart.Name.Replace("Start", "End")) as Label;
            if (lbl_pairEnd != null)
                dt_end = Convert.ToDateTime(lbl_pairEnd.Content.ToString());
            // A new Calendar is built on every click; the previous one is only hidden and stays in
            // gd_right.
            cld_timeStart = new Calendar();
            cld_timeStart.SelectedDate = Convert.ToDateTime(this.lbl_timeStart.Content.ToString());
            // Only the business daily report's start date gets the yesterday limit, and only with
            // the BlindAccountability privilege. Every other start date can go up to today.
            if (lbl_timeStart.Name == "lbl_yyrbTimeStart")
            {
                if (APICommons.ValidatePrivilege("BlindAccountability"))
                {
                    cld_timeStart.Style = (Style)this.FindResource("CalendarStyle1");
                    cld_timeStart.DisplayDateEnd = DateTime.Today.AddDays(-1);
                }
                else
                {
                    cld_timeStart.DisplayDateEnd = DateTime.Today;
                    cld_timeStart.Style = (Style)this.FindResource("CalendarStyle1");
                }
            }
            else
            {
                cld_timeStart.DisplayDateEnd = DateTime.Today;
                cld_timeStart.Style = (Style)this.FindResource("CalendarStyle1");
            }
            // These styles come from resources through FindResource, which throws if a key is
            // missing.
            cld_timeStart.CalendarButtonStyle = (Style)this.FindResource("CalendarButtonStyle1");
            cld_timeStart.CalendarDayButtonStyle = (Style)this.FindResource("CalendarDayButtonStyle1");
            cld_timeStart.CalendarItemStyle = (Style)this.FindResource("CalendarItemStyle1");
            cld_timeStart.HorizontalAlignment = HorizontalAlignment.Left;
            cld_timeStart.HorizontalContentAlignment = HorizontalAlignment.Left;
            cld_timeStart.VerticalContentAlignment = VerticalAlignment.Top;
            gd_right.Children.Add(cld_timeStart);
            Point origin = new Point(0.0, 0.0);
            // TranslatePoint gives the label's top-left corner in gd_right's coordinates. For
            // example, a 30 px high label at (400, 120) puts the calendar's margin at (390, 150):
            // 10 px to the left of the label and just below it.
            Point clickLocation = lbl_timeStart.TranslatePoint(origin, gd_right);
            double x = clickLocation.X - 10;
            double y = clickLocation.Y + lbl_timeStart.ActualHeight;
            cld_timeStart.Margin = new Thickness(x, y, 0, 0);

            // The handler is added after SelectedDate is set, so setting the first date does not
            // count as a user choice.
            cld_timeStart.SelectedDatesChanged += cld_starTime_SelectedDatesChanged;
        }

        /// <summary>
        /// 结束时间选择开始
        /// </summary>
        private void Lbl_endTime_MouseDown(object sender, RoutedEventArgs e)
        {
            // Works the same way as the start-date handler, but for the end date.
            if (e != null)
                e.Handled = true;

            if (cld_timeEnd.Visibility == Visibility.Visible)
                cld_timeEnd.Visibility = Visibility.Hidden;
            if (cld_timeStart.Visibility == Visibility.Visible)
                cld_timeStart.Visibility = Visibility.Hidden;
            lst_zcmxDishes.Visibility = Visibility.Hidden;
            lst_tcmxDishes.Visibility = Visibility.Hidden;
            lst_cpxsDishes.Visibility = Visibility.Hidden;
            // dt_start is not reloaded here. It keeps the value from the last start-date choice or
            // from Init_Cpsdxs.
            this.lbl_timeEnd = sender as Label;
            cld_timeEnd = new Calendar();
            cld_timeEnd.SelectedDate = Convert.ToDateTime(this.lbl_timeEnd.Content.ToString());
            // The yesterday limit applies only to lbl_yyrbTimeEnd with the BlindAccountability
            // privilege, just as for the start label.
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
                    cld_timeEnd.Style = (Style)this.FindResource("CalendarStyle1");
                }
            }
            else
            {
                cld_timeEnd.DisplayDateEnd = DateTime.Today;
                cld_timeEnd.Style = (Style)this.FindResource("CalendarStyle1");
            }
            cld_timeEnd.CalendarButtonStyle = (Style)this.FindResource("CalendarButtonStyle1");
            cld_timeEnd.CalendarDayButtonStyle = (Style)this.FindResource("CalendarDayButtonStyle1");
            cld_timeEnd.CalendarItemStyle = (Style)this.FindResource("CalendarItemStyle1");
            cld_timeEnd.HorizontalAlignment = HorizontalAlignment.Left;
            cld_timeEnd.HorizontalContentAlignment = HorizontalAlignment.Left;
            cld_timeEnd.VerticalContentAlignment = VerticalAlignment.Top;
            gd_right.Children.Add(cld_timeEnd);
            Point origin = new Point(0.0, 0.0);
            Point clickLocation = lbl_timeEnd.TranslatePoint(origin, gd_right);
            double x = clickLocation.X - 10;
            double y = clickLocation.Y + lbl_timeEnd.ActualHeight;
            // Allows 360 px for the calendar. If that would run past gd_right's right edge, the
            // calendar is aligned to the right instead. For example, with gd_right 1200 px wide
            // and x = 900, 900 + 360 = 1260 > 1200, so it is right-aligned with a zero left
            // margin.
            if (x + 360 > gd_right.ActualWidth)
            {
                cld_timeEnd.Margin = new Thickness(0, y, 0, 0);
                cld_timeEnd.HorizontalAlignment = HorizontalAlignment.Right;
            }
            else
            {
                cld_timeEnd.Margin = new Thickness(x, y, 0, 0);
            }

            // The handler is added after SelectedDate is set, so the first date does not trigger
            // it.
            cld_timeEnd.SelectedDatesChanged += cld_endTime_SelectedDatesChanged;
        }

        /// <summary>
        /// 起始时间选择结束
        /// </summary>
        private void cld_starTime_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            // dt_start and dt_end are shared by every report's date pair. dt_end is reloaded from
            // this report's own end label when its start calendar opens, so the comparison uses
            // this report's end date.
            dt_start = (DateTime)cld_timeStart.SelectedDate;
            // CompareTo returns a positive value when dt_start is after dt_end. An equal date is
            // accepted, so a one-day range is allowed.
            if (dt_start.CompareTo(dt_end) > 0)//开始日期大于结束日期
            {
                Toast.makeText(gd_desc, Application.Current.TryFindResource(@"str_Starttimecannotbelaterthanendtime").ToString()).show();
                lbl_timeStart.Content = dt_end.AddDays(-1).ToString("yyyy-MM-dd");//开始日期随结束日期改变！
            }
            else
                lbl_timeStart.Content = cld_timeStart.SelectedDate.Value.ToString("yyyy-MM-dd");
            // The calendar is only hidden; the next click builds a new one.
            cld_timeStart.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 结束时间选择结束
        /// </summary>
        private void cld_endTime_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selection has changed, so SelectedDate holds the newly clicked date.
            dt_end = (DateTime)cld_timeEnd.SelectedDate;
            // A negative CompareTo result means the new end date is before dt_start.
            if (dt_end.CompareTo(dt_start) < 0)//开始日期大于结束日期
            {
                Toast.makeText(gd_desc, Application.Current.TryFindResource(@"str_Endtimecannotbeearlierthanstarttime").ToString()).show();
                // A rejected end date is replaced by the calendar's latest allowed date: today, or
                // yesterday for the business daily report with the BlindAccountability privilege.
                dt_end = (DateTime)cld_timeEnd.DisplayDateEnd;//结束日期回滚
                lbl_timeEnd.Content = dt_end.ToString("yyyy-MM-dd");
            }
            else
                lbl_timeEnd.Content = cld_timeEnd.SelectedDate.Value.ToString("yyyy-MM-dd");
            // The calendar is hidden after both accepted and rejected choices.
            cld_timeEnd.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 类别选择
        /// </summary>
        private void gd_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            Grid grid = sender as Grid;
            // Filter choices are cleared before the report switch.
            lbl_clear_MouseDown(null, null);
            // The null checks allow for either calendar field no longer holding a calendar.
            if (cld_timeStart != null)
                cld_timeStart.Visibility = Visibility.Hidden;
            if (cld_timeEnd != null)
                cld_timeEnd.Visibility = Visibility.Hidden;
            // Report numbers stored in queryflag: zdcx 1, yyrb 2, cpxs 3, tctj 4, zctj 5, hyczjl
            // 8, djbgjl 9, plq 10 and cpsdxs 12. Each branch returns right after switching.
            if (grid.Name == "gd_zdcx")
            {
                SetLeftVisble(sv_zdcx, grid, 1);
                return;
            }
            else if (grid.Name == "gd_yyrb")//营业日报表
            {
                SetLeftVisble(sv_yyrb, grid, 2);
                // The business daily report shows the meal-period choice and hides the class-type
                // choice.
                spClassType.Visibility = Visibility.Collapsed;
                spMealPeriod.Visibility = Visibility.Visible;
                // rbMealSection is found by name through the namescope. The direct cast throws if
                // an element with that name is not a RadioButton, and the IsChecked line below
                // throws if none is found.
                RadioButton rb = (RadioButton)wp_yyrbst.FindName("rbMealSection");
                // The restaurant display name is cleared, and the first restaurant checkbox is
                // ticked when any exist. With no checkboxes, only the name is cleared.
                yyrb_ctnames = "";
                if (wp_yyrbct.Children.Count > 0)
                {
                    CheckBox checkbox = (CheckBox)wp_yyrbct.Children[0];
                    checkbox.IsChecked = true;
                }
                rb.IsChecked = true;
                return;
            }
            else if (grid.Name == "gd_cpxs")//菜品销售统计表
            {
                SetLeftVisble(sv_cpxs, grid, 3);
                return;
            }
            else if (grid.Name == "gd_cpsdxs")//菜品时段销售
            {
                // Runs before the switch so that the shared dt_start and dt_end match this
                // report's labels, not the last report's.
                Init_Cpsdxs();
                SetLeftVisble(sv_cpsdxs, grid, 12);
                return;
            }
            else if (grid.Name == "gd_tctj")//退菜统计汇总表
            {
                SetLeftVisble(sv_tctj, grid, 4);
                return;
            }
            else if (grid.Name == "gd_zctj")//赠菜统计表
            {
                SetLeftVisble(sv_zctj, grid, 5);
                return;
            }
            else if (grid.Name == "gd_hyczjl")//会员充值记录表
            {
                SetLeftVisble(sv_hyczjl, grid, 8);
                return;
            }
            else if (grid.Name == "gd_djbgjl")//等级变更记录表
            {
                SetLeftVisble(sv_djbgjl, grid, 9);
                return;
            }
            else if (grid.Name == "gd_plq")//打印日志
            {
                SetLeftVisble(sv_dyrz, grid, 10);
                return;
            }
            else if (grid.Name == "gd_home")
            {
                // The home grid closes the report window instead of switching panels.
                CloseReportMain();
                return;
            }
        }
        /// <summary>
        /// 菜品时段销售初始化查询时间
        /// </summary>
        private void Init_Cpsdxs()
        {
            // Parses the yyyy-MM-dd text written by InitDateTimeToday or by the date pickers;
            // other text would make Convert.ToDateTime throw.
            dt_start = Convert.ToDateTime(cpsdxs_timeStart.Content.ToString());
            dt_end = Convert.ToDateTime(cpsdxs_timeEnd.Content.ToString());
        }
        /// <summary>
        /// 隐藏各报表栏目
        /// </summary>
        private void SetLeftVisble(ScrollViewer scrollViewer, Grid grid, int queryflag)
        {
            // All nine report panels are hidden first, so only the requested one ends up visible.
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
            // Every menu grid is reset to white before the clicked grid is tinted, so only one
            // grid at a time looks selected.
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
            // For the print log (flag 10), its order time is reset each time the report is opened,
            // before the new flag is stored.
            if (queryflag == 10)
            {
                InitOrderTime();
            }
            // The parameter has the same name as the field, so this. is needed to store the active
            // report number.
            this.queryflag = queryflag;
        }
    }
}
