/*
 * Declares the mobile-payment contract for paying, querying, refunding and reversing a trade;
 * every call returns a bool and hands back its message, code and other results through out
 * parameters.
 */
using PelvaVia.Catering.Models;
using System.Collections.Generic;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.MobilePay
{
    /// <summary>
    /// 移动支付（支付宝、微信、支付中心）的统一接口：付款、查询、退款、撤销
    /// </summary>
    public interface IMobilePay
    {
        bool Pay(string authCode, string outTradeNo, string outBillNo, int payTypeInfo, double totalFee, double billtotal, double discountableAmount, List<PelvaVia.Catering.Models.SettleAccounts.GoodInfo> goodsDetail, string goods_tag, out string msg, out string code, out double receipt_amount);

        /// <summary>
        /// Paytotalfee is an int here, while the amounts of Pay are doubles; tradeState and
        /// IsExcption report the queried trade.
        /// </summary>
        bool PayOrderQuery(string outTradeNo, string outBillNo, int payTypeInfo, int Paytotalfee, PaymentType currentPaymentType,
            out string msg, out string code, out string tradeState, out bool IsExcption, out double receipt_amount, out double outPaytotal);

        /// <summary>
        /// isBlock defaults to false, so callers may leave it out.
        /// </summary>
        bool PayRefund(string outTradeNo, double refundAmount, string Refundrequestno, double refundfee, string outBillNo, int payTypeInfo, PaymentType currentPaymentType,
            out string msg, out string code, out string resultCode, out string recall, out double receipt_amount, bool isBlock = false);

        /// <summary>
        /// Unlike the other calls, reversal takes no amount and no PaymentType.
        /// </summary>
        bool PayReverse(string outTradeNo, string outBillNo, int payTypeInfo, out string msg, out string code, out string resultCode, out string recall);
    }
}
