/*
 * Lets the operator pick an occupied table and cancel it through TableService. The constructor
 * fills grd_loc with area buttons: an "all" button, then up to six areas per page from the static
 * business-location list. Checking an area fetches table status once, caches it in
 * tableStatusRequestCls, filters it by area and lays out up to 34 table buttons in a 5×7 grid,
 * with a next-page image in the last cell. Clicking a table sets ztcode, going through
 * CancelTableDtList for shared tables. OK sends ztcode and the login number to CancelTable and
 * closes the window when the reply code is "0".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Service.Table;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.UIs.WpfPos.OpenTable;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using System.Windows.Input;
using PelvaVia.Catering.WpfControls;
namespace PelvaVia.Catering.UIs.WpfPos.OpenTable
{
    /// <summary>
    /// CancelTable.xaml 的交互逻辑
    /// </summary>
    public partial class CancelTable : Window
    {
        public CancelTable()
        {
            InitializeComponent();
            // The window is fixed-size and as wide as the primary screen.
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            // This must run after InitializeComponent because it fills grd_loc, and checking the
            // first area button here also loads the first page of tables.
            this.GetBusinessLoc();
        }

        #region   定义参数
        /// <summary>
        /// Both indexes are zero-based, and the page counts are set by LoadBusinessLocs and
        /// LoadTables; the next-image handlers wrap the index back to 0 after the last page.
        /// </summary>
        private int tablePage_index = 0, tablePage_count = 0;//桌台当前页面下标 页面数量
        private int locPage_index = 0, locPage_count = 0;//区域当前页面下标 页面数量


        /// <summary>
        /// InitImageButton replaces this instance with a new Image before adding it to grd_table.
        /// </summary>
        Image img_nextTable = new Image();
        /// <summary>
        /// LoadTables asks the server only while this list is empty. After one successful fetch,
        /// area switches and paging all filter the same snapshot. Rad_table_Click also reads
        /// shareflag from these entries.
        /// </summary>
        List<Models.TableStatusReturnClass> tableStatusRequestCls = new List<Models.TableStatusReturnClass>();
        /// <summary>
        /// This is the table number that btn_ok_Click sends to CancelTable; an empty string means
        /// nothing has been chosen and blocks the request.
        /// </summary>
        public string ztcode = "";
        private Boolean turnpage = false;
        /// <summary>
        /// 0 means all areas and matches the Tag of the "all" button; otherwise it holds an area's
        /// blid.
        /// </summary>
        private int currentLocId = 0;
        private PelvaVia.Catering.Models.Requests.AuthorizationRequestsClass AuthorizationRequestsCls = null;
        #endregion

        /// <summary>
        /// This holds the area or table button most recently handled, and the area and table
        /// handlers overwrite it in turn.
        /// </summary>
        private RadioButton rad;
        private RadioButton rad_table;
        private MsgBox msgBox = null;

        /// <summary>
        /// 获取门店区域信息
        /// </summary>
        private void GetBusinessLoc()
        {
            // The log entry is written before loading; any exception from loading is swallowed, so
            // grd_loc may be left partly filled.
            WriteLog(System.Windows.Application.Current.TryFindResource("str_Receiveareaoperation").ToString());
            try
            {
                LoadBusinessLocs(BasicsStaticInformationClass.businesslocList, 0);
            }
            catch (Exception)
            {
            }
        }
        private void LoadBusinessLocs(List<Models.businessloc> listLoc, int index_page)
        {
            grd_loc.Children.Clear();

            #region 动态计算页数
            int count = listLoc.Count;
            // This is ceiling division by six areas per page; for example, 13 areas give 13 % 6 =
            // 1, so 13 / 6 + 1 = 3 pages.
            int pagecount = count % 6 == 0 ? count / 6 : count / 6 + 1;
            locPage_count = pagecount;

            // The next-area arrow appears only when the areas do not fit on one page.
            if (count > 6)
            {
                this.img_nextLoc.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.img_nextLoc.Visibility = System.Windows.Visibility.Collapsed;
            }
            #endregion

            // Column 0 always holds the "all" button, and columns 1 to 6 hold the areas of the
            // requested page.
            for (int j = 0; j < 7; j++)
            {
                if (j == 0)
                {
                    rad = new RadioButton();
                    rad.Content = System.Windows.Application.Current.TryFindResource("str_All").ToString();
                    rad.Tag = 0;
                    rad.Checked += Rad_Loc_Checked;
                    rad.TouchDown += Rad_Loc_Checked;
                    rad.GotFocus += Rad_Loc_GotFocus;
                    rad.Style = (Style)FindResource("rabtn_loc");
                    grd_loc.Children.Add(rad);
                    Grid.SetColumn(rad, j);
                    // Checking it raises Rad_Loc_Checked, so every call, paging included, selects
                    // all areas again and reloads tables from page 0.
                    if (j == 0) { rad.IsChecked = true; rad.Focus(); }
                }
                else
                {
                    // This maps the slot to a list position; for example, page 1 and column 3 give
                    // 6 + 3 - 1 = 8, the ninth area. Slots past the end of the list stay empty.
                    if (index_page * 6 + j - 1 < count)
                    {
                        rad = new RadioButton();
                        rad.Content = listLoc[index_page * 6 + j - 1].blname;
                        // The Tag carries the area's blid, which Rad_Loc_Checked converts to an
                        // int to filter tables.
                        rad.Tag = listLoc[index_page * 6 + j - 1].blid;
                        rad.Checked += Rad_Loc_Checked;
                        rad.TouchDown += Rad_Loc_Checked;
                        rad.GotFocus += Rad_Loc_GotFocus;
                        rad.Style = (Style)FindResource("rabtn_loc");
                        grd_loc.Children.Add(rad);
                        Grid.SetColumn(rad, j);
                    }
                }
            }
        }
        /// <summary>
        /// This only applies in full-keyboard mode. Focus moving onto an area also selects it, and
        /// it attaches the arrow and Enter handler. Any earlier copy is detached first, so the
        /// handler stays attached only once to each button.
        /// </summary>
        private void Rad_Loc_GotFocus(object sender, RoutedEventArgs e)
        {
            if (PelvaVia.Catering.Commons.Public.isFullKeyboard)
            {
                this.rad = new RadioButton();
                this.rad = sender as RadioButton;
                this.rad.IsChecked = true;
                this.rad.PreviewKeyDown -= new KeyEventHandler(Rad_Loc_PreviewKeyDown);
                this.rad.PreviewKeyDown += new KeyEventHandler(Rad_Loc_PreviewKeyDown);
            }
        }
        private void Rad_Loc_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            this.rad = new RadioButton();
            this.rad = sender as RadioButton;
            // Enter moves into the table grid by checking and focusing child 0, which is the first
            // table button because the next-page image is added after the tables.
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                if (grd_table.Children.Count > 0)
                {
                    (this.grd_table.Children[0] as RadioButton).IsChecked = true;
                    (this.grd_table.Children[0] as RadioButton).Focus();
                }
            }
            else if (e.Key == Key.Right)
            {
                // Right on the last area column acts like a click on the next-area arrow.
                // MouseDown advances the page and MouseUp restores the image; both accept null
                // arguments because they test e first.
                if (Grid.GetColumn(this.rad) == 6)
                {
                    Img_Next_MouseDown(null, null);
                    Img_Next_MouseUp(null, null);
                }
            }
        }
        /// <summary>
        /// Both Checked and TouchDown route here, so e may be a touch event; the sender must be one
        /// of the area buttons.
        /// </summary>
        private void Rad_Loc_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            this.rad = new RadioButton();
            this.rad = sender as RadioButton;
            this.rad.IsChecked = true;
            this.rad.Focus();
            // The "all" button's Tag 0 becomes currentLocId 0, which LoadTables treats as no area
            // filter.
            this.currentLocId = Convert.ToInt32(rad.Tag.ToString());
            // The table page is reset so that a newly chosen area always starts on its first page.
            this.tablePage_index = 0;
            LoadTables(this.currentLocId, 0);
        }

        /// <summary>
        /// This queries table status with type "CT" and the local IPv4 address; any exception
        /// yields null, which LoadTables turns into an empty list.
        /// </summary>
        private List<TableStatusReturnClass> GetTable()
        {
            try
            {
                ShareTableStatusRequest shareTableStatusRequest = new ShareTableStatusRequest();
                shareTableStatusRequest.computerip = Public.LocalIpV4HostIP;
                shareTableStatusRequest.type = "CT";
                TableService tableService = new TableService();
                return tableService.GetTableStatus<TableStatusReturnClass>(shareTableStatusRequest, true);
            }
            catch
            {
                return null;
            }
        }



        public void LoadTables(int locId, int index)
        {
            this.grd_table.Children.Clear();
            // The fetch happens only when the cache is empty. A failed fetch stores an empty list,
            // so the next call tries the server again.
            if (tableStatusRequestCls != null && tableStatusRequestCls.Count <= 0)
            {
                tableStatusRequestCls = GetTable() ?? new List<Models.TableStatusReturnClass>();
            }
            if (tableStatusRequestCls != null && tableStatusRequestCls.Count > 0)
            {
                List<Models.TableStatusReturnClass> tableStatusList = new List<Models.TableStatusReturnClass>();
                TableStatusReturnClass newTableStatus;
                foreach (Models.TableStatusReturnClass itemtable in tableStatusRequestCls)
                {
                    // Tables with status 0 are left out, so only tables with a non-zero status can
                    // be picked for cancelling.
                    if (itemtable.tablestatus != 0)
                    {
                        if (currentLocId == 0)
                        {
                            // Copying only the displayed fields means that tablenames and
                            // tablenos, set below, are written on these copies and not on the
                            // cached entries.
                            newTableStatus = new Models.TableStatusReturnClass();
                            newTableStatus.tablestatus = itemtable.tablestatus;
                            newTableStatus.tableno = itemtable.tableno;
                            newTableStatus.tablename = itemtable.tablename;
                            newTableStatus.tableid = itemtable.tableid;
                            newTableStatus.member = itemtable.member;
                            newTableStatus.blid = itemtable.blid;
                            newTableStatus.printflag = itemtable.printflag;
                            tableStatusList.Add(newTableStatus);
                        }
                        else if (itemtable.blid == currentLocId)
                        {
                            newTableStatus = new Models.TableStatusReturnClass();
                            newTableStatus.tablestatus = itemtable.tablestatus;
                            newTableStatus.tableno = itemtable.tableno;
                            newTableStatus.tablename = itemtable.tablename;
                            newTableStatus.tableid = itemtable.tableid;
                            newTableStatus.member = itemtable.member;
                            newTableStatus.blid = itemtable.blid;
                            newTableStatus.printflag = itemtable.printflag;
                            tableStatusList.Add(newTableStatus);
                        }

                    }
                }
                #region 动态计算页数
                int count = tableStatusList.Count;
                // Each page holds 34 tables because the 35th cell of the 5×7 grid is kept for the
                // next image; for example, 70 tables give 70 % 34 = 2, so 70 / 34 + 1 = 3 pages.
                int pagecount = count % 34 == 0 ? count / 34 : count / 34 + 1;
                tablePage_count = pagecount;
                #endregion

                for (int i = 0; i < 5; i++)
                {
                    for (int j = 0; j < 7; j++)
                    {
                        // This is the list position for the cell; for example, page 1, row 2 and
                        // column 3 give 14 + 3 + 34 = 51.
                        if (i * 7 + j + index * 34 < count)
                        {
                            // Cell (4, 6) is kept for the next-page image, and since it is the
                            // last cell, breaking here ends the layout.
                            if (i == 4 && j == 6) break;
                            rad_table = new RadioButton();
                            rad_table.Content = tableStatusList[i * 7 + j + index * 34].tableno;
                            rad_table.Tag = tableStatusList[i * 7 + j + index * 34].tableid;
                            // Uid keeps the table's position in the filtered list, as a string.
                            rad_table.Uid = (i * 7 + j + index * 34).ToString();
                            rad_table.Click += Rad_table_Click;
                            rad_table.TouchDown += Rad_table_Click;
                            rad_table.Style = (Style)FindResource("rad_tableIco");
                            // Tables with status 2 get a distinct background colour.
                            if (tableStatusList[i * 7 + j + index * 34].tablestatus == 2)
                            {
                                System.Windows.Media.BrushConverter brushConverter = new System.Windows.Media.BrushConverter();

                                rad_table.Background = (System.Windows.Media.Brush)brushConverter.ConvertFromString("#8D62D8");
                            }
                            // Without a name, the number is shown as the name and the second line
                            // is blank; otherwise the name and the number both show.
                            if (tableStatusList[i * 7 + j + index * 34].tablename == "" || tableStatusList[i * 7 + j + index * 34].tablename == null)
                            {
                                tableStatusList[i * 7 + j + index * 34].tablenames = tableStatusList[i * 7 + j + index * 34].tableno;
                                tableStatusList[i * 7 + j + index * 34].tablenos = "";
                            }
                            else
                            {
                                tableStatusList[i * 7 + j + index * 34].tablenames = tableStatusList[i * 7 + j + index * 34].tablename;
                                tableStatusList[i * 7 + j + index * 34].tablenos = tableStatusList[i * 7 + j + index * 34].tableno;
                            }
                            rad_table.DataContext = tableStatusList[i * 7 + j + index * 34];
                            grd_table.Children.Add(rad_table);
                            Grid.SetColumn(rad_table, j);
                            Grid.SetRow(rad_table, i);
                            // When the operator comes back to a page that holds the clicked table,
                            // its check mark is restored from checkedTables.
                            if (checkedTables.Contains(rad_table.Content.ToString())) { this.rad_table.IsChecked = true; }
                        }
                    }
                }

                // The next image is built only when there is more than one page; otherwise the
                // current image is hidden.
                if (count > 34)
                {
                    InitImageButton();
                }
                else
                {
                    this.img_nextTable.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }
        /// <summary>
        /// This holds at most one table number, the last one clicked, because Rad_table_Click
        /// clears it before adding.
        /// </summary>
        List<string> checkedTables = new List<string>();

        /// <summary>
        /// Records the picked table. For a shared table (shareflag not 0), it opens the bill list,
        /// and ztcode becomes the bill-level table number that was chosen. If that dialog is
        /// cancelled, the button is unchecked and ztcode is cleared.
        /// </summary>
        private void Rad_table_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            this.rad = new RadioButton();
            this.rad = sender as RadioButton;
            checkedTables.Clear();
            checkedTables.Add(rad.Content.ToString());
            // The clicked button is matched to cached entries by table number, since the copies on
            // the buttons carry no shareflag.
            foreach (TableStatusReturnClass item in tableStatusRequestCls)
            {
                if (item.tableno == rad.Content.ToString())
                {


                    if (item.shareflag != 0)
                    {
                        bool is_ok = false;
                        // The dialog raises SelectChange from its OK button with the chosen bill's
                        // table number, or from its Cancel button with null and false. Because
                        // ShowDialog is modal, is_ok is settled before it returns. Closing the
                        // dialog any other way leaves is_ok false.
                        CancelTableDtList cancelTableDtList = new CancelTableDtList(rad.Content.ToString());
                        cancelTableDtList.SelectChange += (tableno, is_select) =>
                        {
                            is_ok = is_select;
                            if (is_select)
                            {
                                this.rad.IsChecked = true;
                                ztcode = tableno;
                            }
                            else
                            {
                                this.rad.IsChecked = false;
                            }
                        };
                        cancelTableDtList.Owner = this.Owner;
                        cancelTableDtList.ShowInTaskbar = false;
                        cancelTableDtList.Background.Opacity = 0.7;
                        cancelTableDtList.ShowDialog();
                        if (is_ok)
                        {

                        }
                        else
                        {
                            // A cancelled or closed bill list leaves no table chosen, so OK would
                            // show the "choose a table" toast.
                            this.rad.IsChecked = false;
                            ztcode = "";
                            return;
                        }
                    }
                    else
                    {
                        // A table that is not shared is cancelled by its own table number.
                        this.rad.IsChecked = true;
                        ztcode = rad.Content.ToString();
                    }
                }

            }
        }

        private void InitImageButton()
        {
            img_nextTable = new Image();
            // A relative pack URI into the images assembly gives the unpressed arrow; the press
            // and release handlers swap between this and the pressed picture.
            img_nextTable.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/Public/next_table.png", UriKind.Relative));
            img_nextTable.Width = 85;
            img_nextTable.Height = 60;
            img_nextTable.Margin = new Thickness(0, 3, 0, 0);
            img_nextTable.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            img_nextTable.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            img_nextTable.Visibility = System.Windows.Visibility.Visible;
            // Touch and mouse presses both advance the page, and each rebuild of grd_table adds a
            // fresh image.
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
            Uri tmpi = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_table_on.png", UriKind.Absolute);
            this.img_nextTable.Source = new BitmapImage(tmpi);

            #region 动态计算页数

            // The page index wraps around; for example, with 3 pages index 2 goes back to 0.
            if (tablePage_index + 1 < tablePage_count)
            {
                tablePage_index += 1;
            }
            else
            {
                tablePage_index = 0;
            }
            turnpage = true;
            #endregion

            // The area filter comes from currentLocId, and the page from tablePage_index.
            LoadTables(currentLocId, tablePage_index);
        }

        private void Img_nextTable_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            Uri tmpi = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_table.png", UriKind.Absolute);
            this.img_nextTable.Source = new BitmapImage(tmpi);
        }

        private void WriteLog(string content)
        {
            // Every entry is logged under the category text from the resource
            // "str_Operationinterfacefortablesharing".
            SettleAccounts.Api.WriteLog(System.Windows.Application.Current.TryFindResource("str_Operationinterfacefortablesharing").ToString(), content);
        }
        private void Img_Next_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            Uri tmpi = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_loc_on.png", UriKind.Absolute);
            this.img_nextLoc.Source = new BitmapImage(tmpi);
            #region 动态计算页数

            // Area pages wrap the same way, and LoadBusinessLocs then checks "all" again, so the
            // tables reload from page 0.
            if (locPage_index + 1 < locPage_count)
            {
                locPage_index += 1;
            }
            else
            {
                locPage_index = 0;
            }
            #endregion

            LoadBusinessLocs(BasicsStaticInformationClass.businesslocList, locPage_index);
        }

        private void Img_Next_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            Uri tmpi = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_loc.png", UriKind.Absolute);
            this.img_nextLoc.Source = new BitmapImage(tmpi);
        }
        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            var area = BasicsStaticInformationClass.tableList[0].list;
            RemoveTableClass removeTableCls = new RemoveTableClass();
            string epno = PelvaVia.Catering.Commons.Public.LoginNo;
            // With no table chosen, a toast is shown and no request is sent.
            if (ztcode == "")
            {
                Toast.makeText(this.gdCancelTable, System.Windows.Application.Current.TryFindResource("str_Pleasechoosethetabletoberemoved").ToString()).show();
                return;
            }
            removeTableCls.epno = epno;
            removeTableCls.tableno = ztcode;
            TableService table = new TableService();
            // The reply code "0" means success: the server message is shown and the window closes.
            // Any other reply, or no reply, shows data?.msg and keeps the window open for another
            // try.
            var data = table.CancelTable(removeTableCls, true);
            if (data != null && data.code == "0")
            {
                msgBox = new MsgBox(System.Windows.Application.Current.TryFindResource("str_Systemnote").ToString(), data.msg, MsgBoxButton.OK);
                msgBox.Owner = this;
                msgBox.ShowInTaskbar = false;
                msgBox.ShowDialog();
                try
                {
                    msgBox = null;
                    rad = null;
                    rad_table = null;
                }
                catch (Exception)
                {
                }
                this.Close();
                // Memory is flushed after the window closes, as the cancel button also does.
                WindowCommon.FlushMemory();
            }
            else
            {

                msgBox = new MsgBox(System.Windows.Application.Current.TryFindResource("str_Systemnote").ToString(), data?.msg, MsgBoxButton.OK);
                msgBox.Owner = this;
                msgBox.ShowInTaskbar = false;
                msgBox.ShowDialog();
                msgBox = null;
            }

        }

        /// <summary>
        /// The window closes without cancelling any table.
        /// </summary>
        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                msgBox = null;
                rad = null;
                rad_table = null;
            }
            catch (Exception)
            {
            }
            this.Close();
            WindowCommon.FlushMemory();
        }
    }
}
