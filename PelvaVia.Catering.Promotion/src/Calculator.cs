/*
 * Works out the total promotion discount for one order by applying promotions, given as JSON array
 * text, to the order's dishes. The constructor fixes the order total, either as given or summed
 * from the dishes. calc gets the candidate promotions from getPromos and sorts them by their sort
 * value. It skips those whose business, brand or shop does not match the organisation info, and
 * hands each remaining one to getPromotion, which wraps it in a typed Promotion that does the rule
 * work. The per-promotion discounts are added, capped at the order total, and logged with the
 * result.
 */
using PelvaVia.Catering.Promotion.bean;
using PelvaVia.Catering.Promotion.bean.ruledata;
using PelvaVia.Catering.Promotion.trigger;
using PelvaVia.Catering.Promotion.utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelvaVia.Catering.Promotion
{
    public class Calculator
    {
        /// <summary>
        /// JSON array text holding both automatic promotions (role_rank of zero or less) and
        /// selectable ones (role_rank above zero).
        /// </summary>
        private string mPromotionInfo;
        private MemberBean mMemberInfo;
        private List<DishesBean> mDishesList;
        private double mTotalPrice;
        private List<int> mSource;
        private OgnInfo mOgnInfo;
        /// <summary>
        /// JSON array text of manually offered promotions; when non-empty it replaces the
        /// selectable entries of mPromotionInfo.
        /// </summary>
        private string mManualPromotionInfo;
        /// <summary>
        /// pid values chosen by the user, compared as strings with each promotion's pid.
        /// </summary>
        private List<string> mSelectedPromotionIds;

        public Calculator(CalculatorParam param)
        {

            mPromotionInfo = param.promotionInfo;
            mMemberInfo = param.memberInfo;
            mDishesList = param.dishesList;
            mSource = param.sourceList;
            mOgnInfo = param.ognInfo;
            mManualPromotionInfo = param.manualPromotionInfo;
            mSelectedPromotionIds = param.selectedPromotionIds;

            // A negative totalPrice means no total was supplied, so it is summed from original
            // price times count. For example, dishes at 12.5×2 and 8×1 give 33. A total of zero is
            // kept as given.
            if (param.totalPrice < 0)
            {
                foreach (DishesBean dishes in mDishesList)
                {
                    mTotalPrice = ArithHelper.add(mTotalPrice, ArithHelper.mul(dishes.getOrgprice(), dishes.getCount()));
                }
            }
            else
            {
                mTotalPrice = param.totalPrice;
            }

        }

        public PromotionResult calc()
        {
            // The summary starts at full price with zero discount, so an order with no applicable
            // promotion reports its whole total.
            PromotionResult promotionResult = new PromotionResult();
            PromotionResultSummaryBean promotionResultSummaryBean = new PromotionResultSummaryBean();
            promotionResultSummaryBean.setTotal_price(mTotalPrice);
            promotionResultSummaryBean.setPromo_price(mTotalPrice);
            promotionResultSummaryBean.setPromo_discount(0);

            List<RuleExecutorResult> ruleExecutorList = new List<RuleExecutorResult>();
            JArray promotionJArray = getPromos();
            List<JObject> promotionObjectList = new List<JObject>();
            if (promotionJArray != null && promotionJArray.Count > 0)
            {
                //排序
                promotionJArray = new JArray(promotionJArray.OrderBy(x => { return x["sort"]; }));

                foreach (JObject obj in promotionJArray)
                {
                    promotionObjectList.Add(obj);
                }
            }
            if (promotionObjectList.Count > 0)
            {
                foreach (JObject promotion in promotionObjectList)
                {

                    // 检查品牌、门店
                    if (mOgnInfo != null)
                    {
                        if (mOgnInfo.getBusiness_id() != null && promotion.Property("business_id") != null)
                        {
                            if (!promotion["business_id"].ToString().Equals(mOgnInfo.getBusiness_id()))
                            {
                                WriteLog("promo-o", "验证商户");
                                continue;
                            }
                        }
                        if (mOgnInfo.getBrand_id() != null && promotion.Property("brand_id") != null)
                        {
                            if (!promotion["brand_id"].ToString().Equals(mOgnInfo.getBrand_id()))
                            {
                                WriteLog("promo-o", "验证品牌");
                                continue;
                            }
                        }
                        if (mOgnInfo.getShop_id() != null && promotion.Property("shop_ids") != null)
                        {
                            // The current shop id must appear in shop_ids; an empty array matches
                            // nothing, so the promotion is skipped.
                            JArray shopIds = promotion["shop_ids"] as JArray;
                            bool shopIdMatch = false;
                            foreach (JToken shopId in shopIds)
                            {
                                if (shopId.ToString().Equals(mOgnInfo.getShop_id()))
                                {
                                    shopIdMatch = true;
                                    break;
                                }
                            }
                            if (!shopIdMatch)
                            {
                                WriteLog("promo-o", "验证门店");
                                continue;
                            }
                        }
                    }


                    // A promotion that throws while being evaluated is dropped and contributes no
                    // discount, and the remaining promotions still run.
                    try
                    {

                        RuleExecutorResult ruleExecutorResult = getPromotion(promotion);

                        if (ruleExecutorResult != null)
                        {
                            ruleExecutorList.Add(ruleExecutorResult);
                            // Discounts accumulate across promotions. A null result, which
                            // getPromotion returns for the coupon-buy type, adds nothing.
                            promotionResultSummaryBean.setPromo_discount(ArithHelper.add(promotionResultSummaryBean.getPromo_discount(), ruleExecutorResult.getPromoDiscountPrice()));
                        }

                    }
                    catch (Exception)
                    {
                    }

                }
            }
            // Worked cap: a total of 50 with discounts of 30 and 25 sums to 55, which is cut to
            // 50, so promo_price becomes 0.
            if (promotionResultSummaryBean.getPromo_discount() > mTotalPrice)
            {
                promotionResultSummaryBean.setPromo_discount(mTotalPrice);
            }
            promotionResultSummaryBean.setPromo_price(ArithHelper.add(mTotalPrice, -promotionResultSummaryBean.getPromo_discount()));
            promotionResult.setPromotions(ruleExecutorList);
            promotionResult.setSummary(promotionResultSummaryBean);

            WriteLog("promo", JsonConvert.SerializeObject(promotionResult));
            return promotionResult;
        }

        /// <summary>
        /// Builds the list of promotions to apply. Every entry in mPromotionInfo whose role_rank is
        /// zero or less goes in unconditionally. Selectable entries are added only when their pid
        /// is in mSelectedPromotionIds.
        /// </summary>
        private JArray getPromos()
        {
            JArray promotionObjectList = new JArray();

            JArray promotionList = CommonsClass.AnalayJsonStringMiddleBracketsToJArray(mPromotionInfo);
            if (promotionList != null)
            {
                foreach (JObject promotion in promotionList)
                {
                    if (promotion != null && promotion.Property("role_rank") != null && !string.IsNullOrEmpty(promotion["role_rank"].ToString()))
                    {
                        if (int.Parse(promotion["role_rank"].ToString()) <= 0)
                        {
                            promotionObjectList.Add(promotion);
                        }
                    }
                }
            }
            // When the manual text is non-empty, selectable promotions come only from it, and
            // role_rank above zero entries of mPromotionInfo are ignored even if their pid was
            // selected. With no selected ids, no manual entries are added.
            if (!string.IsNullOrEmpty(mManualPromotionInfo))
            {
                if (mSelectedPromotionIds != null && mSelectedPromotionIds.Count() > 0)
                {
                    JArray manualPromotionList = CommonsClass.AnalayJsonStringMiddleBracketsToJArray(mManualPromotionInfo);
                    if (manualPromotionList != null)
                    {
                        foreach (JObject manualPromotion in manualPromotionList)
                        {
                            if (manualPromotion != null && manualPromotion.Property("pid") != null)
                            {
                                if (mSelectedPromotionIds.Contains(manualPromotion["pid"].ToString()))
                                {
                                    promotionObjectList.Add(manualPromotion);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                if (promotionList != null)
                {
                    foreach (JObject promotion in promotionList)
                    {
                        if (promotion != null && promotion.Property("role_rank") != null && !string.IsNullOrEmpty(promotion["role_rank"].ToString()) && int.Parse(promotion["role_rank"].ToString()) > 0 && promotion.Property("pid") != null && !string.IsNullOrEmpty(promotion["pid"].ToString()) && mSelectedPromotionIds != null && mSelectedPromotionIds.Count() > 0 && mSelectedPromotionIds.Contains(promotion["pid"].ToString()))
                        {
                            promotionObjectList.Add(promotion);
                        }
                    }
                }
            }
            return promotionObjectList;
        }

        /// <summary>
        /// Picks the rule-data type from the type field. Increase-buy uses IncreaseBuyRuleDataBean,
        /// coupon-buy returns null, and every other type, including a missing one (left as an empty
        /// string), uses NumberRuleDataBean. The JObject is turned into PromotionBean&lt;T&gt; by
        /// serializing it and deserializing the text.
        /// </summary>
        private RuleExecutorResult getPromotion(JObject promotion)
        {
            string type = "";
            if (promotion.Property("type") != null)
            {
                type = promotion["type"].ToString();
            }
            WriteLog("promo-type", type);

            RuleExecutorResult ruleExecutorResult = null;

            if (type.Equals(ruleexecutor.RuleExecutorKeys.EXEC_COUPON_BUY))
            {
                return null;
            }
            else if (type.Equals(ruleexecutor.RuleExecutorKeys.EXEC_INCREASE_BUY))
            {
                Promotion<IncreaseBuyRuleDataBean> promotionInfo = new Promotion<IncreaseBuyRuleDataBean>(JsonConvert.DeserializeObject<PromotionBean<IncreaseBuyRuleDataBean>>(JsonConvert.SerializeObject(promotion)), mMemberInfo, mSource);

                // mDishesList is passed by reference, so dish price changes made by this promotion
                // are seen by the promotions evaluated after it.
                ruleExecutorResult = promotionInfo.calc(mDishesList, mTotalPrice);
            }
            else
            {


                Promotion<NumberRuleDataBean> promotionInfo = new Promotion<NumberRuleDataBean>(JsonConvert.DeserializeObject<PromotionBean<NumberRuleDataBean>>(JsonConvert.SerializeObject(promotion)), mMemberInfo, mSource);

                ruleExecutorResult = promotionInfo.calc(mDishesList, mTotalPrice);
            }
            return ruleExecutorResult;
        }

        /// <summary>
        /// Entries are written under the Calculator name, with contentType joined directly to the
        /// content and no separator.
        /// </summary>
        private void WriteLog(string contentType, string content)
        {
            CommonsClass.WriteLog("Calculator", contentType + content);
        }

    }
}
