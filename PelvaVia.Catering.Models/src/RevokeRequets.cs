using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// 撤销请求的基类
    /// </summary>
    public class RevokeRequets
    {
        /// <summary>
        /// 订单号
        /// </summary>
        public string billno { get; set; }

        /// <summary>
        /// 机构编号
        /// </summary>
        public string ognno { get; set; }
    }
}
