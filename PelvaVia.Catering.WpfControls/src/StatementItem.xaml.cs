/*
 * Builds one line of a statement with up to three text cells. The constructor only stores the
 * three texts and subscribes to Loaded; all layout happens in the Loaded handler. Because of this,
 * properties such as IsTxtRow, IsBold, ColumnSpan and ForegroundString can be set after
 * construction and still take effect, as long as they are set before the control is loaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelvaVia.Catering.WpfControls {
    /// <summary>
    /// StatementItem.xaml 的交互逻辑
    /// </summary>
    public partial class StatementItem : UserControl {


        public StatementItem(string t1, string t2, string t3)
        {
            InitializeComponent();
            T1 = t1;
            T2 = t2;
            T3 = t3;

            this.Loaded += StatementItem_Loaded;
        }

        /// <summary>
        /// IsTxtRow takes precedence: it shows only T1 in tb1, collapses the three cells and
        /// returns early. The colour, bold and span settings below are then skipped, and T2 and T3
        /// are not shown.
        /// </summary>
        private void StatementItem_Loaded(object sender, RoutedEventArgs e)
        {
            if (IsTxtRow)
            {
                tb1.Visibility = Visibility.Visible;
                tb1.Text = T1;
                lb1.Visibility = Visibility.Collapsed;
                lb2.Visibility = Visibility.Collapsed;
                lb3.Visibility = Visibility.Collapsed;
                return;
            }

            lb1.Text = T1;
            lb2.Content = T2;
            lb3.Content = T3;

            // ForegroundString must hold a colour string that ColorConverter can parse, because
            // every non-text row applies it to all three cells.
            lb3.Foreground = lb2.Foreground = lb1.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(ForegroundString));

            // When T1 equals the localized "Overpayment" text, the first and third cells get a
            // fixed colour in place of ForegroundString, and the middle cell keeps it.
            if (T1 == System.Windows.Application.Current.TryFindResource("str_Overpayment").ToString())
            {
                lb1.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#df5143"));
                lb3.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#df5143"));
            }

            // Zero, the default, leaves the span set in XAML. For example, 3 stretches the first
            // cell across three columns.
            if (ColumnSpan > 0)
                Grid.SetColumnSpan(lb1, ColumnSpan);
            if (IsBold)
                lb1.FontWeight = lb2.FontWeight = lb3.FontWeight = FontWeights.Bold;
        }

        /// <summary>
        /// Clears the stored texts and tb1 when the item is unloaded; the empty catch ignores any
        /// exception.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {

            try
            {

                T1 = null;
                T2 = null;
                T3 = null;

                tb1 = null;

            }
            catch (Exception)
            {

            }
        }

        public string T1 { get; set; }  

        public string T2 { get; set; }

        public string T3 { get; set; }

        public int ColumnSpan { get; set; }

        /// <summary>
        /// 是否加粗
        /// </summary>
        public bool IsBold { get; set; }

        public bool IsDrawTopLine { get; set; }

        public string ForegroundString { get; set; }

        /// <summary>
        /// 是否只是文字
        /// </summary>
        public bool IsTxtRow { get; set; }

    }
}
