/*
 * Holds the state of a WPF window that implements IPluginHost: settlement and payment flags,
 * running money amounts, details of a first member card, page counters for lists of dishes,
 * categories and remarks, and references to the window's named visual elements. Almost every field
 * starts at its type default (false, 0 or null) or at an explicit zero or empty string. Two Win32
 * imports let the window read and move the on-screen mouse pointer.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.WpfControls.DishesCategory;
using PelvaVia.Catering.WpfControls.Infrastructure;
using PelvaVia.Catering.FastFood.FastFood;
using PelvaVia.Catering.FastFood.FastFoodControl;
using PelvaVia.Catering.Plugger;
namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    /// <summary>
    /// SettleAccountsKCMain.xaml 的交互逻辑
    /// </summary>
    public partial class SettleAccountsKCMain : Window, IPluginHost
    {
        private TwoLevelDishesCategoryZK twoLevelDishesCategory;
        /// <summary>
        /// Starts at 0, so until it is assigned no category id is held.
        /// </summary>
        int clickTwoLevelDishesCategoryId = 0;
        /// <summary>
        /// Both flags start false, so no settlement state is assumed when the window is created.
        /// </summary>
        private bool NOT_VALID_SSJE0 = false;
        private bool IS_SETTLE_ING = false;
        //整单会员现金流水
        private bool IsMemberPayDealCommitSuccess = false;
        /// <summary>
        /// Starts at zero; the explicit initializer matches the double default.
        /// </summary>
        private double PayAmount=0;        
        private List<CheckOutMemberListItem> checkOutBizContentMemberList;
        //会员卡扣费，正常，微信，支付宝
        private string FirstCardNo = "";
        /// <summary>
        /// Null until set, so reads must allow for a missing coupon object.
        /// </summary>
        private CouponExpandInfo FirstCardCouponExp = null;
        private int FirstCardMemberpricetype;


        private bool IsUsedCredit = false;
        private AuthorizationRequestsClass AuthorizationReturnsCls;

        /// <summary>
        /// Compile-time constants with the values 1 and 2, so any code comparing against them
        /// embeds these numbers directly.
        /// </summary>
        private const int PMID_ALIPAY = 1;
        private const int PMID_WEIXIN = 2;
        private bool EXISTS_XINJIN = false;
        TextBlock txtCASH;
        public string MemberGrade;
        int retryCount = 0;  //微信支付接口重试次数
        Popup popupKeyboards;
        KeyBoards keyBoards;

        private int KCDishesPanelRowColsCount;
        int remarkrow = 0;

        public double youhuiMoney = 0.0;   //有会员优惠的情况下，append到订单实体
        /// <summary>
        /// Created together with the window, so each window instance owns its own control instead
        /// of sharing one.
        /// </summary>
        DishesKCControl DishesCtl = new DishesKCControl();

        /// <summary>
        /// Also created with the window; each instance has its own object.
        /// </summary>
        private MenuClass menuc = new MenuClass();
        /// <summary>
        /// These paging counters have no initializer and start at 0 until assigned.
        /// </summary>
        private int dishesPages;
        private int dishesCurentPage;
        private int reportcategorypage;
        private int rcRemarkPage;
        private int reportcategoryPages;
        private int rcRemarkPages;
        private int rcRemarkListPages;
        private int currentReportCategory;
        RadioButton rad;

        List<rcRemarkAndTopping> remarkList;
        List<rcRemarkAndTopping> lsr;
        private double DishesCounti;

        OrderControl orderEdit;
        object PayMethodSelection;
        private bool ToppingDiscountBools;
        private double KeGaiJiaPrice;
        private double CzCount;
        private int huixianflag = 0;
        private bool ModulationInterface;
        private int BuyAgainEditTypeFlag = 0;
        private string MenuName = "";
        private bool CellClickRightOrLeft;
        private int MorePaymentPmType;
        private int OpenIDCheckInt;
        private int isZuoJiaZhang;
        private List<reportcategory> dishSecendList;
        private int DengJiaoFlag;
        private MorePayMent m;

        /// <summary>
        /// Null until a deposit control is created and assigned, so code that uses it must check
        /// for null first.
        /// </summary>
        private PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.DepositControl depositControl = null;
        private bool isFanJie = false;
        private int member;
        private int memberpricetype;
        private string BillTime;
        private TextBox currentTxt;
        /// <summary>
        /// These money amounts are doubles, so sums and equality tests among them can carry binary
        /// rounding error; fields without an initializer start at 0.0.
        /// </summary>
        private double dFuKuanJE;   //付款金额
        private double dQuanJE;      //券扣金额
        private double dCouponJe;   //按金额抵扣金额
        /// <summary>
        /// The explicit zero initializers here match the default, and they keep every amount at 0
        /// before any payment is applied.
        /// </summary>
        private double UsedAlipayprice = 0;   //会员支付宝买单
        private double UsedMembercouponsprice = 0;   //会员优惠券买单
        private double UsedMemberintegralprice = 0;   //会员积分买单
        private double UsedMembercouponsOriginalprice = 0;         //会员优惠券原金额
        private double UsedPapercouponsprice = 0;                //纸质卡劵
        private double UsedCouponsprice = 0;                     //微信卡券以及支付宝卡券
        private double UsedTiktokcouponsprice = 0;               //抖音券支付
        private double dCash;       //现金
        private double dShiShouJE;  //实收金额
        private double dShangQianJE;    //商钱金额
        private double dZhaoLing;       //总计零头
        private double dMONEY;  //抹零金额
        private double dChaoE;
        private double dNoConsume; //非消费金额
        /// <summary>
        /// Null until a list is assigned, so enumerating it before then would throw.
        /// </summary>
        List<GoodInfo> Goods;
        double userBalance = 0;

        /// <summary>
        /// Calls the Win32 SetCursorPos function in user32, which moves the system mouse pointer to
        /// absolute screen coordinates x and y in pixels.
        /// </summary>
        [DllImport("User32", EntryPoint = "SetCursorPos")]
        public static extern void SetCursorPos(int x, int y);
        /// <summary>
        /// Calls the Win32 GetCursorPos function, which fills pt with the pointer's current screen
        /// position and returns false if the call fails.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetCursorPos", CharSet = CharSet.Auto)]
        public static extern bool GetCursorPos(out POINT pt);


        /// <summary>
        /// Null until a calendar control is assigned.
        /// </summary>
        Calendar startTimeCalendar;

        /// <summary>
        /// Typed as this same window class.
        /// </summary>
        internal SettleAccountsKCMain SettleAccountsKC;
        /// <summary>
        /// References to the window's named elements; each is null until assigned, so code that
        /// touches them must run after the window's content has been set up.
        /// </summary>
        internal Grid grid;
        internal ShortcutMenuControl menuControl;
        internal Grid mainGrid;
        internal StackPanel KCType;
        internal TextBlock txtbKCTypeName;
        internal Image imgXiaLa;
        internal StackPanel riqi;
        internal TextBlock riqiValue;
        internal Image DishesNoSearch;
        internal StackPanel bg;
        internal TextBox txtQuantitynoAmountOrderno;
        internal Image imgQuantityNoCha;
        internal Grid batchRemark;
        internal StackPanel spTablecardno;
        internal TextBlock txtbTablecardnumber;
        internal Image imgTableCardnoCha;
        internal ScrollViewer gdOrderSV;
        internal StackPanel gdsp;
        internal Grid gdOrder;
        internal Grid gdCanHe;
        internal TextBlock TxtbpackingAmount;
        internal ScrollViewer payMethodWrapScrollViewer;
        internal TextBlock kinds;
        internal TextBlock copies;
        internal TextBlock Txtbconsume;
        internal Grid gdYouHui;
        internal TextBlock Txtbtotalconsume;
        internal TextBlock txbEnableCouponInfo;
        internal StackPanel payMethodWrap;
        internal StackPanel spZHAOLING;
        internal Label lbZHAOLING;
        internal StackPanel spSurplus;
        internal Label lblOutstandinContent;
        internal Label SetInvoice;
        internal Label lbSurplus;
        internal Label ImgDown;
        internal Grid grdreportcategory;
        internal Label CategoryUp;
        internal Label CategoryNext;
        internal Grid kdDishesGrid;
        internal Grid grdDishes;
        internal Label lblDishesNext;
        internal Grid grdRemarkList;
        internal Image imgClose;
        internal RadioButton lblRemarkListNext;
        internal Grid grdremark;
        internal RadioButton RemarkType;
        internal Grid twoLevelDishesCategoryGrid;
        internal Grid gdFunctionType;
        /// <summary>
        /// The on-screen keyboard, function and payment-method controls referenced by the window.
        /// </summary>
        internal KeyboardControl keyboard1;
        internal FunctionControl FunctionCtl;
        internal PayMethodControl payMethod1;
        internal WindowTitleControl windowTitleControl1;
        /// <summary>
        /// The canvas and borders that end this list are also null until assigned.
        /// </summary>
        internal Canvas morePayWrapCanvas;
        internal Border morePayWrap;
        internal Border zhezhao;
    }
}
