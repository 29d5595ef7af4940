namespace PelvaVia.Catering.Models.CreditAccount
{
    /// <summary>
    /// 结算账单请求Model
    /// </summary>
    public class GzDealCommitRequest
    {
        /// <summary>
        /// 授信账户ID
        /// </summary>
        public int creditid { get; set; }
        /// <summary>
        /// 门店编码
        /// </summary>
        public string ognno { get; set; }
        /// <summary>
        /// 金额
        /// </summary>
        public double amount { get; set; }
        /// <summary>
        /// 收银员编号
        /// </summary>
        public string cashierno { get; set; }
        /// <summary>
        /// 单据编码(deal_alias)
        /// </summary>
        public string billno { get; set; }
        /// <summary>
        /// 电子单id
        /// </summary>
        public string billId { get; set; }
    }
}
