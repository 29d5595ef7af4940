/*
 * Serializable link record pairing a nullable epid with a nullable pgid, each stored unchanged
 * behind a property.
 */
namespace PelvaVia.Catering.Models
{
    using System;

    [Serializable]
    public class usergroup
    {
        private int? _epid;
        private int? _pgid;

        /// <summary>
        /// epid 
        /// </summary>
        public int? epid
        {
            set { _epid = value; }
            get { return _epid; }
        }
        /// <summary>
        /// pgid 
        /// </summary>
        public int? pgid
        {
            set { _pgid = value; }
            get { return _pgid; }
        }
    }
}
