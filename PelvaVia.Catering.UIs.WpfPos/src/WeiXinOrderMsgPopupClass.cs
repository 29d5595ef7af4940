/*
 * Shows one shared popup, hosting a WeiXinOrderMsgControl, near the right edge of the primary
 * screen. The first Show call builds the instance and wires the control's close grid and confirm
 * button, and later calls reuse it. Each Show first runs PopupIsOpenFalse, may play a sound, then
 * places the popup at a vertical offset from BasicsStaticInformationClass and registers it there.
 * Every close route ends in PopupIsOpenFalse, which gives the offset back to
 * BasicsStaticInformationClass, resets it and unregisters the popup. The confirm button also asks
 * the current MainWindow, by reflection, to run its SPFreesMouseDown method.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Service.Print;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
using PelvaVia.Catering.UIs.WpfPos.dishes;
using System.Reflection;
using PelvaVia.Catering.UIs.PublicForms;

namespace PelvaVia.Catering.UIs.WpfPos
{
    public class WeiXinOrderMsgPopupClass
    {
        /// <summary>
        /// Lazily created single instance; the static methods below dereference it, so Show must
        /// have created it before PopupIsOpenFalse or the Closed handler runs.
        /// </summary>
        private static WeiXinOrderMsgPopupClass WeiXinOrderMsgPopupCls;

        private System.Windows.Controls.Primitives.Popup myPopup2;
        private WeiXinOrderMsgControl WeiXinOrderMsgCtl;

        public static void Show()
        {

            // Building the control and hooking its events happen only on the first call, so button
            // handlers are attached once.
            if (WeiXinOrderMsgPopupCls == null)
            {
                WeiXinOrderMsgPopupCls = new WeiXinOrderMsgPopupClass();
                WeiXinOrderMsgPopupCls.createWeiXinOrderMsgPopupClass();
            }

            // Returns the current offset through setTopFrom and unregisters the popup before
            // GetTopFrom is asked for a new position.
            PopupIsOpenFalse();
            if(PelvaVia.Catering.Commons.Public.isWXReminding) PelvaVia.Catering.UIs.PublicForms.PublicClass.SoundPlayer(2, null);
            // With StaysOpen false, a click outside the popup closes it and raises Closed, which
            // routes back into PopupIsOpenFalse.
            WeiXinOrderMsgPopupCls.myPopup2.StaysOpen = false;
            WeiXinOrderMsgPopupCls.myPopup2.VerticalOffset = BasicsStaticInformationClass.GetTopFrom(1);
            WeiXinOrderMsgPopupCls.myPopup2.Closed += myPopup2_Closed;
            WeiXinOrderMsgPopupCls.myPopup2.IsOpen = true;
            WeiXinOrderMsgPopupCls.myPopup2.Tag = "myPopup2";
            BasicsStaticInformationClass.AddPop(WeiXinOrderMsgPopupCls.myPopup2);
        }
        static void myPopup2_Closed(object sender, EventArgs e)
        {
            PopupIsOpenFalse();
        }
        
        
        private WeiXinOrderMsgPopupClass()
        {
        }
        private void createWeiXinOrderMsgPopupClass()
        {
            WeiXinOrderMsgCtl = new WeiXinOrderMsgControl();
            // The close grid and confirm button are looked up by their XAML names, and both casts
            // expect those elements to exist with these types.
            Grid gdClse = WeiXinOrderMsgCtl.FindName("gdClse") as Grid;
            gdClse.MouseLeftButtonDown += gdClse_MouseDown;
            // Mouse and touch input share one handler, which is why the handlers take the common
            // RoutedEventArgs base type.
            gdClse.TouchDown += gdClse_MouseDown;
            Button queding = WeiXinOrderMsgCtl.FindName("queding") as Button;
            queding.Click += quedingbtn_Click;
            queding.TouchDown += quedingbtn_Click;
            // The left edge sits 350 units short of the primary screen width, so the popup hugs
            // the right side of the screen.
            myPopup2 = new Popup { AllowsTransparency = true, Child = WeiXinOrderMsgCtl, HorizontalOffset = SystemParameters.PrimaryScreenWidth - 350 };

        }
        void myPopup_Unloaded(object sender, RoutedEventArgs e)
        {
            PopupIsOpenFalse();
        }
        /// <summary>
        /// Marking the event handled keeps it from bubbling to elements beneath the popup.
        /// </summary>
        private void gdClse_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            PopupIsOpenFalse();
        }
        /// <summary>
        /// Order matters: the offset is read and passed to setTopFrom before it is zeroed, and only
        /// then is the popup closed and removed through DeletePop.
        /// </summary>
        static void PopupIsOpenFalse()
        {
            BasicsStaticInformationClass.setTopFrom(WeiXinOrderMsgPopupCls.myPopup2.VerticalOffset);
            WeiXinOrderMsgPopupCls.myPopup2.VerticalOffset = 0;
            WeiXinOrderMsgPopupCls.myPopup2.IsOpen = false;
            BasicsStaticInformationClass.DeletePop(WeiXinOrderMsgPopupCls.myPopup2);
        }

        /// <summary>
        /// After closing the popup, the action continues only if the current window's type is
        /// exactly MainWindow, not a subclass; its public parameterless SPFreesMouseDown is then
        /// invoked by reflection, and nothing happens if no such public method is found.
        /// </summary>
        private void quedingbtn_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            PopupIsOpenFalse();
            Window w = Global.GetCurrentWindow(true);
            if (w.GetType() == typeof(MainWindow))
            { 
                MethodInfo method = w.GetType().GetMethod("SPFreesMouseDown");
                if (method!= null) method.Invoke(w,null);
            }
        }
    }
}
