/*
 * A modal prompt that shows three caller-supplied texts with captions built from resource strings;
 * queding closes it with DialogResult true, while quxiao and the close image close it with false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PelvaVia.Catering.Service.Common;

namespace PelvaVia.Catering.FastFood
{
    /// <summary>
    /// FastFoodTuiKuanMsgWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FastFoodTuiKuanMsgWindow : Window
    {
        /// <summary>
        /// The argument order differs from FastFoodTuiKuanMemberWindow: both Hong texts come first
        /// and HeiStr comes last.
        /// </summary>
        public FastFoodTuiKuanMsgWindow(string HongStr,string Hong1Str, string HeiStr)
        {
            try
            {
                InitializeComponent();
                this.txtHong.Text=HongStr;
                this.txtHong1.Text = Hong1Str;
                this.txtHei.Text = HeiStr;

                // Each caption joins two resource strings with no separator. If either key is
                // missing, ToString throws and the catch skips the remaining caption assignments.
                quxiao.Content = string.Format("{0}{1}", Application.Current.TryFindResource("str_btn_cancel").ToString(),Application.Current.TryFindResource("str_refund").ToString());
                queding.Content = string.Format("{0}{1}", Application.Current.TryFindResource("str_Confirm").ToString(),Application.Current.TryFindResource("str_refund").ToString());
            }
            catch (Exception)
            { }
        }
        private void FastFoodTuiKuanMsgWin_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clearing gdmain on unload releases the window's child elements once it leaves
                // the visual tree.
                gdmain.Children.Clear();
            }
            catch (Exception)
            { }
        }
        private void imgClose_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            // Nulls make quxiao_Click skip its Handled step, so this reaches the same false result
            // as pressing quxiao.
            quxiao_Click(null, null);
        }
        private void quxiao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (e != null)
                    e.Handled = true;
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
