/*
 * Adds a tapped dish to the order cart and reopens the topping window for a cart line that is
 * being edited. The add path checks permission and sold-out state, then runs whichever dialogs the
 * dish needs: price change, weighing, unit and practice choice, toppings, package details or the
 * temporary-dish window. Each dialog's OnSuccessed callback writes its choices into window-level
 * fields such as toppingsChoiceList, getFormReturnsCls, dishSecendList and the remark editor.
 * grdOrderAdd then reads those fields, so they are cleared before the dialogs run and again after
 * the line is added. A per-unit purchase limit on special-offer dishes can split one tap into two
 * cart lines. The edit path keeps a line's buy-free and buy-again marks and copies them onto the
 * toppings chosen again; a helper looks up the buy-again rule for that.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.FastFood.FastFoodControl;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.dishes;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using getDishesPackReturnsList_P = PelvaVia.Catering.Models.Returns.getDishesPackReturnsList;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    /// <summary>
    /// SettleAccountsKCMain.xaml 的交互逻辑
    /// </summary>
    public partial class SettleAccountsKCMain : Window, IPluginHost
    {
        #region 添加菜品到购物车

        /// <summary>
        /// 查询且点菜
        /// </summary>
        /// <param name="sender">菜品类</param>
        /// <param name="DishesCounti">菜品数量</param>
        private void DishesOrMnemonicDishesMouseDown(DishesClass sender, double DishesCounti, double DishesCzCounti)
        {
            // Any exception in the add flow is only written to the log, so the cashier sees no
            // message and the shared fields may be left half filled.
            try
            {
                //删除菜品备注编辑器
                dishesApiClass.ClsdishesEditorremark();
                // Clears the editors and topping state left over from the previous tap before this
                // tap's dialogs start writing into the shared fields.
                dishesApiClass.ClsdishesChangNameEdit();
                ToppingRelevantClear();
                // Without the SpotDishes privilege nothing below runs and only a toast is shown.
                if (APICommons.ValidatePrivilege("SpotDishes"))
                {
                    //菜品信息
                    DishesClass DishesSenderCls = sender;
                    //菜品规格，做法，备注等选择后返回值
                    bool ToppingAddOrEditFlag = false, packflag = false, taocanflag = false, dishesPackageDetailToppingbool = false;
                    // Keeps the first unit's prices because the temporary-dish callback overwrites
                    // them on the shared dish object; they are written back at the end of the add
                    // flow and when the temporary path is cancelled.
                    double prices = DishesSenderCls.dishesdns[0].price,
                        pricesa = DishesSenderCls.dishesdns[0].pricea;
                    // A guqingflag of -2 stops the order with a toast, so no line is added and no
                    // dialog opens.
                    if (DishesSenderCls.guqingflag == -2)
                    {
                        Toast.makeText(grdDishes, Application.Current.TryFindResource("str_Thedishhasbeensoldoutpleasechooseotherdishes").ToString()).show();
                        txtQuantitynoAmountOrdernoCler();
                        return;
                    }
                    // A dishesChangnameFlag of 0 takes the normal dish path; any other value takes
                    // the temporary-dish path, where the cashier types a name and a price.
                    if (DishesSenderCls.dishesChangnameFlag == 0)
                    {
                        #region 打开改价窗口
                        // When the price-change dialog is cancelled, the tap ends before any other
                        // dialog opens.
                        if (DishesSenderCls.dishesChangpriceFlag == 1)
                        {
                            if (!OpendishesChangPriceWin(DishesSenderCls))
                            {
                                txtQuantitynoAmountOrdernoCler();
                                return;
                            }
                        }
                        #endregion

                        #region 打开称重窗口
                        if (DishesSenderCls.dishesWeighing == 1)
                        {
                            // A nonzero DishesCzCounti from the caller is used as the weight and
                            // the weighing window is skipped; zero makes the cashier weigh the
                            // dish in the window.
                            if (DishesCzCounti == 0)
                            {
                                //打开清口窗口
                                if (!OpendishesWeighWin(DishesSenderCls))
                                {
                                    txtQuantitynoAmountOrdernoCler();
                                    return;
                                }
                            }
                            else
                            {
                                CzCount = DishesCzCounti;
                            }
                        }
                        #endregion

                        #region 判断是否有规格,如果是有二维码菜品，就不弹窗口
                        // More than one unit or more than one practice needs a choice. The topping
                        // window is used only when the dish has toppings and the quantity's string
                        // form passes Patterns.IsInt; otherwise only units and practices are
                        // offered.
                        if (DishesSenderCls.dishesdns.Count > 1 || DishesSenderCls.dishesDps.Count > 1)
                        {
                            //获取备注
                            dishSecendList = DishesMethodClass.setReportcategoryListsV2remarkgroups(BasicsStaticInformationClass.reportcategoryLists_V2, DishesSenderCls.dishesRcid, DishesSenderCls.tpids);
                            //加料
                            //判断是否加料，如果存在，打开选择加料窗口
                            if (DishesMethodClass.getToppingBool(DishesSenderCls.tpids) && Patterns.IsInt(DishesCounti.ToString()))
                            {
                                //打开选择加料窗口
                                if (OpenTopPingGroupsWindow(DishesCounti, DishesSenderCls, out dishesPackageDetailToppingbool))
                                    ToppingAddOrEditFlag = true;
                                else
                                {
                                    // Cancelling the topping window aborts the tap without adding
                                    // a line.
                                    txtQuantitynoAmountOrdernoCler();
                                    return;
                                }
                            }
                            else
                            {
                                // A false result does not return here: ToppingAddOrEditFlag stays
                                // false, so grdOrderAdd is skipped, but the later steps still run.
                                if (OpenDishesUnitPractices(DishesSenderCls))
                                    ToppingAddOrEditFlag = true;
                            }
                        }
                        else if (DishesSenderCls.dishesPackFlag == 1)
                        {
                            //打开套餐
                            dishesEditorFromcls.DisheschangPrice = DishesSenderCls.dishesdns[0].price;
                            // Builds the package request from the dish id, the table number,
                            // sellflag 1 and the dining type.
                            dishesPackRequestsClass DPRCls = new dishesPackRequestsClass();
                            DPRCls.pdid = DishesSenderCls.dishesId;
                            DPRCls.tableno = FastFoodClass.KCtableNo;
                            DPRCls.sellflag = 1;
                            // int.Parse throws if KCType.Tag does not hold an integer string; the
                            // outer catch then logs the error and the tap adds nothing.
                            DPRCls.dningtype = int.Parse(KCType.Tag.ToString());
                            int dpFlag;
                            string dpMessage = "";
                            List<getDishesPackReturnsClass> getDishesPackReturnsList = dishesApiClass.getDishesPackReturns(DPRCls, out dpFlag, out dpMessage);

                            //为套餐，要判断是否有子菜品为称重，现价称等菜品。
                            if (dpFlag == 1)
                            {
                                // The loop sets taocanflag if any child has a pdtype other than 1,
                                // and dishesPackageDetailToppingbool if any child has toppings.
                                // dishSecendList is overwritten on each pass, so the last child's
                                // remark groups are the ones kept.
                                taocanflag = false;
                                dishesPackageDetailToppingbool = false;
                                foreach (var dpItem in getDishesPackReturnsList)
                                {
                                    if (dpItem.pdtype != 1)
                                    {
                                        taocanflag = true;
                                    }
                                    //获取备注
                                    dishSecendList = DishesMethodClass.setReportcategoryListsV2remarkgroups(BasicsStaticInformationClass.reportcategoryLists_V2, dpItem.rcId, dpItem.tpids);
                                    //加料
                                    //判断是否加料，如果存在，打开选择加料窗口
                                    if (dpItem.tpids.Count > 0)
                                    {
                                        dishesPackageDetailToppingbool = true;
                                    }
                                }
                                //打开加料窗口
                                if (taocanflag || dishesPackageDetailToppingbool)
                                {
                                    // sender and DishesSenderCls are the same object, so the
                                    // quantity is stored on the dish before the package-detail
                                    // window reads it.
                                    sender.packageCount = DishesCounti;
                                    if (OpenDishesPackageDetail(DishesSenderCls, 1, 1, 0, 1))
                                    {
                                        ToppingAddOrEditFlag = true;
                                        packflag = true;
                                    }
                                    else
                                    {
                                        txtQuantitynoAmountOrdernoCler();
                                        return;
                                    }
                                }
                                else
                                {
                                    // When a package has nothing to choose it is added straight
                                    // away, but only if the entered quantity is 9999 or less.
                                    if (getDoubleQuantitynoAmountOrderno() > 9999)
                                    {
                                        Toast.makeText(grdDishes, Application.Current.TryFindResource("str_Maximumshare999").ToString()).show();
                                        txtQuantitynoAmountOrdernoCler();
                                        return;
                                    }
                                    ToppingAddOrEditFlag = true;
                                    packflag = true;
                                    // The new list is replaced on the next line; the package's
                                    // child lines are built from the returned children and kept in
                                    // the static getDishesPackReturnList with the quantity.
                                    getDishesPackReturnsList_P.getDishesPackReturnList = new List<MenuClass>();
                                    getDishesPackReturnsList_P.getDishesPackReturnList = dishesApiClass.getDishesPackList(getDishesPackReturnsList, DishesSenderCls, DishesCounti);
                                    getDishesPackReturnsList_P.packageCount = getDoubleQuantitynoAmountOrderno();
                                }
                            }
                            else
                            {
                                // Any dpFlag other than 1 shows the server's message and aborts
                                // the tap.
                                Toast.makeText(grdDishes, dpMessage).show();
                                txtQuantitynoAmountOrdernoCler();
                                return;
                            }
                        }
                        else
                        {
                            //判断是否加料，如果存在，打开选择加料窗口
                            if (OpenTopPingGroupsWindow(DishesCounti, DishesSenderCls, out dishesPackageDetailToppingbool))
                                ToppingAddOrEditFlag = true;
                            else
                            {
                                txtQuantitynoAmountOrdernoCler();
                                return;
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        //打开关闭键盘
                        CloseKeyboards();
                        //获取备注
                        dishSecendList = DishesMethodClass.setReportcategoryListsV2remarkgroups(BasicsStaticInformationClass.reportcategoryLists_V2, DishesSenderCls.dishesRcid, DishesSenderCls.tpids);
                        //打开临时菜窗口
                        #region 打开临时菜窗口

                        WriteLog("打开临时菜窗口");
                        // Opens the temporary-dish window as a modal dialog over this window at
                        // 0.7 background opacity.
                        TemporaryWindow TemporaryWindowshow = new TemporaryWindow(DishesSenderCls)
                        {
                            Owner = this,
                            Background = { Opacity = 0.7 },
                            ShowInTaskbar = false
                        };
                        // The entered name replaces the dish name, and the entered price is
                        // written to both price and pricea as well as KeGaiJiaPrice. These changes
                        // land on the shared dish object.
                        TemporaryWindowshow.OnSuccessed += ((string dishName, string dishPrice) =>
                          {
                              DishesSenderCls.dishesName = dishName;
                              DishesSenderCls.dishesdns[0].pricea = KeGaiJiaPrice = Convert.ToDouble(dishPrice);
                              DishesSenderCls.dishesdns[0].price = Convert.ToDouble(dishPrice);
                          });
                        // A cancelled temporary-dish dialog returns at once, before the prices
                        // saved at the start are written back.
                        if (TemporaryWindowshow.ShowDialog() == false) return;
                        ToppingAddOrEditFlag = true;
                        if (DishesSenderCls.dishesWeighing == 1)
                        {
                            //打开清口窗口
                            if (!OpendishesWeighWin(DishesSenderCls))
                            {
                                // A cancelled weighing puts back the prices saved at the start,
                                // undoing the temporary price from the callback.
                                DishesSenderCls.dishesdns[0].pricea = pricesa;
                                DishesSenderCls.dishesdns[0].price = prices;
                                txtQuantitynoAmountOrdernoCler();
                                return;
                            }
                        }
                        // Toppings on a temporary dish follow the same whole-number rule as normal
                        // dishes; a cancel restores the prices and ends the tap.
                        if (DishesMethodClass.getToppingBool(DishesSenderCls.tpids) && Patterns.IsInt(DishesCounti.ToString()))
                        {
                            //打开选择加料窗口
                            if (OpenTopPingGroupsWindow(DishesCounti, DishesSenderCls, out dishesPackageDetailToppingbool))
                                ToppingAddOrEditFlag = true;
                            else
                            {
                                DishesSenderCls.dishesdns[0].pricea = pricesa;
                                DishesSenderCls.dishesdns[0].price = prices;
                                txtQuantitynoAmountOrdernoCler();
                                return;
                            }
                        }
                        //加料编辑器
                        if (toppingsChoiceList.Count > 0 && dishesChangNameEditFromcls.count > 1)
                        {
                            // When the name-edit count is above 1, each chosen topping is repeated
                            // that many times in order. For example, toppings [A, B] with a count
                            // of 3 become A, A, A, B, B, B.
                            List<Toppings> toppingTmpList = new List<Toppings>();
                            for (int i = 0; i < toppingsChoiceList.Count; i++)
                            {
                                for (int r1 = 0; r1 < dishesChangNameEditFromcls.count; r1++)
                                {
                                    toppingTmpList.Add(toppingsChoiceList[i]);
                                }
                            }
                            toppingsChoiceList.Clear();
                            toppingsChoiceList = toppingTmpList;
                        }
                        #endregion
                    }

                    #region 菜品添加到购物车
                    // Each tap gets a new 32-hex-digit id in the "N" format. It is stored in both
                    // fields whether or not a line is added.
                    packagedetailed = Guid.NewGuid().ToString("N");
                    Indexpackagedetailed = packagedetailed;
                    // Only a dialog path that finished successfully sets this flag; otherwise no
                    // cart line is added.
                    if (ToppingAddOrEditFlag)
                    {
                        // A single-unit dish reads the special-offer mark from its only unit. A
                        // multi-unit dish reads the unit chosen in the topping window callback,
                        // through getFormReturnsCls.
                        int dishSpecialOffer = 0;
                        if (DishesSenderCls.dishesdns.Count == 1)
                        {
                            dishSpecialOffer = DishesSenderCls.dishesdns[0].specialOffer;
                        }
                        else
                        {
                            dishSpecialOffer = getFormReturnsCls.raddnSpecialOffer;
                        }
                        if (dishSpecialOffer == 1)
                        {
                            // The offer limit, the chosen unit and the counts are all doubles, so
                            // fractional quantities take part in the limit.
                            double dishesspinmaxcount = 0;//营销活动可购买数量
                            double dnid = 0;//菜品做法
                            double alreadycountTmp = 0;//初时化
                            double syalreadycountTmp = 0;//剩余营销活动可购买数量
                            if (DishesSenderCls.dishesdns.Count == 1)
                            {
                                dishesspinmaxcount = DishesSenderCls.dishesdns[0].limitnum;
                                dnid = DishesSenderCls.dishesdns[0].dnid;
                            }
                            else
                            {
                                dishesspinmaxcount = getFormReturnsCls.raddnlimitnum;
                                dnid = getFormReturnsCls.raddnTabIndex;
                            }

                            // Sums the quantities already in the cart for this dish number and
                            // unit, counting only lines with freeflag 0, byDishesId 0,
                            // specialOffer 1 and mealmarkflag 0.
                            foreach (MenuClass item in returngdOrderList(0).Where(o => o.dishesNo == DishesSenderCls.dishesNo && o.dnId == dnid && o.freeflag == 0 && o.byDishesId == 0 && o.specialOffer == 1 && o.mealmarkflag == 0).ToList())
                            {
                                alreadycountTmp += item.count;
                            }

                            // Remaining allowance is the limit minus the quantity already in the
                            // cart. For example, a limit of 5 with 3 in the cart leaves 2.
                            syalreadycountTmp = dishesspinmaxcount - alreadycountTmp;

                            // With 2 remaining, a tap of 2 or less is added as a single line.
                            if (DishesCounti <= syalreadycountTmp)
                            {
                                grdOrderAdd(DishesSenderCls, DishesCounti, menuc, packflag, taocanflag, dishesPackageDetailToppingbool, 100, toppingsChoiceList);
                            }
                            else
                            {
                                // Allowance exhausted at zero or below: the whole quantity is still
                                // added as one line; grdOrderAdd receives the same arguments as in
                                // the in-limit case.
                                if (syalreadycountTmp <= 0)
                                {
                                    grdOrderAdd(DishesSenderCls, DishesCounti, menuc, packflag, taocanflag, dishesPackageDetailToppingbool, 100, toppingsChoiceList);
                                }
                                else
                                {
                                    // Quantity exceeds the allowance: split into two lines.
                                    // Example: allowance 2, tap 5 adds a line of 2 and then a line
                                    // of 3.
                                    grdOrderAdd(DishesSenderCls, syalreadycountTmp, menuc, packflag, taocanflag, dishesPackageDetailToppingbool, 100, toppingsChoiceList);
                                    grdOrderAdd(DishesSenderCls, DishesCounti - syalreadycountTmp, menuc, packflag, taocanflag, dishesPackageDetailToppingbool, 100, toppingsChoiceList);
                                }
                            }
                        }
                        else
                        {
                            // A dish that is not a special offer is always added as a single line
                            // with the full quantity.
                            grdOrderAdd(DishesSenderCls, DishesCounti, menuc, packflag, taocanflag, dishesPackageDetailToppingbool, 100, toppingsChoiceList);
                        }
                    }

                    #region 菜品调菜

                    // This check reads the first unit's specialOffer, not the chosen unit's.
                    // dishesTurnDishesgdOrderAdd also runs when no line was added above.
                    if (DishesSenderCls.dishesdns[0].specialOffer == 0)
                    {
                        dishesTurnDishesgdOrderAdd(DishesSenderCls, packflag);
                    }

                    #endregion

                    // Clears the shared editor and topping state again, so the next tap or edit
                    // does not pick up this dish's choices.
                    dishesApiClass.ClsdishesEditorremark();
                    dishesApiClass.ClsdishesChangNameEdit();
                    ToppingRelevantClear();

                    // Puts back the first unit's prices, which the temporary-dish callback may
                    // have changed on the shared dish object.
                    DishesSenderCls.dishesdns[0].pricea = pricesa;
                    DishesSenderCls.dishesdns[0].price = prices;

                    #endregion
                }
                else
                {
                    Toast.makeText(grdDishes, Application.Current.TryFindResource("str_Youhavenopermissiontoorder").ToString()).show();
                }
            }
            catch (Exception ex)
            {
                // Logs the source, inner exception, message and stack trace joined together in one
                // line.
                WriteLog("DishesOrMnemonicDishesMouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        /// <summary>
        /// Fills toppingList with every entry of setRequestsClass.toppingslist whose tpid matches
        /// one of the given ids. A null list leaves toppingList empty, and a repeated id adds its
        /// topping again.
        /// </summary>
        private void GetDishTopping(List<DishesTpid> tpids)
        {
            toppingList.Clear();
            if (tpids != null)
            {
                for (int i = 0; i < tpids.Count; i++)
                {
                    for (int j = 0; j < setRequestsClass.toppingslist.Count; j++)
                    {
                        if (tpids[i].tpid == setRequestsClass.toppingslist[j].tpid)
                        {
                            toppingList.Add(setRequestsClass.toppingslist[j]);
                        }
                    }
                }
            }
        }

        #region 判断是否加料


        /// <summary>
        /// 打开加料窗口
        /// </summary>
        /// <param name="DishesCounti">菜品数量</param>
        /// <param name="DishesSenderCls">菜品信息</param>
        /// <param name="dishesPackageDetailToppingbool">判断套餐选择，为True则为套餐窗口点击</param>
        /// <returns></returns>
        private bool OpenTopPingGroupsWindow(double DishesCounti, DishesClass DishesSenderCls, out bool dishesPackageDetailToppingbool)
        {
            // Returns whether the add may go on, opening at most one dialog. The topping window
            // opens only if one of the dish's toppings belongs to a group whose selectflag is not
            // 2; otherwise the method falls back to unit and practice choice, then to remarks.
            bool hasSelectableToppingGroup = false;
            dishesPackageDetailToppingbool = false;
            //清空加料
            toppingList.Clear();
            //清空备注
            beizhuList.Clear();
            //获取备注
            dishSecendList = DishesMethodClass.setReportcategoryListsV2remarkgroups(BasicsStaticInformationClass.reportcategoryLists_V2, DishesSenderCls.dishesRcid, DishesSenderCls.tpids);
            //判断是否加料，如果存在，打开选择加料窗口
            if (DishesMethodClass.getToppingBool(DishesSenderCls.tpids))
            {
                // With no topping groups loaded, no topping can qualify, so the window is not
                // shown.
                if (setRequestsClass.toppinggroups.Count > 0)
                {
                    GetDishTopping(DishesMethodClass.getToppingList(DishesSenderCls.tpids));
                    for (int i = 0; i < toppingList.Count; i++)
                    {
                        for (int j = 0; j < setRequestsClass.toppinggroups.Count; j++)
                        {
                            // The inner loop stops at the first group that matches this topping
                            // and is selectable; setting false on a miss only affects the pass for
                            // this topping. The outer loop then stops as soon as one topping
                            // qualifies.
                            if (toppingList[i].remarkid == setRequestsClass.toppinggroups[j].groupid && setRequestsClass.toppinggroups[j].selectflag != 2)
                            {
                                hasSelectableToppingGroup = true;
                                break;
                            }
                            else
                            {
                                hasSelectableToppingGroup = false;
                            }
                        }
                        if (hasSelectableToppingGroup)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    hasSelectableToppingGroup = false;
                }
            }
            else
            {
                hasSelectableToppingGroup = false;
            }
            // A quantity that fails Patterns.IsInt never opens the topping window, even when there
            // are selectable groups.
            if (hasSelectableToppingGroup && Patterns.IsInt(DishesCounti.ToString()))
            {
                KeyBoards_Close();
                // Tells the caller that the topping window was opened; the caller passes this on
                // to grdOrderAdd.
                dishesPackageDetailToppingbool = true;
                WriteLog("打开TopPingGroupsWindow窗口");
                // Starts with no chosen toppings and passes remarks with a dnid other than 9999.
                // The last argument is true only when the dish's byDishesId is 0.
                TopPingGroupsWindow TopPingGroupsWindowshow = new TopPingGroupsWindow(new List<Toppings>(), DishesMethodClass.getToppingList(DishesSenderCls.tpids),
                            dishesApiClass.RemarkList().Where(o => o.dnid != 9999).ToList(),
                            dishesApiClass.RemarkTypeList(),
                            BasicsStaticInformationClass.getpracticeCategoryCls, 1, 0, dishSecendList,
                            DishesSenderCls.dishesdns, DishesSenderCls.dishesDps, DishesSenderCls.dishesRcid,
                            DishesSenderCls.dishesName, new MenuClass(), DishesSenderCls.byDishesId == 0 ? true : false)
                {
                    Owner = this,
                    ShowInTaskbar = false,
                    Background = { Opacity = 0 }
                };
                // The callback only fills shared fields; the caller reads them after ShowDialog
                // returns.
                TopPingGroupsWindowshow.OnSuccessed += ((List<MenuDishesPrice> unitList,
                    List<disheprice> practiceList,
                    List<Toppings> toppingsList,
                    List<Remarks> remaksList,
                    string remarkStrTmp,
                    int dengJiaoTmpFlag) =>
                {
                    unitChoiceList = unitList;
                    // For multi-unit dishes the first chosen unit is copied into
                    // getFormReturnsCls, which the caller reads for the special-offer mark, the
                    // limit and the unit id. Single-unit dishes leave getFormReturnsCls unchanged.
                    if (DishesSenderCls.dishesdns.Count > 1)
                    {
                        if (unitChoiceList.Count > 0)
                        {
                            getFormReturnsCls.raddnTabIndex = unitChoiceList[0].dnid;
                            getFormReturnsCls.raddnprice = unitChoiceList[0].price;
                            getFormReturnsCls.raddnpricea = unitChoiceList[0].pricea;
                            getFormReturnsCls.raddnmemberprice = unitChoiceList[0].memberprice;
                            getFormReturnsCls.raddnname = unitChoiceList[0].dnname;
                            getFormReturnsCls.raddnSpecialOffer = unitChoiceList[0].specialOffer;
                            getFormReturnsCls.raddnOrderPrice = unitChoiceList[0].ordercommission;
                            getFormReturnsCls.raddnDeliveryPrice = unitChoiceList[0].deliverycommission;
                            getFormReturnsCls.raddnChefPrice = unitChoiceList[0].cookcommission;
                            getFormReturnsCls.raddnlimitnum = unitChoiceList[0].limitnum;
                            getFormReturnsCls.raddnradecost = unitChoiceList[0].radecost;
                            getFormReturnsCls.raddnpacking = unitChoiceList[0].packing;
                        }

                    }
                    DPracticeTmpList = practiceList;
                    // Passes the tapped quantity to ToppingBLL.setListToppings, so the chosen
                    // toppings are built for that quantity.
                    toppingsChoiceList = DishesMethodClass.setToppingListTmp(ToppingBLL.setListToppings(toppingsList, 1, DishesCounti));
                    remaksChoiceList = remaksList;
                    DengJiaoFlag = dengJiaoTmpFlag;
                    // Chosen remark names are joined with a full-width "；". For example, an empty
                    // remark with A and B chosen becomes "A；B", and an existing remark gets the
                    // names added after it.
                    if (remaksChoiceList.Count > 0)
                    {
                        for (int j = 0; j < remaksChoiceList.Count; j++)
                        {
                            if (dishesEditorFromcls.remark == "")
                            {
                                dishesEditorFromcls.remark += remaksChoiceList[j].dnname;
                            }
                            else
                            {
                                dishesEditorFromcls.remark = dishesEditorFromcls.remark + "；" + remaksChoiceList[j].dnname;
                            }
                        }
                    }
                });
                // ShowDialog returns a nullable bool, and .Value turns it into the method's
                // result.
                bool? result = TopPingGroupsWindowshow.ShowDialog();
                if (result.Value)
                {
                    return true;
                }
                else
                    return false;
            }
            else
            {
                // Resets the chosen toppings so grdOrderAdd gets an empty list rather than one
                // left from an earlier dish.
                toppingsChoiceList = new List<Toppings>();
                //判断是否多规格及做法，如果存在，打开选择规格窗口
                if (DishesSenderCls.dishesdns.Count > 1 || DishesSenderCls.dishesDps.Count > 1)
                {
                    if (OpenDishesUnitPractices(DishesSenderCls))
                    {
                        return true;
                    }
                    else
                        return false;
                }
                // Remarks are offered only when the first remark category has a group whose
                // selectflag is not 2. With no categories, or none selectable, the add goes ahead
                // without a dialog.
                List<reportcategory> dishesRemarkList = dishesApiClass.getDishRemark(DishesSenderCls.dishesRcid, DishesSenderCls.tpids);
                if (dishesRemarkList.Count > 0)
                {
                    if (dishesRemarkList[0].remarkgroups.Where(o => o.selectflag != 2).Count() > 0)
                    {
                        if (OpenPackRemark(DishesSenderCls))
                        {
                            return true;
                        }
                        else
                            return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
        }

        #endregion
        //备注选择
        #region 判断是否备注

        /// <summary>
        /// 打开备注窗口
        /// </summary>
        /// <param name="dishesClass">打开菜类</param>
        private bool OpenPackRemark(DishesClass dishesClass)
        {
            try
            {
                CloseKeyboards();
                WriteLog("打开PackRemarks窗口");
                // Opens the remarks window as a modal dialog with both bool options false.
                PackRemarks PackRemarkshow = new PackRemarks(dishesClass, false, false)
                {
                    Owner = this,
                    Background = { Opacity = 0.7 },
                    ShowInTaskbar = false
                };
                // The dialog's result becomes the return value; the caller treats false as a
                // cancel.
                return PackRemarkshow.ShowDialog().Value;
            }
            catch (Exception ex)
            {
                // A failure to open the window is logged and reported as false, so the caller
                // aborts as if the cashier had cancelled.
                WriteLog("OpenPackRemark出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return false;
            }
        }

        #endregion

        #region 菜品编辑

        /// <summary>
        /// Reopens the topping window for an existing cart line. When winfrom is passed on, the
        /// line itself is the window's starting selection. Returns the dialog result; the new
        /// choices are left in the shared fields for the caller to apply.
        /// </summary>
        private bool EditTopPingGroupsWindowVoid(int winfrom, MenuClass MenuClassTmp)
        {
            // Defaults are: not free, no reason, no buy-again, and a discount of 100. A null
            // toppingsList keeps these defaults.
            int ToppingIsbuyfreeflag = 0; string ToppingIsbuyfreeRemark = "";
            int ToppingIsbuyagainflag = 0; double ToppingIsbuyagaindiscount = 100;
            if (MenuClassTmp.toppingsList != null)
            {
                if (MenuClassTmp.toppingsList.Count > 0)
                {
                    // For a line with a nonzero byDishesId, the free flag and reason are taken
                    // from its first existing topping.
                    if (MenuClassTmp.byDishesId != 0)
                    {
                        ToppingIsbuyfreeflag = MenuClassTmp.toppingsList[0].isbuyfreeflag;
                        ToppingIsbuyfreeRemark = MenuClassTmp.toppingsList[0].reason;
                    }

                    // For a line with buyagainflag 2, the buy-again flag and discount are taken
                    // from its first existing topping.
                    if (MenuClassTmp.buyagainflag == 2)
                    {
                        ToppingIsbuyagainflag = MenuClassTmp.toppingsList[0].isbuyagainflag;
                        ToppingIsbuyagaindiscount = MenuClassTmp.toppingsList[0].discount;
                    }
                }
                else
                {
                    // A line with no toppings yet gets its flags from the helper lookups instead,
                    // so toppings added now can still inherit them.
                    if (MenuClassTmp.byDishesId != 0)
                    {
                        ToppingIsbuyfreeflag = getToppingIsBeneFitflagAndDiscount(MenuClassTmp);
                        ToppingIsbuyfreeRemark = "";
                    }
                    if (MenuClassTmp.buyagainflag == 2)
                    {
                        int ToppingIsbuyagainflagTmp = 0;
                        double ToppingIsbuyagaindiscountTmp = 100;
                        getToppingIsbuyagainflagAndDiscount(MenuClassTmp, out  ToppingIsbuyagainflagTmp, out  ToppingIsbuyagaindiscountTmp);
                        ToppingIsbuyagainflag = ToppingIsbuyagainflagTmp;
                        ToppingIsbuyagaindiscount = ToppingIsbuyagaindiscountTmp;
                    }
                }
            }

            // The flags are taken before the shared topping state is cleared and the line's remark
            // groups are loaded.
            ToppingRelevantClear();
            //备注
            dishSecendList = DishesMethodClass.setReportcategoryListsV2remarkgroups(BasicsStaticInformationClass.reportcategoryLists_V2, MenuClassTmp.rcId, MenuClassTmp.tpids);

            // This local list shadows the field of the same name and holds only the line's current
            // unit, so the window offers just that unit.
            List<MenuDishesPrice> unitChoiceList = new List<MenuDishesPrice>() {
                    new MenuDishesPrice()
                    {
                        dnid=MenuClassTmp.dnId,
                        dnname=MenuClassTmp.dnname,
                        cookcommission=MenuClassTmp.chefPrice,
                        ordercommission=MenuClassTmp.orderPrice,
                        deliverycommission=MenuClassTmp.deliveryPrice,
                        radecost=MenuClassTmp.ratedcost,
                        packing=MenuClassTmp.packing,
                        specialOffer=MenuClassTmp.specialOffer,
                        limitnum=MenuClassTmp.limitnum,
                        memberprice=MenuClassTmp.memberprice,
                        pricea=MenuClassTmp.pricea,
                        price=MenuClassTmp.price
                    }
            };
            //下单做法
            if (MenuClassTmp.orderPractices.Count > 0 && dishepriceList.Count > 0)
            {
                // Marks each practice in dishepriceList as chosen if the line already ordered it.
                // For example, ordered [p2] over [p1, p2] gives p1 0 and p2 1. If either list is
                // empty, the old isChoice values are left as they are.
                for (int j = 0; j < dishepriceList.Count; j++)
                {
                    for (int k = 0; k < MenuClassTmp.orderPractices.Count; k++)
                    {
                        if (MenuClassTmp.orderPractices[k].practiceid == dishepriceList[j].practiceid)
                        {
                            dishepriceList[j].isChoice = 1;
                            break;
                        }
                        else
                        {
                            dishepriceList[j].isChoice = 0;
                        }
                    }
                }
            }
            WriteLog("打开TopPingGroupsWindow1窗口");
            // The line's current toppings are passed in as the starting selection, and the line
            // itself is passed for reference.
            TopPingGroupsWindow TopPingGroupsWindowshow = new TopPingGroupsWindow(MenuClassTmp.toppingsList, DishesMethodClass.getToppingList(MenuClassTmp.tpids),
    dishesApiClass.RemarkList().Where(o => o.dnid != 9999).ToList(),
    dishesApiClass.RemarkTypeList(),
    BasicsStaticInformationClass.getpracticeCategoryCls, 1, winfrom, dishSecendList, unitChoiceList, dishepriceList, MenuClassTmp.rcId, MenuClassTmp.dishesname, MenuClassTmp, true)
            {
                Owner = this,
                ShowInTaskbar = false,
                Background = { Opacity = 0 }
            };
            // Unlike the add path, this callback does not update getFormReturnsCls or the remark
            // editor text.
            TopPingGroupsWindowshow.OnSuccessed += ((List<MenuDishesPrice> unitList,
                    List<disheprice> practiceList,
                    List<Toppings> toppingsList,
                    List<Remarks> remaksList,
                    string remarkStrTmp,
                    int dengJiaoTmpFlag) =>
            {
                toppingsChoiceList = new List<Toppings>();
                // Toppings are rebuilt for a quantity of 1, not for the line's quantity.
                toppingsChoiceList = DishesMethodClass.setToppingListTmp(ToppingBLL.setListToppings(toppingsList, 1, 1));

                // Toppings on a free line are marked free too: isfree 2, the line's reason, and
                // isbuyfreeflag 1.
                if (ToppingIsbuyfreeflag != 0)
                {
                    foreach (var topping in toppingsChoiceList)
                    {
                        topping.isfree = 2;
                        topping.reason = ToppingIsbuyfreeRemark;
                        topping.isbuyfreeflag = 1;
                    }
                }

                // On a buy-again line every topping gets the rule's discount, with dandiscountflag
                // cleared and isbuyagainflag set.
                if (ToppingIsbuyagainflag != 0)
                {
                    foreach (var topping in toppingsChoiceList)
                    {
                        topping.discount = ToppingIsbuyagaindiscount;
                        topping.dandiscountflag = 0;
                        topping.isbuyagainflag = 1;
                    }
                }

                DPracticeTmpList = practiceList;
                // After the flags are stamped, the toppings are passed with the line to
                // ToppingClass.setEditToppingFreeflagOrDiscountVoid.
                ToppingClass.setEditToppingFreeflagOrDiscountVoid(MenuClassTmp, toppingsChoiceList);
                remaksChoiceList = remaksList;
                DengJiaoFlag = dengJiaoTmpFlag;
            });
            bool? result = TopPingGroupsWindowshow.ShowDialog();
            // The dialog result is returned as is; the chosen toppings, practices, remarks and
            // DengJiaoFlag stay in the shared fields.
            return result.Value;
        }

        /// <summary>
        /// 获取加料买赠表标识和折扣(编辑使用)
        /// </summary>
        /// <param name="MenuClasstmp">购物车菜类</param>
        /// <param name="ToppingIsbuyagainflagTmp">买赠标识</param>
        /// <param name="ToppingIsbuyagaindiscountTmp">折扣值</param>
        void getToppingIsbuyagainflagAndDiscount(MenuClass MenuClasstmp, out int ToppingIsbuyagainflagTmp, out double ToppingIsbuyagaindiscountTmp)
        {
            // Starts from the defaults of no buy-again and a discount of 100, which are kept
            // unless a rule is found.
            try
            {
                ToppingIsbuyagainflagTmp = 0;
                ToppingIsbuyagaindiscountTmp = 100;
                // Finds the buy-again rule whose benefit dish is this line's dish and whose
                // trigger dish is the dish of the cart line with buyAgainID equal to this line's
                // buyAgainA. The cart lookup runs again for each rule checked.
                PelvaVia.Catering.Models.BuyAgainModel.BuyAgainClass BuyAgainClasspT = setRequestsClass.buyagainList.Where(o => o.benefitdishesid == MenuClasstmp.dishesId && o.dishesId == returngdOrderList(0).Where(oo => oo.buyAgainID == MenuClasstmp.buyAgainA).FirstOrDefault().dishesId).FirstOrDefault();
                // If no rule matches, or a cart line with that buyAgainID has no dishesId to read,
                // the defaults are returned.
                if (BuyAgainClasspT != null)
                {
                    // A programid of 0 is treated as no program, so the defaults stay.
                    if (BuyAgainClasspT.programid != 0)
                    {
                        ToppingIsbuyagainflagTmp = BuyAgainClasspT.isingredientsgive;
                        ToppingIsbuyagaindiscountTmp = BuyAgainClasspT.benefitvalue;
                    }
                }
            }
            catch (Exception)
            {
                // If a rule is checked and no cart line has the matching buyAgainID, reading
                // dishesId throws; the catch returns the defaults.
                ToppingIsbuyagainflagTmp = 0;
                ToppingIsbuyagaindiscountTmp = 100;
            }
        }
        #endregion

    }
}
