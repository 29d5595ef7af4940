/*
 * Holds fourteen values with field-backed get/set: pmsid and value1 are plain ints, ognid and
 * value2 to value9 are int?, and value10 to value12 are strings. Nothing here gives the numbered
 * values a meaning or checks them.
 */
using System;
namespace PelvaVia.Catering.Models
{
	/// <summary>
	/// parametersetting:实体类(属性说明自动提取数据库字段的描述信息) 
	/// </summary>
	[Serializable]
	public class parametersetting
	{
		public parametersetting()
		{}
		#region Model
		private int _pmsid;
		private int? _ognid;
		private int _value1;
		private int? _value2;
		private int? _value3;
		private int? _value4;
		private int? _value5;
		private int? _value6;
		private int? _value7;
		private int? _value8;
		private int? _value9;
		private string _value10;
		private string _value11;
		private string _value12;
		public int pmsid
		{
			set{ _pmsid=value;}
			get{return _pmsid;}
		}
		public int? ognid
		{
			set{ _ognid=value;}
			get{return _ognid;}
		}
		/// <summary>
		/// value1 is the only non-nullable numbered int, so it reads 0 when unset, while value2 to
		/// value9 read null.
		/// </summary>
		public int value1
		{
			set{ _value1=value;}
			get{return _value1;}
		}
		/// <summary>
		/// Copying any of value2 to value9 into a plain int needs ?? or GetValueOrDefault, because
		/// an explicit cast of null throws InvalidOperationException.
		/// </summary>
		public int? value2
		{
			set{ _value2=value;}
			get{return _value2;}
		}
		public int? value3
		{
			set{ _value3=value;}
			get{return _value3;}
		}
		public int? value4
		{
			set{ _value4=value;}
			get{return _value4;}
		}
		public int? value5
		{
			set{ _value5=value;}
			get{return _value5;}
		}
		public int? value6
		{
			set{ _value6=value;}
			get{return _value6;}
		}
		public int? value7
		{
			set{ _value7=value;}
			get{return _value7;}
		}
		public int? value8
		{
			set{ _value8=value;}
			get{return _value8;}
		}
		public int? value9
		{
			set{ _value9=value;}
			get{return _value9;}
		}
		public string value10
		{
			set{ _value10=value;}
			get{return _value10;}
		}
		public string value11
		{
			set{ _value11=value;}
			get{return _value11;}
		}
		public string value12
		{
			set{ _value12=value;}
			get{return _value12;}
		}
		#endregion Model

	}
}
