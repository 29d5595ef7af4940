/*
 * Has the same fields as guqing, with guqinglogid as its key and an added nullable time. All
 * properties are plain set/get pairs with no checks, so dishesid, guqingflag, waiterepid and time
 * each read null until assigned.
 */
using System;

namespace PelvaVia.Catering.Models
{
    [Serializable]
    public class guqinglog
    {
        public guqinglog()
        { }
        #region Model
        private int _guqinglogid;
        private int? _dishesid;
        private int? _guqingflag;
        private string _value;
        private int? _waiterepid;
        /// <summary>
        /// DateTime? rather than DateTime, so a missing time reads null instead of
        /// DateTime.MinValue; callers must check HasValue before using Value.
        /// </summary>
        private DateTime? _time;
        public int guqinglogid
        {
            set { _guqinglogid = value; }
            get { return _guqinglogid; }
        }
        public int? dishesid
        {
            set { _dishesid = value; }
            get { return _dishesid; }
        }
        public int? guqingflag
        {
            set { _guqingflag = value; }
            get { return _guqingflag; }
        }
        public string value
        {
            set { _value = value; }
            get { return _value; }
        }
        public int? waiterepid
        {
            set { _waiterepid = value; }
            get { return _waiterepid; }
        }
        /// <summary>
        /// 时间
        /// </summary>
        public DateTime? time
        {
            set { _time = value; }
            get { return _time; }
        }
        #endregion Model

    }
}
