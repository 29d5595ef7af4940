/*
 * Handles WeChat orders for tables (query, delete, print, print confirmation, table unlock,
 * failed-checkout lookup and checkout retry) through one WeiXinApi instance. Each method forwards
 * its argument and isBlock and returns the API result, or null when an exception is thrown. Four
 * methods share setweixorderprintClass as their request type and return ApiModel. The two
 * checkout-failure methods return WeixOrderFindWrongReturnsModel and default isBlock to false.
 */
using Pelvavia.Catering.Api.WeiXin;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.SettleAccounts;
namespace PelvaVia.Catering.Service.WeiXin
{
    public class WeiXinService
    {
        /// <summary>
        /// A single API instance used by every method.
        /// </summary>
        WeiXinApi weiXinApi = new WeiXinApi();
        /// <summary>
        /// 微信订单查询
        /// </summary>
        /// <param name="torc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public GetweixorderqueryClassModel GetWeixorderQuery(TableOperationRequestsClass torc, bool isBlock = true)
        {
            try
            {
                // Takes a TableOperationRequestsClass, the same type the checkout retry uses.
                return weiXinApi.WeixorderQuery(torc, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 微信订单删除
        /// </summary>
        /// <param name="swxopc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel GetWeixorderDelete(setweixorderprintClass swxopc, bool isBlock = true)
        {
            try
            {
                // Delete, unlock, print-success and print differ only in the API method called;
                // their request objects share one type.
                return weiXinApi.WeixorderDelete(swxopc, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 餐台解锁
        /// </summary>
        /// <param name="swxopc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel GetTableUnlock(setweixorderprintClass swxopc, bool isBlock = true)
        {
            try
            {
                // Table unlock uses the order-print request type as well.
                return weiXinApi.TableUnlock(swxopc, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 微信订单打印成功
        /// </summary>
        /// <param name="swxopc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel GetWeixorderOk(setweixorderprintClass swxopc, bool isBlock = true)
        {
            try
            {
                return weiXinApi.WeixorderOk(swxopc, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 微信订单打印
        /// </summary>
        /// <param name="swxopc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel GetWeixorderPrint(setweixorderprintClass swxopc, bool isBlock = true)
        {
            try
            {
                return weiXinApi.WeixorderPrint(swxopc, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 微信订单结单失败查询
        /// </summary>
        /// <param name="wxofwr"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public WeixOrderFindWrongReturnsModel GetWeixorderFindWrong(WeixOrderFindWrongRequest wxofwr, bool isBlock = false)
        {
            try
            {
                // isBlock defaults to false for this lookup and for the retry below.
                return weiXinApi.WeixorderFindWrong(wxofwr, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 微信订单重试
        /// </summary>
        /// <param name="torc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public WeixOrderFindWrongReturnsModel GetWeixorderCheckOutRetry(TableOperationRequestsClass torc, bool isBlock = false)
        {
            try
            {
                // The retry returns the same type as the failure lookup, so both replies can be
                // read by the same handling code.
                return weiXinApi.WeixorderCheckOutRetry(torc, isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
