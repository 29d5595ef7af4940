/*
 * Works out the figures for the settle-accounts window from the payment panels in payMethodWrap
 * and builds the payment records for checkout. Change() walks every PayMethodResultPanel and
 * MemberCardPayResultPanel and totals the amounts paid, cash and coupon use, each coupon source
 * capped by enableCouponPrice. It compares the total with the consumption amount typed in
 * Txtbtotalconsume to set the outstanding amount, the overpayment and the change, and updates the
 * labels and the cash panel's StoredPay. It then queues UpdateStatement on the dispatcher, which
 * rebuilds the shared static payment list for the auxiliary screen from the same panels.
 * GetCheckOutPaymentList turns the panels into PaymentListItem records and fills cpqList, and it
 * relies on the change label that Change() set. Keyboard1_NumClick edits whichever TextBox has
 * focus, and the ShowMessageWindow overloads all end in one modal dialog helper.
 */
using PelvaVia.Catering.BusinessMethodService;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.FastFood;
using PelvaVia.Catering.FastFood.FastFoodControl;
using PayMethodResultPanel = PelvaVia.Catering.FastFood.FastFoodControl.PayMethodResultPanel;
using PelvaVia.Catering.Licenses;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    /// <summary>
    /// SettleAccountsKCMain.xaml 的交互逻辑
    /// </summary>
    public partial class SettleAccountsKCMain : Window, IPluginHost
    {
        //获取支付方式
        private List<PelvaVia.Catering.Models.SettleAccounts.PaymentListItem> GetCheckOutPaymentList()
        {
            // The result keeps the panels' on-screen order. The loop below fills it back to front
            // and it is reversed just before returning.
            List<PaymentListItem> listPaymentListItem = new List<PaymentListItem>();
            // Any exception is logged by the catch below, and the method still returns whatever
            // items were collected up to that point.
            try
            {
                // cpqList is a shared field that is rebuilt on every call. It gets the coupons of
                // member panels with pmid Pmid802 and the coupon lists of MemberCardPayResultPanel
                // results.
                cpqList = new List<couponsusedClass>();
                // Change holds the change still to be shared out, and ZhaolingUse holds the part
                // of it given to the current panel. Both stay 0 when no change is shown.
                double Change = 0;
                double ZhaolingUse = 0;
                // The change is read only while the change panel is visible and its label is not
                // blank. If the text does not parse, TryParse leaves Change at 0.
                if (spZHAOLING.Visibility == Visibility.Visible && lbZHAOLING != null && lbZHAOLING.Content.ToString().Trim().Length > 0)
                {
                    double.TryParse(lbZHAOLING.Content.ToString().Trim(), out Change);
                }
                // The loop goes from the last child to the first, so the change is taken from the
                // later no-change panels first. For example, with change 5 and no-change panels A
                // paying 3 then B paying 4, B gets 4 and A gets the remaining 1.
                for (int i = payMethodWrap.Children.Count - 1; i >= 0; i--)//倒序，从后往前添加
                {

                    UIElement ue = payMethodWrap.Children[i];
                    // Other child types are ignored. Only these two panel types produce payment
                    // items.
                    if (ue is PayMethodResultPanel)
                    {
                        PayMethodResultPanel payMethodResult = ue as PayMethodResultPanel;
                        // A PayMethodResultPanel without a PayMethodModel adds no item and uses
                        // none of the change.
                        if (payMethodResult != null && payMethodResult.PayMethodModel != null)
                        {
                            // For a payment method flagged isnochangeflag == 1, this panel absorbs
                            // up to its own PayAmount of the remaining change, rounded to 2 places
                            // with AwayFromZero. Every other panel records 0.
                            if (payMethodResult.PayMethodModel.isnochangeflag == 1 && Change != 0)//如果是不找零的付款方式
                            {
                                // Worked example: remaining change 5 and PayAmount 4 give
                                // changeamount 4 and leave 1. Then PayAmount 3 is not below 1, so
                                // it takes the last 1 and the remainder becomes 0.
                                if (payMethodResult.PayAmount < Change)//付款金额小于找零金额
                                {
                                    ZhaolingUse = payMethodResult.PayAmount;
                                    Change = System.Math.Round(Change - payMethodResult.PayAmount, 2, System.MidpointRounding.AwayFromZero);
                                }
                                else
                                {
                                    ZhaolingUse = Change;
                                    Change = 0;
                                }
                            }
                            else
                            {
                                ZhaolingUse = 0;
                            }
                            //会员支付
                            if (payMethodResult.PayMethodModel.pmtype == PublicClass.MEMBERE_TYPE_ID)
                            {
                                // A member-type payment records order, serial, coupon and backfill
                                // fields together with its share of the change.
                                listPaymentListItem.Add(new PelvaVia.Catering.Models.SettleAccounts.PaymentListItem
                                {
                                    order_no = payMethodResult.order_no,
                                    serialid = payMethodResult.Serialid,
                                    dporderid = payMethodResult.dporderid,
                                    pmid = payMethodResult.PayMethodModel.pmid,
                                    pmname = payMethodResult.PayMethodModel.pmname,
                                    price = payMethodResult.PayAmount,
                                    originalamount = payMethodResult.originalamount,
                                    pmtype = payMethodResult.PayMethodModel.pmtype,
                                    changeamount = ZhaolingUse,
                                    serialno = payMethodResult.MobilePayTradeNo,
                                    storedpay = payMethodResult.StoredPay,
                                    checktime = payMethodResult.CheckTime,
                                    couponName = payMethodResult.CouponName,
                                    couponId = payMethodResult.CouponId,
                                    couponAmount = payMethodResult.CouponAmount,
                                    buluflag = payMethodResult.BuluFlag,
                                    fanjieflag = payMethodResult.PayMethodModel.fanjieflag

                                });
                                // Only the member method with pmid Pmid802 adds its couponsused
                                // object to cpqList, and only when that object is not null.
                                if (payMethodResult.PayMethodModel.pmid == PublicClass.Pmid802)
                                {
                                    if (payMethodResult.couponsused != null)
                                    {
                                        cpqList.Add(payMethodResult.couponsused);
                                    }
                                }
                            }
                            else if (payMethodResult.PayMethodModel.pmtype == PublicClass.QITAQUAN_TYPE_ID)//如果是其他券(ID15)
                            {
                                // For the other-coupon type only pmid Pmid21, Pmid7 and Pmid26
                                // produce an item. Any other pmid of this type adds nothing to the
                                // list.
                                if (payMethodResult.PayMethodModel.pmid == PublicClass.Pmid21)
                                {
                                    // For Pmid21 the record carries dporderid and platformDiscount
                                    // but has no order_no or serialid.
                                    listPaymentListItem.Add(new PelvaVia.Catering.Models.SettleAccounts.PaymentListItem
                                    {
                                        dporderid = payMethodResult.dporderid,
                                        pmid = payMethodResult.PayMethodModel.pmid,
                                        pmname = payMethodResult.PayMethodModel.pmname,
                                        price = payMethodResult.PayAmount,
                                        originalamount = payMethodResult.originalamount,
                                        pmtype = payMethodResult.PayMethodModel.pmtype,
                                        platformDiscount = payMethodResult.platformDiscount,
                                        changeamount = ZhaolingUse,
                                        serialno = payMethodResult.MobilePayTradeNo,
                                        storedpay = payMethodResult.StoredPay,
                                        checktime = payMethodResult.CheckTime,
                                        couponName = payMethodResult.CouponName,
                                        couponId = payMethodResult.CouponId,
                                        couponAmount = payMethodResult.CouponAmount,
                                        buluflag = payMethodResult.BuluFlag,
                                        fanjieflag = payMethodResult.PayMethodModel.fanjieflag
                                    });
                                }
                                else if (payMethodResult.PayMethodModel.pmid == PublicClass.Pmid7)
                                {
                                    // For Pmid7 the record takes passages from the payment method
                                    // model, not from the panel, and has no dporderid or
                                    // platformDiscount.
                                    listPaymentListItem.Add(new PelvaVia.Catering.Models.SettleAccounts.PaymentListItem
                                    {
                                        passages = payMethodResult.PayMethodModel.passages,
                                        pmid = payMethodResult.PayMethodModel.pmid,
                                        pmname = payMethodResult.PayMethodModel.pmname,
                                        price = payMethodResult.PayAmount,
                                        originalamount = payMethodResult.originalamount,
                                        pmtype = payMethodResult.PayMethodModel.pmtype,
                                        changeamount = ZhaolingUse,
                                        serialno = payMethodResult.MobilePayTradeNo,
                                        storedpay = payMethodResult.StoredPay,
                                        checktime = payMethodResult.CheckTime,
                                        couponName = payMethodResult.CouponName,
                                        couponId = payMethodResult.CouponId,
                                        couponAmount = payMethodResult.CouponAmount,
                                        buluflag = payMethodResult.BuluFlag,
                                        fanjieflag = payMethodResult.PayMethodModel.fanjieflag
                                    });
                                }
                                else if (payMethodResult.PayMethodModel.pmid == PublicClass.Pmid26)
                                {
                                    // For Pmid26 the record combines platformDiscount, passages
                                    // from the model, serialid and dporderid.
                                    listPaymentListItem.Add(new PelvaVia.Catering.Models.SettleAccounts.PaymentListItem
                                    {
                                        platformDiscount = payMethodResult.platformDiscount,
                                        passages = payMethodResult.PayMethodModel.passages,
                                        pmid = payMethodResult.PayMethodModel.pmid,
                                        pmname = payMethodResult.PayMethodModel.pmname,
                                        price = payMethodResult.PayAmount,
                                        originalamount = payMethodResult.originalamount,
                                        pmtype = payMethodResult.PayMethodModel.pmtype,
                                        changeamount = ZhaolingUse,
                                        serialno = payMethodResult.MobilePayTradeNo,
                                        serialid = payMethodResult.Serialid,
                                        dporderid = payMethodResult.dporderid,
                                        storedpay = payMethodResult.StoredPay,
                                        checktime = payMethodResult.CheckTime,
                                        couponName = payMethodResult.CouponName,
                                        couponId = payMethodResult.CouponId,
                                        couponAmount = payMethodResult.CouponAmount,
                                        buluflag = payMethodResult.BuluFlag,
                                        fanjieflag = payMethodResult.PayMethodModel.fanjieflag

                                    });
                                }
                            }
                            else
                            {
                                // Every other payment type lands here. The credit-account fields
                                // are filled, and creditid falls back to "0" when GzCustomId is
                                // null or empty. Here passages and paysubchannel come from the
                                // panel itself.
                                listPaymentListItem.Add(new PelvaVia.Catering.Models.SettleAccounts.PaymentListItem
                                {
                                    couponAmount = payMethodResult.CouponAmount,
                                    order_no = payMethodResult.order_no,
                                    creditid = string.IsNullOrEmpty(payMethodResult.GzCustomId) ? "0" : payMethodResult.GzCustomId,//挂账单位ID
                                    pmid = payMethodResult.PayMethodModel.pmid,
                                    pmname = payMethodResult.PayMethodModel.pmname,
                                    price = payMethodResult.PayAmount,
                                    originalamount = payMethodResult.originalamount,
                                    pmtype = payMethodResult.PayMethodModel.pmtype,
                                    changeamount = ZhaolingUse,
                                    serialno = payMethodResult.MobilePayTradeNo,
                                    storedpay = payMethodResult.StoredPay,
                                    gzcompany = payMethodResult.GzCompany,
                                    gzcustom = payMethodResult.GzCustom,
                                    gzphone = payMethodResult.GzPhone,
                                    buluflag = payMethodResult.BuluFlag,
                                    serialid = payMethodResult.Serialid,
                                    memberno = payMethodResult.QucikCardNo,
                                    fanjieflag = payMethodResult.PayMethodModel.fanjieflag,
                                    passages = payMethodResult.passages,
                                    paysubchannel= payMethodResult.paysubchannel

                                });
                            }
                        }
                    }
                    else if (ue is MemberCardPayResultPanel)
                    {
                        MemberCardPayResultPanel paySuccessfulResult = ue as MemberCardPayResultPanel;
                        if (paySuccessfulResult != null)
                        {
                            #region 会员支付的状况
                            // A member-card result is passed, together with the output list and
                            // the member type id, to
                            // BasicsStaticInformationClass.MemberPaymentListItemAddVoid.
                            BasicsStaticInformationClass.MemberPaymentListItemAddVoid(listPaymentListItem, paySuccessfulResult.PaySuccessfulResultInfo, PublicClass.MEMBERE_TYPE_ID);
                            // The coupons used by the member card are copied into cpqList one by
                            // one, in the order of the result's own list.
                            if (paySuccessfulResult.PaySuccessfulResultInfo.cpqList != null && paySuccessfulResult.PaySuccessfulResultInfo.cpqList.Count > 0)
                            {
                                foreach (couponsusedClass item in paySuccessfulResult.PaySuccessfulResultInfo.cpqList)
                                {
                                    cpqList.Add(item);
                                }
                            }

                            #endregion
                        }
                    }
                }
            }
            catch (Exception ee)
            {
                // The log line joins the message, the stack trace and the inner exception into one
                // string.
                WriteLog("getCheckOutPaymentList出错" + ee.Message + ee.StackTrace + ee.InnerException);
            }
            // The list is reversed here to undo the back-to-front loop, so the first panel on
            // screen comes first.
            listPaymentListItem.Reverse();
            return listPaymentListItem;
        }


        //更新结算单
        private void UpdateStatement()
        {
            // UpdateStatement is queued by Change() through the dispatcher, so it runs after
            // Change() has finished and reads the dChaoE that Change() left.
            try
            {

                // These totals gather the amounts of every MemberCardPayResultPanel into the fixed
                // summary rows shown below the individual payments.
                double CashForCredit = 0;//积分抵现
                double CashForCoupons = 0;//电子代金券
                double CashForDishesCoupons = 0;//菜品券
                double SaveMoney = 0;//储值消费
                double XJzfze = 0;//自收款
                double MemberFavorable = 0;
                //更新付款方式
                PelvaVia.Catering.Models.Requests.setRequestsClass.FuPinggetMenuByTableModel.setPayMentListItem = new List<setPayMentItem>();
                // The static setPayMentListItem was just replaced with an empty list, so each call
                // rebuilds the auxiliary-screen payment list from scratch, in the order of the
                // panels.
                foreach (var obj in payMethodWrap.Children)
                {
                    if (obj is PayMethodResultPanel)
                    {
                        PayMethodResultPanel paymentResult = obj as PayMethodResultPanel;
                        if (paymentResult != null)
                        {
                            // Only visible PayMethodResultPanels are listed. The payment name has
                            // any trailing colons removed and is paired with PayAmount.
                            if (paymentResult.Visibility == System.Windows.Visibility.Visible)
                            {
                                setPayMentItem setPayMentItem = new setPayMentItem();
                                setPayMentItem.paymentName = paymentResult.PayMethodModel.pmname.TrimEnd(':');
                                setPayMentItem.paymentAmount = paymentResult.PayAmount;
                                AuxiliaryScreenClass.FuPinggetMenuByTablesetPayMentListItemAdd(setPayMentItem);
                            }
                        }
                    }
                    else if (obj is MemberCardPayResultPanel)
                    {
                        MemberCardPayResultPanel memberCardPaymentResult = obj as MemberCardPayResultPanel;
                        if (memberCardPaymentResult != null)
                        {
                            // A member card result with IsStoreCard == 0 adds its CashForBalance
                            // to SaveMoney. Any other value adds it to XJzfze.
                            if (memberCardPaymentResult.PaySuccessfulResultInfo.IsStoreCard == 0)
                            {
                                SaveMoney += memberCardPaymentResult.PaySuccessfulResultInfo.CashForBalance;
                            }
                            else
                            {
                                XJzfze += memberCardPaymentResult.PaySuccessfulResultInfo.CashForBalance;
                            }
                            CashForDishesCoupons += memberCardPaymentResult.PaySuccessfulResultInfo.CashForDishesCoupons;
                            CashForCoupons += memberCardPaymentResult.PaySuccessfulResultInfo.CashForCoupons;
                            CashForCredit += memberCardPaymentResult.PaySuccessfulResultInfo.CashForCredit;
                            MemberFavorable += memberCardPaymentResult.PaySuccessfulResultInfo.MemberFavorable;
                        }
                    }
                }

                // When any member total is positive, all five summary rows are added, including
                // those that are zero. For example, CashForCredit 5 with the rest 0 still adds
                // five rows, four of them with amount 0.
                if (XJzfze > 0 || SaveMoney > 0 || CashForCoupons > 0 || CashForDishesCoupons > 0 || CashForCredit > 0 || MemberFavorable > 0)
                {
                    AuxiliaryScreenClass.FuPinggetMenuByTablesetPayMentListItemAdd(new setPayMentItem
                    {
                        paymentName = Application.Current.TryFindResource("str_Pointcredit").ToString(),
                        paymentAmount = CashForCredit
                    });
                    AuxiliaryScreenClass.FuPinggetMenuByTablesetPayMentListItemAdd(new setPayMentItem
                    {
                        paymentName = Application.Current.TryFindResource("str_Voucher").ToString(),
                        paymentAmount = CashForCoupons
                    });
                    AuxiliaryScreenClass.FuPinggetMenuByTablesetPayMentListItemAdd(new setPayMentItem
                    {
                        paymentName = Application.Current.TryFindResource("str_Dishesvoucher").ToString(),
                        paymentAmount = CashForDishesCoupons
                    });
                    AuxiliaryScreenClass.FuPinggetMenuByTablesetPayMentListItemAdd(new setPayMentItem
                    {
                        paymentName = Application.Current.TryFindResource("str_Prestoredconsumption").ToString(),
                        paymentAmount = SaveMoney
                    });
                    // This row's label is the resource string with ":" appended, unlike the other
                    // four rows.
                    AuxiliaryScreenClass.FuPinggetMenuByTablesetPayMentListItemAdd(new setPayMentItem
                    {
                        paymentName = Application.Current.TryFindResource("m_202209071027").ToString() + ":",
                        paymentAmount = XJzfze
                    });
                }
                // The overpayment row is added only when Change() left dChaoE above zero.
                if (dChaoE > 0)
                {
                    AuxiliaryScreenClass.FuPinggetMenuByTablesetPayMentListItemAdd(new setPayMentItem
                    {
                        paymentName = Application.Current.TryFindResource("str_Overpayment").ToString(),
                        paymentAmount = dChaoE
                    });
                }
            }
            catch (Exception ee)
            {
                // Errors are only logged, so the auxiliary-screen list may be left partly filled.
                WriteLog("updateStatement出错" + ee.Message + ee.StackTrace + ee.InnerException);
            }
        }

        /// <summary>
        /// 获取焦点的TextBox
        /// </summary>
        private void GotFocusedTextBox()
        {
            // currentTxt is set only when the focused element's runtime type is exactly TextBox. A
            // subclass of TextBox or any other element sets it to null.
            IInputElement ie = Keyboard.FocusedElement;

            Type type = ie.GetType();
            if (type == typeof(System.Windows.Controls.TextBox))
            {
                currentTxt = ie as System.Windows.Controls.TextBox;
            }
            else
            {
                currentTxt = null;
            }
        }

        /// <summary>
        /// 改变实收金额
        /// </summary>
        private void Change()
        {

            #region 更新计算公式

            /*
             * 实收金额=消费金额
             * 现金支付=现金付款
             * 支付宝券=会员折扣+会员优惠+会员积分+会员储值（ID10（会员卡支付）全部可用额度之和）+（ID19（支付宝）支付金额（如果总金额小于限额，则取支付金额，否则取限额300）
             * 抵扣券=抵扣券总金额
             * （ID21（威富通微信）和ID-7（微信支付）+ID9（云闪付）+ID9（兴行支付宝）+ID25（微信支付（新金湖））+ID1（订单支付京东）+ID-26（微信支付-heatAI）  ）/9
             *  不会因退款而变化
             *  自收款=会员储值payc8
             *  积分抵现=会员积分payc7
             *  以上为会员储值及积分储值消费
             *  电子代金券=会员代金卷
             *  菜品券=会员会员菜品券
             * 
             *  上欠金额=实收-（自收款+招零+超额+积分抵现+电子代金券总和+菜品券总和） 如果上欠金额不等于0并且不为负数则显示上欠金额，否则以下申明情况显示超额
             *  如果上欠金额等于0或为负数
             *  超额小于0的情况下显示自收款，说明界面增加现金支付自收款打印
             *  超额大于0的情况下有可能无现金支付（纯会员卡）也无现金支付自收款（不收现金，要开根据情况开发票|后台打印结算单小票）如果负数显示为0
             *  结算单小票自收款和超额显示自收款即可
             *  小计计算包含如下：实收金额=消费金额+停车费+包房费+服务费+会员价+会员折扣+菜品优惠
                */

            #endregion

            try
            {
                // Every running total is reset to zero before the panels are walked, so each call
                // recomputes everything from the current panels. listMemCard is also rebuilt here
                // with the card numbers of the member-card panels.
                WriteLog("Change()");
                dFuKuanJE = 0.00;
                dQuanJE = 0.00;
                dCash = 0.00;
                dCouponJe = 0.00;
                dMONEY = 0.00;
                dNoConsume = 0.00;
                UsedAlipayprice = 0.00;
                UsedMembercouponsprice = 0.00;
                UsedMemberintegralprice = 0.00;
                UsedMembercouponsOriginalprice = 0.00;
                UsedCouponsprice = 0.00;
                UsedPapercouponsprice = 0.00;
                listMemCard = new List<string>();
                // For each panel the amount goes into dFuKuanJE, and the coupon-like parts are
                // capped against enableCouponPrice. A limit of -1 skips the capping for that
                // source.
                foreach (var obj in payMethodWrap.Children)
                {
                    if (obj is PayMethodResultPanel)//付款方式
                    {
                        PayMethodResultPanel paymentResult = obj as PayMethodResultPanel;
                        // PayAmount counts toward the total paid for every PayMethodResultPanel,
                        // whatever its type, before any type check.
                        double PayAmount = paymentResult.PayAmount;//付款金额
                        //记录结算总额
                        dFuKuanJE = dFuKuanJE + PayAmount;
                        // The log text is built from a resource format string with the method
                        // name, this amount and the running total as its three arguments.
                        WriteLog(string.Format(Application.Current.TryFindResource("str_Paymentmethod0amount1paid2").ToString(), paymentResult.PayMethodModel.pmname, PayAmount, dFuKuanJE));
                        // dMONEY adds only those payments whose pmtype is in
                        // FastFoodClass.MoneysPmtypeArray.
                        if (FastFoodClass.MoneysPmtypeArray.Contains(paymentResult.PayMethodModel.pmtype))
                        {
                            dMONEY = dMONEY + paymentResult.PayAmount;
                        }
                        if (paymentResult.PayMethodModel.pmtype == PublicClass.MEMBERE_TYPE_ID)//如果是会员
                        {
                            // A member payment with pmid Pmid1002 counts fully in dCouponJe. The
                            // part added to UsedPapercouponsprice is at most enableCouponPrice
                            // minus getUsedCouponPrice(). For example, 50 minus 30 leaves room for
                            // 20, so a PayAmount of 40 adds 20.
                            if (membercouponsprice != -1 && paymentResult.PayMethodModel.pmid == PublicClass.Pmid1002)//如果是抵扣券
                            {
                                dCouponJe += PayAmount;
                                double tmphadPrice = getUsedCouponPrice();
                                if (tmphadPrice < membercouponsprice)
                                {
                                    if (PayAmount > enableCouponPrice - tmphadPrice)
                                    {
                                        UsedPapercouponsprice += enableCouponPrice - tmphadPrice;
                                    }
                                    else
                                    {
                                        UsedPapercouponsprice += PayAmount;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A voucher-type payment always adds its full amount to dQuanJE. It
                            // adds to dCouponJe and to the capped UsedPapercouponsprice only when
                            // papercouponsprice is not -1.
                            if (paymentResult.PayMethodModel.pmtype == PublicClass.DAIJINQUAN_TYPE_ID)//如果是代金券
                            {
                                if (papercouponsprice != -1)//如果是抵扣券
                                {
                                    double tmphadPrice = getUsedCouponPrice();
                                    if (tmphadPrice < papercouponsprice)
                                    {
                                        if (paymentResult.PayAmount > enableCouponPrice - tmphadPrice)
                                        {
                                            UsedPapercouponsprice += enableCouponPrice - tmphadPrice;
                                        }
                                        else
                                        {
                                            UsedPapercouponsprice += paymentResult.PayAmount;
                                        }
                                    }
                                    dCouponJe += PayAmount;
                                }
                                this.dQuanJE += PayAmount;
                            }
                            else if (paymentResult.PayMethodModel.pmtype == PublicClass.CASH_PAYMENT_TYPE_ID)//如果是现金
                            {
                                // Cash payments add to dCash. The panel's "txtCASH" TextBlock is
                                // looked up in its name scope and kept in the txtCASH field for
                                // the change calculation further down.
                                dCash += PayAmount;
                                try
                                {
                                    // txtCASH is only assigned here and this method never clears
                                    // it, so a TextBlock found on an earlier call stays set. Any
                                    // exception from the lookup is swallowed.
                                    System.Windows.Controls.TextBlock txtCASHS = (paymentResult as System.Windows.FrameworkElement).FindName("txtCASH") as System.Windows.Controls.TextBlock;
                                    if (txtCASHS != null)
                                    {
                                        txtCASH = txtCASHS;
                                    }
                                    EXISTS_XINJIN = true;
                                }
                                catch (Exception)
                                {
                                }

                            }
                            else if (paymentResult.PayMethodModel.pmtype == PublicClass.QITAQUAN_TYPE_ID)//其他券判断处理
                            {
                                // Other-coupon payments are handed to getInitUse4. Only
                                // UsedCouponsprice, UsedTiktokcouponsprice and dCouponJe are
                                // passed by ref and can be changed by it, while the other Used
                                // values go in as copies.
                                getInitUse4(UsedAlipayprice, ref UsedCouponsprice, UsedMembercouponsprice, UsedMemberintegralprice, UsedPapercouponsprice, ref UsedTiktokcouponsprice, ref dCouponJe, paymentResult.PayMethodModel.pmid, paymentResult.PayAmount);
                            }
                            else if (paymentResult.PayMethodModel.pmtype == PublicClass.MOBILE_TYPE_ID && (paymentResult.PayMethodModel.pmid == 1 || paymentResult.PayMethodModel.pmid == 9))//如果是支付宝
                            {
                                // Mobile payments with pmid 1 or 9 only add to UsedAlipayprice,
                                // capped at the remaining enableCouponPrice room, and do not count
                                // in dCouponJe. Other mobile pmids add to no coupon total.
                                if (alipayprice != -1)//如果是支付宝
                                {
                                    double tmphadPrice = getUsedCouponPrice();
                                    if (tmphadPrice < alipayprice)
                                    {
                                        if (paymentResult.PayAmount > enableCouponPrice - tmphadPrice)
                                        {
                                            UsedAlipayprice += enableCouponPrice - tmphadPrice;
                                        }
                                        else
                                        {
                                            UsedAlipayprice += paymentResult.PayAmount;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (obj is MemberCardPayResultPanel)//会员卡支付
                    {
                        MemberCardPayResultPanel memberCardPaymentResult = obj as MemberCardPayResultPanel;
                        // A member-card panel counts PayMoney toward the total paid. Its
                        // CashForBalance plus CashForCredit go into dMONEY.
                        listMemCard.Add(memberCardPaymentResult.PaySuccessfulResultInfo.CardNumber);
                        //记录结算总额
                        dFuKuanJE = dFuKuanJE + memberCardPaymentResult.PaySuccessfulResultInfo.PayMoney;
                        WriteLog(string.Format(Application.Current.TryFindResource("str_Paymentmember0amount1paid2").ToString(), memberCardPaymentResult.PaySuccessfulResultInfo.CardNumber, memberCardPaymentResult.PaySuccessfulResultInfo.PayMoney, dFuKuanJE));
                        dMONEY += memberCardPaymentResult.PaySuccessfulResultInfo.CashForBalance + memberCardPaymentResult.PaySuccessfulResultInfo.CashForCredit;
                        // Points cash (CashForCredit) joins dCouponJe when memberintegralprice is
                        // not -1. Its capped share goes to UsedMemberintegralprice.
                        if (memberintegralprice != -1)//如果有会员积分
                        {
                            dCouponJe += memberCardPaymentResult.PaySuccessfulResultInfo.CashForCredit;//积分抵现
                            double tmphadPrice = getUsedCouponPrice();
                            if (tmphadPrice < memberintegralprice)
                            {
                                if (memberCardPaymentResult.PaySuccessfulResultInfo.CashForCredit > enableCouponPrice - tmphadPrice)
                                {
                                    UsedMemberintegralprice += enableCouponPrice - tmphadPrice;
                                }
                                else
                                {
                                    UsedMemberintegralprice += memberCardPaymentResult.PaySuccessfulResultInfo.CashForCredit;
                                }
                            }

                        }
                        // Member coupons (CashForCoupons) are gated on membercouponsprice, and
                        // their capped share goes to UsedPapercouponsprice, the same total the
                        // paper vouchers use.
                        if (membercouponsprice != -1)//如果是会员会员月畅想抵扣券(代金券)
                        {
                            dCouponJe += memberCardPaymentResult.PaySuccessfulResultInfo.CashForCoupons;
                            double tmphadPrice = getUsedCouponPrice();
                            if (tmphadPrice < membercouponsprice)
                            {
                                if (memberCardPaymentResult.PaySuccessfulResultInfo.CashForCoupons > enableCouponPrice - tmphadPrice)
                                {
                                    UsedPapercouponsprice += enableCouponPrice - tmphadPrice;
                                }
                                else
                                {
                                    UsedPapercouponsprice += memberCardPaymentResult.PaySuccessfulResultInfo.CashForCoupons;
                                }
                            }
                        }
                        // Dish coupons are gated on enableCouponPrice itself. The uncapped amount
                        // is also kept in UsedMembercouponsOriginalprice, which the dNoConsume
                        // formula below uses when the dish coupons reached the full cap.
                        if (enableCouponPrice != -1)//如果是会员会员菜品券
                        {
                            dCouponJe += memberCardPaymentResult.PaySuccessfulResultInfo.CashForDishesCouponsEnable;
                            UsedMembercouponsOriginalprice += memberCardPaymentResult.PaySuccessfulResultInfo.CashForDishesCouponsEnable;
                            double tmphadPrice = getUsedCouponPrice();
                            if (tmphadPrice < enableCouponPrice)
                            {
                                if (memberCardPaymentResult.PaySuccessfulResultInfo.CashForDishesCouponsEnable > enableCouponPrice - tmphadPrice)
                                {
                                    UsedMembercouponsprice += enableCouponPrice - tmphadPrice;
                                }
                                else
                                {
                                    UsedMembercouponsprice += memberCardPaymentResult.PaySuccessfulResultInfo.CashForDishesCouponsEnable;
                                }
                            }
                        }
                    }
                }
                // The log markers Change()-1 to Change()-4 show how far the method got before an
                // exception reached the outer catch.
                WriteLog("Change()-1");
                // dShiShouJE is the consumption amount. It stays 0 when the textbox is blank or
                // its text does not parse, because TryParse then writes 0.
                dShiShouJE = 0d;
                double dXJXF = dCash;

                // A blank consumption box skips all outstanding, overpayment and change work and
                // zeroes the two labels in the else branch at the end.
                if (Txtbtotalconsume.Text.ToString().Trim().Length > 0)//如果消费金额不为空
                {
                    if (double.TryParse(Txtbtotalconsume.Text.ToString().Trim(), out dShiShouJE))
                    {
                        dShangQianJE = 0;
                        double hadPrice;
                        // hadPrice is the used coupon amount from getUsedCouponPrice(), capped at
                        // enableCouponPrice unless that limit is -1. For example, 70 used with a
                        // cap of 50 gives 50.
                        double tmphadPrice = getUsedCouponPrice();
                        if (enableCouponPrice == -1)
                        {
                            hadPrice = tmphadPrice;
                        }
                        else
                        {
                            if (tmphadPrice > enableCouponPrice)
                            {
                                hadPrice = enableCouponPrice;
                            }
                            else
                            {
                                hadPrice = tmphadPrice;
                            }
                        }

                        try
                        {
                            // With threepartydiscount == 1, each discount allowance is -1 when its
                            // source limit is -1, otherwise enableCouponPrice minus hadPrice; for
                            // example 50 and 20 give 30. In the other branch
                            // membercouponspriceYouhuiMoney is not touched and keeps its earlier
                            // value.
                            if (Public.threepartydiscount == 1)//小于要加上优惠付款的使用优惠金额
                            {
                                if (papercouponsprice == -1)
                                {
                                    youhuiMoney = -1;
                                }
                                else
                                {
                                    youhuiMoney = hadPrice == 0 ? enableCouponPrice : (enableCouponPrice - hadPrice);
                                }
                                if (couponsprice == -1)
                                {
                                    couponspriceYouhuiMoney = -1;
                                }
                                else
                                {
                                    couponspriceYouhuiMoney = hadPrice == 0 ? enableCouponPrice : (enableCouponPrice - hadPrice);
                                }
                                if (membercouponsprice == -1)
                                {
                                    membercouponspriceYouhuiMoney = -1;
                                }
                                else
                                {
                                    membercouponspriceYouhuiMoney = hadPrice == 0 ? enableCouponPrice : (enableCouponPrice - hadPrice);
                                }
                                if (tiktokcouponsprice == -1)
                                {
                                    tiktokcouponspriceYouhuiMoney = -1;
                                }
                                else
                                {
                                    tiktokcouponspriceYouhuiMoney = hadPrice == 0 ? enableCouponPrice : (enableCouponPrice - hadPrice);
                                }
                            }
                            else
                            {
                                youhuiMoney = -1;
                                couponspriceYouhuiMoney = -1;
                                tiktokcouponspriceYouhuiMoney = -1;
                            }
                        }
                        catch (Exception)
                        {
                        }


                        //超额判断
                        dNoConsume = dCouponJe - (enableCouponPrice == UsedMembercouponsprice ? (UsedMembercouponsOriginalprice - UsedMembercouponsprice) : 0) - hadPrice;//没有消费的金额
                        // dNoConsume is the coupon money that does not count toward the bill:
                        // dCouponJe less hadPrice, and less the dish-coupon overflow when those
                        // coupons hit the cap. For example, consumption 100, paid 120 with 60 in
                        // coupons and hadPrice 50 gives 10, so the outstanding amount is 100 - 120
                        // + 10 = -10, clamped to 0.
                        if (dNoConsume > 0)
                        {
                            dShangQianJE = System.Math.Round(dShiShouJE - dFuKuanJE + dNoConsume, 2, MidpointRounding.AwayFromZero);
                        }
                        else
                        {
                            dNoConsume = 0;
                            dShangQianJE = System.Math.Round(dShiShouJE - dFuKuanJE, 2, MidpointRounding.AwayFromZero);
                        }
                        if (dShangQianJE <= 0)
                        {
                            dShangQianJE = 0;
                        }

                        //显示上欠金额
                        spSurplus.Background = new SolidColorBrush(color1FAE92);
                        // The outstanding amount is always shown first in colour color1FAE92. The
                        // overpayment block below replaces the text and colour when the bill is
                        // fully paid.
                        ImgDown.Background = new SolidColorBrush(color1FAE92);
                        lblOutstandinContent.Content = Application.Current.TryFindResource("str_Outstandingamount").ToString();
                        lbSurplus.Content = dShangQianJE.ToString("0.00");

                    }
                    else
                    {
                        try
                        {
                            // When the consumption text does not parse, only a log line is
                            // written. dShangQianJE keeps its previous value, and the overpayment
                            // and change code below still runs with dShiShouJE at 0.
                            WriteLog(string.Format("Txtbtotalconsume:Nothing"));
                        }
                        catch (Exception)
                        {
                        }
                    }

                    //计算招零金额
                    dZhaoLing = 0;
                    // The overpayment is taken from the paid total less the uncounted coupon
                    // money. The check uses values rounded to 2 places, so a difference smaller
                    // than half a cent gives no overpayment.
                    dChaoE = 0d;
                    if (System.Math.Round(dFuKuanJE, 2, MidpointRounding.AwayFromZero) > System.Math.Round(dShiShouJE, 2, MidpointRounding.AwayFromZero))//支付大于消费,减去会员才是超出金额
                    {
                        // Worked example: paid 120, dNoConsume 10, consumption 100 give dChaoE 10.
                        dChaoE = System.Math.Round(dFuKuanJE - dNoConsume - dShiShouJE, 2, MidpointRounding.AwayFromZero);
                    }
                    // The overpayment label appears only when nothing is outstanding, and it shows
                    // dChaoE plus dNoConsume. In the example that is 20, which is the paid total
                    // minus the consumption.
                    if (System.Math.Round(dChaoE + dNoConsume, 2, MidpointRounding.AwayFromZero) > 0 && dShangQianJE <= 0)//上欠为0(负数显示0,则显示超出)才显示超额
                    {
                        lblOutstandinContent.Content = Application.Current.TryFindResource("str_Overpayment").ToString();
                        spSurplus.Background = new SolidColorBrush(colorfd6d52);
                        ImgDown.Background = new SolidColorBrush(colorfd6d52);
                        lbSurplus.Content = System.Math.Round(dChaoE + dNoConsume, 2, MidpointRounding.AwayFromZero).ToString("0.00");
                    }
                    if (txtCASH != null)//付款方式有现金
                    {
                        // The cash TextBlock is expected to sit directly in a Grid inside a
                        // PayMethodResultPanel; any other layout makes cashPanel null and the code below
                        // throws.
                        var cashGrid = txtCASH.Parent as System.Windows.Controls.Grid;
                        // cashPanel is used only at the end, to set StoredPay for the cash panel.
                        var cashPanel = cashGrid.Parent as PayMethodResultPanel;

                        // The cash amount is read again from the cash TextBlock and replaces the
                        // dCash value that dXJXF started with. A blank text only zeroes the change
                        // label.
                        if (txtCASH.Text.Trim().Length > 0)//如果现金金额大于0
                        {
                            if (double.TryParse(txtCASH.Text.Trim(), out dXJXF))
                            {
                                //计算找零金额
                                if (dFuKuanJE > dShiShouJE)//已付款总金额大于消费总金额
                                {
                                    // Change is the amount paid over the bill, less the uncounted
                                    // coupons, clamped between 0 and the cash given. For example,
                                    // paid 120, dNoConsume 10, consumption 100 and cash 5 give 10,
                                    // limited to 5. This comparison uses unrounded values, unlike
                                    // the overpayment check above.
                                    dZhaoLing = System.Math.Round(dFuKuanJE - dNoConsume - dShiShouJE, 2, MidpointRounding.AwayFromZero);
                                    if (dZhaoLing < 0)
                                    {
                                        dZhaoLing = 0;
                                    }
                                    if (dZhaoLing > dXJXF)//如果招零金额大于现金金额
                                    {
                                        dZhaoLing = dXJXF;
                                    }
                                    // The change label is written only when nothing is
                                    // outstanding, and then spZHAOLINGOrspSurplus is called with
                                    // false. The branches where too little was paid reset the
                                    // label to 0.00 and pass true.
                                    if (dShangQianJE <= 0)//如果上欠为金额小于0
                                    {
                                        lbZHAOLING.Content = dZhaoLing.ToString("0.00");
                                        spZHAOLINGOrspSurplus(false);
                                    }
                                }
                                else//已付款总金额小于消费总金额
                                {
                                    lbZHAOLING.Content = "0.00";
                                    spZHAOLINGOrspSurplus(true);
                                }
                            }
                            else
                            {
                                lbZHAOLING.Content = "0.00";
                                spZHAOLINGOrspSurplus(true);
                            }
                        }
                        else
                        {
                            lbZHAOLING.Content = "0.00";
                        }
                        // StoredPay is stored in hundredths as an integer. For pmtype 1 it is
                        // (PayAmount - change) times shishoupercent/100, rounded to 4 places, then
                        // rounded to 2 places and multiplied by 100. For example, (120 - 20) ×
                        // 0.80 = 80 gives 8000.
                        if (cashPanel.PayMethodModel.pmtype == 1)
                        {
                            cashPanel.StoredPay = Convert.ToInt32(System.Math.Round((cashPanel.PayAmount - dZhaoLing) * System.Math.Round(cashPanel.PayMethodModel.shishoupercent / 100.00, 4, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero) * 100);
                        }
                        else
                        {
                            if (cashPanel.PayMethodModel.shishoutype == 1)
                            {
                                // With shishoutype 1, shishoupercent is used as a fixed amount,
                                // rounded to 2 places and scaled by 100. For example, 12.5 gives
                                // 1250, whatever PayAmount is.
                                cashPanel.StoredPay = Convert.ToInt32(System.Math.Round(System.Math.Round(cashPanel.PayMethodModel.shishoupercent, 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero) * 100);
                            }
                            else
                            {
                                //折算金额=交易金额*多倍积分规则折算百分比
                                cashPanel.StoredPay = Convert.ToInt32(System.Math.Round(cashPanel.PayAmount * System.Math.Round(cashPanel.PayMethodModel.shishoupercent / 100.00, 4, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero) * 100);
                            }
                        }
                    }
                }
                else
                {
                    // With no consumption amount, only the change and surplus labels are zeroed.
                    // None of the other results from above are recomputed.
                    if (spZHAOLING != null)
                    {
                        lbZHAOLING.Content = "0.00";
                    }
                    lbSurplus.Content = "0.00";
                }
                WriteLog("Change()-2");
                // The outstanding amount is published on the shared static model, where other code
                // that reads FuPinggetMenuByTableModel can see it.
                PelvaVia.Catering.Models.Requests.setRequestsClass.FuPinggetMenuByTableModel.ShangQianJe = dShangQianJE;
                try
                {
                    // The three allowances are limited to the outstanding amount: a -1 becomes
                    // dShangQianJE, and a larger value is cut down to it. For example, 30 with 12
                    // outstanding becomes 12. membercouponspriceYouhuiMoney is not limited here.
                    if (youhuiMoney == -1)
                    {
                        youhuiMoney = dShangQianJE;
                    }
                    else
                    {
                        if (youhuiMoney > dShangQianJE)
                        {
                            youhuiMoney = dShangQianJE;
                        }
                    }
                    if (couponspriceYouhuiMoney == -1)
                    {
                        couponspriceYouhuiMoney = dShangQianJE;
                    }
                    else
                    {
                        if (couponspriceYouhuiMoney > dShangQianJE)
                        {
                            couponspriceYouhuiMoney = dShangQianJE;
                        }
                    }
                    if (tiktokcouponspriceYouhuiMoney == -1)
                    {
                        tiktokcouponspriceYouhuiMoney = dShangQianJE;
                    }
                    else
                    {
                        if (tiktokcouponspriceYouhuiMoney > dShangQianJE)
                        {
                            tiktokcouponspriceYouhuiMoney = dShangQianJE;
                        }
                    }
                }
                catch (Exception)
                {
                }
                WriteLog("Change()-3");

                // BeginInvoke queues UpdateStatement at Normal priority instead of calling it
                // directly, so it runs after Change() returns and sees the final dChaoE.
                try
                {
                    //更新结算单及付款方式
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => { UpdateStatement(); }));
                }
                catch (Exception)
                {
                }
                WriteLog("Change()-4");
            }
            catch (Exception ee)
            {
                // Any failure in the calculation is only logged. Fields and labels set before the
                // exception keep their new values.
                WriteLog("change出错" + ee.Message + ee.StackTrace + ee.InnerException);
            }
        }

        #region 数字键盘单击事件
        /// <summary>
        /// 数字键盘单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Keyboard1_NumClick(object sender, CalculatorArgs e)
        {
            try
            {

                // Each key press acts on the element that has keyboard focus at that moment.
                // Anything other than a plain TextBox is ignored.
                GotFocusedTextBox();//获得焦点的TextBox
                if (this.currentTxt == null) return;
                // index and selectedStr are taken before the text changes, because assigning Text
                // below resets the caret and the caret is placed again from these values.
                int index = currentTxt.SelectionStart;
                string selectedStr = currentTxt.SelectedText;
                var editedText = currentTxt.Text;
                switch (e.KeyType)
                {
                    case CalculatorKeyType.Num:
                        // With a selection, the digits are inserted at its start and then the
                        // selected characters just after them are removed. For example, "12345"
                        // with "23" selected and key "9" becomes "192345", then "1945".
                        if (selectedStr.Length > 0)//选中
                        {
                            editedText = editedText.Insert(currentTxt.SelectionStart, e.Num);
                            editedText = editedText.Remove(currentTxt.SelectionStart + e.Num.Length, currentTxt.SelectionLength);
                        }
                        else
                        {
                            editedText = editedText.Insert(currentTxt.SelectionStart, e.Num);
                        }

                        break;
                    case CalculatorKeyType.Delete:
                        if (editedText.Length > 0)
                        {
                            // Delete removes the selection if there is one, otherwise the
                            // character before the caret. With the caret at position 0 and nothing
                            // selected, the text is left unchanged.
                            if (selectedStr.Length > 0)//选中
                            {
                                editedText = editedText.Remove(currentTxt.SelectionStart, currentTxt.SelectionLength);
                            }
                            else if (index > 0)
                            {
                                editedText = editedText.Remove(index - 1, 1);
                            }
                        }
                        break;
                    case CalculatorKeyType.Point:
                        // The decimal point is always appended at the end of the text, wherever
                        // the caret is.
                        editedText += ".";
                        break;
                    default:
                        break;
                }

                // The caret is placed after the new text is assigned: at the selection start or
                // one back after Delete, at the end after a point, and after the inserted digits
                // otherwise. For example, "1945" with key "9" puts the caret at 2.
                currentTxt.Text = editedText;
                if (e.KeyType == CalculatorKeyType.Delete && editedText.Length > 0)
                {
                    if (selectedStr.Length > 0)
                    {
                        currentTxt.SelectionStart = index;
                    }
                    else
                    {
                        currentTxt.SelectionStart = (index == 0 ? 0 : (index - 1));
                    }
                }
                else if (e.KeyType == CalculatorKeyType.Point)
                {
                    currentTxt.SelectionStart = editedText.Length;
                }
                else
                {
                    currentTxt.SelectionStart = index + e.Num.Length;
                }
            }
            catch (Exception ee)
            {
                WriteLog("keyboard1_NumClick出错" + ee.Message + ee.StackTrace + ee.InnerException);
            }
        }
        #endregion
        #region 显示消息窗口
        /// <summary>
        /// 显示消息窗口
        /// </summary> 
        /// <param name="title">标题</param>
        /// <param name="content">内容</param>
        /// <param name="btn">按钮</param>
        /// <param name="isAutoClose">是否自动关闭</param>
        /// <returns>返回消息窗口结果</returns>
        private bool ShowMessageWindow(string title, string content, MsgBoxButton btn, bool isAutoClose)
        {
            // With isAutoClose set, an MsgBoxWait dialog opens with the fixed system-note title.
            // The title and btn arguments are not passed to it.
            if (isAutoClose)
            {
                WriteLog("打开MsgBoxWait窗口");
                MsgBoxWait msgBoxWait = new MsgBoxWait(Application.Current.TryFindResource("str_Systemnote").ToString(), content);
                msgBoxWait.Owner = this;
                msgBoxWait.ShowInTaskbar = false;
                return (bool)msgBoxWait.ShowDialog();
            }
            else
            {
                WriteLog("打开MsgBoxWaitMsgBox窗口");
                // Otherwise a modal MsgBox is opened with the given title, content and button set,
                // owned by this window and kept off the taskbar. Its dialog result is returned as
                // a bool.
                MsgBox msgBox = new MsgBox(title, content, btn, 0);
                msgBox.Owner = this;
                msgBox.ShowInTaskbar = false;
                return (bool)msgBox.ShowDialog();
            }
        }
        /// <summary>
        /// 显示消息窗口
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="content">内容</param>
        /// <param name="isAutoClose">是否自动关闭</param>
        /// <returns>返回消息窗口结果</returns>
        private bool ShowMessageWindow(string title, string content, bool isAutoClose)
        {
            // This overload defaults the button set to OK.
            return ShowMessageWindow(title, content, MsgBoxButton.OK, isAutoClose);

        }
        /// <summary>
        /// 显示消息窗口
        /// </summary>
        /// <param name="content">内容</param>
        /// <param name="isAutoClose">是否自动关闭</param>
        /// <returns>返回消息窗口结果</returns>
        private bool ShowMessageWindow(string content, bool isAutoClose)
        {
            // This overload uses the system-note resource as the title and then goes through the
            // three-argument overload.
            return ShowMessageWindow(Application.Current.TryFindResource("str_Systemnote").ToString(), content, isAutoClose);
        }

        /// <summary>
        /// 显示消息窗口
        /// </summary>
        /// <param name="content">内容</param>
        /// <returns>返回消息窗口结果</returns>
        private bool ShowMessageWindow(string content)
        {
            // This overload calls the full overload directly with an OK button and isAutoClose
            // false, so it always shows a MsgBox and never MsgBoxWait.
            return ShowMessageWindow(Application.Current.TryFindResource("str_Systemnote").ToString(), content, MsgBoxButton.OK, false);
        }


        #endregion
    }
}
