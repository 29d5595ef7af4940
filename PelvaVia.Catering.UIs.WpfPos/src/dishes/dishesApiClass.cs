/*
 * Wraps the dish-related server calls of the ordering screen and converts between server dish
 * records and the MenuClass order-line model. Service calls (buffet standards, language setting,
 * set-menu details, discount schemes, raw POST) mostly turn a reply code of "0" into data and
 * anything else into false, null or an empty result. Several methods clear static editor and
 * remark fields that PackDishesClass reads later, so those clears must run between dishes. Dish
 * lookups, topping lookups, limit counts, catalogue conversion and buy-and-get-free counting all
 * read setRequestsClass.dihsesListKd, which must already be loaded. Comparison helpers decide
 * whether two order lines match on practices, toppings or remarks.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.DishesModel;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Service.BasicData;
using PelvaVia.Catering.Service.Buffet;
using PelvaVia.Catering.Service.Dishes;
using PelvaVia.Catering.Service.Operate;
using PelvaVia.Catering.Service.Trade;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;

namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;

    /// <summary>
    /// 菜品的一些 API 请求处理的方法在这写
    /// </summary>
    public static class dishesApiClass
    {
        // 新的一个 API 可以拉取自助餐的规格
        public static bool GetBuffetstandardBool(string tableno)
        {
            // Any exception from building the request or calling the service is caught and
            // reported as false, the same as a failed reply, so a caller cannot tell a network
            // error from a server refusal.
            try
            {
                //
                TableOperationRequestsClass model = new TableOperationRequestsClass();
                // The buffet standard is looked up by table number only; no other field of the
                // request is filled in here.
                model.tableno = tableno;
                //
                var response = new BuffetService().GetBuffetStandard(model, true);
                string msg = response?.msg;
                string code = response?.code;

                // 成功了
                if (response != null && response.code == "0")
                {
                    //
                    setRequestsClass.GetBuffetstandardCls = response.list;
                    //
                    return true;
                }
                else
                {
                    // A failed reply leaves setRequestsClass.GetBuffetstandardCls untouched, so
                    // the last successfully loaded standard list stays in place.
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        // 设置当前用户的语言
        public static ApiModel SendLanguage(string epno, int usermode, int languageid)
        {
            string title = string.Empty;
            // The employee number, user mode and language id go into the request exactly as
            // passed; nothing is checked or defaulted here.
            userModeSettingClass model = new userModeSettingClass();
            model.epno = epno;
            model.languageid = languageid;
            model.usermode = usermode;
            // The reply is handed back as is, with no try/catch and no code check, so a thrown
            // exception reaches the caller and the caller must read the reply code itself.
            return new OperateService().GetUserModeSettingService(model, true);
        }

        // 备注清除
        public static void ClsdishesEditorremark()
        {
            // Any exception from these static assignments is caught and ignored, so the method
            // never throws.
            try
            {
                // These reset shared editor state so the next dish starts with no remark and
                // status 0.
                dishesEditorFromcls.remark = "";
                dishesEditorFromcls.remarkTemp = "";
                // The set-menu remark in BatchRemarkFromcls is cleared here as well as in
                // ClsBatchremarkZheng, so after either call TaoCanRemark and TaoCanRemarkTemp are
                // empty.
                BatchRemarkFromcls.TaoCanRemark = "";
                BatchRemarkFromcls.TaoCanRemarkTemp = "";
                // PackDishesClass marks a packed line with detailStatus 1 when this status is 1,
                // so resetting it to 0 stops that mark from carrying over to the next dish.
                dishesEditorFromcls.dishesstatus = 0;
            }
            catch (System.Exception)
            {
            }
        }

        // 改名菜编辑窗口清除
        public static void ClsdishesChangNameEdit()
        {
            // Exceptions from the resets are caught and ignored.
            try
            {
                // The rename-and-reprice editor's shared fields go back to blank: name empty,
                // price and count 0, and both status fields 0, so the next dish opened in that
                // editor starts from nothing.
                dishesChangNameEditFromcls.DisheschangName = "";
                dishesChangNameEditFromcls.DisheschangPrice = 0;
                dishesChangNameEditFromcls.count = 0;
                dishesChangNameEditFromcls.dishesstatus = 0;
                dishesChangNameEditFromcls.statusflag = 0;
            }
            catch (System.Exception)
            {
            }
        }

        // 菜品备注清空
        public static void ClsBatchremarkZheng()
        {
            try
            {
                // This clears the layout, processing, set-menu and dish remarks all at once, along
                // with the chosen report categories.
                BatchRemarkFromcls.batchremarkZheng = "";
                BatchRemarkFromcls.batchremarkZhengTemp = "";
                BatchRemarkFromcls.batchdishesstatusZheng = 0;
                // A new empty list replaces the selected report categories instead of clearing the
                // old one, so any code still holding the old list keeps its items.
                BatchRemarkFromcls.ReportCategoryFidList = new List<ReportCategoryFidcls>();

                BatchRemarkFromcls.batchremarkCL = "";
                BatchRemarkFromcls.batchremarkCLTemp = "";
                // batchdishesstatusZheng is one of the flags PackDishesClass reads to set
                // detailStatus 1, so resetting it here keeps later dishes from being marked.
                BatchRemarkFromcls.batchdishesstatusCl = 0;

                BatchRemarkFromcls.TaoCanRemark = "";
                BatchRemarkFromcls.TaoCanRemarkTemp = "";

                // Unlike ClsdishesEditorremark, this clear leaves dishesEditorFromcls.dishesstatus
                // as it is, so a caller that also needs that status reset must call both methods.
                dishesEditorFromcls.remark = "";
                dishesEditorFromcls.remarkTemp = "";
            }
            catch (System.Exception)
            {
            }
        }

        // 获取 套餐明细
        public static List<getDishesPackReturnsClass> getDishesPackReturns(dishesPackRequestsClass objecttype, out int loadOk, out string msg)
        {
            // loadOk ends as 1 only when the call succeeds and at least one item comes back. msg
            // carries the server message on a failed call, or a localised "no dishes" text on an
            // empty success.
            var packItems = new List<getDishesPackReturnsClass>();
            // The service call is not wrapped in try/catch here, so an exception from it
            // propagates to the caller.
            var response = new DishesQueryService().GetPackageDetail(objecttype, true);
            // msg is taken before the code check so the caller sees the server message on failure;
            // a null reply leaves msg null.
            msg = response?.msg;
            if (response == null || response.code != "0")
            {
                // loadOk 0 means failure. The list returned is empty.
                loadOk = 0;
                return packItems;
            }

            // A success reply with no list is treated as an empty set menu.
            packItems = response.list ?? new List<getDishesPackReturnsClass>();
            if (packItems != null)
            {
                // Items are changed in place, so the objects inside the reply list are the ones
                // filled in and returned.
                foreach (var getDishesPackReturnsClsTmp in packItems)
                {
                    // Each item gets its parent category from the level-two category list. A
                    // missing category is only logged, and fatherid keeps its earlier value.
                    if (BasicsStaticInformationClass.reportcategoryErJiLists.Where(w => w.rcid == getDishesPackReturnsClsTmp.rcId).Count() > 0)
                    {
                        // The first level-two category with a matching rcid supplies fatherid.
                        // Example: an item with rcId 12, where category 12 has fatherid 3, gets
                        // fatherid 3.
                        getDishesPackReturnsClsTmp.fatherid = BasicsStaticInformationClass.reportcategoryErJiLists.Where(w => w.rcid.Equals(getDishesPackReturnsClsTmp.rcId)).FirstOrDefault().fatherid;
                    }
                    else
                    {
                        Api.WriteLog("getDishesPackReturns:出错", getDishesPackReturnsClsTmp.dishesno + "-" + getDishesPackReturnsClsTmp.dishesname + "-rcid=" + getDishesPackReturnsClsTmp.rcId + ":二级菜类不存在");
                    }
                    // tpids is set to an empty list when null, so every returned item has a
                    // non-null topping list and later code can loop over it without a check.
                    if (getDishesPackReturnsClsTmp.tpids == null)
                    {
                        getDishesPackReturnsClsTmp.tpids = new List<DishesTpid>();
                    }
                }
            }


            //最低消费修改 pc端套餐子项为最低消费菜品时需要点餐 所以去掉此判断
            if ((packItems.Where(w => true)).Count() == 0)
            {
                loadOk = 0;
                // TryFindResource returns null when the key is absent, so this line needs the
                // resource to be defined in the running application.
                msg = Application.Current.TryFindResource("str_ThissetmenuhasnodishesdetailpleasechecktheBackEndsettings").ToString();
            }
            else
            {
                loadOk = 1;
            }
            // The item count is logged after every successful call, including when it is 0.
            Api.WriteLog("disheswindowCount:", packItems.Count.ToString());
            return packItems;
        }

        //转化成套餐主菜类
        public static List<MenuClass> getDishesPackList(List<getDishesPackReturnsClass> DishesPackReturnsListCls, DishesClass DishesSenderCls, double DishesCounti)
        {
            List<MenuClass> MenuClassList = new List<MenuClass>();
            MenuClass MenuClasi;
            // One MenuClass is built per returned item, in the same order. Every item takes menuid
            // from setRequestsClass.tableInfoList[0], so that list must hold an entry, and every
            // item takes packageitemid and packagedetailedid from DishesSenderCls, so all
            // sub-items share the parent's package ids. price, pricea and originalprice all take
            // the item's price.
            for (int i = 0; i < DishesPackReturnsListCls.Count; i++)
            {
                // count is the per-set quantity times DishesCounti, while
                // TaoCanDetailBiaoZhunCount keeps the per-set quantity. Example: an item of 2 in a
                // set ordered 3 times gets count 6 and standard count 2.
                MenuClasi = new MenuClass();
                // The name is cut to 28 units, in whatever unit bSubstring uses.
                MenuClasi.dishesname = bSubstringClass.bSubstring(DishesPackReturnsListCls[i].dishesname, 0, 28);
                //
                MenuClasi.count = DishesPackReturnsListCls[i].count * DishesCounti;
                //
                MenuClasi.TaoCanDetailBiaoZhunCount = DishesPackReturnsListCls[i].count;
                // 改名
                MenuClasi.changDishesName = "";
                // 菜id
                MenuClasi.dishesId = DishesPackReturnsListCls[i].dishesid;
                // 菜编号
                MenuClasi.dishesNo = DishesPackReturnsListCls[i].dishesno;
                // 条形码
                MenuClasi.barcode = string.IsNullOrEmpty(DishesPackReturnsListCls[i].barcode) ? "" : DishesPackReturnsListCls[i].barcode;
                // 计量单位
                MenuClasi.dnId = DishesPackReturnsListCls[i].dnid;
                // 计量单位名称
                MenuClasi.dnname = DishesPackReturnsListCls[i].dnname;
                //单位名称
                MenuClasi = DishesMethodClass.SetIsduodanweiValue(MenuClasi);

                // 添加属性
                MenuClasi.orderPractices = new List<disheprice>();

                //添加属性 这个菜品为主菜时要添加属性 如果只是个配菜的话就不添加，但是这个属性要在后台给的 DishesPackReturnsListCls 这个里面
                if (DishesPackReturnsListCls[i].practiceid != 0)
                {
                    // Only an item whose practiceid is non-zero gets a practice entry, and its
                    // practiceprice becomes the practice amount. Example: practiceid 5 with
                    // practiceprice 2.0 gives one disheprice with practiceamount 2.0; practiceid 0
                    // leaves orderPractices empty.
                    disheprice disheprice = new disheprice();
                    disheprice.practiceid = DishesPackReturnsListCls[i].practiceid;
                    disheprice.practicename = DishesPackReturnsListCls[i].practicename;
                    disheprice.practicetype = DishesPackReturnsListCls[i].practicetype;
                    disheprice.practiceamount = DishesPackReturnsListCls[i].practiceprice;
                    MenuClasi.orderPractices.Add(disheprice);
                }
                //添加属性 非主菜
                MenuClasi.packageZfFlag = 1;// 是套餐子菜品不是主菜品
                //添加属性
                MenuClasi.rpjiajiaAmount = DishesPackReturnsListCls[i].rpjiajiaamount;// 每个主菜品加价
                //添加属性
                MenuClasi.chefEpId = -1;//厨师编号
                //添加属性
                MenuClasi.cdId = -1;//优惠编号
                //添加属性
                MenuClasi.packageFlag = 0;// 不是套餐主菜品
                //添加属性
                MenuClasi.changnameFlag = DishesPackReturnsListCls[i].changnameFlag;//菜品改名
                //添加属性
                MenuClasi.changpriceflag = DishesPackReturnsListCls[i].changpriceflag;//菜品改价
                //添加属性
                MenuClasi.startnum = DishesPackReturnsListCls[i].startnum;//菜品起点份
                //添加属性
                MenuClasi.sumnum = DishesPackReturnsListCls[i].sumnum;//菜品起点份后每份数量
                //添加属性
                MenuClasi.chefPrice = DishesPackReturnsListCls[i].chefPrice;//菜品厨师加价
                //添加属性
                MenuClasi.takeawayPrice = DishesPackReturnsListCls[i].takeawayPrice;//菜品外卖加价
                //添加属性
                MenuClasi.deliveryPrice = DishesPackReturnsListCls[i].deliveryPrice;//菜品外送加价
                //添加属性
                MenuClasi.orderPrice = DishesPackReturnsListCls[i].orderPrice;//菜品预定加价
                //添加属性
                MenuClasi.price = DishesPackReturnsListCls[i].price;//菜品堂食价格
                //添加属性
                MenuClasi.pricea = DishesPackReturnsListCls[i].price;//菜品堂食价格
                //添加属性
                MenuClasi.originalprice = DishesPackReturnsListCls[i].price;//原价
                //添加属性
                MenuClasi.isnotakeaway = DishesPackReturnsListCls[i].isnotakeaway;//菜品外卖
                //添加属性
                MenuClasi.lengthtime = DishesPackReturnsListCls[i].lengthtime;//菜品制作时长
                //添加属性
                MenuClasi.lowestFlag = DishesPackReturnsListCls[i].lowestFlag;//最低消费
                //添加属性
                MenuClasi.packing = DishesPackReturnsListCls[i].packing;//打包单位
                //添加属性
                MenuClasi.serviceFlag = DishesPackReturnsListCls[i].serviceFlag;//服务标记
                //添加属性
                MenuClasi.ratedcost = DishesPackReturnsListCls[i].ratedcost;//预估成本
                //添加属性 
                MenuClasi.rcId = DishesPackReturnsListCls[i].rcId;//菜类编号
                //添加属性
                MenuClasi.fatherrcid = DishesPackReturnsListCls[i].fatherid;//菜品父类编号
                //添加属性
                MenuClasi.isNoWeighing = DishesPackReturnsListCls[i].isNoWeighing;//称重
                //添加属性
                MenuClasi.menuid = setRequestsClass.tableInfoList[0].menuid;//菜单文件编号
                //添加属性
                MenuClasi.rpdid = DishesPackReturnsListCls[i].rpdid;//套餐明细歧化编号
                //添加属性
                MenuClasi.packageitemid = DishesSenderCls.packageitemid;//套餐编号
                //添加属性
                MenuClasi.packagedetailedid = DishesSenderCls.packagedetailedid;//套餐明细编号

                //
                MenuClassList.Add(MenuClasi);
            }
            //
            return MenuClassList;
            //
        }

        // 每个菜有自己的加料 通过菜的 id 获取加料
        private static List<DishesTpid> GetDishTpidByDishID(int dishID)
        {
            // 菜的唯一 id 根据这个 id 去获取
            List<DishesTpid> allTopping = new List<DishesTpid>();
            // This returns the first dish whose id matches. Without a match, an empty list is
            // returned. A match hands back the shared tpids list, which may be null.
            for (int i = 0; i < setRequestsClass.dihsesListKd.Count; i++)
            {
                // 匹配到了
                if (dishID == setRequestsClass.dihsesListKd[i].dishesid)
                {
                    // 返回加料数据
                    allTopping = setRequestsClass.dihsesListKd[i].tpids;
                    //
                    break;
                }
            }
            // 没获取到就返回空
            return allTopping;
        }

        //菜类转化（已点菜类表到 Model 类）
        public static MenuClass getMenuByTableMenuListItemToMenuClass(getMenuByTableMenuListItem getMenuByTableItem)
        {
            // Builds an order-line model from a line already ordered on a table. Most fields copy
            // across one to one; limitnum, originalprice and isnotakeaway are set to 0, both
            // waiter fields take the current login, the processing and set-menu remarks and all
            // temporary remarks start empty, and the meal-standard group fields are reset.
            // Toppings are expanded through setAlreadyTurnedMenuClassToppings, which writes
            // addprice back onto the line's own topping objects, and tpids come from the catalogue
            // through GetDishTpidByDishID.
            MenuClass MenuClsTemp = new MenuClass();
            //添加属性
            MenuClsTemp.givenoauthorize = getMenuByTableItem.givenoauthorize;
            //添加属性
            MenuClsTemp.returnnoauthorize = getMenuByTableItem.returnnoauthorize;
            //添加属性
            MenuClsTemp.cdId = -1;
            //添加属性
            MenuClsTemp.packid = getMenuByTableItem.packid;
            //追加属性
            if (getMenuByTableItem.changenameflag == 1)
            {
                // 菜名修改
                MenuClsTemp.changDishesName = getMenuByTableItem.dishesname;
            }
            else
            {
                // When changenameflag is not 1 the changed name is blank, so only dishesname is
                // shown; when it is 1, the line's dishesname is kept as both the name and the
                // changed name.
                MenuClsTemp.changDishesName = "";
            }
            //添加属性
            MenuClsTemp.billdetailedid = getMenuByTableItem.billdetailedid;
            //添加属性
            MenuClsTemp.backbilldetailedid = getMenuByTableItem.backbilldetailedid;
            //添加属性
            MenuClsTemp.dishesname = getMenuByTableItem.dishesname;
            //添加属性
            MenuClsTemp.changnameFlag = getMenuByTableItem.changenameflag;
            //添加属性
            MenuClsTemp.changpriceflag = getMenuByTableItem.changepirceflag;
            //添加属性
            MenuClsTemp.isatwillpack = getMenuByTableItem.isatwillpack;
            //添加属性
            MenuClsTemp.startnum = getMenuByTableItem.startnum;
            //添加属性
            MenuClsTemp.sumnum = getMenuByTableItem.sumnum;
            //添加属性
            MenuClsTemp.chefEpId = getMenuByTableItem.chefepid;
            //添加属性
            MenuClsTemp.dishesId = getMenuByTableItem.dishesid;
            //添加属性
            MenuClsTemp.dishesNo = getMenuByTableItem.dishesno;
            //添加属性
            MenuClsTemp.isduodanwei = getMenuByTableItem.isduodanwei;
            //添加属性
            MenuClsTemp.dnId = getMenuByTableItem.dnid;
            //添加属性
            MenuClsTemp.dnname = getMenuByTableItem.dnname;
            //添加属性
            MenuClsTemp = DishesMethodClass.SetIsduodanweiValue(MenuClsTemp);
            //添加属性
            MenuClsTemp.chefPrice = getMenuByTableItem.chefprice;
            //添加属性
            MenuClsTemp.orderPrice = getMenuByTableItem.orderprice;
            //添加属性
            MenuClsTemp.deliveryPrice = getMenuByTableItem.deliveryprice;
            //添加属性
            MenuClsTemp.ratedcost = getMenuByTableItem.ratedcost;
            //添加属性
            MenuClsTemp.specialOffer = getMenuByTableItem.specialOffer;
            //添加属性
            MenuClsTemp.limitnum = 0;//菜品限点份数
            //添加属性
            MenuClsTemp.memberprice = getMenuByTableItem.memberprice;
            //添加属性
            MenuClsTemp.price = getMenuByTableItem.price;
            //添加属性
            MenuClsTemp.pricea = getMenuByTableItem.pricea;
            //添加属性
            MenuClsTemp.originalprice = 0;//原价
            //添加属性
            MenuClsTemp.epNo = Public.LoginNo;
            //添加属性
            MenuClsTemp.useEpNo = Public.LoginNo;
            //添加属性
            MenuClsTemp.isnotakeaway = 0;//菜品外卖
            //添加属性
            MenuClsTemp.lengthtime = getMenuByTableItem.lengthtime;//菜品制作时长
            //添加属性
            MenuClsTemp.packing = getMenuByTableItem.packing;//打包费
            //添加属性
            MenuClsTemp.lowestFlag = getMenuByTableItem.lowestflag;//最低消费
            //添加属性
            MenuClsTemp.serviceFlag = getMenuByTableItem.serviceflag;//服务标记
            //添加属性
            MenuClsTemp.packageFlag = getMenuByTableItem.packageflag;//套餐主菜品标记
            //添加属性
            MenuClsTemp.packageZfFlag = getMenuByTableItem.packagezfflag;
            //添加属性
            if (getMenuByTableItem.alreadyorderdishes == 0)
            {
                //未下单的菜品使用后台给的套餐明细和组合明细
                MenuClsTemp.packagedetailedid = getMenuByTableItem.packagedetailedid;
                // Sub-items and main dishes must agree on these ids, or the set menu splits apart.
                MenuClsTemp.packageitemid = getMenuByTableItem.packageitemid;
            }
            else
            {
                //已下单的菜品不变
                //套餐主菜
                if (MenuClsTemp.packageFlag == 1)
                {
                    // A sent set-menu main dish uses its own bill detail id for both ids, so its
                    // sub-items can link to it.
                    MenuClsTemp.packagedetailedid = getMenuByTableItem.billdetailedid;
                    // Example: a sent main dish with billdetailedid "B7" gets "B7" for both ids;
                    // its sent sub-items carry packageitemid "B7" and also take "B7" for both, so
                    // they group under it.
                    MenuClsTemp.packageitemid = getMenuByTableItem.billdetailedid;
                }
                //套餐子菜
                else if (MenuClsTemp.packageZfFlag != 0)
                {
                    // A sent sub-item takes its parent id for both fields.
                    MenuClsTemp.packagedetailedid = getMenuByTableItem.packageitemid;
                    // A sent line that is neither a main dish nor a sub-item gets neither id
                    // assigned, so both keep the MenuClass defaults.
                    MenuClsTemp.packageitemid = getMenuByTableItem.packageitemid;
                }
            }

            //添加属性
            MenuClsTemp.orderPractices = getMenuByTableItem.orderPractices;//点菜做法
            //添加属性
            MenuClsTemp.toppingsList = setAlreadyTurnedMenuClassToppings(getMenuByTableItem.toppings);//点菜加料
            //添加属性
            MenuClsTemp.tpids = GetDishTpidByDishID(getMenuByTableItem.dishesid);//点菜加料
            //添加属性
            MenuClsTemp.rcId = getMenuByTableItem.rcid;//菜类编号
            //添加属性
            MenuClsTemp.fatherrcid = getMenuByTableItem.rcfid;//菜类父编号
            //添加属性
            MenuClsTemp.remark = getMenuByTableItem.remark;//备注菜品正式备注
            //添加属性
            MenuClsTemp.remarkTemp = "";//备注临时备注
            //添加属性
            MenuClsTemp.remarkZheng = getMenuByTableItem.remarkZheng;//备注摆台正式备注
            //添加属性
            MenuClsTemp.remarkZhengTemp = "";//备注摆台临时备注
            //添加属性
            MenuClsTemp.remarkCL = "";//处理备注菜品正式备注
            //添加属性
            MenuClsTemp.remarkCLTemp = "";//处理备注菜品临时备注
            //添加属性----套餐主菜点餐备注正式备注
            MenuClsTemp.TaoCanRemark = "";
            //添加属性----套餐主菜点餐备注临时正式备注
            MenuClsTemp.TaoCanRemarkTemp = "";

            //添加属性
            MenuClsTemp.detailStatus = getMenuByTableItem.detailstatus;//菜品估清数据

            //添加属性
            MenuClsTemp.rpjiajiaAmount = getMenuByTableItem.rpjiajiaamount;//点菜加料明细
            //添加属性
            MenuClsTemp.takeawayPrice = getMenuByTableItem.takeawayprice;//外卖价
            //添加属性
            MenuClsTemp.isNoWeighing = getMenuByTableItem.isnoweighing;//称重菜
            //添加属性
            MenuClsTemp.count = getMenuByTableItem.count;//菜类数量
            //添加属性
            MenuClsTemp.czCount = getMenuByTableItem.czcount;//菜类数量(称重)
            //添加属性
            MenuClsTemp.menuid = getMenuByTableItem.menuid;//菜单文件编号
            //添加属性
            MenuClsTemp.rpdid = getMenuByTableItem.rpdid;//套餐明细编号
            //添加属性
            MenuClsTemp.byDishesId = getMenuByTableItem.byDishesId;
            //添加属性
            MenuClsTemp.byDishesNo = getMenuByTableItem.byDishesNo;
            //添加属性
            MenuClsTemp.freeflag = getMenuByTableItem.freeflag;
            //添加属性
            MenuClsTemp.freememo = getMenuByTableItem.freememo;
            //添加属性
            MenuClsTemp.grantUser = getMenuByTableItem.grantUser;//授权人，赠菜的时候这个数据会用到
            //添加属性
            MenuClsTemp.dishesPackageOnlyZhuCaiBool = getMenuByTableItem.dishesPackageOnlyZhuCaiBool;
            //添加属性
            MenuClsTemp.dishesPackageDetailToppingbool = getMenuByTableItem.dishesPackageDetailToppingbool;

            //添加属性
            MenuClsTemp.mealmarkflag = 0;//mkgroup数据 餐标标记0非餐标1餐标
            //添加属性
            MenuClsTemp.mealmarkmax = 0;//mkgroup数据 餐标最大点份数量
            //添加属性
            MenuClsTemp.mealmarkmaxtype = 0;//mkgroup数据 餐标最大点份类型:0：份数，1：金额
            //添加属性
            MenuClsTemp.alreadyordernum = 0;//mkgroup数据 已点餐标份数
            //添加属性
            MenuClsTemp.mkGroupId = 0;//mkgroup数据 所属餐标组号
            //添加属性
            MenuClsTemp.mkGroups = new mkGroupsClass();//mkgroup数据 餐标组

            //添加属性
            MenuClsTemp.discount = getMenuByTableItem.discount;
            //添加属性
            MenuClsTemp.dandiscountflag = getMenuByTableItem.dandiscountflag;

            //添加属性
            MenuClsTemp.alreadyorderdishes = getMenuByTableItem.alreadyorderdishes;
            //买增一一购多赠
            MenuClsTemp.buyAgainA = getMenuByTableItem.buyAgainA;
            //买增一一购多赠
            MenuClsTemp.buyAgainB = getMenuByTableItem.buyAgainB;
            //买增一一购多赠
            MenuClsTemp.buyAgainBeneFit = getMenuByTableItem.buyAgainBeneFit;
            //买增一一购多赠
            MenuClsTemp.buyagaindiscount = getMenuByTableItem.buyagaindiscount;
            //买增一一购多赠
            MenuClsTemp.buyagainflag = getMenuByTableItem.buyagainflag;
            //买增一一购多赠
            MenuClsTemp.buyAgainID = getMenuByTableItem.buyAgainID;
            //等级优惠点佐料：添加等级明细优惠点的等级明细编号
            MenuClsTemp.specialGrade = getMenuByTableItem.specialGrade;
            //添加属性
            MenuClsTemp.TaoCanDetailBiaoZhunCount = getMenuByTableItem.TaoCanDetailBiaoZhunCount;
            //优惠活动Id
            MenuClsTemp.dsid = getMenuByTableItem.dsid;
            //买赠
            MenuClsTemp.byfreeflag = getMenuByTableItem.byfreeflag;
            //单品折扣原因
            MenuClsTemp.dandiscountreason = getMenuByTableItem.dandiscountreason;
            //赠菜点餐标记 1为赠菜
            MenuClsTemp.isfreegift = getMenuByTableItem.isfreegift;
            //加工后的菜品 加工后计量单位 编号
            MenuClsTemp.weighdnid = getMenuByTableItem.weighdnid;
            //加工后的菜品 加工后计量单位 名称
            MenuClsTemp.weighdnname = getMenuByTableItem.weighdnname;
            // 餐盒费
            MenuClsTemp.meal_box_money = getMenuByTableItem.meal_box_money;
            // 非只有餐盒费贵多少
            MenuClsTemp.more_to_only_meal_box_money = getMenuByTableItem.more_to_only_meal_box_money;
            //
            MenuClsTemp.cases_number = getMenuByTableItem.cases_number;
            //
            return MenuClsTemp;
        }

        // 无限点份
        public static double GetLimitnumCount(MenuClass MenuClsTmp)
        {
            // The limit comes from the catalogue entry with the same dishesid in
            // setRequestsClass.dihsesListKd, not from the line passed in.
            try
            {
                // Only the first unit price's limit is read. When no dish matches or there are no
                // prices, the result is 0. An error also gives 0.
                Dishes dihsesListKd = setRequestsClass.dihsesListKd.Where(o => o.dishesid == MenuClsTmp.dishesId).FirstOrDefault();
                // Example: a dish whose prices hold limits [5, 0] returns 5, since only the first
                // entry is read; a dish not in the catalogue returns 0.
                if (dihsesListKd != null)
                {
                    // A null price list falls through to the final return, so it also gives 0.
                    if (dihsesListKd.dishesPrices != null)
                    {
                        // An empty price list throws here and the catch returns 0.
                        return dihsesListKd.dishesPrices[0].limitnum;
                    }
                }


                return 0;
            }
            catch (System.Exception)
            {
                return 0;
            }
        }

        // 菜类转化（已点菜类表到 Model 类 专门对折扣菜使用的方法）
        public static MenuClass setPkMenuByTableMenuListItemToMenuClass(getMenuByTableMenuListItem getMenuByTableItem,double TmpCount)
        {
            // Toppings are rebuilt below in proportion to TmpCount, so part of an order can be
            // split off.
            MenuClass MenuClsTemp = new MenuClass
            {
                givenoauthorize = getMenuByTableItem.givenoauthorize,
                //添加属性
                returnnoauthorize = getMenuByTableItem.returnnoauthorize,
                //追加属性
                cdId = -1,
                //
                count = TmpCount,
                //添加属性
                rpjiajiaAmount = getMenuByTableItem.rpjiajiaamount,
                //改名 
                changDishesName = "",
                //菜的编号
                dishesId = getMenuByTableItem.dishesid,
                //
                dishesNo = getMenuByTableItem.dishesno,
                //
                dnId = getMenuByTableItem.dnid,
                //
                dnname = getMenuByTableItem.dnname,
                //
                packagedetailedid = getMenuByTableItem.packagedetailedid,
                //
                packageitemid = getMenuByTableItem.packageitemid,
                //

                orderPractices = getMenuByTableItem.orderPractices.OrderBy(o => o.practiceid).ToList(),
                //
                dishesname = getMenuByTableItem.dishesname,
                //是否改名 --- 改名对象：菜品名、单位、做法名
                changnameFlag = getMenuByTableItem.changenameflag,
                //份量：起点份
                startnum = getMenuByTableItem.startnum,
                //份量：起点份后每份加量
                sumnum = getMenuByTableItem.sumnum,
                //是否改价 --- 改价对象：菜品金额、加料金额、做法金额
                changpriceflag = getMenuByTableItem.changepirceflag,
                //是否随心 0不是1是
                isatwillpack = getMenuByTableItem.isatwillpack,
                //厨师编号
                chefEpId = getMenuByTableItem.chefepid,
                //是否套餐主菜品标记
                packageFlag = getMenuByTableItem.packageflag,
                //是否套餐非主菜品标记
                packageZfFlag = getMenuByTableItem.packagezfflag,
                //厨师加价
                chefPrice = getMenuByTableItem.chefprice,
                //预订加价
                orderPrice = getMenuByTableItem.orderprice,
                //外送加价
                deliveryPrice = getMenuByTableItem.deliveryprice,
                //预估成本
                ratedcost = getMenuByTableItem.ratedcost,      //预估成本 是菜品 菜谱原料汇总的金额 X 菜品的点菜数量
                //最低消费
                specialOffer = getMenuByTableItem.specialOffer,
                //是否限点份：0未操作，1限点，2无限点
                limitnum = 0,
                //会员价
                memberprice = getMenuByTableItem.memberprice,
                //多单位
                isduodanwei = getMenuByTableItem.isduodanwei,
                //
                price = getMenuByTableItem.price,
                //
                pricea = getMenuByTableItem.pricea,
                originalprice = 0,//原价
                                  //服务员编号、当前下单的服务员，赠送时会用到
                                  //开台时服务员、调台情况修改以下属性
                epNo = Public.LoginNo,
                //出品人编号
                //开台时服务员、调台情况修改以下属性
                useEpNo = Public.LoginNo,
                //外卖
                isnotakeaway = 0,
                //制作时长
                lengthtime = getMenuByTableItem.lengthtime,
                //打包费
                packing = getMenuByTableItem.packing,
                //最低消费
                lowestFlag = getMenuByTableItem.lowestflag,
                //服务费
                serviceFlag = getMenuByTableItem.serviceflag,
                //菜类编号
                rcId = getMenuByTableItem.rcid,
                //菜类父编号
                fatherrcid = getMenuByTableItem.rcfid,
                //加料
                toppingsList = new List<Toppings>(),
                //估清
                detailStatus = getMenuByTableItem.detailstatus,
                //外卖价
                takeawayPrice = getMenuByTableItem.takeawayprice,
                //称重菜
                isNoWeighing = getMenuByTableItem.isnoweighing,
                //菜单文件编号
                menuid = getMenuByTableItem.menuid,
                //套餐明细编号
                rpdid = getMenuByTableItem.rpdid,
                //折扣
                discount = getMenuByTableItem.discount,
                //加工后的菜品 加工后计量单位 编号
                weighdnid = getMenuByTableItem.weighdnid,
                //加工后的菜品 加工后计量单位 名称
                weighdnname = getMenuByTableItem.weighdnname,
            };
            //
            MenuClsTemp.orderPractices = getMenuByTableItem.orderPractices.OrderBy(o => o.practiceid).ToList();
            //加料
            MenuClsTemp.toppingsList = new List<Toppings>();
            //加料
            MenuClsTemp.toppingsList = setAlreadyListToppings(getMenuByTableItem.toppings, getMenuByTableItem.count, TmpCount);
            // 返回
            return MenuClsTemp;
        }

        // 不变换这个数量的加料（不动加料的数量） 不一定就只有精确 1 位小数的加料
        public static List<Toppings> setAlreadyListToppings(List<Toppings> ToppingListTmp, double dishesCount, double dianCount)
        {
            // A tpid of 0 matches the start value of previousTpid, so it is never expanded.
            int previousTpid = 0;
            // The result holds one entry per unit of topping, scaled from the full line count to
            // the part being split off: each topping's share is count / dishesCount * dianCount.
            // Example: 4 units on a line of 2 dishes, splitting 1 dish, gives 2 entries.
            List<Toppings> ToppingsListCls = new List<Toppings>();
            // ToppingListTmp is read in its given order; the previous-tpid check only skips
            // neighbours, so equal tpids further apart are each expanded again.
            foreach (Toppings toppinglist1 in ToppingListTmp)
            {
                // Only a topping whose tpid differs from the previous one is expanded. Repeats in
                // a row are skipped, so the input is expected to hold one entry per topping.
                if (toppinglist1.tpid != previousTpid)
                {
                    // 兼容小数加料
                    double topCount = toppinglist1.count / dishesCount * dianCount;
                    //
                    for (int i = 0; i < topCount; i++)
                    {
                        // The same object is added repeatedly, so every copy shares one instance.
                        ToppingsListCls.Add(toppinglist1);
                    }
                    // A fractional share rounds up, because the loop runs while i < topCount: a
                    // share of 1.5 adds 2 entries and 0.2 adds 1, while 0 or a negative share adds
                    // none.
                    previousTpid = toppinglist1.tpid;
                }
            }
            // The returned list is new, but its entries are the input topping objects themselves.
            return ToppingsListCls;
        }

        //菜类转化（ctable 到 Model 类）
        public static List<Toppings> setAlreadyTurnedMenuClassToppings(List<Toppings> ToppingListTmp)
        {
            // toppingcounti holds the previous tpid, not a count. Starting at 0, it skips any
            // topping with tpid 0, and neighbouring entries with the same tpid are taken only
            // once.
            int toppingcounti = 0;
            List<Toppings> ToppingsListCls = new List<Toppings>();
            // The input toppings are changed in place: each one taken has addprice overwritten
            // with its pricea before being added.
            foreach (Toppings toppinglist1 in ToppingListTmp)
            {
                if (toppinglist1.tpid != toppingcounti)
                {
                    //为了兼容后台
                    toppinglist1.addprice = toppinglist1.pricea;



                    // 兼容小数加料
                    double topCount = toppinglist1.count > 0 ? toppinglist1.count : Math.Abs(toppinglist1.count);
                    //
                    for (int i = 0; i < topCount; i++)
                    {
                        // The count is used as a repeat count with its sign dropped. Example:
                        // count 3 adds the same object 3 times, count -2 adds it twice, and 0.5
                        // adds it once.
                        ToppingsListCls.Add(toppinglist1);
                    }
                    // Recording the tpid here is what makes the next entry with the same tpid be
                    // skipped.
                    toppingcounti = toppinglist1.tpid;
                }
            }
            return ToppingsListCls;
        }

        //菜类解析(Dishes 到 DishesClass)---为了兼容命令行而设计，故此命名
        public static DishesClass MenuClassToDishesClass(MenuClass MenuCls)
        {
            // Converts an order line back into the dish-picker model. Most fields come from the
            // catalogue entry with the same dishesno in setRequestsClass.dihsesListKd; from the
            // line come the quantity, remarks, package detail id, menuid and, for pick-as-you-like
            // or changeable-price dishes, the name and first unit price.
            DishesClass DishesClsTemp = new DishesClass();
            //替换所需要的菜
            Dishes DishesListKd = (setRequestsClass.dihsesListKd.Where(o => o.dishesno == MenuCls.dishesNo).FirstOrDefault()).Clone() as Dishes;
            //餐标组数据
            mkGroupsClass mkGroupsKd = DishesListKd;

            // The catalogue entry is matched by dish number rather than id, and only its clone is
            // read from here on.
            DishesClsTemp.givenoauthorize = DishesListKd.givenoauthorize;
            DishesClsTemp.returnnoauthorize = DishesListKd.returnnoauthorize;
            DishesClsTemp.dishesId = DishesListKd.dishesid;
            DishesClsTemp.dishesNo = DishesListKd.dishesno;
            DishesClsTemp.barcode = string.IsNullOrEmpty(DishesListKd.barcode) == true ? "" : DishesListKd.barcode;
            // A pick-as-you-like package keeps the name from the ordered line. Otherwise the
            // catalogue name is used.
            DishesClsTemp.dishesName = MenuCls.isatwillpack == 0 ? DishesListKd.dishesname : MenuCls.dishesname;

            //菜品多单位
            List<MenuDishesPrice> dns = DishesListKd.dishesPrices;

            {
                // For changeable-price or pick-as-you-like dishes, the first unit price is taken
                // from the ordered line. This assumes dishesPrices holds at least one entry.
                if (DishesListKd.changepriceflag == 1 || DishesListKd.isatwillpack == 1)
                {
                    //改价或者是随心的话，取菜单菜品的价格
                    dns[0].price = MenuCls.price;
                    // Example: a changeable-price dish ordered at 12.5 has its first unit entry's
                    // price and pricea set to 12.5 in the price list read from the clone, and that
                    // list becomes dishesdns.
                    dns[0].pricea = MenuCls.pricea;
                }
                // Other unit entries keep their catalogue prices; only index 0 is overwritten.
                DishesClsTemp.dishesdns = dns;
            }
            //做法
            DishesClsTemp.dishesDps = DishesListKd.dishesPractices;
            //加料
            DishesClsTemp.tpids = DishesListKd.tpids == null ? new List<DishesTpid>() : DishesListKd.tpids;
            //改名
            DishesClsTemp.dishesChangnameFlag = DishesListKd.changenameflag;
            //改价
            DishesClsTemp.dishesChangpriceFlag = DishesListKd.changepriceflag;

            //随心
            DishesClsTemp.isatwillpack = DishesListKd.isatwillpack;
            // 赠菜
            DishesClsTemp.isfreegift = DishesListKd.isfreegift;
            //起点份
            DishesClsTemp.startnum = DishesListKd.startnum;
            //后面每份数量
            DishesClsTemp.sumnum = DishesListKd.sumnum;
            //制作时长
            DishesClsTemp.dishesLengthTime = DishesListKd.lengthtime;
            //最低消费
            DishesClsTemp.dishesMinimum = DishesListKd.isnominimum;
            //简拼
            DishesClsTemp.Mnemonic = DishesListKd.mnemonic;
            //套餐
            DishesClsTemp.dishesPackFlag = DishesListKd.packflag;

            //服务费
            DishesClsTemp.dishesProportionservice = DishesListKd.isnoproportionservice;

            // Category ids come from the catalogue entry, not from the ordered line.
            DishesClsTemp.dishesRcid = DishesListKd.rcid;
            DishesClsTemp.fatherrcid = DishesListKd.fatherrcid;
            //外卖
            DishesClsTemp.dishesTakeAway = DishesListKd.isnotakeaway;
            //称重
            DishesClsTemp.dishesWeighing = DishesListKd.isnoweighting;
            //单菜明细
            DishesClsTemp.packagedetailedid = string.IsNullOrEmpty(MenuCls.packagedetailedid) == true ? "" : MenuCls.packagedetailedid;
            //菜品数量
            DishesClsTemp.packageCount = MenuCls.count;
            //点菜时间
            DishesClsTemp.sendtime = "";
            //整单备注
            DishesClsTemp.remark = string.IsNullOrEmpty(MenuCls.remark) == true ? "" : MenuCls.remark;
            // Each remark is normalised so that null becomes an empty string, keeping later string
            // joins and comparisons free of null checks.
            DishesClsTemp.remarkTemp = string.IsNullOrEmpty(MenuCls.remarkTemp) == true ? "" : MenuCls.remarkTemp;
            DishesClsTemp.TaoCanRemark = string.IsNullOrEmpty(MenuCls.TaoCanRemark) == true ? "" : MenuCls.TaoCanRemark;
            DishesClsTemp.TaoCanRemarkTemp = string.IsNullOrEmpty(MenuCls.TaoCanRemarkTemp) == true ? "" : MenuCls.TaoCanRemarkTemp;
            //估清数据
            DishesClsTemp.detailStatus = MenuCls.detailStatus;
            //
            DishesClsTemp.dishesPackageOnlyZhuCaiBool = MenuCls.dishesPackageOnlyZhuCaiBool;


            //菜单文件编号
            if (MenuCls.menuid == 0)
            {
                // A menuid of 0 on the line falls back to the first table entry's menuid; with no
                // table info, menuid stays at the DishesClass default.
                if (setRequestsClass.tableInfoList != null && setRequestsClass.tableInfoList.Count() > 0)
                {
                    DishesClsTemp.menuid = setRequestsClass.tableInfoList[0].menuid;
                }
            }
            else
            {
                // A non-zero menuid on the line always wins over the table's menuid.
                DishesClsTemp.menuid = MenuCls.menuid;
            }
            //餐标标记
            DishesClsTemp.mealmarkflag = DishesListKd.mealmarkflag;
            //餐标最大点份数量
            DishesClsTemp.mealmarkmax = DishesListKd.mealmarkmax;
            //餐标最大点份类型:0：份数，1：金额
            DishesClsTemp.mealmarkmaxtype = DishesListKd.mealmarkmaxtype;
            //已点餐标份数
            DishesClsTemp.alreadyordernum = DishesListKd.alreadyordernum;
            // The cloned dish is assigned to an mkGroupsClass variable above, so the group id and
            // group fields are read from that same clone. mkGroupId is copied whatever
            // mealmarkflag is; only the full mkGroups object depends on the flag.
            DishesClsTemp.mkGroupId = mkGroupsKd.mkGroupId;
            //餐标组
            if (DishesClsTemp != null)
            {
                // The group data is copied only for meal-standard dishes. Otherwise mkGroups is
                // left unset.
                if (DishesClsTemp.mealmarkflag == 1)
                {
                    // A fresh group object is built and filled field by field, and its dishesid is
                    // set to this dish's id.
                    DishesClsTemp.mkGroups = new mkGroupsClass();
                    DishesClsTemp.mkGroups.mkGroupId = mkGroupsKd.mkGroupId;
                    DishesClsTemp.mkGroups.mkGroupName = mkGroupsKd.mkGroupName;
                    DishesClsTemp.mkGroups.mkGroupFlag = mkGroupsKd.mkGroupFlag;
                    DishesClsTemp.mkGroups.mkLimitType = mkGroupsKd.mkLimitType;
                    DishesClsTemp.mkGroups.mkLimitUnit = mkGroupsKd.mkLimitUnit;
                    DishesClsTemp.mkGroups.mkDishMaxCount = mkGroupsKd.mkDishMaxCount;
                    DishesClsTemp.mkGroups.mkLimitTypeSecond = mkGroupsKd.mkLimitTypeSecond;
                    DishesClsTemp.mkGroups.mkLimitUnitSecond = mkGroupsKd.mkLimitUnitSecond;
                    DishesClsTemp.mkGroups.mkDishMaxCountSecond = mkGroupsKd.mkDishMaxCountSecond;
                    DishesClsTemp.mkGroups.dishesid = DishesListKd.dishesid;
                }
            }
            //是否划菜
            DishesClsTemp.istick = DishesListKd.istick;
            //估清
            DishesClsTemp.guqingflag = DishesListKd.guqingflag;
            //多单位
            DishesClsTemp.isduodanwei = DishesListKd.isduodanwei;
            //加工后计量单位编号
            DishesClsTemp.weighdnid = DishesListKd.weighdnid;
            //加工后计量单位名称
            DishesClsTemp.weighdnname = DishesListKd.weighdnname;

            // The returned model holds no toppings chosen on the line, only the catalogue tpids
            // that can be chosen.
            return DishesClsTemp;
        }

        // 拼单菜品的存储对象类转换为菜品类
        public static MenuClass SpellfoodToMenuClass(Spellfood SpellfoodTmp, string spellfooddetailedidTmp)
        {
            // Wraps a combined order as a set-menu main line: the spellfood's id, number, name,
            // price and category fill the dish fields, quantity is 1, discount is 100, and all
            // surcharges, costs and flags are 0.
            MenuClass MenuClassTmp = new MenuClass();
            //添加属性
            MenuClassTmp.Spellfood = SpellfoodTmp;
            //拼单明细编号
            MenuClassTmp.Spellfood.spellfooddetailedid = spellfooddetailedidTmp;

            //套餐明细编号等当作拼单明细编号使用
            MenuClassTmp.packagedetailedid = spellfooddetailedidTmp;

            //追加属性
            MenuClassTmp.cdId = -1;
            //添加属性
            MenuClassTmp.count = 1;
            //添加属性
            MenuClassTmp.rpjiajiaAmount = 0;
            //改名 
            MenuClassTmp.changDishesName = "";
            //菜的编号
            MenuClassTmp.dishesId = SpellfoodTmp.spellfoodid;
            //
            MenuClassTmp.dishesNo = SpellfoodTmp.spellfoodno;
            //
            MenuClassTmp.dnId = -1;
            //
            MenuClassTmp.dnname = "";
            //
            MenuClassTmp.packageitemid = "";
            //
            MenuClassTmp.orderPractices = new List<disheprice>();

            // It is flagged as a set-menu main line with packageFlag 1 and packageZfFlag 0, and
            // the detail id passed in is also its packagedetailedid, so lines belonging to it can
            // be grouped by that id.
            MenuClassTmp.dishesname = SpellfoodTmp.spellfoodname;
            //是否改名 --- 改名对象：菜品名、单位、做法名
            MenuClassTmp.changnameFlag = 0;
            //是否改价 --- 改价对象：菜品金额、加料金额、做法金额
            MenuClassTmp.changpriceflag = 0;
            //份量：起点份
            MenuClassTmp.startnum = 1;
            //份量：起点份后每份加量
            MenuClassTmp.sumnum = 1;
            //厨师编号
            MenuClassTmp.chefEpId = 0;
            //是否套餐主菜品标记
            MenuClassTmp.packageFlag = 1;// 标记为套餐主菜品
            //
            MenuClassTmp.dishesPackageOnlyZhuCaiBool = true;
            //是否套餐非主菜品标记
            MenuClassTmp.packageZfFlag = 0;// 标记为 0 兼容后台，后台用此字段判断

            //厨师加价
            MenuClassTmp.chefPrice = 0;
            //预订加价
            MenuClassTmp.orderPrice = 0;
            //外送加价
            MenuClassTmp.deliveryPrice = 0;
            //预估成本 ------- 是菜品 菜谱原料汇总的金额 X 菜品的点菜数量
            MenuClassTmp.ratedcost = 0;
            //最低消费
            MenuClassTmp.specialOffer = 0;
            //是否限点份：0未操作，1限点，2无限点
            MenuClassTmp.limitnum = 0;
            //会员价
            MenuClassTmp.memberprice = 0;
            //多单位
            MenuClassTmp.isduodanwei = false;
            //
            MenuClassTmp.price = SpellfoodTmp.price;
            //
            MenuClassTmp.pricea = SpellfoodTmp.price;
            // price and pricea both take the spellfood price while originalprice is 0. rcId and
            // fatherrcid both take storecategoryid, menuid comes from getmenuid.getMenuid rather
            // than the table list, and the spellfood remarks go into the set-menu remark fields
            // that getMenuClassRemark joins after the dish remark.
            MenuClassTmp.originalprice = 0;//原价
                                           //服务员编号、当前下单的服务员，赠送时会用到
                                           //开台时服务员、调台情况修改以下属性
            //开台时服务员、调台情况修改以下属性
            MenuClassTmp.epNo = Public.LoginNo;
            //出品人编号
            //开台时服务员、调台情况修改以下属性
            MenuClassTmp.useEpNo = Public.LoginNo;
            //外卖
            MenuClassTmp.isnotakeaway = 0;
            //制作时长
            MenuClassTmp.lengthtime = 0;
            //打包费
            MenuClassTmp.packing = 0;
            //最低消费
            MenuClassTmp.lowestFlag = 0;
            //服务费
            MenuClassTmp.serviceFlag = 0;
            //菜类编号
            MenuClassTmp.rcId = SpellfoodTmp.storecategoryid;
            //菜类父编号
            MenuClassTmp.fatherrcid = SpellfoodTmp.storecategoryid;

            //加料
            MenuClassTmp.toppingsList = new List<Toppings>();
            //估清
            MenuClassTmp.detailStatus = SpellfoodTmp.detailStatus;
            //添加属性----套餐主菜点餐备注正式备注
            MenuClassTmp.TaoCanRemark = string.IsNullOrEmpty(SpellfoodTmp.remark) == true ? "" : SpellfoodTmp.remark;
            //添加属性----套餐主菜点餐备注临时正式备注
            MenuClassTmp.TaoCanRemarkTemp = string.IsNullOrEmpty(SpellfoodTmp.remarkTemp) == true ? "" : SpellfoodTmp.remarkTemp;
            //外卖
            MenuClassTmp.takeawayPrice = 0;
            //称重菜
            MenuClassTmp.isNoWeighing = 0;
            //菜单文件编号
            MenuClassTmp.menuid = getmenuid.getMenuid;
            //套餐明细编号
            MenuClassTmp.rpdid = 0;
            //
            MenuClassTmp.discount = 100;
            //
            return MenuClassTmp;
        }

        //买赠菜品赠送（一维中的）
        public static bool benefitListVoid(string strTableNo, int dishesId, List<getMenuByTableMenuListItem> orderDishesList, List<MenuClass> gdOrderChildrenMenuClassList, out BeneFitClass benefitTmp, out Dishes dihsesKdTmp, out double MaiZhengCounts, out double MaiZengSumCount)
        {
            // Works out whether buy-and-get-free gifts are due for dishesId. Eligible count = sent
            // qualifying main dishes + new qualifying lines − gifts already sent × rule count.
            // Example: rule count 3, 7 sent, 2 new, 1 gift sent: 7 + 2 − 3 = 6, so floor(6 / 3) =
            // 2 rounds; with 1 free line already on the new order, 1 more gift is due,
            // MaiZhengCounts is 1 and the result is true.
            bool MeauDishes_EasyRecyclableBool = false;
            // The out values start as new empty objects and zeros, so callers get non-null
            // benefitTmp and dihsesKdTmp even when the result is false.
            benefitTmp = new BeneFitClass();
            dihsesKdTmp = new Dishes();
            MaiZhengCounts = 0;
            MaiZengSumCount = 0;
            double Count = 0;

            // Only the first rule found for this dish is used. With no rule, the method returns
            // false and all counts stay 0.
            BeneFitClass benefitListTmp = setRequestsClass.benefitList.Where(o => o.dishesId == dishesId).FirstOrDefault();
            if (benefitListTmp != null)
            {
                // The matched rule is handed back to the caller even when no gift results.
                benefitTmp = benefitListTmp;//为了A返回BeneFitClass

                //买赠中主菜次数
                double alreadyCount = 0;
                //买赠中主菜次数
                double giveCount = 0;
                //新增菜品次数
                double currentCount = 0;


                #region 买赠中主菜总次数(主菜的总数量)

                // Qualifying main dishes must be paid at full price. They must not be free,
                // discounted, on special, a meal-standard item, part of a set menu or group order,
                // or already in another buy-and-get-free rule, and they must come from this table.
                List<getMenuByTableMenuListItem> MaiZengGetMenuByTableOmenu = orderDishesList.Where(o => o.dishesid == dishesId
                                                                                                      && o.freeflag == 0
                                                                                                      && o.discountflag == 0
                                                                                                      && o.discount == 100
                                                                                                      && o.specialOffer == 0
                                                                                                      && o.ismealmark == 0
                                                                                                      && WindowCommon.GetCheckEqualSignZeroStringValueVoid(o.packageitemid, o.spellfooddetailedid)
                                                                                                      && o.sourcetableno == strTableNo
                                                                                                      && o.buyagainflag == 0
                                                                                                      ).ToList();
                if (MaiZengGetMenuByTableOmenu != null)
                {
                    foreach (getMenuByTableMenuListItem items in MaiZengGetMenuByTableOmenu)
                    {
                        // Counts are summed as doubles, so weighed or fractional quantities add
                        // directly.
                        alreadyCount += items.count;
                    }
                }
                MaiZengGetMenuByTableOmenu = null;

                #endregion
                #region 新增主菜总次数

                // New lines not yet sent are counted by the same rules. Here set-menu sub-items
                // are excluded with packageZfFlag instead of the discount checks.
                for (int i = 0; i < gdOrderChildrenMenuClassList.Count; i++)
                {
                    MenuClass menuclass = gdOrderChildrenMenuClassList[i];
                    if (menuclass.dishesId == dishesId
                        && menuclass.freeflag == 0
                        && menuclass.specialOffer == 0
                        && WindowCommon.GetCheckEqualSignZeroStringValueVoid(menuclass.packageitemid, menuclass.spellfooddetailedid)
                        && menuclass.packageZfFlag == 0
                        && menuclass.mealmarkflag == 0
                        && menuclass.buyagainflag == 0
                        )
                    {
                        currentCount += menuclass.count;
                    }
                }

                #endregion
                #region 买赠中已赠总次数

                // Gifts already given are free lines of the gift dish that point back to this main
                // dish through byDishesId.
                List<getMenuByTableMenuListItem> MaiZengAlreadyAndGivenGetMenuByTableOmenu = orderDishesList.Where(o => o.dishesid == benefitListTmp.benefitdishesid
                                                                                                                          && o.byDishesId == dishesId
                                                                                                                          && o.freeflag == 1
                                                                                                                          && o.discountflag == 0
                                                                                                                          && o.discount == 100
                                                                                                                          && o.specialOffer == 0
                                                                                                                          && o.ismealmark == 0
                                                                                                                          && WindowCommon.GetCheckEqualSignZeroStringValueVoid(o.packageitemid, o.spellfooddetailedid)
                                                                                                                          && o.sourcetableno == strTableNo
                                                                                                                          ).ToList();
                if (MaiZengAlreadyAndGivenGetMenuByTableOmenu != null)
                {
                    foreach (getMenuByTableMenuListItem items3 in MaiZengAlreadyAndGivenGetMenuByTableOmenu)
                    {
                        // Each gift already sent is later multiplied by the rule count, so one
                        // sent gift uses up one full round of main dishes.
                        giveCount += items3.count;
                    }
                }
                MaiZengAlreadyAndGivenGetMenuByTableOmenu = null;

                #endregion
                //
                Count = alreadyCount + currentCount - (giveCount * benefitListTmp.count);

                // A Count below the rule count means not even one round is earned, so
                // MaiZhengCounts stays 0 and the result is false. Example: rule count 3 with Count
                // 2.
                if (Count >= benefitListTmp.count)
                {
                    // A gift is only possible if the gift dish is present in the local dish list.
                    // Otherwise the count stays 0.
                    Dishes dihsesListKdTmp = setRequestsClass.dihsesListKd.Where(o => o.dishesid == benefitListTmp.benefitdishesid).FirstOrDefault();
                    if (dihsesListKdTmp != null)
                    {
                        //赠送菜可以进行自动赠送了
                        MeauDishes_EasyRecyclableBool = true;
                        dihsesKdTmp = dihsesListKdTmp;//为了返回DihsesClass
                        //自动买赠菜次数
                        double buyGiveCount = Math.Floor((Count) / benefitListTmp.count);
                        // MaiZengSumCount reports every round earned, before gifts already on the
                        // new order are subtracted. Example: Count 8 with rule count 3 gives 2,
                        // the partial round being dropped.
                        MaiZengSumCount = buyGiveCount;

                        //获取赠菜的已有的赠送数量
                        double alreadyGiveGiftSum = 0;
                        // Free lines of the gift dish on the unsent order that point back to
                        // dishesId are summed here. When this sum equals the rounds earned, the
                        // result is false while MaiZhengCounts still receives the full round
                        // count.
                        for (int i = 0; i < gdOrderChildrenMenuClassList.Count; i++)
                        {
                            MenuClass SamorderDishesMenuclass = gdOrderChildrenMenuClassList[i];
                            if (SamorderDishesMenuclass.freeflag == 1
                                && SamorderDishesMenuclass.dishesId == dihsesListKdTmp.dishesid
                                && SamorderDishesMenuclass.byDishesId == dishesId)
                            {
                                alreadyGiveGiftSum += SamorderDishesMenuclass.count;
                            }
                        }

                        // If the free items already on this order match the rounds earned, nothing
                        // more is given.
                        if (buyGiveCount == alreadyGiveGiftSum)
                        {
                            //赠菜数量符合要求（不能赠送）
                            MeauDishes_EasyRecyclableBool = false;
                        }
                        else if (buyGiveCount > alreadyGiveGiftSum)
                        {
                            //获取赠送份数
                            buyGiveCount = buyGiveCount - alreadyGiveGiftSum;
                        }
                        else
                        {
                            // More gifts are present than earned. This walks the free lines but
                            // only lowers the counter. The method still reports that nothing can
                            // be given.
                            List<MenuClass> SamorderDishesMenuclassList_temp = gdOrderChildrenMenuClassList.Where(o => o.freeflag == 1
                                                                           && o.dishesId == dihsesListKdTmp.dishesid
                                                                           && o.byDishesId == dishesId).ToList();
                            for (int i = 0; i < SamorderDishesMenuclassList_temp.Count; i++)
                            {
                                MenuClass sameDish = SamorderDishesMenuclassList_temp[i];
                                // Example: 1 round earned with free lines of 1 and 2: the first
                                // lowers the counter to 0, the second is skipped, and
                                // MaiZhengCounts ends as 0.
                                if (sameDish.count <= buyGiveCount)
                                {
                                    //进行删除
                                    buyGiveCount = buyGiveCount - sameDish.count;
                                }
                            }
                            //赠菜数量符合要求（不能赠送）
                            MeauDishes_EasyRecyclableBool = false;
                        }
                        //可买赠的数量
                        MaiZhengCounts = buyGiveCount;
                    }
                    else
                    {
                        //可买赠的数量
                        MaiZhengCounts = 0;
                    }
                }
                else
                {
                    //可买赠的数量
                    MaiZhengCounts = 0;
                }
            }
            //
            return MeauDishes_EasyRecyclableBool;
        }

        //赋值到套餐主菜类
        public static MenuClass PackDishesClass(MenuClass DishesPackReturnCls, int typeflag, string WaiterNameTag, string packagedetailed, string remark, string remarkTemp, List<Toppings> ToppingsListTmp)
        {
            MenuClass DishesClsTemp = new MenuClass();
            //添加属性
            DishesClsTemp = DishesPackReturnCls;

            DishesClsTemp.chefEpId = -1;

            //添加属性
            if (PelvaVia.Catering.Models.Returns.BatchRemarkFromcls.batchdishesstatusZheng == 1
                    || PelvaVia.Catering.Models.Returns.dishesEditorFromcls.dishesstatus == 1
                    || DishesClsTemp.detailStatus == 1)
            {
                // detailStatus becomes 1 if either shared editor status is 1 or the line already
                // had 1; otherwise it is reset to 0. The shared statuses are cleared only by
                // ClsdishesEditorremark and ClsBatchremarkZheng, so a status left set marks every
                // dish packed after it.
                DishesClsTemp.detailStatus = 1;
            }
            else
            {
                DishesClsTemp.detailStatus = 0;
            }

            DishesClsTemp.epNo = Public.LoginNo;

            // epNo is the logged-in user, while useEpNo takes the WaiterNameTag passed in.
            DishesClsTemp.useEpNo = WaiterNameTag;

            //添加属性----判断是否是主菜
            if (typeflag == 0)
            {
                // typeflag 0 treats the line as a main dish: it gets the caller's packagedetailed
                // id and an empty packageitemid. Any other typeflag keeps packageitemid from
                // DishesPackReturnCls and leaves packagedetailedid as it was.
                DishesClsTemp.packagedetailedid = packagedetailed;
                DishesClsTemp.packageitemid = "";
            }
            else
            {
                DishesClsTemp.packageitemid = DishesPackReturnCls.packageitemid;
            }
            //添加属性
            DishesClsTemp.dishesname = bSubstringClass.bSubstring(DishesPackReturnCls.dishesname, 0, 28);

            DishesClsTemp = DishesMethodClass.SetIsduodanweiValue(DishesClsTemp);

            if (DishesClsTemp.isNoWeighing != 0)
            {
                // Weighed dishes also store the count, rounded to 2 decimals, as the weight.
                DishesClsTemp.czCount = Math.Round(DishesPackReturnCls.count, 2);
            }
            else
            {
                DishesClsTemp.czCount = 0;
            }

            // Example: count 1.236 becomes 1.24, and a weighed dish gets the same 1.24 as czCount,
            // while a non-weighed dish gets czCount 0.
            DishesClsTemp.count = Math.Round(DishesPackReturnCls.count, 2);
            //添加备注
            DishesClsTemp.remark = remark;
            //添加备注
            DishesClsTemp.remarkTemp = remarkTemp;

            // discount is reset to 100, and the remarks above replace the line's remarks rather
            // than being joined to them.
            DishesClsTemp.discount = 100;

            //目前一般不添加加料
            DishesClsTemp.toppingsList = ToppingsListTmp;
            // A null topping list from the caller is replaced with an empty one, so the returned
            // line never has null toppings.
            if (DishesClsTemp.toppingsList == null)
            {
                DishesClsTemp.toppingsList = new List<Toppings>();
            }
            return DishesClsTemp;
        }

        //获取折扣方案
        public static List<ActivityInfo> GetDiscountList(int guestflag, long memgradeid)
        {
            try
            {
                //
                DiscountSchemeRequest getbanquetinfo = new DiscountSchemeRequest();
                // The request always uses the current login and the fast-food table number
                // FastFoodClass.KCtableNo as the table.
                getbanquetinfo.epno = Public.LoginNo;
                getbanquetinfo.tableno = FastFoodClass.KCtableNo;
                getbanquetinfo.guestno = memgradeid.ToString();
                // The guestflag passes straight through to the request. The member grade is sent
                // as text in guestno.
                getbanquetinfo.guestflag = guestflag;// 1会员折扣 2整单折扣
                //
                ApiModel<ActivityInfo> response = new BasicDataService().GetDiscountScheme(getbanquetinfo, true);
                // On success the reply's list is returned directly, without copying or filtering.
                if (response != null && response.code == "0")
                {
                    return response.list;
                }
                else
                {
                    // A failed call or exception gives null, not an empty list, so callers must
                    // check for null.
                    return null;
                }
            }
            catch (System.Exception)
            {
                // Exceptions are caught without logging, so a failure here leaves no trace beyond
                // the null result.
                return null;
            }
        }

        /// <summary>
        /// 请求接口，返回原始响应：UrlType 0 主接口，1 外卖接口；objecttype 为 null 时发送 {}；出错时 bodyString 为 ""
        /// </summary>
        public static void WebPostOut(object objecttype, string methodtype, int UrlType, out string bodyString)
        {
            try
            {
                string postresult = string.Empty;
                // A null objecttype posts "{}"; any other object is serialised with
                // Newtonsoft.Json default settings.
                string json = objecttype == null ? "{}" : Newtonsoft.Json.JsonConvert.SerializeObject(objecttype);
                IDictionary<string, string> paramsMap = APICommons.CreateParamsMap(methodtype, json);
                // A UrlType other than 0 or 1 posts nothing and returns an empty body, the same as
                // the error path.
                if (UrlType == 0)
                {
                    postresult = new WebUtils().DoPost(APICommons.GetApiUrl(), paramsMap, "UTF-8");
                }
                else if (UrlType == 1)
                {
                    postresult = new WebUtils().DoPost(APICommons.GetTakeOutFoodApiUrl(), paramsMap, "UTF-8");
                }
                bodyString = postresult;
            }
            catch (Exception er)
            {
                // The error is written through WriteLog below and not rethrown, so callers only
                // see the empty body.
                WriteLog("WebPostOut出错:" + er.Source + er.InnerException + er.Message + er.StackTrace);
                bodyString = "";
            }
        }

        /// <summary>
        /// 写入文件中
        /// </summary>
        /// <param name="content"></param>
        private static void WriteLog(string content)
        {
            // The log title comes from the application resource str_Checkoutreversed, so
            // Application.Current must be set and must define that key for ToString to succeed.
            Api.WriteLog(Application.Current.TryFindResource("str_Checkoutreversed").ToString(), content);
        }

        //校验实体类
        public static bool CheckEntity(List<disheprice> list1, List<disheprice> list2)
        {
            try
            {
                // Each list is turned into a key of its sorted practice ids. Example: practices
                // [5, 2] and [2, 5] both build "2,5," and match, while [2] and [2, 2] build
                // different keys and do not.
                StringBuilder strone = new StringBuilder();
                StringBuilder strtwo = new StringBuilder();
                if (list1 != null && list1.Count > 0)
                {
                    // Lists are compared by their sorted practice ids only. null and empty count
                    // as equal.
                    list1 = list1.OrderBy(o => o.practiceid).ToList();
                    foreach (var item in list1)
                    {
                        strone.Append(item.practiceid + ",");
                    }
                }
                if (list2 != null && list2.Count > 0)
                {
                    list2 = list2.OrderBy(o => o.practiceid).ToList();
                    foreach (var item in list2)
                    {
                        strtwo.Append(item.practiceid + ",");
                    }
                }

                // Only practice ids take part; practices with the same id but different names or
                // prices still compare as equal.
                if (strone.ToString() == strtwo.ToString())
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        //校验实体类(Topping 加料)
        public static bool CheckEntityTopping(List<Toppings> list1, List<Toppings> list2, bool SameBool)
        {
            try
            {

                bool anyTopping = false;

                // This returns true only when both lists are empty. Any topping on either side
                // means not equal, whatever the contents.
                if ((list1 != null && list1.Count > 0) || (list2 != null && list2.Count > 0))
                {
                    anyTopping = true;
                }
                if (anyTopping)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        //校验实体类(备注)
        public static bool CheckEntityRemark(string remark1, string remark2)
        {
            try
            {
                string strone = "";
                string strtwo = "";
                // null and empty remarks count as equal.
                if (!string.IsNullOrEmpty(remark1))
                {
                    strone = remark1;
                }
                if (!string.IsNullOrEmpty(remark2))
                {
                    strtwo = remark2;
                }
                // The comparison is ordinal and case-sensitive, so "Spicy" and "spicy" count as
                // different remarks.
                if (strone == strtwo)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        //校验实体类(加料)
        public static bool CheckEntityToppings(List<Toppings> list1, List<Toppings> list2)
        {
            try
            {
                StringBuilder strone = new StringBuilder();
                StringBuilder strtwo = new StringBuilder();
                if (list1 != null && list1.Count > 0)
                {
                    // Sorted tpid and count pairs are compared. Duplicate tpids count by position.
                    list1 = list1.OrderBy(o => o.tpid).ToList();
                    foreach (var item in list1)
                    {
                        // Example: [tpid 3 count 1, tpid 1 count 2] builds "1,2;3,1;". Counts are
                        // formatted with the current culture, so both lists are built the same way
                        // and compared as text.
                        strone.Append(item.tpid + "," + item.count + ";");
                    }
                }
                if (list2 != null && list2.Count > 0)
                {
                    list2 = list2.OrderBy(o => o.tpid).ToList();
                    foreach (var item in list2)
                    {
                        strtwo.Append(item.tpid + "," + item.count + ";");
                    }
                }

                if (strone.ToString() == strtwo.ToString())
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        //校验实体类新（加料）
        public static bool CheckEntityToppingsNew(List<Toppings> list1, List<Toppings> list2, bool SameBool)
        {
            try
            {
                // one and two record whether each list held any topping; they only change the
                // result when SameBool is set.
                bool one = false;
                bool two = false;
                StringBuilder strone = new StringBuilder();
                StringBuilder strtwo = new StringBuilder();
                if (list1 != null && list1.Count > 0)
                {
                    list1 = list1.OrderBy(o => o.tpid).ToList();
                    foreach (var item in list1)
                    {
                        // Keys are built exactly as in CheckEntityToppings: sorted by tpid, each
                        // entry written as tpid, count and a semicolon.
                        strone.Append(item.tpid + "," + item.count + ";");
                    }
                    one = true;
                }
                if (list2 != null && list2.Count > 0)
                {
                    list2 = list2.OrderBy(o => o.tpid).ToList();
                    foreach (var item in list2)
                    {
                        strtwo.Append(item.tpid + "," + item.count + ";");
                    }
                    two = true;
                }

                if (strone.ToString() == strtwo.ToString())
                {
                    // With SameBool set, equal but non-empty topping lists still count as
                    // different, so the lines do not merge.
                    if (SameBool && (one || two))
                    {
                        return false;
                    }
                    else
                    {
                        // Example: two empty lists give true whatever SameBool is; [tpid 1 count
                        // 1] on both sides gives true without SameBool and false with it.
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        //获取备注
        public static string getMenuClassRemark(MenuClass MenuClassRemark, bool RemarkZhengBool = false)
        {
            try
            {
                // The remark parts are joined with a full-width semicolon in this fixed order:
                // dish, layout (only with the flag), set menu, then processing. Empty parts are
                // skipped.
                string remark = "";

                //点菜备注
                if (!string.IsNullOrEmpty(MenuClassRemark.remark))
                {
                    remark = MenuClassRemark.remark;
                }
                if (!string.IsNullOrEmpty(MenuClassRemark.remarkTemp))
                {
                    if (string.IsNullOrEmpty(remark))
                    {
                        remark = MenuClassRemark.remarkTemp;
                    }
                    else
                    {
                        // Example: remark "no ice", remarkTemp "", TaoCanRemark "less salt" gives
                        // "no ice；less salt"; the temporary part always follows its permanent
                        // part.
                        remark = remark + "；" + MenuClassRemark.remarkTemp;
                    }
                }

                //摆台备注
                if (RemarkZhengBool)
                {
                    // Layout remarks are left out unless RemarkZhengBool is true, and that
                    // parameter defaults to false.
                    if (!string.IsNullOrEmpty(MenuClassRemark.remarkZheng))
                    {
                        if (string.IsNullOrEmpty(remark))
                        {
                            remark = MenuClassRemark.remarkZheng;
                        }
                        else
                        {
                            remark = remark + "；" + MenuClassRemark.remarkZheng;
                        }
                    }
                    if (!string.IsNullOrEmpty(MenuClassRemark.remarkZhengTemp))
                    {
                        if (string.IsNullOrEmpty(remark))
                        {
                            remark = MenuClassRemark.remarkZhengTemp;
                        }
                        else
                        {
                            remark = remark + "；" + MenuClassRemark.remarkZhengTemp;
                        }
                    }
                }

                //套餐备注
                if (!string.IsNullOrEmpty(MenuClassRemark.TaoCanRemark))
                {
                    if (string.IsNullOrEmpty(remark))
                    {
                        remark = MenuClassRemark.TaoCanRemark;
                    }
                    else
                    {
                        remark = remark + "；" + MenuClassRemark.TaoCanRemark;
                    }
                }
                if (!string.IsNullOrEmpty(MenuClassRemark.TaoCanRemarkTemp))
                {
                    if (string.IsNullOrEmpty(remark))
                    {
                        remark = MenuClassRemark.TaoCanRemarkTemp;
                    }
                    else
                    {
                        remark = remark + "；" + MenuClassRemark.TaoCanRemarkTemp;
                    }
                }

                //出品单备注
                if (!string.IsNullOrEmpty(MenuClassRemark.remarkCL))
                {
                    if (string.IsNullOrEmpty(remark))
                    {
                        remark = MenuClassRemark.remarkCL;
                    }
                    else
                    {
                        remark = remark + "；" + MenuClassRemark.remarkCL;
                    }
                }
                if (!string.IsNullOrEmpty(MenuClassRemark.remarkCLTemp))
                {
                    if (string.IsNullOrEmpty(remark))
                    {
                        remark = MenuClassRemark.remarkCLTemp;
                    }
                    else
                    {
                        remark = remark + "；" + MenuClassRemark.remarkCLTemp;
                    }
                }
                // With every part empty the result is an empty string, never null.
                return remark;
            }
            catch (System.Exception)
            {
                // Any error, such as a null MenuClass, gives an empty string.
                return "";
            }
        }

        // 校验买赠规则
        public static bool CheckBenefitRule(string tableno, MenuClass menuclass, List<getMenuByTableMenuListItem> orderDishesListTmp)
        {
            // 拼台菜品验证不成功
            if (BasicsStaticInformationClass.CheckSpellfood(menuclass) == 1)
            {
                // A line that CheckSpellfood reports as 1 never reaches the rule check and always
                // yields false.
                return false;
            }

            // The check runs only for fast-food orders or lines from this table, and only for
            // full-price, non-free lines.
            if ((tableno == FastFoodClass.KCtableNo || menuclass.sourcetableno == tableno)
                        && (menuclass.freeflag == 0 && menuclass.dandiscountflag == 0 && menuclass.discount == 100))
            {
                //立即下单数据
                List<getMenuByTableMenuListItem> orderDishesListAda = orderDishesListTmp
                                                                        .Where(w => w.freeflag == 1 && w.byDishesId == menuclass.dishesId).OrderByDescending(ww => ww.sendtime).ToList();
                // With no gifts already tied to this dish there is nothing to check, so the result
                // is false.
                if (orderDishesListAda.Count() > 0)
                {
                    // Only the first rule for the dish is used. Example: rule count 2, 5
                    // qualifying main dishes and 2 gifts already given: 5 − 2 × 2 = 1 remains, so
                    // a line with count 2 returns true and one with count 1 returns false.
                    BeneFitClass benefit = setRequestsClass.benefitList.Where(o => o.dishesId == menuclass.dishesId).FirstOrDefault();
                    if (benefit != null)
                    {
                        double alreadyCount = 0;//买赠中主菜次数
                        double giveCount = 0;//买赠中主菜次数
                        //买赠中主菜次数
                        List<getMenuByTableMenuListItem> getMenuByTableOmenu = orderDishesListTmp
                                                                                    .Where(o => o.dishesid == menuclass.dishesId
                                                                                             && o.freeflag == 0
                                                                                             && o.discountflag == 0
                                                                                             && o.dandiscountflag == 0
                                                                                             && o.specialOffer == 0
                                                                                             && o.ismealmark == 0
                                                                                             && WindowCommon.GetCheckEqualSignZeroStringValueVoid(o.packageitemid, o.spellfooddetailedid)
                                                                                             && (tableno == FastFoodClass.KCtableNo || o.sourcetableno == tableno)).ToList();
                        if (getMenuByTableOmenu != null)
                        {
                            foreach (getMenuByTableMenuListItem items in getMenuByTableOmenu)
                            {
                                // The main-dish count here also excludes single-item discounts
                                // through dandiscountflag, and for a fast-food order it takes
                                // lines from any source table.
                                alreadyCount += items.count;
                            }
                        }
                        if (orderDishesListAda != null)
                        {
                            foreach (getMenuByTableMenuListItem items2 in orderDishesListAda)
                            {
                                // Gift counts come from the free lines tied to this dish by
                                // byDishesId, the same list that decided whether the check runs at
                                // all.
                                giveCount += items2.count;
                            }
                        }
                        //
                        alreadyCount -= giveCount * benefit.count;
                        //
                        if (menuclass.count > alreadyCount)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        // Gifts exist but no rule is found for this dish, so the result is true.
                        return true;
                    }
                }
            }
            //
            return false;
        }
        // 查询备注启用的备注类的集合
        public static List<reportcategory> getDishRemark(int rcid, List<DishesTpid> tpids)
        {
            // Only categories that have at least one remark group are kept.
            var ret = DishesMethodClass.setReportcategoryListsV2remarkgroups(BasicsStaticInformationClass.reportcategoryLists_V2, rcid, tpids);
            // Example: of three categories with 2, 0 and 1 remark groups, the first and third are
            // returned, in their original order.
            return ret.Where(t => t.remarkgroups.Count > 0).ToList();
        }

        // 查询备注类
        public static List<dictionaryTypeClass> RemarkTypeList()
        {
            List<dictionaryTypeClass> dictionaryTypeClassTmp = new List<dictionaryTypeClass>();

            dictionaryTypeClass dictionaryTypeClassCls = new dictionaryTypeClass();

            // Background types 1 and 2 build remark types from topping groups that contain a
            // non-material topping. Other types use the shared list.
            switch (Public.backgroundType)
            {
                case 1:
                case 2:
                    // Each topping group holding at least one topping with ismaterial 0 becomes
                    // one remark type keyed by the group id. Example: a group with toppings of
                    // ismaterial 1 and 0 is kept; one with only ismaterial 1 is dropped.
                    foreach (var item in setRequestsClass.toppinggroups)
                    {
                        //加料不包含物料才进行查询
                        if (item.toppings.Where(o => o.ismaterial == 0).Count() != 0)
                        {
                            dictionaryTypeClassCls = new dictionaryTypeClass();
                            dictionaryTypeClassCls.remarkid = item.groupid;
                            dictionaryTypeClassCls.remarktypename = item.remarktypename;
                            dictionaryTypeClassCls.backcolor = item.backcolor;
                            dictionaryTypeClassTmp.Add(dictionaryTypeClassCls);
                        }
                    }
                    break;
                default:
                    // This returns the shared list itself, not a copy.
                    dictionaryTypeClassTmp = BasicsStaticInformationClass.RemarkTypeList;
                    break;
            }
            // For background types 1 and 2 the list is newly built on each call; for other types
            // it is the shared list.
            return dictionaryTypeClassTmp;
        }

        // 获取备注列表
        public static List<dictionary> RemarkList()
        {
            List<dictionary> dictionaryListCl = new List<dictionary>();

            dictionary dictionaryCl = new dictionary();

            switch (Public.backgroundType)
            {
                case 1:
                case 2:
                    dictionary dictionaryCl2 = new dictionary();
                    // A fixed "hold" entry with id 9999 and remarkid -1 always comes first for
                    // these background types.
                    dictionaryCl2.dnid = 9999;
                    dictionaryCl2.dnname = Application.Current.TryFindResource("str_Hold").ToString();
                    dictionaryCl2.order = 0;
                    dictionaryCl2.remarkid = -1;
                    dictionaryListCl.Add(dictionaryCl2);
                    // Only non-material toppings become entries, each with dntype 3, fatherid 0
                    // and its own order and remarkid. They follow the hold entry in the order of
                    // setRequestsClass.toppingslist, without sorting.
                    List<Toppings> toppingsTmp = setRequestsClass.toppingslist.Where(o => o.ismaterial == 0).ToList();
                    foreach (var item in toppingsTmp)
                    {
                        dictionaryCl = new dictionary();
                        dictionaryCl.dnid = item.tpid;
                        dictionaryCl.dnname = item.tpname;
                        dictionaryCl.dnno = item.tpno;
                        dictionaryCl.dntype = 3;
                        dictionaryCl.fatherid = 0;
                        dictionaryCl.order = item.order;
                        dictionaryCl.remarkid = item.remarkid;
                        dictionaryListCl.Add(dictionaryCl);
                    }
                    break;
                default:
                    // As in RemarkTypeList, the shared list itself is returned, so a caller that
                    // adds or removes entries changes it for every later caller.
                    dictionaryListCl = BasicsStaticInformationClass.RemarkList;
                    break;
            }
            return dictionaryListCl;
        }

        // 开台菜单数据服务类
        private static DishesQueryService dishesQueryService = new DishesQueryService();
        // 交易相关服务类
        private static TradeService tradeService = new TradeService();
        // 点餐的时候需要的数据
        public static checkOutPreviewClass StaticcheckOutPreviewCls = new checkOutPreviewClass();

        /// <summary>
        /// Reads the counterCheckout (reverse checkout) response in body and undoes each payment on bill orderNo, through
        /// BackCheckout.BackCheckOutService.CancellationpaymentVoid. printerNameList gets the back offices still to refund by
        /// hand, isInBackend whether the invoice was already reversed. type is unused (the caller passes 0).
        /// </summary>
        public static bool CancellationpaymentVoid(int type, string orderNo, string body, out List<string> printerNameList, out bool isInBackend, out string msg)
        {
            // All three out values and the result come straight from BackCheckOutService; nothing
            // is checked or logged here.
            return new BackCheckout.BackCheckOutService().CancellationpaymentVoid(orderNo, body, out printerNameList, out isInBackend, out msg);
        }
    }
}
