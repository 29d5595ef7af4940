/*
 * Full-screen confirmation prompt on a 70% opaque black borderless overlay sized to the primary
 * screen. The answer comes back through DialogResult: OK sets it true and cancel sets it false,
 * and each then closes the window.
 */
using System.Windows;
using System.Windows.Media;

namespace PelvaVia.Catering.UIs.WpfPos.MessageReminder.Order
{
    /// <summary>
    /// OmpOrderReminder.xaml 的交互逻辑
    /// </summary>
    public partial class OmpOrderReminder : Window
    {
        public OmpOrderReminder()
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
            // AllowsTransparency needs WindowStyle None set first, and both must be set before the
            // window is shown.
            this.AllowsTransparency = true;
            this.WindowState = WindowState.Maximized;
            this.ShowInTaskbar = false;
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            // Setting DialogResult is only allowed on a window opened with ShowDialog, and setting
            // it already closes the window.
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
