/*
 * Shared quantity and price arithmetic for promotion rule executors, each bound to one promotion
 * whose type data is read when the executor is constructed. Subclasses implement execByGroup,
 * which receives the full dish list and the trigger's combined match result. Most helpers measure
 * what is still free on a dish, its count minus taken and locally taken amounts, and restrict the
 * sum to dishes with a positive isMatched value and, where given, to a set of dish numbers or a
 * dish-to-quantity map. Other helpers find a dish by number, copy matched dishes with their
 * matched quantities, and strip the prefix a trigger adds when it splits a dish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelvaVia.Catering.Promotion.bean;
using PelvaVia.Catering.Promotion.utils;

namespace PelvaVia.Catering.Promotion.ruleexecutor
{
    public abstract class BaseRuleExecutor<T> : RuleExecutor
    {
        protected PromotionBean<T> promotionInfo;
        protected PromotionTypeDataBean<T> ruleData;

        /// <summary>
        /// Called by the trigger only after all its rules match; allDishes then carries the
        /// isMatched quantities and any split entries the trigger appended, and matchedInfo holds
        /// the per-rule matched items and matched times.
        /// </summary>
        public abstract RuleExecutorResult execByGroup(List<DishesBean> allDishes, TriggerAllMatchedInfo matchedInfo);

        public BaseRuleExecutor(PromotionBean<T> promotionBean)
        {
            this.promotionInfo = promotionBean;
            // ruleData is fetched once here, so replacing the bean's type data later does not
            // change what this executor holds.
            this.ruleData = promotionBean.getType_data();
        }

        /// <summary>
        /// Free quantity is count minus taken minus locally taken, e.g. 5 − 1 − 2 = 2; unlike the
        /// overload below the result is not clamped, so callers test for values at or below zero.
        /// </summary>
        protected virtual double getUntakenNum(DishesBean dishesBean)
        {
            if (dishesBean == null)
            {
                return 0;
            }
            return dishesBean.getCount() - dishesBean.getTakenNum() - dishesBean.getLocalTakenNum();
        }

        /// <summary>
        /// Uses the matched quantity in place of the dish count, so a map entry of 3 with 1 taken
        /// and 3 locally taken gives −1, clamped to 0; a null dish or a non-positive match returns
        /// 0 at once.
        /// </summary>
        protected double getUntakenNum(DishesBean dishesBean, double matchedCount)
        {
            if (dishesBean == null || matchedCount <= 0)
            {
                return 0;
            }
            double untakenNum = matchedCount - dishesBean.getTakenNum() - dishesBean.getLocalTakenNum();
            untakenNum = untakenNum > 0 ? untakenNum : 0;
            return untakenNum;
        }

        /// <summary>
        /// Sums free quantities of every dish with a positive isMatched value; each list item must
        /// be non-null because getIsMatched is called on it.
        /// </summary>
        protected virtual double getAllUntakenNum(List<DishesBean> allDishes)
        {
            double matchedCount = 0;

            foreach (DishesBean dishesBean in allDishes)
            {
                if (dishesBean.getIsMatched() > 0)
                {
                    matchedCount += getUntakenNum(dishesBean);
                }
            }

            return matchedCount;
        }

        /// <summary>
        /// Same sum limited to numbers in dishnos; a dish number that occurs twice in allDishes is
        /// counted once per occurrence.
        /// </summary>
        protected virtual double getAllUntakenNumByGroup(List<string> dishnos, List<DishesBean> allDishes)
        {
            double allUntakenNum = 0;

            foreach (DishesBean dishes in allDishes)
            {
                if (dishnos.Contains(dishes.getDishesno()))
                {
                    if (dishes.getIsMatched() > 0)
                    {
                        allUntakenNum = allUntakenNum + getUntakenNum(dishes);
                    }
                }
            }

            return allUntakenNum;
        }

        /// <summary>
        /// Each matched dish in the map contributes its map quantity less what is already taken,
        /// through the clamped overload, rather than its full count.
        /// </summary>
        protected double getAllUntakenNumByGroup(Dictionary<string, double> matchedItems, List<DishesBean> allDishes)
        {
            double allUntakenNum = 0;

            foreach (DishesBean dishes in allDishes)
            {
                if (matchedItems.ContainsKey(dishes.getDishesno()))
                {
                    if (dishes.getIsMatched() > 0)
                    {
                        allUntakenNum = allUntakenNum + getUntakenNum(dishes, matchedItems[dishes.getDishesno()]);
                    }
                }
            }

            return allUntakenNum;
        }

        /// <summary>
        /// Values the map quantities at original price without subtracting taken amounts, e.g. {A:
        /// 2} with A at 12.5 gives 25.
        /// </summary>
        protected double getAllMatchedPrice(Dictionary<string, double> matchedItems, List<DishesBean> allDishes)
        {
            double allUntakenPrice = 0;

            foreach (DishesBean dishes in allDishes)
            {
                if (matchedItems.ContainsKey(dishes.getDishesno()))
                {
                    if (dishes.getIsMatched() > 0)
                    {
                        allUntakenPrice = allUntakenPrice + matchedItems[dishes.getDishesno()] * dishes.getOrgprice();
                    }
                }
            }

            return allUntakenPrice;
        }

        /// <summary>
        /// Free quantity times original price per matched group dish, e.g. 3 free at 8 plus 1 free
        /// at 5 gives 29.
        /// </summary>
        protected double getAllUntakenNumPriceByGroup(List<string> dishnos, List<DishesBean> allDishes)
        {
            double allUntakenNumPrice = 0;

            foreach (DishesBean dishes in allDishes)
            {
                if (dishnos.Contains(dishes.getDishesno()))
                {
                    if (dishes.getIsMatched() > 0)
                    {
                        allUntakenNumPrice = allUntakenNumPrice + (getUntakenNum(dishes) * dishes.getOrgprice());
                    }
                }
            }

            return allUntakenNumPrice;
        }

        /// <summary>
        /// Caps the requested quantity at what is free: 2.5 free against a request of 3 returns
        /// 2.5, 4 free returns 3, nothing free returns 0.
        /// </summary>
        protected virtual double tryTakenDish(DishesBean dishItem, int tryTakenNum)
        {
            double untakenNum = getUntakenNum(dishItem);
            if (untakenNum <= 0)
            {
                return 0;
            }
            if (untakenNum < tryTakenNum)
            {
                return untakenNum;
            }
            return tryTakenNum;
        }

        /**
         * 计算分组可匹配数量（任意菜品）
         *
         * @param dishnos
         * @param allDishList
         * @param expectedNum
         * @return
         */
        public virtual double calcGroupUntakenForAny(List<string> dishnos, List<DishesBean> allDishList, double expectedNum)
        {

            double untakenNum = 0;
            // isMatched is not checked, so every group dish counts; the pooled total only decides
            // all or nothing, e.g. 1 and 2 free against 3 returns 3, against 4 returns 0.
            foreach (DishesBean dishItem in allDishList)
            {
                if (dishnos.Contains(dishItem.getDishesno()))
                {
                    untakenNum += getUntakenNum(dishItem);
                }
            }

            if (untakenNum >= expectedNum)
            {
                return expectedNum;
            }

            return 0;
        }

        /**
         * 计算分组可匹配数量(固定菜品)
         *
         * @param dishnos
         * @param allDishList
         * @param expectedNum
         * @return
         */
        public virtual String calcGroupUntakenForFix(List<string> dishnos, List<DishesBean> allDishList, double expectedNum)
        {
            foreach (DishesBean dishItem in allDishList)
            {
                // One dish must cover the whole quantity alone, with no pooling across dishes; the
                // first such dish in list order wins, and null means none does.
                if (dishnos.Contains(dishItem.getDishesno()) && getUntakenNum(dishItem) >= expectedNum)
                {
                    return dishItem.getDishesno();
                }
            }

            return null;
        }

        /**
         * 采用去余计算
         * @param triggerRule
         * @param dishItem
         * @return
         */
        protected virtual double calcExpectedTakenNum(TriggerDataBean triggerRule, DishesBean dishItem)
        {

            string type = triggerRule.getConditions().getType();
            double expected = 0;
            switch (type)
            {
                // The condition amount goes through fenToYuan and is divided by this dish's
                // original price, giving how many units reach it, with a scale argument of 2.
                case "by_subtotal":
                    //金额转元
                    double money = ArithHelper.fenToYuan(triggerRule.getConditions().getValue(), 2);
                    return ArithHelper.div(money, dishItem.getOrgprice(), 2);
                case "by_qty":
                    try
                    {
                        // An unparsable quantity yields 0, as does any condition type other than
                        // the two handled.
                        expected = double.Parse(triggerRule.getConditions().getValue());
                    }
                    catch (Exception)
                    {
                        expected = 0;
                    }
                    break;
            }

            return expected;
        }

        /**
         * 菜品数组匹配
         * @param str
         * @param array
         * @return
         */
        protected virtual bool in_array(String str, String[] array)
        {

            // Null or empty input never matches, even when the array holds an empty string; the
            // List overload below has no such guard.
            if (str == null || str.Length == 0)
            {
                return false;
            }

            bool matched = false;
            foreach (String target in array)
            {
                if (target.Equals(str))
                {
                    matched = true;
                    break;
                }
            }

            return matched;
        }

        /**
         * 菜品数组匹配
         * @param str
         * @param array
         * @return
         */
        protected virtual bool in_array(String str, List<string> array)
        {
            return array.Contains(str);
        }

        protected virtual int min(List<int> arr)
        {
            // Sorts the caller's list in place, so its order changes; the list must hold at least
            // one element or the indexing throws.
            arr.Sort();
            return arr[0];
        }

        //根据菜品编号查找菜品
        protected virtual DishesBean getDishesItemByDishesNo(List<DishesBean> allDishes, string dishesno)
        {
            DishesBean dishesBean = null;

            // Returns the first dish with an equal number, or null when none matches.
            foreach (DishesBean dishesItem in allDishes)
            {
                if (dishesItem.getDishesno().Equals(dishesno))
                {
                    dishesBean = dishesItem;
                    break;
                }
            }

            return dishesBean;
        }

        protected List<DishesBean> getMatchedDishesByOrder(List<DishesBean> allDishes, Dictionary<string, double> matchedItems)
        {
            List<DishesBean> dishesList = new List<DishesBean>();
            // Output follows allDishes order, not map order; each matched dish is cloned and the
            // clone's count set to the matched quantity, so {A: 2} over a list holding A with
            // count 5 yields one A entry counted 2.
            foreach (DishesBean dishesItem in allDishes)
            {
                foreach (KeyValuePair<string, double> matchedItem in matchedItems)
                {
                    //根据菜品编号查找菜品
                    if (dishesItem.getDishesno().Equals(matchedItem.Key))
                    {
                        DishesBean cloneDishesItem = (DishesBean)dishesItem.Clone();
                        cloneDishesItem.setCount(matchedItem.Value);

                        dishesList.Add(cloneDishesItem);
                        break;
                    }
                }
            }

            return dishesList;
        }

        //临时方法，当有转义重复字符时的菜品去除前缀
        protected string getDishno(string dishNo)
        {
            // Keeps only the text after the last '|', undoing the prefix a trigger puts on split
            // dishes: "x|D01" becomes "D01", and numbers without '|' pass through unchanged.
            if (dishNo.IndexOf("|") > -1)
            {
                dishNo = dishNo.Substring(dishNo.LastIndexOf("|") + 1);
            }
            return dishNo;
        }
    }
}
