namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// One staff member's shift check row. Once active is 0 the record has been submitted and must
    /// not be edited.
    /// </summary>
    public class getManagerInspectReturns
    {
        /// <summary>
        /// 员工编号
        /// </summary>
        public string epno { get; set; }
        /// <summary>
        /// 员工姓名
        /// </summary>
        public string epname { get; set; }
        /// <summary>
        /// 班次
        /// </summary>
        public int shift { get; set; }
        /// <summary>
        /// 是否提交 0提交后不可再修改  1未提交
        /// </summary>
        public int active { get; set; }
        /// <summary>
        /// 上班时间
        /// </summary>
        public string intime { get; set; }
        /// <summary>
        /// 下班时间
        /// </summary>
        public string outtime { get; set; }
        /// <summary>
        /// 交班唯一表示
        /// </summary>
        public string billshiftid { get; set; }
        /// <summary>
        /// 1 上班 2 在线  3 下班
        /// </summary>
        public int datatype { get; set; }
    }
}
