/*
 * Reports the user's choice to the opener through the OnSuccessed event as well as through
 * DialogResult. Closing the window raises the event with -1 and sets DialogResult false. Checking
 * a radio button raises it with that button's Tag as an int and sets DialogResult true. Both paths
 * invoke the event without a null check, so with no handler attached the call throws; on the
 * radio-button path that exception is caught and logged, and the window stays open.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace PelvaVia.Catering.UIs.WpfPos.Menu
{
    /// <summary>
    /// CombineTableWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CombineTableWindow : Window
    {

        /// <summary>
        /// Receives -1 when the window is closed, or the chosen button's Tag converted to an int.
        /// </summary>
        public delegate void OnSuccessHandler(int gathermode);

        public CombineTableWindow()
        {
            InitializeComponent();
        }

        //事件属性
        public event OnSuccessHandler OnSuccessed;

        //关闭窗体
        private void imgClse_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            OnSuccessed(-1);
            DialogResult = false;
            this.Close();
        }

        //选择配送价格
        private void rb_ServiceFee_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            try
            {
                RadioButton rb = sender as RadioButton;
                if (rb != null)
                {
                    // Inverts IsChecked; inside a Checked event the button is normally already
                    // checked, so this first branch clears it.
                    if (rb.IsChecked == true)
                    {
                        rb.IsChecked = false;
                    }
                    else
                    {
                        rb.IsChecked = true;
                    }
                }
                // Convert.ToInt32 turns the Tag into the reported mode, so a Tag of "2" passes 2.
                // A non-numeric Tag, or a sender that is not a RadioButton, throws here and lands
                // in the catch, so nothing is raised and the window stays open.
                OnSuccessed(Convert.ToInt32(rb.Tag));
                DialogResult = true;
                this.Close();
            }
            catch (Exception ex)
            {
                BasicsStaticInformationClass.WriteLog("rb_ServiceFee_Checked出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
    }
}
