/*
 * Keypad control that reports each label press through NumClick with the key's Tag and kind, and
 * follows it with SubmitClick for the "ok" key or CloseClick for the "delall" key. A press is
 * handled only while statBool is true. The press clears the flag, and the release or the ok/delall
 * branches set it again. The release also paints the label white. NumClick listeners therefore see
 * the OK or DeleteAll key before the submit or close event fires.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// CalCulOut2.xaml 的交互逻辑
    /// </summary>
    public partial class CalCulOut2 : UserControl
    {
        public delegate void NumClickHandler(object sender, CalculatorArgs e);
        public event NumClickHandler NumClick;

        public delegate void SubmitClickHandler(object sender, EventArgs e);
        public event SubmitClickHandler SubmitClick;

        public delegate void CloseClickHandler(object sender, EventArgs e);
        public event CloseClickHandler CloseClick;

        private bool statBool = true;
        public CalCulOut2()
        {
            InitializeComponent();
            
        }
        /// <summary>
        /// 计算器鼠标按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Label_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // A press that arrives while the flag is already cleared, with no release in between,
            // is dropped and only rearms the flag, so the next press goes through.
            if (!statBool)
            {
                statBool = true;
                return;
            }
            statBool = false;

            //获取按钮 
            Label lbltemp = sender as Label;
            if (lbltemp != null)
            {
                //获取按钮所有的内容
                string strValue = lbltemp.Tag.ToString();
                int temptag;
                CalculatorKeyType calculaturenum = CalculatorKeyType.Num;
                // Unmatched Tags keep the Num default, so "7" and any unknown text both go out as
                // Num. Only "del", "ok" and "delall" change the kind.
                if (int.TryParse(strValue, out temptag))
                {
                    calculaturenum = CalculatorKeyType.Num;  //0-9的子集
                }
                else if (strValue == "del")
                {
                    calculaturenum = CalculatorKeyType.Delete;  //数据减
                }
                else if (strValue == "ok")
                {
                    calculaturenum = CalculatorKeyType.OK;  //确定
                }
                else if (strValue == "delall")
                {
                    calculaturenum = CalculatorKeyType.DeleteAll;
                }
                CalculatorArgs args = new CalculatorArgs(strValue, calculaturenum);
                NumClick(this, args);
                if (lbltemp.Tag.ToString() == "ok")
                {
                    SubmitClick(this, new EventArgs());
                    // The flag is rearmed at once, so after an ok or delall press the next press
                    // is handled even if no release reaches this control.
                    statBool = true;
                    return;
                }
                else if (lbltemp.Tag.ToString() == "delall")
                {
                    CloseClick(this, new EventArgs());
                    statBool = true;
                    return;
                }
            }
          
        }

        /// <summary>
        /// 鼠标松开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Label_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            statBool = true;
            Label l = sender as Label;
            l.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
        }
    }
}
