/*
 * Lets the user pick a table for back-settlement: area buttons filter the table list passed to the
 * constructor, and clicking a table opens BackSettleAccountDetail as a modal dialog. The
 * constructor stores the list and calls GetBusinessLoc, which builds the first page of area
 * buttons. Checking the "All" button raises Rad_Loc_Checked, which sets currentLocId and calls
 * LoadTables to draw page 0 of the matching tables. Area paging and table paging each keep an
 * index and a page count in fields; the next-image handlers advance the index and wrap it to zero
 * after the last page. Window_Unloaded empties the grids and lists, including the two static lists
 * shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using PelvaVia.Catering.Models;

using PelvaVia.Catering.Commons;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    /// <summary>
    /// BackSettleAccountMain.xaml 的交互逻辑
    /// </summary>
    public partial class BackSettleAccountMain : Window
    {
        /// <summary>
        /// Only ever set to null in this class.
        /// </summary>
        RadioButton rad_tables;
        List<Tables> _tableList = new List<Tables>();
        /// <summary>
        /// Zero-based page of tables shown, with the number of pages counted by the last LoadTables
        /// call.
        /// </summary>
        private int tablePage_index = 0;
        private int tablePage_count = 0;
        /// <summary>
        /// Zero-based page of area buttons shown, with the number of pages counted by the last
        /// LoadBusinessLocs call.
        /// </summary>
        private int locPage_index = 0;
        private int locPage_count = 0;
        /// <summary>
        /// Set by the next-table image so the first table of a new page takes keyboard focus;
        /// nothing here sets it back to false.
        /// </summary>
        private bool turnpage = false;

        /// <summary>
        /// blid of the selected area, or 0 for "All"; LoadTables filters by this field.
        /// </summary>
        private int currentLocId = 0;

        RadioButton rad;
        RadioButton rad_table;

        /// <summary>
        /// Static, so it is shared by every instance of this window and reset for all of them in
        /// Window_Unloaded.
        /// </summary>
        private static List<businessloc> listBusinessloc = new List<businessloc>();

        private static List<Tables> LocTablesList = new List<Tables>();

        PelvaVia.Catering.Commons.WebUtils webUtils = new PelvaVia.Catering.Commons.WebUtils();

        public BackSettleAccountMain(List<Tables> tableList)
        {
            this.InitializeComponent();
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
            // Spans the full width of the primary screen and cannot be resized.
            this.Width = SystemParameters.PrimaryScreenWidth;
            _tableList = tableList;
            GetBusinessLoc();
        }

        /// <summary>
        /// 获取餐厅片区
        /// </summary>
        private void GetBusinessLoc()
        {
            //写入日志
            WriteLog(Application.Current.TryFindResource("str_Receiveareaoperation").ToString());

            // Any exception while reading or drawing the areas is swallowed, which leaves the
            // window without area buttons.
            try
            {
                listBusinessloc = BasicsStaticInformationClass.businesslocList;

                LoadBusinessLocs(listBusinessloc, 0);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 片区
        /// </summary>
        /// <param name="listLoc"></param>
        private void LoadBusinessLocs(List<businessloc> listLoc, int index_page)
        {
            grd_loc.Children.Clear();
            int locCount = listLoc.Count;
            // Rounds up to whole pages of 6 areas: 13 areas gives 13 / 6 + 1 = 3 pages, and 0
            // areas gives 0 pages.
            int pc = locCount % 6 == 0 ? locCount / 6 : locCount / 6 + 1;
            locPage_count = pc;
            if (locCount > 6)
            {
                img_nextLoc.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                img_nextLoc.Visibility = System.Windows.Visibility.Hidden;
            }
            // Seven columns: column 0 always holds "All" (Tag 0), and columns 1 to 6 hold areas
            // index_page * 6 + i - 1; on page 1, column 1 shows area 6.
            for (int i = 0; i < 7; i++)
            {
                if (i == 0)
                {
                    rad = new RadioButton();
                    rad.Content = Application.Current.TryFindResource("str_All").ToString();
                    rad.Tag = 0;
                    rad.Checked += new RoutedEventHandler(Rad_Loc_Checked);
                    rad.GotFocus += new RoutedEventHandler(Rad_Loc_GotFocus);
                    rad.Style = (Style)this.FindResource("rabtn_loc");
                    grd_loc.Children.Add(rad);
                    Grid.SetColumn(rad, i);
                    if (i == 0)
                    {
                        // Checking "All" raises Rad_Loc_Checked at once, so every area rebuild,
                        // including a page turn, goes back to all tables at table page 0.
                        rad.IsChecked = true;
                        rad.Focus();
                    }
                }
                else if (index_page * 6 + i - 1 < locCount)
                {
                    rad = new RadioButton();
                    rad.Content = listLoc[index_page * 6 + i - 1].blname;
                    rad.Tag = listLoc[index_page * 6 + i - 1].blid;
                    rad.Checked += new RoutedEventHandler(Rad_Loc_Checked);
                    rad.GotFocus += new RoutedEventHandler(Rad_Loc_GotFocus);
                    rad.Style = (Style)this.FindResource("rabtn_loc");
                    grd_loc.Children.Add(rad);
                    Grid.SetColumn(rad, i);
                }
            }
        }

        private void Rad_Loc_GotFocus(object sender, RoutedEventArgs e)
        {
            if (Public.isFullKeyboard)
            {
                // Only in full-keyboard mode does focus select the area; removing the key handler
                // before adding it keeps one subscription however often the button gets focus.
                rad = sender as RadioButton;
                rad.IsChecked = true;
                rad.PreviewKeyDown -= new System.Windows.Input.KeyEventHandler(Rad_Loc_PreviewKeyDown);
                rad.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(Rad_Loc_PreviewKeyDown);
            }
        }
        private void Rad_Loc_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            RadioButton m = sender as RadioButton;
            if (e.Key == Key.Return || e.Key == Key.Return)
            {
                // Enter moves focus into the table grid; tables are added before the next-page
                // image, so child 0 is the first table.
                if (grd_table.Children.Count > 0)
                {
                    rad = grd_table.Children[0] as RadioButton;
                    rad.IsChecked = true;
                    rad.Focus();
                }
            }
            else if (e.Key == Key.Right)
            {
                int col = Grid.GetColumn(m);
                // Only a Right press on the last area column turns the area page, by calling the
                // mouse handlers directly; they do not read their arguments, so passing null is
                // accepted. Other Right presses are not marked handled.
                if (col == 6)
                {

                    Img_Next_MouseDown(null, null);
                    Img_Next_MouseUp(null, null);
                }
            }
        }

        /// <summary>
        /// 片区选中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rad_Loc_Checked(object sender, RoutedEventArgs e)
        {
            rad = sender as RadioButton;
            rad_tables = null;
            // Tag holds an area blid, or 0 for the "All" button.
            currentLocId = Convert.ToInt32(rad.Tag.ToString());
            tablePage_index = 0;
            LoadTables(currentLocId, 0);

        }

        /// <summary>
        /// 根据locid获取餐台
        /// </summary>
        /// <param name="locId"></param>
        /// <param name="index"></param>
        public void LoadTables(int locId, int index)
        {
            // Clearing the grid also removes the previous next-page image; a new one is added
            // below when there are more than 34 tables.
            grd_table.Children.Clear();
            Tables tables;
            List<Tables> listTables = _tableList;
            if (listTables.Count > 0)
            {
                List<Tables> lt = new List<Tables>();
                foreach (var item in listTables)
                {
                    // With currentLocId 0 every table is kept; otherwise only tables whose blid
                    // matches. Each kept table is a new Tables with seven fields copied, so
                    // setting the display names below changes the copies, not _tableList.
                    if (currentLocId == 0)
                    {
                        tables = new Tables();
                        tables.tablestatus = item.tablestatus;
                        tables.tableno = item.tableno;
                        tables.tablename = item.tablename;
                        tables.tableid = item.tableid;
                        tables.member = item.member;
                        tables.blid = item.blid;
                        tables.printflag = item.printflag;
                        lt.Add(tables);
                    }
                    else if (item.blid == currentLocId)
                    {
                        tables = new Tables();
                        tables.tablestatus = item.tablestatus;
                        tables.tableno = item.tableno;
                        tables.tablename = item.tablename;
                        tables.tableid = item.tableid;
                        tables.member = item.member;
                        tables.blid = item.blid;
                        tables.printflag = item.printflag;
                        lt.Add(tables);

                    }
                }
                int tableCount = lt.Count;
                // A page shows 34 tables: the grid has 5 × 7 = 35 cells, and the last cell (row 4,
                // column 6) holds the next-page image. With 70 tables there are 70 / 34 + 1 = 3
                // pages.
                int pc = tableCount % 34 == 0 ? tableCount / 34 : tableCount / 34 + 1;
                tablePage_count = pc;
                for (int i = 0; i < 5; i++)
                {
                    for (int j = 0; j < 7; j++)
                    {
                        // Cell (i, j) on page index shows table i * 7 + j + index * 34; on page 1,
                        // row 1 column 2 shows table 43.
                        if (i * 7 + j + index * 34 < tableCount)
                        {
                            // Cell (4, 6) would map to the next page's first table, so it is
                            // skipped; since row 4 is the last row, the loop ends there.
                            if (i == 4 && j == 6)
                            {
                                break;
                            }
                            rad_table = new RadioButton();
                            rad_table.Content = lt[i * 7 + j + index * 34].tableno;
                            rad_table.Tag = lt[i * 7 + j + index * 34].tableid;
                            rad_table.Uid = (i * 7 + j + index * 34).ToString();
                            rad_table.Click += new RoutedEventHandler(Rad_table_Click);
                            rad_table.Style = (Style)this.FindResource("rad_table");
                            // Without a name the button shows the table number as its name and a
                            // blank number; with a name it shows both.
                            if (lt[i * 7 + j + index * 34].tablename == "" || lt[i * 7 + j + index * 34].tablename == null)
                            {
                                lt[i * 7 + j + index * 34].tablenames = lt[i * 7 + j + index * 34].tableno;
                                lt[i * 7 + j + index * 34].tablenos = "";
                            }
                            else
                            {
                                lt[i * 7 + j + index * 34].tablenames = lt[i * 7 + j + index * 34].tablename;
                                lt[i * 7 + j + index * 34].tablenos = lt[i * 7 + j + index * 34].tableno;
                            }
                            rad_table.DataContext = lt[i * 7 + j + index * 34];
                            grd_table.Children.Add(rad_table);
                            Grid.SetColumn(rad_table, j);
                            Grid.SetRow(rad_table, i);
                            if (i == 0 && j == 0)
                            {
                                rad_table.IsChecked = true;
                                // The first table on each page is checked, but it takes focus only
                                // once a page has been turned, so the first load leaves focus on
                                // the area button.
                                if (turnpage)
                                {
                                    rad_table.Focus();
                                }
                            }
                        }

                    }
                }
                if (tableCount > 34)
                {
                    InitImageButton();
                }
                else
                {
                    // img_nextTable starts as a detached Image, so hiding it here works before any
                    // next-page image has been built.
                    img_nextTable.Visibility = System.Windows.Visibility.Hidden;
                }
            }
            listTables = new List<Tables>();
        }
        /// <summary>
        /// 餐台选中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rad_table_Click(object sender, RoutedEventArgs e)
        {
            rad = sender as RadioButton;
            // Passes the table number shown on the button, not its Tag id, plus this window. The
            // dialog gets this window's owner and blocks until it closes.
            BackSettleAccountDetail equipMaintenance = new BackSettleAccountDetail(rad.Content.ToString(),this);
            equipMaintenance.Owner = this.Owner;
            equipMaintenance.ShowInTaskbar = false;
            equipMaintenance.ShowDialog();
        }
        Image img_nextTable = new Image();
        private void InitImageButton()
        {
            // Makes a new Image on each call, because LoadTables cleared the grid; the field then
            // points to the newest one.
            img_nextTable = new Image();
            Uri uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_table.png", UriKind.Absolute);
            img_nextTable.Source = new BitmapImage(uri);
            img_nextTable.Width = 85;
            img_nextTable.Height = 60;
            img_nextTable.Margin = new Thickness(0, 3, 0, 0);
            img_nextTable.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            img_nextTable.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            img_nextTable.Visibility = Visibility.Visible;
            img_nextTable.MouseDown += new System.Windows.Input.MouseButtonEventHandler(Img_nextTable_MouseDown);
            img_nextTable.MouseUp += new System.Windows.Input.MouseButtonEventHandler(Img_nextTable_MouseUp);
            grd_table.Children.Add(img_nextTable);
            Grid.SetColumn(img_nextTable, 6);
            Grid.SetRow(img_nextTable, 4);
        }
        private void Img_nextTable_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Uri uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_table_on.png", UriKind.Absolute);
            img_nextTable.Source = new BitmapImage(uri);
            // Moves through the table pages and wraps to the first: with 3 pages the index goes 0,
            // 1, 2, 0.
            if (tablePage_index + 1 < tablePage_count)
            {
                tablePage_index++;
            }
            else
            {
                tablePage_index = 0;
            }
            turnpage = true;
            LoadTables(currentLocId, tablePage_index);
        }
        private void Img_nextTable_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Restores the normal image on the Image the field holds now, which LoadTables
            // replaced during MouseDown.
            Uri uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_table.png", UriKind.Absolute);
            img_nextTable.Source = new BitmapImage(uri);
        }

        #region 写入日志

        /// <summary>
        /// 写入日志
        /// </summary>
        /// <param name="content">日志内容</param>
        private void WriteLog(string content)
        {
            // The first argument is a fixed resource string; the second is the caller's text.
            Api.WriteLog(Application.Current.TryFindResource("str_Operationinterfacefortablesharing").ToString(),
                        content);
        }

        #endregion

      

        private void Img_Next_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Uri uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_loc_on.png", UriKind.Absolute);
            img_nextLoc.Source = new BitmapImage(uri);
            // Wraps like table paging; with locPage_count 0 the test fails and the index stays 0.
            if (locPage_index + 1 < locPage_count)
            {
                locPage_index++;
            }
            else
            {
                locPage_index = 0;
            }
            // The rebuild rechecks "All", so the table grid returns to all tables at page 0.
            LoadBusinessLocs(listBusinessloc, locPage_index);
        }

        private void Img_Next_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Uri uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_loc.png", UriKind.Absolute);
            img_nextLoc.Source = new BitmapImage(uri);
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gdClse_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Empties both grids and resets the lists and fields; exceptions raised here are
                // swallowed.
                grd_loc.Children.Clear();
                grd_table.Children.Clear();
                // Also resets the static lists shared with other instances; the constructor reads
                // the area list again from BasicsStaticInformationClass.
                listBusinessloc = new List<businessloc>();
                LocTablesList = new List<Tables>();
                _tableList = new List<Tables>();
                rad_tables = null;
                img_nextTable = null;
                rad = null;
                rad_table = null;
            }
            catch (Exception)
            {

            }
        }
    }
}
