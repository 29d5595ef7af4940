/*
 * A four-value record: an int key that starts at 0, an int? rsvncid and a string telno of the same
 * types as on billorder, and a nullable timestamp. Each is exposed by a plain get/set property.
 */
using System;

namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// billordertellog:实体类
    /// </summary>
    [Serializable]
    public class billordertellog
    {
        public billordertellog()
        { }
        #region Model
        private int _billordertelid;
        private int? _rsvncid;
        private string _telno;
        /// <summary>
        /// A field and property named time is legal in C#. It holds whatever DateTime and Kind the
        /// caller passes.
        /// </summary>
        private DateTime? _time;
        public int billordertelid
        {
            set { _billordertelid = value; }
            get { return _billordertelid; }
        }
        public int? rsvncid
        {
            set { _rsvncid = value; }
            get { return _rsvncid; }
        }
        public string telno
        {
            set { _telno = value; }
            get { return _telno; }
        }
        public DateTime? time
        {
            set { _time = value; }
            get { return _time; }
        }
        #endregion Model
    }
}
