/*
 * Keypad control that reports presses of tagged labels through NumClick, with the tag text and a
 * key type. It has a decimal point key and no submit event. Its two mouse handlers share statBool:
 * mouse-down shades the label grey and clears the flag, and mouse-up restores white and sets the
 * flag again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// CalculatorSetting.xaml 的交互逻辑
    /// </summary>
    public partial class CalculatorSetting : UserControl
    {
        private Boolean statBool = true;

        public delegate void NumClickHandler(object sender, CalculatorArgs e);

        public event NumClickHandler NumClick;

        public CalculatorSetting()
        {
            InitializeComponent();
        }



        private void Label_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            // Skips a down that follows another down with no up between, and sets the flag so the
            // next down is handled.
            if (!statBool)
            {
                statBool = true;
                return;
            }
            //防止重复执行
            statBool = false;
            //定义事件传入参数对象
            Label objValue = (sender as Label);
            if (objValue != null)
            {
                objValue.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));
                string operSign = objValue.Tag.ToString();
                int operNum;
                // Numeric tags map to Num, "del" to Delete and "." to Point. Anything else falls
                // back to Num, so a "delall" tag here is reported as Num.
                CalculatorKeyType type = CalculatorKeyType.Num;

                if (int.TryParse(operSign, out operNum))
                {
                    type = CalculatorKeyType.Num;
                }
                else if (operSign == "del")
                {
                    type = CalculatorKeyType.Delete;
                }
                else if (operSign == ".")
                {
                    type = CalculatorKeyType.Point;
                }
                CalculatorArgs args = new CalculatorArgs(operSign, type);
                NumClick(this, args);
            }


        }

        private void Label_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            //防止重复执行
            statBool = true;
            Label objValue = (sender as Label);
            if (objValue != null)
            {
                objValue.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));

            }
        }
    }
}
