/*
 * Adds dishes to the checkout order grid gdOrder, either by merging the quantity into a matching
 * OrderControl line or by appending a new line. It checks sellable-quantity caps and special-offer
 * limits, expands package dishes into their detail lines, and keeps free gift lines in step with
 * the benefit rules for their main dish. When a buy-again rule applies, it rebuilds the whole grid
 * grouped by packid. The methods share window state such as orderEdit, menuc, packagedetailed,
 * Indexpackagedetailed, toppingsChoiceList and getDishesPackReturnsList, so the order of calls
 * matters. grdOrderAdd runs first, then gdOrderAddVoid and PackDishesAddDetail, and BuyAgainVoid
 * runs last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.FastFood;
using PelvaVia.Catering.FastFood.FastFoodControl;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.BuyAgainModel;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.UIs.WpfPos.dishes;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.UpdateHelper;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.PosInfos;
using System.Xml.Linq;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    public partial class SettleAccountsKCMain : Window, IPluginHost
    {
        /// <summary>
        /// Looks for the benefit rule whose gift dish is this line's dish and whose main dish is
        /// the order line with buyAgainID equal to MenuClasstmp.buyAgainA, and returns that rule's
        /// isingredientsgive. It returns 0 when no rule matches, when the rule's dishesId is 0, or
        /// when any exception occurs, for example when no order line carries that buyAgainID.
        /// </summary>
        private int getToppingIsBeneFitflagAndDiscount(MenuClass MenuClasstmp)
        {
            int ToppingIsBeneFitflag = 0;
            try
            {
                // The inner lookup takes the first order line from returngdOrderList(0) whose
                // buyAgainID matches. Its dishesId must equal the rule's main-dish id.
                var beneFit = setRequestsClass.benefitList.Where(o => o.benefitdishesid == MenuClasstmp.dishesId && o.dishesId == returngdOrderList(0).Where(oo => oo.buyAgainID == MenuClasstmp.buyAgainA).FirstOrDefault().dishesId).FirstOrDefault();
                if (beneFit != null)
                {
                    // A rule with dishesId 0 counts as no rule, so the flag stays 0.
                    if (beneFit.dishesId != 0)
                    {
                        ToppingIsBeneFitflag = beneFit.isingredientsgive;
                    }
                }
            }
            catch (Exception)
            {
            }
            return ToppingIsBeneFitflag;
        }

        /// <summary>
        /// Resets the unit, remark, topping and practice selections and DengJiaoFlag before the
        /// next dish is chosen. New lists are assigned rather than cleared, so any earlier holder
        /// of the old lists keeps their contents.
        /// </summary>
        private void ToppingRelevantClear()
        {
            unitChoiceList = new List<MenuDishesPrice>();
            remaksChoiceList = new List<Remarks>();
            toppingsChoiceList = new List<Toppings>();
            DPracticeTmpList = new List<disheprice>();
            DengJiaoFlag = 0;


        }

        /// <summary>
        /// Shows the buy-again dialog modally over this window. It returns true only when the
        /// dialog result is true, and false on cancel or on any exception, which is logged.
        /// </summary>
        private bool OpenBuyagainWindowVoid(BuyAgainBean isBuyAgainBean, BuyAgainShow getBuyAgainShow)
        {
            try
            {
                WriteLog("打开BuyagainWindow窗口");
                BuyagainWindow bw = new BuyagainWindow(isBuyAgainBean, getBuyAgainShow, BasicsStaticInformationClass.reportcategoryLists_V2, dishesApiClass.RemarkList(), dishesApiClass.RemarkTypeList(), BasicsStaticInformationClass.getpracticeCategoryCls)
                {
                    Owner = this,
                    ShowInTaskbar = false,
                    Background = { Opacity = 0.7 }
                };
                // BuyAgainBeanCls and BuyAgainShowCls change only if the window raises
                // OnSuccessed. Otherwise they keep whatever values an earlier call left, and
                // BuyAgainVoid reads BuyAgainShowCls afterwards.
                bw.OnSuccessed += (BuyAgainBeans, BuyAgainShows) =>
                {
                    BuyAgainBeanCls = BuyAgainBeans;
                    BuyAgainShowCls = BuyAgainShows;
                };
                if ((bool)bw.ShowDialog())
                {
                    return true;
                }
                else
                {
                    return false; ;
                }
            }
            catch (Exception ex)
            {
                WriteLog("OpendishesChangPriceWin出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Keeps the free gift lines tied to a main dish in step with the benefit rules, and does
        /// nothing when isZuoJiaZhang is 1. benefitListVoid either returns a gift dish to add or
        /// reports in Countds how many gift units are allowed. In the second case the surplus free
        /// lines whose byDishesId is this dish are removed or shrunk.
        /// </summary>
        private void dishesTurnDishesgdOrderAdd(DishesClass DishesSenderCls, bool dishesPackcount)
        {
            if (isZuoJiaZhang == 1)
            {
                return;
            }
            var gdOrderList = returngdOrderList(0);
            BeneFitClass benefitListTmp = new BeneFitClass();
            Dishes dihsesListKdTmp = new Dishes();
            double MaiZhengCount = 0;
            double Countds = 0;
            // The call sees the current order lines and fills the gift dish, its benefit rule, the
            // gift quantity (MaiZhengCount) and the allowed count (Countds).
            if (dishesApiClass.benefitListVoid(Commons.FastFoodClass.KCtableNo, DishesSenderCls.dishesId, new List<getMenuByTableMenuListItem>(), gdOrderList, out benefitListTmp, out dihsesListKdTmp, out MaiZhengCount, out Countds))
            {
                // A guqingflag of -2 on the gift dish only shows a sold-out toast and adds
                // nothing.
                if (dihsesListKdTmp.guqingflag == -2)
                    Toast.makeText(grdDishes, string.Format(Application.Current.TryFindResource("str_Thegiftdishes0havebeensoldout").ToString(), dihsesListKdTmp.dishesname)).show();
                else
                {
                    // The gift goes through the normal add path with freeflag 1, so it is shown as
                    // a free line.
                    dishesTurnDishesClassGrdOrderAdd(dishesPackcount, benefitListTmp, dihsesListKdTmp, MaiZhengCount, 1);
                }
            }
            else
            {
                // An allowance of zero removes every free line linked to this main dish.
                if (Countds == 0)
                {
                    // The loop walks backwards so that removing a child does not shift the indexes
                    // still to be visited.
                    for (int i = gdOrder.Children.Count - 1; i >= 0; i--)
                    {
                        // GroupControl children are group header rows and are never gift lines.
                        if (gdOrder.Children[i].GetType() != typeof(GroupControl))
                        {
                            OrderControl og = gdOrder.Children[i] as OrderControl;
                            if (og != null)
                            {
                                if (DishesSenderCls.dishesId == (og).MenuCls.byDishesId && (og).MenuCls.freeflag == 1)
                                {
                                    gdOrder.Children.Remove(og);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // packageCount sums the gift units now on the order for this main dish. Only
                    // the part above Countds is taken away.
                    double packageCount = 0;
                    double reduceCount = 0;
                    foreach (MenuClass orderLine in gdOrderList)
                    {
                        if (DishesSenderCls.dishesId == orderLine.byDishesId && orderLine.freeflag == 1)
                        {
                            packageCount += orderLine.count;
                        }
                    }
                    // Example: free lines of 3 (upper) and 2 (lower) with Countds 2 give
                    // reduceCount 3. Walking from the bottom, the 2-unit line is removed, leaving
                    // 1 to take, and the 3-unit line is cut to 2.
                    if (Countds < packageCount)
                    {
                        reduceCount = packageCount - Countds;
                        for (int i = gdOrder.Children.Count - 1; i >= 0; i--)
                        {
                            if (gdOrder.Children[i].GetType() != typeof(GroupControl))
                            {
                                OrderControl og = gdOrder.Children[i] as OrderControl;
                                if (og != null)
                                {
                                    if (reduceCount <= 0)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        if (DishesSenderCls.dishesId == (og).MenuCls.byDishesId && (og).MenuCls.freeflag == 1)
                                        {
                                            if ((og).MenuCls.count <= reduceCount)
                                            {
                                                gdOrder.Children.Remove(og);
                                                // og is still referenced after Remove, so its count
                                                // can be subtracted after it leaves the grid.
                                                reduceCount -= (og).MenuCls.count;
                                            }
                                            else
                                            {
                                                (og).MenuCls.toppingsList = ToppingBLL.setListToppings((og).MenuCls.toppingsList, (og).MenuCls.count, 1);

                                                (og).MenuCls.count -= reduceCount;
                                                // The partial reduction ends the loop at once,
                                                // because the surplus is fully taken.
                                                RefreshorderEdit(og, 1);
                                                reduceCount = 0;
                                                break;
                                            }
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
            }
            gdOrderList = null;
            benefitListTmp = null;
            dihsesListKdTmp = null;
            MaiZhengCount = 0;
        }

        /// <summary>
        /// Builds a MenuClass for each entry in getDishesPackReturnsList.getDishesPackReturnList,
        /// carrying that entry's remarks and a topping list prepared by setToppingListTmp. Only
        /// when typeflag is 0 are these lines added to the grid. An exception is logged and ends
        /// the loop, and the lines added before it stay on the grid.
        /// </summary>
        private void PackDishesAddDetail(double packagePrice, int typeflag, bool PackageTuiFlag, string packagedetailedid, backDishes PackageDishes, List<packageDetailDishesEditCls> packageDetailDishesEditListCls)
        {

            try
            {
                for (int ii = 0; ii < getDishesPackReturnsList.getDishesPackReturnList.Count; ii++)
                {
                    // menuc is the window field. After the loop it holds the last detail line
                    // built, and the new MenuClass is replaced at once by the built one.
                    menuc = new MenuClass();
                    menuc = dishesApiClass.PackDishesClass(getDishesPackReturnsList.getDishesPackReturnList[ii], typeflag, Public.LoginNo, packagedetailedid, getDishesPackReturnsList.getDishesPackReturnList[ii].remark, getDishesPackReturnsList.getDishesPackReturnList[ii].remarkTemp, DishesMethodClass.setToppingListTmp(getDishesPackReturnsList.getDishesPackReturnList[ii].toppingsList));
                    if (typeflag == 0)
                    {
                        // Detail entries with count 0 are not shown, but they still take part in
                        // the last-index check so the edit line can be moved back.
                        if (menuc.count == 0)
                        {
                            IfLastOrderEditisPackageVoid(ii);
                        }
                        else
                        {
                            // The package remark handling runs before the line is added.
                            DanZhengClRemark(menuc, packageDetailDishesEditListCls);
                            gdOrderAddVoid(menuc, 0);
                            IfLastOrderEditisPackageVoid(ii);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog("PackDishesAddDetail出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Acts only after the last detail entry. If the current edit line is a package detail
        /// (packageZfFlag not 0), selection returns to the package header line.
        /// </summary>
        private void IfLastOrderEditisPackageVoid(int i)
        {
            if (i == getDishesPackReturnsList.getDishesPackReturnList.Count - 1)
            {
                if (orderEdit.MenuCls.packageZfFlag != 0)
                {
                    setOrderEditisPackage();
                }
            }
        }
        /// <summary>
        /// Finds the first OrderControl with the same packagedetailedid and packageFlag 1, which is
        /// the package's own line. It makes that line the edit line, records its id in
        /// Indexpackagedetailed and reloads the remark panel. If nothing matches, orderEdit is left
        /// unchanged.
        /// </summary>
        private void setOrderEditisPackage()
        {
            foreach (var og in gdOrder.Children)
            {
                if (og.GetType() != typeof(GroupControl))
                {
                    OrderControl OrderControlTmp = og as OrderControl;
                    if (OrderControlTmp.MenuCls.packagedetailedid == orderEdit.MenuCls.packagedetailedid && OrderControlTmp.MenuCls.packageFlag == 1)
                    {
                        orderEdit = OrderControlTmp;
                        Indexpackagedetailed = orderEdit.MenuCls.packagedetailedid;
                        LoadGrdRemarkInit();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Adds a gift dish produced by a benefit rule. It converts the gift to a DishesClass with
        /// freeflag passed through and then lets the cashier pick toppings. Cancelling the topping
        /// window clears the quantity input and adds nothing.
        /// </summary>
        private void dishesTurnDishesClassGrdOrderAdd(bool dishesPackcount, BeneFitClass benefitListTmp, Dishes dihsesListKdTmp, double MaiZhengCount, int freeflag)
        {
            var DiscountflagVar = false;
            DishesClass DishesClasstmp = new DishesClass();
            dishesApiClass.ClsdishesEditorremark();
            DishesClasstmp = DishesMethodClass.DishesToDishesClass(dihsesListKdTmp, benefitListTmp, 1, freeflag);

            if (!OpenTopPingGroupsWindow(MaiZhengCount, DishesClasstmp, out DiscountflagVar))  //配菜界面
            {

                txtQuantitynoAmountOrdernoCler();
                return;
            }
            // Toppings chosen for the gift are charged when the rule's isingredientsgive is 0, and
            // their reason text is cleared. Otherwise they are marked with isbuyfreeflag 1 and
            // isfree 2.
            foreach (var v in toppingsChoiceList)
            {
                if (benefitListTmp.isingredientsgive == 0)
                {
                    v.isbuyfreeflag = 0;
                    v.isfree = 0;
                    v.reason = "";
                }
                else
                {
                    v.isbuyfreeflag = 1;
                    v.isfree = 2;
                }
            }
            // The line is added with PackageOnlyZhuCai true and a fixed discount of 100. The
            // success toast reads dishesdns[0], so the gift dish needs at least one spec.
            if (grdOrderAdd(DishesClasstmp, MaiZhengCount, menuc, dishesPackcount, true, DiscountflagVar, 100, toppingsChoiceList))
                Toast.makeText(mainGrid, string.Format(Application.Current.TryFindResource("str_Agiftof0dishes").ToString(), DishesClasstmp.dishesName, MaiZhengCount, DishesClasstmp.dishesdns[0].dnname)).show();
        }
        /// <summary>
        /// Turns a chosen dish into a MenuClass and adds DishesCounti of it to the order. It
        /// returns false when the sellable cap is exceeded or an exception occurs, and true
        /// otherwise. A matching unsent line in the same group is increased in place; otherwise a
        /// new line is added. Afterwards package details and buy-again are handled, the grid
        /// scrolls to the bottom and the quantity input is cleared.
        /// </summary>
        private bool grdOrderAdd(DishesClass diShesControlCls, double DishesCounti, MenuClass menuc, bool dishesPackcount, bool PackageOnlyZhuCai, bool PackageDetailToppingbool, double discount, List<Toppings> ToppingListTmp)//PackageOnlyZhuCai 切跟数 
        {
            try
            {
                int isShuaDishesControl = 0;

                int mdnId = 0;
                int mcount = 0;
                double mpricea = 0;
                double Counti = 0;

                // menuc here is the parameter, which hides the field of the same name. Reassigning
                // it changes neither the caller's variable nor the field.
                menuc = new MenuClass();
                menuc = DishesMethodClass.DishesClassToMenuClass(diShesControlCls, "", CzCount, discount, packagedetailed, PackageOnlyZhuCai, PackageDetailToppingbool, DPracticeTmpList, ToppingListTmp);

                // On an empty grid the line goes to group "0"; otherwise it goes to the currently
                // selected group.
                if (gdOrder.Children.Count == 0)
                {
                    menuc.packid = "0";
                }
                else
                {
                    menuc.packid = selectGroupIndex;
                }

                // Dishes whose price can be changed take the entered price KeGaiJiaPrice as both
                // price and pricea.
                if (menuc.changpriceflag == 1)
                {
                    menuc.pricea = KeGaiJiaPrice;
                    menuc.price = KeGaiJiaPrice;
                }
                // Adds up the quantity of the same dish number and spec already in the list
                // returned for argument 1, for the cap check below.
                double hasdishcount = 0;
                foreach (MenuClass m in returngdOrderList(1))
                {
                    if (m.dishesNo == menuc.dishesNo && m.dnId == menuc.dnId)
                    {
                        hasdishcount = hasdishcount + m.count;
                    }
                }

                // A guqingflag of 0 or more caps the total quantity. For example, cap 5 with 4
                // already ordered rejects adding 2 because 6 > 5. A value of -3 always rejects,
                // and other negative values skip the check.
                if ((diShesControlCls.guqingflag >= 0 && DishesCounti + hasdishcount > diShesControlCls.guqingflag) || diShesControlCls.guqingflag == -3)
                {
                    Toast.makeText(grdDishes, string.Format(Application.Current.TryFindResource("str_DishesOverSaleableQuantity").ToString(), diShesControlCls.dishesName)).show();
                    txtQuantitynoAmountOrdernoCler();
                    return false;
                }
                // residualCount collects the special-offer quantity already on lines that match
                // this dish on spec, package, price, gift flags and meal mark. The offer limit is
                // measured against it.
                var residualCount = 0D; //总剩余数目
                if (menuc.specialOffer == 1)
                {
                    residualCount = 0;  //总剩余数目
                    for (int i = 0; i < gdOrder.Children.Count; i++)
                    {
                        if (gdOrder.Children[i].GetType() != typeof(GroupControl))
                        {
                            // Getorderediti returns the control at index i and fills mdnId, mcount
                            // and mpricea through ref. The comparisons below use mdnId and
                            // mpricea.
                            OrderControl og = Getorderediti(diShesControlCls, ref mdnId, ref mcount, ref mpricea, i);
                            if (menuc.dishesNo == og.MenuCls.dishesNo && og.MenuCls.dnId == mdnId && og.MenuCls.packagedetailedid == menuc.packagedetailedid && og.MenuCls.pricea == mpricea && og.MenuCls.freeflag == menuc.freeflag && og.MenuCls.byDishesId == menuc.byDishesId && og.MenuCls.specialOffer == 1 && og.MenuCls.mealmarkflag == menuc.mealmarkflag)
                            {
                                residualCount += og.MenuCls.count;
                            }
                        }
                    }
                }
                // Only lines with isNoWeighing 0 are merged. Every other line is always added as a
                // new row.
                if (menuc.isNoWeighing == 0)
                {
                    // When this setting is true, no merge is tried and every add creates a new
                    // row.
                    if (!Public.KCShowTheSameItemInTheSameLineWhenOrderingBool)
                    {
                        for (int i = 0; i < gdOrder.Children.Count; i++)
                        {
                            if (gdOrder.Children[i].GetType() != typeof(GroupControl))
                            {
                                OrderControl og = Getorderediti(diShesControlCls, ref mdnId, ref mcount, ref mpricea, i);
                                // Lines with changnameFlag set never merge.
                                if (menuc.changnameFlag == 0)
                                {
                                    if (menuc.specialOffer == 1)      //如果是特价
                                    {
                                        // Example: limit 3, residual 2, adding 2 gives 4 > 3, so
                                        // the new line loses the offer. Its price falls back to
                                        // the only spec's pricea, or to raddnpricea when the dish
                                        // has several specs. Once specialOffer is 0, later loop
                                        // passes skip this branch.
                                        if (DishesCounti + residualCount > menuc.limitnum)     //相同条件总数大于特价限时，就撤销特价
                                        {
                                            menuc.specialOffer = 0;
                                            menuc.limitnum = 0;
                                            if (diShesControlCls.dishesdns.Count == 1)
                                            {
                                                menuc.price = diShesControlCls.dishesdns[0].pricea;
                                            }
                                            else
                                            {
                                                menuc.price = getFormReturnsCls.raddnpricea;
                                            }
                                        }
                                    }
                                    // For a package dish added on its own, an unsent package line
                                    // with the same dish, price, remark, flags and toppings can be
                                    // reused. Its packagedetailedid is copied into menuc so the
                                    // general match below can hit that line.
                                    if (menuc.packageFlag == 1 && !PackageOnlyZhuCai && menuc.dishesNo == og.MenuCls.dishesNo && og.MenuCls.pricea == menuc.pricea && dishesApiClass.CheckEntityRemark(og.MenuCls.remark, dishesEditorFromcls.remark + BatchRemarkFromcls.batchremarkZheng) && og.MenuCls.freeflag == menuc.freeflag && og.MenuCls.discount == menuc.discount && og.MenuCls.byDishesId == menuc.byDishesId && og.MenuCls.specialOffer == menuc.specialOffer && og.MenuCls.mealmarkflag == menuc.mealmarkflag && dishesApiClass.CheckEntityToppingsNew(og.MenuCls.toppingsList, menuc.toppingsList, false))
                                    {
                                        if (og.MenuCls.packageFlag == 0 || !og.MenuCls.dishesPackageDetailToppingbool)
                                        {
                                            if (og.MenuCls.alreadyorderdishes == 0)
                                            {
                                                bool b = true;
                                                // Reuse is refused if any later detail line of that
                                                // package (packageZfFlag not 0) carries a remark,
                                                // whole-order remark or package remark.
                                                for (int ii = i + 1; ii < gdOrder.Children.Count; ii++)
                                                {
                                                    if (gdOrder.Children[ii].GetType() != typeof(GroupControl))
                                                    {
                                                        OrderControl oc = gdOrder.Children[ii] as OrderControl;
                                                        if (oc.MenuCls.packagedetailedid == og.MenuCls.packagedetailedid)
                                                        {
                                                            if (oc.MenuCls.packageZfFlag != 0)
                                                            {
                                                                if (!string.IsNullOrEmpty(oc.MenuCls.remark) || !string.IsNullOrEmpty(oc.MenuCls.remarkZheng) || !string.IsNullOrEmpty(oc.MenuCls.TaoCanRemark))
                                                                {
                                                                    b = false;
                                                                    break;

                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                if (b)
                                                {
                                                    // Lines created by buy-again are never reused as the
                                                    // target package.
                                                    if (string.IsNullOrEmpty(og.MenuCls.buyAgainID))
                                                    {
                                                        menuc.packagedetailedid = og.MenuCls.packagedetailedid;  //选中的
                                                        Indexpackagedetailed = menuc.packagedetailedid;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // A line merges only when dish, spec, practices, package id,
                                    // price, remark, discount, gift flags, offer state, meal mark,
                                    // buy-again id and toppings all match.
                                    if (menuc.dishesNo == og.MenuCls.dishesNo && og.MenuCls.dnId == mdnId && dishesApiClass.CheckEntity(og.MenuCls.orderPractices, menuc.orderPractices) && og.MenuCls.packagedetailedid == menuc.packagedetailedid && og.MenuCls.pricea == menuc.pricea && dishesApiClass.CheckEntityRemark(og.MenuCls.remark, dishesEditorFromcls.remark + BatchRemarkFromcls.batchremarkZheng) && og.MenuCls.discount == menuc.discount && og.MenuCls.freeflag == menuc.freeflag && og.MenuCls.byDishesId == menuc.byDishesId && og.MenuCls.specialOffer == menuc.specialOffer && og.MenuCls.mealmarkflag == menuc.mealmarkflag && og.MenuCls.buyAgainID == menuc.buyAgainID && dishesApiClass.CheckEntityToppingsNew(og.MenuCls.toppingsList, menuc.toppingsList, false))
                                    {
                                        // Package lines with dishesPackageDetailToppingbool set,
                                        // and lines already sent (alreadyorderdishes not 0), are
                                        // never merged.
                                        if (og.MenuCls.packageFlag == 0 || !og.MenuCls.dishesPackageDetailToppingbool)
                                        {
                                            if (og.MenuCls.alreadyorderdishes == 0)
                                            {
                                                // The line must also sit in the same group as the
                                                // new line.
                                                if (og.MenuCls.packid == menuc.packid)
                                                {
                                                    // The current quantity is read from the displayed
                                                    // txtbCount text rather than MenuCls.count. If that
                                                    // TextBlock is missing, the count is left as it is
                                                    // but the line still counts as merged.
                                                    var dishesControlFindTextBlock = og.FindName("txtbCount") as TextBlock;
                                                    if (dishesControlFindTextBlock != null)
                                                    {
                                                        // A package add raises the line by the package count
                                                        // held in getDishesPackReturnsList.
                                                        if (dishesPackcount)
                                                        {
                                                            og.MenuCls.count += PelvaVia.Catering.Models.Returns.getDishesPackReturnsList.packageCount;
                                                            Counti = og.MenuCls.count;
                                                        }
                                                        else
                                                        {
                                                            // The offer limit is checked only for charged lines
                                                            // that are not tied to another dish.
                                                            if (menuc.freeflag != 1 && menuc.byDishesId == 0)
                                                            {
                                                                if (menuc.specialOffer == 1)
                                                                {
                                                                    if (DishesCounti + residualCount > menuc.limitnum)
                                                                    {

                                                                        // Example: limit 5, residual 3 with 3 on this line,
                                                                        // adding 4. The line is filled to 5 and DishesCounti
                                                                        // becomes 4 - (5 - 3) = 2. The remaining 2 lose the
                                                                        // offer and go on to find, or later create, a
                                                                        // normal-price line.
                                                                        if (menuc.limitnum - residualCount > 0)
                                                                        {
                                                                            DishesCounti = DishesCounti - (menuc.limitnum - residualCount);
                                                                            og.MenuCls.count = menuc.limitnum - (residualCount - double.Parse(dishesControlFindTextBlock.Text));
                                                                            og.LocalCtl();
                                                                        }
                                                                        menuc.specialOffer = 0;
                                                                        menuc.limitnum = 0;
                                                                        if (diShesControlCls.dishesdns.Count == 1)
                                                                        {
                                                                            menuc.price = diShesControlCls.dishesdns[0].pricea;
                                                                        }
                                                                        else
                                                                        {
                                                                            menuc.price = getFormReturnsCls.raddnpricea;
                                                                        }
                                                                        // continue keeps searching. Since menuc.specialOffer
                                                                        // is now 0, this offer line cannot match again.
                                                                        continue;

                                                                    }
                                                                    else
                                                                    {
                                                                        og.MenuCls.count = double.Parse(dishesControlFindTextBlock.Text) + DishesCounti;
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    og.MenuCls.count = double.Parse(dishesControlFindTextBlock.Text) + DishesCounti;
                                                                }

                                                            }
                                                            else
                                                            {
                                                                og.MenuCls.count = double.Parse(dishesControlFindTextBlock.Text) + DishesCounti;
                                                            }
                                                            Counti = og.MenuCls.count;
                                                        }
                                                        og.LocalCtl();
                                                    }
                                                    // When a package line itself grows, its detail lines
                                                    // are rescaled to the new count. dishesPackcount is
                                                    // cleared so no second set of details is appended.
                                                    if (menuc.packageFlag == 1 && !PackageOnlyZhuCai)
                                                    {
                                                        ForgdOrderEditPackageDetail(menuc, Counti);
                                                        dishesPackcount = false;
                                                    }
                                                    isShuaDishesControl = 1;
                                                    // The merged line becomes the current edit line, and
                                                    // the first match ends the search.
                                                    orderEditCurrentLine(og, 1);
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                }
                            }
                        }
                    }
                    else
                    {
                        isShuaDishesControl = 0;
                    }
                }
                else
                {
                    isShuaDishesControl = 0;
                }
                // No line was merged, so a new row is built.
                if (isShuaDishesControl == 0)//不存在
                {
                    if (dishesPackcount)
                    {

                        menuc.count = getDishesPackReturnsList.packageCount;

                    }
                    else
                    {
                        if (diShesControlCls.dishesChangnameFlag == 0)
                        {
                            if (menuc.specialOffer == 1)
                            {
                                // Within the offer limit the new line keeps the offer price. Above
                                // it, the whole quantity is charged at the normal price and is not
                                // split.
                                if (DishesCounti + residualCount <= menuc.limitnum)
                                {
                                    menuc.count = DishesCounti;
                                }
                                else
                                {
                                    menuc.count = DishesCounti;
                                    menuc.specialOffer = 0;
                                    menuc.limitnum = 0;
                                    if (diShesControlCls.dishesdns.Count == 1)
                                    {
                                        menuc.price = diShesControlCls.dishesdns[0].pricea;
                                    }
                                    else
                                    {
                                        menuc.price = getFormReturnsCls.raddnpricea;
                                    }
                                }
                            }
                            else
                            {
                                menuc.count = DishesCounti;
                            }
                        }
                        else
                        {
                            // Renamed dishes take their quantity from the rename form instead of
                            // DishesCounti.
                            menuc.count = dishesChangNameEditFromcls.count;
                        }
                    }

                    DanZhengClRemark(menuc, null);
                    gdOrderAddVoid(menuc, 0);
                    if (dishesPackcount)
                    {
                        // A new package line is followed by its detail lines, added through
                        // PackDishesAddDetail with typeflag 0.
                        PackDishesAddDetail(dishesEditorFromcls.DisheschangPrice, 0, false, packagedetailed, null, null);//菜品加入套菜
                    }
                }
                // Buy-again is checked against orderEdit's line, which may differ from the
                // parameter menuc.
                BuyAgainVoid(orderEdit.MenuCls);
                gdOrderSV.ScrollToBottom();
                txtQuantitynoAmountOrdernoCler();
                return true;
            }
            catch (Exception ex)
            {
                // On an exception the grid may already be partly changed, and the caller receives
                // false.
                WriteLog("grdOrderAdd出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Does nothing when isZuoJiaZhang is 1 or when the line has no buy-again rule. When the
        /// rule allows more than 0 units, it opens the dialog, lets addBuyAgainTap insert the
        /// chosen lines into the full order list, and then clears and rebuilds the grid from that
        /// list.
        /// </summary>
        private void BuyAgainVoid(MenuClass menuc)
        {
            if (isZuoJiaZhang == 1)
            {
                return;
            }
            BuyAgainBean BuyAgainBeanTmp = BuyAgainBLL.isBuy(menuc);
            if (BuyAgainBeanTmp != null)
            {
                List<MenuClass> temp = new List<MenuClass>();
                BuyAgainShow BuyAgainShowClsTmp = BuyAgainBLL.getBuyAgainCount(BuyAgainBeanTmp, returngdOrderList(0));
                if (BuyAgainShowClsTmp.maxCount > 0)
                {
                    KeyBoards_Close();
                    // The dialog result is ignored. addBuyAgainTap always runs with whatever
                    // BuyAgainShowCls currently holds.
                    OpenBuyagainWindowVoid(BuyAgainBeanTmp, BuyAgainShowClsTmp);
                    List<MenuClass> AllgdOrderList = returngdOrderList(0);
                    BuyAgainBLL.addBuyAgainTap(ref AllgdOrderList, Indexpackagedetailed, ref packagedetailed, BuyAgainBeanTmp, BuyAgainShowCls, out temp);

                    gdOrderChildrenClear();
                    var groupedOrders = new Dictionary<string, List<MenuClass>>();
                    for (int iii = 0; iii < AllgdOrderList.Count; ++iii)
                    {
                        // Lines without a packid join the group of the line that triggered
                        // buy-again.
                        if (string.IsNullOrEmpty(AllgdOrderList[iii].packid))
                        {
                            AllgdOrderList[iii].packid = menuc.packid;
                        }

                        // Lines are bucketed by packid so each group's lines sit together when the
                        // list is rebuilt below.
                        if (groupedOrders.Count(s => s.Key == AllgdOrderList[iii].packid) == 0)
                        {
                            var listMenuClass = new List<MenuClass>();
                            listMenuClass.Add(AllgdOrderList[iii]);
                            groupedOrders.Add(AllgdOrderList[iii].packid, listMenuClass);
                        }
                        else
                        {
                            var groupedOrdersTemp = groupedOrders.Where(s => s.Key == AllgdOrderList[iii].packid).First();
                            groupedOrdersTemp.Value.Add(AllgdOrderList[iii]);
                        }
                    }

                    AllgdOrderList.Clear();
                    foreach (var packidmenus in groupedOrders)
                    {
                        foreach (var menus in packidmenus.Value)
                        {
                            AllgdOrderList.Add(menus);
                        }
                    }

                    var PackIdTmp = "0";

                    // groupList is reset to just the default group "0" with price 0 before the
                    // headers are recreated.
                    groupList = new List<GroupModel>();
                    groupList.Add(new GroupModel
                    {
                        packid = "0",
                        Price = 0
                    });

                    foreach (var item in AllgdOrderList)
                    {
                        // Entries with id -10086 are rebuilt as GroupControl header rows. Each one
                        // sets the packid given to the order lines that follow it.
                        if (item.id == -10086)
                        {
                            GroupControl groupControl = GetGroupControl(item.uuid, item.packid);
                            gdOrder.RowDefinitions.Add(new RowDefinition());

                            gdOrder.Children.Add(groupControl);
                            Grid.SetRow(groupControl, gdOrder.RowDefinitions.Count - 1);

                            PackIdTmp = item.packid;
                        }
                        else
                        {
                            // Each line takes the packid of the most recent header, or "0" if no
                            // header has come before it.
                            item.packid = PackIdTmp;
                            gdOrderAddVoid(item, 1);
                        }
                    }
                    // After rebuilding, a detail line left as the edit line hands selection back
                    // to its package line.
                    SelectLastGroupControl();
                    if (orderEdit.MenuCls.packageZfFlag != 0)
                    {
                        setOrderEditisPackage();
                    }
                }
            }
        }

        /// <summary>
        /// Rescales every detail line of the package (packageZfFlag 1) to its standard per-package
        /// count times dnEditCount. For example, 2 per package times 3 packages gives 6. Weighed
        /// details mirror the count into czCount. A null TaoCanDetailBiaoZhunCount throws, which is
        /// logged and leaves the earlier lines updated.
        /// </summary>
        private void ForgdOrderEditPackageDetail(MenuClass menuc, double dnEditCount)//套菜外查看套菜内容菜品
        {
            try
            {
                foreach (var og in gdOrder.Children)
                {
                    if (og.GetType() != typeof(GroupControl))
                    {
                        OrderControl orderControlTmp = og as OrderControl;
                        if (menuc.packagedetailedid == orderControlTmp.MenuCls.packagedetailedid && orderControlTmp.MenuCls.packageZfFlag == 1)
                        {
                            double OrderControlCountTmp = orderControlTmp.MenuCls.count;
                            orderControlTmp.MenuCls.count = orderControlTmp.MenuCls.TaoCanDetailBiaoZhunCount.Value * dnEditCount;
                            if (orderControlTmp.MenuCls.isNoWeighing == 1)
                            {
                                orderControlTmp.MenuCls.czCount = orderControlTmp.MenuCls.count;
                            }
                            // The old count is passed along with the control so the refresh can
                            // compare it with the new count.
                            RefreshorderEdit(orderControlTmp, OrderControlCountTmp);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog("ForgdOrderEditPackageDetail出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
    }
}
