/*
 * Holds five ints: ognpaymentid is a plain int and the rest are int?. So pmid and order can be
 * null here, unlike the non-nullable pmid and order on payment, and copying across needs a null
 * check.
 */
using System;
namespace PelvaVia.Catering.Models
{
	/// <summary>
	/// ognpayment:实体类(属性说明自动提取数据库字段的描述信息) 
	/// </summary>
	[Serializable]
	public class ognpayment
	{
		public ognpayment()
		{}
		#region Model
		private int _ognpaymentid;
		private int? _pmid;
		private int? _ognid;
		private int? _status;
		private int? _order;
		public int ognpaymentid
		{
			set{ _ognpaymentid=value;}
			get{return _ognpaymentid;}
		}
		public int? pmid
		{
			set{ _pmid=value;}
			get{return _pmid;}
		}
		public int? ognid
		{
			set{ _ognid=value;}
			get{return _ognid;}
		}
		public int? status
		{
			set{ _status=value;}
			get{return _status;}
		}
		public int? order
		{
			set{ _order=value;}
			get{return _order;}
		}
		#endregion Model

	}
}
