/*
 * Holds one shbillpantry row as a serializable object whose properties each read and write a
 * single private field with no checks; every field starts null.
 */
using System;
using System.Xml.Serialization;

namespace PelvaVia.Catering.Models
{
    [Serializable]
    public class shbillpantry
    {
        public shbillpantry()
        { }
        #region Model
        private string _shbillpantryno;
        private int? _ognid;
        /// <summary>
        /// The property is named bilpantryid exactly as written, so name-based mapping must use
        /// that name.
        /// </summary>
        private int? _bilpantryid;
        private string _billid;
        private string _billdetailedid;
        /// <summary>
        /// sendcount is an int?, so only whole counts fit, unlike the double? count on
        /// shbilldetailed; a value such as 1.5 must be rounded by the caller before it can be
        /// stored here.
        /// </summary>
        private int? _sendcount;
        private DateTime? _sendtime;
        private int? _useepid;
        private string _epcardno;
        public string shbillpantryno
        {
            set { _shbillpantryno = value; }
            get { return _shbillpantryno; }
        }
        public int? ognid
        {
            set { _ognid = value; }
            get { return _ognid; }
        }
        public int? bilpantryid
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
