/*
 * Shows a fixed-size success notice as wide as the primary screen; the close image and the name
 * button both mark the event handled and close it without setting DialogResult.
 */
using System.Windows;

namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
    /// <summary>
    /// MsgBoxSuccessed.xaml 的交互逻辑
    /// </summary>
    public partial class MsgBoxSuccessed : Window
    {
        public MsgBoxSuccessed()
        {
            InitializeComponent();
            this.ResizeMode = ResizeMode.NoResize;
            // Width follows the primary screen only, not the monitor the window opens on.
            this.Width = SystemParameters.PrimaryScreenWidth;
        }

        private void imgGx_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            this.Close();
        }

        private void btnName_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            this.Close();
        }
    }
}
