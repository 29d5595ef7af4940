/*
 * Lets the cashier enter a new price for a dish, starting from the first unit's pricea. The price
 * box can be typed into or edited through an on-screen keypad. Each text change is checked:
 * non-numeric input restores the starting price, and values that fail IsMoney2 lose their last
 * character. OK raises OnSuccessed with the parsed price, while Cancel and the close image raise
 * it with 0 and a false dialog result.
 */
#region 命名空间

using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
#endregion
namespace PelvaVia.Catering.FastFood
{
    /// <summary>
    /// DishesChangPriceWindow.xaml 的交互逻辑
    /// </summary>
    public partial class dishesChangPriceWindow : Window
    {
        #region ============成员============
        /// <summary>
        /// This is the text box the keypad edits. It is set on focus, text change and lost focus,
        /// so it still points to the price box after a keypad button takes focus.
        /// </summary>
        TextBox txt_input;
        /// <summary>
        /// 成功加入点击事件
        /// </summary>
        public delegate void OnSuccessHandler(double PriceNo);

        /// <summary>
        /// 成功加入点击事件
        /// </summary>
        public event OnSuccessHandler OnSuccessed;

        #endregion
        #region ============方法============
        /// <summary>
        /// 构造函数
        /// </summary>
        public dishesChangPriceWindow(DishesClass DishesCls)
        {
            InitializeComponent();
            this.titleName.Content = DishesCls.dishesName;
            // Only the first unit's price is shown, formatted with two decimals; the raw value
            // goes into Tag so invalid input can be reset to it.
            this.TxtPrice.Text = DishesCls.dishesdns[0].pricea.ToString("F2");
            this.TxtPrice.Tag = DishesCls.dishesdns[0].pricea;
            // Click and TouchDown are routed to the same OK and Cancel handlers.
            this.btnCancel.Click += BtnCancel_Click;
            this.btnCancel.TouchDown += BtnCancel_Click;
            this.btnOk.Click += BtnOk_Click;
            this.btnOk.TouchDown += BtnOk_Click;
            TxtPrice.Focus();

        }
        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgClose_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            BtnCancel_Click(null, null);
        }

        /// <summary>
        /// 修改金额
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            if (this.TxtPrice.Text.Trim().Length == 0)
            {

                ToastControlsClass.makeText(mainWrap, Application.Current.TryFindResource("str_Pleaseentertheamount1").ToString()).show();
                return;
            }
            // The text parsed here is the last version accepted by TextChanged, which restores or
            // trims anything non-numeric or malformed.
            OnSuccessed(double.Parse(TxtPrice.Text.ToString()));
            this.DialogResult = true;
            this.Close();
        }
        /// <summary>
        /// 取消修改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            // Cancel reports a price of 0 and sets DialogResult false; the dialog result is what
            // tells it apart from an entered price.
            OnSuccessed(0);
            this.DialogResult = false;
            this.Close();
        }
        /// <summary>
        /// 获取焦点事件，将内容全部选中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtMemberCardNumber_GotFocus(object sender, RoutedEventArgs e)
        {
            txt_input = sender as TextBox;
            // Selecting is deferred at Background priority so it runs after the pending input and
            // focus processing, which would otherwise move the caret and drop the selection.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() =>
            {
                Keyboard.Focus(txt_input);
                txt_input.Select(0, txt_input.Text.Length);
            }));
        }

        private void CalcltForXmd_NumClick(object sender, CalculatorArgs e)
        {

            if (null != txt_input)
            {
                int index;
                string num = e.Num;
                if (string.IsNullOrEmpty(num))
                {
                    return;
                }
                switch (e.KeyType)
                {
                    case CalculatorKeyType.Num:
                    case CalculatorKeyType.Point:
                        // The key text replaces any selection at the caret, and the caret moves
                        // one place right: with '12.5', caret at 2 and key '3', the text becomes
                        // '123.5' with the caret at 3.
                        index = txt_input.SelectionStart;
                        txt_input.Text = txt_input.Text.Substring(0, index) + num + txt_input.Text.Substring(index + txt_input.SelectedText.Length);
                        index++;
                        txt_input.Focus();
                        txt_input.Select(index, 0);
                        break;
                    case CalculatorKeyType.Delete:
                        index = txt_input.SelectionStart;
                        // Delete removes the selection if there is one, else the character before
                        // the caret: '123' with the caret at 3 becomes '12'. At position 0 with no
                        // selection, nothing happens.
                        int removeindex = txt_input.SelectedText.Length > 0 ? index : index - 1;
                        if (index != 0 || txt_input.SelectedText.Length > 0)
                        {
                            txt_input.Text = txt_input.Text.Substring(0, removeindex) + txt_input.Text.Substring(index + txt_input.SelectedText.Length);
                            txt_input.Focus();
                            txt_input.Select(removeindex, 0);
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        private void TxtPrice_TextChanged(object sender, TextChangedEventArgs e)
        {
            txt_input = sender as TextBox;
            // Moves the caret to the end on each change; the keypad handler sets its own caret
            // position after its Text assignment returns.
            txt_input.SelectionStart = txt_input.Text.Length;
            if (!string.IsNullOrEmpty(txt_input.Text.ToString().Trim()))
            {
                if (!Patterns.IsNumberNoSign(txt_input.Text.ToString().Trim()))
                {
                    ToastControlsClass.makeText(mainWrap, Application.Current.TryFindResource("str_Pleaseenterthecorrectamount").ToString()).show();
                    // Setting Text raises TextChanged again, which then validates the restored
                    // starting price.
                    this.txt_input.Text = txt_input.Tag.ToString();
                    return;
                }
                if (!ValidateUtil.IsMoney2(txt_input.Text.ToString().Trim()))
                {
                    if (txt_input.Text.Length >= 1)
                    {
                        // Drops the last character. The reassignment re-enters this handler, so
                        // characters keep being removed until the text passes IsMoney2 or becomes
                        // empty.
                        this.txt_input.Text = txt_input.Text.ToString().Trim().Remove(Math.Max(txt_input.Text.ToString().Trim().Length - 1, 0));
                        this.txt_input.Select(txt_input.Text.Length, 0);
                        return;
                    }
                }
            }
        }

        private void TxtPrice_LostFocus(object sender, RoutedEventArgs e)
        {
            // Keeps the price box as the keypad target when focus moves to a keypad button.
            this.txt_input = sender as TextBox;
        }

        private void TxtPrice_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }
        #endregion
    }
}
