using PelvaVia.Catering.Models.Common;
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.CreditAccount
{
    /// <summary>
    /// 查询授信客户返回Model
    /// </summary>
    public class QueryCustomerInfoReturnsModel : ApiModel
    {
        /// <summary>
        /// Matching credit customers; total arrives as a string.
        /// </summary>
        public List<QueryCustomerInfoReturns> data { get; set; }
        public string total { get; set; }
    }

    /// <summary>
    /// Credit customer. amount is the credit balance and validamount the available part of it.
    /// </summary>
    public class QueryCustomerInfoReturns
    {
        /// <summary>
        /// 授信账户ID
        /// </summary>
        public int creditid { get; set; }
        /// <summary>
        /// 授信名称
        /// </summary>
        public string custom { get; set; }
        /// <summary>
        /// 授信编号
        /// </summary>
        public string creditno { get; set; }
        /// <summary>
        /// 联系人
        /// </summary>
        public string contacts { get; set; }
        /// <summary>
        /// 手机号码
        /// </summary>
        public string mobile { get; set; }
        /// <summary>
        /// 授信余额
        /// </summary>
        public double amount { get; set; }
        /// <summary>
        /// 状态(1.生效 2.冻结)
        /// </summary>
        public int state { get; set; }
        /// <summary>
        /// 可用余额
        /// </summary>
        public double validamount { get; set; }
    }
}
