namespace PelvaVia.Catering.Models.Member
{
    /// <summary>
    /// 获取可用活动请求
    /// </summary>
    public class ActivityListRequest
    {
        /// <summary>
        /// 卡号
        /// </summary>
        public string cno { get; set; }

        /// <summary>
        /// 门店id
        /// </summary>
        public long shop_id { get; set; }
    }
}
