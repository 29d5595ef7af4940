/*
 * Matches a promotion's trigger conditions against the order's dish list and, when every condition
 * holds, runs the promotion's rule executor over the matched dishes. matchAndExecNew is the entry
 * point: it calls matchNew, which picks one matcher per trigger item by trigger mode and by
 * condition type. Mode 3 uses the whole-group matchers, which count how many full groups fit;
 * other modes use the once-matchers, which look for a single group. Each matcher records on every
 * dish how much of it was used through setIsMatched, and the whole-group matchers can split a dish
 * entry into a shorter entry plus clones appended to the list. After execution, matched or locally
 * taken quantities can be moved into takenNum, then isMatched, localTakenNum and promoNum are set
 * back to 0 for the next promotion.
 */
using System;
using System.Collections.Generic;
using PelvaVia.Catering.Promotion.bean;
using PelvaVia.Catering.Promotion.ruleexecutor;
using PelvaVia.Catering.Promotion.utils;

namespace PelvaVia.Catering.Promotion.trigger
{
    /// <summary>
    /// 任意菜品触发，支持分组，任意金额获取任意商品金额，金额菜品，数量菜品，任意数量获取任意商品金额，金额菜品，数量菜品的场景
    /// </summary>
    public class AnyDishGroupTrigger<T>:BaseTrigger<T>
    {

        /// <summary>
        /// 优惠活动构造初始化
        /// </summary>
        /// <param name="promotionInfo">优惠促销视图</param>
        public AnyDishGroupTrigger(PromotionBean<T> promotionInfo)
            : base(promotionInfo)
        {
            
        }


        /// <summary>
        /// 匹配优惠活动，最新匹配模式匹配同时适应任意金额，数量获取任意商品数量，金额并且支持菜品组
        /// </summary>
        /// <returns>优惠活动执行结果</returns>
        public override List<RuleExecutorResult> matchAndExecNew(List<DishesBean> allDishList)
        {
            // The executor is built from the promotion before the mode check, so it exists even
            // for a mode that produces no result.
            BaseRuleExecutor<T> ruleExec = RuleExecutorFactory.genExecutor<T>(promotionInfo);
            List<RuleExecutorResult> execMergeResults = new List<RuleExecutorResult>();

            /*直接循环触发*/
            TriggerAllMatchedInfo triggerMatchInfo = null;
            // A mode other than 1, 2 or 3 falls through the switch, so the method returns an empty
            // list after the reset steps below.
            switch (promotionInfo.getTrigger_mode())
            {
                // Modes 1 and 3 run the same steps here and differ only inside matchNew, where
                // mode 3 selects the whole-group matchers.
                case 1:
                    triggerMatchInfo = matchNew(allDishList);
                    if (triggerMatchInfo.isMatched())
                    {
                        // execByGroup receives the full list, including any clones the whole-group
                        // matchers appended, together with the per-item matched quantities and the
                        // smallest match count.
                        RuleExecutorResult singleResult = ruleExec.execByGroup(allDishList, triggerMatchInfo);
                        execMergeResults.Add(singleResult);
                        // Exclusivity must come before the reset below: markLocalTakenToExclusive
                        // reads localTakenNum and markMatchedToExclusive reads isMatched, and
                        // clearLocalTaken and clearMatched set both to 0.
                        if (!isContinueNextPromotion())
                        {
                            markLocalTakenToExclusive(allDishList);
                        }
                    }
                    break;
                // Mode 2 marks every dish with a non-zero isMatched as fully taken (takenNum =
                // count), so the whole entry, not only its matched part, is closed to later
                // promotions.
                case 2:
                    triggerMatchInfo = matchNew(allDishList);
                    if (triggerMatchInfo.isMatched())
                    {
                        RuleExecutorResult singleResult = ruleExec.execByGroup(allDishList, triggerMatchInfo);
                        execMergeResults.Add(singleResult);
                        if (!isContinueNextPromotion())
                        {
                            markMatchedToExclusive(allDishList);
                        }
                    }
                    break;
                case 3:
                    triggerMatchInfo = matchNew(allDishList);
                    if (triggerMatchInfo.isMatched())
                    {
                        RuleExecutorResult singleResult = ruleExec.execByGroup(allDishList, triggerMatchInfo);
                        execMergeResults.Add(singleResult);
                        if (!isContinueNextPromotion())
                        {
                            markLocalTakenToExclusive(allDishList);
                        }
                    }
                    break;
            }

            /*清空匹配状态，让下次匹配重新匹配，以免影响后续匹配*/
            clearMatched(allDishList);
            // Runs whether or not anything matched; takenNum and any dish splits are left as they
            // are, while isMatched, localTakenNum and promoNum go back to 0.
            clearLocalTaken(allDishList);

            return execMergeResults;

        }


