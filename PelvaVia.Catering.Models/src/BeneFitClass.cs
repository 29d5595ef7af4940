namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// count and benefitvalue are ints, so fractional or weighed quantities cannot be held here.
    /// </summary>
    public class BeneFitClass
    {
        public int dishesId { get; set; }
        public int count { get; set; }
        /// <summary>
        /// 受惠的菜
        /// </summary>
        public int benefitdishesid { get; set; }
        /// <summary>
        /// 受惠值
        /// </summary>
        public int benefitvalue { get; set; }
        /// <summary>
        /// 菜编号
        /// </summary>
        public string dishesno { get; set; }
        /// <summary>
        /// 受惠值编号
        /// </summary>
        public string benefitdishesno { get; set; }
        /// <summary>
        /// 是否原料赠送
        /// </summary>
        public int isingredientsgive { get; set; }
        /// <summary>
        /// 优惠类型 (3 买赠, which SettleAccountsKCMain checks when a gift dish is returned)
        /// </summary>
        public int type { get; set; }
        /// <summary>
        /// 是否启用 (1 启用)
        /// </summary>
        public int Enable { get; set; }
        /// <summary>
        /// 菜品id the benefit belongs to
        /// </summary>
        public int productid { get; set; }
    }
}
