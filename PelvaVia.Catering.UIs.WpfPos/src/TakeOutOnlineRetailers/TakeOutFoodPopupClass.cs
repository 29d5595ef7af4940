/*
 * Shows one reusable popup that announces how many new takeout orders arrived and lets the cashier
 * jump to the order list. Show stores the latest list, writes its count into txtBcount and opens
 * the popup at a vertical slot borrowed from BasicsStaticInformationClass. Clicking the new-order
 * area closes the popup and checks the SingleOperation privilege. With the privilege, it opens a
 * TakeOutOnlineRetailersWindow or reloads the parent window already showing orders; without it, a
 * message box refuses. Every close path runs PopupIsOpenFalse, which returns the slot and
 * unregisters the popup.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;

using PelvaVia.Catering.WpfControls;
namespace PelvaVia.Catering.UIs.WpfPos.TakeOutOnlineRetailers
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    public class TakeOutFoodPopupClass
    {
        /// <summary>
        /// 外卖电商类
        /// </summary>
        private static TakeOutFoodPopupClass TakeOutFoodPopup;
        /// <summary>
        /// 外卖电商弹窗
        /// </summary>
        private Popup myPopup;
         /// <summary>
        /// 外卖电商控件
        /// </summary>
        private TakeOutFoodMessageControl TakeOutFoodMessageCtl;
        /// <summary>
        /// 弹窗的父窗体
        /// </summary>
        private static Window WindowFrom;

        /// <summary>
        /// 显示外卖电商订单
        /// </summary>
        /// <param name="windowFrom">父窗体</param>
        /// <param name="setwaimaiorderReturnslist">外卖电商订单列表</param>
        public static void Show(Window windowFrom, List<setwaimaiorderReturnsClass> setwaimaiorderReturnslist)
        {
            WindowFrom = windowFrom;
            if (TakeOutFoodPopup == null)
            {
                TakeOutFoodPopup = new TakeOutFoodPopupClass();
                TakeOutFoodPopup.createTakeOutFoodPopupClass(setwaimaiorderReturnslist);
            }
            // Replaced on every Show, so a later click opens the newest list even though the
            // control was built with the first one.
            TakeOutFoodPopup.waimaiorderReturnslist = setwaimaiorderReturnslist;
            // Shows the list's count, so three orders show 3; an empty list shows 0 and still
            // opens the popup.
            TakeOutFoodPopup.TakeOutFoodMessageCtl.txtBcount.Text = setwaimaiorderReturnslist.Count.ToString();
            // A click outside closes the popup and raises Closed, which runs PopupIsOpenFalse.
            TakeOutFoodPopup.myPopup.StaysOpen = false;
            TakeOutFoodPopup.myPopup.Closed += new EventHandler(myPopup_Closed);
            TakeOutFoodPopup.myPopup.VerticalOffset = BasicsStaticInformationClass.GetTopFrom(2);
            TakeOutFoodPopup.myPopup.IsOpen = true;
            TakeOutFoodPopup.myPopup.Tag = "myPopup";
            BasicsStaticInformationClass.AddPop(TakeOutFoodPopup.myPopup);
        }

        private List<setwaimaiorderReturnsClass> waimaiorderReturnslist = new List<setwaimaiorderReturnsClass>();
        private TakeOutFoodPopupClass()
        {
        }

        /// <summary>
        /// 创建UI界面
        /// </summary>
        /// <param name="setwaimaiorderReturnslist">返回实体</param>
        private void createTakeOutFoodPopupClass(List<setwaimaiorderReturnsClass> setwaimaiorderReturnslist)
        {
            waimaiorderReturnslist = setwaimaiorderReturnslist;
            TakeOutFoodMessageCtl = new TakeOutFoodMessageControl(setwaimaiorderReturnslist);
            var gdClse = TakeOutFoodMessageCtl.FindName("gdClse") as Grid;
            gdClse.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(gdClse_MouseDown);
            gdClse.TouchDown += gdClse_MouseDown;
            var gdNewTakeOutFood = TakeOutFoodMessageCtl.FindName("gdNewTakeOutFood") as Grid;
            gdNewTakeOutFood.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(gdNewTakeOutFood_MouseDown);
            gdNewTakeOutFood.TouchDown += gdNewTakeOutFood_MouseDown;
            myPopup = new Popup();
            myPopup.AllowsTransparency = true;
            myPopup.Child = TakeOutFoodMessageCtl;
            // Places the popup's left edge 350 units from the primary screen's right side, the
            // same placement used by the other takeout popups here.
            myPopup.HorizontalOffset = SystemParameters.PrimaryScreenWidth - 350;
        }

        private static void myPopup_Closed(object sender, EventArgs e)
        {
            PopupIsOpenFalse();
        }
        private void gdNewTakeOutFood_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            // The popup closes before the privilege check, so it disappears whether or not the
            // user may go on.
            PopupIsOpenFalse();
            if (APICommons.ValidatePrivilege("SingleOperation"))
            {
                OpenTakeOutFood(waimaiorderReturnslist, true);
            }
            else
            {
                // The refusal is shown modally and topmost, and the cashier must dismiss it before
                // continuing.
                MsgBox Msg = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_Youdonothaveauthoritytooperate").ToString(), MsgBoxButton.OK, MsgBoxImage.Info);
                Msg.Topmost = true;
                Msg.ShowInTaskbar = false;
                Msg.ShowDialog();
            }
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
        private static void PopupIsOpenFalse()
        {
            // The offset is handed back before it is reset to 0; swapping these steps would return
            // 0 instead of the borrowed slot.
            BasicsStaticInformationClass.setTopFrom(TakeOutFoodPopup.myPopup.VerticalOffset);
            TakeOutFoodPopup.myPopup.IsOpen = false;
            TakeOutFoodPopup.myPopup.VerticalOffset = 0;
            BasicsStaticInformationClass.DeletePop(TakeOutFoodPopup.myPopup);
        }
        /// <summary>
        /// 打开新订单
        /// </summary>
        /// <param name="setwaimaiorderReturnslist">外卖电商订单列表</param>
        /// <param name="NewOrderOrRecords">区分列表还是新订单</param>
        private void OpenTakeOutFood(List<setwaimaiorderReturnsClass> setwaimaiorderReturnslist, bool NewOrderOrRecords)
        {
            bool isTakeOutOnlineRetailersWindowOpen = false;
            // Any exception from opening or reloading the order window is caught and dropped, so
            // the click simply does nothing further.
            try
            {
                // Compares names case-insensitively; when the parent is the window named
                // TakeawayOrder, the list is loaded into it instead of opening a second window.
                if (WindowFrom.Name.ToLower() != "TakeawayOrder".ToLower())
                {
                    // The constructor reports through the out flag whether the window should stay
                    // open; when it is false, the new window is closed without being shown.
                    TakeOutOnlineRetailersWindow TakeOutOnlineRetailersWindow = new TakeOutOnlineRetailersWindow(setwaimaiorderReturnslist, NewOrderOrRecords, out isTakeOutOnlineRetailersWindowOpen);
                    if (isTakeOutOnlineRetailersWindowOpen)
                    {
                        TakeOutOnlineRetailersWindow.IsEnabled = false;
                        // The window is shown topmost and then released from topmost, which brings
                        // it to the front once without pinning it there.
                        TakeOutOnlineRetailersWindow.Topmost = true;
                        TakeOutOnlineRetailersWindow.Show();
                        TakeOutOnlineRetailersWindow.Topmost = false;
                        try
                        {
                            // Passes this window's type to Global.CloseItemWindow; an exception
                            // there is logged with its stack trace and does not undo the Show.
                            Global.CloseItemWindow(TakeOutOnlineRetailersWindow.GetType());
                        }
                        catch (Exception error)
                        {
                            Api.WriteLog("TakeOutFoodPopupClass, OpenTakeOutFood出错:", error.Message + error.StackTrace);
                        }
                    }
                    else
                    {
                        TakeOutOnlineRetailersWindow.Close();
                    }
                }
                else
                {
                    (WindowFrom as TakeOutOnlineRetailersWindow).TakeOutOnlineRetailersLoad(setwaimaiorderReturnslist, true);
                    (WindowFrom as TakeOutOnlineRetailersWindow).WindowState = System.Windows.WindowState.Maximized;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
