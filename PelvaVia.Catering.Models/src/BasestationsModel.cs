using PelvaVia.Catering.Models.Common;
using System;
using System.Collections.Generic;

namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// list has no initializer and may be null when the reply carries no stations.
    /// </summary>
    public class BasestationsModel : ApiModel
    {
        public List<basestations> list { get; set; }
    }

    /// <summary>
    /// Serializable, which means mealorderlist and its mealorder items must be serializable too, or
    /// serialization fails.
    /// </summary>
    [Serializable]
    public class basestations
    {
        /// <summary>
        /// 基站编号
        /// </summary>
        public string basestationno { get; set; }

        /// <summary>
        /// 设备类型
        /// </summary>
        public int basestationtype { get; set; }

        /// <summary>
        /// 通讯类型
        /// </summary>
        public int porttype { get; set; }

        /// <summary>
        /// 端口
        /// </summary>
        public string port { get; set; }

        /// <summary>
        /// 客显屏打印标识
        /// </summary>
        public int printcustomerorrecoverflag { get; set; }

        /// <summary>
        /// 是否是kds（0不启用，1启用）
        /// </summary>
        public int kdsstartup { get; set; }

        /// <summary>
        /// 实体
        /// </summary>
        public List<mealorder> mealorderlist { get; set; }
    }
}
