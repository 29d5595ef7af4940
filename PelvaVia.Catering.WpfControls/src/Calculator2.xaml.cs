/*
 * Calculator2 is a keypad control that reports key presses as events. A mouse-down on a Label
 * raises SubmitClick for the "ok" tag. Any other tag is raised through NumClick with a
 * CalculatorArgs holding the tag and a key kind, and "delall" is reported there as DeleteAll.
 * Pressed labels turn light grey on mouse-down and white again on mouse-up. The statBool flag,
 * shared by both handlers, lets a mouse-down through only after the previous press has ended with
 * a mouse-up or a submit.
 */
namespace PelvaVia.Catering.WpfControls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    public partial class Calculator2 : UserControl
    {
        #region Fields (1)

        /// <summary>
        /// True when the next mouse-down may be processed; false between an accepted press and its
        /// mouse-up.
        /// </summary>
        bool statBool = true;

        #endregion Fields

        #region Constructors (1)

        public Calculator2()
        {

            this.InitializeComponent();
        }

        #endregion Constructors

        private void Label_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            // A second mouse-down without a mouse-up in between is ignored and only reopens the
            // gate.
            if (statBool == false)
            {
                statBool = true;
                return;
            }
            statBool = false;

            Label lab = sender as Label;
            if (lab != null)
            {
                if (lab.Tag.ToString() == "ok")
                {
                    // Submit returns before any shading, so the "ok" key never turns grey, and the
                    // gate reopens at once.
                    SubmitClick(this, new EventArgs());

                    statBool = true;
                    return;
                }
                else if (lab.Tag.ToString() != "okok")
                {
                    // Every tag other than "ok" and "okok" is shaded light grey while held.
                    lab.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));
                }


                string num = lab.Tag.ToString();
                int ints = 0;

                // Digits give Num, "del" gives Delete, "." gives Point and "delall" gives
                // DeleteAll; any other tag keeps Num, so "5" yields Num with text "5".
                CalculatorKeyType key = CalculatorKeyType.Num;
                if (int.TryParse(num, out ints))
                {
                    key = CalculatorKeyType.Num;
                }
                else if (num == "del")
                {
                    key = CalculatorKeyType.Delete;
                }
                else if (num == ".")
                {
                    key = CalculatorKeyType.Point;
                }
                else if (num == "delall")
                {
                    key = CalculatorKeyType.DeleteAll;
                }

                CalculatorArgs cArgs = new CalculatorArgs(num, key);

                NumClick(this, cArgs);
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void Label_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Release reopens the press gate for every key, including "ok".
            statBool = true;
            Label lab = sender as Label;
            if (lab != null)
            {
                if (lab.Tag.ToString() == "ok")
                {

                    return;
                }

                else if (lab.Tag.ToString() != "okok")
                {
                    // Restores the white background on release, undoing the grey set on
                    // mouse-down.
                    lab.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
                }

            }
        }

        #region Delegates and Events (4)

        // Events (2) 

        public event NumClickHandler NumClick;

        public event SubmitClickHandler SubmitClick;

        // Delegates (2) 

        public delegate void NumClickHandler(object sender, CalculatorArgs e);

        public delegate void SubmitClickHandler(object sender, EventArgs e);

        #endregion Delegates and Events

    }
}