        /// <summary>
        /// 新的匹配模式，适应于N元获取M个商品，同时触发器带菜品组配置的场景
        /// </summary>
        /// <param name="allDishList"></param>
        /// <returns></returns>
        public TriggerAllMatchedInfo matchNew(List<DishesBean> allDishList)
        {
            // Each trigger item is matched against the same shared list, so later items see the
            // count changes and clones left by earlier ones; the promotion matches only when every
            // item matched at least once.
            List<IDictionary<String, double>> matchedItems = new List<IDictionary<String, double>>();
            // matchedTimes holds each item's match count; the smallest becomes the count for the
            // whole promotion, e.g. counts 3 and 2 give 2.
            List<double> matchedTimes = new List<double>();
            List<TriggerMatchedInfo> triggerMatchedInfoList = new List<TriggerMatchedInfo>();
            // Counts the items with a non-zero result; it is compared with triggerData.Length
            // below.
            double matchedTriggerCount = 0;

            foreach (TriggerDataBean triggerDataItem in triggerData)
            {
                TriggerMatchedInfo triggerMatchInfo = null;
                switch (promotionInfo.getTrigger_mode())
                {
                    // Whole-group matchers return how many full groups the list holds; the
                    // once-matchers used by every other mode return 0 or 1.
                    case 3:
                        switch (triggerDataItem.getConditions().getType())
                        {       // 金额满xx触发，需要判断源价格，增加非赠菜品标记

                            // The condition value is in fen for by_subtotal and a plain quantity
                            // for by_qty.
                            case "by_subtotal":
                                triggerMatchInfo = matchWholeByMoney(triggerDataItem, allDishList);
                                break;
                            //数量满xx触发
                            case "by_qty":
                                triggerMatchInfo = matchWholeByCount(triggerDataItem, allDishList);
                                break;
                        }
                        break;
                    default:
                        switch (triggerDataItem.getConditions().getType())
                        {       // 金额满xx触发，需要判断源价格，增加非赠菜品标记

                            case "by_subtotal":
                                triggerMatchInfo = matchOnceByMoney(triggerDataItem, allDishList);
                                break;
                            //数量满xx触发
                            case "by_qty":
                                triggerMatchInfo = matchOnceByCount(triggerDataItem, allDishList);
                                break;
                        }
                        break;
                }



                matchedTimes.Add(triggerMatchInfo.getIsMatched());
                matchedTriggerCount += triggerMatchInfo.getIsMatched() > 0 ? 1 : 0;
                // An item that did not match adds null items here; since any unmatched item fails
                // the whole promotion, the list is cleared below in that case.
                matchedItems.Add(triggerMatchInfo.getMatchedItems());
                triggerMatchedInfoList.Add(triggerMatchInfo);
            }



            /*同时匹配的部分清除本次匹配(只有同时满足才能算匹配)*/
            bool isMatched = matchedTriggerCount == triggerData.Length;
            // One unmatched item undoes the whole attempt: isMatched is reset on every dish and
            // the collected items are dropped, but matchedTimes keeps its entries, so the reported
            // count becomes 0 from the unmatched item.
            if (!isMatched)
            {
                foreach (DishesBean dish in allDishList)
                {
                    dish.setIsMatched(0);
                }
                matchedItems.Clear();
                triggerMatchedInfoList.Clear();
            }

            TriggerAllMatchedInfo triggerAllMatchInfo = new TriggerAllMatchedInfo();
            triggerAllMatchInfo.setMatched(isMatched);
            triggerAllMatchInfo.setMatchedItems(matchedItems);
            // min sorts matchedTimes in place and returns its smallest entry.
            triggerAllMatchInfo.setMatchedTimes(min(matchedTimes));
            triggerAllMatchInfo.setTriggerMatchedInfoList(triggerMatchedInfoList);
            return triggerAllMatchInfo;
        }




