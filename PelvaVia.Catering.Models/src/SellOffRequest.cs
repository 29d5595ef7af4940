using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// Request that carries a dish category id, the operator number and the client IP.
    /// </summary>
    public class SellOffRequest
    {
        /// <summary>
        /// 菜品分类编号
        /// </summary>
        public int rcid { get; set; }
        /// <summary>
        /// 操作员编号
        /// </summary>
        public string epno { get; set; }
        /// <summary>
        /// 客户端IP地址
        /// </summary>
        public string computerip { get; set; }
    }
}
