/*
 * Asks whether to cancel, or reverse, a mobile payment. Opening the window, OK and Cancel are each
 * logged under the confirmation-interface title resource. OK raises OnSuccessed(true) and Cancel
 * raises OnSuccessed(false), and each choice then closes the window. The answer reaches the caller
 * only through that event.
 */
using PelvaVia.Catering.Commons;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    /// <summary>
    /// 是否取消支付
    /// mobilpaycancel.xaml 的交互逻辑
    /// </summary>
    public partial class MobilPayCancel : System.Windows.Window
    {
        /// <summary>
        /// IsCancel is true when the user confirmed the reversal and false when they declined it.
        /// </summary>
        public delegate void OnSuccessHandler(bool IsCancel);

        public event MobilPayCancel.OnSuccessHandler OnSuccessed;

        public MobilPayCancel()
        {
            this.InitializeComponent();
            this.ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.btnCancel.Click += new System.Windows.RoutedEventHandler(this.BtnCancel_Click);
            this.btnCancel.TouchDown += new EventHandler<TouchEventArgs>(this.BtnCancel_Click);
            this.btnOk.Click += new System.Windows.RoutedEventHandler(this.BtnOk_Click);
            this.btnOk.TouchDown += new EventHandler<TouchEventArgs>(this.BtnOk_Click);
            this.Loaded += new System.Windows.RoutedEventHandler(this.MobilPayCancel_Loaded);
            // Dims the background defined in XAML to 0.7 opacity.
            this.Background.Opacity = 0.7;
            // The log entry for opening the window is written once, at construction.
            this.WriteLog(Application.Current.TryFindResource("str_OpenWindows").ToString());
        }
        private void MobilPayCancel_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        private void BtnOk_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // The choice is logged before subscribers are told, so the log order follows the
            // user's action.
            this.WriteLog(Application.Current.TryFindResource("str_ClickOKtoreverse").ToString());
            this.OnSuccessed(true);
            this.Close();
        }

        private void BtnCancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            this.WriteLog(Application.Current.TryFindResource("str_ClickCanceldonotreverse").ToString());
            this.OnSuccessed(false);
            this.Close();
        }

        /// <summary>
        /// Every entry from this window is filed under the same localized interface title, with the
        /// given text as its content.
        /// </summary>
        private void WriteLog(string content)
        {
            Api.WriteLog(Application.Current.TryFindResource("str_Paymentcancellationconfirmationinterface").ToString(), content);
        }
    }
}
