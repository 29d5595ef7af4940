/*
 * Full-screen settings window for shortcut keys: the constructor fixes the window maximized and
 * borderless and wires each button, and the handlers either open a modal child window owned by
 * this one or call the API directly. The restore-defaults button starts disabled and is enabled
 * only after the set-keys dialog has been opened. Results of saving or restoring appear as toasts
 * in stackPanel1, and closing the window resets a shared static open flag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using PelvaVia.Catering.UIs.WpfPos.CustomizeKeys.CKUserControls;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;

namespace PelvaVia.Catering.UIs.WpfPos.CustomizeKeys
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    /// CKMainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CKMainWindow : Window
    {
        public CKMainWindow()
        {
            InitializeComponent();
            // With resizing off, no border and the Maximized state, the window covers the screen;
            // the StateChanged handler keeps it that way.
            this.ResizeMode = ResizeMode.NoResize;
            //窗体宽，等于你的窗体宽（默认宽）
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.WindowStyle = WindowStyle.None;
            this.AllowsTransparency = true;
            this.WindowState = WindowState.Maximized;
            this.btnViewDefaultKeys.Click += new RoutedEventHandler(btnViewDefaultKeys_Click);
            this.btnSetCustomizeKeys.Click += new RoutedEventHandler(btnSetCustomizeKeys_Click);
            this.btnRecoverDefaultKeys.Click += new RoutedEventHandler(btnRecoverDefaultKeys_Click);
            this.btnPlaceOrderSetReturn.Click += new RoutedEventHandler(btnPlaceOrderSetReturn_Click);
            this.navigation1.DefaultCheckedIndex = 0;
            // The back image closes the window when the left button is released over it, through
            // the handler named for button down.
            this.imgBack.MouseLeftButtonUp += new MouseButtonEventHandler(imgBack_MouseLeftButtonDown);
            this.imgBack.MouseEnter += new MouseEventHandler(imgBack_MouseEnter);
            this.imgBack.MouseLeave += new MouseEventHandler(imgBack_MouseLeave);
            this.Closed += new EventHandler(CKMainWindow_Closed);
            // Restoring defaults stays unavailable until the user has opened the set-keys dialog
            // at least once in this window.
            this.btnRecoverDefaultKeys.IsEnabled = false;
            this.StateChanged += new EventHandler(CKMainWindow_StateChanged);
        }

        void btnPlaceOrderSetReturn_Click(object sender, RoutedEventArgs e)
        {
            // Any exception while opening the dialog or showing the toast is swallowed, so a
            // failure leaves no message and the window stays as it was.
            try
            {
                placeOrderSetWindow wind = new placeOrderSetWindow();
                wind.Owner = this;
                wind.Background.Opacity = 0.7;
                wind.ShowInTaskbar = false;
                // ShowDialog blocks until the dialog closes; the success toast appears only when
                // it returns true.
                bool saved = (bool)wind.ShowDialog();
                if (saved)
                {
                    Toast.makeText(this.stackPanel1, Application.Current.TryFindResource("str_Successfullymodified").ToString()).show();
                    wind = null;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 最大化和最小化事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CKMainWindow_StateChanged(object sender, EventArgs e)
        {
            // Every state change other than minimizing forces Maximized again, so restoring from
            // the taskbar returns to full screen and the Normal state never sticks.
            if (this.WindowState != WindowState.Minimized)
            {
                this.WindowState = WindowState.Maximized;
            }
        }

        private void CKMainWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (this.WindowState != WindowState.Minimized)
            {
                this.WindowState = WindowState.Maximized;
            }
        }
        void CKMainWindow_Closed(object sender, EventArgs e)
        {
            // Resets the shared static flag once this window has closed.
            PelvaVia.Catering.Models.Returns.getfromWindowFlagClass.ISOPENEDCKW = false;
        }

        void btnRecoverDefaultKeys_Click(object sender, RoutedEventArgs e)
        {
            string result;
            // On success the API's text is replaced by a localized confirmation; on failure
            // whatever message the API put in result is shown unchanged.
            if (Api.DeleteUserQuickkeys(out result))
            {
                result = Application.Current.TryFindResource("str_Theoperationwassuccessfulandhasbeenrestoredtothedefaultshortcut").ToString();       
            }
            Toast.makeText(this.stackPanel1, result).show();
        }

        void imgBack_MouseLeave(object sender, MouseEventArgs e)
        {
            imgBack.Source = new BitmapImage(new Uri(@"/PelvaVia.Catering.Images;component/CKUserControls/back.png",UriKind.Relative));
        }

        void imgBack_MouseEnter(object sender, MouseEventArgs e)
        {
            imgBack.Source = new BitmapImage(new Uri(@"/PelvaVia.Catering.Images;component/CKUserControls/back-on.png", UriKind.Relative));
        }

        void imgBack_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            imgBack.Source = new BitmapImage(new Uri(@"/PelvaVia.Catering.Images;component/CKUserControls/back.png", UriKind.Relative));
        }

        /// <summary>
        /// 返回按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void imgBack_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 设置快捷键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnSetCustomizeKeys_Click(object sender, RoutedEventArgs e)
        {
            // Opening the set dialog enables restoring defaults, and nothing in this window
            // disables it again.
            this.btnRecoverDefaultKeys.IsEnabled = true;
            CKSetWindow window = new CKSetWindow();
            // 指定父窗体
            window.Owner = this;
            // 子窗体任务栏中的显示与隐藏 
            window.ShowInTaskbar = false;
            // Modal and owned by this window, so it stays on top and this window waits until it
            // closes.
            window.ShowDialog();
        }

        /// <summary>
        /// 查看默认快捷键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnViewDefaultKeys_Click(object sender, RoutedEventArgs e)
        {
            // Read-only view of the default keys, opened modally without a taskbar entry like the
            // set dialog.
            CKDefaultKeysWindow window = new CKDefaultKeysWindow();
            // 指定父窗体
            window.Owner = this;
            // 子窗体任务栏中的显示与隐藏 
            window.ShowInTaskbar = false;
            window.ShowDialog();
        }

       
    }
}
