/*
 * Full-screen, borderless confirmation prompt whose answer is read from DialogResult: the OK
 * button sets it true and the cancel button sets it false, and each then closes the window. The
 * constructor turns the whole window into a 70% opaque black overlay sized to the primary screen.
 */
using System.Windows;
using System.Windows.Media;

namespace PelvaVia.Catering.UIs.WpfPos.MessageReminder.Deposit
{
    /// <summary>
    /// BackDepositReminder.xaml 的交互逻辑
    /// </summary>
    public partial class BackDepositReminder : Window
    {
        public BackDepositReminder()
        {
            InitializeComponent();
            //不可改变窗口大小
            this.ResizeMode = ResizeMode.NoResize;
            this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
            this.Background.Opacity = 0.7;
            //去掉边框
            this.WindowStyle = System.Windows.WindowStyle.None;
            // WPF accepts AllowsTransparency only once WindowStyle is None, so these two lines
            // must keep their order; together they let the semi-opaque background show what lies
            // behind.
            this.AllowsTransparency = true;
            this.WindowState = WindowState.Maximized;
            this.ShowInTaskbar = false;
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            // DialogResult can only be set on a window opened with ShowDialog, and setting it
            // already closes the window.
            this.DialogResult = true;
            this.Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            this.DialogResult = false;
            this.Close();
        }
    }
}
