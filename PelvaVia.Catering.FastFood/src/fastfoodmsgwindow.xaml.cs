/*
 * Shows a message dialog with two strings, one in txtHong and one in txtHei. The confirm button
 * and the close image both simply close the window, and exceptions in the constructor and in these
 * handlers are swallowed.
 */
using System;
using System.Windows;
using PelvaVia.Catering.WpfControls;

namespace PelvaVia.Catering.FastFood
{
    /// <summary>
    /// FastFoodMsgWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FastFoodMsgWindow : Window
    {
        public FastFoodMsgWindow(string HongStr, string HeiStr)
        {
            try
            {
                InitializeComponent();
                this.txtHong.Text = HongStr;
                this.txtHei.Text = HeiStr;
            }
            catch (Exception) { }
        }

        private void queding_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (e != null)
                {
                    e.Handled = true;
                }
                this.Close();
            }
            catch (Exception) { }
        }

        private void FastFoodMsgWin_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clears the root grid's children when the window unloads; any error is ignored.
                this.gdmain.Children.Clear();
            }
            catch (Exception) { }
        }

        private void imgClose_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Reuses the confirm path with null arguments, so that path skips setting Handled.
            queding_Click(null, null);
        }
    }
}
