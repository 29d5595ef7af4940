/*
 * Holds an int? ogndiscountschemeid and status plus guestno, a string. Nothing here validates
 * guestno or the id, and all three read null until set.
 */
using System;
namespace PelvaVia.Catering.Models
{
	/// <summary>
	/// ogndiscountschemeguesttype:实体类(属性说明自动提取数据库字段的描述信息) 
	/// </summary>
	[Serializable]
	public class ogndiscountschemeguesttype
	{
		public ogndiscountschemeguesttype()
		{}
		#region Model
		private int? _ogndiscountschemeid;
		private string _guestno;
		private int? _status;
		public int? ogndiscountschemeid
		{
			set{ _ogndiscountschemeid=value;}
			get{return _ogndiscountschemeid;}
		}
		public string guestno
		{
			set{ _guestno=value;}
			get{return _guestno;}
		}
		public int? status
		{
			set{ _status=value;}
			get{return _status;}
		}
		#endregion Model

	}
}
