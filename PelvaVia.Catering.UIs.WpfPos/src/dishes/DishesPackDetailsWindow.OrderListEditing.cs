/*
 * Edits the list of dishes picked for a package in the package details window. grdOrderAdd either
 * adds the new count to a matching row in gdOrder or adds a new PackageOrderControl. It wires
 * plus, minus and count-box events only on rows whose packageZfFlag is 2. Clicking a row opens
 * gdorderEdit, the topping groups window, the practice window or the package remarks window,
 * chosen by the row's flags and its configured toppings and practices. Dialog results come back
 * through shared window fields (toppingsChoiceList, remaksChoiceList, DengJiaoFlag,
 * remarkTemporary, dishesEditorFromcls), which setToppingAndRemark applies to the row's MenuClass
 * before the row is redrawn. Every count change is checked by CheckPackageOrderControlRulebool,
 * and addPrice is recomputed from doubleAddPrice afterwards.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.WpfControls.PackageDishes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    /// DishesPackDetailsWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DishesPackDetailsWindow : Window
    {
        #region 方法函数

        #region 弹出菜品规格加料备注

        /// <summary>
        /// 弹出菜品规格加料备注
        /// </summary>
        /// <param name="EditFlag">判断是加菜还是修改菜:0，加菜；1，修改菜</param>
        private bool OpentopPingGroupsWindowVoid(int winfrom, MenuClass MenuClassTmp, int EditFlag, double DishesCounti, int isChoice=1)
        {
            // Opens the topping groups dialog for one order line and returns its dialog result; on
            // success the handler below overwrites the shared topping, remark and DengJiaoFlag
            // fields, which the caller then applies with setToppingAndRemark. EditFlag 0 means
            // adding, 1 means editing; isChoice 1 lets the line's current practices show as
            // already chosen.
            CloseKeyboards();
            // The dialog is given a one-element unit list built from the line's own unit and price
            // fields, so only the line's current unit is offered.
            var _selfListDis = new List<MenuDishesPrice>();
            _selfListDis.Add(new MenuDishesPrice()
            {
                dnid = MenuClassTmp.dnId,
                dnname = MenuClassTmp.dnname,
                cookcommission = MenuClassTmp.chefPrice,
                ordercommission = MenuClassTmp.orderPrice,
                deliverycommission = MenuClassTmp.deliveryPrice,
                radecost = MenuClassTmp.ratedcost,
                packing = MenuClassTmp.packing,
                specialOffer = MenuClassTmp.specialOffer,
                limitnum = MenuClassTmp.limitnum,
                memberprice = MenuClassTmp.memberprice,
                pricea = MenuClassTmp.pricea,
                price = MenuClassTmp.price
            });

            // Practices come from the first package detail whose dishesid matches; rpdid is not
            // part of this match.
            List<disheprice> getSelfPractice = PackDetailList.Where(s => s.dishesid == MenuClassTmp.dishesId).FirstOrDefault().dishesPractices;
            List<disheprice> TmpgetSelfPractice = new List<disheprice>();
            foreach (var item in getSelfPractice)
            {
                // The isChoice marks below are set on the objects returned by Clone(), and the
                // dialog receives those, not the entries of PackDetailList.
                disheprice PracticeTmp = (item.Clone() as disheprice);
                foreach (var itemd in MenuClassTmp.orderPractices)
                {
                    // A practice is marked chosen only when isChoice is 1, the line has
                    // IsChoiceDishesPractice 1 and the line's orderPractices holds the same
                    // practiceid. For example, with practices 3 and 7 offered and the line holding
                    // practice 7, only 7 gets isChoice 1; with isChoice 0 nothing is marked.
                    if (isChoice==1)
                    {
                        if (PracticeTmp.practiceid == itemd.practiceid && MenuClassTmp.IsChoiceDishesPractice == 1)
                        {
                            PracticeTmp.isChoice = 1;
                        }
                    }
                }
                TmpgetSelfPractice.Add(PracticeTmp);
            }
            // The remark list drops entries with dnid 9999 whenever gdOrderFlag is not 0; winfrom,
            // dishSecendList and the line itself are passed through to the dialog.
            TopPingGroupsWindow TopPingGroupsWindow = new TopPingGroupsWindow(
                                            new List<Toppings>(),
                                            DishesMethodClass.getToppingList(MenuClassTmp.tpids),
                                            gdOrderFlag == 0 ?
                                             dishesApiClass.RemarkList() :
                                             dishesApiClass.RemarkList().Where(o => o.dnid != 9999).ToList(),
                                             dishesApiClass.RemarkTypeList(),
                                            BasicsStaticInformationClass.getpracticeCategoryCls,
                                            gdOrderFlag,
                                            winfrom,
                                            dishSecendList,
                                            _selfListDis, TmpgetSelfPractice, MenuClassTmp.rcId, MenuClassTmp.dishesname,MenuClassTmp,true)
            {
                Owner = this,
                ShowInTaskbar = false,
                Background = { Opacity = 0.7 },
            };
            // Runs only when the dialog confirms. The choices are stored in window fields, not on
            // MenuClassTmp, apart from the practices.
            TopPingGroupsWindow.OnSuccessed += (List<MenuDishesPrice> unitList, List<disheprice> practiceList, List<Toppings> toppingsList, List<Remarks> remaksList, string remarkStrTmp, int dengJiaoTmpFlag) =>
            {
                toppingsChoiceList = new List<Toppings>();
                // Topping quantities are scaled by setListToppings: when adding (EditFlag 0) the
                // first factor is 1, when editing it is the line count. For a line of 3 being
                // edited the call is setListToppings(list, 3, 3); when adding it is (list, 1, 3).
                toppingsChoiceList = DishesMethodClass.setToppingListTmp(ToppingBLL.setListToppings(toppingsList, EditFlag == 0 ? 1 : DishesCounti,DishesCounti));

                // Applies the line's free flag or discount to the chosen toppings before they are
                // kept.
                ToppingClass.setEditToppingFreeflagOrDiscountVoid(MenuClassTmp, toppingsChoiceList);
                remaksChoiceList = remaksList;
                DengJiaoFlag = dengJiaoTmpFlag;
                remarkTemporary = remarkStrTmp;
                // An empty practice list from the dialog leaves the line's existing orderPractices
                // untouched.
                if (practiceList.Count > 0)
                {
                    MenuClassTmp.orderPractices = practiceList;
                }
            };
            // Callers treat false as a cancel and skip applying any toppings or remarks.
            return TopPingGroupsWindow.ShowDialog().Value;
        }

        #endregion

        /// <summary>
        /// Clears the shared selection fields so a dialog opened next starts with no toppings,
        /// remarks or DengJiaoFlag carried over from a previous line.
        /// </summary>
        void NewToppingGroup()
        {
            toppingsChoiceList = new List<Toppings>();
            remaksChoiceList = new List<Remarks>();
            DengJiaoFlag = 0;
            remarkTemporary = "";
        }
        #region 计算该菜品已经加入的最多份数

        /// <summary>
        /// Sums the counts of rows in gdOrder whose packageZfFlag is 2 and whose rpdid equals
        /// rpdidTmp. For example, two such rows with rpdid 5 and counts 1 and 2 give 3; rows with
        /// another packageZfFlag are ignored.
        /// </summary>
        private double rpdMaxCountSum(int rpdidTmp)
        {
            double count = 0;
            // Each child of gdOrder is cast to PackageOrderControl, so the panel is expected to
            // hold only such rows.
            for (int i = 0; i < gdOrder.Children.Count; i++)
            {
                PackageOrderControl PackageOrderCtlTmp = gdOrder.Children[i] as PackageOrderControl;
                if ((PackageOrderCtlTmp.menuclass.packageZfFlag == 2 && PackageOrderCtlTmp.menuclass.rpdid == rpdidTmp) || (PackageOrderCtlTmp.menuclass.packageZfFlag == 2 && PackageOrderCtlTmp.menuclass.rpdid == rpdidTmp))
                {
                    count += PackageOrderCtlTmp.menuclass.count;
                }
            }
            return count;
        }

        /// <summary>
        /// Sums the counts of all rows for the same dish, unit and rpdid. Practices, toppings and
        /// remarks are not compared, so rows that differ only in those are counted together.
        /// </summary>
        private double PackageOrdeMaxCountSum(MenuClass MenuClsTmp)
        {
            double count = 0;
            for (int i = 0; i < gdOrder.Children.Count; i++)
            {
                PackageOrderControl PackageOrderCtlTmp = gdOrder.Children[i] as PackageOrderControl;
                if (MenuClsTmp.dishesNo == PackageOrderCtlTmp.menuclass.dishesNo && PackageOrderCtlTmp.menuclass.dnId == MenuClsTmp.dnId && PackageOrderCtlTmp.menuclass.rpdid == MenuClsTmp.rpdid)
                {
                    count += PackageOrderCtlTmp.menuclass.count;
                }
            }
            return count;
        }
        #endregion

        #region 菜品加入gdorder
        /// <summary>
        /// 菜品加入gdorder
        /// </summary>
        private void grdOrderAdd(MenuClass diShesControlCls, double DishesCounti, getDishesPackReturnsClass getDishesPackReturnsClsTmp)
        {
            // Any exception is logged at the end and not rethrown, so a failure part way can leave
            // the line's fields set without a row being added.
            try
            {
                // With isAddType 0 the new line is treated as having its practice already chosen;
                // with isAddType 1 the existing flag is kept.
                if(isAddType==0)
                {
                    diShesControlCls.IsChoiceDishesPractice = 1;
                }
                // A discount of 100 is set on every line added here, whatever value the caller
                // passed.
                diShesControlCls.discount = 100;
                // A null topping list becomes an empty list, so the CheckEntityToppings comparison
                // and later topping handling always receive a list.
                if (diShesControlCls.toppingsList == null)
                {
                    diShesControlCls.toppingsList = new List<Toppings>();
                }
                // True when any entry of PackDetailList has pdtype 2; it is stored on each line
                // added.
                diShesControlCls.dishesPackageOnlyZhuCaiBool = (PackDetailList.Where(o => o.pdtype == 2).Count() > 0 ? true : false);
                PackageOrderControl PackageOrderCtlTmp;

                int isOrderControlBool = 0;
                // dishSecendList is rebuilt for the dish's report category and topping ids on
                // every add. OpentopPingGroupsWindowVoid later passes this shared field to the
                // topping dialog.
                dishSecendList = DishesMethodClass.setReportcategoryListsV2remarkgroups(BasicsStaticInformationClass.reportcategoryLists_V2, diShesControlCls.rcId, diShesControlCls.tpids);

                // Merging into an existing row is tried only when the dish has no remark groups
                // and isAddType is 1; otherwise every add creates a new row.
                if(dishSecendList.Count==0 && isAddType ==1)
                {
                    for (int i = 0; i < gdOrder.Children.Count; i++)
                    {
                        PackageOrderControl PackageOrderCtl = gdOrder.Children[i] as PackageOrderControl;
                        // A row matches only when dish number, unit, practices, toppings, package
                        // detail id, pricea, freeflag, rpdid, remark and billdetailedid are all
                        // equal and that row's practice is already chosen; the first match wins.
                        if (diShesControlCls.dishesNo == PackageOrderCtl.menuclass.dishesNo &&
                            PackageOrderCtl.menuclass.dnId == diShesControlCls.dnId &&
                            dishesApiClass.CheckEntity(PackageOrderCtl.menuclass.orderPractices, diShesControlCls.orderPractices) &&
                            dishesApiClass.CheckEntityToppings(PackageOrderCtl.menuclass.toppingsList, diShesControlCls.toppingsList) &&
                            PackageOrderCtl.menuclass.packagedetailedid == diShesControlCls.packagedetailedid &&
                            PackageOrderCtl.menuclass.pricea == diShesControlCls.pricea &&
                            PackageOrderCtl.menuclass.freeflag == diShesControlCls.freeflag &&
                            PackageOrderCtl.menuclass.rpdid == diShesControlCls.rpdid &&
                            dishesApiClass.CheckEntityRemark(PackageOrderCtl.menuclass.remark, diShesControlCls.remark) &&
                            dishesApiClass.CheckEntityRemark(PackageOrderCtl.menuclass.billdetailedid, diShesControlCls.billdetailedid) && PackageOrderCtl.menuclass.IsChoiceDishesPractice==1)
                        {
                            // The merged count is read from and written to the row's txtbEcou text
                            // box, so the box's text acts as the current count.
                            TextBox txtbEcou = PackageOrderCtl.FindName("txtbEcou") as TextBox;
                            if (txtbEcou != null)
                            {
                                // Counts are capped below 10000. For example, a row showing 9998
                                // plus an added 2 reaches 10000, so a toast is shown and nothing
                                // changes, including addPrice.
                                if ((double.Parse(txtbEcou.Text) + DishesCounti) >= 10000)
                                {
                                    Toast.makeText(gdDishespackdetail, Application.Current.TryFindResource("str_Maximumshare999").ToString()).show();
                                    return;
                                }
                                else
                                {
                                    // Setting Text raises TextChanged at once. On rows wired with
                                    // OrderEdittxtbEcou_TextChanged, that check runs while
                                    // menuclass.count still holds the old value, before the next
                                    // line stores the new one.
                                    txtbEcou.Text = (double.Parse(txtbEcou.Text) + DishesCounti).ToString();
                                    PackageOrderCtl.menuclass.count = double.Parse(txtbEcou.Text);
                                }
                            }
                            // Set even when the text box is not found, so a matching row blocks a
                            // new row from being added although its count is unchanged.
                            isOrderControlBool = 1;
                            break;
                        }
                    }
                }
          

                if (isOrderControlBool == 0)
                {
                    // A new row takes the requested count directly; no 10000 cap is checked on
                    // this path.
                    diShesControlCls.count = DishesCounti;

                    PackageOrderCtlTmp = new PackageOrderControl(diShesControlCls, getDishesPackReturnsClsTmp);

                    // Only rows with packageZfFlag 2 get editable counts: the minus and plus
                    // blocks and the count box are wired for mouse and touch here.
                    if (diShesControlCls.packageZfFlag == 2)
                    {
                        TextBlock txtbJian = PackageOrderCtlTmp.FindName("txtbJian") as TextBlock;
                        if (txtbJian != null)
                        {
                            txtbJian.MouseLeftButtonDown += OrderEditTxtbJian_MouseLeftButtonUp;
                            txtbJian.TouchDown += OrderEditTxtbJian_MouseLeftButtonUp;
                        }

                        TextBlock txtbJia = PackageOrderCtlTmp.FindName("txtbJia") as TextBlock;
                        if (txtbJia != null)
                        {
                            txtbJia.MouseLeftButtonDown += OrderEditTxtbJia_MouseLeftButtonUp;
                            txtbJia.TouchDown += OrderEditTxtbJia_MouseLeftButtonUp;
                        }

                        TextBox txtbEcou = PackageOrderCtlTmp.FindName("txtbEcou") as TextBox;
                        if (txtbEcou != null)
                        {
                            // GotFocus removes the PreviewMouseDown handler and LostFocus adds it
                            // back, so the two have to stay paired.
                            txtbEcou.GotFocus += OrderEdittxtbEcou_GotFocus;
                            txtbEcou.TouchDown += OrderEdittxtbEcou_GotFocus;
                            txtbEcou.TextChanged += OrderEdittxtbEcou_TextChanged;
                            txtbEcou.LostFocus += OrderEdittxtbEcou_LostFocus;
                        }
                    }
                    // Every new row, whatever its packageZfFlag, opens the edit path in
                    // OrderEdit_MouseLeftButtonUp when clicked or touched.
                    PackageOrderCtlTmp.MouseLeftButtonDown += OrderEdit_MouseLeftButtonUp;
                    PackageOrderCtlTmp.TouchDown += OrderEdit_MouseLeftButtonUp;
                    gdOrder.Children.Add(PackageOrderCtlTmp);
                }

                // The package total is recomputed after both a merge and a new row, shown with two
                // decimals.
                addPrice.Text = doubleAddPrice().ToString("F2");
                // Scrolls to the end of the list after both a merge and a new row.
                gdOrderSV.ScrollToBottom();
            }
            catch (Exception ex)
            {
                Api.WriteLog("DishesPackDetailsWindow:", "grdOrderAdd出错:"
                 + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        #region txtbecou文本框数量输入事件

        #region OrderEdittxtbEcou_LostFocus
        /// <summary>
        /// Restores an emptied count box to 1 when it loses focus. Assigning the text raises
        /// TextChanged, so that value goes through the usual rule check.
        /// </summary>
        private void OrderEdittxtbEcou_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                se = sender as TextBox;
                if (string.IsNullOrEmpty(se.Text.ToString()))
                {
                    se.Text = "1";
                }
                calculator11.Visibility = System.Windows.Visibility.Hidden;
                // Adds back the PreviewMouseDown handler that OrderEdittxtbEcou_GotFocus removed.
                se.PreviewMouseDown += txtbEcou_PreviewMouseDown;
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region OrderEdittxtbEcou_TextChanged
        /// <summary>
        /// Validates a typed count, applies it to the row and refreshes the total; a rejected value
        /// is put back to the stored count.
        /// </summary>
        private void OrderEdittxtbEcou_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (e != null)
                    e.Handled = true;
                TextBox txtbEcou = sender as TextBox;

                // Empty text is left alone while typing; LostFocus later fills in 1.
                if (!string.IsNullOrEmpty(txtbEcou.Text.ToString().Trim()))
                {
                    // Text that fails ChecktxtbEcouBool is replaced through settxtbEcouText and
                    // nothing else changes.
                    if (!ChecktxtbEcouBool(txtbEcou))
                    {
                        settxtbEcouText(txtbEcou);
                        return;
                    }
                    try
                    {
                        // The row is found by walking up from the box: StackPanel, then Grid, then
                        // PackageOrderControl. A change to the row's layout would break this
                        // lookup.
                        PackageOrderControl PackageOrderCtlTmp = (((txtbEcou.Parent as StackPanel).Parent as Grid).Parent as PackageOrderControl);
                        StackPanel spTopping = PackageOrderCtlTmp.FindName("spTopping") as StackPanel;
                        if (PackageOrderCtlTmp != null)
                        {
                            // The rule check gets the change in count, not the new total. For
                            // example, a stored count of 2 and typed text 5 check a change of 3;
                            // if rejected, the text goes back to "2", which fires this handler
                            // again with a change of 0.
                            if (CheckPackageOrderControlRulebool(PackageOrderCtlTmp.menuclass, PackageOrderCtlTmp.getDishesPackReturnsCls, double.Parse(txtbEcou.Text) - PackageOrderCtlTmp.menuclass.count) == false)
                            {
                                txtbEcou.Text = PackageOrderCtlTmp.menuclass.count.ToString();
                                return;
                            }

                            // A detached TextBox holds the old count, formatted with two decimals,
                            // so setPackageOrderCtl sees the previous value while the real box
                            // already shows the new one.
                            TextBox txtbEcouTmp = new TextBox();
                            txtbEcouTmp.Text = PackageOrderCtlTmp.menuclass.count.ToString("F2");
                            setPackageOrderCtl(Convert.ToInt32(txtbEcou.Text), 1, PackageOrderCtlTmp, txtbEcouTmp, spTopping);
                            // The stored count is updated only after setPackageOrderCtl, and
                            // before the total is recomputed from it.
                            PackageOrderCtlTmp.menuclass.count = double.Parse(txtbEcou.Text);
                            addPrice.Text = doubleAddPrice().ToString("F2");
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("DishesPackDetailsWindow:", "OrderEdittxtbEcou_TextChanged出错:"
                  + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        #region OrderEdittxtbEcou_GotFocus
        /// <summary>
        /// Opens the numeric calculator for a row's count box, unless the full keyboard setting is
        /// on.
        /// </summary>
        private void OrderEdittxtbEcou_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                try
                {
                    // se is a shared field; LostFocus and the calculator both act on the box
                    // stored here.
                    se = sender as TextBox;

                    //3.0.0单独弹出键盘
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                    {
                        System.Windows.Input.Keyboard.Focus(se);
                        se.SelectAll();
                    }));
                    // With the full keyboard setting on, the calculator stays hidden; otherwise it
                    // opens at an offset from the box width, e.g. a box 40 wide gives 40 × 6 − 20
                    // = 220.
                    if (Public.isFullKeyboard)
                    {
                        calculator11.Visibility = System.Windows.Visibility.Hidden;
                    }
                    else
                    {
                        OpenCalculator(se, se.ActualWidth * 6 - 20);
                    }
                    se.PreviewMouseDown -= txtbEcou_PreviewMouseDown;
                }
                catch (Exception)
                {
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #endregion

        #region OrderEdit_MouseLeftButtonUp

        /// <summary>
        /// Only rows with no billdetailedid respond; the event is marked handled first so it does
        /// not bubble further. The editor opened depends on changnameFlag, on whether the dish has
        /// toppings and on how many practices it has.
        /// </summary>
        private void OrderEdit_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            PackageOrderControl PackageOrderCtlTmp = sender as PackageOrderControl;
            if (PackageOrderCtlTmp != null && string.IsNullOrEmpty(PackageOrderCtlTmp.menuclass.billdetailedid))
            {
                // For rows with changnameFlag 1, pricea is reset to price and changDishesName to
                // the current name before gdorderEdit opens. The edited name, price, count and
                // remarks are then read back from dishesEditorFromcls.
                if (PackageOrderCtlTmp.menuclass.changnameFlag == 1)
                {
                    PackageOrderCtlTmp.menuclass.pricea = PackageOrderCtlTmp.menuclass.price;
                    PackageOrderCtlTmp.menuclass.changDishesName = PackageOrderCtlTmp.menuclass.dishesname;
                    if (gdorderEdit(PackageOrderCtlTmp.menuclass))
                    {
                        PackageOrderCtlTmp.menuclass.dishesname = dishesEditorFromcls.DisheschangName;
                        PackageOrderCtlTmp.menuclass.changDishesName = dishesEditorFromcls.DisheschangName;
                        PackageOrderCtlTmp.menuclass.price = dishesEditorFromcls.DisheschangPrice;
                        PackageOrderCtlTmp.menuclass.pricea = dishesEditorFromcls.DisheschangPrice;
                        PackageOrderCtlTmp.menuclass.count = dishesEditorFromcls.count;
                        if (String.IsNullOrEmpty(dishesEditorFromcls.remark))
                        {
                            remaksChoiceList = new List<Remarks>();
                        }
                        else
                        {
                            remaksChoiceList = new List<Remarks>();
                            // Remarks are split on the full-width semicolon '；', one Remarks entry
                            // per part; for example "a；b" gives two entries named "a" and "b".
                            foreach (var item in dishesEditorFromcls.remark.Split('；'))
                            {
                                remaksChoiceList.Add(new Remarks() { dnname = item });
                            }
                        }
                        DengJiaoFlag = dishesEditorFromcls.dishesstatus;
                        remarkTemporary = dishesEditorFromcls.remarkTemp;
                        // Topping quantities are scaled by the row's current count before
                        // setToppingAndRemark stores toppings and remarks on the line; the control
                        // is then refreshed from the line.
                        setToppingAndRemark(PackageOrderCtlTmp.menuclass, ToppingBLL.setListToppings(toppingsChoiceList, 1, PackageOrderCtlTmp.menuclass.count), remarkTemporary);
                        PackageOrderCtlTmp.setPakageOrderCtl(PackageOrderCtlTmp.menuclass);
                        PackageOrderCtlTmp.Menu_Load(PackageOrderCtlTmp.menuclass);
                        // The editor's shared fields are cleared afterwards so the next row edited
                        // does not pick up this row's status or remarks.
                        dishesEditorFromcls.dishesstatus = 0;
                        dishesEditorFromcls.remarkTemp = "";
                        dishesEditorFromcls.remark = "";
                    }
                }
                else
                {
                    // dishSecendList is rebuilt for this row before any dialog opens, since
                    // OpentopPingGroupsWindowVoid passes the shared field to the topping window.
                    dishSecendList = DishesMethodClass.setReportcategoryListsV2remarkgroups(BasicsStaticInformationClass.reportcategoryLists_V2, PackageOrderCtlTmp.menuclass.rcId, PackageOrderCtlTmp.menuclass.tpids);
                    if (DishesMethodClass.getToppingBool(PackageOrderCtlTmp.menuclass.tpids))
                    {
                        // If the package detail count is not a whole number (0.5, for example),
                        // the topping window is skipped and the remarks window opens instead.
                        if (!Patterns.IsInt(PackageOrderCtlTmp.getDishesPackReturnsCls.count.ToString()))
                        {
                            OpenPackRemarkSetOrderCtl(PackageOrderCtlTmp);
                            return;
                        }
                        else
                        {
                            // Opened in edit mode (EditFlag 1) with the row's count, and current
                            // practices shown as chosen; a cancel leaves the row and total
                            // unchanged.
                            if (!OpentopPingGroupsWindowVoid(1, PackageOrderCtlTmp.menuclass, 1, PackageOrderCtlTmp.menuclass.count,1))
                            {
                                return;
                            }
                            setToppingAndRemark(PackageOrderCtlTmp.menuclass, ToppingBLL.setListToppings(toppingsChoiceList, 1, PackageOrderCtlTmp.menuclass.count), remarkTemporary);
                            PackageOrderCtlTmp.setPakageOrderCtl(PackageOrderCtlTmp.menuclass);
                            // Marks the practice as chosen after a confirmed edit, so this row can
                            // now be merged by grdOrderAdd.
                            PackageOrderCtlTmp.menuclass.IsChoiceDishesPractice = 1;
                            PackageOrderCtlTmp.Menu_Load(PackageOrderCtlTmp.menuclass);
                        }
                    }
                    else
                    {
                        // The package detail is matched on both dishesid and rpdid, unlike the
                        // lookup in OpentopPingGroupsWindowVoid.
                        getDishesPackReturnsClass getDishesPackReturnsClsTmp = PackDetailList.Where(s => s.dishesid == PackageOrderCtlTmp.menuclass.dishesId && s.rpdid == PackageOrderCtlTmp.menuclass.rpdid).FirstOrDefault();

                        // The practice window is used only when the dish has more than one
                        // practice; with one or none, the remarks window opens instead.
                        if (getDishesPackReturnsClsTmp.dishesPractices.Count > 1)
                        {
                            DishesClass dishescls = new DishesClass()
                            {
                                dishesRcid = PackageOrderCtlTmp.menuclass.rcId,
                                dishesName = PackageOrderCtlTmp.menuclass.dishesname,
                                dishesdns = new List<MenuDishesPrice>(),
                                dishesDps = getDishesPackReturnsClsTmp.dishesPractices
                            };
                            dishescls.remark = PackageOrderCtlTmp.menuclass.remark == null ? "" : PackageOrderCtlTmp.menuclass.remark;
                            dishescls.remarkTemp = PackageOrderCtlTmp.menuclass.remarkTemp == null ? "" : PackageOrderCtlTmp.menuclass.remarkTemp;
                            dishescls.detailStatus = PackageOrderCtlTmp.menuclass.detailStatus;
                            List<disheprice> practiceChosenListTmp = null;
                            // The row's practices are passed as preselected only once a practice
                            // has been chosen; otherwise the window gets null.
                            if (PackageOrderCtlTmp.menuclass.IsChoiceDishesPractice == 1)
                            {
                                practiceChosenListTmp = PackageOrderCtlTmp.menuclass.orderPractices;
                            }
                            DishesUnitPracticeWindow DishesUnitPracticeWindow = new DishesUnitPracticeWindow(dishescls, 0, practiceChosenListTmp)
                            {
                                ShowInTaskbar = false,
                                Background = { Opacity = 0.7 },
                                Owner = this
                            };
                            DishesUnitPracticeWindow.OnSuccessed += (List<disheprice> practiceList) =>
                            {
                                // An empty practice list from the window leaves the row's
                                // practices as they were.
                                PackageOrderCtlTmp.menuclass.orderPractices = practiceList.Count == 0 ? PackageOrderCtlTmp.menuclass.orderPractices : practiceList;
                            };
                            // These fields are cleared before the window opens, so the remark
                            // values read back after a true result do not include leftovers from
                            // an earlier editor.
                            dishesEditorFromcls.remark = "";
                            dishesEditorFromcls.remarkTemp = "";
                            dishesEditorFromcls.dishesstatus = 0;
                            if (DishesUnitPracticeWindow.ShowDialog() == true)
                            {
                                PackageOrderCtlTmp.menuclass.IsChoiceDishesPractice = 1;
                                remaksChoiceList = new List<Remarks>();
                                // There is no empty check here: an empty remark splits into one
                                // empty string, so the list gets one Remarks with an empty name.
                                foreach (var item in dishesEditorFromcls.remark.Split('；'))
                                {
                                    remaksChoiceList.Add(new Remarks() { dnname = item });
                                }
                                remarkTemporary = dishesEditorFromcls.remarkTemp;
                                DengJiaoFlag = dishesEditorFromcls.dishesstatus;
                                setToppingAndRemark(PackageOrderCtlTmp.menuclass, ToppingBLL.setListToppings(toppingsChoiceList, 1, PackageOrderCtlTmp.menuclass.count), remarkTemporary);
                                PackageOrderCtlTmp.setPakageOrderCtl(PackageOrderCtlTmp.menuclass);
                                PackageOrderCtlTmp.Menu_Load(PackageOrderCtlTmp.menuclass);
                                dishesEditorFromcls.remark = "";
                                dishesEditorFromcls.remarkTemp = "";
                                dishesEditorFromcls.dishesstatus = 0;
                            }
                        }
                        else
                        {
                            // A cancelled remarks window returns early, so the total is not
                            // recomputed.
                            if (!OpenPackRemarkSetOrderCtl(PackageOrderCtlTmp))
                            {
                                return;
                            }
                        }
                    }
                }
            }
            // Reached after a confirmed edit, and also when the click is ignored because the row
            // already has a billdetailedid.
            addPrice.Text = doubleAddPrice().ToString("F2");
        }

        /// <summary>
        /// Opens the package remarks window for a row, after resetting the shared selection fields,
        /// and applies the result to the row. Returns false on cancel, leaving the row unchanged.
        /// </summary>
        private bool OpenPackRemarkSetOrderCtl(PackageOrderControl PackageOrderCtlTmp)
        {
            NewToppingGroup();
            // A null tpids is passed as an empty list; the row's current practices are passed as
            // the dish practices.
            DishesClass disheCls = new DishesClass()
            {
                packageitemid = PackageOrderCtlTmp.menuclass.packageitemid,
                remark = PackageOrderCtlTmp.menuclass.remark,
                remarkTemp = PackageOrderCtlTmp.menuclass.remarkTemp,
                TaoCanRemark = PackageOrderCtlTmp.menuclass.TaoCanRemark,
                TaoCanRemarkTemp = PackageOrderCtlTmp.menuclass.TaoCanRemarkTemp,
                dishesPackFlag = PackageOrderCtlTmp.menuclass.packageFlag,
                dishesName = PackageOrderCtlTmp.menuclass.dishesname,
                dishesNo = PackageOrderCtlTmp.menuclass.dishesNo,
                dishesRcid = PackageOrderCtlTmp.menuclass.rcId,
                dishesDps = PackageOrderCtlTmp.menuclass.orderPractices,
                tpids = PackageOrderCtlTmp.menuclass.tpids == null ? new List<DishesTpid>() : PackageOrderCtlTmp.menuclass.tpids
            };
            // The second argument is true only when gdOrderFlag is 0.
            if (OpenPackRemarksWindowVoid(disheCls, gdOrderFlag == 0 ? true : false))
            {
                setToppingAndRemark(PackageOrderCtlTmp.menuclass, ToppingBLL.setListToppings(toppingsChoiceList, 1, PackageOrderCtlTmp.menuclass.count), remarkTemporary);
                PackageOrderCtlTmp.setPakageOrderCtl(PackageOrderCtlTmp.menuclass);
                PackageOrderCtlTmp.Menu_Load(PackageOrderCtlTmp.menuclass);
                return true;
            }
            return false;
        }
        #endregion

        #region OrderEditTxtbJia_MouseLeftButtonUp
        /// <summary>
        /// Adds one to a row's count, checking the 10000 cap and the package rules for a change of
        /// 1 before anything is changed.
        /// </summary>
        private void OrderEditTxtbJia_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            try
            {
                // The row is found by walking up from the plus block: StackPanel, then Grid, then
                // PackageOrderControl, the same layout the count box handler relies on.
                PackageOrderControl PackageOrderCtlTmp = (((sender as TextBlock).Parent as StackPanel).Parent as Grid).Parent as PackageOrderControl;
                TextBox txtbEcou = PackageOrderCtlTmp.FindName("txtbEcou") as TextBox;
                StackPanel spTopping = PackageOrderCtlTmp.FindName("spTopping") as StackPanel;
                if (PackageOrderCtlTmp != null)
                {
                    // For example, a row showing 9999 cannot go to 10000, so a toast is shown and
                    // nothing changes.
                    if (double.Parse(txtbEcou.Text) + 1 >= 10000)
                    {
                        Toast.makeText(gdDishespackdetail, Application.Current.TryFindResource("str_Maximumshare999").ToString()).show();
                        return;
                    }
                    if (CheckPackageOrderControlRulebool(PackageOrderCtlTmp.menuclass, PackageOrderCtlTmp.getDishesPackReturnsCls, 1) == false)
                    {
                        return;
                    }
                    // setPackageOrderCtl gets the new count while txtbEcou still shows the old
                    // one; for example, a row of 2 passes 3 with the box still reading "2".
                    setPackageOrderCtl(double.Parse(txtbEcou.Text) + 1, 1, PackageOrderCtlTmp, txtbEcou, spTopping);
                    PackageOrderCtlTmp.menuclass.count += 1;
                    // The count is stored before the text is set, so the TextChanged handler that
                    // fires checks a change of 0.
                    txtbEcou.Text = PackageOrderCtlTmp.menuclass.count.ToString();
                    addPrice.Text = doubleAddPrice().ToString("F2");
                }
            }
            catch (Exception ex)
            {
                // Exceptions here are logged, and the count and total keep whatever was already
                // applied.
                Api.WriteLog("DishesPackDetailsWindow:", "OrderEditTxtbJia_MouseLeftButtonUp出错:"
                  + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        #endregion
    }
}
