/*
 * Serializable room-category record with an id, an optional brand, a number, a name, a status, an
 * order and an open-table flag, each a private field behind a plain property.
 */
using System;

namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// <para>Describe: 包厢分类</para>
    /// <para>Create Date: 2015/9/24 星期四 10:15:18</para>
    /// </summary>	
    [Serializable]
    public class roomtype
    {
        private int _rtid;
        /// <summary>
        /// 包厢分类ID
        /// </summary>
        public int rtid
        {
            get { return _rtid; }
            set { _rtid = value; }
        }
        /// <summary>
        /// Nullable brand id; an unset value reads null.
        /// </summary>
        private int? _brandid;
        /// <summary>
        /// 品牌ID
        /// </summary>
        public int? brandid
        {
            get { return _brandid; }
            set { _brandid = value; }
        }
        private string _rtno;
        /// <summary>
        /// 包厢分类编号
        /// </summary>
        public string rtno
        {
            get { return _rtno; }
            set { _rtno = value; }
        }
        private string _rtname;
        /// <summary>
        /// 包厢分类名称
        /// </summary>
        public string rtname
        {
            get { return _rtname; }
            set { _rtname = value; }
        }
        /// <summary>
        /// Non-nullable with no initializer, so a new instance reads 0, which falls outside the
        /// listed codes 1 and 2.
        /// </summary>
        private int _status;
        /// <summary>
        /// 状态【1使用，2停止】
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
        /// Nullable, so besides 0 and 1 it can be null when the setting was never given. A test
        /// such as value == 1 is false for null in C#, so null behaves like "cannot open".
        /// </summary>
        private int? _isnoopentable;
        /// <summary>
        /// 空台是否可开台，0不能1能
        /// </summary>
        public int? isnoopentable
        {
            get { return _isnoopentable; }
            set { _isnoopentable = value; }
        }
    }
}
