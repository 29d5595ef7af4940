/*
 * Shows a full-screen, topmost modal message with a title, content and Ok/Cancel buttons, closing
 * with DialogResult true or false. The font size is applied in the constructor, while the title
 * and content are copied into the labels once the window has loaded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using PelvaVia.Catering.UIs.WpfTerminal.Api;

namespace PelvaVia.Catering.UIs.WpfTerminal
{
    /// <summary>
    /// MessageWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MessageWindow : Window
    {
        private string MessageTitle;
        private string MessageContent;
        /// <summary>
        /// fontsize defaults to 18 and sets only the content label's size.
        /// </summary>
        public MessageWindow(string title, string content,double fontsize = 18)
        {
            InitializeComponent();
            Topmost = true;
            initMW();
            this.MessageTitle = title;
            this.MessageContent = content;
            messageContent.FontSize = fontsize;
            btnCancel.Click += new RoutedEventHandler(btnCancel_Click);
            btnOk.Click += new RoutedEventHandler(btnOk_Click);
            this.Loaded += new RoutedEventHandler(MessageWindow_Loaded);
        }
        void MessageWindow_Loaded(object sender, RoutedEventArgs e)
        {
            messageTitle.Content = MessageTitle;
            messageContent.Content = MessageContent;
        }
        /// <summary>
        /// Both buttons depend on the window being shown with ShowDialog, since DialogResult can
        /// only be set on a modal window.
        /// </summary>
        void btnOk_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
        void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
        /// <summary>
        /// Gives the same transparent, borderless, maximized setup as the menu picker's initMW.
        /// </summary>
        void initMW()
        {
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            this.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
            this.Background.Opacity = 0;
            this.WindowStyle = System.Windows.WindowStyle.None;
            this.AllowsTransparency = true;
            this.WindowState = System.Windows.WindowState.Maximized;
        }
    }
}
