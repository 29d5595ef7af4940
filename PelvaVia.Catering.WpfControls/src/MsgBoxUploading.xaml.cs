// Moved here from 026 Reports/MsgBoxUploading so that the plug-in 002 (CustomizeKeys) reaches it too; its log line goes to WebUtils.WriteLog.
using System;
using System.Windows;

namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// 上传提示
    /// </summary>
    public partial class MsgBoxUploading : Window
    {
        /// <summary>
        /// imgGxBool decides whether the close image is shown; Hidden still reserves its layout
        /// space. The animation starts at once and is stopped by the Closed handler.
        /// </summary>
        public MsgBoxUploading(string messageTitle, string messageText,bool imgGxBool)
        {
            InitializeComponent();
            this.ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.messageTitle.Content = messageTitle;
            txtMsg.Text=messageText;
            if (imgGxBool)
            {
                imgGx.Visibility = Visibility.Visible;
            }
            else
            {
                imgGx.Visibility = Visibility.Hidden;
            }
            this.Closed += MsgBoxUploading_Closed;
            gifctl.AnimatedGIFControlLoaded(2);
            gifctl.StartAnimate();
        }

        /// <summary>
        /// Stops the animation when the window closes; if that throws, it retries through the
        /// window's Dispatcher, which runs the call on the thread that owns the control.
        /// </summary>
        private void MsgBoxUploading_Closed(object sender, EventArgs e)
        {
            try
            {
                gifctl.StopAnimate();
            }
            catch (Exception E)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    gifctl.StopAnimate();
                }));
            }
        }
        private void imgGx_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // Logging is wrapped so that a missing resource or a logger failure cannot stop
                // the window from closing.
                string oprInfo = Application.Current.TryFindResource("str_Refreshingpleasewait").ToString();
                PelvaVia.Catering.Commons.WebUtils.WriteLog(oprInfo, "：等待时点击了叉功能");
            }
            catch (Exception)
            {
                ;
            }
            // Close raises Closed, whose handler stops the animation a second time.
            gifctl.StopAnimate();
            this.Close();
        }
    }
}
