/*
 * Declares the window's element fields and wires their events, builds shared lists of hour and
 * minute strings, and runs two queries that fill the sp_zctj panel with one dish row per record.
 * AttachEvents reads every element field, so each field must already point at its control when it
 * runs. It sends mouse and touch input from each tab, filter, button and grid to handlers that
 * share the dtStart and dtEnd strings. ComboboxInit rebuilds the static hour and minute
 * collections while their change handlers are detached. backDish and logsDish each check the time
 * range, clear the panel, post a request through CommonService and retry once on a "500" reply,
 * guarded by the static postPath. They then add one row per returned record.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using PelvaVia.Catering.Commons;
using Newtonsoft.Json;
using System.Windows.Threading;
using PelvaVia.Catering.Models;
using System.Windows.Media.Animation;
using PelvaVia.Catering.Plugger;
using ElectronicScale;
using PelvaVia.Catering.PosInfos;
using System.IO.Ports;
using System.Windows.Documents;
using System.Drawing.Printing;
using intelligenceTypeLibrary;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using PelvaVia.Catering.UpdateHelper;
using ElectronicEquipment;

using PelvaVia.Catering.Service.Common;
using SystemSetService = PelvaVia.Catering.Service.Setting.SettingService;
namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
    /// <summary>
    /// OmpReportMain.xaml 的交互逻辑
    /// </summary>
    public partial class OmpReportMain : Window
    {
        #region 全局变量
        /// <summary>
        /// 设置服务
        /// </summary>
        private static readonly SystemSetService _systemSetService = new SystemSetService();
        /// <summary>
        /// 上次执行业务方法所调用的方法名
        /// </summary>
        private static string postPath;

        /// <summary>
        /// 开始时间
        /// </summary> 
        private string dtStart = "0001-01-01 00:00:00";//开始时间
        /// <summary>
        /// 结束时间
        /// </summary>
        private string dtEnd = "0001-01-01 00:00:00";//结束时间
        private string orderByTime = "";//按照时间查询
       

        #region 记住岗定义
        /// <summary>
        /// 记录是否选中了筛选菜品(菜品销售和菜品时段销售)
        /// </summary>
        private int _type;
        #endregion
        #endregion

        #region 界面元素

        /// <summary>
        /// Holds the window itself once AttachEvents has run. Before that it is null, and the
        /// Loaded and Unloaded subscriptions go through it.
        /// </summary>
        internal OmpReportMain ReportMainName;
        internal Grid GrdMain;
        internal Grid gd_desc;
        internal WindowTitleControl windowTitleControl1;
        /// <summary>
        /// Nine tab grids, gd_zdcx through gd_plq, all send their presses to gd_MouseDown.
        /// AttachEvents gives no handlers to the Border fields declared among them.
        /// </summary>
        internal Grid gd_zdcx;
        internal Grid gd_yyrb;
        internal Grid gd_cpxs;
        internal Grid gd_cpsdxs;
        internal Grid gd_tctj;
        internal Grid gd_zctj;
        internal Border bd_hyczjl;
        internal Grid gd_hyczjl;
        internal Border bd_djbgjl;
        internal Grid gd_djbgjl;
        internal Border bd_plq;
        internal Grid gd_plq;
        /// <summary>
        /// Its only handler is GotFocus, which AttachEvents binds to Txt_Focus_GotFocus.
        /// </summary>
        internal TextBox txt_focus;
        internal Grid gd_right;
        /// <summary>
        /// Fields sv_zdcx through cal_report carry the zdcx filters: three radio buttons, start and
        /// end labels, several wrap panels, the txt_tableno, txt_vipno and txt_billno boxes, and
        /// the cal_report keypad.
        /// </summary>
        internal ScrollViewer sv_zdcx;
        internal StackPanel sp_zdcx;
        internal StackPanel sp_time_zdcx;
        internal RadioButton rb_notBill_zdcx;
        internal RadioButton rb_alreadyBill_zdcx;
        internal RadioButton rb_history_zdcx;
        internal StackPanel sp_zdcxtime;
        internal Label lbl_zdcxTimeStart;
        internal Label lbl_zdcxTimeEnd;
        internal StackPanel sp_zdxcpt;
        internal WrapPanel wp_zdxcpt;
        internal StackPanel sp_businesstype;
        internal WrapPanel wp_businesstype;
        internal StackPanel sp_billsoure;
        internal WrapPanel wp_billsoure;
        internal StackPanel sp_payment;
        internal WrapPanel wp_payment;
        internal StackPanel sp_zdcxbl;
        internal WrapPanel wp_zdcxbl;
        internal StackPanel sp_meal;
        /// <summary>
        /// rb_meal_1 to rb_meal_3 get no handlers in AttachEvents.
        /// </summary>
        internal RadioButton rb_meal_1;
        internal RadioButton rb_meal_2;
        internal RadioButton rb_meal_3;
        internal TextBox txt_tableno;
        internal TextBox txt_vipno;
        internal TextBox txt_billno;
        internal PelvaVia.Catering.WpfControls.CalCltReport cal_report;
        /// <summary>
        /// The yyrb group follows the zdcx layout: today and history radio buttons, start and end
        /// labels on the shared time handlers, and rbClassType and rbMealSection, each with its own
        /// handler, next to the spClassType and spMealPeriod panels.
        /// </summary>
        internal ScrollViewer sv_yyrb;
        internal StackPanel sp_yyrb;
        internal RadioButton rb_todayYyrb;
        internal RadioButton rb_historyYyrb;
        internal StackPanel sp_yyrbTime;
        internal Label lbl_yyrbTimeStart;
        internal Label lbl_yyrbTimeEnd;
        internal StackPanel sp_yyrbbusinesstype;
        internal WrapPanel wp_yyrbbusinesstype;
        internal StackPanel sp_yyrbbl;
        internal WrapPanel wp_yyrbbl;
        internal WrapPanel wp_yyrbst;
        internal RadioButton rbClassType;
        internal RadioButton rbMealSection;
        internal StackPanel spMealPeriod;
        internal WrapPanel wp_yyrbpt;
        internal StackPanel spClassType;
        internal WrapPanel wp_yyrbct;
        internal CheckBox cb_shss;
        /// <summary>
        /// The cpxs group adds txt_cpxsDishes with its list lst_cpxsDishes, plus the
        /// rb_ispackageflag and rb_isToppingflag pairs, which AttachEvents leaves without handlers.
        /// </summary>
        internal ScrollViewer sv_cpxs;
        internal StackPanel sp_cpxs;
        internal RadioButton rb_Wj;
        internal RadioButton rb_Yj;
        internal StackPanel sp_cpxsTime;
        internal Label lbl_cpxsTimeStart;
        internal Label lbl_cpxsTimeEnd;
        internal StackPanel sp_cpxsbusinesstype;
        internal WrapPanel wp_cpxsbusinesstype;
        internal StackPanel sp_cpxsbl;
        internal WrapPanel wp_cpxsbl;
        internal WrapPanel wp_cpxsdept;
        internal StackPanel sp_cpxsSearch;
        internal WrapPanel wp_cpxsst;
        internal RadioButton rb_cpxsct;
        internal RadioButton rb_cpxspt;
        internal StackPanel sp_cpxspt;
        internal WrapPanel wp_cpxspt;
        internal StackPanel sp_cpxsct;
        internal WrapPanel wp_cpxsct;
        internal TextBox txt_cpxsDishes;
        internal ListBox lst_cpxsDishes;
        internal StackPanel cpxs_tjfs;
        internal CheckBox cb_ispractice;
        internal CheckBox cb_isrecommend;
        internal StackPanel cpxs_tctj;
        internal RadioButton rb_ispackageflagDet;
        internal RadioButton rb_ispackageflag;
        internal StackPanel cpxs_pltj;
        internal RadioButton rb_isToppingflagDet;
        internal RadioButton rb_isToppingflag;
        internal WrapPanel wp_topType;
        internal StackPanel sp_secondType;
        internal WrapPanel wp_secondType;
        internal CheckBox cb_allSecond;
        internal StackPanel spShopShow;
        internal WrapPanel wp_ShopShow;
        internal StackPanel spPractice;
        internal WrapPanel wp_Practice;
        /// <summary>
        /// The cpsdxs controls have no sp_ or wp_ prefix. Only the two time labels and
        /// cpsdxs_allSecond get handlers here, and the hour combo boxes get none.
        /// </summary>
        internal ScrollViewer sv_cpsdxs;
        internal Label cpsdxs_timeStart;
        internal Label cpsdxs_timeEnd;
        internal ComboBox cpsdxs_hourStart;
        internal ComboBox cpsdxs_hourEnd;
        internal WrapPanel cpsdxs_ywlx;
        internal WrapPanel cpsdxs_topType;
        internal WrapPanel cpsdxs_secondType;
        internal CheckBox cpsdxs_allSecond;
        internal WrapPanel cpsdxs_ShopShow;
        internal WrapPanel cpsdxs_3;
        internal WrapPanel cpsdxs_4;
        /// <summary>
        /// The tctj and zctj groups each pair a today and history radio set with start and end
        /// labels, two wrap panels (wp_tctjep and wp_tcreason, or their zc counterparts) and a dish
        /// box with its list.
        /// </summary>
        internal ScrollViewer sv_tctj;
        internal StackPanel sp_tctj;
        internal RadioButton rb_todayTcmx;
        internal RadioButton rb_historyTcmx;
        internal StackPanel sp_tctjTime;
        internal Label lbl_tctjTimeStart;
        internal Label lbl_tctjTimeEnd;
        internal RadioButton rbTC_isToppingflagDet;
        internal RadioButton rbTC_isToppingflag;
        internal StackPanel tccx_czy;
        internal WrapPanel wp_tctjep;
        internal WrapPanel wp_tcreason;
        internal TextBox txt_tcmxDishes;
        internal ListBox lst_tcmxDishes;
        /// <summary>
        /// sp_zctj is the panel that backDish and logsDish clear and then refill with one row per
        /// record.
        /// </summary>
        internal ScrollViewer sv_zctj;
        internal StackPanel sp_zctj;
        internal RadioButton rb_todayZcmx;
        internal RadioButton rb_historyZcmx;
        internal StackPanel sp_zctjTime;
        internal Label lbl_zctjTimeStart;
        internal Label lbl_zctjTimeEnd;
        internal WrapPanel wp_zctjep;
        internal WrapPanel wp_zcreason;
        internal TextBox txt_zcmxDishes;
        internal ListBox lst_zcmxDishes;
        /// <summary>
        /// Of the hycz controls, only the two radio buttons, the time labels, rad_all and
        /// txthycz_cardno get handlers in AttachEvents.
        /// </summary>
        internal ScrollViewer sv_hyczjl;
        internal StackPanel sp_hyczjl;
        internal RadioButton rb_todayRecord;
        internal RadioButton rb_AllRecord;
        internal StackPanel sp_hycztime;
        internal Label lbl_hyczTimeStart;
        internal Label lbl_hyczTimeEnd;
        internal WrapPanel wp_rechargeType;
        internal RadioButton rad_all;
        internal StackPanel sp_hyczczy;
        internal WrapPanel wp_hyczczy;
        internal StackPanel sp_hyczpayment;
        internal WrapPanel wp_hyczpayment;
        internal TextBox txthycz_cardno;
        internal ScrollViewer sv_djbgjl;
        internal StackPanel sp_djbgjl;
        internal RadioButton rb_todayChange;
        internal RadioButton rb_AllChange;
        internal StackPanel sp_djbgtime;
        internal Label lbl_djbgTimeStart;
        internal Label lbl_djbgTimeEnd;
        internal StackPanel sp_djbgczy;
        internal WrapPanel wp_djbgczy;
        internal StackPanel sp_djbgpayment;
        internal WrapPanel wp_djbgpayment;
        internal TextBox txtdjbg_cardno;
        /// <summary>
        /// The dyrz group has no start or end label fields. Its time filter comes only from the
        /// four hour and minute combo boxes declared here.
        /// </summary>
        internal ScrollViewer sv_dyrz;
        internal StackPanel sp_dyrz;
        internal WrapPanel wp_dyrzPrint;
        internal WrapPanel wp_dyrzDocumentType;
        internal ComboBox cmb_dyrzStartHour;
        internal ComboBox cmb_dyrzStartMinute;
        internal ComboBox cmb_dyrzEndHour;
        internal ComboBox cmb_dyrzEndMinute;
        /// <summary>
        /// There is one lbl_clear and one lbl_query field, so a single pair of handlers serves
        /// whichever report tab is active.
        /// </summary>
        internal Label lbl_clear;
        internal Label lbl_query;
        internal Grid gd_reportData;
        internal Grid GrdTitle;
        internal Image img_back;
        internal TextBlock lbl_desc;
        internal StackPanel sp_print;
        internal Image img_print;
        internal Label lbl_tjmx;
        internal StackPanel sp_by;
        internal RadioButton btn_byyj;
        internal RadioButton btn_byjz;
        internal RadioButton Btn_byInvoice;
        /// <summary>
        /// Each result DataGrid sits in its own Border field. The named DataGridTextColumn fields
        /// are the columns other code can reach directly, for example to show, hide or retitle
        /// them.
        /// </summary>
        internal Border bd_zdcx;
        internal DataGrid dg_zdcx;
        internal DataGridTextColumn dgtc_payment;
        internal DataGridTextColumn dgtc_paytime;
        internal DataGridTextColumn dgtc_invoice;
        internal Border bd_yyrb;
        internal DataGrid dg_yyrb;
        internal Border bd_cpxs;
        internal DataGrid dg_cpxs;
        internal DataGridTextColumn dgtc_hjXs;
        internal DataGridTextColumn dgtc_countXs;
        internal DataGridTextColumn dgtc_avg;
        internal DataGridTextColumn dgtc_priceXs;
        internal Border bd_cpsdxs;
        internal DataGrid dg_cpsdxs;
        internal Border bd_tcmx;
        internal DataGrid dg_tcmx;
        internal DataGridTextColumn dgtc_tcCount;
        internal DataGridTextColumn dgtc_tcAmount;
        internal Border bd_zcmx;
        internal DataGrid dg_zcmx;
        internal DataGridTextColumn dgtc_zcCount;
        internal DataGridTextColumn dgtc_zcAmount;
        internal Border bd_tctj;
        internal DataGrid dg_tctj;
        internal DataGridTextColumn dgtc_hjTc;
        internal DataGridTextColumn dgtc_countTc;
        internal DataGridTextColumn dgtc_priceTc;
        internal Border bd_zctj;
        internal DataGrid dg_zctj;
        internal DataGridTextColumn dgtc_hjZc;
        internal DataGridTextColumn dgtc_countZc;
        internal DataGridTextColumn dgtc_priceZc;
        internal Border bd_zdmx;
        internal StackPanel sp_zdmx;
        internal StackPanel bd_zdmxPanel;
        /// <summary>
        /// dg_zdmx is typed as DataGridForZdmx rather than DataGrid, while dg_zdmx_omp in the next
        /// border is a plain DataGrid.
        /// </summary>
        internal DataGridForZdmx dg_zdmx;
        internal Border bd_zdmx_omp;
        internal StackPanel sp_zdmx_omp;
        internal DataGrid dg_zdmx_omp;
        internal Border bd_hycz;
        internal DataGrid dg_hycz;
        internal Border bd_djbg;
        internal DataGrid dg_djbg;
        internal Border bd_dyrz;
        internal DataGrid dg_dyrz;
        /// <summary>
        /// The bottom bar holds the page label together with img_up and img_down, whose press and
        /// release handlers are bound in AttachEvents.
        /// </summary>
        internal Grid GrdBottom;
        internal StackPanel sp_hj;
        internal Image img_up;
        internal Label lbl_pageShow;
        internal Image img_down;

        /// <summary>
        /// 绑定界面元素事件
        /// </summary>
        private void AttachEvents()
        {
            // ReportMainName is assigned here and not by the markup loader. It must be set before
            // the window events below are subscribed through it.
            ReportMainName = this;
            // AttachEvents must run before the window is shown. If the subscription happens after
            // Loaded has already fired, Window_Loaded never runs for this window.
            ReportMainName.Loaded += Window_Loaded;
            ReportMainName.Unloaded += ReportMainName_Unloaded;

            // Every report tab grid routes both mouse and touch presses to the same gd_MouseDown
            // handler. That handler tells the tabs apart through the sender.
            gd_zdcx.MouseLeftButtonDown += gd_MouseDown;
            // gd_MouseDown receives both MouseButtonEventArgs and TouchEventArgs, so its second
            // parameter must be a shared base type. Any code inside it that needs mouse or touch
            // details has to test the type first.
            gd_zdcx.TouchDown += gd_MouseDown;
            gd_yyrb.MouseLeftButtonDown += gd_MouseDown;
            gd_yyrb.TouchDown += gd_MouseDown;
            gd_cpxs.MouseLeftButtonDown += gd_MouseDown;
            gd_cpxs.TouchDown += gd_MouseDown;
            gd_cpsdxs.MouseLeftButtonDown += gd_MouseDown;
            gd_cpsdxs.TouchDown += gd_MouseDown;
            gd_tctj.MouseLeftButtonDown += gd_MouseDown;
            gd_tctj.TouchDown += gd_MouseDown;
            gd_zctj.MouseLeftButtonDown += gd_MouseDown;
            gd_zctj.TouchDown += gd_MouseDown;
            gd_hyczjl.MouseLeftButtonDown += gd_MouseDown;
            gd_hyczjl.TouchDown += gd_MouseDown;
            gd_djbgjl.MouseLeftButtonDown += gd_MouseDown;
            gd_djbgjl.TouchDown += gd_MouseDown;
            gd_plq.MouseLeftButtonDown += gd_MouseDown;
            gd_plq.TouchDown += gd_MouseDown;

            // Txt_Focus_GotFocus runs whenever txt_focus gains keyboard focus, including when code
            // calls Focus on it.
            txt_focus.GotFocus += Txt_Focus_GotFocus;
            // PreviewMouseLeftButtonDown tunnels down from the window, so this handler sees every
            // left press inside gd_right before the control under the pointer does. Setting
            // Handled there stops that control from receiving the press.
            gd_right.PreviewMouseLeftButtonDown += Gd_Right_PreviewMouseLeftButtonDown;

            // Each radio button is bound for both Click and TouchDown, so mouse and touch input
            // reach the same handler.
            rb_notBill_zdcx.Click += Rb_notBill_zdcx_Checked;
            // WPF promotes an unhandled touch to mouse input, so one tap can reach
            // Rb_notBill_zdcx_Checked through TouchDown and then again through Click.
            rb_notBill_zdcx.TouchDown += Rb_notBill_zdcx_Checked;
            rb_alreadyBill_zdcx.Click += Rb_alreadyBill_zdcx_Checked;
            rb_alreadyBill_zdcx.TouchDown += Rb_alreadyBill_zdcx_Checked;
            rb_history_zdcx.Click += Rb_history_zdcx_Checked;
            rb_history_zdcx.TouchDown += Rb_history_zdcx_Checked;
            // All reports share Lbl_startTime_MouseDown and Lbl_endTime_MouseDown for their start
            // and end labels. Those handlers write into the shared dtStart and dtEnd fields.
            lbl_zdcxTimeStart.MouseLeftButtonDown += Lbl_startTime_MouseDown;
            lbl_zdcxTimeStart.TouchDown += Lbl_startTime_MouseDown;
            lbl_zdcxTimeEnd.MouseLeftButtonDown += Lbl_endTime_MouseDown;
            lbl_zdcxTimeEnd.TouchDown += Lbl_endTime_MouseDown;

            // The three filter text boxes share Txt_GotFocus, but each has its own TouchDown
            // handler.
            txt_tableno.GotFocus += Txt_GotFocus;
            txt_tableno.TouchDown += Txt_tableno_TouchDown;
            txt_vipno.GotFocus += Txt_GotFocus;
            txt_vipno.TouchDown += Txt_vipno_TouchDown;
            // Only txt_vipno and txt_billno react to text changes; txt_tableno has no TextChanged
            // handler. TextChanged also fires when code assigns Text, not only when the user
            // types.
            txt_vipno.TextChanged += txt_vipno_TextChanged;
            txt_billno.GotFocus += Txt_GotFocus;
            txt_billno.TouchDown += Txt_billno_TouchDown;
            txt_billno.TextChanged += txt_billno_TextChanged;
            // Keys from the on-screen calculator keypad arrive through NumClick and go to
            // whichever text box currently has focus.
            cal_report.NumClick += cal_report_NumClick;

            // Each report has its own pair of today and history handlers, but its start and end
            // labels reuse the shared time handlers.
            rb_todayYyrb.Click += Rb_todayYyrb_Checked;
            rb_todayYyrb.TouchDown += Rb_todayYyrb_Checked;
            rb_historyYyrb.Click += Rb_historyYyrb_Checked;
            rb_historyYyrb.TouchDown += Rb_historyYyrb_Checked;
            lbl_yyrbTimeStart.MouseLeftButtonDown += Lbl_startTime_MouseDown;
            lbl_yyrbTimeStart.TouchDown += Lbl_startTime_MouseDown;
            lbl_yyrbTimeEnd.MouseLeftButtonDown += Lbl_endTime_MouseDown;
            lbl_yyrbTimeEnd.TouchDown += Lbl_endTime_MouseDown;
            // rbClassType and rbMealSection use different handlers from the cpxs pair rb_cpxsct
            // and rb_cpxspt, which are bound further down.
            rbClassType.Click += ClassType_Checked;
            rbClassType.TouchDown += ClassType_Checked;
            rbMealSection.Click += MealSection_Checked;
            rbMealSection.TouchDown += MealSection_Checked;

            rb_Wj.Click += Rb_Wj_Checked;
            rb_Wj.TouchDown += Rb_Wj_Checked;
            rb_Yj.Click += Rb_Yj_Checked;
            rb_Yj.TouchDown += Rb_Yj_Checked;
            lbl_cpxsTimeStart.MouseLeftButtonDown += Lbl_startTime_MouseDown;
            lbl_cpxsTimeStart.TouchDown += Lbl_startTime_MouseDown;
            lbl_cpxsTimeEnd.MouseLeftButtonDown += Lbl_endTime_MouseDown;
            lbl_cpxsTimeEnd.TouchDown += Lbl_endTime_MouseDown;
            rb_cpxsct.Click += cpxs_ClassType_Checked;
            rb_cpxsct.TouchDown += cpxs_ClassType_Checked;
            rb_cpxspt.Click += cpxs_MealSection_Checked;
            rb_cpxspt.TouchDown += cpxs_MealSection_Checked;
            // txt_cpxsDishes has its own GotFocus handler instead of the shared Txt_GotFocus. Its
            // TextChanged handler runs on every change to Text.
            txt_cpxsDishes.GotFocus += Txt_cpxsDishes_GotFocus;
            txt_cpxsDishes.TouchDown += Txt_cpxsDishes_TouchDown;
            txt_cpxsDishes.TextChanged += Txt_cpxsDishes_TextChanged;
            // The dish list is bound to the release events MouseUp and TouchUp, so its handler
            // runs when a press ends over the list, not when it starts.
            lst_cpxsDishes.MouseUp += Lst_cpxsDishes_MouseUp;
            lst_cpxsDishes.TouchUp += Lst_cpxsDishes_MouseUp;
            // The "all second types" box uses Checked and Unchecked rather than Click, so changing
            // IsChecked from code also fires these handlers.
            cb_allSecond.Checked += cb_secondType_Checked;
            cb_allSecond.Unchecked += cb_secondType_Unchecked;
            // Touch on cb_allSecond goes to Cb_allSecond_TouchDown. If that handler changes
            // IsChecked, the Checked or Unchecked handler above runs as well.
            cb_allSecond.TouchDown += Cb_allSecond_TouchDown;

            cpsdxs_timeStart.MouseLeftButtonDown += Lbl_startTime_MouseDown;
            cpsdxs_timeStart.TouchDown += Lbl_startTime_MouseDown;
            cpsdxs_timeEnd.MouseLeftButtonDown += Lbl_endTime_MouseDown;
            cpsdxs_timeEnd.TouchDown += Lbl_endTime_MouseDown;
            // Uses the same Checked, Unchecked and TouchDown arrangement as cb_allSecond, but with
            // separate cpsdxs handlers.
            cpsdxs_allSecond.Checked += cpsdxs_secondType_Checked;
            cpsdxs_allSecond.Unchecked += cpsdxs_secondType_Unchecked;
            cpsdxs_allSecond.TouchDown += Cpsdxs_allSecond_TouchDown;

            rb_todayTcmx.Click += Rb_todayTcmx_Checked;
            rb_todayTcmx.TouchDown += Rb_todayTcmx_Checked;
            rb_historyTcmx.Click += Rb_historyTcmx_Checked;
            rb_historyTcmx.TouchDown += Rb_historyTcmx_Checked;
            lbl_tctjTimeStart.MouseLeftButtonDown += Lbl_startTime_MouseDown;
            lbl_tctjTimeStart.TouchDown += Lbl_startTime_MouseDown;
            lbl_tctjTimeEnd.MouseLeftButtonDown += Lbl_endTime_MouseDown;
            lbl_tctjTimeEnd.TouchDown += Lbl_endTime_MouseDown;
            // txt_tcmxDishes follows the same focus, touch, text and list pattern as
            // txt_cpxsDishes.
            txt_tcmxDishes.GotFocus += Txt_tcmxDishes_GotFocus;
            txt_tcmxDishes.TouchDown += Txt_tcmxDishes_TouchDown;
            txt_tcmxDishes.TextChanged += Txt_tcmxDishes_TextChanged;
            lst_tcmxDishes.MouseUp += Lst_tcmxDishes_MouseUp;
            lst_tcmxDishes.TouchUp += Lst_tcmxDishes_MouseUp;

            rb_todayZcmx.Click += Rb_todayZcmx_Checked;
            rb_todayZcmx.TouchDown += Rb_todayZcmx_Checked;
            rb_historyZcmx.Click += Rb_historyZcmx_Checked;
            rb_historyZcmx.TouchDown += Rb_historyZcmx_Checked;
            lbl_zctjTimeStart.MouseLeftButtonDown += Lbl_startTime_MouseDown;
            lbl_zctjTimeStart.TouchDown += Lbl_startTime_MouseDown;
            lbl_zctjTimeEnd.MouseLeftButtonDown += Lbl_endTime_MouseDown;
            lbl_zctjTimeEnd.TouchDown += Lbl_endTime_MouseDown;
            // backDish and logsDish read the Text of txt_zcmxDishes as their dish filter, so
            // editing this box changes the next query.
            txt_zcmxDishes.GotFocus += Txt_zcmxDishes_GotFocus;
            txt_zcmxDishes.TouchDown += Txt_zcmxDishes_TouchDown;
            txt_zcmxDishes.TextChanged += Txt_zcmxDishes_TextChanged;
            lst_zcmxDishes.MouseUp += Lst_zcmxDishes_MouseUp;
            lst_zcmxDishes.TouchUp += Lst_zcmxDishes_MouseUp;

            rb_todayRecord.Click += rb_todayRecord_Checked;
            rb_todayRecord.TouchDown += rb_todayRecord_Checked;
            rb_AllRecord.Click += rb_AllRecord_Checked;
            rb_AllRecord.TouchDown += rb_AllRecord_Checked;
            lbl_hyczTimeStart.MouseLeftButtonDown += Lbl_startTime_MouseDown;
            lbl_hyczTimeStart.TouchDown += Lbl_startTime_MouseDown;
            lbl_hyczTimeEnd.MouseLeftButtonDown += Lbl_endTime_MouseDown;
            lbl_hyczTimeEnd.TouchDown += Lbl_endTime_MouseDown;
            // rad_all is bound through Checked, so setting it checked from code also runs
            // RadRechargeType_Checked.
            rad_all.Checked += RadRechargeType_Checked;
            rad_all.TouchDown += RadRechargeType_Checked;
            // The card number boxes in the hycz and djbg groups reuse Txt_GotFocus, each with its
            // own TouchDown handler.
            txthycz_cardno.GotFocus += Txt_GotFocus;
            txthycz_cardno.TouchDown += Txthycz_cardno_TouchDown;

            rb_todayChange.Click += rb_todayChange_Checked;
            rb_todayChange.TouchDown += rb_todayChange_Checked;
            rb_AllChange.Click += rb_AllChange_Checked;
            rb_AllChange.TouchDown += rb_AllChange_Checked;
            lbl_djbgTimeStart.MouseLeftButtonDown += Lbl_startTime_MouseDown;
            lbl_djbgTimeStart.TouchDown += Lbl_startTime_MouseDown;
            lbl_djbgTimeEnd.MouseLeftButtonDown += Lbl_endTime_MouseDown;
            lbl_djbgTimeEnd.TouchDown += Lbl_endTime_MouseDown;
            txtdjbg_cardno.GotFocus += Txt_GotFocus;
            txtdjbg_cardno.TouchDown += Txtdjbg_cardno_TouchDown;

            // The print log time filter is built from four separate hour and minute combo boxes,
            // each handling its own selection change.
            cmb_dyrzStartHour.SelectionChanged += cmb_dyrzStartHour_SelectionChanged;
            // SelectionChanged also fires when code sets SelectedIndex or SelectedItem, or when
            // the selected item is removed from the list, not only when the user picks an entry.
            cmb_dyrzStartMinute.SelectionChanged += cmb_dyrzStartMinute_SelectionChanged;
            cmb_dyrzEndHour.SelectionChanged += cmb_dyrzEndHour_SelectionChanged;
            cmb_dyrzEndMinute.SelectionChanged += cmb_dyrzEndMinute_SelectionChanged;

            // Labels have no Click event, so clear and query are bound to the press itself rather
            // than to a release over the label.
            lbl_clear.MouseLeftButtonDown += lbl_clear_MouseDown;
            lbl_clear.TouchDown += lbl_clear_MouseDown;
            lbl_query.MouseLeftButtonDown += Lbl_Query_MouseDown;
            lbl_query.TouchDown += Lbl_Query_MouseDown;

            // img_print and lbl_tjmx work like the clear and query labels: the action starts on
            // the press.
            img_print.MouseLeftButtonDown += Img_print_MouseDown;
            img_print.TouchDown += Img_print_MouseDown;
            lbl_tjmx.MouseLeftButtonDown += Lbl_tjmx_MouseDown;
            lbl_tjmx.TouchDown += Lbl_tjmx_MouseDown;
            // btn_byyj, btn_byjz and Btn_byInvoice each get their own handler, bound to Click and
            // TouchDown like the radio buttons above.
            btn_byyj.Click += Btn_byyj_Click;
            btn_byyj.TouchDown += Btn_byyj_Click;
            btn_byjz.Click += Btn_byjz_Click;
            btn_byjz.TouchDown += Btn_byjz_Click;
            Btn_byInvoice.Click += Btn_byInvoice_Click;
            Btn_byInvoice.TouchDown += Btn_byInvoice_Click;

            // Only dg_zdcx, dg_cpxs, dg_tcmx and dg_zcmx react to row selection; the other grids
            // get no handlers here.
            dg_zdcx.SelectionChanged += Dg_zdcx_SelectionChanged;
            // Sorting fires before the DataGrid applies its default sort. A handler that sets
            // e.Handled replaces that sort with its own.
            dg_cpxs.Sorting += dg_cpxs_Sorting;
            dg_cpxs.SelectionChanged += Dg_cpxs_SelectionChanged;
            // LoadingRow fires each time a row container is prepared, including when
            // virtualization reuses a row for another item. Any per-row setting made there must be
            // applied fresh on every call.
            dg_cpxs.LoadingRow += DataGrid_LoadingRow;
            // dg_cpsdxs has its own LoadingRow handler, while dg_cpxs uses the general
            // DataGrid_LoadingRow.
            dg_cpsdxs.LoadingRow += Dg_cpsdxs_LoadingRow;
            dg_tcmx.SelectionChanged += Dg_Tcmx_SelectionChanged;
            dg_zcmx.SelectionChanged += Dg_zcmx_SelectionChanged;

            // The paging images are bound for press and for mouse release. TouchUp is not bound,
            // so a touch release reaches Img_up_MouseUp only through promoted mouse input.
            img_up.MouseLeftButtonDown += Img_up_MouseDown;
            img_up.TouchDown += Img_up_MouseDown;
            img_up.MouseUp += Img_up_MouseUp;
            img_down.MouseLeftButtonDown += Img_down_MouseDown;
            img_down.TouchDown += Img_down_MouseDown;
            img_down.MouseUp += Img_down_MouseUp;
        }

        #endregion

        #region 下拉列表定时间查询

        /// <summary>
        /// 集合-时
        /// </summary> 
        private static ObservableCollection<string> hours = new ObservableCollection<string>();
        /// <summary>
        /// 集合-分
        /// </summary>
        private static ObservableCollection<string> minutes = new ObservableCollection<string>();
        /// <summary>
        /// 定义一个列表框Items
        /// </summary>
        private ItemCollection hourFrom;
        /// <summary>
        /// 定义一个列表框Items
        /// </summary>
        private ItemCollection hourTo;
        /// <summary>
        /// 定义一个列表框Items
        /// </summary>
        private ItemCollection minuteFrom;
        /// <summary>
        /// 定义一个列表框Items
        /// </summary>
        private ItemCollection minuteTo;

        /// <summary>
        /// 下拉列表初始化
        /// </summary>
        private static void ComboboxInit()
        {
            // CreateHours and CreateMinutes raise CollectionChanged themselves through Clear and
            // Add. The handlers must be detached while the lists are rebuilt, or each change would
            // start another rebuild from inside the handler.
            hours.CollectionChanged -= hours_CollectionChanged;
            minutes.CollectionChanged -= minutes_CollectionChanged;

            // The lists are static and shared by every instance of this window. Each new window
            // refills them from scratch instead of adding to what the last window left.
            CreateHours();
            // After both calls, hours holds 24 entries and minutes holds 60, whatever they held
            // before.
            CreateMinutes();

            //小时
            hours.CollectionChanged += hours_CollectionChanged;
            //分钟
            minutes.CollectionChanged += minutes_CollectionChanged;
        }
        /// <summary>
        /// 小时集合
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void hours_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any change to the shared hour list rebuilds it completely. Items removed or added
            // elsewhere do not survive.
            CreateHours();
        }
        /// <summary>
        /// 创建小时集合
        /// </summary>
        private static void CreateHours()
        {
            // Clear raises one Reset notification and each Add raises one more, so rebuilding
            // hours sends 25 notifications to anything bound to the collection.
            hours.Clear();
            // Hours run from 0 to 23 inclusive, giving 24 entries. They are stored as unpadded
            // strings, so 7 o'clock is "7", not "07".
            for (int i = 0; i <= 23; i++)
            {
                hours.Add(i.ToString());
            }
        }

        /// <summary>
        /// 分钟集合
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void minutes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Works like hours_CollectionChanged: any change to the shared minute list rebuilds
            // all 60 entries.
            CreateMinutes();
        }
        /// <summary>
        /// 分钟初始化
        /// </summary>
        private static void CreateMinutes()
        {
            // One Reset plus 60 Add notifications, 61 in all, reach any binding on each rebuild.
            minutes.Clear();

            // Minutes run from 0 to 59 inclusive, giving 60 entries, unpadded: "5", not "05".
            for (int i = 0; i <= 59; i++)
            {
                minutes.Add(i.ToString());
            }
        }

        /// <summary>
        /// 定义一个列表框Items
        /// </summary>
        private ItemCollection dyrzStartHour;
        /// <summary>
        /// 定义一个列表框Items
        /// </summary>
        private ItemCollection dyrzEndHour;
        /// <summary>
        /// 定义一个列表框Items
        /// </summary>
        private ItemCollection dyrzStartMinute;
        /// <summary>
        /// 定义一个列表框Items
        /// </summary>
        private ItemCollection dyrzEndMinute;

        #endregion

        #region 控件选中状态


        #endregion

        #region 正在退菜的菜
        /// <summary>
        /// 退菜明细方法
        /// </summary>
        private void backDish()
        {
            // The time range is checked first, so an inverted range never clears the panel or
            // calls the service.
            if (Check.IsTimeTrue(dtStart, dtEnd) == false)
            {
                // When the check fails, only this prompt shows and the earlier rows in sp_zctj
                // stay on screen.
                PromptBox.Show("结束时间不能早于开始时间！");
                return;
            }
            // Old rows are removed before the request is sent. After a failed call, an error reply
            // or an empty result, the panel stays empty.
            sp_zctj.Children.Clear();
            // Only the first page of 20 rows is requested, so anything beyond 20 entries does not
            // show in this panel.
            eVipBackDishCondition backDish = new eVipBackDishCondition()
            {
                dtStart = this.dtStart,
                dtEnd = this.dtEnd,
                dishes = txt_zcmxDishes.Text,
                eid = GlobalVariable.Gbbm,
                shopid = GlobalVariable.Gbdm,
                posno = GlobalVariable.PosNo,
                workno = GlobalVariable.Gbcode,
                pagesize = 20,
                pageindex = 1
            };
            // The service address and port travel inside the request body next to the query, not
            // as part of the call target.
            object oRequest = new
            {
                query = backDish,
                vipip = GlobalVariable.VipServiceIp,
                vipport = GlobalVariable.VipServicePort,
            };
            try
            {
                // A new CommonService is created for every call, including the retried one.
                CommonService _ = new CommonService();
                // The service signals this failure by returning the literal text "500" instead of
                // JSON.
                string resultJson = _.RequestInterface("VipBackDish", oRequest);
                // resultJson is compared as plain text. A reply like "500" with surrounding spaces
                // or quotes does not match and goes on to deserialization.
                if (resultJson.ToString() == "500")
                {
                    // The retry happens only when the previous retried method was not this one. A
                    // second "500" in a row for the same method returns silently without any
                    // prompt.
                    if (postPath != "VipBackDish")
                    {
                        // Trace: the first call gets "500" while postPath holds another name, so
                        // postPath becomes "VipBackDish" and backDish runs again. If that call
                        // also gets "500", the guard is false and it returns. postPath is static,
                        // so its value outlives this window and is shared with every other caller
                        // that sets it.
                        postPath = "VipBackDish";
                        // This recursive call runs the whole method again, including the time
                        // check, clearing the panel, and building a new request from the current
                        // fields.
                        this.backDish();
                    }
                    // This return also runs after the retried call has finished, so the outer call
                    // adds nothing to what the inner call put in sp_zctj.
                    return;
                }

                // A null result or a JSON shape that does not match throws inside the try. It is
                // then reported as a connection failure, not as a data error.
                eVipBackDishModel result = JsonConvert.DeserializeObject<eVipBackDishModel>(resultJson);
                // A state of "0" means success. Any other state shows the message from the
                // service.
                if (result.state == "0")
                {
                    // If state is "0" but listBackDishResp is null, Count throws and the catch
                    // reports it as a connection failure.
                    if (result.listBackDishResp.Count == 0)
                    {
                        PromptBox.Show("无任何数据！");
                    }
                    else
                    {
                        // The two branches build the same row. When MealsType is 49, the name
                        // label is 95 wide instead of 100, the quantity label is 93 wide instead
                        // of 108, and the quantity is formatted with "{0:F}".
                        if (GlobalVariable.MealsType == 49)
                        {
                            // Rows keep the order of listBackDishResp, and each record becomes one
                            // horizontal panel.
                            foreach (eVipBackDishResp backDishModel in result.listBackDishResp)
                            {
                                // Tag holds the response record, so code that is handed a row can
                                // read the full record back from it. Each row is fixed at 190 by
                                // 40, with a margin of 3 on every side.
                                StackPanel sp = new StackPanel()
                                {
                                    Orientation = Orientation.Horizontal,
                                    Background = ImgConverHelper.ChangeBrush("FFFFFF"),
                                    Margin = new Thickness(3),
                                    Tag = backDishModel,
                                    Width = 190,
                                    Height = 40
                                };
                                // FontSize scales with GlobalVariable.Rates. For example, a Rates
                                // of 0.1 gives a font size of 15.2.
                                Label lbl_00 = new Label()
                                {
                                    Content = backDishModel.dishname,
                                    FontSize = 152 * GlobalVariable.Rates,
                                    Foreground = ImgConverHelper.ChangeBrush("000000"),
                                    Width = 95
                                };
                                eVipBackDishResp ls_srrti_Tag_lsbackDish = backDishModel;
                                // "{0:F}" gives two decimals for a numeric visit, so 3 shows as
                                // 3.00 in a culture that uses a period. If visit is a string, the
                                // format is ignored and the value shows unchanged.
                                Label lbl_visit = new Label()
                                {
                                    Content = String.Format("{0:F}", ls_srrti_Tag_lsbackDish.visit),
                                    FontSize = 152 * GlobalVariable.Rates,
                                    Foreground = ImgConverHelper.ChangeBrush("000000"),
                                    Width = 93,
                                    Margin = new Thickness(1, 1, 56, 1),
                                    HorizontalContentAlignment = HorizontalAlignment.Right
                                };
                                // The icon size goes through Convert.ToInt32, which rounds to the
                                // nearest whole number: with Rates 1.1, 24 × 1.1 = 26.4 gives 26.
                                // If the Getout_yellow resource is absent, the lookup returns
                                // null, ToString throws, and the catch shows the connection
                                // prompt.
                                Image img_gth = new Image()
                                {
                                    Source = ImgConverHelper.ChangeImage(Application.Current.Resources["Getout_yellow"].ToString()),
                                    Width = Convert.ToInt32(24 * GlobalVariable.Rates),
                                    Height = Convert.ToInt32(24 * GlobalVariable.Rates)
                                };//图标
                                // Children are added in this order, so the panel shows name,
                                // quantity and icon from left to right. The row joins sp_zctj only
                                // once all three are in place.
                                sp.Children.Add(lbl_00);
                                sp.Children.Add(lbl_visit);
                                sp.Children.Add(img_gth);
                                sp_zctj.Children.Add(sp);
                            }
                        }
                        else
                        {
                            // Same row layout without the 49 adjustments. visit is assigned to
                            // Content directly, so WPF shows its ToString form.
                            foreach (eVipBackDishResp ls_backDish in result.listBackDishResp)
                            {

                                StackPanel sp = new StackPanel()
                                {
                                    Orientation = Orientation.Horizontal,
                                    Background = ImgConverHelper.ChangeBrush("FFFFFF"),
                                    Margin = new Thickness(3),
                                    Tag = ls_backDish,
                                    Width = 190,
                                    Height = 40
                                };
                                Label lbl_00 = new Label()
                                {
                                    Content = ls_backDish.dishname,
                                    FontSize = 152 * GlobalVariable.Rates,
                                    Foreground = ImgConverHelper.ChangeBrush("000000"),
                                    Width = 100
                                };
                                Label lbl_visit = new Label()
                                {
                                    Content = ls_backDish.visit,
                                    FontSize = 152 * GlobalVariable.Rates,
                                    Foreground = ImgConverHelper.ChangeBrush("000000"),
                                    Width = 108,
                                    Margin = new Thickness(1, 1, 56, 1),
                                    HorizontalContentAlignment = HorizontalAlignment.Right
                                };
                                Image img_gth = new Image()
                                {
                                    Source = ImgConverHelper.ChangeImage(Application.Current.Resources["Getout_yellow"].ToString()),
                                    Width = Convert.ToInt32(24 * GlobalVariable.Rates),
                                    Height = Convert.ToInt32(24 * GlobalVariable.Rates)
                                };//图标
                                sp.Children.Add(lbl_00);
                                sp.Children.Add(lbl_visit);
                                sp.Children.Add(img_gth);
                                sp_zctj.Children.Add(sp);


                            }

                        }
                    }
                }
                else
                {
                    // Any state other than "0" leaves sp_zctj empty, because it was cleared
                    // earlier and this path adds no rows.
                    PromptBox.Show(result.message);
                }

            }
            catch (Exception)
            {
                // Every exception in the block lands here, including ones from building the UI
                // rows. The rows added before the exception stay on screen.
                PromptBox.Show("连接服务端失败！");
                return;
            }
        }
        #endregion

        #region 已经退菜的菜
        /// <summary>
        /// 退菜明细方法
        /// </summary>
        private void logsDish()
        {
            // Same time check as backDish. An inverted range stops the method before anything on
            // screen changes.
            if (Check.IsTimeTrue(dtStart, dtEnd) == false)
            {
                PromptBox.Show("结束时间不能早于开始时间！");
                return;
            }
            // This method shares the sp_zctj panel with backDish, and whichever ran last decides
            // what the panel shows.
            sp_zctj.Children.Clear();
            // The query asks the log service for dish records with state "43", limited to the
            // first page of 20 rows.
            eVipLogsModel logsDish = new eVipLogsModel()
            {
                dtStart = this.dtStart,
                dtEnd = this.dtEnd,
                type = "Dish",
                pagesize = 20,
                pageindex = 1,
                dishname = txt_zcmxDishes.Text,
                state = "43"
            };
            // The initializer above sets only the time range, type, page settings, dish name and
            // state. None of the GlobalVariable values that backDish sends are included.
            object oRequest = new
            {
                query = logsDish,
                vipip = GlobalVariable.VipServiceIp,
                vipport = GlobalVariable.VipServicePort,
            };
            try
            {
                CommonService _ = new CommonService();
                // The call goes to "VipLogs", but the retry guard records "VipLogs2". This keeps
                // its one-retry allowance separate from any other caller that uses the "VipLogs"
                // name.
                string resultJson = _.RequestInterface("VipLogs", oRequest);
                if (resultJson.ToString() == "500")
                {
                    // Because backDish records "VipBackDish" and this method records "VipLogs2",
                    // each can still retry once after the other has retried. For example, a "500"
                    // from logsDish right after backDish's retry is retried.
                    if (postPath != "VipLogs2")
                    {
                        postPath = "VipLogs2";
                        // The retried call repeats the time check, clears sp_zctj again and
                        // rebuilds the query from the current fields.
                        this.logsDish();
                    }
                    // After a retry, or a repeated "500", the method stops here without prompting.
                    return;
                }

                // As in backDish, a reply that is not valid JSON or a null result is caught below
                // and shown as a connection failure.
                eVipLogsResModel result = JsonConvert.DeserializeObject<eVipLogsResModel>(resultJson);
                // Only "0" counts as success. Any other state shows result.message and leaves the
                // cleared panel empty.
                if (result.state == "0")
                {
                    // A null VipLogsRecords list throws on Count, and the catch shows it as a
                    // connection failure.
                    List<eVipLogsListResModel> dishes = result.VipLogsRecords;
                    if (dishes.Count == 0)
                    {
                        // An empty list shows this prompt and leaves sp_zctj empty.
                        PromptBox.Show("无任何数据！");
                    }
                    else
                    {
                        // The 49 branch narrows the name and quantity labels and formats sl with
                        // "{0:F}", just as backDish does with visit.
                        if (GlobalVariable.MealsType == 49)
                        {
                            foreach (eVipLogsListResModel logsDishModel in dishes)
                            {
                                // Each row's Tag is the eVipLogsListResModel record itself.
                                StackPanel sp = new StackPanel()
                                {
                                    Orientation = Orientation.Horizontal,
                                    Background = ImgConverHelper.ChangeBrush("FFFFFF"),
                                    Margin = new Thickness(3),
                                    Tag = logsDishModel,
                                    Width = 190,
                                    Height = 40
                                };
                                // A list item is assigned to an eVipLogsModel variable here. This
                                // only compiles because eVipLogsListResModel is an eVipLogsModel,
                                // which is where sl is read from.
                                eVipLogsModel ls_srrti_Tag_lsbackDish = logsDishModel;
                                // The name is read from logsDishModel directly and the quantity
                                // through the base-typed variable. Both refer to the same object,
                                // since one type derives from the other.
                                Label lbl_00 = new Label()
                                {
                                    Content = logsDishModel.dishname,
                                    FontSize = 152 * GlobalVariable.Rates,
                                    Foreground = ImgConverHelper.ChangeBrush("000000"),
                                    Width = 95
                                };
                                // A numeric sl of 2.5 shows as 2.50 in a culture that uses a
                                // period; a string sl shows unchanged.
                                Label lbl_visit = new Label()
                                {
                                    Content = String.Format("{0:F}", ls_srrti_Tag_lsbackDish.sl),
                                    FontSize = 152 * GlobalVariable.Rates,
                                    Foreground = ImgConverHelper.ChangeBrush("000000"),
                                    Width = 93,
                                    Margin = new Thickness(1, 1, 56, 1),
                                    HorizontalContentAlignment = HorizontalAlignment.Right
                                };
                                // Icon sizing and the resource lookup are the same as in backDish,
                                // and an absent resource throws into the catch below.
                                Image img_gth = new Image()
                                {
                                    Source = ImgConverHelper.ChangeImage(Application.Current.Resources["Getout_yellow"].ToString()),
                                    Width = Convert.ToInt32(24 * GlobalVariable.Rates),
                                    Height = Convert.ToInt32(24 * GlobalVariable.Rates)
                                };//图标
                                sp.Children.Add(lbl_00);
                                sp.Children.Add(lbl_visit);
                                sp.Children.Add(img_gth);
                                sp_zctj.Children.Add(sp);
                            }

                        }
                        else
                        {
                            // In the non-49 branch the labels are 100 and 108 wide, and sl is
                            // shown through its ToString form.
                            foreach (eVipLogsListResModel logsDishModel in dishes)
                            {

                                StackPanel sp = new StackPanel()
                                {
                                    Orientation = Orientation.Horizontal,
                                    Background = ImgConverHelper.ChangeBrush("FFFFFF"),
                                    Margin = new Thickness(3),
                                    Tag = logsDishModel,
                                    Width = 190,
                                    Height = 40
                                };

                                eVipLogsModel ls_srrti_Tag_lsbackDish = logsDishModel;
                                Label lbl_00 = new Label()
                                {
                                    Content = logsDishModel.dishname,
                                    FontSize = 152 * GlobalVariable.Rates,
                                    Foreground = ImgConverHelper.ChangeBrush("000000"),
                                    Width = 100
                                };
                                Label lbl_visit = new Label()
                                {
                                    Content = ls_srrti_Tag_lsbackDish.sl,
                                    FontSize = 152 * GlobalVariable.Rates,
                                    Foreground = ImgConverHelper.ChangeBrush("000000"),
                                    Width = 108,
                                    Margin = new Thickness(1, 1, 56, 1),
                                    HorizontalContentAlignment = HorizontalAlignment.Right
                                };
                                Image img_gth = new Image()
                                {
                                    Source = ImgConverHelper.ChangeImage(Application.Current.Resources["Getout_yellow"].ToString()),
                                    Width = Convert.ToInt32(24 * GlobalVariable.Rates),
                                    Height = Convert.ToInt32(24 * GlobalVariable.Rates)
                                };//图标
                                sp.Children.Add(lbl_00);
                                sp.Children.Add(lbl_visit);
                                sp.Children.Add(img_gth);
                                sp_zctj.Children.Add(sp);
                            }

                        }
                    }
                }
                else
                {
                    PromptBox.Show(result.message);
                }

            }
            catch (Exception)
            {
                // Unlike backDish, this catch has no explicit return, but it is the last statement
                // anyway, so the method ends the same way.
                PromptBox.Show("连接服务端失败！");
            }
        }
        #endregion
    }
}
