using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models.Table
{
    /// <summary>
    ///  下单点餐返回的标签
    /// </summary>
    public class OrderTagResponseModel
    { 
        /// <summary>
        /// 整单设定内容
        /// </summary>
        public string basesetting { get; set; }
        /// <summary>
        /// 整单备注
        /// </summary>
        public string explain { get; set; }
    }
}
