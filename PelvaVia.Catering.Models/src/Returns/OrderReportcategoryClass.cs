using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// Kitchen print categories in two lists of the same type.
    /// </summary>
    public class OrderReportcategoryClass
    {
        /// <summary>
        /// First list of categories; orderCcreportcategorylist holds the second set.
        /// </summary>
        public List<OrderReportcategoryClassList> orderreportcategorylist { get; set; }
        public List<OrderReportcategoryClassList> orderCcreportcategorylist { get; set; }
    }
    /// <summary>
    /// Kitchen print category. Every member is a public field, so tools that read properties only
    /// will not see them.
    /// </summary>
    public class OrderReportcategoryClassList
    {
        /// <summary>
        /// 厨打类型ID
        /// </summary>
        public int rcid;
        /// <summary>
        /// 连锁品牌标识
        /// </summary>
        public int brandid;
        /// <summary>
        /// 厨打类型编号
        /// </summary>
        public string rcno;
        /// <summary>
        /// 厨打类型名称
        /// </summary>
        public string rcname;
        /// <summary>
        /// 状态
        /// </summary>
        public int status;
        /// <summary>
        /// 上级厨打类型ID
        /// </summary>
        public int fatherid;
        /// <summary>
        /// 上级名称
        /// </summary>
        public string fathername;
        /// <summary>
        /// 上级编号
        /// </summary>
        public string fatherno;
        /// <summary>
        /// 自动出货  0：关闭，1：开启
        /// </summary>
        public int autooutlibrary;
        /// <summary>
        /// 是否下载
        /// </summary>
        public int isdownload;
        /// <summary>
        /// 经营方式
        /// </summary>
        public int businesstype;
        /// <summary>
        /// 打包状态
        /// </summary>
        public int packflag;
        /// <summary>
        /// 从轻到重的排序
        /// </summary>
        public int order;
    }
}
