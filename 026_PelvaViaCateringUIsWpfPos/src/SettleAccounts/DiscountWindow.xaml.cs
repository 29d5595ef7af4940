using System.Windows;
using System.Windows.Controls;
using PelvaVia.Catering.Models;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    /// <summary>
    /// 单品折扣 of the fast-food screen: takes the discount rate (flag 0, a percentage 0-100) or the
    /// discounted price (flag 1), the reason (offered when isRequiredReason) and, when
    /// isVisbleCheck, whether the toppings are discounted too. OnSuccessed hands the values to the
    /// caller before the dialog closes with true.
    /// </summary>
    public partial class DiscountWindow : Window
    {
        public delegate void OnSuccessHandler(string discountValue, string accreditNo, string selectReason, bool ToppingDiscountBool);
        public event OnSuccessHandler OnSuccessed;

        private readonly int flag;
        private readonly string accreditNos;

        /// <param name="flag">0 折扣 (percentage), 1 折价 (price)</param>
        /// <param name="isRequiredReason">true shows the discount reasons</param>
        /// <param name="dishesName">the dish (or topping) names shown in the dialog</param>
        /// <param name="accreditNos">the authoriser already obtained; handed back unchanged</param>
        /// <param name="isVisbleCheck">true offers the "discount the toppings too" choice</param>
        public DiscountWindow(int flag, bool isRequiredReason, string dishesName, string accreditNos, bool isVisbleCheck)
        {
            InitializeComponent();
            this.flag = flag;
            this.accreditNos = accreditNos;
            lbDishesName.Content = dishesName;
            chkToppings.Visibility = isVisbleCheck ? Visibility.Visible : Visibility.Collapsed;
            chkToppings.IsChecked = isVisbleCheck;
            wpReasons.Visibility = txtReason.Visibility = isRequiredReason ? Visibility.Visible : Visibility.Collapsed;
            if (isRequiredReason)
            {
                foreach (dictionary reason in BasicsStaticInformationClass.DiscountRemarkList)
                {
                    RadioButton rb = new RadioButton() { Content = reason.dnname, GroupName = "DiscountReason", Margin = new Thickness(5) };
                    rb.Checked += (s, e) => txtReason.Text = reason.dnname;
                    wpReasons.Children.Add(rb);
                }
            }
            txtDiscount.Focus();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            double value;
            string text = txtDiscount.Text.Trim();
            // A rate must lie in 0-100; a price must not be negative.
            if (!double.TryParse(text, out value) || value < 0 || (flag == 0 && value > 100))
            {
                txtbMsg.Text = Application.Current.TryFindResource("str_Pleaseenterthecorrectdiscount")?.ToString() ?? "";
                txtDiscount.Focus();
                return;
            }
            OnSuccessed?.Invoke(text, accreditNos, txtReason.Text.Trim(), chkToppings.Visibility == Visibility.Visible && chkToppings.IsChecked == true);
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
