/*
 * Full-screen notice with up to three message rows and a single OK button that closes it with
 * DialogResult true. Each row pairs an element sp1, sp2 or sp3 with a text block msg1, msg2 or
 * msg3. The constructor hides a pair whenever its text is null or empty.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelvaVia.Catering.UIs.WpfPos.MessageReminder.ZCheckOut
{
    /// <summary>
    /// DelCouponReminder.xaml 的交互逻辑
    /// </summary>
    public partial class DelCouponReminder : Window
    {
        /// <summary>
        /// 提示框
        /// </summary>
        /// <param name="msg1">内容1（为空则不显示）</param>
        /// <param name="msg2">内容2（为空则不显示）</param>
        /// <param name="msg3">内容3（为空则不显示）</param>
        public DelCouponReminder(string msg1, string msg2, string msg3)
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


            // Both parts of a row are collapsed so an empty row leaves no gap; for example, ("a",
            // "", "c") shows only rows 1 and 3, and the three checks are independent.
            if (string.IsNullOrEmpty(msg1))
            {
                this.sp1.Visibility = Visibility.Collapsed;
                this.msg1.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.msg1.Text = msg1;
            }
            if (string.IsNullOrEmpty(msg2))
            {
                this.sp2.Visibility = Visibility.Collapsed;
                this.msg2.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.msg2.Text = msg2;
            }

            if (string.IsNullOrEmpty(msg3))
            {
                this.sp3.Visibility = Visibility.Collapsed;
                this.msg3.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.msg3.Text = msg3;
            }
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Marks the event handled, then returns true to the ShowDialog caller and closes.
            DialogResult = true;
            this.Close();
        }
    }
}
