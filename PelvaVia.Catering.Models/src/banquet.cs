/*
 * A serializable record. banquetid, status and order are non-nullable ints that start at 0, blid
 * is a nullable int that starts as null, and banquetno and banquetname are strings. Each property
 * passes straight through to its private field.
 */
using System;

namespace PelvaVia.Catering.Models
{
   [Serializable]
  	public class banquet
	{		
		private int _banquetid;
		private int? _blid;
		private string _banquetno;
		private string _banquetname;
		private int _status;
		private int _order;

		public banquet(){}

		public int banquetid
		{
			get{ return this._banquetid;}
			set{ this._banquetid = value;}
		}
		
		public int? blid
		{
			get{ return this._blid;}
			set{ this._blid = value;}
		}
		
		public string banquetno
		{
			get{ return this._banquetno;}
			set{ this._banquetno = value;}
		}
		
		public string banquetname
		{
			get{ return this._banquetname;}
			set{ this._banquetname = value;}
		}
		
		public int status
		{
			get{ return this._status;}
			set{ this._status = value;}
		}
		
		public int order
		{
			get{ return this._order;}
			set{ this._order = value;}
		}
	}
}
