/*
 * Shows a full-screen, topmost modal picker that lists the given menus as radio buttons and
 * reports the chosen menu id. The buttons are built when the window loads, and each check stores
 * its menu id in MenuID. OK raises OnMenuChoosed with that id and the caller's objButton, then
 * closes with a true DialogResult. Cancel closes with false and raises nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using PelvaVia.Catering.UIs.WpfTerminal.Api;
using static PelvaVia.Catering.UIs.WpfTerminal.Api.getMenu;

namespace PelvaVia.Catering.UIs.WpfTerminal
{
    /// <summary>
    /// ChooseMenuWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ChooseMenuWindow : Window
    {
        /// <summary>
        /// Id of the checked radio button; it stays 0 when the menu list is null or empty, and OK
        /// then reports 0.
        /// </summary>
        private int MenuID = 0;
        public delegate void OnMenuChoosedHanlder(int menuid, object objButton);
        public event OnMenuChoosedHanlder OnMenuChoosed;
        /// <summary>
        /// Value from the caller, handed back unchanged alongside the chosen id.
        /// </summary>
        private object objButton;
        private string MessageTitle;
        private string MessageContent;
        private List<MenuListItem> menuList;
        public ChooseMenuWindow(List<MenuListItem> menuList, object objButton)
        {
            InitializeComponent();
            Topmost = true;
            initMW();
            this.menuList = menuList;
            this.objButton = objButton;
            this.MessageTitle = "选择菜谱";
            btnCancel.Click += new RoutedEventHandler(btnCancel_Click);
            btnOk.Click += new RoutedEventHandler(btnOk_Click);
            this.Loaded += new RoutedEventHandler(MessageWindow_Loaded);
        }
        void MessageWindow_Loaded(object sender, RoutedEventArgs e)
        {
            messageTitle.Content = MessageTitle;
            bindMemu();
        }
        void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // The event fires before DialogResult is set, so handlers run while the window is
            // still open; setting DialogResult requires the window to have been opened with
            // ShowDialog.
            if (OnMenuChoosed != null)
            {
                OnMenuChoosed(MenuID,objButton);
            }
            this.DialogResult = true;
            this.Close();
        }
        void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// Transparent, borderless, maximized host for the XAML content; WPF requires WindowStyle
        /// None whenever AllowsTransparency is true.
        /// </summary>
        void initMW()
        {
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            this.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
            this.Background.Opacity = 0;
            this.WindowStyle = System.Windows.WindowStyle.None;
            this.AllowsTransparency = true;
            this.WindowState = System.Windows.WindowState.Maximized;
        }

        private void bindMemu()
        {
            if (menuList != null && menuList.Count() > 0)
            {
                int i = 0;
                foreach (var d in menuList)
                {
                    RadioButton rb = new RadioButton();
                    // The handler is attached before IsChecked is set, so checking the first
                    // button fires rb_Checked and MenuID starts as the first menu's id; all
                    // buttons share one parent panel, so they form a single exclusive group.
                    rb.Checked += new RoutedEventHandler(rb_Checked);
                    rb.Content = d.menuname;
                    rb.Tag = d.menuid;
                    rb.Style = this.FindResource("RadioStyle") as Style;
                    if (i == 0)
                    {
                        rb.IsChecked = true;
                    }
                    menuWrap.Children.Add(rb);
                    i++;
                }
            }
        }

        void rb_Checked(object sender, RoutedEventArgs e)
        {
            if (sender != null && sender is RadioButton)
            {
                MenuID = Convert.ToInt32(((RadioButton)sender).Tag);
            }
        }
    }
}
