namespace PelvaVia.Catering.Models.Member
{
    /// <summary>
    /// 增加会员调动信息请求
    /// </summary>
    public class AddMemberShipLevelRequest
    {
        /// <summary>
        /// 系统流水号
        /// </summary>
        public string serialno { get; set; }

        /// <summary>
        /// 营业点编号
        /// </summary>
        public string businessno { get; set; }

        /// <summary>
        /// 会员编号
        /// </summary>
        public string memberno { get; set; }

        /// <summary>
        /// 会员名称
        /// </summary>
        public string membername { get; set; }

        /// <summary>
        /// 调动前会员等级编号
        /// </summary>
        public int mbgidold { get; set; }

        /// <summary>
        /// 调动前会员等级名称
        /// </summary>
        public string mbgnameold { get; set; }

        /// <summary>
        /// 调动后会员等级编号
        /// </summary>
        public int mbgidnew { get; set; }

        /// <summary>
        /// 调动后会员等级名称
        /// </summary>
        public string mbgnamenew { get; set; }

        /// <summary>
        /// 费用
        /// </summary>
        public double chgamount
        {
            // The fee is a double. The cost of each change type is selected by chgtype.
            get;
            set;
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string chgremark { get; set; }

        /// <summary>
        /// 操作员编号
        /// </summary>
        public string chguserno { get; set; }

        /// <summary>
        /// 轮班人
        /// </summary>
        public int chgshift { get; set; }

        /// <summary>
        /// 支付方式编号
        /// </summary>
        public int chgpmid { get; set; }

        /// <summary>
        /// 费用类型
        /// 0:开卡，1:挂失，2:升级，3:续期
        /// </summary>
        public int chgtype { get; set; }

        /// <summary>
        /// 推荐会员姓名
        /// </summary>
        public string salespersonno { get; set; }

        /// <summary>
        /// 推荐会员手机
        /// </summary>
        public string managerepno { get; set; }

        /// <summary>
        /// Member's mobile number.
        /// </summary>
        public string membercellphoneno { get; set; }

        /// <summary>
        /// An int that this model sends as is.
        /// </summary>
        public int passages { get; set; }
    }
}
