/*
 * Builds one selectable member tile from an account record, showing card number, type icon, grade
 * and name, stored-value balance, the maximum usable saving and credit text. The constructor first
 * hides or shows the credit and balance rows depending on whether each payment list has entries,
 * then fills the labels according to the recharge mode and the account's charge flag. Mouse or
 * touch presses check the tile's radio button, clicking that radio gives the tile keyboard focus,
 * and focus changes recolour the top border. Unloaded and Loaded work as a pair: unloading parks
 * the member in savedUserInfo and blanks the tile, and the next Loaded restores it.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models;

namespace PelvaVia.Catering.WpfControls
{
    public partial class MemberCardItem : UserControl
    {
        /// <summary>
        /// The account shown by this tile; after an unload it holds an empty placeholder until the
        /// tile is loaded again.
        /// </summary>
        public UserAccountInfo UserInfo;
        /// <summary>
        /// Recharge mode passed to the constructor: 0 lets the account's charge_flag decide the
        /// look, and any other value always uses the normal look.
        /// </summary>
        private int rechargeOrVip;
        /// <summary>
        /// Non-null only between an unload and the next load; Loaded uses it both as the restore
        /// value and as the signal that a restore is due.
        /// </summary>
        private UserAccountInfo savedUserInfo;
        public MemberCardItem(UserAccountInfo user, int rov, List<payment> pmCredit, List<payment> pmBalance)
        {
            // InitializeComponent must run first, because CheckVisibility and LoadUserInfo write
            // to named parts that it creates.
            this.InitializeComponent();
            UserInfo = user;
            rechargeOrVip = rov;
            CheckVisibility(pmCredit, pmBalance);
            this.LoadUserInfo(user, rechargeOrVip);
            this.MouseLeftButtonDown += MemberCardItem_MouseDown;
            this.TouchDown += MemberCardItem_MouseDown;
            this.radIsSelected.Click += this.RadIsSelected_Checked;
            this.GotFocus += MemberCardItem_GotFocus;
            this.LostFocus += MemberCardItem_LostFocus;
            this.Unloaded += MemberCardItem_Unloaded; ;
            this.Loaded += MemberCardItem_Loaded;
        }
        /// <summary>
        /// Puts the named parts and the member back when the tile is loaded again after an unload.
        /// </summary>
        private void MemberCardItem_Loaded(object sender, RoutedEventArgs e)
        {
            // On the first load nothing was parked, so the parts built by InitializeComponent stay
            // in place.
            if (savedUserInfo == null)
                return;
            this.bdTop = (Border)this.FindName("bdTop");
            this.grdMain = (Grid)this.FindName("grdMain");
            this.lblMemBalance = (Label)this.FindName("lblMemBalance");
            this.lblMemCno = (Label)this.FindName("lblMemCno");
            this.lblMemCredit = (TextBlock)this.FindName("lblMemCredit");
            this.lblMemGradeName = (Label)this.FindName("lblMemGradeName");
            this.LblMemMaxUseSaving = (Label)this.FindName("LblMemMaxUseSaving");
            this.lbl1 = (TextBlock)this.FindName("lbl1");
            this.sp1 = (StackPanel)this.FindName("sp1");
            this.UserInfo = savedUserInfo;
            savedUserInfo = null;
        }
        /// <summary>
        /// Swaps the named parts for fresh detached objects and UserInfo for an empty one, so any
        /// code reading UserInfo after unload sees blank data, not the member, until it is loaded again.
        /// </summary>
        private void MemberCardItem_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Saves only when the slot is empty, so a second unload with no load in between
                // cannot overwrite the saved member with the blank placeholder set below.
                if (savedUserInfo == null)
                    savedUserInfo = this.UserInfo;
                this.bdTop = new Border();
                this.grdMain = new Grid();
                this.lblMemBalance = new Label();
                this.lblMemCno = new Label();
                this.lblMemCredit = new TextBlock();
                this.lblMemGradeName = new Label();
                this.LblMemMaxUseSaving = new Label();
                this.lbl1 = new TextBlock();
                this.sp1 = new StackPanel();
                this.UserInfo = new UserAccountInfo();
            }
            catch (Exception ex)
            {

            }
        }
        private void MemberCardItem_LostFocus(object sender, RoutedEventArgs e)
        {
            bdTop.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#999999"));
            bdTop.BorderThickness = new Thickness(1);
        }

        private void MemberCardItem_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focus is shown by a thicker green border; LostFocus sets it back to a 1-pixel grey
            // one.
            bdTop.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1FAE92"));
            bdTop.BorderThickness = new Thickness(2, 2, 2, 2);
        }
        private void RadIsSelected_Checked(object sender, RoutedEventArgs e)
        {
            this.Focus();
        }
        private void MemberCardItem_MouseDown(object sender, RoutedEventArgs e)
        {
            radIsSelected.IsChecked = true;
        }
        /// <summary>
        /// 适应不同的充値方式
        /// </summary>
        private void LoadUserInfo(UserAccountInfo user, int rechargeOrHip)
        {
            // Example: mode 0 with charge_flag "0" takes the greyed path; mode 0 with any other
            // flag, or any nonzero mode, takes the normal path.
            if (rechargeOrHip == 0)
            {
                if (user.charge_flag == "0")
                {
                    RechargeUndo(user);
                    return;
                }
                else
                {
                    RechargeDo(user);
                }
            }
            else
            {
                RechargeDo(user);
            }
        }
        private void RechargeDo(UserAccountInfo user)
        {
            // "ph" and "actual" accounts show acno with the phone icon; "wx", "dp" and "kb" show
            // cno with the wx icon; any other type shows cno with the phone icon.
            if (user.type.Equals("ph") || user.type.Equals("actual"))
            {
                lblMemCno.Content = user.acno;
                imgMemType.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/member/ph.png", UriKind.Relative));
            }
            else
            {
                if (user.type.Equals("wx") || user.type.Equals("dp") || user.type.Equals("kb"))
                {
                    lblMemCno.Content = user.cno;
                    imgMemType.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/member/wx.png", UriKind.Relative));
                }
                else
                {
                    lblMemCno.Content = user.cno;
                    imgMemType.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/member/ph.png", UriKind.Relative));
                }
            }
            string nameTemp = "";
            // The dash is added only before a non-empty name, so grade G and name N give "G-N",
            // while a missing name gives just "G".
            if (!string.IsNullOrEmpty(user.name))
                nameTemp = "-" + user.name;
            else
                nameTemp = user.name;
            lblMemGradeName.Content = string.Format("{0}{1}", user.grade_name, nameTemp);
            // Amounts are held in hundredths; a balance of 12345 is shown as "123.45" through the
            // resource format string.
            lblMemBalance.Content = string.Format(Application.Current.TryFindResource("str_Storedvaluebalance0").ToString(), (user.balance / 100.00).ToString("0.00"));
            // Without a shop-specific limit, the whole balance counts as the maximum usable
            // saving.
            if (user.max_shop_use_saving != null)
            {
                LblMemMaxUseSaving.Content = string.Format("{0}", (Convert.ToDouble(user.max_shop_use_saving) / 100.00).ToString("0.00"));
            }
            else
            {
                LblMemMaxUseSaving.Content = string.Format("{0}", (user.balance / 100.00).ToString("0.00"));
            }

            if (user.use_credit)
            {
                // The resource string is used as a format with the credit as {0} and the maximum
                // credit money, to two decimals, as {1}.
                lblMemCredit.Text = string.Format(Application.Current.TryFindResource("str_IntegralCash").ToString(), user.credit, user.use_max_credit_money.ToString("0.00"));
            }
            else
            {
                lblMemCredit.Text = Application.Current.TryFindResource("str_Currentsettingforpointscannotbecredited").ToString();
            }
            txtGrade.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Fills the tile as usual, then greys every text, lightens the border and shows a red note
        /// built from two resource strings.
        /// </summary>
        private void RechargeUndo(UserAccountInfo user)
        {
            RechargeDo(user);
            lblMemCno.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#999999"));
            lblMemGradeName.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#999999"));

            lblMemBalance.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#999999"));
            LblMemMaxUseSaving.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#999999"));

            lbl1.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#999999"));
            lblMemCredit.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#999999"));
            bdTop.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));
            txtGrade.Visibility = Visibility.Visible;
            txtGrade.Text = string.Format("{0}{1}", Application.Current.TryFindResource("str_Note").ToString(), Application.Current.TryFindResource("str_NoRecharge").ToString());
            txtGrade.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#df5143"));
        }
        private void CheckVisibility(List<payment> pmCredit, List<payment> pmBalance)
        {
            // The credit line appears only when at least one credit payment method is given, and
            // the balance panel sp1 only when at least one balance method is given.
            if (pmCredit.Count > 0)
            {
                lblMemCredit.Visibility = Visibility.Visible;
            }
            else
            {
                lblMemCredit.Visibility = Visibility.Collapsed;
            }
            if (pmBalance.Count > 0)
            {
                sp1.Visibility = Visibility.Visible;
            }
            else
            {
                sp1.Visibility = Visibility.Collapsed;
            }
        }
    }
}
