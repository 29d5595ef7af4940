using PelvaVia.Catering.Models.Common;

namespace RENMELIA
{
	/// <summary>
	/// 注销/注册请求模型
	/// </summary>
	public class registerOrgInfoRequestsModel
	{
		/// <summary>
		/// 商户id
		/// </summary>
		public string merchantId { get; set; }
		/// <summary>
		/// 品牌id
		/// </summary>
		public string brandId { get; set; }
		/// <summary>
		/// 门店id
		/// </summary>
		public string ognId { get; set; }
		/// <summary>
		/// 商户code
		/// </summary>
		public string merchantCode { get; set; }
		/// <summary>
		/// POS类型
		/// </summary>
		public int pos_type { get; set; }
		/// <summary>
		/// 门店域名
		/// </summary>
		public string accessDomain { get; set; }
	}

	/// <summary>
	/// POS机注册请求模型
	/// </summary>
	public class shopSearchRequestsModel
	{
		/// <summary>
		/// 商户code
		/// </summary>
		public string merchant_code { get; set; }
	}

	#region POS机注册返回模型
	/// <summary>
	/// POS机注册返回模型
	/// </summary>
	public class shopSearchReturnModel : ApiModel
	{
		/// <summary>
		/// POS机注册
		/// </summary>
		public shopSearchReturn list { get; set; }
	}

	/// <summary>
	/// POS机注册
	/// </summary>
	public class shopSearchReturn
	{
		/// <summary>
		/// The outer code on the response model and this success flag are separate checks; callers
		/// require code "0" and success true before reading data.
		/// </summary>
		public bool success { get; set; }
		public string message { get; set; }
		/// <summary>
		/// POS机注册信息
		/// </summary>
		public System.Collections.Generic.List<shopSearchdataReturn> data { get; set; }
	}

	/// <summary>
	/// POS机注册信息
	/// </summary>
	public class shopSearchdataReturn
	{
		/// <summary>
		/// id编号
		/// </summary>
		public string id { get; set; }
		/// <summary>
		/// 商户id
		/// </summary>
		public string merchant_id { get; set; }
		/// <summary>
		/// 商户code
		/// </summary>
		public string merchant_code { get; set; }
		/// <summary>
		/// 品牌id
		/// </summary>
		public string brand_id { get; set; }
		/// <summary>
		/// 门店全称
		/// </summary>
		public string shop_full_name { get; set; }
		/// <summary>
		/// 门店简称
		/// </summary>
		public string shop_short_name { get; set; }
		/// <summary>
		/// 门店英文名称
		/// </summary>
		public string shop_namespell { get; set; }
		/// <summary>
		/// 门店域名
		/// </summary>
		public string access_domain { get; set; }
		/// <summary>
		/// POS类型
		/// </summary>
		public int pos_type { get; set; }
	}
	#endregion
}
