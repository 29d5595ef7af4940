namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// Daily business summary. Money totals arrive as preformatted strings, so parse them before
    /// doing any arithmetic and do not sum them as text.
    /// </summary>
    public class getBusinessInfoReturns
    {
        /// <summary>
        /// 会员总数
        /// </summary>
        public int members { get; set; }
        /// <summary>
        /// 会员消费数
        /// </summary>
        public int paymembers { get; set; }
        /// <summary>
        /// 消费桌数
        /// </summary>
        public int paytables { get; set; }
        /// <summary>
        /// 开台数
        /// </summary>
        public int opentables { get; set; }
        /// <summary>
        /// 关台数
        /// </summary>
        public int closetables { get; set; }
        /// <summary>
        /// 总消费
        /// </summary>
        public string totalconsumes { get; set; }
        /// <summary>
        /// 未结账桌数
        /// </summary>
        public int outstandingtables { get; set; }
        /// <summary>
        /// 未结账金额
        /// </summary>
        public string outstandingamounts { get; set; }
        /// <summary>
        /// 付款金额
        /// </summary>
        public string payamounts { get; set; }
        /// <summary>
        /// 附加消费
        /// </summary>
        public string excellent { get; set; }
        /// <summary>
        /// 总金额
        /// </summary>
        public string totalamount { get; set; }
        /// <summary>
        /// 会员平均消费
        /// </summary>
        public string memberavg { get; set; }
        /// <summary>
        /// 桌台平均消费
        /// </summary>
        public string tableavg { get; set; }
        /// <summary>
        /// 储值(充值)
        /// </summary>
        public string recharge { get; set; }
        /// <summary>
        /// 撤回充值
        /// </summary>
        public string cancelrecharge { get; set; }
        /// <summary>
        /// 营业构成
        /// </summary>
        public System.Collections.Generic.List<billPay> billpayList { get; set; }

        /// <summary>
        /// 订台费
        /// </summary>
        public string booktotalamount { get; set; }
        #region
        /// <summary>
        /// 脱送消费
        /// </summary>
        public string mdtotalconsumes { get; set; }
        /// <summary>
        /// 脱送附加
        /// </summary>
        public string mdexcellent { get; set; }
        /// <summary>
        /// 脱送合计
        /// </summary>
        public string mdtotalamount { get; set; }
        ////////////////外卖
        /// <summary>
        /// 外卖消费
        /// </summary>
        public string wmtotalconsumes { get; set; }
        /// <summary>
        /// 外卖单数
        /// </summary>
        public int wmbillcounts { get; set; }
        /// <summary>
        /// 外卖单均
        /// </summary>
        public string wmbillavg { get; set; }
        /// <summary>
        /// 外卖附加
        /// </summary>
        public string wmexcellent { get; set; }
        /// <summary>
        /// 外卖合计
        /// </summary>
        public string wmtotalamount { get; set; }
        /// <summary>
        /// 堂食消费
        /// </summary>
        public string dailytotalconsumes { get; set; }
        ///////////////外带
        /// <summary>
        /// 外带消费
        /// </summary>
        public string wdtotalconsumes { get; set; }
        /// <summary>
        /// 外带单数
        /// </summary>
        public int wdbillcounts { get; set; }
        /// <summary>
        /// 外带单均
        /// </summary>
        public string wdbillavg { get; set; }
        #endregion
    }
    /// <summary>
    /// One payment type's share of the day's takings, as listed in billpayList.
    /// </summary>
    public class billPay
    {
        /// <summary>
        /// 付款类型名称
        /// </summary>
        public string pmname { get; set; }
        /// <summary>
        /// 金额
        /// </summary>
        public string amount { get; set; }

        /// <summary>
        /// Display colour code for this payment row. Its values are not defined in this class.
        /// </summary>
        public int colortype { get; set; }

    }
}
