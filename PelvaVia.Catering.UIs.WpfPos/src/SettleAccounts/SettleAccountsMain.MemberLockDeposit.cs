/*
 * Handles the parts of checkout that work on the payment panels in payMethodWrap.Children: undoing
 * a Tiktok coupon payment, choosing which payment line carries the deposit, counting coupons per
 * payment method, and locking or clearing member card payments before settlement. Most helpers
 * scan payMethodWrap.Children and branch on panel type. PayMethodResultPanel stands for ordinary
 * payment methods and MemberCardPayResultPanel for member card payments. Removing a payment panel
 * is followed by CannelPayment, which asks the server to cancel those payment methods only when no
 * remaining panel still uses them, then reloads SAM_MenuModel. HandleMember chains LockMember and
 * ClearMember, so a failed lock can fall back to removing the member payments.
 */
using Newtonsoft.Json;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Payment;
using PelvaVia.Catering.Models.Payment.WeiShengHuo;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using static PelvaVia.Catering.Models.Tables;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service.Member;
using PelvaVia.Catering.Service.Operate;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder.ZCheckOut;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    /// <summary>
    /// 结账主界面
    /// </summary>
    public partial class SettleAccountsMain : Window, IPluginHost
    {
        #region 支付方式点击绑定绑定事件
        /// <summary>
        /// 撤销抖音券支付并退款
        /// </summary>
        /// <returns></returns>
        private bool PmrmTiktokCloseClickVoid(PayMethodResultPanel pamp)
        {
            // Opens the MobilPayCancel dialog modally, and the OnSuccessed handler runs while
            // ShowDialog blocks, so by the return statement result holds what the handler decided.
            // result starts true and only the handler sets it false, when the user declines or the
            // refund call returns a code other than "0".
            try
            {
                bool result = true;
                MobilPayCancel page = new MobilPayCancel()
                {
                    Owner = this,
                    ShowInTaskbar = false
                };

                page.OnSuccessed += delegate (bool IsCancel)
                {
                    if (IsCancel)
                    {
                        //营销 抖音支付
                        ApiModel apiModel = PublicClass.LoadTiktokRefundpayFunctionPanel(pamp.CouponId, pamp.Serialid, pamp.dporderid);

                        // Only code "0" counts as a successful refund. The panel is removed before
                        // CannelPayment runs, so IsHasPmids no longer sees this panel and the pmid
                        // is cancelled on the server unless another panel still uses it.
                        if (!string.IsNullOrEmpty(apiModel.code) && apiModel.code == "0")
                        {
                            payMethodWrapChildrenRemoveVoid(pamp);
                            WriteLog(string.Format(Application.Current.TryFindResource("str_0RemovedtheNewMEITUANpayment1").ToString(), Public.LoginNo, pamp.MobilePayTradeNo));
                            Change(false);
                            CannelPayment(new List<int> { pamp.PayMethodModel.pmid });
                        }
                        else
                        {
                            // On failure the panel stays in place and the server message is shown
                            // as a toast over mainGrid.
                            Toast.makeText(mainGrid, apiModel.msg).show();
                            result = false;
                        }
                    }
                    else
                    {
                        result = false;
                    }
                };
                page.ShowDialog();
                return result;
            }
            catch (Exception ex)
            {
                // Any exception is logged and the method reports false, the same as a declined or
                // failed refund.
                WriteLog("PmrmXmdCloseClickVoid出错" + ex.Message + ex.StackTrace + ex.InnerException);
            }
            return false;
        }

        #endregion

        /// <summary>
        /// 更新押金支付流水
        /// </summary>
        /// <param name="paymentlist"></param>
        void UpdateDeposit(List<PaymentListItem> paymentlist)
        {
            // The flag and the syj style are reset first, so every call works out the deposit
            // assignment from scratch. The style switches to chk_invoiceHui only when a line takes
            // the deposit.
            isCollectDeposited = false;
            syj.Style = (Style)FindResource("chk_invoiceLv");
            if (deposit_amount > 0 && syj.Visibility == System.Windows.Visibility.Visible)
            {
                if (syj.IsChecked.Value == true)
                {
                    bool isdismiss = false;
                    for (int i = 0; i < paymentlist.Count; i++)
                    {
                        var item = paymentlist[i];
                        // Only payment types 1, 3, 7 and 12 can carry the deposit, and their
                        // deposit fields are cleared before assignment so a line chosen earlier
                        // does not keep it. Example: deposit_amount 50 with a type 1 line of 30
                        // and a type 3 line of 80 leaves the first at 0 and gives the second
                        // deposit_amount 50 and pay_deposit 1.
                        if (item.pmtype == 1 || item.pmtype == 3 || item.pmtype == 7 || item.pmtype == 12)
                        {
                            item.pay_deposit = 0;
                            item.deposit_amount = 0;
                            // isdismiss makes the first line whose price covers the whole deposit
                            // the only one to take it. The deposit is never split across lines,
                            // and if no line reaches deposit_amount nothing is collected.
                            if (!isdismiss && item.price >= deposit_amount)
                            {
                                item.deposit_amount = deposit_amount;
                                item.pay_deposit = 1;
                                isdismiss = true;
                                isCollectDeposited = true;
                                syj.Style = (Style)FindResource("chk_invoiceHui");
                            }
                        }
                    }
                }
                else
                {
                    // Deposit box visible but unchecked: the deposit fields are cleared on all
                    // eligible lines.
                    for (int i = 0; i < paymentlist.Count; i++)
                    {
                        var item = paymentlist[i];
                        if (item.pmtype == 1 || item.pmtype == 3 || item.pmtype == 7 || item.pmtype == 12)
                        {
                            item.pay_deposit = 0;
                            item.deposit_amount = 0;
                        }
                    }
                }
            }
            else
            {
                // No deposit amount above zero, or the box is hidden: the same clearing applies.
                for (int i = 0; i < paymentlist.Count; i++)
                {
                    var item = paymentlist[i];
                    if (item.pmtype == 1 || item.pmtype == 3 || item.pmtype == 7 || item.pmtype == 12)
                    {
                        item.pay_deposit = 0;
                        item.deposit_amount = 0;
                    }
                }
            }
            // Once a line carries the deposit, syj is disabled so the checkbox cannot be unticked
            // while the deposit is assigned. Otherwise it is enabled again.
            if (isCollectDeposited)
            {
                syj.IsEnabled = false;
            }
            else
            {
                syj.IsEnabled = true;
            }

        }
        /// <summary>
        /// 获取指定支付方式已经使用的优惠券数量
        /// </summary>
        /// <param name="pmid"></param>
        /// <returns></returns>
        private int GetCouponsUsedCount(int pmid)
        {
            // Sums voucherCount over every PayMethodResultPanel whose payment method id equals
            // pmid, so two panels of the same method holding 2 and 1 vouchers give 3. Other panel
            // types are ignored, and any exception yields 0.
            try
            {
                int count = 0;
                foreach (var item in payMethodWrap.Children)
                {
                    if (item is PayMethodResultPanel)
                    {
                        var cashier = item as PayMethodResultPanel;
                        if (cashier != null && cashier.PayMethodModel != null && cashier.PayMethodModel.pmid == pmid)
                        {
                            count = count + cashier.voucherCount;
                        }
                    }
                }
                return count;
            }
            catch (Exception ex)
            {
                WriteLog("GetCouponsUsedCount出错" + ex.Message + ex.StackTrace + ex.InnerException);
                return 0;
            }
        }

        private List<int> GetMemberPmidList()
        {
            try
            {
                // Gathers memberPmidList from every member card panel and drops duplicates. If
                // reading any panel throws, the whole result is an empty list rather than a
                // partial one.
                List<int> result = new List<int>();
                foreach (var item in payMethodWrap.Children)
                {
                    if (item is MemberCardPayResultPanel)
                    {
                        var cashier = item as MemberCardPayResultPanel;
                        if (cashier != null)
                        {
                            result.AddRange(cashier.PaySuccessfulResultInfo.memberPmidList);
                        }
                    }
                }
                return result.Distinct().ToList();
            }
            catch
            {
                return new List<int>();
            }
        }
        /// <summary>
        /// 是否在面板存在
        /// </summary>
        /// <returns></returns>
        bool IsHasPmids(List<int> pmids)
        {
            try
            {
                // Builds the list of pmids still in use: those reported by member card panels plus
                // each ordinary panel's own pmid.
                List<int> pmids_all = new List<int>();
                pmids_all.AddRange(GetMemberPmidList());

                foreach (var item in payMethodWrap.Children)
                {
                    if (item is PayMethodResultPanel)
                    {
                        var cashier = item as PayMethodResultPanel;
                        if (cashier != null)
                        {
                            pmids_all.Add(cashier.PayMethodModel.pmid);
                        }
                    }
                }

                // Returns true as soon as any requested pmid matches one in use. An empty pmids
                // list gives false, and so does any exception, which lets CannelPayment go ahead.
                foreach (var pmid in pmids)
                {
                    foreach (var paidPmid in pmids_all)
                    {
                        if (pmid == paidPmid)
                        {
                            return true;//有第三方扫码支付存在退款要等退款
                        }
                    }
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        void CannelPayment(List<int> pmidList)
        {
            try
            {
                // Cancellation is sent by pmid, not by panel, so while another panel of the same
                // method remains the call is skipped and that method stays on the bill.
                if (IsHasPmids(pmidList))
                {
                    return;
                }

                // The request carries the bill id, the pmids to cancel, the member pmids still in
                // use and the member type id as a string. Only code "0" reloads SAM_MenuModel
                // through RefreshSAM_MenuModel, and all exceptions are swallowed.
                ApiModel apiModel = new OperateService().CancelPaymentList(SAM_MenuModel.billid, pmidList, GetMemberPmidList(), SAM_MenuModel.membertypeid + "");
                if (apiModel != null && apiModel.code == "0")
                {
                    RefreshSAM_MenuModel(activity);
                }
            }
            catch { }
        }
        /// <summary>
        /// 处理会员支付（锁定或清除）
        /// </summary>
        /// <returns></returns>
        bool HandleMember()
        {
            // With paylines above zero the member step is skipped and counted as done.
            if (SAM_MenuModel.paylines > 0)
            {
                return true;
            }
            bool hasmember = false;
            // Member handling is only needed if a checkout payment has a member number and
            // fanjieflag 0.
            var checkoutPayments = GetCheckOutPaymentList(false);
            if (checkoutPayments != null && checkoutPayments.Count > 0)
            {
                foreach (var item in checkoutPayments)
                {
                    if (!string.IsNullOrEmpty(item.memberno) && item.fanjieflag == 0)
                    {
                        hasmember = true;
                        break;
                    }
                }
            }

            // Short-circuit order: with no member payment the method returns true. Otherwise
            // LockMember is tried, and ClearMember runs only if locking returns false, so the
            // result is false only when both fail.
            return !hasmember || LockMember() || ClearMember();
        }
        /// <summary>
        /// 清空会员相关
        /// </summary>
        /// <returns></returns>
        bool ClearMember()
        {
            try
            {
                // Member card panels are copied into a separate list before
                // PmrpCRM_CloseButtonClick is called on each, so the loop does not enumerate
                // payMethodWrap.Children while those handlers act on it.
                List<MemberCardPayResultPanel> mcprList = new List<MemberCardPayResultPanel>();
                foreach (var item in payMethodWrap.Children)
                {
                    if (item is MemberCardPayResultPanel)
                    {
                        var cashier = item as MemberCardPayResultPanel;
                        if (cashier != null)
                        {
                            mcprList.Add(cashier);
                        }
                    }
                }
                foreach (var mcpr in mcprList)
                {
                    PmrpCRM_CloseButtonClick(mcpr.imgCloseButton, null);
                }
                // After the close handlers, any member card panel still present means clearing did
                // not finish, so the reminder is shown and false is returned.
                foreach (var item in payMethodWrap.Children)
                {
                    if (item is MemberCardPayResultPanel)
                    {
                        //有悦卡付存在
                        new PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder(Application.Current.FindResource("m_202205161150").ToString(), 2).ShowDialog();
                        return false;
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 传递锁定引用并锁定
        /// </summary>
        /// <returns></returns>
        bool LockMember()
        {
            try
            {
                // islock stays true when no panel needs locking, for example when every member
                // panel has zero spend and no coupons.
                bool islock = true;

                foreach (var item in payMethodWrap.Children)
                {
                    if (item is MemberCardPayResultPanel)
                    {
                        var cashier = item as MemberCardPayResultPanel;
                        if (cashier != null)
                        {
                            // A panel needs locking only if it spends something or gives away
                            // coupons in cpqList. Spending means the sum of credit, coupon,
                            // balance and dish-coupon amounts is above zero.
                            if (cashier.PaySuccessfulResultInfo.CashForCredit + cashier.PaySuccessfulResultInfo.CashForCoupons + cashier.PaySuccessfulResultInfo.CashForBalance + cashier.PaySuccessfulResultInfo.CashForDishesCoupons > 0 || (cashier.PaySuccessfulResultInfo.cpqList != null && cashier.PaySuccessfulResultInfo.cpqList.Count > 0))//有支出 或有赠送东西
                            {
                                var responseModelquery = new MemberService().DealLockquery(cashier.PaySuccessfulResultInfo.CardNumber, cashier.PaySuccessfulResultInfo.IsStoreCard);
                                // A failed or unreadable status query counts as a lock failure and
                                // stops the scan at this panel.
                                if (responseModelquery == null || responseModelquery.code != "0" || responseModelquery.list == null || responseModelquery.list.errcode != 0)
                                {
                                    islock = false;
                                    break;
                                }
                                else
                                {
                                    // The lock call is made only when the query returns a res
                                    // whose status is not 1. A null res or status 1 skips the
                                    // call, and the panel does not count as a failure.
                                    if (responseModelquery != null && responseModelquery.code == "0" && responseModelquery.list != null && responseModelquery.list.errcode == 0 && responseModelquery.list.res != null && responseModelquery.list.res.status != 1)
                                    {
                                        // MemQcNo, when present, replaces the card number as cno.
                                        string cno = cashier.PaySuccessfulResultInfo.CardNumber;
                                        if (!string.IsNullOrEmpty(cashier.PaySuccessfulResultInfo.MemQcNo))
                                        {
                                            cno = cashier.PaySuccessfulResultInfo.MemQcNo;
                                        }
                                        // biz_id and lock_biz_id both come from the preview's
                                        // biz_id. deno_coupon_ids is null rather than an empty
                                        // array when there are no coupons.
                                        var responseModel = new MemberService().DealLock(new DealLockRequestModel()
                                        {
                                            isstorecard = cashier.PaySuccessfulResultInfo.IsStoreCard,
                                            biz_id = cashier.PaySuccessfulResultInfo.DealPreviewBizContent.biz_id,//这个要付款码接口主动给的biz_id
                                            cashier_id = -1,
                                            cno = cno,
                                            deno_coupon_ids = cashier.PaySuccessfulResultInfo.cpqList == null || cashier.PaySuccessfulResultInfo.cpqList.Count == 0 ? null : cashier.PaySuccessfulResultInfo.cpqList.Select(c => c.couponid).ToArray(),
                                            is_mall = 0,
                                            lock_biz_id = cashier.PaySuccessfulResultInfo.DealPreviewBizContent.biz_id,
                                            sub_balance = cashier.PaySuccessfulResultInfo.DealPreviewBizContent.sub_balance,
                                            sub_credit = cashier.PaySuccessfulResultInfo.DealPreviewBizContent.sub_credit
                                        });
                                        // Any lock response that is not a success counts as a
                                        // failure and ends the loop, so panels after it are not
                                        // attempted.
                                        if (responseModel == null || responseModel.code != "0" || responseModel.list == null || responseModel.list.errcode != 0)
                                        {
                                            islock = false;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                if (!islock)//锁失败需要提示
                {
                    // On failure MemberPayReminder is shown. A false dialog result retries the
                    // whole scan recursively and returns that attempt's result, repeating for as
                    // long as the dialog returns false. A true result returns false, so
                    // HandleMember falls through to ClearMember.
                    var pr = new MemberPayReminder() { Owner = this };
                    if (!pr.ShowDialog().Value)
                    {
                        return LockMember();
                    }


                }
                return islock;
            }
            catch
            {
                // Any exception ends as a lock failure, without the reminder.
                return false;
            }
        }

        /// <summary>
        /// 是否有押金支付方式存在
        /// </summary>
        /// <returns></returns>
        bool IsCollectDeposited()
        {
            // Unlike UpdateDeposit and its isCollectDeposited field, this reads the panels'
            // PayAmount and ignores the syj checkbox. It returns true if any panel of type 1, 3, 7
            // or 12 pays at least deposit_amount. Example: with deposit_amount 50, a type 7 panel
            // paying 50 gives true, and with deposit_amount 0 any eligible panel qualifies.
            foreach (var item in payMethodWrap.Children)
            {
                if (item is PayMethodResultPanel)
                {
                    var cashier = item as PayMethodResultPanel;
                    if (cashier.PayMethodModel.pmtype == 1 || cashier.PayMethodModel.pmtype == 3 || cashier.PayMethodModel.pmtype == 7 || cashier.PayMethodModel.pmtype == 12)
                    {
                        if (cashier != null && cashier.PayAmount >= deposit_amount)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }


        public bool payMethodWrapCount()
        {
            try
            {
                // Returns true when more than four panels are present. An exception also reports
                // true, so callers treat the wrapper as full when the count cannot be read.
                if (payMethodWrap.Children.Count > 4)
                {
                    return true;

                }
                return false;
            }
            catch (Exception ex)
            {
                WriteLog("payMethodWrapCount出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return true;
            }
        }
    }
}
