/*
 * A record of eight values behind plain get/set properties. bglid is an int key that starts at 0.
 * The rest, a string type with an int? type id, the string keys billid and billdetailedid, two
 * int? ids and a timestamp, start null.
 */
using System;

namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// billgrantlog:实体类
    /// </summary>
    [Serializable]
    public class billgrantlog
    {
        public billgrantlog()
        { }
        #region Model
        private int _bglid;
        /// <summary>
        /// bgltype and bgltypeid are stored side by side; nothing derives one from the other, so
        /// callers set both.
        /// </summary>
        private string _bgltype;
        private int? _bgltypeid;
        private string _billid;
        private string _billdetailedid;
        /// <summary>
        /// managerepid and useepid are separate int? values, and either may be null on its own.
        /// </summary>
        private int? _managerepid;
        private int? _useepid;
        private DateTime? _bgltime;
        public int bglid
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
