/*
 * A full-screen, almost invisible overlay window that hosts a "more" menu. A mouse-up anywhere on
 * the window closes it while isCloseWindow is set. Each menu item is a named WrapPanel, and Click
 * dispatches on that name to one of three actions: a background data refresh, a local settings
 * dialog, or the help file.
 */
using PelvaVia.Catering.UIs.WpfPos.OpenTable;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Timers;
using Timer = System.Timers.Timer;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;

using System.Windows.Media.Animation;

using System.Threading.Tasks;
using Common = PelvaVia.Catering.Service.Common.CommonService;
using System.Threading;
using System.Windows.Threading;
using System.Diagnostics;

namespace PelvaVia.Catering.UIs.WpfPos.Menu
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    /// MenuMore.xaml 的交互逻辑
    /// </summary>
    public partial class MenuMore : Window
    {
        private bool isCloseWindow = true;

        PelvaVia.Catering.Service.Common.CommonService commonService = new PelvaVia.Catering.Service.Common.CommonService();

        public MenuMore()
        {
            InitializeComponent();
            ResizeMode = ResizeMode.NoResize;
            #region 宽与高
            // The near-zero but non-null background opacity keeps the window hit-testable, so
            // clicks on empty areas reach Window_MouseUp.
            Width = SystemParameters.PrimaryScreenWidth;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            #endregion
            Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
            Background.Opacity = 0.01;
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
            WindowState = System.Windows.WindowState.Maximized;
        }


        private void Window_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                // Marking the event handled stops it from bubbling on to other handlers.
                e.Handled = true;
            }
           
            if(isCloseWindow==true)
            {
                this.Close();
                return;
            }

            isCloseWindow = true;
           
        }
        private void Click(object sender, RoutedEventArgs e)
        {
            try
            {
                isCloseWindow = true;

                // A sender that is not a WrapPanel makes this a null dereference, which the catch
                // below logs.
                string name = (sender as WrapPanel).Name;
                switch (name)
                {
                   
                    case "ShuJu"://数据更新
                        // The refresh runs on a thread-pool task, so the menu neither waits for it
                        // nor sees its failures.
                        Task.Factory.StartNew(() =>
                        {
                            BasicsStaticInformationClass.GetNewData(null);
                        });
                        break;
                    case "bak":   //本机设置
                        SetDatabaseWindow page = new SetDatabaseWindow();
                        // The dialog takes this window's owner because this window is closed
                        // before the dialog is shown.
                        page.Owner = this.Owner;
                        page.ShowInTaskbar = false;
                        page.Background.Opacity = 0.7;
                        this.Close();
                        page.ShowDialog();
                        break;
                    case "doc":  //帮助文件    
                        // Process.Start opens the .chm help file with its associated viewer.
                        Process.Start(AppDomain.CurrentDomain.BaseDirectory + "/Help/餐行健-示例版餐饮管理软件使用说明书.chm");
                        break;
                }
            
               
               
            }
            catch (Exception xe)
            {
                // Errors are only logged, not rethrown, so a failed click leaves the window as it
                // was.
                Api.WriteLog("更多菜单点击事件", "Click出错:" + xe.Source + xe.InnerException + xe.Message + xe.StackTrace);
                return;
            }
        }
    }
}
