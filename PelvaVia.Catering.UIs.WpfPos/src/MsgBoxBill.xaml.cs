/*
 * A full-screen, dimmed confirmation dialog that shows a title and message with OK and/or Cancel
 * buttons. The constructor styles the window, sizes the two button columns according to the chosen
 * button set, and stores the texts, which are copied into the labels only when the window has
 * loaded. OK and Cancel set DialogResult and close the window. The image handler records closeType
 * = 1 and closes instead. Every close path drops the control references, closes, and then calls
 * the shared FlushMemory helper.
 */
using PelvaVia.Catering.WpfControls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace PelvaVia.Catering.UIs.WpfPos
{
    /// <summary>
    /// MsgBoxBill.xaml 的交互逻辑
    /// </summary>
    public partial class MsgBoxBill : Window
    {
        private string MessageTitle;
        private string MessageContent;
        /// <summary>
        /// Stays 0 unless the image handler runs, so callers can tell that path apart from
        /// OK/Cancel, which leave it at 0.
        /// </summary>
        public int closeType = 0; //0:取消，1：关闭按钮关闭

        public MsgBoxBill(string title, string content, MsgBoxButton msgboxButton)
        {
            InitializeComponent();

            //显示信息
            this.ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
            // The brush is new and unfrozen, so its opacity can be changed; black at 0.7 gives a
            // 70% dark overlay.
            this.Background.Opacity = 0.7;
            // WindowStyle must be None before AllowsTransparency is true, or WPF throws when the
            // window is shown.
            this.WindowStyle = WindowStyle.None;
            this.AllowsTransparency = true;
            this.WindowState = WindowState.Maximized;

            if (msgboxButton == MsgBoxButton.OkAndCancel)
            {
                // Equal star weights split the row in half, 50/50.
                this.btnCancelCol.Width = new GridLength(50, GridUnitType.Star);
                this.btnOkCol.Width = new GridLength(50, GridUnitType.Star);
            }
            else if (msgboxButton == MsgBoxButton.OK)
            {
                // A 0 versus 100 star weight gives OK the full width and collapses Cancel.
                this.btnCancelCol.Width = new GridLength(0, GridUnitType.Star);
                this.btnOkCol.Width = new GridLength(100, GridUnitType.Star);
                // A top-only line, since the single button has no neighbour to divide from.
                this.btnOkBorder.BorderThickness = new Thickness(0, 1, 0, 0);
            }
            else
            {
                this.btnCancelCol.Width = new GridLength(100, GridUnitType.Star);
                this.btnOkCol.Width = new GridLength(0, GridUnitType.Star);
                this.btnCancelBorder.BorderThickness = new Thickness(0, 1, 0, 0);
            }

            this.MessageTitle = title;
            this.MessageContent = content;
            btnCancel.Click += new RoutedEventHandler(btnCancel_Click);
            // TouchEventArgs derives from RoutedEventArgs, so the same handler serves both touch
            // and click.
            btnCancel.TouchDown += new EventHandler<TouchEventArgs>(btnCancel_Click);
            btnOk.Click += new RoutedEventHandler(btnOk_Click);
            btnOk.TouchDown += new EventHandler<TouchEventArgs>(btnOk_Click);
            this.Loaded += new RoutedEventHandler(MessageWindow_Loaded);
        }

        /// <summary>
        /// Defaults to showing both buttons.
        /// </summary>
        public MsgBoxBill(string title, string content) :
            this(title, content, MsgBoxButton.OkAndCancel)
        {
        }

        /// <summary>
        /// 窗体加载
        /// </summary>
        private void MessageWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Filled on Loaded rather than in the constructor.
            this.messageTitle.Content = this.MessageTitle;
            this.messageContent.Text = this.MessageContent;
        }

        #region 按钮点击事件

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // The null check lets the handler be called directly with null.
            if (e != null)
            {
                e.Handled = true;
            }

            // Setting DialogResult is only valid for a window opened with ShowDialog; otherwise it
            // throws.
            this.DialogResult = true;

            try
            {
                WindowCloseFlushMemory();
            }
            catch (Exception ex)
            {
            }

            this.Close();

            PelvaVia.Catering.Commons.WindowCommon.FlushMemory();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            this.DialogResult = false;

            try
            {
                WindowCloseFlushMemory();
            }
            catch (Exception ex)
            {
            }

            this.Close();

            PelvaVia.Catering.Commons.WindowCommon.FlushMemory();
        }

        private void imgGx_MouseLeftButtonDown(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            // DialogResult is not set here; closeType is the signal for this path.
            this.closeType = 1;

            try
            {
                WindowCloseFlushMemory();
            }
            catch (Exception ex)
            {
            }

            this.Close();

            PelvaVia.Catering.Commons.WindowCommon.FlushMemory();
        }

        #endregion

        /// <summary>
        /// Nulls the fields that hold the named controls; the callers swallow any exception from it
        /// so that Close still runs.
        /// </summary>
        private void WindowCloseFlushMemory()
        {
            this.messageTitle = null;
            this.imgGx = null;
            this.messageContent = null;
            this.messageC = null;
        }
    }
}
