/*
 * Base rule data holding a price as a string. NumberRuleDataBean inherits from it.
 */
using System;

namespace PelvaVia.Catering.Promotion.bean.ruledata
{
    public class PriceRuleDataBean
    {
        //{"name": "","code":"","duid":"教父Ai (测试)","price":10}
        public String price { get; set; }

        /// <summary>
        /// The price stays text, so a sample value like 10 must be parsed before use.
        /// </summary>
        public string getPrice()
        {
            return price;
        }

        public void setPrice(string price)
        {
            this.price = price;
        }
    }
}
