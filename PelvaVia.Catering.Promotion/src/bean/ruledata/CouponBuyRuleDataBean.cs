/*
 * Declares an empty rule-data type with no fields. It can serve as T for a PromotionBean because T
 * is unconstrained.
 */
namespace PelvaVia.Catering.Promotion.bean.ruledata
{
    public class CouponBuyRuleDataBean
    {
    }
}
