/*
 * Modal prompt showing an overcharge amount, which reports the user's choice both through
 * DialogResult and through the OnSuccessed event.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace PelvaVia.Catering.UIs.PublicForms
{
    /// <summary>
    /// PayTip.xaml 的交互逻辑
    /// </summary>
    public partial class PayTip : Window
    {
        /// <summary>
        /// The argument is 1 when imgClse is used and 0 for either button.
        /// </summary>
        public delegate void OnSuccessHandler(int close);
        public event OnSuccessHandler OnSuccessed;

        public PayTip(double chaoe)
        { 
            InitializeComponent();
            // Formats with two decimals, so 12.5 shows as 12.50.
            lblOvercharge.Content = chaoe.ToString("0.00");  
        }


        private void quxiao_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // OnSuccessed is invoked directly, so a handler must be attached before the window is
            // used. It fires before DialogResult closes the window.
            OnSuccessed(0);
            DialogResult = false;	
	        Close();
        }

        private void queding_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            OnSuccessed(0); 
            DialogResult = true;
            Close();
        }
        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgClse_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            OnSuccessed(1);
            DialogResult = false;
            Close();
        }
    }
}
