/*
 * Turns results from several external pay windows into payment lines on the settlement screen, and
 * reverses those lines again. Each *_PayWindowSuccessful callback first rejects a cancelled result
 * or any result carrying a PayMsg. It then builds a PayMethodResultPanel, wires its close and
 * click handlers, adds it through gdpayMethodWrapChildrenAddVoid followed by
 * spZHAOLINGOrspSurplus, and calls CheckdShangQianJE0. Close handlers confirm with MobilPayCancel,
 * cancel or refund through Api, post a refund record, remove the panel and call Change(). The
 * CancelAll* methods walk payMethodWrap.Children to reverse every line of one kind. Failure paths
 * set IsCanBack to true, and StoredPay is always kept as an integer amount scaled by 100.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.FastFood;
using PelvaVia.Catering.FastFood.FastFoodControl;
using PelvaVia.Catering.Licenses;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.FastFood;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder.Tiktok;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PayMethodResultPanel = PelvaVia.Catering.FastFood.FastFoodControl.PayMethodResultPanel;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using Control = System.Windows.Controls.Control;
using RadioButton = System.Windows.Controls.RadioButton;
using Size = System.Windows.Size;
using TextBox = System.Windows.Controls.TextBox;
using UserControl = System.Windows.Controls.UserControl;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    public partial class SettleAccountsKCMain : Window, IPluginHost
    {
        #region  方法
        /// <summary>
        /// Rebuilds toppingorders from toppingsList so that each distinct tpid becomes one entry
        /// whose count is the number of toppings sharing that tpid. For example, tpids [3,1,3] sort
        /// to [1,3,3] and give entries tpid 1 with count 1 and tpid 3 with count 2. When the dish
        /// count is zero or negative, the counts are negated to -1 and -2.
        /// </summary>
        static void setToppingordersVoid(PelvaVia.Catering.Models.MenuClass MenuClassTmp)//做法拆分（多一份，少一份）//对做法进行分组
        {
            // Sorting is what lets the loop group by comparing each tpid with the previous one,
            // because equal tpids become adjacent; an unsorted list would produce one entry per
            // run instead of one per tpid.
            MenuClassTmp.toppingsList = MenuClassTmp.toppingsList?.OrderBy(t => t.tpid).ToList();//按做法编码排序
            // toppingorders is replaced even when toppingsList is null, so callers then get an
            // empty list rather than null or stale entries.
            MenuClassTmp.toppingorders = new List<PelvaVia.Catering.Models.Toppings>();//订单做法
            Toppings toppingsEditTmp = new Toppings();//订单做法
            // Holds the tpid of the last entry created; because it starts at 0, toppings whose
            // tpid is 0 never differ from it and get no entry.
            int ixtpid = 0;
            if (MenuClassTmp.toppingsList != null)
            {
                foreach (Toppings ToppingsTmp in MenuClassTmp.toppingsList)
                {
                    // Only the first topping of each tpid run creates an entry; later toppings in
                    // the same run are skipped, so per-topping fields such as isfree or discount
                    // are taken from that first item.
                    if (ToppingsTmp.tpid != ixtpid)
                    {
                        toppingsEditTmp = new Toppings();
                        toppingsEditTmp.btid = ToppingsTmp.btid;
                        toppingsEditTmp.tpid = ToppingsTmp.tpid;
                        // Counts across the whole list rather than the current run, and the sign
                        // follows the dish count so a negative (returned) dish yields negative
                        // topping quantities.
                        toppingsEditTmp.count = MenuClassTmp.count > 0 ? MenuClassTmp.toppingsList.Where(t => t.tpid == ToppingsTmp.tpid).ToList().Count : MenuClassTmp.toppingsList.Where(t => t.tpid == ToppingsTmp.tpid).ToList().Count * -1;
                        toppingsEditTmp.isfree = ToppingsTmp.isfree;
                        toppingsEditTmp.discount = ToppingsTmp.discount;
                        toppingsEditTmp.dandiscountflag = ToppingsTmp.dandiscountflag;
                        toppingsEditTmp.isbuyfreeflag = ToppingsTmp.isbuyfreeflag;
                        toppingsEditTmp.isbuyagainflag = ToppingsTmp.isbuyagainflag;
                        toppingsEditTmp.remarkid = ToppingsTmp.remarkid;
                        toppingsEditTmp.reason = ToppingsTmp.reason;
                        toppingsEditTmp.tpname = ToppingsTmp.tpname;
                        // The entry's pricea takes the source addprice, while its price takes the
                        // source pricea.
                        toppingsEditTmp.pricea = ToppingsTmp.addprice;
                        toppingsEditTmp.price = ToppingsTmp.pricea;
                        toppingsEditTmp.maxaddprice = ToppingsTmp.maxaddprice;
                        MenuClassTmp.toppingorders.Add(toppingsEditTmp);
                        ixtpid = ToppingsTmp.tpid;
                    }
                }
            }
        }
        /// <summary>
        /// 支付方式的点击事件(支付方式--(2输入支付款))
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Pmrp_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            // The handler is also attached to TouchDown and may be called with null, so the null
            // check allows a direct call without event args.
            if (e != null)
            {
                // Marking the event handled stops it from bubbling to parent elements that would
                // otherwise react to the same click or touch.
                e.Handled = true;
            }
            payMethodCurrentLine(sender);//布置支付线
        }
        #region 工银e支付

        /// <summary>
        /// 工银e支付结果回调
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ICBCPay_PayWindowSuccessful(object sender, PaySuccessfulEventArgs e)
        {
            try
            {
                // A cancelled payment only reports its message and frees the back action; no panel
                // is added.
                if (e.PaySuccessfulResult.IsCancel)
                {
                    if (!string.IsNullOrEmpty(e.PaySuccessfulResult.PayMsg))
                    {
                        Toast.makeText(mainGrid, e.PaySuccessfulResult.PayMsg).show();
                    }
                    IsCanBack = true;
                    return;
                }
                // A non-empty PayMsg on a result that was not cancelled is treated as a failure,
                // so the payment is not recorded.
                if (!string.IsNullOrEmpty(e.PaySuccessfulResult.PayMsg))
                {
                    Toast.makeText(mainGrid, e.PaySuccessfulResult.PayMsg).show();
                    IsCanBack = true;
                    return;
                }
                // The payment model comes from the window that raised the event; any exception
                // here or below ends in the catch, which also sets IsCanBack so the operator is
                // not left locked out.
                payment pm = (sender as PayWindowSource).PmModel;
                if (pm == null)
                {
                    IsCanBack = true;
                    return;
                }
                // The panel is added and its StoredPay is computed synchronously before the queued
                // CheckdShangQianJE0 call runs.
                AddPayMethodResultPanelICBC(e.PaySuccessfulResult.PayMoney, e.PaySuccessfulResult.TradeNo, e.PaySuccessfulResult.Serialid, pm);
                // Queued at Background priority, so the check runs after the UI has processed the
                // newly added panel.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    CheckdShangQianJE0(Application.Current.TryFindResource("str_ICBCEpaymentissuedsuccessfullyandtheoutstandingamountis0Clicktheconfirmationbuttonautomatically").ToString(), Application.Current.TryFindResource("str_ICBCEpaymentcannotbedirectlysettledandtheoutstandingamountis").ToString(), true);
                }));
            }
            catch (Exception ex)
            {
                IsCanBack = true;
                WriteLog("ICBCPay_PayWindowSuccessful出错" + ex.Message + ex.StackTrace + ex.InnerException);
            }
        }

        private void AddPayMethodResultPanelICBC(double PayMoney, string TradeNo, string Serialid, payment pm)
        {
            // Creates the panel with the amount shown to two decimals, and also passes the raw
            // double as the amount used in calculations.
            PayMethodResultPanel pmrp = new PayMethodResultPanel(pm, PayMoney.ToString("F2"), PayMoney);
            pmrp.MobilePayTradeNo = TradeNo;
            pmrp.Serialid = Serialid;
            // Attaches the close handler for this payment type, so removing the line goes through
            // the refund flow rather than a plain removal.
            pmrp.CloseButtonClick += PmrpICBCPay_CloseButtonClick;
            pmrp.MouseLeftButtonDown += Pmrp_MouseLeftButtonUp;
            pmrp.TouchDown += new EventHandler<TouchEventArgs>(Pmrp_MouseLeftButtonUp);
            gdpayMethodWrapChildrenAddVoid(pmrp);
            spZHAOLINGOrspSurplus(true);
            // Invoke with Background priority blocks until the dispatcher reaches this work, so
            // StoredPay is set before IsUsedCredit is set and before the caller's queued check
            // runs.
            this.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
            {
                try
                {
                    // Only the log line is guarded; a failure while formatting it is swallowed so
                    // it cannot stop the StoredPay calculation.
                    WriteLog(string.Format("{0}-c是否计入实收:{1},0比例或1固定值:{2},比例:{3}", pmrp.PayMethodModel.pmname, pmrp.PayMethodModel.isnoshishouflag, pmrp.PayMethodModel.shishoutype, pmrp.PayMethodModel.shishoupercent));
                }
                catch (Exception ex)
                {
                }
                // StoredPay is only overwritten when isnoshishouflag is 1; otherwise it keeps
                // whatever the panel constructor gave it.
                if (pmrp.PayMethodModel.isnoshishouflag == 1)
                {
                    if (pmrp.PayMethodModel.shishoutype == 1)
                    {
                        // With shishoutype 1, shishoupercent is a fixed amount, rounded to two
                        // decimals and scaled by 100; for example, 3.5 gives 350.
                        pmrp.StoredPay = Convert.ToInt32(Math.Round(Math.Round(pmrp.PayMethodModel.shishoupercent, 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero) * 100);//保留2位小数
                    }
                    else
                    {
                        // Otherwise it is a percentage whose fraction is rounded to two decimals
                        // before use; for example, PayAmount 100 with percent 12.5 uses 0.13 (away
                        // from zero), giving 13.00 and StoredPay 1300.
                        pmrp.StoredPay = Convert.ToInt32(Math.Round(pmrp.PayAmount * Math.Round(pmrp.PayMethodModel.shishoupercent / 100, 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero) * 100);//保留2位小数
                    }
                }
            }));
            IsUsedCredit = true;
        }

        /// <summary>
        /// 关闭当前支付方式--工银E支付
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PmrpICBCPay_CloseButtonClick(object sender, EventArgs e)
        {
            // Exceptions anywhere in the confirmation or refund dialogs are only logged, and the
            // panel stays in place.
            try
            {
                WriteLog("打开工银e支付移除事件窗口");
                MobilPayCancel mpc = new MobilPayCancel()
                {
                    Owner = this,
                    ShowInTaskbar = false,
                };
                // All refund work runs inside the confirmation window's success callback, and only
                // when the operator confirmed the cancel.
                mpc.OnSuccessed += new MobilPayCancel.OnSuccessHandler(delegate (bool IsCancel)
                {
                    if (IsCancel)
                    {
                        PayMethodResultPanel pmxp = sender as PayMethodResultPanel;
                        payment pmTemp = pmxp.PayMethodModel;
                        PaymentType paymentType = PaymentType.工银e支付;
                        double decSurplusThisTime = 0;
                        // The refund amount is the whole PayAmount unless PayAmount exceeds a
                        // non-zero dChaoE while dShangQianJE is not positive; then only dChaoE is
                        // refunded. For example, PayAmount 50 with dChaoE 20 and dShangQianJE 0
                        // refunds 20 and leaves a 30 line.
                        if (pmxp.PayAmount <= dChaoE || dShangQianJE > 0)
                        {
                            decSurplusThisTime = pmxp.PayAmount;
                        }
                        else
                        {
                            if (dChaoE == 0)
                            {
                                decSurplusThisTime = pmxp.PayAmount;
                            }
                            else if ((pmxp.PayAmount - dChaoE) <= 0)//支付金额小于超额
                            {
                                decSurplusThisTime = pmxp.PayAmount;
                            }
                            else
                            {
                                decSurplusThisTime = dChaoE;
                            }
                        }

                        //退款逻辑
                        WriteLog("打开工银e支付移除窗口");

                        // Filled by the refund window's success event; it stays 0 if that event
                        // never fires, and then StoredPay is not reduced below.
                        var refundreceiptamount = 0d;
                        // Builds a fresh trade number for the refund request, separate from the
                        // payment's own MobilePayTradeNo.
                        string trialNo = PublicClass.CreateTradeNo(paymentType, "000");


                        MobilPayRefundWindow fm = new MobilPayRefundWindow(pmTemp, pmxp.MobilePayTradeNo, pmxp.originalamount, trialNo,
                            decSurplusThisTime, FastFoodClass.KCtableNo, "", "")
                        {
                            Owner = this,
                            Background = { Opacity = 0.2 },
                            ShowInTaskbar = false
                        };

                        fm.OnSuccessed += new MobilPayRefundWindow.OnSuccessHandler(delegate (double Refundreceipt_amount)
                        {
                            refundreceiptamount = Refundreceipt_amount;
                        });

                        // The line is changed only when the refund dialog closes with a true
                        // result; if it is closed any other way, the panel and amounts are left as
                        // they were.
                        if (fm.ShowDialog().Value)
                        {
                            // Partial refund: the line stays, with its amount reduced by the
                            // refunded part.
                            if (pmxp.PayAmount > decSurplusThisTime)
                            {
                                // Rounding to two decimals after subtracting keeps floating-point
                                // residue out of the displayed amount.
                                pmxp.PayAmount = Math.Round(pmxp.PayAmount - decSurplusThisTime, 2, MidpointRounding.AwayFromZero);

                                // Continuing the example, a StoredPay of 5000 with 20 refunded
                                // becomes 3000; the two checks below then keep it between 0 and
                                // the new PayAmount scaled by 100.
                                pmxp.StoredPay -= Convert.ToInt32(refundreceiptamount * 100);
                                if (pmxp.StoredPay < 0)
                                {
                                    pmxp.StoredPay = 0;
                                }
                                if (pmxp.StoredPay > Convert.ToInt32(pmxp.PayAmount * 100))
                                {
                                    pmxp.StoredPay = Convert.ToInt32(pmxp.PayAmount * 100);
                                }

                                // The panel's amount label is looked up by name and refreshed by
                                // hand, since PayAmount is changed after construction.
                                TextBlock txtCASH = pmxp.FindName("txtCASH") as TextBlock;
                                if (txtCASH != null)
                                {
                                    txtCASH.Text = pmxp.PayAmount.ToString("F2");
                                }

                                List<insertRefundRecorditem> insertRefundRecorditemList = new List<insertRefundRecorditem>();
                                insertRefundRecorditemList.Add(new insertRefundRecorditem()
                                {
                                    amount = decSurplusThisTime,
                                    pmid = pmxp.PayMethodModel.pmid,
                                    pmtype = pmxp.PayMethodModel.pmtype,
                                });
                                // Records only the refunded part against the current bill, keyed
                                // by the payment's trade number.
                                BasicsStaticInformationClass.PostinsertRefundRecord(insertRefundRecorditemList, SAM_MenuModel.billno, 2, "", "", "", "", "", "", "", pmxp.MobilePayTradeNo, "");
                                //移除
                                if (pmxp.PayAmount == 0)
                                {
                                    payMethodWrapChildrenRemoveVoid(pmxp, false);
                                    WriteLog(string.Format(Application.Current.TryFindResource("str_0removedICBCEpayment1").ToString(), Public.LoginNo, pmxp.MobilePayTradeNo));
                                }
                            }
                            else
                            {
                                // Full refund: the record carries the whole PayAmount and the
                                // panel is removed.
                                List<insertRefundRecorditem> insertRefundRecorditemList = new List<insertRefundRecorditem>();
                                insertRefundRecorditemList.Add(new insertRefundRecorditem()
                                {
                                    amount = pmxp.PayAmount,
                                    pmid = pmxp.PayMethodModel.pmid,
                                    pmtype = pmxp.PayMethodModel.pmtype,
                                });
                                BasicsStaticInformationClass.PostinsertRefundRecord(insertRefundRecorditemList, SAM_MenuModel.billno, 2, "", "", "", "", "", "", "", pmxp.MobilePayTradeNo, "");
                                payMethodWrapChildrenRemoveVoid(pmxp, false);
                                WriteLog(string.Format(Application.Current.TryFindResource("str_0removedICBCEpayment1").ToString(), Public.LoginNo, pmxp.MobilePayTradeNo));
                            }
                            // Runs after either the partial or the full branch, once the line
                            // amounts have changed.
                            Change();
                        }

                    }
                });
                mpc.ShowDialog();
            }
            catch (Exception ex)
            {
                WriteLog("PmrpICBCPay_CloseButtonClick出错" + ex.Message + ex.StackTrace + ex.InnerException);
            }
        }

        /// <summary>
        /// 退支付方式---工银E支付
        /// </summary>
        private bool CancelAllICBCPay()
        {
            // Starts as true, so a screen with no matching panels counts as success.
            bool IsSucceed = true;
            try
            {
                CouponCancelRequest coupon = new CouponCancelRequest();
                foreach (UIElement item in payMethodWrap.Children)
                {
                    if (item is PayMethodResultPanel)
                    {
                        PayMethodResultPanel psnrpTemp = item as PayMethodResultPanel;
                        //退款逻辑
                        if (psnrpTemp != null && psnrpTemp.MobilePayTradeNo != null && psnrpTemp.PayMethodModel.pmid == 11 && psnrpTemp.MobilePayTradeNo.Length > 0)
                        {
                            string _return_msg, _return_code;
                            // reject_amt is the amount scaled by 100 and sent as text; for
                            // example, 12.5 becomes "1250". The trade number is used both as the
                            // order number and as the reject number.
                            Api.ICBCQrcodeReject(new ICBCePayQrcodeRejectRequest
                            {
                                out_trade_no = psnrpTemp.MobilePayTradeNo,
                                reject_amt = (psnrpTemp.PayAmount * 100).ToString(),
                                reject_no = psnrpTemp.MobilePayTradeNo
                            }, out _return_msg, out _return_code, true);
                            // The loop stops at the first non-"0" return code and reports failure;
                            // rejects already sent for earlier panels are not undone here.
                            if (_return_code != "0")
                            {
                                IsSucceed = false;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog("CancelAllICBCPay出错" + ex.Message + ex.StackTrace + ex.InnerException);
                IsSucceed = false;
            }
            return IsSucceed;
        }
        #endregion
        #region QuickChrage

        private void QuickCharge_PayWindowSuccessful(object sender, PaySuccessfulEventArgs e)
        {
            // The whole handler is marshalled onto the UI thread with a blocking Invoke, so the
            // event can be raised from another thread.
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {

                    if (e.PaySuccessfulResult.IsCancel)
                    {
                        if (!string.IsNullOrEmpty(e.PaySuccessfulResult.PayMsg))
                        {
                            Toast.makeText(mainGrid, e.PaySuccessfulResult.PayMsg).show();
                        }
                        IsCanBack = true;
                        return;
                    }
                    if (!string.IsNullOrEmpty(e.PaySuccessfulResult.PayMsg))
                    {
                        Toast.makeText(mainGrid, e.PaySuccessfulResult.PayMsg).show();
                        IsCanBack = true;
                        return;
                    }
                    payment pm = (sender as PayWindowSource).PmModel;
                    if (pm == null)
                    {
                        IsCanBack = true;
                        return;
                    }

                    PayMethodResultPanel pmrp = new PayMethodResultPanel(pm, e.PaySuccessfulResult.PayMoney.ToString("F2"), e.PaySuccessfulResult.PayMoney);
                    pmrp.MobilePayTradeNo = e.PaySuccessfulResult.TradeNo;
                    pmrp.Serialid = e.PaySuccessfulResult.Serialid;
                    // Keeps the card number on the panel so the later refund record can include
                    // it.
                    pmrp.QucikCardNo = e.PaySuccessfulResult.CardNumber;
                    pmrp.CloseButtonClick += PmrpQuickCharge_CloseButtonClick;
                    pmrp.MouseLeftButtonDown += Pmrp_MouseLeftButtonUp;
                    pmrp.TouchDown += new EventHandler<TouchEventArgs>(Pmrp_MouseLeftButtonUp);
                    gdpayMethodWrapChildrenAddVoid(pmrp);
                    spZHAOLINGOrspSurplus(true);
                    // Unlike the ICBC path, StoredPay is computed asynchronously here, so
                    // IsUsedCredit is already true when this queued work runs.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {
                        try
                        {
                            WriteLog(string.Format("{0}-d是否计入实收:{1},0比例或1固定值:{2},比例:{3}", pmrp.PayMethodModel.pmname, pmrp.PayMethodModel.isnoshishouflag, pmrp.PayMethodModel.shishoutype, pmrp.PayMethodModel.shishoupercent));
                        }
                        catch (Exception ex)
                        {
                        }
                        if (pmrp.PayMethodModel.isnoshishouflag == 1)
                        {
                            if (pmrp.PayMethodModel.shishoutype == 1)
                            {
                                // Fixed-amount case, the same as the ICBC path: shishoupercent
                                // rounded to two decimals and scaled by 100.
                                pmrp.StoredPay = Convert.ToInt32(Math.Round(Math.Round(pmrp.PayMethodModel.shishoupercent, 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero) * 100);//保留 2位小数 2021年7月8日
                            }
                            else
                            {
                                // The percentage fraction is rounded to four decimals here, not
                                // two: PayAmount 100 with percent 12.5 uses 0.125, giving 12.50
                                // and StoredPay 1250 (the ICBC path gives 1300).
                                pmrp.StoredPay = Convert.ToInt32(Math.Round(pmrp.PayAmount * Math.Round(pmrp.PayMethodModel.shishoupercent / 100, 4, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero) * 100);//保留2位小数
                            }
                        }
                        // Runs after StoredPay is set, within the same queued action.
                        CheckdShangQianJE0(Application.Current.TryFindResource("str_Instantchargecardpaymentissuccessfultheamountstillowedis0automaticclickconfirmationcheckoutbutton").ToString(), Application.Current.TryFindResource("str_Paymentcannotbedirectlysettledandtheoutstandingamountis").ToString(), true);
                    }));
                    IsUsedCredit = true;
                }

                catch (Exception ex)
                {
                    IsCanBack = true;
                    WriteLog("QuickCharge_PayWindowSuccessful出错" + ex.Message + ex.StackTrace + ex.InnerException);
                }
            }));
        }

        private void PmrpQuickCharge_CloseButtonClick(object sender, EventArgs e)
        {
            try
            {
                // This close flow has no partial refund: the card deal is cancelled as a whole or
                // the line is kept.
                WriteLog("打开快充卡移除窗口");
                MobilPayCancel mpc = new MobilPayCancel()
                {
                    Owner = this,
                    ShowInTaskbar = false,
                };
                mpc.OnSuccessed += new MobilPayCancel.OnSuccessHandler(delegate (bool IsCancel)
                {
                    if (IsCancel)
                    {
                        PayMethodResultPanel pmxp = sender as PayMethodResultPanel;
                        bool IsSucceed;
                        string ErrMessage;
                        // On failure the panel is kept, nothing is recorded and no message is
                        // shown; ErrMessage is not used.
                        Api.CardDealCancel(pmxp.MobilePayTradeNo, out IsSucceed, out ErrMessage);
                        if (IsSucceed)
                        {
                            List<insertRefundRecorditem> insertRefundRecorditemList = new List<insertRefundRecorditem>();
                            insertRefundRecorditemList.Add(new insertRefundRecorditem()
                            {
                                amount = pmxp.PayAmount,
                                pmid = pmxp.PayMethodModel.pmid,
                                pmtype = pmxp.PayMethodModel.pmtype,
                            });
                            // The refund record includes the card number along with the trade
                            // number.
                            BasicsStaticInformationClass.PostinsertRefundRecord(insertRefundRecorditemList, SAM_MenuModel.billno, 2, "", "", "", "", pmxp.QucikCardNo, "", "", pmxp.MobilePayTradeNo, "");
                            payMethodWrapChildrenRemoveVoid(pmxp, false);
                            WriteLog(string.Format(Application.Current.TryFindResource("str_0removedinstantchargecardspending1").ToString(), Public.LoginNo, pmxp.MobilePayTradeNo));
                            Change();
                        }

                    }
                });
                mpc.ShowDialog();
            }
            catch (Exception ex)
            {
                WriteLog("PmrpQuickCharge_CloseButtonClick出错" + ex.Message + ex.StackTrace + ex.InnerException);
            }
        }
        /// <summary>
        /// 退支付方式---快充卡
        /// </summary>
        private bool CancelAllQuickChargePay()
        {
            // Starts as true, so no matching panels counts as success; each CardDealCancel call
            // overwrites it through its out parameter.
            bool IsSucceed = true;
            try
            {
                CouponCancelRequest coupon = new CouponCancelRequest();
                foreach (UIElement item in payMethodWrap.Children)
                {
                    if (item is PayMethodResultPanel)
                    {
                        PayMethodResultPanel psnrpTemp = item as PayMethodResultPanel;
                        //退款逻辑
                        if (psnrpTemp != null && psnrpTemp.MobilePayTradeNo != null && psnrpTemp.PayMethodModel.pmtype == PublicClass.KUAICHONG_TYPE_ID && psnrpTemp.MobilePayTradeNo.Length > 0)
                        {
                            //退款逻辑
                            string result_str;
                            Api.CardDealCancel(psnrpTemp.MobilePayTradeNo, out IsSucceed, out result_str);
                            if (!IsSucceed)
                            {
                                // Returns at the first failed cancel; cards cancelled earlier in
                                // the loop stay cancelled.
                                return IsSucceed;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog("CancelAllQuickChargePay出错" + ex.Message + ex.StackTrace + ex.InnerException);
                IsSucceed = false;
            }
            return IsSucceed;
        }
        #endregion
        #region 账单易账单

        private void Xmd_PayWindowSuccessful(object sender, PaySuccessfulEventArgs e)
        {
            try
            {
                if (e.PaySuccessfulResult.IsCancel)
                {
                    if (!string.IsNullOrEmpty(e.PaySuccessfulResult.PayMsg))
                    {
                        Toast.makeText(mainGrid, e.PaySuccessfulResult.PayMsg).show();
                    }
                    IsCanBack = true;
                    return;
                }
                if (!string.IsNullOrEmpty(e.PaySuccessfulResult.PayMsg))
                {
                    Toast.makeText(mainGrid, e.PaySuccessfulResult.PayMsg).show();
                    IsCanBack = true;
                    return;
                }

                // Every coupon is checked before any panel is added, so a single rejected coupon
                // aborts the whole batch and only its trade number is reported.
                foreach (CouponInfo CouponInfoitem in e.PaySuccessfulResult.XmdCoupons)
                {
                    if (!ChecKYDZFPayment(CouponInfoitem.couponCode))
                    {
                        WriteLog(string.Format(Application.Current.TryFindResource("m_202104251104").ToString(), e.PaySuccessfulResult.TradeNo));
                        Toast.makeText(mainGrid, string.Format(Application.Current.TryFindResource("m_202104251104").ToString(), e.PaySuccessfulResult.TradeNo)).show();
                        IsCanBack = true;
                        return;
                    }
                }

                // The payment model is read only after all coupons pass the check.
                payment pm = (sender as PayWindowSource).PmModel;
                if (pm == null)
                {
                    IsCanBack = true;
                    return;
                }
                // An empty coupon list adds nothing and does not call CheckdShangQianJE0.
                if (e.PaySuccessfulResult.XmdCoupons != null && e.PaySuccessfulResult.XmdCoupons.Count > 0)
                {
                    // For the 抖音团购支付 result type with a gzBillId, a modal reminder is shown once
                    // and the id is cleared so it is not shown again.
                    if (e.PaySuccessfulResult.PaymentType == PaymentType.抖音团购支付 && !string.IsNullOrEmpty(e.PaySuccessfulResult.gzBillId))
                    {
                        new FailCodeReminder(e.PaySuccessfulResult.gzBillId) { Owner = this }.ShowDialog();
                        e.PaySuccessfulResult.gzBillId = "";
                    }
                    // Each coupon becomes its own payment line.
                    foreach (CouponInfo CouponInfoitem in e.PaySuccessfulResult.XmdCoupons)
                    {
                        AddPayMethodResultPanelXmd(pm, CouponInfoitem);
                    }
                    CheckdShangQianJE0(Application.Current.TryFindResource("str_NewMEITUANsuccesstheoutstandingamountis0automaticclickconfirmationcheckoutbutton").ToString(), Application.Current.TryFindResource("str_PaymentcannotbedirectlysettledbyNewMEITUANandtheoutstandingamountis").ToString(), true);
                }
            }
            catch (Exception ex)
            {
                IsCanBack = true;
                WriteLog("Xmd_PayWindowSuccessful出错" + ex.Message + ex.StackTrace + ex.InnerException);
            }
        }
        private void AddPayMethodResultPanelXmd(payment pm, CouponInfo CouponInfoitem)
        {
            // One panel per coupon; dealValue is both the displayed amount and PayAmount.
            PayMethodResultPanel pmrp = new PayMethodResultPanel(pm, CouponInfoitem.dealValue.ToString("F2"), CouponInfoitem.dealValue);
            pmrp.BuluFlag = CouponInfoitem.buluFlag;//2021年8月21日
            pmrp.MobilePayTradeNo = CouponInfoitem.couponCode;
            pmrp.PayAmount = CouponInfoitem.dealValue;
            // due is scaled by 100, and ticket_amount is added unscaled, so it is already treated
            // as a scaled amount; for example, due 25.5 and ticket_amount 300 give 2850. The same
            // ticket_amount is kept as platformDiscount.
            pmrp.StoredPay = Convert.ToInt32(CouponInfoitem.due * 100) + CouponInfoitem.ticket_amount;
            pmrp.CouponAmount = CouponInfoitem.couponAmount;
            pmrp.CouponId = CouponInfoitem.couponId;
            pmrp.CouponName = CouponInfoitem.couponName;
            pmrp.CheckTime = CouponInfoitem.checktime;
            pmrp.platformDiscount = CouponInfoitem.ticket_amount;
            // The close handler depends on pmid: Pmid7 and Pmid26 each get their own, and panels
            // with any other pmid get none.
            if (pm.pmid == PublicClass.Pmid7)
            {
                pmrp.CloseButtonClick += PmrmXmd_CloseButtonClick;    //账单易关闭按钮
            }
            else if (pm.pmid == PublicClass.Pmid26)//抖音团购
            {
                // Only the Pmid26 branch stores verify_id and encrypted_code, which its close
                // handler can use.
                pmrp.Serialid = CouponInfoitem.verify_id;
                pmrp.dporderid = CouponInfoitem.encrypted_code;
                pmrp.CloseButtonClick += PmrmTiktok_CloseButtonClick;    //抖音关闭按钮
            }
            pmrp.MouseLeftButtonDown += Pmrp_MouseLeftButtonUp;
            pmrp.TouchDown += new EventHandler<TouchEventArgs>(Pmrp_MouseLeftButtonUp);

            gdpayMethodWrapChildrenAddVoid(pmrp);
            spZHAOLINGOrspSurplus(true);
        }

        #endregion

        #region 闪惠

        /// <summary>
        /// iPOS闪惠回调
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MeiTuanShanHui_PayWindowSuccessful(object sender, PaySuccessfulEventArgs e)
        {
            try
            {
                // The message is shown before the cancel check, so it appears on both paths, and
                // unlike the other callbacks a message on its own does not stop the payment from
                // being added.
                if (!string.IsNullOrEmpty(e.PaySuccessfulResult.PayMsg))
                {
                    Toast.makeText(mainGrid, e.PaySuccessfulResult.PayMsg).show();
                }

                if (e.PaySuccessfulResult.IsCancel)
                {
                    IsCanBack = true;
                    return;
                }
                // pm is not checked for null here; a missing model fails when the panel is built,
                // and the catch then sets IsCanBack.
                payment pm = (sender as PayWindowSource).PmModel;
                // The result's MemberPhone is passed in as dpOrderId and ends up in the panel's
                // dporderid.
                AddPayMethodResultPanel_MeiTuanShanHui(pm, e.PaySuccessfulResult.TradeNo, e.PaySuccessfulResult.MemberPhone, e.PaySuccessfulResult.PayMoney, e.PaySuccessfulResult.StoredPay);
                CheckdShangQianJE0(Application.Current.TryFindResource("shanhui_msg_8").ToString(), Application.Current.TryFindResource("shanhui_msg_9").ToString(), true);
            }
            catch (Exception ex)
            {
                IsCanBack = true;
                WriteLog("Xmd_PayWindowSuccessful出错" + ex.Message + ex.StackTrace + ex.InnerException);
            }
        }

        /// <summary>
        /// 添加闪惠结算结果列表项（26闪惠）
        /// </summary>
        private void AddPayMethodResultPanel_MeiTuanShanHui(payment pm, string orderId, string dpOrderId, double payMoney, int storedPay)
        {
            // StoredPay comes from the caller as an already scaled integer rather than being
            // derived from the payment model settings.
            PayMethodResultPanel pmrp = new PayMethodResultPanel(pm, payMoney.ToString("f2"), payMoney);
            pmrp.MobilePayTradeNo = orderId;
            pmrp.PayAmount = payMoney;
            pmrp.StoredPay = storedPay;
            pmrp.dporderid = dpOrderId;
            pmrp.CloseButtonClick += MeiTuanShanHui_CloseButtonClick;    //26闪惠关闭按钮

            pmrp.MouseLeftButtonDown += Pmrp_MouseLeftButtonUp;
            pmrp.TouchDown += new EventHandler<TouchEventArgs>(Pmrp_MouseLeftButtonUp);
            gdpayMethodWrapChildrenAddVoid(pmrp);
            spZHAOLINGOrspSurplus(true);
        }


        #endregion

        #endregion
    }
}
