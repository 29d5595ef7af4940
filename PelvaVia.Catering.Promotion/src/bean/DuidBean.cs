/*
 * Maps one specification of an item to and from JSON through Newtonsoft.Json: its name and duid,
 * sold-out flag, several whole-number prices, a nested member price, a limit count, box price and
 * count, and a checked flag. Get/set methods wrap the same properties, with isChecked and
 * setChecked standing for the renamed flag.
 */
using Newtonsoft.Json;

namespace PelvaVia.Catering.Promotion.bean
{
    public class DuidBean
    {
        public string normname { get; set; }
        public string duid { get; set; }
        public int soldout { get; set; }
        /// <summary>
        /// Prices here are whole numbers; the member price arrives as a nested object rather than a
        /// number.
        /// </summary>
        public int price { get; set; }
        public int orgprice { get; set; }
        public MemberPriceBean memberprice { get; set; }
        public int bargainprice { get; set; }
        public int limitCount { get; set; }
        public int box_price { get; set; }
        public int box_num { get; set; }

        /// <summary>
        /// checked is a C# keyword, so the property is named ischecked and this attribute binds it
        /// to the JSON key "checked" when reading and writing.
        /// </summary>
        [JsonProperty("checked")]
        public bool ischecked { get; set; }

        /// <summary>
        /// Json.NET reads and writes the public properties; these methods play no part in the JSON
        /// form.
        /// </summary>
        public string getNormname()
        {
            return normname;
        }

        public void setNormname(string normname)
        {
            this.normname = normname;
        }

        public string getDuid()
        {
            return duid;
        }

        public void setDuid(string duid)
        {
            this.duid = duid;
        }

        public int getSoldout()
        {
            return soldout;
        }

        public void setSoldout(int soldout)
        {
            this.soldout = soldout;
        }

        public int getPrice()
        {
            return price;
        }

        public void setPrice(int price)
        {
            this.price = price;
        }

        public int getOrgprice()
        {
            return orgprice;
        }

        public void setOrgprice(int orgprice)
        {
            this.orgprice = orgprice;
        }

        public MemberPriceBean getMemberprice()
        {
            return memberprice;
        }

        public void setMemberprice(MemberPriceBean memberprice)
        {
            this.memberprice = memberprice;
        }

        public int getBargainprice()
        {
            return bargainprice;
        }

        public void setBargainprice(int bargainprice)
        {
            this.bargainprice = bargainprice;
        }

        public int getLimitCount()
        {
            return limitCount;
        }

        public void setLimitCount(int limitCount)
        {
            this.limitCount = limitCount;
        }

        public int getBox_price()
        {
            return box_price;
        }

        public void setBox_price(int box_price)
        {
            this.box_price = box_price;
        }

        public int getBox_num()
        {
            return box_num;
        }

        public void setBox_num(int box_num)
        {
            this.box_num = box_num;
        }

        public bool isChecked()
        {
            return ischecked;
        }

        public void setChecked(bool ischecked)
        {
            this.ischecked = ischecked;
        }
    }
}
