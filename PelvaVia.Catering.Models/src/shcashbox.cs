/*
 * Serializable record of one cash-box event with its number, ids, a function type string, a time
 * and a staff id, each stored unchanged behind a get/set property.
 */
namespace PelvaVia.Catering.Models
{
    using System;

    [Serializable]
    public class shcashbox
    {
        private string _shcashboxno;
        private int? _ognid;
        /// <summary>
        /// Plain int, so an unset cashboxid reads as 0, unlike the nullable ognid and waiterepid.
        /// </summary>
        private int _cashboxid;
        /// <summary>
        /// Kept as free text; no set of allowed function types is checked here.
        /// </summary>
        private string _functiontype;
        private DateTime? _time;
        private int? _waiterepid;

        /// <summary>
        /// shcashboxno 
        /// </summary>
        public string shcashboxno
        {
            set { _shcashboxno = value; }
            get { return _shcashboxno; }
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
        /// cashboxid 
        /// </summary>
        public int cashboxid
        {
            set { _cashboxid = value; }
            get { return _cashboxid; }
        }
        /// <summary>
        /// functiontype 
        /// </summary>
        public string functiontype
        {
            set { _functiontype = value; }
            get { return _functiontype; }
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
