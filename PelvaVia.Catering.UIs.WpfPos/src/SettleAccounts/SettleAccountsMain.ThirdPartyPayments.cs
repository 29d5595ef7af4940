/*
 * Handles the third-party payment channels of the settle-accounts window. Success handlers turn a
 * PaySuccessfulEventArgs result into a PayMethodResultPanel placed in payMethodWrap. Close-button
 * handlers reverse that payment through the channel's service, a refund window or a card-cancel
 * call, then remove the panel. After a panel is added or removed, the code calls Change() and then
 * SavePayment(), and a full removal then passes the pmid to CannelPayment. Refund amounts are
 * sized from dChaoE and dShangQianJE, and the CancelAll methods go over the panels to reverse
 * matching prepaid trades when the whole payment is dropped.
 */
using Newtonsoft.Json;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Service.Payment;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using PelvaVia.Catering.Service.Member;
using PelvaVia.Catering.UIs.WpfPos.FastFood;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Payment.ShanHui;
using PelvaVia.Catering.Models.Payment.WeiShengHuo;
using System.Net.Sockets;
using System.Windows.Threading;
using PelvaVia.Catering.Service;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    public partial class SettleAccountsMain : Window, IPluginHost
    {
        /// <summary>
        /// Repeals a coupon that was verified on its own. The panel supplies the deal id
        /// (dporderid) and the coupon code (MobilePayTradeNo), which are sent with repeal = true
        /// and cashier_id -1. biz_id is built from the bill number only when Public.yzorwsh equals
        /// JIEKOU_HANGUP; otherwise it is an empty string.
        /// </summary>
        private void WeiShengHuoCouponCloseButtonClick(object sender)
        {
            #region 删除界面节点数据及单独核销券
            // The sender must be the close Border, whose parent Grid sits directly inside the
            // PayMethodResultPanel. Any other layout makes this cast throw.
            Grid g1 = (Grid)((Border)sender).Parent;
            PayMethodResultPanel pamp = new PayMethodResultPanel();
            pamp = g1.Parent as PayMethodResultPanel;
            // This single-pmid list is handed to CannelPayment only after a successful repeal.
            List<Int32> listtt = new List<Int32>();
            listtt.Add(pamp.PayMethodModel.pmid);
            GatewayModel<UseCouponModel> response = new WeiShengHuoCouponService().UseCouponCode(new UseCouponCodeClass()
            {
                deal_id = pamp.dporderid,
                coupon_code = pamp.MobilePayTradeNo,
                cashier_id = -1,
                repeal = true,
                biz_id = Public.yzorwsh == (int)JiekouProject.JIEKOU_HANGUP ? WindowCommon.GetBizid(SAM_MenuModel.billno): ""
            });
            // All three checks must pass: a response exists, code is "0", and repeal_result reads
            // SUCCESS. ToUpper lets "success" or "Success" match as well.
            if (response != null && response.code == "0" && response.list.res.repeal_result.ToUpper() == "SUCCESS")
            {
                // The used coupon is dropped from UsedCqpList before the panel goes, so the coupon
                // list never keeps an entry whose panel is gone.
                UsedCqpList.Remove(pamp.couponsused);
                payMethodWrapChildrenRemoveVoid(pamp);
                WriteLog(string.Format("移除微生活单独核销券支付方式，操作人：{0},订单号：{1}", Public.LoginNo, pamp.MobilePayTradeNo));
                // Order after removal: refresh the table menu, recompute totals with Change,
                // persist with SavePayment, and only then cancel the pmid.
                CRM1002802CloseGetMenuByTable();
                Change();
                SavePayment();
                CannelPayment(listtt);
            }
            else
            {
                // On failure the panel stays in place. The service message is shown, or a null
                // message if no response came back.
                new MsgBox(System.Windows.Application.Current.TryFindResource("str_Systemnote").ToString(), response?.msg).ShowDialog();
            }
            #endregion
        }
        /// <summary>
        /// Any PayMsg is toasted first, whether the result is a cancel or a success. A cancel only
        /// sets IsCanBack; a success builds a panel from the sender's PmModel.
        /// </summary>
        private void MeiTuanShanHui_PayWindowSuccessful(object sender, PaySuccessfulEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(e.PaySuccessfulResult.PayMsg))
                {
                    Toast.makeText(mainGrid, e.PaySuccessfulResult.PayMsg).show();
                }
                if (e.PaySuccessfulResult.IsCancel)
                {
                    IsCanBack = true;
                }
                else
                {
                    // The sender has to be a PayWindowSource. Otherwise the as-cast gives null,
                    // PmModel throws, and the catch sets IsCanBack and logs.
                    payment pm = (sender as PayWindowSource).PmModel;
                    PayMethodResultPanel PmRP = new PayMethodResultPanel();
                    PmRP.PayMethodResultText = pm.pmname;

                    PmRP.IsNeedSaveLocal = true;
                    PmRP.PayMethodModel = pm;
                    PmRP.MobilePayTradeNo = e.PaySuccessfulResult.TradeNo;
                    PmRP.PayAmount = e.PaySuccessfulResult.PayMoney;
                    PmRP.StoredPay = e.PaySuccessfulResult.StoredPay;
                    // dporderid holds the member phone for this channel. The close handler later
                    // passes it as the second argument of OrderRefund.
                    PmRP.dporderid = e.PaySuccessfulResult.MemberPhone;
                    PmRP.CloseButtonClick += MeiTuanShanHui_CloseButtonClick;
                    PayMethodResultPanelSetRemarkAndTime(msgStrsTmp, PmRP);
                    // Count - 3 keeps the last three children of payMethodWrap after the new
                    // panel. For example, with 5 children the panel is inserted at index 2.
                    payMethodWrap.Children.Insert(payMethodWrap.Children.Count - 3, PmRP);
                    payMethodWrapScrollViewer.ScrollToBottom();
                    payOk = true;

                    Label lbPayMethodName = PmRP.FindName("lbPayMethodName") as Label;
                    lbPayMethodName.Content = pm.pmname;
                    Label lbZHAOLING = PmRP.FindName("lbZHAOLING") as Label;
                    // lbZHAOLING may be missing from the panel, so it is hidden only when found.
                    // lbPayMethodName and txtCASH are assumed to exist.
                    if (lbZHAOLING != null)
                    {
                        lbZHAOLING.Visibility = Visibility.Hidden;
                    }
                    TextBox txtNewInput = PmRP.FindName("txtCASH") as TextBox;
                    txtNewInput.BorderThickness = new Thickness(0);
                    //金额更新
                    Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        // This block is queued with BeginInvoke, so it runs after the handler
                        // returns. The text, totals and save all happen in that later pass.
                        txtNewInput.Focusable = false;
                        txtNewInput.IsReadOnly = true;
                        // The "f2" format shows two decimals, so 12.5 displays as "12.50".
                        txtNewInput.Text = e.PaySuccessfulResult.PayMoney.ToString("f2");
                        Change();
                        this.SavePayment();
                    }));
                }
            }
            catch (Exception ex)
            {
                // Any exception re-enables going back and is logged with its message, stack trace
                // and inner exception.
                IsCanBack = true;
                WriteLog("MeiTuanShanHui_PayWindowSuccessful出错" + ex.Message + ex.StackTrace + ex.InnerException);
            }
        }
        /// <summary>
        /// Asks for confirmation through MobilPayCancel. The refund is sent only when OnSuccessed
        /// reports true. The delegate is attached before ShowDialog so it is in place while the
        /// dialog is open.
        /// </summary>
        private void MeiTuanShanHui_CloseButtonClick(object sender, EventArgs e)
        {
            //退款窗体
            try
            {
                MobilPayCancel mobilPayCancel = new MobilPayCancel() { Owner = this, ShowInTaskbar = false };
                mobilPayCancel.OnSuccessed += delegate (bool IsCancel)
                {
                    if (IsCancel)
                    {
                        Grid g1 = (Grid)((Border)sender).Parent;
                        PayMethodResultPanel pamp = new PayMethodResultPanel();
                        pamp = g1.Parent as PayMethodResultPanel;
                        // Refunds the full PayAmount as a two-decimal string, using the trade
                        // number, the stored dporderid and the current bill number.
                        ShanHuiModel<OrderRefundModel> response = new ShanHuiService().OrderRefund(pamp.MobilePayTradeNo, pamp.dporderid, SAM_MenuModel.billno, pamp.PayAmount.ToString("f2"));
                        // Only a refundStatus of 1 counts as refunded. Any other status, a non-"0"
                        // code or no response keeps the panel and shows a resource message on top.
                        if (response != null && response.code == "0" && response.data.data.refundStatus == 1)
                        {
                            payMethodWrapChildrenRemoveVoid(pamp);
                            WriteLog(String.Format("移除美团闪惠支付方式，操作人：{0},订单号：{1}", Public.LoginNo, pamp.MobilePayTradeNo));                                
                            Change();
                            SavePayment();
                            // The pmid is cancelled last, after the panel is removed and the
                            // totals are saved.
                            CannelPayment(new List<int>() { pamp.PayMethodModel.pmid });
                        }
                        else
                        {
                            new MsgBox(System.Windows.Application.Current.TryFindResource("shanhui_msg_2").ToString(), Application.Current.TryFindResource("shanhui_msg_11").ToString()) { Topmost = true }.ShowDialog();
                        }
                    }
                };
                mobilPayCancel.ShowDialog();
            }
            catch (Exception ex)
            {
                WriteLog("pmrp_CloseButtonClick出错" + ex.Message + ex.StackTrace + ex.InnerException);
            }
        }
        /// <summary>
        /// Here a PayMsg on a result that is not a cancel means the payment failed. The handler
        /// toasts the message, sets IsCanBack and builds no panel.
        /// </summary>
        private void ICBCPay_PayWindowSuccessful(object sender, PaySuccessfulEventArgs e)
        {
            try
            {
                if (e.PaySuccessfulResult.IsCancel)//支付取消
                {
                    if (!string.IsNullOrEmpty(e.PaySuccessfulResult.PayMsg)) Toast.makeText(mainGrid, e.PaySuccessfulResult.PayMsg).show();
                    IsCanBack = true;
                }
                else
                {
                    if (!string.IsNullOrEmpty(e.PaySuccessfulResult.PayMsg))//支付不成功
                    {
                        Toast.makeText(mainGrid, e.PaySuccessfulResult.PayMsg).show();
                        IsCanBack = true;
                    }
                    else
                    {
                        payment pm = (sender as PayWindowSource).PmModel;
                        // A null PmModel returns early with IsCanBack set, so IsUsedCredit is not
                        // touched.
                        if (pm != null)
                        {
                            PayMethodResultPanel pmrp = new PayMethodResultPanel();
                            pmrp.PayMethodResultText = pm.pmname;
                            pmrp.IsNeedSaveLocal = true;
                            pmrp.PayMethodModel = pm;
                            pmrp.MobilePayTradeNo = e.PaySuccessfulResult.TradeNo;
                            pmrp.Serialid = e.PaySuccessfulResult.Serialid;
                            pmrp.CloseButtonClick += PmrpICBCPay_CloseButtonClick;
                            // payMethodChildrenInsertVoid places the panel, unlike the fixed Count
                            // - 3 insert used by the ShanHui handler.
                            payMethodChildrenInsertVoid(pmrp);
                            payOk = true;

                            Label lbPayMethodName = pmrp.FindName("lbPayMethodName") as Label;
                            lbPayMethodName.Content = pm.pmname;

                            // SetPayMethodlbZHAOLINGVoid handles the change label instead of the
                            // inline null check used by the ShanHui handler.
                            SetPayMethodlbZHAOLINGVoid(pmrp);

                            TextBox txtNewInput = pmrp.FindName("txtCASH") as TextBox;
                            txtNewInput.BorderThickness = new Thickness(0);
                            //金额更新
                            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                txtNewInput.Focusable = false;
                                txtNewInput.IsReadOnly = true;
                                // Unlike the ShanHui handler, the amount is shown with default
                                // ToString and no fixed decimals.
                                txtNewInput.Text = e.PaySuccessfulResult.PayMoney.ToString();
                                txtNewInput.IsReadOnly = true;
                                // PayAmount and originalamount both start at the paid amount.
                                // PayAmount can later shrink after partial refunds, while
                                // originalamount is what the refund window receives.
                                pmrp.PayAmount = e.PaySuccessfulResult.PayMoney;
                                pmrp.originalamount = e.PaySuccessfulResult.PayMoney;
                                // StoredPay is derived from the payment method and amount by
                                // GetStoredPayTmp and is set before Change recomputes totals.
                                pmrp.StoredPay = GetStoredPayTmp(pmrp.PayMethodModel, pmrp.PayAmount);
                                Change();
                                this.SavePayment();
                                // Runs after the save. It uses pm.automaticpayment and the two
                                // resource messages to decide whether to trigger the checkout
                                // confirm when nothing is owed.
                                CheckdShangQianJEBtnOkPayMethodClick(pm.automaticpayment, Application.Current.TryFindResource("str_ICBCEpaymentissuedsuccessfullyandtheoutstandingamountis0Clicktheconfirmationbuttonautomatically").ToString(), Application.Current.TryFindResource("str_ICBCEpaymentcannotbedirectlysettledandtheoutstandingamountis").ToString());
                            }));
                        }
                        else
                        {
                            IsCanBack = true;
                            return;
                        }
                        // Set straight away, before the queued amount block runs.
                        IsUsedCredit = true;
                    }
                }
            }
            catch (Exception ex)
            {
                IsCanBack = true;
                WriteLog("ICBCPay_PayWindowSuccessful出错" + ex.Message + ex.StackTrace + ex.InnerException);
            }
        }
        /// <summary>
        /// Uses the same confirm-then-act pattern. On true, the panel is resolved from the sender's
        /// parents and the refund work is handed to PmrpICBCPayCloseClick.
        /// </summary>
        private void PmrpICBCPay_CloseButtonClick(object sender, EventArgs e)
        {
            try
            {
                MobilPayCancel mobilPayCancel = new MobilPayCancel() { Owner = this, ShowInTaskbar = false };
                mobilPayCancel.OnSuccessed += delegate (bool IsCancel)
                {
                    if (IsCancel)
                    {
                        Grid g1 = (Grid)((Border)sender).Parent;
                        PayMethodResultPanel pamp = new PayMethodResultPanel();
                        pamp = g1.Parent as PayMethodResultPanel;
                        PmrpICBCPayCloseClick(pamp);
                    }
                };
                mobilPayCancel.ShowDialog();
            }
            catch (Exception ex)
            {
                WriteLog("PmrpICBCPay_CloseButtonClick出错" + ex.Message + ex.StackTrace + ex.InnerException);
            }
        }

        /// <summary>
        /// 工行E支付退款
        /// </summary>
        private void PmrpICBCPayCloseClick(PayMethodResultPanel pamp)
        {
            payment pmToRemove = pamp.PayMethodModel;
            List<Int32> listtt = new List<Int32>();
            listtt.Add(pmToRemove.pmid);
            PaymentType paymentType = PaymentType.ICBC_Epay;
            double transAmount = 0;
            // Refund sizing: the whole PayAmount is refunded when it does not exceed dChaoE, or
            // when dShangQianJE is positive. Otherwise only dChaoE is refunded. Example: PayAmount
            // 50, dChaoE 20 and dShangQianJE 0 give transAmount 20.
            if (pamp.PayAmount <= dChaoE || dShangQianJE > 0)
            {
                transAmount = pamp.PayAmount;
            }
            else
            {
                // A dChaoE of exactly 0 falls back to refunding the full PayAmount.
                if (dChaoE == 0)
                {
                    transAmount = pamp.PayAmount;
                }
                else if (pamp.PayAmount - dChaoE <= 0)
                {
                    transAmount = pamp.PayAmount;
                }
                else
                {
                    transAmount = dChaoE;
                }
            }
            double Refundreceiptamount = 0;
            // The refund window gets the paid method, the trade number, originalamount, a fresh
            // trade number from CreateTradeNo (ICBC_Epay with "000"), transAmount and the table
            // number. It is owned by this window and kept off the taskbar.
            MobilPayRefundWindow mprw = new MobilPayRefundWindow(pmToRemove, pamp.MobilePayTradeNo, pamp.originalamount, PublicClass.CreateTradeNo(paymentType, "000"), transAmount, FastFoodClass.KCtableNo, "", "") { Owner = this, Background = { Opacity = 0.2 }, ShowInTaskbar = false };
            // Captures the amount the window reports as refunded. It is later converted to
            // hundredths and taken off StoredPay.
            mprw.OnSuccessed += delegate (double Refundreceipt_amount)
            {
                Refundreceiptamount = Refundreceipt_amount;
            };
            // Changes are applied only when the dialog returns true. Cancelling the window leaves
            // the panel and totals untouched.
            if ((bool)mprw.ShowDialog())
            {
                bool IsRemove = false;
                // Partial refund example: PayAmount 50 and transAmount 20 leave 30.00. A reported
                // refund of 20 cuts StoredPay by 2000. StoredPay is then kept between 0 and 3000,
                // which is the remaining amount in hundredths.
                if (pamp.PayAmount > transAmount)
                {
                    // Rounding to two places with AwayFromZero stops floating-point leftovers from
                    // the subtraction showing in the amount field.
                    pamp.PayAmount =Math.Round(pamp.PayAmount - transAmount, 2, MidpointRounding.AwayFromZero);
                    pamp.StoredPay = pamp.StoredPay - Convert.ToInt32(Refundreceiptamount * 100);
                    if (pamp.StoredPay < 0) pamp.StoredPay = 0;
                    if (pamp.StoredPay > Convert.ToInt32(pamp.PayAmount * 100)) pamp.StoredPay = Convert.ToInt32(pamp.PayAmount * 100);
                    TextBox txtNewInput = pamp.FindName("txtCASH") as TextBox;
                    if (txtNewInput != null)
                    {
                        txtNewInput.Text = pamp.PayAmount.ToString("F2");
                    }
                    // A remainder below 0.005 rounds to 0. The panel is then removed as if fully
                    // refunded.
                    if (pamp.PayAmount == 0)
                    {
                        payMethodWrapChildrenRemoveVoid(pamp);
                        IsRemove = true;
                    }
                    else
                    {
                        // A partial refund posts a refund record flagged true with transAmount and
                        // keeps the panel. A full removal records through
                        // payMethodWrapChildrenRemoveVoid instead.
                        PostinsertRefundRecordVoid(pamp, true, transAmount);
                        PostUpdatePaymentList();
                    }
                }
                else
                {
                    payMethodWrapChildrenRemoveVoid(pamp);
                    IsRemove = true;
                }
                // The log line is written whether the refund was partial or full.
                WriteLog(String.Format(Application.Current.TryFindResource("str_0removedICBCEpayment1").ToString(), Public.LoginNo, pamp.MobilePayTradeNo));
                Change();
                this.SavePayment();
                // CannelPayment runs only on full removal, so a partly refunded payment stays
                // active.
                if (IsRemove)
                {
                    CannelPayment(listtt);
                }
            }
        }
        /// <summary>
        /// Uses the same confirmation flow as the other close buttons, then delegates to
        /// PmrpDalberexPayCloseClick with the panel found from the sender's parents.
        /// </summary>
        private void PmrpDalberexPay_CloseButtonClick(object sender, EventArgs e)
        {
            try
            {
                MobilPayCancel mobilPayCancel = new MobilPayCancel() { Owner = this, ShowInTaskbar = false };
                mobilPayCancel.OnSuccessed += delegate (bool IsCancel)
                {
                    if (IsCancel)
                    {
                        Grid g1 = (Grid)((Border)sender).Parent;
                        PayMethodResultPanel pamp = new PayMethodResultPanel();
                        pamp = g1.Parent as PayMethodResultPanel;
                        PmrpDalberexPayCloseClick(pamp);
                    }
                };
                mobilPayCancel.ShowDialog();
            }
            catch (Exception ex)
            {
                WriteLog("PmrpICBCPay_CloseButtonClick出错" + ex.Message + ex.StackTrace + ex.InnerException);
            }
        }
        /// <summary>
        /// 奥米退款
        /// </summary>
        /// <param name="pamp"></param>
        private void PmrpDalberexPayCloseClick(PayMethodResultPanel pamp)
        {
            payment pmToRemove = pamp.PayMethodModel;
            double transAmount = 0;
            // Uses the same first checks as the ICBC refund: the full amount is refunded when it
            // fits within dChaoE, or when dShangQianJE is positive.
            if (pamp.PayAmount <= dChaoE || dShangQianJE > 0)
            {
                transAmount = pamp.PayAmount;
            }
            else
            {
                if (dChaoE == 0)
                {
                    transAmount = pamp.PayAmount;
                }
                else if (pamp.PayAmount - dChaoE <= 0)
                {
                    transAmount = pamp.PayAmount;
                }
                else
                {
                    // For the Dalberex channel, the yifubao and wechat passages are always refunded in
                    // full even when the bill is overpaid. Every other case refunds only dChaoE.
                    if (pamp.PayMethodModel.pmid == (int)PaymentCode.Dalberex)
                    {
                        if (pamp.passages == (int)DalberexPayType.yifubao || pamp.passages == (int)DalberexPayType.wechat)
                            transAmount = pamp.PayAmount;
                        else
                            transAmount = dChaoE;
                    }
                    else
                    {
                        transAmount = dChaoE;
                    }
                    
                }

            }
            
            // Plugins are loaded before the Dalberex refund panel is built, and the refund continues
            // from that panel.
            LoadPlugins();
            // This method only sizes transAmount. No removal, Change, SavePayment or CannelPayment
            // happens here; the panel receives the bill number and paysubchannel along with the
            // amount.
            LoadDalberexRefundpayFunctionPanel(pamp, pmToRemove, pamp.MobilePayTradeNo, SAM_MenuModel.billno, transAmount, pamp.paysubchannel);
        }

        /// <summary>
        /// 支付项目删除方法
        /// </summary>
        private void payMethodWrapChildrenRemoveVoid(PayMethodResultPanel pamp)
        {
            // The refund record is posted with false and no amount, unlike the partial-refund call
            // that passes true and transAmount. The panel is then detached and the payment list is
            // posted.
            PostinsertRefundRecordVoid(pamp, false);
            payMethodWrap.Children.Remove(pamp);
            PostUpdatePaymentList();
        }

        private void payWrapChildrenRemoveMemberVoid(MemberCardPayResultPanel pamp)
        {
            // When fanjieflag is 1, one refund item is built for each member-card part, all with
            // pmtype 2. The parts are credit (Pmid1001), coupons (Pmid1002), balance (Pmid1003)
            // and dish coupons (Pmid802).
            if (pamp.PaySuccessfulResultInfo.fanjieflag == 1)
            {
                List<insertRefundRecorditem> items = new List<insertRefundRecorditem>();
                // The test is >= 0, so a part worth 0 still adds an item. Only negative parts are
                // skipped.
                if (pamp.PaySuccessfulResultInfo.CashForCredit >= 0)
                {
                    items.Add(new insertRefundRecorditem()
                    {
                        passages = pamp.PaySuccessfulResultInfo.passages,
                        amount = pamp.PaySuccessfulResultInfo.CashForCredit,
                        pmid = PublicClass.Pmid1001,
                        pmtype = 2
                    });
                }
                if (pamp.PaySuccessfulResultInfo.CashForCoupons >= 0)
                {
                    items.Add(new insertRefundRecorditem()
                    {
                        passages = pamp.PaySuccessfulResultInfo.passages,
                        amount = pamp.PaySuccessfulResultInfo.CashForCoupons,
                        pmid = PublicClass.Pmid1002,
                        pmtype = 2
                    });
                }
                if (pamp.PaySuccessfulResultInfo.CashForBalance >= 0)
                {
                    items.Add(new insertRefundRecorditem()
                    {
                        passages = pamp.PaySuccessfulResultInfo.passages,
                        amount = pamp.PaySuccessfulResultInfo.CashForBalance,
                        pmid = PublicClass.Pmid1003,
                        pmtype = 2
                    });
                }
                if (pamp.PaySuccessfulResultInfo.CashForDishesCoupons >= 0)
                {
                    items.Add(new insertRefundRecorditem()
                    {
                        passages = pamp.PaySuccessfulResultInfo.passages,
                        amount = pamp.PaySuccessfulResultInfo.CashForDishesCoupons,
                        pmid = PublicClass.Pmid802,
                        pmtype = 2
                    });
                }
                // items is empty only when all four parts are negative. In that case nothing is
                // posted.
                if (items.Count > 0)
                {
                    // Posts the items against the bill with type 2, the member's name, card
                    // number, phone, grade and the preview biz_id.
                    BasicsStaticInformationClass.PostinsertRefundRecord(items, SAM_MenuModel.billno, 2,"" ,"", "",
                        pamp.PaySuccessfulResultInfo.MemberName, pamp.PaySuccessfulResultInfo.CardNumber,
                        pamp.PaySuccessfulResultInfo.MemberPhone, pamp.PaySuccessfulResultInfo.MemberGradeName, pamp.PaySuccessfulResultInfo.DealPreviewBizContent.biz_id, "");
                }
            }

            //移除缓存的券数据
            if (pamp.PaySuccessfulResultInfo != null)
            {
                // Clears the cached coupon data for this card number under Public.backgroundType.
                // This runs whether or not refund items were posted.
                getfromWindowFlagClass.RemovestaticDictionaryCnoCoupon(Public.backgroundType, pamp.PaySuccessfulResultInfo.CardNumber);
            }
            // The panel is detached before the payment list is posted, so the post follows the
            // removal.
            payMethodWrap.Children.Remove(pamp);
            PostUpdatePaymentList();
        }

        /// <summary>
        /// 取消支付时撤单已预支付的建行
        /// </summary>
        /// <returns></returns>
        private bool CancelAllICBCPay()
        {
            // The result starts as true. It becomes false on the first reject whose msg is not
            // "0", or on any exception.
            bool response = true;
            try
            {
                CouponCancelRequest req = new CouponCancelRequest();
                foreach (var item in payMethodWrap.Children)
                {
                    if (item is PayMethodResultPanel)
                    {
                        var pmrp = item as PayMethodResultPanel;
                        // Only panels whose pmid equals Ccb_QR and that carry a non-empty trade
                        // number are rejected. Other panels are skipped.
                        if (pmrp != null && pmrp.MobilePayTradeNo != null && pmrp.PayMethodModel.pmid == (int)PaymentCode.Ccb_QR && pmrp.MobilePayTradeNo.Length > 0)
                        {
                            string result;
                            string msg;
                            // reject_amt is PayAmount times 100 as a string, so 12.5 becomes
                            // "1250". The trade number is used as both out_trade_no and reject_no.
                            Api.ICBCQrcodeReject(new ICBCePayQrcodeRejectRequest()
                            {
                                out_trade_no = pmrp.MobilePayTradeNo,
                                reject_amt = (pmrp.PayAmount * 100).ToString(),
                                reject_no = pmrp.MobilePayTradeNo
                            }, out result, out msg, true);
                            // The first failure breaks the loop, so panels after it are not
                            // rejected and the caller gets false.
                            if (msg != "0")//0：成功
                            {

                                response = false;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog("CancelAllICBCPay出错" + ex.Message + ex.StackTrace + ex.InnerException);
                response = false;
            }
            return response;
        }
        /// <summary>
        /// 闪充支付通知
        /// </summary>
        private void QuickCharge_PayWindowSuccessful(object sender, PaySuccessfulEventArgs e)
        {
            // The whole handler runs through Dispatcher.Invoke, so it executes on the UI thread
            // while the raising thread waits. The amount block inside is still queued later with
            // BeginInvoke.
            Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    // A cancel toasts any message and sets IsCanBack. A result that is not a
                    // cancel but has a PayMsg is treated as a failed payment.
                    if (e.PaySuccessfulResult.IsCancel)//支付取消
                    {
                        if (!string.IsNullOrEmpty(e.PaySuccessfulResult.PayMsg)) Toast.makeText(mainGrid, e.PaySuccessfulResult.PayMsg).show();
                        IsCanBack = true;
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(e.PaySuccessfulResult.PayMsg))//支付不成功
                        {
                            Toast.makeText(mainGrid, e.PaySuccessfulResult.PayMsg).show();
                            IsCanBack = true;
                        }
                        else
                        {
                            payment pm = (sender as PayWindowSource).PmModel;
                            if (pm != null)
                            {
                                PayMethodResultPanel pmrp = new PayMethodResultPanel();
                                pmrp.PayMethodResultText = pm.pmname;
                                pmrp.IsNeedSaveLocal = true;
                                pmrp.PayMethodModel = pm;
                                pmrp.MobilePayTradeNo = e.PaySuccessfulResult.TradeNo;
                                pmrp.Serialid = e.PaySuccessfulResult.Serialid;
                                // The card number is kept on the panel alongside the trade number
                                // and Serialid.
                                pmrp.QucikCardNo = e.PaySuccessfulResult.CardNumber;
                                pmrp.CloseButtonClick += PmrpQuickCharge_CloseButtonClick;
                                payMethodChildrenInsertVoid(pmrp);
                                payOk = true;

                                Label lbPayMethodName = pmrp.FindName("lbPayMethodName") as Label;
                                lbPayMethodName.Content = pm.pmname;

                                SetPayMethodlbZHAOLINGVoid(pmrp);

                                TextBox txtNewInput = pmrp.FindName("txtCASH") as TextBox;
                                txtNewInput.BorderThickness = new Thickness(0);
                                //金额更新
                                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    txtNewInput.Focusable = false;
                                    txtNewInput.IsReadOnly = true;
                                    txtNewInput.Text = e.PaySuccessfulResult.PayMoney.ToString();
                                    txtNewInput.IsReadOnly = true;
                                    pmrp.PayAmount = e.PaySuccessfulResult.PayMoney;
                                    pmrp.originalamount = e.PaySuccessfulResult.PayMoney;
                                    // As with the ICBC path, StoredPay comes from GetStoredPayTmp
                                    // before totals are recomputed and saved.
                                    pmrp.StoredPay = GetStoredPayTmp(pmrp.PayMethodModel, pmrp.PayAmount);
                                    Change();
                                    this.SavePayment();
                                    CheckdShangQianJEBtnOkPayMethodClick(pm.automaticpayment, Application.Current.TryFindResource("str_Instantchargecardpaymentissuccessfultheamountstillowedis0automaticclickconfirmationcheckoutbutton").ToString(), Application.Current.TryFindResource("str_Paymentcannotbedirectlysettledandtheoutstandingamountis").ToString());
                                }));
                            }
                            else
                            {
                                IsCanBack = true;
                                // This return leaves only the dispatched lambda. IsUsedCredit
                                // stays unset.
                                return;
                            }
                            // Set as soon as the panel is inserted, ahead of the queued amount
                            // update.
                            IsUsedCredit = true;
                        }
                    }

                }
                catch (Exception ex)
                {
                    IsCanBack = true;
                    WriteLog("QuickCharge_PayWindowSuccessful出错" + ex.Message + ex.StackTrace + ex.InnerException);
                }
            })
            );

        }
        /// <summary>
        /// After confirmation, the card deal is cancelled by its trade number. If IsSuccess comes
        /// back false, nothing is shown and the panel stays.
        /// </summary>
        private void PmrpQuickCharge_CloseButtonClick(object sender, EventArgs e)
        {
            try
            {
                MobilPayCancel mobilPayCancel = new MobilPayCancel() { Owner = this, ShowInTaskbar = false };
                mobilPayCancel.OnSuccessed += delegate (bool IsCancel)
                {
                    if (IsCancel)
                    {
                        Grid g1 = (Grid)((Border)sender).Parent;
                        PayMethodResultPanel pamp = new PayMethodResultPanel();
                        pamp = g1.Parent as PayMethodResultPanel;
                        List<Int32> listtt = new List<Int32>();
                        listtt.Add(pamp.PayMethodModel.pmid);
                        bool IsSuccess;
                        string Msg;
                        Api.CardDealCancel(pamp.MobilePayTradeNo, out IsSuccess, out Msg);
                        if (IsSuccess)
                        {
                            // On success the panel is removed, logged, recomputed, saved and its
                            // pmid cancelled, in that order.
                            payMethodWrapChildrenRemoveVoid(pamp);
                            WriteLog(String.Format(Application.Current.TryFindResource("str_0removedinstantchargecardspending1").ToString(), Public.LoginNo, pamp.MobilePayTradeNo));
                            Change();
                            this.SavePayment();
                            CannelPayment(listtt);
                            // When the method's fanjieflag is 1 and FanjieRefundlastOneBool is
                            // set, the checkout check runs again with automaticpayment 0 and empty
                            // messages.
                            if (pamp.PayMethodModel.fanjieflag == 1&& FanjieRefundlastOneBool)
                            {
                                CheckdShangQianJEBtnOkPayMethodClick(0, "", "");
                            }
                        }
                    }
                };
                mobilPayCancel.ShowDialog();
            }
            catch (Exception ex)
            {
                WriteLog("PmrpQuickCharge_CloseButtonClick出错" + ex.Message + ex.StackTrace + ex.InnerException);
            }
        }

        /// <summary>
        /// 取消支付时撤单已预支付的快充卡
        /// </summary>
        /// <returns></returns>
        private bool CancelAllQuickChargePay()
        {
            // response also serves as the out flag of CardDealCancel. The first failed cancel
            // returns false at once, an exception returns false, and getting through every panel
            // returns true.
            bool response = true;
            try
            {
                CouponCancelRequest req = new CouponCancelRequest();
                foreach (var item in payMethodWrap.Children)
                {
                    if (item is PayMethodResultPanel)
                    {
                        var pmrp = item as PayMethodResultPanel;

                        // Panels are matched by pmtype equal to KUAICHONG_TYPE_ID and a non-empty
                        // trade number, not by a specific pmid.
                        if (pmrp != null && pmrp.MobilePayTradeNo != null && pmrp.PayMethodModel.pmtype == PublicClass.KUAICHONG_TYPE_ID && pmrp.MobilePayTradeNo.Length > 0)
                        {
                            string Msg;
                            Api.CardDealCancel(pmrp.MobilePayTradeNo, out response, out Msg);
                            if (!response)
                            {
                                return response;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog("CancelAllQuickChargePay出错" + ex.Message + ex.StackTrace + ex.InnerException);
                response = false;
            }
            return response;
        }
    }
}