        /// <summary>
        /// 按照菜品数量
        /// 重新匹配
        /// 一买一增算法实现：扣掉已享用的数量 + 优惠活动需要享用的数量 > 总点的数量 (按百分比情况处理)
        /// </summary>
        /// <param name="triggerDataItem"></param>
        /// <returns></returns>
        public TriggerMatchedInfo matchOnceByCount(TriggerDataBean triggerDataItem, List<DishesBean> allDishList)
        {
            // Walks the list in order and takes untaken quantity from dishes listed in the trigger
            // item until the required quantity is reached; the result is 1 when reached and 0
            // otherwise. Example: need 3, dish A with 2 untaken then dish B with 5 gives A 2 and B
            // 1, items {A: 2, B: 1}.
            int isMatched = 0;
            double sumCount = 0; // 匹配数量
            Dictionary<String, double> matchedDishes = new Dictionary<String, double>();

            double expectedTakenCount = 0;
            try
            {
                // A value that does not parse leaves the required quantity at 0.
                expectedTakenCount = double.Parse(triggerDataItem.getConditions().getValue());
            }
            catch (Exception)
            {

            }

            foreach (DishesBean dishItem in allDishList)
            {
                double untakenNum = getUntakenNum(dishItem);
                if (untakenNum <= 0)
                {
                    continue;
                }

                if (!in_array(dishItem.getDishesno(), triggerDataItem.getData()))
                {
                    continue;
                }

                // needSum is what is still missing; each dish gives the smaller of that and its
                // untaken quantity, so no dish gives more than it has and the total never passes
                // the target.
                double needSum = expectedTakenCount - sumCount;
                double dishTakenNum = 0;
                if (needSum > untakenNum)
                {
                    dishTakenNum = untakenNum;
                }
                else
                {
                    dishTakenNum = needSum;
                }

                // isMatched holds the quantity this dish gave; matchNew resets it if another
                // trigger item fails.
                dishItem.setIsMatched(dishTakenNum);

                sumCount += dishTakenNum;
                double count = 0;
                // Several list entries can share a dish number; their quantities are summed under
                // one key.
                if (matchedDishes.ContainsKey(dishItem.getDishesno()))
                {
                    count = matchedDishes[dishItem.getDishesno()];
                }
                matchedDishes[dishItem.getDishesno()] = ArithHelper.add(count, dishTakenNum);
                if (sumCount >= expectedTakenCount)
                {
                    isMatched = 1;
                    break;
                }
            }

            TriggerMatchedInfo triggerMatchInfo = new TriggerMatchedInfo();
            triggerMatchInfo.setIsMatched(isMatched);
            // Items are reported only on a match; a walk that fell short returns null items but
            // leaves the isMatched values it set on the dishes.
            triggerMatchInfo.setMatchedItems(isMatched > 0 ? matchedDishes : null);
            triggerMatchInfo.setTriggerDataItem(triggerDataItem);
            return triggerMatchInfo;

        }


        /**
         * 按照菜品分组
         * 重新匹配： 
         * 扣掉已享用的金额 + 优惠享用的金额 > 总点的菜品的总金额
         * 同时解决 2 元获取 1 个菜品问题(取整不能有小数)
         * 便利所有，注意累加或减法精度
         * @return
         */
        public TriggerMatchedInfo matchOnceByMoney(TriggerDataBean triggerDataItem, List<DishesBean> allDishList)
        {
            // Same walk as matchOnceByCount, but the target is an amount: each dish gives the
            // fewest whole units whose orgprice covers what is still missing, capped at its
            // untaken quantity. Example: target 2000 fen = 20.00; dish A at 8.00 with 2 untaken
            // gives 2 (16.00), then dish B at 5.00 needs ceil(4.00 / 5.00) = 1, total 21.00,
            // matched.
            int isMatched = 0;
            Dictionary<String, double> matchedDishes = new Dictionary<String, double>();

            double totalMoney = 0;

            // Multiplying the fen value by 0.01 gives yuan; a value that does not parse becomes 0.
            double expectedTakenMoney = ArithHelper.mul(triggerDataItem.getConditions().getValue(), "0.01");

            foreach (DishesBean dish in allDishList)
            {
                if (getUntakenNum(dish) <= 0)
                {
                    continue;
                }

                if (in_array(dish.getDishesno(), triggerDataItem.getData()))
                {
                    double sumTakenNum = 0;
                    // The remaining target is turned into whole units by rounding the quotient up,
                    // so the last dish can overshoot the target.
                    double dishTakenNum = calcExpectedTakenNumByPrice(ArithHelper.add(expectedTakenMoney, -totalMoney), dish);
                    double untakenNum = getUntakenNum(dish);
                    if (dishTakenNum > untakenNum)
                    {
                        sumTakenNum = untakenNum;
                    }
                    else
                    {
                        sumTakenNum = dishTakenNum;
                    }
                    // The running total uses orgprice and is rounded to 2 decimals after each
                    // step.
                    totalMoney = ArithHelper.add(totalMoney, ArithHelper.mul(sumTakenNum, dish.getOrgprice()));
                    dish.setIsMatched(sumTakenNum);

                    double count = 0;
                    if (matchedDishes.ContainsKey(dish.getDishesno()))
                    {
                        count = matchedDishes[dish.getDishesno()];
                    }
                    matchedDishes[dish.getDishesno()] = ArithHelper.add(count, sumTakenNum);

                    if (totalMoney >= expectedTakenMoney)
                    {
                        isMatched = 1;
                        break;
                    }
                }

            }

            TriggerMatchedInfo triggerMatchInfo = new TriggerMatchedInfo();
            triggerMatchInfo.setIsMatched(isMatched);
            triggerMatchInfo.setMatchedItems(isMatched > 0 ? matchedDishes : null);
            triggerMatchInfo.setTriggerDataItem(triggerDataItem);
            return triggerMatchInfo;
        }


