using PelvaVia.Catering.Promotion.bean;
using PelvaVia.Catering.Promotion.ruleexecutor;
using PelvaVia.Catering.Promotion.utils;

namespace PelvaVia.Catering.Promotion.trigger
{
    /// <summary>
    /// 任意菜品触发，固定金额获取任意商品金额的优惠活动
    /// 逻辑与组合触发类似(任意菜品即组合触发+部分菜品组合的混合)
    /// </summary>
    public class AnyDishTrigger<T>:AnyDishGroupTrigger<T>
    {

        /// <summary>
        /// 优惠活动构造初始化
        /// </summary>
        /// <param name="promotionInfo">优惠促销视图</param>
        public AnyDishTrigger(PromotionBean<T> promotionInfo)
            : base(promotionInfo)
        {
            
        }

    }
}
