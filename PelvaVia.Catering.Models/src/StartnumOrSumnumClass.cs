namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// 起份或沽份
    /// </summary>
    public class StartnumOrSumnumClass
    {
        //数量
        private double _count = 1;
        /// <summary>
        /// count starts at 1 rather than 0, so a new instance already stands for one portion.
        /// </summary>
        public double count { get { return _count; } set { _count = value; } }
        /// <summary>
        /// 总共购买的份数
        /// </summary>
        public double sumnum { get; set; }
        /// <summary>
        /// 菜式起份
        /// </summary>
        public double startnum { get; set; }
    }
}
