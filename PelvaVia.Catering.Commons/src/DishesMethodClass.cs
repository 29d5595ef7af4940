/*
 * Converts dish data between three shapes and enforces set-menu sale limits. DishesToDishesClass
 * turns a received Dishes into a DishesClass, and DishesClassToMenuClass then turns that into a
 * MenuClass order line. Along the way it reads the price editors (dishesEditorFromcls,
 * dishesChangNameEditFromcls), the unit picked in getFormReturnsCls and the logged-in employee.
 * DishesToMenuClass and DishesPackReturnsClassToMenuClass build MenuClass lines directly, without
 * that editor state. The remark and topping helpers filter tpids against
 * setRequestsClass.toppingslist according to Public.backgroundType. checkMealmarkDetail combines
 * getMKMemberOrTables, getMKGroups and getMealmarkTmpCount to reject quantities above per-dish or
 * per-group limits, so setRequestsClass.tableInfoList, mkGroupsList and related static lists must
 * be loaded before these methods run.
 */
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using DishesModel = PelvaVia.Catering.Models.DishesModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PelvaVia.Catering.Commons
{
    /// <summary>
    /// Holds no state of its own: every method works only on its arguments and on static lists and
    /// form state held in Public, setRequestsClass and the editor classes, so results depend on
    /// what those hold at the moment of the call.
    /// </summary>
    public static class DishesMethodClass
    {
        /// <summary>
        /// 
        /// </summary>
        ///     菜品对象转换传值对象
        /// <param name="DishesCls">菜品对象</param>
        ///     员工编码
        /// <param name="useEpNo"></param>
        ///     称重菜品称重量
        /// <param name="Czcount"></param>
        ///     打折值
        /// <param name="discount"></param>
        ///     明细编码
        /// <param name="packagedetailedid"></param>
        /// <param name="PackageOnlyZhuCaiBool"></param>
        /// <param name="PackageDetailToppingbool"></param>
        /// <param name="dishesPracticesTmp">菜品做法</param>
        /// <param name="toppingsChoiceListTmp">菜品配料</param>
        /// <returns></returns>
        public static MenuClass DishesClassToMenuClass(DishesClass DishesCls, string useEpNo, double Czcount, double discount, string packagedetailedid, bool PackageOnlyZhuCaiBool, bool PackageDetailToppingbool, List<disheprice> dishesPracticesTmp, List<Toppings> toppingsChoiceListTmp)
        {
            // The order line is filled field by field; any MenuClass field not assigned on the
            // path taken keeps its default value.
            MenuClass menu = new MenuClass();
            // Gift and return authorization flags are carried from the dish object into the order
            // line unchanged.
            menu.givenoauthorize = DishesCls.givenoauthorize;
            menu.returnnoauthorize = DishesCls.returnnoauthorize;

            // The weighing unit id and name are copied regardless of whether the dish is weighed;
            // only czCount further down depends on the weighing flag.
            menu.weighdnid = DishesCls.weighdnid;
            menu.weighdnname = DishesCls.weighdnname;
            // 菜品改价
            menu.cdId = -1;
            // 是否改变菜品名称
            if (DishesCls.dishesChangnameFlag == 1)
            {
                // 改变后的菜品名称
                menu.changDishesName = dishesChangNameEditFromcls.DisheschangName;
            }
            else
            {
                // 改变后的菜品名称
                menu.changDishesName = "";
            }
            //菜品是否改名
            menu.changnameFlag = DishesCls.dishesChangnameFlag;
            //菜品是否改价
            menu.changpriceflag = DishesCls.dishesChangpriceFlag;
            //是否随心做
            menu.isatwillpack = DishesCls.isatwillpack;
            //菜品起始量
            menu.startnum = DishesCls.startnum;
            //菜品总量
            menu.sumnum = DishesCls.sumnum;
            // 厨师工号id
            menu.chefEpId = -1;
            //是否叫起
            menu.istick = DishesCls.istick;
            // 菜品ID
            menu.dishesId = DishesCls.dishesId;
            //菜品编号
            menu.dishesNo = DishesCls.dishesNo;
            //条码
            menu.barcode = (string.IsNullOrEmpty(DishesCls.barcode)) ? "" : DishesCls.barcode;
            //是否多单位                         
            menu.isduodanwei = DishesCls.isduodanwei;
            //菜品单位集合
            menu.dishesPrices = DishesCls.dishesdns;
            // Exactly one unit means every unit-level value is read from dishesdns[0]. Zero or
            // several units take the else branch, where the unit chosen earlier in
            // getFormReturnsCls supplies the prices. dishesdns must therefore be non-null here,
            // and the takeaway commission lookup further down reads dishesdns[0] as a fallback, so
            // it must not be empty either.
            if (DishesCls.dishesdns.Count == 1)
            {
                //营养成分添加
                menu.more_to_only_meal_box_money = DishesCls.dishesdns[0].more_to_only_meal_box_money;
                // Case count and meal-box money come from the same single unit entry as the
                // box-money rule above.
                menu.cases_number = DishesCls.dishesdns[0].cases_number;
                menu.meal_box_money = DishesCls.dishesdns[0].meal_box_money;
                // 单位限量数量--
                menu.limitcznum = DishesCls.dishesdns[0].limitcznum;

                // 单位ID
                menu.dnId = DishesCls.dishesdns[0].dnid;
                // 单位名称
                menu.dnname = DishesCls.dishesdns[0].dnname;
                //厨提成价
                menu.chefPrice = DishesCls.dishesdns[0].cookcommission;
                //点单提成价
                menu.orderPrice = DishesCls.dishesdns[0].ordercommission;
                //上菜提成价
                menu.deliveryPrice = DishesCls.dishesdns[0].deliverycommission;
                //core评分
                menu.ratedcost = DishesCls.dishesdns[0].radecost;
                //包装费
                menu.packing = DishesCls.dishesdns[0].packing;
                // A free line (freeflag nonzero) gets specialOffer 0 and leaves limitnum
                // unassigned. After this, price is chosen in three ways. If the dish is not
                // renamed and neither the change-price flag nor the at-will flag is set, price,
                // pricea and memberprice come from the unit. If either flag is set, dishesPackFlag
                // 1 takes dishesEditorFromcls.DisheschangPrice, and any other value keeps the unit
                // price. If the dish is renamed, price, pricea and memberprice all take
                // dishesChangNameEditFromcls.DisheschangPrice. Example of the rename case: unit
                // price 30 and changed price 25 give 25/25/25, with originalprice 30.
                if (DishesCls.freeflag == 0)
                {
                    //特价
                    menu.specialOffer = DishesCls.dishesdns[0].specialOffer;
                    //限量级数（n盘之后算特价）
                    menu.limitnum = DishesCls.dishesdns[0].limitnum;
                }
                else
                {
                    //特价
                    menu.specialOffer = 0;
                }
                //菜品是否改名
                if (DishesCls.dishesChangnameFlag == 0)
                {
                    //菜品既没改价格和是否随心做也没改名
                    if (DishesCls.dishesChangpriceFlag == 0 && DishesCls.isatwillpack == 0)
                    {
                        // 会员价
                        menu.memberprice = DishesCls.dishesdns[0].memberprice;
                        //菜品价格--
                        menu.price = DishesCls.dishesdns[0].price;
                        //菜品价格--
                        menu.pricea = DishesCls.dishesdns[0].pricea;
                    }
                    else
                    {
                        //判断是否是随心做
                        if (DishesCls.dishesPackFlag == 1)
                        {
                            // 会员价
                            menu.memberprice = DishesCls.dishesdns[0].memberprice;
                            //改价
                            menu.price = dishesEditorFromcls.DisheschangPrice;
                            //不优惠价
                            menu.pricea = dishesEditorFromcls.DisheschangPrice;
                            //原价
                            menu.originalprice = DishesCls.dishesdns[0].price;
                        }
                        else
                        {
                            // 会员价
                            menu.memberprice = DishesCls.dishesdns[0].memberprice;
                            //菜品价格--
                            menu.price = DishesCls.dishesdns[0].price;
                            //菜品价格--
                            menu.pricea = DishesCls.dishesdns[0].price;
                            //原价
                            menu.originalprice = DishesCls.dishesdns[0].price;
                        }
                    }
                    //菜品名称--
                    menu.dishesname = DishesCls.dishesName;
                }
                else
                {
                    //改后价
                    menu.price = dishesChangNameEditFromcls.DisheschangPrice;
                    //不优惠价
                    menu.pricea = dishesChangNameEditFromcls.DisheschangPrice;
                    //原价
                    menu.originalprice = DishesCls.dishesdns[0].price;
                    // 会员价
                    menu.memberprice = dishesChangNameEditFromcls.DisheschangPrice;
                    // 菜品名称
                    menu.dishesname = dishesChangNameEditFromcls.DisheschangName;
                }
            }
            else
            {
                // Multi-unit path: finds the dishesdns entry whose dnid equals
                // getFormReturnsCls.raddnTabIndex, the unit picked before this call. The prices
                // below are taken from getFormReturnsCls whether or not a matching entry exists;
                // only the box money, case count and unit limit need the match.
                MenuDishesPrice dpOfflist = DishesCls.dishesdns.Where(s => s.dnid == getFormReturnsCls.raddnTabIndex).FirstOrDefault();
                // With a match, the box-money, case-count and unit-limit values are copied from
                // that unit entry.
                if (dpOfflist != null)
                {
                    //营养成分添加
                    menu.more_to_only_meal_box_money = dpOfflist.more_to_only_meal_box_money;
                    menu.cases_number = dpOfflist.cases_number;
                    menu.meal_box_money = dpOfflist.meal_box_money;
                    // 单位限量数量--
                    menu.limitcznum = dpOfflist.limitcznum;
                }
                else
                {
                    // Without a match, only the box-money rule is zeroed; cases_number,
                    // meal_box_money and limitcznum stay at their defaults.
                    menu.more_to_only_meal_box_money = 0;
                }
                // 单位ID
                menu.dnId = getFormReturnsCls.raddnTabIndex;
                // 单位名称
                menu.dnname = getFormReturnsCls.raddnname;
                //菜品价格--
                menu.price = getFormReturnsCls.raddnprice;
                //不优惠价
                menu.pricea = getFormReturnsCls.raddnpricea;
                //原价
                menu.originalprice = getFormReturnsCls.raddnpricea;
                // 会员价
                menu.memberprice = getFormReturnsCls.raddnmemberprice;
                //特价
                menu.specialOffer = getFormReturnsCls.raddnSpecialOffer;
                //厨提成价
                menu.chefPrice = getFormReturnsCls.raddnChefPrice;
                //点单提成价
                menu.orderPrice = getFormReturnsCls.raddnOrderPrice;
                //上菜提成价
                menu.deliveryPrice = getFormReturnsCls.raddnDeliveryPrice;
                //限量级数（n盘之后算特价）
                menu.limitnum = getFormReturnsCls.raddnlimitnum;
                // On this path the rated cost and packing fee come from the unit-selection state
                // rather than from the dishesdns entry found above.
                menu.ratedcost = getFormReturnsCls.raddnradecost;
                menu.packing = getFormReturnsCls.raddnpacking;
                //菜品名称--
                menu.dishesname = DishesCls.dishesName;
            }
            // 员工编号
            menu.epNo = Public.LoginNo;
            // 操作员工编号
            if (string.IsNullOrEmpty(useEpNo))
            {
                // An empty or null useEpNo falls back to the logged-in employee, so the operator
                // and epNo are then the same person.
                menu.useEpNo = Public.LoginNo;
            }
            else
            {
                // A supplied operator number is recorded as useEpNo, while epNo above stays the
                // logged-in employee.
                menu.useEpNo = useEpNo;
            }
            // 是否外卖
            menu.isnotakeaway = DishesCls.dishesTakeAway;
            // 服务时间
            menu.lengthtime = DishesCls.dishesLengthTime;
            //最低消费设定
            menu.lowestFlag = DishesCls.dishesMinimum;
            //服务费设定
            menu.serviceFlag = DishesCls.dishesProportionservice;
            // 是否是套餐主菜品
            menu.packageFlag = DishesCls.dishesPackFlag;
            // 主辅餐标志为0
            menu.packageZfFlag = 0;
            // 套餐编码
            if (menu.packageFlag == 0)
            {
                //套餐编码
                menu.packagedetailedid = "";
                //项目编码
                menu.packageitemid = "";
            }
            else
            {
                //套餐编码
                menu.packagedetailedid = packagedetailedid;
                //项目编码
                menu.packageitemid = "";
            }

            // 菜品做法
            menu.orderPractices = new List<disheprice>();
            // Practices: a dish with none leaves the empty list; a dish with exactly one gets it
            // added automatically; a dish with several takes dishesPracticesTmp, the caller's
            // selection, which must then be non-null. dishesDps itself must be non-null, which
            // DishesToDishesClass guarantees because it returns null when practices are missing.
            if (DishesCls.dishesDps.Count != 0)
            {
                if (DishesCls.dishesDps.Count == 1)
                {
                    // A single practice needs no choice, so it is added without consulting
                    // dishesPracticesTmp.
                    menu.orderPractices.Add(DishesCls.dishesDps[0]);
                }
                else
                {
                    // Right after this, toppings go through setToppingListTmp, so the line gets
                    // its own new list built from Clone() results rather than the caller's list
                    // instance.
                    menu.orderPractices.AddRange(dishesPracticesTmp);
                }
            }
            // 菜品配料
            menu.toppingsList = setToppingListTmp(toppingsChoiceListTmp);
            // 菜谱列表
            menu.tpids = (DishesCls.tpids == null) ? new List<DishesTpid>() : DishesCls.tpids;
            // 菜谱分类ID
            menu.rcId = DishesCls.dishesRcid;
            //一级菜谱分类
            menu.fatherrcid = DishesCls.fatherrcid;
            //整单备注集合
            menu.remark = (string.IsNullOrEmpty(dishesEditorFromcls.remark)) ? "" : dishesEditorFromcls.remark;
            //搁置
            menu.remarkTemp = (string.IsNullOrEmpty(dishesEditorFromcls.remarkTemp)) ? "" : dishesEditorFromcls.remarkTemp;
            //正整单备注集合
            menu.remarkZheng = "";
            //搁置
            menu.remarkZhengTemp = "";
            //催菜备注集合
            menu.remarkCL = "";
            //搁置
            menu.remarkCLTemp = "";
            //套餐备注
            menu.TaoCanRemark = "";
            //搁置
            menu.TaoCanRemarkTemp = "";
            // 菜品级备注状态
            if (BatchRemarkFromcls.batchdishesstatusZheng == 1 || dishesEditorFromcls.dishesstatus == 1 || dishesChangNameEditFromcls.dishesstatus == 1)
            {
                // The status is 1 if any of three static editor states (batch remark, dish editor,
                // rename editor) has its status set. Those values are read at call time, so they
                // must describe the dish being converted.
                menu.detailStatus = 1;
            }
            else
            {
                // With none of the three editor states set, the line carries no dish-level remark
                // status.
                menu.detailStatus = 0;
            }
            //菜品加价
            menu.rpjiajiaAmount = 0;
            // 外卖提成价
            menu.takeawayPrice = (DishesCls.dishesdns.FirstOrDefault(s => s.dnid == menu.dnId) ?? DishesCls.dishesdns[0]).takeawaycommission;
            // 称重状态
            menu.isNoWeighing = DishesCls.dishesWeighing;
            // Just above, the takeaway commission is taken from the dishesdns entry whose dnid
            // equals menu.dnId, falling back to dishesdns[0] when no entry matches. Here, only a
            // weighed dish (dishesWeighing 1) carries the Czcount argument; every other dish gets
            // 0, so a weight value passed for a non-weighed dish is dropped.
            if (DishesCls.dishesWeighing == 1)
            {
                // 称重菜品数量
                menu.czCount = Czcount;
            }
            else
            {
                // 称重菜品数量
                menu.czCount = 0;
            }
            //套菜ID
            menu.menuid = DishesCls.menuid;
            //明细ID
            menu.rpdid = DishesCls.rpdid;
            //买A送B中的A菜品ID
            menu.byDishesId = DishesCls.byDishesId;
            //买A送B中的A菜品NO
            menu.byDishesNo = DishesCls.byDishesNo;
            //查免flag
            menu.freeflag = DishesCls.freeflag;
            //查免对象
            menu.BeneFitCls = DishesCls.BeneFitCls;
            //套餐主菜品类型标志位
            menu.dishesPackageOnlyZhuCaiBool = PackageOnlyZhuCaiBool;
            //套餐单菜明细配料类型标志位
            menu.dishesPackageDetailToppingbool = PackageDetailToppingbool;
            //套菜加减售参数 start
            menu.mealmarkflag = DishesCls.mealmarkflag;
            // These set-menu limit values (max, max type, group id) are what checkMealmarkDetail
            // later compares requested quantities against.
            menu.mealmarkmax = DishesCls.mealmarkmax;
            menu.mealmarkmaxtype = DishesCls.mealmarkmaxtype;
            menu.mkGroupId = DishesCls.mkGroupId;
            // The result's mkGroups is never null: a missing group becomes an empty mkGroupsClass.
            // This lets checkMealmarkDetail read menuclass.mkGroups fields directly.
            if (DishesCls.mkGroups == null)
            {
                // The empty group has default limit fields, so its mkGroupFlag and mkLimitUnit
                // read as their defaults in later limit checks.
                menu.mkGroups = new DishesModel.mkGroupsClass();
            }
            else
            {
                menu.mkGroups = DishesCls.mkGroups;
            }
            // alreadyordernum is the quantity subtracted from the limits in checkMealmarkDetail's
            // time-window and second-rule checks.
            menu.alreadyordernum = DishesCls.alreadyordernum;
            //套菜加减售参数 end
            //菜品打折
            menu.discount = discount;
            // All buy-again fields are reset to neutral values: empty ids, benefit 0, flag 0 and
            // discount 100. This matches the discount of 100 that DishesToMenuClass assigns to a
            // line without a discount.
            menu.buyAgainA = "";
            menu.buyAgainB = "";
            menu.buyAgainBeneFit = 0;
            menu.buyagaindiscount = 100;
            menu.buyagainflag = 0;
            menu.buyAgainID = "";
            // 估清flag
            menu.guqingflag = DishesCls.guqingflag;
            // 是否叫起
            menu.istick = DishesCls.istick;
            // 菜品是否赠送0-自点,1-赠菜
            menu.isfreegift = DishesCls.isfreegift;
            Czcount = 0;
            // An at-will package overrides both the display name and the changed name with
            // atwillPackName. Because this runs last, it wins over the names set by the unit and
            // rename branches above.
            if (DishesCls.isatwillpack == 1)
            {
                menu.dishesname = DishesCls.atwillPackName;
                menu.changDishesName = DishesCls.atwillPackName;
            }

            // The returned line is a new object, but dishesPrices, tpids, BeneFitCls and mkGroups
            // refer to the same objects held by DishesCls.
            return menu;
        }
        /// <summary>
        /// 
        /// </summary>
        ///// 修改配料备份值
        /// <param name="ToppingLisTmp">菜品配料</param>
        /// <returns></returns>
        public static List<Toppings> setToppingListTmp(List<Toppings> ToppingLisTmp)
        {
            // The result list is always new and non-null; a null input gives an empty list.
            List<Toppings> toppingCopies = new List<Toppings>();
            if (ToppingLisTmp != null)
            {
                foreach (Toppings s in ToppingLisTmp)
                {
                    // Each element is passed through Clone() and the result is added, keeping the
                    // input order.
                    toppingCopies.Add((Toppings)s.Clone());
                }
            }
            // Callers such as DishesClassToMenuClass store this list directly on the order line.
            return toppingCopies;
        }
        /// <summary>
        /// 
        /// </summary>
        ///菜品接收返回对象转换传值对象
        /// <param name="JsonModel">菜品接受集合</param>
        /// <param name="benefitListTmp"></param>
        /// <param name="packageCount"></param>
        ///     查免状态
        /// <param name="freeflag"></param>
        /// <returns></returns>
        public static DishesClass DishesToDishesClass(Dishes JsonModel, BeneFitClass benefitListTmp, double packageCount, int freeflag)
        {
            // Returns null in two cases: an empty price list, or a missing practices list. Callers
            // must treat null as a dish that cannot be converted.
            DishesClass dishesCls = new DishesClass();
            // The DishesClass keeps the same list object as JsonModel.dishesPrices, so the
            // dishesid written into each entry below also appears on the received model's price
            // entries.
            dishesCls.dishesdns = JsonModel.dishesPrices;
            // A null price list is not rejected here; only an empty one is.
            if (dishesCls.dishesdns != null)
            {
                //菜品明细行数据不为空
                if (dishesCls.dishesdns.Count == 0)
                {
                    // An empty price list makes the dish unusable, because DishesClassToMenuClass
                    // reads unit data from dishesdns[0].
                    return null;
                }
                for (int i = 0; i < dishesCls.dishesdns.Count; i++)
                {
                    // Each price entry is tagged with the owning dish id so the entry can be
                    // traced back to its dish when used on its own.
                    dishesCls.dishesdns[i].dishesid = JsonModel.dishesid;
                }
            }
            dishesCls.givenoauthorize = JsonModel.givenoauthorize;
            dishesCls.returnnoauthorize = JsonModel.returnnoauthorize;
            dishesCls.dishesId = JsonModel.dishesid;
            dishesCls.dishesNo = JsonModel.dishesno;
            dishesCls.barcode = (string.IsNullOrEmpty(JsonModel.barcode)) ? "" : JsonModel.barcode;
            // The name is passed through bSubstringClass.bSubstring with 0 and 28.
            // DishesPackReturnsClassToMenuClass uses 24 for set-menu sub-dishes.
            dishesCls.dishesName = bSubstringClass.bSubstring(JsonModel.dishesname, 0, 28);
            dishesCls.Mnemonic = JsonModel.mnemonic;
            dishesCls.dishesRcid = JsonModel.rcid;
            dishesCls.fatherrcid = JsonModel.fatherrcid;
            // isnominimum and isnoproportionservice land in dishesMinimum and
            // dishesProportionservice, which DishesClassToMenuClass copies into lowestFlag and
            // serviceFlag.
            dishesCls.dishesMinimum = JsonModel.isnominimum;
            dishesCls.dishesProportionservice = JsonModel.isnoproportionservice;
            // changepriceflag, together with isatwillpack, decides in DishesClassToMenuClass
            // whether the price comes from the unit or from dishesEditorFromcls.
            dishesCls.dishesChangpriceFlag = JsonModel.changepriceflag;
            dishesCls.isatwillpack = JsonModel.isatwillpack;
            dishesCls.isfreegift = JsonModel.isfreegift;
            dishesCls.sumnum = JsonModel.sumnum;
            dishesCls.startnum = JsonModel.startnum;
            // changenameflag becomes dishesChangnameFlag, which selects the rename branch, name
            // and price included, in DishesClassToMenuClass.
            dishesCls.dishesChangnameFlag = JsonModel.changenameflag;
            dishesCls.dishesLengthTime = JsonModel.lengthtime;
            // isnoweighting becomes dishesWeighing, which decides whether the weighed quantity is
            // carried onto the order line.
            dishesCls.dishesWeighing = JsonModel.isnoweighting;
            dishesCls.dishesTakeAway = JsonModel.isnotakeaway;
            dishesCls.dishesPackFlag = JsonModel.packflag;
            dishesCls.guqingflag = JsonModel.guqingflag;
            // 套菜ID
            dishesCls.menuid = setRequestsClass.tableInfoList != null && setRequestsClass.tableInfoList.Count > 0 ? setRequestsClass.tableInfoList[0].menuid : 0;
            //套菜加减售参数 start
            dishesCls.mealmarkflag = JsonModel.mealmarkflag;
            // Just above, menuid is taken from the first entry of setRequestsClass.tableInfoList,
            // or 0 when that list is null or empty.
            dishesCls.mealmarkmax = JsonModel.mealmarkmax;
            dishesCls.mealmarkmaxtype = JsonModel.mealmarkmaxtype;
            dishesCls.alreadyordernum = JsonModel.alreadyordernum;
            dishesCls.mkGroupId = JsonModel.mkGroupId;
            // The nested group object is built only when mealmarkflag is 1. Otherwise mkGroups is
            // not assigned here, and DishesClassToMenuClass later substitutes an empty group.
            if (dishesCls != null && dishesCls.mealmarkflag == 1)
            {
                // The group limits, which arrive as flat fields on Dishes, are gathered into one
                // mkGroupsClass tagged with the dish id.
                dishesCls.mkGroups = new DishesModel.mkGroupsClass();
                dishesCls.mkGroups.mkGroupId = JsonModel.mkGroupId;
                dishesCls.mkGroups.mkGroupName = JsonModel.mkGroupName;
                dishesCls.mkGroups.mkGroupFlag = JsonModel.mkGroupFlag;
                dishesCls.mkGroups.mkLimitType = JsonModel.mkLimitType;
                dishesCls.mkGroups.mkLimitUnit = JsonModel.mkLimitUnit;
                dishesCls.mkGroups.mkDishMaxCount = JsonModel.mkDishMaxCount;
                dishesCls.mkGroups.mkLimitTypeSecond = JsonModel.mkLimitTypeSecond;
                dishesCls.mkGroups.mkLimitUnitSecond = JsonModel.mkLimitUnitSecond;
                dishesCls.mkGroups.mkDishMaxCountSecond = JsonModel.mkDishMaxCountSecond;
                dishesCls.mkGroups.dishesid = JsonModel.dishesid;
            }
            //套菜加减售参数 end
            dishesCls.istick = JsonModel.istick;
            //包含菜品数量
            dishesCls.packageCount = packageCount;
            //明细编号
            dishesCls.packagedetailedid = "";
            //明细级备注操作状态
            dishesCls.detailStatus = 0;
            //送达时间
            dishesCls.sendtime = "";
            //备注缓存
            dishesCls.remark = "";
            //备注缓存
            dishesCls.remarkTemp = "";
            //套餐备注缓存
            dishesCls.TaoCanRemark = "";
            //套餐备注缓存
            dishesCls.TaoCanRemarkTemp = "";
            //菜品选择背景颜色
            if (string.IsNullOrEmpty(JsonModel.bgcolor))
            {
                // A dish without a configured background colour is shown with the named colour
                // White.
                dishesCls.bgcolor = "White";
            }
            else
            {
                dishesCls.bgcolor = JsonModel.bgcolor;
            }
            //菜品是否多单位
            dishesCls.isduodanwei = JsonModel.isduodanwei;
            //菜品做法
            dishesCls.dishesDps = JsonModel.dishesPractices;
            //查免对象
            dishesCls.BeneFitCls = benefitListTmp;
            //菜谱列表
            dishesCls.tpids = (JsonModel.tpids == null) ? new List<DishesTpid>() : JsonModel.tpids;
            //菜品查免信息
            if (freeflag == 1)
            {
                // For a free line, benefitListTmp must be non-null, because the linked A dish's id
                // and number are read from it.
                dishesCls.freeflag = 1;
                dishesCls.byDishesId = benefitListTmp.dishesId;
                dishesCls.byDishesNo = benefitListTmp.dishesno;
            }
            else
            {
                // Any freeflag other than 1 is normalized to 0, and the link to an A dish is
                // cleared.
                dishesCls.freeflag = 0;
                dishesCls.byDishesId = 0;
                dishesCls.byDishesNo = "";
            }
            //菜品赋值
            if (dishesCls.dishesDps == null)
            {
                // This check comes after all other fields are filled, so a dish with no practices
                // list still yields null even though everything else was converted.
                return null;
            }
            dishesCls.weighdnname = JsonModel.weighdnname;
            dishesCls.weighdnid = JsonModel.weighdnid;
            // When an object is returned, its dishesDps and dishesdns are both non-null, which
            // DishesClassToMenuClass depends on.
            return dishesCls;
        }
        /// <summary>
        /// 
        /// </summary>
        ///菜品对象转换传值对象
        /// <param name="DishesCls">菜品对象</param>
        /// <returns></returns>
        public static MenuClass DishesToMenuClass(Dishes DishesCls)
        {
            // Converts the received Dishes directly, without editor state, unit selection,
            // practice choice or free-line data. The discount is fixed at 100 and the detail
            // status comes from the same three static editor states.
            MenuClass menu = new MenuClass();
            // 菜品改价
            menu.cdId = -1;
            // 是否改变菜品名称
            menu.changDishesName = "";

            //菜品是否改名
            menu.changnameFlag = DishesCls.changenameflag;
            // The gift flag (0 self-ordered, 1 gifted, per the field comments elsewhere) is copied
            // as is.
            menu.isfreegift = DishesCls.isfreegift;
            //菜品是否改价
            menu.changpriceflag = DishesCls.changepriceflag;
            //是否未空打
            menu.isatwillpack = DishesCls.isatwillpack;
            //菜品起始量
            menu.startnum = DishesCls.startnum;
            //菜品总量
            menu.sumnum = DishesCls.sumnum;
            // 厨师工号id
            menu.chefEpId = -1;
            // 是否叫起
            menu.istick = DishesCls.istick;
            // 菜品ID
            menu.dishesId = DishesCls.dishesid;
            //菜品名称
            menu.dishesname = DishesCls.dishesname;
            //菜品编号
            menu.dishesNo = DishesCls.dishesno;
            //条形码
            menu.barcode = (string.IsNullOrEmpty(DishesCls.barcode)) ? "" : DishesCls.barcode;
            //多单位
            menu.isduodanwei = DishesCls.isduodanwei;
            //菜品单位集合
            menu.dishesPrices = DishesCls.dishesPrices;
            // Only a single-unit dish gets unit-level id, name and prices here. With several units
            // those fields keep their defaults. dishesPrices must contain at least one entry,
            // because the takeaway commission below reads dishesPrices[0] unconditionally.
            if (DishesCls.dishesPrices.Count == 1)
            {
                // 单位ID
                menu.dnId = DishesCls.dishesPrices[0].dnid;
                // 单位名称
                menu.dnname = DishesCls.dishesPrices[0].dnname;
                //厨提成价
                menu.chefPrice = DishesCls.dishesPrices[0].cookcommission;
                //点单提成价
                menu.orderPrice = DishesCls.dishesPrices[0].ordercommission;
                //上菜提成价
                menu.deliveryPrice = DishesCls.dishesPrices[0].deliverycommission;
                //外卖提成价
                menu.takeawayPrice = DishesCls.dishesPrices[0].takeawaycommission;
                //包装费
                menu.packing = DishesCls.dishesPrices[0].packing;
                //core评分
                menu.ratedcost = DishesCls.dishesPrices[0].radecost;
                //特价
                menu.specialOffer = DishesCls.dishesPrices[0].specialOffer;
                //限量级数（n盘之后算特价）
                menu.limitnum = DishesCls.dishesPrices[0].limitnum;
                // 会员价
                menu.memberprice = DishesCls.dishesPrices[0].memberprice;
                //菜品价格
                menu.price = DishesCls.dishesPrices[0].price;
                //菜品价格
                menu.pricea = DishesCls.dishesPrices[0].pricea;
                //菜品名称
                menu.dishesname = DishesCls.dishesname;

            }
            // 员工编号
            menu.epNo = Public.LoginNo;
            // 外带
            menu.isnotakeaway = DishesCls.isnotakeaway;
            // 起菜时间
            menu.lengthtime = DishesCls.lengthtime;
            // 最低消费设定
            menu.lowestFlag = DishesCls.isnominimum;
            // 服务费设定
            menu.serviceFlag = DishesCls.isnoproportionservice;
            // 是否是套餐主菜品
            menu.packageFlag = DishesCls.packflag;
            // 主辅餐标志为0
            menu.packageZfFlag = 0;
            //套餐编码
            menu.packagedetailedid = "";
            //项目编码
            menu.packageitemid = "";

            // 菜品做法
            menu.orderPractices = new List<disheprice>();
            // Unlike DishesClassToMenuClass, a non-empty practice list is assigned as the same
            // list object rather than copied into the new list. dishesPractices must be non-null.
            if (DishesCls.dishesPractices.Count != 0)
            {
                // Every practice of the dish is placed on the line; no single practice is chosen.
                menu.orderPractices = DishesCls.dishesPractices;
            }
            // 菜谱分类ID
            menu.rcId = DishesCls.rcid;
            //一级菜谱分类
            menu.fatherrcid = DishesCls.fatherrcid;
            //整单备注集合
            menu.remark = "";
            //搁置
            menu.remarkTemp = "";
            //正整单备注集合
            menu.remarkZheng = "";
            //搁置
            menu.remarkZhengTemp = "";
            //催菜备注集合
            menu.remarkCL = "";
            //搁置
            menu.remarkCLTemp = "";
            //套餐备注
            menu.TaoCanRemark = "";
            //搁置
            menu.TaoCanRemarkTemp = "";
            // 菜品级备注状态
            if (BatchRemarkFromcls.batchdishesstatusZheng == 1 || dishesEditorFromcls.dishesstatus == 1 || dishesChangNameEditFromcls.dishesstatus == 1)
            {
                // The same three-state rule as in DishesClassToMenuClass decides the dish-level
                // remark status.
                menu.detailStatus = 1;
            }
            else
            {
                // With none of the editor states set, the line has no dish-level remark status.
                menu.detailStatus = 0;
            }
            //菜品加价
            menu.rpjiajiaAmount = 0;
            // 外卖提成价
            menu.takeawayPrice = DishesCls.dishesPrices[0].takeawaycommission;
            // 称重状态
            menu.isNoWeighing = DishesCls.isnoweighting;
            // 称重菜品数量
            menu.czCount = 0;

            //套菜加减售参数 start
            menu.menuid = DishesCls.menuid;
            // A line built this way is never marked as the main dish of a package.
            menu.dishesPackageOnlyZhuCaiBool = false;
            menu.mealmarkflag = DishesCls.mealmarkflag;
            menu.mealmarkmax = DishesCls.mealmarkmax;
            menu.mealmarkmaxtype = DishesCls.mealmarkmaxtype;
            menu.alreadyordernum = DishesCls.alreadyordernum;
            menu.mkGroupId = DishesCls.mkGroupId;
            // The nested group is built only when mealmarkflag is 1; otherwise mkGroups is left
            // unassigned. DishesClassToMenuClass is the one that always supplies an empty group.
            if (DishesCls != null && menu.mealmarkflag == 1)
            {
                // The flat group fields from Dishes are packed into a new mkGroupsClass tagged
                // with the dish id, as in DishesToDishesClass.
                menu.mkGroups = new DishesModel.mkGroupsClass();
                menu.mkGroups.mkGroupId = DishesCls.mkGroupId;
                menu.mkGroups.mkGroupName = DishesCls.mkGroupName;
                menu.mkGroups.mkGroupFlag = DishesCls.mkGroupFlag;
                menu.mkGroups.mkLimitType = DishesCls.mkLimitType;
                menu.mkGroups.mkLimitUnit = DishesCls.mkLimitUnit;
                menu.mkGroups.mkDishMaxCount = DishesCls.mkDishMaxCount;
                menu.mkGroups.mkLimitTypeSecond = DishesCls.mkLimitTypeSecond;
                menu.mkGroups.mkLimitUnitSecond = DishesCls.mkLimitUnitSecond;
                menu.mkGroups.mkDishMaxCountSecond = DishesCls.mkDishMaxCountSecond;
                menu.mkGroups.dishesid = DishesCls.dishesid;
            }
            //套菜加减售参数 end
            //菜品打折
            menu.discount = 100;
            // The buy-again fields are reset to the same neutral values used in
            // DishesClassToMenuClass.
            menu.buyAgainA = "";
            menu.buyAgainB = "";
            menu.buyAgainBeneFit = 0;
            menu.buyagaindiscount = 100;
            menu.buyagainflag = 0;
            menu.buyAgainID = "";
            // 估清flag
            menu.guqingflag = DishesCls.guqingflag;
            // 是否叫起
            menu.istick = DishesCls.istick;
            // 推荐菜类型
            menu.tpids = DishesCls.tpids;
            // tpids is passed through as the same list, null included, whereas
            // DishesClassToMenuClass replaces null with an empty list.
            return menu;
        }
        /// <summary>
        /// 
        /// </summary>
        ///     套菜加单菜本地接收的对象转换传值对象
        /// <param name="JsonModel">菜品接受集合</param>
        /// <param name="itemid">子菜ID</param>
        /// <param name="detailitemid">明细编码</param>
        /// <returns></returns>
        public static MenuClass DishesPackReturnsClassToMenuClass(getDishesPackReturnsClass JsonModel, string itemid, string detailitemid)
        {
            MenuClass menu = new MenuClass();
            // Builds a set-menu sub-dish line. The name goes through bSubstring with 0 and 24.
            // packageitemid and packagedetailedid come from the arguments and tie the line to its
            // item and detail. Further down, menuid is read from
            // setRequestsClass.tableInfoList[0], so that list needs at least one entry.
            menu = new MenuClass()
            {
                dishesname = bSubstringClass.bSubstring(JsonModel.dishesname,0,24),
                count = JsonModel.count,
                rpjiajiaAmount = JsonModel.rpjiajiaamount,
                changDishesName = "",

                dishesId = JsonModel.dishesid,
                dishesNo = JsonModel.dishesno,
                barcode = string.IsNullOrEmpty(JsonModel.barcode) ? "" : JsonModel.barcode,
                dnId = JsonModel.dnid,
                dnname = JsonModel.dnname,
                packageitemid = itemid,
                packagedetailedid = detailitemid
            };
            //判断是否是多单位菜品
            menu = SetIsduodanweiValue(menu);
            // The practices list on the result is never null: a missing list becomes an empty one.
            if (JsonModel.dishesPractices != null)
            {
                menu.orderPractices = JsonModel.dishesPractices;
            }
            else
            {
                // Below, pricea is set equal to price, packageFlag is 0 and packageZfFlag comes
                // from pdtype, so a sub-dish line never counts as a package main dish.
                menu.orderPractices = new List<disheprice>();
            }
            // 主辅餐标志
            menu.packageZfFlag = JsonModel.pdtype;
            // 厨师工号id
            menu.chefEpId = -1;
            // 菜品改价
            menu.cdId = -1;
            // 是否是套餐主菜品
            menu.packageFlag = 0;
            //菜品是否改名
            menu.changnameFlag = JsonModel.changnameFlag;
            //菜品是否改价
            menu.changpriceflag = JsonModel.changpriceflag;
            //菜品起始量
            menu.startnum = JsonModel.startnum;
            //菜品总量
            menu.sumnum = JsonModel.sumnum;
            //厨提成价
            menu.chefPrice = JsonModel.chefPrice;
            //外卖提成价
            menu.takeawayPrice = JsonModel.takeawayPrice;
            //上菜提成价
            menu.deliveryPrice = JsonModel.deliveryPrice;
            //点单提成价
            menu.orderPrice = JsonModel.orderPrice;
            //菜品价格
            menu.price = JsonModel.price;
            //菜品价格
            menu.pricea = JsonModel.price;
            // 外带
            menu.isnotakeaway = JsonModel.isnotakeaway;
            // 服务时间
            menu.lengthtime = JsonModel.lengthtime;
            // 最低消费设定
            menu.lowestFlag = JsonModel.lowestFlag;
            // 包装费
            menu.packing = JsonModel.packing;
            // 服务费设定
            menu.serviceFlag = JsonModel.serviceFlag;
            // core分
            menu.ratedcost = JsonModel.ratedcost;
            // 菜谱分类ID
            menu.rcId = JsonModel.rcId;
            //一级菜谱分类
            menu.fatherrcid = JsonModel.fatherid;
            //称重状态
            menu.isNoWeighing = JsonModel.isNoWeighing;
            //明细ID
            menu.rpdid = JsonModel.rpdid;
            //套菜ID
            menu.menuid = setRequestsClass.tableInfoList[0].menuid;
            //限制数量
            menu.maxcount = JsonModel.maxcount;
            // 估清flag
            menu.guqingflag = JsonModel.guqingflag;
            // 选配件
            menu.toppingsList = new List<Toppings>();
            //推荐菜配料
            menu.tpids = JsonModel.tpids;
            //返回菜品对象
            return menu;
        }
        /// <summary>
        /// 
        /// </summary>
        ///     套菜加单菜本地对象转换传值对象
        ///     判断是否是多单位
        /// <param name="MenuClassTmp">菜品传值对象</param>
        /// <returns></returns>
        public static MenuClass SetIsduodanweiValue(MenuClass MenuClassTmp)
        {
            //菜品价格
            Dishes DishesCls = setRequestsClass.dihsesListKd.Where(o => o.dishesid == MenuClassTmp.dishesId).FirstOrDefault();
            // The dish is looked up by id in setRequestsClass.dihsesListKd. A dish that is not
            // found, or has one unit or fewer, is marked single-unit.
            if (DishesCls != null)
            {
                //多规格
                if (DishesCls.dishesPrices.Count > 1)
                {
                    //菜品名称
                    MenuClassTmp.dishesname = DishesCls.dishesname;

                    // With several units, the name is replaced by the catalogue name, which also
                    // overrides the 24-limit name set by DishesPackReturnsClassToMenuClass.
                    MenuClassTmp.isduodanwei = true;
                }
                else
                {
                    //多规格
                    MenuClassTmp.isduodanwei = false;
                }
            }
            else
            {
                //多规格
                MenuClassTmp.isduodanwei = false;
            }
            // Returns the same instance it received, modified in place.
            return MenuClassTmp;
        }
        /// <summary>
        /// 获取备注列表
        /// </summary>
        /// <param name="tpids"></param>
        /// <returns></returns>
        public static List<DishesTpid> getRemarkList(List<DishesTpid> tpids)
        {
            // Keeps, in input order, each tpid that appears in setRequestsClass.toppingslist with
            // ismaterial 0. Duplicates are kept and null entries are skipped. Any backgroundType
            // other than 1 or 2 yields an empty list, as does a null tpids.
            List<DishesTpid> DataList = new List<DishesTpid>();
            switch (Public.backgroundType)
            {
                case 1:
                case 2:
                    if (tpids != null)
                    {
                        foreach (DishesTpid DishesTpidTmp in tpids)
                        {
                            // Count() > 0 only asks whether at least one matching toppingslist
                            // entry exists; several matches still add the tpid once.
                            if (DishesTpidTmp != null && setRequestsClass.toppingslist.Where(o => o.ismaterial == 0 && o.tpid == DishesTpidTmp.tpid).Count() > 0)
                            {
                                DataList.Add(DishesTpidTmp);
                            }
                        }
                    }
                    break;
            }
            // The result is always a new list, never the caller's.
            return DataList;
        }
        /// <summary>
        /// 获取配料列表
        /// </summary>
        /// <param name="tpids"></param>
        /// <returns></returns>
        public static List<DishesTpid> getToppingList(List<DishesTpid> tpids)
        {
            // Mirrors getRemarkList but keeps entries whose toppingslist match has ismaterial 1.
            // For other backgroundType values, no filtering happens.
            List<DishesTpid> DataList = new List<DishesTpid>();
            switch (Public.backgroundType)
            {
                case 1:
                case 2:
                    if (tpids != null)
                    {
                        foreach (DishesTpid DishesTpidTmp in tpids)
                        {
                            // A tpid is kept when at least one ismaterial 1 entry in
                            // setRequestsClass.toppingslist shares it.
                            if (DishesTpidTmp != null && setRequestsClass.toppingslist.Where(o => o.ismaterial == 1 && o.tpid == DishesTpidTmp.tpid).Count() > 0)
                            {
                                DataList.Add(DishesTpidTmp);
                            }
                        }
                    }
                    break;
                default:
                    // Outside backgroundType 1 and 2, any non-empty tpids counts as the topping
                    // list without checking toppingslist.
                    if (tpids != null && tpids.Count > 0)
                    {
                        // This returns the caller's own list instance, so changes to the result
                        // also change tpids.
                        DataList = tpids;
                    }
                    break;
            }
            return DataList;
        }
        /// <summary>
        /// 获取配料状态
        /// </summary>
        /// <param name="tpids"></param>
        /// <returns></returns>
        public static bool getToppingBool(List<DishesTpid> tpids)
        {
            // Returns true exactly when getToppingList would return a non-empty list for the same
            // input and backgroundType.
            bool hasTopping = false;
            switch (Public.backgroundType)
            {
                case 1:
                case 2:
                    if (tpids != null)
                    {
                        foreach (DishesTpid DishesTpidTmp in tpids)
                        {
                            if (DishesTpidTmp != null && setRequestsClass.toppingslist.Where(o => o.ismaterial == 1 && o.tpid == DishesTpidTmp.tpid).Count() > 0)
                            {
                                hasTopping = true;
                                // The loop stops at the first match, since one ismaterial 1 tpid
                                // is enough.
                                break;
                            }
                        }
                    }
                    break;
                default:
                    if (tpids != null && tpids.Count > 0)
                    {
                        // Outside backgroundType 1 and 2, any non-empty tpids means the dish has
                        // toppings.
                        hasTopping = true;
                    }
                    break;
            }
            return hasTopping;
        }
        /// <summary>
        ///
        /// </summary>
        /// <param name="reportcategoryLists_V2">菜单数据</param>
        /// <param name="rcid">菜谱分类ID</param>
        /// <param name="tpids">菜谱列表</param>
        /// <returns></returns>
        public static List<reportcategory> setReportcategoryListsV2remarkgroups(
            List<reportcategory> reportcategoryLists_V2
            , int rcid
            , List<DishesTpid> tpids)
        {
            // Where returns the caller's category objects, so resetting remarkgroups on the first
            // match changes that category inside reportcategoryLists_V2 as well.
            List<reportcategory> getMethod = reportcategoryLists_V2.Where(t => t.rcid == rcid).ToList();
            if (getMethod != null)
            {
                // remarkgroups is replaced with a new empty list, so earlier groups are discarded
                // before setRemarkgroups adds new ones.
                getMethod[0].remarkgroups = new List<Remarkgroups>();
            }
            // Only backgroundType 1 or 2 fills remark groups; any other value returns the matches
            // with an empty remarkgroups.
            switch (Public.backgroundType)
            {
                case 1:
                case 2:
                    setRemarkgroups(tpids, getMethod);
                    break;
            }
            return getMethod;
        }
        /// <summary>
        /// 
        /// </summary>
        ///     备注列表
        /// <param name="tpids">菜谱列表</param>
        /// <param name="reportcategoryListTmp">菜谱分类对象</param>
        public static void setRemarkgroups(List<DishesTpid> tpids
            , List<reportcategory> reportcategoryListTmp)
        {
            // Walks setRequestsClass.toppinggroups in order. For each group that contains remark
            // toppings (ismaterial 0), it collects one Remarks per matching topping for each tpid
            // kept by getRemarkList. A group is attached to the first category only if it
            // collected at least one remark. reportcategoryListTmp[0].remarkgroups must already
            // exist, which setReportcategoryListsV2remarkgroups ensures.
            Remarkgroups Remarkgroupsdata = new Remarkgroups();
            Remarks RemarksTmp = new Remarks();
            foreach (Toppinggroups toppings in setRequestsClass.toppinggroups)
            {
                // Groups made only of materials (ismaterial 1) are skipped entirely and produce no
                // remark group.
                if (toppings.toppings.Where(o => o.ismaterial == 0).Count() > 0)
                {
                    Remarkgroupsdata = new Remarkgroups();
                    Remarkgroupsdata.backcolor = toppings.backcolor;
                    Remarkgroupsdata.groupid = toppings.groupid;
                    Remarkgroupsdata.order = toppings.order;
                    Remarkgroupsdata.remarktypename = toppings.remarktypename;
                    // selectcount is fixed at 1 for every remark group built here.
                    Remarkgroupsdata.selectcount = 1;
                    // A selectflag of 0 is stored as 2; any other value is kept. For example, 0
                    // becomes 2 and 1 stays 1.
                    Remarkgroupsdata.selectflag = (toppings.selectflag == 0) ? 2 : toppings.selectflag;
                    Remarkgroupsdata.remarks = new List<Remarks>();
                    //获取低端配置菜谱 start
                    foreach (DishesTpid DishesTpidTmp in getRemarkList(tpids))
                    {
                        foreach (Toppings tops in toppings.toppings.Where(o => o.ismaterial == 0 && o.tpid == DishesTpidTmp.tpid).ToList())
                        {
                            RemarksTmp = new Remarks();
                            // The remark reuses the unit-style fields dnid, dnname and dnno to
                            // carry the topping id, name and number.
                            RemarksTmp.dnid = tops.tpid;
                            RemarksTmp.dnname = tops.tpname;
                            RemarksTmp.dnno = tops.tpno;
                            // groupOrder copies the group's order, so each remark carries the
                            // position of its group as well as its own order.
                            RemarksTmp.groupOrder = toppings.order;
                            RemarksTmp.order = tops.order;
                            RemarksTmp.remarkid = tops.remarkid;
                            Remarkgroupsdata.remarks.Add(RemarksTmp);
                        }
                    }
                    //获取低端配置菜谱 end
                    if (Remarkgroupsdata.remarks.Count > 0 && reportcategoryListTmp != null)
                    {
                        // Empty groups are dropped, and every group is added to the first category
                        // only.
                        reportcategoryListTmp[0].remarkgroups.Add(Remarkgroupsdata);
                    }
                }
            }
        }
        /// <summary>
        /// 获取套菜限售算法类型
        /// </summary>
        /// <param name="mkLimitUnit"></param>
        /// <returns></returns>
        public static int getMKMemberOrTables(int mkLimitUnit)
        {
            // Returns the multiplier for a limit. A limit unit of 0 uses the first table's member
            // value, and any other value uses its tablecount. Example: a limit of 2 with member 4
            // allows 8. tableInfoList must have at least one entry.
            int mkMemberOrTables = setRequestsClass.tableInfoList[0].member;
            if (mkLimitUnit != 0)
            {
                mkMemberOrTables = setRequestsClass.tableInfoList[0].tablecount;
            }
            return mkMemberOrTables;
        }
        /// <summary>
        /// 获取菜品所在套菜类型
        /// </summary>
        /// <param name="mkGroupId"></param>
        /// <returns></returns>
        public static DishesModel.mkGroupsClass getMKGroups(int mkGroupId)
        {
            // Returns the first group in setRequestsClass.mkGroupsList with this id, or null when
            // there is none. The null return is what checkMealmarkDetail uses to skip group
            // limits.
            List<DishesModel.mkGroupsClass> mkGroupsListTmp = setRequestsClass.mkGroupsList.Where(o => o.mkGroupId == mkGroupId).ToList();
            if (mkGroupsListTmp != null && mkGroupsListTmp.Count() > 0)
            {
                return mkGroupsListTmp[0];
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// 
        /// </summary>
        ///     计算已打菜品+待打菜品
        /// <param name="getGdOrderChildrenMenuClassList"></param>
        /// <param name="menuClass"></param>
        /// <param name="getMKGroups"></param>
        /// <returns></returns>
        public static double getMealmarkTmpCount(List<MenuClass> getGdOrderChildrenMenuClassList
            , MenuClass menuClass
            , DishesModel.mkGroupsClass getMKGroups)
        {
            // Sums the counts of lines already in the list that compete for the same limit. A line
            // counts if it has the same dishesNo, packagedetailedid and freeflag and mealmarkflag
            // 1. Otherwise it counts if it belongs to the same group as menuClass, is a different
            // dish, and the group's mkGroupFlag is 0. Example: A×2 and B×3 in the same group,
            // checking A, give 5 with flag 0 and 2 with flag 1.
            double allCount = 0;
            try
            {
                // Any null argument yields 0, which makes every limit check compare the request
                // alone.
                if (getGdOrderChildrenMenuClassList != null
                    && menuClass != null
                    && getMKGroups != null)
                {
                    foreach (MenuClass MenuClassTmp in getGdOrderChildrenMenuClassList)
                    {
                        if (MenuClassTmp.dishesNo == menuClass.dishesNo
                            && MenuClassTmp.packagedetailedid == menuClass.packagedetailedid
                            && MenuClassTmp.freeflag == menuClass.freeflag//同菜品计算
                            && MenuClassTmp.mealmarkflag == 1)
                        {
                            allCount += MenuClassTmp.count;
                        }
                        else
                        if (getMKGroups.mkGroupId == MenuClassTmp.mkGroupId
                            && getMKGroups.mkGroupId == menuClass.mkGroupId
                            && MenuClassTmp.dishesNo != menuClass.dishesNo
                            && getMKGroups.mkGroupFlag == 0)
                        {
                            allCount += MenuClassTmp.count;
                        }
                    }
                }
            }
            catch (Exception) { }
            // If an exception is raised mid-loop, it is swallowed and the sum accumulated so far
            // is returned.
            return allCount;
        }
        /// <summary>
        /// 
        /// </summary>
        ///     限制售卖数量
        /// <param name="getGdOrderChildrenMenuClassList">已经打地菜品列表</param>
        /// <param name="menuclass">被操作的菜品对象</param>
        /// <param name="txtbCous">购买数量</param>
        /// <param name="msg">提示信息</param>
        /// <returns></returns>
        public static bool checkMealmarkDetail(List<MenuClass> getGdOrderChildrenMenuClassList
            , MenuClass menuclass
            , double txtbCous
            , out string msg)
        {
            // msg stays empty when the method returns true. It is set only together with a false
            // return.
            msg = "";
            // menuclass.mkGroups must be non-null here; DishesClassToMenuClass guarantees that.
            // The multiplier comes from the group's first limit unit.
            int mkMemberOrTables = DishesMethodClass.getMKMemberOrTables(menuclass.mkGroups.mkLimitUnit);
            #region 套菜
            // Group flag 1 applies the dish's own mealmarkmax and mealmarkmaxtype. Any other flag
            // applies the limits of the group looked up in setRequestsClass.mkGroupsList.
            if (menuclass.mkGroups.mkGroupFlag == 1)
            {
                // Here the same-dish lines are counted. Other dishes of the group count only when
                // mkGroupFlag is 0, so with flag 1 this is effectively the dish's own total.
                double allCount = DishesMethodClass.getMealmarkTmpCount(getGdOrderChildrenMenuClassList, menuclass, menuclass.mkGroups);
                #region 按自然时段计算
                // Max type 1: the first rule is skipped when the user holds privilege
                // freeIntervalAndUpperLimit or mealmarkmax is 0, and it does not subtract
                // alreadyordernum. Example: max 2 × multiplier 3 = 6; already in list 4, request 3
                // gives 7 > 6, so the check fails. Max type values other than 1 and 2 pass without
                // any check.
                if (menuclass.mealmarkmaxtype == 1)
                {
                    //查询是否具有免时间审批权限，是否限售，订购数量 + 当前输入值 是否超过 单桌限售菜品数量*除数配置
                    if (Public.PrivilegeList.Where(o => o.pvno == "freeIntervalAndUpperLimit").Count() <= 0
                        && menuclass.mealmarkmax != 0
                        && txtbCous + allCount > menuclass.mealmarkmax * mkMemberOrTables)
                    {
                        // The message shows the full limit (6 in the example), not what remains
                        // after allCount.
                        double thisCount = menuclass.mealmarkmax * mkMemberOrTables;
                        if (thisCount < 0) { thisCount = 0; }
                        msg = string.Format(
                                   Application.Current.TryFindResource("str_Thisdishcanbeorderedupto0atatime").ToString()
                                   , thisCount);
                        return false;
                    }
                    #region 同个菜品判断第二规则
                    // The second rule applies whenever its type and maximum are nonzero, even for
                    // privileged users. It subtracts alreadyordernum, and its multiplier uses the
                    // second limit unit.
                    if (menuclass.mkGroups.mkLimitTypeSecond != 0//非不限制
                        && menuclass.mkGroups.mkDishMaxCountSecond != 0)
                    {
                        int mkMemberOrTablesSendond = DishesMethodClass.getMKMemberOrTables(menuclass.mkGroups.mkLimitUnitSecond);
                        // Example: second max 1 × tablecount 2 − already 1 = 1; a request of 1
                        // plus 1 in the list gives 2 > 1, so the check fails and the message shows
                        // 1.
                        if (txtbCous + allCount > menuclass.mkGroups.mkDishMaxCountSecond * mkMemberOrTablesSendond - menuclass.alreadyordernum)
                        {
                            double thisCount = menuclass.mkGroups.mkDishMaxCountSecond * mkMemberOrTablesSendond - menuclass.alreadyordernum;
                            if (thisCount < 0) { thisCount = 0; }
                            msg = string.Format(
                                       Application.Current.TryFindResource("str_Thisdishcanbeorderedupto0atatime").ToString()
                                       , thisCount);
                            return false;
                        }
                    }
                    #endregion
                }
                #endregion
                #region 按用餐显示计算
                else if (menuclass.mealmarkmaxtype == 2)
                {
                    //如果 订购数量 + 当前是输入值 > 单桌限售菜品数量*除数配置 - 已点数量 时
                    if (txtbCous + allCount > menuclass.mealmarkmax * mkMemberOrTables - menuclass.alreadyordernum)
                    {
                        // Max type 2 has no privilege or zero-max bypass: the limit is mealmarkmax
                        // × multiplier − alreadyordernum, clamped at 0 for the message. Example:
                        // 3×2−1 = 5; a request of 2 with 4 in the list gives 6 > 5, so the check
                        // fails with 5.
                        double thisCount = menuclass.mealmarkmax * mkMemberOrTables - menuclass.alreadyordernum;
                        if (thisCount < 0) { thisCount = 0; }
                        msg = string.Format(
                                   Application.Current.TryFindResource("str_Thisdishcanbeorderedupto0atatime").ToString()
                                   , thisCount);
                        return false;
                    }
                }
                #endregion
            }
            #endregion
            #region 菜品
            else
            {
                // No group with this id means no group limit applies, and the method returns true.
                DishesModel.mkGroupsClass mkGroupsClassTmp = DishesMethodClass.getMKGroups(menuclass.mkGroupId);
                if (mkGroupsClassTmp != null)
                {
                    double alreadyordernum = menuclass.alreadyordernum;//后台配置已经点的数量;
                    double allCount = getMealmarkTmpCount(getGdOrderChildrenMenuClassList, menuclass, mkGroupsClassTmp);
                    // Limit type 1: users without the privilege face the primary limit first and
                    // then the second rule. Privileged users face only the second rule. Limit type
                    // values other than 1 and 2 apply no check.
                    if (mkGroupsClassTmp.mkLimitType == 1)
                    {
                        if (Public.PrivilegeList.Where(o => o.pvno == "freeIntervalAndUpperLimit").Count() <= 0)
                        {
                            if (mkGroupsClassTmp.mkDishMaxCount != 0
                            && txtbCous + allCount > mkGroupsClassTmp.mkDishMaxCount * mkMemberOrTables)
                            {
                                // thisCount is computed and clamped here and is formatted into the
                                // message after the group name.
                                double thisCount =
                                    (mkGroupsClassTmp.mkDishMaxCount * mkMemberOrTables) - allCount;
                                // Example: max 3 × multiplier 2 = 6; allCount 4, request 3 gives 7
                                // > 6; the remainder is 6 − 4 = 2. The clamp prevents a negative
                                // number in the message.
                                if (thisCount < 0) { thisCount = 0; }
                                msg = string.Format(
                                   Application.Current.TryFindResource("str_TheNumberOfDishes0HasExceededTheUpperLimitThisGroupCanOrder1atMost").ToString()
                                   , mkGroupsClassTmp.mkGroupName, thisCount);
                                return false;
                            }
                            else
                            {
                                if (mkGroupsClassTmp.mkLimitTypeSecond != 0//非不限制
                                    && mkGroupsClassTmp.mkDishMaxCountSecond != 0)
                                {
                                    int mkMemberOrTablesSendond = DishesMethodClass.getMKMemberOrTables(mkGroupsClassTmp.mkLimitUnitSecond);

                                    // The second rule reduces its limit by alreadyordernum, and
                                    // its message remainder also subtracts allCount. Example: 2×3
                                    // − 2 = 4; a request of 4 with 1 in the list gives 5 > 4; the
                                    // remainder is 6 − 2 − 1 = 3.
                                    if (txtbCous + allCount > mkGroupsClassTmp.mkDishMaxCountSecond * mkMemberOrTablesSendond - alreadyordernum)
                                    {
                                        double thisCount =
                                            (mkGroupsClassTmp.mkDishMaxCountSecond * mkMemberOrTablesSendond)
                                            - alreadyordernum
                                            - allCount;
                                        if (thisCount < 0) { thisCount = 0; }
                                        msg = string.Format(
                                           Application.Current.TryFindResource("str_TheNumberOfDishes0HasExceededTheUpperLimitThisGroupCanOrder1atMost").ToString()
                                           , mkGroupsClassTmp.mkGroupName, thisCount);
                                        return false;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Privileged users skip the primary limit, but the second rule is
                            // checked exactly as in the unprivileged path.
                            if (mkGroupsClassTmp.mkLimitTypeSecond != 0//非不限制
                               && mkGroupsClassTmp.mkDishMaxCountSecond != 0)
                            {
                                int mkMemberOrTablesSendond = DishesMethodClass.getMKMemberOrTables(mkGroupsClassTmp.mkLimitUnitSecond);

                                if (txtbCous + allCount > mkGroupsClassTmp.mkDishMaxCountSecond * mkMemberOrTablesSendond - alreadyordernum)
                                {
                                    double thisCount =
                                        (mkGroupsClassTmp.mkDishMaxCountSecond * mkMemberOrTablesSendond)
                                        - alreadyordernum
                                        - allCount;
                                    if (thisCount < 0) { thisCount = 0; }
                                    msg = string.Format(
                                       Application.Current.TryFindResource("str_TheNumberOfDishes0HasExceededTheUpperLimitThisGroupCanOrder1atMost").ToString()
                                       , mkGroupsClassTmp.mkGroupName, thisCount);
                                    return false;
                                }
                            }
                        }
                    }
                    else
                    if (mkGroupsClassTmp.mkLimitType == 2)
                    {
                        // Limit type 2 ignores the privilege and applies mkDishMaxCount ×
                        // multiplier − alreadyordernum. Example: 4×2 − 3 = 5; a request of 2 with
                        // 4 in the list gives 6 > 5, and the remainder is 8 − 3 − 4 = 1.
                        if (txtbCous + allCount > mkGroupsClassTmp.mkDishMaxCount * mkMemberOrTables - alreadyordernum)
                        {
                            double thisCount =
                                      (mkGroupsClassTmp.mkDishMaxCount * mkMemberOrTables )
                                      - alreadyordernum - allCount;
                            if (thisCount < 0) { thisCount = 0; }
                            msg = string.Format(
                                       Application.Current.TryFindResource("str_TheNumberOfDishes0HasExceededTheUpperLimitThisGroupCanOrder1atMost").ToString()
                                       , mkGroupsClassTmp.mkGroupName, thisCount);
                            return false;
                        }
                    }
                }
            }
            #endregion
            // Reached only when no applicable rule was exceeded; msg is still empty.
            return true;
        }
    }
}
