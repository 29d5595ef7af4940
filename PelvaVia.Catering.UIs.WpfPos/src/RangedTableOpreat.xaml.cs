/*
 * Shows a table's bills three at a time as clickable RangeTableCtr controls and reports the chosen
 * table to whoever handles SelectChange. The constructor that takes a table number fetches the
 * bills once into tableBills. Every arrow click or arrow key then redraws a page from that list
 * through LoadDishes, using page_CurrentIndex and page_count. Picking a bill builds a DeskClass
 * from the bill plus the matching entry in the static table list, raises SelectChange with the
 * control's operation type and closes the window. When Public.choosepayment is nonzero, a summary
 * grid opens a second window listing all of the table's ordered items.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Service.Operate;
using PelvaVia.Catering.UIs.WpfPos._AppCode.Dishes;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.dishes;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace PelvaVia.Catering.UIs.WpfPos
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    /// RangedTableOpreat.xaml 的交互逻辑
    /// </summary>
    public partial class RangedTableOpreat : Window
    {
        /// <summary>
        /// Handlers receive the chosen desk, whether a choice was made and an operation type;
        /// closing without a choice passes null, false and 0.
        /// </summary>
        public delegate void Selected(DeskClass deskcls, bool is_selected, int opreatType);
        /// <summary>
        /// Raised directly by the close, OK and bill-pick paths, so a handler has to be attached
        /// before any of them runs.
        /// </summary>
        public event Selected SelectChange;

        /// <summary>
        /// Loads no bills and hooks no keys, so tableBills stays empty and the window shows nothing
        /// until LoadDishes is called.
        /// </summary>
        public RangedTableOpreat()
        {
            InitializeComponent();
            this.ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;

        }

        private string tableno;
        private DeskClass descClass;

        public RangedTableOpreat(string tableNo)
        {
            InitializeComponent();
            this.ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            // Kept for the summary label and the summary request in AllDetailCourse_Click.
            tableno = tableNo;
            // A choosepayment of zero hides the summary area entirely.
            if (Public.choosepayment == 0)
            {
                grdAllDetail.Visibility = Visibility.Collapsed;
            }
            else
            {
                grdAllDetail.Visibility = Visibility.Visible;
                // The resource string is used as a format pattern, with the table number filling
                // its {0} slot.
                lblContent.Content = string.Format(Application.Current.TryFindResource("str_Clicktoview0alltableorderitemssummary").ToString(), tableno);
            }
            // Bills are fetched once here; paging only re-slices this list and never queries
            // again.
            tableBills = new DishesQueryViewService().GetDishes(tableno);
            LoadDishes(tableBills, 0);
            this.PreviewKeyDown += new KeyEventHandler(RangedTableOpreat_PreviewKeyDown);
        }

        /// <summary>
        /// Keys are routed to the mouse handlers with null arguments, which is why those handlers
        /// check e for null before setting Handled.
        /// </summary>
        private void RangedTableOpreat_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Right)
                Img_right_MouseDown(null, null);
            else if (e.Key == Key.Left)
                img_left_MouseDown(null, null);
            else if (e.Key == Key.Escape)
                ImgClose_MouseDown(null, null);
            return;

        }


        private void Img_right_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            // Advances only while a next page exists, so with 7 bills (page_count 3) the index
            // stops at 2; the page is redrawn even when it does not move.
            if (page_CurrentIndex + 1 < page_count)
                page_CurrentIndex++;

            LoadDishes(tableBills, page_CurrentIndex);
        }

        private void img_left_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            // Moves back one page but never below zero: from 2 it goes to 1, and from 1 the test 0
            // > 0 fails, so it is set to 0.
            if (page_CurrentIndex - 1 > 0)
                page_CurrentIndex--;
            else
                page_CurrentIndex = 0;
            LoadDishes(tableBills, page_CurrentIndex);
        }

        private void ImgClose_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            SelectChange(null, false, 0);
            this.Close();
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            // descClass is only set in RangeTableCtr_SelectChange, so with no pick this closes
            // without raising the event.
            if (descClass != null)
            {
                SelectChange(descClass, true, 0);
            }
            this.Close();
        }

        /// <summary>
        /// 打开点菜
        /// </summary>
        /// <param name="deskCls"></param>
        private bool OpenDisheWindow(DeskClass deskCls)
        {
            try
            {
                // An errType of 1 from the DishesWindow constructor makes this close the window
                // unseen and return false; any exception also yields false.
                Int32 errType = 0;
                DishesWindow dishes = new DishesWindow(deskCls, out errType, 0);
                dishes.IsEnabled = false;
                dishes.Owner = this.Owner;
                dishes.ShowInTaskbar = false;
                if (errType == 1)
                {
                    dishes.Close();
                    return false;
                }
                else
                {
                    // A null dialog result would throw when .Value is read, and the catch turns
                    // that into false.
                    return dishes.ShowDialog().Value;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        private List<Dishess> tableBills = new List<Dishess>();

        public void LoadDishes(List<Dishess> bills, int page_index)
        {
            try
            {
                // The grid is cleared first, so an empty or all-unbilled list leaves a blank grid;
                // in that case arrows and page_count keep their previous values.
                this.grd_controls.Children.Clear();
                // Only bills with a non-empty billno are paged, so page numbers count filtered
                // bills rather than tableBills.
                List<Dishess> list_orderOne = new List<Dishess>();
                if (bills != null && bills.Count > 0)
                {
                    foreach (var item in bills)
                    {
                        if (item.billno != null && item.billno != "")
                            list_orderOne.Add(item);
                    }
                }
                int orderOne_count = list_orderOne.Count;
                if (list_orderOne != null && orderOne_count > 0)
                {
                    #region 根据是否有更多判断方向按钮亮暗

                    if (orderOne_count <= 3)
                    {
                        this.img_left.Visibility = Visibility.Hidden;
                        this.img_right.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        this.img_left.Visibility = Visibility.Visible;
                        this.img_right.Visibility = Visibility.Visible;
                    }

                    #endregion

                    #region  算出总页码
                    // Ceiling division by three: 7 bills give 7 / 3 = 2 plus 1 for the remainder,
                    // so 3 pages.
                    page_count = orderOne_count % 3 == 0 ? orderOne_count / 3 : orderOne_count / 3 + 1;
                    #endregion

                    #region
                    // j advances only when a control is placed, so a short last page fills columns
                    // from the left.
                    int j = 0;
                    //获取当前所要显示的桌面信息
                    for (int i = 0; i < 3; i++)
                    {
                        // Slot i of page p maps to index p*3+i: with 7 bills, page 1 shows indices
                        // 3 to 5 and page 2 shows only index 6.
                        if (page_index * 3 + i < orderOne_count && !string.IsNullOrEmpty(list_orderOne[page_index * 3 + i].billno))
                        {
                            RangeTableCtr rang_Table = new RangeTableCtr(list_orderOne[page_index * 3 + i]);
                            rang_Table.SelectChange += this.RangeTableCtr_SelectChange;
                            this.grd_controls.Children.Add(rang_Table);
                            Grid.SetColumn(rang_Table, j);
                            j++;
                        }
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                // Load errors are only logged, leaving whatever was already added to the grid.
                WriteLog(Application.Current.TryFindResource("str_Tableloadingfailed").ToString() + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 进入选中桌面的操作区
        /// </summary>
        private void RangeTableCtr_SelectChange(Dishess dishe, int opreatType)
        {
            // Fee, minimum, value and share settings come from the static table entry, while
            // identity, member count, status and unbilled count come from the bill itself.
            Tables table = FindTable(dishe.tableno);
            DeskClass desk = new DeskClass();
            desk.tableid = dishe.tableid;
            desk.strTableNo = dishe.tableno;
            desk.strTableName = dishe.tablename;
            desk.teaname = table.teaname;
            desk.dTea = table.tea;
            desk.servicename = table.servicename;
            desk.dQuotaService = table.quotaservice;
            desk.dMinimum = table.minimum;
            desk.value1 = table.value1;
            desk.value2 = table.value2;
            desk.value3 = table.value3;
            desk.blid = table.blid;
            desk.contain = table.contain;
            desk.iPerNo = dishe.member;
            desk.TStatus = dishe.tablestatus;
            desk.shareflag = table.shareflag;
            desk.nobillcount = dishe.nobillcount;
            this.descClass = desk;
            if (this.descClass != null)
            {
                SelectChange(this.descClass, true, opreatType);
            }
            this.Close();
        }

        public Tables FindTable(string tableno)
        {
            try
            {
                tables = new Tables();
                // Everything from the first '-' on is cut before matching, so "A12-1" is looked up
                // as "A12".
                int ind = tableno.IndexOf('-');
                if (ind >= 0)
                {
                    tableno = tableno.Remove(ind);
                }
                // Only the first group in tableList is searched; with no match an empty Tables is
                // returned, and on an exception null is returned.
                foreach (Tables ta in BasicsStaticInformationClass.tableList[0].list)
                {
                    if (ta.tableno == tableno)
                    {
                        tables = ta;
                        break;
                    }
                }

                return tables;
            }
            catch (Exception e)
            {
                WriteLog(Application.Current.TryFindResource("str_Tablesearchfailed").ToString() + e.Message + e.StackTrace);
                return null;
            }

        }


        /// <summary>
        /// Holds the last FindTable result, which is overwritten on every lookup.
        /// </summary>
        private Tables tables = new Tables();

        private void WriteLog(string content)
        {
            // Every entry is logged under this window's title taken from resources.
            Api.WriteLog(Application.Current.TryFindResource("str_Selecttheoperatingtableinterface").ToString(), content);
        }

        private int page_count;
        /// <summary>
        /// Starts at 0 and is changed only by the arrow handlers; page_count is recomputed on each
        /// LoadDishes call.
        /// </summary>
        private int page_CurrentIndex;
        /// <summary>
        /// 查看全部已点菜
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AllDetailCourse_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            // The list is reset first, so a failed request still opens the window, with no items.
            tableMenuList = new List<getMenuByTableMenuListItem>();
            var requestClass = new PelvaVia.Catering.Models.Requests.printDishesSummaryClass
            {
                tableno = tableno,
                computerIp = Public.LocalIpV4HostIP,
                epno = Public.LoginNo,
                isPrint=0 
            };
            var errMsg = "";
            var req = new OperateService().GetPrintDishesSummaryService(requestClass, true);
            if (req != null)
            {
                var _msg = req.msg;
                // errMsg stays empty when the service returns null, so only a response code of "0"
                // copies the list.
                errMsg = req.code;
            }
            if (errMsg == "0")
            {
                tableMenuList = req.list;
            }

            // Opened modally and owned by this window, so this window waits until the summary is
            // closed.
            RangedTableAllOperat rangedTableAllOperat = new RangedTableAllOperat(tableMenuList, tableno)
            {
                Owner = this,
                Background = { Opacity = 0.1 },
                ShowInTaskbar = false
            };
            rangedTableAllOperat.ShowDialog();
        }
        private List<getMenuByTableMenuListItem> tableMenuList = new List<getMenuByTableMenuListItem>();
    }
}
