/*
 * Turns the payment panels stacked in payMethodWrap into checkout data and display rows.
 * GetCheckOutPaymentList walks those panels in display order and builds the PaymentListItem
 * records for checkout, and it also rebuilds UsedCqpList with the coupon records found along the
 * way. GetLastCheckOutPayment scans the same panels from the end to find the pay method that was
 * entered last. UpdateStatement reads them again to rebuild the auxiliary screen's payment list,
 * removes its own earlier rows from the bill statement, and then reloads the bill;
 * GotFocusedTextBox keeps currentTxt pointing at the focused TextBox. Each method catches every
 * exception and only logs it through WriteLog, so a failure part-way returns whatever was gathered
 * before it.
 */
using Newtonsoft.Json;
using PelvaVia.Catering.Licenses;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Windows.Input;
using ElectronicScale;
using System.Windows.Input;
using PelvaVia.Catering.Commons;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    /// <summary>
    /// Interaction logic for SettleAccountsMain.xaml
    /// </summary>
    public partial class SettleAccountsMain : Window, PelvaVia.Catering.Plugger.IPluginHost
    {
            /// <summary>
            /// 获取需要结账的付款方式
            /// </summary>
            /// <param name="istippingBool"></param>
            /// <param name="filterOnlineMember"></param>
            /// <returns></returns>
            private List<PaymentListItem> GetCheckOutPaymentList(bool istippingBool, bool filterOnlineMember = false)
        {
            // Filled in panel order and returned even after an exception, because the catch below
            // only logs, so a caller may receive a shorter list than the panels on screen.
            List<PaymentListItem> checkOutPaymentList = new List<PaymentListItem>();

            try
            {

                // Replaced on every call, so UsedCqpList only holds coupons from the latest run;
                // code that reads it must call this method first.
                UsedCqpList = new List<PelvaVia.Catering.Models.Requests.couponsusedClass>();

                // Children that are neither PayMethodResultPanel nor MemberCardPayResultPanel are
                // ignored, and the output order follows the order of the panels in payMethodWrap.
                foreach (var tempChild in payMethodWrap.Children)
                {
                    if (tempChild is PayMethodResultPanel)
                    {
                        PayMethodResultPanel payMethodResultPanel = tempChild as PayMethodResultPanel;
                        // A panel whose PayMethodModel is null adds no row at all.
                        if (payMethodResultPanel != null && payMethodResultPanel.PayMethodModel != null)
                        {
                            
                            // Change stays at zero unless this is not a tipping run and the
                            // method's isnochangeflag equals 1; only then is it read from the
                            // panel's change label.
                            double dZhaoLing = 0;//找零
                            int iStoredPayTmp;//存储找零

                            if (!istippingBool)
                            {
                                if (payMethodResultPanel.PayMethodModel.isnochangeflag == 1)
                                {
                                    Label lbZHAOLING = payMethodResultPanel.lbZHAOLING;
                                    // Content must be set on the label; a null Content throws, the
                                    // catch logs it, and the method returns the rows gathered so
                                    // far.
                                    if (lbZHAOLING != null && lbZHAOLING.Content.ToString().Trim().Length > 0)
                                    {
                                        // A label text that does not parse leaves dZhaoLing at 0,
                                        // because double.TryParse writes 0 on failure.
                                        double.TryParse(lbZHAOLING.Content.ToString().Trim(), out dZhaoLing);
                                    }
                                }
                            }
                            // Reset before the branches below so that every path leaves a defined
                            // stored-pay value.
                            iStoredPayTmp = 0;



                            // Outside a tipping run the panel's StoredPay is used as is; in a
                            // tipping run it is recomputed by GetStoredPayTmp from the model and
                            // PayAmount with 0 as the third argument, but only when
                            // isnoshishouflag equals 1.
                            if (!istippingBool)
                            {
                                iStoredPayTmp = payMethodResultPanel.StoredPay;
                            }
                            else
                            {
                                if (payMethodResultPanel.PayMethodModel.isnoshishouflag == 1)
                                {
                                    iStoredPayTmp = GetStoredPayTmp(payMethodResultPanel.PayMethodModel, payMethodResultPanel.PayAmount, 0);
                                }
                                else
                                {
                                    iStoredPayTmp = payMethodResultPanel.StoredPay;
                                }
                            }
                            // pmtype decides the shape of the row: the member type, the QITAQUAN
                            // type, the DAIJINQUAN type, and everything else each fill a different
                            // set of fields.
                            if (payMethodResultPanel.PayMethodModel.pmtype == PublicClass.MEMBERE_TYPE_ID)
                            {
                                // Member-type rows are the only rows in this branch that carry
                                // order_no and serialid together with the coupon fields and
                                // dporderid.
                                checkOutPaymentList.Add(new PaymentListItem()
                                {
                                    passages = payMethodResultPanel.passages,
                                    order_no = payMethodResultPanel.order_no,
                                    serialid = payMethodResultPanel.Serialid,
                                    pmid = payMethodResultPanel.PayMethodModel.pmid,
                                    pmname = payMethodResultPanel.PayMethodModel.pmname,
                                    price = payMethodResultPanel.PayAmount,
                                    pmtype = payMethodResultPanel.PayMethodModel.pmtype,
                                    changeamount = dZhaoLing,
                                    serialno = payMethodResultPanel.MobilePayTradeNo,
                                    storedpay = iStoredPayTmp,
                                    originalamount = payMethodResultPanel.PayMethodModel.money,
                                    checktime = payMethodResultPanel.CheckTime,
                                    couponName = payMethodResultPanel.CouponName,
                                    couponId = payMethodResultPanel.CouponId,
                                    couponAmount = payMethodResultPanel.CouponAmount,
                                    buluflag = payMethodResultPanel.BuluFlag,
                                    paymenttime = payMethodResultPanel.paymenttime,
                                    payremark = payMethodResultPanel.payremark,
                                    istipping = payMethodResultPanel.PayMethodModel.istipping,
                                    gratuity = payMethodResultPanel.gratuity,
                                    fanjieflag = payMethodResultPanel.PayMethodModel.fanjieflag,
                                    dporderid = payMethodResultPanel.dporderid
                                });
                                // Only the Pmid802 method feeds UsedCqpList here, and only when
                                // the panel holds a couponsused record; other member-type methods
                                // add no coupon.
                                if (payMethodResultPanel.PayMethodModel.pmid == PublicClass.Pmid802)
                                {
                                    if (payMethodResultPanel.couponsused != null)
                                    {
                                        UsedCqpList.Add(payMethodResultPanel.couponsused);
                                    }
                                    
                                }
                            }
                            else if (payMethodResultPanel.PayMethodModel.pmtype == PublicClass.QITAQUAN_TYPE_ID)
                            {
                                // Pmid7 and Pmid21 rows have no order_no or serialid; otherwise
                                // they match the fallback QITAQUAN row below.
                                if(payMethodResultPanel.PayMethodModel.pmid == PublicClass.Pmid7 || payMethodResultPanel.PayMethodModel.pmid == PublicClass.Pmid21)
                                {
                                    checkOutPaymentList.Add(new PaymentListItem()
                                    {
                                        passages = payMethodResultPanel.passages,
                                        pmid = payMethodResultPanel.PayMethodModel.pmid,
                                        pmname = payMethodResultPanel.PayMethodModel.pmname,
                                        price = payMethodResultPanel.PayAmount,
                                        pmtype = payMethodResultPanel.PayMethodModel.pmtype,
                                        changeamount = dZhaoLing,
                                        serialno = payMethodResultPanel.MobilePayTradeNo,
                                        storedpay = iStoredPayTmp,
                                        originalamount = payMethodResultPanel.PayMethodModel.money,
                                        checktime = payMethodResultPanel.CheckTime,
                                        couponName = payMethodResultPanel.CouponName,
                                        couponId = payMethodResultPanel.CouponId,
                                        couponAmount = payMethodResultPanel.CouponAmount,
                                        buluflag = payMethodResultPanel.BuluFlag,
                                        paymenttime = payMethodResultPanel.paymenttime,
                                        payremark = payMethodResultPanel.payremark,
                                        istipping = payMethodResultPanel.PayMethodModel.istipping,
                                        gratuity = payMethodResultPanel.gratuity,
                                        fanjieflag = payMethodResultPanel.PayMethodModel.fanjieflag,
                                        dporderid = payMethodResultPanel.dporderid,
                                    });
                                }

                                else if(payMethodResultPanel.PayMethodModel.pmid == PublicClass.Pmid26)
                                {
                                     
                                    // Pmid26 is the only QITAQUAN method that also sends
                                    // platformDiscount and serialid.
                                    checkOutPaymentList.Add(new PaymentListItem()
                                    {
                                        platformDiscount = payMethodResultPanel.platformDiscount,
                                        passages = payMethodResultPanel.passages,
                                        pmid = payMethodResultPanel.PayMethodModel.pmid,
                                        pmname = payMethodResultPanel.PayMethodModel.pmname,
                                        price = payMethodResultPanel.PayAmount,
                                        pmtype = payMethodResultPanel.PayMethodModel.pmtype,
                                        changeamount = dZhaoLing,
                                        serialno = payMethodResultPanel.MobilePayTradeNo,
                                        storedpay = iStoredPayTmp,
                                        originalamount = payMethodResultPanel.PayMethodModel.money,
                                        checktime = payMethodResultPanel.CheckTime,
                                        couponName = payMethodResultPanel.CouponName,
                                        couponId = payMethodResultPanel.CouponId,
                                        couponAmount = payMethodResultPanel.CouponAmount,
                                        buluflag = payMethodResultPanel.BuluFlag,
                                        paymenttime = payMethodResultPanel.paymenttime,
                                        payremark = payMethodResultPanel.payremark,
                                        istipping = payMethodResultPanel.PayMethodModel.istipping,
                                        gratuity = payMethodResultPanel.gratuity,
                                        fanjieflag = payMethodResultPanel.PayMethodModel.fanjieflag,
                                        dporderid = payMethodResultPanel.dporderid,
                                        serialid = payMethodResultPanel.Serialid,
                                    });

                                }

                                else
                                {
                                    // Any other QITAQUAN method gets the same fields as Pmid7 and
                                    // Pmid21.
                                    checkOutPaymentList.Add(new PaymentListItem()
                                    {
                                        passages = payMethodResultPanel.passages,
                                        pmid = payMethodResultPanel.PayMethodModel.pmid,
                                        pmname = payMethodResultPanel.PayMethodModel.pmname,
                                        price = payMethodResultPanel.PayAmount,
                                        pmtype = payMethodResultPanel.PayMethodModel.pmtype,
                                        changeamount = dZhaoLing,
                                        serialno = payMethodResultPanel.MobilePayTradeNo,
                                        storedpay = iStoredPayTmp,
                                        originalamount = payMethodResultPanel.PayMethodModel.money,
                                        checktime = payMethodResultPanel.CheckTime,
                                        couponName = payMethodResultPanel.CouponName,
                                        couponId = payMethodResultPanel.CouponId,
                                        couponAmount = payMethodResultPanel.CouponAmount,
                                        buluflag = payMethodResultPanel.BuluFlag,
                                        paymenttime = payMethodResultPanel.paymenttime,
                                        payremark = payMethodResultPanel.payremark,
                                        istipping = payMethodResultPanel.PayMethodModel.istipping,
                                        gratuity = payMethodResultPanel.gratuity,
                                        fanjieflag = payMethodResultPanel.PayMethodModel.fanjieflag,
                                        dporderid = payMethodResultPanel.dporderid,
                                    });
                                }
                            }
                            else if (payMethodResultPanel.PayMethodModel.pmtype == PublicClass.DAIJINQUAN_TYPE_ID)
                            {
                                // One row is added per voucher, so a voucherCount of zero or less
                                // adds none.
                                if (payMethodResultPanel.voucherCount > 0)
                                {
                                    for (int i = 0; i < payMethodResultPanel.voucherCount; i++)
                                    {
                                        // Every copy is identical and priced at the method's money
                                        // rather than PayAmount; for example, voucherCount 3 with
                                        // money 50 yields three rows of 50 each.
                                        checkOutPaymentList.Add(new PaymentListItem()
                                        {
                                            couponAmount = payMethodResultPanel.CouponAmount,
                                            passages = payMethodResultPanel.passages,
                                            order_no = payMethodResultPanel.order_no,
                                            pmid = payMethodResultPanel.PayMethodModel.pmid,
                                            pmname = payMethodResultPanel.PayMethodModel.pmname,
                                            price = payMethodResultPanel.PayMethodModel.money,
                                            pmtype = payMethodResultPanel.PayMethodModel.pmtype,
                                            changeamount = dZhaoLing,
                                            serialno = payMethodResultPanel.MobilePayTradeNo,
                                            storedpay = iStoredPayTmp,
                                            originalamount = payMethodResultPanel.PayMethodModel.money,
                                            gzcompany = payMethodResultPanel.GzCompany,
                                            gzcustom = payMethodResultPanel.GzCustom,
                                            gzphone = payMethodResultPanel.GzPhone,
                                            buluflag = payMethodResultPanel.BuluFlag,
                                            serialid = payMethodResultPanel.Serialid,
                                            memberno = payMethodResultPanel.QucikCardNo,
                                            paymenttime = payMethodResultPanel.paymenttime,
                                            payremark = payMethodResultPanel.payremark,
                                            istipping = payMethodResultPanel.PayMethodModel.istipping,
                                            gratuity = payMethodResultPanel.gratuity,
                                            fanjieflag = payMethodResultPanel.PayMethodModel.fanjieflag,
                                        });
                                    }
                                }
                            }
                            else
                            {
                                //系统里支付宝一天有3个支付宝支付方式，但是在这里是相同的，为了统一打印显示效果改成都是微信支付宝
                                string pmname = "";
                                // The resource keys must exist, because TryFindResource returns
                                // null when a key is missing and calling ToString on null throws
                                // into the catch.
                                if (payMethodResultPanel.PayMethodModel.pmid == 1 || payMethodResultPanel.PayMethodModel.pmid == 9)
                                {
                                    pmname = Application.Current.TryFindResource("str_PaywithAliPay").ToString();
                                }
                                else if (payMethodResultPanel.PayMethodModel.pmid == 2 || payMethodResultPanel.PayMethodModel.pmid == 10)
                                {
                                    pmname = Application.Current.TryFindResource("str_WeChatpayment").ToString();
                                }
                                else
                                {
                                    pmname = payMethodResultPanel.PayMethodModel.pmname;
                                }

                                // Fallback row: creditid becomes "0" when GzCustomId is null or
                                // empty, originalamount comes from the panel rather than the
                                // model, and this is the only row that sends paysubchannel.
                                checkOutPaymentList.Add(new PaymentListItem()
                                {
                                    order_no = payMethodResultPanel.order_no,
                                    creditid = string.IsNullOrEmpty(payMethodResultPanel.GzCustomId) ? "0" : payMethodResultPanel.GzCustomId,
                                    pmid = payMethodResultPanel.PayMethodModel.pmid,
                                    pmname = pmname,
                                    price = payMethodResultPanel.PayAmount,
                                    pmtype = payMethodResultPanel.PayMethodModel.pmtype,
                                    changeamount = dZhaoLing,
                                    serialno = payMethodResultPanel.MobilePayTradeNo,
                                    storedpay = iStoredPayTmp,
                                    originalamount = payMethodResultPanel.originalamount,
                                    gzcompany = payMethodResultPanel.GzCompany,
                                    gzcustom = payMethodResultPanel.GzCustom,
                                    gzphone = payMethodResultPanel.GzPhone,
                                    buluflag = payMethodResultPanel.BuluFlag,
                                    serialid = payMethodResultPanel.Serialid,
                                    memberno = payMethodResultPanel.QucikCardNo,
                                    paymenttime = payMethodResultPanel.paymenttime,
                                    payremark = payMethodResultPanel.payremark,
                                    istipping = payMethodResultPanel.PayMethodModel.istipping,
                                    gratuity = payMethodResultPanel.gratuity,
                                    passages = payMethodResultPanel.passages,
                                    fanjieflag = payMethodResultPanel.PayMethodModel.fanjieflag,
                                    paysubchannel = payMethodResultPanel.paysubchannel
                                });
                            }
                        }
                    }
                    else if (tempChild is MemberCardPayResultPanel)
                    {
                        // Member card payments carry their data in PaySuccessfulResultInfo instead
                        // of a PayMethodModel.
                        MemberCardPayResultPanel memberCardPayResultPanel = tempChild as MemberCardPayResultPanel;
                        if (memberCardPayResultPanel != null)
                        {
                            // When filterOnlineMember is set and the payment is a WeChat order,
                            // the panel is skipped entirely, which means it adds neither a payment
                            // row nor its coupons.
                            if (filterOnlineMember && memberCardPayResultPanel.PaySuccessfulResultInfo.IsWeixOrder)
                            { }
                            else
                            {
                                // The shared list is passed along with the payment result and the
                                // member type id, so any rows for this member payment land in the
                                // same list as the other panels' rows.
                                BasicsStaticInformationClass.MemberPaymentListItemAddVoid(checkOutPaymentList, memberCardPayResultPanel.PaySuccessfulResultInfo, PublicClass.MEMBERE_TYPE_ID);

                                // Coupons attached to the member payment are appended to
                                // UsedCqpList; a null or empty cpqList adds nothing.
                                if (memberCardPayResultPanel.PaySuccessfulResultInfo.cpqList != null && memberCardPayResultPanel.PaySuccessfulResultInfo.cpqList.Count > 0)
                                {
                                    foreach (var item in memberCardPayResultPanel.PaySuccessfulResultInfo.cpqList)
                                    {
                                        UsedCqpList.Add(item);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {

                // The exception is logged with its message, stack trace and inner exception, and
                // is not rethrown.
                WriteLog("getCheckOutPaymentList出错" + ex.Message + ex.StackTrace + ex.InnerException);
            }

            return checkOutPaymentList;
        }

        #region 订单结账
        /// <summary>
        /// 获取最后一个结账方式
        /// </summary>
        /// <returns></returns>
        private payment GetLastCheckOutPayment()
        {
            // Returned unchanged when payMethodWrap has no payment panels or an exception occurs.
            payment pmModels = new payment();

            try
            {
                // Scans from the last child backwards and stops at the first payment panel of
                // either kind, so only the most recently placed panel decides the result.
                for (int i = payMethodWrap.Children.Count - 1; i >= 0; i--)
                {
                    if (payMethodWrap.Children[i] is PayMethodResultPanel)
                    {
                        // The panel's own PayMethodModel is returned, so its fields, such as
                        // istipping, describe the last entered method.
                        pmModels = (payMethodWrap.Children[i] as PayMethodResultPanel).PayMethodModel;
                        break;
                    }
                    else if (payMethodWrap.Children[i] is MemberCardPayResultPanel)
                    {
                        // A member card payment has no PayMethodModel, so the result is a fresh
                        // payment whose istipping is set to 0.
                        pmModels.istipping = 0;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {

                // Logged only; the caller still receives pmModels.
                WriteLog("GetLastCheckOutPayment出错" + ex.Message + ex.StackTrace + ex.InnerException);
            }

            return pmModels;
        }
        #endregion

        #region 更新结账账单明细
        /// <summary>
        /// 更新结账账单明细
        /// </summary>
        private void UpdateStatement()
        {
            // The exception handler covers the whole rebuild, so a failure at any step skips the
            // rest, including LoadBillList.
            try
            {
                //先移除之前追加的
                StackPanel spPayment = statement1.FindName("spPayment") as StackPanel;
                // When the statement has no spPayment panel, no rows are removed or rebuilt, but
                // LoadBillList below still runs.
                if (spPayment != null)
                {
                    // Iterates backwards so that removing a child does not shift the indexes still
                    // to be visited; only children whose Tag is "1" are removed, and every other
                    // child stays.
                    for (int i = spPayment.Children.Count - 1; i > -1; i--)
                    {
                        StatementItem statementItem = null;
                        Line line = null;
                        if (spPayment.Children[i] is Line)
                        {
                            line = spPayment.Children[i] as Line;
                            if (line != null && line.Tag != null && line.Tag.ToString() == "1")
                            { spPayment.Children.Remove(line); }
                        }
                        else
                        { statementItem = spPayment.Children[i] as StatementItem; }
                        // statementItem stays null for Line children, so this check only acts on
                        // StatementItem children.
                        if (statementItem != null && statementItem.Tag != null && statementItem.Tag.ToString() == "1")
                        { spPayment.Children.Remove(statementItem); }
                    }

                    /*------------------------【赠送优惠】---------------------------*/
                    double dPointCredit = 0;
                    // Totals across all member card panels, used both to decide whether the gift
                    // rows appear and to set their amounts.
                    double dCouponAmount = 0;
                    double dDishesCouponAmount = 0;
                    double dBalance = 0;
                    double dStoredBalance = 0;
                    double dMemberGift = 0;
                    // The static list is replaced before rebuilding, so each call starts the
                    // auxiliary screen's payment list from empty.
                    PelvaVia.Catering.Models.Requests.setRequestsClass.FuPinggetMenuByTableModel.setPayMentListItem = new List<setPayMentItem>();
                    foreach (var tempChild in payMethodWrap.Children)
                    {
                        if (tempChild is PayMethodResultPanel)
                        {
                            PayMethodResultPanel payMethodResultPanel = tempChild as PayMethodResultPanel;
                            if (payMethodResultPanel != null)
                            {
                                // Hidden panels add nothing to the auxiliary screen list.
                                if (payMethodResultPanel.Visibility == Visibility.Visible)
                                {
                                    Label lbPayMethodName = payMethodResultPanel.FindName("lbPayMethodName") as Label;
                                    TextBox txtCASH = payMethodResultPanel.FindName("txtCASH") as TextBox;
                                    double payAmount;
                                    // Only a non-blank amount that parses as a number produces a
                                    // row; an empty or unparseable txtCASH adds none.
                                    if (txtCASH.Text.Trim().Length > 0 && double.TryParse(txtCASH.Text.Trim(),out payAmount))
                                    {
                                        setPayMentItem setPayMentItemModel = new setPayMentItem();
                                        // TrimEnd removes every trailing colon; for example, a
                                        // label of "Cash::" is shown as "Cash".
                                        setPayMentItemModel.paymentName = lbPayMethodName.Content.ToString().TrimEnd(':');
                                        setPayMentItemModel.paymentAmount = payAmount;
                                        AuxiliaryScreenClass.FuPinggetMenuByTablesetPayMentListItemAdd(setPayMentItemModel);
                                    }
                                }
                            }
                        }
                        else if (tempChild is MemberCardPayResultPanel)
                        {
                            MemberCardPayResultPanel memberCardPayResultPanel = tempChild as MemberCardPayResultPanel;
                            if (memberCardPayResultPanel != null)
                            {
                                //会员结账
                                if (memberCardPayResultPanel.PaySuccessfulResultInfo.IsStoreCard == 0)
                                {
                                    dBalance += memberCardPayResultPanel.PaySuccessfulResultInfo.CashForBalance;
                                }
                                else
                                {
                                    dStoredBalance += memberCardPayResultPanel.PaySuccessfulResultInfo.CashForBalance;
                                }
                                dDishesCouponAmount += memberCardPayResultPanel.PaySuccessfulResultInfo.CashForDishesCoupons;
                                dCouponAmount += memberCardPayResultPanel.PaySuccessfulResultInfo.CashForCoupons;
                                dPointCredit += memberCardPayResultPanel.PaySuccessfulResultInfo.CashForCredit;

                                // dMemberGift only takes part in the check below and never gets a
                                // row of its own.
                                dMemberGift += memberCardPayResultPanel.PaySuccessfulResultInfo.MemberFavorable;//会员优惠
                            }
                        }
                    }
                    // If any one total is above zero, all five rows are added, including those
                    // that are zero; for example, points worth 5 and nothing else yields five rows
                    // with amounts 5, 0, 0, 0, 0.
                    if (dStoredBalance > 0 || dBalance > 0 || dCouponAmount > 0 || dDishesCouponAmount > 0
                        || dPointCredit > 0 || dMemberGift > 0)
                    {
                        setPayMentItem setPayMentItemModel = new setPayMentItem();
                        setPayMentItemModel.paymentName = Application.Current.TryFindResource("str_Pointcredit").ToString(); //积分赠送
                        setPayMentItemModel.paymentAmount = dPointCredit;
                        AuxiliaryScreenClass.FuPinggetMenuByTablesetPayMentListItemAdd(setPayMentItemModel);
                        setPayMentItemModel = new setPayMentItem();
                        setPayMentItemModel.paymentName = Application.Current.TryFindResource("str_Voucher").ToString();//会员代金赠送
                        setPayMentItemModel.paymentAmount = dCouponAmount;
                        AuxiliaryScreenClass.FuPinggetMenuByTablesetPayMentListItemAdd(setPayMentItemModel);
                        setPayMentItemModel = new setPayMentItem();
                        setPayMentItemModel.paymentName = Application.Current.TryFindResource("str_Dishesvoucher").ToString();//会员菜品赠送
                        setPayMentItemModel.paymentAmount = dDishesCouponAmount;
                        AuxiliaryScreenClass.FuPinggetMenuByTablesetPayMentListItemAdd(setPayMentItemModel);
                        setPayMentItemModel = new setPayMentItem();
                        setPayMentItemModel.paymentName = Application.Current.TryFindResource("str_Prestoredconsumption").ToString();//预存储值消费
                        // dBalance, which comes from cards whose IsStoreCard is 0, is shown under
                        // the prestored-consumption label.
                        setPayMentItemModel.paymentAmount = dBalance;
                        AuxiliaryScreenClass.FuPinggetMenuByTablesetPayMentListItemAdd(setPayMentItemModel);
                        setPayMentItemModel = new setPayMentItem();
                        setPayMentItemModel.paymentName = Application.Current.TryFindResource("m_202209071027").ToString() + ":";//消费赠送
                        // dStoredBalance is shown under this label, with a colon appended to the
                        // resource text.
                        setPayMentItemModel.paymentAmount = dStoredBalance;
                        AuxiliaryScreenClass.FuPinggetMenuByTablesetPayMentListItemAdd(setPayMentItemModel);
                    }
                    /*------------------------【赠送优惠】---------------------------*/
                    if (dShangQianJE <= 0)
                    {
                        // Only reached when dShangQianJE is at most zero. With paylines equal to 0
                        // the overpayment is dChaoE alone; otherwise it is dChaoE plus dNoConsume,
                        // rounded to two decimals away from zero. For example, dChaoE 2 and
                        // dNoConsume 3 give a row of 5, but only when paylines is not 0.
                        if ((SAM_MenuModel.paylines == 0 ? dChaoE > 0 : Math.Round(dChaoE + dNoConsume, 2, MidpointRounding.AwayFromZero) > 0))
                        {
                            AuxiliaryScreenClass.FuPinggetMenuByTablesetPayMentListItemAdd(new setPayMentItem() { paymentName = Application.Current.TryFindResource("str_Overpayment").ToString(), paymentAmount = SAM_MenuModel.paylines == 0 ? dChaoE : Math.Round(dChaoE + dNoConsume, 2, MidpointRounding.AwayFromZero) });
                        }
                    }
                }
                // The last argument is 1 only when syj is visible and checked, and 0 otherwise;
                // the bill reloads even when spPayment was not found.
                statement1.LoadBillList(SAM_MenuModel, 0, 3, syj.Visibility == Visibility.Visible ? syj.IsChecked.Value ? 1 : 0 : 0);
            }
            catch (Exception ex)
            {

                // Logged only, so the statement may be left with its old rows removed but not
                // rebuilt.
                WriteLog("updateStatement出错" + ex.Message + ex.StackTrace + ex.InnerException);
            }

        }
        #endregion

        //获取所选中的文本框
        private void GotFocusedTextBox()
        {
            // The check uses the exact type, so a control derived from TextBox does not count and
            // leaves currentTxt null.
            IInputElement focusedControl = System.Windows.Input.Keyboard.FocusedElement;
            if(focusedControl != null && focusedControl.GetType() == typeof(TextBox))
            {
                currentTxt = focusedControl as TextBox;
                return;
            }
            // Cleared whenever focus is elsewhere, so callers must check currentTxt for null
            // before using it.
            currentTxt = null;
            return;
        }

    }
}
