using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service.BasicData;
using PelvaVia.Catering.Service.Buffet;
using PelvaVia.Catering.Service.Dishes;
using PelvaVia.Catering.Service.Table;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.UIs.WpfPos.dishes;
using PelvaVia.Catering.UIs.WpfPos._AppCode.Control;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder.PreCheckOut;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder.DishesWindow;
using System.Threading.Tasks;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder.Order;

namespace PelvaVia.Catering.UIs.WpfPos
{
    /// <summary>
    /// 点单界面_预结算
    /// </summary>
    public partial class PreviewBillWindow : Window, IDisposable, IPluginHost
    {
        #region 变量声明

        /// <summary>
        /// 台位号
        /// </summary>
        public string tableNo="";
        /// <summary>
        /// 账单活动
        /// </summary>
        private ActivityInfo act1;
        /// <summary>
        /// 账单优惠方案操作选项-每次制空，重新生成
        /// </summary>
        private RadioButton rad1;
        /// <summary>
        /// 账单优惠方案操作选项-前一次
        /// </summary>
        private RadioButton rads;

        /// <summary>
        /// 获取折扣方案Req
        /// </summary>
        private DiscountSchemeRequest getDiscountReq;

        /// <summary>
        /// 预结accountReq
        /// </summary>
        private billRequestClass billPreReq;

        /// <summary>
        /// 获取账单Req
        /// </summary>
        private AlreadyOrderRequestClass getMenubytableReq;
        /// <summary>
        /// 会员信息
        /// </summary>
        private MemInfoClass meminfo = new MemInfoClass();

        /// <summary>
        /// 原活动
        /// </summary>
        private ActivityInfo OldActivity;

        /// <summary>
        /// 会员账户
        /// </summary>
        private UserAccountInfo userInfo;

        /// <summary>
        /// 手机会员卷对应的门店
        /// </summary>
        private string shopid;

        /// <summary>
        /// 会员卷Coupon
        /// </summary>
        private CouponExpandInfo selectedCoupon;

        /// <summary>
        /// 桌台信息
        /// </summary>
        private getMenuByTableModel getMenuByTable = new getMenuByTableModel();

        /// <summary>
        /// 选定为回显类型 0默认 1回显
        /// </summary>
        private int huixianflag;

        /// <summary>
        /// 客户信息数量
        /// </summary>
        private int MemberNum;

        /// <summary>
        /// 折扣原因
        /// </summary>
        private string reason;

        /// <summary>
        /// 台位名
        /// </summary>
        private string tableName;

        /// <summary>
        /// 请求头的useepno
        /// </summary>
        private string useepno;

        /// <summary>
        /// 登录柜员号
        /// </summary>
        private string Epno = Public.LoginNo;

        /// <summary>
        /// 获取是否授权成功信息
        /// </summary>
        private AuthorizationRequestsClass AuthorizationReturnsCls;

        /// <summary>
        /// 是否已经授权 true为授权 false为未授权
        /// </summary>
        private bool isAuthor;

        /// <summary>
        /// 返回菜单
        /// </summary>
        private MenuItem menuItemBack;

        /// <summary>
        /// 是否使用会员菜单
        /// </summary>
        private MenuItem menuItemVip;

        /// <summary>
        /// 帮助菜单
        /// </summary>
        private MenuItem menuItemHelp;

        /// <summary>
        /// 当前会员储值卡余额
        /// </summary>
        private double userBalance;
        //当前订单实收
        private double Totalcomsume;
        //当前消费券的使用
        private double ExpandSale;
        /// <summary>
        /// 订单总额变化
        /// </summary>
        private double billAutochangeamount = 0;
        /// <summary>
        /// memberpricetype
        /// </summary>
        private int memberpricetype = 0;
        /// <summary>
        /// 是否已经第一次将菜单切换为会员活动
        /// </summary>
        private bool IsFirstSelected = false;
        /// <summary>
        /// Holds the bill's expandtempletid from the latest LoadBillInfo. LoadMemberCoupon compares
        /// it with each coupon's template so that, while a saved bill is being echoed (huixianflag
        /// 1), the coupon already used on the bill is the one preselected.
        /// </summary>
        private string ExpandTemplateId;
        /// <summary>
        /// Set by LoadMemberCoupon while it parses each coupon's products_ext: 0 for menu scope and
        /// 1 for item scope. The value is copied into the coupon's CouponExpandInfo.expandscope.
        /// Because it is a field, it keeps the value of the last coupon parsed.
        /// </summary>
        private int expandScope;

