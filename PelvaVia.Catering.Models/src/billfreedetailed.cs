/*
 * Holds thirteen values for one record. Each property reads and writes its own private field with
 * no checks, and all members start null. Its field names and types match billfreedetailedlist
 * exactly, so one can be copied into the other member by member. Instead of a billid key, it
 * carries tableno and group.
 */
using System;

namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// billfreedetailed:实体类
    /// </summary>
    [Serializable]
    public class billfreedetailed
    {
        public billfreedetailed()
        { }
        #region Model
        private string _billdetailedid;
        private string _tableno;
        /// <summary>
        /// group is only a contextual keyword in C#, so it is legal as a field and property name.
        /// </summary>
        private string _group;
        private int? _dishesid;
        private double? _price;
        private double? _pricea;
        /// <summary>
        /// count is double? and accepts fractions, zero and negative values alike.
        /// </summary>
        private double? _count;
        /// <summary>
        /// dordertime and freetime are two independent timestamps; nothing checks that freetime is
        /// later than dordertime.
        /// </summary>
        private DateTime? _dordertime;
        private DateTime? _freetime;
        private string _remark;
        private int? _waiterepid;
        private int? _useepid;
        /// <summary>
        /// printbackflag is an int? flag, so any integer or null is accepted.
        /// </summary>
        private int? _printbackflag;
        /// <summary>
        /// Properties are pass-throughs: a setter stores exactly what it receives, including null
        /// or an empty string.
        /// </summary>
        public string billdetailedid
        {
            set { _billdetailedid = value; }
            get { return _billdetailedid; }
        }
        public string tableno
        {
            set { _tableno = value; }
            get { return _tableno; }
        }
        public string group
        {
            set { _group = value; }
            get { return _group; }
        }
        public int? dishesid
        {
            set { _dishesid = value; }
            get { return _dishesid; }
        }
        public double? price
        {
            set { _price = value; }
            get { return _price; }
        }
        public double? pricea
        {
            set { _pricea = value; }
            get { return _pricea; }
        }
        public double? count
        {
            set { _count = value; }
            get { return _count; }
        }
        public DateTime? dordertime
        {
            set { _dordertime = value; }
            get { return _dordertime; }
        }
        public DateTime? freetime
        {
            set { _freetime = value; }
            get { return _freetime; }
        }
        public string remark
        {
            set { _remark = value; }
            get { return _remark; }
        }
        public int? waiterepid
        {
            set { _waiterepid = value; }
            get { return _waiterepid; }
        }
        public int? useepid
        {
            set { _useepid = value; }
            get { return _useepid; }
        }
        public int? printbackflag
        {
            set { _printbackflag = value; }
            get { return _printbackflag; }
        }
        #endregion Model

    }
}
