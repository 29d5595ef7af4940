/*
 * Modal notice with one OK button, wired to both Click and TouchDown, that closes with
 * DialogResult true.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelvaVia.Catering.UIs.WpfPos.MessageReminder.ZCheckOut
{
    /// <summary>
    /// LockFailWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LockFailWindow : Window
    {
        public LockFailWindow()
        {
            InitializeComponent();
            this.btnOk.Click += this.BtnOk_Click;
            btnOk.TouchDown += this.BtnOk_Click;

            // Changes the opacity of the Background brush set by the markup, which must therefore
            // be non-null.
            this.Background.Opacity = 0.7;
        }


        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            DialogResult = true;
            this.Close();
        }
    }
}
