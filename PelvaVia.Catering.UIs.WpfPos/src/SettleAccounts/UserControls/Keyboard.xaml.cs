/*
 * Code-behind for a numeric keypad whose labels are identified by their Tag. Pressing any label
 * except the one tagged "ok" shades it, maps its tag to a CalculatorKeyType and raises NumClick.
 * Pressing the "ok" label raises SubmitClick instead. Releasing restores a white background. The
 * statBool flag links the two handlers: a press clears it and a release sets it again, so a second
 * press that arrives with no release in between is ignored and only re-arms the flag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using PelvaVia.Catering.WpfControls;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls
{
    /// <summary>
    /// Keyboard.xaml 的交互逻辑
    /// </summary>
    public partial class Keyboard
    {
        public Keyboard()
        {
            InitializeComponent();
        }

        /// <summary>
        /// True when the next press should be handled. A press sets it false; a release, a submit
        /// or an ignored press sets it back to true.
        /// </summary>
        bool statBool = true;

        private void Label_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e!=null)
            {
                e.Handled = true;
            }
            // A press that finds the flag already false is swallowed: it only resets the flag and
            // raises no event.
            if (!statBool)
            {
                statBool = true;
            }
            else
            {
                statBool = false;

                var lable = sender as Label;
                if (lable != null)
                {
                    if (lable.Tag.ToString() == "ok")
                    {
                        if (SubmitClick != null) SubmitClick(this, new EventArgs());

                        // Re-armed at once, so the next press counts even if no release reaches
                        // this label.
                        statBool = true;
                    }
                    else
                    {
                        // The "okok" label keeps its own background; every other key is shaded
                        // while it is held.
                        if (lable.Tag.ToString() != "okok")
                        {
                            lable.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));
                        }

                        string tag = lable.Tag.ToString();
                        int result;
                        // Num is the fallback. A digit tag such as "7" parses as an int and stays
                        // Num, and any unrecognised tag, including "okok", is also sent as Num.
                        var keyType = CalculatorKeyType.Num;
                        if (int.TryParse(tag, out result))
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
                        // The raw tag travels with the key type, so handlers receive the digit
                        // text, "del", "." or "delall" unchanged.
                        CalculatorArgs c = new CalculatorArgs(tag, keyType);

                        if (NumClick != null) NumClick(this, c);
                    }
                }
            }
        }
        public delegate void NumClickHandler(object sender, CalculatorArgs e);
        public event NumClickHandler NumClick;

        public delegate void SubmitClickHandler(object sender, EventArgs e);
        public event SubmitClickHandler SubmitClick;



        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void Label_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e!=null)
            {
                e.Handled = true;
            }
            // A release always re-arms the press handler, even on the "ok" label, before the early
            // return below.
            statBool = true;
            var lable = sender as Label;
            if (lable != null)
            {
                if (lable.Tag.ToString() == "ok")
                {
                    return;
                }
                if (lable.Tag.ToString() != "okok")
                {
                    lable.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
                }
            }
        }

        private void UserControl_Loaded_1(object sender, RoutedEventArgs e)
        {

        }



        /// <summary>
        /// Drops the delImg and pointImg references when the control leaves the tree; any exception
        /// is ignored.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                delImg = null;
                pointImg = null;
            }
            catch (Exception)
            {
            }
        }
    }
}
