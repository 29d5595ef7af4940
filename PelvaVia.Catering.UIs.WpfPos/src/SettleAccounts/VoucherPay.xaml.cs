/*
 * Lets the cashier pay with a voucher-style payment: a count is entered in txtbEcou and up to two
 * remarks can be typed, labelled from paymentremarkname. OK validates the count as a positive
 * integer, checks it against maxCount and the shangqianmoney/quanmoney ceiling through
 * CheckShangqianmoney, and checks the yajing amount. It then raises OnSuccessed with the joined
 * notes and the count, sets DialogResult and closes; Cancel raises OnSuccessed with empty notes
 * and count 1. Two input aids exist: a KeyBoards popup built lazily for whichever box is clicked,
 * and the key_memnum calculator shown only while txtbEcou has focus. txtbEcou_TextChanged
 * revalidates every change, including the ones the plus, minus and calculator handlers make.
 */
using SimpleReminder = PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    /// <summary>
    /// VoucherPay.xaml 的交互逻辑
    /// </summary>
    public partial class VoucherPay : Window
    {
        /// <summary>
        /// Set from youhuiMoney; the amount that count × quanmoney is compared against.
        /// </summary>
        double shangqianmoney;
        /// <summary>
        /// Value of one voucher, from paymentCls.money.
        /// </summary>
        double quanmoney;
        /// <summary>
        /// 是否限制上限金额：0否；1是
        /// </summary>
        int isLimitMoney;
        /// <summary>
        /// 押金可用金额
        /// </summary>
        double yajing;
        /// <summary>
        /// Built on first mouse-up in a text box and rebuilt whenever it is closed, so it is bound
        /// to the box that was clicked.
        /// </summary>
        Popup popupKeyboards;
        TextBox focusedTextBox;

        public delegate void OnSuccessHandler(string msgStrs, int count);
        public event OnSuccessHandler OnSuccessed;
        /// <summary>
        /// -1 means the count has no upper limit.
        /// </summary>
        int maxCount = -1;

        /// <summary>
        /// The whole setup is wrapped in try; on failure the error is logged and the window still
        /// opens with whatever was set before the exception.
        /// </summary>
        public VoucherPay(payment paymentCls, double youhuiMoney, int isLimitMoney = 0, int maxCount = -1,double depositMoney=0)
        {

            try
            {
                yajing = depositMoney;
                this.maxCount = maxCount;
                this.isLimitMoney = isLimitMoney;
                InitializeComponent();
                lblVoucherName.Content = paymentCls.pmname;
                this.shangqianmoney = youhuiMoney;
                quanmoney = paymentCls.money;

                // Only ispaymentremark == 1 shows the first remark box; the label text below is
                // set either way.
                if (paymentCls.ispaymentremark == 1)
                {
                    txtbQtBz1.Visibility = Visibility.Visible;
                }
                else
                {
                    txtbQtBz1.Visibility = Visibility.Collapsed;
                }

                if (!string.IsNullOrEmpty(paymentCls.paymentremarkname))
                {
                    // Labels come from a comma list with empty entries dropped, and ASCII colons
                    // become full-width ones, with one appended if missing: "A:,B" gives "A：" and
                    // "B："; entries past the second are ignored.
                    string[] paymentremarkname = paymentCls.paymentremarkname.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    if (paymentremarkname != null && paymentremarkname.Length > 0)
                    {
                        if (paymentremarkname.Length > 1)
                        {
                            txtMsg1.Text = paymentremarkname[0].Replace(':', '：');
                            if (!txtMsg1.Text.Trim().Contains('：')) { txtMsg1.Text += "："; }
                            txtMsg2.Text = paymentremarkname[1].Replace(':', '：');
                            if (!txtMsg2.Text.Trim().Contains('：')) { txtMsg2.Text += "："; }
                            txtMsg2.Visibility = Visibility.Visible;
                            txtbQtBz2.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            txtMsg1.Text = paymentremarkname[0].Replace(':', '：');
                            if (!txtMsg1.Text.Trim().Contains('：')) { txtMsg1.Text += "："; }
                            txtMsg2.Visibility = Visibility.Collapsed;
                            txtbQtBz2.Visibility = Visibility.Collapsed;
                        }
                        // Focus goes to the first remark box only when at least one label was
                        // read.
                        txtbQtBz1.Focus();
                    }
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("VoucherPay", "VoucherPay出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }

            // Cancel reports empty notes with count 1, then DialogResult false tells a ShowDialog
            // caller nothing was paid.
            OnSuccessed.Invoke("", 1);
            this.DialogResult = false;
            Close();
        }

        /// <summary>
        /// 确认
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }

            #region 检查数量是不是符合要求
            // An empty count is rejected before any parse, so Convert.ToInt32 below only sees text
            // that passed Patterns.IsNumber and Patterns.IsInt.
            if (string.IsNullOrEmpty(txtbEcou.Text.Trim()))
            {
                Toast.makeText(gdVoucherPay, System.Windows.Application.Current.TryFindResource("str_PleaseEnterTheNumberOfSheetsUsed").ToString()).show();
                txtbEcou.Focus();
                return;
            }
            if (!string.IsNullOrEmpty(txtbEcou.Text.Trim()))
            {
                if (!Patterns.IsNumber(txtbEcou.Text.ToString().Trim()))
                {
                    Toast.makeText(gdVoucherPay, System.Windows.Application.Current.TryFindResource("str_Thequantityformatisincorrect").ToString()).show();
                    txtbEcou.Focus();
                    txtbEcou.SelectAll();
                    return;
                }
                if (!Patterns.IsInt(txtbEcou.Text.ToString().Trim()) && txtbEcou.Text.Length >= 1)
                {
                    txtbEcou.Focus();
                    txtbEcou.SelectAll();
                    Toast.makeText(gdVoucherPay, System.Windows.Application.Current.TryFindResource("str_Pleaseenterintegersgreaterthan0").ToString()).show();
                    return;
                }

                // Rejects 0 and negatives, so count is at least 1 from here on.
                if (Convert.ToInt32(txtbEcou.Text.Trim()) < 1)
                {
                    txtbEcou.Focus();
                    txtbEcou.SelectAll();
                    Toast.makeText(gdVoucherPay, System.Windows.Application.Current.TryFindResource("str_Pleaseenterintegersgreaterthan0").ToString()).show();
                    return;
                }
            }
            #endregion

            int count = Convert.ToInt32(txtbEcou.Text.Trim());
            // CheckShangqianmoney shows its own message and moves the caret, so a failure just
            // returns and the window stays open.
            if (!CheckShangqianmoney(count))
            { return; }

            // With a positive yajing, the vouchers' total must fit in shangqianmoney minus yajing:
            // quanmoney 50, count 3, shangqianmoney 200, yajing 80 gives 150 > 120, so the
            // reminder shows and nothing is reported.
            if (yajing > 0 && quanmoney * count > (shangqianmoney - yajing))
            {
                new SimpleReminder(Application.Current.FindResource("m_202206061426").ToString(), 2).ShowDialog();
                return;
            }



            #region 用备注1、备注2付款
            // Each filled remark becomes its label plus the raw text, and two are joined with "#":
            // labels "A：" and "B：" with entries x and y give "A：x#B：y"; only y filled gives "B：y";
            // both empty give "".
            if (txtbQtBz2.Visibility == Visibility.Visible)
            {
                if (string.IsNullOrEmpty(txtbQtBz1.Text.Trim()) && string.IsNullOrEmpty(txtbQtBz2.Text.Trim()))
                {
                    OnSuccessed.Invoke("", count);
                }
                else
                {
                    string notes = "";
                    if (!string.IsNullOrEmpty(txtbQtBz1.Text.Trim()))
                    {
                        notes = this.txtMsg1.Text + this.txtbQtBz1.Text;
                    }
                    if (!string.IsNullOrEmpty(txtbQtBz2.Text.Trim()))
                    {
                        if (string.IsNullOrEmpty(notes))
                        {
                            notes = this.txtMsg2.Text + this.txtbQtBz2.Text;
                        }
                        else
                        {
                            notes = notes + "#" + this.txtMsg2.Text + this.txtbQtBz2.Text;
                        }
                    }
                    OnSuccessed.Invoke(notes, count);
                }

            }
            else
            {
                // With one remark box, the notes are its label plus its text, or empty when
                // nothing was typed.
                if (string.IsNullOrEmpty(txtbQtBz1.Text.Trim()))
                {
                    OnSuccessed.Invoke("", count);
                }
                else
                {
                    OnSuccessed.Invoke(this.txtMsg1.Text + this.txtbQtBz1.Text, count);
                }
            }
            #endregion

            // The callback has already run before DialogResult is set, so the caller gets the
            // notes even if it reads only the event.
            this.DialogResult = true;
            Close();
        }

        /// <summary>
        /// 获取键盘弹出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_PreviewMouseUp(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).Focus();
            // The popup is rebuilt whenever it is closed because KeyBoards binds to one box at
            // construction; each rebuild adds another Popup to WindowShowDialog.
            if (!Public.isFullKeyboard)
            {
                if (popupKeyboards == null || !popupKeyboards.IsOpen)
                {
                    CreateKeyboards(sender as TextBox);
                }
                OpenKeyboards(sender as TextBox);
            }
        }

        /// <summary>
        /// 禁止录入#
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtbQtBz_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                // The pattern matches input made only of '#', and Handled = true drops it, so '#'
                // cannot be typed and stays usable as the remark separator above.
                System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("^[#]+$");
                e.Handled = regex.IsMatch(e.Text);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Checks maxCount first, then the amount ceiling, and returns false after showing a
        /// message. The ceiling applies only when quanmoney &gt; 0 and isLimitMoney is 0, and it
        /// allows the last voucher to overshoot. Example: quanmoney 30, shangqianmoney 100: count 4
        /// passes because 3 × 30 = 90 &lt; 100, count 5 fails because 120 ≥ 100, and the message
        /// shows max = ceil(100 / 30) = 4.
        /// </summary>
        bool CheckShangqianmoney(int count)
        {

            if (maxCount != -1 && count > maxCount)
            {
                txtbEcou.Focus();
                // Puts the caret at the end so further typing continues the number.
                txtbEcou.Select(txtbEcou.Text.Length, 0);
                new SimpleReminder(string.Format(Application.Current.FindResource("m_202204261537").ToString(), maxCount), 2).ShowDialog();
                return false;
            }

            if (quanmoney > 0 && ((Convert.ToInt32(count) - 1) * quanmoney >= shangqianmoney) && isLimitMoney == 0)
            {

                txtbEcou.Focus();
                txtbEcou.Select(txtbEcou.Text.Length, 0);
                int max = Convert.ToInt32(Math.Ceiling(shangqianmoney / quanmoney));
                Toast.makeText(gdVoucherPay, string.Format(System.Windows.Application.Current.TryFindResource("str_UseToCompleteThePayment").ToString(), max)).show();
                return false;
            }
            return true;
        }
        /// <summary>
        /// 增加优惠券数量
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void jia_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }

            // Empty or non-numeric text restarts at 1; otherwise the count is incremented, and a
            // count that fails the check leaves the text as it was.
            int count = 0;
            if (string.IsNullOrEmpty(txtbEcou.Text.Trim()))
            {
                count = 1;
            }
            else if (!Patterns.IsNumber(txtbEcou.Text.ToString().Trim()))
            {
                count = 1;
            }
            else
            {
                count = Convert.ToInt32(txtbEcou.Text.Trim());
                count++;
            }

            if (!CheckShangqianmoney(count))
            { return; }

            // Setting Text raises txtbEcou_TextChanged, which validates the new value again.
            txtbEcou.Text = count.ToString();

        }

        /// <summary>
        /// 减少优惠券数量
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void jian_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }


            // Decrementing floors at 1 and skips CheckShangqianmoney; setting Text still runs the
            // TextChanged checks.
            int count = 0;
            if (string.IsNullOrEmpty(txtbEcou.Text.Trim()))
            {
                count = 1;
            }
            else if (!Patterns.IsNumber(txtbEcou.Text.ToString().Trim()))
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
            txtbEcou.Text = count.ToString();

        }


        #region  键盘
        private void Text_LostFocus(object sender, RoutedEventArgs e)
        {
            CloseKeyboards();
        }
        private void OpenKeyboards(TextBox tb)
        {
            if (Public.isFullKeyboard) { return; }
            // Closing, moving PlacementTarget and then reopening shows the popup below the given
            // box.
            popupKeyboards.IsOpen = false;
            popupKeyboards.PlacementTarget = tb;
            this.focusedTextBox = tb;

            popupKeyboards.IsOpen = true;
            // When the box lacks keyboard focus StaysOpen is false, so WPF closes the popup on a
            // click outside it.
            popupKeyboards.StaysOpen = tb.IsKeyboardFocused;
        }
        private void CloseKeyboards()
        {
            if (Public.isFullKeyboard) { return; }
            if (popupKeyboards != null)
            {
                popupKeyboards.IsOpen = false;
            }
        }
        private void CreateKeyboards(TextBox textBox)
        {
            popupKeyboards = new Popup();
            popupKeyboards.AllowsTransparency = true;
            popupKeyboards.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;

            popupKeyboards.PopupAnimation = PopupAnimation.Slide;
            popupKeyboards.IsOpen = false;

            KeyBoards keyboards = new KeyBoards(textBox);
            keyboards.Close += KeyBoards_Close;
            popupKeyboards.Child = keyboards;

            // Hosted in WindowShowDialog, so the popup belongs to this window.
            this.WindowShowDialog.Children.Add(popupKeyboards);
        }

        private void KeyBoards_Close()
        {
            CloseKeyboards();
        }
        #endregion



        #region  获取焦点、失去焦点事件  弹出小键盘
        private void key_memnum_SubmitClick(object sender, EventArgs e)
        {
            try
            {
                // Hiding the calculator and moving focus to txt_focus ends entry; the focus move
                // also raises txtbEcou_LostFocus.
                key_memnum.Visibility = System.Windows.Visibility.Hidden;
                txt_focus.Focus();
            }
            catch
            {
            }
        }
        private void key_memnum_NumClick(object sender, CalculatorArgs e)
        {
            // 非法录入
            string num = e.Num;
            // Keys that deliver no text are ignored, whatever their type.
            if (string.IsNullOrEmpty(num))
            {
                return;
            }

            // 开始处理
            CalculatorKeyType keyType = e.KeyType;
            switch (keyType)
            {
                case CalculatorKeyType.Num:
                case CalculatorKeyType.Point:
                    // The key text replaces the selection at the caret, and the caret moves past
                    // it: text "12" with the caret at 1 and key "5" gives "152" with the caret at
                    // 2; "00" advances it by 2. A decimal point is inserted the same way and left
                    // for TextChanged to reject.
                    int selectPosition = this.txtbEcou.SelectionStart;
                    this.txtbEcou.Text = this.txtbEcou.Text.Substring(0, selectPosition) + num + this.txtbEcou.Text.Substring(selectPosition + this.txtbEcou.SelectedText.Length);
                    if (num.Equals("00"))
                    {
                        selectPosition += 2;
                    }
                    else
                    {
                        selectPosition += 1;
                    }
                    this.txtbEcou.Select(selectPosition, 0);
                    break;
                case CalculatorKeyType.Delete:
                    {
                        int index = this.txtbEcou.SelectionStart;
                        // With a selection, the selection is deleted; otherwise the character
                        // before the caret is. "152" with the caret at 2 becomes "12" with the
                        // caret at 1, and a caret at 0 with no selection changes nothing.
                        int tempIndex = txtbEcou.SelectedText.Length > 0 ? index : index - 1;
                        if (index != 0 || this.txtbEcou.SelectedText.Length > 0)
                        {
                            this.txtbEcou.Text = this.txtbEcou.Text.Substring(0, tempIndex) + this.txtbEcou.Text.Substring(index + this.txtbEcou.SelectedText.Length);
                            this.txtbEcou.Focus();
                            this.txtbEcou.Select(tempIndex, 0);
                        }
                    }
                    break;
                case CalculatorKeyType.DeleteAll:
                    this.txtbEcou.Text = "";
                    break;
            }

        }

        /// <summary>
        /// The calculator is visible only while txtbEcou has focus, so it always types into that
        /// box.
        /// </summary>
        private void txtbEcou_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                key_memnum.Visibility = System.Windows.Visibility.Visible;
            }
            catch
            {
            }
        }
        private void txtbEcou_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                key_memnum.Visibility = System.Windows.Visibility.Collapsed;
            }
            catch
            {
            }
        }
        #endregion



        /// <summary>
        /// 校验录入的张数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtbEcou_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                string count = txtbEcou.Text.Trim();
                // Clearing the box only prompts; it does not restore a value.
                if (string.IsNullOrEmpty(count))
                {
                    Toast.makeText(gdVoucherPay, System.Windows.Application.Current.TryFindResource("str_PleaseEnterTheNumberOfSheetsUsed").ToString()).show();
                    this.txtbEcou.Focus();
                    e.Handled = true;
                    return;
                }
                if (!string.IsNullOrEmpty(count))
                {
                    if (!Patterns.IsNumber(count))
                    {
                        Toast.makeText(gdVoucherPay, System.Windows.Application.Current.TryFindResource("str_Thequantityformatisincorrect").ToString()).show();
                        this.txtbEcou.SelectAll();
                        this.txtbEcou.Focus();
                        e.Handled = true;
                        return;
                    }
                    if (!Patterns.IsInt(count))
                    {
                        // A non-integer of two or more characters loses its last character, for
                        // example "1." becomes "1". A single bad character stays and is selected
                        // so the next key replaces it.
                        if (count.Length > 1)
                        {
                            Toast.makeText(gdVoucherPay, System.Windows.Application.Current.TryFindResource("str_Pleaseenterintegersgreaterthan0").ToString()).show();
                            txtbEcou.Text = count.Remove(count.Length - 1);
                            txtbEcou.Select(txtbEcou.Text.Length, 0);
                            e.Handled = true;
                            return;
                        }
                        Toast.makeText(gdVoucherPay, System.Windows.Application.Current.TryFindResource("str_Pleaseenterintegersgreaterthan0").ToString()).show();
                        this.txtbEcou.SelectAll();
                        this.txtbEcou.Focus();
                        e.Handled = true;
                        return;
                    }

                    // At most three digits: "1234" becomes "123" with a toast.
                    if (count.Length > 3)
                    {
                        Toast.makeText(gdVoucherPay, System.Windows.Application.Current.TryFindResource("str_EnterUpToThreeDigits").ToString()).show();
                        txtbEcou.Text = count.Remove(count.Length - 1);
                        txtbEcou.Select(count.Length, 0);
                        e.Handled = true;
                        return;
                    }
                    // On a failed limit check the text is left as typed; BtnOk_Click runs the same
                    // check again and refuses it.
                    if (!CheckShangqianmoney(Convert.ToInt32(count)))
                    { return; }

                    // "0" has its last character removed, leaving an empty box, and the re-raised
                    // handler then shows the empty-count prompt.
                    if (Convert.ToInt32(count) < 1)
                    {
                        Toast.makeText(gdVoucherPay, System.Windows.Application.Current.TryFindResource("str_Pleaseenterintegersgreaterthan0").ToString()).show();
                        txtbEcou.Text = count.Remove(count.Length - 1);
                        txtbEcou.Select(count.Length, 0);
                        e.Handled = true;
                        return;
                    }

                    if (!string.IsNullOrEmpty(this.txtbEcou.Text))
                    {
                        this.txtbEcou.Select(this.txtbEcou.Text.Length, 0);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Touch input focuses the box directly, which also shows the calculator through
        /// txtbEcou_GotFocus.
        /// </summary>
        private void TxtbEcou_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }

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
