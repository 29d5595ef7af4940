/*
 * Tells the user that a WeChat refund failed. It logs that it opened when it is constructed and
 * closes when the acknowledge button is clicked or touched. It raises no events and sets no
 * DialogResult.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.WpfControls;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    /// <summary>
    /// MobilePayCancelFailed.xaml 的交互逻辑
    /// </summary>
    public partial class MobilePayCancelFailed : System.Windows.Window
    {
        public MobilePayCancelFailed()
        {
            this.InitializeComponent();
            this.ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            // Dims the background defined in XAML to 0.7 opacity.
            this.Background.Opacity = 0.7;
            this.BtnIKonw.Click += new System.Windows.RoutedEventHandler(this.BtnIKonw_Click);
            this.BtnIKonw.TouchDown += new EventHandler<TouchEventArgs>(this.BtnIKonw_Click);
            // The opening is logged from the constructor, so the entry is written even if the
            // window is never shown.
            this.WriteLog(Application.Current.TryFindResource("str_OpentheinterfaceandreminduserWeChatrefundfailed").ToString());
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnIKonw_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            this.Close();
        }

        /// <summary>
        /// Entries go under the refund-failure reminder title resource, with the given text as
        /// content.
        /// </summary>
        private void WriteLog(string content)
        {
            Api.WriteLog(Application.Current.TryFindResource("str_WeChatrefundfailurereminder").ToString(), content);
        }
    }
}
