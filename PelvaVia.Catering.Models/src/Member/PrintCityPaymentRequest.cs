using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Member
{
    /// <summary>
    /// 打印市民卡充值小票请求Model
    /// </summary>
    public class PrintCityPaymentRequest
    {
        /// <summary>
        /// 是否储值卡 1:是 0:否
        /// </summary>
        public int isstorecard { get; set; }
        /// <summary>
        /// 打印机IP地址 和 业务号 二选一
        /// </summary>
        public string computerip { get; set; }
        /// <summary>
        /// 业务编号
        /// </summary>
        public string businessno { get; set; }
        /// <summary>
        /// 电子发票唯一标识 （原EPNo）
        /// </summary>
        public string epno { get; set; }
        /// <summary>
        /// 打印类型为（0：第一次打印，1：重新打印）
        /// </summary>
        public int reprint { get; set; }
        /// <summary>
        /// 开票分次标识（0：原单，1：小额）
        /// </summary>
        public int invoiceSplit { get; set; }
        /// <summary>
        /// 小额开票分次数额集合
        /// </summary>
        public List<double> splitPriceList { get; set; }
        /// <summary>
        /// 0:原单 & 1:红冲 逻辑，和1.0业务不变。
        /// </summary>
        public int invoiceRedOrNo { get; set; }
    }
}
