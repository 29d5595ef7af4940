/*
 * Displays one bill's summary as a grid of caption and value labels, filled from the view model
 * passed to the constructor when the control loads. On unload it drops the model and clears the
 * grid.
 */
namespace BackCheckout
{
    using PelvaVia.Catering.Commons;
    using PelvaVia.Catering.Models;
    using PelvaVia.Catering.Models.Common;
    using PelvaVia.Catering.Service.Trade;
    using PelvaVia.Catering.WpfControls;
    using Newtonsoft.Json;
    using System;
    using System.Windows;
    using System.Windows.Controls;

    public partial class BillControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// The constructor argument replaces this initial instance.
        /// </summary>
        private BackCheckOutViewModel item = new BackCheckOutViewModel();
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="itemTmp"></param>
        public BillControl(BackCheckOutViewModel itemTmp)
        {
            InitializeComponent();

            item = itemTmp;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            string tip = "";
            // BillType "0", "1" or "2" picks the caption for the first row; any other value leaves
            // it empty.
            if (this.item.BillType == "0")
            {
                tip = Application.Current.FindResource("str_tzmx_dgtch2").ToString();
            }
            else if (this.item.BillType == "1")
            {
                tip = Application.Current.FindResource("backCheckout_4").ToString();
            }
            else if (this.item.BillType == "2")// 2桌台卡单
            {
                tip = Application.Current.FindResource("str_Tablecardnumber").ToString();
            }
            this.lb_00.Content = tip;
            this.lb_10.Content = Application.Current.FindResource("str_Accountnumber").ToString();
            this.lb_20.Content = Application.Current.FindResource("str_zdcx_dgtch4").ToString();
            this.lb_30.Content = Application.Current.FindResource("str_Checkouttime").ToString();
            this.lb_01.Content = this.item.TableName;
            this.lb_11.Text = this.item.BillNumber;
            this.lb_21.Content = this.item.Money;
            // Only the time of day is shown, for example 14:05:09, without the date.
            this.lb_31.Content = this.item.AddTime.ToString("HH:mm:ss");
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Releases the model and the grid children; any exception is ignored.
                this.item = null;
                this.gdMain.Children.Clear();
            }
            catch (Exception)
            {
            }
        }
    }
}
