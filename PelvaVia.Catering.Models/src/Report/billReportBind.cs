namespace PelvaVia.Catering.Models.Report
{
    /// <summary>
    /// 账单报表
    /// </summary>
    public class billReportBind
    {

        /// <summary>
        /// billno and billid both hold a bill number and are separate fields.
        /// </summary>
        public string billno { get; set; }//账单编号
        public string tableno { get; set; }//餐台
        /// <summary>
        /// price is the amount receivable and totalcollection the amount actually received.
        /// </summary>
        public double price { get; set; }//应收金额
        public double noconsume { get; set; }//累计未消费
        public double consumeamount { get; set; }//累计消费
        public double consume { get; set; }//本次消费
        public double excellent { get; set; }//优惠
        public string payment { get; set; }//支付方式
        public string invoiceflag { get; set; }//是否结账
        public double totalcollection { get; set; }//实收
        public string paytime { get; set; }//结账时间
        public string ognid { get; set; }//公司编号ognid
        public string billid { get; set; }//账单编号
        /// <summary>
        /// 0 is an open bill and 1 a settled one. invoiceflag carries the same idea as a string.
        /// </summary>
        public int isCheckout { get; set; }//是否是已经结账的账单  0表示未结账  1表示是已结账账单
    }
}
