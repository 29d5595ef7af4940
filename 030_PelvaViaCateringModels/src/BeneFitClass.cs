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
    }
}
