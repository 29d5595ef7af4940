/*
 * Full-screen prompt showing the caller's message on a 70% opaque black borderless overlay. The
 * answer comes back through DialogResult: the GoTable element sets it true, the close element sets
 * it false, and each then closes the window.
 */
using System.Windows;
using System.Windows.Media;

namespace PelvaVia.Catering.UIs.WpfPos.MessageReminder.DishesWindow
{
    /// <summary>
    /// OccupancyReminder.xaml 的交互逻辑
    /// </summary>
    public partial class OccupancyReminder : Window
    {
        public OccupancyReminder(string msg)
        {
            InitializeComponent();
            ResizeMode = ResizeMode.NoResize;
            Width = System.Windows.SystemParameters.PrimaryScreenWidth;
            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
            Background.Opacity = 0.7;
            WindowStyle = System.Windows.WindowStyle.None;
            // AllowsTransparency is only accepted after WindowStyle is None, so these two lines
            // keep their order.
            AllowsTransparency = true;
            WindowState = WindowState.Maximized;
            ShowInTaskbar = false;
            this.msg.Text = msg;
        }

        private void gdIsLockClse_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            this.DialogResult = false;
            this.Close();
        }

        private void GoTable_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            this.DialogResult = true;
            this.Close();
        }
    }
}
