/*
 * Undoes payments already entered on the settlement screen and builds the member-card payment
 * request. Each payment appears as a panel in payMethodWrap. The CancelAll methods walk those
 * panels, filter by payment type, call a cancel or refund service for each match, and fold the
 * results into one bool. The close-button handlers open confirmation or refund dialogs, then
 * shrink or remove the panel and call Change(false), SavePayment and CannelPayment. DoMemberPay
 * gathers every panel into a MemberPayParms and opens MemberPayValidWindow, whose result event
 * continues checkout. The code shares form state such as SAM_MenuModel, mobilePayBackState,
 * dChaoE, PayAmount and deposit_amount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Diagnostics;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.BusinessMethodService;
using intelligenceTypeLibrary;
using System.Windows.Threading;
using ElectronicScale;
using PelvaVia.Catering.UIs.WpfPos.FastFood;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Service.Member;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.MobilePay;
using PelvaVia.Catering.Service.Payment;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.RefundWindow;
using System.Windows.Media.Effects;
using PelvaVia.Catering.Licenses;
using PelvaVia.Catering.UpdateHelper;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.PosInfos;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using PelvaVia.Catering.Models.Payment.WeiShengHuo;
using PelvaVia.Catering.Models.Payment.ShanHui;
using System.Xml.Serialization;
using System.IO.Ports;
using System.Windows.Media.Animation;
using System.Net.Sockets;
using System.Windows.Interop;
using System.Windows.Media.TextFormatting;
using Newtonsoft.Json;
using System.IO.Ports;
using static PelvaVia.Catering.Commons.Public;
using System.Windows.Controls.Primitives;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using System.Net.NetworkInformation;
using System.Windows.Threading;


namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    /// <summary>
    /// SettleAccountsMain.xaml 的交互逻辑
    /// </summary>
    public partial class SettleAccountsMain : Window, IPluginHost
    {
        #region 移动支付退款-11-带

        /// <summary>
        /// 取消所有的移动支付
        /// </summary>
        /// <returns></returns>
        private bool CancelAllMobilePay()
        {
            // Starts true and is only ever set to false, so with no matching panels the method
            // returns true.
            bool Isok = true;
            try
            {
                // Only PayMethodResultPanel children are considered; other children of the wrap
                // panel are skipped.
                foreach (object Children in this.payMethodWrap.Children)
                {
                    if (Children is PayMethodResultPanel)
                    {
                        PayMethodResultPanel pmrp2 = Children as PayMethodResultPanel;
                        // A panel qualifies only with a non-empty MobilePayTradeNo and pmtype
                        // equal to MOBILE_TYPE_ID.
                        if (pmrp2 != null && pmrp2.MobilePayTradeNo != null && pmrp2.MobilePayTradeNo.Length > 0 && pmrp2.PayMethodModel.pmtype == PublicClass.MOBILE_TYPE_ID)
                        {
                            // Each panel's full PayAmount is refunded. The refund request number
                            // is built from the pmid's payment type and the last three characters
                            // of the bill number. A bill number shorter than three characters
                            // makes Substring throw, which the catch turns into false. A failed
                            // panel does not stop the loop.
                            if (!this.MobilePayCancel(pmrp2.MobilePayTradeNo, pmrp2.PayAmount, pmrp2.PayMethodModel.pmid, PublicClass.CreateTradeNo(PaymentHelper.GetPmidPaymentType(new payment() { pmid = pmrp2.PayMethodModel.pmid }), SAM_MenuModel.billno.Substring(SAM_MenuModel.billno.Length - 3, 3))))
                            {
                                Isok = false;
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // An exception ends the loop, so panels after the failing one are not attempted,
                // and the method returns false.
                WriteLog("cancelAllMobilePay出错" + ex.Message + ex.StackTrace + ex.InnerException);
                Isok = false;
            }

            return Isok;
        }
        /// <summary>
        /// 移动支付取消
        /// </summary>
        /// <param name="out_trade_no">原订单号</param>
        /// <param name="refundAmount">退款金额</param>
        /// <param name="pmid">移动支付类型</param>
        /// <returns></returns>
        private bool MobilePayCancel(string out_trade_no, double refundAmount, int pmid, string Refundrequestno)
        {
            // Stays false when out_trade_no is null or empty, so nothing is called in that case.
            bool isok = false;
            try
            {
                if (!string.IsNullOrEmpty(out_trade_no))
                {
                    #region 退款
                    string respCode = "";
                    string respMsg = "";
                    string resultOut = "";
                    string dealid_Out = "";
                    double discount_amount_out = 0;

                    // pmid 2 maps to WeiXin, 1 to ZhiFuBao, and any other value to City. City has
                    // no branch below, so for those pmids the method returns false without a
                    // request.
                    PaymentType pmidPaymentType = pmid == 2 ? PaymentType.WeiXin : (pmid == 1 ? PaymentType.ZhiFuBao : PaymentType.City);

                    if (pmidPaymentType == PaymentType.ZhiFuBao)//支付宝
                    {
                        // This flag chooses between the direct Api.AlipayRefund request and the
                        // PayCenter route.
                        if (PublicClass.GetAliPaycenterBool())
                        {
                            AlipayRefundRequest AliRefun = new AlipayRefundRequest();
                            AliRefun.pay_type_info = 1;//第三方
                            AliRefun.out_trade_no = out_trade_no;
                            AliRefun.out_bill_no = SAM_MenuModel.billno;
                            // The bill number is used as both bill number and request number here,
                            // so Refundrequestno is used only on the PayCenter route.
                            AliRefun.out_request_no = SAM_MenuModel.billno;
                            AliRefun.refund_amount = refundAmount;
                            // The result comes straight from the Api call and is then logged with
                            // a localized template and the returned message.
                            isok = Api.AlipayRefund(AliRefun, out respCode, out respMsg, out resultOut, out dealid_Out, out discount_amount_out);
                            WriteLog(String.Format(Application.Current.TryFindResource("str_Alipaytransactioncanceled01").ToString(), isok ? Application.Current.TryFindResource("str_Succeeded").ToString() : Application.Current.TryFindResource("str_Failed").ToString(), respMsg));
                        }
                        else
                        {
                            // The refund amount is passed twice, once as the refund and once as
                            // the total, so this is a full refund of the given amount.
                            if (new PayCenter().PayRefund(out_trade_no, refundAmount, Refundrequestno, refundAmount, SAM_MenuModel.billno, 1, pmidPaymentType, out respCode, out respMsg, out resultOut, out dealid_Out, out discount_amount_out))
                            {
                                isok = true;
                            }
                            else
                            {
                                // isok is passed by ref, so the method returns whatever value this
                                // query call leaves in it after a failed refund.
                                Api.CenterPayRefundQueryVoid(out_trade_no, Refundrequestno, refundAmount, 1, pmidPaymentType, ref isok, ref respCode, ref respMsg, ref resultOut, ref dealid_Out, ref discount_amount_out);
                            }
                        }
                    }
                    else if (pmidPaymentType == PaymentType.WeiXin)//微信
                    {
                        if (PublicClass.GetWXPaycenterBool())
                        {
                            WeixinPayRefundRequest wexinPayrefund = new WeixinPayRefundRequest();
                            wexinPayrefund.pay_type_info = 1;//第三方
                            wexinPayrefund.out_bill_no = SAM_MenuModel.billno;
                            wexinPayrefund.out_trade_no = out_trade_no;
                            // The refund number reuses the original trade number.
                            wexinPayrefund.out_refund_no = out_trade_no;
                            // Amounts are sent as integer cents, so 12.50 becomes 1250. total_fee
                            // equals refund_fee, which makes it a full refund.
                            wexinPayrefund.total_fee = Convert.ToInt32(refundAmount * 100);
                            wexinPayrefund.refund_fee = Convert.ToInt32(refundAmount * 100);
                            isok = Api.WeixinPayRefund(wexinPayrefund, out respCode, out respMsg, out resultOut, out dealid_Out, out discount_amount_out);
                            WriteLog(String.Format(Application.Current.TryFindResource("str_WeChatpaymenttransactioncanceled01").ToString(), isok ? Application.Current.TryFindResource("str_Succeeded").ToString() : Application.Current.TryFindResource("str_Failed").ToString(), respMsg));
                        }
                        else
                        {
                            if (new PayCenter().PayRefund(out_trade_no, refundAmount, Refundrequestno, refundAmount, SAM_MenuModel.billno, 1, pmidPaymentType, out respCode, out respMsg, out resultOut, out dealid_Out, out discount_amount_out))
                            {
                                isok = true;
                            }
                            else
                            {
                                Api.CenterPayRefundQueryVoid(out_trade_no, Refundrequestno, refundAmount, 1, pmidPaymentType, ref isok, ref respCode, ref respMsg, ref resultOut, ref dealid_Out, ref discount_amount_out);
                            }
                        }
                    }
                    #endregion
                }

            }
            catch (Exception ex)
            {
                // Any exception is logged and reported as a failed refund.
                WriteLog("mobilePayCancel出错" + ex.Message + ex.StackTrace + ex.InnerException);
                isok = false;
            }

            return isok;
        }
        /// <summary>
        /// 取消所有的美团闪惠移动支付
        /// </summary>
        /// <returns></returns>
        private bool CancelAllMeiTuanShanHuiPay()
        {
            // As in CancelAllMobilePay, the result starts true and any failure turns it false.
            bool Isok = true;
            try
            {
                foreach (object Children in this.payMethodWrap.Children)
                {
                    if (Children is PayMethodResultPanel)
                    {
                        PayMethodResultPanel pmrp2 = Children as PayMethodResultPanel;
                        // Matches panels whose pmid equals Pmid21 and that carry a non-empty
                        // dporderid.
                        if (pmrp2 != null && pmrp2.dporderid != null && pmrp2.dporderid.Length > 0 && pmrp2.PayMethodModel.pmid == PublicClass.Pmid21)
                        {
                            // The amount is sent as text with two decimals, so 8.5 becomes "8.50".
                            // Success requires code "0" and refundStatus 1.
                            var data = new ShanHuiService().OrderRefund(pmrp2.MobilePayTradeNo, pmrp2.dporderid, SAM_MenuModel.billno, pmrp2.PayAmount.ToString("f2"), true);
                            // Any failed matching panel makes the result false, even if a later
                            // one succeeds.
                            if (!(data != null && data.code == "0" && data.data.data.refundStatus == 1)) //退单失败
                            {
                                Isok = false;
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // An exception stops the loop; later panels are not refunded and false is
                // returned.
                WriteLog("cancelAllMeiTuanShanHui出错" + ex.Message + ex.StackTrace + ex.InnerException);
                Isok = false;
            }

            return Isok;
        }
        /// <summary>
        /// 取消所有的微生活消费码移动支付
        /// </summary>
        /// <returns></returns>
        private bool CancelAllWeiShengHuoCouponPay()
        {
            // Same aggregation as the other CancelAll methods: true unless a matching panel fails
            // or an exception occurs.
            bool Isok = true;
            try
            {
                foreach (object Children in this.payMethodWrap.Children)
                {
                    if (Children is PayMethodResultPanel)
                    {
                        PayMethodResultPanel pmrp2 = Children as PayMethodResultPanel;
                        // Matches panels of pmtype MEMBERE_TYPE_ID that carry a non-empty
                        // dporderid; MobilePayTradeNo is sent as the coupon code.
                        if (pmrp2 != null && pmrp2.dporderid != null && pmrp2.dporderid.Length > 0 && pmrp2.PayMethodModel.pmtype == PublicClass.MEMBERE_TYPE_ID)
                        {
                            // repeal = true asks the service to reverse the coupon use. biz_id is
                            // filled only when yzorwsh equals CompanyDotId and is null otherwise.
                            var data = new WeiShengHuoCouponService().UseCouponCode(new UseCouponCodeClass { deal_id = pmrp2.dporderid, coupon_code = pmrp2.MobilePayTradeNo, cashier_id = -1, repeal = true, biz_id = Public.yzorwsh == (int)CommonPrices.CompanyDotId ? WindowCommon.GetBizid(SAM_MenuModel.billno) : null }, true);
                            // As with the ShanHui loop, any failed matching panel makes Isok false. A
                            // null list or repeal_result throws, and the catch then returns false.
                            if (!(data != null && data.code == "0" && data.list.res.repeal_result.ToUpper() == "SUCCESS")) //退单失败
                            {
                                Isok = false;
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // Logged, and the whole cancel is reported as failed.
                WriteLog("CancelAllWeiShengHuoCouponPay出错" + ex.Message + ex.StackTrace + ex.InnerException);
                Isok = false;
            }

            return Isok;
        }
        #endregion
        /// <summary>
        /// The sender is the Border inside a Grid whose parent is the panel. If the visual tree
        /// differs, a cast throws and the catch only logs it.
        /// </summary>
        private void PmrpMobilPay_CloseButtonClick(object sender, EventArgs e)
        {
            try
            {
                // The state is reset before the refund so that 99 or 98 below can only come from
                // this refund's window, through the OnSuccessed handler in MobilePayBackAmount.
                mobilePayBackState = -9527;
                #region 移动支付退款
                Grid sPanel = (Grid)(((Border)sender).Parent);
                PayMethodResultPanel pmrp = sPanel.Parent as PayMethodResultPanel;
                // re is 1 after a confirmed refund, 0 when a dialog was closed without confirming,
                // and -1 on an exception.
                int re = PmrpMobilPayCloseClickVoid(pmrp);

                MsgBox msg = null;
                // States 99 and 98 show the same title and first line with a different second
                // line; any other state shows no box.
                if (mobilePayBackState == 99)
                {
                    msg = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_BackAmountMessageTips_1").ToString(), 22, Application.Current.TryFindResource("str_BackAmountMessageTips_2").ToString(), 18, 1, MsgBoxButton.OkAndCancel);
                }
                else if (mobilePayBackState == 98)
                {
                    msg = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_BackAmountMessageTips_1").ToString(), 22, Application.Current.TryFindResource("str_BackAmountMessageTips_3").ToString(), 18, 1, MsgBoxButton.OkAndCancel);
                }
                if (msg != null)
                {
                    msg.Owner = this;
                    msg.ShowInTaskbar = false;
                    // When the user confirms, a second refund runs for pmrp.PayAmount, which by
                    // now is the panel's remaining amount. Any result other than 1 ends the
                    // handler before the step below.
                    if ((bool)msg.ShowDialog())
                    {
                        if (MobilePayBackAmount(pmrp, pmrp.PayAmount) != 1)
                        {
                            return;
                        }
                    }
                }
                // The follow-up pay-method click runs only when fanjieflag is 1,
                // FanjieRefundlastOneBool is set, dChaoE is at or below zero and the first refund
                // returned 1.
                if (pmrp.PayMethodModel.fanjieflag == 1)//溢出金额使用微信或者支付宝
                {
                    if (FanjieRefundlastOneBool)
                    {
                        if (dChaoE <= 0)
                        {
                            if (re == 1)
                                CheckdShangQianJEBtnOkPayMethodClick(0, "", "");
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                WriteLog("Pmrpm_CloseButtonClick出错" + ex.Message + ex.StackTrace + ex.InnerException);
            }
        }
        /// <summary>
        /// 移动支付退款1
        /// </summary>
        /// <param name="pmrp"></param>
        /// <returns></returns>
        private int PmrpMobilPayCloseClickVoid(PayMethodResultPanel pmrp)
        {
            // Stays 0 when the amount dialog is closed without confirming.
            int mobilePayResult = 0;
            bool IsPartBackPay = true;
            // Mobile panels with passages 7 or pmid 100005 are not offered a partial refund; the
            // dialog gets the whole amount.
            if (((pmrp.PayMethodModel.pmtype == PublicClass.MOBILE_TYPE_ID && pmrp.passages == 7) || ((pmrp.PayMethodModel.pmtype == PublicClass.MOBILE_TYPE_ID && pmrp.PayMethodModel.pmid == 100005))))
            {
                IsPartBackPay = false;
            }

            // The suggested amount is the full PayAmount unless partial refund is allowed and
            // dChaoE is non-zero; then it is the smaller of PayAmount and dChaoE. With PayAmount
            // 50, dChaoE 20 gives 20 and dChaoE 80 gives 50.
            var tk = new MobileRefundWindow(pmrp.PayMethodModel.pmname, pmrp.PayAmount, (!IsPartBackPay ? pmrp.PayAmount : (dChaoE == 0 ? pmrp.PayAmount : (pmrp.PayAmount < dChaoE ? pmrp.PayAmount : dChaoE))), IsPartBackPay);
            tk.Owner = this;
            if ((bool)tk.ShowDialog())
            {
                // Refunds whatever amount the user settled on in the dialog, not the suggested
                // one.
                mobilePayResult = MobilePayBackAmount(pmrp, tk.PayMoney);
            }

            return mobilePayResult;
        }
        /// <summary>
        /// 退款1.1
        /// </summary>
        /// <param name="pmrp"></param>
        /// <param name="backPayAmount"></param>
        /// <returns></returns>
        private int MobilePayBackAmount(PayMethodResultPanel pmrp, double backPayAmount)
        {
            // Returns 1 when the refund window confirms, 0 when it is closed without confirming,
            // and -1 on any exception, which is swallowed without logging.
            try
            {
                var pay = pmrp.PayMethodModel;
                PaymentType pmidPaymentType = PaymentHelper.GetPmidPaymentType(pay);
                double Refundreceiptamount = 0;
                // The original trade total passed to the refund window includes any deposit. For
                // example, originalamount 100 plus deposit_amount 20 gives 120.
                double tradeAmount = pmrp.originalamount;
                if (pmrp.deposit_amount != 0)
                {
                    tradeAmount += pmrp.deposit_amount;
                }
                // 退款

                MobilPayRefundWindow MobilPayRefundWin = new MobilPayRefundWindow(pay, pmrp.MobilePayTradeNo, tradeAmount, PublicClass.CreateTradeNo(pmidPaymentType, SAM_MenuModel.billno.Substring(SAM_MenuModel.billno.Length - 3, 3)), backPayAmount, SAM_MenuModel.billno, SAM_MenuModel.billid, pmrp.order_no);
                // The window above receives a new refund request number built from the payment
                // type and the last three bill-number characters, plus the bill id and order
                // number of this panel.
                MobilPayRefundWin.Owner = this;
                MobilPayRefundWin.Background.Opacity = 0.7;
                MobilPayRefundWin.ShowInTaskbar = false;
                // The window reports success through this event. The handler copies its back-state
                // into the form field read by the close handler and keeps the amount actually
                // refunded.
                MobilPayRefundWin.OnSuccessed += (double Refundreceipt_amount) =>
                {
                    mobilePayBackState = MobilPayRefundWin.mobliePayBackState;
                    Refundreceiptamount = Refundreceipt_amount;
                };
                if ((bool)MobilPayRefundWin.ShowDialog())
                {
                    bool bl = false;
                    // Refunding less than the panel holds counts as a partial refund; refunding
                    // the same or more removes the panel in the else branch.
                    if (pmrp.PayAmount > backPayAmount)
                    {
                        //部分退款
                        pmrp.PayAmount = Math.Round(pmrp.PayAmount - backPayAmount, 2, MidpointRounding.AwayFromZero);
                        // StoredPay is in cents and drops by the refunded receipt, then is capped
                        // at the new PayAmount. For example, PayAmount 50 with 20 refunded leaves
                        // 30; StoredPay 5000 minus 2000 gives 3000, which is within the 3000 cap.
                        pmrp.StoredPay = pmrp.StoredPay - Convert.ToInt32(Refundreceiptamount * 100);
                        if (pmrp.StoredPay > Convert.ToInt32(pmrp.PayAmount * 100))
                        {
                            pmrp.StoredPay = Convert.ToInt32(pmrp.PayAmount * 100);
                        }
                        TextBox txtCash = pmrp.FindName("txtCASH") as TextBox;
                        if (txtCash != null)
                        {
                            txtCash.Text = pmrp.PayAmount.ToString("F2");
                        }
                        // Rounding to two places can leave exactly 0; such a panel is removed just
                        // as a full refund would be.
                        if (pmrp.PayAmount == 0)
                        {
                            payMethodWrapChildrenRemoveVoid(pmrp);
                            bl = true;
                            string payTypeName = pmidPaymentType == PaymentType.ZhiFuBao ? Application.Current.TryFindResource("str_Alipay").ToString() : (pmidPaymentType == PaymentType.WeiXin ? Application.Current.TryFindResource("str_WeChatpayment").ToString() : Application.Current.TryFindResource("str_Mobile").ToString());
                            WriteLog(String.Format(Application.Current.TryFindResource("str_0removed12").ToString(), Public.LoginNo, payTypeName, pmrp.MobilePayTradeNo));
                        }
                        else
                        {
                            // Only a panel that stays on screen gets a partial refund record and a
                            // refreshed payment list; the removal branches skip both.
                            PostinsertRefundRecordVoid(pmrp, true, backPayAmount);
                            PostUpdatePaymentList();
                        }
                    }
                    else
                    {
                        // Full refund: the panel is removed after a toast naming the payment type.
                        string payTypeName = pmidPaymentType == PaymentType.ZhiFuBao ? Application.Current.TryFindResource("str_Alipay").ToString() : (pmidPaymentType == PaymentType.WeiXin ? Application.Current.TryFindResource("str_WeChatpayment").ToString() : Application.Current.TryFindResource("str_Mobile").ToString());
                        Toast.makeText(mainGrid, String.Format(Application.Current.TryFindResource("str_Transaction0wascancelled").ToString(), payTypeName)).show();
                        payMethodWrapChildrenRemoveVoid(pmrp);
                        bl = true;
                        WriteLog(String.Format(Application.Current.TryFindResource("str_0removed12").ToString(), Public.LoginNo, payTypeName, pmrp.MobilePayTradeNo));
                    }

                    // Totals are recalculated and saved after every confirmed refund, whether
                    // partial or full.
                    Change(false);
                    SavePayment();
                    if (bl)
                    {
                        // CannelPayment runs only when a panel was removed, with a fixed list of
                        // pmids.
                        CannelPayment(new List<int> { 1, 2, 24, 100004, 100005 });
                    }
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            catch
            {
                return -1;
            }



        }
        #region 挂账退款-14-带
        /// <summary>
        /// PMRP 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PmrpGz_CloseButtonClick(object sender, EventArgs e)
        {
            try
            {
                #region 挂账撤销
                // A confirmation window; all cancel work happens in its OnSuccessed handler, and
                // only when it reports IsCancel true.
                MobilPayCancel cancel = new MobilPayCancel();

                cancel.Owner = this;
                cancel.ShowInTaskbar = false;
                //挂账撤销
                cancel.OnSuccessed += (bool IsCancel) =>
                {
                    if (IsCancel)
                    {
                        // The panel is resolved from the sender inside the handler, using the same
                        // Border, Grid, panel layout as the mobile close button.
                        Grid sPanel = (Grid)(((Border)sender).Parent);
                        PayMethodResultPanel pmrp = new PayMethodResultPanel();
                        pmrp = sPanel.Parent as PayMethodResultPanel;
                        // The credit deal is cancelled by bill number. If this fails nothing
                        // changes and no message is shown.
                        if (Api.GzDealCancel(SAM_MenuModel.billno))
                        {
                            // Clearing IsUsedCredit marks the bill as no longer paid on credit.
                            IsUsedCredit = false;
                            payMethodWrapChildrenRemoveVoid(pmrp);
                            WriteLog(String.Format(Application.Current.TryFindResource("str_0removedcreditaccountconsumption1").ToString(), Public.LoginNo, SAM_MenuModel.billno));
                            Change(false);
                            SavePayment();
                            // Only this panel's pmid is passed to CannelPayment.
                            CannelPayment(new List<int> { pmrp.PayMethodModel.pmid });
                            // Unlike the mobile path, this follow-up does not check dChaoE.
                            if (pmrp.PayMethodModel.fanjieflag == 1)//溢出金额使用微信或者支付宝
                            {
                                if (FanjieRefundlastOneBool)
                                {
                                    CheckdShangQianJEBtnOkPayMethodClick(0, "", "");
                                }
                            }
                        }
                    }
                };
                // The dialog result is not read, because the OnSuccessed handler above does the
                // work.
                cancel.ShowDialog();
                #endregion
            }
            catch (Exception ex)
            {
                WriteLog("PmrpGz_CloseButtonClick出错" + ex.Message + ex.StackTrace + ex.InnerException);
            }
        }
        /// <summary>
        /// 取消所有的挂账支付
        /// </summary>
        /// <returns></returns>
        private bool CancelAllGz()
        {
            // Same aggregation as the other CancelAll methods.
            bool Isok = true;
            try
            {
                foreach (object Children in this.payMethodWrap.Children)
                {
                    if (Children is PayMethodResultPanel)
                    {
                        PayMethodResultPanel pmrp2 = Children as PayMethodResultPanel;
                        // Matches GZXF_TYPE_ID panels with a non-null trade number, empty or not.
                        // Every match cancels by the same bill number, so two matching panels
                        // cause two cancel calls.
                        if (pmrp2 != null && pmrp2.MobilePayTradeNo != null && pmrp2.PayMethodModel.pmtype == PublicClass.GZXF_TYPE_ID)
                        {
                            if (!Api.GzDealCancel(SAM_MenuModel.billno))
                            {
                                Isok = false;
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                WriteLog("cancelAllGz出错" + ex.Message + ex.StackTrace + ex.InnerException);
                Isok = false;
            }

            return Isok;
        }
        #endregion

        #region 会员卡消费

        /// <summary>
        /// 会员消费
        /// </summary>
        private void DoMemberPay()
        {
            try
            {
                WriteLog(Application.Current.TryFindResource("str_Themembertransactionpreviewwindowopening").ToString());
                List<PaySuccessfulResultInfo> psriList = new List<PaySuccessfulResultInfo>();
                List<PaymentListItem> PaymentList = new List<PaymentListItem>();
                // The form-level PayAmount is reset here and rebuilt from the panels below, then
                // sent as ConsumeAmount.
                PayAmount = 0;

                // Maps each payment's wsh_id to its net amount in cents; several panels with the
                // same wsh_id are summed.
                Dictionary<string, int> pay_info = new Dictionary<string, int>();//串酒扣库存记录1019
                // Ensures the deposit is taken off only the first panel that qualifies.
                bool IsDeposit_mount = false;
                #region 组装会员消费参数
                foreach (var item in this.payMethodWrap.Children)
                {
                    if (item is PayMethodResultPanel)
                    {
                        PayMethodResultPanel pmrp = item as PayMethodResultPanel;
                        if (pmrp != null && pmrp.PayMethodModel != null)
                        {
                            double priceRealNoZhao = pmrp.PayAmount;
                            double priceZhao = pmrp.originalamount;
                            int storedpayZhao = pmrp.StoredPay;
                            #region
                            // For cash, the change shown on the panel is subtracted, so 100 paid
                            // with 12.50 change counts as 87.50. If the label text does not parse,
                            // the amount is left as is.
                            if (pmrp.PayMethodModel.pmtype == PublicClass.CASH_PAYMENT_TYPE_ID)//现金,找零扣除
                            {
                                double zhaoling = 0;
                                if (pmrp.lbZHAOLING != null && double.TryParse(pmrp.lbZHAOLING.Content.ToString(), out zhaoling))
                                {
                                    priceRealNoZhao -= zhaoling;
                                }
                            }

                            if (syj.Visibility == Visibility.Visible)
                            {
                                // The deposit is taken off only when the deposit box is visible
                                // and checked, deposit_amount is positive, the panel's pmtype is
                                // 1, 3, 7 or 12, and the panel covers the whole deposit.
                                if (syj.IsChecked.Value && (deposit_amount > 0) && (!IsDeposit_mount))
                                {
                                    if (pmrp.PayMethodModel.pmtype == 1 || pmrp.PayMethodModel.pmtype == 3 || pmrp.PayMethodModel.pmtype == 7 || pmrp.PayMethodModel.pmtype == 12)
                                    {
                                        if (priceRealNoZhao >= deposit_amount)
                                        {
                                            IsDeposit_mount = true;
                                            // For example, 87.50 with a 20 deposit leaves 67.50,
                                            // and StoredPay drops by 2000 cents. Each value is
                                            // clamped at 0.
                                            priceRealNoZhao = Math.Round(priceRealNoZhao - deposit_amount, 2, MidpointRounding.AwayFromZero);
                                            priceZhao = Math.Round(priceZhao - deposit_amount, 2, MidpointRounding.AwayFromZero);

                                            storedpayZhao = storedpayZhao - Convert.ToInt32(deposit_amount * 100);
                                            if (storedpayZhao < 0)
                                            {
                                                storedpayZhao = 0;
                                            }
                                            if (priceZhao < 0)
                                            {
                                                priceZhao = 0;
                                            }
                                            if (priceRealNoZhao < 0)
                                            {
                                                priceRealNoZhao = 0;
                                            }
                                        }
                                    }
                                }
                            }
                            #endregion

                            // The item uses the net amount after change and deposit, while other
                            // fields come straight from the panel.
                            PaymentList.Add(new PaymentListItem { pmid = pmrp.PayMethodModel.pmid, buluflag = pmrp.BuluFlag, pmtype = pmrp.PayMethodModel.pmtype, price = priceRealNoZhao, storedpay = storedpayZhao, originalamount = priceZhao, paymenttime = pmrp.paymenttime, payremark = pmrp.payremark, passages = pmrp.passages, fanjieflag = pmrp.PayMethodModel.fanjieflag, paysubchannel = pmrp.paysubchannel });
                            PayAmount += priceRealNoZhao;

                            #region 串酒扣库存
                            if (!pay_info.ContainsKey(pmrp.PayMethodModel.wsh_id.ToString()))
                            {
                                // Amounts are rounded to two places and stored as cents, so 67.50
                                // becomes 6750.
                                pay_info.Add(pmrp.PayMethodModel.wsh_id.ToString(), Convert.ToInt32(Math.Round(priceRealNoZhao, 2) * 100));
                            }
                            else
                            {
                                pay_info[pmrp.PayMethodModel.wsh_id.ToString()] += Convert.ToInt32(Math.Round(priceRealNoZhao, 2) * 100);
                            }
                            #endregion
                        }
                    }
                    else if (item is MemberCardPayResultPanel)
                    {
                        MemberCardPayResultPanel mcprp = item as MemberCardPayResultPanel;
                        if (mcprp != null)
                        {
                            // Refreshes each member card's lock flag before paying: status 1 sets
                            // IsLock to 1 and any other status sets 0. If the query response fails
                            // any check, the existing flag is kept.
                            var dl = new MemberService().DealLockquery(mcprp.PaySuccessfulResultInfo.CardNumber, mcprp.PaySuccessfulResultInfo.IsStoreCard, true);
                            if (dl != null && dl.code == "0" && dl.list != null && dl.list.errcode == 0 && dl.list.res != null)
                            {
                                mcprp.PaySuccessfulResultInfo.IsLock = dl.list.res.status == 1 ? 1 : 0;
                            }
                            psriList.Add(mcprp.PaySuccessfulResultInfo);
                        }
                    }
                }
                #endregion

                MemberPayParms mpp = new MemberPayParms();
                mpp.billid = SAM_MenuModel.billid;
                mpp.employees = new List<Employee>();
                // A single employee, the one on the bill, is sent with emp_role 1.
                mpp.employees.Add(new Employee { emp_code = SAM_MenuModel.useepno, emp_name = SAM_MenuModel.useepname, emp_avatar = SAM_MenuModel.useepphoto, emp_role = 1 });//消费员工编号
                mpp.Remark = Remarks;
                mpp.PaymentList = PaymentList;
                mpp.ConsumeAmount = PayAmount;
                mpp.ExpandSale = SAM_MenuModel.expandsale;//促销方案编号
                mpp.changeAmount = SAM_MenuModel.changeamount;
                // Non-numeric receipt text makes double.Parse throw. The catch then only logs, and
                // no member window opens.
                mpp.ReceiptsAmount = double.Parse(this.txtReceipts.Text.ToString().Trim());

                if (syj.Visibility == Visibility.Visible)
                {
                    if (syj.IsChecked.Value && deposit_amount > 0)
                    {
                        // The deposit is subtracted from receipts whenever the box is checked and
                        // the deposit is positive, even if no panel qualified for the deduction
                        // above.
                        mpp.ReceiptsAmount -= deposit_amount;
                    }
                }

                mpp.PaySuccessfulResultInfoList = psriList;
                mpp.MemberConsumeAcreditFlag = SAM_MenuModel.memberconsumeacreditflag;//是否使用授信0：否， 1：使用
                // A null list from the menu model is sent as an empty list.
                mpp.AcreditPaymentMethod = SAM_MenuModel.acreditpaymentmethod != null ? SAM_MenuModel.acreditpaymentmethod : new List<int>();//取方案里面json
                mpp.MemberConsumeAcreditPrice = SAM_MenuModel.memberconsumeacreditprice;//授信溢价百分比
                mpp.MemberConsumeCouponFlag = SAM_MenuModel.memberconsumecouponflag;
                mpp.MemberConsumeCouponPrice = SAM_MenuModel.memberconsumecouponprice;
                mpp.MemberConsumeAcreditOutFlag = SAM_MenuModel.memberconsumeacreditoutflag;//出授信
                mpp.MemberConsumeCouponOutFlag = SAM_MenuModel.memberconsumecouponoutflag;//出券
                mpp.pay_info = pay_info;

                MemberPayValidWindow mpvw = new MemberPayValidWindow(mpp, chk_invoice.IsChecked.Value, 0);//1019
                // The handler is attached before the modal ShowDialog, so the result arrives while
                // this method is still waiting on the dialog.
                mpvw.MemberPayValidResultHandler += Mpvw_MemberPayValidResultHandler;
                mpvw.Owner = this;
                mpvw.IsEnabled = false;
                mpvw.ShowInTaskbar = false;
                mpvw.ShowDialog();
                WriteLog(Application.Current.TryFindResource("str_Themembertransactionpreviewwindowisopened").ToString());
            }
            catch (Exception ex)
            {
                WriteLog("doMemberPay出错" + ex.Message + ex.StackTrace + ex.InnerException);
            }
        }

        /// <summary>
        /// 线上会员消费结果事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Mpvw_MemberPayValidResultHandler(object sender, MemberPayValidWindow.MemberPayValidResultEventArgs e)
        {
            try
            {
                // On success, the member result is recorded and checkout continues through
                // BtnOkPayMethodCellClick below.
                if (e.IsSuccess)//消费成功
                {
                    WriteLog(String.Format(Application.Current.TryFindResource("str_ThemembertransactionwassuccessfulNextPayFlag0").ToString(), 1));
                    IsMemberPayDealCommitSuccess = e.IsDealCommitSuccess;

                    if (e.PaySuccessfulResultInfoList != null && e.PaySuccessfulResultInfoList.Count() > 0)
                    {
                        // The member list is rebuilt only when results are present; otherwise any
                        // previous list is kept.
                        checkOutBizContentMemberList = new List<CheckOutMemberListItem>();
                        foreach (PaySuccessfulResultInfo item in e.PaySuccessfulResultInfoList)
                        {
                            CheckOutMemberListItem memberItem = new CheckOutMemberListItem();
                            memberItem.cashConsume = item.CashForCoupons;
                            memberItem.coinConsume = item.CashForCredit;
                            memberItem.storeConsume = item.CashForBalance;
                            memberItem.couponconsume = item.CashForDishesCoupons;
                            if (item.DealPreviewResult != null)
                            {
                                List<DealPreviewResultCoupons> coupons = item.DealPreviewResult.coupons;
                                double couponamount = 0;
                                if (coupons != null)
                                {
                                    foreach (DealPreviewResultCoupons coupon in coupons)
                                    {
                                        double _amount = 0;
                                        // Text that does not parse counts as 0. Each coupon's
                                        // amount times count is rounded before summing, so "5.00"
                                        // times 3 adds 15.00.
                                        double.TryParse(coupon.amount.Trim(), out _amount);
                                        couponamount = Math.Round(couponamount + Math.Round(_amount * coupon.num, 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                                    }
                                }
                                memberItem.freeCash = couponamount;
                                // Null credit and balance values from the preview count as 0; the
                                // balance is divided by 100.
                                memberItem.freeCoin = item.DealPreviewResult.receive_credit ?? 0;
                                memberItem.cashOp = 0;
                                memberItem.coinOp = item.DealPreviewResult.credit ?? 0;
                                memberItem.storeOp = (item.DealPreviewResult.balance ?? 0) / 100;
                            }

                            memberItem.membergrade = item.MemberGradeName;
                            memberItem.membername = item.MemberName;
                            // When yzorwsh is 7, the member phone is preferred and the card number
                            // is the fallback.
                            if (Public.yzorwsh == 7)
                            {
                                memberItem.memberno = !string.IsNullOrEmpty(item.MemberPhone) ? item.MemberPhone : item.CardNumber;
                            }
                            else
                            {
                                memberItem.memberno = item.CardNumber;
                            }
                            checkOutBizContentMemberList.Add(memberItem);
                        }
                    }

                    // A result of 0 signals success before checkout continues with the
                    // BTNMOBILEPAY cell.
                    MemberPayValidResult = 0;
                    BtnOkPayMethodCellClick("BTNMOBILEPAY");
                }
                else//消费失败
                {
                    WriteLog(Application.Current.TryFindResource("str_Membertransactionpreviewwindowclickedthecancelbutton").ToString());
                    // A result of -1 records that the member window was cancelled or failed.
                    MemberPayValidResult = -1;
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, so MemberPayValidResult keeps its last value.
                WriteLog("mpvw_MemberPayValidResultHandler出错" + ex.Message + ex.StackTrace + ex.InnerException);
            }
        }

        #endregion
    }
}
