/*
 * Numeric keypad with the same press and release logic as Calclt; only the background restored on
 * release differs (#F7F7F7 instead of white). A key press shades the Label, maps its Tag to Num,
 * Delete or Point, and raises NumClick with a CalculatorArgs. The statBool flag lets a press
 * through only after the previous press was released, so the down and up handlers work as a pair.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// CalcltForCharge.xaml 的交互逻辑
    /// </summary>
    public partial class CalcltForCharge : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// True while a press is accepted. A passed-on press clears it, and a release or an ignored
        /// press sets it again.
        /// </summary>
        private bool statBool = true;
        public delegate void NumClickHandler(object sender, CalculatorArgs e);
        public event NumClickHandler NumClick;

        public CalcltForCharge()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 数字键击按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Label_MouseLeftButtonDown(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                // Handling the event here keeps the press from reaching parent elements.
                e.Handled = true;
            }

            // A press that arrives before the last one was released is swallowed and resets the
            // flag, so the following press is accepted.
            if (!statBool)
            {
                statBool = true;
                return;
            }
            statBool = false;

            System.Windows.Controls.Label label = sender as System.Windows.Controls.Label;
            if (label != null)
            {
                label.Background = new System.Windows.Media.SolidColorBrush(
           (Color)ColorConverter.ConvertFromString("#dddddd"));

                // The Tag text is the key value passed on, so every key Label needs a Tag.
                string key = label.Tag.ToString();
                int digit = 0;
                // Any Tag that is not an integer, "del" or "." keeps this Num default; for
                // example, "3" gives Num and "." gives Point.
                CalculatorKeyType type = CalculatorKeyType.Num;
                if (int.TryParse(key, out digit))
                {
                    type = CalculatorKeyType.Num;
                }
                else if (key == "del")
                {
                    type = CalculatorKeyType.Delete;
                }
                else if (key == ".")
                {
                    type = CalculatorKeyType.Point;
                }
                CalculatorArgs arg = new CalculatorArgs(key, type);
                // A handler must be attached to NumClick before the keypad is used.
                this.NumClick(this, arg);
            }
        }

        /// <summary>
        /// 数字键击弹起
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Label_MouseLeftButtonUp(object sender, System.Windows.RoutedEventArgs e)
        {

            if (e != null)
            {
                e.Handled = true;
            }
            System.Windows.Controls.Label label = sender as System.Windows.Controls.Label;
            if (label != null)
            {
                // Restoring this background matches the keypad's resting color, replacing the
                // pressed shade #dddddd.
                label.Background = new System.Windows.Media.SolidColorBrush(
              (Color)ColorConverter.ConvertFromString("#F7F7F7"));
            }
            // Re-arming on every release keeps the next press from being swallowed.
            statBool = true;
        }

    }
}
