/*
 * Checks a promotion's trigger rules against the dish list and runs the promotion's rule executor
 * once every rule matches. matchAndExecNew calls matchNew, which sends each rule to one of four
 * matchers chosen by trigger mode (repeat or once) and condition type (subtotal or quantity). The
 * matchers write matched quantities onto dishes through setIsMatched, and the two whole-matchers
 * can split a dish by lowering its count and appending a clone under a prefixed number to the
 * caller's list. On a full match the executor receives that mutated list and the combined info,
 * the dishes may be marked exclusive, and clearMatched and clearLocalTaken then run on the list.
 */
using System;
using System.Collections.Generic;
using PelvaVia.Catering.Promotion.bean;
using PelvaVia.Catering.Promotion.ruleexecutor;
using PelvaVia.Catering.Promotion.utils;

namespace PelvaVia.Catering.Promotion.trigger
{
    public class FixDishGroupTrigger<T> : BaseTrigger<T>
    {

        public FixDishGroupTrigger(PromotionBean<T> promotionInfo)
            : base(promotionInfo)
        {

        }

        public override List<RuleExecutorResult> matchAndExecNew(List<DishesBean> allDishList)
        {

            // Built from the same promotion before matching; execByGroup is reached only when
            // matchNew reports every rule matched.
            BaseRuleExecutor<T> ruleExecutor = RuleExecutorFactory.genExecutor<T>(this.promotionInfo);

            List<RuleExecutorResult> result = new List<RuleExecutorResult>();
            TriggerAllMatchedInfo matchedInfo = null;
            // Modes 1 and 3 mark with markLocalTakenToExclusive, mode 2 with
            // markMatchedToExclusive, each only when isContinueNextPromotion is false; any other
            // mode matches nothing and returns an empty list.
            switch (promotionInfo.getTrigger_mode())
            {
                //活动内触发器除原来指定商品的都算同一组
                case TriggerConst.MODE_ONCE_IN_PROMOTION:
                    matchedInfo = matchNew(allDishList);
                    if (matchedInfo.isMatched())
                    {
                        RuleExecutorResult executorResult = ruleExecutor.execByGroup(allDishList, matchedInfo);
                        result.Add(executorResult);
                        if (!isContinueNextPromotion())
                        {
                            //不继续下一个活动时，标记所有活动商品为已抢占
                            this.markLocalTakenToExclusive(allDishList);
                        }
                    }

                    break;
                //购物车内触发器
                case TriggerConst.MODE_ONCE_IN_CART:
                    matchedInfo = matchNew(allDishList);
                    if (matchedInfo.isMatched())
                    {
                        RuleExecutorResult executorResult = ruleExecutor.execByGroup(allDishList, matchedInfo);
                        result.Add(executorResult);
                        if (!isContinueNextPromotion())
                        {
                            //不继续下一个活动时，标记所有活动商品为已抢占
                            this.markMatchedToExclusive(allDishList);
                        }
                    }
                    break;
                //不可重叠、可叠加的触发器需一组匹配到执行一组
                case TriggerConst.MODE_REPEAT_BY_PROMOTION:
                    matchedInfo = matchNew(allDishList);
                    if (matchedInfo.isMatched())
                    {
                        RuleExecutorResult executorResult = ruleExecutor.execByGroup(allDishList, matchedInfo);
                        result.Add(executorResult);
                        if (!isContinueNextPromotion())
                        {
                            //不继续下一个活动时，标记所有活动商品为已抢占
                            this.markLocalTakenToExclusive(allDishList);
                        }
                    }
                    break;
            }

            // Runs after every mode, matched or not, before the result is returned.
            clearMatched(allDishList);
            clearLocalTaken(allDishList);
            return result;
        }

