/*
 * Shows one ordered dish as a row in a list of dishes to send back, letting the user tick it and
 * enter how many units to return, and for weighed dishes how much weight. The constructor stores
 * the BackDishesClass, makes it the DataContext and sets up the quantity and weight boxes from its
 * flags. Ticking the image flips gxflg, copies the new state into Tag and raises OnHaveReceData
 * with 1 or 0. Text-change handlers check each edit against the number format, the integer rules
 * for package and topping dishes, and the ordered amount. Edits that fail are reset or trimmed.
 * Focus handlers make the first click or touch on the quantity box select its whole content.
 */
using PelvaVia.Catering.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using PelvaVia.Catering.Commons;

namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// BackDishesControl.xaml 的交互逻辑
    /// </summary>
    public partial class BackDishesControl : UserControl
    {
        /// <summary>
        /// Carries the new tick state to subscribers: 1 after the row is ticked, 0 after it is
        /// unticked.
        /// </summary>
        public delegate void OnHaveReceDataDelegate(int values);
        public event OnHaveReceDataDelegate OnHaveReceData;
        /// <summary>
        /// Current tick state, 0 or 1. imgGx_MouseDown reads it to pick the image to show and the
        /// value to raise, then flips it.
        /// </summary>
        private int gxflg = 0;
        /// <summary>
        /// 可退菜对象
        /// </summary>
        public BackDishesClass backDishesClass;

        /// <summary>
        /// Keeps the object for the text handlers, which read packageflag, toppings and
        /// dishesCountCz from it, and then applies its flags to the controls.
        /// </summary>
        public BackDishesControl(BackDishesClass backdishescls)
        {
            InitializeComponent();
            backDishesClass = backdishescls;
            this.Retreatdishes_Load(backdishescls);
        }

        /// <summary>
        /// 退菜依赖项
        /// </summary>
        /// <param name="backdishescls"></param>
        public void Retreatdishes_Load(BackDishesClass backdishescls)
        {
            // A null object leaves the controls and Tag as the markup set them.
            if (backdishescls != null)
            {
                this.DataContext = backdishescls;
                // When both flags are set, the quantity is fixed. The box is made read-only,
                // disabled and borderless, and its input and focus handlers are detached, so
                // neither clicks nor typing can change it.
                if (backdishescls.AlreadydishesFuFlag && backdishescls.packageflag == 1)
                {
                    this.txtbTcCount.IsReadOnly = true;
                    this.txtbTcCount.IsEnabled = false;
                    this.txtbTcCount.BorderThickness = new Thickness(0, 0, 0, 0);
                    this.txtbTcCount.PreviewMouseDown -= txtbTcCount_PreviewMouseDown;
                    this.txtbTcCount.GotFocus -= new RoutedEventHandler(txtbTcCount_GotFocus);
                    this.txtbTcCount.LostFocus -= txtbTcCount_LostFocus;
                    this.txtbTcCount.TextChanged -= new TextChangedEventHandler(txtbTcCount_TextChanged);
                    this.txtbTcCount.PreviewTextInput -= new TextCompositionEventHandler(txtbTcCount_PreviewTextInput);
                    this.txtbTcCount.TouchDown -= TxtbTcCount_TouchDown;
                }
                else
                {
                    // Otherwise the box stays editable, and the bottom border marks it as an input
                    // field.
                    this.txtbTcCount.IsReadOnly = false;
                    this.txtbTcCount.BorderThickness = new Thickness(0, 0, 0, 1);
                }
                // The weight box and its unit are only made visible here. When isnoweighing is not
                // 1, they keep the visibility set in markup.
                if (backdishescls.isnoweighing == 1)
                {
                    txtbTcCountCz.Visibility = Visibility.Visible;
                    txtbunitCz.Visibility = Visibility.Visible;
                }
                // The row whose name equals the str_Fullorderwithdraw resource hides its
                // ordered-count label.
                if (backdishescls.dishesName == System.Windows.Application.Current.TryFindResource("str_Fullorderwithdraw").ToString())
                {
                    txtbCount.Visibility = Visibility.Hidden;
                }
                // Tag starts at 0, matching gxflg, so a freshly loaded row reads as unticked.
                this.Tag = 0;
            }
        }

        /// <summary>
        /// A null e is tolerated, so the method can also be called directly to toggle the row.
        /// </summary>
        public void imgGx_MouseDown(object sender, RoutedEventArgs e)
        {
            // Marking the event handled keeps the press from also reaching the parent.
            if (e != null) e.Handled = true;
            // The switch shows the image and Tag for the new state: 0 becomes ticked (gxon, Tag 1)
            // and 1 becomes unticked (gxoff, Tag 0).
            switch (gxflg)
            {
                case 0:
                    BitmapImage bi = new BitmapImage(new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/gxon.png", UriKind.Absolute));
                    imgGx.Source = bi;
                    this.Tag = 1;
                    break;
                case 1:
                    BitmapImage bi1 = new BitmapImage(new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/gxoff.png", UriKind.Absolute));
                    imgGx.Source = bi1;
                    this.Tag = 0;
                    break;
            }

            // The event value always matches the new Tag. Going from 0 raises 1, and going from 1
            // raises 0.
            if (gxflg == 1)
            {
                if (this.OnHaveReceData != null)
                    this.OnHaveReceData(0);
                gxflg = 0;
            }
            else if (gxflg == 0)
            {
                if (this.OnHaveReceData != null)
                    this.OnHaveReceData(1);
                gxflg = 1;
            }

        }

        /// <summary>
        /// Assigning Text inside this handler raises TextChanged again, so every reset or trimmed
        /// value passes through these checks once more.
        /// </summary>
        private void txtbTcCount_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(this.txtbTcCount.Text.ToString().Trim()))
            {
                // Text that fails Patterns.IsNumber is replaced by the ordered count shown in
                // txtbCount.
                if (!Patterns.IsNumber(this.txtbTcCount.Text.ToString().Trim()))
                {
                    new MsgBox(System.Windows.Application.Current.TryFindResource("str_Systemnote").ToString(), System.Windows.Application.Current.TryFindResource("str_Pleaseenterthecorrectformat").ToString(), MsgBoxButton.OK) { Topmost = true, ShowInTaskbar = false }.ShowDialog();
                    this.txtbTcCount.Text = txtbCount.Content.ToString();
                    return;
                }
                else if (!IS_MONEY(this.txtbTcCount.Text.ToString().Trim()))
                {
                    string trimmedCount = this.txtbTcCount.Text.ToString().Trim();
                    txtbTcCount.Text = trimmedCount.Remove(Math.Max(trimmedCount.Length - 1, 0));
                    //光标定位在最右侧
                    txtbTcCount.Select(this.txtbTcCount.Text.Length, 0);
                    return;
                }
                else
                {
                    if (backDishesClass != null)
                    {
                        // Package dishes can only be returned in whole units.
                        if (backDishesClass.packageflag == 1 && !Patterns.IsInt(this.txtbTcCount.Text.ToString().Trim()))
                        {
                            new MsgBox(System.Windows.Application.Current.TryFindResource("str_Systemnote").ToString(), System.Windows.Application.Current.TryFindResource("str_Thenumberofwithdrawalsmustbeaninteger").ToString(), MsgBoxButton.OK) { Topmost = true, ShowInTaskbar = false }.ShowDialog();
                            this.txtbTcCount.Text = txtbCount.Content.ToString();
                            return;
                        }
                        else if (backDishesClass.toppings.Count > 0 && !Patterns.IsInt(this.txtbTcCount.Text.ToString().Trim()) && this.txtbTcCount.Text.Length >= 1)
                        {
                            new MsgBox(System.Windows.Application.Current.TryFindResource("str_Systemnote").ToString(), System.Windows.Application.Current.TryFindResource("str_NoDecimalInputIsAllowedForDishesWithIngredient").ToString(), MsgBoxButton.OK) { Topmost = true, ShowInTaskbar = false }.ShowDialog();
                            this.txtbTcCount.Text = txtbCount.Content.ToString();
                            return;
                        }
                    }
                }
            }
            // The final check runs even for empty text and skips "" and a lone "." so
            // Convert.ToDecimal is not called on them. For example, with 3 ordered, typing "5"
            // moves focus to txt_focuspwd, shows the message and restores "3".
            if (this.txtbTcCount.Text != "." && this.txtbTcCount.Text != "" && Patterns.IsNumber(this.txtbTcCount.Text.ToString().Trim()) && Convert.ToDecimal(this.txtbTcCount.Text) > Convert.ToDecimal(txtbCount.Content))
            {
                this.txt_focuspwd.Focus();
                new MsgBox(System.Windows.Application.Current.TryFindResource("str_Systemnote").ToString(), System.Windows.Application.Current.TryFindResource("str_Thenumberofwithdrawalsismorethanthenumberofordereddishes").ToString(), MsgBoxButton.OK) { Topmost = true, ShowInTaskbar = false }.ShowDialog();
                this.txtbTcCount.Text = txtbCount.Content.ToString();
                return;
            }
        }

        /// <summary>
        /// 金额输入格式<=2位小数
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IS_MONEY(string str)
        {
            // The integer part is 0 or one to ten digits with no leading zero. An optional point
            // takes up to two decimals. "12." matches, so a trailing point can be typed before its
            // decimals.
            return System.Text.RegularExpressions.Regex.IsMatch(str, "^((0|[1-9][0-9]{0,9})(\\.[0-9]{0,2})?)$");
        }
        /// <summary>
        /// 金额输入格式<=3位小数
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IS_MONEY3(string str)
        {
            // Same shape as IS_MONEY but allows up to three decimals. It is used for weights.
            return System.Text.RegularExpressions.Regex.IsMatch(str, "^((0|[1-9][0-9]{0,9})(\\.[0-9]{0,3})?)$");
        }

        /// <summary>
        /// Each typed chunk that fails Patterns.IsNumber is blocked before it reaches the box:
        /// e.Handled stops the insertion after the message.
        /// </summary>
        private void txtbTcCount_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!Patterns.IsNumber(e.Text))
            {
                new MsgBox(System.Windows.Application.Current.TryFindResource("str_Systemnote").ToString(), System.Windows.Application.Current.TryFindResource("str_Pleaseenterthecorrectformat").ToString(), MsgBoxButton.OK) { Topmost = true, ShowInTaskbar = false }.ShowDialog();
                e.Handled = true;
                return;
            }
        }

        private void txtbTcCountCz_TextChanged(object sender, TextChangedEventArgs e)
        {
            // An emptied weight box becomes "0". Selecting all lets the next keystroke replace
            // that zero instead of appending to it.
            if (txtbTcCountCz.Text == "")
            {
                txtbTcCountCz.Text = "0";
                txtbTcCountCz.SelectAll();
            }
            if (this.txtbTcCountCz.Text != "." && this.txtbTcCountCz.Text != "" && Patterns.IsNumber(this.txtbTcCountCz.Text.ToString().Trim()))
            {
                // More than three decimals drops the last character, as with the quantity box. For
                // example, "0.1255" becomes "0.125".
                if (!IS_MONEY3(this.txtbTcCountCz.Text.ToString().Trim()))
                {
                    string trimmedWeight = this.txtbTcCountCz.Text.ToString().Trim();
                    txtbTcCountCz.Text = trimmedWeight.Remove(Math.Max(trimmedWeight.Length - 1, 0));
                    //光标定位在最右侧
                    txtbTcCountCz.Select(this.txtbTcCountCz.Text.Length, 0);
                    return;
                }
                else if (Convert.ToDecimal(this.txtbTcCountCz.Text) > Convert.ToDecimal(backDishesClass.dishesCountCz))
                {
                    this.txt_focuspwd.Focus();
                    new MsgBox(System.Windows.Application.Current.TryFindResource("str_Systemnote").ToString(), System.Windows.Application.Current.TryFindResource("str_Theweightofthewithdrawalismorethantheweightoftheordered").ToString(), MsgBoxButton.OK) { Topmost = true, ShowInTaskbar = false }.ShowDialog();
                    this.txtbTcCountCz.Text = backDishesClass.dishesCountCz.ToString();
                    return;
                }
                else if (!string.IsNullOrEmpty(this.txtbTcCountCz.Text.ToString().Trim()) && !Patterns.IsNumber(this.txtbTcCountCz.Text.ToString().Trim()))
                {
                    new MsgBox(System.Windows.Application.Current.TryFindResource("str_Systemnote").ToString(), System.Windows.Application.Current.TryFindResource("str_Pleaseenterthecorrectformat").ToString(), MsgBoxButton.OK) { Topmost = true, ShowInTaskbar = false }.ShowDialog();
                    this.txtbTcCountCz.Text = backDishesClass.dishesCountCz.ToString();
                    return;
                }
                else if (this.txtbTcCountCz.Text != "" && Patterns.IsNumber(this.txtbTcCountCz.Text.ToString().Trim()) && Convert.ToDecimal(this.txtbTcCountCz.Text) > Convert.ToDecimal(backDishesClass.dishesCountCz))
                {
                    this.txt_focuspwd.Focus();
                    new MsgBox(System.Windows.Application.Current.TryFindResource("str_Systemnote").ToString(), System.Windows.Application.Current.TryFindResource("str_Theweightofthewithdrawalismorethantheweightoftheordered").ToString(), MsgBoxButton.OK) { Topmost = true, ShowInTaskbar = false }.ShowDialog();
                    this.txtbTcCountCz.Text = backDishesClass.dishesCountCz.ToString();
                    return;
                }
            }
        }

        /// <summary>
        /// Applies the same per-keystroke block as the quantity box.
        /// </summary>
        private void txtbTcCountCz_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!Patterns.IsNumber(e.Text))
            {
                new MsgBox(System.Windows.Application.Current.TryFindResource("str_Systemnote").ToString(), System.Windows.Application.Current.TryFindResource("str_Pleaseenterthecorrectformat").ToString(), MsgBoxButton.OK) { Topmost = true, ShowInTaskbar = false }.ShowDialog();
                if (e != null) e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// Handling the press stops the default caret placement, so the click only gives focus, and
        /// GotFocus then selects everything.
        /// </summary>
        private void txtbTcCount_PreviewMouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            var textbox = sender as TextBox;
            textbox.Focus();
        }

        private void txtbTcCount_GotFocus(object sender, RoutedEventArgs e)
        {
            var textbox = sender as TextBox;
            textbox.SelectAll();
            // While the box has focus, this handler is detached, so later clicks place the caret
            // normally.
            textbox.PreviewMouseDown -= txtbTcCount_PreviewMouseDown;
        }

        private void txtbTcCount_LostFocus(object sender, RoutedEventArgs e)
        {
            var textbox = sender as TextBox;
            // Reattaching on focus loss restores the select-all behaviour for the next first
            // click.
            textbox.PreviewMouseDown += txtbTcCount_PreviewMouseDown;
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Drops the references to the data object and the named elements when the control is
            // unloaded. Any exception during this is swallowed.
            try
            {
                this.backDishesClass = null;
                this.cbo_useep = null;
                this.imgGx = null;
                this.txtbCount = null;
                this.txtbName = null;
                this.txtbNamexx = null;
                this.txtbTcCount = null;
                this.txtbTcCountCz = null;
                this.txtbunit = null;
                this.txtbunitCz = null;
                this.txt_focuspwd = null;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A touch gives the quantity box focus, which runs the GotFocus select-all.
        /// </summary>
        private void TxtbTcCount_TouchDown(object sender, TouchEventArgs e)
        {
            var textbox = sender as TextBox;
            textbox.Focus();
        }

        /// <summary>
        /// A touch gives the weight box focus.
        /// </summary>
        private void TxtbTcCountCz_TouchDown(object sender, TouchEventArgs e)
        {
            var textbox = sender as TextBox;
            textbox.Focus();
        }
    }
}
