/*
 * Shows a full-width dialog for picking a table that is not empty. Area buttons fill a one-row
 * grid: a fixed "All" button comes first, then up to six areas per page. Checking an area fetches
 * the table status list from the table service, drops tables whose status is 0, filters the rest
 * by area and lays out 34 tables per page in a 5 by 7 grid. Choosing a table closes the window
 * with DialogResult true and raises OnSuccessed with the table number and its record from the
 * unfiltered list, while the close button raises it with an empty number and a blank record. The
 * area and table next buttons both wrap back to page 0 after the last page, tracked in the index
 * and count fields.
 */
using PelvaVia.Catering.Commons;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Service.Table;
using PelvaVia.Catering.Models;

namespace PelvaVia.Catering.UIs.WpfPos.OpenTable
{
    /// <summary>
    /// CombineTable.xaml 的交互逻辑
    /// </summary>
    public partial class CombineTable : Window
    {
        /// <summary>
        /// Created up front so LoadTables can hide it when there are 34 tables or fewer before
        /// InitImageButton has ever run. InitImageButton replaces it with a new instance on each
        /// table load that needs paging.
        /// </summary>
        Image img_nextTable = new Image();

        /// <summary>
        /// Zero-based page of tables shown; reset to 0 whenever an area is checked.
        /// </summary>
        private int tablePage_index;

        /// <summary>
        /// Number of table pages, recomputed by each LoadTables call.
        /// </summary>
        private int tablePage_count;

        /// <summary>
        /// Zero-based page of area buttons; nothing here resets it, so it persists between area
        /// reloads.
        /// </summary>
        private int locPage_index;

        private int locPage_count;

        /// <summary>
        /// Set true once the table next button is used, and nothing here sets it back. From then
        /// on, each table reload moves keyboard focus to the first table.
        /// </summary>
        private bool turnpage;

        /// <summary>
        /// Area id taken from the checked area button's Tag; 0 means the "All" button and shows
        /// tables of every area.
        /// </summary>
        private int currentLocId;

        /// <summary>
        /// Scratch reference reused by the area and table handlers, so it only holds whichever
        /// button was handled last.
        /// </summary>
        private RadioButton rad;

        private RadioButton ra;

        private RadioButton rad_table;

        /// <summary>
        /// Unfiltered result of the last GetTable call, kept for the lookup in Rad_table_Click.
        /// </summary>
        private List<TableStatusReturnClass> listTable;

        static List<Tables> LocTablesList = new List<Tables>();
        public CombineTable()
        {
            this.InitializeComponent();
            this.ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            // Loading areas checks the "All" button, whose Checked handler loads the first page of
            // tables, so the window opens with both grids filled.
            GetBusinessLoc();
        }

        #region 获取餐厅区域

