/*
 * Reverses a member payment while showing a waiting animation and a 60-second countdown. When the
 * window loads, DoDealCancel runs on a background delegate and picks one of three refund paths
 * based on passages and Public.backgroundType. Each business id that is reversed is removed from
 * SuccessedCards. When none are left and the window is still visible, it confirms itself on the UI
 * thread. Otherwise the user confirms or gives up once the buttons appear, and both choices raise
 * OnSuccessed with msgStr, the last message the worker stored. If the countdown reaches zero, the
 * failure panel is shown instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Service.Payment;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.WpfControls;

namespace PelvaVia.Catering.UIs.WpfPos.FastFood
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    public partial class MemberDealCancelWindow : Window
    {
        private delegate void DealCancelHandler();

        public delegate void OnSuccessHandler(string MsgStr);

        public event OnSuccessHandler OnSuccessed;

        private List<string> SuccessedCards;
        private int WeHeYouamount;
        private string billid;
        private string order_no;
        private int passages;
        private PaySuccessfulResultInfo payInfo;
        private string msgStr = "";
        private string WeHeYoumemberphone = "";
        private DispatcherTimer disTimer = new DispatcherTimer();
        private int countSecond = 60;

        /// <summary>
        /// Seeds SuccessedCards with the one business id to reverse. The phone, amount, bill id,
        /// order number, channel and payment info are kept for DoDealCancel, which runs once the
        /// window has loaded.
        /// </summary>
        public MemberDealCancelWindow(string bizid, string memberphoneTmp, int amountTmp, string billid, string order_no, int passages, PaySuccessfulResultInfo payInfo)
        {
            InitializeComponent();
            ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            SuccessedCards = new List<string>();
            SuccessedCards.Add(bizid);
            this.Loaded += MemberPayValidWindow_Loaded;
            Closed += MemberPayValidWindow_Closed;
            WeHeYoumemberphone = memberphoneTmp;
            WeHeYouamount = amountTmp;
            this.billid = billid;
            this.order_no = order_no;
            this.passages = passages;
            this.payInfo = payInfo;
        }

        /// <summary>
        /// Stops the GIF and clears the grid when the window closes. If that throws, it still tries
        /// to stop the animation and logs the exception message under a resource-based title.
        /// </summary>
        private void MemberPayValidWindow_Closed(object sender, EventArgs e)
        {
            try
            {
                this.Dispatcher.Invoke(new Action(() => gifctl.StopAnimate()), new object[0]);
                rootGrid.Children.Clear();
                rootGrid = null;
            }
            catch (Exception ex)
            {
                this.Dispatcher.Invoke(new Action(() => gifctl.StopAnimate()), new object[0]);
                Api.WriteLog(Application.Current.TryFindResource("str_CRMsubmissionabnormal").ToString(), ex.Message);
            }
        }

        private void MemberPayValidWindow_Loaded(object sender, RoutedEventArgs e)
        {
            BeginDealCancel();
        }

        /// <summary>
        /// Starts the animation and countdown on the UI thread first, then hands the reversal to a
        /// background thread so the window stays responsive while the remote call blocks.
        /// </summary>
        private void BeginDealCancel()
        {
            gifctl.AnimatedGIFControlLoaded(2);
            gifctl.StartAnimate();
            Fun();
            DealCancelHandler handler = new DealCancelHandler(DoDealCancel);
            handler.BeginInvoke(new AsyncCallback(EndDealCancel), handler);
        }

        /// <summary>
        /// Completes the asynchronous delegate call started in BeginDealCancel, pairing that
        /// BeginInvoke with an EndInvoke.
        /// </summary>
        private void EndDealCancel(IAsyncResult ar)
        {
            ((DealCancelHandler)ar.AsyncState).EndInvoke(ar);
        }

        private void DoDealCancel()
        {
            Api.WriteLog("结账-会员交易撤销", "会员交易撤销");
            string msg = "";
            string code = "";
            // Walks the list backwards so RemoveAt on a successful entry does not shift the
            // indexes still to be visited.
            if (SuccessedCards.Count() > 0)
            {
                for (int index = SuccessedCards.Count - 1; index >= 0; index--)
                {
                    string bizId = SuccessedCards[index];
                    Api.WriteLog("结账-会员交易撤销", bizId + "会员交易撤销提交开始。");
                    // With passages 3 and backgroundType 1, the OMP refund carries an amount in
                    // cents. For example, credit plus coupons plus balance plus dish coupons
                    // summing to 0.125 gives 12.5, which rounds away from zero to 13.
                    if (passages == 3 && Public.backgroundType == 1)
                    {
                        int refundAmount = (int)Math.Round((payInfo.CashForCredit + payInfo.CashForCoupons + payInfo.CashForBalance + payInfo.CashForDishesCoupons) * 100d, 0, MidpointRounding.AwayFromZero);
                        ApiModel ompResult = new AppletService().OmpRefund(new { type = 1, userId = Public.LoginId, refundType = 1, billId = billid, orderNo = order_no, amount = refundAmount }, false);
                        // A null result or any code other than "0" leaves the id in the list and
                        // keeps the message for the buttons to report.
                        if (ompResult != null && ompResult.code == "0")
                        {
                            Api.WriteLog("结账-会员交易撤销", bizId + "OMP小程序会员交易撤销提交成功。");
                            SuccessedCards.RemoveAt(index);
                        }
                        else
                        {
                            msgStr = ompResult?.msg;
                            Api.WriteLog("结账-会员交易撤销", bizId + "OMP小程序会员交易撤销，CRM接口返回失败。" + ompResult?.msg);
                        }
                    }
                    else if (passages == 3 && (Public.backgroundType == 0 || Public.backgroundType == 2))
                    {
                        ApiModel appletResult = new AppletService().OmpRefund(new { userId = Public.LoginId, type = 0, billId = billid, payType = "vip" }, false);
                        if (appletResult != null && appletResult.code == "0")
                        {
                            Api.WriteLog("结账-会员交易撤销", bizId + "标准版小程序会员交易撤销提交成功。");
                            SuccessedCards.RemoveAt(index);
                        }
                        else
                        {
                            msgStr = appletResult?.msg;
                            Api.WriteLog("结账-会员交易撤销", bizId + "标准版小程序会员交易撤销，CRM接口返回失败。" + appletResult?.msg);
                        }
                    }
                    else
                    {
                        // Every other case goes through DealCancel. The member phone and amount
                        // are sent only when Public.yzorwsh is 7; otherwise they are an empty
                        // string and 0.
                        DealCancelRequest request = new DealCancelRequest
                        {
                            isstorecard = payInfo.IsStoreCard,
                            biz_id = bizId,
                            memberphone = Public.yzorwsh == 7 ? WeHeYoumemberphone : "",
                            amount = Public.yzorwsh == 7 ? WeHeYouamount : 0
                        };
                        Api.ResultInfoResNotList<dealCancelResult> result = Api.DealCancel(request, out msg, out code, true);
                        msgStr = msg;
                        // Success needs three things: code "0", a non-null result and errcode 0.
                        // Each failing level only logs, so the id stays pending.
                        if (code == "0")
                        {
                            if (result != null)
                            {
                                if (result.errcode == 0)
                                {
                                    Api.WriteLog("结账-会员交易撤销", bizId + "会员交易撤销提交成功。");
                                    SuccessedCards.RemoveAt(index);
                                }
                                else
                                {
                                    Api.WriteLog("结账-会员交易撤销", string.Concat(new object[] { bizId, "会员交易撤销，CRM接口返回失败。", result.errcode, result.errmsg, result.res.result }));
                                }
                            }
                            else
                            {
                                Api.WriteLog("结账-会员交易撤销", bizId + "会员交易撤销，CRM接口未返回结果。");
                            }
                        }
                        else
                        {
                            Api.WriteLog("结账-会员交易撤销", bizId + "会员交易撤销，本地接口返回失败。" + code + msg);
                        }
                    }
                    Api.WriteLog("结账-会员交易撤销", bizId + "会员交易撤销提交结束。");
                }
            }
            // The check runs on the UI thread because it touches IsVisible and may close the
            // window. Auto-confirm happens only when every id was reversed and the window has not
            // already been closed by a button.
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (SuccessedCards.Count() == 0 && IsVisible)
                {
                    LblConfirm_MouseDown(null, null);
                }
            }), new object[0]);
        }

        /// <summary>
        /// Replaces the timer field with a new one-second timer and resets the count to 60, so each
        /// call restarts the countdown from scratch.
        /// </summary>
        public void Fun()
        {
            disTimer = new DispatcherTimer();
            disTimer.Interval = new TimeSpan(0, 0, 0, 1);
            disTimer.Tick += DisTimer_Tick;
            countSecond = 60;
            disTimer.Start();
        }

        /// <summary>
        /// The first tick shows 60, then the count decreases by one on each later tick. The tick
        /// that sees 40 reveals the confirm and give-up buttons, about 20 seconds in. The tick that
        /// sees 0 stops the timer and swaps the waiting panel for the failure panel.
        /// </summary>
        private void DisTimer_Tick(object sender, EventArgs e)
        {
            if (countSecond == 0)
            {
                disTimer.Stop();
                LblJSQ.Content = "";
                SpWait.Visibility = Visibility.Collapsed;
                SpFailed.Visibility = Visibility.Visible;
                return;
            }
            if (countSecond < 41)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    LblConfirm.Visibility = Visibility.Visible;
                    LblGiveup.Visibility = Visibility.Visible;
                }), new object[0]);
            }
            // Updates the label directly when already on its dispatcher thread; otherwise it
            // queues the same update and decrement there.
            if (LblJSQ.Dispatcher.CheckAccess())
            {
                LblJSQ.Content = countSecond;
                countSecond--;
                return;
            }
            LblJSQ.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                LblJSQ.Content = countSecond;
                countSecond--;
            }));
        }

        /// <summary>
        /// Also called by DoDealCancel with null arguments, hence the null check on e. Setting the
        /// count to 0 makes any later tick stop the timer.
        /// </summary>
        private void LblConfirm_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            countSecond = 0;
            OnSuccessed.Invoke(msgStr);
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// Falls back to a resource message when the worker stored none, so the subscriber always
        /// receives text. The window closes with DialogResult false, and the abandonment is logged
        /// afterwards.
        /// </summary>
        private void LblGiveup_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            if (string.IsNullOrEmpty(msgStr))
            {
                msgStr = Application.Current.TryFindResource("str_TheAPIinterfaceisnotrespondingTryingtoreconnect").ToString();
            }
            countSecond = 0;
            OnSuccessed.Invoke(msgStr);
            DialogResult = false;
            Close();
            WriteLog(Application.Current.TryFindResource("str_Userclickstoabandonpayment").ToString());
        }

        /// <summary>
        /// Writes content to the log under a title taken from the application resources.
        /// </summary>
        private void WriteLog(string content)
        {
            Api.WriteLog(Application.Current.TryFindResource("str_Membertransactionsubmission").ToString(), content);
        }
    }
}
