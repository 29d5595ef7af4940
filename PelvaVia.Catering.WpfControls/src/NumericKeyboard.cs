/*
 * A virtual numeric keypad that edits whichever TextBox currently has keyboard focus. Pressing a
 * Label turns its Tag into a key type and raises NumClick. If nothing else has subscribed, the
 * control subscribes its own handler, which builds the new text from the caret and selection in
 * OnNumClick. When validation is on, OnNumClick drops edits whose result fails the pattern, and a
 * TextChanged handler on the focused box strips other typed input that fails it. OnNumClick
 * detaches that handler while it writes Text so its own writes are not filtered a second time.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Text.RegularExpressions;

namespace PelvaVia.Catering.WpfControls
{
   public  partial class NumericKeyboard : UserControl
    {
        //自定义一个委托
        public delegate void NumClickHandler(object sender, CalculatorArgs e);
        //声明一个委托类型的事件
        public event NumClickHandler NumClick;
        /// <summary>
        /// 是否验证输入的内容
        /// </summary>
        public bool IsValidInputText
        {
            get { return _isValidInputText; }
            set { _isValidInputText = value; }
        }
        /// <summary>
        /// 验证的正则表达式
        /// </summary>
        public string ValidInputReg
        {
            get { return _validInputReg; }
            set { _validInputReg = value; }
        }
        /// <summary>
        /// 是否启用按键
        /// </summary>
        public bool IsEnabledKey
        {
            get { return _IsEnabledKey; }
            set { _IsEnabledKey = value; }
        }

        /// <summary>
        /// Set on load and on each key press; it is null when the focused element's exact type is
        /// not TextBox, so a TextBox subclass does not count.
        /// </summary>
        public TextBox  FocusedTextBox;
        private bool _isValidInputText = true;

        /// <summary>
        /// With this default pattern, "0", "12" and "12.5" match, as does "12." because the
        /// fraction part may be empty; "012" and "1.234" do not match.
        /// </summary>
        private string _validInputReg = @"^((0|[1-9][0-9]{0,20})(\.[0-9]{0,2})?)$";

        /// <summary>
        /// Caret position shared by OnNumClick and the TextChanged handler; the offset-0 branch of
        /// that handler reads it.
        /// </summary>
        private int SELECTIONSTART;
        private bool _IsEnabledKey = true;
        /// <summary>
        /// 虚拟数字键盘按键是否可以按下
        /// </summary>
       private Boolean statBool = true;
       /// <summary>
       /// 构造函数
       /// </summary>
        public NumericKeyboard()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(NumericKeyboard_Loaded);
        }
        /// <summary>
        /// 当NumericKeyboard加载完时，获取FocusedElement
        /// </summary>
        private void NumericKeyboard_Loaded(object sender, RoutedEventArgs e)
        {
            IInputElement focusedElement = Keyboard.FocusedElement;
            if (focusedElement != null && focusedElement.GetType() == typeof(TextBox))
            {
                FocusedTextBox = focusedElement as TextBox;
                if (FocusedTextBox != null && _isValidInputText)
                {
                    FocusedTextBox.TextChanged += new TextChangedEventHandler(FocusedTextBox_TextChanged);
                }
            }
        }
        /// <summary>
        /// 虚拟数字键盘按钮 点击事件
        /// </summary>
        private void NumericKeyboard_NumClick(object sender, CalculatorArgs e)
        {
           IInputElement focusedElement = Keyboard.FocusedElement;
            if (focusedElement == null) 
            {
                return;
            }
            if (focusedElement.GetType() == typeof(TextBox))
            {
                FocusedTextBox = focusedElement as TextBox;
            }
            else 
            {
                FocusedTextBox = null;
            }
            if (_isValidInputText && FocusedTextBox != null)
            {
                // Removing before adding keeps a single subscription, because a new delegate with
                // the same target and method removes an equal one; repeated presses therefore do
                // not stack handlers.
                FocusedTextBox.TextChanged -= new TextChangedEventHandler(FocusedTextBox_TextChanged);
                FocusedTextBox.TextChanged += new TextChangedEventHandler(FocusedTextBox_TextChanged);
            }
            // If focus is on anything other than a TextBox, the key press does nothing.
            if (FocusedTextBox != null)
            {
                this.OnNumClick(sender, e);
            }
        }
        /// <summary>
        /// 聚焦TextBox的InputText改变事件
        /// </summary>
        void FocusedTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
           TextBox tb= sender as TextBox;
           SELECTIONSTART = tb.SelectionStart;
           TextChange[] changes = new TextChange[e.Changes.Count];
           e.Changes.CopyTo(changes, 0);
           // Only the first change in the event is examined.
           var OFFSET = changes[0].Offset;
           // Only added text that leaves a non-empty, non-matching value is undone; deletions are
           // never reverted, even when the rest fails the pattern.
           if (changes[0].AddedLength > 0 && tb.Text.Length> 0 && !  IS_NUM(tb.Text)) 
           {
               if (OFFSET == 0)
               {
                   OFFSET = SELECTIONSTART;
                   try
                   {
                       // An insertion at offset 0 is dropped; when the whole text was replaced (set
                       // from outside), the last character is dropped. If that throws, the first
                       // character is dropped instead.
                       tb.Text = changes[0].RemovedLength == 0
                           ? tb.Text.Remove(0, changes[0].AddedLength)
                           : tb.Text.Remove(tb.Text.Length - 1, 1);

                   }
                   catch
                   { 
                      tb.Text = tb.Text.Remove(0, 1);
                   }
               }
               else 
               {
                   // Cuts the inserted characters back out and puts the caret where they went; for
                   // example, typing "a" after "12" removes index 2 with length 1, and the caret
                   // ends at 2.
                   tb.Text = tb.Text.Remove(OFFSET, changes[0].AddedLength);
                   tb.Select(OFFSET, 0);
               }
           }
        }

        /// <summary>
        /// 虚拟数字键盘按钮，鼠标左键按下事件
        /// </summary>
       private void Label_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if(e!=null)
            e.Handled = true;
            // If a previous press got no matching button-up, this press only resets the flag and
            // is ignored.
            if (!statBool) 
            {
                statBool = true;
                return;
            }
            statBool = false;
            Label lb = sender as Label;
            if (lb != null)
            {
                lb.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));
                // Tag must be non-null. A numeric tag maps to Num, "del" maps to Delete and "."
                // maps to Point; any other tag also falls back to Num, so its text is inserted.
                string tg = lb.Tag.ToString();
                int tag;
                CalculatorKeyType cal = CalculatorKeyType.Num;
                if (Int32.TryParse(tg, out tag))
                {
                    cal = CalculatorKeyType.Num;
                }
                else if (tg == "del")
                {
                    cal = CalculatorKeyType.Delete;
                }
                else if (tg == ".")
                {
                    cal = CalculatorKeyType.Point;
                }
                CalculatorArgs ca = new CalculatorArgs(tg, cal);
                // When an outside handler is attached, it receives the press instead of the
                // built-in editing. The built-in handler is attached only on a press with no
                // subscribers, and it stays attached afterwards.
                if (NumClick != null)
                {
                    NumClick(this, ca);
                }
                else
                {
                    NumClick += new NumClickHandler(NumericKeyboard_NumClick);
                    NumClick(this, ca);
                }
                    
            }
        }
        /// <summary>
        /// 虚拟数字键盘按钮，鼠标左键抬起事件
        /// </summary>
        private void Label_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null) 
            {
                e.Handled = true;
            }
            // Re-arms the flag so that the next button-down is acted on.
            statBool = true;
            Label lb = sender as Label;
            if (lb != null)
            {
                lb.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
            }
        }
        /// <summary>
        /// 点击了数字键盘的键
        /// </summary>
        void OnNumClick(object sender, CalculatorArgs e)
        {
            // The caret is read before Text is replaced, because the caret positions set below are
            // worked out from this value.
            int index = FocusedTextBox.SelectionStart;
            SELECTIONSTART = index;
            string selected = FocusedTextBox.SelectedText;
            string text = FocusedTextBox.Text;
            if (e.KeyType == CalculatorKeyType.Num)
            {
                if (selected.Length > 0)
                {
                    text = text.Insert(FocusedTextBox.SelectionStart, e.Num);
                    // Inserts at the caret, then removes the selection, which now sits after the
                    // inserted text. For example, with "1234", "23" selected (start 1, length 2)
                    // and key "9": the text becomes "19234", then 2 characters are removed at
                    // index 2, giving "194".
                    text = text.Remove(FocusedTextBox.SelectionStart + e.Num.Length, FocusedTextBox.SelectionLength);
                }
                else
                {
                    text = text.Insert(FocusedTextBox.SelectionStart, e.Num);
                }
            }
            else if (e.KeyType == CalculatorKeyType.Delete)
            {
                if (text.Length > 0)
                {
                    if (selected.Length > 0)
                    {
                        text = text.Remove(FocusedTextBox.SelectionStart, FocusedTextBox.SelectionLength);
                    }
                    else
                    {
                        if (index > 0)
                        {
                            // Acts like backspace: it removes the character before the caret, and
                            // with the caret at 0 nothing changes.
                            text = text.Remove(index - 1, 1);
                        }
                    }
                }
            }
            else if (e.KeyType == CalculatorKeyType.Point)
            {
                // The point is always appended at the end, whatever the caret or selection, and
                // the caret then moves to the end.
                text += ".";
            }
           
            // Results of Delete skip validation. For any other key a failing result, such as
            // "12.." under the default pattern, drops the press and leaves the box unchanged.
            if (e.KeyType != CalculatorKeyType.Delete && _isValidInputText && text.Length > 0 && !IS_NUM(text))
            {
                return;
            }
            // Detached so that this write is not filtered again; it is reattached only while
            // validation is on.
            FocusedTextBox.TextChanged -= new TextChangedEventHandler(FocusedTextBox_TextChanged);
            FocusedTextBox.Text = text;
            if (_isValidInputText)
            {
                FocusedTextBox.TextChanged += new TextChangedEventHandler(FocusedTextBox_TextChanged);
            }
            if (e.KeyType == CalculatorKeyType.Delete && text.Length > 0)
            {
                if (selected.Length > 0)
                {
                    FocusedTextBox.SelectionStart = index;
                }
                else
                {
                    // After a backspace the caret moves one place left, and after deleting a
                    // selection it stays at the selection start.
                    FocusedTextBox.SelectionStart = (index == 0 ? 0 : index - 1);
                }
            }
            else if (e.KeyType == CalculatorKeyType.Point) 
            {
                FocusedTextBox.SelectionStart = text.Length ;
            }
            else
            {
                // For a digit the caret moves past the inserted text; for example, caret 2 with
                // key "7" gives caret 3.
                FocusedTextBox.SelectionStart = index + e.Num.Length;
            }
        }

       private bool IS_NUM(string str) 
       {
                // A new Regex is built on each call from the current ValidInputReg, so a change to
                // that property applies to the next check.
                Regex reg1 = new Regex(_validInputReg);
                return reg1.IsMatch(str);
        }
    }
}
