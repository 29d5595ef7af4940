/*
 * Renders one topping line with its name, add-on price, count and a free icon. The winfrom
 * argument chooses the layout. Only when it is 0 does packageZfFlag indent the name by 18 px, and
 * only then can the free icon appear. A visible icon narrows the name by its own width.
 */
using System.Windows;
using System.Windows.Controls;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;

namespace PelvaVia.Catering.WpfControls.DishesCon
{
    /// <summary>
    /// ToppingDetailControl.xaml 的交互逻辑
    /// </summary>
    public partial class ToppingDetailControl : UserControl
    {

        Toppings model;

        /// <summary>
        /// Leaves every element at its XAML defaults.
        /// </summary>
        public ToppingDetailControl()
        {
            this.InitializeComponent();
        }

        public ToppingDetailControl(int winfrom, Toppings toppings, MenuClass MenuClsTmp, double count)
        {
            this.InitializeComponent();

            model = toppings;
            this.txtName.Text = toppings.tpname;
            if (winfrom == 0)
            {
                if (MenuClsTmp.packageZfFlag == 0)
                {
                    this.txtName.Margin = new Thickness(0, 0, 0, 0);
                }
                else
                {
                    this.txtName.Margin = new Thickness(18, 0, 0, 0);
                }
            }
            else
            {
                this.txtName.Margin = new Thickness(0, 0, 0, 0);
            }

            // Only a positive addprice is shown, with two decimals. Otherwise lblJg keeps its XAML
            // content.
            if (toppings.addprice > 0)
            {
                this.lblJg.Content = toppings.addprice.ToString("F2");
            }

            //判断赠菜图片是否显示
            if (winfrom == 0 && toppings.isfree == 1)
            {
                this.imgPicZeng.Visibility = Visibility.Visible;
            }
            else
            {
                this.imgPicZeng.Visibility = Visibility.Collapsed;
            }

            if (this.imgPicZeng.Visibility == Visibility.Visible)
            {
                this.txtName.Width = this.txtName.Width - this.imgPicZeng.Width;
            }
            // The count uses default double formatting, so 2 shows as "2" and 1.5 as "1.5".
            lblCount.Content = count.ToString();
        }
        #region 【清空对象】 void UserControl_Unloaded(object sender, RoutedEventArgs e)
        /// <summary>
        /// Any exception from clearing the grid is swallowed, so unloading goes on.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.gdMain.Children.Clear();
            }
            catch (System.Exception) { }
        }
        #endregion
    }
}
