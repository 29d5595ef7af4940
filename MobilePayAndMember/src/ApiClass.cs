/*
 * Asks the server, through the inherited Get helper, for the open id that matches an authorization
 * code, with one method per endpoint. Both methods post the same request object and pass isBlock
 * through unchanged.
 */
using PelvaVia.Catering.Api;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Returns;

namespace MobilePayAndMember
{
    public class ApiClass : BaseApi
    {
        /// <summary>
        /// 收钱吧被顾客扫后 获取授权码对应的OPENID或SUB_OPENID
        /// </summary>
        /// <param name="atr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public PayCenterClassModel GetPayCenterAuthcodetoopenid(RequestClass atr, bool isBlock)
        {
            try
            {
                string APIUrl = GetApiUrl(ApiURL, Public.ServerIP);
                return Get<PayCenterClassModel>(APIUrl, "payCenterAuthcodetoopenid", atr, "post", isBlock);
            }
            catch
            {
                // Any failure while building the URL or calling the server is swallowed and
                // returned as null, so callers must check the result for null.
                return null;
            }
        }

        /// <summary>
        /// 微信被顾客扫后 获取授权码对应的OPENID或SUB_OPENID
        /// </summary>
        /// <param name="atr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public WXClassModel GetWXAuthcodetoopenid(RequestClass atr, bool isBlock)
        {
            try
            {
                string APIUrl = GetApiUrl(ApiURL, Public.ServerIP);
                return Get<WXClassModel>(APIUrl, "wx.authcodetoopenid", atr, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

    }

}
