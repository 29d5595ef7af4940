/*
 * Reconciles member-related payments in the settle-accounts window, both when a member is about to
 * be applied and when an existing bill is reloaded. Member numbers and payment rows are read from
 * the bill model's payinfo JSON and paymentlist, and from the result panels in payMethodWrap.
 * Those panels also drive the close-button visibility and the member-removal flow.
 * CheckMemberpayMethodBoolVoid returns a 0/1/2 code. When a loaded bill has no pay lines,
 * payMethodWrapInsertVoid marks at most one checkout payment as carrying the deposit.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.FastFood;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Models;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.PosInfos;
using PelvaVia.Catering.Licenses;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using PelvaVia.Catering.UpdateHelper;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Design;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    /// <summary>
    /// SettleAccounts.xaml 的交互逻辑
    /// </summary>
    public partial class SettleAccountsMain : Window, IPluginHost
    {
        //调用会员充值弹
        private void CheckOpenMemberButtonClickVoid(string membernoTmp)
        {
            // The member is skipped if SAM_MenuModel.paymentlist already holds an entry for the
            // trimmed member number, so the member window is not opened twice for the same card.
            if (SAM_MenuModel.paymentlist != null && SAM_MenuModel.paymentlist.Where(o => o.memberno == membernoTmp.Trim()).Count() > 0)
            {
                WriteLog(membernoTmp + "-存在相同的会员信息不再打开会员");
            }
            else
            {
                // The list starts and ends with commas, so the later IndexOf on ",no," matches
                // whole numbers only: ",200," does not match inside ",1200,".
                string memberlist = ",";
                var paylist = Classloc.DeserializeJsonToList<PaymentListItem>(statement1.MenuModel.payinfo ?? "");
                if (paylist?.Count > 0)
                {
                    // Only pmtype 2 rows are taken, and each row is cloned, so the filtering below
                    // works on copies of the deserialized items.
                    var payListByMember = paylist.FindAll(o => o.pmtype == 2).ToList().Select(item => (PaymentListItem)item.Clone()).ToList();
                    // Keeps a row only when it is the first with its serialno. Example: serialnos
                    // A, A, B give the rows at indexes 0 and 2.
                    var memberPaySerialno = payListByMember.Where((x, y) => payListByMember.FindIndex(z => z.serialno == x.serialno) == y).ToList();
                    for (int j = 0; j < memberPaySerialno.Count(); j++)
                    {
                        var memberpay = payListByMember.FindAll(o => o.serialno == memberPaySerialno[j].serialno).ToList();
                        if (memberpay?.Count > 0)
                        {
                            // Each serial number adds the memberno of its first row. For A/100,
                            // A/100, B/200 the list becomes ",100,200,".
                            memberlist += memberpay[0].memberno + ",";
                        }
                    }


                }
                // MemberButton_Click is called with null sender and args only when the member
                // number is not in payinfo. This test uses membernoTmp untrimmed.
                if (memberlist.IndexOf("," + membernoTmp + ",") == -1)
                    MemberButton_Click(null, null);
            }
        }

        //检查三分消费者券是否添加有必点菜
        private void CheckCouponsDishesNameVoid()
        {
            // CheckCouponsDishes is called twice. The false call only supplies the comma-separated
            // names used to decide whether anything is needed. The true call runs after the
            // function panel has been built.
            var namestr = CheckCouponsDishes(false);
            if (!string.IsNullOrEmpty(namestr))
            {
                namestr = namestr.TrimEnd(',');
                // Plugins are loaded before LoadFunctionPanel receives the names, and the trailing
                // commas are already stripped.
                this.LoadPlugins();
                this.LoadFunctionPanel(namestr);
                CheckCouponsDishes(true);
            }
        }

        /// <summary>
        /// 赋值老的活动模型
        /// </summary>
        private void SetOldActvityModel()
        {
            // OldActivity is filled from the menu's discount only when discountid is positive. Any
            // exception is caught and discarded, so OldActivity keeps whatever fields were set
            // before it.
            try
            {
                if (SAM_MenuModel.discountid > 0)
                {
                    OldActivity.activityId = SAM_MenuModel.discountid;
                    OldActivity.activityType = SAM_MenuModel.dstype;
                    OldActivity.activityName = SAM_MenuModel.discountname;
                    OldActivity.mutualpmid = SAM_MenuModel.mutualpmid;
                }
            }
            catch (Exception)
            {

            }
        }

        private void setImgCloseButtonVisibility()
        {
            // Hides the close button on reversed (fanjieflag 1) payments while dChaoE plus
            // dNoConsume is positive. When that sum is exactly zero, the second branch shows them
            // again. With no pay lines, or a negative sum, nothing changes.
            if (SAM_MenuModel.paylines >= 1 && (dChaoE + dNoConsume) > 0)
            {
                foreach (object o in this.payMethodWrap.Children)
                {
                    if (o is PayMethodResultPanel)
                    {
                        PayMethodResultPanel p = o as PayMethodResultPanel;
                        if (p != null)
                        {
                            // A PayMethodResultPanel needs fanjieflag 1 here. A member-card panel
                            // also qualifies when its result is a Weix order.
                            if (p.PayMethodModel.fanjieflag == 1)
                            {
                                if (p.imgCloseButton.Visibility == Visibility.Visible)
                                {
                                    p.imgCloseButton.Visibility = Visibility.Hidden;
                                }
                            }
                        }
                    }
                    else if (o is MemberCardPayResultPanel)
                    {
                        MemberCardPayResultPanel m = o as MemberCardPayResultPanel;
                        if (m != null)
                        {
                            if (m.PaySuccessfulResultInfo.fanjieflag == 1 || m.PaySuccessfulResultInfo.IsWeixOrder)
                            {
                                if (m.imgCloseButton.Visibility == Visibility.Visible)
                                {
                                    m.imgCloseButton.Visibility = Visibility.Hidden;
                                }
                            }
                        }
                    }
                }
            }
            else if (SAM_MenuModel.paylines >= 1 && (dChaoE + dNoConsume) == 0)
            {
                foreach (object o in this.payMethodWrap.Children)
                {
                    if (o is PayMethodResultPanel)
                    {
                        PayMethodResultPanel p = o as PayMethodResultPanel;
                        if (p != null)
                        {
                            // When re-showing buttons, PayMethodResultPanels with pmid 25 are left
                            // as they are. The member-card branch has no such exclusion.
                            if (p.PayMethodModel.fanjieflag == 1 && p.PayMethodModel.pmid != 25)
                            {

                                p.imgCloseButton.Visibility = Visibility.Visible;

                            }
                        }
                    }
                    else if (o is MemberCardPayResultPanel)
                    {
                        MemberCardPayResultPanel m = o as MemberCardPayResultPanel;
                        if (m != null)
                        {
                            if (m.PaySuccessfulResultInfo.fanjieflag == 1 || m.PaySuccessfulResultInfo.IsWeixOrder)
                            {
                                m.imgCloseButton.Visibility = Visibility.Visible;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 检查是否存在会员支付
        /// </summary>

        private int CheckMemberpayMethodBoolVoid()
        {
            bool havezhengping = false;
            // Scans for a coupon panel (passages 3, pmtype 2) that only counts when
            // Public.backgroundType is 1 or 2. The loop stops at the first match.
            foreach (object o in this.payMethodWrap.Children)
            {
                if (o is PayMethodResultPanel)
                {
                    PayMethodResultPanel p = o as PayMethodResultPanel;
                    if (p.passages == 3)
                    {
                        //判断是否是新三分券
                        if (Public.backgroundType == 1 || Public.backgroundType == 2)
                        {
                            if (p.PayMethodModel.pmtype == 2)
                            {
                                havezhengping = true;
                                break;
                            }
                        }
                    }
                }
            }

            // Returns 0 with no dialog when there is neither a member-card payment nor such a
            // coupon. Otherwise the user must confirm that removing the member cancels its
            // payments, discounts, points and vouchers.
            if (HasMemberCardPayMethod() || havezhengping)
            {
                FastFoodTuiKuanMemberWindow w = new FastFoodTuiKuanMemberWindow(Application.Current.TryFindResource("str_Changesinorderscanaffectthecreditsandcouponinformationalreadygeneratedbymembers").ToString(),
                    Application.Current.TryFindResource("str_Afterthewithdrawalofmembershipallthepaymentmethodspreferencesbonuspointsandvouchersusedinthisorderwillbecancelled").ToString()
                    );
                w.Owner = this;//获取父窗口
                w.Background.Opacity = 0.7;
                w.ShowInTaskbar = false;
                // On confirmation the activity is restored first. SetNewactivity runs while
                // OldActivity still holds the earlier values, and it is replaced with an empty
                // ActivityInfo only afterwards.
                if ((bool)w.ShowDialog())
                {
                    //将活动还原
                    SetNewactivity();
                    OldActivity = new ActivityInfo();
                    //清除会员支付的记录
                    for (int i = this.payMethodWrap.Children.Count - 1; i >= 0; i--)
                    {
                        // Children are walked from the end because the close handlers can remove
                        // panels. The bounds check covers the list shrinking during the loop.
                        if (this.payMethodWrap.Children.Count > 0 && i < this.payMethodWrap.Children.Count)
                        {
                            if (this.payMethodWrap.Children[i] is MemberCardPayResultPanel)
                            {
                                MemberCardPayResultPanel m = this.payMethodWrap.Children[i] as MemberCardPayResultPanel;
                                // Member-card panels from Weix orders are kept. Every other
                                // member-card panel is closed through the same handler as its
                                // close button.
                                if (!m.PaySuccessfulResultInfo.IsWeixOrder)
                                    PmrpCRM_CloseButtonClick(m.imgCloseButton, null);//关闭会员
                            }
                            if (this.payMethodWrap.Children[i] is PayMethodResultPanel)
                            {
                                PayMethodResultPanel p = this.payMethodWrap.Children[i] as PayMethodResultPanel;
                                // Coupon panels are removed only under the same passages,
                                // backgroundType and pmtype conditions used in the detection scan
                                // above.
                                if (p.passages == 3)
                                {
                                    //判断是否是新三分券
                                    if (Public.backgroundType == 1 || Public.backgroundType == 2)
                                    {
                                        if (p.PayMethodModel.pmtype == 2)
                                        {
                                            WeiShengHuoCouponCloseButtonClick(p.imgCloseButton);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // 1 means the member was removed after confirmation, and 2 means the user
                    // declined.
                    return 1;
                }
                else
                {
                    return 2;
                }
            }
            return 0;
        }

        /// <summary>
        /// 拉台账中生成支付方式
        /// </summary>
        /// <param name="getMenuByTableModelTmp"></param>
        private void payMethodWrapInsertVoid(getMenuByTableModel getMenuByTableModelTmp)
        {
            // UsedCqpList is never left null, even when the model has no couponsused.
            UsedCqpList = getMenuByTableModelTmp.couponsused ?? new List<couponsusedClass>();
            var paylist = Classloc.DeserializeJsonToList<PaymentListItem>(getMenuByTableModelTmp.payinfo ?? "");
            //支付生成   
            if (paylist != null && paylist.Count > 0)
            {
                // Rows from the payinfo JSON are inserted with mode 0 and an empty coupon list.
                // Rows from paymentlist, below, use mode 1 with the model's coupons.
                payMethodWrapChildrenInsertVoid(getMenuByTableModelTmp, paylist, 0, new List<couponsusedClass>());
            }
            if (getMenuByTableModelTmp.paymentlist != null)
            {
                paylist = new List<PaymentListItem>();
                paylist = getMenuByTableModelTmp.paymentlist;
                if (paylist.Count > 0)
                {
                    // The couponsused passed on is read from the model's Clone() result, not
                    // straight from the model.
                    var couponsused = ((getMenuByTableModel)getMenuByTableModelTmp.Clone()).couponsused;
                    payMethodWrapChildrenInsertVoid(getMenuByTableModelTmp, paylist, 1, couponsused);
                }

            }
            // Deposit assignment runs only when the bill has no pay lines yet.
            if (getMenuByTableModelTmp.paylines == 0)
            {
                var checkoutPayments = GetCheckOutPaymentList(false, false);
                bool bPayHaveDeposit = false;
                //检查支付方式是否可承担押金
                for (int i = 0; i < checkoutPayments.Count; i++)
                {
                    var paymentListItem = checkoutPayments[i];
                    // Only pmtype 1, 3, 7 and 12 can carry the deposit. Each of them has
                    // pay_deposit reset to 0 first.
                    if (paymentListItem.pmtype == 1 || paymentListItem.pmtype == 3 || paymentListItem.pmtype == 7 || paymentListItem.pmtype == 12)
                    {
                        paymentListItem.pay_deposit = 0;
                        // The first qualifying payment whose price covers deposit_amount takes it,
                        // and the flag stops any later one. Example: deposit 50 with prices 30,
                        // 80, 100 marks only the 80 payment.
                        if (!bPayHaveDeposit && paymentListItem.price >= deposit_amount)
                        {
                            paymentListItem.pay_deposit = 1;
                            paymentListItem.deposit_amount = deposit_amount;
                            bPayHaveDeposit = true;
                        }
                    }
                }
            }
        }
    }
}
