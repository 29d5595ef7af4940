/*
 * Shows a picker for the table that the table passed in as ztcode is moved to, and sends the
 * change to the table service. The constructor builds a paged bar of area buttons from the static
 * area list. Checking an area button filters a cached table status list and rebuilds a 5 by 7 grid
 * of table buttons. The leading "All" button is checked automatically. Clicking a table stores its
 * number in targetcode. On OK the source table is locked, the change is sent with the gxflg value,
 * and the lock is released on every path out of the request.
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
using System.Windows.Media.Animation;
using System.Timers;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.Service.Table;
using PelvaVia.Catering.Service.Common;


namespace PelvaVia.Catering.UIs.WpfPos.OpenTable
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    /// 换台转台
    /// </summary>
    public partial class SwitchTableTarget : Window
    {
        #region 变量

        /// <summary>
        /// 转台时使用
        /// 桌台状态缓存变量
        /// </summary>
        private List<TableStatusReturnClass> tableStatusRequestCls = new List<TableStatusReturnClass>();

        /// <summary>
        /// 桌台翻页当前页数
        /// </summary>
        private int tablePage_index;

        /// <summary>
        /// 桌台翻页总页数
        /// </summary>
        private int tablePage_count, locPage_index, locPage_count;

        /// <summary>
        /// 区域翻页
        /// </summary>
        private bool turnpage;


        /// <summary>
        /// 当前区域ID
        /// </summary>
        private int currentLocId = 0;


        /// <summary>
        /// 权限获取
        /// </summary>
        private AuthorizationRequestsClass AuthorizationRequestsCls;
        #endregion

        #region 声明

        /// <summary>
        /// 桌台下一页图片
        /// </summary>
        private Image img_nextTable = new Image();
        /// <summary>
        /// Owner window passed to the constructor; it is closed together with this one on cancel
        /// and after a successful change.
        /// </summary>
        private Window _win;

        /// <summary>
        /// 要被换台或转台的桌号
        /// </summary>
        private string _ztcode = "";
        /// <summary>
        /// Shared by the handlers: rad holds the area or table button most recently created or
        /// acted on, and rad_table holds the table button being built in LoadTables.
        /// </summary>
        RadioButton rad_table, rad;
        /// <summary>
        /// 目标转台号
        /// </summary>
        private string targetcode = "";
        /// <summary>
        /// Sent as isplot in the change request; it starts at 1 and Image_MouseDown flips it
        /// between 1 and 0.
        /// </summary>
        int gxflg = 1;
        #endregion

        #region 窗体加载

        public SwitchTableTarget(string ztcode, Window win)
        {
            InitializeComponent();

            // The window cannot be resized and spans the full primary screen width.
            ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            // Runs before _ztcode is set: building the area bar checks the "All" button, and that
            // already loads the table grid for all areas.
            GetBusinessLoc();
            _ztcode = ztcode;
            _win = win;
            //换XX台至...        
            lbTitle.Content = string.Format(Application.Current.TryFindResource("str_Select0thetabletobeswappedin").ToString(), _ztcode);
        }

        #endregion

        #region 公共方法
        private void GetBusinessLoc()
        {
            WriteLog(Application.Current.TryFindResource("str_Receiveareaoperation").ToString());
            try
            {
                // Starts at area page 0. Any exception, for example from a null area list, is
                // swallowed and leaves the area bar empty.
                LoadBusinessLocs(BasicsStaticInformationClass.businesslocList, 0);
            }
            catch (Exception) { }
        }

        MsgBox msgBox;
        #endregion

        #region 餐厅区域相关

        /// <summary>
        /// 生成餐厅区域按钮
        /// </summary>
        /// <param name="listLoc">餐厅区域列表</param>
        /// <param name="index_page">餐厅区域当前页数</param>
        private void LoadBusinessLocs(List<businessloc> listLoc, int index_page)
        {
            grd_loc.Children.Clear();
            int locs = listLoc.Count;
            // After the fixed "All" button, four area buttons fit per page, so the page count is
            // the ceiling of locs / 4; 10 areas give 10 / 4 + 1 = 3 pages.
            int page_count = locs % 4 == 0 ? locs / 4 : (locs / 4) + 1;
            this.locPage_count = page_count; //餐厅区域总页数
            // The next-area image is shown only when there are more than four areas.
            if (locs > 4)
            {
                img_nextLoc.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                img_nextLoc.Visibility = System.Windows.Visibility.Hidden;
            }

            //生成5个按钮，每行5个，第一个按钮为全部
            for (int j = 0; j < 5; j++)
            {
                // Column 0 always holds "All", tagged 0. It is rebuilt and checked on every area
                // page, so turning the area page also resets the table grid to all areas at page
                // 0.
                if (j == 0)
                {
                    rad = new RadioButton();
                    rad.Content = Application.Current.TryFindResource("str_All").ToString();
                    rad.Tag = 0;
                    rad.Checked += Rad_Loc_Checked;
                    rad.TouchDown += Rad_Loc_Checked;
                    rad.GotFocus += Rad_Loc_GotFocus;
                    rad.Style = (Style)this.FindResource("rabtn_loc");
                    grd_loc.Children.Add(rad);
                    Grid.SetColumn(rad, j);
                    if (j == 0)
                    {
                        // Checked is attached before this, so setting IsChecked on the new button
                        // raises Rad_Loc_Checked, which loads the tables.
                        rad.IsChecked = true;
                        rad.Focus();
                    }
                }
                else if (index_page * 4 + j - 1 < locs)
                {
                    // Columns 1 to 4 show list item index_page * 4 + j - 1. On page 2 of 10 areas,
                    // columns 1 and 2 show items 8 and 9, and columns 3 and 4 stay empty.
                    rad = new RadioButton();
                    rad.Content = listLoc[(index_page * 4 + j - 1)].blname;
                    rad.Tag = listLoc[(index_page * 4 + j - 1)].blid;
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
        /// 区域获得焦点事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rad_Loc_GotFocus(object sender, RoutedEventArgs e)
        {
            // The Return/Right key handling is attached only on full-keyboard terminals. It is
            // removed before it is added, so repeated focus leaves one handler on the button.
            if (Public.isFullKeyboard)
            {
                rad = sender as RadioButton;
                rad.IsChecked = true;
                rad.PreviewKeyDown -= Rad_Loc_PreviewKeyDown;
                rad.PreviewKeyDown += Rad_Loc_PreviewKeyDown;
            }
        }

        private void Rad_Loc_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            RadioButton rbt = sender as RadioButton;
            // Return moves the check and the focus to the first table button in the grid, if there
            // is one.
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
                // Right on the last area column (4) turns to the next area page by replaying the
                // press and release of the next-area image with null arguments, which both
                // handlers accept.
                if (Grid.GetColumn(rbt) == 4)
                {
                    Img_Next_MouseDown(null, null);
                    Img_Next_MouseUp(null, null);
                }
            }
        }

        /// <summary>
        /// 区域选中事件，按区域加载桌台
        /// </summary>
        private void Rad_Loc_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            rad = sender as RadioButton;
            // The handler is also wired to TouchDown, so the button is checked and focused here
            // explicitly.
            rad.IsChecked = true;
            rad.Focus();
            // Tag is 0 for "All" and the area's blid otherwise. LoadTables filters on
            // currentLocId, not on its locId argument. The table page index restarts at page 0.
            this.currentLocId = Convert.ToInt32(rad.Tag.ToString());
            this.tablePage_index = 0;
            LoadTables(currentLocId, 0);
        }
        #endregion

        #region 台相关

        /// <summary>
        /// 桌台选中存储list
        /// </summary>
        private List<string> checkedTables = new List<string>();

        /// <summary>
        /// 查询桌台状态
        /// </summary>
        private List<TableStatusReturnClass> GetTable()
        {

            try
            {
                // The request carries this terminal's IPv4 address and a fixed type code. A null
                // service result becomes an empty list, so callers can test Count.
                ShareTableStatusRequest share = new ShareTableStatusRequest();
                share.computerip = Public.LocalIpV4HostIP;
                share.type = "KT";
                TableService tableService = new TableService();
                return tableService.GetTableStatus<TableStatusReturnClass>(share, true) ?? new List<TableStatusReturnClass>();
            }
            catch
            {
                // An empty result lets LoadTables fetch again on the next load.
                return new List<TableStatusReturnClass>();
            }
        }
        /// <summary>
        /// 按区域加载桌台
        /// </summary>
        /// <param name="locId">区域id</param>
        /// <param name="index">当前页数</param>
        public void LoadTables(int locId, int index)
        {

            grd_table.Children.Clear();

            // The status list is fetched once and cached for the window. Later area changes and
            // page turns only filter the cache, and a new fetch happens only while the cache is
            // empty.
            if (tableStatusRequestCls != null && tableStatusRequestCls.Count <= 0)
            {
                tableStatusRequestCls = GetTable();
            }
            if (tableStatusRequestCls != null && tableStatusRequestCls.Count > 0)
            {
                List<TableStatusReturnClass> listTable = new List<TableStatusReturnClass>();
                foreach (var item in tableStatusRequestCls)
                {
                    // With currentLocId 0 ("All") every table is taken; otherwise only tables
                    // whose blid matches. Each item is copied, so the display fields set below go
                    // on the copy and not on the cached entry.
                    if (currentLocId == 0)
                    {
                        TableStatusReturnClass tablest = new TableStatusReturnClass();
                        tablest.tablestatus = item.tablestatus;
                        tablest.tableno = item.tableno;
                        tablest.tablename = item.tablename;
                        tablest.tableid = item.tableid;
                        tablest.member = item.member;
                        tablest.blid = item.blid;
                        tablest.printflag = item.printflag;
                        listTable.Add(tablest);
                    }
                    else
                    {
                        if (item.blid == currentLocId)
                        {
                            TableStatusReturnClass tablest = new TableStatusReturnClass();
                            tablest.tablestatus = item.tablestatus;
                            tablest.tableno = item.tableno;
                            tablest.tablename = item.tablename;
                            tablest.tableid = item.tableid;
                            tablest.member = item.member;
                            tablest.blid = item.blid;
                            tablest.printflag = item.printflag;
                            listTable.Add(tablest);
                        }
                    }
                }


                int tables = listTable.Count;
                // The grid has 5 rows of 7 cells, but the last cell is kept for the next-page
                // image, which leaves 34 tables per page; 70 tables give 70 / 34 + 1 = 3 pages.
                int page_count = tables % 34 == 0 ? tables / 34 : (tables / 34) + 1;
                this.tablePage_count = page_count; //桌台总页数
                for (int j = 0; j < 5; j++)
                {
                    for (int i = 0; i < 7; i++)
                    {

                        // Cell (row j, column i) on page index shows list item j * 7 + i + index *
                        // 34. With index 1, row 0 column 0 shows item 34.
                        if (j * 7 + i + index * 34 < tables)
                        {
                            // Row 4 column 6 is the page-image cell, so filling stops there.
                            // Because it is the last cell of the last row, the break ends both
                            // loops.
                            if (j == 4)
                            {
                                if (i == 6)
                                {
                                    break;
                                }
                            }

                            rad_table = new RadioButton();
                            rad_table.Content = listTable[j * 7 + i + index * 34].tableno;
                            rad_table.Tag = listTable[j * 7 + i + index * 34].tableid;
                            // Uid records the item's position in the filtered list.
                            rad_table.Uid = (j * 7 + i + index * 34).ToString();
                            rad_table.Click += new RoutedEventHandler(rad_table_Click);
                            rad_table.TouchDown += rad_table_Click;
                            rad_table.Style = (Style)this.FindResource("rad_emptytableIco");
                            // Tables with status 2 get a background colour that overrides the
                            // style's default.
                            if (listTable[j * 7 + i + index * 34].tablestatus == 2)
                            {
                                BrushConverter _brushConverter1 = new BrushConverter();
                                rad_table.Background = (Brush)_brushConverter1.ConvertFromString("#8D62D8");
                            }
                            // When the table has no name, the name slot shows the table number and
                            // the number slot is blank; otherwise both are filled. The copy then
                            // becomes the button's DataContext.
                            if (listTable[j * 7 + i + index * 34].tablename == "" || listTable[j * 7 + i + index * 34].tablename == null)
                            {
                                listTable[j * 7 + i + index * 34].tablenames = listTable[j * 7 + i + index * 34].tableno;
                                listTable[j * 7 + i + index * 34].tablenos = "";
                            }
                            else
                            {
                                listTable[j * 7 + i + index * 34].tablenames = listTable[j * 7 + i + index * 34].tablename;
                                listTable[j * 7 + i + index * 34].tablenos = listTable[j * 7 + i + index * 34].tableno;
                            }
                            rad_table.DataContext = listTable[j * 7 + i + index * 34];
                            grd_table.Children.Add(rad_table);
                            Grid.SetColumn(rad_table, i);
                            Grid.SetRow(rad_table, j);
                            // Re-checks the chosen target by its table number, so the selection
                            // survives page and area changes.
                            if (this.checkedTables.Contains(rad_table.Content.ToString()))
                            {
                                rad_table.IsChecked = true;
                            }
                        }
                    }
                }

                // The next-page image is rebuilt only when the filtered list needs more than one
                // page; Clear above has already removed the previous image.
                if (tables > 34)
                {
                    this.InitImageButton();
                }
                else
                {
                    img_nextTable.Visibility = System.Windows.Visibility.Hidden;
                }
            }

        }



        #region 桌台选中事件

        private void rad_table_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            rad = sender as RadioButton;
            rad.IsChecked = true;
            // The table number, not the tableid in Tag, becomes the target sent on OK.
            // checkedTables keeps only this one entry, so at most one button is re-checked on
            // reload.
            targetcode = rad.Content.ToString();
            this.checkedTables.Clear();
            checkedTables.Add(targetcode);

        }
        #endregion

        #endregion

        #region 翻页事件


        /// <summary>
        /// 初始化翻页按钮
        /// </summary>
        private void InitImageButton()
        {
            // A new image is created on every paged reload because the grid was cleared. It takes
            // the reserved cell at row 4, column 6.
            img_nextTable = new Image();
            img_nextTable.Source = new BitmapImage(new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_table.png"));
            img_nextTable.Width = 85;
            img_nextTable.Height = 60;
            img_nextTable.Margin = new Thickness(0, 3, 0, 0);
            img_nextTable.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            img_nextTable.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            img_nextTable.Visibility = System.Windows.Visibility.Visible;
            img_nextTable.MouseLeftButtonDown += new MouseButtonEventHandler(Img_nextTable_MouseDown);
            img_nextTable.TouchDown += Img_nextTable_MouseDown;
            img_nextTable.MouseUp += new MouseButtonEventHandler(Img_nextTable_MouseUp);
            grd_table.Children.Add(img_nextTable);
            Grid.SetColumn(img_nextTable, 6);
            Grid.SetRow(img_nextTable, 4);
        }

        /// <summary>
        /// 桌台翻页点击
        /// </summary>
        private void Img_nextTable_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            Uri uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_table_on.png", UriKind.Absolute);
            img_nextTable.Source = new BitmapImage(uri);

            // Advances the page and wraps to 0 after the last one; with 3 pages, index 2 goes back
            // to 0.
            if (this.tablePage_index + 1 < this.tablePage_count)
            {
                this.tablePage_index = this.tablePage_index + 1;
            }
            else
            {
                this.tablePage_index = 0;
            }
            this.turnpage = true;

            // The reload keeps the current area filter.
            LoadTables(currentLocId, tablePage_index);
        }


        private void Img_nextTable_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            Uri uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_table.png", UriKind.Absolute);
            // Restores the normal image after the pressed image shown on mouse down.
            img_nextTable.Source = new BitmapImage(uri);
        }
        #endregion

        #region 写日志
        private void WriteLog(string content)
        {
            // Every entry from this window is logged under the same category string taken from
            // resources.
            Api.WriteLog(Application.Current.TryFindResource("str_Operationinterfacefortablesharing").ToString(), content);
        }
        #endregion

        #region 餐厅区域翻页事件

        /// <summary>
        /// 点击
        /// </summary>
        private void Img_Next_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            Uri uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_loc_on.png", UriKind.Absolute);
            img_nextLoc.Source = new BitmapImage(uri);

            // Area pages wrap the same way; with 3 area pages, index 2 goes back to 0.
            if (this.locPage_index + 1 < this.locPage_count)
            {
                this.locPage_index = this.locPage_index + 1;
            }
            else
            {
                this.locPage_index = 0;
            }
            // Rebuilding the area bar re-checks "All", so the table grid returns to all areas at
            // page 0.
            LoadBusinessLocs(BasicsStaticInformationClass.businesslocList, locPage_index);
        }

        /// <summary>
        /// 弹起
        /// </summary>
        private void Img_Next_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            Uri uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_loc.png", UriKind.Absolute);
            img_nextLoc.Source = new BitmapImage(uri);
        }
        #endregion


        #region 按钮事件

        /// <summary>
        /// 取消
        /// </summary>
        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            // Closes the owner window before this one.
            _win.Close();
            try
            {
                rad_table = null;
                rad = null;
            }
            catch (Exception) { }
            Close();
            WindowCommon.FlushMemory();
        }
        /// <summary>
        /// 模板提示
        /// </summary>
        /// <param name="title"></param>
        private void showMsg(string title)
        {
            // The box is modal, owned by this window and kept out of the taskbar; msgBox is
            // cleared once the dialog returns.
            msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), title, MsgBoxButton.OK, default(MsgBoxImage));
            msgBox.Owner = this;
            msgBox.ShowInTaskbar = false;
            msgBox.ShowDialog();
            msgBox = null;
        }
        /// <summary>
        /// 确定
        /// </summary>
        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            // Nothing is sent until a table has been clicked.
            if (targetcode == "")
            {
                showMsg(Application.Current.TryFindResource("str_Pleasechoosethetabletobeswappedin").ToString());
                return;
            }
            // The source table is locked for the logged-in employee first. If locking fails,
            // BillTableUsing has already shown a message or logged the exception, and nothing else
            // happens.
            bool success = this.BillTableUsing(this._ztcode, "", Public.LoginNo, "", (int)TableUseType.工牌上锁);
            if (success)
            {
                try
                {
                ChangeTableClass changetable = new ChangeTableClass();
                string epno = Public.LoginNo;
                changetable.epno = epno;
                changetable.tableno = _ztcode;
                changetable.changetableno = targetcode;
                changetable.isplot = this.gxflg;
                TableService tableService = new TableService();
                // The service message is shown whether or not the change succeeded; msg is null
                // when the result is null.
                var result = tableService.ChangeTable(changetable, true);
                new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), result?.msg, MsgBoxButton.OK, default(MsgBoxImage))
                { Owner = this, ShowInTaskbar = false }.ShowDialog();
                // Only code "0" counts as success and closes both windows. Any other result leaves
                // the picker open for another choice.
                if (result != null && result.code == "0")
                {
                    Close();
                    this._win.Close();
                }
                }
                finally
                {
                // Runs even if the change call throws or fails, so the lock taken above is
                // released on every path out of the try.
                this.BillTableUsing(this._ztcode, "", Public.LoginNo, "", (int)TableUseType.全部解锁);
                }

            }
        }

        /// <summary>
        /// 桌台上锁/解锁
        /// </summary>
        /// <param name="tableno">桌台编号</param>
        /// <param name="group">团编码（拼台id）</param>
        /// <param name="useepno">开台员工</param>
        /// <param name="computername">多人点餐使用的计算机上锁、查询；（一对多的关系）</param>
        /// <param name="useflag">使用状态：2工牌上锁；3台位全部上锁（多人）；1工牌解锁；0全部解锁；</param>
        /// <returns></returns>
        private bool BillTableUsing(string tableno, string group, string useepno, string computername, int useflag)
        {
            try
            {
                BillTableUsingRequestsClass bill = new BillTableUsingRequestsClass();
                bill.tableno = tableno;
                bill.group = group;
                bill.useepno = useepno;
                bill.computername = computername;
                bill.useflag = useflag;
                // The request also carries this terminal's IPv4 address.
                bill.computerip = Public.LocalIpV4HostIP;
                TableService tableService = new TableService();
                var result = tableService.SetUseTable(bill, true);
                // A null result, or any code other than "0", shows the service message in a
                // topmost box and reports failure.
                if (result == null || result.code != "0")
                {
                    MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), result?.msg, MsgBoxButton.OK, default(MsgBoxImage))
                    { Topmost = true, ShowInTaskbar = false };
                    msgBox.ShowDialog();
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                // An exception is only logged, with no message box shown, and also reports
                // failure.
                WriteLog("BillTableUsing出错:"+ex.Source+ex.InnerException+ex.Message+ex.StackTrace);
                return false;
            }
        }



        /// <summary>
        /// 切换gxflg标志及其图片
        /// </summary>
        private void Image_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            // The image shows the state after the toggle: from 0 it shows gxon and becomes 1, and
            // from 1 it shows gxoff and becomes 0. Any other value is left as it is.
            switch (gxflg)
            {
                case 0:
                    BitmapImage bmi_on_rel = new BitmapImage(new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/gxon.png", UriKind.Absolute));
                    imgGx.Source = bmi_on_rel;
                    break;
                case 1:
                    BitmapImage bmi_on_up = new BitmapImage(new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/gxoff.png", UriKind.Absolute));
                    imgGx.Source = bmi_on_up;
                    break;
            }
            if (gxflg == 1)
            {
                gxflg = 0;
            }
            else if (gxflg == 0)
            {
                gxflg = 1;
            }
        }
        #endregion

    }
}
