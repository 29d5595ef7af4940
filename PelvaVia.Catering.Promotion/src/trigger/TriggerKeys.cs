namespace PelvaVia.Catering.Promotion.trigger
{
    /**
     * 触发策略类型
     */
    public class TriggerKeys
    {
        //任意菜品
        public const string ANY_DISH = "any_dish";
        //指定菜品
        public const string FIX_DISH = "fix_dish";
        //任意菜品分组
        public const string ANY_DISH_GROUP = "any_dish_group";
        //规定分组
        public const string FIX_DISH_GROUP = "fix_dish_group";
        //无限制触发
        public const string IGNORE = "ignore";
    }
}
