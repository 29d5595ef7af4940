namespace PelvaVia.Catering.Models.Member
{
    /// <summary>
    /// 开卡信息确认 请求Model
    /// </summary>
    public class UserCheckRequest
    {
        /// <summary>
        /// 是否储值卡 1:是 0:否
        /// </summary>
        public int isstorecard { get; set; }
        /// <summary>
        /// 手机号码
        /// </summary>
        public string phone { get; set; }
        /// <summary>
        /// 会员卡号
        /// </summary>
        public string acno { get; set; }
        /// <summary>
        /// 门店ID
        /// </summary>
        public string sid { get; set; }
        /// <summary>
        /// 模式  0-crm微会员开卡 1-crm实体卡开卡 2-定制卡直接开
        /// </summary>
        public string mode { get; set; }
    }
}
