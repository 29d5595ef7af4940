/*
 * Shows a fixed-size, screen-wide reminder giving a date range as months and days, and tells the
 * caller through DialogResult whether the user confirmed it.
 */
using System;
using System.Windows;

namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
    /// <summary>
    /// MsgBoxRemind.xaml 的交互逻辑
    /// </summary>
    public partial class MsgBoxRemind : Window
    {
        public MsgBoxRemind(string startdate, string enddate)
        {
            InitializeComponent();
            this.ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;

            // DateTime.Parse throws on text it cannot read; years are dropped from the display.
            DateTime start = DateTime.Parse(startdate);
            DateTime endup = DateTime.Parse(enddate);
            txtDate.Text = string.Format(Application.Current.TryFindResource("str_0month1date2month3date").ToString(), 
                start.Month, start.Day, endup.Month, endup.Day);
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Only valid when the window was opened with ShowDialog, which then returns true; the
            // image close path leaves it unset, so ShowDialog returns false.
            this.DialogResult = true;
            this.Close();
        }

        private void imgGx_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            this.Close();
        }
    }
}
