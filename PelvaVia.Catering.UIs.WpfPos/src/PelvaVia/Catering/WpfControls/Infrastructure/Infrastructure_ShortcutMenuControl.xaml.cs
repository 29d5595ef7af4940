/*
 * Builds a shortcut navigation strip for the point-of-sale windows and handles clicks on it. The
 * strip holds a logo, one icon-and-caption item for each entry in Public.OneNavList, and an extra
 * "more" item when Public.MoreNavList has entries. Init rebuilds it in a fixed order: logo, items,
 * the highlight for the item matching ShortcutMenu.CurrentShortcutMenuWindow, then visibility from
 * module, plugin and privilege settings. Every step finds items in navList by the string form of
 * their Tag. A click lets the ChangeMenu callback veto the move, runs the checks the target needs,
 * opens the target window and closes the window that hosts this control.
 */
using SimpleReminder = PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos;
using PelvaVia.Catering.UIs.WpfPos._Control.Infrastructure;
using PelvaVia.Catering.UIs.WpfPos.Handover;
using PelvaVia.Catering.UIs.WpfPos.member;
using PelvaVia.Catering.UIs.WpfPos.Menu;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
using PelvaVia.Catering.UIs.WpfPos.Reports;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.TakeOutOnlineRetailers;
using PelvaVia.Catering.UIs.WpfPos.UserOper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows;
using ShortcutMenu = PelvaVia.Catering.UIs.WpfPos._AppCode.ShortcutMenu;

