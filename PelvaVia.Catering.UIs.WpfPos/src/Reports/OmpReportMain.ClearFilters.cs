/*
 * Handles the report window's filter controls: the second-type check boxes, the hour and minute
 * pickers for the print-task time range, an on-screen number pad, and a clear action that restores
 * every filter default. The second-type handlers rebuild two shared fields from the boxes checked
 * in the sender's WrapPanel: a comma-terminated name string and a list of integer ids parsed from
 * each box's Tag. The time pickers store their selections as two-digit strings in four fields. The
 * number pad edits whichever text box Txt_GotFocus last recorded, and does nothing until a box has
 * been recorded. The clear handler empties the text inputs, resets the dates and checks, in each
 * option panel, the child carrying that panel's default marker in its Tag or Content.
 */
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
    /// <summary>
    /// OmpReportMain.xaml 的交互逻辑
    /// </summary>
    public partial class OmpReportMain : Window
    {
        /// <summary>
        /// Rebuilds the second-type selection after a box is unchecked. If the box was the All box,
        /// the id list is emptied and the names stay empty. Otherwise both are recomputed from the
        /// boxes still checked in the same WrapPanel.
        /// </summary>
        private void cb_secondType_Unchecked(object sender, RoutedEventArgs e)
        {
            // The null check lets the handler be called directly from code without event
            // arguments. Marking the routed event handled stops it from bubbling further up the
            // element tree.
            if (e != null)
                e.Handled = true;
            // Cleared first because the loop below appends with +=; without this, names from
            // earlier selections would accumulate.
            cpxs_dtypenames = "";
            CheckBox cb = sender as CheckBox;
            // The All box is recognised by its displayed text matching the str_All application
            // resource, so that resource must exist; a null lookup result would make ToString
            // throw.
            if (cb.Content.ToString() == Application.Current.TryFindResource("str_All").ToString())
            {
                // When All is unchecked, the handler leaves an empty id list together with empty
                // names.
                cpxs_rcids = new List<int>();
            }
            else
            {
                cpxs_rcids = new List<int>();
                // Every child of the panel is cast straight to CheckBox, so this branch expects
                // the panel to hold only check boxes. The Checked handler instead tests each
                // child's type.
                foreach (var item in ((WrapPanel)cb.Parent).Children)
                {
                    CheckBox cbs = item as CheckBox;
                    if (cbs.IsChecked.Value)
                    {
                        // Each name is followed by a comma, so checked boxes "A" and "B" give
                        // "A,B," with a trailing comma.
                        cpxs_dtypenames += cbs.Content.ToString() + ",";
                        // The Tag text must parse as an int: a Tag of "12" adds 12 to the id list,
                        // while non-numeric text makes int.Parse throw a FormatException.
                        var rciditem = int.Parse(cbs.Tag.ToString());
                        cpxs_rcids.Add(rciditem);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the All box and the specific boxes mutually exclusive. Checking All clears every
        /// other box. Checking a specific box clears All, then rebuilds the names and ids from the
        /// specific boxes still checked.
        /// </summary>
        private void cb_secondType_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            txt_focus.Focus();
            // Both fields are reset before either branch, so neither keeps values from an earlier
            // selection.
            cpxs_dtypenames = "";
            cpxs_rcids = new List<int>();
            CheckBox cb = sender as CheckBox;

            // Forces the sender into the checked state, which matters when the handler is called
            // directly rather than raised by a real Checked event.
            cb.IsChecked = true;
            if (cb.Content.ToString() == Application.Current.TryFindResource("str_All").ToString())
            {
                foreach (var item in ((WrapPanel)cb.Parent).Children)
                {
                    // The type test skips any child of the panel that is not a CheckBox.
                    if (item is CheckBox)
                    {

                        CheckBox cbs = item as CheckBox;
                        if (cbs.Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
                        {
                            cbs.IsChecked = false;
                        }
                    }
                }
                // These are written after the loop. The All selection therefore ends with an empty
                // id list and the names holding the str_All text, unlike unchecking All, which
                // leaves the names empty.
                cpxs_rcids = new List<int>();
                cpxs_dtypenames = Application.Current.TryFindResource("str_All").ToString();
            }
            else
            {
                foreach (var item in ((WrapPanel)cb.Parent).Children)
                {
                    if (item is CheckBox)
                    {
                        CheckBox cbs = item as CheckBox;
                        if (cbs.IsChecked.Value)
                        {
                            // A checked All box found while a specific box is being checked is
                            // cleared and contributes neither a name nor an id.
                            if (cbs.Content.ToString() == Application.Current.TryFindResource("str_All").ToString())
                            {
                                cbs.IsChecked = false;
                            }
                            else
                            {
                                // Uses the same format as the Unchecked handler. For checked boxes
                                // "A" (Tag "3") and "B" (Tag "7"), the result is names "A,B," and
                                // ids [3, 7], in panel order.
                                cpxs_dtypenames += cbs.Content.ToString() + ",";
                                var rciditem = int.Parse(cbs.Tag.ToString());
                                cpxs_rcids.Add(rciditem);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 营业日报打印任务时间段
        /// </summary>
        private void LoadOrderTime()
        {
            // Builds zero-padded strings: hours "00" to "23" (24 items) and minutes "00" to "59"
            // (60 items).
            List<string> list_hour = new List<string>();
            List<string> list_minute = new List<string>();
            string minute = "";
            for (int i = 0; i < 24; i++)
            {
                // Values below 10 get a leading zero, so 7 becomes "07" while 15 stays "15". The
                // minute variable serves only as a scratch string for both loops.
                if (i < 10)
                {
                    minute = "0" + i;
                    list_hour.Add(minute);
                }
                else
                {
                    list_hour.Add(i.ToString());
                }
                minute = "";
            }
            for (int i = 0; i <= 59; i++)
            {
                if (i < 10)
                {
                    minute = "0" + i;
                    list_minute.Add(minute);
                }
                else
                {
                    list_minute.Add(i.ToString());
                }
                minute = "";
            }
            // The start and end pickers share the same two list instances, so both offer identical
            // choices.
            cmb_dyrzStartHour.ItemsSource = list_hour;
            cmb_dyrzStartMinute.ItemsSource = list_minute;
            cmb_dyrzEndHour.ItemsSource = list_hour;
            cmb_dyrzEndMinute.ItemsSource = list_minute;
        }

        /// <summary>
        /// Each picker copies its selection into its own field as the two-digit string built by
        /// LoadOrderTime, for example "09". Hour and minute are kept as separate strings.
        /// </summary>
        private void cmb_dyrzStartHour_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            startHour = cmb_dyrzStartHour.SelectedItem.ToString();
        }

        private void cmb_dyrzStartMinute_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            startMinute = cmb_dyrzStartMinute.SelectedItem.ToString();
        }

        private void cmb_dyrzEndHour_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            endHour = cmb_dyrzEndHour.SelectedItem.ToString();
        }

        private void cmb_dyrzEndMinute_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            endMinute = cmb_dyrzEndMinute.SelectedItem.ToString();
        }



        private void Txt_GotFocus(object sender, RoutedEventArgs e)
        {

            // The sender is cast with as, so a sender that is not a TextBox stores null, and the
            // number pad then ignores key presses.
            TextBox txt = sender as TextBox;
            txt_input = txt;
        }
        /// <summary>
        /// 数字键盘点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cal_report_NumClick(object sender, CalculatorArgs e)
        {
            if (txt_input != null)
            {
                int index;
                string num = e.Num;
                // This return runs before the key type is examined, so even a Delete press needs a
                // non-empty Num to take effect.
                if (string.IsNullOrEmpty(num)) return;
                switch (e.KeyType)
                {
                    case CalculatorKeyType.Num:
                    case CalculatorKeyType.Point:
                        index = txt_input.SelectionStart;
                        // Example: text "123" with "2" selected (SelectionStart 1, selection
                        // length 1) and key "5" gives "1" + "5" + "3" = "153".
                        txt_input.Text = txt_input.Text.Substring(0, index) + num + txt_input.Text.Substring(index + txt_input.SelectedText.Length);
                        // The caret moves past the inserted text: two places for the "00" key, one
                        // for any other key. So "12" with the caret at 2 and key "00" becomes
                        // "1200" with the caret at 4.
                        if (num == "00")
                        {
                            index += 2;
                        }
                        else
                        {
                            index++;
                        }
                        // Replacing Text moves the caret, so the box is refocused and the caret is
                        // placed explicitly just after the insertion.
                        txt_input.Focus();
                        txt_input.Select(index, 0);
                        break;
                    case CalculatorKeyType.Delete:
                        index = txt_input.SelectionStart;
                        // With a selection, deletion starts at the selection start and the caret
                        // stays there. Without one, deletion starts one character before the
                        // caret.
                        int newindex = txt_input.SelectedText.Length > 0 ? index : index - 1;
                        // At position 0 with nothing selected there is nothing to delete, and
                        // skipping also avoids a negative Substring length.
                        if (index != 0 || txt_input.SelectedText.Length > 0)
                        {
                            // Example: "153" with the caret at 2 and no selection gives newindex 1
                            // and text "1" + "3" = "13", caret at 1. With "53" selected from
                            // position 1, the text becomes "1" and the caret stays at 1.
                            txt_input.Text = txt_input.Text.Substring(0, newindex) + txt_input.Text.Substring(index + txt_input.SelectedText.Length);
                            txt_input.Focus();
                            txt_input.Select(newindex, 0);
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 清除按键事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lbl_clear_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            txt_billno.Text = "";
            txt_tableno.Text = "";
            txt_vipno.Text = "";
            txt_cpxsDishes.Text = "";
            txt_tcmxDishes.Text = "";
            txt_zcmxDishes.Text = "";
            txthycz_cardno.Text = "";
            txtdjbg_cardno.Text = "";
            txt_focus.Focus();
            cld_timeStart.Visibility = System.Windows.Visibility.Hidden;
            InitDateTimeToday();

            // Most check-box panels mark their default with the Tag text "0". The comparison uses
            // Tag.ToString(), so an int Tag of 0 also matches.
            foreach (var item in wp_cpxsbl.Children)
            {
                if (item is CheckBox)
                {
                    CheckBox cb = item as CheckBox;
                    if (cb.Tag.ToString() == "0")
                    {
                        cb.IsChecked = true;
                    }
                    else
                    {
                        cb.IsChecked = false;
                    }
                }
            }
            foreach (var item in wp_cpxsdept.Children)
            {
                if (item is CheckBox)
                {
                    CheckBox cb = item as CheckBox;
                    if (cb.Tag.ToString() == "0")
                    {
                        cb.IsChecked = true;
                    }
                    else
                    {
                        cb.IsChecked = false;
                    }
                }
            }
            //单据状态

            foreach (var item in wp_billsoure.Children)
            {
                if (item is RadioButton)
                {
                    RadioButton rb = item as RadioButton;
                    // Convert.ToInt32 compares the Tag numerically, so either the text "-100" or
                    // an int -100 selects the default. billSourseType is set to the same -100 to
                    // match.
                    if (Convert.ToInt32(rb.Tag) == -100)
                    {
                        rb.IsChecked = true;
                    }
                    else
                    {
                        rb.IsChecked = false;
                    }
                }
                billSourseType = -100;
            }
            foreach (var item in wp_payment.Children)
            {
                if (item is CheckBox)
                {
                    CheckBox cb = item as CheckBox;
                    if (cb.Tag.ToString() == "0")
                    {
                        cb.IsChecked = true;
                    }
                    else
                    {
                        cb.IsChecked = false;
                    }
                }
            }
            // Here the default is the box whose displayed text equals str_All, the same test the
            // second-type handlers use to find the All box.
            foreach (var item in wp_secondType.Children)
            {
                if (item is CheckBox)
                {
                    CheckBox cb = item as CheckBox;
                    if (cb.Content.ToString().Equals(Application.Current.TryFindResource("str_All").ToString()))
                    {
                        cb.IsChecked = true;
                    }
                    else
                    {
                        cb.IsChecked = false;
                    }
                }
            }
            // For the reason panels, the str_All text is matched against the Tag rather than the
            // Content.
            foreach (var item in wp_tcreason.Children)
            {
                if (item is RadioButton)
                {
                    RadioButton rb = item as RadioButton;
                    if (rb.Tag.ToString().Equals(Application.Current.TryFindResource("str_All").ToString()))
                    {
                        rb.IsChecked = true;
                    }
                    else
                    {
                        rb.IsChecked = false;
                    }
                }
            }
            // The default radio button in this panel is the one whose Tag is an empty string.
            foreach (var item in wp_tctjep.Children)
            {
                if (item is RadioButton)
                {
                    RadioButton rb = item as RadioButton;
                    if (rb.Tag.ToString() == "")
                    {
                        rb.IsChecked = true;
                    }
                    else
                    {
                        rb.IsChecked = false;
                    }
                }
            }
            // The top-type panel also picks the box with an empty Tag, unlike the second-type
            // panel, which matches str_All on Content.
            foreach (var item in wp_topType.Children)
            {
                if (item is CheckBox)
                {
                    CheckBox cb = item as CheckBox;
                    if (cb.Tag.ToString() == "")
                    {
                        cb.IsChecked = true;
                    }
                    else
                    {
                        cb.IsChecked = false;
                    }
                }
            }
            foreach (var item in wp_yyrbbl.Children)
            {
                if (item is CheckBox)
                {
                    CheckBox cb = item as CheckBox;
                    if (cb.Tag.ToString() == "0")
                    {
                        cb.IsChecked = true;
                    }
                    else
                    {
                        cb.IsChecked = false;
                    }
                }
            }
            foreach (var item in wp_yyrbpt.Children)
            {
                if (item is CheckBox)
                {
                    CheckBox cb = item as CheckBox;
                    if (cb.Tag.ToString() == "0")
                    {
                        cb.IsChecked = true;
                    }
                    else
                    {
                        cb.IsChecked = false;
                    }
                }
            }
            foreach (var item in wp_yyrbct.Children)
            {
                if (item is CheckBox)
                {
                    CheckBox cb = item as CheckBox;
                    if (cb.Tag.ToString() == "0")
                    {
                        cb.IsChecked = true;
                    }
                    else
                    {
                        cb.IsChecked = false;
                    }
                }
            }
            foreach (var item in wp_cpxspt.Children)
            {
                if (item is CheckBox)
                {
                    CheckBox cb = item as CheckBox;
                    if (cb.Tag.ToString() == "0")
                    {
                        cb.IsChecked = true;
                    }
                    else
                    {
                        cb.IsChecked = false;
                    }
                }
            }
            foreach (var item in wp_cpxsct.Children)
            {
                if (item is CheckBox)
                {
                    CheckBox cb = item as CheckBox;
                    if (cb.Tag.ToString() == "0")
                    {
                        cb.IsChecked = true;
                    }
                    else
                    {
                        cb.IsChecked = false;
                    }
                }
            }
            foreach (var item in wp_zcreason.Children)
            {
                if (item is RadioButton)
                {
                    RadioButton rb = item as RadioButton;
                    if (rb.Tag.ToString().Equals(Application.Current.TryFindResource("str_All").ToString()))
                    {
                        rb.IsChecked = true;
                    }
                    else
                    {
                        rb.IsChecked = false;
                    }
                }
            }
            foreach (var item in wp_zctjep.Children)
            {
                if (item is RadioButton)
                {
                    RadioButton rb = item as RadioButton;
                    if (rb.Tag.ToString() == "")
                    {
                        rb.IsChecked = true;
                    }
                    else
                    {
                        rb.IsChecked = false;
                    }
                }
            }
            // These two panels, like wp_secondType and wp_djbgpayment, choose their default by
            // Content matching str_All.
            foreach (var item in wp_zdcxbl.Children)
            {
                if (item is CheckBox)
                {
                    CheckBox cb = item as CheckBox;
                    if (cb.Content.ToString().Equals(Application.Current.TryFindResource("str_All").ToString()))
                    {
                        cb.IsChecked = true;
                    }
                    else
                    {
                        cb.IsChecked = false;
                    }
                }
            }
            foreach (var item in wp_zdxcpt.Children)
            {
                if (item is CheckBox)
                {
                    CheckBox cb = item as CheckBox;
                    if (cb.Content.ToString().Equals(Application.Current.TryFindResource("str_All").ToString()))
                    {
                        cb.IsChecked = true;
                    }
                    else
                    {
                        cb.IsChecked = false;
                    }
                }
            }
            // Numeric Tag test with 0 as the default, so both 0 and "0" match.
            foreach (var item in wp_Practice.Children)
            {
                if (item is CheckBox)
                {
                    CheckBox cb = item as CheckBox;
                    if (Convert.ToInt32(cb.Tag) == 0)
                    {
                        cb.IsChecked = true;
                    }
                    else
                    {
                        cb.IsChecked = false;
                    }
                }
            }

            // All three business-type panels use -1 as their default Tag value, compared
            // numerically.
            foreach (var item in wp_businesstype.Children)
            {
                if (item is RadioButton)
                {
                    RadioButton rb = item as RadioButton;
                    if (Convert.ToInt32(rb.Tag) == -1)
                    {
                        rb.IsChecked = true;
                    }
                    else
                    {
                        rb.IsChecked = false;
                    }
                }
            }
            foreach (var item in wp_cpxsbusinesstype.Children)
            {
                if (item is RadioButton)
                {
                    RadioButton rb = item as RadioButton;
                    if (Convert.ToInt32(rb.Tag) == -1)
                    {
                        rb.IsChecked = true;
                    }
                    else
                    {
                        rb.IsChecked = false;
                    }
                }
            }
            foreach (var item in wp_yyrbbusinesstype.Children)
            {
                if (item is RadioButton)
                {
                    RadioButton rb = item as RadioButton;
                    if (Convert.ToInt32(rb.Tag) == -1)
                    {
                        rb.IsChecked = true;
                    }
                    else
                    {
                        rb.IsChecked = false;
                    }
                }
            }
            foreach (var item in wp_rechargeType.Children)
            {
                if (item is RadioButton)
                {
                    RadioButton rb = item as RadioButton;
                    if (rb.Tag.ToString() == "0")
                    {
                        rb.IsChecked = true;
                    }
                    else
                    {
                        rb.IsChecked = false;
                    }
                }
            }
            // Unlike wp_payment, which defaults to Tag "0", this payment panel defaults to the box
            // with an empty Tag.
            foreach (var item in wp_hyczpayment.Children)
            {
                if (item is CheckBox)
                {
                    CheckBox cb = item as CheckBox;
                    if (cb.Tag.ToString() == "")
                    {
                        cb.IsChecked = true;
                    }
                    else
                    {
                        cb.IsChecked = false;
                    }
                }
            }
            foreach (var item in wp_djbgpayment.Children)
            {
                if (item is CheckBox)
                {
                    CheckBox cb = item as CheckBox;
                    if (cb.Content.ToString().Equals(Application.Current.TryFindResource("str_All").ToString()))
                    {
                        cb.IsChecked = true;
                    }
                    else
                    {
                        cb.IsChecked = false;
                    }
                }
            }
            // The print-log and operator panels below all default to the radio button with an
            // empty Tag.
            foreach (var item in wp_dyrzPrint.Children)
            {
                if (item is RadioButton)
                {
                    RadioButton rb = item as RadioButton;
                    if (rb.Tag.ToString() == "")
                    {
                        rb.IsChecked = true;
                    }
                    else
                    {
                        rb.IsChecked = false;
                    }
                }
            }
            foreach (var item in wp_dyrzDocumentType.Children)
            {
                if (item is RadioButton)
                {
                    RadioButton rb = item as RadioButton;
                    if (rb.Tag.ToString() == "")
                    {
                        rb.IsChecked = true;
                    }
                    else
                    {
                        rb.IsChecked = false;
                    }
                }
            }
            foreach (var item in wp_hyczczy.Children)
            {
                if (item is RadioButton)
                {
                    RadioButton rb = item as RadioButton;
                    if (rb.Tag.ToString() == "")
                    {
                        rb.IsChecked = true;
                    }
                    else
                    {
                        rb.IsChecked = false;
                    }
                }
            }
            foreach (var item in wp_djbgczy.Children)
            {
                if (item is RadioButton)
                {
                    RadioButton rb = item as RadioButton;
                    if (rb.Tag.ToString() == "")
                    {
                        rb.IsChecked = true;
                    }
                    else
                    {
                        rb.IsChecked = false;
                    }
                }
            }
            // Called last, once every text box, date and option panel has been reset.
            InitCpsdxs();
        }

    }
}
