/*
 * Handles a click on a dish tile, either a full dish control or a mnemonic search result, in the
 * ordering window. It resets per-dish selection state, checks the ordering privilege, and sends
 * the dish down one of several paths before adding it to the order grid. Hot-pot items go to a
 * plugin dialog. Sold-out dishes and dishes outside the allowed dining time are refused with a
 * toast. Other dishes may open topping, unit/practice, package-detail, remark or price/name-change
 * dialogs, and the dialogs' choices reach grdOrderAdd through shared fields that are cleared
 * before and after. If the first unit's specialOffer is 0, a gift-dish rule may add a free dish
 * through dishesTurnDishesClassGrdOrderAdd.
 */
using SimpleReminder = PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using Newtonsoft.Json;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Licenses;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.DishesModel;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.WpfControls.DishesCon;

using MessageBox=System.Windows.MessageBox;


namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    ///     餐台菜品点餐界面
    /// </summary>
    public partial class DishesWindow : Window, IPluginHost
    {
        /// <summary>
        ///     菜品点击
        /// </summary>
        /// <param name="sender">点击的菜品控件</param>
        /// <param name="DishesCounti">数量</param>
        /// <param name="WeightCounti">称重数量</param>
        /// <param name="isGetStartnumOrSumnumControl">是否调用起售量/合计量插件</param>
        private void DishesOrMnemonicDishesMouseDown(object sender, double DishesCounti, double WeightCounti, bool isGetStartnumOrSumnumControl = true)
        {
            try
            {
                // Starts from empty practice and topping buffers so choices made for an earlier
                // dish are not carried into this one; the same reset runs again after the dish is
                // added.
                DPracticeTmpList = new List<disheprice>();
                toppingsChoiceList = new List<Toppings>();
                // These two dishesApiClass clearing calls run before any dialog below writes its
                // choices, and they are repeated at the end of the normal path, so they bracket
                // the dialogs.
                dishesApiClass.ClsdishesEditorremark();
                dishesApiClass.ClsdishesChangNameEdit();
                #region 点菜窗口关闭键盘与菜品编号
                // The search box is reset in one of three ways. With the full keyboard, or when
                // the popup keyboard is open, DishesNoToSearchCler does the clearing. Otherwise
                // the text is emptied here and focus moves to txt_focus.
                if (Public.isFullKeyboard)
                {
                    //点菜时清空控件的文本
                    DishesNoToSearchCler();
                }
                else if (!popupKeyboards.IsOpen)
                {
                    DishesNoToSearch.Text = "";
                    txt_focus.Focus();
                }
                else
                {
                    DishesNoToSearchCler();
                }
               
                #endregion
                //检验点菜权限
                if (!APICommons.ValidatePrivilege("SpotDishes"))
                {
                    // Without the SpotDishes privilege the click ends here, before any control or
                    // menu state is created.
                    Toast.makeText(grdDishes, Application.Current.TryFindResource("str_Youhavenopermissiontoorder").ToString()).show();
                    return;
                }
                //切换至文斗点菜区域
                lblWxd_MouseDown(null, null);
                // DishesCon is the fallback control for mnemonic clicks. It gets a dishesclass
                // only when the sender is a MnemonicDishesControl.
                DishesCon = new DishesControl(); //临时控件对象
                var xCtl = sender as MnemonicDishesControl;
                if (xCtl != null)
                {
                    DishesCon.dishesclass = xCtl.dishesclass;

                    //循环清空点击菜品颜色
                    for (var i = 0; i < gdDishes.Children.Count; i++)
                    {
                        // Each child of gdDishes is cast to MnemonicDishesControl, and its
                        // MnemonicDishesGrid background is compared as a lowercase string with the
                        // highlight value. Any tile still showing it gets the mouse-leave handler,
                        // so after the enter call below only the clicked tile stays highlighted.
                        var xCtl2 = gdDishes.Children[i] as MnemonicDishesControl;
                        var xGrd = xCtl2.FindName("MnemonicDishesGrid") as Grid;
                        var xBrush = xGrd.Background.ToString();
                        if (xBrush.ToLower() == "#fff2f2f2")
                            MnemonicDishesCtl_MouseLeave(xCtl2, null);
                    }
                    MnemonicDishesCtl_MouseEnter(xCtl, null);
                    xCtl.Focus();
                }

                // diShesControl becomes the sender when the sender is a DishesControl. For a
                // mnemonic click it falls back to DishesCon, so the code below can read
                // diShesControl.dishesclass in both cases.
                diShesControl = new DishesControl();
                diShesControl = sender as DishesControl;

                if (diShesControl == null)
                {
                    diShesControl = DishesCon;
                }

                // Callers pass false to skip the StartnumOrSumnumControl plugin. When the plugin
                // is installed, it receives the requested count with the dish's id, number,
                // startnum and sumnum. Whatever count it leaves in startnumInfo replaces
                // DishesCounti.
                if (isGetStartnumOrSumnumControl)
                {
                    #region 可添加数量控件插件（当菜品添加数量大于1时获取起点或合计量）

                    var IPstartnumOrSumnumControl = Public.GetPluginByName("StartnumOrSumnumControl");
                    if (IPstartnumOrSumnumControl != null)
                    {
                        var startnumInfo = new StartnumOrSumnumClass();
                        startnumInfo.count = DishesCounti;
                        IPstartnumOrSumnumControl.Register(0, startnumInfo, new MenuClass { dishesId = diShesControl.dishesclass.dishesId, dishesNo = diShesControl.dishesclass.dishesNo, startnum = diShesControl.dishesclass.startnum, sumnum = diShesControl.dishesclass.sumnum }, gdOrder);
                        IPstartnumOrSumnumControl.Execute("Keyboard");
                        DishesCounti = startnumInfo.count;
                    }

                    #endregion
                }


                menuc = new MenuClass();
                #region 称重菜品
                // Only a full DishesControl carries a spellfood. When its applicableflag is 1, the
                // dish takes the hot-pot path and none of the normal selection logic below runs.
                Spellfood fooditemcs = null;
                if (sender is PelvaVia.Catering.WpfControls.DishesCon.DishesControl)
                {
                    fooditemcs = (sender as PelvaVia.Catering.WpfControls.DishesCon.DishesControl).spellfood;
                }
                if (fooditemcs != null && fooditemcs.applicableflag == 1)
                {
                    // If HotPotClick accepts the item, the HotPot plugin window opens modally,
                    // owned by this window. HotpotDishesAddDetail runs only when that dialog
                    // returns true.
                    if (HotPotClick(fooditemcs))
                    {
                        CloseKeyboards();
                        try
                        {
                            IPlugger hotPotPlugin = Public.GetPluginByName("HotPot");
                            hotPotPlugin.Register(new[] { fooditemcs });
                            var hotPotWindow = hotPotPlugin.GetContentControl() as Window;
                            hotPotWindow.ShowInTaskbar = false;
                            hotPotWindow.Owner = this;
                            if (hotPotWindow.ShowDialog().Value)
                            {
                                HotpotDishesAddDetail();
                            }
                        }
                        catch (Exception ex)
                        {
                            // A plugin load or dialog failure is only logged, and the click ends
                            // with nothing added.
                            Api.WriteLog("DishesWindow, 加载插件[错误]:", ex.Message + ex.StackTrace);
                        }
                    }
                    else
                    {
                        string tryFindResource = (string)Application.Current.TryFindResource("hotpot_2");
                        // The refusal message shows the maximum as tablespellfoodpack times the
                        // first table's tablecount; for example, 2 per pack with tablecount 3
                        // shows 6.
                        int maxCount = fooditemcs.tablespellfoodpack * setRequestsClass.tableInfoList[0].tablecount;
                        new SimpleReminder(string.Format(tryFindResource, maxCount), 2).ShowDialog();
                    }
                }
                else
                {
                    #region 菜品点菜要求判定
                    // isChoice gates the final add. spcialPackFlag marks package additions that
                    // also need PackDishesAddDetail. countchoicemessage records that the
                    // unit/practice dialog opened and is passed to DishesChangName as 1.
                    var isChoice = false;
                    var dishPackFlag = false; //套餐详情是否开启
                    var spcialPackFlag = false;
                    var dishPackFlagclasstype = false;
                    var countchoicemessage = false;//记录提醒文本是否出现
                    // A guqingflag of -2 stops the click with the sold-out toast before any dialog
                    // opens.
                    if (diShesControl.dishesclass.guqingflag== -2)
                    {
                        Toast.makeText(grdDishes, Application.Current.TryFindResource("str_Thedishhasbeensoldoutpleasechooseotherdishes").ToString()).show();
                        return;
                    }
                    #region 固定点时间外菜品不可点餐
                    // The time limit applies only when choosedishesflag is 1 or 2, the first
                    // table's status is 2 and the dish has mealmarkflag 1. Minutes since the
                    // table's datetime are then compared with Public.lengthtime; for example, 95
                    // minutes against a lengthtime of 90 refuses the dish. A datetime that
                    // DateTime.Parse cannot read ends in the outer catch.
                    if (Public.choosedishesflag == 1 || Public.choosedishesflag == 2)
                    {
                        if (setRequestsClass.tableInfoList[0].status != 1)
                        {
                            if (setRequestsClass.tableInfoList[0].status == 2)
                            {
                                if(diShesControl.dishesclass.mealmarkflag==1)
                                {
                                    double durationTime = (DateTime.Now - DateTime.Parse(setRequestsClass.tableInfoList[0].datetime)).TotalMinutes;
                                    if (durationTime > Public.lengthtime)
                                    {
                                        Toast.makeText(grdDishes, string.Format(Application.Current.TryFindResource("str_Thediningtimehasbeenmorethan0minutesthemenuitemhasbeendisabledOnlydishesoutsidethemealcanbeordered").ToString(), Public.lengthtime)).show();
                                        return;
                                    }

                                }
                            }
                        }
                    }
                    #endregion
                    // A dishesChangnameFlag of 0 takes the full selection path. Any other value
                    // goes straight to the name-change dialog in the else branch with a count of
                    // 1.
                    if (diShesControl.dishesclass.dishesChangnameFlag == 0)
                    {
                        // dishSecendList holds the remark groups found for the dish's report
                        // category and tpids; it is passed into the topping dialog.
                        dishSecendList = DishesMethodClass.setReportcategoryListsV2remarkgroups(BasicsStaticInformationClass.reportcategoryLists_V2, diShesControl.dishesclass.dishesRcid, diShesControl.dishesclass.tpids);
                        // The topping dialog is considered only when Patterns.IsInt accepts the
                        // count's string form and getToppingBool reports toppings for the dish's
                        // tpids.
                        if (Patterns.IsInt(DishesCounti.ToString()))
                        {
                            if (DishesMethodClass.getToppingBool(diShesControl.dishesclass.tpids))
                            {
                                // The dialog opens only while deskClass.data is null or empty.
                                if (deskClass.data == null | (deskClass.data != null && deskClass.data.Count() == 0))
                                {
                                    CloseKeyboards();
                                    // The dialog gets an empty starting topping list, the dish's
                                    // toppings, the remark lists, the practice categories,
                                    // dishSecendList, and the dish's units, practices, category
                                    // and name.
                                    var topWin = new TopPingGroupsWindow(new List<Toppings>(),
                                        DishesMethodClass.getToppingList(diShesControl.dishesclass.tpids),
                                        dishesApiClass.RemarkList(), dishesApiClass.RemarkTypeList(),
                                        BasicsStaticInformationClass.getpracticeCategoryCls, 0, 0, dishSecendList, diShesControl.dishesclass.dishesdns, diShesControl.dishesclass.dishesDps, diShesControl.dishesclass.dishesRcid, diShesControl.dishesclass.dishesName, new MenuClass(), true)
                                    { Owner = this, ShowInTaskbar = false, Background = { Opacity = 0 } };
                                    // OnSuccessed copies the dialog's choices into the window's
                                    // shared fields, which the add and change-name steps below
                                    // then use.
                                    topWin.OnSuccessed += delegate (List<MenuDishesPrice> unitList, List<disheprice> practiceList, List<Toppings> toppingsList, List<Remarks> remaksList, string remarkStrTmp, int dengJiaoTmpFlag)
                                    {
                                        //点菜界面弹窗数据接收
                                        unitChoiceList = unitList; //单位
                                        // Only the first selected unit is used. Its id, prices,
                                        // commissions, limit, cost and packing are copied into
                                        // getFormReturnsCls, and the dish is flagged isduodanwei.
                                        if (unitChoiceList.Count > 0)
                                        {
                                            getFormReturnsCls.raddnTabIndex = unitChoiceList[0].dnid; //赋值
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
                                            diShesControl.dishesclass.isduodanwei = true;
                                        }
                                        // The practice list is replaced by the dialog's list;
                                        // toppings pass through setToppingListTmp before being
                                        // stored.
                                        DPracticeTmpList= new List<disheprice>();
                                        DPracticeTmpList = practiceList;


                                        toppingsChoiceList = new List<Toppings>();
                                        toppingsChoiceList = DishesMethodClass.setToppingListTmp(toppingsList); //服务费集合


                                        remaksChoiceList = remaksList; //备注集合
                                        // Remark names are appended to dishesEditorFromcls.remark
                                        // with a full-width semicolon between them; for example,
                                        // remarks A and B on an empty remark give "A；B".
                                        if (remaksChoiceList.Count > 0)
                                        {
                                            for (var j = 0; j < remaksChoiceList.Count; j++)
                                            {
                                                if (dishesEditorFromcls.remark == "")
                                                {
                                                    dishesEditorFromcls.remark += remaksChoiceList[j].dnname; //备注赋值
                                                }
                                                else
                                                {
                                                    dishesEditorFromcls.remark = dishesEditorFromcls.remark + "；" + remaksChoiceList[j].dnname;
                                                }
                                            }
                                        }

                                        // A null or empty free-text remark is stored as an empty
                                        // string, so remarkTemp is never left null by this
                                        // handler.
                                        if (string.IsNullOrEmpty(remarkStrTmp))
                                        {
                                            dishesEditorFromcls.remarkTemp = "";
                                        }
                                        else
                                        {
                                            dishesEditorFromcls.remarkTemp = remarkStrTmp;
                                        }

                                        DengJiaoFlag = dengJiaoTmpFlag; //灯叫
                                    };

                                    // Closing the dialog without confirming ends the click.
                                    // Confirming sets isChoice, which skips the unit, package and
                                    // remark branch below.
                                    if (!topWin.ShowDialog().Value)
                                    {
                                        return;
                                    }
                                    isChoice = true;
                                }
                            }
                        }

                        #region 菜品是否为套餐
                        if (!isChoice)
                        {
                            // When there is more than one unit or more than one practice, the
                            // unit/practice dialog opens. If it is declined, isChoice stays false,
                            // so nothing is added, but the gift-dish check further down still
                            // runs.
                            if (diShesControl.dishesclass.dishesdns.Count > 1 || diShesControl.dishesclass.dishesDps.Count > 1)
                            {
                                if (OpenDishesUnitPractices(diShesControl.dishesclass))
                                {
                                    isChoice = true;
                                    countchoicemessage = true;
                                }
                            }
                            else if (diShesControl.dishesclass.dishesPackFlag == 1)//松餐卡判断
                            {
                                #region 套餐菜
                                // For a package dish, the first unit's price is kept in
                                // DisheschangPrice; it is later handed to PackDishesAddDetail.
                                dishesEditorFromcls.DisheschangPrice = diShesControl.dishesclass.dishesdns[0].price;
                                var requestClass = new dishesPackRequestsClass
                                {
                                    pdid = diShesControl.dishesclass.dishesId,
                                    tableno = deskClass.strTableNo,
                                    sellflag = 1
                                };

                                // Package contents are fetched for this table with sellflag 1.
                                // Only returnStatus 1 continues; any other status shows retmsg and
                                // ends the click.
                                PackDetailList = dishesApiClass.getDishesPackReturns(requestClass,
                                    out int returnStatus,
                                    out string retmsg);
                                if (returnStatus == 1)
                                {
                                    dishPackFlag = false;
                                    dishPackFlagclasstype = false;
                                    // The detail dialog is needed when any item has a pdtype other
                                    // than 1, any pdtype 1 item has more than one practice, or any
                                    // item has remark groups. The loop only ever sets the two
                                    // flags to true, so one matching item is enough.
                                    foreach (var item in PackDetailList)
                                    {
                                        if (item.pdtype != 1)
                                        {
                                            dishPackFlag = true;
                                        }
                                        else
                                        {
                                            if (item.dishesPractices != null)
                                            {
                                                if (item.dishesPractices.Count > 1)
                                                {
                                                    dishPackFlag = true;
                                                }
                                            }
                                        }
                                        //下面是二级分类备注代码
                                        dishSecendList = DishesMethodClass.setReportcategoryListsV2remarkgroups(BasicsStaticInformationClass.reportcategoryLists_V2, item.rcId, item.tpids);
                                        if (dishSecendList.Count > 0)
                                        {
                                            dishPackFlagclasstype = true;
                                        }
                                    }

                                    // packageCount carries the requested count into the package
                                    // detail dialog; declining that dialog ends the click.
                                    diShesControl.dishesclass.packageCount = DishesCounti;
                                    if (dishPackFlag || dishPackFlagclasstype)
                                    {
                                        if (OpenDishesPackageDetail(diShesControl.dishesclass, 1, 1, 0, 1, 1))//套餐菜 设置数量
                                        {
                                            isChoice = true;
                                            spcialPackFlag = true;
                                        }
                                        else
                                        {
                                            return;
                                        }
                                    }
                                    else
                                    {
                                        // When no item needs a choice, the package list is built
                                        // directly from PackDetailList with packageCount 1, and no
                                        // dialog opens.
                                        isChoice = true;
                                        spcialPackFlag = true;
                                        getDishesPackReturnsList.getDishesPackReturnList = new List<MenuClass>();
                                        getDishesPackReturnsList.getDishesPackReturnList = dishesApiClass.getDishesPackList(PackDetailList, diShesControl.dishesclass, 1);
                                        getDishesPackReturnsList.packageCount = 1;
                                    }
                                }
                                else
                                {
                                    Toast.makeText(grdDishes, retmsg).show();
                                    return;
                                }

                                #endregion
                            }
                            else
                            {
                                // For a dish with one unit and no package, the remark dialog opens
                                // only if the first category has a group whose selectflag is not
                                // 2. Declining it ends the click; with no such group the dish is
                                // accepted as it is.
                                List<reportcategory> dishList = dishesApiClass.getDishRemark(diShesControl.dishesclass.dishesRcid, diShesControl.dishesclass.tpids);
                                if (dishList.Count > 0)
                                {
                                    if (dishList[0].remarkgroups.Where(o => o.selectflag != 2).Count() > 0)
                                    {
                                        if (OpenPackRemark(diShesControl.dishesclass))
                                        {
                                            isChoice = true;
                                        }
                                        else
                                        {
                                            return;
                                        }
                                    }
                                    else
                                    {
                                        isChoice = true;
                                    }
                                }
                                else
                                {
                                    isChoice = true;
                                }
                            }
                        }
                        #endregion
                        #region 文本重新赋值

                        // The price/name-change dialog follows only for an accepted dish, with one
                        // of the two Public settings on, that allows price changes or has
                        // isatwillpack 1. On confirm, the weight, count and price are read back
                        // from the edit forms; on cancel the click ends.
                        if (isChoice && (Public.PriceChangingDishes || Public.ChineseFoodPopupModifyDishesCount) && ((diShesControl.dishesclass.dishesChangpriceFlag == 1) || (diShesControl.dishesclass.isatwillpack == 1)))
                        {

                            if (DishesChangName(diShesControl.dishesclass, DishesCounti, countchoicemessage == false ? 0 : 1))
                            {
                                WeightCounti = dishesChangNameEditFromcls.czcount;
                                DishesCounti = dishesEditorFromcls.count;
                                getFormReturnsCls.raddnpricea = dishesEditorFromcls.DisheschangPrice;
                            }
                            else
                            {
                                isChoice = false;
                                return;
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        // Here DishesChangName is called with a count of 1. On confirm, a weighed
                        // dish takes czcount as its weight; if declined, isChoice stays false and
                        // no add happens.
                        if (DishesChangName(diShesControl.dishesclass, 1))
                        {
                            if (diShesControl.dishesclass.dishesWeighing == 1)
                            {
                                WeightCounti = dishesChangNameEditFromcls.czcount;
                            }
                            isChoice = true;
                        }
                    }
                    #endregion

                    // A new packagedetailed id in the 32-hex-digit "N" format is created on every
                    // pass through here, whether or not the dish is added.
                    packagedetailed = Guid.NewGuid().ToString("N");
                    if (isChoice)
                    {
                        menuc = new MenuClass();
                        // The dish is added with the possibly adjusted count and weight, a fresh
                        // menuc, both package flags and the chosen toppings. The last argument is
                        // 1 here, while the gift-dish add passes 0.
                        grdOrderAdd(diShesControl.dishesclass, DishesCounti, WeightCounti, menuc, spcialPackFlag, dishPackFlag, toppingsChoiceList, 1); //购物车增加菜品 20191213
                    }
                    // spcialPackFlag is only set on paths that also set isChoice, so package
                    // details follow a successful package add.
                    if (spcialPackFlag)
                    {
                        PackDishesAddDetail(dishesEditorFromcls.DisheschangPrice, 0, false, null);
                    }

                    #region 赠菜
                    // The gift check runs when the first unit's specialOffer is 0. The menuclass
                    // of every OrderEdit in gdOrder, together with the table's orderDishesList,
                    // goes to benefitListVoid. When it reports a match and MutexReminder returns
                    // 0, the free dish is added with MaiZhengCount as its count.
                    if (diShesControl.dishesclass.dishesdns[0].specialOffer == 0)//赠菜
                    {
                        var menulst = new List<MenuClass>();
                        for (var c = 0; c < gdOrder.Children.Count; c++)
                        {
                            var dishcont = gdOrder.Children[c] as OrderEdit;
                            menulst.Add(dishcont.menuclass);
                        }
                        var benefitListTmp = new BeneFitClass();
                        var dihsesListKdTmp = new Dishes();
                        double MaiZhengCount = 0;
                        if (dishesApiClass.benefitListVoid(deskClass.strTableNo, diShesControl.dishesclass.dishesId, setRequestsClass.tableInfoList[0].orderDishesList, menulst, out benefitListTmp, out dihsesListKdTmp, out MaiZhengCount, out _))
                        {
                            if (MutexReminder(diShesControl.dishesclass.dishesId, diShesControl.dishesclass.dishesName, 0, 3) == 0)
                            {
                                dishesTurnDishesClassGrdOrderAdd(spcialPackFlag, benefitListTmp, dihsesListKdTmp, MaiZhengCount, 1, "");
                            }
                        }
                        // The gift-check locals are reset once the check is done, whether or not a
                        // free dish was added.
                        menulst = null;
                        benefitListTmp = null;
                        dihsesListKdTmp = null;
                        MaiZhengCount = 0;
                    }
                    #endregion
                }
                #endregion
                // The final reset runs only when no step above returned early. Early exits skip
                // it, which is why the start of the handler clears the same state again.
                dishesApiClass.ClsdishesEditorremark();
                dishesApiClass.ClsdishesChangNameEdit();
                DPracticeTmpList = new List<disheprice>();
                toppingsChoiceList = new List<Toppings>();
            }
            catch (Exception ex)
            {
                // Any exception is written to the log and not rethrown, so a failed click leaves
                // the window open with whatever state had been set.
                WriteLog("DishesOrMnemonicDishesMouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 转化进菜品操作类
        /// </summary>
        /// <param name="benefitListTmp"></param>
        /// <param name="dihsesListKdTmp"></param>
        /// <param name="MaiZhengCount"></param>
        /// <param name="freeflag"></param>
        private void dishesTurnDishesClassGrdOrderAdd(bool dishesPackcount, BeneFitClass benefitListTmp, Dishes dihsesListKdTmp, double MaiZhengCount, int freeflag,string remark = "")
        {
            // Builds a DishesClass from the gift rule's Dishes and BeneFitClass with the given
            // freeflag. After clearing the editor form it sets the remark and adds the dish with
            // MaiZhengCount as count, zero weight, the second flag true, an empty topping list and
            // 0 as the last argument.
            menuc = new MenuClass();
            dishesApiClass.ClsdishesEditorremark();
            dishesEditorFromcls.remark = remark;
            DishesClass benefitDishes = new DishesClass();
            toppingsChoiceList = new List<Toppings>();
            benefitDishes = DishesMethodClass.DishesToDishesClass(dihsesListKdTmp, benefitListTmp, 1, freeflag);
            grdOrderAdd(benefitDishes, MaiZhengCount, 0, menuc, dishesPackcount, true, toppingsChoiceList,0);
        }
    }
}
