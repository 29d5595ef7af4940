/*
 * Serializable brand record with an int id, a string number and name, and int status and order.
 */
using System;

namespace PelvaVia.Catering.Models
{
    [Serializable]
    public class brand
    {
        private int _brandid;

        public int brandid
        {
	        get { return _brandid;}
	        set { _brandid = value;}
        }
	
        private string _brandno;

        public string brandno
        {
	        get { return _brandno;}
	        set { _brandno = value;}
        }
	
        private string _brandname;

        public string brandname
        {
	        get { return _brandname;}
	        set { _brandname = value;}
        }
	
        /// <summary>
        /// status and order are non-nullable ints, so an unset value reads as 0 and cannot be told
        /// apart from an explicit 0.
        /// </summary>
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
