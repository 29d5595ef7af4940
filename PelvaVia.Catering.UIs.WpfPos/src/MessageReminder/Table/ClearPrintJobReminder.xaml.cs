/*
 * Shows a translucent confirmation whose OK and Cancel buttons close it with a true or false
 * dialog result. Each button responds to both click and touch.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace PelvaVia.Catering.UIs.WpfPos.MessageReminder.Table
{
    /// <summary>
    /// ClearPrintJobReminder.xaml 的交互逻辑
    /// </summary>
    public partial class ClearPrintJobReminder : Window
    {
        public ClearPrintJobReminder()
        {
            InitializeComponent();
            ResizeMode = ResizeMode.NoResize;
            Width = SystemParameters.PrimaryScreenWidth;
            // The 0.7 opacity is applied to the main grid's brush, not to the window background.
            grdMain.Background.Opacity = 0.7;
            ShowInTaskbar = false;
            // Each button uses the same handler for Click and TouchDown, so whichever event
            // arrives first closes the window.
            btnCancel.Click += btnCancel_Click;
            btnCancel.TouchDown += btnCancel_Click;
            btnOk.Click += BtnOk_Click;
            btnOk.TouchDown += BtnOk_Click;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // The null check lets the handler also be called directly with no event args.
            if (e != null)
            {
                e.Handled = true;
            }
            DialogResult = false;
            Close();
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
