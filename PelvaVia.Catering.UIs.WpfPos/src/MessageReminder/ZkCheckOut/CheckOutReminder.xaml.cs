/*
 * Full-screen checkout prompt that applies the dimmed, borderless, maximized window setup in its
 * constructor and closes with DialogResult true from OK or false from Cancel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelvaVia.Catering.UIs.WpfPos.MessageReminder.ZkCheckOut
{
    /// <summary>
    /// CheckOutReminder.xaml 的交互逻辑
    /// </summary>
    public partial class CheckOutReminder : Window
    {
        public CheckOutReminder()
        {
            InitializeComponent();

            ResizeMode = ResizeMode.NoResize;
            // Width is set to the primary screen width, though the maximized state set below
            // decides the final size.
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
                // Handled stops the routed event from bubbling to parent elements once the dialog
                // reacts to it.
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
            DialogResult = false;
            this.Close();
        }
    }
}
