/*
 * Loads the detail lines of a set-meal dish from DishesQueryService and rebuilds its main and side
 * dishes in this window, carrying over choices already made for that set. The constructor gathers
 * matching rows from the caller's pending-order grid (by packagedetailedid) and from the
 * already-ordered grid (by packageitemid). It then sets up the price and count boxes, queues empty
 * cells for the side-dish panel, queries the service and hands off to packDetailLoad.
 * packDetailLoad walks the returned lines, main dishes (pdtype 1) first and side dishes (pdtype 2)
 * second, reading the pending list when the set has no send time and the already-ordered list
 * otherwise, and passes each built MenuClass to grdOrderAdd with its quantity. The two gathered
 * lists are shared state that packDetailLoad reads, removing main-dish rows as it reuses them, and
 * the out parameter packageLoaded reports whether loading succeeded.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.FastFood.FastFoodControl;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service.Dishes;
using PelvaVia.Catering.Service.User;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.WpfControls;
using OrderEdit = PelvaVia.Catering.WpfControls.OrderEdit;

namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    /// 套餐详情界面逻辑
    /// </summary>
    public partial class DishesPackDetailsWindow : Window
    {
        DishesClass dishesClass;
        TextBox se;
        string tableno;
        private Grid gdOrderDC = new Grid();
        private Grid gdAlreadyOrder = new Grid();
        /// <summary>
        /// 0 means the pending grid holds OrderEdit controls; any other value means it holds
        /// OrderControl controls, as the constructor's scan shows.
        /// </summary>
        int gdOrderFlag;
        private PelvaVia.Catering.WpfControls.PackageDishes.PackDishesControls DishesCtl;
        /// <summary>
        /// Colors parsed from WPF color strings once, when the window is created.
        /// </summary>
        System.Windows.Media.Color colorLightGray = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("LightGray");
        System.Windows.Media.Color colorc6c6c6 = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#c6c6c6");
        System.Windows.Media.Color colorWhite = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("White");
        System.Windows.Media.Color color0f8a72 = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#0f8a72");
        System.Windows.Media.Color color666666 = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#666666");
        System.Windows.Media.Color colord9edf7 = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#d9edf7");
        System.Windows.Media.Color brushblack = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("black");
        System.Windows.Media.Color colorf2f2f2 = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#f2f2f2");
        List<getDishesPackReturnsClass> searchDishesInfoList = new List<getDishesPackReturnsClass>();
        private int KCDishesPanelRows = 6;//可选菜品面板行
        private int KCDishesPanelColumns = 4;//可选菜品面板列
        /// <summary>
        /// Set in the constructor from the side-dish grid's real row and column definitions, so it
        /// can differ from the 6 × 4 given by the two fields above.
        /// </summary>
        private int KCDishesPanelRowColsCount;
        /// <summary>
        /// Distinct rpdid values of the non-main lines; its count decides whether the rdb5 paging
        /// button is shown, at five ids per page.
        /// </summary>
        private List<int> PackDetailIDTmpList = new List<int>();
        /// <summary>
        /// Lines returned by the service for this set after the guqingflag filter; packDetailLoad
        /// treats pdtype 1 lines as main dishes and pdtype 2 lines as side dishes.
        /// </summary>
        private List<getDishesPackReturnsClass> PackDetailList = new List<getDishesPackReturnsClass>();
        private List<getDishesPackReturnsClass> PackDetailTmpList = new List<getDishesPackReturnsClass>();
        private int dishesPages;//菜品面板中数据有几页
        private int dishesCurentPage;//菜品面板中数据当前页
        private MenuClass PackageDetailBackMenuCls = new MenuClass();
        List<MenuDishesPrice> unitChoiceList = new List<MenuDishesPrice>();
        List<Remarks> remaksChoiceList = new List<Remarks>();
        private string remarkTemporary = "";
        List<Toppings> toppingsChoiceList = new List<Toppings>();
        List<disheprice> DPracticeTmpList = new List<disheprice>();
        /// <summary>
        /// Number of sets already sent; 0 makes main-dish quantities come from the txtbEcou box
        /// instead.
        /// </summary>
        double tcCount;
        List<reportcategory> dishSecendList;
        /// <summary>
        /// Pending rows of this set taken from the caller's grid; packDetailLoad removes each
        /// main-dish row it reuses, so identical main dishes map to separate rows.
        /// </summary>
        private List<MenuClass> gdOrderDCMenuClassList = new List<MenuClass>();
        /// <summary>
        /// Already-ordered rows of this set with a positive count that no order line points back to
        /// through backbilldetailedid.
        /// </summary>
        private List<MenuClass> gdAlreadyOrderMenuClassList = new List<MenuClass>();
        private int DengJiaoFlag;
        /// <summary>
        /// 1 starts from empty grids; any other value edits an existing set using the caller's
        /// grids.
        /// </summary>
        int isAddType;
        private double FuCaiKeXuanMaxCount;
        private string barCodeDishesNo = "";
        private double barCodeQuantityOrWeightCount = -1;
        private int barCodeUnitnoproperty = -1;
        private Popup popupKeyboards;
        private TextBox focusedTextBox;
        private int currentPage = 1;
        /// <summary>
        /// Ends either with packageLoaded 1 after the lines are loaded, or with the service message
        /// shown, the window closed and packageLoaded 0, so callers should check it before using
        /// the window.
        /// </summary>
        public DishesPackDetailsWindow(PelvaVia.Catering.Models.DishesClass dishesClass, string tableNo, int BzFlag, Grid gdAlreadyOrder, Grid gdOrders, int gdOrderFlag, out int packageLoaded, double tcCountTmp, int isAdd, int sellflag, bool RemarkBool, int dningtype = 1, int editName = 0)
        {
            InitializeComponent();
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
            this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
            isAddType = isAdd;
            // A new set gets fresh empty grids and skips gathering earlier choices.
            if (isAdd == 1)
            {
                gdOrderDC = new Grid();
                this.gdAlreadyOrder = new Grid();
            }
            else
            {
                gdOrderDC = gdOrders;
                gdOrderDCMenuClassList = new List<MenuClass>();
                // Each pending control of this set (same packagedetailedid) is flagged with
                // IsChoiceDishesPractice 1 and remembered; the control type read follows
                // gdOrderFlag, and controls of the other type fail the null check and are skipped.
                for (int i = 0; i < gdOrderDC.Children.Count; i++)
                {
                    if (gdOrderFlag == 0)
                    {
                        OrderEdit orderEditTmp = gdOrderDC.Children[i] as OrderEdit;
                        if (orderEditTmp != null && orderEditTmp.menuclass.packagedetailedid == dishesClass.packagedetailedid)
                        {
                            orderEditTmp.menuclass.IsChoiceDishesPractice = 1;
                            gdOrderDCMenuClassList.Add(orderEditTmp.menuclass);
                        }
                    }
                    else
                    {
                        OrderControl orderEditTmpFast = gdOrderDC.Children[i] as OrderControl;
                        if (orderEditTmpFast != null && orderEditTmpFast.MenuCls.packagedetailedid == dishesClass.packagedetailedid)
                        {
                            orderEditTmpFast.MenuCls.IsChoiceDishesPractice = 1;
                            gdOrderDCMenuClassList.Add(orderEditTmpFast.MenuCls);
                        }
                    }
                }
                this.gdAlreadyOrder = gdAlreadyOrder;
                // Already-ordered rows qualify when they share packageitemid, have a positive
                // count, and no line in the first table entry's orderDishesList refers to them
                // through backbilldetailedid.
                for (int i = 0; i < this.gdAlreadyOrder.Children.Count; i++)
                {
                    AlreadyOrderControl AlreadyOrderCtlEdit = this.gdAlreadyOrder.Children[i] as AlreadyOrderControl;
                    if (AlreadyOrderCtlEdit != null && AlreadyOrderCtlEdit.menuclass.packageitemid == dishesClass.packageitemid
                        && AlreadyOrderCtlEdit.menuclass.count > 0 && setRequestsClass.tableInfoList[0].orderDishesList.Where(o => o.backbilldetailedid == AlreadyOrderCtlEdit.menuclass.billdetailedid).Count() == 0)
                    {
                        AlreadyOrderCtlEdit.menuclass.IsChoiceDishesPractice = 1;
                        gdAlreadyOrderMenuClassList.Add(AlreadyOrderCtlEdit.menuclass);
                    }
                }
                // Each topping's addprice is reset to its pricea on the gathered rows before
                // packDetailLoad reuses them.
                foreach (MenuClass item in gdAlreadyOrderMenuClassList)
                {
                    foreach (Toppings toppings in item.toppingsList)
                    {
                        toppings.addprice = toppings.pricea;
                    }
                }
            }
            tcCount = tcCountTmp;//套餐份数
            if (editName == 0)
            {
                lblDishesName.IsEnabled = false;
            }
            this.gdOrderFlag = gdOrderFlag;
            this.dishesClass = dishesClass;
            if (RemarkBool)
            {
                txtbBz.Visibility = Visibility.Visible;
            }
            else
            {
                txtbBz.Visibility = Visibility.Hidden;
            }
            // These values go into static holders, so each window opened overwrites what the
            // previous one stored.
            dishesEditorFromcls.remark = dishesClass.remark;
            dishesEditorFromcls.dishesstatus = dishesClass.detailStatus;
            PelvaVia.Catering.Models.Returns.BatchRemarkFromcls.TaoCanRemark = dishesClass.TaoCanRemark;
            PelvaVia.Catering.Models.Returns.BatchRemarkFromcls.TaoCanRemarkTemp = dishesClass.TaoCanRemarkTemp;
            this.tableno = tableNo;
            dishespackdetailfromcls.statusflag = 0;
            lblDishesName.Text = dishesClass.dishesName;
            // The price box is editable when the dish allows price changes or isatwillpack is 1;
            // otherwise it is read-only, borderless and its focus and text handlers are detached.
            // Both paths show the first dishesdns price with two decimals.
            if (dishesClass.dishesChangpriceFlag == 1||dishesClass.isatwillpack==1) //允许修改菜品价格
            {
                txtbTckCou.IsReadOnly = false;
                txtbTckCou.Text = dishesClass.dishesdns[0].pricea.ToString("F2");
            }
            else
            {
                txtbTckCou.IsReadOnly = true;
                txtbTckCou.BorderThickness = new Thickness(0, 0, 0, 0);
                txtbTckCou.LostFocus -= txtbTckCou_LostFocus;
                txtbTckCou.GotFocus -= txtbTckCou_GotFocus;
                txtbTckCou.TextChanged -= txtbTckCou_TextChanged;
                txtbTckCou.Text = dishesClass.dishesdns[0].pricea.ToString("F2");

            }
            // An existing isatwillpack set on the OrderEdit grid with no sets sent starts the
            // count box at 1; packDetailLoad divides side-dish quantities by packageCount under
            // the same condition so they match that single set.
            if (isAddType == 0 && gdOrderFlag == 0 && tcCount == 0 &&
                dishesClass.isatwillpack == 1)
            {
                txtbEcou.Text = "1";
            }
            else
            {
                txtbEcou.Text = dishesClass.packageCount.ToString();
            }
            KCDishesPanelRowColsCount = grdPackDetailFuDishes.RowDefinitions.Count * grdPackDetailFuDishes.ColumnDefinitions.Count;
            // Every cell of the side-dish grid gets an empty placeholder through
            // Dispatcher.BeginInvoke, which queues the work, so the cells are added after the
            // constructor returns rather than at once.
            for (int KCDishesRow = 0; KCDishesRow < grdPackDetailFuDishes.RowDefinitions.Count; KCDishesRow++)
            {
                for (int KCDishesColumn = 0; KCDishesColumn < grdPackDetailFuDishes.ColumnDefinitions.Count; KCDishesColumn++)
                {
                    grdPackDetailFuDishes.Dispatcher.BeginInvoke(new DelegateDishesCtlVoid(grdPackDetailFuDishesAddVoid),
                        new MenuClass() { orderPractices = new List<disheprice>(), toppingsList = new List<Toppings>() }, new getDishesPackReturnsClass(), KCDishesRow, KCDishesColumn);
                }
            }

            #region 改成标签分类，套餐另外处理
            // The request is keyed by the set's dish id, the table, the sell flag and the dining
            // type.
            dishesPackRequestsClass reqClass = new dishesPackRequestsClass();
            reqClass.pdid = dishesClass.dishesId;
            reqClass.tableno = tableno;
            reqClass.sellflag = sellflag;
            reqClass.dningtype = dningtype;
            ApiModel<getDishesPackReturnsClass> clsApimodelFuCai = new DishesQueryService().GetPackageDetail(reqClass, true);
            // A null response or any code other than "0" shows the service message and closes the
            // window with packageLoaded 0. The `?.` lets the box open even when there is no response.
            if (clsApimodelFuCai == null || clsApimodelFuCai.code != "0")//未查询到菜品
            {
                new MsgBox(System.Windows.Application.Current.TryFindResource("str_Systemnote").ToString(), clsApimodelFuCai?.msg,
                MsgBoxButton.OK)
                {
                    ShowInTaskbar = false
                }.ShowDialog();
                packageLoaded = 0;
                WindowShowDialog.Children.Clear();
                Close();
            }
            else
            {
                #region 初始化常用和明细
                // A null list becomes empty, so the loops in packDetailLoad add nothing.
                PackDetailList = clsApimodelFuCai.list ?? new List<getDishesPackReturnsClass>();
                // When GuQingOnOffBool is false, lines with guqingflag -2 are removed before
                // anything else reads the list.
                if(!PelvaVia.Catering.Commons.Public.GuQingOnOffBool)
                {
                    PackDetailList = PackDetailList.Where(s => s.guqingflag != -2).ToList();
                }
                // Each line takes the fatherid of the second-level category whose rcid equals its
                // rcId.
                if (PackDetailList!=null) //指定显示大类
                {
                    foreach (getDishesPackReturnsClass getDishesPackReturnsClsTmp in PackDetailList)
                    {
                        getDishesPackReturnsClsTmp.fatherid = BasicsStaticInformationClass.reportcategoryErJiLists.FirstOrDefault(w => w.rcid.Equals(getDishesPackReturnsClsTmp.rcId)).fatherid;
                    }
                }
                    Api.WriteLog("dishespackdetailwindowCount:",PackDetailList.Count.ToString());
                #endregion
                PackDetailIDTmpList = new List<int>();
                // Example: non-main lines with rpdid 3, 3 and 7 give [3, 7].
                PackDetailIDTmpList = PackDetailList.Where(o => o.pdtype != 1).Select(oo => oo.rpdid).ToList().Distinct().ToList();
                // Passes the set's packageitemid, packagedetailedid, send time and sent-set count;
                // packDetailLoad also reads PackDetailList, PackDetailIDTmpList and the two
                // gathered lists filled above.
                packDetailLoad(dishesClass.packageitemid, dishesClass.packagedetailedid, dishesClass.sendtime, tcCountTmp);
                // packageLoaded 1 tells the caller the set details loaded. 0 means the window already
                // closed itself.
                packageLoaded = 1;
            }
            #endregion
        }
        /// <summary>
        /// An empty sendtimes means the set is still pending and rows come from the pending list;
        /// any other value means it was sent and rows come from the already-ordered list.
        /// </summary>
        private void packDetailLoad(string itemid, string detailitemid, string sendtimes, double tcCount)
        {
            // Pages of five ids, rounded up: 7 ids give 7 / 5 + 1 = 2 pages, so rdb5 shows; 5 ids
            // give exactly 1 page, so it hides.
            if ((PackDetailIDTmpList.Count % 5 == 0 ? PackDetailIDTmpList.Count / 5 : PackDetailIDTmpList.Count / 5 + 1) > 1)
            {
                rdb5.Visibility = Visibility.Visible;
            }
            else
            {
                rdb5.Visibility = Visibility.Hidden;
            }
            gdrdbRefresh();
            // A sent set hides the count and remark inputs and the original-price total, and shows
            // the sent-set count when it is non-zero.
            if (sendtimes != "")
            {
                dcNum.Visibility = Visibility.Hidden;
                txtbBz.Visibility = Visibility.Hidden;
                if (tcCount != 0)
                {
                    tcNum.Visibility = Visibility.Visible;
                    txtTcNum.Text = tcCount.ToString();
                }
                spTotalOriginalPriceOfDishes.Visibility = Visibility.Hidden;
            }
            else
            {
                // A pending isatwillpack set hides the count input and shows the original-price
                // total instead.
                if (dishesClass.isatwillpack == 1)
                {
                    dcNum.Visibility = Visibility.Hidden;
                    spTotalOriginalPriceOfDishes.Visibility = Visibility.Visible;
                }
            }
            #region 菜
            MenuClass NewMenuCls = new MenuClass();
            List<getDishesPackReturnsClass> cls = PackDetailList.Where(o => o.pdtype == 1).ToList();
            for (int i = 0; i < cls.Count; i++)
            {
                NewMenuCls = DishesMethodClass.DishesPackReturnsClassToMenuClass(cls[i], itemid, detailitemid);
                Double SetMealTcCount = 0;
                // Main-dish quantity is the line count times the set count: a line count of 2 with
                // txtbEcou "3" gives 6, and with tcCount 2 it gives 4. txtbEcou is read through
                // Double.Parse, so it must hold a number here.
                if (tcCount == 0)
                {
                    SetMealTcCount = cls[i].count * Double.Parse(txtbEcou.Text);
                }
                else
                {
                    SetMealTcCount = cls[i].count * tcCount;
                }

                if (sendtimes == "")
                {
                    // A pending row matches on dishesId, dnId, packageZfFlag 1, rpdid and this
                    // set's packagedetailedid; its toppings, remarks, status and practices move to
                    // the new row, and the row is removed so the next identical main dish takes a
                    // different one.
                    if (gdOrderDCMenuClassList.Count > 0)
                    {
                        MenuClass menuClassTmp = null;
                        for (int j = 0; j < gdOrderDCMenuClassList.Count; j++)
                        {
                            menuClassTmp = gdOrderDCMenuClassList[j];
                            if (menuClassTmp != null && menuClassTmp.dishesId == NewMenuCls.dishesId && menuClassTmp.dnId == NewMenuCls.dnId
                                && menuClassTmp.packageZfFlag == 1 && menuClassTmp.rpdid == NewMenuCls.rpdid && menuClassTmp.packagedetailedid == detailitemid)
                            {
                                NewMenuCls.toppingsList = menuClassTmp.toppingsList;
                                NewMenuCls.remark = menuClassTmp.remark;
                                NewMenuCls.remarkTemp = menuClassTmp.remarkTemp;
                                NewMenuCls.detailStatus = menuClassTmp.detailStatus;
                                NewMenuCls.orderPractices = menuClassTmp.orderPractices;
                                gdOrderDCMenuClassList.Remove(menuClassTmp);
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // A sent main row matches on packageZfFlag 1, dishesId, dnId and
                    // packageitemid; practices and billdetailedid are kept, toppings are rebuilt
                    // by setAlreadyListToppings from the row's toppings, its count and the new
                    // quantity, and the row is removed so it is used once.
                    for (int j = 0; j < gdAlreadyOrderMenuClassList.Count; j++)
                    {
                        MenuClass menuClassTmp = gdAlreadyOrderMenuClassList[j];
                        if (menuClassTmp.packageZfFlag == 1 && NewMenuCls.dishesId == menuClassTmp.dishesId
                            && NewMenuCls.dnId == menuClassTmp.dnId && NewMenuCls.packageitemid == menuClassTmp.packageitemid)
                        {
                            NewMenuCls.orderPractices = menuClassTmp.orderPractices;
                            NewMenuCls.billdetailedid = menuClassTmp.billdetailedid;
                            NewMenuCls.toppingsList = new List<Toppings>();
                            NewMenuCls.toppingsList = dishesApiClass.setAlreadyListToppings(menuClassTmp.toppingsList, menuClassTmp.count, SetMealTcCount);
                            gdAlreadyOrderMenuClassList.Remove(menuClassTmp);
                            break;                           
                        }
                    }
                }
                // Each main line is added even when no earlier row matched, with the quantity
                // computed above.
                grdOrderAdd(NewMenuCls, SetMealTcCount, cls[i]);
            }
            #endregion
            #region 辅
            MenuClass menuClass = new MenuClass();
            List<getDishesPackReturnsClass> clsFu = PackDetailList.Where(o => o.pdtype == 2).ToList();
            for (int i = 0; i < clsFu.Count; i++)
            {
                menuClass = new MenuClass();
                if (sendtimes == "")
                {
                    menuClass = new MenuClass();
                    // This branch runs while the pending list still has rows, and main-dish
                    // removals above can empty it; then no defaults are added and every matching
                    // row is added, with no break or removal.
                    if (gdOrderDCMenuClassList.Count > 0)
                    {
                        MenuClass menuClassTmp = null;
                        menuClass = new MenuClass();
                        for (int j = 0; j < gdOrderDCMenuClassList.Count; j++)
                        {
                            menuClass = new MenuClass();
                            menuClassTmp = gdOrderDCMenuClassList[j];
                            if (menuClassTmp != null && menuClassTmp.dishesId == clsFu[i].dishesid && menuClassTmp.dnId == clsFu[i].dnid
                                && menuClassTmp.packageZfFlag == 2 && menuClassTmp.rpdid == clsFu[i].rpdid && menuClassTmp.packagedetailedid == detailitemid )
                            {
                                menuClass = DishesMethodClass.DishesPackReturnsClassToMenuClass(clsFu[i], itemid, detailitemid);
                                // Price comes from the pending row and pricea is set to that same
                                // price; toppings go into a new list through Clone.
                                menuClass.price = menuClassTmp.price;
                                menuClass.pricea = menuClassTmp.price;
                                menuClass.toppingsList = menuClassTmp.toppingsList.Select(item => (Toppings)item.Clone()).ToList();
                                menuClass.remark = menuClassTmp.remark;
                                // The name is carried over only for lines with changnameFlag 1.
                                if (menuClass.changnameFlag == 1)
                                {
                                    menuClass.dishesname = menuClassTmp.dishesname;
                                }
                                menuClass.remarkTemp = menuClassTmp.remarkTemp;
                                menuClass.detailStatus = menuClassTmp.detailStatus;
                                menuClass.orderPractices = menuClassTmp.orderPractices;
                                ///大份变数量
                                var editorMenuNum = menuClassTmp.count;
                                // Under the same condition that set the count box to 1, the row
                                // count is divided by packageCount and rounded to two decimals: a
                                // count of 3 with packageCount 2 gives 1.5. Toppings are then
                                // recomputed by setToppingsList from the new and old counts.
                                if (isAddType == 0 && gdOrderFlag == 0 && tcCount == 0 &&
                                    dishesClass.isatwillpack == 1)
                                {
                                    //套餐下辅料数量变真小份
                                    editorMenuNum = Math.Round(menuClassTmp.count / dishesClass.packageCount,2);
                                    if (menuClass.toppingsList != null && menuClass.toppingsList.Count > 0)
                                    {
                                        //套餐下辅料配料数量变真小份
                                        menuClass.toppingsList = PublicClass.setToppingsList(editorMenuNum, 1,
                                            menuClass.toppingsList, menuClassTmp.count);
                                    }
                                }

                                grdOrderAdd(menuClass, editorMenuNum, clsFu[i]);
                            }
                        }
                    }
                    else
                    {
                        // With no pending rows left, only lines with isdefaultdishes 1 and a
                        // guqingflag other than -2 are preselected, each with quantity 1 on a
                        // cloned MenuClass.
                        if (clsFu[i].isdefaultdishes == 1 && clsFu[i].guqingflag != -2)
                        {
                            grdOrderAdd((MenuClass)DishesMethodClass.DishesPackReturnsClassToMenuClass(clsFu[i], itemid, detailitemid).Clone(), 1, clsFu[i]);
                        }
                    }
                }
                else
                {
                    menuClass = new MenuClass();
                    // Sent side dishes are rebuilt only when tcCount is 0; with a non-zero tcCount
                    // no side-dish row is added.
                    txtbBz.Visibility = Visibility.Hidden;
                    if (tcCount == 0)
                    {
                        menuClass = new MenuClass();
                        for (int j = 0; j < gdAlreadyOrderMenuClassList.Count; j++)
                        {
                            menuClass = new MenuClass();
                            MenuClass menuClassTmp = gdAlreadyOrderMenuClassList[j];
                            // Sent side rows match on packageZfFlag 2, dishesId, dnId, this itemid
                            // and rpdid, and every match is added, not just the first.
                            if (menuClassTmp.packageZfFlag == 2 && menuClassTmp != null
                                && menuClassTmp.dishesId == clsFu[i].dishesid && menuClassTmp.dnId == clsFu[i].dnid
                                && menuClassTmp.packageitemid == itemid && menuClassTmp.packageZfFlag == 2 && menuClassTmp.rpdid == clsFu[i].rpdid)
                            {
                                menuClass = DishesMethodClass.DishesPackReturnsClassToMenuClass(clsFu[i], itemid, detailitemid);
                                menuClass.remark = menuClassTmp.remark;
                                if (menuClass.changnameFlag == 1)
                                {
                                    // For lines with changnameFlag 1 the stored name loses its
                                    // first character before reuse.
                                    menuClass.dishesname = menuClassTmp.dishesname.Substring(1);
                                }
                                menuClass.toppingsList = new List<Toppings>();
                                menuClass.billdetailedid = menuClassTmp.billdetailedid;
                                menuClass.orderPractices = menuClassTmp.orderPractices;
                                // Each topping is added as the same object once per loop step up
                                // to its count: a topping with count 3 becomes three entries.
                                foreach (Toppings item in menuClassTmp.toppingsList)
                                {
                                    for (int i1 = 0; i1 < item.count; i1++)
                                    {
                                        menuClass.toppingsList.Add(item);
                                    }
                                }
                                // The quantity is the sent row's own count.
                                grdOrderAdd(menuClass, menuClassTmp.count, clsFu[i]);
                            }
                        }
                    }
                }
            }
            #endregion
            // After all rows are added, the added-price label shows doubleAddPrice with two
            // decimals.
            addPrice.Text = doubleAddPrice().ToString("F2");
        }

        /// <summary>
        /// Total count of sent side-dish rows sharing dishesId, rpdid, packageitemid and dnId with
        /// the given row; the sum is 0 when none match.
        /// </summary>
        private double AlreadyPackageOrderDetailSumCount(MenuClass AlreadyOrderMenuCls)
        {
            return gdAlreadyOrderMenuClassList.Where(o => o.packageZfFlag == 2 && o.dishesId == AlreadyOrderMenuCls.dishesId
            && o.rpdid == AlreadyOrderMenuCls.rpdid && o.packageitemid == AlreadyOrderMenuCls.packageitemid && o.dnId == AlreadyOrderMenuCls.dnId).Sum(oo => oo.count);
        }
        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void quxiao_Click(object sender, RoutedEventArgs e)
        {
            // e can be null when the handler is called directly rather than raised by a click.
            if (e != null)
            {
                e.Handled = true;
            }
            // Reports the cancel to the ShowDialog caller, clears the WindowShowDialog container,
            // then closes the window.
            this.DialogResult = false;
            WindowShowDialog.Children.Clear();
            Close();
        }
    }
}
