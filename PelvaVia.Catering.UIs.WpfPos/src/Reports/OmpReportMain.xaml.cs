/*
 * Holds the state of a partial WPF report window: one request object per report query, lists that
 * receive report rows and lookup data, UI element references, date bounds and filter flags, and a
 * set of page size, page index, page count and row count fields for each report tab. The other
 * part of the class is where these fields are read and assigned. Fields without an initializer
 * start as null or zero, so code that reads them must run after they are assigned.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.Reports;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.UpdateHelper;
using System.Threading;
using System.Windows.Documents;
using PelvaVia.Catering.Models.Report;


namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
    public partial class OmpReportMain : System.Windows.Window
    {
        #region 声明
        /// <summary>
        /// Null until a thread object is assigned; nothing here creates it.
        /// </summary>
        Thread threadReportsSearchWindow1;
        /// <summary>
        /// Starts at -1 rather than 0, so the unset state differs from a zero value.
        /// </summary>
        int rechargetype = -1;
        /// <summary>
        /// The initial -1 matches neither 0 nor 1, so it means no state has been recorded yet.
        /// </summary>
        int checkIstopping = -1;   //记录每次打印之前的停止营业状态,0代表是正常营业,1代表是停止营业
        private MenuItem menuItemBack;
        private MenuItem menuItemHelp;
        private int zdmxPageIndex;
        private int zdmxPageCount;
        private int zdmxPageSize;
        private int is_sq;
        private int AuthorizationFlag;
        List<payment> listPayMent;
        List<payment> listPaymentForHycz;
        List<payment> listPaymentForDjbg;
        businessloc b = new businessloc();
        List<businessloc> listBl = new List<businessloc>();
        List<GetPeriodTimeReturn> listPe = new List<GetPeriodTimeReturn>();
        List<GetPeriodTimeReturn> periodTimeReturns = new List<GetPeriodTimeReturn>();
        List<PeriodTimeListItem> periodTimes = new List<PeriodTimeListItem>();
        List<PrinterInfo> listPrinterInfo = new List<PrinterInfo>();
        /// <summary>
        /// Left null; code that enumerates it before assignment would throw.
        /// </summary>
        List<DocumentTypeAll> listDTA;
        employees em = new employees();
        List<dictionary> listZCLY;
        List<getReports> list_cpxs;
        List<getReports> list_tztj;

        dictionary d = new dictionary();
        /// <summary>
        /// None of the three lists has an initializer, so all three start as null.
        /// </summary>
        List<dictionary> listBillSourse, listBusinessType, listTCLY;
        List<DishesForReport> dishesList, listDishes;
        List<reportcategory> listCaiLei;
        /// <summary>
        /// Only rc gets a new empty list; idNes, declared in the same statement, has no initializer
        /// and starts as null.
        /// </summary>
        List<int> rc = new List<int>(), idNes;
        /// <summary>
        /// 账单明细请求对象
        /// </summary>
        billReportsRequests zdcxreq = new billReportsRequests();
        /// <summary>
        /// 营业日报请求对象
        /// </summary>
        BusinessDailyRequests yyrbreq = new BusinessDailyRequests();
        /// <summary>
        /// 菜品销售明细请求对象
        /// </summary>
        reportsRequests cpxsreq = new reportsRequests();
        /// <summary>
        /// 套餐明细请求对象
        /// </summary>
        reportsDetailsRequests tcmxreq = new reportsDetailsRequests();
        /// <summary>
        /// 赠菜明细请求对象
        /// </summary>
        reportsDetailsRequests zcmxreq = new reportsDetailsRequests();
        /// <summary>
        /// 会员充值请求对象
        /// </summary>
        reportMemberCityPaymentRequest reporthycz = new reportMemberCityPaymentRequest();
        /// <summary>
        /// Starts as an empty list rather than null.
        /// </summary>
        List<string> s = new List<string>();
        /// <summary>
        /// 会员等级变更
        /// </summary>
        reportMemberShipLevelChgRequest reportdjbg = new reportMemberShipLevelChgRequest();

        /// <summary>
        /// 账单详情绑定数据集合
        /// </summary>
        billReportBind brb = new billReportBind();

        /// <summary>
        /// 上次打印记录
        /// </summary>
        ReportPrintLogRequest rplr = new ReportPrintLogRequest();

        /// <summary>
        /// The eight labels start as null and must be assigned before their properties are set.
        /// </summary>
        Label l1;
        Label l2;
        Label l3;
        Label l4;
        Label l5;
        Label l6;
        Label l7;
        Label l8;
        List<yyrbBind> list_yyrb = new List<yyrbBind>();
        List<BusinessDailyReturns> lists;
        List<yyrbBind> bind = new List<yyrbBind>();

        /// <summary>
        /// All four lists start as null; none has an initializer.
        /// </summary>
        List<BusinessIncomeBean1> list1, list1b, list2b, list3b;

        getReports re;
        getReports reLast;
        getReports reZj;
        List<getReports> listCpxsNew;
        List<getReports> listTcNew;
        getReports tcRe;

        List<getBillReportDetails> listBillDetails;
        getBillReportDetails details;
        List<BillReportsDetailsListItem> listItems;

        BillList billlst;
        List<DishesData> dishesDatalist;

        Label lbl_timeStart;
        Label lbl_timeEnd;
        /// <summary>
        /// Unassigned DateTime fields hold DateTime.MinValue, not a null or the current time.
        /// </summary>
        DateTime dt_start;
        DateTime dt_end;

        TextBox txt_input;

        private int queryflag;


        int ispackageflag, isToppingflag;
        #region 翻页变量
        /// <summary>
        /// Each page size starts at 0, so any page count divided by a size that is never assigned
        /// would divide by zero.
        /// </summary>
        int pagesize_zdcx, pagesize_yyrb, pagesize_cpxs, pagesize_tctj, pagesize_tcmx, pagesize_zctj, pagesize_zcmx, pagesize_hycz, pagesize_djbg, pagesize_dyrz;
        /// <summary>
        /// Page indexes start at 0 as well, which code treating pages as 1-based would read as a
        /// page before the first.
        /// </summary>
        int pageindex_zdcx, pageindex_yyrb, pageindex_cpxs, pageindex_tctj, pageindex_tcmx, pageindex_zctj, pageindex_zcmx, pageindex_hycz, pageindex_djbg, pageindex_dyrz;
        int pagecount_zdcx, pagecount_yyrb, pagecount_cpxs, pagecount_tctj, pagecount_tcmx, pagecount_zctj, pagecount_zcmx, pagecount_hycz, pagecount_djbg, pagecount_dyrz;
        /// <summary>
        /// Row totals per report, also 0 until set; with the page size they give the page count,
        /// e.g. 45 rows at size 20 round up to 3 pages.
        /// </summary>
        int count_zdcx, count_yyrb, count_cpxs, count_tctj, count_tcmx, count_zctj, count_zcmx, count_hycz, count_djbg, count_dyrz;
        #endregion

        #region 模式(堂食/外卖)
        /// <summary>
        /// These mode fields default to 0, so 0 is the mode in effect before any selection.
        /// </summary>
        int zcmx_billtype;
        int tcmx_billtype;
        int querymode;
        #endregion
        int isrecommend;

        int ispractice;
        List<getReportsDetails> list_tzmx;


        int zdcx_type;
        int zdcx_commottype;
        int cpxs_billtype;
        int yyrb_type;
        int tcmx_type;
        int zcmx_type;

        int zcdishid;
        int tcdishid;

        List<billReportBind> list_zdcx;

        /// <summary>
        /// Both totals start at 0.0 and keep their value between queries unless reset.
        /// </summary>
        double price_cpxszj, count_cpxszj;


        int billtype;
        #endregion
    }
}
