/*
 * Resets and tracks the report window's filter controls. The second-type check boxes in their
 * WrapPanel rebuild cpxs_dtypenames and cpxs_rcids from whichever boxes are checked. Within that
 * group, the box whose Content matches the str_All resource excludes the specific boxes. Hour and
 * minute combo boxes are filled with two-digit strings, and their selections are copied into
 * startHour, startMinute, endHour and endMinute. An on-screen calculator edits txt_input, the
 * TextBox that last raised Txt_GotFocus, so a text box must get focus before calculator keys do
 * anything. The clear handler blanks the text inputs, puts every filter panel back on its "all"
 * option and then calls InitCpsdxs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.BusinessMethodService;
using ElectronicEquipment;
using PelvaVia.Catering.FastFood;
using PelvaVia.Catering.Service;

namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
    /// <summary>
    /// Interaction logic for ReportMain.xaml
    /// </summary>
    public partial class ReportMain : Window
    {
        /// <summary>
        /// Rebuilds the second-type selection after one box is unchecked. WPF raises Unchecked
        /// after IsChecked has turned false, so the sender is no longer counted. Example: A (Tag 3)
        /// and B (Tag 7) are checked and A is unchecked, giving cpxs_dtypenames "B," and cpxs_rcids
        /// [7].
        /// </summary>
        private void cb_secondType_Unchecked(object sender, RoutedEventArgs e)
        {
            // The handler may be called directly with a null argument. Marking the routed event
            // handled keeps it from bubbling on to handlers on parent elements.
            if (e != null)
            {
                e.Handled = true;
            }
            // Names are cleared before branching, so unchecking the "All" box leaves an empty name
            // string as well as an empty id list.
            cpxs_dtypenames = "";
            CheckBox checkBox = sender as CheckBox;
            // The "All" box is recognised by its displayed text matching the localized str_All
            // resource, not by its Tag, so the Content and the resource must stay identical.
            if (checkBox.Content.ToString() == Application.Current.TryFindResource("str_All").ToString())
            {
                cpxs_rcids = new List<int>();
            }
            else
            {
                cpxs_rcids = new List<int>();
                // The sender's parent must be the WrapPanel holding the whole group; every sibling
                // is rescanned rather than the list being patched in place.
                foreach (var child in (checkBox.Parent as WrapPanel).Children)
                {
                    CheckBox chb = child as CheckBox;
                    // The "All" box is skipped even if it is still checked, so ids come only from
                    // the specific types.
                    if (chb != null && chb.IsChecked.Value && chb.Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
                    {
                        // Each name is followed by a comma, so the string always ends with a
                        // trailing comma when anything is selected.
                        cpxs_dtypenames += chb.Content.ToString() + ",";
                        // Each specific box's Tag must hold integer text; int.Parse throws
                        // FormatException otherwise.
                        int str_assist_rcid = int.Parse(chb.Tag.ToString());
                        cpxs_rcids.Add(str_assist_rcid);
                    }
                }
            }
        }
        /// <summary>
        /// Keeps the "All" box and the specific boxes mutually exclusive when a box is checked.
        /// Checking "All" unchecks the rest, and checking a specific box unchecks "All". The state
        /// is then rebuilt from what remains checked.
        /// </summary>
        private void cb_secondType_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Moves keyboard focus to txt_focus, away from the clicked box.
            txt_focus.Focus();
            cpxs_dtypenames = "";
            cpxs_rcids = new List<int>();
            CheckBox checkBox = sender as CheckBox;
            checkBox.IsChecked = true;
            // Same text-based test as in the Unchecked handler, so the "All" box must carry
            // exactly the str_All text.
            if (checkBox.Content.ToString() == Application.Current.TryFindResource("str_All").ToString())
            {
                // Setting IsChecked to false here raises each box's Unchecked event, so any
                // handlers attached to those boxes run during this loop.
                foreach (var children in (checkBox.Parent as WrapPanel).Children)
                {
                    if (children is CheckBox && (children as CheckBox).Content.ToString() != Application.Current.TryFindResource("str_All").ToString())
                    {
                        (children as CheckBox).IsChecked = false;
                    }
                }
                // Reassigned after the loop so the final state is empty ids and the "All" label,
                // whatever ran while the other boxes were being unchecked. An empty id list
                // together with the str_All name stands for "no type restriction".
                cpxs_rcids = new List<int>();
                cpxs_dtypenames = Application.Current.TryFindResource("str_All").ToString();
            }
            else
            {
                // The sender is already checked, so it is collected along with any other checked
                // specific boxes.
                foreach (var children in (checkBox.Parent as WrapPanel).Children)
                {
                    CheckBox chb = children as CheckBox;
                    if (chb != null && chb.IsChecked.Value)
                    {
                        // A previously checked "All" box is turned off here rather than collected.
                        // Example: "All" is on and C (Tag 5) is checked, giving "All" off,
                        // cpxs_dtypenames "C," and cpxs_rcids [5].
                        if (chb.Content.ToString() == Application.Current.TryFindResource("str_All").ToString())
                        {
                            chb.IsChecked = false;
                        }
                        else
                        {
                            cpxs_dtypenames += chb.Content.ToString() + ",";
                            int str_assist_rcid = int.Parse(chb.Tag.ToString());
                            cpxs_rcids.Add(str_assist_rcid);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 加载小时、分钟
        /// </summary>
        private void LoadOrderTime()
        {
            // Builds the hour list "00" to "23" and the minute list "00" to "59" as two-digit
            // strings for the time-of-day combo boxes.
            List<string> listHours = new List<string>();
            List<string> listMinute = new List<string>();
            string paddedNumber = "";
            for (int i = 0; i < 24; i++)
            {
                // Single-digit values get a leading zero, e.g. 7 becomes "07", while 15 stays
                // "15", so every entry is two characters.
                if (i < 10)
                {
                    paddedNumber = "0" + i;
                    listHours.Add(paddedNumber);
                }
                else
                {
                    listHours.Add(i.ToString());
                }
                paddedNumber = "";
            }
            // The upper bound is inclusive (i <= 59), so the minute list has 60 entries against 24
            // for hours.
            for (int i = 0; i <= 59; i++)
            {
                if (i < 10)
                {
                    paddedNumber = "0" + i;
                    listMinute.Add(paddedNumber);
                }
                else
                {
                    listMinute.Add(i.ToString());
                }
                paddedNumber = "";
            }
            // The start and end boxes share the same list instances as their ItemsSource; the
            // lists are never changed after this point.
            cmb_dyrzStartHour.ItemsSource = listHours;
            cmb_dyrzStartMinute.ItemsSource = listMinute;
            cmb_dyrzEndHour.ItemsSource = listHours;
            cmb_dyrzEndMinute.ItemsSource = listMinute;
        }
        private void cmb_dyrzStartHour_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Stores the chosen hour as its two-digit text, e.g. "09", not as a number.
            startHour = cmb_dyrzStartHour.SelectedItem.ToString();
        }
        private void cmb_dyrzStartMinute_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Stores the two-digit minute text, e.g. "05".
            startMinute = cmb_dyrzStartMinute.SelectedItem.ToString();
        }
        private void cmb_dyrzEndHour_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // End hour is kept separately from the start hour; this code does not compare the two.
            endHour = cmb_dyrzEndHour.SelectedItem.ToString();
        }
        private void cmb_dyrzEndMinute_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // End minute text, paired with endHour.
            endMinute = cmb_dyrzEndMinute.SelectedItem.ToString();
        }
        private void Txt_GotFocus(object sender, RoutedEventArgs e)
        {
            // Remembers the focused TextBox as the calculator's target. The reference stays set
            // after focus moves away, so later calculator keys still edit this box.
            TextBox txt = sender as TextBox;
            txt_input = txt;
        }
        /// <summary>
        /// 计算器数字点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cal_report_NumClick(object sender, CalculatorArgs e)
        {
            // Nothing happens until some TextBox has raised Txt_GotFocus.
            if (txt_input != null)
            {
                int index;
                string num = e.Num;
                // A key that supplies no text is ignored for every key type, including delete.
                if (string.IsNullOrEmpty(num))
                {
                    return;
                }
                switch (e.KeyType)
                {
                    case CalculatorKeyType.Num:
                    case CalculatorKeyType.Point:
                        // Inserts the key text at the caret, replacing any selected text. Example:
                        // Text "1234", SelectionStart 1, selection "23", key "5" gives "154".
                        index = txt_input.SelectionStart;
                        txt_input.Text = txt_input.Text.Substring(0, index) + num + txt_input.Text.Substring(index + txt_input.SelectedText.Length);
                        // The "00" key inserts two characters, so the caret advances by two; other
                        // number and point keys insert one.
                        if (num == "00")
                        {
                            index += 2;
                        }
                        else
                        {
                            index++;
                        }
                        // Focus is handed back to the text box, and Select(index, 0) leaves the
                        // caret just after the inserted text with nothing selected.
                        txt_input.Focus();
                        txt_input.Select(index, 0);
                        break;
                    // Works as a backspace despite its name: it removes the selection if there is
                    // one, otherwise the single character before the caret.
                    case CalculatorKeyType.DeleteAll:
                        index = txt_input.SelectionStart;
                        // With a selection, deletion starts at SelectionStart; without one it
                        // starts one character earlier. Example: "154" with the caret at 2 and no
                        // selection gives selectIndex 1, text "14" and the caret at 1.
                        int selectIndex = txt_input.SelectedText.Length > 0 ? index : index - 1;
                        // At position 0 with no selection there is nothing before the caret, so
                        // the edit is skipped and selectIndex -1 never reaches Substring.
                        if (index != 0 || txt_input.SelectedText.Length > 0)
                        {
                            txt_input.Text = txt_input.Text.Substring(0, selectIndex) + txt_input.Text.Substring(index + txt_input.SelectedText.Length);
                            txt_input.Focus();
                            txt_input.Select(selectIndex, 0);
                        }
                        break;
                    // Any other key type leaves the text unchanged.
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Puts every report filter back to its default: text inputs blanked, the calendar hidden,
        /// dates re-initialised and each option panel set to its "all" choice. Each panel marks its
        /// "all" option in its own way: Tag "0", a Tag converting to -1 or 0, an empty Tag, or a
        /// Tag or Content equal to str_All. A new panel must follow whichever convention its own
        /// controls use.
        /// </summary>
        private void lbl_clear_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            txt_billno.Text = "";
            txt_tableno.Text = "";
            txt_vipno.Text = "";
            txt_cpxsDishes.Text = "";
            txt_tcmxDishes.Text = "";
            txt_zcmxDishes.Text = "";
            txthycz_cardno.Text = "";
            txtdjbg_cardno.Text = "";
            // Focus is moved to txt_focus before resetting, so no input box keeps focus after the
            // clear.
            txt_focus.Focus();
            cld_timeStart.Visibility = Visibility.Collapsed;
            // The date range is reset through InitDateTimeToday after the calendar is hidden.
            InitDateTimeToday();
            //菜品销售明细查询清空
            foreach (var child in wp_cpxsbl.Children)
            {
                if (child is CheckBox)
                {
                    CheckBox checkBox = child as CheckBox;
                    // Tag.ToString() is called on every CheckBox in the panel, so each one needs a
                    // Tag set.
                    if (checkBox.Tag.ToString() == "0")  //全部比例
                    {
                        // Setting IsChecked raises Checked or Unchecked, so handlers attached to
                        // these boxes run as the reset proceeds.
                        checkBox.IsChecked = true;
                    }
                    else
                    {
                        checkBox.IsChecked = false;
                    }
                }
            }
            foreach (var child in wp_cpxsdept.Children)
            {
                if (child is CheckBox)
                {
                    CheckBox checkBox = child as CheckBox;
                    if (checkBox.Tag.ToString() == "0") //全部类型
                    {
                        checkBox.IsChecked = true;
                    }
                    else
                    {
                        checkBox.IsChecked = false;
                    }
                }
            }
            foreach (var child in wp_billsoure.Children)
            {
                if (child is RadioButton)
                {
                    RadioButton checkBox = child as RadioButton;
                    // Convert.ToInt32 accepts a Tag that is a number or numeric text, so "-1" and
                    // -1 both select the "all sources" option.
                    if (System.Convert.ToInt32(checkBox.Tag) == -1) //全部单
                    {
                        checkBox.IsChecked = true;
                    }
                    else
                    {
                        checkBox.IsChecked = false;
                    }
                }
                // Reset to -1, the same value the "all" radio carries in its Tag. It is assigned
                // on every pass of the loop, with the same result each time.
                billSourseType = -1;
            }
            foreach (var child in wp_payment.Children)
            {
                if (child is CheckBox)
                {
                    CheckBox checkBox = child as CheckBox;
                    if (checkBox.Tag.ToString() == "0") //全部类型
                    {
                        checkBox.IsChecked = true;
                    }
                    else
                    {
                        checkBox.IsChecked = false;
                    }
                }
            }
            foreach (var child in wp_secondType.Children)
            {
                if (child is CheckBox)
                {
                    var kk = child as CheckBox;
                    // This group is matched by Content text, the same rule cb_secondType_Checked
                    // uses, so the Checked and Unchecked events raised here follow the same "All"
                    // logic.
                    if (kk.Content.ToString().Equals(Application.Current.TryFindResource("str_All").ToString())) //全部
                    {
                        kk.IsChecked = true;
                    }
                    else
                    {
                        kk.IsChecked = false;
                    }
                }
            }
            //退菜统计单统计清空
            foreach (var child in wp_tcreason.Children)
            {
                if (child is RadioButton)
                {
                    RadioButton checkBox = child as RadioButton;
                    // Here the Tag itself, not the Content, holds the str_All text.
                    if (checkBox.Tag.ToString().Equals(Application.Current.TryFindResource("str_All").ToString())) //全部
                    {
                        checkBox.IsChecked = true;
                    }
                    else
                    {
                        checkBox.IsChecked = false;
                    }
                }
            }
            foreach (var child in wp_tctjep.Children)
            {
                if (child is RadioButton)
                {
                    RadioButton checkBox = child as RadioButton;
                    // An empty-string Tag marks the "all" option in this panel.
                    if (checkBox.Tag.ToString() == "") //全部
                    {
                        checkBox.IsChecked = true;
                    }
                    else
                    {
                        checkBox.IsChecked = false;
                    }
                }
            }
            foreach (var child in wp_topType.Children)
            {
                if (child is CheckBox)
                {
                    CheckBox checkBox = child as CheckBox;
                    // The top-type "all" box is marked by an empty Tag, unlike the second-type
                    // group, which is matched by its text.
                    if (checkBox.Tag.ToString() == "") //全部
                    {
                        checkBox.IsChecked = true;
                    }
                    else
                    {
                        checkBox.IsChecked = false;
                    }
                }
            }
            //营业日报统计清空
            foreach (var child in wp_yyrbbl.Children)
            {
                if (child is CheckBox)
                {
                    CheckBox checkBox = child as CheckBox;
                    // Tag "0" marks the "all" option for this daily-report group.
                    if (checkBox.Tag.ToString() == "0") //全部比例
                    {
                        checkBox.IsChecked = true;
                    }
                    else
                    {
                        checkBox.IsChecked = false;
                    }
                }
            }
            foreach (var child in wp_yyrbpt.Children)
            {
                if (child is CheckBox)
                {
                    CheckBox checkBox = child as CheckBox;
                    if (checkBox.Tag.ToString() == "0") //全部
                    {
                        checkBox.IsChecked = true;
                    }
                    else
                    {
                        checkBox.IsChecked = false;
                    }
                }
            }
            foreach (var child in wp_yyrbct.Children)
            {
                if (child is CheckBox)
                {
                    CheckBox checkBox = child as CheckBox;
                    if (checkBox.Tag.ToString() == "0") //全部
                    {
                        checkBox.IsChecked = true;
                    }
                    else
                    {
                        checkBox.IsChecked = false;
                    }
                }
            }
            //菜品销售统计清空
            foreach (var child in wp_cpxspt.Children)
            {
                if (child is CheckBox)
                {
                    CheckBox checkBox = child as CheckBox;
                    // Tag "0" again marks the "all" choice for this dish-sales group.
                    if (checkBox.Tag.ToString() == "0") //全部类型
                    {
                        checkBox.IsChecked = true;
                    }
                    else
                    {
                        checkBox.IsChecked = false;
                    }
                }
            }
            foreach (var child in wp_cpxsct.Children)
            {
                if (child is CheckBox)
                {
                    CheckBox checkBox = child as CheckBox;
                    if (checkBox.Tag.ToString() == "0") //全部类型
                    {
                        checkBox.IsChecked = true;
                    }
                    else
                    {
                        checkBox.IsChecked = false;
                    }
                }
            }
            //赠菜统计单统计清空
            foreach (var child in wp_zcreason.Children)
            {
                if (child is RadioButton)
                {
                    RadioButton checkBox = child as RadioButton;
                    // Same Tag-equals-str_All rule as the return-reason panel.
                    if (checkBox.Tag.ToString().Equals(Application.Current.TryFindResource("str_All").ToString())) //全部
                    {
                        checkBox.IsChecked = true;
                    }
                    else
                    {
                        checkBox.IsChecked = false;
                    }
                }
            }
            foreach (var child in wp_zctjep.Children)
            {
                if (child is RadioButton)
                {
                    RadioButton checkBox = child as RadioButton;
                    if (checkBox.Tag.ToString() == "") //全部
                    {
                        checkBox.IsChecked = true;
                    }
                    else
                    {
                        checkBox.IsChecked = false;
                    }
                }
            }
            foreach (var child in wp_zdcxbl.Children)
            {
                if (child is CheckBox)
                {
                    var kk = child as CheckBox;
                    // This group is matched by Content text against str_All.
                    if (kk.Content.ToString().Equals(Application.Current.TryFindResource("str_All").ToString())) //全部
                    {
                        kk.IsChecked = true;
                    }
                    else
                    {
                        kk.IsChecked = false;
                    }
                }
            }
            //做法销售明细查询
            foreach (var child in wp_Practice.Children)
            {
                if (child is CheckBox)
                {
                    CheckBox checkBox = child as CheckBox;
                    // Tag 0, compared numerically through Convert.ToInt32, marks the "all" option.
                    if (System.Convert.ToInt32(checkBox.Tag) == 0)  //全部做法
                    {
                        checkBox.IsChecked = true;
                    }
                    else
                    {
                        checkBox.IsChecked = false;
                    }
                }
            }
            //账单流水统计清空-----------------------------------
            foreach (var child in wp_businesstype.Children)
            {
                if (child is RadioButton)
                {
                    RadioButton checkBox = child as RadioButton;
                    // Each of these three business-type panels uses -1 in its Tag for "all",
                    // compared numerically.
                    if (System.Convert.ToInt32(checkBox.Tag) == -1) //全部类型单
                    {
                        checkBox.IsChecked = true;
                    }
                    else
                    {
                        checkBox.IsChecked = false;
                    }
                }
            }
            foreach (var child in wp_cpxsbusinesstype.Children)
            {
                if (child is RadioButton)
                {
                    RadioButton checkBox = child as RadioButton;
                    if (System.Convert.ToInt32(checkBox.Tag) == -1) //全部类型单
                    {
                        checkBox.IsChecked = true;
                    }
                    else
                    {
                        checkBox.IsChecked = false;
                    }
                }
            }
            foreach (var child in wp_yyrbbusinesstype.Children)
            {
                if (child is RadioButton)
                {
                    RadioButton checkBox = child as RadioButton;
                    if (System.Convert.ToInt32(checkBox.Tag) == -1) //全部类型单
                    {
                        checkBox.IsChecked = true;
                    }
                    else
                    {
                        checkBox.IsChecked = false;
                    }
                }
            }
            //会员充值统计、冲账统计清空
            foreach (var child in wp_rechargeType.Children)
            {
                if (child is RadioButton)
                {
                    RadioButton checkBox = child as RadioButton;
                    // Tag "0" is the default choice in this group, so the clear selects it.
                    if (checkBox.Tag.ToString() == "0")  //查询日期
                    {
                        checkBox.IsChecked = true;
                    }
                    else
                    {
                        checkBox.IsChecked = false;
                    }
                }
            }
            foreach (var child in wp_hyczpayment.Children)
            {
                if (child is CheckBox)
                {
                    CheckBox checkBox = child as CheckBox;
                    // An empty Tag marks "all" among these payment boxes, while the neighbouring
                    // payment group is matched by Content text.
                    if (checkBox.Tag.ToString() == "") //全部
                    {
                        checkBox.IsChecked = true;
                    }
                    else
                    {
                        checkBox.IsChecked = false;
                    }
                }
            }
            foreach (var child in wp_djbgpayment.Children)
            {
                if (child is CheckBox)
                {
                    var kk = child as CheckBox;
                    if (kk.Content.ToString().Equals(Application.Current.TryFindResource("str_All").ToString())) //全部
                    {
                        kk.IsChecked = true;
                    }
                    else
                    {
                        kk.IsChecked = false;
                    }
                }
            }
            foreach (var child in wp_dyrzPrint.Children)
            {
                if (child is RadioButton)
                {
                    RadioButton checkBox = child as RadioButton;
                    // An empty Tag selects the "all" option for these print settings.
                    if (checkBox.Tag.ToString() == "") //全部方案
                    {
                        checkBox.IsChecked = true;
                    }
                    else
                    {
                        checkBox.IsChecked = false;
                    }
                }
            }

            foreach (var child in wp_dyrzDocumentType.Children)
            {
                if (child is RadioButton)
                {
                    RadioButton checkBox = child as RadioButton;
                    if (checkBox.Tag.ToString() == "") //全部类型
                    {
                        checkBox.IsChecked = true;
                    }
                    else
                    {
                        checkBox.IsChecked = false;
                    }
                }
            }
            foreach (var child in wp_hyczczy.Children)
            {
                if (child is RadioButton)
                {
                    RadioButton checkBox = child as RadioButton;
                    // Operator panels use an empty Tag for "all".
                    if (checkBox.Tag.ToString() == "") //全部类型
                    {
                        checkBox.IsChecked = true;
                    }
                    else
                    {
                        checkBox.IsChecked = false;
                    }
                }
            }
            foreach (var child in wp_djbgczy.Children)
            {
                if (child is RadioButton)
                {
                    RadioButton checkBox = child as RadioButton;
                    if (checkBox.Tag.ToString() == "") //全部类型
                    {
                        checkBox.IsChecked = true;
                    }
                    else
                    {
                        checkBox.IsChecked = false;
                    }
                }
            }
            // InitCpsdxs runs last, after every panel has been reset.
            InitCpsdxs();
        }
    }
}
