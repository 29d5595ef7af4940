/*
 * Shows one reusable popup for a takeout order's refund request and reports the cashier's decision
 * back. Show stores the order in a static field and builds the popup and its control on first use
 * only. It then fills in the source, phone, status and day index, and opens the popup at a
 * vertical slot borrowed from BasicsStaticInformationClass. The agree and refuse buttons each ask
 * for confirmation in a modal TakeOutFoodBackMsgWindow; on true, ChargebackNewMethod sends the new
 * status to the takeout API and broadcasts any data it returns. Every close path runs
 * PopupIsOpenFalse, which gives the slot back and unregisters the popup, so Show must have run
 * before it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.Service.Common;
using PelvaVia.Catering.Commons;

namespace PelvaVia.Catering.UIs.WpfPos.TakeOutOnlineRetailers
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    /// 外卖电商退单类
    /// </summary>
    public class TakeOutFoodPopupChargebackClass
    {
        /// <summary>
        /// 外卖订单接口返回实体值
        /// </summary>
        static setwaimaiorderReturnsClass setwaimaiorderReturns = new setwaimaiorderReturnsClass();
        /// <summary>
        /// 外卖电商退单类
        /// </summary>
        public static TakeOutFoodPopupChargebackClass TakeOutFoodPopupChargeback;
        /// <summary>
        /// 外卖电商退单弹窗
        /// </summary>
        private Popup myPopup11;
         /// <summary>
        /// 外卖电商退单控件
        /// </summary>
        private TakeOutFoodPopupChargebackControl TakeOutFoodPopupChargebackCtl;
        /// <summary>
        /// 调用弹窗的父窗体
        /// </summary>
        private static Window WindowFrom;

        /// <summary>
        /// 外卖电商退单显示
        /// </summary>
        /// <param name="windowFrom">窗体</param>
        /// <param name="setwaimaiorderReturnslist">返回实体</param>
        public static void Show(Window windowFrom, setwaimaiorderReturnsClass setwaimaiorderReturnslist)
        {
            Api.WriteLog("外卖电商订单", "eco发起退单请求start");
            WindowFrom = windowFrom;
            setwaimaiorderReturns = setwaimaiorderReturnslist;
            // Only the first call builds the control, and the control keeps the order from that
            // call, so every per-order field below is rewritten on each Show.
            if (TakeOutFoodPopupChargeback == null)
            {
                TakeOutFoodPopupChargeback = new TakeOutFoodPopupChargebackClass();
                TakeOutFoodPopupChargeback.createTakeOutFoodPopupClass(setwaimaiorderReturnslist);
            }
            // Maps the numeric order source to a localized name from the application resources; a
            // code with no case, for example 0, shows str_Other.
            switch (setwaimaiorderReturnslist.source)
            {
                case 5:
                    TakeOutFoodPopupChargeback.TakeOutFoodPopupChargebackCtl.lblSourceName.Content = Application.Current.TryFindResource("str_Baidu").ToString();
                    break;
                case 9:
                    TakeOutFoodPopupChargeback.TakeOutFoodPopupChargebackCtl.lblSourceName.Content = Application.Current.TryFindResource("str_Meituan").ToString();
                    break;
                case 10:
                    TakeOutFoodPopupChargeback.TakeOutFoodPopupChargebackCtl.lblSourceName.Content = Application.Current.TryFindResource("str_ELEME").ToString();
                    break;
                case 3:
                    TakeOutFoodPopupChargeback.TakeOutFoodPopupChargebackCtl.lblSourceName.Content = Application.Current.TryFindResource("str_WeChat").ToString();
                    break;
                case 11:
                    TakeOutFoodPopupChargeback.TakeOutFoodPopupChargebackCtl.lblSourceName.Content = Application.Current.TryFindResource("str_Home").ToString();
                    break;
                case 2:
                    TakeOutFoodPopupChargeback.TakeOutFoodPopupChargebackCtl.lblSourceName.Content = Application.Current.TryFindResource("str_Traffic").ToString();
                    break;
                case 23:
                    TakeOutFoodPopupChargeback.TakeOutFoodPopupChargebackCtl.lblSourceName.Content = Application.Current.TryFindResource("str_FENGSHI").ToString();
                    break;
                default:
                    TakeOutFoodPopupChargeback.TakeOutFoodPopupChargebackCtl.lblSourceName.Content = Application.Current.TryFindResource("str_Other").ToString();
                    break;
            }
            TakeOutFoodPopupChargeback.TakeOutFoodPopupChargebackCtl.txtTel.Text = setwaimaiorderReturnslist.mobile.ToString();
            // There is no default branch, so a status code with no case leaves lblStatusName
            // holding whatever an earlier Show wrote into this reused control.
            switch (setwaimaiorderReturnslist.tofbstatur)
            {
                case 0:
                    TakeOutFoodPopupChargeback.TakeOutFoodPopupChargebackCtl.lblStatusName.Content = Application.Current.TryFindResource("str_Neworder").ToString();
                    break;
                case 5:
                    TakeOutFoodPopupChargeback.TakeOutFoodPopupChargebackCtl.lblStatusName.Content = Application.Current.TryFindResource("str_Completed").ToString();
                    break;
                case 19:
                    TakeOutFoodPopupChargeback.TakeOutFoodPopupChargebackCtl.lblStatusName.Content = Application.Current.TryFindResource("str_Orderreceived").ToString();
                    break;
                case 18:
                    TakeOutFoodPopupChargeback.TakeOutFoodPopupChargebackCtl.lblStatusName.Content = Application.Current.TryFindResource("str_RefundOfStores").ToString();
                    break;
                case 4:
                case 25:
                    TakeOutFoodPopupChargeback.TakeOutFoodPopupChargebackCtl.lblStatusName.Content = Application.Current.TryFindResource("str_Orderissued").ToString();
                    break;
                case 199:
                    TakeOutFoodPopupChargeback.TakeOutFoodPopupChargebackCtl.lblStatusName.Content = Application.Current.TryFindResource("str_ReceivingOrders").ToString();
                    break;
            }
            // A null or empty dayIndex is shown as an empty box.
            TakeOutFoodPopupChargeback.TakeOutFoodPopupChargebackCtl.txtOrderNo.Text = string.IsNullOrEmpty(setwaimaiorderReturnslist.dayIndex) ? "" : setwaimaiorderReturnslist.dayIndex;
            // With StaysOpen false, a click outside the popup closes it, which raises Closed and
            // runs PopupIsOpenFalse.
            TakeOutFoodPopupChargeback.myPopup11.StaysOpen = false;
            // The slot is taken from BasicsStaticInformationClass here and handed back through
            // setTopFrom in PopupIsOpenFalse; the two calls are paired.
            TakeOutFoodPopupChargeback.myPopup11.VerticalOffset = BasicsStaticInformationClass.GetTopFrom(2);
            TakeOutFoodPopupChargeback.myPopup11.Closed += new EventHandler(myPopup11_Closed);
            TakeOutFoodPopupChargeback.myPopup11.IsOpen = true;
            TakeOutFoodPopupChargeback.myPopup11.Tag = "myPopup11";
            // The popup stays registered until DeletePop in PopupIsOpenFalse removes it.
            BasicsStaticInformationClass.AddPop(TakeOutFoodPopupChargeback.myPopup11);
        }
        private static void myPopup11_Closed(object sender, EventArgs e)
        {
            PopupIsOpenFalse();
        }

        private string bodyString = "";
        private TakeOutFoodPopupChargebackClass()
        {

        }

        /// <summary>
        /// 赋相关单菜信息值
        /// </summary>
        /// <param name="setwaimaiorderReturnslist">返回实体</param>
        private void createTakeOutFoodPopupClass(setwaimaiorderReturnsClass setwaimaiorderReturnslist)
        {
            // Built once with the first order; the FindName lookups below need gdClse, queding and
            // quxiao to exist in the control's XAML, otherwise the as-casts give null and the +=
            // throws.
            TakeOutFoodPopupChargebackCtl = new TakeOutFoodPopupChargebackControl(setwaimaiorderReturnslist);
            var gdClse = TakeOutFoodPopupChargebackCtl.FindName("gdClse") as Grid;
            // Mouse and touch input go to the same handlers, and each handler marks the event
            // handled.
            gdClse.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(gdClse_MouseDown);
            gdClse.TouchDown += gdClse_MouseDown;

            var quedingbtn = TakeOutFoodPopupChargebackCtl.FindName("queding") as Button;
            quedingbtn.Click += new RoutedEventHandler(quedingbtn_Click);
            quedingbtn.TouchDown += quedingbtn_Click;

            var quxiaobtn = TakeOutFoodPopupChargebackCtl.FindName("quxiao") as Button;
            quxiaobtn.Click += new RoutedEventHandler(quxiaobtn_Click);
            quxiaobtn.TouchDown += quxiaobtn_Click;

            myPopup11 = new Popup();
            myPopup11.AllowsTransparency = true;
            myPopup11.Child = TakeOutFoodPopupChargebackCtl;
            // Places the popup's left edge 350 device-independent units from the primary screen's
            // right side, so a screen 1920 wide gives 1570.
            myPopup11.HorizontalOffset = SystemParameters.PrimaryScreenWidth - 350;
        }
        private void myPopup_Unloaded(object sender, RoutedEventArgs e)
        {
            PopupIsOpenFalse();
        }
        /// <summary>
        /// 拒绝退单按钮
        /// </summary>
        private void quxiaobtn_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            Api.WriteLog("外卖电商订单", "eco发起退单请求取消订单，拒绝");
            // On the refuse path the dialog opens with (1, 2), and only a true result sends status
            // 22; the popup closes whatever the answer.
            if (TakeOutFoodBackMsgWindowOpen(1, 2))
            {
                ChargebackNewMethod(22);
            }
            PopupIsOpenFalse();
        }
        /// <summary>
        /// 确定退单确定按钮
        /// </summary>
        private void quedingbtn_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            Api.WriteLog("外卖电商订单", "eco发起退单请求取消订单，同意");
            // On the agree path the dialog opens with (1, 1), and only a true result sends status
            // 18, which ChargebackNewMethod pairs with the agree description.
            if (TakeOutFoodBackMsgWindowOpen(1, 1))
            {
                ChargebackNewMethod(18);
            }
            PopupIsOpenFalse();
        }
        private bool TakeOutFoodBackMsgWindowOpen(int backType, int backTypeValue)
        {
            TakeOutFoodBackMsgWindow Window1 = new TakeOutFoodBackMsgWindow(backType, backTypeValue);
            Window1.Topmost = true;
            Window1.ShowInTaskbar = false;
            Window1.Background.Opacity = 0.7;
            // ShowDialog blocks until the dialog closes; its nullable result is cast to bool, so
            // the callers act only when it returned true.
            return (bool)Window1.ShowDialog();
        }
        /// <summary>
        /// 关闭按钮
        /// </summary>
        private void gdClse_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            PopupIsOpenFalse();
        }

        /// <summary>
        /// 关闭Popup
        /// </summary>
        public static void PopupIsOpenFalse()
        {
            // The current offset is stored back before it is zeroed; reading it after the reset
            // below would hand back 0 instead of the borrowed slot.
            BasicsStaticInformationClass.setTopFrom(TakeOutFoodPopupChargeback.myPopup11.VerticalOffset);
            TakeOutFoodPopupChargeback.myPopup11.IsOpen = false;
            TakeOutFoodPopupChargeback.myPopup11.VerticalOffset = 0;
            BasicsStaticInformationClass.DeletePop(TakeOutFoodPopupChargeback.myPopup11);
        }

        private void ChargebackNewMethod(int orderstatus)
        {
            // Status 18 selects the agree description; any other value, which is 22 from the
            // refuse button, selects the refuse description.
            string orderdesc = "";
            string posoutData;
            if (orderstatus == 18)
            {
                orderdesc = "同意";
            }
            else
            {
                orderdesc = "拒绝";
            }
            //通知外卖平台
            TakeOutFoodApiClass.TakeOutbillCounterCheckout(setwaimaiorderReturns.id, setwaimaiorderReturns.orderid, orderstatus, orderdesc, out posoutData);
            try
            {
                // Only non-empty output is broadcast, as one semicolon-joined string:
                // TakeOutbillCounterCheckout;<new GUID>;<local IPv4>;<posoutData>. Any exception
                // while building or sending it is caught and discarded.
                if (!string.IsNullOrEmpty(posoutData))
                {
                    CommonService commonService = new CommonService();
                    commonService.RequestSocketBroadcast("TakeOutbillCounterCheckout" + ";" + Guid.NewGuid().ToString() + ";" + Public.LocalIpV4HostIP.ToString() + ";" + posoutData, false);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
