/*
 * Shows one group of member coupons as a card at checkout and lets the cashier choose how many to
 * use. On load it fills the labels from the coupon model. A usable coupon also gets a count box
 * with plus and minus images and a popup numeric keypad. Every edit of the count is reduced to
 * digits, raises MemberCouponsIsUseChanged and shows the coupons left (number of coupon ids minus
 * the count). The keypad types into whichever TextBox holds keyboard focus, and the popup exists
 * only after CreateNumericKeyboard has run in the usable branch of the Loaded handler.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Commons;
using Newtonsoft.Json;
using PelvaVia.Catering.WpfControls;
using System.Windows.Controls.Primitives;


namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls
{
    /// <summary>
    /// 会员优惠券小组件.xaml 的交互逻辑
    /// </summary>
    public partial class MemberCouponControl : UserControl
    {
        /// <summary>
        /// Raised from Txt_Count_TextChanged with this control as sender and null arguments, so
        /// listeners read the count from the control itself.
        /// </summary>
        public event RoutedEventHandler MemberCouponsIsUseChanged;       
        private Popup popupNumericKeyboard;
        private TextBox focusedTextBox;
        public DishesInfo disheInfo = new DishesInfo();
        public MemberCouponModel Coupon;
        TextBox textbox;
        /// <summary>
        /// Holds the element last interacted with: img_plus after either image is clicked,
        /// txt_count after the count box gains focus or changes while a listener is attached.
        /// </summary>
        public object args = new object();
        /// <summary>
        /// Only stores the model; all labels and visibility are set later in the Loaded handler.
        /// </summary>
        public MemberCouponControl(MemberCouponModel coupons)
        { 
            InitializeComponent();
            this.Coupon = coupons;
            this.Loaded += new RoutedEventHandler(MemberCardCoupons_Loaded);
        }
        void MemberCardCoupons_Loaded(object sender, RoutedEventArgs e)
        {
            // UseableFlag 1, 2 or 3 shows an unavailability reason and skips the usable setup
            // below; any other value is treated as usable.
            switch (Coupon.UseableFlag)
            {
                case 1:
                    lbl_unusableResean.Content = Application.Current.TryFindResource("str_Unavailablereasonmutuallyexclusivewiththeselectedmarketingplan").ToString();
                    break;
                case 2:
                    lbl_unusableResean.Content = Application.Current.TryFindResource("str_UnavailablereasonThereceivableamountislessthanthecouponamount").ToString();
                    break;
                case 3:
                    lbl_unusableResean.Content = Application.Current.TryFindResource("str_UnavailablereasonTheorderdoesnotcontainthecorrespondingdish").ToString();
                    break;
                default:
                    {
                        // Repositions the info grid, hides the reason label and reveals the count
                        // controls, the only path that creates the keypad.
                        Grid.SetColumn(grd_couponinfo, 0);
                        Grid.SetColumnSpan(grd_couponinfo, 1);
                        lbl_unusableResean.Visibility = Visibility.Collapsed;
                        this.CreateNumericKeyboard();
                        grdUse.Visibility = Visibility.Visible;
                        sp_count.Visibility = Visibility.Visible;
                        this.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF"));
                        // CouponType 1 gets the red theme; type 2 gets the green theme and, when
                        // attribute is 0, a list of deductible dishes.
                        if (Coupon.CouponType == 1)
                        {
                            grd_couponinfo.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F6B9B2"));
                            img_plus.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/SettleAccountsImages/plus_red.png", UriKind.Relative));
                            img_minus.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/SettleAccountsImages/minus_red.png", UriKind.Relative));
                        }
                        else if (Coupon.CouponType == 2&&disheInfo!=null)
                        {
                            if(Coupon.MemberCoupon.attribute==0)
                            {
                                string dishname = "";
                                // Duplicates are dropped by a substring test on the accumulated
                                // text, so a name that appears inside an earlier name is also
                                // skipped: after "Milk Tea/", "Tea" is not added.
                                foreach (var item in Coupon.DisheInfos)
                                {
                                    if (!dishname.Contains(item.DisheName))
                                    {
                                        dishname = dishname + item.DisheName + "/";
                                    }
                                    
                                }
                                // Longer than 10 characters keeps the first 8 plus an ellipsis
                                // ("Rice/Noodle/" has 12, giving "Rice/Noo…"); otherwise the
                                // trailing slash is dropped, and an empty list stays empty.
                                if (dishname.Length > 10)
                                {
                                    dishname = dishname.Remove(8) + "…";
                                }
                                else if (dishname.Length > 0)
                                {
                                    dishname = dishname.Remove(dishname.Length - 1);
                                }
                                lbl_dishe.Content = string.Format(Application.Current.TryFindResource("str_Deductibledishes0").ToString(),dishname);
                            }
                            
                            grd_couponinfo.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#A9D3BD"));
                            img_plus.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/SettleAccountsImages/plus_green.png", UriKind.Relative));
                            img_minus.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/SettleAccountsImages/minus_green.png", UriKind.Relative));
                        }

                        break;
                    }

            }

            // Titles over 11 characters are cut to 11 with no ellipsis.
            if (Coupon.CouponsTitle.Length > 11)
            {
                this.lbl_couponTitle.Content = Coupon.CouponsTitle.Substring(0, 11);
            }
            else
            {
                this.lbl_couponTitle.Content = Coupon.CouponsTitle;
            }
            // An EnableAmount of 0 means no threshold; otherwise LimitType 1 reads as "every N
            // yuan" and any other type as "over N yuan", with the "0" format rounding to a whole
            // number.
            string amount = Application.Current.TryFindResource("str_Unlimitedamountofactivation").ToString();
            if (Coupon.EnableAmount != 0)
            {
                if (Coupon.LimitType == 1)
                {
                    amount = string.Format(Application.Current.TryFindResource("str_Consumptionisavailableforevery0yuan").ToString(), Coupon.EnableAmount.ToString("0"));
                }
                else
                {
                    amount = string.Format(Application.Current.TryFindResource("str_Consumptionamountover0yuanisavailable").ToString(), Coupon.EnableAmount.ToString("0"));
                }
            }
            this.lbl_amountAndTime.Content = string.Format(Application.Current.TryFindResource("str_0deadline1").ToString(), amount, Coupon.FailureTime);
            // Starts as the total number of coupon ids; Txt_Count_TextChanged later replaces it
            // with the number remaining.
            this.lbl_couponcount.Content = Coupon.CouponIds.Length;
            string mixUse = "";
            // A MaxUse of 0 means no per-purchase limit.
            if (Coupon.MaxUse == 0)
            {
                mixUse = Application.Current.TryFindResource("str_Unlimitednumberofavailablesheets").ToString();
            }
            else
            {
                mixUse = string.Format(Application.Current.TryFindResource("str_Upto0sheetsperpurchase").ToString(), Coupon.MaxUse);
            }
            this.lbl_maxCount.Content = mixUse;
            // mixUseValue 0 to 3 choose the combination rule text; any other value leaves the
            // label empty.
            switch (Coupon.mixUseValue)
            {
                case 0:
                    lbl_mixFlag.Content = Application.Current.TryFindResource("str_Canbeusedwithothercoupons").ToString();
                    break;
                case 1:
                    lbl_mixFlag.Content = Application.Current.TryFindResource("str_Cannotbeusedwithothercoupons").ToString();
                    break;
                case 2:
                    lbl_mixFlag.Content = Application.Current.TryFindResource("str_Cannotbeusedwiththespecifiedcoupon").ToString();
                    break;
                case 3:
                    lbl_mixFlag.Content = Application.Current.TryFindResource("str_ItCanOnlyBeUsedTogetherWithTheSpecifiedCoupon").ToString();
                    break;
                default:
                    lbl_mixFlag.Content = "";
                    break;
            }
            
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {   
                // Drops the model and label references on unload, swallowing any exception;
                // Txt_Count_TextChanged checks Coupon for null before using it.
                Coupon = null;
                lbl_amountAndTime = null;
                lbl_couponTitle = null;
                lbl_dishe = null;
                lbl_maxCount = null;
                lbl_mixFlag = null;
                lbl_unusableResean = null;
            }
            catch (Exception)
            {
            }
        }

        private void Img_Plus_MouseUp(object sender, RoutedEventArgs e)
        {
            // The null check lets code call this handler directly with a null argument.
            if (e != null)
            {
                e.Handled = true;
            }
            args = img_plus;
            int couponCount = 0;
            // Text that does not parse leaves the count unchanged; setting Text runs
            // Txt_Count_TextChanged, which notifies listeners.
            if (int.TryParse(txt_count.Text.ToString(), out couponCount))
            {
                couponCount++;
                txt_count.Text = couponCount.ToString();
            }
        }

        private void Img_Minus_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            args = img_plus;
            int couponCount = 0;
            if (int.TryParse(txt_count.Text.ToString(), out couponCount))
            {
                // Keeps the count from going below 0.
                if (couponCount <= 0)
                {
                    return;
                }
                couponCount--;
                txt_count.Text = couponCount.ToString();
            }
        }

        private void Txt_Count_TextChanged(object sender, TextChangedEventArgs e)
        {
            string strCoupon = txt_count.Text.ToString();
            // Digit-only text is left as is; other text is replaced, which re-enters this handler
            // with the cleaned value ("1a2" becomes "12"), so listeners are notified on both
            // passes.
            txt_count.Text = Regex.Replace(strCoupon, @"\D", "");
            // Listeners are notified before args and the remaining label are updated.
            if (MemberCouponsIsUseChanged != null)
            {
                MemberCouponsIsUseChanged(this, null);
                args = txt_count;
            }
            int i = 0;
            // With 5 coupon ids and a count of 2 the label shows 3; empty text fails to parse and
            // leaves the label as it was until LostFocus writes "0".
            if (int.TryParse(txt_count.Text, out i))
            {
                if (this.Coupon != null)
                {
                    this.lbl_couponcount.Content = this.Coupon.CouponIds.Length - i;
                }
            }
        }

        private void Txt_Count_LostFocus(object sender, RoutedEventArgs e)
        {
            // Restoring "0" on an empty box runs TextChanged again and resets the remaining label
            // to the full count.
            if (string.IsNullOrEmpty(txt_count.Text.ToString()))
            {
                txt_count.Text = "0";
            }
            this.CloseNumericKeyboard();
        }

        private void OpenNumericKeyboard(TextBox tb)
        {
            // When the global full keyboard is in use, the numeric keypad is not shown.
            if (Public.isFullKeyboard == true) return;
            // The popup is closed before the new PlacementTarget is set and reopened afterwards,
            // so it appears under that box.
            popupNumericKeyboard.IsOpen = false;
            popupNumericKeyboard.PlacementTarget = tb;
            this.focusedTextBox = tb;
            popupNumericKeyboard.IsOpen = true;
            // A Popup with StaysOpen false closes on a click outside it, so it stays pinned only
            // while the box has keyboard focus.
            popupNumericKeyboard.StaysOpen = tb.IsKeyboardFocused ? true : false;
        }

        private void CloseNumericKeyboard()
        {
            popupNumericKeyboard.IsOpen = false;
        }

        private void CreateNumericKeyboard()
        {
            // The popup is built once and added to rootGrid; the keypad's number and submit events
            // are wired to the handlers below.
            this.popupNumericKeyboard = new Popup();
            this.popupNumericKeyboard.AllowsTransparency = true;
            this.popupNumericKeyboard.Placement = PlacementMode.Bottom;
            this.popupNumericKeyboard.PopupAnimation = PopupAnimation.Slide;//动画效果
            this.popupNumericKeyboard.IsOpen = false;
            PelvaVia.Catering.WpfControls.Calculator2 cal = new PelvaVia.Catering.WpfControls.Calculator2();           
            cal.NumClick += Cal_NumClick;
            cal.SubmitClick += Cal_SubmitClick;          
            this.popupNumericKeyboard.Child = cal;
            this.rootGrid.Children.Add(this.popupNumericKeyboard);

        }
        public void Cal_SubmitClick(object sender, EventArgs e)
        {
            // Moving focus to txt takes it off the count box, whose LostFocus handler also fills
            // an empty count with "0".
            this.txt.Focus();
          
            this.CloseNumericKeyboard();
        }

        void Cal_NumClick(object sender, CalculatorArgs e)
        {
            // Only an element whose exact runtime type is TextBox is edited; subclasses and other
            // focused elements are ignored.
            IInputElement aElement = System.Windows.Input.Keyboard.FocusedElement;

            if (aElement != null)
            {
                if (aElement.GetType() == typeof(TextBox))
                {
                    this.textbox = aElement as TextBox;
                }
                else
                {
                    this.textbox = null;
                }
            }
            else
            {
                this.textbox = null;
            }

            if (this.textbox != null)
            {
                int selectionStart = this.textbox.SelectionStart;
                string selectedText = this.textbox.SelectedText;
                string text = this.textbox.Text;
                if (e.KeyType == CalculatorKeyType.Num)
                {
                    // A selection is replaced by inserting first and then removing its length
                    // after the inserted text: "123" with "2" selected (start 1, length 1) plus
                    // "9" gives "1923", then "193".
                    if (selectedText.Length > 0)
                    {
                        text = text.Insert(this.textbox.SelectionStart, e.Num);
                        text = text.Remove(this.textbox.SelectionStart + e.Num.Length, this.textbox.SelectionLength);
                    }
                    else
                    {
                        text = text.Insert(this.textbox.SelectionStart, e.Num);
                    }
                }
                else if (e.KeyType == CalculatorKeyType.Delete && text.Length > 0)
                {
                    // Removes the selection, or else acts as backspace on the character before the
                    // caret; at position 0 nothing changes.
                    if (selectedText.Length > 0)
                    {
                        text = text.Remove(this.textbox.SelectionStart, this.textbox.SelectionLength);
                    }
                    else
                    {
                        if (selectionStart > 0)
                        {
                            text = text.Remove(selectionStart - 1, 1);
                        }
                    }
                }
                else if (e.KeyType == CalculatorKeyType.Point)
                {
                    // The point is appended at the end whatever the caret position; in the count
                    // box Txt_Count_TextChanged strips it again.
                    text += ".";
                }

                // Assigning Text raises TextChanged, so keypad input into the count box goes
                // through digit filtering and listener notification.
                this.textbox.Text = text;


                // Caret restore: the old start after deleting a selection, one left after a
                // backspace, the end after a point, otherwise just past the inserted digits (start
                // 1 plus "9" gives 2).
                if (e.KeyType == CalculatorKeyType.Delete && text.Length > 0)
                {
                    if (selectedText.Length > 0)
                    {
                        this.textbox.SelectionStart = selectionStart;
                    }
                    else
                    {
                        this.textbox.SelectionStart = (selectionStart == 0 ? 0 : selectionStart - 1);
                    }
                }
                else if (e.KeyType == CalculatorKeyType.Point)
                {
                    this.textbox.SelectionStart = text.Length;
                }
                else
                {
                    this.textbox.SelectionStart = selectionStart + e.Num.Length;
                }
            }
        }

        private void Txt_Count_GotFocus(object sender, RoutedEventArgs e)
        {
            // Gaining focus records the count box in args and opens the keypad under it.
            args = txt_count;
            OpenNumericKeyboard(sender as TextBox);
        }

        /// <summary>
        /// A touch gives the box focus, which runs Txt_Count_GotFocus and opens the keypad.
        /// </summary>
        private void Txt_count_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }
    }
}
