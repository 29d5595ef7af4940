/*
 * Shows a short message bar across the primary screen width, using one shared Popup that the first
 * Show call builds and later calls reuse. Show stores the source window, creates the instance if
 * needed, replaces the text, opens the popup and restarts a five-second DispatcherTimer. When the
 * timer ticks, or when the control's gdClse grid gets a mouse or touch press, the same close
 * handler runs. It stops the timer and hides the popup but keeps it for reuse. The instance, the
 * source window and the timer are static, so every caller shares one popup.
 */
using System;
using System.Windows.Threading;
using System.Timers;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;

namespace PelvaVia.Catering.UIs.WpfPos
{
    /// <summary>
    /// 消息弹出
    /// </summary>
    public class MsgPopupClass
    {
        /// <summary>
        /// 类对象
        /// </summary>
        private static MsgPopupClass MsgPopup;

        /// <summary>
        /// popup对象
        /// </summary>
        public System.Windows.Controls.Primitives.Popup myPopup;

        /// <summary>
        /// 消息显示控件
        /// </summary>
        private MessageControl MessageCtl;

        /// <summary>
        /// 来自哪个窗口
        /// </summary>
        private static System.Windows.Window WindowFrom;

        private static DispatcherTimer dTimer;

        public static void Show(System.Windows.Window windowFrom, string msgString)
        {
            // The window is stored before the instance is created because the MessageControl
            // constructor receives it. On later calls the existing control keeps the window passed
            // the first time.
            WindowFrom = windowFrom;
            if (MsgPopup == null)
            {
                MsgPopup = new MsgPopupClass();
                MsgPopup.createTakeOutFoodPopupClass(msgString);
            }
            MsgPopup.MessageCtl.txtMsgs.Text = msgString;
            MsgPopup.MessageCtl.Width =System.Windows.SystemParameters.PrimaryScreenWidth;
            MsgPopup.myPopup.IsOpen = true;
            // Stopping before starting resets the countdown. A second message shown three seconds
            // after the first stays up a full five seconds, not the remaining two.
            dTimer.Stop();
            dTimer.Start();
        }

        private MsgPopupClass() { 
            
        }

        /// <summary>
        /// 创建 
        /// </summary>
        private void createTakeOutFoodPopupClass(string msg)
        {
            MessageCtl = new MessageControl(WindowFrom,msg);
            //定时器5秒自动关闭
            dTimer = new System.Windows.Threading.DispatcherTimer();
            dTimer.Tick += dTimer_Tick;
            dTimer.Interval = new TimeSpan(0, 0, 0, 5);
            dTimer.Start();
            // gdClse is looked up by name inside the MessageControl, and mouse and touch presses
            // on it share one close handler.
            System.Windows.Controls.Grid GrdClose = MessageCtl.FindName("gdClse") as System.Windows.Controls.Grid;
            GrdClose.MouseLeftButtonDown += gdClse_MouseDown;
            GrdClose.TouchDown += gdClse_MouseDown;

            myPopup = new System.Windows.Controls.Primitives.Popup();
            myPopup.AllowsTransparency = true;
            myPopup.StaysOpen = true;
            myPopup.Child = MessageCtl;
            myPopup.HorizontalOffset = 0;
            myPopup.VerticalOffset = 0;
            myPopup.IsOpen = true;

        }

        private void dTimer_Tick(object sender, EventArgs e)
        {
            // Null arguments mark a close driven by the timer, so the handler skips setting
            // Handled.
            gdClse_MouseDown(null, null);
        }

        private void gdClse_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            if(e!=null)
                e.Handled=true;

            dTimer.Stop();
            myPopup.IsOpen = false;
        }
    }
}
