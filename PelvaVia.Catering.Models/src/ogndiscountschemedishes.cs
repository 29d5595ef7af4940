/*
 * Holds four nullable values with no checks. discount is double? and is stored exactly as given,
 * so null and 0 are separate states and no range is enforced.
 */
using System;
namespace PelvaVia.Catering.Models
{
	/// <summary>
	/// ogndiscountschemedishes:实体类(属性说明自动提取数据库字段的描述信息) 
	/// </summary>
	[Serializable]
	public class ogndiscountschemedishes
	{
		public ogndiscountschemedishes()
		{}
		#region Model
		private int? _ogndiscountschemeid;
		private int? _rcid;
		private double? _discount;
		private int? _status;
		public int? ogndiscountschemeid
		{
			set{ _ogndiscountschemeid=value;}
			get{return _ogndiscountschemeid;}
		}
		public int? rcid
		{
			set{ _rcid=value;}
			get{return _rcid;}
		}
		public double? discount
		{
			set{ _discount=value;}
			get{return _discount;}
		}
		public int? status
		{
			set{ _status=value;}
			get{return _status;}
		}
		#endregion Model

	}
}
