/*
 * Extends PriceRuleDataBean with a quantity num and a key, so a number rule carries price, num and
 * key together.
 */
using System;

namespace PelvaVia.Catering.Promotion.bean.ruledata
{
    public class NumberRuleDataBean : PriceRuleDataBean
    {
        //  {"num":1.0,"key":"A","name":["测试公共菜名"],"dishes":["10001"],"price":30}
         //{"num":1.0,"name":["测试公共菜名"],"dishes":["10001"],"price":30}
        public String num { get; set; }
        /// <summary>
        /// key may be absent, as in the second sample above. It then stays null.
        /// </summary>
        public string key { get; set; }

        /// <summary>
        /// num is a string even though the sample shows 1.0, so callers must parse it before any
        /// arithmetic.
        /// </summary>
        public string getNum()
        {
            return num;
        }

        public void setNum(string num)
        {
            this.num = num;
        }

        public string getKey()
        {
            return key;
        }

        public void setKey(string key)
        {
            this.key = key;
        }
    }
}
