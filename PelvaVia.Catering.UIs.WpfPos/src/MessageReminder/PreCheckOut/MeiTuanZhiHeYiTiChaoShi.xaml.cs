/*
 * Shows a full-screen translucent confirmation whose OK and Cancel handlers close it with a true
 * or false dialog result. The caller of ShowDialog reads that result. The constructor makes the
 * window a borderless, maximized overlay that stays out of the taskbar.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelvaVia.Catering.UIs.WpfPos.MessageReminder.PreCheckOut
{
    /// <summary>
    /// MeiTuanZhiHeYiTiChaoShi.xaml 的交互逻辑
    /// </summary>
    public partial class MeiTuanZhiHeYiTiChaoShi : Window
    {
        public MeiTuanZhiHeYiTiChaoShi()
        {
            InitializeComponent();
            ResizeMode = ResizeMode.NoResize;
            Width = SystemParameters.PrimaryScreenWidth;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Background = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#000000")));
            Background.Opacity = 0.7;
            WindowStyle = WindowStyle.None;
            // AllowsTransparency needs WindowStyle None and must be set before the window is
            // shown. With the 0.7 brush opacity, it lets the screen behind show through.
            AllowsTransparency = true;
            WindowState = WindowState.Maximized;
            ShowInTaskbar = false;
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // DialogResult can only be set on a window opened with ShowDialog; otherwise WPF
            // throws InvalidOperationException.
            DialogResult = true;
            Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            DialogResult = false;
            Close();
        }
    }
}
