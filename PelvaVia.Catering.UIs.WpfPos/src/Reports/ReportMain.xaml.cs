/*
 * Holds the state and startup sequence of a full-width WPF reports window. The constructor marks
 * it as the current shortcut-menu window, loads the XAML, fixes the width to the primary screen,
 * sets the default date range and sets queryflag to 1. Once the content has rendered, Init runs on
 * the UI thread and a printer exception check runs on a background task. The fields keep separate
 * filters, request objects, result lists and paging counters for each report, named by prefixes
 * such as zdcx, yyrb, cpxs, tcmx, zcmx, hycz and djbg. Display-name filters start as the localized
 * "str_All" text.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using System.Threading;
using System.Threading.Tasks;
using PelvaVia.Catering.Service.Member;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Service.Report;
using PelvaVia.Catering.Models.Report;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Service.Print;
using PelvaVia.Catering.Service.Setting;
using System.IO.Ports;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Licenses;
using PelvaVia.Catering.Service.FastFood;
using System.Net.NetworkInformation;
using System.Windows.Media.Animation;
using System.Media;

namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
    /// <summary>
    /// ReportMain.xaml 的交互逻辑
    /// </summary>
    public partial class ReportMain : Window
    {
        /// <summary>
        /// 构造
        /// </summary>
        public ReportMain()
        {
            // Stores the ReportsWin enum member as its int value. This happens before
            // InitializeComponent, so the window is already registered while its XAML loads.
            _AppCode.ShortcutMenu.CurrentShortcutMenuWindow = (int)_AppCode.ShortcutMenu.WindowName.ReportsWin;
            // Must run before any code that touches elements named in the XAML.
            InitializeComponent();
            // With resizing turned off and Width set to the primary screen width, the window stays
            // full screen width. Height is not set in this constructor.
            ResizeMode = ResizeMode.NoResize;
            //界面整体尺寸
            this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
            /* 初始化开始结束时间 */
            InitDateTimeToday();
            /* 验证查询状态 */
            queryflag = 1;
            // The handler is attached after Width is assigned.
            this.SizeChanged += new SizeChangedEventHandler(ReportMain_SizeChanged);
            // ContentRendered is raised after the window's content is first drawn, so Init runs
            // once the window is visible instead of delaying construction.
            ContentRendered += (s, e) =>
            {
                Init();
            };
            //打印机异常通知
            ContentRendered += (cro, cre) =>
            {
                // This is a second ContentRendered handler. Handlers run in subscription order, so
                // Init is called first, and this one hands the printer check to a thread-pool task
                // so the UI thread is not held up by it.
                Task.Factory.StartNew(() => {
                    Global.ServiceWindow.ExceptionalPrinterHandle(null, null);
                });
            };
        }
        /// <summary>
        /// Field initializers run before the constructor body, so this is the primary screen height
        /// at the moment the window is created.
        /// </summary>
        double ScreenH = System.Windows.SystemParameters.PrimaryScreenHeight;
        private Thread threadReportsSearchWindow1;
        private int rechargetype = 0;
        private int checkIstopping = 0;
        System.Windows.Controls.MenuItem menuItemBack;
        System.Windows.Controls.MenuItem menuItemHelp;
        private int is_sq = 0;
        private int AuthorizationFlag = 0;
        /// <summary>
        /// The payment lists are kept separately: a general one plus one for the hycz report and
        /// one for the djbg report.
        /// </summary>
        private List<payment> listPayMent;
        private List<payment> listPaymentForHycz;
        private List<payment> listPaymentForDjbg;
        businessloc b;
        List<businessloc> listBl;
        List<GetPeriodTimeReturn> listPe;
        employees em;
        List<dictionary> listZCLY;
        dictionary d;
        List<dictionary> listBillSourse;
        List<dictionary> listBusinessType;
        List<dictionary> listTCLY;
        List<DishesForReport> dishesList;
        List<DishesForReport> listDishes;
        List<reportcategory> listCaiLei;
        List<int> rc;
        /// <summary>
        /// Request objects, one per report kind: zdcx, yyrb, cpxs, tcmx, zcmx, hycz and djbg, plus
        /// rplr for the print log.
        /// </summary>
        billReportsRequests zdcxreq;
        BusinessDailyRequests yyrbreq;
        reportsRequests cpxsreq;
        reportsDetailsRequests tcmxreq;
        List<int> idNes;
        reportsDetailsRequests zcmxreq;
        reportMemberCityPaymentRequest reporthycz;
        List<string> s;
        reportMemberShipLevelChgRequest reportdjbg;
        billReportBind brb;
        ReportPrintLogRequest rplr;
        /// <summary>
        /// Eight labels held as fields.
        /// </summary>
        Label l1, l2, l3, l4, l5, l6, l7, l8;
        List<yyrbBind> list_yyrb;
        List<BusinessDailyReturns> lists;
        List<yyrbBind> bind;
        List<BusinessIncomeBean1> list1, list1b, list2b, list3b;
        List<getReports> list_cpxs, list_tztj, listCpxsNew;
        getReports re, reLast, reZj;
        List<getReports> listTcNew;
        getReports tcRe;
        List<getBillReportDetails> listBillDetails;
        getBillReportDetails details;
        BillList billlst;
        List<DishesData> dishesDatalist;
        /// <summary>
        /// Each window creates its own service instances, so they are not shared between windows.
        /// </summary>
        MemberService memberService = new MemberService();
        ReportService reportService = new ReportService();
        AuthorizationRequestsClass authorizationRequestsClass = new AuthorizationRequestsClass();
        /// <summary>
        /// These bill source and business type filters start at -1, not at the int default of 0.
        /// </summary>
        int billSourseType = -1;
        int businessTypeZdcx = -1;
        int businessTypeYyrb = -1;
        int businessTypeCpxs = -1;
        Label lbl_timeStart, lbl_timeEnd;
        DateTime dt_start, dt_end;
        TextBox txt_input;
        /// <summary>
        /// The two calendars are created in code, not in the XAML. They pair with the start and end
        /// date fields dt_start and dt_end.
        /// </summary>
        Calendar cld_timeStart = new Calendar();
        Calendar cld_timeEnd = new Calendar();
        /// <summary>
        /// The id filter lists for each report start empty, never null.
        /// </summary>
        List<int> zdcx_blids = new List<int>();
        List<int> zdcx_pmids = new List<int>();
        List<int> hycz_pmids = new List<int>();
        List<int> djbg_pmids = new List<int>();
        /// <summary>
        /// The yyrb name strings start empty, while the yyrb_blnames and yyrb_ptnames labels
        /// further down start as "str_All".
        /// </summary>
        String yyrb_blidname = "";
        List<int> yyrb_blids = new List<int>();
        String yyrb_ptname = "";
        List<int> yyrb_ptids = new List<int>();
        List<int> yyrbct_stid = new List<int>();
        List<int> cpxsct_stid = new List<int>();
        List<int> cpxs_shifts = new List<int>();
        List<int> cpxs_rcids = new List<int>();
        List<int> cpxs_cdids = new List<int>();
        List<int> cpxs_practiceid = new List<int>();
        List<int> cpxs_shopshowid = new List<int>();
        List<int> practiceidTemp = new List<int>();
        List<int> cpxs_blids = new List<int>();
        List<int> tcmx_shifts = new List<int>();
        string tcmx_backRemarks = "";
        string tcmx_epnos = "";
        string zcmx_giveRemarks = "";
        string zcmx_epnos = "";
        string hycz_epnos = "";
        string djbg_epnos = "";
        List<int> allShifts = new List<int>();
        String dishesno = "";
        /// <summary>
        /// One page size, page index, page count and row count for each report: zdcx, yyrb, cpxs,
        /// tctj, tcmx, zctj, zcmx, hycz, djbg and dyrz. As fields they all start at 0. Of this
        /// group, only queryflag gets a value in the constructor, which sets it to 1.
        /// </summary>
        int queryflag, ispackageflag, isToppingflag, pagesize_zdcx, pagesize_yyrb,
            pagesize_cpxs, pagesize_tctj, pagesize_tcmx, pagesize_zctj, pagesize_zcmx, pagesize_hycz, pagesize_djbg, pagesize_dyrz,
            pageindex_zdcx, pageindex_yyrb, pageindex_cpxs, pageindex_tctj, pageindex_tcmx, pageindex_zctj, pageindex_zcmx, pageindex_hycz, pageindex_djbg, pageindex_dyrz,
            pagecount_zdcx, pagecount_yyrb, pagecount_cpxs, pagecount_tctj, pagecount_tcmx, pagecount_zctj, pagecount_zcmx, pagecount_hycz, pagecount_djbg, pagecount_dyrz,
            count_zdcx, count_yyrb, count_cpxs, count_tctj, count_tcmx, count_zctj, count_zcmx, count_hycz, count_djbg, count_dyrz,
            zcmx_billtype, tcmx_billtype, querymode, isrecommend, ispractice;
        List<getReportsDetails> list_tzmx;
        int zdcx_type, zdcx_commottype, cpxs_billtype, yyrb_type, tcmx_type, zcmx_type, zcdishid, tcdishid;
        List<billReportBind> list_zdcx;
        double price_cpxszj, count_cpxszj;
        int billtype;
        System.Windows.Controls.Primitives.Popup popupKeyboards;
        TextBox focusedTextBox;

        /// <summary>
        /// Each display-name filter starts as the "str_All" resource text, looked up from
        /// application resources when the window is constructed.
        /// </summary>
        string zdcx_pmnames = Application.Current.TryFindResource("str_All").ToString();
        string zdcx_blnames = Application.Current.TryFindResource("str_All").ToString();
        string zdcx_zdsource = Application.Current.TryFindResource("str_All").ToString();
        string zdcx_businesstype = Application.Current.TryFindResource("str_All").ToString();
        string yyrb_blnames = Application.Current.TryFindResource("str_All").ToString();
        string yyrb_ptnames = Application.Current.TryFindResource("str_All").ToString();
        string yyrb_ctnames = Application.Current.TryFindResource("str_All").ToString();
        string yyrb_businesstype = Application.Current.TryFindResource("str_All").ToString();
        string cpxs_blnames = Application.Current.TryFindResource("str_All").ToString();
        string cpxs_deptnames = Application.Current.TryFindResource("str_All").ToString();
        string cpxs_ptnames = Application.Current.TryFindResource("str_All").ToString();
        string cpxs_ctnames = Application.Current.TryFindResource("str_All").ToString();
        string cpxs_dtypenames = Application.Current.TryFindResource("str_All").ToString();
        /// <summary>
        /// Unlike its neighbours, cpxs_ispractice starts as an empty string rather than "str_All",
        /// and so does practicenamesTemp.
        /// </summary>
        string cpxs_ispractice = "";
        string cpxs_businesstype = Application.Current.TryFindResource("str_All").ToString();
        string cpxs_practicenames = Application.Current.TryFindResource("str_All").ToString();
        string cpxs_shopshownames = Application.Current.TryFindResource("str_All").ToString();
        string practicenamesTemp = "";
        string tcmx_epnames = Application.Current.TryFindResource("str_All").ToString();
        string tcmx_reasons = Application.Current.TryFindResource("str_All").ToString();
        string zcmx_epnames = Application.Current.TryFindResource("str_All").ToString();
        string zcmx_reasons = Application.Current.TryFindResource("str_All").ToString();
        string hycz_epnames = Application.Current.TryFindResource("str_All").ToString();
        string djbg_epnames = Application.Current.TryFindResource("str_All").ToString();
        /// <summary>
        /// Single-name selections and per-report description strings start empty.
        /// </summary>
        string pname = "", dtname = "", zcdish = "", tcdish = "";
        string zdcx_desc = "", cpxs_desc = "", zcmx_desc = "", tcmx_desc = "";
        string billnos = "";
        string billInvoiceflag = "";
        /// <summary>
        /// The hycz, djbg and print log result lists start empty, not null.
        /// </summary>
        List<ReportMemberCityPaymentReturns> list_hycz = new List<ReportMemberCityPaymentReturns>();
        List<reportMemberShipLevelChgReturns> list_djbg = new List<reportMemberShipLevelChgReturns>();
        List<ReportPrintLogReturns> list_rplr = new List<ReportPrintLogReturns>();

        /// <summary>
        /// ColorConverter.ConvertFromString returns object, which is why the result is cast to
        /// Color. These brushes are built once per window.
        /// </summary>
        SolidColorBrush brushFFFFFF = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF"));
        SolidColorBrush brush333333 = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#333333"));
        SolidColorBrush brush999999 = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#999999"));
        SolidColorBrush brushF2F2F2 = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F2F2F2"));
        /// <summary>
        /// The hour and minute parts of the time range start as empty strings.
        /// </summary>
        string startHour = "";
        string startMinute = "";
        string endHour = "";
        string endMinute = "";
        /// <summary>
        /// queryScope starts at 1, not at the int default of 0.
        /// </summary>
        int queryScope = 1;
        /// <summary>
        /// This instance belongs to the window. It is separate from the Global.ServiceWindow object
        /// that the background printer check uses.
        /// </summary>
        PrintService printService = new PrintService();

        /// <summary>
        /// 菜品小时销量查询用的条件
        /// </summary>
        DishesTimeIntervalSaleRequestModel cpsdxsRequestModel = new DishesTimeIntervalSaleRequestModel();

        /// <summary>
        /// 菜品小时销量查询返回的data
        /// </summary>
        List<DishesTimeIntervalSaleModel> cpsdxs_data = new List<DishesTimeIntervalSaleModel>();
    }
}
