/*
 * Holds three int? members with field-backed get/set. Each stays null until set, and the class
 * enforces no link between them.
 */
using System;
namespace PelvaVia.Catering.Models
{
	/// <summary>
	/// ogndiscountschemeperiodtime:实体类(属性说明自动提取数据库字段的描述信息) 
	/// </summary>
	[Serializable]
	public class ogndiscountschemeperiodtime
	{
		public ogndiscountschemeperiodtime()
		{}
		#region Model
		private int? _ogndiscountschemeid;
		private int? _ptid;
		private int? _status;
		public int? ogndiscountschemeid
		{
			set{ _ogndiscountschemeid=value;}
			get{return _ogndiscountschemeid;}
		}
		public int? ptid
		{
			set{ _ptid=value;}
			get{return _ptid;}
		}
		public int? status
		{
			set{ _status=value;}
			get{return _status;}
		}
		#endregion Model

	}
}
