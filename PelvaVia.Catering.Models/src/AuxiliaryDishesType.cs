/*
 * A serializable record whose values sit in private backing fields. rpdid is a plain int that
 * starts at 0, while dishesid, rpdtype and count are nullable and start as null.
 */
using System;

namespace PelvaVia.Catering.Models
{
   [Serializable]
  	public class auxiliarydishestype
	{		
		private int _rpdid;
		private int? _dishesid;
		private int? _rpdtype;
		private double? _count;

		public auxiliarydishestype(){}

		public int rpdid
		{
			get{ return this._rpdid;}
			set{ this._rpdid = value;}
		}
		
		public int? dishesid
		{
			get{ return this._dishesid;}
			set{ this._dishesid = value;}
		}
		
		public int? rpdtype
		{
			get{ return this._rpdtype;}
			set{ this._rpdtype = value;}
		}
		
		/// <summary>
		/// count is a double, so fractional quantities such as 0.5 can be stored.
		/// </summary>
		public double? count
		{
			get{ return this._count;}
			set{ this._count = value;}
		}
	}
}
