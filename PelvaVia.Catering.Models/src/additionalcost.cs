/*
 * A serializable record whose values sit in private fields. addcostid, status and order default to
 * 0, ognid and isnoEnable are nullable ints that default to null, and addcostname is a string.
 */
using System;

namespace PelvaVia.Catering.Models
{
  [Serializable]
  	public class additionalcost
	{		
		private int _addcostid;
		private int? _ognid;
		private int _status;
		private int _order;
		private string _addcostname;
		private int? _isnoenable;

		public additionalcost(){}

		public int addcostid
		{
			get{ return this._addcostid;}
			set{ this._addcostid = value;}
		}
		
		public int? ognid
		{
			get{ return this._ognid;}
			set{ this._ognid = value;}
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
		
		public string addcostname
		{
			get{ return this._addcostname;}
			set{ this._addcostname = value;}
		}
		
		/// <summary>
		/// The property isnoEnable reads and writes _isnoenable, so the casing differs between the
		/// two names.
		/// </summary>
		public int? isnoEnable
		{
			get{ return this._isnoenable;}
			set{ this._isnoenable = value;}
		}
	}
}
