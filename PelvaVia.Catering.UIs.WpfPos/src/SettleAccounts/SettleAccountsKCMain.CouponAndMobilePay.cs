/*
 * Handles the settlement window's coupon and mobile-payment tenders. When a payment window reports
 * success, a handler checks the result and builds a PayMethodResultPanel holding the trade number,
 * amount and StoredPay. It adds the panel to payMethodWrap through gdpayMethodWrapChildrenAddVoid
 * and then runs the automatic-checkout check CheckdShangQianJE0. Close-button handlers reverse a
 * tender: they usually ask for confirmation through MobilPayCancel, then call the remote revoke or
 * refund. Only if that call succeeds do they post a refund record, remove the panel and call
 * Change(). The success handlers set IsCanBack back to true whenever they stop early or fail, and
 * they also update UsedCqpList, gzBillId and IsUsedCredit.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Payment.ShanHui;
using PelvaVia.Catering.Models.Payment.WeiShengHuo;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service.Member;
using PelvaVia.Catering.Service.Payment;
using PelvaVia.Catering.Service.Trade;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.FastFood;
using PelvaVia.Catering.FastFood.FastFoodControl;
using PayMethodResultPanel = PelvaVia.Catering.FastFood.FastFoodControl.PayMethodResultPanel;
using System.Windows.Threading;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    /// <summary>
    /// SettleAccounts.xaml 的交互逻辑
    /// </summary>
    public partial class SettleAccountsKCMain : Window, IPluginHost
    {
        /// <summary>
        /// 美团闪惠关闭按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MeiTuanShanHui_CloseButtonClick(object sender, EventArgs e)
        {
            try
            {
                WriteLog("打开美团闪惠窗口");
                // The refund runs inside the OnSuccessed callback only when the dialog reports
                // IsCancel as true; if the user declines, the panel and the payment stay
                // untouched.
                MobilPayCancel MobilPayCancel_ = new MobilPayCancel() { Owner = this, ShowInTaskbar = false };
                MobilPayCancel_.OnSuccessed += (IsCancel) =>
                {
                    if (IsCancel)
                    {
                        PayMethodResultPanel pmrpTmp = (sender as PayMethodResultPanel);
                        // The amount goes as a two-decimal string, so a PayAmount of 12.5 is sent
                        // as "12.50". The order reference sent here is KCBillno, while the refund
                        // record below uses SAM_MenuModel.billno.
                        var cancelModel = new ShanHuiService().OrderRefund(pmrpTmp.MobilePayTradeNo, pmrpTmp.dporderid, this.KCBillno, pmrpTmp.PayAmount.ToString("f2"), true);
                        // Both checks must pass: the call must return with code "0", and then
                        // refundStatus must be 1. A null response or any other code falls to the
                        // message box, and the panel stays in place.
                        if (cancelModel != null && cancelModel.code == "0")
                        {
                            if (cancelModel.data.data.refundStatus == 1)
                            {
                                // The refund record is posted before the panel is removed, and it
                                // takes the amount, pmid and pmtype from the panel. The trade
                                // number is passed as the reference argument.
                                BasicsStaticInformationClass.PostinsertRefundRecord(new List<insertRefundRecorditem> { 
                                                new insertRefundRecorditem{ amount=pmrpTmp.PayAmount, pmid=pmrpTmp.PayMethodModel.pmid, pmtype=pmrpTmp.PayMethodModel.pmtype } }, this.SAM_MenuModel.billno, 2, "", "", "", "", "",
                                                "", "", pmrpTmp.MobilePayTradeNo, "");

                                // The panel leaves payMethodWrap only after the remote refund has
                                // been confirmed, so the on-screen tenders never drop a payment
                                // that is still charged.
                                payMethodWrapChildrenRemoveVoid(pmrpTmp, false);

                                WriteLog(string.Format("移除美团闪惠支付方式，操作人：{0},订单号：{1}", Public.LoginNo, pmrpTmp.MobilePayTradeNo));
                                Change();
                            }
                            else
                            {
                                new MsgBox(Application.Current.TryFindResource("shanhui_msg_2").ToString(), Application.Current.TryFindResource("shanhui_msg_11").ToString(), MsgBoxButton.OK) { Topmost = true }.ShowDialog();
                            }
                        }
                        else
                        {
                            new MsgBox(Application.Current.TryFindResource("shanhui_msg_2").ToString(), Application.Current.TryFindResource("shanhui_msg_11").ToString(), MsgBoxButton.OK) { Topmost = true }.ShowDialog();
                        }
                    }
                };
                MobilPayCancel_.ShowDialog();
            }
            catch (Exception ex)
            {
                WriteLog("pmrp_CloseButtonClick出错" + ex.Message + ex.StackTrace + ex.InnerException);
            }
        }

        #region 微生活核销券支付方式

        /// <summary>
        /// 微生活核销券支付成功自定义事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WeiShengHuoCoupon_PayWindowSuccessful(object sender, PaySuccessfulEventArgs e)
        {
            try
            {
                // Unlike the GZXF and MobilePay handlers, a non-empty PayMsg here is only shown as
                // a toast and does not stop processing.
                if (!string.IsNullOrEmpty(e.PaySuccessfulResult.PayMsg))
                {
                    UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(mainGrid, e.PaySuccessfulResult.PayMsg).show();
                }
                // A cancelled pay window only unlocks going back; no panel is added.
                if (e.PaySuccessfulResult.IsCancel)
                {
                    this.IsCanBack = true;
                    return;
                }
                PelvaVia.Catering.Models.payment PmModel = (sender as PayWindowSource).PmModel;//付款方式对象
                couponsusedClass cpqList_ = new couponsusedClass();
                // Only the first entry of cpqList is used, and only that entry goes into
                // UsedCqpList. With an empty or null list, the panel gets a fresh couponsusedClass
                // that is never added to UsedCqpList.
                if (e.PaySuccessfulResult.cpqList != null && e.PaySuccessfulResult.cpqList.Count > 0)
                {
                    cpqList_ = e.PaySuccessfulResult.cpqList[0];
                    this.UsedCqpList.Add(cpqList_);//保存已经使用的优惠券
                }

                UseCouponModel uselist = new UseCouponModel();
                // As with cpqList, only the first UseCouponList entry is kept. MemberPhone fills
                // the deal_id parameter, which becomes the panel's dporderid and is later sent as
                // deal_id when the coupon is revoked.
                if (e.PaySuccessfulResult.UseCouponList != null && e.PaySuccessfulResult.UseCouponList.Count > 0)
                {
                    uselist = e.PaySuccessfulResult.UseCouponList[0];
                }

                //支付成功，添加付款方式面板
                AddPayMethodResultPanel_WeiShengHuoCoupon(PmModel, e.PaySuccessfulResult.TradeNo, e.PaySuccessfulResult.MemberPhone, e.PaySuccessfulResult.Serialid, e.PaySuccessfulResult.PayMoney, e.PaySuccessfulResult.StoredPay, cpqList_, uselist, 0);

                //自动完成支付
                CheckdShangQianJE0(Application.Current.TryFindResource("shanhui_msg_8").ToString(), Application.Current.TryFindResource("shanhui_msg_9").ToString(), true);
            }
            catch (Exception ex)
            {
                this.IsCanBack = true;
                WriteLog("Xmd_PayWindowSuccessful出错" + ex.Message + ex.StackTrace + ex.InnerException);
            }
        }

        /// <summary>
        /// 添加微生活核销券付款方式
        /// </summary>
        /// <param name="pm"></param>
        /// <param name="orderId"></param>
        /// <param name="deal_id"></param>
        /// <param name="serialid"></param>
        /// <param name="PayMoney"></param>
        /// <param name="StoredPay"></param>
        /// <param name="cc"></param>
        /// <param name="UseCouponTmp"></param>
        /// <param name="passages"></param>
        /// <param name="order_no"></param>
        private void AddPayMethodResultPanel_WeiShengHuoCoupon(payment pm, string orderId, string deal_id, string serialid, double PayMoney, int StoredPay, couponsusedClass cc, UseCouponModel UseCouponTmp, int passages = 0, string order_no = "")
        {

            // The panel shows PayMoney with two decimals and uses the same value as its original
            // amount. PayAmount is set again below because the refund record and the revoke read
            // it from the panel.
            PayMethodResultPanel pmrp = new PayMethodResultPanel(pm, PayMoney.ToString("f2"), PayMoney);

            pmrp.passages = passages;
            pmrp.order_no = order_no;
            pmrp.MobilePayTradeNo = orderId;
            pmrp.PayAmount = PayMoney;

            pmrp.StoredPay = StoredPay;
            pmrp.dporderid = deal_id;
            pmrp.Serialid = serialid;
            // Null arguments are replaced with empty objects so later code can read couponsused
            // and UseCoupon without null checks. When a coupon was recorded, this panel keeps the
            // same object that went into UsedCqpList, which is what the later Remove call looks
            // for.
            pmrp.couponsused = cc == null ? new couponsusedClass() : cc;
            pmrp.UseCoupon = UseCouponTmp == null ? new UseCouponModel() : UseCouponTmp;
            //增加自定义事件 
            pmrp.CloseButtonClick += new PayMethodResultPanel.CloseButtonClickHandler(WeiShengHuoCoupon_CloseButtonClick);
            // The mouse and touch presses both go to the same handler, so panel selection works
            // the same way with either input.
            pmrp.MouseLeftButtonDown += Pmrp_MouseLeftButtonUp;
            pmrp.TouchDown += Pmrp_MouseLeftButtonUp;
            // The panel is added first; spZHAOLINGOrspSurplus then refreshes the change and
            // remaining-amount display with it counted.
            gdpayMethodWrapChildrenAddVoid(pmrp);
            spZHAOLINGOrspSurplus(true);
        }

        /// <summary>
        /// 微生活核销券关闭按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WeiShengHuoCoupon_CloseButtonClick(object sender, EventArgs e)
        {
            try
            {
                // Panels built by AddPayMethodResultPanel_WeiShengHuoCoupon never set Tag, so they
                // always take the confirmation branch. A panel with a Tag skips the dialog and is
                // revoked at once.
                if ((sender as PayMethodResultPanel).Tag != null)//不是直接被添加的会员劵可以直接删除
                {
                    WeiShengHuoCouponCloseButtonClick(sender);
                }
                else
                {
                    WriteLog("打开MobilPayCancel退款窗口");
                    // The sender is captured by the callback, so the panel that was clicked is the
                    // one revoked once the user confirms.
                    MobilPayCancel MobilPayCancel_ = new MobilPayCancel() { Owner = this, ShowInTaskbar = false };
                    MobilPayCancel_.OnSuccessed += (IsCancel) =>
                    {
                        if (IsCancel)
                        {
                            WeiShengHuoCouponCloseButtonClick(sender);
                        }
                    };
                    MobilPayCancel_.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                WriteLog("pmrp_CloseButtonClick出错" + ex.Message + ex.StackTrace + ex.InnerException);
            }
        }

        /// <summary>
        /// 微生活核销券关闭按钮事件
        /// </summary>
        /// <param name="sender"></param>
        private void WeiShengHuoCouponCloseButtonClick(object sender)
        {
            PayMethodResultPanel pmrpTmp = (sender as PayMethodResultPanel);//当前点击对象
            // This revokes a coupon code rather than refunding money: repeal is true and
            // cashier_id is fixed at -1. biz_id is filled from the bill number only when
            // Public.yzorwsh is 7 and is null otherwise.
            var m = new WeiShengHuoCouponService().UseCouponCode(
                new UseCouponCodeClass()
                {
                    deal_id = pmrpTmp.dporderid, //订单ID
                    coupon_code = pmrpTmp.MobilePayTradeNo, //coupon_open_codessss码
                    cashier_id = -1, //收营员ID
                    repeal = true,//撤销 true撤销
                    biz_id = Public.yzorwsh == 7 ? WindowCommon.GetBizid(SAM_MenuModel.billno) : null // 门店ID
                }, true
            );
            // The repeal result is upper-cased before the comparison, so "success" and "Success"
            // both count. Any other value, a non-"0" code or a null response goes to the message
            // box.
            if (m != null && m.code == "0" && m.list.res.repeal_result.ToUpper() == "SUCCESS")
            {
                //插入作废记录
                BasicsStaticInformationClass.PostinsertRefundRecord(new List<insertRefundRecorditem> { 
                    new insertRefundRecorditem{ amount=pmrpTmp.PayAmount, pmid=pmrpTmp.PayMethodModel.pmid, pmtype=pmrpTmp.PayMethodModel.pmtype } }, this.SAM_MenuModel.billno, 2, "", "", "", "", "",
                    "", "", pmrpTmp.MobilePayTradeNo, "");
                //删除该支付方式
                payMethodWrapChildrenRemoveVoid(pmrpTmp, false);

                // The coupon leaves UsedCqpList and its panel is removed before the preview,
                // three-party discount and menu are recalculated, so those steps run on the state
                // without this coupon.
                WriteLog(string.Format("移除微生活核销券支付方式，操作人：{0},订单号：{1}", Public.LoginNo, pmrpTmp.MobilePayTradeNo));

                //移除使用的券信息
                this.UsedCqpList.Remove(pmrpTmp.couponsused);
                //计算结账预览信息
                SAM_MenuModelEqualcheckOutPreview(0, true, 0);
                //计算三方优惠
                ThreePartyDiscountVoid(this.SAM_MenuModel);
                setFuPingMenuByTableModelVoid(this.SAM_MenuModel);//由变化的优惠信息转换出有优惠的 菜品和客户信息
                // Change() runs last, after the model has been rebuilt, so it works from the
                // recalculated totals.
                Change();
            }
            else
            {
                WriteLog("打开WeiShengHuoCouponCloseButtonClick窗口");
                // If the service returned nothing, m?.msg is null and the box shows no detail
                // text; the panel stays in place.
                new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), m?.msg, MsgBoxButton.OK) { Owner = this }.ShowDialog();//不能直接撤销
            }
        }
        #endregion

        #region 纯业务公众号
        private void GZXF_PayWindowSuccessful(object sender, PaySuccessfulEventArgs e)
        {
            try
            {
                // A cancellation shows its message, if there is one, and unlocks going back
                // without adding a panel.
                if (e.PaySuccessfulResult.IsCancel)
                {
                    if (!string.IsNullOrEmpty(e.PaySuccessfulResult.PayMsg))
                    {
                        UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(mainGrid, e.PaySuccessfulResult.PayMsg).show();
                    }
                    this.IsCanBack = true;
                    return;
                }
                // For this tender, a non-cancelled result that still carries a PayMsg is treated
                // as a failure: the message is shown and no panel is added.
                if (!string.IsNullOrEmpty(e.PaySuccessfulResult.PayMsg))
                {
                    UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(mainGrid, e.PaySuccessfulResult.PayMsg).show();
                    this.IsCanBack = true;
                    return;
                }
                payment PmModel = (sender as PayWindowSource).PmModel;//付款方式对象
                // A sender that is not a PayWindowSource throws here, and the catch below unlocks
                // going back. A null PmModel simply stops processing.
                if (PmModel == null)
                {
                    this.IsCanBack = true;
                    return;
                }

                //支付成功，添加付款方式面板
                GZXFgdpayMethodWrapChildrenAddVoid(e.PaySuccessfulResult, PmModel);

                // BeginInvoke queues the auto-checkout on the dispatcher, so it runs after this
                // handler returns, by which time IsUsedCredit has already been set.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    //自动完成支付
                    CheckdShangQianJE0(Application.Current.TryFindResource("str_Thepaymentissuccessfullycreditedandtheoutstandingamountis0Clicktheconfirmationbuttonautomatically").ToString(), Application.Current.TryFindResource("str_Paymentcannotbedirectlysettledandtheamountowedis").ToString(), true);
                }));
                // The flag is set only on this success path; every early return and the catch
                // leave it unchanged.
                this.IsUsedCredit = true;//使用成功
            }
            catch (Exception ex)
            {
                this.IsCanBack = true;
                WriteLog("GZXF_PayWindowSuccessful出错" + ex.Message + ex.StackTrace + ex.InnerException);
            }
        }


        /// <summary>
        /// 微生活公众号添加支付完成记录
        /// </summary>
        private void GZXFgdpayMethodWrapChildrenAddVoid(PaySuccessfulResultInfo PaySuccessfulResult, payment pm)
        {
            payment PmModel = pm;//付款方式对象

            //支付成功，添加付款方式面板
            PayMethodResultPanel pmrp = new PayMethodResultPanel(PmModel, PaySuccessfulResult.PayMoney.ToString("F2"), PaySuccessfulResult.PayMoney);
            // The Gz fields from the result are copied onto the panel, so each GZXF panel keeps
            // its own customer details.
            pmrp.GzCompany = PaySuccessfulResult.GzCompany;
            pmrp.GzCustomId = PaySuccessfulResult.GzCustomId;
            pmrp.GzCustom = PaySuccessfulResult.GzCustom;
            pmrp.GzPhone = PaySuccessfulResult.GzPhone;
            pmrp.MobilePayTradeNo = PaySuccessfulResult.TradeNo;

            // gzBillId is window-level state that is overwritten on each call, so only the latest
            // GZXF payment's bill id is kept.
            this.gzBillId = PaySuccessfulResult.gzBillId;
            // The log write is wrapped in a try whose catch ignores any error, so a logging
            // failure cannot stop the panel from being added.
            try
            {
                WriteLog(string.Format("{0}-e是否计入实收:{1},0比例或1固定值:{2},比例:{3}", pm.pmname, pm.isnoshishouflag, pm.shishoutype, pm.shishoupercent));//日志写输出
            }
            catch (Exception)
            {
            }
            // StoredPay is set only when isnoshishouflag is 1; otherwise this method leaves the
            // panel's StoredPay unset. The value is stored multiplied by 100, in hundredths.
            if (pm.isnoshishouflag == 1)//是否计入实收[0-否，1-是]
            {
                if (pm.shishoutype == 1)//类型  0比例或1固定值
                {
                    // In fixed mode, shishoupercent is the amount itself: 12.345 rounds away from
                    // zero to 12.35, giving a StoredPay of 1235.
                    pmrp.StoredPay = Convert.ToInt32(Math.Round(pm.shishoupercent, 2, MidpointRounding.AwayFromZero) * 100);
                }
                else
                {
                    // In ratio mode, shishoupercent is a percentage. It is scaled to a fraction
                    // with 4 decimals, applied to PayAmount, rounded to 2 decimals and multiplied
                    // by 100. For example, 95 and 88.00 give 0.95, then 83.60, then 8360.
                    pmrp.StoredPay = Convert.ToInt32(Math.Round(pmrp.PayAmount * (Math.Round(pm.shishoupercent / 100, 4, MidpointRounding.AwayFromZero)), 2, MidpointRounding.AwayFromZero) * 100);
                }
            }
            //增加自定义事件 
            pmrp.CloseButtonClick += new PayMethodResultPanel.CloseButtonClickHandler(PmrpGz_CloseButtonClick);
            pmrp.MouseLeftButtonDown += Pmrp_MouseLeftButtonUp;
            pmrp.TouchDown += Pmrp_MouseLeftButtonUp;
            // The StoredPay rules run before the panel is added, so the surplus refresh that
            // follows sees the final values.
            gdpayMethodWrapChildrenAddVoid(pmrp);
            spZHAOLINGOrspSurplus(true);
        }
        #endregion

        private void gdpayMethodWrapChildrenAddVoid(PayMethodResultPanel pmrp)
        {
            // Every add path in this file ends here; the list is scrolled to the bottom so the
            // newest tender is visible.
            payMethodWrap.Children.Add(pmrp);
            payMethodWrapScrollViewer.ScrollToBottom();
        }

        /// <summary>
        /// 手机支付成功，添加付款方式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MobilePay_PayWindowSuccessful(Object sender, PaySuccessfulEventArgs e)
        {
            try
            {
                // Cancellations caused by settlement checks may carry no PayMsg; in that case
                // nothing is shown and only going back is unlocked.
                if (e.PaySuccessfulResult.IsCancel)
                {
                    //结算比对或者其他操作引起的支付取消不再抛出取消消息
                    if (!string.IsNullOrEmpty(e.PaySuccessfulResult.PayMsg))
                    {
                        UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(mainGrid, e.PaySuccessfulResult.PayMsg).show();
                    }
                    this.IsCanBack = true;
                    return;
                }
                // As in the GZXF handler, a PayMsg on a non-cancelled result means failure, and no
                // panel is added.
                if (!string.IsNullOrEmpty(e.PaySuccessfulResult.PayMsg))
                {
                    UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(mainGrid, e.PaySuccessfulResult.PayMsg).show();
                    this.IsCanBack = true;
                    return;
                }

                //如果存在相同交易号的付款方式，则直接返回
                if (!ChecKYDZFPayment(e.PaySuccessfulResult.TradeNo))
                {
                    // ChecKYDZFPayment returning false means this trade number is already on a
                    // panel. Adding it again would count one payment twice, so the duplicate is
                    // logged, shown as a toast and dropped.
                    WriteLog(string.Format(Application.Current.TryFindResource("str_0transactionnumberalreadyexistsYoucannotaddthistransactionnumberpaymentmethod").ToString(), e.PaySuccessfulResult.TradeNo));
                    UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(mainGrid, string.Format(Application.Current.TryFindResource("str_0transactionnumberalreadyexistsYoucannotaddthistransactionnumberpaymentmethod").ToString(), e.PaySuccessfulResult.TradeNo)).show();
                    this.IsCanBack = true;
                    return;
                }
                // The sender's PmModel is only checked for null; the panel's payment model is
                // looked up again below from PaymentListsForSettleAccounts.
                payment PmModel = (sender as PayWindowSource).PmModel;//付款方式对象
                if (PmModel == null)
                {
                    this.IsCanBack = true;
                    return;
                }
                else
                {
                    // If PaymentType matches none of the branches below, this empty payment is
                    // what the panel gets.
                    payment pmModel = new payment();

                    //支付宝支付
                    if (e.PaySuccessfulResult.PaymentType == PaymentType.MobilePay)
                    {
                        // MobilePay maps to pmtype 3 with pmid 1, and MobilePay_WechatPay to
                        // pmtype 3 with pmid 2. The name shown then comes from a resource string
                        // rather than from the list entry.
                        pmModel = BasicsStaticInformationClass.PaymentListsForSettleAccounts.Find(p => p.pmtype == 3 && p.pmid == 1);
                        pmModel.pmname = Application.Current.TryFindResource("str_PaywithAliPay").ToString();// "支付宝支付";
                    }
                    //微信支付
                    else if (e.PaySuccessfulResult.PaymentType == PaymentType.MobilePay_WechatPay)
                    {
                        pmModel = BasicsStaticInformationClass.PaymentListsForSettleAccounts.Find(p => p.pmtype == 3 && p.pmid == 2);
                        pmModel.pmname = Application.Current.TryFindResource("str_WeChatpayment").ToString();// "微信支付";
                    }
                    //云闪付
                    else if (e.PaySuccessfulResult.PaymentType == PaymentType.MobilePay_CloudFlashPayment ||
                            e.PaySuccessfulResult.PaymentType == PaymentType.MobilePay_WingPayment ||
                            e.PaySuccessfulResult.PaymentType == PaymentType.MobilePay_HeBaosdfs ||
                            e.PaySuccessfulResult.PaymentType == PaymentType.MobilePay_douyin ||
                            e.PaySuccessfulResult.PaymentType == PaymentType.MobilePay_kuaishou)
                    {
                        // For these five types, the enum's numeric value is used directly as the
                        // pmid. The list therefore needs a pmtype 3 entry whose pmid equals that
                        // number.
                        pmModel = BasicsStaticInformationClass.PaymentListsForSettleAccounts.Find(p => p.pmtype == 3 && p.pmid == (int)e.PaySuccessfulResult.PaymentType);
                        switch (e.PaySuccessfulResult.PaymentType)
                        {
                            case PaymentType.MobilePay_CloudFlashPayment:
                                pmModel.pmname = Application.Current.TryFindResource("str_Cloudflashpayment").ToString();// "云闪付";
                                break;
                            case PaymentType.MobilePay_WingPayment:
                                pmModel.pmname = Application.Current.TryFindResource("str_Wingpay").ToString();// "翼支付";
                                break;
                            case PaymentType.MobilePay_HeBaosdfs:
                                pmModel.pmname = Application.Current.TryFindResource("str_HeBaopayment").ToString();// "和包支付";
                                break;
                            case PaymentType.MobilePay_douyin:
                                pmModel.pmname = Application.Current.TryFindResource("m_202208091512").ToString();
                                break;
                            case PaymentType.MobilePay_kuaishou:
                                pmModel.pmname = Application.Current.TryFindResource("m_202208091513").ToString();
                                break;
                        }
                    }

                    //支付成功，添加付款方式面板
                    AddPayMethodResultPanelMobilePay(e.PaySuccessfulResult.PayMoney, e.PaySuccessfulResult.PayMoney,
                                             e.PaySuccessfulResult.TradeNo, e.PaySuccessfulResult.PaymentType,
                                             e.PaySuccessfulResult.StoredPay,
                                             e.PaySuccessfulResult.BuluFlag, pmModel,
                                             BasicsStaticInformationClass.getPassages(pmModel.pmid, ""), "");

                    // Background priority runs after the dispatcher's rendering and input work, so
                    // the new panel is already in place before the auto-checkout check runs.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {
                        //自动完成支付
                        CheckdShangQianJE0(string.Format(Application.Current.TryFindResource("str_0Paymentsuccesspaymentamount12sufficientcheckoutautomaticclickconfirmationcheckoutbutton").ToString(), pmModel.pmname, e.PaySuccessfulResult.PayMoney.ToString(), e.PaySuccessfulResult.TradeNo), Application.Current.TryFindResource("str_Paymentcannotbedirectlysettledformobilepaymentandtheoutstandingamountis").ToString(), true);
                        UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Paymentsuccessful").ToString()).show();

                        WriteLog(string.Format(Application.Current.TryFindResource("str_0Paymentsuccesspaymentamount12").ToString(), pmModel.pmname, e.PaySuccessfulResult.PayMoney.ToString(), e.PaySuccessfulResult.TradeNo));
                    }));
                }
            }
            catch (Exception ex)
            {
                this.IsCanBack = true;
                WriteLog("pw_PayWindowSuccessful出错" + ex.Message + ex.StackTrace + ex.InnerException);
            }
        }

        /// <summary>
        /// 手机支付成功，添加付款方式
        /// </summary>
        /// <param name="PayMoney"></param>
        /// <param name="originalamountTmp"></param>
        /// <param name="TradeNo"></param>
        /// <param name="PaymentTypeTmp"></param>
        /// <param name="StoredPay"></param>
        /// <param name="BuluFlag"></param>
        /// <param name="pmModel"></param>
        /// <param name="passagesTmp"></param>
        /// <param name="order_no"></param>
        /// <param name="depositAmount"></param>
        private void AddPayMethodResultPanelMobilePay(double PayMoney, double originalamountTmp, string TradeNo, PaymentType PaymentTypeTmp, int StoredPay,
                                                        int BuluFlag, payment pmModel, int passagesTmp, string order_no = "", double depositAmount = 0.00)
        {
            //支付成功，添加付款方式面板
            PayMethodResultPanel pmrp = new PayMethodResultPanel(pmModel, PayMoney.ToString("F2"), originalamountTmp);
            // The panel's text shows PayMoney, while originalamountTmp is passed separately as its
            // original amount. PayAmount is the value used for refund records.
            pmrp.MobilePayTradeNo = TradeNo;
            pmrp.PayAmount = PayMoney;
            //手机支付计入实收
            if (PaymentTypeTmp == PaymentType.MobilePay || PaymentTypeTmp == PaymentType.MobilePay_WechatPay || PaymentTypeTmp == PaymentType.MobilePay_CloudFlashPayment ||
                PaymentTypeTmp == PaymentType.MobilePay_WingPayment || PaymentTypeTmp == PaymentType.MobilePay_HeBaosdfs || PaymentTypeTmp == PaymentType.MobilePay_douyin ||
                PaymentTypeTmp == PaymentType.MobilePay_kuaishou)
            {
                // StoredPay is copied only for the seven mobile types listed; for any other
                // PaymentType, this method leaves it unset.
                pmrp.StoredPay = StoredPay;
            }
            pmrp.deposit_amount = depositAmount;

            // Tag holds the payment model, so mobile-pay panels always have a non-null Tag.
            pmrp.Tag = pmModel;
            pmrp.order_no = order_no;
            pmrp.BuluFlag = BuluFlag;//是否是补录 0 正常 1 补录 2同步数据
            pmrp.passages = passagesTmp;
            //增加自定义事件 
            pmrp.CloseButtonClick += new PayMethodResultPanel.CloseButtonClickHandler(PmrpMobilPay_CloseButtonClick);
            pmrp.MouseLeftButtonDown += Pmrp_MouseLeftButtonUp;
            pmrp.TouchDown += Pmrp_MouseLeftButtonUp;
            // The close button, mouse and touch handlers are all attached before the panel is
            // added, so it responds as soon as it is shown.
            gdpayMethodWrapChildrenAddVoid(pmrp);
            spZHAOLINGOrspSurplus(true);
        }

        #region 新美大支付方式

        /// <summary>
        /// 新美大关闭按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PmrmXmd_CloseButtonClick(object sender, EventArgs e)
        {
            try
            {

                WriteLog("打开新美大移除窗口");
                // The user confirms first, and the cancellation runs only if the dialog reports
                // IsCancel as true.
                MobilPayCancel MobilPayCancel_ = new MobilPayCancel() { Owner = this, ShowInTaskbar = false };
                MobilPayCancel_.OnSuccessed += (IsCancel) =>
                {
                    if (IsCancel)
                    {

                        PayMethodResultPanel pmrpTmp = (sender as PayMethodResultPanel);

                        // CancelCoupon decides the outcome. If it returns false, nothing is
                        // recorded or removed and the panel stays.
                        if (CancelCoupon(pmrpTmp))
                        {
                            BasicsStaticInformationClass.PostinsertRefundRecord(new List<insertRefundRecorditem> { 
                                                new insertRefundRecorditem{ amount=pmrpTmp.PayAmount, pmid=pmrpTmp.PayMethodModel.pmid, pmtype=pmrpTmp.PayMethodModel.pmtype } }, this.SAM_MenuModel.billno, 2, "", "", "", "", "",
                                                "", "", pmrpTmp.MobilePayTradeNo, "");
                            // The removal follows the refund record, the same order used by the
                            // other close handlers.
                            payMethodWrapChildrenRemoveVoid(pmrpTmp, false);

                            WriteLog(string.Format(Application.Current.TryFindResource("str_0RemovedtheNewMEITUANpayment1").ToString(), Public.LoginNo, pmrpTmp.MobilePayTradeNo));
                            Change();
                        }
                    }
                };
                MobilPayCancel_.ShowDialog();

            }
            catch (Exception ex)
            {
                WriteLog("pmrp_CloseButtonClick出错" + ex.Message + ex.StackTrace + ex.InnerException);
            }
        }

        /// <summary>
        /// 取消所有的meituanXmd支付方式
        /// </summary>
        private bool CancelAllXmdCoupon()
        {
            // The result is overwritten for each entry processed; any failed cancellation is also
            // remembered so that the method reports failure overall.
            bool delXmdPayment = true;
            bool anyXmdFailed = false;
            try
            {
                // One request object is reused for every panel; each field is overwritten before
                // each GetCancel call.
                CouponCancelRequest cancelRequest = new CouponCancelRequest();
                foreach (var p in payMethodWrap.Children)
                {
                    if (p is PayMethodResultPanel)
                    {
                        PayMethodResultPanel pmrp = p as PayMethodResultPanel;
                        // Only panels with a non-empty trade number and pmtype 4 are cancelled;
                        // all other panels are skipped. This method never removes anything from
                        // payMethodWrap; it only cancels remotely and reports the result.
                        if (pmrp != null && pmrp.MobilePayTradeNo != null && pmrp.MobilePayTradeNo.Length > 0 && pmrp.PayMethodModel.pmtype == 4) //移动支付
                        {
                            // Passage-3 panels go through AppletService.OmpRefund only when
                            // Public.backgroundType is 0 or 2; with any other backgroundType they
                            // fall through to GetCancel like the rest.
                            if (pmrp.passages == 3)
                            {

                                if (Public.backgroundType == 0 || Public.backgroundType == 2)
                                {
                                    var da = new AppletService().OmpRefund(new { loginid = Public.LoginId, notifyflag = 0, orderid = this.SAM_MenuModel.billid, method = "mtCoupon", couponcode = pmrp.MobilePayTradeNo }, false);
                                    if (da != null && da.code == "0")
                                    {
                                        delXmdPayment = true;
                                    }
                                    else
                                    {
                                        UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(mainGrid, da?.msg).show();
                                        delXmdPayment = false;
                                        anyXmdFailed = true;
                                    }
                                    // continue skips the GetCancel path for this panel, since it
                                    // has already been handled.
                                    continue;
                                }

                            }
                            // couponcode is the panel's trade number, and deal_price is the
                            // panel's PayAmount, sent together with the window's KCBillno.
                            cancelRequest.couponcode = pmrp.MobilePayTradeNo;
                            cancelRequest.out_bill_no = this.KCBillno;
                            cancelRequest.deal_price = pmrp.PayAmount;
                            cancelRequest.type = 1;
                            cancelRequest.ename = Public.OgnNo;

                            string result = "";
                            string msgResult = "";
                            // The true argument is passed through to GetCancel. A null result
                            // leaves result as an empty string, which is handled as a failure
                            // below.
                            var cancelResult = tradeService.GetCancel(cancelRequest, true);

                            if (cancelResult != null)
                            {
                                result = cancelResult.code;
                                msgResult = cancelResult.msg;
                            }

                            // Code "44444", or no response at all, is treated as a failure. A "0"
                            // with a non-zero result, a missing info, or any other code still counts
                            // as cancelled after its message is shown.
                            if (result == "0")
                            {
                                // Both a zero and a non-zero info.result count as cancelled; the
                                // only difference is that a non-zero result also shows the server
                                // message.
                                var cancelModel = cancelResult.info;
                                if (cancelModel != null)
                                {
                                    if (cancelModel.result == 0)
                                    {
                                        delXmdPayment = true;
                                    }
                                    else
                                    {
                                        UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(mainGrid, msgResult).show();
                                        delXmdPayment = true;
                                    }

                                }
                                else
                                {
                                    UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(mainGrid, msgResult).show();
                                    delXmdPayment = true;
                                }
                            }
                            else if (result == "44444" || cancelResult == null)
                            {
                                UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(mainGrid, msgResult).show();
                                delXmdPayment = false;
                                anyXmdFailed = true;
                            }
                            else
                            {
                                UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(mainGrid, msgResult).show();
                                delXmdPayment = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog("cancelAllMeiTuanCoupon出错" + ex.Message + ex.StackTrace + ex.InnerException);
                // An exception partway through the loop makes the whole call fail, even if earlier
                // coupons were already cancelled.
                delXmdPayment = false;
            }
            // delXmdPayment only reflects the last panel, so anyXmdFailed carries earlier
            // failures. If the first coupon fails with "44444" and the second succeeds, the result
            // is still false. With no matching panels, it returns true.
            return delXmdPayment && !anyXmdFailed;
        }
       #endregion
    }
}
