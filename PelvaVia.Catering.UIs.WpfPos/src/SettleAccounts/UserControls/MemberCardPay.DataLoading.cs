/*
 * Fills the member-card payment panel for the card number in MemberCardNumber, doing all control
 * work on the UI thread. It first shows or hides the credit and balance sections based on the
 * configured settlement payment methods. It then looks up the card, shows the card number, the
 * member name and a birthday countdown, and builds one radio button per discount activity. One
 * button is checked automatically, depending on whether the table is the fast-food table and what
 * activity was chosen before. It then fills in the credit and balance limits. If no button ended
 * up checked, it recalculates the menu total and loads coupons and activities itself.
 */
using SimpleReminder = PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls
{
    /// <summary>
    /// MemberCardPay.xaml 的交互逻辑
    /// </summary>
    public partial class MemberCardPay : UserControl
    {
        /// <summary>
        /// Both the UI-thread failure path and the outer empty catch end here, so a failure never
        /// propagates to the caller. Any exception inside the delegate hides the loading indicator
        /// and shows the retry reminder instead.
        /// </summary>
        private void LoadData()
        {
            try
            {
                // Invoke runs the delegate on the thread that owns the controls and blocks the
                // caller until it returns, so every control access below is on the UI thread even
                // when LoadData is called from a worker.
                Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        // This runs before the card lookup, so the credit and balance sections
                        // already match the payment setup even if the card is not found. The
                        // credit section can still be collapsed later when the card does not allow
                        // credit.
                        CheckVisibility();

                        this.IsEnabled = true;

                        MemberCardInfo cardInfo = CreateMemberCardInfo(MemberCardNumber);
                        // mForCoupon is assigned before the null check, so it is set to null when
                        // the card number is unknown.
                        mForCoupon = cardInfo;
                        // On an unknown card the method stops after the toast. The control stays
                        // enabled and the discount list is left untouched.
                        if (cardInfo == null)
                        {
                            loading.hide();
                            Toast.makeText(mainWrap, Application.Current.TryFindResource("str_Thecardnumberyouentereddoesnotexistpleasereenter").ToString()).show();
                            return;
                        }
                        // In ShouYin mode the member's phone is shown instead of the card number
                        // when one is set. Every other mode shows the card number.
                        switch (Public.yzorwsh)
                        {
                            case (int)YZorWSHenum.ShouYin:
                                lbl_memCard.Content = !string.IsNullOrEmpty(UserAccount.phone) ? UserAccount.phone : MemberCardNumber;
                                break;
                            default:
                                lbl_memCard.Content = MemberCardNumber;
                                break;
                        }

                        lbl_memName.Content = string.Format(Application.Current.TryFindResource("str_Member01").ToString(), cardInfo.MemberName, cardInfo.MemberType);

                        #region 生日逻辑判断

                        try
                        {
                            // The birthday only takes part when it splits on '-' into exactly
                            // three parts, read as year, month and day. Any parse error is
                            // swallowed by the empty catch below, which leaves the name label
                            // without birthday text without stopping the load.
                            if (!string.IsNullOrEmpty(cardInfo.Birthday))
                            {
                                string[] birthdays = cardInfo.Birthday.Split('-');
                                if (birthdays.Length == 3)
                                {
                                    string vMonth = birthdays[1];
                                    string vDay = birthdays[2];

                                    // Round-tripping through a date-only string gives today at
                                    // midnight. The day differences below therefore come out as
                                    // whole days.
                                    DateTime nowDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd"));

                                    // A 29 February birthday is moved to 1 March in non-leap
                                    // years, using the Gregorian rule. For example, 2023 (not
                                    // divisible by 4) and 2100 (divisible by 100 but not 400) both
                                    // use 1 March, while 2024 and 2000 keep 29 February.
                                    if (int.Parse(birthdays[1]) == 2 && int.Parse(birthdays[2]) == 29)
                                    {
                                        if ((nowDate.Year % 4 != 0) || ((nowDate.Year % 100 == 0) && (nowDate.Year % 400 != 0)))
                                        {
                                            birthdays[1] = "3";
                                            birthdays[2] = "1";
                                        }
                                    }

                                    // This is the signed number of days from today to this year's
                                    // birthday. For example, today 10 March with a birthday of 20
                                    // March gives 10, a birthday of 1 March gives -9, and the same
                                    // day gives 0.
                                    int days = (int)(DateTime.Parse(nowDate.Year + "-" + birthdays[1] + "-" + birthdays[2]) - nowDate).TotalDays;
                                    if (days > 0)
                                    {
                                        huangguan.Visibility = Visibility.Collapsed;
                                        // The text uses the stored month and day (vMonth, vDay),
                                        // not any 1 March substitute, and the label turns grey.
                                        lbl_memName.Content += string.Format(Application.Current.FindResource("m_202203181524").ToString(), vMonth, vDay, days);//距离生日: 10
                                        lbl_memName.Foreground = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#b8b8b8")));
                                    }
                                    else if (days < 0)
                                    {
                                        // If the birthday has already passed this year, the count
                                        // is taken to next year's date instead. For example, today
                                        // 30 December with a birthday of 5 January gives -359 for
                                        // this year and then 6.
                                        days = (int)(DateTime.Parse((nowDate.Year + 1) + "-" + birthdays[1] + "-" + birthdays[2]) - nowDate).TotalDays;//明年
                                        huangguan.Visibility = Visibility.Collapsed;
                                        lbl_memName.Content += string.Format(Application.Current.FindResource("m_202203181524").ToString(), vMonth, vDay, days);//距离生日: 10
                                        lbl_memName.Foreground = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#b8b8b8")));
                                    }
                                    else if (days == 0)
                                    {
                                        // On the birthday itself the crown image is shown and the
                                        // card label gets a left margin of 10. The name text is
                                        // replaced with the birthday message in gold.
                                        huangguan.Visibility = Visibility.Visible;
                                        lbl_memCard.Margin = new Thickness(10, 0, 0, 0);
                                        lbl_memName.Content += string.Format(Application.Current.FindResource("m_202203181525").ToString());
                                        lbl_memName.Foreground = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#f0b30c")));
                                    }

                                }
                            }
                        }
                        catch { }

                        #endregion

                        // The card is stored in MemberCardInfo only after it has been found and
                        // the header has been filled.
                        MemberCardInfo = cardInfo;

                        // ac is the card's discount entry that matches the earlier chosen activity
                        // on both id and type. It is null when nothing was chosen or the card no
                        // longer offers that activity, and it is used later to decide whether the
                        // choice gets locked.
                        ActivityInfo ac = activitys == null ? null : cardInfo.DiscountList.Find(o => o.activityId == activitys.activityId && o.activityType == activitys.activityType);

                        InitUse();

                        ActivityInfo activityInfo = null;

                        // On the fast-food table with an undiscounted first order line, an
                        // activity must come back from GetActivityInfo, otherwise the load stops
                        // with the retry reminder. This reads _olist[0], so the order list must
                        // not be empty here.
                        if (TableNo == FastFoodClass.KCtableNo && _olist[0].discountid <= 0)
                        {
                            activityInfo = GetActivityInfo(cardInfo);

                            if (activityInfo == null)
                            {
                                loading.hide();
                                mainWrap.Focusable = false;
                                new SimpleReminder(Application.Current.FindResource("str_Theoperationfailedpleasetryagain").ToString(), 2).ShowDialog();
                                return;
                            }
                        }
                        bool IsSelected = false;
                        bool IsInsertOrAdd = true;
                        // On the fast-food table, a first line that already carries a discount
                        // means no radio buttons are added, so the existing discount stays as it
                        // is.
                        if (TableNo == FastFoodClass.KCtableNo && _olist[0].discountid > 0)
                        {
                            IsInsertOrAdd = false;
                        }

                        if (IsInsertOrAdd)
                        {
                            // All buttons share group "ds", so checking one unchecks the others.
                            foreach (ActivityInfo activity in cardInfo.DiscountList)
                            {
                                RadioButton rb = new RadioButton();
                                rb.Style = (Style)this.FindResource("RectRadioStyle");
                                rb.Margin = new Thickness(0, 0, 12, 12);

                                rb.Content = activity.activityName;
                                rb.Tag = activity;

                                // Checked and TouchDown both route to Rb_Checked, so a touch runs
                                // the same handler as a check.
                                rb.GroupName = "ds";
                                rb.GotFocus += new RoutedEventHandler(Rb_GotFocus);
                                rb.KeyDown += new KeyEventHandler(Rb_KeyDown);

                                rb.Checked += new RoutedEventHandler(Rb_Checked);
                                rb.TouchDown += Rb_Checked;

                                // Type-3 activities are inserted at index 1 and the rest are
                                // appended. Each later type-3 item therefore goes ahead of earlier
                                // ones. For example, starting from [X] and adding A(type 1),
                                // B(type 3), C(type 3) gives [X, C, B, A]. Index 1 requires
                                // wp_discount to hold at least one child already, or Insert throws
                                // and the failure reminder is shown.
                                if (activity.activityType == 3)
                                {
                                    wp_discount.Children.Insert(1, rb);
                                }
                                else
                                {
                                    wp_discount.Children.Add(rb);
                                }

                                // Setting IsChecked raises Checked, so Rb_Checked runs right away
                                // for the fast-food activity.
                                if (activityInfo != null && activity.activityId == activityInfo.activityId)
                                {
                                    IsSelectAc = 1;
                                    rb.IsChecked = true;
                                    IsSelected = true;
                                }
                            }
                        }

                        // A missing or zero-id earlier activity is replaced by a sentinel with id
                        // -1 and an empty mutualpmid. The checks below compare against -1 rather
                        // than null.
                        if (activitys == null || activitys.activityId == 0)
                        {
                            activitys = new ActivityInfo();
                            activitys.activityId = -1;
                            activitys.mutualpmid = "";
                        }

                        // Automatic selection only happens off the fast-food table. The fast-food
                        // case was already handled by the loop above.
                        if (TableNo != FastFoodClass.KCtableNo)
                        {
                            // The condition reduces to: no member yet, or no earlier activity.
                            if (!mcsp.hasMember || (mcsp.hasMember && activitys.activityId == -1))
                            {
                                if (!mcsp.isEditMember)
                                {
                                    if (activitys.activityId == -1)
                                    {
                                        // This is the default pick. The child at index 1 wins if
                                        // it is type 3, which is where type-3 activities were
                                        // inserted, otherwise index 0 is checked. With a single
                                        // child, that child is checked.
                                        if (wp_discount.Children.Count >= 2)
                                        {
                                            RadioButton rb_0 = wp_discount.Children[1] as RadioButton;

                                            if ((rb_0.Tag as ActivityInfo).activityType == 3)
                                            {
                                                IsSelectAc = 1;
                                                rb_0.IsChecked = true;
                                                IsSelected = true;
                                            }
                                            else
                                            {
                                                IsSelectAc = 1;
                                                (wp_discount.Children[0] as RadioButton).IsChecked = true;
                                                IsSelected = true;
                                            }
                                        }
                                        else if (wp_discount.Children.Count > 0)
                                        {
                                            IsSelectAc = 1;
                                            (wp_discount.Children[0] as RadioButton).IsChecked = true;
                                            IsSelected = true;
                                        }
                                    }
                                    else
                                    {
                                        // When there is an earlier activity, the button whose
                                        // activity matches it on both id and type is re-checked,
                                        // and the search stops at the first match.
                                        foreach (object ojb in wp_discount.Children)
                                        {
                                            if (ojb is RadioButton)
                                            {
                                                RadioButton rb = new RadioButton();
                                                rb = ojb as RadioButton;

                                                if (rb != null && rb.Tag != null)
                                                {
                                                    ActivityInfo ad = rb.Tag as ActivityInfo;

                                                    if (ad != null && ad.activityId == activitys.activityId && ad.activityType == activitys.activityType)
                                                    {
                                                        IsSelectAc = 1;
                                                        rb.IsChecked = true;
                                                        IsSelected = true;
                                                        break;
                                                    }
                                                }
                                            }
                                        }

                                        // If the pre-bill card is the same card, the first line is
                                        // already discounted, and the card still offers the
                                        // earlier activity, then every other unchecked button with
                                        // a positive activity id is hidden and disabled. Cancel
                                        // also loses focus and IsEnable is cleared, which locks
                                        // the discount in place.
                                        if (mcsp.PreBillCardNumber == this.MemberCardNumber && list[0].discountid != 0 && ac != null)
                                        {
                                            foreach (object ojb in wp_discount.Children)
                                            {
                                                if (ojb is RadioButton)
                                                {
                                                    RadioButton rb = new RadioButton();
                                                    rb = ojb as RadioButton;
                                                    if (rb != null && rb.Tag != null)
                                                    {
                                                        ActivityInfo ad = rb.Tag as ActivityInfo;
                                                        if (rb.IsChecked == false && ad.activityId > 0)
                                                        {
                                                            rb.Visibility = Visibility.Collapsed;
                                                            rb.IsEnabled = false;
                                                        }
                                                    }
                                                }
                                            }

                                            btnCancel.Focusable = false;
                                            IsEnable = false;
                                            InitUse();
                                        }
                                    }

                                    // This fallback covers the case where the earlier activity was
                                    // not found among the buttons. It applies the same default
                                    // pick as above.
                                    if (IsSelectAc == 0)
                                    {
                                        if (wp_discount.Children.Count >= 2)
                                        {
                                            RadioButton rb_ = wp_discount.Children[1] as RadioButton;
                                            if ((rb_.Tag as ActivityInfo).activityType == 3)
                                            {
                                                IsSelectAc = 1;
                                                rb_.IsChecked = true;
                                                IsSelected = true;
                                            }
                                            else
                                            {
                                                IsSelectAc = 1;
                                                (wp_discount.Children[0] as RadioButton).IsChecked = true;
                                                IsSelected = true;
                                            }
                                        }
                                        else if (wp_discount.Children.Count > 0)
                                        {
                                            IsSelectAc = 1;
                                            (wp_discount.Children[0] as RadioButton).IsChecked = true;
                                            IsSelected = true;
                                        }
                                    }
                                }
                                else
                                {
                                    // While editing the member, the earlier choice is ignored and
                                    // the default pick is always applied.
                                    if (wp_discount.Children.Count >= 2)
                                    {
                                        RadioButton rb = wp_discount.Children[1] as RadioButton;
                                        if ((rb.Tag as ActivityInfo).activityType == 3)
                                        {
                                            IsSelectAc = 1;
                                            rb.IsChecked = true;
                                            IsSelected = true;
                                        }
                                        else
                                        {
                                            IsSelectAc = 1;
                                            (wp_discount.Children[0] as RadioButton).IsChecked = true;
                                            IsSelected = true;
                                        }
                                    }
                                    else if (wp_discount.Children.Count > 0)
                                    {
                                        IsSelectAc = 1;
                                        (wp_discount.Children[0] as RadioButton).IsChecked = true;
                                        IsSelected = true;
                                    }
                                }
                            }
                        }

                        // The usable credit amount is shown with two decimals, and the text box
                        // keeps that limit in its Tag.
                        creditLabel.Content = cardInfo.use_max_credit_money.ToString("F2");
                        lblCredit.Content = string.Format(Application.Current.TryFindResource("str_Integral").ToString(), cardInfo.CreditMoney);

                        txtUseCredit.Tag = cardInfo.use_max_credit_money;

                        // The credit section is hidden when the card does not allow credit, even
                        // if CheckVisibility showed it.
                        if (!cardInfo.IsUseCredit)
                        {
                            dp_credit.Visibility = Visibility.Collapsed;
                        }

                        // The maximum usable balance is shown and also stored in the balance box's
                        // Tag, in the same way as credit.
                        lbl_maxShopBalance.Content = cardInfo.MaxShopBalance.ToString("0.00");
                        lbl_balance.Content = string.Format(Application.Current.TryFindResource("str_Balance0").ToString(), cardInfo.BalanceMoney.ToString("0.00"));

                        txtUseBalance.Tag = cardInfo.MaxShopBalance;

                        loading.hide();
                        mainWrap.Focusable = false;

                        // When no button was checked, Rb_Checked never ran, so the totals are
                        // worked out here from activitys with a value of 0. This also replaces
                        // _olist before coupons and activities are loaded.
                        if (!IsSelected)
                        {
                            double da = RefreshMenu(activitys, 0, out _olist, false);

                            TotalConsume = da;
                            BillInfoSetexpandsaleAndchangeamount(_olist);

                            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                            {
                                LoadMemCoupons(activitys);
                            }));

                            LoadActivity(0, da);
                            InitUse();
                            btnOk.IsEnabled = true;
                            // IsSelectAc ends as 1 only when a button was checked during this
                            // load, and as 0 otherwise.
                            IsSelectAc = 0;
                        }
                        else
                        {
                            IsSelectAc = 1;
                        }

                        InitUse();

                        // With PrestoreOnOff set to "1", a pool task polls every 10 ms until
                        // NotPayment turns positive, and that is the loop's only exit. The
                        // continuation then ticks the use-balance box through BeginInvoke, because
                        // it runs off the UI thread.
                        if (Global.GetConfigValue("PrestoreOnOff", "0") == "1")
                        {
                            Task.Factory.StartNew(() =>
                            {
                                while (NotPayment <= 0)
                                {
                                    System.Threading.Thread.Sleep(10);
                                }
                            }).ContinueWith((Task task) =>
                            {
                                this.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    cb_isUseBalance.IsChecked = true;
                                }));
                            });
                        }
                    }
                    catch (Exception)
                    {
                        // This catch handles any exception from the UI-thread work above. It hides
                        // the loading indicator and frees mainWrap's focus before showing the
                        // retry reminder.
                        loading.hide();
                        mainWrap.Focusable = false;
                        new SimpleReminder(Application.Current.FindResource("str_Theoperationfailedpleasetryagain").ToString(), 2).ShowDialog();
                    }
                }));
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// The credit section is handled by its helper only when the settlement payment list
        /// contains Pmid1001, and the balance section only when it contains Pmid1003. Otherwise
        /// each section is collapsed.
        /// </summary>
        private void CheckVisibility()
        {
            var credit = BasicsStaticInformationClass.PaymentListsForSettleAccounts.Where(t => t.pmid == PublicClass.Pmid1001).ToList();
            if (credit.Count > 0)
            {
                SetPublicyzorwshdp_creditVisibility();
            }
            else
            {
                dp_credit.Visibility = Visibility.Collapsed;
            }

            // This clears the local copy made by ToList. The shared payment list is not changed.
            credit.Clear();

            if (BasicsStaticInformationClass.PaymentListsForSettleAccounts.Where(t => t.pmid == PublicClass.Pmid1003).ToList().Count > 0)
            {
                SetPublicyzorwshdp_balanceVisibility();
            }
            else
            {
                dp_balance.Visibility = Visibility.Collapsed;
            }
        }
    }
}
