/*
 * Switches report filter modes and handles back and page-up navigation for a partial WPF report
 * window. The today/history radio handlers for zcmx, yyrb and zdcx hide both calendars and call
 * lbl_clear_MouseDown with null arguments. They also reset each option group to its first child
 * and store mode codes (zcmx_type, zcmx_billtype, yyrb_type, zdcx_type, zdcx_commottype) in fields
 * shared with the rest of the class. The history modes also enable their time labels and parse the
 * label text into the shared dt_start and dt_end fields. The back and page-up handlers both branch
 * on the shared queryflag field: detail views use two-digit codes (11, 31, 41, 51) that back maps
 * to list codes, and page-up steps the matching page index and rebinds a Skip/Take slice of the
 * cached list to the grid.
 */
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.WpfControls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using m = PelvaVia.Catering.Models.Report;
using ppp = PelvaVia.Catering.Commons.Public;

namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    public partial class OmpReportMain
    {
        /// <summary>
        /// Today mode for zcmx: the time labels are greyed and disabled and the time panel is
        /// collapsed, the filters are reset, and the codes zcmx_type 0 and zcmx_billtype 0 are
        /// stored.
        /// </summary>
        private void Rb_todayZcmx_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            // The null check lets this handler be called directly with null arguments, the way
            // lbl_clear_MouseDown is called below; setting Handled stops the routed Checked event
            // from bubbling to parent elements.
            if (e != null)
            {
                e.Handled = true;
            }
            this.lbl_zctjTimeStart.IsEnabled = false;
            this.lbl_zctjTimeStart.Foreground = this.brush999999;
            this.lbl_zctjTimeEnd.IsEnabled = false;
            this.lbl_zctjTimeEnd.Foreground = this.brush999999;
            this.sp_zctjTime.Visibility = Visibility.Collapsed;
            // Called with null sender and args, so lbl_clear_MouseDown must accept nulls; it runs
            // before the calendars are hidden and the option groups are reset.
            this.lbl_clear_MouseDown(null, null);
            // The calendars may not have been created yet, hence the null checks; every mode
            // switch closes any open date picker.
            if (this.cld_timeStart != null)
            {
                this.cld_timeStart.Visibility = Visibility.Collapsed;
            }
            if (this.cld_timeEnd != null)
            {
                this.cld_timeEnd.Visibility = Visibility.Collapsed;
            }
            // Checking the first child puts the group back to its default; the first child must be
            // a RadioButton, otherwise the as-cast yields null and the assignment throws.
            if (this.wp_zctjep.Children.Count > 0)
            {
                (this.wp_zctjep.Children[0] as RadioButton).IsChecked = true;
            }
            if (this.wp_zcreason.Children.Count > 0)
            {
                (this.wp_zcreason.Children[0] as RadioButton).IsChecked = true;
            }
            // The radio is checked explicitly so that the mode shows as selected even when the
            // handler is called from code rather than by a click.
            this.rb_todayZcmx.IsChecked = new bool?(true);
            // Today mode stores 0 and 0; the history handler stores 3 and 1 in the same two
            // fields.
            this.zcmx_type = 0;
            this.zcmx_billtype = 0;
        }
        /// <summary>
        /// History mode for zcmx runs the same reset as today mode first, and only then enables the
        /// time labels, so the reset cannot undo the enabling.
        /// </summary>
        private void Rb_historyZcmx_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            this.lbl_clear_MouseDown(null, null);
            if (this.cld_timeStart != null)
            {
                this.cld_timeStart.Visibility = Visibility.Collapsed;
            }
            if (this.cld_timeEnd != null)
            {
                this.cld_timeEnd.Visibility = Visibility.Collapsed;
            }
            if (this.wp_zctjep.Children.Count > 0)
            {
                (this.wp_zctjep.Children[0] as RadioButton).IsChecked = true;
            }
            if (this.wp_zcreason.Children.Count > 0)
            {
                (this.wp_zcreason.Children[0] as RadioButton).IsChecked = true;
            }
            this.rb_historyZcmx.IsChecked = new bool?(true);
            // History codes: zcmx_type 3 and zcmx_billtype 1, against 0 and 0 for today mode.
            this.zcmx_type = 3;
            this.zcmx_billtype = 1;
            // The darker brush together with IsEnabled marks the labels as editable; today mode
            // reverses both.
            this.lbl_zctjTimeStart.IsEnabled = true;
            this.lbl_zctjTimeStart.Foreground = this.brush333333;
            this.lbl_zctjTimeEnd.IsEnabled = true;
            this.lbl_zctjTimeEnd.Foreground = this.brush333333;
            this.sp_zctjTime.Visibility = Visibility.Visible;
            // Convert.ToDateTime parses the label text with the current culture. It throws if
            // Content is null or is not a date. dt_start and dt_end are also written by the yyrb
            // and zdcx history handlers, so they hold the range of the last history mode chosen.
            this.dt_start = Convert.ToDateTime(this.lbl_zctjTimeStart.Content.ToString());
            this.dt_end = Convert.ToDateTime(this.lbl_zctjTimeEnd.Content.ToString());
        }
        /// <summary>
        /// Today mode for yyrb: time labels disabled, time panel collapsed, meal-period filtering
        /// selected, option groups reset and yyrb_type set to 0.
        /// </summary>
        private void Rb_todayYyrb_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            this.lbl_yyrbTimeStart.IsEnabled = false;
            this.lbl_yyrbTimeStart.Foreground = this.brush999999;
            this.lbl_yyrbTimeEnd.IsEnabled = false;
            this.lbl_yyrbTimeEnd.Foreground = this.brush999999;
            this.sp_yyrbTime.Visibility = Visibility.Collapsed;
            this.lbl_clear_MouseDown(null, null);
            if (this.cld_timeStart != null)
            {
                this.cld_timeStart.Visibility = Visibility.Collapsed;
            }
            // After the calendars, the rbMealSection radio is found by name inside wp_yyrbst and
            // checked, so meal period becomes the default grouping.
            if (this.cld_timeEnd != null)
            {
                this.cld_timeEnd.Visibility = Visibility.Collapsed;
            }
            (this.wp_yyrbst.FindName("rbMealSection") as RadioButton).IsChecked = true;
            // Matching that selection, the class-type panel is hidden and the meal-period panel
            // shown; Hidden keeps the panel's layout space, so nearby controls do not shift.
            this.spClassType.Visibility = Visibility.Hidden;
            this.spMealPeriod.Visibility = Visibility.Visible;
            // Clears the stored yyrb_ctnames selection so that no earlier choice carries into the
            // new mode.
            this.yyrb_ctnames = "";
            // In the CheckBox groups only the first box is ticked; this method leaves the other
            // boxes as they are.
            if (this.wp_yyrbpt.Children.Count > 0)
            {
                (this.wp_yyrbpt.Children[0] as CheckBox).IsChecked = true;
            }
            if (this.wp_yyrbct.Children.Count > 0)
            {
                (this.wp_yyrbct.Children[0] as CheckBox).IsChecked = true;
            }
            if (this.wp_yyrbbl.Children.Count > 0)
            {
                (this.wp_yyrbbl.Children[0] as CheckBox).IsChecked = true;
            }
            if (this.wp_yyrbbusinesstype.Children.Count > 0)
            {
                (this.wp_yyrbbusinesstype.Children[0] as RadioButton).IsChecked = true;
            }
            this.rb_todayYyrb.IsChecked = new bool?(true);
            // 0 is today mode; the history handler stores 1.
            this.yyrb_type = 0;
        }
        /// <summary>
        /// History mode for yyrb: the same reset as today mode, then the time labels are enabled
        /// and their text is parsed into dt_start and dt_end.
        /// </summary>
        private void Rb_historyYyrb_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            this.lbl_clear_MouseDown(null, null);
            if (this.cld_timeStart != null)
            {
                this.cld_timeStart.Visibility = Visibility.Collapsed;
            }
            if (this.cld_timeEnd != null)
            {
                this.cld_timeEnd.Visibility = Visibility.Collapsed;
            }
            (this.wp_yyrbst.FindName("rbMealSection") as RadioButton).IsChecked = true;
            this.spClassType.Visibility = Visibility.Hidden;
            this.spMealPeriod.Visibility = Visibility.Visible;
            this.yyrb_ctnames = "";
            if (this.wp_yyrbpt.Children.Count > 0)
            {
                (this.wp_yyrbpt.Children[0] as CheckBox).IsChecked = true;
            }
            if (this.wp_yyrbct.Children.Count > 0)
            {
                (this.wp_yyrbct.Children[0] as CheckBox).IsChecked = true;
            }
            if (this.wp_yyrbbl.Children.Count > 0)
            {
                (this.wp_yyrbbl.Children[0] as CheckBox).IsChecked = true;
            }
            if (this.wp_yyrbbusinesstype.Children.Count > 0)
            {
                (this.wp_yyrbbusinesstype.Children[0] as RadioButton).IsChecked = true;
            }
            this.rb_historyYyrb.IsChecked = new bool?(true);
            // yyrb_type 1 marks history mode.
            this.yyrb_type = 1;
            this.lbl_yyrbTimeStart.IsEnabled = true;
            this.lbl_yyrbTimeStart.Foreground = this.brush333333;
            this.lbl_yyrbTimeEnd.IsEnabled = true;
            this.lbl_yyrbTimeEnd.Foreground = this.brush333333;
            this.sp_yyrbTime.Visibility = Visibility.Visible;
            // Parsed from the yyrb labels, not the zcmx ones; a label that does not hold a date
            // text makes Convert.ToDateTime throw.
            this.dt_start = Convert.ToDateTime(this.lbl_yyrbTimeStart.Content.ToString());
            this.dt_end = Convert.ToDateTime(this.lbl_yyrbTimeEnd.Content.ToString());
        }
        /// <summary>
        /// The notBill zdcx mode hides the meal, zdxcpt, bill-source, payment and business-type
        /// panels, folds the time panel away, and stores zdcx_commottype 2 with zdcx_type 0.
        /// </summary>
        private void Rb_notBill_zdcx_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            this.sp_meal.Visibility = Visibility.Hidden;
            this.sp_zdxcpt.Visibility = Visibility.Hidden;
            this.sp_zdcxtime.Visibility = Visibility.Collapsed;
            // Height 0 together with Collapsed; the history handler later puts back height 40 and
            // a top margin of 20.
            this.sp_zdcxtime.Height = 0.0;
            this.sp_billsoure.Visibility = Visibility.Hidden;
            this.lbl_clear_MouseDown(null, null);
            if (this.cld_timeStart != null)
            {
                this.cld_timeStart.Visibility = Visibility.Collapsed;
            }
            if (this.cld_timeEnd != null)
            {
                this.cld_timeEnd.Visibility = Visibility.Collapsed;
            }
            this.rb_notBill_zdcx.IsChecked = new bool?(true);
            // Codes by mode: notBill gives commottype 2 and type 0, alreadyBill gives 1 and 1,
            // history gives 1 and 3.
            this.zdcx_commottype = 2;
            this.zdcx_type = 0;
            this.sp_zdcxtime.Margin = new Thickness(0.0, 0.0, 0.0, 0.0);
            this.sp_payment.Visibility = Visibility.Hidden;
            this.sp_businesstype.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// The alreadyBill zdcx mode shows the bill-source, payment and business-type panels,
        /// resets their first options, and stores commottype 1 with type 1.
        /// </summary>
        private void Rb_alreadyBill_zdcx_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            sp_meal.Visibility = Visibility.Visible;
            // The staff-meal panel is shown only when ppp.IsViewStaffMeal is true; otherwise it is
            // Hidden and keeps its space.
            if (ppp.IsViewStaffMeal)
            {
                this.sp_meal.Visibility = Visibility.Visible;
            }
            else
            {
                this.sp_meal.Visibility = Visibility.Hidden;
            }
            this.sp_zdxcpt.Visibility = Visibility.Hidden;
            this.sp_zdcxtime.Visibility = Visibility.Collapsed;
            this.sp_zdcxtime.Height = 0.0;
            this.sp_billsoure.Visibility = Visibility.Visible;
            this.lbl_clear_MouseDown(null, null);
            if (this.cld_timeStart != null)
            {
                this.cld_timeStart.Visibility = Visibility.Collapsed;
            }
            if (this.cld_timeEnd != null)
            {
                this.cld_timeEnd.Visibility = Visibility.Collapsed;
            }
            this.rb_alreadyBill_zdcx.IsChecked = new bool?(true);
            this.zdcx_commottype = 1;
            this.zdcx_type = 1;
            this.sp_zdcxtime.Margin = new Thickness(0.0, 0.0, 0.0, 0.0);
            this.sp_payment.Visibility = Visibility.Visible;

            // Ticks the first payment CheckBox; the other boxes keep their state.
            if (this.wp_payment.Children.Count > 0)
            {
                (this.wp_payment.Children[0] as CheckBox).IsChecked = true;
            }

            this.sp_businesstype.Visibility = Visibility.Visible;
            if (this.wp_businesstype.Children.Count > 0)
            {
                (this.wp_businesstype.Children[0] as RadioButton).IsChecked = true;
            }

            // The privilege check runs last and overrides the earlier Visible: if
            // ValidatePrivilege("BlindAccountability") returns true, the payment panel is hidden,
            // otherwise it stays visible.
            if (APICommons.ValidatePrivilege("BlindAccountability"))
            {
                this.sp_payment.Visibility = Visibility.Hidden;
            }
            else
            {
                this.sp_payment.Visibility = Visibility.Visible;
            }

        }
        /// <summary>
        /// The history zdcx mode shows every filter panel, including zdxcpt and the time panel, and
        /// reads the zdcx time labels into dt_start and dt_end.
        /// </summary>
        private void Rb_history_zdcx_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            sp_meal.Visibility = Visibility.Visible;
            if (ppp.IsViewStaffMeal)
            {
                this.sp_meal.Visibility = Visibility.Visible;
            }
            else
            {
                this.sp_meal.Visibility = Visibility.Hidden;
            }

            // The zdxcpt panel appears only in history mode, with its first CheckBox ticked.
            this.sp_zdxcpt.Visibility = Visibility.Visible;
            if (this.wp_zdxcpt.Children.Count > 0)
            {
                (this.wp_zdxcpt.Children[0] as CheckBox).IsChecked = true;
            }
            if (this.cld_timeStart != null)
            {
                this.cld_timeStart.Visibility = Visibility.Collapsed;
            }
            if (this.cld_timeEnd != null)
            {
                this.cld_timeEnd.Visibility = Visibility.Collapsed;
            }
            // In this handler the clear runs after the calendars are hidden, not before as in the
            // other handlers.
            this.lbl_clear_MouseDown(null, null);
            this.rb_history_zdcx.IsChecked = new bool?(true);
            this.zdcx_commottype = 1;
            // zdcx_type 3 with commottype 1 marks history mode.
            this.zdcx_type = 3;
            this.sp_zdcxtime.Visibility = Visibility.Visible;
            // Gives back the height and the 20-unit top margin that the other two zdcx modes set
            // to 0.
            this.sp_zdcxtime.Height = 40.0;
            this.sp_zdcxtime.Margin = new Thickness(0.0, 20.0, 0.0, 0.0);
            this.sp_billsoure.Visibility = Visibility.Visible;
            // Convert.ToDateTime throws if either zdcx label does not hold a parseable date.
            this.dt_start = Convert.ToDateTime(this.lbl_zdcxTimeStart.Content.ToString());
            this.dt_end = Convert.ToDateTime(this.lbl_zdcxTimeEnd.Content.ToString());


            this.sp_payment.Visibility = Visibility.Visible;

            if (this.wp_payment.Children.Count > 0)
            {
                (this.wp_payment.Children[0] as CheckBox).IsChecked = true;
            }

            this.sp_businesstype.Visibility = Visibility.Visible;
            if (this.wp_businesstype.Children.Count > 0)
            {
                (this.wp_businesstype.Children[0] as RadioButton).IsChecked = true;
            }

            // As in alreadyBill mode, the BlindAccountability privilege hides the payment panel
            // after it was made visible.
            if (APICommons.ValidatePrivilege("BlindAccountability"))
            {
                this.sp_payment.Visibility = Visibility.Hidden;
            }
            else
            {
                this.sp_payment.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// 点击返回
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Img_back_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            // Queryflag 11, 41 and 51 go back from a detail view to the zdcx, tcmx or zcmx list
            // and set queryflag to 1, 4 or 5. 31 goes back one level, 6 and 7 become 4 and 5, and
            // any other value collapses every report panel. All paths then clear the tcdish and
            // zcdish selections.
            if (e != null)
            {
                e.Handled = true;
            }
            // From detail code 11, both zdmx views are collapsed and the zdcx list is shown again,
            // with its description, summary row and pager put back.
            if (this.queryflag == 11)
            {
                this.bd_zdmx.Visibility = Visibility.Collapsed;
                this.bd_zdmx_omp.Visibility = Visibility.Collapsed;
                this.bd_zdcx.Visibility = Visibility.Visible;
                this.sp_by.Visibility = Visibility.Hidden;
                this.lbl_desc.Text = this.zdcx_desc;
                this.lbl_desc.FontSize = 18;
                this.lbl_desc.Foreground = this.brush999999;
                this.lbl_desc.Margin = new Thickness(0.0, 0.0, 0.0, 0.0);
                this.sp_hj.Visibility = Visibility.Visible;
                // Print is hidden when zdcxreq.committype is 2 and shown for any other value.
                if (this.zdcxreq.committype == 2)
                {
                    this.img_print.Visibility = Visibility.Hidden;
                }
                else
                {
                    this.img_print.Visibility = Visibility.Visible;
                }
                // Page indexes are zero-based and shown plus one; for example, pageindex_zdcx 0
                // with pagecount_zdcx 5 shows "1/5".
                this.lbl_pageShow.Content = string.Format("{0}/{1}", this.pageindex_zdcx + 1, this.pagecount_zdcx);
                this.queryflag = 1;
            }
            else if (this.queryflag == 41)
            {
                this.bd_zdmx.Visibility = Visibility.Collapsed;
                this.bd_zdmx_omp.Visibility = Visibility.Collapsed;
                this.bd_tcmx.Visibility = Visibility.Visible;
                this.sp_by.Visibility = Visibility.Hidden;
                this.img_print.Visibility = Visibility.Visible;
                this.lbl_tjmx.Visibility = Visibility.Visible;
                this.lbl_desc.Text = this.tcmx_desc;
                this.lbl_desc.FontSize = 18;
                this.lbl_desc.Foreground = this.brush999999;
                this.lbl_desc.Margin = new Thickness(0.0, 0.0, 0.0, 0.0);
                this.sp_hj.Visibility = Visibility.Visible;
                this.lbl_pageShow.Content = string.Format("{0}/{1}", this.pageindex_tcmx + 1, this.pagecount_tcmx);
                this.queryflag = 4;
            }
            else if (this.queryflag == 51)
            {
                this.bd_zdmx.Visibility = Visibility.Collapsed;
                this.bd_zdmx_omp.Visibility = Visibility.Collapsed;
                this.bd_zcmx.Visibility = Visibility.Visible;
                this.sp_by.Visibility = Visibility.Hidden;
                this.img_print.Visibility = Visibility.Visible;
                this.lbl_tjmx.Visibility = Visibility.Visible;
                this.lbl_desc.Text = this.zcmx_desc;
                this.lbl_desc.FontSize = 18;
                this.lbl_desc.Foreground = this.brush999999;
                this.lbl_desc.Margin = new Thickness(0.0, 0.0, 0.0, 0.0);
                this.sp_hj.Visibility = Visibility.Visible;
                this.lbl_pageShow.Content = string.Format("{0}/{1}", this.pageindex_zcmx + 1, this.pagecount_zcmx);
                this.queryflag = 5;
            }
            else if (this.queryflag == 31)
            {
                if (this.bd_zdmx.Visibility == Visibility.Visible)
                {
                    this.bd_zdcx.Visibility = Visibility.Visible;
                    this.lbl_desc.Text = this.zdcx_desc;
                    this.lbl_pageShow.Content = string.Format("{0}/{1}", this.pageindex_zdcx + 1, this.pagecount_zdcx);
                    if (this.zdcxreq.committype == 2)
                    {
                        this.img_print.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        this.img_print.Visibility = Visibility.Visible;
                    }
                    this.queryflag = 31;
                }
                else if (this.bd_zdcx.Visibility == Visibility.Visible)
                {
                    // The summary panel is emptied and the same four controls are added back in
                    // order, so their positions stay fixed. TryFindResource returns null for a
                    // missing key, so both resource keys must exist or ToString throws. "F2"
                    // always gives two decimals, for example 1234.5 shows as "1234.50".
                    this.sp_hj.Children.Clear();
                    this.l1.Content = Application.Current.TryFindResource("str_Numberofdishessold").ToString(); //"菜品销售总量"
                    this.l2.Content = this.count_cpxszj.ToString();
                    this.l3.Content = Application.Current.TryFindResource("str_Totaldishessalesamount").ToString();//"菜品销售总额"
                    this.l4.Content = this.price_cpxszj.ToString("F2");
                    this.sp_hj.Children.Add(this.l1);
                    this.sp_hj.Children.Add(this.l2);
                    this.sp_hj.Children.Add(this.l3);
                    this.sp_hj.Children.Add(this.l4);
                    this.bd_cpxs.Visibility = Visibility.Visible;
                    this.bd_zdcx.Visibility = Visibility.Collapsed;
                    this.img_print.Visibility = Visibility.Visible;
                    this.lbl_pageShow.Content = string.Format("{0}/{1}", this.pageindex_cpxs + 1, this.pagecount_cpxs);
                    this.queryflag = 3;
                }
                // Shared tail for code 31: both zdmx views are collapsed, the description style is
                // set back and the text becomes cpxs_desc.
                this.bd_zdmx.Visibility = Visibility.Collapsed;
                this.bd_zdmx_omp.Visibility = Visibility.Collapsed;
                this.sp_by.Visibility = Visibility.Hidden;
                this.lbl_desc.FontSize = 18;
                this.lbl_desc.Foreground = this.brush999999;
                this.lbl_desc.Margin = new Thickness(0.0, 0.0, 0.0, 0.0);
                this.lbl_desc.Text = this.cpxs_desc;
                this.sp_hj.Visibility = Visibility.Visible;
            }
            else
            {
                // The two statistics codes return to their list codes: 6 becomes 4 and 7 becomes
                // 5. Any other code is left unchanged.
                if (this.queryflag == 6)
                {
                    this.queryflag = 4;
                }
                else if (this.queryflag == 7)
                {
                    this.queryflag = 5;
                }
                this.sp_hj.Visibility = Visibility.Visible;
                // The report grid is collapsed and the description grid shown, with every report
                // border collapsed, so no report stays on screen.
                this.gd_reportData.Visibility = Visibility.Collapsed;
                this.gd_desc.Visibility = Visibility.Visible;
                this.bd_zdcx.Visibility = Visibility.Collapsed;
                this.bd_yyrb.Visibility = Visibility.Collapsed;
                this.bd_cpxs.Visibility = Visibility.Collapsed;
                this.bd_tcmx.Visibility = Visibility.Collapsed;
                this.bd_tctj.Visibility = Visibility.Collapsed;
                this.bd_zcmx.Visibility = Visibility.Collapsed;
                this.bd_zctj.Visibility = Visibility.Collapsed;
                this.bd_zdcx.Visibility = Visibility.Collapsed;
                this.bd_hycz.Visibility = Visibility.Collapsed;
                this.bd_djbg.Visibility = Visibility.Collapsed;
                this.bd_dyrz.Visibility = Visibility.Collapsed;
                this.bd_cpsdxs.Visibility = Visibility.Collapsed;
            }
            // Every back path clears these selections, so a later view starts without a dish
            // selected.
            this.tcdish = "";
            this.zcdish = "";
            this.tcdishid = 0;
            this.zcdishid = 0;
        }
        /// <summary>
        /// Leaving the button puts back the normal back image; a new BitmapImage is created on each
        /// event.
        /// </summary>
        private void Img_back_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Uri uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Reports/back.png");
            this.img_back.Source = new BitmapImage(uri);
        }
        /// <summary>
        /// Hovering swaps in the highlighted back image from the images assembly by pack URI.
        /// </summary>
        private void Img_back_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Uri uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Reports/back-on.png");
            this.img_back.Source = new BitmapImage(uri);
        }
        /// <summary>
        /// Every log entry from this window is written under the localized str_ReportQuery title.
        /// </summary>
        private void WriteLog(string content)
        {
            Api.WriteLog(Application.Current.TryFindResource("str_ReportQuery").ToString(), content);
        }
        /// <summary>
        /// Opens a modal authorization dialog for the given privilege number, owned by this window
        /// and left out of the taskbar. The method returns the dialog's result and blocks until the
        /// dialog closes.
        /// </summary>
        private bool Authorize(string privilegeno)
        {
            PublicForms.AuthorizationWindow authorizationWindow = new PublicForms.AuthorizationWindow(1, "", "", privilegeno, 0, Application.Current.TryFindResource("str_Authorizedoperation").ToString(), null);
            authorizationWindow.Owner = this;
            authorizationWindow.ShowInTaskbar = false;
            authorizationWindow.Background.Opacity = 0.7;
            return authorizationWindow.ShowDialog().Value;
        }
        /// <summary>
        /// Page-up shows the pressed image and then branches on queryflag. On the first page a list
        /// report returns unchanged. Otherwise the index goes down by one and the grid is bound to
        /// Skip(index*size).Take(size); for example, size 20 and index 2 becomes 1, so rows 21 to
        /// 40 show as "2/N".
        /// </summary>
        private void Img_up_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            Uri uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Reports/up-on.png");
            this.img_up.Source = new BitmapImage(uri);
            if (this.queryflag == 1)
            {
                //账单查询
                if (this.pageindex_zdcx == 0)
                {
                    return;
                }
                this.pageindex_zdcx--;
                this.lbl_pageShow.Content = string.Format("{0}/{1}", this.pageindex_zdcx + 1, this.pagecount_zdcx);
                this.dg_zdcx.DataContext = this.list_zdcx.Skip(this.pageindex_zdcx * this.pagesize_zdcx).Take(this.pagesize_zdcx);
                return;
            }
            else if (this.queryflag == 2)
            {
                //营业日报
                if (this.pageindex_yyrb == 0)
                {
                    return;
                }
                this.pageindex_yyrb--;
                this.lbl_pageShow.Content = string.Format("{0}/{1}", this.pageindex_yyrb + 1, this.pagecount_yyrb);
                this.dg_yyrb.DataContext = this.list_yyrb.Skip(this.pageindex_yyrb * this.pagesize_yyrb).Take(this.pagesize_yyrb);
                return;
            }
            else if (this.queryflag == 3)
            {
                //菜品销售
                if (this.pageindex_cpxs == 0)
                {
                    return;
                }
                this.pageindex_cpxs--;
                this.lbl_pageShow.Content = string.Format("{0}/{1}", this.pageindex_cpxs + 1, this.pagecount_cpxs);
                this.dg_cpxs.DataContext = this.list_cpxs.Skip(this.pageindex_cpxs * this.pagesize_cpxs).Take(this.pagesize_cpxs);
                return;
            }
            else if (this.queryflag == 4)
            {
                //退菜查询
                if (this.pageindex_tcmx == 0)
                {
                    return;
                }
                this.pageindex_tcmx--;
                this.lbl_pageShow.Content = string.Format("{0}/{1}", this.pageindex_tcmx + 1, this.pagecount_tcmx);
                // tcmx and zcmx both page list_tzmx, so each shows whichever data was last loaded
                // into that list.
                this.dg_tcmx.DataContext = this.list_tzmx.Skip(this.pageindex_tcmx * this.pagesize_tcmx).Take(this.pagesize_tcmx);
                return;
            }
            else if (this.queryflag == 5)
            {
                //赠菜查询
                if (this.pageindex_zcmx == 0)
                {
                    return;
                }
                this.pageindex_zcmx--;
                this.lbl_pageShow.Content = string.Format("{0}/{1}", this.pageindex_zcmx + 1, this.pagecount_zcmx);
                this.dg_zcmx.DataContext = this.list_tzmx.Skip(this.pageindex_zcmx * this.pagesize_zcmx).Take(this.pagesize_zcmx);
                return;
            }
            else if (this.queryflag == 6)
            {
                //退菜统计
                if (this.pageindex_tctj == 0)
                {
                    return;
                }
                this.pageindex_tctj--;
                this.lbl_pageShow.Content = string.Format("{0}/{1}", this.pageindex_tctj + 1, this.pagecount_tctj);
                // tctj and zctj share list_tztj in the same way.
                this.dg_tctj.DataContext = this.list_tztj.Skip(this.pageindex_tctj * this.pagesize_tctj).Take(this.pagesize_tctj);
                return;
            }
            else if (this.queryflag == 7)
            {
                //赠菜统计
                if (this.pageindex_zctj == 0)
                {
                    return;
                }
                this.pageindex_zctj--;
                this.lbl_pageShow.Content = string.Format("{0}/{1}", this.pageindex_zctj + 1, this.pagecount_zctj);
                this.dg_zctj.DataContext = this.list_tztj.Skip(this.pageindex_zctj * this.pagesize_zctj).Take(this.pagesize_zctj);
                return;
            }
            else if (this.queryflag == 8)
            {
                //会员充值
                if (this.pageindex_hycz == 0)
                {
                    return;
                }
                this.pageindex_hycz--;
                this.lbl_pageShow.Content = string.Format("{0}/{1}", this.pageindex_hycz + 1, this.pagecount_hycz);
                this.dg_hycz.DataContext = this.list_hycz.Skip(this.pageindex_hycz * this.pagesize_hycz).Take(this.pagesize_hycz);
                return;
            }
            else if (this.queryflag == 9)
            {
                //等级变更
                if (this.pageindex_djbg == 0)
                {
                    return;
                }
                this.pageindex_djbg--;
                this.lbl_pageShow.Content = string.Format("{0}/{1}", this.pageindex_djbg + 1, this.pagecount_djbg);
                this.dg_djbg.DataContext = this.list_djbg.Skip(this.pageindex_djbg * this.pagesize_djbg).Take(this.pagesize_djbg);
                return;
            }
            else if (this.bd_zdcx.Visibility == Visibility.Visible && this.queryflag == 31)
            {
                //账单查询点查询搜索
                if (this.pageindex_zdcx == 0)
                {
                    return;
                }
                this.pageindex_zdcx--;
                this.lbl_pageShow.Content = string.Format("{0}/{1}", this.pageindex_zdcx + 1, this.pagecount_zdcx);
                this.dg_zdcx.DataContext = this.list_zdcx.Skip(this.pageindex_zdcx * this.pagesize_zdcx).Take(this.pagesize_zdcx);
                return;
            }
            else if (this.bd_zdmx.Visibility == Visibility.Visible && (this.queryflag == 11 || this.queryflag == 31 || this.queryflag == 41 || this.queryflag == 51))
            {
                this.dg_zdmx.ScZcmx.PageUp();
            }
            else if (this.bd_zdmx_omp.Visibility == Visibility.Visible && this.queryflag == 11)
            {
                if (this.zdmxPageIndex > 1)
                {
                    this.zdmxPageIndex--;
                    this.dg_zdmx_omp.DataContext = this.ompZdmxItems.Skip(this.zdmxPageSize * (this.zdmxPageIndex - 1))
                        .Take(this.zdmxPageSize);
                    this.lbl_pageShow.Content = this.zdmxPageIndex + "/" + this.zdmxPageCount;
                }
            }
            else
            {
                // Codes 10 and 12 are checked only after the visibility-based branches have not
                // matched.
                if (this.queryflag == 10)
                {
                    //打印日志
                    if (this.pageindex_dyrz == 0)
                    {
                        return;
                    }
                    this.pageindex_dyrz--;
                    this.lbl_pageShow.Content = string.Format("{0}/{1}", this.pageindex_dyrz + 1, this.pagecount_dyrz);
                    this.dg_dyrz.DataContext = this.list_rplr.Skip(this.pageindex_dyrz * this.pagesize_dyrz).Take(this.pagesize_dyrz);
                    return;
                }
                else if (this.queryflag == 12)
                {
                    //餐品时段销售
                    if (this.pageindex_yyrb == 0)
                    {
                        return;
                    }
                    this.pageindex_yyrb--;
                    this.lbl_pageShow.Content = string.Format("{0}/{1}", this.pageindex_yyrb + 1, this.pagecount_yyrb);
                    this.dg_cpsdxs.DataContext = this.cpsdxs_data.Skip(this.pageindex_yyrb * this.pagesize_yyrb).Take(this.pagesize_yyrb);
                }
            }
        }
    }
}
