/*
 * Shows a prompt for an incoming takeout order whose dishes are not all linked, and lets staff
 * reject it, accept it or dismiss it, keeping several POS terminals in step over a socket
 * broadcast. The constructor stores the order ids and flags, subscribes udpmsg to the shared
 * ServiceWindow DoWorkEvent, and removes that handler on Closing. When this terminal rejects or
 * accepts, SendMsgCloseThisWindow broadcasts the order id with the local IP. Other terminals get
 * it in udpmsg and close their own prompt for the same order, while the sender ignores its own
 * message.
 */
using System;
using System.Windows;
using PelvaVia.Catering.Service.Common;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.Models;
using System.Linq;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.UIs.PublicForms;

namespace PelvaVia.Catering.UIs.WpfPos.TakeOutOnlineRetailers {
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    public partial class EcoUdpAutoReceiveWindow : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        /// <summary>
        /// Ids of the prompted order; they are emptied once the order is acted on, so a later
        /// broadcast can no longer match this window.
        /// </summary>
        string orderid = "",outOrderid="";
        /// <summary>
        /// Comes from the caller; together with check it decides in queding_Click whether the order
        /// is accepted directly or a notice is shown.
        /// </summary>
        bool topExists = false;
        /// <summary>
        /// Stays false when trueOrFalse is null or empty.
        /// </summary>
        bool check = false;
        public EcoUdpAutoReceiveWindow(string EcoNos, string CouseNames,string orderids,string trueOrFalse,string outorderid,bool topExists) {
            this.topExists = topExists;
            InitializeComponent();
            ResizeMode = ResizeMode.NoResize;
            Width = SystemParameters.PrimaryScreenWidth;
            lblAutoReceive.Content = EcoNos + Application.Current.TryFindResource("str_Somedishesintheorderarenotassociated").ToString();
            lblEcoNo.Text = Application.Current.TryFindResource("str_ItisrecommendedtousethemerchantversionofthetakeoutAPPtoreceiveordersandpromptlynotifythebackgroundadministratortoissuerequestofthetakeawaydishesandthenreceivetheorderafterthestorePOSissynchronizedthestorewill").ToString();
            lblEcoNo.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
            lblCouseName.Text = CouseNames;
            orderid = orderids;
            outOrderid = outorderid;
            if (!string.IsNullOrEmpty(trueOrFalse)) {
                // Convert.ToBoolean accepts "true" or "false" in any letter case; any other text
                // throws here, inside the constructor.
                check = Convert.ToBoolean(trueOrFalse);
            }
            CheckVisible();
            if (Public.isTakeOutFoodVoice) {
                PublicClass.SoundPlayer(5);
            }
            // The Closing handler removes this subscription, which works because a new delegate to
            // the same method on the same instance compares equal; a closed prompt then stops
            // reacting to broadcasts.
            Global.ServiceWindow.DoWorkEvent += new ServiceWindow._DoWorkEvent(udpmsg);
            Closing += delegate {
                Global.ServiceWindow.DoWorkEvent -= new ServiceWindow._DoWorkEvent(udpmsg);
            };
        }
        void udpmsg(string[] receiveStrings) {
            try {
                if (receiveStrings == null || receiveStrings.Count() == 0) {
                    return;
                }
                // Element 0 is the message kind, lowered so case does not matter; elements 1 and 2
                // are the order id and sender IP, in the order SendMsgCloseThisWindow writes them.
                // Too few elements throw and are only logged below.
                string receiveSign = receiveStrings[0].ToLower();
                switch (receiveSign) {
                    case "ecoudpautoreceive":
                        CloseEcoUdpAutoReceiveWindow(receiveStrings[1],receiveStrings[2]);
                        break;
                }
            }
            catch (Exception ex) {
                SettleAccounts.Api.WriteLog("EcoUdpAutoReceiveWindow-udpmsg出错", ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        void CloseEcoUdpAutoReceiveWindow(string orderID,string msgIP) {
            // Reacts only to another terminal's broadcast about this same order: a message from
            // this machine's IP is ignored, and once orderid is emptied nothing matches.
            if (msgIP != Public.LocalIpV4HostIP && orderID==orderid) {
                // BeginInvoke queues the close on the window's dispatcher, so it runs on the UI
                // thread whichever thread raised the event.
                Dispatcher.BeginInvoke(new Action(() => {
                    orderid = "";
                    Close();
                }));
            }
        }
        private void JuJie_Click(object sender, RoutedEventArgs e) {
            if (e != null) {
                e.Handled = true;
            }
            if (APICommons.ValidatePrivilege("Reject")) {
                Api.WriteLog(Application.Current.TryFindResource("str_Takeoutecommerceorder").ToString(), Application.Current.TryFindResource("str_EmployeeNO").ToString() + Public.LoginNo + Public.loginName + Application.Current.TryFindResource("str_Newordersarerejecteddirectlyaftertheautomaticorderprompt").ToString());
                // The rejection goes through the shared accept service with code "18"; the
                // broadcast must run before orderid is emptied, because it sends the current id.
                TakeOutFoodApiClass.AcceptbtnClickOrderService(new setwaimaiorderReturnsClass() { orderid = orderid, outorderid = outOrderid }, "18", 0, 0, 1, getfromWindowFlagClass.minutes);
                SendMsgCloseThisWindow();
                orderid = "";
                outOrderid = "";
                Close();
            }
            else {
                Toast.makeText(gdSetting, Application.Current.TryFindResource("str_Youdonothaveauthoritytooperate").ToString()).show();
            }
        }

        private void QuXiao_Click(object sender, RoutedEventArgs e) {
            if (e != null) {
                e.Handled = true;
            }
            orderid = "";
            outOrderid = "";
            Close();
        }

        private void queding_Click(object sender, RoutedEventArgs e) {
            if (e != null) {
                e.Handled = true;
            }
            if (APICommons.ValidatePrivilege("Single")) {
                setwaimaiorderReturnsClass m = new setwaimaiorderReturnsClass();
                m.outorderid = outOrderid;
                m.orderid = orderid;
                // Broadcast before the ids are emptied at the end, so other terminals get this
                // order's id and close their prompts, whichever branch follows.
                SendMsgCloseThisWindow();
                // The order is accepted with code "19" and the window closed only when both flags
                // are true; otherwise the prompt becomes a red notice and stays open.
                if (check && topExists) {
                    TakeOutFoodApiClass.AcceptbtnClickOrderService(m, "19", 1, 1, 1, PelvaVia.Catering.Models.Returns.getfromWindowFlagClass.minutes);
                    Close();
                }
                else {
                    CheckCollapsed();  
                    string language = "";
                    if (!check) {
                        language = Application.Current.TryFindResource("str_TakeoutIKnow").ToString();
                    }
                    // Reasons are joined with '、'. With check and topExists both false the text is
                    // "A、B"; with only topExists false it starts "、B", which TrimStart turns into
                    // "B".
                    language += !topExists ? "、"+ Application.Current.FindResource("m_202207121720").ToString() : "";
                    language = language.TrimStart('、');
                    lblEcoNo.Text = language;
                    lblEcoNo.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                    // A separator after position 0 means two reasons, so the label spans two grid
                    // rows to fit them.
                    if (language.IndexOf('、')>0) {
                        System.Windows.Controls.Grid.SetRowSpan(lblEcoNo,2);
                    }
                }
                // Emptied on both branches, so a later broadcast for this order no longer closes
                // the window.
                outOrderid = "";
                orderid = "";
            }
            else {
                Toast.makeText(gdSetting, Application.Current.TryFindResource("str_Youdonothaveauthoritytooperate").ToString()).show();
            }
        }
        /// <summary>
        /// Notice mode: only the label and QuXiao stay shown, and QuXiao closes without calling the
        /// service.
        /// </summary>
        void CheckCollapsed() {
            lblAutoReceive.Visibility = Visibility.Collapsed;
            lblUncorrelated.Visibility = Visibility.Collapsed;
            svDishes.Visibility = Visibility.Collapsed;
            JuJie.Visibility = Visibility.Collapsed;
            queding.Visibility = Visibility.Collapsed;
            QuXiao.Visibility = Visibility.Visible;
        }
        void CheckVisible() {
            svDishes.Visibility = Visibility.Visible;
            queding.Content = Application.Current.TryFindResource("str_OrderReceiving").ToString();
            lblAutoReceive.Visibility = Visibility.Visible;
            JuJie.Visibility = Visibility.Visible;
            queding.Visibility = Visibility.Visible;
            QuXiao.Visibility = Visibility.Collapsed;
        }
        private void imgClse_MouseDown(object sender, RoutedEventArgs e) {
            if (e != null) {
                e.Handled = true;
            }
            Close();
        }
        void SendMsgCloseThisWindow() {
            // Fields are joined with ';' in the order udpmsg reads them: kind, order id, local IP.
            new CommonService().RequestSocketBroadcast("ecoudpautoreceive;" + orderid + ";" + Public.LocalIpV4HostIP.ToString());
        }
    }
}
