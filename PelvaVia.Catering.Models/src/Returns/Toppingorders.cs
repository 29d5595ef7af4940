using System;
namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// 配料返回值定义类
    /// </summary>
    [Serializable]
    public  class Toppingorders
    {
        /// <summary>
        /// 配料子项ID
        /// </summary>
        public int tpid { get; set; }
        /// <summary>
        /// 配料数量
        /// </summary>
        public int count { get; set; }
        /// <summary>
        /// 是否赠送
        /// </summary>
        public int isfree { get; set; }
    }
}
