/*
 * Holds eleven values with field-backed get/set. packaged is a plain int; every other member is a
 * nullable int or double that reads null until set.
 */
using System;
namespace PelvaVia.Catering.Models
{
	/// <summary>
	/// packagedetailed:实体类(属性说明自动提取数据库字段的描述信息) 
	/// </summary>
	[Serializable]
	public class packagedetailed
	{
        public packagedetailed()
		{}
		#region Model
		private int _packaged;
		private int? _pdid;
		private int? _dishesid;
		private int? _dnid;
		private double? _count;
		private double? _czcount;
		private double? _rpjiajiaamount;
        private int? _pdtype;
        private int? _rpdid;
        private int? _dpid;
        private double? _maxcount;
		public int packaged
		{
			set{ _packaged=value;}
			get{return _packaged;}
		}
		public int? pdid
		{
			set{ _pdid=value;}
			get{return _pdid;}
		}
		public int? dishesid
		{
			set{ _dishesid=value;}
			get{return _dishesid;}
		}
		public int? dnid
		{
			set{ _dnid=value;}
			get{return _dnid;}
		}
		/// <summary>
		/// count is a double?, so fractional amounts are accepted. The class sets no relation
		/// between count and maxcount and stores each as given.
		/// </summary>
		public double? count
		{
			set{ _count=value;}
			get{return _count;}
		}
		public double? czcount
		{
			set{ _czcount=value;}
			get{return _czcount;}
		}
		public double? rpjiajiaamount
		{
			set{ _rpjiajiaamount=value;}
			get{return _rpjiajiaamount;}
		}
        public int? pdtype
		{
			set{ _pdtype=value;}
			get{return _pdtype;}
		}
        public int? rpdid
		{
			set{ _rpdid=value;}
			get{return _rpdid;}
		}
        public int? dpid
        {
            set { _dpid = value; }
            get { return _dpid; }
        }
        public double? maxcount
        {
            set { _maxcount = value; }
            get { return _maxcount; }
        }
        #endregion Model

    }
}
