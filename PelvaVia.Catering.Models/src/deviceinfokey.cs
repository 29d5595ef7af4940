/*
 * Serializable device record with a timestamp and three strings: infokey, feedback and info; it
 * declares no id field.
 */
using System;

namespace PelvaVia.Catering.Models
{
    [Serializable]
    public class deviceinfokey
    {
        /// <summary>
        /// biktime is a non-nullable DateTime, so an unset instance reads DateTime.MinValue rather
        /// than null.
        /// </summary>
        private DateTime _biktime;
        public DateTime biktime
        {
            get { return _biktime; }
            set { _biktime = value; }
        }

        private string _infokey;
        public string infokey
        {
            get { return _infokey; }
            set { _infokey = value; }
        }

        private string _feedback;
        public string feedback
        {
            get { return _feedback; }
            set { _feedback = value; }
        }

        private string _info;
        public string info
        {
            get { return _info; }
            set { _info = value; }
        }
    }
}
