/*
 * Shows a full-screen, dimmed modal prompt whose only output is its dialog result: Queding_Click
 * closes it with true and Quxiao_Click closes it with false. EndDayWindow opens it after a "3006"
 * closing response and sends the closing request again only when ShowDialog returns true.
 */
using PelvaVia.Catering.Models.Requests;
using System;
using System.Windows;

namespace DayEnd
{
    /// <summary>
    /// DayEndMsg.xaml
    /// </summary>
    public partial class DayEndMsg : Window
    {
        #region 属性

        private string codeTmp = "0";
        private logisticsdayendClass logisticsdayendCls;

        #endregion

        #region 构造 DayEndMsg
        public DayEndMsg(string codeTmp, logisticsdayendClass logisticsdayendCls)
        {
            InitializeComponent();

            // AllowsTransparency is set together with WindowStyle None before the window is shown.
            // WPF rejects a transparent window that has any other style or is already visible.
            this.ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // An opaque black brush is created and then dimmed to 0.7 opacity, which gives the
            // darkened overlay.
            this.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#000000"));
            this.Background.Opacity = 0.7;
            this.WindowStyle = System.Windows.WindowStyle.None;
            this.AllowsTransparency = true;
            this.WindowState = WindowState.Maximized;
            this.ShowInTaskbar = false;

            this.codeTmp = codeTmp;
            this.logisticsdayendCls = logisticsdayendCls;
        }

        #endregion

        #region 页面卸载 DayEndWin_Unloaded

        private void DayEndWin_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Stops the GIF animation before gdMain's children are removed.
                this.Dispatcher.Invoke((Action)(() =>
                {
                    GifEndDay.StopAnimate();//gif动画关闭
                }));
                gdMain.Children.Clear();
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        #region 取消 Quxiao_Click

        /// <summary>
        /// 取消
        /// </summary>
        private void Quxiao_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            try
            {
                // Setting DialogResult on a window opened with ShowDialog makes ShowDialog return
                // false to EndDayWindow, which then closes itself.
                this.DialogResult = false;
                this.Close();
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        #region 确定 Queding_Click

        /// <summary>
        /// 确定
        /// </summary>
        private void Queding_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            try
            {
                // A true result tells EndDayWindow to repeat the closing request.
                this.DialogResult = true;
                this.Close();
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

    }
}
