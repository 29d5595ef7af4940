/*
 * Holds one shbillorder row as a flat, serializable object: each property reads and writes its own
 * private field, and no property computes or checks anything. The int? billorderid has the same
 * name and type as shbill.billorderid, which lets outside code match the two, but this class holds
 * no reference to a shbill.
 */
using System;
using System.Xml.Serialization;

namespace PelvaVia.Catering.Models
{
    [Serializable]
    public class shbillorder
    {
        private string _shbillorderno;
        private int? _ognid;
        private int? _billorderid;
        private string _orderno;
        private int? _rsvncid;
        private string _guestname;
        /// <summary>
        /// sex is an int? with no range defined here, so any integer, or null, is accepted.
        /// </summary>
        private int? _sex;
        private string _title;
        /// <summary>
        /// starttime and endtime are independent DateTime? values, and an endtime before starttime
        /// is kept as given; endtime minus starttime gives a TimeSpan? that is null when either is
        /// unset.
        /// </summary>
        private DateTime? _starttime;
        /// <summary>
        /// retain is an int? stored apart from both times, and it is not applied to them here.
        /// </summary>
        private int? _retain;
        private DateTime? _endtime;
        private int? _orderflag;
        private string _reason;
        /// <summary>
        /// tableno is a string, while shbill holds an int? tableid, so matching the two needs a
        /// conversion by the caller.
        /// </summary>
        private string _tableno;
        private int? _ordermember;
        private string _ordertype;
        private int? _useepid;
        private int? _waiterepid;

        public shbillorder()
        { }
        #region Model
        public string shbillorderno
        {
            set { _shbillorderno = value; }
            get { return _shbillorderno; }
        }
        public int? ognid
        {
            set { _ognid = value; }
            get { return _ognid; }
        }
        public int? billorderid
        {
            set { _billorderid = value; }
            get { return _billorderid; }
        }
        public string orderno
        {
            set { _orderno = value; }
            get { return _orderno; }
        }
        public int? rsvncid
        {
            set { _rsvncid = value; }
            get { return _rsvncid; }
        }
        public string guestname
        {
            set { _guestname = value; }
            get { return _guestname; }
        }
        public int? sex
        {
            set { _sex = value; }
            get { return _sex; }
        }
        public string title
        {
            set { _title = value; }
            get { return _title; }
        }
        public DateTime? starttime
        {
            set { _starttime = value; }
            get { return _starttime; }
        }
        public int? retain
        {
            set { _retain = value; }
            get { return _retain; }
        }
        public DateTime? endtime
        {
            set { _endtime = value; }
            get { return _endtime; }
        }
        public int? orderflag
        {
            set { _orderflag = value; }
            get { return _orderflag; }
        }
        public string reason
        {
            set { _reason = value; }
            get { return _reason; }
        }
        public string tableno
        {
            set { _tableno = value; }
            get { return _tableno; }
        }
        public int? ordermember
        {
            set { _ordermember = value; }
            get { return _ordermember; }
        }
        public string ordertype
        {
            set { _ordertype = value; }
            get { return _ordertype; }
        }
        public int? useepid
        {
            set { _useepid = value; }
            get { return _useepid; }
        }
        public int? waiterepid
        {
            set { _waiterepid = value; }
            get { return _waiterepid; }
        }
        #endregion Model
    }
}
