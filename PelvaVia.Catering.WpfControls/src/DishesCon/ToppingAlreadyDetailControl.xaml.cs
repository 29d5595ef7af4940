/*
 * Renders one topping line of an already ordered dish: its name, count and price, plus icons
 * marking it as free, discounted or ordered again. The constructor sets everything once from the
 * Toppings model and the owning MenuClass. Each visible icon narrows the name by its own width, so
 * the line keeps its overall width. On unload, the main grid's children are cleared.
 */
using System.Windows;
using System.Windows.Controls;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;

namespace PelvaVia.Catering.WpfControls.DishesCon
{
    /// <summary>
    /// ToppingAlreadyDetailControl.xaml 的交互逻辑
    /// </summary>
    public partial class ToppingAlreadyDetailControl : UserControl
    {
        Toppings model;

        public ToppingAlreadyDetailControl(Toppings toppings, MenuClass MenuClsTmp)
        {
            this.InitializeComponent();

            model = toppings;
            this.txtName.Text = toppings.tpname;
            // A packageZfFlag of 0 indents the name by 5 px, and any other value indents it by 20
            // px.
            if (MenuClsTmp.packageZfFlag == 0)
            {
                this.splName.Margin = new Thickness(5, 0, 0, 0);
            }
            else
            {
                this.splName.Margin = new Thickness(20, 0, 0, 0);
            }
            if (toppings.pricea > 0)
            {
                // The price comes from WindowCommon.getTpreceivableamount with arguments 1 and
                // true, shown with two decimals. A pricea of 0 or less leaves the price blank.
                this.lblJg.Content = WindowCommon.getTpreceivableamount(toppings, 1, true).ToString("F2");
            }
            else
            {
                this.lblJg.Content = "";
            }
            this.txtbEcou.Text = toppings.count.ToString();
            if (toppings.isfree == 0)
            {
                this.imgPiczengsong.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.imgPiczengsong.Visibility = Visibility.Visible;
            }
            // The discount icon appears only when discount is not 100 and dandiscountflag is not
            // 0.
            if (toppings.discount == 100)
            {
                this.imgPiczhekou.Visibility = Visibility.Collapsed;
            }
            else if (toppings.dandiscountflag == 0)
            {
                this.imgPiczhekou.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.imgPiczhekou.Visibility = Visibility.Visible;
            }

            if (toppings.isbuyagainflag == 1)
            {
                this.imgPicHui.Visibility = Visibility.Visible;
            }
            else
            {
                this.imgPicHui.Visibility = Visibility.Collapsed;
            }
            // The widths are subtracted in turn: a 200 px name with two visible 20 px icons ends
            // at 160 px.
            if (this.imgPiczengsong.Visibility == Visibility.Visible)
            {
                this.txtName.Width = this.txtName.Width - this.imgPiczengsong.Width;
            }
            if (this.imgPiczhekou.Visibility == Visibility.Visible)
            {
                this.txtName.Width = this.txtName.Width - this.imgPiczhekou.Width;
            }
            if (this.imgPicHui.Visibility == Visibility.Visible)
            {
                this.txtName.Width = this.txtName.Width - this.imgPicHui.Width;
            }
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
