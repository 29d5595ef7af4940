/*
 * Carries what one rule execution produced. RuleExecutor.execByGroup returns one of these,
 * Trigger.matchAndExecNew returns a list of them, and PromotionResult.promotions collects them.
 * The fields cover the promotion kind, how many times it applied, the dishes involved, the
 * resulting total and discount, a description, the increase-buy offers and a JSON text of the
 * promotion. Every accessor only reads or writes its property of the same name.
 */
using PelvaVia.Catering.Promotion.bean.ruledata;
using System.Collections.Generic;

namespace PelvaVia.Catering.Promotion.bean
{
    public class RuleExecutorResult
    {
        /// <summary>
        /// promo_type is an int whereas PromotionBean.type is a string. No mapping between them is
        /// defined here.
        /// </summary>
        public int promo_type { get; set; }
        /// <summary>
        /// takenNum and plus_num are doubles, so fractional counts such as 1.5 can be stored as
        /// given.
        /// </summary>
        public double takenNum { get; set; }
        /// <summary>
        /// The dish list is stored by reference, so the same DishesBean objects may also appear in
        /// the caller's order list.
        /// </summary>
        public List<DishesBean> promoDishes { get; set; }
        public double promoTotalPrice { get; set; }
        /// <summary>
        /// This is a separate figure from promoTotalPrice. Neither is derived from the other here.
        /// </summary>
        public double promoDiscountPrice { get; set; }
        public string desc { get; set; }
        /// <summary>
        /// plus is null until set. An empty list and null are both possible states that callers
        /// must handle.
        /// </summary>
        public List<IncreaseBuyRuleDataBean> plus { get; set; }
        /// <summary>
        /// This is stored as text only. Nothing here serialises a promotion into it or parses it
        /// back.
        /// </summary>
        public string promotionJson { get; set; }
        public double plus_num { get; set; }

        public double getPlus_num()
        {
            return plus_num;
        }

        public void setPlus_num(double plus_num)
        {
            this.plus_num = plus_num;
        }

        public List<IncreaseBuyRuleDataBean> getPlus()
        {
            return plus;
        }

        public void setPlus(List<IncreaseBuyRuleDataBean> plus)
        {
            this.plus = plus;
        }

        public int getPromo_type()
        {
            return promo_type;
        }

        public void setPromo_type(int promo_type)
        {
            this.promo_type = promo_type;
        }

        public double getTakenNum()
        {
            return takenNum;
        }

        public void setTakenNum(double takenNum)
        {
            this.takenNum = takenNum;
        }

        public List<DishesBean> getPromoDishes()
        {
            return promoDishes;
        }

        public void setPromoDishes(List<DishesBean> promoDishes)
        {
            this.promoDishes = promoDishes;
        }

        public double getPromoTotalPrice()
        {
            return promoTotalPrice;
        }

        public void setPromoTotalPrice(double promoTotalPrice)
        {
            this.promoTotalPrice = promoTotalPrice;
        }

        public double getPromoDiscountPrice()
        {
            return promoDiscountPrice;
        }

        public void setPromoDiscountPrice(double promoDiscountPrice)
        {
            this.promoDiscountPrice = promoDiscountPrice;
        }

        public string getDesc()
        {
            return desc;
        }

        public void setDesc(string desc)
        {
            this.desc = desc;
        }

        public string getPromotionJson()
        {
            return promotionJson;
        }

        public void setPromotionJson(string promotionJson)
        {
            this.promotionJson = promotionJson;
        }
    }
}
