/*
 * Holds four double values with field-backed get/set and no logic; the empty constructor leaves
 * all four at 0.
 */
using System;
namespace PelvaVia.Catering.Models
{
	/// <summary>
	/// menuprice:实体类(属性说明自动提取数据库字段的描述信息) 
	/// </summary>
	[Serializable]
	public class menuprice
	{
		public menuprice()
		{}
		#region Model
		private double _ordercommission;
		private double _deliverycommission;
		private double _cookcommission;
		private double _takeawaycommission;
		/// <summary>
		/// These are non-nullable here, while organizationsdishesm has the same four names as
		/// double?. Copying from there needs ?? or GetValueOrDefault, because an explicit cast of
		/// null throws InvalidOperationException.
		/// </summary>
		public double ordercommission
		{
			set{ _ordercommission=value;}
			get{return _ordercommission;}
		}
		public double deliverycommission
		{
			set{ _deliverycommission=value;}
			get{return _deliverycommission;}
		}
		public double cookcommission
		{
			set{ _cookcommission=value;}
			get{return _cookcommission;}
		}
		public double takeawaycommission
		{
			set{ _takeawaycommission=value;}
			get{return _takeawaycommission;}
		}
		#endregion Model

	}
}
