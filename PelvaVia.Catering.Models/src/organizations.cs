/*
 * Holds sixteen values with field-backed get/set and no validation. Only ognid is a plain int; the
 * other numeric members are nullable and read null until set, and the strings read null too. The
 * empty constructor sets nothing, so a new instance holds only defaults.
 */
using System;
namespace PelvaVia.Catering.Models
{
	/// <summary>
	/// organizations:实体类(属性说明自动提取数据库字段的描述信息) 
	/// </summary>
	[Serializable]
	public class organizations
	{
		public organizations()
		{}
		#region Model
		private int _ognid;
		private string _ognno;
		private string _ognname;
		private string _ognguid;
		private string _ognadd;
		private int? _brandid;
		private string _ogncontract;
		private string _ognmobile;
		private string _ogntel;
		private int? _ogntype;
		private int? _dnorganizationsid;
		private int? _dnregionid;
		private double? _operatingarea;
		private int? _state;
		private int? _order;
		private string _md5;
		public int ognid
		{
			set{ _ognid=value;}
			get{return _ognid;}
		}
		public string ognno
		{
			set{ _ognno=value;}
			get{return _ognno;}
		}
		public string ognname
		{
			set{ _ognname=value;}
			get{return _ognname;}
		}
		/// <summary>
		/// A string, not a Guid, so no format is checked when it is set.
		/// </summary>
		public string ognguid
		{
			set{ _ognguid=value;}
			get{return _ognguid;}
		}
		public string ognadd
		{
			set{ _ognadd=value;}
			get{return _ognadd;}
		}
		public int? brandid
		{
			set{ _brandid=value;}
			get{return _brandid;}
		}
		public string ogncontract
		{
			set{ _ogncontract=value;}
			get{return _ogncontract;}
		}
		public string ognmobile
		{
			set{ _ognmobile=value;}
			get{return _ognmobile;}
		}
		public string ogntel
		{
			set{ _ogntel=value;}
			get{return _ogntel;}
		}
		public int? ogntype
		{
			set{ _ogntype=value;}
			get{return _ogntype;}
		}
		public int? dnorganizationsid
		{
			set{ _dnorganizationsid=value;}
			get{return _dnorganizationsid;}
		}
		public int? dnregionid
		{
			set{ _dnregionid=value;}
			get{return _dnregionid;}
		}
		public double? operatingarea
		{
			set{ _operatingarea=value;}
			get{return _operatingarea;}
		}
		public int? state
		{
			set{ _state=value;}
			get{return _state;}
		}
		public int? order
		{
			set{ _order=value;}
			get{return _order;}
		}

		/// <summary>
		/// Stored as plain text exactly as assigned; this class computes nothing from the other
		/// members.
		/// </summary>
		public string md5
		{
			set { _md5=value;}
			get { return _md5;}
		}
		#endregion Model

	}
}
