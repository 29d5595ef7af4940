/*
 * Carries one shbillbackdetailed row as a mutable, serializable set of values: each property
 * passes straight through to its private field, with no validation and no link between fields.
 * Every field is a string or a nullable value type, so a new instance starts with all properties
 * null. The dish and the line are named only by the int? dishesid and the billdetailedid string;
 * this class holds no reference to either row.
 */
using System;
using System.Xml.Serialization;

namespace PelvaVia.Catering.Models
{
    [Serializable]
    public class shbillbackdetailed
    {
        public shbillbackdetailed()
        { }
        #region Model
        private string _shbillbackdetailedno;
        private int? _ognid;
        private string _billdetailedid;
        private string _tableno;
        private string _group;
        private int? _dishesid;
        /// <summary>
        /// price and pricea are independent double? values, and neither is derived from the other
        /// or from count, so a line total is the caller's to compute; 2.0 times an unset price
        /// gives null.
        /// </summary>
        private double? _price;
        private double? _pricea;
        private double? _count;
        /// <summary>
        /// Three separate times are kept, dordertime, dbacktime and ddeliverytime; no order between
        /// them is enforced, so a dbacktime earlier than dordertime is stored as given.
        /// </summary>
        private DateTime? _dordertime;
        private DateTime? _dbacktime;
        private DateTime? _ddeliverytime;
        private string _remark;
        private int? _waiterepid;
        private int? _useepid;
        private int? _printbackflag;
        public string shbillbackdetailedno
        {
            set { _shbillbackdetailedno = value; }
            get { return _shbillbackdetailedno; }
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
        public DateTime? dbacktime
        {
            set { _dbacktime = value; }
            get { return _dbacktime; }
        }
        public DateTime? ddeliverytime
        {
            set { _ddeliverytime = value; }
            get { return _ddeliverytime; }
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
