/*
 * Gives text boxes select-all on the first click. FocusTextBox attaches three handlers:
 * PreviewMouseDown swallows the press on an unfocused box and focuses it, GotFocus selects all
 * text and detaches PreviewMouseDown so later clicks place the caret normally, and LostFocus
 * attaches it again for the next time. A text change handler also removes typed characters when
 * the result is not a number with at most two decimals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.PosInfos;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls
{
    /// <summary>
    /// 界面共用控件方法
    /// </summary>
    public class ControlUtils : UserControl
    {
        /// <summary>
        /// 文本框绑定事件
        /// </summary>
        /// <param name="tb"></param>
        public void FocusTextBox(TextBox tb)
        {
            //获取焦点时触发SelectAll()
            tb.GotFocus += tb_GotFocus;
            //失去焦点时重新绑定 PreviewMouseDown
            tb.LostFocus += tb_LostFocus;

            //解决输入框获得焦点后不会自动选中
            tb.PreviewMouseDown +=new MouseButtonEventHandler(tb_PreviewMouseDown);
        }

        /// <summary>
        /// 解决输入框获得焦点后不会自动选中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tb_PreviewMouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                // Handling the press keeps the text box from placing the caret, which would undo
                // the selection made in GotFocus.
                e.Handled = true;
            }
            TextBox tb = sender as TextBox;
            if (tb != null)
            {
                tb.Focus();
            }
        }
        
        /// <summary>
        /// 输入框失去焦点事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tb_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb != null)
            {
                tb.PreviewMouseDown += new MouseButtonEventHandler(tb_PreviewMouseDown);
            }
        }

        /// <summary>
        /// 输入框获得焦点事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tb_GotFocus(object sender, RoutedEventArgs e)
        {
            if (sender != null)
            {
                TextBox tb = sender as TextBox;
                // The removal after this works with a new delegate object because delegates with
                // the same target and method compare equal.
                tb.SelectAll();
                //移除 PreviewMouseDown 函数
                tb.PreviewMouseDown -= new MouseButtonEventHandler(tb_PreviewMouseDown);
            }
        }


        /// <summary>
        /// 非数字不能输入，小数位2
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tb_TextChanged(object sender, TextChangedEventArgs e)
        {
           TextBox tb = sender as TextBox;
           TextChange[] change = new TextChange[e.Changes.Count];
           e.Changes.CopyTo(change, 0);
            // Only the first change is looked at; its Offset is where the inserted text starts.
            int offset =change[0].Offset;
            if (change[0].AddedLength > 0)
            {
                if (tb.Text.Length>0)
                {
                   // Example: "12.3" plus "4" gives "12.34" and is kept; typing "5" next gives
                   // "12.345", so the one added character at offset 5 is removed and the caret is
                   // put back at 5.
                   if (!IS_NUM(tb.Text))
                   {
                       // At offset 0 exactly one character is removed, whatever AddedLength is,
                       // and the caret is not moved.
                       if (offset == 0)
                       {
                           tb.Text = tb.Text.Remove(offset, 1);
                       }
                       else
                       {
                           tb.Text = tb.Text.Remove(offset, change[0].AddedLength);
                           tb.Select(offset, 0);
                       }
                   }
                }
            }
        }

        /// <summary>
        /// 判断字符串是否是数字
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private bool IS_NUM(string str)
        {
            // Accepts 0 or an integer of up to ten digits without a leading zero, optionally
            // followed by a dot and up to two digits: "0", "0.", "12.34" match; "05", "1.234",
            // "-1" do not.
            return System.Text.RegularExpressions.Regex.IsMatch(str, "^((0|[1-9][0-9]{0,9})(\\.[0-9]{0,2})?)$");
        }

    }
}
