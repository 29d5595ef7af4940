/*
 * Lets the operator pick a table to move from, on a touch or keyboard screen. The constructor
 * queues a thread-pool item that builds the area bar on the UI thread. Checking an area button
 * fetches table statuses once into a cache and fills a paged 5×7 grid of occupied tables. Clicking
 * a table opens SwitchTableTarget for it, or, when its shareflag is set, first opens
 * SwitchTableDtList so a bill can be chosen. The rad, currentLocId, page indexes and cached status
 * list are shared fields that every handler reads and overwrites.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Service.Table;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Threading;
namespace PelvaVia.Catering.UIs.WpfPos.OpenTable
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    /// SwitchTable.xaml 的交互逻辑
    /// </summary>
    public partial class SwitchTable : Window
    {
        /// <summary>
        /// Zero-based page of the table grid; reset to 0 each time an area is checked and wrapped
        /// back to 0 after the last page.
        /// </summary>
        private int tablePage_index;//餐台变动index
        private int tablePage_count;//餐台页数
        private int locPage_index;//区域变动index
        private int locPage_count;//区域页数
        /// <summary>
        /// This initial Image is never added to the grid; InitImageButton replaces the field with a
        /// new Image on each reload that needs paging, and the press/release handlers act on
        /// whichever instance is current.
        /// </summary>
        private Image img_nextTable = new Image();
        /// <summary>
        /// Set only by the next-table button and never cleared, so after the first page turn every
        /// later grid rebuild also moves keyboard focus to the first table.
        /// </summary>
        private bool turnpage;
        /// <summary>
        /// blid of the checked area button, or 0 for the All button; LoadTables filters by this
        /// field rather than by its locId argument.
        /// </summary>
        private int currentLocId;
        /// <summary>
        /// Filled by the first successful GetTable call and then reused for every area and page,
        /// and also searched by Rad_table_Click to find a clicked table.
        /// </summary>
        private List<TableStatusReturnClass> tableStatusRequestCls = new List<TableStatusReturnClass>();//加载桌台信息
        /// <summary>
        /// Table number to move from; set from the clicked button, or from the SelectChange
        /// callback of SwitchTableDtList.
        /// </summary>
        private string ztcode = "";//主台号

        public SwitchTable()
        {
            InitializeComponent();
            ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            // GetBusinessLoc marshals back to the UI thread itself, so the constructor returns
            // before the area bar exists.
            ThreadPool.QueueUserWorkItem(GetBusinessLoc);
        }

        private void GetBusinessLoc(object stata)
        {
            WriteLog(Application.Current.TryFindResource("str_Receiveareaoperation").ToString());//接收区域操作
            try
            {
                // WPF controls may only be created on the dispatcher thread, so the area bar is
                // built through Invoke; any exception from loading is caught below and dropped.
                this.Dispatcher.Invoke(new Action(delegate
                {
                    LoadBusinessLocs(BasicsStaticInformationClass.businesslocList, 0);//加载区域
                }));
            }
            catch (Exception ex)
            { }
        }

        #region 内存释放
        private RadioButton rad;
        private RadioButton rad_table;
        /// <summary>
        /// Drops the references to the last area and table buttons and empties both grids before
        /// closing, then calls WindowCommon.FlushMemory.
        /// </summary>
        private void gdClse_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                rad = null;
                rad_table = null;
            }
            catch (Exception ex)
            { }
            grd_loc.Children.Clear();
            grd_table.Children.Clear();
            Close();
            WindowCommon.FlushMemory();
        }
        #endregion

        #region 加载区域信息
        /// <summary>
        /// 加载区域信息
        /// </summary>
        /// <param name="listLoc"></param>
        /// <param name="index_page"></param>
        private void LoadBusinessLocs(List<businessloc> listLoc, int index_page)
        {
            // Slots 1 to 6 of the bar take six areas per page, with slot 0 kept for All.
            grd_loc.Children.Clear();
            int locCount = listLoc.Count;
            // Ceiling division: 13 areas gives 13 / 6 = 2 plus one for the remainder, so 3 pages
            // and the next arrow shown.
            int pageCount = locCount % 6 == 0 ? locCount / 6 : locCount / 6 + 1;
            locPage_count = pageCount;
            if (locCount > 6)
            {
                img_nextLoc.Visibility = Visibility.Visible;
            }
            else
            {
                img_nextLoc.Visibility = Visibility.Hidden;
            }
            // Column 0 is always All (Tag 0); column j shows area index_page*6 + j - 1, so on page
            // 1 column 1 shows area 6. On the last page, columns past the list stay empty.
            for (int j = 0; j < 7; j++)
            {
                if (j == 0)
                {
                    rad = new RadioButton();
                    rad.Content = Application.Current.TryFindResource("str_All").ToString(); //全部
                    rad.Tag = 0;
                    rad.Checked += Rad_Loc_Checked;
                    rad.TouchDown += Rad_Loc_Checked;
                    rad.GotFocus += Rad_Loc_GotFocus;
                    rad.Style = (Style)this.FindResource("rabtn_loc");
                    grd_loc.Children.Add(rad);
                    Grid.SetColumn(rad, j);
                    if (j == 0)
                    {
                        // Checking a new button raises Checked, so each rebuild of the area bar
                        // also reloads the table grid for All from page 0.
                        rad.IsChecked = true;
                        rad.Focus();
                    }
                }
                else if (index_page * 6 + j - 1 < locCount)
                {
                    rad = new RadioButton();
                    rad.Content = listLoc[index_page * 6 + j - 1].blname;
                    rad.Tag = listLoc[index_page * 6 + j - 1].blid;
                    rad.Checked += Rad_Loc_Checked;
                    rad.TouchDown += Rad_Loc_Checked;
                    rad.GotFocus += Rad_Loc_GotFocus;
                    rad.Style = (Style)this.FindResource("rabtn_loc");
                    grd_loc.Children.Add(rad);
                    Grid.SetColumn(rad, j);
                }
            }

        }

        /// <summary>
        /// Only in full-keyboard mode does focus select an area; the key handler is removed before
        /// it is added, so it runs once per key press.
        /// </summary>
        private void Rad_Loc_GotFocus(object sender, RoutedEventArgs e)
        {
            if (Commons.Public.isFullKeyboard)
            {
                rad = sender as RadioButton;
                rad.IsChecked = true;
                rad.PreviewKeyDown -= Rad_Loc_PreviewKeyDown;
                rad.PreviewKeyDown += Rad_Loc_PreviewKeyDown;
            }
        }

        private void Rad_Loc_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            RadioButton choose = sender as RadioButton;
            // Enter moves the checked state and focus from the area bar to the first table button
            // in the grid.
            if (e.Key == Key.Return || e.Key == Key.Return)
            {
                if (grd_table.Children.Count > 0)
                {
                    rad = grd_table.Children[0] as RadioButton;
                    rad.IsChecked = true;
                    rad.Focus();
                }
            }
            else if (e.Key == Key.Right)
            {
                // Column 6 is the last area slot, so Right there turns the area page, running the
                // press and release handlers in that order.
                if (Grid.GetColumn(choose) == 6)
                {
                    Img_Next_MouseDown(null, null);
                    Img_Next_MouseUp(null, null);
                }
            }
        }


        private void Rad_Loc_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Also wired to TouchDown; Invoke from the UI thread runs the delegate right away.
            Dispatcher.Invoke(new Action(() =>
            {
                rad = sender as RadioButton;
                rad.IsChecked = true;
                rad.Focus();
                // Tag holds the area blid, or 0 for All, which LoadTables treats as no area
                // filter.
                currentLocId = Convert.ToInt32(rad.Tag.ToString());
                tablePage_index = 0;
                LoadTables(currentLocId, 0);
            }));
        }
        #endregion

        #region 获取桌台信息
        /// <summary>
        /// Asks TableService for the status of every table for this machine's IPv4 address and
        /// returns null on any exception, which LoadTables turns into an empty list.
        /// </summary>
        private List<TableStatusReturnClass> GetTable()
        {
            try
            {
                ShareTableStatusRequest shareTableStatusRequestCls = new ShareTableStatusRequest();
                shareTableStatusRequestCls.computerip = Commons.Public.LocalIpV4HostIP;
                shareTableStatusRequestCls.type = "HT";

                return new TableService().GetTableStatus<TableStatusReturnClass>(shareTableStatusRequestCls, true);
            }
            catch
            {
                return null;
            }
        }
        #endregion

        #region 加载桌台
        /// <summary>
        ///加载桌台
        /// </summary>
        /// <param name="locId"></param>
        /// <param name="index"></param>
        public void LoadTables(int locId, int index)
        {
            grd_table.Children.Clear();
            // Statuses are fetched only while the cached list is empty, so changing area or page
            // reuses the first result. If the fetch failed, the empty list is fetched again later.
            if (tableStatusRequestCls != null && tableStatusRequestCls.Count <= 0)
            {
                tableStatusRequestCls = GetTable() ?? new List<TableStatusReturnClass>();
            }
            // Only tables with a tablestatus other than 0 are shown. Each shown entry is a new
            // object with selected fields copied, so the display fields set below change the
            // copies and not the cache.
            if (tableStatusRequestCls != null && tableStatusRequestCls.Count > 0)
            {
                List<TableStatusReturnClass> shownTables = new List<TableStatusReturnClass>();
                foreach (var item in tableStatusRequestCls)
                {
                    if (item.tablestatus != 0)
                    {
                        if (currentLocId == 0)
                        {
                            var table = new TableStatusReturnClass();
                            table.tablestatus = item.tablestatus;
                            table.tableno = item.tableno;
                            table.tablename = item.tablename;
                            table.tableid = item.tableid;
                            table.member = item.member;
                            table.blid = item.blid;
                            table.printflag = item.printflag;
                            shownTables.Add(table);
                        }
                        else
                        {
                            if (item.blid == currentLocId)
                            {
                                var table = new TableStatusReturnClass();
                                table.tablestatus = item.tablestatus;
                                table.tableno = item.tableno;
                                table.tablename = item.tablename;
                                table.tableid = item.tableid;
                                table.member = item.member;
                                table.blid = item.blid;
                                table.printflag = item.printflag;
                                shownTables.Add(table);
                            }
                        }

                    }
                }

                int DtCount = shownTables.Count;
                // A page holds 34 tables: the grid is 5 rows by 7 columns, and row 4 column 6 is
                // kept for the next-page image. For 40 tables, 40 / 34 = 1 plus one for the
                // remainder gives 2 pages, and page 1 shows entries 34 to 39 in row 0.
                int pageCount = DtCount % 34 == 0 ? DtCount / 34 : DtCount / 34 + 1;
                this.tablePage_count = pageCount;
                for (int m = 0; m < 5; m++)
                {
                    for (int n = 0; n < 7; n++)
                    {
                        if (m * 7 + n + index * 34 < DtCount)
                        {
                            // Stops filling the last row before column 6, the cell InitImageButton
                            // uses.
                            if (m == 4 && n == 6)
                                break;
                            rad_table = new RadioButton();
                            rad_table.Content = shownTables[m * 7 + n + index * 34].tableno;
                            rad_table.Tag = shownTables[m * 7 + n + index * 34].tableid;
                            // Uid records the entry's index in the filtered list across all pages,
                            // not its cell position.
                            rad_table.Uid = (m * 7 + n + index * 34).ToString();
                            rad_table.Click += Rad_table_Click;
                            rad_table.TouchDown += Rad_table_Click;
                            rad_table.Style = (Style)this.FindResource("rad_table");
                            // Status 2 and status 4 get their own background colours; any other
                            // status keeps the style's background.
                            if (shownTables[m * 7 + n + index * 34].tablestatus == 2)
                            {
                                BrushConverter bc = new BrushConverter();
                                rad_table.Background = (Brush)bc.ConvertFromString("#8D62D8");
                            }
                            if (shownTables[m * 7 + n + index * 34].tablestatus == 4)
                            {
                                BrushConverter bc = new BrushConverter();
                                rad_table.Background = (Brush)bc.ConvertFromString("#888888");
                            }
                            // The DataContext gets tablenames and tablenos: with no name, the
                            // number stands in as the name and tablenos is blank; otherwise both
                            // are shown.
                            if (shownTables[m * 7 + n + index * 34].tablename == "" || shownTables[m * 7 + n + index * 34].tablename == null)
                            {
                                shownTables[m * 7 + n + index * 34].tablenames = shownTables[m * 7 + n + index * 34].tableno;
                                shownTables[m * 7 + n + index * 34].tablenos = "";
                            }
                            else
                            {
                                shownTables[m * 7 + n + index * 34].tablenames = shownTables[m * 7 + n + index * 34].tablename;
                                shownTables[m * 7 + n + index * 34].tablenos = shownTables[m * 7 + n + index * 34].tableno;
                            }
                            rad_table.DataContext = shownTables[m * 7 + n + index * 34];

                            grd_table.Children.Add(rad_table);
                            Grid.SetColumn(rad_table, n);
                            Grid.SetRow(rad_table, m);
                            // The first cell of each page is checked; focus moves to it only once
                            // turnpage is set.
                            if (m == 0 && n == 0)
                            {
                                rad_table.IsChecked = true;
                                if (turnpage)
                                {
                                    rad_table.Focus();
                                }
                            }
                        }
                    }
                }
                // The next-table image is added only when there is more than one page.
                if (DtCount > 34)
                {
                    InitImageButton();
                }
                else
                {
                    img_nextTable.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Finds the cached status entry whose tableno equals the button text; a click on a table
        /// missing from the cache does nothing.
        /// </summary>
        private void Rad_table_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            rad = sender as RadioButton;
            foreach (var item in tableStatusRequestCls)
            {
                if (item.tableno == rad.Content.ToString())
                {
                    // A nonzero shareflag opens SwitchTableDtList to pick one bill. Its OK button
                    // raises SelectChange, opens SwitchTableTarget itself and then closes this
                    // window.
                    if (item.shareflag != 0)
                    {
                        bool is_ok = false;
                        SwitchTableDtList switchTableDtList = new SwitchTableDtList(rad.Content.ToString(), this);
                        switchTableDtList.SelectChange += (tableno, is_select) =>
                        {
                            is_ok = is_select;
                            if (is_select)
                            {
                                rad.IsChecked = true;
                                ztcode = tableno;
                            }
                            else
                            {
                                rad.IsChecked = false;
                            }
                        };
                        switchTableDtList.Owner = this.Owner;
                        switchTableDtList.ShowInTaskbar = false;
                        switchTableDtList.Background.Opacity = 0.7;
                        switchTableDtList.ShowDialog();

                        // When a bill was confirmed, the scan goes on through the remaining cache
                        // entries; on cancel the button is unchecked and the click ends.
                        if (is_ok)
                        {
                            continue;
                        }
                        else
                        {
                            rad.IsChecked = false;
                            return;
                        }
                    }
                    else
                    {
                        // With no shareflag, the button text becomes the source table and the
                        // target dialog opens straight away, modal and owned by this window's
                        // owner.
                        ztcode = rad.Content.ToString();


                        var switchTableTarget = new SwitchTableTarget(ztcode, this);
                        switchTableTarget.Owner = this.Owner;
                        switchTableTarget.ShowInTaskbar = false;
                        switchTableTarget.ShowDialog();

                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a fresh next-table image in row 4, column 6 of the grid. LoadTables has just
        /// cleared the grid, so only the new image is present; press and touch turn the page, and
        /// release restores the normal image.
        /// </summary>
        private void InitImageButton()//初始化
        {

            img_nextTable = new Image();
            img_nextTable.Source = new BitmapImage(new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_table.png"));
            img_nextTable.Width = 85;
            img_nextTable.Height = 60;
            img_nextTable.Margin = new Thickness(0, 3, 0, 0);
            img_nextTable.HorizontalAlignment = HorizontalAlignment.Left;
            img_nextTable.VerticalAlignment = VerticalAlignment.Center;
            img_nextTable.Visibility = Visibility.Visible;
            img_nextTable.MouseLeftButtonDown += Img_nextTable_MouseDown;
            img_nextTable.TouchDown += Img_nextTable_MouseDown;
            img_nextTable.MouseUp += Img_nextTable_MouseUp;
            grd_table.Children.Add(img_nextTable);
            Grid.SetColumn(img_nextTable, 6);
            Grid.SetRow(img_nextTable, 4);
        }

        private void Img_nextTable_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            Uri uri = new Uri(@"pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_table_on.png", UriKind.Absolute);
            img_nextTable.Source = new BitmapImage(uri);
            // Wraps around: with 2 pages, presses go 0 to 1, then back to 0.
            if (this.tablePage_index + 1 < this.tablePage_count)
            {
                this.tablePage_index++;
            }
            else
            {
                this.tablePage_index = 0;
            }
            turnpage = true;
            // Reloads the grid for the same area, which also replaces img_nextTable through
            // InitImageButton when more than one page remains.
            LoadTables(currentLocId, tablePage_index);
        }
        private void Img_nextTable_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            Uri uri = new Uri(@"pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_table.png", UriKind.Absolute);
            img_nextTable.Source = new BitmapImage(uri);
        }
        #endregion

        /// <summary>
        /// Writes every log line of this window under the category text from the resource
        /// str_Operationinterfacefortablesharing.
        /// </summary>
        private void WriteLog(string content)
        {
            Api.WriteLog(Application.Current.TryFindResource("str_Operationinterfacefortablesharing").ToString(), content);//餐台菜品相关操作接口
        }


        #region 底部区域上下页
        private void Img_Next_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            Uri uri = new Uri(@"pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_loc_on.png", UriKind.Absolute);
            img_nextLoc.Source = new BitmapImage(uri);
            // Same wrap as the table pages, then rebuilds the area bar. That rebuild checks All,
            // which reloads tables for all areas from page 0.
            if (this.locPage_index + 1 < this.locPage_count)
            {
                this.locPage_index++;
            }
            else
            {
                this.locPage_index = 0;
            }
            LoadBusinessLocs(BasicsStaticInformationClass.businesslocList, locPage_index);
        }
        private void Img_Next_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            Uri uri = new Uri(@"pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_loc.png", UriKind.Absolute);
            img_nextLoc.Source = new BitmapImage(uri);
        }
        #endregion

    }




}
