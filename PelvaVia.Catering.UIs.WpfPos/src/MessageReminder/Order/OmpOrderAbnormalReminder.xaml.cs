/*
 * Shows a one-button notice that names a table, using a localized label, the table number and an
 * optional table name. The OK button closes it with a true dialog result, whether it is clicked or
 * touched.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelvaVia.Catering.UIs.WpfPos.MessageReminder.Order
{
    /// <summary>
    /// OmpOrderAbnormalReminder.xaml 的交互逻辑
    /// </summary>
    public partial class OmpOrderAbnormalReminder : Window
    {
        public OmpOrderAbnormalReminder(string tableNumber, string tableName)
        {
            InitializeComponent();
            btnOk.Click += BtnOk_Click;
            btnOk.TouchDown += BtnOk_Click;
            // For example, number "12" with name "A" gives label + "12-A", while an empty or null
            // name gives label + "12" with no dash.
            tablename.Text = Application.Current.FindResource("str_Table") + tableNumber + (string.IsNullOrEmpty(tableName) ? "" : "-" + tableName);
            Background.Opacity = 0.7;
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            DialogResult = true;
            Close();
        }
    }
}
