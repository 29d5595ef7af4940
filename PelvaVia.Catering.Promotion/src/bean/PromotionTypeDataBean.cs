/*
 * Pairs a rule-type string with a list of rule payloads of the caller-chosen element type T.
 * PromotionBean<T> exposes it as type_data.
 */
using System.Collections.Generic;

namespace PelvaVia.Catering.Promotion.bean
{
    public class PromotionTypeDataBean<T>
    {
        public string type { get; set; }
        /// <summary>
        /// The list is null until set, and it is returned by reference from getRuleData.
        /// </summary>
        public List<T> ruleData { get; set; }

        public string getType()
        {
            return type;
        }

        public void setType(string type)
        {
            this.type = type;
        }

        public List<T> getRuleData()
        {
            return ruleData;
        }

        public void setRuleData(List<T> ruleData)
        {
            this.ruleData = ruleData;
        }
    }
}
