/*
 * Wraps the four ShanHuiGateway calls for this payment channel: order lookup, checkout
 * confirmation, refund and trade detail query. Each forwards its arguments and isBlock unchanged
 * and turns any exception into null, so a null result means the gateway call threw. Query calls
 * default to non-blocking, while confirm and refund default to blocking.
 */
using Pelvavia.Catering.Api.Payment;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Payment.ShanHui;

namespace PelvaVia.Catering.Service.Payment
{
    /// <summary>
    /// 闪惠支付
    /// </summary>
    public class ShanHuiService
    {
        /// <summary>
        /// One gateway instance per service, shared by all four methods.
        /// </summary>
        ShanHuiGateway shanHuiGateway = new ShanHuiGateway();

        /// <summary>
        /// 获取闪惠订单详情
        /// </summary>
        /// <param name="orderId">单据号</param>
        /// <returns></returns>
        public ShanHuiModel<OrderQueryModel> GetOrder(string orderId, bool isBlock = false)
        {
            try
            {
                // Looks up the order by orderId; the result is null when the gateway throws.
                return shanHuiGateway.GetOrder(orderId, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 闪惠结账
        /// </summary>
        /// <param name="orderId">单据号</param>
        /// <returns></returns>
        public ShanHuiModel<OrderConfirmModel> OrderConfirm(string orderId, long eOrderId, string billNo, string dealPrice, bool isBlock = true)
        {
            try
            {
                // dealPrice is passed as a string and eOrderId as a long; no conversion or check
                // happens here.
                return shanHuiGateway.OrderConfirm(orderId, eOrderId, billNo, dealPrice, isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 闪惠退款
        /// </summary>
        /// <param name="orderId">单据号</param>
        /// <returns></returns>
        public ShanHuiModel<OrderRefundModel> OrderRefund(string serialNo, string orderId, string billNo, string dealPrice, bool isBlock = true)
        {
            try
            {
                // The refund needs serialNo in addition to the order id, bill number and price,
                // all forwarded as strings.
                return shanHuiGateway.OrderRefund(serialNo, orderId, billNo, dealPrice, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 获取闪惠交易详情
        /// </summary>
        /// <param name="dpOrderCode">点评单据号</param>
        /// <returns></returns>
        public ShanHuiModel<QueryTradeDetail> QueryTradeDetail(string dpOrderCode, bool isBlock = false)
        {
            try
            {
                // Queries by dpOrderCode rather than by the order id used by the other three
                // methods.
                return shanHuiGateway.QueryTradeDetail(dpOrderCode, isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
