/*
 * Shared base for promotion triggers: it holds the promotion, its trigger items and rule data, and
 * provides the per-dish quantity bookkeeping the matchers use. A dish's untaken quantity is count
 * minus localTakenNum minus takenNum. Matchers record their use in isMatched; after a promotion
 * runs, markMatchedToExclusive or markLocalTakenToExclusive move quantities into takenNum so later
 * promotions see less, and clearMatched and clearLocalTaken reset the per-pass values. in_array
 * decides whether a dish number belongs to a trigger item, split clones with prefixed numbers
 * included.
 */
using System;
using System.Collections.Generic;
using PelvaVia.Catering.Promotion.bean;
using PelvaVia.Catering.Promotion.utils;

namespace PelvaVia.Catering.Promotion.trigger
{
    /// <summary>
    /// 触发器，优惠活动触发处理
    /// </summary>
    public abstract class BaseTrigger<T>:Trigger
    {

        // 优惠活动信息
        protected PromotionBean<T> promotionInfo;


        // 优惠规则数据
        protected PromotionTypeDataBean<T> ruleData;


        // 触发条件数据
        protected TriggerDataBean[] triggerData;

        // 优惠活动触发key
        protected String triggerKey;

        // 优惠活动规则key
        protected String ruleTypeKey;

        
        /// <summary>
        /// 新的匹配模式，适应于N元获取M个商品，同时触发器带菜品组配置的场景
        /// </summary>
        /// <param name="allDishes"></param>
        /// <returns></returns>
        public abstract List<RuleExecutorResult> matchAndExecNew(List<DishesBean> allDishes);

     /// <summary>
     /// 优惠活动构造初始化
     /// </summary>
     /// <param name="promotionInfo"></param>
        public BaseTrigger(PromotionBean<T> promotionInfo)
        {
            this.promotionInfo = promotionInfo;
            // Trigger items are read once here; each carries a condition and the dish numbers it
            // covers.
            this.triggerData = promotionInfo.getTrigger_data();
            this.ruleData = promotionInfo.getType_data();
        }

        /// <summary>
        /// 判断该菜品是否存在菜单列表中
        /// </summary>
        /// <param name="dishNo"></param>
        /// <param name="dishList"></param>
        /// <returns></returns>
        protected DishesBean isContainDish(String dishNo, List<DishesBean> dishList)
        {
            // A null or empty list gives null, the same as no match; numbers are compared exactly,
            // so a split clone's prefixed number does not match the entry it came from.
            if (dishList == null || dishList.Count == 0)
            {
                return null;
            }

            foreach (DishesBean dishesBean in dishList)
            {
                if (dishesBean.getDishesno().Equals(dishNo))
                {
                    return dishesBean;
                }
            }

            return null;
        }

        /// <summary>
        /// 是否继续执行优惠
        /// </summary>
        /// <returns></returns>
        protected bool isContinueNextPromotion(){
            // Only a rule_continue of exactly 1 lets later promotions use the same dishes; any
            // other value makes the trigger mark its dishes exclusive.
            return promotionInfo.getRule_continue() == 1;
        }

        /// <summary>
        /// 标记本次全部匹配菜品独占
        /// </summary>
        /// <param name="allDishList"></param>
        protected void markMatchedToExclusive(List<DishesBean> allDishList) {
            foreach (DishesBean dish in allDishList) {
                if (dish.getIsMatched() > 0) {
                    // The whole entry count becomes taken, overwriting takenNum rather than adding
                    // to it, so nothing of the entry is left for later promotions.
                    dish.setTakenNum(dish.getCount());
                }
            }
        }


        /// <summary>
        /// 标记本次全部匹配的本地已享用菜品独占
        /// </summary>
        /// <param name="allDishList"></param>
        protected void markLocalTakenToExclusive(List<DishesBean> allDishList){
            foreach (DishesBean dish in allDishList) {
                if (dish.getLocalTakenNum() > 0) {
                    // Adds to takenNum, so claims from several promotions accumulate.
                    dish.setTakenNum(dish.getTakenNum() + dish.getLocalTakenNum());
                }
            }
        }

        /// <summary>
        /// 清除本地享用菜品信息，用于下个优惠计算
        /// </summary>
        /// <param name="allDishList"></param>
        protected void clearLocalTaken(List<DishesBean> allDishList) {
            foreach (DishesBean dish in allDishList) {
                // promoNum is reset here too, so both values start at 0 for the next promotion.
                dish.setLocalTakenNum(0);
                dish.setPromoNum(0);
            }
        }


      

        /// <summary>
        /// 清空当前的匹配状态
        /// </summary>
        /// <param name="allDishList"></param>
        protected void clearMatched(List<DishesBean> allDishList){
            foreach (DishesBean dish in allDishList) {
                dish.setIsMatched(0);
            }
        }