        public TriggerAllMatchedInfo matchNew(List<DishesBean> allDishList)
        {
            List<IDictionary<string, double>> result = new List<IDictionary<string, double>>();
            List<double> matchedArr = new List<double>();
            double matchedCount = 0;

            List<TriggerMatchedInfo> tmInfoList = new List<TriggerMatchedInfo>();

            // Rules run in order against the same list, so count changes and appended split
            // entries left by one rule are seen by the next.
            foreach (TriggerDataBean triggerRule in this.triggerData)
            {
                TriggerMatchedInfo tmInfo = null;

                int triggerMode = promotionInfo.getTrigger_mode();
                // Mode 3 uses the whole-matchers, which take every full multiple of the condition
                // and may split dishes; the other modes use the once-matchers, which match at most
                // one dish per rule.
                if (triggerMode == TriggerConst.MODE_REPEAT_BY_PROMOTION)
                {
                    switch (triggerRule.getConditions().getType())
                    {
                        case "by_subtotal":
                            tmInfo = matchWholeByMoney(triggerRule, allDishList);
                            break;
                        case "by_qty":
                            tmInfo = matchWholeByCount(triggerRule, allDishList);
                            break;
                    }
                }
                else
                {
                    switch (triggerRule.getConditions().getType())
                    {
                        case "by_subtotal":
                            tmInfo = matchOnceByMoney(triggerRule, allDishList);
                            break;
                        case "by_qty":
                            tmInfo = matchOnceByCount(triggerRule, allDishList);
                            break;
                    }
                }

                // Each condition type must be one of the two handled, since tmInfo is dereferenced
                // here; the rule's isMatched value goes into matchedArr, and any positive value
                // counts toward matchedCount.
                matchedArr.Add(tmInfo.getIsMatched());
                matchedCount += tmInfo.getIsMatched() > 0 ? 1 : 0;
                result.Add(tmInfo.getMatchedItems());
                tmInfoList.Add(tmInfo);
            }

            //条件没有全部满足条件清空条件
            bool isMatched = matchedCount == this.triggerData.Length;
            if (!isMatched)
            {
                foreach (DishesBean dishesItem in allDishList)
                {
                    dishesItem.setIsMatched(0);
                }
                result.Clear();
                tmInfoList.Clear();
            }

            TriggerAllMatchedInfo matchedInfo = new TriggerAllMatchedInfo();
            matchedInfo.setMatched(isMatched);
            matchedInfo.setMatchedItems(result);
            // matchedArr is not cleared when matching fails, so matched times is still taken from
            // the per-rule values through min.
            matchedInfo.setMatchedTimes(min(matchedArr));
            matchedInfo.setTriggerMatchedInfoList(tmInfoList);

            return matchedInfo;
        }

        /**
	 * 按件数匹配，购物车需要
	 * @param triggerDataItem
	 * @param allDishList
	 * @return
	 */
        public TriggerMatchedInfo matchOnceByCount(TriggerDataBean triggerDataItem, List<DishesBean> allDishList)
        {

            int isMatched = 0;
            double matchedCount = 0;
            IDictionary<string, double> matchedItems = new Dictionary<string, double>();

            double minNum = 0;
            try
            {
                // If the value does not parse, minNum stays 0, so the first group dish with any
                // free quantity matches with a quantity of 0.
                minNum = double.Parse(triggerDataItem.getConditions().getValue());
            }
            catch (Exception)
            {

            }

            // Takes the first dish in list order that is in the rule's data and alone has at least
            // minNum free, records exactly minNum and stops; e.g. minNum 2 over A with 1 free and
            // B with 3 free matches B with 2.
            foreach (DishesBean dishesBean in allDishList)
            {

                double untakenNum = getUntakenNum(dishesBean);

                if (untakenNum <= 0)
                {
                    continue;
                }

                if (!in_array(dishesBean.getDishesno(), triggerDataItem.getData()))
                {
                    continue;
                }

                if (untakenNum < minNum)
                {
                    continue;
                }

                double dishesMatchedNum = minNum;

                dishesBean.setIsMatched(dishesMatchedNum);
                isMatched = 1;
                matchedCount += dishesMatchedNum;
                double murgedMatchedNum = 0;
                if (matchedItems.ContainsKey(dishesBean.getDishesno()))
                {
                    murgedMatchedNum = matchedItems[dishesBean.getDishesno()];
                }
                matchedItems.Add(dishesBean.getDishesno(), ArithHelper.add(murgedMatchedNum, dishesMatchedNum));
                break;
            }

            TriggerMatchedInfo matchedInfo = new TriggerMatchedInfo();
            matchedInfo.setIsMatched(isMatched);
            matchedInfo.setMatchedItems(isMatched > 0 ? matchedItems : null);
            matchedInfo.setTriggerDataItem(triggerDataItem);

            return matchedInfo;
        }

        /**
	 * 按金额匹配，购物车需要
	 * @param triggerDataItem
	 * @param allDishList
	 * @return
	 */
        public TriggerMatchedInfo matchOnceByMoney(TriggerDataBean triggerDataItem, List<DishesBean> allDishList)
        {
            int isMatched = 0;
            IDictionary<string, double> matchedItems = new Dictionary<string, double>();
            // The threshold is the condition value scaled by 0.01 through ArithHelper.mul.
            double mim = ArithHelper.mul(triggerDataItem.getConditions().getValue(), "0.01");

            foreach (DishesBean dishesBean in allDishList)
            {

                double untakenNum = getUntakenNum(dishesBean);

                if (untakenNum <= 0)
                {
                    continue;
                }

                if (!in_array(dishesBean.getDishesno(), triggerDataItem.getData()))
                {
                    continue;
                }

                // A dish qualifies when original price times free quantity reaches the threshold,
                // and it matches the fewest whole units that reach it, e.g. threshold 25, price 10
                // and 4 free give 40, then Math.Ceiling(2.5) = 3 units.
                if (ArithHelper.mul(dishesBean.getOrgprice(), untakenNum) < mim)
                {
                    continue;
                }

                double dishesMatchedNum = Math.Ceiling(ArithHelper.div(mim, dishesBean.getOrgprice()));
                dishesBean.setIsMatched(dishesMatchedNum);

                double murgedMatchedNum = 0;
                if (matchedItems.ContainsKey(dishesBean.getDishesno()))
                {
                    murgedMatchedNum = matchedItems[dishesBean.getDishesno()];
                }
                matchedItems.Add(dishesBean.getDishesno(), ArithHelper.add(murgedMatchedNum, dishesMatchedNum));

                isMatched = 1;
                break;
            }

            TriggerMatchedInfo matchedInfo = new TriggerMatchedInfo();
            matchedInfo.setIsMatched(isMatched);
            matchedInfo.setMatchedItems(isMatched > 0 ? matchedItems : null);
            matchedInfo.setTriggerDataItem(triggerDataItem);

            return matchedInfo;
        }

