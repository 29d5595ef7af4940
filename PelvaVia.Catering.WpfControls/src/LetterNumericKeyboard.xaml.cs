/*
 * On-screen keypad that writes key presses into whichever TextBox has keyboard focus. Each key is
 * a Label whose Tag holds its value. A mouse-down sorts that value into a digit, "del" or "." and
 * raises NumClick. If no one subscribed, the control subscribes its own handler, which finds the
 * focused TextBox and edits its text and caret through OnNumClick. The statBool flag, restored on
 * mouse-up, lets only one press through until release. When validation is on, a TextChanged
 * handler is attached to the focused box on load and again on each press.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;

namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// LetterNumericKeyboard.xaml 的交互逻辑
    /// </summary>
    public partial class LetterNumericKeyboard : UserControl
    {
        public LetterNumericKeyboard()
        {
            //初始化控件内容
            InitializeComponent();
            //绑定控件加载完成事件
            this.Loaded += new RoutedEventHandler(NumericKeyboard_Loaded);
        }

        #region 成员变量
        /// <summary>
        /// 焦点文本框
        /// </summary>
        public TextBox FocusedTextBox = null;

        /// <summary>
        /// 选中文字起始位置
        /// </summary>
        private int SELECTIONSTART = 0;

        /// <summary>
        /// 数字控制服件点击事件,处理数字控制服件的数字及删除键的逻辑
        /// </summary>
        public event NumClickHandler NumClick;
        public delegate void NumClickHandler(object sender, CalculatorArgs e);
        #endregion

        #region 成员属性

        /// <summary>
        /// 是否验证输入数字格式
        /// </summary>
        public bool IsValidInputText
        {
            get { return _isValidInputText; }
            set { _isValidInputText = value; }
        }
        /// <summary>
        /// Read when the control loads and on each key press, which adds or removes the
        /// text-change handler of the focused text box.
        /// </summary>
        private bool _isValidInputText = true;

        /// <summary>
        /// 输入正则表达式
        /// </summary>
        public string ValidInputReg
        {
            get { return _validInputReg; }
            set { _validInputReg = value; }
        }
        /// <summary>
        /// Default pattern, used by IS_NUM, accepts 0 or a number without a leading zero of up to
        /// 21 digits, with an optional point and at most two decimals. For example "12.5" and "1."
        /// match, while "012" and "1.234" do not.
        /// </summary>
        private string _validInputReg = "^((0|[1-9][0-9]{0,20})(\\.[0-9]{0,2})?)$";

        /// <summary>
        /// 是否禁用点击事件
        /// </summary>
        public bool IsEnabledKey
        {
            get
            {
                return _IsEnabledKey;
            }
            set
            {
                _IsEnabledKey = value;
            }
        }
        private bool _IsEnabledKey = true;
        #endregion

        #region 成员方法
        /// <summary>
        /// True while a press may be handled. Mouse-down clears it and mouse-up sets it back, so a
        /// second mouse-down before release only re-arms the flag and produces no input.
        /// </summary>
        private bool statBool = true;
        /// <summary>
        /// 页面初始化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NumericKeyboard_Loaded(object sender, RoutedEventArgs e)
        {
            IInputElement control = Keyboard.FocusedElement;

            // The exact type check means a control derived from TextBox is not picked up.
            if ((control != null) && (control.GetType() == typeof(TextBox)))
            {
                FocusedTextBox = control as TextBox;

                if (FocusedTextBox != null)
                    if (_isValidInputText) //验证输入
                        FocusedTextBox.TextChanged += new TextChangedEventHandler(FocusedTextBox_TextChanged);
            }


        }

        /// <summary>
        /// 控件按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NumericKeyboard_NumClick(object sender, CalculatorArgs e)
        {
            // Focus is read again on each press because it may have moved since the control
            // loaded.
            IInputElement control = Keyboard.FocusedElement;

            if (control == null)
            {
                return;
            }

            if ((control.GetType() == typeof(System.Windows.Controls.TextBox)))
            {
                FocusedTextBox = control as TextBox;
            }
            else
            {
                FocusedTextBox = null;
            }

            if (FocusedTextBox != null)
            {
                // Removing before adding keeps at most one copy of the handler attached, even
                // though this runs on every key press.
                FocusedTextBox.TextChanged -= new TextChangedEventHandler(FocusedTextBox_TextChanged);
                if (_isValidInputText) //验证输入
                    FocusedTextBox.TextChanged += new TextChangedEventHandler(FocusedTextBox_TextChanged);
                // Text is edited only when a plain TextBox holds focus.
                OnNumClick(sender, e);
            }
        }

        /// <summary>
        /// 监听文本框值改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FocusedTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tb = sender as TextBox;

            // Records the caret position after each text change.
            SELECTIONSTART = tb.SelectionStart;

            TextChange[] changes = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(changes, 0);

            int offset = changes[0].Offset;
            if (changes[0].AddedLength > 0)
            {
                //开始新增文字
                int length = tb.Text.Length;
            }
           

        }

        /// <summary>
        /// 点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Label_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                // Marking the event handled stops it from bubbling to parent elements.
                e.Handled = true;
            }
            if (statBool)
            {
                statBool = false;
                //控件点击事件变灰
                Label label = sender as Label;
                if (label != null)
                {
                    label.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));
                    // Every key Label needs a non-null Tag, since ToString is called on it
                    // directly.
                    string content = label.Tag.ToString();
                    int digit;

                    // Num is the fallback, so any Tag that is not an integer, "del" or "." is
                    // still inserted as text. For example, a Tag of "A" is written into the box as
                    // "A".
                    CalculatorKeyType keyType = CalculatorKeyType.Num;
                    if (int.TryParse(content, out digit))
                    {
                        keyType = CalculatorKeyType.Num;
                    }
                    else if (content == "del")
                    {
                        keyType = CalculatorKeyType.Delete;
                    }
                    else if (content == ".")
                    {
                        keyType = CalculatorKeyType.Point;
                    }

                    CalculatorArgs args = new CalculatorArgs(content, keyType);
                    // An outside subscriber replaces the built-in editing. Otherwise the control
                    // subscribes its own handler once, after which NumClick is never null and
                    // later presses go straight through it.
                    if (NumClick != null)
                    {
                        NumClick(this, args);
                    }
                    else
                    {
                        NumClick += new NumClickHandler(NumericKeyboard_NumClick);
                        NumClick(this, args);
                    }
                }
            }
            else {
                // A mouse-down arriving while the flag is cleared only re-arms it.
                statBool = true;
            }
        }

        /// <summary>
        /// 点击结束
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Label_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Release re-arms input and restores the white background that mouse-down turned grey.
            statBool = true;
            //控件点击事件变白
            Label label = sender as Label;
            if (label != null)
            {
                label.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
            }
        }

        /// <summary>
        /// 将按键输入写入焦点文本框
        /// </summary>       
        private void OnNumClick(object sender, CalculatorArgs e)
        {
            //得到文本框的触点位置
            int SelectionStart = FocusedTextBox.SelectionStart;
            // Keeps SELECTIONSTART in step with the caret before the edit.
            SELECTIONSTART = SelectionStart;

            //得到选中的文本值
            string SelectText = FocusedTextBox.SelectedText;

            //得到文本框的值
            string Text = FocusedTextBox.Text;

            //数值键盘
            if (e.KeyType == CalculatorKeyType.Num)
            {

                // With a selection, the key text is inserted at its start and the following
                // SelectionLength characters are removed, replacing the selection. For example,
                // "1234" with "23" selected (start 1, length 2) and key "9" gives "19234", then
                // "194".
                if (SelectText.Length > 0)
                {
                    //将键盘输入的值插入到文本框中
                    Text = Text.Insert(FocusedTextBox.SelectionStart, e.Num);
                    //去掉键盘输入的值后面等量文本框中的文字
                    Text = Text.Remove(FocusedTextBox.SelectionStart + e.Num.Length, FocusedTextBox.SelectionLength);

                }
                else
                {
                    //将键盘输入的值插入到文本框中
                    Text = Text.Insert(FocusedTextBox.SelectionStart, e.Num);
                }

            }
            //数值键盘--删除
            else if ((e.KeyType == CalculatorKeyType.Delete) && (Text.Length > 0))
            {
                if (SelectText.Length > 0)
                {
                    //移除选中文字
                    Text = Text.Remove(FocusedTextBox.SelectionStart, FocusedTextBox.SelectionLength);
                }
                else
                {
                    // Without a selection this behaves like backspace and removes the character
                    // before the caret. At position 0 nothing is removed.
                    if (SelectionStart > 0)
                    {
                        Text = Text.Remove(SelectionStart - 1, 1);

                    }
                }
            }
            //小数键盘
            else if (e.KeyType == CalculatorKeyType.Point)
            {
                // The point is always appended at the end, ignoring caret and selection. For
                // example, "12" with the caret at 0 becomes "12.".
                Text = Text + ".";
            }

            // The caret is set only after Text is assigned, so the new position applies to the new
            // content.
            FocusedTextBox.Text = Text;

            if ((e.KeyType == CalculatorKeyType.Delete) && (Text.Length > 0))
            {
                if (SelectText.Length > 0)
                {
                    FocusedTextBox.SelectionStart = SelectionStart;
                }
                else
                {
                    // A single-character delete moves the caret back one, while a deleted
                    // selection leaves it where the selection began.
                    FocusedTextBox.SelectionStart = SelectionStart == 0 ? 0 : SelectionStart - 1;
                }

            }
            else if (e.KeyType == CalculatorKeyType.Point)
            {
                // After an appended point the caret goes to the end, next to the point.
                FocusedTextBox.SelectionStart = Text.Length;
            }
            else
            {
                // For a digit key the caret lands after the inserted text. For example, caret 1
                // with key "9" gives 2.
                FocusedTextBox.SelectionStart = SelectionStart + e.Num.Length;
            }
        }


        /// <summary>
        /// 是否数字
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private bool IS_NUM(string str)
        {
            // Builds a Regex from the current ValidInputReg on every call, so a changed pattern
            // takes effect at once. With the anchored default, the whole string must match.
            System.Text.RegularExpressions.Regex reg1 = new System.Text.RegularExpressions.Regex(_validInputReg);
            return reg1.IsMatch(str);
        }

        #endregion
    }
}
