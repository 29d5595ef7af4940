/*
 * Holds the cancel response: an ApiModel whose list property carries an empty ApiModel payload.
 */
using PelvaVia.Catering.Api;
using PelvaVia.Catering.Models.Common;

namespace Tiktok
{
	/// <summary>
	/// 抖音外卖抢单发单-核销撤销结果
	/// </summary>
	public class fulfilmentCancelResult : ApiModel
	{
		public fulfilmentCancelRlt list { get; set; }
	}

	public class fulfilmentCancelRlt : ApiModel
	{
	}
}
