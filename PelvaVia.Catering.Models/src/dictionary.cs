/*
 * Serializable dictionary entry with int key dnid, nullable brandid and fatherid, a string number
 * and name, and int status, dntype, order and remarkid.
 */
using System;

namespace PelvaVia.Catering.Models
{
    [Serializable]
    public class dictionary
    {
        private int _dnid;
        public int dnid
        {
	        get { return _dnid;}
	        set { _dnid = value;}
        }
	
        private int? _brandid;
        public int? brandid
        {
	        get { return _brandid;}
	        set { _brandid = value;}
        }
	
        private string _dnno;
        public string dnno
        {
	        get { return _dnno;}
	        set { _dnno = value;}
        }
	
        private string _dnname;
        public string dnname
        {
	        get { return _dnname;}
	        set { _dnname = value;}
        }
	
        /// <summary>
        /// fatherid is int?, so an entry can exist with no value there, while dntype and the fields
        /// after it are plain ints that default to 0.
        /// </summary>
        private int? _fatherid;
        public int? fatherid
        {
	        get { return _fatherid;}
	        set { _fatherid = value;}
        }
	
        private int _status;
        public int status
        {
	        get { return _status;}
	        set { _status = value;}
        }
	
        private int _dntype;
        public int dntype
        {
	        get { return _dntype;}
	        set { _dntype = value;}
        }
	
        private int _order;
        public int order
        {
	        get { return _order;}
	        set { _order = value;}
        }

        /// <summary>
        /// remarkid has the same name and int type as dictionaryTypeClass.remarkid.
        /// </summary>
        private int _remarkid;

        public int remarkid
        {
            get { return _remarkid; }
            set { _remarkid = value; }
        }
    }
}
