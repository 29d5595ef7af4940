/*
 * Holds four ints. ogndiscountschemeid is a plain int here, but ogndiscountschemedishes,
 * ogndiscountschemeguesttype, ogndiscountschemeperiodtime and ogndiscountschemetable carry it as
 * int?, so == between the two is false whenever the nullable side is null.
 */
using System;
namespace PelvaVia.Catering.Models
{
	/// <summary>
	/// ogndiscountscheme:实体类(属性说明自动提取数据库字段的描述信息) 
	/// </summary>
	[Serializable]
	public class ogndiscountscheme
	{
		public ogndiscountscheme()
		{}
		#region Model
		private int _ogndiscountschemeid;
		private int? _dsid;
		private int? _ognid;
		private int? _status;
		public int ogndiscountschemeid
		{
			set{ _ogndiscountschemeid=value;}
			get{return _ogndiscountschemeid;}
		}
		public int? dsid
		{
			set{ _dsid=value;}
			get{return _dsid;}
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
		#endregion Model

	}
}
