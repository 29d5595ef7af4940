/*
 * Maps the mobile-payment operations onto WeChat request objects. Pay, PayOrderQuery, PayRefund
 * and PayReverse each fill one request and return the matching Api call's bool and out values
 * untouched, with no code or state rewriting. Pay scales amounts by 100 into ints and attaches a
 * JSON detail holding the bill total and the goods list. Refunds send both the reference total and
 * the refund amount the same way. No state is shared between calls.
 */
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.MobilePay
{
    public class WeixinPay : IMobilePay
    {
        /// <summary>
        /// 微信主扫被扫支付 1 微信 2 捷通华声
        /// </summary>
        /// <param name="authCode"></param>
        /// <param name="outTradeNo"></param>
        /// <param name="outBillNo"></param>
        /// <param name="payTypeInfo"></param>
        /// <param name="totalFee"></param>
        /// <param name="billtotal">账单金额</param>
        /// <param name="msg"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public bool Pay(string authCode, string outTradeNo, string outBillNo, int payTypeInfo, double totalFee, double billtotal, double price, List<PelvaVia.Catering.Models.SettleAccounts.GoodInfo> Goodlist,string goods_tag, out string msg, out string code, out double receipt_amount)
        {
            // Goods are converted for every payTypeInfo here, whereas PayCenter only does so when
            // payTypeInfo is 1.
            List<goodsdetail> goods = BasicsStaticInformationClass.GetGoodsDetail(Goodlist);
            // total_fee and cost_price both round to two decimals, multiply by 100 and convert to
            // int, so a totalFee of 0.29 becomes 29 and not 28.
            WeixinPayRequest packageItem = new WeixinPayRequest
            {
                out_bill_no = outBillNo,
                pay_type_info = payTypeInfo,
                auth_code = authCode,
                out_trade_no = outTradeNo,
                total_fee = System.Convert.ToInt32(Math.Round(totalFee, 2) * 100),
                detail = Newtonsoft.Json.JsonConvert.SerializeObject(new detailInfo()
                {
                    cost_price = System.Convert.ToInt32(Math.Round(billtotal, 2) * 100),
                    goods_detail = goods
                }),
                goods_tag=goods_tag,
            };
            // The Api's bool, msg, code and receipt_amount are returned without any mapping.
            return Api.WeixinPay(packageItem, out msg, out code, out receipt_amount);
        }

        /// <summary>
        /// 微信订单查询
        /// </summary>
        /// <param name="outTradeNo">微信平台--对应外部交易号,捷通华声--对应交易号</param>
        /// <param name="payTypeInfo">微信--1,捷通华声--2,</param>
        /// <param name="msg"></param>
        /// <param name="code"></param>
        /// <param name="tradeState"></param>
        /// <returns></returns>
        public bool PayOrderQuery(string outTradeNo, string outBillNo, int payTypeInfo, int Paytotalfee, PaymentType currentPaymentType,
            out string msg, out string code, out string tradeState, out bool IsExcption, out double receipt_amount, out double outPaytotal)
        {
            // Paytotalfee is forwarded in the request as Pay_total_fee, next to the trade number,
            // bill number and pay-type flag.
            WeixinPayOrderQueryRequest packageItem = new WeixinPayOrderQueryRequest
            {
                pay_type_info = payTypeInfo,
                out_bill_no = outBillNo,
                out_trade_no = outTradeNo,
                Pay_total_fee = Paytotalfee
            };
            // The result and every out value, including tradeState and IsExcption, reach the
            // caller exactly as the Api set them.
            bool result = Api.WeixinPayOrderQuery(packageItem, out msg, out code, out tradeState, out IsExcption, out receipt_amount, out outPaytotal);

            return result;
        }

        /// <summary>
        /// 微信退款
        /// </summary>
        /// <param name="outTradeNo">微信平台--对应外部交易号,捷通华声--对应交易号</param>
        /// <param name="payTypeInfo">微信--1,捷通华声--2,</param>
        /// <param name="msg"></param>
        /// <param name="code"></param>
        /// <param name="resultCode"></param>
        /// <param name="recall"></param>
        /// <returns></returns>
        public bool PayRefund(string outTradeNo, double refundAmount, string Refundrequestno, double refundfee, string outBillNo, int payTypeInfo, PaymentType currentPaymentType,
            out string msg, out string code, out string resultCode, out string recall, out double receipt_amount, bool isBlock = false)
        {
            // Neither refund amount is rounded to two decimals before scaling, but Convert.ToInt32
            // still rounds the product to the nearest int. For example, refundfee 0.29 gives 29.
            WeixinPayRefundRequest packageItem = new WeixinPayRefundRequest
            {
                pay_type_info = payTypeInfo,
                out_bill_no = outBillNo,
                out_refund_no = Refundrequestno,
                out_trade_no = outTradeNo,
                total_fee = System.Convert.ToInt32(refundAmount * 100),
                refund_fee = System.Convert.ToInt32(refundfee * 100) //退款金额以支付时的子订单总金额为基准总 < 减 > 以折让的参数(折让详情 = 原折让详情 - 退款抵扣折让) < 即为退款金额 >
            };
            // isBlock defaults to false here and is passed straight through to the Api along with
            // the request.
            bool result = Api.WeixinPayRefund(packageItem, out msg, out code, out resultCode, out recall, out receipt_amount, isBlock);

            return result;
        }

        /// <summary>
        /// 微信撤销订单
        /// </summary>
        /// <param name="outTradeNo">微信平台--对应外部交易号,捷通华声--对应交易号</param>
        /// <param name="payTypeInfo">微信--1,捷通华声--2,</param>
        /// <param name="msg"></param>
        /// <param name="code"></param>
        /// <param name="resultCode"></param>
        /// <param name="recall"></param>
        /// <returns></returns>
        public bool PayReverse(string outTradeNo, string outBillNo, int payTypeInfo, out string msg, out string code, out string resultCode, out string recall)
        {
            // Only the pay-type flag, trade number and bill number are set in this request.
            WeixinPayRefundRequest packageItem = new WeixinPayRefundRequest
            {
                pay_type_info = payTypeInfo,
                out_trade_no = outTradeNo,
                out_bill_no = outBillNo,
            };
            // The Api's bool and out values are returned without any code mapping.
            bool result = Api.WeixinPayReverse(packageItem, out msg, out code, out resultCode, out recall);

            return result;
        }
    }
}
