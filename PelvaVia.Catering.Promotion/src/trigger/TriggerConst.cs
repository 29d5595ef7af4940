/*
 * Integer codes for trigger mode, continuation and promotion type; FixDishGroupTrigger switches on
 * the three MODE values and compares them with the promotion's trigger mode.
 */
namespace PelvaVia.Catering.Promotion.trigger
{
    public class TriggerConst
    {
        //触发一次 只能在活动内生效，独立于其他活动
        public const int MODE_ONCE_IN_PROMOTION = 1;
        //触发一次 在购物车中事生效
        public const int MODE_ONCE_IN_CART = 2;
        //不限次数 活动整体限制次数
        public const int MODE_REPEAT_BY_PROMOTION = 3;

        //继续循环执行本活动
        public const int CONTINUE_REPEAT = 1;
        //继续执行后续活动
        public const int CONTINUE_ONCE = 2;

        //打折活动类型
        public const int PROMO_TYPE_DISCOUNT = 1;
        //加价购活动类型
        public const int PROMO_TYPE_INCREASE = 2;
    }
}
