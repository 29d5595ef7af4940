/*
 * Records one shbillgrantlog entry as a serializable set of pass-through properties with no
 * checks. An entry can name a bill through billid, a single line through billdetailedid, or both;
 * the class requires neither, so both may be null.
 */
using System;
using System.Xml.Serialization;

namespace PelvaVia.Catering.Models
{
    [Serializable]
    public class shbillgrantlog
    {
        public shbillgrantlog()
        { }
        #region Model
        private string _shbillgrantlogno;
        private int? _ognid;
        private int? _bglid;
        /// <summary>
        /// bgltype is a string and bgltypeid an int?, stored apart from each other, so a caller
        /// must keep the two in agreement.
        /// </summary>
        private string _bgltype;
        private int? _bgltypeid;
        private string _billid;
        private string _billdetailedid;
        /// <summary>
        /// managerepid and useepid are separate int? ids; nothing requires them to be set or to
        /// differ.
        /// </summary>
        private int? _managerepid;
        private int? _useepid;
        private DateTime? _bgltime;
        public string shbillgrantlogno
        {
            set { _shbillgrantlogno = value; }
            get { return _shbillgrantlogno; }
        }
        public int? ognid
        {
            set { _ognid = value; }
            get { return _ognid; }
        }
        public int? bglid
        {
            set { _bglid = value; }
            get { return _bglid; }
        }
        public string bgltype
        {
            set { _bgltype = value; }
            get { return _bgltype; }
        }
        public int? bgltypeid
        {
            set { _bgltypeid = value; }
            get { return _bgltypeid; }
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
        public int? managerepid
        {
            set { _managerepid = value; }
            get { return _managerepid; }
        }
        public int? useepid
        {
            set { _useepid = value; }
            get { return _useepid; }
        }
        public DateTime? bgltime
        {
            set { _bgltime = value; }
            get { return _bgltime; }
        }
        #endregion Model

    }
}
