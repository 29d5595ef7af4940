/*
 * Shows a member price-change notice with a message and the absolute price difference. Its one
 * button raises OnSuccessed(true) and then closes the window. The closed handler then empties the
 * grid.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    /// <summary>
    /// 会员改价提醒
    /// </summary>
    public partial class MemberPrice : System.Windows.Window
    {
        public delegate void OnSuccessHandler(bool success);
        public event MemberPrice.OnSuccessHandler OnSuccessed;
        public MemberPrice(string msgs, double price)
        {
            this.InitializeComponent();
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.GrdMemberPrice.Background.Opacity = 0.8;
            this.LblTs.Text = msgs;
            // The sign is dropped and two decimals are kept, so -3.5 shows as "3.50" and 12 shows
            // as "12.00".
            this.LblPriceDifference.Content = Math.Abs(price).ToString("0.00");
            base.Closed += new EventHandler(this.MemberPrice_Closed);
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MemberPrice_Closed(object sender, EventArgs e)
        {
            // Runs after the window has closed; removing the grid's children and dropping the
            // field releases the displayed controls.
            this.GrdMemberPrice.Children.Clear();
            this.GrdMemberPrice = null;
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LblIknow_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Subscribers hear true before Close runs, so they act while the window is still open.
            this.OnSuccessed(true);
            this.Close();
        }
    }
}
