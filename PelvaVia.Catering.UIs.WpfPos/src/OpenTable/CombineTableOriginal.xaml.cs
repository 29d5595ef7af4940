/*
 * Lets the cashier pick other tables to merge into the table passed to the constructor, then
 * submits the merge. The constructor fills a bar of business areas from a static list. Checking an
 * area radio button stores its id and calls LoadTables, which fetches every table's status, drops
 * the main table and lays out up to 34 of the filtered tables as check boxes. Ticking a box
 * records its table number in checkedTables and hrztcode, and these survive paging and area
 * changes. On OK, GetGatherMode builds tabList from the main table plus the picks and may open
 * charge or combine dialogs before MergeTable is called.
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
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.Table;
using PelvaVia.Catering.Models;
using System.Diagnostics;
using PelvaVia.Catering.Service.Table;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.UIs.WpfPos.Menu;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.WpfControls;

namespace PelvaVia.Catering.UIs.WpfPos.OpenTable
{
    /// <summary>
    /// CombineTableOriginal.xaml 的交互逻辑
    /// <remarks>
    /// 描    述：合台转入页面后台
    /// </remarks>
    /// </summary>
    public partial class CombineTableOriginal : Window
    {
        #region - Declaration of Variables -

        /// <summary>
        /// Next-page button for the table grid; InitImageButton replaces it with a new Image each
        /// time a page with more than 34 tables is drawn, because LoadTables clears the grid first.
        /// </summary>
        private Image img_nextTable = new Image();
        /// <summary>
        /// 页面索引
        /// </summary>
        private int tablePage_index;
        /// <summary>
        /// 总页数
        /// </summary>
        private int tablePage_count;
        /// <summary>
        /// 页面所有桌台
        /// </summary>
        private static List<Tables> LocTablesList = new List<Tables>();
        /// <summary>
        /// 营业点索引
        /// </summary>
        private int locPage_index;
        /// <summary>
        /// 总页数
        /// </summary>
        private int locPage_count;
        /// <summary>
        /// 是否是点击翻页按钮
        /// </summary>
        private bool turnpage;
        /// <summary>
        /// 当前选中营业点ID
        /// </summary>
        private int currentLocId;

        ///<summary>
        ///新版授权通用类
        ///</summary>
        AuthorizationRequestsClass AuthorizationRequestsCls = new AuthorizationRequestsClass();
        /// <summary>
        /// Table number of the main table that the others are merged into; set once by the
        /// constructor and removed from every fetched table list.
        /// </summary>
        private string _ztcode = "";                 //当前桌为空
        /// <summary>
        /// 选中 桌台code
        /// </summary>
        private List<string> hrztcode = new List<string>();                 //要合台号code
        /// <summary>
        /// Sharing flag sent as isplot with the merge; Image_MouseDown flips it between 1 and 0.
        /// </summary>
        private int gxflg = 1;                       //是否共享标志，默认开启
        /// <summary>
        /// Latest full table list from GetTable minus the main table, not filtered by area or
        /// status; GetTableList looks picked table numbers up in it.
        /// </summary>
        private List<TableStatusReturnClass> listTable;//桌台集合
        /// <summary>
        /// Table numbers the user has ticked; LoadTables re-ticks matching boxes, so choices
        /// survive paging and area switches.
        /// </summary>
        private List<string> checkedTables = new List<string>();
        /// <summary>
        /// Working list built by GetTableList, with the main table first and then each picked
        /// table; cleared before GetGatherMode returns a decision.
        /// </summary>
        private List<TableStatusReturnClass> tabList = new List<TableStatusReturnClass>();
        /// <summary>
        /// Status model of the main table passed to the constructor; it becomes tabList[0].
        /// </summary>
        TableStatusReturnClass tsrClass;
        /// <summary>
        /// Flags set by GetGatherMode while scanning tabList; btn_ok_Click clears them only when
        /// GetGatherMode returns false.
        /// </summary>
        private bool biliService = false;
        private bool dingeService = false;
        private bool noSameTea = false;
        private bool overZero = false;
        /// <summary>
        /// Reused references to the most recently created area radio button and table check box.
        /// </summary>
        private RadioButton rad = new RadioButton();
        private CheckBox cb_table = new CheckBox();
        private MsgBox msgBox;
        #endregion
        /// <summary>
        /// 合台转入构造方法
        /// <param name="ztcode">主桌号</param>
        /// </summary>
        public CombineTableOriginal(string ztcode, TableStatusReturnClass model)
        {
            InitializeComponent();
            ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            // _ztcode must be set before GetBusinessLoc runs, because checking the All button
            // loads the tables at once and LoadTables removes the main table by this number.
            _ztcode = ztcode;
            tsrClass = model;
            GetBusinessLoc();
            // The title resource is a format string that receives the main table number.
            lbTitle.Content = string.Format(Application.Current.TryFindResource("str_Selectthetabletobemergedinto0").ToString(), _ztcode);
        }

        #region 营业点区域
        /// <summary>
        /// 获取营业点数据源
        /// </summary>
        private void GetBusinessLoc()
        {
            WriteLog(Application.Current.TryFindResource("str_Receiveareaoperation").ToString());
            // Any exception while building the area bar is swallowed, leaving the bar empty or
            // partial.
            try
            {
                LoadBusinessLocs(BasicsStaticInformationClass.businesslocList, 0);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 加载营业点
        /// </summary>
        /// <param name="listLoc">营业点集合</param>
        private void LoadBusinessLocs(List<PelvaVia.Catering.Models.businessloc> listLoc, int index_page)
        {
            grd_loc.Children.Clear();
            int count = listLoc.Count;
            // Four areas per page, rounded up: 9 areas give 9 / 4 = 2 with remainder 1, so 3
            // pages, while 8 areas give exactly 2.
            int page = count % 4 == 0 ? count / 4 : count / 4 + 1;
            locPage_count = page;
            if (count > 4)
            {
                img_nextLoc.Visibility = Visibility.Visible;
            }
            else
            {
                img_nextLoc.Visibility = Visibility.Hidden;
            }
            // Column 0 always holds the All button and columns 1 to 4 hold the page's areas; on
            // index_page 1, column 1 shows area 4 and column 4 shows area 7, and slots past the
            // end of the list stay empty.
            for (int i = 0; i < 5; i++)
            {
                if (i == 0)
                {
                    rad = new RadioButton();
                    rad.Content = Application.Current.TryFindResource("str_All").ToString();
                    // Tag 0 means all areas; Rad_Loc_Checked stores it as currentLocId, and
                    // LoadTables then skips the area filter.
                    rad.Tag = 0;
                    rad.Checked += new RoutedEventHandler(Rad_Loc_Checked);
                    // Touch goes to the same handler as Checked, with a non-null event argument
                    // that gets marked handled.
                    rad.TouchDown += new EventHandler<TouchEventArgs>(Rad_Loc_Checked);
                    rad.GotFocus += new RoutedEventHandler(Rad_Loc_GotFocus);
                    rad.Style = (Style)FindResource("rabtn_loc");
                    grd_loc.Children.Add(rad);
                    Grid.SetColumn(rad, i);
                    if (i == 0)
                    {
                        // Checking the new All button raises Checked, so every redraw of the area
                        // bar, including area paging, resets the choice to All and reloads the
                        // tables from page 0.
                        rad.IsChecked = true;
                        rad.Focus();
                    }
                }
                else
                {
                    if (index_page * 4 + i - 1 < count)
                    {
                        rad = new RadioButton();
                        rad.Content = listLoc[index_page * 4 + i - 1].blname;
                        rad.Tag = listLoc[index_page * 4 + i - 1].blid;
                        rad.Checked += new RoutedEventHandler(Rad_Loc_Checked);
                        rad.TouchDown += new EventHandler<TouchEventArgs>(Rad_Loc_Checked);
                        rad.GotFocus += new RoutedEventHandler(Rad_Loc_GotFocus);
                        rad.Style = (Style)FindResource("rabtn_loc");
                        grd_loc.Children.Add(rad);
                        Grid.SetColumn(rad, i);
                    }
                }
            }
        }
        private void Rad_Loc_GotFocus(object sender, RoutedEventArgs e)
        {
            // Only in full-keyboard mode does focusing an area select it; the key handler is
            // removed before it is added so repeated focus does not attach it twice.
            if (Public.isFullKeyboard)
            {
                rad = sender as RadioButton;
                rad.IsChecked = true;
                rad.PreviewKeyDown -= new KeyEventHandler(Rad_Loc_PreviewKeyDown);
                rad.PreviewKeyDown += new KeyEventHandler(Rad_Loc_PreviewKeyDown);
            }
        }

        private void Rad_Loc_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            // Enter moves focus to the first control in the table grid and selects it, but only
            // when that control is a RadioButton.
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                if (grd_table.Children.Count > 0)
                {
                    object sender1 = grd_table.Children[0];
                    rad = sender1 as RadioButton;
                    if (rad != null)
                    {
                        rad.IsChecked = true;
                        rad.Focus();
                    }
                }

            }
            else if (e.Key == Key.Right && Grid.GetColumn(rb) == 4)
            {
                Img_Next_MouseDown(null, null);
                Img_Next_MouseUp(null, null);
            }
        }
        /// <summary>
        /// 营业点单击事件
        /// </summary>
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
            // Tag is 0 for All or the area's blid; the table page resets to 0 so a newly chosen
            // area always starts on its first page.
            currentLocId = Convert.ToInt32(rad.Tag.ToString());
            tablePage_index = 0;
            LoadTables(currentLocId, 0);
        }
        #endregion

        #region 桌台资源
        /// <summary>
        ///获取桌台资源
        /// </summary>
        private List<TableStatusReturnClass> GetTable()
        {
            try
            {
                // Asks the table service for the status of tables of type BT for this machine's
                // IPv4 address; any failure returns null, which LoadTables treats as no tables.
                ShareTableStatusRequest tableRequest = new ShareTableStatusRequest();
                tableRequest.computerip = Public.LocalIpV4HostIP;
                tableRequest.type = "BT";
                TableService tableService = new TableService();
                return tableService.GetTableStatus<TableStatusReturnClass>(tableRequest, true);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 加载桌台资源
        /// </summary>
        /// <param name="locId">营业点ID</param>
        /// <param name="index">桌台索引</param>
        public void LoadTables(int locId, int index)
        {
            grd_table.Children.Clear();
            #region
            listTable = new List<TableStatusReturnClass>();
            // Tables are fetched again on every call, so each page turn or area switch shows
            // current statuses.
            listTable = GetTable();
            if (listTable != null)
            {
                // If the main table is absent, FirstOrDefault yields null and Remove leaves the
                // list unchanged.
                listTable.Remove(listTable.Where(q => q.tableno == _ztcode).FirstOrDefault());
            }
            #endregion
            // With no reply or no tables the grid stays empty and tablePage_count keeps its old
            // value.
            if (listTable != null && listTable.Count > 0)
            {
                TableStatusReturnClass _Tables;
                List<TableStatusReturnClass> _lists = new List<TableStatusReturnClass>();
                foreach (var item in listTable)
                {
                    // Only tables with a non-zero status are shown; the currentLocId field, not
                    // the locId argument, decides the area: 0 keeps all areas, and any other value
                    // keeps only tables whose blid matches.
                    if (item.tablestatus != 0)
                    {
                        if (currentLocId == 0)
                        {
                            // Only these fields are copied into a new object, so the display
                            // properties set below are written on the copy and not on the object
                            // held in listTable.
                            _Tables = new TableStatusReturnClass();
                            _Tables.tablestatus = item.tablestatus;
                            _Tables.tableno = item.tableno;
                            _Tables.tablename = item.tablename;
                            _Tables.tableid = item.tableid;
                            _Tables.member = item.member;
                            _Tables.blid = item.blid;
                            _Tables.printflag = item.printflag;
                            _lists.Add(_Tables);
                        }
                        else
                        {
                            if (item.blid == currentLocId)
                            {
                                _Tables = new TableStatusReturnClass();
                                _Tables.tablestatus = item.tablestatus;
                                _Tables.tableno = item.tableno;
                                _Tables.tablename = item.tablename;
                                _Tables.tableid = item.tableid;
                                _Tables.member = item.member;
                                _Tables.blid = item.blid;
                                _Tables.printflag = item.printflag;
                                _lists.Add(_Tables);
                            }
                        }
                    }
                }

                int count = _lists.Count;
                // 34 tables per page, rounded up: 70 tables give 2 full pages plus 2 left over, so
                // 3 pages.
                int page = count % 34 == 0 ? count / 34 : count / 34 + 1;
                tablePage_count = page;
                // The grid is 5 rows by 7 columns, 35 cells, and the last cell (row 4, column 6)
                // is kept for the next-page button, so a page holds 34. The list index is row*7 +
                // column + page*34; for example page 1, row 2, column 3 gives 14 + 3 + 34 = 51.
                for (int i = 0; i < 5; i++)
                {
                    for (int t = 0; t < 7; t++)
                    {
                        if (i * 7 + t + index * 34 < count)
                        {
                            if (i == 4 && t == 6)
                                break;
                            cb_table = new CheckBox();

                            cb_table.Content = _lists[i * 7 + t + index * 34].tableno;
                            cb_table.Tag = _lists[i * 7 + t + index * 34].tableid;
                            // Uid records the table's position in the filtered list.
                            cb_table.Uid = (i * 7 + t + index * 34).ToString();
                            cb_table.Click += new RoutedEventHandler(cb_table_Click);
                            cb_table.TouchDown += new EventHandler<TouchEventArgs>(cb_table_Click);
                            cb_table.Style = (Style)FindResource("cb_table");

                            // Status 1 and status 2 each get their own background; any other
                            // status keeps the style's background.
                            if (_lists[i * 7 + t + index * 34].tablestatus == 1)
                            {
                                cb_table.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#DF5143"));
                            }
                            else if (_lists[i * 7 + t + index * 34].tablestatus == 2)
                            {
                                cb_table.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#8d61d7"));
                            }
                            // When a table has no name, its number becomes the display name and
                            // the secondary number text is blank; otherwise name and number are
                            // shown separately.
                            if (_lists[i * 7 + t + index * 34].tablename == "" || _lists[i * 7 + t + index * 34].tablename == null)
                            {
                                _lists[i * 7 + t + index * 34].tablenames = _lists[i * 7 + t + index * 34].tableno;
                                _lists[i * 7 + t + index * 34].tablenos = "";
                            }
                            else
                            {
                                _lists[i * 7 + t + index * 34].tablenames = _lists[i * 7 + t + index * 34].tablename;
                                _lists[i * 7 + t + index * 34].tablenos = _lists[i * 7 + t + index * 34].tableno;
                            }
                            cb_table.DataContext = _lists[i * 7 + t + index * 34];
                            grd_table.Children.Add(cb_table);
                            Grid.SetColumn(cb_table, t);
                            Grid.SetRow(cb_table, i);
                            #region  判断该桌台之前是否已经选择过
                            // Matching is by table number, which is the box's Content.
                            if (checkedTables.Contains(cb_table.Content.ToString()))
                            {
                                cb_table.IsChecked = true;
                            }
                            #endregion
                        }


                    }
                }

                // The next-page button is added only for more than 34 tables; otherwise it stays
                // out of the grid, which was cleared above.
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
        /// 桌台点击事件
        /// </summary>
        private void cb_table_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            // Membership in checkedTables decides the new state, and IsChecked is set from it
            // explicitly, so the box ends up matching the list.
            CheckBox checkBox = sender as CheckBox;
            if (checkedTables.Contains(checkBox.Content.ToString()))
            {
                checkedTables.Remove(checkBox.Content.ToString());
                checkBox.IsChecked = false;
            }
            else
            {
                checkedTables.Add(checkBox.Content.ToString());
                checkBox.IsChecked = true;
            }
            // hrztcode is rebuilt from checkedTables, so ticked tables on every page and area go
            // into this list.
            hrztcode.Clear();
            hrztcode.AddRange(checkedTables);
        }

        /// <summary>
        /// 初始化下一个按钮
        /// </summary>
        private void InitImageButton()
        {
            // A new Image is created because LoadTables cleared the grid; it goes into row 4,
            // column 6, the cell the table loop leaves free.
            img_nextTable = new Image();
            img_nextTable.Source =
                new BitmapImage(new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_table.png"));
            img_nextTable.Width = 85;
            img_nextTable.Height = 60;
            img_nextTable.Margin = new Thickness(0, 3, 0, 0);
            img_nextTable.HorizontalAlignment = HorizontalAlignment.Left;
            img_nextTable.VerticalAlignment = VerticalAlignment.Center;
            img_nextTable.Visibility = Visibility.Visible;
            img_nextTable.MouseLeftButtonDown += new MouseButtonEventHandler(Img_nextTable_MouseDown);
            img_nextTable.TouchDown += new EventHandler<TouchEventArgs>(Img_nextTable_MouseDown);
            img_nextTable.MouseUp += new MouseButtonEventHandler(Img_nextTable_MouseUp);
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

            Uri _uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_table_on.png", UriKind.Absolute);
            img_nextTable.Source = new BitmapImage(_uri);
            // Advances one page and wraps to the first page after the last: with 3 pages, index 2
            // goes back to 0.
            if (tablePage_index + 1 < tablePage_count)
            {
                tablePage_index++;
            }
            else
            {
                tablePage_index = 0;
            }
            turnpage = true;
            // Rebuilds the table grid for the new page from a fresh fetch, keeping the current
            // area.
            LoadTables(currentLocId, tablePage_index);
        }
        private void Img_nextTable_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            // Restores the normal image on the Image that img_nextTable refers to at this point.
            Uri _uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_table.png", UriKind.Absolute);
            img_nextTable.Source = new BitmapImage(_uri);
        }

        /// <summary>
        /// 写入接口日志
        /// </summary>
        private void WriteLog(string content)
        {
            //调用接口写入日志
            SettleAccounts.Api.WriteLog(Application.Current.TryFindResource("str_Operationinterfacefortablesharing").ToString(), content);
        }
        /// <summary>
        /// 下一页
        /// </summary>
        private void Img_Next_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            Uri _uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_loc_on.png", UriKind.Absolute);
            img_nextLoc.Source = new BitmapImage(_uri);
            // Same wrap-around paging as for tables, on pages of 4 areas: with 3 area pages, index
            // 2 returns to 0.
            if (locPage_index + 1 < locPage_count)
            {
                locPage_index++;
            }
            else
            {
                locPage_index = 0;
            }
            LoadBusinessLocs(BasicsStaticInformationClass.businesslocList, locPage_index);
        }

        /// <summary>
        /// 按下效果
        /// </summary>
        private void Img_Next_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            Uri _uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_loc.png", UriKind.Absolute);
            img_nextLoc.Source = new BitmapImage(_uri);
        }

        #endregion

        #region - 确定/取消 -
        /// <summary>
        /// 合台取消
        /// </summary>
        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            try
            {
                // Control references and the working list are dropped before the window closes,
                // and WindowCommon.FlushMemory runs after Close.
                msgBox = null;
                rad = null;
                cb_table = null;
                tabList.Clear();
            }
            catch (Exception)
            {

            }
            this.Close();
            WindowCommon.FlushMemory();
        }
        /// <summary>
        /// 判断协议方式
        /// </summary>
        private bool GetGatherMode()
        {
            // Holds the previous table's tea value for the comparison inside the loop.
            double tea = 0;
            try
            {
                // tabList gets the main table first, then the picked tables; a picked number
                // missing from listTable makes Single throw, which the catch turns into false.
                GetTableList();
                for (int i = 0; i < tabList.Count; i++)
                {
                    // Each flag becomes true if any table in tabList matches: BiLiService,
                    // DingEService, a positive quotaservice, or a tea value different from the
                    // previous table's.
                    if (tabList[i].value3 == (int)ServiceEnum.BiLiService)
                    {
                        biliService = true;
                    }
                    else if (tabList[i].value3 == (int)ServiceEnum.DingEService)
                    {
                        dingeService = true;
                    }
                    if (tabList[i].quotaservice > 0)
                    {
                        overZero = true;
                    }
                    // tea is compared only with the previous entry, so the values 10, 10, 12 set
                    // noSameTea at the third table.
                    if (i > 0)
                    {
                        if (tea != tabList[i].tea)
                        {
                            noSameTea = true;
                        }
                    }
                    tea = tabList[i].tea;
                }
                // The first matching branch wins. A BiLiService table together with a positive
                // quota always opens SpecialChargesWindow, whatever the tea values.
                if (biliService && overZero)
                {
                    SpecialChargesWindow sf = new SpecialChargesWindow(tabList[0], null, noSameTea, biliService);
                    sf.Owner = this.Owner;
                    sf.ShowInTaskbar = false;
                    sf.Background.Opacity = 0.7;
                    tabList.Clear();
                    return (bool)sf.ShowDialog();
                }
                else if (!noSameTea && !biliService && dingeService && overZero)
                {
                    CombineTableWindow tw = new CombineTableWindow();
                    tw.Owner = this.Owner;
                    tw.ShowInTaskbar = false;
                    tw.Background.Opacity = 0.7;

                    tw.OnSuccessed += (gathermode) =>
                    {
                        getFormReturnsCls.gathermode = gathermode;
                    };
                    tabList.Clear();
                    return (bool)tw.ShowDialog();
                }
                else if (noSameTea && dingeService && !biliService)
                {
                    SpecialChargesWindow sf = new SpecialChargesWindow(tabList[0], null, noSameTea, biliService);
                    sf.Owner = this.Owner;
                    sf.ShowInTaskbar = false;
                    sf.Background.Opacity = 0.7;
                    bool confirmed = sf.ShowDialog() == true;
                    if (confirmed && overZero)
                    {
                        CombineTableWindow tw = new CombineTableWindow();
                        tw.Owner = this.Owner;
                        tw.ShowInTaskbar = false;
                        tw.Background.Opacity = 0.7;

                        tw.OnSuccessed += (gathermode) =>

                        {
                            getFormReturnsCls.gathermode = gathermode;
                        };
                        tabList.Clear();
                        return (bool)tw.ShowDialog();
                    }
                    else
                    {
                        tabList.Clear();
                        return confirmed;
                    }
                }
                else if (noSameTea && !dingeService)
                {
                    SpecialChargesWindow sf = new SpecialChargesWindow(tabList[0], null, noSameTea, biliService);
                    sf.Owner = this.Owner;
                    sf.ShowInTaskbar = false;
                    sf.Background.Opacity = 0.7;
                    tabList.Clear();
                    return (bool)sf.ShowDialog();
                }
                // No dialog is needed, for example with equal tea, no DingEService and no
                // BiLiService table with a positive quota, so the merge may go ahead.
                tabList.Clear();
                return true;
            }
            catch (Exception ex)
            {
                // Any failure is logged and returns false, which cancels the merge in
                // btn_ok_Click.
                BasicsStaticInformationClass.WriteLog("GetGatherMode出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return false;
            }

        }

        /// <summary>
        /// Appends to tabList and expects it to be empty on entry. Lookups use the area-unfiltered
        /// listTable, so tables ticked in other areas are found.
        /// </summary>
        private void GetTableList()
        {
            tabList.Add(tsrClass);

            for (int i = 0; i < hrztcode.Count; i++)
            {
                var tableno = listTable.Single(t => t.tableno == hrztcode[i]);
                tabList.Add(tableno);
            }
        }
        /// <summary>
        /// 合台确认
        /// </summary>
        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            // A selection that contains the main table is refused with a toast.
            if (hrztcode.Contains(_ztcode))
            {
                Toast.makeText(gdCombineTableOriginal, Application.Current.TryFindResource("str_Thecurrenttablecannotbemerged").ToString()).show();
                return;
            }

            // An empty main table number or no picked tables is refused.
            if (_ztcode.Length < 1 || hrztcode.Count < 1)
            {
                Toast.makeText(gdCombineTableOriginal, Application.Current.TryFindResource("str_Pleasechoosethetabletobemerged").ToString()).show();
                return;
            }

            // A false result, from a cancelled dialog or an error, stops here and resets the flags
            // for the next attempt.
            if (!GetGatherMode())
            {
                biliService = false;
                dingeService = false;
                noSameTea = false;
                overZero = false;

                return;
            }

            //调用合台接口
            MergeTableClass mt = new MergeTableClass();
            string loginno = PelvaVia.Catering.Commons.Public.LoginNo;
            mt.epno = loginno;                       //员工号                   
            mt.tableno = _ztcode;                    //当前桌号
            // hrztcode holds table numbers, taken from the Content of the ticked boxes.
            mt.mergetablenolist = hrztcode;          //要合并的桌号ID集合
            mt.isplot = gxflg;                       //是否共享 1开启0关闭     
            mt.type = 0;                             //是否可以合并有人的桌台 1人，0空，默认是0
            // Sends the gather mode that CombineTableWindow stored, or whatever
            // getFormReturnsCls.gathermode already held, then resets it to 0 so the next merge
            // does not reuse it.
            mt.gathermode = getFormReturnsCls.gathermode;
            getFormReturnsCls.gathermode = 0;
            TableService ts = new TableService();
            MergeTableModel mtm = ts.MergeTable(mt, true);
            // Success is a non-null reply with code "0": the service message is shown and the
            // window closes. Any other reply, including none, shows mtm.msg (null without a reply)
            // and keeps the window open.
            if (mtm != null && mtm.code == "0")
            {
                msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), mtm.msg, MsgBoxButton.OK, MsgBoxImage.Information);
                msgBox.Owner = this;
                msgBox.ShowInTaskbar = false;
                msgBox.ShowDialog();
                try
                {
                    msgBox = null;
                    rad = null;
                    cb_table = null;
                }
                catch (Exception)
                {

                }
                this.Close();
                WindowCommon.FlushMemory();
            }
            else
            {
                msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), mtm?.msg, MsgBoxButton.OK, MsgBoxImage.Information);
                msgBox.Owner = this;
                msgBox.ShowInTaskbar = false;
                msgBox.ShowDialog();
                msgBox = null;
            }
        }
        #endregion

        /// <summary>
        /// 合台转入共享标志
        /// </summary>
        private void Image_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            // The switch picks the image for the state being switched to, gxon when moving from 0
            // and gxoff when moving from 1, and the flag is flipped afterwards; values other than
            // 0 and 1 change nothing.
            switch (gxflg)
            {
                case 0:
                    BitmapImage _bi = new BitmapImage(new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/gxon.png", UriKind.Absolute));
                    imgGx.Source = _bi;
                    break;
                case 1:
                    BitmapImage _bit = new BitmapImage(new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/gxoff.png", UriKind.Absolute));
                    imgGx.Source = _bit;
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
    }
}
