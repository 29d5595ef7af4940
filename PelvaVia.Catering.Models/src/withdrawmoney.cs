/*
 * Serializable record of one withdraw-money entry with a type, amount, shift, date, time and staff
 * id. Each property stores and returns its private field unchanged, and only withdrawmoneyid is
 * non-nullable.
 */
namespace PelvaVia.Catering.Models
{
    using System;

    [Serializable]
    public class withdrawmoney
    {
        private int _withdrawmoneyid;
        /// <summary>
        /// wmtype is int?, so any integer or null is accepted; no list of types is enforced here.
        /// </summary>
        private int? _wmtype;
        private double? _amount;
        private int? _payshift;
        /// <summary>
        /// date and time are separate DateTime? values; nothing here merges them or checks that
        /// they match.
        /// </summary>
        private DateTime? _date;
        private DateTime? _time;
        private int? _waiterepid;

        /// <summary>
        /// withdrawmoneyid 
        /// </summary>
        public int withdrawmoneyid
        {
            set { _withdrawmoneyid = value; }
            get { return _withdrawmoneyid; }
        }
        /// <summary>
        /// wmtype 
        /// </summary>
        public int? wmtype
        {
            set { _wmtype = value; }
            get { return _wmtype; }
        }
        /// <summary>
        /// amount 
        /// </summary>
        public double? amount
        {
            set { _amount = value; }
            get { return _amount; }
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
        /// date 
        /// </summary>
        public DateTime? date
        {
            set { _date = value; }
            get { return _date; }
        }
        /// <summary>
        /// time 
        /// </summary>
        public DateTime? time
        {
            set { _time = value; }
            get { return _time; }
        }
        /// <summary>
        /// waiterepid 
        /// </summary>
        public int? waiterepid
        {
            set { _waiterepid = value; }
            get { return _waiterepid; }
        }
    }
}
