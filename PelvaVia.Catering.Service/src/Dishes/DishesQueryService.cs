/*
 * Reads a table's ordered dishes, applies promotions and recomputes the payable total, alongside
 * thin query wrappers. GetAlreadyDishes fills the request from shared login state, forces member
 * pricing in either fast-food mode, patches the first returned bill, caches a clone of it in
 * getFormReturnsCls.getMenuByTableClone and then passes the bill to GetPromotion. GetPromotion and
 * setMenuByTableModel act only when Public.backgroundType, which CommonService.OnLine sets, is one
 * of the two fast-food modes. Both register the bill with the "PromotionControl" plugin and then
 * execute it. The total uses the rounding mode in Public.chineseFoodJejdValue.
 */
using Newtonsoft.Json;
using Pelvavia.Catering.Api.Common;
using Pelvavia.Catering.Api.Dishes;
using Pelvavia.Catering.Api.Member;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.DishesModel;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Plugger;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelvaVia.Catering.Service.Dishes
{
    public class DishesQueryService : IPluginHost
    {
        /// <summary>
        /// Created with the instance and shared by every query in this class.
        /// </summary>
        private DishesQueryApi dishesQueryApi = new DishesQueryApi();
        /// <summary>
        /// 获取已点菜单列表
        /// </summary>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel<getMenuByTableModel> GetAlreadyDishes(AlreadyOrderRequestClass requestModel, Boolean isBlock = true)
        {
            try
            {
                // Changes the caller's request in place: epno always becomes the logged-in number.
                requestModel.epno = Public.LoginNo;
                // In either fast-food mode with a non-empty membergrade, any discount the caller
                // chose is replaced. dsid becomes 0, so the membertypeid reset below cannot run on
                // this path.
                if ((Public.backgroundType == (int)Enums.backgroundType.快餐收银
                        || Public.backgroundType == (int)Enums.backgroundType.快餐自助点餐)
                        && !string.IsNullOrEmpty(requestModel.membergrade))
                {
                    requestModel.dsid = 0;
                    requestModel.dstype = (int)Enums.DiscountTypeOperating.会员价;
                }
                //【获取已点菜单列表】
                ApiModel<getMenuByTableModel> menutable = dishesQueryApi.GetAlreadyDishes(requestModel, isBlock);
                // Only a reply with code "0" and at least one bill is patched; any other reply,
                // null included, is returned unchanged. Only list[0] is touched.
                if (menutable != null && menutable.code == "0" && menutable.list != null && menutable.list.Count > 0)
                {
                    // Errors here, such as a null dish list or a membergrade that long.Parse
                    // rejects, are swallowed. The clone may then keep an earlier bill, yet the
                    // promotion step still runs.
                    try
                    {
                        // Only the first item with dishesno "03008" is changed; other items keep
                        // the flags the backend sent.
                        getMenuByTableMenuListItem menuItem = menutable.list[0].list.Where(s => s.dishesno == "03008").FirstOrDefault();
                        //指定菜品赠送、退菜无需授权
                        if (menuItem != null)
                        {
                            menuItem.givenoauthorize = 1;
                            menuItem.returnnoauthorize = 1;
                        }
                        //获取缓存【换桌判断时需要使用到原始值】
                        getFormReturnsCls.getMenuByTableClone = (getMenuByTableModel)menutable.list[0].Clone();
                        //带入请求中的会员信息
                        if (!string.IsNullOrEmpty(requestModel.memberno) && !string.IsNullOrEmpty(requestModel.membergrade))
                        {
                            // Request member details are copied only onto a bill with membertypeid
                            // 0, so a member already on the bill is kept. A membergrade of "3"
                            // gives membertypeid 3.
                            if (menutable.list[0].membertypeid==0)
                            {
                                menutable.list[0].memberno = requestModel.memberno;
                                menutable.list[0].membertypeid = long.Parse(requestModel.membergrade);
                            }
                        }
                        else if (requestModel.dsid == -1)
                        {
                            // Runs when memberno or membergrade is empty and dsid is -1; the
                            // member type is cleared, but memberno stays as returned.
                            menutable.list[0].membertypeid = 0;
                        }
                    }
                    catch (Exception)
                    {
                    }
                    //【获取折扣方案】
                    menutable.list[0] = GetPromotion(0, menutable.list[0]);

                }
                // Null when the API gives no reply or the outer code throws, for example on a null
                // requestModel.
                return menutable;
            }
            catch
            {
                return null;
            }
        }
        #region 自动折扣方案
        /// <summary>
        /// Acts only in the two fast-food modes on a non-null model; otherwise the model comes back
        /// untouched. It returns the same instance it was given.
        /// </summary>
        public getMenuByTableModel GetPromotion(int SourceType, getMenuByTableModel model)
        {
            try
            {
                if ((Public.backgroundType == (int)Enums.backgroundType.快餐收银 || Public.backgroundType == (int)Enums.backgroundType.快餐自助点餐))
                {
                    // When no plugin is found, the direct paths below run no promotion.
                    IPlugger PromotionControl = Public.GetPluginByName("PromotionControl");
                    if (model != null)
                    {
                        List<string> selectPromotionList = new List<string>();
                        if (model.billDiscountlist != null && model.billDiscountlist.Count > 0)
                        {
                            // Each selected discount is converted to its string form; with none,
                            // an empty list is still passed.
                            selectPromotionList = model.billDiscountlist.ConvertAll(x => x.ToString());
                        }
                        if (model.discountInfos != null)
                        {
                            // NullValueHandling.Ignore keeps discountInfosClass defaults for null
                            // JSON members. Malformed JSON throws into the outer catch, and the
                            // plugin does not run.
                            JsonSerializerSettings Settings = new JsonSerializerSettings();
                            Settings.NullValueHandling = NullValueHandling.Ignore;
                            discountInfosClass jw = JsonConvert.DeserializeObject<discountInfosClass>(model.discountInfos.ToString(), Settings);
                            // With discount_obj_pz present, totalconsume is recomputed before the
                            // plugin runs; otherwise the plugin works from the current total.
                            if (jw != null && jw.discount_obj_pz != null)
                            {
                                // selectPromotionList is passed on this path as well, so the plugin
                                // registers with the selected promotions.
                                setMenuByTableModel(model, jw.discount_obj_pz, SourceType, selectPromotionList);
                            }
                            else if (PromotionControl != null)
                            {
                                // Register must come first, so the plugin holds the source type,
                                // the bill, the shared coupon dictionary and the selected ids when
                                // "GetPromotion" executes.
                                PromotionControl.Register(SourceType, model, getfromWindowFlagClass.staticDictionaryCnoCoupon, selectPromotionList);
                                PromotionControl.Execute("GetPromotion");
                            }
                        }
                        else
                        {
                            if (PromotionControl != null)
                            {
                                // The same pair of calls is used when the bill has no
                                // discountInfos.
                                PromotionControl.Register(SourceType, model, getfromWindowFlagClass.staticDictionaryCnoCoupon, selectPromotionList);
                                PromotionControl.Execute("GetPromotion");
                            }
                        }
                    }
                }
            }
            catch (Exception) { }
            // Errors from parsing or from the plugin are swallowed, and the model is returned in
            // whatever state it reached.
            return model;
        }
        /// <summary>
        /// Static, so it runs without a service instance. It recomputes the total with no extra
        /// discount, runs the plugin in fast-food modes and returns the same model.
        /// </summary>
        public static getMenuByTableModel setMenuByTableModel(getMenuByTableModel MenuByTableModelTmp, discountobjpzClass discountobjpzTmp, int SourceType = 0, List<string> selectPromotionList = null)
        {
            setMenuByTableModeltotalconsume(MenuByTableModelTmp, 0);
            if ((Public.backgroundType == (int)Enums.backgroundType.快餐收银 || Public.backgroundType == (int)Enums.backgroundType.快餐自助点餐))
            {
                IPlugger PromotionControl = Public.GetPluginByName("PromotionControl");
                if (PromotionControl != null)
                {
                    PromotionControl.Register(SourceType, MenuByTableModelTmp, getfromWindowFlagClass.staticDictionaryCnoCoupon, selectPromotionList);
                    PromotionControl.Execute("GetPromotion");
                }
            }
            return MenuByTableModelTmp;
        }
        /// <summary>
        /// 合计消费
        /// </summary>
        /// <param name="MenuByTableModelTmp"></param>
        private static void setMenuByTableModeltotalconsume(getMenuByTableModel MenuByTableModelTmp, double discount_amount)
        {
            // Subtracts every deduction from consume and rounds to cents, away from zero;
            // discountamount is skipped when dstype is DiscountTypeControl.整单手动. Example: consume
            // 120, freeamount 10, discountscheme 5, discountamount 8, dicountamount 2.75 and the
            // rest 0 gives 94.25.
            MenuByTableModelTmp.totalconsume = Math.Round(
                                            MenuByTableModelTmp.consume
                                            - MenuByTableModelTmp.handlechangeamount - MenuByTableModelTmp.freeamount
                                            - MenuByTableModelTmp.discountscheme
                                            - (MenuByTableModelTmp.dstype != (int)Enums.DiscountTypeControl.整单手动 ? MenuByTableModelTmp.discountamount : 0)
                                            - MenuByTableModelTmp.specialoffer
                                            - MenuByTableModelTmp.buyagainsale
                                            - MenuByTableModelTmp.dicountamount
                                            - discount_amount,
                                        2, MidpointRounding.AwayFromZero);
            //抹零
            double totalBeforeRounding = MenuByTableModelTmp.totalconsume;
            // Traced with 94.25: Ceiling gives 95 and Floor gives 94. Rounding to 0 decimals gives
            // 94, to 1 decimal 94.3 and to 2 decimals 94.25. Flooring to tenths gives 94.2, and
            // any other mode value keeps 94.25.
            switch (Public.chineseFoodJejdValue)
            {
                case (int)Enums.unitNetPrice.全部进位:
                    MenuByTableModelTmp.totalconsume = Math.Ceiling(MenuByTableModelTmp.totalconsume);
                    break;
                case (int)Enums.unitNetPrice.全部舍去:
                    MenuByTableModelTmp.totalconsume = Math.Floor(MenuByTableModelTmp.totalconsume);
                    break;
                case (int)Enums.unitNetPrice.四舍五入到个位:
                    // These cases round through decimal with midpoints away from zero, then parse
                    // the F2 text back into a double.
                    MenuByTableModelTmp.totalconsume = double.Parse(Math.Round(Convert.ToDecimal(MenuByTableModelTmp.totalconsume), 0, MidpointRounding.AwayFromZero).ToString("F2"));
                    break;
                case (int)Enums.unitNetPrice.四舍五入到拾位:
                    MenuByTableModelTmp.totalconsume = double.Parse(Math.Round(Convert.ToDecimal(MenuByTableModelTmp.totalconsume), 1, MidpointRounding.AwayFromZero).ToString("F2"));
                    break;
                case (int)Enums.unitNetPrice.四舍五入到角:
                    MenuByTableModelTmp.totalconsume = double.Parse(Math.Round(Convert.ToDecimal(MenuByTableModelTmp.totalconsume), 2, MidpointRounding.AwayFromZero).ToString("F2"));
                    break;
                case (int)Enums.unitNetPrice.舍去角至元:
                    MenuByTableModelTmp.totalconsume = Math.Floor(MenuByTableModelTmp.totalconsume * 10) / 10;
                    break;
                default:
                    break;
            }
            // Amount removed by rounding, positive when the total went down: with 94.25, Ceiling
            // gives -0.75 and the tenths floor gives 0.05.
            MenuByTableModelTmp.changeamount = Math.Round(totalBeforeRounding - MenuByTableModelTmp.totalconsume, 2, MidpointRounding.AwayFromZero);

        }
        #endregion
        /// <summary>
        /// 获取沽清菜品
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public T GetSaleOffDishes<T>(SaleOffInfoReq requestModel, Boolean isBlock = true) where T : ApiModel, new()
        {
            // The caller picks the reply type, which can be any ApiModel subtype with a
            // parameterless constructor; an exception gives null.
            try
            {
                return dishesQueryApi.GetSaleOffDishes<T>(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 【从菜单点菜接口】（查）
        /// </summary>
        /// <param name="requestModel">菜单点菜实体类</param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        /// 
        public OrderDishesModel GetOrderDishes(DishesMenuRequestsClass requestModel, Boolean isBlock = true)
        {
            try
            {
                // Returns the OrderDishesModel from GetOrderDishes as is; an exception gives null.
                return dishesQueryApi.GetOrderDishes(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 获取沽清菜品
        /// </summary>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel<getSaleOffInfos> GetSaleOffDishesByOrpractice(SaleOffInfoReq requestModel, Boolean isBlock = true)
        {
            try
            {
                // Takes the same request type as GetSaleOffDishes, but the reply type is fixed to
                // ApiModel<getSaleOffInfos>.
                return dishesQueryApi.GetSaleOffDishesByOrpractice(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 【从菜单列表获取套菜中菜单详情接口】（查）
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel<getDishesPackReturnsClass> GetPackageDetail(dishesPackRequestsClass requestModel, Boolean isBlock = true)
        {
            try
            {
                // A dningtype of 0 is sent as 1, which changes the caller's request; any other
                // value passes through.
                requestModel.dningtype = requestModel.dningtype == 0 ? 1 : requestModel.dningtype;
                return dishesQueryApi.GetPackageDetail(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 【时价菜品价格查询】（查）
        /// </summary>
        /// <param name="tdprc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public getTmpDishesPriceReturnsModel GetTmpDishesPrice(tmpDishesPriceRequestsClass tdprc, Boolean isBlock = true)
        {
            try
            {
                // Calls TmpDishesPrice and returns its model; an exception gives null.
                return dishesQueryApi.TmpDishesPrice(tdprc, isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
