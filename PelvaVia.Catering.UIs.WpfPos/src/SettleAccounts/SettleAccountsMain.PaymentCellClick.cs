/*
 * Handles every click on the settlement window's checkout buttons and payment tiles through one
 * handler, PayMethod1_CellClick. For a Button sender it builds a CheckOutRequest from the window's
 * running totals (dSSAmount, dFuKuanJE, dZhaoLing, dCash, dMONEY), the current payment lines,
 * member data, discount and deposit state. It then runs a chain of checks that either collect
 * messages or end the click, and hands off to DoMemberPay or DoSettleAccounts. For a tile sender
 * it resolves discount conflicts and remarks or voucher counts, then either opens a
 * payment-specific window that reports back through payOk, or inserts an editable
 * PayMethodResultPanel. Shared fields such as isJieZhangClick, payOk, msgStrsTmp, voucherCount and
 * EXISTS_XINJIN carry state between these steps, their success callbacks and later clicks.
 */
using SimpleReminder = PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Linq;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.Service.Common;
using PelvaVia.Catering.Service.Operate;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Service.Buffet;
using PelvaVia.Catering.Licenses;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder.ZCheckOut;
using System.ComponentModel.Composition;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    /// <summary>
    /// SettleAccountsMain.xaml 的交互逻辑
    /// </summary>
    public partial class SettleAccountsMain : Window
    {
        /// <summary>
        /// 付款方式模型选择
        /// </summary>
        private void PayMethod1_CellClick(object sender, EventArgs e)
        {
            // Single handler for both the checkout/refund buttons and every payment-method tile. A
            // Button sender runs the settle path, and any other ContentControl whose Tag holds a
            // payment adds a payment line. The catch-all at the end logs exceptions and shows
            // nothing to the cashier.
            try
            {
                //判断充值卡 传输参数
                paymentWrapCanvas.Visibility = Visibility.Hidden;
                //判断是否显示优惠惊喜
                if (grdMsg.Visibility == System.Windows.Visibility.Visible)
                {
                    // While the surprise-offer panel (grdMsg) is visible, clicks of any kind are
                    // ignored so the bill cannot change underneath it.
                    return;
                }
                //判断是否正在执行结账 不允许重复结账按钮
                if (IS_SETTLE_ING)
                {
                    // IS_SETTLE_ING guards a settlement already in progress. isJieZhangClick, set
                    // below, separately guards the button handler against being re-entered while
                    // its own dialogs are open.
                    WriteLog(Application.Current.TryFindResource("str_Atthetimeofcheckoutthecheckoutbuttonwasclickedagain").ToString());
                    // The repeated press is logged first so it can be traced afterwards. The toast
                    // then tells the cashier to wait. Nothing about the settlement already running
                    // is changed by this second click.
                    Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Checkingoutpleasewait").ToString()).show();
                    // Returning here leaves isJieZhangClick exactly as the running settlement set
                    // it, so the in-progress path stays the one that releases it.
                    return;
                }
                //先检查结转钱款合法性
                if (!CarryoversValid())
                {
                    // Carry-over amounts are validated before anything else. An invalid carry-over
                    // blocks both checkout and adding payments.
                    return;
                }
                //获取结账请求模板
                if (sender is Button)
                {
                    // Every exit from the Button branch resets isJieZhangClick. A new early return
                    // that skips the reset would leave the checkout button dead until the window
                    // is reopened.
                    if (isJieZhangClick)
                        return;
                    // The guard is set before any modal dialog or server call below. WPF modal
                    // dialogs keep pumping window messages, so a second press while PayTip, MsgBox
                    // or ConfirmCheckOutReminder is open would otherwise enter this branch again;
                    // with the flag set it returns at the check above.
                    isJieZhangClick = true;
                    // A fresh request is built on every click, so nothing from an earlier failed
                    // attempt carries over. The one exception is smallchangereason, which is
                    // copied from the window's own field.
                    CheckOutRequest checkOutRequest = new CheckOutRequest();
                    checkOutRequest.smallchangereason = smallchangereason;
                    Button btn = sender as Button;

                    // The branches below tell buttons apart by Name (btnOK, BTNMEMBERPAY,
                    // BTNMOBILEPAY). A nameless button could not be routed, so the click is
                    // rejected and the guard released.
                    if (String.IsNullOrEmpty(btn.Name))
                    {
                        Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Theoperationisnotclear").ToString()).show();
                        isJieZhangClick = false;
                        return;
                    }

                    #region 点击的这个操作按钮为退款按钮
                    // A Tag of "1" marks the button as the refund button. It opens the refund
                    // window instead of settling.
                    if (btn.Tag != null
                        && btn.Tag.ToString() == "1"
                        )
                    {
                        // The refund path skips all of the payment validation below. The guard is
                        // released as soon as OpenRefundWindow returns.
                        OpenRefundWindow();
                        isJieZhangClick = false;
                        return;
                    }

                    #endregion

                    #region 点击的这个操作按钮为结账按钮
                    //拼接提醒信息
                    StringBuilder sbMessage = new StringBuilder();
                    //获取实收金额
                    double dSSAmount = 0;
                    // A non-numeric amount leaves dSSAmount at 0 and only queues a message.
                    // Validation errors are collected in sbMessage and shown together further
                    // down, so execution goes on for now.
                    if (!string.IsNullOrEmpty(txtReceipts.Text.Trim()))
                    {
                        // The received amount is the figure typed in txtReceipts after trimming.
                        // It is not a sum of the payment lines; those are compared against it
                        // further down.
                        if (!double.TryParse(txtReceipts.Text.Trim(), out dSSAmount))
                        {
                            sbMessage.Append(Application.Current.TryFindResource("str_Pleaseenterthecorrectvaluefortheamountreceived").ToString() + "\r\n");
                        }
                    }
                    else
                    {
                        // An empty box is reported only together with any other collected messages
                        // in one toast. The request never reaches the server in that case.
                        sbMessage.Append(Application.Current.TryFindResource("str_Thepaidamountcannotbeempty").ToString() + "\r\n");
                    }

                    // Every branch of the tip logic below replaces this list with a call to
                    // GetCheckOutPaymentList, or returns first. The flags passed on each call
                    // decide whether tip amounts are part of the lines.
                    List<PaymentListItem> checkOutPaymentList = new List<PaymentListItem>();
                    //判断是否使用了小费
                    payment payment = GetLastCheckOutPayment();
                    // checkClose is written only by the PayTip OnSuccessed callback. It stays 0
                    // unless the dialog reports a close code.
                    int checkClose = 0;
                    // The tip path applies only when there is overpayment (dChaoE > 0) and the
                    // last payment line allows tipping. Otherwise the payment list is built
                    // without tips.
                    if (dChaoE > 0 && payment.istipping == 1)
                    {
                        // For pmtype 3 the excess is never offered as a tip, and the list is built
                        // without it.
                        if (payment.pmtype == 3)
                        {
                            checkOutPaymentList = GetCheckOutPaymentList(false, false);
                        }
                        else
                        {
                            // MemberPayValidResult < 0 means no member payment has been validated
                            // yet, so the cashier is asked whether the excess is a tip. Otherwise
                            // the earlier answer in checkResult is reused, which keeps the prompt
                            // from appearing twice across a member-pay round trip.
                            if (MemberPayValidResult < 0)
                            {
                                // PayTip is given the excess dChaoE, so the amount offered as a
                                // tip is exactly the overpayment. The dialog is owned by this
                                // window and dimmed through its background opacity.
                                PayTip payTip = new PayTip(dChaoE);
                                payTip.Owner = this;
                                payTip.OnSuccessed += (int close) => { checkClose = close; };
                                payTip.Background.Opacity = 0.7;
                                payTip.ShowInTaskbar = false;
                                // A WPF window closed without setting DialogResult returns false
                                // from ShowDialog. That is handled the same way as a declined tip.
                                bool? dichotomyResult = payTip.ShowDialog();
                                // Declining the tip closes this path in two cases. If the dialog
                                // reported close == 1 (closed rather than declined), nothing
                                // proceeds. If no cash line exists, the excess cannot be returned
                                // as change, so checkout stops too.
                                if (!dichotomyResult.Value)
                                {
                                    // checkResult stores this answer. The reuse branch below reads
                                    // it once MemberPayValidResult is no longer negative, so the
                                    // answer given here still applies then.
                                    checkResult = false;
                                    if (checkClose == 1)
                                    {
                                        isJieZhangClick = false;
                                        return;
                                    }
                                    if (EXISTS_XINJIN == false)
                                    {
                                        isJieZhangClick = false;
                                        return;
                                    }
                                    checkOutPaymentList = GetCheckOutPaymentList(false, false);
                                }
                                else
                                {
                                    checkResult = true;
                                    // The tip is saved and the menu model refreshed before the
                                    // payment list is rebuilt with tips (true). Reversing the
                                    // order would build the list from the stale model.
                                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                                    {
                                        // Dispatcher.Invoke called from the UI thread runs the
                                        // delegate at once and synchronously. checkOutPaymentList
                                        // is therefore assigned before execution moves past this
                                        // block.
                                        setGratuitysaveAndRefreshSAM_MenuModel(true, SAM_MenuModel.billid, dChaoE);
                                        checkOutPaymentList = GetCheckOutPaymentList(true, false);
                                    }));
                                }
                            }
                            else
                            {
                                if (checkResult)
                                {
                                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                                    {
                                        setGratuitysaveAndRefreshSAM_MenuModel(true, SAM_MenuModel.billid, dChaoE);
                                        checkOutPaymentList = GetCheckOutPaymentList(true, false);
                                    }));
                                }
                                else
                                {
                                    // Without a cash line the overpayment could not be handed back
                                    // as change. A previously declined tip ends the click
                                    // silently, the same as in the prompt branch above.
                                    if (EXISTS_XINJIN == false)
                                    {
                                        isJieZhangClick = false;
                                        return;
                                    }
                                    checkOutPaymentList = GetCheckOutPaymentList(false, false);
                                }
                            }
                        }
                        // The tip save may have changed the received-amount box, so it is parsed
                        // again. A failed parse here sets dSSAmount to 0.
                        double.TryParse(txtReceipts.Text.Trim(), out dSSAmount);
                    }
                    else
                    {
                        // With no overpayment, or when the last line does not allow tipping, the
                        // list is built with tips excluded. PayTip is not shown and checkResult is
                        // left untouched.
                        checkOutPaymentList = GetCheckOutPaymentList(false, false);
                    }
                    // amount carries the received figure. It may have been re-read after a tip
                    // save changed the text box.
                    checkOutRequest.amount = dSSAmount;
                    // epno records the logged-in operator from Public.LoginNo, so the settlement
                    // is attributed to whoever is signed in now.
                    checkOutRequest.epno = Public.LoginNo;
                    if (checkOutPaymentList != null && checkOutPaymentList.Count > 0)
                    {
                        // When a pmid 25 line is present, its amount is subtracted from the pmid 6
                        // line's originalamount and price. This keeps the same money from being
                        // reported twice. The subtraction happens once per checkout request,
                        // because the list is rebuilt on every click.
                        PaymentListItem dyqp = checkOutPaymentList.Where(s => s.pmid == 25).FirstOrDefault();
                        if (dyqp != null)
                        {
                            PaymentListItem dj = checkOutPaymentList.Where(s => s.pmid == 6).FirstOrDefault();
                            if (dj != null)
                            {
                                // Example: a pmid 6 line of 100 and a pmid 25 line of 30 leave the
                                // pmid 6 line at 70 in both originalamount and price. Only the
                                // first line found for each pmid is used.
                                dj.originalamount = dj.originalamount - dyqp.originalamount;
                                dj.price = dj.price - dyqp.price;
                            }
                        }
                    }
                    // The request holds this same list instance. The pmid 6 adjustment above and
                    // the pay_deposit flags written later through checkOutRequest.paymentlist all
                    // land on the lines that are sent.
                    checkOutRequest.paymentlist = checkOutPaymentList;
                    checkOutRequest.tableno = TableNo;
                    // UsedCqpList is sent as the used coupons. The same list also decides which
                    // dishes are left out of the mobile-pay goods list in the tile branch.
                    checkOutRequest.couponsused = UsedCqpList;
                    // checkprint is inverted relative to the checkbox: 0 means print the payment
                    // slip and 1 means do not.
                    if (chk_PrintPayment.IsChecked.Value)
                    {
                        // checkprint is set from the checkbox on every click. A later check
                        // decides from this value whether a print language must be chosen.
                        checkOutRequest.checkprint = 0;
                    }
                    else
                    {
                        checkOutRequest.checkprint = 1;
                    }

                    // The member content is fetched again on every click and kept in the window
                    // field, so a member changed between clicks is picked up. When it is null, no
                    // member field is set on the request.
                    MemberCardPaySettleAccountsBizContent = GetMemberCardPaySettleAccountsBizContent();
                    if (MemberCardPaySettleAccountsBizContent != null)
                    {
                        checkOutRequest.membergrade = MemberCardPaySettleAccountsBizContent.MEMBER_membergrade;
                        checkOutRequest.membername = MemberCardPaySettleAccountsBizContent.MEMBER_membername;
                        switch (PelvaVia.Catering.Commons.Public.yzorwsh)
                        {
                            case 7:
                                // With yzorwsh 7 the member is identified by phone when one
                                // exists, falling back to the member number. Every other mode
                                // always sends the member number.
                                checkOutRequest.memberno = !string.IsNullOrEmpty(MemberCardPaySettleAccountsBizContent.MEMBER_memberphone) ? MemberCardPaySettleAccountsBizContent.MEMBER_memberphone : MemberCardPaySettleAccountsBizContent.MEMBER_memberno;
                                break;
                            default:
                                // Every yzorwsh value except 7 sends MEMBER_memberno, even when a
                                // phone number is present.
                                checkOutRequest.memberno = MemberCardPaySettleAccountsBizContent.MEMBER_memberno;
                                break;
                        }

                        // serialno, membertypeid, memberphone and credit_amount are copied
                        // unchanged from the member content. memberphone is sent here as well,
                        // whichever identifier went into memberno.
                        checkOutRequest.serialno = MemberCardPaySettleAccountsBizContent.MEMBER_serialno;

                        checkOutRequest.membertypeid = MemberCardPaySettleAccountsBizContent.MEMBER_membergradeId;
                        checkOutRequest.memberphone = MemberCardPaySettleAccountsBizContent.MEMBER_memberphone;
                        checkOutRequest.credit_amount = MemberCardPaySettleAccountsBizContent.MEMBER_credit_amount;
                    }
                    if (SAM_MenuModel != null)
                    {
                        // A discountid of 0 is sent as -1, which the request treats as "no
                        // discount".
                        if (SAM_MenuModel.discountid == 0)
                            checkOutRequest.dsid = -1;
                        else
                            checkOutRequest.dsid = SAM_MenuModel.discountid;
                        checkOutRequest.dstype = SAM_MenuModel.dstype;
                    }
                    // memberlist is only assigned when the window holds one. Otherwise the request
                    // keeps its default value.
                    if (checkOutBizContentMemberList != null)
                    {
                        checkOutRequest.memberlist = checkOutBizContentMemberList;
                    }

                    // An empty payment list is allowed only for the BTNMOBILEPAY button, because
                    // that path gathers its payment itself.
                    if (checkOutPaymentList.Count == 0) //如果未点击支付方式
                    {
                        // syf can only be null for a non-Button sender, which the enclosing branch
                        // rules out. In practice the Name comparison decides whether an empty list
                        // is accepted.
                        Button syf = sender as Button;
                        if (syf == null || syf.Name != "BTNMOBILEPAY") //如果是其他结账按钮
                        {
                            sbMessage.Append(Application.Current.TryFindResource("str_Pleasechooseatleastonepaymentmethod").ToString() + "\r\n");
                        }
                    }
                    // All messages collected so far are shown together, one per line. TrimEnd
                    // removes the final CRLF so the toast has no empty last line.
                    if (sbMessage.Length > 0)
                    {
                        Toast.makeText(mainGrid, sbMessage.ToString().TrimEnd('\r', '\n')).show();
                        isJieZhangClick = false;
                        return;
                    }
                    // gdShangqian is visible while part of the bill is still owed. Checkout is
                    // refused and the remaining amount from lbSurplus is shown.
                    if (gdShangqian.Visibility == System.Windows.Visibility.Visible)
                    {
                        // lbSurplus.Content is inserted as text into the {0} slot of the localized
                        // message, without reformatting.
                        Toast.makeText(mainGrid, string.Format(Application.Current.TryFindResource("str_Stillowed0yuan").ToString(), lbSurplus.Content.ToString())).show();
                        isJieZhangClick = false;
                        return;
                    }
                    // When an amount is due but nothing has been paid (dFuKuanJE == 0), the whole
                    // amount is reported as still owed.
                    if (dSSAmount > 0 && dFuKuanJE == 0)
                    {
                        // Example: dSSAmount 88 with dFuKuanJE 0 shows 88.00 as still owed.
                        // Because dFuKuanJE is 0 here, the subtraction always equals dSSAmount.
                        Toast.makeText(mainGrid, string.Format(Application.Current.TryFindResource("str_Stillowed0yuan").ToString(), (dSSAmount - dFuKuanJE).ToString("0.00"))).show();
                        isJieZhangClick = false;
                        return;
                    }

                    //检查现金金额
                    if (checkOutRequest.paymentlist.LastOrDefault()?.istipping == 0 && EXISTS_XINJIN && dZhaoLing >= 100 && PublicClass.CheckCash(checkOutRequest.paymentlist))
                    {
                        // This check applies only when the last line does not allow tipping, a
                        // cash line exists, change is at least 100 and PublicClass.CheckCash
                        // accepts the list. For an empty list the null-conditional yields null,
                        // which is not equal to 0, so the check is skipped.
                        Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Thecashamountwasenteredincorrectlypleasereenter").ToString()).show();
                        isJieZhangClick = false;
                        return;
                    }

                    // Overpayment check on values rounded to cents: amount paid minus change minus
                    // any prepaid deposit must not exceed the amount due. Example: 120 paid, 20
                    // change, deposit 0, due 100 passes, while 130 paid with 20 change fails.
                    if (Math.Round(dMONEY - dZhaoLing - SAM_MenuModel.deposit, 2, MidpointRounding.AwayFromZero) > Math.Round(dSSAmount, 2, MidpointRounding.AwayFromZero))
                    {
                        Toast.makeText(mainGrid, Application.Current.TryFindResource("str_OverpaymentPleasemodifythepaymentmethodtorecheckout").ToString()).show();
                        isJieZhangClick = false;
                        return;
                    }

                    //用来决定该付款方式金额是否合法
                    double dBYZFMoney = Math.Round(dFuKuanJE - dNoConsume - dSSAmount, 2, MidpointRounding.AwayFromZero);

                    #region 检查现金金额 & 检查付款方式是否等于或大于当前的金额

                    // The change-versus-cash rule below applies only when cash was tendered or a
                    // positive amount is received, both compared after rounding to cents.
                    if (Math.Round(dCash, 2, MidpointRounding.AwayFromZero) > 0 || Math.Round(dSSAmount, 2, MidpointRounding.AwayFromZero) > 0)
                    {
                        // Change equal to or above the cash tendered means the cash line
                        // contributes nothing toward the bill, so the cashier must remove it.
                        if (dZhaoLing >= dCash && dCash > 0)
                        {
                            // Example: 50 in cash with 50 in change means the cash line
                            // contributes nothing toward the bill, so checkout stops.
                            Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Ifthechangeamountisgreaterthanorequaltothecashpaymentamountpleaseremovethecashpaymentmethod").ToString()).show();
                            isJieZhangClick = false;
                            return;
                        }
                    }
                    // Compared at cent precision, change may never exceed the cash tendered, even
                    // when no cash line exists (dCash 0).
                    if (Math.Round(dZhaoLing, 2, MidpointRounding.AwayFromZero) > Math.Round(dCash, 2, MidpointRounding.AwayFromZero))
                    {
                        // Example: dZhaoLing 0.004 with dCash 0 rounds to 0.00 on both sides and
                        // passes. Change of 0.01 with no cash line fails.
                        Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Ifthechangeamountisgreaterthanorequaltothecashpaymentamountpleaseremovethecashpaymentmethod").ToString()).show();
                        isJieZhangClick = false;
                        return;
                    }

                    #endregion
                    // CheckPaymentQuan shows its own message on failure, so only the guard is
                    // reset here.
                    if (!CheckPaymentQuan(checkOutPaymentList, 0))
                    {
                        isJieZhangClick = false;
                        return;
                    }
                    // dBYZFMoney is receivable minus non-consumption minus the amount received,
                    // rounded to cents. Example: payments 100, non-consumption 10 and received 95
                    // give -5, so checkout is refused because the counted payments fall short.
                    if (dBYZFMoney < 0)
                    {
                        Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Thepaymentamountcannotbelowerthanthereceivedamount").ToString()).show();
                        isJieZhangClick = false;
                        return;
                    }


                    // _btn is a second cast of the same Button and is never null inside this
                    // branch. The else at the end only releases the guard.
                    Button _btn = sender as Button;
                    if (_btn != null)
                    {
                        //判断是否为会员卡付款
                        if (MemberPayValidResult == -1)
                        {
                            // With no validated member payment yet, btnOK and BTNMEMBERPAY run the
                            // buffet and deposit checks and then go to member payment
                            // (DoMemberPay) instead of settling directly.
                            if (_btn.Name == "btnOK" || _btn.Name == "BTNMEMBERPAY")
                            {
                                // choosedishesflag values other than 1 and 2 skip the server query
                                // entirely and go straight to the deposit check.
                                switch (PelvaVia.Catering.Commons.Public.choosedishesflag)
                                {
                                    // Buffet modes 1 and 2 ask the server for the table's bill
                                    // state. When status is 2 and paynum is 0, a bill that has
                                    // meal-marked items (ismealmark 1, package) but no ismealmark
                                    // 2 item may not be settled. This block is repeated for the
                                    // direct-settle path below, so both copies need the same
                                    // change.
                                    case 1:
                                    case 2:
                                        int checkpaynum = 0;

                                        // The bill-state query runs synchronously on the UI thread
                                        // for statement1.MenuModel.tableno. A null result, a code
                                        // other than "0" or an empty list skips the meal-mark
                                        // rule, and settlement continues.
                                        var queryresult = new BuffetService().TablebillQuery(new TableOperationRequestsClass()
                                        {
                                            tableno = statement1.MenuModel.tableno
                                        }, true);

                                        if (queryresult != null && queryresult.code == "0" && queryresult.list != null && queryresult.list.Count > 0)
                                        {

                                            if (queryresult.list[0].status == 2)
                                            {
                                                // paynum is read only for status 2. For any other
                                                // status checkpaynum stays 0, but the following
                                                // condition also needs status 2, so nothing is
                                                // blocked then.
                                                checkpaynum = queryresult.list[0].paynum;  //自助已点餐时间
                                            }

                                            if (queryresult.list[0].status == 2
                                           && checkpaynum == 0
                                             )
                                            {
                                                // Only the first ismealmark 1 item's packageflag is
                                                // looked at. Example: items marked 1 (a package) and
                                                // 0 but none marked 2 are blocked; adding any item
                                                // marked 2 lets settlement pass.
                                                if (SAM_MenuModel.list.Where(o => o.ismealmark == 1).Count() > 0)
                                                {
                                                    if (SAM_MenuModel.list.Where(o => o.ismealmark == 1).FirstOrDefault().packageflag == 1)
                                                    {
                                                        if (SAM_MenuModel.list.Where(o => o.ismealmark == 2).Count() == 0)
                                                        {
                                                            new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_Orderedunmarkeddishesarenotallowedtobesettled").ToString(), MsgBoxButton.OK, MsgBoxImage.Warning) { Owner = this, ShowInTaskbar = false }.ShowDialog();
                                                            isJieZhangClick = false;
                                                            return;
                                                        }
                                                    }

                                                }
                                            }
                                        }
                                        break;
                                    default:
                                        break;
                                }
                                //如果是定金，判断定金金额和付款金额是否相同
                                if (syj.Visibility == System.Windows.Visibility.Visible)
                                {
                                    // With a deposit to collect, at least one line of pmtype 1, 3,
                                    // 7 or 12 must on its own cover deposit_amount. Splitting the
                                    // deposit across lines is not accepted.
                                    if (syj.IsChecked.Value && deposit_amount > 0)
                                    {
                                        // The list is built fresh with tips excluded (false,
                                        // false), not taken from checkOutPaymentList. The pmid 6
                                        // adjustment above is therefore not reflected in these
                                        // prices.
                                        bool amountOk = false;
                                        foreach (PaymentListItem tmodel in GetCheckOutPaymentList(false, false))
                                        {
                                            if (tmodel.pmtype == 1 || tmodel.pmtype == 3 || tmodel.pmtype == 7 || tmodel.pmtype == 12)
                                            {
                                                // Example: a deposit of 50 with cash 30 and a scan
                                                // payment 30 fails, because no single qualifying
                                                // line reaches 50 on its own.
                                                if (tmodel.price >= deposit_amount)
                                                {
                                                    amountOk = true;
                                                    break;
                                                }
                                            }
                                        }
                                        if (!amountOk)
                                        {
                                            // FindResource, unlike the TryFindResource used
                                            // elsewhere, throws when the key is missing. The outer
                                            // catch would then log the exception and the click
                                            // would end.
                                            new SimpleReminder(Application.Current.FindResource("m_202111161111").ToString(), 2).ShowDialog();
                                            isJieZhangClick = false;
                                            return;
                                        }
                                    }
                                }


                                if (PelvaVia.Catering.Commons.Public.AutomaticCheckout == 1)
                                {
                                    // Under automatic checkout, confirmation is needed in buffet
                                    // modes, and in normal mode only when collecting a deposit
                                    // with choosepayment 0. The empty if-branch keeps needConfirm
                                    // true for that case.
                                    bool needConfirm = true;
                                    // A choosedishesflag of 1 or more always asks for confirmation
                                    // under automatic checkout. Only 0 and below can skip it, and
                                    // 0 skips it only outside the deposit case.
                                    if (Public.choosedishesflag <= 0)
                                    {
                                        if (Public.choosedishesflag == 0 && Public.choosepayment == 0 && deposit_amount > 0 && syj.Visibility == System.Windows.Visibility.Visible && syj.IsChecked.Value)
                                        {
                                        }
                                        else
                                        {
                                            needConfirm = false;
                                        }
                                    }
                                    if (needConfirm)
                                    {
                                        // isCollectDeposited is passed to the reminder. A false
                                        // result abandons the click and releases the guard.
                                        bool? dsd = new ConfirmCheckOutReminder(isCollectDeposited) { Owner = this }.ShowDialog();
                                        if (!dsd.Value)
                                        {
                                            isJieZhangClick = false;
                                            return;
                                        }
                                    }
                                }

                                // DoMemberPay is called without arguments, so the request built
                                // above is not handed to it.
                                DoMemberPay();
                                isJieZhangClick = false;
                                return;
                            }
                        }


                        // Execution reaches here when a member payment is already validated, or
                        // when the button is not btnOK or BTNMEMBERPAY, for example BTNMOBILEPAY.
                        // MemberPayValidResult is written into the log line.
                        WriteLog(string.Format(Application.Current.TryFindResource("str_Themembertransactionpreviewwindowisnotopen0").ToString(), MemberPayValidResult));

                        // With slip printing on and checkprinttype 2, the cashier picks a print
                        // language. Cancelling that dialog cancels the checkout.
                        if (checkOutRequest.checkprint == 0 && Public.checkprinttype == 2)
                        {
                            // languageID stays 0 unless the LanguageChoice callback sets it before
                            // the dialog closes.
                            int languageID = 0;
                            // The language dialog starts from Public.checkprintlanguage. The
                            // chosen id goes into printlanguageid only when the dialog is
                            // confirmed.
                            dishes.LanguageChoice check = new dishes.LanguageChoice(Public.checkprintlanguage);
                            check.Owner = this;
                            check.OnSuccessed += (int languageid) => { languageID = languageid; };
                            check.Background.Opacity = 0.7;
                            check.ShowInTaskbar = false;
                            bool? result = check.ShowDialog();
                            if (result.Value)
                            {
                                checkOutRequest.printlanguageid = languageID;
                            }
                            else
                            {
                                isJieZhangClick = false;
                                return;
                            }
                        }

                        // This is the same buffet check as in the member-pay branch. A settlement
                        // that reaches here after a member payment was validated is checked again
                        // against the server's current bill state.
                        switch (PelvaVia.Catering.Commons.Public.choosedishesflag)
                        {
                            case 1:
                            case 2:
                                int checkpaynum = 0;

                                var queryresult = new BuffetService().TablebillQuery(new TableOperationRequestsClass()
                                {
                                    tableno = statement1.MenuModel.tableno
                                }, true);

                                if (queryresult != null && queryresult.code == "0" && queryresult.list != null && queryresult.list.Count > 0)
                                {

                                    if (queryresult.list[0].status == 2)
                                    {
                                        checkpaynum = queryresult.list[0].paynum;  //自助已点餐时间
                                    }

                                    if (queryresult.list[0].status == 2
                                   && checkpaynum == 0
                                     )
                                    {
                                        if (SAM_MenuModel.list.Where(o => o.ismealmark == 1).Count() > 0)
                                        {
                                            if (SAM_MenuModel.list.Where(o => o.ismealmark == 1).FirstOrDefault().packageflag == 1)
                                            {
                                                if (SAM_MenuModel.list.Where(o => o.ismealmark == 2).Count() == 0)
                                                {
                                                    new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_Orderedunmarkeddishesarenotallowedtobesettled").ToString(), MsgBoxButton.OK, MsgBoxImage.Warning) { Owner = this, ShowInTaskbar = false }.ShowDialog();
                                                    isJieZhangClick = false;
                                                    return;
                                                }
                                            }

                                        }
                                    }
                                }
                                break;
                            default:
                                break;
                        }

                        // Only the first qualifying line (pmtype 1, 3, 7 or 12) whose price covers
                        // the deposit gets pay_deposit = 1. All other qualifying lines are reset
                        // to 0, so exactly one line carries the deposit.
                        if (deposit_amount > 0 && syj.Visibility == Visibility.Visible)
                        {
                            if (syj.IsChecked.Value)
                            {
                                bool amountOk = false;
                                // The four deposit fields are written before the line scan. If the
                                // scan finds no covering line, the request is dropped by the
                                // return below, so these values are never sent.
                                checkOutRequest.collect_deposit = 1;
                                checkOutRequest.depositmoney = depositMoney;
                                checkOutRequest.deposittype = depositType;
                                checkOutRequest.deposit_amount = deposit_amount;
                                // Example: a deposit of 50 with qualifying lines cash 30, scan 60
                                // and card 80 marks only the scan line with pay_deposit 1. Cash
                                // and card get 0, even though card also covers 50.
                                for (int ind = 0; ind < checkOutRequest.paymentlist.Count; ind++)
                                {
                                    PaymentListItem tmodel = checkOutRequest.paymentlist[ind];
                                    if (tmodel.pmtype == 1 || tmodel.pmtype == 3 || tmodel.pmtype == 7 || tmodel.pmtype == 12)
                                    {
                                        tmodel.pay_deposit = 0;
                                        if (!amountOk && tmodel.price >= deposit_amount)
                                        {
                                            tmodel.pay_deposit = 1;
                                            amountOk = true;
                                        }
                                    }
                                }

                                // On this exit the guard is released before the reminder opens,
                                // where other exits release it after their dialog.
                                if (!amountOk)
                                {
                                    isJieZhangClick = false;
                                    new SimpleReminder(Application.Current.FindResource("m_202111161111").ToString(), 2).ShowDialog();
                                    return;
                                }
                            }
                            else
                            {
                                // A visible but unchecked deposit box sends collect_deposit 0, the
                                // same as when no deposit box is shown.
                                checkOutRequest.collect_deposit = 0;
                            }
                        }
                        else
                        {
                            checkOutRequest.collect_deposit = 0;
                        }

                        if (PelvaVia.Catering.Commons.Public.AutomaticCheckout == 1)
                        {
                            //主动结账 or 定金
                            bool needConfirm = true;
                            if (Public.choosedishesflag <= 0)
                            {
                                if (Public.choosedishesflag == 0 && Public.choosepayment == 0 && deposit_amount > 0 && syj.Visibility == System.Windows.Visibility.Visible && syj.IsChecked.Value)
                                {
                                }
                                else
                                {
                                    needConfirm = false;
                                }
                            }

                            // The mobile-pay button skips the final confirmation even when
                            // automatic checkout would ask for it.
                            if (needConfirm && _btn.Name != "BTNMOBILEPAY")
                            {
                                bool? dsd = new ConfirmCheckOutReminder(isCollectDeposited) { Owner = this }.ShowDialog();
                                if (!dsd.Value)
                                {
                                    isJieZhangClick = false;
                                    return;
                                }
                            }
                        }

                        // Both branches settle the same way. A return code of 1 is a failure and
                        // shows a retry toast; any other code is treated as done.
                        if (_btn.Name == "BTNMOBILEPAY" || _btn.Name == "BTNMEMBERPAY")
                        {
                            // Both branches release the guard whatever DoSettleAccounts returns,
                            // so the buttons work again after a success as well as after a
                            // failure.
                            int mobilePayReturnCode = DoSettleAccounts(checkOutRequest);
                            if (mobilePayReturnCode == 1)
                            {
                                Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Checkoutfailedpleasetryagain").ToString()).show();
                                isJieZhangClick = false;
                                return;
                            }
                            else
                            {
                                isJieZhangClick = false;
                                return;
                            }
                        }
                        else
                        {
                            int doReturnCode = DoSettleAccounts(checkOutRequest);
                            if (doReturnCode == 1)
                            {
                                Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Checkoutfailedpleasetryagain").ToString()).show();
                                isJieZhangClick = false;
                                return;
                            }
                            else
                            {
                                isJieZhangClick = false;
                                return;
                            }
                        }
                    }
                    else
                    {
                        // This branch releases the guard and does nothing else.
                        isJieZhangClick = false;
                        return;
                    }

                    #endregion
                }
                else
                {
                    // Adding another payment is refused while a payment line has an empty amount.
                    if (HasEmptyPayMethod())
                    {
                        Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Pleasefillinthepaymentamount").ToString()).show();
                        return;
                    }
                    // isAddPayResult starts true. The dedicated payment windows below set it
                    // false, and only the free-order success callback sets it back to true, which
                    // lets the plain panel code at the end run.
                    bool isAddPayResult = true;
                    #region 点击的付款方式按钮，这里可以直接传输金额进去
                    // Tiles come from the main pad or from the MorePayMethod popup, whose
                    // CellClick is wired back to this handler. Senders without a Tag end the
                    // click.
                    ContentControl paySender = sender as ContentControl;
                    if (paySender == null)
                    { return; }
                    if (paySender.Tag == null)
                    {
                        return;
                    }


                    double tempamount = 0;
                    if (txtReceipts.Text.Trim().Length > 0)
                    {
                        // A failed parse leaves tempamount at 0, which still passes the
                        // non-negative check below.
                        double.TryParse(txtReceipts.Text.Trim(), out tempamount);
                        // Once the amount received is covered (receivable minus non-consumption ≥
                        // received) and more than four panels are present, no further methods are
                        // added. The message asks for a missing amount when the focused box is
                        // empty.
                        if (Math.Round(dFuKuanJE - dNoConsume, 2, MidpointRounding.AwayFromZero) >= tempamount)
                        {
                            if (tempamount >= 0)
                            {
                                if (payMethodWrap.Children.Count > 4)
                                {
                                    string showmessage = Application.Current.TryFindResource("str_Thepaymenthasbeencompletedpleasecheckout").ToString();
                                    if (currentTxt != null)
                                    {
                                        if (currentTxt.Text.Trim().Length == 0)
                                        {
                                            showmessage = Application.Current.TryFindResource("str_Pleasefillinthepaymentamount").ToString();
                                        }
                                    }
                                    Toast.makeText(mainGrid, showmessage, 2000).show();
                                    return;
                                }
                            }
                        }
                    }

                    // A Tag that is not a payment object leaves pmModel null, and every
                    // payment-type branch below is skipped.
                    payment pmModel = (paySender.Tag as payment);
                    if (pmModel != null)
                    {
                        // Any pending QR payment order is cancelled before a new method is
                        // handled.
                        QrpayorderCancelVoid();
                        //更多付款方式点击的时候才显示支付方式
                        if (pmModel.pmtype == -1)
                        {
                            // pmtype -1 marks the "more" tile. Each click toggles the popup, and
                            // the tile never adds a payment line.
                            if (morePayWrapCanvas.Visibility == Visibility.Visible)
                            {
                                morePayWrapCanvas.Visibility = Visibility.Hidden;
                            }
                            else
                            {
                                morePayWrapCanvas.Visibility = Visibility.Visible;
                                // A popup cell is half as tall as payMethod1. The same half-height
                                // multiplied by rowCount sizes the popup below.
                                MorePayMethod m = new MorePayMethod(payMethod1.ActualHeight * 0.5);
                                m.PaymentList = paylist;
                                // Clicks inside the popup come back into this handler as tile
                                // clicks, and the popup is hidden again once a real method is
                                // chosen.
                                m.CellClick += new MorePayMethod.CellClickHandler(PayMethod1_CellClick);
                                m.PreviousPageCellClick += new MorePayMethod.PreviousPageCellClickHandler(M_PreviousPageCellClick);
                                m.NextPageCellClick += new MorePayMethod.NextPageCellClickHandler(M_NextPageCellClick);
                                m.MorePayMethodLoaded += new RoutedEventHandler(M_MorePayMethodLoaded);
                                m.CellMouseOver += new RoutedEventHandler(M_CellMouseOver);
                                m.Name = "morePaymentUc";
                                morePayWrap.Child = m;

                                Point tempPoint = payMethod1.TranslatePoint(new Point(0, 0), this);
                                int p_count = m.PaymentList.Count;
                                int colCount = 3;
                                // The first 7 methods are on the main pad, and the rest are laid
                                // out 3 per row, with a minimum of 2 rows. Example: 15 methods
                                // give 8 extra, which makes 3 rows.
                                int rowCount = (p_count - 7) % colCount == 0 ? (p_count - 7) / colCount : (p_count - 7) / colCount + 1;
                                // Example: 9 methods give 2 extras and 1 row, which is raised to
                                // the minimum of 2. Fewer than 7 methods also end at 2.
                                if (rowCount < 2)
                                {
                                    rowCount = 2;
                                }
                                double windowHeight = this.ActualHeight;//获取窗体的高度
                                // Example: payMethod1 800 wide gives 800 × 0.7 × 0.25 × 3.01 + 10
                                // = 431.4.
                                morePayWrap.Width = payMethod1.ActualWidth * 0.7 * 0.25 * 3.01 + 10;
                                // Example: payMethod1 400 high with 3 rows gives 200 × 3 − 1.1 =
                                // 598.9.
                                double tempheight = payMethod1.ActualHeight * 0.5 * rowCount - 1.1;
                                // The popup is capped at the window height minus 170 and is
                                // anchored so that its bottom lines up with the bottom of
                                // payMethod1.
                                if (tempheight > (windowHeight - 170))
                                {
                                    // Example: a window height of 700 caps the popup at 530,
                                    // whatever the row count asks for.
                                    morePayWrap.Height = windowHeight - 170;
                                }
                                else
                                {
                                    morePayWrap.Height = tempheight;
                                }
                                Canvas.SetLeft(morePayWrap, tempPoint.X);
                                Canvas.SetTop(morePayWrap, tempPoint.Y - morePayWrap.Height + payMethod1.ActualHeight);
                            }
                            return;
                        }
                        // The empty-amount check comes after the "more" tile, so the popup can
                        // open before any amount is entered.
                        if (txtReceipts.Text.Trim() == "")
                        {
                            Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Thepaidamountcannotbeempty").ToString()).show();
                            return;
                        }
                        // Picking a real method closes the popup if it is still open.
                        if (morePayWrapCanvas.Visibility == Visibility.Visible)
                        {
                            morePayWrapCanvas.Visibility = Visibility.Hidden;
                        }

                        //检查优惠与支付方式优惠的互斥
                        double dp = 0;
                        string programid = "";
                        string mutualErrorMessage = "";
                        string mbd;

                        // A bill discount may exclude this payment method. mutualErrorMessage
                        // blocks outright, while mutualMessage or a mutually exclusive pmid asks
                        // the cashier to drop the discount.
                        string mutualMessage = Api.CheckDishesMutual(pmModel, SAM_MenuModel.benefitList, out dp, out programid, out mbd, out mutualErrorMessage);

                        if (!String.IsNullOrEmpty(mutualErrorMessage))
                        {
                            // The localized text wraps mutualErrorMessage. The click ends with no
                            // payment line and no change to the discount.
                            new MessageReminder.MessageReminder(string.Format(Application.Current.FindResource("m_202208021905").ToString(), mutualErrorMessage), 1, MsgBoxButton.OK) { Owner = this }.ShowDialog();
                            return;
                        }


                        // Api.CheckMutualpmid compares this payment against statement1.mutualpmid.
                        // A true result means the current order discount is tied to the payment
                        // method.
                        bool _exists = Api.CheckMutualpmid(pmModel, statement1.mutualpmid);
                        if (!string.IsNullOrEmpty(mutualMessage) || _exists)
                        {
                            string discountname = "";
                            double _amount = 0;
                            if (!string.IsNullOrEmpty(mutualMessage))
                            {
                                discountname = mutualMessage;
                                _amount = dp;
                            }
                            if (_exists)
                            {
                                // Example: a dish discount dp of 5 plus an order discountamount of
                                // 10 shows 15.00 as the discount being given up.
                                _amount = _amount + statement1.MenuModel.discountamount;
                            }
                            string dsm = _exists ? statement1.MenuModel.discountname : "";
                            string dsn = pmModel.pmname;
                            string dso = _amount.ToString("f2");
                            // The receivable is parsed back from the label text with double.Parse,
                            // which throws on non-numeric content. The outer catch would then log
                            // it.
                            string dsp = double.Parse(lbReceivable.Content.ToString()).ToString("f2");

                            // The dialog receives the order discount name (only when _exists is
                            // true), the payment name, the amount given up, the current receivable
                            // and the dish discount name.
                            CheckMutualPmidWindow cmp = new CheckMutualPmidWindow(dsm, dsn, dso, dsp, discountname);
                            cmp.Owner = this;
                            cmp.ShowInTaskbar = false;
                            cmp.Background.Opacity = 0.7;
                            bool? d = cmp.ShowDialog();
                            // On confirmation the order discount is cleared (only when it was
                            // pmid-exclusive) and the bill is re-priced on the server before the
                            // payment proceeds. Declining, or a failed re-price (which restores the
                            // order fields), abandons the click.
                            if (d.Value)
                            {
                                // All four order fields are saved before any change, so a failed
                                // billPreVoid can put them back exactly as they were.
                                var oldDiscountid = statement1.MenuModel.discountid;
                                var oldDstype = statement1.MenuModel.dstype;
                                var oldDiscountreason = statement1.MenuModel.discountreason;
                                var oldProgramid = statement1.MenuModel.programid;
                                if (_exists)
                                {
                                    statement1.MenuModel.discountid = -1;
                                    statement1.MenuModel.dstype = 0;
                                    statement1.MenuModel.discountreason = "";
                                }
                                // programid from CheckDishesMutual is written even when only the
                                // dish-level conflict applies and the order discount is kept.
                                statement1.MenuModel.programid = programid;

                                // billPreVoid sends the changed MenuModel. On success
                                // SetNewactivity runs only for the pmid-exclusive case, and
                                // RefreshSAM_MenuModel then reloads the bill with activity.
                                if (Api.billPreVoid(statement1.MenuModel))
                                {
                                    if (_exists)
                                    {
                                        SetNewactivity();
                                    }
                                    RefreshSAM_MenuModel(activity);
                                }
                                else
                                {
                                    statement1.MenuModel.discountid = oldDiscountid;
                                    statement1.MenuModel.dstype = oldDstype;
                                    statement1.MenuModel.discountreason = oldDiscountreason;
                                    statement1.MenuModel.programid = oldProgramid;
                                    return;
                                }
                            }
                            else
                            {
                                return;
                            }
                        }



                        //如果不弹出，默认传入为空
                        if (pmModel.ispaymentremark == 1)
                        {
                            // Vouchers carry their own remark dialog. The usable count is the
                            // configured couponscount minus those already used, and -1 means
                            // unlimited and stays -1.
                            if (pmModel.pmtype == PublicClass.DAIJINQUAN_TYPE_ID)
                            {
                                // Example: couponscount 5 with 2 already used leaves 3. A pmid not
                                // found in PaymentListsForSettleAccounts keeps -1, and so does a
                                // configured -1.
                                int canUsedCount = -1;
                                payment paymentModel = BasicsStaticInformationClass.PaymentListsForSettleAccounts.Where(s => s.pmid == pmModel.pmid).FirstOrDefault();
                                if (paymentModel != null)
                                {
                                    canUsedCount = paymentModel.couponscount;
                                }
                                if (canUsedCount != -1)
                                {
                                    canUsedCount = canUsedCount - GetCouponsUsedCount(pmModel.pmid);
                                }

                                // The last argument 0 passes no deposit on this remark path. The
                                // non-remark voucher path below passes deposit_amount while a
                                // deposit is still to be collected.
                                VoucherPay vp = new VoucherPay(pmModel, youhuiMoney, IsLimitPayMoney(pmModel), canUsedCount, 0);
                                vp.Owner = this;
                                vp.ShowInTaskbar = false;
                                vp.Background.Opacity = 0.7;
                                vp.OnSuccessed += (string msgStrs, int count) =>
                                {
                                    // On this path the remark text is kept in msgStrsTmp together
                                    // with the count.
                                    msgStrsTmp = msgStrs;
                                    voucherCount = count;
                                };
                                bool? result = vp.ShowDialog();
                                if (!result.Value)
                                {
                                    msgStrsTmp = "";
                                    // On cancel, voucherCount goes back to 1 so a stale count does
                                    // not multiply the next voucher's amount.
                                    voucherCount = 1;
                                    // On cancel CannelPayment is called with only this pmid, and
                                    // the click ends before any panel is built.
                                    CannelPayment(new List<int>() { pmModel.pmid });
                                    return;
                                }
                            }
                            else
                            {
                                // Methods with ispaymentremark 1 that are not vouchers collect a
                                // free-text remark into msgStrsTmp. Cancelling clears it and
                                // cancels this pmid.
                                PayWayRemarkWindow paywayremark = new PayWayRemarkWindow(pmModel);
                                paywayremark.Owner = this;
                                paywayremark.ShowInTaskbar = false;
                                paywayremark.Background.Opacity = 0.7;
                                paywayremark.OnSuccessed += (string msgStrs) =>
                                {
                                    msgStrsTmp = msgStrs;
                                };
                                bool? result = paywayremark.ShowDialog();
                                if (!result.Value)
                                {
                                    msgStrsTmp = "";
                                    CannelPayment(new List<int>() { pmModel.pmid });
                                    return;
                                }
                            }
                        }
                        //代金券，赋值代金券金额减去支付方式备注金额
                        else if (pmModel.pmtype == PublicClass.DAIJINQUAN_TYPE_ID)
                        {
                            int canUsedCount = -1;
                            payment paymentModel = BasicsStaticInformationClass.PaymentListsForSettleAccounts.Where(s => s.pmid == pmModel.pmid).FirstOrDefault();
                            if (paymentModel != null)
                            {
                                canUsedCount = paymentModel.couponscount;
                            }
                            if (canUsedCount != -1)
                            {
                                canUsedCount = canUsedCount - GetCouponsUsedCount(pmModel.pmid);
                            }
                            //提示支付方式备注，赋值
                            VoucherPay vp = new VoucherPay(pmModel, youhuiMoney, IsLimitPayMoney(pmModel), canUsedCount, syj.Visibility == Visibility.Visible && syj.IsChecked.Value && !IsCollectDeposited() ? deposit_amount : 0);
                            vp.Owner = this;
                            vp.ShowInTaskbar = false;
                            vp.Background.Opacity = 0.7;
                            vp.OnSuccessed += (string msgStrs, int count) =>
                            {
                                // Unlike the remark path above, this voucher path discards the
                                // remark text and keeps only the count.
                                msgStrsTmp = "";
                                voucherCount = count;
                            };
                            bool? result = vp.ShowDialog();
                            if (!result.Value)
                            {
                                msgStrsTmp = "";
                                voucherCount = 1;
                                CannelPayment(new List<int>() { pmModel.pmid });
                                return;
                            }
                        }
                        else
                        {
                            // Methods with no remark clear msgStrsTmp, so a remark from an earlier
                            // click is not attached to this payment.
                            msgStrsTmp = "";
                        }

                        //预收定金优先使用现金和微信支付宝，大于定金即可
                        bool amountOk = false;
                        // This deposit guard runs only while an amount is still owed, the deposit
                        // box is visible and checked, and deposit_amount is positive.
                        if (gdShangqian.Visibility == Visibility.Visible)
                        {
                            if (syj.Visibility == System.Windows.Visibility.Visible)
                            {
                                if (syj.IsChecked.Value && deposit_amount > 0)
                                {

                                    // Only pmtype above 0 or the member type id are guarded. Other
                                    // non-positive types pass without the deposit check.
                                    if (pmModel.pmtype > 0 || pmModel.pmtype == PublicClass.MEMBERE_TYPE_ID)
                                    {
                                        // When the remaining balance falls below the deposit, the
                                        // deposit must already be covered by a single cash-like
                                        // line, or the new payment is refused.
                                        if (double.Parse(lbSurplus.Content.ToString()) < deposit_amount)
                                        {
                                            foreach (PaymentListItem tmodel in GetCheckOutPaymentList(false, false))
                                            {
                                                if (tmodel.pmtype == 1 || tmodel.pmtype == 3 || tmodel.pmtype == 7 || tmodel.pmtype == 12)
                                                {
                                                    if (tmodel.price >= deposit_amount)
                                                    {
                                                        amountOk = true;
                                                        break;
                                                    }
                                                }
                                            }
                                            if (!amountOk)
                                            {
                                                new SimpleReminder(Application.Current.FindResource("m_202111161111").ToString(), 2).ShowDialog();
                                                return;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        //如果为移动支付，弹出移动支付窗口
                        if (pmModel.pmtype == PublicClass.MOBILE_TYPE_ID)
                        {
                            // PaymentType.Unknown skips the whole mobile block. isAddPayResult
                            // then stays true, and a plain editable panel is added at the end.
                            PaymentType paymentType = PaymentHelper.GetPaymentType(pmModel);
                            // Mobile payment ids passed to the pay window are pmtype 3 methods
                            // whose usechannel is null or contains ",1,". The commas make it match
                            // the whole token only.
                            int[] payTypes = BasicsStaticInformationClass.PaymentListsForSettleAccounts.AsEnumerable().Where(p => p.pmtype == 3 && (p.usechannel == null || p.usechannel.Contains(",1,"))).Select(p => p.pmid).ToArray();
                            if (paymentType != PaymentType.Unknown)
                            {
                                isAddPayResult = false;
                                // BillTime is stored in the window field and passed to the pay
                                // window below. Billno is taken from the same MenuModel.
                                BillTime = statement1.MenuModel.datetime.ToString();
                                string Billno = statement1.MenuModel.billno;

                                if (statement1.MenuModel != null)
                                {
                                    // Goods is rebuilt from scratch on every mobile-pay click, so
                                    // dishes from an earlier attempt never linger.
                                    Goods = new List<GoodInfo>();
                                    double practiceMoney = 0;
                                    double toppingMoney = 0;
                                    foreach (var item in statement1.MenuModel.list)
                                    {
                                        // Both sums are reset for each dish, so each GoodInfo
                                        // price holds only that dish's own practices and toppings.
                                        practiceMoney = 0;
                                        toppingMoney = 0;
                                        // Only dishes flagged for wallet coupons and not already
                                        // covered by a used coupon go into the goods list. Type-0
                                        // practices add their full amount; others are prorated by
                                        // czcount/count. Example: 6.00 × 1/2 = 3.00.
                                        if (item.alipaycouponflag == 1 && UsedCqpList.Where(o => o.dishesno == item.dishesno).Count() == 0)
                                        {
                                            if (item.orderPractices.Count != 0)
                                            {
                                                foreach (var practice in item.orderPractices)
                                                {
                                                    if (practice.practicetype == 0)
                                                    {
                                                        practiceMoney += practice.practiceamount;
                                                    }
                                                    else
                                                    {
                                                        // Example: a practice of 6.00 on a dish with czcount
                                                        // 1 and count 2 adds 3.00. A type-0 practice of 6.00
                                                        // adds the full 6.00.
                                                        practiceMoney += Math.Round(practice.practiceamount * item.czcount / item.count, 2, MidpointRounding.AwayFromZero);
                                                    }
                                                }
                                            }

                                            if (item.toppings.Count != 0)
                                            {
                                                foreach (var topping in item.toppings)
                                                {
                                                    // Each topping's amount comes from
                                                    // WindowCommon.getTpreceivableamount with the
                                                    // arguments 1 and true, and is summed into
                                                    // toppingMoney.
                                                    toppingMoney += WindowCommon.getTpreceivableamount(topping, 1, true);
                                                }
                                            }

                                            // Example: dish price 20, practices 3 and toppings 2.5
                                            // give a goods price of 25.50. quantity is the dish
                                            // count, not czcount.
                                            Goods.Add(new GoodInfo
                                            {
                                                goods_id = item.dishesno,
                                                goods_name = item.dishesname,
                                                quantity = item.count,
                                                price = Math.Round(item.price + practiceMoney + toppingMoney, 2, MidpointRounding.AwayFromZero)
                                            });
                                        }
                                    }
                                }

                                double alipayPrice = 0;
                                // An alipayprice of -1 is passed through unchanged. Otherwise used
                                // coupons are subtracted, and the result stays 0 when they equal
                                // or exceed it.
                                if (alipayprice != -1)
                                {
                                    // Example: alipayprice 50 with used coupons 12 gives 38. Used
                                    // coupons of 60 leave alipayPrice at 0.
                                    double usedCouponPrice = getUsedCouponPrice();
                                    if (usedCouponPrice < alipayprice)
                                    {
                                        alipayPrice = Math.Round(alipayprice - usedCouponPrice, 2, MidpointRounding.AwayFromZero);
                                    }
                                }
                                else
                                {
                                    alipayPrice = alipayprice;
                                }

                                MemberCardPaySourceParms tmpMemberParms = (MemberCardPaySourceParms)SetParams().Clone();
                                //确认OpenID或支付宝用户ID
                                if (OpenIDCheckInt == 1)
                                {
                                    // With OpenIDCheckInt 1 the window's check flag and
                                    // OpenID_PayCode are copied into the cloned params. Otherwise
                                    // the clone keeps what SetParams returned.
                                    tmpMemberParms.OpenIDCheckInt = OpenIDCheckInt;
                                    tmpMemberParms.OpenID_PayCode = OpenID_PayCode;
                                }

                                // payOk is reset before each pay window and set by the success
                                // handler. If it is still false afterward, the provisional line is
                                // removed.
                                payOk = false;
                                // depositMoney follows one rule in every pay window of this
                                // handler: deposit_amount while the deposit box is visible,
                                // checked and not yet collected, otherwise 0. Money is the
                                // outstanding dShangQianJE, and IsLimitMoney is tested against a
                                // new payment with only automaticpayment set to 1.
                                PayWindowSource payWindowSource = new PayWindowSource
                                {
                                    depositMoney = syj.Visibility == Visibility.Visible && syj.IsChecked.Value && !IsCollectDeposited() ? deposit_amount : 0,
                                    IsLimitMoney = IsLimitPayMoney(new payment { automaticpayment = 1 }),
                                    Params = tmpMemberParms,
                                    PmModel = pmModel,
                                    Money = dShangQianJE,
                                    PmType = paymentType,
                                    CanEditMoney = true,
                                    AlipayPrice = alipayPrice,
                                    BillTime = this.BillTime,
                                    Billno = Billno,
                                    Goods = Goods,
                                    Pmids = payTypes,
                                    PayTypeInfo = 1,
                                    goods_tag = SAM_MenuModel.orderBenefitFlag,
                                };
                                PayWindow mobilePayWindow = new PayWindow(payWindowSource);
                                mobilePayWindow.PayWindowSuccessful += MobilePay_PayWindowSuccessful;
                                mobilePayWindow.Owner = this;
                                mobilePayWindow.ShowInTaskbar = false;
                                // IsCanBack is cleared before the window opens, and this method
                                // does not set it back.
                                IsCanBack = false;
                                mobilePayWindow.ShowDialog();
                                if (!payOk)
                                {
                                    // A failed mobile payment cancels all of pmids 1, 2, 24,
                                    // 100004 and 100005, not just the one clicked.
                                    CannelPayment(new List<int>() { 1, 2, 24, 100004, 100005 });
                                }

                                // Totals are recalculated after the window closes. If the
                                // outstanding amount reaches zero and the method allows automatic
                                // payment, checkout is triggered automatically.
                                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { Change(false); CheckdShangQianJEBtnOkPayMethodClick(currentPayment != null ? currentPayment.automaticpayment : 0, Application.Current.TryFindResource("str_Paymentsuccessful").ToString(), Application.Current.TryFindResource("str_Paymentcannotbedirectlysettledformobilepaymentandtheoutstandingamountis").ToString()); }));

                            }
                        }

                        //如果为美团闪惠,弹出对话框
                        if (pmModel.pmtype == PublicClass.QITAQUAN_TYPE_ID)
                        {
                            // Both flags are set for the whole type. A pmid other than Pmid21,
                            // Pmid7 or Pmid26 therefore ends with no payment line and no window.
                            isAddPayResult = false;
                            IsCanBack = false;
                            #region
                            // This window gets couponspriceYouhuiMoney and the bill number, but no
                            // goods list and no CanEditMoney flag.
                            if (pmModel.pmid == PublicClass.Pmid21)
                            {
                                payOk = false;
                                PayWindowSource payWindowSource = new PayWindowSource
                                {
                                    depositMoney = syj.Visibility == Visibility.Visible && syj.IsChecked.Value && !IsCollectDeposited() ? deposit_amount : 0,
                                    IsLimitMoney = IsLimitPayMoney(pmModel),
                                    PmModel = pmModel,
                                    Money = dShangQianJE,
                                    PmType = PaymentType.美团闪惠,
                                    CouponsPrice = couponspriceYouhuiMoney,
                                    Billno = SAM_MenuModel.billno,
                                    PayTypeInfo = 1
                                };
                                PayWindow mobilePayWindow = new PayWindow(payWindowSource);
                                mobilePayWindow.PayWindowSuccessful += MeiTuanShanHui_PayWindowSuccessful;
                                mobilePayWindow.Owner = this;
                                mobilePayWindow.ShowInTaskbar = false;
                                mobilePayWindow.ShowDialog();
                                if (!payOk)
                                {
                                    CannelPayment(new List<int>() { pmModel.pmid });
                                }

                                // Totals are recalculated after the window closes, then the
                                // automatic-checkout check runs with pmModel.automaticpayment. The
                                // success message here is a literal string, while the other
                                // branches pass localized resources.
                                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { Change(false); CheckdShangQianJEBtnOkPayMethodClick(pmModel.automaticpayment, "美团闪惠订单确认成功，尚欠金额为0自动点击确认结账按钮", Application.Current.TryFindResource("shanhui_msg_9").ToString()); }));
                            }
                            #endregion

                            #region
                            // The same pattern as Pmid21, with BillId added to the source and
                            // Xmd_PayWindowSuccessful as the success handler.
                            if (pmModel.pmid == PublicClass.Pmid7)  //新美团闪惠
                            {
                                payOk = false;
                                PayWindowSource payWindowSource = new PayWindowSource
                                {
                                    depositMoney = syj.Visibility == Visibility.Visible && syj.IsChecked.Value && !IsCollectDeposited() ? deposit_amount : 0,
                                    IsLimitMoney = IsLimitPayMoney(pmModel),
                                    PmModel = pmModel,
                                    Money = dShangQianJE,
                                    PmType = PaymentType.新美团闪惠,
                                    CouponsPrice = couponspriceYouhuiMoney,
                                    Billno = SAM_MenuModel.billno,
                                    BillId = SAM_MenuModel.billid,
                                    PayTypeInfo = 1
                                };
                                PayWindow mobilePayWindow = new PayWindow(payWindowSource);
                                //支付成功后的操作
                                mobilePayWindow.PayWindowSuccessful += Xmd_PayWindowSuccessful;
                                mobilePayWindow.Owner = this;
                                mobilePayWindow.ShowInTaskbar = false;
                                mobilePayWindow.ShowDialog();
                                if (!payOk)
                                {
                                    CannelPayment(new List<int>() { pmModel.pmid });
                                }
                                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    Change(false);
                                    CheckdShangQianJEBtnOkPayMethodClick(pmModel.automaticpayment, Application.Current.TryFindResource("str_NewMEITUANsuccesstheoutstandingamountis0automaticclickconfirmationcheckoutbutton").ToString(), Application.Current.TryFindResource("str_PaymentcannotbedirectlysettledbyNewMEITUANandtheoutstandingamountis").ToString());

                                }));
                            }
                            #endregion


                            if (pmModel.pmid == PelvaVia.Catering.UIs.PublicForms.PublicClass.Pmid26) //抖音闪购
                            {
                                payOk = false;
                                // payOk is reset before the panel loads and read as soon as
                                // LoadTiktokFunctionPanel returns. Unlike the two branches above,
                                // no Change or CheckdShangQianJEBtnOkPayMethodClick call follows.
                                LoadTiktokFunctionPanel(pmModel);
                                if (!payOk)
                                {
                                    CannelPayment(new List<int>() { pmModel.pmid });
                                }
                            }
                        }

                        //如果为挂账消费
                        if (pmModel.pmtype == PublicClass.GZXF_TYPE_ID)
                        {
                            // Credit-account payment is allowed only once per bill.
                            if (!IsUsedCredit)
                            {
                                // The credit window allows the amount to be edited (CanEditMoney)
                                // and carries the bill number. A failed or cancelled payment
                                // cancels only this pmid.
                                isAddPayResult = false;
                                payOk = false;
                                PayWindowSource payWindowSource = new PayWindowSource
                                {
                                    depositMoney = syj.Visibility == Visibility.Visible && syj.IsChecked.Value && !IsCollectDeposited() ? deposit_amount : 0,
                                    IsLimitMoney = IsLimitPayMoney(pmModel),
                                    PmModel = pmModel,
                                    Money = dShangQianJE,
                                    PmType = PaymentType.挂账消费,
                                    CanEditMoney = true,
                                    Billno = SAM_MenuModel.billno,
                                    PayTypeInfo = 1
                                };
                                PayWindow mobilePayWindow = new PayWindow(payWindowSource);
                                mobilePayWindow.PayWindowSuccessful += GZXF_PayWindowSuccessful;
                                mobilePayWindow.Owner = this;
                                mobilePayWindow.ShowInTaskbar = false;
                                IsCanBack = false;
                                mobilePayWindow.ShowDialog();
                                if (!payOk)
                                {
                                    CannelPayment(new List<int>() { pmModel.pmid });
                                }
                            }
                            else
                            {
                                Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Abillcanonlybecreditedonce").ToString()).show();
                                return;
                            }
                        }

                        //如果为银行卡付款
                        if (pmModel.pmtype == PublicClass.BANK_TYPE_ID)
                        {
                            //如果为银行卡付款,弹出工行智能刷卡窗口
                            if (pmModel.pmid == 11)
                            {
                                isAddPayResult = false;
                                payOk = false;
                                PayWindowSource payWindowSource = new PayWindowSource
                                {
                                    depositMoney = syj.Visibility == Visibility.Visible && syj.IsChecked.Value && !IsCollectDeposited() ? deposit_amount : 0,
                                    IsLimitMoney = IsLimitPayMoney(pmModel),
                                    PmModel = pmModel,
                                    Money = dShangQianJE,
                                    PmType = PaymentType.工行智能刷卡,
                                    CanEditMoney = true,
                                    BillTime = this.BillTime,
                                    Billno = SAM_MenuModel.billno,
                                    PayTypeInfo = 1,
                                    goods_tag = SAM_MenuModel.orderBenefitFlag,
                                };
                                PayWindow mobilePayWindow = new PayWindow(payWindowSource);
                                mobilePayWindow.PayWindowSuccessful += ICBCPay_PayWindowSuccessful;
                                mobilePayWindow.Owner = this;
                                mobilePayWindow.ShowInTaskbar = false;
                                mobilePayWindow.ShowDialog();
                                if (!payOk)
                                {
                                    CannelPayment(new List<int>() { pmModel.pmid });
                                }
                            }
                            else if (pmModel.pmid == 22)
                            {
                                isAddPayResult = false;
                                payOk = false;
                                // pmid 22 opens a plugin panel instead of a PayWindow, and payOk
                                // is checked in the same way afterwards.
                                OpenAomipayPluginFunctionPanelVoid(pmModel);
                                if (!payOk)
                                {
                                    CannelPayment(new List<int>() { pmModel.pmid });
                                }
                            }
                        }

                        //代金券，使用box单击事件触发
                        if (pmModel.pmtype == PublicClass.DAIJINQUAN_TYPE_ID)
                        {
                            // Vouchers always get a locked panel here, built after the remark or
                            // VoucherPay dialog above has set voucherCount.
                            isAddPayResult = false;
                            isMorePayFocused = false;
                            PayMethodResultPanel payMethodResultPanel = new PayMethodResultPanel();
                            payMethodResultPanel.PayMethodResultText = paySender.Content.ToString();
                            payMethodResultPanel.IsNeedSaveLocal = true;
                            payMethodResultPanel.PayMethodModel = pmModel;
                            payMethodResultPanel.CouponAmount = pmModel.buyprice;
                            payMethodResultPanel.StoredPay = GetStoredPayTmp(pmModel, pmModel.money, 0);
                            payMethodResultPanel.CloseButtonClick += Pmrp_CloseButtonClick;
                            // The panel is inserted before the FindName lookups that follow. Its
                            // amount is filled in later by the deferred call below.
                            payMethodChildrenInsertVoid(payMethodResultPanel);

                            Label lb = (payMethodResultPanel.FindName("lbPayMethodName") as System.Windows.Controls.Label);

                            ((System.Windows.Controls.Label)lb).Content = pmModel.pmname;
                            SetPayMethodlbZHAOLINGVoid(payMethodResultPanel);

                            TextBox txtNewInput = payMethodResultPanel.FindName("txtCASH") as TextBox;
                            txtNewInput.BorderThickness = new Thickness(0);

                            // BeginInvoke queues the fill to run after this handler returns.
                            // Example: money 20 with voucherCount 3 fills 60.00, PayAmount 60 and
                            // originalamount 20.
                            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                txtNewInput.Focusable = false;
                                txtNewInput.IsReadOnly = true;
                                txtNewInput.Text = (pmModel.money * voucherCount).ToString("0.00");
                                payMethodResultPanel.PayAmount = Math.Round(pmModel.money * voucherCount, 2, MidpointRounding.AwayFromZero);
                                payMethodResultPanel.originalamount = pmModel.money;
                                payMethodResultPanel.voucherCount = voucherCount;
                                payMethodResultPanel.StoredPay = GetStoredPayTmp(payMethodResultPanel.PayMethodModel, pmModel.money, 0);
                                Change(false);
                                // SavePayment runs after Change(false) has recalculated the
                                // totals. The automatic checkout check then sees the updated
                                // outstanding amount.
                                SavePayment();
                                CheckdShangQianJEBtnOkPayMethodClick(pmModel.automaticpayment, Application.Current.TryFindResource("str_Voucherpaymentoutstandingamountis0automaticclickconfirmationcheckoutbutton").ToString(), Application.Current.TryFindResource("str_Paymentcannotbecheckoutbyvouchertheoutstandingamountis").ToString());
                            }));
                        }

                        //如果为免单，则直接弹出密码验证窗口,如果验证成功可直接完成结账 权限FreeSingle
                        if (pmModel.pmtype == PublicClass.MIANDAN_TYPE_ID)
                        {
                            //检查免单之前项目是否有优惠。
                            if (payMethodWrapCount())
                            {
                                //有支付方式不能免单
                                new SimpleReminder(Application.Current.TryFindResource("str_Pleasecancelthepaymentanddiscountfirst").ToString(), 2).ShowDialog();
                                return;
                            }
                            if (syj.Visibility == System.Windows.Visibility.Visible)
                            {
                                if (syj.IsChecked.Value && deposit_amount > 0)
                                {
                                    new SimpleReminder(Application.Current.FindResource("m_202111161111").ToString(), 2).ShowDialog();
                                    return;
                                }
                            }

                            // A bill with a prepaid deposit ends the free-order click here without
                            // showing a message.
                            if (SAM_MenuModel.deposit > 0)
                            {
                                //有定金不能免单
                                return;
                            }

                            // ValidateFreeCharge checks dShiShouJE. A null result lets the free
                            // order go on; only a result with a code other than "0" shows its msg
                            // and stops.
                            var dsCheckResult = new OperateService().ValidateFreeCharge(dShiShouJE, true);
                            if (dsCheckResult != null && dsCheckResult.code != "0")
                            {
                                new SimpleReminder(dsCheckResult.msg, 2).ShowDialog();
                                return;
                            }

                            // Either the operator holds FreeSingle or an authorising user is
                            // obtained. Otherwise nothing happens.
                            if (!APICommons.ValidatePrivilege("FreeSingle") && !Authorizations(TableNo, "", "FreeSingle")) { return; }


                            isAddPayResult = false;
                            payOk = false;
                            // CheckPayment's result is passed to MianDanWindow as its second
                            // argument, together with true and 0.
                            bool ifoccured = CheckPayment();
                            MianDanWindow mdw = new MianDanWindow(true, ifoccured, 0);
                            mdw.OnSuccessed += (string mdly) =>
                            {
                                // Success sets payOk, stores the reason in MDLY and re-enables
                                // isAddPayResult. The plain panel code below then adds the
                                // free-order line and clicks checkout.
                                payOk = true;
                                MDLY = mdly;
                                isAddPayResult = true;
                            };
                            mdw.Owner = this;
                            mdw.ShowInTaskbar = false;
                            mdw.ShowDialog();
                            if (!payOk)
                            {
                                CannelPayment(new List<int>() { pmModel.pmid });
                            }
                        }

                        //如果为快充付款
                        if (pmModel.pmtype == PublicClass.KUAICHONG_TYPE_ID)
                        {
                            // The quick-charge window receives no bill number. A failed or
                            // cancelled payment cancels only this pmid.
                            isAddPayResult = false;
                            payOk = false;
                            PayWindowSource payWindowSource = new PayWindowSource
                            {
                                depositMoney = syj.Visibility == Visibility.Visible && syj.IsChecked.Value && !IsCollectDeposited() ? deposit_amount : 0,
                                IsLimitMoney = IsLimitPayMoney(pmModel),
                                PmModel = pmModel,
                                Money = dShangQianJE,
                                PmType = PaymentType.快充付款,
                                PayTypeInfo = 1
                            };
                            PayWindow mobilePayWindow = new PayWindow(payWindowSource);
                            mobilePayWindow.PayWindowSuccessful += QuickCharge_PayWindowSuccessful;
                            mobilePayWindow.Owner = this;
                            mobilePayWindow.ShowInTaskbar = false;
                            mobilePayWindow.ShowDialog();
                            if (!payOk)
                            {
                                CannelPayment(new List<int>() { pmModel.pmid });
                            }
                        }



                    }

                    // isAddPayResult stays true only for methods without a dedicated dialog and
                    // for an approved free order. Those get a plain editable payment line here.
                    if (isAddPayResult)
                    {
                        PayMethodResultPanel payMethodResultPanel = new PayMethodResultPanel();

                        #region 修改付款金额逻辑
                        // tmpMoney starts as the outstanding amount dShangQianJE. Only the
                        // MoneyWindow path for pmtype 1, 12 and 9 can change it.
                        double tmpMoney = dShangQianJE;
                        //现金or微信or支付宝
                        if (pmModel.pmtype == 1 || pmModel.pmtype == 12 || pmModel.pmtype == 9)
                        {
                            //支付宝or微信 金额确认  改价
                            bool ispaydeposit = syj.Visibility == Visibility.Visible && syj.IsChecked.Value && !IsCollectDeposited() ? true : false;
                            string emsg = Application.Current.FindResource("str_Paymentamount").ToString();
                            // The trailing colon is stripped from the localized label. This
                            // assumes the resource ends in exactly one colon character.
                            MoneyWindow EditAmount = new MoneyWindow(pmModel.pmtype, emsg.Substring(0, emsg.Length - 1), pmModel.pmname + "：", tmpMoney, dShangQianJE, 0, ispaydeposit ? deposit_amount : 0, 0);
                            EditAmount.Owner = this;
                            // dShangQianJE is passed both as the starting money and as the next
                            // argument, with 0 change and the deposit only when one is still to be
                            // collected. The final 0 marks creation, where CashEdit below passes
                            // 1.
                            bool? jfkmjresult = EditAmount.ShowDialog();
                            if (jfkmjresult.Value)
                            {
                                tmpMoney = EditAmount.Money;
                                // The outer condition already limits pmtype to 1, 12 or 9, so in
                                // practice only 1 and 12 can set pay_deposit here.
                                if (ispaydeposit && (pmModel.pmtype == 1 || pmModel.pmtype == 3 || pmModel.pmtype == 7 || pmModel.pmtype == 12))
                                {
                                    payMethodResultPanel.pay_deposit = 1;
                                    payMethodResultPanel.deposit_amount = deposit_amount;
                                }
                            }
                            else
                            {
                                // Cancelling the amount dialog calls CannelPayment for this pmid
                                // and adds no panel.
                                CannelPayment(new List<int>() { pmModel.pmid });
                                return;
                            }
                        }
                        #endregion

                        payMethodResultPanel.PayMethodResultText = paySender.Content.ToString();
                        payMethodResultPanel.IsNeedSaveLocal = true;
                        payMethodResultPanel.PayMethodModel = pmModel;
                        payMethodResultPanel.CloseButtonClick += Pmrp_CloseButtonClick;
                        payMethodResultPanel.CashTextChanged += Pmrp_CashTextChanged;
                        // CashEdit reopens MoneyWindow for an existing line, passing its current
                        // PayAmount and, for cash only, its ChangeAmount. Any exception inside is
                        // caught and ignored.
                        payMethodResultPanel.CashEdit += (object ss, EventArgs ee) =>
                        {
                            try
                            {
                                if (payMethodResultPanel.PayMethodModel.pmtype == 1 || payMethodResultPanel.PayMethodModel.pmtype == 12 || payMethodResultPanel.PayMethodModel.pmtype == 9)
                                {
                                    string emsg = Application.Current.FindResource("str_Paymentamount").ToString();
                                    // When re-editing, change is passed only for cash (pmtype 1),
                                    // and the deposit only when this line carries it.
                                    MoneyWindow EditAmount = new MoneyWindow(payMethodResultPanel.PayMethodModel.pmtype, emsg.Substring(0, emsg.Length - 1), payMethodResultPanel.PayMethodModel.pmname + "：", payMethodResultPanel.PayAmount, dShangQianJE, payMethodResultPanel.PayMethodModel.pmtype == 1 ? payMethodResultPanel.ChangeAmount : 0, payMethodResultPanel.pay_deposit == 1 ? payMethodResultPanel.deposit_amount : 0, 1);
                                    EditAmount.Owner = this;
                                    bool? jfkmjresult = EditAmount.ShowDialog();
                                    if (jfkmjresult.Value)
                                    {
                                        // The edited amount goes back through the text box in f2
                                        // format rather than being set on PayAmount directly.
                                        payMethodResultPanel.txtCASH.Text = EditAmount.Money.ToString("f2");
                                    }
                                }
                            }
                            catch { }
                        };

                        payMethodResultPanel.DeleteKeyEvent += Pmrp_DeleteKeyEvent;
                        // Focus flags and payAlert are reset only after the panel is in
                        // payMethodWrap.
                        payMethodChildrenInsertVoid(payMethodResultPanel);
                        payMethodResultPanel.lbPayMethodName.Content = pmModel.pmname;

                        //灭灯焦点
                        isMorePayFocused = false;
                        focusMorePayIndex = 0;
                        isPayFocused = false;
                        payAlert.Visibility = Visibility.Hidden;
                        // A cash line sets EXISTS_XINJIN. The tip and change checks in the button
                        // branch read that flag.
                        if (payMethodResultPanel.PayMethodModel != null && payMethodResultPanel.PayMethodModel.pmtype == PublicClass.CASH_PAYMENT_TYPE_ID)
                        {
                            EXISTS_XINJIN = true;
                            // Format "0.##" drops trailing zeros: 25.50 shows as 25.5 and 25.00 as
                            // 25.
                            payMethodResultPanel.txtCASH.Text = tmpMoney.ToString("0.##");
                        }
                        else
                        {
                            TextBox txtNewInput = payMethodResultPanel.txtCASH;
                            if (payMethodResultPanel.PayMethodModel.pmtype == PublicClass.MIANDAN_TYPE_ID)
                            {
                                // A free order fills the full actual-receipt amount, locks both
                                // boxes, and clicks checkout itself. It is deferred so that the
                                // panel is in the tree first.
                                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    txtNewInput.Text = dShiShouJE.ToString("0.##");
                                    txtNewInput.Focusable = false;
                                    txtNewInput.IsReadOnly = true;
                                    txtNewInput.BorderThickness = new Thickness(0);
                                    if (!string.IsNullOrEmpty(MDLY))
                                    {
                                        payMethodResultPanel.lbMDLY.Content = string.Format("({0})", MDLY);
                                        payMethodResultPanel.lbMDLY.Visibility = Visibility.Visible;
                                    }
                                    // The received-amount box is locked as well.
                                    // BtnOkPayMethodCellClick("btnOK") then runs checkout from
                                    // this deferred call, after the click handler has returned.
                                    txtReceipts.IsReadOnly = true;
                                    txtReceipts.Focusable = false;
                                    WriteLog(string.Format(Application.Current.TryFindResource("str_Freeorderautomaticclicktoconfirmcheckoutbutton").ToString()));
                                    BtnOkPayMethodCellClick("btnOK");

                                }));
                            }
                            else
                            {
                                txtNewInput.Text = tmpMoney.ToString("0.##");
                            }
                        }

                    }

                }
                    #endregion

            }
            catch (Exception ex)
            {
                // Only ex.Message and ex.StackTrace are logged. The catch does not touch
                // isJieZhangClick, payOk or any open panel state.
                Api.WriteLog("出错", ex.Message + ex.StackTrace);
            }
        }
    }
}
