namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// One row of a table's operation log. Numbers, times and the sort tag all come as strings, so
    /// sorting by orderTag compares text, not numbers.
    /// </summary>
    public class getTableOpeationReturnsClass
    {
        /// <summary>
        /// 排序号
        /// </summary>
        public string orderTag { get; set; }
        /// <summary>
        /// 操作时间
        /// </summary>
        public string datetime { get; set; }
        /// <summary>
        /// 账单id
        /// </summary>
        public string billid { get; set; }
        /// <summary>
        /// 人数
        /// </summary>
        public int member { get; set; }
        /// <summary>
        /// 当前收银员id
        /// </summary>
        public int useepid { get; set; }
        /// <summary>
        /// 操作记录消息
        /// </summary>
        public string message { get; set; }
        /// <summary>
        /// 操作人
        /// </summary>
        public string group2 { get; set; }
        /// <summary>
        /// 日志代码
        /// </summary>
        public int value1 { get; set; }
        /// <summary>
        /// Further log codes kept beside value1; no meaning is given for them here.
        /// </summary>
        public int value2 { get; set; }
        public int value3 { get; set; }
        /// <summary>
        /// 餐台茶位名称
        /// </summary>
        public string teaName { get; set; }
        /// <summary>
        /// 收银员 
        /// </summary>
        public string serviceName { get; set; }
        /// <summary>
        /// 茶位费
        /// </summary>
        public double tea { get; set; }
        /// <summary>
        /// 服务费
        /// </summary>
        public double service { get; set; }
        /// <summary>
        /// 低消
        /// </summary>
        public double lowest { get; set; }
        /// <summary>
        /// 餐台数
        /// </summary>
        public int tables { get; set; }
    }
}
