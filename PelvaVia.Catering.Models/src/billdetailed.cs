/*
 * A serializable record of one bill detail line. Each property is a plain get/set wrapper over a
 * private field, with no validation and no derived values. The six id and text fields are strings,
 * and every other field is a nullable value type. Prices, counts, flags, timestamps and ids can
 * therefore each be absent on their own. Related values, such as price and the alternative prices,
 * or isnoweighing and czcount, are never reconciled inside the class, so whoever sets them has to
 * keep them consistent.
 */
using System;

namespace PelvaVia.Catering.Models
{
    [Serializable]
    public class billdetailed
    {
        private string _billdetailedid;

        private string _billid;

        private int? _dishesid;

        private int? _dnid;

        /// <summary>
        /// price and pricea are independent. Line totals are not computed here, and price 12.5 with
        /// count unset gives null for price * count in C#, not 0.
        /// </summary>
        private double? _price;

        private double? _pricea;

        private double? _count;

        /// <summary>
        /// isnoweighing and czcount are not tied together, so a weighed count can be stored even
        /// when the flag is 0 or null.
        /// </summary>
        private int? _isnoweighing;

        /// <summary>
        /// The explicit null is the same as the default for double?.
        /// </summary>
        private double? _czcount = null;

        private int? _detailstatus;

        private DateTime? _detailstatustime;

        /// <summary>
        /// sourcebillid is a nullable int while billid is a string, so matching a source bill
        /// against billid needs a conversion.
        /// </summary>
        private int? _sourcebillid;

        private string _sourcetableno;

        private string _remark;

        private int? _useepid;

        private int? _waiterepid;

        /// <summary>
        /// The property datetime is lowercase and of type DateTime?; because C# is case-sensitive,
        /// it does not clash with System.DateTime.
        /// </summary>
        private DateTime? _datetime;

        /// <summary>
        /// These flags are nullable ints, not bools, so null, 0 and any other number are all
        /// distinct states, and nothing limits their range.
        /// </summary>
        private int? _freeflag;

        private int? _discountflag;

        /// <summary>
        /// discount is stored apart from discountflag and is never applied to price inside this
        /// class.
        /// </summary>
        private double? _discount;

        private int? _sendflag;

        private int? _serviceflag;

        private int? _changnameflag;

        private int? _lowestflag;

        private DateTime? _sendtime;

        private int? _packageflag;

        /// <summary>
        /// backbilldetailedid holds another detail id as a string, the same type as billdetailedid,
        /// so the two compare directly.
        /// </summary>
        private string _backbilldetailedid;

        private string _packageitemid;

        private int? _packagezfflag;

        private double? _rpjiajiaamount;
        /// <summary>
        /// orderprice, deliveryprice, takeawayprice and chefprice sit side by side with price, and
        /// none of them is chosen or copied automatically.
        /// </summary>
        private double? _orderprice;
        private double? _deliveryprice;
        private double? _takeawayprice;
        private double? _chefprice;
        private int? _chefepid;
        /// <summary>
        /// practiceid is an int? here but a string on BillDetailInfo, so moving a value between the
        /// two needs a conversion, for example "5" to 5.
        /// </summary>
        private int? _practiceid;
        private double? _practiceamount;

        /// <summary>
        /// pcid, mcid, rcid and cdid are independent nullable ints with no links enforced between
        /// them.
        /// </summary>
        private int? _pcid;

        private int? _mcid;

        private int? _rcid;

        private int? _cdid;

        /// <summary>
        /// The empty constructor assigns nothing, so every property of a new instance reads null.
        /// </summary>
        public billdetailed() { }

        public string billdetailedid
        {
            get { return this._billdetailedid; }
            set { this._billdetailedid = value; }
        }

        public string billid
        {
            get { return this._billid; }
            set { this._billid = value; }
        }

        public int? dishesid
        {
            get { return this._dishesid; }
            set { this._dishesid = value; }
        }