        /// <summary>
        /// 循环匹配像单一匹配（未考虑分组优惠，菜品组的问题，比较危险，保留一段时间）
        /// 所有指定分组匹配数量匹配时，考虑余数的情况
        /// </summary>
        /// <param name="triggerDataItem"></param>
        /// <returns></returns>
        public TriggerMatchedInfo matchWholeByCount(TriggerDataBean triggerDataItem, List<DishesBean> allDishList)
        {
            // Counts how many full groups of the required quantity the trigger dishes hold. Each
            // dish's untaken quantity is cut to a multiple of the group size; if a remainder is
            // left, the entry keeps it and a clone with a new number takes the multiple. Leftovers
            // from several dishes can add up to further groups, and whatever is still short of a
            // full group is trimmed from the reported items at the end.
            Dictionary<String, double> matchedDishes = new Dictionary<String, double>();

            double sumCount = 0; // 匹配数量
            // Untaken quantity not yet assigned across all trigger dishes; a dish's leftover is
            // only matched while this total exceeds the dish's multiple.
            double triggerAllNum = getAllUntakenNum(allDishList, triggerDataItem.getData());

            double expectedTakenCount = 0;
            try
            {
                expectedTakenCount = double.Parse(triggerDataItem.getConditions().getValue());
            }
            catch (Exception)
            {

            }

            /*列表需要分开放置，放在同一个循环中会破坏dishesList中的数据*/
            List<DishesBean> splittedDishes = new List<DishesBean>();

            foreach (var item in allDishList)
            {
                DishesBean dishItem = item as DishesBean;
                double untakenNum = getUntakenNum(dishItem);
                if (untakenNum <= 0)
                {
                    continue;
                }

                if (!in_array(dishItem.getDishesno(), triggerDataItem.getData()))
                {
                    continue;
                }

                ///////////////////////////////////// 数量匹配
                double dishTakenNum = untakenNum;
                // Only a dish holding more than one group is cut; one with the group size or less
                // is taken whole and left to the remainder step below.
                if (untakenNum > expectedTakenCount)  // 使用总余量来匹配
                {
                    // Largest multiple of the group size, e.g. group 3 and 7 untaken gives 6.
                    dishTakenNum = untakenNum - untakenNum % expectedTakenCount;

                    // When a remainder is left, the entry's count drops by the multiple and the
                    // entry itself is marked matched for the rest as a leftover that can join
                    // other dishes' quantities.
                    if (untakenNum > dishTakenNum)  /*部分余量匹配时，采用拆分菜品数据的方案*/
                    {
                        /*原始菜品扣除部分匹配数量*/
                        dishItem.setCount(dishItem.getCount() - dishTakenNum);

                        /*剩余部分匹配*/
                        if (triggerAllNum > dishTakenNum)
                        {
                            // The leftover is counted at the entry's whole remaining count,
                            // getCount, not its untaken quantity.
                            sumCount += dishItem.getCount();
                            triggerAllNum -= dishItem.getCount();
                            dishItem.setIsMatched(dishItem.getCount());

                            double remainCount = 0;
                            if (matchedDishes.ContainsKey(dishItem.getDishesno()))
                            {
                                remainCount = matchedDishes[dishItem.getDishesno()];
                            }
                            matchedDishes[dishItem.getDishesno()] =
                                ArithHelper.add(remainCount, dishItem.getCount());
                        }

                        /*匹配部分拆分出来，添加新的菜品至菜单*/
                        dishItem = (DishesBean)dishItem.Clone();
                        // The clone's number is a new Guid, a "|" and the old number; in_array
                        // cuts everything up to the last "|", so the clone still matches the same
                        // trigger entries, while matchedDishes keeps it under its own key.
                        dishItem.setDishesno(Common.getUUID() + "|" + dishItem.getDishesno());
                        dishItem.setCount(dishTakenNum);
                        splittedDishes.Add(dishItem);
                    }
                }
                // From here dishItem is either the list entry itself, when nothing was cut, or the
                // new clone.
                dishItem.setIsMatched(dishTakenNum);

                sumCount += dishTakenNum;
                triggerAllNum -= dishTakenNum;

                double count = 0;
                if (matchedDishes.ContainsKey(dishItem.getDishesno()))
                {
                    count = matchedDishes[dishItem.getDishesno()];
                }

                matchedDishes[dishItem.getDishesno()] = ArithHelper.add(count, dishTakenNum);
            }

            /*拆分菜品添加至菜单中*/
            if (splittedDishes.Count > 0)
            {
                // Clones are added only after the loop because adding to allDishList while foreach
                // walks it would throw InvalidOperationException; they are therefore not visited
                // by this loop.
                allDishList.AddRange(splittedDishes);
            }
            /* 余数修正 */
            double remainder = sumCount % expectedTakenCount;
            // The quantity beyond full groups is removed from matchedDishes starting with the key
            // enumerated last, shrinking or dropping entries; isMatched on the dishes is not
            // changed. Example: group 3, total 8, remainder 2, so a last entry B of 2 is dropped.
            if (remainder > 0 && matchedDishes.Count > 0)
            {
                List<String> keys = new List<String>(matchedDishes.Keys);
                for (int i = (keys.Count - 1); i >= 0; i--)
                {
                    if (remainder <= 0)
                    {
                        break;
                    }
                    double keyCount = matchedDishes[keys[i]];
                    if (keyCount > remainder)
                    {
                        matchedDishes[keys[i]] = keyCount - remainder;
                        remainder = 0;
                    }
                    else
                    {
                        remainder = remainder - keyCount;
                        matchedDishes.Remove(keys[i]);
                    }
                }
            }

            // Full groups, rounded down. Example: group 3, A with 7 untaken and B with 2: A keeps
            // 1 as leftover, its clone takes 6, B gives 2, total 9, result 3 with items {A: 1,
            // clone: 6, B: 2}.
            int isMatched = (int)(sumCount / expectedTakenCount);


            TriggerMatchedInfo triggerMatchInfo = new TriggerMatchedInfo();
            triggerMatchInfo.setIsMatched(isMatched);
            triggerMatchInfo.setMatchedItems(isMatched > 0 ? matchedDishes : null);
            triggerMatchInfo.setTriggerDataItem(triggerDataItem);
            return triggerMatchInfo;
        }


