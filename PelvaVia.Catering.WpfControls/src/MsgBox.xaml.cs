/*
 * Shows a modal message as a borderless, maximized window with a 70% opaque black backdrop, using
 * one or both of OK and Cancel according to MsgBoxButton. The title and content are stored by the
 * constructor and only copied into the labels when the window loads. OK closes with DialogResult
 * true and Cancel with false, so callers read the choice from the result of ShowDialog.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PelvaVia.Catering.Models.Member;

namespace PelvaVia.Catering.WpfControls
{
    public partial class MsgBox : Window
    {
        private String MessageTitle;//标题
        private String MessageContent;//内容

        public MsgBox(string title, string content, MsgBoxButton msgboxButton)
        {

            InitializeComponent();
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // Setting Opacity on the brush, not on the window, dims only the backdrop, so the
            // message text stays fully opaque.
            this.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
            this.Background.Opacity = 0.7;
            this.WindowStyle = System.Windows.WindowStyle.None;
            this.AllowsTransparency = true;
            this.WindowState = System.Windows.WindowState.Maximized;
            // Star widths split the button row: 50/50 shows both buttons, while 100/0 shows only
            // one, and that button also gets a top border line.
            if (msgboxButton == MsgBoxButton.OkAndCancel)
            {
                this.btnCancelCol.Width = new GridLength(50, GridUnitType.Star);
                this.btnOkCol.Width = new GridLength(50, GridUnitType.Star);
            }
            else if (msgboxButton == MsgBoxButton.OK)
            {
                this.btnCancelCol.Width = new GridLength(0, GridUnitType.Star);
                this.btnOkCol.Width = new GridLength(100, GridUnitType.Star);
                this.btnOkBorder.BorderThickness = new Thickness(0, 1, 0, 0);
            }
            else
            {
                this.btnCancelCol.Width = new GridLength(100, GridUnitType.Star);
                this.btnOkCol.Width = new GridLength(0, GridUnitType.Star);
                this.btnCancelBorder.BorderThickness = new Thickness(0, 1, 0, 0);
            }
            this.MessageTitle = title;
            this.MessageContent = content;
            // Each button responds to both Click and TouchDown, so either a mouse click or a touch
            // closes the window.
            this.btnCancel.Click += this.btnCancel_Click;
            this.btnCancel.TouchDown += this.btnCancel_Click;
            this.btnOk.Click += this.btnOk_Click;
            this.btnOk.TouchDown += this.btnOk_Click;
            this.Loaded += this.MessageWindow_Loaded;
        }
        /// <summary>
        /// Without a button choice, both OK and Cancel are shown.
        /// </summary>
        public MsgBox(string title, string content)
            : this(title, content, MsgBoxButton.OkAndCancel)
        {

        }
        private void MessageWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.messageTitle.Content = this.MessageTitle;
            this.messageContent.Text = this.MessageContent;
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // A null argument is allowed, so the handler can also be called directly; otherwise
            // the press is marked handled so it stops routing here.
            if (e != null)
            {
                e.Handled = true;
            }
            // DialogResult can only be set on a window opened with ShowDialog, and setting it also
            // ends the dialog; Close follows it here.
            this.DialogResult = true;
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            this.DialogResult = false;
            this.Close();
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Drops the window's references to its parts and texts once it is unloaded.
                this.messageTitle = null;
                this.temptop = null;
                this.messageContent = null;
                this.messageC = null;
                this.btnCancel = null;
                this.btnCancelBorder = null;
                this.btnOk = null;
                this.btnOkBorder = null;
                this.bordertitleb = null;
                this.MessageTitle = null;
                this.MessageContent = null;
            }
            catch (Exception ex)
            {

            }
        }
    }
}
