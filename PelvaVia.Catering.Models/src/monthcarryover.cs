/*
 * Holds five values with field-backed get/set and no checks. mcid, status and order read 0 when
 * unset; brandid and value read null.
 */
using System;
namespace PelvaVia.Catering.Models
{
	/// <summary>
	/// monthcarryover:实体类(属性说明自动提取数据库字段的描述信息) 
	/// </summary>
	[Serializable]
	public class monthcarryover
	{
		public monthcarryover()
		{}
		#region Model
		private int _mcid;
		private int? _brandid;
		private string _value;
		private int _status;
		private int _order;
		public int mcid
		{
			set{ _mcid=value;}
			get{return _mcid;}
		}
		public int? brandid
		{
			set{ _brandid=value;}
			get{return _brandid;}
		}
		/// <summary>
		/// Inside the setter, value is the implicit setter parameter, not this property, so
		/// _value=value stores the incoming string.
		/// </summary>
		public string value
		{
			set{ _value=value;}
			get{return _value;}
		}
		public int status
		{
			set{ _status=value;}
			get{return _status;}
		}
		public int order
		{
			set{ _order=value;}
			get{return _order;}
		}
		#endregion Model

	}
}
