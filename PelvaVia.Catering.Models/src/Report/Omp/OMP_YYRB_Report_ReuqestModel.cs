namespace PelvaVia.Catering.Models.Report.Omp
{
    /// <summary>
    /// OMP.运营日报 请求参数模型
    /// </summary>
    public class OMP_YYRB_Report_ReuqestModel : OmpReportModel
    {
        /// <summary>
        /// All filters are strings and arrive unparsed; start and end are not checked for order or
        /// format here.
        /// </summary>
        public string schema { get; set; }
        public string start { get; set; }
        public string end { get; set; }
        public string ognid { get; set; }
        /// <summary>
        /// businesstype 业务区域。null为全部，1是堂食区，2是外卖区
        /// </summary>
        public string businesstype { get; set; }
        /// <summary>
        /// fsid 市别
        /// </summary>
        public string fsid { get; set; }
        /// <summary>
        /// syid 市别
        /// </summary>
        public string syid { get; set; }
        /// <summary>
        /// Passed through as given; its meaning is not set by this model.
        /// </summary>
        public string ptid { get; set; }
        /// <summary>
        /// 是否统计渠道实收的后税金额,可选值 1 实收统计后税金额,0不统计后税业务
        /// </summary>
        public int afterTax { get; set; }
    }
}
