/*
 * Serializable record of one table type with rtid, brandid, number, name, status, order and
 * isnoopentable, each a pass-through property over its private field.
 */
namespace PelvaVia.Catering.Models
{
    using System;

    [Serializable]
    public class tabletype
    {
        /// <summary>
        /// rtid, status and order are plain ints defaulting to 0, while brandid and isnoopentable
        /// default to null.
        /// </summary>
        private int _rtid;
        private int? _brandid;
        private string _rtno;
        private string _rtname;
        private int _status;
        private int _order;
        /// <summary>
        /// isnoopentable is int? here but a plain int on Tables, so copying this value there needs
        /// a null check or a default.
        /// </summary>
        private int? _isnoopentable;

        /// <summary>
        /// rtid 
        /// </summary>
        public int rtid
        {
            set { _rtid = value; }
            get { return _rtid; }
        }
        /// <summary>
        /// brandid 
        /// </summary>
        public int? brandid
        {
            set { _brandid = value; }
            get { return _brandid; }
        }
        /// <summary>
        /// rtno 
        /// </summary>
        public string rtno
        {
            set { _rtno = value; }
            get { return _rtno; }
        }
        /// <summary>
        /// rtname 
        /// </summary>
        public string rtname
        {
            set { _rtname = value; }
            get { return _rtname; }
        }
        /// <summary>
        /// status 
        /// </summary>
        public int status
        {
            set { _status = value; }
            get { return _status; }
        }
        /// <summary>
        /// order 
        /// </summary>
        public int order
        {
            set { _order = value; }
            get { return _order; }
        }
        /// <summary>
        /// isnoopentable 
        /// </summary>
        public int? isnoopentable
        {
            set { _isnoopentable = value; }
            get { return _isnoopentable; }
        }
    }
}
