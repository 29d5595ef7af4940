/*
 * Handles the ordering window's function buttons: urging dishes, switching the ordered-dish list
 * between its two views, returning and transferring dishes, opening a new table, changing the
 * waiter, and searching dishes by number, mnemonic, Chinese name or scale barcode. Most handlers
 * log the action, close the on-screen keyboards, and open a modal dialog owned by this window,
 * reading only its true/false result; several first check a privilege through
 * APICommons.ValidatePrivilege and, for transfer and waiter change, fall back to Authorizations
 * and record the path in AuthorizationFlag. The code shares state with the rest of the window and
 * app: setRequestsClass.tableInfoList[0].orderDishesList, the gdAlreadyOrder rows, deskClass, the
 * static DishesTypeQiCai and BatchRemarkFromcls selections, and the barcode fields. Exceptions are
 * caught in each method and written to the log instead of being rethrown.
 */
#pragma warning disable 1591

namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Resources;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Ink;
    using System.Windows.Interop;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Imaging;
    using System.Windows.Media.TextFormatting;
    using System.Windows.Threading;
    using PelvaVia.Catering.Commons;
    using PelvaVia.Catering.Models;
    using PelvaVia.Catering.Models.Requests;
    using PelvaVia.Catering.Models.Returns;
    using PelvaVia.Catering.Plugger;
    using PelvaVia.Catering.Service.Dishes;
    using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
    using PelvaVia.Catering.WpfControls;

    /// <summary>
    /// DishesWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DishesWindow : Window, IPluginHost
    {
        #region 催菜
        /// <summary>
        /// 催菜
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdDishestype_MouseDown(object sender, RoutedEventArgs e)
        {
            // The handler can be called from code with a null e; when e is present, marking it
            // handled stops the routed event from reaching parent elements.
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                this.WriteLog(Application.Current.TryFindResource("str_UrgePrepared").ToString());//催菜
                this.CloseKeyboards();
                // Without the "Reminder" privilege no dialog opens and only the toast in the else
                // branch is shown.
                if (APICommons.ValidatePrivilege("Reminder"))//是否有催菜权限
                {
                    // Nothing is sent unless the urge dialog built by dishestype returns true;
                    // after that, the selection is read from the static DishesTypeQiCai and
                    // BatchRemarkFromcls state.
                    if (this.dishestype(lblFtNo.Tag.ToString(), lblFtName.Content.ToString()))//催菜画面
                    {
                        OpendishesTypeClass opendishesType = new OpendishesTypeClass();//开台迭代中选择的菜单切换菜配送需要赋值
                        opendishesType.isAll = 0;//催菜
                        opendishesType.tableNo = lblFtNo.Tag.ToString();
                        // Only TypeFlag 1 (by department) and 3 (by category) send a request; any
                        // other value skips both branches and goes straight to the list refresh
                        // below.
                        opendishesType.type = DishesTypeQiCai.TypeFlag;//选中催菜部门的类型(区分类别和部门)
                        if (DishesTypeQiCai.TypeFlag == 1)//选中部门催菜的
                        {
                            // With TypeFlag 1 and no selected departments, nothing is sent and
                            // TypeFlag and the list are not reset.
                            if (BatchRemarkFromcls.ReportCategoryFidList.Count > 0)//获取选中部门的集合
                            {
                                // Collects the distinct rcid strings of categories whose fatherid
                                // is a selected department and that have at least one row in
                                // gdAlreadyOrder. Example: department 10 selected, categories 11
                                // and 12 both have fatherid 10, ordered rows have rcId 11 and 11,
                                // so List ends as ["11"]; 12 is left out because nothing from it
                                // is ordered.
                                List<string> List = new List<string>();
                                for (int k = 0; k < BatchRemarkFromcls.ReportCategoryFidList.Count; k++)//遍历出部门的id
                                {
                                    for (int i = 0; i < BasicsStaticInformationClass.reportcategoryLists.Count; i++)
                                    {
                                        if (BatchRemarkFromcls.ReportCategoryFidList[k].reportcategoryfid == BasicsStaticInformationClass.reportcategoryLists[i].fatherid)//循环查询菜单
                                        {
                                            // This scan runs once for every pair of selected
                                            // department and child category, so its cost is
                                            // departments × categories × ordered rows.
                                            for (int j = 0; j < gdAlreadyOrder.Children.Count; j++)
                                            {
                                                // The cast expects every child of gdAlreadyOrder to
                                                // be an AlreadyOrderControl; any other child throws
                                                // and ends in the catch below without a request
                                                // being sent.
                                                AlreadyOrderControl alreadyOrderControl = (AlreadyOrderControl)gdAlreadyOrder.Children[j];//获取当前菜品信息
                                                if (alreadyOrderControl.menuclass.rcId == BasicsStaticInformationClass.reportcategoryLists[i].rcid)//当前菜的部门ID和加载共有的菜相比对部门id相同的删除
                                                {
                                                    // The empty-list branch and the linear search below
                                                    // together give the same result as a Contains check:
                                                    // each rcid is added once, in first-seen order.
                                                    if (List.Count == 0)//jihe加载共有的菜为空赛入
                                                    {
                                                        List.Add(BasicsStaticInformationClass.reportcategoryLists[i].rcid.ToString());//将相同的菜的id赛入
                                                    }
                                                    else//当存在相同的菜是删除
                                                    {
                                                        int alreadyAdded = 0;
                                                        for (int y = 0; y < List.Count; y++)//遍历当前集合数据
                                                        {
                                                            if (BasicsStaticInformationClass.reportcategoryLists[i].rcid.ToString() == List[y].ToString())//新添加的菜在之前加载的到数据相比是否相同
                                                            {
                                                                alreadyAdded = 1;
                                                                break;
                                                            }
                                                        }
                                                        if (alreadyAdded == 0)//不相同
                                                        {
                                                            List.Add(BasicsStaticInformationClass.reportcategoryLists[i].rcid.ToString());//将部门类别ID赛入集合
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                opendishesType.reportCategoryList = List;
                                DishesOperateService OpenDishesOperateService = new DishesOperateService();
                                OpenDishesOperateService.GetOpenDishes(opendishesType, true);//保存后切换菜品配送
                                // Resetting TypeFlag to 0 and clearing the shared list after
                                // sending keeps the next urge from reusing this selection.
                                DishesTypeQiCai.TypeFlag = 0;//重置
                                DishesTypeQiCai.list.Clear();//重置
                                opendishesType = null;
                            }
                        }
                        else if (DishesTypeQiCai.TypeFlag == 3)//选中类别的催菜
                        {
                            // reportCategoryList is given the same list instance as
                            // DishesTypeQiCai.list, not a copy, and that instance is emptied by
                            // the Clear call after GetOpenDishes returns.
                            opendishesType.reportCategoryList = DishesTypeQiCai.list;//获取选中类别的id
                            DishesOperateService OpenDishesOperateService = new DishesOperateService();
                            OpenDishesOperateService.GetOpenDishes(opendishesType, true);//保存后切换菜品配送
                            DishesTypeQiCai.TypeFlag = 0;//重置
                            DishesTypeQiCai.list.Clear();//重置
                            opendishesType = null;
                        }

                        // Forces the ordered list into one fixed state after an urge. If the label
                        // Tag is "1" it is set to 0 here, so gdAlreadySum_MouseDown sees "0"; if
                        // it was already "0", the same happens. Either way the call ends with Tag
                        // 1, the str_Summary text and AlreadyOrder_Load(table, 0, 1).
                        var gdAlreadySum = this.FindName("gdAlreadySum") as StackPanel;
                        var txt = gdAlreadySum.FindName("txtbNamema") as TextBlock;
                        if (txt.Tag.ToString() == "1")
                        {
                            txt.Text = Application.Current.TryFindResource("str_Detail").ToString();//明细
                            txt.Tag = 0;
                        }
                        // Passing null for e skips the Handled step in that handler.
                        this.gdAlreadySum_MouseDown(gdAlreadySum, null);
                    }
                }
                else
                {
                    // Toast shows the localized no-permission message over grdDishes.
                    Toast.makeText(grdDishes, Application.Current.TryFindResource("str_Youdonthaveauthoritytourgedish").ToString()).show();//无催菜权限
                }
            }
            catch (Exception ex)
            {
                this.WriteLog("grdDishestype_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 催菜
        /// </summary>
        /// <returns></returns>
        private bool dishestype(string tableno, string tablename1)
        {
            try
            {
                // Rows whose ordered count, net of later returns, is still positive; this list is
                // passed to the DishesType dialog.
                List<getMenuByTableMenuListItem> AlreadyOrderlist = new List<getMenuByTableMenuListItem>();//保存已点菜品数量没有催和加急的
                // One entry per parent department for ordered rows with detailstatus 1.
                List<OrderReportcategoryClassList> OrderReportcategoryClassList = new List<OrderReportcategoryClassList>();//保存已点加急的类别
                // One entry per parent department for ordered rows with detailstatus 0.
                List<OrderReportcategoryClassList> OrderReportcategoryList = new List<OrderReportcategoryClassList>();//保存已点催菜的部门
                OrderReportcategoryClassList OrderReportcategoryI = null;
                bool OrderReportcategoryListFlag = true;
                // t is 1-based and the row read is t-1. The inner scans start at gdAlreadyOrder
                // index t, so they only see UI rows after position t-1, which relies on
                // gdAlreadyOrder children being in the same order as orderDishesList.
                for (int t = 1; t <= setRequestsClass.tableInfoList[0].orderDishesList.Count; t++) //遍历该台位下已点菜品
                {
                    var alreadyOrder = setRequestsClass.tableInfoList[0].orderDishesList[t - 1];//获取该台位下某菜品信息

                    // For rows with a category id, rcfid is overwritten on the shared order item
                    // with the fatherid of the matching second-level category; rows with rcid 0 or
                    // no match keep their rcfid.
                    if (alreadyOrder.rcid != 0)
                    {
                        var reportcategory = BasicsStaticInformationClass.reportcategoryErJiLists.Where(s => s.rcid == alreadyOrder.rcid).FirstOrDefault();//描点老数据的rcfid的问题菜品类
                        if (reportcategory != null)
                        {
                            alreadyOrder.rcfid = reportcategory.fatherid;
                        }
                    }

                    // A new category object is made for each row because
                    // OrderReportcategoryListAdd stores the instance itself; reusing one object
                    // would make list entries share fields.
                    OrderReportcategoryI = new OrderReportcategoryClassList();
                    var AlreadyOrders = new getMenuByTableMenuListItem();
                    OrderReportcategoryListFlag = true;
                    // Only positive-count rows are considered here; negative-count rows are return
                    // rows and are only counted against a positive row in the loop below.
                    if (alreadyOrder.count > 0)//判断该菜品数量大于0时
                    {
                        // First pass: adds the negative counts of later rows with the same dish
                        // number, dnid, practices, freeflag and discount, and whose
                        // backbilldetailedid is this row's billdetailedid. Example: count 2 with
                        // returns of -1 and -1 gives 1, then 0, so the flag turns false and the
                        // dish is left out entirely.
                        double allalreadyOrdercount = alreadyOrder.count;
                        for (int ii = t; ii < this.gdAlreadyOrder.Children.Count; ii++)//遍历已点UI货品清单 计算扣退数量总和
                        {
                            AlreadyOrderControl alreadyOrderControl = (AlreadyOrderControl)gdAlreadyOrder.Children[ii];//获取菜单信息
                            if (alreadyOrderControl.menuclass.dishesNo == alreadyOrder.dishesno && alreadyOrderControl.menuclass.count < 0 //菜品数量同时小于0且菜单信息相同的数量和已加载的菜品数量做相加
                                && alreadyOrderControl.menuclass.dnId == alreadyOrder.dnid && dishesApiClass.CheckEntity(alreadyOrderControl.menuclass.orderPractices, alreadyOrder.orderPractices)
                                && alreadyOrderControl.menuclass.freeflag == alreadyOrder.freeflag && alreadyOrderControl.menuclass.discount == alreadyOrder.discount /*口味做法相同*/
                                && alreadyOrderControl.menuclass.backbilldetailedid == alreadyOrder.billdetailedid)/*或者退菜的id为当前点的菜*/
                            {
                                allalreadyOrdercount += alreadyOrderControl.menuclass.count;//菜品数量相加
                                if (allalreadyOrdercount == 0)//当相加为零时
                                {
                                    OrderReportcategoryListFlag = false;
                                    break;
                                }
                            }
                        }
                        // Second pass, only when the dish was not fully returned: adds later
                        // positive rows that match on dish, dnid, practices, toppings, freeflag
                        // and discount, starting from the net left after the first pass. Example:
                        // count 2, one return of -1, then a matching later row of 1 gives 2.
                        if (OrderReportcategoryListFlag)//为假时不做任何处理，开始存储已经存在的菜品和已退的菜品总和
                        {
                            for (int ii = t; ii < this.gdAlreadyOrder.Children.Count; ii++)//遍历已点UI货品清单 //计算加总数量
                            {
                                AlreadyOrderControl alreadyOrderControl = (AlreadyOrderControl)this.gdAlreadyOrder.Children[ii];//获取菜单信息
                                if (alreadyOrderControl.menuclass.dishesNo == alreadyOrder.dishesno && alreadyOrderControl.menuclass.count > 0 &&//判断菜品数量大于零，菜单信息相同数量和已加载的菜品数量做相加
                                    alreadyOrderControl.menuclass.dnId == alreadyOrder.dnid && dishesApiClass.CheckEntity(alreadyOrderControl.menuclass.orderPractices, alreadyOrder.orderPractices) &&
                                    dishesApiClass.CheckEntityToppings(alreadyOrderControl.menuclass.toppingsList, alreadyOrder.toppings)
                                    && alreadyOrderControl.menuclass.freeflag == alreadyOrder.freeflag && alreadyOrderControl.menuclass.discount == alreadyOrder.discount)/*口味做法相同*/
                                {
                                    allalreadyOrdercount += alreadyOrderControl.menuclass.count;
                                    if (allalreadyOrdercount == 0)
                                    {
                                        break;
                                    }
                                }
                            }
                            // Only dishes with a positive net count go into AlreadyOrderlist and
                            // have their category checked.
                            if (allalreadyOrdercount > 0)//当菜品数量加退菜数量数量大于0时
                            {
                                AlreadyOrderlistVoid2(AlreadyOrderlist, alreadyOrder, AlreadyOrders);
                                // Uses the first reportcategoryLists entry whose rcid matches and
                                // then stops. Packed categories (packflag not 0) are skipped, and
                                // detailstatus values other than 0 and 1 add to neither list.
                                for (int ii = 0; ii < BasicsStaticInformationClass.reportcategoryLists.Count; ii++)//从查询菜单中查询
                                {
                                    if (alreadyOrder.rcid == BasicsStaticInformationClass.reportcategoryLists[ii].rcid)//菜品部门id与查询类别id对应
                                    {
                                        if (alreadyOrder.rcid == BasicsStaticInformationClass.reportcategoryLists[ii].rcid && BasicsStaticInformationClass.reportcategoryLists[ii].packflag == 0 && alreadyOrder.detailstatus == 0)//当都满足时未催状态的添加
                                        {
                                            OrderReportcategoryListAdd(OrderReportcategoryList, OrderReportcategoryI, ii);
                                        }
                                        if (alreadyOrder.rcid == BasicsStaticInformationClass.reportcategoryLists[ii].rcid && BasicsStaticInformationClass.reportcategoryLists[ii].packflag == 0 && alreadyOrder.detailstatus == 1)//当都满足时加急状态的添加
                                        {
                                            OrderReportcategoryListAdd(OrderReportcategoryClassList, OrderReportcategoryI, ii);
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                // The dialog gets the table number and name plus the three lists built above; its
                // true/false result decides whether the caller sends an urge request.
                DishesType ShowDishesType = new DishesType(tableno, tablename1, OrderReportcategoryClassList, OrderReportcategoryList, AlreadyOrderlist);
                ShowDishesType.Owner = this;
                ShowDishesType.ShowInTaskbar = false;
                ShowDishesType.Background.Opacity = 0.7;
                bool? b = ShowDishesType.ShowDialog();
                // Any exception, including one from the dialog, is logged and reported as false,
                // so the caller does nothing.
                return b.Value;
            }
            catch (Exception ex)
            {
                this.WriteLog("dishestype出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return false;
            }
        }
        /// <summary>
        /// 根据数据从数据库中获取该台位下已点菜品
        /// </summary>
        /// <param name="AlreadyOrderlist2"></param>
        /// <param name="alreadyOrder"></param>
        /// <param name="AlreadyOrders2"></param>
        static void AlreadyOrderlistVoid2(List<getMenuByTableMenuListItem> AlreadyOrderlist2, getMenuByTableMenuListItem alreadyOrder, getMenuByTableMenuListItem AlreadyOrders2)
        {
            try
            {
                // Reassigning the parameter only changes the local copy of the reference; the
                // caller's AlreadyOrders object is unchanged, and the list receives the
                // alreadyOrder item itself.
                AlreadyOrders2 = alreadyOrder;
                AlreadyOrderlist2.Add(AlreadyOrders2);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 类别
        /// </summary>
        /// <param name="categories">添加类别的集合</param>
        /// <param name="OrderReportcategoryI">已点菜的类型的</param>
        /// <param name="ii"></param>
        static void OrderReportcategoryListAdd(List<OrderReportcategoryClassList> categories, OrderReportcategoryClassList OrderReportcategoryI, int ii)
        {
            // The list keeps at most one entry per fatherid, filled from the first child category
            // seen. Example: categories 11 and 12 both under father 10; if 11 arrives first, 12 is
            // not added.
            if (categories.Count == 0)//如果OrderReportcategoryList集合无数量
            {
                OrderReportcategoryI.autooutlibrary = BasicsStaticInformationClass.reportcategoryLists[ii].autooutlibrary;
                OrderReportcategoryI.brandid = BasicsStaticInformationClass.reportcategoryLists[ii].brandid;
                OrderReportcategoryI.businesstype = BasicsStaticInformationClass.reportcategoryLists[ii].businesstype;
                OrderReportcategoryI.fatherid = BasicsStaticInformationClass.reportcategoryLists[ii].fatherid;
                OrderReportcategoryI.fathername = BasicsStaticInformationClass.reportcategoryLists[ii].fathername;
                OrderReportcategoryI.fatherno = BasicsStaticInformationClass.reportcategoryLists[ii].fatherno;
                OrderReportcategoryI.isdownload = BasicsStaticInformationClass.reportcategoryLists[ii].isdownload;
                OrderReportcategoryI.order = BasicsStaticInformationClass.reportcategoryLists[ii].order;
                OrderReportcategoryI.packflag = BasicsStaticInformationClass.reportcategoryLists[ii].packflag;
                OrderReportcategoryI.rcid = BasicsStaticInformationClass.reportcategoryLists[ii].rcid;
                OrderReportcategoryI.rcname = BasicsStaticInformationClass.reportcategoryLists[ii].rcname;
                categories.Add(OrderReportcategoryI);
            }
            else
            {
                int fatherAlreadyListed = 0;
                // z is 1-based, so categories[z - 1] walks the list from its first element.
                for (int z = 1; z <= categories.Count; z++) //循环OrderReportcategoryList集合
                {
                    if (BasicsStaticInformationClass.reportcategoryLists[ii].fatherid == categories[z - 1].fatherid)//判断点菜对应的fatherid是否相同 相同则不再添加
                    {
                        fatherAlreadyListed = 1;
                        break;
                    }
                }
                // When an entry with the same fatherid already exists, the passed-in object is
                // dropped and nothing is changed.
                if (fatherAlreadyListed == 0)
                {
                    OrderReportcategoryI.brandid = BasicsStaticInformationClass.reportcategoryLists[ii].brandid;
                    OrderReportcategoryI.businesstype = BasicsStaticInformationClass.reportcategoryLists[ii].businesstype;
                    OrderReportcategoryI.fatherid = BasicsStaticInformationClass.reportcategoryLists[ii].fatherid;
                    OrderReportcategoryI.fathername = BasicsStaticInformationClass.reportcategoryLists[ii].fathername;
                    OrderReportcategoryI.fatherno = BasicsStaticInformationClass.reportcategoryLists[ii].fatherno;
                    OrderReportcategoryI.isdownload = BasicsStaticInformationClass.reportcategoryLists[ii].isdownload;
                    OrderReportcategoryI.order = BasicsStaticInformationClass.reportcategoryLists[ii].order;
                    OrderReportcategoryI.packflag = BasicsStaticInformationClass.reportcategoryLists[ii].packflag;
                    OrderReportcategoryI.rcid = BasicsStaticInformationClass.reportcategoryLists[ii].rcid;
                    OrderReportcategoryI.rcname = BasicsStaticInformationClass.reportcategoryLists[ii].rcname;
                    categories.Add(OrderReportcategoryI);
                }
            }
        }
        #endregion
        #region 菜品总数
        /// <summary>
        /// 菜品总数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gdAlreadySum_MouseDown(object sender, RoutedEventArgs e)
        {
            // gdAlreadySum_MouseDown is also called from code with a null e, for example after an
            // urge.
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                this.WriteLog(Application.Current.TryFindResource("str_Summaryordereddishes").ToString());//查看已点菜品总览
                // The sender must be a StackPanel that can resolve txtbNamema; if it is not a
                // StackPanel, the FindName call throws and the catch logs it, and a missing label
                // makes both branches skip.
                var txt = (sender as StackPanel).FindName("txtbNamema") as TextBlock;
                // Tag is set in code as the int 0 or 1 but compared through ToString, so both the
                // int and a string "0" or "1" from markup match.
                if (txt != null && txt.Tag.ToString() == "1")
                {
                    // Tag "1" switches to the other view: label set to str_Detail, mingxi image,
                    // rows loaded with (1, 0), gdAlreadyOrder.Tag 1 and DetailOpen hidden.
                    // DetailTakeBack_MouseDown runs first here but last in the other branch.
                    this.DetailTakeBack_MouseDown(null, null);
                    txt.Text = Application.Current.TryFindResource("str_Detail").ToString();//明细
                    txt.Tag = 0;
                    Uri uri = new Uri(@"pack://application:,,,/PelvaVia.Catering.Images;component/dishes/mingxi.png");
                    this.imghuizong.Source = new System.Windows.Media.Imaging.BitmapImage(uri);
                    this.AlreadyOrder_Load(lblFtNo.Tag.ToString(), 1, 0);
                    this.gdAlreadyOrder.Tag = 1;
                    this.DetailOpen.Visibility = Visibility.Hidden;
                }
                else if (txt != null && txt.Tag.ToString() == "0")
                {
                    // Tag "0" switches back: label set to str_Summary, huizong image, rows loaded
                    // with (0, 1) and gdAlreadyOrder.Tag 0, and only then is
                    // DetailTakeBack_MouseDown called.
                    txt.Text = Application.Current.TryFindResource("str_Summary").ToString();//总览
                    txt.Tag = 1;
                    Uri uri = new Uri(@"pack://application:,,,/PelvaVia.Catering.Images;component/dishes/huizong.png");
                    this.imghuizong.Source = new System.Windows.Media.Imaging.BitmapImage(uri);
                    this.AlreadyOrder_Load(lblFtNo.Tag.ToString(), 0, 1);
                    this.gdAlreadyOrder.Tag = 0;
                    this.DetailTakeBack_MouseDown(null, null);
                }
            }
            catch (Exception ex)
            {
                this.WriteLog("gdAlreadySum_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        #endregion
        #region 退菜
        /// <summary>
        /// 退菜
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void backdishes_MouseDown(object sender, RoutedEventArgs e)
        {
            try
            {
                if (e != null)
                {
                    e.Handled = true;
                }
                this.WriteLog(Application.Current.TryFindResource("str_Dishwithdraw").ToString());//退菜
                CloseKeyboards();
                // The window is refreshed with refreshDishesWindow(0) only when the RetreatDish
                // dialog returns true; a cancelled dialog or a logged exception leaves the screen
                // as it is.
                if (backDishes(lblFtNo.Tag.ToString()))//退菜权限验证
                {
                    refreshDishesWindow(0);//退菜操作完成刷新画面
                }
            }
            catch (Exception ex)
            {
                this.WriteLog("backdishes_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 退菜
        /// </summary>
        /// <param name="tableno">台位号</param>
        /// <returns></returns>
        private bool backDishes(string tableno)
        {
            try
            {
                // The dialog gets the table number, the table name and the reservation order from
                // deskClass.
                RetreatDish RetreatDishes = new RetreatDish(tableno, deskClass.strTableName, deskClass.resv_order);
                RetreatDishes.Owner = this;
                RetreatDishes.ShowInTaskbar = false;
                RetreatDishes.Background.Opacity = 0.7;
                bool? result = RetreatDishes.ShowDialog();
                return result.Value;
            }
            catch (Exception ex)
            {
                this.WriteLog("backDishes出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return false;
            }
        }
        #endregion
        #region 转菜
        /// <summary>
        /// 转菜
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void turndishes_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                this.WriteLog(Application.Current.TryFindResource("str_Transferpartofordered").ToString());//转部分已点菜
                CloseKeyboards();
                // With the privilege, AuthorizationFlag is 0; otherwise Authorizations is asked
                // for "TurnDishes" and, on success, AuthorizationFlag is set to 1 before the
                // dialog opens. The window is refreshed whatever turnDishes returns, unlike the
                // return-dish handler.
                if (APICommons.ValidatePrivilege("TurnDishes"))
                {
                    AuthorizationFlag = 0;
                    turnDishes(lblFtNo.Tag.ToString(), lblFtName.Content.ToString());
                    refreshDishesWindow(0);
                }
                else
                {
                    if (Authorizations(1, deskClass.strTableNo, "", "TurnDishes", 1))
                    {
                        AuthorizationFlag = 1;
                        turnDishes(lblFtNo.Tag.ToString(), lblFtName.Content.ToString());
                        refreshDishesWindow(0);
                    }
                }
            }
            catch (Exception ex)
            {
                this.WriteLog("turndishes_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 转菜菜品选择界面
        /// </summary>
        /// <param name="tableno"></param>
        /// <param name="tablename"></param>
        /// <returns></returns>
        private bool turnDishes(string tableno, string tablename)
        {
            try
            {
                List<getMenuByTableMenuListItem> AlreadyOrderlist = new List<getMenuByTableMenuListItem>();//保存已点菜品
                // Only rows with byDishesId 0 are offered for transfer; the empty list made on the
                // line above is replaced by this filtered copy.
                AlreadyOrderlist = setRequestsClass.tableInfoList[0].orderDishesList.Where(o => o.byDishesId == 0).ToList();//获取已点菜品
                // The dialog gets the table, the filtered rows and deskClass.resv_order; its
                // true/false result is returned to the caller.
                DishOut DishOuts = new DishOut(tableno, tablename, AlreadyOrderlist, deskClass.resv_order);
                DishOuts.Owner = this;
                DishOuts.ShowInTaskbar = false;
                DishOuts.Background.Opacity = 0.7;
                bool? result = DishOuts.ShowDialog();
                return result.Value;
            }
            catch (Exception ex)
            {
                this.WriteLog("turnDishes出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return false;
            }
        }
        #endregion

        #region  开台
        /// <summary>
        /// 开台按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NewOpenTable_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                this.WriteLog("NewOpenTable按下事件");
                // Items still in gdOrder are cleared through BackChoice, with checkButton set
                // first, before the new-table dialog opens.
                if (this.gdOrder.Children.Count > 0)//判断签字联是否有菜品
                {
                    this.checkButton = true;
                    this.BackChoice();//清除签字联
                }
                // If the new-table dialog is cancelled or fails, the current table and deskClass
                // stay as they are, although the items in gdOrder have already been cleared above.
                if (this.newOpenTableFrom())//开台界面
                {
                    this.gdOrder.Children.Clear();//清除单据

                    // The new table is taken (last argument 1) before the current one is released
                    // (last argument 0); if taking it fails, the old table stays held and
                    // deskClass is not replaced.
                    if (BillTableUsing(getNewOpenTableClass.strTableNo, "", Public.LoginNo, "", 1)) //占有的台位重新占台
                    {
                        BillTableUsing(lblFtNo.Tag.ToString(), "", Public.LoginNo, "", 0);//开台替换的台位
                        // deskClass is rebuilt from getNewOpenTableClass before the refresh, so
                        // refreshDishesWindow(1) works on the new table.
                        this.deskClass = new DeskClass();
                        this.deskClass.strTableNo = getNewOpenTableClass.strTableNo;
                        this.deskClass.strTableName = getNewOpenTableClass.strTableName;
                        this.deskClass.tableid = getNewOpenTableClass.tableid;
                        this.deskClass.blid = getNewOpenTableClass.blid;
                        // If the refresh reports false, the new table is released again with last
                        // argument 0; the old table is not taken back.
                        if (this.refreshDishesWindow(1) == false)
                        {
                            BillTableUsing(deskClass.strTableNo, "", Public.LoginNo, "", 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.WriteLog("NewOpenTable_Click出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 跳转至开台画面
        /// </summary>
        /// <returns></returns>
        private bool newOpenTableFrom()
        {
            try
            {
                NewOpenTable openTableFrom = new NewOpenTable();
                openTableFrom.Background.Opacity = 0.7;
                openTableFrom.Owner = this;
                openTableFrom.ShowInTaskbar = false;
                bool? resulta = openTableFrom.ShowDialog();
                return resulta.Value;
            }
            catch (Exception ex)
            {
                this.WriteLog("newOpenTableFrom出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return false;
            }
        }
        #endregion

        #region 换人
        /// <summary>
        /// 换人按钮跳转至换人界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnChangeWaiter_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                this.WriteLog("btnChangeWaiter按下事件");
                // The same privilege-or-authorization pattern as transfer: AuthorizationFlag is 0
                // when the user holds "ChangeWaiter" and 1 when Authorizations grants it, and the
                // dialog does not open if both fail.
                if (APICommons.ValidatePrivilege("ChangeWaiter"))
                {
                    this.AuthorizationFlag = 0;
                    this.ChangeWaiter();
                }
                else
                {
                    if (Authorizations(1, deskClass.strTableNo, "", "ChangeWaiter", 1))
                    {
                        this.AuthorizationFlag = 1;
                        this.ChangeWaiter();
                    }
                }
            }
            catch (Exception ex)
            {
                this.WriteLog("btnChangeWaiter_Click出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 换人界面及名称
        /// </summary>
        private void ChangeWaiter()
        {
            try
            {
                // The waiter label changes only when the ChangeWaiter dialog returns true; the new
                // values are taken from the static WPuser fields.
                if (this.changeWaiterFrom())//跳转至换人界面
                {
                    this.WaiterName.Content = PelvaVia.Catering.Models.Returns.WPuser.WPusername;//服务员名称
                    // TabIndex holds WPuser.WPTabIndex as data here, not a focus order.
                    this.WaiterName.TabIndex = PelvaVia.Catering.Models.Returns.WPuser.WPTabIndex;//判断是否为外卖
                    // The waiter number is kept in the label's Tag, with the display name in
                    // Content.
                    this.WaiterName.Tag = PelvaVia.Catering.Models.Returns.WPuser.WPuserno;//传服务员id
                }
            }
            catch (Exception ex)
            {
                this.WriteLog("ChangeWaiter出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 换人界面
        /// </summary>
        /// <returns></returns>
        private bool changeWaiterFrom()
        {
            try
            {
                ChangeWaiter changeWaiterfrom = new ChangeWaiter();
                changeWaiterfrom.Owner = this;
                changeWaiterfrom.ShowInTaskbar = false;
                changeWaiterfrom.Background.Opacity = 0.7;
                bool? resulta = changeWaiterfrom.ShowDialog();
                return resulta.Value;
            }
            catch (Exception ex)
            {
                this.WriteLog("changeWaiterFrom出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return false;
            }
        }
        #endregion
        #region 菜品搜索
        /// <summary>
        /// 获取焦点时数字键盘清空上次的搜索文本
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DishesNoToSearch_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Whitespace-only text is set to empty, for example "  " becomes "". The change
                // raises TextChanged, which runs a search that finds nothing.
                if (DishesNoToSearch.Text.ToString().Trim().Length == 0)
                {
                    this.DishesNoToSearch.Text = "";
                }
                // In full-keyboard mode an empty box hides the search result panel gdDishesSV.
                if (Public.isFullKeyboard && this.DishesNoToSearch.Text == "")
                {
                    this.gdDishesSV.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                this.WriteLog("DishesNoToSearch_GotFocus出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 当查询文本框文本改变时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DishesNoToSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Every text change starts a new search; the state argument is not used.
                this.SearchDishesList(null);
            }
            catch (Exception ex)
            {
                this.WriteLog("DishesNoToSearch_TextChanged出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 搜索菜品数据
        /// </summary>
        /// <param name="statue"></param>
        private void SearchDishesList(object statue)
        {
            try
            {
                // The search is queued on the dispatcher and runs after this handler returns. The
                // surrounding try only covers queuing, so exceptions inside the lambda are not
                // logged by this catch.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    string orgno = "";

                    if (Public.isFullKeyboard && DishesNoToSearch.Text == "")
                    {
                        this.gdDishesSV.Visibility = Visibility.Hidden;
                    }
                    // Trimmed empty text ends the search, leaving the previous results as they
                    // were apart from the full-keyboard hide above.
                    if (DishesNoToSearch.Text.ToString().Trim() != "")
                    {
                        orgno = DishesNoToSearch.Text.ToString().Trim();
                        #region 条码秤专区
                        // The barcode fields are reset on every search so values parsed from an
                        // earlier barcode do not carry over.
                        setBarCodeParameterInitialization();
                        // With an empty dish list the search does nothing at all, not even clear
                        // the results.
                        if (setRequestsClass.dihsesListKd.Count > 0)
                        {
                            if (ValidateUtil.IsNumber(orgno))
                            {
                                // Numeric text in barcode format is resolved through
                                // GetDishByBarcode, which also fills barCodeDishesNo,
                                // barCodeQuantityOrWeightCount and barCodeUnitnoproperty. A null
                                // result means an unrecognized barcode and an empty one means no
                                // dish; both clear the box, show a toast and stop.
                                if (BasicsStaticInformationClass.CheckBarcodeBool(orgno))
                                {
                                    searchDishesInfoList = BasicsStaticInformationClass.GetDishByBarcode(orgno, out barCodeDishesNo, out barCodeQuantityOrWeightCount, out barCodeUnitnoproperty);
                                    if (searchDishesInfoList == null)
                                    {
                                        this.DishesNoToSearchCler();
                                        Toast.makeText(grdDishes, Application.Current.TryFindResource("str_UnrecognizedBarcodeType").ToString()).show();//条码无法识别
                                        return;
                                    }
                                    if (searchDishesInfoList.Count == 0)
                                    {
                                        this.DishesNoToSearchCler();
                                        Toast.makeText(grdDishes, Application.Current.TryFindResource("str_Thedishwasnotfound").ToString()).show();//未找到该菜品
                                        return;
                                    }
                                    // A barcode whose unit property is 1 and whose quantity is
                                    // over 999 is rejected the same way; barcode results are not
                                    // limited to 20.
                                    if (barCodeUnitnoproperty == 1 && barCodeQuantityOrWeightCount > 999)
                                    {
                                        this.DishesNoToSearchCler();
                                        Toast.makeText(grdDishes, Application.Current.TryFindResource("str_Thenumbercannotexceed999").ToString()).show();//数量不可超过999
                                        return;
                                    }
                                }
                                else
                                {
                                    // Plain numbers match a dish number or a mnemonic containing
                                    // the text, ignoring case, plus the extra matches from
                                    // GetDishesContainsVoid, and only the first 20 are kept.
                                    // Example: "12" matches dish number "1203".
                                    searchDishesInfoList = setRequestsClass.dihsesListKd.Where(o => o.dishesno.Contains(orgno) || o.mnemonic.ToUpper().Contains(orgno.ToUpper())).ToList();
                                    searchDishesInfoList.AddRange(BasicsStaticInformationClass.GetDishesContainsVoid(setRequestsClass.dihsesListKd, orgno, searchDishesInfoList));
                                    searchDishesInfoList = searchDishesInfoList.Take(20).ToList();
                                }
                            }
                            else if (ValidateUtil.IsHasCHZN(orgno))
                            {
                                // Text with Chinese characters is matched only against dish names,
                                // taking the first 20.
                                searchDishesInfoList = setRequestsClass.dihsesListKd.Where(o => o.dishesname.Contains(orgno)).Take(20).ToList();
                            }
                            else
                            {
                                // Other text uses the same number-or-mnemonic matching as plain
                                // numbers, also capped at 20.
                                searchDishesInfoList = setRequestsClass.dihsesListKd.Where(o => o.dishesno.Contains(orgno) || o.mnemonic.ToUpper().Contains(orgno.ToUpper())).ToList();
                                searchDishesInfoList.AddRange(BasicsStaticInformationClass.GetDishesContainsVoid(setRequestsClass.dihsesListKd, orgno, searchDishesInfoList));
                                searchDishesInfoList = searchDishesInfoList.Take(20).ToList();
                            }
                            #endregion

                            // In full-keyboard mode results are shown in the mnemonic panel;
                            // otherwise the panel is hidden and the results are loaded into the
                            // main dish grid starting at page 1.
                            if (Public.isFullKeyboard)
                            {
                                this.gdDishesSV.Visibility = Visibility.Visible;
                                LoadMnemonicGrdDishes(searchDishesInfoList);
                            }
                            else
                            {
                                //搜索结果隐藏起来
                                this.gdDishesSV.Visibility = Visibility.Hidden;
                                this.LoadGridDishes(searchDishesInfoList, setRequestsClass.colnumber, setRequestsClass.dishesPageSize, 1, 0, 0);
                            }
                        }
                    }
                }), null);
            }
            catch (Exception ex)
            {
                this.WriteLog("SearchDishesList出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 条码秤查询菜品条码初始化
        /// </summary>
        private void setBarCodeParameterInitialization()
        {
            // -1 marks "no barcode parsed" for quantity and unit property, and an empty string
            // marks it for the dish number.
            barCodeDishesNo = "";
            barCodeQuantityOrWeightCount = -1;
            barCodeUnitnoproperty = -1;
        }
        /// <summary>
        /// 菜品查询字符串
        /// </summary>
        /// <param name="DishesNoToSearchStr"></param>
        /// <returns></returns>
        private string getDishesNoToSearchStr(string DishesNoToSearchStr)
        {
            // For numeric text in barcode format this returns barCodeDishesNo, which holds a value
            // only after SearchDishesList has parsed that barcode; all other text is returned
            // unchanged, for example "1203" as "1203".
            string DishesNoToSearchStrNew = "";
            if (ValidateUtil.IsNumber(DishesNoToSearchStr))//数字
            {
                if (BasicsStaticInformationClass.CheckBarcodeBool(DishesNoToSearchStr))
                {
                    DishesNoToSearchStrNew = barCodeDishesNo;
                }
                else
                {
                    DishesNoToSearchStrNew = DishesNoToSearchStr;
                }
            }
            else
            {
                DishesNoToSearchStrNew = DishesNoToSearchStr;
            }
            return DishesNoToSearchStrNew;
        }
        #endregion
    }
}