        /// <summary>
        /// 获取区域加载分页
        /// </summary>
        private void GetBusinessLoc()
        {
            WriteLog(App.Current.TryFindResource("str_Receiveareaoperation").ToString());
            try
            {
                // Exceptions are swallowed, leaving any area buttons already added in place.
                this.LoadBusinessLocs(BasicsStaticInformationClass.businesslocList, 0);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 加载区域
        /// </summary>
        /// <param name="listLoc"></param>
        private void LoadBusinessLocs(List<businessloc> listLoc, int index_page)
        {
            this.grd_loc.Children.Clear();
            int count = listLoc.Count;
            // Ceiling of count/6: 13 areas give 13 % 6 = 1, so 13 / 6 + 1 = 3 pages.
            int page_count = (count % 6 == 0) ? (count / 6) : (count / 6 + 1);
            locPage_count = page_count;
            if (count > 6)
            {
                this.img_nextLoc.Visibility = Visibility.Visible;
            }
            else
            {
                this.img_nextLoc.Visibility = Visibility.Hidden;
            }

            // Column 0 always holds the "All" button, and columns 1 to 6 hold up to six areas of
            // the current page.
            for (int g = 0; g < 7; g++)
            {
                if (g == 0)
                {
                    rad = new RadioButton();
                    rad.Content = App.Current.TryFindResource("str_All").ToString();
                    rad.Tag = 0;
                    rad.Checked += new RoutedEventHandler(Rad_Loc_Checked);
                    rad.TouchDown += new EventHandler<TouchEventArgs>(Rad_Loc_Checked);
                    rad.GotFocus += new RoutedEventHandler(Rad_Loc_GotFocus);
                    rad.Style = (System.Windows.Style)this.FindResource("rabtn_loc");
                    grd_loc.Children.Add(rad);
                    Grid.SetColumn(rad, g);
                    if (g == 0)
                    {
                        // Checking the new button raises Checked, so every area page load, paging
                        // included, reselects "All" and reloads all tables. Focus raises GotFocus,
                        // which wires the keyboard handler.
                        rad.IsChecked = true;
                        rad.Focus();
                    }

                }
                else
                {
                    // Maps column g to list position page * 6 + g - 1, so on page 1, column 3
                    // reads listLoc[8]. Columns past the end of the list stay empty.
                    if (index_page * 6 + g - 1 < count)
                    {
                        rad = new RadioButton();
                        rad.Content = listLoc[index_page * 6 + g - 1].blname;
                        rad.Tag = listLoc[index_page * 6 + g - 1].blid;
                        rad.Checked += new RoutedEventHandler(Rad_Loc_Checked);
                        rad.TouchDown += new EventHandler<TouchEventArgs>(Rad_Loc_Checked);
                        rad.GotFocus += new RoutedEventHandler(Rad_Loc_GotFocus);
                        rad.Style = (System.Windows.Style)this.FindResource("rabtn_loc");
                        grd_loc.Children.Add(rad);
                        Grid.SetColumn(rad, g);
                    }
                }
            }
        }
        /// <summary>
        /// 当区域选中的时候，按Enter焦点会跳到桌台
        /// 按→键的时候，如果在此行最后一个，会自动转到下一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rad_Loc_GotFocus(object sender, RoutedEventArgs e)
        {
            // Only with the full keyboard option is the focused area checked and given key
            // handling. Detaching before attaching keeps a single subscription however often the
            // button gains focus.
            if (Public.isFullKeyboard == true)
            {
                rad = new RadioButton();
                rad = sender as RadioButton;
                rad.IsChecked = true;
                rad.PreviewKeyDown -= new KeyEventHandler(Rad_Loc_PreviewKeyDown);
                rad.PreviewKeyDown += new KeyEventHandler(Rad_Loc_PreviewKeyDown);
            }
           
        }

        private void Rad_Loc_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            rad = new RadioButton();
            rad = sender as RadioButton;
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                if (grd_table.Children.Count > 0)
                {
                    // The first child of the table grid is the page's first table, because tables
                    // are added before the next image.
                    ra = grd_table.Children[0] as RadioButton;
                    ra.IsChecked = true;
                    ra.Focus();
                }
            }
            else
            {
                if (e.Key == Key.Right)
                {
                    // Pressing Right on the last area column pages the areas forward. It calls the
                    // area next handlers directly with null arguments, which they accept.
                    if (Grid.GetColumn(rad) == 6)
                    {
                        this.Img_Next_MouseDown(null, null);
                        this.Img_Next_MouseUp(null, null);
                    }
                }
            }

        }

        /// <summary>
        /// 区域点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rad_Loc_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            rad = new RadioButton();
            rad = sender as RadioButton;
            rad.IsChecked = true;
            rad.Focus();
            // Tag is 0 for "All" or the area's blid. The table page resets so that a new area
            // starts on its first page.
            currentLocId = Convert.ToInt32(rad.Tag.ToString());
            tablePage_index = 0;
            LoadTables(currentLocId, 0);
        }
        #endregion

