using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Report.Omp
{
    /// <summary>
    /// 赠菜明细 Request
    /// </summary>
    public class Omp_Zcmx_Report_RequestModel : OmpReportModel
    {
        /// <summary>
        /// This request is also the base of the dish statistics request, so fields added here
        /// appear in both.
        /// </summary>
        public string schema { get; set; }
        public string start { get; set; }
        public string end { get; set; }
        public string ognid { get; set; }
        /// <summary>
        /// １　桌位
        /// ２　外卖单
        /// ３　外带单
        /// 4是零售单
        /// 10是计时单
        /// 11点菜单
        /// 12商超单
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        /// Dish name filter passed through as text.
        /// </summary>
        public string dishesname { get; set; }

        /// <summary>
        /// waiterepid 服务员ID
        /// </summary>
        public string waiterepid { get; set; }
    }

    /// <summary>
    /// 赠菜明细 Response
    /// </summary>
    public class Omp_Zcmx_Report_ResponseModel : OmpReportModel
    {
        /// <summary>
        /// 赠菜明细 区域
        /// </summary>
        public Omp_Zcmx_Report_ResponseModel_Table1 table1 { get; set; }
    }

    /// <summary>
    /// Table-level totals held with the rows; nothing here checks that they equal the sum of
    /// Detail_Collection.
    /// </summary>
    public class Omp_Zcmx_Report_ResponseModel_Table1
    {
        /// <summary>
        /// A double, so fractional portions can be represented.
        /// </summary>
        public double givecount { get; set; }
        public double amount { get; set; }
        public List<Omp_Zcmx_Report_ResponseModel_Table1_Detail_Collection> Detail_Collection { get; set; }
    }

    public class Omp_Zcmx_Report_ResponseModel_Table1_Detail_Collection
    {
        public string waiter { get; set; }
        /// <summary>
        /// 发票打印状态 
        /// </summary>
        public int invoiceflag { get; set; }
        /// <summary>
        /// 权限标识 
        /// </summary>
        public string ognid { get; set; }
        /// <summary>
        /// 账单ID 
        /// </summary>
        public string billid { get; set; }
        public string billno { get; set; }
        public string tableno { get; set; }
        public string dishesname { get; set; }
        /// <summary>
        /// Per-row count, also a double, matching the table total.
        /// </summary>
        public double givecount { get; set; }
        /// <summary>
        /// Named as an average price, so amount need not equal givecount times this value.
        /// </summary>
        public double averageprice { get; set; }
        public double amount { get; set; }
        /// <summary>
        /// 开台时间
        /// </summary>
        public string sendtime { get; set; }
        /// <summary>
        /// 结账时间
        /// </summary>
        public string paytime { get; set; }
        /// <summary>
        /// 点菜时间
        /// </summary>
        public string givefoodtime { get; set; }
        /// <summary>
        /// 退菜时间
        /// </summary>
        public string recovetime { get; set; }
        /// <summary>
        /// Person who authorised the gift, kept as text.
        /// </summary>
        public string certigier { get; set; }
        public string givereason { get; set; }
    }
}
