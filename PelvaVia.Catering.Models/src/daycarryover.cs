/*
 * Serializable record with int key dcid, nullable ognid, a string value, and int status and order.
 */
using System;

namespace PelvaVia.Catering.Models
{
    [Serializable]
    public class daycarryover
    {
        private int _dcid;
        public int dcid
        {
	        get { return _dcid;}
	        set { _dcid = value;}
        }

        private int? _ognid;
        public int? ognid
        {
            get { return _ognid; }
            set { _ognid = value; }
        }
	
        private string _value;
        public string value
        {
	        get { return _value;}
	        // Inside the setter, value is the implicit setter argument, not this property, so
	        // _value = value stores whatever the caller assigned.
	        set { _value = value;}
        }
	
        private int _status;
        public int status
        {
	        get { return _status;}
	        set { _status = value;}
        }
	
        private int _order;
        public int order
        {
	        get { return _order;}
	        set { _order = value;}
        }
    }
}
