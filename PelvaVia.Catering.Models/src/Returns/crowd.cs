namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// Reply row for one crowd's price entry for a dish on a menu. The price, member price and
    /// special price are separate fields, and the server decides which one applies.
    /// </summary>
    public class crowd
    {////在线点单返回类
        /// <summary>
        /// 人群ID
        /// </summary>
        public int crowdid { get; set; }
        /// <summary>
        /// 菜品ID
        /// </summary>
        public int dishesid { get; set; }
        /// <summary>
        /// 菜品菜谱pid
        /// </summary>
        public int menuid { get; set; }
        /// <summary>
        /// 价格
        /// </summary>
        public double price { get; set; }
        /// <summary>
        /// 会员价格
        /// </summary>
        public double memberprice { get; set; }
        /// <summary>
        /// 排序
        /// </summary>
        public int order { get; set; }
        /// <summary>
        /// 人群关键字
        /// </summary>
        public string	peoplename { get; set; }
        /// <summary>
        /// 特价
        /// </summary>
		public double specialprice { get; set; }
        /// <summary>
        /// 特价菜
        /// </summary>
		public int specialoffer { get; set; }
    }
}
