/*
 * Collects up to two remark values for a payment method and returns them as one string through
 * OnSuccessed. The constructor splits paymentCls.paymentremarkname on commas into one or two title
 * labels, each ending in a full-width colon, and hides the second input when only one title
 * exists. Unless Public.isFullKeyboard is set, a popup on-screen keyboard opens on mouse-up in an
 * input box and closes when the box loses focus. OK joins title plus text for each filled box with
 * '#', while cancel sends an empty string; both then close the window.
 */
using System.Windows.Controls;
using System.Windows;
using System;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.WpfControls;
using System.Windows.Input;
using System.Text.RegularExpressions;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    /// <summary>
    /// 支付方式备注信息输入框
    /// </summary>
    public partial class PayWayRemarkWindow
    {
        //备注数据格式，示例：五月优惠券:5223#跑腿小结：159904#   ，即原以前单个的备注信息，改为两个
        //原以前的Msg1，及 现在的 Msg11
        public delegate void OnSuccessHandler(string msgStrs);
        /// <summary>
        /// Raised by the OK and cancel handlers just before they close the window, so a handler
        /// must be attached first.
        /// </summary>
        public event OnSuccessHandler OnSuccessed;
        //键盘部分参考修改房台支付备注信息框的键盘
        private System.Windows.Controls.Primitives.Popup popupKeyboards;
        private TextBox focusedTextBox;
        public PayWayRemarkWindow(PelvaVia.Catering.Models.payment paymentCls)
        {
            try
            {
                InitializeComponent();
                // Each button runs the same handler for Click and TouchDown.
                btnCancel.Click += BtnCancel_Click;
                btnCancel.TouchDown += BtnCancel_Click;
                btnOk.Click += BtnOk_Click;
                btnOk.TouchDown += BtnOk_Click;
                // str_lbl_payment0 is used as a format string with the payment name as {0}.
                lblPaymentName.Content = string.Format(Application.Current.TryFindResource("str_lbl_payment0").ToString(), paymentCls.pmname);
                if (!string.IsNullOrEmpty(paymentCls.paymentremarkname))
                {
                    // RemoveEmptyEntries drops empty pieces, so "A,,B" yields two titles; titles
                    // after the second are ignored.
                    var lst = paymentCls.paymentremarkname.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    if (lst != null && lst.Length > 0)
                    {
                        if (lst.Length > 1)
                        {
                            // ASCII colons become full-width ones, and a full-width colon is
                            // appended when none is present; for example, "Ref" becomes "Ref：".
                            // BtnOk_Click later prefixes this label text to the entered value.
                            txtMsg1.Text = lst[0].Replace(':', '：');
                            if (!txtMsg1.Text.Trim().Contains("："))
                            {
                                txtMsg1.Text += "：";
                            }
                            txtMsg2.Text = lst[1].Replace(':', '：');
                            if (!txtMsg2.Text.Trim().Contains("："))
                            {
                                txtMsg2.Text += "：";
                            }
                            txtMsg2.Visibility = Visibility.Visible;
                            txtbQtBz2.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            txtMsg1.Text = lst[0].Replace(':', '：');
                            if (!txtMsg1.Text.Trim().Contains("："))
                            {
                                txtMsg1.Text += "：";
                            }
                            txtMsg2.Visibility = Visibility.Collapsed;
                            txtbQtBz2.Visibility = Visibility.Collapsed;
                        }
                        // Focus moves to the first input box only when at least one title was
                        // found.
                        txtbQtBz1.Focus();
                    }
                }
            }
            catch (Exception ex)
            {
                // Setup errors are logged and not rethrown, so the window can still be shown.
                Api.WriteLog("PayWayRemarkWindow", "PayWayRemarkWindow出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Needs popupKeyboards to exist, which TextBox_PreviewMouseUp ensures by creating it
        /// first. Closing and then reopening re-anchors the popup under tb, and StaysOpen follows
        /// whether tb currently holds keyboard focus.
        /// </summary>
        private void OpenKeyboards(TextBox tb)
        {
            //如为大键盘，则预先打开了，无需再打开
            if (Public.isFullKeyboard)
            {
                return;
            }
            popupKeyboards.IsOpen = false;
            popupKeyboards.PlacementTarget = tb;
            focusedTextBox = tb;
            popupKeyboards.IsOpen = true;
            popupKeyboards.StaysOpen = tb.IsKeyboardFocused;
        }

        /// <summary>
        /// Does nothing while the full keyboard is in use or before any popup has been created.
        /// </summary>
        private void CloseKeyboards()
        {
            //如为大键盘，则预先打开了，无需再打开
            if (!Public.isFullKeyboard)
            {
                if (popupKeyboards != null)
                {
                    popupKeyboards.IsOpen = false;
                }
            }
        }


        /// <summary>
        /// Each call builds a new popup whose KeyBoards control is bound to textBox and adds it to
        /// WindowShowDialog, replacing the popupKeyboards reference; PayWayRemarkWin_Unloaded
        /// clears that panel.
        /// </summary>
        private void CreateKeyboards(TextBox textBox)
        {
            popupKeyboards = new System.Windows.Controls.Primitives.Popup();
            popupKeyboards.AllowsTransparency = true;
            popupKeyboards.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            popupKeyboards.PopupAnimation = System.Windows.Controls.Primitives.PopupAnimation.Slide;
            popupKeyboards.IsOpen = false;
            KeyBoards keyboards = new KeyBoards(textBox);
            // The keyboard's Close event hides the popup through CloseKeyboards.
            keyboards.Close += KeyBoards_Close;
            popupKeyboards.Child = keyboards;
            WindowShowDialog.Children.Add(popupKeyboards);
        }

        private void KeyBoards_Close()
        {
            CloseKeyboards();
        }

        /// <summary>
        /// 为解决第一次打开键盘不会被隐藏
        /// </summary>
        private void TextBox_PreviewMouseUp(object sender, RoutedEventArgs e)
        {
            //PreviewMouseUp 模拟第一点击打开报错问题
            (sender as TextBox).Focus();
            //如为大键盘，则预先打开了，无需再打开
            if (!Public.isFullKeyboard)
            {
                // A new popup is built when none exists or the current one is closed, so the
                // keyboard is bound to the box just clicked; an open popup is reused.
                if (popupKeyboards == null || popupKeyboards.IsOpen == false)
                {
                    CreateKeyboards(sender as TextBox);
                }
                OpenKeyboards(sender as TextBox);
            }
        }

        /// <summary>
        /// Leaving an input box hides the popup keyboard.
        /// </summary>
        private void Text_LostFocus(object sender, RoutedEventArgs e)
        {
            CloseKeyboards();
        }

        /// <summary>
        /// With two boxes shown, each non-empty box contributes its title plus its text, and the
        /// parts are joined by '#'. For example, titles "A：" and "B：" with 5 and 7 give "A：5#B：7".
        /// A single filled box is sent alone, and two empty boxes send "". With one box shown, its
        /// title plus text or "" is sent. Emptiness is judged on trimmed text, but the untrimmed
        /// text is sent.
        /// </summary>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            //以前的备注说明是一个填写框，现在多了一个填写框
            if (txtbQtBz2.Visibility == Visibility.Visible)
            {
                //这种情况下不强制要求一定要填写，而是都为空时，直接关闭
                if (string.IsNullOrEmpty(txtbQtBz1.Text.Trim()) && string.IsNullOrEmpty(txtbQtBz2.Text.Trim()))
                {
                    OnSuccessed("");
                }
                else
                {
                    string msg1 = "";
                    if (!string.IsNullOrEmpty(txtbQtBz1.Text.Trim()))
                    {
                        msg1 = txtMsg1.Text + txtbQtBz1.Text;
                    }
                    if (!string.IsNullOrEmpty(txtbQtBz2.Text.Trim()))
                    {
                        if (string.IsNullOrEmpty(msg1))
                        {
                            msg1 = txtMsg2.Text + txtbQtBz2.Text;
                        }
                        else
                        {
                            msg1 = msg1 + "#" + txtMsg2.Text + txtbQtBz2.Text;
                        }
                    }
                    OnSuccessed(msg1);
                }
            }
            else
            {
                if (string.IsNullOrEmpty(txtbQtBz1.Text.Trim()))
                {
                    OnSuccessed("");
                }
                else
                {
                    string msg1 = txtMsg1.Text + txtbQtBz1.Text;
                    OnSuccessed(msg1);
                }

            }
            // DialogResult is true even when the remark sent was empty.
            DialogResult = true;
            Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Cancel also sends "", the same value an OK with empty boxes sends.
            OnSuccessed("");
            DialogResult = false;
            Close();
        }

        private void PayWayRemarkWin_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Removes the popups that CreateKeyboards added; any exception here is caught and
                // ignored.
                WindowShowDialog.Children.Clear();
            }
            catch (Exception ex)
            {
            }
        }

        //输入文本框不允许输入#分隔符（只允许在连接标题时自动输入）
        private void txtbQtBz_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                // Input made only of '#' is marked handled so it is not inserted, which keeps '#'
                // free for the separator that BtnOk_Click adds.
                Regex regex = new Regex("^[#]+$");
                e.Handled = regex.IsMatch(e.Text);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Touch moves focus to the tapped box, as TxtbQtBz2_TouchDown does for the second box.
        /// </summary>
        private void TxtbQtBz1_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }

        private void TxtbQtBz2_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }
    }
}
