/*
 * Shows a maximized, borderless dialog with a title, a message, and OK and optional Cancel
 * buttons. Every shorter constructor chains into the four-argument one. Titles not passed in come
 * from the "str_Systemnote" resource. The title and content are kept in fields and copied into the
 * labels once the window has loaded. OK sets DialogResult to true and Cancel sets it to false, so
 * a ShowDialog caller reads the choice from the return value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    /// <summary>
    /// MessageWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MessageWindow : Window
    {
        /// <summary>
        /// Held until MessageWindow_Loaded, which is where the label contents are filled.
        /// </summary>
        string MessageTitle;
        string MessageContent;

        public MessageWindow(string title, string content, bool bgtrans, bool onlyokbutton)
        {
            InitializeComponent();
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            this.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
            // With bgtrans the black backdrop is fully transparent (0.0); otherwise it dims the
            // screen at 0.7 opacity.
            this.Background.Opacity = bgtrans ? 0.0 : 0.7;
            this.WindowStyle = System.Windows.WindowStyle.None;
            this.AllowsTransparency = true;
            this.WindowState = System.Windows.WindowState.Maximized;

            MessageTitle = title;
            MessageContent = content;

            // In OK-only mode Cancel is collapsed and OK moves to column 0 across both columns,
            // filling the row.
            if (onlyokbutton)
            {
                btnCancel.Visibility = System.Windows.Visibility.Collapsed;
                Grid.SetColumn(btnOk, 0);
                Grid.SetColumnSpan(btnOk, 2);
            }

            btnCancel.Click += new System.Windows.RoutedEventHandler(this.btnCancel_Click);
            // The same handlers serve clicks and touches, because TouchEventArgs is a
            // RoutedEventArgs.
            btnCancel.TouchDown += new EventHandler<TouchEventArgs>(this.btnCancel_Click);
            btnOk.Click += new System.Windows.RoutedEventHandler(this.btnOk_Click);
            btnOk.TouchDown += new EventHandler<TouchEventArgs>(this.btnOk_Click);
            this.Loaded += new RoutedEventHandler(MessageWindow_Loaded);
        }

        void MessageWindow_Loaded(object sender, RoutedEventArgs e)
        {
            messageTitle.Content = MessageTitle;
            messageContent.Content = MessageContent;
        }

        /// <summary>
        /// Shows both buttons.
        /// </summary>
        public MessageWindow(string title, string content, bool bgtrans) : this(title, content, bgtrans, false)
        {
        }

        public MessageWindow(string content, bool bgtrans, bool onlyokbutton) : this(Application.Current.TryFindResource("str_Systemnote").ToString(), content, bgtrans, onlyokbutton)
        {
        }

        /// <summary>
        /// Given only a title and content, the window uses the dimmed backdrop and shows only the
        /// OK button.
        /// </summary>
        public MessageWindow(string title, string content) : this(title, content, false, true)
        {

        }

        /// <summary>
        /// Defaults to the system-note title, a dimmed backdrop and OK only.
        /// </summary>
        public MessageWindow(string content) : this(Application.Current.TryFindResource("str_Systemnote").ToString(), content, false, true)
        {

        }

        private void btnOk_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            this.DialogResult = true;
            this.Close();
        }

        private void btnCancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            this.DialogResult = false;
            this.Close();
        }
    }
}
