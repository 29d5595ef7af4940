/*
 * Filters for the dish sales report. The class derives from the empty OmpReportModel, so it can be
 * set as OmpReportRequestModel.parJson.
 */
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models.Report.Omp
{
    /// <summary>
    ///  菜品销售报表请求实体  -OmpReportRequestModel.cs
    /// </summary>
    public class Omp_Cpxs_Report_RequestModel: OmpReportModel
    {
        public string schema { get; set; }
        public string start { get; set; }//开始时间（营业天）
        public string end { get; set; }//结束时间（营业天）
        public string ognid { get; set; }// 公司编号
        public string businesstype { get; set; }//营业模式
        /// <summary>
        /// Several ratings go in one string joined by commas, so ratings 3 and 5 are sent as "3,5".
        /// fsid, syid and cdid use the same form.
        /// </summary>
        public string rcid { get; set; }//菜品评级(多个用逗号)
        public string fsid { get; set; }//菜品二级分类(多个英文逗号)
        public string dishesname { get; set; }//菜品ID或者编号或者助记码
        public string syid { get; set; }//多个菜品类型用英文逗号
        public string cdid { get; set; }//菜品分类(多个用逗号)
        public string storecategoryid { get; set; }//出品分类
    }
}