        #region 获取桌台并加载
        /// <summary>
        /// 获取所有桌台 type=BT
        /// </summary>
        private List<TableStatusReturnClass> GetTable()
        {
            // Any exception yields null, which LoadTables treats like an empty list, leaving the
            // table grid cleared.
            try
            {
                ShareTableStatusRequest stsRequest = new ShareTableStatusRequest();
                stsRequest.computerip = Public.LocalIpV4HostIP;
                stsRequest.type = "BT";
                return new TableService().GetTableStatus<TableStatusReturnClass>(stsRequest,true);
            }
            catch
            {

            }
            return null;
        }
        /// <summary>
        /// 加载桌台
        /// </summary>
        /// <param name="locId"></param>
        /// <param name="index"></param>
        public void LoadTables(int locId, int index)
        {
            this.grd_table.Children.Clear();
            listTable = new List<TableStatusReturnClass>();
            // Tables are fetched again from the service on every area change and every page turn.
            listTable = GetTable();
            if (listTable != null && listTable.Count > 0)
            {
                TableStatusReturnClass acm = new TableStatusReturnClass();
                List<TableStatusReturnClass> listTables = new List<TableStatusReturnClass>();
                foreach (var item in listTable)
                {
                    if (item.tablestatus != 0)//去除空台,空台不需要加载
                    {

                        //如果区域id == 0（全部区域）显示桌台列表
                        if (currentLocId == 0)
                        {
                            // Copies only these fields into a new object, so setting tablenames
                            // and tablenos below changes the copies, not the records kept in
                            // listTable.
                            acm = new TableStatusReturnClass();
                            acm.tablestatus = item.tablestatus;
                            acm.tableno = item.tableno;
                            acm.tablename = item.tablename;
                            acm.tableid = item.tableid;
                            acm.member = item.member;
                            acm.blid = item.blid;
                            acm.printflag = item.printflag;
                            listTables.Add(acm);

                        }
                        //如果选择了某个区域，显示该区域中的桌台
                        else if (item.blid == currentLocId)
                        {
                            acm = new TableStatusReturnClass();
                            acm.tablestatus = item.tablestatus;
                            acm.tableno = item.tableno;
                            acm.tablename = item.tablename;
                            acm.tableid = item.tableid;
                            acm.member = item.member;
                            acm.blid = item.blid;
                            acm.printflag = item.printflag;

                            listTables.Add(acm);
                        }
                    }

                }

                int count = listTables.Count;
                // Ceiling of count/34: 70 tables give 70 % 34 = 2, so 70 / 34 + 1 = 3 pages.
                int page_count = (count % 34 == 0) ? (count / 34) : (count / 34 + 1);
                tablePage_count = page_count; ;
                // Five rows of seven cells make 35, but the break below skips row 4 column 6. That
                // leaves 34 tables per page and frees that cell for the next image.
                for (int a = 0; a < 5; a++)
                {
                    for (int i = 0; i < 7; i++)
                    {
                        // Position in the filtered list is row * 7 + column + page * 34; row 2,
                        // column 3 on page 1 is 14 + 3 + 34 = 51.
                        if (a * 7 + i + index * 34 < count)
                        {
                            if (a == 4)
                            {
                                if (i == 6)
                                {
                                    break;
                                }
                            }
                            rad_table = new RadioButton();
                            rad_table.Content = listTables[a * 7 + i + index * 34].tableno;
                            rad_table.Tag = listTables[a * 7 + i + index * 34].tableid;
                            // Uid keeps that absolute list position as text.
                            rad_table.Uid = (a * 7 + i + index * 34).ToString();
                            rad_table.Click += new RoutedEventHandler(Rad_table_Click);
                            rad_table.TouchDown += new EventHandler<TouchEventArgs>(Rad_table_Click);
                            rad_table.Style = (System.Windows.Style)this.FindResource("rad_table");
                            if (listTables[a * 7 + i + index * 34].tablestatus == 2)//用餐中
                            {
                                var bc = new BrushConverter();
                                rad_table.Background = (Brush)bc.ConvertFromString("#8D62D8");
                            }
                            // With no name, tablenames takes the table number and tablenos is
                            // empty; otherwise tablenames takes the name and tablenos the number.
                            // The record then becomes the button's DataContext.
                            if (listTables[a * 7 + i + index * 34].tablename == "" || listTables[a * 7 + i + index * 34].tablename == null)
                            {
                                listTables[a * 7 + i + index * 34].tablenames = listTables[a * 7 + i + index * 34].tableno;
                                listTables[a * 7 + i + index * 34].tablenos = "";
                            }
                            else
                            {
                                listTables[a * 7 + i + index * 34].tablenames = listTables[a * 7 + i + index * 34].tablename;
                                listTables[a * 7 + i + index * 34].tablenos = listTables[a * 7 + i + index * 34].tableno;
                            }
                            rad_table.DataContext = listTables[a * 7 + i + index * 34];
                            grd_table.Children.Add(rad_table);
                            Grid.SetColumn(rad_table, i);
                            Grid.SetRow(rad_table, a);
                            if (a == 0)
                            {
                                if (i == 0)
                                {
                                    // The first table on each page starts checked, but it takes
                                    // focus only after a page turn, as set by turnpage.
                                    rad_table.IsChecked = true;
                                    if (turnpage)
                                    {
                                        rad_table.Focus();
                                    }


                                }
                            }


                        }
                    }
                }
                if (count > 34)//如果总量大于34则显示翻页按钮
                {
                    // LoadTables has already cleared and refilled the grid, so a fresh image goes
                    // into the cell the loop left free.
                    InitImageButton();
                }
                else
                {
                    img_nextTable.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// 桌台点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rad_table_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            rad = new RadioButton();
            rad = sender as RadioButton;
                this.rad.IsChecked = true;
                // Content is the table number, and the record is looked up by that number in the
                // unfiltered listTable, so the subscriber gets the original record, not the copy.
                // SingleOrDefault returns null when nothing matches and throws when two records
                // share the number.
                string ztcode = rad.Content.ToString();
                TableStatusReturnClass tsrcs = new TableStatusReturnClass();
                // When listTable is empty, the blank object created above is passed on.
                if (listTable.Count > 0)
                {
                    tsrcs = listTable.SingleOrDefault(t => t.tableno == ztcode);
                }
                // Setting DialogResult ends the dialog, and the event is raised only after Close,
                // so handlers run with the window already closed.
                this.DialogResult = true;
                this.Close();

                OnSuccessed(ztcode, tsrcs);
            
        }
        #endregion

        /// <summary>
        /// 加载桌台翻页按钮
        /// </summary>
        private void InitImageButton()
        {
            // A new image is built each time because LoadTables cleared the grid that held the
            // previous one.
            img_nextTable = new Image();
            Uri uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_table.png", UriKind.Absolute);
            img_nextTable.Source = new BitmapImage(uri);
            img_nextTable.Width = 85;
            img_nextTable.Height = 60;
            img_nextTable.Margin = new Thickness(0, 3, 0, 0);
            
            img_nextTable.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            img_nextTable.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            img_nextTable.Visibility = Visibility.Visible;
            img_nextTable.MouseLeftButtonDown += new MouseButtonEventHandler(Img_nextTable_MouseDown);
            img_nextTable.TouchDown += new EventHandler<TouchEventArgs>(Img_nextTable_MouseDown);
            img_nextTable.MouseUp += new MouseButtonEventHandler(Img_nextTable_MouseUp);
            grd_table.Children.Add(img_nextTable);
            // Row 4, column 6 is the cell the table loop leaves empty.
            Grid.SetColumn(img_nextTable, 6);
            Grid.SetRow(img_nextTable, 4);
        }

        private void Img_nextTable_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Shows the pressed picture; the MouseUp handler restores the normal one.
            Uri uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_table_on.png", UriKind.Absolute);
            img_nextTable.Source = new BitmapImage(uri);
            // Advances with wrap-around: with 3 pages, index 2 gives 2 + 1 < 3 false, so it
            // returns to 0.
            if (tablePage_index + 1 < tablePage_count)
            {
                tablePage_index++;
            }
            else
            {
                tablePage_index = 0;
            }
            turnpage = true;
            // The reload runs InitImageButton again, which replaces img_nextTable with a new
            // image.
            LoadTables(currentLocId, tablePage_index);
        }

        private void Img_nextTable_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            Uri uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_table.png", UriKind.Absolute);
            // Acts on whatever img_nextTable refers to now, which after a reload is the newly
            // built image.
            img_nextTable.Source = new BitmapImage(uri);
        }

