/*
 * Redeems voucher codes for a payment window through a trade service, with a manual back-entry
 * path for when redemption cannot be confirmed. A code entered on the on-screen keypad is looked
 * up by PrepareCoupons and shown by LoadCoupons with a clamped coupon count. Btn_Ok_Click then
 * submits it to VerificationCoupon, which runs on a worker thread and sends each UI step and
 * per-code query back through the Dispatcher. Each submission starts a DispatcherTimer countdown;
 * when it reaches zero, checkXMD decides whether the failure panel or the back-entry grid appears.
 * The back-entry path fetches an amount first, then CheckRebook checks the code's status and face
 * value. Results are reported by closing the hosting window and calling the single
 * payWindowSuccessful handler with a PaySuccessfulResultInfo whose PaymentType is XMDXZ.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

using PelvaVia.Catering.Models;
using PelvaVia.Catering.Service.Trade;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.UIs.PublicForms.MessageReminder;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Service.Payment;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Service.Common;
using PelvaVia.Catering.Commons;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls
{
    /// <summary>
    /// XmdCoupons.xaml 的交互逻辑
    /// </summary>
    public partial class XmdCoupons : UserControl
    {
        #region 变量
        /// <summary>
        /// Coupon returned by the last successful GetPrepare. Its dealValue, minConsume and
        /// couponCode feed the count checks, the consume request and the cancel request, so
        /// PrepareCoupons must set it before the second Ok press.
        /// </summary>
        CouponData coupondata = new CouponData();
        /// <summary>
        /// One service instance serves the prepare, consume, query and cancel calls, including the
        /// calls made from the worker threads started by BeginConsume and BeginRebook.
        /// </summary>
        TradeService tradeService = new TradeService();
        /// <summary>
        /// Face value per coupon as resolved by PrepareCoupons (singleValue for volume coupons).
        /// VerificationCoupon copies it into the dealValue of every CouponInfo it builds.
        /// </summary>
        double dealValue;
        /// <summary>
        /// 支付成功事件
        /// </summary>
        private EventHandler<PaySuccessfulEventArgs> OnPaySuccessful;
        /// <summary>
        /// Copied into each CouponInfo.buluFlag. It stays 0 on the normal redemption path;
        /// LblYZF_Checked sets it to 1 and SpRebook_MouseDown sets it to 2, each before GrdRebook
        /// is shown.
        /// </summary>
        int buluflag = 0;
        /// <summary>
        /// 消费源数据
        /// </summary>
        PayWindowSource Source;
        /// <summary>
        /// 金额
        /// </summary>
        double Money;
        /// <summary>
        /// 需要张数
        /// </summary>
        int NeedUseCount;
        /// <summary>
        /// 最大张数
        /// </summary>
        int MaxCount;
        /// <summary>
        /// 最小张数
        /// </summary>
        int MinCount;
        /// <summary>
        /// 单号
        /// </summary>
        string BillNO;
        /// <summary>
        /// 是否为补录核对
        /// </summary>
        bool checkXMD;
        /// <summary>
        /// 补录金额
        /// </summary>
        double tempMoney;
        /// <summary>
        /// 接键盘的对象
        /// </summary>
        TextBox txt_input = new TextBox();

        /// <summary>
        /// Each Fun call replaces it with a fresh instance, and StopFun and disTimer_Tick stop
        /// whichever instance the field holds at that moment.
        /// </summary>
        DispatcherTimer disTimer = new DispatcherTimer();   //定义一个计时器

        /// <summary>
        /// Seconds left on the countdown. disTimer_Tick runs its expiry branch when it reads 0, so
        /// handlers that set it to 0 make the next tick end the wait.
        /// </summary>
        int countSecond = 20;   //倒计时20秒
        #endregion

        #region 构造函数
        /// <summary>
        /// Chooses the amount the coupons must cover. A CouponsPrice of -1 means Source.Money. A
        /// price strictly between 0 and Source.Money is used as is, and exactly 0 gives 0. Any
        /// other value, at or above Source.Money or negative, falls back to Source.Money. Example:
        /// with Money 100, a CouponsPrice of 30 gives 30 and one of 150 gives 100. LoadCoupons
        /// later divides Money by the coupon value to get NeedUseCount.
        /// </summary>
        public XmdCoupons(PayWindowSource source, EventHandler<PaySuccessfulEventArgs> payWindowSuccessful)
        {
            InitializeComponent();
            Source = source;
            if (Source.CouponsPrice != -1)
            {
                if (Source.CouponsPrice > 0 && Source.CouponsPrice < Source.Money)
                {
                    Money = Source.CouponsPrice;
                }
                else if (Source.CouponsPrice == 0)
                {
                    Money = 0;
                }
                else
                {
                    Money = Source.Money;
                }
            }
            else
            {
                Money = Source.Money;
            }
            // BillNO becomes the bill number of the consume request. PrepareCoupons reads
            // Source.Billno directly instead.
            BillNO = Source.Billno;
            // The stored handler receives every result this control reports. When it is null, the
            // reporting methods make only their UI changes and do not close the window.
            OnPaySuccessful = payWindowSuccessful;
        }
        #endregion

        #region 卸载窗体
        /// <summary>
        /// Drops references to the named elements when the control leaves the tree. Some fields are
        /// set to null and others to fresh detached instances; any exception is logged rather than
        /// rethrown. Fields given new instances stay non-null for later timer and Dispatcher
        /// callbacks that still touch them, such as LblDjs, SpWait and GrdFail.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {

                bd1 = null;
                bd2 = null;
                cal_coupon = null;
                grd1 = null;
                grd2 = null;
                GrdConsum = new Grid();
                GrdFail = new Grid();
                GrdRebook = new Grid();
                gdVerificationCoupon = new Grid();
                lbl1 = null;
                lbl10 = null;
                lbl_minCount = null;
                lbl_maxCount = null;
                lbl7 = null;
                lbl9 = null;
                LblDjs = new Label();
                LbLTitle = new Label();
                LblWZF = new RadioButton();
                LblWZFs = new RadioButton();
                LblYZF = new RadioButton();
                LblYZFs = new RadioButton();
                lbl_couponTitle = new Label();
                lbl_price = new Label();
                txtb1 = null;
                TxtCouponCode = new TextBox();
                txt_count = new TextBox();
                txt_coupon = new TextBox();
                txt_input = new TextBox();
                sp1 = null;
                sp3 = null;
                sp4 = null;
                sp5 = null;
                sp6 = null;
                sp7 = null;
                sp9 = null;
                SpRebook = new StackPanel();
                SpSdqr = new StackPanel();
                SpWait = new StackPanel();
                sp_info = new StackPanel();
                sp_input = new StackPanel();
            }
            catch (Exception ex)
            {
                WriteLog("UserControl_Unloaded出错" + ex.Message + ex.StackTrace + ex.InnerException);
            }
        }
        #endregion

        #region 异步核销券
        /// <summary>
        /// The delegate takes count before billno, but BeginConsume takes billno before count.
        /// BeginInvoke maps the arguments by position, so keep both orders in step when editing
        /// either one.
        /// </summary>
        private delegate void DoConsumeAsync(string couponcode, int count, string billno);
        /// <summary>
        /// First shows the wait animation and starts a 20-second countdown synchronously on the
        /// Dispatcher. Only then does it start VerificationCoupon asynchronously through the
        /// delegate's BeginInvoke, so the network calls do not block the UI. The delegate itself is
        /// passed as the state object so EndConsume can complete the call.
        /// </summary>
        private void BeginConsume(string couponcode, string billno, int count)
        {
            this.Dispatcher.Invoke(
                new Action(
                    delegate
                    {
                        // Argument 2 is passed to the GIF control as it stands, and the animation
                        // is started before the panels are switched.
                        GifLoad.AnimatedGIFControlLoaded(2);
                        GifLoad.StartAnimate();
                        SpWait.Visibility = Visibility.Visible;
                        GrdConsum.Visibility = Visibility.Hidden;
                        SpRebook.Visibility = Visibility.Collapsed;
                        Fun(20);
                    }
                )
            );
            DoConsumeAsync ConsumeDelegate = VerificationCoupon;
            ConsumeDelegate.BeginInvoke(couponcode, count, billno, EndConsume, ConsumeDelegate);
        }

        /// <summary>
        /// Completion callback on the worker thread. EndInvoke finishes the asynchronous call and
        /// would rethrow anything that escaped VerificationCoupon, whose body is wrapped in its own
        /// try/catch.
        /// </summary>
        private void EndConsume(IAsyncResult ar)
        {
            DoConsumeAsync ConsumeDelegate = (DoConsumeAsync)ar.AsyncState;
            ConsumeDelegate.EndInvoke(ar);
        }
        private delegate void DoRebookAsync(double qmz, string couponcode);
        /// <summary>
        /// Same pattern as BeginConsume for the back-entry check. It hides GrdRebook, starts a
        /// 10-second countdown, and runs CheckRebook off the UI thread with the confirmed amount
        /// and the typed code.
        /// </summary>
        private void BeginRebook(double qmz, string couponcode)
        {
            this.Dispatcher.Invoke(
               new Action(
                   delegate
                   {
                       GifLoad.AnimatedGIFControlLoaded(2);
                       GifLoad.StartAnimate();
                       SpWait.Visibility = Visibility.Visible;
                       GrdRebook.Visibility = Visibility.Hidden;
                       SpRebook.Visibility = Visibility.Collapsed;
                       Fun(10);
                   }
               )
           );
            DoRebookAsync CheckRebookDelegate = CheckRebook;
            CheckRebookDelegate.BeginInvoke(qmz, couponcode, EndRebook, CheckRebookDelegate);
        }

        /// <summary>
        /// Completes the CheckRebook call started by BeginRebook, recovering the delegate from
        /// AsyncState.
        /// </summary>
        private void EndRebook(IAsyncResult ar)
        {
            DoRebookAsync CheckRebookDelegate = (DoRebookAsync)ar.AsyncState;
            CheckRebookDelegate.EndInvoke(ar);
        }
        #endregion
        /// <summary>
        /// Looks up the typed code with GetPrepare and continues only when the response code is "0"
        /// and info is present. A -1 in any of dealValue, couponBuyPrice or singleValue marks the
        /// coupon as unusable. Every rejection, including an exception, shows a toast, clears
        /// txt_coupon and refocuses it so the cashier can enter the code again. On success the
        /// resolved face value is stored before LoadCoupons switches panels.
        /// </summary>
        private void PrepareCoupons()
        {
            try
            {
                WriteLog(Application.Current.TryFindResource("str_Voucherpreparation").ToString() + txt_coupon.Text.ToString());//新美团核销券，券码预备：
                CouponQuery query = new CouponQuery();
                query.couponcode = txt_coupon.Text.ToString();
                query.billno = Source.Billno;
                // Blank defaults mean a null response falls into the non-"0" branch and toasts an
                // empty message.
                string code = "";
                string msg = "";

                CouponDataModel result = tradeService.GetPrepare(query, true);
                if (result != null)
                {
                    code = result.code;
                    msg = result.msg;
                }
                if (code == "0")
                {
                    coupondata = result.info;
                    if (coupondata != null)
                    {
                        // A -1 in any of the three price fields stops the flow before any
                        // division, so LoadCoupons never sees it.
                        if (coupondata.dealValue == -1 || coupondata.couponBuyPrice == -1 || coupondata.singleValue == -1)
                        {
                            Toast.makeText(gdVerificationCoupon, Application.Current.FindResource("m_202207281524").ToString()).show();
                            txt_coupon.Text = "";
                            txt_coupon.Focus();
                        }
                        else
                        {
                            // For volume 0 the reported dealValue is kept. Any other volume
                            // overwrites coupondata.dealValue with singleValue, so the count
                            // calculation and later requests use the per-coupon value. Example:
                            // volume 3, dealValue 90 and singleValue 30 give a dealValue of 30.
                            if (coupondata.volume == 0)
                            {
                                dealValue = coupondata.dealValue;
                            }
                            else
                            {
                                coupondata.dealValue = coupondata.singleValue;
                                dealValue = coupondata.dealValue;
                            }

                            LoadCoupons(coupondata);
                        }
                    }
                    else
                    {
                        Toast.makeText(gdVerificationCoupon, msg).show();
                        txt_coupon.Text = "";
                        txt_coupon.Focus();
                    }
                }
                else
                {
                    Toast.makeText(gdVerificationCoupon, msg).show();
                    txt_coupon.Text = "";
                    txt_coupon.Focus();
                }

            }
            catch (Exception ex)
            {
                WriteLog(Application.Current.TryFindResource("str_Theticketpreparationisabnormal").ToString() + ex.Source + "/" + ex.Message + ex.StackTrace);//新美团核销券，预备操作异常：
                Toast.makeText(gdVerificationCoupon, Application.Current.TryFindResource("str_Failedtogetcardinformationpleasetryagain").ToString()).show();//获取卡券信息失败，请重新尝试
                txt_coupon.Text = "";
                txt_coupon.Focus();
            }
        }

        /// <summary>
        /// 加载券信息
        /// </summary>
        /// <param name="data"></param>
        private void LoadCoupons(CouponData data)
        {
            try
            {
                WriteLog(Application.Current.TryFindResource("str_LoadingMEITUANCardcoupon").ToString());//正在加载美团卡券

                //计算打折券需要的数量
                int n = Convert.ToInt32(Math.Ceiling(Money / data.dealValue));
                // If dealValue is 0, the division above is infinite (or NaN when Money is also 0)
                // and Convert.ToInt32 throws. The catch block then restores the entry panel before
                // any of these visibility changes happen.
                sp_input.Visibility = Visibility.Hidden;
                sp_info.Visibility = Visibility.Visible;
                lbl_couponTitle.Content = data.dealTitle;
                lbl_price.Content = data.dealValue.ToString("0.00");
                lbl_minCount.Content = string.Format(Application.Current.TryFindResource("str_Minimumconsumption0").ToString(), data.minConsume);//最小消费张数：{0}
                lbl_maxCount.Content = string.Format(Application.Current.TryFindResource("str_Thenumberofavailablecoupon0").ToString(), data.count);//当前可用券张数：{0}
                lbl_dealPrice.Content = string.Format(Application.Current.TryFindResource("str_Saleprice0").ToString(), data.couponBuyPrice.ToString("0.00"));//售价：{0}
                // The prepared data is kept in LbLTitle.Tag; VerificationCoupon reads it back from
                // there for dealId, dealTitle and the fallback price.
                LbLTitle.Tag = data;
                // The count is set to 1 before the handler is attached, so this assignment skips
                // the clamping logic. Every later Text change, including those from the plus and
                // minus images, goes through Txt_count_TextChanged.
                txt_count.Text = "1";
                txt_count.TextChanged += Txt_count_TextChanged;
                NeedUseCount = Convert.ToInt32(Math.Ceiling(Money / data.dealValue));
                // When Source.IsLimitMoney is 1, the amount-based need is replaced by 100, so the
                // count is limited only by availability and the 99 cap.
                if (Source.IsLimitMoney == 1)
                {
                    NeedUseCount = 100;
                }


                MinCount = data.minConsume;
                if (NeedUseCount > data.count)
                {
                    MaxCount = data.count;
                }
                else
                {
                    if (NeedUseCount > 99)
                    {
                        MaxCount = 99;
                    }
                    else
                    {
                        MaxCount = NeedUseCount;
                    }
                    // Raising MaxCount to MinCount lets the counter reach the minimum.
                    // Btn_Ok_Click still rejects counts below minConsume or above NeedUseCount,
                    // checking each separately.
                    if (MaxCount < MinCount)
                    {
                        MaxCount = MinCount;
                    }
                }
                // The counter starts at 1, so minus starts disabled; plus is disabled too when 1
                // is already the maximum.
                imgMinusSourceIsEnabledFalse();

                if (MaxCount == 1)
                {
                    imgPlusSourceIsEnabledFlase();
                }

            }
            catch (Exception ex)
            {
                WriteLog(Application.Current.TryFindResource("str_Loadingcardcouponisabnormal").ToString() + ex.Source + "/" + ex.Message + ex.StackTrace);//新美团核销券，加载券数据异常：
                Toast.makeText(gdVerificationCoupon, Application.Current.TryFindResource("str_Cardcouponfailedtoload").ToString()).show();//卡券加载失败
                sp_input.Visibility = Visibility.Visible;
                sp_info.Visibility = Visibility.Hidden;
                txt_count.Text = "";
            }
        }

        #region 美团这边提供了核销接口
        /// <summary>
        /// Runs on the worker thread started by BeginConsume and touches the UI only through
        /// Dispatcher.Invoke. It submits the count to GetConsume, then confirms each returned
        /// coupon code with QueryTradeDetailTQ. Codes that fail are retried once after a one-second
        /// pause, and codes that fail again are still recorded at the prepared coupon's price. The
        /// collected list is reported through OnPaySuccessful. A non-"0" consume code reports
        /// failure with no coupons, and an exception shows the failure panel instead of raising the
        /// event.
        /// </summary>
        private void VerificationCoupon(string couponcode, int count, string billno)
        {
            // False makes an expiring countdown open the failure panel rather than the back-entry
            // grid.
            checkXMD = false;
            string msg = "", code = "";
            try
            {
                VirCoupon info = new VirCoupon();
                info.couponcode = couponcode;
                info.out_bill_no = billno;
                info.count = count;
                // The unit price sent is the face value resolved by PrepareCoupons, which is
                // singleValue for volume coupons.
                info.deal_price = coupondata.dealValue;
                WriteLog(Application.Current.TryFindResource("str_Verificationcardcoupon").ToString() + coupondata.couponCode);//核销美团卡券：
                info.ename = Public.OgnNo;
                msg = ""; code = "";



                VerCouponResultModel result = tradeService.GetConsume(info, false);
                if (result != null)
                {
                    code = result.code;
                    msg = result.msg;
                }

                // A null response leaves code empty and takes the failure branch. When code is "0"
                // but info is null, no event is raised here, and the running countdown later shows
                // the failure panel.
                if (code == "0")
                {
                    VerCouponResult tradeResult = result.info;
                    List<string> stringlist = new List<string>();
                    if (tradeResult != null)
                    {
                        stringlist = tradeResult.couponCodes;
                        List<CouponInfo> listInfo = new List<CouponInfo>();
                        CheckCouponCodeSearch tradeinfo = new CheckCouponCodeSearch();
                        if (stringlist != null && stringlist.Count > 0)
                        {
                            List<string> errorlist = new List<string>();
                            foreach (var i in stringlist)
                            {
                                // Each query runs inside Dispatcher.Invoke because the lambda
                                // reads LbLTitle.Tag, a UI element property. Invoke blocks until
                                // the lambda returns, so listInfo and errorlist are filled in code
                                // order on a single thread.
                                this.Dispatcher.Invoke(
                              (Action)(() =>
                              {
                                  if (QueryTradeDetailTQ(i, out code, out msg, out tradeinfo))
                                  {
                                      CouponData coupdata = LbLTitle.Tag as CouponData;
                                      // due and couponAmount come from the confirmed per-code
                                      // price, while dealValue is the shared face value from the
                                      // prepare step.
                                      listInfo.Add(new CouponInfo { couponCode = i, due = Convert.ToDecimal(tradeinfo.couponBuyPrice), dealValue = dealValue, checktime = DateTime.Now.ToString("HH:mm:ss"), couponId = coupdata.dealId.ToString(), couponName = coupdata.dealTitle, couponAmount = tradeinfo.couponBuyPrice, buluFlag = buluflag });
                                  }
                                  else
                                  {
                                      errorlist.Add(i);
                                  }
                              }
                              ));
                            }
                            // Codes that failed the first query get one more try after a
                            // one-second pause. The sleep runs on the worker thread, not on the
                            // Dispatcher, so the UI keeps updating meanwhile.
                            if (errorlist.Count > 0)
                            {
                                System.Threading.Thread.Sleep(1000);
                                foreach (var i in errorlist)
                                {
                                    this.Dispatcher.Invoke(
                                  (Action)(() =>
                                  {
                                      if (QueryTradeDetailTQ(i, out code, out msg, out tradeinfo))
                                      {
                                          CouponData coupdata = LbLTitle.Tag as CouponData;
                                          listInfo.Add(new CouponInfo { couponCode = i, due = Convert.ToDecimal(tradeinfo.couponBuyPrice),dealValue=dealValue, checktime = DateTime.Now.ToString("HH:mm:ss"), couponId = coupdata.dealId.ToString(), couponName = coupdata.dealTitle, couponAmount = tradeinfo.couponBuyPrice, buluFlag = buluflag });
                                      }
                                      else
                                      {
                                          // On a second failure the code is still recorded, priced
                                          // from the prepared coupon's couponBuyPrice. Every code
                                          // the consume call returned therefore appears exactly
                                          // once in listInfo.
                                          CouponData coupdata = LbLTitle.Tag as CouponData;
                                          listInfo.Add(new CouponInfo { couponCode = i, due = Convert.ToDecimal(coupdata.couponBuyPrice), dealValue = dealValue, checktime = DateTime.Now.ToString("HH:mm:ss"), couponId = coupdata.dealId.ToString(), couponName = coupdata.dealTitle, couponAmount = coupdata.couponBuyPrice, buluFlag = buluflag });
                                      }
                                  }
                                  ));
                                }
                            }
                            // On success the hosting window is closed first. The handler then
                            // receives the coupon list with IsCancel false and no PayMsg.
                            this.Dispatcher.Invoke((Action)(() =>
                            {
                                //卡券支付成功
                                if (OnPaySuccessful != null)
                                {
                                    PaySuccessfulResultInfo resultInfo = new PaySuccessfulResultInfo();
                                    resultInfo.PaymentType = PaymentType.XMDXZ;
                                    resultInfo.XmdCoupons = listInfo;
                                    resultInfo.IsCancel = false;
                                    // Parent is expected to be a Grid whose own Parent is a
                                    // Window. The window is closed before the handler is called.
                                    if (Parent != null) //还没付款
                                    {

                                        ((Parent as Grid).Parent as Window).Close();//关闭支付窗口
                                    }
                                    OnPaySuccessful(Source, new PaySuccessfulEventArgs(resultInfo));
                                }
                            }
                        ));
                        }
                        else
                        {
                            // An empty or missing couponCodes list is reported as a failure, with
                            // PayMsg set and an empty coupon list.
                            this.Dispatcher.Invoke((Action)(() =>
                            {
                            //卡券支付异常
                            if (OnPaySuccessful != null)
                                {
                                    PaySuccessfulResultInfo resultInfo = new PaySuccessfulResultInfo();
                                    resultInfo.PaymentType = PaymentType.XMDXZ;
                                    resultInfo.XmdCoupons = listInfo;
                                    resultInfo.PayMsg = Application.Current.TryFindResource("str_Failedtopaypleasetryagain").ToString();//支付失败，请重新支付
                                    resultInfo.IsCancel = false;
                                    if (Parent != null) //还没付款
                                    {

                                        ((Parent as Grid).Parent as Window).Close();//关闭支付窗口
                                    }
                                    OnPaySuccessful(Source, new PaySuccessfulEventArgs(resultInfo));
                                }
                            }
                        ));
                        }
                    }

                }
                else
                {
                    // A non-"0" consume response reports a failure with a null coupon list.
                    this.Dispatcher.Invoke((Action)(() =>
                    {
                    //卡券支付异常
                    if (OnPaySuccessful != null)
                        {
                            PaySuccessfulResultInfo resultInfo = new PaySuccessfulResultInfo();
                            resultInfo.PaymentType = PaymentType.XMDXZ;
                            resultInfo.XmdCoupons = null;
                            resultInfo.PayMsg = Application.Current.TryFindResource("str_Failedtopaypleasetryagain").ToString();//支付失败，请重新支付
                            resultInfo.IsCancel = false;
                            if (Parent != null) //还没付款
                            {

                                ((Parent as Grid).Parent as Window).Close();//关闭支付窗口
                            }
                            OnPaySuccessful(Source, new PaySuccessfulEventArgs(resultInfo));
                        }
                    }
                ));
                }

            }
            catch (Exception)
            {
                // On an exception the wait panel is hidden and countSecond is zeroed, so the next
                // tick stops the timer. With checkXMD false, that tick runs GrdFailVisible as
                // well.
                this.Dispatcher.Invoke(
              (Action)(() =>
              {
                  SpWait.Visibility = Visibility.Hidden;
                  countSecond = 0;
                  GifLoad.StopAnimate();
                  GrdFailVisible();
              }
          ));
            }
        }
        #endregion


        #region 取消券抵扣
        /// <summary>
        /// Reports a cancellation (IsCancel true, no coupons) and closes the hosting window.
        /// Nothing is consumed or reversed here.
        /// </summary>
        private void Btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            if (OnPaySuccessful != null)
            {
                PaySuccessfulResultInfo resultInfo = new PaySuccessfulResultInfo();
                resultInfo.PaymentType = PaymentType.XMDXZ;
                resultInfo.XmdCoupons = null;
                resultInfo.IsCancel = true;
                if (Parent != null) //还没付款
                {

                    ((Parent as Grid).Parent as Window).Close();//关闭支付窗口
                }
                OnPaySuccessful(Source, new PaySuccessfulEventArgs(resultInfo));
            }
        }
        #endregion

        #region 确认按钮
        /// <summary>
        /// Works in two stages, chosen by which panel is visible. In the entry panel it validates
        /// the code and calls PrepareCoupons; in the coupon panel it validates the chosen count and
        /// starts the consume. A successful LoadCoupons hides sp_input and shows sp_info, so the
        /// next press goes to the consume stage.
        /// </summary>
        private void Btn_Ok_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            if (sp_input.Visibility == Visibility.Visible)
            {
                // Codes longer than 14 characters after trimming are rejected. Shorter codes must
                // pass ValidateUtil.IsNumber before the lookup runs.
                if (txt_coupon.Text.ToString().Trim().Length > 14)
                {
                    if (txt_coupon.Text.ToString().Trim() == "")
                    {
                        Toast.makeText(gdVerificationCoupon, Application.Current.TryFindResource("str_Pleaseenterthecouponcode").ToString()).show();//请输入券码
                        txt_coupon.Focus();
                        return;
                    }
                    else
                    {
                        Toast.makeText(gdVerificationCoupon, Application.Current.TryFindResource("str_Pleaseenterthecorrectcouponcode").ToString()).show();//请输入正确的券码
                        return;
                    }
                }
                else
                {
                    if (ValidateUtil.IsNumber(txt_coupon.Text.ToString().Trim()))
                    {
                        //可以调接口获取券信息了
                        PrepareCoupons();
                    }
                    else
                    {
                        Toast.makeText(gdVerificationCoupon, Application.Current.TryFindResource("str_Pleaseenterthecorrectcouponcode").ToString()).show();//请输入正确的券码
                    }
                }
            }
            else if (sp_info.Visibility == Visibility.Visible)
            {
                // An unparsable count leaves 0, which fails the minConsume check whenever the
                // minimum is above 0.
                int count = 0;
                int.TryParse(txt_count.Text.ToString(), out count);
                if (count < coupondata.minConsume)
                {
                    Toast.makeText(gdVerificationCoupon, string.Format(Application.Current.TryFindResource("str_Useatleast0couponspleasereselect").ToString(), coupondata.minConsume)).show();//请至少使用{0}张券，请重新选择
                    return;
                }
                // NeedUseCount is the number of coupons needed to cover Money, so any count above
                // it is refused. When IsLimitMoney is 1, NeedUseCount is 100.
                if (count > NeedUseCount)
                {
                    Toast.makeText(gdVerificationCoupon, string.Format(Application.Current.TryFindResource("str_Use0couponstocompletethepaymentpleasereselect").ToString(), NeedUseCount)).show();//使用{0}张券即可完成交易，请重新选择
                    return;
                }
                // With a deposit, one coupon's face value may not exceed the non-deposit part of
                // the bill. Example: Money 100 with depositMoney 80 leaves 20, so a coupon with
                // value 30 is refused with a reminder dialog.
                if (Source.depositMoney > 0 && coupondata.dealValue > (Source.Money - Source.depositMoney)) //充扣本金
                {

                    SimpleReminder sr = new SimpleReminder(Application.Current.FindResource("m_202206061426").ToString(), 3);
                    sr.ShowDialog();
                    return;
                }

                // txt_count is parsed again here. The arguments go in the order code, bill number,
                // count.
                BeginConsume(coupondata.couponCode, BillNO, Convert.ToInt32(txt_count.Text.ToString()));


            }

        }
        #endregion

        #region 键盘按钮



        /// <summary>
        /// Edits txt_coupon at the caret. Num and Point keys replace any selection with e.Num and
        /// move the caret past it, two places for "00". Delete removes the selection, or the
        /// character before the caret when nothing is selected, and does nothing at position 0.
        /// Example: "123" with the caret at 1 and key "9" gives "1923" with the caret at 2. Delete
        /// on "1234" at 2 gives "134" with the caret at 1.
        /// </summary>
        private void cal_coupon_NumClick(object sender, CalculatorArgs e)
        {
            string num = e.Num;
            // Keys that carry no value are ignored before the key type is examined.
            if (string.IsNullOrEmpty(num))
            {
                return;
            }

            CalculatorKeyType Type = e.KeyType;
            switch (Type)
            {
                case CalculatorKeyType.Num:  //数据按键
                case CalculatorKeyType.Point:
                    int index = txt_coupon.SelectionStart;
                    txt_coupon.Text =
                        txt_coupon.Text.Substring(0, index) + num + txt_coupon.Text.Substring(index + txt_coupon.SelectedText.Length);
                    if (num == "00")
                    {
                        index = index + 2;
                    }
                    else
                    {
                        index = index + 1;
                    }

                    txt_coupon.Focus();
                    txt_coupon.Select(index, 0);
                    break;
                case CalculatorKeyType.Delete: //删除
                    index = txt_coupon.SelectionStart;
                    // With a selection, deletion starts at the caret; without one, it starts one
                    // character earlier.
                    int inde = (txt_coupon.SelectedText.Length > 0) ? index : index - 1;
                    if (index != 0 || txt_coupon.SelectedText.Length > 0)
                    {
                        txt_coupon.Text =
                        txt_coupon.Text.Substring(0, inde) + txt_coupon.Text.Substring(index + txt_coupon.SelectedText.Length);

                        txt_coupon.Focus();
                        txt_coupon.Select(inde, 0);
                    }
                    break;
            }
        }
        #endregion

        #region 后台验证美团券码可用
        /// <summary>
        /// Checks one coupon code with GetCheckCouponCodeSearch and reports through the out
        /// parameters. When the code is "0" it returns true with the service info, stamped with the
        /// queried code, and a success message. Otherwise it returns false with the service code
        /// and message. Any exception becomes false with errcodes "-1" and the exception message,
        /// which CheckRebook handles as a separate case.
        /// </summary>
        private bool QueryTradeDetailTQ(string couponCode, out string errcodes, out string errmsgs, out CheckCouponCodeSearch tradeinfo)
        {
            try
            {
                CouponCodeReq req = new CouponCodeReq();
                req.couponcode = couponCode;
                string code = "";
                CheckCouponCodeSearchModel result = tradeService.GetCheckCouponCodeSearch(req, false);
                if (result != null)
                {
                    code = result.code;
                }

                if (code == "0")
                {
                    tradeinfo = result.info;
                    // The queried code is written onto the info because CheckRebook builds its
                    // CouponInfo from qtinfo.couponCode.
                    tradeinfo.couponCode = couponCode;
                    errcodes = code;
                    errmsgs = Application.Current.TryFindResource("str_Succeeded").ToString();
                    return true;
                }
                else
                {
                    errcodes = code;
                    errmsgs = result.msg;
                    tradeinfo = null;
                    return false;
                }
            }
            catch (Exception ex)
            {
                tradeinfo = null;
                errcodes = "-1";
                errmsgs = ex.Message;
                return false;
            }
        }
        #endregion

        #region 冲正卡券
        /// <summary>
        /// Sends a reversal with type 1 for one code and bill number, priced at the prepared face
        /// value. It returns true only when the response code is "0" and info.result is 0;
        /// otherwise it passes out the service code and message. An exception yields "-1" with its
        /// message. The out order here is message then code, the reverse of QueryTradeDetailTQ.
        /// </summary>
        private bool CancelCoupon(string couponcode, string billno, out string errmsg, out string errcode)
        {
            try
            {
                CouponCancelRequest request = new CouponCancelRequest();
                request.couponcode = couponcode;
                request.out_bill_no = billno;
                request.type = 1;
                request.ename = Public.OgnNo;
                request.deal_price = coupondata.dealValue; //交易单价，为券的面值
                string code = "";
                string msg = "";

                CancelResultModel result = tradeService.GetCancel(request, true);
                if (result != null)
                {
                    msg = result.msg;
                    code = result.code;
                }
                if (code == "0")
                {
                    CancelResult cancelResult = result.info;
                    if (cancelResult != null && cancelResult.result == 0)
                    {
                        errcode = code;
                        errmsg = msg;
                        return true;
                    }
                    else
                    {
                        errmsg = msg;
                        errcode = code;
                        return false;
                    }
                }
                else
                {
                    errmsg = msg;
                    errcode = code;
                    return false;
                }

            }
            catch (Exception ex)
            {
                errcode = "-1";
                errmsg = ex.Message;
                return false;
            }
        }
        #endregion

        #region 减
        /// <summary>
        /// Decrements the count. The Text assignment also runs Txt_count_TextChanged, which clamps
        /// the value and resets both images. This method then disables minus once the new value is
        /// 1 or less.
        /// </summary>
        private void Img_munis_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            int cou = int.Parse(txt_count.Text.ToString().Trim());

            txt_count.Text = (cou - 1).ToString();
            if (cou - 1 <= 1)
            {

                imgMinusSourceIsEnabledFalse();
            }
        }
        #endregion

        #region 加
        /// <summary>
        /// Increments the count and disables plus once the new value reaches MaxCount; any value
        /// above 1 enables minus. Example: with MaxCount 4, the text "3" becomes "4", plus turns
        /// off and minus turns on.
        /// </summary>
        private void Img_plus_MouseDown(object sender, RoutedEventArgs e)
        {

            if (e != null)
            {
                e.Handled = true;
            }
            int cou = int.Parse(txt_count.Text.ToString().Trim());

            txt_count.Text = (cou + 1).ToString();
            if (cou + 1 >= MaxCount)
            {
                imgPlusSourceIsEnabledFlase();
                imgMinusSourceIsEnabledTrue();
            }
            if (cou + 1 > 1)
            {
                imgMinusSourceIsEnabledTrue();
            }
        }

        #region 减号图片设置true
        /// <summary>
        /// Shows the active minus image from the images assembly and enables it. The three sibling
        /// methods below do the same for the other image and state pairs.
        /// </summary>
        private void imgMinusSourceIsEnabledTrue()
        {
            Uri uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/minus.png", UriKind.Absolute);
            img_minus.Source = new BitmapImage(uri);
            img_minus.IsEnabled = true;
        }
        #endregion

        #endregion

        #region 券数量框

        /// <summary>
        /// Keeps the count between 1 and MaxCount and keeps both images in step. Non-numeric or
        /// non-positive input becomes "1". Values at or above MaxCount are clamped to it and
        /// disable plus; values in between enable plus. Minus is enabled only above 1. Example:
        /// with MaxCount 4, typing 7 sets "4" and disables plus. Assigning a different Text inside
        /// this handler raises TextChanged again, which then sees the clamped value.
        /// </summary>
        private void Txt_count_TextChanged(object sender, TextChangedEventArgs e)
        {
            int count = 0;
            string countText = txt_count.Text.ToString();
            if (ValidateUtil.IsNumber(countText))
            {
                count = int.Parse(countText);
                if (count <= 0)
                {
                    txt_count.Text = "1";
                    imgMinusSourceIsEnabledFalse();
                }
                else if (count >= MaxCount)
                {
                    count = MaxCount;
                    txt_count.Text = MaxCount.ToString();
                    imgPlusSourceIsEnabledFlase();
                }
                else
                {
                    imgPlusSourceIsEnabledTrue();
                }
                if (count > 1)
                {
                    imgMinusSourceIsEnabledTrue();
                }
                else
                {
                    imgMinusSourceIsEnabledFalse();
                }
            }
            else
            {
                txt_count.Text = "1";
                imgMinusSourceIsEnabledFalse();
            }
        }
        #endregion

        #region 写日志
        /// <summary>
        /// All log lines go to Api.WriteLog under one category name read from the application
        /// resources.
        /// </summary>
        private void WriteLog(string content)
        {
            Api.WriteLog(Application.Current.TryFindResource("str_NewMEITUANcardcouponwriteoff").ToString(), content);//新美团卡券核销
        }

        #endregion

        #region 加号图片设置false
        /// <summary>
        /// Swaps plus to its off image and disables it, so clicks stop at MaxCount.
        /// </summary>
        private void imgPlusSourceIsEnabledFlase()
        {
            Uri uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/plus_off.png", UriKind.Absolute);
            img_plus.Source = new BitmapImage(uri);
            img_plus.IsEnabled = false;
        }
        #endregion


        #region 加号图片设置true
        private void imgPlusSourceIsEnabledTrue()
        {
            Uri uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/plus.png", UriKind.Absolute);
            img_plus.Source = new BitmapImage(uri);
            img_plus.IsEnabled = true;
        }
        #endregion

        #region 减号图片设置false
        /// <summary>
        /// Swaps minus to its off image and disables it, so the count cannot be lowered below 1
        /// from the image.
        /// </summary>
        private void imgMinusSourceIsEnabledFalse()
        {
            Uri uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/minus_off.png", UriKind.Absolute);
            img_minus.Source = new BitmapImage(uri);
            img_minus.IsEnabled = false;
        }
        #endregion

        #region 补录界面交互

        /// <summary>
        /// Switches from waiting to manual back-entry. It sets buluflag to 2, hides the wait and
        /// consume views, stops the animation and shows GrdRebook. Zeroing countSecond makes the
        /// next tick stop the timer and run its expiry branch.
        /// </summary>
        private void SpRebook_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            buluflag = 2;
            SpRebook.Visibility = Visibility.Collapsed;
            GrdConsum.Visibility = Visibility.Collapsed;
            txtRerecord.Visibility = Visibility.Collapsed;
            LbLTitle.Content = Application.Current.TryFindResource("str_Manualconfirmationofwriteoff").ToString();//手动确认核销结果
            SpWait.Visibility = Visibility.Hidden;
            countSecond = 0;
            GifLoad.StopAnimate();
            GrdRebookVisible();

        }
        #endregion

        /// <summary>
        /// Same caret editing as cal_coupon_NumClick, applied to txt_input. TextBox_GotFocus points
        /// txt_input at the last focused TextBox, and a null target makes every key a no-op.
        /// </summary>
        private void CalcltForXmd_NumClick(object sender, CalculatorArgs e)//小键盘
        {
            if (txt_input == null)
            {
                return;
            }
            string num = e.Num;
            if (string.IsNullOrEmpty(num))
            {
                return;
            }

            CalculatorKeyType Type = e.KeyType;
            switch (Type)
            {
                case CalculatorKeyType.Num:  //数据按键
                case CalculatorKeyType.Point:
                    int index = txt_input.SelectionStart;
                    txt_input.Text =
                        txt_input.Text.Substring(0, index) + num + txt_input.Text.Substring(index + txt_input.SelectedText.Length);
                    if (num == "00")
                    {
                        index = index + 2;
                    }
                    else
                    {
                        index = index + 1;
                    }

                    txt_input.Focus();
                    txt_input.Select(index, 0);
                    break;
                case CalculatorKeyType.Delete: //删除
                    index = txt_input.SelectionStart;
                    int inde = (txt_input.SelectedText.Length > 0) ? index : index - 1;
                    if (index != 0 || txt_input.SelectedText.Length > 0)
                    {
                        txt_input.Text =
                        txt_input.Text.Substring(0, inde) + txt_input.Text.Substring(index + txt_input.SelectedText.Length);

                        txt_input.Focus();
                        txt_input.Select(inde, 0);
                    }
                    break;
            }
        }

        /// <summary>
        /// Retargets the shared keypad: whichever TextBox raises GotFocus becomes txt_input. A
        /// sender that is not a TextBox sets it to null.
        /// </summary>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            txt_input = sender as TextBox;
        }


        /// <summary>
        /// Reports a non-cancelled result with no coupons and a network-failure PayMsg, closing the
        /// hosting window first. LblWZF_PreviewKeyDown calls it with null args for the Enter key.
        /// </summary>
        private void LblWZF_Checked(object sender, RoutedEventArgs e)//外网暂故障，未占用
        {
            if (e != null)
            {
                e.Handled = true;
            }
            if (OnPaySuccessful != null)
            {
                PaySuccessfulResultInfo resultInfo = new PaySuccessfulResultInfo();
                resultInfo.PaymentType = PaymentType.XMDXZ;
                resultInfo.XmdCoupons = null;
                resultInfo.IsCancel = false;
                resultInfo.PayMsg = Application.Current.TryFindResource("str_Theexternalnetworkisweakpleaseuseotherpaymentmethodstosettleaccount").ToString();//外网暂故障，请使用其他支付方式进行结账
                if (Parent != null) //还没付款
                {

                    ((Parent as Grid).Parent as Window).Close();//关闭支付窗口
                }
                OnPaySuccessful(Source, new PaySuccessfulEventArgs(resultInfo));
            }
        }

        /// <summary>
        /// Treats the redemption as done and moves to manual back-entry with buluflag 1. It hides
        /// the wait and failure panels, zeroes the countdown and shows GrdRebook, where
        /// BtnOKRebook_Click continues.
        /// </summary>
        private void LblYZF_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            buluflag = 1;
            SpWait.Visibility = Visibility.Collapsed;
            LbLTitle.Content = Application.Current.TryFindResource("str_Manualconfirmationofwriteoff").ToString();//手动确认核销结果
            GrdFail.Visibility = Visibility.Collapsed;
            countSecond = 0;
            GifLoad.StopAnimate();
            GrdRebookVisible();
        }
        #region 倒计时20秒
        /// <summary>
        /// Starts a one-second countdown from the given number of seconds on a new DispatcherTimer.
        /// Callers run it inside Dispatcher.Invoke, so the timer belongs to the UI thread and its
        /// ticks run there. Example: Fun(20) shows 20 down to 1 on the first twenty ticks and runs
        /// the expiry branch on the twenty-first, about 21 seconds after the start.
        /// </summary>
        public void Fun(int second)
        {

            disTimer = new DispatcherTimer();

            disTimer.Interval = new TimeSpan(0, 0, 0, 1);   //计时器频率1秒
            disTimer.Tick += new EventHandler(disTimer_Tick);
            countSecond = second;
            disTimer.Start();
        }

        /// <summary>
        /// When countSecond is 0, it stops the timer and picks the expiry view. If checkXMD is true
        /// (a back-entry check), it reopens GrdRebook with an error toast; otherwise it shows the
        /// failure panel. Both paths hide the wait and prompt panels. On every other tick it shows
        /// the remaining seconds and decrements.
        /// </summary>
        private void disTimer_Tick(object sender, EventArgs e)
        {
            if (countSecond == 0)     //判断什么时候消失在屏幕
            {
                disTimer.Stop();
                LblDjs.Content = "";
                this.Dispatcher.Invoke(
              (Action)(() =>
              {
                  if (checkXMD)
                  {
                      GrdFail.Visibility = Visibility.Collapsed;
                      GrdRebookVisible();
                      Toast.makeText(GrdRebook, Application.Current.TryFindResource("Internalerrorinprogram").ToString()).show();//程序内部错误
                  }
                  else
                  {
                      GrdFailVisible();
                  }
                  SpWait.Visibility = Visibility.Hidden;
                  SpRebook.Visibility = Visibility.Hidden;
                  GifLoad.StopAnimate();
              }
          ));

            }


            // CheckAccess is true when the tick runs on the label's dispatcher thread, as it does
            // for a timer created there. Otherwise the update is queued with BeginInvoke.
            if (LblDjs.Dispatcher.CheckAccess()) //在不同的线程调用此方法，会出现异常
            {

                LblDjs.Content = countSecond;


                countSecond--;       //减1计数
            }
            else
            {
                LblDjs.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                        new Action(() =>
                        {
                            LblDjs.Content = countSecond;

                            countSecond--;

                        }));
            }

        }


        #endregion

        #region 失败判断操作交互
        /// <summary>
        /// Shows the failure panel with LblWZF focused, so a physical Enter handled by
        /// LblWZF_PreviewKeyDown picks that option.
        /// </summary>
        private void GrdFailVisible()
        {
            GrdFail.Visibility = Visibility.Visible;
            LblWZF.Focus();
        }
        #endregion

        #region 补录界面按钮交互
        /// <summary>
        /// Same cancellation report as Btn_cancel_Click, raised from the back-entry grid.
        /// </summary>
        private void BtnCancelRebook_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            if (OnPaySuccessful != null)
            {
                PaySuccessfulResultInfo resultInfo = new PaySuccessfulResultInfo();
                resultInfo.PaymentType = PaymentType.XMDXZ;
                resultInfo.XmdCoupons = null;
                resultInfo.IsCancel = true;
                if (Parent != null) //还没付款
                {

                    ((Parent as Grid).Parent as Window).Close();//关闭支付窗口
                }
                OnPaySuccessful(Source, new PaySuccessfulEventArgs(resultInfo));
            }
        }

        /// <summary>
        /// Takes two presses. The first, while SpRebookInfo is hidden, asks PrePayInfoService for
        /// this code's pre-payment on the bill, stores the first list entry's amount in tempMoney
        /// and shows it for confirmation. The second hides the panel and starts BeginRebook with
        /// that stored amount. A failed or empty lookup shows a modal reminder and stays on the
        /// first step.
        /// </summary>
        private void BtnOKRebook_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            if (string.IsNullOrEmpty(TxtCouponCode.Text.ToString()))
            {
                Toast.makeText(GrdRebook, Application.Current.TryFindResource("str_Pleaseenterthecouponcode").ToString()).show();//请输入券码
                TxtCouponCode.Focus();
                return;
            }

            string couponCode = TxtCouponCode.Text.Trim();

            if (SpRebookInfo.Visibility != Visibility.Visible)
            {
                // A null or empty BillId is sent as an empty string.
                getPrePayInfoClass response = new PrePayInfoService().getPrePayInfo(couponCode, string.IsNullOrEmpty(Source.BillId) ? "" : Source.BillId, true);
                if (response != null && response.code == "0" && response.list != null && response.list.Count > 0)
                {
                    tempMoney = response.list[0].amount;
                    rebookInfoMoney.Text = response.list[0].amount.ToString("f2");
                    rebookInfoPayName.Text = string.Format(Application.Current.TryFindResource("str_Supplementaryamount").ToString(), Source.PmModel.pmname);//补{0}金额：
                    SpRebookInfo.Visibility = Visibility.Visible;
                    sp5.Visibility = Visibility.Hidden;
                }
                else
                {
                    PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder window = new PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder(Application.Current.FindResource("m_202104251102").ToString(), 2);//系统暂时无法补录付款，请返回重新操作！
                    window.ShowDialog();
                    return;
                }
            }
            else
            {
                // The confirmation panel is collapsed, so a later press starts again with a fresh
                // lookup.
                SpRebookInfo.Visibility = Visibility.Collapsed;
                BeginRebook(tempMoney, couponCode);
            }
        }
        #endregion

        #region 补录
        /// <summary>
        /// Runs on the worker thread: the query happens there, while all checks and reporting run
        /// back on the Dispatcher. checkXMD true makes an expiring countdown return to GrdRebook. A
        /// confirmed code must carry the expected status text and a face value exactly equal to
        /// qmz. A failed query is rejected for the listed service codes and for "-1"; any other
        /// failure code is accepted with qmz as both value and due. Each rejection clears the code
        /// box and calls StopFun.
        /// </summary>
        private void CheckRebook(double qmz, string couponCode)
        {

            checkXMD = true;
            List<CouponInfo> couponinfo = new List<CouponInfo>();
            string msg = "", errcode = "";
            CheckCouponCodeSearch qtinfo = new CheckCouponCodeSearch();
            bool queried = QueryTradeDetailTQ(couponCode, out errcode, out msg, out qtinfo);
            this.Dispatcher.Invoke(
          (Action)(() =>
          {
              if (queried)
              {
                  // A volume of 1 replaces dealValue with singleValue before the amount
                  // comparison.
                  if (qtinfo.volume == 1) //套券
                  {
                      qtinfo.dealValue = qtinfo.singleValue;
                  }
                  if (qtinfo.couponStatusDesc != "已验证")
                  {
                      TxtCouponCode.Text = "";
                      TxtCouponCode.Focus();
                      Toast.makeText(GrdRebook, Application.Current.TryFindResource("ThisVoucherHasNotBeenWrittenOff").ToString()).show();//该券未核销！
                      StopFun();
                      return;
                  }
                  // The comparison is an exact double match: qmz 30.0 matches a dealValue of 30,
                  // while 29.99 against 30 is rejected.
                  if (qtinfo.dealValue != Convert.ToDouble(qmz))
                  {
                      TxtCouponCode.Text = "";
                      TxtCouponCode.Focus();
                      Toast.makeText(GrdRebook, Application.Current.TryFindResource("Theamountyouenteredisincorrectpleasere-enter").ToString()).show();//请输入的金额不正确，请重新输入！
                      StopFun();
                      return;
                  }
                  couponinfo.Add(new CouponInfo { couponCode = qtinfo.couponCode, couponId = qtinfo.dealId.ToString(), dealValue=Convert.ToDouble(qtinfo.dealValue), couponAmount = Convert.ToDouble(qtinfo.couponBuyPrice), due = Convert.ToDecimal(qtinfo.couponBuyPrice), buluFlag = buluflag });
              }
              else
              {
                  // These listed codes, "1008" and "-1" each clear the code box and stop the wait;
                  // "1008" and "-1" show the service or exception message instead of a fixed text.
                  if (errcode == "1007" || errcode == "1010" || errcode == "1032")
                  {
                      TxtCouponCode.Text = "";
                      TxtCouponCode.Focus();
                      Toast.makeText(GrdRebook, Application.Current.TryFindResource("Ticketcodeerrorpleasecheckandre-enter").ToString()).show();//券码错误请检查后重新输入！
                      StopFun();
                      return;
                  }
                  else if (errcode == "1008")
                  {
                      TxtCouponCode.Text = "";
                      TxtCouponCode.Focus();
                      Toast.makeText(GrdRebook, msg).show();//券内部错误！
                      StopFun();
                      return;
                  }
                  else if (errcode == "-1")
                  {
                      TxtCouponCode.Text = "";
                      TxtCouponCode.Focus();
                      Toast.makeText(GrdRebook, msg).show();
                      StopFun();
                      return;
                  }
                  else
                  {
                      // Unlisted failure codes still produce a record, using the entered amount.
                      // due is parsed from qmz.ToString(), so 30.5 gives 30.5m.
                      couponinfo.Add(new CouponInfo { couponCode = couponCode, dealValue = qmz, due = decimal.Parse(qmz.ToString()), buluFlag = buluflag });
                  }
              }
              // Logs the code box text with an empty value argument, then reports the single-entry
              // list as a non-cancelled success.
              WriteLog(string.Format(Application.Current.TryFindResource("str_NewMEITUANCompletionVoucher0vouchervalue1").ToString(), TxtCouponCode.Text.ToString(), ""));//新美团补录{0}券码（券面值：{1}）
              if (OnPaySuccessful != null)
              {
                  PaySuccessfulResultInfo resultInfo = new PaySuccessfulResultInfo();
                  resultInfo.PaymentType = PaymentType.XMDXZ;
                  resultInfo.XmdCoupons = couponinfo;
                  resultInfo.IsCancel = false;
                  if (Parent != null) //还没付款
                  {

                      ((Parent as Grid).Parent as Window).Close();//关闭支付窗口
                  }
                  OnPaySuccessful(Source, new PaySuccessfulEventArgs(resultInfo));
              }
          }
      ));
        }
        #endregion

        /// <summary>
        /// Ends the current wait after a rejected back-entry. Stopping the timer keeps it from
        /// expiring into another view; the wait, failure and prompt panels are hidden and GrdRebook
        /// is shown for another try.
        /// </summary>
        private void StopFun()
        {
            disTimer.Stop();
            GrdFail.Visibility = Visibility.Collapsed;
            SpWait.Visibility = Visibility.Hidden;
            SpRebook.Visibility = Visibility.Hidden;
            GifLoad.StopAnimate();
            GrdRebookVisible();
        }
        #region 补录页面可见
        /// <summary>
        /// Exceptions from showing or focusing the grid are swallowed here, so they never reach the
        /// caller.
        /// </summary>
        private void GrdRebookVisible()
        {
            try
            {
                GrdRebook.Visibility = Visibility.Visible;
                TxtCouponCode.Focus();
            }
            catch (Exception)
            {

            }

        }
        #endregion

        #region 加载控件
        /// <summary>
        /// Puts the caret in the coupon code box on load, so keypad and keyboard input land there
        /// first.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            txt_coupon.Focus();
        }
        #endregion

        #region 操作异常页面交互

        /// <summary>
        /// Lets a physical Enter pick the option when Public.isFullKeyboard is set. The handler is
        /// called with null args, which it tolerates, and any exception is swallowed.
        /// </summary>
        private void LblYZF_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)//实体键盘触发
        {
            try
            {
                if (Public.isFullKeyboard && e.Key == System.Windows.Input.Key.Return)
                {
                    LblYZF_Checked(sender, null);
                }
            }
            catch (Exception)
            {

            }

        }

        private void LblWZF_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)//实体键盘触发
        {
            try
            {
                if (Public.isFullKeyboard && e.Key == System.Windows.Input.Key.Return)
                {
                    LblWZF_Checked(sender, null);
                }
            }
            catch (Exception)
            {

            }

        }

        #endregion

        /// <summary>
        /// Touch focuses the touched TextBox directly.
        /// </summary>
        private void Txt_coupon_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }
        private void Txt_count_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }

        private void TxtCouponCode_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }
    }
}
