/*
 * Shows a one-button notice that puts the given number into a localized message. OK, by click or
 * touch, closes it with a true dialog result.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace PelvaVia.Catering.UIs.WpfPos.MessageReminder.Tiktok
{
    /// <summary>
    /// FailCodeReminder.xaml 的交互逻辑
    /// </summary>
    public partial class FailCodeReminder : Window
    {
        public FailCodeReminder(string num)
        {
            InitializeComponent();
            btnOk.Click += BtnOk_Click;
            btnOk.TouchDown += BtnOk_Click;
            Background.Opacity = 0.7;
            // The number fills placeholder {0} of the resource text. FindResource throws if the
            // key is missing.
            msg1.Text = string.Format(Application.Current.FindResource("m_202205071554").ToString(), num);
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            DialogResult = true;
            Close();
        }
    }
}
