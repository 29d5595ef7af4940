using PelvaVia.Catering.Models.Common;
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Report.Omp
{
    /// <summary>
    /// 菜品销售报表响应实体  -OmpReportResponseModel.cs
    /// </summary>
    public class Omp_Cpxs_Report_ResponseModel
    {

        /// <summary>
        /// 菜品统计报表
        /// </summary>
        public Omp_Cpxs_Report_Table_ResponseModel dishestable { get; set; }
    }
    /// <summary>
    /// 菜品统计报表 详情结构
    /// </summary>
    public class Omp_Cpxs_Report_Table_ResponseModel
    {
        /// <summary>
        /// 报表集合
        /// </summary>
        public List<Omp_Cpxs_Report_Item_ResponseModel> Detail_Collection { get; set; }
    }
    /// <summary>
    /// 菜品统计报表 详情字段结构
    /// </summary>
    public class Omp_Cpxs_Report_Item_ResponseModel
    {
        /// <summary>
        /// 大类
        /// </summary>
        public string firstdishestype { get; set; }

        /// <summary>
        /// 子类
        /// </summary>
        public string seconddishestype { get; set; }

        /// <summary>
        /// 菜品编号
        /// </summary>
        public string dishesno { get; set; }
        /// <summary>
        /// 菜品名称
        /// </summary>
        public string dishesname { get; set; }
        /// <summary>
        /// 单位
        /// </summary>
        public string unit { get; set; }

        /// <summary>
        /// 销售数量
        /// </summary>
        public double salesvolume { get; set; }

        /// <summary>
        /// 平均价格
        /// </summary>
        public double averageprice { get; set; }

        /// <summary>
        /// 累计金额
        /// </summary>
        public double amounts { get; set; }

        /// <summary>
        /// 出品分类
        /// </summary>
        public string storecategoryname { get; set; }


    }
}
