/*
 * Shows how a member card payment was split, from the PaySuccessfulResultInfo passed to the
 * constructor. On Loaded it writes the member name and card and fills each amount row, collapsing
 * rows that have nothing to show. Clicking the close image raises CloseButtonClick so the host can
 * react. Unloaded drops the element references and the info, after which the
 * PaySuccessfulResultInfo property returns null.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.WpfControls;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PelvaVia.Catering.FastFood.FastFoodControl
{
    /// <summary>
    /// MemberCardPayResultPanel.xaml 的交互逻辑
    /// </summary>
    public partial class MemberCardPayResultPanel : System.Windows.Controls.UserControl
    {
       
        PaySuccessfulResultInfo _PaySuccessfulResultInfo;
        public PaySuccessfulResultInfo PaySuccessfulResultInfo
        {
            get
            {
                return _PaySuccessfulResultInfo;
            }
        }

        public MemberCardPayResultPanel(PaySuccessfulResultInfo paySuccessfulResultInfo)
        {
            InitializeComponent();
            _PaySuccessfulResultInfo = paySuccessfulResultInfo;
            // Rows are filled in the Loaded handler rather than here, once the panel is placed in
            // a visual tree.
            this.Loaded+=new RoutedEventHandler(MemberCardPayResultPanel_Loaded);
        }
        void MemberCardPayResultPanel_Loaded(object sender, RoutedEventArgs e)
        {
            int yzorwsh = Public.yzorwsh;
            // When Public.yzorwsh is 7, the bracket holds the phone, falling back to the card
            // number when the phone is empty; otherwise it always holds the card number.
            // MemberName "A" with CardNumber "1001" and no phone gives "A(1001)".
            if (yzorwsh ==7)
            {
                this.lbMemberNameAndCard.Text = string.Format("{0}({1})", _PaySuccessfulResultInfo.MemberName, string.IsNullOrEmpty( _PaySuccessfulResultInfo.MemberPhone) ? _PaySuccessfulResultInfo.CardNumber : _PaySuccessfulResultInfo.MemberPhone);
            }
            else
            {
                this.lbMemberNameAndCard.Text = string.Format("{0}({1})", _PaySuccessfulResultInfo.MemberName, _PaySuccessfulResultInfo.CardNumber);
            }
            // This row depends only on Memberpriceflag, so a flag of 1 with a zero amount still
            // shows "0.00".
            if (_PaySuccessfulResultInfo.Memberpriceflag == 1)
                this.lbMemberFavorable.Content = _PaySuccessfulResultInfo.MemberFavorable.ToString("0.00");
            else
                Grd1.Visibility = Visibility.Collapsed;

            // The remaining amount rows are shown only for positive amounts; zero or negative
            // collapses the whole Grd row.
            if (_PaySuccessfulResultInfo.CashForCoupons > 0)
                this.lbCashForCoupons.Content = _PaySuccessfulResultInfo.CashForCoupons.ToString("0.00");
            else
                Grd2.Visibility = Visibility.Collapsed;

            if (_PaySuccessfulResultInfo.CashForDishesCoupons > 0)
                this.lbCashForDishesCoupons.Content = _PaySuccessfulResultInfo.CashForDishesCoupons.ToString("0.00");
            else
                Grd3.Visibility = Visibility.Collapsed;

            if (_PaySuccessfulResultInfo.CashForCredit > 0)
                this.lbCashForCredit.Content = _PaySuccessfulResultInfo.CashForCredit.ToString("0.00");
            else
                Grd4.Visibility = Visibility.Collapsed;
            // For store cards the balance row's label is replaced with a resource string plus a
            // colon. FindResource throws if the key is absent.
            if (_PaySuccessfulResultInfo.IsStoreCard == 1)
                this.name5.Content = Application.Current.FindResource("m_202209071027").ToString()+":";

            if (_PaySuccessfulResultInfo.CashForBalance > 0)
                this.lbCashForBalance.Content = _PaySuccessfulResultInfo.CashForBalance.ToString("0.00");
            else
                Grd5.Visibility = Visibility.Collapsed;
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Grd1 = null;
                this.Grd2 = null;
                this.Grd3 = null;
                this.Grd4 = null;
                this.Grd5 = null;
                this.lbCashForBalance = null;
                this.lbCashForCoupons = null;
                this.lbCashForCredit = null;
                this.lbCashForDishesCoupons = null;
                this.lbMemberFavorable = null;
                this.lbMemberNameAndCard = null;
                this.sp_top = null;
                _PaySuccessfulResultInfo = null;
            }
            catch (Exception )
            {
            }
        }

        /// <summary>
        /// The handler receives the clicked image as sender, not the panel itself.
        /// </summary>
        public delegate void CloseButtonClickHandler(object sender, EventArgs e);

        public event CloseButtonClickHandler CloseButtonClick;

        private void Image_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (this.CloseButtonClick != null)
            {
                // Nothing happens when no handler is attached; the panel does not close itself.
                this.CloseButtonClick.Invoke(sender, new EventArgs());
            }
        }
    }
}
