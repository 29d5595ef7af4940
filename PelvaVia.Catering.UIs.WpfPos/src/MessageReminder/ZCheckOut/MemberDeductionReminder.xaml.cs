/*
 * Shows a full-screen translucent confirmation. OK sets a true dialog result and Cancel sets
 * false, and both close the window, so ShowDialog returns the choice.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace PelvaVia.Catering.UIs.WpfPos.MessageReminder.ZCheckOut
{
    /// <summary>
    /// MemberDeductionReminder.xaml 的交互逻辑
    /// </summary>
    public partial class MemberDeductionReminder : Window
    {
        public MemberDeductionReminder()
        {
            InitializeComponent();
            ResizeMode = ResizeMode.NoResize;
            Width = SystemParameters.PrimaryScreenWidth;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // The 0.7 opacity set next applies only to this new brush. The overlay dims the screen
            // behind, while the child content keeps its own opacity.
            Background = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#000000")));
            Background.Opacity = 0.7;
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
            WindowState = WindowState.Maximized;
            ShowInTaskbar = false;
        }

        private void BtnOk_Click(object sender,RoutedEventArgs e)
        {
            if (e!=null)
            {
                e.Handled = true;
            }
            // Assigning DialogResult throws unless the window was opened with ShowDialog.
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
