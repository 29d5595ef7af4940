/*
 * Shows one member account as a selectable card. The constructor hides the points line and the
 * balance panel when the matching payment lists are empty. It then fills in the card number, type
 * icon, grade and name, balance, usable saving and points text from the account. In mode 0, an
 * account whose charge_flag is "0" is drawn greyed out with a red note. Mouse or touch on the card
 * checks its radio button, the radio click focuses the card, and focus changes redraw the top
 * border; unload and load handlers park and restore the account and the named element fields.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models;

namespace MemberServicesContorl
{
    /// <summary>
    /// MemberCardItemControl.xaml 的交互逻辑
    /// </summary>
    public partial class MemberCardItemControl : UserControl
    {
        /// <summary>
        /// Account shown by the card, read by the selecting window when the card is picked. While
        /// the card is unloaded it holds an empty account, and the real one sits in savedUserInfo.
        /// </summary>
        public UserAccountInfo UserInfo;

        /// <summary>
        /// 0 selects the recharge mode, in which accounts not allowed to recharge are greyed; any
        /// other value shows every account the same way.
        /// </summary>
        private int rechargeOrVip;
        /// <summary>
        /// Holds the real account between Unloaded and the next Loaded; it is null at all other
        /// times.
        /// </summary>
        private UserAccountInfo savedUserInfo;
        public MemberCardItemControl(UserAccountInfo user, int rov,List<payment> pmCredit,List<payment> pmBalance)
        {
            InitializeComponent();

            UserInfo = user;
            rechargeOrVip=rov;

            CheckVisibility(pmCredit,pmBalance);
            LoadUserInfo(user, rechargeOrVip);
            // Mouse and touch both end in the same handler, which checks the radio button; the
            // radio's Click then focuses the card, so the border highlight follows the choice.
            this.MouseLeftButtonDown += new MouseButtonEventHandler(MemberCardItem_MouseDown);
            this.TouchDown += new EventHandler<TouchEventArgs>(MemberCardItem_MouseDown);
            this.radIsSelected.Click += new RoutedEventHandler(RadIsSelected_Checked);
            this.GotFocus += new RoutedEventHandler(MemberCardItem_GotFocus);
            this.LostFocus += new RoutedEventHandler(MemberCardItem_LostFocus);
            this.Unloaded += new RoutedEventHandler(MemberCardItem_Unloaded);
            this.Loaded += new RoutedEventHandler(MemberCardItem_Loaded);
        }

        /// <summary>
        /// Puts the named fields and the member back when the card is loaded again after an unload.
        /// </summary>
        private void MemberCardItem_Loaded(object sender, RoutedEventArgs e)
        {
            // Null on the first load, since Unloaded has not run yet, so nothing is restored then.
            if (savedUserInfo == null)
                return;
            // FindName returns the elements built by InitializeComponent, putting back the
            // references that Unloaded replaced with empty objects.
            bdTop = (Border)FindName("bdTop");
            grdMain = (Grid)FindName("grdMain");
            lblMemBalance = (Label)FindName("lblMemBalance");
            lblMemCno = (Label)FindName("lblMemCno");
            lblMemCredit = (TextBlock)FindName("lblMemCredit");
            lblMemGradeName = (Label)FindName("lblMemGradeName");
            LblMemMaxUseSaving = (Label)FindName("LblMemMaxUseSaving");
            lbl1 = (TextBlock)FindName("lbl1");
            sp1 = (StackPanel)FindName("sp1");
            UserInfo = savedUserInfo;
            savedUserInfo = null;
        }


        /// <summary>
        /// Swaps the named fields for fresh empty objects once the card leaves the tree, until it
        /// is loaded again; the displayed visual tree is not changed by this.
        /// </summary>
        private void MemberCardItem_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only the first unload stores the account, so a second unload before a reload
                // does not overwrite it with the empty placeholder assigned below.
                if (savedUserInfo == null)
                    savedUserInfo = UserInfo;
                bdTop = new Border();
                grdMain = new Grid();
                lblMemBalance = new Label();
                lblMemCno = new Label();
                lblMemCredit = new TextBlock();
                lblMemGradeName = new Label();
                LblMemMaxUseSaving = new Label();
                lbl1 = new TextBlock();
                sp1 = new StackPanel();
                UserInfo = new UserAccountInfo();
            }
            catch (Exception)
            {
            }
        }

        private void MemberCardItem_LostFocus(object sender, RoutedEventArgs e)
        {

            // Losing focus resets the border to a 1-pixel #999999 line; this also replaces the
            // #dddddd border that RechargeUndo sets on greyed cards.
            bdTop.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#999999"));
            bdTop.BorderThickness = new Thickness(1);
        }

        private void MemberCardItem_GotFocus(object sender, RoutedEventArgs e)
        {

            // The focused card gets a thicker 2-pixel #1FAE92 border.
            bdTop.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1FAE92"));
            bdTop.BorderThickness = new Thickness(2,2,2,2);
        }

        private void RadIsSelected_Checked(object sender, RoutedEventArgs e)
        {
            this.Focus();
        }

        void MemberCardItem_MouseDown(object sender, RoutedEventArgs e)
        {
            radIsSelected.IsChecked = true;
        }

        private void LoadUserInfo(UserAccountInfo user, int rechargeOrVip)
        {
            // Mode 0 greys only accounts whose charge_flag is exactly "0"; any other flag value,
            // including null, uses the normal layout.
            if (rechargeOrVip == 0)
            {
                if (user.charge_flag == "0")
                    RechargeUndo(user);
                else
                    RechargeDo(user);
            }
            else
            {
                RechargeDo(user);
            }
        }
    
        private void RechargeDo(UserAccountInfo user)
        {
            // ph and actual accounts show acno with the ph icon; wx, dp and kb accounts show cno
            // with the wx icon; any other type shows cno with the ph icon.
            if (user.type.Equals("ph") || user.type.Equals("actual"))
            {
                this.lblMemCno.Content = user.acno;
                this.imgMemType.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/member/ph.png", UriKind.Relative));
            }
            else if (user.type.Equals("wx") || user.type.Equals("dp") || user.type.Equals("kb"))
            {
                this.lblMemCno.Content = user.cno;
                this.imgMemType.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/member/wx.png", UriKind.Relative));
            }
            else
            {
                this.lblMemCno.Content = user.cno;
                this.imgMemType.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/member/ph.png", UriKind.Relative));
            }

            string name = "";
            // Builds the suffix after the grade: grade "Gold" and name "Ann" give "Gold-Ann". With
            // no name the label is just the grade, since a null or empty argument formats as
            // nothing.
            if (!string.IsNullOrEmpty(user.name))
            {
                name = string.Format("-" + "{0}", user.name);
            }
            else
            {
                name = user.name;
            }
            this.lblMemGradeName.Content = string.Format("{0}{1}", user.grade_name, name);
            // Balance is stored in hundredths, so 12345 becomes "123.45" and is placed into the
            // localized format string.
            this.lblMemBalance.Content = string.Format(Application.Current.TryFindResource("str_Storedvaluebalance0").ToString(), (user.balance / 100.0).ToString("0.00"));
            // Usable saving uses max_shop_use_saving when it has a value, also divided by 100, and
            // otherwise falls back to the full balance.
            if (user.max_shop_use_saving.HasValue)
                this.LblMemMaxUseSaving.Content = string.Format("{0}", (Convert.ToDouble(user.max_shop_use_saving) / 100.0).ToString("0.00"));
            else
                this.LblMemMaxUseSaving.Content = string.Format("{0}", (user.balance / 100.0).ToString("0.00"));
            // With credit use on, the format receives the points count and use_max_credit_money,
            // which is formatted without any division by 100.
            if (user.use_credit)
            {
                this.lblMemCredit.Text = string.Format(Application.Current.TryFindResource("str_IntegralCash").ToString(), user.credit, user.use_max_credit_money.ToString("0.00"));
            }
            else
            {
                this.lblMemCredit.Text = Application.Current.TryFindResource("str_Currentsettingforpointscannotbecredited").ToString();
            }
            // txtGrade carries the no-recharge note and is hidden on normal cards.
            this.txtGrade.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Fills the card as usual first, then recolors every text element grey and shows a red
        /// note built from str_Note and str_NoRecharge.
        /// </summary>
        private void RechargeUndo(UserAccountInfo user)
        {
            RechargeDo(user);
            this.lblMemCno.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#999999"));
            this.lblMemGradeName.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#999999"));
            this.lblMemBalance.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#999999"));
            this.LblMemMaxUseSaving.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#999999"));
            this.lbl1.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#999999"));
            this.lblMemCredit.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#999999"));
            this.bdTop.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));
            this.txtGrade.Visibility = System.Windows.Visibility.Visible;
            this.txtGrade.Text = string.Format("{0}{1}", Application.Current.TryFindResource("str_Note").ToString(), Application.Current.TryFindResource("str_NoRecharge").ToString());
            this.txtGrade.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#df5143"));
        }

        /// <summary>
        /// Hides the points line when the credit payment list is empty, and the balance panel when
        /// the balance payment list is empty.
        /// </summary>
        private void CheckVisibility(List<payment> pmCredit,List<payment> pmBalance)
        {
            if (pmCredit.Count > 0)
            {
                this.lblMemCredit.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.lblMemCredit.Visibility = System.Windows.Visibility.Collapsed;
            }
            if (pmBalance.Count > 0)
            {
                this.sp1.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.sp1.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
    }
}