        /// <summary>
        /// 累计匹配模式适应两种方式：
        /// 类型1： 逐步积累达到触发条件
        /// 类型2： 一次性达到触发条件
        /// </summary>
        /// <param name="triggerDataItem"></param>
        /// <param name="allDishList"></param>
        /// <returns></returns>
        public TriggerMatchedInfo matchWholeByMoney(TriggerDataBean triggerDataItem, List<DishesBean> allDishList)
        {
            // Counts how many times the trigger dishes' orgprice value covers the target, packing
            // untaken units into consecutive groups. subgroupAmount is the money in the group
            // being filled and goes back to 0 once it reaches the target; matchedAmount is all
            // matched money. A dish worth more than the gap in the current group is split so the
            // part closing the group and the rest become separate entries.
            Dictionary<String, double> matchedDishes = new Dictionary<String, double>();

            double matchedAmount = 0;
            double subgroupAmount = 0;
            // Nothing is matched unless the trigger dishes' untaken value covers at least one
            // target.
            double triggerAllMoney = getAllUntakenNumPrice(allDishList, triggerDataItem.getData());

            // The value is read as whole fen; a string that is not an integer parses to 0.
            double expectedTakenMoney = ArithHelper.fenToYuan(triggerDataItem.getConditions().getValue(), 2);

            List<DishesBean> splittedDishes = new List<DishesBean>();

            if (triggerAllMoney >= expectedTakenMoney)
            {
                foreach (var item in allDishList)
                {
                    DishesBean dishItem = item as DishesBean;
                    double untakenNum = getUntakenNum(dishItem);
                    if (untakenNum <= 0)
                    {
                        continue;
                    }

                    // sumMoney is the money in groups already closed; the partly filled group is
                    // not included.
                    double sumMoney = ArithHelper.sub(matchedAmount, subgroupAmount);

                    /*整体能满足时拆分，如果已经满足条件取消此操作*/
                    if (matchedAmount >= expectedTakenMoney)
                    {
                        // Once one group is reached, the walk stops as soon as the value outside
                        // closed groups cannot fill another; this check runs for every dish,
                        // trigger dish or not.
                        if (ArithHelper.sub(triggerAllMoney, sumMoney) < expectedTakenMoney)
                        {
                            break;
                        }
                    }


                    if (in_array(dishItem.getDishesno(), triggerDataItem.getData()))
                    {
                        String dishNo = dishItem.getDishesno();

                        double dishTakenNum = untakenNum;
                        double dishMoney = ArithHelper.mul(dishItem.getOrgprice(), untakenNum);
                        double needMoney = ArithHelper.sub(expectedTakenMoney, subgroupAmount);
                        /*菜品总额过高处理,拆分菜品至下一组，若下一组中的菜品有匹配用量，在计算，否则默认匹配*/
                        if (subgroupAmount < expectedTakenMoney
                            && dishItem.getCount() > 1
                            && dishMoney > needMoney)
                        {
                            // 期望分组数目
                            double expectedSubCount = Math.Ceiling(needMoney / dishItem.getOrgprice());
                            // expectedSubCount is the fewest units that close the current group,
                            // e.g. a gap of 20.00 at 6.00 gives ceil(3.33) = 4. If closing it
                            // leaves too little value for another group, only those units are
                            // taken and the rest of the entry is split off further down.
                            if (expectedTakenMoney > ArithHelper.sub(triggerAllMoney, ArithHelper.add(matchedAmount, needMoney)))/* 余下部分凑够即可默认匹配 */
                            {
                                dishTakenNum = expectedSubCount;
                            }
                            else if (dishTakenNum > expectedSubCount)/* 若余下总额大于期望，对菜品进行拆分，否则直接匹配 */
                            {
                                // Otherwise, when the dish has more than that, the closing units
                                // go to a clone at once and the loop carries on with the rest of
                                // the same entry.
                                dishItem.setCount(dishItem.getCount() - expectedSubCount);
                                /*拆分部分，重置标识*/
                                DishesBean subDish = (DishesBean)dishItem.Clone();
                                subDish.setDishesno(Common.getUUID() + "|" + subDish.getDishesno());
                                subDish.setCount(expectedSubCount);
                                splittedDishes.Add(subDish);

                                /*剩余部分的匹配，与上一个优惠的匹配量累加*/
                                subDish.setIsMatched(expectedSubCount);
                                matchedAmount = ArithHelper.add(matchedAmount,
                                    ArithHelper.mul(expectedSubCount, subDish.getOrgprice()));
                                double count = 0;
                                if (matchedDishes.ContainsKey(subDish.getDishesno()))
                                {
                                    count = matchedDishes[subDish.getDishesno()];
                                }

                                matchedDishes[subDish.getDishesno()] = ArithHelper.add(count,
                                  expectedSubCount);
                                subgroupAmount = ArithHelper.add(subgroupAmount,
                                    ArithHelper.mul(expectedSubCount, subDish.getOrgprice()));
                                // Reaching the target closes the group; any excess over the target
                                // is not carried into the next group.
                                if (subgroupAmount >= expectedTakenMoney)
                                {
                                    subgroupAmount = 0;
                                }
                                /*下一份的菜品数量*/
                                untakenNum = ArithHelper.sub(untakenNum, expectedSubCount);
                                // The rest of the entry becomes the new untaken quantity and is
                                // first taken whole.
                                dishTakenNum = untakenNum;
                                /*总量匹配满足时退出循环*/
                                if (ArithHelper.sub(triggerAllMoney, matchedAmount) < expectedTakenMoney)
                                {
                                    // break leaves the foreach, so the rest of this entry is not
                                    // matched.
                                    break;
                                }
                            }

                        }

                        /*剩余匹配的部分,固定餐型计算有余的部分需要修正数量*/
                        double fixedMealFraction = ArithHelper.mul(dishItem.getOrgprice(), untakenNum)
                            % expectedTakenMoney;
                        // When the whole rest is taken, units worth the amount beyond whole
                        // multiples of the target are dropped, in whole units and never all of
                        // them.
                        if (fixedMealFraction > 0 && untakenNum == dishTakenNum)
                        {
                            // E.g. 5 units at 6.00 with target 20.00: 30.00 % 20.00 = 10.00,
                            // floor(10.00 / 6.00) = 1, so 4 units are taken.
                            int decrementCount = (int)Math.Floor(fixedMealFraction / dishItem.getOrgprice());
                            if (decrementCount > 0 && dishTakenNum > decrementCount)
                            {
                                dishTakenNum -= decrementCount;
                            }
                        }
                        /*拆分匹配部分的菜品，以免影响匹配收费*/
                        if (untakenNum > dishTakenNum)
                        {
                            // Units not taken stay on the list entry, whose count drops; the taken
                            // units move to a clone that dishItem now refers to.
                            dishItem.setCount(dishItem.getCount() - dishTakenNum);
                            dishItem = (DishesBean)dishItem.Clone();
                            dishItem.setDishesno(Common.getUUID() + "|" + dishItem.getDishesno());
                            dishItem.setCount(dishTakenNum);
                            splittedDishes.Add(dishItem);
                        }



                        dishItem.setIsMatched(dishTakenNum);
                        matchedAmount = ArithHelper.add(matchedAmount,
                            ArithHelper.mul(dishTakenNum, dishItem.getOrgprice()));

                        double dishCount = 0;
                        if (matchedDishes.ContainsKey(dishItem.getDishesno()))
                        {
                            dishCount = matchedDishes[dishItem.getDishesno()];
                        }

                        matchedDishes[dishItem.getDishesno()] = ArithHelper.add(dishCount,
                            dishTakenNum);
                        subgroupAmount = ArithHelper.add(subgroupAmount,
                            ArithHelper.mul(dishTakenNum, dishItem.getOrgprice()));
                        if (subgroupAmount >= expectedTakenMoney)
                        {
                            subgroupAmount = 0;
                        }

                    }
                }
            }


            /*拆分菜品添加至菜单中*/
            if (splittedDishes.Count > 0)
            {
                // Clones are appended after the loop for the same reason as in matchWholeByCount;
                // each already has isMatched set to its taken quantity.
                allDishList.AddRange(splittedDishes);
            }

            // Groups counted as matched money over the target, rounded down. Example: target
            // 20.00, one dish A at 6.00 with 9 untaken: 4 units close the first group (24.00) in
            // clone A1, the rest of 5 drops 1 unit so clone A2 takes 4 (48.00 total), A keeps 1,
            // result 2 with items {A1: 4, A2: 4}.
            int isMatched = (int)(matchedAmount / expectedTakenMoney);
            TriggerMatchedInfo triggerMatchInfo = new TriggerMatchedInfo();
            triggerMatchInfo.setIsMatched(isMatched);
            triggerMatchInfo.setMatchedItems(isMatched > 0 ? matchedDishes : null);
            triggerMatchInfo.setTriggerDataItem(triggerDataItem);
            return triggerMatchInfo;
        }

        /// <summary>
        /// 添加匹配到的菜品信息至执行过程中的所有匹配的菜品列表
        /// </summary>
        /// <param name="dishItem"></param>
        /// <param name="matchedDishes"></param>
        public void addMatchedDihses(DishesBean dishItem, List<DishesBean> matchedDishes)
        {
            // Merges a dish into a list by dish number: an entry with the same number gets the
            // count added, otherwise a Clone() of the dish is appended, so repeated calls with one
            // number keep a single entry.
            bool isPlused = false;
            foreach (DishesBean dish in matchedDishes)
            {
                if (dish.getDishesno().Equals(dishItem.getDishesno()))
                {
                    dish.setCount(dish.getCount() + dishItem.getCount());
                    isPlused = true;
                    break;
                }
            }
            if (!isPlused)
            {
                DishesBean newDish = (DishesBean)dishItem.Clone();
                matchedDishes.Add(newDish);
            }
        }
    }
}
