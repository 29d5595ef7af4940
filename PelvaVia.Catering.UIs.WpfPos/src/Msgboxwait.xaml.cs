/*
 * Shows a full-screen, dimmed message window that closes itself. A one-second DispatcherTimer
 * started in the constructor fires once; the tick handler then drops the title and content
 * controls, stops the timer and closes the window. Because the timer starts at construction rather
 * than at Show, the second is counted from when the object is built.
 */
using System;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.WpfControls;

namespace PelvaVia.Catering.UIs.WpfPos
{
    public partial class MsgBoxWait : Window
    {
        string MessageTitle;
        string MessageContent;
        /// <summary>
        /// Tick counter; it is reset to 0 as soon as it reaches 1.
        /// </summary>
        int times = 0;

        DispatcherTimer dTimer;
        public MsgBoxWait(string title, string content)
        {
            InitializeComponent();
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
            this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
            dTimer = new DispatcherTimer();
            dTimer.Tick += new EventHandler(dTimer_Tick);
            dTimer.Interval = new TimeSpan(0, 0, 1);
            dTimer.Start();
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            this.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
            this.Background.Opacity = 0.7;
            this.WindowStyle = System.Windows.WindowStyle.None;
            this.AllowsTransparency = true;
            this.WindowState = System.Windows.WindowState.Maximized;
            MessageTitle = title;
            MessageContent = content;
            this.Loaded += new System.Windows.RoutedEventHandler(MessageWindow_Loaded);
        }
        /// <summary>
        /// With the threshold at 1, the close happens on the very first tick, about one second
        /// after construction. WindowCloseFlushMemory stops and drops the timer, so no further
        /// ticks arrive.
        /// </summary>
        void dTimer_Tick(object sender, EventArgs e)
        {
            times++;
            if (times ==1)
            {
                times = 0;
                try
                {
                    WindowCloseFlushMemory();
                }
                catch (Exception)
                {

                }
                this.Close();
                try
                {
                    WindowCommon.FlushMemory();
                }
                catch (Exception)
                {

                }
            }
        }
        private void MessageWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.messageTitle.Content = MessageTitle;
            this.messageContent.Text = MessageContent;
        }
        /// <summary>
        /// Stops the timer before dropping the reference, so the closed window gets no more Tick
        /// calls.
        /// </summary>
        private void WindowCloseFlushMemory()
        {
            this.messageTitle = null;
            dTimer.Stop();
            dTimer = null;
            messageC = null;

        }
    }
}
