/*
 * Shows a small settings menu above a button, inside a Popup built entirely in code. The one
 * shared instance comes from getInstance; each Show call closes the previous popup, stores the
 * caller's callback, builds a new Popup on the target button and adds it to the given grid.
 * Clicking or touching an item marks the event handled and calls the callback with the item index:
 * 0 change password, 1 shortcut keys, 2 after-order interface setting. The third item is created
 * only when Public.OgnMudule contains "1". Label styles are looked up through this Window, which
 * falls back to application resources.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls
{
    public class PopupMenu : Window
    {
        /// <summary>
        /// 单例
        /// </summary>
        private static PopupMenu instance = new PopupMenu();

        /// <summary>
        /// 菜单项点击事件 0 修改登录密码 1 设置快捷键
        /// </summary>
        public delegate void PopupMenuItemClickEventHandler(int menuItemIndex);
        /// <summary>
        /// Holds only the latest Show caller's callback; Show assigns it with =, so an earlier
        /// handler is replaced rather than added to.
        /// </summary>
        public event PopupMenuItemClickEventHandler PopupMenuItemClick;

        /// <summary>
        /// Static, so they refer to the labels of the menu built most recently.
        /// </summary>
        private static Label lbChangePassword;
        private static Label lbSetQuickKeys;

        /// <summary>
        /// Null until the first Show; after that, the Popup built most recently.
        /// </summary>
        private Popup pop;   // 弹出框

        /// <summary>
        /// 私有化构造函数
        /// </summary>
        private PopupMenu()
        {
        }

        /// <summary>
        /// 获取单例对象
        /// </summary>
        /// <returns></returns>
        public static PopupMenu getInstance()
        {
            return instance;
        }

        /// <summary>
        /// 显示菜单方法
        /// </summary>
        public void Show(Grid layoutRoot, Button targetButton, PopupMenuItemClickEventHandler popupMenuItemClick)
        {
            // Closing the previous popup first keeps two menus from being open at the same time.
            if (this.pop != null)//pop初始化时为null
            {
                this.pop.IsOpen = false;
            }
            this.PopupMenuItemClick = popupMenuItemClick;   //为菜单选项绑定事件
            // A new popup with new labels and handlers is built and added to layoutRoot on each
            // call.
            CreatePopupMenu(layoutRoot, targetButton);
            this.pop.IsOpen = true;
        }

        /// <summary>
        /// 创建一个弹出菜单
        /// </summary>
        /// <param name="layoutRoot"></param>
        /// <param name="targetButton"></param>
        private void CreatePopupMenu(Grid layoutRoot, Button targetButton)
        {
            //放选项和菜单背景的底板
            var g = new Grid();
            // Row 0 is 15 pixels high and holds the arrow; row 1 takes the remaining star height
            // for the bordered item list, and the fixed width of 150 sets the menu width.
            RowDefinition rowMenu = new RowDefinition();
            rowMenu.Height = new GridLength(15);
            g.RowDefinitions.Add(rowMenu);
            RowDefinition rowMenuItems = new RowDefinition();
            g.RowDefinitions.Add(rowMenuItems);
            g.Width = 150;
            this.pop = new Popup();
            this.pop.PlacementTarget = targetButton;
            this.pop.AllowsTransparency = true;
            // Top placement puts the menu above the target button; StaysOpen = false, set further
            // down, makes it close when the user clicks outside it.
            this.pop.Placement = PlacementMode.Top;
            this.pop.PopupAnimation = PopupAnimation.Slide;
            //菜单边框
            Border MenuItemBuilder = new Border();
            MenuItemBuilder.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));
            MenuItemBuilder.BorderThickness = new Thickness(1);
            MenuItemBuilder.Background = new SolidColorBrush(Colors.White);
            MenuItemBuilder.VerticalAlignment = VerticalAlignment.Top;
            //创建各个选项
            var p = new Grid();
            p.VerticalAlignment = VerticalAlignment.Top;
            p.Background = new SolidColorBrush(Colors.White);
            p.Margin = new Thickness(12, 4, 12, 0);
            RowDefinition rowChangePassword = new RowDefinition();
            // Each item row is 50 pixels high, so the item list is 100 pixels tall with two items
            // and 150 with three, below a 4-pixel top margin.
            rowChangePassword.Height = new GridLength(50);
            p.RowDefinitions.Add(rowChangePassword);
            RowDefinition rowSetQuickKeys = new RowDefinition();
            rowSetQuickKeys.Height = new GridLength(50);
            p.RowDefinitions.Add(rowSetQuickKeys);

            //修改密码
            lbChangePassword = new Label();
            lbChangePassword.Name = "lbChangePassword";
            lbChangePassword.Content = Application.Current.TryFindResource("str_Changeuserpassword").ToString();
            // FindResource throws if billAccountsLabel is not found through this Window or the
            // application, unlike the TryFindResource lookups used for the texts.
            lbChangePassword.Style = this.FindResource("billAccountsLabel") as Style;
            lbChangePassword.MouseLeftButtonDown += lbChangePassword_MouseLeftButtonDown;
            // Mouse and touch share one handler because it takes RoutedEventArgs, which both event
            // argument types derive from.
            lbChangePassword.TouchDown += this.lbChangePassword_MouseLeftButtonDown;

            //自定义键盘
            lbSetQuickKeys = new Label();
            lbSetQuickKeys.Content = Application.Current.TryFindResource("str_Customkeyboardshortcuts").ToString();
            lbSetQuickKeys.Style = this.FindResource("billAccountsLabel") as Style;
            lbSetQuickKeys.MouseLeftButtonDown += lbSetQuickKeys_MouseLeftButtonDown;
            lbSetQuickKeys.TouchDown += this.lbSetQuickKeys_MouseLeftButtonDown;
            p.Children.Add(lbChangePassword);
            p.Children.Add(lbSetQuickKeys);
            Grid.SetRow(lbChangePassword, 0);
            Grid.SetRow(lbSetQuickKeys, 1);


            // When OgnMudule does not contain "1" the menu keeps only the two entries above.
            if (PelvaVia.Catering.Commons.Public.OgnMudule.Contains("1"))
            {
                //助手默认设置
                Label lbPlaceOrderSet = new Label();
                lbPlaceOrderSet.Content = Application.Current.TryFindResource("str_Afterorderreturntointerfacesetting").ToString();
                lbPlaceOrderSet.Style = this.FindResource("billAccountsLabel") as Style;
                lbPlaceOrderSet.BorderThickness = new Thickness(0);
                lbPlaceOrderSet.MouseLeftButtonDown += PlaceOrderSet_MouseLeftButtonUp;
                lbPlaceOrderSet.TouchDown += this.PlaceOrderSet_MouseLeftButtonUp;
                p.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(50) });
                p.Children.Add(lbPlaceOrderSet);
                Grid.SetRow(lbPlaceOrderSet, 3);
            }
            MenuItemBuilder.Child = p;
            g.Children.Add(MenuItemBuilder);
            Grid.SetRow(MenuItemBuilder, 1);
            //箭头
            Path myPath = new Path();
            StreamGeometry pathStreamGeometry = new StreamGeometry();
            using (StreamGeometryContext geometryContext = pathStreamGeometry.Open())
            {
                // The figure runs from 0,0 to 3,-3 to 6,0, an upward-pointing caret; it is filled
                // white, stroked in the border grey and stretched to fill its 15-pixel height.
                geometryContext.BeginFigure(new Point(0, 0), true, false);
                geometryContext.LineTo(new Point(3, -3), true, false);
                geometryContext.LineTo(new Point(6, 0), true, false);
            }
            myPath.Data = pathStreamGeometry;
            myPath.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
            myPath.Stretch = Stretch.Fill;
            myPath.Stroke = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dddddd"));
            myPath.HorizontalAlignment = HorizontalAlignment.Left;
            // The left margin of 17 and right margin of 113 keep the arrow in the leftmost part of
            // the 150-wide grid.
            myPath.Margin = new Thickness(17, 0, 113, -4);
            myPath.Height = 15;
            g.Children.Add(myPath);
            Grid.SetRow(myPath, 0);
            this.pop.Child = g;
            layoutRoot.Children.Add(this.pop);
            this.pop.StaysOpen = false;
            this.pop.IsOpen = true;
        }

        private void PlaceOrderSet_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            if (this.PopupMenuItemClick != null)
            {
                // Index 2 goes to the Show caller's callback; nothing is called when Show was
                // given no callback.
                this.PopupMenuItemClick(2);
            }
        }

        private void lbSetQuickKeys_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            // Like the other items this marks the event handled, so it stops routing to
            // parent elements.
            if (e != null)
            {
                e.Handled = true;
            }
            if (this.PopupMenuItemClick != null)
            {
                // Index 1 tells the callback the shortcut key item was chosen.
                this.PopupMenuItemClick(1);
            }
        }

        private void lbChangePassword_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            if (this.PopupMenuItemClick != null)
            {
                // Index 0 tells the callback the change password item was chosen.
                this.PopupMenuItemClick(0);
            }
        }
    }
}
