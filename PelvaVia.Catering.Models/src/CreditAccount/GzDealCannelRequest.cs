namespace PelvaVia.Catering.Models.CreditAccount
{
    /// <summary>
    /// 赊账撤销
    /// </summary>
    public class GzDealCannelRequest
    {
        /// <summary>
        /// 门店编码
        /// </summary>
        public string ognno { get; set; }
        /// <summary>
        /// 单据编码(deal_alias)
        /// </summary>
        public string billno { get; set; }
    }
}
