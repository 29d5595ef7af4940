/*
 * Runs a full-screen coupon-payment dialog for a bill. The host registers itself and a
 * PayWindowSource, the user enters a coupon code or QR link, PrepareCoupons asks tradeService for
 * the matching certificates, and LoadCoupons shows them with a count limited by the bill amount.
 * Confirming sends the first chosen encrypted codes to VerificationCoupon on a worker thread,
 * while a one-second DispatcherTimer counts down on screen. If verification throws or the
 * countdown runs out, GrdFail lets the user report the payment as failed or as done; "done" opens
 * a manual-entry path (BtnOKRebook_Click, BeginRebook, CheckRebook) that checks one code by its
 * status and face value. Fields such as coupondata, NeedUseCount, MaxCount, buluflag, checkXMD and
 * countSecond carry state between these steps, and Close is called only in ThisCloseAndSetResult,
 * which then hands Source and a PaySuccessfulResultInfo to the host's SaveTiktokMethod by
 * reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.ComponentModel.Composition;
using PelvaVia.Catering.Plugger;
using System.Reflection;
using Pelvavia.Catering.Api;
using PelvaVia.Catering.Commons;
using System.Threading;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.UIs.PublicForms.MessageReminder;
using PelvaVia.Catering.Models;
using System.Windows.Threading;
using PelvaVia.Catering.Service.Payment;
using PelvaVia.Catering.Models.Returns;

namespace Tiktok
{
    /// <summary>
    /// TiktokCouponsPay.xaml 的交互逻辑
    /// </summary>
    [ExportMetadata("IsPlugger", "True")]
    [ExportMetadata("PluginName", "TiktokCouponsPayContorl")]
    [ExportMetadata("PluginType", "TiktokCouponsPay")]
    [ExportMetadata("Version", "1.0.0")]
    public partial class TiktokCouponsPay : Window, IPlugger
    {
        /// <summary>
        /// Bill context passed in by Register(params object[]). TiktokCoupons_Loaded reads it at
        /// once, so it must be set before the window loads, and it is handed to the host alongside
        /// each result.
        /// </summary>
        private PayWindowSource Source;
        /// <summary>
        /// Amount the coupons must cover, chosen in TiktokCoupons_Loaded; LoadCoupons divides it by
        /// one coupon's face value to get NeedUseCount.
        /// </summary>
        private double Money = 0;//交易金额
        /// <summary>
        /// Tells DisTimer_Tick which path timed out. CheckRebook sets it true, so a timeout there
        /// returns to the manual-entry grid with an error toast; VerificationCoupon clears it, so a
        /// timeout there shows GrdFail.
        /// </summary>
        private bool checkXMD = false;
        /// <summary>
        /// Stays 0 for normal verification; LblYZF_Checked sets 1 and SpRebook_MouseDown sets 2.
        /// setCouponinfoListMethod copies the current value into each CouponInfo.buluFlag, so
        /// results from the manual path carry the flag.
        /// </summary>
        private int buluflag = 0;
        /// <summary>
        /// Upper bound for txt_count, set in LoadCoupons and enforced by Txt_count_TextChanged and
        /// the plus button.
        /// </summary>
        private int MaxCount;
        /// <summary>
        /// Copied from the prepare response's minConsume in LoadCoupons, where it can only raise
        /// MaxCount; Btn_Ok_Click checks coupondata.minConsume directly.
        /// </summary>
        private int MinCount;
        /// <summary>
        /// Number of coupons whose face value covers Money, or 100 when Source.IsLimitMoney is 1;
        /// Btn_Ok_Click refuses any count above it.
        /// </summary>
        private int NeedUseCount =0;
        /// <summary>
        /// Host given by Register(IPluginHost). ThisCloseAndSetResult calls SaveTiktokMethod on it,
        /// so a result reaches the host only while this is set.
        /// </summary>
        public IPluginHost _host;
        /// <summary>
        /// Amount returned by the prepayment lookup in BtnOKRebook_Click; it becomes the qmz that
        /// CheckRebook compares with the coupon's face value.
        /// </summary>
        private double tempMoney;
        
        /// <summary>
        /// The window itself serves as the plug-in's content.
        /// </summary>
        public ContentControl GetContentControl()
        {
            return this;
        }
        public void Register(IPluginHost host)
        {
            this._host = host;
        }

        /// <summary>
        /// Does nothing if no host was registered; otherwise drops the data binding and the host
        /// reference.
        /// </summary>
        public void Unregister()
        {
            if (this._host == null)
            {
                return;
            }
            this.DataContext = null;
            this._host = null;
        }

        public string Command
        {
            get;
            set;
        }

        public List<PluginCommand> Commands
        {
            get;
            private set;
        }

        /// <summary>
        /// Commands are accepted and ignored.
        /// </summary>
        public void Execute(string cmd)
        {

        }

        /// <summary>
        /// obj[0] must be a PayWindowSource. The cast throws InvalidCastException for any other
        /// type, and calling with no arguments gives an empty array, so obj[0] throws
        /// IndexOutOfRangeException.
        /// </summary>
        public void Register(params object[] obj)
        {
            Source = (PayWindowSource)obj[0];
        }
        /// <summary>
        /// Single client for the prepare, verify and query calls this window makes.
        /// </summary>
        TradeService tradeService = new TradeService();
        /// <summary>
        /// Last prepare response that passed PrepareCoupons' checks. Btn_Ok_Click takes codes, face
        /// values and the verify token from it, and VerificationCoupon matches verified codes
        /// against its certificates; until the first success it is an empty instance.
        /// </summary>
        fulfilmentPrepareRlt coupondata = new fulfilmentPrepareRlt();
        /// <summary>
        /// Order number from the prepayment lookup in BtnOKRebook_Click; a non-empty value lets the
        /// second OK click start BeginRebook.
        /// </summary>
        string encrypted_code="";
        public string PluggerName { get; set; } = "TiktokCouponsPayContorl";

        public string PluginType { get; set; } = "TiktokCouponsPay";
        /// <summary>
        /// Target of the CalcltForXmd keypad. TextBox_GotFocus replaces it with whichever box takes
        /// focus; until then it is this detached instance, so key presses change nothing on screen.
        /// </summary>
        private TextBox txt_input = new TextBox();
        /// <summary>
        /// Makes the window a borderless, maximized, non-resizable overlay with a black background
        /// at 0.7 opacity. WPF accepts AllowsTransparency only with WindowStyle.None and only
        /// before the window is shown, so both are set here in the constructor.
        /// </summary>
        public TiktokCouponsPay()
        {
            InitializeComponent();
            this.ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
            this.Background.Opacity = 0.7;
            this.WindowStyle = WindowStyle.None;
            this.AllowsTransparency = true;
            this.WindowState = WindowState.Maximized;
        }
        /// <summary>
        /// Chooses Money from Source. A CouponsPrice of -1 uses the bill's Money; a price above 0
        /// and below Money uses that price; exactly 0 gives 0; anything else (equal to or above
        /// Money, or another negative) falls back to Money. For example, CouponsPrice 30 with Money
        /// 50 gives 30, while CouponsPrice 60 with Money 50 gives 50.
        /// </summary>
        private void TiktokCoupons_Loaded(object sender, RoutedEventArgs e)
        {
            if (e!=null)
            {
                e.Handled = true;
            }
            if (Source.CouponsPrice != -1)
            {
                if (Source.CouponsPrice > 0 && Source.CouponsPrice < Source.Money)
                {
                    this.Money = Source.CouponsPrice;
                }
                else if (Source.CouponsPrice == 0)
                {
                    this.Money = 0;
                }
                else
                {
                    this.Money = Source.Money;
                }
            }
            else
            {
                this.Money = Source.Money;
            }
            txt_coupon.Focus();
        }
          
        /// <summary>
        /// 异步核销券码
        /// </summary>
        /// <param name="encryptedcodes"></param>
        /// <param name="verifytoken"></param>
        delegate void DoConsumeAsync(List<string> encryptedcodes, string verifytoken);
        
        /// <summary>
        /// Called from Btn_Ok_Click on the UI thread. It shows the wait overlay, hides the coupon
        /// grid and starts a 20-second countdown, then runs VerificationCoupon on a thread-pool
        /// thread through the delegate's BeginInvoke. The delegate itself is passed as state so
        /// EndConsume can recover it.
        /// </summary>
        void BeginConsume(List<string> encryptedcodes, string verifytoken)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                GifLoad.AnimatedGIFControlLoaded(2);
                GifLoad.StartAnimate();
                SpWait.Visibility = Visibility.Visible;
                GrdConsum.Visibility = Visibility.Hidden;
                SpRebook.Visibility = Visibility.Collapsed;
                Fun(20);//20超时
            }));
            DoConsumeAsync asyncconsume = new DoConsumeAsync(VerificationCoupon);
            asyncconsume.BeginInvoke(encryptedcodes, verifytoken, EndConsume, asyncconsume);
        }


        /// <summary>
        /// Completes the asynchronous call. EndInvoke pairs with each BeginInvoke and rethrows any
        /// exception that escaped VerificationCoupon on the pool thread.
        /// </summary>
        void EndConsume(IAsyncResult ar)
        {
            ((DoConsumeAsync)ar.AsyncState).EndInvoke(ar);
        }

        /// <summary>
        /// Matches CheckRebook: the amount to check, the typed coupon code and the encrypted code.
        /// </summary>
        delegate void DoRebookAsync(double qmz,string couponcode, string encrypted_code);
        /// <summary>
        /// Same pattern as BeginConsume for the manual-entry check: it hides GrdRebook and gives
        /// CheckRebook a 10-second countdown.
        /// </summary>
        void BeginRebook(double qmz,  string couponcode, string encrypted_code)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                GifLoad.AnimatedGIFControlLoaded(2);
                GifLoad.StartAnimate();
                SpWait.Visibility = Visibility.Visible;
                GrdRebook.Visibility = Visibility.Hidden;
                SpRebook.Visibility = Visibility.Collapsed;
                Fun(10);//10超时
            }));
            DoRebookAsync asyncconsume = new DoRebookAsync(CheckRebook);
            asyncconsume.BeginInvoke(qmz, couponcode,  encrypted_code, EndRebook, asyncconsume);
        }

        /// <summary>
        /// Completes the BeginRebook call the same way EndConsume does.
        /// </summary>
        void EndRebook(IAsyncResult ar)
        {
            ((DoRebookAsync)ar.AsyncState).EndInvoke(ar);
        }

        /// <summary>
        /// 券码准备,需要中台查询券码信息
        /// </summary>
        void PrepareCoupons()
        {
            // Sends the typed value to the prepare call, tied to the bill through Source.Billno.
            // An empty box just refocuses. Each failure (an error code, a response without usable
            // certificate data, or an exception) clears the box and shows a toast, so the user
            // starts again from input.
            try
            {
                WriteLog(Application.Current.TryFindResource("str_Voucherpreparation").ToString() + txt_coupon.Text.ToString());
                fulfilmentPrepareRequests req = new fulfilmentPrepareRequests();
                if (!String.IsNullOrEmpty(txt_coupon.Text.ToString()))
                {
                    if (txt_coupon.Text.Contains("http"))
                    {
                        req.qrcode_url = txt_coupon.Text.ToString();
                        req.code = "";
                    }
                    else
                    {
                        req.qrcode_url = "";
                        req.code = txt_coupon.Text.ToString();
                    }
                }
                else
                {
                    txt_coupon.Text = "";
                    txt_coupon.Focus();
                    return;
                }
                req.out_bill_no = Source.Billno;
                string errcode = "";
                string errmsg = "";
                fulfilmentPrepareResult data = tradeService.GetTiktokFulfilmentPrepare(req, true);
                if(data!=null)
                {
                    errcode = data.code;
                    errmsg = data.msg;
                }
                // A null response leaves errcode and errmsg empty, so it takes the error branch
                // with an empty toast message.
                if (errcode == "0")
                {
                    // Only the first certificate is checked, because LoadCoupons reads amount and
                    // sku from certificates[0] alone. An empty list or absent fields lead to the
                    // not-found toast.
                    if (data != null && data.list != null
                        && data.list.res != null
                        && data.list.res.certificates != null
                        && data.list.res.certificates.Count > 0
                        && data.list.res.certificates[0] != null
                        && data.list.res.certificates[0].amount != null
                        && data.list.res.certificates[0].sku != null)
                    {
                        coupondata = data.list;
                        LoadCoupons(coupondata);
                    }
                    else
                    {
                        ToastControlsClass.makeText(gdVerificationCoupon, Application.Current.TryFindResource("str_ThisCouponInformationIsNotQueried").ToString()).show();
                        txt_coupon.Text = "";
                        txt_coupon.Focus();
                    }
                }
                else
                {
                    ToastControlsClass.makeText(gdVerificationCoupon, errmsg).show();
                    txt_coupon.Text = "";
                    txt_coupon.Focus();
                }
            }
            catch (Exception ex)
            {
                WriteLog(Application.Current.TryFindResource("str_Theticketpreparationisabnormal").ToString() + ex.Source + "/" + ex.Message + ex.StackTrace);
                ToastControlsClass.makeText(gdVerificationCoupon, Application.Current.TryFindResource("str_Failedtogetcardinformationpleasetryagain").ToString()).show();
                txt_coupon.Text = "";
                txt_coupon.Focus();
            }
        }

        /// <summary>
        /// 加载券码
        /// </summary>
        /// <param name="data"></param>
        void LoadCoupons(fulfilmentPrepareRlt data)
        {
            // Switches from the input panel to the info panel and fills it from the first
            // certificate, then sets NeedUseCount, MinCount and MaxCount for the count box. Any
            // exception puts the input panel back and empties txt_count. For example, a face value
            // of 0 makes Money / 0 infinite, and Convert.ToInt32 then throws OverflowException.
            try
            {
                WriteLog(Application.Current.TryFindResource("str_LoadingMEITUANCardcoupon").ToString());

                int price = Convert.ToInt32(Math.Ceiling(Money / ArithHelper.fenToYuan(Convert.ToInt32(data.res.certificates[0].sku.market_price))));

                sp_input.Visibility = Visibility.Hidden;
                sp_info.Visibility = Visibility.Visible;
                lbl_couponTitle.Content = data.res.certificates[0].sku.title;

                // market_price and pay_amount arrive as integers and pass through fenToYuan for
                // display; Btn_Ok_Click separately divides market_price by 100 when it sums face
                // values.
                lbl_price.Content = ArithHelper.fenToYuan(Convert.ToInt32(data.res.certificates[0].sku.market_price)).ToString("0.00");
                lbl_minCount.Content = string.Format(Application.Current.TryFindResource("str_Minimumconsumption0").ToString(), data.minConsume);
                lbl_maxCount.Content = String.Format(Application.Current.TryFindResource("str_Thenumberofavailablecoupon0").ToString(), data.res.certificates.Count);
                lbl_dealPrice.Content = string.Format(Application.Current.TryFindResource("str_Saleprice0").ToString(), ArithHelper.fenToYuan(data.res.certificates[0].amount.pay_amount).ToString("0.00"));


                // The count starts at 1, and the handler is attached only after that assignment,
                // so the initial value does not pass through Txt_count_TextChanged while MaxCount
                // is still unset.
                this.txt_count.Text = "1";
                this.txt_count.TextChanged += Txt_count_TextChanged;

                // Coupons needed to cover Money, rounded up. Money 58 with a face value of 25
                // gives 58 / 25 = 2.32, so 3; Money 0 gives 0.
                NeedUseCount = Convert.ToInt32(Math.Ceiling(Money / ArithHelper.fenToYuan(Convert.ToInt32(data.res.certificates[0].sku.market_price))));
                // An IsLimitMoney of 1 replaces the money-based count with 100, so the caps below
                // (available certificates, then 99) decide MaxCount.
                if (Source.IsLimitMoney == 1)
                    NeedUseCount = 100;
                MinCount = data.minConsume;

                // If fewer certificates exist than are needed, MaxCount is the number available
                // and MinCount is not applied. Otherwise MaxCount is NeedUseCount capped at 99 and
                // then raised to MinCount. Examples: need 3, have 5, minimum 1 gives 3; need 100,
                // have 120 gives 99; need 100, have 4 gives 4; need 0, have 5, minimum 1 gives 1.
                if (NeedUseCount > data.res.certificates.Count)
                {
                    MaxCount = data.res.certificates.Count;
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
                    if (MaxCount < MinCount)
                    {
                        MaxCount = MinCount;
                    }
                }
                // With the count at 1 the minus button starts disabled, and plus is disabled too
                // when only one coupon may be used.
                imgMinusSourceIsEnabledFalse();
                if (MaxCount == 1)
                {
                    imgPlusSourceIsEnabledFlase();
                }

            }
            catch (Exception ex)
            {
                WriteLog(Application.Current.TryFindResource("str_Loadingcardcouponisabnormal").ToString() + ex.Source + "/" + ex.Message + ex.StackTrace);
                ToastControlsClass.makeText(gdVerificationCoupon, Application.Current.TryFindResource("str_Cardcouponfailedtoload").ToString()).show();
                sp_input.Visibility = Visibility.Visible;
                sp_info.Visibility = Visibility.Hidden;
                txt_count.Text = "";
                return;
            }
        }

        /// <summary>
        /// 执行核销
        /// </summary>
        /// <param name="encryptedcodes"></param>
        /// <param name="verifytoken"></param>
        void VerificationCoupon(List<string> encryptedcodes, string verifytoken)
        {
            // Runs on a pool thread started by BeginConsume, so each UI change below goes through
            // Dispatcher.Invoke. Clearing checkXMD makes a countdown timeout show GrdFail rather
            // than the manual-entry grid.
            checkXMD = false;
            string msg = "";
            string errcode = "";
            try
            {
                fulfilmentVerifyRequests req = new fulfilmentVerifyRequests();
                req.verify_token = verifytoken;
                req.encrypted_codes = encryptedcodes;
                WriteLog(Application.Current.TryFindResource("str_Verificationcardcoupon").ToString() + string.Join(",", encryptedcodes));
                msg = "";
                errcode = "";
                fulfilmentVerifyResult verifyresult = tradeService.GetTiktokFulfilmentVerify(req, false);
                if(verifyresult!=null)
                {
                    errcode = verifyresult.code;
                    msg = verifyresult.msg;
                }
                // Success needs the outer code and list.errcode both to be "0" and at least one
                // verify result. Otherwise the window closes with no coupons and the service
                // message, or a generic failure text when that message is empty. A null response
                // leaves errcode empty and so falls to that branch.
                if (errcode == "0" && verifyresult.list!=null && verifyresult.list.errcode == "0"
                        && verifyresult.list.res != null 
                        && verifyresult.list.res.verify_results != null 
                        && verifyresult.list.res.verify_results.Count > 0)
                {
                    List<PelvaVia.Catering.Models.CouponInfo> listInfo = new List<PelvaVia.Catering.Models.CouponInfo>();
                    if (verifyresult.list.res.verify_results != null && verifyresult.list.res.verify_results.Count > 0)
                    {
                        int failCount = 0;
                        // A result of 0 counts as verified. Its amounts come from the matching
                        // prepared certificate; when none matches, the code is queried on its own
                        // and kept only if its status is 2 or 5, the same statuses CheckRebook
                        // accepts. Any non-zero result is logged and counted.
                        foreach (TiktokFulfilmentVerifyResultVerify v in verifyresult.list.res.verify_results)
                        {
                            if (v.result == 0)
                            {
                                //判断这个券是不是之前准备的
                                TiktokFulfilmentPrepareCertificate tfpc = coupondata.res.certificates.Where(o=> { return o.encrypted_code == v.code; }).FirstOrDefault();
                                if(tfpc != null)
                                {
                                    setCouponinfoListMethod(tfpc.amount.ticket_amount, listInfo, v.certificate_id, v.verify_id, v.origin_code,tfpc.encrypted_code, tfpc.sku.market_price,tfpc.amount.pay_amount, tfpc.sku.title);
                                }
                                else
                                {
                                    TiktokFulfilmentPrepareCertificateRes qtinfo = new TiktokFulfilmentPrepareCertificateRes();
                                    TiktokFulfilmentQuery(v.code, out errcode, out msg, out qtinfo);
                                    // qtinfo is null whenever TiktokFulfilmentQuery fails, so this
                                    // check also covers a failed query.
                                    if (qtinfo != null && (qtinfo.status == 2 || qtinfo.status == 5))
                                    {
                                        setCouponinfoListMethod(qtinfo.amount.ticket_amount, listInfo, v.certificate_id, v.verify_id, v.origin_code,qtinfo.encrypted_code, qtinfo.sku.market_price, qtinfo.amount.pay_amount, qtinfo.sku.title);
                                    }
                                    else
                                    {
                                        WriteLog(v.code + "或" + v.origin_code + "抖音券查不到");
                                    }
                                }
                            }
                            else
                            {
                                try
                                {
                                    failCount++;
                                    WriteLog(v.code + "核销失败," + v.msg);
                                }
                                catch (Exception) { }
                            }
                        }
                        // The window closes even when some codes failed. XmdCoupons holds only the
                        // verified coupons that were found, and gzBillId carries the failure count
                        // as text, empty when none failed. For example, three results with one
                        // failure give at most two CouponInfo entries and gzBillId "1".
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            PaySuccessfulResultInfo result = getPaySuccessfulResultInfoMethod();
                            result.XmdCoupons = listInfo;
                            result.gzBillId = failCount == 0 ? "" : failCount.ToString();
                            result.IsCancel = false;
                            ThisCloseAndSetResult(result);
                        }));
                    }
                    else
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            PaySuccessfulResultInfo result = getPaySuccessfulResultInfoMethod();
                            result.XmdCoupons = listInfo;
                            result.PayMsg = !String.IsNullOrEmpty(msg) ? msg : Application.Current.TryFindResource("str_Failedtopaypleasetryagain").ToString();
                            result.IsCancel = false;
                            ThisCloseAndSetResult(result);
                        }));
                    }
                }
                else
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        PaySuccessfulResultInfo result = getPaySuccessfulResultInfoMethod();
                        result.XmdCoupons = null;
                        result.PayMsg = !String.IsNullOrEmpty(msg) ? msg : Application.Current.TryFindResource("str_Failedtopaypleasetryagain").ToString();
                        result.IsCancel = false;
                        ThisCloseAndSetResult(result);
                    }));
                }
            }
            catch (Exception)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    SpWait.Visibility = Visibility.Hidden;
                    countSecond = 0;
                    GifLoad.StopAnimate();
                    GrdFailVisible();
                }));
                return;
            }
        }

        /// <summary>
        /// Turns one verified certificate into a CouponInfo. origin_code becomes couponCode and
        /// certificate_id becomes couponId; market_price and pay_amount go through fenToYuan, and
        /// pay_amount also sets due. The current buluflag and the local time of day are stamped on
        /// it. Convert.ToInt32 throws OverflowException for a market_price outside the int range.
        /// </summary>
        private void setCouponinfoListMethod(int ticketAmout,  List<PelvaVia.Catering.Models.CouponInfo> listInfo, string certificate_id, string verify_id,  string origin_code, string encrypted_code, long market_price, int pay_amount, string couponName)
        {
            listInfo.Add(new PelvaVia.Catering.Models.CouponInfo
            {
                ticket_amount= ticketAmout,
                couponCode = origin_code,
                encrypted_code = encrypted_code,
                couponId = certificate_id,
                couponName = couponName,
                verify_id = verify_id,
                dealValue = ArithHelper.fenToYuan(Convert.ToInt32(market_price)),
                couponAmount = ArithHelper.fenToYuan(pay_amount),
                due = Convert.ToDecimal(ArithHelper.fenToYuan(pay_amount)),
                buluFlag = buluflag,
                checktime = DateTime.Now.ToString("HH:mm:ss")
            });
        }
        /// <summary>
        /// Cancel closes with IsCancel true and no coupons.
        /// </summary>
        private void Btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            if (e!=null)
            {
                e.Handled = true;
            }
            PaySuccessfulResultInfo result = getPaySuccessfulResultInfoMethod();
            result.XmdCoupons = null;
            result.IsCancel = true;
            ThisCloseAndSetResult(result);
        }

        /// <summary>
        /// One button serves both stages, told apart by which panel is visible. On the input panel
        /// it runs PrepareCoupons; on the info panel it validates the count and starts
        /// verification.
        /// </summary>
        private void Btn_Ok_Click(object sender, RoutedEventArgs e)
        {
            if (e!=null)
            {
                e.Handled = true;
            }
            //查询或核销券码
            if (sp_input.Visibility == Visibility.Visible)
            {
                if (txt_coupon.Text.ToString().Trim() == "")
                {
                    ToastControlsClass.makeText(gdVerificationCoupon, Application.Current.TryFindResource("str_Pleaseenterthecouponcode").ToString()).show();
                    txt_coupon.Focus();
                    return;
                }
                PrepareCoupons();
            }//确认核销券码
            else if (sp_info.Visibility == Visibility.Visible)
            {
                int usecount = 0;
                // A non-numeric count leaves usecount at 0, which fails the minimum check whenever
                // minConsume is at least 1.
                Int32.TryParse(this.txt_count.Text.ToString(), out usecount);
                if (usecount < coupondata.minConsume)
                {
                    ToastControlsClass.makeText(gdVerificationCoupon, String.Format(Application.Current.TryFindResource("str_Useatleast0couponspleasereselect").ToString(), coupondata.minConsume)).show();
                    return;
                }
                // Unless IsLimitMoney forced it to 100, a count above NeedUseCount would spend at
                // least one whole coupon more than Money requires.
                if (usecount > NeedUseCount)
                {
                    ToastControlsClass.makeText(gdVerificationCoupon, String.Format(Application.Current.TryFindResource("str_Use0couponstocompletethepaymentpleasereselect").ToString(), NeedUseCount)).show();
                    return;
                }
                List<string> littckets = new List<string>();
                double qmz = 0;
                // Takes the first usecount certificates in response order and sums their face
                // values divided by 100. For example, two certificates with market_price 2500 give
                // qmz 50.0.
                for (int i = 0; i < usecount; i++)
                {
                    littckets.Add(coupondata.res.certificates[i].encrypted_code);
                    qmz += coupondata.res.certificates[i].sku.market_price / 100d;
                }
                // The list is empty only when usecount is 0, which can pass the minimum check when
                // minConsume is 0.
                if (littckets == null || littckets.Count == 0)
                {
                    ToastControlsClass.makeText(gdVerificationCoupon, Application.Current.TryFindResource("str_Failedtogetcardinformationpleasetryagain").ToString()).show();
                    return;
                }
                // When the bill carries a deposit, the coupon total may not exceed what is left
                // after it. Money 100 with deposit 30 allows at most 70, so qmz 80 shows the
                // reminder and stops.
                if (Source.depositMoney > 0)
                {
                    if (qmz > (Source.Money - Source.depositMoney))
                    {
                        SimpleReminder reminder = new SimpleReminder(System.Windows.Application.Current.FindResource("m_202206061426").ToString(), 3);
                        reminder.ShowDialog();
                        return;
                    }
                }
                // The verify token from the prepare response goes along with the codes.
                BeginConsume(littckets, coupondata.res.verify_token);
            }
        }
        /// <summary>
        /// On-screen keypad for txt_coupon. A number or point key replaces the selection at the
        /// caret with e.Num and moves the caret past it, two places for "00" and one otherwise:
        /// "123" with the caret at 1 and key "9" becomes "1923" with the caret at 2. Delete removes
        /// the selection, or else the character before the caret, and does nothing at the start
        /// with no selection: "1923" with the caret at 2 becomes "123" with the caret at 1.
        /// </summary>
        private void cal_coupon_NumClick(object sender, CalculatorArgs e)
        {
            var numStr = e.Num;
            if (string.IsNullOrEmpty(numStr))
            {
                return;
            }
            switch (e.KeyType)
            {
                case CalculatorKeyType.Num:
                case CalculatorKeyType.Point:
                    var curStart2 = this.txt_coupon.SelectionStart;
                    this.txt_coupon.Text = this.txt_coupon.Text.Substring(0, curStart2) + numStr + this.txt_coupon.Text.Substring(curStart2 + this.txt_coupon.SelectedText.Length);
                    if(numStr=="00")
                    {

                        curStart2 += 2;
                    }
                    else
                    {
                        curStart2 += 1;
                    }
                    this.txt_coupon.Focus();
                    this.txt_coupon.Select(curStart2, 0);
                    break;
                case CalculatorKeyType.Delete:
                    var curStart3 = this.txt_coupon.SelectionStart;
                    var curEnd = this.txt_coupon.SelectedText.Length > 0 ? curStart3 : curStart3 - 1;
                    if (curStart3 != 0 || this.txt_coupon.SelectedText.Length > 0)
                    {
                        this.txt_coupon.Text = this.txt_coupon.Text.Substring(0, curEnd) + this.txt_coupon.Text.Substring(curStart3 + this.txt_coupon.SelectedText.Length);
                        this.txt_coupon.Focus();
                        this.txt_coupon.Select(curEnd, 0);
                    }
                    break;
                case CalculatorKeyType.OK:
                case CalculatorKeyType.DeleteAll:
                    break;
                default:
                    break;
            }
        }
        #region 查询接口
        /// <summary>
        /// Looks up one encrypted code. It returns true with the certificate only when the code is
        /// "0" and list, res and certificate are all present; otherwise it returns false with a
        /// null certificate and the service message. With a null response, reading data.msg throws,
        /// so the call ends in the catch with code "-1" and the exception text.
        /// </summary>
        bool TiktokFulfilmentQuery(string encrypted_code,out string errcodes, out string errmsgs, out TiktokFulfilmentPrepareCertificateRes tradeinfo)
        {
            try
            {
                fulfilmentQueryRequests req = new fulfilmentQueryRequests();
                req.encrypted_code = encrypted_code;
                string errcode = "";
                
                fulfilmentQueryResult data = tradeService.GetTiktokFulfilmentQuery(req,true);
                if (data != null)
                {
                    errcode = data.code;
                }
                if (errcode == "0" && data.list != null
                        && data.list.res != null
                        && data.list.res.certificate != null )
                {
                    tradeinfo = data.list.res.certificate;
                    errcodes = errcode;
                    errmsgs = Application.Current.TryFindResource("str_Succeeded").ToString();
                    return true;
                }
                else
                {
                    errcodes = errcode;
                    errmsgs = data.msg;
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
        #region 退券接口
        bool CancelCoupon(string certificateid, string rifyid, out string errmsg, out string errcode)
        {
            try
            {
                fulfilmentCancelRequests req = new fulfilmentCancelRequests();
                req.certificate_id = certificateid;
                req.verify_id = rifyid;
                string code = "";
                string msg = "";
                fulfilmentCancelResult data = tradeService.GetTiktokFulfilmentCancel(req, true);
                if(data!=null)
                {
                    code = data.code;
                    msg = data.msg;
                }
                if (code == "0"&&data.list!=null)
                {
                    errcode = data.list.errcode;
                    errmsg = data.list.errmsg;
                    if (!String.IsNullOrEmpty(errcode) && errcode == "0")
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    errmsg =msg;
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
        #region 数量相关
        /// <summary>
        /// Lowers the count by one. Writing Text runs Txt_count_TextChanged, which re-enables plus
        /// below MaxCount. Minus is disabled at 1, and a disabled element gets no mouse input, so
        /// clicks here do not take the count below 1.
        /// </summary>
        private void Img_munis_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e!=null)
            {
                e.Handled = true;
            }
            int count = int.Parse(this.txt_count.Text.ToString().Trim());
            this.txt_count.Text = (count - 1).ToString();
            if (count - 1 <= 1)
            {
                imgMinusSourceIsEnabledFalse();
            }
        }

        /// <summary>
        /// Raises the count by one and disables plus once it reaches MaxCount;
        /// Txt_count_TextChanged also runs on the new text and clamps anything above MaxCount.
        /// </summary>
        private void Img_plus_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e!=null)
            {
                e.Handled = true;
            }
            int count = int.Parse(this.txt_count.Text.ToString().Trim());
            this.txt_count.Text = (count + 1).ToString();
            if (count + 1 >= MaxCount)
            {
                imgPlusSourceIsEnabledFlase();
                imgMinusSourceIsEnabledTrue();
            }
            if (count + 1 > 1)
            {
                imgMinusSourceIsEnabledTrue();
            }
        }

        /// <summary>
        /// The icon and IsEnabled change together, so the picture shows whether the button takes
        /// clicks. The pack URI loads the image from the shared images assembly.
        /// </summary>
        private void imgMinusSourceIsEnabledTrue()
        {
            var iconPath = "pack://application:,,,/PelvaVia.Catering.Images;component/Public/minus.png";
            Uri resourceUri = new Uri(iconPath, UriKind.Absolute);
            var icon = new BitmapImage(resourceUri);
            img_minus.Source = icon;
            img_minus.IsEnabled = true;
        }

        /// <summary>
        /// Normalizes txt_count and sets both buttons. Non-numeric text, or a value of 0 or less,
        /// becomes "1" with minus disabled. A value at or above MaxCount is clamped to MaxCount
        /// with plus disabled; a value in between enables plus. Minus is then enabled only above 1.
        /// Writing Text inside the handler raises it again with the corrected value, so with
        /// MaxCount 3, typing "7" ends as "3".
        /// </summary>
        void Txt_count_TextChanged(object sender, TextChangedEventArgs e)
        {
            int count = 0;
            string text = this.txt_count.Text.ToString();
            if (ValidateUtil.IsNumber(text))
            {
                count = int.Parse(text);
                if (count <= 0)
                {
                    this.txt_count.Text = "1";
                    imgMinusSourceIsEnabledFalse();
                }
                else if (count >= MaxCount)
                {
                    count = MaxCount;
                    this.txt_count.Text = MaxCount.ToString();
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
                this.txt_count.Text = "1";
                imgMinusSourceIsEnabledFalse();
            }
        }
        /// <summary>
        /// The _off image goes with IsEnabled false and the plain image with IsEnabled true; the
        /// minus pair works the same way.
        /// </summary>
        private void imgPlusSourceIsEnabledFlase()
        {
            var iconPath = "pack://application:,,,/PelvaVia.Catering.Images;component/Public/plus_off.png";
            Uri resourceUri = new Uri(iconPath, UriKind.Absolute);
            var icon = new BitmapImage(resourceUri);
            img_plus.Source = icon;
            img_plus.IsEnabled = false;
        }

        private void imgPlusSourceIsEnabledTrue()
        {
            var iconPath = "pack://application:,,,/PelvaVia.Catering.Images;component/Public/plus.png";
            Uri resourceUri = new Uri(iconPath, UriKind.Absolute);
            var icon = new BitmapImage(resourceUri);
            img_plus.Source = icon;
            img_plus.IsEnabled = true;
        }

        private void imgMinusSourceIsEnabledFalse()
        {
            var iconPath = "pack://application:,,,/PelvaVia.Catering.Images;component/Public/minus_off.png";
            Uri resourceUri = new Uri(iconPath, UriKind.Absolute);
            var icon = new BitmapImage(resourceUri);
            img_minus.Source = icon;
            img_minus.IsEnabled = false;
        }
        #endregion

        /// <summary>
        /// 日志
        /// </summary>
        /// <param name="content"></param>
        void WriteLog(string content)
        {
            // Each log line from this window goes to WebUtils under the same fixed category.
            WebUtils.WriteLog("抖音相关", content);
        }

        /// <summary>
        /// Switches from the wait overlay to manual entry with buluflag 2. It hides the verify grid
        /// and the wait overlay, retitles the window, and zeroes countSecond so the next
        /// DisTimer_Tick stops the countdown.
        /// </summary>
        private void SpRebook_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e!=null)
            {
                e.Handled = true;
            }
            this.buluflag = 2;//补录核销
            SpRebook.Visibility = Visibility.Collapsed;
            GrdConsum.Visibility = Visibility.Collapsed;
            txtRerecord.Visibility = Visibility.Collapsed;
            this.LbLTitle.Content = Application.Current.TryFindResource("str_Manualconfirmationofwriteoff").ToString();
            SpWait.Visibility = Visibility.Hidden;
            countSecond = 0;
            GifLoad.StopAnimate();
            GrdRebookVisible();
        }
        

        /// <summary>
        /// Same caret editing as cal_coupon_NumClick, applied to whichever box TextBox_GotFocus
        /// last stored in txt_input.
        /// </summary>
        private void CalcltForXmd_NumClick(object sender, CalculatorArgs e)
        {
            if (txt_input != null)
            {
                var numStr = e.Num;
                if (string.IsNullOrEmpty(numStr))
                {
                    return;
                }
                switch (e.KeyType)
                {
                    case CalculatorKeyType.Num:
                    case CalculatorKeyType.Point:
                        var curStart2 = this.txt_input.SelectionStart;
                        this.txt_input.Text = this.txt_input.Text.Substring(0, curStart2) + numStr + this.txt_input.Text.Substring(curStart2 + this.txt_input.SelectedText.Length);
                        if (numStr == "00")
                        {

                            curStart2 += 2;
                        }
                        else
                        {
                            curStart2 += 1;
                        }
                        this.txt_input.Focus();
                        this.txt_input.Select(curStart2, 0);
                        break;
                    case CalculatorKeyType.Delete:
                        var curStart3 = this.txt_input.SelectionStart;
                        var curEnd = this.txt_input.SelectedText.Length > 0 ? curStart3 : curStart3 - 1;
                        if (curStart3 != 0 || this.txt_input.SelectedText.Length > 0)
                        {
                            this.txt_input.Text = this.txt_input.Text.Substring(0, curEnd) + this.txt_input.Text.Substring(curStart3 + this.txt_input.SelectedText.Length);
                            this.txt_input.Focus();
                            this.txt_input.Select(curEnd, 0);
                        }
                        break;
                    case CalculatorKeyType.OK:
                    case CalculatorKeyType.DeleteAll:
                        break;
                    default:
                        break;
                }
            }
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // A sender that is not a TextBox sets txt_input to null, and CalcltForXmd_NumClick
            // then ignores key presses.
            this.txt_input = sender as TextBox;
        }

        /// <summary>
        /// The "not paid" choice closes with no coupons and IsCancel false, carrying a resource
        /// message in PayMsg, so the host gets a failed payment rather than a cancel.
        /// </summary>
        private void LblWZF_Checked(object sender, RoutedEventArgs e)
        {
            if (e!=null)
            {

                e.Handled = true;
            }
            PaySuccessfulResultInfo result = getPaySuccessfulResultInfoMethod();
            result.XmdCoupons = null;
            result.IsCancel = false;
            result.PayMsg = Application.Current.TryFindResource("str_Theexternalnetworkisweakpleaseuseotherpaymentmethodstosettleaccount").ToString();
            ThisCloseAndSetResult(result);
        }

        /// <summary>
        /// The "paid" choice after a failure or timeout marks later coupons with buluflag 1 and
        /// opens the manual-entry grid, where the coupon must be confirmed by code before anything
        /// is reported.
        /// </summary>
        private void LblYZF_Checked(object sender, RoutedEventArgs e)
        {
            if (e!=null)
            {
                e.Handled = true;
            }
            //完成核销/手动核销
            buluflag = 1;
            SpWait.Visibility = Visibility.Collapsed;
            this.LbLTitle.Content = Application.Current.TryFindResource("str_Manualconfirmationofwriteoff").ToString();
            GrdFail.Visibility = Visibility.Collapsed;
            countSecond = 0;
            GifLoad.StopAnimate();
            GrdRebookVisible();
        }


        /// <summary>
        /// Seconds left on the countdown, shared by Fun, DisTimer_Tick and the handlers that set it
        /// to 0 to end the countdown early.
        /// </summary>
        int countSecond = 20;
        /// <summary>
        /// Fun replaces this with a new timer each time; DisTimer_Tick and StopFun stop whichever
        /// one is current.
        /// </summary>
        System.Windows.Threading.DispatcherTimer disTimer = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// Starts a countdown that ticks once a second. The first tick shows the full count, so
        /// Fun(20) shows 20 down to 1 over the first twenty ticks and handles the timeout on the
        /// twenty-first, about 21 seconds after the start. DispatcherTimer raises Tick on the
        /// dispatcher of the thread that created it, which is the UI thread for both callers.
        /// </summary>
        public void Fun(int second)
        {
            disTimer = new System.Windows.Threading.DispatcherTimer();
            disTimer.Interval = new TimeSpan(0, 0, 0, 1);
            disTimer.Tick += new EventHandler(DisTimer_Tick);
            countSecond = second;
            disTimer.Start();
            
        }

        /// <summary>
        /// At zero the timer stops, and the panel shown depends on checkXMD: the manual-entry check
        /// returns to GrdRebook with an error toast, and verification shows GrdFail. The wait
        /// overlay, the manual-entry link and the animation are hidden in both cases. The label
        /// update after this block still runs on that final tick, writing 0 and leaving countSecond
        /// at -1.
        /// </summary>
        private void DisTimer_Tick(object sender, EventArgs e)
        {

            if (countSecond == 0)
            {
                disTimer.Stop();
                LblDjs.Content = "";
                this.Dispatcher.Invoke(new Action(() =>
                {
                    if(checkXMD)
                    {
                        GrdFail.Visibility = Visibility.Collapsed;
                        GrdRebookVisible();
                        ToastControlsClass.makeText(GrdRebook, Application.Current.TryFindResource("Internalerrorinprogram").ToString()).show();
                    }
                    else
                    {
                        GrdFailVisible();
                    }
                    SpWait.Visibility = Visibility.Hidden;
                    SpRebook.Visibility = Visibility.Hidden;
                    GifLoad.StopAnimate();
                }));
            }
            // Tick already runs on the UI thread, so CheckAccess is true there; the BeginInvoke
            // branch covers a call from another thread.
            if (LblDjs.Dispatcher.CheckAccess())
            {
                LblDjs.Content = countSecond;
                countSecond--;
            }
            else
            {
                LblDjs.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                  (ThreadStart)delegate()
                  {
                      LblDjs.Content = countSecond;
                      countSecond--;
                  });
            }
             

        }

        /// <summary>
        /// Focusing LblWZF makes Enter on a full keyboard choose "not paid" by default, through
        /// LblWZF_PreviewKeyDown.
        /// </summary>
        private void GrdFailVisible()
        {
            GrdFail.Visibility = Visibility.Visible;
            LblWZF.Focus();
        }

        /// <summary>
        /// Cancel from manual entry closes with IsCancel true, as Btn_cancel_Click does.
        /// </summary>
        private void BtnCancelRebook_Click(object sender, RoutedEventArgs e)
        {
            if (e!=null)
            {
                e.Handled = true;
            }
            PaySuccessfulResultInfo result = getPaySuccessfulResultInfoMethod();
            result.XmdCoupons = null;
            result.IsCancel = true;
            ThisCloseAndSetResult(result);
        }

        /// <summary>
        /// Takes two clicks. The first, while SpRebookInfo is hidden, looks up the prepayment for
        /// the typed code and Source.BillId, stores its bizOrderNo and amount in encrypted_code and
        /// tempMoney, shows the amount and returns. The second hides the details and starts
        /// BeginRebook. A failed lookup shows a toast and leaves the details hidden, so the next
        /// click looks up again.
        /// </summary>
        private void BtnOKRebook_Click(object sender, RoutedEventArgs e)
        {
            if (e!=null)
            {
                e.Handled = true;
            }
            if (String.IsNullOrEmpty(TxtCouponCode.Text.ToString()))
            {
                ToastControlsClass.makeText(GrdRebook, Application.Current.TryFindResource("str_Pleaseenterthecouponcode").ToString()).show();
                this.TxtCouponCode.Focus();
                return;
            }
            string couponCode = TxtCouponCode.Text.Trim();
            if (SpRebookInfo.Visibility != Visibility.Visible)
            {
                PrePayInfoService prepayinfoserv = new PrePayInfoService();
                getPrePayInfoClass prepayinfo = prepayinfoserv.getPrePayInfo(couponCode, (string.IsNullOrEmpty(Source.BillId) ? "" : Source.BillId), true);
                if (prepayinfo != null && prepayinfo.code == "0" && prepayinfo.list != null && prepayinfo.list.Count > 0)
                {
                    encrypted_code = prepayinfo.list[0].bizOrderNo;
                    tempMoney = prepayinfo.list[0].amount;
                    rebookInfoMoney.Text = prepayinfo.list[0].amount.ToString("f2");
                    rebookInfoPayName.Text = String.Format(Application.Current.TryFindResource("str_Supplementaryamount").ToString(), Source.PmModel.pmname);
                    SpRebookInfo.Visibility = Visibility.Visible;
                    sp5.Visibility = Visibility.Hidden;
                    return;
                }
                else
                {
                    ToastControlsClass.makeText(GrdRebook, Application.Current.FindResource("m_202104251102").ToString()).show();
                    return;
                }
            }
            SpRebookInfo.Visibility = Visibility.Hidden;
            // encrypted_code holds the bizOrderNo from the latest successful lookup; an empty
            // value asks for the code again.
            if (!String.IsNullOrEmpty(encrypted_code))
            {
                BeginRebook((double)tempMoney, couponCode, encrypted_code);
                return;
            }
            else
            {
                ToastControlsClass.makeText(GrdRebook, Application.Current.TryFindResource("str_Pleaseenterthecouponcode").ToString()).show();
                this.TxtCouponCode.Focus();
                return;
            }
        }
        /// <summary>
        /// Runs on a pool thread from BeginRebook; setting checkXMD makes a countdown timeout
        /// return to the manual-entry grid. The code passes only with status 2 or 5 and a face
        /// value equal to the looked-up amount, and then yields one CouponInfo and closes the
        /// window. Each failure clears the code, shows a reason and calls StopFun to go back to
        /// entry.
        /// </summary>
        void CheckRebook(double qmz, string couponCode, string encrypted_code)
        {


            checkXMD = true;
            List<PelvaVia.Catering.Models.CouponInfo> couponinfo = new List<PelvaVia.Catering.Models.CouponInfo>();
            string msg = "";
            string errcode = "";
            TiktokFulfilmentPrepareCertificateRes qtinfo = new TiktokFulfilmentPrepareCertificateRes();
            // The status query runs inside Dispatcher.Invoke. Its wait overlay (isBlock true) makes
            // the call on a worker and keeps the UI thread pumping, so the countdown still runs.
            this.Dispatcher.Invoke(new Action(() =>
            {                
                msg = "";
                errcode = "";
                if (TiktokFulfilmentQuery(encrypted_code, out errcode, out msg, out qtinfo))
                {
                    // Statuses 0 and 1, and any unlisted value, get the not-redeemed message; 3, 4
                    // and 6 get the refund message.
                    if (qtinfo.status != 2 && qtinfo.status != 5)
                    {
                        TxtCouponCode.Text = "";
                        TxtCouponCode.Focus();
                        string errmsg = "";
                        switch (qtinfo.status)
                        {
                            case 0:
                            case 1:
                                errmsg = Application.Current.TryFindResource("ThisVoucherHasNotBeenWrittenOff").ToString();
                                break;
                            case 3:
                            case 4:
                            case 6:
                                errmsg = Application.Current.TryFindResource("str_RefundInitiated").ToString();
                                break;
                            default:
                                errmsg = Application.Current.TryFindResource("ThisVoucherHasNotBeenWrittenOff").ToString();
                                break;
                        }
                        ToastControlsClass.makeText(GrdRebook, errmsg).show();
                        StopFun();
                        return;
                    }

                    // An exact double comparison of the face value with the prepaid amount: a
                    // market_price that converts to 25 matches 25.00 and fails against 24.99.
                    if (PelvaVia.Catering.Commons.ArithHelper.fenToYuan(Convert.ToInt32(qtinfo.sku.market_price)) != Convert.ToDouble(qmz))
                    {
                        TxtCouponCode.Text = "";
                        TxtCouponCode.Focus();
                        ToastControlsClass.makeText(GrdRebook, Application.Current.TryFindResource("Theamountyouenteredisincorrectpleasere-enter").ToString()).show();
                        StopFun();
                        return;
                    }
                    // The certificate and verify ids come from the query's verify block, and
                    // couponCode is the code as typed rather than the service's origin code.
                    setCouponinfoListMethod(qtinfo.amount.ticket_amount, couponinfo, qtinfo.verify.certificate_id, qtinfo.verify.verify_id, couponCode, encrypted_code, qtinfo.sku.market_price, qtinfo.amount.pay_amount, qtinfo.sku.title);
                }
                else
                {
                    TxtCouponCode.Text = "";
                    TxtCouponCode.Focus();
                    ToastControlsClass.makeText(GrdRebook, String.IsNullOrEmpty(msg) ? Application.Current.TryFindResource("Ticketcodeerrorpleasecheckandre-enter").ToString() : msg).show();
                    StopFun();
                    return;
                }

                WriteLog(String.Format(Application.Current.TryFindResource("str_NewMEITUANCompletionVoucher0vouchervalue1").ToString(), TxtCouponCode.Text.ToString(), ""));
                PaySuccessfulResultInfo result = getPaySuccessfulResultInfoMethod();
                result.XmdCoupons = couponinfo;
                result.IsCancel = false;
                ThisCloseAndSetResult(result);
            }));
        }

        /// <summary>
        /// Ends the countdown after a failed manual check and returns to the entry grid. It shows
        /// sp5 again, which the first OK click of BtnOKRebook_Click had hidden.
        /// </summary>
        void StopFun()
        {
            disTimer.Stop();
            GrdFail.Visibility = Visibility.Collapsed;
            SpWait.Visibility = Visibility.Hidden;
            SpRebook.Visibility = Visibility.Hidden;
            GifLoad.StopAnimate();
            GrdRebookVisible();
            sp5.Visibility = Visibility.Visible;
        }
        

        /// <summary>
        /// Any exception from showing the grid or focusing the code box is ignored.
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
        /// <summary>
        /// Each caller fills in XmdCoupons, IsCancel and PayMsg on this fresh result as its path
        /// needs.
        /// </summary>
        private  PelvaVia.Catering.WpfControls.PaySuccessfulResultInfo getPaySuccessfulResultInfoMethod()
        {
            return new PelvaVia.Catering.WpfControls.PaySuccessfulResultInfo
            {
                PaymentType = PaymentType.TiktokCoupons
            };
        }

        /// <summary>
        /// Enter triggers the "paid" choice only when Public.isFullKeyboard is set. It passes null
        /// event args, which is why the handlers check e before setting Handled.
        /// </summary>
        private void LblYZF_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (Public.isFullKeyboard && e.Key == Key.Enter)
                {
                    LblYZF_Checked(sender, null);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same as LblYZF_PreviewKeyDown, for the "not paid" choice.
        /// </summary>
        private void LblWZF_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (Public.isFullKeyboard && e.Key == Key.Enter)
                {
                    LblWZF_Checked(sender, null);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Touching the box focuses it explicitly.
        /// </summary>
        private void Txt_coupon_TouchDown(object sender, TouchEventArgs e)
        {
            TextBox dp = sender as TextBox;
            dp.Focus();
        }
        private void Txt_count_TouchDown(object sender, TouchEventArgs e)
        {
            TextBox dp = sender as TextBox;
            dp.Focus();
        }

        private void TxtCouponCode_TouchDown(object sender, TouchEventArgs e)
        {
            TextBox dp = sender as TextBox;
            dp.Focus();
        }
        /// <summary>
        /// Removes grdMain's children when the window unloads, ignoring any exception.
        /// </summary>
        private void TiktokCoupons_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.grdMain.Children.Clear();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs through Dispatcher.Invoke, so it can be called from any thread. It stops the
        /// animation and closes the window, then looks up a public method named SaveTiktokMethod on
        /// the host's runtime type and calls it with Source and the result. If the host has no such
        /// method, nothing is reported; if _host is null or the call throws, the exception is
        /// swallowed after the window has already closed.
        /// </summary>
        private void ThisCloseAndSetResult(PelvaVia.Catering.WpfControls.PaySuccessfulResultInfo result)
        {
            try
            {
                this.Dispatcher.Invoke((Action)delegate
                {
                    GifLoad.StopAnimate();
                    Close();
                    var methodinfo = this._host.GetType().GetMethod("SaveTiktokMethod");
                    if (methodinfo != null)
                    {
                        methodinfo.Invoke(this._host, new object[] { Source, result });
                    }
                });
            }
            catch (Exception)
            {
            }
        }
    }
}
