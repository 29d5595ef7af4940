/*
 * Forwards a scan-code order cancellation to MeiTuanZhiHeApi, passing the request and isBlock
 * through unchanged. Any exception becomes a null return, so callers must check for null before
 * reading the cancel result.
 */
using Pelvavia.Catering.Api.Payment;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;

namespace PelvaVia.Catering.Service.Payment
{
    /// <summary>
    /// 该接口涉及到门店微信，支付宝的公司间合作商的请求
    /// </summary>
    public class MeiTuanZhiHeService
    {
        MeiTuanZhiHeApi meiTuanZhiHeApi = new MeiTuanZhiHeApi();
        /// <summary>
        /// 总线扫码订单撤消接口
        /// </summary>
        /// <param name="QrPayOrderCancelReq"></param>
        /// <returns></returns>
        public qrpayordercancelReturnsClass GetQrpayorderCancel(QrPayOrderCancelRequest QrPayOrderCancelReq, bool isBlock = true)
        {
            try
            {
                // The cancel call defaults to blocking.
                return meiTuanZhiHeApi.GetQrpayorderCancel(QrPayOrderCancelReq, isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
