/*
 * Serializable record for a time period, with each private field exposed through a plain get/set
 * property that does no checks. Runtime serialization under [Serializable] writes the private
 * fields, not the properties, so renaming a field changes the stored shape.
 */
using System;

namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// <para>Describe: 时段</para>
    /// <para>Create Date: 2015/9/24 星期四 10:15:18</para>
    /// </summary>	
    [Serializable]
    public class periodtime
    {
        private int _ptid;
        /// <summary>
        /// 时段ID
        /// </summary>
        public int ptid
        {
            get { return _ptid; }
            set { _ptid = value; }
        }
        /// <summary>
        /// Nullable, so a period can be held without a brand id. An unset value reads as null, not
        /// 0.
        /// </summary>
        private int? _brandid;
        /// <summary>
        /// 商户ID
        /// </summary>
        public int? brandid
        {
            get { return _brandid; }
            set { _brandid = value; }
        }
        private int? _ognid;
        /// <summary>
        /// 机构id
        /// </summary>
        public int? ognid
        {
            get { return _ognid; }
            set { _ognid = value; }
        }
        private string _ptno;
        /// <summary>
        /// 编号
        /// </summary>
        public string ptno
        {
            get { return _ptno; }
            set { _ptno = value; }
        }
        private string _ptname;
        /// <summary>
        /// 名称
        /// </summary>
        public string ptname
        {
            get { return _ptname; }
            set { _ptname = value; }
        }
        /// <summary>
        /// Kept as a string, so any time text is accepted here without being parsed or checked;
        /// comparing or ordering start times is left to the caller.
        /// </summary>
        private string _ptstarttime;
        /// <summary>
        /// 时段开始时间
        /// </summary>
        public string ptstarttime
        {
            get { return _ptstarttime; }
            set { _ptstarttime = value; }
        }
        /// <summary>
        /// A new instance reads 0 here, which by the listed codes means normal, so an object that
        /// was never assigned a status looks active.
        /// </summary>
        private int _status;
        /// <summary>
        /// 状态[0正常，1锁定，2删除]
        /// </summary>
        public int status
        {
            get { return _status; }
            set { _status = value; }
        }
        private int _order;
        /// <summary>
        /// 排序号
        /// </summary>
        public int order
        {
            get { return _order; }
            set { _order = value; }
        }
        /// <summary>
        /// Nullable, so a flag that was never given stays apart from an explicit 0.
        /// </summary>
        private int? _daycarryoverflag;
        /// <summary>
        /// 是否跨天计算（0不跨天  1跨天）
        /// </summary>
        public int? daycarryoverflag
        {
            get { return _daycarryoverflag; }
            set { _daycarryoverflag = value; }
        }
    }
}
