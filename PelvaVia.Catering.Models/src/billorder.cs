/*
 * Holds 21 values for one record. billorderid is the only non-nullable field, so it starts at 0
 * while every other member starts null. Properties are plain pass-throughs, with no validation of
 * the text fields or of the time window. billorderdetailed carries an int billorderid and billlist
 * an int? one. billordertellog shares rsvncid and telno with this class using the same types.
 */
using System;

namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// billorder:实体类
    /// </summary>
    [Serializable]
    public class billorder
    {
        public billorder()
        { }
        #region Model
        /// <summary>
        /// billorderid is an int key defaulting to 0, so a fresh instance cannot be told apart from
        /// one whose key really is 0.
        /// </summary>
        private int _billorderid;
        private string _orderno;
        private int? _rsvncid;
        private string _guestname;
        /// <summary>
        /// sex is an int?, so any integer is accepted; no set of allowed codes is enforced.
        /// </summary>
        private int? _sex;
        private string _title;
        /// <summary>
        /// telno and phone are two independent strings kept as typed, with no format check, so
        /// spacing and a leading 0 are preserved.
        /// </summary>
        private string _telno;
        private string _phone;
        /// <summary>
        /// starttime and endtime are not checked against each other, so an endtime earlier than
        /// starttime is stored as given.
        /// </summary>
        private DateTime? _starttime;
        private int? _retain;
        private string _remark;
        private DateTime? _endtime;
        /// <summary>
        /// orderflag and reason are stored independently; a reason can exist without a flag value,
        /// and vice versa.
        /// </summary>
        private int? _orderflag;
        private string _reason;
        /// <summary>
        /// tableno is a string here, whereas billlist uses an int? tableid.
        /// </summary>
        private string _tableno;
        /// <summary>
        /// ordermember, tables and sparetables are int? values with no bound or sum checked here.
        /// </summary>
        private int? _ordermember;
        private int? _tables;
        private int? _sparetables;
        private string _ordertype;
        private int? _useepid;
        private int? _waiterepid;
        /// <summary>
        /// Each property stores and returns its field with no side effects.
        /// </summary>
        public int billorderid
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
        public string telno
        {
            set { _telno = value; }
            get { return _telno; }
        }
        public string phone
        {
            set { _phone = value; }
            get { return _phone; }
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
        public string remark
        {
            set { _remark = value; }
            get { return _remark; }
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
        public int? tables
        {
            set { _tables = value; }
            get { return _tables; }
        }
        public int? sparetables
        {
            set { _sparetables = value; }
            get { return _sparetables; }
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
