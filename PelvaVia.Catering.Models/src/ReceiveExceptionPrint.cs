using System;

namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// 接收打印请求
    /// </summary>
    [Serializable]
    public class ReceiveExceptionPrint
    {
        /// <summary>
        /// 打印机ID
        /// </summary>
        public string printerinfoid { get; set; }
    }
}
