/*
 * Serializable per-brand parameter row: an int key pmsid, a nullable brandid, two nullable int
 * values, three string values and an md5 string, each exposed through a pass-through property.
 */
using System;

namespace PelvaVia.Catering.Models
{
    [Serializable]
    public class brandparameterset
    {
        private int _pmsid;

        public int pmsid
        {
	        get { return _pmsid;}
	        set { _pmsid = value;}
        }
	
        private int? _brandid;

        public int? brandid
        {
	        get { return _brandid;}
	        set { _brandid = value;}
        }
	
        private int? _jejdvalue;

        public int? jejdvalue
        {
	        get { return _jejdvalue;}
	        set { _jejdvalue = value;}
        }
	
        private int? _tablenonoramevalue;

        public int? tablenonoramevalue
        {
	        get { return _tablenonoramevalue;}
	        set { _tablenonoramevalue = value;}
        }
	
        /// <summary>
        /// value3 to value5 are strings while the two earlier values are int?, so any numeric use
        /// of them needs parsing.
        /// </summary>
        private string _value3;

        public string value3
        {
	        get { return _value3;}
	        set { _value3 = value;}
        }
	
        private string _value4;

        public string value4
        {
	        get { return _value4;}
	        set { _value4 = value;}
        }
	
        private string _value5;

        public string value5
        {
	        get { return _value5;}
	        set { _value5 = value;}
        }
	
        /// <summary>
        /// md5 is only stored here; nothing in this type computes or checks it.
        /// </summary>
        private string _md5;

        public string md5
        {
	        get { return _md5;}
	        set { _md5 = value;}
        }
    }
}
