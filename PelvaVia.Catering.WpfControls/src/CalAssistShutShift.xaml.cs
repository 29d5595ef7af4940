/*
 * Turns presses on a keypad of Labels into NumClick events. A left-button press shades the label
 * grey, sorts its Tag into a digit, delete or decimal point key, and raises NumClick. The release
 * turns the label white again. The statBool flag links the two handlers, so each press is reported
 * once between releases.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// CalAssistShutShift.xaml 的交互逻辑
    /// </summary>
    public partial class CalAssistShutShift : UserControl
    {
        //计算器事件
        public delegate void NumClickHandler(object sender, CalculatorArgs e);
        public event NumClickHandler NumClick;
        /// <summary>
        /// True when the next press may be reported. The press handler clears it and the release
        /// handler sets it again, so a second press without a release is swallowed and only rearms
        /// the flag.
        /// </summary>
        private bool statBool = true;

        public CalAssistShutShift()
        {
            InitializeComponent();
        }
        private void Label_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            if (!statBool)
            {
                statBool = true;
                return;
            }
            statBool = false;

            Label l = sender as Label;
            if (l != null)
            {
                l.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));

                string strValue = l.Tag.ToString();
                int temptag;
                // Any Tag that is not an integer, "del" or "." keeps this Num default. "7" and
                // "-1" also parse as integers and give Num.
                CalculatorKeyType calculaturenum = CalculatorKeyType.Num;
                if (int.TryParse(strValue, out temptag))
                {
                    calculaturenum = CalculatorKeyType.Num;  //0-9的子集
                }
                else if (strValue == "del")
                {
                    calculaturenum = CalculatorKeyType.Delete;  //数据减
                }
                else if (strValue == ".")
                {
                    calculaturenum = CalculatorKeyType.Point;
                }

                CalculatorArgs args = new CalculatorArgs(strValue, calculaturenum);
                NumClick(this, args);
            }
        }
        private void Label_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            Label l = sender as Label;
            if (l != null)
            {
                l.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
            }
            this.statBool = true;
        }
    }
}
