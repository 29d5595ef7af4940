namespace PelvaVia.Catering.Models.CreditAccount
{
    /// <summary>
    /// 查询账单请求Model
    /// </summary>
    public class GzDealQueryRequest
    {
        /// <summary>
        /// 单据编码(deal_alias)
        /// </summary>
        public string billno { get; set; }
        /// <summary>
        /// 门店编码
        /// </summary>
        public string ognno { get; set; }
        /// <summary>
        /// 状态 -1：全部 1：正常 2：冻结，暂无作用
        /// </summary>
        public int type { get; set; }
    }
}
