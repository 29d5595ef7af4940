/*
 * Handles a click on one of the function labels of the SettleAccountsKCMain window. It first
 * closes open panels, then reads an action code from the label's Tag and runs the matching order,
 * payment or navigation action in one switch. Most actions read the shared typed-input buffer
 * through getDoubleQuantitynoAmountOrderno or getStringQuantitynoAmountOrderno. They act on shared
 * state: the selected row orderEdit, the rows in gdOrder, the selected payment panel
 * PayMethodSelection, and the remark and topping selections. Actions that finish without returning
 * reach a second switch that refreshes the left panel or recomputes the checkout preview, and the
 * buffer is then cleared unless the label's TabIndex is 1.
 */
using PelvaVia.Catering.WpfControls;
using SimpleReminder = PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder;
using PelvaVia.Catering.Plugger;
using Newtonsoft.Json;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.FastFood;
using PelvaVia.Catering.FastFood.FastFoodControl;
using static PelvaVia.Catering.FastFood.KCFunctionClass;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Config;
using static PelvaVia.Catering.Models.KCModelsClass;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.PosInfos;
using PelvaVia.Catering.Service.Member;
using PelvaVia.Catering.Service.Operate;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.dishes;
using PelvaVia.Catering.UIs.WpfPos.FastFood;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using MemberCardPayResultPanel = PelvaVia.Catering.FastFood.FastFoodControl.MemberCardPayResultPanel;
using PayMethodResultPanel = PelvaVia.Catering.FastFood.FastFoodControl.PayMethodResultPanel;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    /// <summary>
    /// Interaction logic for SettleAccountsKCMain.xaml
    /// </summary>
    public partial class SettleAccountsKCMain : Window, IPluginHost
    {
        /// <summary>
        /// Receives the click from a function label. An exception raised in any action is caught at
        /// the bottom and written to the log with its stack trace, so a failed action does not
        /// propagate out of the handler.
        /// </summary>
        private void FunctionCtl_CellClick(object sender, RoutedEventArgs e)
        {
            // Marks the routed event handled so parent elements don't also react to the same
            // click; the null check lets the method be called directly with no event args.
            if (e != null)
                e.Handled = true;

            WriteLog("FunctionCtl_CellClick:按下");
            try
            {
                // These two run on every click, even when the sender turns out not to be a Label,
                // before any tag is read.
                morePayWrapCanvasVoid();
                this.CollapsedRemarkList();
                Label label = sender as Label;
                if (label == null) return;

                // A label without a Tag is ignored before KeyBoards_Close is reached, so an
                // untagged label leaves the keyboard state as it was.
                if (label.Tag == null) return;
                this.KeyBoards_Close();
                // The Tag must be a FunctionControlConfigDataViewModel whose data string is the
                // action code; a Tag of any other type yields null here and the property access
                // throws into the outer catch.
                string tag = (label.Tag as FunctionControlConfigDataViewModel).data;
                // Each case either completes and reaches the refresh switch below, or returns
                // early, which also skips the refresh and leaves the input buffer uncleared. Cases
                // that refuse with break instead of return still get the refresh and the buffer
                // clear.
                switch (tag)
                {
                    case "00"://数量
                        #region 数量
                        // Applies the typed quantity to the selected row; nothing happens unless a
                        // row is selected and checkQuantitynoAmountOrderno passes.
                        // checkQuantitynoAmountOrderno0 is a further gate whose refusal returns
                        // without clearing the buffer.
                        if (orderEdit != null && checkQuantitynoAmountOrderno())
                        {
                            if (checkQuantitynoAmountOrderno0() == false)
                            {
                                return;
                            }
                            // Quantity ceiling from guqingflag: -3 always refuses, and a positive
                            // value caps the quantity. Example: guqingflag 5 with typed 6 shows
                            // the toast with the dish name and clears the buffer, while typed 5
                            // passes. Zero and other negative values impose no cap here.
                            if (orderEdit.MenuCls.guqingflag == -3 ||
                                (orderEdit.MenuCls.guqingflag > 0 && getDoubleQuantitynoAmountOrderno() > orderEdit.MenuCls.guqingflag))
                            {
                                Toast.makeText(grdDishes, string.Format(Application.Current.TryFindResource("str_DishesOverSaleableQuantity").ToString(), orderEdit.MenuCls.dishesname)).show();
                                txtQuantitynoAmountOrdernoCler();
                                return;
                            }
                            #region
                            // A hard upper bound on the typed quantity: 9999 passes, 10000 is
                            // refused and the buffer cleared.
                            if (getDoubleQuantitynoAmountOrderno() > 9999)
                            {
                                txtQuantitynoAmountOrdernoCler();
                                Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Overthemaximumorderquantity").ToString()).show();
                                return;
                            }
                            // orderEditMouseFuntion acts as a per-action gate; code 0 is used
                            // here, 11 for holding an order and 20 for deleting a row. Its refusal
                            // returns without clearing the buffer.
                            if (this.orderEditMouseFuntion(0) == false)
                            {
                                return;
                            }
                            // Rows whose quantity is fixed by their state are refused in turn:
                            // repurchase rows, gift or single-discount rows, packages flagged
                            // dishesPackageOnlyZhuCaiBool, and package detail rows (packageZfFlag
                            // nonzero). Each refusal clears the buffer before its toast.
                            if (orderEdit.MenuCls.buyagainflag != 0)
                            {
                                txtQuantitynoAmountOrdernoCler(); 
                                Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Participationintherepurchaseofpreferentialdishescannotbechangedinquantity").ToString()).show();
                                return;
                            }
                            if (orderEdit.MenuCls.freeflag == 1 || orderEdit.MenuCls.dandiscountflag == 1)//免单菜品
                            {
                                txtQuantitynoAmountOrdernoCler();
                                Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Manualgiftanddiscountdishescannotbechangedinquantity").ToString()).show();
                                return;
                            }
							if (orderEdit.MenuCls.packageFlag == 1 && orderEdit.MenuCls.dishesPackageOnlyZhuCaiBool)
                            {
                                txtQuantitynoAmountOrdernoCler();
                                Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Pleasegotothepackageeditingpagetomodifythenumber").ToString()).show();
                                return;
                            }
                            if (orderEdit.MenuCls.packageZfFlag != 0)
                            {
                                txtQuantitynoAmountOrdernoCler();
                                Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Thenumberofsetdishescannotbemodified").ToString()).show();
                                return;
                            }
                            #endregion
                            // The member payment check comes after all row checks, so a row
                            // refusal is reported before any payment-state refusal.
                            if (!this.CheckMemberpayMethodBoolVoid()) return;

                            // limitnum on the row is refreshed from GetLimitnumCount before its
                            // count is changed.
                            orderEdit.MenuCls.limitnum = dishes.dishesApiClass.GetLimitnumCount(orderEdit.MenuCls);
                            // Non-weighed rows (isNoWeighing 0) go through Patterns.IsInt on the
                            // text of the parsed double, e.g. 3 gives "3" and 2.5 gives "2.5".
                            // Weighed rows skip this check and every follow-up step and only have
                            // their count updated.
                            if (orderEdit.MenuCls.isNoWeighing == 0)
                            {
                                if (!Patterns.IsInt(getDoubleQuantitynoAmountOrderno().ToString().Trim()))
                                {
                                    txtQuantitynoAmountOrdernoCler();
                                    Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Pleaseenterintegersgreaterthan0").ToString()).show();
                                    return;
                                }
                                // After the count changes, a package row also has its detail rows
                                // updated to the new quantity. Packages with
                                // dishesPackageOnlyZhuCaiBool already returned above, so for
                                // packageFlag 1 the second condition always holds here.
                                orderEditUpdateCount();
                                if (orderEdit.MenuCls.packageFlag == 1 && !orderEdit.MenuCls.dishesPackageOnlyZhuCaiBool)
                                    ForgdOrderEditPackageDetail(orderEdit.MenuCls, getDoubleQuantitynoAmountOrderno());

                                bool tag_ = false;
                                // The updated row's menu data is converted back to a dish and
                                // passed with tag_ false, then BuyAgainVoid is given the same row
                                // after its count changed.
                                dishesTurnDishesgdOrderAdd(dishes.dishesApiClass.MenuClassToDishesClass(orderEdit.MenuCls), tag_);

                                this.BuyAgainVoid(orderEdit.MenuCls);
                            }
                            else
                            {
                                orderEditUpdateCount();
                            }
                        }
                        #endregion
                        break;
                    case "01"://桌号
                        #region 桌号
                        // The buffer text becomes the table card number only when
                        // checkQuantitynoAmountOrderno passes and the length check with arguments
                        // 1 and 4 succeeds; the buffer is cleared whether or not it was accepted.
                        if (checkQuantitynoAmountOrderno() && CheckgettxtQuantitynoAmountOrdernoLength(1,4))
                        {
                            setTablecardnumberVisible(getStringQuantitynoAmountOrderno());
                        }
                        txtQuantitynoAmountOrdernoCler();
                        #endregion
                        break;
                    case "02"://优惠
                        #region 优惠
                        // The discount flow needs a non-empty order and a passing member payment
                        // check; either refusal returns early.
                        if (!CheckgdOrderCountBool()) return;
                        if (!CheckMemberpayMethodBoolVoid()) return;

                        WriteLog("打开优惠窗口");
                        // Exceptions in either branch below are swallowed here and never reach the
                        // outer logging catch.
                        try
                        {    
                            // backgroundType 1 or 2 uses the OMPFullMinusControl plugin; any other
                            // value uses FullMinusWindow.
                            switch (PelvaVia.Catering.Commons.Public.backgroundType)
                            {   
                                case 1:
                                case 2:
                                    // The plugin is given this window and selectPromotionList
                                    // before its control is requested; if the plugin is not found,
                                    // or its content control is not a Window, the click does
                                    // nothing visible.
                                    IPlugger plugin = PelvaVia.Catering.Commons.Public.GetPluginByName("OMPFullMinusControl");
                                    if (plugin != null)
                                    {
                                        plugin.Register(this);
                                        plugin.Register(selectPromotionList);

                                        Window contr = plugin.GetContentControl() as Window;
                                        if(contr != null)
                                        {
                                            contr.Owner = this;
                                            contr.ShowInTaskbar = false;
                                            contr.Background.Opacity = 0.7;

                                            contr.ShowDialog();
                                        }
                                    }
                                        break;
                                default:
                                        // The window receives discount list type 2 with id 0, the
                                        // current selection and the remark list. Its success event
                                        // stores the chosen activity and remark on this window;
                                        // the lambda parameter has the same name as the property,
                                        // hence this.SelectionActivityInfo.
                                        FullMinusWindow fullminus = new FullMinusWindow(dishes.dishesApiClass.GetDiscountList(2, 0L), SelectionActivityInfo, BasicsStaticInformationClass.DiscountRemarkList)
                                        {
                                                Owner = this,
                                                ShowInTaskbar = false,
                                                Background = { Opacity = 0.7 }
                                        };
                                        fullminus.OnSuccessed += new FullMinusWindow.OnSuccessHandler((ActivityInfo SelectionActivityInfo, string Remark) =>
                                        {
                                            this.SelectionActivityInfo = SelectionActivityInfo;
                                            this.DiscountRemark = Remark;
                                        });
                                        bool? result;
                                        result = fullminus.ShowDialog();

                                        // Only a true dialog result applies the stored activity
                                        // through BeginDiscountChecked; values already stored by
                                        // the success event are not reverted on cancel.
                                        if (result.Value)
                                        {
                                            this.BeginDiscountChecked(this.SelectionActivityInfo);
                                        }
                                        break;
                            }
                        }
                        catch (Exception)
                        {
                        }
                        #endregion
                        break;
                    case "03"://重打账单

                        // A click is raised on the UI thread, so Invoke on the window's own
                        // dispatcher runs this block synchronously and the request finishes before
                        // the refresh switch runs.
                        Dispatcher.Invoke(new Action(() =>
                        {
                            #region 重打账单
                            // The buffer must pass the length check with arguments 21 and 8,
                            // otherwise nothing is sent. Its text is read as the bill number to
                            // reprint, and the buffer is cleared before the request goes out.
                            if (CheckgettxtQuantitynoAmountOrdernoLength(21, 8))
                            {
                                string mobile = getStringQuantitynoAmountOrderno();
                                txtQuantitynoAmountOrdernoCler();

                                PelvaVia.Catering.Models.Requests.BillPrintRequests ViewModel = new PelvaVia.Catering.Models.Requests.BillPrintRequests();
                                ViewModel.billtype = 2;//1预结单，2正式账单
                                ViewModel.computerip = Public.LocalIpV4HostIP;
                                ViewModel.billno = mobile;
                                ViewModel.epno = Public.LoginNo;
                                ViewModel.type = 2;
                                // The print type is the value held in KCType.Tag parsed as an int,
                                // the same value stored as dningtype when holding an order; a
                                // non-numeric Tag throws into the outer catch.
                                ViewModel.printtype = int.Parse(KCType.Tag.ToString());
                                string msgStr = "";
                                string code = "";
                                // A null response leaves code empty, so it is treated as failure
                                // and the toast shows an empty message; only code "0" counts as
                                // success.
                                ApiModel api = new OperateService().GetBillPrintService(ViewModel,true);
                                if (api != null) 
                                {
                                    msgStr = api.msg;
                                    code = api.code;
                                }
                                if (code == "0")
                                {
                                    Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Reprintsuccessfully").ToString()).show();
                                }
                                else
                                {
                                    Toast.makeText(mainGrid, msgStr).show();
                                }
                            }
                            #endregion
                        }));
                        break;

                    case "04"://挂账

                        #region 挂账

                        // Holding the order needs the gate with code 11, a non-empty order and no
                        // payment lines; the held order is a snapshot appended to KC_GuaDanList.
                        if (!orderEditMouseFuntion(11)) return;
                        if (CheckgdOrderCountBool())
                        {
                            if (!payMethodWrapCount())
                            {
                                // The snapshot records MainFunctionTypeInt, the current time as
                                // yyyy-MM-dd HH:mm:ss, the menu id, the dining type from
                                // KCType.Tag and the whole-order note; the table card text is kept
                                // only while its panel is visible, otherwise empty.
                                KC_GuaDan KCMenuModelClass = new KC_GuaDan()
                                {
                                    GuaDanInt = MainFunctionTypeInt,
                                    OrderTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                                    menuid = getmenuid.getMenuid,
                                    txtbTablecardnumber = spTablecardno.Visibility == Visibility.Visible ? txtbTablecardnumber.Text : "",
                                    dningtype = int.Parse(this.KCType.Tag.ToString()),
                                    wholenote = BatchRemarkFromcls.batchremarkZheng,
                                    OrderList = new List<MenuClass>(),
                                };
                                // The empty list from the initializer is replaced by the rows
                                // returned for argument 0.
                                KCMenuModelClass.OrderList = returngdOrderList(0);

                                // isHasDeposit records whether a deposit control exists at hold
                                // time; retrieving the order reads it to decide whether to remove
                                // the deposit control.
                                KCMenuModelClass.isHasDeposit = depositControl == null ? 0 : 1;
                                KC_GuaDanList.Add(KCMenuModelClass);

                                // OnSettleAccountsSuccessed(1) runs after the snapshot is stored;
                                // then the deposit is recalculated if a deposit control exists, or
                                // CollectDeposit runs if not.
                                OnSettleAccountsSuccessed(1);
                                if (depositControl != null)
                                {
                                    CalculateDeposit();
                                }
                                else
                                {
                                    CollectDeposit();
                                }
                                WebUtils.WriteLog("中快", "挂单成功.");
                            }
                            else
                            {
                                Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Paymentorderscannotbebilled").ToString()).show();
                                return;
                            }
                        }
                        else
                        {
                            Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Thelistofdishesisempty").ToString()).show();
                            return;
                        }
                        #endregion

                        break;

                    case "05"://取单
                        #region 取单
                        // With no held orders the click does nothing. A non-empty current order
                        // refuses retrieval, so a held order is only restored into an empty order.
                        if (getGuaDanList().Count > 0)
                        {
                            KC_GuaDan kc = null;
                            if (CheckgdOrderCountBool())
                            {
                                Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Pleasesettlethecurrentorderbeforeproceedingtopickuptheorder").ToString()).show();
                                return;
                            }
                            spZHAOLINGOrspSurplus(true);
                            // Exactly one held order is restored directly without a picker. With
                            // several, OrderCollection is opened with MainFunctionTypeInt, and on
                            // a true result the order in KCGuaDanIndex is restored.
                            if (this.getGuaDanList().Count == 1)
                            {
                                kc = this.getGuaDanList()[0];
                                OrderCollection(this.getGuaDanList()[0]);
                            }
                            else
                            {
                                #region
                                WriteLog("打开取单窗口");
                                OrderCollection orc = new OrderCollection(MainFunctionTypeInt)
                                {
                                    Owner = this,
                                    ShowInTaskbar = false,
                                    Background = { Opacity = 0.7 }
                                };
                                orc.OnSuccessed += new OrderCollection.OnSuccessHandler(OrderCollection_OnSuccessed);
                                bool? result = orc.ShowDialog();

                                if (result.Value)
                                {
                                    #region
                                    kc = KCGuaDanIndex;
                                    OrderCollection(KCGuaDanIndex);
                                    #endregion
                                }
                                #endregion
                            }
                            // kc stays null when the picker was cancelled, which skips deposit
                            // handling. Otherwise the deposit is recalculated or collected first,
                            // and only then does an order held without a deposit have its deposit
                            // control removed.
                            if (kc != null)
                            {
                                if (depositControl != null)
                                {
                                    CalculateDeposit();
                                }
                                else
                                {
                                    CollectDeposit();
                                }
                                if (kc.isHasDeposit == 0)
                                {
                                    DepositControlDelete(null, null);
                                }
                            }
                        }
                        #endregion
                        break;
                    case "06"://删除

                        #region
                        // Deleting a row needs a selected row and no topping or remark selection.
                        // The remark and topping branches after this block handle those selections
                        // and can both run on the same click.
                        if (orderEdit != null && toppingsList.Count == 0 && beizhuList.Count == 0)
                        {
                            if (this.orderEditMouseFuntion(20) == false) return;

                            // Package detail rows, and gift rows tied to another dish (byDishesId
                            // nonzero), cannot be deleted on their own.
                            if (orderEdit.MenuCls.packageZfFlag != 0)
                            {
                                Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Packagedetailscannotbedeleted").ToString()).show();
                                return;
                            }


                            if (orderEdit.MenuCls.freeflag == 1 && orderEdit.MenuCls.byDishesId != 0)
                            {
                                Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Giftdishescannotbedeleted").ToString()).show();
                                return;
                            }
                            if (this.CheckMemberpayMethodBoolVoid() == false) return;

                            // The delete request carries one item built from the selected row;
                            // only response code "0" updates the screen, otherwise the server
                            // message is shown and the row stays.
                            deleteDishesList deleteList = new deleteDishesList();
                            deleteList.deleteDishesListReq = new List<KCdeletedishesClass>();
                            deleteList.deleteDishesListReq.Add(setKCdeletedishesClsVoid(orderEdit.MenuCls));
                            string code = "";
                            string msgStr = "";
                            ApiModel api = fastFoodService.GetDeletedishes(deleteList, true);
                            if (api != null)
                            {
                                code = api.code;
                                msgStr = api.msg;
                            }

                            if (code == "0")
                            {
                                #region
                                if (orderEdit.MenuCls.packageFlag == 1)
                                {
                                    // The loop runs from the last child down so removals don't
                                    // shift indexes still to visit. GroupControl headers are
                                    // skipped, and every OrderControl sharing the package's
                                    // packagedetailedid is removed.
                                    for (int j = gdOrder.Children.Count; j > 0; j--)
                                    {
                                        if (gdOrder.Children[j - 1].GetType() == typeof(GroupControl))
                                            continue;

                                        OrderControl orde = gdOrder.Children[j - 1] as OrderControl;
                                        if (orde != null && orde.MenuCls.packagedetailedid == orderEdit.MenuCls.packagedetailedid)
                                        {
                                            gdOrder.Children.Remove(orde);
                                        }
                                    }
                                }
                                    
                                // Repurchase rows with buyagainflag 1 or 2 also have their linked
                                // repurchase dishes removed; other nonzero values do nothing
                                // extra.
                                if (orderEdit.MenuCls.buyagainflag != 0)
                                {
                                    if (orderEdit.MenuCls.buyagainflag == 1 ||
                                    orderEdit.MenuCls.buyagainflag == 2)
                                    {
                                        this.DeleteZaiMaiDishes(orderEdit.MenuCls);
                                    }
                                }
                                gdOrder.Children.Remove(orderEdit);
                                this.DeleteDishesStatus();
                                //修改标记状态
                                this.LoadGrdRemarkInit();
                                // orderEdit is still read here after its control was removed, and
                                // the reference is cleared only at the end. When CheckMaiDeDishes
                                // returns false, the row's dish is passed to
                                // dishesTurnDishesgdOrderAdd with tag_ false.
                                if (!CheckMaiDeDishes(orderEdit.MenuCls))
                                {
                                    bool tag_ = false;
                                    dishesTurnDishesgdOrderAdd(dishes.dishesApiClass.MenuClassToDishesClass(orderEdit.MenuCls), tag_);
                                }
                                DeleteGroup(orderEdit);
                                // Removing children leaves gaps in the Grid rows, so each
                                // remaining child gets its index as its row, e.g. children at rows
                                // 0, 2 and 3 become 0, 1 and 2.
                                for (int i = 0; i < gdOrder.Children.Count; i++)
                                {
                                    Grid.SetRow(gdOrder.Children[i], i);
                                }
                                orderEdit = null;
                                #endregion
                            }
                            else
                            {
                                Toast.makeText(mainGrid, msgStr).show();
                            }
                        }
                        // Only the first entry of beizhuList is cleared: each remark field and its
                        // Temp copy is emptied, the control refreshes through LocalCtl and the
                        // selection is dropped. An entry already ordered (alreadyorderdishes 1)
                        // returns untouched, which also skips the topping branch and the refresh.
                        if (beizhuList.Count > 0)
                        {
                            if (beizhuList[0].MenuCls.alreadyorderdishes == 1) return;

                            beizhuList[0].MenuCls.remark = "";//菜品备注
                            beizhuList[0].MenuCls.remarkTemp = "";
                            beizhuList[0].MenuCls.remarkCL = "";//加料备注
                            beizhuList[0].MenuCls.remarkCLTemp = "";
                            beizhuList[0].MenuCls.remarkZheng = "";//备注
                            beizhuList[0].MenuCls.remarkZhengTemp = "";
                            beizhuList[0].MenuCls.TaoCanRemark = "";//套餐备注
                            beizhuList[0].MenuCls.TaoCanRemarkTemp = "";

                            beizhuList[0].LocalCtl();
                            beizhuList.Clear();
                        }
                        // Selected toppings are removed last, after any remark clearing on the
                        // same click.
                        if (toppingsList.Count > 0)
                        {
                            DeleteDishToppings();
                        }
                        #endregion

                        break;
                    case "07":
                        #region 划单（沽清）
                        // Writing off applies only to rows with alreadyorderdishes 1; other rows
                        // are refused with a toast. A topping or remark selection refuses first.
                        if (orderEdit != null)
                        {
                            if (toppingsList.Count > 0)
                            {
                                Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Ingredientsarenotallowedtobewrittenoff").ToString()).show();
                                return;
                            }
                            if (beizhuList.Count > 0)
                            {
                                Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Notenotallowedtoreverse").ToString()).show();
                                return;
                            }
                            // When checkQuantitynoAmountOrderno passes, the typed value must be
                            // nonzero and pass Patterns.IsInt, otherwise the buffer is cleared
                            // with a toast.
                            if (checkQuantitynoAmountOrderno())
                            {
                                if (getDoubleQuantitynoAmountOrderno() == 0 ||
                                    !Patterns.IsInt(getDoubleQuantitynoAmountOrderno().ToString().Trim()))
                                {
                                    txtQuantitynoAmountOrdernoCler();
                                    Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Pleaseenterintegersgreaterthan0").ToString()).show();
                                    return;
                                }
                            }
                            if (!this.CheckMemberpayMethodBoolVoid()) return;
                            if (orderEdit.MenuCls.alreadyorderdishes == 1)
                            {
                                if (orderEdit.MenuCls.freeflag == 1)
                                {
                                    Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Giftscannotbewrittenoff").ToString()).show();
                                    return;
                                }
                                // Checkbackbilldetailedid is a further gate; from here it returns
                                // without a toast of its own.
                                if (!Checkbackbilldetailedid(orderEdit.MenuCls)) return;

                                // A package detail row (packageZfFlag nonzero) is written off
                                // through its package header, the row in returngdOrderList(2) with
                                // the same packagedetailedid and packageFlag 1; any other row is
                                // written off as itself.
                                OrderControl backOrder = new OrderControl(new MenuClass());
                                if (orderEdit.MenuCls.packageZfFlag != 0)
                                {
                                    backOrder.MenuCls = returngdOrderList(2).Where(o => o.packagedetailedid == orderEdit.MenuCls.packagedetailedid && o.packageFlag == 1).FirstOrDefault();
                                }
                                else
                                {
                                    backOrder = orderEdit;
                                }

                                // Weighed rows are refused when checkQuantitynoAmountOrderno
                                // passes, so they are written off in full. For other rows the
                                // typed value may not exceed the selected row's count.
                                if (orderEdit.MenuCls.isNoWeighing == 1)
                                {
                                    if (checkQuantitynoAmountOrderno())
                                    {
                                        txtQuantitynoAmountOrdernoCler();
                                        Toast.makeText(mainGrid, Application.Current.TryFindResource("Writeoffweightshouldnotbegreaterthan0").ToString()).show();
                                        return;
                                    }
                                }
                                else if (getDoubleQuantitynoAmountOrderno() > orderEdit.MenuCls.count)
                                {
                                    txtQuantitynoAmountOrdernoCler();
                                    Toast.makeText(mainGrid, string.Format(Application.Current.TryFindResource("Theamountofwriteoffshouldnotbegreaterthan0").ToString(), orderEdit.MenuCls.count)).show();
                                    return;
                                }

                                // A package with dishesPackageOnlyZhuCaiBool can only be written
                                // off in full: a typed value other than the header's count is
                                // refused.
                                if (checkQuantitynoAmountOrderno() && backOrder.MenuCls.dishesPackageOnlyZhuCaiBool && backOrder.MenuCls.count != getDoubleQuantitynoAmountOrderno())
                                {
                                    txtQuantitynoAmountOrdernoCler();
                                    Toast.makeText(mainGrid, Application.Current.TryFindResource("str_ThissetofmealschoosessupplementarydishesItcantcancelpartofthequantityPleasecancelallofthem").ToString()).show();
                                    return;
                                }

                                // The quantity is chosen as follows: weighed or
                                // dishesPackageOnlyZhuCaiBool headers use their full count;
                                // otherwise the typed value is used when present, and the full
                                // count when not. Example: count 3 with input 2 writes off 2, and
                                // with no input writes off 3; input 4 was refused above.
                                if (backOrder.MenuCls.isNoWeighing == 1 || backOrder.MenuCls.dishesPackageOnlyZhuCaiBool)
                                {
                                    setfastFoodFreeOrBackOrOrderVoid(backOrder.MenuCls, backOrder.MenuCls.count);
                                }
                                else if (checkQuantitynoAmountOrderno())
                                {
                                    setfastFoodFreeOrBackOrOrderVoid(backOrder.MenuCls, getDoubleQuantitynoAmountOrderno());
                                }
                                else
                                {
                                    setfastFoodFreeOrBackOrOrderVoid(backOrder.MenuCls, backOrder.MenuCls.count);
                                }
                            }
                            else
                            {
                                Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Neworderscannotbewrittenoffbutcanonlybedeleted").ToString()).show();
                                return;
                            }
                        }
                        // Toppings reach this point only when no row is selected, because a
                        // selected row with toppings returned earlier. FindResource throws if the
                        // key is missing, unlike the TryFindResource calls elsewhere.
                        if (toppingsList.Count > 0)
                        {
                            new SimpleReminder(Application.Current.FindResource("delete_0").ToString(), 2).ShowDialog();
                        }
                        #endregion
                        break;
                    case "08"://开钱箱
                        #region 开钱箱
                        // When CarryoversFlag returns 1, the message box is shown instead, and an
                        // OK result opens the handover window. Either way the click ends here
                        // without the refresh or the buffer clear.
                        if (Api.CarryoversFlag() == 1)
                        {
                            WriteLog("打开msgbox窗口");
                            bool? carryoversResult = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(),
                                Application.Current.TryFindResource("str_Thecarrieddowntimehaspassedpleaseclosetheshiftandstartthenewone").ToString(), MsgBoxButton.OK, 0)
                            {
                                Owner = this,
                                ShowInTaskbar = false
                            }.ShowDialog();
                            if (carryoversResult.Value)
                            {
                                OpenHandoverWindow();
                            }
                            return;
                        }
                        WriteLog("打开开钱箱窗口");
                        // RaiseBills is shown modally and nothing is read back from it.
                        new RaiseBills()
                        {
                            Background = { Opacity = 0.7 },
                            Owner = this,
                            ShowInTaskbar = false
                        }.ShowDialog();
                        #endregion
                        break;
                    case "09":
                        #region 删除全部菜
                        // Clearing all dishes is refused for an empty order, when
                        // SAM_MenuModel.paylines is 1 or more, or while payment lines exist.
                        if (!CheckgdOrderCountBool()) return;
                        if (SAM_MenuModel.paylines >= 1)
                        {
                            txtQuantitynoAmountOrdernoCler();
                            Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Cannotdeletedishesaftercounterending").ToString()).show();
                            return;
                        }
                        if (payMethodWrapCount())//支付明细不为空
                        {
                            Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Pleasecancelthepaymentbeforeproceedingwiththedishoperation").ToString()).show();
                            return;
                        }
                        if (!CheckMemberpayMethodBoolVoid()) return;

                        // OpenUnfreeOrDiscountWin with -1, 0, false and an empty remark is the
                        // last gate; a false result breaks out, so the buffer is still cleared.
                        bool OUDFResult = OpenUnfreeOrDiscountWin(-1, 0, false, "");
                        if (!OUDFResult)
                        {
                            break;
                        }
                        DeleteAllDishes();
                        #endregion
                        break;
                    case "10":
                        #region 撤销全部菜
                        // Reversing every dish is refused when IsAllChongXiao is true. Otherwise
                        // the user confirms twice: first the OK/Cancel reminder, then the remark
                        // window, whose success event supplies the remark.
                        if (IsAllChongXiao())
                        {
                            Toast.makeText(mainGrid, Application.Current.TryFindResource("str_msg_2").ToString()).show();
                            break;
                        }
                        if (!CheckMemberpayMethodBoolVoid()) break;
                        WriteLog("打开fastFoodFreeOrBackOrOrderWindow0窗口");
                        bool? ret = new MessageReminder.MessageReminder(Application.Current.TryFindResource("str_msg_1").ToString(), MsgBoxButton.OkAndCancel) { Owner = this }.ShowDialog();

                        if (ret == true)
                        {
                            #region
                            WriteLog("打开fastFoodFreeOrBackOrOrderWindow窗口");
                            string tempRemark = "";
                            fastFoodFreeOrBackOrOrderWindow fastFoodFreeOrBackOrOrderWin = new fastFoodFreeOrBackOrOrderWindow(BasicsStaticInformationClass.BackRemarkList)
                            {
                                Owner = this,
                                ShowInTaskbar = false,
                                Background = { Opacity = 0.7 }
                            };
                            fastFoodFreeOrBackOrOrderWin.OnSuccessed += new fastFoodFreeOrBackOrOrderWindow.OnSuccessHandler((string Remark) =>
                            {
                                tempRemark = Remark;
                            });
                            bool? result;
                            result = fastFoodFreeOrBackOrOrderWin.ShowDialog();

                            if (result.Value)
                            {
                                // The request reverses the whole table: isAll 1 with an empty
                                // backDishesList, tableNo from FastFoodClass.KCtableNo, and the
                                // login number as both backUser and grantUser; the other request
                                // parts stay null.
                                FreeOrBackOrOrderClass freeOrBackOrOrderClass = new FreeOrBackOrOrderClass()
                                {
                                    backDishesReq = new backDishesRequestsClass()
                                    {
                                        remark = tempRemark,
                                        tableNo = FastFoodClass.KCtableNo,
                                        backDishesList = new List<backDishes>(),
                                        isAll = 1,
                                        ptid = "0",
                                        backUser = Public.LoginNo,
                                        grantUser = Public.LoginNo,
                                    },
                                    freeDishesReqList = null,
                                    cancleBuyAgainReq = null,
                                    discountDishesReq = null,
                                    checkOutPreviewReq = null,
                                };

                                bool noAuthorizationNeeded = true;
                                // noAuthorizationNeeded stays true only when every row has a nonzero
                                // returnnoauthorize. An empty list also leaves it true.
                                foreach (MenuClass mc in returngdOrderList(2))
                                {
                                    if (mc.returnnoauthorize == 0)
                                    {
                                        noAuthorizationNeeded = false;
                                        break;
                                    }
                                }
                                // The request is sent at once when no row needs authorization or
                                // the user holds the ReturnDishesing privilege. Otherwise
                                // Authorizations must succeed, and the authorizing user's number
                                // then replaces grantUser; a failed authorization sends nothing.
                                if (noAuthorizationNeeded || APICommons.ValidatePrivilege("ReturnDishesing"))
                                {
                                    this.PostsetfastFoodFreeOrBackOrOrderClassVoid(freeOrBackOrOrderClass);
                                }
                                else if (this.Authorizations(FastFoodClass.KCtableNo, "", "ReturnDishesing"))
                                {
                                    freeOrBackOrOrderClass.backDishesReq.grantUser = AuthorizationReturnsCls.accreditNo;
                                    this.PostsetfastFoodFreeOrBackOrOrderClassVoid(freeOrBackOrOrderClass);
                                }
                            }
                            #endregion
                        }
                        #endregion
                        break;
                    case "11"://赠送
                        #region 赠送
                        // Codes 11, 12 and 13 only delegate; Discount(0) and Discount(1) are the
                        // two variants behind codes 12 and 13.
                        this.Give();
                        #endregion
                        break;
                    case "12"://折扣
                        #region 折扣
                        this.Discount(0);
                        #endregion
                        break;
                    case "13":
                        #region 折让
                        this.Discount(1);
                        #endregion
                        break;
                    case "14"://撤销当前支付明细item
                        #region
                        {
                            // Cancels the payment line held in PayMethodSelection. With none
                            // selected the case ends, but code 14 still recomputes the checkout
                            // preview below.
                            if (PayMethodSelection == null) break;

                            // mobilePayFlag true means a member card line was closed, which skips
                            // CheckdShangQianJE0 at the end; every other path, including a failed
                            // member cancellation, runs it.
                            bool mobilePayFlag = false;
                            if (PayMethodSelection is MemberCardPayResultPanel)
                            {
                                MemberCardPayResultPanel memberCardPay = PayMethodSelection as MemberCardPayResultPanel;
                                // A member card line needs a separate cancellation window when
                                // fanjieflag is 1, or when passages is 3 under backgroundType 1 or
                                // 2; other member card lines are closed directly.
                                if (memberCardPay.PaySuccessfulResultInfo.fanjieflag == 1
                                    || (memberCardPay.PaySuccessfulResultInfo.passages == 3
                                    && (PelvaVia.Catering.Commons.Public.backgroundType == 1 ||
                                        PelvaVia.Catering.Commons.Public.backgroundType == 2)))
                                {
                                    WriteLog("打开MemberDealCancelWindow窗口");
                                    string msgStrs = "";
                                    // The balance part is passed in hundredths as an int, e.g.
                                    // CashForBalance 12.34 becomes 1234; Convert.ToInt32 rounds
                                    // the product to the nearest integer.
                                    MemberDealCancelWindow mdc = new MemberDealCancelWindow(memberCardPay.PaySuccessfulResultInfo.DealPreviewBizContent.biz_id, memberCardPay.PaySuccessfulResultInfo.MemberPhone,
                                        Convert.ToInt32(memberCardPay.PaySuccessfulResultInfo.CashForBalance * 100),
                                        SAM_MenuModel.billid, memberCardPay.PaySuccessfulResultInfo.order_no, memberCardPay.PaySuccessfulResultInfo.passages, memberCardPay.PaySuccessfulResultInfo)
                                    {
                                        Owner = this,
                                        Background = { Opacity = 0.7 },
                                        ShowInTaskbar = false,
                                    };
                                    mdc.OnSuccessed += new MemberDealCancelWindow.OnSuccessHandler((string msgStr) =>
                                    {
                                        msgStrs = msgStr;
                                    });
                                    bool? result;
                                    result = mdc.ShowDialog();

                                    // On success the line is closed; on failure the message
                                    // reported through OnSuccessed is shown, which is empty if the
                                    // event never fired.
                                    if (result.Value)
                                    {
                                        mobilePayFlag = true;
                                        PmrpCRM_CloseButtonClick(memberCardPay, null);
                                    }
                                    else
                                    {
                                        Toast.makeText(mainGrid, msgStrs).show();
                                    }
                                }
                                else
                                {
                                    mobilePayFlag = true;
                                    PmrpCRM_CloseButtonClick(memberCardPay, null);
                                }
                            }
                            else if (PayMethodSelection is PayMethodResultPanel)
                            {
                                mobilePayFlag = false;
                                PayMethodResultPanel pmrp = PayMethodSelection as PayMethodResultPanel;
                                // Each pmtype has its own close path. Types 2, 6 and 13 close
                                // through their own handlers without any amount checks.
                                switch (pmrp.PayMethodModel.pmtype)
                                {
                                    case 2:
                                        WeiShengHuoCoupon_CloseButtonClick(PayMethodSelection, null);
                                        break;
                                    case 6:
                                        PmrpGz_CloseButtonClick(PayMethodSelection, null);
                                        break;
                                    case 13:
                                        PmrpQuickCharge_CloseButtonClick(PayMethodSelection, null);
                                        break;
                                    case 4:
                                        // Type 4 is removed outright when its amount is within
                                        // dChaoE or dShangQianJE is not negative.
                                        if (pmrp.PayAmount <= dChaoE || dShangQianJE >= 0)
                                        {
                                            GroupPurchaseCouponMethod(pmrp);
                                            break;
                                        }
                                        // If removing the line would leave dFuKuanJE - PayAmount
                                        // below dChaoE, the user must confirm. Example: PayAmount
                                        // 30, dChaoE 10, dShangQianJE -5, dFuKuanJE 35 fails the
                                        // first test, and 35 - 30 = 5 < 10. Refusing returns,
                                        // keeping the selection and skipping every refresh.
                                        if (dFuKuanJE - pmrp.PayAmount < dChaoE)
                                        {
                                            if (FastFoodTuiKuanMsgWindowOpenVoid(pmrp.PayMethodModel, pmrp.PayAmount))
                                            {
                                                GroupPurchaseCouponMethod(pmrp);
                                                break;
                                            }
                                            return;
                                        }
                                        // If lines of types 3, 7, 1, 9 or 12 exist, the type 4
                                        // line is kept. Their names are joined with full-width
                                        // semicolons and the trailing one is trimmed ("A；B；"
                                        // becomes "A；B") before going to
                                        // FastFoodMsgWindowOpenVoid. The case then breaks, so the
                                        // selection is still cleared.
                                        List<PaymentListItem> couponPayments = GetCheckOutPaymentList().Where(o => o.pmtype == 3 || o.pmtype == 7 || o.pmtype == 1 || o.pmtype == 9 || o.pmtype == 12).ToList();
                                        if (couponPayments.Count > 0)
                                        {
                                            string payNames = "";
                                            foreach (PaymentListItem item in couponPayments)
                                            {
                                                payNames = payNames + item.pmname + "；";
                                            }
                                            FastFoodMsgWindowOpenVoid(pmrp.PayMethodModel, payNames.TrimEnd('；'));
                                            break;
                                        }
                                        GroupPurchaseCouponMethod(pmrp);
                                        break;
                                    case 8:
                                        // Type 8 follows the type 4 pattern through
                                        // Pmrp_CloseButtonClick, with an extra first test (dChaoE
                                        // 0 and dShangQianJE not negative) and a strict
                                        // dShangQianJE > 0 in the second test.
                                        if (dChaoE == 0 && dShangQianJE >= 0)
                                        {
                                            Pmrp_CloseButtonClick(PayMethodSelection, null);
                                            break;
                                        }
                                        if (pmrp.PayAmount <= dChaoE || dShangQianJE > 0)
                                        {
                                            Pmrp_CloseButtonClick(PayMethodSelection, null);
                                            break;
                                        }
                                        if (dFuKuanJE - pmrp.PayAmount < dChaoE)
                                        {
                                            if (FastFoodTuiKuanMsgWindowOpenVoid(pmrp.PayMethodModel, pmrp.PayAmount))
                                            {
                                                Pmrp_CloseButtonClick(PayMethodSelection, null);
                                                break;
                                            }
                                            return;
                                        }
                                        // Here the joined names keep their trailing separator and
                                        // the case returns, so PayMethodSelection stays set and
                                        // the refresh and buffer clear are skipped.
                                        List<PaymentListItem> otherPayments = GetCheckOutPaymentList().Where(o => o.pmtype == 3 || o.pmtype == 7 || o.pmtype == 1 || o.pmtype == 9 || o.pmtype == 12).ToList();
                                        if (otherPayments.Count > 0)
                                        {
                                            string otherNames = "";
                                            foreach (PaymentListItem item in otherPayments)
                                            {
                                                otherNames = otherNames + item.pmname + "；";
                                            }
                                            FastFoodMsgWindowOpenVoid(pmrp.PayMethodModel, otherNames);
                                            return;
                                        }
                                        Pmrp_CloseButtonClick(PayMethodSelection, null);
                                        break;
                                    case 3:
                                        // mobilePayBackState is set to -9527 before the close
                                        // call, so the dialogs below open only if the call leaves
                                        // 99 or 98 in it; the two values pick different second
                                        // lines for the message.
                                        mobilePayBackState = -9527;
                                        PmrpMobilPay_CloseButtonClick(PayMethodSelection, null);
                                        MsgBox msgBox = null;
                                        if (mobilePayBackState == 99)
                                        {
                                            msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_BackAmountMessageTips_1").ToString(), 22,
                                                Application.Current.TryFindResource("str_BackAmountMessageTips_2").ToString(), 18, 1, MsgBoxButton.OkAndCancel);
                                        }
                                        else if (mobilePayBackState == 98)
                                        {
                                            msgBox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_BackAmountMessageTips_1").ToString(), 22,
                                                Application.Current.TryFindResource("str_BackAmountMessageTips_3").ToString(), 18, 1, MsgBoxButton.OkAndCancel);
                                        }
                                        if (msgBox != null)
                                        {
                                            WriteLog("打开msgbox窗口");
                                            msgBox.Owner = this;
                                            msgBox.ShowInTaskbar = false;
                                            // Confirming refunds the full PayAmount of the
                                            // selected panel through MobilePayBackAmount.
                                            if (msgBox.ShowDialog() == true)
                                            {
                                                PayMethodResultPanel backPanel = PayMethodSelection as PayMethodResultPanel;
                                                MobilePayBackAmount(backPanel, backPanel.PayAmount);
                                            }
                                        }
                                        break;
                                    case 7:
                                        // Type 7 closes only for pmid 11 or 22; any other pmid
                                        // leaves the line in place, yet the selection is still
                                        // cleared below.
                                        if (pmrp.PayMethodModel.pmid == 11)
                                        {
                                            PmrpICBCPay_CloseButtonClick(PayMethodSelection, null);
                                        }
                                        else if (pmrp.PayMethodModel.pmid == 22)
                                        {
                                            PmrpDalberexPay_CloseButtonClick(PayMethodSelection, null);
                                        }
                                        break;
                                    case 9:
                                    case 12:
                                        // Types 9 and 12 are closed outright when dChaoE is 0 and
                                        // dShangQianJE is not negative, or when PayAmount does not
                                        // exceed dChaoE. Otherwise the line is kept and reduced by
                                        // dChaoE.
                                        if (dChaoE == 0 && dShangQianJE >= 0)
                                        {
                                            Pmrp_CloseButtonClick(PayMethodSelection, null);
                                            break;
                                        }
                                        if (pmrp.PayAmount - dChaoE <= 0)
                                        {
                                            Pmrp_CloseButtonClick(PayMethodSelection, null);
                                            break;
                                        }
                                        try
                                        {
                                            // originalamount is replaced by the reduced amount
                                            // only when it exceeds 100000, and errors from this
                                            // step are ignored.
                                            if (pmrp.originalamount > 100000)
                                            {
                                                pmrp.originalamount = Math.Round(pmrp.PayAmount - dChaoE, 2, MidpointRounding.AwayFromZero);
                                            }
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        // Example: PayAmount 50 and dChaoE 20 leave 30.00, rounded
                                        // to two places with midpoints away from zero.
                                        pmrp.PayAmount = Math.Round(pmrp.PayAmount - dChaoE, 2, MidpointRounding.AwayFromZero);
                                        // With isnoshishouflag 1, StoredPay is set in hundredths.
                                        // shishoutype 1 takes shishoupercent itself, e.g. 7.256
                                        // gives 7.26 and so 726. Any other type takes that
                                        // percentage of the new PayAmount, e.g. 85 percent of
                                        // 30.00 is 25.50, stored as 2550.
                                        if (pmrp.PayMethodModel.isnoshishouflag == 1)
                                        {
                                            if (pmrp.PayMethodModel.shishoutype == 1)
                                            {
                                                pmrp.StoredPay = Convert.ToInt32(Math.Round(Math.Round(pmrp.PayMethodModel.shishoupercent, 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero) * 100);
                                            }
                                            else
                                            {
                                                pmrp.StoredPay = Convert.ToInt32(Math.Round(pmrp.PayAmount * Math.Round(pmrp.PayMethodModel.shishoupercent / 100, 4, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero) * 100);
                                            }
                                        }
                                        // The panel's txtCASH text, when present, shows the
                                        // reduced amount with two decimals.
                                        TextBlock txtCash = pmrp.FindName("txtCASH") as TextBlock;
                                        if (txtCash != null)
                                        {
                                            txtCash.Text = pmrp.PayAmount.ToString("F2");
                                        }
                                        // A refund record for dChaoE under this payment method's
                                        // pmid and pmtype is posted with the bill number,
                                        // alongside the reduced panel.
                                        BasicsStaticInformationClass.PostinsertRefundRecord(new List<insertRefundRecorditem>()
                                        {
                                            new insertRefundRecorditem()
                                            {
                                                amount = dChaoE,
                                                pmid = pmrp.PayMethodModel.pmid,
                                                pmtype = pmrp.PayMethodModel.pmtype
                                            }
                                        }, SAM_MenuModel.billno, 2, "", "", "", "", "", "", "", "", "");
                                        break;
                                    default:
                                        // Any other pmtype closes through the generic
                                        // Pmrp_CloseButtonClick. A selected panel of neither
                                        // handled class skips both branches and only has the
                                        // selection cleared.
                                        Pmrp_CloseButtonClick(PayMethodSelection, null);
                                        break;
                                }
                            }
                            // The selection is cleared on every path that doesn't return;
                            // CheckdShangQianJE0 then runs with empty strings and true unless a
                            // member card line was closed.
                            PayMethodSelection = null;
                            if (!mobilePayFlag)
                            {
                                CheckdShangQianJE0("", "", true);
                            }
                        }
                        #endregion
                        break;
                    case "201"://查询
                        DishesNoSearch_MouseLeftButtonUp(null, null);
                        break;
                    case "202"://备注
                        // Setting TabIndex to 1 keeps the input buffer after the switch. The
                        // remark key focuses grdremark's second child, so grdremark must have at
                        // least two children, otherwise the indexer throws into the outer catch.
                        label.TabIndex = 1;
                        RadioButton btn = grdremark.Children[1] as RadioButton;
                        if (btn == null) return;

                        btn.Focus();
                        break;
                    case "203"://结账
                        // Focuses the first RadioButton in grid1 inside payMethod1; a missing grid
                        // or a first child that is not a RadioButton returns, skipping the refresh
                        // and the buffer clear.
                        label.TabIndex = 1;
                        Grid grid = payMethod1.FindName("grid1") as Grid;
                        if (grid == null) return;

                        RadioButton pBtn = grid.Children[0] as RadioButton;
                        if (pBtn == null) return;

                        pBtn.Focus();
                        break;
                    case "504"://订位2
                    case "501"://餐次
                    case "502"://种类
                    case "503"://类别
                        // The four quick keys pass their own code to QuickKeyFunction and also
                        // keep the buffer through TabIndex 1.
                        label.TabIndex = 1;
                        QuickKeyFunction((label.Tag as FunctionControlConfigDataViewModel).data);
                        break;
                    case "15"://会员充值
                        // Skipped while isFanJie is set; otherwise CarryoversValid runs before
                        // MemberRecharge.
                        if (isFanJie)
                            break;
                        CarryoversValid();
                        MemberRecharge();
                        break;
                    case "16"://分批
                        // Codes 16 to 20 only delegate; CollectDeposit is the same call used after
                        // holding and retrieving orders.
                        Group();
                        break;
                    case "17"://预约金查询
                        DepositQuery();
                        break;
                    case "18"://预约金收取
                        CollectDeposit();
                        break;
                    case "19"://换皮肤
                        Peelskin();
                        break;
                    case "20":
                        ClearZero();
                        break;
                    default:
                        break;
                }

                #region 数据操作之后操作窗口清零功能刷新
                // After the action, quantity changes and retrieval refresh the left panel through
                // RefreshLeft. Row deletion and payment cancellation recompute the checkout
                // preview with SAM_MenuModelEqualcheckOutPreview(0, true, 0).
                switch (tag)
                {
                    #region
                    case "00"://数量
                    case "05"://取单
                        RefreshLeft();
                        break;
                    case "06"://删除
                    case "14":
                        SAM_MenuModelEqualcheckOutPreview(0, true, 0);
                        break;
                    #endregion
                    default:
                        break;
                }
                // Only codes 202, 203 and 501 to 504 set TabIndex to 1, and nothing here resets
                // it, so those labels also keep the buffer on later clicks.
                if (label.TabIndex != 1)
                {
                    txtQuantitynoAmountOrdernoCler();
                }
                #endregion

            }
            catch (Exception ex)
            {
                // Any exception from the actions lands here with its stack trace; the refresh
                // switch and buffer clear are skipped for that click.
                Api.WriteLog("出错", ex.Message + ex.StackTrace);
            }
        }

    }
}
