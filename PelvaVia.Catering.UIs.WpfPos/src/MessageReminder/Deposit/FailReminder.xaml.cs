/*
 * Full-screen failure notice built like the other reminders: a 70% opaque black borderless overlay
 * on the primary screen. It shows a fixed heading assembled from two application resources, with
 * the caller's message below it. The OK and cancel buttons close it with DialogResult true and
 * false respectively.
 */
using System.Windows;
using System.Windows.Media;

namespace PelvaVia.Catering.UIs.WpfPos.MessageReminder.Deposit
{
    /// <summary>
    /// FailReminder.xaml 的交互逻辑
    /// </summary>
    public partial class FailReminder : Window
    {
        public FailReminder(string msg)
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
            this.AllowsTransparency = true;
            this.WindowState = WindowState.Maximized;
            this.ShowInTaskbar = false;

            // FindResource throws if either key is missing from the application resources, so both
            // keys must exist before this window is built; the two strings are joined with no
            // separator.
            msg1.Text = Application.Current.FindResource("m_202111171339").ToString() + Application.Current.FindResource("str_Failed").ToString();
            // The caller's message is shown unchanged in the second text block.
            msg2.Text = msg;
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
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
