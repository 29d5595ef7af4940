/*
 * Shows one ordered dish for handing out: its name, ordered count and unit, an editable out count
 * and, for weighed dishes, an editable weight. The constructor keeps the dish record and fills the
 * fields through DishOut_Load. The TextChanged handlers check each edit against that record and
 * reset the box when an edit breaks a rule. The control's Tag holds a 0/1 checked state that
 * imgGx_MouseDown flips. The mouse and focus handlers work as a set so that each new entry into
 * the out-count box selects its whole text.
 */
using PelvaVia.Catering.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// DishOutControl.xaml 的交互逻辑
    /// </summary>
    public partial class DishOutControl : UserControl
    {
        /// <summary>
        /// Kept for the validation handlers, which read toppings and dishesCountCz from it after
        /// loading.
        /// </summary>
        public BackDishesClass backDishesClass;
        public DishOutControl(BackDishesClass backdishescls)
        {
            InitializeComponent();
            backDishesClass = backdishescls;
            DishOut_Load(backdishescls);
        }


        /// <summary>
        /// A null record leaves every field and the Tag untouched.
        /// </summary>
        public void DishOut_Load(BackDishesClass backdishescls)
        {
            if (backdishescls != null)
            {
                this.txtbName.Text = backdishescls.dishesName;
                txtbCount.Text = backdishescls.dishesCount.ToString();
                txtbunit.Text = backdishescls.dishesUnit;
                // The out count starts equal to the ordered count, which is also the upper limit
                // the text check enforces.
                this.txtbOutCount.Text = backdishescls.dishesCount.ToString();
                // Package items (packageflag 1) get a fixed out count: the box is disabled and
                // borderless, and its edit handlers are detached so no select-all or validation
                // runs on it.
                if (backdishescls.packageflag == 1)
                {
                    txtbOutCount.IsReadOnly = true;
                    txtbOutCount.IsEnabled = false;
                    txtbOutCount.BorderThickness = new Thickness(0, 0, 0, 0);
                    txtbOutCount.PreviewMouseDown -= new MouseButtonEventHandler(txtbTcCount_PreviewMouseDown);
                    txtbOutCount.GotFocus -= new RoutedEventHandler(txtbTcCount_GotFocus);
                    txtbOutCount.LostFocus -= new RoutedEventHandler(txtbTcCount_LostFocus);
                    txtbOutCount.TextChanged -= new TextChangedEventHandler(txtbTcCount_TextChanged);
                    txtbOutCount.PreviewTextInput -= new TextCompositionEventHandler(txtbTcCount_PreviewTextInput);
                }
                else
                {
                    txtbOutCount.IsReadOnly = false;
                     txtbOutCount.BorderThickness = new Thickness(0, 0, 0, 1);
                }
                // The weight field is filled in every case, but it and its unit are only shown
                // when isnoweighing is 1.
                this.txtbOutCountCz.Text = backdishescls.dishesCountCz.ToString();
                if (backdishescls.isnoweighing == 1)
                {
                    txtbOutCountCz.Visibility = Visibility.Visible;
                    txtbunitCz.Visibility = Visibility.Visible;
                }
                else
                {
                    txtbOutCountCz.Visibility = Visibility.Hidden;
                    txtbunitCz.Visibility = Visibility.Hidden;
                }
                // Starts the check state at 0 (off) for imgGx_MouseDown to toggle.
                this.Tag = 0;
            }
        }

        /// <summary>
        /// Flips Tag between 0 and 1 and swaps the image to match. Tag is stored as an int, so it
        /// is compared through ToString. Any other value changes nothing.
        /// </summary>
        public void imgGx_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            switch (this.Tag.ToString())
            {
                case "0":
                    {
                        BitmapImage bi = new BitmapImage(new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/gxon.png"));
                        imgGx.Source = bi;
                        this.Tag = 1;
                        break;
                    }
                case "1":
                    {
                        BitmapImage bi = new BitmapImage(new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/gxoff.png"));
                        imgGx.Source = bi;
                        this.Tag = 0;
                        break;
                    }
            }
        }

        private void txtbTcCount_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Checks run in order: dishes with toppings must have a whole number, then the text
            // must be numeric, then it must fit IS_MONEY. The first two failures reset the box to
            // the ordered count.
            if (!string.IsNullOrEmpty(txtbOutCount.Text.ToString().Trim()))
            {
                if (backDishesClass != null && backDishesClass.toppings.Count > 0 && !PelvaVia.Catering.Commons.Patterns.IsInt(txtbOutCount.Text.ToString().Trim()))
                {
                    new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_NoDecimalInputIsAllowedForDishesWithIngredient").ToString(), MsgBoxButton.OK) { Topmost = true, ShowInTaskbar = false }.ShowDialog();
                    txtbOutCount.Text = txtbCount.Text;
                    return;
                }
                else if (!PelvaVia.Catering.Commons.Patterns.IsNumber(txtbOutCount.Text.ToString().Trim()))
                {
                    new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_Pleaseenterthecorrectformat").ToString(), MsgBoxButton.OK) { Topmost = true, ShowInTaskbar = false }.ShowDialog();
                    txtbOutCount.Text = txtbCount.Text;
                    return;
                }
                // An extra digit is trimmed instead of rejected. For example, "1.234" becomes
                // "1.23" and the caret moves to the end. Setting Text raises this handler again on
                // the shorter value.
                if (!IS_MONEY(txtbOutCount.Text.ToString().Trim()))
                {
                    txtbOutCount.Text = txtbOutCount.Text.ToString().Trim().Remove(Math.Max(txtbOutCount.Text.Trim().Length - 1, 0));
                    txtbOutCount.Select(txtbOutCount.Text.Length, 0);
                    return;
                }
            }

            // A lone "." or an empty box is skipped because Convert.ToDecimal cannot parse it.
            if (txtbOutCount.Text != "." && txtbOutCount.Text != "")
            {
                // Example: ordered count 3, typed 5. 5 > 3, so focus leaves the box, the message
                // is shown and the text goes back to "3".
                if (PelvaVia.Catering.Commons.Patterns.IsNumber(txtbOutCount.Text.ToString().Trim())
                && Convert.ToDecimal(txtbOutCount.Text) > Convert.ToDecimal(txtbCount.Text))
                {
                    this.txt_focuspwd.Focus();
                    new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_Thenumberoftransfersisgreaterthanthenumberoforders").ToString(), MsgBoxButton.OK) { Topmost = true, ShowInTaskbar = false }.ShowDialog();
                    txtbOutCount.Text = txtbCount.Text;
                    return;
                }
            }
        }

        /// <summary>
        /// 验证货币格式
        /// </summary>
        /// <param name="str">货币字符串</param>
        /// <returns>符合格式返回true，不符合返回false</returns>
        public static bool IS_MONEY(string str)
        {
            // Matches "0" or one to ten digits with no leading zero, plus an optional point with
            // up to two decimals. "12." matches, so typing a decimal point is not undone, while
            // "01" and "1.234" fail.
            return System.Text.RegularExpressions.Regex.IsMatch(str, @"^((0|[1-9][0-9]{0,9})(\.[0-9]{0,2})?)$");
        }

        public static bool IS_MONEY3(string str)
        {
            // Same pattern as IS_MONEY but allows up to three decimals, used for the weight field.
            return System.Text.RegularExpressions.Regex.IsMatch(str, @"^((0|[1-9][0-9]{0,9})(\.[0-9]{0,3})?)$");
        }

        /// <summary>
        /// Marking the event handled stops the typed text from reaching the box at all, before
        /// TextChanged runs.
        /// </summary>
        private void txtbTcCount_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!PelvaVia.Catering.Commons.Patterns.IsNumber(e.Text))
            {
                new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_Pleaseenterthecorrectformat").ToString(), MsgBoxButton.OK) { Topmost = true, ShowInTaskbar = false }.ShowDialog();
                e.Handled = true;
            }
        }


        private void txtbTcCountCz_TextChanged(object sender, TextChangedEventArgs e)
        {
            // An emptied weight box is refilled with "0" and selected, so the next keystroke
            // replaces it. The assignment raises this handler again with "0".
            if (txtbOutCountCz.Text == "")
            {
                txtbOutCountCz.Text = "0";
                txtbOutCountCz.SelectAll();
            }

            if (txtbOutCountCz.Text != "." && txtbOutCountCz.Text != ""
                && PelvaVia.Catering.Commons.Patterns.IsNumber(txtbOutCountCz.Text.ToString().Trim()))
            {
                if (!IS_MONEY3(txtbOutCountCz.Text.ToString().Trim()))
                {
                    txtbOutCountCz.Text = txtbOutCountCz.Text.ToString().Trim().Remove(Math.Max(txtbOutCountCz.Text.Trim().Length - 1, 0));
                    txtbOutCountCz.Select(txtbOutCountCz.Text.Length, 0);
                    return;
                }
                else
                {
                    // The limit is the ordered weight in the dish record. For example, with 2.5
                    // ordered, typing 3 shows the message and restores "2.5".
                    if (Convert.ToDecimal(txtbOutCountCz.Text) > Convert.ToDecimal(backDishesClass.dishesCountCz))
                    {
                        this.txt_focuspwd.Focus();
                        new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_Thetransferweightisgreaterthantheorderedweight").ToString(), MsgBoxButton.OK) { Topmost = true, ShowInTaskbar = false }.ShowDialog();
                        txtbOutCountCz.Text = backDishesClass.dishesCountCz.ToString();
                        return;
                    }
                }
            }
        }

        private void txtbTcCountCz_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!PelvaVia.Catering.Commons.Patterns.IsNumber(e.Text))
            {
                new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_Pleaseenterthecorrectformat").ToString(), MsgBoxButton.OK) { Topmost = true, ShowInTaskbar = false }.ShowDialog();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Swallows the first click and only focuses the box, so the select-all done by GotFocus is
        /// not undone by the click placing the caret.
        /// </summary>
        private void txtbTcCount_PreviewMouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            (sender as TextBox).Focus();
        }

        private void txtbTcCount_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = (sender as TextBox);
            tb.SelectAll();
            // After entry, later clicks in the box must place the caret normally, so the click
            // interceptor is removed.
            tb.PreviewMouseDown -= new MouseButtonEventHandler(txtbTcCount_PreviewMouseDown);
        }

        private void txtbTcCount_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = (sender as TextBox);
            // Re-arms the click interceptor so the next entry into the box again selects
            // everything.
            tb.PreviewMouseDown += new MouseButtonEventHandler(txtbTcCount_PreviewMouseDown);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Drops the dish record and element references when the control leaves the tree.
            try
            {
                backDishesClass = null;
                imgGx = null;
                txtbCount = null;
                txtbName = null;
                txtbNamexx = null;
                txtbOutCount = null;
                txtbOutCountCz = null;
                txtbunit = null;
                txtbunitCz = null;
                txt_focuspwd = null;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Touch input gets the same focus as a click. Any failure, such as a sender that is not a
        /// TextBox, is ignored.
        /// </summary>
        private void TxtbOutCount_TouchDown(object sender, TouchEventArgs e)
        {
            try
            {
                (sender as TextBox).Focus();
            }
            catch (Exception)
            {
            }
        }
    }
}
