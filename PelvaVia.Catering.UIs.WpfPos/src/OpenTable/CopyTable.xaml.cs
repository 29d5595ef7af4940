/*
 * Runs a full-screen picker window for choosing the source table when a whole table is copied.
 * Business areas are shown six per page beside an "All" button, and choosing an area reloads a 5×7
 * grid of tables from the table service. Each grid page holds 34 tables, and its last cell is kept
 * for a next-page image. Both pagers wrap to the first page, and can be driven by mouse, touch or,
 * in full-keyboard mode, by the Return and Right keys. Choosing a table closes the window with
 * DialogResult true and raises OnSuccessed with that table's number; closing instead raises it
 * with an empty string.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Net.NetworkInformation;
using PelvaVia.Catering.Plugger;
using Microsoft.Win32;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.Service.Table;
using PelvaVia.Catering.Models.Returns;
namespace PelvaVia.Catering.UIs.WpfPos.OpenTable
{
    /// <summary>
    /// CopyTable.xaml 的交互逻辑
    /// </summary>
    public partial class CopyTable : Window
    {
        /// <summary>
        /// Last table button chosen; reset to null whenever a different area is checked.
        /// </summary>
        RadioButton rad_tables;
        /// <summary>
        /// Zero-based table page currently shown and the total number of table pages; the count is
        /// recomputed on each LoadTables call.
        /// </summary>
        private int tablePage_index = 0;
        private int tablePage_count = 0;
        /// <summary>
        /// Zero-based area page and the area page count, with six areas per page.
        /// </summary>
        private int locPage_index = 0;
        private int locPage_count = 0;

        /// <summary>
        /// Handler signature for OnSuccessed; the string is the chosen table number, or empty when
        /// the window is closed without a choice.
        /// </summary>
        public delegate void OnSuccessHandler(string rad_tables);
        /// <summary>
        /// 每次切换都带回信号  搞个属性用来获得值 
        /// </summary>
        public event OnSuccessHandler OnSuccessed;

        /// <summary>
        /// 0 means the "All" button, which shows tables from every area.
        /// </summary>
        private int currentLocId = 0;//当前区域的ID
        /// <summary>
        /// 初始化窗体
        /// </summary>
        public CopyTable()
        {
            // The window is stretched to the primary screen width before the areas are built.
            // Building the areas checks "All", and that loads the first table page.
            InitializeComponent();
            this.ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            GetBusinessLoc();
        }
        /// <summary>
        /// 退出
        /// </summary>
        private void Img_Close_MouseUp(object sender, RoutedEventArgs e)
        {
            // Sender and args may be null when this is called from code, so Handled is only set
            // when args exist.
            if (e != null) { e.Handled = true; }

            this.DialogResult = false;
            this.Close();
            // OnSuccessed is invoked without a null check, so a subscriber is expected to be
            // attached before the window is closed.
            OnSuccessed("");
        }
        /// <summary>
        /// 获得营业区域
        /// </summary>
        private void GetBusinessLoc()
        {
            // The log text comes from an application resource; TryFindResource followed by
            // ToString expects that key to exist.
            WriteLog(Application.Current.TryFindResource("str_Receiveareaoperation").ToString());
            try
            {
                // Loads page 0 of the cached area list. Any exception is swallowed, which leaves
                // the area bar empty.
                LoadBusinessLocs(BasicsStaticInformationClass.businesslocList, 0);
            }
            catch (Exception)
            {
            }
        }
        private void WriteLog(string content)
        {
            // Each entry logs under a fixed resource title for this screen, with the given content
            // as detail.
            SettleAccounts.Api.WriteLog(Application.Current.TryFindResource("str_Copytheentiretabletoselecttheoriginaltable").ToString(), content);
        }
        ///<summary>
        /// 初始化区域
        /// </summary>
        private void LoadBusinessLocs(List<businessloc> listLoc, int index_page)
        {
            // Rebuilds the area bar for page index_page. Column 0 is always "All" (Tag 0), and
            // columns 1–6 show listLoc[index_page*6 + column - 1] while that index is in range.
            grd_loc.Children.Clear();
            int loc_count = listLoc.Count;

            // Ceiling division: for example, 13 areas give 13/6 + 1 = 3 pages, and 12 areas give
            // exactly 2.
            int count = loc_count % 6 == 0 ? loc_count / 6 : loc_count / 6 + 1;
            this.locPage_count = count;
            // The next-area image only appears when the areas do not fit on one page.
            if (loc_count > 6)
            {
                img_nextLoc.Visibility = Visibility.Visible;
            }
            else
            {
                img_nextLoc.Visibility = Visibility.Hidden;
            }
            // Seven columns: one for "All" plus up to six areas.
            for (int i = 0; i < 7; i++)
            {
                if (i == 0)
                {
                    // The Checked handler is attached before IsChecked is set. Checking "All"
                    // below therefore fires Rad_Loc_Checked, which resets the table grid to every
                    // area, and this happens on every area page change too.
                    rad = new RadioButton();
                    rad.Content = Application.Current.TryFindResource("str_All").ToString();
                    rad.Tag = 0;
                    rad.Checked += new RoutedEventHandler(Rad_Loc_Checked);
                    rad.TouchDown += new EventHandler<TouchEventArgs>(Rad_Loc_Checked);
                    rad.GotFocus += new RoutedEventHandler(Rad_Loc_GotFocus);
                    rad.Style = (Style)this.FindResource("rabtn_loc");
                    grd_loc.Children.Add(rad);
                    Grid.SetColumn(rad, i);
                    if (i == 0)
                    {
                        rad.IsChecked = true;
                        rad.Focus();
                    }
                }
                else
                {
                    // For example, on page 1 column 3 reads listLoc[6 + 3 - 1] = listLoc[8].
                    // Columns past the end of the list are left empty.
                    if (index_page * 6 + i - 1 < loc_count)
                    {
                        rad = new RadioButton();
                        rad.Content = listLoc[index_page * 6 + i - 1].blname;
                        // The area id goes in Tag; Rad_Loc_Checked parses it back with
                        // Convert.ToInt32.
                        rad.Tag = listLoc[index_page * 6 + i - 1].blid;
                        rad.Checked += new RoutedEventHandler(Rad_Loc_Checked);
                        rad.TouchDown += new EventHandler<TouchEventArgs>(Rad_Loc_Checked);
                        rad.GotFocus += new RoutedEventHandler(Rad_Loc_GotFocus);
                        rad.Style = (Style)this.FindResource("rabtn_loc");
                        grd_loc.Children.Add(rad);
                        Grid.SetColumn(rad, i);

                    }
                    else { continue; }
                }
            }
        }
        private void Rad_Loc_GotFocus(object sender, RoutedEventArgs e)
        {
            // Only in full-keyboard mode does moving focus onto an area select it. The key handler
            // is removed before it is added so repeated focus does not stack subscriptions.
            if (PelvaVia.Catering.Commons.Public.isFullKeyboard)
            {
                rad = sender as RadioButton;
                rad.IsChecked = true;
                rad.PreviewKeyDown -= new KeyEventHandler(Rad_Loc_PreviewKeyDown);
                rad.PreviewKeyDown += new KeyEventHandler(Rad_Loc_PreviewKeyDown);
            }
        }
        private void Rad_Loc_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            RadioButton rad = sender as RadioButton;
            // Return moves focus to the first table button, and checking that button selects it as
            // the copy source straight away.
            if (e.Key == Key.Return || e.Key == Key.Return)
            {
                if (this.grd_table.Children.Count > 0)
                {
                    rad = this.grd_table.Children[0] as RadioButton;
                    rad.IsChecked = true;
                    rad.Focus();
                }
            }
            else if (e.Key == Key.Right)
            {
                // Right on the rightmost area button advances the area page. Mouse-down and
                // mouse-up are both called so the image is swapped back to its normal state.
                int column = Grid.GetColumn(rad);
                int total = this.grd_loc.Children.Count - 1;
                if (column == total)
                {
                    Img_Next_MouseDown(null, null); Img_Next_MouseUp(null, null);
                }
            }
        }
        /// <summary>
        ///区域按钮的单击事件
        /// </summary>

        private void Rad_Loc_Checked(object sender, RoutedEventArgs e)
        {

            if (e != null) { e.Handled = true; }
            // The shared rad field is reused as scratch by several handlers, so its value only
            // means something inside the current handler.
            rad = sender as RadioButton;
            rad.IsChecked = true;
            rad.Focus();
            rad_tables = null;
            // Changing area clears any earlier choice and always restarts at table page 0.
            currentLocId = Convert.ToInt32(rad.Tag.ToString());
            tablePage_index = 0;
            LoadTables(currentLocId, 0);
        }
        /// <summary>
        /// 下一页区域
        /// </summary>
        private void Img_Next_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            Uri uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_loc_on.png", UriKind.Absolute);
            this.img_nextLoc.Source = new BitmapImage(uri);

            // Advances the area page, wrapping back to 0 after the last page.
            if (locPage_index + 1 < locPage_count)
            {
                locPage_index = locPage_index + 1;
            }
            else
            {
                locPage_index = 0;
            }
            // Reloading the areas re-checks "All", so paging the areas also resets the table grid
            // to all areas.
            LoadBusinessLocs(BasicsStaticInformationClass.businesslocList, locPage_index);
        }
        /// <summary>
        ///鼠标弹起
        /// </summary>
        private void Img_Next_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            // Restores the normal image after the pressed image set in Img_Next_MouseDown.
            Uri uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_loc.png", UriKind.Absolute);
            this.img_nextLoc.Source = new BitmapImage(uri);
        }
        /// <summary>
        ///获得桌台状态
        /// </summary>
        private List<ShareTableStatusReturns> GetTable()
        {
            try
            {
                ShareTableStatusRequest request = new ShareTableStatusRequest();
                // Asks the table service for statuses under type "COPYT", identified by this
                // machine's IPv4 address. Any failure returns null, and LoadTables then leaves the
                // grid empty.
                request.type = "COPYT";
                request.computerip = PelvaVia.Catering.Commons.Public.LocalIpV4HostIP;
                return new TableService().GetTableStatus<ShareTableStatusReturns>(request, true);
            }
            catch { return null; }

        }
        private List<ShareTableStatusReturns> tableStatusRequestCls;
        /// <summary>
        /// 绑定桌台
        /// </summary>
        /// <param name="locId"></param>
        private void LoadTables(int locId, int index)
        {
            // The filter below uses the currentLocId field, not the locId argument, and index
            // selects the 34-table page.
            grd_table.Children.Clear();
            ShareTableStatusReturns request;
            List<ShareTableStatusReturns> listTemp = new List<ShareTableStatusReturns>();
            listTemp = GetTable();
            if (listTemp != null && listTemp.Count > 0)
            {
                List<ShareTableStatusReturns> listTableTemp = new List<ShareTableStatusReturns>();

                foreach (var itemTemp in listTemp)
                {
                    // Tables with tablestatus 0 are never offered as a copy source.
                    if (itemTemp.tablestatus == 0)
                    {
                        continue;
                    }
                    if (currentLocId == 0)
                    {
                        // Each kept entry is copied into a new object, so the display fields set
                        // below do not touch the service's list.
                        request = new ShareTableStatusReturns();
                        request.tablestatus = itemTemp.tablestatus;
                        request.tableno = itemTemp.tableno;
                        request.tablename = itemTemp.tablename;
                        request.tableid = itemTemp.tableid;
                        request.status = itemTemp.status;
                        request.tablename = itemTemp.tablename;
                        request.blid = itemTemp.blid;
                        listTableTemp.Add(request);
                    }
                    else
                    {
                        if (itemTemp.blid == currentLocId)
                        {
                            request = new ShareTableStatusReturns();
                            request.tablestatus = itemTemp.tablestatus;
                            request.tableno = itemTemp.tableno;
                            request.tablename = itemTemp.tablename;
                            request.tableid = itemTemp.tableid;
                            request.status = itemTemp.status;
                            request.tablename = itemTemp.tablename;
                            request.blid = itemTemp.blid;
                            listTableTemp.Add(request);
                        }
                    }
                }
                int tableCount = listTableTemp.Count;
                // Ceiling division by 34 for the same reason as the areas: for example, 70 tables
                // give 2 + 1 = 3 pages.
                int count = tableCount % 34 == 0 ? tableCount / 34 : tableCount / 34 + 1;

                this.tablePage_count = count;
                // The grid has 5 rows of 7 columns (35 cells), but only 34 are filled so row 4,
                // column 6 can hold the next-page image.
                for (int i = 0; i < 5; i++)
                {
                    for (int j = 0; j < 7; j++)
                    {

                        // The absolute list index is row*7 + column + page*34. For example, page
                        // 1, row 2, column 3 gives 14 + 3 + 34 = 51.
                        if (i * 7 + j + index * 34 < tableCount)
                        {
                            // The break only ends the inner loop. Since it is in the last row and
                            // last column, this ends the page.
                            if (i == 4 && j == 6)
                            {
                                //到达最后一格后 退出遍历 留作翻页按钮
                                break;
                            }
                            rad_table = new RadioButton();

                            rad_table.Content = listTableTemp[i * 7 + j + index * 34].tableno;
                            // The table number goes in Tag and becomes the value passed to
                            // OnSuccessed. Uid keeps the absolute list index.
                            rad_table.Tag = listTableTemp[i * 7 + j + index * 34].tableno;
                            rad_table.Uid = (i * 7 + j + index * 34).ToString();
                            rad_table.GotFocus += new RoutedEventHandler(Rad_table_GotFocus);
                            rad_table.Checked += new RoutedEventHandler(Rad_table_Checked);
                            rad_table.TouchDown += new EventHandler<TouchEventArgs>(Rad_table_Checked);
                            // Status 1 uses the in-use style; any other non-zero status uses the
                            // other style.
                            if (listTableTemp[i * 7 + j + index * 34].tablestatus == 1)
                            {
                                rad_table.Style = (Style)this.FindResource("rad_tableInUse");
                            }
                            else
                            {
                                rad_table.Style = (Style)this.FindResource("rad_tablePre");
                            }
                            // The display fields feed the button template through DataContext.
                            // With no table name, the number is shown as the name and the number
                            // line is blank; otherwise both are shown.
                            if (listTableTemp[i * 7 + j + index * 34].tablename == "" || listTableTemp[i * 7 + j + index * 34].tablename == null)
                            {
                                listTableTemp[i * 7 + j + index * 34].tablenames = listTableTemp[i * 7 + +j + index * 34].tableno;
                                listTableTemp[i * 7 + +j + index * 34].tablenos = "";
                            }
                            else
                            {
                                listTableTemp[i * 7 + +j + index * 34].tablenames = listTableTemp[i * 7 + j + index * 34].tablename;
                                listTableTemp[i * 7 + j + index * 34].tablenos = listTableTemp[i * 7 + j + index * 34].tableno;
                            }
                            rad_table.DataContext = listTableTemp[i * 7 + j + index * 34];
                            grd_table.Children.Add(rad_table);
                            Grid.SetColumn(rad_table, j);
                            Grid.SetRow(rad_table, i);
                        }
                        else
                        {
                            continue;
                        }
                    }
                }
                listTableTemp = null;
                // The next-page image is created only when there is more than one page; otherwise
                // the existing image is hidden.
                if (tableCount > 34) { InitImageButton(); }
                else { img_nextTable.Visibility = Visibility.Hidden; }

            }
            request = null;
            listTemp = null;
        }
        /// <summary>
        /// 复制的点击单击
        /// </summary>

        private void Rad_table_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            rad = sender as RadioButton;
            // Picking a table ends the dialog at once with DialogResult true and reports the table
            // number in Tag.
            rad_tables = rad;

            this.DialogResult = true;
            this.Close();
            OnSuccessed(rad_tables.Tag.ToString());
        }

        private void Rad_table_GotFocus(object sender, RoutedEventArgs e)
        {

            // In full-keyboard mode, focusing a table checks it, and that immediately selects it
            // and closes the window.
            if (PelvaVia.Catering.Commons.Public.isFullKeyboard)
            {
                rad = sender as RadioButton;
                rad.IsChecked = true;
                rad.PreviewKeyDown += new KeyEventHandler(Rad_table_PreviewKeyDown);
            }
        }
        /// <summary>
        /// 初始化桌台的翻页按钮
        /// </summary>
        private void InitImageButton()
        {
            // A new Image is built on every call, because the grid was cleared and the old image
            // removed. The field is then pointed at the new image, which the paging handlers
            // update.
            img_nextTable = new Image();
            img_nextTable.Source = new BitmapImage(new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_table.png"));
            img_nextTable.Width = 85;
            img_nextTable.Height = 60;
            img_nextTable.Margin = new Thickness(0, 3, 0, 0);
            img_nextTable.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            img_nextTable.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            img_nextTable.Visibility = Visibility.Visible;
            img_nextTable.MouseLeftButtonDown += new MouseButtonEventHandler(Img_nextTable_MouseDown);
            img_nextTable.TouchDown += new EventHandler<TouchEventArgs>(Img_nextTable_MouseDown); ;
            img_nextTable.MouseUp += new MouseButtonEventHandler(Img_nextTable_MouseUp);
            grd_table.Children.Add(img_nextTable);
            // Placed in the cell that LoadTables leaves empty.
            Grid.SetColumn(img_nextTable, 6);
            Grid.SetRow(img_nextTable, 4);
        }
        /// <summary>
        /// Starts as a detached placeholder until InitImageButton puts a real image into the grid.
        /// </summary>
        private Image img_nextTable = new Image();

        private RadioButton rad;
        private RadioButton rad_table;
        private void Rad_table_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            rad = sender as RadioButton;
            if (e.Key == Key.Right)
            {
                // When the next-page image is present it is the last grid child, so Children[Count
                // - 2] is the last table button. Right on it pages forward only if the image is
                // visible.
                if (rad.Content == (this.grd_table.Children[this.grd_table.Children.Count - 2] as RadioButton).Content)
                {
                    //如果是往下一个区域找 或是最后一桌 单且下一是更多的时候
                    if ((byte)img_nextTable.Visibility == (byte)Visibility.Visible)
                    {
                        Img_nextTable_MouseDown(null, null); Img_nextTable_MouseUp(null, null);
                        if (e != null) { e.Handled = true; }
                    }

                }
            }
        }
        /// <summary>
        /// 下一桌 的单击事件
        /// </summary>

        private void Img_nextTable_MouseDown(object sender, RoutedEventArgs e)
        {
            // Shows the pressed image, then advances the table page, wrapping to 0 after the last
            // page, and reloads the grid for the current area.
            if (e != null) { e.Handled = true; }
            Uri uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_table_on.png", UriKind.Absolute);
            this.img_nextTable.Source = new BitmapImage(uri);
            if (tablePage_index + 1 < tablePage_count)
            {
                tablePage_index = tablePage_index + 1;
            }
            else
            {
                tablePage_index = 0;
            }
            // LoadTables replaces the grid and the image, so the mouse-up handler restores the
            // normal look on the new image.
            LoadTables(currentLocId, tablePage_index);
        }
        /// <summary>
        /// 鼠标弹起
        /// </summary>
        private void Img_nextTable_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }
            // Paired with Img_nextTable_MouseDown; keyboard paging calls both so the image does
            // not stay in its pressed state.
            Uri uri = new Uri("pack://application:,,,/PelvaVia.Catering.Images;component/Public/next_table.png", UriKind.Absolute);
            this.img_nextTable.Source = new BitmapImage(uri);
        }
        /// <summary>
        /// 当窗体释放后 清空内存
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {

            // Clears both grids and drops references to controls and fields once the window is
            // unloaded. Any exception is rethrown unchanged.
            try
            {
                //第一步：清除界面元素
                grd_loc.Children.Clear();
                // Both grids are cleared before grd_main is cleared and set to null, because
                // grd_loc and grd_table are still used here.
                grd_table.Children.Clear();

                //第二步：清除类"变量"
                tableStatusRequestCls = null;

                //第三步：清除对象
                rad_table = null; rad_tables = null; rad = null; img_close = null; img_nextLoc = null; img_nextTable = null; lbl_title = null;
                // This runs after the named controls are set to null, so later handlers must not
                // use those fields.
                this.grd_main.Children.Clear();
                grd_main = null;
            }
            catch (Exception)
            {
                throw;
            }

        }


    }
}
