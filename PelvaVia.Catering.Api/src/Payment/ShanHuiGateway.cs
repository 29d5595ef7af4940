/*
 * Talks to the server's sh.* methods for an order: querying it, confirming it after settlement,
 * requesting a refund, and pulling its trade detail. Each method packs its arguments into an
 * anonymous object and builds the address from ApiURL and Commons.Public.ServerIP. It then posts
 * through the inherited Get with isBlock and returns the reply inside ShanHuiModel<T>. No state is
 * kept between calls, and any exception turns into a null return.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Payment.ShanHui;
using System.Windows;
using PelvaVia.Catering.Api;
using Commons = PelvaVia.Catering.Commons;

namespace Pelvavia.Catering.Api.Payment
{
    /// <summary>
    /// 闪惠美团点评
    /// </summary>
    public class ShanHuiGateway : BaseApi
    {
        /// <summary>
        /// 查询订单
        /// </summary>
        /// <param name="orderId">订单号</param>
        /// <returns></returns>
        public ShanHuiModel<OrderQueryModel> GetOrder(string orderId, bool isBlock)
        {
            try
            {
                object requestData = new
                {
                    orderId = orderId
                };
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                return Get<ShanHuiModel<OrderQueryModel>>(url, "sh.orderQueryById", requestData, "post",isBlock);
            }
            catch
            {
                // Null is returned for any exception, so callers must check for it before reading
                // the order.
                return null;
            }
        }

        /// <summary>
        /// 通知点评订单已放行【结算是已完成、是否已计费】
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="eOrderId"></param>
        /// <param name="billNo"></param>
        /// <param name="dealPrice"></param>
        /// <returns></returns>
        public ShanHuiModel<OrderConfirmModel> OrderConfirm(string orderId, long eOrderId, string billNo, string dealPrice, bool isBlock)
        {
            try
            {
                // eOrderId stays a long and dealPrice a string, and neither is converted here, so
                // the price text must already be in the form the server expects.
                object requestData = new
                {
                    orderId = orderId,
                    eOrderId = eOrderId,
                    billNo = billNo,
                    dealPrice = dealPrice
                };
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                return Get<ShanHuiModel<OrderConfirmModel>>(url, "sh.orderConfirm", requestData, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 通知点评做一次退款
        /// </summary>
        /// <param name="serialNo">退款流水号</param>
        /// <param name="dpOrderCode">订单号</param>
        /// <param name="billNo">单据号</param>
        /// <param name="dealPrice">订单价格</param>
        /// <returns></returns>
        public ShanHuiModel<OrderRefundModel> OrderRefund(string serialNo, string dpOrderCode, string billNo, string dealPrice, bool isBlock)
        {
            try
            {
                // Refunds identify the order by dpOrderCode plus a per-refund serialNo, rather
                // than the orderId used by GetOrder and OrderConfirm.
                object requestData = new
                {
                    dpOrderCode = dpOrderCode,
                    serialNo = serialNo,
                    billNo = billNo,
                    dealPrice = dealPrice
                };
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                return Get<ShanHuiModel<OrderRefundModel>>(url, "sh.orderRefund", requestData,"post",isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 拉取交易详情,一笔订单交易详情[一个orderId下有多笔退款]
        /// </summary>
        /// <param name="dpOrderCode"></param>
        /// <returns></returns>
        public ShanHuiModel<QueryTradeDetail> QueryTradeDetail(string dpOrderCode, bool isBlock)
        {
            try
            {
                // Only dpOrderCode is sent, the same key OrderRefund uses, so a refund's order
                // code can be passed straight here to fetch its trade detail.
                object requestData = new
                {
                    dpOrderCode = dpOrderCode
                };
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                return Get<ShanHuiModel<QueryTradeDetail>>(url, "sh.queryTradeDetail", requestData,"post",isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
