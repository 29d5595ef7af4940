/*
 * Shows one refunded line of a takeout bill. The constructor keeps the given detail object in a
 * public field and writes its number, dish number and name into the named elements. It shows
 * price, count and refund amount with two decimals. On unload the control clears that field and
 * its references to the named elements.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PelvaVia.Catering.Models.Returns;

namespace PelvaVia.Catering.WpfControls.TakeOutFoodCtl
{
    /// <summary>
    /// ItemsSectionBackControl.xaml 的交互逻辑
    /// </summary>
    public partial class ItemsSectionBackControl : UserControl
    {
        /// <summary>
        /// The constructor replaces this default instance with its argument. The Unloaded handler
        /// sets it to null, so it is null after unload.
        /// </summary>
        public Backtakeoutfoodbilldetailed Backtakeoutfoodbilldetailed = new Backtakeoutfoodbilldetailed();
        public ItemsSectionBackControl(Backtakeoutfoodbilldetailed Backtakeoutfoodbilldetaileds)
        {
            Backtakeoutfoodbilldetailed = Backtakeoutfoodbilldetaileds;
            // Must run before the assignments below, because it creates the named elements they
            // write to.
            InitializeComponent();
            lblno.Content = Backtakeoutfoodbilldetaileds.itemIntno.ToString();
            lblcourseno.Content = Backtakeoutfoodbilldetaileds.dishsno;
            txtBitemname.Text = Backtakeoutfoodbilldetaileds.itemname;
            // F2 always shows two decimals, e.g. 12.5 becomes 12.50. Count and refund amount use
            // the same format.
            txtBprice.Text = Backtakeoutfoodbilldetaileds.originalprice.ToString("F2");
            txtBitemcount.Text = Backtakeoutfoodbilldetaileds.partcount.ToString("F2");
            txtBitemAmount.Text = Backtakeoutfoodbilldetaileds.refundprice.ToString("F2");
        }


        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Backtakeoutfoodbilldetailed != null)
                {
                    // Nulling these fields drops only this control's references. It does not take
                    // the elements out of the visual tree, and any later use of the fields finds
                    // null.
                    Backtakeoutfoodbilldetailed = null;
                }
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
                if (lblcourseno != null)
                {
                    lblcourseno = null;
                }
                if (lblno != null)
                {
                    lblno = null;
                }
            }
            catch (Exception) { }
        }
    }
}
