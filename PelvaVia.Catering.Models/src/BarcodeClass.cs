namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// 条码
    /// </summary>
    public class BarcodeClass
    {
        /// <summary>
        /// 前缀码
        /// </summary>
        public string prefixcode { get; set; }
        /// <summary>
        /// 菜品编号长度
        /// </summary>
        public int dishesnolength { get; set; }
        /// <summary>
        /// 单位编号长度
        /// </summary>
        public int unitnolength { get; set; }
        /// <summary>
        /// 检查单位编号
        /// </summary>
        public int ischeckunitno { get; set; }
        /// <summary>
        /// 单位编号属性
        /// </summary>
        public int unitnoproperty { get; set; }
        /// <summary>
        /// 小数点位数
        /// </summary>
        public int pointdigit { get; set; }
    }
}
