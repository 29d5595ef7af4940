/*
 * Shows one row of a shift list and reports clicks on its three buttons through events that carry
 * the row's data object. An epno of "-999" switches the row to a second layout, where only a name
 * and a datatype-dependent localized label are shown. Any other epno shows the employee and shift
 * details, and active decides which action button appears. The constructor stores the data object,
 * and every click handler passes that same object to its event, so subscribers must attach before
 * the user clicks.
 */
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Returns;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelvaVia.Catering.WpfControls {
    /// <summary>
    /// ShiftList.xaml 的交互逻辑
    /// </summary>
    public partial class ShiftList : UserControl {

        /// <summary>
        /// All three events share this signature, so a subscriber receives the whole row object
        /// rather than the clicked element.
        /// </summary>
        public delegate void buttonMouseDown(getManagerInspectReturns list);
        public event buttonMouseDown budan_mousedown;
        public event buttonMouseDown guanban_mousedown;
        public event buttonMouseDown xiangqing_mousedown;

        /// <summary>
        /// Set at the end of the constructor and cleared on unload; it is the only value the click
        /// events pass on.
        /// </summary>
        private getManagerInspectReturns managerInspectList;

        public ShiftList(getManagerInspectReturns list)
        {
            InitializeComponent();
            // "-999" is treated as a marker for a row that is not a normal employee shift, and it
            // swaps which of the two grids is visible.
            if (list.epno == "-999")
            {
                g_not_xszf.Visibility = Visibility.Hidden;
                g_xszf.Visibility = Visibility.Visible;

                txtxianshang.Text = list.epname;
                // Only datatype 1 and 2 set lblInfo; any other value leaves the label with its
                // XAML content.
                if (list.datatype == 1)
                {
                    lblInfo.Content = System.Windows.Application.Current.TryFindResource("str_SweepingWeChatordering").ToString();
                }
                else if (list.datatype == 2) {
                    lblInfo.Content = System.Windows.Application.Current.TryFindResource("str_MEITUANtakeawayBaidutakeawayELEMEtakeawaytohomedelivery").ToString();
                }
            }
            else
            {

                txt_epname.Text = list.epno + "-" + list.epname;
                // active 0 means the shift is still open: the shift text gets the "not closed"
                // resource and a fixed colour, only the start time is shown, and b_guanban is
                // revealed. Any other value shows both start and close times and reveals b_budan
                // instead.
                if (list.active == 0)
                {
                    txt_shift.Text = list.shift.ToString() + System.Windows.Application.Current.TryFindResource("str_Shiftnotclosed").ToString();
                    txt_shift.Foreground = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#CE8886"));
                    txt_intime.Text = System.Windows.Application.Current.TryFindResource("str_Shiftstartedtime").ToString() + list.intime;

                    // Only one of b_guanban and b_budan is made visible per row, so each row
                    // offers one of these two actions.
                    b_guanban.Visibility = Visibility.Visible;
                }
                else
                {
                    txt_shift.Text = list.shift.ToString() + System.Windows.Application.Current.TryFindResource("str_Shifthasbeenclosed").ToString();
                    txt_intime.Text = System.Windows.Application.Current.TryFindResource("str_Shiftstartedtime").ToString() + list.intime;
                    txt_outtime.Text = System.Windows.Application.Current.TryFindResource("str_Shiftclosedtime").ToString() + list.outtime;

                    b_budan.Visibility = Visibility.Visible;

                }

            }
            managerInspectList = list;
        }

        /// <summary>
        /// Marking the routed event handled stops it from bubbling to parent elements, so a click
        /// on a button does not also trigger handlers on the row's container.
        /// </summary>
        private void b_budan_MouseDown(object sender, RoutedEventArgs e) {
            if (e != null) {
                e.Handled = true;
            }
            // Invokes the event directly, without a null check.
            budan_mousedown(managerInspectList);
        }

        private void b_guanban_MouseDown(object sender, RoutedEventArgs e) {
            if (e != null) {
                e.Handled = true;
            }
            guanban_mousedown(managerInspectList);
        }

        /// <summary>
        /// Same pattern for the details button; it is not tied to active, so its visibility comes
        /// from the XAML.
        /// </summary>
        private void b_xiangqing_MouseDown(object sender, RoutedEventArgs e) {
            if (e != null) {
                e.Handled = true;
            }
            xiangqing_mousedown(managerInspectList);
        }

        /// <summary>
        /// Releases the data object and the named elements when the row is unloaded; the empty
        /// catch ignores any exception.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e) {

            try {
                managerInspectList = null;

                txt_epname = null;
                txt_intime = null;
                txt_outtime = null;
                txt_shift = null;

                txtbudan = null;
                b_budan = null;

                txtGuBan = null;
                b_guanban = null;

                txtXiangQing = null;
                b_xiangqing = null;

                txtxianshang = null;

                txtdayin = null;
                borddayin = null;

                txtxiangqing = null;
                bordxiangqing = null;

                lblInfo = null;

            }
            catch (Exception) {

            }
        }
    }
}
