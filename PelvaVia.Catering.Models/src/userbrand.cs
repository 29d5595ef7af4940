/*
 * Serializable link record pairing a nullable epid with a nullable brandid, each stored unchanged
 * behind a property.
 */
namespace PelvaVia.Catering.Models
{
    using System;

    [Serializable]
    public class userbrand
    {
        private int? _epid;
        private int? _brandid;

        /// <summary>
        /// epid 
        /// </summary>
        public int? epid
        {
            set { _epid = value; }
            get { return _epid; }
        }
        /// <summary>
        /// brandid 
        /// </summary>
        public int? brandid
        {
            set { _brandid = value; }
            get { return _brandid; }
        }
    }
}