        public int? dnid
        {
            get { return this._dnid; }
            set { this._dnid = value; }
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

        public int? isnoweighing
        {
            get { return this._isnoweighing; }
            set { this._isnoweighing = value; }
        }

        public double? czcount
        {
            get { return this._czcount; }
            set { this._czcount = value; }
        }

        public int? detailstatus
        {
            get { return this._detailstatus; }
            set { this._detailstatus = value; }
        }

        public DateTime? detailstatustime
        {
            get { return this._detailstatustime; }
            set { this._detailstatustime = value; }
        }

        public int? sourcebillid
        {
            get { return this._sourcebillid; }
            set { this._sourcebillid = value; }
        }

        public string sourcetableno
        {
            get { return this._sourcetableno; }
            set { this._sourcetableno = value; }
        }

        public string remark
        {
            get { return this._remark; }
            set { this._remark = value; }
        }

        public int? useepid
        {
            get { return this._useepid; }
            set { this._useepid = value; }
        }

        public int? waiterepid
        {
            get { return this._waiterepid; }
            set { this._waiterepid = value; }
        }

        public DateTime? datetime
        {
            get { return this._datetime; }
            set { this._datetime = value; }
        }

        public int? freeflag
        {
            get { return this._freeflag; }
            set { this._freeflag = value; }
        }

        public int? discountflag
        {
            get { return this._discountflag; }
            set { this._discountflag = value; }
        }

        public double? discount
        {
            get { return this._discount; }
            set { this._discount = value; }
        }

        public int? sendflag
        {
            get { return this._sendflag; }
            set { this._sendflag = value; }
        }

        public int? serviceflag
        {
            get { return this._serviceflag; }
            set { this._serviceflag = value; }
        }

        public int? changnameflag
        {
            get { return this._changnameflag; }
            set { this._changnameflag = value; }
        }

        public int? lowestflag
        {
            get { return this._lowestflag; }
            set { this._lowestflag = value; }
        }

        public DateTime? sendtime
        {
            get { return this._sendtime; }
            set { this._sendtime = value; }
        }

        public int? packageflag
        {
            get { return this._packageflag; }
            set { this._packageflag = value; }
        }

        public string backbilldetailedid
        {
            get { return this._backbilldetailedid; }
            set { this._backbilldetailedid = value; }
        }

        public string packageitemid
        {
            get { return this._packageitemid; }
            set { this._packageitemid = value; }
        }

        public int? packagezfflag
        {
            get { return this._packagezfflag; }
            set { this._packagezfflag = value; }
        }

        public double? rpjiajiaamount
        {
            get { return this._rpjiajiaamount; }
            set { this._rpjiajiaamount = value; }
        }
        public double? orderprice
        {
            get { return this._orderprice; }
            set { this._orderprice = value; }
        }

        public double? deliveryprice
        {
            get { return this._deliveryprice; }
            set { this._deliveryprice = value; }
        }
        public double? takeawayprice
        {
            get { return this._takeawayprice; }
            set { this._takeawayprice = value; }
        }
        public double? chefprice
        {
            get { return this._chefprice; }
            set { this._chefprice = value; }
        }
        public int? chefepid
        {
            get { return this._chefepid; }
            set { this._chefepid = value; }
        }
        public int? practiceid
        {
            get { return this._practiceid; }
            set { this._practiceid = value; }
        }
        public double? practiceamount
        {
            get { return this._practiceamount; }
            set { this._practiceamount = value; }
        }
        public int? pcid
        {
            get { return this._pcid; }
            set { this._pcid = value; }
        }

        public int? mcid
        {
            get { return this._mcid; }
            set { this._mcid = value; }
        }

        public int? rcid
        {
            get { return this._rcid; }
            set { this._rcid = value; }
        }

        public int? cdid
        {
            get { return this._cdid; }
            set { this._cdid = value; }
        }
    }
}
