/*
 * Computes promotion discounts for an order and writes the outcome back into the order model the
 * host passed in. The host first calls Register(params) with a source type, an order model, a
 * coupon dictionary and optional selected promotion ids, then calls Execute with a command string.
 * Both calculation paths load the shared static ModelsClass.promotionArray if it is empty, merge
 * the eligible dishes into one list, and add member data with coupons when there is a member. They
 * then run Calculator and store the result as JSON, discount fields and totals on the model.
 * ServiceClass wraps the remote fetch of promotion definitions and turns any exception into null.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Promotion.bean;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PelvaVia.Catering.Promotion
{
    /// <summary>
    /// Composition metadata attached as plain key/value strings, so a host that reads export
    /// metadata sees the plugin's name, type, plugger flag and version.
    /// </summary>
    [ExportMetadata("PluginName", "PromotionControl")]
    [ExportMetadata("PluginType", "Promotion")]
    [ExportMetadata("IsPlugger", "True")]
    [ExportMetadata("Version", "1.0.0")]
    public class PromotionMain : IPlugger
    {
        /// <summary>
        /// Used only by getMarketingbaseinfoVoid to fetch promotion definitions from the API.
        /// </summary>
        ServiceClass ServiceCls = new ServiceClass();
        /// <summary>
        /// Register sets only one of these two models, chosen by SourceType; the other keeps null
        /// or whatever an earlier Register call left there.
        /// </summary>
        getMenuByTableModel ZhongCanSource;//中餐
        checkOutPreviewClass KuaiCanSource;//快餐
        /// <summary>
        /// The keys are never read here; both calculation paths flatten all Values into one coupon
        /// list.
        /// </summary>
        Dictionary<string, List<HighGradeCouponBean>> DictionaryCnoCoupon;
        /// <summary>
        /// Execute does not consult this value, so callers must send the command that matches the
        /// model type they registered.
        /// </summary>
        int SourceType;//1快餐，其他中餐
        /// <summary>
        /// Replaced on every Register call, so ids from an earlier call are not carried over.
        /// </summary>
        List<string> SelectedPromotionIds = new List<string>();
        public string PluggerName { get; set; } = "PromotionControl";
        public string PluginType { get; set; } = "Promotion";
        /// <summary>
        /// The plugin has no visual part of its own; this always returns null.
        /// </summary>
        public ContentControl GetContentControl()
        {
            return null;
        }

        public IPluginHost _host;

        /// <summary>
        /// Stores the host reference; Unregister clears it again.
        /// </summary>
        public void Register(IPluginHost host)
        {
            _host = host;
        }
        /// <summary>
        /// Positional contract: obj[0] is a boxed int, obj[1] is the model matching that type,
        /// obj[2] is the coupon dictionary or null, and an optional obj[3] holds the selected ids.
        /// For example, Register(1, preview, null) sets KuaiCanSource, an empty dictionary and an
        /// empty id list. A wrong runtime type in any slot makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public void Register(params object[] obj)
        {
            SourceType = (int)obj[0];
            if (SourceType == 1)
                KuaiCanSource = (checkOutPreviewClass)obj[1];
            else
                ZhongCanSource = (getMenuByTableModel)obj[1];
            // A null dictionary is replaced with an empty one, so the later loops over Values
            // always have something to iterate.
            DictionaryCnoCoupon = (Dictionary<string, List<HighGradeCouponBean>>)obj[2];
            if (DictionaryCnoCoupon == null)
                DictionaryCnoCoupon = new Dictionary<string, List<HighGradeCouponBean>>();
            // Ids can only come from a call with exactly four arguments; any other count, or a
            // null fourth item, leaves an empty list.
            if (obj.Count() == 4)
            {
                if (obj[3] != null)
                {
                    // The caller's list instance is stored by reference, so later changes the
                    // caller makes to it are seen by the next calculation.
                    SelectedPromotionIds = (List<string>)obj[3];
                }
                else
                {
                    SelectedPromotionIds = new List<string> { };
                }
            }
            else
            {
                SelectedPromotionIds = new List<string> { };
            }
        }

        /// <summary>
        /// 取消注册
        /// </summary>
        public void Unregister()
        {
            if (_host == null) return;
            _host = null;
        }

        /// <summary>
        /// 获取或设置插件的命令
        /// </summary>
        public string Command { get; set; }

        /// <summary>
        /// 获取插件可执行的命令
        /// </summary>
        public List<PluginCommand> Commands
        {
            // Returns the backing list itself, not a copy.
            get { return commands; }
        }

        //定义命令队列
        private List<PluginCommand> commands = new List<PluginCommand>();


        // 执行命令
        public void Execute(string cmd)
        {
            // Unknown commands fall through and do nothing. The two calculation commands read the
            // fields Register set, so Register must run before them.
            switch (cmd)
            {
                case "GetPromotion":
                    GetPromotionResult(ZhongCanSource, DictionaryCnoCoupon, SelectedPromotionIds);
                    break;
                case "GetKuaiCanPromotion":
                    GetKuaiCanPromotion(KuaiCanSource, DictionaryCnoCoupon, SelectedPromotionIds);
                    break;
                // CheckPromotionArray also sends this command internally to load definitions
                // lazily.
                case "getMarketingbaseinfo"://查询优惠活动
                    getMarketingbaseinfoVoid();
                    break;
            }
        }

        /// <summary>
        /// 获取促销信息
        // 中餐
        // getMenuByTableModelTmp ： 已点菜品 
        // DictionaryCnoCouponTmp ： 会员优惠券
        // SelectedPromotionIds： 已设置的优惠方案
        /// </summary>

        private void GetPromotionResult(getMenuByTableModel getMenuByTableModelTmp, Dictionary<string, List<HighGradeCouponBean>> DictionaryCnoCouponTmp, List<string> SelectedPromotionIds)
        {
            // If promotionArray is still empty after the lazy fetch, the whole method does nothing
            // and the model is left as it was.
            CheckPromotionArray();
            //  ModelsClass.promotionArray 优惠方案 
            if (!string.IsNullOrEmpty(ModelsClass.promotionArray))
            {
                OgnInfo OgnInfo = new OgnInfo();//机构信息
                MemberBean memberBean = new MemberBean();//会员信息
                List<DishesBean> dishList = new List<DishesBean>();//菜品信息
                discountInfosClass promotion = new discountInfosClass();
                promotions _promotions = new promotions();
                //可优惠菜品信息 - 非赠送、非打折、非单品折扣、非套餐、非特价菜品=>加入菜品
                if (getMenuByTableModelTmp.list != null)
                {
                    // A line is eligible only when freeflag, discountflag, dandiscountflag and
                    // packagezfflag are all 0 and specialOffer is not 2.
                    foreach (getMenuByTableMenuListItem item in getMenuByTableModelTmp.list)
                    {
                        if (item.freeflag == 0
                            && item.discountflag == 0
                            && item.dandiscountflag == 0
                            && item.packagezfflag == 0
                            && item.specialOffer != 2)
                        {
                            //不称重商品重量为0时,过滤菜品
                            if (item.isnoweighing == 1 && item.czcount == 0)
                            {
                                continue;
                            }
                            //没有对应的退菜记录
                            if (getMenuByTableModelTmp.list.Where(o => o.count <= 0 && o.backbilldetailedid == item.billdetailedid).Count() <= 0)
                            {
                                // Reached only when no line in the list has count <= 0 and a
                                // backbilldetailedid equal to this line's billdetailedid, so a
                                // line with any matching return record is dropped entirely rather
                                // than reduced. It must also have a positive count.
                                if (item.count > 0)
                                {
                                    // The key is dishesno + "_" + dnid, for example "A01_3". The
                                    // quantity is count for lines with isnoweighing 0 and czcount
                                    // otherwise, and equal keys are merged by SetdishList.
                                    SetdishList(dishList, item.dishesno + "_" + item.dnid, item.dishesname, item.pricea, item.isnoweighing == 0 ? item.count : item.czcount);
                                }
                            }
                        }
                    }
                }

                // Replaces the instance created above; it is either filled with member data or set
                // to null below.
                memberBean = new MemberBean();
                //会员编号和会员类型都不为空且会员类型不为0
                if (!string.IsNullOrEmpty(getMenuByTableModelTmp.memberno) && !string.IsNullOrEmpty(getMenuByTableModelTmp.membertypeid.ToString()) && getMenuByTableModelTmp.membertypeid.ToString() != "0")
                {
                    // Reached when memberno is non-empty and membertypeid prints as something
                    // other than "0"; otherwise the calculator runs with a null member and no
                    // coupons.
                    memberBean.setCno(getMenuByTableModelTmp.memberno);
                    memberBean.setGrade(getMenuByTableModelTmp.membertypeid.ToString());
                    List<HighGradeCouponBean> coups = new List<HighGradeCouponBean>();
                    // Coupons from every dictionary entry go into one list whatever their key.
                    // Each coupon's use count is reset to 0 on the same objects held in the
                    // registered dictionary, so those stored beans change as well.
                    foreach (List<HighGradeCouponBean> highGradeCouponBeans in DictionaryCnoCouponTmp.Values)
                    {
                        foreach (HighGradeCouponBean highGradeCouponBean in highGradeCouponBeans)
                        {
                            highGradeCouponBean.setUse_coupon_ids_count(0);
                            coups.Add(highGradeCouponBean);
                        }
                    }
                    memberBean.setCoupons(coups);
                }
                else
                {
                    memberBean = null;
                }

                // A default OgnInfo is passed, so the calculator gets no organisation details from
                // this code.
                OgnInfo = new OgnInfo();
                CalculatorParam param = new CalculatorParam();
                // Calculator input: the promotion JSON, member (possibly null), merged dishes,
                // source 0 with sourceList 0 and 2, an empty manual-promotion string and the
                // selected ids.
                param.setPromotionInfo(ModelsClass.promotionArray);
                param.setMemberInfo(memberBean);
                param.setDishesList(dishList);
                param.setSource(0);
                param.sourceList = new List<int>();
                param.sourceList.Add(0);
                param.sourceList.Add(2);
                param.setOgnInfo(OgnInfo);
                param.setManualPromotionInfo("");
                param.setSelectedPromotionIds(SelectedPromotionIds);
                Calculator cal = new Calculator(param);
                // summary.promo_discount of this result decides which branch runs below, and it is
                // checked again inside SetgetMenuByTableModelTmpValue.
                PromotionResult result = cal.calc();
                //半价折扣信息
                discountInfosClass discountInfosClsTmp = null;
                // discountInfos may still hold the JSON this method wrote on an earlier run. It is
                // read back with nulls ignored so that its discount_obj_pz can be carried forward.
                if (getMenuByTableModelTmp.discountInfos != null)
                {
                    //设置把空值忽略
                    var jsetting = new JsonSerializerSettings();
                    jsetting.NullValueHandling = NullValueHandling.Ignore;
                    discountInfosClsTmp = Newtonsoft.Json.JsonConvert.DeserializeObject<discountInfosClass>(getMenuByTableModelTmp.discountInfos.ToString(), jsetting);
                }
                // Stays 0 when there is no earlier discount_obj_pz. Otherwise its discount_amount
                // is later subtracted from totalconsume as an extra deduction.
                double discount_amount = 0;
                if (discountInfosClsTmp != null && discountInfosClsTmp.discount_obj_pz != null)
                {
                    discount_amount = discountInfosClsTmp.discount_obj_pz.discount_amount;
                }
                // Any non-zero discount, positive or negative, counts as a promotion result.
                if (result.summary.promo_discount != 0)
                {
                    //设置arg值
                    SetgetMenuByTableModelTmpValue(getMenuByTableModelTmp, result, discount_amount);
                    promotion = setDiscountInfosCls(ref _promotions, result);
                    //半价折扣信息
                    if (discountInfosClsTmp != null && discountInfosClsTmp.discount_obj_pz != null)
                    {
                        // Copies the earlier discount_obj_pz into the new object so it survives
                        // the overwrite of discountInfos below.
                        promotion.discount_obj_pz = discountInfosClsTmp.discount_obj_pz;
                    }
                }
                else//没有参加其他优惠
                {
                    SetgetMenuByTableModelTmpValue(getMenuByTableModelTmp, result, discount_amount);
                    // Default JSON serialization writes these as explicit nulls in discountInfos.
                    promotion.promotions = null;
                    promotion.summary = null;
                    //半价折扣信息
                    if (discountInfosClsTmp != null && discountInfosClsTmp.discount_obj_pz != null)
                    {
                        promotion.discount_obj_pz = discountInfosClsTmp.discount_obj_pz;
                    }
                    else
                    {
                        promotion.discount_obj_pz = null;
                    }
                }

                // Every selected id ends up in promotions. For example, with selected ["7","9"]
                // and a result holding only pid "7", a placeholder for "9" is added with
                // operation_mode 1, a discount of 0 and an empty rule_name.
                if (SelectedPromotionIds != null && SelectedPromotionIds.Count > 0)
                {
                    // Null after the no-discount branch, so a list is created before placeholders
                    // are added.
                    if (promotion.promotions == null)
                        promotion.promotions = new List<promotions>();
                    foreach (var item in SelectedPromotionIds)
                    {
                        //优惠分案的ID在 promotions列表中不存在的，那么添加它(这样保存后才有优惠明细记录)
                        if (promotion.promotions.Where(o => o.pid == item).Count() == 0)
                        {
                            promotion.promotions.Add(new promotions { pid = item, operation_mode = 1, promoDiscountPrice = 0,rule_name =""});
                        }
                    }
                }
                // The whole discountInfos value is replaced by the newly built object and then
                // logged.
                getMenuByTableModelTmp.discountInfos = Newtonsoft.Json.JsonConvert.SerializeObject(promotion);
                CommonsClass.WriteLog("promo-onPostExecute", getMenuByTableModelTmp.discountInfos.ToString());
            }
        }

        /// <summary>
        /// 结算快餐优惠
        // 快餐
        // model ： 结算预览信息(已点菜品)
        // DictionaryCnoCouponTmp ： 会员优惠券
        // SelectedPromotionIds： 已设置的优惠方案
        /// </summary>
        private void GetKuaiCanPromotion(checkOutPreviewClass model, Dictionary<string, List<HighGradeCouponBean>> DictionaryCnoCouponTmp, List<string> SelectedPromotionIds)
        {
            CheckPromotionArray();
            // Besides loaded definitions, this path needs a model with a non-empty dishesList;
            // otherwise nothing on the model changes.
            if (!string.IsNullOrEmpty(ModelsClass.promotionArray) && model != null && model.orderdishesreq != null && model.orderdishesreq.dishesList != null && model.orderdishesreq.dishesList.Count > 0)
            {
                OgnInfo OgnInfo = new OgnInfo();//机构信息
                MemberBean memberBean = new MemberBean();//会员信息
                List<DishesBean> dishList = new List<DishesBean>();//菜品信息
                discountInfosClass promotionInfosTmp = new discountInfosClass();
                promotions _promotions = new promotions();

                //可优惠
                foreach (MenuClass MenuClsTmp in model.orderdishesreq.dishesList)
                {
                    // Null entries are skipped. The conditions here are freeflag, dandiscountflag,
                    // packageZfFlag and specialOffer; discountflag is not among them on this path.
                    if (MenuClsTmp != null && MenuClsTmp.freeflag == 0 && MenuClsTmp.dandiscountflag == 0 && MenuClsTmp.packageZfFlag == 0 && MenuClsTmp.specialOffer != 2)
                    {
                        //不称重商品重量为0时,过滤菜品
                        if (MenuClsTmp.isNoWeighing == 1 && MenuClsTmp.czCount == 0)
                        {
                            continue;
                        }
                        // Same return-record rule as the other path: a matching line with count <=
                        // 0 drops this line completely.
                        if (model.orderdishesreq.dishesList.Where(o => o.count <= 0 && o.backbilldetailedid == MenuClsTmp.billdetailedid).Count() <= 0)
                        {
                            if (MenuClsTmp.count > 0)
                            {
                                // Same key format and weighed/unweighed quantity choice as the
                                // other path, using this model's property names.
                                SetdishList(dishList, MenuClsTmp.dishesNo + "_" + MenuClsTmp.dnId, MenuClsTmp.dishesname, MenuClsTmp.pricea, MenuClsTmp.isNoWeighing == 0 ? MenuClsTmp.count : MenuClsTmp.czCount);
                            }
                        }
                    }
                }
                memberBean = new MemberBean();
                // Same member test as the other path; the coupon use counts in the shared
                // dictionary are reset here too.
                if (!string.IsNullOrEmpty(model.memberno) && !string.IsNullOrEmpty(model.membertypeid.ToString()) && model.membertypeid.ToString() != "0")
                {
                    memberBean.setCno(model.memberno);
                    memberBean.setGrade(model.membertypeid.ToString());
                    List<HighGradeCouponBean> coups = new List<HighGradeCouponBean>();
                    foreach (List<HighGradeCouponBean> highGradeCouponBeans in DictionaryCnoCouponTmp.Values)
                    {
                        foreach (HighGradeCouponBean highGradeCouponBean in highGradeCouponBeans)
                        {
                            highGradeCouponBean.setUse_coupon_ids_count(0);
                            coups.Add(highGradeCouponBean);
                        }
                    }
                    memberBean.setCoupons(coups);
                }
                else
                {
                    memberBean = null;
                }
                OgnInfo = new OgnInfo();
                CalculatorParam param = new CalculatorParam();
                param.setPromotionInfo(ModelsClass.promotionArray);
                param.setMemberInfo(memberBean);
                param.setDishesList(dishList);
                param.setSource(0);
                param.sourceList = new List<int>();
                param.sourceList.Add(0);
                param.sourceList.Add(2);
                param.setOgnInfo(OgnInfo);
                param.setManualPromotionInfo("");
                param.setSelectedPromotionIds(SelectedPromotionIds);
                Calculator cal = new Calculator(param);
                PromotionResult result = cal.calc();
                // Unlike the other path, totals are not recomputed here; only dstype,
                // discountInfos and billDiscountlist are set.
                if (result.summary.promo_discount != 0)
                {
                    // Marks the model with dstype 5 and stores the calculated promotions as JSON
                    // in discountInfos.
                    model.dstype = 5;
                    promotionInfosTmp = setDiscountInfosCls(ref _promotions, result);

                    model.discountInfos = Newtonsoft.Json.JsonConvert.SerializeObject(promotionInfosTmp);
                    CommonsClass.WriteLog("promo-onPostExecute", model.discountInfos.ToString());

                }
                else//没有参加其他优惠
                {
                    // A negative dsid is reset to 0 on both checkoutreq and the model, so
                    // checkoutreq must be non-null when this branch runs.
                    if (model.dsid < 0)
                    {
                        model.checkoutreq.dsid = 0;
                        model.dsid = model.checkoutreq.dsid;
                    }
                    // A member order gets dstype 3 on both checkoutreq and the model; a non-member
                    // order keeps its existing dstype.
                    if (model.membertypeid != 0)
                    {
                        model.checkoutreq.dstype = 3;
                        model.dstype = model.checkoutreq.dstype;
                    }
                    model.discountInfos = "";
                }

                // Rebuilt on every run. Each selected id goes through int.Parse, so ids must be
                // integer strings, for example ["12","40"] becomes [12, 40], or a FormatException
                // escapes.
                model.billDiscountlist = new List<int>();
                if (SelectedPromotionIds != null && SelectedPromotionIds.Count > 0)
                {
                    foreach (var item in SelectedPromotionIds)
                    {
                        model.billDiscountlist.Add(int.Parse(item));
                    }
                }
            }
        }

        /// <summary>
        /// 获取优惠活动
        /// </summary>
        private void getMarketingbaseinfoVoid()
        {
            // Null when the API call threw, because ServiceClass catches every exception.
            var resModel = ServiceCls.getMarketingbaseinfo();
            // Only code "0" with a non-empty list keeps any data. Every other outcome sets
            // promotionArray to "", so the next calculation tries the fetch again.
            if (resModel != null && resModel.code == "0")
            {
                if (resModel.list != null && !string.IsNullOrEmpty(resModel.list.ToString()))
                {
                    try
                    {
                        // The list is serialized back into a JSON string held in the shared static
                        // field that both calculation paths read.
                        ModelsClass.promotionArray = JsonConvert.SerializeObject(resModel.list);
                    }
                    catch (Exception ex)
                    {
                        ModelsClass.promotionArray = "";
                        CommonsClass.WriteLog("promo-onPostExecute", ex.Message + ex.StackTrace);
                    }
                }
                else
                {
                    ModelsClass.promotionArray = "";
                }
            }
            else
            {
                ModelsClass.promotionArray = "";
            }
        }

        /// <summary>
        /// 是否有优惠信息,没有则接口查询
        /// </summary>
        private void CheckPromotionArray()
        {
            // An empty string triggers a fetch on every call, so with no definitions each
            // calculation makes one API request.
            if (string.IsNullOrEmpty(ModelsClass.promotionArray))
            {
                Execute("getMarketingbaseinfo");
            }
        }

        /// <summary>
        /// 中餐- 设置
        // 快餐- 设置
        /// </summary>
        private static discountInfosClass setDiscountInfosCls(ref promotions promotionsTmp, PromotionResult PromotionResultTmp)
        {
            // Copies the three summary amounts, then builds one promotions entry for each rule
            // result whose promoDiscountPrice is non-zero. pid and rule_name are copied only when
            // those properties exist in promotionJson.
            discountInfosClass promotionTmp = new discountInfosClass();
            promotionTmp.summary = new summary();
            promotionTmp.summary.total_price = PromotionResultTmp.summary.total_price;
            promotionTmp.summary.promo_price = PromotionResultTmp.summary.promo_price;
            promotionTmp.summary.promo_discount = PromotionResultTmp.summary.promo_discount;
            promotionTmp.promotions = new List<promotions>();
            foreach (RuleExecutorResult rer in PromotionResultTmp.promotions)
            {
                if (rer.promoDiscountPrice != 0)
                {
                    // The cast requires promotionJson to parse as a JSON object; an array or plain
                    // value makes it throw.
                    JObject promotionObj = (JObject)JsonConvert.DeserializeObject(rer.promotionJson);
                    promotionsTmp = new promotions();
                    if (promotionObj.Property("pid") != null)
                        promotionsTmp.pid = promotionObj["pid"].ToString();
                    if (promotionObj.Property("rule_name") != null)
                        promotionsTmp.rule_name = promotionObj["rule_name"].ToString();
                    promotionsTmp.promoDiscountPrice = rer.promoDiscountPrice;
                    //role_rank大于0的优惠方案标记为操作方式1
                    if (promotionObj.Property("role_rank") != null && !string.IsNullOrEmpty(promotionObj["role_rank"].ToString()) && int.Parse(promotionObj["role_rank"].ToString()) > 0)
                    {
                        promotionsTmp.operation_mode = 1;
                    }
                    promotionTmp.promotions.Add(promotionsTmp);
                }
                // Checked even when the rule's discount is 0. Each rule that has dishes replaces
                // promotions_dishs, so only the last such rule's dishes remain in the result.
                if (rer.promoDishes != null && rer.promoDishes.Count > 0)
                {
                    List<promotions_dishs> promotions_dishs = new List<promotions_dishs>();
                    foreach (var PromotionItem in rer.promoDishes)
                    {
                        promotions_dishs.Add(new promotions_dishs { dishesno = PromotionItem.dishesno, dishesname = PromotionItem.dishesname, count = PromotionItem.count, orgprice = PromotionItem.orgprice });
                    }
                    promotionTmp.promotions_dishs = promotions_dishs;
                }
            }
            return promotionTmp;
        }

        /// <summary>
        /// Merges a dish into the list by its dishesno key. An existing entry keeps the higher of
        /// the two prices and adds the quantity. For example, 1.5 at 10 plus 2 at 12 gives 3.5 at
        /// 12. A new key appends a fresh DishesBean.
        /// </summary>
        private void SetdishList(List<DishesBean> dishList, string dishesno, string dishesname, double pricea, double count)
        {
            try
            {
                if (dishList == null)
                {
                    dishList = new List<DishesBean>();
                }
                if (dishList.Where(o => o.dishesno == dishesno).Count() > 0)
                {
                    foreach (DishesBean DishesBean in dishList)
                    {
                        if (DishesBean.dishesno == dishesno)
                        {
                            if (DishesBean.orgprice < pricea)
                                DishesBean.setOrgprice(pricea);
                            // The sum is rounded to two decimals away from zero, for example 1.333
                            // + 1 gives 2.33.
                            DishesBean.count = Math.Round(DishesBean.count + count, 2, MidpointRounding.AwayFromZero);
                            break;
                        }
                    }
                }
                else
                {
                    DishesBean dishes = new DishesBean();
                    dishes.setDishesno(dishesno);
                    dishes.setDishesname(dishesname);
                    dishes.setOrgprice(pricea);
                    dishes.setCount(count);
                    dishList.Add(dishes);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 设置加载OrderByTableForm界面的数据
        /// </summary>
        private void SetgetMenuByTableModelTmpValue(getMenuByTableModel getMenuByTableModelTmp, PromotionResult PromotionResultTmp, double discountAmount)
        {
            //有优惠
            if (PromotionResultTmp.summary.promo_discount != 0)
            {
                if (getMenuByTableModelTmp.dstype == 3 && getMenuByTableModelTmp.discountamount != 0)
                {
                    // When the order already had dstype 3 with a non-zero discount, totalconsume
                    // is rebuilt from the static getMenuByTableClone snapshot plus that discount.
                    // The resource text str_Member2 is also removed from every dish name.
                    getMenuByTableModelTmp.totalconsume = Math.Round(getFormReturnsCls.getMenuByTableClone.totalconsume + getMenuByTableModelTmp.discountamount, 2, MidpointRounding.AwayFromZero);
                    //把取消会员的菜放开
                    foreach (var item in getMenuByTableModelTmp.list)
                    {
                        if (!string.IsNullOrEmpty(item.dishesname) && item.dishesname.Contains(Application.Current.TryFindResource("str_Member2").ToString()))
                        {
                            item.dishesname = item.dishesname.Replace(Application.Current.TryFindResource("str_Member2").ToString(), "");
                        }
                    }
                }
                // The promotion replaces the earlier discount type; name and reason both take the
                // str_strSpecialoffer resource text.
                getMenuByTableModelTmp.dstype = 5;
                getMenuByTableModelTmp.discountreason = Application.Current.TryFindResource("str_strSpecialoffer").ToString();
                getMenuByTableModelTmp.discountname = Application.Current.TryFindResource("str_strSpecialoffer").ToString();
                //优惠金额大于订单金额，则把订单金额赋值给它
                if (PromotionResultTmp.summary.promo_discount > getMenuByTableModelTmp.totalconsume)
                {
                    // Caps the discount at the order total, for example promo 80 against
                    // totalconsume 50 gives discountamount 50. totalconsume here is the value
                    // before the recomputation below.
                    getMenuByTableModelTmp.discountamount = Math.Round(getMenuByTableModelTmp.totalconsume, 2, MidpointRounding.AwayFromZero);
                }
                else
                {
                    getMenuByTableModelTmp.discountamount = Math.Round(PromotionResultTmp.summary.promo_discount, 2, MidpointRounding.AwayFromZero);
                }
            }
            else//没有优惠
            {
                // No promotion and no carried discount: if the snapshot had dstype 3, its discount
                // fields are restored and its list is cloned item by item; otherwise the discount
                // fields are cleared.
                if (discountAmount == 0)
                {
                    if (getFormReturnsCls.getMenuByTableClone.dstype == 3)
                    {
                        getMenuByTableModelTmp.discountamount = getFormReturnsCls.getMenuByTableClone.discountamount;
                        getMenuByTableModelTmp.dstype = getFormReturnsCls.getMenuByTableClone.dstype;
                        getMenuByTableModelTmp.discountname = getFormReturnsCls.getMenuByTableClone.discountname;
                        getMenuByTableModelTmp.discountreason = getFormReturnsCls.getMenuByTableClone.discountreason;
                        if (getFormReturnsCls.getMenuByTableClone != null && getFormReturnsCls.getMenuByTableClone.list != null)
                            getMenuByTableModelTmp.list = getFormReturnsCls.getMenuByTableClone.list.Select(item => (getMenuByTableMenuListItem)item.Clone()).ToList();
                    }
                    else
                    {
                        getMenuByTableModelTmp.dstype = 0;
                        getMenuByTableModelTmp.discountreason = "";
                        getMenuByTableModelTmp.discountname = "";
                        getMenuByTableModelTmp.discountamount = 0;

                    }
                }
                else
                {
                    // With a carried discount_amount and no promotion, the discount fields are
                    // always cleared; the carried amount is still subtracted below.
                    getMenuByTableModelTmp.dstype = 0;
                    getMenuByTableModelTmp.discountreason = "";
                    getMenuByTableModelTmp.discountname = "";
                    getMenuByTableModelTmp.discountamount = 0;
                }
            }

            // Example: consume 100, discountamount 15, carried discountAmount 5 and every other
            // deduction 0 gives 100 - 15 - 5 = 80.00.
            getMenuByTableModelTmp.totalconsume = Math.Round(getMenuByTableModelTmp.consume - getMenuByTableModelTmp.handlechangeamount - getMenuByTableModelTmp.freeamount - getMenuByTableModelTmp.discountscheme - getMenuByTableModelTmp.discountamount - getMenuByTableModelTmp.specialoffer - getMenuByTableModelTmp.buyagainsale - getMenuByTableModelTmp.dicountamount - discountAmount, 2, MidpointRounding.AwayFromZero);
            // Orders on the table number FastFoodClass.KCtableNo keep the two-decimal total and
            // their changeamount is left unchanged.
            if (getMenuByTableModelTmp.tableno != FastFoodClass.KCtableNo)
            {
                double fee = getMenuByTableModelTmp.totalconsume;
                // Example for 23.45: mode 1 gives 24, mode 2 gives 23, mode 3 gives 23, mode 4
                // gives 23.5 and mode 7 gives 23.4. Mode 6 and any unlisted value fall to the
                // two-decimal default.
                switch (Public.chineseFoodJejdValue)
                {
                    //向上取整到元
                    case 1:
                        getMenuByTableModelTmp.totalconsume = Math.Ceiling(getMenuByTableModelTmp.totalconsume);
                        break;
                    //向下取整到元
                    case 2:
                        getMenuByTableModelTmp.totalconsume = Math.Floor(getMenuByTableModelTmp.totalconsume);
                        break;
                    //四舍五入到元
                    case 3:
                        // Rounds as decimal, then turns it back into a double by parsing its "F2"
                        // string.
                        getMenuByTableModelTmp.totalconsume = double.Parse(Math.Round(Convert.ToDecimal(getMenuByTableModelTmp.totalconsume), 0, MidpointRounding.AwayFromZero).ToString("F2"));
                        break;
                    //四舍五入到角
                    case 4:
                        getMenuByTableModelTmp.totalconsume = double.Parse(Math.Round(Convert.ToDecimal(getMenuByTableModelTmp.totalconsume), 1, MidpointRounding.AwayFromZero).ToString("F2"));
                        break;
                    //四舍五入到分
                    case 5:
                        getMenuByTableModelTmp.totalconsume = double.Parse(Math.Round(Convert.ToDecimal(getMenuByTableModelTmp.totalconsume), 2, MidpointRounding.AwayFromZero).ToString("F2"));
                        break;
                    //向下取整到角
                    case 7:
                        // Done in double arithmetic: 23.45 times 10 is 234.5, floored to 234,
                        // divided by 10 gives 23.4.
                        getMenuByTableModelTmp.totalconsume = Math.Floor(getMenuByTableModelTmp.totalconsume * 10) / 10;
                        break;
                    default:
                        getMenuByTableModelTmp.totalconsume = double.Parse(Math.Round(Convert.ToDecimal(getMenuByTableModelTmp.totalconsume), 2, MidpointRounding.AwayFromZero).ToString("F2"));
                        break;
                }
                // fee holds the total before rounding, so with 23.45 mode 2 gives changeamount
                // 0.45 and mode 1 gives -0.55.
                getMenuByTableModelTmp.changeamount = Math.Round(fee - getMenuByTableModelTmp.totalconsume, 2, MidpointRounding.AwayFromZero);
            }
        }
    }

    /// <summary>
    /// Thin wrapper over ApiClass for the promotion-definition request.
    /// </summary>
    public class ServiceClass
    {
        ApiClass ApiCls = new ApiClass();

        /// <summary>
        /// 查询优惠活动
        /// </summary>
        /// <returns></returns>
        public getMarketingbaseinfoReturnModel getMarketingbaseinfo()
        {
            try
            {
                // Any exception becomes a null return, which getMarketingbaseinfoVoid treats the
                // same as a failed response.
                return ApiCls.getMarketingbaseinfo(false);
            }
            catch
            {
                return null;
            }
        }
    }
}
