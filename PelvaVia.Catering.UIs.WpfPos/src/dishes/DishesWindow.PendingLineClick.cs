/*
 * Keeps the dish-ordering window's order counts and badges current and reacts when a pending (not
 * yet submitted) order line is tapped. gdAlreadyOrderCount nets already-submitted lines against
 * their return lines for the "count / consumption" label, and queues GetgdOrderCount on the
 * dispatcher. GetgdOrderCount rebuilds the per-dish and per-category badge counts from submitted
 * dishes plus the OrderEdit controls in gdOrder. orderEdit_MouseDown opens the matching editor for
 * a plain line, a package member or a package header, and writes the result back into the line or
 * rebuilds the package's lines. The two dialog helpers hand their results back through the shared
 * fields toppingsChoiceList and checkDishePriceList.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.Service.Dishes;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.WpfControls.DishesCon;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Application = System.Windows.Application;
using Color = System.Windows.Media.Color;
using Point = System.Windows.Point;
using Timer = System.Timers.Timer;

namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    /// DishesWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DishesWindow : Window, IPluginHost
    {
        #region   以前

        /// <summary>
        /// Computes the number of distinct submitted dish lines and shows it beside the table's
        /// consumption total in lblCpCou. Positive lines add one each, and a line with zero or
        /// negative count subtracts one for each earlier line it fully cancels. Any exception,
        /// including an empty tableInfoList, is only logged, so the label then keeps its old text.
        /// </summary>
        private void gdAlreadyOrderCount(List<getMenuByTableMenuListItem> JsonModellist)
        {
            // Running net line count. It can drop below zero if return lines match more earlier
            // lines than were added.
            int gdAlreadyOrderCount = 0;
            try
            {
                // BeginInvoke only queues the badge refresh on the window's dispatcher. When
                // called from the UI thread it runs after this method returns, so it never sees a
                // partly updated label.
                this.Dispatcher.BeginInvoke(new DelegateDishesWindowI1(GetgdOrderCount), null);
                var JsonModel_kpflag = Public.choosedishesflag;
                // In ordering modes 1 and 2 only unpaid lines (payflag 0) are counted. Any other
                // mode counts paid and unpaid lines alike.
                switch (JsonModel_kpflag)
                {
                    case 1:
                    case 2: JsonModellist = JsonModellist.Where(o => o.payflag == 0).ToList(); break;
                }

                // Lines whose packagezfflag is non-zero are skipped entirely and never change the
                // count.
                for (int i = 0; i < JsonModellist.Count; i++)
                {
                    if (JsonModellist[i].packagezfflag == 0)
                    {
                        // Ordinary line: not a no-weighing item and not a package line.
                        if (JsonModellist[i].isnoweighing == 0 && JsonModellist[i].packageflag == 0)
                        {
                            // Zero counts also fall to the else branch and are treated like return
                            // lines.
                            if (JsonModellist[i].count > 0)
                            {
                                gdAlreadyOrderCount += 1;
                            }
                            else
                            {
                                for (int j = 0; j < i; j++)
                                {
                                    if (JsonModellist[j].billdetailedid == JsonModellist[i].backbilldetailedid && JsonModellist[j].count + JsonModellist[i].count == 0)
                                    {
                                        gdAlreadyOrderCount -= 1;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // No-weighing, non-package lines add one whatever their count, so
                            // their return lines are never netted here.
                            if (JsonModellist[i].isnoweighing == 1 && JsonModellist[i].packageflag == 0)
                            {
                                gdAlreadyOrderCount += 1;
                            }
                            else
                            {
                                // Package lines add one only while unpaid and positive.
                                // Non-positive package lines use the same backward netting as
                                // ordinary lines.
                                if (JsonModellist[i].count > 0)
                                {
                                    if (JsonModellist[i].payflag == 0)
                                    {
                                        gdAlreadyOrderCount += 1;
                                    }

                                }
                                else
                                {
                                    for (int j = 0; j < i; j++)
                                    {
                                        if (JsonModellist[j].billdetailedid == JsonModellist[i].backbilldetailedid && JsonModellist[j].count + JsonModellist[i].count == 0)
                                        {
                                            gdAlreadyOrderCount -= 1;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Shows the net line count and the first table's consume value with two decimals.
                // For example, 5 lines and 128.5 give "5 / 128.50".
                lblCpCou.Content = Convert.ToString(gdAlreadyOrderCount) + " / " + setRequestsClass.tableInfoList[0].consume.ToString("F2");
            }
            catch (Exception ex)
            {
                // Failures are logged with source, inner exception, message and stack trace and
                // not rethrown.
                WriteLog("gdAlreadyOrderCount出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 显示菜品已点数
        /// </summary>
        private void GetgdOrderCount()
        {
            // Rebuilds the badge counts for dishes, second-level categories and first-level
            // categories. Submitted dishes of the first table are added first, then the pending
            // OrderEdit lines in gdOrder, so each badge shows submitted plus pending quantity.
            // Counts are summed quantities, not line counts, so return lines with negative counts
            // lower them.
            try
            {
                // All three count lists are zeroed before anything is added. Without this, each
                // refresh would add on top of the last result.
                foreach (var dishesCountOne in dishesCountList)
                {
                    dishesCountOne.Count = 0;
                }
                foreach (var dishesCountOne in dishesTwoLevelCategoryCountList)
                {
                    dishesCountOne.Count = 0;
                }
                foreach (var dishesCountOne in dishesOneLevelCategoryCountList)
                {
                    dishesCountOne.Count = 0;
                }
                // With corner marks turned off the method stops after zeroing, so every badge
                // reads 0.
                if (!Public.CornerMarkOnOffBool)
                {
                    return;
                }
                // Submitted dishes are read only from the first table entry. An empty or missing
                // list skips straight to the pending lines.
                if (setRequestsClass.tableInfoList != null && setRequestsClass.tableInfoList.Count > 0 && setRequestsClass.tableInfoList[0].orderDishesList != null && setRequestsClass.tableInfoList[0].orderDishesList.Count > 0)
                {

                    // Lines with a non-zero packagezfflag are left out of the badges, matching the
                    // rule used for the line count.
                    using (IEnumerator<getMenuByTableMenuListItem> enumerator = setRequestsClass.tableInfoList[0].orderDishesList.Where(s => s.packagezfflag == 0).GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            getMenuByTableMenuListItem getMenuByTableMenuItemTmp = enumerator.Current;
                            // A line carrying a spellfooddetailedid is counted against the entry
                            // with DishesType 1 whose DishesId is the spellfood id, not against
                            // its own dish id.
                            if (!string.IsNullOrEmpty(getMenuByTableMenuItemTmp.spellfooddetailedid))
                            {
                                var dishCount = dishesCountList.Where(s => s.DishesType == 1 && s.DishesId == getMenuByTableMenuItemTmp.spellfooddetailed.spellfoodid).FirstOrDefault();
                                if (dishCount != null)
                                {
                                    dishCount.Count += getMenuByTableMenuItemTmp.count;
                                    // For these lines the second-level category is taken straight
                                    // from the count entry's RcId. The first level is then found
                                    // through the second level's ParentId.
                                    var twoLevelCount = dishesTwoLevelCategoryCountList.Where(s => s.RcId == dishCount.RcId).FirstOrDefault();
                                    if (twoLevelCount != null)
                                    {
                                        twoLevelCount.Count += getMenuByTableMenuItemTmp.count;
                                        var oneLevelCount = dishesOneLevelCategoryCountList.Where(s => s.RcId == twoLevelCount.ParentId).FirstOrDefault();
                                        if (oneLevelCount != null)
                                        {
                                            oneLevelCount.Count += getMenuByTableMenuItemTmp.count;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Ordinary dishes are matched on DishesType 0 and their own
                                // dishesid. A dish with no count entry changes no badge at all,
                                // not even a category.
                                var dishCount = dishesCountList.Where(s => s.DishesType == 0 && s.DishesId == getMenuByTableMenuItemTmp.dishesid).FirstOrDefault();
                                if (dishCount != null)
                                {
                                    dishCount.Count += getMenuByTableMenuItemTmp.count;
                                    var badgeRcId = dishCount.RcId;
                                    // The category badge can differ from the count entry's RcId.
                                    // When the dish is in dihsesListKd, the all-categories view
                                    // uses its rcid. Otherwise a non-zero storecategoryid takes
                                    // precedence over rcid. For example, storecategoryid 12 and
                                    // rcid 3 give 12 unless IsViewAllDishesCategory is set.
                                    var listedDish = setRequestsClass.dihsesListKd.Where(o => o.dishesid == getMenuByTableMenuItemTmp.dishesid).FirstOrDefault();
                                    if (listedDish != null)
                                    {
                                        if (Public.IsViewAllDishesCategory)
                                        {
                                            badgeRcId = listedDish.rcid;
                                        }
                                        else
                                        {
                                            if (listedDish.storecategoryid != 0)
                                            {
                                                badgeRcId = listedDish.storecategoryid;
                                            }
                                            else
                                            {
                                                badgeRcId = listedDish.rcid;
                                            }
                                        }
                                    }
                                    // If no second-level entry matches, the first-level badge is
                                    // not updated either, because the first level is reached only
                                    // through the second level's ParentId.
                                    var twoLevelCount = dishesTwoLevelCategoryCountList.Where(s => s.RcId == badgeRcId).FirstOrDefault();
                                    if (twoLevelCount != null)
                                    {
                                        twoLevelCount.Count += getMenuByTableMenuItemTmp.count;
                                        var oneLevelCount = dishesOneLevelCategoryCountList.Where(s => s.RcId == twoLevelCount.ParentId).FirstOrDefault();
                                        if (oneLevelCount != null)
                                        {
                                            oneLevelCount.Count += getMenuByTableMenuItemTmp.count;
                                        }
                                    }
                                }
                            }
                        }
                    }


                }
                // Pending lines are the OrderEdit controls in gdOrder. Other child elements fail
                // the cast and are skipped.
                for (int i = 0; i < gdOrder.Children.Count; i++)
                {
                    var OrderEditTmp = gdOrder.Children[i] as OrderEdit;
                    if (OrderEditTmp != null)
                    {
                        // Non-spellfood, non-voided pending lines use the same dish-then-category
                        // logic as submitted ordinary dishes.
                        if (OrderEditTmp.menuclass.Spellfood == null && OrderEditTmp.menuclass.packageZfFlag == 0)
                        {
                            var dishCount = dishesCountList.Where(s => s.DishesId == OrderEditTmp.menuclass.dishesId && s.DishesType == 0).FirstOrDefault();
                            if (dishCount != null)
                            {
                                dishCount.Count += OrderEditTmp.menuclass.count;
                                var badgeRcId = dishCount.RcId;
                                var listedDish = setRequestsClass.dihsesListKd.Where(o => o.dishesid == OrderEditTmp.menuclass.dishesId).FirstOrDefault();
                                if (listedDish != null)
                                {
                                    if (Public.IsViewAllDishesCategory)
                                    {
                                        badgeRcId = listedDish.rcid;
                                    }
                                    else
                                    {
                                        if (listedDish.storecategoryid != 0)
                                        {
                                            badgeRcId = listedDish.storecategoryid;
                                        }
                                        else
                                        {
                                            badgeRcId = listedDish.rcid;
                                        }
                                    }
                                }
                                var twoLevelCount = dishesTwoLevelCategoryCountList.Where(s => s.RcId == badgeRcId).FirstOrDefault();
                                if (twoLevelCount != null)
                                {
                                    twoLevelCount.Count += OrderEditTmp.menuclass.count;
                                    var oneLevelCount = dishesOneLevelCategoryCountList.Where(s => s.RcId == twoLevelCount.ParentId).FirstOrDefault();
                                    if (oneLevelCount != null)
                                    {
                                        oneLevelCount.Count += OrderEditTmp.menuclass.count;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Spellfood pending lines are counted only when SpellfoodType is 0,
                            // using the line's own dishesId against DishesType 1 entries. Lines of
                            // other types add nothing.
                            if (OrderEditTmp.menuclass.SpellfoodType == 0)
                            {
                                var dishCount = dishesCountList.Where(s => s.DishesId == OrderEditTmp.menuclass.dishesId && s.DishesType == 1).FirstOrDefault();
                                if (dishCount != null)
                                {
                                    dishCount.Count += OrderEditTmp.menuclass.count;
                                    var twoLevelCount = dishesTwoLevelCategoryCountList.Where(s => s.RcId == dishCount.RcId).FirstOrDefault();
                                    if (twoLevelCount != null)
                                    {
                                        twoLevelCount.Count += OrderEditTmp.menuclass.count;
                                        var oneLevelCount = dishesOneLevelCategoryCountList.Where(s => s.RcId == twoLevelCount.ParentId).FirstOrDefault();
                                        if (oneLevelCount != null)
                                        {
                                            oneLevelCount.Count += OrderEditTmp.menuclass.count;
                                        }
                                    }
                                }
                            }

                        }


                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged under a fixed label and swallowed, so a bad line leaves the
                // badges partly rebuilt.
                Api.WriteLog("中餐点菜界面,显示菜品角标：", ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Handles a tap on a pending order line. Lines with no packagedetailedid go through
        /// gdorderEdit and are then updated or removed. Package members and package headers go
        /// through the package editors and may have their lines rebuilt. gdOrderCount runs at the
        /// end of every path except the early returns.
        /// </summary>
        private void orderEdit_MouseDown(object sender, RoutedEventArgs e)
        {
            // The event is marked handled so the tap does not also reach parent elements. A null e
            // is allowed so the method can be called directly.
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                WriteLog("未下单菜品MouseDown");
                OrderEdit orderEdit = sender as OrderEdit;
                if (orderEdit != null)
                {
                    // An empty packagedetailedid means the line is not part of a package.
                    if (string.IsNullOrEmpty(orderEdit.menuclass.packagedetailedid))
                    {
                        // The third argument is "1" only when the event's Source renders as "1",
                        // and "0" otherwise or when e is null. The editor is given the current
                        // pending lines from getgdOrderlist.
                        bool blDownOrder = gdorderEdit(orderEdit.menuclass, getgdOrderlist(), (e != null && e.Source.ToString() == "1" ? "1" : "0"), 0, null);
                        if (blDownOrder)
                        {
                            {
                                var orderEditClick = orderEdit.menuclass;
                                // A statusflag of 0 from the editor means the line stays. Its
                                // remarks, practices and toppings are applied, and then the shared
                                // editor remark is cleared so the next edit starts fresh.
                                if (Models.Returns.dishesEditorFromcls.statusflag == 0)
                                {
                                    orderEditRemarkMouseDown(orderEdit, orderEditClick, this.DPracticeTmpList, DishesMethodClass.setToppingListTmp(this.toppingsChoiceList));
                                    dishesApiClass.ClsdishesEditorremark();

                                    // Lines with a non-zero byDishesId skip
                                    // MaiZengAddOrDeleteClass.
                                    if (orderEditClick.byDishesId == 0)
                                    {
                                        //判断加菜或退菜
                                        MaiZengAddOrDeleteClass(orderEditClick);
                                    }
                                }
                                else
                                {
                                    // Any other statusflag removes the line. For a package header,
                                    // every line sharing its packagedetailedid is removed, so no
                                    // members are left behind.
                                    if (orderEditClick.packageFlag == 1)
                                    {
                                        // The loop walks children from last to first so that
                                        // removing one does not shift the indexes still to be
                                        // visited.
                                        for (int i = gdOrder.Children.Count; i > 0; i--)
                                        {
                                            var orderEditTemp = gdOrder.Children[i - 1] as OrderEdit;
                                            if (orderEditTemp != null && orderEditTemp.menuclass.packagedetailedid == orderEditClick.packagedetailedid)
                                            {
                                                gdOrder.Children.Remove(orderEditTemp);
                                            }
                                        }

                                        MaiZengAddOrDeleteClass(orderEditClick);
                                    }
                                    else
                                    {
                                        gdOrder.Children.Remove(orderEdit);
                                        MaiZengAddOrDeleteClass(orderEditClick);
                                    }
                                }

                                // Toppings follow the line's gift state. IsGive 2 marks each
                                // topping free with the line's memo, the logged-in user and the
                                // granting user. IsGive 0 clears all four fields. Any other value
                                // leaves the toppings as they are.
                                foreach (var item in orderEditClick.toppingsList)
                                {
                                    if (orderEditClick.IsGive == 2)
                                    {
                                        item.isfree = 1;
                                        item.reason = orderEditClick.freememo;
                                        item.waiterUser = Public.LoginNo;
                                        item.grantUser = orderEditClick.grantUser;
                                    }
                                    else if (orderEditClick.IsGive == 0)
                                    {
                                        item.isfree = 0;
                                        item.reason = "";
                                        item.waiterUser = "";
                                        item.grantUser = "";
                                    }
                                }

                                // Reloads the control from the edited MenuClass in mode 0,
                                // including on the removal path.
                                orderEdit.Menu_Load(orderEditClick, 0);
                            }
                        }
                    }
                    else
                    {
                        // Fresh DishesControl, DishesClass and MenuClass instances are created so
                        // no state from a previous package edit carries over.
                        DishesCon = new DishesControl();
                        dishesClass = new DishesClass();
                        menuc = new MenuClass();
                        // packageFlag other than 1 means the tapped line is a member dish inside a
                        // package, not the package header.
                        if (orderEdit.menuclass.packageFlag != 1)
                        {
                            dishesPackRequestsClass dishesPackRequests = new dishesPackRequestsClass();
                            // Requests the package detail for the member's package with sellflag
                            // 0. The selected member is later matched by both dish id and rpdid.
                            dishesPackRequests.pdid = getPackDishesId(orderEdit.menuclass.packagedetailedid);
                            dishesPackRequests.tableno = deskClass.strTableNo;
                            dishesPackRequests.sellflag = 0;
                            ApiModel<getDishesPackReturnsClass> JsonModel = new DishesQueryService().GetPackageDetail(dishesPackRequests, true);
                            // If the call gives no result or a code other than "0", the server
                            // message is shown modally and the tap is abandoned without any
                            // change.
                            if (JsonModel == null || JsonModel.code != "0")
                            {
                                new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), JsonModel?.msg) { Owner = this, ShowInTaskbar = false }.ShowDialog();
                                return;
                            }
                            var dishesPack = JsonModel.list.Where(s => s.dishesid == orderEdit.menuclass.dishesId && s.rpdid == orderEdit.menuclass.rpdid).FirstOrDefault();
                            bool orderEditRemarkFrom = false;
                            // Lines flagged for name or price change use the general dish editor
                            // instead of the package remark editor.
                            if (orderEdit.menuclass.changnameFlag == 1)
                            {
                                //菜品修改（菜名、价格）用该修改界面修改，依附套菜的菜品要载入套菜的计算因子
                                orderEdit.menuclass.pricea = orderEdit.menuclass.price;
                                // The current name and price are copied into the change fields
                                // first, so the editor opens showing the values in use.
                                orderEdit.menuclass.changDishesName = orderEdit.menuclass.dishesname;
                                MenuClass menuClassTmp = null;
                                // Finds the package header with the same packagedetailedid and
                                // stops at the first match.
                                for (int j = 0; j < gdOrder.Children.Count; j++)
                                {
                                    var menu = gdOrder.Children[j] as OrderEdit;
                                    if (((menu != null) && (menu.menuclass.packageFlag == 1)) && (menu.menuclass.packagedetailedid == orderEdit.menuclass.packagedetailedid))
                                    {
                                        menuClassTmp = menu.menuclass;
                                        // The member's count is divided by the header's count to
                                        // get its quantity per package before editing. For
                                        // example, 6 portions under a header of 2 becomes 3.
                                        PublicClass.SetDishesCountAndToppingsCount(orderEdit.menuclass, orderEdit.menuclass.count / menu.menuclass.count);
                                        break;
                                    }
                                }
                                // Opens gdorderEdit in mode 1 with an empty pending list and the
                                // header, so the editor works on one package's quantity.
                                orderEditRemarkFrom = gdorderEdit(orderEdit.menuclass, new List<MenuClass>(), "0", 1, menuClassTmp);
                                if (orderEditRemarkFrom)
                                {
                                    // On confirmation the new name and price are written to both
                                    // the display and change fields.
                                    orderEdit.menuclass.dishesname = Models.Returns.dishesEditorFromcls.DisheschangName;
                                    orderEdit.menuclass.changDishesName = Models.Returns.dishesEditorFromcls.DisheschangName;
                                    orderEdit.menuclass.price = Models.Returns.dishesEditorFromcls.DisheschangPrice;
                                    orderEdit.menuclass.pricea = Models.Returns.dishesEditorFromcls.DisheschangPrice;
                                    // The count is scaled back up by the header count. For
                                    // example, an edited count of 4 under a header of 2 gives 8.
                                    PublicClass.SetDishesCountAndToppingsCount(orderEdit.menuclass, Models.Returns.dishesEditorFromcls.count * menuClassTmp.count);
                                }
                                else
                                {
                                    // On cancel the pending toppings are dropped and the original
                                    // total is restored from the per-package count, then the
                                    // method returns without rebuilding the package or refreshing
                                    // the counts.
                                    toppingsChoiceList = new List<Toppings>();
                                    PublicClass.SetDishesCountAndToppingsCount(orderEdit.menuclass, orderEdit.menuclass.count * menuClassTmp.count);
                                    return;
                                }
                            }
                            else
                            {
                                //菜品修改(菜名、价格)外地方修改菜品
                                orderEditRemarkFrom = OpenPackRemarkEdit((MenuClass)orderEdit.menuclass.Clone(), dishesPack.dishesPractices);
                            }

                            // Both editor paths end here when confirmed. The rest applies the
                            // status light, practices and toppings to the visible control.
                            if (orderEditRemarkFrom)
                            {
                                Label lab = orderEdit.FindName("imgPicDeng") as Label;
                                if (lab != null)
                                {
                                    // The imgPicDeng label and detailStatus follow the editor's
                                    // dishesstatus. They change only when they differ, and 1 means
                                    // shown.
                                    if (Models.Returns.dishesEditorFromcls.dishesstatus == 1)
                                    {
                                        if (orderEdit.menuclass.detailStatus != 1)
                                        {
                                            lab.Visibility = System.Windows.Visibility.Visible;
                                            orderEdit.menuclass.detailStatus = 1;
                                        }
                                    }
                                    else
                                    {
                                        if (orderEdit.menuclass.detailStatus == 1)
                                        {
                                            lab.Visibility = System.Windows.Visibility.Collapsed;
                                            orderEdit.menuclass.detailStatus = 0;
                                        }
                                    }
                                }
                                // Applies the line's remark through DanZhengClRemark before the
                                // practices are replaced.
                                DanZhengClRemark(orderEdit);
                                // Practices come from checkDishePriceList, which
                                // OpenPackRemarkEdit fills from its dialog.
                                orderEdit.menuclass.orderPractices = checkDishePriceList;
                                // With no practices left, the spZuoFa panel is hidden.
                                if (orderEdit.menuclass.orderPractices.Count == 0)
                                {
                                    StackPanel panel = orderEdit.FindName("spZuoFa") as StackPanel;
                                    if (panel != null)
                                    {
                                        panel.Visibility = System.Windows.Visibility.Collapsed;
                                    }
                                }
                                // Reloads the control in mode 1 and redraws its toppings from the
                                // choices collected by the dialog.
                                orderEdit.Menu_Load(orderEdit.menuclass, 1);
                                orderEdit.ToppingRefresh(orderEdit.menuclass, toppingsChoiceList);
                                // The shared topping choices are reset so they cannot leak into
                                // the next line edited.
                                toppingsChoiceList = new List<Toppings>();

                            }
                        }
                        else
                        {
                            //套菜
                            if (orderEdit.menuclass.Spellfood == null)
                            {
                                // For a non-spellfood package header, the first dish in
                                // dihsesListKd with the same dishesNo causes the line to be
                                // converted to a DishesClass for the package editor. If no dish
                                // matches, DishesCon keeps its fresh DishesClass.
                                for (int i = 0; i < setRequestsClass.dihsesListKd.Count; i++)
                                {
                                    if (orderEdit.menuclass.dishesNo == setRequestsClass.dihsesListKd[i].dishesno)
                                    {
                                        dishesClass = dishesApiClass.MenuClassToDishesClass(orderEdit.menuclass);
                                        DishesCon.dishesclass = dishesClass;
                                        break;
                                    }
                                }
                            }
                        }
                        // Spellfood packages are not editable here and only show a toast.
                        if (orderEdit.menuclass.Spellfood == null)
                        {
                            // Opens the package detail editor for DishesCon.dishesclass. A true
                            // result means the package was confirmed and its lines must be
                            // rebuilt.
                            if (OpenDishesPackageDetail(DishesCon.dishesclass, 1, 0, 0, 1, 1))
                            {
                                // Member details are recorded before removal, while the controls
                                // still exist. Every line of the returned package is removed, but
                                // only members (packageFlag 0) have their dish, spec, rpdid and
                                // remarks kept in packageDetailDishesEditListCls.
                                packageDetailDishesEditListCls = new List<packageDetailDishesEditCls>();
                                for (int i = gdOrder.Children.Count; i > 0; i--)
                                {
                                    var orderEditTemp = gdOrder.Children[i - 1] as OrderEdit;
                                    if (orderEditTemp != null && orderEditTemp.menuclass.packagedetailedid == Models.Returns.getDishesPackReturnsList.getDishesPackReturnList[0].packagedetailedid)
                                    {
                                        packageDetailDishesCls = new packageDetailDishesEditCls();
                                        if (orderEditTemp.menuclass.packageFlag == 0)
                                        {
                                            packageDetailDishesCls.dishesId = orderEditTemp.menuclass.dishesId;
                                            packageDetailDishesCls.dnId = orderEditTemp.menuclass.dnId;
                                            packageDetailDishesCls.rpdid = orderEditTemp.menuclass.rpdid;
                                            packageDetailDishesCls.remark = orderEditTemp.menuclass.remark;
                                            packageDetailDishesCls.remarkTemp = orderEditTemp.menuclass.remarkCLTemp;
                                            packageDetailDishesEditListCls.Add(packageDetailDishesCls);
                                        }
                                        this.gdOrder.Children.Remove(orderEditTemp);
                                    }
                                }
                                // Price-changeable or pick-at-will packages take the editor's
                                // changed price for both price fields of their first spec.
                                if (DishesCon.dishesclass.dishesChangpriceFlag == 1 || DishesCon.dishesclass.isatwillpack == 1)
                                {
                                    DishesCon.dishesclass.dishesdns[0].price = Models.Returns.dishesEditorFromcls.DisheschangPrice;
                                    DishesCon.dishesclass.dishesdns[0].pricea = Models.Returns.dishesEditorFromcls.DisheschangPrice;
                                }
                                // Assigns a new 32-character hex package id (the "N" GUID format).
                                // The rebuilt header and members are then added under it in place
                                // of the removed lines.
                                packagedetailed = Guid.NewGuid().ToString("N");
                                // Re-adds the package header, then adds its member lines priced
                                // from the first spec.
                                grdOrderAdd(DishesCon.dishesclass, 1, 0, menuc, true, DishesCon.dishesclass.dishesPackageOnlyZhuCaiBool, toppingsChoiceList, 0);
                                PackDishesAddDetail(DishesCon.dishesclass.dishesdns[0].price, 0, false, null);
                            }
                            else
                            {
                                // When the package editor is not confirmed and reports statusflag
                                // 1, the whole package is removed from the pending lines.
                                if (Models.Returns.dishespackdetailfromcls.statusflag == 1)
                                {
                                    for (int i = gdOrder.Children.Count; i > 0; i--)
                                    {

                                        var orderEditTemp = gdOrder.Children[i - 1] as OrderEdit;
                                        if (orderEditTemp != null && orderEditTemp.menuclass.packagedetailedid == DishesCon.dishesclass.packagedetailedid)
                                        {
                                            this.gdOrder.Children.Remove(orderEditTemp);
                                        }
                                    }
                                }
                            }
                            // Clears the shared editor remark after any package edit, whether it
                            // was confirmed or not.
                            dishesApiClass.ClsdishesEditorremark();
                        }
                        else
                        {
                            Toast.makeText(grdDishes, Application.Current.TryFindResource("str_Thepottypedoesnotsupporteditingatthemoment").ToString()).show();
                        }
                    }
                    // Recomputes the pending-line totals after the tap has changed, removed or
                    // rebuilt lines.
                    gdOrderCount();

                }
            }
            catch (Exception ex)
            {
                // Any exception is logged with full details and swallowed, which can leave a
                // package partly removed.
                WriteLog("orderEdit_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }


        /// <summary>
        /// Shows the package remark dialog modally over this window and returns whether it was
        /// confirmed. Any exception is logged and returns false.
        /// </summary>
        private bool OpenPackRemark(DishesClass dishesClass)
        {
            try
            {
                // On-screen keyboards are closed first so they do not stay over the modal dialog.
                CloseKeyboards();
                PackRemarks report = new PackRemarks(dishesClass, true, true);
                report.Owner = this;
                report.Background.Opacity = 0.7;
                report.ShowInTaskbar = false;
                // ShowDialog blocks until the dialog closes, and its Value is the dialog's result.
                return report.ShowDialog().Value;
            }
            catch (Exception ex)
            {
                WriteLog("OpenPackRemark出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Shows the package member remark editor for the given line copy and practices, and
        /// returns whether it was confirmed. Its results come back through shared fields instead of
        /// the return value.
        /// </summary>
        private bool OpenPackRemarkEdit(MenuClass MenuClassTmp, List<disheprice> disheprices)
        {
            try
            {
                CloseKeyboards();
                // The caller passes a clone, so edits made in the dialog do not touch the live
                // line unless they are applied afterwards.
                PackRemarksEdit report = new PackRemarksEdit(MenuClassTmp, true, disheprices);
                report.Owner = this;
                report.Background.Opacity = 0.7;
                report.ShowInTaskbar = false;
                // On success the chosen toppings are converted and stored in toppingsChoiceList
                // with the copy's count. The caller applies and then resets them.
                report.OnSuccessed += new PackRemarksEdit.OnSuccessHandler((toppingsList) =>
                {
                    //口味
                    toppingsChoiceList = ToppingBLL.setListToppings(DishesMethodClass.setToppingListTmp(toppingsList), 1, MenuClassTmp.count);

                });
                bool menuBL = report.ShowDialog().Value;
                // The selected practices are read after the dialog closes, whether it was
                // confirmed or cancelled. The caller uses them only when the result is true.
                checkDishePriceList = report.checkDishePriceList;
                return menuBL;
            }
            catch (Exception ex)
            {
                WriteLog("OpenPackRemark出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return false;
            }
        }
        #endregion
    }
}
