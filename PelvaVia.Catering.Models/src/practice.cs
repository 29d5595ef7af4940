/*
 * Serializable record for a practice that carries both a summed price and an added-dish price. The
 * class stores whatever it is given and computes neither value.
 */
using System;

namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// <para>Describe: 做法</para>
    /// <para>Create Date: 2015/9/24 星期四 10:15:18</para>
    /// </summary>	
    [Serializable]
    public class practice
    {
        private int _practiceid;
        /// <summary>
        /// 编号
        /// </summary>
        public int practiceid
        {
            get { return _practiceid; }
            set { _practiceid = value; }
        }
        private string _practiceno;
        /// <summary>
        /// 做法编码
        /// </summary>
        public string practiceno
        {
            get { return _practiceno; }
            set { _practiceno = value; }
        }
        private string _practicename;
        /// <summary>
        /// 做法名称
        /// </summary>
        public string practicename
        {
            get { return _practicename; }
            set { _practicename = value; }
        }
        private int? _brandid;
        /// <summary>
        /// 品牌ID
        /// </summary>
        public int? brandid
        {
            get { return _brandid; }
            set { _brandid = value; }
        }
        /// <summary>
        /// Non-nullable, so it reads 0 when never set, while price below reads null. Code that
        /// combines the two must handle the null.
        /// </summary>
        private double _countprice;
        /// <summary>
        /// 价格汇总
        /// </summary>
        public double countprice
        {
            get { return _countprice; }
            set { _countprice = value; }
        }
        /// <summary>
        /// Null means no price was supplied. Treating it as 0 is up to the caller, because in C#
        /// arithmetic with a null double? yields null.
        /// </summary>
        private double? _price;
        /// <summary>
        /// 加菜价格
        /// </summary>
        public double? price
        {
            get { return _price; }
            set { _price = value; }
        }
        /// <summary>
        /// Nullable, so a new instance has null here rather than either listed code, 1 or 2.
        /// </summary>
        private int? _status;
        /// <summary>
        /// 状态【1使用，2停止】
        /// </summary>
        public int? status
        {
            get { return _status; }
            set { _status = value; }
        }
        /// <summary>
        /// Nullable like brandid, so code that sorts on it must decide where null entries go.
        /// </summary>
        private int? _order;
        /// <summary>
        /// 排序号
        /// </summary>
        public int? order
        {
            get { return _order; }
            set { _order = value; }
        }
    }
}
