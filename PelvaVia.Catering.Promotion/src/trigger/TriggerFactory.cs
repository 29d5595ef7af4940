/*
 * Chooses the trigger class for a promotion by exact, case-sensitive comparison of its trigger key
 * with the TriggerKeys strings; fix_dish and fix_dish_group both end up running
 * FixDishGroupTrigger's matching.
 */
using System;
using System.Collections.Generic;
using PelvaVia.Catering.Promotion.bean;

namespace PelvaVia.Catering.Promotion.trigger
{
    public class TriggerFactory
    {

        public static BaseTrigger<T> genTrigger<T>(PromotionBean<T> promotionBean, List<DishesBean> dishesList)
        {
            BaseTrigger<T> trigger = null;

            switch (promotionBean.getTrigger())
            {
                case TriggerKeys.ANY_DISH:
                    trigger = new AnyDishTrigger<T>(promotionBean);
                    break;

                case TriggerKeys.FIX_DISH:
                    trigger = new FixDishTrigger<T>(promotionBean);
                    break;

                case TriggerKeys.ANY_DISH_GROUP:
                    trigger = new AnyDishGroupTrigger<T>(promotionBean);
                    break;

                case TriggerKeys.FIX_DISH_GROUP:
                    trigger = new FixDishGroupTrigger<T>(promotionBean);
                    break;

                case TriggerKeys.IGNORE:
                    trigger = new LimitlessTrigger<T>(promotionBean);
                    break;
                default:
                    // A key that matches no case, null included, throws NotImplementedException
                    // carrying the key, so every normal return yields a trigger.
                    throw new NotImplementedException("无法匹配正确的触发器:" + promotionBean.getTrigger());
            }

            return trigger;
        }
    }
}
