/*
 * Holds one shbill row as a flat, mutable object: each public property reads and writes exactly
 * one private field, with no checks, conversion or side effects, so whatever a caller sets is what
 * any later reader gets. Every field is a string or a nullable value type, so a fresh instance
 * reports null for every property, and a value that was never set looks the same as one cleared to
 * null. Callers fill the object after construction by setting properties in any order, since no
 * property reads or changes another.
 */
using System;
using System.Xml.Serialization;

namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// Runtime serialization works on the private fields rather than the properties, so renaming or
    /// retyping any field below changes the serialized form that older data was written under.
    /// </summary>
    [Serializable]
    public class shbill
    {
        /// <summary>
        /// _shbillno is kept as a string while ids such as _ognid and _tableid are int?; nothing
        /// here parses it or checks its format.
        /// </summary>
        private string _shbillno;
        private int? _ognid;
        private string _billid;
        private string _billno;
        private int? _tableid;
        private string _group;
        private int? _member;
        /// <summary>
        /// The flag fields (_lowestflag, _serviceflag, _teaflag, _payflag, _printflag and the rest)
        /// are plain int? values with no range check, and no flag is tied to the amount beside it,
        /// so _lowest can hold a value while _lowestflag stays null.
        /// </summary>
        private int? _lowestflag;
        private double? _lowest;
        private int? _serviceflag;
        private double? _tableservice;
        private double? _service;
        private double? _serviceamount;
        private int? _teaflag;
        private double? _tea;
        private double? _teaamount;
        /// <summary>
        /// Every amount is a double?, and C# lifted operators give null when either operand is
        /// null: consume 120.0 plus an unset freeAmount yields null, not 120.0, unless the caller
        /// writes freeAmount ?? 0 first.
        /// </summary>
        private double? _discount;
        private double? _discountamount;
        private double? _dandiscountamount;
        private double? _nodisamount;
        private double? _candisamount;
        private double? _lowcandisamount;
        private double? _lownodisamount;
        private double? _consume;
        private double? _changeamount;
        /// <summary>
        /// noconsume and freeamount sit beside consume as separate double? fields; nothing here
        /// adds or subtracts them, so any total must be worked out and stored by the caller.
        /// </summary>
        private double? _noconsume;
        private double? _freeamount;
        private string _remark;
        private string _message;
        private int? _useepid;
        /// <summary>
        /// _datetime, _paydate, _paytime and _checkertime are independent DateTime? fields; the
        /// class keeps no order between them, so a pay time earlier than the bill time is stored as
        /// given.
        /// </summary>
        private DateTime? _datetime;
        private int? _payflag;
        private int? _printflag;
        private int? _printedlines;
        private int? _paylines;
        private int? _fdl_billtime;
        private string _memberno;
        private string _membername;
        private string _membertype;
        private int? _invoiceflag;
        private double? _invoice;
        private int? _tables;
        private int? _billorderid;
        private int? _salesepid;
        private int? _column_39;
        private int? _memberpriceflag;
        private string _group2;
        private string _serialno;
        private double? _pricediff;
        private DateTime? _paydate;
        private DateTime? _paytime;
        private int? _payuserid;
        private int? _payshift;
        private int? _checkflag;
        private int? _fdl_checkerid;
        private DateTime? _checkertime;
        /// <summary>
        /// Stores nothing, leaving every field null, so an instance is valid to create and then
        /// fill one property at a time.
        /// </summary>
        public shbill()
        { }
        #region Model
        public string shbillno
        {
            set { _shbillno = value; }
            get { return _shbillno; }
        }
        public int? ognid
        {
            set { _ognid = value; }
            get { return _ognid; }
        }
        public string billid
        {
            set { _billid = value; }
            get { return _billid; }
        }
        public string billno
        {
            set { _billno = value; }
            get { return _billno; }
        }
        public int? tableid
        {
            set { _tableid = value; }
            get { return _tableid; }
        }
        public string group
        {
            set { _group = value; }
            get { return _group; }
        }
        public int? member
        {
            set { _member = value; }
            get { return _member; }
        }
        public int? lowestflag
        {
            set { _lowestflag = value; }
            get { return _lowestflag; }
        }
        public double? lowest
        {
            set { _lowest = value; }
            get { return _lowest; }
        }
        public int? serviceflag
        {
            set { _serviceflag = value; }
            get { return _serviceflag; }
        }
        public double? tableservice
        {
            set { _tableservice = value; }
            get { return _tableservice; }
        }
        public double? service
        {
            set { _service = value; }
            get { return _service; }
        }
        public double? serviceamount
        {
            set { _serviceamount = value; }
            get { return _serviceamount; }
        }
        public int? teaflag
        {
            set { _teaflag = value; }
            get { return _teaflag; }
        }
        public double? tea
        {
            set { _tea = value; }
            get { return _tea; }
        }
        public double? teaamount
        {
            set { _teaamount = value; }
            get { return _teaamount; }
        }
        public double? discount
        {
            set { _discount = value; }
            get { return _discount; }
        }
        public double? discountamount
        {
            set { _discountamount = value; }
            get { return _discountamount; }
        }
        public double? dandiscountamount
        {
            set { _dandiscountamount = value; }
            get { return _dandiscountamount; }
        }
        public double? nodisamount
        {
            set { _nodisamount = value; }
            get { return _nodisamount; }
        }
        public double? candisamount
        {
            set { _candisamount = value; }
            get { return _candisamount; }
        }
        public double? lowcandisamount
        {
            set { _lowcandisamount = value; }
            get { return _lowcandisamount; }
        }
        public double? lownodisamount
        {
            set { _lownodisamount = value; }
            get { return _lownodisamount; }
        }
        public double? consume
        {
            set { _consume = value; }
            get { return _consume; }
        }
        public double? changeamount
        {
            set { _changeamount = value; }
            get { return _changeamount; }
        }
        public double? noconsume
        {
            set { _noconsume = value; }
            get { return _noconsume; }
        }
        /// <summary>
        /// The property is freeAmount with a capital A while its field is _freeamount; Invoiceflag,
        /// Invoice and Column_39 below also differ in case from their fields, so code that finds
        /// properties by name must use these exact spellings.
        /// </summary>
        public double? freeAmount
        {
            set { _freeamount = value; }
            get { return _freeamount; }
        }
        public string remark
        {
            set { _remark = value; }
            get { return _remark; }
        }
        public string message
        {
            set { _message = value; }
            get { return _message; }
        }
        public int? useepid
        {
            set { _useepid = value; }
            get { return _useepid; }
        }
        public DateTime? datetime
        {
            set { _datetime = value; }
            get { return _datetime; }
        }
        /// <summary>
        /// payflag, paylines, payuserid, payshift, paydate and paytime are stored apart; changing
        /// payflag updates none of the others, so a caller that needs them to agree must set each
        /// one itself.
        /// </summary>
        public int? payflag
        {
            set { _payflag = value; }
            get { return _payflag; }
        }
        public int? printflag
        {
            set { _printflag = value; }
            get { return _printflag; }
        }
        public int? printedlines
        {
            set { _printedlines = value; }
            get { return _printedlines; }
        }
        public int? paylines
        {
            set { _paylines = value; }
            get { return _paylines; }
        }
        public int? fdl_billtime
        {
            set { _fdl_billtime = value; }
            get { return _fdl_billtime; }
        }
        /// <summary>
        /// memberno, membername and membertype are kept alongside the int? member field with no
        /// link between them; clearing member leaves these strings as they were.
        /// </summary>
        public string memberno
        {
            set { _memberno = value; }
            get { return _memberno; }
        }
        public string membername
        {
            set { _membername = value; }
            get { return _membername; }
        }
        public string membertype
        {
            set { _membertype = value; }
            get { return _membertype; }
        }
        public int? Invoiceflag
        {
            set { _invoiceflag = value; }
            get { return _invoiceflag; }
        }
        public double? Invoice
        {
            set { _invoice = value; }
            get { return _invoice; }
        }
        public int? tables
        {
            set { _tables = value; }
            get { return _tables; }
        }
        public int? billorderid
        {
            set { _billorderid = value; }
            get { return _billorderid; }
        }
        public int? salesepid
        {
            set { _salesepid = value; }
            get { return _salesepid; }
        }
        public int? Column_39
        {
            set { _column_39 = value; }
            get { return _column_39; }
        }
        public int? memberpriceflag
        {
            set { _memberpriceflag = value; }
            get { return _memberpriceflag; }
        }
        public string group2
        {
            set { _group2 = value; }
            get { return _group2; }
        }
        public string serialno
        {
            set { _serialno = value; }
            get { return _serialno; }
        }
        public double? pricediff
        {
            set { _pricediff = value; }
            get { return _pricediff; }
        }
        public DateTime? paydate
        {
            set { _paydate = value; }
            get { return _paydate; }
        }
        public DateTime? paytime
        {
            set { _paytime = value; }
            get { return _paytime; }
        }
        public int? payuserid
        {
            set { _payuserid = value; }
            get { return _payuserid; }
        }
        public int? payshift
        {
            set { _payshift = value; }
            get { return _payshift; }
        }
        /// <summary>
        /// checkflag, fdl_checkerid and checkertime are set separately; none of them is filled in
        /// when another one changes.
        /// </summary>
        public int? checkflag
        {
            set { _checkflag = value; }
            get { return _checkflag; }
        }
        public int? fdl_checkerid
        {
            set { _fdl_checkerid = value; }
            get { return _fdl_checkerid; }
        }
        public DateTime? checkertime
        {
            set { _checkertime = value; }
            get { return _checkertime; }
        }
        #endregion Model
    }
}
