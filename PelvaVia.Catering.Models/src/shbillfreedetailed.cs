/*
 * Holds one shbillfreedetailed row as a mutable, serializable object; every property is a plain
 * pass-through to its private field, and every field starts null. Its fields match
 * shbillbackdetailed except that freetime stands where that class has dbacktime and ddeliverytime,
 * so code copying between the two must map those time fields itself.
 */
using System;
using System.Xml.Serialization;

namespace PelvaVia.Catering.Models
{
    [Serializable]
    public class shbillfreedetailed
    {
        public shbillfreedetailed()
        { }
        #region Model
        private string _shbillfreedetailedno;
        private int? _ognid;
        private string _billdetailedid;
        private string _tableno;
        private string _group;
        private int? _dishesid;
        /// <summary>
        /// price, pricea and count are independent double? values and no row value is stored, so
        /// the caller computes it: price 12.5 times count 2 gives 25.0, while an unset count gives
        /// null.
        /// </summary>
        private double? _price;
        private double? _pricea;
        private double? _count;
        private DateTime? _dordertime;
        private DateTime? _freetime;
        private string _remark;
        private int? _waiterepid;
        private int? _useepid;
        /// <summary>
        /// printbackflag is an int? with the same name as the field in shbillbackdetailed; nothing
        /// here sets it, and no range is enforced.
        /// </summary>
        private int? _printbackflag;
        public string shbillfreedetailedno
        {
            set { _shbillfreedetailedno = value; }
            get { return _shbillfreedetailedno; }
        }
        public int? ognid
        {
            set { _ognid = value; }
            get { return _ognid; }
        }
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
