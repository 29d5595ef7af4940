/*
 * Shows one reused popup that announces a partial refund request for a takeout order and lets
 * staff agree, reject, close it or open the full detail window. Show stores the calling window and
 * the request in static fields, rebuilds the popup's control from that request, and fills its
 * source, status, phone and day-index fields. It then opens the popup and registers it with
 * BasicsStaticInformationClass. Agree and reject each ask for confirmation in a modal window and
 * send the answer through ChargebackNewMethod, and they close the popup whether or not
 * confirmation was given or the reply succeeded. PopupIsOpenFalse is the shared close path and
 * needs Show to have run first, because it reads the static instance.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Service.TakeOutFood;
using PelvaVia.Catering.WpfControls.TakeOutFoodCtl;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;



using PelvaVia.Catering.WpfControls;
namespace PelvaVia.Catering.UIs.WpfPos.TakeOutOnlineRetailers
{
    public class TakeOutFoodPopuSectionChargebackClass
    {
        /// <summary>
        /// The only instance, created on the first Show call and reused afterwards;
        /// PopupIsOpenFalse dereferences it, so it must not be called before Show.
        /// </summary>
        public static TakeOutFoodPopuSectionChargebackClass TakeOutFoodPopupSectionChargeback;
        private Popup myPopup1; //定义弹出提示
        private TakeOutFoodPopupSectionChargebackControl TakeOutFoodPopupSectionChargebackCtl;   //部分退单菜品列表
        /// <summary>
        /// Request that the button handlers read; it starts as an empty instance and is replaced by
        /// each Show call.
        /// </summary>
        private static getWaiMaiSectionBackClass getWaiMaiSectionBackCls = new getWaiMaiSectionBackClass();
        private string bodyString = "";
        /// <summary>
        /// Window that called Show; it becomes the owner of the detail window and is checked by
        /// name in OpenTakeOutFoodSectionBack.
        /// </summary>
        private static Window WindowFrom;
        /// <summary>
        /// Private so that only Show creates the instance.
        /// </summary>
        private TakeOutFoodPopuSectionChargebackClass()
        {

        }
        #region 创建POPUP弹出
        /// <summary>
        /// Every call overwrites the static window and request fields. Later button clicks
        /// therefore act on the latest request, and the control is rebuilt from that request.
        /// </summary>
        public static void Show(Window windowFrom, getWaiMaiSectionBackClass WaiMaiSectionBackCls)
        {
            
            WindowFrom = windowFrom;
            getWaiMaiSectionBackCls = WaiMaiSectionBackCls;
            // The control and its handlers are made on every call, so the request passed to the
            // constructor is the one from the current call.
            if (TakeOutFoodPopupSectionChargeback == null)
            {
                TakeOutFoodPopupSectionChargeback = new TakeOutFoodPopuSectionChargebackClass();
            }
            TakeOutFoodPopupSectionChargeback.createTakeOutFoodPopupClass(WaiMaiSectionBackCls);

            // The source and status chains below assign a label only when a value matches; any
            // other value leaves that label untouched by this method.
            if (WaiMaiSectionBackCls.source == (int)EnumManager.TakeoutFoodPlatform.Baidu)
                TakeOutFoodPopupSectionChargeback.TakeOutFoodPopupSectionChargebackCtl.lblSourceName.Content = Application.Current.TryFindResource("str_Baidu").ToString();
            else if (WaiMaiSectionBackCls.source == (int)EnumManager.TakeoutFoodPlatform.mtddwm)
                TakeOutFoodPopupSectionChargeback.TakeOutFoodPopupSectionChargebackCtl.lblSourceName.Content = Application.Current.TryFindResource("str_Meituan").ToString();
            else if (WaiMaiSectionBackCls.source == (int)EnumManager.TakeoutFoodPlatform.byhyxmyyzfb)
                TakeOutFoodPopupSectionChargeback.TakeOutFoodPopupSectionChargebackCtl.lblSourceName.Content = Application.Current.TryFindResource("str_ELEME").ToString();
            else if (WaiMaiSectionBackCls.source == (int)EnumManager.TakeoutFoodPlatform.WeChat)
                TakeOutFoodPopupSectionChargeback.TakeOutFoodPopupSectionChargebackCtl.lblSourceName.Content = Application.Current.TryFindResource("str_WeChat").ToString();
            else if (WaiMaiSectionBackCls.source == (int)EnumManager.TakeoutFoodPlatform.Home_delivery)
                TakeOutFoodPopupSectionChargeback.TakeOutFoodPopupSectionChargebackCtl.lblSourceName.Content = Application.Current.TryFindResource("str_Home").ToString();
            else if (WaiMaiSectionBackCls.source == (int)EnumManager.TakeoutFoodPlatform.Traffic)
                TakeOutFoodPopupSectionChargeback.TakeOutFoodPopupSectionChargebackCtl.lblSourceName.Content = Application.Current.TryFindResource("str_Traffic").ToString();

            // Status codes map to resource strings exactly as written; 4 and 25 share one text.
            if (WaiMaiSectionBackCls.tofbstatur == 0)
                TakeOutFoodPopupSectionChargeback.TakeOutFoodPopupSectionChargebackCtl.lblStatusName.Content = Application.Current.TryFindResource("str_Neworder").ToString();
            else if (WaiMaiSectionBackCls.tofbstatur == 5)
                TakeOutFoodPopupSectionChargeback.TakeOutFoodPopupSectionChargebackCtl.lblStatusName.Content = Application.Current.TryFindResource("str_Completed").ToString();
            else if (WaiMaiSectionBackCls.tofbstatur == 19)
                TakeOutFoodPopupSectionChargeback.TakeOutFoodPopupSectionChargebackCtl.lblStatusName.Content = Application.Current.TryFindResource("str_Orderreceived").ToString();
            else if (WaiMaiSectionBackCls.tofbstatur == 18)
                TakeOutFoodPopupSectionChargeback.TakeOutFoodPopupSectionChargebackCtl.lblStatusName.Content = Application.Current.TryFindResource("str_RefundOfStores").ToString();
            else if (WaiMaiSectionBackCls.tofbstatur == 4 || WaiMaiSectionBackCls.tofbstatur == 25)
                TakeOutFoodPopupSectionChargeback.TakeOutFoodPopupSectionChargebackCtl.lblStatusName.Content = Application.Current.TryFindResource("str_Orderissued").ToString();
            else if (WaiMaiSectionBackCls.tofbstatur == 199)
                TakeOutFoodPopupSectionChargeback.TakeOutFoodPopupSectionChargebackCtl.lblStatusName.Content = Application.Current.TryFindResource("str_ReceivingOrders").ToString();

            // Null or empty values become empty text, and the check also keeps ToString from being
            // called on a null phone.
            TakeOutFoodPopupSectionChargeback.TakeOutFoodPopupSectionChargebackCtl.txtTel.Text = string.IsNullOrEmpty(WaiMaiSectionBackCls.mobile) ? "" : WaiMaiSectionBackCls.mobile.ToString();
            TakeOutFoodPopupSectionChargeback.TakeOutFoodPopupSectionChargebackCtl.txtdayIndex.Text = string.IsNullOrEmpty(WaiMaiSectionBackCls.dayIndex) ? "" : WaiMaiSectionBackCls.dayIndex;

            TakeOutFoodPopupSectionChargeback.myPopup1.StaysOpen = false;
            // The Closed handler sends closes not made by the buttons, such as a click outside
            // this non-staying popup, through the same PopupIsOpenFalse cleanup.
            TakeOutFoodPopupSectionChargeback.myPopup1.Closed += myPopup1_Closed;
            // The vertical position comes from BasicsStaticInformationClass.GetTopFrom, and
            // PopupIsOpenFalse later hands the offset back through setTopFrom.
            TakeOutFoodPopupSectionChargeback.myPopup1.VerticalOffset = BasicsStaticInformationClass.GetTopFrom(2);
            TakeOutFoodPopupSectionChargeback.myPopup1.IsOpen = true;
            TakeOutFoodPopupSectionChargeback.myPopup1.Tag = "myPopup1";
            // Registers the open popup; PopupIsOpenFalse removes it again with DeletePop.
            BasicsStaticInformationClass.AddPop(TakeOutFoodPopupSectionChargeback.myPopup1);

        }

        static void myPopup1_Closed(object sender, EventArgs e)
        {
            PopupIsOpenFalse();
        }

        /// <summary>
        /// Builds a fresh control bound to the given request and wires its named parts; the popup
        /// itself is kept and only its child is swapped.
        /// </summary>
        private void createTakeOutFoodPopupClass(getWaiMaiSectionBackClass WaiMaiSectionBackCls)
        {
            TakeOutFoodPopupSectionChargebackCtl = new TakeOutFoodPopupSectionChargebackControl(WaiMaiSectionBackCls);

            // FindName must find elements with these names and types, otherwise the cast gives
            // null and the handler assignment throws.
            Grid gdClse = TakeOutFoodPopupSectionChargebackCtl.FindName("gdClse") as Grid;
            // Mouse and touch both close the popup; one handler serves both because both event
            // args derive from RoutedEventArgs.
            gdClse.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(gdClse_MouseDown);
            gdClse.TouchDown += new EventHandler<TouchEventArgs>(gdClse_MouseDown);



            // queding leads to the agree path and quxiao to the reject path, as the states each
            // one passes to ChargebackNewMethod show.
            Button queding = TakeOutFoodPopupSectionChargebackCtl.FindName("queding") as Button;
            queding.Click += new RoutedEventHandler(quedingbtn_Click);
            queding.TouchDown += new EventHandler<TouchEventArgs>(quedingbtn_Click);

            Button quxiao = TakeOutFoodPopupSectionChargebackCtl.FindName("quxiao") as Button;
            quxiao.Click += new RoutedEventHandler(quxiaobtn_Click);
            quxiao.TouchDown += new EventHandler<TouchEventArgs>(quxiaobtn_Click);

            // details opens the full refund window for the stored request.
            Button details = TakeOutFoodPopupSectionChargebackCtl.FindName("details") as Button;
            details.Click += new RoutedEventHandler(detailsbtn_Click);
            details.TouchDown += new EventHandler<TouchEventArgs>(detailsbtn_Click);

            if (myPopup1 == null) myPopup1 = new Popup();
            myPopup1.AllowsTransparency = true;
            myPopup1.Child = TakeOutFoodPopupSectionChargebackCtl;
            // Places the popup 350 pixels short of the primary screen width; on a 1920-wide screen
            // the offset is 1570.
            myPopup1.HorizontalOffset = SystemParameters.PrimaryScreenWidth - 350;
        }
        private void myPopup_Unloaded(object sender, RoutedEventArgs e)
        {
            PopupIsOpenFalse();
        }
        private void detailsbtn_Click(object sender, RoutedEventArgs e)
        {
            // Marking the event handled stops it routing further; for touch input e is the
            // TouchEventArgs.
            if (e != null) e.Handled = true;
            // Uses the static request from the latest Show call.
            OpenTakeOutFoodSectionBack(getWaiMaiSectionBackCls);
        }
        private void quxiaobtn_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            SettleAccounts.Api.WriteLog("外卖电商订单", "eco发起部分退单请求，拒绝");
            // (2, 2) is the pair used before a rejection and (2, 1) before an agreement; the reply
            // is sent only when the confirm window returns true.
            if (TakeOutFoodBackMsgWindowOpen(2, 2))
            {
                // The result is not checked here; ChargebackNewMethod has already shown any
                // failure in a message box.
                ChargebackNewMethod((Int32)EnumManager.backConfirmStates.拒绝, getWaiMaiSectionBackCls.orderid, getWaiMaiSectionBackCls.outorderid, getWaiMaiSectionBackCls.refundId);//拒绝

            }
            // The popup closes whether the user confirmed, cancelled or the reply failed.
            PopupIsOpenFalse();

        }
        /// <summary>
        /// Closes and unregisters the popup; the current vertical offset is handed to setTopFrom
        /// before it is reset to 0, so these lines must stay in this order.
        /// </summary>
        public static void PopupIsOpenFalse()
        {
            BasicsStaticInformationClass.setTopFrom(TakeOutFoodPopupSectionChargeback.myPopup1.VerticalOffset);
            TakeOutFoodPopupSectionChargeback.myPopup1.IsOpen = false;
            TakeOutFoodPopupSectionChargeback.myPopup1.VerticalOffset = 0;
            BasicsStaticInformationClass.DeletePop(TakeOutFoodPopupSectionChargeback.myPopup1);

        }
        /// <summary>
        /// 部分退单请求
        /// </summary>
        private void quedingbtn_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            SettleAccounts.Api.WriteLog("外卖电商订单", "eco发起部分退单请求，同意");
            // Same flow as the reject handler, with the agree state and the (2, 1) confirmation.
            if (TakeOutFoodBackMsgWindowOpen(2, 1))
            {
                ChargebackNewMethod((Int32)EnumManager.backConfirmStates.同意, getWaiMaiSectionBackCls.orderid, getWaiMaiSectionBackCls.outorderid, getWaiMaiSectionBackCls.refundId);
            }
            PopupIsOpenFalse();
        }
        /// <summary>
        /// Blocks until the confirmation window closes and returns true only for a true dialog
        /// result.
        /// </summary>
        private bool TakeOutFoodBackMsgWindowOpen(int backType, int backTypeValue)
        {
            TakeOutFoodBackMsgWindow clr = new TakeOutFoodBackMsgWindow(backType, backTypeValue);
            clr.Topmost = true;
            clr.ShowInTaskbar = false;
            clr.Background.Opacity = 0.7;
            bool? sf = clr.ShowDialog();
            return sf.Value;
        }

        /// <summary>
        /// Closes the popup without sending any reply.
        /// </summary>
        private void gdClse_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            PopupIsOpenFalse();
        }

        /// <summary>
        /// 确认退单状态
        /// </summary>
        public static bool ChargebackNewMethod(int orderstatus, string orderids, string outorderids, String refundId)
        {
            // Sends the agree or reject answer for one refund and returns true when the service
            // code is ReturnCode.Normal as text or "0708"; any other code, including the empty one
            // left by a null reply, shows the service message and returns false.
            bool succeeded = false;
            string msg = "";
            string code = "";
            TakeOutFoodSectionBackClass reqModel = new TakeOutFoodSectionBackClass();
            // orderstatus goes into atype; callers pass a backConfirmStates value.
            reqModel.atype = orderstatus;
            reqModel.orderid = orderids;
            reqModel.outorderid = outorderids;
            reqModel.refundId = refundId;
            var model = new TakeOutFoodService().GetHandleecopartorder(reqModel, true);
            // With a null reply, code stays empty and fails the check below.
            if (model != null)
            {
                msg = model.msg;
                code = model.code;
            }
            // Codes are compared as strings, so the enum value is turned into its decimal text
            // first.
            if (code != ((Int32)ReturnCode.Normal).ToString() && code != "0708")
            {
                MsgBox box = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK);
                box.Topmost = true;
                box.ShowDialog();
                succeeded = false;
            }
            else
            {

                succeeded = true;
            }
            return succeeded;
        }

        /// <summary>
        /// Opens the detail window for the request, or refreshes it when the calling window is
        /// already that detail window.
        /// </summary>
        private void OpenTakeOutFoodSectionBack(getWaiMaiSectionBackClass WaiMaiSectionBackCls)
        {

            bool showFlag = false;
            try
            {
                // Both sides are lowered, so the name comparison ignores case; a match means
                // WindowFrom is the detail window and it is cast to that type below.
                if (WindowFrom.Name.ToLower() != "TakeOutFoodSectionBackName".ToLower())
                {
                    // The constructor reports through showFlag whether to show; when it is false
                    // the window is closed without being shown.
                    TakeOutFoodSectionBackWindow tfacw = new TakeOutFoodSectionBackWindow(WaiMaiSectionBackCls, out showFlag);
                    if (showFlag)
                    {
                        tfacw.Owner = WindowFrom;
                        tfacw.ShowInTaskbar = false;
                        tfacw.Background.Opacity = 0.7;
                        // ShowDialog blocks, so the popup is closed below only after the detail
                        // window has closed.
                        tfacw.ShowDialog();
                    }
                    else
                    {
                        tfacw.Close();

                    }
                }
                else
                {
                    ((TakeOutFoodSectionBackWindow)WindowFrom).TakeOutOnlineRetailersLoad(WaiMaiSectionBackCls);
                }

                // Any exception is caught and ignored, and because this call sits inside the try,
                // the popup then stays open.
                PopupIsOpenFalse();
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
