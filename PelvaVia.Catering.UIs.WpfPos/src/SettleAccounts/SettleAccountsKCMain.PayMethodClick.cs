/*
 * Handles a click on a payment-method control or a checkout button in the fast-food settlement
 * window. A Button sender runs a chain of amount and payment checks, builds a checkout request
 * with optional deposit fields and submits it through DoSettleAccounts. A RadioButton sender
 * carrying a payment Tag goes through a debounce and the same amount guards. It then either opens
 * a type-specific payment dialog, whose success handler adds the row, or adds a default result row
 * itself. Both paths read the shared amount fields (dShangQianJE, dZhaoLing, dCash, dMONEY,
 * dFuKuanJE) and depositControl, which the surrounding window keeps current as rows are added.
 */
using SimpleReminder = PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder;
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using Newtonsoft.Json;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.FastFood;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Config;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service.Operate;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
using PelvaVia.Catering.UpdateHelper;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PayMethodResultPanel = PelvaVia.Catering.FastFood.FastFoodControl.PayMethodResultPanel;
using PelvaVia.Catering.WpfControls;
using System.Linq.Expressions;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Models;
using System.Diagnostics;
using Timer = System.Timers.Timer;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    /// <summary>
    /// SettleAccountsKCMain.xaml 的交互逻辑
    /// </summary>
    public partial class SettleAccountsKCMain : Window, IPluginHost
    {
        #region ClickEvent

        /// <summary> 选择支付方式
        /// </summary> 
        private void PayMethod1_CellClick(object sender, EventArgs e) {
            // One handler serves two paths: a Button sender validates and submits the whole
            // checkout, while a RadioButton sender adds the chosen payment method to the bill.
            // Everything is inside one try, so any exception is logged, a failure toast is shown
            // and the submit path re-enables its controls.
            try {

                // Closing the on-screen keyboards comes first, so it still happens when a later
                // check returns early.
                KeyBoards_Close();

                RadioButton rbButton = sender as RadioButton;

                #region 测试点击位置
                // Diagnostic logging of the clicked payment name and the cursor's screen
                // coordinates from GetCursorPos. Its own catch swallows any error so that logging
                // can never stop the click from being processed.
                try {
                    if ( rbButton != null ) {
                        if ( rbButton.Tag != null ) {
                            WriteLog("点击的支付方式" + ( rbButton.Tag as payment ).pmname);
                        }
                        else {
                            WriteLog("点击的支付方式Tag=null");
                        }
                    }
                    else {
                        WriteLog("点击的支付方式不是RadioButton");
                    }

                    POINT point = new POINT();

                    if ( GetCursorPos(out point) ) {

                        WriteLog(string.Format("点击坐标 X:{0}   Y:{1}", point.X, point.Y));
                    }
                }
                catch ( Exception ) {

                }
                #endregion

                // Guard on the order grid. When CheckgdOrderCountBool fails, the typed amount is
                // cleared and both paths stop before any privilege or amount check runs.
                if ( !CheckgdOrderCountBool() ) {
                    txtQuantitynoAmountOrdernoCler();
                    return;
                }

                // While IS_SETTLE_ING is set, a second click is rejected with a toast instead of
                // starting another settlement or adding another payment.
                if ( IS_SETTLE_ING ) {
                    #region
                    txtQuantitynoAmountOrdernoCler();
                    Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Checkingoutpleasewait").ToString()).show();
                    return;
                    #endregion
                }
                //2020-5-13 添加权限验证
                if ( !APICommons.ValidatePrivilege("CheckingOuting") ) {
                    txtQuantitynoAmountOrdernoCler();
                    Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Youdonothavecheckoutauthority").ToString()).show();
                    return;
                }

                // CarryoversValid and CheckCouponsDishesNameVoid run on both paths before the
                // sender type decides which branch follows.
                CarryoversValid();
                CheckCouponsDishesNameVoid();

                #region 提交结账
                if ( sender is Button ) {
                    // Disables the window's controls for the whole submission. The InitEnabled
                    // calls on the exits below undo it, and so does the final InitEnabled and the
                    // outer catch.
                    InitEnabledFalse();
                    if ( string.IsNullOrEmpty(( sender as Button ).Name) ) {
                        #region 为空
                        InitEnabled();
                        Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Theoperationisnotclear").ToString()).show();
                        return;
                        #endregion
                    }

                    // Validation messages are collected in errMsg and shown together in one toast,
                    // instead of stopping at the first one.
                    StringBuilder errMsg = new StringBuilder();
                    double money = 0;

                    #region 获取实收总金额
                    // The received amount comes from Txtbtotalconsume. An empty field and a
                    // non-numeric field each add a message, and money stays 0 in both cases. For
                    // example, "12.5" parses to 12.5, while "abc" leaves money at 0.
                    if ( Txtbtotalconsume.Text.Trim().Length > 0 ) {
                        bool result = double.TryParse(Txtbtotalconsume.Text.Trim(), out money);
                        if ( result == false ) {
                            errMsg.Append(Application.Current.TryFindResource("str_Pleaseenterthecorrectvaluefortheamountreceived").ToString() + "\r\n");
                        }
                    }
                    else {
                        errMsg.Append(Application.Current.TryFindResource("str_Thepaidamountcannotbeempty").ToString() + "\r\n");
                    }
                    #endregion

                    // The payment rows already on the bill. The same list is reused by the later
                    // checks, the confirmation dialog and the deposit scan.
                    var paymentlists = GetCheckOutPaymentList();

                    #region
                    // An empty payment list counts as an error except when the sender is the
                    // button named BTNMOBILEPAY. As a result, only that button can get past this
                    // point with no rows.
                    if ( paymentlists.Count == 0 ) {
                        Button btn = sender as Button;
                        if ( btn != null && btn.Name == "BTNMOBILEPAY" ) {
                            //由快餐手机支付调过来的不判断支付方式
                        }
                        else {
                            errMsg.Append(Application.Current.TryFindResource("str_Pleasechooseatleastonepaymentmethod").ToString() + "\r\n");
                        }
                    }
                    #endregion

                    #region
                    // At most two messages can be collected here, one about the amount and one
                    // about the payment list. They are joined with CRLF and the trailing CRLF is
                    // trimmed off before the toast.
                    if ( errMsg.Length > 0 ) {
                        InitEnabled();
                        Toast.makeText(mainGrid, errMsg.ToString().TrimEnd(new char[] { '\r', '\n' })).show();
                        return;
                    }
                    #endregion

                    #region
                    // Any positive dShangQianJE blocks submission. The toast fills its placeholder
                    // with the text currently shown in lbSurplus rather than with the field
                    // itself.
                    if ( dShangQianJE > 0 ) {
                        InitEnabled();
                        Toast.makeText(mainGrid, string.Format(Application.Current.TryFindResource("str_Stillowed0yuan").ToString(),
                            lbSurplus.Content.ToString())).show();
                        return;
                    }
                    #endregion
                    #region
                    // A positive received amount with no payment total is rejected. The shown
                    // figure is money - dFuKuanJE, which here is money itself: for money 30 the
                    // toast shows 30.00.
                    if ( money > 0 ) {
                        if ( dFuKuanJE == 0 ) {
                            InitEnabled();
                            Toast.makeText(mainGrid, string.Format(Application.Current.TryFindResource("str_Stillowed0yuan").ToString(), ( money - dFuKuanJE ).ToString("0.00")
                                ) ).show();
                            return;
                        }
                    }
                    #endregion
                    #region
                    // With cash on the bill and change of 100 or more, PublicClass.CheckCash
                    // decides whether to reject. The list is fetched again from
                    // GetCheckOutPaymentList instead of using paymentlists.
                    if ( EXISTS_XINJIN == true ) {
                        if ( dZhaoLing >= 100 ) {
                            if ( PublicClass.CheckCash(GetCheckOutPaymentList()) ) {
                                InitEnabled();
                                Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Thecashamountwasenteredincorrectlypleasereenter").ToString()).show();
                                return;
                            }
                        }
                    }
                    #endregion
                    #region
                    // Applies when cash or the received amount rounds to above zero. If the change
                    // is at least the cash amount and txtCASH exists, submission stops. With dCash
                    // 0 and dZhaoLing 0, the 0 >= 0 comparison holds, so the outcome depends only
                    // on txtCASH being non-null.
                    if ( Math.Round(dCash, 2, MidpointRounding.AwayFromZero) > 0 || Math.Round(money, 2, MidpointRounding.AwayFromZero) > 0 ) {
                        if ( dZhaoLing >= dCash ) {
                            if ( ( txtCASH != null ) ) {
                                InitEnabled();
                                Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Ifthechangeamountisgreaterthanorequaltothecashpaymentamountpleaseremovethecashpaymentmethod").ToString()).show();
                                return;
                            }
                        }
                    }

                    #endregion
                    #region
                    // Compares amounts after rounding to two decimals away from zero. For example,
                    // change 5.004 rounds to 5.00 and does not exceed cash 5.00, so the check
                    // passes.
                    if ( Math.Round(dZhaoLing, 2, MidpointRounding.AwayFromZero) > Math.Round(dCash, 2, MidpointRounding.AwayFromZero) ) {
                        InitEnabled();
                        Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Ifthechangeamountisgreaterthanorequaltothecashpaymentamountpleaseremovethecashpaymentmethod").ToString()).show();
                        return;
                    }
                    #endregion
                    #region
                    // Without cash, CheckPaymentQuan with argument 0 can end the submission. The
                    // same method is called with 1 further down, and only its boolean result is
                    // used here.
                    if ( EXISTS_XINJIN == false ) {
                        if ( !CheckPaymentQuan(paymentlists, 0) ) {
                            return;
                        }
                    }
                    #endregion
                    #region //校验输入额不能大于付款额
                    // The bill total minus change must not exceed the received amount. For
                    // example, dMONEY 105, dZhaoLing 5 and money 95 give 100 > 95, so the
                    // submission is rejected as an overpayment.
                    if ( Math.Round(dMONEY - dZhaoLing, 2, MidpointRounding.AwayFromZero) > Math.Round(money, 2, MidpointRounding.AwayFromZero) ) {
                        InitEnabled();
                        Toast.makeText(mainGrid, Application.Current.TryFindResource("str_OverpaymentPleasemodifythepaymentmethodtorecheckout1").ToString()).show();
                        return;
                    }
                    #endregion
                    #region // 校验是否挂账(反结要能挂账不校验)
                    // The payment total minus dNoConsume must cover the received amount. For
                    // example, dFuKuanJE 50, dNoConsume 0 and money 60 give -10, which is below
                    // zero, so the submission is rejected.
                    if ( Math.Round(dFuKuanJE - dNoConsume - money, 2, System.MidpointRounding.AwayFromZero) < 0 ) {
                        InitEnabled();
                        Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Thepaymentamountcannotbelowerthanthereceivedamount").ToString()).show();
                        return;
                    }
                    #endregion
                    #region
                    if ( CheckPaymentQuan(paymentlists, 1) == false ) //付款额=应收额
                        return;
                    #endregion

                    #region
                    // A second confirmation appears only when KCDoubleCheckOutPaymentMsgBool is
                    // on, the member-pay result is negative and the last payment row has pmtype 1,
                    // 8, 9 or 12. Rows earlier in the list do not trigger it.
                    if ( ( paymentlists.Count > 0 ) && PelvaVia.Catering.Commons.Public.KCDoubleCheckOutPaymentMsgBool ) {
                        if ( MemberPayValidResult < 0 ) {
                            switch ( paymentlists[paymentlists.Count - 1].pmtype ) {
                                case 1:
                                case 8:
                                case 9:
                                case 12: {
                                        WriteLog("打开SecondConfirmationPaymentWindow窗口");
                                        bool? dialogResult = new PelvaVia.Catering.FastFood.SecondConfirmationPaymentWindow(paymentlists) {
                                            Owner = this,
                                            Background = { Opacity = 0.7 },
                                            ShowInTaskbar = false,
                                        }.ShowDialog();

                                        // On cancel, the controls are re-enabled and the last
                                        // payment row is made current. FunctionCtl_CellClick is
                                        // then invoked with a synthetic Label whose Tag carries
                                        // data "14". Any failure in those two calls is ignored,
                                        // and the submission stops.
                                        if ( !dialogResult.Value ) {
                                            InitEnabled();
                                            try {
                                                payMethodCurrentLine(payMethodWrap.Children[payMethodWrap.Children.Count - 1]);
                                                FunctionCtl_CellClick(new Label() { Tag = new FunctionControlConfigDataViewModel { data = "14" } }, null);
                                            }
                                            catch ( Exception ) {
                                            }
                                            return;
                                        }
                                        break;
                                    }
                            }
                        }
                    }
                    #endregion
                    // At this point the sender is known to be a Button, so the cast succeeds and
                    // the block runs.
                    var button = sender as Button;
                    if ( button != null ) {
                        PelvaVia.Catering.Models.Requests.checkOutPreviewClass cls;
                        // With a positive custom deposit, some row of pmtype 1, 3, 7 or 12 must be
                        // at least the deposit. For example, deposit 20 and rows [type 3 at 15,
                        // type 2 at 50] fail the check: the type 2 row is not eligible and the
                        // type 3 row is too small, so a reminder is shown.
                        if ( depositControl != null && depositControl.DepositAmount > 0 ) {
                            #region 自定义订金 由客户决定是否需要先付订金，否则用户只能走反结功能
                            // 校验是否有支付宝，微信支付
                            var myPaymentlists = GetCheckOutPaymentList();
                            // Because an empty list gets this far only from BTNMOBILEPAY, that
                            // button skips the deposit requirement when no rows exist.
                            if ( myPaymentlists != null && myPaymentlists.Count > 0 ) {
                                bool IsCollected = false;
                                for ( int i = myPaymentlists.Count - 1; i >= 0; i-- ) {
                                    var item = myPaymentlists[i];
                                    if ( item.pmtype == 1 || item.pmtype == 3 || item.pmtype == 7 || item.pmtype == 12 ) {
                                        if ( item.price >= depositControl.DepositAmount ) {
                                            IsCollected = true;
                                            break;
                                        }
                                    }
                                }
                                if ( !IsCollected ) {
                                    InitEnabled();
                                    new SimpleReminder(Application.Current.FindResource("m_202111161111").ToString(), 2).ShowDialog();
                                    return;
                                }
                            }
                            #endregion
                        }
                        #region 会员支付
                        // A MemberPayValidResult of exactly -1 sends btnOK and BTNMEMBERPAY to
                        // DoMemberPay, which replaces the settlement request below. Other buttons,
                        // and any other result value, fall through to the log line and the normal
                        // request.
                        if ( MemberPayValidResult == -1 ) {
                            if ( button.Name == "btnOK" || button.Name == "BTNMEMBERPAY" ) {
                                #region 自定义订金提示
                                if ( depositControl != null && depositControl.DepositAmount > 0 ) {
                                    bool IsCollected = false;
                                    var myPaymentlists = GetCheckOutPaymentList();
                                    foreach ( var item in myPaymentlists ) {
                                        if ( item.pmtype == 1 || item.pmtype == 3 || item.pmtype == 7 || item.pmtype == 12 ) {
                                            if ( item.price >= depositControl.DepositAmount ) {
                                                IsCollected = true;
                                                break;
                                            }
                                        }


                                    }
                                    if ( !IsCollected ) {
                                        InitEnabled();
                                        new SimpleReminder(Application.Current.FindResource("m_202111161111").ToString(), 2).ShowDialog();
                                        return;
                                    }
                                }
                                #endregion
                                // The member path returns right after DoMemberPay. The deposit
                                // fields and DoSettleAccounts below are not reached for it.
                                DoMemberPay();
                                return;
                            }
                        }
                        // The log message is a resource format filled with the current
                        // MemberPayValidResult. It is written on every submission that did not
                        // take the member path.
                        WriteLog(string.Format(Application.Current.TryFindResource("str_Themembertransactionpreviewwindowisnotopen0").ToString(), MemberPayValidResult));
                        #endregion

                        // Building the request relies on TxtbpackingAmount holding a valid number.
                        // double.Parse throws otherwise, and the outer catch then logs the
                        // error and re-enables the controls.
                        SetcheckOutPreviewCls(KCType.Tag.ToString(),//业务类型 
                            2,//结账 	                                       
                            SAM_MenuModel.billid, SAM_MenuModel.billno, txtbTablecardnumber.Text.Trim(),//桌台卡号
                            double.Parse(TxtbpackingAmount.Text),//打包费
                            money,//实付金额
                            out cls);

                        #region 自定义订金 传递收取订金，支付方式表，及金额
                        // Marks at most one row as the deposit payer. Scanning from the end, each
                        // eligible row gets pay_deposit 0 until one covers the deposit, which gets
                        // 1 and stops the scan. For example, with deposit 20 and rows [type 1 at
                        // 30, type 3 at 10], the type 3 row gets 0 and the type 1 row gets 1.
                        if ( depositControl != null && depositControl.DepositAmount > 0 ) {
                            cls.checkoutreq.collect_deposit = 1;//已收订金
                            // depositmoney and deposittype come from the static Public settings,
                            // while deposit_amount comes from the on-screen depositControl.
                            cls.checkoutreq.depositmoney = PelvaVia.Catering.Commons.Public.DepositAmount;
                            cls.checkoutreq.deposittype = PelvaVia.Catering.Commons.Public.DepositType;
                            cls.checkoutreq.deposit_amount = depositControl.DepositAmount;

                            for ( int i = cls.checkoutreq.paymentlist.Count - 1; i >= 0; i-- ) {
                                var item = cls.checkoutreq.paymentlist[i];
                                if ( item.pmtype == 1 || item.pmtype == 3 || item.pmtype == 7 || item.pmtype == 12 ) {
                                    item.pay_deposit = 0;
                                    if ( item.price >= depositControl.DepositAmount ) {
                                        item.pay_deposit = 1;//订金支付
                                        break;
                                    }
                                }
                            }
                        }
                        else {
                            // Without a positive deposit, collect_deposit is sent as 0 and the
                            // per-row pay_deposit values are left as SetcheckOutPreviewCls
                            // produced them.
                            cls.checkoutreq.collect_deposit = 0;
                        }
                        #endregion

                        // A failed DoSettleAccounts restores the controls and stops. On success,
                        // when KcLastStatus is false, KCType.Tag moves from "1" to "3" or from "2"
                        // to "1". KCType_MouseLeftButtonUp is then invoked as if the user had
                        // clicked it, and any other business type is left unchanged.
                        if ( button.Name == "BTNMOBILEPAY" || button.Name == "BTNMEMBERPAY" ) {
                            /// remark 校验结账
                            if ( !DoSettleAccounts(cls) ) {
                                InitEnabled();
                                return;
                            }
                            else {
                                if ( PelvaVia.Catering.Commons.Public.KcLastStatus == false ) {
                                    if ( kcBusinessType == "1" ) {
                                        KCType.Tag = "3";
                                        KCType_MouseLeftButtonUp(KCType, null);
                                    }
                                    else {
                                        if ( kcBusinessType == "2" ) {
                                            KCType.Tag = "1";
                                            KCType_MouseLeftButtonUp(KCType, null);
                                        }
                                    }
                                }
                            }
                        }
                        else {
                            /// remark 校验结账
                            if ( !DoSettleAccounts(cls) ) {
                                InitEnabled();
                                return;
                            }
                            else {
                                if ( PelvaVia.Catering.Commons.Public.KcLastStatus == false ) {
                                    if ( kcBusinessType == "1" ) {
                                        KCType.Tag = "3";
                                        KCType_MouseLeftButtonUp(KCType, null);
                                    }
                                    else {
                                        if ( kcBusinessType == "2" ) {
                                            KCType.Tag = "1";
                                            KCType_MouseLeftButtonUp(KCType, null);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Reached after a settlement attempt that did not return early; re-enables the
                    // controls that InitEnabledFalse turned off.
                    InitEnabled();
                    return;
                }
                #endregion
                #region 提交选择支付方式 add
                // Starts as true, meaning the default result row is added at the end. Branches
                // that open their own payment dialog set it to false, because their success
                // handlers add the row instead.
                bool isAddPayResult = true;

                // A sender that is neither a Button nor a RadioButton only clears the typed
                // amount. A RadioButton with no Tag returns without clearing anything.
                if ( rbButton == null ) {
                    txtQuantitynoAmountOrdernoCler();
                    return;
                }

                if ( rbButton.Tag == null ) {
                    return;
                }
                payment pmModel = rbButton.Tag as payment;

                #region 测试点击快过滤
                // Debounce for ordinary payment types; the negative menu entries are exempt. The
                // click time goes into dateTimeBegin, and a gap under 1050 (as measured by
                // ExecDateDiff) from the last accepted click drops this click. dateTimeEnd is only
                // updated when a click is let through.
                if ( rbButton != null && pmModel.pmtype != -1 && pmModel.pmtype != -7 && pmModel.pmtype != -4 && pmModel.pmtype != -8 && pmModel.pmtype != -9 && pmModel.pmtype != -12 && pmModel.pmtype != -11111 ) {
                    getfromWindowFlagClass.dateTimeBegin = DateTime.Now;
                    if ( SystemUnique.ExecDateDiff(getfromWindowFlagClass.dateTimeBegin, getfromWindowFlagClass.dateTimeEnd) < 1050 ) {
                        try {
                            WriteLog(string.Format("连击时间短，{0}", SystemUnique.ExecDateDiff(getfromWindowFlagClass.dateTimeBegin, getfromWindowFlagClass.dateTimeEnd)));
                        }
                        catch ( Exception ) {

                        }
                        return;
                    }
                    getfromWindowFlagClass.dateTimeEnd = DateTime.Now;
                }
                #endregion


                #region xinjin
                // The same cash check as on the submit path. Here a rejection clears the typed
                // amount instead of re-enabling controls.
                if ( EXISTS_XINJIN == true ) {
                    if ( dZhaoLing >= 100 ) {
                        if ( PublicClass.CheckCash(GetCheckOutPaymentList()) ) {
                            #region
                            txtQuantitynoAmountOrdernoCler();
                            Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Thecashamountwasenteredincorrectlypleasereenter").ToString()).show();
                            return;
                            #endregion
                        }
                    }
                }
                #endregion
                #region xinjin==false
                if ( EXISTS_XINJIN == false ) {
                    if ( !CheckPaymentQuan(GetCheckOutPaymentList(), 0) ) {
                        return;
                    }
                }
                #endregion
                #region
                // This path parses Txtbtotalconsume with double.Parse. Non-numeric text throws,
                // and the outer catch reports the failure.
                if ( Txtbtotalconsume.Text.Trim().Length > 0 ) {
                    //付款金额
                    if ( Math.Round(dMONEY - dZhaoLing, 2, System.MidpointRounding.AwayFromZero) >
                        Math.Round(double.Parse(Txtbtotalconsume.Text.Trim()), 2, System.MidpointRounding.AwayFromZero) ) {

                        Toast.makeText(mainGrid, Application.Current.TryFindResource("str_OverpaymentPleasemodifythepaymentmethodtorecheckout1").ToString()).show();
                        return;
                    }
                }
                #endregion
                #region
                // CheckPaymentQuan with argument 1 runs on the current rows before any new row is
                // considered.
                if ( CheckPaymentQuan(GetCheckOutPaymentList(), 1) == false ) 
                    return;
                #endregion
                #region
                // When rows already exist and CheckdShangQianJE0 returns true, no default row is
                // added at the end. Any type-specific handling below still runs.
                if ( GetCheckOutPaymentList().Count > 0 ) {
                    if ( CheckdShangQianJE0(Application.Current.TryFindResource("str_Paymentmethod").ToString(),
                        Application.Current.TryFindResource("str_Paymentmethod").ToString(),
                        true) ) {
                        isAddPayResult = false;
                    }
                }
                #endregion
                #region
                // With cash present, an outstanding amount that rounds to 0 and change at least
                // equal to cash, the click does nothing more and the typed amount is left as is.
                if ( EXISTS_XINJIN ) {
                    if ( Math.Round(dShangQianJE, 2, System.MidpointRounding.AwayFromZero) == 0 ) {
                        if ( Math.Round(dZhaoLing, 2, System.MidpointRounding.AwayFromZero) >=
                            Math.Round(dCash, 2, System.MidpointRounding.AwayFromZero) ) {
                            return;
                        }
                    }
                }
                #endregion
                if ( pmModel != null ) {

                    #region 切换为当前类型
                    // In mode 0 the typed amount is cleared and SetStaffMealPrice runs before the
                    // amount is read. MoneyTmp therefore falls back to dShangQianJE unless the
                    // field is filled again.
                    if ( MainFunctionTypeInt == 0 ) {
                        txtQuantitynoAmountOrdernoCler();
                        SetStaffMealPrice();
                    }
                    #endregion

                    #region 设置金额
                    // MoneyTmp is the amount offered to dialogs: the typed quantity or amount when
                    // checkQuantitynoAmountOrderno accepts it, otherwise the full outstanding
                    // dShangQianJE.
                    double MoneyTmp = 0;
                    if ( checkQuantitynoAmountOrderno() ) {
                        MoneyTmp = getDoubleQuantitynoAmountOrderno();
                    }
                    else {
                        MoneyTmp = dShangQianJE;
                    }
                    #endregion

                    //获取控件的显示状态
                    if ( morePayWrapCanvas.Visibility == Visibility.Visible && pmModel.pmtype != -7 && pmModel.pmtype != -4 && pmModel.pmtype != -8 && pmModel.pmtype != -9 && pmModel.pmtype != -12 && pmModel.pmtype != -11111 ) {
                        payMethodRadIsCheckedFalse();
                        morePayWrapCanvasCollapsed();
                    }

                    // Negative pmtype values are menu entries. Each one hands MorePaymentVoid the
                    // matching positive type, with -11111 mapping to 1, and returns immediately.
                    // The default add block at the end is therefore never reached for them.
                    if ( pmModel.pmtype == -1 ) {
                        return;
                    }
                    else if ( pmModel.pmtype == -7 ) {
                        //快餐微信 支持手机支付的通道（微信，支付宝）
                        isAddPayResult = MorePaymentVoid(7, rbButton);
                        return;
                    }
                    else if ( pmModel.pmtype == -4 ) {
                        //快餐微信 支持手机支付的通道（微信，支付宝）
                        isAddPayResult = MorePaymentVoid(4, rbButton);
                        return;
                    }
                    else if ( pmModel.pmtype == -9 ) {
                        isAddPayResult = MorePaymentVoid(9, rbButton);
                        return;
                    }
                    else if ( pmModel.pmtype == -12 ) {
                        isAddPayResult = MorePaymentVoid(12, rbButton);
                        return;
                    }
                    else if ( pmModel.pmtype == -8 ) {
                        //快餐微信（近场扫码）门店手动输入
                        isAddPayResult = MorePaymentVoid(8, rbButton);
                        return;
                    }
                    else if ( pmModel.pmtype == -11111 ) {
                        isAddPayResult = MorePaymentVoid(1, rbButton);
                        return;
                    }

                    #region 自定义订金 由客户决定是否需要先付订金，否则用户只能走反结功能
                    // When the outstanding label shows the outstanding-amount text and the surplus
                    // is below the deposit, an eligible row must already cover the deposit. For
                    // example, deposit 20, surplus 15 and no eligible row of 20 or more shows a
                    // reminder and stops. lbSurplus is parsed with double.Parse.
                    if ( depositControl != null && depositControl.DepositAmount > 0 ) {
                        //检查桌台账单是否已有先付
                        if ( pmModel.pmtype > 0 || pmModel.pmtype == PublicClass.MEMBEREKC_TYPE_ID ) {
                            if ( lblOutstandinContent.Content.ToString().Trim() == Application.Current.FindResource("str_Outstandingamount").ToString().Trim() ) {
                                if ( double.Parse(lbSurplus.Content.ToString()) < depositControl.DepositAmount ) {

                                    bool depositCovered = false;
                                    foreach ( var item in GetCheckOutPaymentList() ) {
                                        if ( ( item.pmtype == 1 || item.pmtype == 3 || item.pmtype == 7 || item.pmtype == 12 ) ) {
                                            if ( item.price >= depositControl.DepositAmount ) {
                                                depositCovered = true;
                                                break;
                                            }
                                        }
                                    }
                                    if ( !depositCovered ) {
                                        new SimpleReminder(Application.Current.FindResource("m_202111161111").ToString(), 2).ShowDialog();
                                        return;
                                    }
                                }
                            }
                        }
                    }
                    #endregion

                    #region 输入桌台卡号提醒窗口
                    // Only when the setting is on and the card number is empty, and only if the
                    // named plugin exists. Otherwise the click continues without asking.
                    if ( PelvaVia.Catering.Commons.Public.TableCardNumberRemind ) {
                        if ( string.IsNullOrEmpty(txtbTablecardnumber.Text) ) {
                            IPlugger planMix = PelvaVia.Catering.Commons.Public.GetPluginByName("TableCardNumberInputRemind");
                            if ( planMix != null ) {
                                WriteLog("打开桌台卡号提醒窗口");
                                planMix.Register(this);
                                Window tempWindow = planMix.GetContentControl() as Window;
                                // The Closed handler is attached before ShowDialog, so it has
                                // already run when ShowDialog returns. A confirmed, non-empty
                                // window Title becomes the card number and reveals its panel.
                                tempWindow.Closed += (ss, ee) => {
                                    if ( tempWindow.DialogResult.Value ) {
                                        if ( !string.IsNullOrEmpty(tempWindow.Title) ) {
                                            spTablecardno.Visibility = Visibility.Visible;
                                            txtbTablecardnumber.Text = tempWindow.Title;
                                        }
                                    }
                                };
                                tempWindow.Owner = this;

                                bool? dialogResult = tempWindow.ShowDialog();

                                // Cancelling the card-number window abandons the payment
                                // selection. A confirmed window lets the click continue.
                                if ( !dialogResult.Value ) {
                                    return;
                                }
                            }
                        }
                    }
                    #endregion

                    #region 校验会员活动
                    if ( isZuoJiaZhang == 0 ) {
                        bool isOpenMutual = false;
                        bool isSelectActivity = false;
                        if ( pmModel.pmtype != -1 && pmModel.pmtype != -7 && pmModel.pmtype != -4 && pmModel.pmtype != -8 && pmModel.pmtype != -9 && pmModel.pmtype != -12 && pmModel.pmtype != -11111 ) {

                            bool CheckMutualpmidVoidBool = true;
                            bool SAM_MenuModelEqualcheckOutPreviewBool = true;
                            bool ActivityInfoBool = true;
                            // Runs its body through the Dispatcher and returns when the body has
                            // finished. A return inside the lambda leaves only the lambda; the
                            // three flags, defaulted to true, carry its outcome out to the checks
                            // that follow.
                            this.Dispatcher.Invoke((System.Action)(() => {
                                // An activity is chosen only when orders exist, the method is not
                                // the member type, payMethodWrapCount is false and no valid
                                // activity (null or id <= 0) is selected yet. The activity is then
                                // applied with preview mode 1, and MoneyTmp is recomputed before
                                // CheckMutualpmidVoid runs.
                                if ( gdOrder.Children.Count > 0 && pmModel.pmtype != PublicForms.PublicClass.MEMBEREKC_TYPE_ID && !payMethodWrapCount() ) {
                                    if ( SelectionActivityInfo == null || SelectionActivityInfo.activityId <= 0 ) {
                                        isSelectActivity = true;
                                        SelectionActivityInfo = GetActivityInfo(out ActivityInfoBool);
                                        if ( SelectionActivityInfo == null ) {
                                            return;
                                        }
                                        SAM_MenuModelEqualcheckOutPreview(1, true, 0);//设置为活动
                                        setFuPingMenuByTableModelVoid(SAM_MenuModel);
                                        if ( checkQuantitynoAmountOrderno() ) {
                                            MoneyTmp = getDoubleQuantitynoAmountOrderno();
                                        }
                                        else {
                                            MoneyTmp = dShangQianJE;
                                        }

                                        CheckMutualpmidVoidBool = CheckMutualpmidVoid(pmModel, ref MoneyTmp, ref isOpenMutual);
                                        return;
                                    }
                                }

                                // With no new activity to pick, the mutual-payment check runs
                                // first. Only if it passes is the preview refreshed, with a last
                                // argument of 0 when payMethodWrapCount is true and 1 otherwise.
                                CheckMutualpmidVoidBool = CheckMutualpmidVoid(pmModel, ref MoneyTmp, ref isOpenMutual);
                                if ( CheckMutualpmidVoidBool ) {
                                    SAM_MenuModelEqualcheckOutPreviewBool = SAM_MenuModelEqualcheckOutPreview(0, false, payMethodWrapCount() ? 0 : 1);
                                }
                            }));

                            // The flags are checked in a fixed order: activity lookup, preview
                            // refresh, then the mutual check. A null activity after the lambda,
                            // for example when GetActivityInfo returned null, ends with a failure
                            // reminder rather than a cleared input.
                            if ( !ActivityInfoBool ) {
                                txtQuantitynoAmountOrdernoCler();
                                return;
                            }
                            if ( !SAM_MenuModelEqualcheckOutPreviewBool ) {
                                txtQuantitynoAmountOrdernoCler();
                                return;
                            }
                            if ( !CheckMutualpmidVoidBool ) {
                                txtQuantitynoAmountOrdernoCler();
                                return;
                            }
                            if ( SelectionActivityInfo == null ) {
                                new PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder(Application.Current.FindResource("str_Theoperationfailedpleasetryagain").ToString(), 2).ShowDialog();
                                return;
                            }


                        }

                        #region 存在活动 弹出提示
                        // The discount prompt is shown only for a freshly picked activity that did
                        // not open the mutual window. Both operands are evaluated with the
                        // non-short-circuit &, which has no side effects here. An activityId of -1
                        // skips the window but still recomputes MoneyTmp.
                        if ( !isOpenMutual & isSelectActivity ) {
                            if ( SelectionActivityInfo.activityId != -1 ) {
                                WriteLog("打开DiscountRemindWindow窗口");
                                DiscountRemindWindow discountRemindWindow = new DiscountRemindWindow(SelectionActivityInfo.price,
                                    SelectionActivityInfo.activityName, SelectionActivityInfo.fullamount);
                                discountRemindWindow.Owner = this;
                                bool? dialogResult = discountRemindWindow.ShowDialog();
                                // Cancelling the prompt drops the activity and applies preview
                                // mode 2, then clears the input and abandons the click. Result 2
                                // drops the activity as well, but uses mode 0 and lets the payment
                                // continue.
                                if ( !dialogResult.Value ) {
                                    //返回本功能 取消活动
                                    this.Dispatcher.Invoke((System.Action)(() => {
                                        NewSelectionActivityInfo();
                                        setModulationInterface(false);
                                        SAM_MenuModelEqualcheckOutPreview(2, true, 0);//设置为不活动
                                        setFuPingMenuByTableModelVoid(SAM_MenuModel);
                                        txtQuantitynoAmountOrdernoCler();
                                    }));
                                    return;
                                }
                                if ( discountRemindWindow.Result == 2 ) {
                                    //继续操作
                                    //设置为不活动
                                    this.Dispatcher.Invoke((System.Action)(() => {
                                        NewSelectionActivityInfo();
                                        setModulationInterface(false);
                                        SAM_MenuModelEqualcheckOutPreview(0, true, 0);//设置为不活动
                                        setFuPingMenuByTableModelVoid(SAM_MenuModel);
                                    }));
                                }


                            }

                            // MoneyTmp is read again because applying or dropping an activity can
                            // change dShangQianJE.
                            if ( checkQuantitynoAmountOrderno() ) {
                                MoneyTmp = getDoubleQuantitynoAmountOrderno();
                            }
                            else {
                                MoneyTmp = dShangQianJE;
                            }
                        }
                        #endregion
                    }
                    #endregion

                    #region 微信支付 支付类型联动
                    // For cash in mode 0, the payment's display name is replaced with the
                    // localized cash label on the shared pmModel instance.
                    if ( pmModel.pmtype == PublicClass.CASH_PAYMENT_TYPE_ID ) {
                        //现金 自动更改名称
                        if ( MainFunctionTypeInt == 0 ) {
                            //非自定义
                            pmModel.pmname = Application.Current.TryFindResource("str_Cash").ToString();
                        }


                        // For the Cash_Pmid payment, a typed amount that exceeds the outstanding
                        // amount by more than 100 is rejected. For example, outstanding 50 with
                        // 200 typed gives 150 and is rejected, while 120 typed gives 70 and is
                        // accepted.
                        if ( checkQuantitynoAmountOrderno() && getDoubleQuantitynoAmountOrderno() - dShangQianJE > 100 && pmModel.pmid == PublicClass.Cash_Pmid ) {
                            txtQuantitynoAmountOrdernoCler();
                            Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Thecashamountwasenteredincorrectlypleasereenter").ToString()).show();
                            return;
                        }
                    }
                    else if ( pmModel.pmtype == PublicClass.MOBILE_TYPE_ID ) {
                        KeyBoards_Close();
                        // When checkQuantitynoAmountOrdernoAndTxtbtotalconsume fails, the click
                        // returns without clearing the typed amount.
                        if ( !checkQuantitynoAmountOrdernoAndTxtbtotalconsume() ) {
                            return;
                        }

                        var ptype = PelvaVia.Catering.WpfControls.PaymentHelper.GetPaymentType(pmModel);
                        // Collects the pmids of type-3 payments whose usechannel is null or
                        // contains ",1,". For example, ",1,2," matches, while "1,2" does not
                        // because the pattern needs commas on both sides.
                        var pmids = BasicsStaticInformationClass.PaymentListsForSettleAccounts.AsEnumerable().Where(p => p.pmtype == 3 && (p.usechannel == null || p.usechannel.Contains(",1,"))).Select(p => p.pmid).ToArray();
                        // Only a recognised payment type opens the window and suppresses the
                        // default row. An UnknownPayment result leaves isAddPayResult as it was,
                        // so the default add block can still run.
                        if ( ptype != PaymentType.UnknownPayment ) {
                            isAddPayResult = false;

                            BillTime = SAM_MenuModel.datetime.ToString();

                            // SetGoodsListModel is called before the window source reads the Goods
                            // member below.
                            SetGoodsListModel();
                            double paymentalpay = 0;
                            // An alipayprice of -1 is passed through unchanged. Any other value is
                            // reduced by the coupons already used, but only when they are smaller
                            // than it; otherwise the amount stays 0. For example, 30 with 10 in
                            // coupons gives 20, and 30 with 40 gives 0.
                            if ( alipayprice != -1 ) {
                                double AlreadyUsedCoupon = getUsedCouponPrice();//已使用的优惠券
                                if ( AlreadyUsedCoupon < alipayprice ) {
                                    paymentalpay = Math.Round(alipayprice - AlreadyUsedCoupon, 2, System.MidpointRounding.AwayFromZero);
                                }
                            }
                            else {
                                paymentalpay = alipayprice;
                            }
                            if ( dShangQianJE > 0 ) {
                                // The OpenID fields are set on the object returned by Clone, not
                                // on SetParams' own result.
                                MemberCardPaySourceParms PayParams = (MemberCardPaySourceParms)SetParams().Clone();
                                if ( OpenIDCheckInt == 1 ) {
                                    Api.WriteLog("移动支付按钮：", "OpenIDCheckInt == 1");
                                    PayParams.OpenIDCheckInt = OpenIDCheckInt;
                                    PayParams.OpenID_PayCode = OpenID_PayCode;
                                }

                                WriteLog("打开移动支付窗口");
                                PayWindow mobilePay = new PayWindow(new PayWindowSource() {
                                    depositMoney = depositControl == null ? 0 : IsCollectDeposited() ? 0 : depositControl.DepositAmount,
                                    Params = PayParams,//获取码参数
                                    PmModel = pmModel,
                                    Money = dShangQianJE,
                                    InputMoney = MoneyTmp,
                                    PmType = ptype,
                                    CanEditMoney = true,//可编辑金额
                                    AlipayPrice = paymentalpay,//支付宝实际支付金额
                                    Billno = "000",
                                    Goods = Goods,
                                    Pmids = pmids,
                                    PayTypeInfo = 1,
                                    goods_tag = SAM_MenuModel.orderBenefitFlag,
                                });
                                mobilePay.PayWindowSuccessful += MobilePay_PayWindowSuccessful;
                                mobilePay.Owner = this;
                                mobilePay.ShowInTaskbar = false;
                                // IsCanBack is cleared before each payment dialog opens. The
                                // dialog's success handler, not this method, adds the payment row.
                                IsCanBack = false;
                                mobilePay.ShowDialog();
                            }
                        }
                    }
                    else if ( pmModel.pmtype == PublicClass.QITAQUAN_TYPE_ID ) {
                        KeyBoards_Close();

                        // Default adding is suppressed for every coupon-type pmid. Three pmid
                        // constants each open their own window or panel, and any other pmid adds
                        // nothing.
                        isAddPayResult = false;
                        if ( dShangQianJE > 0 ) {
                            if ( pmModel.pmid == PublicClass.Pmid21 ) {
                                WriteLog("打开团购21窗口");
                                PayWindow tempPayDISH = new PayWindow(new PayWindowSource() {
                                    depositMoney = depositControl == null ? 0 : IsCollectDeposited() ? 0 : depositControl.DepositAmount,
                                    PmModel = pmModel,
                                    Money = dShangQianJE,
                                    PmType = PaymentType.MeiTuan,
                                    CouponsPrice = couponspriceYouhuiMoney,
                                    Billno = "000",
                                    PayTypeInfo = 1
                                });
                                tempPayDISH.PayWindowSuccessful += MeiTuanShanHui_PayWindowSuccessful;
                                tempPayDISH.Owner = this;
                                tempPayDISH.ShowInTaskbar = false;
                                IsCanBack = false;
                                tempPayDISH.ShowDialog();
                            }
                            else if ( pmModel.pmid == PublicClass.Pmid7 ) {
                                WriteLog("打开团购窗口");
                                PayWindow tempPayDISH = new PayWindow(new PayWindowSource() {
                                    depositMoney = depositControl == null ? 0 : IsCollectDeposited() ? 0 : depositControl.DepositAmount,
                                    PmModel = pmModel,
                                    Money = dShangQianJE,
                                    PmType = PaymentType.Deal,
                                    CouponsPrice = couponspriceYouhuiMoney,
                                    Billno = "000",
                                    PayTypeInfo = 1
                                });
                                tempPayDISH.PayWindowSuccessful += Xmd_PayWindowSuccessful;
                                tempPayDISH.Owner = this;
                                tempPayDISH.ShowInTaskbar = false;
                                IsCanBack = false;
                                tempPayDISH.ShowDialog();
                            }
                            else if ( pmModel.pmid == PublicClass.Pmid26 ) {
                                WriteLog("打开抖音券窗口");
                                LoadTiktokFunctionPanel(pmModel);
                            }
                        }
                    }
                    else if ( pmModel.pmtype == PublicClass.GZXF_TYPE_ID ) {
                        KeyBoards_Close();

                        // Credit can be used once per bill, as tracked by IsUsedCredit. On a
                        // reversed settlement (isFanJie) the current billid is passed to the
                        // dialog, and an empty string is passed otherwise.
                        if ( !IsUsedCredit ) {
                            WriteLog("打开挂账窗口");
                            isAddPayResult = false;
                            PayWindow gzxfpayWindow = new PayWindow(new PayWindowSource() {
                                depositMoney = depositControl == null ? 0 : IsCollectDeposited() ? 0 : depositControl.DepositAmount,
                                gzBillid = isFanJie ? SAM_MenuModel.billid : "",
                                PmModel = pmModel,
                                Money = dShangQianJE,
                                PmType = PaymentType.CreditPayment,
                                CanEditMoney = true,
                                Billno = FastFoodClass.KCtableNo,
                                PayTypeInfo = 1,
                            });
                            gzxfpayWindow.PayWindowSuccessful += GZXF_PayWindowSuccessful;
                            gzxfpayWindow.Owner = this;
                            gzxfpayWindow.ShowInTaskbar = false;
                            IsCanBack = false;
                            gzxfpayWindow.ShowDialog();
                        }
                        else {
                            Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Abillcanonlybecreditedonce").ToString()).show();
                            txtQuantitynoAmountOrdernoCler();
                            return;
                        }
                    }
                    else if ( pmModel.pmtype == PublicClass.BANK_TYPE_ID ) {
                        // Bank pmid 11 passes the typed MoneyTmp as Money, unlike most dialogs
                        // here, which pass dShangQianJE. This window is opened without clearing
                        // IsCanBack. Bank pmids other than 11 and 22 fall through to the default
                        // add.
                        if ( pmModel.pmid == 11 ) {
                            isAddPayResult = false;
                            if ( dShangQianJE > 0 ) {
                                WriteLog("打开银联卡11窗口");
                                PayWindow tempPayDISH = new PayWindow(new PayWindowSource() {
                                    depositMoney = depositControl == null ? 0 : IsCollectDeposited() ? 0 : depositControl.DepositAmount,
                                    PmModel = pmModel,
                                    Money = MoneyTmp,
                                    PmType = PaymentType.UnionPay,
                                    CanEditMoney = true,//可编辑金额
                                    Billno = "000",
                                    PayTypeInfo = 1,
                                    goods_tag = SAM_MenuModel.orderBenefitFlag,
                                });
                                tempPayDISH.PayWindowSuccessful += ICBCPay_PayWindowSuccessful;
                                tempPayDISH.Owner = this;
                                tempPayDISH.ShowInTaskbar = false;
                                tempPayDISH.ShowDialog();
                            }
                        }
                        else if ( pmModel.pmid == 22 ) {
                            //商米微信+支付宝
                            isAddPayResult = false;
                            OpenAomipayPluginFunctionPanelVoid(pmModel);
                        }

                    }
                    else if ( pmModel.pmtype == PublicClass.DAIJINQUAN_TYPE_ID ) {//代金券
                        WriteLog("打开代金券窗口");
                        // -1 for couponscount is kept as is. Any other limit is reduced by the
                        // coupons already used for this pmid: a limit of 3 with 1 used passes 2 to
                        // the window.
                        int couponscount = -1;
                        var current_payment = BasicsStaticInformationClass.PaymentListsForSettleAccounts.Where(s => s.pmid == pmModel.pmid).FirstOrDefault();
                        if ( current_payment != null ) {
                            couponscount = current_payment.couponscount;
                        }
                        if ( couponscount != -1 ) {
                            couponscount -= GetCouponsUsedCount(pmModel.pmid);
                        }
                        VoucherPayKC payWindow = new VoucherPayKC(
                            pmModel,
                            youhuiMoney,
                            couponscount,
                            depositControl == null ? 0 : IsCollectDeposited() ? 0 : depositControl.DepositAmount
                        ) { Owner = this, ShowInTaskbar = false, Background = { Opacity = 0.7 } };
                        payWindow.OnSuccessed += (count) => {
                            voucherCount = count;
                        };

                        bool? dlgResult = payWindow.ShowDialog();
                        // A cancelled voucher window resets voucherCount to 1. A successful one
                        // keeps the count from OnSuccessed and adds the voucher row directly.
                        if ( !dlgResult.Value ) {
                            voucherCount = 1;
                            txtQuantitynoAmountOrdernoCler();
                            return;
                        }

                        txtQuantitynoAmountOrdernoCler();
                        isAddPayResult = false;
                        AddPayMethodResultPanelDaiJinQuan(pmModel);
                        // Queued at Background priority, so the outstanding-amount check runs
                        // after this handler finishes and the new row has been laid out.
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                                       (System.Action)(() => {
                                           CheckdShangQianJE0(Application.Current.TryFindResource("str_Voucherpaymentoutstandingamountis0automaticclickconfirmationcheckoutbutton").ToString(),
                                               Application.Current.TryFindResource("str_Paymentcannotbecheckoutbyvouchertheoutstandingamountis").ToString(),
                                                false);
                                       }));
                    }
                    else if ( pmModel.pmtype == PublicClass.MIANDAN_TYPE_ID ) {
                        if ( depositControl != null ) {
                            #region 自定义订金时，不允许免单，避免订金忽略
                            return;

                            #endregion
                        }
                        txtQuantitynoAmountOrdernoCler();
                        KeyBoards_Close();
                        #region 是否有折扣或赠送
                        // A free charge is refused while payMethodWrapCount reports existing
                        // payments or discounts.
                        if ( payMethodWrapCount() ) {
                            Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Pleasecancelthepaymentanddiscountfirst").ToString()).show();
                            txtQuantitynoAmountOrdernoCler();
                            return;
                        }
                        #endregion
                        #region 权限检查
                        // The server check on dShiShouJE comes first, and a non-"0" code shows its
                        // message. Without the FreeSingle privilege, Authorizations is asked for
                        // an authorised override.
                        PelvaVia.Catering.Models.Common.ApiModel validateResult = new OperateService().ValidateFreeCharge(dShiShouJE, true);
                        if ( validateResult != null && validateResult.code != "0" ) {
                            new PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder(validateResult?.msg, 2).ShowDialog();
                            return;
                        }
                        if ( !APICommons.ValidatePrivilege("FreeSingle") ) {
                            if ( !Authorizations(FastFoodClass.KCtableNo, "", "FreeSingle") ) {
                                txtQuantitynoAmountOrdernoCler();
                                //无免单权限
                                return;
                            }
                        }
                        #endregion

                        #region 免单
                        // isAddPayResult stays false unless the free-charge window's OnSuccessed
                        // sets MDLY and turns it back on. With no outstanding amount the window is
                        // not shown and nothing is added.
                        isAddPayResult = false;
                        var ck = CheckPayment();
                        if ( dShangQianJE > 0 ) {
                            WriteLog("打开免单窗口");
                            MianDanWindow mdpayWindow = new MianDanWindow(false, ck, 0);
                            mdpayWindow.OnSuccessed += (mdly) => {
                                MDLY = mdly;
                                isAddPayResult = true;
                            };
                            mdpayWindow.Owner = this;
                            mdpayWindow.ShowInTaskbar = false;
                            mdpayWindow.ShowDialog();
                        }
                        #endregion
                    }
                    else if ( pmModel.pmtype == PublicClass.KUAICHONG_TYPE_ID ) {
                        WriteLog("打开快充卡窗口");
                        KeyBoards_Close();
                        isAddPayResult = false;
                        PayWindow kchPayWindow = new PayWindow(new PayWindowSource() {
                            depositMoney = depositControl == null ? 0 : IsCollectDeposited() ? 0 : depositControl.DepositAmount,
                            PmModel = pmModel,
                            Money = dShangQianJE,
                            PmType = PaymentType.QuickCharge,
                            PayTypeInfo = 1,
                        });

                        kchPayWindow.PayWindowSuccessful += QuickCharge_PayWindowSuccessful;
                        kchPayWindow.Owner = this;
                        kchPayWindow.ShowInTaskbar = false;
                        kchPayWindow.ShowDialog();
                    }
                    else if ( pmModel.pmtype == PublicClass.MEMBEREKC_TYPE_ID ) {
                        KeyBoards_Close();
                        isAddPayResult = false;
                        if ( dShangQianJE > 0 ) {
                            // The member flow is started only while an amount is outstanding.
                            // Adding the payment is left to MemberButtonClick.
                            MemberButtonClick("");
                        }
                    }

                    #endregion
                }

                #region 在付款方式集合中添加
                // The row amount is the typed amount, or else the outstanding amount, formatted
                // with two decimals. For example, an outstanding 12.5 gives "12.50".
                if ( isAddPayResult ) {
                    string ip = "0";
                    if ( checkQuantitynoAmountOrderno() ) {
                        ip = ( getDoubleQuantitynoAmountOrderno() ).ToString("F2");
                    }
                    else {
                        ip = ( dShangQianJE ).ToString("F2");
                    }

                    // While the deposit is uncollected, an eligible type must cover the whole
                    // deposit, and any other type must leave room for it. For example, outstanding
                    // 100 and deposit 20: type 3 at 15 is rejected for being under 20, and a
                    // non-eligible type at 90 is rejected for exceeding 80.
                    if ( depositControl != null && !IsCollectDeposited() ) {
                        if ( pmModel.pmtype == 1 || pmModel.pmtype == 3 || pmModel.pmtype == 7 || pmModel.pmtype == 12 ) {
                            if ( double.Parse(ip) < depositControl.DepositAmount ) {
                                new SimpleReminder(string.Format(Application.Current.FindResource("m_202206061425").ToString(), depositControl.DepositAmount), 2).ShowDialog();
                                return;
                            }
                        }
                    }
                    if ( depositControl != null && !IsCollectDeposited() ) {
                        if ( pmModel.pmtype != 1 && pmModel.pmtype != 3 && pmModel.pmtype != 7 && pmModel.pmtype != 12 ) {
                            if ( double.Parse(ip) > dShangQianJE - depositControl.DepositAmount ) {
                                new SimpleReminder(Application.Current.FindResource("m_202206061426").ToString(), 2).ShowDialog();
                                return;
                            }
                        }
                    }
                    // The row is added first. The outstanding-amount check is then queued at
                    // Background priority, so it runs after this handler completes.
                    AddPayMethodResultPanelDefault(pmModel, ip);
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                       (System.Action)(() => {
                           CheckdShangQianJE0(Application.Current.TryFindResource("str_Thememberpaidsuccessfullyandtheoutstandingamountis0Autoclicktoconfirmthecheckoutbutton").ToString(),
                               Application.Current.TryFindResource("str_Thememberpaidsuccessfullyandtheoutstandingamountis0Autoclicktoconfirmthecheckoutbutton").ToString(),
                                true);
                       }));
                }
                #endregion

                // Clears the typed amount after any payment selection that reaches the end of this
                // path.
                txtQuantitynoAmountOrdernoCler();
                #endregion
            }
            catch ( Exception ex ) {
                // Logs the message and stack trace. Only the submit path re-enables controls,
                // because only that path disabled them.
                Api.WriteLog("出错", ex.Message + ex.StackTrace);
                if ( sender is Button ) {
                    InitEnabled();
                }
                Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Theoperationfailedpleasetryagain").ToString()).show();
            }
        }
        #endregion
    }
}
