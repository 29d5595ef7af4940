/*
 * Cancels a Meituan aggregated-payment order by posting the caller's QrPayOrderCancelRequest under
 * the method name cancelMeituanAllinPay. It returns the cancellation reply, or null on any
 * exception.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.Payment.ShanHui;
using System.Windows;
using PelvaVia.Catering.Api;
using PelvaVia.Catering.Models.Payment.WeiShengHuo;
using Commons = PelvaVia.Catering.Commons;

namespace Pelvavia.Catering.Api.Payment
{
    /// <summary>
    /// 美团支付
    /// </summary>
    public class MeiTuanZhiHeApi : BaseApi
    {
        /// <summary>
        /// 美团聚合支付平台订单取消
        /// </summary>
        /// <param name="QrPayOrderCancelReq">以参数名作为key的Json</param>
        /// <returns></returns>
        public qrpayordercancelReturnsClass GetQrpayorderCancel(QrPayOrderCancelRequest QrPayOrderCancelReq,bool isBlock)
        {
            try
            {
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP );
                // The reply is read as qrpayordercancelReturnsClass rather than ApiModel, and a
                // null result also covers a thrown exception.
                return Get<qrpayordercancelReturnsClass>(url, "cancelMeituanAllinPay", QrPayOrderCancelReq, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
