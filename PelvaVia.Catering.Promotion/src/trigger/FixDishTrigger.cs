/*
 * Inherits all matching and execution from FixDishGroupTrigger unchanged, so fix_dish promotions
 * behave like fix_dish_group ones.
 */
using PelvaVia.Catering.Promotion.bean;
using PelvaVia.Catering.Promotion.ruleexecutor;
using PelvaVia.Catering.Promotion.utils;

namespace PelvaVia.Catering.Promotion.trigger
{
    public class FixDishTrigger<T> : FixDishGroupTrigger<T>
    {
        public FixDishTrigger(PromotionBean<T> promotionInfo)
            : base(promotionInfo)
        {
        }
    }
}
