/*
 * Serializable shift record: a string id, a nullable employee id, a pay date, a shift number, an
 * active value and in and out times, all exposed through pass-through properties.
 */
using System;

namespace PelvaVia.Catering.Models
{
    [Serializable]
    public class billshift
    {
        private string _billshiftid;

        public string billshiftid
        {
            get { return _billshiftid; }
            set { _billshiftid = value; }
        }

        private int? _useepid;

        public int? useepid
        {
            get { return _useepid; }
            set { _useepid = value; }
        }

        private DateTime? _paydate;

        public DateTime? paydate
        {
            get { return _paydate; }
            set { _paydate = value; }
        }

        private int? _shift;

        public int? shift
        {
            get { return _shift; }
            set { _shift = value; }
        }

        /// <summary>
        /// active is an int?, not a bool, so null, 0 and other integers are all possible, and
        /// callers choose which ones count as active.
        /// </summary>
        private int? _active;

        public int? active
        {
            get { return _active; }
            set { _active = value; }
        }

        private DateTime? _intime;

        public DateTime? intime
        {
            get { return _intime; }
            set { _intime = value; }
        }

        /// <summary>
        /// outtime stays null until assigned, so a shift can be stored before it has an end time.
        /// </summary>
        private DateTime? _outtime;

        public DateTime? outtime
        {
            get { return _outtime; }
            set { _outtime = value; }
        }
    }
}
