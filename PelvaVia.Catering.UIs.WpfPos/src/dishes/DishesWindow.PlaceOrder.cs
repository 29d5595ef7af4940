/*
 * Submits the dishes pending in gdOrder to the dishes service and moves a table from order taking
 * to checkout. placeOrder_Click checks CheckHotPot and the click interval, then runs
 * placeOrderClick on the dispatcher. placeOrderClick splits the pending rows into plain dishes and
 * Spellfood entries and passes them to placeOrders. placeOrders builds one placeOrderClass through
 * placeOrderDishesList and shows any message the service returns, and the resulting code decides
 * whether the pending rows are cleared and where the window goes next. SettleAccounts_Click and
 * OpenSettleAccountsMain handle joined tables, weighing and zero-price checks, then open the
 * settlement window and close this one.
 */
using SimpleReminder = PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Documents;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.DishesModel;
using PelvaVia.Catering.Commons;
using System.Windows.Interop;
using PelvaVia.Catering.UpdateHelper;
using PelvaVia.Catering.Service.Table;
using PelvaVia.Catering.Models.Returns;
using System.Windows.Threading;
using PelvaVia.Catering.Licenses;
using PelvaVia.Catering.Plugger;
using System.Security.Cryptography;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition;
using System.Windows.Forms.VisualStyles;
using PelvaVia.Catering.Models.Requests;
using ElectronicEquipment;
using PelvaVia.Catering.Service.Dishes;
using intelligenceTypeLibrary;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
using static PelvaVia.Catering.UIs.WpfPos.MainWindow;
using PelvaVia.Catering.UIs.WpfPos.OpenTable;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;

namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    /// <summary>
    /// DishesWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DishesWindow : Window, IPluginHost
    {
        /// <summary>
        /// Resets btnCustomer to its order-list state, Tag 1 and the localized str_Orderlist text;
        /// lblYxd_MouseDown calls it when choosedishesflag is 0, 1 or 2.
        /// </summary>
        private void CustomerPreviewsheetCollapsed()
        {
            btnCustomer.Tag = 1;
            btnCustomer.Content = Application.Current.TryFindResource("str_Orderlist").ToString();  //点菜单
        }

        /// <summary>
        /// Switches to the already-ordered tab: highlights lblYxd, dims lblWxd, shows gdYxd and the
        /// pre-bill buttons, hides the pending list and dish buttons, then refreshes the count from
        /// the first table's orderDishesList. placeOrderClick and NewMethod also call it with null
        /// arguments, so nothing in it may depend on sender or e.
        /// </summary>
        private void lblYxd_MouseDown(object sender, RoutedEventArgs e)
        {
            // A null e marks a call from code rather than a real mouse event, so only real events
            // are marked handled.
            if (e != null)
                e.Handled = true;

            try
            {
                WriteLog(Application.Current.TryFindResource("str_Orderedlist").ToString());   //已点菜 

                // The active tab gets colorFFFC6878 text and a 1-unit bottom border; the other tab
                // loses its border and has its brush set to colorWhite.
                lblYxd.Foreground = new SolidColorBrush(colorFFFC6878);
                lblYxd.BorderThickness = new Thickness(0, 0, 0, 1);
                lblYxd.BorderBrush = new SolidColorBrush(colorFFFC6878);

                lblWxd.Foreground = new SolidColorBrush(colorFF666666);
                lblWxd.BorderThickness = new Thickness(0, 0, 0, 0);
                lblWxd.BorderBrush = new SolidColorBrush(colorWhite);

                gdYxd.Visibility = Visibility.Visible;//已下单

                // When txtbNamema.Tag reads "1", DetailTakeBack_MouseDown is invoked with null
                // arguments before the tab switch continues; a null Tag would throw here and end
                // the switch in the catch below.
                if (txtbNamema.Tag.ToString() == "1")
                {
                    DetailTakeBack_MouseDown(null, null);
                }

                gdOrderSV.Visibility = Visibility.Collapsed;
                // Hidden keeps the layout space grdDishesbtn occupies, whereas gdOrderSV is
                // Collapsed and gives its space up.
                grdDishesbtn.Visibility = Visibility.Hidden;
                grdPreBillbtn.Visibility = Visibility.Visible;

                switch (Catering.Commons.Public.choosedishesflag)
                {
                    case 0:
                    case 1:
                    case 2:
                        CustomerPreviewsheetCollapsed();
                        break;
                    default:
                        break;
                }
                // Window_Activated is called directly with null arguments to rerun its activation
                // logic after the tab change.
                Window_Activated(null, null);

                // Index 0 requires tableInfoList to hold at least one entry; an empty list throws,
                // and the change ends in the catch after the visuals have already switched.
                gdAlreadyOrderCount(setRequestsClass.tableInfoList[0].orderDishesList);

                // In full keyboard mode KeyCbStartOrCbPointAdd runs last, after the panels have
                // been changed.
                if (Public.isFullKeyboard)
                    KeyCbStartOrCbPointAdd();
            }
            catch (Exception ex)
            {
                WriteLog("lblYxd_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 点击下单按钮
        /// </summary>
        public void placeOrder_Click(object sender, RoutedEventArgs e)
        {
            // Handles the order button. It refuses the order when CheckHotPot fails, drops clicks
            // that come too soon after the last accepted one, and otherwise runs placeOrderClick
            // through the dispatcher.
            if (e != null)
                e.Handled = true;

            try
            {
                WriteLog("placeOrder按下事件");
                // A false CheckHotPot shows the hotpot_3 reminder modally and returns before the
                // click timestamps are touched, so a refused click does not reset the interval.
                if (!CheckHotPot())
                {
                    SimpleReminder rem = new SimpleReminder(
                          Application.Current.TryFindResource("hotpot_3").ToString()
                        , 2
                        );
                    rem.ShowDialog();
                    return;
                }
                // dateTimeBegin takes the current time and is compared with dateTimeEnd, the time
                // of the last accepted click; a difference under 1000 as reported by
                // SystemUnique.ExecDateDiff counts as a repeated click, and the method returns
                // without placing an order.
                getfromWindowFlagClass.dateTimeBegin = DateTime.Now;
                if (SystemUnique.ExecDateDiff(getfromWindowFlagClass.dateTimeBegin, getfromWindowFlagClass.dateTimeEnd) < 1000)
                {
                    try
                    {
                        // Any failure while logging the interval is swallowed, so the repeated
                        // click still returns quietly.
                        WriteLog(string.Format("连击时间短，{0}", SystemUnique.ExecDateDiff(getfromWindowFlagClass.dateTimeBegin, getfromWindowFlagClass.dateTimeEnd)));
                    }
                    catch (Exception)
                    {
                    }
                    return;
                }
                // dateTimeEnd only moves on an accepted click, so a burst of rapid clicks is
                // measured from the click that last got through rather than from the last dropped
                // one.
                getfromWindowFlagClass.dateTimeEnd = DateTime.Now;
                // Dispatcher.Invoke runs placeOrderClick synchronously on the window's dispatcher
                // thread, so the handler returns only after the order attempt, including any
                // dialogs it shows, has finished.
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new delegatePlaceOrderClick(placeOrderClick));
            }
            catch (Exception ex)
            {
                WriteLog("placeOrder_Click出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 检测锅底
        /// </summary>
        /// <returns></returns>
        private bool CheckHotPot()
        {
            // With no spellfood list no pot-base rule applies, so ordering is allowed.
            if (setRequestsClass.spellfoodList == null)
                return true;
            // Ordering is likewise allowed when no spellfood entry has applicableflag 1.
            if (setRequestsClass.spellfoodList.Where(s => s.applicableflag == 1).Count() == 0)
                return true;
            // Otherwise the order passes if an already-ordered row is a package dish (packageFlag
            // 1) with a spellfooddetailedid, or a pending row in gdOrder carries a Spellfood. The
            // foreach casts require every child of gdAlreadyOrder to be an AlreadyOrderControl and
            // every child of gdOrder to be an OrderEdit.
            foreach (AlreadyOrderControl ox in gdAlreadyOrder.Children)
            {
                MenuClass mx = ox.menuclass;
                if (mx != null)
                {
                    if (mx.packageFlag == 1 && !string.IsNullOrEmpty(mx.spellfooddetailedid))
                    {
                        return true;
                    }
                }
            }
            foreach (OrderEdit oe in gdOrder.Children)
            {
                MenuClass mx = oe.menuclass;
                if (mx != null)
                {
                    if (mx.Spellfood != null)
                        return true;
                }
            }
            // Reached only when applicable spellfood entries exist but neither grid holds one,
            // which blocks the order.
            return false;
        }

        /// <summary>
        /// 一次下单
        /// </summary>
        private void placeOrderClick()
        {
            // Builds the request from the pending rows and, on success, clears them and leaves the
            // order screen according to Public.usermode; with nothing pending it just switches to
            // the already-ordered tab.
            if (this.gdOrder.Children.Count > 0)
            {
                string CodeNo;
                List<MenuClass> MenuClassListTmp = new List<MenuClass>();
                List<Spellfood> spellfoodDetailedList = new List<Spellfood>();
                // Rows carrying a Spellfood go to spellfoodDetailedList as Spellfood objects, and
                // every other row goes to MenuClassListTmp as its MenuClass, so each pending row
                // lands in exactly one list. Children that are not OrderEdit are skipped.
                for (int i = 0; i < this.gdOrder.Children.Count; i++)
                {
                    OrderEdit pendingRow = this.gdOrder.Children[i] as OrderEdit;
                    if (pendingRow != null)
                    {
                        if (pendingRow.menuclass.Spellfood != null)
                        {
                            spellfoodDetailedList.Add(pendingRow.menuclass.Spellfood);
                        }
                        else
                            MenuClassListTmp.Add(pendingRow.menuclass);
                    }
                }

                placeOrders(MenuClassListTmp, spellfoodDetailedList, out CodeNo);
                // "0" is the success code passed back by placeOrders, and only then are the
                // pending rows dropped; after a refused or failed order they stay on screen for
                // another attempt. Codes other than "0" and "0010" leave the window unchanged.
                if (CodeNo == "0")
                {
                    this.gdOrder.Children.Clear();
                    // usermode 1 refreshes this window in place via refreshDishesWindow(0); 2
                    // leaves through returnBtn_Click; 3 also leaves and then calls
                    // DishesWindowQuit on the title control with the table number from
                    // lblFtNo.Tag. Any other value stays on this window with an empty pending
                    // list.
                    if (Public.usermode == 1)
                        refreshDishesWindow(0);
                    else if (Public.usermode == 2)
                        returnBtn_Click(null, null);
                    else if (Public.usermode == 3)
                    {
                        returnBtn_Click(null, null);
                        windowTitleControl1.DishesWindowQuit(lblFtNo.Tag.ToString());
                    }
                    //餐卡删除缓存
                    DeleteByOrderNo();

                }
                else if (CodeNo == "0010")
                {
                    // For code "0010" the pending rows are discarded and the window is left
                    // through returnBtn_Click whatever the usermode, and DeleteByOrderNo is not
                    // called.
                    this.gdOrder.Children.Clear();
                    returnBtn_Click(null, null);
                }
            }
            else
            {
                // An empty gdOrder means there is nothing to submit, so the click only switches to
                // the already-ordered tab.
                lblYxd_MouseDown(null, null);
            }
        }

        /// <summary>
        /// The state argument is ignored. BeginInvoke queues the body on the window's dispatcher
        /// thread and returns at once; the body reloads the already-ordered list for the table in
        /// lblFtNo.Tag and then switches to that tab.
        /// </summary>
        private void NewMethod(object state)
        {
            this.Dispatcher.BeginInvoke(
            new Action(() =>
             {
                 AlreadyOrder_Load(lblFtNo.Tag.ToString(), 0, 0);
                 lblYxd_MouseDown(null, null);
             }), new object[] { });
        }

        /// <summary>
        /// 下单
        /// </summary>
        private void placeOrders(List<MenuClass> MenuClsListTmp, List<Spellfood> spellfooddetailedList, out string CodeNo)
        {
            try
            {
                // Each call stores a fresh placeOrderClass and placeOrderDishes list in fields,
                // replacing the previous request. CodeNo is assigned on every path: the service
                // code when a response arrives, and "9999" when the service returns null or
                // anything throws.
                placeOrderCls = new placeOrderClass();
                // The combined batch remark is captured into wholenote before ClsBatchremarkZheng
                // is called, so the request keeps the remark text as it was at submission.
                placeOrderCls.wholenote = GetbatchremarkZhengAndTemp();
                //批量备注正店（默认清空）
                ClsBatchremarkZheng();
                placeOrderDishes = new List<placeOrderClassList>();
                List<mkGroupsClass> mkDishMaxCountVals = new List<mkGroupsClass>();
                // placeOrderDishesList turns each plain MenuClass into a placeOrderClassList in
                // placeOrderDishes and collects meal-card group limits into mkDishMaxCountVals;
                // Spellfood rows bypass this and travel unchanged in spellfooddetailedList.
                placeOrderDishesList(MenuClsListTmp, placeOrderDishes, mkDishMaxCountVals);

                // Fixed request metadata: the table number from lblFtNo.Tag, ptid "0", infokey
                // "pos", devicetype 1 and usingtype 1, plus the local IPv4 address from Public.
                placeOrderCls.tableNo = lblFtNo.Tag.ToString();
                placeOrderCls.ptid = "0";
                placeOrderCls.computerip = Public.LocalIpV4HostIP;
                placeOrderCls.infokey = "pos";
                placeOrderCls.dishesList = placeOrderDishes;
                placeOrderCls.devicetype = 1;
                placeOrderCls.usingtype = 1;
                placeOrderCls.spellfooddetailedList = spellfooddetailedList;
                placeOrderCls.mkDishMaxCountVals = mkDishMaxCountVals;
                List<LackingDishesReturnsClass> LackingDishesList = new List<LackingDishesReturnsClass>();
                // This pass runs after placeOrderDishesList and overwrites the price it chose. For
                // example, a dish with isNoWeighing 1, specialOffer 0, price 28 and pricea 30 is
                // sent with price 30.
                if (placeOrderCls.dishesList != null && placeOrderCls.dishesList.Count > 0)
                {
                    foreach (placeOrderClassList dishItem in placeOrderCls.dishesList)
                    {
                        //不称重商品，特价标志为0的，将特价价格赋值正常价格
                        if (dishItem.isNoWeighing == 1 && dishItem.specialOffer == 0)
                        {
                            dishItem.price = dishItem.pricea;
                        }
                    }
                }
                // One service call submits the whole order. The returned model carries the result
                // code, a message, an optional benefit message and any lacking dishes.
                OrderDishesDetailModel obj = dishesOperateService.GetOrderDishesDetail(placeOrderCls, true);

                if (obj != null)
                {
                    // A benefit message is shown through MutexReminder before the result code is
                    // examined, so it appears whether the order succeeded or not.
                    if (!string.IsNullOrEmpty(obj.benefitMsg))
                    {
                         MutexReminder(obj.benefitMsg);
                    }

                    if (obj.lackingDishesList != null)
                    {
                        LackingDishesList = obj.lackingDishesList;
                    }

                    // The order counts as clean only when the code is "0" and no lacking dishes
                    // came back; otherwise obj.msg is shown in a modal MsgBox owned by this
                    // window. In both branches CodeNo is the service code itself.
                    if (obj.code == "0" && LackingDishesList.Count == 0)
                    {
                        CodeNo = obj.code;
                        LackingDishesList = null;
                    }
                    else
                    {
                        LackingDishesList = null;
                        string Msg = obj.msg;
                        MsgBox mb = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Msg, MsgBoxButton.OK,0);   //系统提示确定
                        mb.Owner = this;
                        mb.ShowInTaskbar = false;
                        mb.ShowDialog();
                        CodeNo = obj.code;
                    }
                }
                else
                {
                    // No response at all maps to "9999", which placeOrderClick treats like any
                    // other failure, so the pending rows are kept.
                    CodeNo = "9999";
                }
            }
            catch (Exception ex)
            {
                WriteLog("placeOrders出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                // Exceptions are logged with source, inner exception, message and stack trace, and
                // also end as "9999".
                CodeNo = "9999";
            }
        }

        /// <summary>
        /// 获取批量备注
        /// </summary>
        private string GetbatchremarkZhengAndTemp()
        {
            // Joins the main-store batch remark and the temporary one with a full-width semicolon
            // and skips empty parts. For example, "less spicy" and "no onion" give "less spicy；no
            // onion"; with only the temporary one set the result is just that text; with neither
            // set it is an empty string.
            string wholenote = "";
            if (!string.IsNullOrEmpty(BatchRemarkFromcls.batchremarkZheng))
            {
                if (string.IsNullOrEmpty(wholenote))
                {
                    wholenote += BatchRemarkFromcls.batchremarkZheng;
                }
                else
                {
                    wholenote = wholenote + "；" + BatchRemarkFromcls.batchremarkZheng;
                }
            }
            if (!string.IsNullOrEmpty(BatchRemarkFromcls.batchremarkZhengTemp))
            {
                if (string.IsNullOrEmpty(wholenote))
                {
                    wholenote += BatchRemarkFromcls.batchremarkZhengTemp;
                }
                else
                {
                    wholenote = wholenote + "；" + BatchRemarkFromcls.batchremarkZhengTemp;
                }
            }
            return wholenote;
        }

        /// <summary>
        /// Maps each MenuClass to a placeOrderClassList in list order and appends it to
        /// requestDishes, while collecting meal-card limit groups into mkDishMaxCountVal;
        /// RemarkZhengBool is passed on to getMenuClassRemark. Both output lists are filled in
        /// place, so the caller must pass them in already created.
        /// </summary>
        private void placeOrderDishesList(List<MenuClass> MenuClassListTmp, List<placeOrderClassList> requestDishes, List<mkGroupsClass> mkDishMaxCountVal, bool RemarkZhengBool = false)
        {
            // dishescClassI is a field, not a local. It is reset here and ends up pointing at the
            // last dish built, which is also the last entry in requestDishes.
            dishescClassI = null;
            for (int i = 0; i < MenuClassListTmp.Count; i++)
            {
                MenuClass DishesTmp = MenuClassListTmp[i];
                dishescClassI = new placeOrderClassList();
                dishescClassI.cdId = DishesTmp.cdId;
                dishescClassI.specialOffer = DishesTmp.specialOffer;
                dishescClassI.changDishesName = DishesTmp.changDishesName;
                dishescClassI.changnameFlag = DishesTmp.changnameFlag;//菜名修改标志
                dishescClassI.chefEpId = DishesTmp.chefEpId;
                dishescClassI.chefPrice = DishesTmp.chefPrice;
                dishescClassI.count = DishesTmp.count;
                dishescClassI.czCount = DishesTmp.czCount;
                dishescClassI.deliveryPrice = DishesTmp.deliveryPrice;
                dishescClassI.detailStatus = DishesTmp.detailStatus;
                dishescClassI.dishesNo = DishesTmp.dishesNo;
                dishescClassI.dnId = DishesTmp.dnId;
                dishescClassI.isNoWeighing = DishesTmp.isNoWeighing;
                dishescClassI.lowestFlag = DishesTmp.lowestFlag;
                dishescClassI.orderPrice = DishesTmp.orderPrice;
                dishescClassI.packing = DishesTmp.packing;
                dishescClassI.packageFlag = DishesTmp.packageFlag;
                dishescClassI.istick = DishesTmp.istick;
                dishescClassI.orderPracticeReqs = new List<disheprice>();
                // Practices are sorted by practiceid before sending, so equal dishes list their
                // practices in the same order. orderPractices must be non-null, or OrderBy throws.
                dishescClassI.orderPracticeReqs = DishesTmp.orderPractices.OrderBy(o => o.practiceid).ToList();
                // Price choice: NaN is sent as 0; otherwise freeflag 0 sends price and any other
                // freeflag sends pricea, and memberprice is copied in both branches. For example,
                // price 25, pricea 0 and freeflag 1 send 0.
                if (!double.IsNaN(DishesTmp.price))
                {
                    if(DishesTmp.freeflag == 0)
                    {
                        dishescClassI.price = DishesTmp.price;
                    }
                    else
                    {
                        dishescClassI.price = DishesTmp.pricea;
                    }

                    dishescClassI.memberprice = DishesTmp.memberprice;
                }
                else
                {
                    dishescClassI.price = 0;
                    dishescClassI.memberprice = DishesTmp.memberprice;
                }
                dishescClassI.pricea = DishesTmp.pricea;//菜品时价
                dishescClassI.rcId = DishesTmp.rcId;
                dishescClassI.remark = dishesApiClass.getMenuClassRemark(DishesTmp, RemarkZhengBool);//备注 多条 合并
                dishescClassI.rpjiajiaAmount = DishesTmp.rpjiajiaAmount;
                dishescClassI.serviceFlag = DishesTmp.serviceFlag;
                dishescClassI.takeawayPrice = DishesTmp.takeawayPrice;
                dishescClassI.changpriceflag = DishesTmp.changpriceflag;
                dishescClassI.isatwillpack = DishesTmp.isatwillpack;
                dishescClassI.startnum = DishesTmp.startnum;
                dishescClassI.sumnum = DishesTmp.sumnum;
                dishescClassI.lengthtime = DishesTmp.lengthtime;
                dishescClassI.ratedcost = DishesTmp.ratedcost;
                dishescClassI.isnotakeaway = DishesTmp.isnotakeaway;
                dishescClassI.useEpNo = DishesTmp.useEpNo;//使用人key
                dishescClassI.epNo = DishesTmp.epNo;
                dishescClassI.ismealmark = DishesTmp.mealmarkflag;

                dishescClassI.mkGroupId = DishesTmp.mkGroupId;//套餐卡分组ID
                dishescClassI.dishesId = DishesTmp.dishesId;
                dishescClassI.dishesname = DishesTmp.dishesname;

                // Package and meal-card fields depend on Public.choosedishesflag. A value of 0
                // copies packageitemid and packageZfFlag unchanged, 1 or 2 decide by the first
                // table's status, and any other value leaves both at their defaults.
                switch (Public.choosedishesflag)
                {
                    case 0:
                        dishescClassI.packageitemid = DishesTmp.packageitemid;
                        dishescClassI.packageZfFlag = DishesTmp.packageZfFlag;
                        break;
                    case 1:
                    case 2:
                        // Status 1 copies the package fields unchanged, status 2 goes through the
                        // meal-card handling below, and any other status leaves them unset.
                        if (setRequestsClass.tableInfoList[0].status == 1)
                        {
                            dishescClassI.packageitemid = DishesTmp.packageitemid;//套餐明细id
                            dishescClassI.packageZfFlag = DishesTmp.packageZfFlag;
                        }
                        else if (setRequestsClass.tableInfoList[0].status == 2)
                        {
                            //餐卡
                            if (dishescClassI.ismealmark == 1)
                            {
                                // For a meal-card dish, the group attached to the dish is used
                                // when its mkGroupFlag is 1; otherwise the group is looked up by
                                // mkGroupId, but only when the global mkGroupsList has been
                                // loaded. A null mkGroups skips both, and only the package fields
                                // below are set.
                                if (DishesTmp.mkGroups != null)
                                {
                                    if (DishesTmp.mkGroups.mkGroupFlag == 1)
                                    {
                                        // Limit type 2 adds the group as it is. Any other non-zero
                                        // type adds a group only when a second limit exists
                                        // (mkLimitTypeSecond 1 and a non-zero
                                        // mkDishMaxCountSecond), and then adds a clone whose unit
                                        // and maximum are replaced by the second ones. Type 0 adds
                                        // nothing.
                                        if (DishesTmp.mkGroups.mkLimitType == 2)
                                        {
                                            mkDishMaxCountVal.Add(DishesTmp.mkGroups);
                                        }
                                        else if (DishesTmp.mkGroups.mkLimitType != 0)
                                        {
                                            if (DishesTmp.mkGroups.mkLimitTypeSecond == 1 && DishesTmp.mkGroups.mkDishMaxCountSecond != 0)
                                            {
                                                mkGroupsClass mkGroup = (mkGroupsClass)DishesTmp.mkGroups.Clone();
                                                mkGroup.mkLimitUnit = mkGroup.mkLimitUnitSecond;
                                                mkGroup.mkDishMaxCount = mkGroup.mkDishMaxCountSecond;
                                                mkDishMaxCountVal.Add(mkGroup);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // The same limit rule is applied to the group found by
                                        // getMKGroups, and a null lookup adds nothing.
                                        if (Catering.Models.Requests.setRequestsClass.mkGroupsList != null)
                                        {
                                            //默认取固定菜品类型的
                                            mkGroupsClass mkGroup = Catering.Commons.DishesMethodClass.getMKGroups(DishesTmp.mkGroupId);
                                            if (mkGroup != null)
                                            {
                                                if (mkGroup.mkLimitType == 2)
                                                {
                                                    mkDishMaxCountVal.Add(mkGroup);
                                                }
                                                else if (mkGroup.mkLimitType != 0)
                                                {
                                                    if (mkGroup.mkLimitTypeSecond == 1 && mkGroup.mkDishMaxCountSecond != 0)
                                                    {
                                                        mkGroupsClass mkGroup2 = (mkGroupsClass)mkGroup.Clone();
                                                        mkGroup2.mkLimitUnit = mkGroup2.mkLimitUnitSecond;
                                                        mkGroup2.mkDishMaxCount = mkGroup2.mkDishMaxCountSecond;
                                                        mkDishMaxCountVal.Add(mkGroup2);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                // Every meal-card dish, with or without a limit group, is tied to
                                // mealmarkBilldetailid and marked with packageZfFlag 2.
                                dishescClassI.packageitemid = mealmarkBilldetailid;//套餐明细id
                                dishescClassI.packageZfFlag = 2;

                            }
                            else
                            {
                                dishescClassI.packageitemid = DishesTmp.packageitemid;//套餐明细id
                                dishescClassI.packageZfFlag = DishesTmp.packageZfFlag;
                            }
                        }
                        break;
                    default:
                        break;
                }


                dishescClassI.menuid = DishesTmp.menuid;//菜谱id
                dishescClassI.rpdid = DishesTmp.rpdid;//所属菜单id
                dishescClassI.byDishesId = DishesTmp.byDishesId;
                dishescClassI.byDishesNo = DishesTmp.byDishesNo;
                dishescClassI.freeflag = DishesTmp.freeflag;

                // originalprice is sent only for dishes whose price or name was changed; for all
                // others it stays at its default.
                if (dishescClassI.changpriceflag == 1 || dishescClassI.changnameFlag == 1)
                    dishescClassI.originalprice = DishesTmp.originalprice;

                // Toppings are grouped by tpid: the list is sorted, and each tpid is emitted once
                // with a count of how many times it occurs. For example, tpids 5, 2, 5 become 2
                // with count 1 and 5 with count 2.
                dishescClassI.toppingorders = new List<toppingorderClass>();

                toppingorderClass torder = new toppingorderClass();
                int old_topping_id = 0;
                if (DishesTmp.toppingsList != null)
                {
                    // The sorted list is assigned back to the dish's own toppingsList, so the
                    // source MenuClass also ends up sorted by tpid.
                    DishesTmp.toppingsList = DishesTmp.toppingsList.OrderBy(t => t.tpid).ToList();
                    foreach (var ToppingsTmp in DishesTmp.toppingsList)
                    {
                        // Sorting places equal tpids next to each other, so comparing with the
                        // previous tpid is enough to emit each one once.
                        if (ToppingsTmp.tpid == old_topping_id) continue;//跟上次相同数据 跳过 只取一次

                        torder = new toppingorderClass();
                        torder.tpid = ToppingsTmp.tpid;
                        torder.count = DishesTmp.toppingsList.Where(t => t.tpid == ToppingsTmp.tpid).ToList().Count;
                        //已点的料加价按0处理
                        if (ToppingsTmp.isfree == 0)
                            torder.isfree = ToppingsTmp.isfree;
                        else
                            //已点的料加价按返回处理
                            torder.isfree = 2;
                        // The isfree and maxaddprice of the first occurrence of each tpid are used
                        // for the whole group, and any non-zero isfree is sent as 2.
                        torder.maxaddprice = ToppingsTmp.maxaddprice;
                        dishescClassI.toppingorders.Add(torder);
                        old_topping_id = ToppingsTmp.tpid;
                    }
                }
                // A dish with SpellfoodType 1 sends its packagedetailedid as spellfooddetailedid
                // and forces packageZfFlag to 0, overriding whatever the choosedishesflag switch
                // set; all other dishes send an empty spellfooddetailedid.
                if (DishesTmp.SpellfoodType == 1)
                {
                    dishescClassI.spellfooddetailedid = DishesTmp.packagedetailedid;
                    dishescClassI.packageZfFlag = 0;
                }
                else
                {
                    dishescClassI.spellfooddetailedid = "";
                }
                dishescClassI.isfreegift = DishesTmp.isfreegift;
                dishescClassI.weighdnid = DishesTmp.weighdnid;
                dishescClassI.weighdnname = DishesTmp.weighdnname;
                dishescClassI.freememo = DishesTmp.freememo;
                requestDishes.Add(dishescClassI);
            }
        }

        /// <summary>
        /// Returns the MenuClass of every OrderEdit in gdOrder in display order, Spellfood rows
        /// included, unlike the split done in placeOrderClick.
        /// </summary>
        private List<MenuClass> getgdOrderlist()
        {
            List<MenuClass> MenuClassListTmp = new List<MenuClass>();
            for (int i = 0; i < this.gdOrder.Children.Count; i++)
            {
                OrderEdit pendingRow = this.gdOrder.Children[i] as OrderEdit;
                if (pendingRow != null)
                {
                    MenuClassListTmp.Add(pendingRow.menuclass);
                }
            }
            return MenuClassListTmp;
        }

        /// <summary>
        /// Handles the checkout button. is_clickedJZ is set to 1 before the privilege check; with
        /// the CheckingOuting privilege OpenSettleAccountsMain runs, and without it only a toast is
        /// shown on grdDishes.
        /// </summary>
        private void SettleAccounts_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            try
            {
                WriteLog("SettleAccounts按下事件");

                setBillintclicked.is_clickedJZ = 1;
                if (APICommons.ValidatePrivilege("CheckingOuting"))
                {
                    OpenSettleAccountsMain();
                }
                else
                {
                    Toast.makeText(grdDishes, Application.Current.TryFindResource("str_Youdonothavecheckoutauthority").ToString()).show();   //您没有结账权限！
                }
            }
            catch (Exception ex)
            {
                WriteLog("SettleAccounts_Click出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 打开结账界面
        /// </summary>
        private void OpenSettleAccountsMain()
        {
            // Runs the pre-checkout checks and opens the settlement window. A joined table group
            // is handled first and never reaches settlement in the same call; after that come
            // meal-card rights, unweighed dishes, zero-price dishes and the table-state query, and
            // only then is SettleAccountsMain built. Every early return leaves this window open,
            // except the branch where GetTableMessage reports a non-zero code.
            string msg;
            string CodeNo;
            // A table counts as joined only with a non-zero groupno and more than one entry in
            // jointables.
            if (deskClass.groupno > 0 && deskClass.jointables != null && deskClass.jointables.Count > 1)
            {
                // tableList collects the numbers of the other tables in the group for the merge
                // request. selectedTableList collects display labels, current table first, as 【no】
                // or, when a name exists, 【no-name】.
                List<string> tableList = new List<string>();
                List<string> selectedTableList = new List<string>();
                //联台 展示联台桌台信息
                if (string.IsNullOrEmpty(deskClass.strTableName))
                {
                    selectedTableList.Add(string.Format("【{0}】", deskClass.strTableNo));
                }
                else
                {
                    selectedTableList.Add(string.Format("【{0}-{1}】", deskClass.strTableNo, deskClass.strTableName));
                }
                foreach (var tableInfo in deskClass.jointables)
                {
                    // The current table is excluded by number, and tables from other groups by
                    // groupno.
                    if (tableInfo.groupno == deskClass.groupno && tableInfo.tableno != deskClass.strTableNo)
                    {
                        tableList.Add(tableInfo.tableno);
                        if (string.IsNullOrEmpty(tableInfo.tablename))
                        {
                            selectedTableList.Add(string.Format("【{0}】", tableInfo.tableno));
                        }
                        else
                        {
                            selectedTableList.Add(string.Format("【{0}-{1}】", tableInfo.tableno, tableInfo.tablename));
                        }
                    }
                }
                //结账
                bool? Messboxresult = new UnionTabelMsg(2, selectedTableList) { Owner = this, ShowInTaskbar = false }.ShowDialog();
                // UnionTabelMsg is shown in mode 2 with the labels; confirming leads towards the
                // merge, and cancelling clears is_clickedJZ and returns.
                if (Messboxresult.Value)
                {
                    // When GetWinType is false the merge is skipped, and biliService,
                    // dingeService, noSameTea, overZero and is_clickedJZ are all reset.
                    if (GetWinType())
                    {
                        List<getMenuByTableMenuListItem> menuListItems = new List<getMenuByTableMenuListItem>();
                        MergeTableClass MergeClass = new MergeTableClass();
                        MergeClass.epno = Public.LoginNo;
                        MergeClass.tableno = deskClass.strTableNo;
                        MergeClass.isplot = 0;
                        MergeClass.type = 1;
                        MergeClass.mergetablenolist = tableList;
                        MergeClass.gathermode = getFormReturnsCls.gathermode;
                        // MergeTable is called with type 1, isplot 0, the login number and the
                        // gathering mode. On success the group mark is cleared, the
                        // already-ordered list is reloaded and the method returns, so checkout
                        // needs another click.
                        if (MergeTable(MergeClass, out msg, out CodeNo, out menuListItems))
                        {
                            //清除联台标识
                            deskClass.groupno = 0;
                            AlreadyOrder_Load(lblFtNo.Tag.ToString(), 0, 0);
                            return;
                        }
                        else
                        {
                            // On failure the MsgBox shows CodeNo as its text rather than msg.
                            MsgBox mb = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), CodeNo, MsgBoxButton.OK,0);//系统提示
                            mb.Owner = this;
                            mb.ShowInTaskbar = false;
                            mb.ShowDialog();
                            return;
                        }
                    }
                    else
                    {
                        biliService = false;
                        dingeService = false;
                        noSameTea = false;
                        overZero = false;
                        setBillintclicked.is_clickedJZ = 0;
                        return;
                    }
                }
                else
                {
                    setBillintclicked.is_clickedJZ = 0;
                    return;
                }
            }
            // Only single tables reach this point, and melmarkCheckDetail can stop checkout before
            // any dish checks run.
            setBillintclicked.is_clickedJZ = 1;
            //检验餐卡权限
            if (!melmarkCheckDetail())
                return;
            // Each already-ordered row is checked against the rows below it. Only indexes after i
            // are scanned, so return rows and extra rows for the same dish are matched only when
            // they come after the original.
            for (int i = 0; i < gdAlreadyOrder.Children.Count; i++)
            {
                var alreadyOrderItem = gdAlreadyOrder.Children[i] as AlreadyOrderControl;
                MenuClass itemMenu = alreadyOrderItem.menuclass;
                //称重商品有效性判端 遍历所有退菜
                if (itemMenu.isNoWeighing == 1)
                {
                    //当前主菜数量
                    double count = 0, czCount = 0;
                    count = itemMenu.count;
                    czCount = itemMenu.czCount;
                    //遍历所有退菜
                    for (int j = i + 1; j < gdAlreadyOrder.Children.Count; j++)
                    {
                        var alreadyOrderItemTemp = gdAlreadyOrder.Children[j] as AlreadyOrderControl;
                        MenuClass itemMenuTemp = alreadyOrderItemTemp.menuclass;
                        // A return row for this dish has backbilldetailedid equal to its
                        // billdetailedid and a negative count. Its count and czCount are added,
                        // and scanning stops as soon as the remaining count is exactly 0.
                        if (
                            ((itemMenuTemp.backbilldetailedid == itemMenu.billdetailedid) && itemMenuTemp.count < 0)
                        )
                        {
                            count += itemMenuTemp.count;
                            czCount += itemMenuTemp.czCount;
                            if (count == 0)
                            {
                                break;
                            }
                        }
                        //这种情况为：非全退状态下的  该问题的系统处理逻辑
                        if (
                                (itemMenuTemp.dishesId == itemMenu.dishesId)
                                && dishesApiClass.CheckEntity(itemMenuTemp.orderPractices, itemMenu.orderPractices)//做法相同
                                && dishesApiClass.CheckEntityToppings(itemMenuTemp.toppingsList, itemMenu.toppingsList)//料相同
                                && itemMenuTemp.dnId == itemMenu.dnId
                                && itemMenu.czCount > 0
                                && itemMenuTemp.czCount > 0
                        )
                        {
                            // A later row of the same dish with identical practices, toppings and
                            // dnId is also added, provided both rows already have a positive
                            // czCount.
                            count += itemMenuTemp.count;
                            czCount += itemMenuTemp.czCount;
                        }
                    }
                    // The prompt appears only when quantity remains, the summed czCount is not
                    // positive, and the row itself has czCount 0. For example, count 2 with
                    // czCount 0 and one return row of -1 leaves count 1 and czCount 0, so the
                    // prompt shows; a return of -2 leaves 0, and it does not.
                    if (count > 0 && czCount <= 0 && itemMenu.isNoWeighing == 1 && itemMenu.czCount == 0)
                    {
                        MsgBox mb = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_Somedishesarenotweighed").ToString(), MsgBoxButton.OK,0);   //系统提示  有菜品未称重
                        mb.Owner = this;
                        mb.ShowInTaskbar = false;
                        bool? result = mb.ShowDialog();
                        if (result.Value)
                        {
                            // Confirming opens that row through alreadyOrderCrl_MouseDown with a
                            // null event; either way checkout stops here.
                            alreadyOrderCrl_MouseDown(alreadyOrderItem, null);
                        }
                        return;
                    }
                }
                // A row with pricea 0 is netted against every later row whose backbilldetailedid
                // points at it, with no check that the later count is negative.
                if (itemMenu.pricea == 0)
                {
                    double count = 0;
                    count += itemMenu.count;
                    for (int j = i + 1; j < gdAlreadyOrder.Children.Count; j++)
                    {
                        var alreadyOrderItemTemp = gdAlreadyOrder.Children[j] as AlreadyOrderControl;
                        MenuClass itemMenuTemp = alreadyOrderItemTemp.menuclass;
                        if (itemMenu.billdetailedid == itemMenuTemp.backbilldetailedid)
                        {
                            count += itemMenuTemp.count;
                        }
                    }
                    // Confirmation is asked only for a remaining quantity outside a package
                    // (packageZfFlag 0) whose price, name or at-will package flag is set. Cancel
                    // aborts checkout, OK moves on to the next row, and zero-price rows without
                    // those flags pass silently.
                    if (count > 0 && itemMenu.packageZfFlag == 0)
                    {
                        if (itemMenu.changpriceflag == 1 || itemMenu.isatwillpack == 1 || itemMenu.changnameFlag == 1)
                        {
                            MsgBox mb = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), String.Format(Application.Current.TryFindResource("str_0Dishpriceis0yuanpleaseconfirmthesettlementcheckout").ToString(), itemMenu.dishesname), MsgBoxButton.OkAndCancel,0);   //菜品价为0元，请确认后结账
                            mb.Owner = this;
                            mb.ShowInTaskbar = false;
                            mb.ShowDialog();
                            if (mb.DialogResult == false)
                            {
                                return;
                            }
                        }
                    }
                }
            }
            //告知网关正在结账
            GetTableMessage(out msg, out CodeNo);

            // Any code other than "0" from GetTableMessage calls Auto60sTimerStop and
            // BillTableUsing for this table with empty strings and 0. It then sets DialogResult to
            // true, which closes a window shown through ShowDialog, and runs
            // WindowCloseFlushMemory instead of opening settlement.
            if (CodeNo != "0")
            {
                Auto60sTimerStop();
                BillTableUsing(lblFtNo.Tag.ToString(), "", Public.LoginNo, "",0);
                DialogResult = true;
                WindowCloseFlushMemory();
                return;
            }
            else
            {
                // With code "0", a non-empty msg is still shown as a table notice before checkout
                // continues.
                if (!string.IsNullOrEmpty(msg))
                {
                    MsgBox mb = new MsgBox(Application.Current.TryFindResource("str_Deskmessage").ToString(), msg, MsgBoxButton.OK,0);   //桌台提示
                    mb.Owner = this;
                    mb.ShowInTaskbar = false;
                    mb.ShowDialog();
                }
            }

            //获取桌台表中桌台
            string tableNo = lblFtNo.Tag.ToString();

            //停止定时器
            Auto60sTimerStop();

            //传递优惠券优惠方案
            List<string> CouponIds = new List<string>();
            // The first table's expandid, when present, is the only coupon id passed on; the
            // template, dishes, discount and scope of the same record go into the same
            // CouponExpandInfo.
            if (!string.IsNullOrEmpty(setRequestsClass.tableInfoList[0].expandid))
            {
                CouponIds.Add(setRequestsClass.tableInfoList[0].expandid);
            }
            Catering.UIs.WpfPos.SettleAccounts.SettleAccountsMain SettleAccountsWindow = new Catering.UIs.WpfPos.SettleAccounts.SettleAccountsMain(
                    tableNo, setRequestsClass.tableInfoList[0].membertypeid.ToString(), new Catering.Models.Member.CouponExpandInfo()
                    {
                        CouponIds = CouponIds,
                        TemplateId = setRequestsClass.tableInfoList[0].expandtempletid,
                        ExpandDishes = setRequestsClass.tableInfoList[0].expanddishs,
                        ExpandDiscount = setRequestsClass.tableInfoList[0].expanddiscount,
                        expandscope = setRequestsClass.tableInfoList[0].expandscope
                    }, this);
            // isUseTable is read right after construction. A value of 0 closes the settlement
            // window again at once, ignores any exception from that Close, and leaves this window
            // open.
            if (SettleAccountsWindow.isUseTable == 0)
            {
                try
                {
                    SettleAccountsWindow.Close();
                }
                catch
                {
                }
            }
            else
            {
                // The settlement window is owned by this window's owner rather than by this
                // window, because in WPF closing an owner also closes the windows it owns, and
                // this window closes right after Show.
                SettleAccountsWindow.Owner = this.Owner;
                SettleAccountsWindow.ShowInTaskbar = false;//这个不能少
                SettleAccountsWindow.Show();
                this.Close();
            }
        }
    }
}
