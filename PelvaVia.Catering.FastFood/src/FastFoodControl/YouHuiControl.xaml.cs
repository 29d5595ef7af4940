using System.Windows;
using System.Windows.Controls;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.WpfControls;


namespace PelvaVia.Catering.FastFood.FastFoodControl
{
    /// <summary>
    /// YouHuiControl.xaml 的交互逻辑
    /// </summary>
    public partial class YouHuiControl : UserControl
    {
        /// <summary>
        /// 活动类型
        /// </summary>
        public int ActivityType { get; set; }

        /// <summary>
        /// Builds one discount row. activityType is only stored, so callers can later group or
        /// filter rows by activity.
        /// </summary>
        public YouHuiControl(string txtName, double txtAmount, int activityType)
        {
            InitializeComponent();
            Loaded += YouHuiControl_Loaded;
            TxtbYouHuiName.Text = txtName;
            // Shows the amount with two decimals, rounding as needed: 5 shows as 5.00 and 2.345 as
            // a two-decimal value.
            TxtbAmount.Text = txtAmount.ToString("F2");
            ActivityType = activityType;
        }

        #region 卸载事件
        /// <summary>
        /// 主要作用:
        ///   关闭该控件时触发该事件,将类变量重新赋值为null,从而释放内存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removes both text blocks from the grid on unload; they are added back when the row
            // is loaded again.
            gdmain.Children.Clear();
        }

        private void YouHuiControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (!gdmain.Children.Contains(TxtbYouHuiName)) gdmain.Children.Add(TxtbYouHuiName);
            if (!gdmain.Children.Contains(TxtbAmount)) gdmain.Children.Add(TxtbAmount);
        }
        #endregion
    }
}
