/*
 * Runs the member top-up window: it shows the member's card details, lists the top-up rules
 * allowed for the member's grade, and lets the cashier pick a rule, a custom amount with a gift,
 * or another amount, then a payment method and an optional recommender. Choosing a payment button
 * drives the whole charge: DoPay collects the money or makes a trade number, GetChargeDetail
 * checks whether that trade already has a record, ChargePreview asks the service to price the
 * top-up, and ChargeCommit submits it on a worker thread before a slip is printed. The amount
 * fields czje and zsje (in hundredths), Is_Diy, rule_idTmp, buluflag and the recommender fields
 * are shared state that the panel handlers must set before a payment button is pressed. The
 * outcome reaches the caller through the OnSuccessed event, and panels are switched by toggling
 * their Visibility.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Service.Member;
using PelvaVia.Catering.Service.Print;
using PelvaVia.Catering.Service.StoredValues;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.Handover;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace PelvaVia.Catering.UIs.WpfPos.member
{
    public partial class MemberCharge : Window
    {
        payment CurrentPayment = new payment();
        /// <summary>
        /// Set to 1 by the custom-amount confirm and to 0 by a rule click or an other-amount
        /// confirm; sent as is_diy in both the preview and the commit request.
        /// </summary>
        int Is_Diy;
        /// <summary>
        /// Ids of every pmtype 3 payment allowed on channel 2, filled by LoadPayment and handed to
        /// the mobile PayWindow in DoPay.
        /// </summary>
        int[] Pmids;
        /// <summary>
        /// Top-up amount in hundredths of the currency unit, e.g. an entry of 25.5 becomes 2550;
        /// the preview sends it as money and the commit divides it by 100.
        /// </summary>
        int czje;
        /// <summary>
        /// Gift amount in the same hundredths; only a custom top-up sets it above zero, and
        /// BtnConfirmCharge_Click refuses it when it exceeds czje.
        /// </summary>
        int zsje;
        /// <summary>
        /// Copied from the PayWindow result in DoPay and sent unchanged as buluflag in the commit
        /// request; a cash payment leaves its previous value in place.
        /// </summary>
        int buluflag;
        /// <summary>
        /// Recommender chosen in Rad_Checked: the code goes to the preview and the name to the
        /// commit, and LblRemove_MouseDown resets them to "0" and empty. The remark follows
        /// TxtRemarks.
        /// </summary>
        string RecommendereName, RecommendereCode, chargeRemark;
        /// <summary>
        /// Coupon face-value total and coupon text that ChargeCommit adds to for each awarded
        /// coupon before sending them.
        /// </summary>
        double freecashmoney;
        string djqmz;
        /// <summary>
        /// Rule id sent with the preview; a rule click sets it and BtnConfirmCharge_Click clears
        /// it, so custom and other amounts are previewed without a rule.
        /// </summary>
        string rule_idTmp = "";

        /// <summary>
        /// Zero-based page of rules on display and the number of six-rule pages, set by
        /// LoadChargeRule and moved by the up and down arrows.
        /// </summary>
        private int rulePage_index, rulePage_count;

        public UserAccountInfo userinfo;

        /// <summary>
        /// Rules from the service after ChargeRule has removed those not meant for this member's
        /// grade; null when no rules could be loaded.
        /// </summary>
        ChargeRuleReturns chargeRule;

        /// <summary>
        /// memberService handles the charge-detail lookup and the commit; storedValueService
        /// handles the rule list and the preview.
        /// </summary>
        private MemberService memberService = new MemberService();
        private StoredValueService storedValueService = new StoredValueService();

        //快捷键返回
        private System.Windows.Controls.MenuItem menuItemBack;
        private System.Windows.Controls.MenuItem menuItemHelp;

        private RadioButton radPayment;                     //收款方式动态生成实体
        ChargeRuleItem item;                                //当前规则

        #region 2015-04-06 修改问题：收款方式过多时界面上显示一行，显示不下

        /// <summary>
        /// Current page and page count of the payment buttons at 11 per page, used by
        /// ImgNext_MouseDown to page forward or wrap around.
        /// </summary>
        private int pagePay = 0;
        private int pagePaySum = 0;

        #endregion

        /// <summary>
        /// Text box that last got focus; the on-screen calculator edits this box.
        /// </summary>
        private TextBox txt_input;
        /// <summary>
        /// Slide-out keyboard used only when Public.isFullKeyboard is false; built once in
        /// CreateKeyboards.
        /// </summary>
        private System.Windows.Controls.Primitives.Popup popupKeyboards;
        private TextBox focusedTextBox = null;

        /// <summary>
        /// Raised with true on a successful commit, on an already completed trade or on the failure
        /// panel's confirm, and with false when the cashier gives up after a failure.
        /// </summary>
        public event OnSuccessHandler OnSuccessed;
        public delegate void OnSuccessHandler(bool IsSuccess, string ChargeMsg);

        public MemberCharge(UserAccountInfo user, out bool OpenFlag)
        {
            // Fills the window before it is shown and tells the caller through OpenFlag whether to
            // show it. With a full keyboard the Esc and F1 shortcuts are bound; otherwise a
            // slide-out keyboard is built for the remark box.
            InitializeComponent();
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            //快捷键
            if (Public.isFullKeyboard)
            {
                InitQuickBack();
            }
            else
            {
                CreateKeyboards(this.TxtRemarks);
            }
            LoadPayment();
            // LoadMemberInfo reads only its argument, but ChargeRule reads userinfo.grade, so
            // userinfo must be assigned before the rule lookup below.
            LoadMemberInfo(user);
            userinfo = user;
            this.Closed += new EventHandler(MemberCharge_Closed);
            // In mode 8 no rules are loaded and the window always opens, and
            // MemberChargeName_Loaded then moves straight to the amount panel. Otherwise
            // ChargeRule decides: it returns false on error 21001, when no rule fits the grade, or
            // on an exception.
            if (Public.yzorwsh != 8)//餐饮+商店
            {
                if (ChargeRule())
                {
                    OpenFlag = true;
                }
                else
                {
                    OpenFlag = false;
                }
            }
            else
            {
                OpenFlag = true;
            }
        }

        private void MemberCharge_Closed(object sender, EventArgs e)
        {
            // Stops the waiting animation when the window closes; if that call throws, it is tried
            // again through the dispatcher.
            try
            {
                gifctl.StopAnimate();
            }
            catch (Exception)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    gifctl.StopAnimate();
                }));
            }
        }

        #region 加载收款方式

        /// <summary>
        /// 加载收款方式
        /// </summary>
        private void LoadPayment()
        {
            // Clearing first lets the method be rerun without duplicate buttons.
            WpPayment.Children.Clear();

            // Keeps payments of pmtype 1, 7 and 12, plus pmtype 3 when wsh_id is non-zero or pmid
            // is 1 or 2, and only those whose usechannel is null or lists channel 2 as ",2,".
            // PaymentHelper.ChecklistPay then filters that list again before buttons are made.
            foreach (var item in PaymentHelper.ChecklistPay((from a in (from o in BasicsStaticInformationClass.PaymentListsForMemCharge
                                                                        where o.pmtype == 1
                                                                              || (o.pmtype == 3 && (o.wsh_id != 0 || o.pmid == 1 || o.pmid == 2))
                                                                              || o.pmtype == 7
                                                                              || o.pmtype == 12
                                                                        select o).ToList()
                                                            where a.usechannel == null || a.usechannel.Contains(",2,")
                                                            select a).ToList(), true))
            {
                // Of the pmtype 7 entries only pmid 11 gets a button, and pmids 100004, 100005 and
                // 24 never get their own button; RadPayment_Checked can still remap a pmid 1
                // payment to them from its trade number.
                if (item.pmtype == 7 && item.pmid != 11)
                {
                    continue;
                }
                if (item.pmid == 100004 || item.pmid == 100005 || item.pmid == 24)
                    continue;
                // The Tag holds the object returned by Clone, and RadPayment_Checked later changes
                // pmid and wsh_id on that Tag object.
                radPayment = new RadioButton()
                {
                    Content = item.pmname,
                    Tag = ((payment)item.Clone()),
                    Style = this.FindResource("rb_payment") as Style,
                };
                radPayment.Checked += RadPayment_Checked;
                // TouchDown is wired to the same handler, so a touch press starts the payment too.
                radPayment.TouchDown += RadPayment_Checked;

                // The 11th, 22nd and later multiples of 11 get an extra 80-unit right margin.
                if ((WpPayment.Children.Count + 1) % 11 == 0)
                {
                    radPayment.Margin = new Thickness(5, 0, 80, 0);
                }
                WpPayment.Children.Add(radPayment);
            }

            // Every pmtype 3 id allowed on channel 2, without the button filters above, for the
            // PayWindow in DoPay.
            Pmids = (from s in (from p in BasicsStaticInformationClass.PaymentListsForMemCharge
                                where p.usechannel == null || p.usechannel.Contains(",2,")
                                select p)
                     where s.pmtype == 3
                     select s.pmid).ToArray();

            if (WpPayment.Children.Count > 0)
            {
                // Pages of 11 rounded up, e.g. 23 buttons give 23 / 11 = 2 remainder 1, so 3 pages
                // and a panel height of 3 * 195 = 585; the next arrow appears only with more than
                // one page.
                pagePaySum = WpPayment.Children.Count % 11 == 0 ? WpPayment.Children.Count / 11 : (WpPayment.Children.Count / 11) + 1;
                if (pagePaySum > 1)
                {
                    this.ImgNext.Visibility = Visibility.Visible;
                }
                this.WpPayment.Height = pagePaySum * 195;
            }
        }

        #region 2015-04-06 修改问题：收款方式过多时界面上显示一行，显示不下

        private void ImgNext_MouseUp(object sender, RoutedEventArgs e)
        {

            // Restores the normal arrow image when the press ends.
            if (e != null) e.Handled = true;

            System.Uri iconUri = new System.Uri("/PelvaVia.Catering.Images;component/Charge.png", System.UriKind.Relative);
            (sender as Image).Source = new BitmapImage(iconUri);
        }
        private void ImgNext_MouseDown(object sender, RoutedEventArgs e)
        {
            // Shows the pressed arrow image and scrolls to the next page of payment buttons,
            // wrapping to the top after the last one; with 3 pages pagePay goes 0, 1, 2 and back
            // to 0.
            if (e != null) e.Handled = true;

            System.Uri iconUri = new System.Uri("/PelvaVia.Catering.Images;component/Charge-on.png", System.UriKind.Relative);
            (sender as Image).Source = new BitmapImage(iconUri);

            if (pagePay + 1 < pagePaySum)
            {
                pagePay++;
                this.svPayment.PageDown();
            }
            else
            {
                pagePay = 0;
                this.svPayment.ScrollToHome();
            }

        }

        #endregion

        #endregion

        #region 会员充值

        // 支付选择
        private void RadPayment_Checked(object sender, RoutedEventArgs e)
        {
            // Runs the full charge once a payment button is chosen: collect the money, check the
            // trade record, preview, then commit. On the failure paths the button is unchecked so
            // the same method can be chosen again.
            if (e != null) e.Handled = true;
            RadioButton rad = sender as RadioButton;

            try
            {

                // When the carry-over time has passed no charge is made: the cashier is told, a
                // handover window opens after OK, and the method returns either way.
                if (PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api.CarryoversFlag() == 1)
                {
                    if (new MsgBox((Application.Current.TryFindResource("str_Systemnote")).ToString(), (Application.Current.TryFindResource("str_Thecarrieddowntimehaspassedpleaseclosetheshiftandstartthenewone")).ToString(), MsgBoxButton.OK, MsgBoxImage.Information) { Owner = this, ShowInTaskbar = false }.ShowDialog().Value)
                    {
                        new HandoverWindow(HandOverType.Sent) { IsEnabled = true, Owner = this, ShowInTaskbar = false }.ShowDialog();
                    }
                    return;
                }

                payment pm = rad.Tag as payment;

                ChargePreviewReturns chargePreviewReturns = new ChargePreviewReturns();

                #region 储值前置方法调用

                string tradeNo = "";
                // DoPay shows the payment dialog for card or mobile methods, or makes a random
                // trade number for cash; false means the payment was cancelled or failed, and the
                // button is unchecked.
                if (DoPay(pm, out tradeNo))
                {
                    // For pmid 1, PublicClass.getPaymentType reads the channel from the trade
                    // number and pmid is set to match, e.g. a WeChat trade turns it to 2; a type
                    // not listed leaves pmid at 1.
                    if (pm.pmid == 1)
                    {
                        PaymentType pmType = PublicClass.getPaymentType(tradeNo);
                        if (pmType == PaymentType.ALiPay)
                        {
                            pm.pmid = 1;
                        }
                        else if (pmType == PaymentType.WeiXinPay)
                        {
                            pm.pmid = 2;
                        }
                        else if ((int)pmType== 100005)
                        {
                            pm.pmid = 100005;
                        }
                        else if (pmType == PaymentType.CaiFuTong)
                        {
                            pm.pmid = 24;
                        }
                        else if ((int) pmType== 100004)
                        {
                            pm.pmid = 100004;
                        }
                        else if ((int) pmType== 100006)
                        {
                            pm.pmid = 100006;
                        }
                        else if ((int)pmType == 100007)
                        {
                            pm.pmid = 100007;
                        }
                        // Copies the wsh_id of the remapped pmid, which ChargePreview uses to
                        // choose the charge type; with no match the button's wsh_id is kept.
                        var pms = BasicsStaticInformationClass.PaymentListsForMemCharge.Where(s => s.pmid == pm.pmid).FirstOrDefault();
                        if (pms != null)
                        {
                            pm.wsh_id = pms.wsh_id;
                        }
                    }

                    #region 先跳过预览，直接执行提交，主要是为了解决现场断网问题，用提交方法中的补录处理

                    string msg = "";
                    string code = "";
                    int ChargeStatus = 0;
                    // Looks up the record for this trade number. A null reply, list or res leaves
                    // ChargeStatus at 0, which leads to a normal preview; the code and errcode
                    // checks also set 0, but a present res overrides them below.
                    ChargeDetailModel ChargeDetail = memberService.GetChargeDetail(tradeNo, true, Public.OpenSshStoreCard);
                    if (ChargeDetail == null || ChargeDetail.code != "0")
                    {
                        ChargeStatus = 0;
                    }
                    if (ChargeDetail == null || ChargeDetail.list == null)
                    {
                        ChargeStatus = 0;
                    }
                    else if (ChargeDetail.list.errcode != 0)
                    {
                        ChargeStatus = 0;
                    }
                    if (ChargeDetail == null || ChargeDetail.list == null || ChargeDetail.list.res == null)
                    {
                        ChargeStatus = 0;
                    }
                    else
                    {
                        // A record for a different card stops the charge with a notice, so that
                        // trade is not booked to this member.
                        if (ChargeDetail.list.res.cno.ToString().Trim() != userinfo.cno.Trim())
                        {
                            rad.IsChecked = false;
                            Toast.makeText(GrdMain, (Application.Current.TryFindResource("str_Member_SupplementCheck")).ToString()).show();
                            return;
                        }
                        // Only record types 1 and 8 pass their status through; any other type
                        // becomes 99, which shows a reminder below.
                        ChargeStatus = ChargeDetail.list.res.type == 1 || ChargeDetail.list.res.type == 8 ? ChargeDetail.list.res.status : 99;

                    }

                    // Status 1 means the top-up is already complete, so success is reported at
                    // once without another commit.
                    if (ChargeStatus > 0 && ChargeStatus == 1)
                    {
                        rad.IsChecked = false;
                        OnSuccessed(true, (Application.Current.TryFindResource("str_Member_SupplementComplete")).ToString());
                    }
                    if (ChargeStatus > 0 && ChargeStatus == 2)
                    {
                        // Status 2 rebuilds the preview values from the stored record, e.g.
                        // total_fee and award_fee become charge_total and gift as text, and the
                        // commit runs without a fresh preview.
                        ChargePreviewReturns chargePreReturns = new ChargePreviewReturns();
                        chargePreReturns.award_coupons = ChargeDetail.list.res.award_coupons;
                        chargePreReturns.cno = ChargeDetail.list.res.cno.ToString();
                        chargePreReturns.biz_id = ChargeDetail.list.res.biz_id;
                        chargePreReturns.deal_id = ChargeDetail.list.res.charge_id;
                        chargePreReturns.charge_total = ChargeDetail.list.res.total_fee.ToString();
                        chargePreReturns.award_credit = ChargeDetail.list.res.award_credit;
                        chargePreReturns.gift = ChargeDetail.list.res.award_fee.ToString();
                        BeginChargeCommit(pm, chargePreReturns);

                    }

                    else if (ChargeStatus <= 0)
                    {
                        #region 储值预览

                        // Status 0 or less is the normal path: the service prices the top-up and,
                        // on code "0", the commit starts with the returned values.
                        ChargePreview(pm, tradeNo, out code, out msg, out chargePreviewReturns);
                        if (code == "0")
                        {
                            #region 储值提交

                            BeginChargeCommit(pm, chargePreviewReturns);

                            #endregion
                        }
                        else
                        {
                            // On a preview error the service message is logged and shown, and the
                            // button is unchecked.
                            WriteLog((Application.Current.TryFindResource("str_Rechargepreviewfailed")).ToString() + msg);
                            Toast.makeText(GrdMain, msg).show();
                            rad.IsChecked = false;
                        }
                        #endregion
                    }
                    else if(ChargeStatus==99)
                    {
                        // Status 99 unchecks the button and shows a reminder; a positive status
                        // other than 1, 2 and 99 matches no branch and does nothing.
                        rad.IsChecked = false;
                        Toast.makeText(GrdMain, (Application.Current.TryFindResource("str_Member_SupplementReminder")).ToString()).show();
                    }

                    #endregion
                }
                else
                {
                    rad.IsChecked = false;
                }

                #endregion
            }
            catch (Exception ex)
            {
                // Exceptions thrown on this thread are logged, shown as a retry message and
                // uncheck the button; errors inside the asynchronous commit are handled by
                // EndChargeCommit instead.
                WriteLog((Application.Current.TryFindResource("str_Rechargepreviewfailed")).ToString() + ex.Message);
                Toast.makeText(GrdMain, (Application.Current.TryFindResource("str_Transactionsubmissionfailedpleasetryagain")).ToString()).show();
                rad.IsChecked = false;
            }
        }

        #endregion

        #region 充值规则

        /// <summary>
        /// 查询会员卡充值规则
        /// </summary>
        private bool ChargeRule()
        {
            // Returns false, so the constructor reports that the window should not open, on error
            // 21001, when no rule fits the member's grade, or on an exception; every other reply
            // returns true, with or without rules.
            try
            {
                string code = "";
                ChargeRuleReturnsModel chargeRuleModel = storedValueService.GetChargeRule(true, Public.OpenSshStoreCard);

                if (chargeRuleModel != null)
                {
                    string msg = chargeRuleModel.msg;
                    code = chargeRuleModel.code;
                    if (chargeRuleModel.list != null)
                    {
                        if (chargeRuleModel.list.errcode == "21001")
                        {
                            return false;
                        }
                    }
                }

                // A null reply leaves code empty, so it falls into the no-rule branch like any
                // code other than "0".
                if (code.Equals("0"))
                {
                    if (chargeRuleModel.list != null)
                    {
                        chargeRule = new ChargeRuleReturns();
                        chargeRule = chargeRuleModel.list.res;

                        #region 根据当前会员的等级筛选规则

                        ChargeRuleContent obj = new ChargeRuleContent();
                        // Walks backwards so that removing an entry does not shift the ones still
                        // to be checked. A rule with a null or empty grade_list is kept for every
                        // grade; otherwise the member's grade must be listed.
                        for (int i = chargeRule.content.Count - 1; i >= 0; i--)
                        {
                            obj = chargeRule.content[i];
                            if (obj.grade_list != null && obj.grade_list.Count > 0)
                            {
                                if (!obj.grade_list.Contains(userinfo.grade))
                                {
                                    chargeRule.content.Remove(obj);
                                }
                            }
                        }

                        // When every rule has been removed the method returns false and the window
                        // is not opened.
                        if (chargeRule.content.Count == 0) return false;

                        #endregion

                        #region 加载当前页规则

                        this.GrdRule.Visibility = Visibility.Visible;
                        // Starts on page 0; the arrow handlers keep rulePage_index in step
                        // afterwards.
                        LoadChargeRule(chargeRule, 0);

                        #endregion

                    }
                    else
                    {
                        // With no rules, LoadChargeRule(null, 0) leaves the screen unchanged.
                        chargeRule = null;
                        LoadChargeRule(null, 0);
                    }
                }
                else
                {
                    chargeRule = null;
                    LoadChargeRule(null, 0);
                }
                return true;
            }
            catch (Exception ex)
            {
                chargeRule = null;
                LoadChargeRule(null, 0);
                return false;
            }
        }

        /// <summary>
        /// 显示充值规则
        /// </summary>
        /// <param name="data"></param>
        private void LoadChargeRule(ChargeRuleReturns data, int pageIndex)
        {
            // Fills the 2 by 3 rule grid for one page and sets the text and Tag of the switch
            // link; null data leaves the screen as it is. Invest reads the Tag: "0" when
            // is_gift_diy is true (custom amount with gift), "1" otherwise (other amount).
            try
            {
                if (data != null)
                {
                    // In mode 3 the link is hidden and its Tag is not set here.
                    if (Public.yzorwsh == 3)
                    {
                        TxbNoRuleOrOther.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        if (data.is_gift_diy == true)
                        {
                            TxbNoRuleOrOther.Text = Application.Current.TryFindResource("str_Customrecharge").ToString();
                            TxbNoRuleOrOther.Tag = "0";
                        }
                        else
                        {
                            TxbNoRuleOrOther.Text = Application.Current.TryFindResource("str_Otherrechargeamount").ToString();
                            TxbNoRuleOrOther.Tag = "1";
                        }
                    }

                    if (data.content.Count > 0)
                    {
                        // Pages of six rounded up, e.g. 8 rules give 8 / 6 = 1 remainder 2, so 2
                        // pages.
                        int recordCount = data.content.Count;
                        int modulus = recordCount % 6;
                        int pageCount = recordCount / 6;
                        if (modulus > 0)
                        {
                            pageCount = pageCount + 1;
                        }
                        rulePage_count = pageCount;

                        this.GrdRule.Children.Clear();

                        // 动态生成显示
                        for (int i = 0; i < 2; i++)
                        {
                            for (int j = 0; j < 3; j++)
                            {
                                // Cell (row i, column j) on page p shows rule i * 3 + j + p * 6,
                                // e.g. page 1, row 1, column 2 shows rule 11; the field item ends
                                // up holding the last cell built.
                                item = new ChargeRuleItem(data.content[i * 3 + j + pageIndex * 6]);
                                item.Click += ChargeRuleItem_Click;
                                item.TouchDown += ChargeRuleItem_Click;
                                Grid.SetRow(item, i);
                                Grid.SetColumn(item, j);
                                this.GrdRule.Children.Add(item);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        private void ImgUp_MouseDown(object sender, RoutedEventArgs e)
        {
            // Moves one page back, staying at 0 on the first page, and redraws the grid.
            if (e != null) e.Handled = true;
            #region 向上翻页前一页

            if ((this.rulePage_index - 1) >= 0)
            {
                this.rulePage_index--;
            }
            this.LoadChargeRule(this.chargeRule, this.rulePage_index);

            #endregion
        }

        private void ImgDown_MouseDown(object sender, RoutedEventArgs e)
        {
            // Moves one page forward, stopping at the last page, and redraws the grid.
            if (e != null) e.Handled = true;
            #region 向下翻页后一页

            if ((this.rulePage_index + 1) < this.rulePage_count)
            {
                this.rulePage_index++;
            }
            this.LoadChargeRule(this.chargeRule, this.rulePage_index);

            #endregion
        }

        /// <summary>
        /// 切换到无规则或其他充值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxbNoRuleOrOther_MouseDown(object sender, RoutedEventArgs e)
        {
            // e may be null because MemberChargeName_Loaded calls this handler directly.
            if (e != null) e.Handled = true;
            TextBlock textBlock = sender as TextBlock;
            // The amount panel opens at once when the logged-in user holds the customrecharge
            // privilege; otherwise an authorization window must be passed first, and a declined
            // authorization leaves the rule panel in place.
            if (APICommons.ValidatePrivilege("customrecharge"))
            {
                this.Invest(textBlock);
                return;
            }
            if (this.Authorizations(1, "", "", "customrecharge", 0))
            {
                this.Invest(textBlock);
            }
        }

        private void Invest(TextBlock txb)
        {
            // Tag "0" opens the custom panel BdNoRule with amount and gift boxes, and any other
            // value opens the other-amount panel BdOther. The Tag copied to TxbBackGrdRule is what
            // BtnConfirmCharge_Click later reads to know which boxes to use.
            if (txb.Tag.ToString() == "0")
            {
                this.SpNoRuleOrOther.Visibility = Visibility.Visible;
                this.SpRule.Visibility = Visibility.Hidden;
                this.BdNoRule.Visibility = Visibility.Visible;
                this.TxbBackGrdRule.Text = Application.Current.TryFindResource("str_Returnruleofrecharge").ToString();
                this.TxbBackGrdRule.Tag = "0";
                this.LblTishi.Content = (Application.Current.TryFindResource("str_NoteCustomrechargedoesnotexecutethegiftbeforeenteredtherechargeamount")).ToString();
                return;
            }
            this.SpNoRuleOrOther.Visibility = Visibility.Visible;
            this.SpRule.Visibility = Visibility.Hidden;
            this.BdOther.Visibility = Visibility.Visible;
            this.TxbBackGrdRule.Text = Application.Current.TryFindResource("str_Selectrechargerules").ToString();
            this.TxbBackGrdRule.Tag = "1";
            this.LblTishi.Content = (Application.Current.TryFindResource("str_NoteWhentheinputamountmeetstherechargerulesthecorrespondingamountwillbegiven")).ToString();
        }
        private bool Authorizations(int iAccreditType, string tablenos, string ibillbackdetailed, string privilegeno, int iAccreditbillType)
        {
            // Shows a modal authorization window for the given privilege, with its background at
            // 70 percent opacity, and returns its dialog result.
            return new PublicForms.AuthorizationWindow(iAccreditType, tablenos, ibillbackdetailed, privilegeno, iAccreditbillType, Application.Current.TryFindResource("str_Authorizedoperation").ToString(), null)
            {
                Owner = this,
                ShowInTaskbar = false,
                Background = 
				{
					Opacity = 0.7
				}
            }.ShowDialog().Value;
        }

        private void TxbBackGrdRule_MouseDown(object sender, RoutedEventArgs e)
        {
            // Returns from the amount panel to the rule grid without clearing the amounts typed.
            if (e != null) e.Handled = true;
            this.SpNoRuleOrOther.Visibility = Visibility.Hidden;
            this.SpRule.Visibility = Visibility.Visible;
        }

        private void ChargeRuleItem_Click(object sender, RoutedEventArgs e)
        {
            // Choosing a rule skips the amount panel and goes straight to payment selection.
            if (e != null) e.Handled = true;
            // 规则被点击，开启下面的收款方式
            ChargeRuleContent rule = sender as ChargeRuleContent;
            // Rule amounts are already in fen. A rule charge carries no custom gift, so zsje and
            // Is_Diy are reset here.
            this.czje = rule.price_fen;
            this.zsje = 0;
            this.Is_Diy = 0;
            // The rule id is sent as rule_id by ChargePreview.
            rule_idTmp = rule.ruleId;
            this.SpSelectPayOrEp.Visibility = Visibility.Visible;
            GrdMain.Visibility = Visibility.Hidden;
            chkInvoiceVisibleOrCollapsed();
        }

        private void BtnConfirmCharge_Click(object sender, RoutedEventArgs e)
        {
            // Reads the amount panel that Invest opened, checks it and moves on to payment
            // selection; clearing rule_idTmp means these top-ups are previewed without a rule.
            if (e != null) e.Handled = true;
            rule_idTmp = "";
            if (TxbBackGrdRule.Tag.ToString() == "0")
            {
                if (string.IsNullOrEmpty(this.TxtChargeMoneyNoRule.Text.ToString()))
                {
                    Toast.makeText(this.GrdMain, Application.Current.TryFindResource("str_Pleaseentertherechargeamount").ToString()).show();
                    return;
                }

                if (Convert.ToDouble(this.TxtChargeMoneyNoRule.Text.ToString()) <= 0)
                {
                    Toast.makeText(this.GrdMain, Application.Current.TryFindResource("str_Therechargeamountcannotbe0").ToString()).show();
                    return;
                }

                // Amounts are typed in currency units and stored in hundredths, e.g. a charge of
                // 25.5 with a gift of 5 gives czje 2550 and zsje 500.
                this.czje = Convert.ToInt32(Convert.ToDouble(this.TxtChargeMoneyNoRule.Text.ToString()) * 100);
                if (!string.IsNullOrEmpty(this.TxtGiveMoneyNoRule.Text.ToString()))
                {
                    this.zsje = Convert.ToInt32(Convert.ToDouble(this.TxtGiveMoneyNoRule.Text.ToString()) * 100);
                }
                else
                {
                    this.zsje = 0;
                }
                // A gift above the charge, e.g. 30 on 25, is refused and the panel stays open.
                if (this.zsje > this.czje)
                {
                    Toast.makeText(this.GrdMain, Application.Current.TryFindResource("str_Thecreditamountcannotbegreaterthantherechargeamount").ToString()).show();
                    return;
                }
                this.Is_Diy = 1;
            }
            else
            {
                // Other amount: the gift is always zero and Is_Diy is 0.
                if (TxbBackGrdRule.Tag.ToString() == "1")
                {
                    if (string.IsNullOrEmpty(this.TxtChargeMoneyOther.Text.ToString()))
                    {
                        Toast.makeText(this.GrdMain, Application.Current.TryFindResource("str_Pleaseentertherechargeamount").ToString()).show();
                        return;
                    }
                    if (Convert.ToDouble(this.TxtChargeMoneyOther.Text.ToString()) <= 0.0)
                    {
                        Toast.makeText(this.GrdMain, Application.Current.TryFindResource("str_Therechargeamountcannotbe0").ToString()).show();
                        return;
                    }
                    this.czje = Convert.ToInt32(Convert.ToDouble(this.TxtChargeMoneyOther.Text.ToString()) * 100);
                    this.zsje = 0;
                    this.Is_Diy = 0;
                }
            }
            this.GrdMain.Visibility = Visibility.Hidden;
            this.SpSelectPayOrEp.Visibility = Visibility.Visible;
            chkInvoiceVisibleOrCollapsed();
        }

        private void chkInvoiceVisibleOrCollapsed()
        {
            // The invoice box is offered only when invoices are on and the mode is not 8;
            // ChargeCommit reads its check state even while it is collapsed.
            if (Public.invoiceflag == 1 && Public.yzorwsh != 8)
            {
                this.chk_invoice.Visibility = Visibility.Visible;
            }
            else
            {
                this.chk_invoice.Visibility = Visibility.Collapsed;
            }
        }

        #endregion

        #region 充会员卡信息面板

        /// <summary>
        /// 加载已充值会员信息
        /// </summary>
        /// <param name="user"></param>
        private void LoadMemberInfo(UserAccountInfo user)
        {
            txtPhone.Text = user.phone;
            // The balance is held in hundredths and shown with two decimals, e.g. 12345 shows as
            // 123.45.
            txtBalance.Text = (user.balance / 100d).ToString("0.00");
            txtCardNo.Text = user.cno;
            txtName.Text = user.name;
            txtGradeName.Text = user.grade_name;
        }

        #endregion

        #region 倒计时

        /// <summary>
        /// 记录countSecond
        /// </summary>
        private int countSecond = 60;

        /// <summary>
        /// Replaced by a new timer on each call to Fun.
        /// </summary>
        DispatcherTimer disTimer = new DispatcherTimer();
        public void Fun(int second)
        {
            // Starts a one-second countdown shown in LblJsq from the given number; other code sets
            // countSecond to 0 to end it at the next tick.
            disTimer = new DispatcherTimer();
            disTimer.Interval = new TimeSpan(0, 0, 0, 1);
            disTimer.Tick += new EventHandler(DisTimer_Tick);
            countSecond = second;
            disTimer.Start();
        }

        private void DisTimer_Tick(object sender, EventArgs e)
        {
            // At 0 the timer stops and the label is cleared; otherwise the current value is shown
            // and then lowered, so Fun(5) shows 5, 4, 3, 2, 1 and then nothing.
            if (countSecond == 0)
            {
                disTimer.Stop();
                LblJsq.Content = "";
            }
            else
            {
                // Off the UI thread, the same update is queued on the label's dispatcher.
                if (LblJsq.Dispatcher.CheckAccess())
                {
                    LblJsq.Content = countSecond;
                    countSecond = countSecond - 1;
                }
                else
                    LblJsq.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        LblJsq.Content = countSecond;
                        countSecond = countSecond - 1;
                    }));
            }
        }

        #endregion

        #region 快捷键Esc返回、F1打开帮助文档

        /// <summary>
        /// 初始化快捷键返回
        /// </summary>
        private void InitQuickBack()
        {
            try
            {
                // Existing command bindings are cleared first, so only Esc (close) and F1 (help)
                // remain bound; any exception leaves the window without shortcuts.
                this.CommandBindings.Clear();

                this.menuItemBack = new System.Windows.Controls.MenuItem();
                this.menuItemBack.Header = Application.Current.TryFindResource("str_Return").ToString();
                this.menuItemBack.Name = "Return";
                PelvaViaAppCommands MyCommand = new PelvaViaAppCommands(Key.Escape, ModifierKeys.None, this.menuItemBack.Header.ToString());//键盘按键
                this.menuItemBack.Command = MyCommand.MyCommand;
                CommandBinding MyCommandBinding = new CommandBinding();
                MyCommandBinding.Command = MyCommand.MyCommand; //Set the ICommand object  

                MyCommandBinding.Executed += new ExecutedRoutedEventHandler(cbBack_Executed);
                this.CommandBindings.Add(MyCommandBinding);

                this.menuItemHelp = new System.Windows.Controls.MenuItem();
                this.menuItemHelp.Header = Application.Current.TryFindResource("str_Checktheinstructions").ToString();
                this.menuItemHelp.Name = "Checktheinstructions";
                PelvaViaAppCommands HelpCommand = new PelvaViaAppCommands(Key.F1, ModifierKeys.None, this.menuItemHelp.Header.ToString());//键盘按键
                this.menuItemHelp.Command = HelpCommand.MyCommand;
                CommandBinding HelpCommandBinding = new CommandBinding();
                HelpCommandBinding.Command = HelpCommand.MyCommand; //Set the ICommand object  

                HelpCommandBinding.Executed += new ExecutedRoutedEventHandler(CbHelp_Executed);
                this.CommandBindings.Add(HelpCommandBinding);
            }
            catch (Exception exc) { }
        }

        private void CbHelp_Executed(Object sender, ExecutedRoutedEventArgs e)
        {
            QuickOpenHelp();
        }

        /// <summary>
        /// 打开帮助文件
        /// </summary>
        private void QuickOpenHelp()
        {
            PublicTool.OpenDirection();
        }

        private void cbBack_Executed(Object sender, ExecutedRoutedEventArgs e)
        {
            QuickBack();
        }

        /// <summary>
        /// 快捷返回
        /// </summary>
        private void QuickBack()
        {
            this.Close();
        }



        #endregion

        #region 充值备注

        private void TxtRemarks_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Keeps the remark for ChargePreview and ChargeCommit.
            chargeRemark = (sender as TextBox).Text.ToString();
        }

        #endregion

        #region 提交充值

        private delegate void ChargeCommitHandler(payment pm, ChargePreviewReturns chargePreviewReturns);
        /// <summary>
        /// 开始充值提交
        /// </summary>
        private void BeginChargeCommit(payment pm, ChargePreviewReturns chargePreviewReturns)
        {
            // The waiting panel and the 60-second countdown are set up on the UI thread, then
            // DoChargeCommit runs through the delegate's BeginInvoke, off the UI thread, with
            // EndChargeCommit as its callback.
            this.Dispatcher.Invoke(new Action(() =>
            {
                this.SpSelectPayOrEp.Visibility = Visibility.Hidden;
                this.SpWait.Visibility = Visibility.Visible;
                this.spgifMsg.Visibility = Visibility.Visible;
                this.gifctl.AnimatedGIFControlLoaded(2);
                gifctl.StartAnimate();
                Fun(60);
            }));
            ChargeCommitHandler handler = new ChargeCommitHandler(DoChargeCommit);
            handler.BeginInvoke(pm, chargePreviewReturns, new AsyncCallback(EndChargeCommit), handler);
        }
        private void EndChargeCommit(IAsyncResult ar)
        {
            // EndInvoke rethrows any exception from DoChargeCommit; it is logged, countSecond is
            // set to 0 to end the countdown, and the failure panel replaces the waiting panel
            // through the dispatcher.
            ChargeCommitHandler handler = (ChargeCommitHandler)ar.AsyncState;
            try
            {
                handler.EndInvoke(ar);
            }
            catch (Exception ex)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    WriteLog(ex.Message);
                    countSecond = 0;
                    this.SpWait.Visibility = Visibility.Collapsed;
                    gifctl.StopAnimate();
                    this.SpFaile.Visibility = Visibility.Visible;
                }));
            }
        }

        /// <summary>
        /// 储值预览
        /// </summary>
        /// <param name="pm"></param>
        /// <param name="tradeNo"></param>
        /// <param name="code"></param>
        /// <param name="msg"></param>
        private void ChargePreview(payment pm, string tradeNo, out string code, out string msg, out ChargePreviewReturns chargePreviewRes)
        {
            // Builds the preview request from the shared amount, rule and recommender fields; code
            // and msg stay empty if the service returns null, and chargePreviewRes is null unless
            // code is "0".
            ChargePreviewRequest request = new ChargePreviewRequest();
            // Mode 3 sends the logged-in cashier number; all other modes send "-1".
            if (Public.yzorwsh == 3)
            {
                request.cashier_id = Public.LoginNo;
            }
            else
            {
                request.cashier_id = "-1";
            }
            // The charge type is chosen in this order: pmid 3 gives 1, pmid 4 gives 2, pmid 1
            // gives 4, pmid 2 gives 5, any other payment with a non-zero wsh_id sends its own
            // pmid, pmtype 7 or 12 gives 2, and everything else gives 1. So a pmid 1 payment with
            // a wsh_id still gives 4.
            if (pm.pmid == 3)
            {
                request.charge_type = 1;
            }
            else if (pm.pmid == 4)
            {
                request.charge_type = 2;
            }
            else if (pm.pmid == 1)
            {
                request.charge_type = 4;
            }
            else if (pm.pmid == 2)
            {
                request.charge_type = 5;
            }
            else if (pm.wsh_id != 0)
            {
                request.charge_type = pm.pmid;
            }
            else if (pm.pmtype == 7 || pm.pmtype == 12)
            {
                request.charge_type = 2;
            }
            else
            {
                if (pm.pmtype == 1)
                {
                    request.charge_type = 1;
                }
                else
                {
                    request.charge_type = 1;
                }
            }
            request.rule_id = rule_idTmp;
            request.cno = txtCardNo.Text.ToString();
            request.is_diy = Is_Diy;
            request.recommenderecode = RecommendereCode;
            request.money = czje;
            request.reward_money = zsje;
            request.biz_id = tradeNo;
            request.remark = chargeRemark;
            request.isstorecard = Public.OpenSshStoreCard;

            msg = "";
            code = "";

            ChargePreviewReturnsModel result = storedValueService.GetChargePreview(request, true);
            if (result != null)
            {
                msg = result.msg;
                code = result.code;
            }
            // A "0" reply with no list gives an empty ChargePreviewReturns rather than null.
            if (code == "0")
            {
                WriteLog((Application.Current.TryFindResource("str_Rechargepreview")).ToString());
                chargePreviewRes = new ChargePreviewReturns();
                if (result.list!=null)
                {
                    chargePreviewRes = result.list.res;
                }
            }
            else
            {
                chargePreviewRes = null;
            }
        }

        /// <summary>
        /// 提交充值
        /// </summary>
        /// <param name="pm"></param>
        /// <param name="chargePreviewReturns"></param>
        private void DoChargeCommit(payment pm, ChargePreviewReturns chargePreviewReturns)
        {
            // Runs on the worker thread, so every UI change goes through Dispatcher.Invoke.
            // Success reports through OnSuccessed and closes the window; failure swaps the waiting
            // panel for the failure panel, where LblGiveup and LblConfirm decide what is reported.
            bool success = false;

            ChargeCommit(pm, out success, chargePreviewReturns);

            if (success)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    OnSuccessed(true, Application.Current.TryFindResource("str_Rechargesuccessful").ToString());
                    this.Close();
                }));
            }
            else
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.SpWait.Visibility = Visibility.Collapsed;
                    gifctl.StopAnimate();
                    this.SpFaile.Visibility = Visibility.Visible;
                }));
            }
        }

        /// <summary>
        /// 储值提交
        /// </summary>
        private void ChargeCommit(payment pm, out bool success, ChargePreviewReturns chargePreviewReturns)
        {
            // Builds the commit request from the member, the preview result and the shared
            // amounts, sends it, and on code "0" asks for the payment slip to be printed; success
            // reflects only the commit, and the print result does not change it.
            ChargeCommitOrCancleRequest req = new ChargeCommitOrCancleRequest();
            req.type = 1;
            req.refereename = RecommendereName;
            req.memberno = chargePreviewReturns.cno;
            req.membername = userinfo.name;
            req.membertype = userinfo.grade_name;
            // The member balance in hundredths becomes currency, rounded with midpoints away from
            // zero, e.g. 12345 gives 123.45.
            req.storeop = Math.Round(userinfo.balance * 1.0 / 100, 2, MidpointRounding.AwayFromZero);
            req.coinop = userinfo.credit * 1.0;
            req.payuserid = Public.LoginNo;
            // int.Parse throws on a non-numeric shift; the exception reaches EndChargeCommit,
            // which shows the failure panel.
            req.payshift = int.Parse(Public.Shift);
            req.epno = Public.LoginNo;
            req.computerip = Public.LocalIpV4HostIP;
            req.phone = userinfo.phone;
            req.is_diy = Is_Diy;
            // The preview's biz_id is used as both biz_id and serial number, and its deal_id as
            // the business number that the print request reuses.
            req.biz_id = chargePreviewReturns.biz_id;
            req.serialno = chargePreviewReturns.biz_id;
            req.businessno = chargePreviewReturns.deal_id;
            req.ratio = 1;
            req.pmid = pm.pmid;
            req.paymode = pm.pmtype;
            req.passages = BasicsStaticInformationClass.getPassages(pm.pmid, "");
            // amount and sourceamount are the requested top-up, e.g. czje 2550 gives 25.5, while
            // payamount comes from the preview's charge_total text in hundredths, rounded to two
            // decimals.
            req.amount = czje * 1.0 / 100;
            req.sourceamount = czje * 1.0 / 100;
            req.payamount = Math.Round(double.Parse(chargePreviewReturns.charge_total) / 100, 2);
            req.freecoin = chargePreviewReturns.award_credit;
            
            // Each awarded coupon appends its title, count, the localized piece word and a
            // semicolon to djqmz, and adds deno times count to freecashmoney, e.g. two coupons
            // with a deno of 10 add 20.
            if (chargePreviewReturns.award_coupons != null && chargePreviewReturns.award_coupons.Count > 0)
            {
                foreach (AwardCoupons awardcoupon in chargePreviewReturns.award_coupons)
                {
                    djqmz = djqmz + awardcoupon.title + awardcoupon.count + Application.Current.TryFindResource("str_Piece").ToString() + ";";
                    freecashmoney += double.Parse(awardcoupon.deno) * double.Parse(awardcoupon.count);
                }
            }
            req.freecashmoney = freecashmoney;
            req.freecash = djqmz;
            // The gift text from the preview is in hundredths, e.g. "500" gives 5.
            req.freemoney = double.Parse(chargePreviewReturns.gift) / 100;
            req.buluflag = buluflag;
            req.chargeremark = chargeRemark;
            // The check box belongs to the UI thread, so its state is read through
            // Dispatcher.Invoke.
            this.Dispatcher.Invoke(new Action(() =>
            {
                if ((bool)chk_invoice.IsChecked)
                {
                    req.invoiceflag = 1;
                }
                else
                {
                    req.invoiceflag = 0;
                }
            }));
            string msg = "";
            string code = "";

            req.isstorecard = Public.OpenSshStoreCard;

            ChargeCommitOrCancleReturns result = memberService.GetChargeCommitOrCancle(req, false);
            if (result != null)
            {
                msg = result.msg;
                code = result.code;
            }

            if (code.Equals("0"))
            {
                PrintCityPaymentRequest cityPayReq = new PrintCityPaymentRequest();
                // In mode 8 the business number comes from the commit reply's citypatment when
                // present; in other modes it is the preview's deal_id.
                if (Public.yzorwsh == 8)
                {
                    if (result.citypatment != null)
                    {
                        cityPayReq.businessno = result.citypatment.businessno;
                    }
                }
                else
                {
                    cityPayReq.businessno = req.businessno;
                }
                cityPayReq.computerip = req.computerip;
                cityPayReq.epno = req.epno;
                cityPayReq.isstorecard = Public.OpenSshStoreCard;
                PrintService printService = new PrintService();
                ApiModel printResult = printService.GetPrintCityPayment(cityPayReq, false);
                if (printResult != null)
                {
                    msg = printResult.msg;
                    code = printResult.code;
                }
                success = true;
            }
            else
            {
                success = false;
                // On failure the service message is shown in a modal box on the UI thread before
                // DoChargeCommit shows the failure panel.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    new MsgBox((Application.Current.TryFindResource("str_Systemnote")).ToString(), msg, MsgBoxButton.OK, MsgBoxImage.Information) { Owner = this, ShowInTaskbar = false }.ShowDialog();
                }));
            }
        }

        #endregion

        #region 储值前置方法

        private bool DoPay(payment pm, out string tradeNo)
        {
            // Returns true and a trade number once the money is taken. Mobile methods (pmtype
            // equal to MOBILE_TYPE_ID with a known payment type) and bank cards open a modal
            // PayWindow for czje in currency units, e.g. 2550 becomes 25.5; any other method is
            // handled as cash and gets a random trade number at once.
            bool success = false;
            string TradeNo = "";

            PaymentType myPmType = PaymentHelper.GetPmidPaymentType(pm);

            if (pm.pmtype == PublicClass.MOBILE_TYPE_ID)
            {
                PaymentType pmType = PaymentHelper.GetPaymentType(pm);
                // A mobile method whose payment type is NULL opens nothing and returns false.
                if (pmType != PaymentType.NULL)
                {
                    double price = czje / 100d;

                    PayWindow pw = new PayWindow(
                                    new PayWindowSource()
                                    {
                                        PmModel = pm,
                                        Money = price,
                                        PmType = pmType,
                                        CanEditMoney = false,
                                        AlipayPrice = 0,
                                        Billno = "000",
                                        Pmids = Pmids,
                                        MemberCard = txtCardNo.Text.ToString(),
                                        PayTypeInfo = 2,
                                        goods_tag= getfromWindowFlagClass.goods_tag

                                    });
                    // The handler runs while the dialog is open, and whatever it leaves in success
                    // and TradeNo when ShowDialog returns becomes the result. A cancel gives
                    // false, and a non-empty PayMsg also gives false even though TradeNo has
                    // already been copied.
                    pw.PayWindowSuccessful += (senders, es) =>
                    {

                        if (es.PaySuccessfulResult.IsCancel)
                        {
                            if (!string.IsNullOrEmpty(es.PaySuccessfulResult.PayMsg))
                            {
                                Toast.makeText(GrdMain, es.PaySuccessfulResult.PayMsg).show();
                            }
                            success = false;
                            return;
                        }

                        TradeNo = es.PaySuccessfulResult.TradeNo;

                        if (!string.IsNullOrEmpty(es.PaySuccessfulResult.PayMsg))
                        {
                            Toast.makeText(GrdMain, es.PaySuccessfulResult.PayMsg).show();
                            success = false;
                            return;
                        }

                        // buluflag is kept for the commit request.
                        this.buluflag = es.PaySuccessfulResult.BuluFlag;
                        success = true;
                    };
                    pw.Owner = this;
                    pw.Background.Opacity = 0;
                    pw.ShowInTaskbar = false;
                    pw.ShowDialog();
                }
            }
            else if (myPmType == PaymentType.YinLian)
            {
                // 刷卡
                double price = czje / 100d;

                // Bank card payments use the same dialog, but without the member card or the
                // pmtype 3 list.
                PayWindow pw = new PayWindow(
                                new PayWindowSource()
                                {
                                    PmModel = pm,
                                    Money = price,
                                    PmType = myPmType,
                                    CanEditMoney = false,
                                    AlipayPrice = 0,
                                    Billno = "000",
                                    PayTypeInfo = 2,
                                    goods_tag = getfromWindowFlagClass.goods_tag
                                });
                pw.PayWindowSuccessful += (senders, es) =>
                {

                    if (es.PaySuccessfulResult.IsCancel)
                    {
                        if (!string.IsNullOrEmpty(es.PaySuccessfulResult.PayMsg))
                        {
                            Toast.makeText(GrdMain, es.PaySuccessfulResult.PayMsg).show();
                        }
                        success = false;
                        return;
                    }
                    TradeNo = es.PaySuccessfulResult.TradeNo;

                    if (!string.IsNullOrEmpty(es.PaySuccessfulResult.PayMsg))
                    {
                        Toast.makeText(GrdMain, es.PaySuccessfulResult.PayMsg).show();
                        success = false;
                        return;
                    }
                    this.buluflag = es.PaySuccessfulResult.BuluFlag;
                    success = true;
                };
                pw.Owner = this;
                pw.Background.Opacity = 0;
                pw.ShowInTaskbar = false;
                pw.ShowDialog();
            }
            else
            {
                // 现金
                TradeNo = GuidToLongID().ToString();
                success = true;
            }
            tradeNo = TradeNo;
            return success;
        }

        public static long GuidToLongID()
        {
            // Takes the first 8 bytes of a new random GUID as a 64-bit integer, so the value can
            // be negative and is unique only with high probability.
            return BitConverter.ToInt64(Guid.NewGuid().ToByteArray(), 0);
        }

        #endregion

        #region 关闭

        private void Close_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            // While the recommender list is open, the close button only returns to payment
            // selection; otherwise it closes the window.
            if (GrdEmployees.Visibility == Visibility.Visible)
            {
                this.GrdEmployees.Visibility = Visibility.Collapsed;
                this.GrdNoEmployees.Visibility = Visibility.Collapsed;
                this.SpSelectPayOrEp.Visibility = Visibility.Visible;
                chkInvoiceVisibleOrCollapsed();
                return;
            }
            this.Close();
        }

        #endregion

        #region 虚拟键盘

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Remembers which text box the calculator writes into.
            txt_input = sender as TextBox;
        }
        private void CalcltForCharge_NumClick(object sender, CalculatorArgs e)
        {
            // Does nothing until a text box has had focus, or when the key carries no text.
            if (txt_input != null)
            {
                string message = e.Num;
                if (string.IsNullOrEmpty(message))
                {
                    return;
                }
                switch (e.KeyType)
                {
                    case CalculatorKeyType.Num:
                    case CalculatorKeyType.Point:
                        {
                            // Inserts at the caret, replacing any selection, then moves the caret
                            // past the new text, by two for "00". E.g. "12" with the caret at 1
                            // and key 5 gives "152" with the caret at 2.
                            int startPos = txt_input.SelectionStart;
                            txt_input.Text = txt_input.Text.Substring(0, startPos) + message + txt_input.Text.Substring(startPos + txt_input.SelectedText.Length);
                            if (message == "00")
                            {
                                startPos += 2;
                            }
                            else
                            {
                                startPos++;
                            }
                            txt_input.Focus();
                            txt_input.Select(startPos, 0);
                        }
                        break;
                    case CalculatorKeyType.Delete:
                        {
                            // With a selection the selection is removed; without one the character
                            // before the caret goes, e.g. "152" with the caret at 2 becomes "12"
                            // with the caret at 1. At position 0 with no selection nothing
                            // changes.
                            int startPos = txt_input.SelectionStart;
                            int endPos = txt_input.SelectedText.Length > 0 ? startPos : startPos - 1;
                            if (startPos != 0 || txt_input.SelectedText.Length > 0)
                            {
                                txt_input.Text = txt_input.Text.Substring(0, endPos) + txt_input.Text.Substring(startPos + txt_input.SelectedText.Length);
                                txt_input.Focus();
                                txt_input.Select(endPos, 0);
                            }
                        }
                        break;
                }
            }
        }

        #endregion

        #region 选择员工

        private delegate void EmployeeListCommitHandler();

        #region 获取推荐人员列表
        /// <summary>
        /// 获取员工列表
        /// </summary>
        private void BeginEmployeeList()
        {
            // Shows the waiting panel without its message and a 5-second countdown, then runs
            // LoadEmployee through the delegate's BeginInvoke; LoadEmployee does all its work
            // inside Dispatcher.Invoke, so the list is built on the UI thread.
            this.Dispatcher.Invoke(new Action(() =>
            {
                this.SpSelectPayOrEp.Visibility = Visibility.Collapsed;
                this.GrdNoEmployees.Visibility = Visibility.Collapsed;
                this.SpWait.Visibility = Visibility.Visible;
                this.spgifMsg.Visibility = Visibility.Hidden;
                this.gifctl.AnimatedGIFControlLoaded(2);
                gifctl.StartAnimate();

                Fun(5);

            }));
            EmployeeListCommitHandler handler = new EmployeeListCommitHandler(LoadEmployee);
            handler.BeginInvoke(new AsyncCallback(EndEmployeeList), handler);
        }
        private void EndEmployeeList(IAsyncResult ar)
        {
            EmployeeListCommitHandler handler = (EmployeeListCommitHandler)ar.AsyncState;
            // EndInvoke completes the call and rethrows any exception from LoadEmployee.
            handler.EndInvoke(ar);
        }
        #endregion

        private void LblChangeEmp_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            BeginEmployeeList();
        }

        private void LoadEmployee()
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                // Mode 1 asks the member service for recommenders and skips blank names, modes 3,
                // 4 and 5 use the cached userInfoList, and any other mode shows the no-employee
                // panel. Each path sets countSecond to 0 and stops the animation.
                switch (Public.yzorwsh)
                {
                    case 1:
                        {
                            this.WpSalesPerson.Children.Clear();

                            string msg;
                            string code;
                            List<EmployeeListReturns> employees = new List<EmployeeListReturns>();
                            MemberCommon.EmployeeList(out employees, out code, out msg, Public.OpenSshStoreCard);
                            if (code == "0")
                            {
                                if (employees != null && employees.Count > 0)
                                {
                                    foreach (EmployeeListReturns employeeListReturns in employees)
                                    {
                                        if (!string.IsNullOrEmpty(employeeListReturns.employee_name))
                                        {
                                            RadioButton rb = new RadioButton
                                            {
                                                Content = employeeListReturns.employee_name,
                                                Tag = employeeListReturns,
                                                Style = this.FindResource("RadForEmp") as Style
                                            };
                                            rb.Checked += this.Rad_Checked;
                                            rb.TouchDown += this.Rad_Checked;
                                            this.WpSalesPerson.Children.Add(rb);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                WriteLog((Application.Current.TryFindResource("str_Failedtogetrecommender")).ToString() + msg);
                            }

                            // An empty or failed list shows the no-employee panel and hides the
                            // close button, which BtnBack_Click brings back.
                            if (employees == null || employees.Count < 1)
                            {
                                countSecond = 0;
                                SpWait.Visibility = Visibility.Collapsed;
                                gifctl.StopAnimate();
                                GrdNoEmployees.Visibility = Visibility.Visible;
                                ImgClose.Visibility = Visibility.Collapsed;
                            }
                            else
                            {
                                countSecond = 0;
                                SpWait.Visibility = Visibility.Collapsed;
                                gifctl.StopAnimate();
                                this.GrdEmployees.Visibility = Visibility.Visible;
                                // With a full keyboard, Esc maps to Back and Enter to Retry.
                                if (Public.isFullKeyboard)
                                {
                                    BtnBack.IsCancel = true;
                                    BtnRetry.IsDefault = true;
                                }
                            }
                        }
                        break;
                    case 3:
                    case 4:
                    case 5:
                        {
                            this.WpSalesPerson.Children.Clear();
                            if (BasicsStaticInformationClass.userInfoList != null && BasicsStaticInformationClass.userInfoList.Count > 0)
                            {
                                foreach (employees item in BasicsStaticInformationClass.userInfoList)
                                {
                                    RadioButton rb = new RadioButton
                                    {
                                        Content = item.epname,
                                        Tag = item,
                                        Style = this.FindResource("RadForEmp") as Style
                                    };
                                    rb.Checked += this.Rad_Checked;
                                    rb.TouchDown += this.Rad_Checked;
                                    this.WpSalesPerson.Children.Add(rb);
                                }
                                countSecond = 0;
                                SpWait.Visibility = Visibility.Collapsed;
                                gifctl.StopAnimate();
                                this.GrdEmployees.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                countSecond = 0;
                                SpWait.Visibility = Visibility.Collapsed;
                                gifctl.StopAnimate();
                                GrdNoEmployees.Visibility = Visibility.Visible;
                                ImgClose.Visibility = Visibility.Collapsed;
                                if (Public.isFullKeyboard)
                                {
                                    BtnBack.IsCancel = true;
                                    BtnRetry.IsDefault = true;
                                }
                            }
                        }
                        break;
                    default:
                        countSecond = 0;
                        SpWait.Visibility = Visibility.Collapsed;
                        gifctl.StopAnimate();
                        this.GrdNoEmployees.Visibility = Visibility.Visible;
                        this.ImgClose.Visibility = Visibility.Collapsed;
                        break;
                }
            }));
        }
        /// <summary>
        /// 选择员工
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rad_Checked(object sender, RoutedEventArgs e)
        {
            // Sets the recommender from the chosen button and returns to payment selection. Mode 1
            // buttons carry EmployeeListReturns; buttons in other modes carry employees, whose
            // epname and epno are copied in as name and code.
            if (e != null) e.Handled = true;
            RadioButton rb = (sender as RadioButton);
            if (rb != null)
            {
                rb.IsChecked = new bool?(true);
            }
            this.SpSelectPayOrEp.Visibility = Visibility.Visible;
            this.GrdEmployees.Visibility = Visibility.Hidden;
            this.LblTs.Content = Application.Current.TryFindResource("str_Recommender").ToString();
            this.LblRemove.Visibility = Visibility.Visible;

            if (Public.yzorwsh == 1)
            {
                var emp = rb.Tag as EmployeeListReturns;
                RecommendereName = emp.employee_name;
                RecommendereCode = emp.employee_id;
            }
            else
            {
                EmployeeListReturns emp = new EmployeeListReturns();
                emp.employee_name = (rb.Tag as employees).epname;
                emp.employee_id = (rb.Tag as employees).epno;

                RecommendereName = emp.employee_name;
                RecommendereCode = emp.employee_id;
            }
            this.LblCurrentEmp.Content = rb.Content.ToString();
            chkInvoiceVisibleOrCollapsed();
        }

        /// <summary>
        /// 删除选择员工
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LblRemove_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            // Clears the recommender; the code "0" is what the preview then sends.
            this.LblTs.Content = Application.Current.TryFindResource("str_Pleaseselectarechargerecommender").ToString();
            this.LblCurrentEmp.Content = "";
            RecommendereCode = "0";
            RecommendereName = "";
            this.LblRemove.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 返回操作界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnBack_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            // Leaves the no-employee panel and brings the close button back.
            this.GrdNoEmployees.Visibility = Visibility.Collapsed;
            this.SpSelectPayOrEp.Visibility = Visibility.Visible;
            this.ImgClose.Visibility = Visibility.Visible;
            chkInvoiceVisibleOrCollapsed();
        }

        /// <summary>
        /// 重试操作员
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnRetry_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            // Loads the recommender list again with the same waiting panel.
            BeginEmployeeList();
        }

        #endregion

        #region 日志记录


        /// <summary>
        /// 记录日志
        /// </summary>
        /// <param name="content"></param>
        private void WriteLog(string content)
        {
            // Logs under the localized member-recharge title.
            PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api.WriteLog((Application.Current.TryFindResource("str_Memberrecharge")).ToString(), content);
        }

        #endregion

        #region 标准输入输出控制

        //标准输入输出控制

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Keeps money boxes valid while typing. Text that fails ValidateUtil.IsMoney2 loses
            // its last character, and since setting Text raises TextChanged again, the check
            // repeats on the shorter text. A value above 999999.99, e.g. 1000000, is cut to 100000
            // with a notice.
            var textBox = sender as TextBox;
            var input = textBox.Text.ToString().Trim();

            if (!ValidateUtil.IsMoney2(input) && input.Length >= 1)
            {
                textBox.Text = input.Remove((input.Length) - 1);
                textBox.Select(input.Length, 0);
                return;
            }

            if (!string.IsNullOrEmpty(input))
            {
                if (Convert.ToDouble(input) > 999999.99)
                {
                    Toast.makeText(GrdMain, Application.Current.TryFindResource("str_CannotBeMoreThan").ToString()).show();
                    textBox.Text = input.Remove((input.Length) - 1);
                    return;
                }
            }

        }
        #endregion

        #region 充值成功操作

        private void LblGiveup_MouseDown(object sender, RoutedEventArgs e)
        {
            // Failure panel choice: reports failure to the caller and closes the window.
            if (e != null) e.Handled = true;
            OnSuccessed(false, Application.Current.TryFindResource("str_Rechargefailed").ToString());
            this.Close();
        }

        private void LblConfirm_MouseDown(object sender, RoutedEventArgs e)
        {
            // Failure panel choice: reports success with the success text and closes the window,
            // without another commit.
            if (e != null) e.Handled = true;
            OnSuccessed(true, Application.Current.TryFindResource("str_Rechargesuccessful").ToString());
            this.Close();
        }

        #endregion

        #region 快捷键

        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {

        }

        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Only marks the event handled; CanExecute is not set here.
            if (e != null) e.Handled = true;
        }
        #endregion

        #region 虚拟键盘

        private void TextBox_PreviewMouseUp(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).Focus();

            // Opens the slide-out keyboard under the tapped box unless the full keyboard is in use
            // or the keyboard is already open.
            if (!Public.isFullKeyboard && popupKeyboards != null && !popupKeyboards.IsOpen)
            {
                OpenKeyboards(sender as TextBox);
            }
        }

        private void OpenKeyboards(TextBox tb)
        {
            if (Public.isFullKeyboard)
            {
                return;
            }

            // The popup is closed, retargeted and reopened so it shows under the new box;
            // StaysOpen is true only while the box has keyboard focus.
            popupKeyboards.IsOpen = false;
            popupKeyboards.PlacementTarget = tb;
            focusedTextBox = tb;
            popupKeyboards.IsOpen = true;
            popupKeyboards.StaysOpen = tb.IsKeyboardFocused;
        }

        private void CloseKeyboards()
        {
            if (!Public.isFullKeyboard && popupKeyboards != null)
            {
                popupKeyboards.IsOpen = false;
            }
        }

        private void CreateKeyboards(TextBox textBox)
        {
            // The keyboard is created for TxtRemarks and added to GrdCard, and its Close event
            // hides the popup.
            popupKeyboards = new System.Windows.Controls.Primitives.Popup();
            popupKeyboards.AllowsTransparency = true;
            popupKeyboards.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            popupKeyboards.PopupAnimation = System.Windows.Controls.Primitives.PopupAnimation.Slide;
            popupKeyboards.IsOpen = false;

            KeyBoards keyboards = new KeyBoards(textBox);
            keyboards.Close += KeyBoards_Close;
            popupKeyboards.Child = keyboards;

            this.GrdCard.Children.Add(popupKeyboards);
        }

        private void KeyBoards_Close()
        {
            CloseKeyboards();
        }
        #endregion

        #region 释放资源
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Drops the references the window holds, stops the animation and clears GrdCard,
                // which also removes the keyboard popup; if this throws, StopAnimate is tried
                // again through the dispatcher.
                this.userinfo = null;

                this.chargeRule = null;

                this.menuItemBack = null;
                this.menuItemHelp = null;

                this.radPayment = null;
                item = null;
                popupKeyboards = null;
                focusedTextBox = null;
                gifctl.StopAnimate();
                GrdCard.Children.Clear();
            }
            catch (Exception ex)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    gifctl.StopAnimate();
                }));
            }
        }

        #endregion

        #region 返回储值界面
        private void returnBtn_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            // Goes back from payment selection to the rule or amount screen.
            this.SpSelectPayOrEp.Visibility = Visibility.Collapsed;
            this.GrdMain.Visibility = Visibility.Visible;
            chkInvoiceVisibleOrCollapsed();
        }

        /// <summary>
        /// Touch only focuses the box; the gift, other-amount and remark boxes below do the same.
        /// </summary>
        private void TxtChargeMoneyNoRule_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }

        private void TxtGiveMoneyNoRule_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }

        private void TxtChargeMoneyOther_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }

        private void TxtRemarks_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }

        #endregion

        //加载预设 
        private void MemberChargeName_Loaded(object sender, RoutedEventArgs e)
        {
            // Mode 8 hides the recommender choice and the return-to-rules link, then opens the
            // amount panel at once by calling the switch handler with a null event, subject to the
            // same privilege check; the constructor loads no rules in this mode.
            if (Public.yzorwsh == 8)
            {
                //餐饮会员充值只有储值会员信息，其他没有了
                this.LblTs.Visibility = Visibility.Hidden;
                this.LblChangeEmp.Visibility = Visibility.Hidden;
                this.TxbBackGrdRule.Visibility = Visibility.Hidden;
                TxbNoRuleOrOther_MouseDown(this.TxbNoRuleOrOther, null);
            }
        }
    }
}
