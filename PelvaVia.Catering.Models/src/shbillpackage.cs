/*
 * Holds one shbillpackage row as plain pass-through properties over private fields, all of which
 * start null. It relates to other rows only through the billid and billdetailedid strings and the
 * int? rcid and fatherid; nothing here loads or checks those rows.
 */
using System;
using System.Xml.Serialization;

namespace PelvaVia.Catering.Models
{
    [Serializable]
    public class shbillpackage
    {
        public shbillpackage()
        { }
        #region Model
        private string _shbillpackaeno;
        private int? _ognid;
        private int? _billpackageid;
        private string _billid;
        private string _billdetailedid;
        private int? _rcid;
        private int? _fatherid;
        /// <summary>
        /// amount, amounta and percentage are independent double? values; percentage is never
        /// applied to amount here, so any value derived from them is the caller's to compute, and
        /// it is null if either operand is null.
        /// </summary>
        private double? _amount;
        private double? _amounta;
        private double? _percentage;
        public string shbillpackaeno
        {
            set { _shbillpackaeno = value; }
            get { return _shbillpackaeno; }
        }
        public int? ognid
        {
            set { _ognid = value; }
            get { return _ognid; }
        }
        public int? billpackageid
        {
            set { _billpackageid = value; }
            get { return _billpackageid; }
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
        public int? rcid
        {
            set { _rcid = value; }
            get { return _rcid; }
        }
        public int? fatherid
        {
            set { _fatherid = value; }
            get { return _fatherid; }
        }
        public double? amount
        {
            set { _amount = value; }
            get { return _amount; }
        }
        public double? amounta
        {
            set { _amounta = value; }
            get { return _amounta; }
        }
        public double? percentage
        {
            set { _percentage = value; }
            get { return _percentage; }
        }
        #endregion Model

    }
}
