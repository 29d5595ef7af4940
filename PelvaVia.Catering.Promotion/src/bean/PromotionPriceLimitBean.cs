/*
 * Groups a promotion's spending limit: an integer threshold, a cart amount and the dish codes it
 * applies to. The get/set pairs read and write the same properties.
 */
namespace PelvaVia.Catering.Promotion.bean
{
    public class PromotionPriceLimitBean
    {
        public int limitPrice { get; set; }            //消费价格			 规则的 type 为 price 的消费的具体信息
        /// <summary>
        /// cartPrice is text while limitPrice is an int, so a caller must parse cartPrice before
        /// comparing it to a total.
        /// </summary>
        public string cartPrice { get; set; }			//菜品金额		    限制菜品的金额
        public string priceDish { get; set; }			//菜品列表			 限制的菜品编码 [菜品编码]
        /// <summary>
        /// limitDishes is an array and priceDish a single string. Neither is derived from the other
        /// here, so setting one leaves the other as it was.
        /// </summary>
        public string[] limitDishes { get; set; }		//限制菜品列表

        public int getLimitPrice()
        {
            return limitPrice;
        }

        public void setLimitPrice(int limitPrice)
        {
            this.limitPrice = limitPrice;
        }

        public string getCartPrice()
        {
            return cartPrice;
        }

        public void setCartPrice(string cartPrice)
        {
            this.cartPrice = cartPrice;
        }

        public string getPriceDish()
        {
            return priceDish;
        }

        public void setPriceDish(string priceDish)
        {
            this.priceDish = priceDish;
        }

        public string[] getLimitDishes()
        {
            return limitDishes;
        }

        public void setLimitDishes(string[] limitDishes)
        {
            this.limitDishes = limitDishes;
        }
    }
}
