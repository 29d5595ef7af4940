/*
 * Builds a paged grid of function buttons from a FunctionControlConfigViewModel and routes their
 * clicks either to subscribers or to plugins. Init lays out rows and columns from the config,
 * finds the highest page number and, when there is more than one page, adds a 30-pixel pager row,
 * then shows page 1. BindData rebuilds the grid's children for one page: each configured item
 * becomes a white-text Label carrying the item in its Tag, and the pager arrows call BindData
 * again with the page moved by one. On release, Label_MouseUp reads the Tag and either raises
 * CellClick or creates and runs the matching plugin from Public.Pluggers.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Config;
using PelvaVia.Catering.Plugger;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PelvaVia.Catering.FastFood.FastFood
{
    /// <summary>
    /// FunctionControl.xaml 的交互逻辑
    /// </summary>
    public partial class FunctionControl : UserControl
    {
        /// <summary>
        /// Raised with the pressed Label as sender, so a handler reads the
        /// FunctionControlConfigDataViewModel from that label's Tag; it is raised only for items
        /// whose pluginName is "functionControl".
        /// </summary>
        public delegate void CellClickHandler(object sender, RoutedEventArgs e);
        public event CellClickHandler CellClick;

        /// <summary>
        /// Highest page number found in config.data, or 1 when it has no items; BindData wraps page
        /// numbers into the range 1 to this value.
        /// </summary>
        private int pageCount = 1;
        /// <summary>
        /// The configuration currently shown; Init replaces it, and BindData and the pager handlers
        /// read it afterwards.
        /// </summary>
        private FunctionControlConfigViewModel config = new FunctionControlConfigViewModel();

        public FunctionControl()
        {
            InitializeComponent();

            // Layout runs on Loaded with no argument, so the control first shows
            // Public.functionContolConfig; calling Init again with another config rebuilds it.
            this.Loaded += new RoutedEventHandler((s, e) =>
            {
                Init();
            });
        }

        /// <summary>
        /// Clears children, rows and columns before rebuilding, so a repeated call replaces the
        /// previous layout instead of adding to it; a null argument falls back to the shared
        /// Public.functionContolConfig.
        /// </summary>
        public void Init(FunctionControlConfigViewModel functionControlConfig = null)
        {
            gdMain.Children.Clear();
            gdMain.RowDefinitions.Clear();
            gdMain.ColumnDefinitions.Clear();
            config = functionControlConfig == null ? Public.functionContolConfig : functionControlConfig;
            // Each column gets a fixed share of the current width, e.g. a 600-pixel control with 4
            // columns gives 150-pixel columns; the width is read once here, so resizing does not
            // change the columns until Init runs again.
            double colWidth = this.ActualWidth / config.col;
            for (int i = 0; i < config.row; i++)
            {
                gdMain.RowDefinitions.Add(new RowDefinition { });
                // Column definitions are appended inside the row loop, so 3 rows and 4 columns add
                // 12 column definitions, each colWidth wide; items and the pager are then placed
                // by their own column indexes.
                for (int j = 0; j < config.col; j++)
                {
                    gdMain.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(colWidth) });
                }
            }

            //有翻页
            pageCount = config.data.Any() ? config.data.OrderByDescending(s => s.page).First().page : 1;
            // pageCount is the largest page value in config.data, so items on pages 1, 1 and 3
            // give 3 even though page 2 has none; only then is a 30-pixel row added below the item
            // rows, at index config.row, to hold the pager.
            if (pageCount > 1)
            {
                gdMain.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
                for (int j = 0; j < config.col; j++)
                {
                    gdMain.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(colWidth) });
                }
            }

            // Every Init starts on page 1.
            BindData(1);
        }

        /// <summary>
        /// 按页绑定数据
        /// </summary>
        /// <param name="page"></param>
        private void BindData(int page)
        {
            // Out-of-range pages wrap: with pageCount 3, page 0 becomes 3 and page 4 becomes 1, so
            // the arrows cycle through the pages.
            page = page < 1 ? pageCount : page;
            page = page > pageCount ? 1 : page;

            // Only children are cleared; the rows and columns from Init stay, so BindData relies
            // on Init having set config and the grid layout first.
            gdMain.Children.Clear();
            var data = config.data.Where(s => s.page == page).ToList();
            // When the requested page has no items the grid stays empty, pager included, because
            // the pager is built inside this branch.
            if (data != null && data.Count > 0)
            {
                foreach (var item in data)
                {
                    string viewName = "";
                    // A missing display name is filled from the item's data code and written back
                    // to the item, so the lookup runs once per item for as long as this config
                    // object is used.
                    if (string.IsNullOrEmpty(item.viewName))
                    {
                        item.viewName = getLabelName(item.data);
                    }
                    // When multilingual is 0 the single viewName is used; otherwise LanguageId
                    // picks a per-language name, ids "1", "2" and "3" choosing viewName_zh,
                    // viewName_cht and viewName_en and any other id choosing viewName_other.
                    if (Public.multilingual == 0)
                    {
                        viewName = item.viewName;
                    }
                    else
                    {
                        if (Public.LanguageId == "1")
                        {
                            viewName = item.viewName_zh;
                        }
                        else if (Public.LanguageId == "2")
                        {
                            viewName = item.viewName_cht;
                        }
                        else if (Public.LanguageId == "3")
                        {
                            viewName = item.viewName_en;
                        }
                        else
                        {
                            viewName = item.viewName_other;
                        }
                    }

                    // An empty per-language name falls back to viewName, which was filled above
                    // when it was empty.
                    if (string.IsNullOrEmpty(viewName))
                    {
                        viewName = item.viewName;
                    }

                    // item.background must be a string ColorConverter can parse, such as
                    // "#336699"; a null or invalid value throws out of BindData. Each label gets
                    // its own new brush, so Label_MouseDown can change its Opacity without
                    // touching other labels.
                    var label = new Label
                    {
                        Content = viewName,
                        Tag = item,
                         BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff")),
                        FontSize = item.fontSize,
                        Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff")),
                        Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(item.background)),
                        VerticalContentAlignment = VerticalAlignment.Center,
                        HorizontalContentAlignment = HorizontalAlignment.Center,
                        BorderThickness = new Thickness(0,0,1,1)
                    };
                    // Pressing only dims the label; the item's action runs on mouse up.
                    label.MouseUp += Label_MouseUp;
                    label.MouseDown += Label_MouseDown;

                    gdMain.Children.Add(label);
                    // item.row and item.col are zero-based grid indexes and the spans count cells,
                    // matching the definitions created in Init.
                    Grid.SetRow(label, item.row);
                    Grid.SetColumn(label, item.col);
                    Grid.SetRowSpan(label, item.rowSpan);
                    Grid.SetColumnSpan(label, item.colSpan);
                }

                //翻页区
                if (pageCount > 1)
                {
                    // The pager is a horizontal strip of a 60-pixel left arrow, a centre label
                    // ActualWidth − 121 pixels wide showing text such as "2/3", and a 60-pixel
                    // right arrow.
                    StackPanel sp = new StackPanel
                    {
                        Height=30,
                        Width = this.ActualWidth,
                        Orientation=System.Windows.Controls.Orientation.Horizontal
                    };

                    //向上翻
                    Image up = new Image
                    {
                        Height = 30,
                        Width = 60,
                        Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/SettleAccountsImages/kc-functioncontorl-left.png", UriKind.Relative))
                    };
                    // page is the captured parameter of this BindData call; --page changes it and
                    // BindData wraps the result, so on page 1 of 3 the left arrow shows page 3.
                    // Each call rebuilds the strip with fresh handlers bound to the new page.
                    up.MouseLeftButtonDown += new MouseButtonEventHandler((s, e) =>
                    {
                        if (e != null)
                        {
                            e.Handled = true;
                        }
                        BindData(--page);
                    });
                   
                    // Touch input takes the same action as a left click.
                    up.TouchDown += new EventHandler<TouchEventArgs>((s, e) =>
                    {
                        if (e != null)
                        {
                            e.Handled = true;
                        }
                        BindData(--page);
                    });
                    // MouseDown and MouseUp only swap between the pressed and normal arrow images;
                    // paging itself happens in the handlers above.
                    up.MouseDown += new MouseButtonEventHandler((s, e) =>
                    {
                        if (e != null)
                        {
                            e.Handled = true;
                        }
                        up.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/SettleAccountsImages/kc-functioncontorl-left-on.png", UriKind.Relative));
                    });
                    up.MouseUp += new MouseButtonEventHandler((s, e) =>
                    {
                        if (e != null)
                        {
                            e.Handled = true;
                        }
                        up.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/SettleAccountsImages/kc-functioncontorl-left.png", UriKind.Relative));
                    });
                    sp.Children.Add(up);


                    //中间显示
                    sp.Children.Add(new Label
                    {
                        Height = 30,
                        Width = this.ActualWidth-121,
                        HorizontalContentAlignment=System.Windows.HorizontalAlignment.Center,
                        Content = string.Concat(page, "/", pageCount),
                        FontSize = 18,
                        FontWeight = FontWeights.Bold,
                        Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#eeeeee"))
                    });

                    //向下翻
                    Image down = new Image
                    {
                        Height = 30,
                        Width = 60,
                        Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/SettleAccountsImages/kc-functioncontorl-right.png", UriKind.Relative))
                    };
                    // Moves forward one page the same way; on the last page ++page exceeds
                    // pageCount and BindData wraps it to page 1.
                    down.MouseLeftButtonDown += new MouseButtonEventHandler((s, e) =>
                    {
                        if (e != null)
                        {
                            e.Handled = true;
                        }
                         BindData(++page);
                    });
                    down.TouchDown += new EventHandler<TouchEventArgs>((s, e) =>
                    {
                        if (e != null)
                        {
                            e.Handled = true;
                        }
                        BindData(++page);
                    });
                    down.MouseDown += new MouseButtonEventHandler((s, e) =>
                    {
                        if (e != null)
                        {
                            e.Handled = true;
                        }
                        down.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/SettleAccountsImages/kc-functioncontorl-right-on.png", UriKind.Relative));
                    });
                    down.MouseUp += new MouseButtonEventHandler((s, e) =>
                    {
                        if (e != null)
                        {
                            e.Handled = true;
                        }
                        down.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/SettleAccountsImages/kc-functioncontorl-right.png", UriKind.Relative));
                    });
                    sp.Children.Add(down);

                    gdMain.Children.Add(sp);
                    // The pager's row index equals config.row, the row added in Init after item
                    // rows 0 to config.row − 1, and the strip spans config.col columns.
                    Grid.SetRow(sp, config.row);
                    Grid.SetColumn(sp, 0);
                    Grid.SetRowSpan(sp, 1);
                    Grid.SetColumnSpan(sp,config.col);
                }
            }
        }

        /// <summary>
        /// Dims the label's background to 70% opacity as press feedback, which Label_MouseUp
        /// restores; any exception is swallowed.
        /// </summary>
        private void Label_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                Label label = sender as Label;
                if (label != null)
                {
                    label.Background.Opacity = 0.7;
                }
            }
            catch (Exception)
            {
                return;
            }
        }

        /// <summary>
        /// Restores full opacity, then dispatches on the item stored in the Tag: "functionControl"
        /// items go to CellClick subscribers, while any other pluginName is looked up in
        /// Public.Pluggers. All exceptions are caught and dropped, so a failing plugin ends the
        /// click silently.
        /// </summary>
        private void Label_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                Label label = sender as Label;
                if (label != null)
                {
                    if (label.Tag != null)
                    {
                        label.Background.Opacity = 1;

                        FunctionControlConfigDataViewModel para = label.Tag as FunctionControlConfigDataViewModel;
                        if (para.pluginName == "functionControl")
                        {
                            if (CellClick != null)
                            {
                                CellClick(label, e);
                            }
                        }
                        else
                        {
                            // Each entry pairs a type (Item1) with a plugin name (Item2); a name
                            // with no matching entry does nothing, and break stops at the first
                            // match, so with duplicate names only the first runs.
                            foreach (var plugger in Public.Pluggers)
                            {
                                if (plugger.Item2 == para.pluginName)
                                {
                                    // A new plugin instance is created by reflection on every
                                    // click, then given this control and the item's data before it
                                    // is shown or executed.
                                    IPlugger plug = plugger.Item1.Assembly.CreateInstance(plugger.Item1.FullName) as IPlugger;
                                    plug.Register(this);
                                    plug.Register(para.data);

                                    // With an empty command the content control is shown only when
                                    // its direct base type is named Window; it then opens as a
                                    // modal dialog owned by this control's window and kept out of
                                    // the taskbar, so ShowDialog blocks here until it closes.
                                    if (para.command == "")
                                    {
                                        if (plug.GetContentControl().GetType().BaseType.Name == "Window")
                                        {
                                            Window win = plug.GetContentControl() as Window;
                                            win.ShowInTaskbar = false;
                                            win.Owner = Window.GetWindow(this);
                                            win.ShowDialog();
                                        }
                                    }
                                    else
                                    {
                                        plug.Execute(para.command);
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                return;
            }
        }

        /// <summary>
        /// 获取功能键名称
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private string getLabelName(string key)
        {
            // Maps the two-digit function codes "00" to "20" to localized names from application
            // resources; any other key is returned unchanged, so "21" shows as "21". FindResource
            // throws when a resource key is missing, and BindData does not catch it.
            switch (key)
            {
                case "00":
                    return Application.Current.FindResource("str_Quantity").ToString(); //数量
                case "01":
                    return Application.Current.FindResource("m_0").ToString(); //整单折扣
                case "02":
                    return Application.Current.FindResource("str_Coupon").ToString(); //优惠券
                case "03":
                    return Application.Current.FindResource("str_Reprint").ToString(); //补打
                case "04":
                    return Application.Current.FindResource("str_PlaceOrder").ToString(); //下单
                case "05":
                    return Application.Current.FindResource("str_GetbillOrder").ToString(); //催单
                case "06":
                    return Application.Current.FindResource("str_Deleteorder1").ToString(); //删单
                case "07":
                    return Application.Current.FindResource("str_Writeoff").ToString(); //账单核销
                case "08":
                    return Application.Current.FindResource("m_1").ToString(); //整单赠送
                case "09":
                    return Application.Current.FindResource("m_3").ToString(); //取消整单
                case "10":
                    return Application.Current.FindResource("m_2").ToString(); //免单
                case "11":
                    return Application.Current.FindResource("str_Gift").ToString(); //赠送
                case "12":
                    return Application.Current.FindResource("str_halfprice").ToString(); //折半
                case "13":
                    return Application.Current.FindResource("discount_2").ToString(); //折扣
                case "14":
                    return Application.Current.FindResource("str_refund").ToString(); //退菜
                case "15":
                    return Application.Current.FindResource("str_Recharge").ToString(); //钱包
                case "16":
                    return Application.Current.FindResource("m_202106071102").ToString(); //菜式折扣
                case "17":
                    return Application.Current.FindResource("m_202111151010").ToString();//合单
                case "18":
                    return Application.Current.FindResource("m_202111151012").ToString();//拆单
                case "19":
                    return Application.Current.FindResource("m_202206271008").ToString();//菜式赠送
                case "20":
                    return Application.Current.FindResource("m_202206271009").ToString();//整单改价
                default:
                    return key;
            }
        }
    }
}
