/*
 * Collects a tip amount in a modal dialog and reports it as a double through OnSuccessed. A
 * positive starting gratuity is shown with two decimals. Each text change is checked against a
 * numeric pattern, and the last character is removed when the text fails the pattern or exceeds
 * 100000000. OK reports the tip only after CheckTip passes. Cancel reports the current tip if it
 * passes CheckTip, or 0 otherwise.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PelvaVia.Catering.Commons;
using System.Text.RegularExpressions;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    /// <summary>
    /// TippingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TippingWindow : Window
    {
        private TextBox tbname;
        public delegate void OnSuccessHandler(double tip);
        /// <summary>
        /// Raised by both buttons, so a subscriber receives a value whether the dialog ends with
        /// true or false.
        /// </summary>
        public event OnSuccessHandler OnSuccessed;
        public TippingWindow(double gratuity)
        {
            this.InitializeComponent();
            // A zero or negative gratuity leaves the box empty rather than showing "0.00".
            if (gratuity > 0)
            {
                this.txtTip.Text = gratuity.ToString("0.00");
                this.txtTip.SelectAll();
            }
            this.txtTip.Focus();
        }

        /// <summary>
        /// 取消按钮
        /// </summary>
        private void quxiao_Click(object sender, RoutedEventArgs e)
        {
            #region 防止按钮双击

            if (e != null)
            {
                e.Handled = true;
            }
            #endregion
            string tip = txtTip.Text.Trim();
            // CheckTip runs here too, so an empty or non-money value still shows its toast before
            // Cancel reports 0.
            if (CheckTip(tip))
            {
                OnSuccessed.Invoke(System.Convert.ToDouble(tip));
            }
            else
            {
                OnSuccessed.Invoke(0);
            }
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// 确定按钮
        /// </summary>
        private void queding_Click(object sender, RoutedEventArgs e)
        {
            #region 防止按钮双击

            if (e != null)
            {
                e.Handled = true;
            }
            #endregion
            string tip = txtTip.Text.Trim();
            // An invalid tip keeps the dialog open, with the toast shown and focus back in the
            // box.
            if (!CheckTip(tip))
            {
                return;
            }
            OnSuccessed.Invoke(System.Convert.ToDouble(tip));
            DialogResult = true;
            Close();
        }



        /// <summary>
        /// 输入框格式校验
        /// </summary>
        private void txtTip_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtTip.Text.Trim()))
            {
                // Allows an optional sign, 1 to 100 digits, at most one point and trailing digits.
                // "12." passes, while "12.3.4" or "a" do not.
                Regex reg = new Regex("^[+-]?[0-9]{1,100}[.]{0,1}[0-9]*$");
                if (!reg.IsMatch(txtTip.Text.ToString().Trim()))
                {
                    // Removing the last character reassigns Text, which raises TextChanged again,
                    // so the shortened text is rechecked. For example, "12x" becomes "12".
                    txtTip.Text = txtTip.Text.ToString().Remove(txtTip.Text.Length - 1);
                    Toast.makeText((FrameworkElement)gdTipping, Application.Current.TryFindResource("str_Enterintegersgreaterthan0").ToString()).show();

                    return;

                }
                //分金额最大1亿
                if (Double.Parse(txtTip.Text.ToString().Trim()) > 100000000)
                {
                    txtTip.Text = txtTip.Text.ToString().Remove(txtTip.Text.Length - 1);
                    return;
                }
                // Text that fits the pattern but fails IsMoney2 is left in place. Only a toast
                // warns, and CheckTip blocks it at OK.
                if (!ValidateUtil.IsMoney2(txtTip.Text.ToString().Trim()))
                {
                    Toast.makeText((FrameworkElement)gdTipping, Application.Current.TryFindResource("str_Enterintegersgreaterthan0").ToString()).show();
                    return;
                }
            }
        }

        #region 金额和数量文本框获得焦点后选中全部字符不可编辑
        /// <summary>
        /// Swallows clicks while the box is unfocused, so the first click only focuses it and
        /// GotFocus selects all. GotFocus detaches this handler and LostFocus reattaches it.
        /// </summary>
        private void txtTip_PreviewMouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            (sender as TextBox).Focus();
        }

        private void txtTip_LostFocus(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).PreviewMouseDown += new MouseButtonEventHandler(txtTip_PreviewMouseDown);
        }

        private void txtTip_GotFocus(object sender, RoutedEventArgs e)
        {
            tbname = this.txtTip;
            TextBox textb = (sender as TextBox);
            textb.SelectAll();
            textb.PreviewMouseDown -= new MouseButtonEventHandler(txtTip_PreviewMouseDown);
        }
        #endregion


        /// <summary>
        /// 判断输入框合法性
        /// </summary>
        private bool CheckTip(string tip)
        {
            // Empty text and text failing ValidateUtil.IsMoney2 each toast and refocus the box.
            // Only text passing both checks returns true.
            if (tip == "")
            {
                Toast.makeText((FrameworkElement)gdTipping, Application.Current.TryFindResource("str_EnterTheAmountOfTip").ToString()).show();
                txtTip.Focus();
                return false;
            }
            else if (!ValidateUtil.IsMoney2(tip))
            {
                Toast.makeText((FrameworkElement)gdTipping, Application.Current.TryFindResource("str_Enterintegersgreaterthan0").ToString()).show();
                txtTip.Focus();
                return false;
            }
            else
            {
                return true;
            }
        }


        private void TxtTip_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }
    }
}
