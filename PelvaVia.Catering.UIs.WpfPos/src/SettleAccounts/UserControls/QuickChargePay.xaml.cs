/*
 * Runs one card payment inside a host window: a background thread polls the first configured card
 * reader, then shows the card balance and a suggested amount. Once the amount is confirmed, the
 * charge is committed on a worker thread while a 120-second dispatcher countdown runs. If the
 * commit result is unclear, the charge status is polled. Every outcome (cancel, success or
 * failure) goes to the supplied callback, and then the window that hosts this control is closed.
 * The reader thread, the countdown and the status poll share countSecond, IsStopQuery and the
 * static setthreaddLogin flag.
 */
using CSWPFAnimatedGIF;
using PelvaVia.Catering.Commons;
using static PelvaVia.Catering.Commons.Public;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Service.Trade;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls
{
    /// <summary>
    /// QuickChargePay.xaml 的交互逻辑
    /// </summary>
    public partial class QuickChargePay : UserControl
    {
        ICCardReaderClass ICCardReader = new ICCardReaderClass();
        TradeService tradeService = new TradeService();
        private EventHandler<PaySuccessfulEventArgs> OnPaySuccessful;
        DispatcherTimer disTimer = new DispatcherTimer();
        /// <summary>
        /// Seconds left in the payment countdown. It is reset to 120 by Fun and decremented by
        /// DisTimer_Tick. QueryState also reads it to stop polling when little time is left.
        /// </summary>
        int countSecond = 120;
        PayWindowSource Source;
        double Money;
        Thread threaddLogin;
        /// <summary>
        /// Card balance after dividing the card record's value by 100. BtnOk_Click checks the
        /// amount against it.
        /// </summary>
        double balance;
        /// <summary>
        /// Card record from the last lookup. It is assigned even when the lookup fails, so it can
        /// be null then.
        /// </summary>
        CardInfoReturns CardInfos;
        /// <summary>
        /// Serial read from the card by CardInfo. It is sent with the commit and reported in the
        /// result.
        /// </summary>
        string Serialid;
        /// <summary>
        /// Written on the UI thread by the countdown and by LblWZF_MouseDown, and read by the
        /// polling worker thread to break out of QueryState.
        /// </summary>
        bool IsStopQuery = false;
        /// <summary>
        /// Stays null until the commit or a status query gives a definite answer. Null after
        /// polling means no result callback is raised from QueryState.
        /// </summary>
        bool? isPaySuccess;

        public QuickChargePay(PayWindowSource source, EventHandler<PaySuccessfulEventArgs> onPaySuccessful)
        {
            InitializeComponent();
            // The click and touch events of each button are wired to the same handler. After that,
            // card polling starts at once on its own thread.
            PublicClass.SoundPlayer(3);
            Source = source;
            Money = Source.Money;
            txtMoney.Text = Money.ToString();
            OnPaySuccessful = onPaySuccessful;
            imgClose.MouseLeftButtonDown += new MouseButtonEventHandler(ImgClose_MouseDown);
            imgClose.TouchDown += new EventHandler<TouchEventArgs>(ImgClose_MouseDown);
            btnCancel.Click += new RoutedEventHandler(BtnCancel_Click);
            btnCancel.TouchDown += new EventHandler<TouchEventArgs>(BtnCancel_Click);
            btnOk.Click += new RoutedEventHandler(BtnOk_Click);
            btnOk.TouchDown += new EventHandler<TouchEventArgs>(BtnOk_Click);
            threaddLogin = new Thread(BtnLoginSleep);
            threaddLogin.Start();
        }
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                double payMoney = 0;
                // If the text does not parse, payMoney stays 0, and that amount passes every check
                // below.
                double.TryParse(txtMoney.Text.ToString(), out payMoney);
                // When a deposit exists, the amount may not go past Money minus depositMoney. For
                // example, with Money 100 and depositMoney 30, an entry of 80 shows the dialog and
                // 70 goes through.
                if (Source.depositMoney > 0 && payMoney > Source.Money - Source.depositMoney)
                {
                    txtMoney.Focus();
                    txtMoney.SelectAll();
                    PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder dialog1 = new PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder(Application.Current.FindResource("m_202206061426").ToString(), 2);
                    dialog1.ShowDialog();
                    return;
                }
                if (balance <= 0)
                {
                    Toast.makeText(grdPayInfo, Application.Current.TryFindResource("str_Thecardbalanceis0cannotbeconsumed").ToString()).show();
                    return;
                }
                // The amount may exceed the outstanding Money only when IsLimitMoney is non-zero.
                // The card balance cap below applies in every case.
                if (payMoney > Money && Source.IsLimitMoney == 0)
                {
                    Toast.makeText(grdPayInfo, Application.Current.TryFindResource("str_Thepaymentamountcannotbegreaterthantheoutstandingamount").ToString()).show();
                    return;
                }
                if (payMoney > balance)
                {
                    Toast.makeText(grdPayInfo, Application.Current.TryFindResource("str_Insufficientinstantchargecardbalance").ToString()).show();
                    return;
                }
                BeginCardDealCommit(payMoney);
            }
            catch (Exception ex)
            {
                WriteLog("点击确定按钮出错：" + ex.StackTrace + ex.Message + ex.InnerException);
            }
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // The result is reported as a cancellation. The host is expected to be a Grid
                // whose parent is the Window that gets closed.
                PaySuccessfulResultInfo paySuccessfulResultInfo = new PaySuccessfulResultInfo();
                paySuccessfulResultInfo.PaymentType = PaymentType.CardPay;
                paySuccessfulResultInfo.IsCancel = true;
                OnPaySuccessful(Source, new PaySuccessfulEventArgs(paySuccessfulResultInfo));
                this.Dispatcher.Invoke(new Action(delegate ()
                {
                    if (this.Parent != null)
                    {
                        ((this.Parent as Grid).Parent as Window).Close();
                    }
                }));
            }
            catch (Exception ex)
            {
                WriteLog("点击取消按钮出错：" + ex.StackTrace + ex.Message + ex.InnerException);
            }
        }
        private void ImgClose_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Clearing the shared static flag makes the polling loop stop reading the card before
            // the thread is aborted.
            PelvaVia.Catering.Models.Returns.getfromWindowFlagClass.setthreaddLogin = false;
            try
            {
                threaddLogin.Abort();
            }
            catch (Exception ex)
            {

            }
            // Passing null arguments reuses the cancel path; the e != null check there allows
            // this.
            BtnCancel_Click(null, null);
        }
        #region 卡圈存
        //开启线程查询卡
        private void BtnLoginSleep()
        {
            try
            {
                // This flag is static and shared. Setting it to true here, and clearing it
                // elsewhere, decides whether each pass of the loop reads the card.
                PelvaVia.Catering.Models.Returns.getfromWindowFlagClass.setthreaddLogin = true;
                while (true)
                {
                    if (PelvaVia.Catering.Models.Returns.getfromWindowFlagClass.setthreaddLogin)
                    {
                        // The loop waits one second before each read. It ends only through break,
                        // after a valid card, or when the thread is aborted.
                        Thread.Sleep(1000);
                        if (Public.ReadCardDeviceCls.Count == 0)
                        {
                            // UI work is posted with BeginInvoke, so the reader thread never
                            // blocks on the dispatcher. The null check guards against the control
                            // having been unloaded, since Unloaded sets the elements to null.
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                if (imgSwipingcard != null)
                                {
                                    Toast.makeText(imgSwipingcard, Application.Current.TryFindResource("str_Pleasesetthereaderparameters").ToString()).show();
                                }
                            }));
                        }
                        else
                        {
                            string errorMsg = "";
                            string serialid = ICCardReader.ReadCardID(Public.ReadCardDeviceCls[0], out errorMsg);

                            if (!string.IsNullOrEmpty(errorMsg))
                            {
                                this.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    if (imgSwipingcard != null)
                                    {
                                        Toast.makeText(imgSwipingcard, errorMsg).show();
                                    }
                                }));
                            }
                            if (!string.IsNullOrEmpty(serialid))
                            {

                                string code = "";
                                string msg = "";
                                CardInfoReturns info = new CardInfoReturns();
                                // The lookup is made with isBlock false. A card that is not found,
                                // or a code other than "0", shows the server message and the loop
                                // tries again on the next pass.
                                CardInfo(serialid, out code, out msg, out info, false);
                                CardInfos = info;
                                if (code == "0" && info != null)
                                {
                                    this.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        // This runs on the UI thread after the loop has already
                                        // been left through break. It clears the flag and aborts
                                        // the reader thread before it changes the view.
                                        getfromWindowFlagClass.setthreaddLogin = false;
                                        Thread.Sleep(500);
                                        threaddLogin.Abort();
                                        lblCardNo.Content = string.Format(Application.Current.TryFindResource("str_Instantchargecardnumber0").ToString(), info.cardno);
                                        // The card value is divided by 100 and rounded to two
                                        // places, with midpoints away from zero. For example,
                                        // 12345 becomes 123.45.
                                        balance = Math.Round(info.balance / 100.00, 2, MidpointRounding.AwayFromZero);
                                        lblBalance.Content = string.Format(Application.Current.TryFindResource("str_Cardbalance0").ToString(), balance.ToString("0.00"));
                                        // The suggested amount is the smaller of Money and balance
                                        // when the limit applies. With Money 50: a balance of 80
                                        // gives 50.00 and a balance of 30 gives 30.00. When
                                        // IsLimitMoney is non-zero, the full balance is suggested.
                                        if (balance > Money && Source.IsLimitMoney == 0)
                                        {
                                            txtMoney.Text = Money.ToString("0.00");
                                        }
                                        else
                                        {
                                            txtMoney.Text = balance.ToString("0.00");
                                        }
                                        imgClose.Visibility = Visibility.Collapsed;
                                        imgSwipingcard.Visibility = Visibility.Collapsed;
                                        grdPayInfo.Visibility = Visibility.Visible;
                                        btnCancel.Visibility = Visibility.Visible;
                                        btnOk.Visibility = Visibility.Visible;
                                        // With a full keyboard, Enter activates OK and Esc
                                        // activates Cancel, through the WPF IsDefault and IsCancel
                                        // behaviour.
                                        if (Public.isFullKeyboard)
                                        {
                                            btnCancel.IsCancel = true;
                                            btnOk.IsDefault = true;
                                        }
                                        else
                                        {
                                            btnCancel.IsCancel = false;
                                            btnOk.IsDefault = false;
                                        }
                                    }));
                                    break;
                                }
                                else
                                {
                                    this.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        Toast.makeText(imgSwipingcard, msg).show();
                                    }));
                                }

                            }


                        }
                    }
                }
            }
            catch
            {
                // Any exception in the loop, including the abort itself, ends up here.
                threaddLogin.Abort();
            }
        }
        private void CardInfo(string serialid, out string code, out string msg, out CardInfoReturns cardInfo, bool isBlock = true)
        {
            // Serialid is kept in a field because CardDealCommit reads it later instead of getting
            // it as a parameter.
            Serialid = serialid;
            CardInfoRequests request = new CardInfoRequests();
            request.serialid = serialid;
            msg = "";
            code = "";

            // A null response leaves code empty, so cardInfo comes back null. Only code "0"
            // returns the record.
            CardInfoReturnsModel returnsModel = tradeService.GetCardInfo(request, isBlock);
            if (returnsModel != null)
            {
                msg = returnsModel.errmsg;
                code = returnsModel.errcode;
            }
            if (code == "0")
            {
                cardInfo = returnsModel.res;
                return;
            }
            cardInfo = null;
        }

        #region 卡消费确认
        /// <summary>
        /// This delegate lets CardDealCommit run on a thread pool thread through BeginInvoke and
        /// EndInvoke.
        /// </summary>
        delegate void DoCommitAsync(double amount);
        public void BeginCardDealCommit(double amount)
        {
            // Invoke is synchronous, so the waiting view, the countdown and the locked amount
            // field are all in place before the commit starts. The amount can no longer be edited,
            // which QueryState relies on when it reads txtMoney back.
            this.Dispatcher.Invoke(new Action(delegate ()
            {
                SpWait.Visibility = Visibility.Visible;
                GifLoad.AnimatedGIFControlLoaded(2);
                GifLoad.StartAnimate();
                btnCancel.Visibility = Visibility.Collapsed;
                btnOk.Visibility = Visibility.Collapsed;
                //开启计时器  两分钟倒计时
                Fun();
                grdPayInfo.Visibility = Visibility.Collapsed;
                btnOk.IsEnabled = false;
                btnCancel.IsEnabled = true;
                txtMoney.IsReadOnly = true;
                txtMoney.Focusable = false;
            }));
            DoCommitAsync doCommitAsync = new DoCommitAsync(CardDealCommit);
            // The delegate is passed as the async state so that EndCardDealCommit can get it back
            // and complete the call.
            doCommitAsync.BeginInvoke(amount,new AsyncCallback(EndCardDealCommit), doCommitAsync);
        }
        public void EndCardDealCommit(IAsyncResult asyncResult)
        {
            DoCommitAsync doCommitAsync = (DoCommitAsync)(asyncResult.AsyncState);
            // EndInvoke completes the asynchronous call. An exception that escapes CardDealCommit
            // is thrown again here, on the callback thread.
            doCommitAsync.EndInvoke(asyncResult);
        }

        public void Fun()
        {
            // Each call makes a new timer with a one-second interval and restarts the count at
            // 120.
            disTimer = new DispatcherTimer();
            disTimer.Interval = new TimeSpan(0, 0, 0, 1);
            disTimer.Tick += DisTimer_Tick;
            countSecond = 120;
            disTimer.Start();

        }

        private void DisTimer_Tick(object sender, EventArgs e)
        {
            // At zero the countdown stops and sets IsStopQuery, so a running QueryState loop
            // breaks on its next pass. The failure panel is then shown.
            if (countSecond == 0)
            {
                disTimer.Stop();
                LblDjs.Content = "";
                IsStopQuery = true;
                SpWait.Visibility = Visibility.Collapsed;
                GrdFail.Visibility = Visibility.Visible;
                GifLoad.StopAnimate();
            }
            else
            {
                // SpSdqr appears once countSecond is below 101, that is, from the tick that shows
                // 100, about 20 seconds after the commit starts.
                if (countSecond < 101)
                {
                    this.Dispatcher.Invoke(new Action(delegate ()
                    {
                        SpSdqr.Visibility = Visibility.Visible;
                    }));
                }
                // A DispatcherTimer raises Tick on its dispatcher thread, so the direct branch is
                // the normal path. Each tick shows the current value and then decrements it: the
                // first tick shows 120.
                if (LblDjs.Dispatcher.CheckAccess())
                {
                    LblDjs.Content = countSecond;
                    countSecond--;
                }
                else
                {
                    LblDjs.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate () 
                    {
                        LblDjs.Content = countSecond;
                        countSecond--;
                    }));
                }
            }
        }

        private void CardDealCommit(double amount)
        {
            bool isQuery = false;
            string code = "";
            // One identifier is used for the commit, for every status query and as the reported
            // TradeNo. It is generated once per commit attempt.
            string biz_id=GuidToLongID().ToString();
            try
            {
                CardDealCommitRequest request = new CardDealCommitRequest();
                request.bizid = biz_id;
                request.epid = Public.LoginNo;
                request.ognid = Public.OgnNo;
                request.serialid = Serialid;
                // The amount is multiplied by 100 and rounded by Convert.ToInt32. For example,
                // 12.34 gives 1234, even when the double product is slightly below it.
                request.amount =Convert.ToInt32(amount*100);
                ApiModel returnsModel = tradeService.GetCardDealCommit(request, false);
                string msg = "";
                if (returnsModel != null)
                {
                    msg = returnsModel.errmsg;
                    code = returnsModel.errcode;
                }
                // Code "0" reports success with the committed amount and closes the window. Code
                // "44444", or any exception, sends control to status polling. Any other code,
                // including the empty code from a null response, reports failure at once.
                if (code == "0")
                {
                    isPaySuccess = true;
                    PaySuccessfulResultInfo paySuccessfulResultInfo = new PaySuccessfulResultInfo();
                    paySuccessfulResultInfo.PaymentType = PaymentType.CardPay;
                    paySuccessfulResultInfo.TradeNo = biz_id;
                    paySuccessfulResultInfo.IsCancel = false;
                    paySuccessfulResultInfo.PayMoney = amount;
                    paySuccessfulResultInfo.CardNumber = CardInfos.cardno;
                    paySuccessfulResultInfo.Serialid = Serialid;
                    OnPaySuccessful(Source, new PaySuccessfulEventArgs(paySuccessfulResultInfo));
                    this.Dispatcher.Invoke(new Action(delegate ()
                    {
                        if (this.Parent != null)             
                        {                   
                            ((this.Parent as Grid).Parent as Window).Close();       
                        }
                    }));
                }
                else if (code == "44444")
                {
                    isQuery = true;
                }
                else
                {
                    PaySuccessfulResultInfo paySuccessfulResultInfo = new PaySuccessfulResultInfo();
                    paySuccessfulResultInfo.PaymentType = PaymentType.CardPay;
                    paySuccessfulResultInfo.IsCancel = false;
                    paySuccessfulResultInfo.PayMsg = Application.Current.TryFindResource("str_Paymentfailedpleaserepay").ToString();
                    OnPaySuccessful(Source, new PaySuccessfulEventArgs(paySuccessfulResultInfo));
                    this.Dispatcher.Invoke(new Action(delegate ()
                    {
                        if (this.Parent != null)
                        {
                            ((this.Parent as Grid).Parent as Window).Close();
                        }
                    }));
                }
            }
            catch (Exception ex)
            {
                isQuery = true;
            }
            // Polling runs on this same worker thread, so the blocking sleeps in QueryState never
            // touch the UI thread.
            if (isQuery==true)
            {
                QueryState(biz_id);
            }
        }



        /// <summary>
        /// 查询支付状态
        /// </summary>
        /// <param name="biz_id"></param> 
        private void QueryState(string biz_id)
        {

            string msg = string.Empty;
            string code = string.Empty;
            // There are at most 24 passes. The waits are 1 s, then 3 s, then 5 s for each later
            // pass. The last pass only logs and stops, so at most 23 queries are sent, the last
            // one after about 1 + 3 + 21 × 5 = 109 seconds.
            for (int i = 0; i < 24; i++)
            {
                if (IsStopQuery == true)
                {
                    break;
                }

                if (i == 0)
                {
                    Thread.Sleep(1000);
                }

                else if (i == 1)
                {
                    Thread.Sleep(3000);
                }
                else
                {
                    Thread.Sleep(5000);
                }

                // Polling stops when 7 or fewer countdown seconds are left. isPaySuccess stays
                // null then, and the countdown reaching zero shows the failure panel.
                if (countSecond <= 7)
                {
                    break;
                }

                if (i == 23)
                {
                    WriteLog(string.Format(Application.Current.TryFindResource("str_0queries1").ToString(), i + 1, biz_id));
                    break;
                }
                CardDealView(biz_id, out msg, out code);
                // Code "0" means success and "44444" means ask again. Any other code, including an
                // empty one, counts as a definite failure.
                if (code == "0")
                {
                    isPaySuccess = true;
                    break;
                }
                if (code == "44444")
                {
                    continue;
                }
                else
                {
                    isPaySuccess = false;
                    break;
                }

            }

            if (isPaySuccess!=null)
            {
                if (isPaySuccess==true)
                {
                    // This path reports the amount read back from txtMoney, which has been
                    // read-only since the commit started. The direct commit path reports its
                    // amount argument instead.
                    this.Dispatcher.Invoke(new Action(delegate ()
                    {
                        PaySuccessfulResultInfo paySuccessfulResultInfo = new PaySuccessfulResultInfo();
                        paySuccessfulResultInfo.PaymentType = PaymentType.CardPay;
                        paySuccessfulResultInfo.TradeNo = biz_id;
                        paySuccessfulResultInfo.IsCancel = false;
                        double money = 0;
                        double.TryParse(txtMoney.Text.ToString(), out money);
                        paySuccessfulResultInfo.PayMoney = money;
                        paySuccessfulResultInfo.CardNumber = CardInfos.cardno;
                        paySuccessfulResultInfo.Serialid = Serialid;
                        OnPaySuccessful(Source, new PaySuccessfulEventArgs(paySuccessfulResultInfo));
                        if (this.Parent != null)
                        {
                            ((this.Parent as Grid).Parent as Window).Close();
                        }
                    }));
                }
                else if (isPaySuccess == false)
                {
                    this.Dispatcher.Invoke(new Action(delegate () 
                    {
                        PaySuccessfulResultInfo paySuccessfulResultInfo = new PaySuccessfulResultInfo();
                        paySuccessfulResultInfo.PaymentType = PaymentType.CardPay;
                        paySuccessfulResultInfo.IsCancel = false;
                        paySuccessfulResultInfo.PayMsg = Application.Current.TryFindResource("str_Paymentfailedpleaserepay").ToString();
                        OnPaySuccessful(Source, new PaySuccessfulEventArgs(paySuccessfulResultInfo));
                        if (this.Parent != null)
                        {
                            ((this.Parent as Grid).Parent as Window).Close();
                        }
                    }));
                }
            }
            // When stopped by the countdown or by the manual failure action, the waiting view is
            // swapped for the failure panel.
            if (IsStopQuery)
            {
                this.Dispatcher.Invoke(new Action(delegate ()
                {
                    SpWait.Visibility = Visibility.Collapsed;
                    GrdFail.Visibility = Visibility.Visible;
                    GifLoad.StopAnimate();
                }));
            }
        }
        private void CardDealView( string biz_id,out string msg,out string code)
        {
            // Both outputs start empty, so a null response gives an empty code, which QueryState
            // treats as failure.
            code = msg = string.Empty;
            try
            {
                CardDealViewRequst cardDealViewRequst = new CardDealViewRequst();
                cardDealViewRequst.bizid = biz_id;
                ApiModel cardDealView = tradeService.GetCardDealView(cardDealViewRequst, false);
                if (cardDealView != null)
                {
                   msg= cardDealView.errmsg;
                    code = cardDealView.errcode;
                }
            }
            catch (Exception ex)
            {
                // An exception is mapped to "44444", so a failed request keeps the polling going
                // instead of ending it.
                code = "44444";
                msg=ex.Message;
            }

        }
        public static long GuidToLongID()
        {
            // Returns the first eight bytes of a new GUID as a signed long, so the value, and the
            // bizid text made from it, can be negative.
            return BitConverter.ToInt64(Guid.NewGuid().ToByteArray(), 0);
        }
        #endregion
        #endregion

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Elements are set to null when the control unloads. Code posted from the
                // background thread checks imgSwipingcard for null for this reason. Exceptions
                // here are swallowed.
                lbl1 = null;
                lblCardNo = null;
                grdMain = null;
                grdPayInfo = null;
                imgClose = null;
                imgSwipingcard = null;
                txtMoney = null;
                btnCancel = null;
                btnOk = null;
                calMoney = null;
                CardInfos = null;
                ICCardReader = null;
                this.Dispatcher.Invoke(new Action(delegate () { GifLoad.StopAnimate(); }));
            }
            catch (Exception)
            {
            }
        }

        #region 记录日志
        private void WriteLog(string content)
        {
            // Every entry is written under the same localized category title.
            Api.WriteLog(Application.Current.TryFindResource("str_Instantchargeconsumption").ToString(), content);
        }
        #endregion

        private void CalMoney_NumClick(object sender, CalculatorArgs e)
        {
            if (txtMoney != null)
            {
                int index;
                string num = e.Num;
                if (string.IsNullOrEmpty(num))
                {
                    return;
                }
                CalculatorKeyType calculatorType = e.KeyType;
                switch (calculatorType)
                {
                    case CalculatorKeyType.Num:
                    case CalculatorKeyType.Point:
                        {
                            index = txtMoney.SelectionStart;
                            // Text is inserted at the caret, replacing any selection, only while
                            // both the caret and the text length are at most 8. For example, "12"
                            // with the caret at 2 and key "5" becomes "125".
                            if (index <= 8 && txtMoney.Text.Length <= 8)
                            {
                                txtMoney.Text = txtMoney.Text.Substring(0, index) + num +
                                                txtMoney.Text.Substring(index + txtMoney.SelectedText.Length);
                            }
                            // The caret moves past what was typed: two places for "00" and one
                            // place for other keys. The caret moves even when the insertion was
                            // skipped.
                            if (num == "00")
                            {
                                index += 2;
                            }
                            else
                            {
                                index += 1;
                            }
                            txtMoney.Focus();
                            txtMoney.Select(index, 0);
                        }
                        break;
                    case CalculatorKeyType.Delete:
                        index = txtMoney.SelectionStart;
                        // With a selection, the selection is deleted. Without one, the character
                        // before the caret is deleted. For example, "125" with the caret at 3
                        // becomes "12" with the caret at 2. Nothing happens at position 0 when
                        // nothing is selected.
                        int outIndex = txtMoney.SelectedText.Length > 0 ? index : (index - 1);
                        if (index != 0 || txtMoney.SelectedText.Length > 0)
                        {
                            txtMoney.Text = txtMoney.Text.Substring(0, outIndex) + txtMoney.Text.Substring(index + txtMoney.SelectedText.Length);
                            txtMoney.Focus();
                            txtMoney.Select(outIndex, 0);
                        }
                        break;
                    // These key types leave the amount unchanged.
                    case CalculatorKeyType.DeleteAll:
                    case CalculatorKeyType.Key:
                    case CalculatorKeyType.OK:
                        break;
                    default:
                        break;
                }
            }
        }
        private void TxtMoney_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Text that fails IsMoney2 loses its last character, wherever the bad input was typed.
            // The Remove raises TextChanged again, so trimming repeats until the text passes or is
            // empty.
            if(!ValidateUtil.IsMoney2(txtMoney.Text) && txtMoney.Text.Length>0)
            {
                txtMoney.Text = txtMoney.Text.Remove(txtMoney.Text.Length - 1);
                txtMoney.Select(txtMoney.Text.Length, 0);
            }
        }

        private void LblWZF_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Setting IsStopQuery makes a running QueryState loop break on its next pass, after
            // this handler has already reported failure and closed the window.
            IsStopQuery = true;
            this.Dispatcher.Invoke(new Action(delegate ()
            {
                PaySuccessfulResultInfo paySuccessfulResultInfo = new PaySuccessfulResultInfo();
                paySuccessfulResultInfo.PaymentType = PaymentType.CardPay;
                paySuccessfulResultInfo.IsCancel = false;
                paySuccessfulResultInfo.PayMsg = Application.Current.TryFindResource("str_Paymentfailedpleaserepay").ToString();
                OnPaySuccessful(Source, new PaySuccessfulEventArgs(paySuccessfulResultInfo));
                if (this.Parent != null)
                {
                    ((this.Parent as Grid).Parent as Window).Close();
                }
            }));
        }

        /// <summary>
        /// Focusing on touch lets touch input give the amount field keyboard focus, so the
        /// caret-based calculator editing works.
        /// </summary>
        private void TxtMoney_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }
    }
}
