/*
 * Holds the state of the quick-sale settlement window and builds it, with one method that turns
 * function codes into localized captions. The constructor runs before the window appears. It
 * adjusts shared dish price data for the isZuoJiaZhang mode, picks the payment methods, wires
 * control events and reads optional layout sizes from app settings. From those sizes it builds the
 * category, remark and dish grids. Two ContentRendered handlers do the later work once the window
 * is drawn: shift and standby checks, an optional deposit line, a fixed function panel for
 * isZuoJiaZhang, and a background printer check. The fields hold the working state that the
 * class's handlers read and change while an order is settled.
 */
using System.Linq;
using System.Collections.Generic;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Threading;
using Newtonsoft.Json;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.FastFood;
using PelvaVia.Catering.FastFood.FastFood;
using PelvaVia.Catering.FastFood.FastFoodControl;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.BuyAgainModel;
using PelvaVia.Catering.Models.Config;
using static PelvaVia.Catering.Models.KCModelsClass;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service.FastFood;
using PelvaVia.Catering.Service.Trade;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.UIs.WpfPos._AppCode;
using PelvaVia.Catering.UIs.WpfPos._AppCode.Print;
using PelvaVia.Catering.WpfControls.Infrastructure;
using PelvaVia.Catering.WpfControls;


namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    public partial class SettleAccountsKCMain : Window, PelvaVia.Catering.Plugger.IPluginHost
    {
        //批次下标
       private List<GroupModel> groupList = new List<GroupModel>() { new GroupModel(){ packid="0",Price=0d} };
        //选中菜单菜品集合 重复菜品数量集合
        //选中的时候多少个菜
        private List<GetDishesCountClass> GetDishesCountListCls = new List<GetDishesCountClass>();
        //选中的分类 分类是哪些菜
        private List<GetDishesTypeCountClass> GetDishesTypeCountListCls = new List<GetDishesTypeCountClass>();
        //二级菜单
        private List<reportcategory> twoDishesCategoryList = new List<reportcategory>();
        //二级菜单点击菜品次数
        private List<GetDishesTypeCountClass> twoDishesCategoryCountList = new List<GetDishesTypeCountClass>();
        //买单优惠备注
        private string MDLY = "";
        //支付宝实收
        private double alipayprice = -1;
        //实际优惠券金额集合
        private double couponsprice = -1;
        /// <summary>
        /// These coupon and points amounts start at -1, like alipayprice and couponsprice above, so
        /// until something assigns a real amount a reader sees -1 rather than a plausible zero.
        /// </summary>
        private double membercouponsprice = -1;
        private double memberintegralprice = -1;
        private double papercouponsprice = -1;
        private double tiktokcouponsprice = -1;
        private double enableCouponPrice = -1;
        //菜单信息
        public getMenuByTableModel SAM_MenuModel = new getMenuByTableModel();
        //选择券值
        public List<couponsusedClass> cpqList = new List<couponsusedClass>();
        //已使用的优惠券
        private List<couponsusedClass> UsedCqpList = new List<couponsusedClass>();
        //反结账优惠卷数据
        private List<couponsusedClass> FanJiecouponsused = new List<couponsusedClass>();


        //订单备注
        private string Remarks = "";
        //获取已上传实体卡串码或二维码
        private List<string> listMemCard = new List<string>();

        //已打印订单只有完成当前结账，返回前台，才能关闭前台
        private bool IsCanBack = true;
        //录入状态颜色
        private Brush brushdf5143 = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#df5143"));
        //异常录入状态颜色
        private Brush brushf6f913 = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f6f913"));
        //未进行录入状态颜色
        private Brush brushWhite = new SolidColorBrush((Color)ColorConverter.ConvertFromString("White"));


        //菜品分类按钮行数
        private int KCDishesTypeRows = 1;
        //菜品分类按钮列数
        private int KCDishesTypeColumns = 5;
        //菜品分类按钮高度
        private int KCDishesTypeButtonHeight = 55;
        //菜品按钮行数
        private int KCDishesPanelRows = 4; //菜品按钮列数
        /// <summary>
        /// The trailing comment on the line above labels this column count. With the default rows
        /// it gives 4 × 5 = 20 dish cells, and the constructor stores that product in
        /// KCDishesPanelRowColsCount.
        /// </summary>
        private int KCDishesPanelColumns = 5;
        //备注按钮行数
        private int KCNotePanelRows = 1;
        //备注按钮列数
        private int KCNotePanelColumns = 5;
        //备注按钮高度
        private int KCNotePanelButtonHeight = 55;
        //代金券支付数量
        private int voucherCount = 1;
        //消耗整单优惠券时优惠金额
        private double couponspriceYouhuiMoney = -1;
        /// <summary>
        /// These pair with couponspriceYouhuiMoney and start at -1 in the same way.
        /// </summary>
        private double membercouponspriceYouhuiMoney = -1;
        private double tiktokcouponspriceYouhuiMoney = -1;

        /// <summary>
        /// These are raw Color values parsed once through ColorConverter, unlike the Brush fields
        /// above, so they must be wrapped in a brush such as SolidColorBrush before being assigned
        /// to a WPF Brush property.
        /// </summary>
        private Color colorblack = (Color)ColorConverter.ConvertFromString("black");
        private Color colorWhite = (Color)ColorConverter.ConvertFromString("White");
        private Color colorLightGray = (Color)ColorConverter.ConvertFromString("LightGray");
        private Color color666666 = (Color)ColorConverter.ConvertFromString("#666666");
        private Color colorf2f385 = (Color)ColorConverter.ConvertFromString("#f2f385");
        private Color colorc6c6c6 = (Color)ColorConverter.ConvertFromString("#c6c6c6");
        private Color coloreee442 = (Color)ColorConverter.ConvertFromString("#eee442");
        private Color colorfd6d52 = (Color)ColorConverter.ConvertFromString("#fd6d52");
        private Color colord1482e = (Color)ColorConverter.ConvertFromString("#d1482e");
        private Color color1FAE92 = (Color)ColorConverter.ConvertFromString("#1FAE92");
        private int rcRemarkListPage = 1;//rcRemark下拉列表页码
        /// <summary>
        /// These working lists for categories, rcRemark entries and toppings start empty with each
        /// window instance.
        /// </summary>
        private List<reportcategory> reportcategoryYiJiTmpList = new List<reportcategory>();
        private List<reportcategory.rcRemark> rcRemarkTmpList = new List<reportcategory.rcRemark>();
        private List<rcRemarkAndTopping> typeListRT = new List<rcRemarkAndTopping>();
        private List<Toppings> toppingList = new List<Toppings>();
        private List<Toppinggroups> toppinggroupslist = new List<Toppinggroups>();
        /// <summary>
        /// Each window instance gets two separate 32-character identifiers when its fields
        /// initialise; format "N" drops the hyphens of a Guid.
        /// </summary>
        private string packagedetailed = Guid.NewGuid().ToString("N");
        private string Indexpackagedetailed = Guid.NewGuid().ToString("N");
        private int OperateType = -1;
        private string Operateremark = "";
        private string accreditNos = "";
        /// <summary>
        /// activityId starts at -1 and the object is never null, so SelectionActivityInfo's members
        /// can be read before any activity is assigned.
        /// </summary>
        private ActivityInfo SelectionActivityInfo = new ActivityInfo() { activityId = -1 };
        private string DiscountRemark = "";
        private BuyAgainBean BuyAgainBeanCls = new BuyAgainBean();
        private BuyAgainShow BuyAgainShowCls = new BuyAgainShow();
        private string BackSettleAccountRemark = "";
        /// <summary>
        /// The bill number comes from KCFunctionClass.GetTimestamp once, at construction, and stays
        /// fixed unless it is reassigned later.
        /// </summary>
        private string KCBillno = KCFunctionClass.GetTimestamp();
        private int MenuId = -1;
        private KC_GuaDan KCGuaDanIndex = new KC_GuaDan();
        private bool OrderEditMouseLeftButtonUp = true;
        private bool OrderEditMouseRightButtonUp = true;
        private string OpenID_PayCode = "";
        private string PreBillCardNumber = "";
        private string groupName = "";
        /// <summary>
        /// This is copied from the constructor's MainFunctionType. With 1, the window loads the
        /// configured payment list and the configured business type. Any other value installs a
        /// single staff-meal payment and fixes the type at 1. Only 0 also selects shortcut menu
        /// window 10.
        /// </summary>
        private int MainFunctionTypeInt = 1;
        private List<MenuDishesPrice> unitChoiceList = new List<MenuDishesPrice>();
        private List<PelvaVia.Catering.Models.Remarks> remaksChoiceList = new List<PelvaVia.Catering.Models.Remarks>();
        private List<Toppings> toppingsChoiceList = new List<Toppings>();
        private List<disheprice> DPracticeTmpList = new List<disheprice>();
        private List<KCToppingDetailControl> toppingsList = new List<KCToppingDetailControl>();
        private List<PelvaVia.Catering.FastFood.FastFoodControl.OrderControl> beizhuList = new List<PelvaVia.Catering.FastFood.FastFoodControl.OrderControl>();
        private string barCodeDishesNo = "";
        private double barCodeQuantityOrWeightCount = -1;
        private int barCodeUnitnoproperty = -1;
        private List<disheprice> dishepriceList = new List<disheprice>();
        /// <summary>
        /// Each window creates its own FastFoodService and TradeService instances together with its
        /// fields.
        /// </summary>
        private FastFoodService fastFoodService = new FastFoodService();
        private TradeService tradeService = new TradeService();
        private List<string> selectPromotionList = new List<string>();
        private bool DishesMenu_LoadBool = true;
        /// <summary>
        /// The default "1" is overwritten in the constructor by the KCBusinessType config value,
        /// which is read with "1" passed as its fallback.
        /// </summary>
        private string kcBusinessType = "1";
        private string gzBillId = "";
        private int mobilePayBackState = -999;
        private int MemberPayValidResult = -2;
        private string classType = "0";
        /// <summary>
        /// This starts as "0", the same string as the packid of the single entry that groupList
        /// starts with.
        /// </summary>
        private string selectGroupIndex = "0";
        /// <summary>
        /// DishesMenu_LoadBoolTmp is stored in DishesMenu_LoadBool. MainFunctionType chooses the
        /// payment setup and the shortcut menu window. isZuoJiaZhang = 1 clears dish offers, keeps
        /// only some payment types and, after rendering, swaps in a fixed function panel.
        /// isZuoJiaZhang = 0 is the only value that allows the deposit line.
        /// </summary>
        public SettleAccountsKCMain(bool DishesMenu_LoadBoolTmp = true, int MainFunctionType = 1, int isZuoJiaZhang = 0)
        {
            // In the isZuoJiaZhang mode, every price entry of every dish in
            // setRequestsClass.dihsesListKd gets specialOffer and limitnum set to 0. The objects
            // are changed in place, so anything else holding that list sees the zeroed values.
            // This step runs before InitializeComponent and outside any try block.
            if (setRequestsClass.dihsesListKd != null && setRequestsClass.dihsesListKd.Count > 0 && isZuoJiaZhang==1)
            {
                foreach (var item in setRequestsClass.dihsesListKd)
                {
                    foreach (var dishPrice in item.dishesPrices)
                    {
                        dishPrice.specialOffer = 0;
                        dishPrice.limitnum = 0;
                    }
                }
            }
            kcBusinessType = Global.GetConfigValue("KCBusinessType", "1");
            this.isZuoJiaZhang = isZuoJiaZhang;
            MainFunctionTypeInt = MainFunctionType;
            // The shared ShortcutMenu.CurrentShortcutMenuWindow is set before the controls exist:
            // 10 for the card-sale menu (0), otherwise 2.
            if (MainFunctionTypeInt == 0)//售卡菜单
            {
                _AppCode.ShortcutMenu.CurrentShortcutMenuWindow = 10;
            }
            else
            {
                _AppCode.ShortcutMenu.CurrentShortcutMenuWindow = 2;
            }
            // InitializeComponent creates the XAML-named controls such as payMethod1, keyboard1,
            // FunctionCtl and the grids. Every use of them below has to come after this call, or
            // those fields would still be null.
            InitializeComponent();

            // Each construction gives the payment control a fresh empty list, which one of the two
            // branches below then fills.
            payMethod1.paylist = new List<payment>();
            payMethod1.MainFunctionTypeInt = MainFunctionTypeInt;
            payMethod1.isZuoJiaZhang = isZuoJiaZhang;
            try
            {
                string Message;
                string MessageStaffByWorkIn;
                // If GetPaymentList or anything else in this block throws, the empty catch leaves
                // paylist with whatever was added so far, possibly nothing, and construction
                // carries on. The two out messages are not used afterwards.
                var paymentList = Api.GetPaymentList(out Message, out MessageStaffByWorkIn, true);
                if (MainFunctionTypeInt == 1)
                {
                    if (isZuoJiaZhang == 0)
                    {
                        payMethod1.paylist.AddRange(paymentList);
                    }
                    else
                    {
                        // Outside isZuoJiaZhang 0, only payments whose pmtype is 1, 12, 8, 9 or 10
                        // are kept. The count is logged only in this sale mode.
                        payMethod1.paylist.AddRange(paymentList.Where(s => s.pmtype == 1 || s.pmtype == 12 || s.pmtype == 8 || s.pmtype == 9 || s.pmtype == 10).ToList());
                    }
                    Api.WriteLog("支付方式个数：", payMethod1.paylist.Count.ToString());
                }
                else
                {
                    // In the other modes the list holds just this one entry: the cash pmid with
                    // the localized str_StaffMealOrder caption. TryFindResource returns null for a
                    // missing key, so ToString would then throw into the empty catch and leave the
                    // list empty.
                    payMethod1.paylist.Add(new payment()
                    {
                        pmid = PelvaVia.Catering.UIs.PublicForms.PublicClass.Cash_Pmid,
                        pmname = System.Windows.Application.Current.TryFindResource("str_StaffMealOrder").ToString(),
                        pmnamesp = "",
                        pmno = "",
                        pmtype = 1,
                        pmsystypeflag = 1,
                        isnoCashboxflag = 1,
                        isnochangeflag = 1,
                        isnoinvoiceflag = 1,
                        isnoshishouflag = 1,
                        shishoupercent = 100,
                        order = 1,
                        money = 1,
                        shishoutype = new Nullable<int>(0),
                        istipping = 1,
                    });
                    // The loops remove definitions from the last index down to 1 so that removals
                    // do not shift the indexes still to be visited. A grid1 with 3 rows and 2
                    // columns ends with 1 of each. A grid with 0 or 1 definitions is left as it
                    // is, and a missing grid1 is skipped.
                    Grid g1 = payMethod1.FindName("grid1") as Grid;
                    if (g1 != null)
                    {
                        for (int i = g1.RowDefinitions.Count - 1; i > 0; i--)
                        {
                            g1.RowDefinitions.Remove(g1.RowDefinitions[i]);
                        }
                        for (int i = g1.ColumnDefinitions.Count - 1; i > 0; i--)
                        {
                            g1.ColumnDefinitions.Remove(g1.ColumnDefinitions[i]);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // The window is made non-resizable and exactly as wide as the primary screen; its
            // height is not set here.
            ResizeMode = System.Windows.ResizeMode.NoResize;
            Width = System.Windows.SystemParameters.PrimaryScreenWidth;
            DishesMenu_LoadBool = DishesMenu_LoadBoolTmp;

            // These handlers can only be attached once InitializeComponent has run.
            // FunctionCtl_CellClick serves both CellClick and TouchDown. SettleAccountsMain_Loaded
            // runs when the window loads, after this constructor has returned.
            keyboard1.NumClick += new KeyboardControl.NumClickHandler(Keyboard1_NumClick);
            payMethod1.CellClick += new PayMethodControl.CellClickHandler(PayMethod1_CellClick);
            FunctionCtl.CellClick += new FunctionControl.CellClickHandler(FunctionCtl_CellClick);
            FunctionCtl.TouchDown += FunctionCtl_CellClick;
            menuControl.ChangeMenu += this.IsCanClose;
            this.Loaded += new RoutedEventHandler(SettleAccountsMain_Loaded);
            
            
            try
            {
                // Each layout key is optional, and a missing key keeps the field default. A
                // present but non-numeric value makes int.Parse throw. That skips every later step
                // in this try block, including the grid building and category buttons, and only
                // logs the error.
                if (System.Configuration.ConfigurationManager.AppSettings["KCDishesTypeRows"] != null)
                {
                    KCDishesTypeRows = int.Parse(System.Configuration.ConfigurationManager.AppSettings["KCDishesTypeRows"]);
                }
                if (System.Configuration.ConfigurationManager.AppSettings["KCDishesTypeColumns"] != null)
                {
                    KCDishesTypeColumns = int.Parse(System.Configuration.ConfigurationManager.AppSettings["KCDishesTypeColumns"]);
                }
                if (System.Configuration.ConfigurationManager.AppSettings["KCDishesTypeButtonHeight"] != null)
                {
                    KCDishesTypeButtonHeight = int.Parse(System.Configuration.ConfigurationManager.AppSettings["KCDishesTypeButtonHeight"]);
                }
                if (System.Configuration.ConfigurationManager.AppSettings["KCDishesPanelRows"] != null)
                {
                    KCDishesPanelRows = int.Parse(System.Configuration.ConfigurationManager.AppSettings["KCDishesPanelRows"]);
                }
                if (System.Configuration.ConfigurationManager.AppSettings["KCDishesPanelColumns"] != null)
                {
                    KCDishesPanelColumns = int.Parse(System.Configuration.ConfigurationManager.AppSettings["KCDishesPanelColumns"]);
                }
                if (System.Configuration.ConfigurationManager.AppSettings["KCNotePanelRows"] != null)
                {
                    KCNotePanelRows = int.Parse(System.Configuration.ConfigurationManager.AppSettings["KCNotePanelRows"]);
                }
                if (System.Configuration.ConfigurationManager.AppSettings["KCNotePanelColumns"] != null)
                {
                    KCNotePanelColumns = int.Parse(System.Configuration.ConfigurationManager.AppSettings["KCNotePanelColumns"]);
                }
                if (System.Configuration.ConfigurationManager.AppSettings["KCNotePanelButtonHeight"] != null)
                {
                    KCNotePanelButtonHeight = int.Parse(System.Configuration.ConfigurationManager.AppSettings["KCNotePanelButtonHeight"]);
                }
                // In normal sale mode, KCBusinessType "1" gives settxtbKCTypeName(1) and "2" gives
                // 3. Any other value passes KCInOrOut through, or 1 when that key is absent. A
                // non-numeric KCInOrOut throws from Convert.ToInt32 into the catch below.
                if (MainFunctionTypeInt == 1)
                {
                    if (kcBusinessType == "1")
                    {
                        settxtbKCTypeName(1);
                    }
                    else if (kcBusinessType == "2")
                    {
                        settxtbKCTypeName(3);
                    }
                    else
                    {
                        if (System.Configuration.ConfigurationManager.AppSettings["KCInOrOut"] != null)
                        {
                            int kcType = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings["KCInOrOut"]);
                            settxtbKCTypeName(kcType);
                        }
                        else
                        {
                            settxtbKCTypeName(1);
                        }
                    }
                }
                else
                {
                    // In the other modes the type is fixed at 1. The drop-down arrow is hidden and
                    // the KCType handlers are detached, so the type cannot be changed; -= has no
                    // effect if a handler was not attached.
                    settxtbKCTypeName(1);
                    imgXiaLa.Visibility = System.Windows.Visibility.Hidden;
                    KCType.MouseLeftButtonDown -= KCType_MouseLeftButtonUp;
                    KCType.TouchDown -= KCType_MouseLeftButtonUp;
                }
                // The height is button height × rows, 55 × 1 = 55 with the defaults. The new
                // definitions are appended to any that the XAML already declares.
                grdreportcategory.Height = KCDishesTypeButtonHeight * KCDishesTypeRows;
                for (Int32 i = 0; i <= KCDishesTypeRows - 1; i++)
                {
                    grdreportcategory.RowDefinitions.Add(new RowDefinition());
                }
                for (Int32 i = 0; i <= KCDishesTypeColumns - 1; i++)
                {
                    grdreportcategory.ColumnDefinitions.Add(new ColumnDefinition());
                }

                // The remark grid is sized the same way, 55 × 1 = 55 by default.
                grdremark.Height = KCNotePanelButtonHeight * KCNotePanelRows;
                for (Int32 i = 0; i <= KCNotePanelRows - 1; i++)
                {
                    grdremark.RowDefinitions.Add(new RowDefinition());
                }
                for (Int32 i = 0; i <= KCNotePanelColumns - 1; i++)
                {
                    grdremark.ColumnDefinitions.Add(new ColumnDefinition());
                }

                // The dish grid gets the screen height left after the fixed amounts 70, 20 and 180
                // and the two button grids. On a 1080-pixel screen with the defaults that is 1080
                // − 270 − 55 − 55 = 700. A remainder of zero or less sets the height to 0.
                if ((SystemParameters.PrimaryScreenHeight - 70 - 20 - 180 - grdreportcategory.Height - grdremark.Height) > 0)
                {
                    grdDishes.Height = SystemParameters.PrimaryScreenHeight - 70 - 20 - 180 - grdreportcategory.Height - grdremark.Height;
                }
                else
                {
                    grdDishes.Height = 0;
                }
                for (Int32 i = 0; i <= KCDishesPanelRows - 1; i++)
                {
                    grdDishes.RowDefinitions.Add(new RowDefinition());
                }
                for (Int32 i = 0; i <= KCDishesPanelColumns - 1; i++)
                {
                    grdDishes.ColumnDefinitions.Add(new ColumnDefinition());
                }
                // With the defaults this is 4 × 5 = 20 cells.
                KCDishesPanelRowColsCount = KCDishesPanelRows * KCDishesPanelColumns;
                // Each cell gets an empty DishesClass through grdDishesAddVoid. BeginInvoke only
                // queues the calls on the dispatcher, so the cells are added after the constructor
                // returns, in row-major order, e.g. (0,0), (0,1) … (3,4).
                for (int rows = 0; rows < KCDishesPanelRows; rows++)
                {
                    for (int cols = 0; cols < KCDishesPanelColumns; cols++)
                    {
                        grdDishes.Dispatcher.BeginInvoke(new DelegateDishesCtlVoid(grdDishesAddVoid), new DishesClass(), rows, cols);
                    }
                }

                // One RadioButton is made per category cell and registered as rad_{row}_{col},
                // e.g. rad_0_2, so FindName can locate it. Only the top-left button gets content:
                // the localized "All" caption with Tag 0, checked and focused. The rad field is
                // overwritten on each pass and ends up holding the last button created.
                for (int i = 0; i < grdreportcategory.RowDefinitions.Count; i++)
                {
                    for (int j = 0; j < grdreportcategory.ColumnDefinitions.Count; j++)
                    {

                        rad = new System.Windows.Controls.RadioButton();
                        rad.Style = (System.Windows.Style)this.FindResource("rabtn_Rc");
                        rad.Click += new RoutedEventHandler(Rad_Click);
                        rad.TouchDown += Rad_Click;
                        if (i == 0 && j == 0)
                        {
                            rad.Content = System.Windows.Application.Current.TryFindResource("str_All").ToString(); ;
                            rad.Tag = 0;
                            rad.IsChecked = true;
                            rad.Focus();
                        }

                        grdreportcategory.RegisterName("rad_" + i + "_" + j, rad);
                        Grid.SetRow(rad, i);
                        Grid.SetColumn(rad, j);
                        grdreportcategory.Children.Add(rad);
                    }
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("SettleAccountsKCMain出错", ex.Message + ex.StackTrace);
            }
            // udpmsg is subscribed to the shared service window's event and removed again on
            // Closing. Otherwise that long-lived object would keep calling into a closed window
            // and keep it reachable.
            Global.ServiceWindow.DoWorkEvent += udpmsg;
            Closing += (s, e) => { Global.ServiceWindow.DoWorkEvent -= udpmsg; };


            // ContentRendered fires after the window first draws. When ShowShifeToClose returns
            // false, shiftflag is at least 1 and stid is 0, OpenWorkType is asked. If it returns
            // false, the return leaves this whole handler, so the standby, deposit and
            // isZuoJiaZhang panel steps below are all skipped.
            ContentRendered += (s, e) =>
            {
                if (!ShowShifeToClose())
                {
                    if (Public.shiftflag >= 1 && Public.stid == 0)
                    {
                        if (OpenWorkType())
                        {
                            try
                            {
                                // Errors while updating the title's login and work-type text are
                                // swallowed, so they cannot stop the rest of this handler.
                                new WindowTitleControlService().SetUserLoginNameAndWorkType(BasicsStaticInformationClass.GetLoginNameAndWorkType());
                            }
                            catch { }
                        }
                        else
                        {
                            return;
                        }
                    }
                    // Setting byjflag to 2 after OpenStandbyGold keeps this branch from running
                    // again while the shared flag stays 2.
                    if (Public.OpenShiftType == 1 && Public.byjflag == 1)
                    {
                        OpenStandbyGold();
                        Public.byjflag = 2;
                    }
                }
                // A deposit line is added only when isZuoJiaZhang is 0, deposits are enabled,
                // SAM_MenuModel.paylines is 0 and isFanJie is false. The control gets 0 when
                // KcDefaultOrderNumber is 0, otherwise Public.DepositAmount.
                if (isZuoJiaZhang == 0 && Public.IsOpenDeposit == 1 && SAM_MenuModel.paylines == 0 && !isFanJie)
                {
                    if (Public.KcDefaultOrderNumber == 0)
                    {
                        depositControl = new UserControls.DepositControl(0);
                    }
                    else
                    {
                        depositControl = new UserControls.DepositControl(Public.DepositAmount);
                    }
                    depositControl.ChaHao += new EventHandler(DepositControlDelete);
                    // Index 0 puts the deposit control ahead of the existing children of gdsp.
                    gdsp.Children.Insert(0, depositControl);
                    //计算合计金额
                    CalculateDeposit();
                    // The deposit is added on top of what CalculateDeposit left in both displays.
                    // For example, a total of 30.00 and a deposit of 5 become "35.00" with the
                    // "f2" format. double.Parse throws if either shown text is not a number.
                    Txtbtotalconsume.Text = (double.Parse(Txtbtotalconsume.Text) + depositControl.DepositAmount).ToString("f2");
                    lbSurplus.Content = (double.Parse(lbSurplus.Content.ToString()) + depositControl.DepositAmount).ToString("f2");
                    WriteLog("客显开关：" + Public.GuestDisplay.ToString() + ", 发送数据：" + Txtbtotalconsume.Text);
                    // The customer display receives the new total text only when
                    // Public.GuestDisplay is on; the switch state and the text are logged either
                    // way.
                    if (Public.GuestDisplay)
                    {
                        ElectronicEquipment.GuestDisplay.GuestDisplayService.Instance.SendData(Txtbtotalconsume.Text);
                    }
                }
                // In the isZuoJiaZhang mode the function panel becomes a fixed 3 × 3 page. Codes
                // 00, 01 and 06 fill row 0, codes 11, 13 and 12 fill row 1, and codes 09 and 14
                // fill row 2. The ninth cell is left blank, and the captions come from
                // getLabelName.
                if (isZuoJiaZhang== 1)
                {
                    var funConfig = new FunctionControlConfigViewModel()
                    {
                        col = 3,
                        row = 3,
                        page = 1,
                        data = new List<FunctionControlConfigDataViewModel>
                        {
                            new FunctionControlConfigDataViewModel()
                            {
                                 background = "#6fa6bb",col = 0,colSpan = 1,fontSize = 18,page = 1,row = 0,rowSpan = 1,pluginName = "functionControl",command="",data = "00",viewName = getLabelName("00") ,viewName_cht = "",viewName_en = "",viewName_other = "",viewName_zh = ""
                            },
                            new FunctionControlConfigDataViewModel()
                            {
                                 background = "#6fa6bb",col = 1,colSpan = 1,fontSize = 18,page = 1,row = 0,rowSpan = 1,pluginName = "functionControl",command="",data = "01",viewName = getLabelName("01")
                                ,viewName_cht = "",viewName_en = "",viewName_other = "",viewName_zh = ""
                            },
                            new FunctionControlConfigDataViewModel()
                            {
                                 background = "#6fa6bb",col =2,colSpan = 1,fontSize = 18,page = 1,row = 0,rowSpan = 1,pluginName = "functionControl",command="",data = "06",viewName = getLabelName("06")
                                ,viewName_cht = "",viewName_en = "",viewName_other = "",viewName_zh = ""
                            },
                            new FunctionControlConfigDataViewModel()
                            {
                                 background = "#6fa6bb",col = 0,colSpan = 1,fontSize = 18,page = 1,row = 1,rowSpan =1,pluginName = "functionControl",command="",data = "11",viewName = getLabelName("11")
                                ,viewName_cht = "",viewName_en = "",viewName_other = "",viewName_zh = ""
                            },
                            new FunctionControlConfigDataViewModel()
                            {
                                 background = "#6fa6bb",col = 1,colSpan = 1,fontSize = 18,page= 1,row = 1,rowSpan = 1,pluginName = "functionControl",command="",data = "13",viewName = getLabelName("13"),
                                 viewName_cht = "",viewName_en = "",viewName_other = "",viewName_zh = ""
                            },
                            new FunctionControlConfigDataViewModel()
                            {
                                 background = "#6fa6bb",col = 2,colSpan = 1,fontSize = 18,page = 1,row = 1,rowSpan = 1,pluginName = "functionControl",command="",data = "12",viewName =getLabelName("12")
                                ,viewName_cht = "",viewName_en = "",viewName_other = "",viewName_zh = ""
                            },
                            new FunctionControlConfigDataViewModel()
                            {
                                 background = "#6fa6bb",col = 0,colSpan = 1,fontSize = 18,page = 1,row = 2,rowSpan =1,pluginName = "functionControl",command="",data = "09",viewName = getLabelName("09"),
                                 viewName_cht = "",viewName_en = "",viewName_other = "",viewName_zh = ""
                            },
                            new FunctionControlConfigDataViewModel()
                            {
                                 background = "#6fa6bb",col =1,colSpan = 1,fontSize = 18,page = 1,row = 2,rowSpan = 1,pluginName = "functionControl",command="",data = "14",viewName =getLabelName("14")
                                ,viewName_cht = "",viewName_en = "",viewName_other = "",viewName_zh = ""
                            },
                            new FunctionControlConfigDataViewModel()
                            {
                                 background = "#6fa6bb",col = 2,colSpan = 1,fontSize = 18,page = 1,row = 2,rowSpan =1,pluginName = "",command="",data = "",viewName ="",viewName_cht = "",viewName_en = "",viewName_other = "",viewName_zh = ""
                            },
                        }
                    };
                    FunctionCtl.Init(funConfig);
                    // The type selector is hidden and a date field is shown in its place before
                    // InitTimeAndCalendar runs. In a .NET format string "/" is the current
                    // culture's date separator, so the date may not print with slashes.
                    KCType.Visibility = System.Windows.Visibility.Collapsed;
                    riqi.Visibility = System.Windows.Visibility.Visible;
                    riqiValue.Text = DateTime.Now.ToString("yyyy/MM/dd");
                    InitTimeAndCalendar();
                }

            };
            // If the shared function config has an entry with data "16", groupName takes that
            // entry's viewName. An empty viewName falls back to the m_202106071102 resource, the
            // same key that getLabelName uses for "16". FindResource throws if the key is missing.
            if (Public.functionContolConfig != null && Public.functionContolConfig.data != null && Public.functionContolConfig.data.Count > 0)
            {
                var jipin = Public.functionContolConfig.data.Where(w => w.data == "16").FirstOrDefault();
                if (jipin != null)
                {
                    groupName = string.IsNullOrEmpty(jipin.viewName) ? System.Windows.Application.Current.FindResource("m_202106071102").ToString() : jipin.viewName;
                }
            }
            // A second ContentRendered handler runs after the first, since handlers fire in the
            // order they were added. It starts ExceptionalPrinterHandle on a background task with
            // null arguments, so the window does not wait for it, and nothing here observes
            // exceptions from that task.
            ContentRendered += (cro, cre) =>
            {
                Task.Factory.StartNew(() =>
                {
                    Global.ServiceWindow.ExceptionalPrinterHandle(null, null);
                });
            };
        }

        /// <summary>
        /// This maps each function code from "00" to "20" to its localized caption through
        /// FindResource, which throws if a listed key is absent from the resources. Any other
        /// string comes back unchanged, e.g. "99" returns "99" and "" returns "".
        /// </summary>
        private string getLabelName(string key)
        {
            switch (key)
            {
                case "00": return System.Windows.Application.Current.FindResource("str_Quantity").ToString();
                case "01": return System.Windows.Application.Current.FindResource("m_0").ToString();
                case "02": return System.Windows.Application.Current.FindResource("str_Coupon").ToString();
                case "03": return System.Windows.Application.Current.FindResource("str_Reprint").ToString();
                case "04": return System.Windows.Application.Current.FindResource("str_PlaceOrder").ToString();
                case "05": return System.Windows.Application.Current.FindResource("str_GetbillOrder").ToString();
                case "06": return System.Windows.Application.Current.FindResource("str_Deleteorder1").ToString();
                case "07": return System.Windows.Application.Current.FindResource("str_Writeoff").ToString();
                case "08": return System.Windows.Application.Current.FindResource("m_1").ToString();
                case "09": return System.Windows.Application.Current.FindResource("m_3").ToString();
                case "10": return System.Windows.Application.Current.FindResource("m_2").ToString();
                case "11": return System.Windows.Application.Current.FindResource("str_Gift").ToString();
                case "12": return System.Windows.Application.Current.FindResource("str_halfprice").ToString();
                case "13": return System.Windows.Application.Current.FindResource("discount_2").ToString();
                case "14": return System.Windows.Application.Current.FindResource("str_refund").ToString();
                case "15": return System.Windows.Application.Current.FindResource("str_Recharge").ToString();
                case "16": return System.Windows.Application.Current.FindResource("m_202106071102").ToString();
                case "17":return System.Windows.Application.Current.FindResource("m_202111151010").ToString();
                case "18":return System.Windows.Application.Current.FindResource("m_202111151012").ToString();
                case "19":return System.Windows.Application.Current.FindResource("m_202206271008").ToString();
                case "20":return System.Windows.Application.Current.FindResource("m_202206271009").ToString();
                default:
                    return key;
            }
        }
    }
}
