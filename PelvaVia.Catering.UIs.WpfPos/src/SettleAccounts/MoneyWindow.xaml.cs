/*
 * Shows a full-screen, dimmed dialog that takes one amount in txtTip and returns it through Money
 * with DialogResult true. The constructor stores the amounts it is given and pre-fills txtTip from
 * gratuity; for pmtype 1 it also shows the zl label. txtTip_TextChanged strips bad keystrokes as
 * the user types and, for pmtype 1, recomputes the figure shown in zl. queding_Click validates the
 * text again with CheckTip, rounds it to two places and checks it against yajing before closing.
 * The focus handlers attach a PreviewMouseDown hook while txtTip is unfocused and remove it when
 * focus returns.
 */
using SimpleReminder = PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder;
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    /// <summary>
    /// MoneyWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MoneyWindow
    {
        int pmtype;
        /// <summary>
        /// These hold the constructor arguments for the later checks: yajing comes from
        /// depositMoney, and zhaoling and shangqian are read only by the pmtype 1 zl calculation.
        /// </summary>
        double gratuity = 0, zhaoling = 0, yajing = 0, shangqian = 0; //上欠
        /// <summary>
        /// A nonzero isEdit stops yajing from being subtracted from gratuity in the prefill and in
        /// the upper limit; isEdit 1 also subtracts shangqian in the zl calculation.
        /// </summary>
        int isEdit = 0;

        /// <summary>
        /// Money starts as the passed gratuity, so a cancelled dialog leaves that value;
        /// queding_Click overwrites it with the rounded entry.
        /// </summary>
        public double Money { get; set; }
        public MoneyWindow(int pmType, string title, string tbName, double gratuity = 0, double shangqian = 0,
            double zhaoling = 0, double depositMoney = 0, int isEdit = 0)
        {
            InitializeComponent();

            this.isEdit = isEdit;
            pmtype = pmType;
            this.shangqian = shangqian;
            yajing = depositMoney;
            this.zhaoling = zhaoling;
            this.gratuity = gratuity;

            ResizeMode = ResizeMode.NoResize;
            Width = SystemParameters.PrimaryScreenWidth;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // Black at 0.7 opacity on a borderless, transparent, maximized window gives a dimmed
            // backdrop behind the dialog content.
            Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color) System.Windows.Media.ColorConverter.ConvertFromString("#000000"));
            Background.Opacity = 0.7;
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
            WindowState = WindowState.Maximized;
            ShowInTaskbar = false;
            Money = gratuity;
            this.title.Content = title;
            tb.Text = tbName;
            // The box is pre-filled only when gratuity is positive.
            if (gratuity > 0)
            {
                // Types 1, 3, 7 and 12 pre-fill the full gratuity. Other types pre-fill gratuity
                // minus the deposit unless editing; for example, gratuity 120 with deposit 20 and
                // isEdit 0 gives 100.00.
                if (pmtype == 1 || pmtype == 3 || pmtype == 7||pmtype==12)
                {
                    txtTip.Text = gratuity.ToString("0.00");
                }
                else
                {
                    txtTip.Text = (gratuity - (isEdit == 0 ? depositMoney : 0)).ToString("0.00");
                }
                // Selecting the text lets the first keystroke replace the pre-filled figure.
                txtTip.SelectAll();
            }
            txtTip.Focus();

            // Only pmType 1 narrows txtTip and shows zl, as the str_Change resource text followed
            // by zhaoling to two decimals.
            if (pmType == 1)
            {
                txtTip.Width = 100;
                zl.Visibility = Visibility.Visible;

               zl.Content = Application.Current.FindResource("str_Change") + zhaoling.ToString("f2");

            }
        }

        /// <summary>
        /// Closes with DialogResult false, and Money keeps whatever it held.
        /// </summary>
        private void quxiao_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            DialogResult = false;
            Close();
        }

        private void queding_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            // CheckTip shows a toast and refocuses txtTip on empty or IsMoney2-rejected text, so
            // returning here keeps the dialog open.
            if (!CheckTip(txtTip.Text.Trim()))
            {
                return;
            }
            // double.Parse relies on CheckTip having accepted the text. Rounding is half away from
            // zero, so 7.125 becomes 7.13.
            Money = System.Math.Round(double.Parse(txtTip.Text.Trim()), 2, MidpointRounding.AwayFromZero);
            // Limits apply only when a positive yajing was passed.
            if (yajing > 0)
            {
                // For these four types the amount must be at least yajing. A smaller amount
                // refocuses txtTip, shows a SimpleReminder with yajing formatted into its text,
                // and leaves the dialog open.
                if (pmtype == 1 || pmtype == 3 || pmtype == 7||pmtype==12)
                {
                    if (Money < yajing)
                    {
                        txtTip.Focus();
                        txtTip.SelectAll();
                        new SimpleReminder(string.Format(Application.Current.FindResource("m_202206061425").ToString(),
                            yajing.ToString("f2")), 2).ShowDialog();
                        return;
                    }
                }
                else
                {
                    // Other types may not exceed what remains after the deposit, e.g. gratuity 120
                    // and deposit 20 reject anything over 100; in edit mode the full gratuity is the limit.
                    if (Money > gratuity - (isEdit == 0 ? yajing : 0))
                    {
                        txtTip.Focus();
                        txtTip.SelectAll();
                        new SimpleReminder(Application.Current.FindResource("m_202206061426").ToString(),
                            2).ShowDialog();
                        return;
                    }
                }
            }

            // This line is reached only after CheckTip and the yajing rule both pass.
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// Removing a character here changes Text again, which re-enters this handler with the
        /// shorter string.
        /// </summary>
        private void txtTip_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtTip.Text.Trim()))
            {
                // The pattern allows digits with at most one dot: "12", "12." and "12.5" pass,
                // while "1a" and "1.2.3" fail. On failure the last character is removed.
                Regex regex = new Regex("^[0-9]{1,100}[.]?[0-9]*$");
                if (!regex.IsMatch(txtTip.Text.ToString().Trim()))
                {
                    txtTip.Text = txtTip.Text.ToString().Remove(txtTip.Text.Length - 1);
                    Toast.makeText(gdTipping,
                        Application.Current.TryFindResource("str_Enterintegersgreaterthan0").ToString()).show();
                    return;
                }

                // Values over 100000000 lose their last character; for example, 100000001 becomes
                // 10000000.
                if (double.Parse(txtTip.Text.ToString().Trim()) > 100000000)
                {
                    txtTip.Text = txtTip.Text.ToString().Remove(txtTip.Text.Length - 1);
                    return;
                }

                // IsMoney2 is a further check after the pattern; failing it only shows a toast and
                // leaves the text as typed.
                if (!ValidateUtil.IsMoney2(txtTip.Text.ToString().Trim()))
                {
                    Toast.makeText(gdTipping,
                        Application.Current.TryFindResource("str_Enterintegersgreaterthan0").ToString()).show();
                    return;
                }

                // zl shows the entry minus gratuity, plus zhaoling when zhaoling is positive, or
                // minus shangqian when isEdit is 1. For example, entry 150 with gratuity 120,
                // zhaoling 0 and isEdit 0 shows 30.00. Zero or negative results show 0.00, and z
                // stays 0 when no branch matches.
                if (pmtype == 1)
                {
                    double z = 0;
                    if (zhaoling > 0)
                    {
                        z = System.Math.Round(double.Parse(txtTip.Text.Trim()) - gratuity + zhaoling, 2,
                            MidpointRounding.AwayFromZero);
                    }
                    else if(isEdit==0)
                    {
                        z = System.Math.Round(double.Parse(txtTip.Text.Trim()) - gratuity, 2,
                            MidpointRounding.AwayFromZero);
                    }
                    else if (isEdit == 1)
                    {
                        z = System.Math.Round(double.Parse(txtTip.Text.Trim()) - gratuity - shangqian, 2,
                            MidpointRounding.AwayFromZero);
                    }
                    zl.Content = Application.Current.FindResource("str_Change")+ " " + (z > 0 ? z.ToString("f2") : "0.00");
                }
            }
        }

        /// <summary>
        /// This hook is attached only while txtTip is unfocused. Marking the press handled keeps
        /// the click from reaching the TextBox's own mouse handling, and the Focus call then lets
        /// txtTip_GotFocus select all the text.
        /// </summary>
        private void txtTip_PreviewMouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            (sender as System.Windows.Controls.TextBox).Focus();
        }

        /// <summary>
        /// The hook is re-attached each time focus leaves, so the next click selects all the text
        /// again.
        /// </summary>
        private void txtTip_LostFocus(object sender, RoutedEventArgs e)
        {
            (sender as System.Windows.Controls.TextBox).PreviewMouseDown += txtTip_PreviewMouseDown;
        }

        /// <summary>
        /// The local variable shadows the txtTip field but refers to the sender. Detaching the hook
        /// lets later clicks place the caret normally.
        /// </summary>
        private void txtTip_GotFocus(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.TextBox txtTip = sender as System.Windows.Controls.TextBox;
            txtTip.SelectAll();
            txtTip.PreviewMouseDown -= txtTip_PreviewMouseDown;
        }

        /// <summary>
        /// Returns false for an empty string or one IsMoney2 rejects, after showing a toast and
        /// refocusing txtTip; the caller passes trimmed text.
        /// </summary>
        private bool CheckTip(string tip)
        {
            if (tip == "")
            {
                Toast.makeText(gdTipping,
                    Application.Current.TryFindResource("str_Pleaseenterthecorrectamount").ToString()).show();
                txtTip.Focus();
                return false;
            }

            if (!ValidateUtil.IsMoney2(tip))
            {
                Toast.makeText(gdTipping,
                    Application.Current.TryFindResource("str_Enterintegersgreaterthan0").ToString()).show();
                txtTip.Focus();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Touch input focuses the box directly.
        /// </summary>
        private void TxtTip_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as System.Windows.Controls.TextBox).Focus();
        }
    }
}
