using System;

namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// 打印类型
    /// </summary>
    [Serializable]
    public class DocumentType
    {
        /// <summary>
        /// 打印设备id
        /// </summary>
        public string pdguid { get; set; }

        /// <summary>
        /// 文档类型
        /// </summary>
        public string pitguid { get; set; }

        /// <summary>
        /// 单据类型
        /// </summary>
        public string pibguid { get; set; }

        /// <summary>
        /// 文档类型名称
        /// </summary>
        public string pitaliasname { get; set; }

        /// <summary>
        /// 单据类型名称
        /// </summary>
        public string pibaliasname { get; set; }
    }
}
