/*
 * A seven-value record with an int key bilpantryid that starts at 0, the string keys billid and
 * billdetailedid, and a send count, send time, int? id and string card number, all behind plain
 * get/set properties.
 */
using System;

namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// billpantry:实体类
    /// </summary>
    [Serializable]
    public class billpantry
    {
        public billpantry()
        { }
        #region Model
        private int _bilpantryid;
        private string _billid;
        private string _billdetailedid;
        /// <summary>
        /// sendcount is an int?, so unlike the double? count on billdetailedlist it cannot hold
        /// fractions such as 0.5.
        /// </summary>
        private int? _sendcount;
        private DateTime? _sendtime;
        private int? _useepid;
        /// <summary>
        /// epcardno is kept as a string, so leading zeros and any non-digit characters survive
        /// unchanged.
        /// </summary>
        private string _epcardno;
        public int bilpantryid
        {
            set { _bilpantryid = value; }
            get { return _bilpantryid; }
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
        public int? sendcount
        {
            set { _sendcount = value; }
            get { return _sendcount; }
        }
        public DateTime? sendtime
        {
            set { _sendtime = value; }
            get { return _sendtime; }
        }
        public int? useepid
        {
            set { _useepid = value; }
            get { return _useepid; }
        }
        public string epcardno
        {
            set { _epcardno = value; }
            get { return _epcardno; }
        }
        #endregion Model

    }
}
