using System.Collections.Generic;
using System.Security.Cryptography;
using System.Web;
using PelvaVia.Catering.Api;
using PelvaVia.Catering.Models.Common;

namespace Tiktok
{
	/// <summary>
	/// 抖音外卖抢单发单-核销请求参数
	/// </summary>
	public class fulfilmentVerifyRequests
	{
		/// <summary>
		/// prepare返回verify_token字段
		/// </summary>
		public string verify_token { get; set; }
		/// <summary>
		/// 团购券；数量，当前只支持单个团购券
		/// </summary>
		public List<string> encrypted_codes { get; set; }
	}
}
