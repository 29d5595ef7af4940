/*
 * Holds helper methods for the settlement window, grouped in three areas. Quick keys and coupon
 * close actions are sent on to the payment handlers. Toppings are removed from dishes that are not
 * yet ordered. Dish returns are built and posted. A return starts in
 * setfastFoodFreeOrBackOrOrderVoid, which gets a remark and any authorization, then
 * setMenuByTableItemListAddGdOrderVoid builds one FreeOrBackOrOrderClass request.
 * FreeOrBackOrOrderClsAddVoid adds entries for the buy-gift and buy-again cases, and the request
 * is then posted with a checkout preview. Dialog choices come back through shared state
 * (Operateremark, BuyAgainEditTypeFlag, dishhandletypeClass.dishhandletype), and the caller reads
 * that state only after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using PelvaVia.Catering.FastFood;
using PelvaVia.Catering.FastFood.FastFoodControl;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PayMethodResultPanel = PelvaVia.Catering.FastFood.FastFoodControl.PayMethodResultPanel;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Service.FastFood;
using PelvaVia.Catering.UIs.WpfPos.dishes;
using PelvaVia.Catering.UpdateHelper;
using System.Windows.Threading;
using PelvaVia.Catering.WpfControls;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    public partial class SettleAccountsKCMain : Window
    {
        /// <summary>
        /// 团购券处理处理
        /// </summary>
        private void GroupPurchaseCouponMethod(PayMethodResultPanel PayMethodSelectionTmp)
        {
            // Dispatches on the pmid of the panel passed in, but always hands the form's
            // PayMethodSelection field to the matching close handler as the sender. A pmid
            // matching none of the three constants does nothing.
            if (PayMethodSelectionTmp.PayMethodModel.pmid == PublicClass.Pmid21)
            {
                MeiTuanShanHui_CloseButtonClick(PayMethodSelection,null);
            }
            else if (PayMethodSelectionTmp.PayMethodModel.pmid == PublicClass.Pmid7)
            {
                PmrmXmd_CloseButtonClick(PayMethodSelection, null);
            }
            else if (PayMethodSelectionTmp.PayMethodModel.pmid == PublicClass.Pmid26)
            {
                PmrmTiktok_CloseButtonClick(PayMethodSelection, null);
            }

        }
        /// <summary>
        /// 快捷键功能
        /// </summary>
        /// <param name="dataStr"></param>
        private void QuickKeyFunction(string dataStr)
        {
            #region 做一个参数对象 可以传到 PayMethod1_CellClick方法中
            // The RadioButton is never shown. It only carries the chosen payment in its Tag, so
            // PayMethod1_CellClick can treat the key press like a click on a payment cell.
            var RBtn = new RadioButton();
            // 获取支付方式列表
            string code, msg;
            // The payment list is fetched on every key press, including the 504 key, which does
            // not use it.
            var payments = Api.GetPaymentList(out code, out msg, true);

            var paymentList = new List<payment>();
            switch (dataStr)
            {
                // Key 504 does not look up the list. It builds a payment with pmtype -2 and a name
                // taken from a resource string.
                case "504":
                    RBtn.Tag = new PelvaVia.Catering.Models.payment()
                    {
                        pmname = Application.Current.TryFindResource("str_djbg_dgtch1").ToString(),
                        isnochangeflag = 0,//0 否 1是 -2作废
                        isnoinvoiceflag = 0,
                        isnoshishouflag = 0,
                        money = 0,
                        order = 1,
                        pmtype = -2

                    };
                    break;
                case "501":
                    // Keys 501 and 503 both take the first payment of their pmtype (1 or 4) after
                    // sorting by order, so the lowest order value wins.
                    paymentList = payments.Where(o => o.pmtype == 1).OrderBy(t => t.order).ToList();
                    if (paymentList != null && paymentList.Count > 0)
                        RBtn.Tag = paymentList[0];
                    break;
                case "502":
                    paymentList = payments.Where(o => o.pmtype == PublicClass.MOBILE_TYPE_ID).OrderBy(t => t.order).ToList();
                    if (paymentList != null && paymentList.Count > 0)
                    {
                        // This renames the payment object returned by the API before it is used. A
                        // payment object shared with other code would show the new name there too.
                        paymentList[0].pmname = Application.Current.TryFindResource("str_Mobilepayment").ToString();
                        paymentList[0].pmnamesp = "YDZF";
                        RBtn.Tag = paymentList[0];
                    }
                    break;
                case "503":
                    paymentList = payments.Where(o => o.pmtype == 4).OrderBy(t => t.order).ToList();
                    if (paymentList != null && paymentList.Count > 0)
                        RBtn.Tag = paymentList[0];
                    break;
                default:
                    break;
            }
            #endregion
            // A Tag is still null for an unknown key, or when no payment has the wanted type, and
            // then no click is sent.
            if (RBtn.Tag != null)
            {
                PayMethod1_CellClick(RBtn, null);
            }
        }
        
        /// <summary>
        /// 删除菜品加料
        /// </summary>
        private void DeleteDishToppings()
        {
            bool IsWaiZiFalg = false;
            // The topping controls must be non-empty, because the first one is used to walk up the
            // visual tree: StackPanel, then Grid, then the OrderControl that owns the dish.
            StackPanel spTopping = toppingsList[0].Parent as StackPanel;
            OrderControl oc = (spTopping.Parent as Grid).Parent as OrderControl;
            // 判断菜品是否已点   如果已点则 无法删除加料
            if (oc.MenuCls.alreadyorderdishes == 1)
            { return; }
            // Rebuilds toppinggroupslist from the selected toppings so the selectflag of each
            // group can be checked.
            GetToppinggroupsList();
            for (int i = 0; i < toppinggroupslist.Count; i++)
            {
                // A single group with a selectflag other than 2 is enough to stop the direct
                // removal and open the topping editor instead.
                if (toppinggroupslist[i].selectflag != 2)
                {
                    IsWaiZiFalg = true;
                    break;
                }
                else
                    IsWaiZiFalg = false;
            }
            if (IsWaiZiFalg)
            {
                // Plain dishes (packageFlag 0) open the topping editor. Package dishes open the
                // handler behind imgQianBiTou.
                if (oc.MenuCls.packageFlag == 0)
                {
                    Image imgToppingEdit = oc.FindName("imgToppingEdit") as Image;
                    ImgToppingEdit_MouseLeftButtonUp(imgToppingEdit, null);
                }
                else
                {
                    Image imgQianBiTou = oc.FindName("imgQianBiTou") as Image;
                    ImgQianBi_MouseLeftButtonUp(imgQianBiTou, null);
                }
            }
            else
            {
                // When every group has selectflag 2, the toppings are removed directly from both
                // the UI and the dish model.
                List<Toppings> toppingsTmpList = new List<Toppings>();
                for (int i = 0; i < toppingsList.Count; i++)
                {
                    spTopping.Children.Remove(toppingsList[i]);
                    for (int j = 0; j < oc.MenuCls.toppingsList.Count; j++)
                    {
                        // Filtering is by tpid, so every model entry with the removed topping's
                        // tpid is dropped, not just one.
                        if (oc.MenuCls.toppingsList[j].tpid != toppingsList[i].ToppingModel.tpid)
                        {
                            toppingsTmpList.Add(oc.MenuCls.toppingsList[j]);
                        }
                    }

                    // Clearing and refilling keeps the same list object in oc.MenuCls, rather than
                    // swapping in the temporary list.
                    oc.MenuCls.toppingsList.Clear();
                    for (int k = 0; k < toppingsTmpList.Count; k++)
                    {
                        oc.MenuCls.toppingsList.Add(toppingsTmpList[k]);
                    }
                    toppingsTmpList.Clear();
                }
                // The dish row is redrawn with its current count, and then the checkout preview is
                // recalculated.
                RefreshorderEdit(oc, oc.MenuCls.count);
                SAM_MenuModelEqualcheckOutPreview(2, true, 0);
            }
        }

        /// <summary>
        /// 加料点击事件
        /// </summary>
        /// <param name="oc"></param>
        private void AddToppingMouseLeftButtonDown(OrderControl oc)
        {
            if (oc != null)
            {

                // Looks up the topping panel by name inside the OrderControl, so the XAML must
                // define spTopping.
                StackPanel spTopping = oc.FindName("spTopping") as StackPanel;
                if (spTopping.Children.Count > 0)
                {
                    for (int i = 0; i < spTopping.Children.Count; i++)
                    {
                        KCToppingDetailControl kCToppingDetail = spTopping.Children[i] as KCToppingDetailControl;
                        try
                        {
                            // Removing the handlers before adding them keeps repeated calls from
                            // stacking duplicate handlers on the same control. Any exception from
                            // the removal is swallowed.
                            kCToppingDetail.MouseLeftButtonDown -= kCToppingDetail_MouseLeftButtonUp;
                            kCToppingDetail.TouchDown -= kCToppingDetail_MouseLeftButtonUp;
                        }
                        catch (Exception)
                        {
                        }
                        kCToppingDetail.MouseLeftButtonDown += kCToppingDetail_MouseLeftButtonUp;
                        kCToppingDetail.TouchDown += kCToppingDetail_MouseLeftButtonUp;
                    }
                }
            }
        }

        /// <summary>
        /// 获取选择的加料的分类
        /// </summary>
        private void GetToppinggroupsList()
        {
            // Only adjacent toppings with the same remarkid collapse into one group. For example,
            // remarkids 5,5,8,5 give the groups 5, 8 and 5, so the result can repeat a group.
            toppinggroupslist.Clear();
            List<Toppings> kCtoppingsList = new List<Toppings>();
            int remarkidTmp = 0;
            for (int i = 0; i < toppingsList.Count; i++)
            {
                if (kCtoppingsList.Count == 0)
                {
                    kCtoppingsList.Add(toppingsList[i].ToppingModel);
                    remarkidTmp = toppingsList[i].ToppingModel.remarkid;
                }
                else
                {
                    if (remarkidTmp != toppingsList[i].ToppingModel.remarkid)
                    {
                        kCtoppingsList.Add(toppingsList[i].ToppingModel);
                        remarkidTmp = toppingsList[i].ToppingModel.remarkid;
                    }
                }
            }
            for (int j = 0; j < kCtoppingsList.Count; j++)
            {
                // Each kept topping's remarkid is resolved to its group definition from
                // setRequestsClass.
                Toppinggroups toppinggroupsTmp = GetToppinggroups(kCtoppingsList[j].remarkid);
                toppinggroupslist.Add(toppinggroupsTmp);
            }
        }

        /// <summary>
        /// 获取对应ID的分组
        /// </summary>
        /// <param name="toppinggroupsid"></param>
        /// <returns></returns>
        private Toppinggroups GetToppinggroups(int toppinggroupsid)
        {
            // This is a linear search that returns the first group with a matching groupid. If
            // none matches, a new, unfilled Toppinggroups is returned instead of null.
            Toppinggroups toppinggroupsTmp = new Toppinggroups();
            for (int i = 0; i < setRequestsClass.toppinggroups.Count; i++)
            {
                if (toppinggroupsid == setRequestsClass.toppinggroups[i].groupid)
                {
                    toppinggroupsTmp = setRequestsClass.toppinggroups[i];
                    break;
                }
            }
            return toppinggroupsTmp;
        }
        /// <summary>
        /// 删除菜品状态
        /// </summary>
        private void DeleteDishesStatus()
        {
            // Resets the activity selection only when the bill has no payment lines and the order
            // grid has no dish rows left.
            if (SAM_MenuModel.paylines < 1)
            {
                //清空账单赋值
                if (gdOrder.Children.Count == 0)
                {
                    NewSelectionActivityInfo();
                }
            }
        }
        /// <summary>
        /// 打开警告窗口
        /// </summary>
        private bool FastFoodTuiKuanMsgWindowOpenVoid(payment paymentTmp, double PayAmount)
        {
            WriteLog("打开FastFoodTuiKuanMsgWindow窗口");

            // Shows three formatted messages: the refund amount for the payment, the overpayment
            // held in the field dChaoE, and a notice that this payment cannot be partly refunded.
            FastFoodTuiKuanMsgWindow openWindow = new FastFoodTuiKuanMsgWindow(
                                string.Format(Application.Current.TryFindResource("str_refundAmount").ToString(), paymentTmp.pmname, PayAmount),
                                                string.Format(Application.Current.TryFindResource("str_Overpaymentofthisorder").ToString(), dChaoE),
                                                string.Format(Application.Current.TryFindResource("str_Partialrefundisnotsupported").ToString(), paymentTmp.pmname))
            {
                Owner = this,
                Background = { Opacity = 0.7 },
                ShowInTaskbar = false
            };

            // Returns the dialog's result. True means the operator confirmed.
            if (openWindow.ShowDialog().Value)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 打开提示窗口
        /// </summary>
        private void FastFoodMsgWindowOpenVoid(PelvaVia.Catering.Models.payment paymentTmp, string QiTaKeTuiPayName)
        {
            WriteLog("打开FastFoodMsgWindow窗口");

            // This is an information dialog only. Its result is ignored, and it names
            // QiTaKeTuiPayName as the suggested payment for the refund.
            FastFoodMsgWindow openWindow = new FastFoodMsgWindow(string.Format(Application.Current.TryFindResource("str_Iftheamountofrefundisgreaterthantheamountofoverpaymentpleasechooseotherpaymentmethodstorefund").ToString(), paymentTmp.pmname),
                                                       string.Format(Application.Current.TryFindResource("str_Recommendedmethodofrefundpayment").ToString(), QiTaKeTuiPayName))
            {
                Owner = this,
                Background = { Opacity = 0.7 },
                ShowInTaskbar = false
            };
            openWindow.ShowDialog();
        }
        /// <summary>
        /// 设置删除菜的相关数据
        /// </summary>
        private KCdeletedishesClass setKCdeletedishesClsVoid(MenuClass MenuCls)
        {
            // Copies the dish fields into string form for a delete request. deviceno is always
            // left empty.
            KCdeletedishesClass DeleteKCdeletedishesCls = new KCdeletedishesClass();
            DeleteKCdeletedishesCls.count = MenuCls.count.ToString();
            DeleteKCdeletedishesCls.deviceno = "";//设备号
            DeleteKCdeletedishesCls.dishesid = MenuCls.dishesId.ToString();
            DeleteKCdeletedishesCls.dishesname = MenuCls.dishesname.ToString();
            DeleteKCdeletedishesCls.epno = MenuCls.epNo.ToString();
            DeleteKCdeletedishesCls.packageflag = MenuCls.packageFlag.ToString();
            DeleteKCdeletedishesCls.price = MenuCls.price.ToString();
            return DeleteKCdeletedishesCls;
        }
        /// <summary>
        /// 打开冲销窗口
        /// </summary>
        private void setfastFoodFreeOrBackOrOrderVoid(MenuClass MenuCls,double TuiCount)
        {
            WriteLog("打开冲销窗口");

            fastFoodFreeOrBackOrOrderWindow fastFoodFreeOrBackOrOrder = new fastFoodFreeOrBackOrOrderWindow(BasicsStaticInformationClass.BackRemarkList)
            {
                Owner = this,
                ShowInTaskbar = false,
                Background = { Opacity = 0.7 }
            };
            // The remark chosen in the dialog is stored in the Operateremark field before the
            // dialog returns. The code below reads the field, not the event argument.
            fastFoodFreeOrBackOrOrder.OnSuccessed += (Remark) =>
            {
                Operateremark = Remark;
            };
            if (fastFoodFreeOrBackOrOrder.ShowDialog().Value)
            {
                // No authorization is needed when the dish allows returns without it, or when the
                // current user holds the ReturnDishesing privilege. The return then goes ahead
                // with an empty grant user.
                if (MenuCls.returnnoauthorize == 1 || APICommons.ValidatePrivilege("ReturnDishesing"))
                {
                    setMenuByTableItemListAddGdOrderVoid(MenuCls, Operateremark, "", TuiCount);
                }
                else if (MenuCls.returnnoauthorize == 0 && !APICommons.ValidatePrivilege("ReturnDishesing"))//需要授权
                {

                    // Otherwise the return needs an authorization, and its accreditNo becomes the
                    // grant user. If the dialog is cancelled or the authorization fails, nothing
                    // is returned.
                    if (Authorizations(FastFoodClass.KCtableNo, MenuCls.billdetailedid, "ReturnDishesing"))
                    {
                        if (AuthorizationReturnsCls.type == 0)
                        {
                            setMenuByTableItemListAddGdOrderVoid(MenuCls, Operateremark, AuthorizationReturnsCls.accreditNo, TuiCount);
                        }
                        else
                        {
                            setMenuByTableItemListAddGdOrderVoid(MenuCls, Operateremark, AuthorizationReturnsCls.accreditNo, TuiCount);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 设置退菜优惠菜赠菜列表
        /// </summary>
        /// <param name="MenuCls"></param>
        /// <param name="remark"></param>
        /// <param name="grantuser"></param>
        private void setMenuByTableItemListAddGdOrderVoid(MenuClass MenuCls, string remark, string grantuser, double TuiCount)
        {
            #region 冲销操作值设定
            // The request starts with no entries. The first entry is the dish being returned, for
            // TuiCount units.
            FreeOrBackOrOrderClass FreeOrBackOrOrderCls = setFreeOrBackOrOrderClass(grantuser);
            backDishes backDishesCls = new backDishes();
            GiveRemarkRequestsClass GiveRemarkRequestsCls = new GiveRemarkRequestsClass();
            backDishesCls = new backDishes();
            backDishesCls.billdetailedid = MenuCls.billdetailedid;
            backDishesCls.count = TuiCount;
            backDishesCls.czcount = MenuCls.czCount;
            backDishesCls.dishesNo = MenuCls.dishesNo;
            backDishesCls.remark = remark;
            backDishesCls.rpdid = MenuCls.rpdid;
            backDishesCls.fatherrcid = MenuCls.fatherrcid;

            FreeOrBackOrOrderCls.backDishesReq.backDishesList.Add(backDishesCls);
            // Child rows are added only when part of a package is returned. These are unordered
            // rows with the same dishesId and czCount. Each child is scaled by the returned share.
            // For example, a child count of 4 in a package of 2 with TuiCount 1 gives 4 / 2 * 1 =
            // 2. A full package return adds no child rows and sends _packFlag 0.
            if (MenuCls.packageFlag == 1 && MenuCls.count != TuiCount)
            {
                foreach (var OtherToppingsModelTmpTrue in returngdOrderList(2).Where(bmd
                                 => bmd.alreadyorderdishes == 0 && bmd.dishesId == MenuCls.dishesId && bmd.czCount == MenuCls.czCount
                                 ).ToList())
                {
                    backDishesCls = new backDishes();
                    backDishesCls.billdetailedid = OtherToppingsModelTmpTrue.billdetailedid;
                    backDishesCls.count = OtherToppingsModelTmpTrue.count / MenuCls.count * TuiCount;
                    backDishesCls.dishesNo = OtherToppingsModelTmpTrue.dishesNo;
                    backDishesCls.packageitemid = "";
                    backDishesCls.remark = remark;
                    backDishesCls.fatherrcid = OtherToppingsModelTmpTrue.fatherrcid;
                    FreeOrBackOrOrderCls.backDishesReq.backDishesList.Add(backDishesCls);
                }
                FreeOrBackOrOrderCls.backDishesReq._packFlag = 1;
            }
            else
            {
                FreeOrBackOrOrderCls.backDishesReq._packFlag = 0;
            }
            //判断退的是否是优惠买赠菜 如果是赠菜  则将购买次数较低的 订单菜(优惠买赠也判断)退掉
            BeneFitClass benefitListTmp = setRequestsClass.benefitList.Where(bme => bme.type == 3 && bme.Enable == 1 && bme.productid == MenuCls.dishesId).FirstOrDefault();
            if (benefitListTmp != null && MenuCls.byfreeflag == 1)
            {
                // Gets the unordered, non-package rows of this dish, highest czCount first. The
                // same order is used again below when these rows are consumed.
                List<MenuClass> gdOrderMenuClsTmp2 = returngdOrderList(2).Where(bmf => bmf.alreadyorderdishes == 0 && bmf.dishesId == MenuCls.dishesId && bmf.packageFlag == 0
                                                        ).OrderByDescending(bjt => bjt.czCount).ToList();
                if (gdOrderMenuClsTmp2 != null && gdOrderMenuClsTmp2.Count > 0)
                {
                    double NowCount = 0;
                    //计算本次订单购买的菜品的总数
                    foreach (var MenuClsTmp in gdOrderMenuClsTmp2)
                    {
                        NowCount += MenuClsTmp.count;
                    }
                    double HistoryCount = 0;
                    //计算历史订单购买的菜品的总数
                    foreach (var MenuClsTmp in returngdOrderList(0).Where(bmg => bmg.dishesId == MenuCls.dishesId).ToList())
                    {
                        HistoryCount += MenuClsTmp.count;
                    }

                    // The gifts still earned after the return are the remaining history count
                    // divided by the benefit count, rounded down. For example, history 7, TuiCount
                    // 1 and a benefit count of 3 give floor(6 / 3) = 2. With NowCount 3, DingCount
                    // is 1, so one current unit has to be handled.
                    double ZengCountTmp = Math.Floor((HistoryCount - TuiCount) / benefitListTmp.count);
                    double DingCount = NowCount - ZengCountTmp;
                    //正数则表示退数量需要处理  如果要处理的话 将购买赚菜倍数低的菜添加到  退菜表中
                    if (DingCount > 0)
                    {
                        // The dialog stores the operator's choice in
                        // dishhandletypeClass.dishhandletype. A choice of 0 abandons the whole
                        // return, and nothing is posted.
                        openMaiZengFreeHandle(gdOrderMenuClsTmp2[0].dishesname, gdOrderMenuClsTmp2[0].toppingsList.Count);
                        if (dishhandletypeClass.dishhandletype == 0)
                        {
                            return;
                        }
                        // Uses up DingCount across the rows. A row equal to the rest is added and
                        // the loop stops. A smaller row is added whole and subtracted from
                        // DingCount. A larger row has its count cut to the rest before it is
                        // added. For example, a DingCount of 3 over rows of 2 and 2 adds the first
                        // row whole and then 1 unit of the second.
                        foreach (var MenuClsTmp in returngdOrderList(2).Where(bmc => bmc.alreadyorderdishes == 0 && bmc.dishesId == MenuCls.dishesId && bmc.packageFlag == 0).OrderByDescending(bju => bju.czCount).ToList())
                        {
                            if (DingCount > 0 && DingCount == MenuClsTmp.count)
                            {
                                FreeOrBackOrOrderClsAddVoid(dishhandletypeClass.dishhandletype, grantuser, FreeOrBackOrOrderCls, ref backDishesCls, ref GiveRemarkRequestsCls, MenuClsTmp, Application.Current.TryFindResource("str_Cancelthepurchasepromotionplan").ToString());
                                break;
                            }
                            else if (DingCount > 0 && DingCount > MenuClsTmp.count)
                            {
                                FreeOrBackOrOrderClsAddVoid(dishhandletypeClass.dishhandletype, grantuser, FreeOrBackOrOrderCls, ref backDishesCls, ref GiveRemarkRequestsCls, MenuClsTmp, Application.Current.TryFindResource("str_Cancelthepurchasepromotionplan").ToString());
                                DingCount = DingCount - MenuClsTmp.count;
                            }
                            else if (DingCount > 0 && DingCount < MenuClsTmp.count)
                            {
                                // The row object from returngdOrderList is changed in place, so
                                // the request carries only the remaining units.
                                MenuClsTmp.count = DingCount;
                                FreeOrBackOrOrderClsAddVoid(dishhandletypeClass.dishhandletype, grantuser, FreeOrBackOrOrderCls, ref backDishesCls, ref GiveRemarkRequestsCls, MenuClsTmp, Application.Current.TryFindResource("str_Cancelthepurchasepromotionplan").ToString());
                                break;
                            }
                            else if (DingCount <= 0)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            if (MenuCls.buyagainflag == 1)
            {
                #region 找出订单中本菜品重复的菜
                List<MenuClass> gdOrderListTmp = new List<MenuClass>();
                List<MenuClass> gdOrderListTmp2 = new List<MenuClass>();
                // BuyAgainBLL.backDishes fills gdOrderListTmp2. Its first element must exist and
                // is the repeated row tied to this dish.
                BuyAgainBLL.backDishes(returngdOrderList(0), new List<MenuClass>(), MenuCls, out gdOrderListTmp, out gdOrderListTmp2);
                #endregion
                // An already ordered repeat row needs the operator's choice. Cancelling the dialog
                // abandons the whole return. Otherwise, the type set by
                // BuyAgainEditWin_OnSuccessed decides how the row is handled.
                if (gdOrderListTmp2[0].alreadyorderdishes == 1)
                {
                    if (!OpenBuyAgainEditWindow(gdOrderListTmp2[0]))
                    {
                        return;
                    }
                    FreeOrBackOrOrderClsAddVoid(BuyAgainEditTypeFlag, grantuser, FreeOrBackOrOrderCls, ref backDishesCls, ref GiveRemarkRequestsCls, gdOrderListTmp2[0], Application.Current.TryFindResource("str_CancelRepurchasePreferences").ToString());
                }
                else
                {
                    // An unordered repeat row is only removed from the order grid, matched by
                    // reference to its MenuClass. No request entry is added for it.
                    foreach (var kCgdOrderControl in this.gdOrder.Children)
                    {
                        if (kCgdOrderControl is OrderControl)
                        {
                            if (((OrderControl)kCgdOrderControl).MenuCls == gdOrderListTmp2[0])
                            {
                                this.gdOrder.Children.Remove((OrderControl)kCgdOrderControl);
                                break;
                            }
                        }
                    }
                }
            }
            else if (MenuCls.buyagainflag == 2)
            {
                // A dish with buyagainflag 2 adds a type 3 entry, which only sets the
                // cancel-buy-again part of the request.
                FreeOrBackOrOrderClsAddVoid(3, grantuser, FreeOrBackOrOrderCls, ref backDishesCls, ref GiveRemarkRequestsCls, MenuCls, Application.Current.TryFindResource("str_CancelRepurchasePreferences").ToString());

            }
            #endregion
            // Every branch that did not return early ends here with one combined request.
            PostsetfastFoodFreeOrBackOrOrderClassVoid(FreeOrBackOrOrderCls);
        }
        /// <summary>
        /// 上报冲销
        /// </summary>
        /// <param name="FreeOrBackOrOrderCls"></param>
        private void PostsetfastFoodFreeOrBackOrOrderClassVoid(FreeOrBackOrOrderClass FreeOrBackOrOrderCls)
        {

            List<getMenuByTableModel> ResponseMenuByTableModelList;
            // When the request fails, the user has already seen a toast and the current bill model
            // is left unchanged.
            if (!setfastFoodFreeOrBackOrOrderClassVoid(FreeOrBackOrOrderCls, out ResponseMenuByTableModelList))
            {
                return;
            }
            // The new bill model is applied through the Dispatcher so the UI model is replaced on
            // the window's thread. The response list must hold at least one model, because only
            // the first is used.
            this.Dispatcher.Invoke(new Action(() =>
            {
                SAMMenuModel_Init();
                SAM_MenuModel = ResponseMenuByTableModelList[0];
                SAM_MenuModelEqualcheckOutPreview(1, true, 0);
            }));
        }
        private void SAMMenuModel_Init()
        {
            // Gives the bill model an empty menu list, so code reading SAM_MenuModel.list does not
            // find it null.
            SAM_MenuModel = new getMenuByTableModel();
            SAM_MenuModel.list = new List<getMenuByTableMenuListItem>();
        }
        private static FreeOrBackOrOrderClass setFreeOrBackOrOrderClass(string grantuser)
        {
            // Builds an empty request for the current login and the table KCtableNo, with isAll 0
            // and ptid "0". cancleBuyAgainReq is not set here. Only FreeOrBackOrOrderClsAddVoid
            // assigns it.
            FreeOrBackOrOrderClass FreeOrBackOrOrderCls = new FreeOrBackOrOrderClass();
            FreeOrBackOrOrderCls.backDishesReq = new backDishesRequestsClass();
            FreeOrBackOrOrderCls.backDishesReq.backDishesList = new List<backDishes>();
            FreeOrBackOrOrderCls.backDishesReq.backUser = Public.LoginNo;
            FreeOrBackOrOrderCls.backDishesReq.grantUser = grantuser;
            FreeOrBackOrOrderCls.backDishesReq.isAll = 0;
            FreeOrBackOrOrderCls.backDishesReq.ptid = "0";
            FreeOrBackOrOrderCls.backDishesReq.remark = "";
            FreeOrBackOrOrderCls.backDishesReq.tableNo = FastFoodClass.KCtableNo;
            FreeOrBackOrOrderCls.freeDishesReqList = new List<GiveRemarkRequestsClass>();
            return FreeOrBackOrOrderCls;
        }

        /// <summary>
        /// 订单，退菜中，订单处理，入退菜
        /// </summary>
        /// <param name="dishhandletype"></param>
        /// <param name="grantuser"></param>
        /// <param name="FreeOrBackOrOrderCls"></param>
        /// <param name="backDishesCls"></param>
        /// <param name="GiveRemarkRequestsCls"></param>
        /// <param name="YMenuCls"></param>
        private static void FreeOrBackOrOrderClsAddVoid(int dishhandletype, string grantuser, FreeOrBackOrOrderClass FreeOrBackOrOrderCls, ref backDishes backDishesCls, ref GiveRemarkRequestsClass GiveRemarkRequestsCls, MenuClass YMenuCls, string Backremark)
        {
            //0：不处理 1：冲销 2：赠菜 3：退买赠 4：优惠买赠     

            if (dishhandletype == 1)
            {
                // In type 1 (冲销), a free row also gets a free-dish entry with freeFlag 0 and
                // freetype 2, alongside its return entry.
                if (YMenuCls.freeflag == 1)
                {
                    GiveRemarkRequestsCls = new GiveRemarkRequestsClass();
                    GiveRemarkRequestsCls.billdetailedId = YMenuCls.billdetailedid;
                    GiveRemarkRequestsCls.count = YMenuCls.count;
                    GiveRemarkRequestsCls.czcount = YMenuCls.czCount;
                    GiveRemarkRequestsCls.freeFlag = 0;
                    GiveRemarkRequestsCls.freetype = 2;
                    GiveRemarkRequestsCls.freeUser = Public.LoginNo;
                    GiveRemarkRequestsCls.grantUser = grantuser;
                    GiveRemarkRequestsCls.isAll = 0;
                    GiveRemarkRequestsCls.remark = "";
                    GiveRemarkRequestsCls.fatherrcid = YMenuCls.fatherrcid;
                    FreeOrBackOrOrderCls.freeDishesReqList.Add(GiveRemarkRequestsCls);
                }
                // The request holds a single cancel-buy-again entry, so a later call with the same
                // request replaces an earlier one.
                if (YMenuCls.buyagainflag != 0)
                {
                    FreeOrBackOrOrderCls.cancleBuyAgainReq = new CancleBuyAgain();
                    FreeOrBackOrOrderCls.cancleBuyAgainReq.billdetailedid = YMenuCls.billdetailedid;
                    FreeOrBackOrOrderCls.cancleBuyAgainReq.cancleUser = Public.LoginNo;
                    FreeOrBackOrOrderCls.cancleBuyAgainReq.grantUser = grantuser;
                    FreeOrBackOrOrderCls.cancleBuyAgainReq.remark = "";
                }
                // Because backDishesCls is passed by ref, the caller's variable now refers to this
                // new entry.
                backDishesCls = new backDishes();
                backDishesCls.billdetailedid = YMenuCls.billdetailedid;
                backDishesCls.count = YMenuCls.count;
                backDishesCls.czcount = YMenuCls.czCount;
                backDishesCls.dishesNo = YMenuCls.dishesNo;
                backDishesCls.packFlag = YMenuCls.packageFlag;
                backDishesCls.remark = Backremark;
                backDishesCls.rpdid = YMenuCls.rpdid;
                // packFlag ends as 0 for every entry added here, whatever packageFlag held.
                backDishesCls.packFlag = 0;
                backDishesCls.fatherrcid = YMenuCls.fatherrcid;
                FreeOrBackOrOrderCls.backDishesReq.backDishesList.Add(backDishesCls);
            }
            else if (dishhandletype == 2)
            {
                // Type 2 adds only a free-dish entry and no return entry. Types 0 and 4 fall
                // through every branch and add nothing.
                GiveRemarkRequestsCls = new GiveRemarkRequestsClass();
                GiveRemarkRequestsCls.billdetailedId = YMenuCls.billdetailedid;
                GiveRemarkRequestsCls.count = YMenuCls.count;
                GiveRemarkRequestsCls.czcount = YMenuCls.czCount;
                GiveRemarkRequestsCls.freeFlag = 0;
                GiveRemarkRequestsCls.freetype = 2;
                GiveRemarkRequestsCls.freeUser = Public.LoginNo;
                GiveRemarkRequestsCls.grantUser = grantuser;
                GiveRemarkRequestsCls.isAll = 0;
                GiveRemarkRequestsCls.remark = "";
                GiveRemarkRequestsCls.fatherrcid = YMenuCls.fatherrcid;
                FreeOrBackOrOrderCls.freeDishesReqList.Add(GiveRemarkRequestsCls);
            }

            else if (dishhandletype == 3)
            {
                // Type 3 adds no return or free-dish entry. It only sets or replaces the request's
                // cancel-buy-again part for this row.
                FreeOrBackOrOrderCls.cancleBuyAgainReq = new CancleBuyAgain();
                FreeOrBackOrOrderCls.cancleBuyAgainReq.billdetailedid = YMenuCls.billdetailedid;
                FreeOrBackOrOrderCls.cancleBuyAgainReq.cancleUser = Public.LoginNo;
                FreeOrBackOrOrderCls.cancleBuyAgainReq.grantUser = grantuser;
                FreeOrBackOrOrderCls.cancleBuyAgainReq.remark = "";
            }
        }

        /// <summary>
        /// 打开优惠买赠处理窗口
        /// </summary>
        /// <param name="dishesNameStr"></param>
        /// <param name="maiZengDishesToppingsCount"></param>
        private void openMaiZengFreeHandle(string dishesNameStr, int maiZengDishesToppingsCount)
        {
            WriteLog("打开MaiZengFreeHandleWindow窗口");
            // The window's result is not returned. The caller reads
            // dishhandletypeClass.dishhandletype after this dialog closes.
            MaiZengFreeHandleWindow freeHandle = new MaiZengFreeHandleWindow(false, dishesNameStr, maiZengDishesToppingsCount);

            freeHandle.ShowDialog(this);
        }

        /// <summary>
        /// 打开再次购买处理窗口
        /// </summary>
        /// <param name="MenuCls"></param>
        /// <returns></returns>
        private bool OpenBuyAgainEditWindow(MenuClass MenuCls)
        {
            WriteLog("打开BuyAgainEditWindow窗口");
            // A new window and a new subscription are made on every call, so the handler runs once
            // per window.
            BuyAgainEditWindow buyAgainEditWin = new BuyAgainEditWindow(MenuCls)
            {
                Opacity = 0.9,
                ShowInTaskbar = false,
                Owner = this

            };
            // 对外层的成功回调传递事件
            buyAgainEditWin.OnSuccessed += BuyAgainEditWin_OnSuccessed;
            // True means the operator confirmed. BuyAgainEditTypeFlag holds the chosen type only
            // if the window raised OnSuccessed.
            if (buyAgainEditWin.ShowDialog().Value)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 购买处理时候的回调
        /// </summary>
        /// <param name="Typflag"></param>
        private void BuyAgainEditWin_OnSuccessed(int Typflag)
        {
            // Stores the chosen handling type for setMenuByTableItemListAddGdOrderVoid. That
            // method reads it right after OpenBuyAgainEditWindow returns true.
            BuyAgainEditTypeFlag = Typflag;
        }
        /// <summary>
        /// 执行冲销方法
        /// </summary>
        private bool setfastFoodFreeOrBackOrOrderClassVoid(FreeOrBackOrOrderClass FreeOrBackOrOrderCls, out List<getMenuByTableModel> list)
        {
            // The checkout preview is built from the current UI state: the order type tag, bill id
            // and number, table card text and packing amount. double.Parse throws when
            // TxtbpackingAmount does not hold a number.
            checkOutPreviewClass checkOutPreviewCls;
            //设置结账预览对象
            SetcheckOutPreviewCls(KCType.Tag.ToString(), 1, SAM_MenuModel.billid,
                                    SAM_MenuModel.billno, txtbTablecardnumber.Text.Trim(),
                                     double.Parse(TxtbpackingAmount.Text), 0, out checkOutPreviewCls);
            FreeOrBackOrOrderCls.checkOutPreviewReq = checkOutPreviewCls;
            var code = "";
            var msg = "";
            // A null response leaves code empty, so it takes the failure path with an empty
            // message.
            var getMenuByTableModelListTmp = fastFoodService.GetFastFoodFreeOrBack(FreeOrBackOrOrderCls, true);
            if (getMenuByTableModelListTmp != null)
            {
                code = getMenuByTableModelListTmp.code;
                msg = getMenuByTableModelListTmp.msg;
            }
            //冲销成功
            if (code == "0")
            {
                // The out list is assigned on both paths. It is the server's refreshed bill on
                // success and an empty list on failure.
                list = getMenuByTableModelListTmp.list;
                return true;
            }
            //冲销失败 提示错误
            else
            {
                list = new List<getMenuByTableModel>(); UserControls.Toast.makeText(mainGrid, msg).show();
                return false;
            }
        }
    }
}
