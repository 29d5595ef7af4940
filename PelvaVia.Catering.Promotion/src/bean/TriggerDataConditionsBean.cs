/*
 * Holds a single typed condition as three strings: its type, its value and a tips text, each with
 * a get/set pair.
 */
using System;

namespace PelvaVia.Catering.Promotion.bean
{
    public class TriggerDataConditionsBean
    {
        public String type { get; set; } // 当为precondition的时候 member-有效会员 price-消费金额 gift-赠送菜品 score-会员积分
        /// <summary>
        /// value is kept as raw text, so a numeric value such as a spend amount must be parsed by
        /// whoever evaluates the condition.
        /// </summary>
        public String value { get; set; }
        public String tips { get; set; }

        public String getType()
        {
            return type;
        }

        public void setType(String type)
        {
            this.type = type;
        }

        public String getValue()
        {
            return value;
        }

        public void setValue(String value)
        {
            this.value = value;
        }

        public string getTips()
        {
            return tips;
        }

        public void setTips(string tips)
        {
            this.tips = tips;
        }
    }

}
