/*
 * Adds one extra error string to the members inherited from ApiModel.
 */
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models
{
    public class QueryTradeDetailTQReturn : ApiModel
    {
        /// <summary>
        /// 错误信息
        /// </summary>
        public string errcodeold { get; set; }
    }
}
