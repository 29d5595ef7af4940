/*
 * Shows a full-screen, nearly transparent overlay of shortcut icons, one for each number in
 * Public.MoreNavList, each leading to a different POS screen. Init builds the panels into wp and
 * the shared navList. It then highlights the panel matching ShortcutMenu.CurrentShortcutMenuWindow
 * and hides the panels that configuration, privileges or plugins rule out. Those two later steps
 * find panels in navList by their numeric Tag, so InitIcon must run first. A press on a panel goes
 * to Click, which opens the matching window after checks such as dish-menu loading, carry-over
 * handover, and permission or authorization dialogs, and raises ClickMenu once a window has been
 * shown. Window_MouseUp closes the overlay according to the isCloseWindow flag.
 */
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.PublicForms.MessageReminder;
using PelvaVia.Catering.UIs.WpfPos._AppCode;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PelvaVia.Catering.UIs.WpfPos._Control.Infrastructure
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    /// MoreShortcutMenuWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MoreShortcutMenuWindow : Window
    {
        /// <summary>
        /// Raised with the clicked panel as sender once a menu choice has actually shown its target
        /// window. It is not raised when the choice is the screen already current, when a check or
        /// permission fails, or when an exception is caught. Subscribers can read the menu number
        /// from the sender's Tag.
        /// </summary>
        public event EventHandler ClickMenu;



        /// <summary>
        /// 点击屏幕关闭窗体标识
        /// </summary>
        private bool isCloseWindow = true;

        /// <summary>
        /// Label colour for menus in their normal state; every TextBlock built by InitIcon starts
        /// with it.
        /// </summary>
        private Color color8a8a92 = (Color)ColorConverter.ConvertFromString("#8a8a92");
        /// <summary>
        /// Label colour for the one menu matching ShortcutMenu.CurrentShortcutMenuWindow, applied
        /// by InitIconOn together with its highlighted icon.
        /// </summary>
        private Color color09bb05 = (Color)ColorConverter.ConvertFromString("#09bb05");

        /// <summary>
        /// Holds one StackPanel per entry of Public.MoreNavList, in list order, each tagged with
        /// its menu number. InitIconOn, InitIconVisible and Click all find panels here by comparing
        /// Tag.ToString() with a number string, so this list must be rebuilt whenever wp is.
        /// </summary>
        private List<StackPanel> navList = new List<StackPanel>();

        /// <summary>
        /// Sizes the window to cover the screen and builds the menu straight away, so a caller only
        /// has to show it.
        /// </summary>
        public MoreShortcutMenuWindow()
        {
            // InitializeComponent must come before Init, because Init fills wp, an element
            // declared in the XAML.
            InitializeComponent();
            this.ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen; //窗体居中
            // A black brush at 0.01 opacity looks transparent but still paints every pixel.
            // Presses anywhere outside the icons are therefore delivered to this window instead of
            // passing through; a null background would not be hit-tested.
            this.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
            this.Background.Opacity = 0.01;
            // WPF accepts AllowsTransparency = true only together with WindowStyle.None, and both
            // must be set before the window is first shown, so this pair has to stay in the
            // constructor.
            this.WindowStyle = WindowStyle.None;
            this.AllowsTransparency = true;
            // Maximizing overrides the width set above and makes the overlay fill the whole
            // screen.
            this.WindowState = System.Windows.WindowState.Maximized;

            Init();
        }

        /// <summary>
        /// Rebuilds the menu from scratch. Both wp and navList are emptied first, so calling Init
        /// again does not duplicate panels. The three steps must stay in this order, because
        /// InitIconOn and InitIconVisible only change panels that InitIcon has already put into
        /// navList.
        /// </summary>
        public void Init()
        {
            wp.Children.Clear();
            navList.Clear();

            InitIcon();
            InitIconOn();
            InitIconVisible();
        }

        /// <summary>
        /// Creates one clickable icon-and-label panel per number in Public.MoreNavList and appends
        /// it to both wp and navList. Numbers outside 1 to 11 still get a panel, with no image
        /// because GetImageSource gives null, and the label "-" from GetName.
        /// </summary>
        private void InitIcon()
        {
            // Only the first panel gets a 20-unit top margin and every later one gets 10, so a
            // list of three numbers yields margins 20, 10, 10.
            bool isFirst = true;
            foreach (int menu in Public.MoreNavList)
            {
                StackPanel stackPanel = new StackPanel();
                // The Tag holds the boxed int menu number. Lookups elsewhere compare its
                // ToString() form, so menu 10 is found with "10".
                stackPanel.Tag = menu;
                // Mouse and touch presses both go to Click, so either input opens the same target.
                stackPanel.MouseLeftButtonDown += Click;
                stackPanel.TouchDown += Click;
                if (isFirst)
                {
                    stackPanel.Margin = new Thickness(0, 20, 0, 0);
                    isFirst = false;
                }
                else
                {
                    stackPanel.Margin = new Thickness(0, 10, 0, 0);
                }

                Image image = new Image();
                // Element names are built from the number, for example "image_3" and
                // "textBlock_3". Nothing in this class looks them up by name; InitIconOn reaches
                // the children by index instead.
                image.Name = "image_" + menu;
                image.Source = GetImageSource(menu);
                // The image must be child 0 and the label child 1, because InitIconOn casts
                // Children[0] to Image and Children[1] to TextBlock.
                stackPanel.Children.Add(image);

                TextBlock block = new TextBlock();
                block.Name = "textBlock_" + menu;
                block.TextWrapping = TextWrapping.Wrap;
                block.TextTrimming = TextTrimming.CharacterEllipsis;
                block.TextAlignment = TextAlignment.Center;

                // A label wider than 65 wraps, but the fixed height of 20 at font size 15 leaves
                // room for roughly one line, so the rest is trimmed with an ellipsis.
                block.MaxWidth = 65;
                block.Height = 20;
                block.Foreground = new SolidColorBrush(color8a8a92);
                block.Text = GetName(menu);

                block.FontSize = 15;
                block.Margin = new Thickness(0, 0, 0, 0);
                block.VerticalAlignment = VerticalAlignment.Center;
                stackPanel.Children.Add(block);


                navList.Add(stackPanel);
                wp.Children.Add(stackPanel);
            }


        }

        /// <summary>
        /// Highlights the panel of the screen that is currently open, as given by
        /// ShortcutMenu.CurrentShortcutMenuWindow. Its icon is replaced with the "-on" file (menu 4
        /// uses its "-1" file instead) and its label turns green. For a value outside 1 to 11, or a
        /// number with no panel in navList, every panel keeps its normal look.
        /// </summary>
        private void InitIconOn()
        {
          
            if (ShortcutMenu.CurrentShortcutMenuWindow == 1)
            {
                // FirstOrDefault returns null when Public.MoreNavList did not contain this number;
                // the null check then makes the branch a no-op. Every branch below follows the
                // same pattern.
                StackPanel stackPanel = navList.Where(s => s.Tag.ToString() == "1").FirstOrDefault();
                if (stackPanel != null)
                {
                    (stackPanel.Children[0] as Image).Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/中餐首页-on.png", UriKind.Relative));
                    (stackPanel.Children[1] as TextBlock).Foreground = new SolidColorBrush(color09bb05);
                }
            }
            else if (ShortcutMenu.CurrentShortcutMenuWindow == 2)
            {
                StackPanel stackPanel = navList.Where(s => s.Tag.ToString() == "2").FirstOrDefault();
                if (stackPanel != null)
                {
                    (stackPanel.Children[0] as Image).Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/快餐首页-on.png", UriKind.Relative));
                    (stackPanel.Children[1] as TextBlock).Foreground = new SolidColorBrush(color09bb05);
                }
            }
            else if (ShortcutMenu.CurrentShortcutMenuWindow == 3)
            {
                StackPanel stackPanel = navList.Where(s => s.Tag.ToString() == "3").FirstOrDefault();
                if (stackPanel != null)
                {
                    (stackPanel.Children[0] as Image).Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/外卖-on.png", UriKind.Relative));
                    (stackPanel.Children[1] as TextBlock).Foreground = new SolidColorBrush(color09bb05);
                }
            }
            else if (ShortcutMenu.CurrentShortcutMenuWindow == 4)
            {
                // The highlighted icon for menu 4 is its "-1" file, paired with the "-0" file that
                // GetImageSource uses for its normal state.
                StackPanel stackPanel = navList.Where(s => s.Tag.ToString() == "4").FirstOrDefault();
                if (stackPanel != null)
                {
                    (stackPanel.Children[0] as Image).Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/反结-1.png", UriKind.Relative));
                    (stackPanel.Children[1] as TextBlock).Foreground = new SolidColorBrush(color09bb05);
                }
            }
            else if (ShortcutMenu.CurrentShortcutMenuWindow == 5)
            {
                StackPanel stackPanel = navList.Where(s => s.Tag.ToString() == "5").FirstOrDefault();
                if (stackPanel != null)
                {
                    (stackPanel.Children[0] as Image).Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/会员-on.png", UriKind.Relative));
                    (stackPanel.Children[1] as TextBlock).Foreground = new SolidColorBrush(color09bb05);
                }
            }
            else if (ShortcutMenu.CurrentShortcutMenuWindow == 6)
            {
                StackPanel stackPanel = navList.Where(s => s.Tag.ToString() == "6").FirstOrDefault();
                if (stackPanel != null)
                {
                    (stackPanel.Children[0] as Image).Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/交班-on.png", UriKind.Relative));
                    (stackPanel.Children[1] as TextBlock).Foreground = new SolidColorBrush(color09bb05);
                }
            }
            else if (ShortcutMenu.CurrentShortcutMenuWindow == 7)
            {
                StackPanel stackPanel = navList.Where(s => s.Tag.ToString() == "7").FirstOrDefault();
                if (stackPanel != null)
                {
                    (stackPanel.Children[0] as Image).Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/沽清-on.png", UriKind.Relative));
                    (stackPanel.Children[1] as TextBlock).Foreground = new SolidColorBrush(color09bb05);
                }
            }
            else if (ShortcutMenu.CurrentShortcutMenuWindow == 8)
            {
                StackPanel stackPanel = navList.Where(s => s.Tag.ToString() == "8").FirstOrDefault();
                if (stackPanel != null)
                {
                    (stackPanel.Children[0] as Image).Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/店长查班-on.png", UriKind.Relative));
                    (stackPanel.Children[1] as TextBlock).Foreground = new SolidColorBrush(color09bb05);
                }
            }
            else if (ShortcutMenu.CurrentShortcutMenuWindow == 9)
            {
                StackPanel stackPanel = navList.Where(s => s.Tag.ToString() == "9").FirstOrDefault();
                if (stackPanel != null)
                {
                    (stackPanel.Children[0] as Image).Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/报表-on.png", UriKind.Relative));
                    (stackPanel.Children[1] as TextBlock).Foreground = new SolidColorBrush(color09bb05);
                }
            }
            else if (ShortcutMenu.CurrentShortcutMenuWindow == 10)
            {
                StackPanel stackPanel = navList.Where(s => s.Tag.ToString() == "10").FirstOrDefault();
                if (stackPanel != null)
                {
                    (stackPanel.Children[0] as Image).Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/员工餐-on.png", UriKind.Relative));
                    (stackPanel.Children[1] as TextBlock).Foreground = new SolidColorBrush(color09bb05);
                }
            }
            else if (ShortcutMenu.CurrentShortcutMenuWindow == 11)
            {
                StackPanel stackPanel = navList.Where(s => s.Tag.ToString() == "11").FirstOrDefault();
                if (stackPanel != null)
                {
                    (stackPanel.Children[0] as Image).Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/B账-on.png", UriKind.Relative));
                    (stackPanel.Children[1] as TextBlock).Foreground = new SolidColorBrush(color09bb05);
                }
            }
         
        }

        /// <summary>
        /// Shows or collapses panels according to configuration, privileges and plugins. Most rules
        /// set both states explicitly. Init always builds fresh panels first, so menus 6 and 7,
        /// which have no rule, and menu 10 when staff meals may be viewed keep the new StackPanel's
        /// default of Visible.
        /// </summary>
        private void InitIconVisible()
        {
            //菜单1中餐
            if (!Public.OgnMudule.Contains("1"))
            {
                StackPanel stackPanel = navList.Where(s => s.Tag.ToString() == "1").FirstOrDefault();
                if (stackPanel != null)
                {
                    stackPanel.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                StackPanel stackPanel = navList.Where(s => s.Tag.ToString() == "1").FirstOrDefault();
                if (stackPanel != null)
                {
                    stackPanel.Visibility = Visibility.Visible;
                }
            }

            //菜单2快餐
            if (!Public.OgnMudule.Contains("2"))
            {
                StackPanel stackPanel = navList.Where(s => s.Tag.ToString() == "2").FirstOrDefault();
                if (stackPanel != null)
                {
                    stackPanel.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                StackPanel stackPanel = navList.Where(s => s.Tag.ToString() == "2").FirstOrDefault();
                if (stackPanel != null)
                {
                    stackPanel.Visibility = Visibility.Visible;
                }
            }

            // Menu 3 is hidden exactly when Public.ecotype is 0; any other value shows it.
            if (Public.ecotype == 0)
            {
                StackPanel stackPanel = navList.Where(s => s.Tag.ToString() == "3").FirstOrDefault();//菜单三：外卖 
                if (stackPanel != null)
                {
                    stackPanel.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                StackPanel stackPanel = navList.Where(s => s.Tag.ToString() == "3").FirstOrDefault();//菜单三：外卖 
                if (stackPanel != null)
                {
                    stackPanel.Visibility = Visibility.Visible;
                }
            }

            // There is no else branch, so menu 10 stays at its default Visible when
            // Public.IsViewStaffMeal is true.
            if (!Public.IsViewStaffMeal)  //IsViewStaffMeal = true 查看 IsViewStaffMeal = false 不查看
            {
                StackPanel stackPanel = navList.Where(s => s.Tag.ToString() == "10").FirstOrDefault();
                if (stackPanel != null)
                {
                    stackPanel.Visibility = Visibility.Collapsed;
                }
            }


            // Menu 5 is hidden only when yzorwsh equals 2; every other value shows it.
            if (Public.yzorwsh == 2)
            {
                StackPanel stackPanel = navList.Where(s => s.Tag.ToString() == "5").FirstOrDefault();
                if (stackPanel != null)
                {
                    stackPanel.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                StackPanel stackPanel = navList.Where(s => s.Tag.ToString() == "5").FirstOrDefault();
                if (stackPanel != null)
                {
                    stackPanel.Visibility = Visibility.Visible;
                }
            }

            //菜单8 店长查班
            if (APICommons.ValidatePrivilege("TodayBusinessinformation"))
            {
                StackPanel stackPanel = navList.Where(s => s.Tag.ToString() == "8").FirstOrDefault();
                if (stackPanel != null)
                {
                    stackPanel.Visibility = Visibility.Visible;
                }
            }
            else
            {
                StackPanel stackPanel = navList.Where(s => s.Tag.ToString() == "8").FirstOrDefault();
                if (stackPanel != null)
                {
                    stackPanel.Visibility = Visibility.Collapsed;
                }
            }

            //菜单9 报表
            if (!APICommons.ValidatePrivilege("ReportQuery"))
            {
                StackPanel stackPanel = navList.Where(s => s.Tag.ToString() == "9").FirstOrDefault();
                if (stackPanel != null)
                {
                    stackPanel.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                StackPanel stackPanel = navList.Where(s => s.Tag.ToString() == "9").FirstOrDefault();
                if (stackPanel != null)
                {
                    stackPanel.Visibility = Visibility.Visible;
                }
            }

            //菜单4 反结

            if (Public.GetPluginByName("BackCheckout") != null)
            {
                StackPanel stackPanel = navList.Where(s => s.Tag.ToString() == "4").FirstOrDefault();
                if (stackPanel != null)
                {
                    stackPanel.Visibility = Visibility.Visible;
                }
            }
            else
            {
                StackPanel stackPanel = navList.Where(s => s.Tag.ToString() == "4").FirstOrDefault();
                if (stackPanel != null)
                {
                    stackPanel.Visibility = Visibility.Collapsed;
                }
            }


            //B账管理
            if (APICommons.ValidatePrivilege("QueryBAccountReport"))
            {
                StackPanel stackPanel = navList.Where(s => s.Tag.ToString() == "11").FirstOrDefault();
                if (stackPanel != null)
                {
                    stackPanel.Visibility = Visibility.Visible;
                }
            }
            else
            {
                StackPanel stackPanel = navList.Where(s => s.Tag.ToString() == "11").FirstOrDefault();
                if (stackPanel != null)
                {
                    stackPanel.Visibility = Visibility.Collapsed;
                }
            }




        }


        /// <summary>
        /// Closes the overlay when a mouse-up reaches the window. isCloseWindow starts true and
        /// Click sets it true again, so a click normally closes the overlay. If the flag is false,
        /// that one click only re-arms it and the window stays open.
        /// </summary>
        private void Window_MouseUp(object sender, RoutedEventArgs e)
        {
            // A null e is tolerated, so this handler and Click can both be invoked directly with
            // null arguments.
            if (e != null)
            {
                e.Handled = true;
            }

            if (this.isCloseWindow)
            {
                this.Close();
            }
            else
            {
                this.isCloseWindow = true;
            }
        }

        /// <summary>
        /// Opens the screen for the clicked panel's menu number. Each branch does nothing when that
        /// screen is already current, meaning ShortcutMenu.CurrentShortcutMenuWindow equals the
        /// number, and raises ClickMenu only after its window has been shown. New windows are made
        /// Topmost for Show and then released, which brings them in front of this full-screen
        /// overlay without pinning them above later windows.
        /// </summary>
        public void Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            try
            {
                // Resets the close flag so that the next call to Window_MouseUp closes the
                // overlay.
                isCloseWindow = true;
                // If sender is not a StackPanel with a Tag, this throws; the outer catch logs the
                // error and nothing opens.
                string tag = ((sender as StackPanel) as StackPanel).Tag.ToString();

                // Tags come from int menu numbers, so int.Parse succeeds. The log records
                // GetName's label, which is "-" for unknown numbers.
                WebUtils.WriteLog("菜单图标点击事件", GetName(int.Parse(tag)));

                // The lookup is by number string, so it fails only when that number has no panel
                // in navList; in that case nothing opens.
                StackPanel stackPanel = navList.Where(s => s.Tag.ToString() == tag).FirstOrDefault();

                if (stackPanel != null)
                {
                    //中餐
                    if (tag == "1")
                    {
                        if (ShortcutMenu.CurrentShortcutMenuWindow != 1)
                        {
                            MainWindow mainWindow = new MainWindow();
                            mainWindow.Topmost = true;
                            mainWindow.Show();
                            mainWindow.Topmost = false;

                            if (ClickMenu != null)
                            {
                                ClickMenu(sender, (EventArgs)e);
                            }
                        }
                    }
                    //快餐
                    else if (tag == "2")
                    {
                        if (ShortcutMenu.CurrentShortcutMenuWindow != 2)
                        {
                            // Menu 2 first loads the dish menu for the fast-food table
                            // FastFoodClass.KCtableNo. On failure the user sees a system note and
                            // no window opens. The final argument 1 is the same value passed as
                            // the second argument to SettleAccountsKCMain below.
                            if (!PublicClass.DishesMenu_Load(FastFoodClass.KCtableNo,
                                   "",
                                   1,
                                    true,
                                    1))
                            {
                                new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_ThereisnorecipeintheoperatingareacorrespondingtothistableorthereisnomenuforthisrecipePleasesetitupandloginagain").ToString(), MsgBoxButton.OK)
                                {
                                    Owner = Window.GetWindow(this)
                                }.ShowDialog();
                                return;
                            }

                            PelvaVia.Catering.UIs.WpfPos.SettleAccounts.SettleAccountsKCMain settleAccountsKCMain = new PelvaVia.Catering.UIs.WpfPos.SettleAccounts.SettleAccountsKCMain(false, 1);
                            settleAccountsKCMain.Topmost = true;
                            settleAccountsKCMain.Show();
                            settleAccountsKCMain.Topmost = false;

                            if (ClickMenu != null)
                            {
                                ClickMenu(sender, (EventArgs)e);
                            }
                        }

                    }
                    //外卖
                    else if (tag == "3")
                    {
                        if (ShortcutMenu.CurrentShortcutMenuWindow != 3)
                        {
                            // CarryoversFlag returns false only after an exception, so this check
                            // stops the open only when the carry-over check itself failed. When a
                            // new shift was due, the handover dialog runs and the open continues.
                            if (!CarryoversFlag())
                            {
                                return;
                            }

                            try
                            {

                                // Without SingleOperation the user gets an error reminder and no
                                // authorization dialog is offered, unlike menus 7 and 10.
                                if (APICommons.ValidatePrivilege("SingleOperation"))
                                {
                                    // Passes the order list held by dTimerTickClass, with true as
                                    // the window's NewOrderOrRecords argument. ClickMenu is raised
                                    // only when the window decided to open.
                                    if (OpenTakeOutFood(PelvaVia.Catering.UIs.WpfPos.TakeOutOnlineRetailers.dTimerTickClass.setwaimaiorderReturnslist, true))
                                    {
                                        if (ClickMenu != null)
                                        {
                                            ClickMenu(sender, (EventArgs)e);
                                        }
                                    }
                                    else
                                    {
                                        return;
                                    }
                                }
                                else
                                {
                                    new SimpleReminder(Application.Current.TryFindResource("str_Youdonothaveauthoritytoacceptorders").ToString(), (int)Const.UserIcon.error).ShowDialog();
                                }
                            }
                            catch (Exception ex)
                            {
                                // This inner catch logs and swallows the error, so a failure in
                                // this branch never reaches the outer handler and raises no event.
                                Api.WriteLog("快捷菜外卖点击事件", "NewOrderMouseDown:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                            }


                        }
                    }
                    //员工餐
                    else if (tag == "10")
                    {
                        if (ShortcutMenu.CurrentShortcutMenuWindow != 10)
                        {
                            // Same dish-menu check as menu 2, but in staff-meal sale mode
                            // (Const.saleType.staffMealMode), which is the mode OpenStaffMealVoid
                            // opens with.
                            if (!PublicClass.DishesMenu_Load(FastFoodClass.KCtableNo,
                                   "",
                                   1,
                                    true,
                                    (int)Const.saleType.staffMealMode))
                            {
                                new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_ThereisnorecipeintheoperatingareacorrespondingtothistableorthereisnomenuforthisrecipePleasesetitupandloginagain").ToString(), MsgBoxButton.OK)
                                {
                                    Owner = Window.GetWindow(this)
                                }.ShowDialog();
                                return;
                            }

                            try
                            {
                                if (APICommons.ValidatePrivilege("staffmeal"))
                                {
                                    OpenStaffMealVoid();

                                    if (ClickMenu != null)
                                    {
                                        ClickMenu(sender, (EventArgs)e);
                                    }
                                }
                                else
                                {

                                    // When the user lacks the staffmeal privilege, a
                                    // permission-password authorization dialog can grant it for
                                    // this open. The request object it returns is not used for
                                    // this menu, unlike menu 7.
                                    AuthorizationRequestsClass AuthorizationRequestsCls = new AuthorizationRequestsClass();
                                    if (AuthorizationsAuthorizations((int)Const.iAccreditType.PermissionPasswordAuthorization,
                                            "",
                                            "", "staffmeal", out AuthorizationRequestsCls))
                                    {
                                        OpenStaffMealVoid();

                                        if (ClickMenu != null)
                                        {
                                            ClickMenu(sender, (EventArgs)e);
                                        }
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
                    //会员
                    else if (tag == "5")
                    {
                        if (ShortcutMenu.CurrentShortcutMenuWindow != 5)
                        {
                            // Menu 5 passes the same carry-over gate as menu 3, then opens
                            // MemberOperWindow; no privilege key is checked here.
                            if (!CarryoversFlag())
                            {
                                return;
                            }

                            PelvaVia.Catering.UIs.WpfPos.member.MemberOperWindow memberOperWindow = new PelvaVia.Catering.UIs.WpfPos.member.MemberOperWindow();
                            memberOperWindow.Topmost = true;
                            memberOperWindow.Show();
                            memberOperWindow.Topmost = false;

                            if (ClickMenu != null)
                            {
                                ClickMenu(sender, (EventArgs)e);
                            }
                        }
                    }
                    //交班
                    else if (tag == "6")
                    {
                        if (ShortcutMenu.CurrentShortcutMenuWindow != 6)
                        {
                            // Requires CheckingOutShift. The handover window starts in
                            // HandOverType.CheckWorkBefore, whereas the carry-over paths use
                            // HandOverType.CheckOut.
                            if (APICommons.ValidatePrivilege("CheckingOutShift"))
                            {
                                var window = new PelvaVia.Catering.UIs.WpfPos.Handover.HandoverWindow(HandOverType.CheckWorkBefore);
                                window.Topmost = true;

                                window.Show();
                                window.Topmost = false;

                                if (ClickMenu != null)
                                {
                                    ClickMenu(sender, (EventArgs)e);
                                }
                            }
                            else
                            {
                                new SimpleReminder(Application.Current.TryFindResource("str_Youhavenoauthorityofaccountandshiftclosing").ToString(), (int)Const.UserIcon.error).ShowDialog();
                                return;
                            }
                        }
                    }
                    //出品控菜
                    else if (tag == "7")
                    {
                        if (ShortcutMenu.CurrentShortcutMenuWindow != 7)
                        {
                            // With the GuQingSeting privilege the window gets null. Otherwise an
                            // authorization dialog must succeed, and its
                            // AuthorizationRequestsClass result is passed to GuQingsWindow.
                            if (APICommons.ValidatePrivilege("GuQingSeting"))
                            {
                                GuQingsWindow BANnei = new GuQingsWindow(null);
                                BANnei.Topmost = true;

                                BANnei.Show();
                                BANnei.Topmost = false;
                                if (ClickMenu != null)
                                {
                                    ClickMenu(sender, (EventArgs)e);
                                }
                            }
                            else
                            {
                                AuthorizationRequestsClass AuthorizationRequestsCls = new AuthorizationRequestsClass();
                                if (AuthorizationsAuthorizations((int)Const.iAccreditType.PermissionPasswordAuthorization,
                                        "",
                                        "", "GuQingSeting", out AuthorizationRequestsCls))
                                {
                                    GuQingsWindow BANnei = new GuQingsWindow(AuthorizationRequestsCls);
                                    BANnei.Topmost = true;

                                    BANnei.Show();
                                    BANnei.Topmost = false;
                                    if (ClickMenu != null)
                                    {
                                        ClickMenu(sender, (EventArgs)e);
                                    }
                                }
                                else
                                {
                                    return;
                                }
                            }
                        }
                    }
                    //店长查班
                    else if (tag == "8")
                    {
                        if (ShortcutMenu.CurrentShortcutMenuWindow != 8)
                        {
                            // Menu 8 opens TodayBusinessMsgWindow directly; whether its panel was
                            // visible was decided by the TodayBusinessinformation privilege in
                            // InitIconVisible.
                            TodayBusinessMsgWindow todayBusinessMsgWindow = new TodayBusinessMsgWindow();
                            todayBusinessMsgWindow.Topmost = true;

                            todayBusinessMsgWindow.Show();
                            todayBusinessMsgWindow.Topmost = false;
                            if (ClickMenu != null)
                            {
                                ClickMenu(sender, (EventArgs)e);
                            }
                        }
                    }


                    //报表
                    else if (tag == "9")
                    {
                        if (ShortcutMenu.CurrentShortcutMenuWindow != 9)
                        {
                            Window showReportWindow = null;
                            // The report window depends on Public.backgroundType: 0 and 2 give
                            // ReportMain, and 1 gives OmpReportMain.
                            if (Public.backgroundType == 0 || Public.backgroundType == 2)
                            {
                                showReportWindow
                                    = new PelvaVia.Catering.UIs.WpfPos.Reports.ReportMain();
                            }
                            else if (Public.backgroundType == 1)
                            {
                                showReportWindow
                                    = new PelvaVia.Catering.UIs.WpfPos.Reports.OmpReportMain();
                            }

                            showReportWindow.Topmost = true;
                            showReportWindow.Show();
                            showReportWindow.Topmost = false;
                            if (ClickMenu != null)
                            {
                                ClickMenu(sender, (EventArgs)e);
                            }
                        }
                    }

                    // B账
                    else if (tag == "11")
                    {
                        if (ShortcutMenu.CurrentShortcutMenuWindow != 11)
                        {
                            // Menu 11 opens ABReportMain, whose panel InitIconVisible shows only
                            // with the QueryBAccountReport privilege.
                            var window = new PelvaVia.Catering.UIs.WpfPos.Reports.ABReportMain();
                            window.Topmost = true;
                            window.Show();
                            window.Topmost = false;

                            if (ClickMenu != null)
                            {
                                ClickMenu(sender, (EventArgs)e);
                            }
                        }
                    }


                    //反结
                    else if (tag == "4")
                    {
                        if (ShortcutMenu.CurrentShortcutMenuWindow != 4)
                        {
                            // Unlike the CarryoversFlag helper, this inline check always returns
                            // after the carry-over note. The back-checkout screen therefore opens
                            // only when Api.CarryoversFlag() returns something other than 1, and
                            // an exception here falls to the outer catch.
                            if (PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api.CarryoversFlag() == 1)//判断是否隔日，如果隔日，切班
                            {
                                if (new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString()
                                     , Application.Current.TryFindResource("str_Thecarrieddowntimehaspassedpleaseclosetheshiftandstartthenewone").ToString(), MsgBoxButton.OK)
                                {
                                    Owner = Window.GetWindow(this),
                                    ShowInTaskbar = false
                                }.ShowDialog().Value)
                                {
                                    // A true result from the note opens a modal handover in
                                    // CheckOut mode owned by this window; either way the method
                                    // then returns.
                                    new PelvaVia.Catering.UIs.WpfPos.Handover.HandoverWindow(HandOverType.CheckOut)
                                    {
                                        Owner = Window.GetWindow(this),
                                        ShowInTaskbar = false,
                                    }.ShowDialog();
                                }
                                return;
                            }

                            // Opens MainControlWindow with the key "BackCheckout" and sale type
                            // backlist.
                            MainControlWindow BackCheckout = new MainControlWindow("BackCheckout", 
                                (int)Const.saleType.backlist);
                            BackCheckout.Topmost = true;
                            BackCheckout.Show();
                            BackCheckout.Topmost = false;
                            if (ClickMenu != null)
                            {
                                ClickMenu(sender, (EventArgs)e);
                            }
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                // Errors are only logged. The user sees nothing, ClickMenu is not raised, and the
                // overlay stays open.
                WebUtils.WriteLog("更多快捷菜单点击事件", "Click出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Maps a menu number to its display text from application resources; InitIcon uses it for
        /// labels and Click for its log. FindResource throws when a key is missing, unlike the
        /// TryFindResource calls elsewhere in this class, so a missing key here makes Init fail.
        /// Numbers outside 1 to 11 give "-".
        /// </summary>
        private string GetName(int tag)
        {
            switch (tag)
            {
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
                default:
                    return "-";
            }


        }

        /// <summary>
        /// Normal-state icon for a menu number, loaded as a pack resource from the
        /// PelvaVia.Catering.Images assembly. Unknown numbers give null, and the panel then shows no
        /// image.
        /// </summary>
        private ImageSource GetImageSource(int tag)
        {
            // Cases 1 to 11 mirror GetName. InitIconOn later replaces the icon for the current
            // screen with its highlighted file.
            switch (tag)
            {
                case 1:
                    return new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/中餐首页.png", UriKind.Relative)); ;
                case 2:
                    return new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/快餐首页.png", UriKind.Relative)); ;
                case 3:
                    return new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/外卖.png", UriKind.Relative)); ;
                case 4:
                    return new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/反结-0.png", UriKind.Relative)); ;
                case 5:
                    return new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/会员.png", UriKind.Relative)); ;
                case 6:
                    return new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/交班.png", UriKind.Relative)); ;
                case 7:
                    return new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/沽清.png", UriKind.Relative)); ;
                case 8:
                    return new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/店长查班.png", UriKind.Relative)); ;
                case 9:
                    return new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/报表.png", UriKind.Relative)); ;
                case 10:
                    return new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/员工餐.png", UriKind.Relative)); ;
                case 11:
                    return new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/ShortcutMenu/B账.png", UriKind.Relative)); ;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Checks whether the carry-over time has passed, signalled by Api.CarryoversFlag()
        /// returning 1. In that case it shows a note and, if the dialog returns true, runs a modal
        /// HandoverWindow in CheckOut mode owned by this window. It returns true in every case
        /// without an exception, including after the handover, so callers go on to their screen.
        /// False means an exception was logged.
        /// </summary>
        private bool CarryoversFlag()
        {
            try
            {
                if (PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api.CarryoversFlag() == 1)//判断是否隔日，如果隔日，切班
                {
                    if (new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString()
                         , Application.Current.TryFindResource("str_Thecarrieddowntimehaspassedpleaseclosetheshiftandstartthenewone").ToString(), MsgBoxButton.OK)
                    {
                        Owner = Window.GetWindow(this),
                        ShowInTaskbar = false
                    }.ShowDialog().Value)
                    {
                        new PelvaVia.Catering.UIs.WpfPos.Handover.HandoverWindow(HandOverType.CheckOut)
                        {
                            IsEnabled = true,
                            Owner = Window.GetWindow(this),
                            ShowInTaskbar = false,
                        }.ShowDialog();
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Api.WriteLog("快捷菜点击事件", "CarryoversFlag:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return false;
            }
        }
        //打开外卖
        private bool OpenTakeOutFood(List<setwaimaiorderReturnsClass> setwaimaiorderReturnslist, bool NewOrderOrRecords)
        {
            // Creates the take-out window, whose constructor reports through OpenWindow whether it
            // should be displayed. If not, the window is closed without being shown and false is
            // returned. An exception also yields false after logging, and callers raise ClickMenu
            // only for true.
            try
            {
                bool OpenWindow;
                PelvaVia.Catering.UIs.WpfPos.TakeOutOnlineRetailers.TakeOutOnlineRetailersWindow NewTakeOutWindow =
                    new PelvaVia.Catering.UIs.WpfPos.TakeOutOnlineRetailers.TakeOutOnlineRetailersWindow(setwaimaiorderReturnslist, NewOrderOrRecords, out OpenWindow);

                if (OpenWindow)
                {
                    NewTakeOutWindow.IsEnabled = false;
                    NewTakeOutWindow.Topmost = true;
                    NewTakeOutWindow.Show();
                    NewTakeOutWindow.Topmost = false;
                }
                else
                {
                    NewTakeOutWindow.Close();
                }

                return OpenWindow;
            }
            catch (Exception ex)
            {
                Api.WriteLog("快捷菜外卖点击事件", "OpenTakeOutFood出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return false;
            }
        }
        //打开员工餐
        private void OpenStaffMealVoid()
        {
            PelvaVia.Catering.UIs.WpfPos.SettleAccounts.SettleAccountsKCMain settleAccountsKCMain
                = new SettleAccountsKCMain(false, (int)Const.saleType.staffMealMode);
            settleAccountsKCMain.Topmost = true;
            settleAccountsKCMain.Show();
            settleAccountsKCMain.Topmost = false;

        }

        #region 授权
        /// <summary>
        /// Shows a modal AuthorizationWindow owned by this window for the privilege key privilegeno
        /// and returns the dialog result. OutModel is read from the dialog even when the result is
        /// false; on an exception it is null and the result is false. Menus 7 and 10 call it with
        /// PermissionPasswordAuthorization and empty table and detail arguments.
        /// </summary>
        private bool AuthorizationsAuthorizations(int iAccreditType, string tablenos, string ibillbackdetailed, string privilegeno,
         out AuthorizationRequestsClass OutModel, int accreditbillType = 0//0是权限授权，1指定人授权
            )
        {
            try
            {
                AuthorizationWindow AuthorizationCls = new AuthorizationWindow(iAccreditType, tablenos, ibillbackdetailed, privilegeno,
                  accreditbillType, Application.Current.TryFindResource("str_Authorizedoperation").ToString(),
                  null);
                AuthorizationCls.Owner = Window.GetWindow(this);
                AuthorizationCls.ShowInTaskbar = false;
                // Sets the dialog's own background brush to 70% opacity, so the screen behind it
                // stays partly visible.
                AuthorizationCls.Background.Opacity = 0.7;
                bool IfLoav = AuthorizationCls.ShowDialog().Value;
                OutModel = AuthorizationCls.AuthorizationRequestsCls;
                return IfLoav;
            }
            catch (Exception ex)
            {
                Api.WriteLog("快捷菜点击事件", "CarryoversFlag:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                OutModel = null;
                return false;
            }
        }
        #endregion


    }
}
