/*
 * Drives three flows of the fast-food settlement window: removing a member-card payment panel,
 * deciding whether the window may close, and loading the menu, categories and any existing order
 * when the window opens. Loading goes through SettleAccountsMainLoaded. It loads the table's menu,
 * builds the first-level category list and clears hung orders from other menus. It then either
 * fetches the already-ordered bill with Api.GetMenuByTable and runs the checkout preview, or
 * copies bill header fields from the table info. State is shared through SAM_MenuModel,
 * setRequestsClass.tableInfoList[0] and the static lists on BasicsStaticInformationClass. Closing
 * a member panel may post refund records, frees its coupons, recomputes the preview and refreshes
 * the customer display.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Threading;
using Newtonsoft.Json;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using MemberCardPayResultPanel = PelvaVia.Catering.FastFood.FastFoodControl.MemberCardPayResultPanel;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.UIs.WpfPos.dishes;
using PelvaVia.Catering.FastFood;
using System.Windows.Threading;
using System.Windows.Automation.Peers;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.FastFood.FastFoodControl;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    public partial class SettleAccountsKCMain : Window, IPluginHost
    {
        /// <summary>
        /// Runs when a member-card payment panel's close button is clicked. When fanjieflag is 1,
        /// refund records are posted first, then the panel is removed, its coupons freed and the
        /// preview recomputed. Any exception is logged and swallowed, so the steps after the
        /// failing one are not carried out.
        /// </summary>
        private void PmrpCRM_CloseButtonClick(object sender, EventArgs e)
        {

            try
            {

                // The as cast gives null for any other sender type, and the next dereference then
                // throws into the catch block.
                var removedPanel = sender as MemberCardPayResultPanel;

                if (removedPanel.PaySuccessfulResultInfo.fanjieflag == 1)
                {
                    List<insertRefundRecorditem> insertRefundRecordList = new List<insertRefundRecorditem>();

                    // Each of the four amounts adds a record when it is zero or more, so a zero
                    // amount still yields a record and only negative amounts are skipped. Example:
                    // credit 0, coupons -1, balance 12.5 and dish coupons 0 give three records
                    // (credit, balance, dish coupons). All records carry pmtype 2 and the panel's
                    // passages.
                    if (removedPanel.PaySuccessfulResultInfo.CashForCredit >= 0)
                    {
                        insertRefundRecordList.Add(new insertRefundRecorditem
                        {

                            passages = removedPanel.PaySuccessfulResultInfo.passages,
                            amount = removedPanel.PaySuccessfulResultInfo.CashForCredit,
                            pmid = PublicClass.Pmid1001,
                            pmtype = 2
                        });

                    }
                    if (removedPanel.PaySuccessfulResultInfo.CashForCoupons >= 0)
                    {
                        insertRefundRecordList.Add(new insertRefundRecorditem
                        {
                            passages = removedPanel.PaySuccessfulResultInfo.passages,
                            amount = removedPanel.PaySuccessfulResultInfo.CashForCoupons,
                            pmid = PublicClass.Pmid1002,
                            pmtype = 2
                        });

                    }

                    if (removedPanel.PaySuccessfulResultInfo.CashForBalance >= 0)
                    {
                        insertRefundRecordList.Add(new insertRefundRecorditem
                        {
                            passages = removedPanel.PaySuccessfulResultInfo.passages,
                            amount = removedPanel.PaySuccessfulResultInfo.CashForBalance,
                            pmid = PublicClass.Pmid1003,
                            pmtype = 2
                        });

                    }
                    if (removedPanel.PaySuccessfulResultInfo.CashForDishesCoupons >= 0)
                    {
                        insertRefundRecordList.Add(new insertRefundRecorditem
                        {
                            passages = removedPanel.PaySuccessfulResultInfo.passages,
                            amount = removedPanel.PaySuccessfulResultInfo.CashForDishesCoupons,
                            pmid = PublicClass.Pmid802,
                            pmtype = 2
                        });

                    }

                    // Posted only when at least one amount was non-negative, together with the
                    // bill number, the member's name, card, phone and grade, and the deal
                    // preview's biz_id.
                    if (insertRefundRecordList.Count > 0)
                    {
                        BasicsStaticInformationClass.PostinsertRefundRecord(insertRefundRecordList, SAM_MenuModel.billno, 2, "", "", "", removedPanel.PaySuccessfulResultInfo.MemberName,
                            removedPanel.PaySuccessfulResultInfo.CardNumber, removedPanel.PaySuccessfulResultInfo.MemberPhone, removedPanel.PaySuccessfulResultInfo.MemberGradeName, removedPanel.PaySuccessfulResultInfo.DealPreviewBizContent.biz_id, "");

                    }
                }

                // removedPanel.PaySuccessfulResultInfo is dereferenced both above and below this check, so
                // a null there already lands in the catch block.
                if (removedPanel.PaySuccessfulResultInfo != null)
                {
                    // Drops this card's coupon entry, keyed by the background type and the card
                    // number.
                    getfromWindowFlagClass.RemovestaticDictionaryCnoCoupon(Public.backgroundType, removedPanel.PaySuccessfulResultInfo.CardNumber);
                }

                // When the removed card is the bill's member card, the member type on the table
                // info is cleared.
                if (removedPanel.PaySuccessfulResultInfo.CardNumber == SAM_MenuModel.memberno)
                {
                    setRequestsClass.tableInfoList[0].membertype = "";
                }

                // Taking the panel out of payMethodWrap removes it from the payment methods shown
                // for the bill.
                payMethodWrap.Children.Remove(removedPanel);

                // Removing this panel's coupons from UsedCqpList lets them be chosen again.
                foreach (var item in removedPanel.PaySuccessfulResultInfo.cpqList)
                {
                    UsedCqpList.Remove(item);
                }

                // For the bill's member card, the first-card number, member price type and coupon
                // expiry are reset before the preview is recomputed. FirstCardMemberpricetype is
                // what the load path sends as memberpricetype. Any other card only triggers the
                // recompute.
                if (removedPanel.PaySuccessfulResultInfo.CardNumber == SAM_MenuModel.memberno)
                {
                    FirstCardNo = null;
                    FirstCardMemberpricetype = 0;
                    FirstCardCouponExp = null;
                    NewSelectionActivityInfoVoid();
                    SAM_MenuModelEqualcheckOutPreview(0, true, 0);
                    RemoveMemberInfo();
                }
                else
                {
                    SAM_MenuModelEqualcheckOutPreview(0, true, 0);
                }


                // After the preview, the third-party discount is reapplied. If no member-card
                // payment is left, MemberPayValidResult becomes -2 and member info is removed. The
                // customer display is then refreshed and Change is called.
                ThreePartyDiscountVoid(SAM_MenuModel);
                if (!HasMemberCardPayMethod())
                {
                    MemberPayValidResult = -2;
                    RemoveMemberInfo();
                }
                setFuPingMenuByTableModelVoid(SAM_MenuModel);
                this.Change();


            }
            catch (Exception ex)
            {
                // The message, stack trace and inner exception are logged, and the handler returns
                // normally.
                WriteLog("PmrpCRM_CloseButtonClick出错" + ex.Message + ex.StackTrace + ex.InnerException);
            }
        }

        /// <summary>
        /// Closing is allowed only when IsCanBack is set and neither the order-count check nor the
        /// payment-panel check is true. A true result comes with side effects: a log entry, cleared
        /// batch remarks and a cleared customer-display bill. Call it only when the window is
        /// really about to close.
        /// </summary>
        private bool IsCanClose()
        {
            if (!IsCanBack)
            {
                return false;
            }

            if (CheckgdOrderCountBool() || payMethodWrapCount())
            {
                // The toast asks the cashier to clear or delete the current order first, and the
                // window stays open.
                Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Pleaseclearthecurrentorderordeletethecurrentorderbeforeexiting").ToString()).show();
                return false;
            }
            WriteLog(Application.Current.TryFindResource("str_Clickedreturn").ToString());
            dishesApiClass.ClsBatchremarkZheng();
            AuxiliaryScreenClass.clearFuPingBillDetail();
            return true;
        }

        /// <summary>
        /// In FanJie mode the type label is first set from the bill's dining type. The load that
        /// follows runs with reloadDishesCategory true, so on success the label is set again from
        /// KCType.Tag. The dining-type label stays only if the load returns early.
        /// </summary>
        private void SettleAccountsMain_Loaded(object sender, RoutedEventArgs e)
        {
            if (isFanJie)
            {
                settxtbKCTypeName(SAM_MenuModel.dningtype);
            }
            SettleAccountsMainLoaded();
            // The on-screen keyboard is created for txtQuantitynoAmountOrderno after loading,
            // whether or not the load succeeded.
            CreateKeyboards(txtQuantitynoAmountOrderno);
        }

        /// <summary>
        /// Returns false when the menu for the table cannot be loaded or when any step throws. The
        /// exception is logged.
        /// </summary>
        private bool SettleAccountsMainLoaded(bool reloadDishesCategory = true)
        {
            try
            {

                toppingList.Clear();
                AuxiliaryScreenClass.clearFuPingBillDetail();
                // When DishesMenu_LoadBool is false, this call skips the menu load and sets the
                // flag. Example: the first call with the flag false skips the load, and every
                // later call loads.
                if (DishesMenu_LoadBool)
                {
                    // KCType.Tag is parsed as an int, so a non-numeric tag throws and the method
                    // returns false from the catch block.
                    if (!PublicClass.DishesMenu_Load(FastFoodClass.KCtableNo, "", int.Parse(KCType.Tag.ToString()), true, MainFunctionTypeInt))
                    {
                        // The message box is modal and owned by this window. The method then
                        // returns false and skips the rest of the setup.
                        MsgBox msg = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_ThereisnorecipeintheoperatingareacorrespondingtothistableorthereisnomenuforthisrecipePleasesetitupandloginagain").ToString(), MsgBoxButton.OK, MsgBoxImage.Success);
                        msg.Owner = this;
                        bool? bbb = msg.ShowDialog();
                        return false;
                    }
                }
                else
                {
                    DishesMenu_LoadBool = true;
                }

                // A zero count entry is seeded for each dish of the menu, carrying the dish's
                // rcid.
                if (setRequestsClass.dihsesListKd != null && setRequestsClass.dihsesListKd.Count > 0)
                {
                    foreach (var item in setRequestsClass.dihsesListKd)
                    {
                        GetDishesCountListCls.Add(new GetDishesCountClass { DishesId = item.dishesid, DishesType = 0, Count = 0, RcId = item.rcid });
                    }
                }

                getFormReturnsCls.cleargetMenuByTableClone();

                //开始结账时间获取
                getfromWindowFlagClass.dateTimeEnd = DateTime.Now;

                // Passing -1 as the amount means no coupon amount, unless the model's
                // otherdiscountprice replaces it.
                setTxbEnableCouponInfoVoid(new getMenuByTableModel()
                {
                    totalconsume = 0
                }, -1, false);




                dishesApiClass.ClsBatchremarkZheng();
                // Dispatcher.Invoke runs the block synchronously on the UI thread. It syncs the
                // menu id, fills the dish and category grids, loads remarks and clears hung orders
                // from other menus before the method continues.
                Dispatcher.Invoke(new Action(() =>
                {
                    #region 收银员历史订单相关逻辑
                    // MenuId always ends equal to the table's menu id. MenuName is updated only
                    // when MenuId was -1 or had changed.
                    if (MenuId == -1)
                    {
                        MenuId = setRequestsClass.tableInfoList[0].menuid;
                        MenuName = setRequestsClass.tableInfoList[0].menuName;
                    }
                    else if (MenuId != setRequestsClass.tableInfoList[0].menuid)
                    {
                        MenuId = setRequestsClass.tableInfoList[0].menuid;
                        MenuName = setRequestsClass.tableInfoList[0].menuName;
                    }
                    #endregion

                    BuyAgainBLL.RefrshBuyAgain(setRequestsClass.buyagainList, setRequestsClass.dihsesListKd);
                    //加载菜品列表
                    if (reloadDishesCategory)
                        LoadGridDishesVoid(setRequestsClass.dihsesListKd, 1, 0);

                    reportcategoryYiJiTmpList = new List<reportcategory>();


                    if (BasicsStaticInformationClass.reportcategoryYiJiLists == null
                        || BasicsStaticInformationClass.reportcategoryYiJiLists.Count == 0)
                    {
                        Api.WriteLog("SettleAccountsMain_Loaded：", "当没有获取到菜类数据时增加数据同步调用");

                        // The queued background reload may not have finished by the next check.
                        // The synchronous reportcategory_Load(true) fills the list when it is
                        // still empty.
                        ThreadPool.QueueUserWorkItem(new WaitCallback(BasicsStaticInformationClass.SystemBaseDataDetialInitLoad));


                        if (BasicsStaticInformationClass.reportcategoryYiJiLists == null
                            || BasicsStaticInformationClass.reportcategoryYiJiLists.Count == 0)
                        {
                            BasicsStaticInformationClass.reportcategory_Load(true);
                        }
                    }

                    // In view-all mode, each first-level category that has at least one dish with
                    // a matching fatherrcid is added once.
                    if (Public.IsViewAllDishesCategory)
                    {
                        for (int iiii = 0; iiii < BasicsStaticInformationClass.reportcategoryYiJiLists.Count; iiii++)
                        {
                            if (setRequestsClass.dihsesListKd.Where(o => { return o.fatherrcid == BasicsStaticInformationClass.reportcategoryYiJiLists[iiii].rcid; }).Count() > 0
                              && reportcategoryYiJiTmpList.Where(s => { return s.rcid == BasicsStaticInformationClass.reportcategoryYiJiLists[iiii].rcid; }).Count() == 0)
                            {

                                reportcategoryYiJiTmpList.Add(BasicsStaticInformationClass.reportcategoryYiJiLists[iiii]);
                            }
                        }
                    }
                    else
                    {
                        // Otherwise, store categories that have dishes are added first, with
                        // classType 1 and their id used as rcid. Then first-level categories are
                        // added for dishes whose storecategoryid is 0. Their duplicate check looks
                        // only at classType 0 entries, so a store category with id 5 and a report
                        // category with rcid 5 can both appear.
                        if (BasicsStaticInformationClass.sdclist.Count > 0)
                        {
                            for (int i = 0; i < BasicsStaticInformationClass.sdclist.Count; i++)
                            {
                                if (setRequestsClass.dihsesListKd.Where(o => { return o.storecategoryid == BasicsStaticInformationClass.sdclist[i].id; }).Count() > 0
                                  && reportcategoryYiJiTmpList.Where(s => { return s.rcid == BasicsStaticInformationClass.sdclist[i].id; }).Count() == 0)
                                {
                                    reportcategory rc = new reportcategory();
                                    rc.classType = 1;
                                    rc.rcid = BasicsStaticInformationClass.sdclist[i].id;
                                    rc.rcname = BasicsStaticInformationClass.sdclist[i].storecategoryname;
                                    rc.rcno = BasicsStaticInformationClass.sdclist[i].storecategoryno;
                                    rc.order = BasicsStaticInformationClass.sdclist[i].order;
                                    reportcategoryYiJiTmpList.Add(rc);
                                }
                            }
                        }

                        for (int iiii = 0; iiii < BasicsStaticInformationClass.reportcategoryYiJiLists.Count; iiii++)
                        {
                            if (setRequestsClass.dihsesListKd.Where(o => { return o.fatherrcid == BasicsStaticInformationClass.reportcategoryYiJiLists[iiii].rcid && o.storecategoryid == 0; }).Count() > 0
                             && reportcategoryYiJiTmpList.Where(s => { return s.classType == 0 && s.rcid == BasicsStaticInformationClass.reportcategoryYiJiLists[iiii].rcid; }).Count() == 0)
                            {

                                reportcategoryYiJiTmpList.Add(BasicsStaticInformationClass.reportcategoryYiJiLists[iiii]);
                            }
                        }
                    }


                    // The category grid is rebuilt only on a full reload. A partial reload keeps
                    // the current grid even though the list above is rebuilt.
                    if (reloadDishesCategory)
                        LoadGridReportCategory(reportcategoryYiJiTmpList, 1);

                    LoadGrdRemarkInit();

                    // Hung orders whose menuid differs from the current MenuId are removed, and
                    // the toast is shown once. ToList copies the matches, so RemoveGuaDan does not
                    // alter the sequence being looped over.
                    if (KCFunctionClass.KC_GuaDanList.Where(o => { return o.menuid != MenuId; }).ToList().Count() > 0)
                    {
                        foreach (var guadanitem in KCFunctionClass.KC_GuaDanList.Where(o => { return o.menuid != MenuId; }).ToList())
                        {
                            RemoveGuaDan(guadanitem);
                        }
                        Toast.makeText(mainGrid, Application.Current.TryFindResource("str_Themenuinformationhaschangedandthehanginglisthasbeencleared").ToString()).show();
                    }
                }));
                SAMMenuModel_Init();
                // When the table already has ordered dishes, the bill is fetched from the server.
                // Otherwise only the header fields are copied from the table info.
                if (setRequestsClass.tableInfoList[0].orderDishesList.Count > 0)
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        AlreadyOrderRequestClass oreder = new AlreadyOrderRequestClass();

                        // The checkout request (type 1) carries the table's member grade, the
                        // first card's price type, the member balance and the local IP. Expanded
                        // discount, scope and id are left empty.
                        oreder.membergrade = setRequestsClass.tableInfoList[0].membertypeid.ToString();
                        oreder.epno = Public.LoginNo;
                        oreder.type = 1; //结账
                        oreder.flag = 1;//1版本1.0.43        1表示有折扣 0版本1.0.43  1表示除了...降价外其他可以调用sp时间1月25号之后
                        oreder.tableno = FastFoodClass.KCtableNo;
                        oreder.dsid = 0;
                        oreder.dstype = 0;
                        oreder.couponsused = new List<couponsusedClass>();
                        oreder.memberpricetype = FirstCardMemberpricetype;
                        oreder.reservebalance = userBalance;//会员卡余额
                        oreder.computerIp = Public.LocalIpV4HostIP;

                        oreder.expanddiscount = 0;

                        oreder.expandscope = 0;

                        oreder.expandid = null;
                        string str_status, str_message;
                        // Only the first element of the result is used, so an empty result throws
                        // and the method returns false.
                        SAM_MenuModel = Api.GetMenuByTable(oreder, out str_status, out str_message, true)[0];//根据桌子查询已点菜

                        //记录反结使用优惠券
                        FanJiecouponsused = SAM_MenuModel.couponsused;

                        if (SAM_MenuModel != null)
                        {
                            memberpricetype = SAM_MenuModel.memberpricetype;
                        }

                        // Selected promotions become the string forms of the bill's discount
                        // entries. They are left unchanged when that list is null or empty.
                        if (SAM_MenuModel.billDiscountlist != null && SAM_MenuModel.billDiscountlist.Count > 0)
                        {
                            selectPromotionList = SAM_MenuModel.billDiscountlist.ConvertAll<string>(x => x.ToString());
                        }

                        WriteLog("反结有已点菜品");

                        SAM_MenuModelEqualcheckOutPreview(1, true, 0);
                        WriteLog("反结有已点菜品1");
                    }));
                }
                else
                {
                    SetsettleAccountsKCMainSaMMenuModelTableInfoList();
                }

                // A bill with paylines above zero switches on FanJie mode. Nothing here switches
                // it back off.
                if (SAM_MenuModel.paylines > 0)
                {
                    isFanJie = true;
                }

                if (reloadDishesCategory)
                {

                    settxtbKCTypeName(int.Parse(KCType.Tag.ToString()));
                }


                dishesCurentPage = 1;
                reportcategorypage = 1;


                // The invoice option is shown only when invoicing is on and isZuoJiaZhang is 0.
                // With invoicedefault 0 the invoice starts off. With 1 it starts on only when
                // MainFunctionTypeInt is 1. Any other invoicedefault leaves SetInvoiceVoid
                // uncalled but still shows the button.
                if (Public.invoiceflag == 1 && isZuoJiaZhang == 0) //开发票功能开启并且不是做假账
                {
                    if (Public.invoicedefault == 0)
                    {
                        SetInvoiceVoid(false);
                    }
                    else if (Public.invoicedefault == 1)
                    {
                        if (MainFunctionTypeInt == 1)
                        {
                            SetInvoiceVoid(true);
                        }
                        else
                        {
                            SetInvoiceVoid(false);
                        }
                    }
                    SetInvoice.Visibility = Visibility.Visible;
                }
                else
                {
                    SetInvoice.Visibility = Visibility.Collapsed;
                }

                // Input and remark lists are reset, and the customer display is updated from the
                // final SAM_MenuModel.
                txtQuantitynoAmountOrdernoCler();
                CollapsedRemarkList();

                setFuPingMenuByTableModelVoid(SAM_MenuModel);

                return true;
            }
            catch (Exception ex)
            {
                WriteLog("SettleAccountsMainLoaded出错" + ex.Message + ex.StackTrace + ex.InnerException);
                return false;
            }
        }


        /// <summary>
        /// The amount shown comes from otherdiscountprice unless that is -1. Example:
        /// threepartydiscount 1, otherdiscountprice 80 and totalconsume 100 show the line with
        /// 80.00. With otherdiscountprice -1 and -1 passed in, the line is hidden. The text is
        /// formatted even when the line is hidden, such as "-1.00" in that case.
        /// </summary>
        private void setTxbEnableCouponInfoVoid(getMenuByTableModel getMenuByTableCls, double EnableCouponAmountTmp, bool apiBool)
        {
            if (Public.threepartydiscount == 1)
            {
                if (getMenuByTableCls.otherdiscountprice != -1)
                {
                    EnableCouponAmountTmp = getMenuByTableCls.otherdiscountprice;
                }

                if (getMenuByTableCls.totalconsume != EnableCouponAmountTmp && EnableCouponAmountTmp != -1)
                {
                    txbEnableCouponInfo.Visibility = Visibility.Visible;
                }
                else
                {
                    txbEnableCouponInfo.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                txbEnableCouponInfo.Visibility = Visibility.Collapsed;
            }
            txbEnableCouponInfo.Text = string.Format(Application.Current.TryFindResource("str_txbEnableCouponInfo").ToString(), EnableCouponAmountTmp.ToString("F2"));
        }

        /// <summary>
        /// 从已点菜赋值账单I菜单 空餐台入口使用
        /// </summary>
        private void SetsettleAccountsKCMainSaMMenuModelTableInfoList()
        {
            // The bill id, number, paylines, dining type, packing, fast-food number, tea name and
            // service name come from the first table info. Other fields of SAM_MenuModel are left
            // as they are.
            SAM_MenuModel.billid = setRequestsClass.tableInfoList[0].billid;
            SAM_MenuModel.billno = setRequestsClass.tableInfoList[0].billno;
            SAM_MenuModel.paylines = setRequestsClass.tableInfoList[0].paylines;
            SAM_MenuModel.dningtype = setRequestsClass.tableInfoList[0].dningtype;
            SAM_MenuModel.packing = setRequestsClass.tableInfoList[0].packing;
            SAM_MenuModel.fastfoodno = setRequestsClass.tableInfoList[0].fastfoodno;
            SAM_MenuModel.teaname = setRequestsClass.tableInfoList[0].teaname;
            SAM_MenuModel.servicename = setRequestsClass.tableInfoList[0].servicename;
        }
    }
}
