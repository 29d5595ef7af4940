/*
 * Shows a modal-style hint with one button that closes the window on a click or a touch. When the
 * window unloads, it drops its references to its named elements.
 */
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelvaVia.Catering.UIs.WpfPos.member
{
    /// <summary>
    /// InvalidCardHint.xaml 的交互逻辑
    /// </summary>
    public partial class InvalidCardHint : Window
    {
        public InvalidCardHint()
        {
            InitializeComponent();
            this.Background.Opacity = 0.7;
            btnIknow.Click += new RoutedEventHandler(BtnIknow_Click);
            // Touch reuses the click handler, which is possible because TouchEventArgs derives
            // from RoutedEventArgs.
            btnIknow.TouchDown += new EventHandler<TouchEventArgs>(BtnIknow_Click);
            this.Unloaded += InvalidCardHint_Unloaded;
        }
        private void InvalidCardHint_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Sets each named element field to null once the window has unloaded. Any
                // exception is ignored.
                grdMain = null;
                sp1 = null;
                lbl1 = null;
                lblTitle = null;
                txbMsg = null;
                btnIknow = null;
            }
            catch (Exception)
            {
            }
        }
        private void BtnIknow_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            this.Close();
        }
    }
}
