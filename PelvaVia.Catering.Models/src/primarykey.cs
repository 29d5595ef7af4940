/*
 * Serializable record that pairs a table name and a column name with the largest key value held
 * for them. It only stores these values and computes nothing.
 */
using System;

namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// <para>Describe: 主键最大值</para>
    /// <para>Create Date: 2015/9/24 星期四 10:15:18</para>
    /// </summary>	
    [Serializable]
    public class primarykey
    {
        private int _primarykeyid;
        /// <summary>
        /// 表字段ID
        /// </summary>
        public int primarykeyid
        {
            get { return _primarykeyid; }
            set { _primarykeyid = value; }
        }
        private string _tablename;
        /// <summary>
        /// 表名
        /// </summary>
        public string tablename
        {
            get { return _tablename; }
            set { _tablename = value; }
        }
        private string _colname;
        /// <summary>
        /// 列名
        /// </summary>
        public string colname
        {
            get { return _colname; }
            set { _colname = value; }
        }
        /// <summary>
        /// Nullable, so a pair with no recorded maximum reads null, not 0. Code that adds to it
        /// must handle null first, since null + 1 in C# yields null rather than 1.
        /// </summary>
        private int? _maxvalue;
        /// <summary>
        /// 表字段在端的最大值
        /// </summary>
        public int? maxvalue
        {
            get { return _maxvalue; }
            set { _maxvalue = value; }
        }
    }
}
