/*
 * Asks the user to confirm a checkout reversal for one order and then to pick a reason from a list
 * that BackCheckOutService supplies. The first confirm press turns the dialog into a reason picker
 * with one radio button per reason. Picking a reason raises OnSuccessed with that reason's name
 * and closes the dialog with DialogResult true. Cancel and the close image close it with
 * DialogResult false.
 */
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Service;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using PelvaVia.Catering.Commons;

namespace BackCheckout
{
    /// <summary>
    /// BackSettleAccountKCWindow.xaml 的交互逻辑
    /// </summary>
    public partial class BackSettleAccountKCWindow : Window
    {
        /// <summary>
        /// Receives the dnname of the chosen reason just before the dialog closes.
        /// </summary>
        public delegate void OnSuccessHandler(String Remarks);
        public event OnSuccessHandler OnSuccessed;

        List<dictionary> RemarkList = new List<dictionary>();

        public BackSettleAccountKCWindow(string OrderNo)
        {
            InitializeComponent();
            // The reason panel starts hidden, and queding_Click tests its visibility to tell the
            // first press from the second.
            SVReason.Visibility = Visibility.Collapsed;
            // The reasons are fetched when the window is built, but they become buttons only on
            // the first confirm press.
            RemarkList = new BackCheckOutService().CounterCheckRemarkList();
            txtbOrderNo.Text = OrderNo;
        }

        private void LoadRemarks(List<dictionary> RemarkList)
        {
            RadioButton rad;
            foreach (dictionary item in RemarkList)
            {
                rad = new RadioButton();
                rad.Style = (Style)this.FindResource("rad_reason");
                rad.Content = bSubstringClass.bSubstring(item.dnname, 0, 16);
                // Click and TouchDown share one handler, so a reason can be chosen by mouse or by
                // touch; the item is kept in Tag for that handler.
                rad.Click += Radiobutton_Click;
                rad.TouchDown += Radiobutton_Click;
                rad.Tag = item;
                reasonList.Children.Add(rad);
            }
        }

        private void Radiobutton_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            RadioButton rad = sender as RadioButton;
            rad.IsChecked = true;
            this.OnSuccessed((rad.Tag as dictionary).dnname);
            // The reason panel is visible by now, so this call takes the else branch and closes
            // the dialog with DialogResult true.
            queding_Click(null, null);
        }

        private void BackSettleAccountKCWin_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                reasonList.Children.Clear();
            }
            catch (Exception) { }
        }

        //点击取消
        private void quxiao_Click(object sender, RoutedEventArgs e)
        {
            // The null check lets other handlers call this one directly with null arguments, as
            // imgClose_MouseLeftButtonUp does.
            if (e != null)
                e.Handled = true;
            this.DialogResult = false;
            this.Close();
        }
        //点击确认
        private void queding_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            if (SVReason.Visibility != Visibility.Visible)
            {
                this.gdmain.Width = 700;
                this.gdmain.Height = 540;
                this.FormTitle.Content = Application.Current.TryFindResource("str_Pleasechoosethereasonforwithdrawcheckout").ToString();
                this.spMsg.Visibility = Visibility.Collapsed;
                this.gdQuXiaoOrQueQing.Visibility = Visibility.Collapsed;
                this.SVReason.Visibility = Visibility.Visible;
                LoadRemarks(RemarkList);
            }
            else
            {
                this.DialogResult = true;
                this.Close();
            }
        }

        private void imgClose_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            quxiao_Click(null, null);
        }
    }
}
