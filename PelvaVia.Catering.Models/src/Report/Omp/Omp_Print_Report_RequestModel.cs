/*
 * Asks the report service to build print commands for one report, to be printed at the terminal
 * given by computerIp.
 */
using PelvaVia.Catering.Models.Common;
using System;

namespace PelvaVia.Catering.Models.Report.Omp
{
    /// <summary>
    /// 报表服务根据报表查询条件生成打印指令请求实体  -Omp_PrintReq_RequestModel.cs
    /// </summary>
    public class Omp_Print_Report_RequestModel
    {
        public int reportType { get; set; }//报表类型; 8表示菜品统计
        /// <summary>
        /// Declared as object, so the query model of any report can be assigned.
        /// </summary>
        public Object reportQuery { get; set; }//批输报表查询参数,参数待定
        public string fileOSSUrl { get; set; }//如果这个值不为空字符串,则将生产的报表文件上传到OSS上,
        public string computerIp { get; set; }//打印终端IP

    }

}
