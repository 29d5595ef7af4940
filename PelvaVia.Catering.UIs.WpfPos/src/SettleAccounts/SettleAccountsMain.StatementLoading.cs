/*
 * Loads a table's bill into the checkout window and keeps the amount due, the deposit, the member
 * controls and the customer display in step with it. The loaded callback from statement1 copies
 * the bill's deposit settings, activity and member number into this window's fields and
 * SAM_MenuModel. It then works out the deposit and the receivable amount and runs the member,
 * coupon and auto-popup checks. A guest-count change goes from the table-operation dialog through
 * the table service, then RefreshSAM_MenuModel fetches the bill again under the saved activity and
 * rebuilds the display. LockMember reserves member-card amounts through the member gateway before
 * payment, and the coupon helpers match coupon panels in payMethodWrap against ordered dishes.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Linq;
using System.Runtime.Serialization.Json;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Plugger;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Service.Buffet;
using PelvaVia.Catering.Service.Member;
using PelvaVia.Catering.Service.Table;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Payment.WeiShengHuo;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Operate;
using Newtonsoft.Json;
using PelvaVia.Catering.PosInfos;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    /// <summary>
    /// SettleAccountsMain.xaml 的交互逻辑
    /// </summary>
    public partial class SettleAccountsMain : Window, IPluginHost
    {
        /// <summary>
        /// Returns true when the member card can be used for this payment and false otherwise. It
        /// first queries the card's lock state, then requests a lock for the previewed amounts,
        /// then runs a password or SMS check if the gateway asks for one. Any failure leads to a
        /// forced unlock and a reminder dialog. If that dialog returns false, the whole sequence
        /// runs again through a recursive call, with no limit on the number of retries.
        /// </summary>
        private bool LockMember(PelvaVia.Catering.WpfControls.PaySuccessfulResultInfo mcprp)
        {
            try
            {
                // Starts as true, so a null mcprp skips every gateway call and the method returns
                // true.
                bool returnValue = true;

                if (mcprp != null)
                {
                    //1. 判断是否有锁定，已经锁定，则无需再次锁定
                    var GatewayModelDeal = new MemberService().DealLockquery(mcprp.CardNumber, mcprp.IsStoreCard, true);
                    // A failed lock query counts as a failed lock. This covers a null response, a
                    // code other than "0", a nonzero errcode or a missing res, and each leads to
                    // the forced unlock and reminder below.
                    if (GatewayModelDeal == null || GatewayModelDeal.code != "0" || GatewayModelDeal.list == null || GatewayModelDeal.list.errcode != 0 || GatewayModelDeal.list.res == null)
                    {
                        returnValue = false;
                    }
                    else if (GatewayModelDeal != null && GatewayModelDeal.code == "0" && GatewayModelDeal.list != null
                        && GatewayModelDeal.list.errcode == 0 && GatewayModelDeal.list.res != null)
                    {
                        // A status of 1 means an existing lock was found; that path shows the
                        // lock-fail window and returns false without unlocking or retrying.
                        if (GatewayModelDeal.list.res.status != 1)
                        {
                            //非储值卡全额抵扣的账单，不会锁定余额
                            if ((mcprp.CashForCredit + mcprp.CashForCoupons + mcprp.CashForBalance + mcprp.CashForDishesCoupons) <= 0)
                            {
                                // For example, a card payment of 0 credit, 0 coupons, 0 balance
                                // and 0 dish coupons sums to 0 and returns here. Nothing is
                                // locked, and the forced-unlock path is skipped as well.
                                return true;
                            }

                            // The card number is the default lock key, and the scan code may
                            // replace it just below.
                            var cardno = mcprp.CardNumber;
                            //如果是扫码支付,那么聚财的扫码结果
                            if (!string.IsNullOrEmpty(mcprp.MemQcNo))
                            {
                                // For a scanned member code, the lock is requested with MemQcNo in
                                // place of the card number. The password check below and the
                                // forced unlock still use CardNumber.
                                cardno = mcprp.MemQcNo;
                            }
                            //2. 进行锁定
                            var gatewayModel = new MemberService().DealLock(new DealLockRequestModel
                            {
                                biz_id = mcprp.DealPreviewBizContent.biz_id,
                                isstorecard = mcprp.IsStoreCard,
                                cashier_id = -1,
                                cno = cardno,
                                deno_coupon_ids = mcprp.UseCouponList == null || mcprp.UseCouponList.Count == 0 ? null : mcprp.UseCouponList.Select(c => c.coupon_code).ToArray(),
                                is_mall = 0,
                                lock_biz_id = mcprp.DealPreviewBizContent.biz_id,
                                sub_balance = mcprp.DealPreviewBizContent.sub_balance,
                                sub_credit = mcprp.DealPreviewBizContent.sub_credit
                            }, true);

                            // A null response or a null list is treated the same as a rejected
                            // errcode.
                            if (gatewayModel != null && gatewayModel.list != null)
                            {
                                //激励官方定义：0 正常、90027 预锁定单已经锁定、90028 预锁定单已经解锁
                                if (gatewayModel.list.errcode == 0 || gatewayModel.list.errcode == 90027 || gatewayModel.list.errcode == 90028)
                                {
                                    returnValue = true;
                                }
                                else
                                {
                                    returnValue = false;
                                }
                            }
                            else
                            {
                                returnValue = false;
                            }

                            // The null-conditional reads let this log line run even when the lock
                            // response is missing.
                            WebUtils.WriteLog("中餐结账", string.Format("会员锁定日志：returnValue={0},verify_password={1},verify_sms={2}", returnValue, gatewayModel?.list?.res?.verify_password, gatewayModel?.list?.res?.verify_sms));

                            //弹窗，要求用户输入
                            if (returnValue && gatewayModel.list.res.verify_password)//验证会员密码
                            {
                                // Password or SMS check only runs when the lock call succeeded; a
                                // cancelled dialog yields false and falls through to the forced
                                // unlock below.
                                returnValue = new MemberPasswordCheck(mcprp.DealPreviewBizContent.biz_id, mcprp.CardNumber, 1, mcprp.IsStoreCard)
                                { Owner = this }.ShowDialog().Value;
                            }
                            else if (returnValue && gatewayModel.list.res.verify_sms)//验证会员短信
                            {
                                // The third argument picks the check: 1 for the password in the
                                // branch above and 2 for SMS here. When the gateway sets both
                                // flags, only the password is asked for. ShowDialog returns a
                                // nullable bool, so a null result makes .Value throw, and the
                                // catch then returns false.
                                returnValue = new MemberPasswordCheck(mcprp.DealPreviewBizContent.biz_id, mcprp.CardNumber, 2, mcprp.IsStoreCard)
                                { Owner = this }.ShowDialog().Value;
                            }
                        }
                        else
                        {
                            new PelvaVia.Catering.UIs.WpfPos.MessageReminder.ZCheckOut.LockFailWindow().ShowDialog();
                            return false;
                        }

                    }
                }

                //避免无法识别的错误，对会员进行一次强制解锁
                if (!returnValue)
                {
                    // If mcprp is null, returnValue stays true, so this unlock is never reached
                    // with a null mcprp.
                    new MemberService().DealUnlock(new DealUnlockRequestModel
                    {
                        cno = mcprp.CardNumber,
                        cashier_id = -1,
                        isstorecard = mcprp.IsStoreCard,
                        is_mall = 0
                    }, true);

                    //弹窗提示不允许强制支付，否则会扣减会员积分
                    var dialogResult = new PelvaVia.Catering.UIs.WpfPos.MessageReminder.ZCheckOut.MemberPayReminder { Owner = this }.ShowDialog();
                    // The reminder's result decides the outcome. False starts the query, lock and
                    // verify sequence again with the same payment info, and true leaves
                    // returnValue false.
                    if (!dialogResult.Value)//再次验证
                    {
                        return LockMember(mcprp);
                    }
                }

                // Reached with true only after a successful lock and a passed verification, after
                // the no-lock shortcut is skipped, or when mcprp is null.
                return returnValue;
            }
            catch (Exception ex)
            {
                // Any exception, including one thrown by the dialogs or the recursive retry, ends
                // as false without unlocking.
                WebUtils.WriteLog("中餐结账", "会员锁定错误：" + ex.Message + ex.Source + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Opens the table-operation dialog for this table. Success is handled by
        /// OpreateWindow_OnSuccessed. The check on e allows this handler to be called directly with
        /// null arguments.
        /// </summary>
        private void BtnTableOprate_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // The serving employee defaults to the logged-in cashier when the bill has none.
            string useepno = "";

            if (string.IsNullOrEmpty(SAM_MenuModel.useepno))
            {
                useepno = Public.LoginNo;
            }
            else
            {
                useepno = SAM_MenuModel.useepno;
            }
            PreOpreateWindow PreOpreateObj = new PreOpreateWindow(TableNo, TableName, MemberNum, useepno);
            PreOpreateObj.Owner = this;
            PreOpreateObj.ShowInTaskbar = false;
            // The handler is attached to a new dialog instance on every click, so handlers do not
            // pile up on a shared object.
            PreOpreateObj.OnSuccessed += new PreOpreateWindow.OnSuccessHandler(OpreateWindow_OnSuccessed);
            PreOpreateObj.ShowDialog();
        }
        /// <summary>
        /// Saves the new guest count and serving employee for the table, then reloads the bill so
        /// the amounts reflect them. The result of UpdateTableInfo is not checked, and the refresh
        /// runs either way.
        /// </summary>
        private void OpreateWindow_OnSuccessed(int guestCount, string useepno)
        {

            UpdateTableBillRequest req = new UpdateTableBillRequest();
            req.useEpNo = useepno;
            req.epno = Public.LoginNo;
            req.member = guestCount;
            req.tableNo = TableNo;
            req.checkflag = 1; //打印账单标志
            //选人数后修改服务员工类型
            new TableService().UpdateTableInfo(req, true);
            RefreshSAM_MenuModel(activity);
        }

        /// <summary>
        /// Fetches the table's bill again with the current member, coupons and activity, and
        /// replaces SAM_MenuModel with the result. It then redoes the deposit and the receivable
        /// label and rebuilds the customer display, including one entry per payment panel. The call
        /// from OpreateWindow_OnSuccessed passes the activity copied from the bill in the loaded
        /// callback.
        /// </summary>
        private void RefreshSAM_MenuModel(ActivityInfo activityTmp)
        {
            AlreadyOrderRequestClass ReqMenu = new AlreadyOrderRequestClass();
            ReqMenu.tableno = TableNo;
            ReqMenu.type = 1;
            ReqMenu.dsid = activityTmp.activityId;
            ReqMenu.dstype = activityTmp.activityType;
            ReqMenu.computerIp = PelvaVia.Catering.Commons.Public.LocalIpV4HostIP;
            // The member grade is sent as the text form of the bill's member type id, and the
            // member number and price type come from the current bill.
            ReqMenu.membergrade = SAM_MenuModel.membertypeid.ToString();
            ReqMenu.memberno = SAM_MenuModel.memberno;
            ReqMenu.memberpricetype = SAM_MenuModel.memberpricetype;
            // Coupons already applied in this checkout are sent so the server can price the bill
            // with them.
            ReqMenu.couponsused = UsedCqpList;
            ReqMenu.reservebalance = SAM_MenuModel.reservebalance;
            // The first card coupon's expand discount is sent so the refreshed menu is priced with
            // it. Only CouponIds[0] is used as expandid.
            if (FirstCardCouponExp != null)//参加的活动优惠优惠价为null
            {
                ReqMenu.expanddiscount = FirstCardCouponExp.ExpandDiscount;
                ReqMenu.expanddishs = FirstCardCouponExp.ExpandDishes;
                ReqMenu.expandid = FirstCardCouponExp.CouponIds[0];
                ReqMenu.expandtempletid = FirstCardCouponExp.TemplateId;
                ReqMenu.expandscope = FirstCardCouponExp.expandscope;
            }
            else
            {
                // Without an expand coupon, the discount and scope are zeroed and the id cleared.
                // The dish list and template id are left as the new request object holds them.
                ReqMenu.expanddiscount = 0;
                ReqMenu.expandid = null;
                ReqMenu.expandscope = 0;
            }

            string outInfo1, outInfo2;
            // Only the first returned menu model is used, and it replaces SAM_MenuModel before the
            // deposit and display are recalculated from it.
            SAM_MenuModel = Api.GetMenuByTable(ReqMenu, out outInfo1, out outInfo2, true)[0];
            // The guest count and third-party discount display are taken from the refreshed bill,
            // not from the guest count just entered.
            MemberNum = SAM_MenuModel.member;
            ThreePartyDiscountVoid(SAM_MenuModel);
            this.isCollectDeposited = SAM_MenuModel.deposit_status == 1 ? true : false;

            // A deposit applies only when deposits are enabled and no bill line has been paid yet.
            // An already-collected deposit is taken from the bill; otherwise it is computed.
            if (this.isOpentDeposit == 1 && SAM_MenuModel.paylines == 0)
            {
                if (this.isCollectDeposited)
                {
                    this.deposit_amount = SAM_MenuModel.deposit_amount;
                }
                else
                {
                    // The bill's guest count is the default head count for a per-person deposit.
                    int mNum = SAM_MenuModel.member;
                    var GatewayMProResult = new BuffetService().TablebillQuery(new TableOperationRequestsClass()
                    {
                        tableno = SAM_MenuModel.tableno
                    }, true);
                    if (GatewayMProResult != null && GatewayMProResult.code == "0" && GatewayMProResult.list != null && GatewayMProResult.list.Count > 0
                        && GatewayMProResult.list[0].status == 2)
                    {
                        // When the buffet table query reports status 2, the unpaid head count
                        // nopaynum replaces the table's member count.
                        mNum = GatewayMProResult.list[0].nopaynum;
                    }
                    // depositType 0 is a flat amount per table; any other value charges per
                    // person. For example, 4 persons at 20.00 gives a deposit of 80.00.
                    if (this.depositType == 0)
                    {
                        this.deposit_amount = this.depositMoney;
                    }
                    else
                    {
                        this.deposit_amount = mNum * this.depositMoney;
                    }
                }
            }

            // The amount due includes the deposit only while the deposit checkbox is both visible
            // and checked. The same condition is passed to the customer display.
            lbReceivable.Content = (SAM_MenuModel.totalconsume + ((this.syj.Visibility == Visibility.Visible && this.syj.IsChecked.Value) ? this.deposit_amount : 0)).ToString("0.00");
            SattxtReceiptsText();
            // The customer display is cleared and rebuilt, then every payment panel is re-added to
            // it.
            AuxiliaryScreenClass.clearFuPingBillDetail();
            AuxiliaryScreenClass.SetFuPingBillDetail(SAM_MenuModel, 3, this.syj.Visibility == Visibility.Visible && this.syj.IsChecked.Value ? 1 : 0);


            UpdateStatement();

            // Each PayMethodResultPanel adds one display line made of its method name and amount.
            // Member card panels are split into several lines below. Other child types are
            // skipped.
            for (int i = 0; i < payMethodWrap.Children.Count; i++)
            {
                if (payMethodWrap.Children[i] is PayMethodResultPanel)
                {
                    PayMethodResultPanel pmrp = payMethodWrap.Children[i] as PayMethodResultPanel;
                    setPayMentItem sp = new setPayMentItem();
                    sp.paymentName = pmrp.PayMethodModel.pmname;
                    sp.paymentAmount = pmrp.PayAmount;
                    AuxiliaryScreenClass.FuPinggetMenuByTablesetPayMentListItemAdd(sp);
                }
                else if (payMethodWrap.Children[i] is MemberCardPayResultPanel)
                {

                    MemberCardPayResultPanel paymcpanel = payMethodWrap.Children[i] as MemberCardPayResultPanel;

                    // A member card panel always adds four lines (credit, voucher, dish voucher
                    // and balance), including the ones that are zero.
                    setPayMentItem sp;

                    sp = new setPayMentItem();
                    // The labels come from application resources, so the display text follows the
                    // loaded resource dictionary.
                    sp.paymentName = Application.Current.TryFindResource("str_Pointcredit").ToString();
                    sp.paymentAmount = paymcpanel.PaySuccessfulResultInfo.CashForCredit;
                    AuxiliaryScreenClass.FuPinggetMenuByTablesetPayMentListItemAdd(sp);

                    sp = new setPayMentItem();
                    sp.paymentName = Application.Current.TryFindResource("str_Voucher").ToString();
                    sp.paymentAmount = paymcpanel.PaySuccessfulResultInfo.CashForCoupons;
                    AuxiliaryScreenClass.FuPinggetMenuByTablesetPayMentListItemAdd(sp);

                    sp = new setPayMentItem();
                    sp.paymentName = Application.Current.TryFindResource("str_Dishesvoucher").ToString();
                    sp.paymentAmount = paymcpanel.PaySuccessfulResultInfo.CashForDishesCoupons;
                    AuxiliaryScreenClass.FuPinggetMenuByTablesetPayMentListItemAdd(sp);

                    sp = new setPayMentItem();
                    // For IsStoreCard 0 the balance line uses the prestored-consumption label;
                    // otherwise another resource label is used with a colon added.
                    if (paymcpanel.PaySuccessfulResultInfo.IsStoreCard == 0)
                    {
                        sp.paymentName = Application.Current.TryFindResource("str_Prestoredconsumption").ToString();
                    }
                    else
                    {
                        sp.paymentName = Application.Current.TryFindResource("m_202209071027").ToString() + ":";
                    }
                    sp.paymentAmount = paymcpanel.PaySuccessfulResultInfo.CashForBalance;
                    AuxiliaryScreenClass.FuPinggetMenuByTablesetPayMentListItemAdd(sp);
                }
            }
        }

        /// <summary>
        /// Keeps the window maximized and places the "more payments" popup above payMethod1. The
        /// popup is sized from payMethod1's current size and the number of payment methods.
        /// </summary>
        void SettleAccountsMain_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Any resize that is not a minimize forces the window back to maximized.
            if (this.WindowState != WindowState.Minimized)
            {
                this.WindowState = WindowState.Maximized;

            }
            // payMethod1's top-left corner in window coordinates anchors the popup horizontally
            // and vertically.
            var rPoint = payMethod1.TranslatePoint(new Point(0, 0), this);

            // The first 7 payment methods are not counted; the rest are laid out 3 per row,
            // rounded up, with at least 2 rows. For example, 12 methods give (12-7)/3 rounded up,
            // which is 2 rows.
            var payCount = this.paylist.Count();
            var rows = 0;
            var lines = 3;
            // With 7 or fewer methods, the row count comes out at 1 or less and is raised to 2.
            // For example, 8 methods give (8-7)%3 = 1, so 0+1 = 1 row, which then becomes 2.
            if ((payCount - 7) % lines == 0)
            {
                rows = (payCount - 7) / lines;
            }
            else
            {
                rows = (payCount - 7) / lines + 1;
            }
            if (rows < 2)
            {
                rows = 2;
            }

            // The width is about 0.527 times payMethod1's width plus 10. For example, a 400-pixel
            // button gives 400*0.7*0.25*3.01+10 = 220.7.
            morePayWrap.Width = payMethod1.ActualWidth * (0.7) * 0.25 * 3.01 + 10; //need 3.01  

            // The popup height is capped at the window height minus 170, and its bottom edge is
            // aligned with the bottom of payMethod1.
            var morePayWrapHeightTmp = payMethod1.ActualHeight * 0.5 * rows - 1.1;

            if (morePayWrapHeightTmp > this.ActualHeight - 70 - 100)
            {
                morePayWrap.Height = this.ActualHeight - 70 - 100;
            }
            else
            {
                morePayWrap.Height = morePayWrapHeightTmp;
            }

            Canvas.SetLeft(morePayWrap, rPoint.X);
            // For example, with rPoint.Y 600, a popup height of 98.9 and a button height of 100,
            // the top is 600-98.9+100 = 601.1.
            Canvas.SetTop(morePayWrap, rPoint.Y - morePayWrap.Height + payMethod1.ActualHeight);
        }

        /// <summary>
        /// Passes the table, member type, pre-bill member number and first coupon expansion to the
        /// statement control, then writes an entry log line.
        /// </summary>
        void SettleAccountsMain_Loaded(object sender, RoutedEventArgs e)
        {
            statement1.TableNo = this.TableNo;
            statement1.memberTypeidTmp = this.memberTypeidTmp;
            statement1.memberno = this.PreBillCardNumber;
            statement1.CouponExpandInfoTmp = this.FirstCardCouponExp;
            WriteLog(Application.Current.TryFindResource("str_Entercheckout").ToString());
        }

        /// <summary>
        /// 获取当前结账优惠券菜品信息
        /// </summary>
        /// <param name="GetOrDeleteBool">false：只属性文字说明||true:属性文字说明+删除当前优惠券优惠</param>
        /// <returns></returns>
        private string CheckCouponsDishes(bool GetOrDeleteBool = false)
        {
            // Collects the names of coupon dishes that no longer match the order through
            // PublicClass.SetCheckCouponsDishesName. In delete mode, the affected coupon panels
            // are closed instead and an empty string is returned.
            string returnStr = "";
            try
            {
                // This loop walks the children backwards because
                // WeiShengHuoCoupon_CloseButtonClick can remove the current panel. The two guards
                // below skip indexes that fall beyond the list after a removal.
                for (int i = payMethodWrap.Children.Count - 1; i >= 0; i--)
                {
                    if (payMethodWrap.Children.Count <= 0) continue;
                    if (i >= payMethodWrap.Children.Count) continue;

                    if (payMethodWrap.Children[i] is PayMethodResultPanel)
                    {
                        PayMethodResultPanel pmrp = payMethodWrap.Children[i] as PayMethodResultPanel;
                        if (pmrp == null) continue;
                        if (pmrp.PayMethodModel == null) continue;
                        // Only member-type panels with pmid Pmid802 are checked as dish coupons,
                        // and all other panels are skipped.
                        if (pmrp.PayMethodModel.pmtype != PublicClass.MEMBERE_TYPE_ID) continue;
                        if (pmrp.PayMethodModel.pmid != PublicClass.Pmid802) continue;

                        // This counts the ordered, non-free units of the dish that match the
                        // coupon on dish number, price and practice. Topping is compared only for
                        // rows flagged istopcpq.
                        double MenuSumCount = SAM_MenuModel.list.Where(o => o.dishesno == pmrp.couponsused.dishesno && o.pricea == pmrp.couponsused.price && o.practiceid == pmrp.couponsused.practice && (o.istopcpq == 1 ? o.tpids == pmrp.couponsused.topping : true) && o.freeflag == 0).Sum(oo => oo.count);

                        // A sum of 0 means the dish is not ordered at all, or only as free items.
                        if (MenuSumCount == 0)
                        {
                            if (GetOrDeleteBool == false)
                            {
                                // The last argument is false for a dish missing from the order. It
                                // is true at the other call, where the dish is ordered but short
                                // of the coupon count.
                                returnStr = PublicClass.SetCheckCouponsDishesName(returnStr, pmrp.couponsused, false);
                            }
                            else
                            {
                                // The close handler is called directly with null event args, after
                                // the button's tag is set to "delete".
                                pmrp.imgCloseButton.Tag = "delete";
                                WeiShengHuoCoupon_CloseButtonClick(pmrp.imgCloseButton, null);
                            }
                        }
                        else
                        {
                            if (GetOrDeleteBool == false)
                            {
                                // A coupon is flagged, or removed in delete mode, when fewer
                                // matching units are ordered than coupons applied to that dish.
                                // For example, 1 ordered against 2 coupons flags both coupon
                                // panels.
                                if (MenuSumCount < GetCouponTemplateidCount(pmrp.couponsused))
                                {
                                    returnStr = PublicClass.SetCheckCouponsDishesName(returnStr, pmrp.couponsused, true);
                                }
                            }
                            else
                            {
                                if (MenuSumCount < GetCouponTemplateidCount(pmrp.couponsused))
                                {
                                    pmrp.imgCloseButton.Tag = "delete";
                                    WeiShengHuoCoupon_CloseButtonClick(pmrp.imgCloseButton, null);
                                }
                            }
                        }
                    }
                }
                return returnStr;
            }
            catch (Exception)
            {
                // On any exception, the names collected so far are returned, and in delete mode
                // some coupons may already be removed.
                return returnStr;
            }
        }

        /// <summary>
        /// 获取当前支付方式支付集合中couponList(!=null) 的 相同菜品,相同价格和相同做法的种类数(多个优惠券可对应一个相同菜品而出现重复)
        /// </summary>
        /// <returns></returns>
        private double GetCouponTemplateidCount(couponsusedClass couponsusedTmp)
        {
            // Counts the coupon panels in payMethodWrap whose coupon has the same dish, price,
            // practice and topping as couponsusedTmp. When called from CheckCouponsDishes, the
            // panel being checked matches itself, so the count is at least 1. For example, two
            // panels holding coupons for the same dish with the same practice and topping give 2.
            int unit = 0;
            try
            {
                foreach (var item in payMethodWrap.Children)
                {
                    if (item is PayMethodResultPanel)
                    {
                        PayMethodResultPanel pmrp = item as PayMethodResultPanel;
                        if (pmrp.PayMethodModel.pmtype == PublicClass.MEMBERE_TYPE_ID && pmrp.PayMethodModel.pmid == PublicClass.Pmid802)
                        {
                            if (pmrp.couponsused != null)
                            {
                                // Unlike the menu match above, topping is always compared here, so
                                // two coupons on the same dish with different toppings are counted
                                // separately.
                                if (pmrp.couponsused.dishesno == couponsusedTmp.dishesno && pmrp.couponsused.price == couponsusedTmp.price && pmrp.couponsused.practice == couponsusedTmp.practice && pmrp.couponsused.topping == couponsusedTmp.topping)
                                {
                                    unit++;
                                }
                            }
                        }
                    }
                }
                // The count is returned as a double so it can be compared directly with the summed
                // dish quantity.
                return unit;
            }
            catch (Exception ex)
            {
                WriteLog("GetCouponTemplateidCount出错" + ex.Message + ex.StackTrace + ex.InnerException);
                // On an exception, the error is logged and the count found so far is returned.
                return unit;
            }
        }

        /// <summary>
        /// Uses MEF to fill this window's imports from the assemblies in the plugins folder under
        /// the application base directory. Any failure while building the catalog or composing is
        /// logged, and the window carries on without those imports.
        /// </summary>
        private void LoadPlugins()
        {
            try
            {
                string pluginsPath = AppDomain.CurrentDomain.BaseDirectory + @"plugins";
                AggregateCatalog catalog = new AggregateCatalog();
                catalog.Catalogs.Add(new DirectoryCatalog(pluginsPath));

                var container = new CompositionContainer(catalog);
                container.ComposeParts(this);
            }
            catch (Exception err)
            {
                Api.WriteLog("SettleAccountsMain, LoadPlugins[错误]:", err.Message + err.StackTrace);
            }
        }

        /// <summary>
        /// Looks up the plugin registered as "CheckCouponsDishesWindow", hands it the coupon-dish
        /// text and shows its window modally over this one. If no plugin is found, nothing is
        /// shown. Errors, including content that is not a Window, are logged only.
        /// </summary>
        private void LoadFunctionPanel(string CheckCouponsDishesNameTmp)
        {
            try
            {
                IPlugger p = Public.GetPluginByType("CheckCouponsDishesWindow");
                if (p != null)
                {
                    p.Register(new object[] { CheckCouponsDishesNameTmp });
                    Window funcWindow = p.GetContentControl() as Window;
                    funcWindow.Owner = this;
                    funcWindow.ShowInTaskbar = false;
                    // The background brush is set to 70% opacity so the checkout screen stays
                    // visible behind the notice.
                    funcWindow.Background.Opacity = 0.7;
                    funcWindow.ShowDialog();
                }
            }
            catch (Exception err)
            {
                Api.WriteLog("SettleAccountsMain, LoadFunctionPanel[错误]:", err.Message + err.StackTrace);
            }
        }

        /// <summary>
        /// Runs when statement1 has loaded the bill. It copies the deposit settings, the bill and
        /// the activity into this window, inserts existing payments and works out the deposit and
        /// the amount due. It then sets member controls by Public.yzorwsh, picks the pre-bill
        /// member, shows the rounding amount and sets focus. Last come the change notice, the
        /// order-change member check, the coupon check and the automatic member payment window.
        /// </summary>
        void SettleAccountsMain_OnStatementLoadedCallback()
        {
            txtReceipts.IsEnabled = true;
            // Stays 0 when no bill was loaded, so the label shows 0.00 and the receipts box
            // becomes read-only below.
            double receivable = 0.0;

            if (statement1.MenuModel != null)
            {
                //开启收取定金
                isOpentDeposit = statement1.MenuModel.collect_deposit;
                depositType = statement1.MenuModel.deposittype;
                depositMoney = statement1.MenuModel.depositmoney;
                isCollectDeposited = statement1.MenuModel.deposit_status == 1 ? true : false;
                // The deposit is reset on every load and is only set again when the deposit
                // conditions below hold.
                deposit_amount = 0;
                isNeedDeposit = statement1.MenuModel.isNeedDeposit;

                // SAM_MenuModel becomes the working copy of the bill that the other methods in
                // this window read and refresh.
                SAM_MenuModel = statement1.MenuModel;

                // The bill's activity is saved here so RefreshSAM_MenuModel requests the bill
                // again under the same discount.
                this.activity.activityId = SAM_MenuModel.discountid;
                this.activity.activityType = SAM_MenuModel.dstype;
                this.activity.activityName = SAM_MenuModel.discountname;
                this.activity.mutualpmid = SAM_MenuModel.mutualpmid;

                //对支付方式进行插入操作
                payMethodWrapInsertVoid(statement1.MenuModel);

                // The deposit is calculated the same way as in RefreshSAM_MenuModel; the two
                // copies must be kept in step.
                if (this.isOpentDeposit == 1 && statement1.MenuModel.paylines == 0)
                {
                    if (this.isCollectDeposited)
                    {
                        this.deposit_amount = statement1.MenuModel.deposit_amount;
                    }
                    else
                    {
                        int mNum = statement1.MenuModel.member;
                        var GatewayMProResult = new BuffetService().TablebillQuery(new TableOperationRequestsClass()
                        {
                            tableno = statement1.MenuModel.tableno
                        }, true);
                        if (GatewayMProResult != null && GatewayMProResult.code == "0" && GatewayMProResult.list != null && GatewayMProResult.list.Count > 0
                            && GatewayMProResult.list[0].status == 2)
                        {
                            mNum = GatewayMProResult.list[0].nopaynum;
                        }

                        if (this.depositType == 0)
                        {
                            this.deposit_amount = this.depositMoney;
                        }
                        else
                        {
                            this.deposit_amount = mNum * this.depositMoney;
                        }
                    }
                    // The deposit checkbox is shown whenever a deposit applies, and is hidden in
                    // every other case.
                    syj.Visibility = Visibility.Visible;
                    // Only when the bill requires a deposit is the checkbox pre-checked and the
                    // payment list adjusted through UpdateDeposit.
                    if (isNeedDeposit == 1)
                    {
                        syj.IsChecked = true;
                        UpdateDeposit(statement1.MenuModel.paymentlist); //修改支付方式
                    }
                    else
                    {
                        syj.IsChecked = false;
                    }
                }
                else
                {
                    syj.Visibility = Visibility.Collapsed;
                }

                //区分员工与顾客 会员按钮隐藏 状态修改
                if (HasMemberCardPayMethod())
                {
                    switch (Public.yzorwsh)
                    {
                        case 1://员工
                        case 3:
                        case 4:
                        case 5://财务员工
                        case 8://员工（订单修改）
                            MemberButton.Visibility = Visibility.Visible;//会员
                            lblChargeVisible();
                            break;
                        case 2:
                            MemberButton.Visibility = Visibility.Collapsed;//会员
                            lblChargeCollapsed();
                            break;
                        case 7://优惠买单员工
                            MemberButton.Visibility = Visibility.Visible;//会员
                            lblChargeCollapsed();
                            break;
                        default: //就餐顾客
                            MemberButton.Visibility = Visibility.Collapsed;//会员
                            lblChargeCollapsed();
                            break;
                    }
                }
                else
                {
                    switch (Public.yzorwsh)
                    {
                        case 1://员工
                        case 3:
                        case 4:
                        case 5://财务员工
                        case 7://优惠买单员工
                        case 8://员工（订单修改）
                            MemberButton.Visibility = Visibility.Visible;//会员
                            break;
                        case 2://顾客
                            MemberButton.Visibility = Visibility.Collapsed;//会员
                            break;
                        default: //就餐顾客
                            MemberButton.Visibility = Visibility.Collapsed;//会员
                            break;
                    }
                    lblChargeCollapsed();
                }

                // The last argument is 1 when the deposit is included in the amount due, matching
                // the receivable calculation below.
                AuxiliaryScreenClass.SetFuPingBillDetail(statement1.MenuModel, 3, this.syj.Visibility == Visibility.Visible && this.syj.IsChecked.Value ? 1 : 0);
                // paylines counts the bill lines already paid, so the displayed bill number is
                // that count plus one.
                this.lblCheckOutCount.Content = string.Format(Application.Current.TryFindResource("str_Bill0").ToString(), (statement1.MenuModel.paylines + 1));
                // The member number the table was opened with is kept in OPEN_TABLE_CNO.
                OPEN_TABLE_CNO = statement1.MenuModel.memberno;



                BizID = statement1.MenuModel.billno;
                // For example, a consumption of 200.00 with an 80.00 deposit, shown and checked,
                // gives 280.00. An unchecked deposit gives 200.00.
                receivable = statement1.MenuModel.totalconsume + ((this.syj.Visibility == Visibility.Visible && this.syj.IsChecked.Value) ? deposit_amount : 0);
                TableName = statement1.MenuModel.tablename;
                MemberNum = SAM_MenuModel.member;
                ThreePartyDiscountVoid(SAM_MenuModel);

                //会员宝餐桌过滤自动弹出窗口
                if (statement1.MenuModel.printflag == 1)//已打印
                {
                    //【重要】备份当前在用活动
                    SetOldActvityModel();
                    // A printed bill backs up the active activity and takes the bill's member
                    // number even when that number is empty.
                    PreBillCardNumber = SAM_MenuModel.memberno;
                }
                else if (string.IsNullOrEmpty(statement1.MenuModel.memberno))
                {
                    // Only an unprinted bill without a member skips SetOldActvityModel, because
                    // the other two branches do the same thing.
                    PreBillCardNumber = string.Empty;
                }
                else
                {
                    //【重要】备份当前在用活动
                    SetOldActvityModel();
                    PreBillCardNumber = SAM_MenuModel.memberno;
                }

                //价格取整统一处理
                if (statement1.MenuModel.handlechangeamount > 0)
                {
                    // A positive handlechangeamount shows the rounding amount with two decimals in
                    // sp_ml and hides sdml. Otherwise the two are swapped.
                    this.lb_ml.Content = $"{Application.Current.FindResource("m_202201171607")}: {statement1.MenuModel.handlechangeamount:f2}";
                    this.sp_ml.Visibility = Visibility.Visible;
                    this.sdml.Visibility = Visibility.Collapsed;
                }
                else
                {
                    this.sp_ml.Visibility = Visibility.Collapsed;
                    this.sdml.Visibility = Visibility.Visible;
                }
            }
            lbReceivable.Content = receivable.ToString("0.00");
            SattxtReceiptsText();

            // When nothing is due, the receipts box is made read-only and unfocusable.
            if (receivable <= 0)
            {
                // With nothing due, the cashier cannot type into or tab to the receipts box.
                this.txtReceipts.IsReadOnly = true;
                this.txtReceipts.Focusable = false;
            }
            // With the full keyboard option on, focus goes to the payment-method search box so
            // typing filters methods at once.
            if (PelvaVia.Catering.Commons.Public.isFullKeyboard)
            {
                if (this.txtPaymethodPinyin != null)
                {
                    // Focus is set at Background priority so it is applied after layout, and the
                    // field is re-checked inside the callback.
                    txtPaymethodPinyin.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {
                        if (this.txtPaymethodPinyin != null)
                        {
                            System.Windows.Input.Keyboard.Focus(txtPaymethodPinyin);
                            txtPaymethodPinyin.SelectAll();
                        }
                    }));
                }
            }

            Change(true);
            try
            {
                // The notice shows for 4000 ms when the bill has earlier print lines but is not
                // flagged printed now. Any exception, such as a missing resource or a null bill,
                // just skips the notice.
                if (statement1.MenuModel.printlines >= 1 && statement1.MenuModel.printflag == 0)
                {
                    Toast.makeText(mainGrid, Application.Current.TryFindResource("str_NoteThistablehasbeeninoperationsincethelastpresettlementpleasepayattentiontothechangeinamount").ToString(), 4000).show();
                }
            }
            catch (Exception)
            {
            }
            // Code 1 from the member check stops loading here; code 2 leaves the window, and the
            // code below still runs afterwards.
            if (SAM_MenuModel.orderChangeFlag == 1)
            {
                // Only bills flagged with orderChangeFlag 1 go through the member payment check.
                int checkFlag = CheckMemberpayMethodBoolVoid();
                if (checkFlag == 1)
                {
                    return;
                }
                else if (checkFlag == 2)
                {
                    BtnBack_Click(null, null);
                }
            }
            CheckCouponsDishesNameVoid();
            //强制弹出会员支付提示
            if (!string.IsNullOrEmpty(this.PreBillCardNumber) && SAM_MenuModel.totalconsume > 0)
            {
                NOT_VALID_SSJE0 = true;
                // PreBillCardNumber is cleared after the member window opens, so the auto-popup
                // check below also sees it as empty.
                CheckOpenMemberButtonClickVoid(this.PreBillCardNumber);
                //解决重复弹出会员支付
                this.PreBillCardNumber = null;
            }
            #region 结账开关，员工自动弹出会员支付窗口
            if (string.IsNullOrEmpty(this.PreBillCardNumber) && !string.IsNullOrEmpty(SAM_MenuModel.memberno) &&
                this.IsAutoShowMemberPayWindow && SAM_MenuModel.totalconsume > 0)
            {
                // The member payment window opens automatically only when no existing payment line
                // already carries the bill's member number. A null payment list counts as none.
                if (SAM_MenuModel.paymentlist == null || SAM_MenuModel.paymentlist.Where(o => o.memberno == SAM_MenuModel.memberno).Count() <= 0)
                {
                    MemberButton_Click(null, null);
                }
            }
            #endregion
        }
    }
}
