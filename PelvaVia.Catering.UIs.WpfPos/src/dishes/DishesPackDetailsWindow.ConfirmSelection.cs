/*
 * Validates the choices made in a set-meal details window and, when they pass, turns them into the
 * dish lines stored in getDishesPackReturnsList before closing with DialogResult true.
 * queding_Click works in a fixed order. First it checks the name, the price and the required count
 * of each rule. It then builds lines from each PackageOrderControl in gdOrder, splitting counts
 * across already-ordered lines that share a billdetailedid, and adds a line for each rule still
 * unmatched. Last come the practice, remark and topping checks and an optional plugin dialog; a
 * failed check returns with the window still open. The minus and plus handlers change the package
 * count in txtbEcou and rescale the main-dish lines and their toppings through
 * setgrdOrderZhuCaiVoid. The price box and the on-screen calculator share the field se, which the
 * focus handler sets and the keypad, submit and close handlers edit and check.
 */
using SimpleReminder = PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.dishes;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.WpfControls.DishesCon;
using PelvaVia.Catering.WpfControls.PackageDishes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    /// <summary>
    /// DishesPackDetailsWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DishesPackDetailsWindow : Window
    {
        //添加点单页
        private void queding_Click(object sender, RoutedEventArgs e)
        {
            // The null check lets this handler be invoked with no event args; when args exist,
            // marking them handled stops the routed click from going on to parent elements.
            if (e != null)
            {
                e.Handled = true;
            }
            #region 判断当前套餐名称
            // An empty name ends the confirm silently, with no message and nothing else changed.
            if (string.IsNullOrEmpty(lblDishesName.Text)) return;
            //改变套餐名称
            dishesClass.atwillPackName = lblDishesName.Text.Trim();
            #endregion
            // addMenuFlag becomes true once any dish counts as chosen, either a main dish, a met
            // required rule or a line with a positive count; if it stays false the confirm stops
            // with the choose-a-dish message.
            bool addMenuFlag = false;
            // zaiXianYeZzaiXianPackageDetailFalg and zhuCaiOrder, together with
            // fuCaiseletedMaxCount, feed the check further down that refuses returning a whole
            // package when sendtime is set.
            bool zaiXianYeZzaiXianPackageDetailFalg = false;
            bool zhuCaiOrder = false;
            double fuCaiseletedMaxCount = 0;
            // The result list is replaced at the start of every confirm, so lines from an earlier
            // attempt that failed a check are not carried over.
            getDishesPackReturnsList.getDishesPackReturnList = new List<MenuClass>();
            MenuClass orderhistory = new MenuClass();
            // 不可改价的实际价格等于 原价格做改变
            // 可改变的取改变后的价格
            if (dishesClass.dishesChangpriceFlag == 0 && dishesClass.isatwillpack == 0)
            {
                dishesEditorFromcls.DisheschangPrice = dishesClass.dishesdns[0].price;
            }
            else
            {
                // An empty price box is read as 0. Text that is not a number stops the confirm.
                double changPriceTmp;
                // Only non-empty text is trimmed: "  12.5 " parses to 12.5, while text of spaces
                // only trims to "" and fails the parse, so it shows the price message instead of
                // counting as 0.
                if (!double.TryParse(string.IsNullOrEmpty(txtbTckCou.Text) ? "0" : txtbTckCou.Text.Trim(), out changPriceTmp))
                {
                    Toast.makeText(this.gdDishespackdetail, Application.Current.TryFindResource("str_Pleaseenterthecorrectunitprice").ToString()).show();
                    return;
                }
                dishesEditorFromcls.DisheschangPrice = changPriceTmp;
            }

            //设置自选套餐份数等于主菜份数
            getDishesPackReturnsList.packageCount = double.Parse(txtbEcou.Text);
            #region 已点添加的主菜取出来
            // First pass: only lines with packageZfFlag 1 are looked at. When sendtime is set,
            // their counts are added to the field FuCaiKeXuanMaxCount, which the return check
            // below compares with fuCaiseletedMaxCount.
            for (int i = 0; i < gdOrder.Children.Count; i++)
            {
                if (gdOrder.Children[i] is PackageOrderControl poc)
                {
                    if (poc.menuclass.packageZfFlag == 1)
                    {
                        if (dishesClass.sendtime != "")
                        {
                            zaiXianYeZzaiXianPackageDetailFalg = true;
                            FuCaiKeXuanMaxCount += poc.menuclass.count;
                        }
                        if (!addMenuFlag)
                        {
                            addMenuFlag = true;
                        }
                    }
                }
            }
            #endregion

            #region 判断必选主菜数量是否集齐
            //必选主菜数量
            getDishesPackReturnsClass getDishesPackReturnsRuleCls = new getDishesPackReturnsClass();
            // Each rule id in PackDetailIDTmpList needs exactly mandatoryNum times the package
            // count across lines with that rpdid. For example, mandatoryNum 2 with 3 packages
            // needs 6, and both 5 and 7 stop the confirm.
            foreach (int PackDetailIDTmpi in PackDetailIDTmpList)
            {
                // FirstOrDefault gives null when no rule in PackDetailList has this id, and the
                // next reads of mandatoryNum would then throw, so every id in PackDetailIDTmpList
                // must be present there.
                getDishesPackReturnsRuleCls = PackDetailList.Where(o => o.rpdid == PackDetailIDTmpi).FirstOrDefault();
                double mustCount = 0;
                double selectCount = 0;
                int rpdtype = 0;
                mustCount = getDishesPackReturnsRuleCls.mandatoryNum * double.Parse(txtbEcou.Text);
                rpdtype = getDishesPackReturnsRuleCls.rpdtype;
                for (int i = 0; i < gdOrder.Children.Count; i++)
                {
                    if (gdOrder.Children[i] is PackageOrderControl poc)
                    {

                        // Lines under an rpdtype 1 rule never add to selectCount, so such a rule
                        // passes only when its required count is 0.
                        if (poc.menuclass.rpdid == getDishesPackReturnsRuleCls.rpdid && rpdtype != 1)
                        {
                            zhuCaiOrder = true;
                            selectCount += poc.menuclass.count;
                        };

                    }
                }
                // The doubles are compared exactly, so a required count such as 0.1 times 3 must
                // match the summed line counts bit for bit.
                if (mustCount != selectCount)
                {
                    //已必点的数量和必选数量不等
                    Toast.makeText(this.gdDishespackdetail, Application.Current.TryFindResource("str_Pleasechoosethesidedishesthatmustbeselected").ToString()).show();
                    return;
                }
                else if (mustCount == selectCount && mustCount > 0 && !addMenuFlag)
                {
                    // A rule with a positive required count that is met also counts as a chosen
                    // dish.
                    addMenuFlag = true;
                }
            }
            #endregion

            // Second pass: each PackageOrderControl line goes into the result list, either as it
            // is or split across already-ordered lines.
            for (int i = 0; i < gdOrder.Children.Count; i++)
            {
                if (gdOrder.Children[i] is PackageOrderControl poc)
                {
                    // orderhistory is poc.menuclass itself, so the standard count written below
                    // lands on the control's own menu entry.
                    orderhistory = poc.menuclass;
                    //套餐份数*标准份数
                    if (dishesClass.sendtime != "" && poc.getDishesPackReturnsCls.rpdtype == 1)
                    {
                        // When sendtime is set, counts of lines under rpdtype 1 rules are summed
                        // for the whole-package return check.
                        fuCaiseletedMaxCount += poc.menuclass.count;
                    }
                    //获取标准份数
                    orderhistory.TaoCanDetailBiaoZhunCount = poc.getDishesPackReturnsCls.count;
                    // Splitting happens only when there are already-ordered lines, the line has no
                    // toppings and its billdetailedid is found among them; every other case adds
                    // the line unchanged.
                    if (gdAlreadyOrderMenuClassList.Count > 0)
                    {
                        if (orderhistory.toppingsList.Count == 0)
                        {
                            if (gdAlreadyOrderMenuClassList.Where(o => o.billdetailedid == orderhistory.billdetailedid).Count() > 0)
                            {
                                double orderCounttmp = orderhistory.count;//订单菜品分配到外部菜的数量
                                int splitStartCountTmp = getDishesPackReturnsList.getDishesPackReturnList.Count;
                                // If the already-ordered line with this billdetailedid has the
                                // same count, nothing changed and the line is added as it is;
                                // otherwise the count is spread over the matching packageZfFlag 2
                                // lines.
                                if (gdAlreadyOrderMenuClassList.Where(o => o.billdetailedid == orderhistory.billdetailedid).FirstOrDefault().count != orderhistory.count)
                                {
                                    //外部的菜与点点菜主菜一样
                                    //与点单的打折后的一样
                                    foreach (MenuClass menu in gdAlreadyOrderMenuClassList.Where(o => o.packageZfFlag == 2 && o.dishesId == orderhistory.dishesId && o.rpdid == orderhistory.rpdid && o.packageitemid == orderhistory.packageitemid && o.dnId == orderhistory.dnId && dishesApiClass.CheckEntityRemark(o.billdetailedid, orderhistory.billdetailedid)).ToList())
                                    {
                                        // Each matching line takes as much as it held until the
                                        // count runs out. A count of 5 over lines of 2 and 4 gives
                                        // clones of 2 and 3. A count of 5 over lines of 1 and 1
                                        // gives clones of 1 and 1, and the remaining 3 is added to
                                        // the last one, making 1 and 4.
                                        if (orderCounttmp > 0)
                                        {
                                            if (menu.count <= orderCounttmp)
                                            {
                                                // Each clone keeps the dish data of orderhistory but
                                                // takes the count and billdetailedid of the line it
                                                // fills.
                                                MenuClass orderHtmp = (MenuClass)orderhistory.Clone();
                                                orderHtmp.count = menu.count;
                                                orderHtmp.billdetailedid = menu.billdetailedid;
                                                getDishesPackReturnsList.getDishesPackReturnList.Add(orderHtmp);
                                                orderCounttmp = orderCounttmp - menu.count;
                                            }
                                            else
                                            {
                                                MenuClass orderHtmp = (MenuClass)orderhistory.Clone();
                                                orderHtmp.count = orderCounttmp;
                                                orderHtmp.billdetailedid = menu.billdetailedid;
                                                getDishesPackReturnsList.getDishesPackReturnList.Add(orderHtmp);
                                                // Sets the remainder to zero so later matching lines
                                                // add no further clones.
                                                orderCounttmp = orderCounttmp - orderCounttmp;
                                            }
                                        }
                                    }
                                    if (orderCounttmp > 0)
                                    {
                                        // Whatever is left after every matching line is full goes
                                        // onto the last split line of this dish. If no line
                                        // matched, the dish is added as it is.
                                        if (getDishesPackReturnsList.getDishesPackReturnList.Count > splitStartCountTmp)
                                        {
                                            getDishesPackReturnsList.getDishesPackReturnList[getDishesPackReturnsList.getDishesPackReturnList.Count - 1].count += orderCounttmp;
                                        }
                                        else
                                        {
                                            getDishesPackReturnsList.getDishesPackReturnList.Add(orderhistory);
                                        }
                                    }
                                }
                                else
                                {
                                    getDishesPackReturnsList.getDishesPackReturnList.Add(orderhistory);
                                }
                            }
                            else
                            {
                                getDishesPackReturnsList.getDishesPackReturnList.Add(orderhistory);
                            }
                        }
                        else
                        {
                            getDishesPackReturnsList.getDishesPackReturnList.Add(orderhistory);
                        }
                    }
                    else
                    {
                        getDishesPackReturnsList.getDishesPackReturnList.Add(orderhistory);
                    }
                    // Any line with a positive count marks a chosen dish; zero-count lines are
                    // still added to the result list.
                    if (!addMenuFlag)
                    {
                        if (orderhistory.count > 0)
                        {
                            addMenuFlag = true;
                        }
                    }
                }
            }
            #region 判断
            bool addZaiXianYeZzaiXianMenuFlag; // 必须选择过；

            // Third pass: every rule in PackDetailList with no result line sharing its dish
            // number, dnid and rpdid gets a line built from the rule itself. These lines come
            // after addMenuFlag is settled, so they never count as a chosen dish.
            foreach (getDishesPackReturnsClass getDishesPackReturnsTmpCls in PackDetailList)
            {
                addZaiXianYeZzaiXianMenuFlag = true;
                foreach (MenuClass menuTmp in getDishesPackReturnsList.getDishesPackReturnList)
                {
                    if (getDishesPackReturnsTmpCls.dishesno == menuTmp.dishesNo && menuTmp.dnId == getDishesPackReturnsTmpCls.dnid && menuTmp.rpdid == getDishesPackReturnsTmpCls.rpdid) { addZaiXianYeZzaiXianMenuFlag = false; break; }
                }

                if (addZaiXianYeZzaiXianMenuFlag)
                {
                    // An already-ordered line for the same dish, dnid, rpdid and package item
                    // lends its toppingsList to the new line. The list object is shared, not
                    // copied, and only the first match is used.
                    List<MenuClass> menuclassListtmp = gdAlreadyOrderMenuClassList.Where(oo =>
                    oo.dishesId == getDishesPackReturnsTmpCls.dishesid
                    && oo.dnId == getDishesPackReturnsTmpCls.dnid
                    && oo.rpdid == getDishesPackReturnsTmpCls.rpdid
                    && oo.packageitemid == dishesClass.packageitemid
                    ).ToList();
                    if (menuclassListtmp.Count > 0)
                    {
                        MenuClass menutmp = DishesMethodClass.DishesPackReturnsClassToMenuClass(getDishesPackReturnsTmpCls, dishesClass.packageitemid, dishesClass.packagedetailedid);
                        menutmp.toppingsList = menuclassListtmp[0].toppingsList;
                        getDishesPackReturnsList.getDishesPackReturnList.Add(menutmp);
                    }
                    else
                    {
                        getDishesPackReturnsList.getDishesPackReturnList.Add(DishesMethodClass.DishesPackReturnsClassToMenuClass(getDishesPackReturnsTmpCls, dishesClass.packageitemid, dishesClass.packagedetailedid));
                    }
                }
            }
            #endregion
            #region 提示

            // A failed check here returns with the result list already filled, but DialogResult
            // stays unset and the window stays open.
            if (!addMenuFlag)
            {
                //提示至少选一道菜
                Toast.makeText(this.gdDishespackdetail, Application.Current.TryFindResource("str_Pleasechooseadish").ToString()).show();
                return;
            }
            //全时段有内部选择套餐
            if (dishesClass.sendtime != "" && !zaiXianYeZzaiXianPackageDetailFalg && !zhuCaiOrder)
            {
                //选了再做套餐
                if (FuCaiKeXuanMaxCount == fuCaiseletedMaxCount)
                {
                    Toast.makeText(this.gdDishespackdetail, Application.Current.TryFindResource("str_Youcantreturnwholedisheswhenyouwithdrawpartofsetmenu").ToString()).show();
                    return;
                }
            }
            // A line with packageZfFlag other than 0, more than one practice on offer and
            // IsChoiceDishesPractice 0 stops the confirm with a modal reminder naming the dish.
            for (int i = 0; i < gdOrder.Children.Count; i++)
            {
                if (gdOrder.Children[i] is PackageOrderControl poc)
                {
                    /* 验证可配做法数 */
                    if (poc.menuclass.packageZfFlag != 0 && poc.menuclass.orderPractices != null && poc.menuclass.orderPractices.Count > 1 && poc.menuclass.IsChoiceDishesPractice == 0)
                    {
                        new SimpleReminder(string.Format(Application.Current.FindResource("packdetail_1").ToString(), poc.menuclass.dishesname), 2).ShowDialog();
                        return;
                    }

                }
            }
            #endregion
            #region 验证必点备注
            // Required remarks are checked only when isAddType is 1 and only for lines with a
            // positive count, using the remark groups of the first category that getDishRemark
            // returns.
            if (isAddType == 1)
            {
                List<reportcategory> reportcategoryList = new List<reportcategory>();
                foreach (MenuClass menuTmp in getDishesPackReturnsList.getDishesPackReturnList)
                {
                    if (menuTmp.count > 0)
                    {
                        reportcategoryList = dishesApiClass.getDishRemark(menuTmp.rcId, menuTmp.tpids);
                        string[] tuiCanRemarkListTmp;
                        //获取备注打印列表
                        if (reportcategoryList.Count > 0)
                        {
                            // The remark text is split on the full-width semicolon with empty
                            // pieces dropped, so "A；；B" gives ["A", "B"] and a null remark gives
                            // no pieces.
                            tuiCanRemarkListTmp = (menuTmp.remark == null ? "" : menuTmp.remark).Split(new[] { "；" }, StringSplitOptions.RemoveEmptyEntries);
                            bool RemarkHadBoolTmp = false;
                            bool ReChoiceBoolTmp = false;//判断是否存在必选
                            // This scan only decides whether any group has selectflag 0 or 1;
                            // groups with other flags are never checked.
                            for (int i = 0; i < reportcategoryList[0].remarkgroups.Count; i++)
                            {
                                if (reportcategoryList[0].remarkgroups[i].selectflag == 0 || reportcategoryList[0].remarkgroups[i].selectflag == 1)
                                {
                                    ReChoiceBoolTmp = true;
                                    break;

                                }
                            }
                            // Groups with selectflag 0 and 1 get the same test: at least one
                            // remark piece must equal the dnname of a remark in that group, or the
                            // confirm stops with a message naming the dish and the group.
                            if (ReChoiceBoolTmp)
                            {
                                for (int i = 0; i < reportcategoryList[0].remarkgroups.Count; i++)
                                {
                                    if (reportcategoryList[0].remarkgroups[i].selectflag == 0)
                                    {
                                        if (tuiCanRemarkListTmp.Length > 0)
                                        {
                                            for (int j = 0; j < tuiCanRemarkListTmp.Length; j++)
                                            {
                                                foreach (Remarks remark in reportcategoryList[0].remarkgroups[i].remarks)
                                                {
                                                    if (tuiCanRemarkListTmp[j] == remark.dnname)
                                                    {
                                                        RemarkHadBoolTmp = true;
                                                        break;
                                                    }
                                                    else
                                                    { RemarkHadBoolTmp = false; }
                                                }
                                                if (RemarkHadBoolTmp)
                                                { break; }
                                            }
                                        }
                                        else
                                        { RemarkHadBoolTmp = false; }
                                        if (RemarkHadBoolTmp)
                                        { continue; }
                                        else
                                        {
                                            ToastControlsClass.makeText(gdDishespackdetail, string.Format(Application.Current.TryFindResource("str_PleasechooseremarkDishes").ToString(), menuTmp.dishesname, reportcategoryList[0].remarkgroups[i].remarktypename)).show();
                                            return;
                                        }
                                    }
                                    else if (reportcategoryList[0].remarkgroups[i].selectflag == 1)
                                    {
                                        if (tuiCanRemarkListTmp.Length > 0)
                                        {
                                            for (int j = 0; j < tuiCanRemarkListTmp.Length; j++)
                                            {
                                                foreach (Remarks remark in reportcategoryList[0].remarkgroups[i].remarks)
                                                {
                                                    if (tuiCanRemarkListTmp[j] == remark.dnname)
                                                    {
                                                        RemarkHadBoolTmp = true;
                                                        break;
                                                    }
                                                    else
                                                    { RemarkHadBoolTmp = false; }
                                                }
                                                if (RemarkHadBoolTmp)
                                                { break; }
                                            }
                                        }
                                        else
                                        { RemarkHadBoolTmp = false; }
                                        if (!RemarkHadBoolTmp)
                                        {
                                            ToastControlsClass.makeText(gdDishespackdetail, string.Format(Application.Current.TryFindResource("str_PleasechooseremarkDishes").ToString(), menuTmp.dishesname, reportcategoryList[0].remarkgroups[i].remarktypename)).show();
                                            return;
                                        }
                                    }
                                }
                            }



                        }
                    }
                }

            }
            #endregion
            #region 验证配料
            // Toppings are checked for each result line with changnameFlag 0 and a positive count,
            // except lines whose standard count Patterns.IsInt rejects.
            foreach (MenuClass menuTmp in getDishesPackReturnsList.getDishesPackReturnList)
            {
                if (menuTmp.changnameFlag == 0 && menuTmp.count > 0)
                {
                    //修改Toppings的数量是为了修改总的价格
                    //不是标准份数(立即删除该标准份数不可以改变菜数量)
                    if (menuTmp.TaoCanDetailBiaoZhunCount != null && Patterns.IsInt(menuTmp.TaoCanDetailBiaoZhunCount.ToString()) == false)
                        continue;

                    List<Toppinggroups> toppinggroupsList = new List<Toppinggroups>();

                    // Topping definitions come from the shared setRequestsClass.toppingslist. The
                    // line's toppingflag is written onto each matched shared entry before it is
                    // collected, so that entry stays changed afterwards. The loop runs to
                    // getToppingList(tpids).Count but reads menuTmp.tpids[i], so that count must
                    // not exceed tpids.
                    if (DishesMethodClass.getToppingBool(menuTmp.tpids))
                    {
                        //获取本地配料
                        List<Toppings> toppingslist = new List<Toppings>();
                        for (int i = 0; i < DishesMethodClass.getToppingList(menuTmp.tpids).Count; i++)
                        {
                            for (int j = 0; j < setRequestsClass.toppingslist.Count; j++)
                            {
                                if (menuTmp.tpids[i].tpid == setRequestsClass.toppingslist[j].tpid)
                                {
                                    setRequestsClass.toppingslist[j].toppingflag = menuTmp.tpids[i].toppingflag;
                                    toppingslist.Add(setRequestsClass.toppingslist[j]);
                                }
                            }
                        }
                        // The collected toppings are sorted by remarkid before
                        // GetToppinggroupsList builds the groups from them.
                        toppingslist = toppingslist.OrderBy(t => t.remarkid).ToList();
                        toppinggroupsList = GetToppinggroupsList(toppingslist);
                    }
                    if (toppinggroupsList.Count > 0)
                    {
                        List<Toppings> tuiCanRemarkListTmp = menuTmp.toppingsList;
                        bool RemarkHadBoolTmp = false;

                        bool ReChoiceBoolTmp = false;//判断是否存在必选
                        for (int i = 0; i < toppinggroupsList.Count; i++)
                        {
                            if (toppinggroupsList[i].selectflag == 0 || toppinggroupsList[i].selectflag == 1)
                            {
                                ReChoiceBoolTmp = true;
                                break;
                            }
                        }
                        if (ReChoiceBoolTmp)
                        {
                            for (int i = 0; i < toppinggroupsList.Count; i++)
                            {
                                // With selectflag 0, the line needs exactly selectcount times its
                                // count toppings with the group's remarkid. For example,
                                // selectcount 2 and count 3 needs 6, and 5 or 7 fail. With
                                // selectflag 1, any one topping in the group passes. Other flags
                                // pass.
                                RemarkHadBoolTmp = false;//这个为了判断是否添加了toppings,而不是toppings的个数
                                if (toppinggroupsList[i].selectflag == 0)
                                {
                                    if (tuiCanRemarkListTmp.Count > 0)
                                    {
                                        for (int j = 0; j < tuiCanRemarkListTmp.Count; j++)
                                        {
                                            if (tuiCanRemarkListTmp[j].remarkid == toppinggroupsList[i].groupid)
                                            {
                                                // The topping total is an int compared with a
                                                // product that may hold decimals, so a line count
                                                // such as 1.5 with selectcount 1 can never match.
                                                if (tuiCanRemarkListTmp.Where(t => t.remarkid == tuiCanRemarkListTmp[j].remarkid).ToList().Count == (toppinggroupsList[i].selectcount * menuTmp.count))
                                                {
                                                    RemarkHadBoolTmp = true;
                                                    break;
                                                }
                                                else
                                                {
                                                    RemarkHadBoolTmp = false;
                                                }
                                            }
                                            else
                                            {
                                                RemarkHadBoolTmp = false;
                                            }
                                        }
                                    }
                                    else
                                    { RemarkHadBoolTmp = false; }
                                    if (!RemarkHadBoolTmp)
                                    {
                                        Toast.makeText(gdDishespackdetail, string.Format(Application.Current.TryFindResource("str_Pleasechooseingredient").ToString(), " " + menuTmp.dishesname + "-" + toppinggroupsList[i].remarktypename)).show();
                                        return;
                                    }
                                }
                                else if (toppinggroupsList[i].selectflag == 1)
                                {
                                    // When the line has no toppings, the flag keeps the false set
                                    // at the start of this group, so a selectflag 1 group fails.
                                    if (tuiCanRemarkListTmp.Count > 0)
                                    {
                                        for (int j = 0; j < tuiCanRemarkListTmp.Count; j++)
                                        {
                                            if (tuiCanRemarkListTmp[j].remarkid == toppinggroupsList[i].groupid)
                                            {
                                                RemarkHadBoolTmp = true;
                                                break;
                                            }
                                            else
                                            {
                                                RemarkHadBoolTmp = false;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    RemarkHadBoolTmp = true;
                                }
                                if (!RemarkHadBoolTmp)
                                {
                                    Toast.makeText(gdDishespackdetail, string.Format(Application.Current.TryFindResource("str_Pleasechooseingredient").ToString(), " " + menuTmp.dishesname + "-" + toppinggroupsList[i].remarktypename)).show();
                                    return;
                                }
                            }
                        }
                    }
                }
            }
            #endregion
            #region 自选套餐选择状态时加弹窗
            // For an at-will package with no sendtime, the plugin named
            // IsatwillpackSetCountWindow, if one is found, gets the result list and package count
            // and is shown modally. A result that is not true cancels the confirm.
            if (string.IsNullOrEmpty(dishesClass.sendtime) && dishesClass.isatwillpack == 1)
            {
                IPlugger plugger = Public.GetPluginByName("IsatwillpackSetCountWindow");
                if (plugger != null)
                {
                    plugger.Register(getDishesPackReturnsList.getDishesPackReturnList, dishesClass.packageCount);
                    // The plugin's content must be a Window; any other type leaves wp null and the
                    // next line throws.
                    Window wp = plugger.GetContentControl() as Window;
                    wp.Owner = this;
                    var result = wp.ShowDialog();
                    if (result != true)
                    {
                        return;
                    }
                }
            }
            #endregion
            // Setting DialogResult to true ends a window opened with ShowDialog and throws if it
            // was shown some other way. The detail panel's children are cleared before the close.
            DialogResult = true;
            gdDishespackdetail.Children.Clear();
            this.Close();
        }

        //桌台备注
        private void txtbBz_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // The whole-package remark window is opened, and its dialog result is not used here.
            OpenPackRemarksVoid(dishesClass, true);
        }

        /// <summary>
        /// Closes any on-screen keyboard, then shows PackRemarks modally and returns its dialog
        /// result. The nested initializer sets Opacity on the window's existing Background brush
        /// instead of replacing it.
        /// </summary>
        private bool OpenPackRemarksVoid(DishesClass dishesClsTmp, bool allRemarkFlag)
        {
            CloseKeyboards();
            return new PackRemarks(dishesClsTmp, allRemarkFlag, true)
            {
                Owner = this,
                Background = { Opacity = 0.7 },
                ShowInTaskbar = false
            }.ShowDialog().Value;
        }
        /// <summary>
        /// Works like OpenPackRemarksVoid, but the success handler copies the chosen remarks, the
        /// flag and the typed remark text into this window's fields; they change only if
        /// PackRemarksWindow raises OnSuccessed.
        /// </summary>
        private bool OpenPackRemarksWindowVoid(DishesClass dishesClsTmp, bool allRemarkFlag)
        {
            CloseKeyboards();
            var packRemarksWindow = new PackRemarksWindow(dishesClsTmp, allRemarkFlag)
            {
                Owner = this,
                Background = { Opacity = 0.7 },
                ShowInTaskbar = false
            };
            packRemarksWindow.OnSuccessed += new PackRemarksWindow.OnSuccessHandler(delegate (List<Remarks> remarkList, string remarksTmp, int DengJiaosFlag) {
                remaksChoiceList = remarkList;
                DengJiaoFlag = DengJiaosFlag;
                remarkTemporary = remarksTmp;
            });
            return packRemarksWindow.ShowDialog().Value;
        }

        /// <summary>
        /// The package count never goes below 1. A count of 3 becomes 2 and the lines rescale, and
        /// an empty box, read as 0, becomes 1. A count such as 1.5 is set to 1 in the first branch,
        /// which does not call setgrdOrderZhuCaiVoid.
        /// </summary>
        private void txtbJian_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            if (double.Parse(getTxtEcou(txtbEcou)) - 1 < 1)
            {
                txtbEcou.Text = "1";
            }
            else
            {
                txtbEcou.Text = (double.Parse(getTxtEcou(txtbEcou)) - 1).ToString();
                setgrdOrderZhuCaiVoid();
            }
        }

        /// <summary>
        /// The plus button stops at 9999: from 9998 the count goes to 9999, and from 9999 the limit
        /// message shows and the count stays.
        /// </summary>
        private void txtbJia_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            if (double.Parse(getTxtEcou(txtbEcou)) + 1 >= 10000)
            {
                Toast.makeText(this.gdDishespackdetail, Application.Current.TryFindResource("str_Maximumshare999").ToString()).show();
            }
            else
            {
                string packageCountText = getTxtEcou(txtbEcou);
                txtbEcou.Text = (double.Parse(packageCountText) + 1).ToString();
                setgrdOrderZhuCaiVoid();
            }
        }

        /// <summary>
        /// Only an empty box becomes "0"; any other text is returned as typed, so non-numeric text
        /// still makes double.Parse throw in the callers.
        /// </summary>
        private string getTxtEcou(TextBox TextBoxTmp)
        {
            if (!string.IsNullOrEmpty(TextBoxTmp.Text))
            {
                return TextBoxTmp.Text;
            }
            else
            {
                return "0";
            }
        }

        /// <summary>
        /// Rescales the main-dish lines first. Then, when txtBkFuType holds an rpdtype 2 rule in
        /// its Tag, it is refreshed with settxtBkFuType. Last, addPrice shows doubleAddPrice with
        /// two decimals.
        /// </summary>
        private void setgrdOrderZhuCaiVoid()
        {
            grdOrderSetZhuCaiCount();
            //获取价格（其中包括套餐项选择价格）
            if (txtBkFuType != null)
            {
                if (txtBkFuType.Tag != null)
                {
                    if ((txtBkFuType.Tag as getDishesPackReturnsClass).rpdtype == 2)
                    {
                        settxtBkFuType();
                    }
                }
            }
            addPrice.Text = doubleAddPrice().ToString("F2");
        }

        /// <summary>
        /// Each main-dish line becomes its standard count times the package count, rounded to 2
        /// decimals; a standard count of 1.5 with 3 packages gives 4.5.
        /// </summary>
        private void grdOrderSetZhuCaiCount()
        {
            if (gdOrder == null) return;
            foreach (var item in gdOrder.Children)
            {
                if (item is PackageOrderControl PackageOrderCtl)
                {
                    if (PackageOrderCtl.menuclass.packageZfFlag == 1)
                    {
                        //设置份数最大值
                        //数量空间
                        var txtbEcou = PackageOrderCtl.FindName("txtbEcou") as TextBox;
                        //toppings dp
                        var spToppings = PackageOrderCtl.FindName("spTopping") as StackPanel;

                        // setPackageOrderCtl runs before the line count and its box are updated,
                        // because it reads the old count from the box to scale the toppings.
                        setPackageOrderCtl(Math.Round(PackageOrderCtl.getDishesPackReturnsCls.count * Convert.ToDouble(this.txtbEcou.Text), 2),
                            PackageOrderCtl.getDishesPackReturnsCls.count, PackageOrderCtl, txtbEcou, spToppings);
                        PackageOrderCtl.menuclass.count = Math.Round(PackageOrderCtl.getDishesPackReturnsCls.count * Convert.ToDouble(this.txtbEcou.Text), 2);
                        txtbEcou.Text = PackageOrderCtl.menuclass.count.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the topping panel with one ToppingDetailControl per distinct tpid. Each shows
        /// the new count times the occurrences of that tpid, divided by the old count over the
        /// standard count. With standard 1, old count 2, new count 3 and a tpid seen twice, that is
        /// 3 × 2 / (2 / 1) = 3. PublicClass.setToppingsList then rewrites the line's toppingsList
        /// from the same counts.
        /// </summary>
        private void setPackageOrderCtl(double PackageOrderCount, double PackageOrderStandardCount, PackageOrderControl PackageOrderCtlTmp, TextBox tb, StackPanel spToppings)
        {
            //获取配料价格
            //设置toppings
            spToppings.Children.Clear();
            int tpid = 0;
            HashSet<int> seenTpids = new HashSet<int>();
            foreach (var ToppingsTmp in PackageOrderCtlTmp.menuclass.toppingsList)
            {
                // One ToppingDetailControl is added per tpid, wherever its repeats sit.
                if (ToppingsTmp.tpid != tpid && seenTpids.Add(ToppingsTmp.tpid))
                {
                    double toppingCount = PackageOrderCtlTmp.menuclass.toppingsList.Where(t => t.tpid == ToppingsTmp.tpid).ToList().Count;
                    toppingCount = Math.Round((PackageOrderCount) * (toppingCount / (Convert.ToDouble(tb.Text) / PackageOrderStandardCount)), 2);
                    var dcontrol2 = new ToppingDetailControl(1, ToppingsTmp, PackageOrderCtlTmp.menuclass, toppingCount);
                    spToppings.Children.Add(dcontrol2);
                    tpid = ToppingsTmp.tpid;
                }
            }
            PackageOrderCtlTmp.menuclass.toppingsList = PublicClass.setToppingsList(PackageOrderCount, PackageOrderStandardCount, PackageOrderCtlTmp.menuclass.toppingsList, Convert.ToDouble(tb.Text));
        }

        /// <summary>
        /// 设置当前TextBox焦点，并打开计算器
        /// </summary>
        private void txtbTckCou_GotFocus(object sender, RoutedEventArgs e)
        {
            // se keeps the focused box for the calculator handlers. The focus and select-all are
            // queued at Background priority so they run after the pending higher-priority
            // dispatcher work. The PreviewMouseDown handler is removed while the box has focus and
            // added back in txtbTckCou_LostFocus.
            se = sender as TextBox;

            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(delegate ()
            {
                System.Windows.Input.Keyboard.Focus(se);
                se.SelectAll();
            }));
            if (Public.isFullKeyboard)
            {
                calculator11.Visibility = Visibility.Hidden;
            }
            else
            {
                OpenCalculator(se, se.ActualWidth);
            }
            se.PreviewMouseDown -= txtbTckCou_PreviewMouseDown;
        }
        /// <summary>
        /// Non-numeric text only shows a message and is left in place. Numeric text that
        /// ValidateUtil.IsMoney2 rejects loses its last character, for example "12.345" becomes
        /// "12.34". Each change of Text raises this handler again, so trimming repeats until the
        /// text passes or is empty, and the caret goes to the end.
        /// </summary>
        private void txtbTckCou_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtbTckCou.Text.ToString().Trim()))
            {
                if (!Patterns.IsNumber(txtbTckCou.Text.ToString().Trim()))
                {
                    Toast.makeText(gdDishespackdetail, Application.Current.TryFindResource("str_Pleaseenterthecorrectunitprice").ToString()).show();
                }
                else
                {
                    if (!ValidateUtil.IsMoney2(txtbTckCou.Text.ToString().Trim()) && txtbTckCou.Text.Length >= 1)
                    {
                        txtbTckCou.Text = txtbTckCou.Text.ToString().Trim().Remove(Math.Max(txtbTckCou.Text.Trim().Length - 1, 0));
                        txtbTckCou.Select(txtbTckCou.Text.Length, 0);
                    }
                }

            }
        }
        private void txtbTckCou_LostFocus(object sender, RoutedEventArgs e)
        {
            se = sender as TextBox;
            //关闭计算器
            calculator11.Visibility = Visibility.Hidden;
            se.PreviewMouseDown += txtbTckCou_PreviewMouseDown;
        }

        /// <summary>
        /// Keys are ignored when no box has focus or the key text is empty. A number or point key
        /// replaces the selection and moves the caret past the insert: with "12" and the caret at
        /// 1, key 5 gives "152" with the caret at 2, and "00" moves it by two. Delete removes the
        /// selection, or else the character before the caret, and does nothing at position 0. OK
        /// checks the text with CheckNum and then moves focus to the confirm button.
        /// </summary>
        private void calculator1_NumClick(object sender, CalculatorArgs e)
        {
            if (se == null) return;
            string num = e.Num;
            if (string.IsNullOrEmpty(num)) return;

            switch (e.KeyType)
            {//判断小键盘数字是点击了哪个键
                case CalculatorKeyType.Num://数字键
                case CalculatorKeyType.Point:
                    int start = se.SelectionStart;
                    se.Text = se.Text.Substring(0, start) + num + se.Text.Substring(start + se.SelectedText.Length);
                    if (num.Equals("00"))
                    {
                        start += 2;
                    }
                    else
                    {
                        start++;
                    }
                    se.Focus();
                    se.Select(start, 0);
                    break;
                case CalculatorKeyType.Delete://点击了退格键
                    int start1 = se.SelectionStart;
                    // With a selection, the cut starts at the caret; without one, it starts one
                    // character earlier so the character before the caret goes.
                    int index = se.SelectedText.Length > 0 ? start1 : start1 - 1;
                    if (start1 != 0 || se.SelectedText.Length > 0)
                    {
                        se.Text = se.Text.Substring(0, index) + se.Text.Substring(start1 + se.SelectedText.Length);
                        se.Focus();
                        se.Select(index, 0);
                    }
                    break;
                case CalculatorKeyType.DeleteAll: se.Text = ""; break;//点击了c键
                case CalculatorKeyType.OK:
                    break;//点击确认键
                default: break;
            }
            if (e.KeyType == CalculatorKeyType.OK)
            {
                if (!CheckNum(se.Text))
                {
                    return;
                }
                else
                {
                    queding.Focus();
                }
            }
        }

        /// <summary>
        /// A text that fails CheckNum keeps the calculator open and focused; otherwise focus goes
        /// to the confirm button and the calculator that raised the event is collapsed.
        /// </summary>
        private void calculator11_SubmitClick(object sender, EventArgs e)
        {
            if (!CheckNum(se.Text)) return;
            else
            {
                queding.Focus();
                (sender as Calculator1).Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Like the submit handler, but the calculator is hidden rather than collapsed, so it keeps
        /// its place in the layout.
        /// </summary>
        private void calculator11_CloseClick(object sender, EventArgs e)
        {
            if (!CheckNum(se.Text))
            {
                return;
            }
            else
            {
                calculator11.Visibility = Visibility.Hidden;
                queding.Focus();
            }
        }
    }
}
