/*
 * Client-side layer between the window and ApiClass, with one pass-through method per web call.
 * Any exception is turned into a null result, which the window treats as failure.
 */
using PelvaVia.Catering.Models.Common;

namespace RENMELIA
{
	/// <summary>
	/// 描 述：模块服务类(WebAPI接口-客户端服务类-可以适当转换模型)
	/// </summary>
	public class ServiceClass
	{
		/// <summary>
		/// One ApiClass instance is shared by both calls for this service object's lifetime.
		/// </summary>
		private ApiClass ApiCls = new ApiClass();

		/// <summary>
		/// 注销/注册
		/// </summary>
		/// <param name="registerOrgInfoModelTmp">注销/注册信息</param>
		public ApiModel registerOrgInfo(registerOrgInfoRequestsModel registerOrgInfoModelTmp)
		{
			try
			{
				return ApiCls.registerOrgInfo(registerOrgInfoModelTmp);
			}
			catch { return null; }
		}

		/// <summary>
		/// POS机注册
		/// </summary>
		/// <param name="shopSearchRequestsModelTmp">POS机注册</param>
		public shopSearchReturnModel shopSearch(shopSearchRequestsModel shopSearchRequestsModelTmp)
		{
			try
			{
				return ApiCls.shopSearch(shopSearchRequestsModelTmp);
			}
			catch { return null; }
		}
	}
}
