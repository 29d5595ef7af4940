namespace PelvaVia.Catering.Models.Member
{
    /// <summary>
    /// 会员资料修改请求Model
    /// </summary>
    public class UserEditRequest
    {
        /// <summary>
        /// 会员卡号
        /// </summary>
        public string cno { get; set; }
        /// <summary>
        /// 性别
        /// </summary>
        public string gender { get; set; }
        /// <summary>
        /// 会员姓名
        /// </summary>
        public string username;
        /// <summary>
        /// 生日
        /// </summary>
        public string birth;
    }
}
