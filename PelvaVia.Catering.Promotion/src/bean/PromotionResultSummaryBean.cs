/*
 * Holds three money figures for a promotion result as doubles, with get/set pairs over the same
 * properties.
 */
namespace PelvaVia.Catering.Promotion.bean
{
    public class PromotionResultSummaryBean
    {
        /// <summary>
        /// No relation among the three is enforced here. promo_discount is not computed from
        /// total_price and promo_price, so a caller that changes one must update the others itself.
        /// </summary>
        public double total_price { get; set; }
        public double promo_price { get; set; }
        public double promo_discount { get; set; }

        public double getTotal_price()
        {
            return total_price;
        }

        public void setTotal_price(double total_price)
        {
            this.total_price = total_price;
        }

        public double getPromo_price()
        {
            return promo_price;
        }

        public void setPromo_price(double promo_price)
        {
            this.promo_price = promo_price;
        }

        public double getPromo_discount()
        {
            return promo_discount;
        }

        public void setPromo_discount(double promo_discount)
        {
            this.promo_discount = promo_discount;
        }
    }
}
