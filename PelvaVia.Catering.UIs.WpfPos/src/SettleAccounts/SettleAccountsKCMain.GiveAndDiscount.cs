/*
 * Handles giving and discounting on the settlement window's order lines and on their selected
 * toppings. Give and Discount pass control to GiveToppings or DiscountToppings when toppingsList
 * holds entries. Otherwise they close panels, check member payment, move from a package line to
 * its package head, and refuse lines whose flags forbid the action. Each can hand off to the other
 * when a line already has the other state. After privilege or authorization checks and a dialog,
 * the choice is kept in the shared fields OperateType, Operateremark, accreditNos and
 * ToppingDiscountBools. Sent lines (alreadyorderdishes == 1) are changed by posting a
 * FreeOrBackOrOrderClass request; unsent lines are edited in place and the preview is refreshed,
 * and both paths then clear toppingsList and beizhuList.
 */
using SimpleReminder = PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.FastFood;
using PelvaVia.Catering.FastFood.FastFoodControl;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FastFoodControl = PelvaVia.Catering.FastFood.FastFoodControl;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    public partial class SettleAccountsKCMain : Window,
        IPluginHost
    {
        #region Give

        //赠送 
        private void Give()
        {
            // Any exception in the checks, dialogs or updates below is caught at the end and only
            // written to the log, so the user gets no message and any steps already done stay
            // done.
            try
            {
                // Selected toppings take priority over the dish line: the give then applies to
                // those toppings only, and GiveToppings runs its own checks, so none of the
                // dish-line checks below apply to it.
                if (toppingsList.Count > 0)
                {
                    GiveToppings();
                    return;
                }
                // These three calls run before any check, so they happen even when the give is
                // refused further down.
                KeyBoards_Close();
                morePayWrapCanvasVoid();
                CollapsedRemarkList();
                // If the member-payment check fails, the method stops before any field or line is
                // touched.
                if (!CheckMemberpayMethodBoolVoid())
                {
                    return;
                }
                // A local copy is used so that the package-head lookup below can swap the target
                // without reassigning orderEdit itself.
                FastFoodControl.OrderControl _OrderEdit = orderEdit;
                if (!Checkbackbilldetailedid(_OrderEdit.MenuCls)) return;

                // For a line whose packageZfFlag is nonzero, the loop finds the child control with
                // the same packagedetailedid and packageFlag == 1 and works on that line from here
                // on. If no child matches, _OrderEdit stays the edited line. GroupControl children
                // are skipped before the cast.
                if (_OrderEdit.MenuCls.packageZfFlag != 0) //套餐支付
                {
                    foreach (var item in this.gdOrder.Children)
                    {
                        if (item.GetType() != typeof(GroupControl))
                        {
                            FastFoodControl.OrderControl order = item as FastFoodControl.OrderControl;
                            if (_OrderEdit.MenuCls.packagedetailedid == order.MenuCls.packagedetailedid && order.MenuCls.packageFlag == 1)
                            {
                                _OrderEdit = order;
                                break;
                            }
                        }
                    }
                }
                // Only buyagainflag values 0 and 3 pass; any other value, for example 2, ends the
                // method with no message.
                if ((_OrderEdit.MenuCls.buyagainflag != 0) && _OrderEdit.MenuCls.buyagainflag != 3)
                {
                    return; //赠菜的菜不能执行赠送操作
                }
                if (_OrderEdit.MenuCls.specialOffer == 1)
                {
                    return; //特价菜不能执行赠送操作
                }

                if (_OrderEdit.MenuCls.changpriceflag == 1)
                {
                    return; //时价菜不能赠送
                }
                // CheckMaiDeDishes returning false also stops the give; any message comes from
                // that method.
                if (!CheckMaiDeDishes(_OrderEdit.MenuCls))
                {
                    return;
                }
                // A free line with a nonzero byDishesId cannot be changed here. A free line with
                // byDishesId 0 falls through to the cancel branch further down.
                if (_OrderEdit.MenuCls.freeflag == 1 && _OrderEdit.MenuCls.byDishesId != 0)
                {
                    return; //已赠送的菜不能执行赠送操作
                }
                // isfreegift == 0 blocks the give and shows a localized reminder, with 3 passed as
                // the SimpleReminder's second argument.
                if (_OrderEdit.MenuCls.isfreegift == 0)
                {
                    string giftPromptText = System.Windows.Application.Current.FindResource("m_202109251018").ToString();
                    new PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder(giftPromptText, 3).ShowDialog();
                    return;
                }
                // A line with dandiscountflag 1 is routed to Discount instead: discount 50 passes
                // flag 1, and any other value passes flag 0. Discount runs its own checks again
                // and, for such a line, opens OpenUnfreeOrDiscountWin2Or3 itself.
                if (_OrderEdit.MenuCls.dandiscountflag == 1)
                {
                    if (_OrderEdit.MenuCls.discount != 50)
                    {
                        Discount(0);
                    }
                    else
                    {
                        Discount(1);
                    }
                    return;
                }
                // This line was given earlier with byDishesId 0, so the action becomes a cancel.
                // It changes nothing unless OpenUnfreeOrDiscountWin, called with 1 as its first
                // argument, returns true.
                if (_OrderEdit.MenuCls.freeflag == 1 && _OrderEdit.MenuCls.byDishesId == 0)
                {
                    if (OpenUnfreeOrDiscountWin(1, 0, getDishesIsNoToppingBool(_OrderEdit.MenuCls), _OrderEdit.MenuCls.dishesname)) //传入 取消赠送状态
                    {
                        // A sent line is cancelled through a request with freeFlag 0, an empty
                        // remark, and the login number as both freeUser and grantUser.
                        if (_OrderEdit.MenuCls.alreadyorderdishes == 1)
                        {
                            FreeOrBackOrOrderClass freeOrBackOrOrder = new FreeOrBackOrOrderClass
                            {
                                freeDishesReqList = new List<GiveRemarkRequestsClass>()
                            };
                            GiveRemarkRequestsClass giveRemarkRequestsClass = new GiveRemarkRequestsClass
                            {
                                billdetailedId = _OrderEdit.MenuCls.billdetailedid,
                                count = _OrderEdit.MenuCls.count,
                                czcount = _OrderEdit.MenuCls.czCount,
                                freeFlag = 0,
                                freeUser = PelvaVia.Catering.Commons.Public.LoginNo,
                                grantUser = PelvaVia.Catering.Commons.Public.LoginNo,
                                remark = "",
                                fatherrcid = _OrderEdit.MenuCls.fatherrcid
                            };
                            // This branch of Give does not assign ToppingDiscountBools, so
                            // freetype follows whatever value the shared field holds when the
                            // cancel window returns: 2 when true, 0 when false.
                            if (ToppingDiscountBools)
                            {
                                giveRemarkRequestsClass.freetype = 2;
                            }
                            else
                            {
                                giveRemarkRequestsClass.freetype = 0;
                            }

                            freeOrBackOrOrder.freeDishesReqList.Add(giveRemarkRequestsClass);
                            PostsetfastFoodFreeOrBackOrOrderClassVoid(freeOrBackOrOrder);
                        }
                        else
                        {
                            // An unsent line is cleared locally with free flag 0 and an empty
                            // remark, and its toppings are refreshed to match.
                            setOrderCtlEditFreeFlagVoid(_OrderEdit, 0, "", PelvaVia.Catering.Commons.Public.LoginNo);
                            setToppingCancelIsfreeRefreshorderEditVoid(_OrderEdit);
                            // For a package head, every non-group child with the same
                            // packagedetailedid is cleared as well. The loop walks from the last
                            // child down, and the head itself also matches because its
                            // packagedetailedid is equal.
                            if (_OrderEdit.MenuCls.packageFlag == 1)
                            {
                                for (int i = this.gdOrder.Children.Count; i > 0; i--)
                                {
                                    if (this.gdOrder.Children[i - 1].GetType() != typeof(GroupControl))
                                    {
                                        FastFoodControl.OrderControl oder = (this.gdOrder.Children[i - 1] as FastFoodControl.OrderControl);
                                        if (oder != null && oder.MenuCls.packagedetailedid == _OrderEdit.MenuCls.packagedetailedid)
                                        {
                                            setOrderCtlEditFreeFlagVoid(oder, 0, "", PelvaVia.Catering.Commons.Public.LoginNo);
                                            setToppingCancelIsfreeRefreshorderEditVoid(oder);
                                        }
                                    }
                                }
                            }
                            // The preview is recomputed only after local edits; the posted path
                            // above does not call it here.
                            SAM_MenuModelEqualcheckOutPreview(2, true);
                        }
                        // The selection lists are cleared only when the cancel window was
                        // confirmed; a refusal leaves the selection as it was.
                        toppingsList.Clear();
                        beizhuList.Clear();
                    }
                }
                else
                {
                    // accreditNoTmp stays empty unless an authorization is asked for below. An
                    // empty value later makes grantUser fall back to the login number.
                    string accreditNoTmp = "";
                    // A nonzero givenoauthorize skips the privilege check completely.
                    if (_OrderEdit.MenuCls.givenoauthorize == 0)
                    {
                        // Without the Give privilege, Authorizations must succeed for the give to
                        // go on. Both branches keep the accreditNo returned in
                        // AuthorizationReturnsCls, and a failed authorization ends the method.
                        if (!APICommons.ValidatePrivilege("Give"))
                        {
                            if (Authorizations(FastFoodClass.KCtableNo, "", "Give"))
                            {
                                if (AuthorizationReturnsCls.type == 0)
                                {
                                    accreditNoTmp = AuthorizationReturnsCls.accreditNo;
                                }
                                else
                                {
                                    accreditNoTmp = AuthorizationReturnsCls.accreditNo;
                                }
                            }
                            else
                            {
                                return;
                            }
                        }
                    }
                    // When a reason is required, GiveWindow opens modally over this window with
                    // true as its second argument, and cancelling it ends the give. An empty
                    // selected reason falls back to Public.DefaultReason.
                    if (PelvaVia.Catering.Commons.Public.IsRequiredReason)
                    {
                        WriteLog("打开GiveWindow窗口");
                        GiveWindow winGie = new GiveWindow(_OrderEdit.MenuCls.dishesname, true)
                        {
                            Owner = this,
                            ShowInTaskbar = false,
                            Background =
                            {
                                Opacity = 0.7
                            }
                        };
                        if (winGie.ShowDialog().Value)
                        {
                            // OperateType 1 marks the pending action as a give; Discount sets 2 or
                            // 3. Operateremark holds the reason text here, but holds the discount
                            // value text in Discount.
                            OperateType = 1;
                            this.Operateremark = string.IsNullOrEmpty(winGie.selectReason) ? PelvaVia.Catering.Commons.Public.DefaultReason : winGie.selectReason;
                            this.accreditNos = accreditNoTmp;
                            // In this path the window's isCheckToppings decides whether the give
                            // also covers the line's toppings, which becomes freetype 2 or 0
                            // below.
                            ToppingDiscountBools = winGie.isCheckToppings;
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        // With no reason required, the default reason is used and toppings are
                        // never included.
                        OperateType = 1;
                        this.Operateremark = PelvaVia.Catering.Commons.Public.DefaultReason;
                        this.accreditNos = accreditNoTmp;
                        ToppingDiscountBools = false;
                    }

                    // These values feed CheckTheAmountOfGiveControl: the line, the list from
                    // returngdOrderList(0), the line's count and czCount, and 1, 1 as its last two
                    // arguments.
                    MenuClass menu = _OrderEdit.MenuCls;
                    List<MenuClass> gdOrderList = returngdOrderList(0);
                    double gdOrderCount = _OrderEdit.MenuCls.count;
                    double gdOrderczCount = _OrderEdit.MenuCls.czCount;
                    AuthorizationRequestsClass authorizationReturnsCls;
                    bool showAccreditInput;
                    // The accreditation input is requested only when an authorization number is
                    // already held, that is, when one was obtained above.
                    if (string.IsNullOrEmpty(accreditNos))
                    {
                        showAccreditInput = false;
                    }
                    else
                    {
                        showAccreditInput = true;
                    }
                    // If the amount check refuses, the method returns with no line changed. The
                    // shared fields set above keep their new values.
                    if (!PublicClass.CheckTheAmountOfGiveControl(menu, gdOrderList, gdOrderCount, gdOrderczCount, showAccreditInput, ToppingDiscountBools,
                        out authorizationReturnsCls, 1, 1))
                    {
                        return;
                    }
                    else
                    {
                        // A non-null authorization from the amount check replaces accreditNos, so
                        // the later authorizer becomes grantUser.
                        if (authorizationReturnsCls != null)
                        {
                            this.accreditNos = authorizationReturnsCls.accreditNo;
                        }
                        if (_OrderEdit.MenuCls.alreadyorderdishes == 1)
                        {
                            // A sent line is given through one GiveRemarkRequestsClass with
                            // freeFlag 1 for the whole line (isAll 1), posted through
                            // PostsetfastFoodFreeOrBackOrOrderClassVoid.
                            FreeOrBackOrOrderClass freeOrBackOrOrder = new FreeOrBackOrOrderClass();
                            if (OperateType == 1)
                            {
                                freeOrBackOrOrder.freeDishesReqList = new List<GiveRemarkRequestsClass>();
                                GiveRemarkRequestsClass giveRemarkRequestsClass = new GiveRemarkRequestsClass
                                {
                                    billdetailedId = _OrderEdit.MenuCls.billdetailedid,
                                    count = _OrderEdit.MenuCls.count,
                                    czcount = _OrderEdit.MenuCls.czCount,
                                    freeFlag = 1,
                                    freeUser = PelvaVia.Catering.Commons.Public.LoginNo,
                                    fatherrcid = _OrderEdit.MenuCls.fatherrcid,
                                };
                                // grantUser is the login number when no authorization was
                                // obtained; otherwise it is the held authorization number.
                                if (string.IsNullOrEmpty(accreditNos))
                                {
                                    giveRemarkRequestsClass.grantUser = PelvaVia.Catering.Commons.Public.LoginNo;
                                }
                                else
                                {
                                    giveRemarkRequestsClass.grantUser = accreditNos;
                                }
                                giveRemarkRequestsClass.isAll = 1;
                                giveRemarkRequestsClass.remark = Operateremark;
                                // freetype 2 marks the give as including toppings, and 0 marks the
                                // dish alone, following ToppingDiscountBools.
                                if (ToppingDiscountBools)
                                {
                                    giveRemarkRequestsClass.freetype = 2;
                                }
                                else
                                {
                                    giveRemarkRequestsClass.freetype = 0;
                                }
                                freeOrBackOrOrder.freeDishesReqList.Add(giveRemarkRequestsClass);
                            }
                            PostsetfastFoodFreeOrBackOrOrderClassVoid(freeOrBackOrOrder);
                        }
                        else
                        {
                            // An unsent line gets free flag 1 with the reason and accreditNos
                            // (possibly empty) locally, and its toppings are marked free by
                            // setToppingIsfreeRefreshorderEditVoid.
                            if (OperateType == 1)
                            {
                                setOrderCtlEditFreeFlagVoid(_OrderEdit, 1, Operateremark, accreditNos);
                                setToppingIsfreeRefreshorderEditVoid(_OrderEdit);
                                // The lines of a package are given together: every non-group child
                                // sharing the head's packagedetailedid receives the same flag and
                                // reason, including the head itself.
                                if (_OrderEdit.MenuCls.packageFlag == 1)
                                {
                                    for (int i = this.gdOrder.Children.Count; i > 0; i--)
                                    {
                                        if (this.gdOrder.Children[i - 1].GetType() != typeof(GroupControl))
                                        {
                                            FastFoodControl.OrderControl oder = (this.gdOrder.Children[i - 1] as FastFoodControl.OrderControl);
                                            if (oder != null && oder.MenuCls.packagedetailedid == _OrderEdit.MenuCls.packagedetailedid)
                                            {
                                                setOrderCtlEditFreeFlagVoid(oder, 1, Operateremark, accreditNos);
                                                setToppingIsfreeRefreshorderEditVoid(oder);
                                            }
                                        }
                                    }
                                }
                            }
                            SAM_MenuModelEqualcheckOutPreview(2, true);
                        }
                        // The selection lists are cleared only after a completed give; each early
                        // return leaves them untouched.
                        toppingsList.Clear();
                        beizhuList.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                // The log entry joins the exception message and stack trace with a comma.
                Api.WriteLog("中快赠送[Give]报错：", ex.Message + "," + ex.StackTrace);
            }
        }

        //赠送配料
        private void GiveToppings()
        {
            // As in Give, exceptions are logged at the end and not shown to the user.
            try
            {
                KeyBoards_Close();
                morePayWrapCanvasVoid();
                CollapsedRemarkList();
                if (!CheckMemberpayMethodBoolVoid())
                {
                    return;
                }
                // propertyTmp gets one state code per selected topping: 1 for free, 2 for
                // discounted, 0 for neither. isfree is tested first, so a topping that is both
                // free and discounted counts as 1.
                List<int> propertyTmp = new List<int>();
                foreach (KCToppingDetailControl topping in toppingsList)
                {
                    // The owning order line is reached by walking three parents up, from
                    // StackPanel to Grid to OrderControl. A different visual nesting gives null
                    // here, and the resulting exception goes to the catch.
                    FastFoodControl.OrderControl ParentOrder = ((((topping.Parent as StackPanel).Parent as Grid).Parent as FastFoodControl.OrderControl));
                    // One failing topping stops the whole action before anything changes, so no
                    // topping is given on its own.
                    if (!Checkbackbilldetailedid(ParentOrder.MenuCls)) return;

                    // A topping with isbuyagainflag 1 under a parent with buyagainflag 2 blocks
                    // the action silently.
                    if (ParentOrder.MenuCls.buyagainflag == 2 && topping.ToppingModel.isbuyagainflag == 1)
                    {
                        return;
                    }

                    // A free, buy-free topping under a parent with a nonzero byDishesId also
                    // blocks the action silently.
                    if (ParentOrder.MenuCls.byDishesId != 0 && topping.ToppingModel.isfree != 0 && topping.ToppingModel.isbuyfreeflag != 0)
                    {
                        return;
                    }

                    if (topping.ToppingModel.isfree == 1)
                    {
                        propertyTmp.Add(1);
                    }
                    else
                    {
                        if (topping.ToppingModel.dandiscountflag == 1)
                        {
                            propertyTmp.Add(2);
                        }
                        else
                        {
                            propertyTmp.Add(0);
                        }
                    }
                }

                // Mixed states cannot be handled in one action. For example, one free topping and
                // one plain topping give codes {1, 0}, which is two distinct values, so the give_2
                // reminder is shown and nothing changes.
                if (propertyTmp.Distinct().Count() > 1)
                {
                    new SimpleReminder(System.Windows.Application.Current.FindResource("give_2").ToString(), 2).ShowDialog();
                    return;
                }
                else
                {
                    // From Give, toppingsList is non-empty here, so propertyTmp[0] stands for the
                    // single state all toppings share. Code 2 sends them to DiscountToppings with
                    // flag 1.
                    if (propertyTmp[0] == 2)
                    {
                        DiscountToppings(1);
                    }
                    else
                    {
                        // The parent is taken from the first topping, and its alreadyorderdishes
                        // value decides the sent or unsent path for every selected topping.
                        FastFoodControl.OrderControl ParentOrder = ((((toppingsList[0].Parent as StackPanel).Parent as Grid).Parent as FastFoodControl.OrderControl));
                        if (propertyTmp[0] == 1)
                        {
                            // The title joins the topping names, each followed by a comma, for
                            // example "A,B,". Unlike the GiveWindow title further down, it is not
                            // trimmed.
                            string giveOperateTitle = "";
                            foreach (KCToppingDetailControl topping in toppingsList)
                            {
                                giveOperateTitle += topping.ToppingModel.tpname + ",";
                            }
                            // All selected toppings are already free, so this is a cancel. The
                            // window is opened with 1, 1 and false, and nothing changes unless it
                            // returns true.
                            if (OpenUnfreeOrDiscountWin(1, 1, false, giveOperateTitle))//传入 取消赠送状态
                            {
                                if (ParentOrder.MenuCls.alreadyorderdishes == 1)
                                {
                                    // One request per topping is posted, using the topping's btid
                                    // as billdetailedId, czcount 0, freeFlag 0 and freetype 1.
                                    FreeOrBackOrOrderClass freeOrBackOrOrder = new FreeOrBackOrOrderClass();
                                    freeOrBackOrOrder.freeDishesReqList = new List<GiveRemarkRequestsClass>();
                                    foreach (KCToppingDetailControl topping in toppingsList)
                                    {
                                        GiveRemarkRequestsClass giveRemarkRequestsClass = new GiveRemarkRequestsClass
                                        {
                                            billdetailedId = topping.ToppingModel.btid,
                                            count = topping.ToppingModel.count,
                                            czcount = 0,
                                            freeFlag = 0,
                                            freeUser = PelvaVia.Catering.Commons.Public.LoginNo,
                                            grantUser = PelvaVia.Catering.Commons.Public.LoginNo,
                                            remark = "",
                                            freetype = 1
                                        };
                                        freeOrBackOrOrder.freeDishesReqList.Add(giveRemarkRequestsClass);
                                    }
                                    PostsetfastFoodFreeOrBackOrOrderClassVoid(freeOrBackOrOrder);
                                }
                                else
                                {
                                    // For unsent lines, each topping's isfree and reason are
                                    // cleared, the parent's grantUser is set to the login number,
                                    // and the parent is refreshed once per topping.
                                    foreach (KCToppingDetailControl topping in toppingsList)
                                    {
                                        topping.ToppingModel.isfree = 0;
                                        topping.ToppingModel.reason = "";
                                        ParentOrder.MenuCls.grantUser = PelvaVia.Catering.Commons.Public.LoginNo;
                                        RefreshorderEdit(ParentOrder, ParentOrder.MenuCls.count);
                                    }
                                    SAM_MenuModelEqualcheckOutPreview(2, true);
                                }
                                toppingsList.Clear();
                                beizhuList.Clear();
                            }
                        }
                        else
                        {
                            // Giving plain toppings needs the Give privilege or a successful
                            // authorization. Unlike the dish path, givenoauthorize is not
                            // consulted here.
                            string accreditNoTmp = "";
                            if (!APICommons.ValidatePrivilege("Give"))
                            {
                                if (Authorizations(FastFoodClass.KCtableNo, "", "Give"))
                                {
                                    if (AuthorizationReturnsCls.type == 0)
                                    {
                                        accreditNoTmp = AuthorizationReturnsCls.accreditNo;
                                    }
                                    else
                                    {
                                        accreditNoTmp = AuthorizationReturnsCls.accreditNo;
                                    }
                                }
                                else
                                {
                                    return;
                                }
                            }

                            // The dialog title is the comma-joined topping names with the trailing
                            // comma trimmed, for example "A,B". false is passed as the second
                            // argument.
                            if (PelvaVia.Catering.Commons.Public.IsRequiredReason)
                            {
                                string dishesName = "";
                                foreach (KCToppingDetailControl topping in toppingsList)
                                {
                                    dishesName += topping.ToppingModel.tpname + ",";
                                }
                                WriteLog("打开GiveWindow1窗口");
                                GiveWindow winGie = new GiveWindow(dishesName.TrimEnd(','), false)
                                {
                                    Owner = this,
                                    ShowInTaskbar = false,
                                    Background =
                                    {
                                        Opacity = 0.7
                                    }
                                };
                                if (winGie.ShowDialog().Value)
                                {
                                    OperateType = 1;
                                    this.Operateremark = string.IsNullOrEmpty(winGie.selectReason) ? PelvaVia.Catering.Commons.Public.DefaultReason : winGie.selectReason;
                                    this.accreditNos = accreditNoTmp;
                                    // Topping gives never set ToppingDiscountBools, whatever the
                                    // window returned.
                                    ToppingDiscountBools = false;
                                }
                                else
                                {
                                    return;
                                }
                            }
                            else
                            {
                                OperateType = 1;
                                this.Operateremark = PelvaVia.Catering.Commons.Public.DefaultReason;
                                this.accreditNos = accreditNoTmp;
                                ToppingDiscountBools = false;
                            }

                            // A temporary MenuClass carries only the toppings to be checked. A
                            // sent line uses the selected models directly. An unsent line adds
                            // every parent topping with a matching tpid, so two parent entries
                            // with tpid 7 are both added for one selected topping.
                            MenuClass menu = new MenuClass();
                            menu.toppingsList = new List<Toppings>();
                            foreach (KCToppingDetailControl topping in toppingsList)
                            {
                                if (topping != null)
                                {
                                    if (ParentOrder.MenuCls.alreadyorderdishes == 1)
                                    {
                                        menu.toppingsList.Add(topping.ToppingModel);
                                    }
                                    else
                                    {
                                        List<Toppings> toppingsListModels = ParentOrder.MenuCls.toppingsList.Where(to =>
                                            to.tpid == topping.ToppingModel.tpid).ToList();
                                        menu.toppingsList.AddRange(toppingsListModels);
                                    }
                                }
                            }

                            List<MenuClass> gdOrderList = returngdOrderList(0);
                            // Count and czCount are 0 because only toppings are checked, and true
                            // is passed as the topping flag.
                            double gdOrderCount = 0;
                            double gdOrderczCount = 0;
                            AuthorizationRequestsClass authorizationReturnsCls;
                            bool showAccreditInput;
                            if (string.IsNullOrEmpty(accreditNos))
                            {
                                showAccreditInput = false;
                            }
                            else
                            {
                                showAccreditInput = true;
                            }
                            if (!PublicClass.CheckTheAmountOfGiveControl(menu, gdOrderList, gdOrderCount, gdOrderczCount, showAccreditInput, true,
                                out authorizationReturnsCls, 1, 1))
                            {
                                return;
                            }
                            else
                            {
                                // As in Give, an authorization returned by the check replaces
                                // accreditNos before grantUser is chosen.
                                if (authorizationReturnsCls != null)
                                {
                                    this.accreditNos = authorizationReturnsCls.accreditNo;
                                }
                                if (ParentOrder.MenuCls.alreadyorderdishes == 1)
                                {
                                    // A sent parent gets one request per topping with freeFlag 1,
                                    // isAll 1, the reason as remark, and freetype 1.
                                    FreeOrBackOrOrderClass freeOrBackOrOrder = new FreeOrBackOrOrderClass();
                                    freeOrBackOrOrder.freeDishesReqList = new List<GiveRemarkRequestsClass>();
                                    foreach (KCToppingDetailControl topping in toppingsList)
                                    {
                                        GiveRemarkRequestsClass giveRemarkRequestsClass = new GiveRemarkRequestsClass
                                        {
                                            billdetailedId = topping.ToppingModel.btid,
                                            count = topping.ToppingModel.count,
                                            czcount = 0,
                                            freeFlag = 1,
                                            freeUser = PelvaVia.Catering.Commons.Public.LoginNo
                                        };
                                        if (string.IsNullOrEmpty(accreditNos))
                                        {
                                            giveRemarkRequestsClass.grantUser = PelvaVia.Catering.Commons.Public.LoginNo;
                                        }
                                        else
                                        {
                                            giveRemarkRequestsClass.grantUser = accreditNos;
                                        }
                                        giveRemarkRequestsClass.isAll = 1;
                                        giveRemarkRequestsClass.remark = Operateremark;
                                        giveRemarkRequestsClass.freetype = 1;

                                        freeOrBackOrOrder.freeDishesReqList.Add(giveRemarkRequestsClass);
                                    }
                                    PostsetfastFoodFreeOrBackOrOrderClassVoid(freeOrBackOrOrder);
                                }
                                else
                                {
                                    // An unsent parent's toppings are marked free locally: reason,
                                    // waiterUser and grantUser are set, discount becomes 100 and
                                    // dandiscountflag 0, so a free topping no longer carries a
                                    // discount.
                                    foreach (KCToppingDetailControl topping in toppingsList)
                                    {
                                        topping.ToppingModel.isfree = 1;
                                        topping.ToppingModel.reason = Operateremark;
                                        topping.ToppingModel.waiterUser = PelvaVia.Catering.Commons.Public.LoginNo;
                                        if (string.IsNullOrEmpty(accreditNos))
                                        {
                                            topping.ToppingModel.grantUser = PelvaVia.Catering.Commons.Public.LoginNo;
                                        }
                                        else
                                        {
                                            topping.ToppingModel.grantUser = accreditNos;
                                        }
                                        topping.ToppingModel.discount = 100;
                                        topping.ToppingModel.dandiscountflag = 0;
                                    }
                                    // The parent is refreshed once after all toppings change, and
                                    // then the preview is recomputed.
                                    RefreshorderEdit(ParentOrder, ParentOrder.MenuCls.count);
                                    SAM_MenuModelEqualcheckOutPreview(2, true);
                                }
                                toppingsList.Clear();
                                beizhuList.Clear();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("中快赠送配料[GiveToppings]报错：", ex.Message + "," + ex.StackTrace);
            }
        }

        #endregion

        #region Discount

        //折扣 flag 0:折扣 1:全折 
        private void Discount(int flag)
        {
            // Exceptions are logged at the end and not shown, which includes a failed double.Parse
            // of Operateremark below.
            try
            {
                // Selected toppings take priority, and the flag passes on to DiscountToppings
                // unchanged.
                if (toppingsList.Count > 0)
                {
                    DiscountToppings(flag);
                    return;
                }

                KeyBoards_Close();
                morePayWrapCanvasVoid();
                CollapsedRemarkList();
                if (!CheckMemberpayMethodBoolVoid())
                {
                    return;
                }
                FastFoodControl.OrderControl _OrderEdit = orderEdit;
                if (!Checkbackbilldetailedid(_OrderEdit.MenuCls)) return;

                // Same package-head lookup as in Give: a line with a nonzero packageZfFlag is
                // replaced by the child with the same packagedetailedid and packageFlag == 1.
                if (_OrderEdit.MenuCls.packageZfFlag != 0) //套餐支付
                {
                    foreach (var item in this.gdOrder.Children)
                    {
                        if (item.GetType() != typeof(GroupControl))
                        {
                            FastFoodControl.OrderControl order = item as FastFoodControl.OrderControl;
                            if (_OrderEdit.MenuCls.packagedetailedid == order.MenuCls.packagedetailedid && order.MenuCls.packageFlag == 1)
                            {
                                _OrderEdit = order;
                                break;
                            }
                        }
                    }
                }
                if ((_OrderEdit.MenuCls.buyagainflag != 0) && _OrderEdit.MenuCls.buyagainflag != 3)
                {
                    return; //赠菜的菜不能执行折扣操作
                }
                if (_OrderEdit.MenuCls.specialOffer == 1)
                {
                    return; //特价菜不能执行折扣操作
                }
                // Unlike Give, a line with changpriceflag 1 shows the discount_0 reminder before
                // stopping.
                if (_OrderEdit.MenuCls.changpriceflag == 1)
                {
                    new SimpleReminder(System.Windows.Application.Current.FindResource("discount_0").ToString(), 2).ShowDialog();
                    return; //时价菜不能执行折扣操作
                }
                if (!CheckMaiDeDishes(_OrderEdit.MenuCls))
                {
                    return;
                }
                if (_OrderEdit.MenuCls.freeflag == 1 && _OrderEdit.MenuCls.byDishesId != 0)
                {
                    return; //已赠送的菜不能执行折扣操作
                }

                // A line given with byDishesId 0 is passed to Give, which opens the cancel-give
                // window for it.
                if (_OrderEdit.MenuCls.freeflag == 1 && _OrderEdit.MenuCls.byDishesId == 0)
                {
                    Give();
                    return;
                }
                // An already discounted line opens OpenUnfreeOrDiscountWin2Or3 with 3 when
                // discount is 50 and with 2 otherwise. The flag argument of Discount does not pick
                // the window type here.
                if (_OrderEdit.MenuCls.dandiscountflag == 1)
                {
                    if (_OrderEdit.MenuCls.discount != 50)
                    {
                        OpenUnfreeOrDiscountWin2Or3(2, _OrderEdit, 0, getDishesIsNoToppingBool(_OrderEdit.MenuCls), null);
                    }
                    else
                    {
                        OpenUnfreeOrDiscountWin2Or3(3, _OrderEdit, 0, getDishesIsNoToppingBool(_OrderEdit.MenuCls), null);
                    }
                }
                else
                {
                    // Any authorization left from an earlier action is cleared before the new
                    // discount checks run.
                    AccreditNoInit();
                    // Flag 0 checks against 50 and flag 1 against 100. That value only feeds
                    // CheckSingleDishesDiscountVoid; the applied value comes from Operateremark.
                    int tmpDiscount = 50;
                    if (flag == 1)
                    {
                        tmpDiscount = 100;
                    }
                    if (!CheckSingleDishesDiscountVoid(tmpDiscount))
                    {
                        return;
                    }
                    string OutselectReason = PelvaVia.Catering.Commons.Public.DefaultReason;
                    // With no reason required and flag 0, no window opens: OperateType becomes 2,
                    // the value text is "50", and the default reason is used.
                    if (!PelvaVia.Catering.Commons.Public.IsRequiredReason && flag == 0)
                    {
                        OperateType = 2;
                        Operateremark = "50";
                        ToppingDiscountBools = false;
                    }
                    else
                    {
                        string discountValue;
                        string accreditNoTmp;
                        string selectReason;
                        bool outToppingDiscountBool;
                        // In every other case the discount window decides. OperateType becomes
                        // flag + 2, so flag 0 gives 2 and flag 1 gives 3. Cancelling the window
                        // ends the method.
                        if (DiscountWindowOpenVoid(flag, PelvaVia.Catering.Commons.Public.IsRequiredReason, _OrderEdit.MenuCls.dishesname,
                            accreditNos, out discountValue, out accreditNoTmp, out selectReason, out outToppingDiscountBool))
                        {
                            OperateType = flag + 2;
                            // Operateremark is the trimmed discount text. double.Parse reads it in
                            // the current culture, and non-numeric text throws, which the catch
                            // logs.
                            Operateremark = discountValue.Trim();
                            this.accreditNos = accreditNoTmp;
                            ToppingDiscountBools = outToppingDiscountBool;
                            OutselectReason = string.IsNullOrEmpty(selectReason) ? PelvaVia.Catering.Commons.Public.DefaultReason : selectReason;
                        }
                        else
                        {
                            return;
                        }
                    }
                    // A sent line is discounted through one discountDishesClass carrying the
                    // parsed value, the reason, the login number as discountUser, and fatherrcid.
                    if (_OrderEdit.MenuCls.alreadyorderdishes == 1)
                    {
                        FreeOrBackOrOrderClass freeOrBackOrOrder = new FreeOrBackOrOrderClass();
                        freeOrBackOrOrder.discountDishesReq = new List<discountDishesClass>();
                        discountDishesClass discountDishesClass = new discountDishesClass
                        {
                            billdetailedId = _OrderEdit.MenuCls.billdetailedid,
                            discount = double.Parse(Operateremark),
                            discountreason = OutselectReason,
                            discountUser = PelvaVia.Catering.Commons.Public.LoginNo,
                            fatherrcid = _OrderEdit.MenuCls.fatherrcid
                        };
                        if (string.IsNullOrEmpty(accreditNos))
                        {
                            discountDishesClass.grantUser = PelvaVia.Catering.Commons.Public.LoginNo;
                        }
                        else
                        {
                            discountDishesClass.grantUser = accreditNos;
                        }
                        // dicounttype 2 is used when the window asked for toppings to be included,
                        // 0 otherwise.
                        if (ToppingDiscountBools)
                        {
                            discountDishesClass.dicounttype = 2;
                        }
                        else
                        {
                            discountDishesClass.dicounttype = 0;
                        }
                        freeOrBackOrOrder.discountDishesReq.Add(discountDishesClass);
                        PostsetfastFoodFreeOrBackOrOrderClassVoid(freeOrBackOrOrder);
                    }
                    else
                    {
                        // An unsent line gets the parsed discount locally with 1 as the second
                        // argument, and then its toppings are updated by
                        // setToppingDiscountRefreshorderEditVoid.
                        setOrderCtldiscountVoid(_OrderEdit, 1, double.Parse(Operateremark), accreditNos, OutselectReason);
                        setToppingDiscountRefreshorderEditVoid(_OrderEdit);
                        // Every non-group child sharing the head's packagedetailedid gets the same
                        // discount, the head included.
                        if (_OrderEdit.MenuCls.packageFlag == 1)
                        {
                            for (int i = this.gdOrder.Children.Count; i > 0; i--)
                            {
                                if (this.gdOrder.Children[i - 1].GetType() != typeof(GroupControl))
                                {
                                    FastFoodControl.OrderControl oder = (this.gdOrder.Children[i - 1] as FastFoodControl.OrderControl);
                                    if (oder != null && oder.MenuCls.packagedetailedid == _OrderEdit.MenuCls.packagedetailedid)
                                    {
                                        setOrderCtldiscountVoid(oder, 1, double.Parse(Operateremark), accreditNos, OutselectReason);
                                        setToppingDiscountRefreshorderEditVoid(oder);
                                    }
                                }
                            }
                        }
                        SAM_MenuModelEqualcheckOutPreview(2, true);
                    }
                    // The selection lists are cleared only after a completed discount.
                    toppingsList.Clear();
                    beizhuList.Clear();
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("中快折扣[Discount]报错：", ex.Message + "," + ex.StackTrace);
            }
        }

        /// <summary>
        /// Opens DiscountWindow modally and returns the values the window raised through
        /// OnSuccessed when ShowDialog returns true. On false it returns "100", two empty strings
        /// and false. isVisbleCheck defaults to true and is passed to the window.
        /// </summary>
        private bool DiscountWindowOpenVoid(int flag, bool isRequiredReason, string dishesName, string accreditNosTmp,
            out string OutdiscountValue, out string OutaccreditNo, out string OutselectReason, out bool OutToppingDiscountBool,
            bool isVisbleCheck = true)
        {
            string discountValue = "";
            string accreditNo = "";
            string selectReason = "";
            bool ToppingDiscountBool = false;
            WriteLog("打开discountWindow窗口");
            DiscountWindow winDisc = new DiscountWindow(flag, isRequiredReason, dishesName, accreditNosTmp, isVisbleCheck)
            {
                Owner = this,
                ShowInTaskbar = false,
                Background =
                {
                    Opacity = 0.7
                }
            };
            // The handler writes into captured locals. If the dialog returns true without raising
            // OnSuccessed, the out values stay as the empty strings and false set above.
            winDisc.OnSuccessed += (discountValueTmp, accreditNoTmp, selectReasonTmp, ToppingDiscountBoolTmp) =>
            {
                discountValue = discountValueTmp;
                accreditNo = accreditNoTmp;
                selectReason = selectReasonTmp;
                ToppingDiscountBool = ToppingDiscountBoolTmp;
            };
            if (winDisc.ShowDialog().Value)
            {
                OutdiscountValue = discountValue;
                OutaccreditNo = accreditNo;
                OutselectReason = selectReason;
                OutToppingDiscountBool = ToppingDiscountBool;
                return true;
            }
            else
            {
                // These fallback values are set only so the out parameters are assigned; Discount
                // returns as soon as the result is false.
                OutdiscountValue = "100";
                OutaccreditNo = "";
                OutselectReason = "";
                OutToppingDiscountBool = false;
                return false;
            }
        }

        /// <summary>
        /// Without the SingleDishesDiscount privilege, authorization is always required. With it,
        /// authorization is needed only when Public.maxdiscount exceeds the requested value. For
        /// example, with maxdiscount 80, a value of 50 needs authorization and 100 passes at once.
        /// </summary>
        private bool CheckSingleDishesDiscountVoid(double discount)
        {
            if (!APICommons.ValidatePrivilege("SingleDishesDiscount"))
            {
                if (!CheckAuthorizationMaxdiscount(discount))
                {
                    return false;
                }
            }
            else if (PelvaVia.Catering.Commons.Public.maxdiscount > discount)
            {
                if (!CheckAuthorizationMaxdiscount(discount))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Resets the shared authorization state: an empty accreditNos, a new
        /// AuthorizationReturnsCls, and Public.AuthorizationInit.
        /// </summary>
        private void AccreditNoInit()
        {
            accreditNos = "";
            AuthorizationReturnsCls = new AuthorizationRequestsClass();
            PelvaVia.Catering.Commons.Public.AuthorizationInit();
        }

        /// <summary>
        /// Authorizations must succeed, and the requested value must be at least
        /// Public.AuthorizationMaxdiscount. For example, a maximum of 70 refuses 50 and accepts 80.
        /// On success, the returned accreditNo is stored in the shared accreditNos.
        /// </summary>
        private bool CheckAuthorizationMaxdiscount(double discount)
        {
            if (Authorizations(FastFoodClass.KCtableNo, "", "SingleDishesDiscount"))
            {
                if (discount < PelvaVia.Catering.Commons.Public.AuthorizationMaxdiscount)
                {
                    // The toast text is a localized format string with the authorized maximum
                    // filled into its first placeholder, shown over grdDishes.
                    Toast.makeText(grdDishes, string.Format(System.Windows.Application.Current.TryFindResource("str_Authorizeduserscanissue0discountatmost").ToString(), PelvaVia.Catering.Commons.Public.AuthorizationMaxdiscount)).show();
                    return false;
                }
                else
                {
                    if (AuthorizationReturnsCls.type == 0)
                    {
                        accreditNos = AuthorizationReturnsCls.accreditNo;
                    }
                    else
                    {
                        accreditNos = AuthorizationReturnsCls.accreditNo;
                    }
                }
            }
            else
            {
                // A failed or cancelled authorization refuses the discount without a message from
                // this method.
                return false;
            }
            return true;
        }

        #endregion
    }
}
