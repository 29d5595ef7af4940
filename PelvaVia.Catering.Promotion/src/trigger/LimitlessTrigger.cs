/*
 * Matches every order line that still has an untaken quantity into one group, runs the promotion's
 * executor once on that group, and then clears the per-dish marks. Matching and executing share
 * state through the dishes themselves. matchOnce sets each dish's matched flag, and the executor's
 * base helpers count only flagged dishes, so matching must come before execution and clearing must
 * come after it.
 */
using System.Collections.Generic;
using PelvaVia.Catering.Promotion.bean;
using PelvaVia.Catering.Promotion.ruleexecutor;
using PelvaVia.Catering.Promotion.utils;

namespace PelvaVia.Catering.Promotion.trigger
{
    /// <summary>
    /// Trigger with no dish condition. Every untaken dish matches.
    /// </summary>
    public class LimitlessTrigger<T> : BaseTrigger<T>
    {

        public LimitlessTrigger(PromotionBean<T> promotionInfo)
            : base(promotionInfo)
        {

        }

        /// <summary>
        /// Same flow as the fixed group trigger. The marks are always cleared at the end so later
        /// promotions rematch from scratch.
        /// </summary>
        public override List<RuleExecutorResult> matchAndExecNew(List<DishesBean> allDishList)
        {
            BaseRuleExecutor<T> ruleExecutor = RuleExecutorFactory.genExecutor<T>(this.promotionInfo);

            List<RuleExecutorResult> resultList = new List<RuleExecutorResult>();
            TriggerAllMatchedInfo matchedInfo = null;
            // Only these three modes are handled. Any other trigger mode adds no result, but its
            // marks are still cleared below.
            switch (promotionInfo.getTrigger_mode())
            {
                //活动内触发器除原来指定商品的都算同一组
                case TriggerConst.MODE_ONCE_IN_PROMOTION:
                    matchedInfo = matchOnce(allDishList);
                    if (matchedInfo.isMatched())
                    {
                        // The matched flags set by matchOnce are still in place here. Clearing
                        // them before this call would make the executor's untaken totals come out
                        // as 0.
                        resultList.Add(ruleExecutor.execByGroup(allDishList, matchedInfo));
                        if (!isContinueNextPromotion())
                        {
                            //不继续下一个活动时，标记所有活动商品为已抢占
                            this.markLocalTakenToExclusive(allDishList);
                        }
                    }
                    break;
                //购物车内触发器
                case TriggerConst.MODE_ONCE_IN_CART:
                    matchedInfo = matchOnce(allDishList);
                    if (matchedInfo.isMatched())
                    {
                        resultList.Add(ruleExecutor.execByGroup(allDishList, matchedInfo));
                        // Cart mode calls markMatchedToExclusive, where the other two modes call
                        // markLocalTakenToExclusive.
                        if (!isContinueNextPromotion())
                        {
                            //不继续下一个活动时，标记所有活动商品为已抢占
                            this.markMatchedToExclusive(allDishList);
                        }
                    }
                    break;
                //不可重叠、可叠加的触发器需一组匹配到执行一组
                case TriggerConst.MODE_REPEAT_BY_PROMOTION:
                    // The steps are identical to promotion mode. The only difference is that
                    // matchOnce leaves the matched times uncapped for this mode.
                    matchedInfo = matchOnce(allDishList);
                    if (matchedInfo.isMatched())
                    {
                        resultList.Add(ruleExecutor.execByGroup(allDishList, matchedInfo));
                        if (!isContinueNextPromotion())
                        {
                            //不继续下一个活动时，标记所有活动商品为已抢占
                            this.markLocalTakenToExclusive(allDishList);
                        }
                    }
                    break;
            }

            // Clearing runs on every path, including when nothing matched or the mode was
            // unhandled.
            clearMatched(allDishList);
            clearLocalTaken(allDishList);
            return resultList;
        }

        /**
	 * 单次匹配，返回单次匹配结果
	 * @param allDishList
	 * @return
	 */
        public TriggerAllMatchedInfo matchOnce(List<DishesBean> allDishList)
        {

            // Keys are dish numbers and values are untaken quantities.
            IDictionary<string, double> matchedItems = new Dictionary<string, double>();
            double matchedPrice = 0;
            double matchedNum = 0;
            foreach (DishesBean dishesItem in allDishList)
            {
                double dishesUntakenNum = getUntakenNum(dishesItem);
                // Lines with zero or negative untaken quantity are skipped and stay unflagged, so
                // the executor ignores them.
                if (dishesUntakenNum <= 0)
                {
                    continue;
                }
                else
                {

                    dishesItem.setIsMatched(1);
                    // Lines that share a dish number are summed under one key.
                    double existingNum;
                    matchedItems.TryGetValue(dishesItem.getDishesno(), out existingNum);
                    matchedItems[dishesItem.getDishesno()] = ArithHelper.add(existingNum, dishesUntakenNum);
                    // The times are the summed untaken quantity, which need not be whole. Lines
                    // with 2 and 1.5 untaken give 3.5 times in repeat mode, and 1 time in every
                    // other mode.
                    matchedNum = ArithHelper.add(matchedNum, dishesUntakenNum);
                    // Adds the unit price once per line, not multiplied by the quantity.
                    matchedPrice = ArithHelper.add(matchedPrice, dishesItem.getOrgprice());
                }
            }

            // Only repeat mode may apply once per untaken unit. The other modes apply exactly
            // once.
            if (matchedNum > 1 && promotionInfo.getTrigger_mode() != TriggerConst.MODE_REPEAT_BY_PROMOTION)
            {
                matchedNum = 1;
            }

            TriggerAllMatchedInfo matchedInfo = new TriggerAllMatchedInfo();
            // With no untaken lines this gives false, 0 times and an empty item map.
            matchedInfo.setMatched((matchedNum > 0) ? true : false);
            matchedInfo.setMatchedTimes(matchedNum);

            // The whole cart forms a single group, so the list always holds exactly one map.
            List<IDictionary<string, double>> matchedItemsList = new List<IDictionary<string, double>>();
            matchedItemsList.Add(matchedItems);
            matchedInfo.setMatchedItems(matchedItemsList);

            return matchedInfo;
        }
    }
}
