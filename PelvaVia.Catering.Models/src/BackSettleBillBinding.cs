namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// Every field is a string for binding. Parse totalconsume and paytime before using them as a
    /// number or a date.
    /// </summary>
    public class BackSettleBillBinding
    {
        /// <summary>
        /// 账单编号
        /// </summary>
        public string billno { get; set; }

        /// <summary>
        /// 总价
        /// </summary>
        public string totalconsume { get; set; }

        /// <summary>
        /// 账单日期
        /// </summary>
        public string paytime { get; set; }
    }
}
