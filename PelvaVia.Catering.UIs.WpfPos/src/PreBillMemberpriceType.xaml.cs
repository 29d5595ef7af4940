/*
 * Shows a message and the absolute value of a price in a window as wide as the primary screen,
 * with its background at 0.7 opacity. Its acknowledgement handler raises OnSuccessed(true) and
 * then closes; a mouse press reaches it, or Enter in full-keyboard mode. Closing empties the
 * GrdMemberprice grid.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelvaVia.Catering.UIs.WpfPos
{
    /// <summary>
    /// PreBillMemberpriceType.xaml 的交互逻辑
    /// </summary>
    public partial class PreBillMemberpriceType: Window
    {
        public delegate void OnSuccessHandler(bool success);
        public event OnSuccessHandler OnSuccessed;
        public PreBillMemberpriceType(string msgs,double price)
        {	
            InitializeComponent();
            ResizeMode = ResizeMode.NoResize;
            this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
			this.Background.Opacity = 0.7d;
		    LblTs.Text =msgs;
            // The sign is dropped and two decimals are kept, so -12.5 is shown as 12.50.
            LblPriceDifference.Content = Math.Abs(price).ToString("0.00");
            this.Closed += PreBillMemberpriceType_Closed;
            // The key handler is attached only if full-keyboard mode is on when the window is
            // constructed.
            if (PelvaVia.Catering.Commons.Public.isFullKeyboard)
            {
                this.PreviewKeyDown += PreBillMemberpriceType_PreviewKeyDown;
            }
        }

        private void PreBillMemberpriceType_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return| e.Key==System.Windows.Input.Key.Enter)
			{
                LblIknow_MouseDown(null, null);
			}
        }

        private void PreBillMemberpriceType_Closed(object sender, EventArgs e)
        {
            GrdMemberprice.Children.Clear();
            GrdMemberprice = null;
        }

        /// <summary>
        /// 我知道了
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LblIknow_MouseDown(object sender, RoutedEventArgs e)
        {
            if(e!=null)
                e.Handled=true;

            // A subscriber must be attached before this runs, because the event is raised without
            // a null check. The subscriber runs while the window is still open.
            OnSuccessed(true);
            Close();
        }
    }
}
