namespace PelvaVia.Catering.Models.Member
{
    /// <summary>
    /// 会员新微会员开居请求Model
    /// </summary>
    public class OpenCardRequest
    {
        /// <summary>
        /// 是否储值卡 1:是 0:否
        /// </summary>
        public int isstorecard { get; set; }
        /// <summary>
        /// 手机号
        /// </summary>
        public string phone { get; set; }
        /// <summary>
        /// 指定的会员ID
        /// </summary>
        public string acno { get; set; }
        /// <summary>
        /// 门店ID
        /// </summary>
        public string sid { get; set; }
        /// <summary>
        /// 手机号获取的验证码
        /// </summary>
        public string code { get; set; }
        /// <summary>
        /// 会员姓名
        /// </summary>
        public string username { get; set; }
        /// <summary>
        /// 性别  1：男 2：女
        /// </summary>
        public int gender { get; set; }
        /// <summary>
        /// 生日
        /// </summary>
        public string birthday { get; set; }
        /// <summary>
        /// 是否阳历 1-是 0-否
        /// </summary>
        public int birthflay { get; set; }
        /// <summary>
        /// 密码
        /// </summary>
        public string password { get; set; }
    }
}
