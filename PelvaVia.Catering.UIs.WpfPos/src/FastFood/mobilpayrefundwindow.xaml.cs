/*
 * Runs one refund of a mobile or applet payment in a modal window. Loaded starts PayRefund on a
 * thread-pool thread, while the UI thread shows a wait animation and a 120-second countdown.
 * PayRefund picks a provider call by passage, background type and payment type. If that call does
 * not report success, it polls the refund status through PayOrderQuery for up to about two
 * minutes. Results return to the UI thread through Dispatcher.Invoke: PaySuccess closes with
 * DialogResult true and reports the refunded amount through OnSuccessed, while Fail and the cancel
 * paths report 0. IsStopQuery is shared between the UI handlers and the polling loop so the user
 * can end polling early.
 */
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Service.Payment;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.PublicForms.MessageReminder;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.MobilePay;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace PelvaVia.Catering.UIs.WpfPos.FastFood
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    public partial class MobilPayRefundWindow : Window
    {
        #region 委托
        /// <summary>
        /// The signature matches PayRefund so the refund can be started with BeginInvoke and
        /// finished in EndPayRefund; its parameter order must stay in step with both.
        /// </summary>
        private delegate void DoPayAsync(
            string MobilePayTradeNo,//移动支付订单号，如支付宝交易号之类
            double PayAmount,//支付金额
            string outRequestno,
            double backPayAmount,
            string KCBillno
            );
        #endregion

        #region 变量
        /// <summary>
        /// Amount the provider reports as refunded. It is written through the out parameters of the
        /// refund and query calls, or set to backPayAmount for ICBC, and is passed to PaySuccess.
        /// It stays 0 when no call sets it, as in the applet branches.
        /// </summary>
        private double receipt_amount;
        /// <summary>
        /// Set on the UI thread by Fail and by the LblWZF and LblYZF handlers. The polling loop in
        /// PayOrderQuery reads it on the worker thread at the start of each pass.
        /// </summary>
        private bool IsStopQuery; //是否终止查询
        private payment payment; ///当前支付方式
        private string MobilePayTradeNo;//移动支付订单号，如支付宝交易号之类
        private double PayAmount;//支付金额
        double backPayAmount; //退单金额
        private string BillNo;//退款的账单号
        private string outRequestno;
        private const int PMID_ALIPAY = 1; //支付宝
        private const int PMID_WEIXIN = 2;  //微信
        private PaymentType CurrentPaymentType; //当前支付方式类型
        private string oldPayCode = string.Empty;
        private string billid;
        private string order_no;
        /// <summary>
        /// Keeps its initial value unless a provider refuses a partial refund. It becomes 98 for
        /// the Alipay 40004 case and 99 for the single-item-discount message text.
        /// </summary>
        public int mobliePayBackState = -9527;
        #endregion

        #region 倒计时
        /// <summary>
        /// Fun replaces this with a new timer on each call, so this first instance is never
        /// started.
        /// </summary>
        private DispatcherTimer disTimer = new DispatcherTimer();
        /// <summary>
        /// Seconds left on the countdown shown in LblDjs; DisTimer_Tick shows the failure panel
        /// when it reaches 0.
        /// </summary>
        private int countSecond = 120;
        #endregion

        #region 事件
        /// <summary>
        /// PaySuccess raises this with the refunded amount. Fail, both rebook buttons and the
        /// LblWZF label raise it with 0 before the window closes.
        /// </summary>
        public delegate void OnSuccessHandler(double Refundreceipt_amount);
        public event OnSuccessHandler OnSuccessed;
        #endregion

       /// <summary>
       /// Target of the on-screen keypad. TextBox_GotFocus points it at whichever TextBox last took
       /// focus; this unattached instance only keeps it non-null until then.
       /// </summary>
       private TextBox txt_input = new TextBox();

        #region 构造函数
        /// <summary>
        /// 退单支付
        /// </summary>
        /// <param name="payment">支付方式</param>
        /// <param name="MobilePayTradeNo">移动支付交易号</param>
        /// <param name="PayAmount">支付金额</param>
        /// <param name="outRequestno">移动支付订单号</param>
        /// <param name="backPayAmount">退款金额</param>
        /// <param name="KCBillno">账单号</param>
        public MobilPayRefundWindow(payment payment, string MobilePayTradeNo, double PayAmount, string outRequestno, double backPayAmount, string KCBillno, string billid = "", string order_no = "")
        {
            // Both amounts are rounded to two decimals with ties away from zero before any
            // provider call. That matters because PayRefund compares them to decide whether the
            // refund is partial.
            InitializeComponent();
            this.billid = billid;
            this.order_no = order_no;
            this.BillNo = KCBillno;
            this.payment = payment;
            this.MobilePayTradeNo = MobilePayTradeNo;
            this.PayAmount = Math.Round(PayAmount, 2, MidpointRounding.AwayFromZero);
            this.backPayAmount = Math.Round(backPayAmount, 2, MidpointRounding.AwayFromZero);
            this.outRequestno = outRequestno;
            // The payment type derived here selects the refund branch in PayRefund and the query
            // branch in PayOrderQuery.
            CurrentPaymentType = PaymentHelper.GetPmidPaymentType(this.payment);
            // Starting the refund on Loaded means the panels it updates and the Dispatcher calls
            // it makes target a window already on screen.
            this.Loaded += new RoutedEventHandler(MobilePay_Loaded);
        }

        void MobilePay_Loaded(object sender, RoutedEventArgs e)
        {
            // TryFindResource returns null for a missing key, so ToString would throw here. The
            // same formatted text goes to both the log and the prompt label.
            WriteLog(string.Format(System.Windows.Application.Current.TryFindResource("str_0isrefundingpleasewait").ToString(), payment.pmname));
            this.lblTuiKuantishi.Content = string.Format(System.Windows.Application.Current.TryFindResource("str_0isrefundingpleasewait").ToString(), payment.pmname);
            BeginPayRefund(MobilePayTradeNo, PayAmount, outRequestno, backPayAmount, BillNo);
        }
        #endregion

        #region 退款
        #region 异步退单支付
        /// <summary>
        /// 退单支付
        /// </summary>
        /// <param name="MobilePayTradeNo"></param>
        /// <param name="PayAmount"></param>
        /// <param name="outRequestno"></param>
        /// <param name="backPayAmount"></param>
        /// <param name="BillNo"></param>
        private void BeginPayRefund(string MobilePayTradeNo, double PayAmount, string outRequestno, double backPayAmount, string BillNo)
        {
            // Loaded runs on the UI thread, so Dispatcher.Invoke executes this directly. The wait
            // panel, the animation and the countdown are all set up before the worker starts.
            this.Dispatcher.Invoke(new Action(delegate ()
             {
                 this.SpWait.Visibility = System.Windows.Visibility.Visible;
                 GifLoad.AnimatedGIFControlLoaded(2);
                 GifLoad.StartAnimate();
                 Fun();
             }), null);
            // PayRefund runs on a thread-pool thread through the delegate's BeginInvoke, so
            // provider calls and Thread.Sleep polling do not block the UI. Every UI change from
            // there on goes through Dispatcher.Invoke.
            DoPayAsync doAsync = new DoPayAsync(PayRefund);
            doAsync.BeginInvoke(MobilePayTradeNo, PayAmount, outRequestno, backPayAmount, BillNo, new AsyncCallback(EndPayRefund), doAsync);
        }
        private void EndPayRefund(IAsyncResult ar)
        {
            // EndInvoke completes the asynchronous call. An exception thrown inside PayRefund is
            // rethrown here on the callback thread.
            DoPayAsync doPayAsync = (DoPayAsync)ar.AsyncState;
            doPayAsync.EndInvoke(ar);
        }
        /// <summary>
        /// Runs on the worker thread and tries one provider refund. If that is not reported
        /// successful, it falls back to polling through PayOrderQuery. It ends in PaySuccess or
        /// Fail, or, for any query result other than 0, leaves the window open for the countdown
        /// and the buttons to settle.
        /// </summary>
        private void PayRefund(string MobilePayTradeNo, double PayAmount, string outRequestno, double backPayAmount, string BillNo)
        {
            bool ispaySuccess = false; String msg = string.Empty;
            string code = string.Empty; 
            WriteLog(System.Windows.Application.Current.TryFindResource("str_PaymentprocessestradeNo").ToString() + MobilePayTradeNo + "backPayAmount=" + backPayAmount);
            string return_code; string return_msg; 
           //单菜退款流水转换
            if (PayAmount != backPayAmount)
            {

                if (Models.Returns.MobilPayRefundNOList.MobilPayRefundNoList == null)
                {
                    Models.Returns.MobilPayRefundNOList.MobilPayRefundNoList = new List<MobilPayRefundNo>();
                }
                if (Models.Returns.MobilPayRefundNOList.MobilPayRefundNoList != null)
                {
                    if (Models.Returns.MobilPayRefundNOList.MobilPayRefundNoList.Where(o => o.MobilePayTradeNo == MobilePayTradeNo).Count() > 0)
                    {
                        // FirstOrDefault takes the first stored entry for the trade. An empty
                        // stored number leaves the new outRequestno in use.
                        string modifyRefundNo = Models.Returns.MobilPayRefundNOList.MobilPayRefundNoList.Where(o => o.MobilePayTradeNo == MobilePayTradeNo).FirstOrDefault().outRequestno;
                        WriteLog("发起的MobilePayTradeNo=" + MobilePayTradeNo + " outRequestno=" + outRequestno + "由于outRequestno号之前已发起过退款且未收到明确结果，需求要求使用上一次退款号" + modifyRefundNo);
                        if (!string.IsNullOrEmpty(modifyRefundNo))
                        {
                            // Both the field and the local are replaced, so the provider calls
                            // below and the logs written by the buttons and labels use the reused
                            // number.
                            this.outRequestno = modifyRefundNo;
                            outRequestno = modifyRefundNo;
                        }
                    }
                    else
                    {
                        Models.Returns.MobilPayRefundNOList.MobilPayRefundNoList.Add(new MobilPayRefundNo { MobilePayTradeNo = MobilePayTradeNo, outRequestno = outRequestno });
                    }
                }
            }
            //小程序周转
            if (this.payment.passages == 3 && Commons.Public.backgroundType == 1)
            {
                // The refund amount is sent in cents, rounded away from zero; for example, 12.5
                // becomes 1250. A null result or any code other than "0" ends in Fail at once,
                // without polling.
                var result = new PelvaVia.Catering.Service.Payment.AppletService().OmpRefund(new
                {
                    method = 2,
                    posId = Commons.Public.LoginId,
                    operationType = 1,
                    billid = billid,
                    order_no = order_no,
                    refundNo = outRequestno,
                    refundAmount = (int)Math.Round(backPayAmount * 100, 0, MidpointRounding.AwayFromZero)
                }, false);
                if (result != null && result.code == "0")
                {
                    ispaySuccess = true;
                }
                else
                {
                    Fail(System.Windows.Application.Current.TryFindResource("str_Paymentcancellationfailed").ToString());
                    return;
                }
            }
            else if (this.payment.passages == 3 && (Commons.Public.backgroundType == 0 || Commons.Public.backgroundType == 2))
            {
                // This request sends the bill id and the total in cents but no refund number, so
                // the stored or reused outRequestno plays no part here.
                var result = new AppletService().OmpRefund(new
                {
                    posId = Commons.Public.LoginId,
                    method = 0,
                    billid = billid,
                    type = "pay",
                    totalFree = (int)Math.Round(backPayAmount * 100, 0, MidpointRounding.AwayFromZero)
                }, false);
                if (result != null && result.code == "0")
                {
                    ispaySuccess = true;
                }
                else
                {
                    Fail(System.Windows.Application.Current.TryFindResource("str_Paymentcancellationfailed").ToString());
                    return;
                }
            }
            else if (this.CurrentPaymentType == PaymentType.AliPay)
            {
                // This flag chooses between the direct Alipay API and the PayCenter route.
                // PayOrderQuery makes the same choice for its status queries.
                if (PublicClass.GetAliPaycenterBool())
                {
                    var result = Api.AlipayRefund(new AlipayRefundRequest()
                    {
                        pay_type_info = 1,//交易流水
                        out_trade_no = MobilePayTradeNo,
                        out_request_no = outRequestno,
                        refund_amount = backPayAmount,
                        out_bill_no = BillNo
                    }, out code, out msg, out return_msg, out return_code, out receipt_amount, false);
                    WriteLog(String.Format(Application.Current.TryFindResource("str_Alipaytransactioncanceled01").ToString(), result ? Application.Current.TryFindResource("str_Succeeded").ToString() : Application.Current.TryFindResource("str_Failed").ToString(), code));
                    // A 40004 found in code, or a msg that is exactly "40004", sets
                    // mobliePayBackState to 98. The window then fails immediately instead of
                    // polling.
                    if (!string.IsNullOrEmpty(code) && !string.IsNullOrEmpty(msg) && (code.IndexOf("40004") > -1 || msg == "40004"))
                    {
                        //表明要求全额退款，转为全额退款操作
                        mobliePayBackState = 98;
                        Fail("支付宝单菜品卷部分退：退款失败.");
                        return;
                    }
                    // Any other failure leaves ispaySuccess false, which sends the flow into
                    // PayOrderQuery below.
                    ispaySuccess = result;
                }
                else
                {
                    var result = new PayCenter().PayRefund(MobilePayTradeNo, backPayAmount, outRequestno, backPayAmount, BillNo, PMID_ALIPAY, CurrentPaymentType, out code, out msg, out return_msg, out return_code, out receipt_amount, false);
                    if (result)
                    {
                        ispaySuccess = true;
                    }
                    else
                    {
                        // This is the same 40004 test as on the direct route, but it runs only
                        // after PayCenter reports failure.
                        if (code.IndexOf("40004") > -1 || msg == "40004")
                        {
                            //表明要求全额退款，转为全额退款操作
                            mobliePayBackState = 98;
                            Fail("支付宝单菜品卷部分退：退款失败.");
                            return;
                        }
                        ispaySuccess = false;
                    }
                }
            }
            else if (this.CurrentPaymentType == PaymentType.WeiXinPay)
            {
                if (PublicClass.GetWXPaycenterBool())
                {
                    // Amounts go in cents through Convert.ToInt32, which rounds to the nearest
                    // integer rather than truncating. For example, 0.29 * 100 is held as
                    // 28.999999999999996 and becomes 29.
                    var result = Api.WeixinPayRefund(new WeixinPayRefundRequest()
                    {
                        pay_type_info = 1,//交易流水
                        out_trade_no = MobilePayTradeNo,
                        out_refund_no = outRequestno,
                        total_fee = Convert.ToInt32(PayAmount * 100),
                        refund_fee = Convert.ToInt32(backPayAmount * 100),
                        out_bill_no = BillNo
                    }, out code, out msg, out return_msg, out return_code, out receipt_amount, false);
                    WriteLog(String.Format(Application.Current.TryFindResource("str_WeChatpaymenttransactioncanceled01").ToString(), result ? Application.Current.TryFindResource("str_Succeeded").ToString() : Application.Current.TryFindResource("str_Failed").ToString(), code));
                    // This check is null-conditional. With a null code, the lifted comparison null
                    // > -1 is false, so the check is skipped and the call result decides.
                    if (code?.IndexOf("单品优惠只支持全额退款") > -1)
                    {
                        //表明要求全额退款，转为全额退款操作
                        mobliePayBackState = 99;
                        Fail("微信单菜品卷部分退：退款失败.");
                        return;
                    }
                    ispaySuccess = result;
                }
                else
                {
                    // The PayCenter route applies the same single-item-discount text check, but
                    // only after a failed call.
                    var result = new PayCenter().PayRefund(MobilePayTradeNo, backPayAmount, outRequestno, backPayAmount, BillNo, PMID_ALIPAY, CurrentPaymentType, out code, out msg, out return_msg, out return_code, out receipt_amount, false);
                    if (result)
                    {
                        ispaySuccess = true;
                    }
                    else
                    {
                        if (code?.IndexOf("单品优惠只支持全额退款") > -1)
                        {
                            //表明要求全额退款，转为全额退款操作
                            mobliePayBackState = 99;
                            Fail("微信单菜品卷部分退：退款失败.");
                            return;
                        }
                        ispaySuccess = false;
                    }
                }
            }
            else if (this.CurrentPaymentType == PaymentType.ICBCePay)
            {
                // ICBC returns no refunded amount, so receipt_amount is set to backPayAmount, and
                // that is what PaySuccess reports.
                ICBCePayQrcodeRejectRequest request = new ICBCePayQrcodeRejectRequest();
                request.out_trade_no = MobilePayTradeNo; //工行企业银行交易单号
                request.reject_amt = (backPayAmount * 100).ToString(); //退款金额 
                request.reject_no = outRequestno; //退款单号
                this.receipt_amount = backPayAmount;
                ispaySuccess = Api.ICBCQrcodeReject(request, out code, out msg, false);
                WriteLog(String.Format(Application.Current.TryFindResource("str_0removedICBCEpayment1").ToString(), Commons.Public.LoginNo, MobilePayTradeNo));
            }
            else if (this.CurrentPaymentType == PaymentType.PelvaViaCode || this.CurrentPaymentType == PaymentType.PZtencent || this.CurrentPaymentType == PaymentType.PZBankPay || this.CurrentPaymentType == PaymentType.PZUnionPay || this.CurrentPaymentType == PaymentType.PZOnlinePay)
            {
                // The PelvaViaCode and PZ types always go through PayCenter and reuse the WeChat
                // message check and state 99.
                var result = new PayCenter().PayRefund(MobilePayTradeNo, backPayAmount, outRequestno, backPayAmount, BillNo, PMID_ALIPAY, CurrentPaymentType, out code, out msg, out return_msg, out return_code, out receipt_amount, false);
                if (result)
                {
                    ispaySuccess = true;
                }
                else
                {
                    if (code?.IndexOf("单品优惠只支持全额退款") > -1)
                    {
                        //表明要求全额退款，转为全额退款操作
                        mobliePayBackState = 99;
                        Fail("微信单菜品卷部分退：退款失败.");
                        return;
                    }
                    ispaySuccess = false;
                }
            }
            // Reached with ispaySuccess false when the chosen call failed or when no branch
            // matched the payment type. In the second case no refund call was made at all.
            int payOrderQuery = -9999;
            if (!ispaySuccess)
            {
                WriteLog("Pay" + msg + code);
                // Polling can take about two minutes on this worker thread. Only result 0 changes
                // the outcome. Results -1, 98 and 99 get no further handling, so the window stays
                // open for the countdown and the buttons.
                payOrderQuery = PayOrderQuery(MobilePayTradeNo, backPayAmount, outRequestno, out code, out msg);
                switch (payOrderQuery)
                {
                    case 0:
                        ispaySuccess = true;
                        break;
                    case 1:
                        Application.Current.TryFindResource("str_Paymentprocessingpleasetryagainlater").ToString();
                        break;
                    case 2:
                        Application.Current.TryFindResource("str_Paymentcancellationwassuccessful").ToString();
                        break;
                    case 3:
                        Application.Current.TryFindResource("str_Paymentcancellationfailed").ToString();
                        break;
                    case -1:
                        Application.Current.TryFindResource("str_Ifwithdrawpaymentfailedpleaseconfirmthatthepaymentcodeiscorrectortimedout").ToString();
                        break;
                }
            }
            else
            {
                ispaySuccess = true;
            }
            // A confirmed refund clears the trade's stored request number before reporting, so a
            // later partial refund of the same trade gets a fresh entry.
            if (ispaySuccess)
            {
                //删除MobilePayTradeNo退款订单流水
                MobilPayRefundNoListRemoveVoid(MobilePayTradeNo);
                PaySuccess(receipt_amount);
            }
        }
        #region 失败
        /// <summary>
        /// Called from the worker thread. Dispatcher.Invoke keeps PayRefund blocked until the
        /// reminder dialog is dismissed and the window closes. Any exception is swallowed,
        /// including the one raised when DialogResult is set on a window not shown with ShowDialog.
        /// </summary>
        private void Fail(string logMessage = "")
        {
            try
            {
                if (logMessage != null && logMessage != "")
                {
                    WriteLog(logMessage);
                }
                this.Dispatcher.Invoke(new Action(delegate ()
                 {
                     new SimpleReminder(logMessage, 3).ShowDialog();
                     this.IsStopQuery = true;
                     if (OnSuccessed != null)
                     {
                         // The caller receives 0, the same value the cancel paths send.
                         OnSuccessed(0);
                     }
                     GifLoad.StopAnimate();
                     DialogResult = false;
                     this.Close();
                 }), null);
            }
            catch
            {
            }
        } 
        #endregion
        #region 查询
        /// <summary>
        /// Polls the refund status up to 24 times on the worker thread. It waits 1 s before the
        /// first query, 3 s before the second and 5 s before each later one: at most 1 + 3 + 22 × 5
        /// = 114 s of sleep, inside the 120 s countdown. It returns 0 on confirmed success, 98 or
        /// 99 when the direct Alipay or WeChat query returns code 2, and -1 in every other case.
        /// </summary>
        private int PayOrderQuery(string MobilePayTradeNo, double backPayAmount, string outRequestno, out string msg, out string code)
        {
            msg = code = string.Empty;
            int return_code, isdone = -1;
            bool ispaySuccess = false, IsRevoked = false, isBreak = false;
            // A stop set during a sleep or a request takes effect on the next pass, after at most
            // one more query.
            for (int i = 0; i < 24; i++)
            {
                if (IsStopQuery)
                    break;
                if (i == 0)
                    Thread.Sleep(1000);
                else if (i == 1)
                    Thread.Sleep(3000);
                else
                    Thread.Sleep(5000);
                string trade_state = "", return_msg = "";
                // These types are queried through the payment centre: AliPay or WeChat without
                // their direct flag, the PelvaViaCode and PZ types, and UnionPay.
                if ((CurrentPaymentType == PaymentType.AliPay && !PublicClass.GetAliPaycenterBool()) ||
                     (CurrentPaymentType == PaymentType.WeiXinPay && !PublicClass.GetWXPaycenterBool()) ||
                     CurrentPaymentType == PaymentType.PelvaViaCode || (CurrentPaymentType == PaymentType.PZtencent)
                      || (CurrentPaymentType == PaymentType.PZBankPay) || (CurrentPaymentType == PaymentType.PZUnionPay)
                      || (CurrentPaymentType == PaymentType.PZOnlinePay) || (CurrentPaymentType == PaymentType.UnionPay))
                {
                    // The amount is sent in cents after Math.Round to two places, which rounds
                    // ties to even by default. Polling stops only when the call succeeds and
                    // trade_state is "1" or "4", which is normalised to SUCCESS. Any other state,
                    // "3" included, keeps polling.
                    isBreak = Api.CenterPayRefundQuery(MobilePayTradeNo, outRequestno, Convert.ToInt32(Math.Round(backPayAmount, 2) * 100), PMID_ALIPAY, CurrentPaymentType, out msg, out code, out trade_state, out return_msg, out receipt_amount, false);
                    if (!isBreak) /*退款失败*/
                        isBreak = false;
                    else if (!string.IsNullOrEmpty(trade_state) && (trade_state == "1" || trade_state == "4")) /*退款成功*/
                    {
                        isBreak = true;
                        trade_state = "SUCCESS";
                    }
                    else if (!string.IsNullOrEmpty(trade_state) && trade_state == "3")
                        isBreak = false;
                    else
                        isBreak = false;
                    WriteLog(string.Format(Application.Current.TryFindResource("str_RefundOfCentralPaymentTransaction").ToString(), isBreak ? Application.Current.TryFindResource("str_Succeeded").ToString() : Application.Current.TryFindResource("str_Failed").ToString(), msg));
                }
                else if (CurrentPaymentType == PaymentType.AliPay)
                {
                    return_code = Api.AlipayRefundQuery(new AlipayRefundQueryRequest()
                    {
                        pay_type_info = 1,
                        out_trade_no = MobilePayTradeNo,
                        out_request_no = outRequestno
                    }, out msg, out code, out trade_state, out IsRevoked, out receipt_amount);
                    // Return code 1 stops polling, and code 2 returns 98 at once. A trade_state of
                    // "10000" counts as SUCCESS; any other state ends the loop as a non-success
                    // once the return code is 1.
                    isBreak = return_code == 1;
                    if (trade_state == "10000")
                    {
                        trade_state = "SUCCESS";
                    }
                    WriteLog(String.Format(Application.Current.TryFindResource("str_Alipaytransactioncanceled01").ToString(), isBreak ? Application.Current.TryFindResource("str_Succeeded").ToString() : Application.Current.TryFindResource("str_Failed").ToString(), msg));
                    if (return_code == 2)
                        return 98;
                }
                else if (CurrentPaymentType == PaymentType.WeiXinPay)
                {
                    return_code = Api.WeixinPayRefundQuery(new WeixinPayRefundQueryRequest()
                    {
                        pay_type_info = 1,
                        out_refund_no = outRequestno
                    }, out msg, out code, out trade_state, out IsRevoked, out receipt_amount);
                    // WeChat's trade_state is compared with SUCCESS exactly as returned, and
                    // return code 2 returns 99 at once.
                    isBreak = return_code == 1;
                    WriteLog(String.Format(Application.Current.TryFindResource("str_WeChatpaymenttransactioncanceled01").ToString(), isBreak ? Application.Current.TryFindResource("str_Succeeded").ToString() : Application.Current.TryFindResource("str_Failed").ToString(), msg));
                    if (return_code == 2)
                        return 99;
                }
                else if (CurrentPaymentType == PaymentType.ICBCePay)
                { 
                    // The status query sends an empty amount. receipt_amount is again set to
                    // backPayAmount, and a pay status of 0 counts as success.
                    ICBCePayQrcodeRejectRequest request = new ICBCePayQrcodeRejectRequest();
                    request.out_trade_no = MobilePayTradeNo; //工行企业银行交易单号
                    request.reject_amt = ""; //退款金额 
                    request.reject_no = outRequestno; //退款单号
                    this.receipt_amount = backPayAmount;
                    isBreak = Api.ICBCQrcodeRejectQuery(request, out msg, out code, out isdone, out IsRevoked);
                    if (isdone == 0)
                    {
                        trade_state = "SUCCESS";
                    }
                    WriteLog(Application.Current.TryFindResource("str_ICBCepayment").ToString() + Application.Current.TryFindResource("str_Inquire").ToString() + "code=" + code + "msg=" + msg + "pay_status=" + isdone);
                }
                // Any query that returns a code other than "44444" clears the stored request
                // number for this trade, whether or not the refund succeeded. An empty code leaves
                // the entry in place.
                if (!string.IsNullOrEmpty(code) && code != "44444")
                {
                    MobilPayRefundNoListRemoveVoid(MobilePayTradeNo);
                }
                // Polling ends at the first answer flagged as final. SUCCESS yields result 0; any
                // other state is turned into a message and ends the loop without success.
                if (isBreak)
                {
                    WriteLog(String.Format("第{0}次查询:[{1}],结果{2}/{3}", i + 1, outRequestno, msg, trade_state));
                    if (trade_state == "SUCCESS")  /*SUCCESS：退款成功*/
                    {
                        ispaySuccess = true;
                        break;
                    }
                    else
                    {
                        msg = PublicClass.GetWinxinTradeStateMessage(trade_state);
                        WriteLog("Api.GetWinxinTradeStateMessage(tradeState)" + trade_state + msg);
                        break;
                    }
                }
            }
            if (ispaySuccess)
            {
                WriteLog("交易查询isPaySuccess=true支付成功");
                return 0;
            }
            else
            {
                // A user stop takes precedence over IsRevoked. The failure panel appears only when
                // polling ran out or ended on a final non-success and a query reported a revoke.
                if (IsStopQuery)
                {
                    WriteLog(Application.Current.TryFindResource("str_Transactioninquiryterminated").ToString());
                    return -1;
                }
                else
                {
                    if (IsRevoked)
                    {
                        // Shows the failure panel and stops the animation on the UI thread; the
                        // return value is -1 either way.
                        this.Dispatcher.Invoke(new Action(delegate ()
                          {
                              this.GrdFail.Visibility = System.Windows.Visibility.Visible;
                              this.SpWait.Visibility = System.Windows.Visibility.Collapsed;
                              GifLoad.StopAnimate();
                          }), null);
                        return -1;
                    }
                    else
                        return -1;
                }
            }
        }
        #endregion
        #region 支付成功
        /// <summary>
        /// Runs from the worker thread. Dispatcher.Invoke keeps PayRefund waiting while the plugin
        /// message window is shown modally. Only after that window closes is OnSuccessed raised
        /// with the refunded amount and this window closed with DialogResult true.
        /// </summary>
        private void PaySuccess(double Refundreceipt_amount)
        {

            try
            {
                WriteLog("paysuccess开始执行");
                this.Dispatcher.Invoke(new Action(delegate ()
                  {
                      GifLoad.StopAnimate();
                      LoadPluggerPanel("MobilPayRefundMsgWindowContorl");
                      if (OnSuccessed != null)
                          OnSuccessed(Refundreceipt_amount);
                      WriteLog("PaySuccess: Close");
                      DialogResult = true;
                      this.Close();
                  }), null);
            }
            catch (Exception ex)
            {
                // Exceptions thrown inside the invoked delegate reach this point and are logged
                // with their stack trace rather than rethrown.
                WriteLog("paysuccess出错" + ex.StackTrace + ex.Message + ex.TargetSite);
            }
        }
        #endregion
        #endregion

        #endregion

        #region 倒计时

        /// <summary>
        /// 倒计时
        /// </summary>
        public void Fun()
        {   //创建定时器
            // Each call builds a new timer and resets the countdown to 120. Because Fun is called
            // inside Dispatcher.Invoke, the timer belongs to the UI thread and its ticks run
            // there.
            disTimer = new DispatcherTimer();
            //设置间隔,一秒执行一次
            disTimer.Interval = new TimeSpan(0, 0, 0, 1);
            //增加事件
            disTimer.Tick += DisTimer_Tick;
            countSecond = 120;
            disTimer.Start();
        }
        /// <summary>
        /// Counts down once per second. Starting from 120, tick 1 shows 120, and tick 21 shows 100
        /// and is the first to reveal SpSdqr. Tick 121 sees 0, stops the timer, clears the label
        /// and shows the failure panel, but the window itself stays open.
        /// </summary>
        private void DisTimer_Tick(object sender, EventArgs e)
        {
            if (countSecond == 0)
            {
                disTimer.Stop();
                LblDjs.Content = "";
                this.Dispatcher.Invoke(new Action(delegate ()
                {
                    this.GrdFail.Visibility = System.Windows.Visibility.Visible;
                    this.SpWait.Visibility = System.Windows.Visibility.Collapsed;
                    GifLoad.StopAnimate();
                }), null);
            }
            else
            {
                if (countSecond < 101)
                {
                    this.Dispatcher.Invoke(new Action(delegate ()
                    {
                        this.SpSdqr.Visibility = System.Windows.Visibility.Visible;
                    }), null);
                }
                // Ticks already run on the UI thread, so CheckAccess is true and the label updates
                // directly. The BeginInvoke branch covers a call from any other thread.
                if (LblDjs.Dispatcher.CheckAccess())
                {
                    LblDjs.Content = countSecond;
                    countSecond = countSecond - 1;
                }
                else
                {
                    LblDjs.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate ()
                    {
                        LblDjs.Content = countSecond;
                        countSecond = countSecond - 1;
                    }));
                }
            }
        }
        #endregion

        #region 按钮点击事件
        /// <summary>
        /// Reports 0 through OnSuccessed and closes with DialogResult false.
        /// </summary>
        private void BtnCancelRebook_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (e != null) e.Handled = true;
                WriteLog(Application.Current.TryFindResource("str_Canceledthererecord").ToString());
                if (OnSuccessed != null)
                    OnSuccessed(0);
                GifLoad.StopAnimate();
                DialogResult = false;
                this.Close();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Logs the payment type, the request number and the refund amount with an empty status. It
        /// then closes with DialogResult true but reports 0 through OnSuccessed, so only the dialog
        /// result tells this path apart from a plain cancel.
        /// </summary>
        private void BtnOKRebook_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (e != null) e.Handled = true;
                WriteLog(String.Format(Application.Current.TryFindResource("str_Userrerecordpaymenttype0tradno1replenishmentamount2replenishmentstatus3").ToString(), CurrentPaymentType, outRequestno, backPayAmount, ""));
                GifLoad.StopAnimate();
                if (OnSuccessed != null)
                    OnSuccessed(0);
                DialogResult = true;
                this.Close();
            }
            catch
            {
            }
        }
        #endregion

        #region  运算符按钮事件（数键盘输入）
        /// <summary>
        /// Inserts the pressed key at the caret of txt_input, replacing any selection; Delete
        /// removes the selection or the character before the caret.
        /// </summary>
        private void CalcltForXmd_NumClick(object sender, CalculatorArgs e)
        {
            if (txt_input != null)
            {
                string num = e.Num;
                if (string.IsNullOrEmpty(num)) return;
                int selected;
                switch (e.KeyType)
                {
                    case CalculatorKeyType.Num:
                        selected = this.txt_input.SelectionStart;
                        if (txt_input.Name == "TxtJeRebook")
                        {
                            // For TxtJeRebook, a key is accepted only while the caret is at or
                            // before index 8 and the text has at most 8 characters. The text
                            // therefore grows to at most 9 characters, or 10 with "00".
                            if (selected <= 8 && txt_input.Text.Length <= 8)
                                txt_input.Text = txt_input.Text.Substring(0, selected) + num +
                                                 txt_input.Text.Substring(selected + txt_input.SelectedText.Length);
                        }
                        else
                        {
                            txt_input.Text = txt_input.Text.Substring(0, selected) + num +
                                             txt_input.Text.Substring(selected + txt_input.SelectedText.Length);
                        }
                        // The caret moves past the inserted text, by 2 for "00". For example,
                        // "12.5" with the caret at 4 and key "0" becomes "12.50" with the caret at
                        // 5.
                        if (num == "00") selected = selected + 2;
                        else selected = selected + 1;
                        txt_input.Focus();
                        txt_input.Select(selected, 0);
                        break;
                    case CalculatorKeyType.Delete:
                        selected = this.txt_input.SelectionStart;
                        // Without a selection, pos is the character before the caret: "123" with
                        // the caret at 2 becomes "13" with the caret at 1. With a selection, the
                        // range is cut and the caret stays at its start. A caret at 0 with no
                        // selection does nothing.
                        int pos = this.txt_input.SelectedText.Length > 0 ? selected : selected - 1;
                        if (selected != 0 || this.txt_input.SelectedText.Length > 0)
                        {
                            txt_input.Text = this.txt_input.Text.Substring(0, pos) +
                                             this.txt_input.Text.Substring(selected + txt_input.SelectedText.Length);
                            txt_input.Focus();
                            txt_input.Select(pos, 0);
                        }
                        break;
                }
            }
        } 
        #endregion

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // A sender that is not a TextBox makes txt_input null, which the keypad handler treats
            // as having no target.
            txt_input = sender as TextBox;
        }

        private void LblWZF_MouseDown(object sender, RoutedEventArgs e)
        {
            // Stops polling, reports 0 and closes with DialogResult false.
            if (e != null) e.Handled = true;
            try
            {
                Label lbl = sender as Label;
                WriteLog(String.Format(Application.Current.TryFindResource("str_Userclicked01").ToString(), lbl.Content, MobilePayTradeNo + "-" + outRequestno));
                IsStopQuery = true;
                if (OnSuccessed != null)
                    OnSuccessed(0);
                GifLoad.StopAnimate();
                DialogResult = false;
                this.Close();
            }
            catch (Exception ex)
            {

            }
        }

        private void LblYZF_MouseDown(object sender, RoutedEventArgs e)
        {
            // Stops polling and swaps the wait and failure panels for GrdRebook. Only the branch
            // for labels not named LblYZF also stops the animation.
            if (e != null) e.Handled = true;
            try
            {
                Label lbl = sender as Label;
                WriteLog(String.Format(Application.Current.TryFindResource("str_Userclicked01").ToString(), lbl.Content, MobilePayTradeNo + "-" + outRequestno));
                IsStopQuery = true;
                if (lbl.Name == "LblYZF")
                {
                    this.SpWait.Visibility = System.Windows.Visibility.Hidden;
                    this.GrdFail.Visibility = System.Windows.Visibility.Hidden;
                    this.GrdRebook.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    this.SpWait.Visibility = System.Windows.Visibility.Hidden;
                    GifLoad.StopAnimate();
                    this.GrdFail.Visibility = System.Windows.Visibility.Hidden;
                    this.GrdRebook.Visibility = System.Windows.Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
            }
        }
        private void WriteLog(string content)
        {
            // Every log entry from this window goes under the category read from the
            // str_Mobilepayment resource.
            Api.WriteLog(Application.Current.TryFindResource("str_Mobilepayment").ToString(), content);
        }
        private void MobilPayRefundWin_Unloaded(object sender, RoutedEventArgs e)
        {
            // Replaces the keypad target and the four label fields with new unattached instances,
            // so these fields no longer refer to the window's controls after it unloads.
            try
            {
                this.txt_input = new TextBox();
                this.LblWZF = new Label();
                this.LblWZFs = new Label();
                this.LblYZF = new Label();
                this.LblYZFs = new Label();
            }
            catch (Exception)
            {
            }
        }
        private bool LoadPluggerPanel(string PluginByName)
        {
            // Looks up a plugin by name and shows its content as a modal child owned by this
            // window, at 0.7 background opacity, returning its dialog result. A missing plugin
            // returns false. Any exception, such as content that is not a Window, is logged and
            // also returns false.
            try
            {
                Plugger.IPlugger plugin = Commons.Public.GetPluginByName(PluginByName);
                if (plugin != null)
                {
                    System.Windows.Window win = (System.Windows.Window)plugin.GetContentControl();
                    win.Owner = this;
                    win.ShowInTaskbar = false;
                    win.Background.Opacity = 0.7;
                    return (bool)win.ShowDialog();
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                Api.WriteLog("SettleAccountsMain, LoadAomipayFunctionPanel[错误]:", ex.Message + ex.StackTrace);
                return false;
            }
        }
        /// <summary>
        /// 删除MobilePayTradeNo退款订单号
        /// </summary>
        /// <param name="MobilePayTradeNo"></param>
        private static void MobilPayRefundNoListRemoveVoid(string MobilePayTradeNo)
        {
            // Removes the first entry for the trade number from the shared static list. PayRefund
            // adds an entry only when none exists, so this clears that trade's stored number. A
            // null list or any exception leaves the list unchanged.
            try
            {
                if (PelvaVia.Catering.Models.Returns.MobilPayRefundNOList.MobilPayRefundNoList != null)
                {
                    if (Models.Returns.MobilPayRefundNOList.MobilPayRefundNoList.Where(o => o.MobilePayTradeNo == MobilePayTradeNo).Count() > 0)
                    {
                        Models.Returns.MobilPayRefundNOList.MobilPayRefundNoList.Remove(Models.Returns.MobilPayRefundNOList.MobilPayRefundNoList.Where(o => o.MobilePayTradeNo == MobilePayTradeNo).FirstOrDefault());
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
