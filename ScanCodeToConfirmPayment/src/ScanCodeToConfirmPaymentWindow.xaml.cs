/*
 * Lets the user pick a table whose scan-code payment is to be confirmed, then opens that table and
 * loads its dish menu. The constructor fetches the table list and then builds a paged row of
 * location radio buttons. Checking a location button fires Rad_Loc_Checked, which filters the
 * cached list into a paged grid of table buttons. Rad_table_Click records SelectTableNo and
 * SelectResvOrder, which btn_ok_Click passes to BillTableUsing and PublicClass.DishesMenu_Load.
 * The unconfirmed and confirmed radio buttons refetch the list and re-check the first location
 * button to rebuild the grid, while fields such as rad, currentLocId and the page indexes are
 * shared by all handlers.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Service.Table;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.WpfControls;
using TableStatusReturnClass = PelvaVia.Catering.Models.TableStatusReturnClass;
using Commons = PelvaVia.Catering.Commons;
using MsgBox = PelvaVia.Catering.UIs.PublicForms.MsgBox;

namespace ScanCodeToConfirmPayment
{
    /// <summary>
    /// ScanCodeToConfirmPaymentWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ScanCodeToConfirmPaymentWindow : Window
    {
        /// <summary>
        /// Zero-based page of the table grid now shown; Img_nextTable_MouseDown advances it and
        /// Rad_Loc_Checked resets it to 0.
        /// </summary>
        private int tablePage_index = 0;//桌台索引;
        /// <summary>
        /// Number of table pages, recomputed by every LoadTables call that has a non-empty list,
        /// from the filtered count.
        /// </summary>
        private int tablePage_count = 0;
        /// <summary>
        /// Page-forward image for the table grid; InitImageButton replaces it with a new Image each
        /// time a multi-page grid is drawn, since grd_table.Children.Clear removes the previous
        /// one.
        /// </summary>
        private Image img_nextTable = new Image();
        /// <summary>
        /// Zero-based page of the location bar, wrapping to 0 after the last page in
        /// Img_Next_MouseDown.
        /// </summary>
        private int locPage_index = 0;//区域索引
        private int locPage_count = 0;
        /// <summary>
        /// Location id used to filter tables; 0 is the Tag of the "All" button and means no
        /// location filter.
        /// </summary>
        private int currentLocId = 0;
        /// <summary>
        /// Cached table list from GetTable; LoadTables reads only this, so new data shows only
        /// after a refetch followed by a location re-check. It is null when the fetch failed or
        /// after unload.
        /// </summary>
        private List<TableStatusReturnClass> tableStatusRequestCls = new List<TableStatusReturnClass>();
        /// <summary>
        /// Table number of the selected table button; empty means nothing is selected, which
        /// btn_ok_Click rejects.
        /// </summary>
        private String SelectTableNo = "";
        private String SelectResvOrder = "";
        /// <summary>
        /// Scratch reference shared by the handlers; after each location or table handler it points
        /// at the button that raised the event, and GetTableInitGrdLoc focuses it.
        /// </summary>
        private RadioButton rad;
        private RadioButton rad_table;
        private List<businessloc> businesslocList = new List<businessloc>();
        /// <summary>
        /// Service used by BillTableUsing to open or release a table.
        /// </summary>
        TableService tableService = new TableService();
        /// <summary>
        /// 构造函数
        /// </summary>
        public ScanCodeToConfirmPaymentWindow(List<businessloc> businesslocListTmp)
        {
            InitializeComponent();
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
            // Width is set to the primary screen width; the height comes from the XAML.
            this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
            this.businesslocList = businesslocListTmp;
            // The list starts empty, so the table fetch always runs here. It must come before
            // GetBusinessLoc, because building the location bar checks the "All" button, whose
            // Checked handler draws tables from this list.
            if (this.tableStatusRequestCls != null)
            {
                if (this.tableStatusRequestCls.Count <= 0)
                {
                    this.tableStatusRequestCls = GetTable();
                }
            }
            GetBusinessLoc();
        }

        private void GetBusinessLoc()
        {
            // Exceptions from building the location bar are swallowed, which can leave the bar
            // partly built or empty.
            try
            {
                LoadBusinessLocs(this.businesslocList, 0);
            }
            catch (Exception)
            {
            }
        }

        private void LoadBusinessLocs(List<businessloc> listLoc, int index_page)
        {
            this.grd_loc.Children.Clear();
            int count = listLoc.Count;
            // Six locations fit on a page beside the fixed "All" button, and the page count rounds
            // up: 12 locations give 2 pages and 13 give 3.
            int page_count = count % 6 == 0 ? count / 6 : count / 6 + 1;
            this.locPage_count = page_count;
            // The location page arrow appears only when there is more than one page.
            if (count > 6)
            {
                img_nextLoc.Visibility = Visibility.Visible;
            }
            else
            {
                img_nextLoc.Visibility = Visibility.Hidden;
            }
            // Column 0 always holds "All"; columns 1 to 6 hold up to six locations of the
            // requested page.
            for (int i = 0; i < 7; i++)
            {
                if (i == 0)
                {
                    // The "All" button is rebuilt and checked on every page, so any change of
                    // location page also reloads the tables for all locations.
                    rad = new RadioButton();
                    rad.Content = Application.Current.TryFindResource("str_All").ToString();
                    this.rad.Tag = 0;
                    // Handlers are attached before IsChecked is set below, so checking the button
                    // fires Rad_Loc_Checked and loads the table grid.
                    this.rad.Checked += new System.Windows.RoutedEventHandler(Rad_Loc_Checked);
                    this.rad.TouchDown += new EventHandler<TouchEventArgs>(Rad_Loc_Checked);
                    this.rad.GotFocus += new System.Windows.RoutedEventHandler(Rad_Loc_GotFocus);
                    rad.Style = (System.Windows.Style)this.FindResource("rabtn_loc");
                    this.grd_loc.Children.Add(rad);
                    Grid.SetColumn(rad, i);

                    if (i == 0)
                    {
                        rad.IsChecked = true;
                        rad.Focus();
                    }
                }
                else
                {
                    // Column i of page index_page shows location index_page*6 + i - 1, so on page
                    // 1 column 3 shows listLoc[8]. Columns past the end of the list stay empty.
                    if ((index_page * 6 + i - 1) < count)
                    {
                        rad = new RadioButton();
                        rad.Content = listLoc[index_page * 6 + i - 1].blname;
                        // Tag holds blid, which Rad_Loc_Checked turns into currentLocId to match
                        // tables by their blid.
                        this.rad.Tag = listLoc[index_page * 6 + i - 1].blid;
                        this.rad.Checked += new System.Windows.RoutedEventHandler(Rad_Loc_Checked);
                        this.rad.TouchDown += new EventHandler<TouchEventArgs>(Rad_Loc_Checked);
                        this.rad.GotFocus += new System.Windows.RoutedEventHandler(Rad_Loc_GotFocus);
                        rad.Style = (System.Windows.Style)this.FindResource("rabtn_loc");
                        this.grd_loc.Children.Add(rad);
                        Grid.SetColumn(rad, i);
                    }
                }
            }
        }

        private void Rad_Loc_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            // Only in full-keyboard mode does focus alone select a location and enable the Enter
            // and Right-arrow keys.
            if (Commons.Public.isFullKeyboard)
            {
                rad = new RadioButton();
                rad = sender as RadioButton;
                rad.IsChecked = true;
                // Removing before adding keeps a single PreviewKeyDown handler however often the
                // button regains focus.
                rad.PreviewKeyDown -= new System.Windows.Input.KeyEventHandler(Rad_Loc_PreviewKeyDown);
                rad.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(Rad_Loc_PreviewKeyDown);
            }
        }

        private void Rad_Loc_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            rad = new RadioButton();
            rad = sender as RadioButton;
            // Enter moves selection and focus to the first table button of the grid; the page
            // image is added after the tables, so child 0 is the top-left table.
            if (e.Key == Key.Return || e.Key == Key.Enter)
            {
                if (grd_table.Children.Count > 0)
                {
                    (grd_table.Children[0] as RadioButton).IsChecked = true;
                    (grd_table.Children[0] as RadioButton).Focus();
                }
            }
            else if (e.Key == Key.Right)
            {
                // Right arrow on column 6, the last location slot, flips to the next location page
                // by calling the image handlers with null arguments, which is why those handlers
                // check e for null.
                if (Grid.GetColumn(rad) == 6)
                {
                    this.Img_Next_MouseDown(null, null);
                    this.Img_Next_MouseUp(null, null);
                }
            }
        }

        private void Rad_Loc_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            this.rad = new RadioButton();
            this.rad = sender as RadioButton;
            this.rad.IsChecked = true;
            this.rad.Focus();
            // Tag is converted through its string form; 0 selects all locations.
            this.currentLocId = Convert.ToInt32(this.rad.Tag.ToString());
            // Always starts at table page 0, and tablePage_index is reset to match.
            this.tablePage_index = 0;
            // LoadTables filters by the currentLocId field just set.
            LoadTables(this.currentLocId, 0);
        }

        private List<TableStatusReturnClass> GetTable(bool isConfirmedTmp = false)
        {
            try
            {
                // The request's isConfirmed flag chooses between unconfirmed tables (the default)
                // and already confirmed ones.
                payConfirmTableClass payConfirmTableState_test = new payConfirmTableClass();
                payConfirmTableState_test.isConfirmed = isConfirmedTmp;

                return new InterfaceService().GetPayConfirmTableList<TableStatusReturnClass>(payConfirmTableState_test);
            }
            catch
            {
                // Any exception yields null, which LoadTables treats as no tables, so the grid
                // stays empty.
                return null;
            }
        }

        /// <summary>
        /// Builds one page of the table grid from tableStatusRequestCls; it is called by
        /// Rad_Loc_Checked and by the page image.
        /// </summary>
        public void LoadTables(Int32 locId, Int32 index)
        {
            // Clearing first also drops the previous page image. With a null or empty list the
            // grid stays empty and tablePage_count keeps its old value.
            this.grd_table.Children.Clear();
            if (this.tableStatusRequestCls != null)
            {
                if (this.tableStatusRequestCls.Count > 0)
                {
                    TableStatusReturnClass cls;//定义桌台类
                    List<TableStatusReturnClass> shownTables = new List<TableStatusReturnClass>();
                    foreach (TableStatusReturnClass item in tableStatusRequestCls)
                    {
                        // Tables with status 0 are never shown; the rest pass when no location is
                        // selected or when their blid matches currentLocId.
                        if (item.tablestatus != 0)
                        {
                            if (this.currentLocId == 0)
                            {
                                // A copy of each item is made so the display fields written below
                                // do not change the cached list. Fields not copied here are not
                                // carried into the button Tag.
                                cls = new TableStatusReturnClass();
                                cls.resv_order = item.resv_order;
                                cls.tablestatus = item.tablestatus;
                                cls.tableno = item.tableno;
                                cls.tablename = item.tablename;
                                cls.tableid = item.tableid;
                                cls.member = item.member;
                                cls.blid = item.blid;
                                cls.printflag = item.printflag;
                                shownTables.Add(cls);
                            }
                            else
                            {

                                if (item.blid == currentLocId)
                                {
                                    cls = new TableStatusReturnClass();
                                    cls.resv_order = item.resv_order;
                                    cls.tablestatus = item.tablestatus;
                                    cls.tableno = item.tableno;
                                    cls.tablename = item.tablename;
                                    cls.tableid = item.tableid;
                                    cls.member = item.member;
                                    cls.blid = item.blid;
                                    cls.printflag = item.printflag;
                                    shownTables.Add(cls);
                                }
                            }
                        }
                    }
                    Int32 count = shownTables.Count;
                    int TotalGrdRow = 4;//一页grd_table 的行数
                    int TotalGrdColumn = 7;//一页grd_table 的列数
                    int PageTableCount = TotalGrdRow * TotalGrdColumn - 1;//一页显示的桌台数，最后一格留给翻页按钮
                    // Pages round up: 30 tables give 30 / 27 = 1 with remainder 3, so 2 pages, and
                    // page 1 shows shownTables[27..29] in its first three cells.
                    int page_count = count % PageTableCount == 0 ? count / PageTableCount : (count / PageTableCount) + 1;//页数
                    this.tablePage_count = page_count;
                    for (int i = 0; i < TotalGrdRow; i++)//行
                    {
                        for (int j = 0; j < TotalGrdColumn; j++)//列
                        {
                            // Cell (i, j) on page index maps to shownTables[i*7 + j + index*27];
                            // cells past the end of the list stay empty.
                            if ((i * TotalGrdColumn + j + index * PageTableCount) < count)
                            {
                                // When a full page reaches row 3, column 6, the loop stops so that
                                // cell never gets a table; it is the last column, so this break
                                // ends the page.
                                if (i == (TotalGrdRow - 1) && j == (TotalGrdColumn - 1))
                                {
                                    break;
                                }

                                this.rad_table = new RadioButton();
                                this.rad_table.Content = shownTables[i * TotalGrdColumn + j + index * PageTableCount].tableno;
                                // Tag carries the copied record to Rad_table_Click, which reads
                                // resv_order from it.
                                this.rad_table.Tag = shownTables[i * TotalGrdColumn + j + index * PageTableCount];
                                // Uid stores the table's index within the filtered list.
                                this.rad_table.Uid = (i * TotalGrdColumn + j + index * PageTableCount).ToString();
                                this.rad_table.Click += new System.Windows.RoutedEventHandler(Rad_table_Click);
                                this.rad_table.TouchDown += new EventHandler<TouchEventArgs>(Rad_table_Click);

                                rad_table.Style = (System.Windows.Style)this.FindResource("rad_tableIco");

                                // Tables with status 2 get a distinct purple background; other
                                // statuses keep the style's look.
                                if (shownTables[i * TotalGrdColumn + j + index * PageTableCount].tablestatus == 2)//正在使用中 接受扫描后付款
                                {
                                    var bc = new BrushConverter();
                                    rad_table.Background = (Brush)bc.ConvertFromString("#8D62D8");
                                }

                                // tablenames and tablenos are written to the copy set as
                                // DataContext below. A table without a name shows its number as
                                // the name with an empty number; otherwise the name and number are
                                // shown separately.
                                if (shownTables[i * TotalGrdColumn + j + index * PageTableCount].tablename == "" || shownTables[i * TotalGrdColumn + j + index * PageTableCount].tablename == null)
                                {
                                    shownTables[i * TotalGrdColumn + j + index * PageTableCount].tablenames = shownTables[i * TotalGrdColumn + j + index * PageTableCount].tableno;
                                    shownTables[i * TotalGrdColumn + j + index * PageTableCount].tablenos = "";
                                }
                                else
                                {
                                    shownTables[i * TotalGrdColumn + j + index * PageTableCount].tablenames = shownTables[i * TotalGrdColumn + j + index * PageTableCount].tablename;
                                    shownTables[i * TotalGrdColumn + j + index * PageTableCount].tablenos = shownTables[i * TotalGrdColumn + j + index * PageTableCount].tableno;
                                }

                                rad_table.DataContext = shownTables[i * TotalGrdColumn + j + index * PageTableCount];

                                this.grd_table.Children.Add(rad_table);
                                Grid.SetColumn(rad_table, j);
                                Grid.SetRow(rad_table, i);

                                // Re-checks the selected table whenever a page is redrawn, so
                                // paging away and back keeps the highlight; matching is by tableno
                                // text.
                                if (this.SelectTableNo == this.rad_table.Content.ToString())
                                {
                                    rad_table.IsChecked = true;
                                }


                            }
                        }
                    }



                    // The page image appears only when the tables exceed one page of 27; otherwise
                    // the current image is hidden.
                    if (count > PageTableCount)
                    {
                        this.InitImageButton();
                    }
                    else
                    {
                        this.img_nextTable.Visibility = System.Windows.Visibility.Hidden;
                    }
                }
            }
        }

        private void Rad_table_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            
            this.rad = new RadioButton();
            this.rad = sender as RadioButton;
            // Selection is allowed only in the unconfirmed view. In the confirmed view the click
            // is undone and any stored selection is cleared, so btn_ok_Click has nothing to
            // confirm.
            if (rbUnconfirmed.IsChecked == true)
            {
                this.rad.IsChecked = true;
                SelectTableNo = rad.Content.ToString();
                if (rad.Tag != null)
                {
                    PelvaVia.Catering.Models.TableStatusReturnClass tmp = rad.Tag as PelvaVia.Catering.Models.TableStatusReturnClass;
                    if (tmp != null)
                    {
                        // A missing reservation order is stored as an empty string.
                        SelectResvOrder = String.IsNullOrEmpty(tmp.resv_order) ? "" : tmp.resv_order;
                    }
                    
                }
            }
            else
            {
                this.rad.IsChecked = false;
                setSelectTableNoInit();
            }
        }

        /// <summary>
        /// A new Image is built on each call and stored in img_nextTable, so the pager handlers
        /// swap pictures on the one now in the grid.
        /// </summary>
        private void InitImageButton()
        {
            this.img_nextTable = new Image();
            img_nextTable.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/Public/next_table.png", UriKind.Relative));
            img_nextTable.Width = 85;
            img_nextTable.Height = 60;
            img_nextTable.Margin = new Thickness(0, 3, 0, 0);
            img_nextTable.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            img_nextTable.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            img_nextTable.Visibility = System.Windows.Visibility.Visible;
            // MouseDown and TouchDown both page forward; MouseUp only restores the normal picture.
            img_nextTable.MouseLeftButtonDown += new MouseButtonEventHandler(Img_nextTable_MouseDown);
            img_nextTable.TouchDown += new EventHandler<TouchEventArgs>(Img_nextTable_MouseDown);
            img_nextTable.MouseUp += new MouseButtonEventHandler(Img_nextTable_MouseUp);
            this.grd_table.Children.Add(img_nextTable);
            Grid.SetColumn(img_nextTable, 6);
            Grid.SetRow(img_nextTable, 4);
        }

        private void Img_nextTable_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            Uri uri1 = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_table_on.png", UriKind.Absolute);
            img_nextTable.Source = new BitmapImage(uri1);
            // Paging wraps: with 2 pages, index 1 goes back to 0.
            if ((this.tablePage_index + 1) < tablePage_count)
            {
                this.tablePage_index++;
            }
            else
            {
                this.tablePage_index = 0;
            }
            // Redraws with currentLocId, so paging stays within the selected location.
            LoadTables(currentLocId, this.tablePage_index);
        }

        private void Img_nextTable_MouseUp(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            Uri uri1 = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_table.png", UriKind.Absolute);
            img_nextTable.Source = new BitmapImage(uri1);
        }

        private void Img_Next_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Shows the pressed picture, then advances the location page, wrapping the same way as
            // the table pager.
            Uri uri1 = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_loc_on.png", UriKind.Absolute);
            this.img_nextLoc.Source = new BitmapImage(uri1);
            if ((this.locPage_index + 1) < locPage_count)
            {
                this.locPage_index++;
            }
            else
            {
                this.locPage_index = 0;
            }

            // Rebuilding the bar re-checks "All", which resets the location filter and the table
            // page.
            LoadBusinessLocs(this.businesslocList, this.locPage_index);
        }

        private void Img_Next_MouseUp(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            Uri uri1 = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_loc.png", UriKind.Absolute);
            img_nextLoc.Source = new BitmapImage(uri1);
        }

        /// <summary>
        /// 开台接口
        /// </summary>
        private Boolean BillTableUsing(String tableno, String group, String useepno, String computername, int useflag)
        {
            try
            {
                BillTableUsingRequestsClass RequestsClass = new BillTableUsingRequestsClass();
                RequestsClass.tableno = tableno;
                RequestsClass.group = group;
                RequestsClass.useepno = useepno;
                RequestsClass.computername = computername;
                RequestsClass.useflag = useflag;
                // The request also carries this machine's IPv4 address.
                RequestsClass.computerip = Commons.Public.LocalIpV4HostIP;
                // A null result returns false and code "0" returns true. Any other code shows the
                // server message as a toast and returns false, and exceptions also return false.
                ApiModel apiModel = tableService.SetUseTable(RequestsClass, true);
                if (apiModel == null)
                {
                    return false;
                }
                else
                {
                    if (apiModel.code == "0")
                    {
                        return true;
                    }
                    else
                    {
                        ToastControlsClass.makeText(this.gdScanCodeToConfirmPayment, apiModel.msg).show();
                        return false;
                    }
                }

            }
            catch (Exception)
            {
                return false;
            }
        }

        private void btn_ok_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // Only the unconfirmed view may confirm, and it needs a selected table; each
                // failure shows a toast and stops.
                if (rbUnconfirmed.IsChecked == true)
                {
                    if (String.IsNullOrEmpty(SelectTableNo))
                    {
                        ToastControlsClass.makeText(this.gdScanCodeToConfirmPayment, Application.Current.TryFindResource("str_Pleasechoosetable").ToString()).show();
                        return;
                    }
                }
                else
                {
                    ToastControlsClass.makeText(this.gdScanCodeToConfirmPayment, Application.Current.TryFindResource("str_TheConfirmedTableIsNotAllowedToBeConfirmedRepeatedly").ToString()).show();
                    return;
                }
                // useflag 1 opens the table under the login number. If that fails, BillTableUsing
                // has already reported the reason and nothing else happens.
                if (BillTableUsing(SelectTableNo, "", Commons.Public.LoginNo, "", 1))
                {
                    /*
                     * 从menu界面点击 扫描确认付款后 设定标记位 从桌台进入后数据菜谱列表菜谱信息等接受从菜谱端发送过去的信息不会被覆盖
                     * */
                    Commons.Public.ConfirmScanPaymentBool = true;
                    // If the menu cannot be loaded, the table is released again with useflag 0 and
                    // a message says no recipe or menu is set for the table's area; the window
                    // stays open.
                    if (!PublicClass.DishesMenu_Load(SelectTableNo, this.SelectResvOrder, 1, true, 1))
                    {
                        BillTableUsing(SelectTableNo, "", Commons.Public.LoginNo, "", 0);
                        // ShareTableFlag is set true on this failure path and false on the success
                        // path below.
                        setRequestsClass.ShareTableFlag = true;
                        MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_ThereisnorecipeintheoperatingareacorrespondingtothistableorthereisnomenuforthisrecipePleasesetitupandloginagain").ToString(), MsgBoxButton.OK);
                        msgBox.Owner = this;
                        msgBox.ShowInTaskbar = false;
                        msgBox.ShowDialog();
                        return;
                    }
                    else
                    {
                        setRequestsClass.ShareTableFlag = false;
                        // Tag hands the chosen table number to the code that opened the window,
                        // and DialogResult true marks success.
                        Tag = this.SelectTableNo;
                        DialogResult = true;
                        Close();
                    }                    
                }
            }
            catch (Exception)
            {
            }
        }

        private void btn_cancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // Setting DialogResult throws when the window was not shown as a dialog, so the
                // catch still closes it.
                this.DialogResult = false;
                Close();

            }
            catch (Exception)
            {
                Close();
            }
        }

        private void RbUnconfirmed_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            try
            {
                // Refetches the unconfirmed tables and rebuilds the grid for all locations.
                GetTableInitGrdLoc();
            }
            catch (Exception)
            {
            }
        }

        private void RbConfirmed_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            try
            {
                // Passing true fetches already confirmed tables; these can be viewed but not
                // selected.
                GetTableInitGrdLoc(true);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 选择桌台 重新加载桌台数据，并触发 一号区域选择程
        /// </summary>
        /// <param name="isConfirmedTmp"></param>
        private void GetTableInitGrdLoc(bool isConfirmedTmp = false)
        {
            try
            {
                // Clearing the selection first means no table from the previous view can be
                // confirmed.
                setSelectTableNoInit();
                this.tableStatusRequestCls = GetTable(isConfirmedTmp);
                // 第一个区域已选中时不会再次触发选中事件，所以先取消再选中以重新加载桌台数据
                if (grd_loc != null)
                {
                    if (grd_loc.Children.Count > 0)
                    {
                        // The first location child is the "All" button.
                        RadioButton rb_Loc_One = grd_loc.Children[0] as RadioButton;
                        if (rb_Loc_One != null)
                        {
                            rb_Loc_One.IsChecked = false;
                            rb_Loc_One.IsChecked = true;
                            // rad now refers to the button whose Checked handler has just run.
                            rad.Focus();
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Called when the view changes or a table click is refused, so btn_ok_Click then sees no
        /// selection.
        /// </summary>
        private void setSelectTableNoInit()
        {
            this.SelectTableNo = "";
            this.SelectResvOrder = "";
        }

        private void ScanCodeToConfirmPaymentWin_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                try
                {
                    // Drops the references to the cached lists and the scratch buttons.
                    rad = null;
                    rad_table = null;
                    tableStatusRequestCls = null;
                    businesslocList = null;
                }
                catch (Exception)
                {
                }
                // Clearing gdMain removes the window's child controls.
                gdMain.Children.Clear();
            }
            catch (Exception)
            {
            }
        }

    }
}
