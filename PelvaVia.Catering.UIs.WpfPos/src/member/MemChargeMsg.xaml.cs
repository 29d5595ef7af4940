/*
 * Shows a full-width prompt that reverses one member top-up. Confirming first asks the member
 * service to cancel the recharge, then refunds the original payment through Alipay, WeChat or the
 * pay center, depending on the pay type. The constructor stores the ids, amount and prepared
 * cancel request from the caller and builds one refund request number that every refund attempt
 * reuses. If the cancel succeeds but the refund fails, the window switches to a retry view instead
 * of closing, and LblRetry.Tag tracks whether the next click retries the refund or only
 * acknowledges the failure. Each path that closes the window first reports its outcome through
 * OnSuccessed.
 */
using System;
using System.Linq;
using System.Windows;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Service.Member;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.MobilePay;
using PelvaVia.Catering.WpfControls;

namespace PelvaVia.Catering.UIs.WpfPos.member
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    /// 已收冲值消息 退出提示
    /// </summary>
    public partial class MemChargeMsg : Window
    {
        /// <summary>
        /// Pay code of the top-up being reversed: 4 and 5 select the Alipay and WeChat refund
        /// calls, 1 and 2 skip any third-party refund, and any other value is looked up as a pmid
        /// in PaymentListsForMemCharge.
        /// </summary>
        private int payType = 0;
        string biz_id = "";
        string businessno = "";
        public String chargeInfo;
        double RefundAmount;
        /// <summary>
        /// The constructor replaces this with the caller's request; its memberno also fills the
        /// bill number of every refund call.
        /// </summary>
        ChargeCommitOrCancleRequest request = new ChargeCommitOrCancleRequest();
        /// <summary>
        /// Set once in the constructor, so the first refund, every retry and the refund query after
        /// a failed pay-center call all use the same request number.
        /// </summary>
        String Refundrequestno = "";
        public MemChargeMsg(string chargeInfos, double refundAmount, string biz_id, string businessno, int payType, ChargeCommitOrCancleRequest req)
        {
            InitializeComponent();
            this.ResizeMode = ResizeMode.NoResize;
            this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
            chargeInfo = chargeInfos;
            lbl_cancelInfo.Content = chargeInfo;
            this.biz_id = biz_id;
            this.businessno = businessno;
            this.payType = payType;
            RefundAmount = refundAmount;
            request = req;
            // tempPayType is a pmid used only to pick the PaymentType for the trade number. Pay
            // type 4 becomes pmid 1 and 5 becomes pmid 2, and 1 and 2 stay 0. Other codes keep
            // their own pmid unless the matching payment resolves to Cash or is missing, which
            // also leaves 0. For example, payType 7 with a non-cash entry gives tempPayType 7.
            int tempPayType = 0;
            if (this.payType == 4)
            {
                tempPayType = 1;
            }
            else if (this.payType == 5)
            {
                tempPayType = 2;
            }
            else if (this.payType == 1 || this.payType == 2)
            {
                //现金和银行卡，不再设置代金券支持用对应pmid来替代对应的支付方式
            }
            else
            {
                var currentPayment = BasicsStaticInformationClass.PaymentListsForMemCharge.Where(o => o.pmid == this.payType).FirstOrDefault();
                if (currentPayment != null)
                {
                    PaymentType tempType = PaymentHelper.GetPmidPaymentType(new payment() { pmid = currentPayment.pmid });
                    if (tempType != PaymentType.Cash) //如果不是现金，那走对应的付款方式
                    {
                        tempPayType = currentPayment.pmid;
                    }
                }
            }
            Refundrequestno = PublicClass.CreateTradeNo(PaymentHelper.GetPmidPaymentType(new payment() { pmid = tempPayType }), "000");
        }

        /// <summary>
        /// 取消返回
        /// </summary>
        public delegate void OnSuccessHandler(bool success, string biz_id, string businessno, string msg);
        /// <summary>
        /// Must have a subscriber before any button is clicked, since it is invoked directly. It
        /// carries false with an empty message on cancel and false with the server message when the
        /// recharge cancel fails. It carries true once the recharge is cancelled, even if the
        /// refund later failed.
        /// </summary>
        public event OnSuccessHandler OnSuccessed;
        private void Btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            OnSuccessed(false, biz_id, businessno, "");
            this.Close();
        }
        /// <summary>
        /// 确认撤销
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_ok_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            string msg = "";
            // Order matters: the recharge is cancelled on the member service first, and money is
            // refunded only after that call returns code "0". If the cancel fails, nothing is
            // refunded and the window closes reporting false.
            if (MemberRechargeCancel(request, out msg))
            {
                if (CancelMobilpay(payType, RefundAmount, out msg))
                {
                    OnSuccessed(true, biz_id, businessno, msg);
                    this.Close();
                }
                else
                {
                    // The recharge is already cancelled but the refund failed, so the window stays
                    // open. It hides the cancel button and original info and shows the retry panel
                    // with failure texts. Tag 1 marks that the next retry click attempts the
                    // refund again.
                    GrdCancelBtn.Visibility = Visibility.Collapsed;
                    SpCancelInfo.Visibility = Visibility.Collapsed;
                    SpRetry.Visibility = Visibility.Visible;
                    Lbl_Title.Content = Application.Current.TryFindResource("str_Abnormalprompt").ToString();
                    Lbl1.Content = Application.Current.TryFindResource("str_Rechargewithdrawrefundfailed").ToString();
                    Lbl2.Content = Application.Current.TryFindResource("str_TheguestsrechargehasbeencancelledandtherefundfailedPleasetrytorerefund").ToString();
                    LblRetry.Content = Application.Current.TryFindResource("str_Rerefund").ToString();
                    LblRetry.Tag = 1;
                }
            }
            else
            {
                OnSuccessed(false, biz_id, businessno, msg);
                this.Close();
            }
        }

        /// <summary>
        /// 重试
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LblRetry_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            string msg = "";
            // Tag is a two-step state: "1" retries the refund, and after a second failure it
            // becomes "0", so the next click only acknowledges. The Tag is compared as text, so
            // the ints stored elsewhere match "1" and "0".
            if (LblRetry.Tag.ToString() == "1")
            {
                if (CancelMobilpay(payType, RefundAmount, out msg))
                {
                    OnSuccessed(true, biz_id, businessno, msg);
                    this.Close();
                }
                else
                {
                    Lbl1.Content = Application.Current.TryFindResource("str_Therefundfailedagain").ToString();
                    Lbl2.Content = Application.Current.TryFindResource("str_RerefundinghasfailedagainpleasegotoWeChatAlipayBackEndforrefund").ToString();
                    LblRetry.Content = Application.Current.TryFindResource("str_Understood").ToString();
                    LblRetry.Tag = 0;
                }
            }
            else if (LblRetry.Tag.ToString() == "0")
            {
                // Reports true because the recharge cancellation itself succeeded; msg is empty,
                // and the failed refund is conveyed only by the texts shown in the window.
                OnSuccessed(true, biz_id, businessno, msg);
                this.Close();
            }
        }

        /// <summary>
        /// 会员撤销【现金or微信or支付宝】
        /// </summary>
        /// <param name="req"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        private bool MemberRechargeCancel(ChargeCommitOrCancleRequest req, out string msg)
        {
            msg = "";
            try
            {
                WriteLog(Application.Current.TryFindResource("str_Undobizid").ToString() + biz_id);
                string code = "";
                ChargeCommitOrCancleReturns rep = new MemberService().GetChargeCommitOrCancle(req, true);
                if (rep != null)
                {
                    msg = rep.msg;
                    code = rep.code;
                }
                // Success needs the response code to be exactly "0"; a null response leaves code
                // empty, so the method returns false with an empty msg.
                if (code == "0")
                {
                    return true;
                }
                return false;
            }
            catch (Exception err)
            {
                // Only the exception's Source is logged, and the failure becomes false with msg
                // left empty.
                WriteLog(err.Source);
                return false;
            }
        }


        /// <summary>
        /// 撤销【三方】
        /// </summary>
        /// <param name="Paytype">退款方式</param>
        /// <param name="refundAmount">退款金额</param>
        /// <param name="msg">返回消息</param>
        /// <returns></returns>
        private bool CancelMobilpay(int Paytype, double refundAmount, out string msg)
        {
            msg = "";
            string code = "";
            string result_code = "";
            string recall = "";
            bool retflag = false;
            double receipt_amount = 0;
            // Pay type 4 refunds through Alipay. When GetAliPaycenterBool is true, the direct call
            // uses biz_id as both trade and request number; otherwise the pay-center refund runs
            // with PaymentType.Ali.
            if (Paytype == 4)
            {
                if (PublicClass.GetAliPaycenterBool())
                {
                    retflag = Api.AlipayRefund(new AlipayRefundRequest() { pay_type_info = 2, out_trade_no = biz_id, out_bill_no = request.memberno, out_request_no = biz_id, refund_amount = refundAmount }, out msg, out code, out result_code, out recall, out receipt_amount, true);
                    WriteLog(string.Format(Application.Current.TryFindResource("str_Alipaytransactioncanceled01").ToString(), retflag ? Application.Current.TryFindResource("str_Succeeded").ToString() : Application.Current.TryFindResource("str_Failed").ToString(), msg));
                }
                else
                {
                    // retflag is still false here, so the pay-center refund starts from not
                    // refunded.
                    retflag = PayCenterPayRefund(refundAmount, PaymentType.Ali, out msg, out code, out result_code, out recall, retflag, out receipt_amount);
                }
            }
            else if (Paytype == 5)
            {
                if (PublicClass.GetWXPaycenterBool())
                {
                    // WeChat takes integer amounts, so refundAmount is scaled by 100 and converted
                    // with Convert.ToInt32, which rounds to nearest: 12.5 becomes 1250. total_fee
                    // and refund_fee are equal, so the refund covers the full given amount.
                    retflag = Api.WeixinPayRefund(new WeixinPayRefundRequest() { pay_type_info = 2, out_bill_no = request.memberno, out_refund_no = biz_id, out_trade_no = biz_id, total_fee = Convert.ToInt32(refundAmount * 100), refund_fee = Convert.ToInt32(refundAmount * 100) }, out msg, out code, out result_code, out recall, out receipt_amount, true);
                    WriteLog(string.Format(Application.Current.TryFindResource("str_WeChatpaymenttransactioncanceled01").ToString(), retflag ? Application.Current.TryFindResource("str_Succeeded").ToString() : Application.Current.TryFindResource("str_Failed").ToString(), msg));
                }
                else
                {
                    retflag = PayCenterPayRefund(refundAmount, PaymentType.WeChat, out msg, out code, out result_code, out recall, retflag, out receipt_amount);
                }
            }
            else if (Paytype == 1 || Paytype == 2)
            {
                retflag = true;//现金和银行卡不走三方退款
            }
            else
            {
                // Other codes are looked up as pmids. A Cash-type payment, or a code missing from
                // the list, counts as refunded with an empty msg; any other type goes to the pay
                // center with its own PaymentType.
                var currentPayment = BasicsStaticInformationClass.PaymentListsForMemCharge.Where(o => o.pmid == Paytype).FirstOrDefault();
                if (currentPayment != null)
                {
                    PaymentType tempType = PaymentHelper.GetPmidPaymentType(new payment() { pmid = currentPayment.pmid });
                    if (tempType != PaymentType.Cash) //如果不是现金，那走代金卷对应的付款方式
                    {
                        retflag = PayCenterPayRefund(refundAmount, tempType, out msg, out code, out result_code, out recall, retflag, out receipt_amount);
                    }
                    else
                    {
                        retflag = true;
                    }
                }
                else
                {
                    retflag = true;
                }
            }
            return retflag;
        }

        /// <summary>
        /// 收付通会员冲值撤销
        /// </summary>
        /// <param name="refundAmount"></param>
        /// <param name="currentPaymentType"></param>
        /// <param name="msg"></param>
        /// <param name="code"></param>
        /// <param name="result_code"></param>
        /// <param name="recall"></param>
        /// <param name="refunded"></param>
        /// <param name="receipt_amount"></param>
        /// <returns></returns>
        private bool PayCenterPayRefund(double refundAmount, PaymentType currentPaymentType, out string msg, out string code, out string result_code, out string recall, bool refunded, out double receipt_amount)
        {
            // If the refund call reports failure, the refund is queried before failure is
            // returned, since it may have gone through anyway; refunded is passed by ref so the query
            // result can turn it true.
            if (new PayCenter().PayRefund(biz_id, refundAmount, Refundrequestno, refundAmount, request.memberno, 2, currentPaymentType, out msg, out code, out result_code, out recall, out receipt_amount, true))
            {
                refunded = true;
            }
            else
            {
                Api.CenterPayRefundQueryVoid(biz_id, Refundrequestno, refundAmount, 2, currentPaymentType, ref refunded, ref msg, ref code, ref result_code, ref recall, ref receipt_amount, true);
            }
            // True only if the refund call succeeded or the follow-up query set refunded; msg and
            // the other outputs hold whatever the last of the two calls left.
            return refunded;
        }
        private void WriteLog(string content)
        {
            // Every entry is written under one log category taken from the
            // str_Memberstoredvaluerevocation resource.
            Api.WriteLog(Application.Current.TryFindResource("str_Memberstoredvaluerevocation").ToString(), content);
        }
    }
}
