/*
 * A serializable deposit entry. billorderid is a non-nullable int that starts at 0, while pmid,
 * amount, documentno and isnoflag can be left unset.
 */
using System;
 
namespace PelvaVia.Catering.Models
{
    [Serializable]
  	public class billbanquetdeposit
	{
		private int _billorderid;
		private int? _pmid;
		private double? _amount;
		private string _documentno;
		private int? _isnoflag;

		public billbanquetdeposit(){}

		public int billorderid
		{
			get{ return this._billorderid;}
			set{ this._billorderid = value;}
		}
		
		public int? pmid
		{
			get{ return this._pmid;}
			set{ this._pmid = value;}
		}
		
		/// <summary>
		/// amount is a double, so fractional money values carry binary rounding.
		/// </summary>
		public double? amount
		{
			get{ return this._amount;}
			set{ this._amount = value;}
		}
		
		public string documentno
		{
			get{ return this._documentno;}
			set{ this._documentno = value;}
		}
		
		public int? isnoflag
		{
			get{ return this._isnoflag;}
			set{ this._isnoflag = value;}
		}
	}
}
