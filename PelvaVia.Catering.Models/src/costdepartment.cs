/*
 * Serializable cost department with int key cdid, nullable brandid, a string number and name, and
 * nullable status and order.
 */
using System;

namespace PelvaVia.Catering.Models
{
    [Serializable]
    public class costdepartment
    {
        private int _cdid;
        public int cdid
        {
	        get { return _cdid;}
	        set { _cdid = value;}
        }
	
        private int? _brandid;
        public int? brandid
        {
	        get { return _brandid;}
	        set { _brandid = value;}
        }
	
        private string _cdno;
        public string cdno
        {
	        get { return _cdno;}
	        set { _cdno = value;}
        }
	
        private string _cdname;
        public string cdname
        {
	        get { return _cdname;}
	        set { _cdname = value;}
        }
	
        /// <summary>
        /// Here status and order are int?, unlike brand and businessloc where they are plain int,
        /// so an unset value reads null rather than 0.
        /// </summary>
        private int? _status;
        public int? status
        {
	        get { return _status;}
	        set { _status = value;}
        }
	
        private int? _order;
        public int? order
        {
	        get { return _order;}
	        set { _order = value;}
        }
    }
}
