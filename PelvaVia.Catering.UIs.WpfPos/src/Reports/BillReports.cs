using System.Windows.Controls;
using MessageBox = System.Windows.MessageBox;
namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
    /// <summary>
    /// 接收账单流水类，的测试
    /// </summary>
    public class billReportBindB
    {
        /// <summary>
        /// Plain property bag with no logic; all amounts are doubles, so totals built from price,
        /// totalprice and excellent can carry binary rounding.
        /// </summary>
        public  string  billno { get; set; } //账单编号
        public string tableno{ get; set; } //餐台号

        public double price { get; set; } //应付金额
        public double totalprice { get; set; } //实付金额

        public double noconsume { get; set; } //不参与消费
        public double consume { get; set; } //参与消费
        public double excellent { get; set; } //优惠金额

        public string payname{get;set;}//支付方式名称
    }


    /// <summary>
    /// 查询报表日期范围返回数据
    /// </summary>
    public class getDateReturns
    {
        /// <summary>
        /// Dates are held as strings; nothing here parses them or checks their order.
        /// </summary>
        public string startdate { get; set; }//账单开始时间
        public string enddate { get; set; } //账单结束时间
        public int datacount { get; set; }//账单查询数据量

    }
}
