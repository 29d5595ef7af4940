/*
 * Represents one shbilldetailed line as a flat, serializable object whose properties each read and
 * write one private field, with no checks and no derived values. The line points outward only
 * through ids: the billid and billdetailedid strings and int? values such as dishesid, dnid,
 * chefepid and practiceid, so loading the related rows is left to the caller. Every field is a
 * string or nullable, so a fresh instance has every property null, and properties can be set in
 * any order.
 */
using System;
using System.Xml.Serialization;

namespace PelvaVia.Catering.Models
{
    [Serializable]
    public class shbilldetailed
    {
        /// <summary>
        /// Creates an empty line; because every field is a string or nullable, no 0 or false
        /// default is stored until a caller sets one.
        /// </summary>
        public shbilldetailed()
        { }

        #region Model
        private string _shbilldetailedno;
        private int? _ognid;
        private string _billid;
        private string _billdetailedid;
        private int? _dishesid;
        private int? _dnid;
        /// <summary>
        /// Six price fields sit side by side: price, pricea, orderprice, deliveryprice,
        /// takeawayprice and chefprice. The class never picks between them or keeps them equal, so
        /// the caller decides which one applies, and an unset one reads as null rather than 0.
        /// </summary>
        private double? _price;
        private double? _pricea;
        /// <summary>
        /// count and czcount are double?, so fractional quantities such as 1.5 are held as given;
        /// isnoweighing is a separate int? and places no limit on either.
        /// </summary>
        private double? _count;
        private int? _isnoweighing;
        private double? _czcount;
        /// <summary>
        /// sourcebillid is an int? while billid is a string, so comparing the two needs an explicit
        /// conversion by the caller.
        /// </summary>
        private int? _sourcebillid;
        private string _sourcetableno;
        private string _remark;
        private int? _useepid;
        private int? _waiterepid;
        private DateTime? _datetime;
        /// <summary>
        /// The flag fields (freeflag, discountflag, sendflag, serviceflag, changnameflag,
        /// lowestflag, packageflag, packagezfflag) are plain int? values with no range check;
        /// discountflag does not gate discount, so the caller must set both for them to agree.
        /// </summary>
        private int? _freeflag;
        private int? _discountflag;
        private double? _discount;
        private int? _sendflag;
        private int? _serviceflag;
        private int? _changnameflag;
        private int? _lowestflag;
        /// <summary>
        /// sendtime is stored apart from sendflag: setting the flag does not stamp a time, and
        /// clearing it does not clear sendtime.
        /// </summary>
        private DateTime? _sendtime;
        private int? _packageflag;
        /// <summary>
        /// backbilldetailedid and packageitemid are plain strings; nothing here checks that they
        /// name an existing row or differ from billdetailedid.
        /// </summary>
        private string _backbilldetailedid;
        private string _packageitemid;
        private int? _packagezfflag;
        /// <summary>
        /// rpjiajiaamount is a double? like the prices, so any sum that includes it is null while
        /// it is unset: 30.0 plus null gives null.
        /// </summary>
        private double? _rpjiajiaamount;
        private double? _orderprice;
        private double? _deliveryprice;
        private double? _takeawayprice;
        private double? _chefprice;
        private int? _chefepid;
        private int? _practiceid;
        /// <summary>
        /// pcid, mcid, rcid and cdid are int? values held without any lookup; each stays null until
        /// a caller sets it.
        /// </summary>
        private int? _pcid;
        private int? _mcid;
        private int? _rcid;
        private int? _cdid;
        public string shbilldetailedno
        {
            set { _shbilldetailedno = value; }
            get { return _shbilldetailedno; }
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
        public string billdetailedid
        {
            set { _billdetailedid = value; }
            get { return _billdetailedid; }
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
