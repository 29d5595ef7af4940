/*
 * Response for the report link request: ApiModel plus a result object whose only field is the uuid
 * string. result is null until it is assigned.
 */
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models.Report.Omp
{
    /// <summary>
    /// 生成报表API的OSS超链接接响应实体  -OmpReportResponseModel.cs
    /// </summary>
    public class Omp_OssUUID_Report_ResponseModel : ApiModel
    {
        public OssUUID result { get; set; }
      
    }
    /// <summary>
    /// 生成报表API的OSS超链接接响应实体  -OmpReportResponseModel.cs
    /// </summary>
    public class OssUUID
    {
        public string uuid { get; set; }
        
    }
}
