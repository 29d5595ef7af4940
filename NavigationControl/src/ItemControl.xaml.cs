/*
 * A row in the navigation settings window. It labels the element c with a localized string chosen
 * by an integer code, and it raises Up or Down when one of its two mouse handlers fires. The
 * constructor writes the code into the Tag of both up and down, so a subscriber can recover the
 * code from the event sender alone. The owner sets Flag to record which list holds the row.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace NavigationControl
{
    /// <summary>
    /// ItemControl.xaml 的交互逻辑
    /// </summary>
    public partial class ItemControl : UserControl
    {
        /// <summary>
        /// Copies the code into up.Tag and down.Tag because the Up and Down events pass on the
        /// clicked element as sender, not this control.
        /// </summary>
        public ItemControl(int tag)
        {
            InitializeComponent();

            c.Content = GetName(tag);
            up.Tag = tag;
            down.Tag = tag;
        }

        public int Flag { get; set; }

        public event EventHandler Up;
        public event EventHandler Down;

        public bool IsChecked
        {
            // Reads the nullable check state of c through Value, which throws if that state is
            // null.
            get { return c.IsChecked.Value; }
        }


        /// <summary>
        /// Maps codes 1 to 11 to application resource keys, and any other code gives "-".
        /// FindResource throws when a key is missing from the application resources.
        /// </summary>
        private string GetName(int tag)
        {
            switch (tag)
            {
                case 1: return Application.Current.FindResource("str_Chinesefood").ToString();
                case 2: return Application.Current.FindResource("str_FastFood").ToString();
                case 3: return Application.Current.FindResource("str_Takeaway").ToString();
                case 4: return Application.Current.FindResource("m_202110081704").ToString();
                case 5: return Application.Current.FindResource("str_member1").ToString();
                case 6: return Application.Current.FindResource("str_Shiftover").ToString();
                case 7: return Application.Current.FindResource("str_GuQing").ToString();
                case 8: return Application.Current.FindResource("str_shiftcheck").ToString();
                case 9: return Application.Current.FindResource("str_menuReportB").ToString();
                case 10: return Application.Current.FindResource("m_202110081707").ToString();
                case 11: return Application.Current.FindResource("m_202110081708").ToString();
                default: return "-";

            }
        }

        /// <summary>
        /// Marks the routed event handled so that no further handlers on the route react to the
        /// click. It then forwards the original sender unchanged, because SettingWindow reads the
        /// code from that sender's Tag.
        /// </summary>
        private void Image_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            if (Up != null)
            {
                Up(sender, e);
            }
        }

        /// <summary>
        /// Mirrors the Up handler but raises Down, with the same sender passed through.
        /// </summary>
        private void Image_MouseLeftButtonDown_1(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            if (Down != null)
            {
                Down(sender, e);
            }
        }
    }
}
