/*
 * Numeric keypad whose keys are Labels. Pressing a key shades it, classifies its Tag as a digit,
 * delete or point key, and raises NumClick with a CalculatorArgs. Releasing a key restores its
 * white background. The statBool flag links the two handlers: a press is passed on only when the
 * previous press was followed by a release, so the mouse-down and mouse-up events are expected to
 * arrive in pairs.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// Calclt.xaml 的交互逻辑
    /// </summary>
    public partial class Calclt : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// True while the keypad will accept a press. A passed-on press clears it, and a release or
        /// a swallowed press sets it again.
        /// </summary>
        private bool statBool = true;
        public delegate void NumClickHandler(object sender, CalculatorArgs e);
        public event NumClickHandler NumClick;

        public Calclt()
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
                // Marking the event as handled stops the mouse press from bubbling up to parent
                // elements.
                e.Handled = true;
            }

            // A second press with no release in between is ignored and re-arms the flag, so the
            // press after it goes through.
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

                // Every key Label must carry a Tag, and its text is the key value sent to
                // subscribers.
                string key = label.Tag.ToString();
                int digit = 0;
                // Num is the default, so it also covers any Tag that is neither an integer, "del"
                // nor "."; for example, "7" gives Num, "del" gives Delete and "." gives Point.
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
                // NumClick must have a subscriber before any key is pressed.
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
                label.Background = new System.Windows.Media.SolidColorBrush(
              (Color)ColorConverter.ConvertFromString("#ffffff"));
            }
            // A release always re-arms the flag, even when the matching press was swallowed.
            statBool = true;
        }

    }
}
