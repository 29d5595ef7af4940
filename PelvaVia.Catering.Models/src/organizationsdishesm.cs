/*
 * Holds twelve values with field-backed get/set. organizationsdishes and memberprice are
 * non-nullable; every other member is nullable and starts as null.
 */
using System;
namespace PelvaVia.Catering.Models
{
	/// <summary>
	/// organizationsdishesm:实体类(属性说明自动提取数据库字段的描述信息) 
	/// </summary>
	[Serializable]
	public class organizationsdishesm
	{
		public organizationsdishesm()
		{}
		#region Model
		private int _organizationsdishes;
		private int? _ognid;
		private int? _menuid;
		private int? _dishesid;
		private int? _epid;
		private int? _dnid;
		private double? _price;
		private double _memberprice;
		private double? _ordercommission;
		private double? _deliverycommission;
		private double? _cookcommission;
		private double? _takeawaycommission;
		public int organizationsdishes
		{
			set{ _organizationsdishes=value;}
			get{return _organizationsdishes;}
		}
		public int? ognid
		{
			set{ _ognid=value;}
			get{return _ognid;}
		}
		public int? menuid
		{
			set{ _menuid=value;}
			get{return _menuid;}
		}
		public int? dishesid
		{
			set{ _dishesid=value;}
			get{return _dishesid;}
		}
		public int? epid
		{
			set{ _epid=value;}
			get{return _epid;}
		}
		public int? dnid
		{
			set{ _dnid=value;}
			get{return _dnid;}
		}
		public double? price
		{
			set{ _price=value;}
			get{return _price;}
		}
		/// <summary>
		/// Unlike price, which is double?, memberprice reads 0 when unset, so a missing member
		/// price cannot be told apart from a zero one.
		/// </summary>
		public double memberprice
		{
			set{ _memberprice=value;}
			get{return _memberprice;}
		}

		/// <summary>
		/// The four commissions are double? here, unlike the plain doubles of the same names in
		/// menuprice, so an unset one reads null, not 0.
		/// </summary>
		public double? ordercommission
		{
			set { _ordercommission = value; }
			get { return _ordercommission; }
		}
		public double? deliverycommission
		{
			set { _deliverycommission = value; }
			get { return _deliverycommission; }
		}
		public double? cookcommission
		{
			set { _cookcommission = value; }
			get { return _cookcommission; }
		}
		public double? takeawaycommission
		{
			set { _takeawaycommission = value; }
			get { return _takeawaycommission; }
		}
		#endregion Model

	}
}
