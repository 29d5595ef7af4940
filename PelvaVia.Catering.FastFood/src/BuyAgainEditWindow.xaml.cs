/*
 * Asks how a preferential dish should be treated, naming the dish in a prompt, and reports the
 * choice through OnSuccessed as an integer code before closing. Cancelling the free item sends 3
 * and the blackfood button sends 1, both with DialogResult true.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;

namespace PelvaVia.Catering.FastFood
{
    public partial class BuyAgainEditWindow : Window
    {
        public BuyAgainEditWindow(MenuClass menuClsTmp)
        {
            InitializeComponent();
            txtDishesMsg.Text = string.Format(Application.Current.TryFindResource("str_Whataboutpreferentialdishes").ToString(), menuClsTmp.dishesname);
        }

        private void cancelfree_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            // Subscribers are notified before DialogResult is set, so their handlers run while the
            // dialog is still open.
            this.OnSuccessed(3);
            this.DialogResult = true;
            this.Close();
        }
        private void blackfood_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            this.OnSuccessed(1);
            this.DialogResult = true;
            this.Close();
        }

        private void gdClse_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Closing also raises the event, with 0, so subscribers get a code from each exit;
            // only this path sets DialogResult false.
            this.OnSuccessed(0);
            this.DialogResult = false;
            this.Close();
        }

        #region 事件
        #region 声明事件
        public delegate void OnSuccessHandler(int Typflag);
        public event OnSuccessHandler OnSuccessed;

        #endregion
        #endregion
    }
}
