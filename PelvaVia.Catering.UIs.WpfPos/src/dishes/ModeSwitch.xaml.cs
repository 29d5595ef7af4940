/*
 * Modal confirmation for switching mode. The constructor that takes a billing record shows the
 * guest count and start time taken from it. The two buttons close the window with DialogResult
 * true or false, and the caller acts on that result.
 */
namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    using PelvaVia.Catering.Models.Returns;
    using System;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// 模式切換界面
    /// </summary>
    public partial class ModeSwitch : Window
    {
        /// <summary>
        /// 无參數執行初始化組件
        /// </summary>
        public ModeSwitch()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 有參數执行初始化组件
        /// </summary>
        /// <param name="btbqc">btbqc</param>
        public ModeSwitch(buffettablebillqueryClass btbqc)
        {
            InitializeComponent();
            // With a null record the two text fields are left as they are.
            if (btbqc != null)
            {
                txtPeopleCount.Text = System.Windows.Application.Current.TryFindResource("str_Guest").ToString() + btbqc.nopaynum;
                // The stored datetime is converted with Convert.ToDateTime, and only its time part
                // is shown, formatted by the current culture's long time pattern.
                txtOpenTime.Text = System.Windows.Application.Current.TryFindResource("str_StartTime").ToString() + Convert.ToDateTime(btbqc.datetime).ToLongTimeString();
            }
        }

        /// <summary>
        /// BtnOk_Click
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void BtnOk_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (null != e)
            {
                e.Handled = true;
            }
            // true tells the caller the switch was confirmed.
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// BtnCancel_Click
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (null != e)
            {
                e.Handled = true;
            }
            // false tells the caller the switch was declined.
            this.DialogResult = false;
            this.Close();
        }
    }
}
