/*
 * Shows a fixed-size, screen-wide notice naming either a single day or a day range, and reports
 * confirmation through DialogResult.
 */
using System;
using System.Windows;

namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
    /// <summary>
    /// MsgBoxUpload.xaml 的交互逻辑
    /// </summary>
    public partial class MsgBoxUpload : Window
    {
        public MsgBoxUpload(string startdate, string enddate)
        {
            InitializeComponent();
            this.ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
           
            // Compares the raw strings, not parsed dates, so two differently written texts for the
            // same day still take the range branch.
            if (startdate == enddate)
            {
                DateTime start = DateTime.Parse(startdate);
                
                // The single-day format receives two values: month, then day.
                txtDate.Text = string.Format(Application.Current.TryFindResource("str_0month1date").ToString(), start.Month, start.Day);
            }
            else
            {
                DateTime start = DateTime.Parse(startdate);
                DateTime endup = DateTime.Parse(enddate);
                txtDate.Text = string.Format(Application.Current.TryFindResource("str_0month1date2month3date").ToString(),
                    start.Month, start.Day, endup.Month, endup.Day);
            }
        }

        private void imgGx_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            this.Close();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Setting DialogResult requires ShowDialog, which then returns true; the close image
            // leaves it unset, so ShowDialog returns false.
            this.DialogResult = true;
            this.Close();
        }
    }
}
