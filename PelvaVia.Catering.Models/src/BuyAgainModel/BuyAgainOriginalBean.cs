/*
 * Identifies one dish by id, number and DnId; the parameterless constructor leaves the defaults, 0
 * and null.
 */
namespace PelvaVia.Catering.Models.BuyAgainModel
{
    /// <summary>
    /// 原材料表
    /// </summary>
    public class BuyAgainOriginalBean
    {
        /// <summary>
        /// 菜品ID
        /// </summary>
        public int Dishesid { get; set; }
        /// <summary>
        /// 菜品编码
        /// </summary>
        public string Dishesno { get; set; }
        /// <summary>
        /// 档口ID
        /// </summary>
        public int DnId { get; set; }

        public BuyAgainOriginalBean()
        { }

        /// <summary>
        /// Dish number comes first, then id, then DnId; the two int arguments can be swapped
        /// without a compile error.
        /// </summary>
        public BuyAgainOriginalBean(string dishesno, int dishesid, int dnId)
        {
            Dishesid = dishesid;
            Dishesno = dishesno;
            DnId = dnId;
        }
    }
}