        #region 桌台合并时，写系统运行日志
        /// <summary>
        /// 桌台合并时，写系统运行日志
        /// </summary>
        /// <param name="content"></param>
        private void WriteLog(string content)
        {
            // Every entry is filed under the localized table-sharing interface title, with content
            // as the detail.
            SettleAccounts.Api.WriteLog(App.Current.TryFindResource("str_Operationinterfacefortablesharing").ToString(), content);
        }
        #endregion

        #region 左右箭头事件
        /// <summary>
        /// 左右箭头事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Img_Next_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            Uri uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_loc_on.png", UriKind.Absolute);
            // img_nextLoc is declared in XAML and survives reloads, unlike the table image.
            img_nextLoc.Source = new BitmapImage(uri);
            // Same wrap-around as the table pager: after the last area page it returns to page 0.
            if (locPage_index + 1 < locPage_count)
            {
                locPage_index++;
            }
            else
            {
                locPage_index = 0;
            }
            // Reloading the areas checks "All" again, so the table grid also resets to all areas.
            LoadBusinessLocs(BasicsStaticInformationClass.businesslocList, locPage_index);
        }

        private void Img_Next_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            Uri uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_loc.png", UriKind.Absolute);
            img_nextLoc.Source = new BitmapImage(uri);
        }
        #endregion

        #region 返回事件
        /// <summary>
        /// 返回按钮事件（预留回传数据）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gdClse_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                rad = null;
                ra = null;
                rad_table = null;
            }
            catch (Exception)
            { }
            // Both grids are emptied before the window closes.
            this.grd_loc.Children.Clear();
            this.grd_table.Children.Clear();
            this.DialogResult = false;
            this.Close();

            // An empty table number and a blank record tell the subscriber that no table was
            // chosen. It is raised after the window has closed with DialogResult false.
            OnSuccessed("", new TableStatusReturnClass());
            WindowCommon.FlushMemory();
        }
        #endregion

        #region 自定义委托

        /// <summary>
        /// 自定义委托
        /// </summary>
        /// <param name="ztcode">桌台号</param>
        /// <param name="model">桌台信息</param>
        public delegate void OnSuccessHandler(string ztcode, TableStatusReturnClass model);

        /// <summary>
        /// Raised after the window closes, by both the table click handler and the close handler.
        /// </summary>
        public event OnSuccessHandler OnSuccessed;
        #endregion
    }
}
