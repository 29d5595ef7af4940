/*
 * Shows a full-screen, dimmed, borderless notice containing three message lines and a fourth text
 * field, all supplied by the caller. The warning icon is always shown. The OK button closes the
 * window, and unloading it clears the main grid. Exceptions during setup, closing or unloading are
 * caught and ignored.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PelvaVia.Catering.Commons;
using System.Windows.Media.Animation;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Service.Common;


namespace PelvaVia.Catering.UIs.WpfPos
{
    public partial class licenseMsgWindow : Window
    {
        public licenseMsgWindow(string txtstr1,string txtstr2,string txtstr3,string txtstr4)
        {
            try
            {
                InitializeComponent();
                this.ResizeMode = System.Windows.ResizeMode.NoResize;
                this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
                this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                SolidColorBrush backgroundColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
                this.Background = backgroundColor;
                this.Background.Opacity = 0.7;
                
                this.WindowStyle = WindowStyle.None;
                // WPF accepts transparency only with `WindowStyle.None`, so the style is set on
                // the line before.
                this.AllowsTransparency = true;
                this.WindowState = System.Windows.WindowState.Maximized;

                this.imgTanhao.Visibility = Visibility.Visible;

                // The first three arguments fill the three message lines in order, and the fourth
                // argument fills `messageCC`.
                this.messageContent1.Text = txtstr1;
                this.messageContent2.Text = txtstr2;
                this.messageContent3.Text = txtstr3;

                this.messageCC.Text = txtstr4;

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// `e` may be null, which is why the handled flag is set only when event arguments are
        /// present.
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            try
            {
                this.Close();

            }
            catch (Exception)
            { }
        }
        /// <summary>
        /// Removes every child of `gdMain` when the window unloads, and ignores any failure while
        /// doing so.
        /// </summary>
        void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                gdMain.Children.Clear();


            }
            catch (Exception)
            { }
        }

    }
}
