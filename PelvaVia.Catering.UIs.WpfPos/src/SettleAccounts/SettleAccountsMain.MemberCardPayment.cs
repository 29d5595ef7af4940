/*
 * Handles member-card payment inside the settlement window: it reacts to discount changes, takes
 * the member pay window's result, removes a member payment panel, and leaves the window. These
 * methods share window state, chiefly the bill model SAM_MenuModel, the used-coupon list
 * UsedCqpList, the current and saved discount schemes (activity, oldActivityInfo),
 * FirstCardCouponExp, and the isOpenDelCouponReminder and IsCanBack flags. Most paths end by
 * reloading the bill through Api.GetMenuByTable and then running the same refresh steps: set the
 * receivable label, SattxtReceiptsText, ThreePartyDiscountVoid, push the bill to the auxiliary
 * screen, and call Change. Requests with an empty member grade and number reload the bill without
 * member pricing.
 */
using SimpleReminder = PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.Service.Member;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.FastFood;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    /// <summary>
    /// SettleAccountsMain.xaml 的交互逻辑
    /// </summary>
    public partial class SettleAccountsMain : Window, IPluginHost
    {
        #region 支付窗口操作

        /// <summary>
        /// 关闭会员 窗口
        /// </summary>
        /// <param name="PayWindowTmp"></param>
        private void ClosePayWindowVoid(PayWindow PayWindowTmp)
        {
            // Any exception from Close is swallowed, so a window that is already closed or cannot
            // close never breaks the caller's flow.
            try
            {
                PayWindowTmp.Close();
            }
            catch (Exception)
            {
            }
        }

        // 修改折扣
        private void CRM_OnDiscountChanged(object sender, DiscountChangedEventArgs e)
        {
            // A null or empty list leaves the bill, labels and scheme untouched. Otherwise only
            // the first element is used as the new bill.
            if (e.GetMenuByTableModelList == null || e.GetMenuByTableModelList.Count <= 0)
            {
                return;
            }

            // A pending QR pay order is cancelled only when the discount scheme id really changes.
            // Picking the same scheme again keeps it.
            if (SAM_MenuModel.discountid != e.GetMenuByTableModelList[0].discountid)
            {
                QrpayorderCancelVoid();
            }

            SAM_MenuModel = e.GetMenuByTableModelList[0];
            // The receivable is totalconsume plus deposit_amount only while syj is visible and
            // checked. For example, 88.5 with a deposit of 20 shows "108.50", and with syj
            // unchecked it shows "88.50".
            lbReceivable.Content =
                (SAM_MenuModel.totalconsume + ((syj.Visibility == Visibility.Visible && Convert.ToBoolean(syj.IsChecked)) ? deposit_amount : 0)).ToString("0.00");

            WriteLog(string.Format("totalconsume={0}抹零handlechangeamount={1}",
                SAM_MenuModel.totalconsume,
                SAM_MenuModel.handlechangeamount
                ));

            // _isCheckCoupon stays false while the receipts text, its change handler and the
            // third-party discount step run, and it is set back to true afterwards. Anything
            // reading the flag during these calls sees false.
            _isCheckCoupon = false;
            SattxtReceiptsText();
            // The text-changed handler is called directly with null sender and args, so that
            // handler must accept nulls.
            txtReceipts_TextChanged(null, null);
            
            ThreePartyDiscountVoid(e.GetMenuByTableModelList[0]);

            // The receipts text is set a second time so that it reflects the bill after
            // ThreePartyDiscountVoid has run.
            SattxtReceiptsText();

            _isCheckCoupon = true;

            WriteLog("this.SAM_MenuModel.totalconsume" + SAM_MenuModel.totalconsume + "handlechangeamount:"
                + SAM_MenuModel.handlechangeamount
                );
            AuxiliaryScreenClass.SetFuPingBillDetail(e.GetMenuByTableModelList[0], 3, (syj.Visibility == Visibility.Visible && Convert.ToBoolean(syj.IsChecked)) ? 1 : 0);
            // The chosen scheme is copied into activity so that later bill requests built from it,
            // such as in CRM1002802CloseGetMenuByTable, send this discount id and type.
            activity.activityId = e.GetMenuByTableModelList[0].discountid;
            activity.activityType = e.GetMenuByTableModelList[0].dstype;
            activity.activityName = e.GetMenuByTableModelList[0].discountname;
            activity.mutualpmid = e.GetMenuByTableModelList[0].mutualpmid;

            // Passes false, unlike the member-payment paths, which call Change(true) after a bill
            // reload.
            Change(false);
        }

        /// <summary>
        /// 会员卡支付窗口返回结果
        /// </summary> 
        private void CRM_PayWindowSuccessful(object sender, PaySuccessfulEventArgs e)
        {
            // Kept false for the whole handler. It is set back to true at the end, after the
            // catch, and also before the early return taken when locking the member fails.
            isOpenDelCouponReminder = false;
            //在点击支付窗口成功的关闭按钮后，把这个值设置为 false
            try
            {
                // Stored before branching, so the window knows afterwards whether the pay window
                // was cancelled.
                PaySuccessfulResultIsCancel = e.PaySuccessfulResult.IsCancel;

                if (!e.PaySuccessfulResult.IsCancel)
                {
                    // LockMember is only called when the card paid a positive amount or coupons
                    // were used, because of short-circuit evaluation. If all four amounts are 0
                    // and cpqList is empty, no lock is tried and payment handling goes on.
                    if ((e.PaySuccessfulResult.CashForCredit + e.PaySuccessfulResult.CashForCoupons + e.PaySuccessfulResult.CashForBalance + e.PaySuccessfulResult.CashForDishesCoupons > 0
                            || (e.PaySuccessfulResult.cpqList != null && e.PaySuccessfulResult.cpqList.Count > 0))
                            && !LockMember(e.PaySuccessfulResult)
                       )
                    {

                        #region 锁定会员失败则还原方案并刷新桌台明细
                        // Clones the saved scheme so that later edits to activity do not change
                        // the saved snapshot.
                        activity = oldActivityInfo.Clone() as ActivityInfo;

                        // Builds a bill reload with no member, scheme 0 and member price type 0,
                        // keeping only the coupons already used and any card expansion discount.
                        AlreadyOrderRequestClass requestInfo = new AlreadyOrderRequestClass();
                        requestInfo.membergrade = "";
                        requestInfo.memberno = "";
                        requestInfo.type = 1;
                        requestInfo.tableno = TableNo;
                        requestInfo.dsid = 0;
                        requestInfo.dstype = 0;
                        // couponsused is set only for a non-empty list. Otherwise the request
                        // keeps its default value.
                        if (UsedCqpList != null && UsedCqpList.Count > 0)
                        {
                            requestInfo.couponsused = UsedCqpList;
                        }
                        requestInfo.memberpricetype = 0;
                        if (FirstCardCouponExp != null)
                        {
                            requestInfo.expanddiscount = FirstCardCouponExp.ExpandDiscount;
                            requestInfo.expanddishs = FirstCardCouponExp.ExpandDishes;
                            // Only the first coupon id is sent, so CouponIds must hold at least
                            // one entry whenever FirstCardCouponExp is set.
                            requestInfo.expandid = FirstCardCouponExp.CouponIds[0];
                            requestInfo.expandtempletid = FirstCardCouponExp.TemplateId;
                            requestInfo.expandscope = FirstCardCouponExp.expandscope;
                        }
                        else
                        {
                            requestInfo.expanddiscount = 0;
                            requestInfo.expandid = null;
                            requestInfo.expandscope = 0;
                        }

                        string PrintPMReturnMsg;
                        string error_msg;
                        // The first element of the returned list becomes the new bill model,
                        // replacing the previous one before the null check.
                        this.SAM_MenuModel = Api.GetMenuByTable(requestInfo, out PrintPMReturnMsg, out error_msg)[0];

                        if (this.SAM_MenuModel != null)
                        {
                            this.lbReceivable.Content =
                            (SAM_MenuModel.totalconsume + ((syj.Visibility == Visibility.Visible && Convert.ToBoolean(syj.IsChecked)) ? deposit_amount : 0)).ToString("0.00");
                            SattxtReceiptsText();
                            ThreePartyDiscountVoid(this.SAM_MenuModel);
                            AuxiliaryScreenClass.SetFuPingBillDetail(this.SAM_MenuModel, 3, (syj.Visibility == Visibility.Visible && Convert.ToBoolean(syj.IsChecked)) ? 1 : 0);
                            Change(true);
                        }

                        // This return skips the final assignment after the catch, so the reminder
                        // flag is restored here.
                        isOpenDelCouponReminder = true;
                        return;
                        #endregion
                    }
                    // Any positive member amount cancels a pending QR pay order, so the two
                    // payments do not both stay open.
                    if (e.PaySuccessfulResult.CashForCoupons > 0 || e.PaySuccessfulResult.CashForBalance > 0 || e.PaySuccessfulResult.CashForDishesCoupons > 0 || e.PaySuccessfulResult.CashForCredit > 0)
                    {
                        QrpayorderCancelVoid();
                    }

                    // Collects the payment-method ids for this member payment. They are stored on
                    // the result and later passed to CannelPayment when the panel is closed.
                    List<int> memberPmidList = new List<int>();

                    //判断支付方式是会员卡的哪一种;判断规则：IsStoreCard不是0，就是储值卡，如果不是储值卡，判断其他的几种，如果都大于0，自然会相加所有。
                    if (e.PaySuccessfulResult.IsStoreCard == 0)
                    {
                        #region 非储值卡支付方式（优惠券，储值余额，菜品券，信用消费）

                        // Each positive amount adds its own id. For example, coupons 10 and
                        // balance 30 give [1002, 1003], while a store card (IsStoreCard not 0)
                        // always gives [27], whatever the amounts.
                        if (e.PaySuccessfulResult.CashForCoupons > 0)//优惠券支付
                        {
                            memberPmidList.Add(1002);
                        }

                        if (e.PaySuccessfulResult.CashForBalance > 0)//储值余额支付
                        {
                            memberPmidList.Add(1003);
                        }

                        if (e.PaySuccessfulResult.CashForDishesCoupons > 0)//菜品券抵扣
                        {
                            memberPmidList.Add(802);
                        }

                        if (e.PaySuccessfulResult.CashForCredit > 0)//信用消费
                        {
                            memberPmidList.Add(1001);
                        }

                        #endregion
                    }
                    else//储值卡支付
                    {
                        memberPmidList.Add(27);
                    }
                    // Attached to the result so that PmrpCRM_CloseButtonClick can read it from the
                    // panel after the panel has been removed.
                    e.PaySuccessfulResult.memberPmidList = memberPmidList;

                    //等级调价方式对应的方法
                    if (e.PaySuccessfulResult.IsSelectAc == 1)
                    {
                        // Only when a price-adjustment scheme was selected do the card expansion
                        // coupon and the bill member grade take the card's values.
                        FirstCardCouponExp = e.PaySuccessfulResult.FirstCardCouponExp;

                        BasicsStaticInformationClass.BillMemberGrade = e.PaySuccessfulResult.MemberGrade;

                        // A yzorwsh value of 7 hides the charge label. Any other value shows it.
                        switch (Commons.Public.yzorwsh)
                        {
                            case 7:
                                this.lblChargeCollapsed();
                                break;
                            default:
                                this.lblChargeVisible();
                                break;
                        }
                    }

                    //将优惠券和菜品券的结果赋值为已使用过的券
                    if (e.PaySuccessfulResult.cpqList != null)
                    foreach (var item in e.PaySuccessfulResult.cpqList)
                    {
                        // Items are appended without a duplicate check. Closing the panel later
                        // removes one matching instance per item.
                        UsedCqpList.Add(item);
                    }

                    // sender must be a PayWindowSource. Any other sender throws here, and the
                    // catch below only logs the error.
                    e.PaySuccessfulResult.IsWeiXinGain = (sender as PayWindowSource).IsWeiXinGain;
                    //会员支付方式在右侧展示方法
                    MemberCardPayResultPanel mcprp = new MemberCardPayResultPanel(e.PaySuccessfulResult);
                    // Closing the panel unlocks the member and reloads the bill through
                    // PmrpCRM_CloseButtonClick.
                    mcprp.CloseButtonClick += new MemberCardPayResultPanel.CloseButtonClickHandler(PmrpCRM_CloseButtonClick);
                    mcprp.EditButtonClick += new EventHandler(PmrpCRM_EditButtonClick);
                    MemberCardPayResultPanelSetRemarkAndTime("", mcprp);
                    // The panel goes three positions before the end, so the last three children of
                    // the wrap panel stay last.
                    this.payMethodWrap.Children.Insert(this.payMethodWrap.Children.Count - 3, mcprp);
                    this.payMethodWrapScrollViewer.ScrollToBottom();

                    isMorePayFocused = false;
                    focusMorePayIndex = 0;
                    payAlert.Visibility = Visibility.Collapsed;
                    // -1 marks an active member payment. Removing the last member panel sets -2.
                    this.MemberPayValidResult = -1;

                    #region 预览（支付后立马更新桌台明细）

                    // Sends the bill id, card number and a JSON-serialized MemberModel built from
                    // the result, so the member side previews the deal right after payment.
                    new MemberService().DealPreviewParameter(
                            new {
                            bill_id = SAM_MenuModel.billid,
                            cno = e.PaySuccessfulResult.FirstCardNo,
                            bizContentString = Newtonsoft.Json.JsonConvert.SerializeObject(
                            new PelvaVia.Catering.Models.Member.MemberModel()
                            {
                                AcCashForDishesCoupons = e.PaySuccessfulResult.AcCashForDishesCoupons,
                                CardNumber = e.PaySuccessfulResult.CardNumber,
                                CashForBalance = e.PaySuccessfulResult.CashForBalance,
                                CashForCoupons = e.PaySuccessfulResult.CashForCoupons,
                                CashForCouponsStoredPay = e.PaySuccessfulResult.CashForCouponsStoredPay,
                                CashForCredit = e.PaySuccessfulResult.CashForCredit,
                                CashForDishesCoupons = e.PaySuccessfulResult.CashForDishesCoupons,
                                CashForDishesCouponsEnable = e.PaySuccessfulResult.CashForDishesCouponsEnable,
                                CashForDishesCouponsStoredPay = e.PaySuccessfulResult.CashForDishesCouponsStoredPay,
                                ChargeReturnCredit = e.PaySuccessfulResult.ChargeReturnCredit,
                                DealPreviewBizContent = e.PaySuccessfulResult.DealPreviewBizContent,
                                MemberFavorable = e.PaySuccessfulResult.MemberFavorable,
                                MemberGrade = e.PaySuccessfulResult.MemberGrade,
                                MemberGradeName = e.PaySuccessfulResult.MemberGradeName,
                                MemberName = e.PaySuccessfulResult.MemberName,
                                MemberPhone = e.PaySuccessfulResult.MemberPhone,
                                MemQcNo = e.PaySuccessfulResult.MemQcNo,
                                set_charge = e.PaySuccessfulResult.set_charge,
                                UseCouponList = e.PaySuccessfulResult.memberUseCouponList
                            })});
                    #endregion

                    #region   强制调用改价方法修改桌台 实付  和折扣 

                    // With a price-adjustment scheme selected, the reload carries the member
                    // grade, card number, current scheme, member price type and balance. Otherwise
                    // it reloads without member pricing but still forces the coupon save.
                    if (e.PaySuccessfulResult.IsSelectAc == 1)
                    {
                        PelvaVia.Catering.Models.Requests.AlreadyOrderRequestClass requestInfo = new PelvaVia.Catering.Models.Requests.AlreadyOrderRequestClass();
                        requestInfo.couponsusedsave = 1;//强制刷新调价
                        requestInfo.savetype = 1;//会员切换保存
                        //以下两个参数用于提交选择调价方案
                        requestInfo.membergrade = e.PaySuccessfulResult.MemberGrade;
                        requestInfo.memberno = e.PaySuccessfulResult.FirstCardNo;

                        requestInfo.type = 1;
                        requestInfo.tableno = TableNo;
                        // A scheme id of 0 is sent as -1, and other ids are sent unchanged.
                        requestInfo.dsid = activity.activityId == 0 ? -1 : activity.activityId;
                        requestInfo.dstype = activity.activityType;

                        if (UsedCqpList != null && UsedCqpList.Count > 0)
                        {
                            requestInfo.couponsused = UsedCqpList;
                        }
                        requestInfo.memberpricetype = e.PaySuccessfulResult.MemberPriceType;
                        requestInfo.reservebalance = e.PaySuccessfulResult.UserBalance;
                        if (FirstCardCouponExp != null)//会员赠菜
                        {
                            requestInfo.expanddiscount = FirstCardCouponExp.ExpandDiscount;
                            requestInfo.expanddishs = FirstCardCouponExp.ExpandDishes;
                            requestInfo.expandid = FirstCardCouponExp.CouponIds[0];
                            requestInfo.expandtempletid = FirstCardCouponExp.TemplateId;
                            requestInfo.expandscope = FirstCardCouponExp.expandscope;
                        }
                        else
                        {
                            requestInfo.expanddiscount = 0;
                            requestInfo.expandid = null;
                            requestInfo.expandscope = 0;
                        }  
                        string PrintPMReturnMsg;
                        string error_msg;
                        // After a successful reload, the saved scheme is updated with
                        // SetOldActvityModel and the payment is saved with SavePayment, after the
                        // UI refresh.
                        this.SAM_MenuModel = Api.GetMenuByTable(requestInfo, out PrintPMReturnMsg, out error_msg)[0];
                        if (this.SAM_MenuModel != null)
                        {
                            SetOldActvityModel();
                            this.lbReceivable.Content =
                                (SAM_MenuModel.totalconsume + ((syj.Visibility == Visibility.Visible && Convert.ToBoolean(syj.IsChecked)) ? deposit_amount : 0)).ToString("0.00");
                            SattxtReceiptsText();
                            ThreePartyDiscountVoid(this.SAM_MenuModel);
                            AuxiliaryScreenClass.SetFuPingBillDetail(this.SAM_MenuModel, 3, (syj.Visibility == Visibility.Visible && Convert.ToBoolean(syj.IsChecked)) ? 1 : 0);
                            Change(true);
                            SavePayment();
                        }
                    }
                    else
                    {
                        // Same as the reset request, but couponsusedsave is 1, so the used coupons
                        // are saved with this reload.
                        AlreadyOrderRequestClass requestInfo = new PelvaVia.Catering.Models.Requests.AlreadyOrderRequestClass();
                        requestInfo.couponsusedsave = 1;
                        requestInfo.membergrade = "";
                        requestInfo.memberno = "";
                        requestInfo.type = 1;
                        requestInfo.tableno = TableNo;
                        requestInfo.dsid = 0;
                        requestInfo.dstype = 0;
                        if (UsedCqpList != null && UsedCqpList.Count > 0)
                        {
                            requestInfo.couponsused = UsedCqpList;
                        }
                        requestInfo.memberpricetype = 0;
                        if (FirstCardCouponExp != null)
                        {
                            requestInfo.expanddiscount = FirstCardCouponExp.ExpandDiscount;
                            requestInfo.expanddishs = FirstCardCouponExp.ExpandDishes;
                            requestInfo.expandid = FirstCardCouponExp.CouponIds[0];
                            requestInfo.expandtempletid = FirstCardCouponExp.TemplateId;
                            requestInfo.expandscope = FirstCardCouponExp.expandscope;
                        }
                        else
                        {
                            requestInfo.expanddiscount = 0;
                            requestInfo.expandid = null;
                            requestInfo.expandscope = 0;
                        }

                        string PrintPMReturnMsg;
                        string  error_msg;
                        this.SAM_MenuModel = Api.GetMenuByTable(requestInfo, out PrintPMReturnMsg, out error_msg)[0];

                        if (this.SAM_MenuModel != null)
                        {
                            SetOldActvityModel();
                            this.lbReceivable.Content =
                                (SAM_MenuModel.totalconsume + ((syj.Visibility == Visibility.Visible && Convert.ToBoolean(syj.IsChecked)) ? deposit_amount : 0)).ToString("0.00");
                            SattxtReceiptsText();
                            ThreePartyDiscountVoid(this.SAM_MenuModel);
                            AuxiliaryScreenClass.SetFuPingBillDetail(this.SAM_MenuModel, 3, (syj.Visibility == Visibility.Visible && Convert.ToBoolean(syj.IsChecked)) ? 1 : 0);
                            Change(true);
                            SavePayment();
                        }
                    }
                    #endregion
                }
                else
                {
                    #region 点击右上角X退出会员卡支付
                    // A gzBillId of "-1" on a cancelled payment cancels method 802 only.
                    if (e.PaySuccessfulResult.gzBillId == "-1")
                    {
                        CannelPayment(new List<int> { 802 });
                    } 
                    #endregion
                    // A BuluFlag of -1 resets the scheme to id -1 instead of restoring the saved
                    // scheme.
                    if (e.PaySuccessfulResult.BuluFlag == -1)//重算的是高峰赠菜，充值送券转账，等级特价这几种方案类型的
                        activity = new ActivityInfo() { activityId = -1 };
                    else
                        activity = oldActivityInfo.Clone() as ActivityInfo;//这里是优惠券退回之前的，方案还原的

                    if (e.PaySuccessfulResult.UseCouponList != null && e.PaySuccessfulResult.UseCouponList.Count > 0)
                    {
                        // RemoveAll drops every used coupon whose couponid matches the returned
                        // coupon_code, including duplicates.
                        foreach (var item in e.PaySuccessfulResult.UseCouponList)
                        {
                            //连着所有相同的券一起删除
                            UsedCqpList.RemoveAll(s => s.couponid == item.coupon_code);
                        }
                    }
                    // Reloads the bill without a member, keeping the remaining used coupons.
                    AlreadyOrderRequestClass requestInfo = new AlreadyOrderRequestClass();
                    requestInfo.membergrade = "";
                    requestInfo.memberno = "";
                    requestInfo.type = 1;
                    requestInfo.tableno = TableNo;
                    requestInfo.dsid = 0;
                    requestInfo.dstype = 0;
                    if (UsedCqpList != null && UsedCqpList.Count > 0)
                    {
                        requestInfo.couponsused = UsedCqpList;
                    }
                    requestInfo.memberpricetype = 0;
                    if (FirstCardCouponExp != null)
                    {
                        requestInfo.expanddiscount = FirstCardCouponExp.ExpandDiscount;
                        requestInfo.expanddishs = FirstCardCouponExp.ExpandDishes;
                        requestInfo.expandid = FirstCardCouponExp.CouponIds[0];
                        requestInfo.expandtempletid = FirstCardCouponExp.TemplateId;
                        requestInfo.expandscope = FirstCardCouponExp.expandscope;
                    }
                    else
                    {
                        requestInfo.expanddiscount = 0;
                        requestInfo.expandid = null;
                        requestInfo.expandscope = 0;
                    }

                    string PrintPMReturnMsg;
                    string error_msg;
                    this.SAM_MenuModel = Api.GetMenuByTable(requestInfo, out PrintPMReturnMsg, out error_msg)[0];

                    if (this.SAM_MenuModel != null)
                    {
                        this.lbReceivable.Content =
                                (SAM_MenuModel.totalconsume + ((syj.Visibility == Visibility.Visible && Convert.ToBoolean(syj.IsChecked)) ? deposit_amount : 0)).ToString("0.00");
                        SattxtReceiptsText();
                        ThreePartyDiscountVoid(this.SAM_MenuModel);
                        AuxiliaryScreenClass.SetFuPingBillDetail(this.SAM_MenuModel, 3, (syj.Visibility == Visibility.Visible && Convert.ToBoolean(syj.IsChecked)) ? 1 : 0);
                        Change(true);
                    }
                    // The back button is only re-enabled here on the cancel path and in the catch.
                    // The success path does not change IsCanBack.
                    this.IsCanBack = true;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged with message, stack and inner exception. The flow then
                // continues to the final assignment of the reminder flag.
                this.IsCanBack = true;
                WriteLog("CRM_PayWindowSuccessful出错" + ex.Message + ex.StackTrace + ex.InnerException);
            }

            isOpenDelCouponReminder = true;
        }

        /// <summary>
        /// 如果存在超过预选金额 点击结账 自动跳转到非会员卡的支付方式
        /// </summary>
        /// <param name="jiezhangflag"></param>
        /// <param name="log1"></param>
        /// <param name="log2"></param>
        private void CheckdShangQianJEBtnOkPayMethodClick(int jiezhangflag = 0, string log1 = "", string log2 = "")
        {
            // Re-enables the back button before deciding whether to press OK automatically.
            IsCanBack = true;
            bool dShangQianJE_Cliked = true;
            // With automatic checkout on (AutomaticCheckout 1) and jiezhangflag 1, the OK click is
            // suppressed.
            if (PelvaVia.Catering.Commons.Public.AutomaticCheckout == 1 && jiezhangflag == 1)
            {
                dShangQianJE_Cliked = false;
            }
            // A prepaid amount of 0 or less, with clicking allowed, logs log1 and presses btnOK. A
            // positive amount only logs log2 with the amount, so 5 logs log2 followed by "5".
            if (this.dShangQianJE <= 0)
            {
                if (dShangQianJE_Cliked)
                {
                    WriteLog(string.Format(log1));
                    this.BtnOkPayMethodCellClick("btnOK");
                }
            }
            else
            {
                WriteLog(string.Format(log2 + this.dShangQianJE));
            }

        }

        /// <summary>
        /// 关闭右侧这个会员支付方式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PmrpCRM_CloseButtonClick(object sender, EventArgs e)
        {
            // Exceptions anywhere in closing the panel are logged and not rethrown.
            try
            {
                //是否已退回会员卡
                bool cardReturned = false;
                // Finds the panel by walking up the tree: sender must be a Border inside a Grid
                // whose parent is the MemberCardPayResultPanel.
                MemberCardPayResultPanel mcprp = (((System.Windows.Controls.Border)sender).Parent as System.Windows.Controls.Grid).Parent as MemberCardPayResultPanel;

                // Read before the panel is removed, so the cancel call at the end still has the
                // method ids.
                var memberPmidList = mcprp.PaySuccessfulResultInfo.memberPmidList;

                // && binds tighter than ||, so the cancel dialog opens when fanjieflag is 1, or
                // when passages is 3 and backgroundType is 1 or 2. For example, fanjieflag 0,
                // passages 3 and backgroundType 2 opens the dialog.
                if (mcprp.PaySuccessfulResultInfo.fanjieflag == 1 || mcprp.PaySuccessfulResultInfo.passages == 3 && (PelvaVia.Catering.Commons.Public.backgroundType == 1 || PelvaVia.Catering.Commons.Public.backgroundType == 2))
                {
                    string msgStrs = "";
                    // The balance is passed in hundredths as an integer, so 12.34 becomes 1234.
                    MemberDealCancelWindow mdcw = new MemberDealCancelWindow(
                        mcprp.PaySuccessfulResultInfo.DealPreviewBizContent.biz_id,
                        mcprp.PaySuccessfulResultInfo.MemberPhone,
                        Convert.ToInt32(mcprp.PaySuccessfulResultInfo.CashForBalance * 100),
                        this.SAM_MenuModel.billid,
                        mcprp.PaySuccessfulResultInfo.order_no,
                        mcprp.PaySuccessfulResultInfo.passages,
                        mcprp.PaySuccessfulResultInfo
                        )
                    {
                        Owner = this,
                        Background = { Opacity = 0.7 },
                        ShowInTaskbar = false
                    };
                    // Captures the dialog's message so it can be shown as a toast if the dialog is
                    // not confirmed.
                    mdcw.OnSuccessed += delegate (string msgStr)
                    {
                        msgStrs = msgStr;
                    };
                    if ((bool)mdcw.ShowDialog())
                    {
                        PmrpCRMCloseClick(mcprp);
                        // cardReturned is true only if the panel is really gone. PmrpCRMCloseClick
                        // returns early, leaving the panel in place, when unlocking fails.
                        cardReturned = !this.payMethodWrap.Children.Contains(mcprp);
                    }
                    else
                    {
                        Toast.makeText(this.mainGrid, msgStrs).show();
                    }
                }
                else
                {
                    PmrpCRMCloseClick(mcprp);
                    cardReturned = !this.payMethodWrap.Children.Contains(mcprp);
                }
                // Once no member card payment remains, the charge label is hidden, the columns are
                // swapped back and member info is cleared from the bill.
                if (!HasMemberCardPayMethod())
                {
                    lblChargeCollapsed();

                    Grid.SetColumn(lblAddDishes, 0);
                    Grid.SetColumn(lblRemark, 1);
                    this.MemberPayValidResult = -2;
                    if (SAM_MenuModel != null)
                    {
                        RemoveMemberInfo();
                        lbReceivable.Content =
                        (SAM_MenuModel.totalconsume + ((syj.Visibility == Visibility.Visible && Convert.ToBoolean(syj.IsChecked)) ? deposit_amount : 0)).ToString("0.00");
                        SattxtReceiptsText();
                    }
                    // This runs even when SAM_MenuModel is null, passing whatever the field holds.
                    AuxiliaryScreenClass.SetFuPingBillDetail(this.SAM_MenuModel, 3, (syj.Visibility == Visibility.Visible && Convert.ToBoolean(syj.IsChecked)) ? 1 : 0);
                }
                Change(true);
                // Payments are cancelled only after the UI refresh, and only when the card was
                // actually returned.
                if (cardReturned)
                {
                    CannelPayment(memberPmidList);
                }
            }
            catch (Exception ex)
            {
                WriteLog("PmrpCRM_CloseButtonClick出错" + ex.Message + ex.StackTrace + ex.InnerException);
            }
        }

        /// <summary>
        /// 这个方法是退回会员卡
        /// </summary>
        /// <param name="mcprp"></param>
        private void PmrpCRMCloseClick(MemberCardPayResultPanel mcprp)
        {
            #region 解锁会员
            // Unlocks the member first, with cashier_id -1 and is_mall 0. The panel and coupons
            // are removed only after unlocking succeeds.
            GatewayModel<string> result = new MemberService().DealUnlock(new DealUnlockRequestModel
            {
                isstorecard = mcprp.PaySuccessfulResultInfo.IsStoreCard,
                cashier_id = -1,
                cno = mcprp.PaySuccessfulResultInfo.CardNumber,
                is_mall = 0
            });

            // With no response or no list, a resource message is shown and the panel stays in
            // place.
            if (result == null || result.list == null)
            {
                new SimpleReminder(Application.Current.FindResource("m_202205161150").ToString(), 2).ShowDialog(); //会员解锁失败
                return;
            }

            // An errcode of 0 or 90029 lets the return go on. Any other code shows result.msg and
            // stops.
            if (result.list.errcode != 0 && result.list.errcode != 90029)
            {
                new SimpleReminder(result.msg, 2).ShowDialog(); //会员解锁失败
                return;
            }
            #endregion
            // Only the first returned result is kept. Later returns do not overwrite it while it
            // is set.
            if (this.IsWithMemberNotPayPaySuccessfulResultInfo == null)
            {
                this.IsWithMemberNotPayPaySuccessfulResultInfo = mcprp.PaySuccessfulResultInfo;
            }

            //取到支付结果信息并删除右侧面板支付方式
            PaySuccessfulResultInfo paySuccessfulResult = mcprp.PaySuccessfulResultInfo;
            payWrapChildrenRemoveMemberVoid(mcprp);
            // With fewer than four children left, the payment alert is shown again.
            if (payMethodWrap.Children.Count < 4)
            {
                payAlert.Visibility = Visibility.Visible;
            }

            if (paySuccessfulResult != null)
            {
                #region 将会员支付中已使用过的券从之前使用过的集合中移除
                if (paySuccessfulResult.cpqList != null)
                {
                    foreach (var item in paySuccessfulResult.cpqList)
                    {
                        // Remove takes out one matching instance per coupon, unlike the cancel
                        // path, which removes every match by code.
                        UsedCqpList.Remove(item);
                    }
                }
                #endregion

                // Returning the card that the bill is tied to resets the bill to no member.
                // Returning any other card keeps the bill's member and scheme and reloads through
                // CRM1002802CloseGetMenuByTable.
                if (paySuccessfulResult.CardNumber == this.SAM_MenuModel.memberno)
                {
                    BasicsStaticInformationClass.BillMemberGrade = "";

                    AlreadyOrderRequestClass requestInfo = new AlreadyOrderRequestClass();
                    requestInfo.membergrade = "";
                    requestInfo.memberno = "";
                    requestInfo.type = 1;
                    requestInfo.tableno = TableNo;
                    // This reset sends scheme -1 with savetype 1, while the other resets send 0.
                    requestInfo.dsid = -1;
                    requestInfo.dstype = 0;
                    requestInfo.couponsused = UsedCqpList;
                    requestInfo.memberpricetype = 0;
                    requestInfo.expanddiscount = 0;
                    requestInfo.expandid = null;
                    requestInfo.expandscope = 0;
                    requestInfo.savetype = 1;
                    // The scheme and the saved scheme are reset, and the expansion coupon and
                    // pre-bill card are cleared before the reload, so later requests send an
                    // expansion discount of 0.
                    SetNewactivity();
                    OldActivity = new ActivityInfo();
                    FirstCardCouponExp = null;
                    PreBillCardNumber = "";

                    #region 更新商品列表

                    string PrintPMReturnMsg;
                    string error_msg;
                    this.SAM_MenuModel = Api.GetMenuByTable(requestInfo, out PrintPMReturnMsg, out error_msg)[0];

                    if (this.SAM_MenuModel != null)
                    {
                        RemoveMemberInfo();
                        lbReceivable.Content =
                        (SAM_MenuModel.totalconsume + ((syj.Visibility == Visibility.Visible && Convert.ToBoolean(syj.IsChecked)) ? deposit_amount : 0)).ToString("0.00");
                        SattxtReceiptsText();
                    }
                    // The discount step and the auxiliary screen update run even when the reload
                    // returned null.
                    ThreePartyDiscountVoid(this.SAM_MenuModel);
                    AuxiliaryScreenClass.SetFuPingBillDetail(this.SAM_MenuModel, 3, (syj.Visibility == Visibility.Visible && Convert.ToBoolean(syj.IsChecked)) ? 1 : 0);
                    #endregion
                }
                else
                {
                    CRM1002802CloseGetMenuByTable();
                }
            }

        }

        /// <summary>
        /// Reloads the bill with the member, price type, reserved balance and scheme it already
        /// has, so member pricing stays after another card's panel is removed.
        /// </summary>
        private void CRM1002802CloseGetMenuByTable()
        {
            AlreadyOrderRequestClass requestInfo = new AlreadyOrderRequestClass();
            requestInfo.membergrade = SAM_MenuModel.membertypeid.ToString();
            requestInfo.memberno = SAM_MenuModel.memberno;
            requestInfo.type = 1;
            requestInfo.tableno = TableNo;
            requestInfo.dsid = activity.activityId;
            requestInfo.dstype = activity.activityType;
            requestInfo.memberpricetype = SAM_MenuModel.memberpricetype;
            requestInfo.reservebalance = SAM_MenuModel.reservebalance;
            // The coupon list is sent as is, even when empty, unlike the requests that set it only
            // for a non-empty list.
            requestInfo.couponsused = UsedCqpList;
            if (FirstCardCouponExp != null)
            {
                requestInfo.expanddiscount = FirstCardCouponExp.ExpandDiscount;
                requestInfo.expanddishs = FirstCardCouponExp.ExpandDishes;
                requestInfo.expandid = FirstCardCouponExp.CouponIds[0];
                requestInfo.expandtempletid = FirstCardCouponExp.TemplateId;
                requestInfo.expandscope = FirstCardCouponExp.expandscope;
            }
            else
            {
                requestInfo.expanddiscount = 0;
                requestInfo.expandid = null;
                requestInfo.expandscope = 0;
            }


            string PrintPMReturnMsg;
            string error_msg;
            // The first returned element becomes the bill, and the receivable is computed from it
            // right away.
            this.SAM_MenuModel = Api.GetMenuByTable(requestInfo, out PrintPMReturnMsg, out error_msg)[0];
            this.lbReceivable.Content =
                (SAM_MenuModel.totalconsume + ((syj.Visibility == Visibility.Visible && Convert.ToBoolean(syj.IsChecked)) ? deposit_amount : 0)).ToString("0.00");
            SattxtReceiptsText();
            ThreePartyDiscountVoid(this.SAM_MenuModel);
            AuxiliaryScreenClass.SetFuPingBillDetail(this.SAM_MenuModel, 3, (syj.Visibility == Visibility.Visible && Convert.ToBoolean(syj.IsChecked)) ? 1 : 0);
        }
        #endregion
        /// <summary>
        /// A null sender skips the IsCanBack and HandleMember checks, so callers passing null leave
        /// the window without those checks.
        /// </summary>
        private void BtnBack_Click(object sender, RoutedEventArgs e)
        {
            if (sender != null)
            {
                if (e != null)
                {
                    // Marks the routed event handled before any checks, so it does not bubble
                    // further even when leaving is refused.
                    e.Handled = true;
                }

                if (!IsCanBack)
                {
                    return;
                }
                if (sender != null && !HandleMember())
                {
                    return;
                }
            }


            string strMsg;
            // A false result from CheckOutUsing(0) shows its message and keeps the window open.
            bool result = CheckOutUsing(0, out strMsg);
            if (result == false)
            {
                ShowMessageWindow(strMsg);
                return;
            }

            WriteLog(System.Windows.Application.Current.TryFindResource("str_Clickedreturn").ToString());

            // Clears the bill shown on the auxiliary screen before the window closes.
            AuxiliaryScreenClass.clearFuPingBillDetail();//关闭时清空 账单 影子

            if (paymethodRootGrid != null)
            {
                // Clears the payment method area before closing.
                paymethodRootGrid.Children.Clear();
            }

            MainWindow 主窗口 = Global.GetMainWindow();

            try
            {
                // The main window is made topmost before this window closes, so it stays in front.
                // It is activated and released after closing.
                if (主窗口 != null)
                {
                    //将主窗体置顶
                    主窗口.Topmost = true;
                }

                this.Close();

                // Set only after Close returns without an exception, so automatic table status
                // handling resumes.
                PelvaVia.Catering.Models.Returns.getfromWindowFlagClass.autoTableStatusStarOrStop = true;
            }
            catch (Exception ex)
            {
                WriteLog("BtnBack_Click出错：" + ex.Message + ex.StackTrace + ex.InnerException);
            }


            // Memory is flushed after the close attempt, whether or not Close threw.
            PelvaVia.Catering.Commons.WindowCommon.FlushMemory();

            WriteLog("OK");

            if (主窗口 != null)
            {
                //取消主窗体置顶状态
                主窗口.Activate();
                // Topmost is cleared after Activate so the main window keeps focus without staying
                // above other windows.
                主窗口.Topmost = false;
            }
        }
    }
}
