/*
 * Serializable permission-group record. Each nullable member reads null until set, so a missing
 * value can be told from 0. Every property only passes through to its private field.
 */
using System;

namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// <para>Describe: 功能权限组</para>
    /// <para>Create Date: 2015/9/24 星期四 10:15:18</para>
    /// </summary>	
    [Serializable]
    public class powergroup
    {
        /// <summary>
        /// pgid is the only non-nullable number here, so a new instance starts with id 0 while
        /// every other numeric member starts as null.
        /// </summary>
        private int _pgid;
        /// <summary>
        /// 权限ID
        /// </summary>
        public int pgid
        {
            get { return _pgid; }
            set { _pgid = value; }
        }
        private string _pgno;
        /// <summary>
        /// 权限编号
        /// </summary>
        public string pgno
        {
            get { return _pgno; }
            set { _pgno = value; }
        }
        private string _pgname;
        public string pgname
        {
            get { return _pgname; }
            set { _pgname = value; }
        }
        private string _pgdes;
        public string pgdes
        {
            get { return _pgdes; }
            set { _pgdes = value; }
        }
        private int? _pgstate;
        public int? pgstate
        {
            get { return _pgstate; }
            set { _pgstate = value; }
        }
        private int? _pgdefault;
        public int? pgdefault
        {
            get { return _pgdefault; }
            set { _pgdefault = value; }
        }
        private int? _pgtype;
        public int? pgtype
        {
            get { return _pgtype; }
            set { _pgtype = value; }
        }
        /// <summary>
        /// Held as double? with no range check, so any value, including a negative one, passes
        /// through unchanged.
        /// </summary>
        private double? _pgmaxchange;
        public double? pgmaxchange
        {
            get { return _pgmaxchange; }
            set { _pgmaxchange = value; }
        }
        /// <summary>
        /// Follows the same rule as pgmaxchange: null when no value was supplied, otherwise stored
        /// exactly as given.
        /// </summary>
        private double? _pgmaxdiscount;
        public double? pgmaxdiscount
        {
            get { return _pgmaxdiscount; }
            set { _pgmaxdiscount = value; }
        }
    }
}
