using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models.Report.Omp
{
    /// <summary>
    /// 退菜汇总报表响应实体  -OmpReportResponseModel.cs
    /// </summary>
    public class Omp_Tchz_Report_ResponseModel
    {

        /// <summary>
        /// 菜品统计报表
        /// </summary>
        public Omp_Tchz_Report_Dishestable_ResponseModel dishestable { get; set; }
    }
}
