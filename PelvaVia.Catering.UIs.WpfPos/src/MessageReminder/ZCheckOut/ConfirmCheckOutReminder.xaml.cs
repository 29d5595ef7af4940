/*
 * Full-screen checkout confirmation dialog. Its constructor applies the dimmed, borderless window
 * setup and shows or hides the yj element according to a flag, and the OK and Cancel handlers
 * close it with DialogResult true or false.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelvaVia.Catering.UIs.WpfPos.MessageReminder.ZCheckOut
{
    /// <summary>
    /// ConfirmCheckOutReminder.xaml 的交互逻辑
    /// </summary>
    public partial class ConfirmCheckOutReminder : Window
    {
        public ConfirmCheckOutReminder(bool isCollectedDeposit)
        {
            InitializeComponent();

            ResizeMode = ResizeMode.NoResize;
            this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString("#000000"));
            this.Background.Opacity = 0.7;
            WindowStyle = System.Windows.WindowStyle.None;
            AllowsTransparency = true;
            WindowState = System.Windows.WindowState.Maximized;
            ShowInTaskbar = false;

            // yj is visible only when isCollectedDeposit is true and collapsed otherwise, so it
            // takes no layout space when hidden.
            if (isCollectedDeposit)
            {
                yj.Visibility = Visibility.Visible;
            }
            else
            {
                yj.Visibility = Visibility.Collapsed;
            }
        }


        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // This is valid only for a window opened with ShowDialog, whose caller receives the
            // value as the result.
            DialogResult = true;
            this.Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            DialogResult = false;
            this.Close();
        }
    }
}
