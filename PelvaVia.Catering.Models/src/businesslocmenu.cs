/*
 * Serializable link row pairing a nullable blid with a nullable menuid, both behind pass-through
 * properties.
 */
using System;
namespace PelvaVia.Catering.Models
{
    [Serializable]
    public class businesslocmenu
    {
        private int? _blid;
        public int? blid
        {
            get { return _blid; }
            set { _blid = value; }
        }

        private int? _menuid;
        public int? menuid
        {
            get { return _menuid; }
            set { _menuid = value; }
        }
    }
}
