/*
 * Turns any element marked with the attached NumKeyboard property into a touch-keyboard target.
 * Setting the property to true hooks the element's focus events; on focus the control is stored in
 * static state and a borderless, topmost keyboard window is created and placed just below it.
 * Routed commands raised inside that window reach the class-level bindings, and RunCommand turns
 * each into a string edit through SetKeyNum and writes the result back through TouchScreenText.
 * Enter or losing focus closes the window. All state is static, so there is one keyboard window
 * and one target control at a time.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.Data;



namespace PelvaVia.Catering.NumKeyboard.Keyboard
{
    public class NumKeyboard : Window
    {
        #region 數據
        /// <summary>
        /// Used both as each new window's width and in the right-edge clamp in syncchild, so the
        /// two always agree; a change affects only windows created afterwards.
        /// </summary>
        private static double _WidthTouchKeyboard = 340;
        public static double WidthTouchKeyboard { get { return _WidthTouchKeyboard; } set { _WidthTouchKeyboard = value; } }
        /// <summary>
        /// Attached bool property registered in the static constructor; its change callback
        /// subscribes or unsubscribes the focus handlers.
        /// </summary>
        public static readonly DependencyProperty NumKeyboardProperty;
        /// <summary>
        /// One-shot modifier: the digit keys and AddKeyBoardINput clear it right after using it, so
        /// it affects a single key press.
        /// </summary>
        private static bool _ShiftFlag = false;
        protected static bool ShiftFlag { get { return _ShiftFlag; } set { _ShiftFlag = value; } }

        /// <summary>
        /// Unlike ShiftFlag, nothing in the key handlers clears this flag; AddKeyBoardINput
        /// combines it with ShiftFlag to pick the letter case.
        /// </summary>
        private static bool _CapsLockFlag = false;
        protected static bool CapsLockFlag { get { return _CapsLockFlag; } set { _CapsLockFlag = value; } }

        /// <summary>
        /// The single open keyboard window, or null when none is shown; focus handlers and Enter
        /// close it and reset it to null.
        /// </summary>
        private static System.Windows.Window _InstanceObject = null;
        /// <summary>
        /// Captured in OnGotFocus and restored in OnLostFocus; one set of fields is shared by all
        /// target controls.
        /// </summary>
        private static System.Windows.Media.Brush _PreviousTextBoxBackgroundBrush = null;
        private static System.Windows.Media.Brush _PreviousTextBoxBorderBrush = null;
        private static System.Windows.Thickness _PreviousTextBoxBorderThickness;

        /// <summary>
        /// Set on every GotFocus and not cleared on LostFocus, so it still refers to the last
        /// target after the window closes.
        /// </summary>
        private static Control _CurrentControl = null; //当前键盘所在TxtBox

        /// <summary>
        /// Reads and writes the target's content, using Text for a TextBox and Password for a
        /// PasswordBox.
        /// </summary>
        public static string TouchScreenText
        {
            get
            {         
                if (_CurrentControl is TextBox)
                {
                    return ((TextBox)_CurrentControl).Text;
                }
                else if (_CurrentControl is PasswordBox)
                {
                    return ((PasswordBox)_CurrentControl).Password;
                }
                // With no target, or a control of another type, the text reads as empty.
                return "";
            }
            // Assignments are silently dropped when the target is neither a TextBox nor a
            // PasswordBox.
            set
            {
                if (_CurrentControl is TextBox)
                {
                    ((TextBox)_CurrentControl).Text = value;
                }
                else if (_CurrentControl is PasswordBox)
                {
                    ((PasswordBox)_CurrentControl).Password = value;
                }
                 
            }
        }
        #endregion
        /// <summary>
        /// 数字触摸键盘窗口构造函数    
        /// </summary>
        public NumKeyboard()
        {
            Width = WidthTouchKeyboard;//定义内嵌数字键盘宽度
            // Makes WPF look up the style keyed on this type, which supplies the window's look and
            // the elements that raise the commands below.
            DefaultStyleKey = typeof(NumKeyboard);  
        }
        #region 命令
        /// <summary>
        /// Shared command objects; RunCommand tells keys apart by comparing against these
        /// instances.
        /// </summary>
        public static RoutedUICommand Cmd1 = new RoutedUICommand();
        public static RoutedUICommand Cmd2 = new RoutedUICommand();
        public static RoutedUICommand Cmd3 = new RoutedUICommand();
        public static RoutedUICommand Cmd4 = new RoutedUICommand();
        public static RoutedUICommand Cmd5 = new RoutedUICommand();
        public static RoutedUICommand Cmd6 = new RoutedUICommand();
        public static RoutedUICommand Cmd7 = new RoutedUICommand();
        public static RoutedUICommand Cmd8 = new RoutedUICommand();
        public static RoutedUICommand Cmd9 = new RoutedUICommand();
        public static RoutedUICommand Cmd0 = new RoutedUICommand();
        public static RoutedUICommand Cmd00 = new RoutedUICommand();
        public static RoutedUICommand CmdBackspace = new RoutedUICommand();
        public static RoutedUICommand CmdEnter = new RoutedUICommand();
        public static RoutedUICommand CmdClear = new RoutedUICommand();
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        static NumKeyboard()
        {
            //定义附加属性
            NumKeyboardProperty = DependencyProperty.RegisterAttached("NumKeyboard", typeof(bool), typeof(NumKeyboard),
                new UIPropertyMetadata(false, NumKeyboardPropertyChanged));
            // Registering once in the static constructor attaches the handlers to every
            // NumKeyboard window, including ones created later.
            SetCommandBinding();                     
        }
                       
        #region 设置绑定
        /// <summary>
        /// Every command shares the one static handler, which works only on static state and does
        /// not use the sender.
        /// </summary>
        private static void SetCommandBinding()
        {
            CommandBinding cb1 = new CommandBinding(Cmd1, RunCommand);
            CommandBinding cb2 = new CommandBinding(Cmd2, RunCommand);
            CommandBinding cb3 = new CommandBinding(Cmd3, RunCommand);
            CommandBinding cb4 = new CommandBinding(Cmd4, RunCommand);
            CommandBinding cb5 = new CommandBinding(Cmd5, RunCommand);
            CommandBinding cb6 = new CommandBinding(Cmd6, RunCommand);
            CommandBinding cb7 = new CommandBinding(Cmd7, RunCommand);
            CommandBinding cb8 = new CommandBinding(Cmd8, RunCommand);
            CommandBinding cb9 = new CommandBinding(Cmd9, RunCommand);
            CommandBinding cb0 = new CommandBinding(Cmd0, RunCommand);
            CommandBinding cb00= new CommandBinding(Cmd00, RunCommand);
            CommandBinding cbBackspace = new CommandBinding(CmdBackspace, RunCommand);
            CommandManager.RegisterClassCommandBinding(typeof(NumKeyboard), cb1);
            CommandManager.RegisterClassCommandBinding(typeof(NumKeyboard), cb2);
            CommandManager.RegisterClassCommandBinding(typeof(NumKeyboard), cb3);
            CommandManager.RegisterClassCommandBinding(typeof(NumKeyboard), cb4);
            CommandManager.RegisterClassCommandBinding(typeof(NumKeyboard), cb5);
            CommandManager.RegisterClassCommandBinding(typeof(NumKeyboard), cb6);
            CommandManager.RegisterClassCommandBinding(typeof(NumKeyboard), cb7);
            CommandManager.RegisterClassCommandBinding(typeof(NumKeyboard), cb8);
            CommandManager.RegisterClassCommandBinding(typeof(NumKeyboard), cb9);
            CommandManager.RegisterClassCommandBinding(typeof(NumKeyboard), cb0);
            CommandManager.RegisterClassCommandBinding(typeof(NumKeyboard), cb00);
            CommandManager.RegisterClassCommandBinding(typeof(NumKeyboard), cbBackspace);

            CommandBinding cbEnter = new CommandBinding(CmdEnter, RunCommand);
            CommandBinding cbClear = new CommandBinding(CmdClear, RunCommand);
            CommandManager.RegisterClassCommandBinding(typeof(NumKeyboard), cbEnter);
            CommandManager.RegisterClassCommandBinding(typeof(NumKeyboard), cbClear);
        }
        #endregion

        /// <summary>
        /// 设置型命令处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        static void RunCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // Each digit key builds its new text with SetKeyNum and assigns it through
            // TouchScreenText; for a TextBox SetKeyNum has already set Text, so the second
            // assignment writes the same value.
            if (e.Command == Cmd1)
            {

                // With ShiftFlag set, the key inserts its shifted symbol instead of the digit and
                // the flag is cleared.
                if (ShiftFlag)
                {
                    TouchScreenText = SetKeyNum("!");
                                       
                    ShiftFlag = false;
                }
                else
                    TouchScreenText = SetKeyNum("1");
            }
            else if (e.Command == Cmd2)
            {
                if (ShiftFlag)
                {

                    TouchScreenText = SetKeyNum("@");
                    
                    ShiftFlag = false;
                }
                else
                    TouchScreenText = SetKeyNum("2");
            }
            else if (e.Command == Cmd3)
            {
                if (ShiftFlag)
                {

                    TouchScreenText = SetKeyNum("#");
                    
                    ShiftFlag = false;
                }
                else
                    TouchScreenText = SetKeyNum("3");
            }

            else if (e.Command == Cmd4)
            {
                if (ShiftFlag)
                {

                    TouchScreenText = SetKeyNum("$");
                    
                    ShiftFlag = false;
                }
                else
                    TouchScreenText = SetKeyNum("4");
            }
            else if (e.Command == Cmd5)
            {
                if (ShiftFlag)
                {

                    TouchScreenText = SetKeyNum("%");
                    
                    ShiftFlag = false;
                }
                else
                    TouchScreenText = SetKeyNum("5");
            }
            else if (e.Command == Cmd6)
            {
                if (ShiftFlag)
                {

                    TouchScreenText = SetKeyNum("^");
                   
                    ShiftFlag = false;
                }
                else
                    TouchScreenText = SetKeyNum("6");
            }
            else if (e.Command == Cmd7)
            {
                if (ShiftFlag)
                {

                    TouchScreenText = SetKeyNum("&");
                    
                    ShiftFlag = false;
                }
                else
                    TouchScreenText = SetKeyNum("7");
            }
            else if (e.Command == Cmd8)
            {
                if (ShiftFlag)
                {

                    TouchScreenText = SetKeyNum("*");
                    
                    ShiftFlag = false;
                }
                else
                    TouchScreenText = SetKeyNum("8");
            }
            else if (e.Command == Cmd9)
            {
                if (ShiftFlag)
                {

                    TouchScreenText = SetKeyNum("(");
                    
                    ShiftFlag = false;
                }
                else
                    TouchScreenText = SetKeyNum("9");
            }
            else if (e.Command == Cmd0)
            {
                if (ShiftFlag)
                {

                    TouchScreenText = SetKeyNum(")");
                   
                    ShiftFlag = false;
                }
                else
                    TouchScreenText = SetKeyNum("0");
            }
            else if (e.Command == Cmd00)
            {
                if (ShiftFlag)
                {

                    TouchScreenText = SetKeyNum(")");
                   
                    ShiftFlag = false;
                }
                else
                    TouchScreenText = SetKeyNum("00");
            }

            else if (e.Command == CmdBackspace)
            {
                // Skipping empty text keeps the PasswordBox branch of SetKeyNum from taking a
                // substring of length -1.
                if(!string.IsNullOrEmpty(TouchScreenText))
                TouchScreenText = SetKeyNum("Backspace");
              
            }
            else if (e.Command == CmdEnter)
            {             
                // The window is closed and the field nulled before focus moves, so the LostFocus
                // handler that follows finds no window to close.
                if (_InstanceObject != null)
                {
                    _InstanceObject.Close();
                    _InstanceObject = null;
                }

                // The target is looked up in the current control's name scope as "txt_focus"
                // followed by its Tag, and focus moves only when it exists and is a TextBox.
                TextBox txtTemp = _CurrentControl.FindName("txt_focus" + _CurrentControl.Tag) as TextBox;
                if (txtTemp != null)
                    txtTemp.Focus();

            }
            else if (e.Command == CmdClear)
            {
                // Assigned directly, bypassing SetKeyNum, so the caret is not repositioned.
                TouchScreenText = "";
            }
        }

        /// <summary>
        /// The case comes from CapsLockFlag XOR ShiftFlag, and Shift is consumed when used: with
        /// Caps on and Shift on, 'A' is added as "a" and Shift is cleared; with both off it is
        /// added as "a".
        /// </summary>
        static void AddKeyBoardINput(char input)
        {
            if (CapsLockFlag)
            {
                if (ShiftFlag)
                {
                    TouchScreenText += char.ToLower(input).ToString();
                    ShiftFlag = false;
                }
                else
                {
                    TouchScreenText += char.ToUpper(input).ToString();
                }
            }
            else
            {
                if (!ShiftFlag)
                {
                    TouchScreenText += char.ToLower(input).ToString();
                }
                else
                {
                    TouchScreenText += char.ToUpper(input).ToString();
                    ShiftFlag = false;
                }
            }
        }

        /// <summary>
        /// Places the keyboard window just under the target, clamped horizontally to the virtual
        /// screen, then returns focus to the target.
        /// </summary>
        static void syncchild()
        {
            if (_CurrentControl != null && _InstanceObject != null)
            {
                // Three units below the control's bottom-left corner, in the control's own
                // coordinates.
                Point pLocation = new Point(0, _CurrentControl.ActualHeight + 3);           
                Point screenLocation = _CurrentControl.PointToScreen(pLocation);  
                PresentationSource source = PresentationSource.FromVisual(_CurrentControl);
                // PointToScreen gives device pixels; TransformFromDevice converts them to the
                // device-independent units used by Window.Left and Top, which differ on screens
                // that are not at 96 DPI.
                if (source != null && source.CompositionTarget != null)
                    screenLocation = source.CompositionTarget.TransformFromDevice.Transform(screenLocation);

                // Shifts the window left by the overflow so its right edge meets the screen edge:
                // with width 340, X 1700 and screen width 1920, the overflow is 120 and Left
                // becomes 1580.
                if (WidthTouchKeyboard + screenLocation.X > SystemParameters.VirtualScreenWidth)
                {
                    double spaceoffset = WidthTouchKeyboard + screenLocation.X - System.Windows.SystemParameters.VirtualScreenWidth;
                    _InstanceObject.Left = screenLocation.X - spaceoffset;
                }
                else if (screenLocation.X < 1)
                {
                    // A target starting left of the screen, or at X 0, still places the window at
                    // 1.
                    _InstanceObject.Left = 1;
                }
                else
                {
                    _InstanceObject.Left = screenLocation.X;
                }

                _InstanceObject.Top = screenLocation.Y;

                // The window is only shown when the target's Uid is "1"; otherwise it stays
                // created but hidden.
                if (_CurrentControl.Uid == "1")
                    _InstanceObject.Show();
                // Puts keyboard focus back on the target after the window may have been shown, so
                // later edits keep applying to it.
                _CurrentControl.Focus(); 
            }
        }
        public static bool GetNumKeyboard(DependencyObject obj)
        {
            return (bool)obj.GetValue(NumKeyboardProperty);
        }

        public static void SetNumKeyboard(DependencyObject obj, bool value)
        {
            obj.SetValue(NumKeyboardProperty, value);
        }

        /// <summary>
        /// WPF calls this only when the value actually changes, so setting true twice does not
        /// subscribe the handlers twice.
        /// </summary>
        private static void NumKeyboardPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // The boxed bool is parsed from its "True" or "False" text.
            if (bool.Parse(e.NewValue.ToString()))
            {
                FrameworkElement fe = sender as FrameworkElement;
                if (fe != null)
                {
                    fe.GotFocus += new RoutedEventHandler(OnGotFocus);
                    fe.LostFocus += new RoutedEventHandler(OnLostFocus);
                }
            }
            else
            {

                FrameworkElement fe = sender as FrameworkElement;
                if (fe != null)
                {
                    // Unsubscribing with a new delegate works because delegates to the same static
                    // method compare equal.
                    fe.GotFocus -= new RoutedEventHandler(OnGotFocus);
                    fe.LostFocus -= new RoutedEventHandler(OnLostFocus);
                }
            }
        }

        /// <summary>
        /// Records the focused control as the target and opens a keyboard for it if none is open.
        /// </summary>
        private static void OnGotFocus(object sender, RoutedEventArgs e)
        {
            Control tb = sender as Control;
            // Saved so OnLostFocus can put these values back on the control.
            _PreviousTextBoxBackgroundBrush = tb.Background;
            _PreviousTextBoxBorderBrush = tb.BorderBrush;
            _PreviousTextBoxBorderThickness = tb.BorderThickness;


            _CurrentControl = tb;

            // An already open window is reused and not repositioned; syncchild only runs when a
            // new window is created here.
            if (_InstanceObject == null)
            {
                
                _InstanceObject = new NumKeyboard();
                _InstanceObject.AllowsTransparency = true;               
                _InstanceObject.WindowStyle = WindowStyle.None;
                _InstanceObject.ShowInTaskbar = false;
                _InstanceObject.ResizeMode = ResizeMode.NoResize;
                // Borderless, transparent-capable, not in the taskbar, fixed size and above other
                // windows.
                _InstanceObject.Topmost = true;
               
                syncchild();
            }            
        }

        /// <summary>
        /// Marks the event handled so it goes no further, then lets the user drag the keyboard
        /// window.
        /// </summary>
        private static void NonRectangularWindow_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            _InstanceObject.DragMove();
        }


        /// <summary>
        /// Re-runs the placement so the window follows the target when its layout changes.
        /// </summary>
        private static void tb_LayoutUpdated(object sender, EventArgs e)
        {
            syncchild();
        }

        /// <summary>
        /// Restores the appearance saved in OnGotFocus and closes the keyboard window if one is
        /// open.
        /// </summary>
        private static void OnLostFocus(object sender, RoutedEventArgs e)
        {
            (sender as Control).Background = _PreviousTextBoxBackgroundBrush;
            (sender as Control).BorderBrush = _PreviousTextBoxBorderBrush;
            (sender as Control).BorderThickness = _PreviousTextBoxBorderThickness;
            if (_InstanceObject != null)
            {
                _InstanceObject.Close();
                _InstanceObject = null;
            }
        }


        /// <summary>
        /// Applies a key to the current target and returns the resulting text, which the caller
        /// assigns back through TouchScreenText.
        /// </summary>
        private static string SetKeyNum(string key)
        { 
            int intSelectionStart;
            if (_CurrentControl is TextBox ) 
            {
                TextBox _CurrentControlTxt = _CurrentControl as TextBox;
                switch (key)
                {
                    // A null or empty key leaves the TextBox alone but returns an empty string,
                    // which the caller then writes as the new text.
                    case null:
                    case "":
                        return ""; 
                    case "Backspace":
                        // Removes the selection if there is one, otherwise the character before
                        // the caret.
                        intSelectionStart = _CurrentControlTxt.SelectionStart;
                        // Examples with text "1234": caret 3 and no selection removes "3" giving
                        // "124" with the caret at 2; selection from 1 with length 2 removes "23"
                        // giving "14" with the caret at 1.
                        int intNewSelectionStart = _CurrentControlTxt.SelectedText.Length > 0 ? intSelectionStart : intSelectionStart - 1;
                        // At caret 0 with no selection there is nothing to delete, so the text is
                        // unchanged.
                        if (intSelectionStart > 0 || _CurrentControlTxt.SelectedText.Length > 0)
                        {
                            _CurrentControlTxt.Text = _CurrentControlTxt.Text.Substring(0, intNewSelectionStart) + _CurrentControlTxt.Text.Substring(intSelectionStart + _CurrentControlTxt.SelectedText.Length);
                            _CurrentControlTxt.Focus();
                            _CurrentControlTxt.Select(intNewSelectionStart, 0);
                        }
                        break;
                    default:
                        intSelectionStart = _CurrentControlTxt.SelectionStart;
                        // The key replaces any selection at the caret: text "1234" with the caret
                        // at 2 and key "00" becomes "120034"; with "23" selected from 1 and key
                        // "5" it becomes "154".
                        _CurrentControlTxt.Text = (_CurrentControlTxt.Text.Substring(0, intSelectionStart) + key + _CurrentControlTxt.Text.Substring(intSelectionStart + _CurrentControlTxt.SelectedText.Length));
                        // The caret moves past everything inserted: two places for "00", one for
                        // single-character keys, so "120034" above leaves it at 4.
                        if (key == "00")
                        {
                            intSelectionStart = intSelectionStart + 2;
                        }
                        else
                        {
                            intSelectionStart += 1;
                        }
                        _CurrentControlTxt.Focus();
                        _CurrentControlTxt.Select(intSelectionStart, 0);
                        break;
                }
                // Returned so the caller's TouchScreenText assignment writes back the same text
                // just set here.
                return _CurrentControlTxt.Text;
            }
            else if (_CurrentControl is PasswordBox) 
            { 
                
                switch (key)
                {   
                    case "Backspace":
                        // A PasswordBox exposes no caret, so Backspace always removes the last
                        // character and keys are always appended.
                        TouchScreenText = TouchScreenText.Substring(0, TouchScreenText.Length - 1);
                        break;
                    default:                        
                        TouchScreenText = TouchScreenText + key;
                        break;
                }
                return TouchScreenText;
            }
            else
            {
                // Any other control type gets an empty string, which the TouchScreenText setter
                // then ignores.
                return ""; 
            }
        }

    }
}
