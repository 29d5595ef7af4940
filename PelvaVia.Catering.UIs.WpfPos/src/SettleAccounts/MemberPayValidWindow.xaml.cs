/*
 * Shows a full-screen overlay that previews, commits and, on Cancel, undoes the member and
 * stored-value card deals for one checkout. On Loaded, LoadDealPreview works out fen amounts for
 * each PaySuccessfulResultInfo entry, calls the preview service and adds one validation row per
 * accepted card. OK checks the password or SMS code in each row, then DoDealCommit commits the
 * rows one at a time on a worker thread, polls the deal status when the outcome is unclear and may
 * request an invoice amount. Committed biz_ids are kept in SuccessedCards and SuccessedCardList,
 * and Cancel uses them to cancel those deals before unlocking every card. The countSecond
 * countdown is shared by the UI timer, the status polling and the give-up button. Every outcome
 * ends by closing the window and raising MemberPayValidResultHandler with the same entry list it
 * was given.
 */
using SimpleReminder = PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder;
using System;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using System.Linq;
using System.Security;
using System.Windows.Interop;
using System.Windows.Threading;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Service.Member;
using PelvaVia.Catering.Service.StoredValues;
using PelvaVia.Catering.Service.WeiLiveSearch;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using System.Reflection;
using PelvaVia.Catering.Plugger;
using System.Windows.Input;
using PelvaVia.Catering.Commons;
using Newtonsoft.Json;
using System.Windows.Controls;
using System.Diagnostics;
using System.Windows.Media;
using CSWPFAnimatedGIF;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    /// <summary>
    /// 会员、储值卡 结账的交易预览窗体。
    /// </summary>
    public partial class MemberPayValidWindow : Window
    {
        #region Events
        /// <summary>
        /// Raised after the window closes, in three forms: (true, false) when nothing needed a
        /// preview, (true, true) when every row committed or the cashier confirmed by hand, and
        /// (false, false) when the deals were cancelled and the cards unlocked. Subscribers always
        /// run after Close has been called.
        /// </summary>
        public event EventHandler<MemberPayValidResultEventArgs> MemberPayValidResultHandler;
        #endregion
        /// <summary>
        /// Hosts the CalcltVip keypad. CreateNumericKeyboard builds it and adds it to rootGrid, and
        /// the rows open and close it through their keyboard events.
        /// </summary>
        private Popup popupNumericKeyboard;//主页面数字键盘

        /// <summary>
        /// These two fields and the flag below name the box that Keyboard_NumClick edits. Only
        /// OpenNumericKeyboard sets them, so key presses go to the box that last opened the keypad.
        /// </summary>
        private PasswordBox focusedPasswordBox;//键盘当前对应的密码框
        private TextBox focusedTextBox;//键盘当前对应的文本框
        /// <summary>
        /// True sends keys to focusedPasswordBox, and false sends them to focusedTextBox.
        /// </summary>
        private bool CurrentFocusedIsPasswordBox;//键盘当前对应的窗体是否密码框
        /// <summary>
        /// The keypad control, whose NumClick event is handled by Keyboard_NumClick.
        /// </summary>
        private CalcltVip keyboard;//键盘


        /// <summary>
        /// Maps each committed biz_id to its isstorecard value, because the cancel request must
        /// send the card type again and the rows may already be gone by then.
        /// </summary>
        private Dictionary<string, int> SuccessedCardList = new Dictionary<string, int>();
        /// <summary>
        /// The checkout input. Its PaySuccessfulResultInfoList entries are changed in place
        /// (biz_id, amounts, preview result, stored pay, invoice price, BuluFlag) and handed back
        /// to subscribers in the event args.
        /// </summary>
        private MemberPayParms Parms;
        /// <summary>
        /// Committed biz_ids in commit order. OK skips these rows, and Cancel walks the list from
        /// the end.
        /// </summary>
        private List<string> SuccessedCards;
        /// <summary>
        /// Gets the biz_id of the card whose commit failed and stopped the commit loop.
        /// </summary>
        private List<string> UnSuccessedCards;
        /// <summary>
        /// Set by the Enter handler so that, when the following focus move reaches btnOk, its
        /// GotFocus handler commits once.
        /// </summary>
        private bool isFocusClickOkButton;
        /// <summary>
        /// Window-level invoice switch. It must be true together with Public.invoiceflag 1 before
        /// any invoice amount is worked out.
        /// </summary>
        private bool InvoiceFlag = false;

        /// <summary>
        /// Used only by chargeReceiptstat, for the invoice stat query and the batch request.
        /// </summary>
        private StoredValueService storedValueService = new StoredValueService();

        /// <summary>
        /// Replaced by a new timer each time Fun runs, and started at the start of each commit.
        /// </summary>
        DispatcherTimer disTimer = new DispatcherTimer();  //提示框关闭倒计时
        /// <summary>
        /// Read by DoConsumeView on the worker thread, decremented once a second on the UI thread
        /// and set to 0 by the give-up button. It starts at 120 and Fun resets it to 120.
        /// </summary>
        private int countSecond = 120;

        /// <summary>
        /// When 0, Cancel saves each card's payment details for the bill through
        /// DealPreviewParameter after unlocking it.
        /// </summary>
        private int IsKc = 0;
        /// <summary>
        /// Re-entry guard for BtnOk_Click. True while a commit is being checked or is running.
        /// </summary>
        private bool BtnOkBool = false;

        /// <summary>
        /// Expects a non-null parms with PaySuccessfulResultInfoList and PaymentList filled in,
        /// because LoadDealPreview reads both without null checks.
        /// </summary>
        public MemberPayValidWindow(MemberPayParms parms,bool invoiceFlag,int isKc)
        {
            // InitializeComponent must run first, because CreateNumericKeyboard adds the popup to
            // rootGrid, which comes from the XAML.
            InitializeComponent();

            this.ResizeMode = System.Windows.ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            popupNumericKeyboard = new Popup(); 

            IsKc = isKc;
            Parms = parms;
            InvoiceFlag = invoiceFlag;
            SuccessedCards = new List<string>();
            UnSuccessedCards = new List<string>();

            // Assigns a new popup and keypad to popupNumericKeyboard and attaches them to
            // rootGrid.
            CreateNumericKeyboard();

            // Cancel does not take focus, so Enter-driven focus moves never land on it.
            btnCancel.Focusable = false;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // An opaque black brush made translucent at 0.7 dims whatever is behind the maximized
            // window.
            this.Background = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#000000"));
            this.Background.Opacity = 0.7;
            WindowStyle = WindowStyle.None;
            // WPF allows a transparent window only with WindowStyle None, and both must be set
            // before the window is shown, which is why they are set in the constructor.
            AllowsTransparency = true;

            this.WindowState = WindowState.Maximized;

            // With a hardware full keyboard, Enter presses btnOk as the default button, and
            // OpenNumericKeyboard does not show the on-screen keypad.
            if (Public.isFullKeyboard)
            {
                btnOk.IsDefault = true;
            }

            #region 事件绑定功能
            // Click and TouchDown both call the same handlers, so a single tap can reach them
            // twice. BtnOk_Click guards with BtnOkBool, and the cancel path disables both buttons
            // first.
            btnCancel.Click += new RoutedEventHandler(btnCancel_Click);
            btnCancel.TouchDown += btnCancel_Click;
            btnOk.Click += new RoutedEventHandler(BtnOk_Click);
            btnOk.TouchDown += BtnOk_Click;
            // Lets a focus move caused by Enter reach btnOk and start the commit without a click.
            btnOk.GotFocus += new RoutedEventHandler(btnOk_GotFocus);

            // The preview starts only after the window has loaded, so the loading title has
            // somewhere to appear.
            this.Loaded += new RoutedEventHandler(MemberPayValidWindow_Loaded);
            // Escape runs the full cancel path, which cancels committed deals and unlocks the
            // cards, not a plain close.
            this.PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.Escape)
                {
                    btnCancel_Click(btnCancel, e);
                }
            };
            #endregion
        }

        /// <summary>
        /// Commits only when focus arrived because of Enter. The flag is cleared first, so focus
        /// reaching btnOk any other way, such as Tab or a click, does not commit.
        /// </summary>
        void btnOk_GotFocus(object sender, RoutedEventArgs e)
        {
            if (this.isFocusClickOkButton)
            {
                this.isFocusClickOkButton = false;
                e.Handled = true;
                BtnOk_Click(sender, e);
            }
        }
        /// <summary>
        /// Only starts the asynchronous preview, so the Loaded handler returns at once.
        /// </summary>
        private void MemberPayValidWindow_Loaded(object sender, RoutedEventArgs e)
        {
            BeginLoadDealPreview();
        }

        /// <summary>
        /// Attached only after the preview finishes. Enter moves focus to the next element, and
        /// when that element is btnOk the GotFocus handler does the commit.
        /// </summary>
        private void MemberPayValidWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                isFocusClickOkButton = true;

                TraversalRequest request = new TraversalRequest(FocusNavigationDirection.Next);
                UIElement elementWithFocus = System.Windows.Input.Keyboard.FocusedElement as UIElement;
                if (elementWithFocus != null)
                {
                    elementWithFocus.MoveFocus(request);//由回车而引起的每次焦点切换,都会触发btnOk的GotFocus事件,而处理完成后再次切回前一个焦点,以便连续处理下一个只需要回车的控件
                }
                // When Enter is pressed on a Button, the key is left unhandled so that the button
                // still gets its own Enter behavior. On any other element it is marked handled.
                if (elementWithFocus == null || !(elementWithFocus is Button))
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Releases the commit guard. It is called when validation fails and when a commit ends
        /// without every row succeeding.
        /// </summary>
        private void SetBtnOkBoolFalse()
        {
            BtnOkBool = false;
        }
        /// <summary>
        /// 预览确认提交。
        /// </summary>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // e is null when the method is called directly rather than by a routed event.
            if (e != null)
                e.Handled = true;  
            
            // BtnOkBool blocks a second commit while one is already running, for example from the
            // Click and TouchDown events firing together. It is reset only when validation fails
            // or the commit does not complete.
            if (this.BtnOkBool == true)
            {
                WriteLog(string.Format("连击时间短"));
                return;
            }
            else
            {
               this.BtnOkBool = true;
            }

            // Both the log category and the message come from application resources, so the text
            // follows the current language.
            Api.WriteLog(Application.Current.TryFindResource("str_Membertransactionsubmission").ToString(), Application.Current.TryFindResource("str_ClickedOKbutton").ToString());
            // This starts as false, so if every row is already committed, or there are no rows,
            // nothing is submitted.
            bool IsAllPreviewSuccess = false;//交易预览成功的相关验证
            // Only MemberCardPayValidateItem rows are checked. The error labels added for failed
            // previews are skipped, and they also keep btnOk disabled.
            foreach (var item in MemberValidItemWrap.Children)
            {
                if (item is MemberCardPayValidateItem)
                {
                    MemberCardPayValidateItem vi = item as MemberCardPayValidateItem;
                    // Cards whose biz_id has already committed are skipped, so after a partial
                    // failure only the remaining cards are checked and sent again.
                    if (SuccessedCards.Where(o => o == vi.Parms.DealPreviewBizContent.biz_id).Count() == 0)//未成功的，进行验证，成功的不支持提交动作
                    {
                        #region 若未成功，对输入校验进行验证
                        // The code controls are looked up by name inside each row, so the row's
                        // XAML must keep the names verifyCode, pwd and lbVerifyName.
                        TextBox txt = vi.FindName("verifyCode") as TextBox;
                        PasswordBox pwd = vi.FindName("pwd") as PasswordBox;

                        Label lbVerifyName = vi.FindName("lbVerifyName") as Label;
                        // A password takes priority over SMS. Only one code is checked for each
                        // card.
                        if (vi.Parms.DealPreviewResult.verify_password == true)
                        {
                            // An empty password shows "please enter" followed by the row's label
                            // text, with any trailing full-width or ASCII colon trimmed. Both
                            // keyboard modes show the same toast.
                            if (string.IsNullOrEmpty(pwd.Password))
                            {
                                if (Public.isFullKeyboard)
                                {
                                    Toast toast = Toast.makeText(mainWrap, Application.Current.TryFindResource("str_Pleaseenter").ToString() + lbVerifyName.Content.ToString().TrimEnd('：', ':'));
                                    toast.show();
                                }
                                else
                                {
                                    Toast toast = Toast.makeText(mainWrap, Application.Current.TryFindResource("str_Pleaseenter").ToString() + lbVerifyName.Content.ToString().TrimEnd('：', ':'));
                                    toast.show();
                                }
                                IsAllPreviewSuccess = false;
                                // Stops at the first row that has no code, so only one toast
                                // shows, and rows after it are not checked on this press.
                                break;
                            }
                            else {
                                IsAllPreviewSuccess = true;
                            }
                        }
                        else if (vi.Parms.DealPreviewResult.verify_sms == true)
                        {
                            // An SMS row is checked only when the preview did not also ask for a
                            // password, and the same toast and stop rules apply.
                            if (string.IsNullOrEmpty(txt.Text))
                            {
                                if (Public.isFullKeyboard)
                                {
                                    Toast toast = Toast.makeText(mainWrap, Application.Current.TryFindResource("str_Pleaseenter").ToString() + lbVerifyName.Content.ToString().TrimEnd('：', ':'));
                                    toast.show();
                                }
                                else
                                {
                                    Toast toast = Toast.makeText(mainWrap, Application.Current.TryFindResource("str_Pleaseenter").ToString() + lbVerifyName.Content.ToString().TrimEnd('：', ':'));
                                    toast.show();
                                }
                                IsAllPreviewSuccess = false;
                                break;
                            }
                            else {
                                IsAllPreviewSuccess = true;
                            }
                        }
                        else
                        {
                            // A row that asks for neither password nor SMS needs no input and
                            // passes.
                            IsAllPreviewSuccess = true;
                        }
                        #endregion
                    }
                }
            }

            // On failure the guard is released at once, so the cashier can type the missing code
            // and press OK again.
            if (IsAllPreviewSuccess == false)
            {
                SetBtnOkBoolFalse();
                return;
            }
            else
            {
                // The commit runs on a worker thread and this handler returns right away. The
                // guard stays set until DoDealCommit releases it after a partial failure, or until
                // the window closes.
                BeginDealCommit();
            }
        }



        #region 会员数字键盘
        /// <summary>
        /// Raised by a row when its code box no longer needs the keypad.
        /// </summary>
        void Vi_CloseKeyboardHandler(object sender, EventArgs e)
        {
            popupNumericKeyboard.IsOpen = false;
        }

        /// <summary>
        /// Raised by a row with its code box as sender, which becomes the keypad target.
        /// </summary>
        void Vi_OpenKeyboardHandler(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            OpenNumericKeyboard(sender as UIElement);
        }


        /// <summary>
        /// The same path is taken from the button, a touch and the Escape key.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            // Disables both buttons and then cancels and unlocks on a worker thread.
            BeginDealCancel();
        }
        #endregion
        #region Methods

        /// <summary>
        /// Commits one previewed deal and returns true when the service accepts it, or when status
        /// polling on dealId confirms it. Amounts come back as fen strings in the out parameters.
        /// errcode is the service's error code, 303030 when polling did not confirm, or 0 when no
        /// service code was returned.
        /// </summary>
        private bool DealCommit(int isstorecard, string biz_id, string dealId, string verify,out string omsg, out string stored_pay, out string stored_sale_pay, out string credit, out string balance,out int errcode)
        {
            Api.WriteLog("结账-会员交易提交", biz_id + "会员交易提交开始");

            // Defaults let the caller pass the results straight to SetPaySuccessfulResultInfo.
            // Empty balance and credit leave the preview values on the entry unchanged.
            omsg = string.Empty;
            errcode = 0;
            stored_pay = "0";
            stored_sale_pay = "0";
            balance = "";
            credit = "";
            DealCommitRequest request = new DealCommitRequest();
            request.isstorecard = isstorecard;
            request.biz_id = biz_id;
            // verify holds the password or SMS code, or is empty when the preview asked for
            // neither.
            request.verify_code = verify;
            string msg = string.Empty;
            string code = string.Empty;
            Api.ResultInfoResNotList<DealCommitReturn> resultlist = Api.DealCommit(request, out msg, out code,false);
            // The code "0" means only that the local gateway answered. The service result is in
            // errcode.
            if (code == "0")
            {
                if (resultlist != null)
                {
                    // Service errcode 0 is the only success on the direct path. Any other errcode
                    // is passed back with the service message.
                    if (resultlist.errcode == 0)
                    {
                        stored_pay = resultlist.res.stored_pay;
                        stored_sale_pay = resultlist.res.stored_sale_pay;
                        balance = resultlist.res.balance;
                        credit = resultlist.res.credit;
                        Api.WriteLog("结账-会员交易提交", string.Format("会员交易提交成功。biz_id:{0},stored_pay:{1},stored_sale_pay:{2}", biz_id, stored_pay, stored_sale_pay));
                        return true;
                    }
                    else
                    {
                        Api.WriteLog("结账-会员交易提交", biz_id + "会员交易提交失败，CRM接口返回失败。" + resultlist.errcode + resultlist.errmsg);
                        errcode = resultlist.errcode;
                       
                        omsg = resultlist.errmsg;
                    }
                }
                else
                {
                    // A gateway success with no service result returns false with errcode 0, so
                    // DoDealCommit shows neither its toast nor the give-up panel.
                    Api.WriteLog("结账-会员交易提交", biz_id + "会员交易提交-本地接口成功，但是未返回CRM接口的结果。");
                }
            }
            else
            {
                Api.WriteLog("结账-会员交易提交", biz_id + "会员交易提交-本地接口返回失败。" + code + msg);
                omsg = msg;

                // Even when the gateway reports failure, a result object may still carry the
                // service errcode, and that code decides whether to poll.
                if (resultlist != null)
                {
                    errcode = resultlist.errcode;
                }
                // A non-zero errcode from the gateway is returned as is. Otherwise the outcome is
                // unknown, so the deal status is polled before the commit is treated as failed.
                if (errcode != 0)
                {
                    code = errcode.ToString();

                    omsg = resultlist.errmsg;
                }
                else
                {
                    // dealId is the tcId from the preview result. Polling can keep this worker
                    // thread busy for up to about 103 seconds, or less if the countdown runs out.
                    if (DoConsumeView(dealId, out msg, out code, out stored_pay, out stored_sale_pay, out balance, out credit))
                    {
                       
                        return true;
                    }
                    else
                    {
                        // 303030 marks a commit whose status query did not confirm it.
                        // DoDealCommit treats this like any other known error and shows the
                        // message.
                        errcode = 303030;
                        code = "303030";
                        // The resource text is followed by the last message from polling, so the
                        // cashier sees why confirmation failed.
                        omsg = Application.Current.TryFindResource("str_Transactionsubmissionfailed").ToString() + msg;
                        Api.WriteLog("结账-会员交易提交", biz_id + "303030交易提交失败,请重试" + code + msg);
                        return false;
                    }

                   
                }
            }
            // Reached after a service error on either path, or after an empty service result. In
            // both cases it returns false without polling.
            Api.WriteLog("结账-会员交易提交", biz_id + "会员交易提交结束。");
            return false;
        }

        /// <summary>
        /// This polls the deal status up to 22 times: the first try at once, the second after 3 s,
        /// and the rest every 5 s, about 103 s in all. Status 2 counts as success. Any other
        /// status, or an empty result, stops with failure. Only gateway code 44444 keeps polling.
        /// It runs on the commit worker thread, so Sleep does not freeze the UI.
        /// </summary>
        private bool DoConsumeView(string deal_id, out string msg, out string code, out string stored_pay, out string stored_sale_pay, out string balance, out string credit)
        {
            bool result = false;
            // Amounts default to "0" and balance and credit to empty, matching DealCommit, so a
            // failed poll leaves nothing to copy onto the entry.
            msg = code = string.Empty;
            stored_pay = "0";
            stored_sale_pay = "0";
            balance = "";
            credit = "";
            ConsumeViewRequest prm = new ConsumeViewRequest() { deal_id = deal_id };

            for (int i = 0; i < 22; i++)
            {
                if (i != 0)
                {
                    if (i == 1)
                    {
                        System.Threading.Thread.Sleep(3000);
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(5000);
                    }
                }
                // The countdown is shared with the UI timer. Giving up sets it to 0, which stops
                // polling at the next try.
                if (countSecond < 2)
                {
                    result = false;
                    break;
                }
                // A new service object is made for each poll. A null result leaves code and msg as
                // they were after the previous poll.
                ConsumeViewReturnInfoModel viewrinfo = new WeiLiveSearchService().GetConsumeView(prm, false);//查询一次
                if (viewrinfo != null)
                {
                    code = viewrinfo.code;
                    msg = viewrinfo.msg;
                }
                if (code == "0")
                {
                    if (viewrinfo.list.res != null)
                    {
                        if (viewrinfo.list.res.status == 2)
                        {
                            // Status amounts are numbers and are turned into strings so that they
                            // travel through the same out parameters as the commit result.
                            stored_pay = viewrinfo.list.res.stored_pay.ToString();
                            stored_sale_pay = viewrinfo.list.res.stored_sale_pay.ToString();
                            balance = viewrinfo.list.res.balance;
                            credit = viewrinfo.list.res.credit;
                            result = true;
                            break;
                        }
                        else
                        {
                            result = false;
                            break;
                        }
                    }
                    else
                    {
                        result = false;
                        break;
                    }
                }
                else
                {
                    result = false;
                    // Gateway code 44444 is the only failure that keeps polling. It leaves result
                    // false, so running out of tries also returns false.
                    if (code != "44444")
                    {
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// This returns the invoice amount in shop_total: 0 when the shop has nothing to invoice,
        /// min(shop_total, stored_sale_pay) after a successful batch request, and -1 on any
        /// failure. Example: shop 5000 and sale 3000 give 3000.
        /// </summary>
        private bool chargeReceiptstat(DealCommitModel dealcommitModel,int stored_sale_pay,out string omsg,out int shop_total,out string errcode)
        {
            Api.WriteLog("结账-会员交易提交", dealcommitModel.biz_id + "-用户可开发票查询提交开始");
            omsg = string.Empty;
            errcode = "0";
            // -1 is the failure value. Every path that does not return early ends with -1 here.
            shop_total = -1;
            bool result = false;
          
            string msg = "";
            string code = "";
            UserAccountReq request = new UserAccountReq();
            // The stat query is keyed by card number and card type, and it tells how much the shop
            // may invoice for this card.
            request.cno = dealcommitModel.cno;
            request.isstorecard = dealcommitModel.isstorecard;

            ChargereceiptstatReturnClassModel  m = storedValueService.GetChargeReceiptstat(request, false);
            if (m != null)
            {
                msg = m.msg;
                code = m.code;
            }
            if (code == "0")
            {
                if (m.list!=null && m.list.res != null)
                {
                    if (m.list.errcode == 0)
                    {
                        Api.WriteLog("结账-会员交易提交", string.Format("-用户可开发票查询提交成功,shop_total:{0},user_total:{1}", m.list.res.shop_total,m.list.res.user_total));
                        // A shop total of 0 is a success with nothing to invoice, so no batch
                        // request is sent.
                        if (m.list.res.shop_total == 0)
                        {
                            shop_total = m.list.res.shop_total;
                            return true;
                        }

                        chargereceiptbatchReqClass prm = new chargereceiptbatchReqClass();
                        prm.biz_id = dealcommitModel.biz_id;
                        // Mode 3 sends the logged-in cashier number, and every other mode sends
                        // "-1". The preview uses the same rule.
                        if (Public.yzorwsh == 3)
                        {
                            prm.cashier_id = Public.LoginNo;
                        }
                        else
                        {
                            prm.cashier_id = "-1";
                        }

                        // The requested money never exceeds the stored-value sale amount paid in
                        // this deal.
                        if (m.list.res.shop_total > stored_sale_pay)
                        {
                            prm.money = stored_sale_pay;
                            shop_total = stored_sale_pay;
                        }
                        else {
                            prm.money = m.list.res.shop_total;
                            shop_total = m.list.res.shop_total;
                        }
                        prm.cno = dealcommitModel.cno;
                        prm.isstorecard = dealcommitModel.isstorecard;

                        // The batch request is tried up to 3 times. It waits 4 s only when the
                        // result is empty on the second or third try.
                        for (int i = 0; i < 3; i++)
                        {
                            Api.WriteLog("结账-会员交易提交", string.Format("-储值开发票提交开始"));

                            // Each try sends the same request object, and the first success with
                            // service errcode 0 ends the loop.
                            DealCancelResultInfoModel chargem = storedValueService.GetChargeReceiptbatch(prm, false);
                            if (chargem != null)
                            {
                                // The code and message are read again from the stat response m,
                                // not from chargem, so this check always sees the earlier "0".
                                msg = m.msg;
                                code = m.code;
                            }
                            if (code == "0")
                            {
                                if (chargem.list.res != null)
                                {
                                    if (chargem.list.errcode == 0)
                                    {
                                        Api.WriteLog("结账-会员交易提交", string.Format("-储值开发票提交成功,cno:{0},money:{1},bizid:{2}", prm.cno, prm.money, prm.biz_id));
                                        result = true;
                                        break;
                                    }
                                    else
                                    {
                                        // A service error on the batch request is logged and the
                                        // loop tries again without waiting.
                                        Api.WriteLog("结账-会员交易提交", "-储值开发票交易，CRM接口返回失败。" + chargem.list.errcode + chargem.list.errmsg + chargem.list.res.result);
                                       
                                    }
                                }
                                else
                                {
                                    if (i > 0)
                                    {
                                        System.Threading.Thread.Sleep(4000);
                                    }
                                    Api.WriteLog("结账-会员交易提交",Application.Current.TryFindResource("str_StoredvalueinvoicingtransactionstheCRMinterfacedidnotreturnresults").ToString());
                                   
                                }
                            }
                            else
                            {
                                Api.WriteLog("结账-会员交易提交", "-储值开发票交易，本地接口返回失败。" + code + msg);
                                
                            }

                        }
                        // Only a successful batch request returns true. Three failed tries fall
                        // through to the common -1 ending, even though shop_total was set above.
                        if (result == true)
                        {
                            return true;
                        }
                    }
                    else {

                        // A service error on the stat query hands its message back in omsg and
                        // ends with -1.
                        Api.WriteLog("结账-会员交易提交", "-用户可开发票查询提交失败，CRM接口返回失败。" + m.list.errcode + m.list.errmsg);

                        omsg = m.list.errmsg;
                    }
                }
                else
                {
                    Api.WriteLog("结账-会员交易提交", "-用户可开发票查询提交-本地接口成功，但是未返回CRM接口的结果。");
                }
            }
            else {
                // On a gateway failure the service errcode and message are preferred over the
                // gateway ones when the result has a list.
                Api.WriteLog("结账-会员交易提交", "-用户可开发票查询提交-本地接口返回失败。" + code + msg);

                errcode = code;
                omsg = msg;
                if (m.list != null)
                {
                    errcode = m.list.errcode.ToString();
                    omsg = m.list.errmsg;
                }
            }

            Api.WriteLog("结账-会员交易提交", "-用户可开发票查询提交结束。");

            // Set again here because the batch branch may have set a positive amount before all
            // its tries failed.
            shop_total = -1;
            return false;
        }

        #region 会员数字键盘
        /// <summary>
        /// With a full keyboard there is no on-screen keypad. Opening the keypad records which box
        /// gets the keys, and the popup stays open only while that box has keyboard focus.
        /// </summary>
        private void OpenNumericKeyboard(UIElement tb)
        {
            // The return happens before any state changes, so with a full keyboard the popup never
            // opens and the focused fields stay unchanged.
            if (Public.isFullKeyboard)
            {
                return;
            }
            // The popup is closed before it is re-targeted and opened again, so it shows up above
            // the new box rather than the old one.
            popupNumericKeyboard.IsOpen = false;
            popupNumericKeyboard.PlacementTarget = tb;
            // Only password and text boxes become key targets. Any other element moves the popup
            // but leaves the earlier target in place.
            if (tb is PasswordBox)
            {
                focusedPasswordBox = tb as PasswordBox;
                CurrentFocusedIsPasswordBox = true;
            }
            else if (tb is TextBox)
            {
                focusedTextBox = tb as TextBox;
                CurrentFocusedIsPasswordBox = false;
            }
            popupNumericKeyboard.IsOpen = true;
            // Set after opening. A box without keyboard focus gets a popup that closes when the
            // user clicks elsewhere.
            popupNumericKeyboard.StaysOpen = tb.IsKeyboardFocused;
        }
        private void CloseNumericKeyboard()
        {
            popupNumericKeyboard.IsOpen = false;
        }
        /// <summary>
        /// The keypad opens above its target and slides in. It is a child of rootGrid, so clearing
        /// rootGrid on unload removes it.
        /// </summary>
        void CreateNumericKeyboard()
        {
            popupNumericKeyboard = new Popup();
            popupNumericKeyboard.AllowsTransparency = true;
            popupNumericKeyboard.Placement = PlacementMode.Top;
            popupNumericKeyboard.PopupAnimation = PopupAnimation.Slide;
            popupNumericKeyboard.IsOpen = false;
            keyboard = new CalcltVip();
            keyboard.NumClick += new CalcltVip.NumClickHandler(Keyboard_NumClick);
            popupNumericKeyboard.Child = keyboard;
            this.rootGrid.Children.Add(popupNumericKeyboard);
        }
        /// <summary>
        /// Each key press rebuilds the text around the current selection. A digit replaces the
        /// selection or is inserted at the caret. Back removes the selection or the character
        /// before the caret. Clear empties the box. The caret is then placed again.
        /// </summary>
        void Keyboard_NumClick(object sender, WpfControls.CalculatorArgs e)
        {
            if (this.CurrentFocusedIsPasswordBox)
            {
                // PasswordBox hides its caret and selection, so GetSelection reads them by
                // reflection.
                Selection selection = GetSelection(this.focusedPasswordBox);
                string pwd = this.focusedPasswordBox.Password;
                if (e.KeyType == CalculatorKeyType.Num)
                {
                    if (selection.length > 0)
                    {
                        // Insert comes before Remove, so the removed range starts after the new
                        // digit. Example: "1234" with "23" selected and key 9 gives "1934".
                        pwd = pwd.Insert(selection.start, e.Num);
                        pwd = pwd.Remove(selection.start + e.Num.Length, selection.length);
                    }
                    else if (selection.start >= 0)
                    {
                        pwd = pwd.Insert(selection.start, e.Num);
                    }
                    else
                    {
                        // A negative start is not a valid caret, so the digit is added at the end.
                        pwd += e.Num;
                    }
                }
                else if (e.KeyType == CalculatorKeyType.Delete && pwd.Length > 0)
                {
                    if (selection.length > 0)
                    {
                        pwd = pwd.Remove(selection.start, selection.length);
                    }
                    else if (selection.start > 0)
                    {
                        // The character before the caret is removed. Example: "1234" with the
                        // caret after "12" gives "134", and the caret then moves back to after
                        // "1".
                        pwd = pwd.Remove(selection.start - 1, 1);
                    }
                }
                else if (e.KeyType == CalculatorKeyType.DeleteAll)
                {
                    pwd = string.Empty;
                }

                // Setting Password loses the caret, so it is placed again from the saved selection
                // below.
                this.focusedPasswordBox.Password = pwd;
                if (selection.length > 0)
                {
                    // After a replaced selection the caret moves one place past start for a digit
                    // and stays at start after Back. This assumes each key adds one character.
                    SetSelection(focusedPasswordBox, selection.start + (e.KeyType == CalculatorKeyType.Delete ? 0 : 1), 0);
                }
                else if (selection.start >= 0)
                {
                    // A digit moves the caret one place right. Back moves it one place left unless
                    // it is already at 0. Clear falls through as a digit, which moves it one place
                    // right of its old position.
                    SetSelection(focusedPasswordBox, selection.start + (e.KeyType == CalculatorKeyType.Delete ? (selection.start > 0 ? -1 : 0) : 1), 0);
                }
                else
                {
                    // Reached only when the saved start was negative, and then the caret goes to
                    // the end of the new text.
                    SetSelection(focusedPasswordBox, pwd.Length, 0);
                }
            }
            else
            {
                // TextBox exposes its selection publicly, so no reflection is needed here,
                // although the editing rules match the password branch.
                Selection selection = new Selection() { start = this.focusedTextBox.SelectionStart, length = this.focusedTextBox.SelectionLength };
                string text = this.focusedTextBox.Text;
                if (e.KeyType == CalculatorKeyType.Num)
                {
                    if (selection.length > 0)
                    {
                        text = text.Insert(selection.start, e.Num);
                        text = text.Remove(selection.start + e.Num.Length, selection.length);
                    }
                    else if (selection.start >= 0)
                    {
                        text = text.Insert(selection.start, e.Num);
                    }
                    else
                    {
                        text += e.Num;
                    }
                }
                else if (e.KeyType == CalculatorKeyType.Delete && text.Length > 0)
                {
                    if (selection.length > 0)
                    {
                        text = text.Remove(selection.start, selection.length);
                    }
                    else if (selection.start > 0)
                    {
                        text = text.Remove(selection.start - 1, 1);
                    }
                }
                else if (e.KeyType == CalculatorKeyType.DeleteAll)
                {
                    text = string.Empty;
                }

                // Setting Text resets the caret, so Select places it again by the same rules as
                // the password branch.
                this.focusedTextBox.Text = text;
                if (selection.length > 0)
                {
                    focusedTextBox.Select(selection.start + (e.KeyType == CalculatorKeyType.Delete ? 0 : 1), 0);
                }
                else if (selection.start >= 0)
                {
                    focusedTextBox.Select(selection.start + (e.KeyType == CalculatorKeyType.Delete ? (selection.start > 0 ? -1 : 0) : 1), 0);
                }
            }

        }

        /// <summary>
        /// start is the character offset where the selection or caret begins, and length is the
        /// count of selected characters, with 0 meaning a bare caret.
        /// </summary>
        struct Selection
        {
            public int start;
            public int length;
        }

        /// <summary>
        /// Calls PasswordBox's non-public Select method by reflection, because no public method
        /// sets its caret. This depends on that internal WPF method keeping its name and signature.
        /// </summary>
        void SetSelection(PasswordBox passwordBox, int start, int length)
        {
            Type passwordBoxType = passwordBox.GetType();
            MethodInfo methodSelect = passwordBoxType.GetMethod("Select", BindingFlags.Instance | BindingFlags.NonPublic);
            methodSelect.Invoke(passwordBox, new object[] { start, length });
        }
        /// <summary>
        /// PasswordBox has no public selection API, so the selection is read by reflection from the
        /// first text segment of its internal Selection. This depends on WPF private members.
        /// </summary>
        Selection GetSelection(PasswordBox pb)
        {
            Selection selection = new Selection();
            object selectionObject = pb.GetType().GetProperty("Selection", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(pb, null);
            object textSegments = selectionObject.GetType().BaseType.GetField("_textSegments", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(selectionObject);
            object firstSegment = (from object o in (System.Collections.IEnumerable)textSegments select o).FirstOrDefault();
            object ostart = firstSegment.GetType().GetProperty("Start", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(firstSegment, null);
            selection.start = (int)ostart.GetType().GetProperty("Offset", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ostart, null);
            object oend = firstSegment.GetType().GetProperty("End", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(firstSegment, null);
            // The Offset getter found on the start position's type is used on the end position as
            // well, since both are positions of the same kind. End offset minus start offset gives
            // the length.
            selection.length = ((int)ostart.GetType().GetProperty("Offset", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(oend, null)) - selection.start;
            return selection;
        }
        #endregion
        private delegate void ConsumeViewHandler();
        /// <summary>
        /// Lets LoadDealPreview run through delegate BeginInvoke, which is supported only on .NET
        /// Framework.
        /// </summary>
        private delegate void LoadDealPreviewHandler();
        /// <summary>
        /// Shows the loading title and disables both buttons, then starts the preview, which turns
        /// the buttons back on when it finishes.
        /// </summary>
        private void BeginLoadDealPreview()
        {
            // Queued rather than run now. Because this is called from Loaded on the UI thread, the
            // title and button changes happen after the handler returns.
            this.Dispatcher.BeginInvoke(new Action(() => 
            {
                titleLabel.Content = Application.Current.TryFindResource("str_MemberConsumerVerificationLoadingdata").ToString();
                this.btnCancel.IsEnabled = false;
                this.btnOk.IsEnabled = false;
            }));
            // The delegate BeginInvoke runs LoadDealPreview on a thread-pool thread. The callback
            // calls EndInvoke so that any exception is observed.
            LoadDealPreviewHandler Handler = new LoadDealPreviewHandler(LoadDealPreview);
            Handler.BeginInvoke(EndLoadDealPreview, Handler);
        }
        /// <summary>
        /// AsyncState carries the delegate itself, which is how the callback finds the object to
        /// call EndInvoke on.
        /// </summary>
        private void EndLoadDealPreview(IAsyncResult ar)
        {
            (ar.AsyncState as LoadDealPreviewHandler).EndInvoke(ar);
        }
        /// <summary>
        /// Builds the preview request for each entry, sends it and adds a row or an error label. At
        /// the end it either closes at once or enables the buttons, focuses the first code box and
        /// attaches the Enter handler.
        /// </summary>
        private void LoadDealPreview()
        { 
            // Everything in this method runs on the UI thread through Invoke, including the
            // network calls, so the window does not respond while previews are loading.
            this.Dispatcher.Invoke(new Action(() => 
            {
                // Logs how many cards and how many point-earning payment methods this checkout
                // has.
                WriteLog(string.Format("交易预览窗体打开。会员卡{0}张，参与积分的付款方式{1}项。"
                   , Parms.PaySuccessfulResultInfoList.Count()
                   , Parms.PaymentList.Count()));

                // Starts true, and any preview that fails, including a missing result, sets it to
                // false.
                bool IsAllPreviewSuccess = true;//交易预览成功的相关验证

                try
                {
                    // The payment list is serialized only for the log. A serialization error is
                    // caught so that it cannot stop the preview.
                    Newtonsoft.Json.JsonSerializerSettings settings = new Newtonsoft.Json.JsonSerializerSettings();
                    string paymentLists = Newtonsoft.Json.JsonConvert.SerializeObject(Parms.PaymentList, settings);
                    WriteLog(paymentLists);
                }
                catch (Exception es)
                {
                    WriteLog("日志记录，解析PaymentList失败，" + es.Message + es.StackTrace);
                }

                // Running sums in fen from cards before the last one. The first collects their
                // sub_balance for the coupon activity amount, and the second collects their coupon
                // parts for the points amount.
                int cashForCouponsStoreSumT = 0;
                int cashForDishesCouponsStoreSumT = 0;
                // Counts entries that were processed, and it is compared with the last list index
                // when points are worked out.
                int j = 0;
                // Only the last entry with a non-empty card number carries the coupon activity
                // amount. Earlier cards add their stored-value parts to the running sums, and the
                // last card picks them up.
                PaySuccessfulResultInfo lastPaySuccessfulResultInfo = Parms.PaySuccessfulResultInfoList.FindLast(p => p.CardNumber != "");
                foreach (PaySuccessfulResultInfo item in Parms.PaySuccessfulResultInfoList)
                {
                    // The card number is used when the preview content has no cno of its own.
                    if (string.IsNullOrEmpty(item.DealPreviewBizContent.cno))
                    {
                        item.DealPreviewBizContent.cno = item.CardNumber;
                    }
                    // Source 16 marks a WeChat-gained card, and 0 marks any other card. A locked
                    // deal is forced to 16 further down.
                    item.DealPreviewBizContent.source = item.IsWeiXinGain == 1 ? 16 : 0;
                    item.DealPreviewBizContent.employees = Parms.employees;

                    // Amounts arrive in yuan and are sent in fen, so each part is scaled by 100
                    // before rounding. Example: balance 12.34 plus credit 0.50 gives 1234 + 50 =
                    // 1284.
                    int CountAmount1 = Convert.ToInt32(item.CashForBalance * 100 + item.CashForCredit * 100 + item.CashForCoupons * 100 + item.AcCashForDishesCoupons * 100);

                    WriteLog("consume金额由CountAmount1=" + CountAmount1 + "b.CashForBalance=" + item.CashForBalance + "b.CashForCredit=" + item.CashForCredit + "b.CashForCoupons=" + item.CashForCoupons + "b.AcCashForDishesCoupons=" + item.AcCashForDishesCoupons);

                    int CountAmount2 = 0;

                    // Other cards are matched by card number, so two entries with the same card
                    // number never count toward each other's CountAmount2.
                    foreach (var c in Parms.PaySuccessfulResultInfoList)
                    {
                        if (c.CardNumber != item.CardNumber)
                        {
                            WriteLog("c.CardNumber=" + c.CardNumber + "和b.CardNumber=" + item.CardNumber);
                            CountAmount2 += Convert.ToInt32(c.CashForBalance * 100 + c.CashForCredit * 100 + c.CashForCoupons * 100 + c.AcCashForDishesCoupons * 100);
                        }
                    }

                    // The consume amount for every card is the whole bill: this card's part, the
                    // other cards' parts, the non-member payments, the expanded sale and any
                    // positive change. Negative change counts as 0. Example: card A 20.00, card B
                    // 30.00 and cash 50.00 give 10000 for both cards.
                    item.DealPreviewBizContent.consume_amount = CountAmount1 + CountAmount2 + Convert.ToInt32(Parms.ConsumeAmount * 100) + Convert.ToInt32(Parms.ExpandSale * 100) + Convert.ToInt32(((Parms.changeAmount < 0 ? 0 : Parms.changeAmount)) * 100);
                    WriteLog("consume金额由CountAmount1=" + CountAmount1 + "CountAmount2=" + CountAmount2 + "Parms.ConsumeAmount=" + (Convert.ToInt32(Parms.ConsumeAmount * 100) + Convert.ToInt32(Parms.ExpandSale * 100) + Convert.ToInt32(((Parms.changeAmount < 0 ? 0 : Parms.changeAmount)) * 100)));

                    // The payment amount is the same total without this card's own part, so for
                    // card A in that example it is 8000.
                    item.DealPreviewBizContent.payment_amount = CountAmount2 + Convert.ToInt32(Parms.ConsumeAmount * 100) + Convert.ToInt32(Parms.ExpandSale * 100) + Convert.ToInt32(((Parms.changeAmount < 0 ? 0 : Parms.changeAmount)) * 100);
                    // The payment details are sent as JSON only in modes 1, 4 and 5.
                    if (Public.yzorwsh == 1 || (Public.yzorwsh >= 4 && Public.yzorwsh <= 5))
                    {
                        item.DealPreviewBizContent.pay_info = Newtonsoft.Json.JsonConvert.SerializeObject(Parms.pay_info, new Newtonsoft.Json.JsonSerializerSettings());
                    }

                    // Only the last card with a card number carries a coupon activity amount, and
                    // every other card sends -1.
                    if (lastPaySuccessfulResultInfo != null && item == lastPaySuccessfulResultInfo)//最后一张卡
                    {
                        // Flag 2 bases the activity amount on a fixed coupon price. Any other
                        // value builds it from the payment methods.
                        if (Parms.MemberConsumeCouponFlag == 2)//消费返券按菜品
                        {
                            int tmpValue = 0;
                            if (Parms.MemberConsumeCouponOutFlag == 1)
                            {
                                // When the out flag is 1, the amount by which the bill exceeds the
                                // receipts is added to the fixed coupon price. Example: consume
                                // 12000 and receipts 10000 add 2000.
                                if (item.DealPreviewBizContent.consume_amount > Convert.ToInt32((Parms.ReceiptsAmount * 100)))
                                {
                                    tmpValue = item.DealPreviewBizContent.consume_amount - Convert.ToInt32((Parms.ReceiptsAmount * 100));
                                }
                            }

                            // The fixed coupon price is in yuan and is scaled to fen. Example:
                            // price 5.00 with an overflow of 2000 gives 2500.
                            tmpValue = tmpValue + Convert.ToInt32(Parms.MemberConsumeCouponPrice * 100);
                            WriteLog("消费返券按菜品，计算金额是" + tmpValue);
                            // A non-positive result is sent as -1, and a positive one is capped at
                            // consume_amount. The same rule is used for credit_amount below.
                            if (tmpValue <= 0)
                            {
                                item.DealPreviewBizContent.activity_amount = -1;
                            }
                            else
                            {
                                item.DealPreviewBizContent.activity_amount = tmpValue;
                                if (item.DealPreviewBizContent.activity_amount > item.DealPreviewBizContent.consume_amount)
                                {
                                    item.DealPreviewBizContent.activity_amount = item.DealPreviewBizContent.consume_amount;
                                }
                            }
                        }
                        else//消费返券按付款方式
                        {
                            int tmpValue = 0;
                            // A payment with a non-zero buluflag counts its full price in fen. Any
                            // other payment counts only its stored-value share through
                            // getStoredpay.
                            foreach (PaymentListItem sc in Parms.PaymentList)
                            {
                                if (sc.buluflag != 0)
                                {
                                    tmpValue += Convert.ToInt32((sc.price) * 100);
                                }
                                else
                                {
                                    tmpValue = getStoredpay(tmpValue, sc);
                                }
                            }

                            // The card's stored-pay coupon parts are already in fen and are added
                            // without scaling.
                            tmpValue += item.CashForCouponsStoredPay;
                            tmpValue += item.CashForDishesCouponsStoredPay;

                            // set_charge includes the card's stored-value deduction, sub_balance,
                            // in the activity amount. Otherwise it is left out.
                            if (item.set_charge)
                            {
                                WriteLog("消费返券按付款方式，活动返回包含储值");
                                tmpValue += item.DealPreviewBizContent.sub_balance;
                            }
                            else
                            {
                                WriteLog("消费返券按付款方式，活动返回不包含储值");
                            }

                            // These sums were built up by the earlier cards in the loop. That only
                            // works because the last card is visited after them in list order.
                            tmpValue += cashForCouponsStoreSumT;
                            tmpValue += cashForDishesCouponsStoreSumT;
                            WriteLog("消费返券按付款方式，计算金额是" + tmpValue);

                            if (tmpValue <= 0)
                            {
                                item.DealPreviewBizContent.activity_amount = -1;
                            }
                            else
                            {
                                item.DealPreviewBizContent.activity_amount = tmpValue;
                                if (item.DealPreviewBizContent.activity_amount > item.DealPreviewBizContent.consume_amount)
                                {
                                    item.DealPreviewBizContent.activity_amount = item.DealPreviewBizContent.consume_amount;
                                }
                            }
                        }
                    }
                    else if (lastPaySuccessfulResultInfo != null && item != lastPaySuccessfulResultInfo)//非最后一张卡，金额累计到最后一张卡
                    {
                        WriteLog("非最后一张卡消费返券金额不参与");
                        // Non-last cards never send their own activity amount. When set_charge is
                        // on, their sub_balance goes into the running sum for the last card.
                        item.DealPreviewBizContent.activity_amount = -1;
                        if (item.set_charge)
                        {
                            WriteLog("非最后一张卡消费返券按付款方式，活动返回包含储值");
                            cashForCouponsStoreSumT += item.DealPreviewBizContent.sub_balance;
                        }
                        else
                        {
                            WriteLog("非最后一张卡消费返券按付款方式，活动返回不包含储值");
                        }

                        // Flag 1 adds the stored-pay coupon amounts, which are already in fen.
                        // Flag 3 adds the face coupon amounts scaled by 100. Only coupon kinds
                        // whose pmid is a point-earning method are added.
                        if (Parms.MemberConsumeAcreditFlag == 1 || Parms.MemberConsumeAcreditFlag == 3)
                        {
                            if (Parms.MemberConsumeAcreditFlag == 1)//储值消费积分活动规则
                            {
                                if (CheckAcreditPaymentMethodPmid(PublicClass.Pmid1002))
                                {
                                    cashForDishesCouponsStoreSumT += item.CashForCouponsStoredPay;
                                }
                                if (CheckAcreditPaymentMethodPmid(PublicClass.Pmid802))
                                {
                                    cashForDishesCouponsStoreSumT += item.CashForDishesCouponsStoredPay;
                                }
                            }
                            else if (Parms.MemberConsumeAcreditFlag == 3)//按付款方式积分活动规则
                            {
                                if (CheckAcreditPaymentMethodPmid(PublicClass.Pmid1002))
                                {
                                    cashForDishesCouponsStoreSumT += Convert.ToInt32(item.CashForCoupons * 100);
                                }
                                if (CheckAcreditPaymentMethodPmid(PublicClass.Pmid802))
                                {
                                    cashForDishesCouponsStoreSumT += Convert.ToInt32(item.CashForDishesCoupons * 100);
                                }
                            }
                        }
                    }
                    else
                    {
                        WriteLog("非,非最后一张卡消费返券活动不参与");
                        item.DealPreviewBizContent.activity_amount = -1;
                    }

                    // Points for the whole bill are worked out only on the entry at index j equal
                    // to the last position. Entries with zero consume still advance j, so
                    // zero-amount cards do not shift which entry is treated as last.
                    if (j == Parms.PaySuccessfulResultInfoList.Count() - 1)
                    {
                        // Points base in fen for the whole bill, worked out on the entry whose
                        // position counter matches the last index.
                        int dPayMoney = 0;
                        WriteLog("积分活动规则" + Parms.MemberConsumeAcreditFlag);
                        // Flag 1 totals the point-earning payments: a full price when buluflag is
                        // set, otherwise the stored-value share. It then adds this card's own
                        // parts and the coupon sum from earlier cards.
                        if (Parms.MemberConsumeAcreditFlag == 1)//储值消费积分活动规则
                        {
                            foreach (PaymentListItem paySuccessfulResultInfo in Parms.PaymentList)
                            {
                                if (CheckAcreditPaymentMethodPmid(paySuccessfulResultInfo.pmid))
                                {
                                    if (paySuccessfulResultInfo.buluflag != 0)
                                    {
                                        dPayMoney += Convert.ToInt32((paySuccessfulResultInfo.price) * 100);
                                    }
                                    else
                                    {
                                        dPayMoney = getStoredpay(dPayMoney, paySuccessfulResultInfo);
                                    }
                                }
                            }

                            // true lets this entry add its own coupon parts as well as its credit
                            // and its balance when ChargeReturnCredit is on.
                            dPayMoney = SetStoredpayPayMoney(item, dPayMoney, true);
                            dPayMoney += cashForDishesCouponsStoreSumT;
                        }
                        else if (Parms.MemberConsumeAcreditFlag == 2)//消费打固定积分活动规则
                        {
                            // Flag 2 gives fixed points: the configured price plus, when the out
                            // flag is 1, the amount by which consume exceeds receipts. Example:
                            // price 5.00, consume 12000 and receipts 10000 give 500 + 2000 = 2500.
                            int tmp_dPayMoney = 0;
                            if (Parms.MemberConsumeAcreditOutFlag == 1)
                            {
                                if (item.DealPreviewBizContent.consume_amount > Convert.ToInt32((Parms.ReceiptsAmount * 100)))
                                {
                                    tmp_dPayMoney = item.DealPreviewBizContent.consume_amount - Convert.ToInt32((Parms.ReceiptsAmount * 100));
                                }
                            }

                            dPayMoney = Convert.ToInt32(Parms.MemberConsumeAcreditPrice * 100) + tmp_dPayMoney;
                        }
                        else if (Parms.MemberConsumeAcreditFlag == 3)//按付款方式积分活动规则
                        {
                            // Flag 3 adds the full price of every point-earning payment, with no
                            // stored-value share, then this card's face amounts and the earlier
                            // cards' coupon sum.
                            foreach (PaymentListItem paySuccessfulResultInfo in Parms.PaymentList)
                            {
                                if (CheckAcreditPaymentMethodPmid(paySuccessfulResultInfo.pmid))
                                {
                                    dPayMoney += Convert.ToInt32((paySuccessfulResultInfo.price) * 100);
                                }
                            }

                            dPayMoney = SetPricePayMoney(item, dPayMoney, true);
                            dPayMoney += cashForDishesCouponsStoreSumT;
                        }

                        if (dPayMoney > 0)
                        {
                            item.DealPreviewBizContent.credit_amount = dPayMoney;
                            if (item.DealPreviewBizContent.credit_amount > item.DealPreviewBizContent.consume_amount)
                            {
                                item.DealPreviewBizContent.credit_amount = item.DealPreviewBizContent.consume_amount;
                            }
                        }
                        else
                        {
                            item.DealPreviewBizContent.credit_amount = -1;
                        }
                    }
                    else
                    {
                        // Entries before the last count only their own parts. Their coupon parts
                        // are left out here because the running sum already passes them to the
                        // last entry.
                        int dPayMoney = 0;

                        if (Parms.MemberConsumeAcreditFlag == 1 || Parms.MemberConsumeAcreditFlag == 3)//储值消费积分活动规则  //按付款方式积分活动规则
                        {
                            if (Parms.MemberConsumeAcreditFlag == 1)//储值消费积分活动规则
                            {
                                dPayMoney = SetStoredpayPayMoney(item, dPayMoney, false);
                            }
                            else if (Parms.MemberConsumeAcreditFlag == 3)//按付款方式积分活动规则
                            {
                                dPayMoney = SetPricePayMoney(item, dPayMoney, false);
                            }

                            if (dPayMoney > 0)
                            {
                                item.DealPreviewBizContent.credit_amount = dPayMoney;
                            }
                            else
                            {
                                item.DealPreviewBizContent.credit_amount = -1;
                            } 
                        }
                        else if (Parms.MemberConsumeAcreditFlag == 2)//消费打固定积分活动规则
                        {
                            // Fixed points are given once for the bill, so every other entry sends
                            // -1. With any other flag value, credit_amount is left as it was.
                            item.DealPreviewBizContent.credit_amount = -1;
                        }

                        // Every entry except the last clears its earlier preview result here. A
                        // preview further down sets it again, so a stale result never survives a
                        // reopen.
                        item.DealPreviewResult = null;
                    }
                    // Every preview goes out in payment mode 1 with the bill remark.
                    item.DealPreviewBizContent.remark = Parms.Remark;
                    item.DealPreviewBizContent.payment_mode = 1;

                    // A zero consume amount skips the preview entirely, so no row is added for
                    // that card.
                    if (item.DealPreviewBizContent.consume_amount == 0)//支付项目中可能有金额为0的支付方式。比如免金额的付款方式,消费积分付款方式的花费金额为0
                    {
                        WriteLog(string.Format("bizid:{0},cno:{1},consume:{2},payment:{3}，未用会员卡储值。"
                           , item.DealPreviewBizContent.biz_id
                           , item.DealPreviewBizContent.cno
                           , item.DealPreviewBizContent.consume_amount
                           , item.DealPreviewBizContent.payment_amount));
                        j++;
                    }
                    else if (!item.IsWeixOrder && item.fanjieflag != 1)//微信储值卡,在会员交易锁定成功后，直接调支付动作。不调交易预览接口和交易提交接口
                    {
                        if (item.IsLock == 0)//为了超时后，再次结账时，能把再次调会员交易预览,须调用的交易预览的biz_id按之前的规则换掉
                        {
                            // An unlocked deal gets a new biz_id. The first 12 characters are
                            // kept, then the time as HHmmssffff and a random 4-digit number are
                            // added. A previewed biz_id may be rejected on reuse after a timeout,
                            // so it cannot be sent again. This needs biz_id to have at least 12
                            // characters, or Substring throws.
                            item.DealPreviewBizContent.biz_id = string.Format("{0}{1}{2}", item.DealPreviewBizContent.biz_id.Substring(0, 12), DateTime.Now.ToString("HHmmssffff"), new Random().Next(1000, 9999));
                        }
                        else if (item.IsLock == 1)
                        {
                            item.DealPreviewBizContent.source = 16;
                        }

                        // Same cashier rule as the invoice request: the login number in mode 3,
                        // otherwise "-1".
                        if (Public.yzorwsh == 3)
                        {
                            item.DealPreviewBizContent.cashier_id = Public.LoginNo;
                        }
                        else
                        {
                            item.DealPreviewBizContent.cashier_id = "-1";
                        }
                        WriteLog(string.Format("bizid:{0},cno:{1},consume:{2},payment:{3},wsh_shop_id:{4}，交易预览开始提交。"
                            , item.DealPreviewBizContent.biz_id
                            , item.DealPreviewBizContent.cno
                            , item.DealPreviewBizContent.consume_amount
                            , item.DealPreviewBizContent.payment_amount, item.WshShopId));
                        // The QR member number replaces cno only for a single-card payment. The
                        // real number is kept in cnoSource.
                        if (!string.IsNullOrEmpty(item.MemQcNo) && Parms.PaySuccessfulResultInfoList.Count == 1)
                        {
                            item.DealPreviewBizContent.cnoSource = item.DealPreviewBizContent.cno;
                            item.DealPreviewBizContent.cno = item.MemQcNo;
                        }
                        else
                        {
                            item.DealPreviewBizContent.cnoSource = "";
                        }

                        string msg = null;
                        string code = null;

                        // Stays null if the call throws. Code 789901 and the resource message then
                        // lead to the error-label branch.
                        Api.ResultInfoResNotList<DealPreviewReturn> resultList = null;
                        try
                        {
                            item.DealPreviewBizContent.isstorecard = item.IsStoreCard;
                            resultList = Api.DealPreview(item.DealPreviewBizContent, out msg, out code,false);
                        }
                        catch (Exception es)
                        {
                            msg = Application.Current.TryFindResource("str_Theremoteinterfaceisnotresponding").ToString() + es.Message;
                            code = "789901";
                        }
                        // Gateway code "0" with a result adds a validation row. The result is also
                        // stored on the entry, so its verify flags and tcId reach the commit and
                        // the event subscribers.
                        if (code == "0")
                        {
                            if (resultList != null && resultList.res != null)
                            {
                                MemberCardPayValidateItem tcpValidate = new MemberCardPayValidateItem(new MemberCardPayValidateItem.MemberCardPayValidateItemParms() { DealPreviewBizContent = item.DealPreviewBizContent, DealPreviewResult = resultList.res, MemberName = item.MemberName, MemberType = item.MemberGradeName, MemberCardNo = item.CardNumber }, item);
                                tcpValidate.Margin = new Thickness(0, 0, 0, 10);

                                // Each row can open and close the shared keypad for its own code
                                // box.
                                tcpValidate.OpenKeyboardHandler += new RoutedEventHandler(Vi_OpenKeyboardHandler);
                                tcpValidate.CloseKeyboardHandler += new EventHandler(Vi_CloseKeyboardHandler);

                                this.MemberValidItemWrap.Children.Add(tcpValidate);
                                item.DealPreviewResult = resultList.res;
                                WriteLog(string.Format("bizid:{0},cno:{1},consume:{2},payment:{3}，交易预览成功。"
                                    , item.DealPreviewBizContent.biz_id
                                    , item.DealPreviewBizContent.cno
                                    , item.DealPreviewBizContent.consume_amount
                                    , item.DealPreviewBizContent.payment_amount));
                            }
                            else
                            {

                                // A missing result disables OK and adds a label asking the cashier
                                // to cancel and swipe again. The final block then turns on only
                                // Cancel.
                                this.btnOk.IsEnabled = false;
                                Label label = new Label();
                                label.FontSize = 18;
                                label.Content = string.Format("{0} {1} 未返回交易预览信息，请取消重新刷卡。", item.MemberName, item.CardNumber);
                                this.MemberValidItemWrap.Children.Add(label);

                                IsAllPreviewSuccess = false;
                                WriteLog(string.Format("bizid:{0},cno:{1},consume:{2},payment:{3}，交易预览失败，CRM未返回交易预览信息。"
                                  , item.DealPreviewBizContent.biz_id
                                  , item.DealPreviewBizContent.cno
                                  , item.DealPreviewBizContent.consume_amount
                                  , item.DealPreviewBizContent.payment_amount));
                            }
                        }
                        else if (resultList != null && resultList.errcode == 1016)//二维码付款方式支付失败，重新用原卡号调交易预览一次
                        {
                            item.DealPreviewBizContent.cno = item.CardNumber;
                            try
                            {
                                item.DealPreviewBizContent.isstorecard = item.IsStoreCard;
                                resultList = Api.DealPreview(item.DealPreviewBizContent, out msg, out code,false);
                            }
                            catch (Exception es)
                            {
                                msg = Application.Current.TryFindResource("str_Theremoteinterfaceisnotresponding").ToString() + es.Message;
                                code = "789901";
                            }
                            if (code == "0")
                            {
                                if (resultList != null && resultList.res != null)
                                {
                                    MemberCardPayValidateItem tcpValidate = new MemberCardPayValidateItem(new MemberCardPayValidateItem.MemberCardPayValidateItemParms() { DealPreviewBizContent = item.DealPreviewBizContent, DealPreviewResult = resultList.res, MemberName = item.MemberName, MemberType = item.MemberGradeName, MemberCardNo = item.CardNumber }, item);
                                    tcpValidate.Margin = new Thickness(0, 0, 0, 10);

                                    tcpValidate.OpenKeyboardHandler += new RoutedEventHandler(Vi_OpenKeyboardHandler);
                                    tcpValidate.CloseKeyboardHandler += new EventHandler(Vi_CloseKeyboardHandler);

                                    this.MemberValidItemWrap.Children.Add(tcpValidate);
                                    item.DealPreviewResult = resultList.res;
                                    WriteLog(string.Format("bizid:{0},cno:{1},consume:{2},payment:{3}，交易预览成功。"
                                        , item.DealPreviewBizContent.biz_id
                                        , item.DealPreviewBizContent.cno
                                        , item.DealPreviewBizContent.consume_amount
                                        , item.DealPreviewBizContent.payment_amount));
                                }
                                else
                                {
                                    this.btnOk.IsEnabled = false;
                                    Label label = new Label();
                                    label.FontSize = 18;
                                    label.Content = string.Format("{0} {1} 未返回交易预览信息，请取消重新刷卡。", item.MemberName, item.CardNumber);
                                    this.MemberValidItemWrap.Children.Add(label);

                                    IsAllPreviewSuccess = false;
                                    WriteLog(string.Format("bizid:{0},cno:{1},consume:{2},payment:{3}，交易预览失败，CRM未返回交易预览信息。"
                                        , item.DealPreviewBizContent.biz_id
                                        , item.DealPreviewBizContent.cno
                                        , item.DealPreviewBizContent.consume_amount
                                        , item.DealPreviewBizContent.payment_amount));
                                }
                            }
                            else
                            {
                                this.btnOk.IsEnabled = false;
                                Label label = new Label();
                                label.FontSize = 18;
                                // The label shows the message from the retry, so the cashier sees
                                // why the second attempt failed.
                                label.Content = string.Format("{0} {1} {2}", item.MemberName, item.CardNumber, msg);
                                this.MemberValidItemWrap.Children.Add(label);

                                IsAllPreviewSuccess = false;
                                WriteLog(string.Format("bizid:{0},cno:{1},consume:{2},payment:{3}，本地接口返回失败。code:{4}，msg:{5}"
                                    , item.DealPreviewBizContent.biz_id
                                    , item.DealPreviewBizContent.cno
                                    , item.DealPreviewBizContent.consume_amount
                                    , item.DealPreviewBizContent.payment_amount, code, msg));
                            }
                        }
                        else
                        {
                            this.btnOk.IsEnabled = false;
                            Label label = new Label();
                            label.FontSize = 18;
                            // Any other failure, including a thrown call, shows the member, card
                            // and message, and keeps OK disabled.
                            label.Content = string.Format("{0} {1} {2}", item.MemberName, item.CardNumber, msg);
                            this.MemberValidItemWrap.Children.Add(label);

                            IsAllPreviewSuccess = false;
                            WriteLog(string.Format("bizid:{0},cno:{1},consume:{2},payment:{3}，本地接口返回失败。code:{4}，msg:{5}"
                                , item.DealPreviewBizContent.biz_id
                                , item.DealPreviewBizContent.cno
                                , item.DealPreviewBizContent.consume_amount
                                , item.DealPreviewBizContent.payment_amount, code, msg));
                        }
                        j++;
                    }
                }

                // If nothing needed previewing and no preview failed, the window closes at once
                // and reports success with no commit. The `&` operator evaluates both sides, which
                // gives the same result here as `&&`.
                if ((MemberValidItemWrap.Children.Count == 0) & IsAllPreviewSuccess)
                {
                    WriteLog("无任何需要交易预览的信息，交易预览窗体关闭。");
                    // Close comes before the event, so subscribers see a closed window. (true,
                    // false) means success with no commit.
                    this.Close();
                    if (this.MemberPayValidResultHandler != null)
                    {
                        this.MemberPayValidResultHandler.Invoke(this.Parms, new MemberPayValidResultEventArgs(true, false,Parms.PaySuccessfulResultInfoList));
                    }
                }

                // Focus goes to the first validate row only, so the outer break always stops after
                // that first row. If both boxes are visible, the password box wins because its
                // focus call is queued last.
                foreach (var item in MemberValidItemWrap.Children)
                {
                    if (item is MemberCardPayValidateItem)
                    {
                        MemberCardPayValidateItem itemMemberCardPayValidateItem = (item as MemberCardPayValidateItem);
                        if (itemMemberCardPayValidateItem != null)
                        {
                            TextBox txt = itemMemberCardPayValidateItem.FindName("verifyCode") as TextBox;
                            PasswordBox pwd = itemMemberCardPayValidateItem.FindName("pwd") as PasswordBox;
                            if (txt != null && txt.Visibility == System.Windows.Visibility.Visible)
                            {
                                // Background priority runs the focus call after layout and input
                                // work, when the box can take focus.
                                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Action(() =>
                                {
                                    System.Windows.Input.Keyboard.Focus(txt);
                                }));
                            }
                            if (pwd != null && pwd.Visibility == System.Windows.Visibility.Visible)
                            {
                                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Action(() =>
                                {
                                    System.Windows.Input.Keyboard.Focus(pwd);
                                }));
                                break;
                            }
                        }
                        break;
                    }
                }

                WriteLog("交易预览窗体打开完成。");
                // The Enter handler is attached only after the preview finishes, so Enter cannot
                // trigger a commit before the rows exist.
                this.PreviewKeyDown += new KeyEventHandler(MemberPayValidWindow_PreviewKeyDown);
                // Turns the window back on after any earlier disable, such as one left by a
                // previous commit.
                this.IsEnabled = true;
                // If any preview failed, only Cancel is enabled, so the cashier can back out and
                // unlock.
                if (IsAllPreviewSuccess)//交易预览成功的相关验证
                {
                    this.btnCancel.IsEnabled = true;
                    this.btnOk.IsEnabled = true;
                }
                else
                {
                    this.btnCancel.IsEnabled = true;
                }

                titleLabel.Content = Application.Current.TryFindResource("str_Memberconsumptionverification").ToString();
                // mainWrap takes focus at once. The queued Background focus calls then move it
                // into the first code box.
                mainWrap.Focus();
            }));
        }

        /// <summary>
        /// Adds one card's face amounts, in fen, to the points base. Credit counts when
        /// stored-value credit earns points, and the two coupon kinds count only when IndexLastBool
        /// is true. Example: credit 10.00 and coupons 5.00 on the last entry add 1000 + 500.
        /// </summary>
        private int SetPricePayMoney(PaySuccessfulResultInfo b, int dPayMoney, bool IndexLastBool = true)
        {
            if (CheckAcreditPaymentMethodPmid(PublicClass.Pmid1001))//储值消费送积分
            {
                dPayMoney += Convert.ToInt32(b.CashForCredit * 100);
            }
            // & evaluates both sides. The pmid check has no side effects, so the result matches
            // &&.
            if (CheckAcreditPaymentMethodPmid(PublicClass.Pmid1002) & IndexLastBool)//储值消费送积分
            {
                dPayMoney += Convert.ToInt32(b.CashForCoupons * 100);
            }
            if (CheckAcreditPaymentMethodPmid(PublicClass.Pmid802) & IndexLastBool)//储值消费送积分
            {
                dPayMoney += Convert.ToInt32(b.CashForDishesCoupons * 100);
            }

            // A card marked ChargeReturnCredit also earns points on its balance payment.
            if (b.ChargeReturnCredit)
            {
                dPayMoney += Convert.ToInt32(b.CashForBalance * 100);
            }

            return dPayMoney;
        }
        /// <summary>
        /// Same shape as SetPricePayMoney, except that the coupon kinds use their stored-pay
        /// amounts, and credit counts only when the stored-value payment method allows it.
        /// </summary>
        private int SetStoredpayPayMoney(PaySuccessfulResultInfo b, int dPayMoney, bool IndexLastBool = true)
        {

            // Points by stored value count the stored-value credit only when the stored-value
            // payment method has isnoshishouflag 1.
            payment payment = BasicsStaticInformationClass.PaymentListsForSettleAccounts.Find(p => p.pmid == PublicClass.Pmid1001);
            if (payment != null && payment.isnoshishouflag == 1)
            {
                if (CheckAcreditPaymentMethodPmid(PublicClass.Pmid1001))//储值消费送积分
                {
                    dPayMoney += Convert.ToInt32(b.CashForCredit * 100);
                }
            }


            if (CheckAcreditPaymentMethodPmid(PublicClass.Pmid1002) & IndexLastBool)//储值消费送积分
            {
                // The stored-pay coupon amounts are already in fen, so unlike the price-based
                // method below they are not multiplied by 100.
                dPayMoney += Convert.ToInt32(b.CashForCouponsStoredPay);
            }
            if (CheckAcreditPaymentMethodPmid(PublicClass.Pmid802) & IndexLastBool)//储值消费送积分
            {
                dPayMoney += Convert.ToInt32(b.CashForDishesCouponsStoredPay);
            }

            if (b.ChargeReturnCredit)//扩展储值，送积分
            {
                dPayMoney += Convert.ToInt32(b.CashForBalance * 100);
            }

            return dPayMoney;
        }

        /// <summary>
        /// Adds a payment's stored-value share to the running amount. Type 8 payments add storedpay
        /// scaled by the ratio of price to originalamount. Every other type adds storedpay as is.
        /// </summary>
        private static int getStoredpay(int dPayMoney, PaymentListItem p)
        {
            if (p.pmtype == 8)
            {
                // 按照比例获取储值抵付金额
                dPayMoney += Convert.ToInt32(p.storedpay * (p.price / p.originalamount));
            }
            else
            {
                dPayMoney += p.storedpay;
            }

            return dPayMoney;
        }

        /// <summary>
        /// True when the pmid appears at least once in the point-earning payment methods for this
        /// checkout.
        /// </summary>
        private bool CheckAcreditPaymentMethodPmid(int PmidTmp)
        {
            if (Parms.AcreditPaymentMethod.Where(o => o == PmidTmp).Count() > 0)
            {
                return true;
            }
            return false;
        }
        private delegate void DealCommitHandler();
        /// <summary>
        /// Hands DoDealCommit to a thread-pool thread so that BtnOk_Click can return while the
        /// commits and any polling run.
        /// </summary>
        private void BeginDealCommit()
        {
            DealCommitHandler Handler = new DealCommitHandler(DoDealCommit);
            Handler.BeginInvoke(EndDealCommit, Handler);
        }
        private void EndDealCommit(IAsyncResult ar)
        {
            (ar.AsyncState as DealCommitHandler).EndInvoke(ar);
        }

        /// <summary>
        /// Runs on the worker thread. The outer catch ignores any exception, so none of them
        /// reaches EndDealCommit.
        /// </summary>
        private void DoDealCommit()//会员交易提交按钮点击
        {
            try
            {
                List<DealCommitModel> parms = new List<DealCommitModel>();

                // The commit list is collected on the UI thread, because the password and text
                // boxes can only be read there. The commits themselves run on the worker thread.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    // The wait panel replaces the rows and buttons until the commit ends or the
                    // cashier acts.
                    SpWait.Visibility = System.Windows.Visibility.Visible;
                    gifctl.AnimatedGIFControlLoaded(2);
                    gifctl.StartAnimate();
                    mainWrap.Visibility = System.Windows.Visibility.Hidden;
                    buttonGrid.Visibility = System.Windows.Visibility.Hidden;

                    // The 120-second countdown starts before the first commit. DoConsumeView
                    // checks the countdown and stops polling once it drops below 2.
                    Fun();
                    foreach (var item in MemberValidItemWrap.Children)
                    {
                        if (item is MemberCardPayValidateItem)
                        {
                            MemberCardPayValidateItem vi = (item as MemberCardPayValidateItem);

                            if (SuccessedCards.Where(o => o == vi.Parms.DealPreviewBizContent.biz_id).Count() == 0)//未成功的，进行验证，成功的不支持提交动作
                            {
                                #region 提交支付
                                TextBox txt = vi.FindName("verifyCode") as TextBox;
                                PasswordBox pwd = vi.FindName("pwd") as PasswordBox;


                                Label lbVerifyName = vi.FindName("lbVerifyName") as Label;
                                // verify stays empty for rows that asked for neither a password
                                // nor SMS.
                                string verify = string.Empty;
                                if (vi.Parms.DealPreviewResult.verify_password == true)
                                {
                                    verify = pwd.Password;
                                }
                                else if (vi.Parms.DealPreviewResult.verify_sms == true)
                                {
                                    verify = txt.Text;
                                }
                                // deal_id is the preview's tcId, which DealCommit passes on to the
                                // status poll.
                                parms.Add(new DealCommitModel()
                                {
                                    isstorecard = vi.Parms.DealPreviewBizContent.isstorecard,
                                    cno = vi.Parms.DealPreviewBizContent.cno,
                                    biz_id = vi.Parms.DealPreviewBizContent.biz_id,
                                    deal_id = vi.Parms.DealPreviewResult.tcId,
                                    verify = verify
                                });
                                #endregion
                            }
                        }
                    }
                }));

                bool commitAll = false;
                // Cards are committed one at a time, and the first failure stops the loop.
                // commitAll therefore shows only the last card tried, and it is true only if every
                // card in the list succeeded.
                foreach (var item in parms)
                {
                    string msg = null;
                    string stored_pay = "0";
                    string stored_sale_pay = "0";
                    string credit = "";
                    string balance = "";
                    int errcode = 0;

                    // Each DealCommit call can block for a long time while it polls. The loop
                    // waits for it before moving on to the next card.
                    if (!DealCommit(item.isstorecard, item.biz_id, item.deal_id, item.verify, out msg, out stored_pay, out stored_sale_pay,out credit,out balance,out errcode))
                    {
                        Api.WriteLog("结账-会员交易提交", string.Format("bizid：{0}，cno：{1}，msg：{2}，交易提交失败。", item.biz_id, item.cno, msg));
                        commitAll = false;

                        // For a known error code, the wait screen is hidden and the message is
                        // shown, so the cashier can correct the code and try again.
                        if (errcode != 0 && errcode!=44444)
                        {
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                disTimer.Stop();
                                gifctl.StopAnimate();
                                // DialogResult is read here to skip updating a window that has
                                // already closed with a false result.
                                if (DialogResult == null || DialogResult == true)
                                {
                                    SpWait.Visibility = System.Windows.Visibility.Hidden;
                                    mainWrap.Visibility = System.Windows.Visibility.Visible;
                                    buttonGrid.Visibility = System.Windows.Visibility.Visible;

                                    Toast toast = Toast.makeText(mainWrap, msg);
                                    toast.show();
                                }
                            }));
                        }
                        // Error 44444 means the result is unknown. Instead of a retry, the manual
                        // confirm or give-up panel is shown.
                        if (errcode == 44444)
                        {
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                disTimer.Stop();
                                SpFailed.Visibility = System.Windows.Visibility.Visible;//失败提示收银员是否确认交易成功，手动确认
                                SpWait.Visibility = System.Windows.Visibility.Collapsed;
                                
                                gifctl.StopAnimate();
                            }));
                        }
                        // The break leaves later cards uncommitted. The next OK sends them again,
                        // together with the one that failed.
                        UnSuccessedCards.Add(item.biz_id);
                        break;
                    }
                    else
                    {
                        commitAll = true;
                        Api.WriteLog("结账-会员交易提交", string.Format("bizid：{0}，cno：{1}，交易提交成功。", item.biz_id, item.cno));

                        // The commit results are copied to every entry whose card or QR number
                        // matches and whose biz_id matches.
                        foreach (var resultInfo in Parms.PaySuccessfulResultInfoList)
                        {
                            int yzorwsh = Public.yzorwsh;

                            // In mode 7 both matches are combined in one condition. Other modes
                            // nest the biz_id check. Either way, an entry matches on card number
                            // or QR number together with the same biz_id.
                            if (yzorwsh == 7)
                            {
                                if ((resultInfo.CardNumber == item.cno|| resultInfo.MemQcNo == item.cno) && resultInfo.DealPreviewBizContent.biz_id == item.biz_id)
                                {
                                    SetPaySuccessfulResultInfo(stored_pay, stored_sale_pay, credit, balance, resultInfo);
                                }
                            }
                            else
                            {
                                if (resultInfo.CardNumber == item.cno|| resultInfo.MemQcNo == item.cno)
                                {
                                    if (resultInfo.DealPreviewBizContent.biz_id == item.biz_id)
                                    {
                                        SetPaySuccessfulResultInfo(stored_pay, stored_sale_pay, credit, balance, resultInfo);
                                    }
                                }

                            }
                        }

                        #region 储值卡支付开发票
                        // The invoice step runs only after a confirmed commit. Its exceptions are
                        // ignored, so an invoice problem never undoes or stops the commit.
                        try
                        {

                            string omsg;
                            int shop_total = -1;
                            string errorcodetmp;

                            // An invoice is requested only when both the global flag and this
                            // window's flag are on, and some stored value was paid. In every other
                            // case invoiceprice is set to 0.
                            if (Public.invoiceflag == 1 && InvoiceFlag == true)
                            {
                                // Modes 1, 4, 5 and 8 ask the receipt service, and mode 7 uses the
                                // stored-value sale amount directly. Any other mode leaves
                                // invoiceprice as it was.
                                switch (Public.yzorwsh)
                                {
                                    case 1:
                                    case 4:
                                    case 5:
                                    case 8:
                                        // The stored pay arrives as a fen string. Only a positive
                                        // value leads to an invoice amount.
                                        if (Convert.ToInt32(stored_pay) > 0)
                                        {
                                            payment tmpPayment = BasicsStaticInformationClass.PaymentListsForSettleAccounts.Where(t => t.pmid == PublicClass.Pmid1003).FirstOrDefault();
                                            // If the stored-value payment method has
                                            // isnoinvoiceflag 0, the invoice amount is 0 and the
                                            // receipt service is not called.
                                            if (tmpPayment != null && tmpPayment.isnoinvoiceflag == 0)
                                            {
                                                shop_total = 0;
                                            }
                                            else
                                            {
                                                // A failed query leaves shop_total at -1, and that
                                                // is what is stored as invoiceprice.
                                                chargeReceiptstat(item, Convert.ToInt32(stored_sale_pay), out omsg, out shop_total, out errorcodetmp);
                                            }
                                            foreach (var resultInfo in Parms.PaySuccessfulResultInfoList)
                                            {
                                                if(resultInfo.CardNumber == item.cno|| resultInfo.MemQcNo == item.cno)
                                                {
                                                    if (resultInfo.DealPreviewBizContent.biz_id == item.biz_id)
                                                    {
                                                        resultInfo.invoiceprice = shop_total;
                                                    }
                                                }
                                            }
                                        }

                                        break;
                                    case 7:
                                        if (Convert.ToInt32(stored_pay) > 0)
                                        {
                                            foreach (var resultInfo in Parms.PaySuccessfulResultInfoList)
                                            {
                                                if (resultInfo.CardNumber == item.cno || resultInfo.MemQcNo == item.cno)
                                                {
                                                    if (resultInfo.DealPreviewBizContent.biz_id == item.biz_id)
                                                    {
                                                        // In mode 7 the invoice amount is the whole
                                                        // stored-value sale. Example: stored_sale_pay "3000"
                                                        // gives 3000.
                                                        resultInfo.invoiceprice = Convert.ToInt32(stored_sale_pay);
                                                    }
                                                }
                                            }
                                        }
                                        break;
                                }
                            }
                            else
                            {
                                foreach (var resultInfo in Parms.PaySuccessfulResultInfoList)
                                {
                                    if (resultInfo.CardNumber == item.cno|| resultInfo.MemQcNo == item.cno)
                                    {
                                        if (resultInfo.DealPreviewBizContent.biz_id == item.biz_id)
                                        {
                                            resultInfo.invoiceprice = 0;
                                        }
                                    }
                                }
                            }
                            
                        }
                        catch (Exception)
                        {
                            
                        }
                        #endregion

                        // The card type is stored per biz_id because the cancel request needs it
                        // later. Remove is called before Add so that a repeated biz_id does not
                        // throw on a duplicate key.
                        SuccessedCards.Add(item.biz_id);
                        SuccessedCardList.Remove(item.biz_id);
                        SuccessedCardList.Add(item.biz_id, item.isstorecard);
                    }
                }

                // True only when the loop ran to the end without a failure. An empty list also
                // leaves it false.
                if (commitAll)
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        this.btnOk.IsEnabled = false;

                        WriteLog("会员交易提交结束，全部项目成功执行完毕，交易预览窗体关闭。");
                        // The window closes and then (true, true) reports every commit as done.
                        this.Close();
                        if (this.MemberPayValidResultHandler != null)
                        {
                            this.MemberPayValidResultHandler.Invoke(this.Parms, new MemberPayValidResultEventArgs(true, true,Parms.PaySuccessfulResultInfoList));
                        }
                    }));
                }
                else {
                    // On partial failure the window stays open, and committed cards remain in
                    // SuccessedCards so that Cancel can undo them.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        // Turns the window and OK back on and releases the guard, so the remaining
                        // cards can be tried again.
                        this.IsEnabled = true;
                        btnOk.IsEnabled = true;
                        SetBtnOkBoolFalse();

                        UIElement elementWithFocus = System.Windows.Input.Keyboard.FocusedElement as UIElement;
                        TraversalRequest request = new TraversalRequest(FocusNavigationDirection.Previous);
                        if (elementWithFocus != null)
                        {
                            elementWithFocus.MoveFocus(request);//由回车而引起的每次焦点切换,都会触发btnOk的GotFocus事件,而处理完成后再次切回前一个焦点,以便连续处理下一个只需要回车的控件
                        }
                    }));

                    
                    WriteLog("会员交易提交结束，有未交易成功的项目，交易预览窗体未关闭。");
                }
            }
            catch (Exception)
            {
            }
           
        }

        /// <summary>
        /// Parses the fen strings from the commit or the poll onto the entry. Empty balance or
        /// credit leaves the preview's values in place. A non-numeric string makes Convert throw.
        /// </summary>
        private static void SetPaySuccessfulResultInfo(string stored_pay, string stored_sale_pay, string credit, string balance, PaySuccessfulResultInfo p)
        {
            p.StoredPay = Convert.ToInt32(stored_pay);
            p.StoredSalepay = Convert.ToInt32(stored_sale_pay);
            if (string.IsNullOrEmpty(balance) == false)
            {
                p.DealPreviewResult.balance = Convert.ToDouble(balance);
            }
            if (string.IsNullOrEmpty(credit) == false)
            {
                p.DealPreviewResult.credit = Convert.ToInt32(credit);
            }
        }

        private delegate void DealCancelHandler();
        /// <summary>
        /// The buttons are disabled on the calling UI thread before any work starts, so a second
        /// click or Escape cannot start another cancel.
        /// </summary>
        private void BeginDealCancel()
        {
            this.btnCancel.IsEnabled = false;
            this.btnOk.IsEnabled = false;
            DealCancelHandler Handler = new DealCancelHandler(DoDealCancel);
            Handler.BeginInvoke(EndDealCancel, Handler);
        }
        private void EndDealCancel(IAsyncResult ar)
        {
            (ar.AsyncState as DealCancelHandler).EndInvoke(ar);
        }
        /// <summary>
        /// Committed deals are cancelled newest first, and each one is removed only after a
        /// confirmed cancel. The window closes and reports failure only when every cancel succeeds.
        /// </summary>
        private void DoDealCancel()
        {
            // The whole cancel runs inside Invoke on the UI thread, including the network calls
            // and dialogs, so the window does not respond until it ends.
            this.Dispatcher.Invoke(new Action(() =>
            {
                #region 会员交易撤销
                Api.WriteLog("结账-会员交易撤销", "会员交易撤销按钮点击。");
                if (SuccessedCards.Count() > 0)//会员交易提交成功的会员卡
                {
                    // Walking backwards lets RemoveAt drop a cancelled biz_id without shifting
                    // entries that have not been visited yet.
                    for (int i = SuccessedCards.Count - 1; i >= 0; i--)
                    {
                        string omsg, code;
                        string bizid = SuccessedCards[i];
                        Api.WriteLog("结账-会员交易撤销", bizid + "会员交易撤销提交开始。");


                        string memberphone = "";
                        int amount = 0;

                        // Looks up the member phone and amount for this biz_id in the payment
                        // list, for the cancel request.
                        WindowCommon.GetMemberphoneAndamount(Parms.PaymentList, bizid, out memberphone, out amount);
                        // The indexer throws if a biz_id is missing from SuccessedCardList. Every
                        // biz_id added to SuccessedCards is added there at the same moment.
                        Api.ResultInfoResNotList<dealCancelResult> resultlist = Api.DealCancel(new DealCancelRequest() { isstorecard = SuccessedCardList[bizid], biz_id = bizid, memberphone = memberphone, amount = amount }, out omsg, out code,false);
                        if (code == "0")
                        {
                            if (resultlist != null)
                            {
                                if (resultlist.errcode == 0)
                                {
                                    Api.WriteLog("结账-会员交易撤销", bizid + "会员交易撤销提交成功。");
                                    SuccessedCards.RemoveAt(i);
                                }
                                else
                                {
                                    Api.WriteLog("结账-会员交易撤销", bizid + "会员交易撤销，CRM接口返回失败。" + resultlist.errcode + resultlist.errmsg + resultlist.res.result);
                                }
                            }
                            else
                            {
                                Api.WriteLog("结账-会员交易撤销", bizid + "会员交易撤销，CRM接口未返回结果。");
                            }
                        }
                        else
                        {
                            Api.WriteLog("结账-会员交易撤销", bizid + "会员交易撤销，本地接口返回失败。" + code + omsg);
                        }
                        Api.WriteLog("结账-会员交易撤销", bizid + "会员交易撤销提交结束。");
                    }
                }

                // Also true when nothing was committed, so Cancel right after the preview goes
                // straight to unlocking.
                if (SuccessedCards.Count() == 0)//会员卡交易全部撤销成功
                {
                    foreach (PaySuccessfulResultInfo item in Parms.PaySuccessfulResultInfoList)
                    {
                        // Every entry is unlocked, including entries that had no preview because
                        // of a zero amount or a WeChat order.
                        GatewayModel<string> gdm = new MemberService().DealUnlock(new DealUnlockRequestModel()
                        {
                            isstorecard = item.IsStoreCard,
                            cashier_id = -1,
                            cno = item.CardNumber,
                            is_mall = 0
                        }, false);

                        // Error 90029 from unlock counts as success along with 0. Any other
                        // failure leaves the window open with both buttons enabled.
                        if (gdm == null || gdm.list == null || (gdm.list.errcode != 0 && gdm.list.errcode != 90029))
                        {
                            //错误编码m_202205261016 交易锁定解锁失败 如网络断开等
                            SimpleReminder sr = new SimpleReminder(Application.Current.FindResource("m_202205261016").ToString(), 2);
                            sr.ShowDialog();
                            btnCancel.IsEnabled = true;
                            btnOk.IsEnabled = true;
                            this.IsEnabled = true;
                            // Returning here leaves cards unlocked earlier in this loop as they
                            // are. SuccessedCards is already empty, so the next Cancel starts
                            // unlocking again from the first entry.
                            return;
                        }
                        
                        // Each card gets a new biz_id after unlocking, so the next checkout
                        // previews under an id the service has not seen.
                        item.DealPreviewBizContent.biz_id = string.Format("{0}{1}{2}", item.DealPreviewBizContent.biz_id.Substring(0, 12), DateTime.Now.ToString("HHmmssffff"), new Random().Next(1000, 9999));

                        // When isKc is 0, the card's payment details are saved against the bill so
                        // the next preview can be rebuilt. A failure there also keeps the window
                        // open.
                        if (IsKc == 0)
                        {
                            ApiModel model = new MemberService().DealPreviewParameter(new
                            {
                                billid = Parms.billid,
                                cno = item.CardNumber,
                                source = JsonConvert.SerializeObject(new MemberModel
                                {
                                    AcCashForDishesCoupons = item.AcCashForDishesCoupons,
                                    CardNumber = item.CardNumber,
                                    CashForBalance = item.CashForBalance,
                                    CashForCoupons = item.CashForCoupons,
                                    CashForCouponsStoredPay = item.CashForCouponsStoredPay,
                                    CashForCredit = item.CashForCredit,
                                    CashForDishesCoupons = item.CashForDishesCoupons,
                                    CashForDishesCouponsEnable = item.CashForDishesCouponsEnable,
                                    CashForDishesCouponsStoredPay = item.CashForDishesCouponsStoredPay,
                                    ChargeReturnCredit = item.ChargeReturnCredit,
                                    DealPreviewBizContent = item.DealPreviewBizContent,
                                    MemberFavorable = item.MemberFavorable,
                                    MemberGrade = item.MemberGrade,
                                    MemberGradeName = item.MemberGradeName,
                                    MemberName = item.MemberName,
                                    MemberPhone = item.MemberPhone,
                                    MemQcNo = item.MemQcNo,
                                    set_charge = item.set_charge,
                                    UseCouponList = item.memberUseCouponList
                                })
                            }, false);

                            if (model == null || model.code != "0")
                            {
                                //错误编码m_202205261016 交易锁定解锁失败 如网络断开等
                                SimpleReminder sr = new SimpleReminder(Application.Current.FindResource("m_202205261016").ToString(), 2);
                                sr.ShowDialog();
                                btnCancel.IsEnabled = true;
                                btnOk.IsEnabled = true;
                                this.IsEnabled = true;
                                return;
                            }
                        }
                    }
                    // Close comes before the event. (false, false) tells subscribers that the
                    // member deals were cancelled.
                    this.Close();
                    if (this.MemberPayValidResultHandler != null)
                    {
                        this.MemberPayValidResultHandler.Invoke(this.Parms, new MemberPayValidResultEventArgs(false,false,Parms.PaySuccessfulResultInfoList));
                    }
                }
                else
                {
                    Toast toast = Toast.makeText(mainWrap, Application.Current.TryFindResource("str_Thereareunrevokedtransactions").ToString());
                    toast.show();

                    btnCancel.IsEnabled = true;
                    btnOk.IsEnabled = true;
                    this.IsEnabled = true;
                }
                #endregion
                // Restores the normal title whether the cancel succeeded or not.
                titleLabel.Content = Application.Current.TryFindResource("str_Memberconsumptionverification").ToString();
            }));
        }


        #region 提交等待倒计时
        /// <summary>
        /// 开始120秒倒计时
        /// </summary>
        public void Fun()
        {
            // Each call makes a new timer and gives it its own tick handler. Stopping the
            // countdown relies on disTimer pointing at the newest one.
            disTimer = new DispatcherTimer();
            disTimer.Interval = new TimeSpan(0, 0, 0, 1);
            disTimer.Tick += new EventHandler(DisTimer_Tick);
            countSecond = 120;
            disTimer.Start();
        }
        private void DisTimer_Tick(object sender, EventArgs e)
        {
            // At 0 the timer stops and the label empties. Any polling still running has already
            // stopped, because it quits once the count drops below 2.
            if (countSecond == 0)
            {
                disTimer.Stop();
                LblJSQ.Content = "";
                return;
            }
            // The manual confirm and give-up options appear once 100 seconds or fewer remain,
            // which is 20 seconds after the wait starts.
            if (countSecond < 101)
            {

                // Ticks run on the UI thread, so this Invoke runs at once, in place.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    LblConfirm.Visibility = System.Windows.Visibility.Visible;
                    LblGiveup.Visibility = System.Windows.Visibility.Visible;
                    TxbTs.Visibility = System.Windows.Visibility.Visible;
                }));

            }

            // Ticks run on the UI thread, so the else branch only covers a call from another
            // thread.
            if (LblJSQ.Dispatcher.CheckAccess())
            {
                // The label shows the value before the decrement, so the first tick shows 120 and
                // the count then drops to 119.
                LblJSQ.Content = countSecond;
                countSecond--;


            }
            else
            {
                //跨线程调用lbl  
                LblJSQ.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
                {
                    LblJSQ.Content = countSecond;
                    countSecond--;
                }));
            }
        }
        //收银员点击此按钮弹出重刷界面
        private void LblConfirm_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            // Opens the retry panel and disables both pairs of confirm and give-up labels until
            // LblWKK_MouseDown closes it.
            GrdReTry.Visibility = System.Windows.Visibility.Visible;
            GrdReTry.Background.Opacity = 0.7;
           
            LblConfirm.IsEnabled = false;
            LblConfirm2.IsEnabled = false;
            LblGiveup.IsEnabled = false;
            LblGiveup2.IsEnabled = false;
        }
        //收银员点击此按钮立即结束倒计时并退回上级
        private void LblGiveup_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            // Setting the countdown to 0 makes any DoConsumeView poll still running stop at its
            // next try.
            countSecond = 0;
            BeginDealCancel();
            // Close runs right after the cancel is queued. Any failure message from the cancel
            // then lands on a closed window.
            this.Close();

            WriteLog(Application.Current.TryFindResource("str_Userclickstoabandonpayment").ToString());
        }

        //收银员点击此按钮关闭警告弹框
        private void LblWKK_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            // Turns the confirm and give-up labels back on and hides the retry panel, returning to
            // the countdown.
            LblConfirm.IsEnabled = true;
            LblConfirm2.IsEnabled = true;
            LblGiveup.IsEnabled = true;
            LblGiveup2.IsEnabled = true;
            GrdReTry.Visibility = System.Windows.Visibility.Collapsed;
            WriteLog(Application.Current.TryFindResource("str_Clicknotreceiveddebitinformation").ToString());
        }
        //收银员点击此按钮直接视为结账成功
        private void LblYKK_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            // The window closes first. The entries are marked only if someone subscribes, and then
            // success is reported with no confirmation from the service.
            this.Close();

            if (this.MemberPayValidResultHandler != null)
            {
                WriteLog(Application.Current.TryFindResource("str_Manuallyconfirmtostarttransaction").ToString());
                foreach (var item in Parms.PaySuccessfulResultInfoList)
                {
                    // BuluFlag 1 marks every entry as confirmed by hand, including entries that
                    // were never committed.
                    item.BuluFlag = 1;
                }
                this.MemberPayValidResultHandler.Invoke(this.Parms, new MemberPayValidResultEventArgs(true, true, this.Parms.PaySuccessfulResultInfoList));
            }

            WriteLog(Application.Current.TryFindResource("str_Manuallyconfirmtransactioncompleted").ToString());
        }
        #endregion
        #region 日志记录以及托管
        /// <summary>
        /// All messages from this window go under one log category taken from the resources.
        /// </summary>
        private void WriteLog(string content)
        {
            Api.WriteLog(Application.Current.TryFindResource("str_Membertransactionsubmission").ToString(), content);
        }

        /// <summary>
        /// Unloading stops the timer and animation and clears the grid, so the popup keypad is
        /// removed with the page.
        /// </summary>
        private void MemberPayValidName_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Stops the countdown and the animation, and removes rootGrid's children, the
                // keypad popup among them.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    disTimer.Stop();
                    gifctl.StopAnimate();

                    this.rootGrid.Children.Clear();//页面退出，移除弹框
                }));

                // The keypad, focus targets, lists and service are released after unload. Any
                // exception during cleanup is ignored.
                this.popupNumericKeyboard = null;
                this.focusedPasswordBox = null;
                this.focusedTextBox = null;
                this.keyboard = null;
                this.SuccessedCards = null;
                this.UnSuccessedCards = null;
                this.storedValueService = null;
                
            }
            catch (Exception)
            {
            }
        }
        #endregion
        #endregion
        #region MemberPayValidResultEventArgs

        /// <summary>
        /// IsSuccess false means the deals were cancelled and unlocked. IsDealCommitSuccess false
        /// with IsSuccess true means nothing needed committing.
        /// </summary>
        public class MemberPayValidResultEventArgs : EventArgs//交易预览，提交会用
        {
            private bool _IsSuccess;
            /// <summary>
            /// Holds the same list instance that the window changed in place, not a copy, so
            /// subscribers see every update made to the entries.
            /// </summary>
            private List<PaySuccessfulResultInfo> _paySuccessfulResultInfoList;
            private bool _IsDealCommitSuccess;
            public bool IsSuccess
            {
                get { return _IsSuccess; }
            }

            public List<PaySuccessfulResultInfo> PaySuccessfulResultInfoList
            {
                get { return _paySuccessfulResultInfoList; }
            }

            public bool IsDealCommitSuccess
            {
                get { return _IsDealCommitSuccess; }
            }

            /// <summary>
            /// Every caller passes Parms.PaySuccessfulResultInfoList as the third argument.
            /// </summary>
            public MemberPayValidResultEventArgs(bool isSuccess, bool isDealCommitSuccess, List<PaySuccessfulResultInfo> paySuccessfulResultInfo)
            {
                _IsSuccess = isSuccess;
                _IsDealCommitSuccess = isDealCommitSuccess;
                _paySuccessfulResultInfoList = paySuccessfulResultInfo;
            }
        }
        #endregion
    }
}
