/*
 * Sends pay, query and refund operations through a central payment gateway instead of calling one
 * wallet's API directly. Pay builds a PayCenterPrePay: the scene is read from the trade number,
 * the payment type is read from the scanned auth code, amounts become int cents, and a JSON detail
 * string is attached whose shape depends on that payment type. Pay and PayRefund both fetch the
 * payment list through Api.GetPaymentList and pick a gateway account id and product name from it
 * before calling the gateway. PayOrderQuery forwards its arguments to the gateway query without
 * any mapping.
 */
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.PayCenter;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Windows;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.MobilePay
{
    public class PayCenter : IMobilePay
    {
        public bool Pay(string authCode, string outTradeNo, string outBillNo, int payTypeInfo, double totalFee, double billtotal, double discountableAmount, List<PelvaVia.Catering.Models.SettleAccounts.GoodInfo> Goodlist,string goods_tag, out string msg, out string code, out double receipt_amount)
        {
            // Fields are filled one by one, and every amount in this request is sent as an int
            // count of cents.
            PayCenterPrePay prePay = new PayCenterPrePay();

            // The scene comes from the trade number through PaymentHelper. The payment type used
            // further down comes from authCode instead.
            prePay.scene = PaymentHelper.GettradeNoPayType(outTradeNo);
            // The scan scene is fixed to bar_code for every payment made through this method.
            prePay.mchScanUserScene = "bar_code";
            prePay.bizOrderNo = outTradeNo;
            prePay.bizAttach = "";
            prePay.authCode = authCode;
            prePay.pay_type_info = payTypeInfo;
            // The amount is rounded to two decimals, scaled to cents, and Convert.ToInt32 absorbs
            // the floating-point error. For example, 0.29 * 100 is 28.999999999999996, which
            // Convert.ToInt32 rounds to 29, whereas a plain cast would give 28.
            prePay.amount = System.Convert.ToInt32(Math.Round(totalFee, 2) * 100);
            prePay.out_bill_no = outBillNo;
            // The payment type read from the scanned authCode decides which detail JSON is
            // attached below and which gateway account is picked.
            PaymentType currentPaymentType = PaymentHelper.GetPaymentTypeByTradeNo(authCode);
            // The WeChat, Alipay and other listed types share one detail format. The default
            // branch only acts for 翼支付, so any other type leaves detail and discountableAmount as
            // the new PayCenterPrePay had them.
            switch (currentPaymentType)
            {
                case PaymentType.微信:
                case PaymentType.微信扫码:
                case PaymentType.微信自定义:
                case PaymentType.支付宝:
                case PaymentType.支付宝扫码:
                case PaymentType.和包线上:
                    // When payTypeInfo is 1, the real goods list converted by GetGoodsDetail is
                    // sent. Any other value sends a single fixed item instead.
                    if (payTypeInfo == 1)
                    {
                        // cost_price is the bill total in cents, computed the same way as amount.
                        List<goodsdetail> goods = BasicsStaticInformationClass.GetGoodsDetail(Goodlist);
                        detailInfo detail = new detailInfo()
                        {
                            cost_price = System.Convert.ToInt32(Math.Round(billtotal, 2) * 100),
                            goods_detail = goods
                        };
                        prePay.detail = Newtonsoft.Json.JsonConvert.SerializeObject(detail);
                    }
                    else
                    {
                        // The fixed one-item list has id 12345, price 100 and quantity 1, and
                        // takes its name from the str_djbg_dgtch1 application resource. If that
                        // resource is missing, TryFindResource returns null and the ToString call
                        // throws.
                        detailInfo detail = new detailInfo()
                        {
                            cost_price = System.Convert.ToInt32(Math.Round(billtotal, 2) * 100),
                            goods_detail = new List<goodsdetail>()
                            {
                                new goodsdetail
                                {
                                    goods_id = "12345",
                                    goods_name = Application.Current.TryFindResource("str_djbg_dgtch1").ToString(),
                                    price = 100,
                                    quantity = 1
                                }
                            }
                        };
                        prePay.detail = Newtonsoft.Json.JsonConvert.SerializeObject(detail);
                    }
                    break;
                default:
                    // Only 翼支付 sends discountableAmount. It is clamped as in Alipay.Pay, so -1 or
                    // any value at or above totalFee becomes totalFee, and then sent in cents. For
                    // example, totalFee 30 with a discount of -1 sends 3000.
                    if (currentPaymentType == PaymentType.翼支付)
                    {
                        if (discountableAmount == -1)
                        {   //全部优惠
                            discountableAmount = totalFee;
                        }
                        else if (totalFee <= discountableAmount)
                        {
                            discountableAmount = totalFee;
                        }
                        prePay.discountableAmount = System.Convert.ToInt32(Math.Round(discountableAmount, 2) * 100);
                        if (payTypeInfo == 1)
                        {
                            // For this type, detail is the raw GoodInfo list serialized as JSON,
                            // without the cost_price wrapper used above.
                            prePay.detail = Newtonsoft.Json.JsonConvert.SerializeObject(Goodlist);
                        }
                        else
                        {
                            // Only the local parameter is reassigned to a one-item list with the
                            // same id, price and quantity as the WeChat and Alipay branch. The
                            // caller's list object is not modified.
                            Goodlist = new List<GoodInfo>()
                            {
                                new GoodInfo
                                {
                                    goods_id = "12345",
                                    goods_name = Application.Current.TryFindResource("str_djbg_dgtch1").ToString(),
                                    price = 100,
                                    quantity=1
                                }
                            };
                            prePay.detail = Newtonsoft.Json.JsonConvert.SerializeObject(Goodlist);
                        }
                    }
                    break;
            }


            string productName = "";
            // GetPaymentList sets msg and code here, but CenterPay assigns them again, so the
            // caller receives the gateway's values. The account id and product name are picked
            // from the fetched list by payment type and payTypeInfo.
            prePay.baId = PaymentHelper.GetConsumeOrChargeAccount(Api.GetPaymentList(out msg, out code, true), currentPaymentType, payTypeInfo, out productName);
            prePay.productName = productName;
            // The gateway's bool and receipt_amount are returned as they are.
            return Api.CenterPay(prePay, out msg, out code, out receipt_amount);
        }

        /// <summary>
        /// 支付订单查询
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
            // The gateway query's result and out values, including tradeState, are returned
            // without the state or code mapping that Alipay applies.
            return Api.CenterPayOrderQuery(outTradeNo, payTypeInfo, Paytotalfee, currentPaymentType, out msg, out code, out tradeState, out IsExcption, out receipt_amount, out outPaytotal);
        }

        /// <summary>
        /// 支付退款(反结账)
        /// </summary>
        /// <param name="outTradeNo"></param>
        /// <param name="refundAmount"></param>
        /// <param name="Refundrequestno"></param>
        /// <param name="refundfee"></param>
        /// <param name="outBillNo"></param>
        /// <param name="payTypeInfo"></param>
        /// <param name="currentPaymentType"></param>
        /// <param name="msg"></param>
        /// <param name="code"></param>
        /// <param name="resultCode"></param>
        /// <param name="recall"></param>
        /// <param name="receipt_amount"></param>
        /// <param name="isBlock">是否异步 true-是 false-不是</param>
        /// <returns></returns>
        public bool PayRefund(string outTradeNo, double refundAmount, string Refundrequestno, double refundfee, string outBillNo, int payTypeInfo, PaymentType currentPaymentType,
            out string msg, out string code, out string resultCode, out string recall, out double receipt_amount, bool isBlock = true)
        {
            string productName = "", baId = "";
            // The account lookup repeats the one in Pay, but uses the caller-supplied
            // currentPaymentType instead of reading it from an auth code. The msg and code set by
            // this lookup are overwritten by the refund call.
            baId = PaymentHelper.GetConsumeOrChargeAccount(Api.GetPaymentList(out msg, out code, true), currentPaymentType, payTypeInfo, out productName);
            // total_fee scales refundAmount by 100 without the two-decimal rounding applied to
            // amount, and both pass through Convert.ToInt32. For example, refundAmount 25.5 gives
            // 2550, and refundfee 10.126 first rounds to 10.13 and then gives 1013.
            PayCenterRefundPay reqitem = new PayCenterRefundPay()
            {
                bizOrderNo = outTradeNo,
                bizRefundOrderNo = Refundrequestno,
                pay_type_info = payTypeInfo,
                total_fee = System.Convert.ToInt32(refundAmount * 100),
                amount = System.Convert.ToInt32(Math.Round(refundfee, 2) * 100),// 退款金额以支付时的子订单总金额为基准总 < 减 > 以折让的参数(折让详情 = 原折让详情 - 退款抵扣折让) < 即为退款金额 >
                scene = PaymentHelper.GettradeNoPayType(outTradeNo),
                baId = baId,
                productName = productName

            };

            // isBlock defaults to true in this implementation. The gateway's result and out values
            // are returned unchanged.
            return Api.CenterPayRefund(reqitem, out msg, out code, out resultCode, out recall, out receipt_amount, isBlock);
        }

        /// <summary>
        /// 支付撤销
        /// </summary>
        /// <param name="outTradeNo"></param>
        /// <param name="outBillNo"></param>
        /// <param name="payTypeInfo"></param>
        /// <param name="msg"></param>
        /// <param name="code"></param>
        /// <param name="resultCode"></param>
        /// <param name="recall"></param>
        /// <returns></returns>
        public bool PayReverse(string outTradeNo, string outBillNo, int payTypeInfo, out string msg, out string code, out string resultCode, out string recall)
        {
            msg = code = "";
            recall = resultCode = "";
            return false;
        }
    }
}