        /// <summary>
        /// 获取菜品剩余可匹配数量
        /// </summary>
        /// <param name="dishesBean"></param>
        /// <returns></returns>
        protected double getUntakenNum(DishesBean dishesBean) {
            if(dishesBean == null){
                return 0;
            }
            // Can fall below 0 when the taken values exceed count; callers skip any dish at 0 or
            // less.
            return dishesBean.getCount() - dishesBean.getLocalTakenNum() - dishesBean.getTakenNum();
        }


        /// <summary>
        /// 获取满足条件的所有菜品剩余用量
        /// </summary>
        /// <param name="allDishes"></param>
        /// <param name="triggerData"></param>
        /// <returns></returns>
        protected double getAllUntakenNum(List<DishesBean> allDishes,String[] triggerData) {
            double count = 0;
            foreach (DishesBean dish in allDishes) {
                if (in_array(dish.getDishesno(), triggerData)) {
                    count += getUntakenNum(dish);
                }
            }

            return count;
        }



        /// <summary>
        /// 匹配经过优惠计算后的菜品剩余可匹配总价格
        /// </summary>
        /// <param name="allDishes"></param>
        /// <param name="triggerData"></param>
        /// <returns></returns>
        protected double getAllUntakenNumPrice(List<DishesBean> allDishes, String[] triggerData) {
            double sumMoney = 0;
            foreach (DishesBean dish in allDishes) {
                if (in_array(dish.getDishesno(), triggerData))
                {
                    // Uses orgprice, as the money matchers do, with plain double arithmetic rather
                    // than ArithHelper rounding.
                    sumMoney += getUntakenNum(dish) * dish.getOrgprice();
                }
            }

            return sumMoney;
        }


        /// <summary>
        /// 根据金额计算最大可享用数量
        /// </summary>
        /// <param name="triggerPrice"></param>
        /// <param name="dishItem"></param>
        /// <returns></returns>
        protected double calcExpectedTakenNumByPrice(double triggerPrice, DishesBean dishItem)
        {
            // The quotient is rounded to 2 decimals before rounding up: 20.00 / 8.00 = 2.5 gives
            // 3, 20.00 / 6.00 = 3.33 gives 4, and a quotient above a whole number only past the
            // second decimal, such as 2.004, gives 2.
            return Math.Ceiling(ArithHelper.div(triggerPrice, dishItem.getOrgprice(), 2));
        }

        /// <summary>
        /// 计算期望满足的数量
        /// </summary>
        /// <param name="triggerRule"></param>
        /// <param name="dishItem"></param>
        /// <returns></returns>
        protected double calcExpectedTakenNum(TriggerDataBean triggerRule, DishesBean dishItem)
        {

            switch (triggerRule.getConditions().getType())
            {       // 金额满xx触发，需要判断源价格，增加非赠菜品标记

                case "by_subtotal":
                    // Fen to yuan, divided by the price, plus 1; e.g. 2000 fen at 8.00 gives 20.00
                    // / 8.00 + 1 = 3.5, not rounded to a whole unit.
                    return ArithHelper.div(ArithHelper.div(triggerRule.getConditions().getValue(), "100", 2), dishItem.getOrgprice(), 2) + 1;
                //数量满xx触发
                case "by_qty":
                    // double.Parse throws on a value that is not a number, unlike the matchers,
                    // which fall back to 0.
                    return double.Parse(triggerRule.getConditions().getValue());
                default:
                    return 0;
            }
        }

        /// <summary>
        /// 根据指定数量计算满足的总数量
        /// </summary>
        /// <param name="triggerCount"></param>
        /// <param name="dishItem"></param>
        /// <returns></returns>
        protected double calcExpectedTakenNumByCount(double triggerCount, DishesBean dishItem)
        {
            // The dish is not used; the count is returned as given.
            return triggerCount;
        }

        /// <summary>
        ///  判断value是否符合condition规定的规则
        /// </summary>
        /// <param name="str"></param>
        /// <param name="array"></param>
        /// <returns></returns>
        protected bool in_array(String str, String[] array) {
            if (str == null || str.Length == 0) {
                return false;
            }
            if (str.IndexOf("|") > -1)
            {
                // Split clones are numbered "<guid>|<number>"; cutting after the last "|" lets
                // them match the same trigger entries as the entry they came from.
                str = str.Substring(str.LastIndexOf("|") + 1);
            }
            bool in_array = false;
            foreach (String item in array) {
                // Exact match, or the number followed by "_" and its unit id: an entry "10"
                // matches dish numbers "10" and "10_2", not "101" or "1002".
                if (str.Equals(item) || str.StartsWith(item + "_")) {
                    in_array = true;
                    break;
                }
            }

            return in_array;
        }

        /// <summary>
        /// Sorts the caller's list in place and returns its first entry, the smallest; a null list
        /// gives 0.
        /// </summary>
        protected double min( List<double> arr) {
            if(arr == null){
                return 0;
            }
            arr.Sort();// 排序
            return arr[0];
        }

    }
}
