/*
 * A record of nine values, each with a plain get/set pair. belid is the only non-nullable field,
 * so a new instance reports belid as 0 while every other member is null. The [Serializable]
 * attribute ties serialized data to the private field names.
 */
using System;

namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// billeventtlog:实体类
    /// </summary>
    [Serializable]
    public class billeventtlog
    {
        public billeventtlog()
        { }
        #region Model
        /// <summary>
        /// belid is an int, not an int?, so 0 is both the default and a possible real value. Code
        /// cannot tell an unassigned belid from one set to 0.
        /// </summary>
        private int _belid;
        private int? _ognid;
        /// <summary>
        /// bcltype (string) and bcltypeid (int?) are stored side by side; neither is derived from
        /// the other.
        /// </summary>
        private string _bcltype;
        private int? _bcltypeid;
        /// <summary>
        /// billid is a string and billid2 an int?. Both are stored as given, and nothing here keeps
        /// them consistent.
        /// </summary>
        private string _billid;
        private int? _billid2;
        private string _billdetailedid;
        private int? _useepid;
        private DateTime? _bcltime;
        public int belid
        {
            set { _belid = value; }
            get { return _belid; }
        }
        public int? ognid
        {
            set { _ognid = value; }
            get { return _ognid; }
        }
        public string bcltype
        {
            set { _bcltype = value; }
            get { return _bcltype; }
        }
        public int? bcltypeid
        {
            set { _bcltypeid = value; }
            get { return _bcltypeid; }
        }
        public string billid
        {
            set { _billid = value; }
            get { return _billid; }
        }
        public int? billid2
        {
            set { _billid2 = value; }
            get { return _billid2; }
        }
        public string billdetailedid
        {
            set { _billdetailedid = value; }
            get { return _billdetailedid; }
        }
        public int? useepid
        {
            set { _useepid = value; }
            get { return _useepid; }
        }
        public DateTime? bcltime
        {
            set { _bcltime = value; }
            get { return _bcltime; }
        }
        #endregion Model
    }
}
