/*
 * Turns presses on tagged keypad labels into NumClick events that carry the tag text and a key
 * type, and raises SubmitClick after the "ok" key. Mouse-down shades the pressed label grey and
 * mouse-up turns it white again. Both handlers share statBool, which makes a second mouse-down
 * with no mouse-up in between get skipped once.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// CalculOut.xaml 的交互逻辑
    /// </summary>
    public partial class CalCulOut : UserControl
    {
        /// <summary>
        /// True when the next mouse-down may be handled. It is cleared by each handled down and set
        /// again by mouse-up, by a skipped down, or after submit.
        /// </summary>
        private Boolean statBool = true;

        public delegate void NumClickHandler(object sender, CalculatorArgs e);

        public delegate void SubmitClickHandler(object sender, EventArgs e);

        public event NumClickHandler NumClick;

        public event SubmitClickHandler SubmitClick;


        public CalCulOut()
        {
            InitializeComponent();
        }



        private void Label_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            // A second down that arrives before any up is ignored. The flag is reset here, so the
            // down after it is handled.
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
                // The ok key keeps its background, so it never gets the pressed shade.
                if (objValue.Tag.ToString() != "ok")
                {
                    objValue.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));
                }
                string operSign = objValue.Tag.ToString();
                int operNum;
                // A tag that is neither numeric nor one of the named keys stays Num. For example,
                // a "." tag is reported as Num with "." as its text.
                CalculatorKeyType type = CalculatorKeyType.Num;

                if (int.TryParse(operSign, out operNum))
                {
                    type = CalculatorKeyType.Num;
                }
                else if (operSign == "del")
                {
                    type = CalculatorKeyType.Delete;
                }

                else if (operSign == "delall")
                {
                    type = CalculatorKeyType.DeleteAll;
                }
                else if (operSign == "ok")
                {
                    type = CalculatorKeyType.OK;
                }
                CalculatorArgs args = new CalculatorArgs(operSign, type);
                //触发输入键事件
                NumClick(this, args);
                //提交键触发事件
                if (objValue.Tag.ToString() == "ok")
                {
                    SubmitClick(this, new EventArgs());
                    statBool = true;
                }

            }


        }

        private void Label_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            //防止重复执行
            statBool = true;
            Label objValue = (sender as Label);
            objValue.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
        }
    }
}
