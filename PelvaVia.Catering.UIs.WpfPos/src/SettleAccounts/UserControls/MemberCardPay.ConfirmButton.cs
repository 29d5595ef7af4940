/*
 * Handles the confirm button of the member-card payment control in one of two modes, chosen by the
 * Tag on btnCancel. With Tag "0" it leaves the coupon grids and returns to the member grid. It
 * then recomputes the cash-coupon and dish-coupon totals from UsedCouponList, builds coupon-usage
 * requests, refreshes the bill through RefreshMenu with the selected discount activity, and
 * updates the labels and OnDiscountChanged listeners. Otherwise it finishes the payment: it may
 * remind about unused coupons, builds product lines and a deal preview request, checks discount
 * authorisation, amounts and the stored-balance limit, then closes the host window and raises
 * OnPaySuccessful. SetUseCouponModelVoid and BillInfoSetexpandsaleAndchangeamount are helpers for
 * the result and for the refreshed bill.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Member;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls
{
    public partial class MemberCardPay : System.Windows.Controls.UserControl
    {
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // e is tested for null so the handler can also be called from code without event
            // arguments; marking it handled stops the routed click from bubbling further up the
            // tree.
            if (e != null)
            {
                e.Handled = true;
            }

            // Tag is compared through ToString because it is set to the integer 1 below and to "0"
            // elsewhere, so both kinds of value compare the same way; "0" selects the
            // coupon-return branch.
            if (this.btnCancel.Tag.ToString() == "0")
            {
                // Both coupon pagers are reset to page 1 and scrolled to the top, so the label
                // reads "1/N" (for example "1/3") the next time the grids open.
                this.scv_couponsForCash.ScrollToTop();
                this.pageNumCash = 1;
                this.lbl_cashpage.Content = string.Format("{0}/{1}", this.pageNumCash, this.pageCountCash);
                this.scv_couponsForDishe.ScrollToTop();
                this.pageNumDishe = 1;
                this.lbl_dishepage.Content = string.Format("{0}/{1}", this.pageNumDishe, this.pageCountDishe);
                this.grdCouponsForCash.Visibility = System.Windows.Visibility.Hidden;
                this.grdCouponsForDishes.Visibility = System.Windows.Visibility.Hidden;
                this.grdMember.Visibility = System.Windows.Visibility.Visible;
                // Setting Tag to 1 makes the next click take the payment branch; btnOk stays
                // disabled until the recalculation below re-enables it at its end.
                this.btnCancel.Content = System.Windows.Application.Current.TryFindResource("str_Cancel").ToString();
                this.btnCancel.Tag = 1;
                this.btnOk.IsEnabled = false;
                // Dispatcher.Invoke does not return until the delegate has finished, so the early
                // return after it happens only once all totals and labels are updated.
                base.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() =>
                {
                    // co collects one couponsusedClass per dish coupon; it is copied into cpqLit
                    // before the bill is refreshed.
                    List<PelvaVia.Catering.Models.Requests.couponsusedClass> co = new List<PelvaVia.Catering.Models.Requests.couponsusedClass>();
                    // All totals and id lists are cleared first, because the loop below only adds
                    // to them; without this, confirming twice would count each coupon twice.
                    loadflag = 1;
                    CouponsCashMoney = 0.0;
                    CouponsCashMoneySale_money = 0;
                    CouponsDishesMoney = 0.0;
                    CouponsDishesMoneySale_money = 0;
                    CouponsDishesMoneyForCrm = 0.0;
                    CouponsDisheeEnableMoney = 0.0;
                    CouponCashSelectedIds.Clear();
                    CouponsForDishesSelectIds.Clear();
                    // When no type-1 coupon is selected, CannelPayment is called with the list
                    // {1002}; the matching check for type 2 below uses 802.
                    if (System.Linq.Enumerable.Count(System.Linq.Enumerable.Where(UsedCouponList, (PelvaVia.Catering.Models.Member.MemberCouponModel s) => s.CouponType == 1)) == 0)
                    {
                        CannelPayment(new List<int>
                        {
                            1002
                        }, 0);
                    }
                    if (System.Linq.Enumerable.Count(System.Linq.Enumerable.Where(UsedCouponList, (PelvaVia.Catering.Models.Member.MemberCouponModel s) => s.CouponType == 2)) == 0)
                    {
                        CannelPayment(new List<int>
                        {
                            802
                        }, 0);
                    }
                    PelvaVia.Catering.Models.Requests.couponsusedClass couponsusedClass = new PelvaVia.Catering.Models.Requests.couponsusedClass();
                    // Type-1 coupons add their denomination and sale money to the cash totals;
                    // every other type takes the dish-coupon path, not only type 2.
                    foreach (PelvaVia.Catering.Models.Member.MemberCouponModel current in UsedCouponList)
                    {
                        if (current.CouponType == 1)
                        {
                            CouponsCashMoney += current.AcDenomination;
                            CouponsCashMoneySale_money += current.AcSale_money;
                            CouponCashSelectedIds.Add(current.CouponId);
                        }
                        else
                        {
                            if (current.DisheInfo != null)
                            {
                                System.Linq.Enumerable.ToList(current.CouponIds).IndexOf(current.CouponId);
                                // Sale money for dish coupons is counted only when the coupon is
                                // bound to a dish (DisheInfo not null).
                                CouponsDishesMoneySale_money += current.AcSale_money;
                                if (current.IsDiyDeno)
                                {
                                    // DIY-denomination coupons deduct a share of the dish price:
                                    // Pricea 30 with discountRate 80 gives 30 × (1 − 0.8) = 6.
                                    double deduction = current.DisheInfo.Pricea * (1.0 - current.discountRate * 0.01);
                                    CouponsDishesMoney += deduction;
                                    CouponsDishesMoneyForCrm += deduction;
                                    // Deductions on dishes whose EnableCouponPriceFlag is 0 are
                                    // also added to CouponsDisheeEnableMoney, which is reported
                                    // separately in the result.
                                    if (current.DisheInfo.EnableCouponPriceFlag == 0)
                                    {
                                        CouponsDisheeEnableMoney += deduction;
                                    }
                                }
                                else
                                {
                                    // Fixed-denomination coupons are capped at the dish price for
                                    // CouponsDishesMoney, while the CRM total always gets the full
                                    // denomination: price 20 with denomination 25 adds 20 and 25;
                                    // price 30 with denomination 25 adds 25 to both.
                                    if (current.DisheInfo.Pricea > current.AcDenomination)
                                    {
                                        CouponsDishesMoney += current.AcDenomination;
                                        CouponsDishesMoneyForCrm += current.AcDenomination;
                                        if (current.DisheInfo.EnableCouponPriceFlag == 0)
                                        {
                                            CouponsDisheeEnableMoney += current.AcDenomination;
                                        }
                                    }
                                    else
                                    {
                                        CouponsDishesMoney += current.DisheInfo.Pricea;
                                        CouponsDishesMoneyForCrm += current.AcDenomination;
                                        if (current.DisheInfo.EnableCouponPriceFlag == 0)
                                        {
                                            CouponsDisheeEnableMoney += current.DisheInfo.Pricea;
                                        }
                                    }
                                }
                            }
                            // The coupon id is recorded even when no dish is bound, so it still
                            // goes into gift_coupons_ids of the deal preview.
                            CouponsForDishesSelectIds.Add(current.CouponId);
                            couponsusedClass = new PelvaVia.Catering.Models.Requests.couponsusedClass();
                            // The template id is sent only for coupons whose attribute is 1.
                            if (current.MemberCoupon.attribute == 1)
                            {
                                couponsusedClass.templateid = current.TemplateId;
                            }
                            couponsusedClass.memberno = MemberCardNumber;
                            couponsusedClass.couponid = current.CouponId;
                            if (current.DisheInfo != null)
                            {
                                couponsusedClass.dishesno = current.DisheInfo.DisheNo;
                                couponsusedClass.price = current.DisheInfo.PriceOriginal;
                                // An empty practice id is sent as "0", and toppings are sent only
                                // when istopcpq is 1; otherwise they are sent as an empty string.
                                couponsusedClass.practice = (string.IsNullOrEmpty(current.DisheInfo.practiceid) ? "0" : current.DisheInfo.practiceid);
                                if (current.DisheInfo.istopcpq == 1)
                                {
                                    couponsusedClass.topping = current.DisheInfo.tpids;
                                }
                                else
                                {
                                    couponsusedClass.topping = "";
                                }
                                // The bill-detail id comes from the original table menu item the
                                // dish was built from.
                                couponsusedClass.billdetailedid = PelvaVia.Catering.BusinessMethodService.CouponRelatedClass.getCouponsused_billdetailedid(current.DisheInfo.getMenuByTableMenuItemOriginal);
                            }
                            co.Add(couponsusedClass);
                        }
                    }
                    // The activity is the Tag of the first checked radio button in wp_discount.
                    // With no radio buttons at all, this.activitys is used instead. With buttons
                    // but none checked, the newly constructed ActivityInfo is passed on.
                    PelvaVia.Catering.Models.Returns.ActivityInfo activityInfo = new PelvaVia.Catering.Models.Returns.ActivityInfo();
                    if (this.wp_discount.Children.Count > 0)
                    {
                        foreach (object child in this.wp_discount.Children)
                        {
                            if ((child as System.Windows.Controls.RadioButton).IsChecked == true)
                            {
                                activityInfo = ((child as System.Windows.Controls.RadioButton).Tag as PelvaVia.Catering.Models.Returns.ActivityInfo);
                                break;
                            }
                        }
                    }
                    else
                    {
                        activityInfo = this.activitys;
                    }
                    // cpqLit is replaced rather than appended to, so it holds only this round's
                    // dish-coupon requests; it is later returned as cpqList in the payment result.
                    this.cpqLit = new List<PelvaVia.Catering.Models.Requests.couponsusedClass>();
                    this.cpqLit.AddRange(co);
                    // RefreshMenu returns the refreshed total and writes the refreshed bill list
                    // into _olist.
                    double refreshedTotal = this.RefreshMenu(activityInfo, this.memberpricetype, out this._olist, true);
                    // For the fast-food table number, when any coupon requests exist (new cpqLit
                    // entries plus UsedCpqLsit, with null lists counting as 0, for example 0 + 2 >
                    // 0), the first bill's items are stored as the static checkout preview dish
                    // list and the menu is refreshed again.
                    if (this.TableNo == FastFoodClass.KCtableNo && ((this.cpqLit != null) ? this.cpqLit.Count : 0) + ((this.UsedCpqLsit != null) ? this.UsedCpqLsit.Count : 0) > 0)
                    {
                        List<MenuClass> previewDishes = new List<MenuClass>();
                        foreach (PelvaVia.Catering.Models.Returns.getMenuByTableMenuListItem menuItem in this._olist[0].list)
                        {
                            previewDishes.Add(dishes.dishesApiClass.getMenuByTableMenuListItemToMenuClass(menuItem));
                        }
                        // orderdishesreq is created on demand so that its dishesList can be
                        // assigned.
                        if (dishes.dishesApiClass.StaticcheckOutPreviewCls.orderdishesreq == null)
                        {
                            dishes.dishesApiClass.StaticcheckOutPreviewCls.orderdishesreq = new PelvaVia.Catering.Models.Requests.disheslistClass();
                        }
                        dishes.dishesApiClass.StaticcheckOutPreviewCls.orderdishesreq.dishesList = previewDishes;
                        refreshedTotal = this.RefreshMenu(activityInfo, this.memberpricetype, out this._olist, true);
                    }
                    // The total from the last RefreshMenu call becomes TotalConsume, which the
                    // payment branch later compares against the amount paid.
                    this.TotalConsume = refreshedTotal;
                    this.BillInfoSetexpandsaleAndchangeamount(this._olist);
                    this.InitUse();
                    List<PelvaVia.Catering.Models.Returns.ActivityInfo> mainlist = new List<PelvaVia.Catering.Models.Returns.ActivityInfo>();
                    mainlist.Add(activityInfo);
                    // These counts drive the labels; the dish count includes only type 2, while
                    // the totals above treat every non-1 type as a dish coupon.
                    int count = System.Linq.Enumerable.Count(UsedCouponList.FindAll((PelvaVia.Catering.Models.Member.MemberCouponModel c) => c.CouponType == 1));
                    int count2 = System.Linq.Enumerable.Count(UsedCouponList.FindAll((PelvaVia.Catering.Models.Member.MemberCouponModel c) => c.CouponType == 2));
                    this.lbl_couponCashCount.Content = count.ToString();
                    this.lbl_couponCashPrice.Content = this.CouponsCashMoney.ToString("0.00");
                    this.lbl_couponDisheCount.Content = count2.ToString();
                    this.lbl_couponDishePrice.Content = this.CouponsDishesMoney.ToString("0.00");
                    // Listeners receive the refreshed bill list and a one-item list holding the
                    // chosen activity.
                    if (this.OnDiscountChanged != null)
                    {
                        this.OnDiscountChanged(null, new PelvaVia.Catering.WpfControls.DiscountChangedEventArgs(this._olist, mainlist, this.IsNeedUseDiscount));
                    }
                    // Each coupon control's Tag takes a snapshot of its current count text at
                    // confirm time.
                    foreach (object child in this.wp_couponForCash.Children)
                    {
                        (child as MemberCouponControl).Tag = (child as MemberCouponControl).txt_count.Text.ToString();
                    }
                    foreach (object child in this.wp_couponForDishes.Children)
                    {
                        (child as MemberCouponControl).Tag = (child as MemberCouponControl).txt_count.Text.ToString();
                    }
                    // With selected coupons, the label shows their count and deducted amount; with
                    // none, it shows the usable and unusable counts instead.
                    if (count > 0)
                    {
                        this.lbl_usedCouponCash.Text = string.Format(System.Windows.Application.Current.TryFindResource("str_0voucherhasbeenselecteddeducted1yuan").ToString(), count, this.CouponsCashMoney.ToString("0.00"));
                    }
                    else
                    {
                        this.lbl_usedCouponCash.Text = string.Format(System.Windows.Application.Current.TryFindResource("str_0availablevouchers").ToString(), this.UseableCashCount, this.UnuseableCashCount);
                    }
                    if (count2 > 0)
                    {
                        this.lbl_usedCouponDishe.Text = string.Format(System.Windows.Application.Current.TryFindResource("str_0dishvoucherhasbeenselecteddeducting1yuan").ToString(), count2, this.CouponsDishesMoney.ToString("0.00"));
                    }
                    else
                    {
                        this.lbl_usedCouponDishe.Text = string.Format(System.Windows.Application.Current.TryFindResource("str_0availabledishvoucher").ToString(), this.UseableDisheCount, this.UnuseableDisheCount);
                    }
                    this.btnOk.IsEnabled = true;
                }));
                // Returning here keeps the payment branch from running in the same click.
                return;
            }
            bool? flag;
            // The reminder appears only when usable coupons exist, none is selected and the global
            // memberCouponReminder setting is 1. A true dialog result stops here without paying;
            // false or null continues.
            if (this.UseableCashCount + this.UseableDisheCount > 0 && this.UsedCouponList.Count == 0 && PelvaVia.Catering.Commons.Public.memberCouponReminder == 1)
            {
                flag = new PelvaVia.Catering.UIs.WpfPos.MessageReminder.Member.UseCouponReminderWindow
                {
                    Topmost = true,
                    ShowInTaskbar = false
                }.ShowDialog();
                if (flag == true)
                {
                    return;
                }
            }
            // Dish coupons have CouponUsedBool cleared before the product lines are built.
            foreach (PelvaVia.Catering.Models.Member.MemberCouponModel current in this.UsedCouponList)
            {
                if (current.CouponType == 2)
                {
                    current.CouponUsedBool = false;
                }
            }
            // products is rebuilt on every payment attempt from dishesList.
            this.products = new List<PelvaVia.Catering.Models.Member.ProductsInfo>();
            if (this.dishesList != null && this.dishesList.Count > 0)
            {
                for (int i = 0; i < this.dishesList.Count; i++)
                {
                    PelvaVia.Catering.Models.Returns.getMenuByTableMenuListItem getMenuByTableMenuListItem = this.dishesList[i];
                    // A dish is sent only when packagezfflag is 0 or less, or when ismealmark is
                    // 2; other dishes are left out of products.
                    if (getMenuByTableMenuListItem.packagezfflag <= 0 || getMenuByTableMenuListItem.ismealmark == 2)
                    {
                        // A dish without coupons becomes one product. Its count has two decimals
                        // (2 → "2.00"), its remark is split on the full-width semicolon, '/' and
                        // ';' into tags ("less spicy/no onion" gives two), and its price is in
                        // hundredths (12.5 → 1250).
                        if (string.IsNullOrEmpty(getMenuByTableMenuListItem.couponid))
                        {
                            this.products.Add(new PelvaVia.Catering.Models.Member.ProductsInfo
                            {
                                id = getMenuByTableMenuListItem.dishesid.ToString(),
                                name = getMenuByTableMenuListItem.dishesname,
                                no = getMenuByTableMenuListItem.dishesno,
                                is_activity = 2,
                                num = getMenuByTableMenuListItem.count.ToString("f2"),
                                tags = getMenuByTableMenuListItem.remark.Split(new char[]
                                {
                                    '；',
                                    '/',
                                    ';'
                                }),
                                price = System.Convert.ToInt32(getMenuByTableMenuListItem.pricea * 100.0)
                            });
                        }
                        else
                        {
                            // couponid can hold several comma-separated ids. Each id found in
                            // UsedCouponList with a bound dish adds its own product with count
                            // "1"; ids not found, or without a dish, add nothing.
                            string[] couponIds = getMenuByTableMenuListItem.couponid.Split(new char[]
                            {
                                ','
                            });
                            int j = 0;
                            while (j < couponIds.Length)
                            {
                                string couponid = couponIds[j];
                                PelvaVia.Catering.Models.Member.MemberCouponModel memberCouponModel = System.Linq.Enumerable.FirstOrDefault(from s in this.UsedCouponList
                                                                                                                                           where s.CouponId == couponid
                                                                                                                                           select s);
                                if (memberCouponModel != null && memberCouponModel.DisheInfo != null)
                                {
                                    // The product price here is the coupon's deduction in
                                    // hundredths, not the dish price: DIY price 30 at rate 80
                                    // gives 600, and a fixed denomination of 25 gives 2500,
                                    // uncapped by the dish price. Convert.ToInt32 rounds halves to
                                    // even.
                                    this.products.Add(new PelvaVia.Catering.Models.Member.ProductsInfo
                                    {
                                        id = getMenuByTableMenuListItem.dishesid.ToString(),
                                        name = getMenuByTableMenuListItem.dishesname,
                                        no = getMenuByTableMenuListItem.dishesno,
                                        is_activity = 2,
                                        num = "1",
                                        tags = getMenuByTableMenuListItem.remark.Split(new char[]
                                        {
                                            '；',
                                            '/',
                                            ';'
                                        }),
                                        coupons_ids = new string[]
                                        {
                                            memberCouponModel.CouponId
                                        },
                                        product_use_coupon = new string[]
                                        {
                                            memberCouponModel.CouponId
                                        },
                                        price = (memberCouponModel.IsDiyDeno ? System.Convert.ToInt32(memberCouponModel.DisheInfo.Pricea * (1.0 - memberCouponModel.discountRate * 0.01) * 100.0) : System.Convert.ToInt32(memberCouponModel.AcDenomination * 100.0))
                                    });
                                }
                                j++;
                            }
                        }
                    }
                }
            }
            // When the selected discount needs authorisation, the checked radio button is
            // validated, and a failed validation cancels the payment. If none is checked, the loop
            // leaves radioButton on the last RadioButton seen.
            if (this.isSelectedDiscountNeedAuth)
            {
                System.Windows.Controls.RadioButton radioButton = null;
                foreach (object child in this.wp_discount.Children)
                {
                    if (child is System.Windows.Controls.RadioButton)
                    {
                        radioButton = (child as System.Windows.Controls.RadioButton);
                        flag = radioButton.IsChecked;
                        if (flag.Value)
                        {
                            break;
                        }
                    }
                }
                if (radioButton != null && !this.ValidateDiscount(radioButton, true))
                {
                    return;
                }
            }
            // Without an OnPaySuccessful subscriber, nothing further happens.
            if (this.OnPaySuccessful != null)
            {
                double useBalance;
                // An unparsable balance or credit field leaves the value at 0.
                double.TryParse(this.txtUseBalance.Text.Trim(), out useBalance);
                double useCredit;
                double.TryParse(this.txtUseCredit.Text.Trim(), out useCredit);
                // PayMoney is the sum of balance, credit and both coupon totals, rounded to two
                // places away from zero: 50 + 10 + 20 + 12.3 = 92.3.
                this.PayMoney = System.Math.Round(useBalance + useCredit + this.CouponsCashMoney + this.CouponsDishesMoney, 2, System.MidpointRounding.AwayFromZero);
                // The payment is refused only when balance or credit is used, PayMoney minus
                // dNoConsume exceeds TotalConsume minus ChangeAmount, and Source.IsLimitMoney is
                // 0. For example, 100 − 0 > 95 − 0 shows the toast and stops. Coupons alone never
                // trigger this check.
                if ((useBalance > 0.0 || useCredit > 0.0) && System.Math.Round(this.PayMoney - this.dNoConsume, 2, System.MidpointRounding.AwayFromZero) > System.Math.Round(this.TotalConsume - this.ChangeAmount, 2, System.MidpointRounding.AwayFromZero) && this.Source.IsLimitMoney == 0)
                {
                    Toast.makeText(this.mainWrap, System.Windows.Application.Current.TryFindResource("str_Thepaymentamountcannotbegreaterthantheoutstandingamount").ToString()).show();
                }
                else
                {
                    PelvaVia.Catering.Models.Member.DealPreviewRequest dealPreviewRequest = new PelvaVia.Catering.Models.Member.DealPreviewRequest();
                    // The DIY gift coupon is sent only when the bill carries both extension ids
                    // and belongs to this card's member; its id comes from the first refreshed
                    // bill and its denomination is 0.
                    if (!string.IsNullOrEmpty(this.mcsp.BillInfo.expandtempletid) && !string.IsNullOrEmpty(this.mcsp.BillInfo.expandid) && this.mcsp.BillInfo.memberno == this.MemberCardInfo.CardNumber)
                    {
                        dealPreviewRequest.diy_gift_coupon_pay = new List<PelvaVia.Catering.Models.Member.DiyGifts>
                        {
                            new PelvaVia.Catering.Models.Member.DiyGifts
                            {
                                deno = 0,
                                user_coupon_id = this._olist[0].expandid
                            }
                        };
                    }
                    dealPreviewRequest.activity_ids = this.ActivitySelectedIds.ToArray();
                    dealPreviewRequest.biz_id = this.BizID;
                    dealPreviewRequest.cno = this.MemberCardNumber;
                    dealPreviewRequest.count_num = 1;
                    dealPreviewRequest.deno_coupon_ids = this.CouponCashSelectedIds.ToArray();
                    dealPreviewRequest.gift_coupons_ids = this.CouponsForDishesSelectIds.ToArray();
                    dealPreviewRequest.shop_id = this.WshShopId;
                    // Balance is sent in hundredths (12.34 → 1234); credit is sent as whole units,
                    // rounded by Convert.ToInt32.
                    dealPreviewRequest.sub_balance = System.Convert.ToInt32(useBalance * 100.0);
                    dealPreviewRequest.sub_credit = System.Convert.ToInt32(useCredit);
                    dealPreviewRequest.products = this.products;
                    // The table id is "name/number" when a table name exists; otherwise it is just
                    // the number.
                    if (!string.IsNullOrEmpty(this.TableName))
                    {
                        dealPreviewRequest.table_id = string.Format("{0}/{1}", this.TableName, this.TableNo);
                    }
                    else
                    {
                        dealPreviewRequest.table_id = this.TableNo;
                    }
                    this.WriteLog("result.AcCashForDishesCoupons = " + this.CouponsDishesMoneyForCrm);
                    PelvaVia.Catering.WpfControls.PaySuccessfulResultInfo paySuccessfulResultInfo = new PelvaVia.Catering.WpfControls.PaySuccessfulResultInfo();
                    paySuccessfulResultInfo.PaymentType = PaymentType.MemberCardSwipePayment;
                    paySuccessfulResultInfo.PayMoney = this.PayMoney;
                    paySuccessfulResultInfo.PayMoneyBak = this.PayMoney;
                    paySuccessfulResultInfo.CardNumber = this.MemberCardNumber;
                    paySuccessfulResultInfo.ChargeReturnCredit = this.UserAccount.charge_return_credit;
                    paySuccessfulResultInfo.MemberName = this.UserAccount.name;
                    paySuccessfulResultInfo.MemberPhone = this.MemberPhone;
                    paySuccessfulResultInfo.CashForBalance = useBalance;
                    paySuccessfulResultInfo.CashForCoupons = this.CouponsCashMoney;
                    paySuccessfulResultInfo.CashForCouponsStoredPay = this.CouponsCashMoneySale_money;
                    paySuccessfulResultInfo.CashForDishesCoupons = this.CouponsDishesMoney;
                    paySuccessfulResultInfo.CashForDishesCouponsStoredPay = this.CouponsDishesMoneySale_money;
                    paySuccessfulResultInfo.AcCashForDishesCoupons = this.CouponsDishesMoneyForCrm;
                    paySuccessfulResultInfo.CashForDishesCouponsEnable = this.CouponsDisheeEnableMoney;
                    paySuccessfulResultInfo.CashForCredit = useCredit;
                    paySuccessfulResultInfo.MemberFavorable = this.MemberFavorable;
                    paySuccessfulResultInfo.DealPreviewBizContent = dealPreviewRequest;
                    // A missing grade is reported as "0". The activity id and type come from
                    // this.activitys, not from the activity chosen during coupon recalculation.
                    paySuccessfulResultInfo.MemberGradeName = ((this.UserAccount != null) ? this.UserAccount.grade_name : "");
                    paySuccessfulResultInfo.MemberGrade = ((this.UserAccount.grade != null) ? this.UserAccount.grade : "0");
                    paySuccessfulResultInfo.Dsid = this.activitys.activityId;
                    paySuccessfulResultInfo.Dstype = this.activitys.activityType;
                    paySuccessfulResultInfo.MemberPriceType = this.memberpricetype;
                    paySuccessfulResultInfo.FirstCardCouponExp = this.FirstCardCouponExp;
                    paySuccessfulResultInfo.cpqList = this.cpqLit;
                    // Each used coupon is copied into memberUseCouponList; dish coupons bound to a
                    // dish get the same money and CRM split as in the recalculation above.
                    paySuccessfulResultInfo.memberUseCouponList = new List<PelvaVia.Catering.Models.Member.MemberModel_Coupon>();
                    foreach (PelvaVia.Catering.Models.Member.MemberCouponModel current in this.UsedCouponList)
                    {
                        PelvaVia.Catering.Models.Member.MemberModel_Coupon memberModel_Coupon = new PelvaVia.Catering.Models.Member.MemberModel_Coupon();
                        memberModel_Coupon.deno = current.AcDenomination;
                        memberModel_Coupon.enable_amount = (double)current.EnableAmount;
                        memberModel_Coupon.couponId = current.CouponId;
                        memberModel_Coupon.title = current.CouponsTitle;
                        memberModel_Coupon.discountRate = current.discountRate;
                        memberModel_Coupon.is_diy_deno = current.IsDiyDeno;
                        memberModel_Coupon.limit_type = current.LimitType;
                        memberModel_Coupon.sale_money = current.AcSale_money;
                        memberModel_Coupon.template_id = current.TemplateId;
                        memberModel_Coupon.type = current.CouponType;
                        memberModel_Coupon.attribute = current.MemberCoupon.attribute;
                        if (current.CouponType == 2 && current.DisheInfo != null)
                        {
                            if (current.IsDiyDeno)
                            {
                                double dishDeduction = current.DisheInfo.Pricea * (1.0 - current.discountRate * 0.01);
                                memberModel_Coupon.dishesCouponMoneyForCrm = dishDeduction;
                                memberModel_Coupon.dishesCouponMoney = dishDeduction;
                            }
                            else
                            {
                                // Example: price 30 with denomination 25 sets both values to 25;
                                // price 20 with denomination 25 sets money to 20 and CRM to 25.
                                if (current.DisheInfo.Pricea > current.AcDenomination)
                                {
                                    double dishDeduction = current.AcDenomination;
                                    memberModel_Coupon.dishesCouponMoneyForCrm = dishDeduction;
                                    memberModel_Coupon.dishesCouponMoney = dishDeduction;
                                }
                                else
                                {
                                    memberModel_Coupon.dishesCouponMoney = current.DisheInfo.Pricea;
                                    memberModel_Coupon.dishesCouponMoneyForCrm = current.AcDenomination;
                                }
                            }
                        }
                        paySuccessfulResultInfo.memberUseCouponList.Add(memberModel_Coupon);
                    }
                    // An exception while mapping leaves UseCouponList with the entries added
                    // before it, and the payment continues.
                    try
                    {
                        paySuccessfulResultInfo.UseCouponList = new List<PelvaVia.Catering.Models.Payment.WeiShengHuo.UseCouponModel>();
                        foreach (PelvaVia.Catering.Models.Member.MemberCouponModel current in this.UsedCouponList)
                        {
                            paySuccessfulResultInfo.UseCouponList.Add(this.SetUseCouponModelVoid(current));
                        }
                    }
                    catch (System.Exception)
                    {
                    }
                    paySuccessfulResultInfo.MemQcNo = this.UserAccount.qcno;
                    paySuccessfulResultInfo.WshShopId = this.WshShopId;
                    paySuccessfulResultInfo.set_charge = this.set_chargeCtlBool;
                    // The account balance is stored in hundredths and converted here: 12345
                    // becomes 123.45.
                    paySuccessfulResultInfo.UserBalance = System.Math.Round(this.UserAccount.balance / 100.0, 2, System.MidpointRounding.AwayFromZero);
                    paySuccessfulResultInfo.FirstCardNo = this.MemberCardNumber;
                    paySuccessfulResultInfo.FirstCardMemberpricetype = this.memberpricetype;
                    paySuccessfulResultInfo.FirstCardGrade = this.UserAccount.grade;
                    paySuccessfulResultInfo.IsCancel = false;
                    // max_use_saving is in hundredths, so 5000 means a limit of 50 on
                    // CashForBalance. Limit type 1 asks the user, and only a true answer clamps
                    // the balance field and stops. Type 2 always informs, clamps and stops. Any
                    // other type pays without a limit.
                    if (paySuccessfulResultInfo.CashForBalance > (double)this.UserAccount.max_use_saving / 100.0)
                    {
                        if (this.UserAccount.max_use_saving_limit_type == 1)
                        {
                            // The dialog owner is found through Parent twice, which assumes this
                            // control sits in a Grid placed directly inside a Window.
                            flag = new PelvaVia.Catering.UIs.WpfPos.member.NoPhoneMsg(2, (double)this.UserAccount.max_use_saving / 100.0)
                            {
                                Owner = (((base.Parent as System.Windows.Controls.Grid).Parent as System.Windows.Window) as System.Windows.Window),
                                ShowInTaskbar = false
                            }.ShowDialog();
                            if (flag.Value)
                            {
                                this.txtUseBalance.Text = System.Math.Round(this.UserAccount.max_use_saving / 100.0, 2, System.MidpointRounding.AwayFromZero).ToString();
                                return;
                            }
                        }
                        else if (this.UserAccount.max_use_saving_limit_type == 2)
                        {
                            new PelvaVia.Catering.UIs.WpfPos.member.NoPhoneMsg(3, (double)this.UserAccount.max_use_saving / 100.0)
                            {
                                Owner = (((base.Parent as System.Windows.Controls.Grid).Parent as System.Windows.Window) as System.Windows.Window),
                                ShowInTaskbar = false
                            }.ShowDialog();
                            this.txtUseBalance.Text = System.Math.Round(this.UserAccount.max_use_saving / 100.0, 2, System.MidpointRounding.AwayFromZero).ToString();
                            return;
                        }
                    }
                    (((base.Parent as System.Windows.Controls.Grid).Parent as System.Windows.Window) as System.Windows.Window).Close();
                    // IsSelectAc becomes 1 as soon as any discount radio button is checked.
                    paySuccessfulResultInfo.IsSelectAc = 0;
                    foreach (object child in this.wp_discount.Children)
                    {
                        flag = (child as System.Windows.Controls.RadioButton).IsChecked;
                        if (flag.Value)
                        {
                            paySuccessfulResultInfo.IsSelectAc = 1;
                            break;
                        }
                    }
                    // The event sender is Source rather than this control.
                    this.OnPaySuccessful(this.Source, new PelvaVia.Catering.WpfControls.PaySuccessfulEventArgs(paySuccessfulResultInfo));
                }
            }
        }

        /// <summary>
        /// Maps one selected coupon to the payment-side UseCouponModel. Each id in LimitMixCoupons
        /// becomes an entry that carries this coupon's own title as its name. Any exception, for
        /// example while converting TemplateId to an int, makes the method return an empty
        /// UseCouponModel instead.
        /// </summary>
        private PelvaVia.Catering.Models.Payment.WeiShengHuo.UseCouponModel SetUseCouponModelVoid(PelvaVia.Catering.Models.Member.MemberCouponModel CouponClsTmp)
        {
            try
            {
                List<PelvaVia.Catering.Models.Payment.WeiShengHuo.UseCouponModel_LimitMixCoupon> mixCouponLimits = new List<PelvaVia.Catering.Models.Payment.WeiShengHuo.UseCouponModel_LimitMixCoupon>();
                PelvaVia.Catering.Models.Payment.WeiShengHuo.UseCouponModel result = new PelvaVia.Catering.Models.Payment.WeiShengHuo.UseCouponModel();
                if (CouponClsTmp.LimitMixCoupons.Length != 0)
                {
                    string[] limitMixCoupons = CouponClsTmp.LimitMixCoupons;
                    for (int i = 0; i < limitMixCoupons.Length; i++)
                    {
                        string mixCoupon = limitMixCoupons[i];
                        mixCouponLimits.Add(new PelvaVia.Catering.Models.Payment.WeiShengHuo.UseCouponModel_LimitMixCoupon
                        {
                            couponId = mixCoupon,
                            name = CouponClsTmp.CouponsTitle
                        });
                    }
                }
                result.template_id = System.Convert.ToInt32(CouponClsTmp.TemplateId);
                result.coupon_code = CouponClsTmp.CouponId;
                result.coupon_name = CouponClsTmp.CouponsTitle;
                result.coupon_type = CouponClsTmp.CouponType;
                result.mix_use = CouponClsTmp.mixUseValue;
                result.is_diy_deno = CouponClsTmp.IsDiyDeno;
                result.limit_mix_coupon = mixCouponLimits;
                result.discountRate = CouponClsTmp.discountRate;
                result.coupon_amount = CouponClsTmp.AcDenomination;
                return result;
            }
            catch (System.Exception)
            {
                return new PelvaVia.Catering.Models.Payment.WeiShengHuo.UseCouponModel();
            }
        }

        /// <summary>
        /// Copies expandsale and changeamount from the first refreshed bill. A negative
        /// changeamount is stored as 0 (−3.5 → 0), and any exception, such as an empty list, sets
        /// both values to 0.
        /// </summary>
        private void BillInfoSetexpandsaleAndchangeamount(System.Collections.Generic.List<PelvaVia.Catering.Models.Returns.getMenuByTableModel> _olist)
        {
            try
            {
                BillInfoexpandsale = _olist[0].expandsale;
                BillInfochangeamount = (_olist[0].changeamount < 0.0 ? 0.0 : _olist[0].changeamount);
            }
            catch (Exception)
            {
                BillInfoexpandsale = 0.0;
                BillInfochangeamount = 0.0;
            }
        }
    }
}
