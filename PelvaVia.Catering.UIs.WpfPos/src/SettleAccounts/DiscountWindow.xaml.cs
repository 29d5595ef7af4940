using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    /// <summary>
    /// 单品折扣 of the fast-food screen: hands back the discount rate, a percentage 0-100 (flag 0 半价
    /// gives 50; flag 1 折扣 takes the rate typed, and a rate below the cashier's maximum asks an
    /// authoriser, as CheckAuthorizationMaxdiscount does), the reason (offered when
    /// isRequiredReason) and, when isVisbleCheck, whether the toppings are discounted too.
    /// OnSuccessed hands the values to the caller before the dialog closes with true.
    /// </summary>
    public partial class DiscountWindow : Window
    {
        public delegate void OnSuccessHandler(string discountValue, string accreditNo, string selectReason, bool ToppingDiscountBool);
        public event OnSuccessHandler OnSuccessed;

        private readonly int discountMode;
        private string accreditNos;

        /// <param name="discountMode">0 半价 (rate 50), 1 折扣 (rate typed)</param>
        /// <param name="isRequiredReason">true shows the discount reasons</param>
        /// <param name="dishesName">the dish (or topping) names shown in the dialog</param>
        /// <param name="accreditNos">the authoriser already obtained; handed back unless another is asked</param>
        /// <param name="isVisbleCheck">true offers the "discount the toppings too" choice</param>
        public DiscountWindow(int discountMode, bool isRequiredReason, string dishesName, string accreditNos, bool isVisbleCheck)
        {
            InitializeComponent();
            this.discountMode = discountMode;
            this.accreditNos = accreditNos;
            lbDishesName.Content = dishesName;
            chkToppings.Visibility = isVisbleCheck ? Visibility.Visible : Visibility.Collapsed;
            chkToppings.IsChecked = isVisbleCheck;
            if (discountMode == 0)
            {
                txtDiscount.Text = "50";
                txtDiscount.Visibility = Visibility.Collapsed;
            }
            wpReasons.Visibility = txtReason.Visibility = isRequiredReason ? Visibility.Visible : Visibility.Collapsed;
            // Key 3 of IsOpentCustomReasonList at 0 hides the free-text reason (as PreDiscountReason does).
            var customReason = Public.IsOpentCustomReasonList?.FirstOrDefault(s => s.Item1 == 3);
            if (customReason != null && customReason.Item2 == 0)
            {
                txtReason.Visibility = Visibility.Collapsed;
            }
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
            double rate;
            string rateText = txtDiscount.Text.Trim();
            // A rate must lie in 0-100.
            if (!double.TryParse(rateText, out rate) || rate < 0 || rate > 100)
            {
                txtbMsg.Text = Application.Current.TryFindResource("str_Pleaseenterthecorrectdiscount")?.ToString() ?? "";
                txtDiscount.Focus();
                return;
            }
            // The caller checked only 100 for a typed rate: below the authoriser's floor (or the
            // cashier's maximum when none was asked) a supervisor authorises it.
            if (discountMode == 1 && rate < (string.IsNullOrEmpty(accreditNos) ? Public.maxdiscount : Public.AuthorizationMaxdiscount) && !CheckAuthorizationMaxdiscount(rate))
            {
                return;
            }
            OnSuccessed?.Invoke(rateText, accreditNos, txtReason.Text.Trim(), chkToppings.IsChecked == true);
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// Asks a supervisor; the rate passes when not below the authoriser's floor, and the
        /// authoriser is handed back to the caller.
        /// </summary>
        private bool CheckAuthorizationMaxdiscount(double discount)
        {
            PublicForms.AuthorizationWindow w = new PublicForms.AuthorizationWindow(1, FastFoodClass.KCtableNo, "", "SingleDishesDiscount", 1, Application.Current.TryFindResource("str_Authorizedoperation").ToString()) { Owner = this, ShowInTaskbar = false };
            if (!w.ShowDialog().Value)
            {
                return false;
            }
            if (discount < Public.AuthorizationMaxdiscount)
            {
                txtbMsg.Text = string.Format(Application.Current.TryFindResource("str_Authorizeduserscanissue0discountatmost").ToString(), Public.AuthorizationMaxdiscount);
                return false;
            }
            accreditNos = w.AuthorizationRequestsCls.accreditNo;
            return true;
        }
    }
}
