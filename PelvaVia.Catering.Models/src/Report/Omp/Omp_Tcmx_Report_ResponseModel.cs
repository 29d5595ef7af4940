using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Report.Omp
{
    /// <summary>
    /// 套餐明细 Request
    /// </summary>
    public class Omp_Tcmx_Report_RequestModel : Omp_Tchz_Report_RequestModel
    {

    }

    /// <summary>
    /// 套餐明细 Response
    /// </summary>
    public class Omp_Tcmx_Report_ResponseModel
    {
        /// <summary>
        /// 套餐明细 区域
        /// </summary>
        public Omp_Tcmx_Report_ResponseModel_Table1 Table1 { get; set; }
    }

    /// <summary>
    /// Holds only the detail rows; unlike the gifted-dish table it carries no totals.
    /// </summary>
    public class Omp_Tcmx_Report_ResponseModel_Table1
    {
        /// <summary>
        /// 明细
        /// </summary>
        public List<Omp_Tcmx_Report_ResponseModel_Table1_Detail_Collection> Detail_Collection { get; set; }
    }

    /// <summary>
    /// 明细
    /// </summary>
    public class Omp_Tcmx_Report_ResponseModel_Table1_Detail_Collection
    {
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
        /// <summary>
        /// 账单号
        /// </summary>
        public string billno { get; set; }
        /// <summary>
        /// 桌台号
        /// </summary>
        public string tableno { get; set; }
        /// <summary>
        /// 菜品名称
        /// </summary>
        public string dishesname { get; set; }
        /// <summary>
        /// 份数
        /// </summary>
        public int count { get; set; }
        /// <summary>
        /// 价格
        /// </summary>
        public double peramount { get; set; }
        /// <summary>
        /// 消费
        /// </summary>
        public double amount { get; set; }
        /// <summary>
        /// 开台时间
        /// </summary>
        public string sendtime { get; set; }
        /// <summary>
        /// 结账时间
        /// </summary>
        public string recovetime { get; set; }
        /// <summary>
        /// 点菜时间
        /// </summary>
        public string dbacktime { get; set; }
        /// <summary>
        /// 服务员
        /// </summary>
        public string waiter { get; set; }
        /// <summary>
        /// 授权人
        /// </summary>
        public string grant { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
    }
}
