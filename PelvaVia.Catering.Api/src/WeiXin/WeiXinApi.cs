/*
 * Order-handling calls sent as weixorder.* methods, plus a table unlock, each a BaseApi.Get POST
 * to ApiURL with its host replaced by Public.ServerIP. Delete, unlock, auto-finish and print share
 * the setweixorderprintClass request and return only the common ApiModel code and message. The
 * query and the check-out retry take TableOperationRequestsClass. Every method returns null on
 * failure.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;

namespace Pelvavia.Catering.Api.WeiXin
{
    public class WeiXinApi : PelvaVia.Catering.Api.BaseApi
    {
        /// <summary>
        /// 替代微信筛检
        /// </summary>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public GetweixorderqueryClassModel WeixorderQuery(PelvaVia.Catering.Models.Requests.TableOperationRequestsClass torc, bool isBlock)
        {
            try
            {
                // The query reply is read into GetweixorderqueryClassModel and sent under the
                // method name "weixorder.query".
                return Get<GetweixorderqueryClassModel>(GetApiUrl(ApiURL, Public.ServerIP), "weixorder.query", torc, "post", isBlock);
            }
            catch { return null; }
        }


        /// <summary>
        /// 替代微信删除
        /// </summary>
        /// <param name="swxopc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel WeixorderDelete(PelvaVia.Catering.Models.Returns.setweixorderprintClass swxopc, bool isBlock)
        {
            try
            {
                // Deletion sends the same request object that the print, finish and unlock calls
                // use.
                return Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "weixorder.delete", swxopc, "post", isBlock);
            }
            catch { return null; }
        }


        /// <summary>
        /// 桌台解锁
        /// </summary>
        /// <param name="swxopc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel TableUnlock(PelvaVia.Catering.Models.Returns.setweixorderprintClass swxopc, bool isBlock)
        {
            try
            {
                // Table unlock reuses the setweixorderprintClass body but is sent as
                // "table.unlock" rather than as a weixorder method.
                return Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "table.unlock", swxopc, "post", isBlock);
            }
            catch { return null; }
        }



        /// <summary>
        /// 替代微信自动完结
        /// </summary>
        /// <param name="swxopc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel WeixorderOk(PelvaVia.Catering.Models.Returns.setweixorderprintClass swxopc, bool isBlock)
        {
            try
            {
                // Auto-finish returns only the common code and message, so callers check code to
                // tell success from failure.
                return Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "weixorder.ok", swxopc, "post", isBlock);
            }
            catch { return null; }
        }


        /// <summary>
        /// 替代微信打印
        /// </summary>
        /// <param name="swxopc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel WeixorderPrint(PelvaVia.Catering.Models.Returns.setweixorderprintClass swxopc, bool isBlock)
        {
            try
            {
                // Printing is sent as "weixorder.print" with the shared request type.
                return Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "weixorder.print", swxopc, "post", isBlock);
            }
            catch { return null; }
        }
        /// <summary>
        /// 替代微信支付查漏接口
        /// </summary>
        /// <param name="wxofwr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public WeixOrderFindWrongReturnsModel WeixorderFindWrong(PelvaVia.Catering.Models.SettleAccounts.WeixOrderFindWrongRequest wxofwr, bool isBlock)
        {
            try
            {
                // Find-wrong and check-out retry both return WeixOrderFindWrongReturnsModel, so
                // one handler can read either reply.
                return Get<WeixOrderFindWrongReturnsModel>(GetApiUrl(ApiURL, Public.ServerIP), "weixorder.findWrong", wxofwr, "post", isBlock);
            }
            catch { return null; }
        }

        /// <summary>
        /// 替代微信微信账单重试
        /// </summary>
        /// <param name="torc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public WeixOrderFindWrongReturnsModel WeixorderCheckOutRetry(PelvaVia.Catering.Models.Requests.TableOperationRequestsClass torc, bool isBlock)
        {
            try
            {
                // The retry takes the table request type used by WeixorderQuery, not the
                // find-wrong request type.
                return Get<WeixOrderFindWrongReturnsModel>(GetApiUrl(ApiURL, Public.ServerIP), "weixorder.checkOutRetry", torc, "post", isBlock);
            }
            catch { return null; }
        }
    }
}
