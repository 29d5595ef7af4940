/*
 * Runs one mobile payment. Amount, bill and allowed method ids come from a PayWindowSource, a
 * scanned pay code and amount are checked, an IMobilePay implementation is chosen, and Pay runs on
 * a worker thread through an asynchronous delegate. A failed call leads to polling of the order
 * state, and in some states to a reversal, before most outcomes reach the host through the
 * OnPaySuccessful callback; the host Window is closed first when the control has a parent. A
 * one-second countdown in countSecond both limits polling and opens a manual-confirmation panel. A
 * separate re-entry path looks up an earlier order number and reports it to the host.
 */
using SimpleReminder = PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder;
namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls
{
    using CSWPFAnimatedGIF;
    using Newtonsoft.Json;
    using PelvaVia.Catering.Commons;
    using PelvaVia.Catering.Models;
    using PelvaVia.Catering.Models.Common;
    using PelvaVia.Catering.Models.Member;
    using PelvaVia.Catering.Models.Returns;
    using PelvaVia.Catering.Models.SettleAccounts;
    using PelvaVia.Catering.Plugger;
    using PelvaVia.Catering.Service;
    using PelvaVia.Catering.Service.Payment;
    using PelvaVia.Catering.UIs.PublicForms;
    using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
    using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.MobilePay;
    using PelvaVia.Catering.WpfControls;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Media;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;
    using Point = System.Windows.Point;

    /// <summary>
    /// MobilePay.xaml 的交互逻辑
    /// </summary>
    public partial class MobilePay : UserControl, IPluginHost
    {
        /// <summary>
        /// The old pay code
        /// </summary>
        private string oldPayCode = string.Empty;

        /// <summary>
        /// The source
        /// </summary>
        private PayWindowSource Source;

        /// <summary>
        /// The money
        /// </summary>
        private double Money;

        /// <summary>
        /// The trade no
        /// </summary>
        private string TradeNo;

        /// <summary>
        /// The on pay successful
        /// </summary>
        private EventHandler<PaySuccessfulEventArgs> OnPaySuccessful;

        /// <summary>
        /// The receipt_amount
        /// </summary>
        private double receipt_amount = 0;

        /// <summary>
        /// The current payment type
        /// </summary>
        private PaymentType CurrentPaymentType;

        /// <summary>
        /// The i pay
        /// </summary>
        private IMobilePay iPay;

        /// <summary>
        /// The is editmoney
        /// </summary>
        private bool isEditmoney;

        /// <summary>
        /// The is stop query
        /// </summary>
        private bool IsStopQuery = false;

        /// <summary>
        /// The alipay price
        /// </summary>
        private double AlipayPrice;

        /// <summary>
        /// The bill time
        /// </summary>
        private string BillTime;

        /// <summary>
        /// The bill no
        /// </summary>
        private string BillNo;

        /// <summary>
        /// The goods information
        /// </summary>
        private List<GoodInfo> GoodsInfo;

        /// <summary>
        /// The pmids
        /// </summary>
        private int[] Pmids;

        /// <summary>
        /// The member card
        /// </summary>
        private string MemberCard;

        /// <summary>
        /// The pay type information
        /// </summary>
        private int PayTypeInfo;

        /// <summary>
        /// The DJS
        /// </summary>
        private DispatcherTimer disTimer = new DispatcherTimer();

        /// <summary>
        /// The count second
        /// </summary>
        private int countSecond = 120;

        #region 先付后补
        /// <summary>
        /// The chao money
        /// </summary>
        private double chaoMoney = 0;

        /// <summary>
        /// The catering type
        /// </summary>
        private int cateringType = 0;

        #region 识别连击
        /// <summary>
        /// The button ok bool
        /// </summary>
        private bool BtnOkBool = false;
        #endregion

        /// <summary>
        /// The buluflag
        /// </summary>
        private int buluflag = 1;
        /// <summary>
        /// The rebook bool
        /// </summary>
        private bool RebookBool = false;
        /// <summary>
        /// The get pre payinfo CLS
        /// </summary>
        getPrePayInfoClass getPrePayInfoCls;

        #endregion
        /// <summary>
        /// The TXT input
        /// </summary>
        private TextBox txt_input = new TextBox();
        /// <summary>
        /// Initializes a new instance of the <see cref="MobilePay" /> class.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="onPaySuccessful">The on pay successful.</param>
        public MobilePay(PayWindowSource source, EventHandler<PaySuccessfulEventArgs> onPaySuccessful)
        {
            // InitializeComponent builds the XAML tree and fills the named element fields, so it
            // must run before LblTitle, txtMoney, btnOk and the other elements are touched below.
            // Most Source values are copied into fields here and read from those fields later;
            // only a few, such as depositMoney, IsLimitMoney, goods_tag and Params, are read from
            // Source again.
            this.InitializeComponent();
            this.Source = source;
            // CurrentPaymentType starts as the preset type chosen by the caller. In the "YDZF"
            // title mode BtnOk_Click overwrites it with the type detected from the scanned code,
            // and getPrePayInfoVoid overwrites it with the type of a looked-up order number.
            CurrentPaymentType = this.Source.PmType;
            BillNo = this.Source.Billno;
            GoodsInfo = this.Source.Goods;
            Pmids = this.Source.Pmids;
            MemberCard = this.Source.MemberCard;
            // PayTypeInfo steers several branches. With 0 or 1 the bill number is sent as the
            // outgoing bill reference and auto-submit on load is allowed; other values send
            // MemberCard instead. A value of 2 also blocks some payment models in BtnOk_Click, and
            // 1 enables the member OpenID panel check.
            PayTypeInfo = this.Source.PayTypeInfo;

            // cateringType is taken from the name of the class that declares the callback method.
            // "SettleAccountsKCMain" gives 2, "SettleAccountsMain" gives 1, and any other class
            // leaves 0. Only the value 2 matters later, where it forbids overpaying with
            // tipping-capable methods. The callback must not be null, since its Method is read
            // here.
            if (onPaySuccessful.Method.DeclaringType.Name == "SettleAccountsKCMain")
            {
                cateringType = 2;
            }
            else if (onPaySuccessful.Method.DeclaringType.Name == "SettleAccountsMain")
            {
                cateringType = 1;
            }

            // Each preset type sets the title text and a Tag. PaymentType.Alipay, WeChatpayment
            // and HMPlatformpayment get their own tags; every other type, including the default,
            // goes through setLblTitle and gets "YDZF". In BtnOk_Click that Tag decides whether
            // the type is detected from the code or must match the preset. In EndPay it decides
            // whether the amount box is unlocked again.
            switch (CurrentPaymentType)
            {
                case PaymentType.Alipay://"阿里支付"
                    this.LblTitle.Content = Application.Current.TryFindResource("str_PaywithAliPay").ToString();
                    LblTitle.Tag = "ALIPAY";
                    break;
                case PaymentType.WeChatpayment://"微信支付"
                    this.LblTitle.Content = Application.Current.TryFindResource("str_WeChatpayment").ToString();
                    LblTitle.Tag = "WEIXIN";
                    break;
                case PaymentType.HMPlatformpayment://云闪付支付
                    this.LblTitle.Content = Application.Current.TryFindResource("str_Cloudflashpayment").ToString();
                    LblTitle.Tag = "YUNSHANFU";
                    break;
                case PaymentType.Wingpay://智惠付支付
                    this.setLblTitle(Application.Current.TryFindResource("str_Wingpay").ToString());
                    break;
                case PaymentType.HeBaopayment://和包支付
                    this.setLblTitle(Application.Current.TryFindResource("str_HeBaopayment").ToString());
                    break;
                case PaymentType.OnlineQRpayment://米雅支付宝
                    this.setLblTitle(Application.Current.TryFindResource("m_202208091512").ToString());
                    break;
                case PaymentType.OnlineQRWechatpayment://米雅微信
                    this.setLblTitle(Application.Current.TryFindResource("m_202208091513").ToString());
                    break;
                default://"移动支付"
                    this.setLblTitle(Application.Current.TryFindResource("str_Mobilepayment").ToString());
                    break;
            }
            //编辑金额
            isEditmoney = this.Source.CanEditMoney;
            // Money is the outstanding amount rounded to two places, so 45.678 becomes 45.68. It
            // is the limit for the overpayment checks and the bill total passed to the payment
            // call. The amount actually charged is whatever txtMoney holds when OK is pressed.
            Money = System.Math.Round(this.Source.Money, 2);
            this.OnPaySuccessful = onPaySuccessful;
            // AlipayPrice may be capped later in Pay. A non-empty TradeNo from the source is kept
            // as it is. An empty one is generated on the first submission in BtnOk_Click. A
            // non-empty value also makes the re-entry check use buluflag 1.
            AlipayPrice = this.Source.AlipayPrice;
            TradeNo = this.Source.Tradeno;

            BillTime = this.Source.BillTime;
            // Click and TouchDown both feed the same handlers. The handlers accept
            // RoutedEventArgs, which TouchEventArgs derives from, and mark the event handled.
            // BtnOk_Click also uses BtnOkBool to drop a second entry while one submission is
            // running.
            this.Loaded += new RoutedEventHandler(MobilePay_Loaded);
            this.btnOk.Click += new RoutedEventHandler(BtnOk_Click);
            btnOk.TouchDown += new EventHandler<TouchEventArgs>(BtnOk_Click);
            this.btnCancel.Click += new RoutedEventHandler(BtnCancel_Click);
            this.btnCancel.TouchDown += new EventHandler<TouchEventArgs>(BtnCancel_Click);
            this.txtPayCode.TextChanged += new TextChangedEventHandler(TxtPayCode_TextChanged);

            // txtMoney is handed to ControlUtils.FocusTextBox during construction; the Loaded
            // handler later calls Focus on txtPayCode.
            new ControlUtils().FocusTextBox(txtMoney);
        }

        /// <summary>
        /// Sets the lbl title.
        /// </summary>
        /// <param name="ContentStr">Content string.</param>
        private void setLblTitle(string ContentStr)
        {
            // Used for every preset type without its own tag. The "YDZF" tag set here puts
            // BtnOk_Click into the mode where the payment type is worked out from the scanned
            // code, and lets EndPay make the amount editable again.
            this.LblTitle.Content = ContentStr;
            LblTitle.Tag = "YDZF";
        }

        /// <summary>
        /// Handles the Loaded event of the MobilePay control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void MobilePay_Loaded(object sender, RoutedEventArgs e)
        {
            PelvaVia.Catering.UIs.PublicForms.PublicClass.GetMobilePaymentVoiceReminder();
            // A non-zero InputMoney from the source wins over the outstanding amount. The test
            // uses the rounded value, so an InputMoney of 0.004 rounds to 0.00 and the box shows
            // Money instead, while 12.5 would show "12.50".
            if (System.Math.Round(this.Source.InputMoney, 2) != 0)
            {
                txtMoney.Text = System.Math.Round(this.Source.InputMoney, 2).ToString("0.00");
            }
            else
            {
                txtMoney.Text = Money.ToString("0.00");
            }
            // When the source does not allow editing, the box is made both read-only and
            // unfocusable. Neither typing nor the on-screen keypad, which writes into the last
            // focused TextBox, can then change it.
            if (isEditmoney)
            {
                txtMoney.IsReadOnly = false;
            }
            else
            {
                txtMoney.IsReadOnly = true;
                txtMoney.Focusable = false;
            }
            this.txtPayCode.Focus();
            //自动付款,授权支付
            if (PayTypeInfo == 1 || PayTypeInfo == 0)
            {
                // Automatic payment: for PayTypeInfo 0 or 1, a non-empty OpenID_PayCode in
                // Source.Params is put into the pay code box and BtnOk_Click runs with null
                // arguments. It tolerates those because it checks e before use. Params must be a
                // MemberCardPaySourceParms whenever it is not null, because of the direct cast.
                if (Source != null && Source.Params != null && !string.IsNullOrEmpty(((PelvaVia.Catering.Models.Member.MemberCardPaySourceParms)Source.Params).OpenID_PayCode))
                {
                    Api.WriteLog("MobilePay_Loaded方法:", "OpenID_PayCode=" + this.txtPayCode.Text);
                    this.txtPayCode.Text = ((PelvaVia.Catering.Models.Member.MemberCardPaySourceParms)Source.Params).OpenID_PayCode;
                    this.BtnOk_Click(null, null);
                }
            }
        }

        /// <summary>
        /// 文本框的文本被更改后引发的事件
        /// </summary>
        /// <param name="sender">引发该事件的 System.Object 源</param>
        /// <param name="e">TextChanged 事件的事件数据</param>
        private void TxtPayCode_TextChanged(object sender, TextChangedEventArgs e)
        {
        }
        /// <summary>
        /// Handles the Click event of the BtnCancel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Handled stops the routed event from travelling further. The null check lets other
            // code call this handler directly with null arguments, as
            // MobilePayBusinessApproachMethod does.
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // The control closes at once when no pay code has been entered or when btnOk's Tag
                // reads "CanClose". Otherwise a MobilPayCancel confirmation is shown first. Both
                // paths build the same cancel result.
                if (string.IsNullOrEmpty(this.txtPayCode.Text.ToString()) || btnOk.Tag.ToString() == "CanClose")
                {
                    if (this.OnPaySuccessful != null)
                    {
                        WriteLog(Application.Current.TryFindResource("str_Usercancelstransaction").ToString());
                        // The cancel result carries the current payment type, the outstanding
                        // Money and the trade number. StoredPay converts receipt_amount to cents
                        // with Convert.ToInt32, which rounds instead of truncating, so a product
                        // such as 1233.9999999 becomes 1234.
                        PaySuccessfulResultInfo resultInfo = new PaySuccessfulResultInfo();
                        resultInfo.PaymentType = this.CurrentPaymentType;
                        resultInfo.PayMoney = Money;
                        resultInfo.IsCancel = true;
                        resultInfo.TradeNo = TradeNo;
                        resultInfo.StoredPay = Convert.ToInt32(receipt_amount * 100);
                        // Parent is expected to be a Grid whose parent is the host Window. The
                        // animation is stopped and the window closed before the callback runs, so
                        // the host receives the result with the dialog already gone. Without a
                        // parent only the callback runs.
                        if (this.Parent != null)
                        {
                            GifLoad.StopAnimate();
                            ((this.Parent as Grid).Parent as Window).Close();
                        }
                        this.OnPaySuccessful(this.Source, new PaySuccessfulEventArgs(resultInfo));
                    }
                }
                else
                {
                    // The confirmation dialog is modal and topmost. Its OnSuccessed delegate
                    // receives true to cancel, which repeats the immediate-cancel steps, or false,
                    // which only logs that the transaction continues.
                    MobilPayCancel successed = new MobilPayCancel();
                    successed.ShowInTaskbar = false;
                    successed.OnSuccessed += delegate(bool IsCancel)
                    {
                        if (IsCancel)
                        {
                            if (this.OnPaySuccessful != null)
                            {
                                WriteLog(Application.Current.TryFindResource("str_Usercancelstransaction").ToString());
                                PaySuccessfulResultInfo resultInfo = new PaySuccessfulResultInfo();
                                resultInfo.PaymentType = this.CurrentPaymentType;
                                resultInfo.PayMoney = Money;
                                resultInfo.IsCancel = true;
                                resultInfo.TradeNo = TradeNo;
                                resultInfo.StoredPay = Convert.ToInt32(receipt_amount * 100);
                                if (this.Parent != null)
                                {
                                    GifLoad.StopAnimate();
                                    ((this.Parent as Grid).Parent as Window).Close();
                                }
                                this.OnPaySuccessful(this.Source, new PaySuccessfulEventArgs(resultInfo));
                            }
                        }
                        else
                        {
                            WriteLog(Application.Current.TryFindResource("str_Continuetransaction").ToString());
                        }
                    };

                    successed.Topmost = true;
                    successed.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                // Any exception while cancelling is only logged. The window stays open unless it
                // had already been closed before the failure.
                this.WriteLog(ex.Message);
            }
        }

        /// <summary>
        /// Sets the button ok bool false.
        /// </summary>
        private void SetBtnOkBoolFalse()
        {
            // Releases the double-submit guard. Every early return in BtnOk_Click and the declined
            // tip dialog call this. The path that reaches CheckBeginPayVoid leaves BtnOkBool set.
            BtnOkBool = false;
        }
        /// <summary>
        /// Handles the Click event of the BtnOk control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // BtnOkBool is the double-submit guard: while it is true, a new click only logs and
            // returns. It is set before any validation, so a second entry arriving while a
            // reminder or toast is up is ignored.
            if (BtnOkBool)
            {
                this.WriteLog(string.Format("连击时间短"));
                return;
            }
            BtnOkBool = true;
            #region 
            //防止双击多次弹出框
            if (this.txtMoney.Text.Trim().Length == 0)
            {
                // An empty amount is rejected before parsing. The guard is released first so OK
                // can be pressed again after correcting it.
                SetBtnOkBoolFalse();
                Toast.makeText(GrdMain, Application.Current.TryFindResource("str_Pleasefillinthepaymentamount").ToString()).show();  //请填写支付金额
                return;
            }
            // Text that is not a number leaves traNum at 0. The later traNum <= 0 check then
            // rejects it, unless a deposit minimum rejects it first.
            double traNum = 0;
            double.TryParse(this.txtMoney.Text.Trim(), out traNum);

            // With a positive depositMoney the entered amount must reach it. With a deposit of 50
            // and an input of 30, the reminder is shown, the amount is selected for retyping and
            // the method returns.
            if (Source.depositMoney > 0)
            {
                if (traNum < Source.depositMoney)
                {
                    txtMoney.Focus();
                    txtMoney.SelectAll();
                    new SimpleReminder(string.Format(Application.Current.FindResource("m_202206061425").ToString(), Source.depositMoney), 2).ShowDialog();
                    SetBtnOkBoolFalse();
                    return;
                }
            }

            // The payment type is detected from the code text before the empty-code check. The
            // matching payment model is taken from the store's static payment list, and the later
            // overpayment rules read istipping and automaticpayment from this model.
            string payCode = this.txtPayCode.Text.Trim();

            PaymentType paymentTypettmp = this.GetCurrentPaymentType(payCode);
            payment tpaymentModel = PelvaVia.Catering.WpfControls.PaymentHelper.GetPaymentListsForSettleAccounts(paymentTypettmp, BasicsStaticInformationClass.PaymentListsForSettleAccounts);
            // For PayTypeInfo 2, a model with pmtype 3, a pmid other than 1 or 2, and wsh_id 0 is
            // refused with a reminder naming the method.
            if (Source.PayTypeInfo == 2)
            {
                if (tpaymentModel != null && tpaymentModel.pmtype == 3&&tpaymentModel.pmid!=1&&tpaymentModel.pmid!=2&& tpaymentModel.wsh_id==0)
                {
                    new SimpleReminder(string.Format(Application.Current.FindResource("m_202201061200").ToString(), tpaymentModel.pmname), 2).ShowDialog();
                    SetBtnOkBoolFalse();
                    return;
                }
            }
            // CheckPaymenttmp shows its own toast and returns false only when no model was found,
            // so tpaymentModel is non-null in every check below.
            if (!this.CheckPaymenttmp(paymentTypettmp, tpaymentModel))
            {
                SetBtnOkBoolFalse();
                return;
            }

            // Overpayment rule for non-tipping models: an amount above Money is refused unless
            // both Source.IsLimitMoney and the model's automaticpayment are 1. For example, Money
            // 100, input 120, istipping 0 and IsLimitMoney 0 gives the toast; with both flags set
            // to 1 it passes.
            if (traNum > Money && tpaymentModel.istipping == 0)
            {
                if (Source.IsLimitMoney != 1 || tpaymentModel.automaticpayment != 1)
                {
                    this.SetBtnOkBoolFalse();
                    Toast.makeText(GrdMain, Application.Current.TryFindResource("str_Thepaymentamountcannotbegreaterthantheoutstandingamount").ToString()).show();  //支付金额不能大于未支付金额
                    return;
                }

            }
            // Tipping models may be overpaid, except when cateringType is 2. In that case any
            // amount above Money is refused, whatever the limit flags say.
            if (traNum > Money && tpaymentModel.istipping == 1 && cateringType == 2)
            {
                this.SetBtnOkBoolFalse();
                Toast.makeText(GrdMain, Application.Current.TryFindResource("str_Thepaymentamountcannotbegreaterthantheoutstandingamount").ToString()).show();  //支付金额不能大于未支付金额
                return;
            }

            // Zero, negative and unparsable amounts stop here.
            if (traNum <= 0)
            {
                this.SetBtnOkBoolFalse();
                Toast.makeText(GrdMain, Application.Current.TryFindResource("str_Thepaymentamountmustbegreaterthan0").ToString()).show();  //支付金额必须大于0
                return;
            }
            // 检查支付密码
            if (payCode.Length == 0)
            {
                // An empty pay code stops here, after the amount checks. An empty code with a bad
                // amount therefore reports the amount problem first.
                SetBtnOkBoolFalse();
                Toast.makeText(GrdMain, Application.Current.TryFindResource("str_Pleasescanthecodefirstorenterthepaymentcode").ToString()).show(); //请先扫码或输入支付密码
                return;
            }

            // In "YDZF" mode the detected type replaces CurrentPaymentType. PaymentType.Alipay
            // needs method id 1 in Pmids. HMPlatformpayment, Wingpay, HeBaopayment and the two
            // OnlineQR types need their own numeric value in Pmids. Every other detected type is
            // handled by the WeChat branch and needs id 2. The Alipay and WeChat branches pick the
            // dedicated class when the matching PublicClass pay-center flag is true, and PayCenter
            // otherwise.
            if (LblTitle.Tag.ToString() == "YDZF")
            {
                CurrentPaymentType = this.GetCurrentPaymentType(payCode);
                if (CurrentPaymentType == PaymentType.Alipay)
                {

                    if (Pmids.Length > 0 && Array.IndexOf(Pmids, 1) != -1)
                    {
                        if (PelvaVia.Catering.UIs.PublicForms.PublicClass.GetAliPaycenterBool() == true)
                        {
                            iPay = new PelvaVia.Catering.UIs.WpfPos.SettleAccounts.MobilePay.Alipay();
                        }
                        else
                        {
                            iPay = new PayCenter();
                        }
                    }
                    else
                    {
                        SetBtnOkBoolFalse();
                        Toast.makeText(GrdMain, Application.Current.TryFindResource("str_ThestoredidnotenableAlipayservice").ToString()).show();  //门店未启用支付宝支付
                        return;
                    }
                }
                else if (CurrentPaymentType == PaymentType.HMPlatformpayment || CurrentPaymentType == PaymentType.Wingpay || CurrentPaymentType == PaymentType.HeBaopayment || CurrentPaymentType == PaymentType.OnlineQRWechatpayment || CurrentPaymentType == PaymentType.OnlineQRpayment)
                {
                    // CheckPaymentType tests Pmids and, on success, assigns a PayCenter to iPay.
                    // On failure the switch picks the toast for the missing service.
                    if (!(CheckPaymentType(CurrentPaymentType)))
                    {
                        SetBtnOkBoolFalse();
                        switch (CurrentPaymentType)
                        {
                            case PaymentType.HMPlatformpayment:
                                Toast.makeText(GrdMain, Application.Current.TryFindResource("str_Thestorehasnotopenedcloudflashpaymentbusiness").ToString()).show();  //门店未开通云闪付业务
                                break;
                            case PaymentType.Wingpay:
                                Toast.makeText(GrdMain, Application.Current.TryFindResource("str_Thestoredidnotopenwingpaymentbusiness").ToString()).show();  //门店未开通智惠付业务
                                break;
                            case PaymentType.HeBaopayment:
                                Toast.makeText(GrdMain, Application.Current.TryFindResource("str_StoredoesnotopenHebaopaymentbusiness").ToString()).show();  //门店未开通和包支付业务
                                break;
                            case PaymentType.OnlineQRpayment:
                                Toast.makeText(GrdMain, Application.Current.TryFindResource("m_202208091514").ToString()).show();
                                break;
                            case PaymentType.OnlineQRWechatpayment:
                                Toast.makeText(GrdMain, Application.Current.TryFindResource("m_202208091515").ToString()).show();
                                break;
                        }
                        return;
                    }
                }
                else
                {
                    if (Pmids.Length > 0 && Array.IndexOf(Pmids, 2) != -1)
                    {
                        if (PelvaVia.Catering.UIs.PublicForms.PublicClass.GetWXPaycenterBool() == true)
                        {
                            iPay = new PelvaVia.Catering.UIs.WpfPos.SettleAccounts.MobilePay.WeixinPay();
                        }
                        else
                        {
                            iPay = new PayCenter();
                        }
                    }
                    else
                    {
                        SetBtnOkBoolFalse();
                        Toast.makeText(GrdMain, Application.Current.TryFindResource("str_ThestoredidnotenableWeChatpaymentservice").ToString()).show();  //门店未启用微信支付
                        return;
                    }
                }
            }
            else
            {
                // With a fixed-type title, the code must belong to the preset type. A window
                // opened for PaymentType.WeChatpayment whose code is detected as
                // PaymentType.Alipay is refused with the correct-code toast. The implementation is
                // then chosen exactly as in the "YDZF" branch.
                PaymentType currentPaymentType = this.GetCurrentPaymentType(payCode);
                if (currentPaymentType != this.CurrentPaymentType)
                {
                    SetBtnOkBoolFalse();
                    Toast.makeText(GrdMain, Application.Current.TryFindResource("str_Pleaseenterthecorrectpaymentcode").ToString()).show(); //请输入正确的付款码
                    return;
                }

                if (currentPaymentType == PaymentType.Alipay)
                {
                    if (Pmids.Length > 0 && Array.IndexOf(Pmids, 1) != -1)
                    {
                        if (PelvaVia.Catering.UIs.PublicForms.PublicClass.GetAliPaycenterBool() == true)
                        {
                            iPay = new PelvaVia.Catering.UIs.WpfPos.SettleAccounts.MobilePay.Alipay();
                        }
                        else
                        {
                            iPay = new PayCenter();
                        }
                    }
                    else
                    {
                        
                        SetBtnOkBoolFalse();
                        Toast.makeText(GrdMain, Application.Current.TryFindResource("str_ThestoredidnotenableAlipayservice").ToString()).show();  //门店未启用支付宝支付
                        return;
                    }
                }
                else
                {
                    if (currentPaymentType == PaymentType.HMPlatformpayment || currentPaymentType == PaymentType.Wingpay || currentPaymentType == PaymentType.HeBaopayment || currentPaymentType == PaymentType.OnlineQRWechatpayment || currentPaymentType == PaymentType.OnlineQRpayment)
                    {
                        if (!(CheckPaymentType(currentPaymentType)))
                        {
                            SetBtnOkBoolFalse();
                            switch (currentPaymentType)
                            {
                                case PaymentType.HMPlatformpayment:
                                    Toast.makeText(GrdMain, Application.Current.TryFindResource("str_Thestorehasnotopenedcloudflashpaymentbusiness").ToString()).show();  //门店未开通云闪付业务
                                    break;
                                case PaymentType.Wingpay:
                                    Toast.makeText(GrdMain, Application.Current.TryFindResource("str_Thestoredidnotopenwingpaymentbusiness").ToString()).show();  //门店未开通智惠付业务
                                    break;
                                case PaymentType.HeBaopayment:
                                    Toast.makeText(GrdMain, Application.Current.TryFindResource("str_StoredoesnotopenHebaopaymentbusiness").ToString()).show();  //门店未开通和包支付业务
                                    break;
                                case PaymentType.OnlineQRpayment:
                                    Toast.makeText(GrdMain, Application.Current.TryFindResource("m_202208091514").ToString()).show();
                                    break;
                                case PaymentType.OnlineQRWechatpayment:
                                    Toast.makeText(GrdMain, Application.Current.TryFindResource("m_202208091515").ToString()).show();
                                    break;
                            }
                            return;
                        }
                    }
                    else
                    {
                        if (Pmids.Length > 0 && Array.IndexOf(Pmids, 2) != -1)
                        {
                            if (PelvaVia.Catering.UIs.PublicForms.PublicClass.GetWXPaycenterBool() == true)
                            {
                                iPay = new PelvaVia.Catering.UIs.WpfPos.SettleAccounts.MobilePay.WeixinPay();
                            }
                            else
                            {
                                iPay = new PayCenter();
                            }
                        }
                        else
                        {
                            SetBtnOkBoolFalse();
                            Toast.makeText(GrdMain, Application.Current.TryFindResource("str_ThestoredidnotenableWeChatpaymentservice").ToString()).show();  //门店未启用微信支付
                            return;
                        }
                    }
                }
            }


            // A new trade number is created only when the pay code differs from the last one
            // submitted and TradeNo is still empty. It uses the last three characters of BillNo,
            // which therefore needs at least three characters. Once set, TradeNo is reused by
            // every later attempt in this control. oldPayCode remembers the code even if the
            // payment then fails.
            if (oldPayCode != payCode)
            {
                oldPayCode = payCode;
                if (string.IsNullOrEmpty(TradeNo))
                {
                    string billRight = BillNo.Substring(BillNo.Length - 3, 3);
                    TradeNo = PelvaVia.Catering.UIs.PublicForms.PublicClass.CreateTradeNo(CurrentPaymentType, billRight);
                }
            }


            WriteLog(Application.Current.TryFindResource("str_ClickOKtoprocesspaying").ToString());
            #endregion

            // Tip handling: when a tipping model is overpaid and the two limit flags are not both
            // 1, the excess becomes chaoMoney and the PayTip dialog must confirm it; Money 100 and
            // an input of 120 gives 20. Every other case resets chaoMoney to 0, so a tip from an
            // earlier attempt does not reach PaySuccess.
            if (traNum > Money && tpaymentModel.istipping == 1)
            {

                if (Source.IsLimitMoney != 1 || tpaymentModel.automaticpayment != 1)
                {
                    chaoMoney = traNum - Money;
                    if (!CheckTip(chaoMoney))
                    {
                        this.SetBtnOkBoolFalse();
                        return;
                    }
                }
                else
                {
                    chaoMoney = 0;
                }
            }
            else
            {
                chaoMoney = 0;
            }

            // From here the guard stays set. CheckBeginPayVoid either opens the member panel or
            // starts the payment.
            CheckBeginPayVoid(traNum, payCode);

        }
        /// <summary>
        /// Checks the begin pay void.
        /// </summary>
        /// <param name="payMoney">The pay money.</param>
        /// <param name="payCode">The pay code.</param>
        private void CheckBeginPayVoid(double payMoney, string payCode)
        {
            try
            {
                // The member OpenID panel is considered only when all of these hold: PayTypeInfo
                // 1, Public.yzorwsh 1, 4 or 5, PaymentType.WeChatpayment or HYvipFoodies,
                // Public.paymentchannel 0 or 2, no member-card result panel already present, and
                // OpenIDCheckInt 0. When the panel opens, the payment is not started here, because
                // the plugin can start it through MobilePayBusinessApproachMethod. Every other
                // path calls BeginPay.
                if (PayTypeInfo == 1 && (PelvaVia.Catering.Commons.Public.yzorwsh == 1 || PelvaVia.Catering.Commons.Public.yzorwsh == 4 || PelvaVia.Catering.Commons.Public.yzorwsh == 5))
                {
                    if (CurrentPaymentType == PaymentType.WeChatpayment || CurrentPaymentType == PaymentType.HYvipFoodies)
                    {
                        if (PelvaVia.Catering.Commons.Public.paymentchannel == 0 || PelvaVia.Catering.Commons.Public.paymentchannel == 2)
                        {
                            if (!HasMemberCardPayMethod())
                            {
                                // Source.Params is cast directly here. If that throws, the catch
                                // below logs it and still starts the payment.
                                if (((MemberCardPaySourceParms)Source.Params).OpenIDCheckInt == 0)//需查找获取会员openId
                                {
                                    if (LoadAomipayFunctionPanel(payCode, PayTypeInfo, CurrentPaymentType, payMoney))
                                    {
                                        return;
                                    }
                                }

                                BeginPay(payCode, payMoney, Money, TradeNo);
                            }
                            else
                            {
                                BeginPay(payCode, payMoney, Money, TradeNo);
                            }
                        }
                        else
                        {
                            BeginPay(payCode, payMoney, Money, TradeNo);
                        }
                    }
                    else
                    {
                        BeginPay(payCode, payMoney, Money, TradeNo);
                    }
                }
                else
                {
                    BeginPay(payCode, payMoney, Money, TradeNo);
                }
            }
            catch (Exception ex)
            {
                // Errors while evaluating the conditions never block the payment. They are logged
                // and BeginPay runs as if no panel were needed.
                Api.WriteLog("CheckBeginPayVoid出错", ex.Message + ex.StackTrace);
                BeginPay(payCode, payMoney, Money, TradeNo);
            }
        }
        /// <summary>
        /// Determines whether [has member card pay method].
        /// </summary>
        /// <returns><c>true</c> if [has member card pay method]; otherwise, <c>false</c>.</returns>
        private bool HasMemberCardPayMethod()
        {
            // Looks through the source's PaymethodWrapChildren for either of the two
            // MemberCardPayResultPanel types and stops at the first match. Returns false when
            // Params is not a MemberCardPaySourceParms or the collection is null.
            bool hasMemberCardPay = false;
            MemberCardPaySourceParms paySource = Source.Params as MemberCardPaySourceParms;
            if (paySource != null && paySource.PaymethodWrapChildren != null)
            {
                foreach (object instance in paySource.PaymethodWrapChildren)
                {
                    if (instance is MemberCardPayResultPanel || instance is PelvaVia.Catering.FastFood.FastFoodControl.MemberCardPayResultPanel)
                    {
                        hasMemberCardPay = true;
                        break;
                    }
                }
            }

            return hasMemberCardPay;
        }
        /// <summary>
        /// Checks the type of the payment.
        /// </summary>
        /// <param name="CurrentPaymentType">Type of the current payment.</param>
        /// <returns><c>true</c> if XXXX, <c>false</c> otherwise.</returns>
        private bool CheckPaymentType(PaymentType CurrentPaymentType)
        {
            // Tests whether the enum's numeric value is in Pmids, with a side effect: a match
            // assigns a new PayCenter to iPay, so calling this also selects the implementation.
            // The parameter shadows the field of the same name, so the field is not changed here.
            if (Pmids.Length > 0 && Array.IndexOf(Pmids, (int)CurrentPaymentType) != -1)
            {
                iPay = new PayCenter();
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks the paymenttmp.
        /// </summary>
        /// <param name="pmt">The PMT.</param>
        /// <param name="paymenttmp">The paymenttmp.</param>
        /// <returns><c>true</c> if XXXX, <c>false</c> otherwise.</returns>
        private bool CheckPaymenttmp(PaymentType pmt, payment paymenttmp)
        {
            // Only a null model fails. The toast names the method from pmt: Alipay,
            // HMPlatformpayment, Wingpay and HeBaopayment get their own names, and every other
            // type, the OnlineQR types included, is named as WeChat payment.
            if (paymenttmp == null)
            {
                if (pmt == PaymentType.Alipay)
                {
                    Toast.makeText(GrdMain, string.Format(Application.Current.TryFindResource("str_Cantusepleasecheckifthisstoreisntopenorthisstoreisntboundorisdisabled").ToString(), Application.Current.TryFindResource("str_PaywithAliPay").ToString())).show();  //{0}无法使用，请检查是否未开通此门店，或此门店未绑定，或被禁用
                }
                else if (pmt == PaymentType.HMPlatformpayment)
                {
                    Toast.makeText(GrdMain, string.Format(Application.Current.TryFindResource("str_Cantusepleasecheckifthisstoreisntopenorthisstoreisntboundorisdisabled").ToString(), Application.Current.TryFindResource("str_Cloudflashpayment").ToString())).show();  //{0}无法使用，请检查是否未开通此门店，或此门店未绑定，或被禁用
                }
                else if (pmt == PaymentType.Wingpay)
                {
                    Toast.makeText(GrdMain, string.Format(Application.Current.TryFindResource("str_Cantusepleasecheckifthisstoreisntopenorthisstoreisntboundorisdisabled").ToString(), Application.Current.TryFindResource("str_Wingpay").ToString())).show();  //{0}无法使用，请检查是否未开通此门店，或此门店未绑定，或被禁用
                }
                else if (pmt == PaymentType.HeBaopayment)
                {
                    Toast.makeText(GrdMain, string.Format(Application.Current.TryFindResource("str_Cantusepleasecheckifthisstoreisntopenorthisstoreisntboundorisdisabled").ToString(), Application.Current.TryFindResource("str_HeBaopayment").ToString())).show();  //{0}无法使用，请检查是否未开通此门店，或此门店未绑定，或被禁用
                }
                else
                {
                    Toast.makeText(GrdMain, string.Format(Application.Current.TryFindResource("str_Cantusepleasecheckifthisstoreisntopenorthisstoreisntboundorisdisabled").ToString(), Application.Current.TryFindResource("str_WeChatpayment").ToString())).show();  //{0}无法使用，请检查是否未开通此门店，或此门店未绑定，或被禁用
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks the tip.
        /// </summary>
        /// <param name="dChaoE">The d chao e.</param>
        /// <returns><c>true</c> if XXXX, <c>false</c> otherwise.</returns>
        private bool CheckTip(double dChaoE)
        {
            // Shows the excess amount in a modal, topmost PayTip dialog and returns true only when
            // the dialog result is true. The value the dialog passes through OnSuccessed is stored
            // in checkClose and does not affect the result.
            int checkClose = 0;
            PayTip views = new PayTip(dChaoE);
            views.Topmost = true;
            views.Background.Opacity = 0.7;
            views.ShowInTaskbar = false;
            views.OnSuccessed += delegate (int close)
            {
                checkClose = close;
            };
            if (!views.ShowDialog().Value)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Begins the pay.
        /// </summary>
        /// <param name="payCode">The pay code.</param>
        /// <param name="payMoney">The pay money.</param>
        /// <param name="billtotal">The billtotal.</param>
        /// <param name="tradeNo">The trade no.</param>
        private void BeginPay(string payCode, double payMoney, double billtotal, string tradeNo)
        {
            // Dispatcher.Invoke runs these UI changes synchronously, so the wait panel, the
            // countdown and the locked inputs are in place before the worker starts. Cancel stays
            // enabled while OK is disabled.
            this.Dispatcher.Invoke(new Action(() =>
            {
                this.SpWait.Visibility = System.Windows.Visibility.Visible;
                this.GifLoad.AnimatedGIFControlLoaded(2);
                this.GifLoad.StartAnimate();
                // Fun(120) restarts the countdown. PayOrderQuery reads it through countSecond, and
                // DisTimer_Tick uses it to open the manual-confirmation panel once it drops below
                // 101.
                Fun(120);
                SpRebook.Visibility = System.Windows.Visibility.Hidden;
                SpBtn.Visibility = System.Windows.Visibility.Collapsed;
                GrdMain.Visibility = System.Windows.Visibility.Collapsed;
                txtPayCode.IsReadOnly = true;
                txtPayCode.Focusable = false;
                btnOk.IsEnabled = false;
                btnCancel.IsEnabled = true;
                txtMoney.IsReadOnly = true;
                txtMoney.Focusable = false;
            }));
            // The asynchronous delegate runs Pay on a thread-pool thread and calls EndPay when Pay
            // finishes. That is why Pay and PayOrderQuery reach the UI only through
            // Dispatcher.Invoke. goods_tag is read from Source when the call starts.
            DoPayAsync payAsync = new DoPayAsync(this.Pay);
            payAsync.BeginInvoke(payCode, payMoney, billtotal, tradeNo, this.GoodsInfo, Source.goods_tag, new AsyncCallback(EndPay), payAsync);
        }
        /// <summary>
        /// Ends the pay.
        /// </summary>
        /// <param name="ar">The ar.</param>
        private void EndPay(IAsyncResult ar)
        {
            ((DoPayAsync)ar.AsyncState).EndInvoke(ar);
            // This callback runs on the worker thread after EndInvoke, which rethrows any
            // exception from Pay before these UI updates. Inputs are unlocked again, with the
            // amount editable only in "YDZF" mode. BtnOkBool is not reset here.
            this.Dispatcher.Invoke(new Action(() =>
            {
                this.btnOk.IsEnabled = true;
                if (LblTitle.Tag.ToString() == "YDZF")
                {
                    this.txtMoney.IsReadOnly = false;
                    this.txtMoney.Focusable = true;
                }
                this.txtPayCode.Focusable = true;
                this.txtPayCode.IsReadOnly = false;
                this.btnCancel.IsEnabled = true;
                this.txtPayCode.Focus();
            }));
        }
        /// <summary>
        /// Pays the specified pay code.
        /// </summary>
        /// <param name="payCode">The pay code.</param>
        /// <param name="payMoney">The pay money.</param>
        /// <param name="billtotal">The billtotal.</param>
        /// <param name="tradeNo">The trade no.</param>
        private void Pay(string payCode, double payMoney, double billtotal, string tradeNo, List<GoodInfo> goods, string goods_tag)
        {
            bool paid = false;
            string msg = string.Empty;
            string code = string.Empty;
            string outBillNo = "";
            // The outgoing bill reference is the bill number for settlement (PayTypeInfo 0 or 1)
            // and the member card for any other value. PayOrderQuery receives the same reference,
            // and BeginRebook applies the same rule.
            if(PayTypeInfo==1|| PayTypeInfo == 0)//结算支付
            {
                outBillNo = BillNo;
            }
            else//会员充值
            {
                outBillNo = MemberCard;
            }
            WriteLog(Application.Current.TryFindResource("str_PaymentprocessestradeNo").ToString() + tradeNo + "payMoney=" + payMoney);
            // AlipayPrice is capped at the amount being paid, and -1 also means the full amount.
            // With payMoney 80, a price of 100 becomes 80 and -1 becomes 80, while 50 stays 50.
            // The field itself is changed, so the cap carries into later attempts.
            if (AlipayPrice > payMoney)
            {
                AlipayPrice = payMoney;
            }
            if (AlipayPrice == -1)
            {
                AlipayPrice = payMoney;
            }
            // A false result selects the next step by its code. SYSTEMERROR, BANKERROR, USERPAYING
            // and any unrecognised code are followed by polling. CLOSED, NOTPAY and BUSINESSFAILED
            // go straight to the failure report. The call writes receipt_amount directly through
            // its out parameter.
            if (!iPay.Pay(payCode, tradeNo, outBillNo, PayTypeInfo, payMoney, billtotal, AlipayPrice, goods, goods_tag, out msg, out code, out this.receipt_amount))
            {
                bool isPayOrderQuery = false;
                if (code == "SYSTEMERROR" || code == "BANKERROR")
                {
                    isPayOrderQuery = true;
                }
                else
                {
                    if (code == "USERPAYING")
                    {
                        isPayOrderQuery = true;
                    }
                    // 弹出其它错误提示框
                    else if (code == "CLOSED")
                    {
                        msg = Application.Current.TryFindResource("str_Transactiontimedoutordercancelled").ToString();//交易超时，订单已取消
                    }
                    else if (code == "NOTPAY")
                    {
                        msg = Application.Current.TryFindResource("str_Usercancelspayment").ToString();//会员已取消支付
                    }
                    else if (code == "BUSINESSFAILED")//支付宝业务处理失败，请重新操作
                    {
                        msg = Application.Current.TryFindResource("str_Alipayprocessingfailedpleasetryagain").ToString();;
                    }
                    else
                    {
                        WriteLog("Pay" + code + msg);
                        isPayOrderQuery = true;
                    }
                }
                if (isPayOrderQuery)
                {
                    // The amount goes to the query in cents: payMoney 12.34 is rounded to 12.34,
                    // multiplied to about 1234 and converted with rounding to 1234. A result of 0
                    // counts as paid; other results only set msg.
                    int nRet = this.PayOrderQuery(tradeNo, outBillNo, PayTypeInfo, Convert.ToInt32((System.Math.Round(payMoney, 2) * 100)), CurrentPaymentType, out msg, out code);
                    switch (nRet)
                    {
                        case 0:
                            paid = true;
                            break;
                        case 1:
                            msg = Application.Current.TryFindResource("str_Paymentprocessingpleasetryagainlater").ToString();//支付处理中，请稍后重试
                            break;
                        case 2:
                            msg = Application.Current.TryFindResource("str_Paymentcancellationwassuccessful").ToString();//支付撤销成功
                            break;
                        case 3:
                            msg = Application.Current.TryFindResource("str_Paymentcancellationfailed").ToString();//支付撤销失败
                            break;
                        case -1:
                            msg = Application.Current.TryFindResource("str_Ifwithdrawpaymentfailedpleaseconfirmthatthepaymentcodeiscorrectortimedout").ToString();//如果撤销支付失败,请确认支付码是否正确,或已超时
                            break;
                    }
                }
                else
                {
                    WriteLog("Pay isPayOrderQuery=false 支付失败");
                    // Immediate failure: on the UI thread the window is closed and a cancelled
                    // result carrying the retry message goes to the host.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        PaySuccessfulResultInfo resultInfotmp = new PaySuccessfulResultInfo();
                        resultInfotmp.PaymentType = this.CurrentPaymentType;
                        resultInfotmp.PayMoney = Money;
                        resultInfotmp.IsCancel = true;
                        resultInfotmp.TradeNo = TradeNo;
                        resultInfotmp.StoredPay = Convert.ToInt32(receipt_amount * 100);
                        resultInfotmp.PayMsg = Application.Current.TryFindResource("str_Failedtopaypleasetryagain").ToString();//支付失败,请重试！
                        if (this.Parent != null)
                        {
                            GifLoad.StopAnimate();
                            ((this.Parent as Grid).Parent as Window).Close();
                        }
                        this.OnPaySuccessful(this.Source, new PaySuccessfulEventArgs(resultInfotmp));
                    }));
                }
            }
            else
            {
                paid = true;
            }
            // A direct success and a query result of 0 both end in PaySuccess with the amount
            // actually entered.
            if (paid)
            {
                this.PaySuccess(payMoney);
            }
        }
        /// <summary>
        /// Pays the order query.
        /// </summary>
        /// <param name="tradeNo">The trade no.</param>
        /// <param name="outBillNo">The out bill no.</param>
        /// <param name="payTypeInfo">The pay type information.</param>
        /// <param name="Paytotalfee">The paytotalfee.</param>
        /// <param name="currentPaymentType">Type of the current payment.</param>
        /// <param name="msg">The MSG.</param>
        /// <param name="code">The code.</param>
        /// <returns>System.Int32.</returns>
        private int PayOrderQuery(string tradeNo, string outBillNo, int payTypeInfo, int Paytotalfee, PaymentType currentPaymentType, out string msg, out string code)
        {
            // Polls the order state. Each pass first honours IsStopQuery, then sleeps 1 s, then 3
            // s, and 5 s on every later pass. The pass with a == 23 never queries, so at most 23
            // queries happen, the last after about 109 s, and the loop ends by about 114 s. A
            // countSecond of 7 or below ends it earlier as closed.
            msg = code = string.Empty;

            bool isPaySuccess = false;
            bool isPayReverse = false;
            bool isPayClosed = false;
            bool isPayError = false;
            for (int a = 0; a < 24; a++)
            {
                if (this.IsStopQuery)
                {
                    break;
                }
                // isPayReverse is cleared at the top of every pass, so only a flag set by the
                // current pass can survive a break in that same pass.
                isPayReverse = false;
                if (a == 0)
                {
                    System.Threading.Thread.Sleep(1000);
                }
                else if (a == 1)
                {
                    System.Threading.Thread.Sleep(3000);
                }
                else
                {
                    System.Threading.Thread.Sleep(5000);
                }
                // countSecond is the UI countdown started by Fun(120). A reading of 7 or below
                // marks the trade closed without another query.
                if (this.countSecond <= 7)
                {
                    WriteLog(Application.Current.TryFindResource("str_Thetransactionqueryendsin120secondsandtheorderhasexpired").ToString() + tradeNo);
                    msg = Application.Current.TryFindResource("str_Transactionclosed").ToString();
                    isPayClosed = true;
                    break;
                }
                else if (a == 23)
                {
                    WriteLog(string.Format(Application.Current.TryFindResource("str_0queries1").ToString(), a + 1, tradeNo));
                    msg = Application.Current.TryFindResource("str_Transactionclosed").ToString();
                    isPayClosed = true;
                    break;
                }
                string tradeState;
                double tradeTotalMoney = 0;
                // A successful query reports tradeState. SUCCESS ends as paid, USERPAYING keeps
                // polling, and an empty state sets isPayReverse and keeps polling. CLOSED or
                // NOTPAY mark the trade closed. Any other state takes its message from
                // GetWinxinTradeStateMessage and ends in the generic failure. The query also
                // writes receipt_amount directly.
                if (this.iPay.PayOrderQuery(tradeNo, outBillNo, payTypeInfo, Paytotalfee, currentPaymentType, out msg, out code, out tradeState, out isPayError, out this.receipt_amount, out tradeTotalMoney))
                {
                    WriteLog(string.Format("第{0}次查询:[{1}],结果{2}/{3}", a + 1, tradeNo, msg, tradeState));
                    if (tradeState == "SUCCESS")
                    {
                        isPaySuccess = true;
                        break;
                    }
                    else if (tradeState == "USERPAYING")
                    {
                        msg = Application.Current.TryFindResource("str_Userispaying").ToString();
                        continue;
                    }
                    else if (string.IsNullOrEmpty(tradeState))
                    {
                        isPayReverse = true;
                        continue;
                    }
                    else if (tradeState == "CLOSED" || tradeState == "NOTPAY")
                    {
                        msg = Application.Current.TryFindResource("str_Transactionclosed").ToString();
                        isPayClosed = true;
                        break;
                    }
                    else
                    {
                        msg = PelvaVia.Catering.UIs.PublicForms.PublicClass.GetWinxinTradeStateMessage(tradeState);
                        WriteLog("Api.GetWinxinTradeStateMessage(tradeState)" + tradeState + msg);
                        break;
                    }
                }
                else
                {
                    // A failed query keeps polling. The exception is code ORDERNOTEXIST without
                    // isPayError, which ends the loop with the not-exist message and leads to the
                    // generic failure. isPayError keeps the value from the latest query and is
                    // checked after the loop.
                    if (!isPayError)
                    {
                        if (code == "ORDERNOTEXIST")
                        {
                            WriteLog(string.Format("第{0}次查询:[{1}],结果{2}/{3}", a + 1, tradeNo, msg, tradeState));
                            msg = Application.Current.TryFindResource("str_Thisordernumberdoesnotexist").ToString();//订单号不存在
                            break;
                        }
                    }
                }
            }
            // After the loop the outcomes are taken in a fixed order: stop request (-1), success
            // (0), reversal (2 or 3), payment error panel (-1), closed trade (-1), and finally a
            // generic failure (-1).
            if (IsStopQuery)
            {
                WriteLog(Application.Current.TryFindResource("str_Transactioninquiryterminated").ToString());
                return -1;
            }
            if (isPaySuccess)
            {
                WriteLog("交易查询isPaySuccess=true支付成功");
                return 0;
            }
            // Reversal: after a 5 s pause, up to three PayRefund attempts are made, each preceded
            // by another 5 s. A PayCenter implementation receives a freshly created trade number
            // as the refund number; other implementations receive the original one. SYSTEMERROR
            // stops retrying and asks for a confirming query, recall "N" stops without one, and a
            // third plain failure also asks for one.
            if (isPayReverse)
            {
                WriteLog("交易查询返回状态为空,isPayReverse=true发起撤销");
                System.Threading.Thread.Sleep(5000);
                bool isPayReverseSuccess = false;
                bool isPayReverseShow = false;
                for (int b = 0; b < 3; b++)
                {
                    isPayReverseSuccess = false;
                    System.Threading.Thread.Sleep(5000);
                    string resultCode;
                    string recall = string.Empty;
                    // The refund is sent with the original trade number, the amount in cents
                    // twice, and BillNo rather than outBillNo. Like the queries, it writes
                    // receipt_amount directly.
                    if (this.iPay.PayRefund(tradeNo, Paytotalfee, this.iPay is PayCenter ? PelvaVia.Catering.UIs.PublicForms.PublicClass.CreateTradeNo(CurrentPaymentType, BillNo.Substring(BillNo.Length - 3, 3)) : tradeNo, Paytotalfee, BillNo, payTypeInfo, currentPaymentType, out msg, out code, out resultCode, out recall, out this.receipt_amount, false))
                    {
                        WriteLog(string.Format(Application.Current.TryFindResource("str_Revoked0timesandrevokedsuccessfully").ToString(), b + 1));
                        msg = Application.Current.TryFindResource("str_Paymentcancellationwassuccessful").ToString();
                        isPayReverseSuccess = true;
                        break;
                    }
                    else
                    {
                        if (code == "SYSTEMERROR")
                        {
                            isPayReverseShow = true;
                            break;
                        }
                        else if (recall == "N")
                        {
                            break;
                        }
                        if (b == 2)
                        {
                            isPayReverseShow = true;
                        }
                    }
                }
                // When the refund did not succeed but a confirming query is wanted, up to three
                // queries follow after 1 s, 3 s and 5 s. Any answered query whose state is not
                // "PAYERROR" counts as a successful reversal, and its state message is put in
                // front of msg. Unanswered queries move on to the next try.
                if (!isPayReverseSuccess && isPayReverseShow)
                {
                    for (int c = 0; c < 3; c++)
                    {
                        if (c == 0)
                        {
                            System.Threading.Thread.Sleep(1000);
                        }
                        else if (c == 1)
                        {
                            System.Threading.Thread.Sleep(3000);
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(5000);
                        }
                        string tradeList;
                        double totalFee = 0;
                        if (this.iPay.PayOrderQuery(tradeNo, outBillNo, payTypeInfo, Paytotalfee, currentPaymentType, out msg, out code, out tradeList, out isPayError, out this.receipt_amount, out totalFee))
                        {
                            if (tradeList != "PAYERROR")
                            {
                                msg = PelvaVia.Catering.UIs.PublicForms.PublicClass.GetWinxinTradeStateMessage(tradeList) + msg;
                                WriteLog(string.Format(Application.Current.TryFindResource("str_TransactionQuery01").ToString(), tradeList, msg));
                                isPayReverseSuccess = true;
                                break;
                            }
                            continue;
                        }
                    }
                }
                // 2 means the reversal succeeded or was confirmed; 3 means it failed.
                if (isPayReverseSuccess)
                {
                    return 2;
                }
                return 3;
            }
            // A payment error from the last query shows the fail panel on the UI thread and
            // focuses LblWZF. The window stays open and nothing is sent to the host here.
            if (isPayError)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.GrdFail.Visibility = System.Windows.Visibility.Visible;
                    this.SpWait.Visibility = System.Windows.Visibility.Collapsed;
                    this.GifLoad.StopAnimate();
                    this.LblWZF.Focus();
                }));
                return -1;
            }
            // A closed trade is reported as not cancelled, with a repay message. If the countdown
            // has already reached 0, the fail panel is shown instead. Otherwise the window closes
            // and the host receives the result. With no parent, nothing is shown.
            if (isPayClosed)
            {
                WriteLog("isPayClosed=true 交易已关闭,请重新支付");
                PaySuccessfulResultInfo resultInfo = new PaySuccessfulResultInfo();
                resultInfo.IsCancel = false;
                resultInfo.PayMsg = Application.Current.TryFindResource("str_Paymentfailedpleaserepay").ToString();//交易已关闭,请重新支付
                if (this.Parent != null)
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        if (countSecond <= 0)
                        {
                            this.SpWait.Visibility = System.Windows.Visibility.Hidden;
                            this.GrdFail.Visibility = System.Windows.Visibility.Visible;
                            this.GifLoad.StopAnimate();
                            this.LblWZF.Focus();
                        }
                        else
                        {
                            this.GifLoad.StopAnimate();
                            ((this.Parent as Grid).Parent as Window).Close();
                            this.OnPaySuccessful(this.Source, new PaySuccessfulEventArgs(resultInfo));
                        }
                    }));
                }
                return -1;
            }
            // Generic failure, reached after any other break: the window closes and the host
            // receives a not-cancelled result with the repay message.
            this.Dispatcher.Invoke(new Action(() =>
            {
                WriteLog(Application.Current.TryFindResource("str_Paymentfailedpleaserepay").ToString());
                if (this.Parent != null)
                {
                    PaySuccessfulResultInfo resultInfo = new PaySuccessfulResultInfo();
                    resultInfo.IsCancel = false;
                    resultInfo.PayMsg = Application.Current.TryFindResource("str_Paymentfailedpleaserepay").ToString();
                    if (this.Parent != null)
                    {
                        GifLoad.StopAnimate();
                        ((this.Parent as Grid).Parent as Window).Close();
                    }
                    this.OnPaySuccessful(this.Source, new PaySuccessfulEventArgs(resultInfo));
                }
            }));
            return -1;
        }
        /// <summary>
        /// Paysuccesses the specified pay money.
        /// </summary>
        /// <param name="payMoney">The pay money.</param>
        private void PaySuccess(double payMoney)
        {
            // The success result uses payMoney, which can exceed Money by the confirmed tip
            // recorded in gratuity. StoredPay is taken from the receipt_amount written by the iPay
            // calls, in cents. BuluFlag 0 marks a normal payment, unlike the re-entry path.
            // Dispatcher.Invoke rethrows exceptions from the delegate, so failures inside are
            // logged by the catch.
            try
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    if (this.OnPaySuccessful != null)
                    {
                        PaySuccessfulResultInfo resultInfo = new PaySuccessfulResultInfo();
                        resultInfo.PaymentType = this.CurrentPaymentType;
                        resultInfo.PayMoney = payMoney;
                        resultInfo.IsCancel = false;
                        resultInfo.TradeNo = TradeNo;
                        resultInfo.StoredPay = Convert.ToInt32(receipt_amount * 100);
                        resultInfo.BuluFlag = 0;
                        resultInfo.gratuity = chaoMoney;

                        if (this.Parent != null)
                        {
                            GifLoad.StopAnimate();
                            ((this.Parent as Grid).Parent as Window).Close();
                        }
                        this.OnPaySuccessful(this.Source, new PaySuccessfulEventArgs(resultInfo));
                    }
                }));
            }
            catch (Exception ex)
            {
                WriteLog("paysuccess出错" + ex.StackTrace + ex.Message + ex.TargetSite);
            }
        }

        /// <summary>
        /// Gets the type of the current payment.
        /// </summary>
        /// <param name="payCode">The pay code.</param>
        /// <returns>PaymentType.</returns>
        private PaymentType GetCurrentPaymentType(string payCode)
        {
            // Type detection is delegated entirely to PaymentHelper.GetPaymentTypeByTradeNo on the
            // raw code text. BtnOk_Click calls this twice per click, both times with the same
            // code.
            return PelvaVia.Catering.WpfControls.PaymentHelper.GetPaymentTypeByTradeNo(payCode);
        }

        #region 先付后补处理
        /// <summary>
        /// Handles the MouseDown event of the SpRebook control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void SpRebook_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // The re-entry image button acts on its Tag, compared with localised resource text.
            // The return text opens the manual confirmation form. The re-record text opens the
            // re-entry grid and hides the main grid. The shutdown text cancels through
            // BtnCancelRebook_Click when the control has a parent. ImgOpenGuide_MouseDown sets the
            // return text.
            if (ImgRebook.Tag.ToString() == Application.Current.TryFindResource("str_Return").ToString())//"返回"
            {
                SpGuid.Visibility = System.Windows.Visibility.Collapsed;
                SpRebook.Visibility = System.Windows.Visibility.Hidden;
                LblTitle.Content = Application.Current.TryFindResource("str_Manualconfirmationpayment").ToString();//手动确认已支付
                LblTitle.BorderThickness = new Thickness(0, 0, 0, 1);
                GrdRebookVisible();
            }
            else if (ImgRebook.Tag.ToString() == Application.Current.TryFindResource("str_Rerecord").ToString())//"重录"
            {
                SpRebook.Visibility = System.Windows.Visibility.Hidden;
                GrdRebookVisible();
                WriteLog(Application.Current.TryFindResource("str_Rerecord").ToString());
                GrdMain.Visibility = System.Windows.Visibility.Hidden;
                txtRerecord.Visibility = System.Windows.Visibility.Collapsed;
            }
            else if (ImgRebook.Tag.ToString() == Application.Current.TryFindResource("str_Shutdown").ToString())//"关闭"
            {
                if (this.Parent != null)
                {
                    BtnCancelRebook_Click(null, null);
                }
            }
        }
        /// <summary>
        /// Grdrebooks the visible.
        /// </summary>
        private void GrdRebookVisible()
        {
            // Shows the re-entry grid and moves focus to the order number box. Any exception is
            // ignored.
            try
            {
                GrdRebook.Visibility = Visibility.Visible;
                TxtPayTradeNo.Focus();
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Funs the specified count second tmp.
        /// </summary>
        /// <param name="countSecondTmp">The count second tmp.</param>
        public void Fun(int countSecondTmp)
        {
            // Restarts the countdown: the old timer is stopped and a new one-second timer gets
            // exactly one Tick handler. Repeated calls (120 from BeginPay, 10 from BeginRebook)
            // therefore never stack handlers. countSecond is set before Start, so the first tick
            // shows the full value.
            disTimer.Stop();
            disTimer = new DispatcherTimer();
            disTimer.Interval = new TimeSpan(0, 0, 0, 1);
            disTimer.Tick += new EventHandler(DisTimer_Tick);
            countSecond = countSecondTmp;
            disTimer.Start();
        }
        /// <summary>
        /// Distimer the tick.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void DisTimer_Tick(object sender, EventArgs e)
        {
            // Runs each second on the dispatcher that created the timer. At 0 the timer stops and
            // the label clears. Below 101 the manual-confirmation panel SpSdqr is shown, unless a
            // re-entry is running. Starting from 120, the label reads 120 on the first tick and
            // the panel appears on the 21st tick, when countSecond is 100.
            if (countSecond == 0)
            {
                disTimer.Stop();
                LblDjs.Content = "";
                return;
            }
            else if (countSecond < 101)
            {
                // The tick already runs on this dispatcher, so the invoked action executes
                // immediately. The panel is shown only if it is not already visible, and LblWZFs
                // receives focus.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    if (this.SpSdqr.Visibility != Visibility.Visible)
                    {
                        if (!RebookBool)
                        {
                            this.SpSdqr.Visibility = Visibility.Visible;
                            LblWZFs.Focus();
                        }

                    }
                }));

            }
            // The label shows the current value before it is decremented. PayOrderQuery's checks
            // against 7 and 0 therefore see a number one below the value last displayed.
            if (LblDjs.Dispatcher.CheckAccess())
            {
                LblDjs.Content = countSecond;
                countSecond = countSecond - 1;
            }
            else
            {
                LblDjs.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    LblDjs.Content = countSecond;
                    countSecond = countSecond - 1;
                }));
            }
        }
        /// <summary>
        /// Handles the Click event of the BtnCancelRebook control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void BtnCancelRebook_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Cancels the re-entry. A result with only IsCancel set goes to the host, and
            // RebookBool is cleared so the countdown may show the confirmation panel again. The
            // window closes first when the control has a parent.
            PaySuccessfulResultInfo resultInfo = new PaySuccessfulResultInfo();
            resultInfo.IsCancel = true;
            RebookBool = false;
            if (this.Parent != null)
            {
                WriteLog(Application.Current.TryFindResource("str_Canceledthererecord").ToString());
                GifLoad.StopAnimate();
                ((this.Parent as Grid).Parent as Window).Close();
            }
            this.OnPaySuccessful(this.Source, new PaySuccessfulEventArgs(resultInfo));
        }
        /// <summary>
        /// Handles the Click event of the BtnOKRebook control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void BtnOKRebook_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // The OK button works in two steps keyed on RebookTips. On the first press the order
            // number is looked up and checked, the amount and method name are shown in RebookTips,
            // and the method returns. On the second press, with the tips visible, the amount rules
            // are applied and the re-entry starts.
            if (RebookTips.Visibility != Visibility.Visible)
            {
                //检查
                if (string.IsNullOrEmpty(TxtPayTradeNo.Text.ToString()))
                {
                    Toast.makeText(GrdRebook, Application.Current.TryFindResource("str_Pleasescanthecodeorenterthemerchantordernumber").ToString()).show(); //请扫描付款码或输入商家订单号
                    return;
                }
                else
                {
                    // getPrePayInfoVoid replaces the typed text with the looked-up bizOrderNo and
                    // resets CurrentPaymentType, so the comparisons below use the looked-up
                    // number.
                    if (!getPrePayInfoVoid())
                    {
                        return;
                    }
                    // buluflag records which check applied. It is 1 when this control already
                    // holds a TradeNo, which the number must equal exactly. It is 2 otherwise, and
                    // PublicClass.CheckTradeNo then checks the number against the payment type,
                    // bill time and bill number.
                    if (!string.IsNullOrEmpty(TradeNo))
                    {
                        buluflag = 1;
                        if (TxtPayTradeNo.Text.ToString() != TradeNo)
                        {
                            Toast.makeText(GrdRebook, Application.Current.TryFindResource("str_Pleaseenterthecorrectmerchantordernumber").ToString()).show(); //请输入正确的商家订单号
                            return;
                        }
                    }
                    else
                    {
                        buluflag = 2;
                        if (!PelvaVia.Catering.UIs.PublicForms.PublicClass.CheckTradeNo(TxtPayTradeNo.Text.ToString(), CurrentPaymentType, BillTime, BillNo))
                        {
                            Toast.makeText(GrdRebook, Application.Current.TryFindResource("str_Pleaseenterthecorrectmerchantordernumber").ToString()).show(); //请输入正确的商家订单号
                            return;
                        }
                    }
                }
            }
            // The amount always comes from the lookup result, not from a typed value. A payment
            // model must exist for the possibly updated CurrentPaymentType.
            double dJe = getPayMoney();
            payment tpaymentModel = PelvaVia.Catering.WpfControls.PaymentHelper.GetPaymentListsForSettleAccounts(CurrentPaymentType, BasicsStaticInformationClass.PaymentListsForSettleAccounts);
            if (!this.CheckPaymenttmp(CurrentPaymentType, tpaymentModel))
            {
                return;
            }
            if (RebookTips.Visibility != Visibility.Visible)
            {
                // The first press ends here, showing the amount with two decimals, so 23.5 is
                // shown as "23.50".
                lblJeRebook.Content = dJe.ToString("f2");
                lblPayName.Content = string.Format(Application.Current.TryFindResource("str_Supplementaryamount").ToString(), tpaymentModel.pmname);
                RebookTips.Visibility = Visibility.Visible;
                return;
            }
            else
            {
                RebookTips.Visibility = Visibility.Collapsed;
                // Second press: the same overpayment rules as in BtnOk_Click apply to the
                // looked-up amount, with the toasts shown on the re-entry grid.
                if (Source.IsLimitMoney != 1 || tpaymentModel.automaticpayment != 1)
                {
                    if (dJe > Money && tpaymentModel.istipping == 0)
                    {
                        Toast.makeText(GrdRebook, Application.Current.TryFindResource("str_Thepaymentamountcannotbegreaterthantheoutstandingamount").ToString()).show(); //支付金额不能大于未支付金额
                        return;
                    }
                }
                if (dJe > Money && tpaymentModel.istipping == 1 && cateringType == 2)
                {
                    Toast.makeText(GrdRebook, Application.Current.TryFindResource("str_Thepaymentamountcannotbegreaterthantheoutstandingamount").ToString()).show(); //支付金额不能大于未支付金额
                    return;
                }

                if (dJe <= 0)
                {
                    Toast.makeText(GrdRebook, Application.Current.TryFindResource("str_Thepaymentamountmustbegreaterthan0").ToString()).show(); //支付金额必须大于0
                    return;
                }

                // Tip: a looked-up 110 against Money 100 on a tipping model asks to confirm 10.
                // Declining leaves the tips hidden and starts nothing.
                if (dJe > Money && tpaymentModel.istipping == 1)
                {
                    if (Source.IsLimitMoney != 1 || tpaymentModel.automaticpayment != 1)
                    {
                        chaoMoney = dJe - Money;
                        if (!CheckTip(chaoMoney))
                        {
                            return;
                        }
                    }
                    else
                    {
                        chaoMoney = 0;
                    }

                }
                else
                {
                    chaoMoney = 0;
                }
            }
            // RebookBool keeps the countdown from opening the manual-confirmation panel while the
            // re-entry check runs.
            RebookBool = true;

            // The looked-up amount is sent in cents, so 23.5 becomes 2350. The bill-or-card
            // reference follows the same rule as Pay.
            BeginRebook(TxtPayTradeNo.Text.Trim().ToString(), (PayTypeInfo == 1 || PayTypeInfo == 0) ? BillNo : MemberCard, PayTypeInfo, Convert.ToInt32(getPayMoney() * 100), CurrentPaymentType, buluflag);
        }
        /// <summary>
        /// Looks up the typed number through PrePayInfoService and keeps the response in
        /// getPrePayInfoCls for getPayMoney. Only code "0" with a non-empty list succeeds: the
        /// first entry's bizOrderNo replaces the text and determines CurrentPaymentType. Any other
        /// response shows a toast, using the service's own msg when the code is not "0". Exceptions
        /// are logged. All of these return false.
        /// </summary>
        private bool getPrePayInfoVoid()
        {
            bool msgSuccess = false;
            try
            {
                getPrePayInfoCls = new PelvaVia.Catering.Service.Payment.PrePayInfoService().getPrePayInfo(TxtPayTradeNo.Text.ToString(), "", true);
                if (getPrePayInfoCls != null)
                {
                    if (getPrePayInfoCls.code == "0")
                    {
                        if (getPrePayInfoCls.list != null && getPrePayInfoCls.list.Count > 0)
                        {
                            TxtPayTradeNo.Text = getPrePayInfoCls.list[0].bizOrderNo;
                            CurrentPaymentType = PelvaVia.Catering.UIs.PublicForms.PublicClass.getPaymentType(TxtPayTradeNo.Text.ToString());
                            msgSuccess = true;
                            return msgSuccess;
                        }
                        else
                        {
                            Toast.makeText(GrdRebook, Application.Current.TryFindResource("str_Pleaseenterthecorrectmerchantordernumber").ToString()).show(); //请输入正确的商家订单号
                            return msgSuccess;
                        }
                    }
                    else
                    {
                        Toast.makeText(GrdRebook, getPrePayInfoCls.msg).show();
                        return msgSuccess;
                    }
                }
                else
                {
                    Toast.makeText(GrdRebook, Application.Current.TryFindResource("str_Pleaseenterthecorrectmerchantordernumber").ToString()).show(); //请输入正确的商家订单号
                    return msgSuccess;
                }
            }
            catch (System.Exception ex)
            {
                Api.WriteLog("getPrePayInfoVoid出错:", ex.Message + ex.StackTrace);
                return msgSuccess;
            }
        }

        /// <summary>
        /// Amount of the first lookup entry, rounded to two places with midpoints away from zero.
        /// Returns 0 when the stored response has no entries, which the positive-amount check then
        /// rejects.
        /// </summary>
        private double getPayMoney()
        {
            double payMoney = 0;
            if ((getPrePayInfoCls != null) && (getPrePayInfoCls.list != null && getPrePayInfoCls.list.Count > 0))
            {
                payMoney = Math.Round(getPrePayInfoCls.list[0].amount, 2, MidpointRounding.AwayFromZero);
            }
            return payMoney;
        }

        /// <summary>
        /// First lookup entry's bizOrderNo, or an empty string when the stored response has no
        /// entries.
        /// </summary>
        private string getbizOrderNo()
        {
            string d = "";
            if ((getPrePayInfoCls != null) && (getPrePayInfoCls.list != null && getPrePayInfoCls.list.Count > 0))
            {
                d = getPrePayInfoCls.list[0].bizOrderNo;
            }
            return d;
        }
        /// <summary>
        /// Begins the rebook.
        /// </summary>
        /// <param name="tradeNo">The trade no.</param>
        /// <param name="outBillNo">The out bill no.</param>
        /// <param name="payTypeInfo">The pay type information.</param>
        /// <param name="Paytotalfee">The paytotalfee.</param>
        /// <param name="currentPaymentType">Type of the current payment.</param>
        /// <param name="buluflag">The buluflag.</param>
        private void BeginRebook(string tradeNo, string outBillNo, int payTypeInfo, int Paytotalfee, PaymentType currentPaymentType, int buluflag)
        {
            // Shows the wait animation, hides the re-entry grid and restarts the countdown at 10
            // seconds. Because RebookBool is already true, the countdown only shows the seconds.
            // CheckRebook then runs through an asynchronous delegate, and EndRebook only completes
            // the call.
            this.Dispatcher.Invoke(new Action(() =>
            {
                this.GifLoad.AnimatedGIFControlLoaded(2);
                this.GifLoad.StartAnimate();
                this.SpWait.Visibility = System.Windows.Visibility.Visible;
                GrdRebook.Visibility = System.Windows.Visibility.Hidden;
                SpRebook.Visibility = System.Windows.Visibility.Collapsed;
                Fun(10);
            }));
            DoRebookAsync payAsync = new DoRebookAsync(this.CheckRebook);
            payAsync.BeginInvoke(tradeNo, outBillNo, payTypeInfo, Paytotalfee, currentPaymentType, buluflag, new AsyncCallback(EndRebook), payAsync);
        }
        /// <summary>
        /// Ends the rebook.
        /// </summary>
        /// <param name="ar">The ar.</param>
        private void EndRebook(IAsyncResult ar)
        {
            ((DoRebookAsync)ar.AsyncState).EndInvoke(ar);
        }
        /// <summary>
        /// Checks the rebook.
        /// </summary>
        /// <param name="tradeNo">The trade no.</param>
        /// <param name="outBillNo">The out bill no.</param>
        /// <param name="payTypeInfo">The pay type information.</param>
        /// <param name="Paytotalfee">The paytotalfee.</param>
        /// <param name="currentPaymentType">Type of the current payment.</param>
        /// <param name="buluflag">The buluflag.</param>
        private void CheckRebook(string tradeNo, string outBillNo, int payTypeInfo, int Paytotalfee, PaymentType currentPaymentType, int buluflag)
        {
            List<CouponInfo> couponModelsyjloc = new List<CouponInfo>();
            string msg = "";
            string code = "";
            CheckCouponCodeSearch couponCodeSearch = new CheckCouponCodeSearch();
            // Although started on a worker thread, the whole check runs inside Dispatcher.Invoke
            // on the UI thread, including the query call. Toasts and StopFun can therefore touch
            // controls directly, and the worker only waits for the check to finish.
            this.Dispatcher.Invoke(new Action(() =>
            {
                string tradeState;
                double tradeTotalMoney = 0;
                Boolean isPayError;
                // iPay is chosen again because the looked-up order may belong to a different type.
                // Alipay and WeChat payment follow the same pay-center flags as BtnOk_Click; every
                // other type uses PayCenter.
                if (CurrentPaymentType == PaymentType.Alipay)
                {
                    if (PelvaVia.Catering.UIs.PublicForms.PublicClass.GetAliPaycenterBool() == true)
                    {
                        iPay = new  PelvaVia.Catering.UIs.WpfPos.SettleAccounts.MobilePay.Alipay();
                    }
                    else
                    {
                        iPay = new PayCenter();
                    }
                }
                else if (CurrentPaymentType == PaymentType.WeChatpayment)
                {
                    if (PelvaVia.Catering.UIs.PublicForms.PublicClass.GetWXPaycenterBool() == true)
                    {
                        iPay = new PelvaVia.Catering.UIs.WpfPos.SettleAccounts.MobilePay.WeixinPay();
                    }
                    else
                    {
                        iPay = new PayCenter();
                    }
                }
                else
                {
                    iPay = new PayCenter();
                }
                if (this.iPay.PayOrderQuery(tradeNo, outBillNo, payTypeInfo, Paytotalfee, currentPaymentType, out msg, out code, out tradeState, out isPayError, out this.receipt_amount, out tradeTotalMoney))
                {
                    WriteLog(string.Format("查询:[{0}],结果{1}/{2}", tradeNo, msg, tradeState));
                    if (tradeState == "SUCCESS")
                    {
                        // A successful trade must match the re-entered amount. A query total of
                        // 23.50 against a Paytotalfee of 2350 compares 23.50 with 23.50 and
                        // passes. A total of 23.40 would show the wrong-amount toast, and StopFun
                        // returns the user to the re-entry grid.
                        if (Math.Round(tradeTotalMoney, 2, MidpointRounding.AwayFromZero) != Math.Round(Paytotalfee / 100.0, 2, MidpointRounding.AwayFromZero))
                        {
                            Toast.makeText(GrdRebook, Application.Current.TryFindResource("str_Thepaymentamountyouenterediswrongpleasereenter").ToString()).show(); //您输入的支付金额不对，请重新输入
                            this.StopFun();
                            return;
                        }
                    }
                    else
                    {
                        // Any state other than SUCCESS refuses the re-entry with a toast, logs the
                        // state message and returns to the re-entry grid.
                        msg = Application.Current.TryFindResource("str_Thistransactionhasnotbeensuccessfulnoadditionalentryisallowed").ToString(); //此交易未成功,不允许补录
                        Toast.makeText(GrdRebook, msg).show();
                        WriteLog("Api.GetWinxinTradeStateMessage(tradeState)" + tradeState + PelvaVia.Catering.UIs.PublicForms.PublicClass.GetWinxinTradeStateMessage(tradeState));
                        this.StopFun();
                        return;
                    }
                }
                else
                {
                    receipt_amount = getPayMoney();
                    this.StopFun();
                }

                // The re-entry result uses the looked-up amount, the order number from the box and
                // the tip confirmed on the second press. It carries buluflag 1 or 2, unlike the 0
                // set by PaySuccess.
                PaySuccessfulResultInfo resultInfo = new PaySuccessfulResultInfo();
                resultInfo.PaymentType = this.CurrentPaymentType;
                resultInfo.PayMoney = getPayMoney();
                resultInfo.IsCancel = false;
                resultInfo.TradeNo = TxtPayTradeNo.Text.Trim().ToString();
                resultInfo.StoredPay = Convert.ToInt32(receipt_amount * 100);
                resultInfo.BuluFlag = buluflag;
                resultInfo.gratuity = chaoMoney; ;
                // The log label follows buluflag: 1 gives the during-payment re-record text, 2 the
                // after-payment text, and anything else the normal-payment text.
                string tmpbulu = Application.Current.TryFindResource("str_Normalpayment").ToString(); //正常支付
                if (buluflag == 1)
                {
                    tmpbulu = Application.Current.TryFindResource("str_Rerecordduringpayment").ToString(); //支付过程重录
                }
                else if (buluflag == 2)
                {
                    tmpbulu = Application.Current.TryFindResource("str_Rerecordafterpayment").ToString(); //支付后重录
                }
                WriteLog(string.Format(Application.Current.TryFindResource("str_Userrerecordpaymenttype0tradno1replenishmentamount2replenishmentstatus3").ToString(), resultInfo.PaymentType, resultInfo.TradeNo, resultInfo.PayMoney, tmpbulu));

                if (this.Parent != null)
                {
                    GifLoad.StopAnimate();
                    ((this.Parent as Grid).Parent as Window).Close();
                }
                this.OnPaySuccessful(this.Source, new PaySuccessfulEventArgs(resultInfo));
            }));
        }
        /// <summary>
        /// Stops the fun.
        /// </summary>
        private void StopFun()
        {
            // Returns the UI to the re-entry form after a refused check. It stops the countdown
            // and animation, hides the fail, wait and re-entry image panels, and shows the
            // re-entry grid with focus on the order number. RebookBool stays true.
            disTimer.Stop();
            GrdFail.Visibility = Visibility.Collapsed;
            SpWait.Visibility = Visibility.Hidden;
            SpRebook.Visibility = Visibility.Hidden;
            GifLoad.StopAnimate();
            GrdRebookVisible();
        }
        /// <summary>
        /// Handles the NumClick event of the calculator.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CalculatorArgs" /> instance containing the event data.</param>
        private void CalcltForXmd_NumClick(object sender, CalculatorArgs e)
        {
            // The on-screen keypad types into txt_input, the TextBox that last received focus
            // through TextBox_GotFocus; until then it is a detached TextBox created with the
            // control. Keys with empty text, and key types other than Delete, Num and Point, are
            // ignored.
            if (txt_input != null)
            {
                int txtSelectionStart;

                var num = e.Num;
                if (string.IsNullOrEmpty(num))
                {
                    return;
                }

                CalculatorKeyType cseType = e.KeyType;

                switch (cseType)
                {
                    case CalculatorKeyType.Delete:
                        {
                            // Delete removes the selection, or the single character before the
                            // caret when nothing is selected. At position 0 with no selection
                            // nothing happens. "123" with the caret at 3 becomes "12" with the
                            // caret at 2; "12345" with "23" selected becomes "145" with the caret
                            // at 1.
                            txtSelectionStart = txt_input.SelectionStart;
                            int position = txt_input.SelectedText.Length > 0 ? txtSelectionStart : txtSelectionStart - 1;
                            if (txtSelectionStart != 0 || txt_input.SelectedText.Length > 0)
                            {
                                txt_input.Text = txt_input.Text.Substring(0, position) + txt_input.Text.Substring(txtSelectionStart + txt_input.SelectedText.Length);
                                txt_input.Focus();
                                txt_input.Select(position, 0);
                            }
                        }
                        break;
                    case CalculatorKeyType.Num:
                    case CalculatorKeyType.Point:
                        {
                            // A digit, "00" or point replaces the selection at the caret. The box
                            // named TxtJeRebook only accepts input while the caret and the text
                            // length are both at most 8. The caret then moves past the inserted
                            // text: "12" with the caret at 2 and key "00" becomes "1200" with the
                            // caret at 4.
                            txtSelectionStart = txt_input.SelectionStart;
                            if (txt_input.Name == "TxtJeRebook")
                            {
                                if (txtSelectionStart <= 8 && txt_input.Text.Length <= 8)
                                {
                                    txt_input.Text = txt_input.Text.Substring(0, txtSelectionStart) + num + txt_input.Text.Substring(txtSelectionStart + txt_input.SelectedText.Length);
                                }
                            }
                            else
                            {
                                txt_input.Text = txt_input.Text.Substring(0, txtSelectionStart) + num + txt_input.Text.Substring(txtSelectionStart + txt_input.SelectedText.Length);
                            }

                            if (num == "00")
                            {
                                txtSelectionStart = txtSelectionStart + 2;
                            }
                            else
                            {
                                txtSelectionStart = txtSelectionStart + 1;
                            }
                            txt_input.Focus();
                            txt_input.Select(txtSelectionStart, 0);
                        }
                        break;
                    default:
                        return;
                }
            }
        }
        /// <summary>
        /// Texts the box_ got focus.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Remembers the focused TextBox for the keypad. A sender that is not a TextBox sets
            // null, and the keypad then does nothing.
            txt_input = sender as TextBox;
        }
        /// <summary>
        /// Handles the Checked event of the LblWZFs control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void LblWZFs_Checked(object sender, RoutedEventArgs e)
        {
            // Runs when LblWZFs is checked, which the countdown focuses when it shows SpSdqr, or
            // on Return with a full keyboard and null arguments. Polling is stopped through
            // IsStopQuery, the window closes, and the host gets a not-cancelled result whose
            // message asks for another payment method. A running PayOrderQuery returns -1 once it
            // next checks the flag.
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                RadioButton ScanRb = sender as RadioButton;
                WriteLog(string.Format(Application.Current.TryFindResource("str_Userclicked01").ToString(), ScanRb.Content, TradeNo));
                IsStopQuery = true;
                PaySuccessfulResultInfo resultInfotmp = new PaySuccessfulResultInfo();
                resultInfotmp.IsCancel = false;
                resultInfotmp.PayMsg = Application.Current.TryFindResource("str_Theexternalnetworkisweakpleaseuseotherpaymentmethodstosettleaccount").ToString();//外网状态不佳，请使用其他支付方式进行结算
                if (this.Parent != null)
                {
                    GifLoad.StopAnimate();
                    ((this.Parent as Grid).Parent as Window).Close();
                }
                this.OnPaySuccessful(this.Source, new PaySuccessfulEventArgs(resultInfotmp));
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Handles the Checked event of the LblYZFs control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void LblYZFs_Checked(object sender, RoutedEventArgs e)
        {
            // Stops polling and switches to manual re-entry instead of closing. The button named
            // LblYZF hides the fail panel; any other sender hides the wait panel and stops the
            // animation. Both then show the re-entry grid. The countdown keeps running.
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                RadioButton ScanRb = sender as RadioButton;
                WriteLog(string.Format(Application.Current.TryFindResource("str_Userclicked01").ToString(), ScanRb.Content, TradeNo));
                this.IsStopQuery = true;
                if (ScanRb.Name == "LblYZF")
                {
                    GrdFail.Visibility = System.Windows.Visibility.Hidden;
                    GrdRebookVisible();
                }
                else
                {
                    this.SpWait.Visibility = System.Windows.Visibility.Hidden;
                    GifLoad.StopAnimate();
                    GrdRebookVisible();
                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Imgs the open guide_ mouse down.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void ImgOpenGuide_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Opens the guide for finding the merchant order number. The guide and the image
            // button become visible and the re-entry grid is hidden. The image Tag is set to the
            // localised return text, so the next press on the button opens the manual confirmation
            // form in SpRebook_MouseDown.
            SpGuid.Visibility = Visibility.Visible;

            SpRebook.Visibility = System.Windows.Visibility.Visible;
            GrdRebook.Visibility = System.Windows.Visibility.Hidden;
            ImgRebook.Source = new BitmapImage(new Uri(@"/PelvaVia.Catering.Images;component/SettleAccountsImages/backgo.png", UriKind.Relative));
            ImgRebook.Tag = Application.Current.TryFindResource("str_Return").ToString();//"返回";
            LblTitle.BorderThickness = new Thickness(0);
            LblTitle.Content = Application.Current.TryFindResource("str_WeChatpaymentmerchantordernumber").ToString();
        }
        #endregion

        /// <summary>
        /// Writes the log.
        /// </summary>
        /// <param name="content">The content.</param>
        private void WriteLog(string content)
        {
            // Every log line from this control passes the localised mobile-payment text as the
            // first argument to Api.WriteLog.
            Api.WriteLog(Application.Current.TryFindResource("str_Mobilepayment").ToString(), content);
        }

        /// <summary>
        /// Loads the aomipay function panel.
        /// </summary>
        /// <param name="payCode">The pay code.</param>
        /// <param name="PayTypeInfo">The pay type information.</param>
        /// <param name="CurrentPaymentType">Type of the current payment.</param>
        /// <param name="payMoney">The pay money.</param>
        /// <returns><c>true</c> if XXXX, <c>false</c> otherwise.</returns>
        private bool LoadAomipayFunctionPanel(string payCode, int PayTypeInfo, PaymentType CurrentPaymentType, double payMoney)
        {
            // Opens the member OpenID window from the plugin named
            // "MobilePayGetOpenIDWindowContorl". The plugin gets this control as IPluginHost, then
            // an array with the pay code, PayTypeInfo, payment type, amount and Source.Params. Its
            // content must be a Window, shown modally over the host Window. Returns true after the
            // dialog closes. Returns false when the plugin is missing, the control has no parent,
            // or anything throws, and CheckBeginPayVoid then starts the payment itself.
            try
            {
                IPlugger OpenIDpay = PelvaVia.Catering.Commons.Public.GetPluginByName("MobilePayGetOpenIDWindowContorl");
                if (OpenIDpay != null)
                {
                    if (this.Parent != null)
                    {
                        OpenIDpay.Register(this);
                        OpenIDpay.Register(new object[] { payCode, PayTypeInfo, CurrentPaymentType, payMoney, Source.Params });
                        Window content = OpenIDpay.GetContentControl() as Window;
                        content.Owner = (this.Parent as Grid).Parent as Window;
                        content.ShowInTaskbar = false;
                        content.Background.Opacity = 0.7;
                        content.ShowDialog();
                        return true;
                    }
                    else
                    {
                        return false;
                    }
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
        /// 获取会员信息返回值业务回调方法
        /// </summary>
        /// <param name="SelectType">选择类型，1，关闭当前窗体并把会员信息交给上级窗体，其他，直接发起支付</param>
        /// <param name="payCode">支付条码</param>
        /// <param name="payMoney">支付金额</param>
        /// <param name="info">会员账号信息</param>
        public void MobilePayBusinessApproachMethod(int SelectType, string payCode, double payMoney, UserAccountInfo info)
        {
            try
            {
                // Called back with the member's choice. SelectType 1 takes the card number from
                // cno for account types "wx", "dp" and "kb", and from acno otherwise. It then runs
                // the cancel handler and uses reflection to call OpenIDBusinessApproachMethod on
                // the owner of the host Window, doing nothing when the owner lacks that method.
                // Any other SelectType starts the payment with the outstanding Money and the
                // current TradeNo.
                if (SelectType == 1)
                {
                    string cnoTmp = "";
                    if (info.type == "wx" || info.type == "dp" || info.type == "kb")
                    {
                        cnoTmp = info.cno;
                    }
                    else
                    {
                        cnoTmp = info.acno;
                    }
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        // Cancelling first reports a cancel to the host. With text in the pay code
                        // box and btnOk's Tag not "CanClose", this goes through the MobilPayCancel
                        // confirmation.
                        BtnCancel_Click(null, null);//关闭当前移动支付窗体
                        MethodInfo method = (((this.Parent as Grid).Parent as Window).Owner.GetType()).GetMethod("OpenIDBusinessApproachMethod");
                        if (method != null)
                        {
                            method.Invoke(((this.Parent as Grid).Parent as Window).Owner, new object[] { payCode, string.IsNullOrEmpty(cnoTmp) ? "" : cnoTmp, Source.PmModel }); //cno
                        }
                    }));

                }
                else
                {
                    this.BeginPay(payCode, payMoney, Money, TradeNo);
                }

            }
            catch (Exception)
            {
                // Exceptions, including a failed reflection call, are swallowed, and nothing
                // further is reported to the host.
                return;
            }
        }

        /// <summary>
        /// Handles the Unloaded event of the UserControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // On unload the named element fields and Source are replaced with new, detached
            // objects. Only the fields change; the elements already in the visual tree are
            // untouched. Any later code reading these fields, such as a finishing PayOrderQuery,
            // sees the fresh instances and a default PayWindowSource.
            try
            {
                lbMessage = new Label();
                txtMoney = new TextBox();
                txtPayCode = new TextBox();
                TxtPayTradeNo = new TextBox();
                txt_input = new TextBox();
                LblWZF = new RadioButton();
                LblWZFs = new RadioButton();
                LblYZF = new RadioButton();
                LblYZFs = new RadioButton();
                lbMessage = new Label();
                Source = new PayWindowSource();
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Handles the PreviewKeyDown event of the LblWZFs control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
        private void LblWZFs_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // With a full keyboard, Return on the radio button runs the same handler as
                // checking it, passing null event data, which the handler allows.
                if (PelvaVia.Catering.Commons.Public.isFullKeyboard && e.Key == Key.Return)
                {
                    LblWZFs_Checked(sender, null);
                }
            }
            catch (System.Exception)
            {
            }

        }
        /// <summary>
        /// Handles the PreviewKeyDown event of the LblYZFs control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
        private void LblYZFs_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Same Return shortcut for the buttons that share LblYZFs_Checked. The sender is
                // passed on, so the LblYZF name test still works.
                if (PelvaVia.Catering.Commons.Public.isFullKeyboard && e.Key == Key.Return)
                {
                    LblYZFs_Checked(sender, null);
                }
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// Handles the TouchDown event of the TxtPayTradeNo control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="TouchEventArgs"/> instance containing the event data.</param>
        private void TxtPayTradeNo_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }
        /// <summary>
        /// Handles the TouchDown event of the TxtMoney control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="TouchEventArgs"/> instance containing the event data.</param>
        private void TxtMoney_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }
        /// <summary>
        /// Handles the TouchDown event of the TxtPayCode control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="TouchEventArgs"/> instance containing the event data.</param>
        private void TxtPayCode_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }
        /// <summary>
        /// Bds the ali_ mouse down.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void BdAli_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // Selects the first guide tab: this border turns white with a partial border, the
                // other returns to the grey fill with a full border, and the guide image switches.
                // BdWX_MouseDown does the reverse.
                bdAli.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("White"));
                bdAli.BorderThickness = new Thickness(0, 1, 1, 0);
                bdWX.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#EFF3F5"));
                bdWX.BorderThickness = new Thickness(1, 1, 1, 1);
                ImgGuid.Source = new BitmapImage(new Uri(@"/PelvaVia.Catering.Images;component/SettleAccountsImages/zfb.png", UriKind.Relative));
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// Bds the wx_ mouse down.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void BdWX_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // Reverse of BdAli_MouseDown for the second tab, with the border sides swapped and
                // the other guide image loaded.
                bdWX.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("White"));
                bdWX.BorderThickness = new Thickness(1, 1, 0, 0);
                bdAli.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#EFF3F5"));
                bdAli.BorderThickness = new Thickness(1, 1, 1, 1);
                ImgGuid.Source = new BitmapImage(new Uri(@"/PelvaVia.Catering.Images;component/SettleAccountsImages/wx.png", UriKind.Relative));
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// The do pay asynchronous
        /// </summary>
        /// <param name="payCode">The pay code.</param>
        /// <param name="payMoney">The pay money.</param>
        /// <param name="billtotal">The billtotal.</param>
        /// <param name="tradeNo">The trade no.</param>
        private delegate void DoPayAsync(string payCode, double payMoney, double billtotal, string tradeNo, List<GoodInfo> goods, string goods_tag);
        /// <summary>
        /// The do rebook asynchronous.
        /// </summary>
        /// <param name="tradeNo">The trade no.</param>
        /// <param name="outBillNo">The out bill no.</param>
        /// <param name="payTypeInfo">The pay type information.</param>
        /// <param name="Paytotalfee">The paytotalfee.</param>
        /// <param name="currentPaymentType">Type of the current payment.</param>
        /// <param name="buluflag">The buluflag.</param>
        private delegate void DoRebookAsync(string tradeNo, string outBillNo, int payTypeInfo, int Paytotalfee, PaymentType currentPaymentType, int buluflag);
    }
}
