/*
 * Lists the parts of a package dish as clickable controls so the user can pick one to return, and
 * hands the picked MenuClass back through OnSuccessed. The constructor builds one control per list
 * item and stores the item in that control's Tag. The shared press handler reads the item back
 * from Tag, raises the event, sets DialogResult to true and closes the window. The close button
 * sets DialogResult to false without raising the event, so a caller that opened the window with
 * ShowDialog can tell a pick from a cancel.
 */
namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using PelvaVia.Catering.Models;
    using PelvaVia.Catering.WpfControls.PackageDishes;

    /// <summary>
    /// PackageDetailBackWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PackageDetailBackWindow : Window
    {
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="MenuClassList">菜品</param>
        public PackageDetailBackWindow(List<MenuClass> MenuClassList)
        {
            try
            {
                this.InitializeComponent();
                // The title is built from the first item's dishesname, so the list must hold at
                // least one entry. With an empty list the indexing throws here, and the catch
                // leaves the window with no dish controls.
                this.lblTitle.Content = string.Format(Application.Current.TryFindResource("str_Choosetoreturnvegetables").ToString(), MenuClassList[0].dishesname);
                packageDetailBackdishControl BackdishCtlMu;
                foreach (MenuClass dateMenu in MenuClassList)
                {
                    BackdishCtlMu = new packageDetailBackdishControl(dateMenu);
                    // Tag carries the MenuClass, so the shared handler can work out which item was
                    // chosen from the sender alone.
                    BackdishCtlMu.Tag = dateMenu;
                    BackdishCtlMu.Margin = new Thickness(0, 0, 0, 20);
                    // Mouse and touch presses are wired to the same handler, so either kind of
                    // input selects the item.
                    BackdishCtlMu.MouseLeftButtonDown += this.PackageDetailBackdishCtl_MouseLeftButtonUp;
                    BackdishCtlMu.TouchDown += this.PackageDetailBackdishCtl_MouseLeftButtonUp;
                    this.WPBackDish.Children.Add(BackdishCtlMu);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 回调委托
        /// </summary>
        /// <param name="Menucls">菜品信息</param>
        public delegate void OnSuccessHandler(MenuClass Menucls);

        /// <summary>
        /// 事件
        /// </summary>
        public event OnSuccessHandler OnSuccessed;

        /// <summary>
        /// 退菜
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">路由</param>
        private void PackageDetailBackdishCtl_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            try
            {
                packageDetailBackdishControl SendackageDetailBackdishControl = sender as packageDetailBackdishControl;
                if (SendackageDetailBackdishControl != null)
                {
                    this.OnSuccessed((MenuClass)SendackageDetailBackdishControl.Tag);
                    // Setting DialogResult only works on a window opened with ShowDialog.
                    // Otherwise it throws, the event has already fired, and the catch skips Close.
                    this.DialogResult = true;
                    this.Close();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 关闭窗口清理对象
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">路由</param>
        private void PackageDetailBackWindowName_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.WindowShowDialog.Children.Clear();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">路由</param>
        private void gdClse_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            try
            {
                this.DialogResult = false;
                this.Close();
            }
            catch (Exception)
            {
            }
        }
    }
}
