using System;
using System.Collections.Generic;

namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// Serializable, so Toppings must stay Serializable too, or serializing a group throws.
    /// </summary>
    [Serializable]
    public class Toppinggroups
    {
        /// <summary>
        /// 分组ID
        /// </summary>
        public int groupid { get; set; }
        /// <summary>
        /// 分组名称
        /// </summary>
        public string remarktypename { get; set; }
        /// <summary>
        /// 1单选 0 多选
        /// </summary>
        public int selectflag { get; set; }
        /// <summary>
        /// 选数
        /// </summary>
        public int selectcount { get; set; }
        /// <summary>
        /// 背景色
        /// </summary>
        public string backcolor { get; set; }
        /// <summary>
        /// 排序
        /// </summary>
        public int order { get; set; }
        /// <summary>
        /// 明细
        /// </summary>
        public List<Toppings> toppings { get; set; }
    }
}
