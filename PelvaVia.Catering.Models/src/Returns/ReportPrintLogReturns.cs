using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// 打印日志
    /// </summary>
    public class ReportPrintLogReturns
    {
        /// <summary>
        /// Join key such as "3-abc" from the plan id and batch id; read-only, so it is rebuilt on
        /// each read.
        /// </summary>
        public string printerinfoid_pibguid
        {
            // An unset pibguid gives "3-" since null joins as empty.
            get { return printerinfoid + "-" + pibguid; }
        }
        /// <summary>
        /// Print record ids as sent by the server.
        /// </summary>
        public string bypdguid { get; set; }
        public string pdguid { get; set; }
        /// <summary>
        /// Name of the printer used.
        /// </summary>
        public string printername { get; set; }
        /// <summary>
        /// 打印记录批次ID 
        /// </summary>
        public string pibguid { get; set; }
        /// <summary>
        ///  打印任务ID
        /// </summary>
        public string pitguid { get; set; }
        /// <summary>
        /// 任务组标识
        /// </summary>
        public string taskgroup { get; set; }
        /// <summary>
        ///  起始打印标识
        /// </summary>
        public int printinfostartnum { get; set; }
        /// <summary>
        /// 结束打印标识
        /// </summary>
        public int printinfoendnum { get; set; }
        /// <summary>
        /// 切刀类型 0：左，1：中，2：右
        /// </summary>
        public int cuttype { get; set; }
        /// <summary>
        /// 组名
        /// </summary>
        public string infogroupname { get; set; }
        /// <summary>
        /// 总打次数
        /// </summary>
        public int printercount { get; set; }
        /// <summary>
        /// 打印方案
        /// </summary>
        public int printerinfoid { get; set; }
        /// <summary>
        ///修复次数 
        /// </summary>
        public int repairnum { get; set; }
        /// <summary>
        /// Print status text as sent by the server.
        /// </summary>
        public string printStatus { get; set; }
        /// <summary>
        /// 打印单头
        /// </summary>
        public HeadData headdata { get; set; }
        /// <summary>
        /// 打印单体
        /// </summary>
        public List<DishesData> dishesdata { get; set; }
        /// <summary>
        /// 打印日期
        /// </summary>
        public string createdate { get; set; }
        /// <summary>
        /// Status code; statusStr holds its display text.
        /// </summary>
        public int status { get; set; }
        /// <summary>
        /// 打印状态
        /// </summary>
        public string statusStr { get; set; }
        /// <summary>
        /// 显示或隐藏
        /// </summary>
        public System.Windows.Visibility show { get; set; }

        /// <summary>
        /// 打印机类型 
        /// </summary>
        public string printerType { get; set; }
    }
}
