/*
 * Holds one shbillordertellog row with plain pass-through properties and no checks.
 */
using System;
using System.Xml.Serialization;

namespace PelvaVia.Catering.Models
{
    [Serializable]
    public class shbillordertellog
    {
        public shbillordertellog()
        { }
        #region Model
        private string _shbillordertellogno;
        /// <summary>
        /// ognid is a string here, unlike the int? ognid in the other bill classes, so copying it
        /// across needs a conversion.
        /// </summary>
        private string _ognid;
        /// <summary>
        /// billordertelid is a non-nullable int, so an instance that never sets it reports 0 rather
        /// than null, and that 0 cannot be told apart from a real id of 0.
        /// </summary>
        private int _billordertelid;
        private int? _rsvncid;
        private string _telno;
        private DateTime? _time;
        public string shbillordertellogno
        {
            set { _shbillordertellogno = value; }
            get { return _shbillordertellogno; }
        }
        public string ognid
        {
            set { _ognid = value; }
            get { return _ognid; }
        }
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
