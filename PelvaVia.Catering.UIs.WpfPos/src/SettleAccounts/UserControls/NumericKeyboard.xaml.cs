/*
 * On-screen numeric keypad that edits whichever TextBox has keyboard focus. A label press maps the
 * label's Tag to a key type and raises NumClick. If nothing subscribed, the keypad subscribes its
 * own handler, which finds the focused TextBox and applies the edit in OnNumClick. When validation
 * is on, a TextChanged handler checks the new text against ValidInputReg and cuts out the
 * characters just added if it no longer matches. SELECTIONSTART carries the caret position from
 * OnNumClick to that handler, so the handler knows where the keypad inserted.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using PelvaVia.Catering.WpfControls;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls
{
    public partial class NumericKeyboard : UserControl
    {


        public delegate void NumClickHandler(object sender, CalculatorArgs e);
        public event NumClickHandler NumClick;
        /// <summary>
        /// Set when the keypad loads and again on each key press from the element that has focus.
        /// </summary>
        public TextBox FocusedTextBox;
        /// <summary>
        /// Caret position before the last edit; the TextChanged handler reads the previous value
        /// and then overwrites it with the current caret.
        /// </summary>
        private int SELECTIONSTART;

        /// <summary>
        /// 是否验证输入文本
        /// </summary>
        public bool IsValidInputText
        {
            get { return _isValidInputText; }
            set { _isValidInputText = value; }
        }
        /// <summary>
        /// Read only when the TextChanged handler is attached, so a later change affects only later
        /// attachments.
        /// </summary>
        private bool _isValidInputText = true;

        /// <summary>
        /// 输入文本验证规则
        /// </summary>
        public string ValidInputReg
        {
            get { return _validInputReg; }
            set { _validInputReg = value; }
        }
        /// <summary>
        /// Accepts 0 or a number without a leading zero of up to 21 digits, optionally followed by
        /// a point and up to two decimals. "12.5" and "3." pass; "012" and "1.234" fail.
        /// </summary>
        private string _validInputReg = @"^((0|[1-9][0-9]{0,20})(\.[0-9]{0,2})?)$";
        /// <summary>
        /// 是否显示键盘
        /// </summary>
        public bool IsEnabledKey
        {
            get { return _IsEnabledKey; }
            set { _IsEnabledKey = value; }
        }
        private bool _IsEnabledKey = true;

        #region  Constructors (1) 

        public NumericKeyboard()
        {
            this.InitializeComponent();
            this.Loaded += NumericKeyboard_Loaded;
        }

        void NumericKeyboard_Loaded(object sender, RoutedEventArgs e)
        {
            var ctl = System.Windows.Input.Keyboard.FocusedElement;
            // The exact-type check skips subclasses of TextBox.
            if (ctl != null && ctl.GetType() == typeof(TextBox))
            {
                FocusedTextBox = ctl as TextBox;
                if (FocusedTextBox != null)
                {
                    if (_isValidInputText)
                    {
                        FocusedTextBox.TextChanged += FocusedTextBox_TextChanged;
                    }
                }
            }
        }



        #endregion Constructors 

        #region  Event-Handling Methods (4) 
        /// <summary>
        /// 数字键点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NumericKeyboard_NumClick(object sender, CalculatorArgs e)
        {
            var ctl = System.Windows.Input.Keyboard.FocusedElement;
            if (ctl == null) return;
            if (ctl.GetType() == typeof(TextBox))
            {
                FocusedTextBox = ctl as TextBox;
                // The handler is removed before being added again, so repeated presses leave it
                // attached only once.
                FocusedTextBox.TextChanged -= FocusedTextBox_TextChanged;
            }
            else
            {
                FocusedTextBox = null;
            }
            if (FocusedTextBox != null)
            {
                if (_isValidInputText)
                {
                    FocusedTextBox.TextChanged += FocusedTextBox_TextChanged;
                }

                // Edits are applied only when a TextBox has focus; otherwise the press does
                // nothing.
                OnNumClick(sender, e);
            }
        }


        private void FocusedTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var ctl = sender as TextBox;
            // start is the caret that OnNumClick recorded before the keypad edit.
            int start = SELECTIONSTART;
            SELECTIONSTART = ctl.SelectionStart;
            // Only the first change in the event is inspected.
            TextChange[] arr = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(arr, 0);
            int offset = arr[0].Offset;
            // Only additions that leave non-empty text failing the rule are undone; deletions
            // always stand.
            if (arr[0].AddedLength > 0 && ctl.Text.Length > 0 && !IS_NUM(ctl.Text))
            {
                if (offset == 0)
                {
                    // A change at offset 0 is an insertion there or the whole text set by the keypad,
                    // whose added run is cut out where the keypad recorded it. Otherwise the last
                    // character is dropped, or the first if that fails.
                    int added = arr[0].AddedLength - arr[0].RemovedLength;
                    // Example: "1.25" with the caret at 4 and a press of "3". If the change
                    // reports RemovedLength 4 and AddedLength 5, added is 1 and offset becomes 4,
                    // so Remove(4,1) restores "1.25".
                    offset = arr[0].RemovedLength == 0 ? 0 : start;
                    try
                    {
                        ctl.Text = added > 0 && offset + added <= ctl.Text.Length
                            ? ctl.Text.Remove(offset, added)
                            : ctl.Text.Remove(ctl.Text.Length - 1, 1);
                    }
                    catch
                    {
                        ctl.Text = ctl.Text.Remove(0, 1);
                    }
                }
                else
                {
                    // For typing elsewhere, the added run is cut at its offset and the caret is
                    // put back there; typing "9" at offset 4 of "1.25" gives "1.25" again.
                    ctl.Text = ctl.Text.Remove(offset, arr[0].AddedLength);
                    ctl.Select(offset, 0);
                }

            }
        }

        #endregion Event-Handling Methods 


        private void Label_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var item = sender as Label;
            if (item != null)
            {
                item.Background =
                    new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#dddddd"));
                // Tags "del" and "." become Delete and Point. Any other tag is treated as a number
                // and its text is inserted.
                string key = item.Tag.ToString();
                int digit;
                CalculatorKeyType keyType = CalculatorKeyType.Num;
                if (int.TryParse(key, out digit))
                {
                    keyType = CalculatorKeyType.Num;
                }
                else if (key == "del")
                {
                    keyType = CalculatorKeyType.Delete;
                }
                else if (key == ".")
                {
                    keyType = CalculatorKeyType.Point;
                }
                var calc = new CalculatorArgs(key, keyType);
                // The built-in editor is attached only when no one else subscribed; external
                // subscribers replace keypad editing entirely.
                if (NumClick != null)
                {
                    NumClick(this, calc);
                }
                else
                {
                    this.NumClick += NumericKeyboard_NumClick;
                    NumClick(this, calc);
                }
            }
        }

        private void Label_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var item = sender as Label;
            if (item != null)
            {
                item.Background =
                    new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#ffffff"));
            }
        }

        /// <summary>
        /// 处理所有数字键点击事件
        /// </summary>
        private void OnNumClick(object sender, CalculatorArgs e)
        {
            // The caret position before the edit is saved for the validation handler.
            var index = FocusedTextBox.SelectionStart;
            SELECTIONSTART = index;
            var selectionText = FocusedTextBox.SelectedText;
            string str = FocusedTextBox.Text;

            if (e.KeyType == CalculatorKeyType.Num)
            {
                if (selectionText.Length > 0)
                {
                    // Replaces the selection: "123" with "2" selected (start 1, length 1) and a
                    // press of 5 gives "1523", then Remove(2,1) gives "153".
                    str = str.Insert(FocusedTextBox.SelectionStart, e.Num);
                    str = str.Remove(FocusedTextBox.SelectionStart + e.Num.Length, FocusedTextBox.SelectionLength);
                }
                else
                {
                    str = str.Insert(FocusedTextBox.SelectionStart, e.Num);
                }
            }
            else if (e.KeyType == CalculatorKeyType.Delete)
            {
                if (str.Length > 0)
                {
                    if (selectionText.Length > 0)
                    {
                        str = str.Remove(FocusedTextBox.SelectionStart, FocusedTextBox.SelectionLength);
                    }
                    else if (index > 0)
                    {
                        // Acts as backspace on the character before the caret; at caret 0 nothing
                        // is removed.
                        str = str.Remove(index - 1, 1);
                    }
                }
            }
            else if (e.KeyType == CalculatorKeyType.Point)
            {
                // The point is always appended at the end whatever the caret position, so "12"
                // with the caret at 0 becomes "12.".
                SELECTIONSTART = str.Length;
                str += ".";
            }
            FocusedTextBox.Text = str;
            // Caret after the edit: it stays at index after deleting a selection, moves back one
            // after a backspace, goes to the end after a point, and goes past the inserted text
            // after a digit.
            if (e.KeyType == CalculatorKeyType.Delete && str.Length > 0)
            {
                if (selectionText.Length > 0)
                {
                    FocusedTextBox.SelectionStart = index;
                }
                else
                {
                    if (index == 0)
                    {
                        FocusedTextBox.SelectionStart = 0;
                    }
                    else
                    {
                        FocusedTextBox.SelectionStart = index - 1;
                    }
                }
            }
            else
            {
                if (e.KeyType == CalculatorKeyType.Point)
                {
                    FocusedTextBox.SelectionStart = str.Length;
                }
                else
                {
                    FocusedTextBox.SelectionStart = index + e.Num.Length;
                }
            }


        }

        /// <summary>
        /// 判断文本是否符合规则
        /// </summary>
        private bool IS_NUM(string str)
        {
            // Matches the whole text against the current rule, which is anchored at both ends.
            return Regex.IsMatch(str, _validInputReg);
        }

    }
}
