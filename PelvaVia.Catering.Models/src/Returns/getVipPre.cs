namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// Member looked up before use, with balance, credit and whether the membership is in force.
    /// </summary>
    public class getVipPre
    {
        /// <summary>
        /// 会员Id
        /// </summary>
        public string uid { get; set; }
        /// <summary>
        /// 会员编号
        /// </summary>
        public string uno { get; set; }
        /// <summary>
        /// 会员类型
        /// </summary>
        public string type { get; set; }
        /// <summary>
        /// 会员姓名
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 电话
        /// </summary>
        public string phone { get; set; }
        /// <summary>
        /// 生日
        /// </summary>
        public string birthday { get; set; }
        /// <summary>
        /// 注册时间
        /// </summary>
        public string registered { get; set; }
        /// <summary>
        /// 微信OpenId
        /// </summary>
        public string openid { get; set; }
        /// <summary>
        /// 等级
        /// </summary>
        public int grade { get; set; }
        /// <summary>
        /// 等级名称
        /// </summary>
        public string gradeName { get; set; }
        /// <summary>
        /// 余额
        /// </summary>
        public double balance { get; set; }
        /// <summary>
        /// 可用信用
        /// </summary>
        public double credit { get; set; }
        /// <summary>
        /// 用信用
        /// </summary>
        public bool usecredit { get; set; }
        /// <summary>
        /// 是否生效
        /// </summary>
        public bool inEffect { get; set; }
    }
}
