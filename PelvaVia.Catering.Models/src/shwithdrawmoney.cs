/*
 * Serializable record of one withdraw-money entry with its number, ids, an amount, a time and a
 * staff id, each stored unchanged behind a get/set property.
 */
namespace PelvaVia.Catering.Models
{
    using System;

    [Serializable]
    public class shwithdrawmoney
    {
        private string _shwithdrawmoneyno;
        private int? _ognid;
        /// <summary>
        /// Plain int, so an unset withdrawmoneyid reads as 0 rather than null.
        /// </summary>
        private int _withdrawmoneyid;
        /// <summary>
        /// Nullable double; null marks an unset amount, and arithmetic on it yields null rather
        /// than a number.
        /// </summary>
        private double? _amount;
        private DateTime? _time;
        private int? _waiterepid;

        /// <summary>
        /// shwithdrawmoneyno 
        /// </summary>
        public string shwithdrawmoneyno
        {
            set { _shwithdrawmoneyno = value; }
            get { return _shwithdrawmoneyno; }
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
        /// withdrawmoneyid 
        /// </summary>
        public int withdrawmoneyid
        {
            set { _withdrawmoneyid = value; }
            get { return _withdrawmoneyid; }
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