        /**
	 * 按件数匹配，组合菜单卡需要
	 * @param triggerDataItem
	 * @param allDishList
	 * @return
	 */
        public TriggerMatchedInfo matchWholeByCount(TriggerDataBean triggerDataItem, List<DishesBean> allDishList)
        {

            IDictionary<string, double> matchedItems = new Dictionary<string, double>();
            int isMatched = 0;
            double matchedCount = 0;

            // allUntakenNum starts as the inherited group total and shrinks as quantities are
            // matched; it decides whether a split remainder is matched as well.
            double allUntakenNum = getAllUntakenNum(allDishList, triggerDataItem.getData());

            double minNum = 0;
            try
            {
                minNum = double.Parse(triggerDataItem.getConditions().getValue());
            }
            catch (Exception)
            {

            }

            List<DishesBean> cloneList = new List<DishesBean>();
            foreach (DishesBean dishesBean0 in allDishList)
            {

                DishesBean dishesBean = dishesBean0;
                double untakenNum = getUntakenNum(dishesBean);

                if (untakenNum <= 0)
                {
                    continue;
                }

                if (!in_array(dishesBean.getDishesno(), triggerDataItem.getData()))
                {
                    continue;
                }

                if (untakenNum < minNum)
                {
                    continue;
                }

                // The matched quantity becomes the largest multiple of minNum not above the free
                // quantity, e.g. 5 free with minNum 2 gives 4; a free quantity equal to minNum is
                // matched whole.
                double dishesMatchedNum = untakenNum;
                if (untakenNum > minNum)
                {
                    dishesMatchedNum = untakenNum - untakenNum % minNum;
                    // With a remainder, the original keeps count minus the matched quantity and a
                    // clone takes the matched part; the remainder is also recorded as matched
                    // while the group total exceeds the matched quantity, e.g. total 5 above 4
                    // records A with 1.
                    if (untakenNum > dishesMatchedNum)
                    {
                        dishesBean.setCount(dishesBean.getCount() - dishesMatchedNum);
                        if (allUntakenNum > dishesMatchedNum)
                        {
                            matchedCount += dishesBean.getCount();
                            allUntakenNum -= dishesBean.getCount();
                            dishesBean.setIsMatched(dishesBean.getCount());
                            double murgedMatchedNum0 = 0;
                            if (matchedItems.ContainsKey(dishesBean.getDishesno()))
                            {
                                murgedMatchedNum0 = matchedItems[dishesBean.getDishesno()];
                            }
                            matchedItems[dishesBean.getDishesno()] = ArithHelper.add(murgedMatchedNum0, dishesBean.getCount());
                        }

                        dishesBean = (DishesBean)dishesBean.Clone();
                        // The prefix built from Common.getUUID keeps the clone's key apart from
                        // the original's in matchedItems; getDishno in the executor strips it
                        // again.
                        dishesBean.setDishesno(string.Format("{0}|{1}", Common.getUUID(), dishesBean.getDishesno()));
                        dishesBean.setCount(dishesMatchedNum);
                        cloneList.Add(dishesBean);
                    }
                }

                dishesBean.setIsMatched(dishesMatchedNum);
                matchedCount = ArithHelper.add(matchedCount, dishesMatchedNum);
                allUntakenNum -= dishesMatchedNum;
                double murgedMatchedNum = 0;
                if (matchedItems.ContainsKey(dishesBean.getDishesno()))
                {
                    murgedMatchedNum = matchedItems[dishesBean.getDishesno()];
                }
                matchedItems[dishesBean.getDishesno()] = ArithHelper.add(murgedMatchedNum, dishesMatchedNum);

                // isMatched adds the whole number of minNum multiples in each dish's free
                // quantity, e.g. 5 over 2 adds 2, so it acts as a count of times.
                isMatched += (int)ArithHelper.div(untakenNum, minNum);
            }

            // Clones are appended only after the loop because adding to a List while foreach
            // enumerates it throws InvalidOperationException.
            if (cloneList.Count > 0)
            {
                allDishList.AddRange(cloneList);
            }

            // A matched total that is not a multiple of minNum is trimmed from the last enumerated
            // keys backwards, shrinking or removing entries, e.g. a total of 5 with minNum 2
            // leaves 1, so a last entry of 4 drops to 3.
            double left = matchedCount % minNum;

            if (left > 0 && matchedItems.Count > 0)
            {
                List<string> keys = new List<string>(matchedItems.Keys);
                for (int i = keys.Count - 1; i >= 0; i--)
                {
                    if (left <= 0)
                    {
                        break;
                    }
                    if (matchedItems[keys[i]] > left)
                    {
                        matchedItems[keys[i]] = matchedItems[keys[i]] - left;
                        left = 0;
                    }
                    else
                    {
                        left -= matchedItems[keys[i]];
                        matchedItems.Remove(keys[i]);
                    }
                }
            }

            TriggerMatchedInfo matchedInfo = new TriggerMatchedInfo();
            matchedInfo.setIsMatched(isMatched);
            matchedInfo.setMatchedItems(isMatched > 0 ? matchedItems : null);
            matchedInfo.setTriggerDataItem(triggerDataItem);

            return matchedInfo;
        }

