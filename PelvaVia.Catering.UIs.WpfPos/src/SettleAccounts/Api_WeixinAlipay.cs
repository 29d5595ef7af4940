/*
 * Wraps the trade service calls for WeChat Pay, Alipay and the pay center: paying by scanned code,
 * querying a payment, querying a refund, reversing and refunding. Each method fills msg and code
 * from the response and judges success mainly by code "0"; the pay-center methods also check a
 * transaction or refund status. Amounts go out in yuan, rounded to two places away from zero.
 * WeChat and pay-center values arrive in cents, and their DISCOUNT promotions are subtracted,
 * while Alipay values arrive as decimal text. The pay-center pay and query methods set the shared
 * getfromWindowFlagClass.PayChannel to 0 first, and to the response's payChannel when code is "0".
 */
using System;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.Models;
using Newtonsoft.Json;
using PelvaVia.Catering.Service.Dishes;
using PelvaVia.Catering.Service.Trade;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.PayCenter;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.UIs.WpfPos;
using System.Linq.Expressions;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    public static partial class Api
    {
        #region 微信支付
        /// <summary>
        /// receipt_amount is the amount actually received in yuan, which is total_fee in cents
        /// minus the DISCOUNT promotions. For example, 1000 with a 200 discount gives 8.00.
        /// </summary>
        public static bool WeixinPay(WeixinPayRequest bizContent, out string msg, out string code, out double receipt_amount)
        {
            // All outs are set before the call, so every return path, the exception path included,
            // hands back defined values.
            msg = code = "";
            receipt_amount = 0;
            try
            {
                var res = tradeService.GetWxPayMicropay(bizContent, false);
                if (res != null)
                {
                    msg = res.msg;
                    code = res.code;
                }
                try
                {
                    // Both values are in cents. amountTmp collects the discounts that are
                    // subtracted from the total.
                    int Total_fee = 0;
                    int amountTmp = 0;
                    // If res is null this throws inside the inner try; it is only logged, and the
                    // result still follows code.
                    if (!string.IsNullOrEmpty(res.total_fee))
                    {
                        // total_fee is text in cents; "1000" parses to 1000. Text that is not a
                        // number throws here and is only logged, so receipt_amount stays 0 while a
                        // code of "0" still returns true.
                        Total_fee = int.Parse(res.total_fee);
                    }
                    else 
                    {
                        // When the response has no total_fee, the amount requested is used
                        // instead.
                        Total_fee = bizContent.total_fee;
                    }
                    // Promotions are read only when return_code and result_code are both
                    // "SUCCESS". Otherwise the whole total counts as received.
                    if (res.return_code != null && res.result_code != null && res.return_code == "SUCCESS" && res.result_code == "SUCCESS")
                    {
                        // amountTmp goes in as 0 and comes back as the sum, in cents, of the
                        // DISCOUNT entries in the response's promotion_detail JSON text.
                        amountTmp = getWeiXinDiscountAmount(res, "promotion_detail", amountTmp);
                    }
                    // receipt_amount stays 0 when the total is not positive.
                    if (Total_fee > 0)
                    {
                        receipt_amount = Math.Round((Total_fee - amountTmp) / 100.00, 2, MidpointRounding.AwayFromZero);
                    }
                }
                catch (Exception ee) {
                    Api.WriteLogForPay("微信wx.payMicropay出错：", ee.Data + ee.Message + ee.Source + ee.StackTrace);
                }
                // Success depends only on the service code, not on return_code or result_code, and
                // it is decided even if the amount block above failed.
                if (code == "0")
                {
                    return true;
                }
            }
            catch (Exception err)
            {
                msg = err.Message;
            }
            return false;
        }
        /// <summary>
        /// Adds the amounts of the DISCOUNT promotion entries onto amountTmp and returns the sum.
        /// The key picks the source: "promotion_detail" reads a WXPayMicropay, any other key reads
        /// a PayCenterPrePayReturn.
        /// </summary>
        private static int getWeiXinDiscountAmount(object jo, string keyString, int amountTmp) 
        { 
            // A null object returns amountTmp unchanged, so the caller gets back the value it
            // passed in.
            if (jo != null)
            {
                promotionDetail list = null;
                if (keyString == "promotion_detail")
                {
                    // NullValueHandling.Ignore keeps a property at its default when the JSON gives
                    // null for it.
                    var jsonArray = new JsonSerializerSettings();
                    jsonArray.NullValueHandling = NullValueHandling.Ignore;
                    // This cast throws when promotion_detail is requested on an object of another
                    // type.
                    list = JsonConvert.DeserializeObject<promotionDetail>((((PelvaVia.Catering.Models.WXPayMicropay)jo).promotion_detail), jsonArray);
                }
                else 
                {
                    // Any key other than "promotion_detail" takes this branch;
                    // getReceiptAmountVoid passes "bizData" together with the pay center's data
                    // object.
                    PayCenterPrePayReturn activity = jo as PayCenterPrePayReturn;
                    // An empty promotionDetail is read as "{}", so it adds nothing and does not
                    // fail.
                    list = Classloc.DeserializeJsonToObject<promotionDetail>(String.IsNullOrEmpty(activity.promotionDetail)?"{}": activity.promotionDetail);
                }
                // A missing promotion list adds nothing, and the running total is returned as it
                // came in.
                if (list != null)
                {

                    if (list.promotion_detail != null)
                    {
                        foreach (var item in list.promotion_detail)
                        {
                            // Only entries of type "DISCOUNT" are counted; other promotion types
                            // stay inside the received amount. Example: a DISCOUNT of 200 and an
                            // entry of another type worth 100 add 200.
                            if (item.type == "DISCOUNT")
                            {
                                amountTmp += item.amount;//取优惠金额
                            }
                        }
                    }

                }
            }
            // The result is still in cents; callers divide by 100 after subtracting it from their
            // total.
            return amountTmp;
        }

        /// <summary>
        /// Keeps only the last four characters for logs, for example "1234567890" becomes
        /// "******7890". A value of four characters or fewer is shown as "****".
        /// </summary>
        private static string MaskCode(string value)
        {
            // Null and empty values also give "****", so this call does not throw on a missing
            // code.
            if (string.IsNullOrEmpty(value) || value.Length <= 4)
            {
                return "****";
            }
            // Example: "12345678" becomes "****5678". There is one star for each hidden character,
            // so the length of the value still shows in the log.
            return new string('*', value.Length - 4) + value.Substring(value.Length - 4);
        }

        #region 微信支付查询
        /// <summary>
        /// 微信支付查询
        /// </summary>
        public static bool WeixinPayOrderQuery(WeixinPayOrderQueryRequest bizContent, out string msg, out string code, out string trade_state, out bool IsExcption, out double receipt_amount, out double outPaytotal)
        {
            // IsExcption is assigned only further down, on the success path and in the catch.
            msg = code = trade_state = "";
            receipt_amount = 0;
            outPaytotal = 0;
            try
            {
                var res = tradeService.GetWxPayOrderquery(bizContent, false);
                if (res != null)
                {
                    msg = res.msg;
                    code = res.code;
                    // trade_state is copied only when present, so callers get "" rather than null.
                    if (res.trade_state != null)
                    {
                        trade_state = res.trade_state;
                    }
                }
                try
                {
                    int Total_fee = 0;
                    int amountTmp = 0;
                    // When total_fee is empty, Pay_total_fee from the request is used in its
                    // place, so outPaytotal then shows the amount that was asked for.
                    if (!string.IsNullOrEmpty(res.total_fee))
                    {
                        Total_fee = int.Parse(res.total_fee);
                    }
                    else
                    {
                        Total_fee = bizContent.Pay_total_fee;
                    }
                    // Cents to yuan, for example 1234 gives 12.34.
                    outPaytotal = Math.Round(Total_fee / 100.00, 2, MidpointRounding.AwayFromZero);
                    // Discounts are subtracted only when return_code, result_code and trade_state
                    // are all "SUCCESS" and promotion_detail is present, which is stricter than in
                    // WeixinPay. The same DISCOUNT sum is computed here inline instead of through
                    // getWeiXinDiscountAmount.
                    if (res.return_code != null && res.result_code != null && res.trade_state != null && res.return_code == "SUCCESS" && res.result_code == "SUCCESS" && res.trade_state == "SUCCESS" && res.promotion_detail != null)
                    {
                        var jsonArray = new JsonSerializerSettings();
                        jsonArray.NullValueHandling = NullValueHandling.Ignore;
                        // promotion_detail is JSON text that holds a promotion_detail array, read
                        // into the same promotionDetail model.
                        var listPromotionDetail = JsonConvert.DeserializeObject<promotionDetail>(res.promotion_detail, jsonArray);

                        if (listPromotionDetail != null)
                        {

                            if (listPromotionDetail.promotion_detail != null)
                            {
                                foreach (var item in listPromotionDetail.promotion_detail)
                                {
                                    if (item.type == "DISCOUNT")
                                    {
                                        amountTmp += item.amount;//取优惠金额
                                    }
                                }
                            }

                        }
                    }
                    // Example: a total of 1000 with DISCOUNT entries of 150 and 50 gives 800 / 100
                    // = 8.00, while outPaytotal above is 10.00 for the same response.
                    if (Total_fee > 0)
                    {
                        receipt_amount = Math.Round((Total_fee - amountTmp) / 100.00, 2, MidpointRounding.AwayFromZero);
                    }
                }
                catch (Exception ee)
                {
                    Api.WriteLogForPay("微信wx.payOrderquery出错：", ee.Data + ee.Message + ee.Source + ee.StackTrace);
                }
                // IsExcption is false whenever the outer try finishes, even if the amount block
                // failed and was only logged.
                IsExcption = false;
                if (code == "0")
                {
                    return true;
                }
            }
            catch (Exception err)
            {
                // IsExcption true tells callers the query itself failed. A false return with
                // IsExcption false means the service answered with a code other than "0".
                msg = err.Message;
                IsExcption = true;
            }
            return false;
        }

        #endregion


        #region 微信支付查询验退
        /// <summary>
        /// 微信支付查询验退
        /// </summary>
        public static int WeixinPayRefundQuery(WeixinPayRefundQueryRequest bizContent, out string msg, out string code, out string trade_state, out bool IsExcption, out double receipt_amount)
        {
            // Returns 1 for code "0" and 0 otherwise, as an int rather than a bool.
            msg = code = trade_state = "";
            receipt_amount = 0;
            try
            {
                // The service call sits inside the inner try, so a thrown call is only logged.
                // IsExcption then stays false, msg and code stay empty, and 0 is returned.
                try
                {
                     var res = tradeService.GetWxRefundQuery(bizContent, false);
                    if (res != null)
                    {
                        msg = res.msg;
                        code = res.code;
                        // trade_state carries refund_status_0 here, a refund status rather than a
                        // payment state.
                        if (res.refund_status_0 != null)
                        {
                            trade_state = res.refund_status_0;
                        }
                        if (res.settlement_refund_fee_0 != null)
                        {
                            // settlement_refund_fee_0 is preferred over refund_fee_0. Both are
                            // cents, so "150" gives 1.50.
                            receipt_amount = Math.Round((int.Parse(res.settlement_refund_fee_0)) / 100.00, 2, MidpointRounding.AwayFromZero);
                        }
                        else if (res.refund_fee_0 != null)
                        {
                            // Example: with no settlement fee and a refund_fee_0 of "2000", the
                            // result is 20.00. With neither field, receipt_amount stays 0.
                            receipt_amount = Math.Round((int.Parse(res.refund_fee_0)) / 100.00, 2, MidpointRounding.AwayFromZero);
                        }
                    }
                } catch (Exception ee) {
                    Api.WriteLogForPay("微信WeixinPayRefundQuery出错：", ee.Data + ee.Message + ee.Source + ee.StackTrace);
                }
                IsExcption = false;
                if (code == "0")
                {
                    return 1;
                }
            }
            catch (Exception err)
            {
                msg = err.Message;
                IsExcption = true;
            }
            return 0;
        }
        #endregion

        #region 微信支付撤销
        /// <summary>
        /// 微信支付撤销
        /// </summary>
        public static bool WeixinPayReverse(WeixinPayRefundRequest bizContent, out string msg, out string code, out string result_code, out string recall)
        {
            // All four outs start empty, so the exception log below can print them even when the
            // service never answered.
            msg = code = result_code = recall = "";
            try
            {
                var res = tradeService.GetWxPayReverse(bizContent, true);
                if (res != null)
                {
                    msg = res.msg;
                    code = res.code;
                    if (res.result_code != null)
                    {
                        result_code = res.result_code;
                    }
                    if (res.recall != null)
                    {
                        recall = res.recall;
                    }
                }
                // Success is judged by code alone; result_code and recall are passed through as
                // received for the caller to read.
                if (code == "0")
                {
                    return true;
                }
            }
            catch (Exception err)
            {
                msg = err.Message;
                // Only the exception path is logged; a code other than "0" returns false without a
                // log line.
                Api.WriteLogForPay("微信撤销失败", string.Format("trade_no:{0} msg:{1} code:{2} result_code:{3} recall:{4}", bizContent.out_trade_no, msg, code, result_code, recall));
            }
            return false;
        }

        #endregion

        #region 微信支付退款
        /// <summary>
        /// 微信支付退款
        /// </summary>
        public static bool WeixinPayRefund(WeixinPayRefundRequest bizContent, out string msg, out string code, out string result_code, out string recall, out double receipt_amount, bool isBlock = true)
        {
            msg = code = result_code = recall = "";
            receipt_amount = 0;
            try
            {
                // The caller's isBlock is forwarded here, while the reverse above always passes
                // true.
                var res = tradeService.GetWxPayRefund(bizContent, isBlock);
                if (res != null)
                {
                    msg = res.msg;
                    code = res.code;
                    if (res.return_code != null)
                    {
                        // result_code is filled from the response's return_code in this method.
                        result_code = res.return_code;
                    }
                    if (res.recall != null)
                    {
                        recall = res.recall;
                    }
                    // The settlement refund fee is preferred over refund_fee; both are in cents.
                    if (res.settlement_refund_fee != null)
                    {
                        // Example: a settlement_refund_fee of "990" gives 9.90 even when
                        // refund_fee is "1000".
                        receipt_amount = Math.Round((int.Parse(res.settlement_refund_fee)) / 100.00, 2, MidpointRounding.AwayFromZero);
                    }
                    else if (res.refund_fee != null)
                    {
                        receipt_amount = Math.Round((int.Parse(res.refund_fee)) / 100.00, 2, MidpointRounding.AwayFromZero);
                    }
                }
                if (code == "0")
                {
                    return true;
                }
            }
            catch (Exception err)
            {
                msg = err.Message;
                // As in the reverse, only an exception writes a log line here.
                Api.WriteLogForPay("微信退款失败", string.Format("trade_no:{0} msg:{1} code:{2} result_code:{3} recall:{4}", bizContent.out_trade_no, msg, code, result_code, recall));
            }
            return false;
        }
        #endregion
        #endregion

        #region 支付宝支付

        #region 支付宝交易
        /// <summary>
        /// 支付宝交易
        /// </summary>
        public static bool AlipayTrade(AlipayTradeRequest bizContent, out string msg, out string code, out double receipt_amount)
        {
            // receipt_amount is not set here. Each path below assigns it before the method
            // returns, as an out parameter must be.
            msg = code = "";
            try
            {
                var res = tradeService.GetAliPayTrade(bizContent, false);
                if (res != null)
                {
                    msg = res.msg;
                    code = res.code;
                }
                // If res is null, this dereference throws and the exception is handled by the
                // catch as a failed payment.
                if (res.alipay != null && res.alipay.alipay_trade_pay_response != null && res.alipay.alipay_trade_pay_response.receipt_amount != null)
                {
                    // Alipay gives the amount as decimal text in yuan, so it is converted without
                    // dividing by 100.
                    receipt_amount = Convert.ToDouble(res.alipay.alipay_trade_pay_response.receipt_amount);
                }
                else
                {
                    receipt_amount = 0;
                }
                // The auth code is masked before logging, while the trade number and the amounts
                // are written in full.
                Api.WriteLogForPay("支付宝支付", string.Format("auth_code:{0} trade_no:{1} amount:{2} dicountable_amount{5} msg:{3} code:{4}", MaskCode(bizContent.auth_code), bizContent.out_trade_no, bizContent.total_amount, msg, code, bizContent.discountable_amount));
                // receipt_amount from the response is passed back even when code is not "0" and
                // false is returned.
                if (code == "0")
                {
                    return true;
                }
            }
            catch (Exception err)
            {
                msg = err.Message;
                // The catch logs the same fields as the normal path except the discountable
                // amount.
                Api.WriteLogForPay("支付宝支付错误", string.Format("auth_code:{0} trade_no:{1} amount:{2} msg:{3} code:{4}", MaskCode(bizContent.auth_code), bizContent.out_trade_no, bizContent.total_amount, msg, code));
                // On this path the out may not have been set yet, so it is given 0 here.
                receipt_amount = 0;
            }
            return false;
        }

        #endregion

        #region 支付宝交易查询
        /// <summary>
        /// 支付宝交易查询
        /// </summary>
        public static bool AlipayQueryTrade(AlipayQueryTradeRequest bizContent, out string msg, out string code, out string trade_state, out bool IsExcption, out double receipt_amount, out double outPaytotal)
        {
            // receipt_amount and IsExcption are assigned on each later path, not here.
            msg = code = trade_state = "";
            outPaytotal = 0;
            try
            {
                var res = tradeService.GetAliQueryTrade(bizContent, false);
                if (res != null)
                {
                    msg = res.msg;
                    code = res.code;
                }
                // trade_state takes Alipay's trade_status text as given, unlike
                // CenterPayOrderQuery, which maps its statuses to fixed words.
                if (res.trade_status != null)
                {
                    trade_state = res.trade_status;
                }
                if (res.alipay != null && res.alipay.alipay_trade_query_response != null && res.alipay.alipay_trade_query_response.receipt_amount != null)
                {
                    receipt_amount = Convert.ToDouble(res.alipay.alipay_trade_query_response.receipt_amount);
                }
                else
                {
                    receipt_amount = 0;
                }
                // outPaytotal comes from total_amount and receipt_amount from receipt_amount; each
                // is 0 when its field is missing.
                if (res.alipay != null && res.alipay.alipay_trade_query_response != null && res.alipay.alipay_trade_query_response.total_amount != null)
                {
                    outPaytotal = Convert.ToDouble(res.alipay.alipay_trade_query_response.total_amount);
                }
                else
                {
                    outPaytotal = 0;
                }
                // The log line is written before the code check, so successes and rejected queries
                // both leave one.
                Api.WriteLogForPay("支付宝查询", string.Format("trade_no:{0} msg:{1} code:{2} trade_state{3}", bizContent.out_trade_no, msg, code, trade_state));
                IsExcption = false;
                if (code == "0")
                {
                    return true;
                }
            }
            catch (Exception err)
            {
                msg = err.Message;
                Api.WriteLogForPay("支付宝查询错误", string.Format("trade_no:{0} msg:{1} code:{2} trade_state:{3}", bizContent.out_trade_no, msg, code, trade_state));
                // IsExcption is true only on this path.
                IsExcption = true;
                receipt_amount = 0;
            }
            return false;
        }


        #endregion

        #region 支付宝退款查询
        /// <summary>
        /// 支付宝退款查询
        /// </summary>
        public static int AlipayRefundQuery(AlipayRefundQueryRequest bizContent, out string msg, out string code, out string trade_state, out bool IsExcption,out double receipt_amount)
        {
            msg = code = trade_state = "";
            receipt_amount = 0;
            try
            {
                var res = tradeService.GetAliRefundQuery(bizContent, false);
                if (res != null)
                {
                    msg = res.msg;
                    code = res.code;
                    // When the refund-query details are missing, trade_state stays empty and
                    // receipt_amount is 0, while the outer code still decides the result.
                    if (res.alipay != null && res.alipay.alipay_trade_fastpay_refund_query_response != null)
                    {
                        if (res.alipay.alipay_trade_fastpay_refund_query_response.code != null)
                        {
                            // trade_state is filled from the refund-query response's own code
                            // field, not from a status field.
                            trade_state = res.alipay.alipay_trade_fastpay_refund_query_response.code;
                        }
                        if (res.alipay.alipay_trade_fastpay_refund_query_response.send_back_fee != null)
                        {
                            // send_back_fee is yuan text, so "12.50" gives 12.5.
                            receipt_amount = Convert.ToDouble(res.alipay.alipay_trade_fastpay_refund_query_response.send_back_fee);
                        }
                        else 
                        {
                            receipt_amount = 0;
                        }
                    }
                    else 
                    {
                        receipt_amount = 0;
                    }
                }
                else 
                {
                    receipt_amount = 0;
                }
                Api.WriteLogForPay("支付宝退款查询", string.Format("trade_no:{0} msg:{1} code:{2} trade_state{3}", bizContent.out_trade_no, msg, code, trade_state));
                IsExcption = false;
                // Like WeixinPayRefundQuery, this returns 1 for code "0" and 0 otherwise.
                if (code == "0")
                {
                    return 1;
                }
            }
            catch (Exception err)
            {
                msg = err.Message;
                Api.WriteLogForPay("支付宝退款查询错误", string.Format("trade_no:{0} msg:{1} code:{2} trade_state:{3}", bizContent.out_trade_no, msg, code, trade_state));
                IsExcption = true;
            }
            return 0;
        }
        #endregion

        #region 支付宝支付撤销
        /// <summary>
        /// 支付宝支付撤销
        /// </summary>
        public static bool AlipayReverse(AlipayReverseRequest bizContent, out string msg, out string code, out string action, out string retry_flag)
        {
            msg = code = action = retry_flag = "";
            try
            {
                // action and retry_flag are passed through from the cancel response; they do not
                // change the result.
                var res = tradeService.GetAliCancelTrade(bizContent, true);
                if (res != null)
                {
                    msg = res.msg;
                    code = res.code;
                    if (res.action != null)
                    {
                        action = res.action;
                    }
                    if (res.retry_flag != null)
                    {
                        retry_flag = res.retry_flag;
                    }
                }
                // Unlike WeixinPayReverse, the outcome is logged on every path that reaches this
                // line, not only when an exception occurs.
                Api.WriteLogForPay("支付宝撤销-参数", string.Format("trade_no:{0} msg:{1} code:{2} action:{3} retry_flag:{4}", bizContent.out_trade_no, msg, code, action, retry_flag));
                if (code == "0")
                {
                    return true;
                }
            }
            catch (Exception err)
            {
                msg = err.Message;
                Api.WriteLogForPay("支付宝撤销失败", string.Format("trade_no:{0} msg:{1} code:{2} action:{3} retry_flag:{4}", bizContent.out_trade_no, msg, code, action, retry_flag));
            }
            return false;
        }

        #endregion

        #region 支付宝退款
        /// <summary>
        /// 支付宝退款
        /// </summary>
        public static bool AlipayRefund(AlipayRefundRequest bizContent, out string msg, out string code, out string result_code, out string recall, out double receipt_amount, bool isBlock = true)
        {
            msg = code = result_code = recall = "";
            receipt_amount = 0;
            try
            {
                var res = tradeService.GetAliRefundTrade(bizContent, isBlock);
                if (res != null)
                {
                    msg = res.msg;
                    code = res.code;
                    if (res.alipay != null && res.alipay.alipay_trade_refund_response != null && res.alipay.alipay_trade_refund_response.send_back_fee != null)
                    {
                        // send_back_fee is yuan text; "30.00" gives 30.
                        receipt_amount = Convert.ToDouble(res.alipay.alipay_trade_refund_response.send_back_fee);
                    }
                    else 
                    {
                        // When the response gives no refunded amount, the amount requested is
                        // reported as refunded.
                        receipt_amount = bizContent.refund_amount;
                    }
                }
                else 
                {
                    // With no response at all, the requested amount is still reported as refunded,
                    // while code stays empty, so false is returned.
                    receipt_amount = bizContent.refund_amount;
                }
                // Written before the code check, so both outcomes are logged.
                Api.WriteLogForPay("支付宝退款-参数", string.Format("trade_no:{0} msg:{1} code:{2}", bizContent.out_trade_no, msg, code));
                if (code == "0")
                {
                    return true;
                }
            }
            catch (Exception err)
            {
                msg = err.Message;
                Api.WriteLogForPay("支付宝退款失败", string.Format("trade_no:{0} msg:{1} code:{2}", bizContent.out_trade_no, msg, code));
            }
            return false;
        }
        #endregion

        #endregion

        #region 付款支付-重构

        #region 扫码付款-支付
        /// <summary>
        /// Succeeds only when the service code is "0" and transStatus is "4". code is overwritten
        /// with transStatus, so callers see the transaction status and not the service code.
        /// </summary>
        public static bool CenterPay(PayCenterPrePay bizContent, out string msg, out string code, out double receipt_amount)
        {
            msg = code = "";
            receipt_amount = 0;
            // The shared PayChannel is reset first, so a failed call does not leave the previous
            // payment's channel behind.
            PelvaVia.Catering.Models.Returns.getfromWindowFlagClass.PayChannel = 0;
            try
            {
                var res = tradeService.GetPayCenterPrePay(bizContent, false);
                if (res != null)
                {
                    msg = res.msg;
                    code = res.code;
                }
                try
                {
                    // Code "0" means the center answered the call. The state of the transaction
                    // itself is in transStatus.
                    if (code == "0")
                    {
                        // From the next line on, code holds transStatus, so the later check
                        // against "4" reads the transaction status.
                        var c_bizData = (res as PayCenterPrePayReturnModel).bizDataModel;
                        code = c_bizData.transStatus;
                        // PayChannel is set from the response whatever transStatus turns out to
                        // be.
                        PelvaVia.Catering.Models.Returns.getfromWindowFlagClass.PayChannel = c_bizData.payChannel;
                        // receipt_amount is worked out only for status "4"; any other status
                        // leaves it at 0.
                        if (code == "4")
                        {
                            // amount is in cents.
                            receipt_amount = getReceiptAmountVoid(bizContent.bizOrderNo, bizContent.amount, receipt_amount, c_bizData, c_bizData.receiptAmount);
                        }
                    }
                    else 
                    {
                        // A service code other than "0" returns at once, with code still holding
                        // the service code.
                        return false;
                    }
                }
                catch (Exception ee) {
                    Api.WriteLogForPay("中心支付payCenterPrePay出错：", ee.Data + ee.Message + ee.Source + ee.StackTrace);
                }
                // An exception in the inner block is only logged. Success still requires code to
                // have reached "4".
                if (code == "4")
                {
                    return true;
                }
            }
            catch (Exception err)
            {
                msg = err.Message;
            }
            return false;
        }
        /// <summary>
        /// 支付中心付款-查询-扫码完成前需要查询时用
        /// </summary>
        public static bool CenterPayOrderQuery(string bizOrderNo, int payTypeInfo, int Paytotalfee, PaymentType currentPaymentType, out string msg, out string code, out string trade_state, out bool IsExcption, out double receipt_amount, out double outPaytotal)
        {
            msg = code = trade_state = "";
            receipt_amount = 0;
            outPaytotal = 0;
            // PayChannel is reset as in CenterPay, so afterwards it holds only a channel from this
            // query's own response.
            PelvaVia.Catering.Models.Returns.getfromWindowFlagClass.PayChannel = 0;
            try
            {
                // The query reuses the pre-pay request model, filled only with the order number,
                // pay type, scene, account id and product name.
                PayCenterPrePayRequest request = new PayCenterPrePayRequest();
                request.bizOrderNo = bizOrderNo;
                request.pay_type_info = payTypeInfo;
                // scene is derived from the order number by PaymentHelper. getReceiptAmountVoid
                // derives the same value again to choose how the amount is worked out.
                request.scene = PaymentHelper.GettradeNoPayType(bizOrderNo);
                string productName = "";
                // GetPaymentList overwrites msg and code. They are only reset when the response is
                // not null.
                request.baId = PaymentHelper.GetConsumeOrChargeAccount(Api.GetPaymentList(out msg, out code), currentPaymentType, payTypeInfo, out productName);
                request.productName = productName;
                var res = tradeService.GetPayCenterQueryOrder(request, false);
                if (res != null)
                {
                    msg = res.msg;
                    code = res.code;
                }
                try
                {
                    if (code == "0")
                    { 
                        var c_bizData = (res as PayCenterPrePayReturnModel).bizDataModel;
                        PelvaVia.Catering.Models.Returns.getfromWindowFlagClass.PayChannel = c_bizData.payChannel;
                        // transStatus is mapped to the words WeixinPayOrderQuery passes back: 1 to
                        // USERPAYING, 2 or 3 to PAYERROR, 4 to SUCCESS and 5 to REFUND. Any other
                        // value leaves trade_state empty.
                        if (c_bizData.transStatus == "1")
                        {
                            trade_state = "USERPAYING";
                        }
                        else if (c_bizData.transStatus == "2" || c_bizData.transStatus == "3")
                        {
                            trade_state = "PAYERROR";
                        }
                        else if (c_bizData.transStatus == "4")
                        {
                            trade_state = "SUCCESS";
                            receipt_amount = getReceiptAmountVoid(bizOrderNo, Paytotalfee, receipt_amount, c_bizData, c_bizData.receiptAmount);
                            // The center's amount in cents becomes yuan, so 2580 gives 25.80.
                            outPaytotal = Math.Round(c_bizData.amount / 100.00, 2, MidpointRounding.AwayFromZero);
                        }
                        else if (c_bizData.transStatus == "5")
                        {
                            trade_state = "REFUND";
                        }
                    }
                }
                catch (Exception ee) {
                    Api.WriteLogForPay("中心payCenterQueryOrder出错：", ee.Data + ee.Message + ee.Source + ee.StackTrace);
                }
                IsExcption = false;
                // True means the query returned code "0", not that the payment went through;
                // callers must read trade_state.
                if (code == "0")
                {
                    return true;
                }
            }
            catch (Exception err)
            {
                msg = err.Message;
                IsExcption = true;
            }
            return false;
        }
        #endregion

        #region 扫码付款-退款
        /// <summary>
        /// Refund status "4" or "1" counts as success. A receiptRefundAmount of -1 means none was
        /// returned, so the amount requested, in cents, is used instead.
        /// </summary>
        public static bool CenterPayRefund(PayCenterRefundPay bizContent, out string msg, out string code, out string result_code, out string recall, out double receipt_amount, bool isBlock = true)
        {
            msg = code = result_code = recall = "";
            receipt_amount = 0;
            try
            {
                // The caller's isBlock is forwarded here, while the pay calls above pass false.
                var res = tradeService.GetPayCenterRefund(bizContent, isBlock);
                if (res != null)
                {
                    msg = res.msg;
                    code = res.code;
                }
                // A code other than "0" returns false with result_code still empty.
                if (code == "0")
                {
                    // refundStatus goes out through result_code, so callers read the refund status
                    // from it and the service code from code.
                    var c_bizData = (res as PayCenterRefundPayReturnModel).bizDataModel;
                    result_code = c_bizData.refundStatus;
                    // Any status other than "4" or "1" returns false with result_code set, so
                    // callers can still see which status came back.
                    if (result_code == "4" || result_code == "1")
                    {
                        // Example: a receiptRefundAmount of 500 gives 5.00; -1 with a requested
                        // amount of 800 gives 8.00.
                        receipt_amount = Math.Round((c_bizData.receiptRefundAmount == -1 ? bizContent.amount : c_bizData.receiptRefundAmount) / 100.00, 2, MidpointRounding.AwayFromZero);
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else 
                {
                    return false;
                }
            }
            catch (Exception err)
            {
                msg = err.Message;
                Api.WriteLogForPay("中心退款失败", string.Format("trade_no:{0} msg:{1} code:{2} result_code:{3} recall:{4}", bizContent.bizOrderNo, msg, code, result_code, recall));
            }
            return false;
        }
        /// <summary>
        /// 扫码付款-退款查询
        /// </summary>
        public static bool CenterPayRefundQuery(string bizOrderNo, string bizRefundOrderNo, int amount, int payTypeInfo, PaymentType currentPaymentType, out string msg, out string code, out string result_code, out string recall, out double receipt_amount, bool isBlock = true)
        {
            msg = code = result_code = recall = "";
            receipt_amount = 0;
            try
            {
                PayCenterPrePayRequest request = new PayCenterPrePayRequest();
                request.bizRefundOrderNo = bizRefundOrderNo;
                // The scene is derived from the original order number, while the query itself is
                // keyed by the refund order number.
                request.scene = PaymentHelper.GettradeNoPayType(bizOrderNo);
                request.pay_type_info = payTypeInfo;
                string productName = "";
                request.baId = PaymentHelper.GetConsumeOrChargeAccount(Api.GetPaymentList(out msg, out code), currentPaymentType, payTypeInfo, out productName);
                request.productName = productName;
                var res = tradeService.GetPayCenterQueryRefund(request, isBlock);
                if (res != null)
                {
                    msg = res.msg;
                    code = res.code;
                }
                if (code == "0")
                {
                    var c_bizData = (res as PayCenterRefundPayReturnModel).bizDataModel;
                    result_code = c_bizData.refundStatus;

                    if (result_code == "4" || result_code == "1")
                    {
                        // amount is already in cents here; CenterPayRefundQueryVoid converts it
                        // before the call.
                        receipt_amount = Math.Round((c_bizData.receiptRefundAmount == -1 ? amount : c_bizData.receiptRefundAmount) / 100.00, 2, MidpointRounding.AwayFromZero);
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception err)
            {
                msg = err.Message;
                Api.WriteLogForPay("中心退款查询失败", string.Format("trade_no:{0} msg:{1} code:{2} result_code:{3} recall:{4}", bizRefundOrderNo, msg, code, result_code, recall));
            }
            return false;
        }
        /// <summary>
        /// Polls the refund status up to 6 times: the first try after 0.9 s, then every 1.8 s,
        /// which is at most about 9.9 s. It blocks the calling thread. b is true once one query
        /// succeeds.
        /// </summary>
        public static void CenterPayRefundQueryVoid(string out_trade_no, string bizRefundOrderNo, double refundAmount, int payTypeInfo, PaymentType currentPaymentType, ref bool b, ref string _msg, ref string _code, ref string action, ref string retryflag, ref double receipt_amount, bool isBlock = true) 
        {
            // Each try overwrites _msg, _code, action, retryflag and receipt_amount, so after the
            // loop they hold the values from the last attempt.
            for (int i = 0; i < 6; i++)
            {
                if (i == 0)
                {
                    System.Threading.Thread.Sleep(900);
                }
                else 
                {
                    System.Threading.Thread.Sleep(1800);
                }

                // Yuan to cents, for example 12.34 becomes 1234.
                if (!Api.CenterPayRefundQuery(out_trade_no, bizRefundOrderNo, Convert.ToInt32((Math.Round(refundAmount, 2) * 100)), payTypeInfo, currentPaymentType, out _msg, out _code, out action, out retryflag, out receipt_amount, isBlock))
                {
                    // A failed try sets b to false and the loop goes on. After six failures b
                    // stays false.
                    b = false;
                }
                else 
                {
                    b = true;
                    break;
                }
            }
        }
        /// <summary>
        /// For scene "3" or "20" the receipt amount from the center is used, and -1 means the full
        /// amount. For other scenes the DISCOUNT promotions are subtracted from amount. All values
        /// are in cents and the result is in yuan.
        /// </summary>
        private static double getReceiptAmountVoid(string bizOrderNo, int amount, double receipt_amount, object jo, int receiptAmount)
        {
            if (PaymentHelper.GettradeNoPayType(bizOrderNo) == "3" || PaymentHelper.GettradeNoPayType(bizOrderNo) == "20")
            {
                // Example in scene "3": receiptAmount -1 with an amount of 1500 gives 15.00, and a
                // receiptAmount of 1200 gives 12.00.
                receipt_amount = Math.Round(((receiptAmount == -1 ? amount : receiptAmount) / 100.00), 2, MidpointRounding.AwayFromZero);
            }
            else
            {
                int amountTmp = 0;
                // jo is the pay center's data object. Its promotionDetail JSON is read through the
                // other branch of getWeiXinDiscountAmount, and an empty value adds 0.
                amountTmp = getWeiXinDiscountAmount(jo, "bizData", amountTmp);
                // For these scenes, an amount that is not positive leaves receipt_amount as it was
                // passed in, which is 0 from both callers.
                if (amount > 0)
                {
                    receipt_amount = Math.Round((amount - amountTmp) / 100.00, 2, MidpointRounding.AwayFromZero);
                }
            }
            // The value is in yuan and comes back unchanged when neither branch sets it.
            return receipt_amount;
        }
        #endregion

        #endregion
    }
}
