/*
 * Wraps the two web calls this module makes, registering or deregistering a store and listing a
 * merchant's stores. Both post their model to the same address built from ApiURL and the server
 * IP, and differ only in the action name and the result type.
 */
namespace RENMELIA
{
	/// <summary>
	/// 描 述：模块实现类(WebAPI接口--继承BaseApi)
	/// </summary>
	public class ApiClass : PelvaVia.Catering.Api.BaseApi
	{
		/// <summary>
		/// 注销/注册
		/// </summary>
		/// <param name="registerOrgInfoModelTmp">注销/注册请求结果模型</param>
		/// <param name="isBlock">阻塞请求（默认true）</param>
		public PelvaVia.Catering.Models.Common.ApiModel registerOrgInfo(registerOrgInfoRequestsModel registerOrgInfoModelTmp, bool isBlock = true)
		{
			try
			{
				string apiUrl = GetApiUrl(ApiURL, PelvaVia.Catering.Commons.Public.ServerIP); //接口地址
				// Any exception from building the address or from the call is caught, so callers
				// get null instead of an error.
				PelvaVia.Catering.Models.Common.ApiModel apimodel = Get<PelvaVia.Catering.Models.Common.ApiModel>(apiUrl, "registerOrgInfo", registerOrgInfoModelTmp, "post", isBlock, "utf-8", false, false);
				return apimodel;
			}
			catch { return null; }
		}

		/// <summary>
		/// POS机注册
		/// </summary>
		/// <param name="shopSearchRequestsTmp">POS机注册请求参数模型</param>
		/// <param name="isBlock">阻塞请求（默认true）</param>
		public shopSearchReturnModel shopSearch(shopSearchRequestsModel shopSearchRequestsTmp, bool isBlock = true)
		{
			try
			{
				string apiUrl = GetApiUrl(ApiURL, PelvaVia.Catering.Commons.Public.ServerIP); //接口地址
				shopSearchReturnModel apimodel = Get<shopSearchReturnModel>(apiUrl, "shopSearch", shopSearchRequestsTmp, "post", isBlock, "utf-8", false, false);
				return apimodel;
			}
			catch { return null; }
		}
	}
}
