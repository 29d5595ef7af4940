/*
 * Has the same thirteen field names and types as billfreedetailed, with only the class name
 * differing. A value copied across therefore keeps its type and null-ness. Properties are plain
 * pass-throughs, and a new instance has every member null. [Serializable] binds serialized data to
 * the private field names, so the two classes stay interchangeable only while those names match.
 */
using System;

namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// billfreedetailedlist:实体类
    /// </summary>
    [Serializable]
    public class billfreedetailedlist
    {
        public billfreedetailedlist()
        { }
        #region Model
        private string _billdetailedid;
        private string _tableno;
        private string _group;
        private int? _dishesid;
        /// <summary>
        /// price, pricea and count are double?, so any value computed from them must handle null
        /// first. For example, (price ?? 0) * (count ?? 0) gives 0 when either is missing, and 12.5
        /// * 2 gives 25.
        /// </summary>
        private double? _price;
        private double? _pricea;
        private double? _count;
        /// <summary>
        /// dordertime and freetime keep whatever DateTimeKind they are given.
        /// </summary>
        private DateTime? _dordertime;
        private DateTime? _freetime;
        private string _remark;
        private int? _waiterepid;
        private int? _useepid;
        private int? _printbackflag;
        /// <summary>
        /// Each set stores value unchanged and each get returns the field, with no side effects.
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
