/*
 * Full-screen confirm dialog for cancelling a deposit. The constructor only applies the dimmed,
 * borderless, maximized window setup, and the two handlers answer with DialogResult true for OK
 * and false for Cancel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelvaVia.Catering.UIs.WpfPos.MessageReminder.ZCheckOut
{
    /// <summary>
    /// CancelDepositReminder.xaml 的交互逻辑
    /// </summary>
    public partial class CancelDepositReminder : Window
    {
        public CancelDepositReminder()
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

        }


        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                // Marks the routed event handled so it travels no further up the tree before the
                // dialog closes.
                e.Handled = true;
            }
            DialogResult = true;
            this.Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // False is the value that ShowDialog returns to the caller for Cancel.
            DialogResult = false;
            this.Close();
        }
    }
}
