/*
 * Adapts the generic mobile-payment contract to Alipay request objects. Each of the four
 * operations (pay, order query, refund, reverse) fills one request type, passes it to the matching
 * Api call, and returns the Api's bool along with its out values. Pay, PayOrderQuery and
 * PayReverse then rewrite some numeric gateway codes into uppercase status words such as
 * USERPAYING and SYSTEMERROR, and PayOrderQuery also rewrites Alipay trade states. No state is
 * kept between calls, so the methods can be called in any order.
 */
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.WpfControls;
using System.Collections.Generic;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.MobilePay
{
    public class Alipay : IMobilePay
    {
        /// <summary>
        /// 支付宝主扫被扫支付
        /// </summary>
        /// <param name="authCode"></param>
        /// <param name="outTradeNo"></param>
        /// <param name="outBillNo"></param>
        /// <param name="payTypeInfo"></param>
        /// <param name="totalFee"></param>
        /// <param name="billtotal">账单金额</param>
        /// <param name="discountableAmount">优惠金额,该笔支付的总优惠金额等于账单金额时,该字段传入-1</param>
        /// <param name="goodsDetail"></param>
        /// <param name="msg"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public bool Pay(string authCode, string outTradeNo, string outBillNo, int payTypeInfo, double totalFee, double billtotal, double discountableAmount, List<PelvaVia.Catering.Models.SettleAccounts.GoodInfo> goodsDetail, string goods_tag, out string msg, out string code, out double receipt_amount)
        {
            // Clamps the discount so it never exceeds the amount paid. A value of -1 means the
            // whole payment is discounted, and any value at or above totalFee is cut to totalFee.
            // For example, with totalFee 50 a discount of 80 becomes 50, while 20 stays 20.
            if (discountableAmount == -1)
            {   //全部优惠
                discountableAmount = totalFee;
            }
            else if (totalFee <= discountableAmount)
            {
                discountableAmount = totalFee;
            }

            // Amounts are passed as the doubles received, without the multiply-by-100 conversion
            // to int cents that PayCenter and WeixinPay apply.
            AlipayTradeRequest request = new AlipayTradeRequest()
            {
                pay_type_info = payTypeInfo,
                auth_code = authCode,
                out_trade_no = outTradeNo,
                out_bill_no = outBillNo,
                total_amount = totalFee,
                discountable_amount = discountableAmount,
                goods_detail = goodsDetail
            };
            // msg, code and receipt_amount come straight from the Api call. Only code is rewritten
            // below, and the returned bool is passed through unchanged.
            bool result = Api.AlipayTrade(request, out msg, out code, out receipt_amount);

            // Known numeric codes become status words: 10003 becomes USERPAYING, 20000 becomes
            // SYSTEMERROR and 40004 becomes BUSINESSFAILED. Any other code, including null,
            // matches no case and is returned as the Api set it.
            switch (code)
            {
                case "10003":
                    code = "USERPAYING";
                    break;
                case "20000":
                    code = "SYSTEMERROR";
                    break;
                case "40004":
                    code = "BUSINESSFAILED";
                    break;
            }
            return result;
        }

        /// <summary>
        /// 支付宝订单查询
        /// </summary>
        /// <param name="outTradeNo"></param>
        /// <param name="outBillNo"></param>
        /// <param name="payTypeInfo"></param>
        /// <param name="msg"></param>
        /// <param name="code"></param>
        /// <param name="tradeState"></param>
        /// <returns></returns>
        public bool PayOrderQuery(string outTradeNo, string outBillNo, int payTypeInfo, int Paytotalfee, PaymentType currentPaymentType,
            out string msg, out string code, out string tradeState, out bool IsExcption, out double receipt_amount, out double outPaytotal)
        {
            // The query is keyed only by the bill number, pay-type flag and trade number.
            AlipayQueryTradeRequest request = new AlipayQueryTradeRequest()
            {
                out_bill_no = outBillNo,
                pay_type_info = payTypeInfo,
                out_trade_no = outTradeNo
            };

            // tradeState and code are rewritten after the call. IsExcption, receipt_amount and
            // outPaytotal reach the caller exactly as the Api set them.
            bool result = Api.AlipayQueryTrade(request, out msg, out code, out tradeState, out IsExcption, out receipt_amount, out outPaytotal);
            //处理支付状态映射
            switch (tradeState)
            {
                // TRADE_SUCCESS maps to SUCCESS, WAIT_BUYER_PAY to USERPAYING, TRADE_CLOSED to
                // CLOSED and TRADE_FINISHED to an empty string. Any other state passes through
                // unchanged.
                case "TRADE_SUCCESS":
                    tradeState = "SUCCESS";
                    break;
                case "WAIT_BUYER_PAY":
                    tradeState = "USERPAYING";
                    break;
                case "TRADE_FINISHED":
                    tradeState = "";
                    break;
                case "TRADE_CLOSED":
                    tradeState = "CLOSED";
                    break;
            }
            // This mapping turns 40004 into SYSTEMERROR, whereas Pay turns it into BUSINESSFAILED.
            // The codes 10003 and 20000 map the same way as in Pay.
            switch (code)
            {
                case "10003":
                    code = "USERPAYING";
                    break;
                case "20000":
                    code = "SYSTEMERROR";
                    break;
                case "40004":
                    code = "SYSTEMERROR";
                    break;
            }

            return result;
        }

        /// <summary>
        /// 支付宝退款
        /// </summary>
        /// <param name="outTradeNo"></param>
        /// <param name="refundAmount"></param>
        /// <param name="Refundrequestno"></param>
        /// <param name="refundfee"></param>
        /// <param name="msg"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public bool PayRefund(string outTradeNo, double refundAmount, string Refundrequestno, double refundfee, string outBillNo, int payTypeInfo, PaymentType currentPaymentType,
            out string msg, out string code, out string resultCode, out string recall, out double receipt_amount, bool isBlock = false)
        {
            // refund_amount is an int built by Convert.ToInt32 on refundfee with no scaling. That
            // call rounds to the nearest whole number with halves going to even, so 12.5 gives 12
            // and 13.5 gives 14.
            AlipayRefundRequest alireq = new AlipayRefundRequest()
            {
                pay_type_info = payTypeInfo,
                out_bill_no = outBillNo,
                out_trade_no = outTradeNo,
                out_request_no = Refundrequestno,
                refund_amount = System.Convert.ToInt32(refundfee)
            };
            // The result and every out value come straight from the Api. isBlock defaults to false
            // here, while PayCenter's PayRefund defaults it to true.
            return Api.AlipayRefund(alireq, out msg, out code, out resultCode, out recall, out receipt_amount, isBlock);
        }

        /// <summary>
        /// 支付宝撤销订单
        /// </summary>
        /// <param name="outTradeNo"></param>
        /// <param name="payTypeInfo"></param>
        /// <param name="msg"></param>
        /// <param name="code"></param>
        /// <param name="resultCode"></param>
        /// <param name="recall"></param>
        /// <returns></returns>
        public bool PayReverse(string outTradeNo, string outBillNo, int payTypeInfo, out string msg, out string code, out string resultCode, out string recall)
        {
            // The reverse request carries only the pay-type flag, trade number and bill number.
            AlipayReverseRequest packageItem = new AlipayReverseRequest
            {
                pay_type_info = payTypeInfo,
                out_trade_no = outTradeNo,
                out_bill_no = outBillNo,
            };
            bool result = Api.AlipayReverse(packageItem, out msg, out code, out resultCode, out recall);


            // Codes are rewritten the same way as in PayOrderQuery: 10003 becomes USERPAYING, and
            // both 20000 and 40004 become SYSTEMERROR. resultCode and recall are returned as the
            // Api set them.
            switch (code)
            {
                case "10003":
                    code = "USERPAYING";
                    break;
                case "20000":
                    code = "SYSTEMERROR";
                    break;
                case "40004":
                    code = "SYSTEMERROR";
                    break;
            }
            return result;
        }
    }
}
