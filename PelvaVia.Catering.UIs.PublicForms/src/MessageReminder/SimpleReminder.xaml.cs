/*
 * Shows a message as a borderless, topmost, almost invisible full-screen overlay. It closes itself
 * after a countdown, or as soon as it is clicked or touched. The constructor fills the label and
 * sets up the window, and the countdown timer is only created once the window has loaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelvaVia.Catering.UIs.PublicForms.MessageReminder
{
    /// <summary>
    /// SimpleReminder.xaml 的交互逻辑
    /// </summary>
    public partial class SimpleReminder : Window
    {
        public SimpleReminder(string content, int closeTime = 2)
        {

            InitializeComponent();

            msg.Content = content;


            ResizeMode = ResizeMode.NoResize;
            this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
            Topmost = true;
            ShowInTaskbar = false;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // The black brush at opacity 0.01 looks almost clear but is not fully transparent, so
            // with AllowsTransparency the whole screen area still receives mouse and touch input.
            this.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString("#000000"));
            this.Background.Opacity = 0.01;
            WindowStyle = System.Windows.WindowStyle.None;
            AllowsTransparency = true;
            WindowState = System.Windows.WindowState.Maximized;

            this.MouseDown += SimpleReminder_MouseUp;
            this.TouchDown += this.SimpleReminder_MouseUp;

            // The timer starts on Loaded, so closeTime seconds (2 by default) count from when the
            // window appears; a negative closeTime makes the Interval setter throw.
            this.Loaded += (sender, eventArgs) =>
            {

                System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();
                timer.Interval = new TimeSpan(0, 0, closeTime);
                timer.Tick += delegate(object s, EventArgs e)
                {

                    // The timer is disabled before closing so it does not tick again.
                    timer.IsEnabled = false;
                    timer.Stop();
                    this.Close();

                };
                timer.IsEnabled = true;

            };
        }

        private void SimpleReminder_MouseUp(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            this.Close();
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                gdMain.Children.Clear();
            }
            catch (Exception)
            {
            }            
        }
    }
}
