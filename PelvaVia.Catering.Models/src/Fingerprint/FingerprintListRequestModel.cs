namespace PelvaVia.Catering.Models.Fingerprint
{
    /// <summary>
    /// 指纹列表请求参数Model
    /// </summary>
    public class FingerprintListRequestModel
    {
        /// <summary>
        /// 当前页
        /// </summary>
        public int page { get; set; }
        /// <summary>
        /// 每页多少条
        /// </summary>
        public int limit { get; set; }
        /// <summary>
        /// 员工编号
        /// </summary>
        public string epno { get; set; }
    }
}
