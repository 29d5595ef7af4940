/*
 * Runs one refund as a plug-in window and reports the outcome back to the host. The host supplies
 * the refund context through Register(params object[]) before the window loads. On load the window
 * shows a waiting label, an animation and a 60-second countdown, then runs PayRefund on a worker
 * thread. PayRefund calls the service once. REFUND_SUCC counts as success straight away, while
 * REFUND_ING starts a polling loop in PayOrderQuery. Results reach the host through
 * ThisCloseAndSetResult, either from that flow or from the two manual buttons. The countdown field
 * is written by the UI timer and read by the worker loop, and receipt_amount carries the refunded
 * amount from polling into PaySuccess.
 */
using DalberexPayAnimatedGIF;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.UIs.PublicForms;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using System.ComponentModel.Composition;

namespace DalberexPay
{
    [ExportMetadata("PluginName", "DalberexPayRefundWindowContorl")]
    [ExportMetadata("PluginType", "DalberexPayRefundWindow")]
    [ExportMetadata("Version", "1.0.0")]
    [ExportMetadata("IsPlugger", "True")]
    public partial class DalberexPayRefundWindow : Window, IPlugger
    {
        /// <summary>
        /// Set by Register(IPluginHost) and cleared by Unregister; ThisCloseAndSetResult calls the
        /// host's report method through it, so a result can only be reported while it is set.
        /// </summary>
        public IPluginHost _host;
   
        public ContentControl GetContentControl()
        {
            return this;
        }

        public void Register(IPluginHost host)
        {
            _host = host;
        }

        public void Unregister()
        {
            // With no host there is nothing to detach, so repeated Unregister calls are harmless.
            if (_host == null)
                return;

            DataContext = null;
            _host = null;
        }

        /// <summary>
        /// 用于从外部传插件自身附带的命令，一起执行
        /// </summary>
        public string Command { get; set; }
        public List<PluginCommand> Commands
        {
            get;
            private set;
        }

        /// <summary>
        /// Commands are ignored; the window is driven only through the two Register overloads.
        /// </summary>
        public void Execute(string cmd)
        {
        }



        /// <summary>
        /// Opaque host object, handed back untouched as the first argument of
        /// SaveDalberexPayRefundMethod.
        /// </summary>
        private object ObjectPayMethodResult;
        private payment PmModel;
        private string Billno;
        private string MobilePayTradeNo;
        /// <summary>
        /// Requested refund amount; sent to the service and also echoed to the host in every
        /// result.
        /// </summary>
        private double backPayAmount;
        private string outRequestno;
        private string payResultJson;
        /// <summary>
        /// Filled only by the refund-query polling (from realRefundAmount). When the first refund
        /// call already returns REFUND_SUCC it stays 0, so PaySuccess then reports 0.
        /// </summary>
        long receipt_amount = 0;
        /// <summary>
        /// Starts at -9527 and changes only to 98, when the refund fails with code 40004; public so
        /// the host can read it.
        /// </summary>
        public int mobliePayBackState = -9527;

        /// <summary>
        /// Casts by position: 0 host object, 1 payment, 2 trade number, 3 bill number, 4 refund
        /// amount as a boxed double, 5 request number, 6 pay-result JSON. Fewer than seven items or
        /// a wrong type throws. It must run before Loaded, which reads PmModel.
        /// </summary>
        public void Register(params object[] obj)
        {
            ObjectPayMethodResult = obj[0];
            PmModel = (payment)obj[1];
            MobilePayTradeNo = (string)obj[2];
            Billno = (string)obj[3];
            backPayAmount = (Double)obj[4];
            outRequestno = (string)obj[5];
            payResultJson = (string)obj[6];  
        }

        public string PluggerName { get; set; } = "DalberexPayRefundWindowContorl";
        public string PluginType { get; set; } = "DalberexPayRefundWindow";

        DalberexPayService dalberexPayService = new DalberexPayService();
        DispatcherTimer disTimer = new DispatcherTimer();
        /// <summary>
        /// Seconds left on the countdown. Fun resets it to 60 and each tick lowers it; the polling
        /// loop on the worker thread stops once it reaches 0.
        /// </summary>
        private int countSecond = 60;
        public DalberexPayRefundWindow()
        {
            InitializeComponent();
            ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;//添加绝对位置
            this.Loaded +=new RoutedEventHandler(DalberexPayRefundWindow_Loaded);
            // Stops the animation however the window closes, including the Close in
            // ThisCloseAndSetResult.
            Closed += MsgBoxUploading_Closed;

        }

