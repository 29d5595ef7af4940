/*
 * Recomputes the settlement window's payment totals from the payment panels currently shown. From
 * the typed-in receivable it then derives the outstanding amount, the overpayment, each cash
 * panel's change and the remaining allowance per coupon source, writing them to shared fields,
 * labels, the request model and the cash panels. When coupon checking is on, it re-examines the
 * coupons each member card payment means to use. Coupons no longer on the bill, returned, or below
 * their spending threshold are dropped, the member amounts are corrected and the server is told.
 * The method then calls itself once with checking off to recompute totals, and finally resends
 * each member's deal preview. All state passes through instance fields, so the order of the steps
 * matters.
 */
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.PosInfos;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.Service.Member;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder.ZCheckOut;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using PelvaVia.Catering.Commons;
using Newtonsoft.Json;
using System.Windows.Threading;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    /// <summary>
    /// SettleAccountsMain.xaml 的交互逻辑
    /// </summary>
    public partial class SettleAccountsMain : Window, IPluginHost
    {
        /// <summary>
        /// Recalculation entry point. Passing false for isCheckCoupon skips the coupon re-check
        /// block at the end, which is how the method reruns itself after dropping coupons without
        /// looping. Every exception inside is caught and logged, so a failure part way leaves
        /// fields and labels as far as they had been updated.
        /// </summary>
        private void Change(bool isCheckCoupon = true)
        {
            try
            {
                // All accumulators are zeroed first because the loop below rebuilds them purely
                // from the panels; without this, every repeated call would add the same payments
                // again.
                dFuKuanJE = 0;//初始化
                dCash = 0;
                dCouponJe = 0;
                dMONEY = 0;//计算价格
                dNoConsume = 0;
                UsedAlipayprice = 0;
                UsedMembercouponsprice = 0;
                UsedMemberintegralprice = 0;
                UsedMembercouponsOriginalprice = 0;
                UsedCouponsprice = 0;
                UsedPapercouponsprice = 0;
                UsedTiktokcouponsprice = 0;
                // Rebuilt on each call, so it holds only the card numbers of member panels present
                // now.
                listMemCard = new List<string>();
                double dhalv = 0;

                // Only two panel kinds contribute, ordinary payment panels and member card panels;
                // any other child of payMethodWrap is ignored.
                foreach (var child in payMethodWrap.Children)//重新计算所有付款方式的付款金额之和
                {
                    if (child is PayMethodResultPanel)//普通付款方式
                    {
                        double lbmoney = 0.00;
                        var temp = child as PayMethodResultPanel;

                        //获取付款方式应到金额
                        lbmoney = temp.PayAmount;

                        dFuKuanJE = dFuKuanJE + lbmoney;//总金额赋值
                        WriteLog(string.Format(Application.Current.TryFindResource("str_Paymentmethod0amount1paid2").ToString(), temp.lbPayMethodName.Content, lbmoney, dFuKuanJE));

                        // dMONEY sums only the pay types listed in
                        // FastFoodClass.MoneysPmtypeArray, apart from dFuKuanJE, which sums every
                        // panel.
                        if(FastFoodClass.MoneysPmtypeArray.Contains(temp.PayMethodModel.pmtype))
                        {
                            dMONEY = dMONEY + temp.PayAmount;
                        }
                        //计算优惠券
                        if (temp.PayMethodModel.pmtype == PublicClass.MEMBERE_TYPE_ID)
                        {
                            // Member-type payments count as coupon money only for the Pmid1002
                            // method and only when membercouponsprice is not the -1 sentinel. The
                            // amount recorded as used is capped by the room left under
                            // enableCouponPrice. Example: enableCouponPrice 50, getUsedCouponPrice
                            // 30 and lbmoney 40 add only 20 to UsedPapercouponsprice. The gate
                            // compares with membercouponsprice while the cap is sized from
                            // enableCouponPrice.
                            if (membercouponsprice != -1 && temp.PayMethodModel.pmid == PublicClass.Pmid1002)
                            {
                                dCouponJe += lbmoney;
                                var usedCouponPrice = getUsedCouponPrice();
                                if (usedCouponPrice < membercouponsprice)
                                {
                                    if (lbmoney > (enableCouponPrice - usedCouponPrice))
                                    {
                                        UsedPapercouponsprice += (enableCouponPrice - usedCouponPrice);
                                    }
                                    else
                                    {
                                        UsedPapercouponsprice += lbmoney;
                                    }
                                }
                                
                            }
                            
                        }
                        else if (temp.PayMethodModel.pmtype == PublicClass.DAIJINQUAN_TYPE_ID)
                        {
                            // Voucher payments use the same capped accrual into
                            // UsedPapercouponsprice, gated by papercouponsprice. dCouponJe grows
                            // by the full amount, after the accrual, and only when that limit is
                            // not -1.
                            if (papercouponsprice != -1)
                            {
                                var usedCouponPrice = getUsedCouponPrice();
                                if (usedCouponPrice < papercouponsprice)
                                {
                                    if (temp.PayAmount > (enableCouponPrice - usedCouponPrice))
                                    {
                                        UsedPapercouponsprice += (enableCouponPrice - usedCouponPrice);
                                    }
                                    else
                                    {
                                        UsedPapercouponsprice += temp.PayAmount;
                                    }
                                }
                                dCouponJe += lbmoney;
                            }
                        }
                        else if (temp.PayMethodModel.pmtype == PublicClass.CASH_PAYMENT_TYPE_ID)//现金
                        {


                            // Cash is kept apart in dCash so that dhalv can start from it below.
                            dCash += lbmoney;


                        }
                        else if (temp.PayMethodModel.pmtype == PublicClass.QITAQUAN_TYPE_ID)
                        {
                            // Other coupon types are handled by getInitUse4. Only
                            // UsedCouponsprice, UsedTiktokcouponsprice and dCouponJe are passed by
                            // ref, so only those three can be changed by the call; the other used
                            // amounts go in as their current values.
                            getInitUse4(
                                UsedAlipayprice, ref UsedCouponsprice, UsedMembercouponsprice, UsedMemberintegralprice, UsedPapercouponsprice, ref UsedTiktokcouponsprice, ref dCouponJe,
                                temp.PayMethodModel.pmid, temp.PayAmount
                            );
                        }
                        else if (temp.PayMethodModel.pmtype == PublicClass.MOBILE_TYPE_ID)
                        {
                            // Only the mobile method with pmid 1 is tracked against alipayprice,
                            // with the same capped accrual into UsedAlipayprice. It adds nothing
                            // to dCouponJe; other mobile methods count only toward dFuKuanJE.
                            if (temp.PayMethodModel.pmid == 1)
                            {
                                if (alipayprice != -1)
                                {
                                    var usedCouponPrice = getUsedCouponPrice();
                                    if (usedCouponPrice < alipayprice)
                                    {
                                        if (temp.PayAmount > (enableCouponPrice - usedCouponPrice))
                                        {
                                            UsedAlipayprice += (enableCouponPrice - usedCouponPrice);
                                        }
                                        else
                                        {
                                            UsedAlipayprice += temp.PayAmount;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (child is MemberCardPayResultPanel)
                    {
                        // A member card payment adds its whole PayMoney to the paid total, and
                        // only its balance and credit parts to dMONEY.
                        var temp = child as MemberCardPayResultPanel;
                        listMemCard.Add(temp.PaySuccessfulResultInfo.CardNumber);
                        dFuKuanJE = dFuKuanJE + temp.PaySuccessfulResultInfo.PayMoney;
                        WriteLog(string.Format(Application.Current.TryFindResource("str_Paymentmember0amount1paid2").ToString(), temp.PaySuccessfulResultInfo.CardNumber, temp.PaySuccessfulResultInfo.PayMoney,dFuKuanJE));
                        var mpi = temp.PaySuccessfulResultInfo;//根据当前会员
                        dMONEY = dMONEY + (mpi.CashForBalance + mpi.CashForCredit);

                        // Coupon part of the card payment. When membercouponsprice is set, it
                        // counts as coupon money and accrues into UsedPapercouponsprice under the
                        // enableCouponPrice cap.
                        if (membercouponsprice != -1)
                        {
                            dCouponJe += mpi.CashForCoupons;
                            var usedCouponPrice = getUsedCouponPrice();
                            if (usedCouponPrice < membercouponsprice)
                            {
                                if (mpi.CashForCoupons > (enableCouponPrice - usedCouponPrice))
                                {
                                    UsedPapercouponsprice += (enableCouponPrice - usedCouponPrice);
                                }
                                else
                                {
                                    UsedPapercouponsprice += mpi.CashForCoupons;
                                }
                            }
                            
                        }
                        // Points part of the card payment. When memberintegralprice is set, it
                        // counts as coupon money and accrues into UsedMemberintegralprice under
                        // the same cap. getUsedCouponPrice is queried anew before each cap rather
                        // than taken once per card.
                        if (memberintegralprice != -1)
                        {
                            dCouponJe += mpi.CashForCredit;
                            var usedCouponPrice = getUsedCouponPrice();
                            if (usedCouponPrice < memberintegralprice)
                            {
                                if (mpi.CashForCredit > (enableCouponPrice - usedCouponPrice))
                                {
                                    UsedMemberintegralprice += (enableCouponPrice - usedCouponPrice);
                                }
                                else
                                {
                                    UsedMemberintegralprice += mpi.CashForCredit;
                                }
                            }
                            
                        }
                        // Dish-coupon part. UsedMembercouponsprice gets the capped value while
                        // UsedMembercouponsOriginalprice keeps the uncapped sum, and the
                        // dNoConsume formula later uses their difference. Example: room 20 and
                        // CashForDishesCouponsEnable 35 give 20 capped and 35 original, a
                        // difference of 15.
                        if (enableCouponPrice != -1)
                        {
                            var usedCouponPrice = getUsedCouponPrice();
                            if (usedCouponPrice < enableCouponPrice)
                            {
                                if (mpi.CashForDishesCouponsEnable > (enableCouponPrice - usedCouponPrice))
                                {
                                    UsedMembercouponsprice += (enableCouponPrice - usedCouponPrice);
                                }
                                else
                                {
                                    UsedMembercouponsprice += mpi.CashForDishesCouponsEnable;
                                }
                            }
                            UsedMembercouponsOriginalprice += mpi.CashForDishesCouponsEnable;
                            dCouponJe += mpi.CashForDishesCouponsEnable;
                        }
                    }
                }
                // dShiShouJE is the receivable typed into txtReceipts; it stays 0 when the box is
                // empty.
                dShiShouJE = 0;
                // dhalv defaults to the total cash paid; each cash panel's own input overwrites it
                // further down.
                dhalv = dCash;
                #region 先判断当前实收金额框中的‘金额’

                // The log call is wrapped so a logging failure cannot stop the calculation; the
                // same pattern repeats below.
                try
                {
                    WriteLog(string.Format("txtReceipts长度：{0}，金额:{1}", txtReceipts.Text.Trim().Length, txtReceipts.Text.Trim()));
                }
                catch (Exception ex)
                {

                }

                // Outstanding amount, overpayment and change are computed only once a receivable
                // has been entered; otherwise the final else shows a zero surplus.
                if (txtReceipts.Text.Trim().Length > 0)//输入了实收金额
                {
                    // On a non-numeric entry, TryParse leaves dShiShouJE at 0 and this branch only
                    // logs. The overpayment and change code after it still runs with that 0.
                    if (double.TryParse(txtReceipts.Text.Trim(), out dShiShouJE))//判断输入的‘实收金额’是否为数字
                    {


                        dShangQianJE = 0;//find比initstatement 的dShangQianJE值小，计算当前单据未支付的金额差值


                        // enableCouponPriceYouhui is the used coupon amount clamped to
                        // enableCouponPrice, with the -1 sentinel read as 0. Examples: used 80
                        // with limit 50 gives 50, used 30 with limit 50 gives 30, and used 10 with
                        // limit -1 gives 0.
                        double enableCouponPriceYouhui;
                        var usedCouponPrice = getUsedCouponPrice();
                        if (usedCouponPrice > enableCouponPrice)
                        {
                            enableCouponPriceYouhui = enableCouponPrice;
                            if (enableCouponPrice == -1)
                            {
                                enableCouponPriceYouhui = 0;
                            }
                        }
                        else
                        {
                            enableCouponPriceYouhui = usedCouponPrice;
                        }

                        try
                        {
                            // Each of the five remaining-allowance fields mirrors its limit. It is
                            // -1 when the limit is the sentinel, otherwise the value
                            // GetenableCouponYuE returns for the same clamped used amount. An
                            // exception leaves the fields as far as they had got.
                            if (papercouponsprice == -1)
                            {
                                youhuiMoney = -1;
                            }
                            else
                            {
                                youhuiMoney = GetenableCouponYuE(enableCouponPriceYouhui);
                            }
                            if (couponsprice == -1)
                            {
                                couponspriceYouhuiMoney = -1;
                            }
                            else
                            {
                                couponspriceYouhuiMoney = GetenableCouponYuE(enableCouponPriceYouhui);
                            }
                            if (membercouponsprice == -1)
                            {
                                membercouponspriceYouhuiMoney = -1;
                            }
                            else
                            {
                                membercouponspriceYouhuiMoney = GetenableCouponYuE(enableCouponPriceYouhui);
                            }
                            if (memberintegralprice == -1)
                            {
                                memberintegralpriceYouhuiMoney = -1;
                            }
                            else
                            {
                                memberintegralpriceYouhuiMoney = GetenableCouponYuE(enableCouponPriceYouhui);
                            }
                            if (tiktokcouponsprice == -1)
                            {
                                tiktokcouponspriceYouhuiMoney = -1;
                            }
                            else
                            {
                                tiktokcouponspriceYouhuiMoney = GetenableCouponYuE(enableCouponPriceYouhui);
                            }
                        }
                        catch (Exception)
                        {

                        }
                        // dNoConsume is coupon money that does not count toward the bill. It is
                        // dCouponJe, minus the part capped away from dish coupons (only when
                        // UsedMembercouponsprice exactly equals enableCouponPrice), minus the
                        // clamped used amount. Example: dCouponJe 100, limit 50, used dish coupons
                        // 50 against an original 70, clamped used 50 gives 100 - 20 - 50 = 30.
                        dNoConsume = dCouponJe - ((enableCouponPrice == UsedMembercouponsprice) ? (UsedMembercouponsOriginalprice - UsedMembercouponsprice) : 0) - enableCouponPriceYouhui;
                        if (dNoConsume > 0)
                        {
                            try
                            {
                                WriteLog(string.Format("dNoConsume:{0},dShiShouJE:{1},dFuKuanJE:{2}", dNoConsume, dShiShouJE, dFuKuanJE));
                            }
                            catch (Exception ex)
                            {

                            }
                            // Non-counting coupon money is added back before comparing, so
                            // receivable 200, paid 180 and dNoConsume 30 give 50 still owed.
                            // Rounding is to cents, with halves away from zero.
                            dShangQianJE = Math.Round(dShiShouJE - dFuKuanJE + dNoConsume, 2, MidpointRounding.AwayFromZero);//应付金额差价
                        }
                        else
                        {
                            try
                            {
                                WriteLog(string.Format("dShiShouJE:{0},dFuKuanJE:{1}", dShiShouJE, dFuKuanJE));
                            }
                            catch (Exception ex)
                            {

                            }
                            // A zero or negative dNoConsume is stored as 0, so the overpayment and
                            // change formulas below do not subtract it.
                            dNoConsume = 0;
                            dShangQianJE = Math.Round(dShiShouJE - dFuKuanJE, 2, MidpointRounding.AwayFromZero);//应付金额差价
                        }

                        try
                        {
                            WriteLog(string.Format("dShangQianJE:{0}", dShangQianJE));
                        }
                        catch (Exception)
                        {

                            
                        }

                        // A negative difference means overpayment, which is handled as dChaoE
                        // below; the outstanding amount never drops below zero.
                        if (dShangQianJE <= 0)
                        {
                            dShangQianJE = 0;
                        }
                        lbSurplus.Content = dShangQianJE.ToString("0.00");

                        // The pay alert and grid argument 1 appear only when something is still
                        // owed and either some payment was entered or a member card payment
                        // exists; every other case passes 11.
                        if ((dShangQianJE > 0) && (dFuKuanJE > 0))
                        {
                            gdShangqianOrgdShangqianCollapsed(1);
                            payAlert.Visibility = Visibility.Visible;

                        }
                                
                        else if (HasMemberCardPayMethod() && dShangQianJE > 0)
                        {

                            gdShangqianOrgdShangqianCollapsed(1);

                            payAlert.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            gdShangqianOrgdShangqianCollapsed(11);


                        }
                    }
                    else
                    {
                        try
                        {
                            WriteLog(string.Format("txtReceipts:Nothing", new object[0]));
                        }
                        catch (Exception ex)
                        {

                        }


                    }


                    // Overpayment is recomputed on every call, compared at rounded cents. dChaoE
                    // leaves out dNoConsume, and the visibility check receives both parts added
                    // together. Example: paid 120, receivable 100 and dNoConsume 5 give dChaoE 15
                    // and a check value of 20.
                    dZhaoLing = 0;
                    dChaoE = 0;
                    if (Math.Round(dFuKuanJE, 2, MidpointRounding.AwayFromZero) > Math.Round(dShiShouJE, 2, MidpointRounding.AwayFromZero))
                    {
                        dChaoE = Math.Round(dFuKuanJE - dNoConsume - dShiShouJE, 2, MidpointRounding.AwayFromZero);
                    }
                    ChecklbChaoEVisibility(dChaoE + dNoConsume);

                    //看当前是否使用了定金
                    double payMoney = 0;
                    int hasQIGaiFastFoodPrint = 0;

                    // Deposit handling runs only with a positive deposit_amount and the syj box
                    // both visible and checked.
                    if (deposit_amount > 0 && syj.Visibility == Visibility.Visible)
                    {
                        if (syj.IsChecked.Value == true)
                        {
                            bool shixian = false;
                            // Among payments of types 1, 3, 7 and 12, type 1 prices are summed
                            // into payMoney and each has pay_deposit reset. Only the first whose
                            // price covers the deposit is considered. If it is type 1, it is
                            // marked as carrying the deposit and hasQIGaiFastFoodPrint is set;
                            // otherwise nothing is marked and later ones are not tried.
                            var payList = this.GetCheckOutPaymentList(false).ToList<PaymentListItem>();
                            for (int i = 0; i < payList.Count; i++)
                            {
                                PaymentListItem paymentListItem = payList[i];
                                if (paymentListItem.pmtype == 1 || paymentListItem.pmtype == 3 || paymentListItem.pmtype == 7 || paymentListItem.pmtype == 12)
                                {
                                    if (paymentListItem.pmtype == 1)
                                    {
                                        payMoney = payMoney + paymentListItem.price;
                                    }
                                    paymentListItem.pay_deposit = 0;
                                    if (!shixian && paymentListItem.price >= deposit_amount)
                                    {
                                        shixian = true;
                                        if (paymentListItem.pmtype == 1)
                                        {
                                            hasQIGaiFastFoodPrint = 1;
                                            paymentListItem.pay_deposit = 1;
                                        }
                                        
                                    }

                                }
                            }
                        }
                    }

                    // Deposit balance to give back from type 1 payments. Example: payMoney 300 and
                    // deposit 200 give 100. It is only read when hasQIGaiFastFoodPrint is 1.
                    var tempDepositBalance = payMoney - deposit_amount;

                    // Cash panels are walked from the last one added back to the first, so the
                    // most recent cash entry is first to give change.
                    for (int i = payMethodWrap.Children.Count - 1; i >= 0; i--)
                    {
                        if (payMethodWrap.Children[i] is PayMethodResultPanel pm)
                        {
                            if (pm.PayMethodModel.pmtype == PublicClass.CASH_PAYMENT_TYPE_ID)//现金
                            {
                                if (pm.txtCASH != null)
                                {
                                    if (pm.txtCASH.Text.Trim().Length > 0)
                                    {
                                        // dhalv becomes the cash typed into this panel and caps
                                        // the change it can return; a failed parse sets it to 0
                                        // and the panel shows no change.
                                        if (double.TryParse(pm.txtCASH.Text.Trim(), out dhalv))//应该是“dhalv值代表 1元的法定货币总和
                                        {

                                            if (dFuKuanJE > dShiShouJE)//多付 找零
                                            {
                                                // Change is the overpayment without non-counting
                                                // coupon money, floored at 0. Example: paid 120,
                                                // dNoConsume 5 and receivable 100 give 15.
                                                dZhaoLing = Math.Round(dFuKuanJE - dNoConsume - dShiShouJE, 2, MidpointRounding.AwayFromZero);
                                                if (dZhaoLing < 0)
                                                {
                                                    dZhaoLing = 0;
                                                }

                                                // With a deposit carrier, change is handed out from
                                                // the shrinking tempDepositBalance, capped first by
                                                // the total change and then by this panel's cash.
                                                // The loop then goes on to earlier cash panels.
                                                // Example: balance 100, change 80 and cash 50 show
                                                // 50 and leave 30; a next panel with cash 40 then
                                                // shows 30.
                                                if (hasQIGaiFastFoodPrint == 1)
                                                {
                                                    double tempTempDepositBalance = 0;
                                                    if (tempDepositBalance > dZhaoLing)
                                                    {
                                                        tempDepositBalance = dZhaoLing;
                                                    }
                                                    if (tempDepositBalance > dhalv)
                                                    {
                                                        tempTempDepositBalance = dhalv;
                                                    }
                                                    else
                                                    {
                                                        tempTempDepositBalance = tempDepositBalance;
                                                    }
                                                    tempDepositBalance -= tempTempDepositBalance;

                                                    dZhaoLing = tempTempDepositBalance;

                                                    pm.lbZHAOLING.Content = tempTempDepositBalance.ToString("0.00");//在页面显示找零
                                                    pm.ChangeAmount = tempTempDepositBalance;
                                                }
                                                else
                                                {
                                                    // Without a deposit, change is capped by this
                                                    // panel's cash (change 15 with cash 10 shows 10).
                                                    // Only this panel gives change, because the break
                                                    // keeps earlier cash panels from getting any.
                                                    if (dZhaoLing > dhalv)
                                                    {
                                                        dZhaoLing = dhalv;
                                                        pm.lbZHAOLING.Content = dhalv.ToString("0.00");//在页面显示找零
                                                        pm.ChangeAmount = dZhaoLing;
                                                    }
                                                    else
                                                    {

                                                        pm.lbZHAOLING.Content = dZhaoLing.ToString("0.00");//在页面显示找零
                                                        pm.ChangeAmount = dZhaoLing;
                                                    }

                                                    //判断储值卡找零额度问题
                                                    pm.StoredPay = GetStoredPayTmp(pm.PayMethodModel, pm.PayAmount, dZhaoLing);

                                                    break;
                                                }
                                            }
                                            else//少付
                                            {
                                                // Underpayment: this panel returns nothing.
                                                pm.lbZHAOLING.Content = "0.00";//在页面显示找零
                                                pm.ChangeAmount = 0;
                                            }
                                        }
                                        else
                                        {
                                            pm.lbZHAOLING.Content = "0.00";//在页面显示找零
                                            pm.ChangeAmount = 0;
                                        }
                                    }
                                    else
                                    {
                                        pm.lbZHAOLING.Content = "0.00";//在页面显示找零
                                        pm.ChangeAmount = 0;
                                    }

                                    //判断储值卡找零额度问题
                                    pm.StoredPay = GetStoredPayTmp(pm.PayMethodModel, pm.PayAmount, dZhaoLing);
                                }
                            }
                        }
                    }

                    // With a deposit, final change is the deposit balance, but never more than the
                    // overpayment and 0 when there is none. This overrides whatever the panel loop
                    // left. Example: payMoney 300 and deposit 200 give 100; an overpayment of 80
                    // makes it 80, and one of -10 makes it 0.
                    if (hasQIGaiFastFoodPrint == 1)
                    {
                        dZhaoLing = payMoney - deposit_amount;
                        var jj = Math.Round(dFuKuanJE - dNoConsume - dShiShouJE, 2, MidpointRounding.AwayFromZero);
                        if (dZhaoLing > jj)
                        {

                            dZhaoLing = jj > 0 ? jj : 0;
                        }

                    }
                }
                #endregion
                else
                {
                    try
                    {
                        WriteLog(string.Format("txtReceipts长度：{0}，金额:{1}", 0, "nothing"));
                    }
                    catch (Exception ex)
                    {

                    }

                    // Without a receivable, the surplus label reads zero and the grid gets
                    // argument 0. dShangQianJE is not recalculated in this branch, so the value
                    // written next is the one it already held.
                    lbSurplus.Content = "0.00";
                    
                    gdShangqianOrgdShangqianCollapsed(0);
                }
                // The request model receives the outstanding amount from whichever branch ran.
                setRequestsClass.FuPinggetMenuByTableModel.ShangQianJe = dShangQianJE;
                try
                {
                    // Three allowance fields are limited to the outstanding amount, with the -1
                    // sentinel replaced by it. Example: youhuiMoney 60 with 40 outstanding becomes
                    // 40. membercouponspriceYouhuiMoney and memberintegralpriceYouhuiMoney keep
                    // the values set earlier.
                    if (youhuiMoney == -1)
                    {
                        youhuiMoney = dShangQianJE;
                    }
                    else if (youhuiMoney > dShangQianJE)
                    {
                        youhuiMoney = dShangQianJE;
                    }

                    if (couponspriceYouhuiMoney == -1)
                    {
                        couponspriceYouhuiMoney = dShangQianJE;
                    }
                    else if (couponspriceYouhuiMoney > dShangQianJE)
                    {
                        couponspriceYouhuiMoney = dShangQianJE;
                    }


                    if (tiktokcouponspriceYouhuiMoney == -1)
                    {
                        tiktokcouponspriceYouhuiMoney = dShangQianJE;
                    }
                    else if (tiktokcouponspriceYouhuiMoney > dShangQianJE)
                    {
                        tiktokcouponspriceYouhuiMoney = dShangQianJE;
                    }
                }
                catch (Exception ex)
                {

                }


                setImgCloseButtonVisibility();
                UpdateStatement();//先更新付款记录后更新现金找零，统一刷新找零、应收、实收、国家法定货币找零

                // The coupon re-check runs only when both the argument and the _isCheckCoupon
                // field allow it; the nested Change(false) below relies on this to skip it.
                if(isCheckCoupon && _isCheckCoupon)
                {
                    // The bill total used for coupon thresholds counts a negative changeamount as
                    // 0. Example: totalconsume 180, expandsale 20 and changeamount -5 give 200.
                    var billTotal = Math.Round(SAM_MenuModel.totalconsume + SAM_MenuModel.expandsale + (SAM_MenuModel.changeamount < 0 ? 0 : SAM_MenuModel.changeamount), 2, MidpointRounding.AwayFromZero);

                    // del, count and countHasThird collect reminder texts for threshold-failed,
                    // detached or returned, and meal-marked coupons; tempRemoveCouponList gathers
                    // every coupon to drop.
                    string del = "";
                    string count = "";
                    string countHasThird = "";
                    List<MemberModel_Coupon> tempRemoveCouponList = new List<MemberModel_Coupon>();
                    // The comma-wrapped id lists let a Contains check on a comma-framed id match
                    // whole ids only. Items with couponid A1 and B2 yield ,A1,B2, so A alone does
                    // not match. tempList1 keeps only items with ismealmark 2.
                    var tempList = $",";
                    var tempList1 = $",";
                    if (SAM_MenuModel.list != null && SAM_MenuModel.list.Count > 0)
                    {


                        foreach (getMenuByTableMenuListItem item in SAM_MenuModel.list)
                        {
                            if(!string.IsNullOrEmpty(item.couponid))
                            {
                                tempList += item.couponid + ",";
                                if (item.ismealmark == 2)
                                {
                                    tempList1 += item.couponid + ",";
                                }
                            }
                            
                        }
                    }

                    // Maps each member card payment result to its coupon list. When
                    // memberUseCouponList is set, the stored list is that same object, so the
                    // RemoveAll calls below also change what is later sent as UseCouponList; when
                    // it is null, a fresh list is used and the member's field stays null.
                    Dictionary<PaySuccessfulResultInfo, List<MemberModel_Coupon>> extUsedCoupons = new Dictionary<PaySuccessfulResultInfo, List<MemberModel_Coupon>>();
                    foreach (var child in payMethodWrap.Children)
                    {
                        if (child is MemberCardPayResultPanel)
                        {
                            var mpPanel = (child as MemberCardPayResultPanel);
                            var mpi = mpPanel.PaySuccessfulResultInfo;
                            extUsedCoupons.Add(mpi, mpi.memberUseCouponList == null ? new List<MemberModel_Coupon>() : mpi.memberUseCouponList);
                        }
                    }
                    // Returned coupons as (couponid, backType) pairs, searched by id in the third
                    // scan.
                    var BackCouponList = new List<Tuple<string, int>>();
                    if (SAM_MenuModel.backcouponlist != null && SAM_MenuModel.backcouponlist.Count > 0)
                    {
                        foreach (var item in SAM_MenuModel.backcouponlist)
                        {
                            BackCouponList.Add(new Tuple<string, int>(item.couponid, item.backType));
                        }
                    }
                    
                    

                    // First scan: non-cash coupons whose id is on a meal-marked bill item.
                    Dictionary<MemberModel_Coupon, PaySuccessfulResultInfo> dCouponDicDish = new Dictionary<MemberModel_Coupon, PaySuccessfulResultInfo>();

                    foreach (var keyValuePair in extUsedCoupons)//单有优惠券混合支付方式的会员付款方式
                    {
                        var items = keyValuePair.Value;//item会员付款所要使用的会员优惠券集合
                        foreach (var item in items)
                        {
                            if (item.type != 1)//和菜品相关的优惠券
                            {
                                if (tempList1.Contains("," + item.couponId + ","))//优惠券id如果在当前有效的优惠券集合中
                                {
                                    dCouponDicDish.Add(item, keyValuePair.Key);
                                    tempRemoveCouponList.Add(item);
                                }
                            }
                        }
                    }

                    // Groups by template and title into text of the title, its count and the
                    // str_Piece resource, joined with 、, with the trailing separator trimmed
                    // after. Grouping on template_id too keeps same-titled coupons from different
                    // templates apart.
                    foreach (var item in dCouponDicDish.Keys.GroupBy(c => new { c.template_id, c.title }).Select(g => new { name = g.Key.title, count = g.Count() }))
                    {
                        countHasThird += item.name + $"({item.count}{Application.Current.FindResource("str_Piece").ToString()})、";
                    }

                    countHasThird = countHasThird.TrimEnd('、');
                    


                    // Second scan: non-cash coupons with attribute 0 whose id is no longer on any
                    // bill item.
                    Dictionary<MemberModel_Coupon, PaySuccessfulResultInfo> dCouponDic = new Dictionary<MemberModel_Coupon, PaySuccessfulResultInfo>();
                    foreach (var keyValuePair in extUsedCoupons)//单有优惠券混合支付方式的会员付款方式
                    {
                        var items = keyValuePair.Value;//item会员付款所要使用的会员优惠券集合
                        foreach (var item in items)
                        {
                            if (item.type != 1)//和菜品相关的优惠券
                            {
                                if (!tempList.Contains("," + item.couponId + ",")&&item.attribute==0)//优惠券id不在当前账单的优惠券集合中
                                {
                                    dCouponDic.Add(item, keyValuePair.Key);
                                    tempRemoveCouponList.Add(item);
                                }
                            }
                        }
                    }

                    foreach (var item in dCouponDic.Keys.GroupBy(c => new { c.template_id, c.title }).Select(g => new { name = g.Key.title, count = g.Count() }))
                    {
                        count += item.name + $"({item.count}{Application.Current.FindResource("str_Piece").ToString()})、";
                    }

                    count = count.TrimEnd('、');


                    // Third scan: coupons listed as returned. backType 2, 3 or 4 put a coupon in
                    // both dictionaries and in the reminder text; backType 1 puts it only in
                    // dCouponDic1, so it is dropped without being listed.
                    Dictionary<MemberModel_Coupon, PaySuccessfulResultInfo> dCouponDic1 = new Dictionary<MemberModel_Coupon, PaySuccessfulResultInfo>();
                    Dictionary<MemberModel_Coupon, PaySuccessfulResultInfo> dCouponDic2 = new Dictionary<MemberModel_Coupon, PaySuccessfulResultInfo>();
                    foreach (var keyValuePair in extUsedCoupons)//单有优惠券混合支付方式的会员付款方式
                    {
                        var items = keyValuePair.Value;//item会员付款所要使用的会员优惠券
                        foreach (var item in items)
                        {
                            if (item.type != 1)//和菜品相关的优惠券
                            {
                                if (BackCouponList.FirstOrDefault(s => s.Item1 == item.couponId
                                        && (s.Item2 == 2 || s.Item2 == 3 || s.Item2 == 4)) != null)
                                {
                                    dCouponDic1.Add(item, keyValuePair.Key);
                                    dCouponDic2.Add(item, keyValuePair.Key);
                                    tempRemoveCouponList.Add(item);
                                }
                                else if(BackCouponList.FirstOrDefault(s => s.Item1 == item.couponId
                                        && s.Item2 == 1) != null)
                                {
                                    dCouponDic1.Add(item, keyValuePair.Key);
                                    tempRemoveCouponList.Add(item);
                                }
                            }
                        }
                    }

                    foreach (var item in dCouponDic2.Keys.GroupBy(c => new { c.template_id, c.title }).Select(g => new { name = g.Key.title, count = g.Count() }))
                    {
                        count += item.name + $"({item.count}{Application.Current.FindResource("str_Piece").ToString()})、";
                    }
                    count = count.TrimEnd('、');



                    // dXianjinDeznow counts, per template_id and across all members, how many more
                    // coupons that template may still cover.
                    Dictionary<string, int> dXianjinDeznow = new Dictionary<string, int>();
                    Dictionary<MemberModel_Coupon, PaySuccessfulResultInfo> dCouponDic3 = new Dictionary<MemberModel_Coupon, PaySuccessfulResultInfo>();
                    // Coupons chosen so far are removed by id from every member's list first, so
                    // the threshold scan only sees coupons still in use.
                    foreach (var item in tempRemoveCouponList)
                    {
                        foreach (var v in extUsedCoupons)
                        {
                            v.Value.RemoveAll(s => s.couponId == item.couponId);
                        }
                    }
                    foreach (var keyValuePair in extUsedCoupons)//单有优惠券混合支付方式的会员付款方式
                    {
                        var items = keyValuePair.Value;//item会员付款所要使用的会员优惠券集合
                        foreach (var item in items)
                        {
                            // Coupons with enable_amount 0 have no threshold and are never dropped
                            // here; types other than 1 and 2 are left alone too.
                            if (item.enable_amount != 0)
                            {
                                if (item.type == 2)//和菜品相关的优惠券
                                {
                                    // Limit type 0 drops the coupon when billTotal is below its
                                    // threshold. Limit type 1 lets a template cover billTotal /
                                    // enable_amount coupons (truncated), each kept coupon using
                                    // one. Example: billTotal 250 and enable_amount 100 allow 2,
                                    // so a third coupon of that template is dropped.
                                    if (item.limit_type == 0)//固定种类 如果使用优惠券后，入账小于券的入账金额，则作废
                                    {
                                        if (billTotal < item.enable_amount)
                                        {
                                            dCouponDic3.Add(item, keyValuePair.Key);
                                            tempRemoveCouponList.Add(item);
                                        }
                                    }
                                    else if (item.limit_type == 1)
                                    {
                                        if (!dXianjinDeznow.ContainsKey(item.template_id))
                                        {
                                            dXianjinDeznow.Add(item.template_id, (int)(billTotal / item.enable_amount));
                                        }
                                        if (dXianjinDeznow[item.template_id] == 0)
                                        {
                                            dCouponDic3.Add(item, keyValuePair.Key);
                                            tempRemoveCouponList.Add(item);
                                        }
                                        else
                                        {
                                            dXianjinDeznow[item.template_id]--;
                                        }
                                    }
                                }
                                else if (item.type == 1)//类型为现金券  和菜品无关
                                {
                                    if (item.limit_type == 0)
                                    {
                                        double enableTotal = 0;
                                        // Cash coupons measure the threshold against billTotal for
                                        // bills with membershipflag 0. Otherwise they use
                                        // membercouponsprice, falling back to billTotal when it is
                                        // -1.
                                        if (SAM_MenuModel.membershipflag == 0)
                                        {
                                            enableTotal = billTotal;
                                        }
                                        else
                                        {
                                            enableTotal = membercouponsprice == -1 ? billTotal : membercouponsprice;
                                        }
                                        if (enableTotal < item.enable_amount)
                                        {
                                            dCouponDic3.Add(item, keyValuePair.Key);
                                            tempRemoveCouponList.Add(item);
                                        }
                                    }
                                    else if (item.limit_type == 1)
                                    {
                                        if (!dXianjinDeznow.ContainsKey(item.template_id))
                                        {
                                            if (SAM_MenuModel.membershipflag == 0)
                                            {
                                                dXianjinDeznow.Add(item.template_id, (int)(billTotal / item.enable_amount));
                                            }
                                            else
                                            {
                                                // Same per-template quota as for dish coupons, but
                                                // on the base chosen above. The dictionary is
                                                // shared, so dish and cash coupons with the same
                                                // template_id draw on one quota.
                                                dXianjinDeznow.Add(item.template_id, (int)((membercouponsprice == -1 ? billTotal : membercouponsprice) / item.enable_amount));
                                            }
                                        }
                                        if (dXianjinDeznow[item.template_id] == 0)
                                        {
                                            dCouponDic3.Add(item, keyValuePair.Key);
                                            tempRemoveCouponList.Add(item);
                                        }
                                        else
                                        {
                                            dXianjinDeznow[item.template_id]--;
                                        }
                                    }
                                }
                            }
                           
                        }
                    }
                    foreach (var item in dCouponDic3.Keys.GroupBy(c => new { c.template_id, c.title }).Select(g => new { name = g.Key.title, count = g.Count() }))
                    {
                        del += item.name + $"({item.count}{Application.Current.FindResource("str_Piece").ToString()})、";
                    }

                    del = del.TrimEnd('、');



                    // Action is needed when any coupon was found or any coupon came back with
                    // backType 1. The reminder shows only when it has text and
                    // isOpenDelCouponReminder is on, and it blocks as a modal dialog owned by this
                    // window.
                    if (!string.IsNullOrEmpty(del) || !string.IsNullOrEmpty(count) || !string.IsNullOrEmpty(countHasThird)
                        || BackCouponList.Count(s => s.Item2 == 1) > 0)
                    {
                        if ((!string.IsNullOrEmpty(del) || !string.IsNullOrEmpty(count) || !string.IsNullOrEmpty(countHasThird)) && isOpenDelCouponReminder)
                        {
                            DelCouponReminder mom = new DelCouponReminder(del, count, countHasThird);
                            mom.Owner = this;
                            mom.ShowDialog();
                        }

                        // All dropped coupons are merged with their payment result, in the order
                        // meal-marked, detached, threshold-failed, returned.
                        Dictionary<MemberModel_Coupon, PaySuccessfulResultInfo> extCouponDic = new Dictionary<MemberModel_Coupon, PaySuccessfulResultInfo>();

                        foreach (var item in dCouponDicDish)
                        {
                            extCouponDic.Add(item.Key, item.Value);
                        }
                        foreach (var item in dCouponDic)
                        {
                            extCouponDic.Add(item.Key, item.Value);
                        }

                        foreach (var item in dCouponDic3)
                        {
                            extCouponDic.Add(item.Key, item.Value);
                        }

                        foreach (var item in dCouponDic1)
                        {
                            
                            extCouponDic.Add(item.Key, item.Value); 
                        }
                        foreach (var item in extCouponDic)
                        {



                            // Dish coupons with attribute 0 are taken off their member payment
                            // only when a matching dish is found: first in backdisheslist by exact
                            // id, then in list among comma-separated ids. Otherwise they are
                            // logged and skipped. The enable amount shrinks only for dishes with
                            // isthirddiscount 0.
                            if (item.Key.type == 2 && item.Key.attribute == 0)
                            {
                                getMenuByTableMenuListItem temp = SAM_MenuModel.backdisheslist.Where(s => !string.IsNullOrEmpty(s.couponid) && s.couponid == item.Key.couponId).FirstOrDefault();
                                if (temp == null)
                                {
                                    temp = SAM_MenuModel.list.Where(s => !string.IsNullOrEmpty(s.couponid) && s.couponid.Split(',').Contains(item.Key.couponId)).FirstOrDefault();
                                }
                                if (temp == null)
                                {
                                    WriteLog($"在退菜的（SAM_MenuModel.backdisheslist）列表里没有匹配到[couponid={item.Key.couponId}]的菜品.");
                                    continue;
                                }
                                item.Value.CashForDishesCouponsStoredPay -= item.Key.sale_money;
                                item.Value.PayMoney -= item.Key.dishesCouponMoney;
                                item.Value.CashForDishesCoupons -= item.Key.dishesCouponMoney;
                                item.Value.AcCashForDishesCoupons -= item.Key.dishesCouponMoneyForCrm;
                                if (temp.isthirddiscount == 0)
                                {
                                    item.Value.CashForDishesCouponsEnable -= item.Key.dishesCouponMoney;
                                }
                                continue;
                            }
                            // Cash coupons take deno off PayMoney and CashForCoupons and
                            // sale_money off the stored-pay figure; other coupon kinds get no
                            // amount adjustment.
                            if (item.Key.type == 1)
                            {
                                item.Value.PayMoney -= item.Key.deno;
                                item.Value.CashForCoupons -= item.Key.deno;
                                item.Value.CashForCouponsStoredPay -= item.Key.sale_money;
                                continue;
                            }


                        }
                        #region
                        // Removal is repeated now that threshold-failed coupons are also listed.
                        // Each member panel's cpqList loses the same ids and is re-initialised
                        // before SavePayment runs.
                        foreach (var item in tempRemoveCouponList)
                        {
                            foreach (var v in extUsedCoupons)
                            {
                                v.Value.RemoveAll(s => s.couponId == item.couponId);
                            }
                        }
                        foreach (var child in payMethodWrap.Children)
                        {
                            if (child is MemberCardPayResultPanel)
                            {
                                foreach (var c in tempRemoveCouponList)
                                {
                                    (child as MemberCardPayResultPanel).PaySuccessfulResultInfo.cpqList
                                    .RemoveAll(s => s.couponid == c.couponId);
                                }
                                (child as MemberCardPayResultPanel).Init();

                            }
                        }
                        

                        SavePayment();
                        List<string> _tempRemoveCouponList = 
                            tempRemoveCouponList.Select(c => c.couponId).ToList<string>();
                        {
                            // The server is asked to delete the dropped coupons from the bill; a
                            // null or failing response is only logged and processing continues.
                            var responseObj = new MemberService().DeleteCouponUsed(SAM_MenuModel.billid, _tempRemoveCouponList, true);
                            if (responseObj == null || responseObj.code != "0")
                            {
                                WriteLog($"删除会员券失败: {responseObj?.msg}, 账单Id:{ SAM_MenuModel.billid}");
                            }

                            // _isCheckCoupon stays false while RefreshSAM_MenuModel runs, so a
                            // default-argument Change reached during the refresh would skip this
                            // block. Change(false) then recomputes all totals from the updated
                            // panels without re-entering the coupon check, so recursion goes one
                            // level deep.
                            _isCheckCoupon = false;
                            UsedCqpList.RemoveAll(s => _tempRemoveCouponList.Contains(s.couponid));
                            RefreshSAM_MenuModel(activity);

                            #region 更新DealPreviewBizContent 账单视图状态并删除已经被删除的优惠券信息
                            //更新DealPreviewBizContent.deno_coupon_ids
                            //更新DealPreviewBizContent.gift_coupons_ids
                            //更新DealPreviewBizContent.products[i].coupons_ids
                            _isCheckCoupon = true;
                            Change(false);
                            // Dropped ids leave each member's deal preview: cash coupons from
                            // deno_coupon_ids, dish coupons from gift_coupons_ids, and any coupon
                            // from any product's coupons_ids.
                            foreach (var item in extCouponDic)
                            {
                                if (item.Key.type == 1)
                                {
                                    item.Value.DealPreviewBizContent.deno_coupon_ids =
                                        item.Value.DealPreviewBizContent.deno_coupon_ids.Where(s => s != item.Key.couponId).ToArray();
                                }
                                else if (item.Key.type == 2)
                                {
                                    item.Value.DealPreviewBizContent.gift_coupons_ids =
                                        item.Value.DealPreviewBizContent.gift_coupons_ids.Where(s => s != item.Key.couponId).ToArray();
                                }
                                foreach (var p in item.Value.DealPreviewBizContent.products)
                                {
                                    if (p.coupons_ids != null && p.coupons_ids.Length > 0)
                                    {
                                        p.coupons_ids = p.coupons_ids.Where(s => s != item.Key.couponId).ToArray();
                                    }

                                }
                            }
                            #endregion


                            // Each member's product list is rebuilt from the refreshed menu. Old
                            // products still carrying a coupon id are set aside as dealDish. Menu
                            // items with packagezfflag 0 or below, or with ismealmark 2, are
                            // re-added: one product per coupon id, copied from the first matching
                            // dealDish with num 1, or built from the item itself when it has no
                            // coupon. Coupon ids with no match add nothing.
                            foreach (var child in extUsedCoupons.Keys)
                            {
                                var dealDish = child.DealPreviewBizContent.products == null || child.DealPreviewBizContent.products.Count == 0
                                    ? new List<ProductsInfo>()
                                   : child.DealPreviewBizContent.products.Where(s => s.coupons_ids != null && s.coupons_ids.Length > 0 && !string.IsNullOrEmpty(s.coupons_ids[0]))
                                    .ToList();
                                child.DealPreviewBizContent.products = new List<ProductsInfo>();
                                if (SAM_MenuModel.list != null && SAM_MenuModel.list.Count > 0)
                                {
                                    foreach (getMenuByTableMenuListItem item in SAM_MenuModel.list)
                                    {
                                        if(item.packagezfflag <= 0 || item.ismealmark == 2)
                                        {
                                            if (!string.IsNullOrEmpty(item.couponid))
                                            {
                                                var couponIds = item.couponid.Split(',');
                                                for (int i = 0; i < couponIds.Length; i++)
                                                {
                                                    var cid = couponIds[i];

                                                    var temp = dealDish.Where(s => s.coupons_ids.Contains(cid)).FirstOrDefault();
                                                    if (temp != null)
                                                    {
                                                        child.DealPreviewBizContent.products.Add(new ProductsInfo()
                                                        {
                                                            id = temp.id,
                                                            name = temp.name,
                                                            no = temp.no,
                                                            num = "1",
                                                            price = temp.price,
                                                            is_activity = 2,
                                                            product_use_coupon = temp.product_use_coupon,
                                                            coupons_ids = temp.coupons_ids,
                                                            tags = temp.tags
                                                        });
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Price goes out in hundredths as an int, count with
                                                // two decimals, and tags split on full-width and
                                                // ASCII semicolons and on slashes. Example: price
                                                // 12.5 and count 2 give 1250 and 2.00.
                                                child.DealPreviewBizContent.products.Add(new ProductsInfo()
                                                {
                                                    id = item.dishesid.ToString(),
                                                    name = item.dishesname,
                                                    no = item.dishesno,
                                                    num = item.count.ToString("f2"),
                                                    price = Convert.ToInt32(item.price * 100),
                                                    is_activity = 2,
                                                    tags = item.remark.Split('；', '/', ';')
                                                });
                                            }
                                        }
                                        
                                    }

                                }

                            }
                        }

                        foreach (var item in extUsedCoupons.Keys)
                        {
                            // Each member's recalculated amounts, deal preview and remaining
                            // coupon list are serialized with Json.NET and sent for the bill;
                            // failures are only logged.
                            var responseObj = new MemberService().DealPreviewParameter(new { bill_id = SAM_MenuModel.billid, cno = item.CardNumber, bizContentString = JsonConvert.SerializeObject(
                                new MemberModel()
                            {
                                AcCashForDishesCoupons = item.AcCashForDishesCoupons,
                                CardNumber = item.CardNumber,
                                CashForBalance = item.CashForBalance,
                                CashForCoupons = item.CashForCoupons,
                                CashForCouponsStoredPay = item.CashForCouponsStoredPay,
                                CashForCredit = item.CashForCredit,
                                CashForDishesCoupons = item.CashForDishesCoupons,
                                CashForDishesCouponsEnable = item.CashForDishesCouponsEnable,
                                CashForDishesCouponsStoredPay = item.CashForDishesCouponsStoredPay,
                                ChargeReturnCredit = item.ChargeReturnCredit,
                                DealPreviewBizContent = item.DealPreviewBizContent,
                                MemberFavorable = item.MemberFavorable,
                                MemberGrade = item.MemberGrade,
                                MemberGradeName = item.MemberGradeName,
                                MemberName = item.MemberName,
                                MemberPhone = item.MemberPhone,
                                MemQcNo = item.MemQcNo,
                                set_charge = item.set_charge,
                                UseCouponList = item.memberUseCouponList}) },
                                true);
                            if (responseObj == null || responseObj.code != "0")
                            {
                                WriteLog($"更新会员[{item.CardNumber}]支付信息失败: {responseObj?.msg}");
                            }
                        }
                        // 新增处理会员优惠券都是直接赠送的账单
                        foreach (var item in extUsedCoupons.Keys)
                        {
                            // When a member's credit, coupon, balance and dish-coupon parts sum to
                            // zero or less and cpqList is null or empty, the card is unlocked with
                            // cashier_id -1; a failed unlock is only logged.
                            if(item.CashForCredit + item.CashForCoupons + item.CashForBalance + item.CashForDishesCoupons <= 0)
                            {
                                if(item.cpqList == null || item.cpqList.Count == 0)
                                {
                                    var responseObj = new MemberService().DealUnlock(new DealUnlockRequestModel()
                                    {
                                        isstorecard = item.IsStoreCard,
                                        cashier_id = -1,
                                        cno = item.CardNumber,
                                        is_mall = 0
                                    }, true);
                                    if (responseObj == null || responseObj.code != "0")
                                    {
                                        WriteLog($"会员[{item.CardNumber}]解锁失败: {responseObj?.msg}");
                                    }
                                }
                            }
                        }

                        #endregion
                    }
                }
                
            }
            catch (Exception ex)
            {
                // Logs the message, stack trace and inner exception together. The exception is not
                // rethrown, so callers cannot tell the recalculation stopped part way.
                WriteLog("change出错" + ex.Message + ex.StackTrace + ex.InnerException);
            }
        }
    }
}
