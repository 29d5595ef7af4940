/*
 * Shows a dialog that asks how many vouchers of one payment type to apply to a bill and returns
 * the accepted count through the OnSuccessed event before closing. The constructor stores the
 * voucher's per-sheet value, the discounted amount due and any deposit. The plus button, the text
 * box's TextChanged handler and the OK button all check the count through CheckShangqianmoney, and
 * OK also checks it against the deposit. An on-screen number pad (key_memnum) edits txtbEcou at
 * its caret, and a popup keyboard is built for text boxes when Public.isFullKeyboard is false.
 * Both Cancel and OK raise OnSuccessed without a null check, so a handler must be attached before
 * either button is pressed.
 */
using SimpleReminder = PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    /// <summary>
    /// VoucherPayKC.xaml 的交互逻辑
    /// </summary>
    public partial class VoucherPayKC : Window
    {
        /// <summary>
        /// Carries the number of vouchers to apply; OK passes the validated count, while Cancel
        /// passes 1 and sets DialogResult to false.
        /// </summary>
        public delegate void OnSuccessHandler(int count);
        public event OnSuccessHandler OnSuccessed;

        /// <summary>
        /// Amount still payable after discounts; CheckShangqianmoney and the OK deposit check
        /// compare the voucher total against it.
        /// </summary>
        double shangqianmoney;//优惠后金额
        double quanmoney;//一张优惠券可抵扣的金额
        double yajing;//押金

        /// <summary>
        /// -1 means no upper limit, and CheckShangqianmoney then skips the cap check.
        /// </summary>
        int maxCount = -1;

        /// <summary>
        /// Any exception is logged and swallowed, so the window can still open. yajing and maxCount
        /// are set before InitializeComponent and keep their values if a later step throws. In that
        /// case quanmoney stays 0, which turns off the coverage check.
        /// </summary>
        public VoucherPayKC(PelvaVia.Catering.Models.payment paymentCls, double youhuiMoney, int maxCount, double depositMoney = 0)
        {
            try
            {
                yajing = depositMoney;
                this.maxCount = maxCount;

                InitializeComponent();
                lblVoucherName.Content = paymentCls.pmname;
                shangqianmoney = youhuiMoney;
                quanmoney = paymentCls.money;
            }
            catch (Exception ex)
            {
                Api.WriteLog("VoucherPayKC", "VoucherPayKC出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            // Subscribers see a count of 1 on cancel too, so they need DialogResult to tell a
            // cancel from a confirm.
            OnSuccessed(1);
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// Checks run in this order: empty text, not numeric, rejected by Patterns.IsInt, below 1,
        /// then CheckShangqianmoney, then the deposit rule. Each failure focuses the box and
        /// returns without closing.
        /// </summary>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            if (string.IsNullOrEmpty(txtbEcou.Text.Trim()))
            {
                Toast.makeText(gdVoucherPayKC, App.Current.TryFindResource("str_PleaseEnterTheNumberOfSheetsUsed").ToString()).show();

                txtbEcou.Focus();
                return;
            }
            if (!string.IsNullOrEmpty(txtbEcou.Text.Trim()))
            {
                if (!Patterns.IsNumber(txtbEcou.Text.ToString().Trim()))
                {
                    Toast.makeText(gdVoucherPayKC, App.Current.TryFindResource("str_Thequantityformatisincorrect").ToString()).show();

                    txtbEcou.Focus();
                    txtbEcou.SelectAll();
                    return;
                }

                if (!Patterns.IsInt(txtbEcou.Text.ToString().Trim()) && txtbEcou.Text.Length >= 1)
                {
                    txtbEcou.Focus();
                    txtbEcou.SelectAll();
                    Toast.makeText(gdVoucherPayKC, App.Current.TryFindResource("str_Pleaseenterintegersgreaterthan0").ToString()).show();

                    return;
                }
                else
                {
                    if (Convert.ToInt32(txtbEcou.Text.Trim()) < 1)
                    {
                        txtbEcou.Focus();
                        txtbEcou.SelectAll();
                        Toast.makeText(gdVoucherPayKC, App.Current.TryFindResource("str_Pleaseenterintegersgreaterthan0").ToString()).show();

                        return;
                    }
                }
            }
            // The text has passed the numeric, integer and at-least-1 checks by this point.
            var count = Convert.ToInt32(txtbEcou.Text.Trim());

            if (!CheckShangqianmoney(count))
            {
                return;
            }

            // With a deposit, every voucher must fit inside the payable amount minus the deposit,
            // which is stricter than CheckShangqianmoney. Example: amount 100, deposit 30, voucher
            // 20. Count 4 gives 80 > 70 and is rejected, while count 3 gives 60 and passes, even
            // though CheckShangqianmoney allowed up to 5.
            if (yajing > 0)
            {
                if (quanmoney * count > shangqianmoney - yajing)
                {
                    txtbEcou.Focus();
                    txtbEcou.SelectAll();
                    SimpleReminder simpleReminder = new SimpleReminder(
                        App.Current.FindResource("m_202206061426").ToString(), 2);
                    simpleReminder.ShowDialog();

                    return;
                }
            }

            OnSuccessed(count);
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Returns false and shows a message when the count is too high, and true otherwise. The
        /// caller stops on false; jia_MouseLeftButtonDown then leaves the text unchanged.
        /// </summary>
        private bool CheckShangqianmoney(int count)
        {
            if (maxCount != -1)
            {
                if (count > maxCount)
                {
                    txtbEcou.Focus();
                    // Puts the caret at the end of the text instead of selecting it, so the user
                    // can keep editing.
                    txtbEcou.Select(txtbEcou.Text.Length, 0);
                    SimpleReminder simpleReminder = new SimpleReminder(
                        string.Format(App.Current.FindResource("m_202204261537").ToString(), maxCount), 2);
                    simpleReminder.ShowDialog();
                    return false;
                }
            }

            // The check allows the last voucher to exceed the amount due but rejects any voucher
            // after that. A value of 0 or less skips the check, which also keeps the division
            // below from using a zero divisor.
            if (quanmoney > 0)
            {
                // Example: amount 50, voucher 20. Count 3 gives 2*20 = 40 < 50 and passes. Count 4
                // gives 60 >= 50 and fails.
                if ((count - 1) * quanmoney >= shangqianmoney)
                {
                    txtbEcou.Focus();
                    txtbEcou.Select(txtbEcou.Text.Length, 0);

                    // The smallest count that covers the amount due, shown in the message; for 50
                    // / 20 it is Math.Ceiling(2.5) = 3.
                    var coveringCount = Convert.ToInt32(Math.Ceiling(shangqianmoney / quanmoney));

                    Toast.makeText(gdVoucherPayKC, string.Format(App.Current.TryFindResource("str_UseToCompleteThePayment").ToString(), coveringCount)).show();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Empty or non-numeric text restarts the count at 1; otherwise the value goes up by one.
        /// The text changes only when CheckShangqianmoney accepts the new count, so pressing plus
        /// at the limit shows the message and keeps the old value.
        /// </summary>
        private void jia_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            var count = 0;

            if (string.IsNullOrEmpty(txtbEcou.Text.Trim()))
            {
                count = 1;
            }
            else
            {
                if (!Patterns.IsNumber(txtbEcou.Text.ToString().Trim()))
                {
                    count = 1;
                }
                else
                {
                    count = Convert.ToInt32(txtbEcou.Text.Trim());
                    count++;
                }
            }

            if (!CheckShangqianmoney(count))
            {
                return;
            }

            txtbEcou.Text = count.ToString();
        }

        /// <summary>
        /// Decreases the count but never below 1, and empty or non-numeric text becomes 1. No limit
        /// check is done here because a smaller count can never go over the cap or the amount due.
        /// </summary>
        private void jian_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            var count = 0;

            if (string.IsNullOrEmpty(txtbEcou.Text.Trim()))
            {
                count = 1;
            }
            else
            {
                if (!Patterns.IsNumber(txtbEcou.Text.ToString().Trim()))
                {
                    count = 1;
                }
                else
                {
                    count = Convert.ToInt32(txtbEcou.Text.Trim());
                    if (count > 1)
                    {
                        count--;
                    }
                    else
                    {
                        count = 1;
                    }
                }
            }

            txtbEcou.Text = count.ToString();
        }

        #region 数字键盘

        //焦点
        private TextBox focusedTextBox;
        /// <summary>
        /// Built by CreateKeyboards and placed inside WindowShowDialog; OpenKeyboards and
        /// CloseKeyboards only toggle IsOpen.
        /// </summary>
        private Popup popupKeyboards;

        //获取焦点弹出键盘
        private void TextBox_PreviewMouseUp(object sender, RoutedEventArgs e)
        {
            //焦点
            (sender as TextBox).Focus();
            // When the full-keyboard flag is set, focusing the box shows no popup.
            if (!Public.isFullKeyboard)
            {
                // A new popup is built whenever none exists or the current one is closed;
                // otherwise the open one is only moved to the new box.
                if (popupKeyboards == null || !popupKeyboards.IsOpen)
                {
                    CreateKeyboards(sender as TextBox);
                }
                OpenKeyboards(sender as TextBox);
            }
        }

        private void txtbQtBz_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                // Blocks any typed input made only of '#' characters by marking the event handled.
                Regex regex = new Regex("^[#]+$");
                e.Handled = regex.IsMatch(e.Text);
            }
            catch (Exception)
            {
            }
        }

        //失去焦点关闭键盘
        private void Text_LostFocus(object sender, RoutedEventArgs e)
        {
            CloseKeyboards();
        }

        //打开键盘
        private void OpenKeyboards(TextBox tb)
        {
            if (Public.isFullKeyboard)
            {
                return;
            }
            // The popup is closed before PlacementTarget changes, so it reopens under the new box.
            popupKeyboards.IsOpen = false;
            popupKeyboards.PlacementTarget = tb;//绑定目标控件

            focusedTextBox = tb;

            //打开键盘
            popupKeyboards.IsOpen = true;
            // The popup stays open across outside clicks only while the box has keyboard focus.
            popupKeyboards.StaysOpen = tb.IsKeyboardFocused;
        }
        //关闭键盘
        private void CloseKeyboards()
        {
            if (!Public.isFullKeyboard && this.popupKeyboards != null)
            {
                popupKeyboards.IsOpen = false;
            }
        }

        private void CreateKeyboards(TextBox textBox)
        {
            popupKeyboards = new Popup();
            popupKeyboards.AllowsTransparency = true;
            popupKeyboards.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            popupKeyboards.PopupAnimation = System.Windows.Controls.Primitives.PopupAnimation.Slide;

            popupKeyboards.IsOpen = false;
            // The keyboard is bound to the box that was clicked first; its Close event closes the
            // popup through CloseKeyboards.
            WpfControls.KeyBoards keyb = new WpfControls.KeyBoards(textBox);
            keyb.Close += KeyBoards_Close;
            popupKeyboards.Child = keyb;

            WindowShowDialog.Children.Add(popupKeyboards);
        }
        private void KeyBoards_Close()
        {
            CloseKeyboards();
        }
        #endregion

        /// <summary>
        /// 键盘提交点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void key_memnum_SubmitClick(object sender, EventArgs e)
        {
            try
            {
                // Hides the number pad and moves focus to txt_focus, which takes focus away from
                // txtbEcou.
                key_memnum.Visibility = Visibility.Hidden;
                txt_focus.Focus();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 数字键盘
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void key_memnum_NumClick(object sender, CalculatorArgs e)
        {
            try
            {
                // Inserts the key's text at the caret, replacing any selection. Example: text "12"
                // with the caret at 1 and key "5" gives "152" with the caret at 2; the "00" key
                // moves the caret 2 places instead.
                int selection;
                string keyNum = e.Num;
                if (string.IsNullOrEmpty(keyNum))
                {
                    return;
                }

                switch (e.KeyType)
                {
                    case CalculatorKeyType.Point:
                    case CalculatorKeyType.Num:
                        selection = txtbEcou.SelectionStart;
                        txtbEcou.Text = txtbEcou.Text.Substring(0, selection) + keyNum + txtbEcou.Text.Substring(selection + txtbEcou.SelectedText.Length);
                        if (keyNum.Equals("00"))
                        {
                            selection += 2;
                        }
                        else
                        {
                            selection += 1;
                        }
                        txtbEcou.Select(selection, 0);
                        break;
                    case CalculatorKeyType.Delete:
                        selection = txtbEcou.SelectionStart;
                        // With a selection, the selection is removed; otherwise the character
                        // before the caret is removed. Example: "152" with the caret at 2 gives
                        // "12" with the caret at 1. At position 0 with no selection nothing
                        // changes.
                        var oriIndex = txtbEcou.SelectedText.Length > 0 ? selection : selection - 1;
                        if (selection != 0 || txtbEcou.SelectedText.Length > 0)
                        {
                            txtbEcou.Text = txtbEcou.Text.Substring(0, oriIndex) + txtbEcou.Text.Substring(selection + txtbEcou.SelectedText.Length);
                            txtbEcou.Focus();
                            txtbEcou.Select(oriIndex, 0);
                        }
                        break;
                    case CalculatorKeyType.DeleteAll:
                        txtbEcou.Text = "";
                        break;
                }

            }
            catch (Exception)
            {

            }
        }

        private void txtbEcou_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // The number pad shows only while txtbEcou has focus; losing focus collapses it.
                key_memnum.Visibility = Visibility.Visible;
            }
            catch { }
        }

        private void txtbEcou_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                key_memnum.Visibility = Visibility.Collapsed;
            }
            catch { }
        }

        /// <summary>
        /// Checks every edit as it happens. Text that is empty or not numeric shows a prompt. Text
        /// that is not an integer and longer than one character loses its last character. Integers
        /// longer than three digits are cut back the same way, so the box holds at most 999. After
        /// that, CheckShangqianmoney runs and values below 1 are trimmed. Any exception is
        /// swallowed.
        /// </summary>
        private void txtbEcou_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                string txt = txtbEcou.Text.Trim();
                if (string.IsNullOrEmpty(txt))
                {
                    Toast.makeText(gdVoucherPayKC, App.Current.TryFindResource("str_PleaseEnterTheNumberOfSheetsUsed").ToString()).show();
                    txtbEcou.Focus();
                    e.Handled = true;
                    return;
                }

                if (!string.IsNullOrEmpty(txt))
                {
                    if (!Patterns.IsNumber(txt))
                    {
                        Toast.makeText(gdVoucherPayKC, App.Current.TryFindResource("str_Thequantityformatisincorrect").ToString()).show();

                        txtbEcou.SelectAll();
                        txtbEcou.Focus();
                        e.Handled = true;
                        return;
                    }

                    if (!Patterns.IsInt(txt))
                    {
                        if (txt.Length > 1)
                        {
                            Toast.makeText(gdVoucherPayKC, App.Current.TryFindResource("str_Pleaseenterintegersgreaterthan0").ToString()).show();

                            txtbEcou.Text = txt.Remove(txt.Length - 1);
                            txtbEcou.Select(txtbEcou.Text.Length, 0);
                            e.Handled = true;
                            return;
                        }
                        Toast.makeText(gdVoucherPayKC, App.Current.TryFindResource("str_Pleaseenterintegersgreaterthan0").ToString()).show();

                        txtbEcou.SelectAll();
                        txtbEcou.Focus();

                        e.Handled = true;
                        return;
                    }
                    else
                    {
                        if (txt.Length > 3)
                        {
                            Toast.makeText(gdVoucherPayKC, App.Current.TryFindResource("str_EnterUpToThreeDigits").ToString()).show();

                            txtbEcou.Text = txt.Remove(txt.Length - 1);
                            txtbEcou.Select(txt.Length, 0);
                            e.Handled = true;
                            return;
                        }

                        // A count of 0, for example "0" or "00", passes CheckShangqianmoney
                        // because (0 - 1) * quanmoney is negative. It is then caught by the
                        // below-1 check that follows.
                        var count = Convert.ToInt32(txt);
                        if (!CheckShangqianmoney(count))
                        {
                            return;
                        }

                        if (Convert.ToInt32(txt) < 1)
                        {
                            Toast.makeText(gdVoucherPayKC, App.Current.TryFindResource("str_Pleaseenterintegersgreaterthan0").ToString()).show();

                            // Cutting the last character turns "0" into an empty box and "00" into
                            // "0".
                            txtbEcou.Text = txt.Remove(txt.Length - 1);
                            txtbEcou.Select(txt.Length, 0);

                            e.Handled = true;
                            return;
                        }

                        if (!string.IsNullOrEmpty(txtbEcou.Text))
                        {
                            txtbEcou.Select(txtbEcou.Text.Length, 0);
                        }
                    }
                }
            }
            catch { }

        }

        /// <summary>
        /// A touch focuses the box directly, which fires txtbEcou_GotFocus and shows the number
        /// pad.
        /// </summary>
        private void TxtbEcou_TouchDown(object sender, TouchEventArgs e)
        {
            //焦点
            (sender as TextBox).Focus();
        }

    }
}
