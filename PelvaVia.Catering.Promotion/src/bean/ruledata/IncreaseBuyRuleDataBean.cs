/*
 * Describes one increase-buy offer: a key, display names, dish codes, a maximum count and a price,
 * each with a get/set pair over the same property. RuleExecutorResult.plus lists these.
 */
namespace PelvaVia.Catering.Promotion.bean.ruledata
{
    public class IncreaseBuyRuleDataBean
    {
        public string key { get; set; }
        public string[] name { get; set; }
        public string[] dishes { get; set; }
        /// <summary>
        /// max_num is text while price is an int, so a caller applying the limit must parse
        /// max_num. A non-numeric value is not rejected here.
        /// </summary>
        public string max_num { get; set; }
        /// <summary>
        /// price is an int here, whereas PriceRuleDataBean keeps price as a string, so the two
        /// types cannot be read the same way.
        /// </summary>
        public int price { get; set; }

        public string getKey()
        {
            return key;
        }

        public void setKey(string key)
        {
            this.key = key;
        }

        public string[] getName()
        {
            return name;
        }

        public void setName(string[] name)
        {
            this.name = name;
        }

        public string[] getDishes()
        {
            return dishes;
        }

        public void setDishes(string[] dishes)
        {
            this.dishes = dishes;
        }

        public string getMax_num()
        {
            return max_num;
        }

        public void setMax_num(string max_num)
        {
            this.max_num = max_num;
        }

        public int getPrice()
        {
            return price;
        }

        public void setPrice(int price)
        {
            this.price = price;
        }
    }
}
