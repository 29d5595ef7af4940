/*
 * Offers a delivery choice for one takeout order and resends the order to the picked delivery
 * right away. The constructor shows the source name and order id and builds one radio button for
 * each deliveryClass entry. A click calls ReSendDelivery with type 1. On success OnSuccessed gets
 * the delivery type and the dialog closes with true; closing by the image reports -999 with false.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Service.TakeOutFood;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;

namespace PelvaVia.Catering.UIs.WpfPos.TakeOutOnlineRetailers {
    public partial class TakeawayChoiceWindow : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        public delegate void OnSuccessHandler(int deliveryID);
        public event OnSuccessHandler OnSuccessed;
        /// <summary>
        /// Order id sent with every resend request.
        /// </summary>
        public string orderID = "";
        public TakeawayChoiceWindow(string takeawayname, string orderid, List<deliveryClass> deliveryList) {
            InitializeComponent();
            orderID = orderid;
            lblSourceName.Content = takeawayname;
            txtOrderNo.Text = orderid;
            GetTakeawayList(deliveryList);
        }
        private void imgClse_MouseDown(object sender, RoutedEventArgs e) {
            if (e != null) {
                e.Handled = true;
            }
            OnSuccessed(-999);
            DialogResult = false;
            Close();
        }
        void GetTakeawayList(List<deliveryClass> deliveryList) {
            try {
                wpTakeaway.Children.Clear();
                // An empty list leaves no buttons to pick; a null list throws, and the catch only
                // logs it.
                if (deliveryList.Count > 0) {
                    for (int i = 0; i < deliveryList.Count; i++) {
                        RadioButton rb = new RadioButton();
                        // The tag carries the delivery type that the click handler sends and
                        // reports.
                        rb.Tag = deliveryList[i].deliveryType;
                        rb.Style = (Style)FindResource("rdoBtnTakeawayChoice");
                        rb.Content = deliveryList[i].deliveryName;
                        // Both click and touch-down run the same resend, so the button sets its
                        // checked state in the handler.
                        rb.Click += rb_Takeaway_Checked;
                        rb.TouchDown += rb_Takeaway_Checked;
                        wpTakeaway.Children.Add(rb);
                    }
                }
            }
            catch (Exception ex) {
                BasicsStaticInformationClass.WriteLog("GetTakeawayList出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        private void rb_Takeaway_Checked(object sender, RoutedEventArgs e) {
            if (e != null) {
                e.Handled = true;
            }
            try {
                RadioButton rb = sender as RadioButton;
                ReSendDelivery request = new ReSendDelivery();
                request.deliveryType = Convert.ToInt32(rb.Tag);
                request.orderid = orderID;
                // This window always sends type 1, whereas TakeawayWindow takes the type from its
                // caller.
                request.type = 1;
                ApiModel result = new TakeOutFoodService().ReSendDelivery(request, true);
                // A null result falls into the else branch, where a fallback message is shown.
                if (result != null && result.code == "0") {
                    rb.IsChecked = true;
                    OnSuccessed(request.deliveryType);
                    DialogResult = true;
                    Close();
                }
                else {
                    // On failure the button is unchecked again and the window stays open, so
                    // another delivery can be tried.
                    rb.IsChecked = false;
                    string msg = result != null ? result.msg : Application.Current.TryFindResource("str_DeliveryFailed").ToString();
                    Toast.makeText(gdSetting, msg).show();
                    BasicsStaticInformationClass.WriteLog("rb_Takeaway_Checked出错:" + msg);
                }
            }
            catch (Exception ex) {
                BasicsStaticInformationClass.WriteLog("rb_Takeaway_Checked出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
    }
}
