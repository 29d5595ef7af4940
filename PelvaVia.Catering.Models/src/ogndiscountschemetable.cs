/*
 * Same three-member shape as ogndiscountschemeperiodtime, with tableid in place of ptid; all three
 * are int? and null until set.
 */
using System;
namespace PelvaVia.Catering.Models
{
	/// <summary>
	/// ogndiscountschemetable:实体类(属性说明自动提取数据库字段的描述信息) 
	/// </summary>
	[Serializable]
	public class ogndiscountschemetable
	{
		public ogndiscountschemetable()
		{}
		#region Model
		private int? _ogndiscountschemeid;
		private int? _tableid;
		private int? _status;
		public int? ogndiscountschemeid
		{
			set{ _ogndiscountschemeid=value;}
			get{return _ogndiscountschemeid;}
		}
		public int? tableid
		{
			set{ _tableid=value;}
			get{return _tableid;}
		}
		public int? status
		{
			set{ _status=value;}
			get{return _status;}
		}
		#endregion Model

	}
}
