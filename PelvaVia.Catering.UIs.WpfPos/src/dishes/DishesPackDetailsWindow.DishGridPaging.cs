/*
 * Pages candidate dishes into a fixed grid of PackDishesControls cells for the set-meal detail
 * window, keeps the chosen-dish list gdOrder and its price totals, and handles the quantity box,
 * the search box and the on-screen keyboards. Binding clamps the requested page and queues
 * LoadGridDishes. LoadGridDishes collapses the cells, works out the page count, reorders the list
 * through TuiFiltration when tcCount is non-zero, and queues one DishesCtlVoidVisibleOrCollapsed1
 * call per cell. The call for the bottom-right cell chooses between the footer control and the
 * next-page label. Fields such as dishesPages, dishesCurentPage, DishesCtl, FuCaiKeXuanMaxCount
 * and se carry state between these methods. CheckPackageOrderControlRulebool gates additions, and
 * doubleAddPrice with gdOrderCount recompute the surcharge and original-price totals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.PosInfos;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.WpfControls.PackageDishes;

namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    public partial class DishesPackDetailsWindow : Window
    {
        /// <summary>
        /// Returns false and shows a toast at the first rule the addition of addCount portions
        /// would break, and true when none is broken. Limits that scale with the set quantity
        /// multiply by the number typed in txtbEcou, so ordering 3 sets triples them.
        /// </summary>
        private bool CheckPackageOrderControlRulebool(MenuClass menuclass, getDishesPackReturnsClass getDishesPackReturnsCls, double addCount)
        {
            #region
            //三个规则约束
            //1目前得到执行（可以暂时提交并不需要约束的）
            //2组约束
            //3套餐约束
            if (getDishesPackReturnsCls.guqingflag == -2)
            {
                // A guqingflag of -2 rejects the dish before any count rule is checked.
                string cantMakeToast_str = System.Windows.Application.Current.TryFindResource("str_Thedishhasbeensoldoutpleasechooseotherdishes").ToString();
                Toast.makeText(gdDishespackdetail, cantMakeToast_str).show();
                return false;
            }
            // Rows with rpdtype 1 are the side dishes counted in TuiFiltration, and they skip both
            // the group cap and the per-dish cap below.
            if (getDishesPackReturnsCls.rpdtype != 1)
            {
                // Group cap: everything already chosen in this rpdid group plus the new amount may
                // not pass mandatoryNum times the set quantity. For example, mandatoryNum 2 with
                // quantity "3" allows 6, so 5 chosen plus addCount 2 gives 7 and is refused.
                if (rpdMaxCountSum(getDishesPackReturnsCls.rpdid) + addCount > getDishesPackReturnsCls.mandatoryNum * Convert.ToDouble(txtbEcou.Text))
                {
                    Toast.makeText(gdDishespackdetail, System.Windows.Application.Current.TryFindResource("str_Thisgrouphasalreadymettheselectionrulesandisnotallowedtocontinueaddingdish").ToString()).show();
                    return false;
                }
                // Per-dish cap: the amount of this dish already in the order plus addCount may not
                // pass maxcount times the set quantity; the toast appends that scaled limit.
                if (PackageOrdeMaxCountSum(menuclass) + addCount > menuclass.maxcount * Convert.ToDouble(txtbEcou.Text))
                {
                    Toast.makeText(gdDishespackdetail, System.Windows.Application.Current.TryFindResource("str_Themaximumordernumberofthisdishis").ToString() + menuclass.maxcount * Convert.ToDouble(txtbEcou.Text)).show();
                    return false;
                }
            }

            //套餐可退菜数量跟随套餐菜品数量而变化
            if (menuclass.TaoCanMaxTuiCount != 0)
            {
                // A non-zero TaoCanMaxTuiCount marks a returnable dish, which LoadGridDishes sets
                // in return mode. The dish's own count plus addCount is first held to
                // TaoCanDetailMaxTuiCount.
                if ((menuclass.count + addCount) > menuclass.TaoCanDetailMaxTuiCount)
                {
                    Toast.makeText(gdDishespackdetail, System.Windows.Application.Current.TryFindResource("str_Thenumberofwithdrawalsismorethanthenumberofordereddishes1").ToString()).show();
                    return false;
                }
                // Then the total for this dish already in the order plus addCount is held to the
                // returnable amount. Both breaches show the same message.
                if (PackageOrdeMaxCountSum(menuclass) + addCount > menuclass.TaoCanMaxTuiCount)
                {
                    Toast.makeText(gdDishespackdetail, System.Windows.Application.Current.TryFindResource("str_Thenumberofwithdrawalsismorethanthenumberofordereddishes1").ToString()).show();
                    return false;
                }
            }
            #endregion
            return true;
        }

        /// <summary>
        /// 已点菜列表菜品的数量 -1
        /// </summary>
        private void OrderEditTxtbJian_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            // Marking the event handled stops it from bubbling to the order row's other handlers.
            if (e != null) e.Handled = true;

            try
            {
                // The minus TextBlock must sit in a StackPanel inside a Grid that is the direct
                // content of a PackageOrderControl. Any other layout leaves a null in this chain,
                // and the resulting exception is caught and logged below.
                TextBlock textBlock = sender as TextBlock;

                StackPanel stackPanel = textBlock.Parent as StackPanel;
                Grid grid = stackPanel.Parent as Grid;
                PackageOrderControl packageOrderControl = grid.Parent as PackageOrderControl;
                // The quantity box and the topping panel are looked up by name inside that row
                // control, not on the window.
                TextBox txtEcou = (packageOrderControl as PackageOrderControl).FindName("txtbEcou") as TextBox;
                StackPanel spTopping = (packageOrderControl as PackageOrderControl).FindName("spTopping") as StackPanel;

                if (packageOrderControl != null)
                {
                    // A row at count 1 is removed from gdOrder instead of going to 0, so the order
                    // list never shows a zero-quantity row.
                    if (packageOrderControl.menuclass.count - 1 < 1)
                    { //count < 1 那么需要隐藏
                        gdOrder.Children.Remove(packageOrderControl);
                    }
                    else
                    {
                        // setPackageOrderCtl gets the new quantity taken from the box before count
                        // is decremented. The box and count are then set to the same lowered
                        // value.
                        setPackageOrderCtl(Convert.ToInt32(txtEcou.Text) - 1, 1, packageOrderControl, txtEcou, spTopping);

                        packageOrderControl.menuclass.count -= 1;
                        txtEcou.Text = packageOrderControl.menuclass.count.ToString();
                    }
                    // Removing a row or lowering its count changes the surcharge. doubleAddPrice
                    // also calls gdOrderCount, so the original-price total is refreshed by the
                    // same call.
                    addPrice.Text = doubleAddPrice().ToString("F2");
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("DishesPackDetailsWindow:", "OrderEditTxtbJian_MouseLeftButtonUp出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 分页加载菜品
        /// </summary>
        private void LoadGridDishes(List<getDishesPackReturnsClass> JsonModellist, int currentPage)
        {
            try
            {
                // Hides the first KCDishesPanelRowColsCount cells, indexes that count minus 1 down
                // to 0, before refilling. Cells left without an item get a blank load queued
                // below, and the footer child at index KCDishesPanelRowColsCount is handled by
                // GrdDishesLastOneVisibility.
                for (int i = KCDishesPanelRowColsCount - 1; i >= 0; i--)
                {
                    DishesCtl = null;
                    DishesCtl = grdPackDetailFuDishes.Children[i] as PackDishesControls;
                    if (DishesCtl != null)
                    {
                        if (DishesCtl.Visibility == Visibility.Visible)
                            DishesCtl.Visibility = Visibility.Collapsed;
                    }
                }

                int count = JsonModellist.Count();

                int itemStartNumber = 0;//要加载的第一个菜的position
                // One cell fewer than the panel count is used as the items per page, which is the
                // step used both for the page count and for the start index.
                int endpage = KCDishesPanelRowColsCount - 1;//最后一页
                if (count > KCDishesPanelRowColsCount)
                {
                    // Ceiling division by the per-page step. With 12 cells (step 11) and 23
                    // dishes, 23 % 11 is 1, so there are 23 / 11 + 1 = 3 pages. When the dishes
                    // fit in the cells, dishesPages is 1.
                    dishesPages = count % endpage == 0 ? count / endpage : (count / endpage) + 1;
                }
                else
                {
                    dishesPages = 1;
                }

                #region 起始点
                // Every branch comes to (currentPage - 1) * step, which is 0 for page 1. With step
                // 11, page 3 starts at item 22.
                if (currentPage != dishesPages)
                {
                    itemStartNumber = (currentPage - 1) * endpage;
                }
                else
                {
                    if (currentPage == 1)
                    {
                        itemStartNumber = 0;
                    }
                    else
                    {
                        itemStartNumber = (currentPage - 1) * endpage;
                    }
                }
                #endregion

                // Runs after count is read. TuiFiltration only reorders the same items in place,
                // so count stays right, and in return mode returnable dishes come first and fill
                // the earliest pages.
                TuiFiltration(JsonModellist);  //要标记出可退菜品进行过滤和置顶

                // Each cell's queued call receives the MenuClass reference that is current when
                // BeginInvoke runs. Reassigning DishesClaTmp for the next cell does not change the
                // reference already handed to an earlier call.
                MenuClass DishesClaTmp = new MenuClass();
                for (int prowi = 0; prowi < KCDishesPanelRows; prowi++)
                {
                    for (int colnumberi = 0; colnumberi < KCDishesPanelColumns; colnumberi++)
                    {
                        // itemStartNumber moves on by one per cell, so the rows are filled left to
                        // right, top to bottom, from the page start.
                        if (itemStartNumber < count)
                        {
                            DishesClaTmp = DishesMethodClass.DishesPackReturnsClassToMenuClass(JsonModellist[itemStartNumber], dishesClass.packageitemid, dishesClass.packagedetailedid);
                            // tcCount non-zero means return mode. Each dish shows only with its
                            // remaining returnable amount from AlreadyPackageOrderDetailSumCount.
                            if (tcCount != 0)
                            {
                                double tuicount = AlreadyPackageOrderDetailSumCount(DishesClaTmp);
                                
                                // A dish with nothing left to return gets a blank cell. The
                                // increment and continue skip the increment at the end of the
                                // loop, so the index still moves by exactly one.
                                if (tuicount <= 0)
                                {
                                    DishesClaTmp = new MenuClass();
                                    DishesClaTmp.orderPractices = new List<disheprice>();
                                    grdPackDetailFuDishes.Dispatcher.BeginInvoke(new DelegateDishesCtlVoidVisibleOrCollapsed(DishesCtlVoidVisibleOrCollapsed1), DishesClaTmp, new getDishesPackReturnsClass(), prowi, colnumberi, currentPage, count);
                                    itemStartNumber++;
                                    continue;
                                }
                                // This value feeds the return caps in
                                // CheckPackageOrderControlRulebool.
                                DishesClaTmp.TaoCanMaxTuiCount = tuicount;
                            }
                            // Cell updates are queued on the grid's dispatcher, so they run after
                            // this method returns and after the collapse loop above has hidden
                            // every cell.
                            grdPackDetailFuDishes.Dispatcher.BeginInvoke(new DelegateDishesCtlVoidVisibleOrCollapsed(DishesCtlVoidVisibleOrCollapsed1), DishesClaTmp, JsonModellist[itemStartNumber], prowi, colnumberi, currentPage, count);
                        }
                        else
                        {
                            // Cells past the last item still get a call, with an empty MenuClass,
                            // an empty orderPractices list and an empty source row. This keeps
                            // each cell visible and also lets the bottom-right cell run the footer
                            // decision.
                            DishesClaTmp = new MenuClass();
                            DishesClaTmp.orderPractices = new List<disheprice>();
                            grdPackDetailFuDishes.Dispatcher.BeginInvoke(new DelegateDishesCtlVoidVisibleOrCollapsed(DishesCtlVoidVisibleOrCollapsed1), DishesClaTmp, new getDishesPackReturnsClass(), prowi, colnumberi, currentPage, count);
                        }
                        itemStartNumber++;
                    }
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("DishesPackDetailsWindow:", "LoadGridDishes出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 退菜过滤处理
        /// </summary>
        /// <param name="JsonModellist"></param>
        private void TuiFiltration(List<getDishesPackReturnsClass> JsonModellist)
        {
            // Only runs in return mode. Otherwise the list order and FuCaiKeXuanMaxCount are left
            // as they are.
            if (tcCount != 0) //为退菜时进行过滤(完全退菜条件)
            {
                List<getDishesPackReturnsClass> JsonModellist1 = new List<getDishesPackReturnsClass>();
                List<getDishesPackReturnsClass> JsonModellist2 = new List<getDishesPackReturnsClass>();
                foreach (getDishesPackReturnsClass item in JsonModellist)
                {
                    double sumcount = AlreadyPackageOrderDetailSumCount(DishesMethodClass.DishesPackReturnsClassToMenuClass(item, dishesClass.packageitemid, dishesClass.packagedetailedid));
                    // Dishes with a returnable amount of 0 or less go to the second list. Both
                    // lists keep their original relative order.
                    if (sumcount <= 0)
                    {
                        JsonModellist2.Add(item);
                    }
                    else
                    {
                        JsonModellist1.Add(item);
                    }
                }

                // The caller's list is cleared and refilled in place. Callers such as Binding pass
                // PackDetailTmpList, so the reordering persists in that field.
                JsonModellist.Clear();
                MenuClass dishesClaTmp = new MenuClass();
                FuCaiKeXuanMaxCount = 0;
                foreach (getDishesPackReturnsClass item in PackDetailList)
                {
                    if (item.rpdtype == 1)
                    {//计算附菜可选择数量
                        dishesClaTmp = DishesMethodClass.DishesPackReturnsClassToMenuClass(item, dishesClass.packageitemid, dishesClass.packagedetailedid);
                        if (tcCount != 0) //为退菜时进行过滤
                        {
                            // FuCaiKeXuanMaxCount is reset above and then holds the returnable
                            // counts of the side dishes (rpdtype 1) of the whole set, whichever
                            // group or search list this call was given.
                            FuCaiKeXuanMaxCount = FuCaiKeXuanMaxCount + AlreadyPackageOrderDetailSumCount(dishesClaTmp);
                        }
                    }
                }
                // Returnable dishes are re-added first, then the rest, so the item count is
                // unchanged.
                JsonModellist.AddRange(JsonModellist1);
                JsonModellist.AddRange(JsonModellist2);
                JsonModellist1 = new List<getDishesPackReturnsClass>();
                JsonModellist2 = new List<getDishesPackReturnsClass>();
            }
        }

        /// <summary>
        /// 菜品控件设置
        /// </summary>
        /// <param name="DishesClaTmp"></param>
        /// <param name="getDishesPackReturnsClsTmp"></param>
        /// <param name="prowi"></param>
        /// <param name="colnumberi"></param>
        /// <param name="currentPage"></param>
        /// <param name="c"></param>
        private void DishesCtlVoidVisibleOrCollapsed1(MenuClass dishesClaTmp, getDishesPackReturnsClass getDishesPackReturnsClsTmp, int prowi, int colnumberi, int currentPage, int c)
        {
            try
            {
                // Cells are found by the name "dishesKCCtlName" followed by row and column digits,
                // so row 1 column 2 is "dishesKCCtlName12". A name that is not found, or is not a
                // PackDishesControls, is skipped quietly.
                DishesCtl = grdPackDetailFuDishes.FindName("dishesKCCtlName" + prowi.ToString() + colnumberi.ToString()) as PackDishesControls;
                if (DishesCtl != null)
                {
                    DishesCtl.Visibility = Visibility.Visible;
                    DishesCtl.PackDishesControls_Load(dishesClaTmp, getDishesPackReturnsClsTmp);
                    // The dish id is stored in TabIndex. An empty MenuClass passed for a blank
                    // cell puts its default id there.
                    DishesCtl.TabIndex = dishesClaTmp.dishesId;

                    // Only the bottom-right cell's call decides between the footer control and the
                    // next-page label. Since calls are queued in row-major order, it runs last for
                    // the page.
                    if (colnumberi == KCDishesPanelColumns - 1 && prowi == KCDishesPanelRows - 1)
                    {
                        if (currentPage == 1)
                        {
                            // On page 1 with no more dishes than cells, the footer control stays
                            // and no next label is shown. In every other case, including later
                            // pages and the last page, the next label is shown; on the last page,
                            // Binding wraps the next click back to page 1.
                            if (c <= KCDishesPanelRowColsCount)
                            {
                                GrdDishesLastOneVisibility(true);
                            }
                            else
                            {
                                GrdDishesLastOneVisibility(false);
                            }
                        }
                        else
                        {
                            GrdDishesLastOneVisibility(false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("DishesPackDetailsWindow:", "DishesCtlVoidVisibleOrCollapsed1出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        //是否显示下一页图标
        private void GrdDishesLastOneVisibility(bool TypeBool)
        {
            // The footer is the child right after the KCDishesPanelRowColsCount dish cells. If
            // that child is not a PackDishesControls, neither the footer nor the label is changed.
            PackDishesControls DishesCtlFooter = grdPackDetailFuDishes.Children[KCDishesPanelRowColsCount] as PackDishesControls;
            if (DishesCtlFooter != null)
            {
                if (TypeBool)
                {
                    DishesCtlFooter.Visibility = Visibility.Visible;
                    lblDishesNext.Visibility = Visibility.Collapsed;
                    // In both branches the label is placed on the bottom-right cell, so the footer
                    // and the label take turns in the same slot.
                    Grid.SetColumn(lblDishesNext, KCDishesPanelColumns - 1);
                    Grid.SetRow(lblDishesNext, KCDishesPanelRows - 1);
                }
                else
                {
                    DishesCtlFooter.Visibility = Visibility.Collapsed;
                    lblDishesNext.Visibility = Visibility.Visible;
                    Grid.SetColumn(lblDishesNext, KCDishesPanelColumns - 1);
                    Grid.SetRow(lblDishesNext, KCDishesPanelRows - 1);
                }
            }
        }

        private void lblDishesNext_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e != null) e.Handled = true;
            // Hovering gives the label the same highlight as a mouse-up. Passing null args skips
            // the Handled line in that handler.
            lblDishesNext_MouseUp(sender, null);
        }

        private void lblDishesNext_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            Label lb = sender as Label;
            if (lb != null)
            {
                // Only recolours the label; paging happens in lblDishesNext_MouseLeftButtonUp.
                lb.Background = new SolidColorBrush(colord9edf7);
            }
        }

        private void lblDishesNext_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;

            // With no dishes loaded there is nothing to page, so the click is ignored.
            if (PackDetailTmpList.Count > 0)
            {
                Binding(dishesCurentPage + 1);
            }
        }

        //设置分页菜品
        public void Binding(int currentPage)
        {
            try
            {
                // Page numbers below 1 become 1, and numbers past dishesPages wrap to 1. With 3
                // pages, a next click on page 3 asks for 4 and loads page 1.
                if (currentPage <= 0)
                {
                    currentPage = 1;
                }

                // dishesPages is the count worked out by the previous LoadGridDishes, so the wrap
                // uses the page count of the last load.
                if (dishesPages < currentPage)
                {
                    currentPage = 1;
                }

                dishesCurentPage = currentPage;
                // Always loads PackDetailTmpList, the full set detail list, not a search result.
                LoadGridDishesVoid(PackDetailTmpList, dishesCurentPage);
            }
            catch (Exception ex)
            {
                Api.WriteLog("DishesPackDetailsWindow:", "Binding出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        private void LoadGridDishesVoid(List<getDishesPackReturnsClass> JsonModellist, int currentPage)
        {
            // The load is queued instead of run inline, so a click or text handler returns before
            // the grid is rebuilt.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                LoadGridDishes(JsonModellist, currentPage);
            }));
        }

        /// <summary>
        /// 获取已点列表计算后的总价格,同时计算已点菜品的总数量
        /// </summary>
        /// <returns></returns>
        private double doubleAddPrice()
        {
            // Gives the surcharge total for the chosen dishes. It does not add base prices;
            // gdOrderCount handles the original price.
            if (gdOrder == null) return 0;
            double doubleZhongJia = 0;
            // foreach with an explicit type casts each child, so gdOrder is expected to hold only
            // PackageOrderControl rows.
            foreach (PackageOrderControl item in gdOrder.Children)
            {
                if (item != null)
                {
                    if (item.menuclass.rpjiajiaAmount != 0)
                    {//菜品加价
                        // The dish surcharge scales with the row's count.
                        doubleZhongJia += item.menuclass.rpjiajiaAmount * item.menuclass.count;
                    }
                    // Toppings are summed per tpid, and each tpid's total is held to its
                    // maxaddprice unless that is -1. For example, two toppings with tpid 5,
                    // addprice 3 and maxaddprice 5 give 3, then 6 capped to 5, so the tpid adds 5.
                    // Topping totals are not multiplied by the row's count.
                    List<Tuple<int, double>> tongjis = new List<Tuple<int, double>>();
                    foreach (Toppings ToppingsTmp in item.menuclass.toppingsList)
                    {//做法顶替
                        if (tongjis.Where(s => s.Item1 == ToppingsTmp.tpid).Count() > 0)
                        { //如果存在相同做法
                            double PriceTmpd = (tongjis.Where(s => s.Item1 == ToppingsTmp.tpid).First().Item2 + ToppingsTmp.addprice);
                            if (ToppingsTmp.maxaddprice != -1)
                                if (PriceTmpd > ToppingsTmp.maxaddprice)
                                {
                                    PriceTmpd = ToppingsTmp.maxaddprice;
                                }

                            // The tuple for this tpid is replaced, so the list holds at most one
                            // entry per tpid.
                            tongjis.RemoveAll(s => s.Item1 == ToppingsTmp.tpid);
                            tongjis.Add(new Tuple<int, double>(ToppingsTmp.tpid, PriceTmpd));
                        }
                        else
                        {
                            double PriceTmpd = ToppingsTmp.addprice;
                            if (ToppingsTmp.maxaddprice != -1)
                                if (PriceTmpd > ToppingsTmp.maxaddprice)
                                {
                                    PriceTmpd = ToppingsTmp.maxaddprice;
                                }
                            //那么就添加
                            tongjis.Add(new Tuple<int, double>(ToppingsTmp.tpid, PriceTmpd));
                        }
                    }
                    foreach (Tuple<int, double> Tupletmp in tongjis)
                    {
                        doubleZhongJia += Tupletmp.Item2;
                    }
                }
            }

            // Refreshes the original-price box as a side effect of every price recalculation.
            gdOrderCount();

            return doubleZhongJia;
        }

        //统计原价
        private void gdOrderCount()
        {
            try
            {
                int totalCount = 0;
                double totalAmount = 0;
                List<MenuClass> WaiMenuClassEdit = new List<MenuClass>();
                foreach (PackageOrderControl packDetail in gdOrder.Children)
                {
                    if (packDetail != null && packDetail.menuclass != null)
                    {
                        //拿到要处理的菜品信息，插入
                        MenuClass packMClass = (MenuClass)packDetail.menuclass.Clone();
                        // The price helper gets clones with packageZfFlag set to 0. The flag is
                        // set on the object Clone returned, not on packDetail.menuclass.
                        packMClass.packageZfFlag = 0;
                        WaiMenuClassEdit.Add(packMClass);
                    }
                }
                // totalCount is filled by the helper but only the amount is shown, formatted to
                // two decimals.
                PublicClass.getDishesOriginalAmount(WaiMenuClassEdit, out totalCount, out totalAmount);
                txtTotalOriginal.Text = totalAmount.ToString("F2");
            }
            catch (Exception ex)
            {
                Api.WriteLog("gdOrderCount:", "出错"
                  + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        #region 数量输入TextBox(事件单双数量键盘控制)
        private void txtbEcou_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // The focused box is kept in the shared field se, which LostFocus overwrites with
                // its own sender.
                se = sender as TextBox;
                // Focus and select-all are queued at Background priority, so they run after the
                // pending input work that gave the box focus, and the whole number is selected,
                // ready to be replaced.
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(delegate
                {
                    System.Windows.Input.Keyboard.Focus(se);
                    se.SelectAll();
                }));
                // With a full physical keyboard the on-screen calculator stays hidden; otherwise
                // it opens next to the box.
                if (Public.isFullKeyboard)
                {
                    calculator11.Visibility = Visibility.Hidden;
                }
                else
                {
                    OpenCalculator(se, se.ActualWidth);
                }
                //去除菜品数量输入框访问预览鼠标事件
                se.PreviewMouseDown -= txtbEcou_PreviewMouseDown;
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// 打开计算器
        /// </summary>
        /// <param name="txtBoxTmp">要赋值的输入框</param>
        /// <param name="widthTmp">输入框的宽度</param>
        private void OpenCalculator(TextBox txtBoxTmp, double widthTmp)
        {
            // Any open keyboard popup is closed first so it and the calculator are not shown
            // together.
            CloseKeyboards();
            Point MousePosition = new Point(0, 0);
            // The box's top-left corner is taken in gdDishespackdetail coordinates to place the
            // calculator.
            var point = txtBoxTmp.TranslatePoint(MousePosition, gdDishespackdetail);
            double lbouthei = txtBoxTmp.ActualHeight;
            // When the box bottom plus 280 would pass the work-area height, the calculator is
            // moved up by 319.2 instead of opening below the box.
            if (point.Y + lbouthei + 280 > SystemParameters.WorkArea.Height)
            {
                point.Y = point.Y - 319.2;
            }
            // The left edge sits one box width left of the box, and the top sits at the box's
            // bottom edge.
            calculator11.Margin = new Thickness(point.X - widthTmp, point.Y + lbouthei, 0, -500);
            calculator11.Visibility = Visibility.Visible;
        }
      
        private void txtbEcou_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Blank text is left alone while typing. LostFocus later puts "1" back in an empty
                // box.
                if (!string.IsNullOrEmpty(txtbEcou.Text.ToString().Trim()))
                {
                    if (!ChecktxtbEcouBool(txtbEcou))
                    {
                        // Invalid text loses its last character, and that edit raises this handler
                        // again, so the shortened text is checked in turn.
                        settxtbEcouText(txtbEcou);
                    }
                    else
                    {
                        // Only a quantity that passed every check is applied to the order.
                        setgrdOrderZhuCaiVoid();
                    }
                }
            }
            catch (Exception)
            { }
        }

        private bool ChecktxtbEcouBool(TextBox txtbEcouTmp)
        {
            // Rules are checked in order and the first failure shows its own toast: not an
            // integer, not a number, zero, then 10000 or more. The accepted range is 1 to 9999.
            if (!Patterns.IsInt(txtbEcouTmp.Text.ToString().Trim()))
            {//数量必须为整数
                string cantMakeToast_str = System.Windows.Application.Current.TryFindResource("str_Thenumbermustbeaninteger").ToString();
                Toast.makeText(gdDishespackdetail, cantMakeToast_str).show();
                return false;
            }
            if (!Patterns.IsNumber(txtbEcouTmp.Text.ToString().Trim()))
            {//【请填入正确数量】  
                string cantMakeToast_str = System.Windows.Application.Current.TryFindResource("str_Pleasefillinthecorrectquantity").ToString();
                Toast.makeText(gdDishespackdetail, cantMakeToast_str).show();
                return false;
            }
            // One leading zero is removed, so "05" becomes "5". Assigning Text here raises
            // TextChanged again before the checks below go on.
            if (txtbEcouTmp.Text.Trim()[0] == '0')
            {
                txtbEcouTmp.Text = txtbEcouTmp.Text.ToString().Trim().Remove(0, 1);
            }
            if (double.Parse(txtbEcouTmp.Text) == 0)
            {//【数量不能为0】 
                string cantMakeToast_str = System.Windows.Application.Current.TryFindResource("str_Thequantitycannotbe0").ToString();
                Toast.makeText(gdDishespackdetail, cantMakeToast_str).show();
                return false;
            }
            if (double.Parse(txtbEcouTmp.Text) >= 10000)
            {//【最多共享999】
                string cantMakeToast_str = System.Windows.Application.Current.TryFindResource("str_Maximumshare999").ToString();
                Toast.makeText(gdDishespackdetail, cantMakeToast_str).show();
                return false;
            }

            return true;
        }

        private void settxtbEcouText(TextBox txtBoxTmp)
        {
            // Removes the last character, so "12a" becomes "12". Math.Max keeps the index at 0 for
            // empty text.
            txtBoxTmp.Text = txtBoxTmp.Text.ToString().Trim().Remove(Math.Max(txtBoxTmp.Text.Trim().Length - 1, 0));
            // Refocus and select-all are queued at Background priority, as in txtbEcou_GotFocus,
            // so they run after the text edit is processed.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(delegate
            {
                System.Windows.Input.Keyboard.Focus(txtBoxTmp);
                txtBoxTmp.SelectAll();
            }));
        }

        private void txtbEcou_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                se = sender as TextBox;
                // An emptied box falls back to 1 when focus leaves, so the quantity is never left
                // blank.
                if (string.IsNullOrEmpty(se.Text.ToString()))
                {
                    se.Text = "1";
                }
                // While the box is unfocused the preview handler is attached; GotFocus detaches it
                // again, so it only acts on the first press.
                calculator11.Visibility = Visibility.Hidden;
                //禁用菜品数量输入框访问预览鼠标事件（防止输入框数量为1时，点击输入框无反应也能放大数量）
                se.PreviewMouseDown += txtbEcou_PreviewMouseDown;
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// txtbEcou数量设置输入框访问鼠标预览事件，用于解决数量为1时，点击输入框无反应也能放大数量的问题
        /// </summary>
        private void txtbEcou_PreviewMouseDown(object sender, RoutedEventArgs e)
        {
            try
            {
                // The press is marked handled and focus is forced onto the box. The box then gets
                // focus even when its value is 1 and a plain click would do nothing.
                PreviewMouseDownVoid(sender, e);
            }
            catch (Exception)
            { }
        }

        private static void PreviewMouseDownVoid(object sender, RoutedEventArgs e)
        {
            // Handling the tunnelling preview event keeps the press from reaching the box's own
            // mouse handling.
            if (e != null) e.Handled = true;
            (sender as TextBox).Focus();
        }
        #endregion

        /// <summary>
        /// 鼠标或触控 事件
        /// </summary>
        private void DishesNoToSearch_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Whitespace-only text is cleared. When that changes the text, TextChanged fires
                // and reruns the search.
                if (DishesNoToSearch.Text.ToString().Trim().Length == 0)
                {
                    DishesNoToSearch.Text = "";
                }

                // With a full keyboard, an empty search hides the gdDishesSV area.
                if (Public.isFullKeyboard && DishesNoToSearch.Text == "")
                {
                    gdDishesSV.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("DishesPackDetailsWindow:", "DishesNoToSearch_GotFocus出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 键盘 输入  搜索按钮事件
        /// </summary>
        private void DishesNoToSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Every text change reruns the search, so results follow each keystroke.
                SearchDishesList(null);
            }
            catch (Exception ex)
            {
                Api.WriteLog("DishesPackDetailsWindow:", "DishesNoToSearch_TextChanged出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 搜索按钮事件
        /// </summary>
        private void DishesNoSearchButton_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            try
            {
                // A blank search resets searchDishesInfoList to the full list and reloads the
                // grid, and it does nothing when that list is empty.
                if (DishesNoToSearch.Text.ToString().Trim().Length == 0)
                {
                    if (PackDetailTmpList.Count > 0)
                    {
                        searchDishesInfoList = PackDetailTmpList;
                        GetLoadGridDishesVoid();
                    }
                    return;
                }
                SearchDishesList(null);
            }
            catch (Exception ex)
            {
                Api.WriteLog("DishesPackDetailsWindow:", "DishesNoSearchButton_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 搜索 数据展示区展示的菜品数据
        /// </summary>
        private void DishesNoToSearch_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)//搜索输入框键盘回车控制
        {
            try
            {
                if (Public.isFullKeyboard)
                {
                    // Return or Down with a non-empty search acts on the first result. With a full
                    // keyboard that is the first child of gdDishes.
                    if ((e.Key == System.Windows.Input.Key.Return || e.Key == System.Windows.Input.Key.Down) && gdDishes.Children.Count > 0 && DishesNoToSearch.Text != "")
                    {
                        PackDishesMnemonicControl dishesctltmp = gdDishes.Children[0] as PackDishesMnemonicControl;
                        if (dishesctltmp != null)
                        {
                            // Focus is only moved when the control can take it. The key is then
                            // passed to the mnemonic control's handler as if pressed there.
                            dishesctltmp.Focus();
                            if (dishesctltmp.IsFocused)
                            {
                                Grid gd = dishesctltmp.FindName("MnemonicDishesGrid") as Grid;
                                gd.Background = new SolidColorBrush(colorf2f2f2);
                                MnemonicDishesCtl_PreviewKeyDown(dishesctltmp, e);
                            }
                            else
                            {
                                // If the first result cannot take focus, the search is cleared and
                                // treated as not found.
                                DishesNoToSearchCler();
                                Toast.makeText(gdDishespackdetail, System.Windows.Application.Current.TryFindResource("str_Thedishwasnotfound").ToString()).show();
                            }
                        }
                    }
                }
                else
                {
                    if ((e.Key == System.Windows.Input.Key.Return || e.Key == System.Windows.Input.Key.Down) && grdPackDetailFuDishes.Children.Count > 0 && DishesNoToSearch.Text != "")
                    {
                        // Without a full keyboard the first result is always grid cell row 0
                        // column 0, so only that cell is matched.
                        PackDishesControls DishesControl = grdPackDetailFuDishes.FindName("dishesKCCtlName00") as PackDishesControls;
                        if (DishesControl != null)
                        {
                            if (DishesControl.Visibility == Visibility.Visible && !string.IsNullOrEmpty(DishesControl.menuclass.dishesNo))
                            {
                                // The dish matches when its number, left-padded with zeros to
                                // PublicClass.dishesNoStrLength, equals the padded typed text
                                // after getDishesNoToSearchStr. It also matches when any price
                                // entry has a barcode equal to the typed text, compared in upper
                                // case. With a length of 4, a stored "12" and a typed "012" both
                                // pad to "0012".
                                if (DishesControl != null &&
                                  (DishesControl.menuclass.dishesNo.PadLeft(PublicClass.dishesNoStrLength(DishesControl.menuclass.dishesNo), '0') == getDishesNoToSearchStr(DishesNoToSearch.Text.ToString().Trim().PadLeft(PublicClass.dishesNoStrLength(DishesControl.menuclass.dishesNo), '0'))
                                  || ((DishesControl.menuclass.dishesPrices != null) && DishesControl.menuclass.dishesPrices.Where(t => (t.barcode.ToUpper() == getDishesNoToSearchStr(DishesNoToSearch.Text.ToString().Trim().ToUpper()))).Count() > 0)))
                                    DishesCtl_MouseLeftButtonUp(DishesControl, null);
                                else
                                {
                                    DishesNoToSearchCler();
                                    Toast.makeText(gdDishespackdetail, System.Windows.Application.Current.TryFindResource("str_Thedishwasnotfound").ToString()).show();
                                }
                                // Focus goes back to the search box after a selection or a miss,
                                // so the next code can be typed at once.
                                DishesNoToSearch.Focus();
                            }
                            else
                            {
                                // A hidden first cell or one without a dish number counts as not
                                // found.
                                DishesNoToSearchCler();
                                Toast.makeText(gdDishespackdetail, System.Windows.Application.Current.TryFindResource("str_Thedishwasnotfound").ToString()).show();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("DishesPackDetailsWindow:", "DishesNoToSearch_PreviewKeyDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 打开键盘
        /// </summary>
        /// <param name="tb"></param>
        private void OpenKeyboards(TextBox tb)
        {
            // With a full physical keyboard the popup is never opened.
            if (Public.isFullKeyboard)
            {
                return;
            }
            // The popup is closed before the target box is set and then opened again, so it opens
            // anew for the box in focusedTextBox.
            popupKeyboards.IsOpen = false;
            focusedTextBox = tb;
            popupKeyboards.IsOpen = true;
            // StaysOpen follows whether the box holds keyboard focus at this moment; when it does
            // not, the popup closes on a click outside it.
            popupKeyboards.StaysOpen = tb.IsKeyboardFocused;
        }

        /// <summary>
        /// 关闭键盘
        /// </summary>
        private void CloseKeyboards()
        {
            // Nothing is closed in full-keyboard mode or before popupKeyboards exists.
            if (!Public.isFullKeyboard && popupKeyboards != null)
            {
                popupKeyboards.IsOpen = false;
            }
        }
    }
}
