/*
 * Serializable log record holding a dishes id, a flag, a text value, a staff id and a time, each
 * stored unchanged behind a get/set property.
 */
namespace PelvaVia.Catering.Models
{
    using System;

    [Serializable]
    public class shguqinglog
    {
        private string _shguqingno;
        /// <summary>
        /// ognid is a string in this class, while other records here declare it as int?, so values
        /// passed between them need conversion.
        /// </summary>
        private string _ognid;
        private int _guqinglogid;
        private int? _dishesid;
        private int? _guqingflag;
        private string _value;
        private int? _waiterepid;
        private DateTime? _time;

        /// <summary>
        /// shguqingno 
        /// </summary>
        public string shguqingno
        {
            set { _shguqingno = value; }
            get { return _shguqingno; }
        }
        /// <summary>
        /// ognid 
        /// </summary>
        public string ognid
        {
            set { _ognid = value; }
            get { return _ognid; }
        }
        /// <summary>
        /// guqinglogid 
        /// </summary>
        public int guqinglogid
        {
            set { _guqinglogid = value; }
            get { return _guqinglogid; }
        }
        /// <summary>
        /// dishesid 
        /// </summary>
        public int? dishesid
        {
            set { _dishesid = value; }
            get { return _dishesid; }
        }
        /// <summary>
        /// guqingflag 
        /// </summary>
        public int? guqingflag
        {
            set { _guqingflag = value; }
            get { return _guqingflag; }
        }
        /// <summary>
        /// value 
        /// </summary>
        public string value
        {
            // Inside this setter, value is the implicit setter parameter, not the property of the
            // same name, so the assignment stores the incoming string rather than reading the
            // property back.
            set { _value = value; }
            get { return _value; }
        }
        /// <summary>
        /// waiterepid 
        /// </summary>
        public int? waiterepid
        {
            set { _waiterepid = value; }
            get { return _waiterepid; }
        }
        /// <summary>
        /// time 
        /// </summary>
        public DateTime? time
        {
            set { _time = value; }
            get { return _time; }
        }
    }
}
