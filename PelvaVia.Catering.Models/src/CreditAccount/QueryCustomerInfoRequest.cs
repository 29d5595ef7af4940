namespace PelvaVia.Catering.Models.CreditAccount
{
    /// <summary>
    /// 查询授信客户请求参数Modle
    /// </summary>
    public class QueryCustomerInfoRequest
    {
        /// <summary>
        /// 搜索条件 授信名称，手机号码，编号
        /// </summary>
        public string keyword { get; set; }
        /// <summary>
        /// 门店编码
        /// </summary>
        public string ognno { get; set; }

    }
}
