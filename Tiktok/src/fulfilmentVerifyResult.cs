/*
 * Models the verify response: list.res.verify_results holds a list of per-certificate outcomes,
 * each with a result flag, code, message, ids and the origin code.
 */
using System.Collections.Generic;
using PelvaVia.Catering.Api;
using PelvaVia.Catering.Models.Common;

namespace Tiktok
{
	/// <summary>
	/// 抖音外卖抢单发单-核销结果
	/// </summary>
	public class fulfilmentVerifyResult : ApiModel
	{
		public fulfilmentVerifyRlt list { get; set; }
	}

	public class fulfilmentVerifyRlt : ApiModel
	{
		public TiktokFulfilmentVerifyRes res { get; set; }
	}

	public class TiktokFulfilmentVerifyRes
    {
		public List<TiktokFulfilmentVerifyResultVerify> verify_results { get; set; }
    }

	public class TiktokFulfilmentVerifyResultVerify
	{
		public string account_id { get; set; }
		public string certificate_id { get; set; }
		public string code { get; set; }
		public string msg { get; set; }
		/// <summary>
		/// 码原文(订单+券码)
		/// </summary>
		public string origin_code { get; set; }
		/// <summary>
		/// 1 成功 2 失败
		/// </summary>
		public int result { get; set; }
		/// <summary>
		/// verify_id together with certificate_id is the input fulfilmentCancelRequests takes to
		/// undo this verification.
		/// </summary>
		public string verify_id { get; set; }
	}
}
