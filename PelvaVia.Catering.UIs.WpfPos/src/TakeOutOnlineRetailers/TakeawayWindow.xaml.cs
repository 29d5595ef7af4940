/*
 * Lets the user pick a delivery for an order and resends the order through the takeout food
 * service, with a request type given by the caller. Each deliveryClass entry becomes a radio
 * button. A click or touch sends ReSendDelivery, and on code "0" the window raises OnSuccessed
 * with the delivery type and closes with DialogResult true. The isClickBool flag stops the handler
 * from running again while a request is being handled, and each exit path clears it through
 * setisClickBoolFalse. Closing by the image reports -999.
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
    public partial class TakeawayWindow : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        public delegate void OnSuccessHandler(int deliveryID);
        public event OnSuccessHandler OnSuccessed;
        /// <summary>
        /// Set while a resend is being handled; cleared on success, on failure and in the catch.
        /// </summary>
        bool isClickBool;
        public string orderID = "";
        /// <summary>
        /// Request type sent with ReSendDelivery; the constructor sets it, and it is public, so a
        /// caller can change it before a click.
        /// </summary>
        public int typeID = 1;
        public TakeawayWindow(int type, string orderid, List<deliveryClass> deliveryList) {
            InitializeComponent();
            orderID = orderid;
            typeID = type;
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
                if (deliveryList.Count > 0) {
                    for (int i = 0; i < deliveryList.Count; i++) {
                        RadioButton rb = new RadioButton();
                        rb.Tag = deliveryList[i].deliveryType;
                        // Uses the "rdoBtnTakeaway" style, unlike TakeawayChoiceWindow's choice
                        // style.
                        rb.Style = (Style)FindResource("rdoBtnTakeaway");
                        rb.Content = deliveryList[i].deliveryName;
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
            // A call that arrives while the flag is set is dropped, so only one request is handled
            // at a time.
            if (isClickBool) {
                return;
            }
            isClickBool = true;
            try {
                RadioButton rb = sender as RadioButton;
                ReSendDelivery request = new ReSendDelivery();
                request.deliveryType = Convert.ToInt32(rb.Tag);
                request.orderid = orderID;
                request.type = typeID;
                ApiModel result = new TakeOutFoodService().ReSendDelivery(request, true);
                if (result != null && result.code == "0") {
                    rb.IsChecked = true;
                    OnSuccessed(request.deliveryType);
                    // Cleared before closing so the flag is not left set.
                    setisClickBoolFalse();
                    DialogResult = true;
                    Close();
                }
                else {
                    // On failure the button is unchecked and the window stays open, so another
                    // delivery can be picked.
                    rb.IsChecked = false;
                    Toast.makeText(gdSetting, result == null ? null : result.msg).show();
                    BasicsStaticInformationClass.WriteLog("rb_Takeaway_Checked出错:" + (result == null ? null : result.msg));
                    setisClickBoolFalse();
                }
            }
            catch (Exception ex) {
                // Clearing the flag in the catch keeps the buttons working after an exception;
                // otherwise every later click would return early.
                setisClickBoolFalse();
                BasicsStaticInformationClass.WriteLog("rb_Takeaway_Checked出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        void setisClickBoolFalse() {
            isClickBool = false;
        }
    }
}
