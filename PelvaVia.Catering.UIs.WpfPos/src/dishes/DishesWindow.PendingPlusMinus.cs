/*
 * Handles the minus and plus clicks on a pending row of the order grid gdOrder, meaning a dish not
 * yet sent. Each handler climbs from the clicked TextBlock to its OrderEdit row. When the
 * StartnumOrSumnumControl plugin is loaded, it sets the step, which otherwise stays at 1. The
 * handler then changes the row's count text and its menuclass together. Toppings are rebuilt per
 * tpid group to match the new count, and a package header passes the change on to component rows
 * that share its packagedetailedid. On minus, the free rows tied to a benefit rule are trimmed to
 * what the paid quantity still earns. Exceptions are logged, not rethrown.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.PosInfos;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.WpfControls.DishesCon;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Timer = System.Timers.Timer;

namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    /// <summary>
    /// DishesWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DishesWindow : Window, IPluginHost
    {
        #region 加减菜
        /// <summary>
        /// 减菜
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void orderEditTxtbJian_MouseDown(object sender, RoutedEventArgs e)
        {
            // Marking the routed event handled stops it from bubbling further up the row or grid.
            // The null check lets the handler run with no event argument.
            if (e != null)
            {
                e.Handled = true; //阻断事件，让事件不再传递 
            }
            try
            {
                WriteLog("未下单菜品点减号减至0事件");
                // The code expects a fixed nesting: a TextBlock inside a StackPanel inside a Grid
                // whose parent is the OrderEdit row. Any other layout makes a cast return null,
                // and the resulting exception ends up in the catch below.
                TextBlock tb1 = sender as TextBlock;
                var OrderEditControl = (((tb1.Parent as StackPanel).Parent as Grid)).Parent as OrderEdit;
                var menuclass = OrderEditControl.menuclass;

                // The step by which the count drops. It stays 1 unless the plugin writes a new
                // value back.
                double StartnumOrSumnumClassReduText = 1;

                // If the plugin is loaded, it gets a holder preset to the default step plus the
                // row's dish data, runs with the "reduce" command, and the step is then read back
                // from the holder's count.
                var ToppingTmp = PelvaVia.Catering.Commons.Public.GetPluginByName("StartnumOrSumnumControl");

                if (ToppingTmp != null)
                {
                    StartnumOrSumnumClass StartnumOrSumnum = new StartnumOrSumnumClass();
                    StartnumOrSumnum.count = StartnumOrSumnumClassReduText;

                    ToppingTmp.Register(new object[] { 0, StartnumOrSumnum, menuclass, new Grid() });
                    ToppingTmp.Execute("reduce");

                    StartnumOrSumnumClassReduText = StartnumOrSumnum.count;
                }
                // The window-level field ends up referring to this row's own orderPractices list,
                // not a copy of it.
                DPracticeTmpList = new List<disheprice>();
                DPracticeTmpList = menuclass.orderPractices;

                //订单菜品
                TextBox txtbEcou = tb1.FindName("txtbEcou") as TextBox;
                StackPanel spTopping = OrderEditControl.FindName("spTopping") as StackPanel;

                if (txtbEcou != null)
                {
                    if (menuclass == null) return;
                    // Free-item bookkeeping runs only for rows that are not special-offer rows.
                    if (menuclass.specialOffer == 0)
                    {
                        #region benefit
                        double benefitCount = 0;
                        // Only the first benefit rule for this dish id is used. Without a rule,
                        // free rows are left as they are.
                        BeneFitClass benefitListTmp = setRequestsClass.benefitList.Where(oo => oo.dishesId == menuclass.dishesId).FirstOrDefault();
                        if (benefitListTmp != null)
                        {
                            double XsBenefitCount = 0;
                            double TsBenefitCount = 0;
                            double czBenefitCount = 0;

                            // Paid quantity of this dish already sent from this table. It counts
                            // rows that are not free, carry no discount (discount 100, no discount
                            // flag), are not special-offer or meal-mark rows, and pass the package
                            // and spell-food check.
                            var XsOrderEdittmps = setRequestsClass.tableInfoList[0].orderDishesList.Where(ooo => ooo.dishesid == menuclass.dishesId && ooo.freeflag == 0 && ooo.discountflag == 0 &&
                            ooo.discount == 100 && ooo.specialOffer == 0 &&
                            ooo.ismealmark == 0 &&
                            WindowCommon.GetCheckEqualSignZeroStringValueVoid(ooo.packageitemid, ooo.spellfooddetailedid) &&
                            ooo.sourcetableno == deskClass.strTableNo).ToList();

                            // Free rows of the rule's benefit dish already sent from this table
                            // because of this dish.
                            var TsOrderEdittmps = setRequestsClass.tableInfoList[0].orderDishesList.Where(oooo => oooo.dishesid == benefitListTmp.benefitdishesid && oooo.byDishesId == menuclass.dishesId &&
                            oooo.freeflag == 1 && oooo.discountflag == 0 &&
                            oooo.discount == 100 && oooo.specialOffer == 0 &&
                            oooo.ismealmark == 0 &&
                            WindowCommon.GetCheckEqualSignZeroStringValueVoid(oooo.packageitemid, oooo.spellfooddetailedid) &&
                            oooo.sourcetableno == deskClass.strTableNo).ToList();
                            if (XsOrderEdittmps != null)
                            {
                                foreach (var dItem in XsOrderEdittmps)
                                {
                                    XsBenefitCount = XsBenefitCount + dItem.count;
                                }
                            }
                            if (TsOrderEdittmps != null)
                            {
                                foreach (var dItem in TsOrderEdittmps)
                                {
                                    TsBenefitCount = TsBenefitCount + dItem.count;
                                }
                            }
                            // Adds the paid quantity still pending in the grid, filtered on the
                            // row's own flags, including packageZfFlag and mealmarkflag.
                            for (int i11 = 0; i11 < gdOrder.Children.Count; i11++)
                            {
                                var czoec = ((gdOrder.Children[i11]) as OrderEdit);

                                if (czoec.menuclass.dishesId == menuclass.dishesId && czoec.menuclass.freeflag == 0 && czoec.menuclass.specialOffer == 0 && WindowCommon.GetCheckEqualSignZeroStringValueVoid(czoec.menuclass.packageitemid, czoec.menuclass.spellfooddetailedid) && czoec.menuclass.packageZfFlag == 0 && czoec.menuclass.mealmarkflag == 0)
                                {
                                    czBenefitCount = czBenefitCount + czoec.menuclass.count;
                                }
                            }
                            // Paid quantity left after this step, less what the already-sent free
                            // rows have used up. For example, a rule count of 2, nothing sent, 5
                            // pending and a step of 1 gives 5 + 0 - 0 - 1 = 4.
                            benefitCount = XsBenefitCount + czBenefitCount - TsBenefitCount * benefitListTmp.count - StartnumOrSumnumClassReduText;

                            // If enough paid quantity remains to earn at least one free item, the
                            // pending free rows are trimmed to the number earned. Otherwise the
                            // last pending free row is dropped.
                            if (benefitCount >= benefitListTmp.count)
                            {
                                czBenefitCount = 0;
                                // Number of free items earned. With the example above, floor(4 /
                                // 2) = 2. Since benefitCount is at least the rule count on this
                                // branch, the result is at least 1.
                                var TsCount = Math.Floor(benefitCount / benefitListTmp.count);
                                if (TsCount >= 1)
                                {
                                    // czBenefitCount is reused here to total the pending free rows
                                    // given by this dish within the row's parent grid.
                                    var DCoder = OrderEditControl.Parent as Grid;
                                    var DCodeRChildren = DCoder.Children;
                                    for (int i10 = 0; i10 < DCodeRChildren.Count; i10++)
                                    {
                                        var czoec = (DCodeRChildren[i10]) as OrderEdit;
                                        if (czoec.menuclass.freeflag == 1 && czoec.menuclass.byDishesId == menuclass.dishesId)
                                        {
                                            czBenefitCount = czBenefitCount + czoec.menuclass.count;
                                        }
                                    }
                                    // The excess free quantity to take off. For example, 3 pending
                                    // free items against 2 earned leaves 1 to remove.
                                    czBenefitCount = czBenefitCount - TsCount;
                                    for (int i11 = 0; i11 < DCodeRChildren.Count; i11++)
                                    {
                                        var czoec = (DCodeRChildren[i11]) as OrderEdit;
                                        // Only the first pending free row found is changed. It is
                                        // removed if its count equals the excess, and otherwise
                                        // its count is lowered by the excess. With 4 pending paid
                                        // and 2 free, a step of 1 earns floor(3 / 2) = 1, so a
                                        // free row at 2 drops to 1.
                                        if (czoec.menuclass.freeflag == 1 && czoec.menuclass.byDishesId == menuclass.dishesId && czoec.menuclass.count == czBenefitCount)
                                        {
                                            gdOrder.Children.Remove(czoec);
                                            break;
                                        }
                                        else if (czoec.menuclass.freeflag == 1 && czoec.menuclass.byDishesId == menuclass.dishesId && czoec.menuclass.count != czBenefitCount)
                                        {
                                            var TXTCount = (czoec.FindName("txtbEcou")) as TextBox;
                                            czoec.menuclass.count = czoec.menuclass.count - czBenefitCount;

                                            // The old count, still in the text box, is passed
                                            // along with the new count already stored in
                                            // menuclass. This lets the toppings be rescaled from
                                            // one to the other before the text changes.
                                            MzToppingSet(czoec, double.Parse(TXTCount.Text));
                                            TXTCount.Text = czoec.menuclass.count.ToString();
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {

                                var DCoder = OrderEditControl.Parent as Grid;
                                var DCodeRChildren = DCoder.Children;
                                // The loop walks backwards, so the last free row given by this
                                // dish is the one removed.
                                for (int i10 = DCodeRChildren.Count; i10 > 0; i10--)
                                {
                                    var czoec = (DCodeRChildren[i10 - 1]) as OrderEdit;
                                    if (czoec.menuclass.freeflag == 1 && czoec.menuclass.byDishesId == menuclass.dishesId)
                                    {
                                        gdOrder.Children.Remove(czoec);
                                        break;
                                    }
                                }
                            }
                        }
                        #endregion
                    }
                    // If the step would take the count below 1, the row is removed rather than
                    // reduced. For example, a count of 1 with a step of 1 gives 0, and a count of
                    // 1.5 gives 0.5; both remove the row.
                    if (double.Parse(txtbEcou.Text) - StartnumOrSumnumClassReduText < 1)
                    {
                        // A package header removes every row with the same packagedetailedid along
                        // with itself. The loop runs backwards so that removals do not shift the
                        // rows still to be checked.
                        if (menuclass.packageFlag == 1)
                        {
                            var orderEditChildren = gdOrder.Children;
                            for (int i = orderEditChildren.Count; i > 0; i--)
                            {
                                var oec = (orderEditChildren[i - 1]) as OrderEdit;
                                if (oec != null && oec.menuclass.packagedetailedid == menuclass.packagedetailedid)
                                {
                                    gdOrder.Children.Remove(oec);
                                }
                            }
                        }
                        else
                        {
                            gdOrder.Children.Remove(OrderEditControl);
                        }
                    }
                    else
                    {
                        // A package that keeps only its main dish is never reduced in part. The
                        // whole group is removed and totals are refreshed. The early return also
                        // skips the saved-bill check below.
                        if (menuclass.packageFlag == 1 && menuclass.dishesPackageOnlyZhuCaiBool)
                        {
                            var orderEditChildren = gdOrder.Children;
                            for (int i = orderEditChildren.Count; i > 0; i--)
                            {
                                var oec = (orderEditChildren[i - 1]) as OrderEdit;
                                if (oec != null && oec.menuclass.packagedetailedid == menuclass.packagedetailedid)
                                {
                                    gdOrder.Children.Remove(oec);
                                }
                            }
                            gdOrderCount();
                            return;
                        }
                        #region 删除容器中最后一个绑定代码
                        // Working copy of the toppings. Items are removed from the copy while the
                        // original list is enumerated, since changing a List inside its own
                        // foreach throws.
                        List<Toppings> ToppingSListTmp = new List<Toppings>();
                        for (int i = 0; i < menuclass.toppingsList.Count; i++)
                        {
                            ToppingSListTmp.Add(menuclass.toppingsList[i]);
                        }
                        spTopping.Children.Clear();
                        int toppingCount1 = 0;
                        foreach (var ToppingsTmp in menuclass.toppingsList)
                        {
                            // Toppings are grouped by tpid. A control is built only when the tpid
                            // differs from the last one seen, so each group must sit together in
                            // the list.
                            if (ToppingsTmp.tpid != toppingCount1)
                            {
                                int toppingCount = menuclass.toppingsList.Where(t => t.tpid == ToppingsTmp.tpid).ToList().Count;
                                // The toppings per unit times the step, rounded down, are the ones
                                // to drop; the count may be fractional. For example, 6 of one
                                // topping at a count of 3 and a step of 1 means 2 are removed and 4
                                // are shown.
                                int XSToppingCount = (int)(toppingCount / double.Parse(txtbEcou.Text) * StartnumOrSumnumClassReduText);
                                toppingCount = toppingCount - XSToppingCount;
                                var toppingControl = new ToppingDetailControl(0, ToppingsTmp, menuclass, toppingCount);
                                spTopping.Children.Add(toppingControl);

                                for (int i = 0; i < XSToppingCount; i++)
                                {
                                    // Each List.Remove call takes out the first element equal to
                                    // this topping.
                                    ToppingSListTmp.Remove(ToppingsTmp);
                                }
                                toppingCount1 = ToppingsTmp.tpid;
                            }
                        }

                        // The trimmed copy replaces the row's list, then it is re-sorted by order
                        // and then by tpno.
                        menuclass.toppingsList = ToppingSListTmp;
                        menuclass.toppingsList = menuclass.toppingsList.OrderBy(t => t.order).ThenBy(t => t.tpno).ToList();

                        // Only a package header whose components are kept as separate rows passes
                        // its step on to those rows.
                        if (menuclass.packageFlag == 1 && !menuclass.dishesPackageOnlyZhuCaiBool)
                        {
                            #region 删除容器中最后一个绑定代码
                            if (menuclass.packageFlag == 1)
                            {
                                for (int i = 0; i < gdOrder.Children.Count; i++)
                                {
                                    var packageEditt = (gdOrder.Children[i]) as OrderEdit;
                                    if (menuclass.packagedetailedid == packageEditt.menuclass.packagedetailedid)
                                    {
                                        TextBox txtbjiazhen = packageEditt.FindName("txtbEcou") as TextBox;
                                        StackPanel spToppingzhen = packageEditt.FindName("spTopping") as StackPanel;
                                        // The header also matches packagedetailedid. The
                                        // packageFlag != 1 test keeps it out, so only component
                                        // rows are rescaled here.
                                        if (txtbjiazhen != null && packageEditt.menuclass.packageFlag != 1)
                                        {
                                            List<Toppings> ToppingSListzhenTmp = new List<Toppings>();
                                            for (int i1 = 0; i1 < packageEditt.menuclass.toppingsList.Count; i1++)
                                            {
                                                ToppingSListzhenTmp.Add(packageEditt.menuclass.toppingsList[i1]);
                                            }
                                            spToppingzhen.Children.Clear();
                                            int toppingCount1zhen = 0;
                                            foreach (var ToppingsTmp in packageEditt.menuclass.toppingsList)
                                            {
                                                if (ToppingsTmp.tpid != toppingCount1zhen)
                                                {
                                                    double toppingCountzhen = packageEditt.menuclass.toppingsList.Where(t => t.tpid == ToppingsTmp.tpid).ToList().Count;
                                                    // The share is kept unrounded, unlike the rounded-down
                                                    // share used for plain rows. The per-unit share times
                                                    // the step can be fractional, and the removal loop
                                                    // runs up to its ceiling.
                                                    double XS1ToppingCount = toppingCountzhen / double.Parse(txtbjiazhen.Text) * StartnumOrSumnumClassReduText;
                                                    // The displayed count keeps its fraction. For
                                                    // example, 3 toppings on a component at 2 with a
                                                    // step of 1 show 3 - 1.5 = 1.5.
                                                    toppingCountzhen = toppingCountzhen - XS1ToppingCount;
                                                    var azhen = new ToppingDetailControl(0, ToppingsTmp, packageEditt.menuclass, toppingCountzhen);
                                                    spToppingzhen.Children.Add(azhen);

                                                    for (int i2 = 0; i2 < XS1ToppingCount; i2++)
                                                    {
                                                        ToppingSListzhenTmp.Remove(ToppingsTmp);
                                                    }
                                                    toppingCount1zhen = ToppingsTmp.tpid;
                                                }
                                            }

                                            packageEditt.menuclass.toppingsList = ToppingSListzhenTmp;
                                            packageEditt.menuclass.toppingsList = packageEditt.menuclass.toppingsList.OrderBy(t => t.order).ThenBy(t => t.tpno).ToList();

                                            // The component shrinks by one package's share per step,
                                            // taken from the header count before that count changes.
                                            // For example, a component at 4 with the package at 2 and
                                            // a step of 1 becomes 4 - 4/2*1 = 2. A header count of
                                            // zero here would give NaN or Infinity.
                                            txtbjiazhen.Text = (double.Parse(txtbjiazhen.Text) - double.Parse(txtbjiazhen.Text) / menuclass.count * StartnumOrSumnumClassReduText).ToString();
                                            packageEditt.menuclass.count = double.Parse(txtbjiazhen.Text);
                                            // For rows with isNoWeighing set to 1, czCount is kept
                                            // equal to count.
                                            if (packageEditt.menuclass.isNoWeighing == 1)
                                            {
                                                packageEditt.menuclass.czCount = packageEditt.menuclass.count;
                                            }
                                        }
                                    }
                                }
                            }
                            #endregion

                        }
                        #endregion
                        // The clicked row's own count drops last, because the component rows above
                        // divide by its old count. menuclass.count is parsed back from the text so
                        // that both hold the same value.
                        txtbEcou.Text = (double.Parse(txtbEcou.Text) - StartnumOrSumnumClassReduText).ToString();
                        menuclass.count = double.Parse(txtbEcou.Text);
                    }
                    gdOrderCount();
                }
                // Once no pending row remains, the bill's entry in saveDish is dropped. The key is
                // the bill number of the first table.
                orderNo = setRequestsClass.tableInfoList[0].billno;
                if (getFormReturnsCls.saveDish.Count > 0 && gdOrder.Children.Count == 0 && getFormReturnsCls.saveDish.ContainsKey(orderNo))
                {
                    getFormReturnsCls.saveDish.Remove(orderNo);
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged. Any changes made before the failure stay on screen.
                WriteLog("orderEditTxtbJian_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Rebuilds a row's toppings after its count has changed. ToppingBLL.setListToppings gets
        /// the old count and the row's current count. An empty list skips that call, but the panel
        /// is still cleared and comes out empty.
        /// </summary>
        private static void MzToppingSet(OrderEdit MZOrderEdit, double DishCount)
        {
            if (MZOrderEdit.menuclass.toppingsList.Count > 0)
            {
                MZOrderEdit.menuclass.toppingsList = PelvaVia.Catering.Commons.ToppingBLL.setListToppings(MZOrderEdit.menuclass.toppingsList, DishCount, MZOrderEdit.menuclass.count);//设置做法应用组
            }
            var spToppingTopping = MZOrderEdit.FindName("spTopping") as StackPanel;
            spToppingTopping.Children.Clear();
            int toppingToppingCount = 0;
            foreach (var ToppingsTmp in MZOrderEdit.menuclass.toppingsList)
            {
                // One control per tpid run, showing how many toppings in the list share that tpid.
                if (ToppingsTmp.tpid != toppingToppingCount)
                {
                    int toppingCount = MZOrderEdit.menuclass.toppingsList.Where(t => t.tpid == ToppingsTmp.tpid).ToList().Count;
                    var toppingControl = new ToppingDetailControl(0, ToppingsTmp, MZOrderEdit.menuclass, toppingCount);
                    spToppingTopping.Children.Add(toppingControl);
                    toppingToppingCount = ToppingsTmp.tpid;
                }
            }
        }
        /// <summary>
        /// 加菜
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void orderEditTxtbJia_MouseDown(object sender, RoutedEventArgs e)
        {
            // As in the minus handler, the click does not bubble past this row.
            if (e != null)
            {
                e.Handled = true; //阻断事件，让事件不再传递 
            }
            try
            {
                WriteLog("未下单菜品点加号事件");
                // Sent and pending quantities counted against the special-offer limit. They stay 0
                // unless specialOffer is 1, and are passed by reference to orderEditCountTxtbJia.
                double XsBenefitCount = 0;
                double czBenefitCount = 0;
                // The window-level check flag is set on every plus click, before any early return.
                check = true;
                dishesApiClass.ClsdishesEditorremark();

                TextBlock tb1 = sender as TextBlock;

                var OrderEditControl = (((tb1.Parent as StackPanel).Parent as Grid)).Parent as OrderEdit;

                var menuclass = OrderEditControl.menuclass;

                // The same step lookup as the minus handler, using the "plus" command.
                double StartnumOrSumnumClassaddText = 1;

                var ToppingTmp = PelvaVia.Catering.Commons.Public.GetPluginByName("StartnumOrSumnumControl");

                if (ToppingTmp != null)
                {
                    StartnumOrSumnumClass StartnumOrSumnum = new StartnumOrSumnumClass();
                    StartnumOrSumnum.count = StartnumOrSumnumClassaddText;

                    ToppingTmp.Register(new object[] { 0, StartnumOrSumnum, menuclass, new Grid() });
                    ToppingTmp.Execute("plus");

                    StartnumOrSumnumClassaddText = StartnumOrSumnum.count;
                }

                DPracticeTmpList = new List<disheprice>();
                DPracticeTmpList = menuclass.orderPractices;
                //订单菜品
                TextBox txtbEcou = tb1.FindName("txtbEcou") as TextBox;
                StackPanel spTopping = OrderEditControl.FindName("spTopping") as StackPanel;

                if (txtbEcou != null)
                {
                    if (menuclass == null) return;
                    // A count still being edited goes through the lost-focus handler first, before
                    // the step is added to it.
                    if (txtbEcou.IsFocused)
                    {
                        OrderEdit_TextLostFocus(txtbEcou, null);
                    }
                    if (menuclass.specialOffer == 1)
                    {
                        #region 计算加菜自己所有的数量
                        czBenefitCount = 0;
                        // Pending rows count toward the offer only if they match on dish number,
                        // dnId, package, price, free flag, giver dish and meal mark.
                        for (int i = 0; i < gdOrder.Children.Count; i++)
                        {
                            var XSoec1 = (gdOrder.Children[i]) as OrderEdit;
                            if (XSoec1.menuclass.dishesNo == menuclass.dishesNo && XSoec1.menuclass.dnId == menuclass.dnId &&
                                XSoec1.menuclass.packagedetailedid == menuclass.packagedetailedid && XSoec1.menuclass.pricea == menuclass.pricea &&
                                XSoec1.menuclass.freeflag == menuclass.freeflag && XSoec1.menuclass.byDishesId == menuclass.byDishesId &&
                                XSoec1.menuclass.specialOffer == 1 && XSoec1.menuclass.mealmarkflag == menuclass.mealmarkflag)
                            {
                                czBenefitCount = czBenefitCount + XSoec1.menuclass.count;
                            }
                        }
                        #endregion

                        #region 计算特殊优惠已经下单的菜品数量
                        // Special-offer quantity already sent from this table for the same dish
                        // and dnid.
                        var XsOrderEdittmps = setRequestsClass.tableInfoList[0].orderDishesList.Where(odl => odl.dishesid == menuclass.dishesId && odl.discountflag == 0 &&
                                odl.discount == 100 && odl.specialOffer == 1 && odl.dnid == menuclass.dnId &&
                                odl.ismealmark == 0 &&
                                WindowCommon.GetCheckEqualSignZeroStringValueVoid(odl.packageitemid, odl.spellfooddetailedid) &&
                                odl.sourcetableno == deskClass.strTableNo).ToList();

                        if (XsOrderEdittmps != null)
                        {
                            foreach (var dItem in XsOrderEdittmps)
                            {
                                XsBenefitCount = XsBenefitCount + dItem.count;
                            }
                        }
                        #endregion

                    }
                    // A package that keeps only its main dish cannot be raised here. The click
                    // changes nothing and totals are not refreshed.
                    if (menuclass.packageFlag == 1 && menuclass.dishesPackageOnlyZhuCaiBool)
                    {
                        return;
                    }
                    // Meal-mark checking applies only when choosedishesflag is 1 or 2. If the
                    // meal-combo rule rejects the new quantity, a toast explains why and the
                    // handler returns before any topping, package component or count is changed.
                    if (menuclass.specialOffer == 0 && (PelvaVia.Catering.Commons.Public.choosedishesflag == 1 || PelvaVia.Catering.Commons.Public.choosedishesflag == 2)
                        && menuclass.mealmarkflag == 1 && menuclass.mkGroups != null)
                    {
                        var returnStr = "";
                        if (!DishesMethodClass.checkMealmarkDetail(getGdOrderChildren(), menuclass, StartnumOrSumnumClassaddText, out returnStr))
                        {
                            PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(grdDishes, returnStr).show();
                            return;
                        }
                    }
                    #region 加菜代码
                    // Each component row of this package header, found by packagedetailedid and
                    // not itself a header, gets one unit's share of toppings added and its count
                    // scaled to the header's new count.
                    if (menuclass.packageFlag == 1 && !menuclass.dishesPackageOnlyZhuCaiBool)
                    {
                        #region 加菜代码
                        if (menuclass.packageFlag == 1)
                        {
                            for (int i = 0; i < gdOrder.Children.Count; i++)
                            {
                                var packageEdit = (gdOrder.Children[i]) as OrderEdit;
                                if (menuclass.packagedetailedid == packageEdit.menuclass.packagedetailedid)
                                {
                                    TextBox txtbjia = packageEdit.FindName("txtbEcou") as TextBox;
                                    StackPanel spToppingjia = packageEdit.FindName("spTopping") as StackPanel;
                                    if (txtbjia != null && packageEdit.menuclass.packageFlag != 1)
                                    {
                                        spToppingjia.Children.Clear();
                                        int toppingCount1jia = 0;
                                        int toppingCount2jia = 0;
                                        List<Toppings> packagedetailtlistTmpjia = new List<Toppings>();
                                        for (int i1 = 0; i1 < packageEdit.menuclass.toppingsList.Count; i1++)
                                        {
                                            packagedetailtlistTmpjia.Add(packageEdit.menuclass.toppingsList[i1]);
                                        }
                                        foreach (var ToppingsTmp in packageEdit.menuclass.toppingsList)
                                        {
                                            if (ToppingsTmp.tpid != toppingCount1jia)
                                            {
                                                double toppingCountjia = packageEdit.menuclass.toppingsList.Where(t => t.tpid == ToppingsTmp.tpid).ToList().Count;
                                                // The displayed topping count grows by one unit's
                                                // share. For example, 4 toppings on a component at 2
                                                // show 4 + 4 / 2 = 6.
                                                toppingCountjia = toppingCountjia + toppingCountjia / double.Parse(txtbjia.Text);
                                                var ajia = new ToppingDetailControl(0, ToppingsTmp, packageEdit.menuclass, toppingCountjia);
                                                spToppingjia.Children.Add(ajia);
                                                toppingCount1jia = ToppingsTmp.tpid;
                                            }
                                        }
                                        // Copies are appended for each tpid group. If the per-unit
                                        // share is above 1, the loop adds the share rounded up;
                                        // otherwise it adds one copy. For example, 6 toppings at
                                        // count 3 add 2, and 1 topping at count 2 adds 1.
                                        for (int packagedetailtli = 0; packagedetailtli < packagedetailtlistTmpjia.Count; packagedetailtli++)
                                        {
                                            if (packagedetailtlistTmpjia[packagedetailtli].tpid != toppingCount2jia)
                                            {
                                                double toppingCountjia = packagedetailtlistTmpjia.Where(t => t.tpid == packagedetailtlistTmpjia[packagedetailtli].tpid).ToList().Count / double.Parse(txtbjia.Text);
                                                if (toppingCountjia > 1)
                                                {
                                                    for (int tc = 0; tc < toppingCountjia; tc++)
                                                    {
                                                        packageEdit.menuclass.toppingsList.Add(packagedetailtlistTmpjia[packagedetailtli]);
                                                    }
                                                }
                                                else
                                                {
                                                    packageEdit.menuclass.toppingsList.Add(packagedetailtlistTmpjia[packagedetailtli]);
                                                }
                                                toppingCount2jia = packagedetailtlistTmpjia[packagedetailtli].tpid;
                                            }
                                        }

                                        // The appended copies end up after the originals, so the
                                        // list is re-sorted by order and then by tpno.
                                        packageEdit.menuclass.toppingsList = packageEdit.menuclass.toppingsList.OrderBy(t => t.order).ThenBy(t => t.tpno).ToList();


                                        // The component keeps its ratio to the header, computed
                                        // before the header's count changes. For example, a
                                        // component at 4 with the header at 2 and a step of 1
                                        // becomes 4 / 2 * 3 = 6. A header count of zero gives NaN
                                        // or Infinity.
                                        txtbjia.Text = (double.Parse(txtbjia.Text) / menuclass.count * (menuclass.count + (StartnumOrSumnumClassaddText))).ToString();
                                        packageEdit.menuclass.count = double.Parse(txtbjia.Text);
                                        if (packageEdit.menuclass.isNoWeighing == 1)
                                        {
                                            packageEdit.menuclass.czCount = packageEdit.menuclass.count;
                                        }
                                    }
                                }
                            }
                        }
                        #endregion

                    }
                    #endregion

                    // Rows that are not special-offer rows first go through SetspToppings with the
                    // step. Their count is then raised according to choosedishesflag.
                    if (menuclass.specialOffer == 0)
                    {
                        #region 加菜代码
                        //设置做法应用组
                        SetspToppings(menuclass, txtbEcou, spTopping, StartnumOrSumnumClassaddText);
                        // Meal-mark rows, already checked above, are raised here only when
                        // choosedishesflag is 1 or 2. Any value other than 0, 1 or 2 leaves the
                        // quantity unchanged.
                        switch (PelvaVia.Catering.Commons.Public.choosedishesflag)
                        {
                            case 1:
                            case 2:
                                // Under flags 1 and 2, meal-mark rows take the step directly.
                                // Every other row goes through orderEditCountTxtbJia together with
                                // the benefit counters.
                                if (menuclass.mealmarkflag == 1)
                                {
                                    txtbEcou.Text = (double.Parse(txtbEcou.Text) + StartnumOrSumnumClassaddText).ToString();
                                    menuclass.count = menuclass.count + StartnumOrSumnumClassaddText;
                                    break;
                                }
                                else
                                {
                                    orderEditCountTxtbJia(ref XsBenefitCount, ref czBenefitCount, OrderEditControl, menuclass, txtbEcou, StartnumOrSumnumClassaddText);
                                }
                                break;

                            case 0:
                                orderEditCountTxtbJia(ref XsBenefitCount, ref czBenefitCount, OrderEditControl, menuclass, txtbEcou, StartnumOrSumnumClassaddText);
                                break;
                        }
                        #endregion
                    }
                    else
                    {
                        // Special-offer rows are raised here only if sent plus pending plus the
                        // step stays within limitnum. For example, limitnum 3 with 1 sent, 2
                        // pending and a step of 1 gives 4, so specialofferAdd handles the step
                        // instead.
                        if (XsBenefitCount + czBenefitCount + StartnumOrSumnumClassaddText <= menuclass.limitnum)
                        {
                            //设置做法应用组
                            SetspToppings(menuclass, txtbEcou, spTopping, StartnumOrSumnumClassaddText);
                            txtbEcou.Text = (double.Parse(txtbEcou.Text) + StartnumOrSumnumClassaddText).ToString();
                            menuclass.count = menuclass.count + StartnumOrSumnumClassaddText;
                        }
                        else
                        {
                            specialofferAdd(menuclass, StartnumOrSumnumClassaddText);
                        }
                    }

                    // Reached on every path that got past the early returns, whichever way the
                    // count was raised.
                    gdOrderCount();
                }
            }
            catch (Exception ex)
            {
                // As with minus, errors are only logged, and partial changes stay on screen.
                WriteLog("orderEditTxtbJia_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        #endregion
    }
}
