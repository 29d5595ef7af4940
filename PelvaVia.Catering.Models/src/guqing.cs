/*
 * A serializable record with a non-nullable guqingid, nullable dishesid, guqingflag and
 * waiterepid, and a string value. The properties only store what they receive.
 */
using System;

namespace PelvaVia.Catering.Models
{
    [Serializable]
    public class guqing
    {
        public guqing()
        { }
        #region Model
        private int _guqingid;
        private int? _dishesid;
        private int? _guqingflag;
        private string _value;
        private int? _waiterepid;
        public int guqingid
        {
            set { _guqingid = value; }
            get { return _guqingid; }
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
        /// <summary>
        /// Inside this setter, value means the incoming argument, not the property itself, so the
        /// line stores the new string in _value.
        /// </summary>
        public string value
        {
            set { _value = value; }
            get { return _value; }
        }
        /// <summary>
        /// 服务员
        /// </summary>
        public int? waiterepid
        {
            set { _waiterepid = value; }
            get { return _waiterepid; }
        }
        #endregion Model

    }
}
