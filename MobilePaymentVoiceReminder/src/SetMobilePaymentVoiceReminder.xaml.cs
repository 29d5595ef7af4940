/*
 * Full-screen dialog with a dimmed backdrop for turning the mobile payment voice reminder on or
 * off and choosing one of two voice types. The switch image and the visibility of the radio panel
 * are kept in step with IsOpenBool by the two image helpers. Both buttons report through onSuccess
 * first and then set DialogResult, which the caller relies on.
 */
using System;
using PelvaVia.Catering.Models;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PelvaVia.Catering.Commons;

namespace MobilePaymentVoiceReminder
{
    /// <summary>
    /// 移动支付语音提醒设置
    /// </summary>
    public partial class SetMobilePaymentVoiceReminder : Window
    {
        public delegate void OnSuccess(bool IsOpenBool, int VoiceType);
        public event OnSuccess onSuccess;

        private bool IsOpenBool;
        private int VoiceType;

        public SetMobilePaymentVoiceReminder(bool IsOpenBoolTmp, int VoiceTypeTmp)
        {
            InitializeComponent();
            this.ResizeMode = ResizeMode.NoResize;
            // Combined with the maximized, borderless, transparent settings below, this makes the
            // window an overlay that covers the owner with black at 0.7 opacity.
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
            this.Background.Opacity = 0.7;
            // WPF requires WindowStyle.None whenever AllowsTransparency is true, so this
            // assignment has to stay before the window is shown.
            this.WindowStyle = WindowStyle.None;
            this.AllowsTransparency = true;
            this.WindowState = WindowState.Maximized;
            this.ShowInTaskbar = false;
            IsOpenBool = IsOpenBoolTmp;
            VoiceType = VoiceTypeTmp;
            if (IsOpenBool)
            {
                imgOnOrOffTrue();
            }
            else
            {
                imgOnOrOfffalse();
            }
            // Any stored value other than 0 selects rdb1, so a stored 5 comes back as 1 after OK.
            if (VoiceType == 0)
            {
                rdb0.IsChecked = true;
            }
            else
            {
                rdb1.IsChecked = true;
            }
            btnCancel.Click += new RoutedEventHandler(BtnCancel_Click);
            btnOK.Click += new RoutedEventHandler(BtnOK_Click);
        }
        /// <summary>
        /// Hidden, unlike Collapsed, keeps the radio panel's layout space, so the dialog does not
        /// change size when the switch toggles.
        /// </summary>
        private void imgOnOrOfffalse()
        {
            spRdb.Visibility = Visibility.Hidden;
            imgOnOrOff.Source = new BitmapImage(new System.Uri("/PelvaVia.Catering.Images;component/TakeOutFood/off.png", System.UriKind.Relative));
            IsOpenBool = false;
        }
        private void imgOnOrOffTrue()
        {
            spRdb.Visibility = Visibility.Visible;
            imgOnOrOff.Source = new BitmapImage(new System.Uri("/PelvaVia.Catering.Images;component/TakeOutFood/on.png", System.UriKind.Relative));
            IsOpenBool = true;
        }
        /// <summary>
        /// Clears the main grid's children when the window is unloaded.
        /// </summary>
        private void SetMobilePaymentVoiceReminderName_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                gdmain.Children.Clear();
            }
            catch (Exception ex)
            {
            }
        }

        #region Ⅱ取消
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Reports (false, 0) whatever the switch and radios show.
            onSuccess(false, 0);
            base.DialogResult = false;
            base.Close();
        }
        #endregion

        #region Ⅰ确定
        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // The voice type is 0 when rdb0 is checked and 1 otherwise. It is reported even
                // when the reminder is off, because hiding the radios keeps their selection, so
                // off with rdb1 checked reports (false, 1).
                onSuccess(IsOpenBool, rdb0.IsChecked == true ? 0 : 1);
                base.DialogResult = true;
                base.Close();
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        #region 开关点击
        /// <summary>
        /// Each click flips IsOpenBool through the matching helper, which also swaps the image and
        /// shows or hides the radios.
        /// </summary>
        private void ImgOnOrOff_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            if (!IsOpenBool)
            {
                imgOnOrOffTrue();
            }
            else
            {
                imgOnOrOfffalse();
            }
        }
        #endregion
    }
}
