/*
 * Shows a summary of a finished member-card payment, built from the PaySuccessfulResultInfo passed
 * to the constructor. On each Loaded event, Init fills the member line and one labelled amount per
 * payment kind. A row whose amount is zero or less is collapsed, so only the kinds used stay
 * visible. Clicks on the close and edit images go out through CloseButtonClick and
 * EditButtonClick. Unloading drops the references to the named elements and to the result.
 */
namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls
{
    using PelvaVia.Catering.Commons;
    using PelvaVia.Catering.WpfControls;
    using System;
    using System.Windows;
    using System.Windows.Controls;

    public partial class MemberCardPayResultPanel : UserControl
    {
        public delegate void CloseButtonClickHandler(object sender, EventArgs e);
        public event CloseButtonClickHandler CloseButtonClick;
        /// <summary>
        /// Unlike CloseButtonClick, this is a public delegate field rather than an event, so
        /// outside code can assign or invoke it directly.
        /// </summary>
        public EventHandler EditButtonClick;
        private PaySuccessfulResultInfo _PaySuccessfulResultInfo;

        public string payremark { get; set; }

        public string paymenttime { get; set; }

        /// <summary>
        /// Read-only view of the result given to the constructor; the Unloaded handler sets it to
        /// null.
        /// </summary>
        public PaySuccessfulResultInfo PaySuccessfulResultInfo
        {
            get
            {
                return this._PaySuccessfulResultInfo;
            }
        }

        public MemberCardPayResultPanel(PaySuccessfulResultInfo paySuccessfulResultInfo)
        {
            this.InitializeComponent();
            this._PaySuccessfulResultInfo = paySuccessfulResultInfo;
            // Init runs on every Loaded event rather than in the constructor, so the labels are
            // filled each time the control enters a loaded tree.
            this.Loaded += new RoutedEventHandler(this.MemberCardPayResultPanel_Loaded);
        }

        private void MemberCardPayResultPanel_Loaded(object sender, RoutedEventArgs e)
        {
            this.Init();
        }

        private void Image_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                // Marking the routed event handled stops it from bubbling, so elements around the
                // image do not also process the click.
                e.Handled = true;
            }
            // With no subscriber the click does nothing else.
            if (this.CloseButtonClick != null)
            {
                this.CloseButtonClick(sender, new EventArgs());
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clears the named element fields and the result reference on unload; any
                // exception during this is ignored.
                this.Grd1 = null;
                this.Grd2 = null;
                this.Grd3 = null;
                this.Grd4 = null;
                this.Grd5 = null;
                this.Grd6 = null;
                this.imgCloseButton = null;
                this.lbCashForBalance = null;
                this.lbCashForCoupons = null;
                this.lbCashForCredit = null;
                this.lbCashForDishesCoupons = null;
                this.lbMemberFavorable = null;
                this.lbMemberNameAndCard = null;
                this.lbCashForGuZhang = null;
                this.sp_top = null;
                this._PaySuccessfulResultInfo = null;
            }
            catch (Exception)
            {
            }
        }

        public void Init()
        {
            // Any exception ends the filling early and is swallowed, so rows after the failing
            // step keep the state set in XAML.
            try
            {
                // In mode 7 the phone number goes in the parentheses, and the card number is used
                // only when the phone is null or empty. Every other mode shows the card number.
                // Example: name A, empty phone and card 123 give A(123).
                int mode = Public.yzorwsh;
                if (mode == 7)
                {
                    this.lbMemberNameAndCard.Content = string.Format("{0}({1})", this._PaySuccessfulResultInfo.MemberName, !string.IsNullOrEmpty(this._PaySuccessfulResultInfo.MemberPhone) ? this._PaySuccessfulResultInfo.MemberPhone : this._PaySuccessfulResultInfo.CardNumber);
                }
                else
                {
                    this.lbMemberNameAndCard.Content = string.Format("{0}({1})", this._PaySuccessfulResultInfo.MemberName, this._PaySuccessfulResultInfo.CardNumber);
                }
                // The member discount row shows only when Memberpriceflag is exactly 1, and then
                // its amount is printed even if it is zero.
                if (this._PaySuccessfulResultInfo.Memberpriceflag == 1)
                {
                    this.lbMemberFavorable.Content = this._PaySuccessfulResultInfo.MemberFavorable.ToString("0.00") + Application.Current.TryFindResource("str_Yuan").ToString();
                }
                else
                {
                    this.Grd1.Visibility = Visibility.Collapsed;
                }
                // Each amount row here and below follows the same rule. A value above zero is
                // formatted with two decimals and the str_Yuan resource text is appended, so 12.5
                // becomes 12.50 followed by that text. Zero or a negative value collapses the row.
                if (this._PaySuccessfulResultInfo.CashForCoupons > 0.0)
                {
                    this.lbCashForCoupons.Content = this._PaySuccessfulResultInfo.CashForCoupons.ToString("0.00") + Application.Current.TryFindResource("str_Yuan").ToString();
                }
                else
                {
                    this.Grd2.Visibility = Visibility.Collapsed;
                }
                if (this._PaySuccessfulResultInfo.CashForDishesCoupons > 0.0)
                {
                    this.lbCashForDishesCoupons.Content = this._PaySuccessfulResultInfo.CashForDishesCoupons.ToString("0.00") + Application.Current.TryFindResource("str_Yuan").ToString();
                }
                else
                {
                    this.Grd3.Visibility = Visibility.Collapsed;
                }
                if (this._PaySuccessfulResultInfo.CashForCredit > 0.0)
                {
                    this.lbCashForCredit.Content = this._PaySuccessfulResultInfo.CashForCredit.ToString("0.00") + Application.Current.TryFindResource("str_Yuan").ToString();
                }
                else
                {
                    this.Grd4.Visibility = Visibility.Collapsed;
                }
                // Both balance rows start collapsed so at most one of them appears, and neither
                // does when the balance is zero or less.
                this.Grd5.Visibility = Visibility.Collapsed;
                this.Grd27.Visibility = Visibility.Collapsed;
                // IsStoreCard 0 puts the balance in the Grd5 row. Any other value shows it in the
                // Grd27 row, whose caption is read from a resource and followed by a full-width
                // colon.
                if (this._PaySuccessfulResultInfo.IsStoreCard == 0)
                {
                    if (this._PaySuccessfulResultInfo.CashForBalance > 0.0)
                    {
                        this.lbCashForBalance.Content = this._PaySuccessfulResultInfo.CashForBalance.ToString("0.00") + Application.Current.TryFindResource("str_Yuan").ToString();
                        this.Grd5.Visibility = Visibility.Visible;
                    }
                }
                else if (this._PaySuccessfulResultInfo.CashForBalance > 0.0)
                {
                    this.value27.Content = this._PaySuccessfulResultInfo.CashForBalance.ToString("0.00") + Application.Current.TryFindResource("str_Yuan").ToString();
                    this.name27.Content = Application.Current.TryFindResource("m_202209071027").ToString() + "：";
                    this.Grd27.Visibility = Visibility.Visible;
                }
                if (this._PaySuccessfulResultInfo.CashForGuaZhang > 0.0)
                {
                    this.lbCashForGuZhang.Content = this._PaySuccessfulResultInfo.CashForGuaZhang.ToString("0.00") + Application.Current.TryFindResource("str_Yuan").ToString();
                }
                else
                {
                    this.Grd6.Visibility = Visibility.Collapsed;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same pattern as the close image: the event is marked handled, then EditButtonClick is
        /// invoked with the sender and new empty EventArgs if it is set.
        /// </summary>
        private void imgEditButton_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            if (this.EditButtonClick != null)
            {
                this.EditButtonClick(sender, new EventArgs());
            }
        }
    }
}
