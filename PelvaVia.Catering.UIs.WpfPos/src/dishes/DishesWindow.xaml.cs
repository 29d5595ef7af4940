/*
 * Runs the table-ordering window of a WPF point-of-sale screen. The constructor sizes the window,
 * runs the load and setup steps synchronously on the dispatcher, and hands their result code back
 * through an out parameter. On first render, the already-ordered list reloads through a delegate
 * BeginInvoke. An on-screen keyboard or twenty mnemonic search rows are then built, depending on
 * the keyboard setting. A timer tick polls a tray-ordering service for dishes sent to this table
 * and adds each through the normal add path, with table data shared through static classes such as
 * setRequestsClass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Service.Dishes;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.WpfControls;
using System.Windows.Threading;
using System.Diagnostics;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.Service.Table;
using PelvaVia.Catering.Service.Operate;
using PelvaVia.Catering.Plugger;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;
using System.Threading.Tasks;
using System.Windows.Controls.Primitives;
using System.Runtime.InteropServices;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Service.Member;
using ElectronicScale;
using System.Windows.Input.StylusPlugIns;
using System.Threading;
using System.Collections.Concurrent;
using PelvaVia.Catering.Licenses;
using Newtonsoft.Json;
namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    /// <summary>
    /// DishesWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DishesWindow : Window, IPluginHost
    {
        /// <summary>
        /// 二级分类接口
        /// </summary>
        IPlugger twoLevelCatagoryPlugin;
        private Thread threadDishesWindow4 = null;
        //菜品页码总数
        private int dishesPages = 0;
        //报表页码总数
        private int reportcategoryPages = 0;
        //菜品当前页码
        private int dishesCurentPage;
        //报表当前页码
        private int reportcategorypage;
        //是否不允许点击
        private int DengJiaoFlag = 0;
        // 菜品二级分类接口
        List<reportcategory> dishSecendList;
        //当前一级分类id
        int currentOnoLevelCategory;
        //当前二级分类id
        int currentTwoLevelCategory;
        //当前样式 -1 全都支持
        int currentClassType;
        //全部已点菜品列表 每行的label数
        int dishesListWRow = 0;
        //已点菜品列表 每行的label数
        int dishesListYRow = 0;
        //是否称重服务
        private bool biliService;
        //是否计时服务
        private bool dingeService;
        //是否无同茶菜品
        private bool noSameTea;
        //是否大于零
        private bool overZero;
        //茶位费
        private double teafei;
        //服务费
        private double servicefei;
        TextBox se;
        OrderEdit orderEdit;
        AlreadyOrderControl alreadyOrderCrl;
        PelvaVia.Catering.WpfControls.DishesCon.DishesControl DishesCtl;
        DeskClass deskClass;
        AuthorizationRequestsClass AuthorizationReturnsCls;
        /// <summary>
        /// 报表按钮类
        /// </summary>
        ButtonControlClass btnReportCategory;

        /// <summary>
        /// 菜品分类
        /// </summary>
        DishesClass dishesClass;


        MenuClass menuc;
        List<reportcategory> kdDishesOneLevelCategory = new List<reportcategory>();
        List<reportcategory> kdDishesTwoLevelCategory = new List<reportcategory>();
        /// <summary>
        /// 所有菜品数量
        /// </summary>
        List<GetDishesCountClass> dishesCountList = new List<GetDishesCountClass>();
        /// <summary>
        /// 一级报表菜品数量
        /// </summary>
        List<GetDishesTypeCountClass> dishesOneLevelCategoryCountList = new List<GetDishesTypeCountClass>();
        /// <summary>
        /// 二级报表菜品数量
        /// </summary>
        List<GetDishesTypeCountClass> dishesTwoLevelCategoryCountList = new List<GetDishesTypeCountClass>();
        /// <summary>
        /// These four selection lists start empty for each window instance, and nothing in this
        /// class fills them.
        /// </summary>
        List<disheprice> checkDishePriceList = new List<disheprice>();
        List<MenuDishesPrice> unitChoiceList = new List<MenuDishesPrice>();
        List<Remarks> remaksChoiceList = new List<Remarks>();
        List<Toppings> toppingsChoiceList = new List<Toppings>();


        List<packageDetailDishesEditCls> packageDetailDishesEditListCls;
        //全部农该的菜品 或 套餐菜品
        PelvaVia.Catering.WpfControls.DishesCon.DishesControl DishesCon;
        //已点菜品
        PelvaVia.Catering.WpfControls.DishesCon.DishesControl diShesControl;
        PelvaVia.Catering.Models.Returns.packageDetailDishesEditCls packageDetailDishesCls;
        //加菜请求对象
        PelvaVia.Catering.Models.Requests.placeOrderClass placeOrderCls;
        //套餐的点餐唯一标识
        string packagedetailed = Guid.NewGuid().ToString("N");
        /// <summary>
        /// Together with dishescClassI, this is request-building state separate from placeOrderCls;
        /// neither is assigned here.
        /// </summary>
        List<PelvaVia.Catering.Models.Requests.placeOrderClassList> placeOrderDishes;
        PelvaVia.Catering.Models.Requests.placeOrderClassList dishescClassI;

        List<PelvaVia.Catering.Models.Dishes> searchDishesInfoList = new List<Models.Dishes>();
        List<PelvaVia.Catering.Models.Dishes> ReportCategoryDishesList = new List<Models.Dishes>();
        List<PelvaVia.Catering.Models.Dishes> AllDishesList = new List<Models.Dishes>();
        JoinTablesInfo joinTablesInfo = new JoinTablesInfo();
        PelvaVia.Catering.Models.Returns.getMenuByTableModel TableAlreadyOrderReturnCls = new PelvaVia.Catering.Models.Returns.getMenuByTableModel();
        //0、已经满足授权条件可以继续操作 1、需要打开授权界面 2、不需要授权弹窗提示 
        int AuthorizationFlag;
        //0、已经成功加减菜 1、停留在点菜界面 2、已经成功结账 3、已经成功挂账 4、已经成功翻台 5、上位机修改反结账  6、修改已结账账单
        int Dishesfromflag;
        //服务器端应用程序命令  
        public PelvaViaAppCommands pelvaViaAppCommandsPoint;
        public PelvaViaAppCommands pelvaViaAppCommandsStart;
        public MenuItem menuItemStart = new MenuItem();
        public CommandBinding cbPoint = new CommandBinding();
        public CommandBinding cbStart = new CommandBinding();
        public MenuItem menuItemPoint = new MenuItem();

        //套餐内菜品
        public List<PelvaVia.Catering.Models.Returns.getDishesPackReturnsClass> PackDetailList = new List<Models.Returns.getDishesPackReturnsClass>();
        List<getCanPanOrderListReturnsClass> CanPanOrderDishes = new List<getCanPanOrderListReturnsClass>();
        /// <summary>
        /// Being a DispatcherTimer, its Tick runs on the UI thread, so the tick handler can touch
        /// controls and show dialogs without marshalling.
        /// </summary>
        DispatcherTimer CanPanTimerTime = new DispatcherTimer();
        PelvaVia.Catering.Service.Dishes.DishesOperateService dishesOperateService = new DishesOperateService();
        PelvaVia.Catering.Service.Operate.OperateService operateService = new PelvaVia.Catering.Service.Operate.OperateService();
        List<string> checkData = new List<string>();
        string mealmarkBilldetailid = "";//主账单ID用于查询闪念点菜数据库
        /// <summary>
        /// These colours are parsed once per window. ColorConverter accepts both named colours such
        /// as White and hex forms such as #RRGGBB or #AARRGGBB, and yields the same Color value for
        /// repeated use.
        /// </summary>
        Color colorWhite = (Color)ColorConverter.ConvertFromString("White");
        Color colorf2f2f2 = (Color)ColorConverter.ConvertFromString("#f2f2f2");
        Color color666666 = (Color)ColorConverter.ConvertFromString("#666666");
        Color colorFFFC6878 = (Color)ColorConverter.ConvertFromString("#FFFC6878");
        Color colorFF666666 = (Color)ColorConverter.ConvertFromString("#FF666666");
        Color colorblack = (Color)ColorConverter.ConvertFromString("black");
        Color color0f8a72 = (Color)ColorConverter.ConvertFromString("#0f8a72");
        Color colorLightGray = (Color)ColorConverter.ConvertFromString("LightGray");
        Color colord9edf7 = (Color)ColorConverter.ConvertFromString("#d9edf7");
        Color colora9cddf = (Color)ColorConverter.ConvertFromString("#a9cddf");
        Color colorb1c4c9 = (Color)ColorConverter.ConvertFromString("#b1c4c9");
        Color colorDDDDDD = (Color)ColorConverter.ConvertFromString("#DDDDDD");
        Color color333333 = (Color)ColorConverter.ConvertFromString("#333333");
        Color colorFFF96062 = (Color)ColorConverter.ConvertFromString("#FFF96062");
        List<disheprice> DPracticeTmpList = new List<disheprice>();
        /// <summary>
        /// 扫描了线上单号后产生的ftid供接口使用
        /// </summary>
        string orderNo = "";
        TextBox txtMnemonicDishesCtl = new TextBox();
        private string barCodeDishesNo = "";
        /// <summary>
        /// These barcode fields start at -1 and an empty string, and this class does not change
        /// them.
        /// </summary>
        private double barCodeQuantityOrWeightCount = -1;
        private int barCodeUnitnoproperty = -1;

        private TextBlock txtDishesNameBig;
        private TextBlock txtDishesGuqing;
        private Grid gddishesCtr;
        private Label lblJg;
        private MenuItem menuItemHelp;
        private MenuItem menuItemBack;
        private MenuItem menuItemF3;
        private MenuItem menuItemF11;
        private MenuItem menuItemPlus;
        private MenuItem menuItemSprit;
        private MenuItem menuItemF2;
        private MenuItem menuItemF6;
        private MenuItem menuItemF7;
        private MenuItem menuItemF8;
        private MenuItem menuItemMinus;
        private bool checkButton;
        private int choiceType;
        private NoOrderReminder nor;
        private bool check;
        private int _source;
        private int isOpenDeposit;
        private int depositType;
        private double depositAmount;
        private int depositStatus;
        private double deposit_amount;
        private Popup popupKeyboards;
        private TextBox focusedTextBox;
        private bool IsCanpanRun;
        private TextBox txt_Input;

        //项目名：	上位机
        //类名：	DishesWindow
        //描述：	构造函数
        public DishesWindow(DeskClass deskclass, out int fromflag, int source = 0)
        {
            // The whole body is guarded. On any exception it writes a log entry and forces
            // fromflag to 1, which by the Dishesfromflag legend means staying on the ordering
            // screen. This also keeps the out parameter assigned on every path.
            try
            {
                // _source is stored before InitializeComponent so it already holds the caller's
                // value while the window content is created.
                _source = source;
                InitializeComponent();
                // The window is fixed-size, pinned to the top-left corner and as wide as the
                // primary screen; its height is not set here.
                ResizeMode = ResizeMode.NoResize;
                Top = 0;
                Left = 0;
                Width = SystemParameters.PrimaryScreenWidth;
                deskClass = deskclass;
                // Subscribing here, before the window is shown, makes sure the first render runs
                // the focus, keyboard and already-ordered refresh steps.
                this.ContentRendered += DishesWindow_ContentRendered;
                // The constructor already runs on the UI thread, so Invoke executes the lambda at
                // once. The order matters: DishesWindowLoadsInit produces the result code, then
                // DishesWindowInit reads deskClass and tableInfoList[0], then LoadModelEntityInit
                // runs.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    ClsBatchremarkZheng();
                    Dishesfromflag = DishesWindowLoadsInit();
                    DishesWindowInit();
                    LoadModelEntityInit();
                }));
                // Unsubscribing udpmsg from the global service window's event on closing stops
                // that event from keeping a reference to this window. The static
                // autoTableStatusStarOrStop flag is also set back to true.
                Closing += new System.ComponentModel.CancelEventHandler((s, e) =>
                {
                    Global.ServiceWindow.DoWorkEvent -= udpmsg;
                    PelvaVia.Catering.Models.Returns.getfromWindowFlagClass.autoTableStatusStarOrStop = true;
                });
                // The code is copied only after all three setup steps succeed; if any of them
                // throws, the catch assigns 1 instead.
                fromflag = Dishesfromflag;
                // A second ContentRendered handler runs ExceptionalPrinterHandle with null
                // arguments on a Task, so its work does not hold up the window's first display.
                this.ContentRendered += (cro, cre) =>
                {
                    Task.Factory.StartNew(() =>
                    {
                        Global.ServiceWindow.ExceptionalPrinterHandle(null, null);
                    });
                };
                // Deposit settings are read from the static setRequestsClass last. If an earlier
                // step throws, these five fields keep their default zero values.
                isOpenDeposit = setRequestsClass.isOpenDeposit;
                depositType = setRequestsClass.depositType;
                depositAmount = setRequestsClass.depositMoney;
                depositStatus = setRequestsClass.deposit_status;
                deposit_amount = setRequestsClass.deposit_amount;
            }
            catch (Exception ex)
            {
                WriteLog("DishesWindow出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                fromflag = 1;
            }
        }//构造方法结束

        //项目名：	上位机
        //类名：	DishesWindow
        //描述：	菜品类型加载
        private void BeginInitDishesCategory()
        {
            // InitDishesCategory runs through delegate BeginInvoke, so the caller returns at once
            // and the category load finishes on another thread.
            InitDishesCategoryHandler handle = new InitDishesCategoryHandler(InitDishesCategory);
            handle.BeginInvoke(new AsyncCallback(EndInitDishesCategory), handle);
        }

        /// <summary>
        /// EndInvoke completes the asynchronous call started by the Begin method and rethrows on
        /// this callback thread any exception that InitDishesCategory raised.
        /// </summary>
        private void EndInitDishesCategory(IAsyncResult ar)
        {
            ((InitDishesCategoryHandler)ar.AsyncState).EndInvoke(ar);
        }

        //项目名：	上位机
        //类名：	DishesWindow
        //描述：	已点菜品加载
        private void BeginLoadgdAlreadyOrdersInit()
        {
            // This uses the same Begin/End delegate pattern as the category load; the
            // ContentRendered handler uses it so the already-ordered list refreshes without
            // blocking the render.
            LoadgdAlreadyOrdersInitHandler handle = new LoadgdAlreadyOrdersInitHandler(LoadgdAlreadyOrdersInit);
            handle.BeginInvoke(new AsyncCallback(EndLoadgdAlreadyOrdersInit), handle);
        }

        private void EndLoadgdAlreadyOrdersInit(IAsyncResult ar)
        {
            ((LoadgdAlreadyOrdersInitHandler)ar.AsyncState).EndInvoke(ar);
        }

        //项目名：	上位机
        //类名：	DishesWindow
        //描述：	轮询下单到相应台位的菜品
        private void CanPanTimerTime_Tick(object sender, EventArgs e)
        {
            // The catch restarts the timer as well, so an exception in one poll logs and carries
            // on instead of ending the polling.
            try
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    // Stopping first matters because ShowDialog and the service call keep the
                    // dispatcher pumping, and a running timer could then start a new tick inside
                    // this one.
                    CanPanTimerTime.Stop();
                    PelvaVia.Catering.Models.Requests.getCanPanOrderDishesClass para = new getCanPanOrderDishesClass();
                    // The request identifies the table by the tray service's LAN address and the
                    // table number held in deskClass.
                    para.computerip = deskClass.CanPanIp;//餐盘局域网
                    para.tableno = deskClass.strTableNo;
                    string msg = "";
                    string code = "";
                    PelvaVia.Catering.Models.Returns.GetCanPanOrderListReturnsClassModel cp = new PelvaVia.Catering.Service.CanPan.CanPanService().GetCanPanOrderDishes(para, false);
                    // A null response leaves code as an empty string. For example, a failed call
                    // gives code "" and the else branch then shows a message box with an empty
                    // msg.
                    if (cp != null)
                    {
                        msg = cp.msg;
                        code = cp.code;
                    }
                    // Only code "0" counts as success; any other value goes to the message box
                    // path.
                    if (code == "0")
                    {
                        CanPanOrderDishes = new List<getCanPanOrderListReturnsClass>();
                        // The response list replaces the freshly created one. A null list makes
                        // Count throw, and the outer catch then logs the error and restarts the
                        // timer.
                        CanPanOrderDishes = cp.list;
                        if (CanPanOrderDishes.Count > 0)
                        {
                            // The lblWxd click handler is called directly with null arguments,
                            // once per successful poll that returns at least one dish, before any
                            // dish is added.
                            lblWxd_MouseDown(null, null);
                            foreach (var canpanOrder in CanPanOrderDishes)
                            {
                                bool isPackage = false;
                                // Matching uses dishesno against the shared static dish list and
                                // takes the first hit. The code works on a clone of that entry
                                // rather than the entry itself.
                                var found = PelvaVia.Catering.Models.Requests.setRequestsClass.dihsesListKd.Where(o => o.dishesno == canpanOrder.dishesno).FirstOrDefault();
                                Models.Dishes dc = found != null ? (Models.Dishes)found.Clone() : null;
                                if (dc != null)
                                {
                                    BeneFitClass listBf = new BeneFitClass();
                                    // When a dish has several prices, every price whose dnid
                                    // differs from the ordered one is removed. Iterating backwards
                                    // keeps the indices of unvisited entries stable. For example,
                                    // dnids 5, 7, 9 with order dnid 7: i=2 removes 9, i=1 keeps 7,
                                    // i=0 removes 5. If no dnid matches, the list ends up empty.
                                    if (dc.dishesPrices.Count > 1)
                                    {
                                        for (int i = dc.dishesPrices.Count - 1; i >= 0; i--)
                                        {
                                            if (canpanOrder.dnid != dc.dishesPrices[i].dnid)
                                            {
                                                dc.dishesPrices.Remove(dc.dishesPrices[i]);
                                            }
                                        }
                                    }
                                    // Polled dishes are always added as non-package items, with an
                                    // empty benefit object, the count from the tray order, and 0
                                    // as the last argument.
                                    dishesTurnDishesClassGrdOrderAdd(isPackage, listBf, dc, canpanOrder.dishescount, 0);

                                    dc = null;
                                }
                                else
                                {
                                    // An unknown dish number is only logged with a localized
                                    // message; the loop goes on with the remaining orders.
                                    WriteLog(canpanOrder.dishesno + Application.Current.TryFindResource("str_Theorderitemnumberdoesnotexist").ToString());
                                }
                            }
                        }
                        CanPanOrderDishes = null;
                    }
                    else
                    {
                        // While this owned modal box is open, the timer stays stopped, because
                        // Start runs only after the dialog closes.
                        new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg)
                        {
                            ShowInTaskbar = false,
                            Owner = this
                        }.ShowDialog();
                    }
                    // Restarting here on both the success and the failure branch keeps polling
                    // going whatever the service returned.
                    CanPanTimerTime.Start();//计时开关不管成功失败，继续计时
                }));
            }
            catch (Exception ex)
            {
                CanPanTimerTime.Start();//计时开关不管成功失败，继续计时
                WriteLog("CanPanTimerTime_Tick出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        //项目名：	上位机
        //类名：	DishesWindow
        //描述：	窗体出现，创建虚拟键盘，刷新已点菜品
        private void DishesWindow_ContentRendered(object sender, EventArgs e)
        {
            try
            {
                // The window is re-enabled on render. Focus then goes to the search box when a
                // full keyboard is in use, or to txt_focus400 when the on-screen keyboard will be
                // used.
                this.IsEnabled = true;
                if (Public.isFullKeyboard)
                {
                    DishesNoToSearch.Focus();
                }
                else
                {
                    txt_focus400.Focus();
                }
                //刷新已点菜品列表
                BeginLoadgdAlreadyOrdersInit();

                // BeginInvoke queues this work to run after the handler returns, so the keyboard
                // and rows are built while the already-ordered reload may still be running.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    windowTitleControl1.logo1.Visibility = Visibility.Visible;
                    if (!Public.isFullKeyboard)
                    {
                        // The on-screen keyboard is attached to the search box only when no full
                        // keyboard is configured, which matches the focus choice above.
                        CreateKeyboards(DishesNoToSearch);
                    }

                    // Intelligent-ordering data carried by the table is applied with a first
                    // argument of 0, but only when the data is present and not empty.
                    if (deskClass != null && deskClass.data != null && deskClass.data.Count() > 0)
                    {
                        IntelligenceTypeInfrastru_DoGetIntelligenceWorkEvent(0, deskClass.data);
                    }

                    if (Public.isFullKeyboard)
                    {
                  
                        // Twenty rows, indices 0 to 19, are created. Each is registered as
                        // MnemonicDishesCtl0 to MnemonicDishesCtl19 in gdDishes' name scope, so it
                        // can be found by name. Mouse down and touch down share one handler, and
                        // each control gets its own new grid row at index i.
                        for (int i = 0; i <= 19; i++)
                        {
                            MnemonicDishesControl mnemonicDishesCtl = new MnemonicDishesControl();
                            this.gdDishes.RegisterName("MnemonicDishesCtl" + i, mnemonicDishesCtl);
                            mnemonicDishesCtl.MouseLeftButtonDown += new MouseButtonEventHandler(MnemonicDishesCtl_MouseDown);
                            mnemonicDishesCtl.TouchDown += new EventHandler<TouchEventArgs>(MnemonicDishesCtl_MouseDown);
                            mnemonicDishesCtl.MouseDoubleClick += MnemonicDishesCtl_MouseDoubleClick;
                            mnemonicDishesCtl.PreviewKeyDown += new KeyEventHandler(MnemonicDishesCtl_PreviewKeyDown);
                            this.gdDishes.RowDefinitions.Add(new RowDefinition());
                            this.gdDishes.Children.Add(mnemonicDishesCtl);
                            Grid.SetRow(mnemonicDishesCtl, i);
                        }
                    }
                }));
            }
            catch (Exception ex)
            {
                WriteLog("DishesWindow_ContentRendered出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        //项目名：	上位机
        //类名：	DishesWindow
        //描述：	刷新菜品列表
        public bool refreshDishesWindow(int source = 0)
        {
            // _source is updated, then data reloads and the display re-initialises.
            // DishesWindowLoads catches its own errors and drops the load result code, so failures
            // inside it are logged there while this method still returns true. Only an exception
            // from DishesWindowInit returns false.
            try
            {
                _source = source;
                DishesWindowLoads();
                DishesWindowInit();
                return true;
            }
            catch (Exception ex)
            {
                WriteLog("refreshDishesWindow出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return false;
            }
        }

        //项目名：	上位机
        //类名：	DishesWindow
        //描述：	菜品页面初始化
        private void DishesWindowInit()
        {
            // The static dateTimeEnd is stamped with the current time each time the page is
            // initialised.
            PelvaVia.Catering.Models.Returns.getfromWindowFlagClass.dateTimeEnd = DateTime.Now;
            // The Tags keep the raw table number and name, and the Content shows both. For
            // example, table A01 named Hall displays A01/Hall, while an empty name displays just
            // A01.
            lblFtNo.Tag = deskClass.strTableNo;
            lblFtName.Tag = deskClass.strTableName;
            if (!string.IsNullOrEmpty(deskClass.strTableName))
            {
                lblFtNo.Content = deskClass.strTableNo + "/" + deskClass.strTableName;
            }
            else
            {
                lblFtNo.Content = deskClass.strTableNo;
            }
            // The second-level category resets to 0 and the class type to -1, which the field's
            // comment says means all types are supported.
            currentTwoLevelCategory = 0;
            currentClassType = -1;
            // When checkButton is set, the table-number Tag is replaced by the first entry in
            // tableInfoList, while the displayed content stays as set above.
            if (checkButton)
            {
                lblFtNo.Tag = setRequestsClass.tableInfoList[0].tableno;
            }

            // For joined (1) or split (2) tables whose first entry has status 2, a modal timeout
            // notice appears once the minutes since its datetime exceed Public.lengthtime. For
            // example, with lengthtime 120 and a start time 130 minutes ago, the notice shows.
            // This part sits outside the try, so a bad date string throws to the caller.
            switch (Public.choosedishesflag)
            {
                //普通台位
                case 0:
                    break;
                //拼桌
                case 1:
                //拆台
                case 2:
                    if (setRequestsClass.tableInfoList[0].status != 1)
                    {
                        if (setRequestsClass.tableInfoList[0].status == 2)
                        {
                            if ((DateTime.Now - DateTime.Parse(setRequestsClass.tableInfoList[0].datetime)).TotalMinutes > Public.lengthtime)
                            {
                                new MsgBox(Application.Current.TryFindResource("str_Mealtimeoutreminder").ToString(), string.Format(Application.Current.TryFindResource("str_Thediningtimehasbeenmorethan0minutesthemenuitemhasbeendisabledOnlydishesoutsidethemealcanbeordered").ToString(), Public.lengthtime), MsgBoxButton.OK, 3)
                                {
                                    Topmost = true,
                                    ShowInTaskbar = false,
                                }.ShowDialog();
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
            // Any exception here is swallowed, so an empty tableInfoList simply leaves the
            // guest-count and bill-number labels unchanged.
            try
            {
                switch (Public.choosedishesflag)
                {
                    //普通台位
                    case 0:
                        // Normal tables and unknown flags show member, while joined and split
                        // tables show peopelemember.
                        lblNumber.Content = PelvaVia.Catering.Models.Requests.setRequestsClass.tableInfoList[0].member;
                        break;
                    //拼桌
                    case 1:
                    //拆台
                    case 2:
                        lblNumber.Content = PelvaVia.Catering.Models.Requests.setRequestsClass.tableInfoList[0].peopelemember;
                        break;
                    default:
                        lblNumber.Content = PelvaVia.Catering.Models.Requests.setRequestsClass.tableInfoList[0].member;
                        break;
                }
                lblBillNos.Text = PelvaVia.Catering.Models.Requests.setRequestsClass.tableInfoList[0].billno;
            }
            catch (Exception)
            {
            }
        }

        //项目名：	上位机
        //类名：	DishesWindow
        //描述：	菜品窗体加载
        private void DishesWindowLoads()
        {
            // Load steps run in order: DishesWindowLoadsInit, whose result is discarded here, then
            // entity setup, then the dish grid. The grid uses the shared dish list, column count
            // and page size, starts on page 1 and passes zeros for the last two arguments. Unlike
            // the constructor path, the already-ordered list reloads synchronously at the end.
            // Errors are logged and not rethrown.
            try
            {
                DishesWindowLoadsInit();
                LoadModelEntityInit();
                LoadGridDishes(PelvaVia.Catering.Models.Requests.setRequestsClass.dihsesListKd, PelvaVia.Catering.Models.Requests.setRequestsClass.colnumber, PelvaVia.Catering.Models.Requests.setRequestsClass.dishesPageSize, 1, 0, 0);
                LoadgdAlreadyOrdersInit();
            }
            catch (Exception ex)
            {
                WriteLog("DishesWindowLoads出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
    }
}
