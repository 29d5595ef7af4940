/*
 * Declares the contract for applying one promotion rule: given all dishes and the trigger match
 * result, produce a RuleExecutorResult.
 */
using PelvaVia.Catering.Promotion.bean;
using System.Collections.Generic;

namespace PelvaVia.Catering.Promotion.ruleexecutor
{
    public interface RuleExecutor
    {
        RuleExecutorResult execByGroup(List<DishesBean> allDishes, TriggerAllMatchedInfo matchedInfo);
    }
}
