/*
 * Confirms withdrawing an order's checkout in two steps within one window. The first confirm does
 * not close the window. It enlarges the main grid, swaps the title, hides the message and buttons,
 * and fills the reason panel with one radio button per remark. Picking a reason raises OnSuccessed
 * with that remark's text and then re-enters the confirm handler, which now finds the reason panel
 * visible and closes with DialogResult true. Cancel and the close image both end with DialogResult
 * false without raising the event.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Plugger;

namespace PelvaVia.Catering.FastFood
{
    public partial class BackSettleAccountKCWindow : Window
    {
        List<dictionary> RemarkList = new List<dictionary>();

        public BackSettleAccountKCWindow(string OrderNo, List<dictionary> RemarkList)
        {
            InitializeComponent();
            // Starting collapsed is what sends the first confirm into the reason-listing branch
            // instead of closing the window.
            SVReason.Visibility = Visibility.Collapsed;
            this.RemarkList = RemarkList;
            txtbOrderNo.Text = OrderNo;
        }

        // 载入理由备注选项列表
        private void LoadRemarks(List<dictionary> RemarkList)
        {
            // 载入备注选项列表
            foreach (var item in RemarkList)
            {
                RadioButton radio = new RadioButton();
                radio.Style = this.FindResource("rad_reason") as Style;
                // Only the visible label is cut by bSubstring(0, 16); the Tag keeps the whole
                // item, so the event receives the full dnname.
                radio.Content = item.dnname.bSubstring(0, 16);
                radio.Click += new RoutedEventHandler(Radiobutton_Click);
                // TouchEventArgs derives from RoutedEventArgs, so the same handler serves both
                // mouse clicks and touch.
                radio.TouchDown += new EventHandler<TouchEventArgs>(Radiobutton_Click);
                radio.Tag = item;
                reasonList.Children.Add(radio);
            }
        }

        // 理由备注选择时
        void Radiobutton_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            var radiobutton = sender as RadioButton;
            radiobutton.IsChecked = true;
            this.OnSuccessed((radiobutton.Tag as dictionary).dnname);
            // Null arguments skip the Handled step; because the reason panel is visible by now,
            // this call closes the window with DialogResult true.
            this.queding_Click(null,null);
        }

        // 关闭窗体时
        private void BackSettleAccountKCWin_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                reasonList.Children.Clear();
            }
            catch (Exception)           
            {
            }
        }

        /// <summary>
        /// 返回
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void quxiao_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// 确定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void queding_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            // Once shown, the reason panel is not collapsed again here, so LoadRemarks runs at
            // most once per window and the radio list is not duplicated.
            if (SVReason.Visibility != Visibility.Visible)
            {
                gdmain.Width = 700;
                gdmain.Height = 540;
                FormTitle.Content = Application.Current.TryFindResource("str_Pleasechoosethereasonforwithdrawcheckout").ToString();
                spMsg.Visibility = Visibility.Collapsed;
                gdQuXiaoOrQueQing.Visibility = Visibility.Collapsed;
                SVReason.Visibility = Visibility.Visible;
                LoadRemarks(RemarkList);

            }
            else
            {
                this.DialogResult = true;
                this.Close();
            }
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgClose_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            // Closing from the image behaves exactly like cancel, giving DialogResult false.
            quxiao_Click(null, null);
        }
        #region 事件
        #region 声明事件
        public delegate void OnSuccessHandler(string Remarks);
        public event OnSuccessHandler OnSuccessed;
        #endregion
        #endregion
    }
}
