/*
 * Drives the report window's bill-detail view and the mode radios of several report panels.
 * LoadBillInfoReport switches the window to the bill-detail panel and decides whether the invoice
 * button shows. When the details field holds a bill, it also builds the bill list, fills the grid
 * and sets the action buttons from the print flag, note type and pay time. Each radio handler
 * follows one pattern: mark the event handled, call lbl_clear_MouseDown, close both calendars,
 * reset each filter panel to its first option, check its own radio, store mode numbers in shared
 * fields, and show or hide a date range. History-style modes also parse dt_start and dt_end from
 * their range labels, so those labels must hold date text beforehand.
 */
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using PelvaVia.Catering.PosInfos;
using PelvaVia.Catering.Commons;
namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
    public partial class ReportMain : Window
    {
        List<GetPeriodTimeReturn> periodTimeReturns = new List<GetPeriodTimeReturn>();
        /// <summary>
        /// Rows of the bill currently shown. It is replaced by details.list on each load and handed
        /// to dg_zdmx, so it is null whenever details.list is null.
        /// </summary>
        List<BillReportsDetailsListItem> listItems=new List<BillReportsDetailsListItem>();
        #region 账单详细

        /// <summary>
        /// Shows one bill's details. billno supplies the header text and, when the global invoice
        /// flag is on, decides whether the invoice button may show. The list and buttons come from
        /// the details field, which must be set before the call; if it is null, only the panel
        /// switch and header happen.
        /// </summary>
        private void LoadBillInfoReport(getBillReportDetails billinfo, string billno)
        {

            // Switches from the description panel to the data panel and leaves bd_zdmx as the only
            // visible one of the four result borders.
            gd_desc.Visibility = Visibility.Collapsed;
            gd_reportData.Visibility = Visibility.Visible;
            // Reserves 165 units of the screen height for the rest of the window; e.g. ScreenH
            // 1080 gives 915, which the BillList below reuses as its height.
            bd_zdmx.Height = ScreenH - 165;
            bd_zdmx.Visibility = Visibility.Visible;
            bd_zdcx.Visibility = Visibility.Collapsed;
            bd_tcmx.Visibility = Visibility.Collapsed;
            bd_zcmx.Visibility = Visibility.Collapsed;
            lbl_tjmx.Visibility = Visibility.Collapsed;
            img_print.Visibility = Visibility.Collapsed;
            // Hidden, unlike Collapsed, keeps the totals row's layout space.
            sp_hj.Visibility = Visibility.Hidden;
            // ActualWidth is 0 until the elements have been laid out, so the margin derived from
            // these widths only means something after a layout pass.
            var img_w = img_back.ActualWidth;
            var lb_w = sp_zdmx.ActualWidth;
            lbl_desc.Foreground = brush333333;
            lbl_desc.FontSize = 26;
            // The resource is a format string whose {0} takes the bill number. TryFindResource
            // returns null for a missing key, and ToString on null would throw.
            lbl_desc.Text = string.Format(Application.Current.TryFindResource("str_0Billdetails").ToString(), billno);
            sp_by.Visibility = Visibility.Visible;

            // Three cases take the collapsed branch: a bill flagged with the localized "yes" text,
            // a global invoiceflag other than 1, or a bill number starting with "2". Only
            // invoiceflag 1 with any other first character shows the button. Because the
            // comparison is against resource text, it follows the current language strings.
            if (billInvoiceflag == Application.Current.TryFindResource("str_Yes").ToString())
            {
                BtnbyInvoiceCollapsed(img_w, lb_w);
            }
            else
            if (Public.invoiceflag == 1)
            {
                // Substring(0, 1) throws ArgumentOutOfRangeException on an empty string, so billno
                // needs at least one character on this path.
                if (billno.Substring(0, 1) == "2")
                {
                    BtnbyInvoiceCollapsed(img_w, lb_w);
                }
                else
                {
                    BtnbyInvoiceVisible(img_w, lb_w);
                }
            }
            else
            {
                BtnbyInvoiceCollapsed(img_w, lb_w);
            }
            if (details != null)
            {
                // The new list is replaced at once by details.list, so listItems ends up as the
                // same list object the details hold.
                listItems = new List<BillReportsDetailsListItem>();
                listItems = details.list;
                // A new BillList is built on each call and replaces whatever sp_zdmx held, so the
                // panel holds one bill view at a time.
                billlst = new BillList(details, 0);
                billlst.FontSize = 14;
                billlst.Height = bd_zdmx.Height;
                sp_zdmx.Children.Clear();
                sp_zdmx.Children.Add(billlst);
                // btn_byyj is enabled only when printflag is non-zero and notype is 0; e.g.
                // printflag 1 with notype 2 leaves it dimmed.
                if (details.printflag == 0)
                {
                    setbtn_byyjIsEnabledfalse(false);
                }
                else
                {
                    if (details.notype != 0)
                    {
                        setbtn_byyjIsEnabledfalse(false);
                    }
                    else
                    {
                        setbtn_byyjIsEnabledfalse(true);
                    }
                }

                // A non-empty pay time gives billtype 2; null or "" gives billtype 1.
                if (details.paytime != null && details.paytime != "")
                {
                    billtype = 2;
                }
                else
                {
                    billtype = 1;
                }
                // btn_byjz and Btn_byInvoice follow billtype together: type 2 enables them at full
                // opacity, and type 1 dims them to 0.3 and disables them. The invoice button's
                // visibility was chosen earlier; this only sets its enabled look.
                if (billtype == 2)
                {
                    btn_byjz.Background = brush333333;
                    btn_byjz.Opacity = 1;
                    btn_byjz.IsEnabled = true;

                    Btn_byInvoice.Background = brush333333;
                    Btn_byInvoice.Opacity = 1;
                    Btn_byInvoice.IsEnabled = true;
                }
                else
                {
                    btn_byjz.Background = brush999999;
                    btn_byjz.Opacity = 0.3;
                    btn_byjz.IsEnabled = false;

                    Btn_byInvoice.Background = brush999999;
                    Btn_byInvoice.Opacity = 0.3;
                    Btn_byInvoice.IsEnabled = false;
                }

                // Empties the page label before the grid is filled with every row of the bill.
                lbl_pageShow.Content = "";
                dg_zdmx.LoadData(listItems);
            }

        }

        /// <summary>
        /// true enables btn_byyj at opacity 1, and false dims it to 0.3 and disables it. The
        /// background is brush999999 either way, so only opacity shows the state.
        /// </summary>
        private void setbtn_byyjIsEnabledfalse(bool Typebool)
        {
            if (Typebool)
            {
                btn_byyj.Background = brush999999;
                btn_byyj.Opacity = 1;
                btn_byyj.IsEnabled = true;
            }
            else
            {
                btn_byyj.Background = brush999999;
                btn_byyj.Opacity = 0.3;
                btn_byyj.IsEnabled = false;
            }
        }

        /// <summary>
        /// Shows the invoice button and moves the header by setting its left margin to w2 - w1 -
        /// 122; e.g. a panel 800 wide and a back image 40 wide give 638.
        /// </summary>
        private void BtnbyInvoiceVisible(double w1, double w2)
        {
            Btn_byInvoice.Visibility = Visibility.Visible;
            lbl_desc.Margin = new Thickness(w2 - w1 - 122, 0, 0, 0);
        }

        private void BtnbyInvoiceCollapsed(double w1, double w2)
        {

        }
        #endregion
        #region 出品销售

        /// <summary>
        /// Yj mode of the sales panel. It resets every filter panel, turns on the date range,
        /// search row, category and business-type rows, selects rb_cpxspt and calls Init_Cpxs. The
        /// null check on e lets code call it directly with null arguments.
        /// </summary>
        private void Rb_Yj_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            lbl_clear_MouseDown(null, null);
            // The calendars may not exist yet, hence the null checks; closing them keeps a pop-up
            // from staying open across a mode change.
            if (cld_timeStart != null)
            cld_timeStart.Visibility = Visibility.Collapsed;
            if (cld_timeEnd != null)
            cld_timeEnd.Visibility = Visibility.Collapsed;
            // Each filter WrapPanel is reset by checking its first child, and an empty panel is
            // skipped. The first child must be the cast type, or the 'as' cast yields null and the
            // assignment throws.
            if (wp_cpxsbl.Children.Count > 0)
            {
                (wp_cpxsbl.Children[0] as CheckBox).IsChecked = true;

            }
            if (wp_cpxsbusinesstype.Children.Count > 0)
            {
                (wp_cpxsbusinesstype.Children[0] as RadioButton).IsChecked = true;

            }
            if (wp_cpxsdept.Children.Count > 0)
            {
                (wp_cpxsdept.Children[0] as CheckBox).IsChecked = true;

            }
            if (wp_cpxspt.Children.Count > 0)
            {
                (wp_cpxspt.Children[0] as CheckBox).IsChecked = true;

            }
            if (wp_topType.Children.Count > 0)
            {
                (wp_topType.Children[0] as CheckBox).IsChecked = true;

            }
            if (wp_Practice.Children.Count > 0)
            {
                (wp_Practice.Children[0] as CheckBox).IsChecked = true;

            }

            if (wp_ShopShow.Children.Count > 0)
            {
                (wp_ShopShow.Children[0] as CheckBox).IsChecked = true;

            }
            // Setting IsChecked here means a direct call selects this radio as well, not only a
            // click.
            rb_Yj.IsChecked = true;
            // cpxs_billtype 1 goes with the visible date range; the Wj handler sets 0 and hides
            // it.
            cpxs_billtype = 1;

            lbl_cpxsTimeStart.IsEnabled = true;
            lbl_cpxsTimeStart.Foreground = brush333333;
            lbl_cpxsTimeEnd.IsEnabled = true;
            lbl_cpxsTimeEnd.Foreground = brush333333;
            sp_cpxsTime.Visibility = Visibility.Visible;

            // Convert.ToDateTime parses the label text with the current culture and throws
            // FormatException when the text is not a date.
            dt_start = Convert.ToDateTime(lbl_cpxsTimeStart.Content.ToString());
            dt_end = Convert.ToDateTime(lbl_cpxsTimeEnd.Content.ToString());
            sp_cpxsSearch.Visibility = Visibility.Visible;
            sp_cpxsct.Visibility = Visibility.Collapsed;
            sp_cpxspt.Visibility = Visibility.Visible;
            sp_cpxsbusinesstype.Visibility = Visibility.Visible;
            (wp_cpxsst.FindName("rb_cpxspt") as RadioButton).IsChecked = true;
            // Called last, after the filters, cpxs_billtype, dt_start and dt_end have been set.
            Init_Cpxs();
        }

        /// <summary>
        /// Wj mode: the same reset as Yj, but the time, search, category and business-type rows are
        /// hidden, cpxs_billtype becomes 0, and dt_start and dt_end keep their previous values.
        /// </summary>
        private void Rb_Wj_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            lbl_clear_MouseDown(null, null);
            if (cld_timeStart != null)
            cld_timeStart.Visibility = Visibility.Collapsed;
            if (cld_timeEnd != null)
            cld_timeEnd.Visibility = Visibility.Collapsed;
            if (wp_cpxsbl.Children.Count > 0)
            {
                (wp_cpxsbl.Children[0] as CheckBox).IsChecked = true;

            }
            if (wp_cpxsbusinesstype.Children.Count > 0)
            {
                (wp_cpxsbusinesstype.Children[0] as RadioButton).IsChecked = true;

            }
            if (wp_cpxsdept.Children.Count > 0)
            {
                (wp_cpxsdept.Children[0] as CheckBox).IsChecked = true;

            }
            if (wp_cpxspt.Children.Count > 0)
            {
                (wp_cpxspt.Children[0] as CheckBox).IsChecked = true;

            }

            if (wp_topType.Children.Count > 0)
            {
                (wp_topType.Children[0] as CheckBox).IsChecked = true;

            }

            if (wp_Practice.Children.Count > 0)
            {
                (wp_Practice.Children[0] as CheckBox).IsChecked = true;

            }

            if (wp_ShopShow.Children.Count > 0)
            {
                (wp_ShopShow.Children[0] as CheckBox).IsChecked = true;

            }
            rb_Wj.IsChecked = true;
            cpxs_billtype = 0;

            lbl_cpxsTimeStart.IsEnabled = false;
            lbl_cpxsTimeStart.Foreground = brush999999;
            lbl_cpxsTimeEnd.IsEnabled = false;
            lbl_cpxsTimeEnd.Foreground = brush999999;
            // The time row is Hidden and keeps its space, while the rows below it are collapsed.
            sp_cpxsTime.Visibility = Visibility.Hidden;
            sp_cpxsSearch.Visibility = Visibility.Collapsed;
            sp_cpxsct.Visibility = Visibility.Collapsed;
            sp_cpxspt.Visibility = Visibility.Collapsed;

            sp_cpxsbusinesstype.Visibility = Visibility.Collapsed;
            Init_Cpxs();
        }
        #endregion
        #region 退菜
        /// <summary>
        /// Today mode of the tcmx panel. It resets both radio groups to their first option, stores
        /// tcmx_type 0 and tcmx_billtype 0, and greys out and hides the range; no dates are parsed.
        /// </summary>
        private void Rb_todayTcmx_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            lbl_clear_MouseDown(null, null);
            sp_tctjTime.Visibility = Visibility.Hidden;
            if (cld_timeStart != null)
            cld_timeStart.Visibility = Visibility.Collapsed;
            if (cld_timeEnd != null)
            cld_timeEnd.Visibility = Visibility.Collapsed;
            if (wp_tctjep.Children.Count > 0)
            {
                (wp_tctjep.Children[0] as RadioButton).IsChecked = true;

            }
            if (wp_tcreason.Children.Count > 0)
            {
                (wp_tcreason.Children[0] as RadioButton).IsChecked = true;

            }

            rb_todayTcmx.IsChecked = true;
            tcmx_type = 0;
            tcmx_billtype = 0;

            lbl_tctjTimeStart.IsEnabled = false;
            lbl_tctjTimeEnd.IsEnabled = false;
            lbl_tctjTimeStart.Foreground = brush999999;
            lbl_tctjTimeEnd.Foreground = brush999999;
            sp_tctjTime.Visibility = Visibility.Hidden;

        }

        /// <summary>
        /// History mode of the tcmx panel: the same reset, then tcmx_type 3 and tcmx_billtype 1,
        /// with the range shown and parsed.
        /// </summary>
        private void Rb_historyTcmx_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            lbl_clear_MouseDown(null, null);
            if (cld_timeStart != null)
            cld_timeStart.Visibility = Visibility.Collapsed;
            if (cld_timeEnd != null)
            cld_timeEnd.Visibility = Visibility.Collapsed;
            if (wp_tctjep.Children.Count > 0)
            {
                (wp_tctjep.Children[0] as RadioButton).IsChecked = true;

            }
            if (wp_tcreason.Children.Count > 0)
            {
                (wp_tcreason.Children[0] as RadioButton).IsChecked = true;

            }

            rb_historyTcmx.IsChecked = true;
            tcmx_type = 3;
            tcmx_billtype = 1;

            lbl_tctjTimeStart.IsEnabled = true;
            lbl_tctjTimeEnd.IsEnabled = true;
            lbl_tctjTimeStart.Foreground = brush333333;
            lbl_tctjTimeEnd.Foreground = brush333333;
            sp_tctjTime.Visibility = Visibility.Visible;
            // dt_start and dt_end are shared by all panels, so each history handler overwrites
            // them with its own panel's labels.
            dt_start = Convert.ToDateTime(lbl_tctjTimeStart.Content.ToString());
            dt_end = Convert.ToDateTime(lbl_tctjTimeEnd.Content.ToString());
        }
        #endregion
        #region 赠菜
        /// <summary>
        /// Today mode of the zcmx panel: disables and hides the range, resets both radio groups,
        /// and stores zcmx_type 0 and zcmx_billtype 0 without parsing dates.
        /// </summary>
        private void Rb_todayZcmx_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            lbl_zctjTimeStart.IsEnabled = false;
            lbl_zctjTimeStart.Foreground = brush999999;
            lbl_zctjTimeEnd.IsEnabled = false;
            lbl_zctjTimeEnd.Foreground = brush999999;
            sp_zctjTime.Visibility = Visibility.Hidden;
            lbl_clear_MouseDown(null, null);
            if (cld_timeStart != null)
            cld_timeStart.Visibility = Visibility.Collapsed;
            if (cld_timeEnd != null)
            cld_timeEnd.Visibility = Visibility.Collapsed;
            if (wp_zctjep.Children.Count > 0)
            {
                (wp_zctjep.Children[0] as RadioButton).IsChecked = true;

            }
            if (wp_zcreason.Children.Count > 0)
            {
                (wp_zcreason.Children[0] as RadioButton).IsChecked = true;

            }
            rb_todayZcmx.IsChecked = true;
            zcmx_type = 0;
            zcmx_billtype = 0;

        }

        /// <summary>
        /// History mode of the zcmx panel: the same reset, then zcmx_type 3 and zcmx_billtype 1,
        /// with the range enabled, shown and parsed.
        /// </summary>
        private void Rb_historyZcmx_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            lbl_clear_MouseDown(null, null);
            if (cld_timeStart != null)
            cld_timeStart.Visibility = Visibility.Collapsed;
            if (cld_timeEnd != null)
            cld_timeEnd.Visibility = Visibility.Collapsed;
            if (wp_zctjep.Children.Count > 0)
            {
                (wp_zctjep.Children[0] as RadioButton).IsChecked = true;

            }
            if (wp_zcreason.Children.Count > 0)
            {
                (wp_zcreason.Children[0] as RadioButton).IsChecked = true;

            }
            rb_historyZcmx.IsChecked = true;
            zcmx_type = 3;
            zcmx_billtype = 1;
            lbl_zctjTimeStart.IsEnabled = true;
            lbl_zctjTimeStart.Foreground = brush333333;
            lbl_zctjTimeEnd.IsEnabled = true;
            lbl_zctjTimeEnd.Foreground = brush333333;
            sp_zctjTime.Visibility = Visibility.Visible;
            dt_start = Convert.ToDateTime(lbl_zctjTimeStart.Content.ToString());
            dt_end = Convert.ToDateTime(lbl_zctjTimeEnd.Content.ToString());
        }
        #endregion

        #region 预约日报
        /// <summary>
        /// Today mode of the yyrb panel. It selects rbMealSection, shows spMealPeriod in place of
        /// spClassType, empties yyrb_ctnames, resets four filter panels and sets yyrb_type 0 with
        /// the range disabled.
        /// </summary>
        private void Rb_todayYyrb_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            lbl_yyrbTimeStart.IsEnabled = false;
            lbl_yyrbTimeStart.Foreground = brush999999;
            lbl_yyrbTimeEnd.IsEnabled = false;
            lbl_yyrbTimeEnd.Foreground = brush999999;
            sp_yyrbTime.Visibility = Visibility.Hidden;
            lbl_clear_MouseDown(null, null);
            if (cld_timeStart != null)
            cld_timeStart.Visibility = Visibility.Collapsed;
            if (cld_timeEnd != null)
            cld_timeEnd.Visibility = Visibility.Collapsed;

            (wp_yyrbst.FindName("rbMealSection") as RadioButton).IsChecked = true;
            spClassType.Visibility = Visibility.Collapsed;
            spMealPeriod.Visibility = Visibility.Visible;
            // yyrb_ctnames is emptied on both today and history switches, so no earlier selection
            // survives a mode change.
            yyrb_ctnames = "";
            if (wp_yyrbpt.Children.Count > 0)
            {
                (wp_yyrbpt.Children[0] as CheckBox).IsChecked = true;

            }
            if (wp_yyrbct.Children.Count > 0)
            {
                (wp_yyrbct.Children[0] as CheckBox).IsChecked = true;

            }
            if (wp_yyrbbl.Children.Count > 0)
            {
                (wp_yyrbbl.Children[0] as CheckBox).IsChecked = true;

            }
            if (wp_yyrbbusinesstype.Children.Count > 0)
            {
                (wp_yyrbbusinesstype.Children[0] as RadioButton).IsChecked = true;

            }
            rb_todayYyrb.IsChecked = true;
            yyrb_type = 0;

        }

        /// <summary>
        /// History mode of the yyrb panel: the same reset as today, then yyrb_type 1 and the range
        /// labels enabled, shown and parsed.
        /// </summary>
        private void Rb_historyYyrb_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            lbl_clear_MouseDown(null, null);
            if (cld_timeStart != null)
            cld_timeStart.Visibility = Visibility.Collapsed;
            if (cld_timeEnd != null)
            cld_timeEnd.Visibility = Visibility.Collapsed;

            (wp_yyrbst.FindName("rbMealSection") as RadioButton).IsChecked = true;
            spClassType.Visibility = Visibility.Collapsed;
            spMealPeriod.Visibility = Visibility.Visible;
            yyrb_ctnames = "";
            if (wp_yyrbpt.Children.Count > 0)
            {
                (wp_yyrbpt.Children[0] as CheckBox).IsChecked = true;

            }
            if (wp_yyrbct.Children.Count > 0)
            {
                (wp_yyrbct.Children[0] as CheckBox).IsChecked = true;

            }
            if (wp_yyrbbl.Children.Count > 0)
            {
                (wp_yyrbbl.Children[0] as CheckBox).IsChecked = true;

            }
            if (wp_yyrbbusinesstype.Children.Count > 0)
            {
                (wp_yyrbbusinesstype.Children[0] as RadioButton).IsChecked = true;

            }
            rb_historyYyrb.IsChecked = true;
            yyrb_type = 1;
            lbl_yyrbTimeStart.IsEnabled = true;
            lbl_yyrbTimeStart.Foreground = brush333333;
            lbl_yyrbTimeEnd.IsEnabled = true;
            lbl_yyrbTimeEnd.Foreground = brush333333;
            sp_yyrbTime.Visibility = Visibility.Visible;
            dt_start = Convert.ToDateTime(lbl_yyrbTimeStart.Content.ToString());
            dt_end = Convert.ToDateTime(lbl_yyrbTimeEnd.Content.ToString());
        }
        #endregion

        #region 账单检索
        /// <summary>
        /// rb_notBill_zdcx mode: zdcx_commottype 2 and zdcx_type 0. It hides the time, source,
        /// payment, business-type and sp_zdxcpt rows and touches no dates.
        /// </summary>
        private void Rb_notBill_zdcx_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            sp_zdxcpt.Visibility = Visibility.Collapsed;
            // Hidden alone would still reserve the row's space, so Height 0 removes it; the
            // chosen-date mode restores Height 40.
            sp_zdcxtime.Visibility = Visibility.Hidden;
            sp_zdcxtime.Height = 0;
            sp_billsoure.Visibility = Visibility.Collapsed;
            lbl_clear_MouseDown(null, null);
            if (cld_timeStart != null)
            cld_timeStart.Visibility = Visibility.Collapsed;
            if (cld_timeEnd != null)
            cld_timeEnd.Visibility = Visibility.Collapsed;
            rb_notBill_zdcx.IsChecked = true;
            zdcx_commottype = 2;
            zdcx_type = 0;
            sp_zdcxtime.Margin = new Thickness(0, 0, 0, 0);
            sp_payment.Visibility = Visibility.Collapsed;
            sp_businesstype.Visibility = Visibility.Collapsed;

        }

        //已结算账单
        private void Rb_alreadyBill_zdcx_Checked(object sender, RoutedEventArgs e)
        {
            // Settled-bill mode: zdcx_commottype 1 and zdcx_type 1. It shows the source, payment
            // and business-type rows, resets the last two to their first option, and keeps the
            // time row at zero height.
            if (e != null)
            {
                e.Handled = true;
            }
            sp_zdxcpt.Visibility = Visibility.Collapsed;
            sp_zdcxtime.Visibility = Visibility.Hidden;
            sp_zdcxtime.Height = 0;
            sp_billsoure.Visibility = Visibility.Visible;
            lbl_clear_MouseDown(null, null);
            if (cld_timeStart != null)
            cld_timeStart.Visibility = Visibility.Collapsed;
            if (cld_timeEnd != null)
            cld_timeEnd.Visibility = Visibility.Collapsed;
            rb_alreadyBill_zdcx.IsChecked = true;
            zdcx_commottype = 1;
            zdcx_type = 1;
            sp_zdcxtime.Margin = new Thickness(0, 0, 0, 0);
            sp_payment.Visibility = Visibility.Visible;
            if (wp_payment.Children.Count > 0)
            {
                (wp_payment.Children[0] as CheckBox).IsChecked = true;

            }
            sp_businesstype.Visibility = Visibility.Visible;
            if (wp_businesstype.Children.Count > 0)
            {
                (wp_businesstype.Children[0] as RadioButton).IsChecked = true;

            }

            // The privilege check runs after the payment row was shown, so a user holding
            // "BlindAccountability" always ends with it collapsed.
            if (APICommons.ValidatePrivilege("BlindAccountability"))
            {
                sp_payment.Visibility = Visibility.Collapsed;
            }
            else
            {
                sp_payment.Visibility = Visibility.Visible;
            }
        }

        //指定日期账单
        private void Rb_history_zdcx_Checked(object sender, RoutedEventArgs e)
        {
            // Chosen-date mode: zdcx_commottype 1 and zdcx_type 3. It is the only bill-search mode
            // that shows sp_zdxcpt and the time row, and it reads dt_start and dt_end from the
            // zdcx labels.
            if (e != null)
            {
                e.Handled = true;
            }
            sp_zdxcpt.Visibility = Visibility.Visible;
            // sp_zdxcpt is reset to its first option before lbl_clear_MouseDown runs.
            if (wp_zdxcpt.Children.Count > 0)
            {
                (wp_zdxcpt.Children[0] as CheckBox).IsChecked = true;

            }

            if (cld_timeStart != null)
            cld_timeStart.Visibility = Visibility.Collapsed;
            if (cld_timeEnd != null)
            cld_timeEnd.Visibility = Visibility.Collapsed;
            lbl_clear_MouseDown(null, null);
            rb_history_zdcx.IsChecked = true;
            zdcx_commottype = 1;
            zdcx_type = 3;
            sp_zdcxtime.Visibility = Visibility.Visible;
            // Height 40 and a 20 top margin undo the zero-height row the other two bill-search
            // modes leave.
            sp_zdcxtime.Height = 40;
            sp_zdcxtime.Margin = new Thickness(0, 20, 0, 0);
            sp_billsoure.Visibility = Visibility.Visible;
            dt_start = Convert.ToDateTime(lbl_zdcxTimeStart.Content.ToString());
            dt_end = Convert.ToDateTime(lbl_zdcxTimeEnd.Content.ToString());
            sp_payment.Visibility = Visibility.Visible;
            if (wp_payment.Children.Count > 0)
            {
                (wp_payment.Children[0] as CheckBox).IsChecked = true;

            }
            sp_businesstype.Visibility = Visibility.Visible;
            if (wp_businesstype.Children.Count > 0)
            {
                (wp_businesstype.Children[0] as RadioButton).IsChecked = true;

            }
            // The same privilege override as the settled-bill mode, applied after the payment row
            // was shown.
            if (APICommons.ValidatePrivilege("BlindAccountability"))
            {
                sp_payment.Visibility = Visibility.Collapsed;
            }
            else
            {
                sp_payment.Visibility = Visibility.Visible;
            }
        }
        #endregion
    }
}
