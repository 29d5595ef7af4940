/*
 * Fills one row of a takeout order's item list from an item record. A pack line with the pack id
 * is shown only on request. A standalone item shows price and price times count. A package member
 * (non-empty packageitemid) gets a dash before its name, no price, and an amount only when its
 * markup is nonzero. Topping rows are greyed, and a notes line appears only when the item has
 * notes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PelvaVia.Catering.Models.Returns;
namespace PelvaVia.Catering.WpfControls.TakeOutFoodCtl
{
    /// <summary>
    /// itemsControl.xaml 的交互逻辑
    /// </summary>
    public partial class itemsControl : UserControl
    {
        /// <summary>
        /// IssShow shows the pack line, formatting the "str_PackID" resource with packid as argument
        /// {0}.
        /// </summary>
        public itemsControl(setwaimaiorderitemsReturnsClass waimaiorderitemsReturnsCls, bool IssShow,string packid)
        {
            // Any exception while filling the row is caught and dropped, e.g. a resource key that
            // is not found or a null nature. The row then keeps whatever was set before the
            // failure.
            try
            {
                InitializeComponent();
                if (IssShow)
                {
                    txtBPocket.Visibility = Visibility.Visible;
                    txtBPocket.Text = string.Format(Application.Current.TryFindResource("str_PackID").ToString(), packid);

                }
                else
                {
                    txtBPocket.Visibility = Visibility.Collapsed;
                }
                // An empty or null packageitemid marks a standalone item. Its amount is price
                // times count, e.g. 12.5 × 2 shows 25.00.
                if (string.IsNullOrEmpty(waimaiorderitemsReturnsCls.packageitemid))
                {
                    txtBitemname.Text = waimaiorderitemsReturnsCls.itemname;
                    txtBprice.Text = waimaiorderitemsReturnsCls.price.ToString("F2");
                    txtBitemAmount.Text = (waimaiorderitemsReturnsCls.price * waimaiorderitemsReturnsCls.itemcount).ToString("F2");
                }
                else
                {
                    txtBitemname.Text = "-" + waimaiorderitemsReturnsCls.itemname;
                    txtBprice.Text = "";
                    // A package member with zero markup shows no amount. Otherwise the amount is
                    // markup times count, e.g. 3 × 2 shows 6.00.
                    if (waimaiorderitemsReturnsCls.markupprice == 0)
                    {
                        txtBitemAmount.Text = "";
                    }
                    else
                    {
                        txtBitemAmount.Text = (waimaiorderitemsReturnsCls.markupprice * waimaiorderitemsReturnsCls.itemcount).ToString("F2");
                    }
                }
                // An istoppings value of 1 greys all four texts. The amount is compared as text,
                // so only exactly "0.00" hides price and amount. A topping whose amount is blank,
                // as for a package member with zero markup, keeps both elements visible but empty.
                if (waimaiorderitemsReturnsCls.istoppings == 1)
                {
                    txtBitemcount.Foreground = txtBitemname.Foreground = txtBprice.Foreground = txtBitemAmount.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#999999"));
                    if (txtBitemAmount.Text.Trim() == "0.00")
                    {
                        txtBprice.Visibility = txtBitemAmount.Visibility = Visibility.Collapsed;
                    }
                }
                // Count is joined to an empty string, so it shows in the number's default format,
                // not with two decimals.
                txtBitemcount.Text = waimaiorderitemsReturnsCls.itemcount + "";
                // The notes text is built even when nature is empty. The visibility test below
                // decides whether it shows.
                txtBRemark.Text = Application.Current.TryFindResource("str_Notes").ToString() + waimaiorderitemsReturnsCls.nature;

                if (waimaiorderitemsReturnsCls.nature.Length > 0)
                {
                    txtBRemark.Visibility = Visibility.Visible;
                }
                else
                {
                    txtBRemark.Visibility = Visibility.Collapsed;
                }
                
            }
            catch(Exception)
            {
                
            }
        }
        /// <summary>
        /// On unload, clears the control's references to its named text elements and ignores any
        /// exception.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (txtBitemAmount != null)
                {
                    txtBitemAmount = null;
                }
                if (txtBitemcount != null)
                {
                    txtBitemcount = null;
                }
                if (txtBitemname != null)
                {
                    txtBitemname = null;
                }
                if (txtBprice != null)
                {
                    txtBprice = null;
                }
                if (txtBRemark != null)
                {
                    txtBRemark = null;
                }
            }
            catch (Exception) { }
        }
    }
}
