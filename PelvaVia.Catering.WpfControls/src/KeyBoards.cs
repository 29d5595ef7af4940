/*
 * Builds an on-screen keyboard entirely in code. It has four rows of digit and lowercase letter
 * keys, then a bottom row with backspace, space and close keys. Each key is a Button whose Tag
 * holds the text it types or a command word. One Click handler edits the bound TextBox at its
 * caret or selection, and the close key only raises Close.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// 全键盘：按键写入绑定的文本框，关闭键触发 Close（由调用方关闭弹出框）
    /// </summary>
    public class KeyBoards : UserControl
    {
        public delegate void CloseHandler();

        /// <summary>
        /// 关闭键盘
        /// </summary>
        public event CloseHandler Close;

        private readonly TextBox textBox;

        /// <summary>
        /// Each character becomes one 60-wide key whose caption and Tag are the same, so the rows
        /// hold 10, 10, 9 and 7 keys.
        /// </summary>
        private static readonly string[] Rows = { "1234567890", "qwertyuiop", "asdfghjkl", "zxcvbnm" };

        public KeyBoards(TextBox textBox)
        {
            this.textBox = textBox;
            StackPanel panel = new StackPanel { Background = Brushes.White };
            foreach (string row in Rows)
            {
                StackPanel line = NewLine();
                foreach (char c in row)
                {
                    line.Children.Add(NewKey(c.ToString(), c.ToString(), 60));
                }
                panel.Children.Add(line);
            }
            StackPanel last = NewLine();
            last.Children.Add(NewKey("←", "back", 120));
            last.Children.Add(NewKey(" ", " ", 360));
            last.Children.Add(NewKey("×", "close", 120));
            panel.Children.Add(last);
            Content = panel;
        }

        private static StackPanel NewLine()
        {
            return new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center };
        }

        /// <summary>
        /// Only the Tag reaches Key_Click; the caption is just what is shown, so "←" acts as "back"
        /// and "×" as "close".
        /// </summary>
        private Button NewKey(string caption, string key, double width)
        {
            // Keys take no focus, so the text box keeps its caret while typing.
            Button button = new Button { Content = caption, Tag = key, Width = width, Height = 60, Margin = new Thickness(2), FontSize = 22, Focusable = false };
            button.Click += Key_Click;
            return button;
        }

        private void Key_Click(object sender, RoutedEventArgs e)
        {
            string key = (string)((Button)sender).Tag;
            if (key == "close")
            {
                // With no subscriber the close key does nothing.
                Close?.Invoke();
                return;
            }
            // The caret is saved before the edit so it can be put back after Text is replaced.
            int start = textBox.SelectionStart;
            if (key == "back")
            {
                // A selection is deleted whole; otherwise the character before the caret goes,
                // e.g. "abc" with caret 2 becomes "ac" with caret 1; at caret 0 nothing changes.
                if (textBox.SelectionLength > 0)
                {
                    textBox.SelectedText = "";
                }
                else if (start > 0)
                {
                    textBox.Text = textBox.Text.Remove(start - 1, 1);
                    textBox.SelectionStart = start - 1;
                }
                return;
            }
            // Typing replaces any selection, then the caret moves past the inserted text: caret 3
            // plus "q" leaves caret 4.
            textBox.SelectedText = key;
            textBox.SelectionStart = start + key.Length;
            textBox.SelectionLength = 0;
        }
    }
}
