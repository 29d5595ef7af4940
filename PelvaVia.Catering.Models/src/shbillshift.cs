/*
 * Serializable record of one business shift with its id, a user id, pay date, shift number, an
 * active value and in and out times. Every property stores and returns its private field
 * unchanged, and all value types are nullable.
 */
namespace PelvaVia.Catering.Models
{
    using System;

    [Serializable]
    public class shbillshift
    {
        private string _shbillshiftno;
        private int? _ognid;
        private string _billshiftid;
        private int? _useepid;
        private DateTime? _paydate;
        private int? _shift;
        /// <summary>
        /// active is an int?, so any integer or null is accepted; no allowed values are enforced
        /// here.
        /// </summary>
        private int? _active;
        /// <summary>
        /// intime and outtime are separate nullable timestamps; nothing checks that outtime follows
        /// intime or that either is set.
        /// </summary>
        private DateTime? _intime;
        private DateTime? _outtime;

        /// <summary>
        /// shbillshiftno 
        /// </summary>
        public string shbillshiftno
        {
            set { _shbillshiftno = value; }
            get { return _shbillshiftno; }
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
        /// billshiftid 
        /// </summary>
        public string billshiftid
        {
            set { _billshiftid = value; }
            get { return _billshiftid; }
        }
        /// <summary>
        /// useepid 
        /// </summary>
        public int? useepid
        {
            set { _useepid = value; }
            get { return _useepid; }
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
        /// shift 
        /// </summary>
        public int? shift
        {
            set { _shift = value; }
            get { return _shift; }
        }
        /// <summary>
        /// active 
        /// </summary>
        public int? active
        {
            set { _active = value; }
            get { return _active; }
        }
        /// <summary>
        /// intime 
        /// </summary>
        public DateTime? intime
        {
            set { _intime = value; }
            get { return _intime; }
        }
        /// <summary>
        /// outtime 
        /// </summary>
        public DateTime? outtime
        {
            set { _outtime = value; }
            get { return _outtime; }
        }
    }
}
