/*
 * Has the same fourteen properties as billdetailed-back records in billbackdetailed, with the same
 * names and types, each a plain pass-through to a private field. The only setup difference is the
 * explicit null on _useepid, which matches the default for int?.
 */
using System;

namespace PelvaVia.Catering.Models
{
    [Serializable]
    public class billbackdetailedlist
    {
        /// <summary>
        /// billdetailedid and tableno are strings, so ids are matched as text, not as numbers.
        /// </summary>
        private string _billdetailedid;

        private string _tableno;

        private string _group;

        private int? _dishesid;

        private double? _price;

        private double? _pricea;

        /// <summary>
        /// count is a nullable double. Arithmetic with it gives null when it is unset, so callers
        /// need a null check or GetValueOrDefault before summing.
        /// </summary>
        private double? _count;

        private DateTime? _dordertime;

        private DateTime? _dbacktime;

        private DateTime? _ddeliverytime;

        private string _remark;

        private int? _waiterepid;

        /// <summary>
        /// The explicit null equals the default for int?, so useepid starts as null like every
        /// other nullable field.
        /// </summary>
        private int? _useepid = null;

        private int? _printbackflag;
        public billbackdetailedlist() { }

        public string billdetailedid
        {
            get { return this._billdetailedid; }
            set { this._billdetailedid = value; }
        }

        public string tableno
        {
            get { return this._tableno; }
            set { this._tableno = value; }
        }

        public string group
        {
            get { return this._group; }
            set { this._group = value; }
        }

        public int? dishesid
        {
            get { return this._dishesid; }
            set { this._dishesid = value; }
        }

        public double? price
        {
            get { return this._price; }
            set { this._price = value; }
        }

        public double? pricea
        {
            get { return this._pricea; }
            set { this._pricea = value; }
        }

        public double? count
        {
            get { return this._count; }
            set { this._count = value; }
        }

        /// <summary>
        /// These three timestamps are set independently, and no order among them is checked here.
        /// </summary>
        public DateTime? dordertime
        {
            get { return this._dordertime; }
            set { this._dordertime = value; }
        }

        public DateTime? dbacktime
        {
            get { return this._dbacktime; }
            set { this._dbacktime = value; }
        }

        public DateTime? ddeliverytime
        {
            get { return this._ddeliverytime; }
            set { this._ddeliverytime = value; }
        }

        public string remark
        {
            get { return this._remark; }
            set { this._remark = value; }
        }

        public int? waiterepid
        {
            get { return this._waiterepid; }
            set { this._waiterepid = value; }
        }

        public int? useepid
        {
            get { return this._useepid; }
            set { this._useepid = value; }
        }

        public int? printbackflag
        {
            get { return this._printbackflag; }
            set { this._printbackflag = value; }
        }
    }
}
