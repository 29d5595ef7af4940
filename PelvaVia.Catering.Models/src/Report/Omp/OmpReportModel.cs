using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models.Report.Omp
{
    /// <summary>
    /// 报表接口请求参数基础实体
    /// </summary>
    public class OmpReportModel
    {
    }
    /// <summary>
    /// 报表接口请求实体
    /// </summary>
    public class OmpReportRequestModel
    {
        public string reportName { get; set; }//报表名称
        /// <summary>
        /// Declared as the base type. The concrete report type decides which fields get serialized.
        /// </summary>
        public OmpReportModel parJson { get; set; }//报表请求数据用于传入各个报表方法的请求参数
    }
    /// <summary>
    /// 报表接口响应基础实体
    /// </summary>
    public class OmpReportResponseModel
    {
        public int code { get; set; }//接口状态
        public string msg { get; set; }//接口描述
        /// <summary>
        /// Despite its comment, list is a string. The actual data arrives as a JSON string in
        /// jsonData and needs a second parse.
        /// </summary>
        public string list { get; set; }//报表名称
        public string jsonData { get; set; }//报表响应数据
    }
}
