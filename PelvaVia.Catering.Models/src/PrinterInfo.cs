using System;
using System.Collections.Generic;

namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// 打印机基类
    /// </summary>
    [Serializable]
    public class PrinterInfo
    {
        /// <summary>
        /// 机构id
        /// </summary>
        public int ognid { get; set; }
        /// <summary>
        /// 机构名称
        /// </summary>
        public string ognname { get; set; }
        /// <summary>
        /// 打印设备id
        /// </summary>
        public string pdguid { get; set; }
        /// <summary>
        /// 打印设备编号
        /// </summary>
        public string pdno { get; set; }
        /// <summary>
        /// 打印设备名称
        /// </summary>
        public string pdname { get; set; }
        /// <summary>
        /// 打印机品牌
        /// </summary>
        public int printbrand { get; set; }
        /// <summary>
        /// 打印机端口
        /// </summary>
        public int porttype { get; set; }
        /// <summary>
        /// 端口
        /// </summary>
        public string port { get; set; }
        /// <summary>
        /// 打印品牌名称
        /// </summary>
        public string printbrandname { get; set; }
        /// <summary>
        /// 端口名称
        /// </summary>
        public string porttypename { get; set; }
        /// <summary>
        /// 纸张类型
        /// </summary>
        public int papertype { get; set; }
        /// <summary>
        /// 是否提示  0不提示  1提示
        /// </summary>
        public int notice { get; set; }
        /// <summary>
        /// 打印类型
        /// </summary>
        public List<DocumentType> printerdevicetypebillList { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public int status { get; set; }
    }
}
