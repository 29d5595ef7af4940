/*
 * Holds four ints with field-backed get/set. ogncdtid is a plain int that defaults to 0, while
 * ognid, cdid and brandid are int? and stay null until set, so an unset member can be told apart
 * from 0.
 */
using System;
namespace PelvaVia.Catering.Models
{
	/// <summary>
	/// ogncostdepartment:实体类(属性说明自动提取数据库字段的描述信息) 
	/// </summary>
	[Serializable]
	public class ogncostdepartment
	{
		public ogncostdepartment()
		{}
		#region Model
		private int _ogncdtid;
		private int? _ognid;
		private int? _cdid;
		private int? _brandid;
		public int ogncdtid
		{
			set{ _ogncdtid=value;}
			get{return _ogncdtid;}
		}
		public int? ognid
		{
			set{ _ognid=value;}
			get{return _ognid;}
		}
		public int? cdid
		{
			set{ _cdid=value;}
			get{return _cdid;}
		}
		public int? brandid
		{
			set{ _brandid=value;}
			get{return _brandid;}
		}
		#endregion Model

	}
}
