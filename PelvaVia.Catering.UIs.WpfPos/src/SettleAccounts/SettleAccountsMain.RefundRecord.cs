/*
 * Handles settlement-window chores for one part of a partial WPF window. It posts refund records
 * for a removed payment, shaped by payment type. It takes member-card payments back off the bill
 * and reloads the bill without member pricing. It checks the shift carry-over flag, and it handles
 * keyboard, touch and button input on the payment search box and the bill scroll controls. The
 * methods share the window's running totals (outstanding, overpaid, paid and coupon-usage amounts)
 * and the result panels in payMethodWrap. Search hits and quick keys become a control whose Tag
 * holds a payment, and that control goes through PayMethod1_CellClick, the same path a payment
 * button takes.
 */
using SimpleReminder = PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Operate;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.PosInfos;
using PelvaVia.Catering.Service.Member;
using PelvaVia.Catering.Service.Operate;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.Handover;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    /// <summary>
    /// SettleAccountsMain.xaml 的交互逻辑
    /// </summary>
    public partial class SettleAccountsMain : System.Windows.Window, PelvaVia.Catering.Plugger.IPluginHost
    {
        /// <summary>
        /// Posts one refund record for the payment shown in the given result panel. The record
        /// always carries a single item and the refund kind 2. The payment type decides which
        /// amount is used and which of the nine trailing string slots are filled. BuFenTuiBool and
        /// backPayAmount only matter for types 7 and 3.
        /// </summary>
        private void PostinsertRefundRecordVoid(PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.PayMethodResultPanel pmrp, bool BuFenTuiBool = false, double backPayAmount = 0)
        {
            switch (pmrp.PayMethodModel.pmtype)
            {
                // Type 7 takes backPayAmount when BuFenTuiBool is set. For example, with PayAmount
                // 80 and backPayAmount 30 it records 30, otherwise 80. The mobile trade number
                // goes in the eighth string slot.
                case 7:

                    BasicsStaticInformationClass.PostinsertRefundRecord(new List<insertRefundRecorditem>
                    {
                        new insertRefundRecorditem
                        {
                            passages = pmrp.passages, //通道号[扫动态码](strPayMethodModel.passages),//通道号[扫动态码](strPayMethodModel.passages)
                            amount = (!BuFenTuiBool) ? pmrp.PayAmount : backPayAmount,
                            pmid = pmrp.PayMethodModel.pmid, //支付方式Id
                            pmtype = pmrp.PayMethodModel.pmtype, //支付类型(1微信 2支付宝 3闪银行 4易闪付 5团购 6挂账 7会员 8抹零 9现金 10其它 11赠送 12快捷支付)

                        }
                    }, SAM_MenuModel.billno,
                               2,
                                "",
                                "",
                                "", "", "", "", "", pmrp.MobilePayTradeNo, "");

                    break;
                // Type 13 always records the full PayAmount and puts pmrp.QucikCardNo in the fifth
                // string slot, ahead of the trade number.
                case 13:

                    BasicsStaticInformationClass.PostinsertRefundRecord(new List<insertRefundRecorditem>
                    {
                        new insertRefundRecorditem
                        {
                            passages = pmrp.passages, //通道号[扫动态码](strPayMethodModel.passages),//通道号[扫动态码](strPayMethodModel.passages)
                            amount = pmrp.PayAmount,
                            pmid = pmrp.PayMethodModel.pmid, //支付方式Id
                            pmtype = pmrp.PayMethodModel.pmtype, //支付类型(1微信 2支付宝 3闪银行 4易闪付 5团购 6挂账 7会员 8抹零 9现金 10其它 11赠送 12快捷支付)

                        }
                    },
                   SAM_MenuModel.billno,
                   2,
                        "",
                        "",
                        "",
                        "",
                        pmrp. QucikCardNo,
                        "",
                        "",
                        pmrp.MobilePayTradeNo, "");
                    break;
                // Type 4 records the full PayAmount and fills only the trade-number slot. It
                // ignores BuFenTuiBool, unlike type 3 below.
                case 4:
                    BasicsStaticInformationClass.PostinsertRefundRecord(new List<insertRefundRecorditem>
                    {
                        new insertRefundRecorditem
                        {
                            passages = pmrp.passages, //通道号[扫动态码](strPayMethodModel.passages),//通道号[扫动态码](strPayMethodModel.passages)
                            amount = pmrp.PayAmount,
                            pmid = pmrp.PayMethodModel.pmid, //支付方式Id
                            pmtype = pmrp.PayMethodModel.pmtype, //支付类型(1微信 2支付宝 3闪银行 4易闪付 5团购 6挂账 7会员 8抹零 9现金 10其它 11赠送 12快捷支付)

                        }
                    },
                     SAM_MenuModel.billno,
                     2,
                     "",
                     "",
                     "",
                     "",
                     "",
                     "",
                     "",
                     pmrp.MobilePayTradeNo, "");

                    break;
                // Type 3 uses the same partial-amount choice as type 7: backPayAmount when
                // BuFenTuiBool is true, else PayAmount.
                case 3:

                    BasicsStaticInformationClass.PostinsertRefundRecord(new List<insertRefundRecorditem>
                    {
                        new insertRefundRecorditem
                        {
                            passages = pmrp.passages, //通道号[扫动态码](strPayMethodModel.passages),//通道号[扫动态码](strPayMethodModel.passages)
                            amount = (!BuFenTuiBool) ? pmrp.PayAmount : backPayAmount,
                            pmid = pmrp.PayMethodModel.pmid, //支付方式Id
                            pmtype = pmrp.PayMethodModel.pmtype, //支付类型(1微信 2支付宝 3闪银行 4易闪付 5团购 6挂账 7会员 8抹零 9现金 10其它 11赠送 12快捷支付)

                        }
                    },
                     SAM_MenuModel.billno,
                     2,
                     "",
                     "",
                     "",
                     "",
                     "",
                     "",
                     "",
                     pmrp.MobilePayTradeNo, "");
                    break;
                //挂账支付方式的退款记录
                case 6:
                    BasicsStaticInformationClass.PostinsertRefundRecord(new List<insertRefundRecorditem>
                    {
                        new insertRefundRecorditem
                        {
                            passages = pmrp.passages,//通道号[扫动态码](strPayMethodModel.passages),//通道号[扫动态码](strPayMethodModel.passages)
                            amount = pmrp.PayAmount,
                            pmid = pmrp.PayMethodModel.pmid, //支付方式Id
                            pmtype = pmrp.PayMethodModel.pmtype, //支付类型(1微信 2支付宝 3闪银行 4易闪付 5团购 6挂账 7会员 8抹零 9现金 10其它 11赠送 12快捷支付)
                        }
                    },
                          SAM_MenuModel.billno,
                          2,
                          pmrp.GzCompany,
                          pmrp.GzCustom,
                          pmrp.GzPhone,
                          "",
                          "",
                          "",
                          "",
                          SAM_MenuModel.billno, "");
                    break;
                // Any other type sends only the refund item. Its bill number comes from
                // statement1.MenuModel rather than SAM_MenuModel, and every string slot is empty.
                default:

                    BasicsStaticInformationClass.PostinsertRefundRecord(new List<insertRefundRecorditem>
                    {
                        new insertRefundRecorditem
                        {
                            passages = pmrp.passages, //通道号[扫动态码](strPayMethodModel.passages),//通道号[扫动态码](strPayMethodModel.passages)
                            amount = pmrp.PayAmount,
                            pmid = pmrp.PayMethodModel.pmid, //支付方式Id
                            pmtype = pmrp.PayMethodModel.pmtype, //支付类型(1微信 2支付宝 3闪银行 4易闪付 5团购 6挂账 7会员 8抹零 9现金 10其它 11赠送 12快捷支付)

                        }
                    },
                       statement1.MenuModel.billno,
                       2,
                        "",
                        "",
                        "",
                        "",
                        "",
                        "",
                        "",
                        "",
                        "");
                    break;
            }

        }


        /// <summary>
        /// Takes back every member-card payment made with cardNumber: it unlocks the card on the
        /// server, drops it from listMemCard and removes its panel. It then reloads the bill with
        /// the member fields cleared. It returns true only when at least one matching panel was
        /// found and every unlock before it succeeded.
        /// </summary>
        private bool RemoveMember(string cardNumber)
        {
            try
            {
                bool blCardNumber = false;
                // The loop starts four from the end and walks backwards, so the last three
                // children of payMethodWrap are never examined. Going backwards keeps the
                // remaining indexes valid while panels are removed.
                for (var i = payMethodWrap.Children.Count - 4; i >= 0; i--)
                {
                    if ((payMethodWrap.Children[i] as PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.MemberCardPayResultPanel) != null)
                    {
                        var paySuccessfulPanel = (payMethodWrap.Children[i] as PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.MemberCardPayResultPanel);
                        if (paySuccessfulPanel != null && paySuccessfulPanel.PaySuccessfulResultInfo.CardNumber == cardNumber)
                        {
                            //解锁会员卡
                            GatewayModel<string> dealUnlockResult = new MemberService().DealUnlock(new DealUnlockRequestModel()
                            {
                                isstorecard = paySuccessfulPanel.PaySuccessfulResultInfo.IsStoreCard,
                                cashier_id = -1,
                                cno = paySuccessfulPanel.PaySuccessfulResultInfo.CardNumber,
                                is_mall = 0
                            }, true
                                                                                 );
                            // A missing reply, or a reply with no list, stops at once with a
                            // reminder. Panels already removed earlier in the loop stay removed,
                            // and the bill refresh below does not run.
                            if (dealUnlockResult == null || dealUnlockResult.list == null)
                            {
                                new SimpleReminder(Application.Current.FindResource("m_202205161150").ToString(), 2).ShowDialog();
                                return false;
                            }
                            // Any error code other than 0 or 90029 shows the server message and
                            // returns false.
                            if (dealUnlockResult.list.errcode != 0 && dealUnlockResult.list.errcode != 90029) //90029:会员卡未加锁
                            {
                                new SimpleReminder(dealUnlockResult.msg, 2).ShowDialog();
                                return false;
                            }

                            listMemCard.Remove(paySuccessfulPanel.PaySuccessfulResultInfo.CardNumber);

                            payWrapChildrenRemoveMemberVoid(paySuccessfulPanel);
                            blCardNumber = true;
                        }
                    }
                }
                // No matching card means nothing changed, so the bill is not reloaded.
                if (!blCardNumber) { return blCardNumber; }
                // The reload request clears memberno and membergrade and resets the special-offer
                // fields, so the server prices the bill without a member. The card coupon state
                // and the member validation result are reset to match.
                AlreadyOrderRequestClass alreadyOrder = new PelvaVia.Catering.Models.Requests.AlreadyOrderRequestClass();


                alreadyOrder.membergrade = "";
                alreadyOrder.memberno = "";
                alreadyOrder.type = 1;
                alreadyOrder.tableno = TableNo;
                alreadyOrder.dsid = -1;
                alreadyOrder.dstype = 0; //固定0
                alreadyOrder.memberpricetype = 0; //默认0，默认会员价为餐点价格
                alreadyOrder.expanddiscount = 0;//专用活动折扣
                alreadyOrder.expandid = null;//专用活动id
                alreadyOrder.expandscope = 0;//专用活动范围
                FirstCardCouponExp = null;
                alreadyOrder.savetype = 1;//打折
                // Only the first bill in the returned list is used. An empty list throws, and the
                // catch below turns that into a false return.
                SAM_MenuModel = Api.GetMenuByTable(alreadyOrder, out _, out _, true)[0];//账单信息
                UsedCqpList = new List<couponsusedClass>(); //使用的卡卷信息List
                MemberPayValidResult = -2;

                if (SAM_MenuModel != null)
                {
                    // The receivable is the bill total plus the deposit, but only while the
                    // deposit box is both visible and checked. For example, a total of 100 with a
                    // deposit of 20 shows "120.00".
                    lbReceivable.Content = (SAM_MenuModel.totalconsume + (syj.Visibility == Visibility.Visible && syj.IsChecked.Value ? deposit_amount : 0)).ToString("0.00");


                    SattxtReceiptsText();
                    ThreePartyDiscountVoid(SAM_MenuModel);

                    // The auxiliary screen gets 1 when the deposit applies and 0 otherwise, the
                    // same condition used just above.
                    AuxiliaryScreenClass.SetFuPingBillDetail(SAM_MenuModel, 3,
                        (syj.Visibility != System.Windows.Visibility.Visible || !syj.IsChecked.Value) ? 0 : 1);
                    Change();
                }

                WriteLog(Application.Current.TryFindResource("str_Memberrechargedandremovedallmemberinformation").ToString());
                return blCardNumber;

            }

            catch (Exception ex)
            {
                // Any exception is logged and reported as false, even if some cards were already
                // unlocked and removed.
                WriteLog("Remove出错" + ex.StackTrace + ex.Message + ex.InnerException);
                return false;
            }
        }

        /// <summary>
        /// 跨班逻辑
        /// </summary>
        private bool CarryoversValid()
        {
            // Returns false when the carry-over time has passed or the check throws, and true
            // otherwise.
            bool result = true;
            try
            {
                // Stops the carry-over timer while the check and any dialog are open, so the same
                // check cannot start again on top of itself.
                this.timerForCarryovers.IsEnabled = false;
                if (Api.CarryoversFlag() == 1)
                {
                    result = false;
                    // The dialog only offers OK. Confirming stops the timer for good, runs the
                    // checkout with 0 and opens the handover window. The result stays false
                    // whichever button is used.
                    if (new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_Thecarrieddowntimehaspassedpleaseclosetheshiftandstartagain").ToString(), MsgBoxButton.OK, MsgBoxImage.Error)
                    {
                        Owner = this,
                        ShowInTaskbar = false
                    }.ShowDialog().Value)
                    {
                        timerForCarryovers.Stop();
                        CheckOutUsing(0, out string ResultCodeR);
                        // The handover window is owned by this window's Owner, not by this window.
                        HandoverWindowFrom(Owner);
                    }
                    else
                    {
                        // Without confirmation the timer is turned back on, so the check runs
                        // again on the next tick.
                        this.timerForCarryovers.IsEnabled = true;
                    }
                }
                else
                {
                    this.timerForCarryovers.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                // An exception leaves the timer disabled and makes the result false.
                WriteLog("CarryoversValid出错" + ex.Message + ex.StackTrace + ex.InnerException);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 打开交接班窗口
        /// </summary>
        private void HandoverWindowFrom(Window MainWindow)
        {
            // Opens the handover window modally in ReceptionShifts mode and blocks until it
            // closes.
            new PelvaVia.Catering.UIs.WpfPos.Handover.HandoverWindow(PelvaVia.Catering.Models.SettleAccounts.HandOverType.ReceptionShifts)
            {
                IsEnabled = true,
                Owner = MainWindow,
                ShowInTaskbar = false
            }.ShowDialog();
        }

        /// <summary>
        /// Every log line from this window is written under the resource text str_checkOut as its
        /// category.
        /// </summary>
        private void WriteLog(string content)
        {
            Api.WriteLog(Application.Current.TryFindResource("str_checkOut").ToString(), content);
        }

        /// <summary>
        /// Sets the invoice box and the print-payment box from the store flags each time the window
        /// loads. A flag value of 1 turns the feature on; any other value turns it off.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (Commons.Public.invoiceflag == 1)
            {
                chkInvoiceVisible();
            }
            else
            {
                chkInvoiceCollapsed();
            }

            if (Commons.Public.checkprintdefault == 1) // 默认打印
            {
                chk_PrintPayment.IsChecked = true;
            }
            else
            {
                chk_PrintPayment.IsChecked = false;
            }
        }



        /// <summary>
        /// Shows the charge label. In both this method and lblChargeCollapsed, the tip label is
        /// shown exactly when gratuityflag is not 0.
        /// </summary>
        private void lblChargeVisible()
        {
            lblCharge.Visibility = Visibility.Visible;

            if (Commons.Public.gratuityflag == 0)
            {
                lblTip.Visibility = Visibility.Collapsed;
            }
            else
            {
                lblTip.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Hides the charge label. The tip label follows gratuityflag here in the same way as in
        /// lblChargeVisible.
        /// </summary>
        private void lblChargeCollapsed()
        {
            lblCharge.Visibility = Visibility.Collapsed;

            if (Commons.Public.gratuityflag == 0)
            {
                lblTip.Visibility = Visibility.Collapsed;
            }
            else
            {
                lblTip.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Shows the invoice box, pre-checked only when invoicedefault is 1.
        /// </summary>
        private void chkInvoiceVisible()
        {
            chk_invoice.Visibility = Visibility.Visible;

            if (Commons.Public.invoicedefault == 1)
            {
                chk_invoice.IsChecked = true;
            }
            else
            {
                chk_invoice.IsChecked = false;
            }
        }

        /// <summary>
        /// Hiding the invoice box also unchecks it, so a hidden box never asks for an invoice.
        /// </summary>
        private void chkInvoiceCollapsed()
        {
            chk_invoice.Visibility = Visibility.Collapsed;
            chk_invoice.IsChecked = false;
        }

        /// <summary>
        /// On Enter, picks the payment whose pmid matches the list's selected value. SelectedValue
        /// must parse as an int, and only payments with a non-null pmnamesp can match.
        /// </summary>
        private void LsbPayment_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                if ((sender as ListBox).SelectedValue == null) return;
                int id = int.Parse((sender as ListBox).SelectedValue.ToString());
                payment pTmp = listPay.Where(o => o.pmnamesp != null && o.pmid == id).FirstOrDefault();
                if (pTmp != null)
                {
                    // Wraps the payment in a Label's Tag so PayMethod1_CellClick treats it like a
                    // press on that payment's button. The search text is then cleared and the list
                    // hidden.
                    Label btnSelected = new Label();
                    btnSelected.Content = pTmp.pmname;
                    btnSelected.Tag = pTmp;
                    this.PayMethod1_CellClick(btnSelected, null);
                    this.payMethodWrapScrollViewer.ScrollToBottom();
                    txtPaymethodPinyin.Text = "";
                    LsbPayment.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// The Down key moves focus into the result list and selects its first item. Enter picks
        /// the selected item the same way LsbPayment_PreviewKeyDown does.
        /// </summary>
        private void TxtPaymethodPinyin_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {

                if (e.Key == Key.Down)
                {
                    LsbPayment.Focus();
                    LsbPayment.SelectedIndex = 0;
                }
                else if (e.Key == Key.Enter || e.Key == Key.Return)
                {
                    if (LsbPayment.SelectedItem != null)
                    {
                        // The selected item must be a payment. If it is not, the cast gives null
                        // and the exception is logged below.
                        int id = (LsbPayment.SelectedItem as payment).pmid;
                        payment pTmp = listPay.Where(o => o.pmnamesp!=null && o.pmid== id).FirstOrDefault();
                        if (pTmp != null)
                        {
                            Label btnSelected = new Label();
                            btnSelected.Content = pTmp.pmname;
                            btnSelected.Tag = pTmp;
                            this.PayMethod1_CellClick(btnSelected, null);
                            this.payMethodWrapScrollViewer.ScrollToBottom();
                            txtPaymethodPinyin.Text = "";
                            LsbPayment.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog("txtPaymethodPinyin_PreviewKeyDown出错" + ex.Message + ex.StackTrace + ex.InnerException);
            }
        }

        /// <summary>
        /// Scrolls the bill view one page down and shows the pressed arrow image. ImgDown_MouseUp
        /// puts the normal image back.
        /// </summary>
        private void ImgDown_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            this.statement_scrollviewer.PageDown();

            ImgDown.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/down-on.png", UriKind.Relative));
        }

        private void ImgDown_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            ImgDown.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/down.png", UriKind.Relative));
        }

        /// <summary>
        /// Scrolls one page up and shows the pressed image. ImgUp_MouseUp restores it.
        /// </summary>
        private void ImgUp_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            this.statement_scrollviewer.PageUp();

            ImgUp.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/up-on.png", UriKind.Relative));
        }

        private void ImgUp_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            ImgUp.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/up.png", UriKind.Relative));
        }

        /// <summary>
        /// Returns true when any current payment is of the mobile, other-coupon, GZXF, bank or
        /// KUAICHONG type. An empty payment list gives false.
        /// </summary>
        private bool CheckPayment()
        {
            bool returnV = false;
            List<PaymentListItem> paymentListTmp = GetCheckOutPaymentList(false);
            if (paymentListTmp.Count > 0)
            {
                for (int i = 0; i < paymentListTmp.Count; i++)
                {
                    if (paymentListTmp[i].pmtype == PublicClass.MOBILE_TYPE_ID || paymentListTmp[i].pmtype == PublicClass.QITAQUAN_TYPE_ID || paymentListTmp[i].pmtype == PublicClass.GZXF_TYPE_ID || paymentListTmp[i].pmtype == PublicClass.BANK_TYPE_ID || paymentListTmp[i].pmtype == PublicClass.KUAICHONG_TYPE_ID)
                    {
                        returnV = true;
                        break;
                    }
                }
            }
            return returnV;

        }

        /// <summary>
        /// Runs the member-card check for cno with PreBillCardNumber and IsWeiXinGain set, so that
        /// call can see it came from this path. It then clears both flags.
        /// </summary>
        public void OpenIDBusinessApproachMethod(string payCode, string cno, payment PaymentTmp)
        {
            try
            {
                PreBillCardNumber = cno;
                IsWeiXinGain = 1;

                CheckOpenMemberButtonClickVoid(cno);

                PreBillCardNumber = "";
                IsWeiXinGain = 0;

                // Only when an amount is still owed does it start the given payment.
                // OpenIDCheckInt and OpenID_PayCode are set just around that call. Any exception
                // is swallowed, and the flags are reset only on the normal path.
                if (dShangQianJE > 0)
                {
                    OpenIDCheckInt = 1;
                    OpenID_PayCode = payCode;
                    PayMethod1_CellClick(new Label { Tag = PaymentTmp }, null);
                    OpenIDCheckInt = 0;
                    OpenID_PayCode = "";

                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// A touch puts keyboard focus into the receipts box.
        /// </summary>
        private void TxtReceipts_TouchDown(object sender, TouchEventArgs e)
        {

            (sender as System.Windows.Controls.TextBox).Focus();
        }

        private void TxtPaymethodPinyin_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as System.Windows.Controls.TextBox).Focus();
        }

        /// <summary>
        /// Maps a quick-key code to the payment type with the lowest order value: "5001" is cash,
        /// "5002" is mobile and "5003" is other coupon. An unknown code, or no payment of that
        /// type, leaves Tag null and nothing happens.
        /// </summary>
        private void QuickKeyFunction(string dataStr)
        {

            ContentControl btnSelected = new ContentControl();

            // The payment list is fetched again each time a quick key is pressed.
            List<payment> returnList = Api.GetPaymentList(out _, out _, true);
            List<payment> payMethodModelTmp = new List<payment>();

            switch (dataStr)
            {
                case "5001":

                    payMethodModelTmp = returnList.Where(o => o.pmtype == PublicClass.CASH_PAYMENT_TYPE_ID).OrderBy(t => t.order).ToList();
                    if (payMethodModelTmp != null && payMethodModelTmp.Count > 0)
                    {
                        btnSelected.Content = payMethodModelTmp[0].pmname;
                        btnSelected.Tag = payMethodModelTmp[0];
                    }

                    break;
                case "5002":
                    payMethodModelTmp = returnList.Where(o => o.pmtype == PublicClass.MOBILE_TYPE_ID).OrderBy(t => t.order).ToList();
                    if (payMethodModelTmp != null && payMethodModelTmp.Count > 0)
                    {
                        // For mobile payment, the display name and the short code are overwritten
                        // on the fetched object itself, and Content is left unset.
                        payMethodModelTmp[0].pmname = Application.Current.TryFindResource("str_Mobilepayment").ToString();
                        payMethodModelTmp[0].pmnamesp = "YDZF";
                        btnSelected.Tag = payMethodModelTmp[0];
                    }
                    break;
                case "5003":
                    payMethodModelTmp = returnList.Where(o => o.pmtype == PublicClass.QITAQUAN_TYPE_ID).OrderBy(t => t.order).ToList();
                    if (payMethodModelTmp != null && payMethodModelTmp.Count > 0)
                    {
                        btnSelected.Content = payMethodModelTmp[0].pmname;
                        btnSelected.Tag = payMethodModelTmp[0];
                    }

                    break;
            }
            if (btnSelected.Tag != null)
            {
                this.PayMethod1_CellClick(btnSelected, null);

            }
        }


        /// <summary>
        /// Returns 1 when the payment has automaticpayment set to 1, the receivable label reads
        /// exactly "0.00" and no payment has been made yet; otherwise 0. Any exception also gives
        /// 1.
        /// </summary>
        private int IsLimitPayMoney(payment model)
        {
            try
            {
                // The test compares the label's text rather than a number, so it depends on the
                // two-decimal format used where the label is set.
                if (model != null && model.automaticpayment == 1 && (lbReceivable.Content.ToString() == "0.00") && GetCheckOutPaymentList(false).Count() < 1)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            catch
            {
                return 1;
            }
        }

        /// <summary>
        /// Set only while syj_Checked flips the box back itself. The finally block clears it even
        /// if the nested call throws.
        /// </summary>
        private bool syjReverting = false;

        /// <summary>
        /// Recomputes the receivable, the receipts text and the change from the deposit box. It
        /// reloads the bill list with a last argument of 1 for deposit or 0 for none. It then tells
        /// the server the new deposit state.
        /// </summary>
        private void syj_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (e != null)
                {
                    e.Handled = true;
                }

                // With no bill loaded, the box change has no effect on the totals.
                if (SAM_MenuModel == null)
                {
                    return;
                }

                if (syj.IsChecked.Value)
                {
                    isNeedDeposit = 1;
                    // For example, a total of 100 with a deposit of 20 shows "120.00". Unchecking
                    // shows "100.00".
                    lbReceivable.Content = (SAM_MenuModel.totalconsume + deposit_amount).ToString("f2");
                    this.SattxtReceiptsText();
                    Change();
                    statement1.LoadBillList(SAM_MenuModel, 0, 3, 1);
                }
                else
                {
                    isNeedDeposit = 0;
                    lbReceivable.Content = (SAM_MenuModel.totalconsume).ToString("f2");
                    this.SattxtReceiptsText();
                    Change();
                    statement1.LoadBillList(SAM_MenuModel, 0, 3, 0);
                }
                // The new deposit state is sent only after the screen has been updated. If the
                // call fails, the box is flipped back and this handler runs again, which undoes
                // the totals without sending again. A reply with no result shows a reminder with
                // no message.
                if (syjReverting) return;
                ApiModel result = new OperateService().IsNeedCafeterDeposit(SAM_MenuModel.billid, syj.IsChecked.Value ? 1 : 0, true);
                if (result == null || result.code != "0")
                {
                    new SimpleReminder(result?.msg, 2).ShowDialog();
                    syjReverting = true;
                    try
                    {
                        syj.IsChecked = !syj.IsChecked;
                        syj_Checked(sender, e);
                    }
                    finally
                    {
                        syjReverting = false;
                    }
                }
            }
            catch (Exception ex)
            {
               WriteLog("收押金错误："+ex.Message +ex.StackTrace);
            }

        }

        /// <summary>
        /// Calls SaveMoLing with 0. A positive return hides sp_ml and shows sdml; zero or below
        /// leaves both as they are.
        /// </summary>
        private void lbl_cancel_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                if (SaveMoLing(0d) > 0)
                {
                    this.sp_ml.Visibility = Visibility.Collapsed;
                    this.sdml.Visibility = System.Windows.Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                WriteLog("抹零撤销错误:" + ex.Message + ex.StackTrace);
            }
        }


        /// <summary>
        /// Sums the six used-coupon amounts and rounds to two places, with midpoints away from
        /// zero, so 0.125 becomes 0.13.
        /// </summary>
        private double getUsedCouponPrice()
        {
            return Math.Round(UsedAlipayprice + UsedCouponsprice + UsedMembercouponsprice + UsedMemberintegralprice + UsedPapercouponsprice + UsedTiktokcouponsprice, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Adds one payment to the coupon and cash tallies. The ref parameters write back to the
        /// caller's variables. The fields dCash, dMONEY, couponsprice, tiktokcouponsprice and
        /// enableCouponPrice are read or changed directly.
        /// </summary>
        private void getInitUse4(double UsedAlipayprice, ref double UsedCouponsprice, double UsedMembercouponsprice, double UsedMemberintegralprice, double UsedPapercouponsprice, ref double UsedTiktokcouponsprice, ref double dCouponJe, int pmrpPayMethodModelPmid, double pmrpPayAmount)
        {
            // -1 means there is no cap. A cap is set only for Pmid7 from couponsprice, or for
            // Pmid26 from tiktokcouponsprice, and only when that field is not -1 itself.
            double tmpCouponsprice = -1;
            if (pmrpPayMethodModelPmid == PublicClass.Pmid7 && couponsprice != -1)
            {
                tmpCouponsprice = couponsprice;
            }
            else if (pmrpPayMethodModelPmid == PublicClass.Pmid26 && tiktokcouponsprice != -1)
            {
                tmpCouponsprice = tiktokcouponsprice;
            }

            // A Pmid21 payment counts as cash: it is added to both dCash and dMONEY and never to
            // the coupon tallies.
            if (pmrpPayMethodModelPmid == PublicClass.Pmid21)
            {
                dCash = Math.Round(dCash + pmrpPayAmount, 2, MidpointRounding.AwayFromZero);
                dMONEY = Math.Round(dMONEY + pmrpPayAmount, 2, MidpointRounding.AwayFromZero);
            }
            else
            {
                if (tmpCouponsprice != -1)
                {
                    double CouponsUsePrice = Math.Round(UsedAlipayprice + UsedCouponsprice + UsedMembercouponsprice + UsedMemberintegralprice + UsedPapercouponsprice + UsedTiktokcouponsprice, 2, MidpointRounding.AwayFromZero);
                    // Under the cap, the used amount grows by the smaller of the payment and what
                    // is left of enableCouponPrice. For example, with enableCouponPrice 50, 30
                    // already used and a payment of 25, UsedCouponsprice grows by 20.
                    if (CouponsUsePrice < tmpCouponsprice)
                    {
                        if (pmrpPayAmount > enableCouponPrice - CouponsUsePrice)
                        {
                            if (pmrpPayMethodModelPmid == PublicClass.Pmid7)
                            {
                                UsedCouponsprice = Math.Round(UsedCouponsprice + enableCouponPrice - CouponsUsePrice, 2, MidpointRounding.AwayFromZero);
                            }
                            else if (pmrpPayMethodModelPmid == PublicClass.Pmid26)
                            {
                                UsedTiktokcouponsprice = Math.Round(UsedTiktokcouponsprice + enableCouponPrice - CouponsUsePrice, 2, MidpointRounding.AwayFromZero);
                            }
                            else
                            {
                                UsedCouponsprice = Math.Round(UsedCouponsprice + enableCouponPrice - CouponsUsePrice, 2, MidpointRounding.AwayFromZero);
                            }
                        }
                        else
                        {
                            if (pmrpPayMethodModelPmid == PublicClass.Pmid7)
                            {
                                UsedCouponsprice = Math.Round(UsedCouponsprice + pmrpPayAmount, 2, MidpointRounding.AwayFromZero);
                            }
                            else if (pmrpPayMethodModelPmid == PublicClass.Pmid26)
                            {
                                UsedTiktokcouponsprice = Math.Round(UsedTiktokcouponsprice + pmrpPayAmount, 2, MidpointRounding.AwayFromZero);
                            }
                            else
                            {
                                UsedCouponsprice = Math.Round(UsedCouponsprice + pmrpPayAmount, 2, MidpointRounding.AwayFromZero);
                            }
                        }
                    }
                    // dCouponJe always grows by the full payment once a cap applies, even when the
                    // used amount was already at the cap.
                    dCouponJe = Math.Round(dCouponJe + pmrpPayAmount, 2, MidpointRounding.AwayFromZero);
                }
            }
        }

        /// <summary>
        /// Opens the Tiktok coupon plugin, found by name, as a modal window owned by this one. If
        /// the plugin is not found, nothing happens.
        /// </summary>
        private void LoadTiktokFunctionPanel(payment pmModel)
        {
            try
            {
                var TiktokCouponsPayWindowSource = PelvaVia.Catering.Commons.Public.GetPluginByName("TiktokCouponsPayContorl");
                if (TiktokCouponsPayWindowSource != null)
                {
                    WriteLog("打开TiktokCouponsPay窗口");
                    // The plugin first gets this window as its host, then the payment details.
                    // SaveTiktokMethod is the public method it can call back on success.
                    TiktokCouponsPayWindowSource.Register(this);
                    TiktokCouponsPayWindowSource.Register(new object[] { new PayWindowSource()
                        {
                            // The deposit is passed only when the deposit box is visible and
                            // checked and no deposit has been collected yet; otherwise 0.
                            depositMoney = syj.Visibility== Visibility.Visible && syj.IsChecked.Value && !IsCollectDeposited()?deposit_amount:0,
                             IsLimitMoney=IsLimitPayMoney(pmModel),
                             PmModel=pmModel,
                             Money=dShangQianJE,
                             PmType = PelvaVia.Catering.Models.PaymentType.TiktokCoupons,
                             CouponsPrice=tiktokcouponspriceYouhuiMoney,
                             Billno=SAM_MenuModel.billno,
                             BillId=SAM_MenuModel.billid,
                             PayTypeInfo=1
                        }
                    });

                    Window win = (TiktokCouponsPayWindowSource.GetContentControl() as Window);
                    win.Owner = this;
                    win.ShowInTaskbar = false;
                    // Changes the opacity of the plugin window's background brush. This throws if
                    // the window has no Background, and the catch below logs it.
                    win.Background.Opacity = 0.7;

                    win.ShowDialog();
                }
            }
            catch (Exception ex)
            {
               Api.WriteLog("SettleAccountsMain, TiktokCouponsPayContorl[错误]:", ex.Message + ex.StackTrace);
            }


        }

        /// <summary>
        /// Handles a Tiktok coupon success through the same handler as the other pay windows. It
        /// then, on the UI thread, recomputes the totals and may auto-confirm the checkout when
        /// nothing is owed.
        /// </summary>
        public void SaveTiktokMethod(PayWindowSource Source, PaySuccessfulResultInfo result)
        {
            Xmd_PayWindowSuccessful(Source, new PaySuccessfulEventArgs(result));

            // Dispatcher.Invoke blocks until the UI thread has run the recompute, so the caller
            // returns only after the totals are updated.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                Change(false);
                CheckdShangQianJEBtnOkPayMethodClick(Source.PmModel.automaticpayment, Application.Current.TryFindResource("str_NewMEITUANsuccesstheoutstandingamountis0automaticclickconfirmationcheckoutbutton").ToString(), Application.Current.TryFindResource("str_PaymentcannotbedirectlysettledbyNewMEITUANandtheoutstandingamountis").ToString());
            }));
        }

        /// <summary>
        /// Removes a Tiktok coupon result panel when its close button is pressed. A refund prompt
        /// is shown only when taking this payment away would drop the paid total below the overpaid
        /// amount.
        /// </summary>
        private void PmrmTiktok_CloseButtonClick(object sender, EventArgs e)
        {
            try
            {
                // The sender must be a Border inside a Grid inside the result panel. Any other
                // layout makes these casts fail, and the catch logs it.
                Grid btnNum = (Grid)((Border)sender).Parent;
                PayMethodResultPanel pmrp = new PayMethodResultPanel();
                pmrp = btnNum.Parent as PayMethodResultPanel;

                // For example, with 60 paid, 20 overpaid and a 50 payment being removed: 50 is
                // more than 20, and 60 − 50 = 10 is below 20, so the refund prompt is shown first.
                if (pmrp.PayAmount > dChaoE && dShangQianJE < 0)
                {
                    if (dFuKuanJE - pmrp.PayAmount < dChaoE)
                    {
                        // If the prompt is declined, the panel stays and the method returns.
                        bool blTuiKuanMsgWindow = FastFoodTuiKuanMsgWindowOpenVoid(pmrp.PayMethodModel, pmrp.PayAmount);

                        if (blTuiKuanMsgWindow)
                        {
                            // The panel is removed only when PmrmTiktokCloseClickVoid returns
                            // true. A false return ends the method before the auto-confirm check
                            // below.
                            bool bl1 = PmrmTiktokCloseClickVoid(pmrp);
                            if (!bl1)
                            {
                                return; //不执行则返回
                            }
                        }
                        else
                        {
                            return; //不执行则返回
                        }
                    }
                    else
                    {
                        bool bl1 = PmrmTiktokCloseClickVoid(pmrp);
                        if (!bl1)
                        {
                            return; //不执行则返回
                        }
                    }
                }
                else
                {
                    bool bl1 = PmrmTiktokCloseClickVoid(pmrp);
                    if (!bl1)
                    {
                        return; //不执行则返回
                    }
                }

                // After a fanjie payment is removed, and FanjieRefundlastOneBool is set, the
                // checkout step runs with no auto-pay and empty messages.
                if (pmrp.PayMethodModel.fanjieflag == 1 && FanjieRefundlastOneBool)
                {
                    CheckdShangQianJEBtnOkPayMethodClick(0, "", "");
                }
            }
            catch (Exception ex)
            {
                WriteLog("pmrp_CloseButtonClick出错" + ex.Message + ex.StackTrace + ex.InnerException);
            }

        }


    }
}
