/*
 * Serializable print-scheme record holding an id, an optional brand id, a number, a name, a status
 * and an order, each a private field behind a plain property.
 */
using System;

namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// <para>Describe: 打印方案</para>
    /// <para>Create Date: 2016/6/17 星期五 9:37:57</para>
    /// </summary>	
    [Serializable]
    public class printcategory
    {
        private int _pcid;
        /// <summary>
        /// 方案ID
        /// </summary>
        public int pcid
        {
            get { return _pcid; }
            set { _pcid = value; }
        }
        /// <summary>
        /// Nullable, so a scheme can be held without a brand; an unset value reads null.
        /// </summary>
        private int? _brandid;
        /// <summary>
        /// 品牌id
        /// </summary>
        public int? brandid
        {
            get { return _brandid; }
            set { _brandid = value; }
        }
        private string _pcno;
        /// <summary>
        /// 方案编号
        /// </summary>
        public string pcno
        {
            get { return _pcno; }
            set { _pcno = value; }
        }
        private string _pcname;
        /// <summary>
        /// 方案名称
        /// </summary>
        public string pcname
        {
            get { return _pcname; }
            set { _pcname = value; }
        }
        /// <summary>
        /// A non-nullable int, so a new instance reads 0, which is neither 1 nor 2 from the listed
        /// codes, until a value is assigned.
        /// </summary>
        private int _status;
        /// <summary>
        /// 状态 1正常，2禁用
        /// </summary>
        public int status
        {
            get { return _status; }
            set { _status = value; }
        }
        /// <summary>
        /// Also defaults to 0, so new entries that are never given an order all tie at 0.
        /// </summary>
        private int _order;
        /// <summary>
        /// 排序号
        /// </summary>
        public int order
        {
            get { return _order; }
            set { _order = value; }
        }
    }
}
