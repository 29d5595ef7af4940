/*
 * Holds one record of 54 values behind plain get/set properties, with no calculation anywhere.
 * Amounts such as serviceamount, teaamount, discountamount and consume are stored exactly as given
 * and are never derived from other fields in this class. Every value-type field is nullable, so a
 * new instance is all null. Three properties, freeAmount, Invoiceflag and Invoice, are cased
 * differently from their backing fields and from the rest, which matters to name-based binding.
 * billorderid is int? here but int on billorder, so a null must be handled when matching the two.
 */
using System;

namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// billlist:实体类
    /// </summary>
    [Serializable]
    public class billlist
    {

        public billlist()
        { }
        #region Model
        /// <summary>
        /// billid is a string key of the same type as billid on billdetailedlist, so the two can be
        /// matched without conversion.
        /// </summary>
        private string _billid;
        private string _billno;
        /// <summary>
        /// tableid is an int?, while billorder keeps tableno as a string, so the two are not
        /// interchangeable without a conversion.
        /// </summary>
        private int? _tableid;
        private string _group;
        private int? _member;
        /// <summary>
        /// lowestflag and lowest are independent, so a set flag with a null lowest is possible.
        /// </summary>
        private int? _lowestflag;
        private double? _lowest;
        /// <summary>
        /// No field is computed from another here. Setting service and consume leaves serviceamount
        /// untouched, so whoever sets them must also set serviceamount.
        /// </summary>
        private int? _serviceflag;
        private double? _tableservice;
        private double? _service;
        private double? _serviceamount;
        private int? _teaflag;
        private double? _tea;
        private double? _teaamount;
        /// <summary>
        /// discount and the various amount fields are all double?, so sums like 0.1 + 0.2 are not
        /// exact. Round before comparing totals.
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
        private double? _noconsume;
        /// <summary>
        /// The backing field is _freeamount, but its property is freeAmount. Type.GetProperty is
        /// case-sensitive by default, so a lookup for "freeamount" will not find it.
        /// </summary>
        private double? _freeamount;
        private string _remark;
        private string _message;
        private int? _useepid;
        private DateTime? _datetime;
        /// <summary>
        /// payflag and printflag are int? flags; printedlines and paylines are int? values with no
        /// lower bound checked here.
        /// </summary>
        private int? _payflag;
        private int? _printflag;
        private int? _printedlines;
        private int? _paylines;
        /// <summary>
        /// fdl_billtime is an int?, not a DateTime?, unlike datetime and the pay and checker times.
        /// </summary>
        private int? _fdl_billtime;
        private string _memberno;
        private string _membername;
        private string _membertype;
        /// <summary>
        /// Invoiceflag and Invoice are capitalised properties over lower-case fields, so they
        /// follow the same case-sensitive lookup rule as freeAmount.
        /// </summary>
        private int? _invoiceflag;
        private double? _invoice;
        private int? _tables;
        /// <summary>
        /// billorderid is nullable here but a non-nullable int on billorder, where 0 is the unset
        /// value. Matching code must handle a null here and a 0 there.
        /// </summary>
        private int? _billorderid;
        private int? _salesepid;
        private int? _dsid;
        private int? _memberpriceflag;
        /// <summary>
        /// group2 is a second string beside group; the two are independent.
        /// </summary>
        private string _group2;
        private string _serialno;
        private double? _pricediff;
        /// <summary>
        /// paydate and paytime are both full DateTime? values; nothing keeps the date part of one
        /// equal to the other.
        /// </summary>
        private DateTime? _paydate;
        private DateTime? _paytime;
        private int? _payuserid;
        private int? _payshift;
        /// <summary>
        /// checkflag, fdl_checkerid and checkertime are set independently, so a flag can be set
        /// without a time, or the other way round.
        /// </summary>
        private int? _checkflag;
        private int? _fdl_checkerid;
        private DateTime? _checkertime;
        /// <summary>
        /// Properties mirror the fields one for one. A setter never updates a related flag, amount
        /// or timestamp.
        /// </summary>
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
        /// XmlSerializer uses property names by default, so this member appears as freeAmount in
        /// its output, and object initialisers must spell it that way too.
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
        public int? dsid
        {
            set { _dsid = value; }
            get { return _dsid; }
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
