/*
 * Request for a generated report link. It derives from OmpReportModel, so it can travel as
 * parJson, and the matching response returns a uuid.
 */
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models.Report.Omp
{
    /// <summary>
    /// 生成报表API的OSS超链接请求实体  -OmpReportRequestModel.cs
    /// </summary>
    public class Omp_OssUUID_Report_RequestModel: OmpReportModel
    {
        public string schema { get; set; }
        public string date { get; set; }//天数
        public string reportName { get; set; }//报表名称
        public string returnType { get; set; }//返回类型

        /// <summary>
        /// Query conditions travel as one plain string.
        /// </summary>
        public string queryParams  { get; set; }//查询条件
        public string method { get; set; }//接口方法名
    } 
}
