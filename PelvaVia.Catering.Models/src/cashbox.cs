/*
 * Serializable cashbox record holding an int id, a functiontype string, a nullable time and a
 * nullable waiter id.
 */
using System;

namespace PelvaVia.Catering.Models
{
    [Serializable]
    public class cashbox
    {
        private int _cashboxid;

        public int cashboxid
        {
            get { return _cashboxid; }
            set { _cashboxid = value; }
        }

        /// <summary>
        /// functiontype is free text, and this type places no limit on which strings it may hold.
        /// </summary>
        private string _functiontype;

        public string functiontype
        {
            get { return _functiontype; }
            set { _functiontype = value; }
        }

        private DateTime? _time;

        public DateTime? time
        {
            get { return _time; }
            set { _time = value; }
        }

        private int? _waiterepid;

        public int? waiterepid
        {
            get { return _waiterepid; }
            set { _waiterepid = value; }
        }
    }
}
