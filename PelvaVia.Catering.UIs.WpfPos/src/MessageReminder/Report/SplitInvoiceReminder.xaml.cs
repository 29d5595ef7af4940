/*
 * Shows a full-screen translucent prompt with three exits: OK, Cancel and a close area. Each exit
 * stores a code in returnState and then closes the window. The window does not use DialogResult,
 * so the caller must read returnState after the window closes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelvaVia.Catering.UIs.WpfPos.MessageReminder.Report
{
    /// <summary>
    /// SplitInvoiceReminder.xaml 的交互逻辑
    /// </summary>
    public partial class SplitInvoiceReminder : Window
    {
        /// <summary>
        /// 返回状态
        /// </summary>
        public int returnState { get; set; }
        public SplitInvoiceReminder()
        {
            InitializeComponent();
            ResizeMode = ResizeMode.NoResize;
            Width = SystemParameters.PrimaryScreenWidth;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Background = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#000000")));
            Background.Opacity = 0.7;
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
            WindowState = WindowState.Maximized;
            ShowInTaskbar = false;
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                // Marking the event handled stops it from bubbling up to handlers on parent
                // elements.
                e.Handled = true;
            }
            // The codes are 0 for OK, 1 for Cancel and 2 for the close area. Because an unset int
            // is also 0, a close by any other route reads the same as OK.
            returnState = 0;
            Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            returnState = 1;
            Close();
        }

        /// <summary>
        /// The parameter is typed RoutedEventArgs, so this handler can take mouse event args, which
        /// derive from it.
        /// </summary>
        private void gdClse_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            returnState = 2;
            Close();
        }
    }
}
