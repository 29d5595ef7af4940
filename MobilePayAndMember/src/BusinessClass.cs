/*
 * Works out how many of a member's coupons can and cannot be used on an open bill, split into dish
 * coupons and voucher coupons. LoadMemCoupons computes the bill total and keeps only coupons for
 * the current shop. For dish coupons it calls GetDishesinfo, which expands matching bill lines
 * into one entry per unit; the number of units caps how many coupons apply. Each coupon gets a
 * usability flag and a cap, and then its coupon ids are summed into four out counts. The two
 * private helpers supply parts of the total and fall back to 0 on exceptions.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MobilePayAndMember
{
    public static class BusinessClass
    {

        /// <summary>
        /// 加载会员可用优惠券
        /// </summary>
        /// <param name="UserAccount">会员账户</param>
        /// <param name="WshShopId">门店Id</param>
        /// <param name="BillInfo">账单信息</param>
        /// <param name="CouponForDishesCount">满足【菜品优惠券】使用条件的优惠券数量</param>
        /// <param name="CouponForDjqCount">满足【代金券优惠券】使用条件的优惠券数量</param>
        /// <param name="CouponForDishesNoCount">可选菜品优惠券</param>
        /// <param name="CouponForDjqNoCount">可抵用代金券</param>
        public static void LoadMemCoupons(UserAccountInfo UserAccount, string WshShopId, getMenuByTableModel BillInfo, out int CouponForDishesCount, out int CouponForDjqCount, out int CouponForDishesNoCount, out int CouponForDjqNoCount)
        {
            // Gives every shop-matching coupon a UseableFlag: 0 is counted as usable, 2 means an
            // amount threshold was not met, and 3 means no eligible dish units. The model lists
            // are local, so only the four counts reach the caller.
            try
            {
                // usableCount holds the usable count and is not reset between dish coupons, so a
                // coupon that fails its amount check keeps the previous coupon's value in MaxCount.
                int usableCount = 0;
                CouponForDishesCount = 0;
                CouponForDjqCount = 0;
                CouponForDishesNoCount = 0;
                CouponForDjqNoCount = 0;

                List<MemberCouponModel> models = new List<MemberCouponModel>();
                //整单金额
                double _TotalAmount = Math.Round(BillInfo.totalconsume + GetBillInfoexpandsale(BillInfo) + GetBillInfochangeamount(BillInfo), 2, MidpointRounding.AwayFromZero);
                // Example: totalconsume 120.4, expandsale 10 and changeamount -3 (clamped to 0)
                // give _TotalAmount 130.4. Dish coupons test against this figure, while vouchers
                // use _TotalAmountTemp.
                double _TotalAmountTemp = _TotalAmount;
                //考虑会员价
                if (BillInfo != null)
                {
                    // On a member-priced bill the voucher base becomes membercouponsprice, with -1
                    // mapped to 0. A base of 0 makes any voucher with a positive enable_amount
                    // fail its threshold and get flag 2.
                    if (BillInfo.membershipflag == 1)
                    {
                        _TotalAmountTemp = BillInfo.membercouponsprice != -1 ? BillInfo.membercouponsprice : 0;
                    }
                    else
                    {
                        _TotalAmountTemp = _TotalAmount;
                    }
                }
                // Both groups need the shop id as a key in shop_ids. Dish coupons are type 2 with
                // at least one product, vouchers are type 1, and coupons of any other type are
                // ignored.
                List<PelvaVia.Catering.Models.Member.Coupon> tmpDishes = UserAccount.coupons.Where(a => a.shop_ids != null && a.shop_ids.ContainsKey(WshShopId) && a.type == 2 && a.products.Count() > 0).ToList();
                List<PelvaVia.Catering.Models.Member.Coupon> tmpDjq = UserAccount.coupons.Where(a => a.shop_ids != null && a.shop_ids.ContainsKey(WshShopId) && (a.type == 1)).ToList();
                foreach (PelvaVia.Catering.Models.Member.Coupon item in tmpDishes)
                {
                    // Eligible lines have their dish number in the coupon's products, cpqflag 1,
                    // packagezfflag 0, freeflag 0, and buyagainflag and specialOffer both not 2.
                    // The dandiscountflag order survives as the tie-break in GetDishesinfo's
                    // stable price sort.
                    List<getMenuByTableMenuListItem> itemDishes = BillInfo.list.FindAll(d => item.products.Contains(d.dishesno) && d.cpqflag == 1 && d.packagezfflag == 0 && d.freeflag == 0 && d.buyagainflag != 2 && d.specialOffer != 2).OrderBy(d => d.dandiscountflag).ToList();
                    if (itemDishes.Count > 0)
                    {
                        int UseableFlag = 0;
                        DateTime tempDatetime;
                        // Overwrites the coupon's own failure_time in yyyy.MM.dd form, so the
                        // change stays on UserAccount.coupons after this call. An unparseable
                        // value is left as it was.
                        if (DateTime.TryParse(item.failure_time, out tempDatetime))
                        {
                            item.failure_time = tempDatetime.ToString("yyyy.MM.dd");
                        }
                        // One entry per unit of each eligible line, so the length is the most
                        // coupons the bill can absorb. For example, eligible lines of count 2 and
                        // 1 give 3.
                        List<DishesInfo> _itlist = GetDishesinfo(BillInfo.tableno, itemDishes, BillInfo.list);
                        if (_itlist.Count <= 0)
                        {
                            UseableFlag = 3;
                        }
                        else if (item.limit_type == 0)
                        {
                            //固定金额 就用小于等于的
                            if (item.enable_amount == 0 || item.enable_amount <= _TotalAmount)
                            {
                                if (item.max_use != 0)
                                {
                                    // Example: max_use 2, four coupon ids and three units give
                                    // min(2, 4, 3) = 2. A max_use of 0 drops that term, as in the
                                    // next branch.
                                    usableCount = new int[] { item.max_use, item.coupon_ids.Length, _itlist.Count }.Min();
                                }
                                else
                                {
                                    usableCount = item.coupon_ids.Length > _itlist.Count ? _itlist.Count : item.coupon_ids.Length;
                                }
                            }
                            else
                            {
                                UseableFlag = 2;
                            }
                        }
                        else
                        {
                            //整单折扣用大于等于
                            if (item.enable_amount == 0)
                            {
                                // With a non-fixed limit_type, an enable_amount of 0 means there
                                // is no threshold, so only max_use, the ids and the units bound
                                // the cap.
                                if (item.max_use != 0)
                                {
                                    usableCount = new int[] { item.max_use, item.coupon_ids.Length, _itlist.Count }.Min();
                                }
                                else
                                {
                                    usableCount = (_itlist.Count) > item.coupon_ids.Length ? item.coupon_ids.Length : (_itlist.Count);
                                }
                            }
                            else
                            {
                                // Each full multiple of enable_amount in the total unlocks one
                                // coupon. A total of 250 against 100 gives 2, and with five ids,
                                // three units and max_use 0 the cap is min(2, 5, 3) = 2. A total
                                // under 100 gives 0 and flag 2.
                                int thresholdsMet = Convert.ToInt32(Math.Floor(_TotalAmount / item.enable_amount));
                                if (thresholdsMet > 0)
                                {
                                    if (item.max_use == 0)
                                    {
                                        usableCount = new int[] { thresholdsMet, item.coupon_ids.Length, _itlist.Count }.Min();
                                    }
                                    else
                                    {
                                        usableCount = new int[] { thresholdsMet, item.coupon_ids.Length, _itlist.Count, item.max_use }.Min();
                                    }
                                }
                                else
                                {
                                    UseableFlag = 2;
                                }
                            }
                        }
                        MemberCouponModel model = new MemberCouponModel();
                        model.MaxCount = usableCount;
                        model.IsDiyDeno = item.is_diy_deno;
                        model.EnableAmount = item.enable_amount;
                        if (_itlist.Count > 0)
                        {
                            model.DisheInfos = _itlist;
                            model.UseableFlag = UseableFlag;
                        }
                        else
                        {
                            model.UseableFlag = 3;
                        }
                        model.AcDenomination = item.deno;
                        model.AcSale_money_list = item.sale_money_list;
                        model.CouponIds = item.coupon_ids;
                        model.CouponsTitle = item.title;
                        model.FailureTime = item.failure_time;
                        model.CouponType = item.type;
                        model.MaxUse = item.max_use;
                        model.LimitMixCoupons = item.limit_mix_coupon;
                        model.mixUseValue = item.mix_use_value;
                        model.TemplateId = item.template_id;
                        model.LimitType = item.limit_type;
                        model.discountRate = item.discountRate;
                        models.Add(model);
                    }
                    else
                    {
                        // No bill line matches this coupon, so it starts at flag 3 and can never
                        // reach flag 0. Only the amount rules below can move it to 2.
                        int UseableFlag = 3;
                        DateTime tempDatetime;
                        if (DateTime.TryParse(item.failure_time, out tempDatetime))
                        {
                            item.failure_time = tempDatetime.ToString("yyyy.MM.dd");
                        }//整单抵扣 有最低消费限制
                        if (item.limit_type == 0)
                        {
                            // With the fixed limit_type, any nonzero enable_amount sets flag 2
                            // whatever the total is. Only an enable_amount of 0 keeps flag 3.
                            if (item.enable_amount != 0 || item.enable_amount > _TotalAmount)
                            {
                                UseableFlag = 2;
                            }
                        }
                        else
                        {
                            if (item.enable_amount != 0)
                            {
                                Convert.ToInt32(Math.Floor(_TotalAmount / item.enable_amount));
                                // Gives flag 3 when the total holds at least one multiple of
                                // enable_amount, otherwise 2. For example, 80 against 100 gives 0
                                // multiples and flag 2.
                                UseableFlag = Convert.ToInt32(Math.Floor(_TotalAmount / item.enable_amount)) > 0 ? 3 : 2;
                            }
                        }
                        models.Add(new MemberCouponModel()
                        {
                            IsDiyDeno = item.is_diy_deno,
                            EnableAmount = item.enable_amount,
                            AcDenomination = item.deno,
                            AcSale_money_list = item.sale_money_list,
                            CouponIds = item.coupon_ids,
                            CouponsTitle = item.title,
                            FailureTime = item.failure_time,
                            CouponType = item.type,
                            MaxCount = usableCount,
                            MaxUse = item.max_use,
                            mixUseValue = item.mix_use_value,
                            LimitMixCoupons = item.limit_mix_coupon,
                            TemplateId = item.template_id,
                            LimitType = item.limit_type,
                            UseableFlag = UseableFlag,
                            discountRate = item.discountRate
                        });
                    }
                }
                // Each coupon adds its whole coupon_ids length, not its MaxCount. A coupon with
                // five ids and a cap of 2 therefore adds 5.
                models = models.OrderBy(c => c.UseableFlag).ToList();
                foreach (MemberCouponModel item in models)
                {
                    if (item.UseableFlag == 0)
                    {
                        CouponForDishesCount += item.CouponIds.Length;
                    }
                    else
                    {
                        CouponForDishesNoCount += item.CouponIds.Length;
                    }
                }
                CouponForDjqCount = 0;
                CouponForDjqNoCount = 0;
                models = new List<MemberCouponModel>();
                foreach (PelvaVia.Catering.Models.Member.Coupon item in tmpDjq)
                {
                    DateTime tempDatetime;
                    if (DateTime.TryParse(item.failure_time, out tempDatetime))
                    {
                        item.failure_time = tempDatetime.ToString("yyyy.MM.dd");
                    }
                    // Unlike in the dish loop, usableCount is reset here, so each voucher's
                    // MaxCount reflects only that voucher.
                    usableCount = 0;
                    int UseableFlag = 0;
                    if (item.limit_type == 0)
                    {
                        // A fixed voucher is usable when enable_amount is at most
                        // _TotalAmountTemp. Its cap ignores bill lines entirely.
                        if (item.enable_amount > _TotalAmountTemp)
                        {
                            UseableFlag = 2;
                        }
                        else
                        {
                            // Example: max_use 0 with three ids gives 3, while max_use 2 gives
                            // min(2, 3) = 2.
                            usableCount = item.max_use == 0 ? item.coupon_ids.Length : (item.max_use > item.coupon_ids.Length ? item.coupon_ids.Length : item.max_use);
                        }
                    }
                    else
                    {
                        int thresholdsMet = 0;
                        if (item.enable_amount == 0)
                        {
                            usableCount = item.max_use == 0 ? item.coupon_ids.Length : (item.max_use > item.coupon_ids.Length ? item.coupon_ids.Length : item.max_use);
                        }
                        else
                        {
                            // Example: a base of 250 and enable_amount 100 give 2 multiples. With
                            // five ids and max_use 1 the cap is min(5, 2, 1) = 1.
                            thresholdsMet = Convert.ToInt32(Math.Floor(_TotalAmountTemp / item.enable_amount));
                            if (thresholdsMet <= 0)
                            {
                                UseableFlag = 2;
                            }
                            else
                            {
                                if (item.max_use == 0)
                                {
                                    usableCount = item.coupon_ids.Length > thresholdsMet ? thresholdsMet : item.coupon_ids.Length;
                                }
                                else
                                {
                                    usableCount = new int[] { item.coupon_ids.Length, thresholdsMet, item.max_use }.Min();
                                }
                            }
                        }
                    }
                    models.Add(new MemberCouponModel
                    {
                        MemberCoupon = item,
                        UseableFlag = UseableFlag,
                        EnableAmount = item.enable_amount,
                        IsDiyDeno = item.is_diy_deno,
                        CouponIds = item.coupon_ids,
                        CouponsTitle = item.title,
                        AcDenomination = item.deno,
                        AcSale_money_list = item.sale_money_list,
                        FailureTime = item.failure_time,
                        CouponType = item.type,
                        MaxCount = usableCount,
                        MaxUse = item.max_use,
                        mixUseValue = item.mix_use_value,
                        LimitMixCoupons = item.limit_mix_coupon,
                        LimitType = item.limit_type,
                        TemplateId = item.template_id
                    });
                }
                models = models.OrderBy(c => c.UseableFlag).ToList();
                foreach (MemberCouponModel item in models)
                {
                    if (item.UseableFlag == 0)
                    {
                        CouponForDjqCount += item.CouponIds.Length;
                    }
                    else
                    {
                        CouponForDjqNoCount += item.CouponIds.Length;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as a null coupon or product list, zeroes all four counts.
                // Figures gathered before the failure are discarded rather than reported
                // partially.
                CouponForDishesCount = 0;
                CouponForDjqCount = 0;
                CouponForDishesNoCount = 0;
                CouponForDjqNoCount = 0;
            }
        }
        /// <summary>
        /// Reads expandsale and returns 0 if the read throws, for example on a null bill.
        /// </summary>
        private static double GetBillInfoexpandsale(getMenuByTableModel getMenuByTableModelTmp)
        {
            double d = 0;
            try
            {
                d = getMenuByTableModelTmp.expandsale;
            }
            catch (Exception ex)
            {
                d = 0;
            }
            return d;
        }

        private static double GetBillInfochangeamount(getMenuByTableModel getMenuByTableModelTmp)
        {
            double d = 0;
            try
            {
                // Negative change amounts are clamped so they never lower the total: -3 becomes 0,
                // while 2.5 stays 2.5.
                d = getMenuByTableModelTmp.changeamount < 0 ? 0 : getMenuByTableModelTmp.changeamount;
            }
            catch (Exception ex)
            {
                d = 0;
            }
            return d;
        }

        /// <summary>
        /// Turns bill lines into one DishesInfo per unit, with each unit's price including its paid
        /// extras, and returns them most expensive first. It may remove entries from itemDishes,
        /// which changes the list the caller passed in.
        /// </summary>
        public static List<DishesInfo> GetDishesinfo(string tablenoTmp, List<getMenuByTableMenuListItem> itemDishes, List<getMenuByTableMenuListItem> dishesList)
        {
            List<DishesInfo> models = new List<DishesInfo>();
            // For the KCtableNo table, a negative-count line cancels the line whose billdetailedid
            // equals its backbilldetailedid, and both are removed. If there is no such line,
            // FirstOrDefault gives null and only the negative line goes.
            if (tablenoTmp == FastFoodClass.KCtableNo)
            {
                for (int i = itemDishes.Count - 1; i >= 0; i--)
                {
                    getMenuByTableMenuListItem getMenuByTableMenuListItemTmp = itemDishes[i];
                    if (getMenuByTableMenuListItemTmp.count < 0)
                    {
                        itemDishes.Remove(itemDishes.Where(o => o.billdetailedid == getMenuByTableMenuListItemTmp.backbilldetailedid).FirstOrDefault());
                        itemDishes.Remove(getMenuByTableMenuListItemTmp);
                        // With two entries gone, this decrement plus the loop's own moves to i-2.
                        // That is the next unvisited entry when the cancelled line sat directly
                        // before the negative one.
                        i--;
                    }
                }
            }
            foreach (getMenuByTableMenuListItem dishe in itemDishes)
            {
                double PackagePricea = 0;
                double Pricea = 0;
                if (dishe.packageflag == 1 && dishe.packagezfflag == 0)
                {
                    // A package header's extras start from the rpjiajiaamount of its packagezfflag
                    // 2 sub-lines, which are linked by packageitemid to the header's
                    // billdetailedid. The paid toppings of sub-lines flagged istopcpq 1 are then
                    // added.
                    double ss = dishesList.Where(a => a.packagezfflag == 2 && a.packageitemid == dishe.billdetailedid).Sum(c => c.rpjiajiaamount);
                    List<getMenuByTableMenuListItem> tmpO = dishesList.Where(a => a.packagezfflag != 0 && a.packageitemid == dishe.billdetailedid && a.toppings.Count > 0).ToList();
                    foreach (getMenuByTableMenuListItem toppingsitem in tmpO)
                    {
                        double AddPrice = 0;
                        if (toppingsitem.istopcpq == 1)
                        {
                            foreach (Toppings toppinkitem in toppingsitem.toppings)
                            {
                                if (toppinkitem.isfree == 0)
                                {
                                    // Adds the per-unit share of each paid topping, its pricea
                                    // times topping count over line count. A topping count of 4 on
                                    // a line of count 2 adds twice its pricea.
                                    AddPrice += (toppinkitem.pricea * (toppinkitem.count / toppingsitem.count));
                                }
                            }
                            ss += AddPrice;
                        }
                    }
                    // The pricea-based and price-based unit amounts both get the same extras and
                    // are rounded to cents. PriceOriginal keeps pricea without any extras.
                    PackagePricea = Math.Round(dishe.pricea + ss, 2, MidpointRounding.AwayFromZero);
                    Pricea = Math.Round(dishe.price + ss, 2, MidpointRounding.AwayFromZero);
                }
                else
                {
                    // For ordinary lines the extras are the summed practiceamount values, plus the
                    // paid toppings when istopcpq is 1. For example, pricea 30 with practices of 2
                    // and 1.5 gives 33.5.
                    double RameTemp = dishe.orderPractices.Sum(c => c.practiceamount);
                    if (dishe.istopcpq == 1)
                    {
                        double RameAddPrice = 0;//加价
                        foreach (Toppings toppingsitem in dishe.toppings)
                        {
                            if (toppingsitem.isfree == 0)
                            {
                                RameAddPrice += toppingsitem.pricea * (toppingsitem.count / dishe.count);
                            }
                        }
                        RameTemp += RameAddPrice;
                    }
                    PackagePricea = Math.Round(dishe.pricea + RameTemp, 2, MidpointRounding.AwayFromZero);
                    Pricea = Math.Round(dishe.price + RameTemp, 2, MidpointRounding.AwayFromZero);
                }
                // A line of count 3 yields three entries of Count 1, while a count of 0 or below
                // yields none.
                for (int i = 0; i < dishe.count; i++)
                {
                    models.Add(new DishesInfo()
                    {
                        DisheNo = dishe.dishesno,
                        Dandiscountflag = dishe.dandiscountflag,
                        DisheName = dishe.dishesname,
                        Count = 1,
                        Pricea = PackagePricea,
                        Price = Pricea,
                        PriceOriginal = dishe.pricea,
                        EnableCouponPriceFlag = dishe.isthirddiscount,
                        practiceid = dishe.practiceid,
                        istopcpq = dishe.istopcpq,
                        tpids = dishe.tpids
                    });
                }
            }
            // OrderByDescending is stable, so units of equal Pricea keep the dandiscountflag order
            // the caller supplied.
            models = models.OrderByDescending(o => o.Pricea).ToList();
            return models;
        }
    }



}
