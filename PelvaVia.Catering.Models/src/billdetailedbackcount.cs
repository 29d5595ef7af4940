/*
 * A serializable record that links a detail id to a back count. bdbcid is the only non-nullable
 * value and starts at 0. billdetailedid and backbilldetailedid are strings, and dishesid,
 * backcount and isnopackageflag are nullable.
 */
using System;

namespace PelvaVia.Catering.Models
{
	[Serializable]
  	public class billdetailedbackcount
	{		
		private int _bdbcid;
		private string _billdetailedid;
		private int? _dishesid;
		private double? _backcount;
		private string _backbilldetailedid;
		private int? _isnopackageflag;

		public billdetailedbackcount(){}

		public int bdbcid
		{
			get{ return this._bdbcid;}
			set{ this._bdbcid = value;}
		}
		
		public string billdetailedid
		{
			get{ return this._billdetailedid;}
			set{ this._billdetailedid = value;}
		}
		
		public int? dishesid
		{
			get{ return this._dishesid;}
			set{ this._dishesid = value;}
		}
		
		/// <summary>
		/// backcount is a double?, so a partial count such as 0.5 can be stored, and null stays
		/// distinct from 0.
		/// </summary>
		public double? backcount
		{
			get{ return this._backcount;}
			set{ this._backcount = value;}
		}
		
		public string backbilldetailedid
		{
			get{ return this._backbilldetailedid;}
			set{ this._backbilldetailedid = value;}
		}
		
		public int? isnopackageflag
		{
			get{ return this._isnopackageflag;}
			set{ this._isnopackageflag = value;}
		}
	}
}
