/*
 * Fills a voucher card from a VouchersClass: title, amount with two decimals, the first part of
 * the failure time, the limitations text cut to 10 characters, and a count with a localized unit.
 * The constructor that takes a voucher runs the load right after InitializeComponent, and a null
 * voucher leaves the card as built in XAML.
 */
using PelvaVia.Catering.Models.Requests;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// VouchersControl.xaml 的交互逻辑
    /// </summary>


    public partial class VouchersControl : UserControl
    {
        public VouchersControl()
        {
            InitializeComponent();
        }

        public VouchersControl(VouchersClass vouchersClass, int i)
        {
            InitializeComponent();
            Vouchers_Load(vouchersClass, i);
        }

        public void Vouchers_Load(VouchersClass vouchersClass, int i)
        {
            if (vouchersClass != null)
            {
                // Any index above zero clears txtDjq, so only the card with index 0 keeps its XAML
                // text there.
                if (i > 0)
                {
                    this.txtDjq.Text = "";
                }
                this.txtTitle.Text = vouchersClass.title.ToString();
                // deno goes through string to double and is formatted with two decimals; for
                // example, 5 shows "5.00".
                this.txtJe.Text = double.Parse(vouchersClass.deno.ToString()).ToString("F2");
                // failure_time is split on spaces and only the first piece is shown; "X Y" shows
                // "X". If there is no space, the whole string is shown.
                string[] b = vouchersClass.failure_time.ToString().Split(new char[]
				{
					' '
				});
                this.txtRiqi.Text = b[0];
                if (vouchersClass.limitations != null)
                {
                    string s = vouchersClass.limitations.ToString();
                    // Longer limitation texts are cut to their first 10 characters; a 15-character
                    // text shows its first 10.
                    if (s.Length > 10)
                    {
                        s = vouchersClass.limitations.ToString().Substring(0, 10);
                    }
                    this.txtLimit.Text = s;
                }
                else
                {
                    this.txtLimit.Text = "";
                }
                // The count is followed by the localized "Piece" resource; for example, 3 becomes
                // "3" plus that text.
                this.txtCou.Text = vouchersClass.limitcou.ToString() + System.Windows.Application.Current.TryFindResource("str_Piece").ToString();
            }
        }



        /// <summary>
        /// Clears the named text elements on unload; the empty catch ignores any exception.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {

            try
            {
                txtCou = null;
                txtDjq = null;
                txtJe = null;
                txtLimit = null;
                txtRiqi = null;
                txtTitle = null;
            }
            catch (Exception)
            {

            }
        }
    }
}
