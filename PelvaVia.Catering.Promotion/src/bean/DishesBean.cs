/*
 * One dish line for promotion work: dish number and name, quantity and original price, match and
 * taken counters, and the promotion quantity, price and discount applied to it. Java-style get/set
 * methods wrap the same auto-properties, and Clone gives a copy that can be changed apart from the
 * source.
 */
namespace PelvaVia.Catering.Promotion.bean
{
    public class DishesBean
    {
        public string dishesno { get;set; }
        public string dishesname { get; set; }
        /// <summary>
        /// count is a double, so fractional quantities such as 0.5 can be stored.
        /// </summary>
        public double count { get; set; }
        public double orgprice { get; set; }
        /// <summary>
        /// isMatched is a double like the counters, not a bool, and is read and written as a
        /// number.
        /// </summary>
        public double isMatched { get; set; }
        public double localTakenNum { get; set; }
        public double takenNum { get; set; }

        public double promoNum { get; set; }
        public double promoPrice { get; set; }
        public double promoDiscount { get; set; }

        #region

        public string getDishesno()
        {
            return dishesno;
        }

        public void setDishesno(string dishesno)
        {
            this.dishesno = dishesno;
        }

        public string getDishesname()
        {
            return dishesname;
        }

        public void setDishesname(string dishesname)
        {
            this.dishesname = dishesname;
        }

        public double getCount()
        {
            return count;
        }

        public void setCount(double count)
        {
            this.count = count;
        }

        public double getOrgprice()
        {
            return orgprice;
        }

        public void setOrgprice(double orgprice)
        {
            this.orgprice = orgprice;
        }

        public double getIsMatched()
        {
            return isMatched;
        }

        public void setIsMatched(double isMatched)
        {
            this.isMatched = isMatched;
        }

        public double getLocalTakenNum()
        {
            return localTakenNum;
        }

        public void setLocalTakenNum(double localTakenNum)
        {
            this.localTakenNum = localTakenNum;
        }

        public double getTakenNum()
        {
            return takenNum;
        }

        public void setTakenNum(double takenNum)
        {
            this.takenNum = takenNum;
        }

        public double getPromoPrice()
        {
            return promoPrice;
        }

        public void setPromoPrice(double promoPrice)
        {
            this.promoPrice = promoPrice;
        }

        public double getPromoDiscount()
        {
            return promoDiscount;
        }

        public void setPromoDiscount(double promoDiscount)
        {
            this.promoDiscount = promoDiscount;
        }

        public double getPromoNum()
        {
            return promoNum;
        }

        public void setPromoNum(double promoNum)
        {
            this.promoNum = promoNum;
        }
        #endregion
        /// <summary>
        /// 克隆一个新对象
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // MemberwiseClone makes a shallow copy; since every field is a string or a double,
            // changing the copy's fields leaves the original as it was. The result is typed object
            // and must be cast back to DishesBean.
            return this.MemberwiseClone();
        }
    }
}
