/*
 * Shows a prompt for a take-out order whose delivery failed, lets staff reject or accept it, and
 * passes that choice to the order service. The constructor shows the given order numbers with a
 * failure caption in red, keeps the order id and outside order id, and may play a sound. Each
 * button first checks a privilege. If the check passes, it sends both ids to
 * TakeOutFoodApiClass.AcceptbtnClickOrderService with its own code and flags, clears the ids and
 * closes the window. If it fails, a toast appears and the window stays open.
 */
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelvaVia.Catering.UIs.WpfPos.TakeOutOnlineRetailers
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    public partial class DeliveryWindow : Window
    {
        /// <summary>
        /// Order id and outside order id from the caller; both buttons send them to the order
        /// service and set them to empty after a successful call.
        /// </summary>
        private string orderid;
        private string outOrderid;
        public DeliveryWindow(string EcoNos, string orderids, string outorderid)
        {
            InitializeComponent();
            lblAutoReceive.Content = EcoNos + App.Current.TryFindResource("str_Takeoutorderfailed").ToString();
            lblEcoNo.Text = App.Current.TryFindResource("str_DeliveryFailed").ToString();
            lblEcoNo.Foreground = new SolidColorBrush(Colors.Red);
            lblEcoNo.HorizontalAlignment = HorizontalAlignment.Center;
            orderid = orderids;
            outOrderid = outorderid;
            // The sound plays only while the global take-out voice switch is on.
            if (PelvaVia.Catering.Commons.Public.isTakeOutFoodVoice)
            {
                PelvaVia.Catering.UIs.PublicForms.PublicClass.SoundPlayer(5, null);
            }
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgClse_MouseDown(object sender, RoutedEventArgs e)
        {
            // The null check lets the handler be called directly with no event args; Handled stops
            // the event from routing further.
            if (e != null) { e.Handled = true; }

            Close();
        }

        /// <summary>
        /// 拒绝接单按钮的提交
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void JuJie_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }

            // Rejecting needs the "Reject" privilege, while accepting checks "Single".
            if (APICommons.ValidatePrivilege("Reject"))
            {
                // The log entry, with the login number and name, is written before the service
                // call, so it is recorded even if that call fails.
                Api.WriteLog(App.Current.TryFindResource("str_Takeoutecommerceorder").ToString(), App.Current.TryFindResource("str_EmployeeNO").ToString() + PelvaVia.Catering.Commons.Public.LoginNo + PelvaVia.Catering.Commons.Public.loginName + App.Current.TryFindResource("str_Newordersarerejecteddirectlyaftertheautomaticorderprompt").ToString());
                // Reject passes code "18" and a first flag of 0, where accept passes "19" and 1;
                // the other arguments and the minutes value are the same for both.
                TakeOutFoodApiClass.AcceptbtnClickOrderService(new setwaimaiorderReturnsClass() { orderid = orderid, outorderid = outOrderid }, "18", 0, 0, 1,getfromWindowFlagClass.minutes);
                orderid = "";
                outOrderid = "";
                Close();
            }
            else
            {
                // Without the privilege the ids stay set, so the user can try again or close the
                // window.
                PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(gdSetting, App.Current.TryFindResource("str_Youdonothaveauthoritytooperate").ToString()).show();
            }
        }

        /// <summary>
        /// 确定接单按钮的提交
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void queding_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }

            if (APICommons.ValidatePrivilege("Single"))
            {
                TakeOutFoodApiClass.AcceptbtnClickOrderService(new setwaimaiorderReturnsClass() { outorderid = outOrderid, orderid = orderid }, "19", 1, 0, 1,getfromWindowFlagClass.minutes);
                outOrderid = "";
                orderid = "";
                Close();
            }
            else
            {
                PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(gdSetting, App.Current.TryFindResource("str_Youdonothaveauthoritytooperate").ToString()).show();
            }
        }
    }
}
