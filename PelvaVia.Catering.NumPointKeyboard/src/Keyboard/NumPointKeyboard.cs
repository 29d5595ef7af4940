/*
 * Attaches a floating numeric touch keyboard to any WPF control that sets the attached
 * NumPointKeyboard property to true. When such a control gains focus, its look is saved, it
 * becomes the shared current control, and one borderless topmost keyboard window is created and
 * placed just below it. Key buttons raise the static routed commands, and class bindings route
 * them to RunCommand. RunCommand edits the control's text through SetKeyNum and TouchScreenText at
 * the caret. Losing focus restores the saved look and closes the window. All state is static, so
 * only one control and one keyboard window are tracked at a time.
 */
using System;
using System.CodeDom.Compiler;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace PelvaVia.Catering.NumPointKeyboard.Keyboard
{
	public class NumPointKeyboard : Window
	{
		/// <summary>
		/// Window width in device-independent units, applied in the constructor and used by
		/// syncchild to keep the window on screen.
		/// </summary>
		private static double _WidthTouchKeyboard = 340.0;

		private static bool _ShiftFlag;

		private static bool _CapsLockFlag;

		/// <summary>
		/// The single keyboard window shared by every attached control; null while no keyboard is
		/// open.
		/// </summary>
		private static Window _InstanceObject;

		/// <summary>
		/// Look of the focused control saved by OnGotFocus and put back by OnLostFocus.
		/// </summary>
		private static Brush _PreviousTextBoxBackgroundBrush = null;

		private static Brush _PreviousTextBoxBorderBrush = null;

		private static Thickness _PreviousTextBoxBorderThickness;

		/// <summary>
		/// Control whose text the keys edit; set on focus and not cleared when the keyboard closes.
		/// </summary>
		private static Control _CurrentControl;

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

		public static RoutedUICommand CmdGreaterThan = new RoutedUICommand();

		/// <summary>
		/// Setting this attached bool to true on an element hooks its focus events; setting it to
		/// false unhooks them.
		/// </summary>
		public static readonly DependencyProperty NumPointKeyboardProperty = DependencyProperty.RegisterAttached("NumPointKeyboard", typeof(bool), typeof(NumPointKeyboard), new UIPropertyMetadata(false, NumPointKeyboardPropertyChanged));

		public static double WidthTouchKeyboard
		{
			get
			{
				return _WidthTouchKeyboard;
			}
			set
			{
				_WidthTouchKeyboard = value;
			}
		}

		protected static bool ShiftFlag
		{
			get
			{
				return _ShiftFlag;
			}
			set
			{
				_ShiftFlag = value;
			}
		}

		protected static bool CapsLockFlag
		{
			get
			{
				return _CapsLockFlag;
			}
			set
			{
				_CapsLockFlag = value;
			}
		}

		/// <summary>
		/// Reads or writes the text of the current control, whether it is a TextBox or a
		/// PasswordBox; any other control reads as "" and ignores writes.
		/// </summary>
		public static string TouchScreenText
		{
			get
			{
				if (_CurrentControl is TextBox)
				{
					return ((TextBox)_CurrentControl).Text;
				}
				if (_CurrentControl is PasswordBox)
				{
					return ((PasswordBox)_CurrentControl).Password;
				}
				return "";
			}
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

		public NumPointKeyboard()
		{
			base.Width = WidthTouchKeyboard;
			// Makes the window pick up the style keyed to this type instead of the plain Window
			// style.
			base.DefaultStyleKey = typeof(NumPointKeyboard);
		}

		/// <summary>
		/// Bindings are registered once per type, so every keyboard window handles the commands
		/// without per-instance setup.
		/// </summary>
		static NumPointKeyboard()
		{
			SetCommandBinding();
		}

		/// <summary>
		/// Class command bindings catch any of these commands raised inside a NumPointKeyboard
		/// window, for example from template buttons, and send them all to RunCommand.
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
			CommandBinding cb00 = new CommandBinding(Cmd00, RunCommand);
			CommandBinding cbBackspace = new CommandBinding(CmdBackspace, RunCommand);
			CommandBinding cbGreaterThan = new CommandBinding(CmdGreaterThan, RunCommand);
			CommandManager.RegisterClassCommandBinding(typeof(NumPointKeyboard), cb1);
			CommandManager.RegisterClassCommandBinding(typeof(NumPointKeyboard), cb2);
			CommandManager.RegisterClassCommandBinding(typeof(NumPointKeyboard), cb3);
			CommandManager.RegisterClassCommandBinding(typeof(NumPointKeyboard), cb4);
			CommandManager.RegisterClassCommandBinding(typeof(NumPointKeyboard), cb5);
			CommandManager.RegisterClassCommandBinding(typeof(NumPointKeyboard), cb6);
			CommandManager.RegisterClassCommandBinding(typeof(NumPointKeyboard), cb7);
			CommandManager.RegisterClassCommandBinding(typeof(NumPointKeyboard), cb8);
			CommandManager.RegisterClassCommandBinding(typeof(NumPointKeyboard), cb9);
			CommandManager.RegisterClassCommandBinding(typeof(NumPointKeyboard), cb0);
			CommandManager.RegisterClassCommandBinding(typeof(NumPointKeyboard), cb00);
			CommandManager.RegisterClassCommandBinding(typeof(NumPointKeyboard), cbBackspace);
			CommandManager.RegisterClassCommandBinding(typeof(NumPointKeyboard), cbGreaterThan);
			CommandBinding cbEnter = new CommandBinding(CmdEnter, RunCommand);
			CommandBinding cbClear = new CommandBinding(CmdClear, RunCommand);
			CommandManager.RegisterClassCommandBinding(typeof(NumPointKeyboard), cbEnter);
			CommandManager.RegisterClassCommandBinding(typeof(NumPointKeyboard), cbClear);
		}

		/// <summary>
		/// Chooses the action by comparing the routed command against each static command.
		/// </summary>
		private static void RunCommand(object sender, ExecutedRoutedEventArgs e)
		{
			if (e.Command == Cmd1)
			{
				// A shifted digit inserts its symbol instead, then clears Shift so it applies to
				// one key only.
				if (!ShiftFlag)
				{
					TouchScreenText = SetKeyNum("1");
				}
				else
				{
					TouchScreenText = SetKeyNum("!");
					ShiftFlag = false;
				}
			}
			else if (e.Command == Cmd2)
			{
				if (!ShiftFlag)
				{
					TouchScreenText = SetKeyNum("2");
				}
				else
				{
					TouchScreenText = SetKeyNum("@");
					ShiftFlag = false;
				}
			}
			else if (e.Command == Cmd3)
			{
				if (!ShiftFlag)
				{
					TouchScreenText = SetKeyNum("3");
				}
				else
				{
					TouchScreenText = SetKeyNum("#");
					ShiftFlag = false;
				}
			}
			else if (e.Command == Cmd4)
			{
				if (!ShiftFlag)
				{
					TouchScreenText = SetKeyNum("4");
				}
				else
				{
					TouchScreenText = SetKeyNum("$");
					ShiftFlag = false;
				}
			}
			else if (e.Command == Cmd5)
			{
				if (!ShiftFlag)
				{
					TouchScreenText = SetKeyNum("5");
				}
				else
				{
					TouchScreenText = SetKeyNum("%");
					ShiftFlag = false;
				}
			}
			else if (e.Command == Cmd6)
			{
				if (!ShiftFlag)
				{
					TouchScreenText = SetKeyNum("6");
				}
				else
				{
					TouchScreenText = SetKeyNum("^");
					ShiftFlag = false;
				}
			}
			else if (e.Command == Cmd7)
			{
				if (!ShiftFlag)
				{
					TouchScreenText = SetKeyNum("7");
				}
				else
				{
					TouchScreenText = SetKeyNum("&");
					ShiftFlag = false;
				}
			}
			else if (e.Command == Cmd8)
			{
				if (!ShiftFlag)
				{
					TouchScreenText = SetKeyNum("8");
				}
				else
				{
					TouchScreenText = SetKeyNum("*");
					ShiftFlag = false;
				}
			}
			else if (e.Command == Cmd9)
			{
				if (!ShiftFlag)
				{
					TouchScreenText = SetKeyNum("9");
				}
				else
				{
					TouchScreenText = SetKeyNum("(");
					ShiftFlag = false;
				}
			}
			else if (e.Command == Cmd0)
			{
				if (!ShiftFlag)
				{
					TouchScreenText = SetKeyNum("0");
				}
				else
				{
					TouchScreenText = SetKeyNum(")");
					ShiftFlag = false;
				}
			}
			else if (e.Command == Cmd00)
			{
				if (!ShiftFlag)
				{
					TouchScreenText = SetKeyNum("00");
				}
				else
				{
					TouchScreenText = SetKeyNum(")");
					ShiftFlag = false;
				}
			}
			else if (e.Command == CmdBackspace)
			{
				// The empty check stops a PasswordBox backspace from calling Substring with length
				// -1.
				if (!string.IsNullOrEmpty(TouchScreenText))
				{
					TouchScreenText = SetKeyNum("Backspace");
				}
			}
			else if (e.Command == CmdEnter)
			{
				// The field is nulled right after Close, so the later OnLostFocus for this control
				// does not close the window again.
				if (_InstanceObject != null)
				{
					_InstanceObject.Close();
					_InstanceObject = null;
				}
				// Moves focus to a sibling named "txt_focus" followed by the control's Tag, found
				// in the control's name scope; with Tag 2 the name is "txt_focus2".
				TextBox txtTemp = _CurrentControl.FindName("txt_focus" + _CurrentControl.Tag) as TextBox;
				if (txtTemp != null)
				{
					txtTemp.Focus();
				}
			}
			else if (e.Command == CmdClear)
			{
				// Clear empties the whole text whatever the caret or selection.
				TouchScreenText = "";
			}
			else if (e.Command == CmdGreaterThan)
			{
				TouchScreenText = SetKeyNum(".");
			}
		}

		/// <summary>
		/// Appends a letter whose case comes from CapsLock and Shift: Shift inverts CapsLock for
		/// one character and is then cleared.
		/// </summary>
		private static void AddKeyBoardINput(char input)
		{
			if (CapsLockFlag)
			{
				if (ShiftFlag)
				{
					TouchScreenText += char.ToLower(input);
					ShiftFlag = false;
				}
				else
				{
					TouchScreenText += char.ToUpper(input);
				}
				return;
			}
			if (!ShiftFlag)
			{
				TouchScreenText += char.ToLower(input);
				return;
			}
			TouchScreenText += char.ToUpper(input);
			ShiftFlag = false;
		}

		/// <summary>
		/// Places the open keyboard 3 units below the current control's bottom-left corner, shows
		/// it, and gives focus back to the control.
		/// </summary>
		private static void syncchild()
		{
			if (_CurrentControl == null || _InstanceObject == null)
			{
				return;
			}
			Point point = new Point(0.0, _CurrentControl.ActualHeight + 3.0);
			Point screenPoint = _CurrentControl.PointToScreen(point);
			PresentationSource source = PresentationSource.FromVisual(_CurrentControl);
			// PointToScreen gives device pixels; this converts them to device-independent units so
			// they match Window.Left and Top on high-DPI screens.
			if (source != null && source.CompositionTarget != null)
			{
				screenPoint = source.CompositionTarget.TransformFromDevice.Transform(screenPoint);
			}
			// Keeps the right edge on the virtual screen: width 340, X 1700, screen 1920 gives
			// overflow 120 and Left 1580.
			if (WidthTouchKeyboard + screenPoint.X > SystemParameters.VirtualScreenWidth)
			{
				double overflow = WidthTouchKeyboard + screenPoint.X - SystemParameters.VirtualScreenWidth;
				_InstanceObject.Left = screenPoint.X - overflow;
			}
			else
			{
				// Otherwise Left never goes below 1, so X 0.5 becomes 1.
				_InstanceObject.Left = ((!(screenPoint.X > 1.0)) ? 1.0 : screenPoint.X);
			}
			_InstanceObject.Top = screenPoint.Y;
			_InstanceObject.Show();
			_CurrentControl.Focus();
		}

		public static bool GetNumPointKeyboard(DependencyObject obj)
		{
			return (bool)obj.GetValue(NumPointKeyboardProperty);
		}

		public static void SetNumPointKeyboard(DependencyObject obj, bool value)
		{
			obj.SetValue(NumPointKeyboardProperty, value);
		}

		private static void NumPointKeyboardPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			// NewValue is the boxed bool, so its text parses back to true or false.
			if (bool.Parse(e.NewValue.ToString()))
			{
				if (sender is FrameworkElement)
				{
					((FrameworkElement)sender).GotFocus += OnGotFocus;
					((FrameworkElement)sender).LostFocus += OnLostFocus;
				}
			}
			else if (sender is FrameworkElement)
			{
				((FrameworkElement)sender).GotFocus -= OnGotFocus;
				((FrameworkElement)sender).LostFocus -= OnLostFocus;
			}
		}

		/// <summary>
		/// Saves the control's look, then opens a keyboard only if none is open; with a window
		/// already open, only the target control changes.
		/// </summary>
		private static void OnGotFocus(object sender, RoutedEventArgs e)
		{
			Control control = sender as Control;
			_PreviousTextBoxBackgroundBrush = control.Background;
			_PreviousTextBoxBorderBrush = control.BorderBrush;
			_PreviousTextBoxBorderThickness = control.BorderThickness;
			_CurrentControl = control;
			if (_InstanceObject == null)
			{
				_InstanceObject = new NumPointKeyboard();
				_InstanceObject.AllowsTransparency = true;
				_InstanceObject.WindowStyle = WindowStyle.None;
				_InstanceObject.ShowInTaskbar = false;
				_InstanceObject.ResizeMode = ResizeMode.NoResize;
				_InstanceObject.Topmost = true;
				syncchild();
			}
		}

		/// <summary>
		/// Stops the click from going further and lets the user drag the borderless keyboard.
		/// </summary>
		private static void NonRectangularWindow_MouseLeftButtonDown(object sender, RoutedEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
			}
			_InstanceObject.DragMove();
		}

		private static void tb_LayoutUpdated(object sender, EventArgs e)
		{
			syncchild();
		}

		/// <summary>
		/// Restores the look saved on focus, then closes and forgets the keyboard window.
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
		/// Edits the current control and returns its new text, which RunCommand writes back through
		/// TouchScreenText.
		/// </summary>
		private static string SetKeyNum(string key)
		{
			if (_CurrentControl is TextBox)
			{
				TextBox textBox = _CurrentControl as TextBox;
				switch (key)
				{
				case null:
				case "":
					return "";
				default:
				{
					// Replaces the selection, or inserts at the caret, then moves the caret past
					// the key: in "1234" with caret 2, "5" gives "12534" with caret 3, and "00"
					// moves it to 4.
					int selectionStart = textBox.SelectionStart;
					textBox.Text = textBox.Text.Substring(0, selectionStart) + key + textBox.Text.Substring(selectionStart + textBox.SelectedText.Length);
					selectionStart = ((!(key == "00")) ? (selectionStart + 1) : (selectionStart + 2));
					textBox.Focus();
					textBox.Select(selectionStart, 0);
					break;
				}
				// With caret 0 and no selection there is nothing to delete.
				case "Backspace":
					if (textBox.SelectionStart != 0 || textBox.SelectedText.Length > 0)
					{
						// With a selection the selection is removed; otherwise the character
						// before the caret is: "125" with caret 3 becomes "12" with caret 2.
						int deleteStart = ((textBox.SelectedText.Length > 0) ? textBox.SelectionStart : (textBox.SelectionStart - 1));
						textBox.Text = textBox.Text.Substring(0, deleteStart) + textBox.Text.Substring(textBox.SelectionStart + textBox.SelectedText.Length);
						textBox.Focus();
						textBox.Select(deleteStart, 0);
					}
					break;
				}
				// The TextBox has already been changed here; writing this value back through
				// TouchScreenText sets the same text again.
				return textBox.Text;
			}
			// A PasswordBox exposes no caret, so keys are appended at the end and backspace drops
			// the last character.
			if (_CurrentControl is PasswordBox)
			{
				if (key == "Backspace")
				{
					TouchScreenText = TouchScreenText.Substring(0, TouchScreenText.Length - 1);
				}
				else
				{
					TouchScreenText += key;
				}
				return TouchScreenText;
			}
			return "";
		}
	}
}
