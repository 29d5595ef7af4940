/*
 * Supports the counter-sale settlement window: it gates order-row edits, applies quantity changes
 * to limited special-offer dishes, reacts to discount-activity selection, restores held orders and
 * runs member-card payment. Most methods read and write shared window state, chiefly SAM_MenuModel
 * (the bill preview), SelectionActivityInfo (the chosen activity, with activityId -1 meaning
 * none), orderEdit (the row being edited) and the coupon price fields. Member payment starts in
 * MemberButtonClick, which builds parameters through SetParams and opens PayWindow modally. The
 * window's events, CRM_OnDiscountChanged and CRM_PayWindowSuccessful, then replace the bill
 * preview, record coupons and result panels, recompute amounts through Change, and can
 * auto-confirm checkout through CheckdShangQianJE0. SettleAccountsKC_Unloaded resets this per-bill
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using MemberCardPayResultPanel = PelvaVia.Catering.FastFood.FastFoodControl.MemberCardPayResultPanel;
using PelvaVia.Catering.UIs.WpfPos.dishes;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.BuyAgainModel;
using static PelvaVia.Catering.Models.KCModelsClass;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.FastFood.FastFoodControl;
using PayMethodResultPanel = PelvaVia.Catering.FastFood.FastFoodControl.PayMethodResultPanel;
using PelvaVia.Catering.FastFood;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    /// <summary>
    /// SettleAccountsKCMain.xaml 的交互逻辑
    /// </summary>
    public partial class SettleAccountsKCMain : Window, IPluginHost
    {
        /// <summary>
        /// Decides whether an edit function may run on the selected row. On refusal it clears the
        /// entry box, shows a toast and returns false. Quantity edits and deletions are refused
        /// once the row's alreadyorderdishes flag is Yes. Price changes and the BossRole switch are
        /// refused once SAM_MenuModel.paylines is at least 1. Every other function type, and every
        /// allowed case, returns true.
        /// </summary>
        private bool orderEditMouseFuntion(int FuntionType)
        {
            try
            {
                switch (FuntionType)
                {
                    // The two pairs of labels share one guard each; the inner if picks which
                    // message to show.
                    case (int)KCFuntionTypeEnum.EditQuantityButton:
                    case (int)KCFuntionTypeEnum.DeleteDishesButton:
                        if (orderEdit.MenuCls.alreadyorderdishes == (int)YesOrNoEnum.Yes)
                        {
                            if (FuntionType == (int)KCFuntionTypeEnum.EditQuantityButton)
                            {
                                txtQuantitynoAmountOrdernoCler();
                                UserControls.Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Thequantityofdishescannotbechangedaftercounterending").ToString()).show();
                                return false;
                            }
                            else if (FuntionType == (int)KCFuntionTypeEnum.DeleteDishesButton)
                            {
                                txtQuantitynoAmountOrdernoCler();
                                UserControls.Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Cannotdeletedishesaftercounterending").ToString()).show();
                                return false;
                            }
                        }
                        break;
                    case (int)KCFuntionTypeEnum.ChangeThePriceButton:
                    case (int)KCFuntionTypeEnum.BossRole:
                        if (SAM_MenuModel.paylines >= 1)
                        {
                            if (FuntionType == (int)KCFuntionTypeEnum.ChangeThePriceButton)
                            {
                                txtQuantitynoAmountOrdernoCler();
                                UserControls.Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Counterbalancebillscannotbebilled").ToString()).show();
                                return false;
                            }
                            else if (FuntionType == (int)KCFuntionTypeEnum.BossRole)
                            {
                                txtQuantitynoAmountOrdernoCler();
                                UserControls.Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Reverseorderscannotbeswitched").ToString()).show();
                                return false;
                            }
                        }
                        break;
                }
                // Reached by unlisted function types and by allowed ones, so the caller proceeds.
                return true;
            }
            catch (Exception ex)
            {
                WriteLog("orderEditMouseFuntion出错" + ex.Message + ex.StackTrace + ex.InnerException);
                // An exception is logged and treated as a refusal, so the caller does not run the
                // edit.
                return false;
            }
        }
        /// <summary>
        /// When chongxiaoBool is true, the leading part of billno that bSubstring returns (start 0,
        /// length 1) is parsed as the dining type and shown in the header. int.Parse throws if that
        /// part is not a number.
        /// </summary>
        private void setFunctionCtlChongxiao(bool chongxiaoBool)
        {
            if (chongxiaoBool)
            {
                settxtbKCTypeName(int.Parse(bSubstringClass.bSubstring(SAM_MenuModel.billno, 0, 1)));//字头
            }
        }
        /// <summary>
        /// Validates the text in the quantity/amount/bill-number entry box before a function uses
        /// it. Any text containing a decimal point is rejected. A table card number longer than
        /// lenghtInt is rejected; for example, with lenghtInt 4, "12345" fails and "1234" passes. A
        /// bill number shorter than lenghtInt is rejected. Other function types only get the
        /// decimal-point check.
        /// </summary>
        private bool CheckgettxtQuantitynoAmountOrdernoLength(int functionType, int lenghtInt)
        {

            if (!getStringQuantitynoAmountOrderno().ToString().Contains("."))
            {
                if (functionType == (int)KCFuntionTypeEnum.TableCardNumberButton)
                {
                    if (getStringQuantitynoAmountOrderno().ToString().Length > lenghtInt)
                    {
                        UserControls.Toast.makeText(mainGrid, Application.Current.TryFindResource("str_TableLengh4").ToString()).show();
                        return false;
                    }
                }
                else if (functionType == (int)KCFuntionTypeEnum.QuantitynoOfNumeroEnterFunction)
                {
                    if (getStringQuantitynoAmountOrderno().Length < lenghtInt)
                    {
                        UserControls.Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Pleaseenterthecorrectbillnumber").ToString()).show();
                        return false;
                    }
                }
            }
            else
            {
                UserControls.Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Cannotcontaindecimalpoints").ToString()).show();
                return false;
            }
            return true;
        }
        /// <summary>
        /// Applies the typed quantity to orderEdit. Rows that are special-offer and not weighed are
        /// capped by limitnum, summed across all matching rows. Any quantity over the cap is moved
        /// to a normal-price row. Other rows just take the new value.
        /// </summary>
        private void orderEditUpdateCount()
        {
            // The old count is kept because topping quantities are rescaled from it in
            // RefreshorderEdit.
            double PreviousCount = orderEdit.MenuCls.count;
            //点单特价菜
            if (orderEdit.MenuCls.specialOffer == (int)YesOrNoEnum.Yes && orderEdit.MenuCls.isNoWeighing == (int)YesOrNoEnum.No)
            {
                double Surplus = 0;//剩余可让数量
                double HaveDishesNum = 0;//特价菜已存在的数量
                // Sums counts over every order row that matches the edited row on dish, unit,
                // package detail, price, free flag, by-dish id, special flag, meal mark and
                // buy-again id. Together these rows share the special-offer limit.
                foreach (MenuClass itemTmp in returngdOrderList(0).Where(o => o.dishesNo == orderEdit.MenuCls.dishesNo 
                                                                    && o.dnId == orderEdit.MenuCls.dnId 
                                                                    && orderEdit.MenuCls.packagedetailedid == o.packagedetailedid 
                                                                    && orderEdit.MenuCls.pricea == o.pricea 
                                                                    && orderEdit.MenuCls.freeflag == o.freeflag
                                                                    && orderEdit.MenuCls.byDishesId == o.byDishesId
                                                                    && orderEdit.MenuCls.specialOffer == o.specialOffer
                                                                    && orderEdit.MenuCls.mealmarkflag == o.mealmarkflag
                                                                    && orderEdit.MenuCls.buyAgainID == o.buyAgainID).ToList())
                {
                    HaveDishesNum += itemTmp.count;
                }
                //要改的数量
                double yaoqianghuode = getDoubleQuantitynoAmountOrderno();
                // Lowering the count is always accepted. Raising it is accepted while the matching
                // total stays within limitnum. Example: limitnum 5, matching total 3 with this row
                // at 2, new value 4 gives 3 - 2 + 4 = 5, which is accepted.
                if (PreviousCount >= yaoqianghuode || (HaveDishesNum - PreviousCount + yaoqianghuode) <= orderEdit.MenuCls.limitnum)
                {
                    orderEdit.MenuCls.count = getDoubleQuantitynoAmountOrderno();
                    RefreshorderEdit(orderEdit, PreviousCount);
                }
                else
                {
                    // Over the cap: Surplus first holds the remaining special-offer allowance,
                    // then is reused for the quantity that must go to a normal-price row. Example:
                    // this row is the only match with count 2, limitnum 3, new value 6. Surplus is
                    // 1, the count becomes 3, and Surplus becomes 6 - 3 = 3.
                    Surplus = orderEdit.MenuCls.limitnum - HaveDishesNum;
                    if (Surplus > 0)
                    {
                        if (HaveDishesNum == 1)
                        {
                            orderEdit.MenuCls.count = orderEdit.MenuCls.limitnum;
                        }
                        else
                        {
                            orderEdit.MenuCls.count += Surplus;
                        }
                        Surplus = yaoqianghuode - orderEdit.MenuCls.count;
                        RefreshorderEdit(orderEdit, PreviousCount);
                    }
                    else
                    {
                        // The allowance is already used up, so the row keeps its count and the
                        // whole increase becomes surplus.
                        Surplus = yaoqianghuode - orderEdit.MenuCls.count;
                    }

                    //如果点餐同菜品不同行为打开状态需要判断是否更新已存在的菜品
                    bool SuccessUpdate = false;
                    // The surplus is merged into an existing row only when
                    // KCShowTheSameItemInTheSameLineWhenOrderingBool is false and the edited row
                    // has no toppings. The target must be a non-special row with the same
                    // dishesId, dnId, practices and toppings. The loop stops at the first such
                    // row.
                    if (!Public.KCShowTheSameItemInTheSameLineWhenOrderingBool &&orderEdit.MenuCls.toppingsList.Count==0)
                    {
                        foreach (var item in gdOrder.Children)
                        {
                            // Group header controls share gdOrder with dish rows and carry no
                            // MenuCls, so they are skipped.
                            if (item.GetType() == typeof(Catering.UIs.WpfPos.SettleAccounts.UserControls.GroupControl))
                                continue;
                            var m = item as PelvaVia.Catering.FastFood.FastFoodControl.OrderControl;
                            if (m.MenuCls.specialOffer == (int)YesOrNoEnum.No && m.MenuCls.dishesId == orderEdit.MenuCls.dishesId && m.MenuCls.dnId == orderEdit.MenuCls.dnId && dishesApiClass.CheckEntity(m.MenuCls.orderPractices, orderEdit.MenuCls.orderPractices) && dishesApiClass.CheckEntityToppingsNew(m.MenuCls.toppingsList, orderEdit.MenuCls.toppingsList, true))
                            {
                                double PreCountTmp = m.MenuCls.count;
                                m.MenuCls.count += Surplus;
                                RefreshorderEdit(m, PreCountTmp);
                                SuccessUpdate = true;
                                break;
                            }
                        }
                    }
                    // No merge target was used, so the surplus becomes a new row cloned from the
                    // edited one.
                    if (!SuccessUpdate)
                    {
                        MenuClass menuTmp = (MenuClass)orderEdit.MenuCls.Clone();
                        // The clone's special-offer flag is cleared so the extra quantity is
                        // priced as a normal dish.
                        menuTmp.specialOffer = 0;
                        // Toppings are scaled using the clone's count before that count is
                        // overwritten with Surplus, so these two lines must stay in this order.
                        menuTmp.toppingsList = ToppingBLL.setListToppings(menuTmp.toppingsList, menuTmp.count, Surplus);
                        menuTmp.count = Surplus;
                        gdOrderAddVoid(menuTmp, 0);
                    }
                }
            }
            else
            {
                //允许超出限制数量 将数量转换为小数 然刷新这个菜的价格
                if (orderEdit.MenuCls.isNoWeighing == (int)YesOrNoEnum.No)
                {
                    orderEdit.MenuCls.count = getDoubleQuantitynoAmountOrderno();
                }
                else
                    orderEdit.MenuCls.czCount = getDoubleQuantitynoAmountOrderno();
                RefreshorderEdit(orderEdit, PreviousCount);

            }
        }

        /// <summary>
        /// Redraws a row after its count changed. Callers must set MenuCls.count first and pass the
        /// count from before the change, so that topping quantities are rescaled from the old count
        /// to the new one.
        /// </summary>
        private void RefreshorderEdit(OrderControl OrderCtlTmp, double PreviousCount)
        {
            OrderCtlTmp.LocalCtl();
            OrderCtlTmp.ToppingRefresh(OrderCtlTmp.MenuCls, ToppingBLL.setListToppings(OrderCtlTmp.MenuCls.toppingsList, PreviousCount, OrderCtlTmp.MenuCls.count));
        }



        /// <summary>
        /// Runs DiscountChecked through the delegate's BeginInvoke on a thread-pool thread.
        /// EndDiscountChecked receives the delegate itself as the async state.
        /// </summary>
        private void BeginDiscountChecked(ActivityInfo Activitysender)
        {
            DischountOnCheckedHandler ch = new DischountOnCheckedHandler(DiscountChecked);
            ch.BeginInvoke(Activitysender, new AsyncCallback(EndDiscountChecked), ch);
        }

        /// <summary>
        /// EndInvoke completes the asynchronous call and rethrows here any exception
        /// DiscountChecked raised.
        /// </summary>
        private void EndDiscountChecked(IAsyncResult ar)
        {
            DischountOnCheckedHandler ch = (DischountOnCheckedHandler)ar.AsyncState;
            ch.EndInvoke(ar);
        }

        /// <summary>
        /// Applies a newly selected discount activity on the UI thread. Dispatcher.Invoke is needed
        /// because the call arrives from BeginDiscountChecked's worker thread. When huixianflag is
        /// nonzero the work is skipped once and the flag is cleared.
        /// </summary>
        private void DiscountChecked(ActivityInfo ActivityInfosender)
        {
            this.Dispatcher.Invoke((Action)delegate
            {
                ActivityInfo activity = ActivityInfosender;

                if (huixianflag == 0)
                {
                    //判断是否活动互斥
                    if (!string.IsNullOrEmpty(activity.mutualpmid))
                    {
                        // mutualpmid holds comma-separated payment-method ids that this activity
                        // cannot be combined with, and empty entries are dropped. For example,
                        // "3,,7" yields "3" and "7". A payment already in the checkout list with
                        // pmid 7 triggers the message.
                        string[] mutualpmidList = activity.mutualpmid.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        if (mutualpmidList != null && mutualpmidList.Length > 0)
                        {
                            bool ismutualpmid = false;
                            List<PaymentListItem> checkOutPaymentList = GetCheckOutPaymentList();
                            foreach (string promtionItem in mutualpmidList)
                            {
                                // Stops after the first conflicting payment, so at most one
                                // message is shown.
                                if (ismutualpmid)
                                {
                                    break;
                                }
                                foreach (PaymentListItem payModelTmp in checkOutPaymentList)
                                {
                                    if (promtionItem.Equals(payModelTmp.pmid.ToString()))
                                    {
                                        DiscountCheckMsg(activity, payModelTmp);
                                        ismutualpmid = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    // The member price type is reset to normal before the bill is re-previewed
                    // with the new activity.
                    memberpricetype = (int)MemberPricetypeEnum.MEMBER_PRICE_NORMAL;

                    // activityId -1 is the "no activity" value set by NewSelectionActivityInfo.
                    if (activity.activityId == -1)
                    {
                        setModulationInterface(false);
                    }
                    else
                    {
                        setModulationInterface(true);
                    }

                    SAM_MenuModelEqualcheckOutPreview((int)MemberPricetypeEnum.MEMBER_PRICE_NORMAL, true, 0);
                }
                else
                {
                    // A nonzero flag suppresses exactly one selection event, then reverts to
                    // normal handling.
                    huixianflag = 0;
                }
            });
        }

        private void DiscountCheckMsg(ActivityInfo activity, PaymentListItem PayModelTmp)
        {
            // The resource string takes {0} as the payment name and {1} as the activity name. The
            // selection is then reset to no activity.
            string msg = string.Format(Application.Current.TryFindResource("str_Alreadyused0notallowusing1").ToString(), PayModelTmp.pmname, activity.activityName);
            UserControls.Toast.makeText(mainGrid, msg).show();
            NewSelectionActivityInfo();
        }

        /// <summary>
        /// Replaces the selected activity with a placeholder whose activityId is -1, and clears the
        /// discount remark. SetParams and DiscountChecked test for this value.
        /// </summary>
        private void NewSelectionActivityInfo()
        {
            SelectionActivityInfo = new ActivityInfo
            {
                activityId = -1
            };
            DiscountRemark = "";
        }

        /// <summary>
        /// Creates the placeholder on first use, so callers always get a non-null activity.
        /// </summary>
        private ActivityInfo getSelectionActivityInfo()
        {
            if (SelectionActivityInfo == null)
            {
                NewSelectionActivityInfo();
            }
            return SelectionActivityInfo;
        }
        #region 开单
        /// <summary>
        /// Restores a held order into the order grid. A held order whose menuid no longer matches
        /// the current menu is discarded with a toast. The previous dining type is saved so it can
        /// be restored if SettleAccountsMainLoaded(true) fails. The held order is removed only
        /// after its rows are rebuilt, so on failure it stays held.
        /// </summary>
        private void OrderCollection(KC_GuaDan KCGuaDanIndex)
        {
            if (KCGuaDanIndex.menuid != PelvaVia.Catering.Models.Returns.getmenuid.getMenuid)
            {
                RemoveGuaDan(KCGuaDanIndex);
                UserControls.Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Themenuinformationhaschangedandthehanginglisthasbeencleared").ToString()).show();
                return;
            }

            if (!string.IsNullOrEmpty(KCGuaDanIndex.txtbTablecardnumber))
            {
                setTablecardnumberVisible(KCGuaDanIndex.txtbTablecardnumber);
            }
            else
            {
                // With no table card number saved, the clear-table-card handler runs with null
                // arguments to hide and reset the field.
                imgTableCardnoCha_MouseLeftButtonUp(null, null);
            }
            //以防卡台未取消时多出现换台
            int oldKCType = KCType.Tag.ToString() == "3" ? (int)DiningDiskTypeEnum.TAKEOUT : (int)DiningDiskTypeEnum.SELFSERVICE;
            settxtbKCTypeName(KCGuaDanIndex.dningtype);
            if (SettleAccountsMainLoaded(true))
            {
                BatchRemarkFromcls.batchremarkZheng = KCGuaDanIndex.wholenote;

                gdOrderChildrenClear();
                // Group tracking restarts with a default group whose packid is "0" and whose price
                // is 0, before the saved rows are replayed.
                groupList = new List<GroupModel>() { new GroupModel { packid = "0",Price = 0} };
                foreach (MenuClass item in KCGuaDanIndex.OrderList)
                {
                    // Saved entries with id -10086 are rebuilt as GroupControl rows; all others
                    // are added as dish rows through gdOrderAddVoid.
                    if (item.id == -10086)
                    {
                        GroupControl gc = GetGroupControl(item.uuid, item.packid);
                        // The row definition is added first so that Count - 1 is the index of the
                        // new row the control is placed in.
                        gdOrder.RowDefinitions.Add(new RowDefinition { });
                        gdOrder.Children.Add(gc);
                        Grid.SetRow(gc, gdOrder.RowDefinitions.Count - 1);
                    }
                    else
                    {
                        gdOrderAddVoid(item, 1);
                    }
                }
                SelectLastGroupControl((int)YesOrNoEnum.No);

                RemoveGuaDan(KCGuaDanIndex);
            }
            else
            {
                settxtbKCTypeName(oldKCType);
            }
        }

        /// <summary>
        /// Sets the header label and KCType.Tag from the dining type. Takeout gets the takeout
        /// label; anything else becomes self-service, labelled stay-in in KCMain mode and staff
        /// meal otherwise. In KCMain mode the tag is also written to the KCInOrOut appSettings key
        /// of the executable's config. That key must already exist, and RefreshSection makes later
        /// AppSettings reads see the new value.
        /// </summary>
        private void settxtbKCTypeName(int KCTypeTag)
        {
            if (KCTypeTag == (int)DiningDiskTypeEnum.TAKEOUT)
            {
                txtbKCTypeName.Text = BasicsStaticInformationClass.GetKCTypeNameAndWorkType(Application.Current.TryFindResource("str_Takeout").ToString());
                KCType.Tag = (int)DiningDiskTypeEnum.TAKEOUT;

            }
            else
            {
                if (MainFunctionTypeInt == (int)MainFunctionTypeEnum.KCMain)
                {
                    txtbKCTypeName.Text = BasicsStaticInformationClass.GetKCTypeNameAndWorkType(Application.Current.TryFindResource("str_Stayin").ToString());
                }
                else
                {
                    txtbKCTypeName.Text = BasicsStaticInformationClass.GetKCTypeNameAndWorkType(Application.Current.TryFindResource("str_StaffMeal").ToString());
                }

                KCType.Tag = (int)DiningDiskTypeEnum.SELFSERVICE;
            }

            if (MainFunctionTypeInt == (int)MainFunctionTypeEnum.KCMain)
            {
                System.Configuration.Configuration config = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);
                config.AppSettings.Settings["KCInOrOut"].Value = KCType.Tag.ToString();
                config.Save();
                System.Configuration.ConfigurationManager.RefreshSection("appSettings");
            }
        }

        private void setTablecardnumberVisible(string txtbTablecardnumberStr)
        {
            spTablecardno.Visibility = Visibility.Visible;
            txtbTablecardnumber.Text = txtbTablecardnumberStr;
        }

        /// <summary>
        /// Keeps the held order that was picked so it can be opened later.
        /// </summary>
        private void OrderCollection_OnSuccessed(KC_GuaDan KCGuaDan)
        {
            KCGuaDanIndex = KCGuaDan;
        }
        #endregion
        private void PayMethod1_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Resets per-bill state when the window unloads so the next bill starts empty: coupons,
        /// member cards, selected activity, buy-again data, held order and auxiliary screen
        /// details. Failures are only logged.
        /// </summary>
        private void SettleAccountsKC_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SAMMenuModel_Init();//重新赋值                                    
                cpqList = new List<couponsusedClass>();
                FanJiecouponsused = new List<couponsusedClass>();
                UsedCqpList = new List<couponsusedClass>();
                checkOutBizContentMemberList = new List<CheckOutMemberListItem>();
                FirstCardCouponExp = null;
                listMemCard = new List<string>();
                DishesCtl = null;
                menuc = new MenuClass();
                reportcategoryYiJiTmpList = new List<reportcategory>();
                rad = null;
                rcRemarkTmpList = new List<reportcategory.rcRemark>();
                orderEdit = null;
                PayMethodSelection = null;
                NewSelectionActivityInfo();
                BuyAgainBeanCls = new BuyAgainBean();
                BuyAgainShowCls = new BuyAgainShow();
                KCGuaDanIndex = new KC_GuaDan();
                AuxiliaryScreenClass.clearFuPingBillDetail();
                txtCASH = null;
                AuthorizationReturnsCls = null;
            }
            catch (Exception ex)
            {
                WriteLog("关闭结账发生出错" + ex.Message);
            }
        }
        /// <summary>
        /// Opens the member-card payment window. It refuses when dShiShouJE is 0, unless
        /// NOT_VALID_SSJE0 allows it. An optional card number overrides PrechargeCardNo after
        /// SetParams has set it to an empty string. IsCanBack stays false while the modal window is
        /// open, and the result handlers set it back to true.
        /// </summary>
        private void MemberButtonClick(string memberCard = "")
        {
            if (dShiShouJE == 0 && !NOT_VALID_SSJE0)
            {
                PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(this.mainGrid, Application.Current.TryFindResource("str_Theorderreceivableamountis0andmemberconsumptionisnotallowed").ToString()).show();
                return;
            }
            MemberCardPaySourceParms MPayModel = SetParams();
            if (memberCard != "")
            {
                MPayModel.PrechargeCardNo = memberCard;
            }
            WriteLog("打开会员消费窗口");
            // A deposit is marked for collection only when a deposit control exists and
            // IsCollectDeposited reports false. IsWeiXinGain is Yes when a pre-bill card number is
            // present.
            PayWindow memInfo = new PayWindow(new PayWindowSource()
            {
                depositMoney = depositControl == null ? 0 : depositControl.DepositAmount,
                IsCollectDeposit = (depositControl == null || IsCollectDeposited()) ? (int)YesOrNoEnum.No : (int)YesOrNoEnum.Yes,
                IsWeiXinGain = string.IsNullOrEmpty(PreBillCardNumber) ? (int)YesOrNoEnum.No : (int)YesOrNoEnum.Yes,
                Params = MPayModel,
                Money = dShangQianJE,
                PmType = PelvaVia.Catering.Models.PaymentType.Membercards,
                CanEditMoney = true,
                MemberCouponsPrice = membercouponsprice,
                PayTypeInfo = (int)PayMethodTypeEnum.PayTypOne,
                membercouponspriceYouhuiMoney = membercouponspriceYouhuiMoney,
            });
            // Three handlers are wired: payment success, coupon success and discount change. The
            // discount handler may replace SAM_MenuModel before the payment result arrives.
            memInfo.PayWindowSuccessful += new EventHandler<PaySuccessfulEventArgs>(CRM_PayWindowSuccessful);
            memInfo.PayWindowSuccessfulForWshCoupon += new EventHandler<PaySuccessfulEventArgs>(WeiShengHuoCoupon_PayWindowSuccessful);//微生活优惠券增加
            memInfo.OnDiscountChanged += new EventHandler<DiscountChangedEventArgs>(CRM_OnDiscountChanged);
            memInfo.ShowInTaskbar = false;
            memInfo.Owner = this;
            IsCanBack = false;
            memInfo.ShowDialog();
        }
        /// <summary>
        /// Builds the payment parameters from current bill state. BizID is "000", then the time as
        /// HHmmssffff, then a random 4-digit number. For example, 14:05:09.1234 with random 5678
        /// gives "00014050912345678".
        /// </summary>
        private MemberCardPaySourceParms SetParams()
        {
            MemberCardPaySourceParms MPayModel = new MemberCardPaySourceParms();
            MPayModel.CpqListOld = UsedCqpList;
            try
            {
                MPayModel.FirstCardCouponExp = FirstCardCouponExp;
            }
            catch (Exception)
            {
            }
            MPayModel.PaymethodWrapChildren = payMethodWrap.Children;
            MPayModel.TableNo = FastFoodClass.KCtableNo;
            MPayModel.BillInfo = SAM_MenuModel;
            MPayModel.BizID = string.Format("{0}{1}{2}", "000", DateTime.Now.ToString("HHmmssffff"), new Random().Next(1000, 9999));
            MPayModel.IsFromPreBill = false;
            MPayModel.PreBillCardNumber = PreBillCardNumber;
            // A real activity (id > 0) is passed on; otherwise activity 0 is sent. A bill with
            // discountid 0 then overrides either choice with activity -1 and carries the bill's
            // mutualpmid.
            if (SelectionActivityInfo.activityId > 0)
            {
                MPayModel.PreBillDis = SelectionActivityInfo;
            }
            else
            {
                MPayModel.PreBillDis = new ActivityInfo { activityId = 0 };
            }
            // The first-card details are sent only when the bill already has a member number, so
            // the window can continue with that card.
            if (!string.IsNullOrEmpty(SAM_MenuModel.memberno))
            {
                MPayModel.FirstCardNo = SAM_MenuModel.memberno;
                MPayModel.FirstCardMemberpricetype = SAM_MenuModel.memberpricetype;
                MPayModel.FirstCardUserBalance = userBalance;
            }
            if (SAM_MenuModel != null && SAM_MenuModel.discountid == 0)
            {
                MPayModel.PreBillDis = new ActivityInfo { activityId = -1, activityType = 0, mutualpmid = SAM_MenuModel.mutualpmid };
            }
            double dTotalConsume;
            // An unparsable total is read as 0. The amount sent is the total minus any deposit,
            // rounded half away from zero to 2 places. For example, 88.50 - 20 gives 68.50.
            double.TryParse(Txtbtotalconsume.Text.ToString(), out dTotalConsume);
            double paidAmount = Math.Round((dTotalConsume - (depositControl != null ? depositControl.DepositAmount : 0d)), 2, MidpointRounding.AwayFromZero);
            // Invoice is flagged only when the invoice control is visible and its tag is "1".
            if (SetInvoice.Visibility == Visibility.Visible && SetInvoice.Tag.ToString() == "1")//开启发票功能
            {
                MPayModel.InvoiceFlag = (int)YesOrNoEnum.Yes;
            }
            else
            {
                MPayModel.InvoiceFlag = (int)YesOrNoEnum.No;
            }
            MPayModel.ListMemCard = listMemCard;
            MPayModel.SSMoney = paidAmount;
            MPayModel.ChangeAmount = double.Parse("0");
            MPayModel.OpenTableCno = "";
            // -1 marks a coupon or points price as unavailable, so the used coupon price is sent
            // only when either is available.
            if (membercouponsprice != -1 || memberintegralprice != -1)
            {
                MPayModel.UsedCouponPrice = getUsedCouponPrice();
            }
            MPayModel.PrechargeCardNo = "";
            return MPayModel;
        }

        /// <summary>
        /// Handles a discount change from the payment window. An empty or null list is ignored.
        /// Otherwise the first model's discount is copied into the existing SelectionActivityInfo
        /// object, which must therefore be non-null. The bill is re-previewed at member-discount
        /// pricing, amounts are recomputed, coupon prices refreshed and the auxiliary screen
        /// updated.
        /// </summary>
        private void CRM_OnDiscountChanged(object sender, PelvaVia.Catering.WpfControls.DiscountChangedEventArgs e)
        {
            if (e.GetMenuByTableModelList == null || e.GetMenuByTableModelList.Count <= 0)
            {
                return;
            }
            SelectionActivityInfo.activityId = e.GetMenuByTableModelList[0].discountid;
            SelectionActivityInfo.activityType = e.GetMenuByTableModelList[0].dstype;
            SelectionActivityInfo.activityName = e.GetMenuByTableModelList[0].discountname;
            SelectionActivityInfo.mutualpmid = e.GetMenuByTableModelList[0].mutualpmid;

            SAM_MenuModel = e.GetMenuByTableModelList[0];
            SAM_MenuModelEqualcheckOutPreview((int)MemberPricetypeEnum.MEMBER_PRICE_MEMBERDISCOUNT, true, 0);
            WriteLog(String.Format("totalconsume={0}", SAM_MenuModel.totalconsume));
            Change();

            ThreePartyDiscountVoid(e.GetMenuByTableModelList[0]);
            setFuPingMenuByTableModelVoid(e.GetMenuByTableModelList[0]);
        }

        /// <summary>
        /// 三方优惠金额的中间存储
        /// </summary>
        /// <param name="getMenuByTableModelTmp"></param>
        private void ThreePartyDiscountVoid(getMenuByTableModel getMenuByTableModelTmp)
        {
            //初始可用优惠金额
            enableCouponPrice = -1;
            //更新可用优惠金额
            alipayprice = getMenuByTableModelTmp.alipayprice;
            // Every price is stored before the checks below, so the early returns never leave a
            // field stale.
            couponsprice = getMenuByTableModelTmp.couponsprice;
            membercouponsprice = getMenuByTableModelTmp.membercouponsprice;
            memberintegralprice = getMenuByTableModelTmp.integralcashprice;
            papercouponsprice = getMenuByTableModelTmp.papercouponsprice; //纸质优惠金额
            tiktokcouponsprice = getMenuByTableModelTmp.tiktokcouponsprice;//抖音团购金额
            // enableCouponPrice takes the first price that is not -1, in this order: Alipay,
            // coupons, member coupons, points cash, paper coupons, TikTok group buys. For example,
            // -1, 12.5, 30 gives 12.5. If all six are -1 it stays -1.
            if (alipayprice != -1)
            {
                enableCouponPrice = alipayprice;
                return;
            }
            if (couponsprice != -1)
            {
                enableCouponPrice = couponsprice;
                return;
            }
            if (membercouponsprice != -1)
            {
                enableCouponPrice = membercouponsprice;
                return;
            }
            if (memberintegralprice != -1)
            {
                enableCouponPrice = memberintegralprice;
                return;
            }
            if (papercouponsprice != -1)
            {
                enableCouponPrice = papercouponsprice;
                return;
            }
            if (tiktokcouponsprice != -1)
            {
                enableCouponPrice = tiktokcouponsprice;
                return;
            }
        }

        /// <summary>
        /// Handles the payment window's result. On success it may adopt the first card as the
        /// bill's member, appends coupons to UsedCqpList (later passed back as CpqListOld) and adds
        /// a result panel. If nothing remains outstanding, it confirms checkout. On cancel it
        /// clears the activity when the cancelled card is the bill's member, re-previews at normal
        /// prices and re-enables going back. Any exception also re-enables going back.
        /// </summary>
        private void CRM_PayWindowSuccessful(object sender, PaySuccessfulEventArgs e)
        {
            try
            {
                if (e.PaySuccessfulResult.IsCancel == false)
                {
                    // IsSelectAc 1 means the first card was chosen, so its price type, grade,
                    // coupon data and balance become bill state.
                    if (e.PaySuccessfulResult.IsSelectAc == 1)//是否选择了第一张卡
                    {
                        memberpricetype = e.PaySuccessfulResult.MemberPriceType;
                        MemberGrade = e.PaySuccessfulResult.MemberGrade;
                        FirstCardMemberpricetype = e.PaySuccessfulResult.FirstCardMemberpricetype;
                        FirstCardNo = e.PaySuccessfulResult.FirstCardNo;
                        FirstCardCouponExp = e.PaySuccessfulResult.FirstCardCouponExp;
                        userBalance = e.PaySuccessfulResult.UserBalance;
                        SAM_MenuModel.memberno = FirstCardNo;
                    }
                    if (e.PaySuccessfulResult.cpqList != null)
                    foreach (PelvaVia.Catering.Models.Requests.couponsusedClass item in e.PaySuccessfulResult.cpqList)
                    {
                        UsedCqpList.Add(item);
                    }
                    // Requires sender to be a PayWindowSource; IsWeiXinGain is copied from it onto
                    // the result before the panel is built.
                    e.PaySuccessfulResult.IsWeiXinGain = (sender as PelvaVia.Catering.Models.PayWindowSource).IsWeiXinGain;
                    AddPayMethodResultPanelCRM(e.PaySuccessfulResult);

                    MemberPayValidResult = -1;
                    // Recomputes the outstanding amount. At zero or below, checkout is confirmed
                    // automatically and the method returns.
                    if (CheckdShangQianJE0(Application.Current.TryFindResource("str_Thememberpaidsuccessfullyandtheoutstandingamountis0Autoclicktoconfirmthecheckoutbutton").ToString(), Application.Current.TryFindResource("str_Paymentcannotbedirectlysettledbythememberandtheoutstandingamountis").ToString(), true))
                    {
                        return;
                    }
                }
                else
                {
                    if (e.PaySuccessfulResult.CardNumber == SAM_MenuModel.memberno)
                    {
                        NewSelectionActivityInfoVoid();
                    }
                    SAM_MenuModelEqualcheckOutPreview((int)MemberPricetypeEnum.MEMBER_PRICE_NORMAL, true, 0);
                    if (SAM_MenuModel != null)
                    {
                        ThreePartyDiscountVoid(SAM_MenuModel);
                        setFuPingMenuByTableModelVoid(SAM_MenuModel);
                        Change();
                    }

                    IsCanBack = true;//会员打印上一个界面点击取消 返回会员界面
                }
            }
            catch (Exception ex)
            {
                IsCanBack = true;
                WriteLog("CRM_PayWindowSuccessful出错" + ex.Message + ex.StackTrace + ex.InnerException);
            }
        }

        /// <summary>
        /// Shows a member payment result as a panel in payMethodWrap, whose children SetParams
        /// passes to later payment windows. Mouse-down and touch-down share one handler, and the
        /// list scrolls so the new panel is visible.
        /// </summary>
        private void AddPayMethodResultPanelCRM(PaySuccessfulResultInfo PaySuccessfulResult)
        {
            MemberCardPayResultPanel pmrp = new MemberCardPayResultPanel(PaySuccessfulResult);
            pmrp.CloseButtonClick += new MemberCardPayResultPanel.CloseButtonClickHandler(PmrpCRM_CloseButtonClick);
            pmrp.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(Pmrp_MouseLeftButtonUp);
            pmrp.TouchDown += new EventHandler<TouchEventArgs>(Pmrp_MouseLeftButtonUp);
            payMethodWrap.Children.Add(pmrp);
            payMethodWrapScrollViewer.ScrollToBottom();
        }

        /// <summary>
        /// Posts the bill detail update for the auxiliary screen to the dispatcher without waiting,
        /// passing the localized gift, discount, special and buy-again labels.
        /// </summary>
        private void setFuPingMenuByTableModelVoid(getMenuByTableModel menubytable)
        {
            this.Dispatcher.BeginInvoke((Action)delegate()
            {
                AuxiliaryScreenClass.SetFuPingBillDetail(menubytable, 4, 0);
                AuxiliaryScreenClass.FuPinggetMenuByTableModelListSetdishesname(Application.Current.TryFindResource("str_gift").ToString(), Application.Current.TryFindResource("str_discount").ToString(), Application.Current.TryFindResource("str_special").ToString(), Application.Current.TryFindResource("str_Buyagainsale").ToString());
            });
        }

        /// <summary>
        /// Resets the activity to none and also clears the stored member balance.
        /// </summary>
        private void NewSelectionActivityInfoVoid()
        {
            NewSelectionActivityInfo();
            userBalance = 0;
        }

        /// <summary>
        /// Recomputes amounts through Change so dShangQianJE is current. At 0 or below it confirms
        /// checkout with msg1 and returns true. Otherwise it logs msg2 followed by the amount and
        /// returns false. When IsCanBackBool is true, IsCanBack is set in both branches.
        /// </summary>
        private bool CheckdShangQianJE0(string msg1, string msg2, bool IsCanBackBool)
        {
            Change();
            if (dShangQianJE <= 0)
            {
                PayMethodCellClickBtnOk(string.Format(msg1));
                if (IsCanBackBool)
                    IsCanBack = true;
                return true;
            }
            else
            {
                WriteLog(string.Format(msg2 + dShangQianJE));
                if (IsCanBackBool)
                    IsCanBack = true;
            }
            return false;
        }
    }
}
