/*
 * Shows a full-screen, dimmed modal dialog where the operator confirms or edits a mobile-payment
 * refund amount. The constructor shows the payment name with the maximum amount m1 and pre-fills
 * the editable box t2 with m2. When editing is not allowed, the box is disabled and keypad clicks
 * are ignored. Otherwise, keypad clicks insert text at the caret, typed input is limited to digits
 * and points, and the text-changed handler drops trailing characters that break the amount
 * pattern. OK checks the amount before setting DialogResult to true, after which callers read
 * PayMoney.
 */
using SimpleReminder = PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
using PelvaVia.Catering.WpfControls;
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using PelvaVia.Catering.Commons;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.RefundWindow
{
    /// <summary>
    /// MobileRefundWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MobileRefundWindow : Window
    {
        /// <summary>
        /// Upper bound for the refund, taken from m1; BtnOk_Click rejects any entered amount above
        /// it.
        /// </summary>
        double money = 0;
        /// <summary>
        /// Empty text yields 0; otherwise the box text is parsed directly with double.Parse,
        /// relying on the checks that BtnOk_Click runs before closing.
        /// </summary>
        public double PayMoney
        {
            get
            {
                if (!string.IsNullOrEmpty(t2.Text))
                    return double.Parse(t2.Text);
                return 0;
            }
        }

        bool IsChangeMoney = true;
        public MobileRefundWindow(string paymentName, double m1, double m2, bool isChangeMoney)
        {
            money = m1;
            IsChangeMoney = isChangeMoney;
            InitializeComponent();
            ResizeMode = ResizeMode.NoResize;
            this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // Black at 70% opacity, with transparency allowed and the window maximized, dims
            // everything behind the dialog.
            this.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
            this.Background.Opacity = 0.7;
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
            WindowState = WindowState.Maximized;
            ShowInTaskbar = false;
            // For example, m1 of 12.5 is shown as the name followed by "：12.50".
            t1.Text = paymentName + "：" + m1.ToString("f2");
            t2.Text = m2.ToString("f2");
            // The early return skips focusing and selecting, so a disabled box gets no
            // preselection.
            if (!isChangeMoney)
            {
                t2.IsEnabled = false;
                return;
            }
            t2.Focus();
            t2.SelectAll();
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            double temp1 = 0;
            // A failed parse leaves temp1 at 0, so empty or unparsable text gets the same reminder
            // as a zero amount.
            double.TryParse(t2.Text, out temp1);
            if (temp1 == 0)
            {
                new SimpleReminder(Application.Current.FindResource("str_Enterintegersgreaterthan0").ToString(), 2).ShowDialog();
                t2.Focus();
                t2.SelectAll();
                return;
            }
            // The text must be one or more digits, an optional single character, then at most two
            // digits; for example "12.345" is rejected.
            if (!new Regex(@"^\d+(.)?\d{0,2}$").IsMatch(t2.Text.Trim()))
            {
                new SimpleReminder(Application.Current.FindResource("str_Enterintegersgreaterthan0").ToString(), 2).ShowDialog();
                t2.Focus();
                t2.SelectAll();
                return;
            }
            // An amount above m1 keeps the dialog open and reselects the text.
            if(temp1>money)
            {
                new SimpleReminder(Application.Current.FindResource("m_202201060926").ToString(), 2).ShowDialog();
                t2.Focus();
                t2.SelectAll();
                return;
            }
            this.DialogResult = true;
            this.Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            this.DialogResult = false;
            Close();
        }

        private void CalcltForCharge_NumClick(object sender, CalculatorArgs e)
        {
            try
            {
                // Keypad input is ignored when the amount is fixed.
                if (!IsChangeMoney) return;
                int selectedIndex;
                string st = e.Num;
                if (string.IsNullOrEmpty(st))
                    return;
                CalculatorKeyType type = e.KeyType;
                switch (type)
                {
                    case CalculatorKeyType.Num:
                    case CalculatorKeyType.Point:
                        selectedIndex = t2.SelectionStart;
                        // Replaces the selection, or inserts at the caret if nothing is selected;
                        // for example "12" with the caret at 1 and key "5" becomes "152" with the
                        // caret moved to 2.
                        t2.Text = t2.Text.Substring(0, selectedIndex) + st + t2.Text.Substring(selectedIndex + t2.SelectedText.Length);
                        // The "00" key inserts two characters, so the caret advances by two.
                        if (st.Equals("00"))
                            selectedIndex = selectedIndex + 2;
                        else
                            selectedIndex = selectedIndex + 1;
                        t2.Focus();
                        t2.Select(selectedIndex, 0);
                        break;
                    case CalculatorKeyType.Delete:
                        selectedIndex = t2.SelectionStart;
                        // With a selection, the selection is removed and the caret stays at its
                        // start; without one, the character before the caret is removed. For
                        // example "152" with the caret at 2 becomes "12" with the caret at 1. At
                        // position 0 with no selection nothing changes.
                        int deleteIndex = t2.SelectedText.Length > 0 ? selectedIndex : selectedIndex - 1;
                        if (selectedIndex != 0 || t2.SelectedText.Length > 0)
                        {
                            t2.Text = t2.Text.Substring(0, deleteIndex) + t2.Text.Substring(selectedIndex + t2.SelectedText.Length);
                            t2.Focus();
                            t2.Select(deleteIndex, 0);
                        }

                        break;
                    case CalculatorKeyType.DeleteAll:
                        break;
                    case CalculatorKeyType.OK:
                        break;
                }

            }
            catch (Exception ex)
            {
                // Keypad errors are logged with source, inner exception, message and stack trace
                // instead of being thrown.
                WebUtils.WriteLog("MobileRefundWindow(移动支付退款)，", "CalcltForCharge_NumClick(键盘点击出错):" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        private void t2_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Assigning Text here can raise TextChanged again, so trimming, collapsing ".." and
            // dropping a last character can repeat until the text settles.
            t2.Text = t2.Text.Trim();
            t2.Text = t2.Text.Replace("..", ".");
            if (t2.Text.Length > 1)
            {
                // A trailing point is kept as is, so "12." survives while the decimals are still
                // to be typed.
                if (t2.Text.Substring(t2.Text.Length - 1) == ".")
                {
                    t2.Select(t2.Text.Length, 0);
                    return;
                }
                if (!new Regex(@"^\d+(.)?\d{0,2}$").IsMatch(t2.Text.Trim()))
                {
                    // Drops only the last character; for example "12.345" becomes "12.34".
                    t2.Text = t2.Text.ToString().Trim().Remove(Math.Max(t2.Text.Trim().Length - 1, 0));
                    t2.Select(t2.Text.Length, 0);
                    return;
                }
            }

            t2.Select(t2.Text.Length, 0);
        }

        private void t2_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Each typed character must be a digit or a point; anything else is marked handled and
            // never reaches the box.
            if (!new Regex("^[0-9.]$").IsMatch(e.Text))
                e.Handled = true;
        }
    }
}
