/*
 * Full-screen notice that shows the caller's message on a 70% opaque black borderless overlay and
 * offers a single button that closes it.
 */
using System.Windows;
using System.Windows.Media;

namespace PelvaVia.Catering.UIs.WpfPos.MessageReminder.DishesWindow
{
    /// <summary>
    /// MutexReminder.xaml 的交互逻辑
    /// </summary>
    public partial class MutexReminder : Window
    {
        public MutexReminder(string msg)
        {
            InitializeComponent();
            //不可改变窗口大小
            ResizeMode = ResizeMode.NoResize;
            Width = System.Windows.SystemParameters.PrimaryScreenWidth;

            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
            Background.Opacity = 0.7;
            //去掉边框
            WindowStyle = System.Windows.WindowStyle.None;
            AllowsTransparency = true;
            WindowState = WindowState.Maximized;

            ShowInTaskbar = false;
            // this.msg is the named text element from the markup, while the unqualified msg is the
            // constructor parameter it displays.
            this.msg.Text = msg;


        }
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            // Closes without setting DialogResult, so a ShowDialog caller gets false.
            this.Close();
        }
    }
}
