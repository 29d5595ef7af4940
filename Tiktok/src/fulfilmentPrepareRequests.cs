using System.Security.Cryptography;
using System.Web;
using PelvaVia.Catering.Api;
using PelvaVia.Catering.Models.Common;

namespace Tiktok
{
	/// <summary>
	/// 抖音外卖抢单发单-送达请求参数
	/// </summary>
	public class fulfilmentPrepareRequests
	{
		/// <summary>
		/// 外部订单ID
		/// </summary>
		public string out_bill_no { get; set; }
		/// <summary>
		/// 外卖平台小程序path
		/// </summary>
		public string qrcode_url { get; set; }
		/// <summary>
		/// 验证码
		/// </summary>
		public string code { get; set; }
	}
}