        private void DalberexPayRefundWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                //刷新显示 
                this.Dispatcher.Invoke(new Action(() =>
                {
                    lblTuiKuantishi.Content = String.Format(Application.Current.TryFindResource("str_0isrefundingpleasewait").ToString(), PmModel.pmname);//"正在退款{0},请稍候："
                    GifLoad.AnimatedGIFControlLoaded(2);
                    GifLoad.StartAnimate();
                    Fun();
                }));
                // Running the refund through the delegate's BeginInvoke keeps the polling sleeps
                // off the UI thread; EndPayRefund is called when PayRefund returns.
                DoPayAsync dpa = new DoPayAsync(PayRefund);
                dpa.BeginInvoke(payResultJson, PmModel.pmid.ToString(), MobilePayTradeNo, outRequestno, backPayAmount, Billno, new AsyncCallback(EndPayRefund), dpa);//澳觅支付宝
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Signature mirrors PayRefund so it can be invoked asynchronously with the same arguments.
        /// </summary>
        private delegate void DoPayAsync(string payResultJson, string pmid, string MobilePayTradeNo, string outRequestno, double backPayAmount, string KCBillno);

        private void EndPayRefund(IAsyncResult ar)
        {

            DoPayAsync dpa = (DoPayAsync)ar.AsyncState;
            // EndInvoke completes the call and rethrows any exception PayRefund raised, here on
            // the callback thread.
            dpa.EndInvoke(ar);
        }

