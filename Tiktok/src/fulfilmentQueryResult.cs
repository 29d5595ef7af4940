/*
 * Models the query response, where list.res.certificate holds a single certificate. It reuses
 * every field of the prepare certificate and adds a status and verify details, such as the verify
 * and certificate ids and whether the verification can be cancelled.
 */
using System;
using PelvaVia.Catering.Api;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models;

namespace Tiktok
{
	/// <summary>
	/// 抖音外卖抢单发单-送达查询-结果
	/// </summary>
	public class fulfilmentQueryResult : ApiModel
	{
		/// <summary>
		/// 团购券信息
		/// </summary>
		public fulfilmentQueryRlt list { get; set; }
	}

	/// <summary>
	/// 团购券信息
	/// </summary>
	public class fulfilmentQueryRlt : ApiModel
	{
		public fulfilmentQueryRes res { get; set; }
	}

	public class fulfilmentQueryRes
	{
		public TiktokFulfilmentPrepareCertificateRes certificate { get; set; }
	}

	/// <summary>
	/// Because this class inherits from TiktokFulfilmentPrepareCertificate, any field added there
	/// also shows up in query results.
	/// </summary>
	public class TiktokFulfilmentPrepareCertificateRes : TiktokFulfilmentPrepareCertificate
	{
		public int status { get; set; }
		public TiktokFulfilmentQueryVerify verify { get; set; }
	}

	public class TiktokFulfilmentQueryVerify
	{
		/// <summary>
		/// Boolean.	是否可以取消 true:可以 false:不可以	客户端完成在线选座场景需要屏蔽退款并引导用户重新在线选座
		/// </summary>
		public bool can_cancel { get; set; }
		public string certificate_id { get; set; }
		public string verifier_unique_id { get; set; }
		public string verify_id { get; set; }
		public long verify_time { get; set; }
		public long verify_type { get; set; }
	}
}
