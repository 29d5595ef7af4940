/*
 * Shows one reusable popup for an order that is being refused and lets the cashier pick a delivery
 * option for it. Show keeps the order in a static field. It builds the popup on first use or
 * otherwise swaps the order into the existing control, then fills in the source, phone, status and
 * day index. It can also play a sound, and it opens the popup at a vertical slot borrowed from
 * BasicsStaticInformationClass. The confirm button opens a modal TakeawayChoiceWindow; its
 * OnSuccessed callback sets deliveryId, which is then written to the order's
 * isnotificationdelivery. Every close path runs PopupIsOpenFalse, so Show must have run first.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Commons;

namespace PelvaVia.Catering.UIs.WpfPos.TakeOutOnlineRetailers
{
    /// <summary>
    /// 外卖电商拒收订单类
    /// </summary>
    public class TakeOutFoodPopupRefuseClass
    {
        /// <summary>
        /// 外卖订单接口返回实体值
        /// </summary>
        private static setwaimaiorderReturnsClass setwaimaiorderReturns = new setwaimaiorderReturnsClass();

        /// <summary>
        /// 外卖电商拒收订单类
        /// </summary>
        private static TakeOutFoodPopupRefuseClass takeOutFoodPopupRefuse;
        /// <summary>
        /// 外卖电商拒收订单弹窗
        /// </summary>
        private Popup myPopup;
         /// <summary>
        /// 外卖电商拒收订单控件
        /// </summary>
        private TakeOutFoodPopupRefuseControl takeOutFoodPopupRefuseCtl;
        /// <summary>
        /// 弹窗的父窗体
        /// </summary>
        private static Window WindowFrom;
        /// <summary>
        /// 外卖电商拒绝接单配送失败原因
        /// </summary>
        private int deliveryId;

        /// <summary>
        /// 外卖电商拒绝接单显示
        /// </summary>
        /// <param name="windowFrom">父窗体</param>
        /// <param name="setwaimaiorderReturnslist">接口返回实体</param>
        public static void Show(Window windowFrom, setwaimaiorderReturnsClass setwaimaiorderReturnslist)
        {
            WindowFrom = windowFrom;
            setwaimaiorderReturns = setwaimaiorderReturnslist;
            // The first call builds the control with this order; later calls only swap the order
            // into the existing control, and the confirm handler reads orderid from there.
            if (takeOutFoodPopupRefuse == null)
            {
                takeOutFoodPopupRefuse = new TakeOutFoodPopupRefuseClass();
                takeOutFoodPopupRefuse.createTakeOutFoodPopupClass(setwaimaiorderReturnslist);
            }
            else
            {
                takeOutFoodPopupRefuse.takeOutFoodPopupRefuseCtl.waimaiorderReturnslist = setwaimaiorderReturnslist;
            }
            // Maps the numeric source to a localized name, and codes with no case show str_Other;
            // this label text is later passed to TakeawayChoiceWindow as the takeaway name.
            switch (setwaimaiorderReturnslist.source)
            {
                case 5:
                    takeOutFoodPopupRefuse.takeOutFoodPopupRefuseCtl.lblSourceName.Content = Application.Current.TryFindResource("str_Baidu").ToString();
                    break;
                case 9:
                    takeOutFoodPopupRefuse.takeOutFoodPopupRefuseCtl.lblSourceName.Content = Application.Current.TryFindResource("str_Meituan").ToString();
                    break;
                case 10:
                    takeOutFoodPopupRefuse.takeOutFoodPopupRefuseCtl.lblSourceName.Content = Application.Current.TryFindResource("str_ELEME").ToString();
                    break;
                case 3:
                    takeOutFoodPopupRefuse.takeOutFoodPopupRefuseCtl.lblSourceName.Content = Application.Current.TryFindResource("str_WeChat").ToString();
                    break;
                case 11:
                    takeOutFoodPopupRefuse.takeOutFoodPopupRefuseCtl.lblSourceName.Content = Application.Current.TryFindResource("str_Home").ToString();
                    break;
                case 2:
                    takeOutFoodPopupRefuse.takeOutFoodPopupRefuseCtl.lblSourceName.Content = Application.Current.TryFindResource("str_Traffic").ToString();
                    break;
                case 23:
                    takeOutFoodPopupRefuse.takeOutFoodPopupRefuseCtl.lblSourceName.Content = Application.Current.TryFindResource("str_FENGSHI").ToString();
                    break;
                default:
                    takeOutFoodPopupRefuse.takeOutFoodPopupRefuseCtl.lblSourceName.Content = Application.Current.TryFindResource("str_Other").ToString();
                    break;
            }
            takeOutFoodPopupRefuse.takeOutFoodPopupRefuseCtl.txtTel.Text = setwaimaiorderReturnslist.mobile.ToString();
            // There is no default branch, so an unmatched status keeps the label text left by the
            // previous Show of this reused control.
            switch (setwaimaiorderReturnslist.tofbstatur)
            {
                case 0:
                    takeOutFoodPopupRefuse.takeOutFoodPopupRefuseCtl.lblStatusName.Content = Application.Current.TryFindResource("str_Neworder").ToString();
                    break;
                case 5:
                    takeOutFoodPopupRefuse.takeOutFoodPopupRefuseCtl.lblStatusName.Content = Application.Current.TryFindResource("str_Completed").ToString();
                    break;
                case 19:
                    takeOutFoodPopupRefuse.takeOutFoodPopupRefuseCtl.lblStatusName.Content = Application.Current.TryFindResource("str_Orderreceived").ToString();
                    break;
                case 18:
                    takeOutFoodPopupRefuse.takeOutFoodPopupRefuseCtl.lblStatusName.Content = Application.Current.TryFindResource("str_RefundOfStores").ToString();
                    break;
                case 4:
                case 25:
                    takeOutFoodPopupRefuse.takeOutFoodPopupRefuseCtl.lblStatusName.Content = Application.Current.TryFindResource("str_Orderissued").ToString();
                    break;
                case 199:
                    takeOutFoodPopupRefuse.takeOutFoodPopupRefuseCtl.lblStatusName.Content = Application.Current.TryFindResource("str_ReceivingOrders").ToString();
                    break;
            }
            takeOutFoodPopupRefuse.takeOutFoodPopupRefuseCtl.txtOrderNo.Text = string.IsNullOrEmpty(setwaimaiorderReturnslist.dayIndex) ? "" : setwaimaiorderReturnslist.dayIndex;
            // Sound 7 plays only when Public.isTakeOutFoodVoice is on; the popup opens either way.
            if (Public.isTakeOutFoodVoice)
            {
                PublicForms.PublicClass.SoundPlayer(7, null);
            }
            // Closing by an outside click raises Closed, which runs PopupIsOpenFalse.
            takeOutFoodPopupRefuse.myPopup.StaysOpen = false;
            // The slot borrowed here is given back by setTopFrom when the popup closes.
            takeOutFoodPopupRefuse.myPopup.VerticalOffset = BasicsStaticInformationClass.GetTopFrom(2);
            takeOutFoodPopupRefuse.myPopup.Closed += myPopup_Closed;
            takeOutFoodPopupRefuse.myPopup.IsOpen = true;
            takeOutFoodPopupRefuse.myPopup.Tag = "myPopupRefuse";
            BasicsStaticInformationClass.AddPop(takeOutFoodPopupRefuse.myPopup);
        }

        private static void myPopup_Closed(object sender, EventArgs e)
        {
            PopupIsOpenFalse();
        }
        
        private string bodyString = "";
        private TakeOutFoodPopupRefuseClass()
        {

        }

        /// <summary>
        /// 创建弹窗显示
        /// </summary>
        /// <param name="setwaimaiorderReturnslist">接口返回实体</param>
        private void createTakeOutFoodPopupClass(setwaimaiorderReturnsClass setwaimaiorderReturnslist)
        {
            // FindName must find gdClse and queding in the control's XAML; this popup wires only
            // those two, with no separate cancel button.
            takeOutFoodPopupRefuseCtl = new TakeOutFoodPopupRefuseControl(setwaimaiorderReturnslist);
            var gdClse = takeOutFoodPopupRefuseCtl.FindName("gdClse") as Grid;
            gdClse.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(gdClse_MouseDown);
            gdClse.TouchDown += gdClse_MouseDown;

            var quedingbtn = takeOutFoodPopupRefuseCtl.FindName("queding") as Button;
            quedingbtn.Click += new RoutedEventHandler(quedingbtn_Click);
            quedingbtn.TouchDown += quedingbtn_Click;

            myPopup = new Popup();
            myPopup.AllowsTransparency = true;
            myPopup.Child = takeOutFoodPopupRefuseCtl;
            // Places the left edge 350 units from the primary screen's right side, so a screen
            // 1920 wide gives 1570.
            myPopup.HorizontalOffset = SystemParameters.PrimaryScreenWidth - 350;
        }
        /// <summary>
        /// 弹窗卸载
        /// </summary>
        private void myPopup_Unloaded(object sender, RoutedEventArgs e)
        {
            PopupIsOpenFalse();
        }

        /// <summary>
        /// 确定按钮
        /// </summary>
        private void quedingbtn_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            // Takes the localized source name that Show put in the label and the order id from the
            // control's current order.
            string waimaiName = takeOutFoodPopupRefuse.takeOutFoodPopupRefuseCtl.lblSourceName.Content.ToString();
            string orderId = takeOutFoodPopupRefuse.takeOutFoodPopupRefuseCtl.waimaiorderReturnslist.orderid;
            // -999 means no choice was made: if the dialog closes without raising OnSuccessed,
            // that value is what lands in isnotificationdelivery.
            this.deliveryId = -999;
            // Blocks until the dialog closes; only deliveryId is used afterwards, not the dialog's
            // true or false result.
            TakeawayChoiceWindowOpen(waimaiName, orderId, setwaimaiorderReturns.deliveryList);
            setwaimaiorderReturns.isnotificationdelivery = deliveryId;
            PopupIsOpenFalse();
        }
        /// <summary>
        /// 调用窗口
        /// </summary>
        private bool TakeawayChoiceWindowOpen(string takeawayname, string orderid, List<deliveryClass> deliveryList)
        {
            TakeawayChoiceWindow Window1 = new TakeawayChoiceWindow(takeawayname, orderid, deliveryList);
            Window1.Topmost = true;
            Window1.ShowInTaskbar = false;
            Window1.Background.Opacity = 0.7;

            // The callback only records the id; the write to the order happens after ShowDialog
            // returns.
            Window1.OnSuccessed += (int deliveryID) =>
                {
                    this.deliveryId = deliveryID;
                };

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
        /// 关闭弹窗
        /// </summary>
        private static void PopupIsOpenFalse()
        {
            // The offset is returned before it is zeroed, so the borrowed slot goes back rather
            // than 0; the static instance must already exist.
            BasicsStaticInformationClass.setTopFrom(takeOutFoodPopupRefuse.myPopup.VerticalOffset);
            takeOutFoodPopupRefuse.myPopup.IsOpen = false;
            takeOutFoodPopupRefuse.myPopup.VerticalOffset = 0;
            BasicsStaticInformationClass.DeletePop(takeOutFoodPopupRefuse.myPopup);
        }

    }
}
