/*
 * Works as a keypad that reports Label presses through NumClick with the key text and kind. On
 * press it shades the label, reads its Tag and raises the event. On release it restores the
 * background and clears the pending-press state that blocks a repeated press.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// calcltreport.xaml 的交互逻辑
    /// </summary>
    public partial class CalCltReport : UserControl
    {
        public CalCltReport()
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
            // A second press with no release in between is dropped, and the flag is reset so the
            // press after it works again.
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
                // The Tag text decides the kind: digits such as "0" or "42" are Num, "del" is
                // Delete, "." is Point, and any other text stays Num.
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
                // With no subscriber the press only changes the label's colour.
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
                lbl.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F8F8F8"));
            }
            statBool = true;
        }

        public delegate void NumClickHandler(object sender, CalculatorArgs e);
    }
}
