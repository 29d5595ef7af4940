/*
 * Shows a full-screen translucent yes/no prompt. OK closes it with a true dialog result and Cancel
 * with false, and ShowDialog hands that value back to the code that opened it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace PelvaVia.Catering.UIs.WpfPos.MessageReminder.ZCheckOut
{
    /// <summary>
    /// MemberPayReminder.xaml 的交互逻辑
    /// </summary>
    public partial class MemberPayReminder : Window
    {
        public MemberPayReminder()
        {
            InitializeComponent();
            ResizeMode = ResizeMode.NoResize;
            // The width is set to the primary screen width, but the maximized state set below
            // decides the final size.
            Width = SystemParameters.PrimaryScreenWidth;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Background = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#000000")));
            Background.Opacity = 0.7;
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
            WindowState = WindowState.Maximized;
            // With ShowInTaskbar false, the overlay gets no taskbar entry of its own.
            ShowInTaskbar = false;
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            DialogResult = true;
            Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // A false result makes ShowDialog return false; OK gives true.
            DialogResult = false;
            Close();
        }
    }
}
