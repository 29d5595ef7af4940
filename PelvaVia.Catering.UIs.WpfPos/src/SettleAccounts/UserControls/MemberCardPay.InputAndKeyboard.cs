/*
 * This part of the member-card payment control handles the cancel/back button, keyboard
 * navigation, text-box validation, the numeric keypad popup and discount-scheme authorization, and
 * it recalculates the bill. Discount schemes are radio buttons in wp_discount. Checking one runs
 * ValidateDiscount, which compares the scheme grade with the user grade and may open
 * Authorizations before BeginDiscountChecked applies it. RefreshMenu asks the server for
 * recalculated totals and stores per-channel coupon caps in fields that TextBox_TextChanged later
 * reads. The keypad popup is aimed at one text box at a time through focusedTextBox, and
 * Cal_NumClick edits that box within the maximum held in its Tag.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Payment.WeiShengHuo;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.dishes;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls
{
    /// <summary>
    /// MemberCardPay.xaml 的交互逻辑
    /// </summary>
    public partial class MemberCardPay : UserControl, INotifyPropertyChanged, IPluginHost
    {
        /// <summary>
        /// Works in two modes chosen by btnCancel.Tag. With "0" the coupon panel is showing and the
        /// button acts as Back. With any other value, and only when IsEnable is set, it cancels the
        /// payments, closes the host window and reports a cancelled result.
        /// </summary>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // The Esc handler and other internal callers pass null arguments, so Handled is set
            // only for real routed events.
            if (e != null) e.Handled = true;

            try
            {
                // The keypad popup is anchored to a text box, so it is closed before the panels
                // holding those boxes change visibility.
                CloseNumericKeyboard();

                // Tag is compared through ToString, so the int 1 set below reads as "1" and
                // selects the cancel branch next time; a null Tag throws and is only logged by the
                // catch.
                if (btnCancel.Tag.ToString() == "0")
                {

                    // When the no-coupon panel is shown, Back is delegated to the image handler
                    // with null arguments instead of leaving coupon selection.
                    if (sp_nocoupon.Visibility == Visibility.Visible)
                    {
                        Img_Goback_MouseDown(null, null);
                    }
                    else
                    {
                        // Leaving coupon selection: the member grid returns and the button turns
                        // back into Cancel.
                        IsSumCoupon = false;

                        grdMember.Visibility = System.Windows.Visibility.Visible;

                        btnCancel.Content = System.Windows.Application.Current.TryFindResource("str_Cancel").ToString();
                        // Setting Tag to 1 makes the next click take the cancel-and-close branch.
                        btnCancel.Tag = 1;

                        grdCouponsForDishes.Visibility = System.Windows.Visibility.Hidden;
                        grdCouponsForCash.Visibility = System.Windows.Visibility.Hidden;

                        btnCancel.Focus();

                        // The handler already runs on the UI thread, so Invoke runs this block at
                        // once, before the labels below are built.
                        this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            #region 还原现金券+已点菜名券列表选择状态
                            // Each coupon control's Tag holds the committed count; copying it back
                            // to txt_count throws away unsaved edits. For cash coupons
                            // txt_count.Tag is also reset, and TextBox_TextChanged uses it as the
                            // upper limit.
                            foreach (MemberCouponControl item in wp_couponForCash.Children)
                            {
                                item.txt_count.Tag = item.Tag.ToString();
                                item.txt_count.Text = item.Tag.ToString();
                            }
                            foreach (MemberCouponControl item in wp_couponForDishes.Children)
                            {
                                item.txt_count.Text = item.Tag.ToString();
                            }
                            #endregion
                        }));

                        // Type 2 counts feed the dish-coupon label and type 1 counts feed the
                        // cash-coupon label.
                        int usedsparkledish = UsedCouponList.FindAll(c => c.CouponType == 2).Count();
                        int usedcash = UsedCouponList.FindAll(c => c.CouponType == 1).Count();


                        if (usedsparkledish > 0)
                        {
                            // For example, 2 dish coupons worth 15 in total format as the count 2
                            // and "15.00"; with none used, the label shows the usable and unusable
                            // counts instead.
                            lbl_usedCouponDishe.Text = string.Format(System.Windows.Application.Current.TryFindResource("str_0dishvoucherhasbeenselecteddeducting1yuan").ToString(), usedsparkledish, CouponsDishesMoney.ToString("0.00"));

                        }
                        else
                        {
                            lbl_usedCouponDishe.Text = string.Format(System.Windows.Application.Current.TryFindResource("str_0availabledishvoucher").ToString(), UseableDisheCount, UnuseableDisheCount);

                        }

                        if (usedcash > 0)
                        {
                            lbl_usedCouponCash.Text = string.Format(System.Windows.Application.Current.TryFindResource("str_0voucherhasbeenselecteddeducted1yuan").ToString(), usedcash, CouponsCashMoney.ToString("0.00"));
                        }
                        else
                        {
                            lbl_usedCouponCash.Text = string.Format(System.Windows.Application.Current.TryFindResource("str_0availablevouchers").ToString(), UseableCashCount, UnuseableCashCount);
                        }

                        grdCouponsForDishes.Visibility = System.Windows.Visibility.Hidden;
                        grdCouponsForCash.Visibility = System.Windows.Visibility.Hidden;

                        //玩家不选，默认传0
                        if (UsedCouponList.Where(s => s.CouponType == 1).Count() == 0)
                        {
                            // With no type 1 coupon selected, payment 1002 is passed to
                            // CannelPayment with flag 0.
                            CannelPayment(new List<int> { 1002 }, 0);
                        }

                        // Same for type 2 coupons with payment 802, so each coupon kind is dropped
                        // on its own.
                        if (UsedCouponList.Where(s => s.CouponType == 2).Count() == 0)
                        {
                            CannelPayment(new List<int> { 802 }, 0);
                        }

                        //重新获取
                        RefreshMenu(activitys, 0, out _olist, false);

                        InitUse();
                    }
                }
                else if (IsEnable)
                {
                    // Payments listed in pmidList are cancelled with flag 1 before the window
                    // closes.
                    CannelPayment(pmidList, 1);

                    // Expects the control to sit in a Grid whose parent is the Window; any other
                    // layout throws, and the catch below only logs it.
                    Window window = ((Grid)this.Parent).Parent as Window;
                    window.Close();
                    List<UseCouponModel> uselist = new List<UseCouponModel>();
                    // Each used coupon is converted by SetUseCouponModelVoid, so the caller gets
                    // back the coupons to release along with IsCancel = true.
                    foreach (MemberCouponModel item in UsedCouponList)
                    {
                        uselist.Add(SetUseCouponModelVoid(item));
                    }
                    OnPaySuccessful(Source, new PaySuccessfulEventArgs(new PaySuccessfulResultInfo { UseCouponList = uselist, CardNumber = MemberCardNumber, IsCancel = true }));
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, so the panels may stay partly switched if a step fails
                // midway.
                WriteLog("BtnCancel_Click出错" + ex.Message + ex.Source + ex.StackTrace);
            }
        }

        /// <summary>
        /// Esc runs the same path as the Cancel button. Return confirms the focused discount radio
        /// button and moves focus on, marking the key handled.
        /// </summary>
        private void MemberCardPay_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                WriteLog("MemberCardPay_PreviewKeyDown:Esc触发BtnCancel_Click");
                BtnCancel_Click(null, null);
            }
            else if (e.Key == Key.Return)
            {
                // Focus is read from the keyboard rather than from sender, because the preview
                // event is raised on the control itself.
                UIElement nxt = System.Windows.Input.Keyboard.FocusedElement as UIElement;

                // The flag is set before any check, so it stays true even when authorization stops
                // the move below.
                isFocusClickOkButton = true;
                // Return checks the focused scheme, then validates it with authorization allowed.
                // A refusal records that authorization is still needed and keeps focus where it
                // is.
                if (nxt is RadioButton)
                {
                    RadioButton rb = nxt as RadioButton;
                    if (!rb.IsChecked.Value) rb.IsChecked = true;

                    if (!ValidateDiscount(nxt as RadioButton, true))
                    {
                        isSelectedDiscountNeedAuth = true;
                        return;
                    }
                    else
                    {
                        isSelectedDiscountNeedAuth = false;
                        rb.Focus();
                    }
                }

                // When the last scheme is not the checked one, traversal starts from the last
                // radio so focus skips past the group. For example, with three schemes and the
                // second checked, Next is taken from the third.
                if (nxt is RadioButton)
                {
                    // If the last child is not a RadioButton the cast gives null, nxt becomes null
                    // and no focus move happens.
                    RadioButton last = wp_discount.Children[wp_discount.Children.Count - 1] as RadioButton;//最后一个
                    if (!(last != null && last.IsChecked.Value))
                    {
                        nxt = last;
                    }
                }

                if (nxt != null)
                {
                    TraversalRequest tRequest = new TraversalRequest(FocusNavigationDirection.Next);
                    nxt.MoveFocus(tRequest);
                }

                // Marked handled so Return does not also reach other controls or a default button.
                e.Handled = true;
            }
        }

        /// <summary>
        /// 跳到下一个元素，不含Radiobutton
        /// </summary>
        /// <param name="cur">当前元素</param>
        /// <param name="nxt">返回的前后元素，可能为NULL</param>
        private void NextFocusElement(UIElement cur, out UIElement nxt)
        {
            // Clearing isHandChecked stops Rb_GotFocus from checking each radio that focus passes
            // over.
            isHandChecked = false;
            UIElement focused = System.Windows.Input.Keyboard.FocusedElement as UIElement;
            nxt = focused;
            // A focused element that is not a RadioButton is returned as it is.
            if (nxt != null && !(nxt is RadioButton))
            {
                return;
            }

            if (focused != null)
            {
                if (focused is RadioButton)
                {
                    // Focus is moved off the radio, then the method calls itself to re-read
                    // keyboard focus. It stops at the first non-radio element or when nothing is
                    // focused.
                    TraversalRequest tRequest = new TraversalRequest(FocusNavigationDirection.Next);
                    focused.MoveFocus(tRequest);
                    nxt = null;
                    NextFocusElement(focused, out nxt);
                }
                else
                {
                    nxt = focused;
                }
            }
        }

        /// <summary>
        /// Read-only boxes never get the keypad; editable ones take focus first, so the popup's
        /// StaysOpen reflects real keyboard focus.
        /// </summary>
        private void TextBox_PreviewMouseUp(object sender, RoutedEventArgs e)
        {
            if (!(sender as TextBox).IsReadOnly)
            {
                (sender as TextBox).Focus();
                OpenNumericKeyboard(sender as TextBox);
            }
        }

        /// <summary>
        /// TextBox失去焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Any text box losing focus closes the shared keypad, because only one box is served
            // at a time.
            if (sender is TextBox)
            {
                CloseNumericKeyboard();
            }
        }
        /// <summary>
        /// 禁止输入非法字符
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Validates each edit by removing the last character when the text does not parse, is
            // above the Tag maximum, or holds a decimal point where only whole numbers are
            // accepted. Then, when a points cap is active, it clamps the value to the remaining
            // cap.
            if (sender != null)
            {
                var tb = sender as TextBox;
                // Expects the box to sit in a StackPanel; the grandparent type decides whether
                // decimals are rejected.
                var parent = tb.Parent as StackPanel;
                var isKeyin = false;
                if (parent.Parent.GetType() == typeof(System.Windows.Controls.Grid) && tb.Text.IndexOf(".") > -1)
                {
                    isKeyin = true;
                }
                // txtUseCredit also rejects decimals.
                if (tb.Name == "txtUseCredit" && tb.Text.IndexOf(".") > -1)
                {
                    isKeyin = true;
                }

                double d;
                // The Tag must hold a number, since it is parsed as the maximum. For example, with
                // Tag "50" the text "55" trims to "5". Changing Text raises this handler again, so
                // each trim is checked again; empty text is never trimmed.
                if ((!double.TryParse(tb.Text.Trim(), out d) || d > double.Parse(tb.Tag.ToString()) || isKeyin) && tb.Text.Length > 0)
                {
                    tb.Text = tb.Text.Remove(tb.Text.Length - 1);
                    tb.Select(tb.Text.Length, 0);
                }

                //价值积分替换成价格
                if (memberintegralprice != -1)
                {
                    // Amounts from type 1 coupons count against the same cap only when
                    // membercouponsprice is not -1.
                    double membercouponused = 0;
                    if (membercouponsprice != -1)
                    {
                        membercouponused = getUsedCouponJe(1);
                    }
                    bool toast = false;
                    // Remaining cap is memberintegralprice minus enableCouponPriceAlready minus
                    // coupons used. For example, 100 - 20 - 30 leaves 50, so entering 60 becomes
                    // "50". If coupons alone use more than 80, the box is emptied or set to "0"
                    // depending on cb_isUse.
                    if (membercouponused > memberintegralprice - enableCouponPriceAlready)
                    {
                        tb.Text = (cb_isUse.IsChecked.Value) ? "0" : "";
                        toast = true;
                    }
                    else if (double.Parse(string.IsNullOrEmpty(tb.Text) ? "0" : tb.Text) > memberintegralprice - enableCouponPriceAlready - membercouponused)
                    {
                        // The int cast cuts toward zero, so a remaining 49.7 writes "49".
                        tb.Text = ((int)(memberintegralprice - enableCouponPriceAlready - membercouponused)).ToString();
                        toast = true;
                    }

                    if (toast == true)
                    {
                        // The clamped value is passed as both format arguments of the message,
                        // shown modally on top.
                        new PelvaVia.Catering.UIs.WpfPos.MessageReminder.MessageReminder(string.Format(System.Windows.Application.Current.FindResource("m_202110201400").ToString(), tb.Text.ToString().Trim(), tb.Text.ToString().Trim())) { Topmost = true }.ShowDialog();
                    }

                }
            }
        }

        /// <summary>
        /// Order matters: visibility is set first, then the general load, then activities are
        /// loaded for the current Money.
        /// </summary>
        private void MemberCardPay_Loaded(object sender, RoutedEventArgs e)
        {
            SetPublicyzorwshVisibility();
            BeginLoad();
            BeginLoadActivity(1, Money);
        }

        /// <summary>
        /// Return on a discount radio checks it, which raises Rb_Checked.
        /// </summary>
        private void Rb_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                (sender as RadioButton).IsChecked = true;
            }
        }

        /// <summary>
        /// Focus alone checks a radio only while isHandChecked is set; NextFocusElement clears it
        /// so traversal does not select schemes.
        /// </summary>
        private void Rb_GotFocus(object sender, RoutedEventArgs e)
        {
            if (!isHandChecked)
            {
                return;
            }
            (sender as RadioButton).IsChecked = true;
        }

        /// <summary>
        /// On the first selection a confirmation dialog names the first entry of _olist. Declining
        /// unchecks the radio. Accepting sets IsSelectAc to 1, so later selections skip the dialog.
        /// </summary>
        private void Rb_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;

            // _olist must hold at least one entry here, since its first item supplies the name.
            if (IsSelectAc == 0)
            {
                if (!new PelvaVia.Catering.UIs.WpfPos.MessageReminder.Member.SelectActivityReminder(_olist[0].discountname) { Topmost = true }.ShowDialog().Value)
                {
                    (sender as RadioButton).IsChecked = false;
                    return;
                }
                IsSelectAc = 1;
            }

            (sender as RadioButton).IsChecked = true;

            // With the full keyboard on, the scheme is always marked as needing authorization and
            // ValidateDiscount is not run here.
            if (!PelvaVia.Catering.Commons.Public.isFullKeyboard)
            {
                isSelectedDiscountNeedAuth = !ValidateDiscount(sender, true);
            }
            else
            {
                isSelectedDiscountNeedAuth = true;
            }

            // Every child of wp_discount must be a RadioButton for this loop. The first checked
            // one is applied, and the method returns at once.
            foreach (RadioButton rb in wp_discount.Children)
            {
                if (rb.IsChecked.Value)
                {
                    BeginDiscountChecked(rb);
                    return;
                }
            }
        }

        /// <summary>
        /// The keypad popup closes when the child control asks for it.
        /// </summary>
        private void Mcc_CloseKeyboardHandler(object sender, EventArgs e)
        {
            popupNumericKeyboard.IsOpen = false;
        }

        /// <summary>
        /// Child controls raise this routed event with their own TextBox as sender, and it is
        /// marked handled so it does not bubble further.
        /// </summary>
        private void Mcc_OpenKeyboardHandler(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;

            OpenNumericKeyboard(sender as TextBox);
        }

        #region 其它方法
        #region 验证折扣权
        /// <summary>
        /// 验证折扣权
        /// </summary>
        /// <param name="isNeedAuth">需要权限时是否需要到XML授权界面，主要用于上下方向键选择优惠方案时设值为false，Enter键确定时为true</param>
        /// <returns></returns>
        private bool ValidateDiscount(object sender, bool isNeedAuth)
        {
            // Returns false when the scheme's grade is above the logged-in user's grade and no
            // authorization was granted. With isNeedAuth the authorization window is shown.
            // Without it the result is only reported and nothing is changed.
            bool isOk = true;
            // With fewer than two schemes there is nothing to choose between, so any choice
            // passes.
            if (wp_discount.Children.Count < 2)
            {
                return true;
            }

            RadioButton rb = sender as RadioButton;
            PelvaVia.Catering.Models.Returns.ActivityInfo item = rb.Tag as PelvaVia.Catering.Models.Returns.ActivityInfo;
            // Only schemes carrying ActivityInfo with a higher activityGrade need checking; a Tag
            // of another type passes.
            if (item != null && item.activityGrade > Catering.Commons.Public.UserGrade)
            {
                if (isNeedAuth)
                {
                    if (!Authorizations(item.activityId))
                    {
                        //不同意进入授权界面
                        isOk = false;
                        // On refusal, selection and focus return to the first scheme. Checking it
                        // raises Rb_Checked again, which re-validates that scheme.
                        rb.IsChecked = false;
                        (this.wp_discount.Children[0] as RadioButton).Focus();
                        (this.wp_discount.Children[0] as RadioButton).IsChecked = true;
                        return isOk;
                    }
                    // A granted authorization clears the pending flag, so Return no longer stops
                    // on this scheme.
                    isSelectedDiscountNeedAuth = false;
                }
                else
                {
                    isOk = false;
                }
            }

            return isOk;
        }
        #endregion

        #region 创建会员卡资料
        /// <summary>
        /// 创建会员卡资料
        /// </summary>
        /// <param name="memberCardNumber"></param>
        /// <returns></returns>
        private MemberCardInfo CreateMemberCardInfo(string memberCardNumber)
        {
            // Without a WshShopId no card data is built and null is returned.
            if (string.IsNullOrEmpty(WshShopId))
            {
                return null;
            }

            PelvaVia.Catering.Models.Member.UserAccountInfo accountInfo = UserAccount;
            List<PelvaVia.Catering.Models.Returns.ActivityInfo> discountList = new List<PelvaVia.Catering.Models.Returns.ActivityInfo>();
            // A "no special offer" entry with id -1 always comes first, and the server's schemes
            // for this grade and table follow it.
            discountList.Add(new PelvaVia.Catering.Models.Returns.ActivityInfo()
            {
                activityName = System.Windows.Application.Current.TryFindResource("str_Nospecialoffer").ToString(),
                activityType = 0,
                activityId = -1,
                mutualpmid = "",
            });
            string errmsg, errcode;
            // The request carries the member grade as guestno with guestflag 3; the error outputs
            // are not read afterwards.
            PelvaVia.Catering.Models.Requests.DiscountSchemeRequest req = new PelvaVia.Catering.Models.Requests.DiscountSchemeRequest();
            req.epno = Catering.Commons.Public.LoginNo;
            req.guestflag = 3;
            req.guestno = accountInfo.grade;
            req.tableno = TableNo;
            discountList.AddRange(Api.DiscountScheme(req, out errmsg, out errcode));

            MemberCardInfo memberCardInfo = new MemberCardInfo();
            memberCardInfo.CardNumber = memberCardNumber;

            memberCardInfo.MemberName = accountInfo.name;
            memberCardInfo.MemberType = accountInfo.grade_name;
            memberCardInfo.Payable = this.Money;

            memberCardInfo.DiscountList = discountList;
            // Account amounts are in cents, rounded to two places away from zero. For example,
            // 12345 becomes 123.45; when max_shop_use_saving is null, the full balance is used as
            // the shop limit.
            if (accountInfo.max_shop_use_saving.HasValue)//可能是null吧
            {
                memberCardInfo.MaxShopBalance = Math.Round(Convert.ToDouble(accountInfo.max_shop_use_saving) / 100, 2, MidpointRounding.AwayFromZero); ;
            }
            else
            {
                memberCardInfo.MaxShopBalance = Math.Round(accountInfo.balance / 100.0, 2, MidpointRounding.AwayFromZero); ;
            }

            memberCardInfo.BalanceMoney = Math.Round(accountInfo.balance / 100.0, 2, MidpointRounding.AwayFromZero);
            // Credit and the credit-deduct fields are copied without the cents conversion.
            memberCardInfo.CreditMoney = accountInfo.credit;
            memberCardInfo.use_max_credit_money = accountInfo.use_max_credit_money;//比如0 表示使用多少余额或积分
            memberCardInfo.credit_deduct = accountInfo.credit_deduct;//比如三元 积分折现
            memberCardInfo.IsUseCredit = accountInfo.use_credit;//表示是否使用积分抵扣
            memberCardInfo.Birthday = accountInfo.birthday;
            return memberCardInfo;
        }
        #endregion

        #region 数字键盘相关方法
        #region OpenNumericKeyboard
        /// <summary>
        /// 打开数字键盘
        /// </summary>
        /// <param name="tb"></param>
        private void OpenNumericKeyboard(TextBox tb)
        {
            // In full-keyboard mode the popup is never shown.
            if (Public.isFullKeyboard)
            {
                return;
            }

            // The popup is closed before the new PlacementTarget is set and opened again, so it is
            // placed under the newly chosen box.
            popupNumericKeyboard.IsOpen = false;
            popupNumericKeyboard.PlacementTarget = tb;
            // focusedTextBox is the box Cal_NumClick edits, so it must be set before any key
            // press.
            focusedTextBox = tb;
            popupNumericKeyboard.IsOpen = true;
            // StaysOpen follows the box's keyboard focus, so without focus an outside click closes
            // the popup.
            popupNumericKeyboard.StaysOpen = tb.IsKeyboardFocused;
        }
        #endregion

        #region CloseNumericKeyboard
        /// <summary>
        /// 关闭数字键盘
        /// </summary>
        private void CloseNumericKeyboard()
        {
            popupNumericKeyboard.IsOpen = false;
        }
        #endregion

        #region CreateNumericKeyboard
        /// <summary>
        /// 创建数字键盘
        /// </summary>
        private void CreateNumericKeyboard()
        {
            // Must run before OpenNumericKeyboard and CloseNumericKeyboard, which both use
            // popupNumericKeyboard.
            popupNumericKeyboard = new Popup();

            popupNumericKeyboard.AllowsTransparency = true;
            popupNumericKeyboard.Placement = PlacementMode.Bottom;
            popupNumericKeyboard.PopupAnimation = PopupAnimation.None;
            popupNumericKeyboard.IsOpen = false;

            PelvaVia.Catering.WpfControls.Calculator2 cal = new PelvaVia.Catering.WpfControls.Calculator2();
            // Keypad digits go to Cal_NumClick and the submit key goes to Cal_SubmitClick.
            cal.NumClick += new Calculator2.NumClickHandler(Cal_NumClick);
            cal.SubmitClick += new Calculator2.SubmitClickHandler(Cal_SubmitClick);

            popupNumericKeyboard.Child = cal;

            // The popup is added as a child of rootGrid.
            rootGrid.Children.Add(popupNumericKeyboard);
        }
        #endregion

        #region Cal_NumClick
        /// <summary>
        /// 数字键盘，数字按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Cal_NumClick(object sender, CalculatorArgs e)
        {
            #region 这短代码[用于限定输入金额大小]
            // A missing Tag, or a maximum of 0 or less, turns the cap check below off.
            double max = 0;
            if (focusedTextBox.Tag != null)
            {
                max = double.Parse(focusedTextBox.Tag.ToString());
            }
            #endregion

            String selectedText = focusedTextBox.SelectedText;
            String result = focusedTextBox.Text;
            if (e.KeyType == CalculatorKeyType.Num)
            {
                if (selectedText.Length > 0)
                {
                    // A selection is replaced by inserting the digits at SelectionStart and then
                    // removing the old span, which now follows them. For example, "123" with "2"
                    // selected and key "9" gives "1923" and then "193".
                    result = result.Insert(focusedTextBox.SelectionStart, e.Num);
                    result = result.Remove(focusedTextBox.SelectionStart + e.Num.Length, focusedTextBox.SelectionLength);
                }
                else
                {
                    result += e.Num;
                }
            }
            else if (e.KeyType == CalculatorKeyType.Delete && result.Length > 0)
            {
                if (selectedText.Length > 0)
                {
                    result = result.Remove(focusedTextBox.SelectionStart, focusedTextBox.SelectionLength);
                }
                else
                {
                    // With no selection, Delete removes the last character; on empty text the
                    // Delete key does nothing.
                    result = result.Substring(0, result.Length - 1);
                }
            }
            else if (e.KeyType == CalculatorKeyType.Point)
            {
                // The point is appended at the end; TextBox_TextChanged strips it in boxes that
                // reject decimals.
                result += ".";
            }

            #region 这短代码[用于限定输入金额大小]
            double temp;
            // A key that would push the value above the maximum is dropped and the text stays as
            // it was. For example, with max 50, "5" then "6" stays "5".
            if (max > 0 && result.Length > 0 && double.TryParse(result, out temp) && temp > max)
            {
                return;
            }
            #endregion

            // Assigning Text raises TextBox_TextChanged, so the edit is also run through that
            // validation.
            focusedTextBox.Text = result;
            //将光标移动到文本末尾
            focusedTextBox.Select(result.Length, 0);
        }
        #endregion

        #region Cal_SubmitClick
        /// <summary>
        /// 数字键盘，提交按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Cal_SubmitClick(object sender, EventArgs e)
        {
            // Moving focus to txt makes the edited box lose focus before the keypad is closed.
            this.txt.Focus();
            CloseNumericKeyboard();
        }
        #endregion
        #endregion

        /// <summary>
        /// 刷新菜单
        /// 刷新菜点金额，服务费，菜点+服务费，会员优惠金额，实收金额（四舍五入到角）
        /// </summary>
        /// <param name="activity"></param>
        /// <param name="olist"></param>
        /// <returns></returns>
        private double RefreshMenu(PelvaVia.Catering.Models.Returns.ActivityInfo activity, int memberpricetype, out List<PelvaVia.Catering.Models.Returns.getMenuByTableModel> olist, bool isBlock = true)
        {
            // Asks the server to recalculate the bill for a scheme and coupon set. On success it
            // returns the rounded total, fills olist and updates the price and cap fields; on
            // failure olist stays null and Money is returned unchanged.
            olist = null;
            List<PelvaVia.Catering.Models.Requests.couponsusedClass> cpqlistnew = new List<PelvaVia.Catering.Models.Requests.couponsusedClass>();
            // The request carries the pending coupons from cpqLit followed by the already-used
            // ones from UsedCpqLsit.
            cpqlistnew.AddRange(cpqLit);

            cpqlistnew.AddRange(UsedCpqLsit);
            // The scheme is stored in activitys, so BtnCancel_Click can later refresh with the
            // same scheme.
            activitys = activity;
            string errmsg, errcode = "";
            List<PelvaVia.Catering.Models.Returns.getMenuByTableModel> olistnew = new List<PelvaVia.Catering.Models.Returns.getMenuByTableModel>();
            // Regular tables use the table menu API; the KCtableNo table goes through the
            // checkout-preview path instead.
            if (TableNo != FastFoodClass.KCtableNo)
            {
                olistnew = Api.GetMenuByTable(new PelvaVia.Catering.Models.Requests.AlreadyOrderRequestClass()
                {
                    reservebalance = userBalance,
                    tableno = TableNo,
                    dsid = activity.activityId,
                    dsName = activity.activityName,
                    dstype = activity.activityType,
                    type = (int)TableClass.TableStatus.PlacingAnOrder,
                    epno = Public.LoginNo,
                    couponsused = cpqlistnew,
                    memberpricetype = memberpricetype,
                    membergrade = UserAccount.grade,
                    memberno = Api.getMemberno(UserAccount),
                    expanddiscount = FirstCardCouponExp != null ? FirstCardCouponExp.ExpandDiscount : 0,
                    expanddishs = FirstCardCouponExp != null ? FirstCardCouponExp.ExpandDishes : null,
                    expandid = FirstCardCouponExp != null ? FirstCardCouponExp.CouponIds[0] : null,
                    expandtempletid = FirstCardCouponExp != null ? FirstCardCouponExp.TemplateId : null,
                    expandscope = FirstCardCouponExp != null ? FirstCardCouponExp.expandscope : 0

                }, out errmsg, out errcode, true);
            }
            else
            {
                checkOutPreviewClass checkoutreq = new checkOutPreviewClass();
                // The request object is the shared static preview request, not a copy, so every
                // field set below persists there after this call returns.
                checkoutreq = dishes.dishesApiClass.StaticcheckOutPreviewCls;
                checkoutreq.couponsused = cpqlistnew;
                checkoutreq.memberpricetype = memberpricetype;
                checkoutreq.reservebalance = userBalance;
                checkoutreq.checkoutreq.reservebalance = checkoutreq.reservebalance;
                checkoutreq.checkoutreq.couponsused = cpqlistnew;
                // Most member fields are set both on the outer request and on its inner
                // checkoutreq. An exception here, such as a non-numeric grade in int.Parse, leaves
                // the remaining member fields as they were.
                try
                {

                    // When yzorwsh is 7, the member phone is used as the member number if one is
                    // present.
                    int endId = PelvaVia.Catering.Commons.Public.yzorwsh;
                    if (endId == 7)
                    {
                        checkoutreq.checkoutreq.memberno = !string.IsNullOrEmpty(UserAccount.phone) ? UserAccount.phone : Api.getMemberno(UserAccount);

                    }
                    else
                    {
                        checkoutreq.checkoutreq.memberno = Api.getMemberno(UserAccount);
                    }
                    checkoutreq.memberno = checkoutreq.checkoutreq.memberno;
                    checkoutreq.checkoutreq.membername = string.IsNullOrEmpty(UserAccount.name) ? "" : UserAccount.name;
                    checkoutreq.membername = checkoutreq.checkoutreq.membername;
                    // membertypeid drives the dstype override further down.
                    checkoutreq.checkoutreq.membertypeid = int.Parse(UserAccount.grade);
                    checkoutreq.membertypeid = checkoutreq.checkoutreq.membertypeid;
                    checkoutreq.checkoutreq.memberphone = string.IsNullOrEmpty(UserAccount.phone) ? "" : UserAccount.phone;
                    checkoutreq.memberphone = checkoutreq.checkoutreq.memberphone;
                    checkoutreq.membergrade = UserAccount.grade;
                }
                catch (Exception)
                {
                }
                checkoutreq.checkoutreq.membergrade = checkoutreq.membergrade;
                //数据源申请
                checkoutreq.checkoutreq.automatchdiscount = 0;
                #region 为保持国外优惠一致逻辑，美食广场会员优惠在后台捆绑。饿了么和美团波齐欧
                // For backgroundType 1 or 2 the scheme comes from the preview request itself
                // rather than from the activity argument.
                if (PelvaVia.Catering.Commons.Public.backgroundType == 1 || PelvaVia.Catering.Commons.Public.backgroundType == 2)
                {
                    // A negative dsid, such as the -1 of the no-offer entry, is sent as 0.
                    if (checkoutreq.dsid < 0)
                    {
                        checkoutreq.checkoutreq.dsid = 0;
                        checkoutreq.dsid = checkoutreq.checkoutreq.dsid;
                    }
                    // dstype is forced to 3 unless it is already 5 or the member type id is 0.
                    if (checkoutreq.dstype != 5 && checkoutreq.membertypeid != 0)//排除波奇欧和非会员
                    {
                        checkoutreq.checkoutreq.dstype = 3;
                        checkoutreq.dstype = checkoutreq.checkoutreq.dstype;
                    }
                    // Only runs when a plugin named "PromotionControl" is found; otherwise the
                    // request goes out without it.
                    IPlugger plugPayInfo = PelvaVia.Catering.Commons.Public.GetPluginByName("PromotionControl");
                    if (plugPayInfo != null)
                    {
                        List<string> billIdList1 = new List<string>();
                        // The bill discount ids are converted to strings, so the plugin receives
                        // them alongside the request and the coupon dictionary.
                        if (dishesApiClass.StaticcheckOutPreviewCls.billDiscountlist != null && dishesApiClass.StaticcheckOutPreviewCls.billDiscountlist.Count > 0)
                        {//设置折扣优惠活动billid的去重集合，为了后续处理价格时，返回的优惠价格与每个优惠券类型的优惠金额不一致问题
                            billIdList1 = dishesApiClass.StaticcheckOutPreviewCls.billDiscountlist.ConvertAll<string>(delegate (int x)
                            {
                                return x.ToString();
                            });
                        }
                        // Register must come before Execute, since the plugin works on the objects
                        // registered here, including the shared request.
                        plugPayInfo.Register(new object[] { 1, checkoutreq, getfromWindowFlagClass.staticDictionaryCnoCoupon, billIdList1 });
                        plugPayInfo.Execute("GetKuaiCanPromotion");
                    }
                }
                else
                {
                    // On other backgrounds the passed activity sets dsid and dstype on both
                    // request levels.
                    checkoutreq.checkoutreq.dsid = activity.activityId;
                    checkoutreq.checkoutreq.dstype = activity.activityType;
                    checkoutreq.dstype = checkoutreq.checkoutreq.dstype;
                    checkoutreq.dsid = checkoutreq.checkoutreq.dsid;
                }
                #endregion


                List<PelvaVia.Catering.Models.Returns.getMenuByTableModel> items3 = null;
                List<PelvaVia.Catering.Models.Returns.getGqlist> gqlist = null;

                // Preview results are used only when the call returns true and errcode is "0".
                if (KCFunctionApiClass.ApicheckOutPreview(checkoutreq, out errmsg, out errcode, out items3, out gqlist, isBlock)
                    && errcode == "0")
                {
                    if (items3 != null)
                        olistnew = items3;
                }
            }
            // The first row carries the bill totals and caps, so success also needs a non-empty
            // list.
            if (errcode == "0" && olistnew != null && olistnew.Count > 0)
            {
                olist = olistnew;

                // Each cap keeps -1 when the server reports none; TextBox_TextChanged reads
                // memberintegralprice and membercouponsprice that way.
                MemberFavorable = olistnew[0].memberprice;
                alipayprice = olistnew[0].alipayprice;
                couponsprice = olistnew[0].couponsprice;
                membercouponsprice = olistnew[0].membercouponsprice;
                memberintegralprice = olistnew[0].integralcashprice;
                papercouponsprice = olistnew[0].papercouponsprice;
                tiktokcouponsprice = olistnew[0].tiktokcouponsprice;


                // enableCouponPrice takes the first cap that is not -1, in this order: alipay,
                // coupons, member coupons, integral, paper, then tiktok. For example, alipay -1
                // and coupons 30 gives 30; if all are -1 the old value is kept.
                if (alipayprice != -1)
                {
                    enableCouponPrice = alipayprice;
                }
                else if (couponsprice != -1)
                {
                    enableCouponPrice = couponsprice;
                }
                else if (membercouponsprice != -1)
                {
                    enableCouponPrice = membercouponsprice;
                }
                else if (memberintegralprice != -1)
                {
                    enableCouponPrice = memberintegralprice;
                }
                else if (papercouponsprice != -1)
                {
                    enableCouponPrice = papercouponsprice;
                }
                else if (tiktokcouponsprice != -1)
                {
                    enableCouponPrice = tiktokcouponsprice;
                }

                // dishesList is replaced with the recalculated dish rows.
                dishesList = olistnew[0].list;

                // Rounded to two places away from zero, so 12.125 becomes 12.13.
                return Math.Round(olistnew[0].totalconsume, 2, MidpointRounding.AwayFromZero);
            }
            // Falls back to the current Money when the call fails or returns no rows.
            return Money;
        }
        #endregion

        #region 授权
        /// <summary>
        /// 授权用记录
        /// </summary>
        /// <param name="dsid">级别</param>
        /// <returns></returns>
        private bool Authorizations(int dsid)
        {
            // Opens the authorization dialog for the "CheckDiscountScheme" check on this table and
            // scheme id; the dialog's result decides the return value.
            PublicForms.AuthorizationWindow authorization = new PublicForms.AuthorizationWindow(1, TableNo, "", "CheckDiscountScheme", 1, dsid, "");
            // The dialog's request object is saved in authoReq before the dialog is shown.
            authoReq = authorization.AuthorizationRequestsCls;
            authorization.Background.Opacity = 0.3;
            // The owner is the host window found through the parent Grid, the same layout
            // BtnCancel_Click expects.
            authorization.Owner = (this.Parent as Grid).Parent as Window;
            return authorization.ShowDialog().Value;
        }
        #endregion
    }
}
