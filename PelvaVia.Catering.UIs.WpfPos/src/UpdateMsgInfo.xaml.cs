/*
 * Modal prompt that shows the offered version and its description and returns the user's choice
 * through DialogResult. Confirming broadcasts "updateexe" through CommonService and closes with
 * true; closing sets two UDP flags and closes with false. When upgradeMethod is 1, the close
 * control is hidden, so confirm is the only button left.
 */
using System;
using System.Windows;

using System.Windows.Controls;

using System.Diagnostics;

using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.PosInfos;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Service.Common;
using PelvaVia.Catering.Service.Operate;
using PelvaVia.Catering.UpdateHelper;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service;

namespace PelvaVia.Catering.UIs.WpfPos
{
    /// <summary>
    /// UpdateMsgInfo.xaml 的交互逻辑
    /// </summary>
    public partial class UpdateMsgInfo : Window
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="info">升级信息</param>
        public UpdateMsgInfo(AppUpdateInfo info)
        {
            InitializeComponent();
            ResizeMode = System.Windows.ResizeMode.NoResize;
            // The prompt spans the full width of the primary screen.
            this.Width = SystemParameters.PrimaryScreenWidth;
            if (info != null)
            {
                // The version label joins the localized resource text with UpdateZipVersion.
                BanBenContent.Content = Application.Current.TryFindResource("str_Newversionfound").ToString() + info.UpdateZipVersion;
            }
            TBupdateDescription.Text = info.UpdateDescription;
            // With upgradeMethod 1 the close control is collapsed, so the upgrade cannot be
            // dismissed here.
            if (info.upgradeMethod == 1)
            {
                clse.Visibility = Visibility.Collapsed;
            }

        }
        #region 窗体事件

        /// <summary>
        /// 确定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void queding_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                // Marking the event handled stops it from routing further.
                e.Handled = true;
            }
            try
            {
                // The broadcast goes out before DialogResult is set; if the window was not opened
                // with ShowDialog, setting DialogResult throws and the catch logs and closes.
                new CommonService().RequestSocketBroadcast("updateexe", false);
                //为了程序关闭时用于内存释放并且关闭程序
                DialogResult = true;
                // Clears the control references before closing.
                WindowCloseFlushMemory();
                Close();
                Commons.WindowCommon.FlushMemory();
            }
            catch (Exception ex)
            {
                SettleAccounts.Api.WriteLog("UpdateMsgInfo", ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                Close();
                Commons.WindowCommon.FlushMemory();
            }
        }
        /// <summary>
        /// 关闭升级
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void gdClse_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // Both UDP flags are set to true when the user dismisses the upgrade.
                getfromWindowFlagClass.UdpupdatePacksuccessFlag = true;//udp发送更新包成功升级返回开关
                getfromWindowFlagClass.UdpupdateexeFlag = true;//udp发送升级开关
                DialogResult = false;
                WindowCloseFlushMemory();
                Close();
            }
            catch (Exception ex)
            {
                SettleAccounts.Api.WriteLog("UpdateMsgInfo", ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                Close();
                Commons.WindowCommon.FlushMemory();
            }
        }

        #endregion
        #region 其他
        /// <summary>
        /// 窗体关闭时将内存释放
        /// </summary>
        void WindowCloseFlushMemory()
        {
            // Drops the window's references to its three named controls.
            BanBenContent = null;
            TBupdateDescription = null;
            clse = null;
        }
        #endregion
    }
}
