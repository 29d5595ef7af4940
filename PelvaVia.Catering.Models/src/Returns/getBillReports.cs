using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// 账单报表
    /// </summary>
    public class getBillReports
    {
        /// <summary>
        /// Name of the exported report file. It may be empty when nothing was exported.
        /// </summary>
        public string ossFileName { get; set; }

        /// <summary>
        /// 账单Id
        /// </summary>
        public string billid { get; set; }
        /// <summary>
        /// 机构id
        /// </summary>
        public string ognid { get; set; }
        /// <summary>
        /// 账单编号
        /// </summary>
        public string billno { get; set; }
        /// <summary>
        /// 桌台
        /// </summary>
        public string tableno { get; set; }
        /// <summary>
        /// 应收
        /// </summary>
        public double price { get; set; }
        /// <summary>
        /// 差价
        /// </summary>
        public double pricediff { get; set; }
        /// <summary>
        /// 免单
        /// </summary>
        public double freeamount { get; set; }
        /// <summary>
        /// 折扣
        /// </summary>
        public double discountamount { get; set; }
        /// <summary>
        /// 改价
        /// </summary>
        public double changeamount { get; set; }
        /// <summary>
        /// 是否免单 1 是  0 否
        /// </summary>
        public int billfree { get; set; }
        /// <summary>
        /// 消费
        /// </summary>
        public double consumeamount { get; set; }
        /// <summary>
        /// 非消费
        /// </summary>
        public double noconsume { get; set; }
        /// <summary>
        /// 消费
        /// </summary>
        public double consume { get; set; }
        /// <summary>
        /// 结账方式Id
        /// </summary>
        public int pmid { get; set; }
        /// <summary>
        /// 结账方式名称
        /// </summary>
        public string pmname { get; set; }
        /// <summary>
        /// 结账方式钱
        /// </summary>
        public double payprice { get; set; }
        /// <summary>
        /// 称重菜品
        /// </summary>
        public int isnoweighing { get; set; }
        /// <summary>
        /// 称重
        /// </summary>
        public double czcount { get; set; }
        /// <summary>
        /// 附加消费
        /// </summary>
        public double excellent { get; set; }
        /// <summary>
        /// 发票标
        /// </summary>
        public int invoiceflag { get; set; }
        /// <summary>
        /// 现金对账结算账务list
        /// </summary>
        public List<BillReportPayment> paymentList { get; set; }
         /// <summary>
         ///　总收款金额
         /// </summary>
        public double totalcollection{ get; set; }
       
        /// <summary>
        /// 付款时间
        /// </summary>
        public string paytime { get; set; }
    }

    /// <summary>
    /// One settlement line of a bill. paymode 0 means money paid out and 1 means money received, so
    /// sum with the sign this gives.
    /// </summary>
    public class BillReportPayment
    {
        /// <summary>
        /// 结账方式id
        /// </summary>
        public int pmid { get; set; }
        /// <summary>
        /// 结账方式名称
        /// </summary>
        public string pmname { get; set; }
        /// <summary>
        /// 结账方式优惠
        /// </summary>
        public double price { get; set; }
        /// <summary>
        /// 收款方式0支出， 1收入
        /// </summary>
        public int paymode { get; set; }
    }
}
