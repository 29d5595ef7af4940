/*
 * Full-screen-width confirmation dialog for logging out. The log-out button closes it with
 * DialogResult true. The cancel button closes it without setting a result, so the caller's
 * ShowDialog returns false. Both buttons answer to mouse click and to touch down. On a full
 * keyboard, Esc and Enter are also mapped to them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PelvaVia.Catering.Commons;

namespace PelvaVia.Catering.UIs.WpfPos
{
    /// <summary>
    /// LoginOutConfirm.xaml 的交互逻辑
    /// </summary>
    public partial class LoginOutConfirm : Window
    {
        public LoginOutConfirm()
        {
            InitializeComponent();
            // The dialog cannot be resized and always spans the primary screen's width.
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            // Only the background brush is faded to 70% opacity, so the buttons and text stay
            // fully opaque.
            this.Background.Opacity = 0.7;
            this.btnCancel.Click += BtnCancel_Click;
            // Touch down is routed to the same handler as click, so a touch runs it at once; the
            // handler marks the event handled.
            this.btnCancel.TouchDown += BtnCancel_Click;
            this.btnLoginOut.Click += BtnLoginOut_Click;
            this.btnLoginOut.TouchDown += BtnLoginOut_Click;
            // With a full keyboard, Esc triggers cancel and Enter triggers log-out.
            if (Public.isFullKeyboard)
            {
                this.btnCancel.IsCancel = true;
                this.btnLoginOut.IsDefault = true;
            }
        }

        /// <summary>
        /// 登出账号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnLoginOut_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            // True tells the code that called ShowDialog to go on with logging out.
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// 关闭当前窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            // No DialogResult is set here, so ShowDialog returns false for the caller.
            this.Close();
        }

        /// <summary>
        /// 释放内存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // On unload, drops the references to the named elements and clears the main grid; any
            // exception is ignored.
            try
            {
                lbltital = null;
                imgout = null;
                lblmsg = null;
                btnCancel = null;
                btnLoginOut = null;
                gdMain.Children.Clear();
            }
            catch (Exception)
            {
            }
        }
    }
}
