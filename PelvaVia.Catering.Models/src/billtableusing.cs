/*
 * Serializable record of a table number and group with a nullable use flag, employee id and
 * computer name, all behind pass-through properties.
 */
using System;

namespace PelvaVia.Catering.Models
{
    [Serializable]
    public class billtableusing
    {
        private string _tableno;

        public string tableno
        {
            get { return _tableno; }
            set { _tableno = value; }
        }

        /// <summary>
        /// group is a contextual keyword in C# query syntax but an ordinary identifier here, so it
        /// needs no @ prefix.
        /// </summary>
        private string _group;

        public string group
        {
            get { return _group; }
            set { _group = value; }
        }

        private int? _useflag;

        public int? useflag
        {
            get { return _useflag; }
            set { _useflag = value; }
        }

        private int? _useepid;

        public int? useepid
        {
            get { return _useepid; }
            set { _useepid = value; }
        }

        private string _computername;

        public string computername
        {
            get { return _computername; }
            set { _computername = value; }
        }
    }
}