namespace PelvaVia.Catering.WpfControls.Infrastructure
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    using MsgBox = PelvaVia.Catering.UIs.WpfPos.MsgBox;
    /// <summary>
    /// ShortcutMenuControl.xaml 的交互逻辑
    /// </summary>
    public partial class ShortcutMenuControl : UserControl
    {
        /// <summary>
        /// 菜单变化事件
        /// </summary>
        /// <returns></returns>
        public delegate bool _ChangeMenu();
        /// <summary>
        /// 菜单变化事件
        /// </summary>
        public _ChangeMenu ChangeMenu;

        /// <summary>
        /// 中餐开台选中色
        /// </summary>
        Color color8a8a92 = (Color)ColorConverter.ConvertFromString("#8a8a92");
        /// <summary>
        /// 中餐开台正常色 
        /// </summary>
        Color color09bb05 = (Color)ColorConverter.ConvertFromString("#09bb05");

        /// <summary>
        /// 导航列表
        /// </summary>
        List<StackPanel> navList = new List<StackPanel>();

        /// <summary>
        /// 快捷菜控件
        /// </summary>
        public ShortcutMenuControl()
        {
            InitializeComponent();

            // Init runs at construction, so the strip is filled from the Public settings as they
            // stand when the control is created. Calling Init again refreshes it.
            Init();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            // Both collections are cleared first so that a repeated Init call rebuilds the strip
            // instead of adding a second copy of every item.
            navList.Clear();
            wp.Children.Clear();

            // The logo is added before the items, so it is always the first child of wp and sits
            // above or before the navigation items.
            InitLogo();

            InitIcon();

            // InitIconOn and InitIconVisible search navList, so they must run after InitIcon has
            // filled it. Otherwise they find nothing and change nothing.
            InitIconOn();

            InitIconVisible();

            // Forces a layout pass so that item sizes and positions already reflect the new
            // children and visibility before the control is next rendered.
            wp.UpdateLayout();
        }

        /// <summary>
        /// 初始化图标
        /// </summary>
        void InitIcon()
        {
            // Only the first navigation item gets the larger top margin (20 rather than 10), which
            // leaves extra space between the logo and the item list.
            var isOne = true;
            foreach (var tag in Public.OneNavList)
            {
                StackPanel sp = new StackPanel();
                // The Tag is the item's identity everywhere else. Lookups compare Tag.ToString()
                // with "1", "2" and so on, and Click parses it back to an int to log the caption.
                sp.Tag = tag;
                // Mouse and touch both go to the same Click handler, which marks the event handled
                // so that one press is not processed further up the tree.
                sp.MouseLeftButtonDown += Click;
                sp.TouchDown += Click;
                if (isOne)
                {
                    sp.Margin = new Thickness(0, 20, 0, 0);
                    isOne = false;
                }
                else
                {
                    sp.Margin = new Thickness(0, 10, 0, 0);
                }

                // Child order matters: the Image must be child 0 and the TextBlock child 1,
                // because InitIconOn and Click read them back with Children[0] and Children[1].
                Image image = new Image();
                image.Name = "image_" + tag;
                image.Source = GetImageSource(tag);
                sp.Children.Add(image);

                TextBlock tb = new TextBlock();
                tb.Name = "textBlock_" + tag;
                tb.TextWrapping = TextWrapping.Wrap;
                tb.TextTrimming = TextTrimming.CharacterEllipsis;
                tb.TextAlignment = TextAlignment.Center;
                // A caption wider than 65 units wraps, and the fixed height of 20 then cuts it to
                // one visible line ending in an ellipsis.
                tb.MaxWidth = 65;
                tb.Height = 20;
                // Every item starts in the grey colour. InitIconOn later switches only the current
                // window's item to the green colour color09bb05.
                tb.Foreground = new SolidColorBrush(color8a8a92);
                // GetName returns "-" for a tag outside 0 to 11, so an unknown entry in OneNavList
                // still produces an item with a placeholder caption.
                tb.Text = GetName(tag);
                tb.FontSize = 15;
                tb.Margin = new Thickness(0, 0, 0, 0);
                tb.VerticalAlignment = VerticalAlignment.Center;
                sp.Children.Add(tb);

                // navList holds only navigation items and never the logo, so a search by tag
                // cannot match the logo image.
                navList.Add(sp);

                wp.Children.Add(sp);
            }

            // The "more" entry is only added when there is at least one extra menu item to show
            // behind it. With an empty MoreNavList the strip ends at the last OneNavList item.
            if (Public.MoreNavList.Count > 0)
            {
                StackPanel spMore = new StackPanel();
                // The "more" item is tagged with the string "0", while the other items take their
                // tags from OneNavList. Lookups still work because both are compared as strings.
                spMore.Tag = "0";
                spMore.MouseLeftButtonDown += Click;
                spMore.TouchDown += Click;
                spMore.Margin = new Thickness(0, 10, 0, 0);

                Image imageMore = new Image();
                imageMore.Name = "image_0";
                // Tag 0 maps to the dotted "more" icon in GetImageSource and to its own caption in
                // GetName.
                imageMore.Source = GetImageSource(0);
                spMore.Children.Add(imageMore);

                TextBlock tbMore = new TextBlock();
                tbMore.Name = "textBlock_0";
                tbMore.TextWrapping = TextWrapping.Wrap;
                tbMore.TextTrimming = TextTrimming.CharacterEllipsis;
                tbMore.TextAlignment = TextAlignment.Center;
                tbMore.MaxWidth = 65;
                tbMore.Height = 20;
                tbMore.Foreground = new SolidColorBrush(color8a8a92);
                tbMore.Text = GetName(0);
                tbMore.FontSize = 15;
                tbMore.Margin = new Thickness(0, 0, 0, 0);
                tbMore.VerticalAlignment = VerticalAlignment.Center;
                spMore.Children.Add(tbMore);

                // Adding the "more" item to navList lets Click find it by tag "0" and recolour it
                // while its pop-up is open.
                navList.Add(spMore);

                wp.Children.Add(spMore);
            }
        }

        /// <summary>
        /// 初始化图标选中
        /// </summary>
        void InitIconOn()
        {
            // Only one branch can run, so at most one navigation item is highlighted. If the
            // current window's item is not in navList, nothing changes.
            if (ShortcutMenu.CurrentShortcutMenuWindow == 1)
            {
                // FirstOrDefault returns null when OneNavList has no entry with this tag, and the
                // null check then skips the highlight.
                var navChinese = navList.Where(s => s.Tag.ToString() == "1").FirstOrDefault();
                if (navChinese != null)
                {
                    Image image = navChinese.Children[0] as Image;
                    // The highlight replaces the normal icon with its "-on" variant from the
                    // shared image assembly and turns the caption green.
                    image.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/中餐首页-on.png", UriKind.Relative));
                    TextBlock tb = navChinese.Children[1] as TextBlock;
                    tb.Foreground = new SolidColorBrush(color09bb05);
                }

            }
            else if (ShortcutMenu.CurrentShortcutMenuWindow == 2)
            {
                var navFastFood = navList.Where(s => s.Tag.ToString() == "2").FirstOrDefault();
                if (navFastFood != null)
                {
                    Image image = navFastFood.Children[0] as Image;
                    image.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/快餐首页-on.png", UriKind.Relative));
                    TextBlock tb = navFastFood.Children[1] as TextBlock;
                    tb.Foreground = new SolidColorBrush(color09bb05);
                }
            }
            else if (ShortcutMenu.CurrentShortcutMenuWindow == 3)
            {
                var navTakeaway = navList.Where(s => s.Tag.ToString() == "3").FirstOrDefault();
                if (navTakeaway != null)
                {
                    Image image = navTakeaway.Children[0] as Image;
                    image.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/外卖-on.png", UriKind.Relative));
                    TextBlock tb = navTakeaway.Children[1] as TextBlock;
                    tb.Foreground = new SolidColorBrush(color09bb05);
                }
            }
            else if (ShortcutMenu.CurrentShortcutMenuWindow == 4)
            {
                var navAntiJunction = navList.Where(s => s.Tag.ToString() == "4").FirstOrDefault();
                if (navAntiJunction != null)
                {
                    Image image = navAntiJunction.Children[0] as Image;
                    // For this item the highlighted icon is the "-1" image, while GetImageSource
                    // gives it the "-0" image in its normal state.
                    image.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/反结-1.png", UriKind.Relative));
                    TextBlock tb = navAntiJunction.Children[1] as TextBlock;
                    tb.Foreground = new SolidColorBrush(color09bb05);
                }
            }
            else if (ShortcutMenu.CurrentShortcutMenuWindow == 5)
            {
                var navMemberOperation = navList.Where(s => s.Tag.ToString() == "5").FirstOrDefault();
                if (navMemberOperation != null)
                {
                    Image image = navMemberOperation.Children[0] as Image;
                    image.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/会员-on.png", UriKind.Relative));
                    TextBlock tb = navMemberOperation.Children[1] as TextBlock;
                    tb.Foreground = new SolidColorBrush(color09bb05);
                }
            }
            else if (ShortcutMenu.CurrentShortcutMenuWindow == ShortcutMenu.BusinessShortcutMenuWindow.HandoverWindow)
            {
                // The current window here is compared with a named constant, but the item is still
                // found by the literal tag "6", which Click also uses for this target.
                var navJiaobun = navList.Where(s => s.Tag.ToString() == "6").FirstOrDefault();
                if (navJiaobun != null)
                {
                    Image image = navJiaobun.Children[0] as Image;
                    image.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/交班-on.png", UriKind.Relative));
                    TextBlock tb = navJiaobun.Children[1] as TextBlock;
                    tb.Foreground = new SolidColorBrush(color09bb05);
                }
            }
            else if (ShortcutMenu.CurrentShortcutMenuWindow == 7)
            {
                var navGuQing = navList.Where(s => s.Tag.ToString() == "7").FirstOrDefault();
                if (navGuQing != null)
                {
                    Image image = navGuQing.Children[0] as Image;
                    image.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/沽清-on.png", UriKind.Relative));
                    TextBlock tb = navGuQing.Children[1] as TextBlock;
                    tb.Foreground = new SolidColorBrush(color09bb05);
                }
            }
            else if (ShortcutMenu.CurrentShortcutMenuWindow == 8)
            {
                var navManagerCheckBan = navList.Where(s => s.Tag.ToString() == "8").FirstOrDefault();
                if (navManagerCheckBan != null)
                {
                    Image image = navManagerCheckBan.Children[0] as Image;
                    image.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/店长查班-on.png", UriKind.Relative));
                    TextBlock tb = navManagerCheckBan.Children[1] as TextBlock;
                    tb.Foreground = new SolidColorBrush(color09bb05);
                }
            }
            else if (ShortcutMenu.CurrentShortcutMenuWindow == (int)ShortcutMenu.WindowName.ReportsWin)
            {
                // The report window is matched through ShortcutMenu.WindowName.ReportsWin, while
                // the item is found by tag "9".
                var navReport = navList.Where(s => s.Tag.ToString() == "9").FirstOrDefault();
                if (navReport != null)
                {
                    Image image = navReport.Children[0] as Image;
                    image.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/报表-on.png", UriKind.Relative));
                    TextBlock tb = navReport.Children[1] as TextBlock;
                    tb.Foreground = new SolidColorBrush(color09bb05);
                }
            }
            else if (ShortcutMenu.CurrentShortcutMenuWindow == 10)
            {
                var navStaffMeal = navList.Where(s => s.Tag.ToString() == "10").FirstOrDefault();
                if (navStaffMeal != null)
                {
                    Image image = navStaffMeal.Children[0] as Image;
                    image.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/员工餐-on.png", UriKind.Relative));
                    TextBlock tb = navStaffMeal.Children[1] as TextBlock;
                    tb.Foreground = new SolidColorBrush(color09bb05);
                }
            }
            else if (ShortcutMenu.CurrentShortcutMenuWindow == 11)
            {
                var navBa = navList.Where(s => s.Tag.ToString() == "11").FirstOrDefault();
                if (navBa != null)
                {
                    Image image = navBa.Children[0] as Image;
                    image.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/B账-on.png", UriKind.Relative));
                    TextBlock tb = navBa.Children[1] as TextBlock;
                    tb.Foreground = new SolidColorBrush(color09bb05);
                }
            }
            else if (ShortcutMenu.CurrentShortcutMenuWindow == (int)Public.MenuWindow.ModeSettings)
            {
                // The settings entry is not part of navList. It is the SheZhi image from the XAML,
                // so highlighting it swaps that image's source directly and changes no caption.
                SheZhi.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/设置-on.png", UriKind.Relative));
            }
        }

        /// <summary>
        /// 初始化Logo
        /// </summary>
        void InitLogo()
        {
            // The logo gets a fixed 60 by 70 size, so logo images of different sizes take up the
            // same space at the top of the strip.
            Image image = new Image();
            image.Width = 60;
            image.Height = 70;
            // No logo string and any logo string other than "dalberex" both give the same default
            // image. The comparison is case-insensitive because the value is lower-cased first.
            if (string.IsNullOrEmpty(Public.LogotypeStr))
            {
                image.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/velvetec.png", UriKind.Relative));
            }
            else if (Public.LogotypeStr.ToLower() == "dalberex")
            {
                // For "dalberex", backgroundType 1 or 2 picks one logo, and every other value
                // picks the other.
                switch (Public.backgroundType)
                {
                    case 1:
                    case 2:
                        image.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/Public/CyviTor/Logo2.png", UriKind.Relative));
                        break;
                    default:
                        image.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/Public/DalbeRex/Logo2.png", UriKind.Relative));
                        break;
                }
            }
            else
            {
                image.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/velvetec.png", UriKind.Relative));
            }

            // The logo is a plain Image with no click handler and is not in navList, so it never
            // takes part in highlighting or visibility.
            wp.Children.Add(image);
        }

        /// <summary>
        /// 初始化图标可见性
        /// </summary>
        void InitIconVisible()
        {
            // Collapsed, unlike Hidden, removes the item from layout, so the remaining items close
            // up. Each rule below sets both states, so a repeated Init can show again an item that
            // an earlier call hid.
            if (!Public.OgnMudule.Contains("1"))
            {
                var navChinese = navList.Where(s => s.Tag.ToString() == "1").FirstOrDefault();

                if (navChinese != null)
                {
                    navChinese.Visibility = Visibility.Collapsed;
                }

            }
            else
            {
                var navChinese = navList.Where(s => s.Tag.ToString() == "1").FirstOrDefault();

                if (navChinese != null)
                {
                    navChinese.Visibility = Visibility.Visible;
                }
            }


            if (!Public.OgnMudule.Contains("2"))
            {
                var navFastFood = navList.Where(s => s.Tag.ToString() == "2").FirstOrDefault();

                if (navFastFood != null)
                {
                    navFastFood.Visibility = Visibility.Collapsed;
                }

            }
            else
            {
                var navFastFood = navList.Where(s => s.Tag.ToString() == "2").FirstOrDefault();

                if (navFastFood != null)
                {
                    navFastFood.Visibility = Visibility.Visible;
                }
            }

            // The takeaway item is hidden when Public.ecotype is 0 and shown for any other value.
            if (Public.ecotype == 0)
            {
                var navTakeout = navList.Where(s => s.Tag.ToString() == "3").FirstOrDefault();
                if (navTakeout != null)
                {
                    navTakeout.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                var navTakeout = navList.Where(s => s.Tag.ToString() == "3").FirstOrDefault();
                if (navTakeout != null)
                {
                    navTakeout.Visibility = Visibility.Visible;
                }
            }

            // The staff meal item is only ever hidden here. When IsViewStaffMeal is true its
            // visibility is left as it was, which after a fresh InitIcon means visible.
            // SetIconVisible can change it later.
            if (!Public.IsViewStaffMeal)
            {
                var navStaffMeal = navList.Where(s => s.Tag.ToString() == "10").FirstOrDefault();
                if (navStaffMeal != null)
                {
                    navStaffMeal.Visibility = Visibility.Collapsed;
                }
            }

            // The member item is hidden only when Public.yzorwsh equals 2. Every other value shows
            // it.
            if (Public.yzorwsh == 2)
            {
                var navMember = navList.Where(s => s.Tag.ToString() == "5").FirstOrDefault();
                if (navMember != null)
                {
                    navMember.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                var navMember = navList.Where(s => s.Tag.ToString() == "5").FirstOrDefault();
                if (navMember != null)
                {
                    navMember.Visibility = Visibility.Visible;
                }
            }

            // Items 8, 9 and 11 each follow one privilege check. Item 8 needs
            // "TodayBusinessinformation", item 9 needs "ReportQuery" and item 11 needs
            // "QueryBAccountReport".
            if (APICommons.ValidatePrivilege("TodayBusinessinformation"))
            {
                var navManagerCheckBan = navList.Where(s => s.Tag.ToString() == "8").FirstOrDefault();
                if (navManagerCheckBan != null)
                {
                    navManagerCheckBan.Visibility = Visibility.Visible;
                }
            }
            else
            {
                var navManagerCheckBan = navList.Where(s => s.Tag.ToString() == "8").FirstOrDefault();
                if (navManagerCheckBan != null)
                {
                    navManagerCheckBan.Visibility = Visibility.Collapsed;
                }
            }

            if (!APICommons.ValidatePrivilege("ReportQuery"))
            {
                var navReport = navList.Where(s => s.Tag.ToString() == "9").FirstOrDefault();
                if (navReport != null)
                {
                    navReport.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                var navReport = navList.Where(s => s.Tag.ToString() == "9").FirstOrDefault();
                if (navReport != null)
                {
                    navReport.Visibility = Visibility.Visible;
                }
            }

            // The reverse-checkout item depends on whether a plugin named "BackCheckout" is
            // loaded, not on a privilege. Click later opens MainControlWindow with that same name.
            if (Public.GetPluginByName("BackCheckout") != null)
            {
                var navAntiJunction = navList.Where(s => s.Tag.ToString() == "4").FirstOrDefault();
                if (navAntiJunction != null)
                {
                    navAntiJunction.Visibility = Visibility.Visible;
                }
            }
            else
            {
                var navAntiJunction = navList.Where(s => s.Tag.ToString() == "4").FirstOrDefault();
                if (navAntiJunction != null)
                {
                    navAntiJunction.Visibility = Visibility.Collapsed;
                }
            }

            // Items 6 and 7 and the "more" item have no visibility rule in this method, so they
            // stay visible whenever they were created.
            if (APICommons.ValidatePrivilege("QueryBAccountReport"))
            {
                var navBa = navList.Where(s => s.Tag.ToString() == "11").FirstOrDefault();
                if (navBa != null)
                {
                    navBa.Visibility = Visibility.Visible;
                }
            }
            else
            {
                var navBa = navList.Where(s => s.Tag.ToString() == "11").FirstOrDefault();
                if (navBa != null)
                {
                    navBa.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// 设置图标可见性
        /// </summary>
        /// <param name="menuWindow"></param>
        /// <param name="IsVisible"></param>
        public void SetIconVisible(int menuWindow, bool IsVisible)
        {
            // Only the staff meal item is handled. Other values are ignored.
            if (menuWindow == (int)Public.MenuWindow.StaffMeal)
            {
                // Lets other windows show or hide the staff meal item at run time without a full
                // Init. If OneNavList produced no item with tag "10", the call does nothing.
                var navStaffMeal = navList.Where(s => s.Tag.ToString() == "10").FirstOrDefault();
                if (navStaffMeal != null)
                {
                    // Collapsed is used rather than Hidden, so hiding the item also closes the gap
                    // it leaves in the strip.
                    navStaffMeal.Visibility = IsVisible ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// 点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Click(object sender, RoutedEventArgs e)
        {
            // e may be null when Click is called directly from code rather than raised by an input
            // event, so Handled is only set when there is an event to mark.
            if (e != null)
                e.Handled = true;
            try
            {
                // The sender is expected to be one of the StackPanels built in InitIcon. Any other
                // sender throws inside the try and is only logged.
                string tag = ((StackPanel)sender).Tag.ToString();
                // The tag is parsed to an int only to log the item's caption. A non-numeric tag
                // throws here and the click is ignored apart from the log entry.
                Api.WriteLog("菜单图标点击事件", GetName(int.Parse(tag)));
                //菜单标识：0-更多；1-中餐首页；2-快餐首页；3-外卖；4-反结；5-会员操作；6-交班；7-沽清；8-店长查班；9-报表；10-员工餐；
                var navItem = navList.Where(s => s.Tag.ToString() == tag).FirstOrDefault();
                // The item is looked up again in navList so that its icon and caption can be
                // recoloured. Only the "more" branch actually uses them.
                if (navItem != null)
                {
                    Image image = navItem.Children[0] as Image;
                    TextBlock tb = navItem.Children[1] as TextBlock;
                    // Tags 1 to 11 except 0 follow one pattern: nothing happens when the target is
                    // already the current window. Otherwise ChangeMenu may veto, the target window
                    // opens and the host window closes.
                    if (tag == "1")
                    {
                        if (ShortcutMenu.CurrentShortcutMenuWindow != 1)
                        {
                            // ChangeMenu lets the hosting window refuse to leave, for example
                            // while it still has unfinished work. Returning false stops the
                            // navigation before any new window is created. A null callback allows
                            // it.
                            if (ChangeMenu != null)
                            {
                                if (!ChangeMenu())
                                {
                                    return;
                                }
                            }

                            MainWindow mainWindow = new MainWindow();
                            // Setting Topmost to true, showing and then clearing it brings the new
                            // window in front of the current one without leaving it permanently on
                            // top.
                            mainWindow.Topmost = true;
                            mainWindow.Show();
                            mainWindow.Topmost = false;

                            // The host window is closed only after the new window is shown, so the
                            // application always has an open window during the switch.
                            Window.GetWindow(this).Close();
                        }
                    }
                    else if (tag == "2")
                    {
                        if (ShortcutMenu.CurrentShortcutMenuWindow != 2)
                        {
                            if (ChangeMenu != null)
                            {
                                if (!ChangeMenu())
                                {
                                    return;
                                }
                            }

                            // iKCStatus defaults to 1. It is replaced by the KCInOrOut app setting
                            // when present, and a value that does not convert is ignored, leaving
                            // 1.
                            int iKCStatus = 1; //库存单的类型，1：出库 ，2：入库，3：销售出库
                            try
                            {
                                if (System.Configuration.ConfigurationManager.AppSettings["KCInOrOut"] != null)
                                {
                                    iKCStatus = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings["KCInOrOut"]);
                                }
                            }
                            catch (Exception)
                            { }

                            //新增按配置表出单，不需要登收入出单，还是一直出销售出单
                            string KCBusinessType = Global.GetConfigValue("KCBusinessType", "1");//进销存业务单据。1出单 2收货 3出销售出单 4出调拨单 5出盘货单
                            // KCBusinessType overrides the app setting only for "1" (giving 1) and
                            // "2" (giving 3). For example, with KCInOrOut = 2 and KCBusinessType =
                            // "3", iKCStatus stays 2. With KCBusinessType = "1" it becomes 1
                            // whatever KCInOrOut says.
                            if (KCBusinessType == "1")  //出单
                            {
                                iKCStatus = 1;
                            }
                            else if (KCBusinessType == "2") //收货
                            {
                                iKCStatus = 3;
                            }

                            // The fast-food menu must load for the stock table before the window
                            // opens. On failure a message tells the user to set up a recipe and
                            // log in again, and the current window stays open.
                            bool bReslt = PublicClass.DishesMenu_Load(FastFoodClass.KCtableNo, "", iKCStatus, true, 1);
                            if (!bReslt)
                            {
                                MsgBox MB = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(),
                                Application.Current.TryFindResource("str_ThereisnorecipeintheoperatingareacorrespondingtothistableorthereisnomenuforthisrecipePleasesetitupandloginagain").ToString(), MsgBoxButton.OK, 0);
                                MB.Owner = Window.GetWindow(this);
                                MB.ShowDialog();
                                return;
                            }

                            // Fast food and staff meal open the same SettleAccountsKCMain window.
                            // The second constructor argument here is 1, while OpenStaffMealVoid
                            // passes 0.
                            SettleAccountsKCMain kcMainWindow = new SettleAccountsKCMain(false, 1, 0);
                            kcMainWindow.Topmost = true;
                            kcMainWindow.Show();
                            kcMainWindow.Topmost = false;

                            Window.GetWindow(this).Close();
                        }
                    }
                    else if (tag == "3")
                    {
                        if (ShortcutMenu.CurrentShortcutMenuWindow != 3)
                        {
                            if (ChangeMenu != null)
                            {
                                if (!ChangeMenu())
                                {
                                    return;
                                }
                            }

                            // The carry-over check shows its message and may run a shift handover,
                            // but it only stops this navigation when the check itself throws.
                            if (!CarryoversFlag())
                                return;

                            try
                            {
                                // Without the "SingleOperation" privilege the user only gets a
                                // reminder and stays on the current window. No authorization
                                // dialog is offered here, unlike the staff meal and sold-out
                                // branches.
                                if (APICommons.ValidatePrivilege("SingleOperation"))
                                {
                                    // The host window closes only if the takeaway window reported
                                    // success and was shown. Otherwise the user stays where they
                                    // are.
                                    if (OpenTakeOutFood(dTimerTickClass.setwaimaiorderReturnslist, true))
                                    {
                                        Window.GetWindow(this).Close();
                                    }
                                    else
                                    {
                                        return;
                                    } 
                                }
                                else
                                {
                                    SimpleReminder sim = new SimpleReminder(Application.Current.TryFindResource("str_Youdonothaveauthoritytoacceptorders").ToString(), 2);
                                    sim.ShowDialog();
                                }

                            }
                            catch (Exception ex)
                            {
                                // Exceptions from the takeaway path are logged under their own
                                // label and do not reach the outer handler.
                                Api.WriteLog("快捷菜外卖点击事件", "NewOrderMouseDown:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                            }
                        }
                    }
                    else if (tag == "10")
                    {
                        if (ShortcutMenu.CurrentShortcutMenuWindow != 10)
                        {
                            if (ChangeMenu != null)
                            {
                                if (!ChangeMenu())
                                {
                                    return;
                                }
                            }

                            // Staff meal loads the stock-table menu with fixed arguments (status
                            // 1, last flag 0) and does not read the KCInOrOut or KCBusinessType
                            // settings that fast food uses.
                            if (!PublicClass.DishesMenu_Load(FastFoodClass.KCtableNo, "", 1, true, 0))
                            {
                                MsgBox MB = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(),
                                Application.Current.TryFindResource("str_ThereisnorecipeintheoperatingareacorrespondingtothistableorthereisnomenuforthisrecipePleasesetitupandloginagain").ToString(), MsgBoxButton.OK, 0);
                                MB.Owner = Window.GetWindow(this);
                                MB.ShowDialog();
                                return;
                            }

                            //增加员工登录
                            try
                            {
                                // A user with the "staffmeal" privilege goes straight in. Anyone
                                // else must pass an authorization dialog of type 1, and a
                                // cancelled or failed dialog leaves them on the current window.
                                if (APICommons.ValidatePrivilege("staffmeal"))
                                {
                                    OpenStaffMealVoid();
                                }
                                else
                                {
                                    // The initial instance is replaced by the out value of
                                    // AuthorizationsAuthorizations. This branch ignores the
                                    // result, whereas the sold-out branch passes it on.
                                    AuthorizationRequestsClass OutAuthorizationRequestsCls = new AuthorizationRequestsClass();
                                    //带默认显示首次登录权限
                                    if (AuthorizationsAuthorizations(1, "", "", "staffmeal", out OutAuthorizationRequestsCls))
                                    {
                                        OpenStaffMealVoid();
                                    }
                                    else
                                    {
                                        return;
                                    }
                                }

                            }
                            catch (Exception ex)
                            {
                                Api.WriteLog("快捷菜员工点击事件", "NewOrderMouseDown:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                            }
                        }
                    }
                    else if (tag == "5")
                    {
                        if (ShortcutMenu.CurrentShortcutMenuWindow != 5)
                        {
                            if (ChangeMenu != null)
                            {
                                if (!ChangeMenu())
                                {
                                    return;
                                }
                            }
                            // Like takeaway, the member window is only blocked when the carry-over
                            // check throws. An expired business day still leads to the member
                            // window after the message.
                            if (!CarryoversFlag())
                                return;

                            MemberOperWindow mow = new MemberOperWindow();
                            mow.Topmost = true;
                            mow.Show();
                            mow.Topmost = false;
                            Window.GetWindow(this).Close();
                        }
                    }
                    else if (tag == "6")
                    {
                        if (ShortcutMenu.CurrentShortcutMenuWindow != ShortcutMenu.BusinessShortcutMenuWindow.HandoverWindow)
                        {
                            if (ChangeMenu != null)
                            {
                                if (!ChangeMenu())
                                {
                                    return;
                                }
                            }

                            // Without the "CheckingOutShift" privilege the user gets a reminder
                            // and no authorization option, and the current window stays open.
                            if (APICommons.ValidatePrivilege("CheckingOutShift"))
                            {
                                HandoverWindow handoverWindow = new HandoverWindow(HandOverType.HandOver);
                                handoverWindow.Topmost = true;
                                handoverWindow.Show();
                                handoverWindow.Topmost = false;
                                Window.GetWindow(this).Close();
                            }
                            else
                            {
                                SimpleReminder sim = new SimpleReminder(Application.Current.TryFindResource("str_Youhavenoauthorityofaccountandshiftclosing").ToString(), 2);
                                sim.ShowDialog();
                            }
                        }
                    }
                    else if (tag == "7")
                    {
                        if (ShortcutMenu.CurrentShortcutMenuWindow != 7)
                        {
                            if (ChangeMenu != null)
                            {
                                if (!ChangeMenu())
                                {
                                    return;
                                }
                            }

                            // With the "GuQingSeting" privilege the sold-out window opens with no
                            // authorization data. Otherwise a successful authorization dialog
                            // supplies the request object that is passed to the window.
                            if (APICommons.ValidatePrivilege("GuQingSeting"))
                            {
                                GuQingsWindow gs = new GuQingsWindow(null);
                                gs.Topmost = true;
                                gs.Show();
                                gs.Topmost = false;
                                Window.GetWindow(this).Close();
                            }
                            else
                            {
                                AuthorizationRequestsClass OutAuthorizationRequestsCls = new AuthorizationRequestsClass();
                                if (AuthorizationsAuthorizations(1, "", "", "GuQingSeting", out OutAuthorizationRequestsCls))
                                {
                                    GuQingsWindow gs = new GuQingsWindow(OutAuthorizationRequestsCls); //沽清加权限
                                    gs.Topmost = true;
                                    gs.Show();
                                    gs.Topmost = false;
                                    Window.GetWindow(this).Close();
                                }
                                else
                                {
                                    return;
                                }
                            }
                        }
                    }
                    else if (tag == "8")
                    {
                        if (ShortcutMenu.CurrentShortcutMenuWindow != 8)
                        {
                            if (ChangeMenu != null)
                            {
                                if (!ChangeMenu())
                                {
                                    return;
                                }
                            }
                            // The manager shift-check window opens without a privilege check in
                            // this handler. Its item is only visible when InitIconVisible found
                            // the "TodayBusinessinformation" privilege.
                            TodayBusinessMsgWindow todayBusinessMsgWindow = new TodayBusinessMsgWindow();
                            todayBusinessMsgWindow.Topmost = true;
                            todayBusinessMsgWindow.Show();
                            todayBusinessMsgWindow.Topmost = false;
                            Window.GetWindow(this).Close();
                        }
                    }
                    else if (tag == "9")
                    {
                        if (ShortcutMenu.CurrentShortcutMenuWindow != (int)ShortcutMenu.WindowName.ReportsWin)
                        {
                            if (ChangeMenu != null)
                            {
                                if (!ChangeMenu())
                                {
                                    return;
                                }
                            }
                            // The report window depends on Public.backgroundType: 0 and 2 open
                            // ReportMain, and 1 opens OmpReportMain.
                            Window bi = null;
                            if (Public.backgroundType == 0)
                                //报表查询事件
                                bi = new ReportMain();
                            else if (Public.backgroundType == 1)
                                bi = new OmpReportMain();
                            else if (Public.backgroundType == 2)
                                bi = new ReportMain();
                            bi.Topmost = true;
                            bi.Show();
                            bi.Topmost = false;
                            Window.GetWindow(this).Close();
                        }
                    }
                    else if (tag == "11")
                    {
                        if (ShortcutMenu.CurrentShortcutMenuWindow != 11)
                        {
                            if (ChangeMenu != null)
                            {
                                if (!ChangeMenu())
                                {
                                    return;
                                }
                            }
                            // As with item 8, no privilege is checked on click. Access rests on
                            // InitIconVisible hiding the item when "QueryBAccountReport" is
                            // missing.
                            ABReportMain babi = new ABReportMain();

                            babi.Topmost = true;
                            babi.Show();
                            babi.Topmost = false;
                            Window.GetWindow(this).Close();
                        }
                    }
                    else if (tag == "4")
                    {
                        if (ShortcutMenu.CurrentShortcutMenuWindow != 4)
                        {
                            if (ChangeMenu != null)
                            {
                                if (!ChangeMenu())
                                {
                                    return;
                                }
                            }

                            // Reverse checkout handles an expired business day itself instead of
                            // calling the CarryoversFlag helper. It asks with OK and Cancel and
                            // never goes on to the target window in that case.
                            if (Api.CarryoversFlag() == 1)
                            {
                                var msg = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(),
                                Application.Current.TryFindResource("str_Thecarrieddowntimehaspassedpleaseclosetheshiftandstartthenewone").ToString(), MsgBoxButton.OkAndCancel);
                                msg.Owner = Window.GetWindow(this);
                                msg.ShowInTaskbar = false;
                                // Only OK opens the handover dialog, as a modal child of the
                                // current window. Cancel just closes the message.
                                if (msg.ShowDialog().Value)
                                {
                                    var hanoverWin = new HandoverWindow(HandOverType.SingleOperation);
                                    hanoverWin.Owner = Window.GetWindow(this);
                                    hanoverWin.ShowInTaskbar = false;
                                    hanoverWin.ShowDialog();
                                }
                                // Whether or not a handover ran, this click ends here, so the user
                                // must click the item again once the day is settled.
                                return;
                            }
                            // MainControlWindow is opened with the plugin name "BackCheckout" and
                            // the value 4, matching the plugin check in InitIconVisible and this
                            // item's tag.
                            MainControlWindow mcw = new MainControlWindow("BackCheckout", 4);
                            mcw.Topmost = true;
                            mcw.Show();
                            mcw.Topmost = false;
                            Window.GetWindow(this).Close();

                        }
                    }
                    else if (tag == "0")
                    {
                        // The "more" item has no "already current" check. ChangeMenu is asked on
                        // every click, even though the host window only closes if a choice in the
                        // pop-up raises ClickMenu.
                        if (ChangeMenu != null)
                        {
                            if (!ChangeMenu())
                            {
                                return;
                            }
                        }
                        // The "more" item is highlighted only while its pop-up is open. ShowDialog
                        // blocks until the pop-up closes, and the two lines after it restore the
                        // grey caption and normal icon.
                        tb.Foreground = new SolidColorBrush(color09bb05);
                        image.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/点点点-on.png", UriKind.Relative));
                        MoreShortcutMenuWindow mw = new MoreShortcutMenuWindow();
                        mw.ShowInTaskbar = false;
                        mw.Owner = Window.GetWindow(this);
                        // Picking an entry in the pop-up raises ClickMenu, and the host window is
                        // closed then, presumably because the pop-up has opened the chosen target.
                        mw.ClickMenu += (ss, ee) =>
                        {
                            Window.GetWindow(this).Close();
                        };
                        mw.ShowDialog();
                        tb.Foreground = new SolidColorBrush(color8a8a92);
                        image.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/点点点.png", UriKind.Relative));
                    }
                }

            }
            catch (Exception ex)
            {
                // Any exception in the click path, including a failed cast or int.Parse, is logged
                // and swallowed, so a bad item never brings down the window.
                Api.WriteLog("快捷菜单点击事件", "Click出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 开始员工消费
        /// </summary>
        void OpenStaffMealVoid()
        {
            // The staff meal window shares SettleAccountsKCMain with fast food but is created with
            // 0 as its second argument. The show-then-close order matches the other targets.
            SettleAccountsKCMain settleAccountsWindow = new SettleAccountsKCMain(false, 0, 0);
            settleAccountsWindow.Topmost = true;
            settleAccountsWindow.Show();
            settleAccountsWindow.Topmost = false;
            Window.GetWindow(this).Close();
        }

        /// <summary>
        /// 更多弹出页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void MoreClick(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            // The same ChangeMenu veto applies before the extra-menu pop-up, so the host window
            // can refuse even though it is not closed here.
            if (ChangeMenu != null)
            {
                if (!ChangeMenu())
                {
                    return;
                }
            }

            // MenuMore is shown modally and owned by the host window, so the user must close it
            // before the strip responds again. Nothing else happens after it closes.
            MenuMore win = new MenuMore();
            win.Owner = Window.GetWindow(this);
            win.ShowInTaskbar = false;
            win.ShowDialog();
        }

        /// <summary>
        /// 权限验证
        /// </summary>
        /// <param name="iAccreditType">0:挂账授权，1:首次登录授权,2：快餐取消账单，3：快餐代金券折扣授权，4-快餐拆台单，5-快餐反结账单，
        ///                             6：快餐点菜折扣授权，8：快餐账单整单折扣授权，10：快餐改价，12：快餐免单，13：快餐会员折扣，16：中餐账单赠送授权，17：中餐通用券使用授权，
        ///                             18：中餐代金券使用授权,19：中餐自定义代金券使用授权,20：中餐账单打折授权，21：中餐改价格授权，22：中餐点菜折扣授权，23：中餐账单挂账授权，
        ///                             24：中餐拆台账单授权，25 ：中餐账单反结授权，26：中餐不消费，27：中餐免单，28：中餐水牌授权，29：中餐会员折扣，30：中餐单品打折授权，
        ///                             31：中餐账单删除授权，32：中餐账单改单授权，33：中餐账单并单授权，35：快餐单品折扣，100：挂账扣点管理</param>
        /// <param name="tablenos">当前操作桌号</param>
        /// <param name="ibillbackdetailed">账单编号</param>
        /// <param name="privilegeno">权限编号:ForegoingBill_ChangePrice(5004)赠送菜改价，ForegoingBill_MarketPrice(5020)菜的市价</param> 
        /// <param name="accreditbillType">授权账单类型 0：DHD（默认，堂食账单），1：PSD（配送账单）</param>
        /// <returns></returns>
        bool AuthorizationsAuthorizations(int iAccreditType, string tablenos, string ibillbackdetailed, string privilegeno, out AuthorizationRequestsClass OutModel, int accreditbillType = 0)
        {
            try
            {
                // The window receives the authorization type, table, bill, privilege and bill type
                // exactly as passed. This file only calls it with type 1, empty table and bill,
                // and the default bill type 0.
                AuthorizationWindow aw = new AuthorizationWindow(iAccreditType,
                tablenos, ibillbackdetailed, privilegeno, accreditbillType,
                Application.Current.TryFindResource("str_Authorizedoperation").ToString(), null);
                aw.Owner = Window.GetWindow(this);
                aw.ShowInTaskbar = false;
                // The dialog's background is made 70% opaque, so the window behind it stays
                // faintly visible.
                aw.Background.Opacity = 0.7;
                // ShowDialog blocks until the dialog closes. Its result is taken as success or
                // failure, and Value reads the nullable result directly.
                bool isSuccess = aw.ShowDialog().Value;
                // The request object is read from the dialog after it closes, whether or not
                // authorization succeeded, so callers get it in both cases.
                OutModel = aw.AuthorizationRequestsCls;
                return isSuccess;
            }
            catch (Exception ex)
            {
                // On any exception the caller gets false and a null model, which callers treat the
                // same as a refused authorization.
                Api.WriteLog("快捷菜点击事件", "CarryoversFlag:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                OutModel = null;
                return false;
            }
        }

        /// <summary>
        /// 跨日期检查
        /// </summary>
        /// <returns></returns>
        bool CarryoversFlag()
        {
            try
            {
                // Api.CarryoversFlag() returning 1 is taken to mean the business day has passed
                // and the shift must be handed over.
                if (Api.CarryoversFlag() == 1)
                {
                    var msg = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(),
                        Application.Current.TryFindResource("str_Thecarrieddowntimehaspassedpleaseclosetheshiftandstartthenewone").ToString(), MsgBoxButton.OK, 0);
                    msg.Owner = Window.GetWindow(this);
                    msg.ShowInTaskbar = false;
                    // The message has only an OK button, so the dialog result is normally true and
                    // the handover dialog follows it.
                    var result = msg.ShowDialog().Value;

                    if (result)
                    {
                        // The handover runs modally in single-operation mode, owned by the host
                        // window, before control returns to the caller.
                        var handover = new HandoverWindow(HandOverType.SingleOperation);
                        handover.IsEnabled = true;
                        handover.Owner = Window.GetWindow(this);
                        handover.ShowInTaskbar = false;
                        handover.ShowDialog();
                    } 
                }
                // True is returned whether or not a handover was needed or completed, so callers
                // go on to their target after the user has seen the message.
                return true;
            }
            catch (Exception ex)
            {
                Api.WriteLog("快捷菜点击事件", "CarryoversFlag:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                // False is returned only when the check throws, which makes the calling branch
                // stop without navigating.
                return false;
            }
        }

        /// <summary>
        /// 开启外卖
        /// </summary>
        bool OpenTakeOutFood(List<setwaimaiorderReturnsClass> setwaimaiorderReturnslist, bool NewOrderOrRecords)
        {
            try
            {
                bool bResult;
                // The window's constructor reports through bResult whether it can be used. The
                // window is created first and then shown or closed depending on that flag.
                TakeOutOnlineRetailersWindow w = new TakeOutOnlineRetailersWindow(setwaimaiorderReturnslist, NewOrderOrRecords, out bResult);
                if (bResult)
                {
                    // The takeaway window is shown disabled. Nothing in this method enables it
                    // again.
                    w.IsEnabled = false;
                    w.Topmost = true;
                    w.Show();
                    w.Topmost = false;
                }
                else
                {
                    // A window whose constructor reported failure is closed at once without ever
                    // being shown.
                    w.Close();
                }
                // The caller uses this result to decide whether to close the host window. False
                // leaves the user on the current screen.
                return bResult;
            }
            catch(Exception ex)
            {
                Api.WriteLog("快捷菜外卖点击事件","OpenTakeOutFood出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return false;
            }            
        }

        /// <summary>
        /// 功能名称
        /// </summary>
        /// <param name="tag"></param>
        /// <returns></returns>
        string GetName(int tag)
        {
            // Each tag maps to a caption from the application resources, so captions follow the
            // loaded language dictionary. FindResource throws when a key is missing, which is only
            // caught further up in Click.
            switch (tag)
            {
                case 0:
                    return Application.Current.FindResource("m_202110121406").ToString();
                case 1:
                    return Application.Current.FindResource("str_Chinesefood").ToString();
                case 2:
                    return Application.Current.FindResource("str_FastFood").ToString();
                case 3:
                    return Application.Current.FindResource("str_Takeaway").ToString();
                case 4:
                    return Application.Current.FindResource("m_202110081704").ToString();
                case 5:
                    return Application.Current.FindResource("str_member1").ToString();
                case 6:
                    return Application.Current.FindResource("str_Shiftover").ToString();
                case 7:
                    return Application.Current.FindResource("str_GuQing").ToString(); 
                case 8:
                    return Application.Current.FindResource("str_shiftcheck").ToString();
                case 9:
                    return Application.Current.FindResource("str_menuReportB").ToString();
                case 10:
                    return Application.Current.FindResource("m_202110081707").ToString();
                case 11:
                    return Application.Current.FindResource("m_202110081708").ToString();
                // Tags outside 0 to 11 get "-" as caption instead of throwing, so InitIcon still
                // builds an item for them.
                default:
                    return "-";
            }
        }

        /// <summary>
        /// 获取图标
        /// </summary>
        /// <param name="tag"></param>
        /// <returns></returns>
        ImageSource GetImageSource(int tag)
        {
            // Tags outside 0 to 11 return null, which leaves the item's Image empty. Each case
            // builds a new BitmapImage from the shared image assembly.
            switch (tag)
            {
                case 0:
                    return new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/点点点.png", UriKind.Relative));
                case 1:
                    return new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/中餐首页.png", UriKind.Relative));
                case 2:
                    return new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/快餐首页.png", UriKind.Relative));
                case 3:
                    return new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/外卖.png", UriKind.Relative));
                case 4:
                    return new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/反结-0.png", UriKind.Relative));
                case 5:
                    return new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/会员.png", UriKind.Relative));
                case 6:
                    return new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/交班.png", UriKind.Relative));
                case 7:
                    return new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/沽清.png", UriKind.Relative));
                case 8:
                    return new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/店长查班.png", UriKind.Relative));
                case 9:
                    return new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/报表.png", UriKind.Relative));
                case 10:
                    return new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/员工餐.png", UriKind.Relative));
                case 11:
                    return new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/B账.png", UriKind.Relative));
                default:
                    return null;
            }
        }

        /// <summary>
        /// 设置页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SheZhi_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            // Handles the settings image from the XAML. Like the navigation items, it does nothing
            // when settings is already the current window.
            if (e != null)
                e.Handled = true;
            try
            {
                if (ShortcutMenu.CurrentShortcutMenuWindow != (int)Public.MenuWindow.ModeSettings)
                {
                    if (ChangeMenu != null)
                    {
                        if (!ChangeMenu())
                        {
                            return;
                        }
                    }
                    // Settings follows the same sequence as the other targets: ChangeMenu veto,
                    // show the new window in front, then close the host window.
                    ModeSettings modeSettings = new ModeSettings();
                    modeSettings.Topmost = true;
                    modeSettings.Show();
                    modeSettings.Topmost = false;
                    Window.GetWindow(this).Close();
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("快捷菜单点击事件", "SheZhi_MouseLeftButtonDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
    }
}
