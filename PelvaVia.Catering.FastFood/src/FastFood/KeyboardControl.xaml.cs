/*
 * Numeric keypad that turns label presses into events: digit, ".", "del" and "delall" presses
 * raise NumClick with a CalculatorArgs holding the label's Tag and a key type, and the "ok" label
 * raises SubmitClick. The statBool flag pairs each press with its release, and pressed keys other
 * than "ok" and "okok" turn grey until released.
 */
using PelvaVia.Catering.WpfControls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelvaVia.Catering.FastFood.FastFood
{
    /// <summary>
    /// KeyboardControl.xaml 的交互逻辑
    /// </summary>
    public partial class KeyboardControl : UserControl
    {
        public delegate void NumClickHandler(object sender, CalculatorArgs e);
        public event NumClickHandler NumClick;

        public delegate void SubmitClickHandler(object sender, EventArgs e);
        public event SubmitClickHandler SubmitClick;

        /// <summary>
        /// True when a new press may be handled; a press sets it false and the release sets it
        /// back. If a release is missed, the next press only resets it and is otherwise ignored.
        /// </summary>
        private bool statBool = true;

        public KeyboardControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Every label needs a Tag: a null Tag makes Tag.ToString() throw, and nothing here catches
        /// it.
        /// </summary>
        void Label_MouseLeftButtonDown(object sender, RoutedEventArgs e)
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
            var label = sender as Label;
            if (label != null)
            {
                if (label.Tag.ToString() == "ok")
                {
                    #region 确认数量
                    if (SubmitClick != null)
                    {
                        SubmitClick(this, new EventArgs());
                    }
                    // Reset before returning so the next press is accepted even if no release
                    // arrives.
                    statBool = true;
                    return;
                    #endregion
                }
                else if (label.Tag.ToString() != "okok")
                {
                    label.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));
                }

                string tag = label.Tag.ToString();
                int digit=0;
                // Tags that parse as integers map to Num; an unrecognised tag such as "okok" also
                // stays Num, the default.
                CalculatorKeyType keyType = CalculatorKeyType.Num;
                if (int.TryParse(tag, out digit))
                {
                    keyType = CalculatorKeyType.Num;
                }
                else if (tag == "del")
                {
                    keyType = CalculatorKeyType.Delete;
                }
                else if (tag == ".")
                {
                    keyType = CalculatorKeyType.Point;
                }
                else if (tag == "delall")
                {
                    keyType = CalculatorKeyType.DeleteAll;
                }

                CalculatorArgs param = new CalculatorArgs(tag,keyType);
                if (NumClick != null)
                {
                    NumClick(this, param);
                }
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        void Label_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Every release re-enables presses, even for "ok"; "ok" and "okok" keep their
            // background.
            statBool = true;
            var label = sender as Label;
            if (label != null)
            {
                if (label.Tag.ToString() == "ok")
                {
                    return;
                }
                else if (label.Tag.ToString() != "okok")
                {
                    label.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
                }
            }
        }

        /// <summary>
        /// 手动置空，避免内存泄漏
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                delImg = null;
                pointImg = null;
            }
            catch (Exception)
            {
                return;
            }
        }
        
        private void UserControl_Unloaded_1(object sender, RoutedEventArgs e)
        {
        }
    }
}
