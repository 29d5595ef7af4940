/*
 * Shows one dish line of a print job, filling count, dish name and unit labels from a
 * printerdishess record in the constructor, and drops its references to those labels when
 * unloaded.
 */
using PelvaVia.Catering.Models.Returns;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// kitchenPrintDetailControl.xaml 的交互逻辑
    /// </summary>
    public partial class kitchenPrintDetailControl : UserControl
    {
        public kitchenPrintDetailControl(printerdishess printerdishes)
        {
            InitializeComponent();
            this.lblcount.Content = printerdishes.count;//数量
            this.lblName.Content = printerdishes.dishesname;//菜名
            this.lblunit.Content = printerdishes.dnname;//单位
        }

        /// <summary>
        /// Clears the label fields and ignores any exception raised while doing so.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.lblcount = null;
                this.lblName = null;
                this.lblunit = null;
            }
            catch (Exception)
            {
            }
        }
    }
}
