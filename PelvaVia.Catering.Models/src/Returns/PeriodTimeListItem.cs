using System;

namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// Named time slot with its start, end and an on/off flag where 1 means on.
    /// </summary>
    public class PeriodTimeListItem
    {
        /// <summary>
        /// 时段ID
        /// </summary>
        public int ptid { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string ptname { get; set; }

        /// <summary>
        /// 时段开始时间点
        /// </summary>
        public DateTime ptstarttime { get; set; }
        
        /// <summary>
        /// 时段结束时间点
        /// </summary>
        public DateTime ptendtime { get; set; }
        /// <summary>
        /// 是否被禁用，1：正常 0 ：禁用
        /// </summary>
        public int isEnabled { get; set; }

    }
}
