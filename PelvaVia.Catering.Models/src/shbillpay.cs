/*
 * Serializable record of one payment line, holding bill ids, amounts, member details, pay date,
 * time and shift, and several integer flags. Each value sits in a private field behind a get/set
 * property that stores and returns it unchanged. Nearly every value type is nullable, so an unset
 * value reads as null rather than zero. Nothing is validated or computed.
 */
namespace PelvaVia.Catering.Models
{
    using System;

    /// <summary>
    /// [Serializable] lets runtime formatters store this object by its private fields and their
    /// names, so renaming a backing field changes the stored form even when the property keeps its
    /// name.
    /// </summary>
    [Serializable]
    public class shbillpay
    {
        private string _shbillpayno;
        private int? _ognid;
        private string _billid;
        private string _billpayid;
        /// <summary>
        /// amount, sourceamount, ratio and changeamount are independent nullable doubles; no code
        /// here relates them, so keeping them consistent rests with whoever fills them.
        /// </summary>
        private double? _amount;
        private double? _sourceamount;
        private double? _ratio;
        private int? _pmid;
        private string _memberno;
        private string _membername;
        private string _membertype;
        private string _remark;
        private int? _consumeid;
        private int? _paymode;
        private int? _payuserid;
        /// <summary>
        /// paydate and paytime are two separate DateTime? values; nothing here combines them or
        /// checks that they agree.
        /// </summary>
        private DateTime? _paydate;
        private DateTime? _paytime;
        private int? _payshift;
        private double? _changeamount;
        private int? _pmtype;
        /// <summary>
        /// These four flag fields are int?, so a flag can be null or any integer; no range is
        /// enforced.
        /// </summary>
        private int? _isnointegralflag;
        private int? _isnochangeflag;
        private int? _isnocashboxflag;
        private int? _isnoinvoiceflag;

        /// <summary>
        /// shbillpayno 
        /// </summary>
        public string shbillpayno
        {
            set { _shbillpayno = value; }
            get { return _shbillpayno; }
        }
        /// <summary>
        /// ognid 
        /// </summary>
        public int? ognid
        {
            set { _ognid = value; }
            get { return _ognid; }
        }
        /// <summary>
        /// billid 
        /// </summary>
        public string billid
        {
            set { _billid = value; }
            get { return _billid; }
        }
        /// <summary>
        /// billpayid 
        /// </summary>
        public string billpayid
        {
            set { _billpayid = value; }
            get { return _billpayid; }
        }
        /// <summary>
        /// amount 
        /// </summary>
        public double? amount
        {
            // Null means no amount was set; C# lifted arithmetic then spreads it, so amount null
            // plus 5.0 gives null, not 5.0, unless HasValue is checked first.
            set { _amount = value; }
            get { return _amount; }
        }
        /// <summary>
        /// sourceamount 
        /// </summary>
        public double? sourceamount
        {
            set { _sourceamount = value; }
            get { return _sourceamount; }
        }
        /// <summary>
        /// ratio 
        /// </summary>
        public double? ratio
        {
            set { _ratio = value; }
            get { return _ratio; }
        }
        /// <summary>
        /// pmid 
        /// </summary>
        public int? pmid
        {
            set { _pmid = value; }
            get { return _pmid; }
        }
        /// <summary>
        /// memberno 
        /// </summary>
        public string memberno
        {
            set { _memberno = value; }
            get { return _memberno; }
        }
        /// <summary>
        /// membername 
        /// </summary>
        public string membername
        {
            set { _membername = value; }
            get { return _membername; }
        }
        /// <summary>
        /// membertype 
        /// </summary>
        public string membertype
        {
            set { _membertype = value; }
            get { return _membertype; }
        }
        /// <summary>
        /// remark 
        /// </summary>
        public string remark
        {
            set { _remark = value; }
            get { return _remark; }
        }
        /// <summary>
        /// consumeid 
        /// </summary>
        public int? consumeid
        {
            set { _consumeid = value; }
            get { return _consumeid; }
        }
        /// <summary>
        /// paymode 
        /// </summary>
        public int? paymode
        {
            set { _paymode = value; }
            get { return _paymode; }
        }
        /// <summary>
        /// payuserid 
        /// </summary>
        public int? payuserid
        {
            set { _payuserid = value; }
            get { return _payuserid; }
        }
        /// <summary>
        /// paydate 
        /// </summary>
        public DateTime? paydate
        {
            set { _paydate = value; }
            get { return _paydate; }
        }
        /// <summary>
        /// paytime 
        /// </summary>
        public DateTime? paytime
        {
            set { _paytime = value; }
            get { return _paytime; }
        }
        /// <summary>
        /// payshift 
        /// </summary>
        public int? payshift
        {
            set { _payshift = value; }
            get { return _payshift; }
        }
        /// <summary>
        /// changeamount 
        /// </summary>
        public double? changeamount
        {
            set { _changeamount = value; }
            get { return _changeamount; }
        }
        /// <summary>
        /// pmtype 
        /// </summary>
        public int? pmtype
        {
            set { _pmtype = value; }
            get { return _pmtype; }
        }
        /// <summary>
        /// isnointegralflag 
        /// </summary>
        public int? isnointegralflag
        {
            set { _isnointegralflag = value; }
            get { return _isnointegralflag; }
        }
        /// <summary>
        /// isnochangeflag 
        /// </summary>
        public int? isnochangeflag
        {
            set { _isnochangeflag = value; }
            get { return _isnochangeflag; }
        }
        /// <summary>
        /// isnoCashboxflag 
        /// </summary>
        public int? isnoCashboxflag
        {
            // The property is spelled isnoCashboxflag with a capital C while its field is
            // _isnocashboxflag; name-matching serializers and case-sensitive callers must use the
            // capital form.
            set { _isnocashboxflag = value; }
            get { return _isnocashboxflag; }
        }
        /// <summary>
        /// isnoinvoiceflag 
        /// </summary>
        public int? isnoinvoiceflag
        {
            set { _isnoinvoiceflag = value; }
            get { return _isnoinvoiceflag; }
        }
    }
}
