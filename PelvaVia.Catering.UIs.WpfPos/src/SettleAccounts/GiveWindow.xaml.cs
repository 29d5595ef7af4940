using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    /// <summary>
    /// 赠送原因: asks the reason for giving a dish (or toppings) away in the fast-food screen.
    /// The caller reads selectReason and isCheckToppings after ShowDialog returns true.
    /// </summary>
    public partial class GiveWindow : Window
    {
        /// <summary>赠送原因 the cashier picked or typed</summary>
        public string selectReason = "";
        /// <summary>配料一起赠送</summary>
        public bool isCheckToppings = false;

        /// <param name="dishesName">the dish (or topping) names shown in the dialog</param>
        /// <param name="isShowToppings">true offers the "give the toppings too" choice</param>
        public GiveWindow(string dishesName, bool isShowToppings)
        {
            InitializeComponent();
            lbDishesName.Content = dishesName;
            chkToppings.Visibility = isShowToppings ? Visibility.Visible : Visibility.Collapsed;
            chkToppings.IsChecked = isShowToppings;
            foreach (dictionary reason in BasicsStaticInformationClass.GiveRemarkList())
            {
                RadioButton rb = new RadioButton() { Content = reason.dnname, GroupName = "GiveReason", Margin = new Thickness(5) };
                rb.Checked += (s, e) => txtReason.Text = reason.dnname;
                wpReasons.Children.Add(rb);
            }
            // Key 0 of IsOpentCustomReasonList at 0 hides the free-text reason (as DishesOperation does).
            var customReason = Public.IsOpentCustomReasonList?.FirstOrDefault(s => s.Item1 == 0);
            if (customReason != null && customReason.Item2 == 0)
            {
                txtReason.Visibility = Visibility.Collapsed;
            }
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            selectReason = txtReason.Text.Trim();
            isCheckToppings = chkToppings.IsChecked == true;
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
