/*
 * Numeric keypad control whose keys are labels. A left-button press lightens the pressed label,
 * turns its Tag text into a key type and raises NumClick with both. Release restores the label's
 * grey background. The two handlers share statBool, which pairs each press with a release.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// CalcltVip.xaml 的交互逻辑
    /// </summary>
    public partial class CalcltVip : UserControl
    {
        public delegate void NumClickHandler(object sender, CalculatorArgs e);
        public event NumClickHandler NumClick;
        /// <summary>
        /// True while no press is pending. The down handler clears it and the up handler restores
        /// it. A second down with no up in between is dropped, and it only rearms the flag.
        /// </summary>
        bool statBool = true;
        public CalcltVip()
        {
            InitializeComponent();
        }

        private void Label_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                // Marking the routed event handled keeps parent elements from also reacting to the
                // press.
                e.Handled = true;
            }
            if (statBool == false)
            {
                statBool = true;
                return;
            }
            statBool = false;
            Label btnItem = sender as Label;
            if (btnItem != null)
            {
                btnItem.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
                string num = btnItem.Tag.ToString();
                int n;
                // Starts as Num, so a Tag that parses as an integer, such as "7", raises Num. Any
                // Tag not matched below, such as "x", also raises Num. Only "del", "." and "C" map
                // to Delete, Point and DeleteAll.
                CalculatorKeyType keyType = CalculatorKeyType.Num;

                if (int.TryParse(num, out n))
                {
                    keyType = CalculatorKeyType.Num;
                }
                else if (num == "del")
                {
                    keyType = CalculatorKeyType.Delete;
                }
                else if (num == ".")
                {
                    keyType = CalculatorKeyType.Point;
                }
                else if (num == "C")
                {
                    keyType = CalculatorKeyType.DeleteAll;
                }

                CalculatorArgs Args = new CalculatorArgs(num,keyType);
                NumClick(this, Args);
            }
        }

        private void Label_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            Label btnItem = sender as Label;
            if (btnItem != null)
            {
                btnItem.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f8f8f8"));
            }
            statBool = true;
        }
    }
}
