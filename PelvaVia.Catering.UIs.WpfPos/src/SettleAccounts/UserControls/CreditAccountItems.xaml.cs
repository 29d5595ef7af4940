/*
 * Renders one customer credit account in settlement and decides whether it can take the amount
 * being charged. The constructor stores the record and amount, then LoadCustomerInfo fills the
 * labels and enables or disables LblGZ. LblGZ carries the customer record in its Tag, so its
 * handler can read the account back. Unloading drops the references the control holds.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using PelvaVia.Catering.Models.CreditAccount;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls
{
    /// <summary>
    /// CreditAccountItems.xaml 的交互逻辑
    /// </summary>
    public partial class CreditAccountItems : UserControl
    {
        private double gzAmount = 0;
        QueryCustomerInfoReturns CustomerInfo = new QueryCustomerInfoReturns();
        public CreditAccountItems(QueryCustomerInfoReturns info, double amount)
        {
            this.InitializeComponent();
            CustomerInfo = info;
            gzAmount = amount;
            LoadCustomerInfo(CustomerInfo,amount);
        }
        private void LoadCustomerInfo(QueryCustomerInfoReturns info,double amount) {
            LblCustomer.Content = info.custom;
            // The resource is a format template with three slots: contacts, mobile and available
            // balance. The balance is fixed to two decimals, so 1234.5 shows as "1234.50". Every
            // resource key looked up in this method must exist, because ToString is called on the
            // result.
            LblCreditInfo.Content = string.Format(Application.Current.TryFindResource("str_01Availablebalance2").ToString(),
                                               info.contacts, info.mobile, info.validamount.ToString("0.00"));
            LblGZ.Tag = info;
            // Selectable only when the account is active (state 0) and its balance covers the
            // amount. Equality passes, so a balance of 100.00 for an amount of 100 is enabled.
            if (info.state == 0 && info.validamount >= amount) {
                LblGZ.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#1fae92"));
                LblGZ.IsEnabled = true;
            }
            else {
                LblGZ.IsEnabled = false;
                LblGZ.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#999999"));
                // Termination is tested first, so an inactive account that is also short shows the
                // terminated text. State 0 with balance 80 for amount 100 shows the
                // insufficient-amount text.
                if (info.state != 0) {
                    LblCreditEnable.Content = Application.Current.TryFindResource("str_Terminated").ToString();
                } else if (info.validamount < amount) {
                    LblCreditEnable.Content = Application.Current.TryFindResource("str_Insufficientamount").ToString();
                }
                return;
            }

        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.CustomerInfo = null;
                this.LblCreditEnable = null;
                this.LblCreditInfo = null;
                this.LblCustomer = null;
                this.LblGZ = null;
                this.grd1 = null;
                this.sp1 = null;
                this.img1 = null;
            }
            catch (Exception e1)
            {
                Api.WriteLog("CreditAccountItems", "UserControl_Unloaded出错"+e1.Message+e1.StackTrace+e1.InnerException );
            }
        }

    }
}
