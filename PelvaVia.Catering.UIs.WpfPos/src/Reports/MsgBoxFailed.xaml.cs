/*
 * A window opened with a start date that offers to re-push bills from that date. Pressing the
 * button sends one upload request through ABAccountService. When the result code is "0", it shows
 * MsgBoxSuccessed modally and then closes itself; otherwise it stays open.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PelvaVia.Catering.Service.ABAccount;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
    /// <summary>
    /// MsgBoxFailed.xaml 的交互逻辑
    /// </summary>
    public partial class MsgBoxFailed : Window
    {
        /// <summary>
        /// The start date is only stored here and is sent when the push button is pressed.
        /// </summary>
        public MsgBoxFailed(string startdate)
        {
            InitializeComponent();
            this.ResizeMode = ResizeMode.NoResize;
            // Stretches the window across the primary screen's width.
            this.Width = SystemParameters.PrimaryScreenWidth;
            startdates = startdate;
        }
        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgGx_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            this.Close();
        }
        /// <summary>
        /// 推送流水
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnName_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // Stays empty when no response comes back, so a null result never counts as
                // success.
                string code = "";
                //准备推送
               billQueryBToUpload input = new billQueryBToUpload();
                input.uploadtype = 2;//推送标识 1.上传作废账单  2.只上传没推送成功的
                input.isContinue = 1;//要上传的账单类型标记
                input.startdate = startdates;
                ApiModel res = new ABAccountService().GetBillToProperty(input, true);
                if (res != null)
                {
                    string msg = res.msg;
                    code = res.code;
                }
                // Any code other than "0" leaves this window open with no message; exceptions are
                // also ignored.
                if (code == "0")
                {
                    MsgBoxSuccessed tips = new MsgBoxSuccessed();
                    tips.ShowInTaskbar = false;//隐藏任务栏图标
                    // Setting Owner ties the tip window to this window while it is shown as a
                    // dialog.
                    tips.Owner = this;//父级窗口
                    tips.Background.Opacity = 0.7;//透明度

                    // ShowDialog blocks until the tip closes; only then is this window closed.
                    tips.ShowDialog();
                    this.Close();
                }
            }
            catch (Exception)
            {
            }
        }
        private string startdates = "";
    }
}
