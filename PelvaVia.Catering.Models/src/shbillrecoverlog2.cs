/*
 * Serializable record of one bill-recover log entry with bill id and number, a consume amount,
 * remark, two staff ids and three timestamps. Each property stores and returns its private field
 * unchanged, and only billrecoverlogid is non-nullable.
 */
namespace PelvaVia.Catering.Models
{
    using System;

    [Serializable]
    public class shbillrecoverlog2
    {
        private string _shbillrecoverlogno;
        private int? _ognid;
        /// <summary>
        /// Plain int, so an unset id reads as 0 rather than null, unlike the nullable fields around
        /// it.
        /// </summary>
        private int _billrecoverlogid;
        private string _billid;
        private string _billno;
        /// <summary>
        /// Nullable double; null and 0 are distinct, and arithmetic on a null consume yields null.
        /// </summary>
        private double? _consume;
        private string _remark;
        /// <summary>
        /// waiterepid and managerepid are separate nullable ints; nothing here requires either to
        /// be set or links them.
        /// </summary>
        private int? _waiterepid;
        private DateTime? _paydate;
        private DateTime? _paytime;
        private int? _payshift;
        /// <summary>
        /// billrecovertime is independent of paydate and paytime; no ordering between the three is
        /// checked.
        /// </summary>
        private DateTime? _billrecovertime;
        private int? _managerepid;

        /// <summary>
        /// shbillrecoverlogno 
        /// </summary>
        public string shbillrecoverlogno
        {
            set { _shbillrecoverlogno = value; }
            get { return _shbillrecoverlogno; }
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
        /// billrecoverlogid 
        /// </summary>
        public int billrecoverlogid
        {
            set { _billrecoverlogid = value; }
            get { return _billrecoverlogid; }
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
        /// billno 
        /// </summary>
        public string billno
        {
            set { _billno = value; }
            get { return _billno; }
        }
        /// <summary>
        /// consume 
        /// </summary>
        public double? consume
        {
            set { _consume = value; }
            get { return _consume; }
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
        /// waiterepid 
        /// </summary>
        public int? waiterepid
        {
            set { _waiterepid = value; }
            get { return _waiterepid; }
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
        /// billrecovertime 
        /// </summary>
        public DateTime? billrecovertime
        {
            set { _billrecovertime = value; }
            get { return _billrecovertime; }
        }
        /// <summary>
        /// managerepid 
        /// </summary>
        public int? managerepid
        {
            set { _managerepid = value; }
            get { return _managerepid; }
        }
    }
}
