/*
 * Row of three labels for a statement line. The constructor only stores the three texts, and the
 * Loaded handler copies them into the labels and applies styling, so ColumnSpan and IsBold set
 * after construction still take effect if set before load. The overpayment row is coloured red,
 * ColumnSpan widens the first label, and IsBold bolds all three labels.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls
{
    /// <summary>
    /// StatementItem.xaml 的交互逻辑
    /// </summary>
    public partial class StatementItem : UserControl
    {
        public StatementItem(string t1,string t2,string t3)
        {
            InitializeComponent();
            T1 = t1;
            T2 = t2;
            T3 = t3;

            Loaded += StatementItem_Loaded;

        }

        void StatementItem_Loaded(object sender, RoutedEventArgs e)
        {
            lb1.Content = T1;
            lb2.Content = T2;
            lb3.Content = T3;

            // Comparison uses the current Overpayment resource text, so it matches only when T1 is
            // exactly that localized string.
            if (T1 == Application.Current.TryFindResource("str_Overpayment").ToString())
            {
                lb1.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#df5143"));
                lb3.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#df5143"));
            }

            // Zero, the default, leaves the first label's span as set in the XAML.
            if (ColumnSpan > 0)
            {
                Grid.SetColumnSpan(lb1, ColumnSpan);
            }

            if (IsBold)
            {
                lb1.FontWeight = lb2.FontWeight = lb3.FontWeight = FontWeights.Bold;
            }

        }

        public string T1
        {
            get;
            set;
        }

        public string T2
        {
            get;
            set;
        }

        public string T3
        {
            get;
            set;
        }

        public int ColumnSpan
        {
            get;
            set;
        }

        public bool IsBold
        {
            get;
            set;
        }

        public bool IsDrawTopLine
        {
            get;
            set;
        }


        /// <summary>
        /// Clears the stored texts on unload; labels already filled keep their content, and errors
        /// are ignored.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                T1 = null;
                T2 = null;
                T3 = null;
            }
            catch
            {

            }
        }
    }
}
