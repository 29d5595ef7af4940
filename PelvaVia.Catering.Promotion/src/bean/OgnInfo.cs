/*
 * Carries the business, brand and shop identifiers, all as strings, with get/set methods over the
 * same properties; CalculatorParam holds one as its ognInfo.
 */
namespace PelvaVia.Catering.Promotion.bean
{
    public class OgnInfo
    {
        /// <summary>
        /// The identifiers are plain strings with no format check.
        /// </summary>
        public string business_id { get; set; }
        public string brand_id { get; set; }
        public string shop_id { get; set; }

        public string getBusiness_id()
        {
            return business_id;
        }

        public void setBusiness_id(string business_id)
        {
            this.business_id = business_id;
        }

        public string getBrand_id()
        {
            return brand_id;
        }

        public void setBrand_id(string brand_id)
        {
            this.brand_id = brand_id;
        }

        public string getShop_id()
        {
            return shop_id;
        }

        public void setShop_id(string shop_id)
        {
            this.shop_id = shop_id;
        }
    }
}
