namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// Table status for a production center with its add-dish flag.
    /// </summary>
    public class mealmarkTablestatusClass
    {
        /// <summary>
        /// 加工中心编号
        /// </summary>
        public string possn { get; set; }
        /// <summary>
        /// 加菜标记（0：关闭；1：开启）
        /// </summary>
        public int? mealmarkflag { get; set; }
        /// <summary>
        /// 餐台编号
        /// </summary>
        public string tableno { get; set; }
        /// <summary>
        /// 餐台状态（0：空闲；1：使用；）
        /// </summary>
        public int tablestatus { get; set; }
        /// <summary>
        /// 开台时间
        /// </summary>
        public string opentime { get; set; }
    }
}
