using PelvaVia.Catering.Commons;
using PelvaVia.Catering.FastFood;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.PosInfos;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.WpfControls.DishesCon;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Interop;

namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    /// <summary>
    /// DishesWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DishesWindow : Window, IPluginHost
    {
        /// <summary>
        /// 已下单菜品右键菜单扣减
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void alreadyOrderCrl_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                WriteLog("已下单菜品MouseDown");
                // A nonzero Tag means the order is in summary view, where no line may be edited.
                if (double.Parse(gdAlreadyOrder.Tag.ToString()) == 0)
                {
                    AlreadyOrderControl alreadyOrderCon = sender as AlreadyOrderControl;
                    if (alreadyOrderCon != null)
                    {
                        // Lines flagged as meal-marked are never editable from here.
                        if (alreadyOrderCon.menuclass.mealmarkflag == 1)
                        {
                            Toast.makeText(grdDishes, Application.Current.TryFindResource("str_Themenuitemsarenotallowedtobeedited").ToString()).show();
                            return;
                        }
                        // A negative count marks a return line, which itself cannot be edited.
                        if (alreadyOrderCon.menuclass.count < 0)
                        {
                            //已下单菜品中包含已退菜品，提醒以下内容
                            Toast.makeText(grdDishes, Application.Current.TryFindResource("str_Withdrawdishesnoteditable").ToString()).show();
                            return;
                        }
                        alreadyOrderCon.menuclass.TuiCount = 0;//初始化菜品总退菜数量
                        for (int i = 0; i < gdAlreadyOrder.Children.Count; i++)
                        {
                            AlreadyOrderControl alreadyOrder = ((AlreadyOrderControl)gdAlreadyOrder.Children[i]);
                            if (alreadyOrder.menuclass.count < 0)
                            {
                                // A line that already has a matching return is locked, so returns
                                // cannot be stacked on it.
                                if (alreadyOrder.menuclass.backbilldetailedid == alreadyOrderCon.menuclass.billdetailedid)
                                {
                                    //已下单菜品中包含已退菜品，提醒以下内容
                                    Toast.makeText(grdDishes, Application.Current.TryFindResource("str_Thisdishhasbeenwithdrawnandcannotbeedited").ToString()).show();
                                    return;
                                }
                            }
                        }
                        // Reset on every click so a flag left over from an earlier set does not
                        // leak into this line.
                        alreadyOrderCon.menuclass.AlreadydishesFuFlag = false;
                        if (alreadyOrderCon.menuclass.packageFlag == 1 || WindowCommon.GetCheckEqualSignZeroStringValue(alreadyOrderCon.menuclass.packageitemid, alreadyOrderCon.menuclass.spellfooddetailedid))
                        {
                            dishesPackRequestsClass dishesPackRequestsCls = new dishesPackRequestsClass();
                            if (alreadyOrderCon.menuclass.packageFlag == 1)//当前选菜为普通套餐
                            {
                                dishesPackRequestsCls.pdid = alreadyOrderCon.menuclass.dishesId;//已点菜品套餐id
                            }
                            else if (WindowCommon.GetCheckEqualSignZeroStringValue(alreadyOrderCon.menuclass.packageitemid, alreadyOrderCon.menuclass.spellfooddetailedid))//当前选菜为拼菜子菜
                            {
                                // A split-dish item reaches this branch through its parent set
                                // line. FirstOrDefault throws if no flagged set line with that
                                // billdetailedid exists; the exception is caught and logged below.
                                dishesPackRequestsCls.pdid = setRequestsClass.tableInfoList[0].orderDishesList.Where(o => o.billdetailedid == alreadyOrderCon.menuclass.packageitemid && o.packageflag == 1).FirstOrDefault().dishesid;
                            }
                            dishesPackRequestsCls.tableno = deskClass.strTableNo;
                            dishesPackRequestsCls.sellflag = 0;
                            ApiModel<getDishesPackReturnsClass> getDishesPackReturnsApiMode = new Service.Dishes.DishesQueryService().GetPackageDetail(dishesPackRequestsCls, true);
                            // The null-conditional passes a null message when the call returned
                            // nothing, so the box still shows.
                            if (getDishesPackReturnsApiMode == null || getDishesPackReturnsApiMode.code != "0")
                            {
                                MsgBox msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), getDishesPackReturnsApiMode?.msg, MsgBoxButton.OK, MsgBoxImage.None);
                                msgBox.Owner = this;
                                msgBox.ShowInTaskbar = false;
                                msgBox.ShowDialog();
                                return;
                            }
                            PackDetailList = getDishesPackReturnsApiMode.list ?? new List<getDishesPackReturnsClass>();
                            if (PackDetailList != null)
                            {
                                foreach (getDishesPackReturnsClass getDishesPackReturnsClsTmp in PackDetailList)
                                {
                                    // Throws if a returned item's rcId has no second-level report
                                    // category, which ends the handler through the catch.
                                    getDishesPackReturnsClsTmp.fatherid = BasicsStaticInformationClass.reportcategoryErJiLists.Where(w => w.rcid.Equals(getDishesPackReturnsClsTmp.rcId)).FirstOrDefault().fatherid;
                                }
                            }
                            // An item with pdtype 2 marks the set as having interchangeable items,
                            // which routes child edits through the set-detail dialog below.
                            // A reply without a list leaves PackDetailList empty, and it is cleared
                            // afterwards so the shared field keeps no stale data.
                            if (PackDetailList.Where(o => o.pdtype == 2).Count() > 0)
                            {
                                alreadyOrderCon.menuclass.AlreadydishesFuFlag = true;
                            }
                            PackDetailList = null;
                        }
                        if (WindowCommon.GetCheckEqualSignZeroStringValueVoid(alreadyOrderCon.menuclass.packageitemid, alreadyOrderCon.menuclass.spellfooddetailedid))
                        {
                            // Split-dish child items are handled only through their parent, not
                            // one at a time.
                            if (!string.IsNullOrEmpty(alreadyOrderCon.menuclass.spellfooddetailedid) && alreadyOrderCon.menuclass.packageZfFlag != 0) return;
                            // This must run before the dialog opens, because the dialog reads
                            // spellfoodDetailList.
                            GetSpellfoodDetail(alreadyOrderCon.menuclass.spellfooddetailedid, alreadyOrderCon.menuclass);
                            bool confirmed = dishesOperation(lblFtNo.Tag.ToString(), lblFtName.Tag.ToString(), alreadyOrderCon.menuclass);
                            if (confirmed)
                            {
                                // Follow-up returns of the set-menu items happen only after the
                                // dialog has been confirmed.
                                dishesOperationAlreadyOrderCon(alreadyOrderCon);
                                // If the refresh fails, the handler stops so no further steps run
                                // on stale data.
                                if (!refreshDishesWindow(0))
                                {
                                    return;
                                }
                            }
                        }
                        else if (!string.IsNullOrEmpty(alreadyOrderCon.menuclass.packageitemid) && alreadyOrderCon.menuclass.packageFlag != 1)
                        {
                            // Children of sets with interchangeable items reopen the whole
                            // set-detail dialog, seeded with the parent set's remaining quantity.
                            if (alreadyOrderCon.menuclass.AlreadydishesFuFlag)
                            {
                                DishesCon = new DishesControl();
                                double packageCo = 0;
                                dishesClass = new DishesClass();
                                for (int alIndex = 0; alIndex < gdAlreadyOrder.Children.Count; alIndex++)
                                {
                                    AlreadyOrderControl alreadyOrderTmp = ((AlreadyOrderControl)gdAlreadyOrder.Children[alIndex]);
                                    if (alreadyOrderTmp != null)
                                    {
                                        if (alreadyOrderTmp.menuclass.packageFlag == 1)
                                        {
                                            if (alreadyOrderCon.menuclass.packageitemid == alreadyOrderTmp.menuclass.billdetailedid)
                                            {
                                                // Return lines for a set appear after the set line
                                                // itself, so the scan starts just past it.
                                                for (int i = alIndex + 1; i < gdAlreadyOrder.Children.Count; i++)
                                                {
                                                    AlreadyOrderControl alreadyOrderCr = ((AlreadyOrderControl)gdAlreadyOrder.Children[i]);
                                                    if (alreadyOrderCr != null)
                                                    {
                                                        // Adds the already-returned counts of this set,
                                                        // which are negative, so packageCount below is the
                                                        // quantity still held. Example: 3 ordered, -1
                                                        // returned gives 2.
                                                        if (alreadyOrderCr.menuclass.packageFlag == 1 && alreadyOrderCr.menuclass.count < 0 && alreadyOrderCr.menuclass.backbilldetailedid == alreadyOrderTmp.menuclass.billdetailedid)
                                                        {
                                                            packageCo = packageCo + alreadyOrderCr.menuclass.count;
                                                        }
                                                    }
                                                }
                                                for (int i = 0; i < setRequestsClass.dihsesListKd.Count; i++)
                                                {
                                                    if (alreadyOrderTmp.menuclass.dishesNo == setRequestsClass.dihsesListKd[i].dishesno)
                                                    {
                                                        dishesClass.dishesId = setRequestsClass.dihsesListKd[i].dishesid;
                                                        dishesClass.dishesNo = setRequestsClass.dihsesListKd[i].dishesno;
                                                        dishesClass.dishesName = alreadyOrderTmp.menuclass.isatwillpack == 0 ? setRequestsClass.dihsesListKd[i].dishesname : alreadyOrderTmp.menuclass.dishesname;
                                                        dishesClass.dishesdns = setRequestsClass.dihsesListKd[i].dishesPrices;
                                                        // Sets with changed or free-choice prices keep the
                                                        // price actually charged on the order line, not the
                                                        // menu price. A copy of the price list from
                                                        // dihsesListKd is written, so that entry is kept.
                                                        if (setRequestsClass.dihsesListKd[i].changepriceflag == 1 || setRequestsClass.dihsesListKd[i].isatwillpack == 1)
                                                        {
                                                            dishesClass.dishesdns = setRequestsClass.dihsesListKd[i].dishesPrices.Select(p => (MenuDishesPrice)p.Clone()).ToList();
                                                            dishesClass.dishesdns[0].price = alreadyOrderTmp.menuclass.price;
                                                            dishesClass.dishesdns[0].pricea = alreadyOrderTmp.menuclass.pricea;
                                                        }
                                                        dishesClass.packageitemid = alreadyOrderCon.menuclass.packageitemid;
                                                        dishesClass.packageCount = alreadyOrderTmp.menuclass.count + packageCo;
                                                        dishesClass.sendtime = alreadyOrderTmp.menuclass.sendtime.ToString("HH:mm:ss");
                                                        DishesCon.dishesclass = dishesClass;
                                                        break;
                                                    }
                                                }
                                                break;
                                            }
                                        }
                                    }
                                }
                                // The dialog works on the set's dishesclass, so DishesCon must
                                // have been filled by the loop above. If no parent set line
                                // matched, dishesclass is left as it was before.
                                if (OpenDishesPackageDetail(DishesCon.dishesclass, 0, 0, 0d, 1, 0))
                                {
                                    double PackPrice = DishesCon.dishesclass.dishesdns[0].price;
                                    PackDishesAddDetail(PackPrice, 1, false, null);
                                    if (!refreshDishesWindow(0))
                                    {
                                        return;
                                    }
                                }
                            }
                            else
                            {
                                // Children of fixed sets act on their parent set line, and only
                                // while that set is still held (count greater than zero).
                                for (int i = 0; i < gdAlreadyOrder.Children.Count; i++)
                                {
                                    var alreadyOrder = ((AlreadyOrderControl)gdAlreadyOrder.Children[i]);
                                    if (alreadyOrder.menuclass.count > 0)
                                    {
                                        if (alreadyOrder.menuclass.billdetailedid == alreadyOrderCon.menuclass.packageitemid && alreadyOrder.menuclass.packageFlag == 1)
                                        {
                                            for (int j = i + 1; j < gdAlreadyOrder.Children.Count; j++)
                                            {
                                                var alreadyOrder2 = ((AlreadyOrderControl)gdAlreadyOrder.Children[j]);
                                                if (alreadyOrder2.menuclass.count < 0)
                                                {
                                                    if (alreadyOrder2.menuclass.backbilldetailedid == alreadyOrder.menuclass.billdetailedid)
                                                    {
                                                        //已下单菜品中包含已退菜品，提醒以下内容
                                                        Toast.makeText(grdDishes, Application.Current.TryFindResource("str_Thisdishhasbeenwithdrawnandcannotbeedited").ToString()).show();
                                                        return;
                                                    }
                                                }
                                            }
                                            // If the dialog is cancelled, nothing is refreshed.
                                            if (!dishesOperation(lblFtNo.Tag.ToString(), lblFtName.Tag.ToString(), alreadyOrder.menuclass))
                                            {
                                                break;
                                            }
                                            dishesOperationAlreadyOrderCon(alreadyOrder);
                                            if (!refreshDishesWindow(0))
                                            {
                                                return;
                                            }
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Clears the bill click state before telling staff that editing is blocked in
                    // summary view.
                    setBillintclickedVoid();
                    Toast.makeText(grdDishes, Application.Current.TryFindResource("str_Cannotbeeditedinthesummarystatusoftheorder").ToString()).show();
                }
            }
            catch (Exception ex)
            {
                // Any error is logged, and the bill click state is reset so the screen does not
                // stay mid-action.
                setBillintclickedVoid();
                WriteLog("alreadyOrderCrl_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 已下单菜品扣减不保留套餐
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void alreadyOrderCrl_CanBiaoMingXi_MouseDown(object sender, RoutedEventArgs e)
        {
            try
            {
                if (e != null)
                {
                    e.Handled = true;
                }
                WriteLog("已下单菜品alreadyOrderCrl_CanBiaoMingXi_MouseDown");
                if (double.Parse(gdAlreadyOrder.Tag.ToString()) == 0)
                {
                    AlreadyOrderControl alreadyOrderCon = sender as AlreadyOrderControl;
                    if (alreadyOrderCon != null)
                    {
                        if (alreadyOrderCon.menuclass.count < 0)
                        {
                            //已下单菜品中包含已退菜品，提醒以下内容
                            Toast.makeText(grdDishes, Application.Current.TryFindResource("str_Withdrawdishesnoteditable").ToString()).show();
                            return;
                        }
                        for (int i = 0; i < gdAlreadyOrder.Children.Count; i++)
                        {
                            AlreadyOrderControl alreadyOrder = ((AlreadyOrderControl)gdAlreadyOrder.Children[i]);
                            if (alreadyOrder.menuclass.count < 0)
                            {
                                if (alreadyOrder.menuclass.backbilldetailedid == alreadyOrderCon.menuclass.billdetailedid)
                                {
                                    //已下单菜品中包含已退菜品，提醒以下内容
                                    Toast.makeText(grdDishes, Application.Current.TryFindResource("str_Thisdishhasbeenwithdrawnandcannotbeedited").ToString()).show();
                                    return;
                                }
                            }
                        }
                        // Left empty on purpose, so the set-menu items are not carried into the
                        // operation and the set is not kept.
                        alreadyOrderCon.menuclass.spellfoodDetailList = new List<MenuClass>();
                        if (dishesOperation(lblFtNo.Tag.ToString(), lblFtName.Tag.ToString(), alreadyOrderCon.menuclass))
                        {
                            refreshDishesWindow(0);
                        }
                    }
                }
                else
                {
                    setBillintclickedVoid();
                    Toast.makeText(grdDishes, Application.Current.TryFindResource("str_Cannotbeeditedinthesummarystatusoftheorder").ToString()).show();
                }
            }
            catch (Exception ex)
            {
                setBillintclickedVoid();
                WriteLog("alreadyOrderCrl_CanBiaoMingXi_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Gathers the fixed items of a split-dish set that share its spellfooddetailedid. For any
        /// other line the list is left empty, but always non-null.
        /// </summary>
        private void GetSpellfoodDetail(string spellfooddetailedid, MenuClass menuClass)
        {
            menuClass.spellfoodDetailList = new List<MenuClass>();
            if (!string.IsNullOrEmpty(menuClass.spellfooddetailedid) && menuClass.packageFlag == 1)
            {
                for (int i = 0; i < gdAlreadyOrder.Children.Count; i++)
                {
                    var alreadyOrder = ((AlreadyOrderControl)gdAlreadyOrder.Children[i]);
                    if (alreadyOrder.menuclass.spellfooddetailedid == spellfooddetailedid && alreadyOrder.menuclass.packageZfFlag == 1)
                    {
                        menuClass.spellfoodDetailList.Add(alreadyOrder.menuclass);
                    }
                }
            }
        }
        /// <summary>
        /// Runs only after a set was returned (function type 1) with a positive quantity. It then
        /// records the matching returns of that set's items.
        /// </summary>
        private void dishesOperationAlreadyOrderCon(AlreadyOrderControl alreadyOrderCon)
        {
            if (alreadyOrderCon.menuclass.packageFlag == 1 && DishesOperationRemarkFromcls.DishesOperationremarkbackAllCountFlag > 0 && DishesOperationRemarkFromcls.DishesOperationFunctionTypeFlag == 1)
            {
                DishesCon = new DishesControl();
                dishesClass = new DishesClass();
                for (int i = 0; i < setRequestsClass.dihsesListKd.Count; i++)
                {
                    if (alreadyOrderCon.menuclass.dishesNo == setRequestsClass.dihsesListKd[i].dishesno)
                    {
                        dishesClass.dishesId = setRequestsClass.dihsesListKd[i].dishesid;
                        dishesClass.dishesNo = setRequestsClass.dihsesListKd[i].dishesno;
                        dishesClass.dishesName = alreadyOrderCon.menuclass.isatwillpack == 0 ? setRequestsClass.dihsesListKd[i].dishesname : alreadyOrderCon.menuclass.dishesname;
                        dishesClass.dishesdns = setRequestsClass.dihsesListKd[i].dishesPrices;
                        if (setRequestsClass.dihsesListKd[i].changepriceflag == 1 || setRequestsClass.dihsesListKd[i].isatwillpack == 1)
                        {
                            dishesClass.dishesdns = setRequestsClass.dihsesListKd[i].dishesPrices.Select(p => (MenuDishesPrice)p.Clone()).ToList();
                            dishesClass.dishesdns[0].price = alreadyOrderCon.menuclass.price;
                            dishesClass.dishesdns[0].pricea = alreadyOrderCon.menuclass.pricea;
                        }
                        // packageitemid carries the set line's billdetailedid here, and
                        // PackDishesAddVoid sends it as the returned bill line.
                        dishesClass.packageitemid = alreadyOrderCon.menuclass.billdetailedid;
                        dishesClass.packageCount = DishesOperationRemarkFromcls.DishesOperationremarkbackAllCountFlag;
                        dishesClass.sendtime = alreadyOrderCon.menuclass.sendtime.ToString("HH:mm:ss");
                        DishesCon.dishesclass = dishesClass;
                        break;
                    }
                }


                // When the set has interchangeable (flag 2) items, the dialog lets staff pick
                // which ones go back. Without them, the fixed (flag 1) items are returned in
                // proportion without asking.
                int packageFuCanC = setRequestsClass.tableInfoList[0].orderDishesList.Where(o => o.packageitemid == alreadyOrderCon.menuclass.billdetailedid && o.packagezfflag == 2).Count();//组合套餐下的组合子菜数量
                if (alreadyOrderCon.menuclass.packageFlag == 1 && packageFuCanC == 0)
                {
                    List<getMenuByTableMenuListItem> packageFuCan = setRequestsClass.tableInfoList[0].orderDishesList.Where(o => o.packageitemid == alreadyOrderCon.menuclass.billdetailedid && o.packagezfflag == 1).ToList();
                    getDishesPackReturnsList.getDishesPackReturnList = new List<MenuClass>();
                    getDishesPackReturnsList.packageCount = DishesOperationRemarkFromcls.DishesOperationremarkbackAllCountFlag;
                    for (int j = 0; j < packageFuCan.Count; j++)
                    {
                        menuc = new MenuClass();
                        menuc.billdetailedid = packageFuCan[j].billdetailedid;
                        // Per-unit quantity of each set-menu item times the units being returned:
                        // 4 ordered across 2 sets with 1 set returned gives 4 / 2 * 1 = 2. The set
                        // line's count must be nonzero; it is positive here because negative
                        // (returned) lines are rejected before this point.
                        menuc.count = packageFuCan[j].count / alreadyOrderCon.menuclass.count * getDishesPackReturnsList.packageCount;
                        menuc.changDishesName = "";
                        menuc.dishesId = packageFuCan[j].dishesid;
                        menuc.dishesNo = packageFuCan[j].dishesno;
                        menuc.dnId = packageFuCan[j].dnid;
                        menuc.orderPractices = new List<disheprice>();
                        menuc.orderPractices = packageFuCan[j].orderPractices;
                        menuc.toppingsList = new List<Toppings>();
                        if (packageFuCan[j].toppings.Count > 0)
                        {
                            int lastTpid = 0;
                            List<Toppings> setToppingList = new List<Toppings>();
                            foreach (Toppings toppingsC in packageFuCan[j].toppings)
                            {
                                // Only the first entry of each topping id is expanded, so repeated
                                // ids must sit next to each other. A tpid equal to 0 is never
                                // added, because lastTpid starts at 0.
                                if (toppingsC.tpid != lastTpid)
                                {
                                    // Each topping entry's count is the total across all units of
                                    // the item, so dividing by the item's count gives the number
                                    // of copies per unit. Example: 6 toppings on 3 units adds the
                                    // same entry twice.
                                    double allCount = toppingsC.count / packageFuCan[j].count;
                                    for (int i = 0; i < allCount; i++)
                                    {
                                        setToppingList.Add(toppingsC);
                                    }
                                    lastTpid = toppingsC.tpid;
                                }
                            }
                            menuc.toppingsList = setToppingList;
                        }
                        menuc.packageZfFlag = 1;
                        menuc.chefEpId = -1;
                        menuc.cdId = -1;
                        menuc.packageFlag = 0;
                        menuc.changnameFlag = packageFuCan[j].changenameflag;
                        menuc.changpriceflag = packageFuCan[j].changepirceflag;
                        menuc.isatwillpack = packageFuCan[j].isatwillpack;
                        menuc.startnum = packageFuCan[j].startnum;
                        menuc.sumnum = packageFuCan[j].sumnum;
                        menuc.price = packageFuCan[j].price;
                        menuc.pricea = packageFuCan[j].price;
                        menuc.lowestFlag = packageFuCan[j].lowestflag;
                        menuc.serviceFlag = packageFuCan[j].serviceflag;
                        menuc.packing = packageFuCan[j].packing;
                        menuc.rcId = packageFuCan[j].rcid;
                        menuc.isNoWeighing = packageFuCan[j].isnoweighing;
                        menuc.rpdid = packageFuCan[j].rpdid;
                        menuc.packageitemid = packageFuCan[j].packageitemid;
                        getDishesPackReturnsList.getDishesPackReturnList.Add(menuc);
                    }
                    PackDishesAddVoid();
                }
                else if (OpenDishesPackageDetail(DishesCon.dishesclass, 0, 0, DishesOperationRemarkFromcls.DishesOperationremarkbackAllCountFlag, 0, 0))
                {
                    PackDishesAddVoid();
                }
            }
        }
        /// <summary>
        /// Builds the return record for the set and posts it together with the item details
        /// gathered in getDishesPackReturnsList.
        /// </summary>
        private void PackDishesAddVoid()
        {
            try
            {
                backDishes backDishes = new backDishes();
                backDishes.dishesNo = DishesCon.dishesclass.dishesNo;
                backDishes.count = DishesOperationRemarkFromcls.DishesOperationremarkbackAllCountFlag;
                backDishes.remark = DishesOperationRemarkFromcls.DishesOperationremarkback;
                backDishes.billdetailedid = DishesCon.dishesclass.packageitemid;
                double PackPrice = DishesCon.dishesclass.dishesdns[0].price;
                PackDishesAddDetail(PackPrice, 1, true, backDishes);
            }
            catch (Exception ex)
            {
                WriteLog("PackDishesAddVoid出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Chooses the dialog by the screen mode and by the kind of line. Any other ismealmark, or
        /// an unknown mode, returns true without opening a dialog.
        /// </summary>
        private bool dishesOperation(string tableno, string tablename, MenuClass alreadyOrderControlCls)
        {
            try
            {
                switch (Public.choosedishesflag)
                {
                    case 0:  //"扣减";
                        return dishesOperationOpen(tableno, tablename, alreadyOrderControlCls);
                    case 1:  //"退菜";
                    case 2:  //"折扣";
                        switch (alreadyOrderControlCls.ismealmark)
                        {
                            //0正常菜品1自助套菜主菜2自助加菜3自助热菜
                            case 0:  //0正常菜品
                                return dishesOperationOpen(tableno, tablename, alreadyOrderControlCls);
                            case 1:  //1自助套菜主菜
                                return dishesOperationZiZhuOpen(tableno, tablename, alreadyOrderControlCls);
                            case 2:  //2自助加菜
                                // Self-service add-on lines use the standard dialog in type 1.
                                return dishesOperationOpen(tableno, tablename, alreadyOrderControlCls, 1);
                        }
                        break;
                }
                return true;
            }
            catch (Exception ex)
            {
                WriteLog("dishesOperation出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return false;
            }
        }
        private bool dishesOperationOpen(string tableno, string tablename, MenuClass alreadyOrderControlCls, int dishesType = 0)
        {
            CloseKeyboards();
            DishesOperation dishesOperation = new DishesOperation(tableno, tablename, alreadyOrderControlCls, dishesType);
            dishesOperation.Owner = this;
            dishesOperation.ShowInTaskbar = false;
            dishesOperation.Background.Opacity = 0.7;
            // The cast is safe because ShowDialog on a WPF Window gives true or false once it
            // closes. A closed dialog counts as cancelled.
            return (bool)dishesOperation.ShowDialog();
        }
        private bool dishesOperationZiZhuOpen(string tableno, string tablename, MenuClass alreadyOrderControlCls)
        {
            CloseKeyboards();
            DishesOperationZiZhuWindow dishesOperationZiZhu = new DishesOperationZiZhuWindow(tableno, tablename, alreadyOrderControlCls);
            dishesOperationZiZhu.Owner = this;
            dishesOperationZiZhu.ShowInTaskbar = false;
            dishesOperationZiZhu.Background.Opacity = 0.7;
            return (bool)dishesOperationZiZhu.ShowDialog();
        }
    }
}
