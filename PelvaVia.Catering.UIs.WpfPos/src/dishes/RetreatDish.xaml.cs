/*
 * Runs a modal window that lets the operator return dishes already ordered on one table, either
 * chosen items or the whole order. The three-argument constructor loads the table's order rows
 * into cousreList, may first refresh setRequestsClass.tableInfoList from DishesQueryService, nets
 * out earlier return rows, and shows one BackDishesControl per dish in WPRetreatDishes. Typing in
 * txtbNamem keeps only the ticked controls and lists the other dishes in gdAlreadyOrder, where a
 * click adds one back. The confirm handler checks the ticked controls, builds one
 * backDishesRequestsClass with package children and buy-and-gift adjustments, asks for a privilege
 * or an authorizing user when needed, and sends it all in one dishhandleClass through
 * DishesOperateService.GetDishHandle. The steps share setRequestsClass.tableInfoList[0],
 * allRetreatflag, AuthorizationFlag with AuthorizationReturnsCls, and the paging fields pageNum,
 * pageCount and OffsetHeightForDishe.
 */
using SimpleReminder = PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.DishesModel;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Service.Dishes;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder.Order;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Service.Payment;

namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    /// RetreatDish.xaml 的交互逻辑
    /// </summary>
    public partial class RetreatDish : Window
    {
        /// <summary> 菜名首字母查询菜品容器的行数 </summary>
        private int dishesListWRow = 0;
        /// <summary> 搜索菜品名控件 </summary>
        searchDishesControl ctrSearchDishes = null;
        /// <summary>
        /// Set by Authorizations when the authorization dialog succeeds; its accreditNo is read as
        /// the granting user wherever AuthorizationFlag is 1.
        /// </summary>
        private AuthorizationRequestsClass AuthorizationReturnsCls = null;//全场授权类
        /// <summary>
        /// Built fresh on every confirm attempt and passed whole to GetDishHandle; it carries the
        /// return request, a null transfer request and the list of free-dish changes.
        /// </summary>
        private dishhandleClass dishhandleCls = null;//菜品处理接口类
        /// <summary> 搜索菜品信息 </summary>
        private ButtonconSearchDishesClass btnSearchDishes = null;
        /// <summary> 全单退菜标志（1：全单退菜 0：单品退菜） </summary>
        int allRetreatflag = 0;
        /// <summary> 指定查询菜名首字母的菜品信息 </summary>
        List<getMenuByTableMenuListItem> searchAlreadyOrderlist = new List<getMenuByTableMenuListItem>();
        /// <summary> 退菜菜品信息全集 </summary>
        List<getMenuByTableMenuListItem> cousreList = new List<getMenuByTableMenuListItem>();
        /// <summary> 退菜实体类 </summary>
        private BackDishesClass backDishesClass = null;
        /// <summary> 退菜用户控件 </summary>
        private BackDishesControl BackDishesCtl = null;
        /// <summary> 桌台号 </summary>
        string tableNo = "";
        /// <summary> 桌台名称 </summary>
        string tableName = "";
        /// <summary> 编码 </summary>
        string resvOrder = "";

        /// <summary> 菜单页数 </summary>
        int pageNum = 1;
        /// <summary> 记录退菜权限是否验证（0：不验证，1：验证）</summary>
        int AuthorizationFlag = 0;
        /// <summary>
        /// 构造方法
        /// </summary>
        public RetreatDish()
        {
            // This constructor only sizes the window; it loads no order data, so the lists and the
            // keyboard popup stay empty and null.
            InitializeComponent();
            this.ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
        }
        /// <summary>
        /// 构造方法
        /// </summary>
        public RetreatDish(string tableno, string tablename, string resv_order)
        {
            // The window is fixed-size and as wide as the primary screen, the same as the
            // parameterless constructor.
            InitializeComponent();
            this.ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            tableNo = tableno;//用来判断部分退，全部退
            tableName = tablename;
            resvOrder = resv_order;
            // Order matters: GetCourseList may replace setRequestsClass.tableInfoList and then
            // fills cousreList, and allAlreadyOrderlist builds controls from cousreList, so
            // swapping these two calls would show an empty list.
            GetCourseList();//展示数据源
            allAlreadyOrderlist();
            // The search result panel stays hidden until GetChange finds matches for the search
            // text.
            gdOrderSV.Visibility = Visibility.Hidden;
            // The keyboard popup exists only in numeric-keyboard mode; with a full keyboard
            // popupKeyboards stays null, which TextBox_PreviewMouseUp checks before opening it.
            if (!Public.isFullKeyboard)
                CreateKeyboards(txtbNamem);//初始化数字键盘
        }

        #region 全局声明
        /// <summary> 弹出菜单键盘 </summary>
        private Popup popupKeyboards = null;
        /// <summary>
        /// 获得焦点的文本框
        /// </summary>
        private TextBox focusedTextBox = null;
        #endregion

        /// <summary>
        /// 菜品搜索内容改变事件
        /// </summary>
        private void txtbNamem_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Every edit of the search text rebuilds both the return list and the search results
            // from scratch through GetChange.
            GetChange();
        }

        /// <summary>
        /// 更新内容
        /// </summary>
        private void GetChange()
        {
            // When the named result panel is not yet assigned the method does nothing, so an early
            // TextChanged event cannot reach the rest of this code.
            if (gdOrderSV != null)
            {
                if (gdOrderSV.Visibility == Visibility.Hidden)
                {
                    gdOrderSV.Visibility = Visibility.Visible;
                }
                // The billdetailedid values of the ticked controls serve two purposes below:
                // ticked controls are kept in the return list and their dishes are left out of the
                // search results.
                var getCourseno = GetCheckCourse();
                List<string> listcoureno = new List<string>();
                if (getCourseno.Count > 0)
                {
                    listcoureno = getCourseno.Select(c => c.billdetailedid).Distinct().ToList();
                }
                // With an empty return list the removal and paging steps are skipped, and the
                // pager keeps whatever state it had.
                if (this.WPRetreatDishes.Children.Count > 0)
                {
                    // The loop runs from the last child to the first because it removes children
                    // while indexing; going forward would skip the child that slides into a
                    // removed slot.
                    for (int i = this.WPRetreatDishes.Children.Count; i > 0; i--)
                    {
                        BackDishesControl ctl = this.WPRetreatDishes.Children[i - 1] as BackDishesControl;

                        // The return-reason combo box is bound again to
                        // BasicsStaticInformationClass.BackRemarkList and shows the dnname
                        // property of each entry.
                        ComboBox cboumak = ctl.FindName("cbo_useep") as ComboBox;
                        if (cboumak != null)
                        {
                            cboumak.ItemsSource = BasicsStaticInformationClass.BackRemarkList;
                            cboumak.DisplayMemberPath = "dnname";//设置ComboBox的显示属性
                        }
                        // Unticked controls and controls whose dish count is negative are removed.
                        // Example: five controls with two ticked leave two controls behind.
                        if (listcoureno.Contains(ctl.backDishesClass.billdetailedid) == false || ctl.backDishesClass.dishesCount < 0)
                        {
                            this.WPRetreatDishes.Children.Remove(ctl);
                        }
                    }
                    // When at least one control remains the pager is reset to page one and
                    // recomputed; otherwise the pager border is collapsed.
                    if (this.WPRetreatDishes.Children.Count > 0)
                    {//退菜页数默认第一页
                        pageNum = 1;
                        // pageCount is the number of controls divided by six, rounded up, and the
                        // panel gets 240 units of height per page. Example: 7 controls give 7 / 6
                        // + 1 = 2 pages and a height of 480.
                        pageCount = (this.WPRetreatDishes.Children.Count) % 6 == 0 ? (this.WPRetreatDishes.Children.Count) / 6 : (this.WPRetreatDishes.Children.Count) / 6 + 1;
                        lblPage.Content = string.Format("{0}/{1}", pageNum, pageCount);
                        this.WPRetreatDishes.Height = pageCount * 240;

                        bd_page.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        bd_page.Visibility = Visibility.Collapsed;
                    }
                }
                // Old search results are cleared before the filtered list is rebuilt below.
                this.gdAlreadyOrder.Children.Clear();
                // A blank or all-space search text lists all unticked dishes that still have a
                // count; otherwise the trimmed text is matched.
                if (this.txtbNamem.Text.ToString().Trim() != "")
                {
                    string orgno = this.txtbNamem.Text.ToString().Trim();//菜名首字母
                    // A dish matches when its dish number contains the typed text as entered, or
                    // its mnemonic contains the text in upper case and its count is positive;
                    // ticked dishes are excluded either way. Example: typing "gb" matches a
                    // mnemonic "GBJD".
                    searchAlreadyOrderlist = cousreList.Where(o => listcoureno.Contains(o.billdetailedid) == false && (o.dishesno.Contains(orgno) || (o.mnemonic.Contains(orgno.ToUpper()) && o.count > 0))).ToList<getMenuByTableMenuListItem>();
                }
                else
                {
                    // Without search text the list holds every dish in cousreList that is not
                    // ticked and has a positive count.
                    searchAlreadyOrderlist = cousreList.Where(o => listcoureno.Contains(o.billdetailedid) == false && (o.count > 0)).ToList<getMenuByTableMenuListItem>();
                }

                // With no matches the result panel is hidden again and no rows are added.
                if (searchAlreadyOrderlist.Count == 0)
                {
                    gdOrderSV.Visibility = Visibility.Hidden;
                    return;
                }

                // SearchAlreadyOrderlist reads the searchAlreadyOrderlist field filled just above,
                // so it must run after the filter.
                SearchAlreadyOrderlist();
            }
        }


        /// <summary>
        /// 退菜查询菜品动态布局
        /// </summary>
        private void SearchAlreadyOrderlist()
        {
            // The row index restarts at zero, and the if/else below moves it to 0, 1, 2 and so on,
            // one grid row per result.
            dishesListWRow = 0;
            for (int i = 0; i < searchAlreadyOrderlist.Count; i++)
            {
                // A new RowDefinition is added to the grid for every result so that Grid.SetRow
                // has a row to place the control in.
                this.gdAlreadyOrder.RowDefinitions.Add(new RowDefinition());
                btnSearchDishes = new ButtonconSearchDishesClass();
                btnSearchDishes.givenoauthorize = searchAlreadyOrderlist[i].givenoauthorize;
                btnSearchDishes.returnnoauthorize = searchAlreadyOrderlist[i].returnnoauthorize;
                btnSearchDishes.SearchDishesId = searchAlreadyOrderlist[i].dishesid;
                btnSearchDishes.SearchDishesname = searchAlreadyOrderlist[i].dishesname;
                btnSearchDishes.SearchDishesNo = searchAlreadyOrderlist[i].dishesno;
                btnSearchDishes.SearchDishesUnit = searchAlreadyOrderlist[i].dnname;
                btnSearchDishes.billdetailedid = searchAlreadyOrderlist[i].billdetailedid;
                btnSearchDishes.isnoweighing = searchAlreadyOrderlist[i].isnoweighing;
                btnSearchDishes.SearchDishesCount = searchAlreadyOrderlist[i].count;
                btnSearchDishes.SearchDishesCountCz = searchAlreadyOrderlist[i].czcount;
                btnSearchDishes.packageflag = searchAlreadyOrderlist[i].packageflag;
                btnSearchDishes.packageitemid = searchAlreadyOrderlist[i].packageitemid;
                btnSearchDishes.toppings = searchAlreadyOrderlist[i].toppings;

                // The flag is set when some order row on the table has this row's billdetailedid
                // as its packageitemid and packagezfflag equal to 2; it is passed on to the return
                // control.
                if (setRequestsClass.tableInfoList[0].orderDishesList.Where(co => co.packageitemid == searchAlreadyOrderlist[i].billdetailedid && co.packagezfflag == 2).Count() > 0)
                {
                    btnSearchDishes.AlreadydishesFuFlag = true;
                }
                else
                {
                    btnSearchDishes.AlreadydishesFuFlag = false;
                }
                // The same ButtonconSearchDishesClass goes to the constructor and to buttonsdc,
                // and the click handler reads the dish data back from buttonsdc.
                ctrSearchDishes = new searchDishesControl(btnSearchDishes);
                ctrSearchDishes.buttonsdc = btnSearchDishes;
                Grid.SetRow(ctrSearchDishes, dishesListWRow);
                // Mouse and touch presses share one handler; its RoutedEventArgs parameter fits
                // both event types.
                ctrSearchDishes.MouseLeftButtonDown += ctrSearchDishes_MouseLeftButtonDown;
                ctrSearchDishes.TouchDown += ctrSearchDishes_MouseLeftButtonDown;
                if (dishesListWRow == 0)
                {
                    dishesListWRow = 1;
                }
                else
                {
                    dishesListWRow++;
                }
                this.gdAlreadyOrder.Children.Add(ctrSearchDishes);
            }

            // The result list is scrolled to its bottom after all rows are added.
            gdOrderSV.ScrollToBottom();//滚动到底部
        }

        /// <summary>
        /// 点击菜品加入已点菜品列表
        /// </summary>
        void ctrSearchDishes_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            // A null event argument is allowed, so the handler can also be called directly from
            // code.
            if (e != null)
            {
                e.Handled = true;
            }
            // The sender must be a searchDishesControl; the buttonsdc data it carries is copied
            // field by field into a new BackDishesClass.
            searchDishesControl cdc = sender as searchDishesControl;

            // spellfooddetailedid is not copied on this path, unlike allAlreadyOrderlist, so
            // controls added from search results keep its default value, which the list condition
            // in queding_Click checks.
            BackDishesClass sdc = new BackDishesClass();
            sdc.givenoauthorize = cdc.buttonsdc.givenoauthorize;
            sdc.returnnoauthorize = cdc.buttonsdc.returnnoauthorize;
            sdc.dishesNo = cdc.buttonsdc.SearchDishesNo;
            sdc.dishesName = cdc.buttonsdc.SearchDishesname;
            sdc.dishesUnit = cdc.buttonsdc.SearchDishesUnit;
            sdc.dishesCount = cdc.buttonsdc.SearchDishesCount;
            sdc.dishesCountCz = cdc.buttonsdc.SearchDishesCountCz;
            sdc.dishesId = cdc.buttonsdc.SearchDishesId;
            sdc.billdetailedid = cdc.buttonsdc.billdetailedid;
            sdc.isnoweighing = cdc.buttonsdc.isnoweighing;
            sdc.packageflag = cdc.buttonsdc.packageflag;
            sdc.AlreadydishesFuFlag = cdc.buttonsdc.AlreadydishesFuFlag;
            sdc.packageitemid = cdc.buttonsdc.packageitemid;
            sdc.toppings = cdc.buttonsdc.toppings;

            // The new control reports tick changes to BackDishesCtl_OnHaveReceData, which shows or
            // hides the whole-order button.
            BackDishesControl search = new BackDishesControl(sdc);
            search.OnHaveReceData += new BackDishesControl.OnHaveReceDataDelegate(BackDishesCtl_OnHaveReceData);//点击退菜数量
            search.backDishesClass = sdc;
            ComboBox cboumak = search.FindName("cbo_useep") as ComboBox;
            if (cboumak != null)
            {
                cboumak.ItemsSource = BasicsStaticInformationClass.BackRemarkList;
                cboumak.DisplayMemberPath = "dnname";//设置ComboBox的显示属性
            }
            // The control is appended after the controls already kept, and the pager returns to
            // page one with pageCount computed as in GetChange.
            this.WPRetreatDishes.Children.Add(search);
            //退菜页数默认第一页
            pageNum = 1;
            pageCount = (this.WPRetreatDishes.Children.Count) % 6 == 0 ? (this.WPRetreatDishes.Children.Count) / 6 : (this.WPRetreatDishes.Children.Count) / 6 + 1;
            lblPage.Content = string.Format("{0}/{1}", pageNum, pageCount);
            this.WPRetreatDishes.Height = pageCount * 240;

            bd_page.Visibility = Visibility.Visible;

            // The control's own image handler is called with null arguments, the same code a tap
            // on that image runs, before the result panel is hidden.
            search.imgGx_MouseDown(null, null);
            gdOrderSV.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// A value of 1 hides the whole-order button. Any other value shows it again, but only when
        /// no control in the return list has Tag "1", the mark that queding_Click and
        /// GetCheckCourse treat as ticked.
        /// </summary>
        private void BackDishesCtl_OnHaveReceData(int values)
        {
            if (values == 1)//菜品点击退菜之后，全单退菜隐藏
            {
                btnAllRetreat.Visibility = Visibility.Hidden;
            }
            else
            {//当点击菜品退菜时
                // With an empty return list the button's visibility is left as it was.
                if (this.WPRetreatDishes.Children.Count > 0)
                {
                    for (int i = this.WPRetreatDishes.Children.Count; i > 0; i--)
                    {
                        // One ticked control is enough to leave the button hidden, so the method
                        // returns at the first one it finds.
                        if ((this.WPRetreatDishes.Children[i - 1] as BackDishesControl).Tag.ToString() == "1")
                        {
                            return;
                        }
                    }
                    btnAllRetreat.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 退菜菜品
        /// </summary>
        private void allAlreadyOrderlist()
        {
            // Builds one return control per cousreList entry; entries for which CheckSpellfood
            // returns 2 are skipped and get no control.
            for (int i = 0; i < cousreList.Count; i++)
            {
                if (BasicsStaticInformationClass.CheckSpellfood(cousreList[i]) == 2)
                {
                    continue;
                }
                // A grid row is added to gdAlreadyOrder for each entry, while the control itself
                // goes into WPRetreatDishes.
                this.gdAlreadyOrder.RowDefinitions.Add(new RowDefinition());
                btnSearchDishes = new ButtonconSearchDishesClass();
                // The backDishesClass and BackDishesCtl fields are overwritten on each pass, so
                // after the loop they hold the last dish built.
                backDishesClass = new BackDishesClass();
                backDishesClass.givenoauthorize = cousreList[i].givenoauthorize;
                backDishesClass.returnnoauthorize = cousreList[i].returnnoauthorize;
                backDishesClass.dishesNo = cousreList[i].dishesno;
                backDishesClass.dishesName = cousreList[i].dishesname;
                backDishesClass.dishesUnit = cousreList[i].dnname;
                backDishesClass.dishesCount = cousreList[i].count;
                backDishesClass.dishesCountCz = cousreList[i].czcount;
                backDishesClass.billdetailedid = cousreList[i].billdetailedid;
                backDishesClass.dishesId = cousreList[i].dishesid;
                backDishesClass.isnoweighing = cousreList[i].isnoweighing;
                backDishesClass.packageflag = cousreList[i].packageflag;
                backDishesClass.packageitemid = cousreList[i].packageitemid;
                backDishesClass.toppings = cousreList[i].toppings;
                // Only this path copies spellfooddetailedid; queding_Click reads it when deciding
                // whether the row itself joins the request list.
                backDishesClass.spellfooddetailedid = cousreList[i].spellfooddetailedid;

                // Same test as in SearchAlreadyOrderlist: the flag is set when a row on the table
                // points its packageitemid at this billdetailedid with packagezfflag 2.
                if (setRequestsClass.tableInfoList[0].orderDishesList.Where(co => co.packageitemid == cousreList[i].billdetailedid && co.packagezfflag == 2).Count() > 0)
                {
                    backDishesClass.AlreadydishesFuFlag = true;
                }
                else
                {
                    backDishesClass.AlreadydishesFuFlag = false;
                }
                BackDishesCtl = new BackDishesControl(backDishesClass);
                BackDishesCtl.OnHaveReceData += new BackDishesControl.OnHaveReceDataDelegate(BackDishesCtl_OnHaveReceData);//点击退菜数量
                BackDishesCtl.backDishesClass = backDishesClass;
                ComboBox cboumak = BackDishesCtl.FindName("cbo_useep") as ComboBox;
                if (cboumak != null)
                {
                    cboumak.ItemsSource = BasicsStaticInformationClass.BackRemarkList;
                    cboumak.DisplayMemberPath = "dnname";//设置ComboBox的显示属性
                }
                this.WPRetreatDishes.Children.Add(BackDishesCtl);
            }
            // Paging is set only when at least one control was added; with none, the pager keeps
            // its XAML defaults.
            if (this.WPRetreatDishes.Children.Count > 0)
            {
                //退菜页数默认第一页
                pageNum = 1;
                // Here the page count comes from cousreList.Count, rounded up to whole groups of
                // six. Example: 13 dishes give 13 / 6 + 1 = 3 pages and a panel height of 720.
                pageCount = cousreList.Count % 6 == 0 ? cousreList.Count / 6 : cousreList.Count / 6 + 1;
                lblPage.Content = string.Format("{0}/{1}", pageNum, pageCount);

                bd_page.Visibility = Visibility.Visible;

                this.WPRetreatDishes.Height = pageCount * 240;
            }
        }


        /// <summary>
        /// 点击菜名获取焦点，弹出软键盘，再次点击则收起软键盘
        /// </summary>
        private void txtbNamem_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focusing an empty search box sets allRetreatflag back to 0, so confirm then treats
            // the list in per-item mode.
            if (txtbNamem.Text.Length == 0)
            {
                txtbNamem.Text = "";
                allRetreatflag = 0;
            }
            // Uid records the keyboard mode on the text box: "0" for full keyboard input, "1" for
            // the numeric popup.
            if (Public.isFullKeyboard)//手动输入
            {
                txtbNamem.Uid = "0";
            }
            else//数字键盘
            {
                txtbNamem.Uid = "1";
            }
        }

        /// <summary>
        /// 取消退菜
        /// </summary>
        private void quxiao_Click(object sender, RoutedEventArgs e)
        {
            // Cancel sets DialogResult to false, so the caller's ShowDialog returns false, then
            // both panels are cleared and the window closes.
            if (e != null)
            {
                e.Handled = true;
            }
            this.DialogResult = false;
            this.gdAlreadyOrder.Children.Clear();
            this.WPRetreatDishes.Children.Clear();

            Close();
        }

        /// <summary>
        /// 确定退菜
        /// </summary>
        private void queding_Click(object sender, RoutedEventArgs e)
        {
            // The confirm handler runs inside one try block; any exception is logged at the end
            // and leaves the window open with no request sent.
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // An empty return list is rejected with a toast before any request is built.
                if (this.WPRetreatDishes.Children.Count == 0)
                {
                    Toast.makeText(this.gdRetreatDish, Application.Current.TryFindResource("str_Pleaseenterandchoosethedishforwithdraw").ToString()).show();
                    return;
                }

                // Whole-order return is refused when any row on the table has freeflag 1.
                if (allRetreatflag == 1)
                {
                    if (setRequestsClass.tableInfoList[0].orderDishesList.Where(ll => ll.freeflag == 1).ToList().Count > 0)
                    {
                        string msg = Application.Current.TryFindResource("str_Thereisagiftinthetablethatcannotbewithdrawnwholetable").ToString();// "此桌上有赠送菜品无法退全桌";
                        Msgs(msg);
                        return;
                    }
                }

                // br collects the request; boodlist receives the entries one by one and becomes
                // br.backDishesList below.
                backDishesRequestsClass br = new backDishesRequestsClass();
                List<backDishes> boodlist = new List<backDishes>();
                for (int i = 0; i < this.WPRetreatDishes.Children.Count; i++)
                {
                    BackDishesControl searchDishesCtl = this.WPRetreatDishes.Children[i] as BackDishesControl;
                    backDishes bood = null;
                    // In per-item mode only controls with Tag "1" add entries; unticked controls
                    // are passed over without checks.
                    if (allRetreatflag != 1)//如果没有全单退菜标记
                    {
                        if (searchDishesCtl.Tag.ToString() == "1")
                        {
                            bood = new backDishes();
                            bood.returnnoauthorize = searchDishesCtl.backDishesClass.returnnoauthorize;
                            bood.billdetailedid = searchDishesCtl.backDishesClass.billdetailedid;
                            bood.dishesNo = searchDishesCtl.backDishesClass.dishesNo;

                            Label txtbCount = searchDishesCtl.FindName("txtbCount") as Label;
                            TextBox txtbTcCount = searchDishesCtl.FindName("txtbTcCount") as TextBox;
                            // The returned quantity must pass Patterns.IsNumberNoSign; on failure
                            // the box is cleared and the whole confirm stops, so no entry from
                            // this attempt is sent.
                            if (Patterns.IsNumberNoSign(txtbTcCount.Text) == false)
                            {
                                Toast.makeText(this.gdRetreatDish, string.Format(Application.Current.TryFindResource("str_0Thenumberofwithdrawalsmustbefilledin").ToString(), searchDishesCtl.backDishesClass.dishesName)).show();
                                txtbTcCount.Text = "";
                                return;
                            }
                            // The quantity is rounded to four decimals. Example: "1.23456" becomes
                            // 1.2346.
                            bood.count = Math.Round(double.Parse(txtbTcCount.Text), 4);
                            TextBox txtbTcCountCz = searchDishesCtl.FindName("txtbTcCountCz") as TextBox;
                            // The second quantity box is checked the same way when it is visible;
                            // when it is hidden, czcount is sent as 0.
                            if (txtbTcCountCz.Visibility == Visibility.Visible)
                            {
                                if (Patterns.IsNumberNoSign(txtbTcCountCz.Text) == false)
                                {
                                    Toast.makeText(this.gdRetreatDish, string.Format(Application.Current.TryFindResource("str_0Thenumberofwithdrawalsmustbefilledin").ToString(), searchDishesCtl.backDishesClass.dishesName)).show();
                                    txtbTcCountCz.Text = "";
                                    return;
                                }
                                bood.czcount = Math.Round(double.Parse(txtbTcCountCz.Text), 4);
                            }
                            else
                            {
                                bood.czcount = 0;
                            }
                            // Rule for rows with both boxes: count and second quantity must both
                            // be returned in full or both in part. Example: ordered 2 portions
                            // with a second quantity of 1.5; entering 1.5 with a count of 1 is
                            // rejected and the count box is reset to 2.
                            if (txtbTcCountCz.Visibility == Visibility.Visible)
                            {
                                // Second quantity returned in full while the count differs from
                                // the shown ordered count: the count box is set back to the full
                                // count.
                                if (Convert.ToDecimal(txtbTcCountCz.Text) == Convert.ToDecimal(searchDishesCtl.backDishesClass.dishesCountCz) &&
                                    Convert.ToDecimal(txtbTcCount.Text) != Convert.ToDecimal(txtbCount.Content))
                                {
                                    Toast.makeText(this.gdRetreatDish, Application.Current.TryFindResource("str_Thewithdrawalamountofweightandquantitymustbewhole").ToString()).show();
                                    txtbTcCount.Text = txtbCount.Content.ToString();
                                    return;
                                }

                                // Count returned in full while the second quantity differs from
                                // the ordered value: the second box is set back to the ordered
                                // value.
                                if (Convert.ToDecimal(txtbTcCount.Text) == Convert.ToDecimal(txtbCount.Content) &&
                                    Convert.ToDecimal(txtbTcCountCz.Text) != Convert.ToDecimal(searchDishesCtl.backDishesClass.dishesCountCz))
                                {
                                    Toast.makeText(this.gdRetreatDish, Application.Current.TryFindResource("str_Thewithdrawalamountofweightandquantitymustbewhole").ToString()).show();
                                    txtbTcCountCz.Text = searchDishesCtl.backDishesClass.dishesCountCz.ToString();
                                    return;
                                }
                            }

                            // The remark is taken before the empty check; a missing reason stops
                            // the confirm with a toast naming the dish.
                            ComboBox cboumak = searchDishesCtl.FindName("cbo_useep") as ComboBox;
                            bood.remark = cboumak.Text;
                            if (string.IsNullOrEmpty(cboumak.Text))
                            {
                                Toast.makeText(this.gdRetreatDish, string.Format(Application.Current.TryFindResource("str_0Nochoosethereasonofwithdraw").ToString(), searchDishesCtl.backDishesClass.dishesName)).show();
                                return;
                            }
                            // The reason check comes first, so a row with neither reason nor a
                            // positive count reports the missing reason.
                            if (bood.count <= 0)
                            {
                                Toast.makeText(this.gdRetreatDish, string.Format( Application.Current.TryFindResource("str_0Thenumberofwithdrawalscannotbelessthan0").ToString(), searchDishesCtl.backDishesClass.dishesName)).show();
                                return;
                            }

                            // packageitemid depends on the ordering mode: mode 0 sends an empty
                            // string, modes 1 and 2 send an empty string for table status 1 and
                            // the row's own packageitemid for status 2.
                            switch (Public.choosedishesflag)
                            {
                                case 0:
                                    bood.packageitemid = "";
                                    break;
                                case 1:
                                case 2:
                                    if (setRequestsClass.tableInfoList[0].status == 1)
                                    {
                                        bood.packageitemid = "";
                                    }
                                    else if (setRequestsClass.tableInfoList[0].status == 2)
                                    {
                                        bood.packageitemid = searchDishesCtl.backDishesClass.packageitemid;
                                    }
                                    break;
                            }

                            // packbackall is 1 for a package whose full ordered count is returned.
                            // Example: package ordered 2, entering 2 gives 1; entering 1 gives 0.
                            if (searchDishesCtl.backDishesClass.packageflag == 1 && searchDishesCtl.backDishesClass.dishesCount == Math.Round(double.Parse(txtbTcCount.Text), 4))
                            {//整单退时设置套餐的标志位为1
                                bood.packbackall = 1;
                            }
                            else
                            {
                                bood.packbackall = 0;
                            }

                            // The row itself joins the request unless it has a non-empty
                            // spellfooddetailedid and packageflag 1 at the same time.
                            if (string.IsNullOrEmpty(searchDishesCtl.backDishesClass.spellfooddetailedid) || searchDishesCtl.backDishesClass.packageflag != 1)
                            {//拼菜的子菜和套餐子菜不添加退菜接口
                                boodlist.Add(bood);
                            }

                            // For a package, every table row whose packageitemid equals the
                            // package's billdetailedid is added as its own entry with the same
                            // remark.
                            if (searchDishesCtl.backDishesClass.packageflag == 1)
                            {//套餐退菜
                                getDishesPackReturnsList.getDishesPackReturnList = new List<MenuClass>();

                                //套餐子菜退菜
                                foreach (var item in setRequestsClass.tableInfoList[0].orderDishesList.Where(o => o.packageitemid == searchDishesCtl.backDishesClass.billdetailedid).ToList())
                                {
                                    backDishes packageBackDishes = new backDishes();
                                    packageBackDishes.billdetailedid = item.billdetailedid;
                                    // Child quantity scales with the share of the package
                                    // returned. Example: package count 2, child count 4, returning
                                    // 1 gives 4 / 2 * 1 = 2.
                                    packageBackDishes.count = Math.Round(item.count / searchDishesCtl.backDishesClass.dishesCount * double.Parse(txtbTcCount.Text), 4);
                                    packageBackDishes.dishesNo = item.dishesno;
                                    packageBackDishes.packageitemid = "";
                                    packageBackDishes.remark = cboumak.Text;
                                    boodlist.Add(packageBackDishes);
                                }
                            }
                        }
                    }
                    else
                    {
                        // In whole-order mode each control must have a reason. btnAllRetreatClick
                        // leaves one control, so br.remark takes that control's reason.
                        ComboBox cboumak = searchDishesCtl.FindName("cbo_useep") as ComboBox;
                        if (string.IsNullOrEmpty(cboumak.Text))
                        {
                            Toast.makeText(this.gdRetreatDish, Application.Current.TryFindResource("str_Nochoosethereasonofwithdrawingthewholeorder").ToString()).show();
                            return;
                        }
                        br.remark = cboumak.Text;
                    }
                }

                // Per-item mode needs at least one entry; whole-order mode may send an empty list
                // with isAll set to 1.
                if (boodlist.Count <= 0 && allRetreatflag != 1)
                {
                    Toast.makeText(this.gdRetreatDish, Application.Current.TryFindResource("str_Pleaseselectthedishestobewithdrawn").ToString()).show(); return;
                }
                // The table number comes from the constructor; isAll copies allRetreatflag so the
                // service can tell whole-order from per-item returns.
                br.tableNo = tableNo;
                br.backDishesList = boodlist;
                br.isAll = allRetreatflag;
                br.ptid = "0";

                //在退菜接口中加入授权，如果没有退菜权限和退菜操作员与结账标志是否等于1和0，全单退菜时只需验证一个退菜
                //单品退菜时验证所有退菜，其中验证结果只要一个不合格既不通过
                bool backalluath = true;
                // Authorization is needed when any entry in per-item mode, or any control in
                // whole-order mode, has returnnoauthorize 0; the first such one ends the search.
                if (allRetreatflag != 1)
                {
                    foreach (var reall in boodlist)
                    {
                        if (reall.returnnoauthorize == 0)
                        {
                            backalluath = false;
                            break;
                        }
                    }
                }
                else
                {
                    // Whole-order mode checks the controls rather than boodlist, because boodlist
                    // is empty in that mode.
                    foreach (BackDishesControl backdish in WPRetreatDishes.Children)
                    {
                        if (backdish.backDishesClass.returnnoauthorize == 0)
                        {
                            backalluath = false;
                            break;
                        }
                    }
                }
                // When no authorization is needed AuthorizationFlag is not touched, so a value set
                // by an earlier attempt in this window carries over to grantUser.
                if (!backalluath)
                {
                    // With printlines and paylines both below 1 the privilege checked is
                    // "ReturnDishesing"; otherwise it is "PreReturnDishesing".
                    if (setRequestsClass.tableInfoList[0].printlines < 1 && setRequestsClass.tableInfoList[0].paylines < 1)
                    {
                        // The operator's own privilege sets the flag to 0; without it the
                        // authorization dialog runs, success sets the flag to 1, and cancelling
                        // ends the confirm with nothing sent.
                        if (APICommons.ValidatePrivilege("ReturnDishesing"))//如果权限判断为true
                        {
                            AuthorizationFlag = 0;
                        }
                        else
                        {
                            if (Authorizations(1, tableNo, "", "ReturnDishesing", 1))
                            {
                                AuthorizationFlag = 1;
                            }
                            else
                            {
                                return;
                            }
                        }
                    }
                    else
                    {
                        if (APICommons.ValidatePrivilege("PreReturnDishesing"))//如果权限判断为true
                        {
                            AuthorizationFlag = 0;
                        }
                        else
                        {
                            if (Authorizations(1, tableNo, "", "PreReturnDishesing", 1))
                            {
                                AuthorizationFlag = 1;
                            }
                            else
                            {
                                return;
                            }
                        }
                    }

                }
                // backUser is the logged-in operator; grantUser is the authorizing user after a
                // dialog, otherwise the operator again.
                br.backUser = Public.LoginNo;
                if (AuthorizationFlag == 1)
                {
                    br.grantUser = AuthorizationReturnsCls.accreditNo;
                }
                else
                {
                    br.grantUser = Public.LoginNo; ;
                }

                // One dishhandleClass carries the return request, a null transfer and a free-dish
                // list, and goes to the service in a single call.
                dishhandleCls = new dishhandleClass();
                dishhandleCls.backDishesReq = br;//退菜
                dishhandleCls.transferDishesReq = null;//转菜
                //创建赠菜对象，处理买赠菜品
                dishhandleCls.freeDishesReqList = new List<GiveRemarkRequestsClass>();
                // The loop re-reads Count, so entries appended to br.backDishesList at the gift
                // step below are also visited in later passes.
                for (int i = 0; i < br.backDishesList.Count; i++)
                {
                    var backDishesi = br.backDishesList[i];
                    bool isAlreadyDisheCount = false;
                    double dishesCount = 0;
                    string dishesNameStr = string.Empty;
                    int toppingsCount = 0;
                    // Gift rows for this dish are rows with freeflag 1 whose byDishesNo is the
                    // returned dish number, newest sendtime first.
                    List<getMenuByTableMenuListItem> tempGetProductList = setRequestsClass.tableInfoList[0].orderDishesList.Where(w => w.freeflag == 1 && w.byDishesNo == backDishesi.dishesNo).OrderByDescending(w => w.sendtime).ToList();//获取赠菜或买赠菜菜品信息
                    #region 买赠菜菜品退菜时，菜品免费数量减少时处理
                    if (tempGetProductList.Count > 0)
                    {
                        dishesCount = backDishesi.count;
                        #region 判断要退菜的买赠菜是否在赠菜取出之前已存在，如果存在，将退货数量的加起来，如果不存在则不用
                        // If an earlier entry has the same dish number, this one is skipped, so
                        // each dish number is processed once, at its first entry.
                        for (int j = 0; j < i; j++)
                        {
                            var item = br.backDishesList[j];
                            if (backDishesi.dishesNo == item.dishesNo)
                            {
                                isAlreadyDisheCount = true;
                                break;
                            }
                        }
                        #endregion
                        #region 判断要退菜的买赠菜是否在赠菜取出之后已存在，如果存在，将退货数量的加起来，如果不存在则不用
                        if (!isAlreadyDisheCount)
                        {
                            // Counts of later entries with the same dish number are added.
                            // Example: entries A(1), B(1), A(2) give dishesCount 3 at index 0, and
                            // index 2 is skipped.
                            for (int j = i + 1; j < br.backDishesList.Count; j++)
                            {
                                var item = br.backDishesList[j];
                                if (backDishesi.dishesNo == item.dishesNo)
                                {
                                    dishesCount += item.count;
                                }
                            }
                            // benefitList supplies the buy-and-gift rule for this dish; with no
                            // rule the gift rows are left unchanged.
                            BeneFitClass beneFitCls = setRequestsClass.benefitList.Where(o => o.dishesno == backDishesi.dishesNo).FirstOrDefault();//这个菜现在符合买赠条件的菜品
                            if (beneFitCls != null)
                            {
                                double totalCountAll = 0;//记录本桌此菜品(包括赠菜、买赠菜、买赠菜原单)的总数，
                                double dishesCount2 = 0;//买赠菜对应的原菜总数
                                #region 
                                // Counted rows are this table's rows of the dish that are not
                                // free, not discounted, at discount 100, with no special offer,
                                // ismealmark 0 and passing the package and spellfood check.
                                List<getMenuByTableMenuListItem> giveDishesList = setRequestsClass.tableInfoList[0].orderDishesList.Where(o => o.dishesno == backDishesi.dishesNo && o.freeflag == 0 && o.discountflag == 0 && o.discount == 100 && o.specialOffer == 0 && o.ismealmark == 0 && Commons.WindowCommon.GetCheckEqualSignZeroStringValueVoid(o.packageitemid, o.spellfooddetailedid) && o.sourcetableno == tableNo).ToList<getMenuByTableMenuListItem>();//获取买赠菜
                                #endregion
                                if (giveDishesList != null)
                                {
                                    foreach (var item in giveDishesList)
                                    {
                                        totalCountAll += item.count;//获取此桌此菜品的总数
                                    }
                                }
                                if (tempGetProductList != null)
                                {
                                    foreach (var item in tempGetProductList)//根据查询的赠菜菜品进行处理
                                    {
                                        // dishesNameStr ends as the name of the last gift row,
                                        // while toppingsCount adds up the toppings of all gift
                                        // rows and dishesCount2 their counts.
                                        dishesNameStr = null;
                                        dishesNameStr = item.dishesname;
                                        toppingsCount = toppingsCount + item.toppings.Count;
                                        dishesCount2 += item.count;
                                    }
                                }
                                #region 买赠菜退菜
                                //总数量 - 退菜的菜 - 下面循环赠菜的数量
                                totalCountAll = totalCountAll - dishesCount;
                                // The gifts still earned are the paid count left after the return
                                // divided by the rule's count, rounded down. Example: rule count
                                // 2, 5 paid, 2 gifts, returning 2 leaves floor(3 / 2) = 1, so one
                                // gift must go.
                                double dishesQuantitySum = Math.Floor(totalCountAll / beneFitCls.count);//获取总数的商
                                if (dishesQuantitySum < dishesCount2)
                                {
                                    // MaiZengFreeHandleWindow sets the static dishhandletype: 0
                                    // stops the whole confirm, 1 returns the excess gifts and
                                    // undoes their free status, 2 only undoes the free status with
                                    // freetype 2.
                                    openMaiZengFreeHandle(dishesNameStr, toppingsCount);
                                    if (Models.Requests.dishhandletypeClass.dishhandletype == 0)
                                    {
                                        return;
                                    }
                                    // count adds up the gift quantity already handled. A row large
                                    // enough for the rest handles just the remainder and stops;
                                    // smaller rows are handled in full. Example: excess 3, rows of
                                    // 1 and 5 handle 1, then 2.
                                    double count = 0;
                                    foreach (var item in tempGetProductList)
                                    {
                                        if (item.count >= (dishesCount2 - dishesQuantitySum - count))
                                        {

                                            // In mode 1 a return entry for the gift row goes into
                                            // the same backDishesList and a matching free-dish
                                            // request is queued; grantUser follows
                                            // AuthorizationFlag as for the main request.
                                            if (Models.Requests.dishhandletypeClass.dishhandletype == 1)
                                            {
                                                backDishes freeToBack = new backDishes();//添加退菜对象
                                                freeToBack.billdetailedid = item.billdetailedid;
                                                freeToBack.count = dishesCount2 - dishesQuantitySum - count;
                                                freeToBack.dishesNo = item.dishesno;
                                                freeToBack.packageitemid = "";
                                                freeToBack.remark = Application.Current.TryFindResource("str_Cancelthepurchasepromotionplan").ToString();
                                                dishhandleCls.backDishesReq.backDishesList.Add(freeToBack);
                                                GiveRemarkRequestsClass free = new GiveRemarkRequestsClass();
                                                free.billdetailedId = item.billdetailedid;
                                                free.freeUser = Public.LoginNo;
                                                if (AuthorizationFlag == 1)//授权发送全场授权人
                                                {
                                                    free.grantUser = AuthorizationReturnsCls.accreditNo;
                                                }
                                                else//没有授权则发送本机操作员
                                                {
                                                    free.grantUser = Public.LoginNo; ;
                                                }
                                                free.freeFlag = 0;
                                                free.count = dishesCount2 - dishesQuantitySum - count;
                                                free.isAll = 0;
                                                dishhandleCls.freeDishesReqList.Add(free);
                                                dishhandleCls.transferDishesReq = null;
                                            }
                                            else if (Models.Requests.dishhandletypeClass.dishhandletype == 2)
                                            {
                                                // Mode 2 queues only the free-dish request, marked
                                                // with freetype 2, and adds no return entry for the
                                                // gift row.
                                                GiveRemarkRequestsClass free = new GiveRemarkRequestsClass();
                                                free.billdetailedId = item.billdetailedid;
                                                free.freeUser = Public.LoginNo;
                                                if (AuthorizationFlag == 1)//授权发送全场授权人
                                                {
                                                    free.grantUser = AuthorizationReturnsCls.accreditNo;
                                                }
                                                else//没有授权则发送本机操作员
                                                {
                                                    free.grantUser = Public.LoginNo; ;
                                                }
                                                free.freeFlag = 0;
                                                free.count = dishesCount2 - dishesQuantitySum - count;
                                                free.isAll = 0;
                                                free.freetype = 2;//退赠菜赠送方式（1：整单，-1：原单退赠菜，2：赠菜退赠菜）
                                                dishhandleCls.freeDishesReqList.Add(free);
                                                dishhandleCls.transferDishesReq = null;
                                            }
                                            break;
                                        }
                                        else
                                        {
                                            // A gift row smaller than the remaining excess is
                                            // handled in full below, and its count is added before
                                            // the next row is tested.
                                            count += item.count;
                                            if (Models.Requests.dishhandletypeClass.dishhandletype == 1)
                                            {
                                                backDishes freeToBack = new backDishes();//添加退菜对象
                                                freeToBack.billdetailedid = item.billdetailedid;
                                                freeToBack.count = item.count;
                                                freeToBack.dishesNo = item.dishesno;
                                                freeToBack.packageitemid = "";
                                                freeToBack.remark = Application.Current.TryFindResource("str_Cancelthepurchasepromotionplan").ToString();
                                                dishhandleCls.backDishesReq.backDishesList.Add(freeToBack);
                                                GiveRemarkRequestsClass free = new GiveRemarkRequestsClass();
                                                free.billdetailedId = item.billdetailedid;
                                                free.freeUser = Public.LoginNo;
                                                if (AuthorizationFlag == 1)//授权发送全场授权人
                                                {
                                                    free.grantUser = AuthorizationReturnsCls.accreditNo;
                                                }
                                                else//没有授权则发送本机操作员
                                                {
                                                    free.grantUser = Public.LoginNo; ;
                                                }
                                                free.freeFlag = 0;
                                                free.count = item.count;
                                                free.isAll = 0;
                                                dishhandleCls.freeDishesReqList.Add(free);
                                                dishhandleCls.transferDishesReq = null;
                                            }
                                            else if (Models.Requests.dishhandletypeClass.dishhandletype == 2)
                                            {
                                                GiveRemarkRequestsClass free = new GiveRemarkRequestsClass();
                                                free.billdetailedId = item.billdetailedid;
                                                free.freeUser = Public.LoginNo;
                                                if (AuthorizationFlag == 1)//授权发送全场授权人
                                                {
                                                    free.grantUser = AuthorizationReturnsCls.accreditNo;
                                                }
                                                else//没有授权则发送本机操作员
                                                {
                                                    free.grantUser = Public.LoginNo; ;
                                                }
                                                free.freeFlag = 0;
                                                free.count = item.count;
                                                free.isAll = 0;
                                                free.freetype = 2;//退赠菜赠送方式（1：整单，-1：原单退赠菜，2：赠菜退赠菜）
                                                dishhandleCls.freeDishesReqList.Add(free);
                                                dishhandleCls.transferDishesReq = null;
                                            }
                                        }
                                    }
                                }
                                #endregion
                            }
                        }
                        #endregion
                    }
                    #endregion
                }
                // An empty free-dish list is sent as null instead of an empty list.
                if (dishhandleCls.freeDishesReqList.Count == 0)
                {
                    dishhandleCls.freeDishesReqList = null;
                }
                DishesOperateService eork = new DishesOperateService();
                // Only a non-null response whose code is not "0" keeps the window open, after
                // showing the service message; a null response goes on to the success path.
                ApiModel buffetBkDishesBk = eork.GetDishHandle(dishhandleCls, true);
                if (buffetBkDishesBk != null)
                {
                    if (buffetBkDishesBk.code != "0")
                    {
                        new SimpleReminder(buffetBkDishesBk.msg, 2).ShowDialog();
                        return;
                    }
                }
                // Success sets DialogResult to true for the caller, clears both panels and closes
                // the window.
                this.DialogResult = true;
                this.gdAlreadyOrder.Children.Clear();
                this.WPRetreatDishes.Children.Clear();
                Close();
            }
            catch (Exception ex)
            {
                // The log text joins the exception source, inner exception, message and stack
                // trace; nothing is shown to the operator here.
                Api.WriteLog(Application.Current.TryFindResource("str_RereatDishwithdrawalinterface").ToString(), ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 赠送操作
        /// </summary>
        private void openMaiZengFreeHandle(string dishesNameStr, int maiZengDishesToppingsCount)//只传递退菜时退掉的一个买赠菜的关联数据，如果退多个则不添加这方面的数据
        {
            // The dialog's choice is not returned; queding_Click reads it afterwards from the
            // static dishhandletypeClass.dishhandletype.
            MaiZengFreeHandleWindow giveWin = new MaiZengFreeHandleWindow(true, dishesNameStr, maiZengDishesToppingsCount);
            giveWin.ShowDialog(this);
        }

        /// <summary>
        /// Shows msg as a toast over the main grid.
        /// </summary>
        private void Msgs(string msg)
        {
            Toast.makeText(this.gdRetreatDish, msg).show();
        }

        /// <summary>
        /// Click handler that marks the event handled and moves to whole-order mode through
        /// btnAllRetreatClick.
        /// </summary>
        private void btnAllRetreat_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            btnAllRetreatClick();
        }
        /// <summary>
        /// Whole-order mode clears the search, removes all dish controls and puts a single
        /// placeholder control named from a resource into WPRetreatDishes.
        /// </summary>
        private void btnAllRetreatClick()
        {
            txtbNamem.Text = "";
            gdOrderSV.Visibility = Visibility.Hidden;
            this.WPRetreatDishes.Children.Clear();
            BackDishesClass sdc = new BackDishesClass();
            sdc.dishesNo = "";
            sdc.dishesName = Application.Current.TryFindResource("str_Fullorderwithdraw").ToString();
            sdc.dishesUnit = "";
            sdc.toppings = new List<Toppings>();
            BackDishesControl search = new BackDishesControl(sdc);
            search.backDishesClass = sdc;
            // The tick image, count, quantity box and extra text of the placeholder are hidden, so
            // only its name and reason combo box stay visible.
            Image imgGx = search.FindName("imgGx") as Image;
            if (imgGx != null)
            {
                imgGx.Visibility = Visibility.Hidden;
            }
            TextBlock txtbCount = search.FindName("txtbCount") as TextBlock;
            if (txtbCount != null)
            {
                txtbCount.Visibility = Visibility.Hidden;
            }
            TextBox txtbTcCount = search.FindName("txtbTcCount") as TextBox;
            if (txtbTcCount != null)
            {
                txtbTcCount.Visibility = Visibility.Hidden;
            }
            TextBlock txtbNamexx = search.FindName("txtbNamexx") as TextBlock;
            if (txtbNamexx != null)
            {
                txtbNamexx.Visibility = Visibility.Hidden;
            }
            // ItemsSource is set to null before BackRemarkList is bound again, so the combo box
            // takes the list anew.
            ComboBox cboumak = search.FindName("cbo_useep") as ComboBox;
            if (cboumak != null)
            {
                cboumak.ItemsSource = null;
                cboumak.ItemsSource = BasicsStaticInformationClass.BackRemarkList;
                cboumak.DisplayMemberPath = "dnname";//设置ComboBox的显示属性
            }
            // The placeholder does not subscribe to OnHaveReceData, unlike the dish controls.
            this.WPRetreatDishes.Children.Add(search);
            //退菜页数默认第一页
            pageNum = 1;
            pageCount = (this.WPRetreatDishes.Children.Count) % 6 == 0 ? (this.WPRetreatDishes.Children.Count) / 6 : (this.WPRetreatDishes.Children.Count) / 6 + 1;
            lblPage.Content = string.Format("{0}/{1}", pageNum, pageCount);
            // Scroll position and OffsetHeightForDishe both go back to zero so that the up and
            // down buttons start from the first page.
            this.WPRetreatDishesSV.ScrollToTop();
            OffsetHeightForDishe = 0;
            this.WPRetreatDishes.Height = pageCount * 240;

            // The pager is collapsed because one control fits on a single page.
            bd_page.Visibility = Visibility.Collapsed;

            // With allRetreatflag 1, confirm reads only the reason and sends isAll 1; focusing an
            // empty search box sets it back to 0.
            allRetreatflag = 1;
        }

        /// <summary>
        /// 全场退菜授权窗口
        /// </summary>
        /// <returns></returns>
        private bool Authorizations(int iAccreditType, string tablenos, string ibillbackdetailed, string privilegeno, int iAccreditbillType)
        {
            // Opens the authorization window as an owned modal dialog with a semi-transparent
            // background, passing the account type, table, privilege number and a resource title.
            PublicForms.AuthorizationWindow authorizationWin = new PublicForms.AuthorizationWindow(iAccreditType, tablenos, ibillbackdetailed, privilegeno, iAccreditbillType, Application.Current.TryFindResource("str_Authorizedoperation").ToString(), null);
            authorizationWin.Owner = this;
            authorizationWin.ShowInTaskbar = false;
            authorizationWin.Background.Opacity = 0.7;
            // False closes the dialog and returns false; true stores the dialog's authorization
            // data in AuthorizationReturnsCls for the grantUser fields.
            bool isresult = (bool)authorizationWin.ShowDialog();
            if (!isresult)
            {
                authorizationWin.Close();
                return isresult;
            }

            this.AuthorizationReturnsCls = authorizationWin.AuthorizationRequestsCls;

            return isresult;
        }

        /// <summary>
        /// The search image runs the same refresh as typing in the search box.
        /// </summary>
        private void Image_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            GetChange();
        }
        /// <summary>
        /// 获取勾选的菜品
        /// </summary>
        private List<backDishesDetail> GetCheckCourse()
        {
            // Builds a detail for each ticked control; GetChange uses only their billdetailedid
            // values.
            List<backDishesDetail> listcourse = new List<backDishesDetail>();
            for (int i = 0; i < this.WPRetreatDishes.Children.Count; i++)
            {
                BackDishesControl backDishesCtl = this.WPRetreatDishes.Children[i] as BackDishesControl;
                backDishesDetail bood = null;
                // Tag "1" marks a ticked control, the same test used in queding_Click and
                // BackDishesCtl_OnHaveReceData.
                if (backDishesCtl.Tag.ToString() == "1")
                {
                    bood = new backDishesDetail();
                    bood.dishesNo = backDishesCtl.backDishesClass.dishesNo;
                    TextBox txtbTcCount = backDishesCtl.FindName("txtbTcCount") as TextBox;
                    // Text that is not a number gives a count of 0 here while the search is in
                    // use.
                    double tcCount;
                    double.TryParse(txtbTcCount.Text, out tcCount);
                    bood.count = tcCount;
                    ComboBox cboumak = backDishesCtl.FindName("cbo_useep") as ComboBox;
                    bood.remark = cboumak.Text;
                    bood.packageitemid = "";
                    bood.billdetailedid = backDishesCtl.backDishesClass.billdetailedid;
                    listcourse.Add(bood);
                }
            }
            return listcourse;
        }
        /// <summary>
        /// 在主体退菜界面获得焦点时
        /// </summary>
        private void WPRetreatDishesSV_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focus moving into the return list hides the search results.
            if (gdOrderSV != null)
            {
                if (gdOrderSV.Visibility == Visibility.Visible)
                {
                    gdOrderSV.Visibility = Visibility.Hidden;
                }
            }
        }

       

        /// <summary>
        /// 获取已存在菜品
        /// </summary>
        private void GetCourseList()
        {
            // For backgroundType 1 or 2 the table's orders are fetched again first, which may
            // replace setRequestsClass.tableInfoList before it is read below.
            if (Public.backgroundType == 1 || Public.backgroundType == 2)
            {
                //获取俱乐部菜品
                GetOmpDishes(tableNo, tableName, resvOrder);
            }

            List<getMenuByTableMenuListItem> orderedRows = new List<getMenuByTableMenuListItem>();
            // The filter depends on the ordering mode and, for modes 1 and 2, on table status;
            // other status values leave orderedRows empty.
            switch (Public.choosedishesflag)
            {
                case 0://本地点菜模式
                    // Kept rows pass the backbilldetailedid check, are not free, and pass the
                    // package and spellfood check.
                    orderedRows = setRequestsClass.tableInfoList[0].orderDishesList.Where(w => Commons.WindowCommon.CheckEqualSignZeroStringValue(w.backbilldetailedid, true) && w.freeflag != 1 && Commons.WindowCommon.GetCheckEqualSignZeroStringValueVoid(w.packageitemid, w.spellfooddetailedid)).ToList<getMenuByTableMenuListItem>();
                    break;
                case 1://接口模式,厨打小票未厨打
                case 2://服务器模式，服务器厨打之后就会传回结账标志（接口服务获取结账标志之后将厨打标志也获取）
                    if (setRequestsClass.tableInfoList[0].status == 1)//厨打前就显示小票（预结账之后）
                    {
                        orderedRows = setRequestsClass.tableInfoList[0].orderDishesList.Where(w => Commons.WindowCommon.CheckEqualSignZeroStringValue(w.backbilldetailedid, true) && w.freeflag != 1 && Commons.WindowCommon.GetCheckEqualSignZeroStringValueVoid(w.packageitemid, w.spellfooddetailedid)).ToList<getMenuByTableMenuListItem>();
                    }
                    else if (setRequestsClass.tableInfoList[0].status == 2)//厨打之后
                    {
                        orderedRows = setRequestsClass.tableInfoList[0].orderDishesList.Where(w => Commons.WindowCommon.CheckEqualSignZeroStringValue(w.backbilldetailedid, true) && w.freeflag != 1 && Commons.WindowCommon.GetCheckEqualSignZeroStringValueVoid(w.packageitemid, w.spellfooddetailedid) && w.ismealmark == 0 || w.ismealmark == 2).ToList<getMenuByTableMenuListItem>();
                    }
                    break;
            }
            // Each row is copied into a new object, so the netting below changes the copies and
            // not the rows in tableInfoList; the toppings and orderPractices lists are shared by
            // reference.
            foreach (var item in orderedRows)
            {
                getMenuByTableMenuListItem cg = new getMenuByTableMenuListItem();
                cg.backbilldetailedid = item.backbilldetailedid;
                cg.billdetailedid = item.billdetailedid;
                cg.count = item.count;
                cg.czcount = item.czcount;
                cg.dandiscountflag = item.dandiscountflag;
                cg.detailstatus = item.detailstatus;
                cg.discount = item.discount;
                cg.discountflag = item.discountflag;
                cg.dishesid = item.dishesid;
                cg.dishesname = item.dishesname;
                cg.dishesno = item.dishesno;
                cg.dnid = item.dnid;
                cg.dnname = item.dnname;
                cg.freeflag = item.freeflag;
                cg.isnoweighing = item.isnoweighing;
                cg.mnemonic = item.mnemonic;
                cg.ognname = item.ognname;
                cg.packageflag = item.packageflag;
                cg.packageitemid = item.packageitemid;
                cg.packagezfflag = item.packagezfflag;
                cg.orderPractices = new List<disheprice>();
                cg.orderPractices = item.orderPractices;
                // A null toppings list becomes an empty list, so later code can read
                // toppings.Count without a null check.
                if (item.toppings == null)
                {
                    cg.toppings = new List<Toppings>();
                }
                else
                {
                    cg.toppings = item.toppings;
                }
                cg.price = item.price;
                cg.pricea = item.pricea;
                cg.rcid = item.rcid;
                cg.remark = item.remark;
                cg.rpjiajiaamount = item.rpjiajiaamount;
                cg.sendtime = item.sendtime;
                cg.spellfooddetailedid = item.spellfooddetailedid;
                cousreList.Add(cg);
            }
            orderedRows = null;
            // Rows with a negative count are earlier returns; their backbilldetailedid points to
            // the original row, whose copy has the negative amounts added to it.
            foreach (var item in setRequestsClass.tableInfoList[0].orderDishesList.Where(w => w.count < 0).ToList<getMenuByTableMenuListItem>())
            {
                getMenuByTableMenuListItem cg = cousreList.Where(s => s.billdetailedid == item.backbilldetailedid).FirstOrDefault();
                if (cg != null)
                {
                    // Example: ordered 3, returned -1 leaves 2. A dish returned in full reaches 0
                    // and is removed by the positive-count filter that follows.
                    cg.count += item.count;
                    cg.czcount = cg.czcount + item.czcount;
                }
            }
            //进行判断退菜表菜品大于等于点菜表才进行筛空
            cousreList = cousreList.Where(co => co.count > 0).ToList<getMenuByTableMenuListItem>();
        }
        /// <summary>
        /// 获取Ome客用餐菜单
        /// </summary>
        private void GetOmpDishes(string tableNumber, string tableName, string resvOrder)
        {
            // The request names the table, reservation number, local IPv4 address and logged-in
            // operator, with fixed dningtype and orderDishBackFlag values.
            DishesMenuRequestsClass dishesMenuRequestsCls = new DishesMenuRequestsClass();
            dishesMenuRequestsCls.tableno = tableNumber;
            dishesMenuRequestsCls.resv_order = resvOrder;
            dishesMenuRequestsCls.computerip = Public.LocalIpV4HostIP;
            dishesMenuRequestsCls.epno = Public.LoginNo;
            dishesMenuRequestsCls.dningtype = 1;
            dishesMenuRequestsCls.orderDishBackFlag = 2;

            OrderDishesModel orderReturnsCls = new DishesQueryService().GetOrderDishes(dishesMenuRequestsCls, true);
            if (orderReturnsCls != null)
            {
                // Code "4022" shows a topmost reminder. Choosing to proceed calls this method
                // again with the same arguments, and it repeats while that code comes back and the
                // user keeps choosing it; declining uses any returned list.
                if (orderReturnsCls.code == "4022")
                {
                    bool isOmpOperate = new OmpOrderReminder() { Topmost = true }.ShowDialog().Value;

                    if (isOmpOperate)//进行人工处理
                    {
                        GetOmpDishes(tableNumber, tableName, resvOrder);
                    }
                    else if (orderReturnsCls.list != null && orderReturnsCls.list.Count > 0)
                    {
                        setRequestsClass.tableInfoList = orderReturnsCls.list;
                    }
                }
                else if (orderReturnsCls.code == "0")
                {
                    // Code "0" with a non-empty list replaces the table info; any other code, or a
                    // null response, leaves tableInfoList unchanged.
                    if (orderReturnsCls.list != null && orderReturnsCls.list.Count > 0)
                    {
                        setRequestsClass.tableInfoList = orderReturnsCls.list;
                    }
                }
            }
        }

        /// <summary>
        /// On unload the popup and focused-box references are dropped and the popup host is
        /// cleared; any exception here is swallowed.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                popupKeyboards = null;
                focusedTextBox = null;
                WindowShowDialog.Children.Clear();

            }
            catch (Exception)
            {
            }
        }
        #region 键盘事件

        /// <summary>
        /// 自定义键盘
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_PreviewMouseUp(object sender, RoutedEventArgs e)
        {
            // The text box takes focus first, and in numeric mode the popup opens only if it
            // exists and is closed.
            if (e != null)
            {
                e.Handled = true;
            }
            (sender as TextBox).Focus();
            if (!Public.isFullKeyboard)
            {
                if (popupKeyboards != null && !popupKeyboards.IsOpen)
                {
                    OpenKeyboards(sender as TextBox);
                }
            }
        }

        #region 键盘事件

        /// <summary>
        /// 展开键盘
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OpenKeyboards(TextBox tb)
        {
            // The popup is closed before it is moved to the new text box and opened again; it
            // stays open only while that box has keyboard focus.
            if (!Public.isFullKeyboard)
            {
                popupKeyboards.IsOpen = false;
                popupKeyboards.PlacementTarget = tb;
                focusedTextBox = tb;
                popupKeyboards.IsOpen = true;
                popupKeyboards.StaysOpen = tb.IsKeyboardFocused;

            }
        }

        /// <summary>
        /// 关闭键盘
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseKeyboards()
        {
            // Closing is skipped in full-keyboard mode and when no popup was created.
            if (!Public.isFullKeyboard)
            {
                if (popupKeyboards != null)
                {
                    popupKeyboards.IsOpen = false;
                }
            }
        }

        /// <summary>
        /// 创建键盘
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CreateKeyboards(TextBox textBox)
        {
            // The popup opens below its target with a slide animation and transparency allowed; it
            // starts closed.
            popupKeyboards = new Popup();
            popupKeyboards.AllowsTransparency = true;
            popupKeyboards.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            popupKeyboards.PopupAnimation = System.Windows.Controls.Primitives.PopupAnimation.Slide;
            popupKeyboards.IsOpen = false;
            // The keyboard is bound to the text box given here, txtbNamem from the constructor,
            // and its Close event closes the popup.
            KeyBoards keyboards = new KeyBoards(textBox);
            keyboards.Close += new KeyBoards.CloseHandler(this.KeyBoards_Close);
            popupKeyboards.Child = keyboards;
            // The popup is added to WindowShowDialog so that it belongs to this window's tree;
            // Window_Unloaded clears it again.
            WindowShowDialog.Children.Add(popupKeyboards);
        }

        /// <summary>
        /// 收起键盘
        /// </summary>
        private void KeyBoards_Close()
        {
            CloseKeyboards();
        }

        /// <summary>
        /// 窗体失去焦点且文本框失去焦点时关闭键盘
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Text_LostFocus(object sender, RoutedEventArgs e)
        {
            // Losing focus closes the popup the same way the keyboard's own close event does.
            CloseKeyboards();
        }
        #endregion

        #region 分页
        /// <summary>
        /// 页数总数
        /// </summary>
        int pageCount = 0;
        /// <summary>
        /// 分页向上按钮，键盘按键“+”等同于点击向上按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgUp_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Page up does nothing at offset 0; otherwise it moves one page of 240. Example: page
            // 3 at offset 480 goes to page 2 at offset 240.
            if (OffsetHeightForDishe <= 0)
            {
                return;
            }
            pageNum--;
            lblPage.Content = string.Format("{0}/{1}", pageNum, pageCount);//修改下页码栏
            OffsetHeightForDishe = OffsetHeightForDishe - 240;
            WPRetreatDishesSV.ScrollToVerticalOffset(OffsetHeightForDishe);
        }
        /// <summary>
        /// 分页向下按钮，鼠标滚轮向下滚动，
        /// 键盘按键“-”等同于点击向下按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgDown_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Page down stops at the last page or once the offset reaches the scrollable height,
            // so the offset cannot pass the end of the list.
            if (OffsetHeightForDishe >= WPRetreatDishesSV.ScrollableHeight || pageNum >= pageCount)
            {
                return;
            }
            pageNum++;
            lblPage.Content = string.Format("{0}/{1}", pageNum, pageCount);//修改下页码栏
            OffsetHeightForDishe = OffsetHeightForDishe + 240;
            WPRetreatDishesSV.ScrollToVerticalOffset(OffsetHeightForDishe);
        }
        #endregion

        private void WPRetreatDishesSV_MouseWheel(object sender, MouseWheelEventArgs e)
        {
        }

        private void WPRetreatDishes_MouseWheel(object sender, MouseWheelEventArgs e)
        {
        }

        /// <summary>
        /// 菜品单窗体的移动动画高度，每点一次向上向下按钮滚轮滚动 非触屏按键点击上下移动时要使用：+240 -240
        /// </summary>
        double OffsetHeightForDishe = 0.0;

        /// <summary>
        /// A touch on the search box gives it focus.
        /// </summary>
        private void TxtbNamem_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }
        #endregion
    }
}
