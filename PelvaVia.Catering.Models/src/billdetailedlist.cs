/*
 * Holds one record of 41 values and has no behaviour of its own. Each public property reads and
 * writes its own private field directly, with no validation, conversion or defaults. Every
 * value-type field is nullable, so a new instance has all members null, and null stays distinct
 * from 0. The [Serializable] attribute lets .NET runtime serialization copy the private fields by
 * name, so renaming or retyping a field changes the serialized shape. The two string keys,
 * billdetailedid and billid, sit beside many int? and double? columns, and callers must fill and
 * read them consistently themselves.
 */
using System;

namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// billdetailedlist:实体类
    /// </summary>
    [Serializable]
    public class billdetailedlist
    {
        /// <summary>
        /// Explicit public parameterless constructor that leaves every field null. It stays
        /// available even if other constructors are added later, which XmlSerializer and generic
        /// code constrained with new() require.
        /// </summary>
        public billdetailedlist()
        { }
        #region Model
        /// <summary>
        /// The key is a string, not a number, so ordering and comparison are textual: "10" sorts
        /// before "9".
        /// </summary>
        private string _billdetailedid;
        /// <summary>
        /// billid is also a string, while sourcebillid below is an int?, so matching one against
        /// the other needs a conversion.
        /// </summary>
        private string _billid;
        /// <summary>
        /// Nullable ids: null means the value was never set, which is different from 0.
        /// GetValueOrDefault() turns null into 0 when a caller needs a plain int.
        /// </summary>
        private int? _dishesid;
        private int? _dnid;
        /// <summary>
        /// Prices are double?, a binary floating type, so 0.1 + 0.2 yields 0.30000000000000004.
        /// Round before comparing or displaying totals.
        /// </summary>
        private double? _price;
        private double? _pricea;
        /// <summary>
        /// count is double?, so fractional quantities such as 1.5 are accepted, and nothing here
        /// rejects zero or negative values.
        /// </summary>
        private double? _count;
        /// <summary>
        /// The flag is stored as int? rather than bool, so any integer is accepted and null is a
        /// third state. Readers cannot assume that only 0 and 1 appear.
        /// </summary>
        private int? _isnoweighing;
        /// <summary>
        /// czcount is stored independently of count; nothing keeps the two in step.
        /// </summary>
        private double? _czcount;
        /// <summary>
        /// The status code is paired with detailstatustime on the next line. Setting one does not
        /// touch the other, so callers update both together.
        /// </summary>
        private int? _detailstatus;
        /// <summary>
        /// DateTime? keeps whatever DateTimeKind the caller passes; no conversion to UTC or local
        /// time happens here.
        /// </summary>
        private DateTime? _detailstatustime;
        private int? _sourcebillid;
        /// <summary>
        /// sourcetableno is kept as text, so values such as "05" and "5" stay different.
        /// </summary>
        private string _sourcetableno;
        /// <summary>
        /// Free text in which null and the empty string are both possible; neither is normalised.
        /// </summary>
        private string _remark;
        /// <summary>
        /// useepid and waiterepid are separate int? values; setting one never fills the other.
        /// </summary>
        private int? _useepid;
        private int? _waiterepid;
        /// <summary>
        /// C# is case-sensitive, so a member named datetime does not clash with the DateTime type.
        /// </summary>
        private DateTime? _datetime;
        private int? _freeflag;
        private int? _discountflag;
        /// <summary>
        /// discount is stored apart from discountflag. Nothing here checks that a discount only
        /// appears when the flag is set, and nothing limits its range.
        /// </summary>
        private double? _discount;
        private int? _sendflag;
        private int? _serviceflag;
        private int? _changnameflag;
        private int? _lowestflag;
        private DateTime? _sendtime;
        private int? _packageflag;
        /// <summary>
        /// backbilldetailedid has the same string type as billdetailedid, so it can hold another
        /// record's key without conversion.
        /// </summary>
        private string _backbilldetailedid;
        /// <summary>
        /// packageitemid is a string, while packageflag and packagezfflag are int? flags; all three
        /// are set independently.
        /// </summary>
        private string _packageitemid;
        private int? _packagezfflag;
        private double? _rpjiajiaamount;
        /// <summary>
        /// Four further double? prices sit beside price and pricea. Each is set independently, and
        /// none is derived from another in this class.
        /// </summary>
        private double? _orderprice;
        private double? _deliveryprice;
        private double? _takeawayprice;
        private double? _chefprice;
        private int? _chefepid;
        private int? _practiceid;
        private double? _practiceamount;
        /// <summary>
        /// pcid, mcid, rcid and cdid are independent int? values; billpackage has an rcid of the
        /// same int? type.
        /// </summary>
        private int? _pcid;
        private int? _mcid;
        private int? _rcid;
        private int? _cdid;
        /// <summary>
        /// Each property is a plain pass-through: set stores the value unchanged and get returns
        /// the field. No trimming, range check or change notification happens.
        /// </summary>
        public string billdetailedid
        {
            set { _billdetailedid = value; }
            get { return _billdetailedid; }
        }
        public string billid
        {
            set { _billid = value; }
            get { return _billid; }
        }
        public int? dishesid
        {
            set { _dishesid = value; }
            get { return _dishesid; }
        }
        public int? dnid
        {
            set { _dnid = value; }
            get { return _dnid; }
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
        public int? isnoweighing
        {
            set { _isnoweighing = value; }
            get { return _isnoweighing; }
        }
        public double? czcount
        {
            set { _czcount = value; }
            get { return _czcount; }
        }
        public int? detailstatus
        {
            set { _detailstatus = value; }
            get { return _detailstatus; }
        }
        public DateTime? detailstatustime
        {
            set { _detailstatustime = value; }
            get { return _detailstatustime; }
        }
        public int? sourcebillid
        {
            set { _sourcebillid = value; }
            get { return _sourcebillid; }
        }
        public string sourcetableno
        {
            set { _sourcetableno = value; }
            get { return _sourcetableno; }
        }
        public string remark
        {
            set { _remark = value; }
            get { return _remark; }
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
        public DateTime? datetime
        {
            set { _datetime = value; }
            get { return _datetime; }
        }
        public int? freeflag
        {
            set { _freeflag = value; }
            get { return _freeflag; }
        }
        public int? discountflag
        {
            set { _discountflag = value; }
            get { return _discountflag; }
        }
        public double? discount
        {
            set { _discount = value; }
            get { return _discount; }
        }
        public int? sendflag
        {
            set { _sendflag = value; }
            get { return _sendflag; }
        }
        public int? serviceflag
        {
            set { _serviceflag = value; }
            get { return _serviceflag; }
        }
        public int? changnameflag
        {
            set { _changnameflag = value; }
            get { return _changnameflag; }
        }
        public int? lowestflag
        {
            set { _lowestflag = value; }
            get { return _lowestflag; }
        }
        public DateTime? sendtime
        {
            set { _sendtime = value; }
            get { return _sendtime; }
        }
        public int? packageflag
        {
            set { _packageflag = value; }
            get { return _packageflag; }
        }
        public string backbilldetailedid
        {
            set { _backbilldetailedid = value; }
            get { return _backbilldetailedid; }
        }
        public string packageitemid
        {
            set { _packageitemid = value; }
            get { return _packageitemid; }
        }
        public int? packagezfflag
        {
            set { _packagezfflag = value; }
            get { return _packagezfflag; }
        }
        public double? rpjiajiaamount
        {
            set { _rpjiajiaamount = value; }
            get { return _rpjiajiaamount; }
        }
        public double? orderprice
        {
            set { _orderprice = value; }
            get { return _orderprice; }
        }
        public double? deliveryprice
        {
            set { _deliveryprice = value; }
            get { return _deliveryprice; }
        }
        public double? takeawayprice
        {
            set { _takeawayprice = value; }
            get { return _takeawayprice; }
        }
        public double? chefprice
        {
            set { _chefprice = value; }
            get { return _chefprice; }
        }
        public int? chefepid
        {
            set { _chefepid = value; }
            get { return _chefepid; }
        }
        public int? practiceid
        {
            set { _practiceid = value; }
            get { return _practiceid; }
        }
        public double? practiceamount
        {
            set { _practiceamount = value; }
            get { return _practiceamount; }
        }
        public int? pcid
        {
            set { _pcid = value; }
            get { return _pcid; }
        }
        public int? mcid
        {
            set { _mcid = value; }
            get { return _mcid; }
        }
        public int? rcid
        {
            set { _rcid = value; }
            get { return _rcid; }
        }
        public int? cdid
        {
            set { _cdid = value; }
            get { return _cdid; }
        }
        #endregion Model

    }
}
