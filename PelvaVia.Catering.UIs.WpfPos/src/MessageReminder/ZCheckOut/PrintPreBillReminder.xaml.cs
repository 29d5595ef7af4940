/*
 * Shows a full-screen translucent prompt whose OK button is captioned from two localized strings.
 * OK closes the window with a true dialog result and Cancel with false, both for click handlers.
 * The constructor makes the window borderless, maximized and transparent before its first show.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace PelvaVia.Catering.UIs.WpfPos.MessageReminder.ZCheckOut
{
    /// <summary>
    /// PrintPreBillReminder.xaml 的交互逻辑
    /// </summary>
    public partial class PrintPreBillReminder : Window
    {
        public PrintPreBillReminder()
        {
            InitializeComponent();
            ResizeMode = ResizeMode.NoResize;
            Width = SystemParameters.PrimaryScreenWidth;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Background = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#000000")));
            Background.Opacity = 0.7;
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
            WindowState = WindowState.Maximized;
            ShowInTaskbar = false;
            // The two localized strings are joined with no separator, and FindResource throws if
            // either key is absent.
            btnOk.Content =Application.Current.FindResource("str_Print").ToString() + Application.Current.FindResource("str_Presettlementbill").ToString();
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // A true result tells the caller of ShowDialog that OK was chosen; Cancel sets false.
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
