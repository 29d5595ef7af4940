/*
 * Serializable payment-line record with exactly the same members, types and private backing fields
 * as billpay, yet a separate type, so an instance of one cannot be assigned to the other without
 * copying each property. All non-string fields are nullable and every accessor is a plain
 * pass-through with no checks. Runtime serialization of this type records the private underscore
 * fields, so renaming one changes the serialized form.
 */
using System;
namespace PelvaVia.Catering.Models
{
    [Serializable]
    public class billpaylist
    {
        /// <summary>
        /// billpayid and billid are string keys, whereas the later id-like members are int?, so
        /// matching them needs an explicit conversion.
        /// </summary>
        private string _billpayid;

        public string billpayid
        {
	        get { return _billpayid;}
	        set { _billpayid = value;}
        }

        private string _billid;

        public string billid
        {
            get { return _billid; }
            set { _billid = value; }
        }

        /// <summary>
        /// amount, sourceamount and ratio are double?; their getters return null when unset, and
        /// .Value on such a null throws InvalidOperationException.
        /// </summary>
        private double? _amount;

        public double? amount
        {
            get { return _amount; }
            set { _amount = value; }
        }

        private double? _sourceamount;

        public double? sourceamount
        {
            get { return _sourceamount; }
            set { _sourceamount = value; }
        }

        private double? _ratio;

        public double? ratio
        {
            get { return _ratio; }
            set { _ratio = value; }
        }

        private int? _pmid;

        public int? pmid
        {
            get { return _pmid; }
            set { _pmid = value; }
        }

        private string _memberno;

        public string memberno
        {
            get { return _memberno; }
            set { _memberno = value; }
        }

        private string _membername;

        public string membername
        {
            get { return _membername; }
            set { _membername = value; }
        }

        private string _membertype;

        public string membertype
        {
            get { return _membertype; }
            set { _membertype = value; }
        }

        private string _remark;

        public string remark
        {
            get { return _remark; }
            set { _remark = value; }
        }

        private int? _consumeid;

        public int? consumeid
        {
            get { return _consumeid; }
            set { _consumeid = value; }
        }

        private int? _paymode;

        public int? paymode
        {
            get { return _paymode; }
            set { _paymode = value; }
        }

        private int? _payuserid;

        public int? payuserid
        {
            get { return _payuserid; }
            set { _payuserid = value; }
        }

        /// <summary>
        /// The payment date and time sit in two independent DateTime? fields, with no rule here
        /// tying them together.
        /// </summary>
        private DateTime? _paydate;

        public DateTime? paydate
        {
            get { return _paydate; }
            set { _paydate = value; }
        }

        private DateTime? _paytime;

        public DateTime? paytime
        {
            get { return _paytime; }
            set { _paytime = value; }
        }

        private int? _payshift;

        public int? payshift
        {
            get { return _payshift; }
            set { _payshift = value; }
        }

        private double? _changeamount;

        public double? changeamount
        {
            get { return _changeamount; }
            set { _changeamount = value; }
        }

        private int? _pmtype;

        public int? pmtype
        {
            get { return _pmtype; }
            set { _pmtype = value; }
        }

        /// <summary>
        /// These flags are nullable ints, not bools, so callers must decide how null and values
        /// other than 0 or 1 are treated.
        /// </summary>
        private int? _isnointegralflag;

        public int? isnointegralflag
        {
            get { return _isnointegralflag; }
            set { _isnointegralflag = value; }
        }

        private int? _isnochangeflag;

        public int? isnochangeflag
        {
            get { return _isnochangeflag; }
            set { _isnochangeflag = value; }
        }

        private int? _isnocashboxflag;

        /// <summary>
        /// The capital C in the property name differs from the lowercase backing field; JSON or
        /// reflection lookups see isnoCashboxflag exactly as spelled.
        /// </summary>
        public int? isnoCashboxflag
        {
            get { return _isnocashboxflag; }
            set { _isnocashboxflag = value; }
        }

        private int? _isnoinvoiceflag;

        public int? isnoinvoiceflag
        {
            get { return _isnoinvoiceflag; }
            set { _isnoinvoiceflag = value; }
        }
    }
}
