/*
 * Serializable user record with epid, epno, epname, userpwd, snkey, epenname and userstate. Each
 * setter stores its value unchanged and each getter returns it, with no checking or
 * transformation.
 */
using System;

namespace PelvaVia.Catering.Models
{
    [Serializable]
    public class userinfo
    {
        /// <summary>
        /// epid is a plain int defaulting to 0, while userstate is int? and defaults to null.
        /// </summary>
        private int _epid;
        private string _epno;
        private string _epname;
        /// <summary>
        /// userpwd and snkey are ordinary strings held exactly as assigned.
        /// </summary>
        private string _userpwd;
        private string _snkey;
        private string _epenname;
        private int? _userstate;

        /// <summary>
        /// epid 
        /// </summary>
        public int epid
        {
            set { _epid = value; }
            get { return _epid; }
        }
        /// <summary>
        /// epno 
        /// </summary>
        public string epno
        {
            set { _epno = value; }
            get { return _epno; }
        }
        /// <summary>
        /// epname 
        /// </summary>
        public string epname
        {
            set { _epname = value; }
            get { return _epname; }
        }
        /// <summary>
        /// userpwd 
        /// </summary>
        public string userpwd
        {
            set { _userpwd = value; }
            get { return _userpwd; }
        }
        /// <summary>
        /// snkey 
        /// </summary>
        public string snkey
        {
            set { _snkey = value; }
            get { return _snkey; }
        }
        /// <summary>
        /// epenname 
        /// </summary>
        public string epenname
        {
            set { _epenname = value; }
            get { return _epenname; }
        }
        /// <summary>
        /// userstate 
        /// </summary>
        public int? userstate
        {
            set { _userstate = value; }
            get { return _userstate; }
        }
    }
}
