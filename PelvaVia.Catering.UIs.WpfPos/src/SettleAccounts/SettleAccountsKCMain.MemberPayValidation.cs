/*
 * Handles the settle-accounts window's payment lines: removing coupon, mobile, credit-account and
 * plain lines, building and confirming a member-card payment, and deriving the amounts each line
 * contributes. Each payment line is a panel in payMethodWrap. Removal handlers first cancel or
 * refund through a remote service where one applies, then post a refund record with
 * BasicsStaticInformationClass.PostinsertRefundRecord, drop the panel with
 * payMethodWrapChildrenRemoveVoid and call Change to recompute totals. DoMemberPay turns the
 * current panels into MemberPayParms and opens a modal preview window. Its result handler either
 * records the member results and continues checkout, or removes the member card panels and resets
 * the window. These methods share SAM_MenuModel, the payMethodWrap children, PayAmount,
 * MemberPayValidResult and checkOutBizContentMemberList.
 */
namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    using PelvaVia.Catering.Commons;
    using PelvaVia.Catering.FastFood;
    using PelvaVia.Catering.FastFood.FastFoodControl;
    using PelvaVia.Catering.Licenses;
    using PelvaVia.Catering.Models;
    using PelvaVia.Catering.Models.Common;
    using PelvaVia.Catering.Models.Member;
    using PelvaVia.Catering.Models.Payment;
    using PelvaVia.Catering.Models.Requests;
    using PelvaVia.Catering.Models.Returns;
    using PelvaVia.Catering.Models.SettleAccounts;
    using PelvaVia.Catering.Plugger;
    using PelvaVia.Catering.Service.Member;
    using PelvaVia.Catering.Service.Payment;
    using PelvaVia.Catering.Service.Trade;
    using PelvaVia.Catering.UIs.PublicForms;
    using PelvaVia.Catering.UIs.WpfPos;
    using PelvaVia.Catering.UIs.WpfPos.FastFood;
    using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
    using MemberCardPayResultPanel = PelvaVia.Catering.FastFood.FastFoodControl.MemberCardPayResultPanel;
    using PayMethodResultPanel = PelvaVia.Catering.FastFood.FastFoodControl.PayMethodResultPanel;
    using PelvaVia.Catering.WpfControls;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    public partial class SettleAccountsKCMain : Window, IPluginHost
    {
        /// <summary>
        /// 撤销券
        /// </summary>
        private bool CancelCoupon(PayMethodResultPanel pamp)
        {
            // Returns true when the coupon held in the panel counts as cancelled. A thrown
            // exception shows a reconnect toast, is logged, and gives false.
            bool cancelled;
            try
            {
                // Panels with passages 3 go through AppletService.OmpRefund with method
                // "mtCoupon", but only when Public.backgroundType is 0 or 2. Every other coupon
                // goes through tradeService.GetCancel.
                if ((pamp.passages == 3) && ((Public.backgroundType == 0) || (Public.backgroundType == 2)))
                {
                    AppletService service = new AppletService();
                    var request = new { loginid = Public.LoginId, notifyflag = 0, orderid = SAM_MenuModel.billid, method = "mtCoupon", couponcode = pamp.MobilePayTradeNo };
                    ApiModel model = service.OmpRefund(request, false);
                    // Only a response with code "0" succeeds. A null model reaches the toast with
                    // a null message through model?.msg and returns false.
                    if ((model != null) && (model.code == "0"))
                    {
                        return true;
                    }
                    Toast.makeText(this.mainGrid, model?.msg).show();
                    return false;
                }
                // The coupon code is kept in the panel's MobilePayTradeNo. It is sent with the KC
                // bill number, the paid amount, type 1 and the organisation number.
                CouponCancelRequest cancelRequest = new CouponCancelRequest();
                cancelRequest.couponcode = pamp.MobilePayTradeNo;
                cancelRequest.out_bill_no = this.KCBillno;
                cancelRequest.deal_price = pamp.PayAmount;
                cancelRequest.type = 1;
                cancelRequest.ename = Public.OgnNo;
                // code and msg start empty, so a null response never matches "0" and falls to the
                // hard-failure branch below.
                string code = "";
                string msg = "";
                CancelResultModel cancel = this.tradeService.GetCancel(cancelRequest, true);
                if (cancel != null)
                {
                    code = cancel.code;
                    msg = cancel.msg;
                }
                // A "0" code is not enough by itself: info.result must also be 0. A nonzero
                // result, or a missing info, shows the message, logs the coupon code and returns
                // false.
                if (code == "0")
                {
                    CancelResult info = cancel.info;
                    if (info != null)
                    {
                        if (info.result == 0)
                        {
                            return true;
                        }
                        Toast.makeText(this.mainGrid, info.message).show();
                        WriteLog(Application.Current.TryFindResource("str_Cardvouchercancellationfailed").ToString() + pamp.MobilePayTradeNo + info.message);
                        return false;
                    }
                    Toast.makeText(this.mainGrid, msg).show();
                    WriteLog(Application.Current.TryFindResource("str_Cardvouchercancellationfailed").ToString() + pamp.MobilePayTradeNo + msg);
                    return false;
                }
                // Code "1006", or no response at all, is a hard failure. Any other code is logged
                // as revoked and treated as success.
                if (code == "1006" || cancel == null)
                {
                    Toast.makeText(this.mainGrid, msg).show();
                    WriteLog(Application.Current.TryFindResource("str_Cardvouchercancellationfailed").ToString() + pamp.MobilePayTradeNo + msg);
                    return false;
                }
                WriteLog(Application.Current.TryFindResource("str_Cardrevoked").ToString() + pamp.MobilePayTradeNo + msg);
                cancelled = true;
            }
            catch (Exception exception)
            {
                // Any exception from either service path ends here. Nothing is retried, and the
                // caller sees false.
                Toast.makeText(this.mainGrid, Application.Current.TryFindResource("str_TheAPIinterfaceisnotrespondingTryingtoreconnect").ToString()).show();
                WriteLog(Application.Current.TryFindResource("str_Cardvouchercancellationfailedex").ToString() + exception.Message + exception.StackTrace);
                cancelled = false;
            }
            return cancelled;
        }

        /// <summary>
        /// Asks for confirmation before refunding a mobile payment line. On confirm, it picks the
        /// refund amount and passes it to MobilePayBackAmount. The whole PayAmount is refunded when
        /// it does not exceed dChaoE, when dShangQianJE is positive, when dChaoE is 0, or for
        /// mobile-type lines with passages 7 or pmid 100005. Otherwise only dChaoE is refunded. For
        /// example, PayAmount 50, dChaoE 20 and dShangQianJE 0 on an ordinary line refund 20, while
        /// PayAmount 15 with dChaoE 20 refunds 15.
        /// </summary>
        private void PmrpMobilPay_CloseButtonClick(object sender, EventArgs e)
        {
            try
            {
                WriteLog("打开退款窗口");
                MobilPayCancel win = new MobilPayCancel();
                win.Owner = this;
                win.ShowInTaskbar = false;
                win.OnSuccessed += new MobilPayCancel.OnSuccessHandler((bool IsCancel) =>
                {
                    if (IsCancel)
                    {
                        // The lambda captures sender, which is the panel whose close button was
                        // clicked.
                        PayMethodResultPanel pamp = sender as PayMethodResultPanel;
                        double backPayAmount = 0.0;
                        if ((pamp.PayAmount <= this.dChaoE) || (this.dShangQianJE > 0.0))
                        {
                            backPayAmount = pamp.PayAmount;
                        }
                        else if (this.dChaoE == 0.0)
                        {
                            backPayAmount = pamp.PayAmount;
                        }
                        else if ((pamp.PayAmount - this.dChaoE) <= 0.0)
                        {
                            backPayAmount = pamp.PayAmount;
                        }
                        else if (((pamp.PayMethodModel.pmtype == PublicClass.MOBILE_TYPE_ID) && (pamp.passages == 7)) || ((pamp.PayMethodModel.pmtype == PublicClass.MOBILE_TYPE_ID) && (pamp.PayMethodModel.pmid == 100005)))
                        {
                            backPayAmount = pamp.PayAmount;
                        }
                        else
                        {
                            backPayAmount = this.dChaoE;
                        }
                        this.MobilePayBackAmount(pamp, backPayAmount);
                    }
                });
                // ShowDialog blocks until the dialog closes, and OnSuccessed fires while it is
                // open. A cancelled dialog leaves the panel untouched.
                win.ShowDialog();
            }
            catch (Exception exception)
            {
                WriteLog("Pmrpm_CloseButtonClick出错" + exception.Message + exception.StackTrace + exception.InnerException);
            }
        }

        /// <summary>
        /// Returns 1 when the refund window is confirmed and the panel has been updated or removed,
        /// 0 when the window returns false, and -1 on any exception.
        /// </summary>
        private int MobilePayBackAmount(PayMethodResultPanel pmrp, double backPayAmount)
        {
            try
            {
                payment payMethod = pmrp.PayMethodModel;
                PaymentType paymentType = PaymentHelper.GetPmidPaymentType(payMethod);
                WriteLog("打开移动支付退款窗口");
                double RefundReceipt_amount = 0.0;
                double originalamount = pmrp.originalamount;
                // A nonzero deposit is added to the original amount given to the refund window.
                // For example, originalamount 100 with deposit_amount 20 passes 120.
                if (pmrp.deposit_amount != 0.0)
                {
                    originalamount += pmrp.deposit_amount;
                }
                // A new trade number for the refund comes from PublicClass.CreateTradeNo for this
                // payment type with "000". The panel's own trade number and order number identify
                // the payment being refunded.
                MobilPayRefundWindow win = new MobilPayRefundWindow(payMethod, pmrp.MobilePayTradeNo, originalamount, PublicClass.CreateTradeNo(paymentType, "000"), backPayAmount, FastFoodClass.KCtableNo, this.SAM_MenuModel.billid, pmrp.order_no)
                {
                    Owner = this,
                    Background = { Opacity = 0.2 },
                    ShowInTaskbar = false
                };
                // The refunded receipt amount reported by the window is kept for the StoredPay
                // adjustment below. The window's back state is copied into mobilePayBackState.
                win.OnSuccessed += (Refundreceipt_amount) =>
                {
                    this.mobilePayBackState = win.mobliePayBackState;
                    RefundReceipt_amount = Refundreceipt_amount;
                };
                if (win.ShowDialog().Value)
                {
                    string mobilePayName = paymentType == PaymentType.Alipay
                        ? Application.Current.TryFindResource("str_Alipay").ToString()
                        : (paymentType == PaymentType.WeChat
                            ? Application.Current.TryFindResource("str_WeChatpayment").ToString()
                            : Application.Current.TryFindResource("str_Mobile").ToString());
                    // A partial refund keeps the panel and reduces its amount, rounded to 2
                    // decimals away from zero. StoredPay is in cents: it drops by the refunded
                    // receipt times 100 and is then capped at the new PayAmount in cents. For
                    // example, 50 less 20 leaves 30; StoredPay 5000 less 2000 gives 3000, which
                    // the cap leaves unchanged.
                    if (pmrp.PayAmount > backPayAmount)
                    {
                        pmrp.PayAmount = Math.Round((double)(pmrp.PayAmount - backPayAmount), 2, MidpointRounding.AwayFromZero);
                        pmrp.StoredPay -= Convert.ToInt32((double)(RefundReceipt_amount * 100.0));
                        if (pmrp.StoredPay > Convert.ToInt32((double)(pmrp.PayAmount * 100.0)))
                        {
                            pmrp.StoredPay = Convert.ToInt32((double)(pmrp.PayAmount * 100.0));
                        }
                        // Shows the reduced amount in the panel's txtCASH TextBlock, when the
                        // panel has one.
                        TextBlock tb = pmrp.FindName("txtCASH") as TextBlock;
                        if (tb != null)
                        {
                            tb.Text = pmrp.PayAmount.ToString("F2");
                        }
                        // The refund record for a partial refund carries passages, the refunded
                        // amount, pmid and pmtype, keyed by bill number and the original trade
                        // number.
                        BasicsStaticInformationClass.PostinsertRefundRecord(new List<insertRefundRecorditem>
                        {
                            new insertRefundRecorditem
                            {
                                passages = pmrp.passages,
                                amount = backPayAmount,
                                pmid = pmrp.PayMethodModel.pmid,
                                pmtype = pmrp.PayMethodModel.pmtype
                            }
                        }, this.SAM_MenuModel.billno, 2, "", "", "", "", "", "", "", pmrp.MobilePayTradeNo, "");
                        // If rounding leaves a remainder of exactly zero, the panel is removed as
                        // if it had been refunded in full.
                        if (pmrp.PayAmount == 0.0)
                        {
                            this.payMethodWrapChildrenRemoveVoid(pmrp, true);
                            WriteLog(string.Format(Application.Current.TryFindResource("str_0removed12").ToString(), Public.LoginNo, mobilePayName, pmrp.MobilePayTradeNo));
                        }
                    }
                    else
                    {
                        // Full refund: a toast names the payment kind, the whole PayAmount is
                        // recorded without passages, and the panel is removed.
                        Toast.makeText(this.mainGrid, string.Format(Application.Current.TryFindResource("str_Transaction0wascancelled").ToString(), mobilePayName)).show();
                        BasicsStaticInformationClass.PostinsertRefundRecord(new List<insertRefundRecorditem>
                        {
                            new insertRefundRecorditem
                            {
                                amount = pmrp.PayAmount,
                                pmid = pmrp.PayMethodModel.pmid,
                                pmtype = pmrp.PayMethodModel.pmtype
                            }
                        }, this.SAM_MenuModel.billno, 2, "", "", "", "", "", "", "", pmrp.MobilePayTradeNo, "");
                        this.payMethodWrapChildrenRemoveVoid(pmrp, true);
                        WriteLog(string.Format(Application.Current.TryFindResource("str_0removed12").ToString(), Public.LoginNo, mobilePayName, pmrp.MobilePayTradeNo));
                    }
                    // Change runs after either branch so totals reflect the new or removed line.
                    this.Change();
                    return 1;
                }
                return 0;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Confirms and then cancels a credit-account consumption line through Api.GzDealCancel.
        /// The key is the bill number when SAM_MenuModel.paylines is at least 1, otherwise the
        /// panel's trade number.
        /// </summary>
        private void PmrpGz_CloseButtonClick(object sender, EventArgs e)
        {
            try
            {
                WriteLog("打开挂账消费支付窗口");
                MobilPayCancel win = new MobilPayCancel();
                win.Owner = this;
                win.ShowInTaskbar = false;
                win.OnSuccessed += (IsCancel) =>
                {
                    if (IsCancel)
                    {
                        PayMethodResultPanel pamp = sender as PayMethodResultPanel;
                        string billnoorTradeNo = SAM_MenuModel.paylines >= 1 ? SAM_MenuModel.billno : pamp.MobilePayTradeNo;
                        // A failed cancel leaves the panel, gzBillId and IsUsedCredit unchanged
                        // and shows no message.
                        if (Api.GzDealCancel(billnoorTradeNo))
                        {
                            // Clearing gzBillId and IsUsedCredit marks that no credit deal is
                            // pending any longer. The refund record also keeps the panel's
                            // company, customer and phone.
                            gzBillId = "";
                            IsUsedCredit = false;
                            BasicsStaticInformationClass.PostinsertRefundRecord(new List<insertRefundRecorditem>
                            {
                                new insertRefundRecorditem
                                {
                                    amount = pamp.PayAmount,
                                    pmid = pamp.PayMethodModel.pmid,
                                    pmtype = pamp.PayMethodModel.pmtype
                                }
                            }, SAM_MenuModel.billno, 2, pamp.GzCompany, pamp.GzCustom, pamp.GzPhone, "", "", "", "", pamp.MobilePayTradeNo, "");
                            this.payMethodWrapChildrenRemoveVoid(pamp, false);
                            WriteLog(string.Format(Application.Current.TryFindResource("str_0removedcreditaccountconsumption1").ToString(), Public.LoginNo, this.KCBillno));
                            Change();
                        }
                    }
                };
                win.ShowDialog();
            }
            catch (Exception exception)
            {
                WriteLog("PmrpGz_CloseButtonClick出错" + exception.Message + exception.StackTrace + exception.InnerException);
            }
        }

        private bool CancelAllGz()
        {
            // Cancels every credit-type panel that has a trade number. The loop carries on after a
            // failure, and the method returns false if any cancel fails or an exception occurs.
            // Panels, gzBillId and IsUsedCredit are left as they are. When paylines is at least 1,
            // every such panel is cancelled by the same bill number.
            bool allCancelled = true;
            try
            {
                foreach (var item in payMethodWrap.Children)
                {
                    if (item is PayMethodResultPanel)
                    {
                        PayMethodResultPanel pmrp = item as PayMethodResultPanel;
                        if (pmrp != null && pmrp.MobilePayTradeNo != null)
                        {
                            if (pmrp.PayMethodModel.pmtype == PublicClass.GZXF_TYPE_ID)
                            {
                                string billnoorTradeNo = SAM_MenuModel.paylines >= 1 ? SAM_MenuModel.billno : pmrp.MobilePayTradeNo;
                                bool cancelled = Api.GzDealCancel(billnoorTradeNo);
                                if (!cancelled)
                                {
                                    allCancelled = false;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                WriteLog("cancelAllGz出错" + exception.Message + exception.StackTrace + exception.InnerException);
                allCancelled = false;
            }
            return allCancelled;
        }

        /// <summary>
        /// 会员
        /// </summary>
        private void DoMemberPay()
        {
            // Builds MemberPayParms from every panel and opens the member transaction preview.
            // PayAmount is reset here and summed again from the adjusted line amounts.
            try
            {
                WriteLog(Application.Current.TryFindResource("str_Themembertransactionpreviewwindowopening").ToString());
                List<PaySuccessfulResultInfo> paySuccessfulResultInfoList = new List<PaySuccessfulResultInfo>();
                List<PaymentListItem> paymentList = new List<PaymentListItem>();
                PayAmount = 0.0;
                Dictionary<string, int> PayInfo = new Dictionary<string, int>();
                bool hasResidentPayFirst = false;
                foreach (var item in payMethodWrap.Children)
                {
                    if (item is PayMethodResultPanel)
                    {
                        PayMethodResultPanel pmrp = item as PayMethodResultPanel;
                        if ((pmrp != null) && (pmrp.PayMethodModel != null))
                        {
                            // 现金支付方式需扣除找零金额
                            double currPayAmount = pmrp.PayAmount;
                            double currOriginalAmount = pmrp.originalamount;
                            int currstoredpay = pmrp.StoredPay;
                            // A cash line is reduced by the change shown in lbZHAOLING. Empty or
                            // non-numeric label text leaves it unchanged. For example, cash 100
                            // with a label of 12.5 gives 87.5.
                            if (pmrp.PayMethodModel.pmtype == PublicClass.CASH_PAYMENT_TYPE_ID)
                            {
                                double moLingPrice = 0.0;
                                if ((this.lbZHAOLING != null) && (this.lbZHAOLING.Content.ToString().Length > 0))
                                {
                                    if (double.TryParse(this.lbZHAOLING.Content.ToString(), out moLingPrice))
                                    {
                                        currPayAmount -= moLingPrice;
                                    }
                                }
                            }

                            #region 押金在第一个符合条件的支付方式中扣除
                            // The deposit is taken once, from the first line of pmtype 1, 3, 7 or
                            // 12 whose adjusted amount covers it. Smaller lines are skipped, and
                            // if no line covers it nothing is deducted. For example, 100 with a
                            // deposit of 30 gives price 70 and lowers storedpay by 3000. storedpay
                            // and the original amount are clamped at 0.
                            if ((depositControl != null) && (!hasResidentPayFirst))
                            {
                                if ((pmrp.PayMethodModel.pmtype == 1)
                                    || (pmrp.PayMethodModel.pmtype == 3)
                                    || (pmrp.PayMethodModel.pmtype == 7)
                                    || (pmrp.PayMethodModel.pmtype == 12))
                                {
                                    if (currPayAmount >= depositControl.DepositAmount)
                                    {
                                        hasResidentPayFirst = true;
                                        currPayAmount = Math.Round((currPayAmount - depositControl.DepositAmount), 2, MidpointRounding.AwayFromZero);
                                        currOriginalAmount = Math.Round((currOriginalAmount - depositControl.DepositAmount), 2, MidpointRounding.AwayFromZero);
                                        currstoredpay -= Convert.ToInt32(depositControl.DepositAmount * 100);
                                        if (currstoredpay < 0)
                                        {
                                            currstoredpay = 0;
                                        }
                                        if (currOriginalAmount < 0)
                                        {
                                            currOriginalAmount = 0;
                                        }
                                    }
                                }
                            }
                            #endregion
                            // The payment list carries the adjusted amounts, not the panel's raw
                            // values.
                            paymentList.Add(new PaymentListItem
                            {
                                pmid = pmrp.PayMethodModel.pmid,
                                buluflag = pmrp.BuluFlag,
                                pmtype = pmrp.PayMethodModel.pmtype,
                                price = currPayAmount,
                                originalamount= currOriginalAmount,
                                storedpay = currstoredpay,
                                passages = pmrp.passages,
                                paysubchannel = pmrp.paysubchannel
                            });
                            this.PayAmount += currPayAmount;
                            #region 会员支付方式汇总
                            // pay_info sums each line in cents per wsh_id. For example, two lines
                            // with the same wsh_id paying 10.25 and 3.10 give 1025 + 310 = 1335.
                            if (!PayInfo.ContainsKey(pmrp.PayMethodModel.wsh_id.ToString()))
                            {
                                PayInfo.Add(pmrp.PayMethodModel.wsh_id.ToString(), Convert.ToInt32(Math.Round(currPayAmount, 2) * 100));
                            }
                            else
                            {
                                PayInfo[pmrp.PayMethodModel.wsh_id.ToString()] += Convert.ToInt32(Math.Round(currPayAmount, 2) * 100);
                            }
                            #endregion
                        }
                    }
                    else if (item is MemberCardPayResultPanel)
                    {
                        // Member card panels add only their existing payment result; they do not
                        // count toward PayAmount or the payment list.
                        MemberCardPayResultPanel mcprp = item as MemberCardPayResultPanel;
                        if (mcprp != null)
                        {
                            paySuccessfulResultInfoList.Add(mcprp.PaySuccessfulResultInfo);
                        }
                    }
                }
                MemberPayParms mpp = new MemberPayParms();
                mpp.employees = new List<Employee>();
                // The order's user from SAM_MenuModel is sent as a single employee with role 1.
                mpp.employees.Add(new Employee()
                {
                    emp_code = SAM_MenuModel.useepno,
                    emp_name = SAM_MenuModel.useepname,
                    emp_avatar = SAM_MenuModel.useepphoto,
                    emp_role = 1
                });

                mpp.Remark = this.Remarks;
                mpp.PaymentList = paymentList;
                mpp.ConsumeAmount = this.PayAmount;
                mpp.ExpandSale = SAM_MenuModel.expandsale;
                mpp.changeAmount = SAM_MenuModel.changeamount;

                // Receipts are the displayed total less any deposit, rounded to 2 decimals. For
                // example, 120 with a deposit of 20 gives 100. Text that does not parse throws
                // here, so the preview is never opened.
                mpp.ReceiptsAmount = Math.Round(double.Parse(Txtbtotalconsume.Text.ToString()) - (depositControl == null ? 0 : depositControl.DepositAmount), 2, MidpointRounding.AwayFromZero);
                #region wsh
                mpp.PaySuccessfulResultInfoList = paySuccessfulResultInfoList;
                mpp.MemberConsumeAcreditFlag = SAM_MenuModel.memberconsumeacreditflag;
                // A null authorised payment-method list is sent as an empty list.
                mpp.AcreditPaymentMethod = SAM_MenuModel.acreditpaymentmethod != null ? SAM_MenuModel.acreditpaymentmethod : new List<int>();
                mpp.MemberConsumeAcreditPrice = SAM_MenuModel.memberconsumeacreditprice;
                mpp.MemberConsumeCouponFlag = SAM_MenuModel.memberconsumecouponflag;
                mpp.MemberConsumeCouponPrice = SAM_MenuModel.memberconsumecouponprice;
                mpp.MemberConsumeAcreditOutFlag = SAM_MenuModel.memberconsumeacreditoutflag;
                mpp.MemberConsumeCouponOutFlag = SAM_MenuModel.memberconsumecouponoutflag;
                mpp.pay_info = PayInfo;
                #endregion
                bool isFpkz = false;
                // The invoice flag is set only when SetInvoice is visible and its Tag reads "1".
                if ((SetInvoice.Visibility == Visibility.Visible) && (SetInvoice.Tag.ToString() == "1"))
                {
                    isFpkz = true;
                }
                else
                {
                    isFpkz = false;
                }
                WriteLog("打开会员交易预览窗口");
                // The preview opens disabled, in mode 1, with the result handler attached before
                // ShowDialog. The log line after it runs only once the dialog has closed.
                MemberPayValidWindow mpvw = new MemberPayValidWindow(mpp, isFpkz, 1);
                mpvw.MemberPayValidResultHandler += this.Mpvw_MemberPayValidResultHandler;
                mpvw.Owner = this;
                mpvw.IsEnabled = false;
                mpvw.ShowInTaskbar = false;
                mpvw.ShowDialog();
                WriteLog(Application.Current.TryFindResource("str_Themembertransactionpreviewwindowisopened").ToString());
            }
            catch (Exception exception)
            {
                WriteLog("doMemberPay出错" + exception.Message + exception.StackTrace + exception.InnerException);
            }
        }

        /// <summary>
        /// 会员选择卡号以后
        /// </summary>
        private void Mpvw_MemberPayValidResultHandler(object sender, MemberPayValidWindow.MemberPayValidResultEventArgs e)
        {
            // Runs when the member preview window reports its result.
            try
            {
                // On success, the commit flag is stored and checkOutBizContentMemberList is
                // rebuilt. The list is replaced only when results are present, so an empty result
                // keeps the previous list.
                if (e.IsSuccess)
                {
                    WriteLog(string.Format(Application.Current.TryFindResource("str_ThemembertransactionwassuccessfulNextPayFlag0").ToString(), 1));
                    IsMemberPayDealCommitSuccess = e.IsDealCommitSuccess;
                    if ((e.PaySuccessfulResultInfoList != null) && (e.PaySuccessfulResultInfoList.Count() > 0))
                    {
                        checkOutBizContentMemberList = new List<CheckOutMemberListItem>();
                        foreach (var item in e.PaySuccessfulResultInfoList)
                        {
                            CheckOutMemberListItem checkOutBizContentMemberListItem = new CheckOutMemberListItem();
                            checkOutBizContentMemberListItem.cashConsume = item.CashForCoupons;
                            checkOutBizContentMemberListItem.coinConsume = item.CashForCredit;
                            checkOutBizContentMemberListItem.storeConsume = item.CashForBalance;
                            checkOutBizContentMemberListItem.couponconsume = item.CashForDishesCoupons;
                            if (item.DealPreviewResult != null)
                            {
                                var couponss = item.DealPreviewResult.coupons;
                                // freeCash adds coupon amount times num, rounding each product and
                                // the running total to 2 decimals. Amounts that do not parse count
                                // as 0. For example, "2.50" × 3 plus "4" × 1 gives 7.5 + 4 = 11.5.
                                double freeCash = 0;
                                if (couponss != null)
                                {
                                    foreach (var coupons in couponss)
                                    {
                                        double price = 0;
                                        double.TryParse(coupons.amount.Trim(), out price);
                                        freeCash = Math.Round(freeCash + Math.Round(price * coupons.num, 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                                    }
                                }
                                checkOutBizContentMemberListItem.freeCash = freeCash;
                                // Missing receive_credit, credit or balance values count as 0.
                                // cashOp is always 0, and storeOp is balance divided by 100.
                                checkOutBizContentMemberListItem.freeCoin = item.DealPreviewResult.receive_credit ?? 0;
                                checkOutBizContentMemberListItem.cashOp = 0;
                                checkOutBizContentMemberListItem.coinOp = (item.DealPreviewResult.credit ?? 0);
                                checkOutBizContentMemberListItem.storeOp = (item.DealPreviewResult.balance ?? 0) / 100;
                            }
                            checkOutBizContentMemberListItem.membergrade = item.MemberGradeName;
                            checkOutBizContentMemberListItem.membername = item.MemberName;
                            int yzorwsh = Public.yzorwsh;
                            // When Public.yzorwsh is 7, the member number is the phone if one is
                            // present, else the card number. Other values always use the card
                            // number.
                            if (yzorwsh == 7)
                            {
                                checkOutBizContentMemberListItem.memberno = !string.IsNullOrEmpty(item.MemberPhone) ? item.MemberPhone : item.CardNumber;
                            }
                            else
                            {
                                checkOutBizContentMemberListItem.memberno = item.CardNumber;
                            }
                            checkOutBizContentMemberList.Add(checkOutBizContentMemberListItem);
                        }
                    }
                    // MemberPayValidResult 0 marks success. A throwaway Button named BTNMOBILEPAY
                    // is passed to PayMethod1_CellClick to continue through that handler's branch
                    // for the name.
                    MemberPayValidResult = 0;
                    Button b = new Button();
                    b.Name = "BTNMOBILEPAY";
                    PayMethod1_CellClick(b, null);
                }
                else
                {
                    WriteLog(Application.Current.TryFindResource("str_Membertransactionpreviewwindowclickedthecancelbutton").ToString());
                    // MemberPayValidResult -1 marks cancellation. Every member card panel is then
                    // removed through its own close handler. The loop runs backwards so removals
                    // do not shift indexes still to be visited. InitEnabled then resets the
                    // controls.
                    MemberPayValidResult = -1;
                    for (int index = payMethodWrap.Children.Count - 1; index >= 0; index--)
                    {
                        if (payMethodWrap.Children[index] is MemberCardPayResultPanel)
                        {
                            this.PmrpCRM_CloseButtonClick(payMethodWrap.Children[index], null);
                        }
                    }
                    InitEnabled();
                }
            }
            catch (Exception exception)
            {
                WriteLog("mpvw_MemberPayValidResultHandler出错" + exception.Message + exception.StackTrace + exception.InnerException);
            }
        }

        /// <summary>
        /// 得到会员支付结算数据
        /// </summary>
        /// <returns></returns>
        private MemberCardPaySettleAccountsBizContent GetMemberCardPaySettleAccountsBizContent()
        {
            // Builds settlement data from the first member card panel and stops there. It returns
            // null when no such panel exists. An exception after the object is created, such as a
            // MemberGrade that is not an integer, is logged, and the partly filled object is
            // returned.
            MemberCardPaySettleAccountsBizContent mcBizContent = null;
            try
            {
                foreach (var item in payMethodWrap.Children)
                {
                    if (item is MemberCardPayResultPanel)
                    {
                        MemberCardPayResultPanel mcprp = item as MemberCardPayResultPanel;
                        if (mcprp != null)
                        {
                            mcBizContent = new MemberCardPaySettleAccountsBizContent();
                            mcBizContent.MEMBER_membergrade = mcprp.PaySuccessfulResultInfo.MemberGradeName;
                            mcBizContent.MEMBER_membergradeId = int.Parse(mcprp.PaySuccessfulResultInfo.MemberGrade);
                            mcBizContent.MEMBER_membername = mcprp.PaySuccessfulResultInfo.MemberName;
                            mcBizContent.MEMBER_memberno = mcprp.PaySuccessfulResultInfo.CardNumber;
                            mcBizContent.MEMBER_memberphone = mcprp.PaySuccessfulResultInfo.MemberPhone;
                            mcBizContent.MEMBER_serialno = mcprp.PaySuccessfulResultInfo.DealPreviewBizContent.biz_id;
                            // A credit_amount of 0 falls back to consume_amount as the credited
                            // amount.
                            if (mcprp.PaySuccessfulResultInfo.DealPreviewBizContent.credit_amount == 0)
                            {
                                mcBizContent.MEMBER_credit_amount = mcprp.PaySuccessfulResultInfo.DealPreviewBizContent.consume_amount;
                            }
                            else
                            {
                                mcBizContent.MEMBER_credit_amount = mcprp.PaySuccessfulResultInfo.DealPreviewBizContent.credit_amount;
                            }
                            break;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                WriteLog("GetMemberCardPaySettleAccountsBizContent出错" + exception.Message + exception.StackTrace + exception.InnerException);
            }
            return mcBizContent;
        }

        /// <summary>
        /// 是否包含会员卡支付
        /// </summary>
        /// <returns></returns>
        private bool HasMemberCardPayMethod()
        {
            // Stops at the first member card panel found; an empty wrap gives false.
            bool found = false;
            foreach (var item in payMethodWrap.Children)
            {
                if (item is MemberCardPayResultPanel)
                {
                    found = true;
                    break;
                }
            }
            return found;
        }

        /// <summary>
        /// 移除会员信息
        /// </summary>
        private void RemoveMemberInfo()
        {
            // Restores the discount only when no member card panel remains: the discount amount
            // goes back into totalconsume and the discount fields are cleared. For example, total
            // 90 with discount 10 becomes 100. A second call adds 0 because the amount was reset.
            try
            {
                if ((SAM_MenuModel != null) && (!HasMemberCardPayMethod()))
                {
                    SAM_MenuModel.totalconsume += SAM_MenuModel.discountamount;
                    SAM_MenuModel.discountid = -1;
                    SAM_MenuModel.discountname = string.Empty;
                    SAM_MenuModel.discountamount = 0.0;
                }
            }
            catch (Exception exception)
            {
                WriteLog("RemoveMemberInfo出错" + exception.Message + exception.StackTrace + exception.InnerException);
            }
        }

        /// <summary>
        /// 检查移动支付交易流水号是否重复
        /// </summary>
        /// <param name="TradeNos"></param>
        /// <returns></returns>
        private bool ChecKYDZFPayment(string TradeNos)
        {
            // Returns false when any existing panel has the same trade number, compared after
            // trimming both. It returns true when none matches, when payMethodWrapCount() is
            // false, or when an exception was logged.
            try
            {
                if (this.payMethodWrapCount())
                {
                    foreach (var item in payMethodWrap.Children)
                    {
                        if (item is PayMethodResultPanel)
                        {
                            PayMethodResultPanel prpm = item as PayMethodResultPanel;
                            if ((prpm != null) && (prpm.PayMethodModel != null) && (!string.IsNullOrEmpty(prpm.MobilePayTradeNo)))
                            {
                                if (prpm.MobilePayTradeNo.Trim() == TradeNos.Trim())
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception exception)
            {
                WriteLog("ChecKYDZFPayment出错" + exception.Message + exception.StackTrace + exception.InnerException);
            }
            return true;
        }

        /// <summary>
        /// 支付金额变化事件
        /// </summary>
        /// <param name="pmrp"></param>
        private void Pmrp_CashTextChanged(PayMethodResultPanel pmrp)
        {
            // Recomputes StoredPay in cents, but only for methods whose isnoshishouflag is 1;
            // others keep their value. The inner try keeps a failed diagnostic log line from
            // stopping the calculation.
            try
            {
                try
                {
                    WriteLog(string.Format("{0}-h是否计入实收:{1},0比例或1固定值:{2},比例:{3}", pmrp.PayMethodModel.pmname, pmrp.PayMethodModel.isnoshishouflag, pmrp.PayMethodModel.shishoutype, pmrp.PayMethodModel.shishoupercent));
                }
                catch (Exception) { }
                if (pmrp.PayMethodModel.isnoshishouflag == 1)
                {
                    // pmtype 1 applies the percentage to the amount less dZhaoLing. The rate is
                    // rounded to 4 decimals and the product to 2. For example, 100 less 20 at 50%
                    // gives 40, stored as 4000.
                    if (pmrp.PayMethodModel.pmtype == 1)
                    {
                        pmrp.StoredPay = Convert.ToInt32(Math.Round((pmrp.PayAmount - this.dZhaoLing) * Math.Round(pmrp.PayMethodModel.shishoupercent / 100, 4, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero) * 100);
                    }
                    else
                    {
                        // shishoutype 1 treats shishoupercent as a fixed amount, ignoring what was
                        // paid. For example, 12.5 stores 1250.
                        if (pmrp.PayMethodModel.shishoutype == 1)
                        {
                            pmrp.StoredPay = Convert.ToInt32(Math.Round(Math.Round(pmrp.PayMethodModel.shishoupercent, 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero) * 100);
                        }
                        else
                        {
                            // Otherwise the percentage applies to the full PayAmount. For example,
                            // 80 at 12.5% gives 10, stored as 1000.
                            pmrp.StoredPay = Convert.ToInt32(Math.Round(pmrp.PayAmount * Math.Round(pmrp.PayMethodModel.shishoupercent / 100, 4, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero) * 100);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                WriteLog("pmrp_CashTextChanged出错" + exception.Message + exception.StackTrace + exception.InnerException);
            }
        }

        /// <summary>
        /// 支付方式的删除按钮
        /// </summary>
        private void Pmrp_CloseButtonClick(object sender, EventArgs e)
        {
            // Removes a plain payment line without any remote cancel or refund. Removing a cash
            // line clears EXISTS_XINJIN and txtCASH and calls spZHAOLINGOrspSurplus(true) before
            // the change display is recalculated. The refund record has no trade number, and the
            // panel is removed before Change recomputes totals.
            try
            {
                PayMethodResultPanel pmrp = sender as PayMethodResultPanel;
                if (pmrp.PayMethodModel.pmtype == PublicClass.CASH_PAYMENT_TYPE_ID)
                {
                    this.EXISTS_XINJIN = false;
                    this.txtCASH = null;
                    this.spZHAOLINGOrspSurplus(true);
                }
                BasicsStaticInformationClass.PostinsertRefundRecord(new List<insertRefundRecorditem>
                {
                    new insertRefundRecorditem
                    {
                        amount = pmrp.PayAmount,
                        pmid = pmrp.PayMethodModel.pmid,
                        pmtype = pmrp.PayMethodModel.pmtype
                    }
                }, this.SAM_MenuModel.billno, 2, "", "", "", "", "", "", "", "", "");
                this.payMethodWrapChildrenRemoveVoid(pmrp, false);
                this.Change();
            }
            catch (Exception exception)
            {
                WriteLog("FastFood.FastFoodControl.payMethodResultPanel1_CloseButtonClick出错" + exception.Message + exception.StackTrace + exception.InnerException);
            }
        }
    }
}
