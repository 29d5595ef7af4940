/*
 * Shows a full-width WPF window for joining tables into numbered groups. It fetches table status
 * through TableService and turns tables with a non-zero groupno into TableGroup entries. It then
 * fills three paged panels: locations (four per page plus an All entry), groups (four per page)
 * and open tables (19 per page, with the twentieth cell holding a next-page arrow). Checking a
 * location or group reloads the tables for that pair, and checking a table edits the selected
 * group's EditTablesList and writes its groupno into the shared status list. IsLockGroup blocks
 * switching, paging or adding groups while the edited set differs from the group's original
 * TablesList. OK sends the selected group through TableService.JoinTable and closes the window on
 * success.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Service;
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
using PelvaVia.Catering.WpfControls;

namespace PelvaVia.Catering.UIs.WpfPos.OpenTable
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    /// UnionTable.xaml 的交互逻辑
    /// </summary>
    public partial class UnionTable : Window
    {
        /// <summary>
        /// Each control gets the same handler for its mouse or click event and for TouchDown, and
        /// every handler marks the event handled. The three loading steps then run in an order that
        /// the Checked handlers depend on.
        /// </summary>
        public UnionTable()
        {
            InitializeComponent();
            this.ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            btnCancel.Click += BtnCancel_Click;
            btnCancel.TouchDown += BtnCancel_Click;
            btnOK.Click += this.BtnOK_Click;
            btnOK.TouchDown += this.BtnOK_Click;
            imgAdd.MouseLeftButtonDown += this.ImgAdd_MouseDown;
            imgAdd.TouchDown += this.ImgAdd_MouseDown;
            imgRightNext.MouseLeftButtonDown += this.ImgRightNext_MouseDown;
            imgRightNext.TouchDown += this.ImgRightNext_MouseDown;
            // pageIndexLoc is one-based, so LoadLoc, which takes a zero-based page, is passed
            // pageIndexLoc - 1.
            this.pageIndexLoc = 1;
            // LoadLoc checks the All button, which sets radLoc through RadLoc_Checked. radGroup is
            // still null here, so no tables load yet.
            this.LoadLoc(BasicsStaticInformationClass.businesslocList, this.pageIndexLoc - 1);
            this.tableStatusRequestCls = this.GetTable();
            // LoadData ends in LoadGroup, which checks the selected group button. RadGroup_Checked
            // then finds radLoc already set and performs the first LoadTables. If GetTable
            // returned null, LoadData does nothing and the group and table panels stay empty.
            this.LoadData();
        }

        /// <summary>
        /// 加载营业场地
        /// </summary>
        /// <param name="locations">营业场地列表 businessloc</param>
        /// <param name="page_Index"> 页码</param>
        private void LoadLoc(List<businessloc> locations, int page_Index)
        {
            int count = locations.Count;
            // Each page holds four locations and the count rounds up: for example, 9 locations
            // give 9 / 4 + 1 = 3 pages.
            pageCountLoc = count % 4 == 0 ? count / 4 : count / 4 + 1;
            // The whole panel is rebuilt on every page change, which discards the earlier buttons
            // and the next arrow.
            grdLoc.Children.Clear();
            RadioButton rad;
            //全部
            RadioButton radAll = new RadioButton();
            radAll.Content = Application.Current.TryFindResource("str_All").ToString();
            // Tag "0" stands for all locations: RadLoc_Checked parses it to blid 0, and LoadTables
            // treats blid 0 as no location filter.
            radAll.Tag = "0";
            radAll.Style = (Style)this.FindResource("rad_unionLoc");
            radAll.Checked += this.RadLoc_Checked;
            radAll.TouchDown += this.RadLoc_Checked;
            //全键盘 用起来
            if (Public.isFullKeyboard)
            {
                radAll.GotFocus += this.RadLoc_GotFocus;
                radAll.PreviewKeyDown += this.RadLoc_PreviewKeyDown;
            }
            // Checking All raises RadLoc_Checked at once. So every location page change resets the
            // selection to All and, once a group is selected, reloads the tables for all locations
            // from table page 0.
            radAll.IsChecked = true;
            Grid.SetRow(radAll, 0);
            grdLoc.Children.Insert(0, radAll);
            Image imgNext;
            // The next arrow only appears when there is more than one page, and it sits in row 5
            // below the four location rows.
            if (this.pageCountLoc > 1)
            {
                imgNext = new Image();
                imgNext.Width = 100;
                Uri uri = new Uri(@"/PelvaVia.Catering.Images;component/next.png", UriKind.Relative);
                imgNext.Source = new BitmapImage(uri);
                imgNext.MouseLeftButtonDown += this.ImgNext_MouseDown;
                imgNext.TouchDown += this.ImgNext_MouseDown;
                imgNext.MouseUp += this.ImgNext_MouseUp;
                Grid.SetRow(imgNext, 5);
                grdLoc.Children.Add(imgNext);
            }
            // Rows 1 to 4 take the page's locations at list index i + page_Index * 4 - 1, so
            // page_Index 1 starts at index 4. The loop stops early on a short last page.
            for (int i = 1; i < 5; i++)
            {
                if (i + page_Index * 4 - 1 >= count)
                {
                    break;
                }
                rad = new RadioButton();
                rad.Content = locations[i + page_Index * 4 - 1].blname;
                // blid is stored in Tag and later read back through ToString and Convert.ToInt32.
                rad.Tag = locations[i + page_Index * 4 - 1].blid;
                rad.Style = (Style)this.FindResource("rad_unionLoc");
                rad.Checked += this.RadLoc_Checked;
                rad.TouchDown += this.RadLoc_Checked;
                //全键盘 用起来
                if (Public.isFullKeyboard)
                {
                    rad.GotFocus += this.RadLoc_GotFocus;
                    rad.PreviewKeyDown += this.RadLoc_PreviewKeyDown;
                }
                Grid.SetRow(rad, i);
                grdLoc.Children.Add(rad);
            }
            rad = null;
            radAll = null;
            imgNext = null;
        }
        /// <summary>
        /// 下一页点击（取消）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgNext_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Restores the normal arrow image after ImgNext_MouseDown swapped in the pressed one.
            Uri uri = new Uri(@"/PelvaVia.Catering.Images;component/next.png", UriKind.Relative);
            (sender as Image).Source = new BitmapImage(uri);
        }
        /// <summary>
        /// 下一页点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgNext_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            Uri uri = new Uri(@"/PelvaVia.Catering.Images;component/next-on.png", UriKind.Relative);
            (sender as Image).Source = new BitmapImage(uri);
            // Advances the one-based location page and wraps after the last, so with 3 pages the
            // sequence is 1, 2, 3, 1.
            if (this.pageIndexLoc + 1 <= this.pageCountLoc)
            {
                this.pageIndexLoc += 1;
            }
            else
            {
                this.pageIndexLoc = 1;
            }
            // Rebuilding the panel replaces this arrow with a new one, so the pressed image does
            // not stay.
            this.LoadLoc(BasicsStaticInformationClass.businesslocList, this.pageIndexLoc - 1);
        }
        /// <summary>
        /// 营业场地Checked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadLoc_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // radLoc supplies the blid for every later table load. It is recorded even before any
            // group is selected.
            radLoc = sender as RadioButton;
            // The handler is also wired to TouchDown, where this assignment does the checking a
            // click would do.
            radLoc.IsChecked = true;
            // Tables need both a location and a group, so until radGroup is set this handler only
            // records the location.
            if (radGroup != null)
            {
                TableGroup group = radGroup.Tag as TableGroup;
                int blid = Convert.ToInt32(radLoc.Tag.ToString());
                // The table page is reset because the list filtered for the new location may have
                // fewer pages.
                this.pageIndexTable = 0;
                LoadTables(blid, pageIndexTable, group);
            }
        }
        /// <summary>
        /// 营业场地 预览按键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadLoc_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }
        /// <summary>
        /// 营业场地 获得焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadLoc_GotFocus(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Holds true while the selected group's EditTablesList differs from its TablesList. While
        /// true, it blocks checking another group, paging the groups and adding a group.
        /// </summary>
        private bool IsLockGroup = false;
        /// <summary>
        /// The checked location button, whose Tag supplies the blid filter for LoadTables.
        /// </summary>
        RadioButton radLoc;
        /// <summary>
        /// Kept sorted by GroupId in LoadData and LoadGroup, so Last() in ImgAdd_MouseDown is the
        /// group with the highest id.
        /// </summary>
        private List<TableGroup> listTableGroup = new List<TableGroup>();
        /// <summary>
        /// The location page index is one-based, while the group and table page indexes below are
        /// zero-based.
        /// </summary>
        int pageIndexLoc;
        int pageCountLoc;
        int pageIndexGroup;
        int pageCountGroup;
        int pageCountTable;
        int pageIndexTable;
        /// <summary>
        /// The status list shared by every view. The table handlers write each table's groupno back
        /// into it, so later LoadTables calls filter against the edits.
        /// </summary>
        private List<TableStatusReturnClass> tableStatusRequestCls;
        /// <summary>
        /// 加载并联桌群
        /// </summary>
        /// <param name="page_index"></param>
        private void LoadGroup(int page_index)
        {
            // Rebuilds the group panel for a zero-based page of four groups.
            grdGroup.Children.Clear();
            //将并联组号从小到大排序
            listTableGroup = listTableGroup.OrderBy(o => o.GroupId).ToList();
            RadioButton rad;
            TableGroup table;
            // An empty list falls to the else branch, which creates a first group so the panel is
            // never left without one.
            if (listTableGroup != null && listTableGroup.Count > 0)
            {
                int count = listTableGroup.Count;
                //大于4组才显示向右按扭
                if (count > 4)
                {
                    imgRightNext.Visibility = Visibility.Visible;
                }
                //并联组总共可分成多少页
                pageCountGroup = count % 4 == 0 ? count / 4 : count / 4 + 1;
                //并联组每页显示4组
                for (int i = 0; i < 4; i++)
                {
                    if (i + page_index * 4 >= count) { break; }
                    rad = new RadioButton();
                    // The label is the localized format string filled with GroupId and the group's
                    // table Count.
                    rad.Content = string.Format(Application.Current.TryFindResource("str_Joinedtable0group1").ToString(), listTableGroup[i + page_index * 4].GroupId, listTableGroup[i + page_index * 4].Count);
                    rad.Tag = listTableGroup[i + page_index * 4];
                    rad.Style = (Style)this.FindResource("rad_groupLine");
                    rad.Checked += this.RadGroup_Checked;
                    rad.TouchDown += this.RadGroup_Checked;
                    //全键盘 用起来
                    if (Public.isFullKeyboard)
                    {
                        rad.GotFocus += this.RadGroup_GotFocus;
                        rad.PreviewKeyDown += this.RadGroup_PreviewKeyDown;
                    }
                    Grid.SetColumn(rad, i);
                    grdGroup.Children.Add(rad);
                    // Checking raises RadGroup_Checked, which loads this group's tables. Groups
                    // are visited in ascending GroupId order and buttons sharing grdGroup are
                    // mutually exclusive, so the last selected group on the page ends up as
                    // radGroup.
                    if (listTableGroup[i + page_index * 4].Selected)
                    {
                        rad.IsChecked = true;


                    }
                }

            }
            else
            {
                // With no groups, group 1 is created with GroupType 1 and empty lists. GroupType 1
                // makes BtnOK_Click send request type 0.
                table = new TableGroup();
                table.Count = 0;
                table.GroupType = 1;
                table.GroupId = 1;
                table.IsNew = true;
                table.Selected = true;
                table.TablesList = new List<Tables>();
                table.EditTablesList = new List<Tables>();
                table.Selected = true;
                listTableGroup.Add(table);
                rad = new RadioButton();
                rad.Tag = table;
                rad.Style = (Style)this.FindResource("rad_groupLine");
                rad.Content = Application.Current.TryFindResource("str_JoinedtableGroup10").ToString();
                rad.Checked += this.RadGroup_Checked;
                rad.TouchDown += this.RadGroup_Checked;
                //全键盘 用起来
                if (Public.isFullKeyboard)
                {
                    rad.GotFocus += this.RadGroup_GotFocus;
                    rad.PreviewKeyDown += this.RadGroup_PreviewKeyDown;
                }
                // Checking it raises RadGroup_Checked, so the table panel loads for this new,
                // empty group.
                rad.IsChecked = true;
                Grid.SetColumn(rad, 0);
                grdGroup.Children.Add(rad);
            }

            rad = null;
            table = null;

        }
        /// <summary>
        /// 右箭头
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgRightNext_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // Paging is refused while IsLockGroup is set, with the same toast that
                // RadGroup_Checked and ImgAdd_MouseDown show.
                if (IsLockGroup)
                {
                    Toast.makeText(this.grdMain, Application.Current.TryFindResource("str_Onlyonejoinedtablegroupcanbeeditedperoperation").ToString()).show();
                    return;
                }

                // The index is zero-based and wraps, so with 3 pages it runs 0, 1, 2, 0.
                if (pageIndexGroup + 1 < pageCountGroup)
                {
                    pageIndexGroup += 1;
                }
                else
                {
                    pageIndexGroup = 0;
                }
                LoadGroup(pageIndexGroup);
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// 并联预览按键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadGroup_PreviewKeyDown(object sender, KeyEventArgs e)
        {

        }
        /// <summary>
        /// 并联获得焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadGroup_GotFocus(object sender, RoutedEventArgs e)
        {

        }
        RadioButton radGroup;

        /// <summary>
        /// 并联点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadGroup_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            RadioButton RBtn = sender as RadioButton;
            // While locked, only the current group button may be checked. Content is typed as
            // object, so != compares the two Content objects by reference. A refused button is
            // unchecked again and the previous one is re-checked.
            if (IsLockGroup && radGroup.Content != RBtn.Content)
            {
                Toast.makeText(grdMain, Application.Current.TryFindResource("str_Onlyonejoinedtablegroupcanbeeditedperoperation").ToString()).show();
                (sender as RadioButton).IsChecked = false;
                radGroup.IsChecked = true;
                return;
            }
            // From here on, ChkTable_Checked, ChkTable_Unchecked, ImgNextTable_MouseDown and
            // BtnOK_Click all act on the TableGroup held in this button's Tag.
            radGroup = sender as RadioButton;
            if (radLoc != null)
            {
                radGroup.IsChecked = true;
                int blid = Convert.ToInt32(radLoc.Tag.ToString());
                TableGroup group = radGroup.Tag as TableGroup;
                // Always loads table page 0 for the current location and this group.
                LoadTables(blid, 0, group);
            }
        }
        /// <summary>
        /// 加载桌台信息
        /// </summary>
        /// <param name="blid"></param>
        /// <param name="index"></param>
        /// <param name="group"></param>
        private void LoadTables(int blid, int index, TableGroup group)
        {
            try
            {
                List<TableStatusReturnClass> listNew = null;
                //桌台状态请求
                if (tableStatusRequestCls != null && tableStatusRequestCls.Count > 0)
                {
                    listNew = new List<TableStatusReturnClass>();
                    //将未开台的桌子清除不显示
                    foreach (var item in tableStatusRequestCls)
                    {
                        if (item.tablestatus != 0)
                        {
                            if (item.groupno == group.GroupId || item.groupno == 0)
                            {
                                if (blid == 0)
                                {
                                    // Each kept table is copied, so a handler that changes the
                                    // copy's groupno must also update the matching entry in
                                    // tableStatusRequestCls.
                                    TableStatusReturnClass table = new TableStatusReturnClass();
                                    table.tablestatus = item.tablestatus;
                                    table.tableno = item.tableno;
                                    table.tablename = item.tablename;
                                    table.tableid = item.tableid;
                                    table.member = item.member;
                                    table.blid = item.blid;
                                    table.groupno = item.groupno;
                                    table.printflag = item.printflag;
                                    listNew.Add(table);
                                }
                                else if (item.blid == blid)
                                {
                                    TableStatusReturnClass table = new TableStatusReturnClass();
                                    table.tablestatus = item.tablestatus;
                                    table.tableno = item.tableno;
                                    table.tablename = item.tablename;
                                    table.tableid = item.tableid;
                                    table.member = item.member;
                                    table.blid = item.blid;
                                    table.groupno = item.groupno;
                                    table.printflag = item.printflag;
                                    listNew.Add(table);
                                }
                            }
                        }
                    }
                    //加载桌台数据之前清除上一次操作的
                    grdTable.Children.Clear();
                    int count = listNew.Count;
                    // The grid has 4 rows by 5 columns, but the last cell is kept for the arrow,
                    // so a page holds 19 tables. For example, 25 tables give 2 pages, and page 1
                    // shows list indexes 19 to 24.
                    pageCountTable = count % 19 == 0 ? count / 19 : count / 19 + 1;

                    for (int i = 0; i < 4; i++)
                    {
                        for (int j = 0; j < 5; j++)
                        {
                            // Cell (i, j) shows list index i * 5 + j + index * 19. Cells past the
                            // end of the list stay empty.
                            if (i * 5 + j + index * 19 < count)
                            {
                                // Row 3, column 4 is the arrow's cell, so it is never filled with
                                // a table.
                                if (i == 3 && j == 4)
                                {
                                    break;
                                }
                                CheckBox chk = new CheckBox();
                                chk.Content = listNew[i * 5 + j + index * 19].tableno;
                                chk.Tag = listNew[i * 5 + j + index * 19].tableid;
                                // Uid records the table's position in the filtered list.
                                chk.Uid = (i * 5 + j + index * 19).ToString();
                                chk.Style = (Style)this.FindResource("chk_table");
                                chk.Checked += this.ChkTable_Checked;
                                chk.Unchecked += this.ChkTable_Unchecked;
                                chk.TouchDown += this.ChkTable_TouchDown;
                                // tablestatus 2 gets its own background colour, while other
                                // non-zero statuses keep the style's colour.
                                if (listNew[i * 5 + j + index * 19].tablestatus == 2)
                                {
                                    BrushConverter brushConverter = new BrushConverter();
                                    chk.Background = (Brush)brushConverter.ConvertFromString("#8D62D8");
                                }
                                // tablenames and tablenos are filled for the check box's
                                // DataContext. An unnamed table shows its number as the name and
                                // an empty number; a named table shows both.
                                if (listNew[i * 5 + j + index * 19].tablename == "" || listNew[i * 5 + j + index * 19].tablename == null)
                                {
                                    listNew[i * 5 + j + index * 19].tablenames = listNew[i * 5 + j + index * 19].tableno;
                                    listNew[i * 5 + j + index * 19].tablenos = "";
                                }
                                else
                                {
                                    listNew[i * 5 + j + index * 19].tablenames = listNew[i * 5 + j + index * 19].tablename;
                                    listNew[i * 5 + j + index * 19].tablenos = listNew[i * 5 + j + index * 19].tableno;
                                }
                                chk.DataContext = listNew[i * 5 + j + index * 19];
                                grdTable.Children.Add(chk);
                                Grid.SetColumn(chk, j);
                                Grid.SetRow(chk, i);
                                //绑定状态 绑定时不添加事件
                                if (group.EditTablesList.Find(t => t.tableno == listNew[i * 5 + j + index * 19].tableno) != null)
                                {
                                    chk.IsChecked = true;
                                }
                            }
                        }
                    }
                    // The next-page arrow is added only when there is more than one page, and
                    // always in row 3, column 4.
                    if (pageCountTable > 1)
                    {
                        Image imgNextTables = new Image();
                        Uri uri = new Uri(@"/PelvaVia.Catering.Images;component/nextrighttable.png", UriKind.Relative);
                        imgNextTables.Source = new BitmapImage(uri);
                        imgNextTables.MouseUp += this.ImgNextTable_MouseUp;
                        imgNextTables.MouseLeftButtonDown += this.ImgNextTable_MouseDown;
                        imgNextTables.TouchDown += this.ImgNextTable_MouseDown;
                        imgNextTables.Width = 105;
                        imgNextTables.Height = 83;
                        imgNextTables.HorizontalAlignment = HorizontalAlignment.Left;
                        imgNextTables.VerticalAlignment = VerticalAlignment.Top;
                        Grid.SetColumn(imgNextTables, 4);
                        Grid.SetRow(imgNextTables, 3);
                        grdTable.Children.Add(imgNextTables);
                    }
                }
                try
                {
                    TableStatusReturnClass table = new TableStatusReturnClass();
                    CheckBox chk = new CheckBox();
                    BrushConverter brushConverter = new BrushConverter();
                    Image imgNextTables = new Image();
                    Uri uri = null;
                    listNew = new List<TableStatusReturnClass>();
                }
                catch (Exception)
                {
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// 并联桌台 多点触摸
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChkTable_TouchDown(object sender, TouchEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                CheckBox chk = sender as CheckBox;
                if (chk != null)
                {
                    // IsChecked is flipped by hand for touch. The assignment itself raises Checked
                    // or Unchecked, and the direct call then runs the same handler again, with the
                    // same result because both handlers remove by tableno before changing
                    // anything.
                    if ((bool)chk.IsChecked)
                    {
                        chk.IsChecked = false;
                        ChkTable_Unchecked(chk, e);
                    }
                    else
                    {
                        chk.IsChecked = true;
                        ChkTable_Checked(chk, e);
                    }
                }


            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 桌台Unchecked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChkTable_Unchecked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            if (radGroup != null)
            {
                // Only acts when a group is selected. The table comes from the DataContext that
                // LoadTables set.
                CheckBox chk = sender as CheckBox;
                chk.IsChecked = false;
                TableStatusReturnClass table = chk.DataContext as TableStatusReturnClass;
                TableGroup group = radGroup.Tag as TableGroup;
                // Removes every entry with this tableno, then refreshes the group's count and its
                // button label.
                group.EditTablesList.RemoveAll(t => t.tableno == table.tableno);
                group.Count = group.EditTablesList.Count;
                radGroup.Content = string.Format(Application.Current.TryFindResource("str_Joinedtable0group1").ToString(), group.GroupId, group.Count);
                //如果不等于原来的桌子 则锁定换组
                IsLockGroup = group.EditTablesList.Count != group.TablesList.Count;
                // The lock starts from the count comparison, so an emptied list, which skips the
                // loop, stays locked if the original had tables. The loop locks on any edited
                // table missing from TablesList and unlocks only when the sets match. Example:
                // original {A, B}; unchecking B leaves {A}, and counts 1 and 2 differ, so the
                // group stays locked until B is checked again.
                foreach (var item in group.EditTablesList)
                {
                    if (!group.TablesList.Exists(o => o.tableno == item.tableno))
                    {
                        IsLockGroup = true;
                        break;
                    }
                    if (group.EditTablesList.Count != group.TablesList.Count)
                    {
                        IsLockGroup = true;
                        break;
                    }
                    IsLockGroup = false;
                }
                // Marks the table ungrouped in the shared list, so LoadTables offers it under any
                // group again.
                tableStatusRequestCls.Find(o => o.tableno == table.tableno).groupno = 0;
            }
        }
        /// <summary>
        /// 桌台Checked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChkTable_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            if (radGroup != null)
            {
                // Without a selected group, the check only changes the box and no group is edited.
                CheckBox chk = sender as CheckBox;
                chk.IsChecked = true;
                //桌子信息
                TableStatusReturnClass table = chk.DataContext as TableStatusReturnClass;
                //并联组信息
                TableGroup group = radGroup.Tag as TableGroup;
                //如果存在则移除 不存在不移除
                group.EditTablesList.RemoveAll(t => t.tableno == table.tableno);
                //添加到编辑 list表中 
                group.EditTablesList.Add(new Tables
                {
                    tableno = table.tableno,
                    tableid = table.tableid,
                    tablename = table.tablename,
                    blid = table.blid
                });
                //数量
                group.Count = group.EditTablesList.Count;
                // This updates only the copy held as DataContext; the shared list is updated at
                // the end of the handler.
                table.groupno = group.GroupId;
                //列表信息
                radGroup.Content = string.Format(Application.Current.TryFindResource("str_Joinedtable0group1").ToString(), group.GroupId, group.Count);
                // Adding a table means the loop runs at least once, so the group locks when any
                // edited table is new to it or the counts differ. Example: original {A, B} plus C
                // gives {A, B, C}, and C is not in TablesList, so the group locks. A new group
                // with an empty TablesList locks on its first checked table.
                IsLockGroup = false;
                foreach (var item in group.EditTablesList)
                {
                    if (!group.TablesList.Exists(o => o.tableno == item.tableno))
                    {
                        IsLockGroup = true;
                        break;
                    }
                    if (group.EditTablesList.Count != group.TablesList.Count)
                    {
                        IsLockGroup = true;
                        break;
                    }
                    IsLockGroup = false;
                }
                // Records the membership in the shared list, so the views of other groups hide
                // this table because its groupno matches neither their id nor 0.
                tableStatusRequestCls.Find(o => o.tableno == table.tableno).groupno = group.GroupId;
            }
        }
        /// <summary>
        /// 桌台下一页点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgNextTable_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            Uri uri = new Uri(@"/PelvaVia.Catering.Images;component/nextrighttable-on.png", UriKind.Relative);
            (sender as Image).Source = new BitmapImage(uri);
            try
            {
                // Paging needs both selections because LoadTables takes the location's blid and
                // the group.
                if (radGroup != null && radLoc != null)
                {
                    int blid = Convert.ToInt32(radLoc.Tag.ToString());
                    TableGroup group = radGroup.Tag as TableGroup;
                    // The index is zero-based and wraps, so with 2 pages it runs 0, 1, 0.
                    if (pageIndexTable + 1 < pageCountTable)
                    {
                        pageIndexTable += 1;
                    }
                    else
                    {
                        pageIndexTable = 0;
                    }
                    // LoadTables replaces this arrow with a fresh one, so the pressed image is not
                    // kept.
                    LoadTables(blid, pageIndexTable, group);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// 桌台下一页点击（取消）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgNextTable_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Restores the normal arrow image that LoadTables set.
            Uri uri = new Uri(@"/PelvaVia.Catering.Images;component/nextrighttable.png", UriKind.Relative);
            (sender as Image).Source = new BitmapImage(uri);
        }
        /// <summary>
        /// 加载数据
        /// </summary>
        public void LoadData()
        {
            //桌台状态请求
            if (tableStatusRequestCls != null && tableStatusRequestCls.Count <= 0)
            {
                // Fetches again only when the list came back empty; a null list from GetTable is
                // not retried.
                tableStatusRequestCls = this.GetTable();
            }
            if (tableStatusRequestCls != null && tableStatusRequestCls.Count > 0)
            {
                // Tables with a non-zero groupno are collected into groups, and tables sharing a
                // groupno land in one TableGroup.
                foreach (var item in tableStatusRequestCls)
                {
                    if (item.groupno != 0)
                    {
                        bool isExist = false;
                        foreach (var items in listTableGroup)
                        {
                            if (items.GroupId == item.groupno)
                            {
                                isExist = true;

                                // TablesList and EditTablesList get separate Tables objects for
                                // the same table, so editing EditTablesList leaves the original
                                // membership intact for the lock comparison.
                                items.EditTablesList.Add(new Tables
                                {
                                    tableid = item.tableid,
                                    tableno = item.tableno,
                                    tablename = item.tablename,
                                    blid = item.blid
                                });
                                items.TablesList.Add(new Tables
                                {
                                    tableid = item.tableid,
                                    tableno = item.tableno,
                                    tablename = item.tablename,
                                    blid = item.blid
                                });
                                items.Count = items.EditTablesList.Count;
                                break;
                            }
                        }
                        if (!isExist)
                        {
                            List<Tables> groupTables = new List<Tables>();
                            groupTables.Add(new Tables
                            {
                                tableid = item.tableid,
                                tableno = item.tableno,
                                tablename = item.tablename,
                                blid = item.blid
                            });
                            List<Tables> editTables = new List<Tables>();
                            editTables.Add(new Tables
                            {
                                tableid = item.tableid,
                                tableno = item.tableno,
                                tablename = item.tablename,
                                blid = item.blid
                            });
                            // Groups built here do not assign GroupType, unlike the groups created
                            // in LoadGroup and ImgAdd_MouseDown. Those set it to 1, which makes
                            // BtnOK_Click send request type 0.
                            listTableGroup.Add(new TableGroup { GroupId = item.groupno, TablesList = groupTables, EditTablesList = editTables, Count = editTables.Count });
                        }
                    }
                }
                if (listTableGroup.Count() > 0)
                {
                    listTableGroup = listTableGroup.OrderBy(o => o.GroupId).ToList();
                    // The first group by GroupId is marked Selected, so LoadGroup checks it and
                    // loads its tables. If no table is grouped, the list stays empty and LoadGroup
                    // creates group 1.
                    listTableGroup[0].Selected = true;
                }
                pageIndexGroup = 0;
                LoadGroup(pageIndexGroup);
            }
        }
        /// <summary>
        /// 获取桌台状态
        /// </summary> 
        private List<TableStatusReturnClass> GetTable()
        {
            try
            {
                // Requests table status for this computer's local IPv4 address with type "LT". Any
                // exception yields null, which makes LoadData skip building groups.
                ShareTableStatusRequest req = new ShareTableStatusRequest();
                req.computerip = Public.LocalIpV4HostIP;
                req.type = "LT";
                TableService newTableService = new TableService();
                return newTableService.GetTableStatus<TableStatusReturnClass>(req, true);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 联台
        /// </summary>
        /// <param name="req"></param>
        /// <param name="code"></param>
        /// <param name="msg"></param>
        private void JoinTable(JoinTableRequests req, out string code, out string msg)
        {
            try
            {
                TableService newTableService = new TableService();
                var result = newTableService.JoinTable(req, true);
                // A null result leaves both code and msg null, which BtnOK_Click treats as a
                // failure because code is not "0".
                msg = result?.msg;
                code = result?.code;
            }
            catch (Exception ex)
            {
                this.WriteLog(Application.Current.TryFindResource("str_Jointerror").ToString() + ex.StackTrace + ex.InnerException + ex.Message);
                // After logging, code gets a value other than "0", so BtnOK_Click shows the
                // localized failure text as a toast.
                code = "1111";
                msg = Application.Current.TryFindResource("str_Jointfailure").ToString();
            }
        }
        /// <summary>
        /// 确认
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // The list is empty only when no groups were loaded, for example after GetTable
                // returned null, or after Window_Unloaded. Otherwise LoadGroup has added at least
                // one group.
                if (listTableGroup != null && listTableGroup.Count > 0)
                {
                    // Uses the selected group. If radGroup is null, the resulting exception is
                    // caught and logged below.
                    TableGroup group = radGroup.Tag as TableGroup;
                    JoinTableRequests jreq = new JoinTableRequests();
                    jreq.epno = Public.LoginNo;
                    //类型有餐牌的时候传1 新增的时候传0 (group.TablesList.Count == 0)
                    if (group.GroupType == 1)
                    {
                        // GroupType 1 marks groups created in this window and sends type 0; every
                        // other group sends type 1.
                        jreq.type = 0;
                    }
                    else
                    {
                        jreq.type = 1;
                    }
                    jreq.groupno = group.GroupId;
                    // jointableidlist receives each edited table's tableno. A group emptied by
                    // unchecking is sent as an empty list.
                    jreq.jointableidlist = new List<string>();
                    foreach (Tables item in group.EditTablesList)
                    {
                        jreq.jointableidlist.Add(item.tableno);
                    }
                    string code;
                    string msg;
                    JoinTable(jreq, out code, out msg);
                    // Code "0" means success: the server message is shown in a modal MsgBox, and
                    // the window closes when ShowDialog returns true. Any other code shows msg as
                    // a toast and keeps the window open.
                    if (code != "0")
                    {
                        Toast.makeText(grdMain, msg).show();
                    }
                    else
                    {
                        var confirm = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK) { Owner = this, ShowInTaskbar = false };
                        if ((bool)confirm.ShowDialog())
                        {
                            this.Close();
                        }
                    }
                }
                else
                {
                    Toast.makeText(grdMain, Application.Current.TryFindResource("str_Atleasttwomultitables").ToString()).show();
                    return;
                }

            }
            catch (Exception ex)
            {
                // Errors are logged with the handler name, and the window stays open.
                this.WriteLog("BtnOK_Click" + ex.StackTrace + ex.InnerException + ex.Message);
            }
        }
        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            this.Close();
        }
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgAdd_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // A new group cannot be started while the current group has unsaved edits.
                if (IsLockGroup)
                {
                    Toast.makeText(this.grdMain, Application.Current.TryFindResource("str_Onlyonejoinedtablegroupcanbeeditedperoperation").ToString()).show();
                    return;
                }
                if (listTableGroup.Count > 0)
                {
                    // The list is sorted by GroupId, so the new id is one above the highest: for
                    // example, groups 1, 2 and 5 give 6.
                    int groupid = listTableGroup.Last().GroupId + 1;
                    TableGroup table = new TableGroup();
                    table.GroupId = groupid;
                    table.GroupType = 1;
                    // Selected makes LoadGroup check the new button, which becomes radGroup if it
                    // is the last selected group on the page shown.
                    table.Selected = true;
                    table.IsNew = true;
                    table.Count = 0;
                    table.TablesList = new List<Tables>();
                    table.EditTablesList = new List<Tables>();
                    listTableGroup.Add(table);

                }
                //如果超过一页则跳页
                if (grdGroup.Children.Count > 3)
                {
                    pageIndexGroup += 1;
                }
                LoadGroup(pageIndexGroup);
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// 记录日志
        /// </summary>
        /// <param name="content">内容</param>
        private void WriteLog(string content)
        {
            // Every log entry goes through Api.WriteLog, with the localized text under
            // str_Jointtable as its first argument.
            Api.WriteLog(Application.Current.TryFindResource("str_Jointtable").ToString(), content);
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Drops the dynamic buttons, the status list, the groups and both selected-button
                // references; any error raised while clearing is ignored.
                grdLoc.Children.Clear();
                grdGroup.Children.Clear();
                grdTable.Children.Clear();
                // Empty lists rather than null keep the later Count checks in LoadData,
                // BtnOK_Click and ImgAdd_MouseDown from throwing.
                tableStatusRequestCls = new List<TableStatusReturnClass>();
                listTableGroup = new List<TableGroup>();
                radLoc = null;
                radGroup = null;
            }
            catch (Exception)
            {
            }
        }
    }
}
