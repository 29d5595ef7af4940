/*
 * Lets the operator pick one or more target tables onto which the source table passed to the
 * constructor is copied. The constructor fills a row of business-location radio buttons from a
 * static list: an "all" entry plus three locations per page. Checking a location fetches table
 * status from the table service, filters it by that location, drops the source table and lays out
 * 34 tables per page in a 5x7 grid. The last cell of the grid is kept for a next-page image.
 * Clicking a table toggles its number in targetTables, which persists across pages and locations.
 * Confirm sends that list in a copy request on a worker thread while a waiting GIF and a 60-second
 * countdown show, then the callback either closes the window or restores the form.
 */
using CSWPFAnimatedGIF;
using Newtonsoft.Json;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service.Table;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace PelvaVia.Catering.UIs.WpfPos.OpenTable
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    /// CopyTableTarget.xaml 的交互逻辑
    /// </summary>
    public partial class CopyTableTarget : Window
    {

        /// <summary>
        /// The out parameters let BeginInvoke/EndInvoke carry the service's code and message from
        /// CopyTable back to EndCopyTable.
        /// </summary>
        private delegate void DoCopyTableAsync(out string code, out string msg);

        /// <summary>
        /// Zero-based page into the filtered table list. It is reset to 0 whenever a location is
        /// checked and wraps back to 0 after the last page.
        /// </summary>
        int tablePage_index = 0; //当前餐枱页码
        /// <summary>
        /// Set by LoadTables to the ceiling of the filtered table count divided by 34.
        /// </summary>
        int tablePage_count = 0; //总餐桌的页数
        /// <summary>
        /// Starts as a placeholder so LoadTables can collapse it before InitImageButton has ever
        /// run. InitImageButton replaces it with a new Image on each load that needs paging.
        /// </summary>
        Image img_nextTable = new Image();

        /// <summary>
        /// Zero-based page of the location row, three locations per page.
        /// </summary>
        int locPage_index = 0; //当前营业点的页码
        int locPage_count = 0; //总的营业点页数
        private bool turnpage = false;

        /// <summary>
        /// A value of 0 means the "all" entry. LoadTables filters on this field, and its callers
        /// pass the same value as locId.
        /// </summary>
        int currentLocId = 0; //当前选择的营业点id 

        /// <summary>
        /// Excluded from the target grid and sent as the request's tableno.
        /// </summary>
        private string sourceTableno = "";//源餐枱编号
        /// <summary>
        /// chk, chk_table and rad are shared scratch references to whichever control was last
        /// created or handled.
        /// </summary>
        CheckBox chk = null;//单击桌台事件
        CheckBox chk_table = null;
        RadioButton rad = null;
        /// <summary>
        /// Holds no duplicates because Rad_table_Checked adds or removes. It survives grid reloads,
        /// so LoadTables can re-check tables chosen on other pages or locations.
        /// </summary>
        List<string> targetTables = new List<string>();//选择的目标桌台编号list

        /// <summary>
        /// Replaced by a new timer in each CountDown call. It is stopped by EndCopyTable when the
        /// copy returns, or by its own tick at zero.
        /// </summary>
        DispatcherTimer disTimer = new DispatcherTimer();//总计时器
        int countSecond = 60;//倒数60秒

        List<ShareTableStatusReturns> tableStatusRequestCls = null;

        public CopyTableTarget(string sourceTableno)
        {
            InitializeComponent();
            this.sourceTableno = sourceTableno;
            // Makes the window's background brush, which comes from the XAML, fully transparent.
            this.Background.Opacity = 0;
            GetBusinessLoc();
        }

        /// <summary>
        /// 获取营业点
        /// </summary>
        private void GetBusinessLoc()
        {
            WriteLog(Application.Current.TryFindResource("str_Receiveareaoperation").ToString());
            try
            {
                // Loads page 0. Any exception is caught, so the window still opens, possibly with
                // an empty location row.
                LoadBusinessLocs(BasicsStaticInformationClass.businesslocList, 0);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="content"></param>
        private void WriteLog(string content)
        {
            // Every log entry of this window goes under one fixed category text taken from the
            // resources.
            Api.WriteLog(Application.Current.TryFindResource("str_Copytheentiretabletoselecttheoriginaltable").ToString(), content);
        }

        /// <summary>
        /// 填充营业点单选项页
        /// </summary>
        private void LoadBusinessLocs(List<businessloc> listLoc, int index_page)
        {
            grd_loc.Children.Clear();
            int total_loc = listLoc.Count; //总的营业点数量
            // Ceiling division: for 7 locations, 7 % 3 = 1, so 7 / 3 + 1 = 3 pages.
            int loc_page = total_loc % 3 == 0 ? total_loc / 3 : total_loc / 3 + 1;//总页数=总数%每页显示数
            locPage_count = loc_page;
            // The arrow only appears when the locations don't fit on one page.
            if (total_loc > 3)
            {
                img_nextLoc.Visibility = Visibility.Visible;
            }
            else
            {
                img_nextLoc.Visibility = Visibility.Collapsed;
            }

            // Column 0 holds the "all" button on every page. Columns 1 to 3 show locations at
            // index index_page*3 + i - 1; for example, page 1, column 1 shows location 3.
            for (int i = 0; i < 4; i++)//每页显示4个控件-----全部+3个营业点
            {
                #region 循环控件
                if (i == 0)//在grd上添加第一个rad---全部
                {
                    rad = new RadioButton();
                    rad.Content = Application.Current.TryFindResource("str_All").ToString();
                    rad.Tag = 0;
                    rad.Checked += Rad_Loc_Checked;
                    rad.TouchDown += Rad_Loc_Checked;
                    rad.GotFocus += Rad_Loc_GotFocus;
                    rad.Style = (Style)FindResource("rabtn_loc");
                    grd_loc.Children.Add(rad);
                    Grid.SetColumn(rad, i);
                    if (i == 0)
                    {
                        // Checking "all" raises Checked, so Rad_Loc_Checked reloads the tables for
                        // every location. As a result, each location page load also resets the
                        // table filter to "all".
                        rad.IsChecked = true;
                        rad.Focus();
                    }
                }
                else//后续添加控件
                {
                    // On the last page, columns past the end of the list stay empty; for example,
                    // 4 locations leave page 1 with one location in column 1.
                    if (index_page * 3 + i - 1 < total_loc)//序号未超出营业点总数时添加
                    {

                        rad = new RadioButton();
                        rad.Content = listLoc[index_page * 3 + i - 1].blname;
                        // Rad_Loc_Checked reads the location id back from this Tag.
                        rad.Tag = listLoc[index_page * 3 + i - 1].blid;
                        rad.Checked += Rad_Loc_Checked;
                        rad.TouchDown += Rad_Loc_Checked;
                        rad.GotFocus += Rad_Loc_GotFocus;

                        rad.Style = (Style)FindResource("rabtn_loc");
                        grd_loc.Children.Add(rad);
                        Grid.SetColumn(rad, i);

                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// 营业点选中先获取焦点
        /// </summary>
        private void Rad_Loc_GotFocus(object sender, RoutedEventArgs e)
        {
            // In full-keyboard mode, focus alone selects a location. Removing the handler before
            // adding it keeps one subscription however often the button gets focus.
            if (Public.isFullKeyboard)
            {
                rad = sender as RadioButton;
                rad.IsChecked = true;
                rad.PreviewKeyDown -= Rad_Loc_PreviewKeyDown;
                rad.PreviewKeyDown += Rad_Loc_PreviewKeyDown;
            }
        }

        /// <summary>
        /// 左右箭头拿到焦点
        /// </summary>
        private void Rad_Loc_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            RadioButton nowRad = sender as RadioButton;
            // Enter moves focus to the first cell of the table grid, if the grid has any children.
            if (e.Key == Key.Return || e.Key == Key.Return)
            {
                if (grd_table.Children.Count > 0)
                {
                    chk = grd_table.Children[0] as CheckBox;
                    chk.Focus();
                }
            }
            else if (e.Key == Key.Right)
            {
                // Right arrow on the rightmost location button pages the location row. It does so
                // by calling the image handlers directly with null arguments, which is why those
                // handlers check e for null.
                int currentIndex = Grid.GetColumn(nowRad);
                int maxIndex = grd_loc.Children.Count - 1;
                if (currentIndex == maxIndex)
                {
                    Img_Next_MouseDown(null, null);
                    Img_Next_MouseUp(null, null);
                }
            }


        }
        /// <summary>
        /// 营业点radbutton点击事件
        /// </summary>
        private void Rad_Loc_Checked(object sender, RoutedEventArgs e)
        {
            // The check on e is needed because this handler is also reached through TouchDown and
            // through direct calls.
            if (e != null)
            {
                e.Handled = true;
            }
            rad = sender as RadioButton;
            rad.IsChecked = true;
            rad.Focus();
            // The Tag is 0 for "all" and otherwise the location's blid.
            currentLocId = Convert.ToInt32(rad.Tag.ToString());//写选中的营业点ID
            // A new location always starts at its first table page.
            tablePage_index = 0;
            LoadTables(currentLocId, 0);//加载对应营业点的桌台
        }

        /// <summary>
        /// Fetches the full table status list from the service on every call. Any exception becomes
        /// null, which LoadTables treats like an empty list.
        /// </summary>
        private List<ShareTableStatusReturns> GetTable()
        {
            try
            {
                ShareTableStatusRequest req = new ShareTableStatusRequest();
                req.type = "COPYTOT";
                req.computerip = Public.LocalIpV4HostIP;
                return new TableService().GetTableStatus<ShareTableStatusReturns>(req, true);
            }
            catch
            {
                return null;
            }

        }

        /// <summary>
        /// 加载桌台
        /// </summary>
        /// <param name="locId"></param>
        /// <param name="index"></param>
        private void LoadTables(int locId, int index)
        {
            // Clearing first means a failed or empty fetch leaves the grid empty with no next-page
            // image.
            grd_table.Children.Clear();
            List<ShareTableStatusReturns> lst = new List<ShareTableStatusReturns>();
            lst = GetTable();
            if (lst != null && lst.Count > 0)
            {
                List<ShareTableStatusReturns> tableList = new List<ShareTableStatusReturns>();
                #region 过滤掉源台并拿到有效餐桌
                foreach (ShareTableStatusReturns l in lst)
                {
                    // The source table is skipped so it can never be chosen as its own target.
                    if (l.tableno == sourceTableno)
                    {
                        continue;
                    }
                    if (currentLocId == 0 || l.blid == currentLocId)//全部选项或对应营业点
                    {
                        // Copies only the fields this window needs. The display properties set
                        // later are written on these copies.
                        ShareTableStatusReturns table = new ShareTableStatusReturns();
                        table.tablestatus = l.tablestatus;
                        table.tableno = l.tableno;
                        table.tablename = l.tablename;
                        table.tableid = l.tableid;
                        table.status = l.status;
                        table.blid = l.blid;
                        tableList.Add(table);
                    }
                }
                #endregion

                int total_table = tableList.Count;//获取桌台总数量
                // 34 per page because the 35 grid cells lose one to the next-page image. For
                // example, 70 tables give 70 / 34 = 2 remainder 2, so 3 pages.
                tablePage_count = total_table % 34 == 0 ? total_table / 34 : total_table / 34 + 1;//总页数=总数%每页显示数
                //把list分页加载到控件5*7
                #region
                for (int j = 0; j < 5; j++)//5行
                {
                    for (int i = 0; i < 7; i++)//7列
                    {
                        // The list position is j*7 + i + index*34. For example, page 1, row 0,
                        // column 0 is item 34, and on page 2 of 70 tables only items 68 and 69
                        // appear.
                        if (j * 7 + i + index * 34 < total_table)//如果布局--(控件总数-1)》总的桌台数，不加载
                        {
                            // Row 5, column 7 is left free for the next-page image. The item that
                            // would map there, index*34 + 34, is the first item of the next page,
                            // so no table is skipped.
                            if (j == 4 && i == 6) break;//第五行第七列---放置下一页控件
                            chk_table = new CheckBox();
                            chk_table.Content = tableList[j * 7 + i + index * 34].tableno;
                            chk_table.Tag = tableList[j * 7 + i + index * 34].tableno;
                            chk_table.Click += Rad_table_Checked;
                            chk_table.TouchDown += Rad_table_Checked;
                            chk_table.Style = (Style)FindResource("cb_copytable");

                            #region 如果存在已经选择的桌台则重新选中状态
                            // Restores the checked state of tables picked earlier on other pages
                            // or locations.
                            if (targetTables.Contains(tableList[j * 7 + i + index * 34].tableno))
                            {
                                chk_table.IsChecked = true;
                            }
                            #endregion

                            #region 不同餐桌状态
                            // Status values other than 0, 1 and 2 keep the style's default
                            // background.
                            if (tableList[j * 7 + i + index * 34].tablestatus == 1)//柚子红 -已开台
                            {
                                chk_table.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#DF5143"));
                            }
                            else if (tableList[j * 7 + i + index * 34].tablestatus == 0)//翠绿色   空闲可开台
                            {
                                chk_table.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#20ae92"));
                            }
                            else if (tableList[j * 7 + i + index * 34].tablestatus == 2)//紫色背景-----已点菜未开台
                            {
                                chk_table.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#8d61d7"));
                            }
                            #endregion
                            #region 加载按钮名字显示


                            // Without a name, the number is shown as the name and tablenos is left
                            // empty. Otherwise the name and the number are both exposed through
                            // the DataContext set below.
                            if (tableList[j * 7 + i + index * 34].tablename == "" || tableList[j * 7 + i + index * 34].tablename == null)
                            {
                                tableList[j * 7 + i + index * 34].tablenames = tableList[j * 7 + i + index * 34].tableno;//餐枱团购显示编号
                                tableList[j * 7 + i + index * 34].tablenos = "";
                            }
                            else
                            {
                                tableList[j * 7 + i + index * 34].tablenames = tableList[j * 7 + i + index * 34].tablename;//餐桌名显示
                                tableList[j * 7 + i + index * 34].tablenos = tableList[j * 7 + i + index * 34].tableno;
                            }
                            #endregion

                            chk_table.DataContext = tableList[j * 7 + i + index * 34];
                            grd_table.Children.Add(chk_table);
                            Grid.SetColumn(chk_table, i);
                            Grid.SetRow(chk_table, j);//桌台放在列表里面
                        }
                    }
                }


                #endregion
                #region 释放资源
                tableList = null;
                #endregion
                // The next image is added only when there is more than one page.
                if (total_table > 34)
                {
                    InitImageButton();
                }
                else
                {
                    // With one page, the previous image is hidden. The grid was already cleared,
                    // so it is not in the grid anyway.
                    img_nextTable.Visibility = Visibility.Collapsed;
                }

            }
            #region 释放资源
            lst = null;
            #endregion
        }

        #region 选择餐枱
        /// <summary>
        /// 每个按钮的点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rad_table_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            chk = sender as CheckBox;
            // The Tag holds the table number. IsChecked is set explicitly so the box always
            // matches the list, whether it was reached by Click or TouchDown.
            if (!targetTables.Contains(chk.Tag.ToString()))
            {
                targetTables.Add(chk.Tag.ToString());
                chk.IsChecked = true;
            }
            else
            {
                //餐枱编号去掉
                targetTables.Remove(chk.Tag.ToString());
                chk.IsChecked = false;
            }
        }

        /// <summary>
        /// 添加控件到grd
        /// </summary>
        private void InitImageButton()
        {
            // A new Image is needed on every load because LoadTables cleared the grid, which
            // removed the earlier one.
            img_nextTable = new Image();
            img_nextTable.Source = new BitmapImage(new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_table.png"));
            img_nextTable.Width = 85;
            img_nextTable.Height = 60;
            img_nextTable.Margin = new Thickness(0,3, 0, 0);
            img_nextTable.HorizontalAlignment = HorizontalAlignment.Left;
            img_nextTable.VerticalAlignment = VerticalAlignment.Center;
            img_nextTable.Visibility = Visibility.Visible;
            img_nextTable.MouseLeftButtonDown += Img_nextTable_MouseDown;
            img_nextTable.TouchDown += Img_nextTable_MouseDown;
            img_nextTable.MouseUp += Img_nextTable_MouseUp;
            grd_table.Children.Add(img_nextTable);
            // This is the cell LoadTables leaves free at row 5, column 7.
            Grid.SetColumn(img_nextTable, 6);
            Grid.SetRow(img_nextTable, 4);
        }

        /// <summary>
        /// 左右箭头拿到焦点
        /// </summary>
        private void Rad_table_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            chk = sender as CheckBox;
            if (e.Key == Key.Right)
            {
                if ((chk.Content == (grd_table.Children[grd_table.Children.Count - 2] as RadioButton).Content) && img_nextTable.Visibility == Visibility.Visible)
                {
                    Img_nextTable_MouseDown(null, null);
                    Img_nextTable_MouseUp(null, null);
                    if (e != null)
                    {
                        e.Handled = true;
                    }
                }
            }
            else if (e.Key == Key.Return || e.Key == Key.Return)
            {
                if (chk.IsChecked.Value)
                {
                }
            }
        }

        /// <summary>
        /// 鼠标左键按下，下一页
        /// </summary>
        private void Img_nextTable_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Shows the pressed image until the mouse-up handler restores the normal one.
            Uri uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_table_on.png", UriKind.Absolute);
            img_nextTable.Source = new BitmapImage(uri);
            // Wraps around: with 3 pages, the index goes 0, 1, 2, then back to 0.
            if (tablePage_index + 1 < tablePage_count)
            {
                tablePage_index++;
            }
            else
            {
                tablePage_index = 0;
            }
            turnpage = true;//此处说明向左翻页
            // Each page turn fetches fresh table status from the service.
            LoadTables(currentLocId, tablePage_index);
        }

        /// <summary>
        /// 鼠标左键弹起
        /// </summary>
        private void Img_nextTable_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            Uri uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_table.png", UriKind.Absolute);
            img_nextTable.Source = new BitmapImage(uri);
        }

        #endregion




        /// <summary>
        /// 取消并返回
        /// </summary>
        private void Btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // Closing unloads the window, and Window_Unloaded tears down its controls and
                // timer.
                this.Close();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 执行并行复制
        /// </summary>
        /// <param name="code">返回代码</param>
        /// <param name="msg">返回消息</param>
        private void BeginCopyTable(out string code, out string msg)
        {
            // Hides the location and table grids and the buttons, and starts the GIF and the
            // countdown before the worker begins, so the user cannot change the selection
            // mid-copy.
            this.Dispatcher.Invoke(new Action(() =>
            {
                SpWaiting.Visibility = Visibility.Visible;
                grdLocTables.Visibility = Visibility.Hidden;
                grd_btns.Visibility = Visibility.Hidden;
                GifLoad.AnimatedGIFControlLoaded(2);
                GifLoad.StartAnimate();
                CountDown();
            }));
            DoCopyTableAsync dtr = new DoCopyTableAsync(CopyTable);
            // CopyTable runs on a thread-pool thread. Its real code and message are read by
            // EndInvoke in EndCopyTable, not from these out arguments.
            dtr.BeginInvoke(out code, out msg, new AsyncCallback(EndCopyTable), dtr);
        }

        /// <summary>
        /// 执行并行复制完成回调方法
        /// </summary>
        /// <param name="ar">并行目标类</param>
        private void EndCopyTable(IAsyncResult ar)
        {
            string code, msg;
            // AsyncState is the delegate passed as the last BeginInvoke argument.
            DoCopyTableAsync dtr = (DoCopyTableAsync)ar.AsyncState;
            // EndInvoke returns CopyTable's out values and rethrows any exception raised inside
            // it.
            dtr.EndInvoke(out code, out msg, ar);
            // The callback runs on a worker thread, so all UI changes are marshalled to the
            // dispatcher.
            this.Dispatcher.Invoke(new Action(() =>
            {
                disTimer.Stop();
                GifLoad.StopAnimate();
                // Any code other than "0", including null when the service returned nothing,
                // restores the form and shows the message. The selection is kept for a retry.
                if (code != "0")
                {
                    SpWaiting.Visibility = Visibility.Hidden;
                    grdLocTables.Visibility = Visibility.Visible;
                    grd_btns.Visibility = Visibility.Visible;
                    Toast.makeText(grdLocTables, msg).show();
                }
                else
                {
                    this.Close();
                }
            }));
        }

        /// <summary>
        /// 复制整台
        /// </summary>
        /// <param name="code">代码</param>
        /// <param name="msg">消息</param>
        private void CopyTable(out string code, out string msg)
        {
            CopyTableRequest req = new CopyTableRequest { };
            // The print checkbox must be read on the UI thread because CopyTable runs on a worker
            // thread.
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (chk_print.IsChecked.Value)
                {
                    req.isprint = 1;
                }
                else
                {
                    req.isprint = 0;
                }
            }));
            req.epno = Public.LoginNo;//操作人 
            // The logged-in employee is sent both as operator and as granting employee.
            req.grantepno = Public.LoginNo;
            req.tableno = sourceTableno;//源餐枱id
            req.changetableno = targetTables;//目标餐桌id

            // A null result leaves code null, which EndCopyTable treats as a failure.
            ApiModel result = new TableService().CopyTable(req, false);
            code = result?.code;
            msg = result?.msg;
        }

        private void Btn_Confirm_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // An empty selection only shows a toast. Otherwise the copy starts, and the results
            // are handled in EndCopyTable.
            if (targetTables != null && targetTables.Count <= 0)
            {
                Toast.makeText(grd_main, Application.Current.TryFindResource("str_Pleaseselectthetargettable").ToString()).show();
            }
            else
            {
                string code;
                string msg;
                BeginCopyTable(out code, out msg);
            }
        }

        #region 加载营业点按钮


        /// <summary>
        /// 鼠标左键按下 ，下一页
        /// </summary>
        private void Img_Next_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // The pressed image is shown until the mouse-up handler swaps the normal one back.
            Uri uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_loc_on.png", UriKind.Absolute);
            BitmapImage bi = new BitmapImage();
            bi.BeginInit();
            bi.UriSource = uri;
            bi.EndInit();
            img_nextLoc.Source = bi;
            // Wraps to the first location page after the last one.
            if (locPage_index + 1 < locPage_count)
            {
                locPage_index++;
            }
            else
            {
                locPage_index = 0;
            }
            // Reloading the row re-checks "all", so the table grid switches back to every
            // location.
            LoadBusinessLocs(BasicsStaticInformationClass.businesslocList, locPage_index);
        }
        /// <summary>
        /// 鼠标左键弹起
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

        #endregion 加载营业点按钮

        #region 倒数

        /// <summary>
        /// 倒数
        /// </summary>
        public void CountDown()
        {
            //总的定时器计时马上结算
            disTimer = new DispatcherTimer();
            // The timer ticks once a second, and the counter restarts at 60 for each copy.
            disTimer.Interval = new TimeSpan(0, 0, 0, 1);
            disTimer.Tick += DisTimer_Tick;
            countSecond = 60;
            // Shows the starting value before the first tick.
            lblJsq.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                lblJsq.Content = countSecond;
            }));
            disTimer.Start();
        }

        /// <summary>
        /// 计时器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DisTimer_Tick(object sender, EventArgs e)
        {
            // Reaching zero only stops the display. The copy keeps running until EndCopyTable
            // handles its result.
            if (countSecond == 0)
            {
                disTimer.Stop();
                lblJsq.Content = "";
            }
            else
            {
                // A DispatcherTimer ticks on its own dispatcher's thread, so the direct branch is
                // the usual one.
                if (lblJsq.Dispatcher.CheckAccess())
                {
                    lblJsq.Content = countSecond;
                    countSecond--;
                }
                else
                {

                    lblJsq.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                    {
                        lblJsq.Content = countSecond;
                        countSecond--;
                    }));
                }
            }
        }
        #endregion

        /// <summary>
        /// Clears the grids and drops references to controls, the selection list and the timer's
        /// label when the window unloads.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                //释放资源
                grd_loc.Children.Clear();
                grd_table.Children.Clear();
                lbl_title = null;
                chk = null;
                chk_table = null;
                rad = null;
                targetTables = null;
                grd_btns = null;
                btn_Cancel = null;
                btn_Confirm = null;
                img_nextLoc = null;
                img_nextTable = null;
                SpWaiting = null;
                lblJsq = null;
                try
                {
                    // Stopping the timer and the GIF are each wrapped separately, so a failure in
                    // one still lets the rest of the teardown run.
                    disTimer.Stop();

                }
                catch (Exception ex)
                {

                }

                try
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        GifLoad.StopAnimate();
                    }));

                }
                catch (Exception ex)
                {

                }
                // Clears the root grid last, after the timer and animation are stopped.
                grd_main.Children.Clear();
                grd_main = null;

            }
            catch (Exception)
            {
                // A bare throw rethrows any teardown exception with its original stack trace.
                throw;
            }
        }

    }
}
