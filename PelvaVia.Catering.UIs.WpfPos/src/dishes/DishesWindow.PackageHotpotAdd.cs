/*
 * Adds set-meal (package) and hotpot dishes to the order window, taking the items from the static
 * package list in Models.Returns.getDishesPackReturnsList. With typeflag 0, and for a hotpot, each
 * item is turned into a MenuClass by dishesApiClass.PackDishesClass and shown as an OrderEdit row
 * in gdOrder, while dishesListWRow holds the next free grid row. With any other typeflag, the
 * selection is compared with the table's ordered lines in setRequestsClass.tableInfoList[0].
 * Surplus lines are sent back through GetBackDishes, and new or increased items are then ordered
 * through GetOrderDishesDetail. Per-row remarks travel through static dishesEditorFromcls fields,
 * which are set before each row's DanZhengClRemark call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelvaVia.Catering.WpfControls;

namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    public partial class DishesWindow
    {
        /// <summary>
        /// 套餐点菜方法
        /// </summary>
        /// <param name="packagePrice"></param> 套餐价格
        /// <param name="typeflag"></param>
        private void PackDishesAddDetail(double packagePrice, int typeflag, bool PackageTuiFlag, PelvaVia.Catering.Models.Requests.backDishes PackageDishes)
        {
            try
            {
                // placeOrderCls is a shared field, so it is replaced with an empty request on
                // every call; values from an earlier order cannot carry into the request built
                // near the end of the else branch.
                placeOrderCls = new PelvaVia.Catering.Models.Requests.placeOrderClass();
                Models.Requests.backDishesRequestsClass backDishesRequestsClassTmp = new Models.Requests.backDishesRequestsClass();
                List<PelvaVia.Catering.Models.Requests.backDishes> backDishesList = new List<Models.Requests.backDishes>();
                // typeflag 0 only builds screen rows for the package items; any other value
                // reconciles the selection with the dishes already ordered for the table and calls
                // the service, adding no rows here.
                if (typeflag == 0)
                {
                    //追加的
                    for (int i = 0; i < Models.Returns.getDishesPackReturnsList.getDishesPackReturnList.Count; i++)
                    {
                        menuc = new Models.MenuClass();
                        // PackDishesClass gets the waiter from WaiterName.Tag, the packagedetailed
                        // field and the item's own remarks and toppings; an item whose resulting
                        // count is 0 gets no row.
                        menuc = dishesApiClass.PackDishesClass(Models.Returns.getDishesPackReturnsList.getDishesPackReturnList[i], typeflag, WaiterName.Tag.ToString(), packagedetailed, Models.Returns.getDishesPackReturnsList.getDishesPackReturnList[i].remark, Models.Returns.getDishesPackReturnsList.getDishesPackReturnList[i].remarkTemp, Models.Returns.getDishesPackReturnsList.getDishesPackReturnList[i].toppingsList);
                        if (menuc.count != 0)
                        {
                            // A RowDefinition is added for each shown dish so that the row index
                            // passed to SetRow below exists in the grid.
                            gdOrder.RowDefinitions.Add(new System.Windows.Controls.RowDefinition());
                            orderEdit = new WpfControls.OrderEdit(menuc);
                            // Mouse clicks and touches are both routed to orderEdit_MouseDown, so
                            // both kinds of input reach the same handler.
                            orderEdit.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(orderEdit_MouseDown);
                            orderEdit.TouchDown += new EventHandler<System.Windows.Input.TouchEventArgs>(orderEdit_MouseDown);
                            // The row's remarks are copied into the static dishesEditorFromcls
                            // before DanZhengClRemark runs, with null turned into an empty string;
                            // a row with neither remark clears both, so the previous row's text is
                            // not reused.
                            if (!string.IsNullOrEmpty(orderEdit.menuclass.remark) || !string.IsNullOrEmpty(orderEdit.menuclass.remarkTemp))
                            {
                                PelvaVia.Catering.Models.Returns.dishesEditorFromcls.remark = orderEdit.menuclass.remark;
                                PelvaVia.Catering.Models.Returns.dishesEditorFromcls.remarkTemp = orderEdit.menuclass.remarkTemp;
                                if (PelvaVia.Catering.Models.Returns.dishesEditorFromcls.remark == null)
                                {
                                    PelvaVia.Catering.Models.Returns.dishesEditorFromcls.remark = "";
                                }
                                if (PelvaVia.Catering.Models.Returns.dishesEditorFromcls.remarkTemp == null)
                                {
                                    PelvaVia.Catering.Models.Returns.dishesEditorFromcls.remarkTemp = "";
                                }
                            }
                            else
                            {
                                PelvaVia.Catering.Models.Returns.dishesEditorFromcls.remark = "";
                                PelvaVia.Catering.Models.Returns.dishesEditorFromcls.remarkTemp = "";
                            }
                            DanZhengClRemark(orderEdit);
                            System.Windows.Controls.Grid.SetRow(orderEdit, this.dishesListWRow);
                            // The count box inside the OrderEdit is disabled and made unfocusable,
                            // so the quantity of a package item cannot be typed on its row.
                            System.Windows.Controls.TextBox txtb = orderEdit.FindName("txtbEcou") as System.Windows.Controls.TextBox;
                            txtb.IsEnabled = false;
                            txtb.Focusable = false;
                            gdOrder.Children.Add(orderEdit);
                            // Both branches advance the next free row by one: 0 becomes 1 and 3
                            // becomes 4.
                            if (dishesListWRow == 0)
                            {
                                dishesListWRow = 1;
                            }
                            else
                            {
                                dishesListWRow++;
                            }
                            gdOrderSV.ScrollToBottom();
                        }
                    }
                    // gdOrderCount runs once after the whole package is added, not after every row
                    // as in gdOrderChildrenAddorderEdit.
                    gdOrderCount();
                }
                else
                {
                    List<PelvaVia.Catering.Models.MenuClass> pkTmpOrder = new List<Models.MenuClass>();
                    Dictionary<Models.Returns.getMenuByTableMenuListItem, double> backDishesDicTmp = new Dictionary<Models.Returns.getMenuByTableMenuListItem, double>();
                    Dictionary<Models.Returns.getMenuByTableMenuListItem, double> dishesDicTmp = new Dictionary<Models.Returns.getMenuByTableMenuListItem, double>();
                    Models.Requests.backDishes backDishesClsTmp = null;
                    pkTmpOrder = new List<Models.MenuClass>();
                    // pkTmpOrder keeps only items that already carry a billdetailedid and have a
                    // positive count; each holds the quantity now wanted for an existing bill
                    // line.
                    foreach (Models.MenuClass pkTmpItem in Models.Returns.getDishesPackReturnsList.getDishesPackReturnList)
                    {
                        if (!string.IsNullOrEmpty(pkTmpItem.billdetailedid) && pkTmpItem.count > 0)
                        {
                            pkTmpOrder.Add(dishesApiClass.PackDishesClass(pkTmpItem, typeflag, WaiterName.Tag.ToString(), packagedetailed, pkTmpItem.remark, pkTmpItem.remarkTemp, pkTmpItem.toppingsList));
                        }
                    }
                    //如果是退套餐
                    if (PackageTuiFlag)
                    {
                        // For a whole-package return, the caller's package line goes first,
                        // followed by each selected item with packageZfFlag 1, returned in full
                        // with the operation's return remark.
                        backDishesList.Add(PackageDishes);
                        foreach (var pkTmpItem in pkTmpOrder)
                        {
                            if (pkTmpItem.packageZfFlag == 1)
                            {
                                backDishesClsTmp = new Models.Requests.backDishes();
                                backDishesClsTmp.dishesNo = pkTmpItem.dishesNo;
                                backDishesClsTmp.count = pkTmpItem.count;
                                backDishesClsTmp.remark = Models.Returns.DishesOperationRemarkFromcls.DishesOperationremarkback;
                                backDishesClsTmp.billdetailedid = pkTmpItem.billdetailedid;
                                backDishesList.Add(backDishesClsTmp);
                            }
                        }
                    }
                    //退货 存下 追加待确认
                    foreach (var pkItem in Models.Requests.setRequestsClass.tableInfoList[0].orderDishesList.Where(o => o.count > 0 && o.packagezfflag == 2 && o.packageitemid == (pkTmpOrder.Count > 0 ? pkTmpOrder[0].packageitemid : (Models.Returns.getDishesPackReturnsList.getDishesPackReturnList.Where(oo => oo.count > 0).FirstOrDefault() ?? Models.Returns.getDishesPackReturnsList.getDishesPackReturnList.FirstOrDefault())?.packageitemid)).ToList())
                    {
                        // The loop walks the table's ordered lines that have a positive count,
                        // packagezfflag 2 and this package's packageitemid. That id comes from the
                        // first existing selection, or else from the first package item with a
                        // count, or else from the first package item. ToList copies the filtered
                        // lines before the loop starts.
                        var pkItemTmp = pkItem;
                        // rpjiajiaamount becomes a per-unit amount rounded to two decimals; for
                        // example, 25 with a count of 3 gives 8.33.
                        pkItemTmp.rpjiajiaamount = Math.Round(pkItemTmp.rpjiajiaamount / pkItemTmp.count, 2);
                        //整单线上的打好单的菜
                        if (Models.Requests.setRequestsClass.tableInfoList[0].orderDishesList.Where(o => o.backbilldetailedid == pkItemTmp.billdetailedid).Count() == 0)
                        {
                            //线上的菜不在本次选择中
                            if (pkTmpOrder.Where(o => o.billdetailedid == pkItemTmp.billdetailedid).Count() == 0)
                            {
                                // Lines already named by another line's backbilldetailedid are
                                // skipped. A remaining line that is absent from the selection is
                                // returned at its full ordered count only when the package is
                                // edited, not when it is returned as a whole.
                                if (!PackageTuiFlag)
                                {
                                    backDishesDicTmp.Add(pkItemTmp, pkItemTmp.count);
                                }
                            }
                            else
                            {
                                if (!PackageTuiFlag)
                                {
                                    // The ordered count minus the wanted count decides the action.
                                    // Ordered 3 and wanted 1 returns 2. Ordered 1 and wanted 3
                                    // puts 2 more into dishesDicTmp to be ordered. Equal counts
                                    // leave the line alone.
                                    double differentCountTmp = pkItemTmp.count - pkTmpOrder.Where(o => o.billdetailedid == pkItemTmp.billdetailedid).FirstOrDefault().count;
                                    if (differentCountTmp > 0)
                                    {
                                        backDishesDicTmp.Add(pkItemTmp, differentCountTmp);
                                    }
                                    else
                                    {
                                        if (differentCountTmp < 0)
                                        {
                                            double differentCountTmp2 = pkTmpOrder.Where(o => o.billdetailedid == pkItemTmp.billdetailedid).FirstOrDefault().count - pkItemTmp.count;
                                            dishesDicTmp.Add(pkItemTmp, differentCountTmp2);
                                        }
                                    }
                                }
                                else
                                {
                                    // For a whole-package return, a line that is still selected is
                                    // returned with its selected count, not its ordered count.
                                    backDishesDicTmp.Add(pkItemTmp, pkTmpOrder.Where(o => o.billdetailedid == pkItemTmp.billdetailedid).FirstOrDefault().count);
                                }
                            }
                        }
                    }
                    // A return request is sent when the dictionary or the list has entries; with
                    // PackageTuiFlag set, the list already holds PackageDishes.
                    if (backDishesDicTmp.Count > 0 || backDishesList.Count > 0)
                    {
                        foreach (var backDishesItem in backDishesDicTmp)
                        {
                            // Each dictionary entry becomes a return line carrying dishesno, rpdid
                            // and billdetailedid. Edits carry the localized
                            // str_Setmenudisheschange remark and the packageitemid, while
                            // whole-package returns carry the operation's return remark.
                            backDishesClsTmp = new Models.Requests.backDishes();
                            backDishesClsTmp.dishesNo = backDishesItem.Key.dishesno;
                            if (PackageTuiFlag)
                            {
                                backDishesClsTmp.remark = Models.Returns.DishesOperationRemarkFromcls.DishesOperationremarkback;
                            }
                            else
                            {
                                backDishesClsTmp.remark = App.Current.TryFindResource("str_Setmenudisheschange").ToString();
                                backDishesClsTmp.packageitemid = backDishesItem.Key.packageitemid;
                            }
                            backDishesClsTmp.count = backDishesItem.Value;
                            backDishesClsTmp.rpdid = backDishesItem.Key.rpdid;
                            backDishesClsTmp.billdetailedid = backDishesItem.Key.billdetailedid;
                            // Entries whose count is 0 are left out of the request.
                            if (backDishesClsTmp.count != 0)
                            {
                                backDishesList.Add(backDishesClsTmp);
                            }
                        }

                        backDishesRequestsClassTmp.tableNo = lblFtNo.Tag.ToString();
                        backDishesRequestsClassTmp.backDishesList = backDishesList;
                        backDishesRequestsClassTmp.isAll = 0;
                        backDishesRequestsClassTmp.ptid = "0";
                        backDishesRequestsClassTmp.backUser = Commons.Public.LoginNo;
                        // The operation's grantUser is used only for a whole-package return where
                        // one was entered (not null and not empty); otherwise the logged-in user
                        // is the grant user.
                        if (PackageTuiFlag)
                        {
                            //判断是否有授权人
                            if (Models.Returns.DishesOperationRemarkFromcls.DishesOperationremarkgrantUser != "" && Models.Returns.DishesOperationRemarkFromcls.DishesOperationremarkgrantUser != null)
                            {
                                backDishesRequestsClassTmp.grantUser = Models.Returns.DishesOperationRemarkFromcls.DishesOperationremarkgrantUser;
                            }
                            else
                            {
                                backDishesRequestsClassTmp.grantUser = Commons.Public.LoginNo;
                            }
                        }
                        else
                        {
                            backDishesRequestsClassTmp.grantUser = Commons.Public.LoginNo;
                        }
                        // The return is sent before the order below, so reductions reach the
                        // service ahead of additions.
                        dishesOperateService.GetBackDishes(backDishesRequestsClassTmp, true);
                    }
                    List<Models.MenuClass> placeOrderDishesListTmp = new List<Models.MenuClass>();
                    // Items without a billdetailedid and with a positive count are new to the bill
                    // and are ordered as they are.
                    foreach (Models.MenuClass pkTmpItem in Models.Returns.getDishesPackReturnsList.getDishesPackReturnList)
                    {
                        if (string.IsNullOrEmpty(pkTmpItem.billdetailedid) && pkTmpItem.count > 0)
                        {
                            placeOrderDishesListTmp.Add(dishesApiClass.PackDishesClass(pkTmpItem, typeflag, WaiterName.Tag.ToString(), packagedetailed, pkTmpItem.remark, pkTmpItem.remarkTemp, pkTmpItem.toppingsList));
                        }
                    }
                    // An order is placed only when there are new items or increases; each increase
                    // is added as a MenuClass built from the ordered line and the extra count kept
                    // in dishesDicTmp.
                    if (placeOrderDishesListTmp.Count > 0 || dishesDicTmp.Count > 0)
                    {
                        placeOrderDishes = new List<Models.Requests.placeOrderClassList>();
                        foreach (var dishesItem in dishesDicTmp)
                        {
                            placeOrderDishesListTmp.Add(dishesApiClass.setPkMenuByTableMenuListItemToMenuClass(dishesItem.Key, dishesItem.Value));
                        }
                        // placeOrderDishes is passed in fresh with an empty mkGroupsClass list and
                        // is then assigned as the request's dishesList.
                        placeOrderDishesList(placeOrderDishesListTmp, placeOrderDishes, new List<Models.DishesModel.mkGroupsClass>(), false);
                        placeOrderCls.tableNo = lblFtNo.Tag.ToString();
                        placeOrderCls.infokey = "pos";
                        placeOrderCls.computerip = Commons.Public.LocalIpV4HostIP;
                        placeOrderCls.dishesList = placeOrderDishes;
                        placeOrderCls.ptid = "0";
                        placeOrderCls.devicetype = 1;
                        placeOrderCls.usingtype = 1;

                        // wholenote carries the whole-order remark built by
                        // GetbatchremarkZhengAndTemp.
                        placeOrderCls.wholenote = GetbatchremarkZhengAndTemp();

                        List<Models.Returns.LackingDishesReturnsClass> lackingDishesList = new List<Models.Returns.LackingDishesReturnsClass>();

                        {
                            #region
                            // A null reply shows nothing. A benefitMsg goes to MutexReminder
                            // first. The order counts as accepted only with code "0" and no
                            // lacking dishes; any other reply shows the server's msg in a modal
                            // box owned by this window.
                            Models.Returns.OrderDishesDetailModel orderDisheDetailTmp = dishesOperateService.GetOrderDishesDetail(placeOrderCls, true);
                            if (orderDisheDetailTmp != null)
                            {
                                if (!string.IsNullOrEmpty(orderDisheDetailTmp.benefitMsg))
                                {
                                    MutexReminder(orderDisheDetailTmp.benefitMsg);
                                }
                                if (orderDisheDetailTmp.lackingDishesList != null)
                                {
                                    lackingDishesList = orderDisheDetailTmp.lackingDishesList;
                                }
                                if (orderDisheDetailTmp.code == "0" && lackingDishesList.Count == 0)
                                {
                                    lackingDishesList = null;
                                }
                                else
                                {
                                    lackingDishesList = null;
                                    string msg = orderDisheDetailTmp.msg;
                                    MsgBox mb = new MsgBox(App.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK, MsgBoxImage.Info) { Owner = this, ShowInTaskbar = false };
                                    mb.ShowDialog();
                                }
                            }
                            #endregion
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the service calls or the UI work is logged with its source,
                // inner exception, message and stack trace; rows or requests made before it stay
                // as they are.
                WriteLog("PackDishesAddDetail出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        #region 火锅点菜方法
        /// <summary>
        /// 火锅点菜方法
        /// </summary>
        private void HotpotDishesAddDetail()
        {
            try
            {
                //该套餐内菜的唯一标识
                string guid = Guid.NewGuid().ToString("N");
                // Nothing is added unless the package list has a spellfood header.
                if (Models.Returns.getDishesPackReturnsList.spellfood != null)
                {
                    // The header's remarks go into the static BatchRemarkFromcls.TaoCanRemark
                    // fields, with null or empty values stored as empty strings.
                    PelvaVia.Catering.Models.Returns.BatchRemarkFromcls.TaoCanRemark = string.IsNullOrEmpty(Models.Returns.getDishesPackReturnsList.spellfood.remark) ? "" : Models.Returns.getDishesPackReturnsList.spellfood.remark;
                    PelvaVia.Catering.Models.Returns.BatchRemarkFromcls.TaoCanRemarkTemp = string.IsNullOrEmpty(Models.Returns.getDishesPackReturnsList.spellfood.remarkTemp) ? "" : Models.Returns.getDishesPackReturnsList.spellfood.remarkTemp;

                    // The header row is built from a clone of spellfood, not the shared object,
                    // together with a new "N"-format guid (32 hex digits, no hyphens).
                    // gdOrderChildrenAddorderEdit then places whatever the orderEdit field holds
                    // after LoadNoOrder.
                    LoadNoOrder(dishesApiClass.SpellfoodToMenuClass((Models.DishesModel.Spellfood)Models.Returns.getDishesPackReturnsList.spellfood.Clone(), guid));
                    gdOrderChildrenAddorderEdit(orderEdit);
                    Models.MenuClass menuc = new PelvaVia.Catering.Models.MenuClass();
                    for (int i = 0; i < Models.Returns.getDishesPackReturnsList.getDishesPackReturnList.Count; i++)
                    {
                        // Each member's remarks are set in dishesEditorFromcls before its row is
                        // made, so DanZhengClRemark inside gdOrderChildrenAddorderEdit reads this
                        // member's text.
                        PelvaVia.Catering.Models.Returns.dishesEditorFromcls.remark = string.IsNullOrEmpty(Models.Returns.getDishesPackReturnsList.getDishesPackReturnList[i].remark) ? "" : Models.Returns.getDishesPackReturnsList.getDishesPackReturnList[i].remark;
                        PelvaVia.Catering.Models.Returns.dishesEditorFromcls.remarkTemp = string.IsNullOrEmpty(Models.Returns.getDishesPackReturnsList.getDishesPackReturnList[i].remarkTemp) ? "" : Models.Returns.getDishesPackReturnsList.getDishesPackReturnList[i].remarkTemp;
                        menuc = new PelvaVia.Catering.Models.MenuClass();
                        // Each member takes the header's detailStatus, which is written back into
                        // the shared package list item.
                        Models.Returns.getDishesPackReturnsList.getDishesPackReturnList[i].detailStatus = Models.Returns.getDishesPackReturnsList.spellfood.detailStatus;
                        // Every member uses typeflag 0, and the same guid given to the header
                        // stands where PackDishesClass otherwise gets packagedetailed.
                        menuc = dishesApiClass.PackDishesClass(Models.Returns.getDishesPackReturnsList.getDishesPackReturnList[i], 0, WaiterName.Tag.ToString(), guid, Models.Returns.getDishesPackReturnsList.getDishesPackReturnList[i].remark, Models.Returns.getDishesPackReturnsList.getDishesPackReturnList[i].remarkTemp, Models.Returns.getDishesPackReturnsList.getDishesPackReturnList[i].toppingsList);
                        if (menuc.count != 0)
                        {
                            // Members that are shown get SpellfoodType 1 and packageZfFlag 2
                            // before their OrderEdit is created.
                            menuc.SpellfoodType = 1;
                            menuc.packageZfFlag = 2;
                            gdOrder.RowDefinitions.Add(new System.Windows.Controls.RowDefinition());
                            orderEdit = new WpfControls.OrderEdit(menuc);
                            orderEdit.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(orderEdit_MouseDown);
                            orderEdit.TouchDown += new EventHandler<System.Windows.Input.TouchEventArgs>(orderEdit_MouseDown);
                            gdOrderChildrenAddorderEdit(orderEdit);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        /// <summary>
        /// gdOrder Children 添加 orderEdit 并且做一系列的操作
        /// </summary>
        /// <param name="OrderEditTmp"></param> orderEdit
        private void gdOrderChildrenAddorderEdit(WpfControls.OrderEdit OrderEditTmp)
        {
            // Adds no RowDefinition itself; the hotpot member loop adds one before each call.
            // Unlike the typeflag 0 path, it leaves the count box enabled and runs gdOrderCount
            // after every row.
            DanZhengClRemark(OrderEditTmp);
            System.Windows.Controls.Grid.SetRow(OrderEditTmp, this.dishesListWRow);
            gdOrder.Children.Add(OrderEditTmp);
            // Both branches move to the next row, as in PackDishesAddDetail.
            if (dishesListWRow == 0)
            {
                dishesListWRow = 1;
            }
            else
            {
                dishesListWRow++;
            }
            gdOrderCount();
            gdOrderSV.ScrollToBottom();
        }
    }
}
