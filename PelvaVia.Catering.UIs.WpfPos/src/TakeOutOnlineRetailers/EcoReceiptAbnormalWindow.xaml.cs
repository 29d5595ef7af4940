using System;
using System.Windows;
using System.Windows.Controls;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.Models.Returns;

namespace PelvaVia.Catering.UIs.WpfPos.TakeOutOnlineRetailers
{
    /// <summary>
    /// EcoReceiptAbnormalWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EcoReceiptAbnormalWindow : System.Windows.Window
    {
        public EcoReceiptAbnormalWindow(string msgs)
        {
            InitializeComponent();
            // Expects "orderNo;reason". A message with no ';' leaves ErrorCouse one element long
            // and throws IndexOutOfRangeException.
            string[] ErrorCouse = msgs.Split(';');
            lblEcoNo.Text = ErrorCouse[0].ToString();
            lblCouseName.Text = ErrorCouse[1].ToString();
        }
        /// <summary>
        /// Handles the Click event of the JiXu control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void JiXu_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Click and TouchDown share this handler. Marking the event handled keeps one tap from
            // reaching any other handler.
            if (e != null)
            {
                e.Handled = true;
            }
            if (APICommons.ValidatePrivilege("Single"))
            {
                // The result goes through the static EcoReceiptAbnormalFlag: 1 continue, 2 reject,
                // 3 closed. Whoever opened the dialog reads it after ShowDialog.
                Models.Returns.EcoReceiptAbnormal.EcoReceiptAbnormalFlag = 1;
                this.DialogResult = true;
                this.Close();
            }
            else
            {
                Toast.makeText(gdall, System.Windows.Application.Current.TryFindResource("str_Youdonothaveauthoritytooperate").ToString()).show();
            }
        }

        /// <summary>
        /// Handles the Click event of the JuJie control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void JuJie_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Rejecting needs the Reject privilege. Without it the dialog stays open and a toast
            // is shown.
            if (APICommons.ValidatePrivilege("Reject"))
            {
                Models.Returns.EcoReceiptAbnormal.EcoReceiptAbnormalFlag = 2;
                this.DialogResult = false;
                this.Close();
            }
            else
            {
                Toast.makeText(gdall , System.Windows.Application.Current.TryFindResource("str_Youdonothaveauthoritytooperate").ToString()).show();
            }
        }


        private void gdClse_MouseLeftButtonUp(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Closing with the header control needs no privilege and is recorded separately (3)
            // from a reject (2), even though both set DialogResult to false.
            Models.Returns.EcoReceiptAbnormal.EcoReceiptAbnormalFlag = 3;
            this.DialogResult = false;
            this.Close();
           
        }

    
        #region 窗口Unloaded
        /// <summary>
        /// Handles the Unloaded event of the Window control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void Window_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Named elements are cleared to release references after unload. Any exception
                // here is ignored.
                this.FormTitleName = null;
                this.clse = null;
                this.gdClse = null;
                this.temptop = null;
                this.bordertitleT = null;
                this.img1 = null;
                this.lblAutoReceive = null;
                this.label10 = null;
                this.lblEcoNo = null;
                this.label9 = null;
                this.lblCouseName = null;
                this.bordertitleZ = null;
                this.JuJie = null;
                this.JiXu = null;
                this.bordertitleb = null;
                this.dckp1 = null;
                this.gdall = null;
            }
            catch (System.Exception)
            {

            }
        }
        #endregion
    }
}
