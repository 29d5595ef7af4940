/*
 * Runs one scan-to-pay charge through the ICBC ePay calls on Api, inside a WPF control hosted by a
 * Grid in a Window. The OK handler checks the amount and payment code, fixes the trade number and
 * any tip, and then BeginPay locks the form, starts a 120-second countdown and runs Pay on a
 * background thread. Pay either sends the code or, when IsCashierOrderQuery is set, goes straight
 * to PayOrderQuery, which polls the trade until it is paid, failed, stopped or timed out. Success,
 * cancel and failure all reach the caller through OnPaySuccessful, with IsCancel set for cancels
 * and failures, and the host window is then closed on the UI thread. The timer lowers countSecond
 * on the UI thread, and the polling thread reads it to decide when to give up.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.WpfControls;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls {

    /// <summary>
    /// UnionPay
    /// </summary>
    public partial class UnionPay : UserControl {

        /// <summary>
        /// Signature of Pay, so Pay can be started with BeginInvoke and finished in EndPay through
        /// the delegate carried in AsyncState.
        /// </summary>
        private delegate void DoPayAsync(string payCode, double payMoney, string tradeNo);

        private PayWindowSource Source;
        private double Money;
        private string TradeNo;
        /// <summary>
        /// Raised for success, cancel and failure alike; PaySuccessfulResultInfo.IsCancel tells
        /// them apart.
        /// </summary>
        private EventHandler<PaySuccessfulEventArgs> OnPaySuccessful;
        /// <summary>
        /// When true, the next Pay skips sending the code and only polls the stored TradeNo. It is
        /// set when the fifth poll still reports status 0, and cleared when a different payment
        /// code is entered or the trade closes.
        /// </summary>
        private bool IsCashierOrderQuery;
        private PaymentType CurrentPaymentType;
        private bool isEditmoney;
        /// <summary>
        /// Set from the UI thread by the LblWZF click or by a poll that reports status 2; the
        /// polling loop reads it at the top of each round to stop early.
        /// </summary>
        private bool IsStopQuery;
        private string BillTime;
        private string BillNo;
        /// <summary>
        /// Tip part of the payment: the amount above Money when tipping is allowed, otherwise 0. It
        /// is sent as gratuity on success.
        /// </summary>
        private double chaoMoney;
        /// <summary>
        /// Last code sent. If a retry uses the same code, IsCashierOrderQuery is kept, so the same
        /// trade is polled rather than paid again.
        /// </summary>
        private string oldPayCode = string.Empty;
        private DispatcherTimer disTimer = new DispatcherTimer();
        /// <summary>
        /// Seconds left in the countdown, reset to 120 by Fun; the polling thread treats the trade
        /// as closed at 7 or less.
        /// </summary>
        private int countSecond = 120;

        public UnionPay(PayWindowSource source, EventHandler<PaySuccessfulEventArgs> onPaySuccessful) {
            InitializeComponent();
            Source = source;
            CurrentPaymentType = Source.PmType;
            BillNo = Source.Billno;
            if (CurrentPaymentType == PaymentType.ICBCePay) {
                LblTitle.Content = GetResourceText("str_ICBCepayment");
                LblTitle.Tag = "ALIPAY";
            }
            isEditmoney = Source.CanEditMoney;
            // Rounded to two decimals so the checks against the typed amount work on cents; for
            // example, 35.456 becomes 35.46.
            Money = Math.Round(Source.Money, 2);
            OnPaySuccessful = onPaySuccessful;
            TradeNo = Source.Tradeno;
            BillTime = Source.BillTime;
            Loaded += UnionPay_Loaded;
            btnOk.Click += BtnOk_Click;
            btnOk.TouchDown += BtnOk_Click;
            btnCancel.Click += BtnCancel_Click;
            btnCancel.TouchDown += BtnCancel_Click;
            txtPayCode.TextChanged += TxtPayCode_TextChanged;
            new ControlUtils().FocusTextBox(txtMoney);
            new ControlUtils().FocusTextBox(txtPayCode);
        }

        /// <summary>
        /// A missing resource key makes TryFindResource return null, and then this call throws.
        /// </summary>
        private static string GetResourceText(string key) {
            return Application.Current.TryFindResource(key).ToString();
        }

        /// <summary>
        /// Expects the control to sit directly in a Grid whose parent is the Window. It stops the
        /// GIF and the countdown before closing so that no tick runs afterwards. It does nothing
        /// while the control has no parent.
        /// </summary>
        private void CloseHostWindow() {
            if (Parent != null) {
                GifLoad.StopAnimate();
                disTimer.Stop();
                ((Parent as Grid).Parent as Window).Close();
            }
        }

        /// <summary>
        /// With no handler there is no one to notify, so the window is left open. Otherwise it
        /// reports a cancel with the current amount and trade number, then closes the window.
        /// </summary>
        private void CancelPayment() {
            if (OnPaySuccessful == null) {
                return;
            }
            WriteLog(GetResourceText("str_Canceltransaction"));
            PaySuccessfulResultInfo result = new PaySuccessfulResultInfo();
            result.PaymentType = CurrentPaymentType;
            result.PayMoney = Money;
            result.IsCancel = true;
            result.TradeNo = TradeNo;
            OnPaySuccessful(Source, new PaySuccessfulEventArgs(result));
            CloseHostWindow();
        }

        /// <summary>
        /// Failures are reported as cancels, with PayMsg carrying the message to show. It closes
        /// the window, so it must run on the UI thread, which is why Pay calls it through
        /// Dispatcher.Invoke.
        /// </summary>
        private void ReportPayFailure(string logText, string payMsg) {
            WriteLog(logText);
            PaySuccessfulResultInfo result = new PaySuccessfulResultInfo();
            result.PaymentType = CurrentPaymentType;
            result.PayMoney = Money;
            result.IsCancel = true;
            result.TradeNo = TradeNo;
            result.PayMsg = payMsg;
            OnPaySuccessful(Source, new PaySuccessfulEventArgs(result));
            CloseHostWindow();
        }

        private void TxtPayCode_TextChanged(object sender, TextChangedEventArgs e) {
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e) {
            if (e != null) {
                e.Handled = true;
            }
            try {
                // If no code has been typed, or the OK button is tagged CanClose, it cancels
                // without asking. Otherwise a confirmation dialog decides, and declining only logs
                // the choice and leaves the payment running.
                if (string.IsNullOrEmpty(txtPayCode.Text) || btnOk.Tag.ToString() == "CanClose") {
                    CancelPayment();
                } else {
                    MobilPayCancel cancelWindow = new MobilPayCancel { ShowInTaskbar = false };
                    cancelWindow.OnSuccessed += new MobilPayCancel.OnSuccessHandler(isCancel => {
                        if (isCancel) {
                            CancelPayment();
                        } else {
                            WriteLog(GetResourceText("str_Continuetransaction"));
                        }
                    });
                    cancelWindow.Topmost = true;
                    cancelWindow.ShowDialog();
                }
            } catch (Exception ex) {
                WriteLog(ex.Message);
            }
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e) {
            if (e != null) {
                e.Handled = true;
            }
            if (txtMoney.Text.Trim().Length == 0) {
                Toast.makeText(GrdMain, GetResourceText("str_Pleasefillinthepaymentamount")).show();
                return;
            }
            double payMoney;
            // Text that does not parse leaves payMoney at 0, and the zero check below then rejects
            // it.
            double.TryParse(txtMoney.Text.Trim(), out payMoney);
            // Paying more than Money is refused only when tipping is off and IsLimitMoney is 0.
            // With tipping on, the excess is treated as a tip further down.
            if (payMoney > Money && Source.PmModel.istipping == 0 && Source.IsLimitMoney == 0) {
                Toast.makeText(GrdMain, GetResourceText("str_Thepaymentamountcannotbegreaterthantheoutstandingamount")).show();
                return;
            }
            if (payMoney <= 0d) {
                Toast.makeText(GrdMain, GetResourceText("str_Thepaymentamountmustbegreaterthan0")).show();
                return;
            }
            // A deposit sets a minimum: with depositMoney 50, an amount of 40 is refused and the
            // field is selected for retyping.
            if (Source.depositMoney > 0d && payMoney < Source.depositMoney) {
                txtMoney.Focus();
                txtMoney.SelectAll();
                new PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder(string.Format(Application.Current.FindResource("m_202206061425").ToString(), Source.depositMoney), 2).ShowDialog();
                return;
            }
            string payCode = txtPayCode.Text.Trim();
            if (payCode.Length == 0) {
                Toast.makeText(GrdMain, GetResourceText("str_Pleasescanthecodefirstorenterthepaymentcode")).show();
                return;
            }
            // A new code starts a fresh attempt and clears IsCashierOrderQuery, so Pay sends the
            // code instead of only polling. TradeNo is created only when it is empty, so later
            // codes keep the same trade number.
            if (oldPayCode != payCode) {
                oldPayCode = payCode;
                if (string.IsNullOrEmpty(TradeNo)) {
                    // Uses the last three characters of the bill number; for example, bill
                    // "A1000567" gives "567". A bill number shorter than three characters throws
                    // here.
                    string billSuffix = BillNo.Substring(BillNo.Length - 3);
                    TradeNo = PublicClass.CreateTradeNo(CurrentPaymentType, billSuffix);
                }
                IsCashierOrderQuery = false;
            }
            WriteLog("TradeNo=" + TradeNo);
            // Example: Money 100 and payMoney 110 with tipping on gives chaoMoney 10, which the
            // tip dialog must confirm. Declining stops here, before any request is sent.
            if (payMoney > Money && Source.PmModel.istipping == 1 && Source.IsLimitMoney == 0) {
                chaoMoney = payMoney - Money;
                if (!CheckTip(chaoMoney)) {
                    return;
                }
            } else {
                chaoMoney = 0d;
            }
            BeginPay(payCode, payMoney, TradeNo);
        }

        /// <summary>
        /// Shows the amount with two decimals and makes it editable only when the source allows
        /// editing.
        /// </summary>
        private void UnionPay_Loaded(object sender, RoutedEventArgs e) {
            PublicClass.GetMobilePaymentVoiceReminder();
            txtMoney.Text = Money.ToString("0.00");
            if (isEditmoney) {
                txtMoney.IsReadOnly = false;
            } else {
                txtMoney.IsReadOnly = true;
                txtMoney.Focusable = false;
            }
            txtPayCode.Focus();
        }

        /// <summary>
        /// Replaces the named controls and Source with new, unattached objects and ignores any
        /// exception.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e) {
            try {
                lbMessage = new Label();
                txtMoney = new TextBox();
                txtPayCode = new TextBox();
                LblWZF = new Label();
                LblWZFs = new Label();
                lbMessage = new Label();
                Source = new PayWindowSource();
            } catch (Exception) {
            }
        }

        /// <summary>
        /// IsStopQuery makes the PayOrderQuery loop break at its next round. The caller gets a bare
        /// cancel with no amount, type or trade number. Errors are ignored.
        /// </summary>
        private void LblWZF_MouseDown(object sender, RoutedEventArgs e) {
            if (e != null) {
                e.Handled = true;
            }
            try {
                Label label = sender as Label;
                WriteLog(string.Format(GetResourceText("str_Userclicked01"), label.Content, TradeNo));
                IsStopQuery = true;
                PaySuccessfulResultInfo result = new PaySuccessfulResultInfo();
                result.IsCancel = true;
                OnPaySuccessful(Source, new PaySuccessfulEventArgs(result));
                CloseHostWindow();
            } catch (Exception) {
            }
        }

        /// <summary>
        /// The UI changes run synchronously before Pay starts, so the form is locked and the
        /// countdown reset before any request goes out. Pay then runs on a thread-pool thread with
        /// EndPay as its callback.
        /// </summary>
        private void BeginPay(string payCode, double payMoney, string tradeNo) {
            Dispatcher.Invoke(new Action(() => {
                SpWait.Visibility = Visibility.Visible;
                GifLoad.AnimatedGIFControlLoaded(2);
                GifLoad.StartAnimate();
                Fun();
                SpBtn.Visibility = Visibility.Collapsed;
                GrdMain.Visibility = Visibility.Collapsed;
                txtPayCode.IsReadOnly = true;
                txtPayCode.Focusable = false;
                btnOk.IsEnabled = false;
                btnCancel.IsEnabled = true;
                txtMoney.IsReadOnly = true;
                txtMoney.Focusable = false;
            }));
            DoPayAsync payAsync = new DoPayAsync(Pay);
            payAsync.BeginInvoke(payCode, payMoney, tradeNo, EndPay, payAsync);
        }

        /// <summary>
        /// Runs on the background thread after Pay returns, and EndInvoke rethrows any exception
        /// from Pay here. It re-enables code entry so the user can retry with the same code or a
        /// new one.
        /// </summary>
        private void EndPay(IAsyncResult ar) {
            ((DoPayAsync)ar.AsyncState).EndInvoke(ar);
            Dispatcher.Invoke(new Action(() => {
                btnOk.IsEnabled = true;
                txtPayCode.Focusable = true;
                txtPayCode.IsReadOnly = false;
                btnCancel.IsEnabled = true;
                txtPayCode.Focus();
            }));
        }

        /// <summary>
        /// Runs off the UI thread, so every UI action goes through Dispatcher.Invoke. A code other
        /// than "0" means the request failed; status 1 means paid at once, 0 means pending and is
        /// polled, and any other status fails. A poll result of 0 is success, 2 shows the failure
        /// panel but keeps the window open, 1 leaves the form ready for another try, and any other
        /// value reports a failure.
        /// </summary>
        private void Pay(string payCode, double payMoney, string tradeNo) {
            bool isPaid = false;
            string msg = string.Empty;
            string code = string.Empty;
            WriteLog("tradeNo=" + tradeNo + "payMoney=" + payMoney);
            int payStatus;
            if (IsCashierOrderQuery) {
                WriteLog("IsCashierOrderQuery=true");
                // The stored trade goes through the pending path below, as if the bank had just
                // answered it as pending.
                tradeNo = TradeNo;
                code = "0";
                payStatus = 0;
            } else {
                // The amount is sent in cents as text; for example, 12.5 becomes "1250".
                QrcodePay(payCode, tradeNo, (payMoney * 100d).ToString(), out msg, out code, out payStatus);
            }
            if (code != "0") {
                Dispatcher.Invoke(new Action(() => ReportPayFailure(
                    string.Format(GetResourceText("str_Paymentfailed01"), code, msg),
                    GetResourceText("str_Paymentfailedpleaseretrypayment"))));
            } else if (payStatus == 1) {
                isPaid = true;
            } else if (payStatus == 0) {
                int queryResult = PayOrderQuery(tradeNo, out msg, out code);
                if (queryResult == 0) {
                    isPaid = true;
                } else if (queryResult == 2) {
                    Dispatcher.Invoke(new Action(() => {
                        GrdFail.Visibility = Visibility.Visible;
                        SpWait.Visibility = Visibility.Collapsed;
                        GifLoad.StopAnimate();
                    }));
                } else if (queryResult != 1) {
                    Dispatcher.Invoke(new Action(() => ReportPayFailure(
                        string.Format(GetResourceText("str_Paymentfailed01paymentstatus2"), code, msg, payStatus),
                        GetResourceText("str_Paymentfailedpleaserepay"))));
                }
            } else {
                Dispatcher.Invoke(new Action(() => ReportPayFailure(
                    string.Format(GetResourceText("str_Paymentfailed01paymentstatus2"), code, msg, payStatus),
                    GetResourceText("str_Paymentfailedpleaserepay"))));
            }
            if (isPaid) {
                PaySuccess(payMoney);
            }
        }

        /// <summary>
        /// Polls the trade up to 23 times, sleeping 1 s before the first round, 3 s before the
        /// second and 5 s before each later one, so the 23rd query comes after at least 109 s of
        /// sleep. It returns 0 when paid, -1 when the bank reports failure or an unknown code, 2
        /// when stopped, closed, timed out or on any exception, and 1 when IsCashierOrderQuery is
        /// still set after the loop.
        /// </summary>
        private int PayOrderQuery(string tradeNo, out string msg, out string code) {
            msg = code = string.Empty;
            try {
                int payStatus = 0;
                bool isPaid = false;
                bool isPayClosed = false;
                for (int i = 0; i < 24; i++) {
                    if (IsStopQuery) {
                        break;
                    }
                    if (i == 0) {
                        Thread.Sleep(1000);
                    } else if (i == 1) {
                        Thread.Sleep(3000);
                    } else {
                        Thread.Sleep(5000);
                    }
                    // Gives up shortly before the countdown runs out and treats the trade as
                    // closed.
                    if (countSecond <= 7) {
                        WriteLog(GetResourceText("str_Thetransactionqueryendsin120secondsandtheorderhasexpired") + tradeNo);
                        msg = GetResourceText("str_Transactionclosed");
                        isPayClosed = true;
                        IsCashierOrderQuery = false;
                        break;
                    }
                    // The 24th round only sleeps, then closes the trade without another query.
                    if (i == 23) {
                        WriteLog(string.Format(GetResourceText("str_0queries1"), i + 1, tradeNo));
                        msg = GetResourceText("str_Transactionclosed");
                        isPayClosed = true;
                        IsCashierOrderQuery = false;
                        break;
                    }
                    Api.ICBCQrcodeQuery(new ICBCePayQrcodeQueryRequest { out_trade_no = tradeNo }, out msg, out code, out payStatus);
                    string queryLog = string.Format("第{0}次查询:[{1}],结果{2}/{3}", i + 1, tradeNo, msg, payStatus);
                    if (code == "0") {
                        WriteLog(queryLog);
                        if (payStatus == 1) {
                            isPaid = true;
                            break;
                        }
                        if (payStatus == 2) {
                            IsStopQuery = true;
                            break;
                        }
                    } else if (code == "ex") {
                        WriteLog(queryLog);
                        return 2;
                    } else if (code == "44444") {
                        if (countSecond < 5) {
                            WriteLog(queryLog);
                            return 2;
                        }
                    } else {
                        WriteLog(queryLog);
                        return -1;
                    }
                    // If the fifth query (i equal to 4) still shows status 0, the trade is marked
                    // for polling only, so a retry with the same code will not pay it a second
                    // time.
                    if (i == 4 && payStatus == 0) {
                        WriteLog("第3次查询IsCashierOrderQuery=true");
                        IsCashierOrderQuery = true;
                    }
                }
                // A stop caused by status 2 is a failure and returns -1; a stop requested by the
                // user returns 2.
                if (IsStopQuery) {
                    if (payStatus == 2) {
                        WriteLog(GetResourceText("str_Transactioninquirypaymenthasfailed"));
                        return -1;
                    }
                    WriteLog(GetResourceText("str_Transactioninquiryterminated"));
                    return 2;
                }
                if (isPaid) {
                    WriteLog(GetResourceText("str_Transactioninquirypaymentsuccess"));
                    return 0;
                }
                if (IsCashierOrderQuery) {
                    WriteLog(GetResourceText("str_Transactioninquirypaymentprocessing"));
                    return 1;
                }
                if (isPayClosed) {
                    WriteLog("isPayClosed=true 交易已关闭,请重新支付");
                    return 2;
                }
                return -1;
            } catch (Exception) {
                return 2;
            }
        }

        /// <summary>
        /// Sends the scanned code with the trade number, the amount in cents and the current local
        /// date and time; the results come back through the out parameters.
        /// </summary>
        private void QrcodePay(string payCode, string tradeNo, string money, out string msg, out string code, out int pay_status) {
            Api.ICBCQrcodePay(new ICBCePayQrcodePayRequest {
                qr_code = payCode,
                out_trade_no = tradeNo,
                order_amt = money,
                trade_date = DateTime.Now.ToString("yyyyMMdd"),
                trade_time = DateTime.Now.ToString("HHmmss")
            }, out msg, out code, out pay_status);
        }

        /// <summary>
        /// Called from the polling thread, so the work is marshalled to the UI thread. The host
        /// window is hidden before the handler runs and closed afterwards. PayMoney includes any
        /// tip, and the tip is also given separately in gratuity.
        /// </summary>
        private void PaySuccess(double payMoney) {
            try {
                Dispatcher.Invoke(new Action(() => {
                    if (OnPaySuccessful != null) {
                        PaySuccessfulResultInfo result = new PaySuccessfulResultInfo();
                        result.PaymentType = CurrentPaymentType;
                        result.PayMoney = payMoney;
                        result.IsCancel = false;
                        result.TradeNo = TradeNo;
                        result.BuluFlag = 0;
                        result.gratuity = chaoMoney;
                        ((Parent as Grid).Parent as Window).Hide();
                        OnPaySuccessful(Source, new PaySuccessfulEventArgs(result));
                        CloseHostWindow();
                    }
                }));
            } catch (Exception ex) {
                WriteLog("PaySuccess出错" + ex.StackTrace + ex.Message + ex.TargetSite);
            }
        }

        /// <summary>
        /// Creates a new timer instead of reusing the old one, so a repeated call does not leave a
        /// second Tick handler running. It resets the count to 120 and ticks once a second.
        /// </summary>
        public void Fun() {
            disTimer.Stop();
            disTimer = new DispatcherTimer();
            disTimer.Interval = new TimeSpan(0, 0, 0, 1);
            disTimer.Tick += DisTimer_Tick;
            countSecond = 120;
            disTimer.Start();
        }

        /// <summary>
        /// A DispatcherTimer ticks on the UI thread, so the CheckAccess branch is the one normally
        /// taken. Each tick shows the count and lowers it by one. From 100 down, SpSdqr becomes
        /// visible, which is after about 20 ticks. At 0 the timer stops and the label is cleared.
        /// </summary>
        private void DisTimer_Tick(object sender, EventArgs e) {
            if (countSecond == 0) {
                disTimer.Stop();
                LblDjs.Content = "";
                return;
            }
            if (countSecond < 101) {
                Dispatcher.Invoke(new Action(() => {
                    SpSdqr.Visibility = Visibility.Visible;
                }));
            }
            if (LblDjs.Dispatcher.CheckAccess()) {
                LblDjs.Content = countSecond;
                countSecond--;
                return;
            }
            LblDjs.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => {
                LblDjs.Content = countSecond;
                countSecond--;
            }));
        }

        /// <summary>
        /// All entries are written under the ICBC ePay resource title.
        /// </summary>
        private void WriteLog(string content) {
            Api.WriteLog(GetResourceText("str_ICBCepayment"), content);
        }

        /// <summary>
        /// Shows the tip dialog for the excess and returns its dialog result; a null result would
        /// throw on Value.
        /// </summary>
        private bool CheckTip(double dChaoE) {
            int checkClose = 0;
            PayTip tipWindow = new PayTip(dChaoE) { Topmost = true, Background = { Opacity = 0.7 }, ShowInTaskbar = false };
            tipWindow.OnSuccessed += new PayTip.OnSuccessHandler(close => {
                checkClose = close;
            });
            return tipWindow.ShowDialog().Value;
        }

        /// <summary>
        /// A touch on the text box gives it focus directly.
        /// </summary>
        private void TxtMoney_TouchDown(object sender, TouchEventArgs e) {
            (sender as TextBox).Focus();
        }

        private void TxtPayCode_TouchDown(object sender, TouchEventArgs e) {
            (sender as TextBox).Focus();
        }
    }
}