        /**
        * 按金额匹配，组合菜单卡需要
        * @param triggerDataItem
        * @param allDishList
        * @return
        */
        public TriggerMatchedInfo matchWholeByMoney(TriggerDataBean triggerDataItem, List<DishesBean> allDishList)
        {

            IDictionary<string, double> matchedItems = new Dictionary<string, double>();
            int isMatched = 0;

            // The threshold comes from fenToYuan on the condition value with a scale of 2.
            double mim = ArithHelper.fenToYuan(triggerDataItem.getConditions().getValue(), 2);

            List<DishesBean> cloneList = new List<DishesBean>();
            foreach (DishesBean dishesBean0 in allDishList)
            {
                DishesBean dishesBean = dishesBean0;

                double untakenNum = getUntakenNum(dishesBean);

                if (untakenNum <= 0)
                {
                    continue;
                }

                if (!in_array(dishesBean.getDishesno(), triggerDataItem.getData()))
                {
                    continue;
                }

                double priceSum = ArithHelper.mul(dishesBean.getOrgprice(), untakenNum);
                if (priceSum < mim)
                {
                    continue;
                }

                double dishesMatchedNum = untakenNum;

                // The remainder of priceSum over the threshold is turned into whole units to drop,
                // dropped only when more units than that are free: threshold 25, price 10, 4 free
                // give priceSum 40, remainder 15, one unit dropped, 3 matched.
                double left = priceSum % mim;

                if (left > 0)
                {
                    int minusNum = (int)Math.Floor(left / dishesBean.getOrgprice());
                    if (minusNum > 0 && dishesMatchedNum > minusNum)
                    {
                        dishesMatchedNum -= minusNum;
                    }
                    if (dishesMatchedNum < 0)
                    {
                        dishesMatchedNum = 0;
                    }
                }

                // A dish with units left over keeps count minus the matched quantity while a
                // prefixed clone takes the matched part; in the example the clone gets 3 and only
                // the clone's isMatched is set.
                if (untakenNum > dishesMatchedNum)
                {
                    dishesBean.setCount(dishesBean.getCount() - dishesMatchedNum);
                    dishesBean = (DishesBean)dishesBean.Clone();
                    dishesBean.setDishesno(string.Format("{0}|{1}", Common.getUUID(), dishesBean.getDishesno()));
                    dishesBean.setCount(dishesMatchedNum);
                    cloneList.Add(dishesBean);
                }

                dishesBean.setIsMatched(dishesMatchedNum);

                double murgedMatchedNum = 0;
                if (matchedItems.ContainsKey(dishesBean.getDishesno()))
                {
                    murgedMatchedNum = matchedItems[dishesBean.getDishesno()];
                }
                matchedItems[dishesBean.getDishesno()] = ArithHelper.add(murgedMatchedNum, dishesMatchedNum);
                // Adds how many whole thresholds the dish's full free value covers, e.g. 40 over
                // 25 adds 1.
                isMatched += (int)ArithHelper.div(priceSum, mim);
            }

            if (cloneList.Count > 0)
            {
                allDishList.AddRange(cloneList);
            }

            TriggerMatchedInfo matchedInfo = new TriggerMatchedInfo();
            matchedInfo.setIsMatched(isMatched);
            matchedInfo.setMatchedItems(isMatched > 0 ? matchedItems : null);
            matchedInfo.setTriggerDataItem(triggerDataItem);

            return matchedInfo;
        }


    }
}
