/*
 * A WPF user control for taking payment by member card at the point of sale. The constructor takes
 * in the bill, the member account, the activity and two callbacks, then does most of the setup. It
 * rounds the amount due, converts the account balance, parses an expansion coupon out of the
 * account's coupons and copies the table, bill and pre-bill values from the source parameters into
 * fields. Last it wires the buttons and the credit and balance text boxes to shared handlers, so
 * all later work runs from those events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.ComponentModel;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.UIs.PublicForms;
using System.Windows.Threading;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Requests;
using Newtonsoft.Json;
using PelvaVia.Catering.Service;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls {
    /// <summary>
    /// MemberCardPay.xaml 的交互逻辑
    /// </summary>
    public partial class MemberCardPay : UserControl, INotifyPropertyChanged, IPluginHost {
        #region 变量
        /// <summary>
        /// 加载中
        /// </summary>
        private Loading loading;
        /// <summary>
        /// 是否启用
        /// </summary>
        private Boolean IsEnable = true;
        /// <summary>
        /// 是否需要使用折扣
        /// </summary>
        private Boolean IsNeedUseDiscount;

        /// <summary>
        /// 消费总额
        /// </summary>
        private double TotalConsume;

        /// <summary>
        /// 支付优惠
        /// </summary>
        private double BillInfoexpandsale;
        /// <summary>
        /// 支付找零
        /// </summary>
        private double BillInfochangeamount;
        /// <summary>
        /// Most of the fields below hold no value until the constructor fills them from the source
        /// parameters or the account; only those given an initializer here start with a value.
        /// </summary>
        private bool set_chargeCtlBool = false;

        /// <summary>
        /// Set by the constructor to a new list holding only the source bill.
        /// </summary>
        private List<getMenuByTableModel> _olist;

        /// <summary>
        /// Receives the same source bill in the constructor, after the expansion coupon has been
        /// parsed.
        /// </summary>
        private List<getMenuByTableModel> list = new List<getMenuByTableModel>();

        /// <summary>
        /// 已经选择的菜品，用于计算可用优惠券
        /// </summary>
        private List<getMenuByTableMenuListItem> dishesList;
        private getMenuByTableMenuListItem dishess;
        private getMenuByTableMenuListItem dishessnext;

        private AuthorizationRequestsClass authoReq;
        private MemberCardInfo mForCoupon;
        private double userBalance;

        /// <summary>
        /// 账户价格类型  0,默认  1,会员价 2,特价，3，超值     ---传值需要+1
        ///账户价格类型  0,默认  1,会员价 2,特价     ---传值需要+1
        /// </summary>
        private int memberpricetype;

        /// <summary>
        /// 有效期内的优惠卷价格
        /// </summary>
        private double enableCouponPrice = -1;
        /// <summary>
        /// Unlike enableCouponPrice and tiktokcouponsprice, which start at -1, this starts at the
        /// default 0.
        /// </summary>
        private double enableCouponPriceAlready;
        private double tiktokcouponsprice = -1;

        private double couponsprice;
        /// <summary>
        /// 纸质抵扣卷
        /// </summary>
        private double papercouponsprice;
        private double alipayprice;
        private double membercouponsprice;
        private double memberintegralprice;
        /// <summary>
        /// 付款金额
        /// </summary>
        private double dFuKuanJE;
        /// <summary>
        /// 免消费金额（优惠金额）
        /// </summary>
        private double dNoConsume;
        /// <summary>
        /// 付款总额
        /// </summary>
        private double OldFuKuan;
        /// <summary>
        /// 已使用的优惠券组Request对象
        /// </summary>
        private List<couponsusedClass> cpqLit = new List<couponsusedClass>();
        /// <summary>
        /// 已使用的优惠券组Request对象 currentBill
        /// </summary>
        private List<couponsusedClass> UsedCpqLsit;
        /// <summary>
        /// 选择的优惠价格表集合
        /// </summary>
        private List<getGqlist> GqListOut = new List<getGqlist>();
        /// <summary>
        /// 已选择的支付金额
        /// </summary>
        private double UsedCouponPrice;
        private List<MemberCouponModel> UsedCouponList = new List<MemberCouponModel>();
        private System.Windows.Controls.Primitives.Popup popupNumericKeyboard;
        private System.Windows.Controls.TextBox focusedTextBox;
        private string MemberCardNumber;
        private string MemberPhone;
        /// <summary>
        /// 活动选择的集合
        /// </summary>
        private List<int> pmidList = new List<int>();
        private List<string> ActivitySelectedIds;
        private List<string> CouponCashSelectedIds;
        private List<string> CouponsForDishesSelectIds;
        private ActivityInfo activitys = new ActivityInfo();
        /// <summary>
        /// 用于储存支付页面传入的参数
        /// </summary>
        private PayWindowSource Source;
        /// <summary>
        /// 折扣后的金额（当选择优惠券的时候，传递这个金额）
        /// </summary>
        private double Money;
        private double SSMoney;
        private double ChangeAmount;
        private EventHandler<PaySuccessfulEventArgs> OnPaySuccessful;
        private EventHandler<DiscountChangedEventArgs> OnDiscountChanged;
        private UserAccountInfo UserAccount;
        private string WshShopId;
        private double OffsetHeightForCouponDishe;
        private double OffsetHeightForCouponCash;
        private int pageCountCash;
        private int pageNumCash;
        private int pageCountDishe;
        private int pageNumDishe;
        private double PayMoney;
        private double CouponsCashMoney;
        private int CouponsCashMoneySale_money;
        private double CouponsDishesMoney;
        private int CouponsDishesMoneySale_money;
        /// <summary>
        /// 当前所选菜品可用的优惠价格
        /// </summary>
        private double CouponsDisheeEnableMoney;
        private double CouponsDishesMoneyForCrm;
        private double MemberFavorable;
        String TableNo;
        String TableName;
        String BizID;

        private bool IsFirstSelected;

        private List<ProductsInfo> products = new List<ProductsInfo>();

        private List<string> SelectedPayment = new List<string>();

        private bool isHandChecked = true;
        /// <summary>
        /// 会员卡信息
        /// </summary>
        private MemberCardInfo MemberCardInfo;
        /// <summary>
        /// 活动内容
        /// </summary>
        private List<ActivityListReturn> ActivityList;
        /// <summary>
        /// 活动内容（默认的）
        /// </summary>
        private List<ActivityListReturn> ActivityListDefault;

        private int UseableDisheCount = 0;
        private int UnuseableDisheCount = 0;
        private int UseableCashCount = 0;
        private int UnuseableCashCount = 0;

        private bool IsFromPreBill = false;

        private bool IsSumCoupon;

        /// <summary>
        /// While false, focus reaching the OK button does nothing extra; see BtnOk_GotFocus.
        /// </summary>
        private bool isFocusClickOkButton = false;

        /// <summary>
        /// 支付方式原样式
        /// </summary>
        private UIElementCollection paymethodWrapChildren;

        /// <summary>
        /// 选择的那个折扣是否需要授权
        /// </summary>
        private bool isSelectedDiscountNeedAuth = false;
        private MemberCardPaySourceParms mcsp;
        private CouponExpandInfo FirstCardCouponExp;
        private setDealMutual getDealMutualTmp;
        private int IsSelectAc;
        private int loadflag;
        private int dishesCouponOrCashCoupon;
        private double outstandingAmount;
        public double _notpayment;
        #endregion
        /// <summary>
        /// 支付窗口
        /// </summary>
        /// <param name="source">传入支付页面参数</param>
        /// <param name="onPaySuccessful">新版使用pay方式调用支付页面时的回调函数</param>
        /// <param name="memberCardNumber">会员卡号</param>
        /// <param name="userAccount">会员账户信息</param>
        /// <param name="wshShopId">餐厅Id</param>
        /// <param name="activity">使用活动内容</param>
        /// <param name="onDiscountChanged">新版使用pay方式调用支付页面时的回调函数(获取到折扣后改变优惠选项调用)</param>
        public MemberCardPay(PayWindowSource source,
                    EventHandler<PaySuccessfulEventArgs> onPaySuccessful,
                    String memberCardNumber,
                    UserAccountInfo userAccount,
                    String wshShopId,
                    ActivityInfo activity,
                    EventHandler<DiscountChangedEventArgs> onDiscountChanged)//此为新写付款需要的构造函数
        {
            // InitializeComponent must run first, because the event wiring at the end of the
            // constructor uses btnOk, btnCancel, txtUseCredit and txtUseBalance, which it creates.
            InitializeComponent();
            Source = source;
            popupNumericKeyboard = new System.Windows.Controls.Primitives.Popup();
            CouponCashSelectedIds = new List<string>();
            CouponsForDishesSelectIds = new List<string>();
            MemberCardNumber = memberCardNumber;
            OnPaySuccessful = onPaySuccessful;
            OnDiscountChanged = onDiscountChanged;
            // MidpointRounding.AwayFromZero rounds a source amount of 10.125 to 10.13, where the
            // default banker's rounding would give 10.12.
            Money = Math.Round(Source.Money, 2, MidpointRounding.AwayFromZero);
            UserAccount = userAccount;
            MemberPhone = UserAccount.phone;
            WshShopId = wshShopId;
            CreateNumericKeyboard();

            // Source.Params is read as MemberCardPaySourceParms; its BillInfo, pre-bill, table and
            // amount values fill the fields set in the rest of the constructor.
            mcsp = Source.Params as MemberCardPaySourceParms;

            _olist = new List<getMenuByTableModel> {
                mcsp.BillInfo
            };

            // The NewstaticDictionaryCnoCoupon call runs whenever the account has a coupons list,
            // even if nothing passes the attribute filter below. The add runs only when at least
            // one coupon has attribute 1, and it stores that filtered list under the member card
            // number.
            if (UserAccount != null && UserAccount.coupons != null)
            {
                getfromWindowFlagClass.NewstaticDictionaryCnoCoupon(Public.backgroundType);
                if (UserAccount.coupons.Where(o => o.attribute == 1).Count() > 0)
                {
                    getfromWindowFlagClass.AddstaticDictionaryCnoCoupon(Public.backgroundType, MemberCardNumber, UserAccount.coupons.Where(o => o.attribute == 1).ToList());
                }
            }
            // The raw balance is divided by 100 and rounded to two places, so a balance of 12345
            // becomes 123.45.
            userBalance = Math.Round(UserAccount.balance / 100.0, 2, MidpointRounding.AwayFromZero);
            int expandscope = 0;
            // Finds the first coupon of type 2 whose template matches the bill's expandtempletid;
            // with no coupons list, or no match, the parsing block is skipped and
            // FirstCardCouponExp stays null.
            Coupon couponExp = UserAccount.coupons == null ? null : UserAccount.coupons.Find(o => o.type == 2 && o.template_id == mcsp.BillInfo.expandtempletid);
            if (couponExp != null)
            {
                // products_ext is a comma-separated list in which the first field is a discount
                // between 0 and 1 and the rest are dish entries. For example, "0.8,101,102" gives
                // discount 0.8, dishes 101 and 102 and scope 0.
                string[] productsStr = couponExp.products_ext.Split(',');
                List<string> ExpandDishes = productsStr.ToList();
                double ExpandDiscount = 0;
                bool expandValid = true;
                // A malformed or out of range discount field leaves FirstCardCouponExp null, and
                // the rest of the constructor still runs.
                if (!double.TryParse(productsStr[0], out ExpandDiscount)) expandValid = false;
                if (ExpandDiscount < 0 || ExpandDiscount > 1) expandValid = false;
                // A leading field of exactly 1 marks the second field as the real discount. For
                // example, "1,0.9,101" gives discount 0.9, dish 101 and scope 1.
                if (ExpandDiscount == 1)
                {
                    // A products_ext of just "1" has no second field and is treated as malformed.
                    if (productsStr.Length < 2 || !double.TryParse(productsStr[1], out ExpandDiscount)) expandValid = false;
                    if (ExpandDiscount < 0 || ExpandDiscount > 1) expandValid = false;
                    // The first two fields are dropped only when both parsed; on failure the
                    // object is still built, but it is discarded at the end of the block.
                    if (expandValid) ExpandDishes.RemoveRange(0, 2);
                    expandscope = 1;    //1全场都有效
                }
                else
                {
                    // When the first field fails to parse, TryParse leaves ExpandDiscount at 0, so
                    // parsing lands in this branch, and the result is then discarded because
                    // expandValid is false.
                    ExpandDishes.RemoveAt(0);
                    expandscope = 0;    //0不包括自己，作为付款金额还用
                }
                FirstCardCouponExp = new CouponExpandInfo();
                FirstCardCouponExp.TemplateId = couponExp.template_id;
                FirstCardCouponExp.EnableAmount = couponExp.enable_amount;
                // ToList makes a new list, so later changes to ExpandDishes or CouponIds on this
                // object do not alter the account coupon's coupon_ids collection.
                FirstCardCouponExp.CouponIds = couponExp.coupon_ids.ToList();
                FirstCardCouponExp.Title = couponExp.title;
                FirstCardCouponExp.ExpandDiscount = ExpandDiscount;
                FirstCardCouponExp.ExpandDishes = ExpandDishes;
                FirstCardCouponExp.expandscope = expandscope;
                if (!expandValid) FirstCardCouponExp = null;
            }
            list.Add(mcsp.BillInfo);
            // dishesList takes the bill's list property as it stands; the bill's dishes are the
            // input for working out which coupons can be used.
            dishesList = mcsp.BillInfo.list;
            activitys = activity;
            IsFirstSelected = true;

            // Discount is skipped when the bill came with a pre-bill card number or the activity
            // id is 0; otherwise IsNeedUseDiscount is set to true.
            if (!String.IsNullOrEmpty(mcsp.PreBillCardNumber) || activitys.activityId == 0)
            {
                IsNeedUseDiscount = false;
            }
            else
            {
                IsNeedUseDiscount = true;
            }

            IsFromPreBill = mcsp.IsFromPreBill;
            TableNo = mcsp.TableNo;
            TableName = mcsp.TableName;
            BizID = mcsp.BizID;

            // The coupons already used on the bill, the amount already paid (SSMoney) and the
            // coupon amount already used come from the source parameters; ChangeAmount starts at
            // 0.
            UsedCpqLsit = mcsp.CpqListOld;

            SSMoney = mcsp.SSMoney;
            UsedCouponPrice = mcsp.UsedCouponPrice;
            ChangeAmount = 0;
            // PaymethodWrapChildren may be absent when the control is opened from the new pay
            // window, so paymethodWrapChildren can hold no value.
            paymethodWrapChildren = mcsp.PaymethodWrapChildren;//如果是新窗口调用，则不用传入paymethodWrapChildren参数

            #region 一些事件订阅
            this.Loaded += MemberCardPay_Loaded;
            // Mouse clicks and touch-downs on each button are routed to the same handler.
            btnCancel.Click += new RoutedEventHandler(BtnCancel_Click);
            btnCancel.TouchDown += new EventHandler<TouchEventArgs>(BtnCancel_Click);
            // The key handler is attached to PreviewKeyUp, and only when Public.isFullKeyboard is
            // set, so key handling is off on other setups.
            if (Public.isFullKeyboard)
            {
                this.PreviewKeyUp += MemberCardPay_PreviewKeyDown;
            }
            btnOk.Click += new RoutedEventHandler(BtnOk_Click);
            btnOk.TouchDown += new EventHandler<TouchEventArgs>(BtnOk_Click);
            btnOk.GotFocus += BtnOk_GotFocus;

            // Both amount boxes share the focus-loss and pointer handlers, and each has its own
            // TextChanged handler.
            this.txtUseCredit.LostFocus += new RoutedEventHandler(TextBox_LostFocus);
            this.txtUseCredit.PreviewMouseUp += new MouseButtonEventHandler(TextBox_PreviewMouseUp);
            this.txtUseCredit.TouchDown += new EventHandler<TouchEventArgs>(TextBox_PreviewMouseUp);
            this.txtUseCredit.TextChanged += TxtUseCredit_TextChanged;

            this.txtUseBalance.LostFocus += new RoutedEventHandler(TextBox_LostFocus);
            this.txtUseBalance.PreviewMouseUp += new MouseButtonEventHandler(TextBox_PreviewMouseUp);
            this.txtUseBalance.TouchDown += new EventHandler<TouchEventArgs>(TextBox_PreviewMouseUp);
            this.txtUseBalance.TextChanged += TxtUseBalance_TextChanged;
            #endregion
        }

        /// <summary>
        /// Turns a single focus arrival on the OK button into a click. The flag is cleared before
        /// BtnOk_Click runs, so later focus changes do not pay again. Marking the event handled
        /// stops it from going further up the element tree.
        /// </summary>
        private void BtnOk_GotFocus(object sender, RoutedEventArgs e)
        {
            if (isFocusClickOkButton)
            {
                isFocusClickOkButton = false;
                e.Handled = true;
                BtnOk_Click(sender, e);
            }
        }
    }
}
