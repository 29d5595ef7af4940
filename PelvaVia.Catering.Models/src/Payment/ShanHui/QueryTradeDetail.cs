namespace PelvaVia.Catering.Models.Payment.ShanHui
{
    /// <summary>
    /// 查询交易订单详情
    /// </summary>
    public class QueryTradeDetail
    {
        /// <summary>
        /// 折链优惠后实付金额
        /// </summary>
        public double dues { get; set; }
    }
}
