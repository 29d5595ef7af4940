/*
 * Serializable log entry tying a bill id and bill number to a consumed amount, a remark, two
 * employee ids, the pay date, time and shift, and a recover timestamp. Its own key
 * billrecoverlogid is a plain int, so it reads 0 when unset, while every other non-string field is
 * nullable.
 */
using System;
namespace PelvaVia.Catering.Models
{
    [Serializable]
    public class billrecoverlog
    {
        private int _billrecoverlogid;
        public int billrecoverlogid
        {
	        get { return _billrecoverlogid;}
	        set { _billrecoverlogid = value;}
        }

        private string _billid;
        public string billid
        {
            get { return _billid; }
            set { _billid = value; }
        }

        private string _billno;
        public string billno
        {
            get { return _billno; }
            set { _billno = value; }
        }

        private double? _consume;
        public double? consume
        {
            get { return _consume; }
            set { _consume = value; }
        }

        private string _remark;
        public string remark
        {
            get { return _remark; }
            set { _remark = value; }
        }

        /// <summary>
        /// waiterepid and managerepid are separate nullable ints, and nothing here requires either
        /// one to be set.
        /// </summary>
        private int? _waiterepid;
        public int? waiterepid
        {
            get { return _waiterepid; }
            set { _waiterepid = value; }
        }

        private DateTime? _paydate;
        public DateTime? paydate
        {
            get { return _paydate; }
            set { _paydate = value; }
        }

        private DateTime? _paytime;
        public DateTime? paytime
        {
            get { return _paytime; }
            set { _paytime = value; }
        }

        private int? _payshift;
        public int? payshift
        {
            get { return _payshift; }
            set { _payshift = value; }
        }

        /// <summary>
        /// billrecovertime is independent of paydate and paytime, so a pay date and time and a
        /// separate recover time are kept side by side.
        /// </summary>
        private DateTime? _billrecovertime;
        public DateTime? billrecovertime
        {
            get { return _billrecovertime; }
            set { _billrecovertime = value; }
        }

        private int? _managerepid;
        public int? managerepid
        {
            get { return _managerepid; }
            set { _managerepid = value; }
        }
    }
}
