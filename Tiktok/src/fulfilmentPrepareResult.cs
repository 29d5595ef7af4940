/*
 * Models the prepare response as nested objects. The ApiModel wrapper's list holds a payload whose
 * res carries a verify token and a list of certificates. Each certificate has amounts in fen, an
 * encrypted code, an expiry and SKU details.
 */
using System.Collections.Generic;
using PelvaVia.Catering.Api;
using PelvaVia.Catering.Models.Common;

namespace Tiktok
{
	/// <summary>
	/// 抖音外卖抢单发单-送达结果
	/// </summary>
	public class fulfilmentPrepareResult : ApiModel
	{
		public fulfilmentPrepareRlt list { get; set; }
	}

	public class fulfilmentPrepareRlt : ApiModel
    {
		/// <summary>
		/// 最小消费金额,分
		/// </summary>
		public int minConsume { get { return _minConsume; } set { _minConsume = value; } }
		public fulfilmentPrepareRes res { get; set; }
		/// <summary>
		/// The backing field is initialised here, so minConsume reads 1 fen until something assigns
		/// it, and any assignment replaces that default.
		/// </summary>
		private int _minConsume = 1;
	}

    public class fulfilmentPrepareRes
    {
		/// <summary>
		/// This token is what fulfilmentVerifyRequests.verify_token is documented to take, so
		/// prepare must run before verify.
		/// </summary>
		public string verify_token { get; set; }
		public List<TiktokFulfilmentPrepareCertificate> certificates { get; set; }
    }

	public class TiktokFulfilmentPrepareCertificate
	{
		public TiktokFulfilmentPrepareAmount amount { get; set; }
		public string encrypted_code { get; set; }
		public long expire_time { get; set; }
		public TiktokFulfilmentPrepareSKU sku { get; set; }
	}

	public class TiktokFulfilmentPrepareAmount
	{
		/// <summary>
		/// 原始金额,单位分
		/// </summary>
		public int original_amount { get; set; }
		/// <summary>
		/// 支付金额,单位分
		/// </summary>
		public int pay_amount { get; set; }
		/// <summary>
		/// 券金额(平台补贴的抖音红包金额),单位分
		/// </summary>
		public int ticket_amount { get; set; }
		/// <summary>
		/// 商家补贴的抖音红包金额, 单位分
		/// </summary>
		public int merchant_ticket_amount { get; set; }
	}

	public class TiktokFulfilmentPrepareSKU
	{
		public string account_id { get; set; }
		public int groupon_type { get; set; }
		public long market_price { get; set; }
		public string sku_id { get; set; }
		public long sold_start_time { get; set; }
		public string third_sku_id { get; set; }
		public string title { get; set; }
	}
}