        #endregion
        /// <summary>
        /// Constructing the window already talks to the server: the table is occupied before the
        /// window is shown, and the result comes back through fromflag.
        /// </summary>
        public PreviewBillWindow(string TableNo,Window from,out int fromflag)
        {
            InitializeComponent();
            ResizeMode = ResizeMode.NoResize;
            // Together with NoResize here and the maximise handling in Window_SizeChanged and
            // Window_Activated, the width makes the window fill the primary screen.
            this.Width = SystemParameters.PrimaryScreenWidth;
            // fromflag is an out parameter, so it gets a value at once. BillTableUsing below may
            // show modal prompts before it returns.
            fromflag = 0;
            // tableNo is set before the occupation call. Every later request of this window reads
            // it: bill loads, scheme queries, head-count updates, the pre-settlement and the
            // release.
            tableNo = TableNo;
            windowTitleControl1.logo1.Visibility = Visibility.Visible;
            // The table is occupied with useflag 2 before anything is shown. fromflag 1 tells the
            // caller that occupation failed.
            if (BillTableUsing(TableNo,"",Epno,"",2))//先做桌台占用，成功跳转到预结算界面
            {
                fromflag = 0;
            }
            else
            {
                fromflag = 1;
            }
            // After the first render the dish window is closed. Printer handling runs on a pool
            // thread so it does not block the UI.
            this.ContentRendered += (s, e) =>
            {
                Global.ShutdownWindow(typeof(DishesWindow));
                Task.Factory.StartNew(()=> 
                {
                    Global.ServiceWindow.ExceptionalPrinterHandle(null,null);
                });
            };
        }
        #region 加载账单
        /// <summary>
        /// 获取账单
        /// </summary>
        /// <param name="req"></param>
        /// <param name="getMenuType">账单列表类型：1.开台界面跳换 2.手动刷新 3+自动刷新</param>
        /// <returns></returns>
        private List<getMenuByTableModel> GetBillInfo(AlreadyOrderRequestClass req, int getMenuType,bool isBlock = true)
        {
            // 开台界面跳转进来才需要获取是否被点过菜，回显折扣等功能
            WriteLog(Application.Current.TryFindResource("str_Adjustinterfacetoreceivebillingdetails").ToString());
            // Returns the list of bills the server sent, after each one has been shown through
            // LoadBillInfo. It returns null when there was no response, when the server reported
            // an error, when a 4022 answer was declined and carried no bills, or when an exception
            // was thrown. Callers that index the result, such as the member-plan balance check in
            // DiscountChecked, depend on a non-null list holding at least one bill.
            try
            {
                // couponusedflag "1" keeps the couponsused the caller set. Every other request
                // sends the cached list from the last response.
                if (req.couponusedflag != "1")
                {
                    req.couponsused = cpqlist;
                }
                // Whatever the caller put in these fields is replaced from window state on every
                // call. Callers therefore fill only the scheme fields (dsid, dstype, dsName), the
                // coupon expand fields and, on the first load, couponusedflag before calling.
                req.tableno = tableNo;
                req.flag = 1;
                req.type = 1;
                req.epno = Epno;
                // memberpricetype is read here as it stands, so a caller that wants a specific
                // pricing mode sets the field before calling. DiscountChecked sets it for every
                // member-plan request, while RadCouponDis_Checked leaves it unchanged.
                req.memberpricetype = memberpricetype;
                req.computerIp = Public.LocalIpV4HostIP;
                // membergrade is the empty string when no card is attached, because
                // getMeminfoMembergradeidString reports a grade only while the member strip is
                // visible and a card number is set.
                req.membergrade = getMeminfoMembergradeidString();
                // A member number is sent only while a card with a grade is attached. A stale
                // label value is not sent otherwise.
                if (!string.IsNullOrEmpty(getMeminfoMembergradeidString()))
                {
                    req.memberno = string.IsNullOrEmpty(LblMemNo.Content.ToString()) ? "" : LblMemNo.Content.ToString();
                }
                else
                {
                    req.memberno = "";
                }
                // reservebalance is the card balance stored by setMeminfoData, already divided by
                // 100. It stays 0 until a card has been loaded in this window.
                req.reservebalance = userBalance;
                // The request is sent synchronously on the calling thread, and isBlock is
                // forwarded unchanged to GetAlreadyDishes. DiscountChecked passes false, while
                // coupon changes and the first load pass true.
                ApiModel<getMenuByTableModel> result = new DishesQueryService().GetAlreadyDishes(req, isBlock);
                // A null response returns null without any message. An error code, by contrast,
                // shows the server message first.
                if (result == null) return null;
                // Code "0" is success. The list is expected to hold at least one bill, because its
                // first element is read next.
                if (result.code == "0")
                {
                    // The coupon usage cache is taken from the first bill only.
                    cpqlist = result.list[0].couponsused;
                    // Each bill is loaded in order. LoadBillInfo overwrites getMenuByTable, the
                    // labels and the bill panel each time, so when several bills come back the
                    // last one stays on screen and in the cache.
                    List<getMenuByTableModel> resultList = result.list;
                    foreach (getMenuByTableModel bill in resultList)
                    {
                        LoadBillInfo(bill, getMenuType);
                    }
                    return resultList;
                }
                else if(Public.backgroundType == 1|| Public.backgroundType == 2)
                {
                    if (result.code == "4022")//需确定是否统一使用OMP订单
                    {
                        OmpOrderReminder ord = new OmpOrderReminder() { Owner = this };
                        // Confirming resends the same request object recursively. isBlock is not
                        // passed on, so the retry uses the default of true, and another 4022
                        // answer asks again.
                        if (ord.ShowDialog().Value)
                        {
                            return GetBillInfo(req, getMenuType);
                        }
                        else
                        {
                            // Declining keeps the bills that came back with the 4022 answer. They
                            // are loaded and returned as on success. With no bills the call
                            // returns null.
                            if (result.list != null&& result.list.Count > 0)
                            {
                                cpqlist = result.list[0].couponsused;
                                List<getMenuByTableModel> resultList = result.list;
                                foreach (getMenuByTableModel bill in resultList)
                                {
                                    LoadBillInfo(bill, getMenuType);
                                }
                                return resultList;
                            }
                            else
                            {
                                return null;
                            }
                        }
                    }
                    else
                    {
                        new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), result.msg, MsgBoxButton.OK) { Owner = this, ShowInTaskbar = false }.ShowDialog();
                        return null;
                    }
                }
                else
                {
                    new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), result.msg, MsgBoxButton.OK) { Owner = this, ShowInTaskbar = false }.ShowDialog();
                    return null;
                }
            }
            catch (Exception e)
            {
                // Any exception is logged with only the name of the failing method and then
                // swallowed, so callers see null and no message is shown.
                WriteLog(Application.Current.TryFindResource("str_Obtainingabnormalbillinginformation").ToString() + e.TargetSite.Name);
                return null;
            }
        }

        /// <summary>
        /// 加载账单缓存的优惠方案
        /// </summary>
        /// <param name="bill"></param>
        private void LoadBillInfo(getMenuByTableModel bill, int getMenuType)
        {
            try
            {

                // getMenuByTable becomes the cached bill for the rest of the window. Coupon
                // matching, deposit figures, the mutualpmid payment check, the manual discount
                // panel and the plug-in all read it later.
                getMenuByTable = bill;
                switch (Public.backgroundType)
                {
                    case 1:
                    case 2:
                        try
                        {
                            // For background types 1 and 2, the promotions picked in the plug-in
                            // (selectPromotionList) are applied to the cached bill before it is
                            // shown. Any failure in this block is ignored so that the bill still
                            // displays.
                            DishesQueryService.setMenuByTableModel(getMenuByTable, null, 0, selectPromotionList);
                            // The amount owed equals the total minus all recorded payments. For
                            // example, 150 − 50 = 100.
                            getMenuByTable.owedamount = getMenuByTable.totalconsume - getMenuByTable.paymentlist.Sum(s => s.price) ;
                        }
                        catch (Exception) { }
                        break;
                    default:break;
                }
                if (getfromWindowFlagClass.FuPingOpenFlag)//复平状态显示到另一边屏幕
                {
                    // When getfromWindowFlagClass.FuPingOpenFlag is set, the bill goes to the
                    // auxiliary screen as well, and totalconsume is recorded on the shared
                    // FuPinggetMenuByTableModel.
                    AuxiliaryScreenClass.SetFuPingBillDetail(bill, 2, 1);
                    setRequestsClass.FuPinggetMenuByTableModel.ShangQianJe = bill.totalconsume;
                }
                // The label counts the pre-bill about to be made. For example, 2 earlier prints
                // show as 3.
                LblPreCount.Content = string.Format(Application.Current.TryFindResource("str_Presettlement0").ToString(), bill.printlines + 1);
                // The Tag keeps the bill number. DiscountChecked reads it back to look up payments
                // that were saved locally for this bill.
                LblPreCount.Tag = bill.billno;
                // Totalcomsume, ExpandSale and billAutochangeamount are the amounts that the
                // coupon enable-amount checks compare against, in LoadMemberCoupon,
                // DiscountChecked and RadCouponDis_Checked.
                Totalcomsume = bill.totalconsume;
                ExpandSale = bill.expandsale;
                billAutochangeamount = bill.changeamount;
                double deposit_amount = 0;
                // A deposit is added to the displayed receivable only before any payment line
                // exists, when the bill collects one and isNeedDeposit is 1.
                if (bill.paylines == 0 && bill.collect_deposit == 1)
                {
                    if (bill.deposit_status == 1)
                    {
                        // deposit_status 1 means a deposit amount is already recorded on the bill,
                        // so that figure is shown instead of being worked out again.
                        deposit_amount = bill.deposit_amount;
                    }
                    else
                    {
                        // Otherwise the head count starts as the bill's member count, and the
                        // buffet table query below may replace it.
                        int numX = bill.member;
                        ApiModel<buffettablebillqueryClass> apiModel = new BuffetService().TablebillQuery(new TableOperationRequestsClass()
                        {
                            tableno = bill.tableno
                        });
                        if (apiModel != null && apiModel.code == "0" && apiModel.list != null && apiModel.list.Count > 0
                            && apiModel.list[0].status == 2)
                        {
                            numX = apiModel.list[0].nopaynum;
                        }
                        // deposittype 0 is one fixed deposit for the table. Any other type
                        // multiplies by the head count. For example, 3 diners × 30 = 90.
                        if (bill.deposittype == 0)
                        {
                            deposit_amount = bill.depositmoney;
                        }
                        else
                        {
                            deposit_amount = numX * bill.depositmoney;
                        }
                    }
                }

                // For example, totalconsume 180 with a deposit of 90 and isNeedDeposit 1 shows
                // "270.00". With any other isNeedDeposit value the deposit is left out and
                // "180.00" is shown.
                LblConsum.Content = (bill.totalconsume + (bill.isNeedDeposit == 1 ? deposit_amount : 0)).ToString("F2");
                // The bill panel is rebuilt from scratch on every load rather than updated in
                // place. No lines from the previous pricing remain.
                WpBillInfo.Children.Clear();
                BillList billList = new BillList(bill);
                billList.LoadBillByModel(bill);
                WpBillInfo.Children.Add(billList);
                // An empty table name in a later reload keeps the last known name.
                // BtnTableOprate_Click passes that name to PreOpreateWindow.
                if (!string.IsNullOrEmpty(bill.tablename)) { tableName = bill.tablename; }
                // useepno and MemberNum are what PreOpreateWindow shows, and what its change check
                // compares the dialog's answer against.
                useepno = bill.useepno;
                MemberNum = bill.member;
                // ExpandTemplateId has to be set before LoadMemberCoupon runs, since that method
                // uses it to preselect the coupon saved on the bill.
                ExpandTemplateId = bill.expandtempletid;

                // 从已点过菜界面进来，为了显示折扣回显功能
                if (getMenuType == 1)
                {
                    // Restoring the saved reason means that an echoed scheme requiring a reason is
                    // not prompted for one again at pre-settlement, as long as the saved reason is
                    // not empty.
                    reason = bill.discountreason;
                    OldActivity = new ActivityInfo()
                    {
                        activityId = bill.discountid,
                        activityName = bill.discountname,
                        activityType = bill.dstype,
                        mutualpmid = bill.mutualpmid
                    };
                    // huixianflag 1 makes the next DiscountChecked call adopt the saved scheme
                    // without prompting or re-pricing. It also makes LoadMemberCoupon preselect
                    // the coupon saved on the bill.
                    huixianflag = 1;
                    // A bill that was already pre-printed reloads its member in the background
                    // when the total is positive. A zero total falls back to plain discount.
                    if (bill.printlines > 0)
                    {
                        if (bill.printflag == 0)
                        {
                            // printflag 0 only adds a warning toast. The member and tab handling
                            // below runs either way.
                            Toast.makeText(GrdRight, Application.Current.TryFindResource("str_Thistablehasbeeninoperationsincethelastpresettlementpleasepayattentiontothechangeinamount").ToString()).show();
                        }
                        if (!string.IsNullOrEmpty(bill.memberno))
                        {
                            if (Totalcomsume > 0)
                            {
                                // BeginLoad returns at once. The tab is chosen later by LoadMember
                                // on the dispatcher, once the card has been read.
                                BeginLoad(bill.memberno);
                            }
                            else
                            {
                                RadDiscount.IsChecked = true;
                            }
                        }
                        else
                        {
                            // Without a saved member number, only a saved full-minus scheme opens
                            // the full-minus tab. Every other saved type, including member type 3,
                            // opens the discount tab, because no card is attached.
                            if (OldActivity.activityType == 2)
                            {
                                RadFullMinus.IsChecked = true;
                            }
                            else
                            {
                                RadDiscount.IsChecked = true;
                            }
                        }
                    }
                    else
                    {
                        // A first pre-bill with a saved member number prompts for the card when
                        // the total is positive. Otherwise the saved scheme type picks the tab.
                        if (!string.IsNullOrEmpty(bill.memberno)&&Totalcomsume > 0)
                        {
                            // VipInputWindow opens with the saved member number. It is owned by
                            // this window and shown modally, so LoadBillInfo does not continue
                            // until it closes.
                            VipInputWindow Vip = new VipInputWindow(bill.memberno)
                            {
                                Owner = this,
                                Background = { Opacity = 0.7 },
                                ShowInTaskbar = false
                            };
                            Vip.OnSuccessed += (user, shopid) =>
                            {
                                if (user != null)
                                {

                                    // setMeminfoData fills the strip and the coupons and returns
                                    // the member plans. The member tab is offered only when it
                                    // found any.
                                    List<ActivityInfo> activityList = setMeminfoData(user, shopid);
                                    if (activityList != null && activityList.Count > 0)
                                    {
                                        // IsFirstSelected makes the first member-plan selection
                                        // apply any balance fallback without the
                                        // PreBillMemberpriceType confirmation.
                                        IsFirstSelected = true;
                                        RadMemDiscount.Visibility = Visibility.Visible;
                                    }
                                    // The scheme saved on the bill decides which tab opens. With
                                    // no saved type, the member tab is preferred whenever it is
                                    // visible.
                                    if (OldActivity.activityType == 1)
                                    {
                                        RadDiscount.IsChecked = true;
                                    }
                                    else if (OldActivity.activityType == 2)
                                    {
                                        RadFullMinus.IsChecked = true;
                                    }
                                    else if (OldActivity.activityType == 3)
                                    {
                                        RadMemDiscount.IsChecked = true;
                                    }
                                    else
                                    {
                                        if (RadMemDiscount.Visibility == Visibility.Visible)
                                        {
                                            RadMemDiscount.IsChecked = true;
                                        }
                                        else
                                        {
                                            RadDiscount.IsChecked = true;
                                        }
                                    }
                                }
                                else
                                {
                                    // A null user from the card window falls back to the discount
                                    // tab, and the first tile of the discount panel is coloured.
                                    RadDiscount.IsChecked = true;
                                    ((WpDiscountInfo.Children[0] as ContentViewControl)).CheckBlue();
                                }
                            };
                            Vip.ShowDialog();
                        }
                        else
                        {
                            // With no saved member number, or with a total of 0 or less, no card
                            // is asked for, and the saved scheme type picks between full-minus and
                            // discount.
                            if (OldActivity.activityType == 2)
                            {
                                RadFullMinus.IsChecked = true;
                            }
                            else
                            {
                                RadDiscount.IsChecked = true;
                            }
                        }
                    }
                }
                else //如果是开台界面点菜单进入预结算
                {
                    // Later reloads only re-check the tab of the current scheme. Checked fires
                    // only when the state changes, so re-checking the same tab does not rebuild
                    // it.
                    if (OldActivity.activityType == 1)
                    {
                        RadDiscount.IsChecked = true;
                    }
                    else if (OldActivity.activityType == 2)
                    {
                        RadFullMinus.IsChecked = true;
                    }
                    else if (OldActivity.activityType == 3)
                    {
                        RadMemDiscount.IsChecked = true;
                    }
                }//结束是开台界面点菜单进入预结算
            }
            catch (Exception e)
            {
                WriteLog(Application.Current.TryFindResource("str_Loadingbillinginformationisabnormal").ToString() + e.TargetSite.Name);
            }
        }
        #endregion

        #region  会员
        /// <summary>
        /// 将会员信息由VipInputWindow加载到窗体
        /// </summary>
        /// <param name="user"></param>
        /// <param name="shopid"></param>
        private List<ActivityInfo> setMeminfoData(UserAccountInfo user, string shopid)
        {

            // It is called from the card-window callbacks and from LoadMember through
            // Dispatcher.Invoke, and it changes controls directly.
            userInfo = user;
            // The shop id is kept for LoadMemberCoupon, which keeps only coupons whose shop map
            // contains it.
            this.shopid = shopid;
            // With a card attached, the member strip takes row 0 and the discount panel shrinks to
            // row 1. Dismissing the card restores the two-row span.
            Grid.SetRow(SpMemInfo, 0);
            Grid.SetRow(SpDiscount, 1);
            Grid.SetRowSpan(SpDiscount, 1);
            SpMemInfo.Visibility = Visibility.Visible;
            // Card numbers from the wx, dp and kb channels come from cno. All others use acno.
            if (user.type == "wx" || user.type == "dp" || user.type == "kb")
            {
                LblMemNo.Content = user.cno;
            }
            else
            {
                LblMemNo.Content = user.acno;
            }
            // The balance arrives in cents and is rounded half away from zero. For example, 12345
            // becomes 123.45. It is sent as reservebalance with every bill and pre-settlement
            // request.
            userBalance = Math.Round(user.balance / 100d, 2, MidpointRounding.AwayFromZero);
            // memberNo is taken from the label after the channel choice above, so it matches the
            // number shown on screen.
            meminfo.memberNo = LblMemNo.Content.ToString();
            meminfo.memberName = user.name;
            // The grade, converted to a long, becomes the id that getMeminfoMembergradeidInt later
            // passes to scheme queries. BtnPreview_Click sends it as membertypeid.
            meminfo.memberGrideId = Convert.ToInt64(user.grade);
            meminfo.memberGrade = user.grade_name;
            meminfo.memberPhone = user.phone;
            LblMemTel.Content = user.phone;
            LblMemName.Content = user.name;
            LblMemGrade.Content = user.grade_name;
            // Coupons are built before the plans are queried. LoadMemberCoupon reads Totalcomsume
            // and the dishes of getMenuByTable, so a bill has to be loaded before a card is
            // attached.
            LoadMemberCoupon(userInfo.coupons, shopid);

            // guestflag 3 with the member's grade asks for the schemes available to this member. A
            // failed call shows a message box and yields null, which leaves the member list empty.
            List<ActivityInfo> activities = GetDiscount(3, getMeminfoMembergradeidInt());
            List<ActivityInfo> list_Mem = new List<ActivityInfo>();
            if (activities != null && activities.Count > 0)
            {
                // Only member plans of type 3 decide whether the member tab is offered.
                list_Mem = activities.FindAll(a => a.activityType == 3).ToList();
            }

            //操作优惠券二维码缓存数据
            getfromWindowFlagClass.NewstaticDictionaryCnoCoupon(Public.backgroundType);
            if (userInfo != null)
            {
                // By this point LoadMemberCoupon has already removed coupons from
                // userInfo.coupons. Only attribute-1 coupons that survived its filter are cached,
                // and nothing is added when none are left.
                if (userInfo.coupons.Where(o => o.attribute == 1).Count() > 0)
                {
                    getfromWindowFlagClass.AddstaticDictionaryCnoCoupon(Public.backgroundType, LblMemNo.Content.ToString(), userInfo.coupons.Where(o => o.attribute == 1).ToList());
                }
            }
            // The list is empty rather than null when no member plan exists. Callers show the
            // member tab only when it has entries.
            return list_Mem;
        }

        #endregion

        #region  按钮单击事件

        /// <summary>
        /// 返回
        /// </summary>
        private void BtnBack_Click(object sender, RoutedEventArgs e)
        {
            // e is null when this runs from the Escape command or from PreCheckOut, so Handled is
            // set only for a real click.
            if (e != null)
            {
                e.Handled = true;
            }

            try
            {
                // The table is released with useflag 0 on the way back.
                BillTableUsing(tableNo, "", Epno, "", 0);
                // If the release fails, BillTableUsing shows its own prompts first. The window
                // then goes on to close either way.
                AuxiliaryScreenClass.clearFuPingBillDetail();
                // PreviewBillChildren clears the bill and discount panels and drops the cached
                // requests before Close.
                PreviewBillChildren();
                try
                {
                    Close();
                    // The auto table-status flag is set here only when Close did not throw.
                    // Window_Closed sets the same flag as well.
                    getfromWindowFlagClass.autoTableStatusStarOrStop = true;
                }
                catch (Exception ex)
                {
                    WriteLog("BtnBack_Click_This:出错:" + ex.Message + ex.StackTrace + ex.Source + ex.Data + ex.TargetSite);
                }
                WriteLog("BtnBack_Click:E");
                // FlushMemory runs after closing, both when Close succeeded and when its failure
                // was logged.
                WindowCommon.FlushMemory();
            }
            catch (Exception EX)
            {
                WriteLog("BtnBack_Click:出错:" + EX.Message + EX.StackTrace + EX.Source + EX.Data + EX.TargetSite);
            }
            
        }

        /// <summary>
        /// 人数操作窗口
        /// </summary>
        private void BtnTableOprate_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            try
            {
                // The head-count dialog is owned by this window's owner, not by this window. It
                // receives the current table name, head count and serving staff.
                PreOpreateWindow p = new PreOpreateWindow(tableNo, tableName, MemberNum, useepno)
                {
                    Owner = Owner,
                    ShowInTaskbar = false
                };
                p.OnSuccessed += (num, epno) =>
                {
                    // The table is updated only when the head count or the serving staff changed.
                    // An empty staff number keeps the current one.
                    if (num != MemberNum || useepno != epno)
                    {
                        UpdateTableBillRequest r = new UpdateTableBillRequest();
                        if (!string.IsNullOrEmpty(epno))
                        {
                            useepno = epno;
                            r.useEpNo = epno;
                        }
                        else
                        {
                            r.useEpNo = useepno;
                        }
                        r.epno = Public.LoginNo;
                        r.member = num;
                        r.tableNo = tableNo;
                        r.checkflag = 1;
                        TableService us = new TableService();
                        us.UpdateTableInfo(r);
                        //重新获取账单
                        getMenubytableReq = new AlreadyOrderRequestClass();
                        //折扣优惠内容
                        if (selectedCoupon != null)
                        {
                            getMenubytableReq.expanddiscount = selectedCoupon.ExpandDiscount;
                            getMenubytableReq.expandtempletid = selectedCoupon.TemplateId;
                            getMenubytableReq.expanddishs = selectedCoupon.ExpandDishes;
                            // Only the first coupon id of the chosen template is sent.
                            getMenubytableReq.expandid = selectedCoupon.CouponIds[0];
                            getMenubytableReq.expandscope = selectedCoupon.expandscope;  
                        }
                        //折扣方案内容
                        getMenubytableReq.dsid = OldActivity.activityId;
                        getMenubytableReq.dstype = OldActivity.activityType;
                        getMenubytableReq.dsName = OldActivity.activityName;
                        // After a head-count change the bill is re-priced with the current scheme
                        // and coupon, and the member price type is reset to 0.
                        memberpricetype = 0;
                        GetBillInfo(getMenubytableReq, 2);
                    }
                };
                p.ShowDialog();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 使用会员卡，用完切换成无会员
        /// </summary>
        private void BtnUseMem_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // Member data is reset on each press. The "vip" branch sets it to null, which
                // later member checks treat as "no card".
                meminfo = new MemInfoClass();
                // The Tag is set by SpMemInfo_IsVisibleChanged, so it follows whether the member
                // strip is currently shown.
                if (BtnUseMem.Tag.ToString() == "novip")
                {
                    // A card cannot be attached while the receivable is 0 or less.
                    if(Totalcomsume <= 0)
                    {
                        Toast.makeText(GrdRight, Application.Current.TryFindResource("str_Theorderreceivableamountis0andmemberconsumptionisnotallowed").ToString()).show();
                        return;
                    }

                    // Here the card window is owned by this window's owner. The echo path in
                    // LoadBillInfo makes this window its owner instead.
                    VipInputWindow Vip = new VipInputWindow()
                    {
                        Background = { Opacity = 0.7 },
                        Owner = this.Owner,
                        ShowInTaskbar = false
                    };
                    Vip.OnSuccessed += (user, shopid) =>
                    {
                        if (user != null)
                        {
                            List<ActivityInfo> activityList =
                            setMeminfoData(user, shopid);
                            if (activityList != null && activityList.Count > 0)
                            {
                                IsFirstSelected = true;
                                RadMemDiscount.Visibility = Visibility.Visible;
                                // Resetting the saved scheme to 0/0 makes the member tab pick its
                                // first plan.
                                OldActivity = new ActivityInfo() { activityId = 0, activityType = 0 };
                                // RadBtn_Checked is called directly with a null event, so the
                                // member tab is rebuilt even if it was already checked.
                                RadBtn_Checked(RadMemDiscount, null);
                            }
                            else
                            {
                                // Without member plans the discount tab is rebuilt. With the strip
                                // now visible, it asks for the member's grade (guestflag 3).
                                RadBtn_Checked(RadDiscount, null);
                            }
                        }
                        else
                        {
                            // A missing user clears userInfo. meminfo was already replaced with an
                            // empty instance at the top.
                            userInfo = null;
                        }
                    };
                    Vip.ShowDialog();
                }
                else if (BtnUseMem.Tag.ToString() == "vip")
                {
                    // Dismissing the card also drops the chosen coupon, so later requests carry no
                    // coupon.
                    meminfo = null;
                    selectedCoupon = null;
                    // Collapsing the strip fires SpMemInfo_IsVisibleChanged, which turns the
                    // button back into its attach-card form. The discount panel gets both rows
                    // back.
                    SpMemInfo.Visibility = Visibility.Collapsed;
                    Grid.SetRow(SpDiscount, 0);
                    Grid.SetRowSpan(SpDiscount, 2);
                    RadMemDiscount.Visibility = Visibility.Collapsed;
                    // RadDiscount is checked, and RadBtn_Checked is then called explicitly, so the
                    // non-member list is built even when that tab was already checked. The last
                    // call passes the first tile, "no discount", through DiscountChecked again.
                    RadDiscount.IsChecked = true;
                    RadBtn_Checked(RadDiscount, null);
                    RadDis_Checked(WpDiscountInfo.Children[0], null);
                }
            }
            catch (Exception error)
            {
                WriteLog( Application.Current.TryFindResource("str_Afterclickingthemembercardtheabnormaloccurred").ToString() + error.Message + error.StackTrace);
            }
        }

        /// <summary>
        /// 操作方式切换时控制切换方式切换时按钮内容
        /// </summary>
        private void SpMemInfo_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

            // The Tag "novip" or "vip" drives BtnUseMem_Click and the quick-key caption. It
            // follows the member strip's visibility.
            if (SpMemInfo.Visibility == Visibility.Collapsed)
            {
                BtnUseMem.Tag = "novip";

                // In full-keyboard mode the caption includes the quick key configured for pvno
                // "4001" under the card menu item's name.
                if (Public.isFullKeyboard)
                {
                    string iDValue = "";
                    BtnUseMem.Content = string.Format(Application.Current.TryFindResource("str_Usemembercard0").ToString()
                        , APICommons.GetUserQuickKeyByPvno("4001", menuItemVip.Name, out iDValue));
                }
                else
                {
                    BtnUseMem.Content = Application.Current.TryFindResource("str_Membercardusing").ToString();
                }
            }
            else
            {
                BtnUseMem.Tag = "vip";
                if (Public.isFullKeyboard)
                {
                    string iDValue = "";
                    BtnUseMem.Content = string.Format(Application.Current.TryFindResource("str_Dismissalmembercard0").ToString()
                        , APICommons.GetUserQuickKeyByPvno("4001", menuItemVip.Name, out iDValue));
                }
                else
                {
                    BtnUseMem.Content = Application.Current.TryFindResource("str_Dismissalmembercard").ToString();
                }
            }
        }
        #endregion

        #region 折扣方案整体处理
        /// <summary>
        /// 切换选择折扣方案的方式
        /// </summary>
        private void RadBtn_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            try
            {
                // Runs both as the tabs' Checked handler and directly, with a null event, from
                // other methods. The sender is expected to be one of the three tab radio buttons.
                RadioButton rad = sender as RadioButton;
                // IsChecked is set again so that a direct call also shows the tab as checked.
                // Focus then moves to the tab for keyboard use.
                rad.IsChecked = true;
                rad.Focus();

                if (rad.Name == "RadMemDiscount")
                {
                    SpMemberDiscounts.Visibility = Visibility.Visible;

                    // Hidden, unlike Collapsed, keeps the space of the other two panels in the
                    // layout while the member panel is shown.
                    WpDiscountInfo.Visibility = Visibility.Hidden;
                    WpFullMinus.Visibility = Visibility.Hidden;
                    // The member plan panel is emptied and rebuilt on every switch.
                    WpMemberprice.Children.Clear();

                    // act1 is the "no offer" entry, with id −1 and an empty mutualpmid, so
                    // selecting it never reaches the payment conflict check in DiscountChecked.
                    act1 = new ActivityInfo()
                    {
                        activityId = -1,
                        dnFlag = 0,
                        activityName = Application.Current.TryFindResource("str_Nospecialoffer").ToString(),
                        mutualpmid = ""
                    };
                    ContentViewControl cvc_one = new ContentViewControl(200, 45, act1.activityName, 18, "#333333")
                    {
                        Margin = new Thickness(5),
                        Tag = act1
                    };
                    cvc_one.MouseLeftButtonDown += RadDis_Checked;
                    cvc_one.TouchDown += RadDis_Checked;
                    // Focus selection is wired only in full-keyboard mode. There, moving focus
                    // onto the tile selects it.
                    if (Public.isFullKeyboard)
                    {
                        cvc_one.GotFocus += RadDis_Checked;
                    }
                    // The member plan list is fetched again on every switch, so a changed grade or
                    // table is reflected.
                    List<ActivityInfo> activities = GetDiscount(3, getMeminfoMembergradeidInt());
                    List<ActivityInfo> list_Mem = new List<ActivityInfo>();
                    if (activities != null && activities.Count > 0)
                    {
                        list_Mem = activities.FindAll(a => a.activityType == 3).ToList();
                    }

                    if (list_Mem != null && list_Mem.Count > 0)
                    {
                        foreach (ActivityInfo activityInfo in list_Mem)
                        {
                            ContentViewControl rad_M = new ContentViewControl(200, 45, activityInfo.activityName, 18, "#333333")
                            {
                                Tag = activityInfo,
                                Margin = new Thickness(5)
                            };
                            rad_M.MouseLeftButtonDown += RadDis_Checked;
                            rad_M.TouchDown += RadDis_Checked;
                            if (Public.isFullKeyboard)
                            {
                                rad_M.GotFocus += RadDis_Checked;
                            }
                            WpMemberprice.Children.Add(rad_M);
                        }
                        // "No offer" is inserted first, so index 0 of the member panel is always
                        // it.
                        WpMemberprice.Children.Insert(0, cvc_one);

                        //如果查找到则选中
                        if (!list_Mem.Exists(a => a.activityId == OldActivity.activityId && a.activityType == OldActivity.activityType) && OldActivity.activityId > 0)
                        {
                            // Reached when the saved scheme has a positive id that none of the
                            // member plans has. The "no offer" tile is then selected as a normal
                            // choice, and the first coupon tile is only coloured.
                            huixianflag = 0;
                            RadDis_Checked(WpMemberprice.Children[0] as ContentViewControl, null);
                            if (WpMemberCoupon.Children.Count > 0)
                            {
                                ((WpMemberCoupon.Children[0] as ContentViewControl)).CheckYellow();
                            }
                        }
                        else
                        {
                            // Reached when the saved scheme is among the member plans, or has an
                            // id of 0 or less. The loop selects the matching tile, if there is
                            // one.
                            foreach (ContentViewControl rad_M in WpMemberprice.Children)
                            {
                                ActivityInfo a_M = (rad_M.Tag as ActivityInfo);
                                // With no saved scheme (0/0), the first member plan of type 3 is
                                // chosen. The leading "no offer" tile has type 0, so it is
                                // skipped.
                                if (OldActivity.activityType == 0 && OldActivity.activityId == 0)
                                {
                                    huixianflag = 0;
                                    if (a_M.activityType != 3) continue;
                                    RadDis_Checked(rad_M, null);
                                    break;
                                }
                                else
                                {
                                    // A saved id of 0 or less other than 0/0, such as −1, is
                                    // selected only if a tile has the same id and type.
                                    if (a_M.activityId == OldActivity.activityId && a_M.activityType == OldActivity.activityType)
                                    {
                                        huixianflag = 0;
                                        RadDis_Checked(rad_M, null);
                                        break;
                                    }
                                }
                                
                            }
                        }
                    }
                    else
                    {
                        // With no member plans, the first tile of the discount panel is selected,
                        // whatever that panel held from its last build. The first coupon tile, "no
                        // offer", is then chosen, which re-prices the bill without a coupon.
                        RadDis_Checked(WpDiscountInfo.Children[0] as ContentViewControl, null);
                        if (WpMemberCoupon.Children.Count > 0)
                        {
                            RadCouponDis_Checked(WpMemberCoupon.Children[0], null);
                        }
                    }

                }
                else if (rad.Name == "RadDiscount")
                {
                    List<ActivityInfo> activities;

                    // With a card attached, discount and full-minus lists are requested for the
                    // member's grade (guestflag 3). Otherwise the non-member list is requested
                    // (guestflag 2).
                    if (SpMemInfo.Visibility == Visibility.Visible)
                    {
                        activities = GetDiscount(3, getMeminfoMembergradeidInt());
                    }
                    else
                    {
                        activities = GetDiscount(2, 0);
                    }

                    SpMemberDiscounts.Visibility = Visibility.Hidden;

                    WpDiscountInfo.Visibility = Visibility.Visible;
                    WpFullMinus.Visibility = Visibility.Hidden;

                    // The panel is cleared and "no discount" is added first, so index 0 of the
                    // discount panel is that tile.
                    WpDiscountInfo.Children.Clear();

                    act1 = new ActivityInfo()
                    {
                        activityId = -1,
                        dnFlag = 0,
                        activityName = Application.Current.TryFindResource("str_Nodiscount").ToString(),
                        mutualpmid = ""
                    };
                    ContentViewControl cvc_rad = new ContentViewControl(200, 45, act1.activityName, 18, "#333333")
                    {
                        Tag = act1,
                        Margin = new Thickness(5)
                    };
                    cvc_rad.MouseLeftButtonDown += RadDis_Checked;
                    cvc_rad.TouchDown += RadDis_Checked;
                    // This tile gets GotFocus selection in both keyboard modes. The plan tiles get
                    // it only in full-keyboard mode.
                    cvc_rad.GotFocus += RadDis_Checked;
                    WpDiscountInfo.Children.Add(cvc_rad);
                    if (activities != null && activities.Count > 0)
                    {
                        foreach (ActivityInfo activityInfo in activities)
                        {
                            // Only type 1 entries appear as discounts. The same scheme request
                            // feeds the full-minus tab, which keeps only type 2.
                            if (activityInfo.activityType == 1)
                            {
                                ContentViewControl rad_D = new ContentViewControl(200, 45, activityInfo.activityName, 18, "#333333")
                                {
                                    Tag = activityInfo,
                                    Margin = new Thickness(5)
                                };
                                rad_D.MouseLeftButtonDown += RadDis_Checked;
                                rad_D.TouchDown += RadDis_Checked;
                                if (Public.isFullKeyboard)
                                {
                                    rad_D.GotFocus += RadDis_Checked;
                                }
                                WpDiscountInfo.Children.Add(rad_D);
                            }
                        }
                        //如果查找到则选中
                        if (!activities.Exists(a => a.activityId == OldActivity.activityId && a.activityType == OldActivity.activityType) && OldActivity.activityId > 0)
                        {
                            // Reached when the saved scheme has a positive id that is missing from
                            // the returned list. huixianflag is cleared, and the panel's first
                            // child, "no discount", is passed to RadDis_Checked as a fresh choice.
                            huixianflag = 0;
                            RadDis_Checked(WpDiscountInfo.Children[0] as RadioButton, null);
                        }
                        else
                        {
                            foreach (ContentViewControl rad_D in WpDiscountInfo.Children)
                            {
                                // For a saved 0/0 scheme the loop stops at the first tile. In this
                                // panel that tile is "no discount" with id −1, so it is selected
                                // as a normal choice.
                                ActivityInfo a = (rad_D.Tag as ActivityInfo);
                                //为空且不是无优惠时
                                if (OldActivity.activityId == 0 && OldActivity.activityType == 0)
                                {
                                    if (a.activityId != -1)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        huixianflag = 0;
                                        RadDis_Checked(rad_D, null);
                                        break;
                                    }
                                }

                                if (a.activityId == OldActivity.activityId && a.activityType == OldActivity.activityType)
                                {
                                    // A positive matching id is replayed as an echo, with no
                                    // reason prompt or re-pricing. Re-selecting "no discount" (id
                                    // −1) goes through the normal path.
                                    if (a.activityId > 0)
                                    {
                                        huixianflag = 1;
                                    }
                                    else
                                    {
                                        huixianflag = 0;
                                    }
                                    RadDis_Checked(rad_D, null);
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // No schemes came back, so "no discount" is the panel's only tile and it
                        // is passed on.
                        RadDis_Checked(WpDiscountInfo.Children[0] as RadioButton, null);
                    }

                }
                else if (rad.Name == "RadFullMinus")
                {
                    WpFullMinus.Children.Clear();
                    WpFullMinus.Visibility = Visibility.Visible;

                    WpDiscountInfo.Visibility = Visibility.Hidden;
                    SpMemberDiscounts.Visibility = Visibility.Hidden;

                    List<ActivityInfo> activities;

                    if (SpMemInfo.Visibility == Visibility.Visible)
                    {
                        activities = GetDiscount(3, getMeminfoMembergradeidInt());
                    }
                    else
                    {
                        activities = GetDiscount(2, 0);
                    }

                    act1 = new ActivityInfo()
                    {
                        activityId = -1,
                        dnFlag = 0,
                        activityName = Application.Current.TryFindResource("str_Nospecialoffer").ToString(),
                        mutualpmid = ""
                    };
                    ContentViewControl cvc_rad = new ContentViewControl(200, 45, act1.activityName, 18, "#333333")
                    {
                        Tag = act1,
                        Margin = new Thickness(5)
                    };
                    cvc_rad.MouseLeftButtonDown += RadDis_Checked;
                    cvc_rad.TouchDown += RadDis_Checked;
                    cvc_rad.GotFocus += RadDis_Checked;
                    WpFullMinus.Children.Add(cvc_rad);
                    if (activities != null && activities.Count > 0)
                    {
                        foreach (ActivityInfo activityInfo in activities)
                        {
                            if (activityInfo.activityType == 2)
                            {
                                ContentViewControl rad_F = new ContentViewControl(200, 45, activityInfo.activityName, 18, "#333333")
                                {
                                    Tag = activityInfo,
                                    Margin = new Thickness(5)
                                };
                                rad_F.MouseLeftButtonDown += RadDis_Checked;
                                rad_F.TouchDown += RadDis_Checked;
                                if (Public.isFullKeyboard)
                                {
                                    rad_F.GotFocus += RadDis_Checked;
                                }
                                WpFullMinus.Children.Add(rad_F);
                            }
                        }

                        //如果查找到则选中
                        if (!activities.Exists(a => a.activityId == OldActivity.activityId && a.activityType == OldActivity.activityType) && OldActivity.activityId > 0)
                        {
                            // A positive saved id that is missing from the list clears huixianflag
                            // and passes the first child, "no offer", to RadDis_Checked.
                            huixianflag = 0;
                            RadDis_Checked(WpFullMinus.Children[0] as RadioButton, null);
                        }
                        else
                        {
                            // With a saved 0/0 scheme no tile matches, because "no offer" has id
                            // −1 and the plans are type 2. Nothing is selected, and this switch
                            // does not re-price the bill.
                            foreach (ContentViewControl rad_F in WpFullMinus.Children)
                            {
                                ActivityInfo a = (rad_F.Tag as ActivityInfo);
                                if (a.activityId == OldActivity.activityId && a.activityType == OldActivity.activityType)
                                {
                                    // As in the discount tab, only a positive matching id is
                                    // replayed as an echo.
                                    if (a.activityId > 0)
                                    {
                                        huixianflag = 1;
                                    }
                                    else
                                    {
                                        huixianflag = 0;
                                    }
                                    RadDis_Checked(rad_F, null);
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        RadDis_Checked(WpDiscountInfo.Children[0] as RadioButton, null);
                    }
                }


            }
            catch (Exception l)
            {
                WriteLog("RadBtn_Checked报错：" + l.Message + l.StackTrace);
            }
        }

        /// <summary>
        /// Focusing a tab checks it, so moving the keyboard focus onto a tab switches to it.
        /// </summary>
        private void RadBtn_GotFocus(object sender, RoutedEventArgs e)
        {
            var rad_M = (sender as RadioButton);
            rad_M.IsChecked = true;
        }

        /// <summary>
        /// 切换勾选的折扣方案
        /// </summary>
        private void RadDis_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // The wrap panel that holds the tile decides which group is cleared. A tile placed
                // outside these three panels keeps the other tiles' check state.
                string nameP = ((sender as ContentViewControl).Parent as WrapPanel).Name;
                if (nameP == "WpDiscountInfo")
                {
                    // Every tile in the group is unchecked before DiscountChecked colours the
                    // chosen one, so each group shows one selected tile.
                    foreach (ContentViewControl rad in WpDiscountInfo.Children)
                    {
                        rad.UnCheck();
                    }
                }
                else if (nameP == "WpFullMinus")
                {
                    foreach (ContentViewControl rad in WpFullMinus.Children)
                    {
                        rad.UnCheck();
                    }
                }
                else if (nameP == "WpMemberprice")
                {
                    foreach (ContentViewControl rad in WpMemberprice.Children)
                    {
                        rad.UnCheck();
                    }
                }

                // DiscountChecked runs synchronously here. BeginDiscountChecked is the pool-thread
                // variant of the same call.
                DiscountChecked(sender);
            }
            catch (Exception o)
            {
                // Any exception, such as a sender that is not a tile inside a WrapPanel, is only
                // logged.
                WriteLog(o.Message + o.StackTrace);
            }
        }
        /// <summary>
        /// 异步执行折扣方案选择
        /// </summary>
        /// <param name="sender"></param>
        private void BeginDiscountChecked(object sender)
        {
            DischountOnCheckedHandler db = new DischountOnCheckedHandler(DiscountChecked);
            // The delegate runs DiscountChecked on a pool thread. DiscountChecked itself marshals
            // onto the dispatcher, so it may be called from either thread.
            db.BeginInvoke(sender, EndDiscountChecked, db);
        }
        /// <summary>
        /// 结束异步折扣方案选择
        /// </summary>
        /// <param name="ar"></param>
        private void EndDiscountChecked(IAsyncResult ar)
        {
            // EndInvoke completes the asynchronous call and rethrows here any exception that
            // DiscountChecked raised on the pool thread.
            DischountOnCheckedHandler db = (DischountOnCheckedHandler)ar.AsyncState;
            db.EndInvoke(ar);
        }

        /// <summary>
        /// 选择折扣方案后的操作
        /// </summary>
        /// <param name="sender"></param>
        private void DiscountChecked(object sender)
        {
            // All work happens on the UI thread. The dialogs opened here are modal, and the
            // controls they touch belong to the UI thread.
            Dispatcher.Invoke(new Action(() =>
            {
                // The tile is coloured before any check, so each refusal below uncolours it again
                // and recolours the first tile of its group.
                var contentViewControl = sender as ContentViewControl;
                var activity = (contentViewControl.Tag as ActivityInfo);
                contentViewControl.CheckBlue();
                // huixianflag 1 means the selection is only replaying a scheme saved on the bill.
                // That path skips the reason prompt, authorisation and re-pricing, marks the
                // scheme authorised, and clears the flag so the next click is handled normally.
                if (huixianflag == 0)
                {
                    // reason is cleared so that it belongs to the scheme being chosen now.
                    reason = "";
                    // mutualpmid lists payment method ids, separated by commas, that cannot be
                    // combined with this scheme. If any of them has already been used on this
                    // bill, the scheme is refused and the first tile in the group is selected
                    // instead.
                    if (!string.IsNullOrEmpty(activity.mutualpmid))
                    {
                        // Empty entries are dropped, so "5,,7" yields the two ids "5" and "7".
                        string[] StrArr = activity.mutualpmid.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        if (StrArr != null && StrArr.Length > 0)
                        {
                            // Locally saved payments for this bill number are checked first, then
                            // the payment list the server returned with the bill.
                            List<SavePayModel> paymentsTmpList = SettleAccounts.Api.GetPayments(LblPreCount.Tag.ToString().Trim());
                            // Each excluded id is checked against local payments first and then
                            // against the server's list. The first match refuses the scheme and
                            // ends the whole method without re-pricing.
                            foreach (var item in StrArr)
                            {
                                foreach (var SavePayModelTmp in paymentsTmpList)
                                {
                                    // pmid is compared as text with each excluded id, so "05" and
                                    // "5" do not match.
                                    if (item.Equals(SavePayModelTmp.PayMethodModel.pmid.ToString()))
                                    {
                                        DiscountCheckMsg(contentViewControl, activity, SavePayModelTmp);
                                        return;
                                    }
                                }
                                if (getMenuByTable.paymentlist != null)
                                {
                                    foreach (var SettlePaymentListItemTmp in getMenuByTable.paymentlist)
                                    {
                                        // Payment methods 1001, 1002, 1003 and 802 count as
                                        // conflicting only when their price is above 0. Every
                                        // other method counts whenever it is present.
                                        if((SettlePaymentListItemTmp.pmid != 1001 && 
                                            SettlePaymentListItemTmp.pmid != 1002 && 
                                            SettlePaymentListItemTmp.pmid != 1003 &&
                                            SettlePaymentListItemTmp.pmid != 802) || SettlePaymentListItemTmp.price > 0)
                                        { 
                                            if (item.Equals(SettlePaymentListItemTmp.pmid.ToString()))
                                            {
                                                // Only the payment name is filled in, because
                                                // DiscountCheckMsg reads nothing else from the
                                                // model.
                                                DiscountCheckMsg(contentViewControl, activity, new SavePayModel()
                                                {
                                                    PayMethodModel = new payment()
                                                    {
                                                        pmname = SettlePaymentListItemTmp.pmname
                                                    }
                                                });
                                                return;
                                            }
                                        }
                                    }
                                }
                            }
                            
                        }
                    }
                    //会员会员优惠
                    if (activity.activityType == 3)
                    {
                        // OldActivity takes the member plan before the balance check, so the first
                        // pricing request below uses it.
                        OldActivity = activity;
                        memberpricetype = 0;
                        string msg = "";
                        //会员价.优惠折扣菜

                        getMenubytableReq = new AlreadyOrderRequestClass();
                        if (selectedCoupon != null)
                        {
                            getMenubytableReq.expanddiscount = selectedCoupon.ExpandDiscount;
                            getMenubytableReq.expandtempletid = selectedCoupon.TemplateId;
                            getMenubytableReq.expanddishs = selectedCoupon.ExpandDishes;
                            getMenubytableReq.expandid = selectedCoupon.CouponIds[0];
                            getMenubytableReq.expandscope = selectedCoupon.expandscope;
                        }
                        getMenubytableReq.dsid = OldActivity.activityId;
                        getMenubytableReq.dstype = OldActivity.activityType;
                        getMenubytableReq.dsName = OldActivity.activityName;
                        memberpricetype = 0;
                        // This is the stored-value balance left after paying the bill priced under
                        // this member plan. For example, 100.00 − 128.50 gives −28.50, which
                        // triggers the fallback choice below. The [0] index relies on GetBillInfo
                        // returning at least one bill.
                        double balance = userBalance - GetBillInfo(getMenubytableReq, 2, false)[0].totalconsume;
                        if (balance < 0)
                        {
                            // When the balance cannot cover the bill, the plan flags choose a
                            // fallback. usebenefitflag 1 gives 3, where the server picks which
                            // dishes still get member pricing from the balance. A member flag of 0
                            // with discount type 1 gives 1, discount 0 with member 1 gives 2, both
                            // 0 keeps 0, and anything else gives 4.
                            if (activity.usebenefitflag == 1)
                            {
                                memberpricetype = 3;
                                msg = Application.Current.TryFindResource("str_Thisordercannotenjoythememberdiscountofalldishesandthesystemwillautomaticallycalculatetheitemsthatcanenjoythememberdiscountaccordingtothecurrentstoredvaluebalance").ToString();
                            }
                            else if (activity.usememberflag == 0 && activity.usediscounttypeflag == 0)
                            {
                                memberpricetype = 0;
                            }
                            else if (activity.usememberflag == 0 && activity.usediscounttypeflag == 1)
                            {
                                memberpricetype = 1;
                                msg = Application.Current.TryFindResource("str_Discountinthepromotionisnotapplicable").ToString();
                            }
                            else if (activity.usediscounttypeflag == 0 && activity.usememberflag == 1)
                            {
                                memberpricetype = 2;
                                msg = Application.Current.TryFindResource("str_Memberpriceinthepromotionisnotapplicable").ToString();
                            }
                            else
                            {
                                memberpricetype = 4;
                                msg = Application.Current.TryFindResource("str_Pleaserechargeandusetheprogramfirst").ToString();
                            }

                        }
                        else
                        {
                            // When the balance covers the bill, full member pricing stays, and the
                            // bill remains as the first request priced it.
                            memberpricetype = 0;
                        }
                        // On the first member selection after a card is attached, the fallback is
                        // applied silently. Every later selection first asks for confirmation in
                        // PreBillMemberpriceType.
                        if (IsFirstSelected)
                        {
                            // The flag is cleared at once, so only the first member selection
                            // after a card is attached skips the confirmation.
                            IsFirstSelected = false;
                            //切换会员方式
                            switch (memberpricetype)
                            {
                                #region 方案二方案三
                                // Types 1 to 3 re-price the bill with this plan and keep it as the
                                // current activity.
                                case 1:
                                case 2:
                                case 3:
                                    //相当于其他活动变了
                                    getMenubytableReq = new AlreadyOrderRequestClass();
                                    if (selectedCoupon != null)
                                    {
                                        getMenubytableReq.expanddiscount = selectedCoupon.ExpandDiscount;
                                        getMenubytableReq.expandtempletid = selectedCoupon.TemplateId;
                                        getMenubytableReq.expanddishs = selectedCoupon.ExpandDishes;
                                        getMenubytableReq.expandid = selectedCoupon.CouponIds[0];
                                        getMenubytableReq.expandscope = selectedCoupon.expandscope;
                                    }
                                    getMenubytableReq.dsid = activity.activityId;
                                    getMenubytableReq.dstype = activity.activityType;
                                    getMenubytableReq.dsName = activity.activityName;
                                    GetBillInfo(getMenubytableReq, 2, false);
                                    OldActivity = activity;
                                    break;
                                #endregion

                                #region 方案一
                                // Type 4 cannot be used with the current balance. The bill is
                                // re-priced with no scheme (dsid −1) and the "no offer" tile is
                                // chosen again.
                                case 4:
                                    getMenubytableReq = new AlreadyOrderRequestClass();
                                    if (selectedCoupon != null)
                                    {
                                        getMenubytableReq.expanddiscount = selectedCoupon.ExpandDiscount;
                                        getMenubytableReq.expandtempletid = selectedCoupon.TemplateId;
                                        getMenubytableReq.expanddishs = selectedCoupon.ExpandDishes;
                                        getMenubytableReq.expandid = selectedCoupon.CouponIds[0];
                                        getMenubytableReq.expandscope = selectedCoupon.expandscope;
                                    }
                                    getMenubytableReq.dsid = -1;
                                    getMenubytableReq.dstype = 0;
                                    // memberpricetype is reset to 0 before the request, so neither
                                    // the no-scheme pricing nor a later pre-settlement carries a
                                    // member pricing mode.
                                    memberpricetype = 0;
                                    GetBillInfo(getMenubytableReq, 2, false);
                                    (WpMemberprice.Children[0] as RadioButton).IsChecked = true;
                                    break;
                                #endregion

                                // Type 0 needs no second request, because the first pricing call
                                // already applied this plan.
                                default:
                                    OldActivity = activity;
                                    break;
                            }
                        }
                        else
                        {
                            //第一次之后的会员切换选择
                            if (memberpricetype != 0)
                            {
                                // Later selections that need a fallback ask first. The dialog
                                // shows the message chosen above together with the negative
                                // balance.
                                PreBillMemberpriceType PreBillMemberpriceTypewindow = new PreBillMemberpriceType(msg, balance)
                                {
                                    Owner = this.Owner
                                };
                                // The fallback re-pricing runs only when the dialog raises
                                // OnSuccessed. If it closes without that, the bill stays as the
                                // first request priced it, while memberpricetype keeps the
                                // fallback value for the pre-settlement.
                                PreBillMemberpriceTypewindow.OnSuccessed += (sucess) =>
                                {
                                    switch (memberpricetype)
                                    {
                                        #region 方案二方案三
                                        case 1:
                                        case 2:
                                        case 3:

                                            //相当于其他活动变了
                                            getMenubytableReq = new AlreadyOrderRequestClass();
                                            if (selectedCoupon != null)
                                            {
                                                getMenubytableReq.expanddiscount = selectedCoupon.ExpandDiscount;
                                                getMenubytableReq.expandtempletid = selectedCoupon.TemplateId;
                                                getMenubytableReq.expanddishs = selectedCoupon.ExpandDishes;
                                                getMenubytableReq.expandid = selectedCoupon.CouponIds[0];
                                                getMenubytableReq.expandscope = selectedCoupon.expandscope;

                                            }
                                            getMenubytableReq.dsid = activity.activityId;
                                            getMenubytableReq.dstype = activity.activityType;
                                            getMenubytableReq.dsName = activity.activityName;
                                            GetBillInfo(getMenubytableReq, 2, false);
                                            OldActivity = activity;
                                            break;
                                        #endregion

                                        #region 方案一
                                        case 4:
                                            getMenubytableReq = new AlreadyOrderRequestClass();
                                            if (selectedCoupon != null)
                                            {
                                                getMenubytableReq.expanddiscount = selectedCoupon.ExpandDiscount;
                                                getMenubytableReq.expandtempletid = selectedCoupon.TemplateId;
                                                getMenubytableReq.expanddishs = selectedCoupon.ExpandDishes;
                                                getMenubytableReq.expandid = selectedCoupon.CouponIds[0];
                                                getMenubytableReq.expandscope = selectedCoupon.expandscope;

                                            }
                                            getMenubytableReq.dsid = -1;
                                            getMenubytableReq.dstype = 0;
                                            memberpricetype = 0;
                                            GetBillInfo(getMenubytableReq, 2, false);
                                            (WpMemberprice.Children[0] as RadioButton).IsChecked = true;
                                            break;
                                        #endregion

                                        default:
                                            OldActivity = activity;
                                            break;
                                    }
                                };
                                PreBillMemberpriceTypewindow.ShowInTaskbar = false;
                                PreBillMemberpriceTypewindow.ShowDialog();
                            }
                        }
                        //优惠券可以和会员方案共同存在
                        if (selectedCoupon != null)
                        {
                            // For example, EnableAmount 200 against Totalcomsume 150, ExpandSale
                            // 20 and a change amount of −5 compares 200 with 170, because a
                            // negative change amount counts as 0. The warning is then shown.
                            if (selectedCoupon.EnableAmount != 0)
                            {
                                if (selectedCoupon.EnableAmount > Totalcomsume + ExpandSale + (billAutochangeamount > 0 ? billAutochangeamount : 0))
                                {
                                    Toast.makeText(GrdRight, Application.Current.TryFindResource("str_Thereceivableamountislessthanthecouponactivationamountpleasereselectthediscountcoupon").ToString()).show();
                                    if (Public.isFullKeyboard)
                                    {
                                        // In full-keyboard mode the "no offer" coupon is chosen
                                        // through the focus handler, which also re-prices the
                                        // bill. In touch mode only the check state of the panel's
                                        // first child is set.
                                        RadCouponDis_GotFocus(WpMemberCoupon.Children[0], null);
                                    }
                                    else
                                    {
                                        (WpMemberCoupon.Children[0] as RadioButton).IsChecked = true;
                                    }
                                }
                            }
                        }
                    }
                    //除了会员（手动）优惠
                    else
                    {
                        // Manual schemes are priced with memberpricetype 0.
                        memberpricetype = 0;
                        // A scheme whose grade is above the operator's grade needs authorisation.
                        // In full-keyboard mode the check is deferred to the pre-settlement
                        // button: isAuthor stays false and BtnPreview_Click asks for it.
                        if (activity.activityGrade > Public.UserGrade)
                        {
                            if (Public.isFullKeyboard)
                            {
                                // The scheme is adopted without authorisation. BtnPreview_Click
                                // then sees an activityGrade above the operator's grade with
                                // isAuthor false, and asks at that point.
                                OldActivity = activity;
                                isAuthor = false;
                                reason = "";
                            }
                            else
                            {
                                // Authorize shows the authorisation dialog modally for this scheme
                                // id and returns whether it succeeded.
                                bool isAuthority = Authorize(activity.activityId);
                                if (isAuthority)
                                {
                                    isAuthor = true;
                                    // dnFlag 1 requires a discount reason. If the reason dialog is
                                    // closed with no reason, the selection is undone and the
                                    // group's first tile is selected again.
                                    if (activity.dnFlag == 1)
                                    {
                                        reason = "";
                                        // The reason dialog offers the configured remark list and
                                        // starts empty. Only a non-empty answer is kept.
                                        PreDiscountReason pre = new PreDiscountReason(BasicsStaticInformationClass.DiscountRemarkList, "")
                                        {
                                            Background = { Opacity = 0.7 },
                                            Owner = this,
                                            ShowInTaskbar = false
                                        };
                                        pre.OnSuccessed += reasons =>
                                        {
                                            if (!string.IsNullOrEmpty(reasons))
                                            {
                                                reason = reasons;
                                            }

                                        };
                                        pre.ShowDialog();
                                        if (reason == "")
                                        {
                                            contentViewControl.UnCheck();
                                            (((contentViewControl).Parent as WrapPanel).Children[0] as ContentViewControl).CheckBlue();
                                            return;
                                        }
                                        else
                                        {
                                            OldActivity = activity;
                                        }
                                    }
                                    else
                                    {
                                        OldActivity = activity;
                                    }
                                }
                                else
                                {
                                    // When authorisation is refused, OldActivity keeps the
                                    // previous scheme and the bill is not re-priced.
                                    isAuthor = false;
                                    contentViewControl.UnCheck();
                                    (((contentViewControl).Parent as WrapPanel).Children[0] as ContentViewControl).CheckBlue();
                                    return;
                                }
                            }
                        }
                        else
                        {
                            if (Public.isFullKeyboard)
                            {
                                // Full-keyboard mode skips the reason prompt here.
                                // BtnPreview_Click asks for a reason when dnFlag is 1 and none is
                                // set.
                                reason = "";
                                OldActivity = activity;
                            }
                            else
                            {
                                if (activity.dnFlag == 1)
                                {
                                    reason = "";
                                    PreDiscountReason pre = new PreDiscountReason(BasicsStaticInformationClass.DiscountRemarkList, "")
                                    {
                                        Background = { Opacity = 0.7 },
                                        Owner = this,
                                        ShowInTaskbar = false
                                    };
                                    pre.OnSuccessed += reasons =>
                                    {
                                        if (!string.IsNullOrEmpty(reasons))
                                        {
                                            reason = reasons;
                                        }

                                    };
                                    pre.ShowDialog();
                                    if (reason == "")
                                    {
                                        contentViewControl.UnCheck();
                                        (((contentViewControl).Parent as WrapPanel).Children[0] as ContentViewControl).CheckBlue();
                                        return;
                                    }
                                    else
                                    {
                                        OldActivity = activity;
                                    }
                                }
                                else
                                {
                                    OldActivity = activity;
                                }
                            }
                        }

                        // Every path that reaches this point has set OldActivity to the clicked
                        // scheme, so the request below prices exactly that scheme.
                        getMenubytableReq = new AlreadyOrderRequestClass();
                        getMenubytableReq.expandid = null;

                        // Outside member plans, the coupon is sent only when a card is attached
                        // and "no offer" (id −1) is the current scheme. Any other discount or
                        // full-minus is priced without the coupon.
                        if (SpMemInfo.Visibility == Visibility.Visible && OldActivity.activityId == -1)
                        {
                            if (selectedCoupon != null)
                            {
                                getMenubytableReq.expanddiscount = selectedCoupon.ExpandDiscount;
                                getMenubytableReq.expandtempletid = selectedCoupon.TemplateId;
                                getMenubytableReq.expanddishs = selectedCoupon.ExpandDishes;
                                getMenubytableReq.expandid = selectedCoupon.CouponIds[0];
                                getMenubytableReq.expandscope = selectedCoupon.expandscope;

                            }
                        }

                        getMenubytableReq.dsid = OldActivity.activityId;
                        getMenubytableReq.dstype = OldActivity.activityType;
                        getMenubytableReq.dsName = OldActivity.activityName;
                        memberpricetype = 0;
                        // isBlock is false here, as it is for member plans.
                        GetBillInfo(getMenubytableReq, 2, false);


                    }
                }
                else//设置了回显
                {
                    // The echo path adopts the saved scheme as authorised. With isAuthor true,
                    // BtnPreview_Click does not ask for authorisation again, even when the
                    // scheme's grade is above the operator's.
                    isAuthor = true;
                    huixianflag = 0;
                    OldActivity = activity;
                }
            }));
        }
        /// <summary>
        /// Shows which used payment method blocks the scheme, unselects the tile and recolours the
        /// first tile of its group. Any failure in here is ignored.
        /// </summary>
        private void DiscountCheckMsg(ContentViewControl rad, ActivityInfo activity, SavePayModel SavePayModelTmp)
        {
            try
            {
                string str_Msg = string.Format(Application.Current.TryFindResource("str_Alreadyused0notallowusing1").ToString()
                    , SavePayModelTmp.PayMethodModel.pmname, activity.activityName);
                Toast.makeText(SpDiscount, str_Msg).show();
                rad.UnCheck();
                (((rad).Parent as WrapPanel).Children[0] as ContentViewControl).CheckBlue();
            }
            catch
            {
            }
        }
        #endregion

        #region 授权|折扣原因/方案
        /// <summary>
        /// 授权
        /// </summary>
        /// <param name="dsid">折扣权限ID</param>
        private bool Authorize(int dsid)
        {

            // Authorisation is scoped to this table and the given scheme id. The returned details
            // are kept for later use.
            AuthorizationWindow authore = new AuthorizationWindow(1, tableNo, "", "PreDiscountScheme", 1, dsid, Application.Current.TryFindResource("str_Authoritycheck").ToString())
            {
                Owner = this,
                ShowInTaskbar = false,
                Background = { Opacity = 0.7 }
            };
            bool issuccess = authore.ShowDialog().Value;
            // The authorisation details are kept in AuthorizationReturnsCls whether or not the
            // check succeeded.
            AuthorizationReturnsCls = authore.AuthorizationRequestsCls;
            return issuccess;
        }

        /// <summary>
        /// 获取折扣方案-改成了同步
        /// </summary>
        private List<ActivityInfo> GetDiscount(int guestflag, long memgradeid)
        {
            WriteLog("调用接口获取折扣方案");
            try
            {
                // A new request object is built for every query and kept in getDiscountReq.
                // guestno carries the member grade id as text, or "0" for non-members.
                getDiscountReq = new DiscountSchemeRequest();
                getDiscountReq.epno = Epno;
                getDiscountReq.tableno = tableNo;
                getDiscountReq.guestno = memgradeid.ToString();
                getDiscountReq.guestflag = guestflag;

                // The query is synchronous on the calling thread, and RadBtn_Checked runs it on
                // every tab switch.
                var result = new BasicDataService().GetDiscountScheme(getDiscountReq);
                // An empty list and a failed call both return null. Only a failure shows the
                // server message.
                if (result != null && result.code == "0")
                {
                    if (result.list != null && result.list.Count > 0)
                    {
                        return result.list;
                    }
                }
                else
                {
                    // A null response shows a message box with no server text.
                    new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), result?.msg, MsgBoxButton.OK) { Owner = this, ShowInTaskbar = false }.ShowDialog();
                }
                return null;
            }
            catch (Exception)
            {
                // Exceptions return null without showing a message.
                return null;
            }


        }
        #endregion

        #region 预结算
        /// <summary>
        /// 预结算
        /// </summary>
        private void BtnPreview_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            try
            {
                switch (Public.backgroundType)
                {
                    case 1:
                    case 2:
                        // This applies only to background types 1 and 2 with the manual discount
                        // panel open. Text that double.Parse cannot read throws, and the outer
                        // catch logs it without submitting.
                        if(omp_grid.Visibility == Visibility.Visible)
                        {
                            // With the manual discount panel open, an empty value or 100 is
                            // rejected, because 100% means no discount.
                            if (string.IsNullOrEmpty(tb_omp_discount.Text) || 
                                (!string.IsNullOrEmpty(tb_omp_discount.Text) && double.Parse(tb_omp_discount.Text) == 100))
                            {
                                Toast.makeText(GrdRight, Application.Current.TryFindResource("str_100DiscountIsNotAllowedIfNotPleaseReturnOrCloseTheDiscount").ToString()).show();
                                return;
                            }
                            if (getMenuByTable.discountInfos != null)
                            {
                                Newtonsoft.Json.JsonSerializerSettings settings = new Newtonsoft.Json.JsonSerializerSettings();
                                settings.NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore;//null值不参与序列化
                                // The bill's discountInfos arrives as JSON text. A manual discount
                                // is refused when no dish on the bill allows discount, which shows
                                // as a discount_amount of 0.
                                discountInfosClass discountInfosTmp = Newtonsoft.Json.JsonConvert.DeserializeObject<discountInfosClass>(getMenuByTable.discountInfos.ToString(), settings);
                                if (discountInfosTmp != null && discountInfosTmp.discount_obj_pz != null && discountInfosTmp.discount_obj_pz.discount_amount == 0)
                                {
                                    Toast.makeText(GrdRight, Application.Current.TryFindResource("str_NoDiscountIsAllowedForDishesWithoutDiscount").ToString()).show();
                                    return;
                                }
                            }
                        }
                        break;
                    default:break;
                }
                // A fresh request is built on every press, so nothing from an earlier aborted
                // attempt carries over.
                billPreReq = new billRequestClass();

                billPreReq.tableno = tableNo;
                //请求头的epno就是开台的柜员号
                billPreReq.epno = Epno;
                billPreReq.computerip = Public.LocalIpV4HostIP;

                //如果选中的是优惠折扣菜
                billPreReq.memberpricetype = memberpricetype;
                // memberpricetype and reservebalance come from the last member-plan choice and the
                // loaded card.
                billPreReq.reservebalance = userBalance;

                //会员信息
                if (meminfo != null && SpMemInfo.Visibility == Visibility.Visible)
                {
                    // Member details go out only while a card is attached and meminfo has not been
                    // cleared by dismissing the card.
                    billPreReq.membername = meminfo.memberName;
                    billPreReq.memberno = meminfo.memberNo;
                    billPreReq.membergrade = meminfo.memberGrade;
                    billPreReq.membertypeid = meminfo.memberGrideId;
                    billPreReq.memberphone = meminfo.memberPhone;
                }
                else
                {
                    billPreReq.memberno = "";
                }

                // Schemes above the operator's grade that were not authorised at selection time
                // are authorised here. A refusal aborts without submitting.
                if (OldActivity.activityGrade > Public.UserGrade)
                {
                    if (!isAuthor)
                    {
                        // Authorisation that was deferred during full-keyboard selection happens
                        // here.
                        bool isAuthority = Authorize(OldActivity.activityId);
                        if (isAuthority)
                        {
                            isAuthor = true;
                            // After a successful authorisation, the reason is asked for only if
                            // the scheme requires one and none is set yet.
                            if (OldActivity.dnFlag == 1 && string.IsNullOrEmpty(reason))
                            {
                                reason = "";
                                PreDiscountReason pre = new PreDiscountReason(BasicsStaticInformationClass.DiscountRemarkList, "")
                                {
                                    Background = { Opacity = 0.7 },
                                    Owner = this,
                                    ShowInTaskbar = false
                                };
                                pre.OnSuccessed += reasons =>
                                {
                                    if (!string.IsNullOrEmpty(reasons))
                                    {
                                        reason = reasons;
                                    }

                                };
                                pre.ShowDialog();
                            }
                        }
                        else
                        {
                            // A refused authorisation returns without sending anything.
                            return;
                        }
                    }
                    else
                    {
                        //如果折扣有折扣原因限制
                        if (OldActivity.dnFlag == 1 && string.IsNullOrEmpty(reason))
                        {
                            reason = "";
                            PreDiscountReason pre = new PreDiscountReason(BasicsStaticInformationClass.DiscountRemarkList, "")
                            {
                                Background = { Opacity = 0.7 },
                                Owner = this,
                                ShowInTaskbar = false
                            };
                            pre.OnSuccessed += reasons =>
                            {
                                if (!string.IsNullOrEmpty(reasons))
                                {
                                    reason = reasons;
                                }

                            };
                            pre.ShowDialog();
                        }
                    }
                }
                else
                {
                    //如果折扣有折扣原因限制
                    if (OldActivity.dnFlag == 1 && string.IsNullOrEmpty(reason))
                    {
                        reason = "";
                        PreDiscountReason pre = new PreDiscountReason(BasicsStaticInformationClass.DiscountRemarkList, "")
                        {
                            Background = { Opacity = 0.7 },
                            Owner = this,
                            ShowInTaskbar = false
                        };
                        pre.OnSuccessed += reasons =>
                        {
                            if (!string.IsNullOrEmpty(reasons))
                            {
                                reason = reasons;
                            }

                        };
                        pre.ShowDialog();
                    }
                }
                // The final gate: a scheme that requires a reason is never submitted without one,
                // even after authorisation succeeded.
                if (OldActivity.dnFlag == 1 && string.IsNullOrEmpty(reason))
                {
                    return;
                }
                // A chosen coupon is sent with its first id. Without one, the expand fields are
                // zeroed and expandid is null.
                if (selectedCoupon != null)
                {
                    billPreReq.expanddishs = selectedCoupon.ExpandDishes;
                    billPreReq.expandid = selectedCoupon.CouponIds[0];
                    billPreReq.expandtempletid = selectedCoupon.TemplateId;
                    billPreReq.expanddiscount = selectedCoupon.ExpandDiscount;
                    billPreReq.expandscope = selectedCoupon.expandscope;
                }
                else
                {
                    billPreReq.expanddiscount = 0;
                    billPreReq.expandid = null;
                    billPreReq.expandscope = 0;
                }
                billPreReq.discountreason = reason;
                // An id of 0 means nothing was chosen, and it is sent as −1, the same as "no
                // discount".
                billPreReq.dsid = OldActivity.activityId == 0 ? -1 : OldActivity.activityId;
                billPreReq.dstype = OldActivity.activityType;
                // The checkbox starts from Public.preprintdefault in Window_Loaded.
                if (chk_PrintingPrestatement.IsChecked.Value)
                {
                    // preprint is inverted: 0 means print the pre-bill and 1 means skip it.
                    billPreReq.preprint = 0;
                }
                else
                {
                    billPreReq.preprint = 1;
                }
                // Print language type 2 asks for a language before printing. Cancelling that
                // dialog aborts the pre-settlement.
                if(billPreReq.preprint == 0 && Public.preprinttype == 2)
                {
                    int languageID = 0;
                    // The language dialog opens with the configured pre-print language.
                    PublicForms.LanguageChoice languageChoice = new PublicForms.LanguageChoice(Public.preprintlanguage)
                    {
                        Owner = this,
                        Background = { Opacity = 0.7 },
                        ShowInTaskbar = false
                    };
                    languageChoice.OnSuccessed += (languageidTmp) => 
                    {
                        languageID = languageidTmp;
                    };
                    // languageID is set only through OnSuccessed. A dialog that returns true
                    // without raising it sends 0.
                    if (languageChoice.ShowDialog().Value)
                    {
                        billPreReq.printlanguageid = languageID;
                    }
                    else
                    {
                        return;
                    }
                }
                // The bill's discountInfos and deposit setting are forwarded as they were loaded.
                billPreReq.discountInfos = getMenuByTable.discountInfos;
                billPreReq.collect_deposit = getMenuByTable.collect_deposit;
                if (getMenuByTable.collect_deposit == 1)
                {
                    billPreReq.depositmoney = getMenuByTable.depositmoney;
                    billPreReq.deposittype = getMenuByTable.deposittype;
                    int numX = getMenuByTable.member;
                    ApiModel<buffettablebillqueryClass> apiModel = new BuffetService().TablebillQuery(new TableOperationRequestsClass()
                    {
                        tableno = getMenuByTable.tableno
                    });
                    // When the buffet table query reports status 2, its nopaynum replaces the
                    // bill's head count.
                    if (apiModel != null && apiModel.code == "0" && apiModel.list != null && apiModel.list.Count > 0
                        && apiModel.list[0].status == 2)
                    {
                        numX = apiModel.list[0].nopaynum;
                    }

                    // Deposit sent: 0 once any payment line exists. The stored deposit_amount is
                    // sent when a deposit was already collected. Otherwise the deposit type
                    // decides: type 0 is one fixed depositmoney, and any other type is per person.
                    // For example, 4 unpaid diners × 50 = 200.
                    if (getMenuByTable.paylines > 0)
                    {
                        billPreReq.deposit_amount = 0;
                    }
                    else if (getMenuByTable.deposit_status == 1)
                    {
                        //买单后经过改菜，次单需要根据差价决定退还押金或补足差价
                        billPreReq.deposit_amount = getMenuByTable.deposit_amount;
                    }
                    else
                    {
                        if (getMenuByTable.deposittype == 0)
                        {
                            //为0的话表示单次消费，校正不处理
                            billPreReq.deposit_amount = getMenuByTable.depositmoney;
                        }
                        else
                        {
                            billPreReq.deposit_amount = numX * getMenuByTable.depositmoney;
                        }
                    }
                }
                PreCheckOut(billPreReq);
            }
            catch (Exception EX)
            {
                // Exceptions are logged with the failing method's name. Nothing is submitted after
                // the point of failure.
                WriteLog(Application.Current.TryFindResource("str_Loadingbillinginformationisabnormal").ToString() + EX.TargetSite.Name);
            }
        }

        /// <summary>
        /// 预结
        /// </summary>
        private void PreCheckOut(billRequestClass requestModel)
        {
            // When called from BtnPreview_Click, requestModel and billPreReq are the same object.
            // Changes made through either name go into the one request that is sent.
            switch (Public.backgroundType)
            {
                case 1:
                case 2:
                    // For background types 1 and 2 a negative scheme id is sent as 0. Any attached
                    // member grade forces scheme 0 of type 3.
                    if (requestModel.dsid < 0) requestModel.dsid = 0;
                    if (requestModel.membertypeid != 0)
                    {
                        billPreReq.dsid = 0;
                        billPreReq.dstype = 3;
                    }
                    break;
                default:break;
            }
            billPreReq.couponsused = cpqlist;
            // Coupon usage from the most recent bill load goes with the request.
            ApiModel result = new TableService().PrePayment(billPreReq);
            // Code "0" means the pre-settlement was accepted.
            if (result != null&& result.code =="0")
            {
                // Without the CheckingOuting privilege the pre-bill is still recorded, but the
                // window returns and releases the table instead of opening settlement.
                if(APICommons.ValidatePrivilege("CheckingOuting"))
                {
                    //优惠券应传标量
                    List<string> couponIds = new List<string>();
                    // expandid is added only when it is not empty.
                    if (!string.IsNullOrEmpty(billPreReq.expandid))
                    {
                        couponIds.Add(billPreReq.expandid);
                    }
                    // Settlement receives the coupon as a list holding only the single coupon id
                    // that was submitted, or an empty list.
                    SettleAccounts.SettleAccountsMain samw = new SettleAccounts.SettleAccountsMain(tableNo, billPreReq.membertypeid.ToString(), new CouponExpandInfo()
                    {
                        CouponIds = couponIds,
                        TemplateId = billPreReq.expandtempletid,
                        ExpandDishes = billPreReq.expanddishs,
                        ExpandDiscount = billPreReq.expanddiscount,
                        expandscope = billPreReq.expandscope
                    }, this,billPreReq.memberno)
                    {
                        // Settlement is owned by this window's owner and shown before this window
                        // closes. No release call is made on this path.
                        Owner = Owner,
                        ShowInTaskbar = false
                    };
                    samw.Show();
                    this.Close();
                }
                else
                {
                    // BtnBack_Click releases the table, clears the panels and closes the window.
                    BtnBack_Click(null, null);
                }
                
            }
            else if(result != null && result.code == "0010")
            {
                // On result 0010, and on any other failure below, the window closes, an owning
                // DishesWindow closes too, and the table is released.
                new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), result.msg, MsgBoxButton.OK) { Owner = this, ShowInTaskbar = false }.ShowDialog();
                PreviewBillChildren();
                try
                {
                    Close();
                }
                catch (Exception EX)
                {
                    WriteLog("BtnPreview_Click_This出错:" + EX.Source + EX.InnerException + EX.Message + EX.StackTrace);
                }
                if (Owner != null && Owner is DishesWindow)
                {
                    Owner.Close();
                }
                WriteLog("OK");
                // The release runs after this window has been closed.
                BillTableUsing(tableNo, "", Epno, "", 0);
                WindowCommon.FlushMemory();
            }
            else if(result != null && result.code == "4021")
            {
                // Result 4021 resubmits the same request. If the dialog is declined,
                // printmeituanallinpaycode is set to 1 first. Either way, this repeats for as long
                // as the server answers 4021.
                MeiTuanZhiHeYiTiChaoShi ord = new MeiTuanZhiHeYiTiChaoShi() { Owner = this };
                if (ord.ShowDialog().Value)
                {
                    PreCheckOut(requestModel);
                }
                else
                {
                    requestModel.printmeituanallinpaycode = 1;
                    PreCheckOut(requestModel);
                }
            }
            else
            {
                new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), result?.msg, MsgBoxButton.OK) { Owner = this, ShowInTaskbar = false }.ShowDialog();
                PreviewBillChildren();
                try
                {
                    Close();
                }
                catch (Exception EX)
                {
                    WriteLog("BtnPreview_Click_This:出错:" + EX.Message + EX.StackTrace + EX.Source + EX.Data + EX.TargetSite);
                }
                if (Owner != null && Owner is DishesWindow)
                {
                    Owner.Close();
                }
                WriteLog("OK");
                BillTableUsing(tableNo, "", Epno, "", 0);
                WindowCommon.FlushMemory();
            }

        }

        /// <summary>
        /// 清空预结界面
        /// </summary>
        private void PreviewBillChildren()
        {
            // meminfo becomes null here, so getMeminfoMembergradeidString reports no member
            // afterwards.
            try
            {
                WpBillInfo.Children.Clear();
                WpDiscountInfo.Children.Clear();
                meminfo = null;
                act1 = null;
                rad1 = null;
                rads = null;
                getDiscountReq = null;
                billPreReq = null;
                getMenubytableReq = null;
            }
            catch (Exception EX)
            {
                WriteLog("PreviewBillChildren出错:" + EX.Source + EX.InnerException + EX.Message + EX.StackTrace);
            }
        }
        #endregion

        #region  桌台相关处理
        /// <summary>
        /// 桌台释放处理
        /// </summary>
        /// <param name="tableno"></param>
        /// <param name="group"></param>
        /// <param name="useepno"></param>
        /// <param name="computername"></param>
        /// <param name="useflag"></param>
        /// <returns></returns>
        private bool BillTableUsing(string tableno, string group, string useepno, string computername, int useflag)
        {
            // Returns true only when the server answers code "0", either at once or after the
            // confirmed retry below.
            BillTableUsingRequestsClass btur = new BillTableUsingRequestsClass();
            btur.tableno = tableno;
            btur.group = group;
            btur.useepno = useepno;
            btur.computername = computername;
            btur.useflag = useflag; //接口中的useflag 0：开台 2：占用 3：解除占用 4：清台 所以如果是桌台管理界面就需要传2  如果是正常开台界面就传0
            btur.computerip = Public.LocalIpV4HostIP; //计算机ip地址
            ApiModel result2 = new TableService().SetUseTable(btur);
            if (result2 != null && result2.code == "0")
            {
                return true;
            }
            else
            {
                // Any failure, including no response, shows OccupancyReminder with the server
                // message. Declining it returns false.
                if (new OccupancyReminder(result2?.msg) { Topmost = true, ShowInTaskbar = false }.ShowDialog().Value)
                {
                    // When the occupancy prompt is confirmed, the request is sent again as useflag
                    // 5, with the intended flag carried in useFlagNew.
                    btur.useflag = 5;
                    btur.useFlagNew = useflag;
                    result2 = new TableService().SetUseTable(btur);
                    if (result2 != null && result2.code == "0")
                    {
                        return true;
                    }
                    else
                    {
                        // A failed retry shows the server message and returns false.
                        new MessageReminder.MessageReminder(result2?.msg).ShowDialog();
                        return false;
                    }
                }
                else return false;
            }
        }
        #endregion

        #region 快捷键及方法
        /// <summary>
        /// 初始化快捷键--是否使用菜单栏名称为快捷效果
        /// </summary>
        private void InitQuickBack()
        {
            try
            {
                string iDValue = "";
                // Bindings are rebuilt on every activation, so they are cleared first to avoid
                // handling a key twice.
                CommandBindings.Clear();
                menuItemBack = new MenuItem
                {
                    Header = Application.Current.TryFindResource("str_Return").ToString(),
                    Name = "Return"
                };
                // Escape runs cbBack_Executed, which behaves like the back button.
                PelvaViaAppCommands back = new PelvaViaAppCommands(Key.Escape, ModifierKeys.None, menuItemBack.Header.ToString());
                menuItemBack.Command = back.MyCommand;
                CommandBinding cb = new CommandBinding
                {
                    Command = back.MyCommand
                };
                cb.Executed += cbBack_Executed;
                CommandBindings.Add(cb);

                menuItemVip = new MenuItem
                {
                    Header = Application.Current.TryFindResource("str_Membercardusing").ToString(),
                    Name = "Usemembercard"
                };

                // Ctrl is added only when the configured quick key comes with an id.
                PelvaViaAppCommands vip = new PelvaViaAppCommands(APICommons.GetUserQuickKeyByPvno("4001", menuItemVip.Header.ToString(), out iDValue)
                    , string.IsNullOrEmpty(iDValue) ? ModifierKeys.None : ModifierKeys.Control, menuItemVip.Header.ToString());
                menuItemVip.Command = vip.MyCommand;
                CommandBinding cb1 = new CommandBinding
                {
                    Command = vip.MyCommand
                };
                // The card quick key runs CbVip_Executed, which behaves like pressing the card
                // button.
                cb1.Executed += CbVip_Executed;
                CommandBindings.Add(cb1);

                menuItemHelp = new MenuItem
                {
                    Header = Application.Current.TryFindResource("str_Checktheinstructions").ToString(),
                    Name = "Checktheinstructions"
                };
                // F1 runs CbHelp_Executed, which opens the instructions.
                PelvaViaAppCommands help = new PelvaViaAppCommands(Key.F1, ModifierKeys.None, menuItemHelp.Header.ToString());
                menuItemHelp.Command = help.MyCommand;
                CommandBinding cb2 = new CommandBinding
                {
                    Command = help.MyCommand
                };
                cb2.Executed += CbHelp_Executed;
                CommandBindings.Add(cb2);
            }
            catch (Exception e)
            {
                WriteLog("InitQuickBack出错:" + e.Source + e.InnerException + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// 说明
        /// </summary>
        private void CbHelp_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            PublicTool.OpenDirection();
        }

        /// <summary>
        /// 切换会员
        /// </summary>
        private void CbVip_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Passing null as the event makes BtnUseMem_Click skip setting Handled.
            BtnUseMem_Click(null, null);
        }
       
        /// <summary>
        /// 返回
        /// </summary>
        private void cbBack_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            BtnBack_Click(null, null);
        }
        #endregion
        #region 浏览日志
        /// <summary>
        /// 浏览日志
        /// </summary>
        private void WriteLog(string content)
        {
            // Every entry is written under this window's resource title.
            SettleAccounts.Api.WriteLog(Application.Current.TryFindResource("str_Presettlementinterface").ToString(), content);
        }
        #endregion

        #region 异步线程加载会员
        /// <summary>
        /// 开线程加载会员
        /// </summary>
        /// <param name="cno"></param>
        private void BeginLoad(string cno)
        {
            // Dispatcher.Invoke lets this run from any thread. Called on the UI thread, as from
            // LoadBillInfo, it runs the overlay code at once.
            Dispatcher.Invoke(new Action(() =>
            {
                // The loading overlay blocks input while the member loads on a pool thread. Each
                // success or failure path hides it again.
                GrdLoading.Background.Opacity = 0.4;
                GrdLoading.Visibility = Visibility.Visible;
                gifctl.AnimatedGIFControlLoaded(2);
                gifctl.StartAnimate();
            }));
            // The member query runs on a pool thread through the delegate's BeginInvoke, and
            // EndLoad is its completion callback.
            DoLoadAsync doLoad = new DoLoadAsync(LoadMember);
            doLoad.BeginInvoke(cno, EndLoad, doLoad);
        }

        /// <summary>
        /// 关闭线程资源
        /// </summary>
        /// <param name="ar"></param>
        private void EndLoad(IAsyncResult ar)
        {
        }

        /// <summary>
        /// 加载会员
        /// </summary>
        /// <param name="cno"></param>
        private void LoadMember(string cno)
        {

            string msg;
            List<UserAccountInfo> userInfos = new List<UserAccountInfo>();

            try
            {
                string code;
                // This runs on the pool thread started in BeginLoad. UI changes go through
                // Dispatcher.Invoke.
                userInfos = member.MemberCommon.UserAccount(cno, out msg, out code, out shopid, false, 0);
                // Code "0" with at least one account loads the first account. An empty list falls
                // back to the discount tab.
                if (code == "0")
                {
                    if (userInfos != null && userInfos.Count > 0)
                    {
                        // All control changes go back to the UI thread.
                        Dispatcher.Invoke(new Action(() =>
                        {
                            List<ActivityInfo> activityList =
                                setMeminfoData(userInfos[0], shopid);
                            if (activityList != null && activityList.Count > 0)
                            {
                                IsFirstSelected = true;
                                RadMemDiscount.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                RadMemDiscount.Visibility = Visibility.Collapsed;
                                // Without member plans, the saved scheme is cleared so the tab
                                // choice falls back to plain discount.
                                OldActivity.activityId = 0;
                                // OldActivity is changed in place, so the saved-scheme object that
                                // LoadBillInfo built loses its id and type.
                                OldActivity.activityType = 0;
                            }
                            // The tab choice mirrors the card-dialog callback in LoadBillInfo,
                            // except that a saved member type 3 falls back to discount when the
                            // member tab is hidden.
                            if (OldActivity.activityType == 1)
                            {
                                RadDiscount.IsChecked = true;
                            }
                            else if (OldActivity.activityType == 2)
                            {
                                RadFullMinus.IsChecked = true;
                            }
                            else if (OldActivity.activityType == 3)
                            {
                                if (RadMemDiscount.Visibility == Visibility.Visible)
                                {
                                    RadMemDiscount.IsChecked = true;
                                }
                                else
                                {
                                    RadDiscount.IsChecked = true;
                                }
                            }
                            else
                            {
                                if (RadMemDiscount.Visibility == Visibility.Visible)
                                {
                                    RadMemDiscount.IsChecked = true;
                                }
                                else
                                {
                                    RadDiscount.IsChecked = true;
                                }
                            }
                            // The overlay is hidden only after the tab has been switched.
                            GrdLoading.Visibility = Visibility.Collapsed;
                            gifctl.StopAnimate();
                        }));
                    }
                    else
                    {
                        Dispatcher.Invoke(new Action(() =>
                        {
                            // Any failure to load the member falls back to the plain discount tab
                            // with "no discount".
                            RadDiscount.IsChecked = true;
                            ((WpDiscountInfo.Children[0] as RadioButton)).IsChecked = true;
                            GrdLoading.Visibility = Visibility.Collapsed;
                            gifctl.StopAnimate();
                            WriteLog("预结加载会员信息失败：" + msg);
                            Toast.makeText(GrdRight, Application.Current.TryFindResource("str_Memberinformationloadingfailedpleasereswipe").ToString()).show();
                        }));
                    }
                }
                else
                {
                    Toast.makeText(GrdRight, msg).show();
                }
            }
            catch (Exception ex)
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    // An exception during the query or the UI update is logged, and the window
                    // falls back to the discount tab with "no discount".
                    WriteLog("预结加载会员信息失败：" + ex.Message + ex.StackTrace + ex.InnerException);
                    RadDiscount.IsChecked = true;
                    ((WpDiscountInfo.Children[0] as RadioButton)).IsChecked = true;
                    GrdLoading.Visibility = Visibility.Collapsed;
                    gifctl.StopAnimate();
                    Toast.makeText(GrdRight, Application.Current.TryFindResource("str_Memberinformationloadingfailedpleasereswipe").ToString()).show();
                }));
            }
        }
        #endregion

        #region 会员券
        /// <summary>
        /// 加载会员券
        /// </summary>
        /// <param name="shopid"></param>
        /// <param name="coupons"></param>
        private void LoadMemberCoupon(List<Coupon> coupons, string shopid)
        {
            // The coupon panel is rebuilt from scratch each time a card is loaded.
            WpMemberCoupon.Children.Clear();
            // The filter works on the caller's list in place. It drops coupons with no shop map,
            // coupons not valid for this shop id, and coupons of type 1. Later reads of
            // userInfo.coupons in setMeminfoData therefore see only the coupons that survived.
            coupons.RemoveAll(a => a.shop_ids == null || !a.shop_ids.ContainsKey(shopid) || a.type == 1);
            // templeteids keeps one tile per template. A template is recorded only after its tile
            // is added, so a later coupon of the same template can still qualify when an earlier
            // one was skipped.
            List<string> templeteids = new List<string>();
            ContentViewControl choose = null;

            // Coupons that list products, or whose template already has a tile, are skipped.
            foreach (Coupon coupon in coupons)
            {
                //先按照模板分类
                if (!templeteids.Contains(coupon.template_id) && coupon.products.Count() <= 0)
                {
                    //准入消费额0代表无限制
                    if (coupon.enable_amount != 0)
                    {
                        // For example, enable_amount 200 with Totalcomsume 150 and a change amount
                        // of 30 compares 200 with 180, and the coupon is skipped. A change amount
                        // of 0 or less adds nothing.
                        if (coupon.enable_amount > Totalcomsume + (billAutochangeamount > 0 ? billAutochangeamount : 0))
                        {
                            continue;
                        }
                    }
                    //原「限定范围」已变更为「扩展数据域」，解析格式为，第一个参数「0：菜单范围 | 1：单品口味范围」，第二参数「口味占比（单品口味范围使用）」，第三参数开始（包含）为菜品编码、单品编码，如果「限定范围」为「单品口味范围」就传入单品编码
                    coupon.products_ext = coupon.products_ext.Replace('，', ',');
                    // For example, "1,0.5,A1,A2" starts with 1, so 0.5 becomes the discount weight
                    // and the codes are A1 and A2. "0.8,D1,D2" does not start with 1, so it counts
                    // as menu scope with weight 0.8 and codes D1 and D2.
                    string[] extArr = coupon.products_ext.Split(',');
                    // A field list with a single entry falls through without being added, because
                    // it has no code list to match against.
                    if (extArr.Count() > 1)
                    {
                        double weight = 0.0d;
                        // A first value that is not a number from 0 to 1 drops the coupon.
                        if (double.TryParse(extArr[0], out weight) && weight >= 0 && weight <= 1)
                        {
                            List<string> extList = extArr.ToList();
                            if (weight == 1)
                            {
                                if (double.TryParse(extArr[1], out weight) && weight >= 0 && weight <= 1)
                                {
                                    // Both the scope flag and the flavour ratio are removed, so
                                    // ExpandDiscount carries the second value, not the first.
                                    extList.RemoveRange(0, 2);//丢掉前两项
                                    expandScope = 1;
                                }
                                else
                                {
                                    continue;//当框定类型为品项规格类型时，第二个参数为比例值，类型为double，但读取出错，形式出错，因此丢弃该条数据不再解析
                                }
                            }
                            else
                            {
                                // Menu scope keeps the first value as the discount weight and
                                // removes only that field.
                                extList.RemoveAt(0);
                                expandScope = 0;
                            }
                            //如果范围类型为菜单且不存在符合条件的Dishes实体，那么对其进行处理。
                            if (expandScope == 0)
                            {
                                // In menu scope the coupon is offered only if at least one billed
                                // dish has its dishesno among the listed codes.
                                if (getMenuByTable.list.Join(extList, dishes => dishes.dishesno, disno => disno, (dishes, disno) => new getMenuByTableMenuListItem()
                                {
                                    dishesno = dishes.dishesno
                                }).Count() <= 0)
                                {
                                    // No billed dish matches any listed code, so the coupon is not
                                    // offered.
                                    continue;
                                }
                            }
                            //如果范围类型为单品且不存在符合条件的Dishes实体，那么对其进行处理。
                            else
                            {
                                // In item scope only lines with packagezfflag 0 are matched, by
                                // rcno.
                                if (getMenuByTable.list.Where(o => o.packagezfflag == 0)
                                    .Join(extList, dishes => dishes.rcno, rcno => rcno, (dishes, rcno) => new getMenuByTableMenuListItem()
                                    {
                                        rcno = dishes.rcno
                                    }).Count() <= 0)
                                {
                                    continue;
                                }
                            }
                            // All coupon ids of the template are kept, although requests send only
                            // the first one.
                            CouponExpandInfo rcinfo = new CouponExpandInfo
                            {
                                TemplateId = coupon.template_id,
                                EnableAmount = coupon.enable_amount,
                                CouponIds = coupon.coupon_ids.ToList(),
                                Title = coupon.title,
                                ExpandDiscount = weight,
                                ExpandDishes = extList,
                                expandscope =  expandScope,
                            };
                            ContentViewControl rad = new ContentViewControl(200, 45, rcinfo.Title, 18, "#333333")
                            {
                                Tag = rcinfo,
                                Margin = new Thickness(5)
                            };
                            rad.MouseLeftButtonDown += RadCouponDis_Checked;
                            rad.TouchDown += RadCouponDis_Checked;
                            if (Public.isFullKeyboard)
                            {
                                rad.GotFocus += RadCouponDis_GotFocus;
                            }
                            // When echoing a saved bill, the coupon whose template matches the
                            // bill's expandtempletid becomes the one preselected.
                            if (huixianflag == 1 && ExpandTemplateId == rcinfo.TemplateId)
                            {
                                choose = rad;
                            }
                            WpMemberCoupon.Children.Add(rad);
                            templeteids.Add(coupon.template_id);
                        }
                        else
                        {
                            continue;//如果无法判断第一个值的类型则丢弃。
                        }
                    }
                }
            }
            // The labels for the member offer section are shown together with the coupon grid, and
            // hidden together when no coupon qualifies.
            if (WpMemberCoupon.Children.Count > 0)
            {
                lbl3.Visibility = Visibility.Visible;
                lbl4.Visibility = Visibility.Visible;
                GrdMemberCoupon.Visibility = Visibility.Visible;
                // The leading tile has no Tag. Choosing it leaves selectedCoupon null, which the
                // rest of the window reads as "no coupon".
                ContentViewControl cvc = new ContentViewControl(200, 45, Application.Current.TryFindResource("str_Nospecialoffer").ToString(), 18, "#333333");
                cvc.MouseLeftButtonDown += RadCouponDis_Checked;
                cvc.TouchDown += RadCouponDis_Checked;
                WpMemberCoupon.Children.Insert(0, cvc);
                if (Public.isFullKeyboard)
                {
                    cvc.GotFocus += RadCouponDis_GotFocus;
                    // In full-keyboard mode preselection goes through the focus handler, so the
                    // bill is re-priced immediately. In touch mode only the colour is set, and no
                    // bill request is made.
                    if (huixianflag == 1)
                    {
                        if (choose != null)
                        {
                            RadCouponDis_GotFocus(choose, null);
                        }
                        else
                        {
                            // Echoing without a matching template falls back to the "no offer"
                            // tile.
                            RadCouponDis_GotFocus(WpMemberCoupon.Children[0], null);
                        }
                    }
                    else
                    {
                        RadCouponDis_GotFocus(WpMemberCoupon.Children[0], null);
                    }
                }
                else
                {
                    if (huixianflag == 1)
                    {
                        if (choose != null)
                        {
                            choose.CheckYellow();
                        }
                        else
                        {
                            (WpMemberCoupon.Children[0] as ContentViewControl).CheckYellow();
                        }
                    }
                    else
                    {
                        (WpMemberCoupon.Children[0] as ContentViewControl).CheckYellow();
                    }
                }
            }
            else
            {
                GrdMemberCoupon.Visibility = Visibility.Collapsed;
                lbl3.Visibility = Visibility.Collapsed;
                lbl4.Visibility = Visibility.Collapsed;
            }
        }

        private void RadCouponDis_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Focus selection goes through the same path as a click, and exceptions are logged
                // under this handler's name.
                RadCouponDis_Checked(sender, e);
            }
            catch (Exception ex)
            {
                WriteLog("RadCouponDis_GotFocus出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 切换会员卷
        /// </summary>
        private void RadCouponDis_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            try
            {
                var radioButtonNew = sender as ContentViewControl;
                // All coupon tiles are unchecked and the chosen one is coloured yellow, including
                // the "no offer" tile.
                foreach (ContentViewControl rad in WpMemberCoupon.Children)
                {
                    rad.UnCheck();
                }
                radioButtonNew.CheckYellow();
                // The "no offer" tile carries no CouponExpandInfo, so this becomes null and the
                // bill is re-priced without a coupon.
                selectedCoupon = (radioButtonNew.Tag as CouponExpandInfo);
                //选择会员卷的默认选择
                if (selectedCoupon != null)
                {
                    // The bill is re-priced with the coupon together with the current scheme.
                    // memberpricetype is left as it is.
                    getMenubytableReq = new AlreadyOrderRequestClass();
                    getMenubytableReq.expandtempletid = selectedCoupon.TemplateId;
                    getMenubytableReq.expandid = selectedCoupon.CouponIds[0];
                    getMenubytableReq.expanddishs = selectedCoupon.ExpandDishes;
                    getMenubytableReq.expanddiscount = selectedCoupon.ExpandDiscount;
                    getMenubytableReq.expandscope = selectedCoupon.expandscope;
                    getMenubytableReq.dsid = OldActivity.activityId;
                    getMenubytableReq.dstype = OldActivity.activityType;
                    getMenubytableReq.dsName = OldActivity.activityName;
                    GetBillInfo(getMenubytableReq, 2, true);
                    if (selectedCoupon.EnableAmount != 0)
                    {
                        //对于营销中心的二维码使用，如果应收金额减「进入预结前已发生的累计营收（包含消费卷的使用）」
                        //已经足够发放消费卷的额度了，那么该会员卷将不允许发放。
                        if (selectedCoupon.EnableAmount > Totalcomsume + ExpandSale + (billAutochangeamount > 0 ? billAutochangeamount : 0))
                        {
                            // The check runs after re-pricing, so it compares against the new
                            // totals. A coupon that fails it is undone by checking the first child
                            // of the panel.
                            Toast.makeText(GrdRight, Application.Current.TryFindResource("str_ThereceivableamountislessthanthecouponactivationamountThecouponusingisnotallowed").ToString()).show();
                            (WpMemberCoupon.Children[0] as RadioButton).IsChecked = true;
                        }
                    }
                }
                else
                {
                    // Without a coupon, the expand fields are zeroed and expandid is null.
                    getMenubytableReq = new AlreadyOrderRequestClass();
                    getMenubytableReq.expanddiscount = 0;
                    getMenubytableReq.expandscope = 0;
                    getMenubytableReq.expandid = null;
                    getMenubytableReq.dsid = OldActivity.activityId;
                    getMenubytableReq.dstype = OldActivity.activityType;
                    getMenubytableReq.dsName = OldActivity.activityName;
                    GetBillInfo(getMenubytableReq, 2, true);
                }
            }
            catch (Exception EX)
            {
                WriteLog("RadCouponDis_Checked出错:" + EX.Source + EX.InnerException + EX.Message + EX.StackTrace);
            }
        }
        #endregion

        #region  wpf
        /// <summary>
        /// 预结界面初始化操作
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The first load uses getMenuType 1, so LoadBillInfo restores the saved scheme and
            // reason and may ask for the member or reload it.
            getMenubytableReq = new AlreadyOrderRequestClass();
            getMenubytableReq.expandtempletid = null;
            // "history" on first entry asks the server to report coupon usage already on the bill.
            // couponusedflag "1" keeps the empty couponsused list from being overwritten.
            getMenubytableReq.expandid = "history";//预结进入需要获取已发券使用情况
            getMenubytableReq.dsid = 0;
            getMenubytableReq.dstype = 0;
            getMenubytableReq.couponusedflag = "1";
            //缺省无会员价
            memberpricetype = 0;
            // The bill is loaded before the plug-in is registered below, so the plug-in is seeded
            // with the bill's saved discounts.
            GetBillInfo(getMenubytableReq, 1, true);

            // The member card button appears only for yzorwsh 1, 3, 4, 5, 7 and 8. Value 7 also
            // hides the card number label.
            switch (Public.yzorwsh)
            {
                case 1:
                case 3:
                case 4:
                case 5:
                case 8:
                    BtnUseMem.Visibility = Visibility.Visible;
                    LblMemNo.Visibility = Visibility.Visible;
                    break;
                case 7:
                    BtnUseMem.Visibility = Visibility.Visible;
                    LblMemNo.Visibility = Visibility.Collapsed;
                    break;
                case 2:
                    BtnUseMem.Visibility = Visibility.Collapsed;
                    break;
                default:
                    BtnUseMem.Visibility = Visibility.Collapsed;
                    break;
            }

            // The pre-print checkbox starts checked only when preprintdefault is 1.
            if (Public.preprintdefault == 1)
            {
                chk_PrintingPrestatement.IsChecked = true;
            }
            else
            {
                chk_PrintingPrestatement.IsChecked = false;
            }

            try
            {
                switch (Public.backgroundType)
                {
                    case 1:
                    case 2:
                        // Background types 1 and 2 hide the built-in tabs and list. The
                        // ManualPromotionControl plug-in is placed in row 1 of the discount panel
                        // instead, seeded with the bill's existing discounts.
                        sp_rad.Visibility = Visibility.Hidden;
                        sv_discount.Visibility = Visibility.Hidden;

                        // If no plug-in is found, the tabs stay hidden and nothing takes their
                        // place.
                        Plugger.IPlugger p = Public.GetPluginByName("ManualPromotionControl");
                        if (p != null)
                        {
                            // The window registers itself as host, then the table number and the
                            // bill's discount ids.
                            p.Register(this);
                            
                            List<string> tmpList = new List<string>();
                            if (getMenuByTable.billDiscountlist != null&& getMenuByTable.billDiscountlist.Count>0)
                            {
                                // Each discount id is turned into text with ToString. A missing or
                                // empty list seeds the plug-in with an empty list.
                                tmpList = getMenuByTable.billDiscountlist.ConvertAll<string>(x => x.ToString());
                            }
                            p.Register(tableNo, tmpList);
                            UserControl u = p.GetContentControl() as UserControl;
                            if (u != null)
                            {
                                SpDiscount.Children.Add(u);
                                Grid.SetRow(u, 1);
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 窗体按下某个按钮后
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // PreviewKeyDown sees Enter before any focused control handles it, so in full-keyboard
            // mode Enter submits from anywhere in the window.
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                if (Public.isFullKeyboard)
                {
                    BtnPreview_Click(null, null);
                }
            }
        }

        /// <summary>
        /// 窗体尺寸变化事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Any resize other than minimise snaps back to maximised.
            if (WindowState != WindowState.Minimized)
            {
                this.WindowState = WindowState.Maximized;
            }
        }

        /// <summary>
        /// 获取焦点
        /// </summary>    
        private void Window_Activated(object sender, EventArgs e)
        {
            try
            {
                // Shortcuts and button captions are rebuilt each time the window is activated.
                if (Public.isFullKeyboard)
                {
                    InitQuickBack();
                    RadioButtonContext(InitQuickKeyStaticLists.InitQuickKeyStaticList, true);
                }
                else
                {
                    RadioButtonContext(InitQuickKeyStaticLists.InitQuickKeyStaticList, false);
                }
                if(WindowState != WindowState.Maximized)
                {
                    WindowState = WindowState.Maximized;
                }
            }
            catch (Exception EX)
            {
                WriteLog("Window_Activated出错:" + EX.Source + EX.InnerException + EX.Message + EX.StackTrace);
            }
        }

        /// <summary>
        /// 初始化页面
        /// </summary>
        /// <param name="InitQuickKeyStaticList"></param>
        /// <param name="isNoFullKeyboard"></param>
        private void RadioButtonContext(List<InitQuickKeyStatics> InitQuickKeyStaticList, bool isNoFullKeyboard)
        {
            // Callers pass true in full-keyboard mode, which gets the wider captions with the
            // Enter hint and the quick keys.
            if (isNoFullKeyboard)
            {
                BtnPreview.Content = Application.Current.TryFindResource("str_ConfirmpresettlementEnter")
                    .ToString();
                BtnPreview.Width = 192;
            }
            else
            {
                BtnPreview.Content = Application.Current.TryFindResource("str_Presettlementconfirmed").ToString();
                BtnPreview.Width = 142;
            }
            // Only entries for pvno "4001" change anything. Other entries are ignored.
            foreach (InitQuickKeyStatics InitQuickKeyStatic in InitQuickKeyStaticList)
            {
                switch (InitQuickKeyStatic.pvno)
                {
                    case "4001":
                        if (isNoFullKeyboard)
                        {
                            BtnUseMem.Width = 190;
                            if (BtnUseMem.Tag.ToString() == "novip")
                            {
                                // An empty configured key falls back to the caption without a key.
                                if (InitQuickKeyStatic.quickkeys.Trim() != "")
                                {
                                    BtnUseMem.Content = string.Format(Application.Current.TryFindResource("str_Usemembercard0").ToString()
                                        , InitQuickKeyStatic.quickkeys);
                                }
                                else
                                {
                                    BtnUseMem.Content = string.Format(Application.Current.TryFindResource("str_Membercardusing").ToString());
                                }

                            }
                            else
                            {
                                if (InitQuickKeyStatic.quickkeys.Trim() != "")
                                {
                                    BtnUseMem.Content = string.Format(Application.Current.TryFindResource("str_Dismissalmembercard0").ToString()
                                        , InitQuickKeyStatic.quickkeys);
                                }
                                else
                                {
                                    BtnUseMem.Content = string.Format(Application.Current.TryFindResource("str_Dismissalmembercard").ToString());
                                }
                            }
                        }
                        else
                        {
                            BtnUseMem.Width = 150;
                            if (BtnUseMem.Tag.ToString() == "novip")
                            {
                                BtnUseMem.Content = string.Format(Application.Current.TryFindResource("str_Membercardusing").ToString());
                            }
                            else
                            {
                                BtnUseMem.Content = string.Format(Application.Current.TryFindResource("str_Dismissalmembercard").ToString());
                            }
                        }
                        break;

                }
            }

        }
        #endregion

        #region 账单上下页
        /// <summary>
        /// 向下翻页
        /// </summary>
        private void ImgDown_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // The pressed image is swapped in on MouseDown, and the normal one is restored on
            // MouseUp.
            ScrBillInfo.PageDown();
            ImgDown.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/down-on.png", UriKind.Relative));
        }

        private void ImgDown_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            ImgDown.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/down.png", UriKind.Relative));
        }
        /// <summary>
        /// 向上翻页
        /// </summary>
        private void ImgUp_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            ScrBillInfo.PageUp();
            ImgUp.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/up-on.png", UriKind.Relative));
        }

        private void ImgUp_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            ImgUp.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/up.png", UriKind.Relative));
        }
        #endregion

        #region CLose
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            // Only the flag changes.
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// 页面关闭
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Closing turns the automatic table-status refresh back on, whatever closed the
                // window.
                getfromWindowFlagClass.autoTableStatusStarOrStop = true;
                act1 = null;
                OldActivity = null;
                rad1 = null;
                RadDiscount = null;
                userInfo = null;
                // The main grid is emptied and dropped. Any exception during this is ignored.
                GrdMain.Children.Clear();
                GrdMain = null;
            }
            catch (Exception)
            {
            }
        }
        #endregion

        /// <summary>
        /// 根据菜品的报表分类生成一级分类勾选项
        /// </summary>
        public void LoadDishesOneLevelCategory(List<getMenuByTableMenuListItem> dishesList)
        {
            //从报表分类中得菜品的一级分类
            if (dishesList != null && dishesList.Count > 0 && BasicsStaticInformationClass.reportcategoryErJiLists.Count > 0)
            {
                // For example, dishes in two second-level categories that share one parent yield a
                // single checkbox for that parent. Dishes whose category is not in
                // reportcategoryErJiLists add nothing.
                List<reportcategory> reportOneLevelCategory = new List<reportcategory>();
                foreach (getMenuByTableMenuListItem item in dishesList)
                {
                    reportcategory temp = BasicsStaticInformationClass.reportcategoryErJiLists.Where(s => s.rcid == item.rcid).FirstOrDefault();
                    if (temp != null)
                    {
                        // Each parent category is added once, however many dishes fall under it.
                        if (reportOneLevelCategory.Where(s => s.rcid == temp.fatherid).Count() == 0)
                        {
                            reportOneLevelCategory.Add(new reportcategory() { rcid = temp.fatherid, rcname = temp.fathername });
                        }
                    }
                }
                if (reportOneLevelCategory.Count > 0)
                {
                    // The category panel is rebuilt only when at least one parent was found.
                    // Otherwise its old checkboxes stay.
                    omp_cl.Children.Clear();
                    foreach (var item in reportOneLevelCategory)
                    {
                        CheckBox cb1 = new CheckBox();
                        // Names longer than 10 characters are cut to 10 and get "..".
                        cb1.Content = item.rcname.Length > 10 ? item.rcname.Substring(0, 10) + ".." : item.rcname;
                        cb1.Tag = item.rcid;
                        cb1.FontSize = 20;
                        // Every category starts checked.
                        cb1.IsChecked = true;
                        // The style is looked up by key with FindResource, which throws if the key
                        // is missing.
                        cb1.Style = (Style)FindResource("cb_modeset");
                        cb1.Margin = new Thickness(0, 15, 20, 0);
                        // Click and TouchDown both go to omp_cl_CheckBox_Click, which reloads the
                        // bill.
                        cb1.Click += omp_cl_CheckBox_Click;
                        cb1.TouchDown += omp_cl_CheckBox_Click;
                        omp_cl.Children.Add(cb1);
                    }
                }
            }
        }

        private void omp_cl_CheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            if (!(sender as CheckBox).IsChecked.Value)
            {
                // Unticking one category unticks "all". Ticking a category back does not re-tick
                // it.
                omp_cl_all.IsChecked = false;
            }
            // Toggling a category reloads the bill from the cached model without a server call.
            LoadBillInfo(getMenuByTable, 2);
        }

        #region OMP控件处理
        private void omp_discount_switch_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            try
            {

                // The Tag "1" means the manual discount panel is open. Closing it also clears the
                // reason.
                if (omp_discount_switch.Tag.ToString() == "1")
                {
                    setOmp_discount_switchHidden();
                }
                else
                {
                    // When a reason is required, the dialog comes first. If it is cancelled, the
                    // reason stays empty and the panel stays closed.
                    if (Public.IsRequiredReason)
                    {
                        PreDiscountReason pre = new PreDiscountReason(BasicsStaticInformationClass.DiscountRemarkList, "")
                        {
                            Background = { Opacity = 0.7 },
                            Owner = this,
                            ShowInTaskbar = false
                        };
                        pre.OnSuccessed += reasons =>
                        {
                            if (!string.IsNullOrEmpty(reasons))
                            {
                                omp_discount_reason.Content = reasons.Length > 10 ? reasons.Substring(0, 10) + ".." : reasons;
                            }
                        };
                        pre.ShowDialog();
                    }
                    // The panel opens only once a reason is given, or when no reason is required.
                    // It starts at 100 with every category checked.
                    if (omp_discount_reason.Content.ToString() != "" || !Public.IsRequiredReason)
                    {
                        setOmp_discount_switchVisible("100", omp_discount_reason.Content.ToString(), "All");
                        omp_cl_all.IsChecked = true;
                        // Omp_cl_all_Click is called directly, because setting IsChecked in code
                        // raises no Click event.
                        Omp_cl_all_Click(omp_cl_all, e);
                        tb_omp_discount.Focus();
                        // The text box is focused and its GotFocus handler is called directly, so
                        // the 100 is selected and can be typed over.
                        Tb_omp_discount_GotFocus(tb_omp_discount, null);
                    }

                }
                // The cached bill is reloaded after each switch, so the displayed totals follow
                // the panel state.
                LoadBillInfo(getMenuByTable, 2);
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// 设置omp隐藏
        /// </summary>
        private void setOmp_discount_switchHidden()
        {
            // Closing the panel switches the image off, resets the Tag that the toggle reads, and
            // hides the grid that BtnPreview_Click checks.
            omp_discount_switch.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/off.png", UriKind.Relative));
            omp_discount_switch.Tag = "0";
            omp_grid.Visibility = Visibility.Hidden;
            omp_discount_reason.Content = "";
        }

        /// <summary>
        /// 设置omp显示
        /// </summary>
        /// <param name="tb_omp_discountTmp"></param>
        /// <param name="omp_discount_reasonTmp"></param>
        /// <param name="payment_uidTmp"></param>
        private void setOmp_discount_switchVisible(string tb_omp_discountTmp, string omp_discount_reasonTmp, string payment_uidTmp = "All")
        {
            // Opening sets the reason, the starting discount text and the category ticks from the
            // given list.
            omp_discount_switch.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/on.png", UriKind.Relative));
            omp_discount_switch.Tag = "1";
            omp_discount_reason.Content = omp_discount_reasonTmp;
            tb_omp_discount.Text = tb_omp_discountTmp;
            omp_grid.Visibility = Visibility.Visible;

            //勾选已经特殊授权的打折菜
            string[] StrArr = payment_uidTmp.Split(new char[] { ',' });
            // IsHasFalseTmp becomes false as soon as one category is left unticked.
            bool IsHasFalseTmp = true;
            foreach (CheckBox cb in omp_cl.Children)
            {
                if (cb != null)
                {
                    cb.Click -= omp_cl_CheckBox_Click;
                    cb.TouchDown -= omp_cl_CheckBox_Click;
                    // "All" (case ignored) checks every category. Otherwise only categories whose
                    // ids appear in the comma list are checked, and "all" is unticked.
                    if (payment_uidTmp.ToLower() != "All".ToLower())
                    {
                        if (StrArr.Contains(cb.Tag.ToString()))
                        {
                            cb.IsChecked = true;
                        }
                        else
                        {
                            cb.IsChecked = false;
                            IsHasFalseTmp = false;
                        }
                    }
                    else
                    {
                        cb.IsChecked = true;
                    }
                    cb.Click += omp_cl_CheckBox_Click;
                    cb.TouchDown += omp_cl_CheckBox_Click;
                }
            }
            // "all" changes only when some category is unticked. With every category ticked, its
            // current state is kept. For example, the list "3,5" with categories 3, 5 and 7 ticks
            // 3 and 5, unticks 7 and then unticks "all".
            if (!IsHasFalseTmp)
            {
                omp_cl_all.Click -= Omp_cl_all_Click;
                omp_cl_all.TouchDown -= Omp_cl_all_Click;
                omp_cl_all.IsChecked = IsHasFalseTmp;
                omp_cl_all.Click += Omp_cl_all_Click;
                omp_cl_all.TouchDown += Omp_cl_all_Click;
            }
        }

        private void keyboard_NumClick(object sender, PelvaVia.Catering.WpfControls.CalculatorArgs e)
        {
            int SelectionStart;
            string keyContent = e.Num;
            // An empty key text does nothing.
            if (string.IsNullOrEmpty(keyContent))
            {
                return;
            }
            switch (e.KeyType)
            {
                case CalculatorKeyType.Num:
                case CalculatorKeyType.Point:
                    SelectionStart = tb_omp_discount.SelectionStart;
                    // A key replaces the selection at the caret. "00" advances the caret by 2. For
                    // example, "85" with the caret at 1 and key "0" gives "805" with the caret at
                    // 2.
                    tb_omp_discount.Text = tb_omp_discount.Text.Substring(0, SelectionStart) + keyContent + tb_omp_discount.Text.Substring(SelectionStart + tb_omp_discount.SelectedText.Length);
                    if (keyContent.Equals("00"))
                    {
                        SelectionStart += 2;
                    }
                    else
                    {
                        SelectionStart += 1;
                    }
                    tb_omp_discount.Select(SelectionStart, 0);
                    break;
                case CalculatorKeyType.Delete:
                    SelectionStart = tb_omp_discount.SelectionStart;
                    // Backspace removes the selection if there is one, otherwise the character
                    // before the caret. Nothing happens at position 0 with no selection.
                    int leftTmp = tb_omp_discount.SelectedText.Length > 0 ? SelectionStart : SelectionStart - 1;
                    if (SelectionStart != 0 || tb_omp_discount.SelectedText.Length > 0)
                    {
                        tb_omp_discount.Text = tb_omp_discount.Text.Substring(0, leftTmp) + tb_omp_discount.Text.Substring(SelectionStart + tb_omp_discount.SelectedText.Length);
                        tb_omp_discount.Focus();//获取焦点
                        tb_omp_discount.Select(leftTmp, 0);
                    }
                    break;
                case CalculatorKeyType.DeleteAll:
                    // Clearing leaves an empty field. TextChanged accepts it, and LostFocus turns
                    // it back into 100.
                    tb_omp_discount.Text = "";
                    break;
                default:
                    break;
            }

        }

        private void Omp_cl_all_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            CheckBox cb1 = sender as CheckBox;

            // Every category follows the state of the "all" box.
            foreach (CheckBox cb in omp_cl.Children)
            {
                if (cb1.IsChecked.Value)
                {
                    cb.IsChecked = true;
                }
                else
                {
                    cb.IsChecked = false;
                }
            }
            LoadBillInfo(getMenuByTable, 2);
        }
        #endregion

        #region omp操作员折扣原因编辑事件

        /// <summary>
        /// 编辑折扣原因
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Omp_discount_reason_edit_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            // The dialog starts from the current reason text, which may already be shortened.
            PreDiscountReason pre = new PreDiscountReason(BasicsStaticInformationClass.DiscountRemarkList, omp_discount_reason.Content.ToString())
            {
                Background = { Opacity = 0.7 },
                Owner = this,
                ShowInTaskbar = false
            };
            pre.OnSuccessed += reasons =>
            {
                if (!string.IsNullOrEmpty(reasons))
                {
                    // Reasons longer than 10 characters are cut to 10 and get "..". An empty
                    // answer keeps the old text.
                    omp_discount_reason.Content = reasons.Length > 10 ? reasons.Substring(0, 10) + ".." : reasons;
                }
            };
            pre.ShowDialog();

            LoadBillInfo(getMenuByTable, 2);
        }

        /// <summary>
        /// 编辑折扣文本框输入更改校验
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tb_omp_discount_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(tb_omp_discount.Text.ToString().Trim()))
                {
                    // Text that Patterns.IsFloat rejects is reset to 100.
                    if (!Patterns.IsFloat(tb_omp_discount.Text.ToString().Trim()))
                    {
                        Toast.makeText(GrdRight, Application.Current.TryFindResource("str_Thediscountshouldbebetween0100andmustbeaninteger").ToString()).show();
                        // Setting Text here raises TextChanged again. "100" passes both checks, so
                        // the second pass only reloads the bill.
                        tb_omp_discount.Text = "100";
                    }
                    else
                    {
                        // Values outside 0 to 100 are reset to 100, which means no discount.
                        if (Convert.ToDecimal(tb_omp_discount.Text.ToString().Trim()) < 0 || Convert.ToDecimal(tb_omp_discount.Text.ToString().Trim()) > 100)
                        {
                            Toast.makeText(GrdRight, Application.Current.TryFindResource("str_Thediscountshouldbebetween0100").ToString()).show();
                            tb_omp_discount.Text = "100";
                        }
                    }
                }
                // The bill is reloaded from the cache on every change, even when the field is
                // empty.
                LoadBillInfo(getMenuByTable, 2);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 编辑折扣预览键盘输入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tb_omp_discount_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                // Input that Patterns.IsNumber rejects is blocked by marking the event handled,
                // and a toast is shown.
                if (!Patterns.IsNumber(e.Text))
                {
                    Toast.makeText(GrdRight, Application.Current.TryFindResource("str_Pleaseenterthecorrectformat").ToString()).show();
                    e.Handled = true;
                }
            }
            catch (Exception)
            {
            }


        }

        /// <summary>
        /// 折扣编辑框获取焦点并全选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tb_omp_discount_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Selection is deferred to background priority so it runs after the focus change
                // completes.
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(delegate
                {
                    System.Windows.Input.Keyboard.Focus(tb_omp_discount);
                    tb_omp_discount.SelectAll();
                }));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 失去焦点时空值恢复为无折扣
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tb_omp_discount_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(tb_omp_discount.Text.Trim()))
                {
                    // An empty field becomes 100 again, so no discount.
                    tb_omp_discount.Text = "100";
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion
        #region 手动优惠插件重载
        /// <summary>
        /// 手动优惠插件重载
        /// </summary>
        /// <param name="selectPromotionListTmp"></param>
        public void ManualPromotionApproachMethod(List<string> selectPromotionListTmp)
        {
            try
            {
                switch (Public.backgroundType)
                {
                    case 1:
                    case 2:
                        if (getMenuByTable != null)
                        {
                            if (!string.IsNullOrEmpty(getMenuByTable.memberno) && !string.IsNullOrEmpty(getMeminfoMembergradeidString()))
                            {
                                // The member grade is copied onto the bill before the plug-in's
                                // choice is re-applied, but only when both the bill and the window
                                // have a member.
                                getMenuByTable.membertypeid = getMeminfoMembergradeidInt();
                            }
                            // The plug-in's choice is stored here and applied by LoadBillInfo
                            // through setMenuByTableModel.
                            selectPromotionList = selectPromotionListTmp;
                            LoadBillInfo(getMenuByTable, 2);
                        }
                        break;
                    default:
                        // Other background types clear the selection and do not reload the bill.
                        selectPromotionList = new List<string>();
                        break;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Filled by the plug-in through ManualPromotionApproachMethod, and applied to the bill in
        /// LoadBillInfo for background types 1 and 2.
        /// </summary>
        private List<string> selectPromotionList = new List<string>();
        #endregion
        #region 会员码字段处理
        /// <summary>
        /// 获取会员的等级ID
        /// </summary>
        /// <returns>等级ID字符串数据或者空字符串</returns>
        private string getMeminfoMembergradeidString()
        {
            string meminfoMembergradeid = "";
            // A grade id is reported only while the member strip is visible and a card number is
            // set. Otherwise it is empty, which the callers treat as no member.
            if (meminfo != null && !string.IsNullOrEmpty(meminfo.memberNo) && SpMemInfo.Visibility == Visibility.Visible)
            {
                meminfoMembergradeid = meminfo.memberGrideId.ToString();
            }
            return meminfoMembergradeid;
        }
        /// <summary>
        /// 获取会员的等级ID
        /// </summary>
        /// <returns>等级ID数据或者0</returns>
        private long getMeminfoMembergradeidInt()
        {
            long meminfoMembergradeid = 0;
            if (!string.IsNullOrEmpty(getMeminfoMembergradeidString()))
            {
                // Empty becomes 0, which the scheme request uses as "no grade".
                meminfoMembergradeid = Convert.ToInt64(getMeminfoMembergradeidString());
            }
            return meminfoMembergradeid;
        }
        #endregion

        #region 自定义数据域缓存
        /// <summary>
        /// The coupon usage cache. It is overwritten from the first bill of each successful load,
        /// sent back on every load whose couponusedflag is not "1", and sent with the
        /// pre-settlement.
        /// </summary>
        private List<couponsusedClass> cpqlist = new List<couponsusedClass>();
        #endregion

        /// <summary>
        /// These delegates are used for the BeginInvoke calls in BeginDiscountChecked and
        /// BeginLoad.
        /// </summary>
        private delegate void DischountOnCheckedHandler(object sender);
        private delegate void DoLoadAsync(string cno);
    }
}
