/*
 * Keeps track of what is selected on the settle-accounts screen: order rows in gdOrder, topping
 * items and remark areas inside those rows, and payment panels in payMethodWrap. A row's
 * background colour is its selection state. Click handlers clear the highlight on other rows and
 * update the shared fields orderEdit, toppingsList, beizhuList and PayMethodSelection. They then
 * reload the remark grid through Dispatcher.BeginInvoke. Package header rows (packageFlag == 1)
 * and their detail rows (packageZfFlag != 0) are grouped by packagedetailedid and expand or
 * collapse together. Selecting an order row clears the payment selection, and selecting a payment
 * panel clears the order row. The remaining helpers refuse edits on withdrawn lines and merge
 * remark strings into a MenuClass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.dishes;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using MemberCardPayResultPanel = PelvaVia.Catering.FastFood.FastFoodControl.MemberCardPayResultPanel;
using PelvaVia.Catering.FastFood.FastFoodControl;
using PayMethodResultPanel = PelvaVia.Catering.FastFood.FastFoodControl.PayMethodResultPanel;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    public partial class SettleAccountsKCMain
    {
        /// <summary>
        /// 订单列表点击事件
        /// </summary>
        private void OrderEdit_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            // Marking the routed event handled keeps the click from reaching other handlers
            // further up the element tree, such as those on the enclosing row, so one tap triggers
            // only one selection change.
            if (e != null)
            {
                e.Handled = true;
            }

            try
            {
                KeyBoards_Close();
                morePayWrapCanvasVoid();
                CollapsedRemarkList();
                // The sender is expected to be a Grid nested directly in the row's edit grid,
                // whose parent is the OrderControl; any other shape throws here and the catch
                // block only logs it.
                Grid DataGridChildEditGrid = (sender as Grid).Parent as Grid;
                OrderControl DataGridChildSelectedItem = (DataGridChildEditGrid.Parent as OrderControl);

                if (DataGridChildSelectedItem != null)
                {
                    // Topping and remark selections belong to a single row, so they are cleared
                    // before the tapped dish's toppings are loaded from its tpids.
                    toppingsList.Clear();
                    beizhuList.Clear();
                    GetDishTopping(DataGridChildSelectedItem.MenuCls.tpids);
                    MenuClass orderEditMenuCls = DataGridChildSelectedItem.MenuCls;
                    // SolidColorBrush.ToString and Color.ToString both give the colour as a hex
                    // string, so comparing the strings tests whether the row is painted
                    // colorf2f385. A null Background throws and is logged.
                    if (DataGridChildEditGrid.Background.ToString() == colorf2f385.ToString())//标记菜品当前选中行
                    {
                        // The row is already highlighted and is not a package detail row, so the
                        // tap deselects it: all packages fold, the remark grid empties, item
                        // highlights clear, and orderEdit is reset.
                        if (orderEditMenuCls.packageZfFlag == 0)
                        {
                            gdOrderForeachPackageflagTrueEdit();
                            LoadGrdRemarkInit();//备注
                            AllNone(DataGridChildEditGrid);
                            setOrderEditNull();
                        }
                        else
                        {
                            // A highlighted package detail row: every row that shares its
                            // packagedetailedid gets colorf2f385 and all item highlights are
                            // cleared. Only the tapped row is then raised to coloreee442.
                            foreach (object item in gdOrder.Children)
                            {
                                if (item.GetType() == typeof(PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.GroupControl))//交换餐位组
                                {
                                    continue;
                                }

                                OrderControl cl = item as OrderControl;
                                Grid menuclItemEditGrid = (cl).FindName("orderEditGrid") as Grid;

                                if (cl.MenuCls.packagedetailedid == orderEditMenuCls.packagedetailedid)
                                {
                                    menuclItemEditGrid.Background = new SolidColorBrush(colorf2f385);
                                }

                                AllNone(menuclItemEditGrid);
                            }

                            //edit
                            DataGridChildEditGrid.Background = new SolidColorBrush(coloreee442);//标记菜品当前选中行
                            // orderEdit is set here directly and not through orderEditCurrentLine,
                            // so the payment selection is left as it is on this path.
                            orderEdit = DataGridChildSelectedItem;
                            // Only dishes not yet ordered (alreadyorderdishes == 0) get their
                            // category's remark list; ordered dishes get an empty remark grid.
                            if (orderEdit.MenuCls.alreadyorderdishes == 0)
                            {
                                // FirstOrDefault gives null when no category matches rcId; the
                                // list is then null and no remark list loads.
                                rcRemarkTmpList = (BasicsStaticInformationClass.reportcategoryErJiLists.Where(o => o.rcid == orderEdit.MenuCls.rcId)).FirstOrDefault()?.rcRemarkList;//备注
                                if (rcRemarkTmpList != null)
                                {
                                    rcRemarkPage = 1;
                                    this.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        LoadGrdRemark(rcRemarkTmpList, rcRemarkPage);
                                    }));
                                }
                            }
                            else
                            {
                                LoadGrdRemarkInit();
                            }
                        }
                    }
                    else//取消选中当前行
                    {
                        // An unhighlighted row is selected in edit mode (AddOrEditInt 1), which
                        // also clears the payment selection.
                        orderEditCurrentLine(DataGridChildSelectedItem, 1);
                    }
                }
                // This runs whether or not a row was resolved, so the quantity input is reset on
                // every tap that gets past the parent lookups.
                txtQuantitynoAmountOrdernoCler();
            }
            catch (Exception mouseUpex)
            {
                WriteLog("OrderEdit_MouseLeftButtonUp出错:" + mouseUpex.Source + mouseUpex.InnerException + mouseUpex.Message + mouseUpex.StackTrace);
            }
        }
        /// <summary>
        /// 加载空的备注列表
        /// </summary>
        private void LoadGrdRemarkInit()//备注
        {
            // The page and the list are stored in fields and the deferred lambda reads those
            // fields when it runs, not when it is queued. If another call replaces rcRemarkTmpList
            // first, the newer list is the one that loads.
            rcRemarkPage = 1;
            rcRemarkTmpList = new List<reportcategory.rcRemark>();
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                LoadGrdRemark(rcRemarkTmpList, rcRemarkPage);
            }));
        }

        /// <summary>
        /// 配料小项
        /// </summary>
        private void kCToppingDetail_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            try
            {
                // A topping item sits in a StackPanel inside the row's edit grid, two parent steps
                // below the OrderControl.
                KCToppingDetailControl kCToppingDetailControl = sender as KCToppingDetailControl;
                Grid DataGridChildEditGrid = ((kCToppingDetailControl.Parent as StackPanel).Parent as Grid);
                OrderControl DataGridChildSelectedItem = (DataGridChildEditGrid.Parent as OrderControl);
                // orderEdit points at the tapped row before the other rows are reset, and the loop
                // below skips that row so its own highlight is handled by ChangeToppingColor.
                orderEdit = DataGridChildSelectedItem;
                //取消选中AND选中配料当前行
                for (int i = gdOrder.Children.Count - 1; i >= 0; i--)
                {
                    if (gdOrder.Children[i].GetType() == typeof(PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.GroupControl))//交换餐位组
                    {
                        continue;
                    }

                    OrderControl cl = gdOrder.Children[i] as OrderControl;

                    if (DataGridChildSelectedItem != cl)
                    {
                        Grid menuclItemEditGrid = (cl).FindName("orderEditGrid") as Grid;
                        // Plain dishes at colorf2f385 go back to white. Package rows at
                        // coloreee442 drop to colorf2f385, so their package group stays visibly
                        // highlighted while losing the current-row mark.
                        if (cl.MenuCls.packageZfFlag == 0 && cl.MenuCls.packageFlag == 0)
                        {
                            if (menuclItemEditGrid.Background.ToString() == colorf2f385.ToString())
                            {
                                menuclItemEditGrid.Background = new SolidColorBrush(colorWhite);
                            }
                        }
                        else
                        {
                            if (menuclItemEditGrid.Background.ToString() == coloreee442.ToString())
                            {
                                menuclItemEditGrid.Background = new SolidColorBrush(colorf2f385);
                            }
                        }
                        AllNone(menuclItemEditGrid);
                    }
                }

                //选中AND选中配料
                if (DataGridChildSelectedItem.MenuCls.packageZfFlag == 0 && DataGridChildSelectedItem.MenuCls.packageFlag == 0)
                {
                    // The item colour follows the row kind: colorf2f385 for plain dishes,
                    // coloreee442 for package rows. ChangeToppingColor uses that colour to decide
                    // how to demote the row.
                    ChangeToppingColor(colorf2f385, DataGridChildSelectedItem, DataGridChildEditGrid, kCToppingDetailControl);
                }
                else
                {
                    ChangeToppingColor(coloreee442, DataGridChildSelectedItem, DataGridChildEditGrid, kCToppingDetailControl);
                }
            }
            catch (Exception pm)
            {
                WriteLog("kCToppingDetail_MouseLeftButtonUp出错:" + pm.Source + pm.InnerException + pm.Message + pm.StackTrace);
            }
        }
        /// <summary>
        /// 配料小项切换状态
        /// </summary>
        private void ChangeToppingColor(Color color, OrderControl ordercontrol, Grid grdOrderc, KCToppingDetailControl kCToppingDetailControl)
        {
            // alreadySelected ends true only when the tapped control is already in toppingsList.
            bool alreadySelected = false;

            // When the row carries the same colour the item will get, the row drops one level
            // (colorf2f385 to white, coloreee442 to colorf2f385). For example, a selected plain
            // dish turns white while its tapped topping turns colorf2f385.
            if (grdOrderc.Background.ToString() == colorf2f385.ToString() && color.ToString() == colorf2f385.ToString())
            {
                grdOrderc.Background = new SolidColorBrush(colorWhite);
            }

            if (grdOrderc.Background.ToString() == coloreee442.ToString() && color.ToString() == coloreee442.ToString())
            {
                grdOrderc.Background = new SolidColorBrush(colorf2f385);
            }

            // The owner of the current topping selection is found by walking up from the first
            // selected item, since all items in toppingsList come from one row.
            if (toppingsList.Count > 0)
            {
                Grid grdOrderTirem = ((toppingsList[0].Parent as StackPanel).Parent as Grid);
                OrderControl firstLineordercontrol = grdOrderTirem.Parent as OrderControl;

                if (firstLineordercontrol == ordercontrol)
                {
                    // The list is scanned by reference. For example, with [A, B] selected, tapping
                    // B sets alreadySelected and removes B, while tapping C adds it.
                    for (int i = 0; i < toppingsList.Count; i++)
                    {
                        if (kCToppingDetailControl == toppingsList[i])
                        {
                            alreadySelected = true;
                            break;
                        }
                        else
                        {
                            alreadySelected = false;
                        }
                    }

                    if (alreadySelected == true)//已选中，取消状态
                    {
                        kCToppingDetailControl.Background = null;
                        toppingsList.Remove(kCToppingDetailControl);
                    }
                    else//未选中，添加状态
                    {
                        kCToppingDetailControl.Background = new SolidColorBrush(color);
                        toppingsList.Add(kCToppingDetailControl);
                    }
                }
                else//点击不是同一个菜，被点击菜选中登录
                {
                    // The tap moved to a different dish: both selection lists are dropped and the
                    // previous row's item highlights are cleared through its grid before starting
                    // a new selection.
                    toppingsList.Clear();
                    beizhuList.Clear();
                    AllNone(grdOrderTirem);
                    kCToppingDetailControl.Background = new SolidColorBrush(color);
                    toppingsList.Add(kCToppingDetailControl);
                }
            }
            else//添加状态
            {
                // With no topping selected yet, the item starts a new selection. A remark
                // selection is kept only if it belongs to this same row.
                kCToppingDetailControl.Background = new SolidColorBrush(color);
                toppingsList.Add(kCToppingDetailControl);
                if (beizhuList.Count > 0)
                {
                    if (beizhuList[0] != ordercontrol)
                    {
                        beizhuList.Clear();
                    }
                }
            }
        }
        /// <summary>
        /// 备注
        /// </summary>
        private void BeiZhu_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            try
            {
                // The remark area is a StackPanel placed directly in the row's edit grid, one
                // parent step below the OrderControl.
                StackPanel BackNoteStackPanel = sender as StackPanel;
                Grid DataGridChildEditGrid = BackNoteStackPanel.Parent as Grid;
                OrderControl DataGridChildSelectedItem = (DataGridChildEditGrid.Parent as OrderControl);
                orderEdit = DataGridChildSelectedItem;
                //取消选中AND选中备注当前行
                for (int i = gdOrder.Children.Count - 1; i >= 0; i--)
                {
                    if (gdOrder.Children[i].GetType() == typeof(PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.GroupControl))//交换餐位组
                    {
                        continue;
                    }

                    OrderControl cl = gdOrder.Children[i] as OrderControl;

                    if (DataGridChildSelectedItem != cl)
                    {
                        Grid menuclItemEditGrid = (cl).FindName("orderEditGrid") as Grid;
                        // The other rows are reset with the same rule as for topping taps: plain
                        // rows to white, package rows from coloreee442 back to colorf2f385.
                        if (cl.MenuCls.packageZfFlag == 0 && cl.MenuCls.packageFlag == 0)
                        {
                            if (menuclItemEditGrid.Background.ToString() == colorf2f385.ToString())
                            {
                                menuclItemEditGrid.Background = new SolidColorBrush(colorWhite);
                            }
                        }
                        else
                        {
                            if (menuclItemEditGrid.Background.ToString() == coloreee442.ToString())
                            {
                                menuclItemEditGrid.Background = new SolidColorBrush(colorf2f385);
                            }
                        }
                        AllNone(menuclItemEditGrid);
                    }
                }

                //选中AND选中备注
                if (DataGridChildSelectedItem.MenuCls.packageZfFlag == 0 && DataGridChildSelectedItem.MenuCls.packageFlag == 0)
                {
                    // Remark highlights use the same row-kind colour choice as toppings.
                    ChangeBeiZhuColor(colorf2f385, DataGridChildSelectedItem, DataGridChildEditGrid, BackNoteStackPanel);
                }
                else
                {
                    ChangeBeiZhuColor(coloreee442, DataGridChildSelectedItem, DataGridChildEditGrid, BackNoteStackPanel);
                }
            }
            catch (Exception pm)
            {
                WriteLog("BeiZhu_MouseLeftButtonUp出错:" + pm.Source + pm.InnerException + pm.Message + pm.StackTrace);
            }
        }
        /// <summary>
        /// 备注切换状态
        /// </summary>
        private void ChangeBeiZhuColor(Color color, OrderControl ordercontrol, Grid grdOrderc, StackPanel spBeiZhu)
        {
            // The row is demoted in the same way as in ChangeToppingColor, so the remark area, not
            // the row, shows as selected.
            if (grdOrderc.Background.ToString() == colorf2f385.ToString() && color.ToString() == colorf2f385.ToString())
            {
                grdOrderc.Background = new SolidColorBrush(colorWhite);
            }

            if (grdOrderc.Background.ToString() == coloreee442.ToString() && color.ToString() == coloreee442.ToString())
            {
                grdOrderc.Background = new SolidColorBrush(colorf2f385);
            }

            if (beizhuList.Count > 0)
            {
                // The previous owner's edit grid is looked up before the comparison, but it is
                // used only when the selection moves to another row.
                Grid firstLinegrdOrderc = beizhuList[0].FindName("orderEditGrid") as Grid;

                if (beizhuList[0] == ordercontrol)
                {
                    // Whether the remark area is selected is read from its own background colour.
                    // Deselecting empties the whole list because the list only refers to this one
                    // row.
                    if (spBeiZhu.Background.ToString() == color.ToString())
                    {
                        spBeiZhu.Background = null;
                        beizhuList.Clear();
                    }
                    else
                    {
                        spBeiZhu.Background = new SolidColorBrush(color);
                        // The same row is added again on reselect, so the list can hold repeated
                        // entries of one control. Only the first entry is ever compared.
                        beizhuList.Add(ordercontrol);
                    }
                }
                else
                {
                    // Moving to another row clears both lists, because toppings and remarks must
                    // belong to the same row.
                    beizhuList.Clear();
                    toppingsList.Clear();
                    AllNone(firstLinegrdOrderc);
                    beizhuList.Add(ordercontrol);
                    spBeiZhu.Background = new SolidColorBrush(color);
                }
            }
            else
            {
                beizhuList.Add(ordercontrol);
                spBeiZhu.Background = new SolidColorBrush(color);
                // A topping selection on a different row is dropped. One on this row stays, so
                // toppings and a remark can be selected together on one dish.
                if (toppingsList.Count > 0)
                {
                    Grid grdOrderTirem = ((toppingsList[0].Parent as StackPanel).Parent as Grid);
                    if (grdOrderTirem.Parent != ordercontrol)
                    {
                        toppingsList.Clear();
                    }
                }
            }
        }
        /// <summary>
        /// 验证菜品是否编辑
        /// </summary>
        private bool Checkbackbilldetailedid(MenuClass MenuCls)
        {

            // Negative-count lines are refused first, before the slower scan of the order list.
            if (!CheckBackdetailed(MenuCls))
            {
                return false;
            }
            // A line counts as withdrawn when some negative-count line points back at it through
            // backbilldetailedid equal to this line's billdetailedid. The first match shows a
            // message and refuses the edit.
            foreach (MenuClass nEW in (returngdOrderList(0).Where(o => o.count < 0)).ToList())
            {
                if (nEW.backbilldetailedid == MenuCls.billdetailedid)
                {
                    Toast.makeText(mainGrid, System.Windows.Application.Current.TryFindResource("str_Thisdishhasbeenwithdrawnandcannotbeedited").ToString()).show();
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 验证是否能编辑
        /// </summary>
        private bool CheckBackdetailed(MenuClass MenuCls)
        {
            // A negative count marks a withdrawal line itself, which can never be edited.
            if (MenuCls.count < 0)//退菜判断
            {
                Toast.makeText(mainGrid, System.Windows.Application.Current.TryFindResource("str_Withdrawdishesnoteditable").ToString()).show();
                return false;
            }

            return true;
        }
        /// <summary>
        /// /pram name="orderEdit":控件 AddOrEditInt:0,1，0(加菜)，1(编辑)
        /// 选中当前行
        /// </summary>
        private void orderEditCurrentLine(OrderControl orderEdit, int AddOrEditInt)
        {
            try
            {
                // Every other row loses its item highlights, and a colorf2f385 background resets
                // to white. When orderEdit is null, every row is reset.
                for (int i = gdOrder.Children.Count - 1; i >= 0; i--)
                {
                    if (gdOrder.Children[i].GetType() == typeof(PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.GroupControl))//交换餐位组
                    {
                        continue;
                    }
                    OrderControl cl = gdOrder.Children[i] as OrderControl;
                    if (orderEdit != cl)
                    {
                        Grid menuclItemEditGrid = (cl).FindName("orderEditGrid") as Grid;
                        AllNone(menuclItemEditGrid);
                        if (menuclItemEditGrid.Background.ToString() == colorf2f385.ToString())
                        {
                            menuclItemEditGrid.Background = new SolidColorBrush(colorWhite);
                        }
                    }
                }

                if (orderEdit != null)
                {
                    //edit
                    Grid DataGridChildEditGrid = (orderEdit).FindName("orderEditGrid") as Grid;
                    if (DataGridChildEditGrid != null)
                    {
                        // The parameter shadows the field, so this.orderEdit is written
                        // explicitly. It changes only when the row's edit grid is found.
                        this.orderEdit = orderEdit;
                        DataGridChildEditGrid.Background = new SolidColorBrush(colorf2f385);
                        AllNone(DataGridChildEditGrid);
                    }
                    // Only edit mode on a package detail row (packageZfFlag != 0) switches into
                    // package editing.
                    if (AddOrEditInt == 1 && orderEdit.MenuCls.packageZfFlag != 0)
                    {
                        setOrderEditisPackage();
                    }

                    // Unordered non-package rows load remarks from their category, falling back to
                    // the general list. Package headers and ordered rows get an empty list.
                    if (this.orderEdit.MenuCls.alreadyorderdishes == 0 && this.orderEdit.MenuCls.packageFlag == 0)
                    {
                        // When no category matches rcId, or the category has no remark list, the
                        // general remark list is used instead.
                        rcRemarkTmpList = (BasicsStaticInformationClass.reportcategoryErJiLists.Where(o => o.rcid == this.orderEdit.MenuCls.rcId)).FirstOrDefault()?.rcRemarkList;
                        if (rcRemarkTmpList == null || rcRemarkTmpList.Count == 0)
                        {
                            rcRemarkTmpList = PublicClass.GetRcRemark(dishesApiClass.RemarkList(), false);
                        }
                    }
                    else
                    {
                        rcRemarkTmpList = new List<reportcategory.rcRemark>();
                    }
                    
                    // The remark grid loads on the dispatcher after the current handler finishes,
                    // starting from page 1.
                    if (rcRemarkTmpList != null)
                    {
                        rcRemarkPage = 1;
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            LoadGrdRemark(rcRemarkTmpList, rcRemarkPage);
                        }));
                    }

                    // Package rows of the selected row's group expand and all others fold. A plain
                    // row folds every package.
                    EditOtherGdorder(orderEdit);
                    // Selecting an order row clears the payment selection. Passing null to
                    // payMethodCurrentLine only deselects, so it does not call back into
                    // setOrderEditNull and the two methods cannot recurse.
                    PayMethodSelection = null;
                    payMethodCurrentLine(null);
                }
                else
                {
                    LoadGrdRemarkInit();//备注
                }
            }
            catch (Exception oE)
            {
                WriteLog("CurrentLine出错:" + oE.Source + oE.InnerException + oE.Message + oE.StackTrace);
            }
        }
        /// <summary>
        /// orderEdit的其他选中逻辑
        /// </summary>
        private void EditOtherGdorder(OrderControl orderEdit)
        {
            // A plain dish folds all packages. Any package row instead expands its own group.
            if (orderEdit.MenuCls.packageFlag == 0 && orderEdit.MenuCls.packageZfFlag == 0)
            {
                gdOrderForeachPackageflagTrueEdit();
            }
            else
            {
                // Indexpackagedetailed is updated only when a header row is selected; selecting a
                // detail row leaves it unchanged.
                if (orderEdit.MenuCls.packageFlag == 1)
                {
                    Indexpackagedetailed = orderEdit.MenuCls.packagedetailedid;
                }

                foreach (object item in gdOrder.Children)
                {
                    if (item.GetType() == typeof(PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.GroupControl))//交换餐位组
                    {
                        continue;
                    }
                    OrderControl cl = item as OrderControl;
                    // The header of the selected package is highlighted and its sign shows "-" for
                    // expanded.
                    if (cl.MenuCls.packageFlag == 1 && cl.MenuCls.packagedetailedid == orderEdit.MenuCls.packagedetailedid)
                    {
                        Grid menuclItemEditGrid = (cl).FindName("orderEditGrid") as Grid;
                        if (menuclItemEditGrid != null)
                        {
                            menuclItemEditGrid.Background = new SolidColorBrush(colorf2f385);
                        }
                        Label imgpackage = menuclItemEditGrid.FindName("imgpackage") as Label;
                        Image imgQianBiTou = menuclItemEditGrid.FindName("imgQianBiTou") as Image;
                        if (imgpackage != null)
                        {
                            imgpackage.Content = "-";

                            // imgQianBiTou is shown for an unordered header whose package has only
                            // a main dish, or for any header whose package details have toppings.
                            if ((imgQianBiTou != null && cl.MenuCls.dishesPackageOnlyZhuCaiBool && cl.MenuCls.alreadyorderdishes == 0) || cl.MenuCls.dishesPackageDetailToppingbool)
                            {
                                imgQianBiTou.Visibility = Visibility.Visible;
                            }
                        }
                    }
                    // Detail rows of the selected package are highlighted and made visible.
                    if (cl.MenuCls.packageZfFlag != 0 && cl.MenuCls.packagedetailedid == orderEdit.MenuCls.packagedetailedid)
                    {
                        Grid menuclItemEditGrid = (cl).FindName("orderEditGrid") as Grid;
                        if (menuclItemEditGrid != null)
                        {
                            menuclItemEditGrid.Background = new SolidColorBrush(colorf2f385);
                        }
                        cl.Visibility = Visibility.Visible;
                    }
                    // Headers of other packages switch to "+" for folded and hide imgQianBiTou.
                    if (cl.MenuCls.packageFlag == 1 && cl.MenuCls.packagedetailedid != orderEdit.MenuCls.packagedetailedid)
                    {
                        Label imgpackage = cl.FindName("imgpackage") as Label;
                        Image imgQianBiTou = cl.FindName("imgQianBiTou") as Image;
                        if (imgpackage != null)
                        {
                            imgpackage.Content = "+";

                            if (imgQianBiTou != null)
                            {
                                imgQianBiTou.Visibility = Visibility.Collapsed;
                            }
                        }
                    }
                    // Detail rows of other packages are hidden.
                    if (cl.MenuCls.packageZfFlag != 0 && cl.MenuCls.packagedetailedid != orderEdit.MenuCls.packagedetailedid)
                    {
                        cl.Visibility = Visibility.Collapsed;
                    }
                }
            }
        }

        /// <summary>
        /// Folds every package: all detail rows are collapsed and every header gets "+" with
        /// imgQianBiTou hidden. Background colours are left as they are.
        /// </summary>
        private void gdOrderForeachPackageflagTrueEdit()
        {
            foreach (object item in gdOrder.Children)
            {
                if (item.GetType() == typeof(PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.GroupControl))//交换餐位组
                {
                    continue;
                }
                OrderControl cl = item as OrderControl;
                if (cl.MenuCls.packageZfFlag != 0)
                {
                    cl.Visibility = Visibility.Collapsed;
                }
                if (cl.MenuCls.packageFlag == 1)
                {
                    Label imgpackage = (cl).FindName("imgpackage") as Label;
                    Image imgQianBiTou = (cl).FindName("imgQianBiTou") as Image;

                    if (imgpackage != null)
                    {
                        imgpackage.Content = "+";
                        if (imgQianBiTou != null)
                        {
                            imgQianBiTou.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 支付方式选中当前行，sender为空时只取消选中
        /// </summary>
        private void payMethodCurrentLine(object sender)
        {
            try
            {
                // Both payment panel types keep their highlight on an inner grid named "gdmain".
                foreach (object item in payMethodWrap.Children)
                {
                    if (item is PayMethodResultPanel)
                    {
                        PayMethodResultPanel DataGridChildEditGrid = item as PayMethodResultPanel;
                        if (DataGridChildEditGrid == null)
                        {
                            continue;
                        }
                        Grid menuclItemEditGrid = DataGridChildEditGrid.FindName("gdmain") as Grid;
                        // The loop stops at the first highlighted panel it resets. Only one panel
                        // is expected to be highlighted at a time.
                        if (menuclItemEditGrid.Background.ToString() == colorf2f385.ToString())
                        {
                            menuclItemEditGrid.Background = new SolidColorBrush(colorWhite);
                            break;
                        }
                    }
                    else
                    {
                        if (item is MemberCardPayResultPanel)
                        {
                            MemberCardPayResultPanel DataGridChildEditGrid = item as MemberCardPayResultPanel;
                            if (DataGridChildEditGrid != null)
                            {
                                Grid menuclItemEditGrid = DataGridChildEditGrid.FindName("gdmain") as Grid;
                                if (menuclItemEditGrid.Background.ToString() == colorf2f385.ToString())
                                {
                                    menuclItemEditGrid.Background = new SolidColorBrush(colorWhite);
                                    break;
                                }
                            }
                        }
                    }
                }

                // A null sender, or a sender of another type, leaves no payment panel selected.
                // PayMethodSelection itself is cleared only by the caller.
                if (sender != null)
                {
                    if (sender is PayMethodResultPanel)
                    {
                        PayMethodResultPanel DataGridChildEditGrid = sender as PayMethodResultPanel;
                        if (DataGridChildEditGrid != null)
                        {
                            Grid menuclItemEditGrid = (DataGridChildEditGrid).FindName("gdmain") as Grid;
                            if (menuclItemEditGrid != null)
                            {
                                // The selection field is set only when the panel's "gdmain" grid
                                // exists.
                                PayMethodSelection = DataGridChildEditGrid;
                                menuclItemEditGrid.Background = new SolidColorBrush(colorf2f385);
                            }
                            // Choosing a payment panel deselects any order row, the counterpart to
                            // orderEditCurrentLine clearing the payment selection.
                            setOrderEditNull();
                        }
                    }
                    else
                    {
                        if (sender is MemberCardPayResultPanel)
                        {
                            MemberCardPayResultPanel DataGridChildEditGrid = sender as MemberCardPayResultPanel;
                            if (DataGridChildEditGrid != null)
                            {
                                Grid menuclItemEditGrid = (DataGridChildEditGrid).FindName("gdmain") as Grid;
                                if (menuclItemEditGrid != null)
                                {
                                    PayMethodSelection = DataGridChildEditGrid;
                                    menuclItemEditGrid.Background = new SolidColorBrush(colorf2f385);
                                }
                                setOrderEditNull();
                            }
                        }
                    }

                }
            }
            catch (Exception pay)
            {
                WriteLog("payMethodCurrentLine出错:" + pay.Source + pay.InnerException + pay.Message + pay.StackTrace);
            }
        }

        /// <summary>
        ///取消选中当前行,赋值都为空
        /// </summary>
        private void setOrderEditNull()
        {
            try
            {
                // orderEditCurrentLine with null resets every row and loads an empty remark grid.
                // It does not touch the payment selection.
                this.orderEdit = null;
                this.orderEditCurrentLine(null, 1);
            }
            catch (Exception pay)
            {
                WriteLog("setOrderEditNull出错:" + pay.Source + pay.InnerException + pay.Message + pay.StackTrace);
            }
        }
        /// <summary>
        /// rc分类
        ///orderclass下单Cls
        /// </summary>
        private void DanZhengClRemark(MenuClass MenuCls, List<packageDetailDishesEditCls> packageDetailDishesEditListCls)
        {
            try
            {
                // With no package-detail list, dishesEditorFromcls keeps whatever remark it held
                // before. With a list, the remark is reset first, so an unmatched dish gets an
                // empty remark.
                if (packageDetailDishesEditListCls != null)
                {
                    dishesEditorFromcls.remark = "";
                    dishesEditorFromcls.remarkTemp = "";

                    // A package detail entry matches on dishesId, dnId and rpdid together, and the
                    // first match wins.
                    var packageDetailDishesEditCls = packageDetailDishesEditListCls.Where(o =>
                    o.dishesId == MenuCls.dishesId && o.dnId == MenuCls.dnId && o.rpdid == MenuCls.rpdid).FirstOrDefault();
                    if ((packageDetailDishesEditCls != null))
                    {
                        dishesEditorFromcls.remark = packageDetailDishesEditCls.remark;
                        dishesEditorFromcls.remarkTemp = packageDetailDishesEditCls.remarkTemp;
                        // Null remarks are turned into empty strings so the later checks and
                        // concatenations work on real strings.
                        if (dishesEditorFromcls.remark == null)
                        {
                            dishesEditorFromcls.remark = "";
                        }
                        if (dishesEditorFromcls.remarkTemp == null)
                        {
                            dishesEditorFromcls.remarkTemp = "";
                        }
                    }
                }
                // Package headers get no batch remark: the empty string makes orderEditRemarkVoid
                // clear remarkZheng. Other rows get the batch text.
                if (MenuCls.packageFlag == 1)
                {
                    orderEditRemarkVoid(MenuCls, dishesEditorFromcls.remark, "");
                }
                else
                {
                    orderEditRemarkVoid(MenuCls, dishesEditorFromcls.remark, BatchRemarkFromcls.batchremarkZheng);
                }
                //套餐备注(加载选完备注后追加，不受其他影响）
                if ((!string.IsNullOrEmpty(MenuCls.remark)) || (!string.IsNullOrEmpty(MenuCls.remarkTemp)) || (!string.IsNullOrEmpty(MenuCls.remarkZheng)) || (!string.IsNullOrEmpty(MenuCls.remarkZhengTemp)))
                {
                    // If any remark text already exists, the package remark is prefixed with the
                    // "；" separator. For example, remark "A" and TaoCanRemark "B" give
                    // MenuCls.TaoCanRemark "；B". An empty batch package remark leaves the field
                    // unchanged.
                    if (!string.IsNullOrEmpty(BatchRemarkFromcls.TaoCanRemark))
                    {
                        MenuCls.TaoCanRemark = "；" + BatchRemarkFromcls.TaoCanRemark;
                    }
                }
                else
                {
                    // With no remark text at all, the package remark is stored without the
                    // separator.
                    if ((string.IsNullOrEmpty(MenuCls.remark)) && (string.IsNullOrEmpty(MenuCls.remarkTemp)) && (string.IsNullOrEmpty(MenuCls.remarkZheng)) && (string.IsNullOrEmpty(MenuCls.remarkZhengTemp)) && (!string.IsNullOrEmpty(BatchRemarkFromcls.TaoCanRemark)))
                    {
                        MenuCls.TaoCanRemark = BatchRemarkFromcls.TaoCanRemark;
                    }
                }

            }
            catch (Exception oE)
            {
                WriteLog("DanZhengClRemark出错:" + oE.Source + oE.InnerException + oE.Message + oE.StackTrace);
            }
        }
        /// <summary>
        /// MenuCls
        /// 加菜备注
        /// </summary>
        /// <param name="MenuCls"></param>
        /// <param name="remark"></param>
        /// <param name="remarkZheng"></param>
        private static void orderEditRemarkVoid(MenuClass MenuCls, string remark, string remarkZheng)
        {
            // Dishes already sent (alreadyorderdishes == 1) keep their remarks untouched.
            if (MenuCls.alreadyorderdishes == 1)
            {
                return;
            }
            //加菜备注
            if (string.IsNullOrEmpty(MenuCls.remark))
            {
                MenuCls.remark = remark;
            }
            else
            {
                // The new remark is appended with "；" only when it is not already contained. For
                // example, "A" plus "B" becomes "A；B", and "A" plus "A" stays "A". An empty remark
                // is always contained, so nothing is appended.
                if (!MenuCls.remark.Contains(remark))
                {
                    MenuCls.remark = MenuCls.remark + "；" + remark;
                }
            }
            //显示正餐备注
            if (remarkZheng != null)
            {
                // A null remarkZheng leaves the field alone. A non-empty value is prefixed with
                // "；" when a remark or remarkTemp already exists, and stored as is otherwise. An
                // empty value clears the field. FilterRemark then runs on the merged result.
                if ((MenuCls.remark != "" || MenuCls.remarkTemp != "") && !string.IsNullOrEmpty(remarkZheng))
                {
                    MenuCls.remarkZheng = "；" + remarkZheng;
                }
                else if (MenuCls.remark == "" && MenuCls.remarkTemp == "" && !string.IsNullOrEmpty(remarkZheng))
                {
                    MenuCls.remarkZheng = remarkZheng;
                }
                else if (string.IsNullOrEmpty(remarkZheng))
                {
                    MenuCls.remarkZheng = "";
                }
            }
            //过滤备注
            FilterRemark(MenuCls);
        }
    }
}
