using System.Security.Cryptography;
using System.Web;
using PelvaVia.Catering.Api;
using PelvaVia.Catering.Models.Common;

namespace Tiktok
{
	/// <summary>
	/// 抖音外卖抢单发单-核销撤销请求参数
	/// </summary>
	public class fulfilmentCancelRequests
	{
		/// <summary>
		/// 核销单号
		/// </summary>
		public string verify_id { get; set; }
		/// <summary>
		/// 券id
		/// </summary>
		public string certificate_id { get; set; }
	}
}
