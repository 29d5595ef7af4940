/*
 * Serializable business location with int key blid, nullable brandid and ognid, a string number
 * and name, int status and order, and a list of businessloccdm links.
 */
using System;
using System.Collections.Generic;

namespace PelvaVia.Catering.Models
{
    [Serializable]
    public class businessloc
    {
        private int _blid;

        public int blid
        {
	        get { return _blid;}
	        set { _blid = value;}
        }
	
        private int? _brandid;

        public int? brandid
        {
            get { return _brandid; }
            set { _brandid = value; }
        }

        private int? _ognid;

        public int? ognid
        {
            get { return _ognid; }
            set { _ognid = value; }
        }
	
        private string _blno;

        public string blno
        {
	        get { return _blno;}
	        set { _blno = value;}
        }
	
        private string _blname;

        public string blname
        {
	        get { return _blname;}
	        set { _blname = value;}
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

        /// <summary>
        /// Unlike the other members this is an auto-property, so runtime serialization stores it
        /// under a compiler-generated backing field name; the list is null until assigned, so check
        /// it for null before iterating.
        /// </summary>
        public List<businessloccdm> businessloccdmList { get; set; }
    }
}
