/*
 * Turns presses on tagged Label keys into NumClick events for a numeric keypad. Each event carries
 * the key's text and its key kind. A left-button press shades the label, classifies its Tag and
 * raises the event. The release restores the light background and re-arms the press flag, so each
 * press expects a release before the next one counts.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// calcltforxmd.xaml 的交互逻辑
    /// </summary>
    public partial class CalcltForXmd : UserControl
    {
        public CalcltForXmd()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 按钮点击事件，触发输入
        /// </summary>
        public event NumClickHandler NumClick;

        /// <summary>
        /// 点击状态
        /// </summary>
        private bool statBool = true;

        private void Label_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // If the flag is still false, no release has been seen since the last press. This
            // press then only resets the flag and raises nothing.
            if (!statBool)
            {
                statBool = true;
                return;
            }
            statBool = false;
            Label lbl = sender as Label;
            if (lbl != null)
            {
                lbl.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));
                string text = lbl.Tag.ToString();
                int rel = 0;
                CalculatorKeyType type = CalculatorKeyType.Num;
                // A Tag that is neither an integer, "del" nor "." keeps the Num default; e.g. "7"
                // gives Num, "del" gives Delete and "x" also gives Num.
                if (int.TryParse(text, out rel))
                {
                    type = CalculatorKeyType.Num;
                }
                else if (text == "del")
                {
                    type = CalculatorKeyType.Delete;
                }
                else if (text == ".")
                {
                    type = CalculatorKeyType.Point;
                }
                CalculatorArgs args = new CalculatorArgs(text, type);
                if (NumClick != null)
                {
                    NumClick(this, args);
                }
            }
        }

        private void Label_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            Label lbl = sender as Label;
            if (lbl != null)
            {
                lbl.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f8f8f8"));
            }
            // The flag is re-armed on any release here, whichever label gets it.
            statBool = true;
        }

        public delegate void NumClickHandler(object sender, CalculatorArgs e);
    }
}
