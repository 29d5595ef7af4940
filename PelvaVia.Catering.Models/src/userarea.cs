/*
 * Serializable link record holding three nullable ints, epid, areaid and ognid, each stored
 * unchanged.
 */
namespace PelvaVia.Catering.Models
{
    using System;

    [Serializable]
    public class userarea
    {
        private int? _epid;
        private int? _areaid;
        private int? _ognid;

        /// <summary>
        /// epid 
        /// </summary>
        public int? epid
        {
            set { _epid = value; }
            get { return _epid; }
        }
        /// <summary>
        /// areaid 
        /// </summary>
        public int? areaid
        {
            set { _areaid = value; }
            get { return _areaid; }
        }
        /// <summary>
        /// ognid 
        /// </summary>
        public int? ognid
        {
            set { _ognid = value; }
            get { return _ognid; }
        }
    }
}
