/*
 * Gift-dish record: the base class's dish id, dish number and DnId plus BuyAgainDiscount.
 */
namespace PelvaVia.Catering.Models.BuyAgainModel
{
    /// <summary>
    /// 赠送材料
    /// </summary>
    public class BuyAgainGiveBean : BuyAgainOriginalBean
    {
        public BuyAgainGiveBean()
        {
        }

        /// <summary>
        /// Parameter order is discount, id, number, DnId, unlike the base constructor's number, id,
        /// DnId, so swapped int arguments still compile.
        /// </summary>
        public BuyAgainGiveBean(int BuyAgainDiscount, int BuyAgainDishesid,
                                string BuyAgainDishesno, int BuyAgainDishesDNId)
        {
            this.Dishesid = BuyAgainDishesid;
            this.Dishesno = BuyAgainDishesno;
            this.BuyAgainDiscount = BuyAgainDiscount;
            this.DnId = BuyAgainDishesDNId;
        }

        /// <summary>
        /// 赠送材料记录
        /// </summary>
        public int BuyAgainDiscount { get; set; }
    }
}
