/*
 * Handles coupon choice on the member-card payment screen. When a coupon control's count changes,
 * the callback checks the new count against the mutual-exclusion rules, the per-control and
 * per-template limits, the payment-method result and the amount still to pay, then turns the count
 * into one MemberCouponModel per coupon id in UsedCouponList. A rejection restores the count box
 * from its Tag, which holds the last accepted count, and a successful pass copies the text into
 * the Tag. Dish coupons claim single dishes through the IsNoDeduction flag, which
 * DishesInfoSetIsNoDeduction rebuilds from UsedCouponList before new dishes are taken. After each
 * change SumCouponsMoeny recomputes the cash and dish totals, refreshes the summary labels and
 * calls InitUse.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Returns;
using static PelvaVia.Catering.UIs.WpfPos.Global;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using PelvaVia.Catering.Plugger;
using System.Windows.Threading;
using PelvaVia.Catering.Models.Member;
using System.ComponentModel;
using System.Windows.Interop;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.UIs.PublicForms;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls
{
    /// <summary>
    /// MemberCardPay.xaml 的交互逻辑
    /// </summary>
    public partial class MemberCardPay : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Puts a "no special offer" choice into wp_discount. Its Tag is an ActivityInfo with
        /// activityId -1 and an empty mutualpmid, so handlers reading the Tag can tell it from a
        /// real activity. It joins radio group "ds", so checking it unchecks any other button in
        /// that group.
        /// </summary>
        void wpdiscountChildrenInsert()
        {
            //插入无优惠
            System.Windows.Controls.RadioButton rb = new System.Windows.Controls.RadioButton();
            rb.Style = (Style)FindResource("RectRadioStyle");
            rb.Margin = new System.Windows.Thickness(0, 0, 12, 12);
            rb.Content = Application.Current.TryFindResource("str_Nospecialoffer").ToString();

            rb.Tag = new ActivityInfo() { activityId = -1, activityName = Application.Current.TryFindResource("str_Nospecialoffer").ToString(), mutualpmid = "" };
            rb.GroupName = "ds";
            rb.GotFocus += new RoutedEventHandler(Rb_GotFocus);
            rb.KeyDown += new KeyEventHandler(Rb_KeyDown);
            rb.Checked += new RoutedEventHandler(Rb_Checked);
            rb.TouchDown += new System.EventHandler<System.Windows.Input.TouchEventArgs>(Rb_Checked);
            // Inserting at index 0 keeps this choice first even if other children are already in
            // the panel.
            wp_discount.Children.Insert(0, rb);
        }

        /// <summary>
        /// 会员券选择结果回调
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Mcp_MemberCouponsIsUseChanged(object sender, RoutedEventArgs e)
        {
            // Marking the event handled stops it from bubbling further; a null event argument is
            // tolerated.
            if (e != null)
            {
                e.Handled = true;
            }
            // Stays empty in the removal branch; in the cash branch it collects one model per
            // selected coupon id.
            List<MemberCouponModel> selectMcmListTmp = new List<MemberCouponModel>();
            MemberCouponControl mcp = sender as MemberCouponControl;
            MemberCouponModel coupon = mcp.Coupon;
            TextBox tx = mcp.txt_count;
            // Toasts are anchored to the cash or the dish coupon grid. CouponType 1 is cash and
            // any other value is handled as a dish coupon.
            FrameworkElement panel;
            if (coupon.CouponType == 1)//现金券。
            {
                panel = this.grdCouponsForCash;
            }
            else
            {
                panel = this.grdCouponsForDishes;
            }
            #region 优惠券选择时便进行的校验
            // The count box's Text is the requested count and its Tag the last accepted one; each
            // rejection below writes the Tag back into the Text. Text that does not parse changes
            // nothing, and the Tag keeps its old value.
            int selectedNumber = 0;
            bool isCanParse = int.TryParse(tx.Text.ToString(), out selectedNumber);
            if (isCanParse && selectedNumber <= 0)
            {
                // A count of zero or less drops every entry of this coupon, then rebuilds the dish
                // flags and totals from what remains.
                UsedCouponList.RemoveAll(c => c.CouponIds == coupon.CouponIds && c.TemplateId == coupon.TemplateId);
                DishesInfoSetIsNoDeduction(coupon.DisheInfos, UsedCouponList);
                UsedCouponList.AddRange(selectMcmListTmp);
                this.SumCouponsMoeny();

            }
            else if (isCanParse && selectedNumber > 0)
            {
                #region 优惠券与优惠券之间的校验
                // On a mutual-exclusion failure the helpers have already restored the count, so
                // this just returns without advancing the Tag.
                if (!checkCouponList(mcp, panel))
                    return;
                #endregion

                #region 用券时，使用赠品类的判断
                string mess = "";
                // A true result from CheckPayMethodResultUseCoupon rejects the selection. mess is
                // shown only when IsSumCoupon is set, and the count is restored in either case.
                if (CheckPayMethodResultUseCoupon(SetUseCouponModelVoid(mcp.Coupon), out mess))
                {
                    if (IsSumCoupon)
                    {
                        Toast.makeText(panel, string.Format(mess)).show();
                    }
                    mcp.txt_count.Text = mcp.txt_count.Tag.ToString();
                    return;
                }
                //现金券时，权益判断
                else if (Convert.ToInt32(mcp.txt_count.Tag.ToString()) < selectedNumber && OutstandingAmount <= 0 && coupon.CouponType == 1
                    && Source.IsLimitMoney == 0
                    )
                {
                    // Reached when a cash coupon's count was raised while OutstandingAmount is
                    // zero or less and IsLimitMoney is 0. The message depends on whether mcp.args
                    // is an Image. The count is restored only under IsSumCoupon, but the method
                    // returns in both cases, so the Tag is not advanced.
                    if (IsSumCoupon)
                    {
                        if (mcp.args is System.Windows.Controls.Image)
                        {
                            Toast.makeText(panel, Application.Current.TryFindResource("str_Nooutstandingamountnofurtheruseisallowed").ToString()).show();
                        }
                        else
                        {
                            Toast.makeText(panel
                                , string.Format(Application.Current.TryFindResource("str_0toomuchdeductiblepleasemodifythenumberofvoucherused").ToString(), (coupon.CouponType == 1 ? Application.Current.TryFindResource("str_Voucher").ToString() : Application.Current.TryFindResource("str_Dishesvoucher").ToString()))).show();
                        }
                        mcp.txt_count.Text = mcp.txt_count.Tag.ToString();
                    }
                    return;
                }


                #endregion

                #region 单次使用数量设置的判断
                // MaxCount caps the count on this single control; 0 or less means no cap.
                if (coupon.MaxCount > 0 && selectedNumber > coupon.MaxCount)
                {
                    if (IsSumCoupon)
                    {
                        Toast.makeText(panel, string.Format(Application.Current.TryFindResource("str_Thecouponcanbeusedupto0atatime").ToString(), coupon.MaxCount)).show();
                    }
                    mcp.txt_count.Text = mcp.txt_count.Tag.ToString();
                    return;
                }
                #endregion

                #region 总共使用数量设置的判断
                // Adds up the counts and the MaxCount values of every control in the same wrap
                // panel that shares this TemplateId. For example, two controls of one template
                // holding 2 and 3 give numberTotal 5, and with MaxUse 4 the selection is rejected.
                // Empty or "0" texts are skipped; any other text goes through Convert.ToInt32.
                int numberTotal = 0;
                int maxCountTotal = 0;
                if (coupon.CouponType == 1)
                {
                    foreach (var rb in this.wp_couponForCash.Children)
                    {
                        MemberCouponControl mcpTmp = rb as MemberCouponControl;
                        if (coupon.TemplateId == mcpTmp.Coupon.TemplateId)
                        {

                            string ct = mcpTmp.txt_count.Text.ToString();
                            if (!string.IsNullOrEmpty(ct) && ct != "0")
                                numberTotal += Convert.ToInt32(ct);
                            maxCountTotal += mcpTmp.Coupon.MaxCount;
                        }
                    }
                }
                else//菜品券
                {
                    foreach (var rb in this.wp_couponForDishes.Children)
                    {
                        MemberCouponControl mcpTmp = rb as MemberCouponControl;
                        if (coupon.TemplateId == mcpTmp.Coupon.TemplateId)
                        {
                            string ct = mcpTmp.txt_count.Text.ToString();
                            if (!string.IsNullOrEmpty(ct) && ct != "0")
                                numberTotal += Convert.ToInt32(ct);
                            maxCountTotal += mcpTmp.Coupon.MaxCount;
                        }
                    }
                }
                // MaxUse limits the template's total across all its controls; 0 or less turns the
                // check off.
                if (coupon.MaxUse > 0 && numberTotal > coupon.MaxUse)
                {
                    if (IsSumCoupon)
                    {
                        Toast.makeText(panel, string.Format(Application.Current.TryFindResource("str_Thecouponcanbeusedupto0atatime").ToString(), coupon.MaxUse)).show();
                    }
                    mcp.txt_count.Text = mcp.txt_count.Tag.ToString();
                    return;
                }

                // The summed MaxCount limit is skipped only for a dish coupon with attribute 0
                // that lists exactly one dish. Every other coupon must keep numberTotal within
                // maxCountTotal whenever that total is positive.
                if (!(coupon.MemberCoupon.attribute == 0 && coupon.CouponType == 2 && coupon.DisheInfos.Count == 1))
                {
                    if (maxCountTotal > 0 && numberTotal > maxCountTotal)
                    {
                        if (IsSumCoupon)
                        {
                            Toast.makeText(panel, string.Format(Application.Current.TryFindResource("str_Thecouponcanbeusedupto0atatime").ToString(), maxCountTotal)).show();
                        }

                        mcp.txt_count.Text = mcp.txt_count.Tag.ToString();
                        return;
                    }
                }


                #endregion

                //如果是额满打折的优惠券，则会影响快捷支付平台的优惠券的计算，所以此处需要控制
                #region 如果是额满打折优惠券，则判断是否达到额满
                if (coupon.CouponType == 1 && selectedNumber > Convert.ToInt32(mcp.txt_count.Tag.ToString()) && coupon.AcDenomination > 0)
                {
                    // This block runs only when a cash coupon with a positive denomination is
                    // being raised. residue is the amount still to pay: total consumption minus
                    // change, earlier payments and the balance and points typed in, rounded to
                    // cents. When IsCollectDeposit is 0, the deposit amount is added back.
                    double tmpUseCredit = 0;
                    double.TryParse(txtUseCredit.Text.ToString(), out tmpUseCredit);
                    double tmpUseBalance = 0;
                    double.TryParse(txtUseBalance.Text.ToString(), out tmpUseBalance);
                    double shopsffcountcouponsum = 0;
                    double residue = Math.Round(TotalConsume - ChangeAmount - OldFuKuan - tmpUseBalance - tmpUseCredit, 2, MidpointRounding.AwayFromZero);
                    //部分区分储值是否作用为赠送储值。0-作用为赠送储值；1-不作用为储值。
                    if (Source.IsCollectDeposit == 0)
                    {
                        residue += Source.depositMoney;
                    }
                    // Points reduce the coupon ceiling only when memberintegralprice is not -1 and
                    // the use-points box is checked.
                    double Integral = 0;
                    if (memberintegralprice != -1)
                    {
                        if (cb_isUse.IsChecked.Value)
                        {
                            Integral = double.Parse(double.Parse(txtUseCredit.Text).ToString("f2"));
                        }
                    }
                    // When membercouponsprice is not -1, the ceiling is the smaller of residue and
                    // that price minus enableCouponPriceAlready and points; otherwise residue
                    // alone is the ceiling.
                    if (membercouponsprice != -1)
                    {
                        shopsffcountcouponsum = Math.Round(membercouponsprice - enableCouponPriceAlready - Integral, 2, MidpointRounding.AwayFromZero) < residue ? Math.Round(membercouponsprice - enableCouponPriceAlready - Integral, 2, MidpointRounding.AwayFromZero) : residue;
                    }
                    else
                    {
                        shopsffcountcouponsum = residue;
                    }
                    // With IsLimitMoney 0, the selection is rejected once the coupons before the
                    // last one already reach the ceiling, so the last coupon may overshoot. With
                    // ceiling 100, denomination 30 and no other cash coupons, a count of 4 passes
                    // (3 × 30 = 90 < 100) but 5 fails (4 × 30 = 120 ≥ 100), and the toast suggests
                    // Math.Ceiling(100 / 30) = 4.
                    if ((Source.IsLimitMoney == 0) && (Convert.ToInt32(selectedNumber) - 1) * coupon.AcDenomination + SumCouponsCashMoneyTmp(coupon) >= shopsffcountcouponsum)
                    {
                        Toast.makeText(panel, string.Format(Application.Current.TryFindResource("str_UseToCompleteThePayment").ToString(), Math.Ceiling((shopsffcountcouponsum - SumCouponsCashMoneyTmp(coupon) < 0 ? 0 : shopsffcountcouponsum - SumCouponsCashMoneyTmp(coupon)) / coupon.AcDenomination))).show();
                        mcp.txt_count.Text = mcp.txt_count.Tag.ToString();
                        return;
                    }
                    // When IsCollectDeposit is 1, the full face value of the chosen coupons plus
                    // the other cash coupons may not exceed the first order's totalconsume. A
                    // modal reminder is shown here whatever IsSumCoupon is.
                    if (this.Source.IsCollectDeposit == 1 && (coupon.AcDenomination * selectedNumber + SumCouponsCashMoneyTmp(coupon)) > _olist[0].totalconsume)
                    {
                        new PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder(Application.Current.FindResource("m_202206061426").ToString(), 2).ShowDialog();
                        mcp.txt_count.Text = mcp.txt_count.Tag.ToString();
                        return;
                    }
                }
                #endregion

                //显示已选中的优惠券
                if (coupon.CouponType == 1)//现金券。
                {
                    // Builds one model per selected cash coupon, taking ids from CouponIds in
                    // order, so the count must not exceed the number of ids. AcSale_money is
                    // looked up by id: a missing id gives 0, and -1 is stored as 0.
                    for (int i = 0; i < selectedNumber; i++)
                    {
                        int acSale_Money = 0;
                        coupon.AcSale_money_list.TryGetValue(coupon.CouponIds[i], out acSale_Money);
                        MemberCouponModel model = new MemberCouponModel
                        {
                            AcDenomination = coupon.AcDenomination,
                            AcSale_money = acSale_Money == -1 ? 0 : acSale_Money,
                            CouponId = coupon.CouponIds[i],
                            CouponIds = coupon.CouponIds,
                            CouponsTitle = coupon.CouponsTitle,
                            CouponType = coupon.CouponType,
                            EnableAmount = coupon.EnableAmount,
                            FailureTime = coupon.FailureTime,
                            IsDiyDeno = coupon.IsDiyDeno,
                            LimitMixCoupons = coupon.LimitMixCoupons,
                            LimitType = coupon.LimitType,
                            MaxCount = coupon.MaxCount,
                            MaxUse = coupon.MaxUse,
                            MemberCoupon = coupon.MemberCoupon,
                            mixUseValue = coupon.mixUseValue,
                            TemplateId = coupon.TemplateId,
                            TotalConsume = coupon.TotalConsume,
                            UseableFlag = coupon.UseableFlag
                        };
                        selectMcmListTmp.Add(model);

                        // Each pass removes every entry of this coupon and re-adds the whole
                        // growing list. After the last pass UsedCouponList holds exactly
                        // selectedNumber entries for it, e.g. 3 entries for a count of 3, and the
                        // totals are recomputed on every pass.
                        UsedCouponList.RemoveAll(c => c.CouponIds == model.CouponIds && c.TemplateId == model.TemplateId);
                        DishesInfoSetIsNoDeduction(model.DisheInfos, UsedCouponList);
                        UsedCouponList.AddRange(selectMcmListTmp);
                        this.SumCouponsMoeny();
                    }
                }
                else
                {
                    // The dish coupon's old entries are dropped first; new ones are appended only
                    // after the combined set passes CheckDishesCouponEnabled. On a rejection the
                    // list is left without this coupon's entries.
                    UsedCouponList.RemoveAll(c => c.CouponIds == coupon.CouponIds && c.TemplateId == coupon.TemplateId);
                    // Attribute 1 dish coupons are not tied to a dish. Each model gets a null
                    // DisheInfo, so SumCouponsMoeny counts it in the dish coupon count but adds
                    // nothing to CouponsDishesMoney.
                    if (coupon.MemberCoupon.attribute == 1)
                    {
                        // The trial list holds the current entries plus the new ones, so
                        // CheckDishesCouponEnabled can judge the combined set before
                        // UsedCouponList changes. UsedCouponListTMP2 keeps only the new models, to
                        // be appended on success.
                        List<MemberCouponModel> UsedCouponListTMPTMP = new List<MemberCouponModel>();
                        List<MemberCouponModel> UsedCouponListTMP2;
                        foreach (var item in UsedCouponList)
                        {
                            UsedCouponListTMPTMP.Add(item);
                        }
                        UsedCouponListTMP2 = new List<MemberCouponModel>();
                        for (int i = 0; i < selectedNumber; i++)
                        {
                            MemberCouponModel model = new MemberCouponModel
                            {
                                AcDenomination = coupon.AcDenomination,
                                AcSale_money = 0,
                                CouponId = coupon.CouponIds[i],
                                CouponIds = coupon.CouponIds,
                                CouponsTitle = coupon.CouponsTitle,
                                DisheInfo = null,
                                DisheInfos = coupon.DisheInfos,
                                CouponType = coupon.CouponType,
                                EnableAmount = coupon.EnableAmount,
                                FailureTime = coupon.FailureTime,
                                IsDiyDeno = coupon.IsDiyDeno,
                                LimitMixCoupons = coupon.LimitMixCoupons,
                                LimitType = coupon.LimitType,
                                MaxCount = coupon.MaxCount,
                                MaxUse = coupon.MaxUse,
                                MemberCoupon = coupon.MemberCoupon,
                                mixUseValue = coupon.mixUseValue,
                                TemplateId = coupon.TemplateId,
                                TotalConsume = coupon.TotalConsume,
                                UseableFlag = coupon.UseableFlag,
                                discountRate = coupon.discountRate
                            };
                            UsedCouponListTMPTMP.Add(model);
                            UsedCouponListTMP2.Add(model);
                        }

                        if (!CheckDishesCouponEnabled(UsedCouponListTMPTMP, coupon))
                        {
                            mcp.txt_count.Text = mcp.txt_count.Tag.ToString();
                            return;
                        }

                        UsedCouponList.AddRange(UsedCouponListTMP2);
                        SumCouponsMoeny();
                    }
                    else
                    {

                        // Rebuilds the dish flags from the remaining entries only, so the dishes
                        // this coupon held before are free again for the assignment below.
                        DishesInfoSetIsNoDeduction(coupon.DisheInfos, UsedCouponList);

                        //选中优惠券时，先进行优惠券数量与相关菜品数量的校验
                        try
                        {
                            // The counts compared here do not depend on the dish, so the first
                            // dish settles it. When the count was raised, Cal_SubmitClick is
                            // called; then a null dish or a true result from
                            // MemberCardPayCheckCouponsAndDiscountsWindowOpenVoid breaks out, and
                            // anything else restores the count and returns. Any exception in this
                            // block is swallowed and selection carries on.
                            foreach (DishesInfo dinfo in coupon.DisheInfos)
                            {
                                double currentCount = 0;
                                double.TryParse(mcp.txt_count.Text.ToString(), out currentCount);
                                double initNumber = 0;
                                double.TryParse(mcp.txt_count.Tag.ToString(), out initNumber);
                                if (currentCount != initNumber && currentCount > initNumber)
                                {
                                    mcp.Cal_SubmitClick(null, null);
                                    if (dinfo == null || MemberCardPayCheckCouponsAndDiscountsWindowOpenVoid(dinfo))
                                        break;
                                    mcp.txt_count.Text = mcp.txt_count.Tag.ToString();
                                    return;
                                }
                            }
                        }
                        catch (Exception)
                        {

                        }


                        // Uses the same trial-list pattern as the attribute 1 branch, but here
                        // each new model is bound to a concrete dish.
                        List<MemberCouponModel> UsedCouponListTMPTMP = new List<MemberCouponModel>();
                        foreach (var item in UsedCouponList)
                        {
                            UsedCouponListTMPTMP.Add(item);
                        }
                        List<MemberCouponModel> UsedCouponListTMP2 = new List<MemberCouponModel>();
                        // Before each model is built, the whole selection is rejected when the
                        // entries already in UsedCouponList on this coupon's dishes number at
                        // least as many as the coupon's dishes. The new models are not in
                        // UsedCouponList yet, so this count is the same on every pass.
                        for (int i = 0; i < selectedNumber; i++)
                        {
                            //优惠券数量与菜品数量一样的时候，不再选择优惠券菜品
                            if (UsedCouponList.Where(c => c.DisheInfo != null && coupon.DisheInfos.Select(s => s.DisheNo).Contains(c.DisheInfo.DisheNo)).Count() >= coupon.DisheInfos.Count)
                            {
                                if (IsSumCoupon)
                                {
                                    Toast.makeText(panel, Application.Current.TryFindResource("str_Relateddisheshavebeenfullydeducted").ToString()).show();
                                }
                                mcp.txt_count.Text = mcp.txt_count.Tag.ToString();
                                return;
                            }
                            // If no dish is free, the model keeps this new DishesInfo rather than
                            // null, so SumCouponsMoeny still treats it as a dish deduction.
                            DishesInfo dishInfoTmp = new DishesInfo();

                            // Claims the first dish whose flag is still 0 and whose DisheNo is
                            // used fewer times than it appears in the coupon's list, then sets the
                            // flag so the next pass takes another dish. For dishes [A, A, B], a
                            // count of 2 and nothing used yet, pass one takes the first A; pass
                            // two skips it because its flag is 1 and takes the second A.
                            foreach (var item in coupon.DisheInfos)
                            {
                                if (UsedCouponList.FindAll(c => c.CouponType == 2 && c.DisheInfo != null && c.DisheInfo.DisheNo == item.DisheNo).Count < coupon.DisheInfos.FindAll(t => t.DisheNo == item.DisheNo).Count)
                                {//需要防止数量比较少时的同编码菜品，加个内循环判断数量
                                    if (item.IsNoDeduction == 0)
                                    {
                                        dishInfoTmp = item;
                                        item.IsNoDeduction = 1;
                                        break;
                                    }
                                }
                            }
                            int tmpCouponsallnum = 0;
                            // AcSale_money is looked up by coupon id as in the cash branch, with
                            // -1 stored as 0.
                            coupon.AcSale_money_list.TryGetValue(coupon.CouponIds[i], out tmpCouponsallnum);
                            MemberCouponModel model = new MemberCouponModel
                            {
                                AcDenomination = coupon.AcDenomination,
                                AcSale_money = tmpCouponsallnum == -1 ? 0 : tmpCouponsallnum,
                                CouponId = coupon.CouponIds[i],
                                CouponIds = coupon.CouponIds,
                                CouponsTitle = coupon.CouponsTitle,
                                DisheInfo = dishInfoTmp,
                                DisheInfos = coupon.DisheInfos,
                                CouponType = coupon.CouponType,
                                EnableAmount = coupon.EnableAmount,
                                FailureTime = coupon.FailureTime,
                                IsDiyDeno = coupon.IsDiyDeno,
                                LimitMixCoupons = coupon.LimitMixCoupons,
                                LimitType = coupon.LimitType,
                                MaxCount = coupon.MaxCount,
                                MaxUse = coupon.MaxUse,
                                MemberCoupon = coupon.MemberCoupon,
                                mixUseValue = coupon.mixUseValue,
                                TemplateId = coupon.TemplateId,
                                TotalConsume = coupon.TotalConsume,
                                UseableFlag = coupon.UseableFlag,
                                discountRate = coupon.discountRate
                            };

                            UsedCouponListTMPTMP.Add(model);
                            UsedCouponListTMP2.Add(model);
                        }
                        // A rejection restores the count; the entries removed above stay out of
                        // UsedCouponList.
                        if (!CheckDishesCouponEnabled(UsedCouponListTMPTMP, coupon))
                        {
                            mcp.txt_count.Text = mcp.txt_count.Tag.ToString();
                            return;
                        }

                        UsedCouponList.AddRange(UsedCouponListTMP2);
                        SumCouponsMoeny();
                    }
                }
            }
            #endregion

            // Only a parsable count becomes the new baseline. Every early return above skips this
            // line, so a rejected count never reaches the Tag.
            if (isCanParse)
                tx.Tag = tx.Text;
        }

        /// <summary>
        /// 判断此优惠券是否与现有的优惠券互斥
        /// </summary>
        /// <param name="mcp"></param>
        /// <returns></returns>
        bool checkCouponList(MemberCouponControl mcp, FrameworkElement panel)
        {
            // Works on a copy, so the order-linked coupon below can join the comparison without
            // being added to UsedCouponList.
            List<MemberCouponModel> tmpUsedCouponList = new List<MemberCouponModel>();
            if (UsedCouponList != null && UsedCouponList.Count > 0)
                tmpUsedCouponList.AddRange(UsedCouponList);

            #region 当有与会员关联的优惠券的时候
            // When the first order carries an expandid, the account coupon whose coupon_ids
            // contain it is treated as already in use, and the new coupon must also be compatible
            // with it.
            if (!string.IsNullOrEmpty(_olist[0].expandid))
            {
                Coupon voucherAsTmp = UserAccount.coupons.Where(a => a.coupon_ids.Contains(_olist[0].expandid)).FirstOrDefault();
                if (voucherAsTmp != null)
                    tmpUsedCouponList.Add(new MemberCouponModel() { IsDiyDeno = voucherAsTmp.is_diy_deno, EnableAmount = voucherAsTmp.enable_amount, AcDenomination = voucherAsTmp.deno, AcSale_money_list = voucherAsTmp.sale_money_list, CouponIds = voucherAsTmp.coupon_ids, CouponsTitle = voucherAsTmp.title, FailureTime = voucherAsTmp.failure_time, CouponType = voucherAsTmp.type, MaxUse = voucherAsTmp.max_use, mixUseValue = voucherAsTmp.mix_use_value, LimitMixCoupons = voucherAsTmp.limit_mix_coupon, TemplateId = voucherAsTmp.template_id, LimitType = voucherAsTmp.limit_type, discountRate = voucherAsTmp.discountRate });
            }
            #endregion

            // Rules are checked only when something else is in use and this template is not among
            // it; raising the count of a template that is already used skips them.
            if (tmpUsedCouponList != null && tmpUsedCouponList.Count > 0 && tmpUsedCouponList.Where(o => o.TemplateId == mcp.Coupon.TemplateId).Count() == 0)
            {
                // mixUseValue is the chosen coupon's own rule: 1 means it must be used alone, 2
                // excludes the templates in LimitMixCoupons, and 3 allows only those templates.
                // Values 0, 2 and 3 first ask checkUsedCouponList whether the coupons in use
                // accept the new one; any other value passes.
                switch (mcp.Coupon.mixUseValue)
                {
                    case 0:
                        // checkUsedCouponList looks only at UsedCouponList, not at the
                        // order-linked coupon added to the copy.
                        if (!checkUsedCouponList(mcp, panel))
                        {
                            return false;
                        }
                        break;
                    case 1://不允许和任何券共用，此券只能单独使用，不可与其他任何代金券叠加使用
                        if (tmpUsedCouponList != null && tmpUsedCouponList.Count > 0)
                        {
                            if (IsSumCoupon)
                            {
                                Toast.makeText(panel, Application.Current.TryFindResource("str_Thevoucherdoesnotsupportusingwithothervoucher").ToString()).show();
                            }
                            mcp.txt_count.Text = mcp.txt_count.Tag.ToString();
                            return false;
                        }
                        break;
                    case 2://不能与其他的指定代金券共用（限制模式）
                        if (!checkUsedCouponList(mcp, panel))
                        {
                            return false;
                        }
                        if (tmpUsedCouponList != null && tmpUsedCouponList.Count > 0)
                        {
                            // Rejects when any coupon in the copy, the linked one included, has a
                            // template listed in LimitMixCoupons; the toast names the first match.
                            MemberCouponModel selConpon = tmpUsedCouponList.Find(c => mcp.Coupon.LimitMixCoupons.Contains(c.TemplateId));
                            if (selConpon != null)
                            {
                                if (IsSumCoupon)
                                {
                                    Toast.makeText(panel, string.Format(Application.Current.TryFindResource("str_Thisvoucherdoesnotsupportusingwith0").ToString(), selConpon.CouponsTitle)).show();
                                }
                                mcp.txt_count.Text = mcp.txt_count.Tag.ToString();
                                return false;
                            }
                        }
                        break;
                    case 3://除了指定的代金券外不能与任何其他的代金券共用（指定可用方案）
                        if (!checkUsedCouponList(mcp, panel))
                        {
                            return false;
                        }
                        // A null or empty LimitMixCoupons rejects nothing here; otherwise every
                        // coupon in the copy must have a listed template. With LimitMixCoupons
                        // [T5] and coupons T5 and T7 in use, T7 causes the rejection.
                        if (mcp.Coupon.LimitMixCoupons != null && mcp.Coupon.LimitMixCoupons.Count() > 0 && tmpUsedCouponList != null && tmpUsedCouponList.Count > 0)
                        {
                            foreach (var item in tmpUsedCouponList)
                            {
                                if (!mcp.Coupon.LimitMixCoupons.Contains(item.TemplateId))
                                {
                                    if (IsSumCoupon)
                                    {
                                        Toast.makeText(panel, string.Format(Application.Current.TryFindResource("str_Thisvoucherdoesnotsupportusingwith0").ToString(), item.CouponsTitle)).show();
                                    }
                                    mcp.txt_count.Text = mcp.txt_count.Tag.ToString();
                                    return false;
                                }
                            }
                        }
                        break;
                    default:
                        break;

                }
            }

            // Also returned when the copy is empty, when the template is already in use, and for
            // any other mixUseValue.
            return true;
        }

        /// <summary>
        /// 判断，正在选择使用的优惠券是否可以使用
        /// </summary>
        /// <param name="mcp"></param>
        /// <returns></returns>
        bool checkUsedCouponList(MemberCouponControl mcp, FrameworkElement panel)
        {
            // Each coupon already in use applies its own mixUseValue to the new template, the
            // mirror of checkCouponList. Rule 1 rejects any newcomer, 2 rejects it if its template
            // is in that coupon's LimitMixCoupons, and 3 rejects it if that list is non-empty and
            // lacks the template. The first rejecting coupon is named in the toast and the count
            // is restored.
            if (UsedCouponList != null && UsedCouponList.Count > 0 && UsedCouponList.Where(o => o.TemplateId == mcp.Coupon.TemplateId).Count() == 0)
            {
                foreach (var item in UsedCouponList)
                {
                    switch (item.mixUseValue)
                    {
                        case 1:
                            if (IsSumCoupon)
                            {
                                Toast.makeText(panel, string.Format(Application.Current.TryFindResource("str_0cannotbeusedwiththevoucher").ToString(), item.CouponsTitle)).show();
                            }
                            mcp.txt_count.Text = mcp.txt_count.Tag.ToString();
                            return false;
                        case 2:
                            if (item.LimitMixCoupons != null && item.LimitMixCoupons.Count() > 0 && item.LimitMixCoupons.Contains(mcp.Coupon.TemplateId) == true)
                            {
                                if (IsSumCoupon)
                                {
                                    Toast.makeText(panel, string.Format(Application.Current.TryFindResource("str_0cannotbeusedwiththevoucher").ToString(), item.CouponsTitle)).show();
                                }
                                mcp.txt_count.Text = mcp.txt_count.Tag.ToString();
                                return false;
                            }
                            break;
                        case 3:
                            // For example, a coupon in use with rule 3 and LimitMixCoupons [T5]
                            // blocks a new coupon of template T7 but lets T5 through.
                            if (item.LimitMixCoupons != null && item.LimitMixCoupons.Count() > 0 && item.LimitMixCoupons.Contains(mcp.Coupon.TemplateId) == false)
                            {
                                if (IsSumCoupon)
                                {
                                    Toast.makeText(panel, string.Format(Application.Current.TryFindResource("str_0cannotbeusedwiththevoucher").ToString(), item.CouponsTitle)).show();
                                }
                                mcp.txt_count.Text = mcp.txt_count.Tag.ToString();
                                return false;
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            // Nothing in use, or a template already in use, means no rule applies.
            return true;
        }

        /// <summary>
        /// Rebuilds the IsNoDeduction flags of the given dishes from scratch: all are set to 0,
        /// then each entry with a DisheInfo flags the first free dish with the same DisheNo and
        /// Pricea. The flags for a dish kind then match the number of entries on it; with dishes [A
        /// 20, A 20] and one entry on A at 20, only the first A is flagged. A null dish list does
        /// nothing, and a null coupon list just clears the flags.
        /// </summary>
        void DishesInfoSetIsNoDeduction(List<DishesInfo> DisheInfos, List<MemberCouponModel> UsedCouponListTmp)
        {
            //在优惠券与选中的菜，进行清空“使用情况”。
            if (DisheInfos != null)
            {
                foreach (var coustomerDiscountItem in DisheInfos)
                {
                    coustomerDiscountItem.IsNoDeduction = 0;
                }
                if (UsedCouponListTmp != null)
                {
                    foreach (var item in UsedCouponListTmp)
                    {
                        foreach (var coustomerDiscountItem in DisheInfos)
                        {
                            if (item.DisheInfo != null && item.DisheInfo.DisheNo == coustomerDiscountItem.DisheNo && item.DisheInfo.Pricea == coustomerDiscountItem.Pricea && coustomerDiscountItem.IsNoDeduction == 0)
                            {
                                coustomerDiscountItem.IsNoDeduction = 1;
                                break;
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// 已经使用的现金券金额（不包含优惠券是现金类型的同一张优惠券）
        /// </summary>
        /// <param name="couponTmp"></param>
        /// <returns></returns>
        double SumCouponsCashMoneyTmp(MemberCouponModel couponTmp)
        {
            // Sums the face values of cash coupons in use, leaving out entries whose template and
            // FailureTime both match couponTmp. With two entries of T1 at 10 sharing couponTmp's
            // expiry and one T2 at 50, passing that T1 coupon gives 50. A T1 entry with another
            // FailureTime would be added.
            double SumCouponsCashMoneyTmp = 0;
            foreach (var item in UsedCouponList)
            {
                if (item.CouponType == 1)//现金券。
                {
                    if (item.TemplateId != couponTmp.TemplateId)
                    {
                        Math.Round(SumCouponsCashMoneyTmp += item.AcDenomination, 2, MidpointRounding.AwayFromZero);
                    }
                    else if (item.TemplateId == couponTmp.TemplateId && item.FailureTime != couponTmp.FailureTime)
                    {
                        Math.Round(SumCouponsCashMoneyTmp += item.AcDenomination, 2, MidpointRounding.AwayFromZero);
                    }
                }
            }
            return SumCouponsCashMoneyTmp;
        }

        /// <summary>
        /// Recomputes all coupon totals from UsedCouponList alone, so it can follow any change to
        /// that list. Cash entries add their face value; dish entries count only with a DisheInfo.
        /// With IsDiyDeno the deduction is price × (1 − discountRate / 100), e.g. price 50 at rate
        /// 80 gives 10. Otherwise the smaller of price and face value is used, but the CRM figure
        /// takes the face value when the price is not above it (price 15, face 20 gives 15 and 20).
        /// </summary>
        void SumCouponsMoeny()
        {
            CouponsCashMoney = 0;
            CouponsDishesMoney = 0;
            // The previous CRM figure is logged before it is reset.
            WriteLog("SumCouponsMoeny方法-foreach循环前CouponsDishesMoneyForCrm" + CouponsDishesMoneyForCrm);
            CouponsDishesMoneyForCrm = 0;

            foreach (var item in UsedCouponList)
            {
                if (item.CouponType == 1)//现金券。
                {
                    CouponsCashMoney += item.AcDenomination;
                }
                else
                {
                    if (item.DisheInfo != null)
                    {
                        int index = item.CouponIds.ToList().IndexOf(item.CouponId);
                        if (item.IsDiyDeno)
                        {
                            CouponsDishesMoney += (item.DisheInfo.Pricea * (1 - item.discountRate * 0.01));
                            CouponsDishesMoneyForCrm += item.DisheInfo.Pricea * (1 - item.discountRate * 0.01);
                        }
                        else if (item.DisheInfo.Pricea > item.AcDenomination)
                        {
                            CouponsDishesMoney += item.AcDenomination;
                            CouponsDishesMoneyForCrm += item.AcDenomination;
                        }
                        else
                        {
                            CouponsDishesMoney += item.DisheInfo.Pricea;
                            CouponsDishesMoneyForCrm += item.AcDenomination;
                        }
                    }
                }
            }

            //统计积分和储值支付的金额
            double tmpUseCredit = 0;
            double.TryParse(txtUseCredit.Text.ToString(), out tmpUseCredit);
            double tmpUseBalance = 0;
            double.TryParse(txtUseBalance.Text.ToString(), out tmpUseBalance);

            // The counts include dish entries without a DisheInfo, even though those add nothing
            // to the dish amount.
            int cashSum = UsedCouponList.FindAll(c => c.CouponType == 1).Count();
            int dishesSum = UsedCouponList.FindAll(c => c.CouponType == 2).Count();
            lbl_couponCashCount.Content = cashSum.ToString();
            lbl_couponCashPrice.Content = CouponsCashMoney.ToString("0.00");
            lbl_couponDisheCount.Content = dishesSum.ToString();
            lbl_couponDishePrice.Content = CouponsDishesMoney.ToString("0.00");
            // InitUse runs last, after the new totals and labels are in place.
            InitUse();
        }
    }
}
