/*
 * Declares the entry point that checks an order's dishes against a rule and returns the resulting
 * RuleExecutorResult entries as a list.
 */
using PelvaVia.Catering.Promotion.bean;
using System.Collections.Generic;

namespace PelvaVia.Catering.Promotion.trigger
{
    public interface Trigger
    {
        /// <summary>
        /// 检查是否符合规则
        /// </summary>
        /// <param name="allDishes">菜品集合</param>
        List<RuleExecutorResult> matchAndExecNew(List<DishesBean> allDishes);

    }
}
