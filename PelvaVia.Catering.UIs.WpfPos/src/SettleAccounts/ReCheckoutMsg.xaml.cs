/*
 * Modal prompt offering to retry a checkout; the caller reads DialogResult, which is true for
 * retry and false for close. The close image appears only when the constructor's count is
 * positive. Esc closes the prompt only in full-keyboard mode, and only while that image is
 * visible.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.WpfControls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    /// <summary>
    /// ReCheckoutMsg.xaml 的交互逻辑
    /// </summary>
    public partial class ReCheckoutMsg : Window
    {
        /// <summary>
        /// count only decides whether close is offered. Zero or a negative value hides it, which
        /// leaves retry as the only way out and makes Esc do nothing.
        /// </summary>
        public ReCheckoutMsg(int count)
        {
            InitializeComponent();
            this.Background.Opacity = 0.6;
            this.Unloaded += ReCheckoutMsg_Unloaded;
            btnRetry.Click += BtnRetry_Click;
            btnRetry.TouchDown += BtnRetry_Click;
            // The flag is checked once, at construction, so changing it later does not affect this
            // window.
            if (Public.isFullKeyboard) this.PreviewKeyUp += ReCheckoutMsg_PreviewKeyUp;    //键盘按下事件   
            if (count > 0)
            {
                img_close.Visibility = Visibility.Visible;
            }
            else
            {
                img_close.Visibility = Visibility.Collapsed;
            }

            img_close.MouseLeftButtonDown += Img_Close_MouseUp;
            img_close.TouchDown += Img_Close_MouseUp;
        }

        //键盘Esc键触发
        private void ReCheckoutMsg_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Passes nulls, which the handler tolerates by skipping Handled.
                if (img_close.Visibility == Visibility.Visible) Img_Close_MouseUp(null, null);
            }
        }

        private void Img_Close_MouseUp(object sender, RoutedEventArgs e)
        {
            // Also wired to TouchDown; marking the event handled stops further routing. Setting
            // DialogResult requires the window to have been opened with ShowDialog, otherwise WPF
            // throws InvalidOperationException.
            if (e != null) e.Handled = true;
            DialogResult = false;
            Close();
        }

        private void BtnRetry_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            DialogResult = true;
            Close();
        }

        private void ReCheckoutMsg_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Drops this window's references to its named elements once it is unloaded.
                grdMain = null;
                lbl1 = null;
                lblTitle = null;
                spMsg = null;
                img1 = null;
                btnRetry = null;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
