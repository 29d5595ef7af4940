/*
 * Manages the order rows and payment panels of the settle-accounts window. It builds OrderControl
 * rows in the gdOrder grid and wires their tap handlers, then edits the free, discount and topping
 * flags on each row's MenuClass. Most edit handlers first pass CheckMemberpayMethodBoolVoid, then
 * open a dialog, write the result back to the row and recompute totals through
 * SAM_MenuModelEqualcheckOutPreview. Rows already ordered (alreadyorderdishes == 1) are changed by
 * posting a request rather than editing locally. Window fields such as ToppingDiscountBools,
 * Operateremark and accreditNos carry dialog results between these methods. returngdOrderList
 * reads the grid back into a MenuClass list, with group headers as marker entries.
 */
namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    using PelvaVia.Catering.Commons;
    using PelvaVia.Catering.FastFood;
    using PelvaVia.Catering.FastFood.FastFoodControl;
    using PelvaVia.Catering.Licenses;
    using PelvaVia.Catering.Models;
    using PelvaVia.Catering.Models.Config;
    using PelvaVia.Catering.Models.Returns;
    using PelvaVia.Catering.PosInfos;
    using PelvaVia.Catering.Service;
    using PelvaVia.Catering.UIs.PublicForms;
    using PelvaVia.Catering.UIs.WpfPos.dishes;
    using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
    using MemberCardPayResultPanel = PelvaVia.Catering.FastFood.FastFoodControl.MemberCardPayResultPanel;
    using PayMethodResultPanel = PelvaVia.Catering.FastFood.FastFoodControl.PayMethodResultPanel;
    using PelvaVia.Catering.Plugger;
    using PelvaVia.Catering.WpfControls;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Newtonsoft.Json;

    public partial class SettleAccountsKCMain : Window, IPluginHost
    {
        /// <summary>
        /// Builds an OrderControl for menuc and stores it in the orderEdit field. It wires handlers
        /// on named parts of the control, then places the control in gdOrder. With flag 0 the
        /// control goes in at GetAddDishesIndex and every later child moves down one row; any other
        /// flag appends it to the last row. Errors are logged, not rethrown.
        /// </summary>
        private void gdOrderAddVoid(MenuClass menuc, int flag = 0)
        {
            try
            {
                // The new row definition is added first, so the extra row exists before later
                // children are shifted down or the control is appended.
                gdOrder.RowDefinitions.Add(new RowDefinition());
                orderEdit = new OrderControl(menuc);
                var gdName = orderEdit.FindName("gdName") as Grid;
                // The same handler serves mouse and touch, so a tap on the name area behaves like
                // a click.
                gdName.MouseLeftButtonDown += new MouseButtonEventHandler(this.OrderEdit_MouseLeftButtonUp);
                gdName.TouchDown += new EventHandler<TouchEventArgs>(OrderEdit_MouseLeftButtonUp);
                // With no practices on the dish, the practice panel is collapsed so it takes no
                // space in the row.
                if (menuc.orderPractices.Count == 0)
                {
                    var spZuoFa = orderEdit.FindName("spZuoFa") as StackPanel;
                    if (spZuoFa != null)
                        spZuoFa.Visibility = Visibility.Collapsed;
                }

                // Because && binds tighter than ||, the pen icon is wired in two cases: an
                // unordered package main dish marked main-only, or any row with
                // dishesPackageDetailToppingbool set, whatever its other flags.
                if (menuc.packageFlag == 1 && menuc.dishesPackageOnlyZhuCaiBool && menuc.alreadyorderdishes == 0 || menuc.dishesPackageDetailToppingbool)
                {
                    var imgQianBiTou = orderEdit.FindName("imgQianBiTou") as Image;
                    if (imgQianBiTou != null)
                    {
                        imgQianBiTou.MouseLeftButtonDown += new MouseButtonEventHandler(ImgQianBi_MouseLeftButtonUp);
                        imgQianBiTou.TouchDown += new EventHandler<TouchEventArgs>(ImgQianBi_MouseLeftButtonUp);
                    }
                }
                // The topping edit icon is shown only for a dish that is not yet ordered, is not a
                // package (packageFlag != 1), has packageZfFlag 0 and carries a topping list with
                // the topping flag set.
                if (menuc.alreadyorderdishes == 0 && menuc.toppingsList != null && menuc.dishesPackageDetailToppingbool && menuc.packageZfFlag == 0 && menuc.packageFlag != 1)
                {
                    var imgToppingEdit = orderEdit.FindName("imgToppingEdit") as Image;
                    if (imgToppingEdit != null)
                    {
                        imgToppingEdit.Visibility = Visibility.Visible;
                        imgToppingEdit.MouseLeftButtonDown += new MouseButtonEventHandler(ImgToppingEdit_MouseLeftButtonUp);
                        imgToppingEdit.TouchDown += new EventHandler<TouchEventArgs>(ImgToppingEdit_MouseLeftButtonUp);
                    }
                }
                AddToppingMouseLeftButtonDown(orderEdit);
                var spBeiZhu = orderEdit.FindName("spBeiZhu") as StackPanel;
                spBeiZhu.MouseLeftButtonDown += new MouseButtonEventHandler(this.BeiZhu_MouseLeftButtonUp);
                spBeiZhu.TouchDown += new EventHandler<TouchEventArgs>(BeiZhu_MouseLeftButtonUp);
                if (flag == 0)
                {
                    // Example: with 5 children and gdIndex 2, the children at indexes 2, 3 and 4
                    // move to rows 3, 4 and 5. The new control is then inserted at index 2 on row
                    // 2. Row 5 exists only because of the row definition added above.
                    int gdIndex = GetAddDishesIndex();
                    for (int index = gdIndex; index < gdOrder.Children.Count; index++)
                    {
                        Grid.SetRow(gdOrder.Children[index], index + 1);
                    }
                    gdOrder.Children.Insert(gdIndex, orderEdit);
                    Grid.SetRow(orderEdit, gdIndex);
                }
                else
                {
                    gdOrder.Children.Add(orderEdit);
                    // The last row index is the row definition added at the start of this method.
                    Grid.SetRow(orderEdit, gdOrder.RowDefinitions.Count - 1);
                }
                // This call runs only after the row is placed in the grid.
                orderEditCurrentLine(orderEdit, 0);
            }
            catch (Exception ex)
            {
                WriteLog("gdOrderAddVoid出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Opens the topping editor for a row's dish. On confirm it copies the chosen toppings,
        /// remarks and practices into the row's MenuClass, then refreshes the row and the checkout
        /// preview. Any exception is swallowed silently.
        /// </summary>
        private void ImgToppingEdit_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            // e is null when the handler is called directly from code rather than raised by an
            // event.
            if (e != null)
            {
                // Marking the routed event handled stops the row's own tap handler from also
                // firing when the icon is pressed.
                e.Handled = true;
            }
            try
            {
                // Cleared before anything else so the row handler sees that an icon, not the row,
                // was tapped.
                OrderEditMouseLeftButtonUp = false;
                KeyBoards_Close();
                var v = sender as Image;
                if (v != null)
                {
                    // When member payments or coupons are present, this returns false and the edit
                    // does not run.
                    if (CheckMemberpayMethodBoolVoid())
                    {
                        // Relies on the icon sitting directly in a Grid whose parent is the
                        // OrderControl.
                        var orderCtl = (v.Parent as Grid).Parent as OrderControl;
                        if (EditTopPingGroupsWindowVoid(3, orderCtl.MenuCls))
                        {
                            orderCtl.MenuCls.toppingsList = toppingsChoiceList;
                            string remarks = "";
                            if (remaksChoiceList.Count > 0)
                            {
                                // Remarks are joined with a full-width semicolon and no leading
                                // separator. Example: "A" and "B" give "A；B".
                                for (int i = 0; i < remaksChoiceList.Count; i++)
                                {
                                    if (remarks == "")
                                    {
                                        remarks += remaksChoiceList[i].dnname;
                                    }
                                    else
                                    {
                                        remarks += "；" + remaksChoiceList[i].dnname;
                                    }
                                }
                            }
                            orderCtl.MenuCls.remark = remarks;
                            orderCtl.MenuCls.orderPractices = DPracticeTmpList;
                            RefreshorderEdit(orderCtl, 1);
                            SAM_MenuModelEqualcheckOutPreview(2, true, 0);
                            txtQuantitynoAmountOrdernoCler();
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Only marks the event handled, clears the row-tap flag and recounts dishes and dish
        /// types.
        /// </summary>
        private void ImgRemarkCha_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            OrderEditMouseLeftButtonUp = false;
            GetDishesCountAndDishesTypeCount();
        }

        /// <summary>
        /// Re-edits a package dish. After the package detail dialog confirms, it removes every row
        /// of the old package and re-adds the package under a new package id. It then copies the
        /// old main row's free or single-item discount onto each new row and recomputes the
        /// preview.
        /// </summary>
        private void ImgQianBi_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                OrderEditMouseLeftButtonUp = false;
                if (CheckMemberpayMethodBoolVoid())
                {
                    var v = sender as Image;
                    if (v != null)
                    {
                        var orderCtl = (v.Parent as Grid).Parent as OrderControl;
                        var maincls = dishesApiClass.MenuClassToDishesClass(orderCtl.MenuCls);
                        if (OpenDishesPackageDetail(maincls, 1, 0, 0, 1))
                        {
                            // The loop runs backwards so removing a child does not shift the
                            // indexes still to be visited. GroupControl headers are skipped.
                            for (int i = gdOrder.Children.Count - 1; i >= 0; i--)
                            {
                                if (gdOrder.Children[i].GetType() != typeof(GroupControl))
                                {
                                    var odecl = gdOrder.Children[i] as OrderControl;
                                    if (odecl != null && odecl.MenuCls.packagedetailedid == orderCtl.MenuCls.packagedetailedid)
                                    {
                                        gdOrder.Children.Remove(odecl);
                                    }
                                }
                            }

                            // When the editor reported a price change, the price in
                            // dishesEditorFromcls.DisheschangPrice overwrites both price and
                            // pricea of the first spec.
                            if (maincls.dishesChangpriceFlag == 1)
                            {
                                maincls.dishesdns[0].price = PelvaVia.Catering.Models.Returns.dishesEditorFromcls.DisheschangPrice;
                                maincls.dishesdns[0].pricea = PelvaVia.Catering.Models.Returns.dishesEditorFromcls.DisheschangPrice;
                            }

                            // The "N" format gives 32 hex digits with no hyphens. The loop below
                            // finds the newly added rows by comparing against this id.
                            packagedetailed = Guid.NewGuid().ToString("N");
                            Indexpackagedetailed = packagedetailed;
                            grdOrderAdd(maincls, 1, menuc, true, maincls.dishesPackageOnlyZhuCaiBool, orderCtl.MenuCls.dishesPackageDetailToppingbool, 100, new List<Toppings>());

                            // orderCtl is no longer in the grid, but its MenuCls still holds the
                            // old free and discount settings that are copied here.
                            if (orderCtl.MenuCls.freeflag == 1 || orderCtl.MenuCls.dandiscountflag == 1)
                            {
                                for (int i = gdOrder.Children.Count - 1; i >= 0; i--)
                                {
                                    if (gdOrder.Children[i].GetType() != typeof(GroupControl))
                                    {
                                        var odecl = gdOrder.Children[i] as OrderControl;
                                        if (odecl != null && odecl.MenuCls.packagedetailedid == packagedetailed)
                                        {
                                            // If both flags are set, free wins and no discount is
                                            // applied.
                                            if (orderCtl.MenuCls.freeflag == 1)
                                            {
                                                setOrderCtlEditFreeFlagVoid(odecl, 1, orderCtl.MenuCls.freememo, orderCtl.MenuCls.grantUser);
                                            }
                                            else if (orderCtl.MenuCls.dandiscountflag == 1)
                                            {
                                                setOrderCtldiscountVoid(odecl, 1, orderCtl.MenuCls.discount, orderCtl.MenuCls.grantUser, "");
                                            }
                                            odecl.LocalCtl();
                                        }
                                    }
                                }
                            }

                            SAM_MenuModelEqualcheckOutPreview(2, true, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog("ImgQianBi_MouseLeftButtonUp出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Sets a row's free flag and memo. An empty or null grant user falls back to the logged-in
        /// user.
        /// </summary>
        private void setOrderCtlEditFreeFlagVoid(OrderControl orderCtl, int freeflagTmp, string freememoTmp, string grantUserTmp)
        {
            orderCtl.MenuCls.freeflag = freeflagTmp;
            orderCtl.MenuCls.freememo = freememoTmp;
            if (string.IsNullOrEmpty(grantUserTmp))
            {
                orderCtl.MenuCls.grantUser = Public.LoginNo;
            }
            else
            {
                orderCtl.MenuCls.grantUser = grantUserTmp;
            }
        }

        /// <summary>
        /// Clears free and discount from all of the row's toppings, but only when
        /// ToppingDiscountBools is set. Each topping is reset to discount 100 with no grant user.
        /// The row is refreshed in either case.
        /// </summary>
        private void setToppingCancelIsfreeRefreshorderEditVoid(OrderControl orderCtl)
        {
            if (ToppingDiscountBools)
            {
                foreach (var orde in orderCtl.MenuCls.toppingsList)
                {
                    orde.isfree = 0;
                    orde.reason = "";
                    orde.waiterUser = Public.LoginNo;
                    orde.grantUser = "";
                    orde.discount = 100;
                    orde.dandiscountflag = 0;
                }
            }
            RefreshorderEdit(orderCtl, orderCtl.MenuCls.count);
        }

        /// <summary>
        /// Returns whether the dish has toppings. A non-package dish is checked by its toppingsList
        /// count, whether or not it is ordered. An unordered package uses
        /// dishesPackageDetailToppingbool. An ordered package checks for any SAM_MenuModel entry
        /// with toppings whose packageitemid equals this row's billdetailedid.
        /// </summary>
        private bool getDishesIsNoToppingBool(MenuClass MenuClassTmp)
        {
            bool bools = false;
            if (MenuClassTmp.alreadyorderdishes == 0)
            {
                if (MenuClassTmp.packageFlag == 0)
                {
                    if (MenuClassTmp.toppingsList.Count > 0)
                    {
                        bools = true;
                    }
                    else
                    {
                        bools = false;
                    }
                }
                else
                {
                    if (MenuClassTmp.dishesPackageDetailToppingbool)
                    {
                        bools = true;
                    }
                    else
                    {
                        bools = false;
                    }
                }
            }
            else
            {
                if (MenuClassTmp.packageFlag == 0)
                {
                    if (MenuClassTmp.toppingsList.Count > 0)
                    {
                        bools = true;
                    }
                    else
                    {
                        bools = false;
                    }
                }
                else
                {
                    if (SAM_MenuModel.list.Where(o => o.packageitemid == MenuClassTmp.billdetailedid && o.toppings.Count > 0).Count() > 0)
                    {
                        bools = true;
                    }
                    else
                    {
                        bools = false;
                    }
                }
            }

            return bools;
        }

        /// <summary>
        /// Applies a single-item discount to every topping of the row when ToppingDiscountBools is
        /// set. Free status is cleared, because a topping here is either discounted or free. The
        /// row is refreshed in either case.
        /// </summary>
        private void setToppingDiscountRefreshorderEditVoid(OrderControl orderCtl)
        {
            if (ToppingDiscountBools)
            {
                foreach (var orde in orderCtl.MenuCls.toppingsList)
                {
                    orde.dandiscountflag = 1;
                    // Operateremark must hold a number, such as "85" for a discount value of 85.
                    // double.Parse reads it with the current culture.
                    orde.discount = double.Parse(Operateremark);
                    orde.waiterUser = Public.LoginNo;
                    // An empty accreditNos means no separate authoriser, so the logged-in user is
                    // recorded as granting.
                    if (string.IsNullOrEmpty(accreditNos))
                    {
                        orde.grantUser = Public.LoginNo;
                    }
                    else
                    {
                        orde.grantUser = accreditNos;
                    }
                    orde.isfree = 0;
                    orde.reason = "";
                }
            }
            RefreshorderEdit(orderCtl, orderCtl.MenuCls.count);
        }

        /// <summary>
        /// Marks every topping of the row free when ToppingDiscountBools is set, using
        /// Operateremark as the reason. The discount is reset to 100 so free and discount do not
        /// stack.
        /// </summary>
        private void setToppingIsfreeRefreshorderEditVoid(OrderControl orderCtl)
        {
            if (ToppingDiscountBools)
            {
                foreach (var orde in orderCtl.MenuCls.toppingsList)
                {
                    orde.isfree = 1;
                    orde.reason = Operateremark;
                    orde.waiterUser = Public.LoginNo;
                    if (string.IsNullOrEmpty(accreditNos))
                    {
                        orde.grantUser = Public.LoginNo;
                    }
                    else
                    {
                        orde.grantUser = accreditNos;
                    }
                    orde.discount = 100;
                    orde.dandiscountflag = 0;
                }
            }
            RefreshorderEdit(orderCtl, orderCtl.MenuCls.count);
        }

        /// <summary>
        /// Returns true only when neither a member payment nor a qualifying coupon payment is
        /// present, so the caller's edit may go ahead. Otherwise it asks the user to confirm
        /// cancelling them. On confirm it removes member card panels and closes coupon panels. It
        /// returns false both on confirm and on cancel, so the edit does not run in that call.
        /// </summary>
        private bool CheckMemberpayMethodBoolVoid()
        {
            bool WsHCouponBool = false;
            foreach (object obj in payMethodWrap.Children)
            {
                if (obj is PayMethodResultPanel)
                {
                    var panel = obj as PayMethodResultPanel;
                    // A coupon panel here is a PayMethodResultPanel with passages 3 and pmtype 2,
                    // counted only when Public.backgroundType is 1 or 2.
                    if (panel.passages == 3)
                    {
                        if (Public.backgroundType == 1 || Public.backgroundType == 2)
                        {
                            if (panel.PayMethodModel.pmtype == 2)
                            {
                                WsHCouponBool = true;
                                break;
                            }
                        }
                    }
                }
            }
            if (CheckMemberpayMethodBool() || WsHCouponBool)
            {
                WriteLog("打开FastFoodTuiKuanMemberWindow窗口");
                var win = new FastFoodTuiKuanMemberWindow(Application.Current.TryFindResource("str_Changesinorderscanaffectthecreditsandcouponinformationalreadygeneratedbymembers").ToString(), Application.Current.TryFindResource("str_Afterthewithdrawalofmembershipallthepaymentmethodspreferencesbonuspointsandvouchersusedinthisorderwillbecancelled").ToString())
                {
                    Owner = this,
                    Background = { Opacity = 0.7 },
                    ShowInTaskbar = false
                };
                if ((bool)win.ShowDialog())
                {
                    // The loop runs backwards and re-checks i against the current count at each
                    // step, because the calls inside can change payMethodWrap.Children.
                    for (int i = payMethodWrap.Children.Count - 1; i >= 0; i--)
                    {
                        if (payMethodWrap.Children.Count > 0 && i < payMethodWrap.Children.Count)
                        {
                            if (payMethodWrap.Children[i] is MemberCardPayResultPanel)
                            {
                                // The panel is made the current line first. A Label tagged with
                                // data "14" is then passed to FunctionCtl_CellClick, as if
                                // function cell 14 had been clicked.
                                payMethodCurrentLine(payMethodWrap.Children[i]);
                                FunctionCtl_CellClick(new Label() { Tag = new FunctionControlConfigDataViewModel { data = "14" } }, null);
                            }
                            else if (payMethodWrap.Children[i] is PayMethodResultPanel)
                            {
                                var panel = payMethodWrap.Children[i] as PayMethodResultPanel;
                                if (panel.passages == 3)
                                {
                                    if (Public.backgroundType == 1 || Public.backgroundType == 2)
                                    {
                                        if (panel.PayMethodModel.pmtype == 2)
                                        {
                                            WeiShengHuoCouponCloseButtonClick(panel);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    return false;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Cancels a free or discount mark after the unfree/discount dialog confirms. For an
        /// ordered dish it posts a request with discount 100 and no reason. Otherwise it resets the
        /// row, its toppings and, for a package, every row sharing its packagedetailedid, then
        /// recomputes the preview. toppingsList and beizhuList are cleared afterwards in both
        /// cases.
        /// </summary>
        private void OpenUnfreeOrDiscountWin2Or3(int TypeFlag, OrderControl orderCtl, int functionType, bool ToppingBool, Toppings Toppings)
        {
            try
            {
                if (OpenUnfreeOrDiscountWin(TypeFlag, functionType, ToppingBool, orderCtl.MenuCls.dishesname))
                {
                    if (orderCtl.MenuCls.alreadyorderdishes == 1)
                    {
                        PelvaVia.Catering.Models.Requests.FreeOrBackOrOrderClass FreeOrBackOrOrder = new PelvaVia.Catering.Models.Requests.FreeOrBackOrOrderClass();
                        FreeOrBackOrOrder.discountDishesReq = new List<PelvaVia.Catering.Models.Requests.discountDishesClass>();
                        PelvaVia.Catering.Models.Requests.discountDishesClass discountDishe = new PelvaVia.Catering.Models.Requests.discountDishesClass();
                        // For functionType 0 the request targets the dish: dicounttype 2 when the
                        // dialog included toppings, else 0. For any other functionType it targets
                        // one topping by Toppings.btid with dicounttype 1, so Toppings must be
                        // non-null there.
                        if (functionType == 0)
                        {
                            discountDishe.billdetailedId = orderCtl.MenuCls.billdetailedid;
                            if (ToppingDiscountBools)
                            {
                                discountDishe.dicounttype = 2;
                            }
                            else
                            {
                                discountDishe.dicounttype = 0;
                            }
                            discountDishe.fatherrcid = orderCtl.MenuCls.fatherrcid;
                        }
                        else
                        {
                            discountDishe.billdetailedId = Toppings.btid;
                            discountDishe.dicounttype = 1;
                        }
                        discountDishe.discount = 100;
                        discountDishe.discountreason = "";
                        discountDishe.discountUser = Public.LoginNo;
                        discountDishe.grantUser = Public.LoginNo;
                        FreeOrBackOrOrder.discountDishesReq.Add(discountDishe);
                        PostsetfastFoodFreeOrBackOrOrderClassVoid(FreeOrBackOrOrder);
                    }
                    else
                    {
                        if (functionType == 0)
                        {
                            // Only a dish-level cancel clears the dish's own discount. A
                            // topping-level cancel leaves it and resets toppings only.
                            setOrderCtldiscountVoid(orderCtl, 0, 100, "");
                        }
                        setToppingCancelDiscountRefreshorderEditVoid(orderCtl, Toppings);
                        if (orderCtl.MenuCls.packageFlag == 1)
                        {
                            // The loop counts i from Count down to 1 and reads index i - 1. The
                            // match also includes orderCtl itself when it is in the grid, so that
                            // row is reset again.
                            for (int i = gdOrder.Children.Count; i > 0; i--)
                            {
                                if (gdOrder.Children[i - 1].GetType() != typeof(GroupControl))
                                {
                                    var odecl = gdOrder.Children[i - 1] as OrderControl;
                                    if (odecl != null && odecl.MenuCls.packagedetailedid == orderCtl.MenuCls.packagedetailedid)
                                    {
                                        setOrderCtldiscountVoid(odecl, 0, 100, "", "");
                                        setToppingCancelDiscountRefreshorderEditVoid(odecl, Toppings);
                                    }
                                }
                            }
                        }
                        SAM_MenuModelEqualcheckOutPreview(2, true, 0);
                    }
                    toppingsList.Clear();
                    beizhuList.Clear();
                }
            }
            catch (Exception ex)
            {
                WriteLog("OpenUnfreeOrDiscountWin2Or3出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Writes the discount fields straight onto the row. Unlike the free setter, an empty grant
        /// user is stored as given, not replaced by the login.
        /// </summary>
        private static void setOrderCtldiscountVoid(OrderControl orderCtl, int dandiscountflagTmp, double discountTmp, string grantUserTmp, string reason = "")
        {
            orderCtl.MenuCls.dandiscountflag = dandiscountflagTmp;
            orderCtl.MenuCls.discount = discountTmp;
            orderCtl.MenuCls.grantUser = grantUserTmp;
            orderCtl.MenuCls.dandiscountreason = reason;
        }

        /// <summary>
        /// When ToppingDiscountBools is set, a null Toppings resets every topping of the row.
        /// Otherwise only toppings with the same tpid are reset. The row is refreshed in either
        /// case.
        /// </summary>
        private void setToppingCancelDiscountRefreshorderEditVoid(OrderControl orderCtl, Toppings Toppings)
        {
            if (ToppingDiscountBools)
            {
                foreach (var orde in orderCtl.MenuCls.toppingsList)
                {
                    if (Toppings == null)
                    {
                        setToppingsTmpdiscountVoid(orde);
                    }
                    else if (Toppings.tpid == orde.tpid)
                    {
                        setToppingsTmpdiscountVoid(orde);
                    }
                }
            }
            RefreshorderEdit(orderCtl, orderCtl.MenuCls.count);
        }

        /// <summary>
        /// Returns a topping to its plain state: discount 100, not free, no reason, no buy-again
        /// flags, and the current login as both waiter and grant user.
        /// </summary>
        private static void setToppingsTmpdiscountVoid(Toppings ToppingsTmp)
        {
            ToppingsTmp.dandiscountflag = 0;
            ToppingsTmp.discount = 100;
            ToppingsTmp.waiterUser = Public.LoginNo;
            ToppingsTmp.grantUser = Public.LoginNo;
            ToppingsTmp.isfree = 0;
            ToppingsTmp.reason = "";
            ToppingsTmp.isbuyagainflag = 0;
            ToppingsTmp.isbuyfreeflag = 0;
        }

        /// <summary>
        /// True when at least one payment panel is present. On an exception it also returns true,
        /// so callers treat the state as having payments.
        /// </summary>
        public bool payMethodWrapCount()
        {
            try
            {
                bool bools = false;
                if (payMethodWrap.Children.Count > 0)
                {
                    bools = true;
                }
                return bools;
            }
            catch (Exception ex)
            {
                WriteLog("payMethodWrapCount出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return true;
            }
        }

        /// <summary>
        /// Shows the unfree/discount dialog and returns true only when it closes with a true
        /// result. False comes back on cancel or on any error.
        /// </summary>
        private bool OpenUnfreeOrDiscountWin(int Typeflag, int functionType, bool ToppingBool, string dishesName = "")
        {
            try
            {
                KeyBoards_Close();
                WriteLog("打开UnfreeOrDiscountWindow窗口");
                // Trailing commas are trimmed from the name. Example: "Rice,Soup," is shown as
                // "Rice,Soup".
                var win = new UnfreeOrDiscountWindow(Typeflag, functionType, ToppingBool, dishesName.TrimEnd(','))
                {
                    Owner = this,
                    ShowInTaskbar = false,
                    Background = { Opacity = 0.7 }
                };
                // The callback stores whether toppings were included in ToppingDiscountBools. The
                // topping reset and apply methods above read that flag afterwards.
                win.OnSuccessed += delegate(bool ToppingDiscountBool)
                {
                    this.ToppingDiscountBools = ToppingDiscountBool;
                };
                if ((bool)win.ShowDialog())
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                WriteLog("OpenUnfreeOrDiscountWin出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return false;
            }
        }
        /// <summary>
        /// Appends a benefit row to gdYouHui on a newly added last row. Errors are logged.
        /// </summary>
        private void gdYouHuiAddVoid(string YouHuiName, double YouHuiAmount, int activityType)
        {
            try
            {
                gdYouHui.RowDefinitions.Add(new RowDefinition());
                YouHuiControl YouHui = new YouHuiControl(YouHuiName, YouHuiAmount, activityType);
                Grid.SetRow(YouHui, gdYouHui.RowDefinitions.Count - 1);
                gdYouHui.Children.Add(YouHui);
            }
            catch (Exception ex)
            {
                WriteLog("gdYouHuiAddVoid出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns the inverse of dishesApiClass.CheckBenefitRule for MenuClsTmp, checked against a
        /// snapshot of the current order. Any error returns true.
        /// </summary>
        private bool CheckMaiDeDishes(MenuClass MenuClsTmp)
        {
            try
            {
                List<getMenuByTableMenuListItem> getMenuListTmp = new List<getMenuByTableMenuListItem>();
                // returngdOrderList(0) includes group header markers and also runs
                // setToppingordersVoid on every row before the conversion.
                foreach (MenuClass menuClsTmp in returngdOrderList(0))
                {
                    getMenuListTmp.Add(PublicClass.getMenuClassToMenuByTableMenuListItem(menuClsTmp));
                }
                if (dishesApiClass.CheckBenefitRule(FastFoodClass.KCtableNo, MenuClsTmp, getMenuListTmp))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                WriteLog("CheckMaiDeDishes出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return true;
            }
        }

        /// <summary>
        /// Undoes buy-again dishes linked to MenuClsTmp using the two lists from
        /// BuyAgainBLL.backDishes. For the second list, matching unordered rows are removed from
        /// the grid. Matching ordered rows stay, with buyagainflag 0 and the returned MenuClass
        /// bound to them. Rows in the first list are rebound to their updated MenuClass.
        /// </summary>
        private void DeleteZaiMaiDishes(MenuClass MenuClsTmp)
        {
            try
            {
                List<MenuClass> getMenuListTmp = new List<MenuClass>();
                List<MenuClass> MenuClassList = new List<MenuClass>();
                BuyAgainBLL.backDishes(returngdOrderList(0), new List<MenuClass>(), MenuClsTmp, out getMenuListTmp, out MenuClassList);
                foreach (MenuClass MenuClassTmp in MenuClassList)
                {
                    foreach (object obj in gdOrder.Children)
                    {
                        if (obj.GetType() != typeof(GroupControl))
                        {
                            var orderCtl = obj as OrderControl;
                            // The first row with the same buyAgainID is taken, and the break that
                            // follows leaves the foreach. A removal therefore never continues
                            // enumerating a changed Children collection.
                            if (orderCtl.MenuCls.buyAgainID == MenuClassTmp.buyAgainID)
                            {
                                if (MenuClassTmp.alreadyorderdishes == 0)
                                {
                                    gdOrder.Children.Remove(orderCtl);
                                }
                                else
                                {
                                    MenuClassTmp.buyagainflag = 0;
                                    orderCtl.MenuCls = MenuClassTmp;
                                    orderCtl.LocalCtl();
                                }
                                break;
                            }
                        }
                    }
                }
                foreach (MenuClass menuClsTmp in getMenuListTmp)
                {
                    foreach (object obj in gdOrder.Children)
                    {
                        if (obj.GetType() != typeof(GroupControl))
                        {
                            var orderCtl = obj as OrderControl;
                            // Here a row must match both buyAgainID and billdetailedid, since
                            // several rows can share one buy-again id.
                            if (orderCtl.MenuCls.buyAgainID == menuClsTmp.buyAgainID && orderCtl.MenuCls.billdetailedid == menuClsTmp.billdetailedid)
                            {
                                orderCtl.MenuCls = menuClsTmp;
                                orderCtl.LocalCtl();
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog("DeleteZaiMaiDishes出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Reads the grid back into MenuClass objects in display order. Mode 0 and any value other
        /// than 1 or 2 return all rows; 1 returns only unordered rows; 2 returns only ordered rows.
        /// Mode 2 skips setToppingordersVoid. An error returns an empty list.
        /// </summary>
        private List<MenuClass> returngdOrderList(int isnoalreadyInt)
        {
            try
            {
                List<MenuClass> MenuClassList = new List<MenuClass>();
                foreach (object obj in gdOrder.Children)
                {
                    if (obj.GetType() == typeof(GroupControl))
                    {
                        // Group headers become marker entries with id -10086, packid from the
                        // control's Tag and uuid from its Name. They are included in every mode.
                        MenuClassList.Add(new MenuClass()
                        {
                            id = -10086,
                            packid = ((GroupControl)obj).Tag.ToString(),
                            uuid = ((GroupControl)obj).Name.ToString()
                        });
                    }
                    else
                    {
                        var orderCtl = obj as OrderControl;
                        if (isnoalreadyInt == 0)
                        {
                            setToppingordersVoid(orderCtl.MenuCls);
                            MenuClassList.Add(orderCtl.MenuCls);
                        }
                        else if (isnoalreadyInt == 1)
                        {
                            if (orderCtl.MenuCls.alreadyorderdishes == 0)
                            {
                                setToppingordersVoid(orderCtl.MenuCls);
                                MenuClassList.Add(orderCtl.MenuCls);
                            }
                        }
                        else if (isnoalreadyInt == 2)
                        {
                            if (orderCtl.MenuCls.alreadyorderdishes == 1)
                            {
                                MenuClassList.Add(orderCtl.MenuCls);
                            }
                        }
                        else
                        {
                            setToppingordersVoid(orderCtl.MenuCls);
                            MenuClassList.Add(orderCtl.MenuCls);
                        }
                    }
                }
                return MenuClassList;
            }
            catch (Exception ex)
            {
                WriteLog("returngdOrderList出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return new List<MenuClass>();
            }
        }

        /// <summary>
        /// Clears the highlight background of the remark panel and of every topping detail control
        /// in the given row grid.
        /// </summary>
        private void AllNone(Grid grdOrderc)
        {
            var spTopping = grdOrderc.FindName("spTopping") as StackPanel;
            var spBeiZhu = grdOrderc.FindName("spBeiZhu") as StackPanel;
            spBeiZhu.Background = null;
            if (spTopping.Children.Count > 0)
            {
                for (int i = 0; i < spTopping.Children.Count; i++)
                {
                    var KCToppingDetailCtl = spTopping.Children[i] as KCToppingDetailControl;
                    KCToppingDetailCtl.Background = null;
                }
            }
        }
    }
}