        /// <summary> 
        /// 退款
        /// </summary>
        private void PayRefund(string payResultJson, string pmid, string MobilePayTradeNo, string outRequestno, double backPayAmount, string BillNo)
        {
            bool isPaySuccess = false;
            string ErrMsg = string.Empty;
            string aomicode = string.Empty;

            WriteLog(Application.Current.TryFindResource("str_PaymentprocessestradeNo").ToString() + MobilePayTradeNo + "backPayAmount=" + backPayAmount);
            bool ret = false;
            string resultCode;
            string trace_no = string.Empty;
            string refundStatusEnum = string.Empty;
            // pay type 1 is fixed for every refund from this window.
            ret = dalberexPayService.PayRefund(payResultJson, pmid, MobilePayTradeNo, outRequestno, backPayAmount, BillNo, 1, out ErrMsg, out aomicode, out resultCode, out trace_no, out refundStatusEnum);
            WriteLog(string.Format(Application.Current.TryFindResource("str_Alipaytransactioncanceled01").ToString(), (ret ? Application.Current.TryFindResource("str_Succeeded").ToString() : Application.Current.TryFindResource("str_Failed").ToString()), ErrMsg));//"支付宝交易取消【{0}】 {1}","成功", "失败"

            #region//澳觅走到这里--属于没原路返回情况(不走交易查询流程)
            if (ErrMsg != null)
            {
                // Code 40004, found in either the message or the code, ends the refund at once:
                // state 98, failure reported, and no polling.
                if (ErrMsg.IndexOf("40004") > -1 || aomicode == "40004")
                {
                    mobliePayBackState = 98;
                    Fail("支付宝单菜品卷部分退：退款失败.");
                    return;
                }
            }
            #endregion
            // Stays -9999 unless the REFUND_ING branch runs the query.
            int ret2 = -9999;
            if (ret)
            {
                // The status comparison ignores case, so "refund_succ" also counts as success.
                if (!string.IsNullOrEmpty(refundStatusEnum) && refundStatusEnum.ToLower() == "REFUND_SUCC".ToLower())
                {//澳觅
                    isPaySuccess = true;
                }
                else
                {
                    // A pending refund is polled. The Billno field passed here holds the same
                    // value as the BillNo argument, since both come from Register.
                    if (!string.IsNullOrEmpty(refundStatusEnum) && refundStatusEnum.ToLower() == "REFUND_ING".ToLower())//澳觅
                    {
                        string tradeStatus = "";
                        bool isExcption = false;
                        ret2 = PayOrderQuery(payResultJson, pmid, trace_no, MobilePayTradeNo, outRequestno, Billno, out ErrMsg, out aomicode, out tradeStatus, out isExcption);
                        // Only 0 marks success. For 1 and -1, PayOrderQuery has already switched
                        // the window to the failure panel, and the looked-up message is not shown.
                        switch (ret2)
                        {
                            case 0:
                                isPaySuccess = true;
                                break;
                            case 1:
                                Application.Current.TryFindResource("str_Paymentprocessingpleasetryagainlater").ToString(); // "支付处理中，请稍后使用交易查询重试";
                                break;
                            case -1:
                                Application.Current.TryFindResource("str_Ifwithdrawpaymentfailedpleaseconfirmthatthepaymentcodeiscorrectortimedout").ToString(); //"如撤销支付失败请确认支付码是否正确或交易超时"
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        isPaySuccess = false;
                    }
                }
            }
            else
            {
                isPaySuccess = false;
            }

            // When the refund is not confirmed, nothing is reported from here; the window stays
            // open, the countdown reveals the failure panel at zero, and the cashier decides with
            // the buttons.
            if (isPaySuccess)
            {
                PaySuccess(receipt_amount);
            }
        }

        #region 交易查询：会自己调用
        /// <summary>
        /// 交易查询，用于异常自动查询和手动查询
        /// </summary>
        ///<param name="traceNoTmp"></param>
        /// <param name="dalberexMsg">返回信息</param>
        /// <param name="aomicode">返回状态</param>
        /// <param name="tradeState">交易状态</param>
        /// <param name="isExcption">网络异常</param>
        /// <returns>返回说明： 0：支付成功；1：输入密码；-1：查询未知错误或确定支付失败</returns>

        private int PayOrderQuery(string payResultJson, string pmid, string traceNoTmp, string MobilePayTradeNo, string outRequestno, string BillNo, out string dalberexMsg, out string aomicode, out string tradeState, out bool isExcption)
        {
            // Polling timing: wait 1 s, query, then wait 3 s before each later pass. Passes 0 to
            // 18 query, giving 19 queries. Pass 19 waits and breaks without querying, about 58 s
            // of sleeping in all.
            dalberexMsg = aomicode = tradeState = string.Empty;
            isExcption = false;
            bool isPaySuccess = false;
            bool isPaySuccessUserPwd = false;

            for (int i = 0; i < 20; i++)
            {
                if (i == 0)
                {
                    System.Threading.Thread.Sleep(1000);
                }
                else
                {
                    System.Threading.Thread.Sleep(3000);
                }
                // countSecond is lowered by the UI timer, so slow requests can end the loop before
                // pass 19; that case is treated like a timeout.
                if (countSecond <= 0)
                {
                    WriteLog(Application.Current.TryFindResource("str_Thetransactionqueryendsin120secondsandtheorderhasexpired").ToString() + MobilePayTradeNo);
                    dalberexMsg = Application.Current.TryFindResource("str_Transactionclosed").ToString();
                    isPaySuccessUserPwd = true;
                    break;
                }

                // Flags the pending result rather than a failure, so a timeout returns 1.
                if (i == 19)  // 第20次时仍不成功，超时操作撤单或冲正
                {
                    WriteLog(String.Format(Application.Current.TryFindResource("str_0queries1").ToString(), (i + 1), MobilePayTradeNo));
                    dalberexMsg = Application.Current.TryFindResource("str_Transactionclosed").ToString();
                    isPaySuccessUserPwd = true;
                    break;
                }
                // A call returning false (code not "0" or a thrown error) just moves to the next
                // pass. isExcption keeps the latest call's value, so an error on the last query
                // before a timeout makes the method return -1 instead of 1.
                if (dalberexPayService.AomipayRefundQuery(new AlipayRefundQueryRequest
                    {
                    payResultJson = payResultJson ,
                    pmid = pmid ,
                    traceNo = traceNoTmp ,
                    pay_type_info = 1 ,
                    out_trade_no = MobilePayTradeNo ,
                    out_request_no = outRequestno ,
                    out_bill_no = BillNo
                    } ,
                                out  dalberexMsg , out  aomicode , out  tradeState , out  isExcption , 
                                out  receipt_amount ))
                {
                    #region
                    WriteLog(String.Format("第{0}次查询:[{1}],结果{2}/{3}", (i + 1), MobilePayTradeNo, dalberexMsg, tradeState));
                    // The query reports refundStatusEnum as tradeState, compared here without
                    // regard to case.
                    if (tradeState.ToLower() == "REFUND_SUCC".ToLower())
                    {//澳觅退款成功
                        isPaySuccess = true;
                        break;
                    }
                    else if (tradeState.ToLower() == "REFUND_ING".ToLower())//澳觅
                    {
                        dalberexMsg = Application.Current.TryFindResource("str_Userispaying").ToString();
                        isPaySuccessUserPwd = true;
                    }
                    else
                    {
                        // Any other status ends polling and is treated like a network error,
                        // giving -1.
                        isExcption = true;
                        WriteLog("AomipayQueryTradeStateClass-" + tradeState + dalberexMsg);
                        break;
                    }
                    #endregion
                }
            }
            if (isPaySuccess)
            {
                WriteLog("交易查询isPaySuccess=true成功");
                return 0;
            }
            // Both -1 and 1 show the failure panel. Here SpWait is collapsed, while the pending
            // case below hides it and keeps its layout space.
            if (isExcption)  // 网络异常
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    GrdFail.Visibility = System.Windows.Visibility.Visible;
                    SpWait.Visibility = System.Windows.Visibility.Collapsed;
                    GifLoad.StopAnimate();
                }));
                return -1;  // 还需提示最后一次超时返回的错误码，如果明确是付款失败需撤单
            }
            else if (isPaySuccessUserPwd)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    SpWait.Visibility = System.Windows.Visibility.Hidden;
                    GrdFail.Visibility = System.Windows.Visibility.Visible;
                    GifLoad.StopAnimate();
                }));
                return 1;  // 提示要输密码了
            }
            else
            {
                return -1;  // 操作超时或证实支付失败需撤单
            }
        }
        #endregion

        #region paysucces
        /// <summary>
        /// 支付成功事件
        /// </summary>
        private void PaySuccess(long Refundreceipt_amount)
        {
            // Marshals to the UI thread and reports code 0 with the refunded amount; a failure is
            // only logged.
            try
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    ThisCloseAndSetResult(0, Refundreceipt_amount);
                }));
            }
            catch (Exception ex)
            {
                WriteLog("paysuccess出错" + ex.StackTrace + ex.Message + ex.TargetSite);
            }
        }
        #endregion

        #region Fail
        /// <summary>
        /// Called from the worker thread; ThisCloseAndSetResult does its own dispatching. A null or
        /// empty message skips the log, and any exception is swallowed.
        /// </summary>
        private void Fail(string logMessage = "")
        {
            try
            {
                if (logMessage != null && logMessage != "")
                    WriteLog(logMessage);
                ThisCloseAndSetResult(1,0);
            }
            catch { }
        }
        #endregion

        /// <summary>
        /// Codes sent to the host: 0 success, 1 failure. The window closes first, then the host's
        /// SaveDalberexPayRefundMethod is found by reflection. If the host has no such method, nothing
        /// is reported.
        /// </summary>
        private void ThisCloseAndSetResult(int PaySuccessInt, long Refundreceiptamount)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                GifLoad.StopAnimate();
                DialogResult = false;
                this.Close();
                // Needs _host from Register(IPluginHost); after Unregister this line cannot find
                // the host.
                Type _type = _host.GetType();
                var method = _type.GetMethod("SaveDalberexPayRefundMethod");
                //                PaySuccessInt int 0 支付成功1 修改支付失败2 确认支付失败 4 手动确认成功
                if (method != null)
                    method.Invoke(_host, new object[] { ObjectPayMethodResult, PaySuccessInt, backPayAmount, Refundreceiptamount});
            }));
        }
        /// <summary>
        /// Each call builds a fresh 1-second timer and resets the count to 60.
        /// </summary>
        public void Fun()
        {
            disTimer = new DispatcherTimer();
            disTimer.Interval = new System.TimeSpan(0, 0, 0, 1);
            disTimer.Tick += DisTimer_Tick;
            countSecond = 60;
            disTimer.Start();
        }

        private void DisTimer_Tick(object sender, EventArgs e)
        {
            // The label shows the count before lowering it, so it reads 60 down to 1. On the tick
            // after 1 it is cleared and the failure panel appears.
            if (countSecond == 0)
            {
                disTimer.Stop();
                LblDjs.Content = "";
                this.Dispatcher.Invoke(new Action(() =>
                {
                    GrdFail.Visibility = Visibility.Visible;
                    SpWait.Visibility = Visibility.Collapsed;
                    GifLoad.StopAnimate();
                }));
            }
            else
            {
                // DispatcherTimer ticks on its dispatcher's thread, so the direct branch is the
                // one normally taken.
                if (LblDjs.Dispatcher.CheckAccess())
                {
                    LblDjs.Content = countSecond;
                    countSecond--;
                }
                else
                {
                    LblDjs.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        LblDjs.Content = countSecond;
                        countSecond--;
                    }));
                }
            }
        }

        private void MsgBoxUploading_Closed(object sender, EventArgs e)
        {
            try
            {
                // If stopping fails on this thread, it retries through the window's dispatcher.
                GifLoad.StopAnimate();
            }
            catch (Exception)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    GifLoad.StopAnimate();
                }));
            }
        }

        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="content"></param>
        private void WriteLog(string content)
        {//"澳觅支付"
            // The log module name comes from an application resource, so a missing key throws
            // here.
            WebUtils.WriteLog(Application.Current.TryFindResource("str_Aomipayment").ToString(), content);

        }

        /// <summary>
        /// Reports failure (1) with amount 0 and closes the window; any error is ignored.
        /// </summary>
        private void LblWZF_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                ThisCloseAndSetResult(1, 0);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Cashier's manual confirmation: logs it, then reports success with an amount of 0, since
        /// no refunded amount is known.
        /// </summary>
        private void LblYZF_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                WriteLog(Application.Current.TryFindResource("str_Guesthasreceivedrefundmessagemanualconfirmation").ToString());
                PaySuccess(0);
            }
            catch (Exception)
            {
            }
        }
    }
}
