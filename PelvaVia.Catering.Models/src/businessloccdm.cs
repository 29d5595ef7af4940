/*
 * Serializable link row pairing a nullable blid with a nullable cdid; businessloc holds a list of
 * these.
 */
using System;

namespace PelvaVia.Catering.Models
{
    [Serializable]
    public class businessloccdm
    {
        private int? _blid;
        public int? blid
        {
            get { return _blid; }
            set { _blid = value; }
        }

        private int? _cdid;
        public int? cdid
        {
            get { return _cdid; }
            set { _cdid = value; }
        }
    }
}
