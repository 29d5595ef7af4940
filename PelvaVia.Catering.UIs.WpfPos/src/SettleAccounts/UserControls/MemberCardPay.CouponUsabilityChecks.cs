/*
 * Holds the coupon and payment-method checks of the member card payment control. A mix-rule test
 * compares two coupons in both directions, and a checkout preview produces the current activity.
 * The per-dish price list is built in cents for coupon eligibility, and payment-method codes are
 * gathered from result panels, used coupons and checkboxes. Those codes drive both payment
 * cancellation through OperateService and dish-coupon validation through MemberService. Several
 * methods write shared fields as a side effect: GetActivityInfo fills list and GqListOut, and
 * CheckCouponCanuseProductsList overwrites dishess. Other state is read rather than written,
 * including UsedCouponList, _olist and the checkbox states.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PelvaVia.Catering.BusinessMethodService;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Enum;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Payment.WeiShengHuo;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service.Member;
using PelvaVia.Catering.Service.Operate;
using PelvaVia.Catering.Service.Payment;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
using PelvaVia.Catering.UIs.WpfPos.dishes;
using PelvaVia.Catering.WpfControls;
using PayWindowSource = PelvaVia.Catering.Models.PayWindowSource;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;

public partial class MemberCardPay : UserControl, INotifyPropertyChanged, IPluginHost
{
    /// <summary>
    /// Applies the mix_use rule of each coupon against the other and returns true on any conflict.
    /// CheckonUse is passed by value, so the result is the incoming value or true. Mode 2 treats
    /// limit_mix_coupon as a deny list and mode 3 as an allow list. For example, with mode 3,
    /// limits [5], current template 9 and other template 7, 7 is not listed, so it conflicts; with
    /// template 5 it passes. A non-numeric couponId makes Convert.ToInt32 throw, and nothing here
    /// catches it.
    /// </summary>
    private bool CheckOnUseUseCouponListVoid(bool CheckonUse, UseCouponModel CurrentUseCoupon, UseCouponModel UseCouponTmp, int templateid, out string ToastMsg)
    {
        // Stays empty when no rule fires, so callers can show the text only when it is non-empty.
        ToastMsg = "";
        if (CurrentUseCoupon.mix_use == 1)
        {
            if (CurrentUseCoupon.template_id != templateid)
            {
                CheckonUse = true;
                ToastMsg = Application.Current.TryFindResource("str_Thisvolumecannotbemixed").ToString();
            }
        }
        else if (CurrentUseCoupon.mix_use == 2)
        {
            // A null limit list under mode 2 means nothing is denied.
            if (CurrentUseCoupon.limit_mix_coupon != null)
            {
                for (int m = 0; m < CurrentUseCoupon.limit_mix_coupon.Count; m++)
                {
                    if (UseCouponTmp.template_id == Convert.ToInt32(CurrentUseCoupon.limit_mix_coupon[m].couponId))
                    {
                        CheckonUse = true;
                        ToastMsg = string.Format(Application.Current.TryFindResource("str_Thisvolumecannotbemixedwith").ToString(), UseCouponTmp.coupon_name);
                        break;
                    }
                }
            }
        }
        else if (CurrentUseCoupon.mix_use == 3 && CurrentUseCoupon.limit_mix_coupon != null && CurrentUseCoupon.template_id != UseCouponTmp.template_id && CurrentUseCoupon.limit_mix_coupon.Where((UseCouponModel_LimitMixCoupon o) => Convert.ToInt32(o.couponId) == UseCouponTmp.template_id).Count() == 0)
        {
            CheckonUse = true;
            ToastMsg = string.Format(Application.Current.TryFindResource("str_Thisvolumecannotbemixedwith").ToString(), UseCouponTmp.coupon_name);
        }
        // Reverse direction: the other coupon's rules are checked against the current one. A
        // message set here replaces one set by the first block, so only the last conflict is
        // reported.
        if (UseCouponTmp.mix_use == 1)
        {
            if (CurrentUseCoupon.template_id != templateid)
            {
                CheckonUse = true;
                ToastMsg = Application.Current.TryFindResource("str_Acouponthatcannotbemixedwiththiscouponhasbeenused").ToString();
            }
        }
        else if (UseCouponTmp.mix_use == 2)
        {
            if (UseCouponTmp.limit_mix_coupon != null)
            {
                for (int l = 0; l < UseCouponTmp.limit_mix_coupon.Count; l++)
                {
                    if (CurrentUseCoupon.template_id == Convert.ToInt32(UseCouponTmp.limit_mix_coupon[l].couponId))
                    {
                        CheckonUse = true;
                        ToastMsg = string.Format(Application.Current.TryFindResource("str_Thisvolumecannotbemixedwith").ToString(), UseCouponTmp.coupon_name);
                        break;
                    }
                }
            }
        }
        else if (UseCouponTmp.mix_use == 3 && UseCouponTmp.limit_mix_coupon != null && CurrentUseCoupon.template_id != UseCouponTmp.template_id && UseCouponTmp.limit_mix_coupon.Where((UseCouponModel_LimitMixCoupon o) => Convert.ToInt32(o.couponId) == CurrentUseCoupon.template_id).Count() == 0)
        {
            CheckonUse = true;
            ToastMsg = string.Format(Application.Current.TryFindResource("str_Thisvolumecannotbemixedwith").ToString(), UseCouponTmp.coupon_name);
        }
        return CheckonUse;
    }

    /// <summary>
    /// Runs a checkout preview for the member with no coupons and automatic discount matching. It
    /// then turns the first returned entry into an ActivityInfo. The method returns null on an API
    /// failure, a non-zero result or any exception, so callers cannot tell a failure apart from
    /// having no activity.
    /// </summary>
    private ActivityInfo GetActivityInfo(MemberCardInfo member)
    {
        try
        {
            checkOutPreviewClass checkOutPreviewClass = new checkOutPreviewClass();
            // The fields below are set on the object taken from
            // dishesApiClass.StaticcheckOutPreviewCls, not on the instance created on the line
            // above.
            checkOutPreviewClass = dishesApiClass.StaticcheckOutPreviewCls;
            checkOutPreviewClass.couponsused = new List<couponsusedClass>();
            checkOutPreviewClass.memberpricetype = memberpricetype;
            checkOutPreviewClass.reservebalance = userBalance;
            checkOutPreviewClass.checkoutreq.couponsused = new List<couponsusedClass>();
            // dsid -1 with dstype 0 clears any manually chosen discount, so only the automatic
            // match applies.
            checkOutPreviewClass.checkoutreq.dsid = -1;
            checkOutPreviewClass.checkoutreq.dstype = 0;
            checkOutPreviewClass.checkoutreq.discountreason = "";
            checkOutPreviewClass.checkoutreq.reservebalance = checkOutPreviewClass.reservebalance;
            checkOutPreviewClass.dstype = checkOutPreviewClass.checkoutreq.dstype;
            checkOutPreviewClass.dsid = checkOutPreviewClass.checkoutreq.dsid;
            // If grade is not an integer, the parse throws before either field is assigned, so
            // both keep their earlier values.
            try
            {
                checkOutPreviewClass.membertypeid = int.Parse(UserAccount.grade);
                checkOutPreviewClass.membergrade = UserAccount.grade;
            }
            catch (Exception) { }

            checkOutPreviewClass.memberno = member.CardNumber;
            checkOutPreviewClass.membername = member.MemberName;
            checkOutPreviewClass.checkoutreq.membergrade = checkOutPreviewClass.membergrade;
            checkOutPreviewClass.checkoutreq.automatchdiscount = 1;
            string msg = "";
            // The call also fills the shared fields list and GqListOut. Success needs a true
            // return, result "0" and a non-null list. An empty list throws on list[0], and the
            // outer catch turns that into null.
            if (KCFunctionApiClass.ApicheckOutPreview(checkOutPreviewClass, out msg, out var wceresult, out list, out GqListOut) && wceresult == "0" && list != null)
            {
                return new ActivityInfo
                {
                    activityId = ((list[0].discountid <= 0) ? (-1) : list[0].discountid),
                    activityName = list[0].discountname,
                    activityType = list[0].dstype,
                    price = list[0].totalconsume,
                    fullamount = list[0].discountamount
                };
            }

            return null;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Flips the checkbox on touch. Marking the event handled stops it from routing further.
    /// IsChecked.Value throws when the box is in the indeterminate state, and that exception is
    /// swallowed, leaving the box unchanged.
    /// </summary>
    private void Cb_isUseBalance_TouchDown(object sender, TouchEventArgs e)
    {
        if (e != null)
        {
            e.Handled = true;
        }
        try
        {
            CheckBox checkBox = sender as CheckBox;
            if (checkBox != null)
            {
                bool? isChecked = checkBox.IsChecked;
                checkBox.IsChecked = !isChecked.Value;
            }
        }
        catch (Exception) { }
    }

    /// <summary>
    /// Same toggle as the balance checkbox handler, applied to the credit checkbox.
    /// </summary>
    private void Cb_isUse_TouchDown(object sender, TouchEventArgs e)
    {
        if (e != null)
        {
            e.Handled = true;
        }
        try
        {
            CheckBox checkBox = sender as CheckBox;
            if (checkBox != null)
            {
                bool? isChecked = checkBox.IsChecked;
                checkBox.IsChecked = !isChecked.Value;
            }
        }
        catch (Exception) { }
    }

    /// <summary>
    /// Value 7 hides the cash-coupon, dish-coupon and credit panels. Value 8 hides the dish-coupon
    /// panel and the cash-coupon label but leaves the other panels as they were. Any other value
    /// makes the three panels visible.
    /// </summary>
    private void SetPublicyzorwshVisibility()
    {
        switch (Public.yzorwsh)
        {
            case 7:
                dp_couponForCash.Visibility = Visibility.Collapsed;
                dp_couponForDishe.Visibility = Visibility.Collapsed;
                dp_credit.Visibility = Visibility.Collapsed;
                break;
            case 8:
                dp_couponForDishe.Visibility = Visibility.Collapsed;
                lbl_usedCouponCash.Visibility = Visibility.Collapsed;
                break;
            default:
                dp_couponForCash.Visibility = Visibility.Visible;
                dp_couponForDishe.Visibility = Visibility.Visible;
                dp_credit.Visibility = Visibility.Visible;
                break;
        }
    }

    private void SetPublicyzorwshdp_creditVisibility()
    {
        switch (Public.yzorwsh)
        {
            case 7:
                dp_credit.Visibility = Visibility.Collapsed;
                break;
            default:
                dp_credit.Visibility = Visibility.Visible;
                break;
        }
    }

    /// <summary>
    /// The balance panel is always shown. Under value 7, the balance selector appears only when the
    /// card number contains a Latin letter, so "AB123" shows it and "123456" hides it. A null card
    /// number makes Regex.IsMatch throw.
    /// </summary>
    private void SetPublicyzorwshdp_balanceVisibility()
    {
        switch (Public.yzorwsh)
        {
            case 7:
                if (Regex.IsMatch(MemberCardNumber, "[a-zA-Z]"))
                {
                    dp_balance.Visibility = Visibility.Visible;
                    spSelectBalance.Visibility = Visibility.Visible;
                }
                else
                {
                    dp_balance.Visibility = Visibility.Visible;
                    spSelectBalance.Visibility = Visibility.Collapsed;
                }
                break;
            default:
                dp_balance.Visibility = Visibility.Visible;
                spSelectBalance.Visibility = Visibility.Visible;
                break;
        }
    }

    /// <summary>
    /// Builds one entry per top-level dish with a positive count. Each entry holds a unit price in
    /// integer cents that includes practices, toppings and package extras. On any exception it logs
    /// and returns the entries built so far.
    /// </summary>
    private List<CheckCouponCanuseProductsModel> CheckCouponCanuseProductsList(List<getMenuByTableMenuListItem> dishesListTmp)
    {
        List<CheckCouponCanuseProductsModel> canuseProducts = new List<CheckCouponCanuseProductsModel>();
        try
        {
            if (dishesListTmp == null || dishesListTmp.Count <= 0)
            {
                return canuseProducts;
            }

            foreach (getMenuByTableMenuListItem item in (from o in dishesListTmp
                                                         where o.packagezfflag == 0
                                                         select o).ToList())
            {
                // dishess is a shared field, so after the loop it holds the last dish examined.
                dishess = new getMenuByTableMenuListItem();
                dishess = item;
                if (!(dishess.count > 0.0))
                {
                    continue;
                }

                CheckCouponCanuseProductsModel checkCouponCanuseProductsModel = new CheckCouponCanuseProductsModel();
                checkCouponCanuseProductsModel.no = dishess.dishesno;
                // Base price plus practice amounts, times 100; for example 12.5 + 1.0 gives 1350.
                // Convert.ToInt32 rounds to the nearest integer, and a null orderPractices throws
                // into the catch.
                checkCouponCanuseProductsModel.price = Convert.ToInt32((dishess.pricea + dishess.orderPractices.Sum((disheprice c) => c.practiceamount)) * 100.0);
                if (dishess.packageflag == 0)
                {
                    if (dishess.toppings != null)
                    {
                        double toppingsAmount = 0.0;
                        foreach (Toppings topping in dishess.toppings)
                        {
                            // Topping amounts are added once, in cents, to this dish's price.
                            toppingsAmount += WindowCommon.getTpreceivableamount(topping, dishess.count, false);
                        }

                        checkCouponCanuseProductsModel.price += Convert.ToInt32(toppingsAmount * 100.0);
                    }
                }
                else
                {
                    // Package sub-items are the rows whose packageitemid equals this package's
                    // billdetailedid.
                    double subItemsAmount = 0.0;
                    foreach (getMenuByTableMenuListItem subItem in (from a in dishesListTmp
                                                                  where a.packagezfflag != 0 && a.packageitemid == dishess.billdetailedid
                                                                  select a).ToList())
                    {
                        if (subItem.rpjiajiaamount > 0.0)
                        {
                            // The surcharge is spread per package unit; for example, 6.0 over a
                            // count of 2 adds 3.0.
                            subItemsAmount += subItem.rpjiajiaamount / dishess.count;
                        }

                        if (subItem.toppings != null && subItem.toppings.Count > 0)
                        {
                            double subToppingsAmount = 0.0;
                            foreach (Toppings topping2 in subItem.toppings)
                            {
                                subToppingsAmount += WindowCommon.getTpreceivableamount(topping2, dishess.count, false);
                            }

                            subItemsAmount += subToppingsAmount;
                        }
                    }

                    // Only packages with a spellfooddetailedid also add the practice amounts of
                    // sub-items that carry their own spellfooddetailedid.
                    if (!string.IsNullOrEmpty(dishess.spellfooddetailedid))
                    {
                        foreach (getMenuByTableMenuListItem subItem in (from a in dishesListTmp
                                                                      where a.packagezfflag != 0 && a.packageitemid == dishess.billdetailedid && !string.IsNullOrEmpty(a.spellfooddetailedid) && a.orderPractices.Count > 0
                                                                      select a).ToList())
                        {
                            subItemsAmount += subItem.orderPractices.Sum((disheprice c) => c.practiceamount);
                        }
                    }

                    checkCouponCanuseProductsModel.price += Convert.ToInt32(subItemsAmount * 100.0);
                }

                // The cast truncates, so a count of 0.5 becomes 0 and that dish is left out.
                checkCouponCanuseProductsModel.num = (int)dishess.count;
                if (checkCouponCanuseProductsModel.num > 0)
                {
                    canuseProducts.Add(checkCouponCanuseProductsModel);
                }
            }

            return canuseProducts;
        }
        catch (Exception ex)
        {
            WriteLog("企脉菜品信息CheckCouponCanuseProductsList出错:" + ex.Source + ex.InnerException?.ToString() + ex.Message + ex.StackTrace);
            return canuseProducts;
        }
    }

    /// <summary>
    /// Asks for confirmation when the dish's original menu item already carries any discount
    /// marker. The markers are a single-item discount, a rate other than 100, buy-again, a special
    /// offer, a member price in force, or full-cut. Returns false only when the user declines. A
    /// null item or an exception lets the operation proceed.
    /// </summary>
    private bool MemberCardPayCheckCouponsAndDiscountsWindowOpenVoid(DishesInfo DishesInfoTmp)
    {
        try
        {
            string marketingName = "";
            if (DishesInfoTmp != null && DishesInfoTmp.getMenuByTableMenuItemOriginal != null)
            {
                // The member-price case is price equal to memberprice while pricea differs from
                // it. For example, price 18, memberprice 18 and pricea 20 counts as a member price
                // in force.
                if (DishesInfoTmp.getMenuByTableMenuItemOriginal.dandiscountflag != 0 || DishesInfoTmp.getMenuByTableMenuItemOriginal.discount != 100.0 || DishesInfoTmp.getMenuByTableMenuItemOriginal.buyagainflag != 0 || DishesInfoTmp.getMenuByTableMenuItemOriginal.specialOffer != 0 || ((DishesInfoTmp.getMenuByTableMenuItemOriginal.price == DishesInfoTmp.getMenuByTableMenuItemOriginal.memberprice && DishesInfoTmp.getMenuByTableMenuItemOriginal.pricea != DishesInfoTmp.getMenuByTableMenuItemOriginal.memberprice) || DishesInfoTmp.getMenuByTableMenuItemOriginal.fullcutflag != 0))
                {
                    marketingName = Application.Current.TryFindResource("str_PreferentialActivities").ToString();
                }

                if (!string.IsNullOrEmpty(marketingName) && !OpenMemberCardPayCheckMutualpmidWindow(marketingName, "", 0.0, "0", 1))
                {
                    return false;
                }
            }

            return true;
        }
        catch (Exception ex)
        {
            WriteLog("MemberCardPayCheckMutualpmidWindowOpenVoid出错" + ex.Message + ex.Source + ex.StackTrace);
            return true;
        }
    }

    /// <summary>
    /// Shows the confirmation dialog modally and returns true only when its DialogResult is true.
    /// Closing it without a result gives false. If the control's parent is not a Grid inside a
    /// Window, the Owner lookup throws, and the method logs and returns false.
    /// </summary>
    private bool OpenMemberCardPayCheckMutualpmidWindow(string MarketingName, string payMentName, double MarketingAmount, string owePrice, int ContentType = 0, string dishesPlan = "")
    {
        try
        {
            MemberCardPayCheckMutualpmidWindow memberCardPayCheckMutualpmidWindow = new MemberCardPayCheckMutualpmidWindow(MarketingName, payMentName, MarketingAmount, owePrice, ContentType, dishesPlan);
            memberCardPayCheckMutualpmidWindow.Owner = ((base.Parent as Grid).Parent as Window);
            memberCardPayCheckMutualpmidWindow.ShowInTaskbar = false;
            if (memberCardPayCheckMutualpmidWindow.ShowDialog().Value)
            {
                return true;
            }

            return false;
        }
        catch (Exception ex)
        {
            WriteLog("OpenMemberCardPayCheckMutualpmidWindow出错" + ex.Message + ex.Source + ex.StackTrace);
            return false;
        }
    }

    /// <summary>
    /// Collects payment-method codes already recorded by each MemberCardPayResultPanel. With flag
    /// 0, it also adds codes for the current selection: 1002 for any type-1 used coupon, 802 for
    /// type-2, 1001 for the credit box and 1003 for the balance box. Duplicates are removed, and
    /// any exception yields an empty list.
    /// </summary>
    private List<int> GetMemberPmidList(int flag = 0)
    {
        try
        {
            List<int> pmids = new List<int>();
            foreach (object paymethodWrapChild in paymethodWrapChildren)
            {
                if (paymethodWrapChild is MemberCardPayResultPanel)
                {
                    MemberCardPayResultPanel memberCardPayResultPanel = paymethodWrapChild as MemberCardPayResultPanel;
                    if (memberCardPayResultPanel != null)
                    {
                        pmids.AddRange(memberCardPayResultPanel.PaySuccessfulResultInfo.memberPmidList);
                    }
                }
            }

            if (flag == 0)
            {
                if ((from s in UsedCouponList
                     where s.CouponType == 1
                     select s).Count() > 0)
                {
                    pmids.Add(1002);
                }

                if ((from s in UsedCouponList
                     where s.CouponType == 2
                     select s).Count() > 0)
                {
                    pmids.Add(802);
                }

                if (cb_isUse.IsChecked.Value)
                {
                    pmids.Add(1001);
                }

                if (cb_isUseBalance.IsChecked.Value)
                {
                    pmids.Add(1003);
                }
            }

            return pmids.Distinct().ToList();
        }
        catch
        {
            return new List<int>();
        }
    }

    /// <summary>
    /// Returns true if any requested code is among the codes from GetMemberPmidList. For example,
    /// [1003] against [1001, 1003] is true. An exception gives false.
    /// </summary>
    private bool IsHasPmids(List<int> pmids, int flag = 0)
    {
        try
        {
            List<int> inUsePmids = new List<int>();
            inUsePmids.AddRange(GetMemberPmidList(flag));
            foreach (int pmid in pmids)
            {
                foreach (int item in inUsePmids)
                {
                    if (pmid == item)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Cancels the given payment methods on the current bill. With flag 0, it does nothing while
    /// any of them is still in use. Errors and failed API calls are ignored silently.
    /// </summary>
    private void CannelPayment(List<int> pmidList, int flag = 0)
    {
        try
        {
            if (IsHasPmids(pmidList, flag) && flag == 0)
            {
                return;
            }

            ApiModel apiModel = new OperateService().CancelPaymentList(mcsp.BillInfo.billid, pmidList, GetMemberPmidList(flag), UserAccount.grade, true);
            if (apiModel != null && apiModel.code == "0")
            {
                // On success it mutates the caller's list, removing every entry equal to the first
                // one; [1002, 1002, 802] becomes [802]. An empty list is left as is because the
                // predicate never runs.
                pmidList.RemoveAll((int s) => s == pmidList[0]);
                if (flag == 0)
                {
                    // Only flag 0 refreshes the activity; both flags notify listeners of the
                    // discount change.
                    RefreshMenuNewActivityInfo(isCancelActivity: false);
                }

                if (this.OnDiscountChanged != null)
                {
                    this.OnDiscountChanged(null, new DiscountChangedEventArgs(_olist, new List<ActivityInfo> { activitys }, IsNeedUseDiscount));
                }
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Validates dish coupons against the bill through MemberService. When no coupon has attribute
    /// 1, it returns true without calling the service. On rejection it names a conflicting coupon
    /// in a dialog and returns false, and exceptions also give false.
    /// </summary>
    private bool CheckDishesCouponEnabled(List<MemberCouponModel> couponList, MemberCouponModel selectCouon)
    {
        try
        {
            if (couponList == null || couponList.Count == 0 || (from s in couponList
                                                                where s.MemberCoupon.attribute == 1
                                                                select s).Count() == 0)
            {
                return true;
            }

            List<couponsusedClass> couponsUsed = new List<couponsusedClass>();
            foreach (MemberCouponModel item in couponList)
            {
                // Type-1 coupons are not sent for validation.
                if (item.CouponType != 1)
                {
                    couponsusedClass couponsusedClass = new couponsusedClass();
                    couponsusedClass.memberno = MemberCardNumber;
                    couponsusedClass.couponid = item.CouponId;
                    // Dish-bound coupons send the dish number, original price, practice and bill
                    // line. Others send only their template id. A missing practice id is sent as
                    // "0", and toppings are sent only when istopcpq is 1.
                    if (item.DisheInfo != null)
                    {
                        couponsusedClass.dishesno = item.DisheInfo.DisheNo;
                        couponsusedClass.price = item.DisheInfo.PriceOriginal;
                        couponsusedClass.practice = (string.IsNullOrEmpty(item.DisheInfo.practiceid) ? "0" : item.DisheInfo.practiceid);
                        if (item.DisheInfo.istopcpq == 1)
                        {
                            couponsusedClass.topping = item.DisheInfo.tpids;
                        }
                        else
                        {
                            couponsusedClass.topping = "";
                        }

                        couponsusedClass.billdetailedid = CouponRelatedClass.getCouponsused_billdetailedid(item.DisheInfo.getMenuByTableMenuItemOriginal);
                    }
                    else
                    {
                        couponsusedClass.templateid = item.TemplateId;
                    }

                    couponsUsed.Add(couponsusedClass);
                }
            }

            List<int> usedPmids = new List<int>();
            // These codes mirror GetMemberPmidList but are taken from the amount text boxes.
            // Non-numeric text makes double.Parse throw, so the method returns false.
            if (!string.IsNullOrEmpty(txtUseCredit.Text) && double.Parse(txtUseCredit.Text) > 0.0)
            {
                usedPmids.Add(1001);
            }

            if (!string.IsNullOrEmpty(txtUseBalance.Text) && double.Parse(txtUseBalance.Text) > 0.0)
            {
                usedPmids.Add(1003);
            }

            if ((from s in UsedCouponList
                 where s.CouponType == 1
                 select s).Count() > 0)
            {
                usedPmids.Add(1002);
            }

            if ((from s in UsedCouponList
                 where s.CouponType == 2
                 select s).Count() > 0)
            {
                usedPmids.Add(802);
            }

            ApiModel<string> apiModel = new MemberService().ValidateCouponused(_olist[0].billid, couponsUsed, usedPmids, true);
            if (apiModel != null && apiModel.code == "0")
            {
                return true;
            }

            if (apiModel != null)
            {
                string message = apiModel?.msg;
                if (apiModel.list != null && apiModel.list.Count > 0)
                {
                    // Removes the selected coupon's own ids so the message names the other coupon.
                    // If none remain, the service message is shown instead.
                    apiModel.list.RemoveAll((string s) => selectCouon.CouponIds.Contains(s));
                    if (apiModel.list.Count > 0)
                    {
                        MemberCouponModel memberCouponModel = (from s in couponList
                                                               where s.CouponId == apiModel.list[0]
                                                               select s).FirstOrDefault();
                        if (memberCouponModel != null)
                        {
                            message = string.Format(Application.Current.FindResource("m_202206291031").ToString(), memberCouponModel.CouponsTitle);
                        }
                    }
                }

                MessageReminder.MessageReminder messageReminder = new MessageReminder.MessageReminder(message)
                {
                    Topmost = true
                };
                messageReminder.SetBtnOkName(Application.Current.FindResource("str_Understood").ToString());
                messageReminder.ShowDialog();
                return false;
            }

            // Reached only when the service returned nothing, and no dialog is shown in that case.
            return false;
        }
        catch (Exception ex)
        {
            WriteLog("检查菜品券可用(CheckDishesCouponEnabled)错误：" + ex.Message + ex.StackTrace + ex.Source);
            return false;
        }
    }
}
