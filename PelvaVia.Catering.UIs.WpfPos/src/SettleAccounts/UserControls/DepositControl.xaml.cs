/*
 * Shows a deposit amount after a localized prefix and lets the owner close it:
 * imgClose_MouseLeftButtonUp marks the click handled and raises ChaHao for the owner to act on.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls
{
    /// <summary>
    /// DepositControl.xaml 的交互逻辑
    /// </summary>
    public partial class DepositControl : UserControl
    {
        public double DepositAmount { get; set; }
        public DepositControl(double amount)
        {
            InitializeComponent();
            this.DepositAmount = amount;
            this.depositAmount.Text = Application.Current.FindResource("m_202111151418").ToString() + amount;
        }

        private void imgClose_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null) {
                e.Handled = true;
            }
            if (ChaHao != null) {
                ChaHao(sender, e);
            }
        }

        /// <summary>
        /// Keeps DepositAmount and the displayed text in step. The amount uses default double
        /// formatting, so 50.5 shows as "50.5", not "50.50".
        /// </summary>
        public void SetDepositAmount(double amount) {
            this.DepositAmount = amount;
            this.depositAmount.Text = Application.Current.FindResource("m_202111151418").ToString() + amount;
        }

        public event EventHandler ChaHao;
    }
}
