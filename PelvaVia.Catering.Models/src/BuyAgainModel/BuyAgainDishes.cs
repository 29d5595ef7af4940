/*
 * Pairs one MenuClass dish with a purchase count and settings copied from a BuyAgainBean at
 * construction.
 */
namespace PelvaVia.Catering.Models.BuyAgainModel
{
    public class BuyAgainDishes
    {
        public MenuClass dishe;
        public int buyAgainValue;
        public int buycount;
        public string buyAgainName;

        /// <summary>
        /// The constructor never sets this, so it stays 0 until a caller assigns it.
        /// </summary>
        public int lastACount;//上局用的还剩多少份

        /// <summary>
        /// 第二份半价菜品类
        /// </summary>
        /// <param name="dishe">菜品</param>
        /// <param name="buyAgainValue">购买份数</param>
        /// <param name="bean">提供信息的Model</param>
        public BuyAgainDishes(MenuClass dishe, int buyAgainValue, BuyAgainBean bean)
        {
            this.dishe = dishe;
            this.buyAgainValue = buyAgainValue;

            // Only Count, BuyAgainName and isingredientsgive are read from the bean, so later
            // edits to the bean do not reach this object, and a null bean throws here.
            this.buycount = bean.Count;
            this.buyAgainName = bean.BuyAgainName;

            this.isingredientsgive = bean.isingredientsgive;
        }

        /// <summary>
        /// 第二份半价(0-关闭第二份半价材料赠送，1-开启第二份半价材料赠送)
        /// </summary>
        public int isingredientsgive { get; set; }
    }
}
