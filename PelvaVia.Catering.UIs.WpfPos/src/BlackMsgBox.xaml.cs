/*
 * A modal confirmation dialog as wide as the primary screen, showing a main message and a table
 * message with two buttons whose captions come from the caller. The right button closes it with
 * DialogResult true and the left one with false, so callers read the choice from ShowDialog.
 */
using System;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;

namespace PelvaVia.Catering.UIs.WpfPos
{
    /// <summary>
    /// BlackMsgBox.xaml 的交互逻辑
    /// </summary>
    public partial class BlackMsgBox : Window
    {
        public BlackMsgBox(string Messages, string TableNumMsgs, string LeftContent, string RightContent)
        {
            InitializeComponent();
            // The dialog cannot be resized and spans the full width of the primary screen.
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
            this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
            // The main grid's background is drawn at 70% opacity.
            this.grdMain.Background.Opacity = 0.7;
            this.TxBMsg.Text = Messages;
            this.TxBTableMsg.Text = TableNumMsgs;
            this.btnError.Content = LeftContent;
            this.btnOk.Content = RightContent;
            this.btnOk.Click += new RoutedEventHandler(BtnOk_Click);
            // Touch is wired to the same handler as Click, and the handler marks the event
            // handled.
            this.btnOk.TouchDown += BtnOk_Click;

            this.btnError.Click += new RoutedEventHandler(BtnError_Click);
            this.btnError.TouchDown += BtnError_Click;
            // In full-keyboard mode, Esc triggers the left (false) button and Enter triggers the
            // right (true) button.
            if (Commons.Public.isFullKeyboard)
            {

                this.btnError.IsCancel = true;
                this.btnOk.IsDefault = true;
            }
        }

        private void BtnError_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            this.DialogResult = false;
            this.Close();
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            this.DialogResult = true;
            this.Close();
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // When the window unloads, it drops its references to the named controls. Any
                // exception raised here is swallowed.
                this.TxBTableMsg = null;
                this.TxBMsg = null;
                this.btnError = null;
                this.btnOk = null;
            }
            catch (Exception ex)
            {

            }
        }
    }
}
