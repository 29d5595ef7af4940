/*
 * Edits the lock-screen timeout kept in the application's appSettings under the key overtimeset.
 * The constructor loads the current value into txtTableno, an on-screen calculator edits that box
 * at the caret, and TextChanged caps its length at 8 characters. Confirming validates a non-empty
 * entry as a number of at least 10, writes it to the exe configuration file, and refreshes the
 * section so later reads see the new value. An empty entry skips validation and is saved as an
 * empty string.
 */
namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    using PelvaVia.Catering.Commons;
    using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
    using PelvaVia.Catering.WpfControls;
    using System;
    using System.Configuration;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// OverTimeSet 用于設置鎖屏超時時間
    /// </summary>
    public partial class OverTimeSet : Window
    {
        /// <summary>
        /// Text box the calculator writes into; it is set when the box gets focus, or on the first
        /// key press if focus has not set it yet.
        /// </summary>
        private TextBox tbname;
        public OverTimeSet()
        {
            InitializeComponent();
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
            this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
            this.txtTableno.Focus();
            if (ConfigurationManager.AppSettings["overtimeset"] != null)
            {
                this.txtTableno.Text = ConfigurationManager.AppSettings["overtimeset"].ToString();
                this.txtTableno.SelectAll();
            }
            else
            {
                this.txtTableno.Text = "";
            }
        }
        private void calculator1_NumClick(object sender, CalculatorArgs e)
        {
            if (tbname == null)
                tbname = txtTableno;

            int start;
            string num = e.Num;
            if (string.IsNullOrEmpty(num))
            {
                return;
            }

            switch (e.KeyType)
            {
                case CalculatorKeyType.Num:
                case CalculatorKeyType.Point:
                    // Replaces any selection with the key text at the caret. For example, with
                    // "12" and the caret after "1", pressing 5 gives "152" and moves the caret to
                    // 2.
                    start = tbname.SelectionStart;
                    tbname.Text = tbname.Text.Substring(0, start) + num + tbname.Text.Substring(start + tbname.SelectedText.Length);
                    // The "00" key inserts two characters, so the caret advances by two instead of
                    // one.
                    if (num == "00")
                    {
                        start += 2;
                    }
                    else
                    {
                        start++;
                    }
                    tbname.Focus();
                    tbname.Select(start, 0);
                    return;
                case CalculatorKeyType.Delete:
                    start = tbname.SelectionStart;
                    // With a selection, deletion starts at the selection; without one, it removes
                    // the character before the caret. For example, "123" with the caret at 2
                    // becomes "13" with the caret at 1.
                    int startindex = tbname.SelectedText.Length > 0 ? start : start - 1;

                    // Nothing is deleted when the caret is at the start with nothing selected,
                    // because there is no preceding character.
                    if (start != 0 || tbname.SelectedText.Length > 0)
                    {
                        tbname.Text = tbname.Text.Substring(0, startindex) + tbname.Text.Substring(start + tbname.SelectedText.Length);
                        tbname.Focus();
                        tbname.Select(startindex, 0);
                    }
                    return;
            }
        }

        private void queding_Click(object sender, RoutedEventArgs e)
        {
            if (null != e)
            {
                e.Handled = true;
            }
            string value = txtTableno.Text.Trim();
            // Checks run in order: digits only, value at least 10, then at most 8 characters. Each
            // failure shows a toast, refocuses the box and keeps the window open.
            if (value != "")
            {
                if (!Patterns.IsNumber(value))
                {
                    Toast.makeText(gdOverTimeSet, System.Windows.Application.Current.TryFindResource("str_Pleaseenterthenumber").ToString()).show();
                    txtTableno.Focus();
                    return;
                }
                if (Convert.ToInt32(value) < 10)
                {
                    Toast.makeText(gdOverTimeSet, System.Windows.Application.Current.TryFindResource("str_AboutLockingScreen").ToString()).show();
                    txtTableno.Focus();
                    return;
                }
                if (value.Length > 8)
                {
                    Toast.makeText(gdOverTimeSet, System.Windows.Application.Current.TryFindResource("str_TheLengthOfTheLockScreenShallNotExceed8Digit").ToString()).show();
                    txtTableno.Focus();
                    return;
                }
            }
            // Opens the running exe's configuration file, then adds the key if it is absent or
            // otherwise updates its value.
            Configuration cfa = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            if (cfa.AppSettings.Settings["overtimeset"] == null)
            {
                cfa.AppSettings.Settings.Add("overtimeset", value);
            }
            else
            {
                cfa.AppSettings.Settings["overtimeset"].Value = value;
            }
            cfa.Save(ConfigurationSaveMode.Modified);
            // Without this refresh, ConfigurationManager.AppSettings would keep returning the
            // cached old value within this process, including in this window's constructor.
            ConfigurationManager.RefreshSection("appSettings");
            this.DialogResult = true;
            this.Close();
        }

        private void quxiao_Click(object sender, RoutedEventArgs e)
        {
            if (null != e)
            {
                e.Handled = true;
            }
            this.DialogResult = false;
            this.Close();
        }

        private void txtTableno_GotFocus(object sender, RoutedEventArgs e)
        {
            tbname = txtTableno;
            // Each time the box gains focus it is cleared, so a new entry starts empty.
            tbname.Text = "";
        }

        private void txtTableno_TextChanged(object sender, TextChangedEventArgs e)
        {
            string value = txtTableno.Text.Trim();
            if (value.Length > 8)
            {
                // Trims, then drops the last character, so a 9-digit "123456789" becomes
                // "12345678". Assigning Text raises TextChanged again, and that second call passes
                // the length check.
                txtTableno.Text = value.Substring(0, value.Length - 1);
                Toast.makeText(gdOverTimeSet, System.Windows.Application.Current.TryFindResource("str_TheLengthOfTheLockScreenShallNotExceed8Digit").ToString()).show();
                txtTableno.Focus();
            }
        }

        /// <summary>
        /// Touch input focuses the box explicitly, which runs the GotFocus handler if the box was
        /// not already focused.
        /// </summary>
        private void TxtTableno_TouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
            ((System.Windows.Controls.TextBox)sender).Focus();
        }
    }
}
