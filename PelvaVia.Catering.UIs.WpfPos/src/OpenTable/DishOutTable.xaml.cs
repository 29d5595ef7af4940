/*
 * Moves a set of already ordered dishes from a source table to another table that the user picks.
 * Areas appear four per page after an "All" button. Tables appear 34 per page in a 5×7 grid, drawn
 * from a status list that is fetched once and filtered by the selected area. On OK, the target
 * table is flagged in use and a combined request is built: the transfer itself, plus return or
 * free-flag changes for free rows whose earned count would drop once the moved dishes leave the
 * source table. A modal dialog decides how those rows are handled, and it reports back through the
 * static dishhandletypeClass.dishhandletype. The target's in-use flag is cleared again on every
 * path after it was set.
 */
#region  使用引用 
using Newtonsoft.Json;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Service.Dishes;
using PelvaVia.Catering.Service.Table;
using PelvaVia.Catering.UIs.WpfPos.dishes;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
#endregion

namespace PelvaVia.Catering.UIs.WpfPos.OpenTable
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    /// Interaction logic for DishOutTable.xaml
    /// </summary>
    public partial class DishOutTable : Window
    {
        /// <summary>
        /// Dishes picked by the caller for transfer, each with a billdetailedid and count; assigned
        /// only after GetBusinessLoc has already drawn the first table page.
        /// </summary>
        List<transferDishes> dishesToMove;

        /// <summary>
        /// Zero-based page of the table grid; reset to 0 whenever an area is checked and wrapped
        /// back to 0 after the last page.
        /// </summary>
        private int tablePage_index = 0;
        private int tablePage_count = 0;

        /// <summary>
        /// Zero-based page of the area row and its page count, four areas per page.
        /// </summary>
        private int locPage_index = 0;
        private int locPage_count = 0;
        /// <summary>
        /// blid of the checked area; 0 is the "All" button and makes LoadTables skip the area
        /// filter.
        /// </summary>
        private int currentLocId = 0;
        /// <summary>
        /// Cached table status list, filled on the first LoadTables that finds it empty, with the
        /// source table removed so it cannot be picked as a target.
        /// </summary>
        List<TableStatusReturnClass> tableStatusRequestCls = new List<TableStatusReturnClass>();
        /// <summary>
        /// Ordered rows of the source table; OK uses them to map a billdetailedid to its dishesid,
        /// spell-food group and package flag.
        /// </summary>
        List<getMenuByTableMenuListItem> AlreadyOrdersListTmp;

        /// <summary>
        /// Scratch references reused by several handlers for whichever area or table button was
        /// handled last.
        /// </summary>
        private RadioButton rad;
        private RadioButton rad_table;

        private dishhandleClass dishhandleCls;
        private backDishesRequestsClass backDishesRequestsCls;
        backDishes backDishesIi;
        GiveRemarkRequestsClass giveRemarkRequestsCla;
        Image img_nextTable = new Image();
        List<string> hrztcode = new List<string>();
        /// <summary>
        /// Holds at most one table number, the chosen target, so LoadTables can show it checked
        /// again after paging or switching area.
        /// </summary>
        List<string> checkedTables = new List<string>();
        /// <summary>
        /// Source table number, excluded from the grid and sent as sourceTableNo; targetcode stays
        /// empty until a table is clicked, and OK refuses to run while it is empty.
        /// </summary>
        string beforecode = "";
        string targetcode = "";
        MsgBox msgBox;

        public DishOutTable(string code, List<transferDishes> movingDishes, List<getMenuByTableMenuListItem> JsonModellist)
        {
            InitializeComponent();
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
            // Only the width follows the primary screen; the height comes from the XAML.
            this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
            beforecode = code;
            // Builds the area buttons, which fill the table grid through the "All" button's
            // Checked handler. That handler runs before dishesToMove and AlreadyOrdersListTmp are set on
            // the next lines.
            GetBusinessLoc();
            dishesToMove = movingDishes;
            AlreadyOrdersListTmp = JsonModellist;
        }

        #region  方法

        /// <summary>
        /// Logs the action and builds the first page of areas; an exception is swallowed, which
        /// leaves the area row and table grid empty.
        /// </summary>
        private void GetBusinessLoc()
        {
            WriteLog(Application.Current.TryFindResource("str_Receiveareaoperation").ToString());
            try
            {
                LoadBusinessLocs(BasicsStaticInformationClass.businesslocList, 0);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Rebuilds the area row for one page: column 0 is always "All" (Tag 0) and columns 1–4
        /// show up to four areas from listLoc.
        /// </summary>
        private void LoadBusinessLocs(List<businessloc> listLoc, int index_page)
        {
            grd_loc.Children.Clear();
            int RadCount = listLoc.Count;
            // Page count is the ceiling of RadCount / 4, e.g. 9 areas give 3 pages of 4, 4 and 1.
            int page = RadCount % 4 == 0 ? RadCount / 4 : RadCount / 4 + 1;
            locPage_count = page;
            if (RadCount > 4)
            {
                img_nextLoc.Visibility = Visibility.Visible;
            }
            else
            {
                img_nextLoc.Visibility = Visibility.Hidden;
            }

            // For column i ≥ 1 the area index is index_page*4 + i - 1; on page 1 column 1 shows
            // area 4 and column 4 shows area 7.
            for (int i = 0; i < 5; i++)
            {
                if (i == 0)
                {
                    rad = new RadioButton();
                    rad.Content = Application.Current.TryFindResource("str_All").ToString();
                    rad.Tag = 0;
                    rad.Checked += Rad_Loc_Checked;
                    rad.TouchDown += Rad_Loc_Checked;
                    rad.GotFocus += Rad_Loc_GotFocus;
                    rad.Style = (Style)this.FindResource("rabtn_loc");
                    grd_loc.Children.Add(rad);
                    Grid.SetColumn(rad, i);
                    if (i == 0)
                    {
                        // Checking "All" fires Rad_Loc_Checked at once, so every area page rebuild
                        // also resets the filter to all tables and the table page to 0.
                        rad.IsChecked = true;
                        rad.Focus();
                    }
                }
                else
                {
                    // Skips the columns after the last area on a partial final page.
                    if (index_page * 4 + i - 1 < RadCount)
                    {
                        rad = new RadioButton();
                        rad.Content = listLoc[index_page * 4 + i - 1].blname;
                        rad.Tag = listLoc[index_page * 4 + i - 1].blid;
                        rad.Checked += Rad_Loc_Checked;
                        rad.TouchDown += Rad_Loc_Checked;
                        rad.GotFocus += Rad_Loc_GotFocus;
                        rad.Style = (Style)this.FindResource("rabtn_loc");
                        grd_loc.Children.Add(rad);
                        Grid.SetColumn(rad, i);
                    }
                }
            }
        }

        /// <summary>
        /// With the full keyboard on, focus alone checks the area, and Enter and Right are handled
        /// by the key handler attached here.
        /// </summary>
        private void Rad_Loc_GotFocus(object sender, RoutedEventArgs e)
        {
            if (Public.isFullKeyboard)
            {
                rad = (RadioButton)sender;
                rad.IsChecked = true;
                // Detaching before attaching keeps repeated focus events from stacking the key
                // handler more than once.
                rad.PreviewKeyDown -= Rad_Loc_PreviewKeyDown;
                rad.PreviewKeyDown += Rad_Loc_PreviewKeyDown;
            }
        }

        /// <summary>
        /// Enter moves focus into the table grid; Right on the last area column pages the areas by
        /// running the next-area press and release handlers with null arguments.
        /// </summary>
        private void Rad_Loc_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            RadioButton lastRad = (RadioButton)sender;
            if (e.Key == System.Windows.Input.Key.Return || e.Key == System.Windows.Input.Key.Enter)
            {
                if (grd_table.Children.Count > 0)
                {
                    // Children[0] is a table button whenever the grid has children, because the
                    // next-page image is only added after all table buttons.
                    rad = (RadioButton)grd_table.Children[0];
                    rad.IsChecked = true;
                    rad.Focus();
                }
            }
            else if (e.Key == System.Windows.Input.Key.Right)
            {
                if (Grid.GetColumn(lastRad) == 4)
                {
                    Img_Next_MouseDown(null, null);
                    Img_Next_MouseUp(null, null);
                }
            }
        }

        /// <summary>
        /// Wired to both Checked and TouchDown; e is checked for null because the handler can also
        /// be called directly.
        /// </summary>
        private void Rad_Loc_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            rad = (RadioButton)sender;
            rad.IsChecked = true;
            rad.Focus();
            // Tag holds the area's blid, or 0 for "All", as set in LoadBusinessLocs.
            currentLocId = Convert.ToInt32(rad.Tag.ToString());
            tablePage_index = 0;
            LoadTables(currentLocId, 0);
        }

        /// <summary>
        /// Requests the table status list for this computer's IPv4 address with type "BT"; any
        /// exception returns null, which LoadTables turns into an empty list.
        /// </summary>
        private List<TableStatusReturnClass> GetTable()
        {
            List<TableStatusReturnClass> tables = new List<TableStatusReturnClass>();
            try
            {
                ShareTableStatusRequest req = new ShareTableStatusRequest();
                req.computerip = Public.LocalIpV4HostIP;
                req.type = "BT";
                tables = new TableService().GetTableStatus<TableStatusReturnClass>(req, true);
                return tables;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Rebuilds the table grid from the cache, filtered by currentLocId, for page index.
        /// </summary>
        public void LoadTables(int locId, int index)
        {
            grd_table.Children.Clear();
            // Fetches only while the cache is empty. A failed fetch leaves it empty, so the next
            // load retries.
            if (tableStatusRequestCls != null && tableStatusRequestCls.Count <= 0)
            {
                this.tableStatusRequestCls = GetTable() ?? new List<TableStatusReturnClass>();
                try
                {
                    // Drops the source table; if it is not in the list, FirstOrDefault yields null
                    // and List.Remove just returns false.
                    this.tableStatusRequestCls.Remove(this.tableStatusRequestCls.Where(q => q.tableno == beforecode).FirstOrDefault());
                }
                catch (Exception ex)
                {
                    WriteLog(ex.Message);
                }
            }
            if (tableStatusRequestCls != null && tableStatusRequestCls.Count > 0)
            {
                List<TableStatusReturnClass> tableItemlist = new List<TableStatusReturnClass>();

                // Copies each kept row into a new object, so the tablenames and tablenos written
                // below only touch the copies and not the cache.
                foreach (var item in tableStatusRequestCls)
                {
                    if (currentLocId == 0)
                    {
                        TableStatusReturnClass tableItem = new TableStatusReturnClass();
                        tableItem.tablestatus = item.tablestatus;
                        tableItem.tableno = item.tableno;
                        tableItem.tablename = item.tablename;
                        tableItem.tableid = item.tableid;
                        tableItem.member = item.member;
                        tableItem.blid = item.blid;
                        tableItem.printflag = item.printflag;
                        tableItemlist.Add(tableItem);
                    }
                    else if (item.blid == currentLocId)
                    {
                        TableStatusReturnClass tableItem = new TableStatusReturnClass();
                        tableItem.tablestatus = item.tablestatus;
                        tableItem.tableno = item.tableno;
                        tableItem.tablename = item.tablename;
                        tableItem.tableid = item.tableid;
                        tableItem.member = item.member;
                        tableItem.blid = item.blid;
                        tableItem.printflag = item.printflag;
                        tableItemlist.Add(tableItem);
                    }

                }
                int count = tableItemlist.Count;
                // A 5×7 grid has 35 cells, but the bottom-right one is kept for the next-page
                // image, so a page holds 34 tables; 70 tables give 3 pages of 34, 34 and 2.
                int page = count % 34 == 0 ? count / 34 : count / 34 + 1;
                tablePage_count = page;
                for (int i = 0; i < 5; i++)
                {
                    for (int j = 0; j < 7; j++)
                    {
                        // Grid cell (row i, column j) on page index shows filtered item i*7 + j +
                        // index*34; for example row 1, column 2 on page 1 is item 43.
                        if (i * 7 + j + index * 34 < count)
                        {
                            // Leaves cell (4, 6) for the next-page image; since i == 4 is the last
                            // row, this break also ends the fill.
                            if (i == 4 && j == 6)
                            {
                                break;
                            }
                            rad_table = new RadioButton();
                            rad_table.Content = tableItemlist[i * 7 + j + index * 34].tableno;
                            rad_table.Tag = tableItemlist[i * 7 + j + index * 34].tableid;
                            // Uid keeps the table's position in the filtered list, not in the
                            // grid.
                            rad_table.Uid = (i * 7 + j + index * 34).ToString();
                            rad_table.Click += rad_table_Click;
                            rad_table.TouchDown += rad_table_Click;
                            rad_table.Style = (Style)this.FindResource("rad_tableIco");
                            // Tables with status 2 get a distinct background color over the
                            // style's default.
                            if (tableItemlist[i * 7 + j + index * 34].tablestatus == 2)
                            {
                                System.Windows.Media.BrushConverter converter = new System.Windows.Media.BrushConverter();
                                rad_table.Background = (System.Windows.Media.Brush)converter.ConvertFromString("#8D62D8");
                            }
                            // Without a table name, the number is shown as the name and the second
                            // label stays blank; otherwise the name and number are shown
                            // separately.
                            if (tableItemlist[i * 7 + j + index * 34].tablename == "" || tableItemlist[i * 7 + j + index * 34].tablename == null)
                            {
                                tableItemlist[i * 7 + j + index * 34].tablenames = tableItemlist[i * 7 + j + index * 34].tableno;
                                tableItemlist[i * 7 + j + index * 34].tablenos = "";
                            }
                            else
                            {
                                tableItemlist[i * 7 + j + index * 34].tablenames = tableItemlist[i * 7 + j + index * 34].tablename;
                                tableItemlist[i * 7 + j + index * 34].tablenos = tableItemlist[i * 7 + j + index * 34].tableno;
                            }
                            rad_table.DataContext = tableItemlist[i * 7 + j + index * 34];
                            grd_table.Children.Add(rad_table);
                            Grid.SetColumn(rad_table, j);
                            Grid.SetRow(rad_table, i);
                            // Keeps the chosen target checked after the grid is rebuilt.
                            if (checkedTables.Contains(rad_table.Content.ToString()))
                            {
                                rad_table.IsChecked = true;
                            }
                        }
                    }
                }
                // The page button only appears when the filtered list has more than one page.
                if (count > 34)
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
        /// Makes the clicked table the single target; checkedTables is cleared first, so it never
        /// holds more than one table number.
        /// </summary>
        private void rad_table_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            rad = (RadioButton)sender;
            rad.IsChecked = true;
            // Content holds the table number (tableno), which is what the service calls use, not
            // the table id kept in Tag.
            targetcode = rad.Content.ToString();
            checkedTables.Clear();
            checkedTables.Add(targetcode);
        }

        /// <summary>
        /// 设置翻页按钮参数
        /// </summary>
        private void InitImageButton()
        {
            // A new Image is built each time because grd_table.Children.Clear() in LoadTables has
            // removed the previous one.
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

        /// <summary>
        /// 翻台号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Img_nextTable_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            Uri uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_table_on.png", UriKind.Absolute);
            img_nextTable.Source = new BitmapImage(uri);
            // Advances the table page and wraps to page 0 after the last; e.g. with 3 pages the
            // index runs 0, 1, 2, 0.
            if (tablePage_index + 1 < tablePage_count)
            {
                tablePage_index = tablePage_index + 1;
            }
            else
            {
                tablePage_index = 0;
            }
            LoadTables(currentLocId, tablePage_index);
        }
        /// <summary>
        /// 翻台号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Img_nextTable_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            Uri uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_table.png", UriKind.Absolute);
            img_nextTable.Source = new BitmapImage(uri);
        }

        /// <summary>
        /// d打印日志信息
        /// </summary>
        /// <param name="content"></param>
        private void WriteLog(string content)
        {
            // Logs under the resource string for this screen, so every entry from this window
            // shares one heading.
            Api.WriteLog(Application.Current.TryFindResource("str_Operationinterfacefortablesharing").ToString(), content);
        }

        #endregion

        /// <summary>
        /// 区域 右按钮点击
        /// </summary>
        private void Img_Next_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            Uri uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_loc_on.png", UriKind.Absolute);
            img_nextLoc.Source = new BitmapImage(uri);
            // Same wrap-around as the table pages, over locPage_count area pages.
            if (locPage_index + 1 < locPage_count)
            {
                locPage_index = locPage_index + 1;
            }
            else
            {
                locPage_index = 0;
            }
            // Reloading the area page checks "All" again, so the table grid goes back to all
            // tables on page 0.
            LoadBusinessLocs(BasicsStaticInformationClass.businesslocList, locPage_index);
        }
        /// <summary>
        /// 区域 右按钮放开
        /// </summary>
        private void Img_Next_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            Uri uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_loc.png", UriKind.Absolute);
            img_nextLoc.Source = new BitmapImage(uri);
        }

        /// <summary>
        /// Drops the window's references, closes it and asks WindowCommon to free memory; nothing
        /// is sent to the service.
        /// </summary>
        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                rad = null;
                rad_table = null;

                this.msgBox = null;
            }
            catch (Exception)
            {
            }
            this.Close();

            WindowCommon.FlushMemory();
        }
        /// <summary>
        /// Sets the in-use flag of a table through TableService: 1 when OK starts working with the
        /// target and 0 to release it.
        /// </summary>
        private bool BillTableUsing(string tableno, string group, string useepno, string computername, int useflag)
        {
            BillTableUsingRequestsClass req = new BillTableUsingRequestsClass();
            req.tableno = tableno;
            req.group = group;
            req.useepno = useepno;
            req.computername = computername;
            req.useflag = useflag;
            req.computerip = Public.LocalIpV4HostIP;
            ApiModel ret = new TableService().SetUseTable(req, true);
            // A null reply or a code other than "0" shows the service message in a topmost box
            // (blank when the reply is null) and returns false.
            if (ret == null || ret.code != "0")
            {
                new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(),
                              ret?.msg, MsgBoxButton.OK)
                {
                    Topmost = true,
                    ShowInTaskbar = false
                }.ShowDialog();
                return false;
            }
            return true;
        }
        /// <summary>
        /// Shows the dialog modally; its choice is only read afterwards from
        /// dishhandletypeClass.dishhandletype, and an exception is logged, leaving that value as it
        /// was.
        /// </summary>
        private void openMaiZengFreeHandle(string dishesNameStr, int maiZengDishesToppingsCount)
        {
            try
            {
                MaiZengFreeHandleWindow maiZengFreeHandleWindow = new MaiZengFreeHandleWindow(true, dishesNameStr, maiZengDishesToppingsCount);
                maiZengFreeHandleWindow.ShowDialog(this);
            }
            catch (Exception ex)
            {
                Api.WriteLog("openMaiZengFreeHandle", ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Validates the target, flags it in use, builds the combined transfer / return / free-flag
        /// request, sends it, then releases the target.
        /// </summary>
        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            if (targetcode == null || targetcode == "")
            {
                Toast.makeText(gdDishOutTable, Application.Current.TryFindResource("str_Pleasechoosethetabletobetransferred").ToString()).show();
                return;
            }
            // From here on every exit path calls BillTableUsing with flag 0 so the target is not
            // left flagged in use.
            if (BillTableUsing(targetcode, "", Public.LoginNo, "", 1))
            {
                #region  赠菜操作
                dishesOutRequestsClass dishesOutRequestsCls = new dishesOutRequestsClass();
                // isPlot is 1 when the print box is checked and 0 otherwise.
                if ((bool)chk_print.IsChecked)
                {
                    dishesOutRequestsCls.isPlot = 1;
                }
                else
                {
                    dishesOutRequestsCls.isPlot = 0;
                }
                dishesOutRequestsCls.sourceTableNo = beforecode;
                dishesOutRequestsCls.targetTableNo = targetcode;
                dishesOutRequestsCls.epNo = Public.LoginNo;

                List<transferDishes> transferDishesList = new List<transferDishes>();
                // A dish that CheckSpellfood marks as 1 is replaced by every non-package row
                // sharing its spellfooddetailedid, each moved with its full count; any other dish
                // is sent as given.
                foreach (var item in dishesToMove)
                {
                    var orderedRow = AlreadyOrdersListTmp.Where(s => s.billdetailedid == item.billdetailedid).FirstOrDefault();
                    if (BasicsStaticInformationClass.CheckSpellfood(orderedRow) == 1)
                    {
                        foreach (var bm in AlreadyOrdersListTmp.Where(s => s.spellfooddetailedid == orderedRow.spellfooddetailedid && s.packageflag == 0).ToList())
                        {
                            transferDishesList.Add(new transferDishes
                            {
                                billdetailedid = bm.billdetailedid,
                                count = bm.count,
                                czcount = 0
                            });
                        }
                    }
                    else
                    {
                        transferDishesList.Add(item);
                    }
                }

                dishesOutRequestsCls.transferdishes = transferDishesList;

                // An empty selection is only caught here, after the list was built, and the target
                // is released before returning.
                if (dishesToMove.Count <= 0)
                {
                    Toast.makeText(gdDishOutTable, Application.Current.TryFindResource("str_Pleaseselectthedishesyouwanttotransfer").ToString()).show();
                    BillTableUsing(targetcode, "", Public.LoginNo, "", 0);
                    return;
                }

                try
                {
                    // One dishhandleClass carries all three parts, so the transfer, any returns
                    // and any free-flag changes go to the service in a single call.
                    dishhandleCls = new dishhandleClass();
                    backDishesRequestsCls = new backDishesRequestsClass();

                    dishhandleCls.transferDishesReq = dishesOutRequestsCls;

                    backDishesRequestsCls.backUser = dishesOutRequestsCls.epNo;
                    backDishesRequestsCls.grantUser = dishesOutRequestsCls.epNo;
                    backDishesRequestsCls.ptid = "0";
                    backDishesRequestsCls.isAll = 0;
                    // Returns are booked on the source table with the current user as both the
                    // returning and the granting user.
                    backDishesRequestsCls.backDishesList = new List<backDishes>();
                    backDishesRequestsCls.tableNo = dishesOutRequestsCls.sourceTableNo;
                    dishhandleCls.backDishesReq = backDishesRequestsCls;

                    dishhandleCls.freeDishesReqList = new List<GiveRemarkRequestsClass>();
                    for (int i = 0; i < dishesOutRequestsCls.transferdishes.Count; i++)
                    {
                        string OutDishesi = dishesOutRequestsCls.transferdishes[i].billdetailedid;
                        // Maps the transfer row back to its dish; rows for the same dish are
                        // grouped by dishesid in the loops below.
                        int dishesid = AlreadyOrdersListTmp.Where(w => w.billdetailedid == OutDishesi).FirstOrDefault().dishesid;
                        bool handledEarlier = false;
                        double sum = 0;
                        string maizengDishesNameStr = string.Empty;
                        int maiZengDishesToppingsCount=0; 
                        // Free rows (freeflag 1) on the first table info whose byDishesId is this
                        // dish, newest sendtime first, so the most recent free rows are handled
                        // first.
                        var orderdishesList = PelvaVia.Catering.Models.Requests.setRequestsClass.tableInfoList[0].orderDishesList.Where(w => w.freeflag == 1 && w.byDishesId == AlreadyOrdersListTmp.Where(ww => ww.billdetailedid == OutDishesi).FirstOrDefault().dishesid).OrderByDescending(ww => ww.sendtime).ToList();
                        if (orderdishesList.Count > 0)
                        {
                            // Only the first transfer row of each dishesid is handled; later rows
                            // of the same dish were already counted in its sum.
                            for (int ii = 0; ii < i; ii++)
                            {
                                int targer = AlreadyOrdersListTmp.Where(w => w.billdetailedid == dishesOutRequestsCls.transferdishes[ii].billdetailedid).FirstOrDefault().dishesid;
                                if (dishesid == targer)
                                {
                                    handledEarlier = true;
                                    break;
                                }
                            }
                            if (!handledEarlier)
                            {
                                // sum is the total count being moved for this dish across all
                                // transfer rows; e.g. two rows of 1 and 2 give 3.
                                for (int iii = 0; iii < dishesOutRequestsCls.transferdishes.Count; iii++)
                                {
                                    int targer = AlreadyOrdersListTmp.Where(w => w.billdetailedid == dishesOutRequestsCls.transferdishes[iii].billdetailedid).FirstOrDefault().dishesid;
                                    if (dishesid == targer)
                                    {
                                        sum += dishesOutRequestsCls.transferdishes[iii].count;
                                    }
                                }
                                var benefit = PelvaVia.Catering.Models.Requests.setRequestsClass.benefitList.Where(o => o.dishesId == AlreadyOrdersListTmp.Where(ww => ww.billdetailedid == OutDishesi).FirstOrDefault().dishesid).FirstOrDefault();
                                if (benefit != null)
                                {
                                    // Paid rows of this dish that count toward the benefit: not
                                    // free, not discounted, discount 100, no special offer or meal
                                    // mark, passing the package / spell-food check, and coming
                                    // from the source table.
                                    var db = PelvaVia.Catering.Models.Requests.setRequestsClass.tableInfoList[0].orderDishesList.Where(o => o.dishesid == AlreadyOrdersListTmp.Where(ww => ww.billdetailedid == OutDishesi).FirstOrDefault().dishesid && o.freeflag == 0 && o.discountflag == 0 && o.discount == 100 && o.specialOffer == 0 && o.ismealmark == 0 && PelvaVia.Catering.Commons.WindowCommon.GetCheckEqualSignZeroStringValueVoid(o.packageitemid, o.spellfooddetailedid) && o.sourcetableno == beforecode.Trim()).ToList();
                                    double db_sum = 0;
                                    if (db != null)
                                    {
                                        foreach (var o in db)
                                        {
                                            db_sum += o.count;
                                        }
                                    }
                                    
                                    double mzglsl = 0;
                                    if (orderdishesList != null)
                                    {
                                        foreach (var o in orderdishesList)
                                        {
                                            // Only the last free row's name is kept for the
                                            // dialog, while topping counts and quantities are
                                            // summed over all the rows.
                                            maizengDishesNameStr = null;
                                            maizengDishesNameStr= o.dishesname;
                                            maiZengDishesToppingsCount += o.toppings.Count;
                                            mzglsl += o.count;
                                        }
                                    }
                                    // Worked case: benefit.count 2, 5 paid units and 2 moved leave
                                    // 3, and floor(3 / 2) gives 1 earned free unit; with 2 free
                                    // units already given, the excess is 1.
                                    db_sum = db_sum - sum;
                                    double earnedFreeCount = Math.Floor(db_sum / benefit.count);
                                    // Free units beyond what the remaining paid units earn must be
                                    // returned or re-flagged, so the user is asked how.
                                    if (earnedFreeCount < mzglsl)
                                    {
                                        openMaiZengFreeHandle(maizengDishesNameStr, maiZengDishesToppingsCount);
                                        // Type 0 aborts the whole transfer, and the target is
                                        // released first.
                                        if (dishhandletypeClass.dishhandletype == 0)
                                        {
                                            BillTableUsing(targetcode, "", Public.LoginNo, "", 0);
                                            return;
                                        }
                                        double ssg = 0;
                                        // Uses up the excess row by row. A row that can absorb the
                                        // rest, mzglsl - earnedFreeCount - ssg, takes only that much and ends
                                        // the loop. A smaller row is taken whole and added to ssg.
                                        foreach (var o in orderdishesList)
                                        {
                                            // Example: an excess of 3 over free rows of 2 and 4
                                            // takes the first row whole (ssg = 2), then only 1
                                            // from the second row, and stops.
                                            if (o.count >= mzglsl - earnedFreeCount - ssg)
                                            {
                                                // Type 1 returns that quantity of the free row and
                                                // also clears its free flag for the same count.
                                                if (dishhandletypeClass.dishhandletype == 1)
                                                {
                                                    backDishesIi = new backDishes();
                                                    backDishesIi.billdetailedid = o.billdetailedid;
                                                    backDishesIi.count = mzglsl - earnedFreeCount - ssg;
                                                    backDishesIi.dishesNo = o.dishesno;
                                                    backDishesIi.packageitemid = "";
                                                    backDishesIi.remark = Application.Current.TryFindResource("str_Cancelthepurchasepromotionplan").ToString();
                                                    dishhandleCls.backDishesReq.backDishesList.Add(backDishesIi);
                                                    giveRemarkRequestsCla = new GiveRemarkRequestsClass();
                                                    giveRemarkRequestsCla.billdetailedId = o.billdetailedid;
                                                    giveRemarkRequestsCla.freeUser = Public.LoginNo;
                                                    giveRemarkRequestsCla.grantUser = Public.LoginNo;
                                                    giveRemarkRequestsCla.freeFlag = 0;
                                                    giveRemarkRequestsCla.count = mzglsl - earnedFreeCount - ssg;
                                                    giveRemarkRequestsCla.isAll = 0;
                                                    dishhandleCls.freeDishesReqList.Add(giveRemarkRequestsCla);
                                                    break;
                                                }
                                                else if (dishhandletypeClass.dishhandletype == 2)
                                                {
                                                    // Type 2 only clears the free flag, with freetype 2,
                                                    // and adds no return entry.
                                                    giveRemarkRequestsCla = new GiveRemarkRequestsClass();
                                                    giveRemarkRequestsCla.billdetailedId = o.billdetailedid;
                                                    giveRemarkRequestsCla.freeUser = Public.LoginNo;
                                                    giveRemarkRequestsCla.grantUser = Public.LoginNo;
                                                    giveRemarkRequestsCla.freeFlag = 0;
                                                    giveRemarkRequestsCla.count = mzglsl - earnedFreeCount - ssg;
                                                    giveRemarkRequestsCla.isAll = 0;
                                                    giveRemarkRequestsCla.freetype = 2;
                                                    dishhandleCls.freeDishesReqList.Add(giveRemarkRequestsCla);
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                ssg += o.count;
                                                if (dishhandletypeClass.dishhandletype == 1)
                                                {
                                                    backDishesIi = new backDishes();
                                                    backDishesIi.billdetailedid = o.billdetailedid;
                                                    backDishesIi.count = o.count;
                                                    backDishesIi.dishesNo = o.dishesno;
                                                    backDishesIi.packageitemid = "";
                                                    backDishesIi.remark = Application.Current.TryFindResource("str_Cancelthepurchasepromotionplan").ToString();
                                                    dishhandleCls.backDishesReq.backDishesList.Add(backDishesIi);
                                                    giveRemarkRequestsCla = new GiveRemarkRequestsClass();
                                                    giveRemarkRequestsCla.billdetailedId = o.billdetailedid;
                                                    giveRemarkRequestsCla.freeUser = Public.LoginNo;
                                                    giveRemarkRequestsCla.grantUser = Public.LoginNo;
                                                    giveRemarkRequestsCla.freeFlag = 0;
                                                    giveRemarkRequestsCla.count = o.count;
                                                    giveRemarkRequestsCla.isAll = 0;
                                                    dishhandleCls.freeDishesReqList.Add(giveRemarkRequestsCla);
                                                }
                                                else if (dishhandletypeClass.dishhandletype == 2)
                                                {
                                                    giveRemarkRequestsCla = new GiveRemarkRequestsClass();
                                                    giveRemarkRequestsCla.billdetailedId = o.billdetailedid;
                                                    giveRemarkRequestsCla.freeUser = Public.LoginNo;
                                                    giveRemarkRequestsCla.grantUser = Public.LoginNo;
                                                    giveRemarkRequestsCla.freeFlag = 0;
                                                    giveRemarkRequestsCla.count = o.count;
                                                    giveRemarkRequestsCla.isAll = 0;
                                                    giveRemarkRequestsCla.freetype = 2;
                                                    dishhandleCls.freeDishesReqList.Add(giveRemarkRequestsCla);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Empty parts are set to null instead of being sent as empty lists.
                    if (dishhandleCls.freeDishesReqList.Count == 0)
                    {
                        dishhandleCls.freeDishesReqList = null;
                    }
                    if (dishhandleCls.backDishesReq.backDishesList.Count == 0)
                    {
                        dishhandleCls.backDishesReq = null;
                    }

                    string code = "";
                    string message = "";
                    // A null reply leaves code empty, which takes the error path below and shows
                    // an empty message.
                    var dishHandleModel = new DishesOperateService().GetDishHandle(dishhandleCls, true);
                    if (dishHandleModel != null)
                    {
                        code = dishHandleModel.code;
                        message = dishHandleModel.msg;
                    }
                    if (code != "0")
                    {
                        msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), message, MsgBoxButton.OK);
                        msgBox.Owner = this;
                        msgBox.ShowInTaskbar = false;
                        msgBox.ShowDialog();
                        msgBox = null;
                    }
                    else
                    {
                        // On success, setting DialogResult closes this dialog, and closing the
                        // owner ends the calling window too.
                        this.DialogResult = true;
                        dishhandleCls = null;
                        dishesToMove = null;
                        AlreadyOrdersListTmp = null;
                        Owner.Close();
                    }
                }
                catch (Exception ex)
                {
                    // Any exception while building or sending is only logged; the release below
                    // still runs.
                    Api.WriteLog("DishOut转菜界面", ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                }
                #endregion
                // Releases the target on both the success and failure paths once OK has flagged
                // it.
                BillTableUsing(targetcode, "", Public.LoginNo, "", 0);
            }
        }

        /// <summary>
        /// Closes the owner window; WPF also closes windows owned by it, this one included, and
        /// nothing is sent to the service.
        /// </summary>
        private void gdClse_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            Owner.Close();
        }
    }
}
