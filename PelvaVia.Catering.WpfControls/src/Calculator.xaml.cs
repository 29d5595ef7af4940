/*
 * Calculator1 turns clicks on its Label keys into events. A mouse-down reads the key's Tag and
 * raises SubmitClick for "ok" or CloseClick for "delall". For any other tag it wraps the tag and a
 * key kind in a CalculatorArgs and raises NumClick. The statBool flag, shared by the down and up
 * handlers, acts as a press gate: an accepted press closes it, and mouse-up or a finished
 * "ok"/"delall" press reopens it.
 */
namespace PelvaVia.Catering.WpfControls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    public partial class Calculator1 : UserControl
    {
        #region Fields (2)
        public TextBox textBox;

        /// <summary>
        /// True when the next mouse-down may be processed; false between an accepted press and its
        /// mouse-up.
        /// </summary>
        bool statBool = true;

        #endregion Fields

        #region Constructors (1)

        public Calculator1()
        {

            this.InitializeComponent();
        }

        #endregion Constructors

        private void Label_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            // Marking the routed event handled keeps ordinary handlers on parent elements from
            // reacting to the same press.
            if (e != null)
            {
                e.Handled = true;
            }

            // A second mouse-down with no mouse-up in between is dropped and only reopens the
            // gate, so the down after it is processed again.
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
                    // Submit and close keys raise their own events and reopen the gate at once,
                    // without reaching NumClick.
                    SubmitClick(this, new EventArgs());

                    statBool = true;
                    return;
                }
                else if (lab.Tag.ToString() == "delall")
                {
                    CloseClick(this, new EventArgs());

                    statBool = true;
                    return;
                }

                string num = lab.Tag.ToString();
                int ints = 0;

                // Digits such as "7" parse as an int and give Num, "del" gives Delete and "."
                // gives Point; any other tag, e.g. "abc", keeps the default Num, and its raw text
                // is passed on in the args.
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

        private void Label_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Reopening the gate on release lets a normal down-up pair be followed by another
            // accepted press.
            statBool = true;
            Label lab = sender as Label;
            if (lab != null)
            {
                if (lab.Tag.ToString() == "ok")
                {

                    return;
                }
                else if (lab.Tag.ToString() == "delall")
                {

                    return;
                }

            }
        }

        #region Delegates and Events (6)

        // Events (3) 

        public event NumClickHandler NumClick;

        public event SubmitClickHandler SubmitClick;

        public event CloseClickHandler CloseClick;

        // Delegates (3) 

        public delegate void CloseClickHandler(object sender, EventArgs e);

        public delegate void NumClickHandler(object sender, CalculatorArgs e);

        public delegate void SubmitClickHandler(object sender, EventArgs e);

        #endregion Delegates and Events
    }
}
