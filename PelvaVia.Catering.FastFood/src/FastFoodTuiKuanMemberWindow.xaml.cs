/*
 * A modal prompt that shows two caller-supplied texts and closes by setting DialogResult, so a
 * caller of ShowDialog gets true from queding and false from quxiao or the close image.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PelvaVia.Catering.Service.Common;

namespace PelvaVia.Catering.FastFood
{
    /// <summary>
    /// FastFoodTuiKuanMemberWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FastFoodTuiKuanMemberWindow : Window
    {
        /// <summary>
        /// HeiStr fills txtHei and HongStr fills txtHong. Any exception here is swallowed,
        /// including a missing resource key making ToString throw, which leaves the window partly
        /// set up.
        /// </summary>
        public FastFoodTuiKuanMemberWindow(string HeiStr, string HongStr)
        {
            try
            {
                InitializeComponent();
                this.txtHong.Text=HongStr;
                this.txtHei.Text = HeiStr;

                quxiao.Content = string.Format("{0}", Application.Current.TryFindResource("str_Canceloperation").ToString());
                queding.Content = string.Format("{0}", Application.Current.TryFindResource("str_Withdrawalofmembership").ToString());
            }
            catch (Exception)
            { }
        }
        private void FastFoodTuiKuanMemberWin_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                gdmain.Children.Clear();
            }
            catch (Exception)
            { }
        }
        private void imgClose_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            // Passing nulls makes quxiao_Click skip its Handled step and just end the dialog with
            // false.
            quxiao_Click(null, null);
        }
        private void quxiao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (e != null)
                    e.Handled = true;
                // Assigning DialogResult on a window opened with ShowDialog ends the dialog with
                // that value; on a window opened with Show it throws, and the catch discards that.
                this.DialogResult = false;
                this.Close();
            }
            catch (Exception)
            {
            }
        }
        private void queding_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (e != null)
                    e.Handled = true;
                this.DialogResult = true;
                this.Close();
            }
            catch (Exception)
            { }
        }
    }
}
