namespace PelvaVia.Catering.Models.Member
{
    /// <summary>
    /// 查询会员基本信息请求Model
    /// </summary>
    public class UserAccountReq
    {
        /// <summary>
        /// 是否储值卡 1:是 0:否
        /// </summary>
        public int isstorecard { get; set; }
        /// <summary>
        /// 会员卡号 cno 和 c2u_id 二选一
        /// </summary>
        public string cno { get; set; }
        /// <summary>
        /// 微信卡号 cno 和 c2u_id 二选一
        /// </summary>
        public string c2u_id { get; set; }
        /// <summary>
        /// 用新方式传的是否是OPENID 0是 1否(值为1的时候无论CNO传的是什么都识别成C2u_id)
        /// </summary>
        public int isOpenid { get; set; }
    }
}
