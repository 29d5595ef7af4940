/*
 * Shows a full-screen, dimmed modal notice that DayEndClass opens for a "3005" check response. The
 * constructor sets up the transparent, borderless overlay before the window is shown, and
 * btnOk_Click only closes it.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Service.Operate;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.PublicForms.MessageReminder;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DayEnd
{
    /// <summary>
    /// Jde.xaml
    /// </summary>
    public partial class Jde : Window
    {
        public Jde()
        {
            InitializeComponent();

            this.ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // A black brush dimmed to 0.7 opacity, as in DayEndMsg. AllowsTransparency is set with
            // WindowStyle None while the window is not yet shown, as WPF requires.
            this.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#000000"));
            this.Background.Opacity = 0.7;
            this.WindowStyle = System.Windows.WindowStyle.None;
            this.AllowsTransparency = true;
            this.WindowState = WindowState.Maximized;
            this.ShowInTaskbar = false;
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            this.Close();
        }
    }
}
