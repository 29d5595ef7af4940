/*
 * Holds seventeen values with field-backed get/set and no checks. packageid, isnodownload,
 * isnodiscount, status and order are plain ints that read 0 when unset. The other ints are
 * nullable and read null, and picture holds raw bytes.
 */
using System;
namespace PelvaVia.Catering.Models
{
	/// <summary>
	/// package:实体类(属性说明自动提取数据库字段的描述信息) 
	/// </summary>
	[Serializable]
	public class package
	{
		public package()
		{}
		#region Model
		private int _packageid;
		private string _packageno;
		private string _packagename;
		private string _packagenamee;
		private string _mnemonic;
		private int? _brandid;
		private int? _rcid;
		private int? _mcid;
		private int? _pcid;
		private int _isnodownload;
		private int _isnodiscount;
		private byte[] _picture;
		private string _explain;
		private int? _isnoproportionservice;
		private int? _isnominimum;
		private int _status;
		private int _order;
		public int packageid
		{
			set{ _packageid=value;}
			get{return _packageid;}
		}
		public string packageno
		{
			set{ _packageno=value;}
			get{return _packageno;}
		}
		public string packagename
		{
			set{ _packagename=value;}
			get{return _packagename;}
		}
		public string packagenamee
		{
			set{ _packagenamee=value;}
			get{return _packagenamee;}
		}
		public string mnemonic
		{
			set{ _mnemonic=value;}
			get{return _mnemonic;}
		}
		public int? brandid
		{
			set{ _brandid=value;}
			get{return _brandid;}
		}
		public int? rcid
		{
			set{ _rcid=value;}
			get{return _rcid;}
		}
		public int? mcid
		{
			set{ _mcid=value;}
			get{return _mcid;}
		}
		public int? pcid
		{
			set{ _pcid=value;}
			get{return _pcid;}
		}
		public int isnodownload
		{
			set{ _isnodownload=value;}
			get{return _isnodownload;}
		}
		/// <summary>
		/// The property isnoDiscount wraps the field _isnodiscount; the spellings differ only in
		/// case, and code that binds by name must use the property's.
		/// </summary>
		public int isnoDiscount
		{
			set{ _isnodiscount=value;}
			get{return _isnodiscount;}
		}
		/// <summary>
		/// Stores and returns the array reference itself, not a copy, so bytes changed through the
		/// getter's result also change this package's picture.
		/// </summary>
		public byte[] picture
		{
			set{ _picture=value;}
			get{return _picture;}
		}
		public string explain
		{
			set{ _explain=value;}
			get{return _explain;}
		}
		/// <summary>
		/// isnoproportionservice and isnominimum are int?, while isnodownload and isnoDiscount are
		/// int, so the first two can be null and the last two cannot.
		/// </summary>
		public int? isnoproportionservice
		{
			set{ _isnoproportionservice=value;}
			get{return _isnoproportionservice;}
		}
		public int? isnominimum
		{
			set{ _isnominimum=value;}
			get{return _isnominimum;}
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
