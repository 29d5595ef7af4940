/*
 * Lets the operator pick one table and ask the service to refresh it, then reports the outcome.
 * Locations are read from BasicsStaticInformationClass.businesslocList into a paged row of up to
 * six buttons after an All button. Checking a location filters a cached list of tables with a
 * nonzero tablestatus into pages of 34 buttons. Clicking a table sets ztcode, through a picker
 * dialog when the table's shareflag is nonzero. Confirming starts a worker thread that posts the
 * service call to the UI thread and polls the shared getfromWindowFlagClass.setthreaddding flag
 * once a second for up to 59 seconds. visibleTrueShow then closes the window with DialogResult
 * true on code 10001, or reloads the tables and shows a toast.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.Service.Table;
using PelvaVia.Catering.Service.WeiXin;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PelvaVia.Catering.UIs.WpfPos.OpenTable
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    /// RefreshSelectWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RefreshSelectWindow : Window
    {
        #region 参数
        /// <summary>
        /// Zero-based page of the table grid now shown; reset to 0 when a location is checked, and
        /// wrapped back to 0 by the next-page arrow after the last page.
        /// </summary>
        private int tablePage_index = 0;
        /// <summary>
        /// Number of table pages for the current filter, set in LoadTables as the ceiling of the
        /// filtered count over 34.
        /// </summary>
        private int tablePage_count = 0;
        /// <summary>
        /// Zero-based page of the location row, advanced cyclically by img_nextLoc_MouseDown.
        /// </summary>
        private int locPage_index = 0;
        /// <summary>
        /// Number of location pages, the ceiling of the location count over 6, set by
        /// LoadBusinessLocs.
        /// </summary>
        private int locPage_count = 0;
        /// <summary>
        /// Cache of the table statuses returned by GetTable. LoadTables fetches only while it is
        /// empty, so switching locations or pages reuses it. visibleTrueShow clears it to force a
        /// new fetch after a refresh, and Window_Unloaded sets it to null, after which LoadTables
        /// builds nothing.
        /// </summary>
        List<TableStatusReturnClass> tableStatusRequestCls = new List<TableStatusReturnClass>();
        /// <summary>
        /// blid of the checked location button, or 0 for the All button; LoadTables filters by this
        /// field.
        /// </summary>
        private int currentLocId = 0;
        /// <summary>
        /// Scratch reference reused by several handlers for the radio button that raised the event;
        /// the SelectChange callback in Rad_table_Click also reads it.
        /// </summary>
        private RadioButton rad;
        private RadioButton rad_table;
        /// <summary>
        /// tableno values shown as checked when the table grid is rebuilt; each Rad_table_Click
        /// replaces the contents with the one table clicked.
        /// </summary>
        private List<string> checkedTables = new List<string>();
        /// <summary>
        /// Next-page arrow of the table grid; InitImageButton replaces it with a new Image each
        /// time the grid needs more than one page.
        /// </summary>
        private Image img_nextTable = new Image();
        #endregion

        #region 构造函数
        /// <summary>
        /// Makes the window span the primary screen's width with resizing turned off, then queues
        /// the loading of the location row on a thread-pool thread. Exceptions are logged rather
        /// than thrown, so the window can still open with an empty location row.
        /// </summary>
        public RefreshSelectWindow()
        {
            try
            {
                InitializeComponent();
                ResizeMode = ResizeMode.NoResize;
                Width = SystemParameters.PrimaryScreenWidth;
                //加载营业点
                ThreadPool.QueueUserWorkItem(GetBusinessLoc);
            }
            catch (Exception ee)
            {
                WriteLog("RefreshSelectWindow出错:" + ee.Source + ee.InnerException + ee.Message + ee.StackTrace);
            }

        }
        #endregion

        #region 加载营创点
        /// <summary>
        /// tableno chosen for refresh; empty means nothing is selected. Rad_table_Click or the
        /// picker's callback sets it, btn_ok_Click requires it, the queued service call reads it,
        /// and visibleTrueShow clears it.
        /// </summary>
        public string ztcode = "";
        /// <summary>
        /// Thread-pool callback queued by the constructor; the state argument is not used. The
        /// buttons must be built on the UI thread, so the work is marshalled there with a blocking
        /// Dispatcher.Invoke.
        /// </summary>
        private void GetBusinessLoc(object stata)
        {
            WriteLog(Application.Current.TryFindResource("str_Receiveareaoperation").ToString());
            try
            {
                this.Dispatcher.Invoke((Action)(() =>
                {
                    LoadBusinessLocs(BasicsStaticInformationClass.businesslocList, 0);
                }));
            }
            catch (Exception ee)
            {
                WriteLog("RefreshSelectWindow出错:" + ee.Source + ee.InnerException + ee.Message + ee.StackTrace);
            }
        }
        /// <summary>
        /// 加载营业点
        /// </summary>
        /// <param name="listLoc"></param>
        /// <param name="index_page"></param>
        private void LoadBusinessLocs(List<businessloc> listLoc, int index_page)
        {
            try
            {
                grd_loc.Children.Clear();
                int locCount = listLoc.Count;
                int count_page = 0;
                count_page = locCount % 6 == 0 ? locCount / 6 : locCount / 6 + 1;
                locPage_count = count_page;
                // The arrow is needed only when the locations do not fit on one page.
                if (locCount > 6)
                {
                    img_nextLoc.Visibility = Visibility.Visible;
                }
                else
                {
                    img_nextLoc.Visibility = Visibility.Hidden;
                }
                for (int i = 0; i < 7; i++)
                {
                    if (i == 0)
                    {
                        rad = new RadioButton();
                        rad.Content = Application.Current.TryFindResource("str_All").ToString();
                        rad.Tag = 0;
                        rad.Checked += Rad_Loc_Checked;
                        rad.TouchDown += Rad_Loc_Checked;
                        rad.GotFocus += Rad_Loc_GotFocus;
                        rad.Style = (Style)(this.FindResource("rabtn_loc"));
                        grd_loc.Children.Add(rad);
                        Grid.SetColumn(rad, i);
                        if (i == 0)
                        {
                            // The new All button starts unchecked, so checking it raises Checked
                            // at once. Rad_Loc_Checked then resets the table grid to all
                            // locations, page 0, on every rebuild of this row, location paging
                            // included.
                            rad.IsChecked = true;
                            rad.Focus();
                        }
                    }
                    else
                    {
                        // The list index for column i is page * 6 + i - 1; columns past the end of
                        // the list stay empty.
                        if ((index_page * 6 + i - 1) < locCount)
                        {
                            rad = new RadioButton();
                            rad.Content = listLoc[index_page * 6 + i - 1].blname;
                            rad.Tag = listLoc[index_page * 6 + i - 1].blid;
                            rad.Checked += Rad_Loc_Checked;
                            rad.TouchDown += Rad_Loc_Checked;
                            rad.GotFocus += Rad_Loc_GotFocus;
                            rad.Style = (Style)(this.FindResource("rabtn_loc"));
                            grd_loc.Children.Add(rad);
                            Grid.SetColumn(rad, i);
                        }
                    }
                }
            }
            catch (Exception ee)
            {
                WriteLog("RefreshSelectWindow出错:" + ee.Source + ee.InnerException + ee.Message + ee.StackTrace);
            }
        }

        #endregion

        #region 加载桌台

        /// <summary>
        /// 键盘选中点击监听
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rad_Loc_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Commons.Public.isFullKeyboard)
                {
                    rad = new RadioButton();
                    rad = sender as RadioButton;
                    rad.IsChecked = true;
                    rad.PreviewKeyDown -= Rad_Loc_PreviewKeyDown;
                    rad.PreviewKeyDown += Rad_Loc_PreviewKeyDown;
                }
            }
            catch (Exception ee)
            {
                WriteLog("RefreshSelectWindow出错:" + ee.Source + ee.InnerException + ee.Message + ee.StackTrace);
            }

        }
        /// <summary>
        /// 键盘事件监听
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rad_Loc_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                rad = new RadioButton();
                rad = sender as RadioButton;
                if (e.Key == Key.Return || e.Key == Key.Return)
                {
                    if (grd_table.Children.Count > 0)
                    {
                        RadioButton rad_table = grd_table.Children[0] as RadioButton;
                        rad_table.IsChecked = true;
                        rad_table.Focus();
                    }
                }
                else if (e.Key == Key.Right && Grid.GetColumn(rad) == 6)
                {
                    img_nextLoc_MouseDown(null, null);
                    img_nextLoc_MouseUp(null, null);
                }
            }
            catch (Exception ee)
            {
                WriteLog("RefreshSelectWindow出错:" + ee.Source + ee.InnerException + ee.Message + ee.StackTrace);
            }
        }

        /// <summary>
        /// 营业点状态选中监听
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rad_Loc_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                rad = new RadioButton();
                rad = sender as RadioButton;
                rad.IsChecked = true;
                rad.Focus();
                currentLocId = Convert.ToInt32(rad.Tag.ToString());
                tablePage_index = 0;
                LoadTables(currentLocId, 0);
            }
            catch (Exception ee)
            {
                WriteLog("RefreshSelectWindow出错:" + ee.Source + ee.InnerException + ee.Message + ee.StackTrace);
            }
        }
        /// <summary>
        /// 绑定桌台
        /// </summary>
        /// <param name="locId"></param>
        /// <param name="index"></param>
        public void LoadTables(int locId, int index, bool isBlock = true)
        {
            try
            {
                grd_table.Children.Clear();
                // A null cache, as after Window_Unloaded, skips both the fetch and the layout and
                // leaves the grid empty.
                if (tableStatusRequestCls != null && tableStatusRequestCls.Count <= 0)
                {
                    // GetTable returns null on failure. The fallback keeps the cache non-null and
                    // empty, so the next call fetches again.
                    tableStatusRequestCls = GetTable(isBlock) ?? new List<TableStatusReturnClass>();
                }
                if (tableStatusRequestCls != null && tableStatusRequestCls.Count > 0)
                {
                    List<TableStatusReturnClass> tablecls = new List<TableStatusReturnClass>();
                    foreach (var item in tableStatusRequestCls)
                    {
                        if (item.tablestatus != 0)
                        {
                            if (currentLocId == 0)
                            {
                                // The copies receive the tablenames and tablenos values set below,
                                // and the cached items are left untouched. Rad_table_Click looks
                                // up shareflag in the cache, not in these copies.
                                TableStatusReturnClass cls = new TableStatusReturnClass();
                                cls.tablestatus = item.tablestatus;
                                cls.tableno = item.tableno;
                                cls.tablename = item.tablename;
                                cls.tableid = item.tableid;
                                cls.member = item.member;
                                cls.blid = item.blid;
                                cls.printflag = item.printflag;
                                tablecls.Add(cls);
                            }
                            else
                            {
                                if (item.blid == currentLocId)
                                {
                                    TableStatusReturnClass cls = new TableStatusReturnClass();
                                    cls.tablestatus = item.tablestatus;
                                    cls.tableno = item.tableno;
                                    cls.tablename = item.tablename;
                                    cls.tableid = item.tableid;
                                    cls.member = item.member;
                                    cls.blid = item.blid;
                                    cls.printflag = item.printflag;
                                    tablecls.Add(cls);
                                }
                            }
                        }                        
                    }
                    int tableCount = tablecls.Count;
                    int count_page = 0;
                    // A page holds 34 tables. The grid has 5 rows of 7 cells, and the last cell
                    // (row 4, column 6) is kept for the next-page arrow. Example: 40 tables give
                    // 40 / 34 + 1 = 2 pages, and page 1 shows list entries 34 to 39.
                    count_page = tableCount % (4 * 7 + 6) == 0 ? tableCount / (4 * 7 + 6) : tableCount / (4 * 7 + 6) + 1;
                    tablePage_count = count_page;
                    for (int i = 0; i < 5; i++)
                    {
                        for (int j = 0; j < 7; j++)
                        {
                            // Cell (i, j) on page index maps to list entry i * 7 + j + index * 34;
                            // the break leaves the reserved arrow cell empty.
                            if (i * 7 + j + index * (4 * 7 + 6) < tableCount)
                            {
                                if (i == 4 && j == 6)
                                {
                                    break;
                                }
                                rad_table = new RadioButton();
                                rad_table.Content = tablecls[i * 7 + j + index * (4 * 7 + 6)].tableno;
                                rad_table.Tag = tablecls[i * 7 + j + index * (4 * 7 + 6)].tableid;
                                // Uid stores the entry's position in the filtered list and Tag its
                                // tableid. Content holds the tableno, which Rad_table_Click and
                                // checkedTables match on.
                                rad_table.Uid = (i * 7 + j + index * (4 * 7 + 6)).ToString();
                                rad_table.Click += Rad_table_Click;
                                rad_table.TouchDown += Rad_table_Click; ;
                                rad_table.Style = (Style)(this.FindResource("rad_tableIco"));
                                // Tables with status 2 get their own background colour; other
                                // statuses keep the style's default.
                                if (tablecls[i * 7 + j + index * (4 * 7 + 6)].tablestatus == 2)
                                {
                                    BrushConverter convert = new BrushConverter();
                                    rad_table.Background = (Brush)convert.ConvertFromString("#8D62D8");
                                }
                                // Without a tablename, tablenames gets the tableno and tablenos is
                                // empty. Otherwise tablenames gets the name and tablenos the
                                // number. Both are set before the entry becomes the button's
                                // DataContext.
                                if (tablecls[i * 7 + j + index * (4 * 7 + 6)].tablename == "" || tablecls[i * 7 + j + index * (4 * 7 + 6)].tablename == null)
                                {
                                    tablecls[i * 7 + j + index * (4 * 7 + 6)].tablenames = tablecls[i * 7 + j + index * (4 * 7 + 6)].tableno;
                                    tablecls[i * 7 + j + index * (4 * 7 + 6)].tablenos = "";
                                }
                                else
                                {
                                    tablecls[i * 7 + j + index * (4 * 7 + 6)].tablenames = tablecls[i * 7 + j + index * (4 * 7 + 6)].tablename;
                                    tablecls[i * 7 + j + index * (4 * 7 + 6)].tablenos = tablecls[i * 7 + j + index * (4 * 7 + 6)].tableno;
                                }
                                rad_table.DataContext = tablecls[i * 7 + j + index * (4 * 7 + 6)];
                                grd_table.Children.Add(rad_table);
                                Grid.SetColumn(rad_table, j);
                                Grid.SetRow(rad_table, i);
                                // Re-checks the selected table after a rebuild, for example after
                                // paging away and back.
                                if (checkedTables.Contains(rad_table.Content.ToString()))
                                {
                                    rad_table.IsChecked = true;
                                }
                            }
                        }
                    }
                    // The arrow is added only when the filtered list needs more than one page; it
                    // goes into the reserved last cell.
                    if (tableCount > (4 * 7 + 6))
                    {
                        InitImageButton();
                    }
                    else
                    {
                        img_nextTable.Visibility = Visibility.Hidden;
                    }
                }
            }
            catch (Exception ee)
            {
                WriteLog("RefreshSelectWindow出错:" + ee.Source + ee.InnerException + ee.Message + ee.StackTrace);
            }
        }


        /// <summary>
        /// 桌台状态点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rad_table_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                rad = new RadioButton();
                rad = sender as RadioButton;
                checkedTables.Clear();
                checkedTables.Add(rad.Content.ToString());
                foreach (var item in tableStatusRequestCls)
                {
                    if (item.tableno == rad.Content.ToString())
                    {
                        if (item.shareflag != 0)
                        {
                            bool is_ok = false;
                            CancelTableDtList cancelTableDtList = new CancelTableDtList(rad.Content.ToString());
                            // is_ok keeps the last answer reported by the callback and stays false
                            // if the callback never runs. The button's checked state follows each
                            // answer.
                            cancelTableDtList.SelectChange += delegate (string tableno, bool is_select)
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
                            // The picker is owned by this window's owner and opened modally, so
                            // the scan waits here until it closes.
                            cancelTableDtList.Owner = this.Owner;
                            cancelTableDtList.ShowInTaskbar = false;
                            cancelTableDtList.Background.Opacity = 0.7;
                            cancelTableDtList.ShowDialog();
                            // If the picker is cancelled, the table is unchecked and ztcode is
                            // cleared.
                            if (is_ok)
                            {
                                // continue resumes the scan, so a later cached entry with the same
                                // tableno is handled the same way and can overwrite ztcode.
                                continue;
                            }
                            else
                            {
                                rad.IsChecked = false;
                                ztcode = "";
                                return;
                            }
                        }
                        else
                        {
                            rad.IsChecked = true;
                            ztcode = rad.Content.ToString();
                            continue;
                        }

                    }
                }
            }
            catch (Exception ee)
            {
                WriteLog("RefreshSelectWindow出错:" + ee.Source + ee.InnerException + ee.Message + ee.StackTrace);
            }
        }

        /// <summary>
        /// 加载括要来源桌台
        /// </summary>
        /// <returns></returns>
        private List<TableStatusReturnClass> GetTable(bool isBlock = true)
        {
            try
            {
                ShareTableStatusRequest shareTable = new ShareTableStatusRequest();
                shareTable.computerip = Commons.Public.LocalIpV4HostIP;
                shareTable.type = "wxorder";
                TableService tableService = new TableService();
                return tableService.GetTableStatus<TableStatusReturnClass>(shareTable, isBlock);
            }
            catch (Exception ee)
            {
                WriteLog("RefreshSelectWindow出错:" + ee.Source + ee.InnerException + ee.Message + ee.StackTrace);
                return null;
            }
        }

        #endregion

        #region 加载图片

        /// <summary>
        /// 初始化加载箭头
        /// </summary>
        /// <param name="index_page"></param>
        private void InitImageButton()
        {
            try
            {
                img_nextTable = new Image();
                img_nextTable.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/Public/next_table.png", UriKind.Relative));
                img_nextTable.Width = 85;
                img_nextTable.Height = 60;
                img_nextTable.Margin = new Thickness(0, 3, 0, 0);
                img_nextTable.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                img_nextTable.VerticalAlignment = VerticalAlignment.Center;
                img_nextTable.Visibility = Visibility.Visible;
                img_nextTable.MouseLeftButtonDown += Img_nextTable_MouseDown;
                img_nextTable.TouchDown += Img_nextTable_MouseDown;
                img_nextTable.MouseUp += Img_nextTable_MouseUp;
                grd_table.Children.Add(img_nextTable);
                Grid.SetColumn(img_nextTable, 6);
                Grid.SetRow(img_nextTable, 4);

            }
            catch (Exception ee)
            {
                WriteLog("RefreshSelectWindow出错:" + ee.Source + ee.InnerException + ee.Message + ee.StackTrace);
            }
        }

        /// <summary>
        /// img点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Img_nextTable_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                Uri uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_table_on.png", UriKind.Absolute);
                img_nextTable.Source = new BitmapImage(uri);
                if ((tablePage_index + 1) < tablePage_count)
                {
                    tablePage_index++;
                }
                else
                {
                    tablePage_index = 0;
                }
                LoadTables(currentLocId, tablePage_index);
            }
            catch (Exception ee)
            {
                WriteLog("RefreshSelectWindow出错:" + ee.Source + ee.InnerException + ee.Message + ee.StackTrace);
            }
        }
        /// <summary>
        /// img点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Img_nextTable_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                Uri uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_table.png", UriKind.Absolute);
                img_nextTable.Source = new BitmapImage(uri);
            }
            catch (Exception ee)
            {
                WriteLog("RefreshSelectWindow出错:" + ee.Source + ee.InnerException + ee.Message + ee.StackTrace);
            }
        }

        /// <summary>
        /// 日志统一方法
        /// </summary>
        /// <param name="content"></param>
        private void WriteLog(string content)
        {
            Api.WriteLog(Application.Current.TryFindResource("str_RefreshWeChat").ToString(), content);
        }

        /// <summary>
        /// 门店下一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void img_nextLoc_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                Uri uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_loc_on.png", UriKind.Absolute);
                img_nextLoc.Source = new BitmapImage(uri);
                if ((locPage_index + 1) < locPage_count)
                {
                    locPage_index++;
                }
                else
                {
                    locPage_index = 0;
                }
                LoadBusinessLocs(BasicsStaticInformationClass.businesslocList, locPage_index);
            }
            catch (Exception ee)
            {
                WriteLog("RefreshSelectWindow出错:" + ee.Source + ee.InnerException + ee.Message + ee.StackTrace);
            }
        }
        /// <summary>
        /// 门店下一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void img_nextLoc_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                Uri uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_loc.png", UriKind.Absolute);
                img_nextLoc.Source = new BitmapImage(uri);
            }
            catch (Exception ee)
            {
                WriteLog("RefreshSelectWindow出错:" + ee.Source + ee.InnerException + ee.Message + ee.StackTrace);
            }
        }
        #endregion

        #region 底部按钮
        /// <summary>
        /// 取消返回
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                DialogResult = false;
                this.Close();
                Commons.WindowCommon.FlushMemory();
            }
            catch (Exception ee)
            {
                WriteLog("RefreshSelectWindow出错:" + ee.Source + ee.InnerException + ee.Message + ee.StackTrace);
            }
        }
        /// <summary>
        /// 确定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                if (ztcode == "")
                {
                    Toast.makeText(gdRefreshSelectlTable, Application.Current.TryFindResource("str_Pleasechoosetable").ToString()).show();

                    return;
                }
                gd1.Visibility = Visibility.Hidden;
                bordertitleb.Visibility = Visibility.Hidden;
                gdgdRefreshSelectLoding.Visibility = Visibility.Visible;
                lbltital.Content = Application.Current.TryFindResource("str_Refreshtablestatus").ToString();
                Thread th = new Thread(btnLoginSleep10s);
                th.Start();
            }
            catch (Exception ee)
            {
                WriteLog("RefreshSelectWindow出错:" + ee.Source + ee.InnerException + ee.Message + ee.StackTrace);
            }
        }

        /// <summary>
        /// Drives one refresh. setthreaddding in the shared getfromWindowFlagClass serves as the
        /// result flag, with -1 meaning no answer yet. The animation restart and the service call
        /// are both posted to the UI thread with BeginInvoke. This thread only waits and updates
        /// the countdown, then passes the result to visibleTrueShow.
        /// </summary>
        private void btnLoginSleep10s()
        {
            try
            {
                string msg = "";
                string code = "";
                // -1 must be written before anything is queued. Otherwise a value left from an
                // earlier refresh would end the wait at once.
                getfromWindowFlagClass.setthreaddding = -1;
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    UpLoading.StopAnimate();
                    UpLoading.AnimatedGIFControlLoaded(2);
                    UpLoading.StartAnimate();
                }));
                // Runs on the UI thread. msg and code are captured locals, so they change only
                // when this delegate actually runs. RefreshSelectTable is set before the call, and
                // visibleTrueShow clears it again.
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    TableOperationRequestsClass tableOperationRequestsClass = new TableOperationRequestsClass();
                    tableOperationRequestsClass.tableno = ztcode;
                    getfromWindowFlagClass.RefreshSelectTable = ztcode;
                    WeixOrderFindWrongReturnsModel weixOrderFindWrongReturns = new WeiXinService().GetWeixorderCheckOutRetry(tableOperationRequestsClass, false);
                    if (weixOrderFindWrongReturns != null)
                    {
                        msg = weixOrderFindWrongReturns.msg;
                        code = weixOrderFindWrongReturns.code;
                    }
                    // The code is stored only while the flag is still -1, so a value already there
                    // is kept. An empty or non-numeric code leaves it at -1, and the countdown
                    // runs to its end.
                    if (getfromWindowFlagClass.setthreaddding == -1)
                    {
                        int parsedCode;
                        if (int.TryParse(code, out parsedCode))
                        {
                            getfromWindowFlagClass.setthreaddding = parsedCode;
                        }
                    }
                    // On 10001 visibleTrueShow closes the window with DialogResult true, and the
                    // returned list is kept in WeixOrderFindWrongRe for the caller.
                    if (getfromWindowFlagClass.setthreaddding == 10001)
                    {
                        if (weixOrderFindWrongReturns.list != null)
                        {
                            getfromWindowFlagClass.WeixOrderFindWrongRe = new WeixOrderFindWrongReturns();
                            getfromWindowFlagClass.WeixOrderFindWrongRe = weixOrderFindWrongReturns.list;
                        }
                    }
                }));

                // Counts down at most 59 one-second waits. i starts at 10 * 6 - 1 = 59, and the i
                // <= 0 check ends the loop before any wait with i = 0. Waiting goes on while the
                // flag is -1 or 4015; any other value stops it at once.
                for (int i = (10 * 6-1); i >= 0; i--)
                {
                    if (i <= 0)
                    {
                        break;
                    }
                    this.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        lblLoding.Content = Application.Current.TryFindResource("str_Refreshingpleasewait").ToString() + i;
                    }));
                    if (getfromWindowFlagClass.setthreaddding == -1 || getfromWindowFlagClass.setthreaddding == 4015)
                    {
                        Thread.Sleep(1000);
                    }
                    else
                    {
                        i = 1;
                        break;
                    }
                }
                // msg holds the service's message if the queued call has run by now, and is still
                // empty otherwise.
                visibleTrueShow(msg);
            }
            catch (Exception ee)
            {
                WriteLog("RefreshSelectWindow出错:" + ee.Source + ee.InnerException + ee.Message + ee.StackTrace);
            }
        }
        /// <summary>
        /// Runs on the UI thread and ends the refresh. ztcode and the table cache are cleared, so
        /// the next LoadTables fetches fresh statuses. A flag of -1 (no usable code) or 10003 shows
        /// the failure text. 10001 closes with DialogResult true, 10002 shows the success text, and
        /// any other code, 4015 included, shows the service's msg.
        /// </summary>
        private void visibleTrueShow(string msg, bool isBlock = false)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                // Errors from stopping the animation are ignored so that the result is still
                // shown.
                try
                {
                    UpLoading.StopAnimate();
                }
                catch (Exception ze)
                {
                }
                ztcode = "";
                tableStatusRequestCls.Clear();
                if (getfromWindowFlagClass.setthreaddding == -1 || getfromWindowFlagClass.setthreaddding == 10003)
                {
                    visibleTrue(Application.Current.TryFindResource("str_Tablerefreshfailedpleasetryagain").ToString(), isBlock);
                }
                else if (getfromWindowFlagClass.setthreaddding == 10001)
                {
                    DialogResult = true;
                    this.Close();
                }
                else if (getfromWindowFlagClass.setthreaddding == 10002)
                {
                    visibleTrue(Application.Current.TryFindResource("str_Operatedsuccessfully").ToString(), isBlock);
                }
                else
                {
                    visibleTrue(msg, isBlock);
                }
                // Runs after every branch, including the one that closes the window.
                getfromWindowFlagClass.RefreshSelectTable = "";
            }));
        }
        /// <summary>
        /// Restores the selection view. It reloads page 0 of the current location from a fresh
        /// fetch, because the cache was just cleared, and shows the selection panels and the
        /// selection title. msg appears in a toast.
        /// </summary>
        private void visibleTrue(string msg, bool isBlock = false)
        {
            try
            {
                LoadTables(currentLocId, 0, isBlock);
                gd1.Visibility = Visibility.Visible;
                bordertitleb.Visibility = Visibility.Visible;
                gdgdRefreshSelectLoding.Visibility = Visibility.Hidden;
                lbltital.Content = Application.Current.TryFindResource("str_Selectthescancodepaymenttabletoberefreshed").ToString();
                Toast.makeText(gdRefreshSelectlTable, msg).show();
            }
            catch (Exception ee)
            {
                WriteLog("RefreshSelectWindow出错:" + ee.Source + ee.InnerException + ee.Message + ee.StackTrace);
            }
        }
        #endregion

        /// <summary>
        /// Releases the window's controls and data. Afterwards tableStatusRequestCls is null, so a
        /// later LoadTables builds nothing, and checkedTables is a new empty list.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                grd_loc.Children.Clear();
                grd_table.Children.Clear();
                try
                {
                    UpLoading.StopAnimate();
                    UpLoading = null;
                    lblLoding = null;
                }
                catch (Exception ie)
                {
                    // If stopping or releasing the animation threw, StopAnimate is tried again
                    // through the dispatcher.
                    this.Dispatcher.Invoke((Action)(() =>
                    {
                        UpLoading.StopAnimate();
                    }));
                }
                img_nextLoc = null;
                rad = null;
                rad_table = null;
                tableStatusRequestCls =null;
                checkedTables = new List<string>();
                img_nextTable = null;
            }
            catch (Exception ee)
            {
                WriteLog("RefreshSelectWindow出错:" + ee.Source + ee.InnerException + ee.Message + ee.StackTrace);
            }
        }
    }
}
