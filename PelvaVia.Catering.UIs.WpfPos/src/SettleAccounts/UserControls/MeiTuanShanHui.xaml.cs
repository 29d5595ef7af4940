/*
 * Redeems a numeric coupon code, typed or entered on an on-screen keypad, against the current
 * bill. The code is first checked against locally recorded serial numbers, then a background task
 * queries the order and its trade detail and checks status and amount against the bill. It then
 * records the serial and reports the result to the caller's callback after closing the host
 * window. While the query runs, a one-second countdown from 120 updates the wait panel. The isNext
 * flag is shared between the UI thread and that task, and StopAnimate or Back clear it to halt any
 * later steps.
 */
using SimpleReminder = PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PelvaVia.Catering.Models.Payment.ShanHui;
using PelvaVia.Catering.Service.Payment;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
using System.Threading.Tasks;
using PelvaVia.Catering.Service.Trade;
using System.Windows.Threading;
using PelvaVia.Catering.Models;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls
{
    /// <summary>
    /// MeiTuanShanHui.xaml 的交互逻辑
    /// </summary>
    public partial class MeiTuanShanHui : UserControl
    {
        /// <summary>
        /// Keeps the bill source and the callback for Back; if the callback is null, Back does
        /// nothing, so neither cancel nor success closes the window.
        /// </summary>
        public MeiTuanShanHui(PayWindowSource source,
            EventHandler<PaySuccessfulEventArgs> onPaySuccessful)
        {
            InitializeComponent();
            Source = source;
            OnPaySuccessful = onPaySuccessful;
            try
            {
                if (source.Billno == "000")
                    billId = long.Parse(Public.OgnNo + DateTimeHelper.GetTimeStamp());
                else
                    billId = long.Parse(source.Billno);
            }
            catch { billId = long.Parse(DateTimeHelper.GetTimeStamp() + new Random(DateTime.Now.Millisecond).Next(10000, 99999).ToString()); }

            // Focusing the coupon box on load lets typed or keypad input land there, since
            // KeyboardClick edits at its caret.
            Loaded += (s, e) =>
            {
                txt_coupon.Focus();
            };
        }
        /// <summary>
        /// One timer is reused across attempts; Btn_Ok_Click rewires its Tick handler each time.
        /// </summary>
        DispatcherTimer countDownTimer = new DispatcherTimer();
        ShanHuiService shanHuiService = new ShanHuiService();
        /// <summary>
        /// Read by the background task before each step; StopAnimate and Back set it false so a
        /// stopped attempt produces no further dialogs or payment.
        /// </summary>
        bool isNext = true;
        /// <summary>
        /// Seconds left on the wait panel, reset to 120 on each attempt and decremented once per
        /// tick.
        /// </summary>
        int countDown = 120;
        long billId;
        private void Btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            // The null check lets this handler be called directly without event arguments.
            if (e != null) e.Handled = true;
            Back(new PaySuccessfulResultInfo()
            {
                IsCancel = true,
            });
        }
        PayWindowSource Source;
        EventHandler<PaySuccessfulEventArgs> OnPaySuccessful;
        private void Btn_Ok_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            // Re-arms the flag, since an earlier StopAnimate left it false.
            isNext = true;
            string orderId = txt_coupon.Text.Trim();
            if (!ValidateUtil.IsNumber(txt_coupon.Text.Trim()))
            {
                new SimpleReminder(Application.Current.TryFindResource("str_Pleaseenterthecorrectcouponcode").ToString(), 2).ShowDialog();
                return;
            }
            // Codes already recorded locally are rejected before any remote query.
            if (new TradeService().SerialnoExist(orderId, true))
            {
                new SimpleReminder(Application.Current.TryFindResource("shanhui_msg_10").ToString(), 2).ShowDialog();
                return;
            }
            GrdConsum.Visibility = Visibility.Hidden;
            SpWait.Visibility = Visibility.Visible;
            GifLoad.AnimatedGIFControlLoaded(2);
            GifLoad.StartAnimate();
            countDown = 120;
            countDownTimer.Interval = new TimeSpan(0, 0, 0, 1);
            // Removing before adding keeps exactly one CountDown handler however many times the
            // button is pressed.
            countDownTimer.Tick -= CountDown;
            countDownTimer.Tick += CountDown;
            countDownTimer.Start();
            ShanHuiModel<OrderQueryModel> orderQueryModel = null;
            // The queries run off the UI thread; every UI change inside goes through
            // Dispatcher.Invoke, which waits for the UI thread.
            Task.Factory.StartNew(() =>
            {
                orderQueryModel = shanHuiService.GetOrder(orderId, false);
                // Any null result, a code other than "0" or an empty inner data leads to the
                // not-found message.
                if (orderQueryModel != null && orderQueryModel.code == "0" && orderQueryModel.data.data != null)
                {
                    // Status 20 is logged as unpaid and 30 as refunded; StopAnimate inside the
                    // synchronous Invoke clears isNext, so the later blocks are skipped.
                    if (orderQueryModel.data.data.status == 20 && isNext)
                    {
                        Dispatcher.Invoke(new Action(() =>
                        {
                            Api.WriteLog("MeiTuanShanHui,", "订单未支付：" + orderId);
                            StopAnimate();
                            new SimpleReminder(Application.Current.TryFindResource("shanhui_msg_4").ToString(), 2).ShowDialog();
                        }));
                    }
                    if (orderQueryModel.data.data.status == 30 && isNext)
                    {
                        Dispatcher.Invoke(new Action(() =>
                        {
                            Api.WriteLog("MeiTuanShanHui,", "订单已退款：" + orderId);
                            StopAnimate();
                            new SimpleReminder(Application.Current.TryFindResource("shanhui_msg_6").ToString(), 2).ShowDialog();
                        }));
                    }
                    if (orderQueryModel.data.data.status == 10 && isNext)
                    {
                        if (Source.depositMoney > 0)
                        {
                            // With a deposit, the coupon may cover only the rest: Money 100 and
                            // deposit 30 allow up to 70, so an original amount of 80 is rejected
                            // here.
                            if (orderQueryModel.data.data.originalAmount > Source.Money - Source.depositMoney)
                            {
                                Dispatcher.Invoke(new Action(() =>
                                {
                                    StopAnimate();
                                    new SimpleReminder(Application.Current.TryFindResource("m_202206061426").ToString(), 2).ShowDialog();
                                }));
                            }
                        }
                    }

                    if (isNext)
                    {
                        // Proceeds for status 10 when the original amount fits the amount owed, or
                        // always when IsLimitMoney is 1; otherwise the amount message is shown.
                        if (orderQueryModel.data.data.status == 10 && (orderQueryModel.data.data.originalAmount <= Source.Money || Source.IsLimitMoney == 1))
                        {
                            // Amounts are passed on in cents, truncated by the cast: 25.50 becomes
                            // 2550.
                            int storePay = (int)(orderQueryModel.data.data.originalAmount * 100);
                            // When the detail query succeeds, its dues replace the original amount
                            // as the stored figure.
                            var queryTradeDetail = shanHuiService.QueryTradeDetail(orderQueryModel.data.data.dpOrderCode, false);
                            if (queryTradeDetail != null && queryTradeDetail.code == "0" && queryTradeDetail.data.data != null)
                                storePay = (int)(queryTradeDetail.data.data.dues * 100);
                            if (!isNext) return;
                            bool proceed = false;
                            // Reading isNext and disabling both cancel labels in one UI-thread
                            // step keeps the user from cancelling once recording begins.
                            Dispatcher.Invoke(new Action(() =>
                            {
                                proceed = isNext;
                                if (proceed) { LblWaitCancel.IsEnabled = false; LblFailBack.IsEnabled = false; }
                            }));
                            if (!proceed) return;
                            // If recording the serial fails, it is reported as already used.
                            if (new TradeService().SerialnoSet(orderId, false))
                            {
                                Dispatcher.Invoke(new Action(() =>
                                {
                                    // MemberPhone carries the dpOrderCode; the flag is checked
                                    // again because a cancel may have run in between.
                                    if (isNext)
                                        Back(new PaySuccessfulResultInfo()
                                        {
                                            IsCancel = false,
                                            TradeNo = orderId,
                                            StoredPay = storePay,
                                            PayMoney = orderQueryModel.data.data.originalAmount,
                                            MemberPhone = orderQueryModel.data.data.dpOrderCode
                                        });
                                }));
                            }
                            else
                            {
                                Dispatcher.Invoke(new Action(() =>
                                {
                                    Api.WriteLog("MeiTuanShanHui,", "订单已使用：" + orderId);
                                    StopAnimate();
                                    new SimpleReminder(Application.Current.TryFindResource("shanhui_msg_10").ToString(), 2).ShowDialog();
                                }));
                            }
                        }
                        else
                            Dispatcher.Invoke(new Action(() =>
                            {
                                // Shows the original amount and the amount owed to two decimals.
                                Api.WriteLog("MeiTuanShanHui,", "订单原价大于尚欠金额：" + orderId);
                                StopAnimate();
                                new SimpleReminder(string.Format(Application.Current.TryFindResource("shanhui_msg_3").ToString(),
                                    orderQueryModel.data.data.originalAmount.ToString("f2"), Source.Money.ToString("f2")), 5).ShowDialog();
                            }));
                    }
                }
                else
                    Dispatcher.Invoke(new Action(() =>
                    {
                        // Logged as order not found.
                        Api.WriteLog("MeiTuanShanHui,", "订单不存在：" + orderId);
                        StopAnimate();
                        new SimpleReminder(Application.Current.TryFindResource("shanhui_msg_5").ToString(), 2).ShowDialog();
                    }));
            });
        }

        /// <summary>
        /// Returns to the input view after a failed attempt and re-enables the cancel labels that
        /// the recording step disabled.
        /// </summary>
        private void StopAnimate()
        {
            isNext = false;
            countDownTimer.Stop();
            GifLoad.StopAnimate();
            GrdConsum.Visibility = Visibility.Visible;
            SpWait.Visibility = Visibility.Hidden;
            this.LblWaitCancel.IsEnabled = true;
            LblFailBack.IsEnabled = true;
        }

        /// <summary>
        /// Ends the dialog for both cancel and success, stopping the timer and the animation first
        /// so no tick fires afterwards.
        /// </summary>
        private void Back(PaySuccessfulResultInfo result)
        {
            if (OnPaySuccessful != null)
            {
                isNext = false;
                countDownTimer.Stop();
                GifLoad.StopAnimate();
                // The window is closed before the callback runs, and Source is passed as the event
                // sender.
                System.Windows.Window.GetWindow(this).Close();
                OnPaySuccessful(Source, new PaySuccessfulEventArgs(result));
            }
        }
        /// <summary>
        /// Runs on each one-second tick and shows the current value before decrementing it.
        /// </summary>
        private void CountDown(object sender, EventArgs e)
        {
            // After 120 shown values, the next tick hides the wait panel and shows the failure
            // grid.
            if (countDown == 0)
            {
                countDownTimer.Stop();
                LblDjs.Content = "";
                GrdFail.Visibility = Visibility.Visible;
                SpWait.Visibility = Visibility.Hidden;
                GifLoad.StopAnimate();
                return;
            }
            // SpSdqr appears from the tick that shows 100, which is the 21st tick.
            if (countDown < 101)
                Dispatcher.Invoke(new Action(() =>
                {
                    SpSdqr.Visibility = Visibility.Visible;
                }));
            // Updates the label directly on its own thread, otherwise queues the update to its
            // dispatcher.
            if (LblDjs.Dispatcher.CheckAccess())
            {
                LblDjs.Content = countDown;
                countDown--;
            }
            else
            {
                LblDjs.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)delegate
                {
                    LblDjs.Content = countDown;
                    countDown--;
                });
            }
        }
        /// <summary>
        /// Edits txt_coupon at its caret for on-screen keypad presses.
        /// </summary>
        private void KeyboardClick(object sender, CalculatorArgs e)
        {
            string num = e.Num;
            int index;
            // Any key with an empty Num, including delete, is ignored.
            if (string.IsNullOrEmpty(num))
                return;
            switch (e.KeyType)
            {
                case CalculatorKeyType.Num:
                case CalculatorKeyType.Point:
                    index = txt_coupon.SelectionStart;
                    // Replaces the selection with the key: text "123" with the caret at 1 and key
                    // "5" becomes "1523", with the caret moved to 2.
                    txt_coupon.Text = txt_coupon.Text.Substring(0, index) + num + txt_coupon.Text.Substring(index + txt_coupon.SelectedText.Length);
                    // The double-zero key inserts two characters, so the caret advances two
                    // places.
                    if (num == "00")
                        index = index + 2;
                    else
                        index = index + 1;
                    txt_coupon.Focus();
                    txt_coupon.Select(index, 0);
                    break;
                case CalculatorKeyType.Delete:
                    index = txt_coupon.SelectionStart;
                    // With a selection, the selection is removed and the caret goes to its start;
                    // without one, the character before the caret is removed: "1523" with the
                    // caret at 2 becomes "123", caret 1.
                    int idex2 = txt_coupon.SelectedText.Length > 0 ? index : index - 1;
                    // With the caret at 0 and no selection there is nothing to delete.
                    if (index != 0 || txt_coupon.SelectedText.Length > 0)
                    {
                        txt_coupon.Text = txt_coupon.Text.Substring(0, idex2) + txt_coupon.Text.Substring(index + txt_coupon.SelectedText.Length);
                        txt_coupon.Focus();
                        txt_coupon.Select(idex2, 0);
                    }
                    break;
            }
        }

        /// <summary>
        /// Gives the box focus on touch so keypad input goes to it.
        /// </summary>
        private void Txt_coupon_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }
    }
}
