/*
 * Builds one read-only topping row in the constructor from a Toppings, its owning MenuClass and a
 * quantity. The constructor sets the name indent, a price label, the free, discount or buy-again
 * icons, a name width that shrinks for each visible icon, and the count. The parameterless
 * constructor only loads the XAML and leaves every field unset. On unload the row empties gdMain.
 */
using PelvaVia.Catering.Models;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PelvaVia.Catering.FastFood.FastFoodControl
{
    /// <summary>
    /// KCToppingDetailControl.xaml 的交互逻辑
    /// </summary>
    public partial class KCToppingDetailControl : UserControl
    {
        public KCToppingDetailControl()
        {
            InitializeComponent();

        }


        /// <summary>
        /// count is the quantity shown in lblCount and the multiplier for the unit price in the
        /// not-yet-ordered branches.
        /// </summary>
        public KCToppingDetailControl(Toppings toppings, MenuClass MenuClsTmp, double count)
        {
            InitializeComponent();
            this.ToppingModel = toppings;
            this.menuClass = MenuClsTmp;
            this.txtName.Text = toppings.tpname;

            // Any nonzero packageZfFlag indents the name by 18 units; zero keeps it flush.
            if (MenuClsTmp.packageZfFlag != 0)
            {
                spName.Margin = new Thickness(18, 0, 0, 0);
            }
            else
            {
                spName.Margin = new Thickness(0, 0, 0, 0);
            }

            // For rows already ordered, the stored tpreceivableamount is shown as is and the
            // per-unit price rules below are skipped.
            if (menuClass.alreadyorderdishes == 1)
            {
                lblJg.Text = Math.Round(toppings.tpreceivableamount, 2, MidpointRounding.AwayFromZero).ToString("F2");
            }
            else
            {
                // The price is addprice times count, capped at maxaddprice unless maxaddprice is
                // -1, and finally replaced by any positive tpreceivableamount. Example: addprice 3
                // and count 4 give 12; maxaddprice 10 caps it to 10; with tpreceivableamount 0 the
                // label reads "10.00".
                if (toppings.addprice > 0)
                {
                    double price = toppings.addprice * count;

                    if (price > toppings.maxaddprice && toppings.maxaddprice != -1)
                    {
                        price = toppings.maxaddprice;
                    }

                    if (toppings.tpreceivableamount > 0)
                    {
                        price = toppings.tpreceivableamount;
                    }

                    // AwayFromZero rounds midpoints up in magnitude, so 0.125 becomes "0.13"
                    // rather than the "0.12" banker's rounding would give.
                    lblJg.Text = Math.Round(price, 2, MidpointRounding.AwayFromZero).ToString("F2");
                }
                else if (toppings.addprice == 0 && toppings.pricea > 0 && toppings.count > 0)
                {
                    double price = toppings.pricea * count;

                    if (price > toppings.maxaddprice && toppings.maxaddprice != -1)
                    {
                        price = toppings.maxaddprice;
                    }

                    if (toppings.tpreceivableamount > 0)
                    {
                        price = toppings.tpreceivableamount;
                    }

                    lblJg.Text = Math.Round(price, 2, MidpointRounding.AwayFromZero).ToString("F2");
                }
            }

            if (toppings.isfree == 0)
            {
                this.imgPicZeng.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                this.imgPicZeng.Visibility = System.Windows.Visibility.Visible;
            }

            // At most one of the discount and buy-again icons is visible, and buy-again wins
            // whenever isbuyagainflag is 1.
            if (toppings.dandiscountflag == 1 || toppings.discount != 100)
            {
                if (toppings.isbuyagainflag ==1)
                {
                    this.imgPicHui.Visibility = System.Windows.Visibility.Visible;
                    this.imgPiczhekou.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    this.imgPicHui.Visibility = System.Windows.Visibility.Collapsed;
                    this.imgPiczhekou.Visibility = System.Windows.Visibility.Visible;
                }
            }
            else if (toppings.isbuyagainflag == 1)
            {
                this.imgPiczhekou.Visibility = System.Windows.Visibility.Collapsed;
                this.imgPicHui.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.imgPiczhekou.Visibility = System.Windows.Visibility.Collapsed;
                this.imgPicHui.Visibility = System.Windows.Visibility.Collapsed;
            }

            // The name width starts at 200 and loses the Width of each visible icon. If each icon
            // were 20 wide, two visible icons would leave 160.
            this.txtName.Width = 200;
            if (this.imgPicZeng.Visibility == Visibility.Visible)
            {
                this.txtName.Width = this.txtName.Width - this.imgPicZeng.Width;
            }
            if (this.imgPiczhekou.Visibility == Visibility.Visible)
            {
                this.txtName.Width = this.txtName.Width - this.imgPiczhekou.Width;
            }
            if (this.imgPicHui.Visibility == Visibility.Visible)
            {
                this.txtName.Width = this.txtName.Width - this.imgPicHui.Width;
            }

            // The quantity is printed with the current culture's double formatting, so 1.5 keeps
            // its fraction.
            this.lblCount.Content = count.ToString();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.gdMain.Children.Clear();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 配菜实体
        /// </summary>
        public Toppings ToppingModel;
        public MenuClass menuClass;
    }
}
