/*
 * A serializable record of one detail line, with each value held in a private field behind a
 * get/set property that does no checking. Apart from the three strings and remark, every field is
 * a nullable value type. A fresh instance therefore reads null everywhere, and a missing value
 * stays distinct from zero.
 */
using System;

namespace PelvaVia.Catering.Models
{
    [Serializable]
    public class billbackdetailed
    {
        private string _billdetailedid;
        private string _tableno;
        private string _group;
        private int? _dishesid;
        private double? _price;
        private double? _pricea;
        private double? _count;
        private DateTime? _dordertime;
        private DateTime? _dbacktime;
        private DateTime? _ddeliverytime;
        private string _remark;
        private int? _waiterepid;
        private int? _useepid;
        private int? _printbackflag;

        /// <summary>
        /// The empty constructor leaves all fields at their defaults, so every property starts as
        /// null.
        /// </summary>
        public billbackdetailed() { }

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

        /// <summary>
        /// group is a contextual keyword only inside query expressions, so it is a valid property
        /// name here; its value is compared as text.
        /// </summary>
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

        /// <summary>
        /// price and pricea are stored independently, and nothing here derives one from the other
        /// or multiplies either by count. For example, price 12.5 times a null count gives null in
        /// C#, not 0.
        /// </summary>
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
        /// The three nullable timestamps dordertime, dbacktime and ddeliverytime are set
        /// independently. No order among them is enforced, so a back time earlier than the order
        /// time is accepted.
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

        /// <summary>
        /// printbackflag is a nullable int rather than a bool, so null, 0 and any other number are
        /// all possible states.
        /// </summary>
        public int? printbackflag
        {
            get { return this._printbackflag; }
            set { this._printbackflag = value; }
        }
    }
}
