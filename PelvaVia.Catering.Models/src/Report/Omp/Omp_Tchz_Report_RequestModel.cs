/*
 * Filters for the dish-return summary report. The class derives from OmpReportModel, so it can be
 * placed in parJson.
 */
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models.Report.Omp
{
    /// <summary>
    /// 退菜汇总报表请求实体  -OmpReportRequestModel.cs
    /// </summary>
    public class Omp_Tchz_Report_RequestModel: OmpReportModel
    {
        public string schema { get; set; }
        public string start { get; set; }//开始时间（营业天）
        public string end { get; set; }//结束时间（营业天）
        public string ognid { get; set; }// 公司编号
        public string waiterepid { get; set; }//下单员
        public string reason { get; set; }//退菜原因
        public string remark { get; set; }//退菜备注
        public string dishesname { get; set; }//退菜名称
        /// <summary>
        /// An unset istpa stays 0 and so limits results to unapproved returns. 1, or any other
        /// value, returns all.
        /// </summary>
        public int istpa { get; set; }//只查退菜未审批-0；x其它-全部。

    }
}
