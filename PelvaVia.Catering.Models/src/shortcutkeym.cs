/*
 * Serializable record of one shortcut key setting with skid, pvid, ognid, a key string, status and
 * order, each a pass-through property over its private field.
 */
namespace PelvaVia.Catering.Models
{
    using System;

    [Serializable]
    public class shortcutkeym
    {
        private int _skid;
        private int? _pvid;
        private int? _ognid;
        private string _shortcutkey;
        /// <summary>
        /// status and order are plain ints, defaulting to 0 when unset, while pvid and ognid
        /// default to null.
        /// </summary>
        private int _status;
        private int _order;

        /// <summary>
        /// skid 
        /// </summary>
        public int skid
        {
            set { _skid = value; }
            get { return _skid; }
        }
        /// <summary>
        /// pvid 
        /// </summary>
        public int? pvid
        {
            set { _pvid = value; }
            get { return _pvid; }
        }
        /// <summary>
        /// ognid 
        /// </summary>
        public int? ognid
        {
            set { _ognid = value; }
            get { return _ognid; }
        }
        /// <summary>
        /// shortcutkey 
        /// </summary>
        public string shortcutkey
        {
            set { _shortcutkey = value; }
            get { return _shortcutkey; }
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
    }
}
