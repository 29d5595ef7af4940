namespace PelvaVia.Catering.Models.Member
{
    /// <summary>
    /// 查询会员充值订单列表请求Model
    /// </summary>
    public class MemChargeRequests
    {
        /// <summary>
        /// 是否储值卡 1:是 0:否
        /// </summary>
        public int isstorecard { get; set; }
        /// <summary>
        /// 开始时间 yyyy-MM-dd
        /// </summary>
        public string begin_date { get; set; }
        /// <summary>
        /// 结束时间 yyyy-MM-dd
        /// </summary>
        public string end_date { get; set; }
        /// <summary>
        /// 门店id
        /// </summary>
        public int sid { get; set; }
        /// <summary>
        /// 查询的页数
        /// </summary>
        public int page { get; set; }
    }
}
