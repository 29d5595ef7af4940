using System.Security.Cryptography;
using System.Web;
using PelvaVia.Catering.Api;
using PelvaVia.Catering.Models.Common;

namespace Tiktok
{
	/// <summary>
	/// 抖音外卖抢单发单-送达查询-请求参数
	/// </summary>
	public class fulfilmentQueryRequests
	{
		/// <summary>
		/// 抖音码
		/// </summary>
		public string encrypted_code { get; set; }
	}
}
