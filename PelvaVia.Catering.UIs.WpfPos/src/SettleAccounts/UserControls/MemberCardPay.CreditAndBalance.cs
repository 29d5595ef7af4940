/*
 * Drives the member-card payment panel's credit and balance boxes, its coupon pages and the
 * conflict checks that must pass before a member payment method may be used. Each Checked handler
 * and each coupon pane first calls MemberCardPayCheckMutualpmidWindowOpenVoid with its pmid. If
 * the check refuses, the box is reset or the pane stays closed. If it passes, a default amount
 * from getUseCredit or getUseBalance fills the text box and InitUse recalculates. Unchecked
 * handlers and the go-back button clear the entry and call CannelPayment for the same pmid. The
 * handlers share _olist (only its first order is read or changed), activitys, UsedCouponList,
 * NotPayment and the coupon paging offsets.
 */
using SimpleReminder = PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq; 
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.UIs.PublicForms;
using Newtonsoft.Json.Linq;
using m = PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Commons;
using p = PelvaVia.Catering.Models.payment;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.WpfControls;
using Newtonsoft.Json;
using System.Diagnostics;
using r = PelvaVia.Catering.Models.Requests;
using pr = PelvaVia.Catering.Models.Print;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder; 
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.Payment;
using PelvaVia.Catering.Models.Payment.WeiShengHuo;
using PelvaVia.Catering.FastFood;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls
{
    /// <summary>
    /// MemberCardPay.xaml 的交互逻辑
    /// </summary>
    public partial class MemberCardPay : UserControl, INotifyPropertyChanged,PelvaVia.Catering.Plugger.IPluginHost
    {
        private void Cb_IsUseCredit_Checked(object sender, RoutedEventArgs e)
        {
            // Marking the routed event handled keeps it from reaching parent elements. The null
            // test also lets code call this handler directly with a null argument.
            if (null != e)
                e.Handled = true;

            // A refused check unchecks the box so the UI never shows credit in use when no credit
            // payment was allowed.
            if (!MemberCardPayCheckMutualpmidWindowOpenVoid(PublicClass.Pmid1001))
            {
                this.cb_isUse.IsChecked = false;
                return;
            }

            string creditJe = "0"; 
            // A memberintegralprice of -1 skips the cap. Otherwise credit is limited to the cap,
            // minus enableCouponPriceAlready, minus the selected type-1 coupons, and also by
            // getUseCredit. Example: cap 50, already 10, coupons 15 gives 25. If getUseCredit
            // returns 20, then 20 is used.
            if (memberintegralprice != -1)
            {
                double usedCouponJe = 0;
                if (membercouponsprice != -1)
                {
                    // Only type-1 coupons count against the cap, and only when membercouponsprice
                    // is not -1.
                    usedCouponJe += getUsedCouponJe(1);
                }
                // When the coupons already use up the rest of the cap, no credit is offered, so
                // the remainder below can never go negative.
                if (usedCouponJe > memberintegralprice - enableCouponPriceAlready)
                {
                    creditJe = "0";
                }
                else
                {
                    double canUseJe = Math.Round(memberintegralprice - enableCouponPriceAlready - usedCouponJe, 2, MidpointRounding.AwayFromZero);
                    if (getUseCredit() < canUseJe)
                    {
                        canUseJe = getUseCredit();
                    }
                    // The int cast drops the fraction, so 19.99 becomes "19" and the credit amount
                    // is always whole.
                    creditJe = ((int)canUseJe).ToString();
                }
            }
            else
            {
                // Without a cap, the whole getUseCredit amount is offered, formatted with no
                // decimals.
                creditJe = getUseCredit().ToString("0");
            }
            loadflag = 1;
            this.txtUseCredit.IsReadOnly = false;
            // Assigning Text raises TextChanged before the explicit InitUse call below.
            this.txtUseCredit.Text = creditJe; 
            this.txtUseCredit.Focus();
            
            // The caret goes to the end so digits typed on the keypad append to the default
            // amount.
            this.txtUseCredit.SelectionStart = this.txtUseCredit.Text.Length; 
            InitUse();
        }

        /// <summary>
        /// 获取已选的优惠券金额
        /// </summary> 
        private double getUsedCouponJe(int CouponType =0)
        {
            // Returns the total face value of the selected coupons. A CouponType of 0 sums every
            // coupon, and any other value keeps only that type. A null UsedCouponList leaves the
            // list empty, so the result is 0.
            double dishCoupon = 0;
            List<m.MemberCouponModel> lstCoupon = new List<m.MemberCouponModel>();
            if (this.UsedCouponList != null)
            {
                if (CouponType != 0)
                {
                    lstCoupon = this.UsedCouponList.Where(o => o.CouponType == CouponType).ToList();
                }
                else
                {
                    lstCoupon = this.UsedCouponList;
                }
                if (lstCoupon == null)
                    lstCoupon = new List<MemberCouponModel>();
            }
            foreach (MemberCouponModel model in lstCoupon)
            {
                // A type-1 coupon counts at its full AcDenomination. Any other type counts only
                // when DisheInfo is set, so a dish coupon with no dish adds nothing.
                if (model.CouponType == 1)
                {
                    dishCoupon += model.AcDenomination;
                }
                else if (model.DisheInfo != null)
                {
                  
                    // A custom-denomination coupon counts the discounted part of the dish price.
                    // Example: Pricea 30 and discountRate 80 give 30 × (1 − 0.8) = 6.
                    if (model.IsDiyDeno == true)
                    {
                        dishCoupon += model.DisheInfo.Pricea*(1 - model.discountRate * 0.01); ;
                    }
                    else
                    {
                        // Otherwise the coupon counts the smaller of dish price and denomination.
                        // Example: a dish at 12 with a 15 coupon counts 12.
                        if (model.DisheInfo.Pricea > model.AcDenomination)
                        {
                            dishCoupon += model.AcDenomination;
                        }
                        else
                        {
                            dishCoupon += model.DisheInfo.Pricea;
                        }
                    }
                }
            }
            // The sum is rounded to two decimals, with midpoints away from zero.
            return Math.Round(dishCoupon, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// 互斥活动
        /// </summary> 
        private bool MemberCardPayCheckMutualpmidWindowOpenVoid(int pmidTmp)
        {
            // Any exception is logged and turned into false, so callers treat a failure exactly
            // like a refusal.
            try
            {
                // While Global.CheckApiIsOnLine returns false, every member payment method is
                // refused before any other test.
                if (!Global.CheckApiIsOnLine())
                {//临时增加上云会员卡不能使用
                    return false;
                }
                // If no settlement payment has this pmid, the dish and activity conflict checks
                // are skipped and only the plugin check below runs.
                List<payment> paymentList=BasicsStaticInformationClass.PaymentListsForSettleAccounts.Where(t => t.pmid == pmidTmp).ToList();
                if (paymentList != null && paymentList.Count > 0)
                {
                    double cz_Je = 0;
                    string curDishName = "";
                    string curDishName2 = "";
                    string mutualMsg;
                    // With no order list there is nothing to check against, so the cashier is told
                    // and the method is refused. An empty list would throw at _olist[0] and end in
                    // the catch.
                    if (_olist == null)
                    {
                        new SimpleReminder(Application.Current.FindResource("member_001").ToString(), 2).ShowDialog();
                        return false;
                    }
                    // A non-empty checkResult marks a dish conflict; cz_Je, curDishName and
                    // curDishName2 come back with it. A true checkResult2 is treated as a conflict
                    // with the current activity's mutualpmid.
                    string checkResult = Api.CheckDishesMutual(paymentList[0], _olist[0].benefitList, out cz_Je, out curDishName, out curDishName2, out mutualMsg);
                    bool checkResult2 = Api.CheckMutualpmid(paymentList[0], activitys.mutualpmid);
                    // On the KCtableNo table the dish conflict is dropped, but the activity
                    // conflict still counts.
                    if (TableNo == FastFoodClass.KCtableNo)
                    {
                        checkResult = null;//扣次模式暂时不判断
                        cz_Je = 0;
                        curDishName = "";
                    }

                    //有冲突
                    if (!string.IsNullOrEmpty(checkResult) || checkResult2)
                    {
                        if (_olist == null)
                        {
                            new SimpleReminder(Application.Current.FindResource("member_001").ToString(), 2).ShowDialog();
                            return false;
                        }
                        // The amount shown to the cashier adds the two conflicts. Example: a dish
                        // conflict of 8 plus an activity discountamount of 5 gives 13.
                        double cz_je_res = 0;
                        if (!string.IsNullOrEmpty(checkResult))
                        {
                            cz_je_res = cz_Je;
                        }
                        if (checkResult2)
                        {
                            cz_je_res += _olist[0].discountamount;
                        }
                        string curActityName = checkResult2 ? _olist[0].discountname : "";

                        // OpenMemberCardPayCheckMutualpmidWindow receives the conflicting activity
                        // name, payment name, amount, order total and dish result. A false return
                        // refuses this payment method and leaves the order untouched.
                        if (OpenMemberCardPayCheckMutualpmidWindow(curActityName, paymentList[0].pmname, cz_je_res, _olist[0].totalconsume.ToString("f2"),0, checkResult))
                        {
                            // These four order fields are saved so they can be restored when
                            // billPreVoid rejects the changed order.
                            var oldDiscountid = _olist[0].discountid;
                            var oldDstype = _olist[0].dstype;
                            var oldDiscountreason = _olist[0].discountreason;
                            var oldProgramid = _olist[0].programid;
                            #region 重新刷新菜单，将冲突活动更新为 不使用
                            bool falg = false;
                            // falg records whether any discount radio button was checked. Only the
                            // first checked button is handled, because of the break.
                            foreach (RadioButton btn in this.wp_discount.Children)
                            {
                                if ((bool)btn.IsChecked)
                                {
                                    falg = true;
                                    // An activity conflict removes the order's discount:
                                    // discountid −1, dstype 0 and an empty reason.
                                    if (checkResult2)//取消无优惠菜品
                                    {
                                        _olist[0].discountid = -1;
                                        _olist[0].dstype = 0;
                                        _olist[0].discountreason = "";
                                    }
                                    // programid takes curDishName even when no dish conflict was
                                    // found, and on the KCtableNo table it is set to "".
                                    _olist[0].programid = curDishName;
                                    if (TableNo != FastFoodClass.KCtableNo) //扣次模式，快餐模式不走接口，走本地
                                    {
                                        // savetype is 1 only while billPreVoid runs and is set
                                        // back to 0 on both outcomes.
                                        _olist[0].savetype = 1;
                                        if (Api.billPreVoid(_olist[0]))
                                        {
                                            _olist[0].savetype = 0;

                                                // The menu and totals are refreshed only after the
                                                // server accepted the changed order. When
                                                // billPreVoid fails, the order fields changed above
                                                // are restored and the check refuses.
                                                wp_discountAddNospecialofferVoid(activitys, false, "", checkResult2);
                                                InitUse();

                                                // Selecting the first radio button in the same
                                                // WrapPanel moves the discount choice off the
                                                // conflicting activity.
                                                if (checkResult2)
                                                {//取消活动
                                                    btn.IsChecked = false;
                                                    ((((btn.Parent as WrapPanel).Children[0]) as RadioButton).IsChecked) = true;
                                                }
                                        }
                                        else
                                        {
                                            _olist[0].savetype = 0;
                                            _olist[0].discountid = oldDiscountid;
                                            _olist[0].dstype = oldDstype;
                                            _olist[0].discountreason = oldDiscountreason;
                                            _olist[0].programid = oldProgramid;
                                            return false;
                                        }
                                        _olist[0].savetype = 0;
                                    }
                                    else
                                    {
                                            // The KCtableNo table refreshes locally with no server
                                            // call, and it always moves the selection to the first
                                            // radio button, even when only dishes conflicted.
                                            wp_discountAddNospecialofferVoid(activitys, false, "", checkResult2);
                                            InitUse();

                                            btn.IsChecked = false;
                                            ((((btn.Parent as WrapPanel).Children[0]) as RadioButton).IsChecked) = true;
                                    }
                                    break;
                                }
                            }
                            // With no discount button checked, the order is updated and saved the
                            // same way, but no radio selection changes.
                            if (falg == false)
                            {
                                if (checkResult2)//取消无优惠菜品
                                {
                                    _olist[0].discountid = -1;
                                    _olist[0].dstype = 0;
                                    _olist[0].discountreason = "";
                                }
                                _olist[0].programid = curDishName;
                                if (TableNo != FastFoodClass.KCtableNo) //扣次模式，快餐模式不走接口，走本地
                                {
                                    _olist[0].savetype = 1;
                                    if (Api.billPreVoid(_olist[0]))
                                    {
                                        _olist[0].savetype = 0;

                                        wp_discountAddNospecialofferVoid(activitys, false, "", checkResult2);
                                        InitUse();
                                    }
                                    else
                                    {
                                        _olist[0].savetype = 0;
                                        _olist[0].discountid = oldDiscountid;
                                        _olist[0].dstype = oldDstype;
                                        _olist[0].discountreason = oldDiscountreason;
                                        _olist[0].programid = oldProgramid;
                                        return false;
                                    }
                                    _olist[0].savetype = 0;
                                }
                                else
                                {
                                    wp_discountAddNospecialofferVoid(activitys, false, "", checkResult2);
                                    InitUse();
                                }                                
                            }
                            #endregion
                            // Subscribers get the updated order list and the current activity so
                            // they can recalculate discounts.
                            if (OnDiscountChanged != null)
                            {
                                OnDiscountChanged(null, new DiscountChangedEventArgs(_olist, new List<ActivityInfo> { activitys }, IsNeedUseDiscount));
                            }
                            // pmidTmp is added to pmidList only on this path, that is, after a
                            // conflict was shown and accepted.
                            pmidList.Add(pmidTmp);
                            #region 抵扣菜菜劵的处理
                            // Each dish-coupon control whose template conflicted is reset to a
                            // count of 0. Its entries are also removed from cpqLit and its coupon
                            // ids from CouponsForDishesSelectIds.
                            foreach (MemberCouponControl item in this.wp_couponForDishes.Children)
                            {
                                // curDishName2 holds template ids each followed by a comma. The
                                // commas on both sides of the match stop one id from matching inside a
                                // longer id.
                                if (("," + curDishName2).Contains("," + item.Coupon.TemplateId + ","))
                                {
                                    item.txt_count.Text = "0";
                                    item.Tag = "0";
                                    item.txt_count.Tag = "0";
                                    
                                    #region 抵扣菜优惠券集合 相应删除里边券的处理
                                    cpqLit.RemoveAll(s => s.templateid == item.Coupon.TemplateId);
                                    CouponsForDishesSelectIds.RemoveAll(s => item.Coupon.CouponIds.Contains(s));
                                    #endregion
                                }
                            }
                            #endregion


                            // The dish-coupon label is rebuilt from the type-2 coupons still in
                            // UsedCouponList, showing either the selected count and amount or the
                            // available and unavailable counts.
                            int currCouponNumber = this.UsedCouponList.FindAll(c => c.CouponType == 2).Count(); //抵扣菜优惠券
                            if (currCouponNumber > 0)
                            {
                                lbl_usedCouponDishe.Text = string.Format(Application.Current.TryFindResource("str_0dishvoucherhasbeenselecteddeducting1yuan").ToString(), currCouponNumber, CouponsDishesMoney.ToString("0.00"));
                            }
                            else
                            {
                                lbl_usedCouponDishe.Text = string.Format(Application.Current.TryFindResource("str_0availabledishvoucher").ToString(), UseableDisheCount, UnuseableDisheCount);
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }                        
                }

                #region 检测选择会员支付方式，是否有与互斥冲突的活动
                // The plugin check runs whether or not a conflict was found above. When no plugin
                // named MemberDealMutualControl is found, the method returns true.
                IPlugger _dealMutual = PelvaVia.Catering.Commons.Public.GetPluginByName("MemberDealMutualControl");
                if (_dealMutual != null)
                {
                    // getDealMutualTmp is created and filled by "getDealMutualinfo" only once.
                    // Later calls reuse the cached rules.
                    _dealMutual.Register(this);
                    if (getDealMutualTmp == null)
                    {
                        getDealMutualTmp = new setDealMutual();
                        getDealMutualTmp.pmids = new List<int>();
                        _dealMutual.Register(new object[]{
                            getDealMutualTmp});
                        _dealMutual.Execute("getDealMutualinfo");
                    }

                    // A coupon payment counts as present when either cash coupon ids are selected
                    // or cpqLit holds entries, and only if both lists are non-null.
                    bool haveCouponPayment = false;//是否有优惠券支付方式
                    if (CouponCashSelectedIds != null && cpqLit != null)
                    {
                        if (CouponCashSelectedIds.Count > 0 || cpqLit.Count > 0)
                        {
                            haveCouponPayment = true;//有优惠券支付方式
                        }
                    }
                    //会员的值是如果，没有点使用则为false 
                    bool haveCreditPayment = cb_isUse.IsChecked.Value;//会员储值使用 
                    // Credit counts only when its amount is not zero. Empty text falls back to
                    // getUseCredit, and text that fails to parse gives 0, so it does not count.
                    if (haveCreditPayment)
                    {
                        double shuilw = 0;
                        if (String.IsNullOrEmpty(txtUseCredit.Text.Trim()))
                        {
                            shuilw = getUseCredit();
                        }
                        else
                        {
                            Double.TryParse(txtUseCredit.Text.Trim(), out shuilw);
                        }
                        if (shuilw == 0)
                        {
                            haveCreditPayment = false;
                        }
                    }
                    // Balance follows the same rule as credit, with getUseBalance as the fallback.
                    bool haveBalancePayment = cb_isUseBalance.IsChecked.Value;//会员可用余额使用
                    if (haveBalancePayment)
                    {
                        double shuilw = 0;
                        if (String.IsNullOrEmpty(txtUseBalance.Text.Trim()))
                        {
                            shuilw = getUseBalance();
                        }
                        else
                        {
                            Double.TryParse(txtUseBalance.Text.Trim(), out shuilw);
                        }
                        if (shuilw == 0)
                        {
                            haveBalancePayment = false;
                        }
                    }

                    //已使用支付方式结果集合
                    foreach (var item in this.paymethodWrapChildren)
                    {//优惠券只检测了 现金优惠券支付和抵扣菜优惠券支付
                        if (item is MemberCardPayResultPanel)
                        {
                            MemberCardPayResultPanel panel = item as MemberCardPayResultPanel;
                            if (!haveCreditPayment && panel.PaySuccessfulResultInfo.CashForCredit > 0)
                            {//该优惠券集合已经内置了 会员存储的支付方式
                                haveCreditPayment = true;
                            }
                            if (!haveBalancePayment && panel.PaySuccessfulResultInfo.CashForBalance > 0)
                            {//该优惠券集合已经内置了 会员可用余额的支付方式
                                haveBalancePayment = true;
                            }
                            if (!haveCouponPayment
                                && (
                                 panel.PaySuccessfulResultInfo.CashForCoupons > 0 || panel.PaySuccessfulResultInfo.CashForDishesCoupons > 0
                                 || (panel.PaySuccessfulResultInfo.UseCouponList != null && panel.PaySuccessfulResultInfo.UseCouponList.Count > 0)
                                    ))
                            {
                                haveCouponPayment = true;
                            }
                        }
                        else if (item is PelvaVia.Catering.FastFood.FastFoodControl.MemberCardPayResultPanel)
                        {
                            PelvaVia.Catering.FastFood.FastFoodControl.MemberCardPayResultPanel panel = item as PelvaVia.Catering.FastFood.FastFoodControl.MemberCardPayResultPanel;
                            if (!haveCreditPayment && panel.PaySuccessfulResultInfo.CashForCredit > 0)
                            {//该优惠券集合已经内置了 会员存储的支付方式
                                haveCreditPayment = true;
                            }
                            if (!haveBalancePayment && panel.PaySuccessfulResultInfo.CashForBalance > 0)
                            {//该优惠券集合已经内置了 会员可用余额的支付方式
                                haveBalancePayment = true;
                            }
                            if (!haveCouponPayment
                                 && (
                                   panel.PaySuccessfulResultInfo.CashForCoupons > 0 || panel.PaySuccessfulResultInfo.CashForDishesCoupons > 0
                                    || (panel.PaySuccessfulResultInfo.UseCouponList != null && panel.PaySuccessfulResultInfo.UseCouponList.Count > 0)
                                    ))
                            {
                                haveCouponPayment = true;
                            }
                        }
                    }

                    //会员优惠券&会员折扣卡支付智能选择
                    //是否是会员储值||会员卡余额||现金优惠劵
                    _dealMutual.Register(new object[]{
                                                   getDealMutualTmp,
                                                   pmidTmp,
                                                   haveCreditPayment,
                                                   haveBalancePayment,
                                                   haveCouponPayment
                    }
                   );
                    _dealMutual.Execute("checkDealMutual");
                    if (!getDealMutualTmp.passBool)
                    {
                        return false;
                    }
                }
                #endregion
                return true;
            }
            catch (Exception ex)
            {
                WriteLog("MemberCardPayCheckMutualpmidWindowOpenVoid出错" + ex.Message + ex.Source + ex.StackTrace);
                return false;
            }
        }

        private double getUseBalance()
        {
            double returnValue;
            double tag = Convert.ToDouble(this.txtUseBalance.Tag);

            // A Tag that differs from the account balance acts as the cap. Either way the result
            // is capped by NotPayment. Example: a balance of 12345 gives 123.45, and with
            // NotPayment at 80 the result is 80.
            if (tag != Math.Round((double)UserAccount.balance / 100, 2, MidpointRounding.AwayFromZero))
            {
                returnValue = tag > NotPayment ? NotPayment : tag;
            }
            else
            {
                returnValue = Math.Round((double)UserAccount.balance / 100, 2, MidpointRounding.AwayFromZero) > NotPayment ? NotPayment : Math.Round((double)UserAccount.balance / 100, 2, MidpointRounding.AwayFromZero);
            }

            return returnValue;
        }


        private double getUseCredit()
        {
            // Returns the smaller of use_max_credit_money and NotPayment rounded down. Example:
            // NotPayment 57.8 with a maximum of 100 returns 57.
            return UserAccount.use_max_credit_money > Math.Floor(this.NotPayment) ? Math.Floor(this.NotPayment) : UserAccount.use_max_credit_money;
        }

        private void Cb_IsUseCredit_Unchecked(object sender, RoutedEventArgs e)
        {
            if (null != e)
                e.Handled = true;

            // Text is cleared and made read-only before the 1001 payment is cancelled, so InitUse
            // sees no credit amount.
            loadflag = 1;
            this.txtUseCredit.Text = "";
            this.txtUseCredit.IsReadOnly = true; 
            CannelPayment(new List<int> { PublicClass.Pmid1001 });
            InitUse();
        }

        private void Cb_IsUseBalance_Checked(object sender, RoutedEventArgs e)
        {
            if (null != e)
                e.Handled = true;

            if (!MemberCardPayCheckMutualpmidWindowOpenVoid(PublicClass.Pmid1003))
            {
                this.cb_isUseBalance.IsChecked = false;
                return;
            }
            loadflag = 1;
            this.txtUseBalance.IsReadOnly = false;
            // The balance default keeps two decimals, whereas the credit default is a whole
            // number.
            this.txtUseBalance.Text = getUseBalance().ToString("0.00");


            this.txtUseBalance.Focus();
            this.txtUseBalance.SelectionStart = this.txtUseBalance.Text.Length;
            InitUse();
        }

        private void Cb_IsUseBalance_Unchecked(object sender, RoutedEventArgs e)
        {
            if (null != e)
                e.Handled = true;

            loadflag = 1;
            this.txtUseBalance.Text = "";
            this.txtUseBalance.IsReadOnly = true;
            // The 1003 balance payment is cancelled, and then totals are recalculated.
            CannelPayment(new List<int> { PublicClass.Pmid1003 });
            InitUse();
        }

        private void TxtUseBalance_TextChanged(object sender, TextChangedEventArgs e)
        {
            // An edit that is not a valid money string loses its last character. Setting Text
            // raises this handler again, so trimming repeats until the text is valid or empty.
            if (!ValidateUtil.IsMoney2(this.txtUseBalance.Text.ToString().Trim()) && this.txtUseBalance.Text.Length >= 1)
            {
                this.txtUseBalance.Text = this.txtUseBalance.Text.ToString().Trim().Remove(Math.Max(this.txtUseBalance.Text.Trim().Length - 1, 0));
                this.txtUseBalance.Select(this.txtUseBalance.Text.Length, 0);
                return;
            }
            // The Tag value is the upper limit for typed balance.
            double tag = Convert.ToDouble(this.txtUseBalance.Tag);

            double txtValue = 0;
            double.TryParse(txtUseBalance.Text.Trim(), out txtValue);
            // An amount above Tag loses its last digit. Example: with Tag 50, typing "505" leaves
            // "50". The rejected edit returns early, and the re-raised event runs InitUse for the
            // trimmed text.
            if (txtValue > tag && this.txtUseBalance.Text.Length >= 1)
            {
                this.txtUseBalance.Text = this.txtUseBalance.Text.ToString().Trim().Remove(Math.Max(this.txtUseBalance.Text.Trim().Length - 1, 0));
                this.txtUseBalance.Select(this.txtUseBalance.Text.Length, 0);
                return;
            }
            InitUse();
        }

        private void TxtUseCredit_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Credit text is not validated here; every change just recalculates totals.
            InitUse();
        }

        private void Dp_Coupon_MouseUp(object sender, RoutedEventArgs e)
        {
            if (null != e)
                e.Handled = true;
            if ((sender as DockPanel).Name == "dp_couponForDishe")
            {//使用抵扣菜券
                // dishesCouponOrCashCoupon records which pane was opened, 1 for dish coupons and 0
                // for cash coupons. Img_Goback_MouseDown reads it to cancel the matching pmid.
                dishesCouponOrCashCoupon = 1;
                if (!MemberCardPayCheckMutualpmidWindowOpenVoid(PublicClass.Pmid802))
                {
                    return;
                }
            }
            else
            {//使用现金类优惠券
                dishesCouponOrCashCoupon = 0;
                if (!MemberCardPayCheckMutualpmidWindowOpenVoid(PublicClass.Pmid1002))
                {
                    return;
                }
            }
            double creditMoney;
            double.TryParse(txtUseCredit.Text.ToString(), out creditMoney);
            double balanceMoney;
            double.TryParse(this.txtUseBalance.Text.ToString(), out balanceMoney);
            // OutstandingAmount takes the current NotPayment as the coupon pane opens.
            OutstandingAmount = NotPayment;
            grdMember.Visibility = Visibility.Collapsed;
            IsSumCoupon = true;
            if ((sender as DockPanel).Name == "dp_couponForDishe")
            {
                // With coupons present, the pane opens on page 1 at the top, with its offset reset
                // so the paging buttons start in step.
                if (this.wp_couponForDishes.Children.Count > 0)
                {
                    grdCouponsForDishes.Visibility = Visibility.Visible;
                    pageNumDishe = 1;
                    lbl_dishepage.Content = string.Format("{0}/{1}", pageNumDishe, pageCountDishe);
                    this.scv_couponsForDishe.ScrollToTop();
                    OffsetHeightForCouponDishe = 0;
                    btnCancel.Content = Application.Current.TryFindResource("str_Return").ToString();
                    // btnCancel.Tag 0 makes Cancel leave the coupon screen, as on the cash branch
                    // below.
                    btnCancel.Tag = 0;
                    btnCancel.Focus();
                }
                else
                {
                    // Without coupons, a no-coupon message and a back image replace the button
                    // row.
                    img_goback.Visibility = Visibility.Visible;
                    txt.Focus();
                    btnCancel.Content = Application.Current.TryFindResource("str_Return").ToString();
                    btnCancel.Tag = 0;
                    sp_nocoupon.Visibility = Visibility.Visible;
                    buttonGrid.Visibility = Visibility.Hidden;
                    lbl_nocoupon.Content = Application.Current.TryFindResource("str_Novouchersavailableatthestore").ToString();
                }
            }
            else
            {
                if (this.wp_couponForCash.Children.Count > 0)
                {
                    grdCouponsForCash.Visibility = Visibility.Visible;
                    pageNumCash = 1;
                    lbl_cashpage.Content = string.Format("{0}/{1}", pageNumCash, pageCountCash);
                    this.scv_couponsForCash.ScrollToTop();
                    OffsetHeightForCouponCash = 0;
                    btnCancel.Content = Application.Current.TryFindResource("str_Return").ToString();
                    btnCancel.Tag = 0;
                    btnCancel.Focus();
                }
                else
                {
                    img_goback.Visibility = Visibility.Visible;
                    sp_nocoupon.Visibility = Visibility.Visible;
                    txt.Focus();
                    btnCancel.Content = Application.Current.TryFindResource("str_Return").ToString();
                    btnCancel.Tag = 0;//tag为0代表优惠卷界面，按了取消是退出优惠卷界面
                    buttonGrid.Visibility = Visibility.Hidden;
                    lbl_nocoupon.Content = Application.Current.TryFindResource("str_Novouchersavailableatthestore").ToString();
                }
            }
        }

        private void Img_CouponCashUp_MouseDown(object sender, RoutedEventArgs e)
        {
            if (null != e)
                e.Handled = true;

            // Paging moves the stored offset by 280 per page. At offset 0 there is no page above,
            // so nothing changes.
            if (OffsetHeightForCouponCash <= 0)
            { return; }
            pageNumCash--;
            lbl_cashpage.Content = string.Format("{0}/{1}", pageNumCash, pageCountCash);
            // The page label and the offset change together, so they stay consistent.
            OffsetHeightForCouponCash -= 280;
            this.scv_couponsForCash.ScrollToVerticalOffset(OffsetHeightForCouponCash);
        }

        private void Img_CouponCashDown_MouseDown(object sender, RoutedEventArgs e)
        {
            if (null != e)
                e.Handled = true;

            // Paging down stops once the stored offset reaches ScrollableHeight. The last step can
            // pass it, for example 560 to 840 when the height is 600, and the ScrollViewer clamps
            // the actual position.
            if (OffsetHeightForCouponCash >= this.scv_couponsForCash.ScrollableHeight)
            { return; }
            pageNumCash ++;
            lbl_cashpage.Content = string.Format("{0}/{1}", pageNumCash, pageCountCash);
            OffsetHeightForCouponCash += 280;
            this.scv_couponsForCash.ScrollToVerticalOffset(OffsetHeightForCouponCash);
        }

        private void Scv_CouponsForCash_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The wheel handler scrolls back to the stored page offset, keeping the list aligned
            // with the page label.
            this.scv_couponsForCash.ScrollToVerticalOffset(OffsetHeightForCouponCash);
        }
        private void Img_CouponDisheUp_MouseDown(object sender, RoutedEventArgs e)
        {
            if (null != e)
                e.Handled = true;

            // Same paging rule for the dish coupon list: 280 per page, no move above offset 0.
            if (OffsetHeightForCouponDishe <= 0)
            { return; }
            OffsetHeightForCouponDishe -= 280;
            pageNumDishe--;
            lbl_dishepage.Content = string.Format("{0}/{1}", pageNumDishe, pageCountDishe);
            this.scv_couponsForDishe.ScrollToVerticalOffset(OffsetHeightForCouponDishe);

        }

        private void Img_CouponDisheDown_MouseDown(object sender, RoutedEventArgs e)
        {
            if (null != e)
                e.Handled = true;

            // Same stop rule as the cash list: no further paging once the offset reaches
            // ScrollableHeight.
            if (OffsetHeightForCouponDishe >= this.scv_couponsForDishe.ScrollableHeight)
            { return; }
            pageNumDishe ++;
            lbl_dishepage.Content = string.Format("{0}/{1}", pageNumDishe, pageCountDishe);
            OffsetHeightForCouponDishe += 280;
            this.scv_couponsForDishe.ScrollToVerticalOffset(OffsetHeightForCouponDishe);

        }

        private void Scv_CouponsForDishe_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Keeps the dish list at its stored page offset.
            this.scv_couponsForDishe.ScrollToVerticalOffset(OffsetHeightForCouponDishe);
        }

        private void Img_Goback_MouseDown(object sender, RoutedEventArgs e)
        {
            if (null != e)
                e.Handled = true;

            // Restores the member view and sets btnCancel.Tag to 1, so Cancel acts on the member
            // screen again.
            grdMember.Visibility = Visibility.Visible;
            sp_nocoupon.Visibility = Visibility.Collapsed;
            buttonGrid.Visibility = Visibility.Visible;
            img_goback.Visibility = Visibility.Collapsed;
            btnCancel.Content = Application.Current.TryFindResource("str_Cancel").ToString();
            btnCancel.Tag = 1;
            btnCancel.Focus();
            // The coupon payment for whichever pane was opened is cancelled, and RefreshMenu then
            // replaces _olist before totals are recalculated.
            CannelPayment(new List<int> { dishesCouponOrCashCoupon == 0 ? PublicClass.Pmid1002 : PublicClass.Pmid802 });
            //刷新菜单  所以会面用的 _olist
            RefreshMenu(activitys, 0, out _olist);
            InitUse();
        }
        private void WriteLog(string content)
        {
            // Log entries are written under the localized member-consumption category.
            Api.WriteLog(Application.Current.TryFindResource("str_Memberconsumption").ToString(), content);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {

                // Releases references to named elements, account data and the order list on
                // unload. Any exception is ignored, so unloading never fails.
                rootGrid = null;
                this.mainWrap = null;
                this.lbl_memCard = null;
                this.lbl_memName = null;
                this.lbSQJEDisplay = null;
                this.line_coupon = null;
                list = null;
                MemberCardInfo = null;
                mForCoupon = null;
                popupNumericKeyboard = null;
                products = null;
                Source = null;
                this.sp_yh = null;
                this.lbl_title = null;
                UserAccount = null;
                ActivityList = null;
                ActivityListDefault = null;

                this.lbl_maxShopBalance = null;
                activitys = null;
                this.sp_activity = null;
                authoReq = null;
                this.btnCancel = null;
                this.btnOk = null;
                this.cb_isUse = null;
                this.cb_isUseBalance = null;
                this.wp_discount = null;
                dishesList = null;
                dishess = null;
                dishessnext = null;
                focusedTextBox = null;
                _olist = null;
                mcsp = null;
                FirstCardCouponExp = null;
            }
            catch (Exception)
            { }
        }

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string PropertyName)
        {
            // The event is raised only when at least one handler is attached.
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(PropertyName));
            }
        }
        #endregion
        /// <summary>
        /// 还需支付
        /// </summary>
        public double OutstandingAmount { get { return outstandingAmount >= 0 ? outstandingAmount : 0; } set { outstandingAmount = value; NotifyPropertyChanged("OutstandingAmount"); } }
        /// <summary>
        /// A negative stored amount reads as 0. The setter still stores and announces the raw
        /// value.
        /// </summary>
        public double NotPayment { get { return _notpayment >= 0 ? _notpayment : 0; } set { _notpayment = value; NotifyPropertyChanged("NotPayment"); } }

        private void Grid_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Grid g = sender as Grid;
            // The shared handler shows the dish or cash coupon title when a pane becomes visible,
            // and the member title when it hides.
            if ((bool)e.NewValue)
            {

                lbl_title.Content = g.Name == "grdCouponsForDishes" ? Application.Current.TryFindResource("str_Selectmemberdishvoucher").ToString() : Application.Current.TryFindResource("str_Selectmembervoucher").ToString();
            }
            else
            {
                lbl_title.Content = Application.Current.TryFindResource("str_Memberconsumption").ToString();
            }
        }

        private bool CheckPayMethodResultUseCoupon(UseCouponModel CurrentUseCoupon, out string ToastMsg)
        {
            // ToastMsg is empty unless CheckOnUseUseCouponListVoid sets it, and it keeps the
            // message from the last call made.
            ToastMsg = "";
            bool check = false;
            try
            {
                // Only result panels paid with pmid 1002 or 802 are compared with the current
                // coupon. Both panel types use the same test.
                foreach (var item in this.paymethodWrapChildren)
                {//优惠券只检测现金优惠券支付，抵扣菜优惠券支付
                    if (item is PayMethodResultPanel)
                    {
                        var paymethodResult = item as PayMethodResultPanel;
                        if (paymethodResult.PayMethodModel.pmid != PublicClass.Pmid1002 && paymethodResult.PayMethodModel.pmid != PublicClass.Pmid802)
                        { 
                            //不是会员优惠券支付方式
                            continue;
                        }
                        UseCouponModel UseCoupon = paymethodResult.UseCoupon;
                        // The previous result is passed in, and the loop stops at the first true.
                        // No matching panels, or any exception, gives false.
                        check = CheckOnUseUseCouponListVoid(check, CurrentUseCoupon, UseCoupon, paymethodResult.UseCoupon.template_id, out ToastMsg);
                        if (check)
                        {
                            break;
                        }
                    }
                    else if (item is PelvaVia.Catering.FastFood.FastFoodControl.PayMethodResultPanel)
                    {
                        var paymethodResult = item as PelvaVia.Catering.FastFood.FastFoodControl.PayMethodResultPanel;
                        if (paymethodResult.PayMethodModel.pmid != PublicClass.Pmid1002 && paymethodResult.PayMethodModel.pmid != PublicClass.Pmid802)
                        {
                            //不是会员优惠券支付方式
                            continue;
                        }
                        UseCouponModel UseCoupon = paymethodResult.UseCoupon;
                        check = CheckOnUseUseCouponListVoid(check, CurrentUseCoupon, UseCoupon, paymethodResult.UseCoupon.template_id, out ToastMsg);
                        if (check)
                        {
                            break;
                        }
                    }
                }
                return check;
            }
            catch (Exception ex)
            {
                WriteLog("CheckPayMethodResultUseCoupon出错" + ex.Message + ex.StackTrace + ex.InnerException);
                return false;
            }
        }
    }
}
