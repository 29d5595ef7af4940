/*
 * Shows a reservation dialog for one table, with the booking contact's name and phone and an
 * optional remark taken from the DeskClass passed in. The caller reads DialogResult: the booking
 * button returns true, while closing, cancelling, a successful cancel-reservation request or a
 * successful confirmation return false. Cancelling takes two steps: the unbooking button checks
 * the "cancelDetermine" privilege, or asks for authorization in a nested dialog, and then switches
 * the window to a confirmation view. That view's OK button sends the cancel request for the desk
 * stored in lblNameAndTel.Tag. When the desk's yidingconfirm is 1, only the confirm button is
 * offered, and it posts a confirmation for the table number.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using PelvaVia.Catering.Commons;
using System.Windows.Input;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.Service.Dishes;
using PelvaVia.Catering.Service.Table;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.Models;


namespace PelvaVia.Catering.UIs.WpfPos.OpenTable
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    /// 预约单
    /// </summary>
    public partial class BookingsWindow : Window
    {
        /// <summary>
        /// Desk supplied by the caller; the authorization and confirm steps read it here, while
        /// btn_ok_Click reads the same object back through lblNameAndTel.Tag.
        /// </summary>
        private DeskClass deskClass = null;
        public BookingsWindow(DeskClass deskCls)
        {
            InitializeComponent();
            this.deskClass = deskCls;
            lblTitle.Content = Application.Current.TryFindResource("str_Scheduledtableoperation").ToString();
            // The resource is a format pattern that receives the booking name as argument 0 and
            // the phone as argument 1.
            lblNameAndTel.Content = string.Format(Application.Current.TryFindResource("str_Bookingcontact01").ToString(), deskCls.yudingname, deskCls.yudingphone);
            // Kept on the label so btn_ok_Click can take resv_order and the table number from it
            // later.
            lblNameAndTel.Tag = deskCls;
            if (!string.IsNullOrEmpty(deskCls.strMessage))
            {
                ydMarkMsg.Visibility = Visibility.Visible;
                ydMarkMsg.Text = Application.Current.FindResource("str_RemarksMaohao").ToString() + deskCls.strMessage;
            }
            else
            {
                // Hidden, not Collapsed, so the remark keeps its layout space when the desk has no
                // message.
                ydMarkMsg.Visibility = Visibility.Hidden;
            }
            imgClose.MouseLeftButtonDown += new MouseButtonEventHandler(ImgClose_MouseDown);
            // Mouse and touch both reach the same handler, whose RoutedEventArgs parameter accepts
            // either event type.
            imgClose.TouchDown += new EventHandler<TouchEventArgs>(ImgClose_MouseDown);
            this.Unloaded += new RoutedEventHandler(UnionTabelMsg_Unloaded);
            // For desks awaiting confirmation, booking and unbooking are hidden and only
            // ConfirmBooking shows; otherwise the three buttons keep their visibility from the
            // XAML.
            if (this.deskClass.yidingconfirm == 1)
            {
                Booking.Visibility = Visibility.Hidden;
                Unbooking.Visibility = Visibility.Hidden;
                ConfirmBooking.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 取消预约
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Unbooking_Click(object sender, RoutedEventArgs e)
        {
            // e is null when a handler is called directly from code, so Handled is only set for
            // real routed events.
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // If the logged-in user lacks the privilege, the same privilege code goes to an
                // authorization dialog, and the view switches only when that dialog returns true;
                // any exception is swallowed and leaves the window unchanged.
                if (APICommons.ValidatePrivilege("cancelDetermine"))//取消预定单
                {
                    UnBooking();

                }
                else
                {
                    if (this.Authorizations(1, this.deskClass.strTableNo, "", "cancelDetermine", 1))
                    {
                        UnBooking();
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sends nothing to the server; it only swaps the window into the "are you sure" view, and
        /// btn_ok_Click performs the actual cancellation.
        /// </summary>
        private void UnBooking()
        {
            lblTitle.Content = Application.Current.TryFindResource("str_Cancelorder").ToString();
            imgGTH.Visibility = Visibility.Visible;
            bordertitleb.Visibility = Visibility.Visible;
            Unbooking.Visibility = Visibility.Hidden;
            Booking.Visibility = Visibility.Hidden;
            lblNameAndTel.Visibility = Visibility.Hidden;
            ydMarkMsg.Visibility = Visibility.Hidden;
            imgGTH.Visibility = Visibility.Visible;
            lblUnbooking.Visibility = Visibility.Visible;
            lblUnbooking.Content = Application.Current.TryFindResource("str_Areyousureyouwanttocancelyourreservation").ToString();
        }

        /// <summary>
        /// 授权认证
        /// </summary>
        /// <param name="iAccreditType"></param>
        /// <param name="tablenos"></param>
        /// <param name="ibillbackdetailed"></param>
        /// <param name="privilegeno"></param>
        /// <param name="iAccreditbillType"></param>
        /// <returns></returns>
        private bool Authorizations(int iAccreditType, string tablenos, string ibillbackdetailed, string privilegeno, int iAccreditbillType)
        {
            try
            {
                PublicForms.AuthorizationWindow aw = new PublicForms.AuthorizationWindow(iAccreditType, tablenos, ibillbackdetailed, privilegeno, iAccreditbillType, Application.Current.TryFindResource("str_Authorizedoperation").ToString(), null);
                aw.Owner = this;
                aw.ShowInTaskbar = false;
                aw.Background.Opacity = 0.7;
                // ShowDialog blocks until the authorization window closes; its result is returned
                // as is, and any exception is logged and treated as a denial.
                bool? result = aw.ShowDialog();
                return result.Value;
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("BookingWindow", "Authorizations出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return false;
            }
        }
        /// <summary>
        /// 预约
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Booking_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // True tells the caller to go ahead with the booked table; no service call is made
            // here.
            this.DialogResult = true;
            this.Close();
        }
        
        /// <summary>
        /// 图片关闭事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgClose_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            // Closing by the image behaves exactly like the cancel button.
            this.btn_cancel_Click(null, null);
        }

        /// <summary>
        /// 页面卸载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UnionTabelMsg_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Drops the references to the named elements once the window is unloaded; any
                // exception is ignored.
                imgClose = null;
                lblTitle = null;
                imgGTH = null;
                lblNameAndTel = null;
                lblUnbooking = null;

                Unbooking = null;
                Booking = null;
                btn_cancel = null;
                btn_ok = null;
                Bder1 = null;
                Bder2 = null;
                bordertitleb = null;
            }
            catch (Exception)
            {
            }
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// 取消预定单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // The operator's login number is logged before the cancel request is built.
            Api.WriteLog("BookingsWindow:", Public.LoginNo + "-操作取消预订单");
            ApiModel retInfo;
            cancleOrderClass cancl = new cancleOrderClass();
            cancl.resv_order = (lblNameAndTel.Tag as DeskClass).resv_order;
            // The status value 4 is sent as a constant with the reservation number, table number
            // and operator.
            cancl.status = 4;
            cancl.tableno = (lblNameAndTel.Tag as DeskClass).strTableNo;
            cancl.epno = Public.LoginNo;
            DishesOperateService dics = new DishesOperateService();
            retInfo = dics.GetCancleOrders(cancl, true);
            // A null reply does nothing, so the window stays in the confirmation view.
            if (retInfo != null)
            {
                string retCode = retInfo.code;
                string retMsg = retInfo.msg;
                // Only code "0" counts as success and closes the window; any other code shows the
                // server message as a toast on gd2 and leaves the window open.
                if (retCode == "0")//取消成功
                {
                    btn_cancel_Click(null, null);
                }
                else
                {
                    Toast.makeText(gd2, retMsg).show();
                }
            }
        }

        /// <summary>
        /// 确认预定单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConfirmBooking_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                ApiModel retInfo = new TableService().ConfirmYidingTables(this.deskClass.strTableNo, true);
                // A null reply or a non-"0" code shows the message (null when there was no reply)
                // and keeps the window open.
                if (retInfo == null || retInfo.code != "0")
                {
                    new PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder(retInfo?.msg, 2).ShowDialog();
                    return;
                }


                // Success closes with false, the same result as cancel, so the caller cannot tell
                // the two apart by DialogResult.
                this.DialogResult = false;
                this.Close();
            }
            catch (Exception ex)
            {
                // Exceptions are only logged and leave the window open.
                WebUtils.WriteLog("BookingsWindow", "确认预定单（ConfirmBooking_Click）错误：" + ex.Message + ex.StackTrace + ex.Source);
            }
        }
    }
}
