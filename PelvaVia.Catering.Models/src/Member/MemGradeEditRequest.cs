namespace PelvaVia.Catering.Models.Member
{
    /// <summary>
    /// 会员等级设置请求Model
    /// </summary>
    public class MemGradeEditRequest
    {
        /// <summary>
        /// 会员卡号
        /// </summary>
        public string cno { get; set; }
        /// <summary>
        /// 会员类型ID
        /// </summary>
        public int grid { get; set; }
        /// <summary>
        /// 门店id
        /// </summary>
        public int sid { get; set; }
        /// <summary>
        /// 会员类别 0为全部 1为微会员 2为微会员转账户
        /// </summary>
        public int type { get; set; }
        /// <summary>
        /// Always sends "-1" as the cashier id; it has no setter, so callers cannot override it.
        /// </summary>
        public string cashier_id { get { return "-1"; } }

    }
}
