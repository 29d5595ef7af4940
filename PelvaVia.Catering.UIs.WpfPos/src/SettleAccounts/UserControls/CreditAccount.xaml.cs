/*
 * Lets a cashier put all or part of a bill's outstanding amount on a customer's credit account,
 * then reports the outcome to the caller and closes the hosting window. After the amount and a
 * customer keyword are checked, a customer lookup through TradeService either shows the single
 * match or a paged list of five per page; choosing an account starts a commit on a worker thread
 * through an async delegate. A result code that needs no follow-up settles the payment at once; a
 * timeout code or exception starts polling on that worker, while a one-second DispatcherTimer
 * counts down from 120 on the UI thread. The worker and the UI thread share IsStopQuery,
 * countSecond and the result fields, and the worker touches UI elements only through
 * Dispatcher.Invoke. An on-screen calculator and a popup keyboard provide input when
 * Public.isFullKeyboard is off.
 */
using SimpleReminder = PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder;
using CSWPFAnimatedGIF;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.FastFood;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.CreditAccount;
using PelvaVia.Catering.Service.Trade;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls
{
    /// <summary>
    /// CreditAccount.xaml 的交互逻辑
    /// </summary>
    public partial class CreditAccount : UserControl
    {
        /// <summary>
        /// 用于创建账单的编号 
        /// </summary>
        string Billno = "";
        /// <summary>
        /// Outstanding amount taken from the source; when Source.IsLimitMoney is 0, the credit
        /// amount may not exceed it.
        /// </summary>
        double SqMoney = 0;
        /// <summary>
        /// Credit amount parsed in BtnOK_Click; it goes into every commit request and is reported
        /// as PayMoney on success.
        /// </summary>
        double GzMoney;
        /// <summary>
        /// Customer whose account is charged, set by a single lookup match or by a list click; its
        /// custom, creditid, contacts and mobile fill the success result.
        /// </summary>
        QueryCustomerInfoReturns Data = new QueryCustomerInfoReturns();
        TradeService tradeService = new TradeService();
        /// <summary>
        /// Receives every outcome of this control: cancel (IsCancel true), failure (PayMsg set) or
        /// success (gzBillId and customer fields set).
        /// </summary>
        private EventHandler<PaySuccessfulEventArgs> OnPaySuccessful;
        /// <summary>
        /// Full lookup result; the paging handlers reload pages from this list.
        /// </summary>
        List<QueryCustomerInfoReturns> info;
        string keywords = "";
        PayWindowSource Source;
        /// <summary>
        /// Page_index is the zero-based page shown; Page_count is recomputed by LoadCustomerInfo on
        /// each load.
        /// </summary>
        int Page_index, Page_count;
        /// <summary>
        /// Credit account id reused by Button_Click and BtnOK2_Click when they rebuild a commit
        /// request.
        /// </summary>
        int creditid;
        /// <summary>
        /// Id sent with the commit and echoed in the success result; chosen anew on each commit in
        /// GzDealCommit.
        /// </summary>
        string gzBillId = "";
        TextBox txtinput = new TextBox();
        /// <summary>
        /// Replaced with a fresh timer by Fun on every commit attempt.
        /// </summary>
        DispatcherTimer disTimer = new DispatcherTimer();
        /// <summary>
        /// Seconds left in the countdown; DisTimer_Tick decrements it on the UI thread and PayQuery
        /// reads it on the worker to stop polling near zero.
        /// </summary>
        int countSecond = 120;
        //发送查询请求标识
        bool isNeedQuerey = false;
        //线下支付结束标识
        bool IsStopQuery = false;
        /// <summary>
        /// Polling verdict: null means polling produced no definite answer, true or false come from
        /// the query codes in PayQuery.
        /// </summary>
        bool? isPaySuccess;

        #region 键盘相关属性
        /// <summary>
        /// 键盘Popup
        /// </summary>
        private Popup popupKeyboards;
        /// <summary>
        /// 有焦点的TextBox
        /// </summary>
        private TextBox focusedTextBox;
        #endregion

        /// <summary>
        /// Both arguments are kept for the life of the control; the callback is raised on every
        /// exit path, and the control expects to sit in a Grid that is the direct child of the
        /// Window it closes.
        /// </summary>
        public CreditAccount(PayWindowSource source, EventHandler<PaySuccessfulEventArgs> onPaySuccessful)
        {
            InitializeComponent();

            this.Source = source;

            // For the table number held in FastFoodClass.KCtableNo, a timestamp becomes the bill
            // number unless the source already carries a credit bill id, in which case the source
            // bill number is kept.
            if (this.Source.Billno == FastFoodClass.KCtableNo)
            {
                Billno = string.IsNullOrEmpty(source.gzBillid) ? KCFunctionClass.GetTimestamp() : this.Source.Billno;
            }
            else
            {
                Billno = this.Source.Billno;
            }
            this.OnPaySuccessful = onPaySuccessful;
            SqMoney = this.Source.Money;
            // Prefills the remaining amount; e.g. Money 100 and depositMoney 30 show "70.00".
            TxtCreditAmount.Text = (SqMoney - Source.depositMoney).ToString("0.00");

            #region 键盘相关逻辑
            // The popup keyboard is only built for the customer box, and only when the full
            // keyboard mode is off.
            if (!Public.isFullKeyboard)
            {
                CreateKeyboards(TxtCreditCustomer);
            }
            #endregion

        }

        /// <summary>
        /// Drops the references to the lookup results; failures are only logged.
        /// </summary>
        private void CreditAccount_Closed(object sender, EventArgs e)
        {
            try
            {
                this.Data = null;
                info = null;
            }
            catch (Exception ex)
            {
                WriteLog(Application.Current.TryFindResource("str_Anabnormaloccurredintheshutdowninterface").ToString() + ex.Message);
            }
        }

        /// <summary>
        /// Reports a cancel, then closes the hosting window; nothing happens when no callback was
        /// supplied.
        /// </summary>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            if (OnPaySuccessful != null)
            {
                PaySuccessfulResultInfo paySuccessfulResult = new PaySuccessfulResultInfo();
                paySuccessfulResult.PaymentType = PaymentType.CreditAccount;
                paySuccessfulResult.IsCancel = true;
                OnPaySuccessful(Source, new PaySuccessfulEventArgs(paySuccessfulResult));
                if (this.Parent != null)
                {
                    ((this.Parent as Grid).Parent as Window).Close();
                }
            }
        }

        /// <summary>
        /// Same cancel path as BtnCancel_Click, for the close image.
        /// </summary>
        private void ImgClose_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            if (OnPaySuccessful != null)
            {
                PaySuccessfulResultInfo paySuccessfulResult = new PaySuccessfulResultInfo();
                paySuccessfulResult.PaymentType = PaymentType.CreditAccount;
                paySuccessfulResult.IsCancel = true;
                OnPaySuccessful(Source, new PaySuccessfulEventArgs(paySuccessfulResult));
                if (this.Parent != null)
                {
                    ((this.Parent as Grid).Parent as Window).Close();
                }
            }
        }

        /// <summary>
        /// Checks run in order and stop at the first failure: empty amount, amount over the
        /// outstanding sum when limiting is on, zero amount, empty customer, then the deposit
        /// limit.
        /// </summary>
        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            if (string.IsNullOrEmpty(TxtCreditAmount.Text.ToString()))
            {
                Toast.makeText(GrdMain, Application.Current.TryFindResource("str_Pleaseentertheamountofcreditaccount").ToString()).show();
                return;
            }
            // TextChanged keeps the box to an amount format, so the text is expected to parse
            // here.
            GzMoney = Convert.ToDouble(TxtCreditAmount.Text.ToString());
            // Over-limit amounts are allowed only when IsLimitMoney is non-zero.
            if (GzMoney > SqMoney && Source.IsLimitMoney == 0)
            {
                Toast.makeText(GrdMain, Application.Current.TryFindResource("str_Theamountofcreditaccountcannotbegreaterthantheoutstandingamount").ToString()).show();
                return;
            }
            if (GzMoney == 0)
            {
                Toast.makeText(GrdMain, Application.Current.TryFindResource("str_Theamountofcreditaccountcannotbe0").ToString()).show();
                return;
            }
            keywords = TxtCreditCustomer.Text.Trim().ToString();
            if (string.IsNullOrEmpty(keywords))
            {
                Toast.makeText(GrdMain, Application.Current.TryFindResource("str_Pleaseenterthecreditaccountcustomer").ToString()).show();
                TxtCreditCustomer.Focus();
                return;
            }

            // With a deposit, the amount must fit in what the deposit leaves; e.g. Money 100,
            // depositMoney 30, amount 80 is rejected because 80 > 70.
            if (Source.depositMoney > 0 && GzMoney > (Source.Money - Source.depositMoney))
            {
                TxtCreditAmount.Focus();
                TxtCreditAmount.SelectAll();
                new SimpleReminder(Application.Current.FindResource("m_202206061426").ToString(), 2).ShowDialog();
                return;
            }

            // The lookup decides whether the single-customer panel or the paged list is shown; no
            // money moves yet.
            QueryCustomerInfo(keywords);
        }
        /// <summary>
        /// 客户信息查询
        /// </summary>
        /// <param name="keywords"></param>
        private void QueryCustomerInfo(string keywords)
        {
            // message stays empty until a response arrives, so the catch toast is empty if the
            // call itself throws.
            string message = "";
            string code = "";
            int total = 0;
            try
            {
                QueryCustomerInfoRequest req = new QueryCustomerInfoRequest();
                req.keyword = keywords;
                req.ognno = Public.OgnNo;
                QueryCustomerInfoReturnsModel res = tradeService.GetQueryCustomerInfo(req, true);
                if (res != null)
                {
                    message = res.msg;
                    code = res.code;
                    // int.Parse throws on a missing or non-numeric total, which lands in the catch
                    // and shows the server message.
                    total = int.Parse(res.total);
                }
                // "1000" is the only code treated as a successful lookup; a null response leaves
                // code empty and falls to the not-found toast.
                if (code == "1000")
                {
                    if (total > 0)
                    {
                        info = new List<QueryCustomerInfoReturns>();
                        info = res.data;
                        if (info != null && info.Count > 0)
                        {
                            // A single match is only accepted when its state is 0 and its
                            // available amount covers GzMoney.
                            if (info.Count == 1)
                            {
                                if (info[0].state == 0)
                                {
                                    // e.g. validamount 50 and GzMoney 60 fails, and the toast
                                    // shows 50 as the amount left.
                                    if (info[0].validamount >= GzMoney)
                                    {
                                        GrdSingleCustomer.Visibility = Visibility.Visible;
                                        SpQurey.Visibility = Visibility.Collapsed;
                                        LblCreditName.Content = info[0].contacts;
                                        LblCreditPhone.Content = info[0].mobile;
                                        LblCustomer.Content = info[0].custom;
                                        LblAmount.Content = info[0].validamount.ToString("0.00");
                                        LblCurrentGzMoney.Content = GzMoney.ToString("0.00");
                                        // Stored so Button_Click can commit against this account
                                        // without another lookup.
                                        creditid = info[0].creditid;
                                        Data = info[0];
                                    }
                                    else
                                    {
                                        Toast.makeText(GrdMain, string.Format(Application.Current.TryFindResource("str_Thecreditaccountisnotenoughonly0yuanleft").ToString(), info[0].validamount)).show();
                                        return;
                                    }
                                }
                                else
                                {
                                    Toast.makeText(GrdMain, Application.Current.TryFindResource("str_Customercreditaccounthasbeendeactivated").ToString()).show();
                                    return;
                                }
                            }
                            else
                            {
                                // Several matches switch to the paged list, always starting at
                                // page 0.
                                SpQurey.Visibility = Visibility.Collapsed;
                                GrdMutlCustomer.Visibility = Visibility.Visible;
                                ImgClose.Visibility = Visibility.Visible;
                                LoadCustomerInfo(info, 0);
                            }
                        }
                        else
                        {
                            Toast.makeText(GrdMain, Application.Current.TryFindResource("str_Customercreditaccountdoesnotexist").ToString()).show();
                            return;
                        }
                    }
                    else
                    {
                        Toast.makeText(GrdMain, Application.Current.TryFindResource("str_Customercreditaccountdoesnotexist").ToString()).show();
                        return;
                    }
                }
                else
                {
                    Toast.makeText(GrdMain, Application.Current.TryFindResource("str_Customercreditaccountdoesnotexist").ToString()).show();
                }
            }
            catch (Exception)
            {
                // Any exception, including a bad total, shows whatever message was read so far.
                Toast.makeText(GrdMain, message).show();
            }
        }
        /// <summary>
        /// 多个用户，需要选择一个用户
        /// </summary>
        /// <param name="infos"></param>
        /// <param name="pageindex"></param>
        private void LoadCustomerInfo(List<QueryCustomerInfoReturns> infos, int pageindex)
        {
            // Five customers per page, rounded up; e.g. 12 matches give 3 pages, and page index 2
            // shows entries 10 and 11 only.
            int acount = infos.Count;
            int apagecount = acount % 5 == 0 ? (acount / 5) : (acount / 5) + 1;
            Page_count = apagecount;
            LblPage.Content = string.Format("{0}/{1}", (pageindex + 1), Page_count);
            GRdCustomerinfo.Children.Clear();
            for (int i = 0; i < 5; i++)
            {
                if ((i + pageindex * 5) < acount)
                {
                    // Each row gets GzMoney as well as its customer.
                    CreditAccountItems item = new CreditAccountItems(infos[i + pageindex * 5],GzMoney);
                    // Both mouse and touch on a row's label start a commit; the handler reads the
                    // customer from the label's Tag.
                    item.LblGZ.MouseLeftButtonDown+= LblGZ_MouseDown;
                    item.LblGZ.TouchDown += LblGZ_MouseDown;
                    Grid.SetRow(item, i);
                    GRdCustomerinfo.Children.Add(item);
                }
            }
        }
        /// <summary>
        /// 挂账支付
        /// </summary>
        /// <param name="req"></param>
        private void GzDealCommit(GzDealCommitRequest req)
        {
            string message = "";
            string code = "";
            try
            {
                // A source credit bill id is reused; otherwise each call makes a new lowercase
                // GUID, so a retry from BtnOK2_Click gets a different id.
                if (string.IsNullOrEmpty(Source.gzBillid))
                {
                    gzBillId = System.Guid.NewGuid().ToString().ToLower();
                }
                else
                {
                    gzBillId = Source.gzBillid;

                }
                req.billId = gzBillId;
                // Runs on the worker thread started by BeginGzDealCommit, so the call may block
                // without freezing the UI.
                ApiModel res = tradeService.GetGzDealCommit(req, false);
                if (res != null)
                {
                    message = res.msg;
                    code = res.code;
                }
                // "1000" settles at once; "1007" shows the failure panel; "44444" and exceptions
                // switch to polling; any other code reports a failure.
                if (code == "1000")
                {
                    // UI elements and the callback are touched through the dispatcher because this
                    // method runs off the UI thread.
                    this.Dispatcher.Invoke(() =>
                    {
                        if (OnPaySuccessful != null)
                        {
                            PaySuccessfulResultInfo paySuccessfulResult = new PaySuccessfulResultInfo();
                            paySuccessfulResult.gzBillId = gzBillId;
                            paySuccessfulResult.PaymentType = PaymentType.CreditAccount;
                            paySuccessfulResult.IsCancel = false;
                            paySuccessfulResult.PayMoney = GzMoney;
                            paySuccessfulResult.GzCompany = Data.custom;
                            paySuccessfulResult.GzCustomId = Data.creditid.ToString();
                            paySuccessfulResult.GzCustom = Data.contacts;
                            paySuccessfulResult.GzPhone = Data.mobile;
                            paySuccessfulResult.TradeNo = Billno;
                            OnPaySuccessful(Source, new PaySuccessfulEventArgs(paySuccessfulResult));
                            if (this.Parent != null)
                            {
                                ((this.Parent as Grid).Parent as Window).Close();
                            }
                        }
                    });
                }
                else if (code == "1007")
                {
                    // Stops any polling, hides the waiting panel and shows the panel whose buttons
                    // (BtnOK2_Click, BtnCancel2_Click) retry or cancel.
                    this.Dispatcher.Invoke(() =>
                    {
                        IsStopQuery = true;
                        SpWait.Visibility = Visibility.Collapsed;
                        GifLoad.StopAnimate();
                        countSecond = 120;
                        GrdFaild.Visibility = Visibility.Visible;
                    });
                    //支付失败不再重复支付，提示：挂账失败，是否重新挂账？并保留已存在的支付状态（成功/失败）。
                }
                else if (code == "44444")
                {
                    // This code means no definite answer yet, so the result is looked up by
                    // polling below.
                    isNeedQuerey = true;
                }
                else
                {
                    // Reports a failure with the repay message and closes the window.
                    this.Dispatcher.Invoke(() =>
                    {
                        PaySuccessfulResultInfo paySuccessfulResult = new PaySuccessfulResultInfo();
                        paySuccessfulResult.PaymentType = PaymentType.CreditAccount;
                        paySuccessfulResult.IsCancel = false;
                        paySuccessfulResult.PayMsg = Application.Current.TryFindResource("str_Paymentfailedpleaserepay").ToString();
                        OnPaySuccessful(Source, new PaySuccessfulEventArgs(paySuccessfulResult));
                        if (this.Parent != null)
                        {
                            ((this.Parent as Grid).Parent as Window).Close();
                        }
                    });
                }
            }
            catch (Exception)
            {
                // A thrown commit is treated like an unknown result and polled.
                isNeedQuerey = true;
            }
            if (isNeedQuerey)
            {
                //请求结果超时后进行查询轮询查询，查询2分钟，每5s后一次
                PayQuery();
            }
        }
        /// <summary>
        /// 支付轮询查询
        /// </summary>
        private void PayQuery()
        {
            // Up to 24 rounds waiting 1 s, 3 s, then 5 s each, about 114 s in total, inside the
            // 120 s countdown; the loop also ends when IsStopQuery is set.
            for (int i = 0; i < 24; i++)
            {
                //线下支付被终止
                if (IsStopQuery)
                {
                    break;
                }
                if (i == 0)
                {
                    System.Threading.Thread.Sleep(1000);
                }
                else if (i == 1)
                {
                    System.Threading.Thread.Sleep(3000);
                }
                else
                {
                    System.Threading.Thread.Sleep(5000);
                }
                // Stops when the countdown is within 7 s of zero, so polling does not outlast the
                // timer that shows the failure panel.
                if (countSecond <= 7)
                {
                    break;
                }
                string message = "";
                string code = "";
                // The last round only logs the attempt count and bill number; 23 queries are sent
                // at most.
                if (i == 23)
                {
                    WriteLog(string.Format(Application.Current.TryFindResource("str_0queries1").ToString(), i + 1, Billno));
                    break;
                }
                // Query codes: "1004" logs and fails, "44444" retries, "1007" succeeds, anything
                // else (including an empty code) fails.
                GzDealQuery(Billno, out code, out message, false);
                if (code == "1004")
                {
                    isPaySuccess = false;
                    WriteLog(message);
                    break;
                }
                else if (code == "44444")
                {
                    continue;
                }
                else if (code == "1007")
                {
                    isPaySuccess = true;
                    break;
                }
                else
                {
                    isPaySuccess = false;
                    break;
                }
            }
            // Null here means the loop ran out or was stopped without a verdict, so no callback is
            // raised from this block.
            if (isPaySuccess != null)
            {
                ///查询结果表示挂账支付成功
                if (isPaySuccess == true)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        PaySuccessfulResultInfo paySuccessfulResult = new PaySuccessfulResultInfo();
                        paySuccessfulResult.PaymentType = PaymentType.CreditAccount;
                        paySuccessfulResult.TradeNo = Billno;
                        paySuccessfulResult.gzBillId = gzBillId;
                        paySuccessfulResult.IsCancel = false;
                        paySuccessfulResult.PayMoney = GzMoney;
                        paySuccessfulResult.GzCustomId = Data.creditid.ToString();
                        paySuccessfulResult.GzCompany = Data.custom;
                        paySuccessfulResult.GzCustom = Data.contacts;
                        paySuccessfulResult.GzPhone = Data.mobile;
                        OnPaySuccessful(Source, new PaySuccessfulEventArgs(paySuccessfulResult));
                        if (this.Parent != null)
                        {
                            ((this.Parent as Grid).Parent as Window).Close();
                        }
                    });
                }
                //查询结果为支付失败
                else if (isPaySuccess == false)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        PaySuccessfulResultInfo paySuccessfulResult = new PaySuccessfulResultInfo();
                        paySuccessfulResult.PaymentType = PaymentType.CreditAccount;
                        paySuccessfulResult.IsCancel = false;
                        paySuccessfulResult.PayMsg = Application.Current.TryFindResource("str_Paymentfailedpleaserepay").ToString();
                        OnPaySuccessful(Source, new PaySuccessfulEventArgs(paySuccessfulResult));
                        if (this.Parent != null)
                        {
                            ((this.Parent as Grid).Parent as Window).Close();
                        }
                    });
                }
            }
            ///查询不到明确支付成功失败的结果，支付超时失败
            if (IsStopQuery)
            {
                // When polling was stopped by the countdown or the stop label, the waiting panel
                // is swapped for the failure panel.
                this.Dispatcher.Invoke(() =>
                {
                    SpWait.Visibility = Visibility.Collapsed;
                    GrdFail.Visibility = Visibility.Visible;
                    GifLoad.StopAnimate();
                });
            }
        }
        /// <summary>  
        /// 挂账支付结果查询
        /// </summary>
        /// <param name="billno">需要查询支付结果的账单号</param>
        /// <param name="code">返回码</param>
        /// <param name="msg">返回信息</param>
        public void GzDealQuery(string billno, out string code, out string msg, bool isBlock = true)
        {
            // Exceptions are turned into code "44444" with the exception text, which PayQuery
            // treats as retry.
            try
            {
                GzDealQueryRequest req = new GzDealQueryRequest();
                req.billno = billno;
                req.ognno = Public.OgnNo;
                req.type = 0;
                msg = "";
                code = "";
                ApiModel res = tradeService.GetGzDealQuery(req, isBlock);
                if (res != null)
                {
                    msg = res.msg;
                    code = res.code;
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                code = "44444";
            }
        }

        /// <summary>
        /// Assigning Text inside this handler raises TextChanged again, so the check reruns on the
        /// shortened text until it passes.
        /// </summary>
        private void TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            //先判断是否是金额
            bool bResult = ValidateUtil.IsMoney2(textBox.Text.ToString().Trim());
            //限制长度
            if (!bResult && textBox.Text.Length >= 1)
            {
                // Drops the last character of the trimmed text whenever the new text is not a
                // valid amount.
                string trimmedText = textBox.Text.ToString().Trim();
                textBox.Text = trimmedText.Length > 0 ? trimmedText.Remove(trimmedText.Length - 1) : "";
                textBox.Select(textBox.Text.Length, 0);
                return;
            }
            // Caps the input at 8 characters, removing the extra one and moving the caret to the
            // end.
            if (textBox.Text.Length > 8)
            {
                Toast.makeText(SpQurey, Application.Current.TryFindResource("str_EnterUpToEightDigits").ToString()).show();
                //控制禁止输入大于8位
                textBox.Text = textBox.Text.ToString().Trim().Remove(Math.Max(textBox.Text.Trim().Length - 1, 0));
                textBox.Select(textBox.Text.Length, 0);
                return;
            }

        }

        /// <summary>
        /// The on-screen calculator writes into whichever TextBox holds keyboard focus, and that
        /// box is stored in the TxtCreditAmount field, so later reads of TxtCreditAmount use it.
        /// </summary>
        private void Calclt_NumClick(object sender, CalculatorArgs e)
        {
            if (System.Windows.Input.Keyboard.FocusedElement.GetType() == typeof(TextBox))
            {
                this.TxtCreditAmount = (System.Windows.Input.Keyboard.FocusedElement as TextBox);
            }
            else
            {
                this.TxtCreditAmount = null;
            }
            if (this.TxtCreditAmount != null)
            {
                int index = this.TxtCreditAmount.SelectionStart;
                String str = this.TxtCreditAmount.SelectedText;
                String s = this.TxtCreditAmount.Text;

                if (e.KeyType == CalculatorKeyType.Num)
                {
                    //把输入的数字插入到对应的位置
                    if (str.Length > 0)
                    {
                        // Replacing a selection: insert then remove the old span after the
                        // inserted text; e.g. "1234" with "23" selected (start 1, length 2) and
                        // key "9" gives "19234", then "194".
                        s = s.Insert(TxtCreditAmount.SelectionStart, e.Num);
                        s = s.Remove(TxtCreditAmount.SelectionStart + e.Num.Length, TxtCreditAmount.SelectionLength);

                    }
                    else
                    {
                        s = s.Insert(TxtCreditAmount.SelectionStart, e.Num);
                    }
                }
                //点击BACK
                else if (e.KeyType == CalculatorKeyType.Delete)
                {
                    if (s.Length > 0)
                    {
                        if (str.Length > 0)
                        {
                            // Delete removes the selection if there is one, otherwise the
                            // character before the caret; nothing happens at position 0.
                            s = s.Remove(TxtCreditAmount.SelectionStart, TxtCreditAmount.SelectionLength);
                        }
                        else if (index > 0)
                        {
                            //去除对应位置的数据
                            s = s.Remove(index - 1, 1);
                        }
                    }
                }
                else if (e.KeyType == CalculatorKeyType.Point)
                {
                    // The point key always appends at the end, whatever the caret position.
                    s += ".";
                }
                TxtCreditAmount.Text = s;

                // Caret placement after the edit: stays at the selection start, moves back one
                // after a single delete, goes to the end after a point, or moves past the inserted
                // digits.
                if (e.KeyType == CalculatorKeyType.Delete && s.Length > 0)
                {

                    if (str.Length > 0)
                    {
                        TxtCreditAmount.SelectionStart = index;
                    }
                    else
                    {
                        TxtCreditAmount.SelectionStart = index == 0 ? 0 : index - 1;
                    }
                }
                else if (e.KeyType == CalculatorKeyType.Point)
                {
                    TxtCreditAmount.SelectionStart = s.Length;
                }
                else
                {
                    TxtCreditAmount.SelectionStart = index + e.Num.Length;
                }
            }
        }

        /// <summary>
        /// Shows the calculator only when the full keyboard is off; TxtCreditAmount_LostFocus hides
        /// it again.
        /// </summary>
        private void TxtCreditAmount_GotFocus(object sender, RoutedEventArgs e)
        {
            txtinput = sender as TextBox;

            if (!Public.isFullKeyboard)
            {
                cal_amount.Visibility = Visibility.Visible;
            }

        }

        private void TxtCreditPhone_GotFocus(object sender, RoutedEventArgs e)
        {
            txtinput = sender as TextBox;
        }

        /// <summary>
        /// The calculator's submit key just hides it.
        /// </summary>
        private void Cal_Amount_SubmitClick(object sender, EventArgs e)
        {
            cal_amount.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Commits against the single customer found by the lookup, using the stored creditid and
        /// GzMoney.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            GzDealCommitRequest req = new GzDealCommitRequest();
            req.amount = GzMoney;
            req.billno = Billno;
            req.cashierno = Public.LoginNo;
            req.ognno = Public.OgnNo;
            req.creditid = this.creditid;
            BeginGzDealCommit(req);
        }

        /// <summary>
        /// Row click in the multi-customer list: the label's Tag becomes Data and its creditid is
        /// stored for later retries.
        /// </summary>
        private void LblGZ_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            QueryCustomerInfoReturns model = (sender as Label).Tag as QueryCustomerInfoReturns;
            Data = model;
            GzDealCommitRequest request = new GzDealCommitRequest();
            request.billno = Billno;
            request.amount = GzMoney;
            request.cashierno = Public.LoginNo;
            request.ognno = Public.OgnNo;
            creditid = model.creditid;
            request.creditid = model.creditid;
            BeginGzDealCommit(request);
        }
        /// <summary>
        /// Shows the waiting panel, restarts the countdown and hides all choice panels before the
        /// commit starts.
        /// </summary>
        private void BeginGzDealCommit(GzDealCommitRequest request)
        {
            this.Dispatcher.Invoke(() =>
            {
                SpWait.Visibility = Visibility.Visible;
                this.Fun();
                GifLoad.AnimatedGIFControlLoaded(2);
                GifLoad.StartAnimate();
                GrdSingleCustomer.Visibility = Visibility.Collapsed;
                GrdMutlCustomer.Visibility = Visibility.Collapsed;
                GrdFaild.Visibility = Visibility.Collapsed;
            });
            // Cleared before the worker starts so a stop from an earlier attempt does not end the
            // new polling.
            IsStopQuery = false;
            GzDealCommitAsync a = new GzDealCommitAsync(GzDealCommit);
            // BeginInvoke runs GzDealCommit, including any polling, on a thread-pool thread;
            // EndGzDealCommit completes it.
            a.BeginInvoke(request, new AsyncCallback(EndGzDealCommit), a);

        }

        /// <summary>
        /// Completes the async delegate call started in BeginGzDealCommit.
        /// </summary>
        private void EndGzDealCommit(IAsyncResult asyncResult)
        {
            ((GzDealCommitAsync)asyncResult.AsyncState).EndInvoke(asyncResult);
        }
        public delegate void GzDealCommitAsync(GzDealCommitRequest request);
        #region  更新倒计时
        /// <summary>
        /// Stops any running countdown before making a new timer, so only one timer ticks per
        /// attempt.
        /// </summary>
        public void Fun()
        {
            if (disTimer != null)
            {
                disTimer.Stop();
            }
            // One-second ticks from 120; each tick decrements countSecond.
            disTimer = new DispatcherTimer();
            disTimer.Interval = new TimeSpan(0, 0, 0, 1);
            disTimer.Tick += new EventHandler(DisTimer_Tick);
            countSecond = 120;
            disTimer.Start();
        }

        /// <summary>
        /// At 0 the countdown stops, polling is flagged to end and the failure panel replaces the
        /// waiting panel.
        /// </summary>
        void DisTimer_Tick(object sender, EventArgs e)
        {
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
                // Below 101, i.e. after about 20 seconds, the SpSdqr panel is shown.
                if (countSecond < 101)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        SpSdqr.Visibility = Visibility.Visible;
                    });
                }
                // DispatcherTimer ticks on its dispatcher's thread, so the direct branch normally
                // runs; the other queues the same update.
                if (LblDjs.Dispatcher.CheckAccess())
                {
                    LblDjs.Content = countSecond;
                    countSecond--;
                }
                else
                {
                    LblDjs.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                    {
                        LblDjs.Content = countSecond;
                        countSecond--;
                    }));
                }
            }
        }
        #endregion
        /// <summary>
        /// Every log entry is tagged with the interface name and the bill number.
        /// </summary>
        private void WriteLog(string content)
        {
            Api.WriteLog(Application.Current.TryFindResource("str_Creditaccountinterface").ToString() + Billno, content);
        }

        /// <summary>
        /// Cancel from the failure panel reports IsCancel true and closes the window.
        /// </summary>
        private void BtnCancel2_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            PaySuccessfulResultInfo paySuccessfulResult = new PaySuccessfulResultInfo();
            paySuccessfulResult.PaymentType = PaymentType.CreditAccount;
            paySuccessfulResult.IsCancel = true;
            OnPaySuccessful(Source, new PaySuccessfulEventArgs(paySuccessfulResult));
            if (this.Parent != null)
            {
                ((this.Parent as Grid).Parent as Window).Close();
            }
        }

        /// <summary>
        /// Retry from the failure panel: the earlier deal for Billno is cancelled first; if that
        /// fails, a cancel with the cancel-failed message is reported and the window closes.
        /// </summary>
        private void BtnOK2_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            if (!Api.GzDealCancel(Billno))
            {
                PaySuccessfulResultInfo paySuccessfulResult = new PaySuccessfulResultInfo();
                paySuccessfulResult.PayMsg = Application.Current.TryFindResource("str_Creditaccountconsumptioncancelfailed").ToString();
                paySuccessfulResult.PaymentType = PaymentType.CreditAccount;
                paySuccessfulResult.IsCancel = true;
                OnPaySuccessful(Source, new PaySuccessfulEventArgs(paySuccessfulResult));
                if (this.Parent != null)
                {
                    ((this.Parent as Grid).Parent as Window).Close();
                }
                return;
            }
            // The retry reuses the same amount and account as the first attempt.
            GzDealCommitRequest req = new GzDealCommitRequest();
            req.billno = Billno;
            req.amount = GzMoney;
            req.cashierno = Public.LoginNo;
            req.creditid = this.creditid;
            req.ognno = Public.OgnNo;
            BeginGzDealCommit(req);
        }

        /// <summary>
        /// Moves one page back; on the first page nothing happens.
        /// </summary>
        private void ImgUp_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            if ((Page_index - 1) >= 0)
            {
                Page_index = Page_index - 1;
            }
            else
            {
                return;
            }
            LoadCustomerInfo(info, Page_index);
        }

        /// <summary>
        /// Moves one page forward until the last page.
        /// </summary>
        private void ImgDown_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            if ((Page_index + 1) < Page_count)
            {
                Page_index = Page_index + 1;
            }
            else
            {
                return;
            }
            LoadCustomerInfo(info, Page_index);
        }

        /// <summary>
        /// Drops element references and stops the animation; after this, code that touches these
        /// elements would find them null. Errors are logged with the stack trace.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.BtnCancel = null;
                this.BtnCancel2 = null;
                this.BtnOK = null;
                this.BtnOK2 = null;
                this.Data = null;
                this.grd1 = null;
                this.GRdCustomerinfo = null;
                this.GrdFaild = null;
                this.GrdMutlCustomer = null;
                this.GrdSingleCustomer = null;
                this.SpBtn = null;
                this.SpQurey = null;
                this.TxtCreditAmount = null;
                this.TxtCreditCustomer = null;
                this.txtinput = null;
                this.popupKeyboards =null;
                this.focusedTextBox =null;
                this.Dispatcher.Invoke(() =>
                {
                    GifLoad.StopAnimate();
                });
                // Clearing GrdMain also removes the keyboard popup added by CreateKeyboards.
                GrdMain.Children.Clear();
                GrdMain = null;
            }
            catch (Exception ex)
            {
                WriteLog("UserControl_Unloaded出错" + ex.Message + ex.StackTrace + ex.InnerException);
            }
        }

        /// <summary>
        /// Pairs with TxtCreditAmount_GotFocus to hide the calculator.
        /// </summary>
        private void TxtCreditAmount_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!Public.isFullKeyboard)
            {
                cal_amount.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// In full keyboard mode the customer box gets focus as soon as the control loads.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (Public.isFullKeyboard)
            {
                this.TxtCreditCustomer.Focus();
            }
        }

        /// <summary>
        /// Ends polling through IsStopQuery and reports a failure with the repay message; the
        /// worker leaves its loop at its next check.
        /// </summary>
        private void LblWZF_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            //结束线下轮询
            IsStopQuery = true;
            this.Dispatcher.Invoke(() =>
            {
                PaySuccessfulResultInfo paySuccessfulResult = new PaySuccessfulResultInfo();
                paySuccessfulResult.PaymentType = PaymentType.CreditAccount;
                paySuccessfulResult.IsCancel = false;
                paySuccessfulResult.PayMsg = Application.Current.TryFindResource("str_Paymentfailedpleaserepay").ToString();
                OnPaySuccessful(Source, new PaySuccessfulEventArgs(paySuccessfulResult));
                if (this.Parent != null)
                {
                    ((this.Parent as Grid).Parent as Window).Close();
                }
            });
        }

        /// <summary>
        /// 【防止重复】
        /// 文本鼠标弹起事件
        /// </summary>
        /// <param name="sender">控件对象</param>
        /// <param name="e">事件源对象</param> 
        private void TextBox_PreviewMouseUp(object sender, RoutedEventArgs e)
        {
            // Focuses the box and opens the popup keyboard unless it is already open.
            TextBox tb = (TextBox)sender;
            tb.Focus();
            if (!Public.isFullKeyboard)
            {
                if (popupKeyboards != null && !popupKeyboards.IsOpen) OpenKeyboards(sender as TextBox); 
            }
        }


        /// <summary>
        /// 打开单个Keyboards
        /// </summary>
        /// <param name="tb"></param>
        private void OpenKeyboards(TextBox tb)
        {
            if (Public.isFullKeyboard)
            {
                return;
            }

            // Closed and reopened so the new placement target takes effect; StaysOpen follows
            // whether the box has keyboard focus.
            popupKeyboards.IsOpen = false;
            popupKeyboards.PlacementTarget = tb;
            focusedTextBox = tb;
            popupKeyboards.IsOpen = true;
            popupKeyboards.StaysOpen = tb.IsKeyboardFocused;
        }

        /// <summary>
        /// 关闭Keyboards
        /// </summary>
        private void CloseKeyboards()
        {
            if (!Public.isFullKeyboard)
            {
                if (popupKeyboards != null)
                {
                    popupKeyboards.IsOpen = false;
                } 
            }
        }

        /// <summary>
        /// The popup holds a KeyBoards bound to the given box, and the keyboard's Close event
        /// closes the popup.
        /// </summary>
        private void CreateKeyboards(TextBox textBox)
        {
            //构造Popup
            popupKeyboards = new Popup();
            popupKeyboards.AllowsTransparency = true;
            popupKeyboards.Placement = PlacementMode.Bottom;
            popupKeyboards.PopupAnimation = PopupAnimation.Slide;
            popupKeyboards.IsOpen = false;
            //实例化自定义键盘控件
            var tempKeyboards = new KeyBoards(textBox);
            tempKeyboards.Close += KeyBoards_Close;
            popupKeyboards.Child = tempKeyboards;

            // Added to GrdMain so the popup belongs to this control's tree.
            GrdMain.Children.Add(popupKeyboards);
        }
        /// <summary>
        /// Routes the keyboard's own close request to CloseKeyboards.
        /// </summary>
        private void KeyBoards_Close() => CloseKeyboards();


        /// <summary>
        /// 【防止重复】文本框失去焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Text_LostFocus(object sender, RoutedEventArgs e) => CloseKeyboards();

        /// <summary>
        /// Touch only focuses the box; opening the keyboard is left to TextBox_PreviewMouseUp.
        /// </summary>
        private void TxtCreditAmount_TouchDown(object sender, TouchEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            tb.Focus();
        }

        private void TxtCreditCustomer_TouchDown(object sender, TouchEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            tb.Focus();
        }

    }
}
