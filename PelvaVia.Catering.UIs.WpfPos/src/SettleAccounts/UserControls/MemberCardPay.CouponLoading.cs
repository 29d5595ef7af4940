/*
 * Builds the member coupon picker shown at checkout and responds when the cashier picks a member
 * discount. Picking a discount runs DiscountChecked on the UI dispatcher. It clears the
 * selected-coupon totals and id lists, checks the discount's exclusive payment ids against
 * SelectedPayment, and reprices the bill through RefreshMenu into _olist and TotalConsume. When
 * the stored balance is short it may also ask about member prices, and then it calls
 * LoadMemCoupons. LoadMemCoupons uses those repriced totals to work out how many dish and cash
 * coupons can be applied, fills two WrapPanels with MemberCouponControl items with usable ones
 * first, and resets paging and selection labels. Cash coupons come from a member-service check or
 * from UserAccount.coupons, depending on Commons.Public.yzorwsh.
 */
using Newtonsoft.Json;
using PelvaVia.Catering.BusinessMethodService;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Service.Member;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using PelvaVia.Catering.Plugger;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls
{
    /// <summary>
    /// MemberCardPay.xaml 的交互逻辑
    /// </summary>
    public partial class MemberCardPay : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// 加载会员券
        /// </summary>
        /// <param name="act"></param>
        private void LoadMemCoupons(ActivityInfo act)
        {
            // Reads TotalConsume, ChangeAmount, BillInfoexpandsale, BillInfochangeamount and
            // _olist, so these must already reflect the chosen discount; DiscountChecked sets them
            // through RefreshMenu and BillInfoSetexpandsaleAndchangeamount before calling here.
            // sumPrice is the limit for dish coupons and sumPrice2 the limit for cash coupons.
            // Example: TotalConsume 100, expandsale 5, changeamount 0 and ChangeAmount 10 give
            // sumPrice 95.00, rounded half away from zero to two places.
            try
            {
                // 汇总价（会员券上限）
                double sumPrice = Math.Round(TotalConsume + BillInfoexpandsale + BillInfochangeamount - ChangeAmount, 2, MidpointRounding.AwayFromZero);
                // 汇总价（会员券剩余抵消）
                double sumPrice2 = sumPrice;
                // 如果已使用数量大于0表示已有会员券使用
                if (_olist != null && _olist.Count > 0)
                {
                    // When the first repriced entry has membershipflag 1, the cash-coupon limit is
                    // no longer the bill total. It becomes membercouponsprice, or 0 when that
                    // field holds -1.
                    if (_olist[0].membershipflag == 1)
                    {
                        // Example: TotalConsume 50, membercouponsprice 60 and ChangeAmount 0 give
                        // tempSumPrice -10, so the negative branch lowers sumPrice2 from 60 to 50.
                        // The limit then cannot exceed what is left to pay.
                        sumPrice2 = membercouponsprice != -1 ? membercouponsprice : 0;
                        //消费金额-已抵消金额
                        var tempSumPrice = Math.Round(TotalConsume - sumPrice2 - ChangeAmount, 2, MidpointRounding.AwayFromZero);
                        // Only an overshoot is trimmed; when tempSumPrice is zero or positive,
                        // sumPrice2 keeps the membercouponsprice value.
                        if (tempSumPrice < 0)
                        {
                            sumPrice2 = Math.Round(sumPrice2 + tempSumPrice, 2, MidpointRounding.AwayFromZero);
                        }
                    }
                    else
                    {
                        // Any other membershipflag keeps the cash limit equal to the full
                        // sumPrice.
                        sumPrice2 = sumPrice;
                    }
                }

                // 使用余额
                double useCredit = 0;
                // 可使用余额
                double usebalance = 0;
                // TryParse writes 0 into the out value when the box text is not a number, so an
                // empty credit or balance field reads as zero.
                double.TryParse(txtUseCredit.Text.ToString(), out useCredit);
                double.TryParse(txtUseBalance.Text.ToString(), out usebalance);
                // A new empty list is created on every load, so coupons picked before a discount
                // change are not carried into the rebuilt panels.
                UsedCouponList = new List<MemberCouponModel>();
                // 指定菜品的券列表
                var di = UserAccount.coupons.Where(a => a.shop_ids != null && a.shop_ids.ContainsKey(WshShopId)
                             && a.type == 2
                             && (TableNo != FastFoodClass.KCtableNo ? true : a.products.Count() > 0)).ToList();
                // 指定现金券的券列表
                var da = UserAccount.coupons.Where(a => a.shop_ids != null && a.shop_ids.ContainsKey(WshShopId)
                            && a.type == 1
                            ).ToList();
                // Both counters are zeroed before the panels are rebuilt, so totals from an
                // earlier load never add onto this one.
                UseableCashCount = 0;
                UseableDisheCount = 0;
                // 初始化使用date
                InitUse();
                // The dish panel is emptied first because every coupon control is recreated below
                // with fresh limits.
                wp_couponForDishes.Children.Clear();
                // 指定菜品的券循环处理
                int maxCount = 0;
                // These two count coupon ids, not cards: a card holding three ids adds three. They
                // are reset and reused for the cash panel later.
                int usableCount = 0;
                int unusableCount = 0;
                // Collects one view model per coupon card so the whole set can be sorted by
                // UseableFlag before any control is created.
                List<MemberCouponModel> citemList = new List<MemberCouponModel>();
                // di holds type-2 coupons valid for this shop; at the fast-food table (KCtableNo)
                // it keeps only coupons that list at least one product. UseableFlag 0 means
                // usable, 2 means the spend threshold is not met and 3 means no matching dish on
                // the bill.
                foreach (var item in di)
                {
                    // Attribute-1 coupons are judged only by spend and counts, without matching
                    // bill dishes; every other attribute goes through the product matching in the
                    // else branch.
                    if (item.attribute == 1)
                    {
                        // Starts as usable; the branches below only ever lower it to 2.
                        int useableFlag = 0;
                        DateTime d = new DateTime();
                        // failure_time is rewritten in place on the shared coupon object, so the
                        // shorter yyyy.MM.dd form stays on UserAccount.coupons after this load;
                        // text that does not parse is left as it was.
                        if (DateTime.TryParse(item.failure_time, out d))
                        {
                            item.failure_time = d.ToString("yyyy.MM.dd");
                        }
                        //不限制
                        if (item.limit_type == 0)
                        {
                            // 可以使用(0：不限，1：满额可用)
                            if (item.enable_amount == 0 || item.enable_amount <= sumPrice)
                            {
                                // 可用菜品数量 若为0表示不限
                                if (item.max_use != 0)
                                {
                                    // 上限数量如果超过菜品数量，显示菜品数量
                                    maxCount = new int[] { item.max_use, item.coupon_ids.Length }.Min();
                                }
                                else
                                {
                                    // max_use 0 means no per-bill cap, so every id on the card may
                                    // be used. With a cap, for example max_use 2 and 5 ids, the
                                    // Min above gives 2.
                                    maxCount = item.coupon_ids.Length;
                                }
                            }
                            else
                            {

                                // 菜品券 金额不足
                                useableFlag = 2;
                            }
                        }
                        else//限制
                        {
                            // For limited coupons a zero threshold means nothing has to be spent
                            // first, so only max_use and the id count limit the number.
                            if (item.enable_amount == 0)
                            {
                                //满额可用 可用额度为0
                                if (item.max_use != 0)
                                {
                                    // 上限数量如果超过菜品数量，显示菜品数量
                                    maxCount = new int[] { item.max_use, item.coupon_ids.Length }.Min();
                                }
                                else
                                {
                                    maxCount = item.coupon_ids.Length;
                                }
                            }
                            else
                            {
                                int benumber = 0;
                                // benumber is how many whole times the threshold fits into
                                // sumPrice. Example: sumPrice 95 and enable_amount 30 give
                                // floor(3.16) = 3; with 5 ids and max_use 2 the Min yields 2. A
                                // sumPrice of 25 gives 0 and marks the card 2.
                                benumber = Convert.ToInt32(Math.Floor(sumPrice / item.enable_amount));
                                if (benumber > 0)
                                {
                                    if (item.max_use != 0)
                                    {
                                        maxCount = new int[] { benumber, item.coupon_ids.Length, item.max_use }.Min();
                                    }
                                    else
                                    {
                                        maxCount = new int[] { benumber, item.coupon_ids.Length }.Min();
                                    }
                                }
                                else
                                {
                                    // 菜品券 金额不足
                                    useableFlag = 2;
                                }
                            }
                        }
                        // Copies the coupon's fields into the view model and keeps the source
                        // object in MemberCoupon for later use.
                        MemberCouponModel mct = new MemberCouponModel();
                        mct.UseableFlag = useableFlag;
                        mct.MaxCount = maxCount;
                        mct.IsDiyDeno = item.is_diy_deno;
                        mct.EnableAmount = item.enable_amount;
                        mct.AcDenomination = item.deno;
                        mct.AcSale_money_list = item.sale_money_list;
                        mct.CouponIds = item.coupon_ids;
                        mct.CouponsTitle = item.title;
                        mct.FailureTime = item.failure_time;
                        mct.CouponType = item.type;
                        mct.MaxUse = item.max_use;
                        mct.LimitMixCoupons = item.limit_mix_coupon;
                        mct.mixUseValue = item.mix_use_value;
                        mct.TemplateId = item.template_id;
                        mct.LimitType = item.limit_type;
                        mct.discountRate = item.discountRate;
                        mct.MemberCoupon = item;
                        citemList.Add(mct);
                    }
                    else
                    {
                        // 券可用的菜品
                        var menuItems = dishesList.FindAll(m => item.products.Contains(m.dishesno)
                                            && m.cpqflag == 1
                                            && m.packagezfflag == 0
                                            && m.freeflag == 0
                                            && CouponRelatedClass.getSpecialOffer(m)).OrderBy(m => m.dandiscountflag).ToList();
                        // menuItems are the bill dishes whose dishesno the coupon lists and that
                        // have cpqflag 1, packagezfflag 0 and freeflag 0 and pass getSpecialOffer.
                        // They are ordered by dandiscountflag ascending. An empty match falls to
                        // the last branch.
                        if (menuItems.Count > 0)
                        {
                            int useableFlag = 0;
                            DateTime d = new DateTime();
                            if (DateTime.TryParse(item.failure_time, out d))
                            {
                                item.failure_time = d.ToString("yyyy.MM.dd");
                            }
                            // GetDishesinfo turns the matched dishes for this table into per-dish
                            // entries; the count of entries limits maxCount below, and an empty
                            // result marks the card 3.
                            var dishesInfoList = CouponRelatedClass.GetDishesinfo(mcsp.BillInfo.tableno, menuItems, dishesList);
                            if (dishesInfoList.Count <= 0)
                            {
                                // No usable dish entries: the card is shown as unusable, and the
                                // later branch also leaves DisheInfos unset.
                                useableFlag = 3;
                            }
                            else if (item.limit_type == 0)
                            {
                                // 可以使用(0：不限，1：满额可用)
                                if (item.enable_amount == 0 || item.enable_amount <= sumPrice)
                                {
                                    // 可用菜品数量 若为0表示不限
                                    if (item.max_use != 0)
                                    {
                                        // 上限数量如果超过菜品数量，显示菜品数量
                                        maxCount = new int[] { item.max_use, item.coupon_ids.Length, dishesInfoList.Count }.Min();
                                    }
                                    else
                                    {
                                        // Without a max_use cap, the smaller of the id count and
                                        // the dish entry count is used. Example: 4 ids and 2
                                        // matching dishes give maxCount 2.
                                        maxCount = item.coupon_ids.Length > dishesInfoList.Count ? dishesInfoList.Count : item.coupon_ids.Length;
                                    }
                                }
                                else
                                {
                                    // 菜品券 金额不足
                                    useableFlag = 2;
                                }
                            }
                            else
                            {
                                // Same zero-threshold rule as for attribute-1 coupons, but the
                                // dish entry count is a third limit.
                                if (item.enable_amount == 0)
                                {
                                    //满额可用 可用金额为0
                                    // 可用菜品数量 若为0表示不限
                                    if (item.max_use != 0)
                                    {
                                        // 上限数量如果超过菜品数量，显示菜品数量
                                        maxCount = new int[] { item.max_use, item.coupon_ids.Length, dishesInfoList.Count }.Min();
                                    }
                                    else
                                    {
                                        // Example: 3 ids and 5 dish entries give 3, since one
                                        // coupon covers one dish entry.
                                        maxCount = dishesInfoList.Count > item.coupon_ids.Length ? item.coupon_ids.Length : dishesInfoList.Count;
                                    }
                                }
                                else
                                {
                                    int benumber = 0;
                                    // Example: sumPrice 95, enable_amount 40, 5 ids, 2 dish
                                    // entries and max_use 4 give benumber 2, and the four-way Min
                                    // gives 2.
                                    benumber = Convert.ToInt32(Math.Floor(sumPrice / item.enable_amount));
                                    if (benumber > 0)
                                    {
                                        if (item.max_use == 0)
                                        {
                                            maxCount = new int[] { benumber, item.coupon_ids.Length, dishesInfoList.Count }.Min();
                                        }
                                        else
                                        {
                                            // With a cap, the smallest of threshold multiples,
                                            // ids, dish entries and max_use decides.
                                            maxCount = new int[] { benumber, item.coupon_ids.Length, dishesInfoList.Count, item.max_use }.Min();
                                        }
                                    }
                                    else
                                    {
                                        // 菜品券 金额不足
                                        useableFlag = 2;
                                    }
                                }
                            }
                            // Unlike the attribute-1 model, this one carries DisheInfos, which
                            // lists the dishes the coupon can be applied to.
                            MemberCouponModel mct = new MemberCouponModel();

                            mct.MaxCount = maxCount;
                            mct.IsDiyDeno = item.is_diy_deno;
                            mct.EnableAmount = item.enable_amount;
                            // DisheInfos and the computed flag are set only when dish entries
                            // exist; otherwise the card is forced to 3.
                            if (dishesInfoList.Count > 0)
                            {
                                mct.DisheInfos = dishesInfoList;
                                mct.UseableFlag = useableFlag;
                            }
                            else
                            {
                                mct.UseableFlag = 3;
                            }
                            mct.AcDenomination = item.deno;
                            mct.AcSale_money_list = item.sale_money_list;
                            mct.CouponIds = item.coupon_ids;
                            mct.CouponsTitle = item.title;
                            mct.FailureTime = item.failure_time;
                            mct.CouponType = item.type;
                            mct.MaxUse = item.max_use;
                            mct.LimitMixCoupons = item.limit_mix_coupon;
                            mct.mixUseValue = item.mix_use_value;
                            mct.TemplateId = item.template_id;
                            mct.LimitType = item.limit_type;
                            mct.discountRate = item.discountRate;
                            mct.MemberCoupon = item;
                            citemList.Add(mct);
                        }
                        else
                        {
                            // The coupon matches no dish on the bill, so it starts as 3. Only the
                            // threshold checks below can change it to 2.
                            int benumber = 3;
                            DateTime d = new DateTime();
                            if (DateTime.TryParse(item.failure_time, out d))
                            {
                                item.failure_time = d.ToString("yyyy.MM.dd");
                            }
                            // With limit_type 0, any non-zero threshold turns the flag into 2.
                            // With a limited type and a threshold, the flag stays 3 when sumPrice
                            // reaches the threshold at least once and becomes 2 otherwise.
                            // Example: threshold 30 with sumPrice 95 keeps 3, and with sumPrice 20
                            // gives 2.
                            if (item.limit_type == 0)
                            {
                                // 可以使用(0：不限，1：满额可用)
                                if (item.enable_amount != 0 || item.enable_amount > sumPrice)
                                {
                                    benumber = 2;
                                }
                            }
                            else
                            {
                                if (item.enable_amount != 0)
                                {
                                    int number = Convert.ToInt32(Math.Floor(sumPrice / item.enable_amount));
                                    benumber = Convert.ToInt32(Math.Floor(sumPrice / item.enable_amount)) > 0 ? 3 : 2;
                                }
                            }
                            // This model carries no DisheInfos; its UseableFlag is the benumber
                            // value worked out above.
                            citemList.Add(new MemberCouponModel
                            {
                                IsDiyDeno = item.is_diy_deno,
                                EnableAmount = item.enable_amount,
                                AcDenomination = item.deno,
                                AcSale_money_list = item.sale_money_list,
                                CouponIds = item.coupon_ids,
                                CouponsTitle = item.title,
                                FailureTime = item.failure_time,
                                CouponType = item.type,
                                MaxCount = maxCount,
                                MaxUse = item.max_use,
                                mixUseValue = item.mix_use_value,
                                LimitMixCoupons = item.limit_mix_coupon,
                                TemplateId = item.template_id,
                                LimitType = item.limit_type,
                                UseableFlag = benumber,
                                discountRate = item.discountRate,
                                MemberCoupon = item
                            });
                        }
                    }

                }
                // Ascending UseableFlag puts usable cards (0) first, then 2, then 3. OrderBy is
                // stable, so coupons keep their list order within each flag.
                citemList = citemList.OrderBy(c => c.UseableFlag).ToList();
                foreach (var item in citemList)
                {
                    // Each control raises MemberCouponsIsUseChanged when the cashier toggles it,
                    // and Mcp_MemberCouponsIsUseChanged handles that event.
                    MemberCouponControl mcp = new MemberCouponControl(item);
                    mcp.MemberCouponsIsUseChanged += new RoutedEventHandler(Mcp_MemberCouponsIsUseChanged);
                    wp_couponForDishes.Children.Add(mcp);
                    if (item.UseableFlag == 0)
                    {
                        // Only flag 0 counts as usable; flags 2 and 3 are both added to the
                        // unusable total shown on the label.
                        usableCount += item.CouponIds.Length;
                    }
                    else
                    {
                        unusableCount += item.CouponIds.Length;
                    }
                }

                // The dish totals are stored in properties so other code can read them after the
                // panel is built.
                UseableDisheCount = usableCount;
                UnuseableDisheCount = unusableCount;
                // The resource string is a format with two slots: usable ids first, then unusable
                // ids.
                lbl_usedCouponDishe.Text = string.Format(Application.Current.TryFindResource("str_0availabledishvoucher").ToString(), usableCount, unusableCount);
                //清空现金券
                wp_couponForCash.Children.Clear();
                // The counters and the model list are reset so that the cash panel starts its own
                // totals.
                usableCount = 0;
                unusableCount = 0;
                citemList = new List<MemberCouponModel>();
                // When yzorwsh is 8, the member service is asked which cash coupons apply to this
                // bill, and the local da list is not read.
                if (Commons.Public.yzorwsh == 8)
                {//远之,不读現金券影子券
                    CheckCouponCanuseRequestModel checkCouponCanuse = new CheckCouponCanuseRequestModel();
                    checkCouponCanuse.cno = MemberCardNumber;
                    // int.Parse throws when WshShopId is not numeric, and that exception ends the
                    // load in the catch at the bottom.
                    checkCouponCanuse.shop_id = int.Parse(WshShopId);
                    checkCouponCanuse.source = 0;
                    List<CheckCouponCanuseProductsModel> coupons = new List<CheckCouponCanuseProductsModel>();
                    if (_olist != null && _olist[0].list.Count > 0)
                    {
                        // Amounts go to the service in cents. Example: consume 88.50 and
                        // totalconsume 20.00 give 6850, rounded to the nearest cent.
                        checkCouponCanuse.consume_amount = Convert.ToInt32((_olist[0].consume - _olist[0].totalconsume) * 100);
                        // The bill's dish list in _olist[0] is turned into the products the
                        // service checks against.
                        coupons = CheckCouponCanuseProductsList(_olist[0].list);
                    }
                    else
                    {
                        checkCouponCanuse.consume_amount = 0;
                    }
                    checkCouponCanuse.products = coupons;
                    var response = new MemberService().CheckCouponCanuse(checkCouponCanuse, true);
                    if (response != null)
                    {
                        // Code "0" means success; any other code shows the service's msg in a
                        // modal box and adds no cash coupons.
                        if (response.code == "0")
                        {
                            // Controls are created only when the response carries at least one
                            // coupon; otherwise the cash panel stays empty.
                            if (response.list != null && response.list.res != null && response.list.res.Count > 0)
                            {
                                foreach (var item in response.list.res)
                                {
                                    // Each returned coupon becomes a single-id card with max use
                                    // 1. deno arrives in cents and is divided by 100, so 500
                                    // becomes 5.00. The raw cent value is kept in
                                    // AcSale_money_list under the coupon id.
                                    citemList.Add(new MemberCouponModel
                                    {
                                        MemberCoupon = new Coupon
                                        {
                                            coupon_ids = new string[] { item.id },
                                            title = item.title,
                                            deno = item.deno / 100.00,
                                            max_use = 1,
                                            mix_use_value = 1,
                                            type = 1,
                                            template_id = item.id
                                        },
                                        EnableAmount = item.deno / 100.00,
                                        CouponsTitle = item.title.ToString(),
                                        AcDenomination = (item.deno / 100.00),
                                        CouponType = 1,
                                        MaxUse = 1,
                                        mixUseValue = 1,
                                        LimitMixCoupons = new string[0],
                                        CouponId = item.id,
                                        IsDiyDeno = false,
                                        MaxCount = 1,
                                        CouponIds = new string[] { item.id },
                                        AcSale_money_list = new Dictionary<string, int>() { { item.id, item.deno } },
                                        TemplateId = item.id
                                    });
                                }
                                // These cards are added in the order the service returned them,
                                // without sorting by UseableFlag.
                                foreach (var item in citemList)
                                {
                                    MemberCouponControl mcp = new MemberCouponControl(item);
                                    mcp.MemberCouponsIsUseChanged += new RoutedEventHandler(Mcp_MemberCouponsIsUseChanged);
                                    wp_couponForCash.Children.Add(mcp);
                                }
                                // Here the usable cash count is simply the number of coupons the
                                // service returned.
                                this.UseableCashCount = response.list.res.Count;
                            }
                        }
                        else
                        {
                            // The box is topmost and hidden from the taskbar so it stays above the
                            // checkout window.
                            new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), response.msg, MsgBoxButton.OK) { Topmost = true, ShowInTaskbar = false }.ShowDialog();
                        }
                    }
                }
                else
                {
                    // 现金券循环处理
                    foreach (var item in da)
                    {
                        // da holds the type-1 cash coupons for this shop. They are checked against
                        // sumPrice2, the limit that may be reduced by membercouponsprice, instead
                        // of sumPrice.
                        DateTime d = new DateTime();
                        if (DateTime.TryParse(item.failure_time, out d))
                        {
                            item.failure_time = d.ToString("yyyy.MM.dd");
                        }
                        // 不限使用
                        maxCount = 0;
                        // Cash cards use only flags 0 and 2. maxCount is zeroed for each card so
                        // that a card failing its threshold shows 0.
                        int useableFlag = 0;
                        if (item.limit_type == 0)
                        {
                            // 可以使用
                            if (item.enable_amount > sumPrice2)
                            {
                                // For limit_type 0, a threshold above sumPrice2 blocks the card; a
                                // zero threshold always passes.
                                useableFlag = 2;
                            }
                            else
                            {

                                // max_use 0 allows every id; otherwise the smaller of max_use and
                                // the id count applies. Example: max_use 5 with 3 ids gives 3.
                                maxCount = item.max_use == 0 ? item.coupon_ids.Length : item.max_use > item.coupon_ids.Length ? item.coupon_ids.Length : item.max_use;
                            }

                        }
                        else
                        {
                            int number = 0;
                            // 满足一定额度
                            if (item.enable_amount == 0)
                            {

                                // A limited card with no threshold uses the same rule as the
                                // unlimited case.
                                maxCount = item.max_use == 0 ? item.coupon_ids.Length : item.max_use > item.coupon_ids.Length ? item.coupon_ids.Length : item.max_use;
                            }
                            else
                            {
                                // Example: sumPrice2 50 and enable_amount 20 give number 2; with 3
                                // ids and max_use 0, maxCount becomes 2. With sumPrice2 15 the
                                // number is 0 and the card is marked 2.
                                number = Convert.ToInt32(Math.Floor(sumPrice2 / item.enable_amount));
                                if (number <= 0)
                                {
                                    useableFlag = 2;
                                }
                                else
                                {
                                    if (item.max_use == 0)
                                    {
                                        maxCount = item.coupon_ids.Length > number ? number : item.coupon_ids.Length;
                                    }
                                    else
                                    {
                                        maxCount = new int[] { item.coupon_ids.Length, number, item.max_use }.Min();
                                    }

                                }



                            }
                        }
                        // The source coupon is kept in MemberCoupon next to the copied fields used
                        // by the control.
                        citemList.Add(new MemberCouponModel
                        {
                            MemberCoupon = item,
                            UseableFlag = useableFlag,
                            EnableAmount = item.enable_amount,
                            IsDiyDeno = item.is_diy_deno,
                            CouponIds = item.coupon_ids,
                            CouponsTitle = item.title,
                            AcDenomination = item.deno,
                            AcSale_money_list = item.sale_money_list,
                            FailureTime = item.failure_time,
                            CouponType = item.type,
                            MaxCount = maxCount,
                            MaxUse = item.max_use,
                            mixUseValue = item.mix_use_value,
                            LimitMixCoupons = item.limit_mix_coupon,
                            LimitType = item.limit_type,
                            TemplateId = item.template_id
                        });
                    }

                    // Same stable sort as for dish cards, so usable cash coupons are shown first.
                    citemList = citemList.OrderBy(c => c.UseableFlag).ToList();
                    foreach (var item in citemList)
                    {
                        MemberCouponControl mcp = new MemberCouponControl(item);
                        mcp.MemberCouponsIsUseChanged += new RoutedEventHandler(Mcp_MemberCouponsIsUseChanged);
                        wp_couponForCash.Children.Add(mcp);
                        if (item.UseableFlag == 0)
                        {
                            // As with dish cards, a card adds its full id count to the usable or
                            // unusable total.
                            usableCount += item.CouponIds.Length;
                        }
                        else
                        {
                            unusableCount += item.CouponIds.Length;
                        }
                    }
                    UseableCashCount = usableCount;
                    UnuseableCashCount = unusableCount;
                }
                // This label is written after both cash branches, using whatever the counters hold
                // at this point.
                lbl_usedCouponCash.Text = string.Format(Application.Current.TryFindResource("str_0availablevouchers").ToString(), usableCount, unusableCount);
                // The counts are taken from the panels, so they include every created control
                // whatever its flag.
                int totalCountDishe = wp_couponForDishes.Children.Count;
                int totalCountCash = wp_couponForCash.Children.Count;
                // Four controls fit on a page, and each page row is 280 high; the count is rounded
                // up. Example: 9 controls give 3 pages and height 840, and 8 give 2 pages and 560.
                wp_couponForDishes.Height = (totalCountDishe % 4 == 0 ? totalCountDishe / 4 : totalCountDishe / 4 + 1) * 280;
                pageCountDishe = (totalCountDishe % 4 == 0 ? totalCountDishe / 4 : totalCountDishe / 4 + 1);
                // Paging goes back to the first page because the panel contents were replaced.
                pageNumDishe = 1;
                wp_couponForCash.Height = (totalCountCash % 4 == 0 ? totalCountCash / 4 : totalCountCash / 4 + 1) * 280;
                pageCountCash = (totalCountCash % 4 == 0 ? totalCountCash / 4 : totalCountCash / 4 + 1);
                pageNumCash = 1;
                // The labels show the current page over the total pages, for example 1/3.
                lbl_dishepage.Content = string.Format("{0}/{1}", pageNumDishe, pageCountDishe);
                lbl_cashpage.Content = string.Format("{0}/{1}", pageNumCash, pageCountCash);
                // The selected-coupon count and amount labels go back to zero, since
                // UsedCouponList was emptied at the start of the load.
                lbl_couponCashCount.Content = "0";
                lbl_couponCashPrice.Content = "0.00";
                lbl_couponDisheCount.Content = "0";
                lbl_couponDishePrice.Content = "0.00";
            }
            catch (Exception ex)
            { }
        }


        /// <summary>
        /// 会员折扣选中事件
        /// </summary>
        /// <param name="sender"></param>
        private void BeginDiscountChecked(object sender)
        {

            // The control is disabled here and enabled again inside DiscountChecked. BeginInvoke
            // runs DiscountChecked on a thread-pool thread, but that method at once marshals its
            // work back to the UI dispatcher.
            this.IsEnabled = false;
            DischountOnCheckedHandler handler = new DischountOnCheckedHandler(DiscountChecked);//实例化事件处理对象            
            handler.BeginInvoke(sender, new AsyncCallback(EndDiscountChecked), handler);
        }
        /// <summary>
        /// Called when the asynchronous call ends; the delegate passed as state is used to finish
        /// the call.
        /// </summary>
        private void EndDiscountChecked(IAsyncResult ar)
        {
            DischountOnCheckedHandler de = (DischountOnCheckedHandler)ar.AsyncState;
            // EndInvoke completes the BeginInvoke pair and rethrows here any exception that
            // escaped DiscountChecked.
            de.EndInvoke(ar);
        }
        private void DiscountChecked(object sender)
        {
            // All work runs inside Dispatcher.Invoke because it reads and changes WPF controls,
            // which belong to the UI thread.
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    // The confirm button stays disabled while the bill is repriced. It is enabled
                    // again after coupons reload, or in the catch.
                    btnOk.IsEnabled = false;

                    //刷新菜品价格和会员券
                    CouponsCashMoney = 0;
                    CouponsCashMoneySale_money = 0;
                    CouponsDishesMoney = 0;
                    CouponsDishesMoneySale_money = 0;
                    CouponsDishesMoneyForCrm = 0;
                    CouponsDisheeEnableMoney = 0;

                    // The selection lists are replaced, so ids picked under the previous discount
                    // are dropped.
                    CouponsForDishesSelectIds = new List<string>();
                    CouponCashSelectedIds = new List<string>();
                    cpqLit = new List<couponsusedClass>();

                    // Re-enables the control that BeginDiscountChecked disabled.
                    this.IsEnabled = true;

                    // actsTmp is only passed on to OnDiscountChanged listeners at the end.
                    List<ActivityInfo> actsTmp = null;
                    if (MemberCardInfo != null)
                    {
                        actsTmp = MemberCardInfo.DiscountList;
                    }
                    ActivityInfo mDiscount = null;
                    // The sender is taken to be the discount RadioButton, with its ActivityInfo
                    // stored in Tag.
                    RadioButton rad = sender as RadioButton;
                    if (rad.Tag != null)
                    {
                        mDiscount = rad.Tag as ActivityInfo;
                    }
                    bool isVoid = false;
                    // mutualpmid lists payment ids, separated by commas, that cannot be combined
                    // with this discount. For example "3,,7" splits into 3 and 7 because empty
                    // entries are removed. If any of them is already in SelectedPayment, the
                    // discount is refused and the method returns without reloading coupons.
                    if (!string.IsNullOrEmpty(mDiscount.mutualpmid))
                    {
                        var idsTmp = mDiscount.mutualpmid.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        if (idsTmp != null && idsTmp.Length > 0)
                        {
                            foreach (var id in idsTmp)
                            {
                                foreach (var SelectedPaymentTmp in SelectedPayment)
                                {
                                    if (id.Equals(SelectedPaymentTmp))
                                    {
                                        // The toast names the conflicting payment, looked up by
                                        // pmid in PaymentListsForSettleAccounts. The bill is then
                                        // repriced with no activity, and the first radio button is
                                        // checked again.
                                        wp_discountAddNospecialofferVoid(mDiscount, true, BasicsStaticInformationClass.PaymentListsForSettleAccounts.Where(t => t.pmid == int.Parse(SelectedPaymentTmp)).FirstOrDefault().pmname);
                                        rad.IsChecked = false;
                                        (wp_discount.Children[0] as RadioButton).Focus();
                                        (wp_discount.Children[0] as RadioButton).IsChecked = true;
                                        isVoid = false;
                                        // Leaving here skips the coupon reload and the
                                        // OnDiscountChanged event for the refused discount.
                                        return;
                                    }
                                }
                            }
                        }
                        // No conflicting payment was found, so the chosen discount goes ahead.
                        isVoid = true;
                    }
                    else
                    {
                        isVoid = true;
                    }
                    //第一层只有有会员价的才相互锁定
                    if (isVoid)
                    {
                        if (mDiscount != null)
                        {
                            double consume = 0;
                            // The first reprice uses member price type 0. The resulting consume is
                            // checked against the stored balance before any restriction is
                            // applied.
                            consume = RefreshMenu(mDiscount, 0, out _olist, false);
                            TotalConsume = consume;
                            BillInfoSetexpandsaleAndchangeamount(_olist);
                            string content = "";
                            memberpricetype = 0;
                            // dec below zero means the stored balance cannot cover the repriced
                            // bill. Example: balance 80 and consume 100 give -20, and that
                            // shortfall is shown in the MemberPrice dialog.
                            var dec = userBalance - consume;
                            //加在储值折扣下
                            if (mDiscount.activityType == 3 && dec < 0)
                            {
                                //只有会员价
                                if (mDiscount.usebenefitflag == 1)
                                {
                                    // The flags decide the price type: usebenefitflag 1 gives 3.
                                    // Otherwise usememberflag and usediscounttypeflag give 0 for
                                    // 0/0, 1 for 0/1 and 2 for 1/0. Any other pair gives 4, which
                                    // asks the member to recharge and drops the discount.
                                    memberpricetype = 3;
                                    content = Application.Current.TryFindResource("str_Thisordercannotenjoythememberdiscountofalldishesandthesystemwillautomaticallycalculatetheitemsthatcanenjoythememberdiscountaccordingtothecurrentstoredvaluebalance").ToString();
                                }
                                else if (mDiscount.usememberflag == 0 && mDiscount.usediscounttypeflag == 0)
                                {
                                    // Type 0 shows no message and keeps the first reprice
                                    // unchanged.
                                    memberpricetype = 0;
                                }//不使用储值折扣 不能用储值余额抵扣
                                else if (mDiscount.usememberflag == 0 && mDiscount.usediscounttypeflag == 1)
                                {
                                    memberpricetype = 1;
                                    content = Application.Current.TryFindResource("str_Discountinthepromotionisnotapplicable").ToString();
                                }//不使用会员价   不能用储值金额赠送抵扣
                                else if (mDiscount.usediscounttypeflag == 0 && mDiscount.usememberflag == 1)
                                {
                                    memberpricetype = 2;
                                    content = Application.Current.TryFindResource("str_Memberpriceinthepromotionisnotapplicable").ToString();
                                }
                                else
                                {
                                    memberpricetype = 4;
                                    content = Application.Current.TryFindResource("str_Pleaserechargeandusetheprogramfirst").ToString();
                                }
                                // On the first selection the restriction is applied without a
                                // prompt, and IsFirstSelected is cleared so later selections go
                                // through the MemberPrice dialog.
                                if (IsFirstSelected)
                                {
                                    IsFirstSelected = false;
                                    if (memberpricetype == 4)
                                    {
                                        // Type 4 reprices with the no-activity marker (activityId
                                        // -1) and checks the first radio button in the same
                                        // WrapPanel.
                                        consume = RefreshMenu(new ActivityInfo() { activityId = -1 }, 0, out _olist, false);
                                        rad.IsChecked = false;
                                        (((rad.Parent as WrapPanel).Children[0] as RadioButton)).IsChecked = true;
                                    }
                                    else
                                    {
                                        // The other types reprice with the chosen discount and the
                                        // restricted member price type.
                                        consume = RefreshMenu(mDiscount, memberpricetype, out _olist, false);
                                    }
                                    TotalConsume = consume;
                                    // Updates the BillInfo adjustments for the new _olist;
                                    // LoadMemCoupons reads them through BillInfoexpandsale and
                                    // BillInfochangeamount.
                                    BillInfoSetexpandsaleAndchangeamount(_olist);
                                }
                                else
                                {
                                    // Type 0 needs no confirmation, so the dialog is shown only
                                    // for types 1 to 4.
                                    if (memberpricetype != 0)
                                    {
                                        MemberPrice memberPrice = new MemberPrice(content, dec) { Owner = this.Parent as Window };
                                        // The bill is repriced only when the dialog reports
                                        // success; otherwise the first reprice with type 0 stays.
                                        memberPrice.OnSuccessed += (success) =>
                                        {
                                            if (success)
                                            {
                                                if (memberpricetype == 4)
                                                {
                                                    // Before repricing without an activity, a
                                                    // no-discount radio button is put at the front of
                                                    // wp_discount if none is there yet.
                                                    wp_discountAddNospecialoffer();
                                                    consume = RefreshMenu(new ActivityInfo() { activityId = -1, mutualpmid = "" }, 0, out _olist, false);
                                                    rad.IsChecked = false;
                                                    (((rad.Parent as WrapPanel).Children[0] as RadioButton)).IsChecked = true;
                                                }
                                                else
                                                {
                                                    consume = RefreshMenu(mDiscount, memberpricetype, out _olist, false);
                                                }
                                                TotalConsume = consume;
                                                BillInfoSetexpandsaleAndchangeamount(_olist);
                                            }
                                        };
                                        // The owner set at construction is replaced here with the
                                        // window two levels up, through the parent Grid.
                                        memberPrice.Owner = ((this.Parent as Grid).Parent as Window);
                                        memberPrice.ShowInTaskbar = false;
                                        // ShowDialog blocks this UI-thread call until the dialog
                                        // closes.
                                        memberPrice.ShowDialog();
                                    }
                                }
                            }
                            else
                            {
                                memberpricetype = 0;
                            }
                            // Called from the UI thread, Dispatcher.Invoke runs the action at
                            // once, so coupons reload before activities and the usage state are
                            // refreshed.
                            this.Dispatcher.Invoke(DispatcherPriority.Normal,
new Action(() =>
{
    LoadMemCoupons(mDiscount);
}
                                            ));

                            // The activity list is rebuilt from the final consume value, which may
                            // differ from the first reprice.
                            LoadActivity(0, consume);
                            InitUse();
                            if (OnDiscountChanged != null)
                            {
                                // Listeners receive the repriced _olist, the member's discount
                                // list and IsNeedUseDiscount.
                                this.OnDiscountChanged(null, new DiscountChangedEventArgs(_olist, actsTmp, IsNeedUseDiscount));
                            }
                            btnOk.IsEnabled = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Enables the confirm button again after a failure, so checkout does not stay
                    // locked.
                    if (btnOk != null)
                    {
                        btnOk.IsEnabled = true;
                    }
                }
            }));
        }
        /// <summary>
        /// 处理互斥的付款方式->储值支付
        /// </summary>
        /// <param name="mDiscount"></param>
        private void wp_discountAddNospecialofferVoid(ActivityInfo mDiscount, bool ToastBool, string usePmName, bool isCancelActivity = true)
        {
            // Shows a toast that names the payment already used and the activity that cannot be
            // combined with it.
            if (ToastBool)
            {
                string info = string.Format(Application.Current.TryFindResource("str_Alreadyused0notallowusing1").ToString(), usePmName, mDiscount.activityName);
                Toast.makeText(wp_discount, info).show();
            }
            // Unless isCancelActivity is false, a no-discount option is made sure of and the
            // activity is dropped.
            if (isCancelActivity)
            {
                wp_discountAddNospecialoffer();
            }
            RefreshMenuNewActivityInfo(isCancelActivity);
        }
        private void RefreshMenuNewActivityInfo(bool isCancelActivity)
        {
            // Reprices either with the no-activity marker (activityId -1) or with the current
            // activitys value. It then stores the total and updates the BillInfo adjustments, the
            // same steps DiscountChecked takes after each reprice.
            double consume = 0;
            ActivityInfo nationalTemp = new ActivityInfo();
            if (isCancelActivity)
            {
                // An empty mutualpmid means the no-activity marker blocks no payment types.
                nationalTemp = new ActivityInfo() { activityId = -1, mutualpmid = "" };
            }
            else
            {
                nationalTemp = activitys;
            }
            // The true flag here is the only difference from the reprices in DiscountChecked,
            // which pass false.
            consume = RefreshMenu(nationalTemp, 0, out _olist, true);
            TotalConsume = consume;
            BillInfoSetexpandsaleAndchangeamount(_olist);
        }

        private void wp_discountAddNospecialoffer()
        {
            // A no-discount radio button is inserted only when the panel is empty or its first
            // entry is not already the -1 marker, so repeated calls never add a second one.
            try
            {
                if (wp_discount.Children.Count > 0)
                {
                    // A first child that is not a RadioButton with an ActivityInfo tag throws
                    // here; the catch below ends the call, and nothing is inserted.
                    if ((((wp_discount.Children[0] as RadioButton).Tag as ActivityInfo).activityId != -1))
                    {
                        wpdiscountChildrenInsert();
                    }
                }
                else
                {
                    wpdiscountChildrenInsert();
                }
            }
            catch (Exception ex)
            {
            }
        }


    }
}
