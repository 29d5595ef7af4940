/*
 * Wraps the TradeService gateway calls for pay, pay query, refund and refund query. Each method
 * builds a request object from its arguments, copies selected response fields into out parameters,
 * logs the exchange and returns true only when the response code is "0". Exceptions are caught,
 * logged with the exception message as msg, and turned into false. The two query methods also set
 * IsExcption, so callers can tell a thrown error from a reply that was merely not successful. Out
 * parameters are assigned before the remote call, so every path leaves them set.
 */
using Newtonsoft.Json;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.SettleAccounts;
using System;
using System.Collections.Generic;

namespace DalberexPay
{
    public class DalberexPayService
    {
        public TradeService tradeService = new TradeService();

        /// <summary>
        /// 澳觅支付
        /// </summary>
        /// <param name="authCode"></param>
        /// <param name="outTradeNo"></param>
        /// <param name="totalFee"></param>
        /// <param name="msg"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public bool Pay(string authCode, ref string outTradeNo, string outBillNo, int payTypeInfo, double totalFee, double billtotal, double discountableAmount, List<GoodInfo> goodsDetail, out string msg, out string code, out string traceNoTmp, out string payChannelTmp)//澳觅支付
        {
            // Clamps the discountable amount. With totalFee 50: -1 becomes 50, 80 becomes 50, and
            // 30 stays 30.
            msg = code = traceNoTmp = payChannelTmp = "";
            try
            {
                if (discountableAmount == -1)
                {
                    discountableAmount = totalFee;
                }
                else if (totalFee <= discountableAmount)
                {
                    discountableAmount = totalFee;
                }
                AliPayClassModel result = tradeService.GetAliPayTrade(new AlipayTradeRequest
                {
                    pay_type_info = payTypeInfo,
                    auth_code = authCode,
                    out_trade_no = outTradeNo,
                    out_bill_no = outBillNo,
                    total_amount = totalFee,
                    discountable_amount = discountableAmount,
                    goods_detail = goodsDetail
                });

                // A null result leaves msg and code as "", which makes the method return false.
                if (result != null)
                {
                    msg = result.msg;
                    code = result.code;
                    if (result.dalberex != null)
                    {
                        if (result.dalberex.merchantOrderId != null)
                        {
                            // outTradeNo is passed by ref, so the caller's trade number is
                            // replaced by the gateway's merchantOrderId when one comes back.
                            outTradeNo = result.dalberex.merchantOrderId;
                        }

                        if (result.dalberex.traceNo != null)
                        {
                            traceNoTmp = result.dalberex.traceNo;
                        }
                        if (result.dalberex.payChannel != null)
                        {
                            payChannelTmp = result.dalberex.payChannel;
                        }
                    }
                }
                WriteLog("澳觅支付", string.Format("auth_code:{0} trade_no:{1} amount:{2} dicountable_amount{5} msg:{3} code:{4}", authCode, outTradeNo, totalFee, msg, code, discountableAmount));
                // Success means exactly the string "0"; a null or any other code is failure.
                return code == "0" ? true : false;
            }
            catch (Exception ex)
            {
                // code keeps whatever it held before the failure, "" when the remote call itself
                // threw.
                msg = ex.Message;
                WriteLog("澳觅支付错误", string.Format("auth_code:{0} trade_no:{1} amount:{2} msg:{3} code:{4}", authCode, outTradeNo, totalFee, msg, code));
            }
            return false;
        }
        /// <summary>
        /// 交易查询，用于异常自动查询和手动查询
        /// </summary>
        /// <param name="payCode"></param>
        ///<param name="outTradeNo"></param>
        /// <param name="traceNoTmp"></param>
        /// <param name="payChannelTmp"></param>
        /// <param name="outBillNo"></param>
        /// <param name="msg"></param>
        /// <param name="code"></param>
        /// <param name="tradeState"></param>
        /// <param name="IsExcption"></param>
        /// <param name="receipt_amount"></param>
        /// <returns></returns>
        public bool PayOrderQuery(string payCode, string outTradeNo, string traceNoTmp, string payChannelTmp, string outBillNo, int payTypeInfo, out string msg, out string code, out string tradeState, out bool IsExcption, out long receipt_amount, out string dalberex)
        {
            // The pay code is sent as the request's qrcode; the other arguments map one-to-one
            // onto the request.
            return AomipayQueryTrade(new AlipayQueryTradeRequest
            {
                qrcode = payCode,
                traceNo = traceNoTmp,
                payChannel = payChannelTmp,
                out_bill_no = outBillNo,
                pay_type_info = payTypeInfo,
                out_trade_no = outTradeNo
            },
            out msg, out code, out tradeState, out IsExcption, out receipt_amount, out dalberex);
        }

        /// <summary>
        /// 澳觅交易查询
        /// </summary>
        /// <param name="bizContent"></param>
        /// <param name="msg"></param>
        /// <param name="code"></param>
        /// <param name="trade_state"></param>
        /// <param name="IsExcption"></param>
        /// <returns></returns>
        public bool AomipayQueryTrade(AlipayQueryTradeRequest bizContent, out string msg, out string code, out string trade_state, out bool IsExcption, out long receipt_amount, out string dalberex)
        {
            msg = code = trade_state = "";
            try
            {
                AliPayClassModel result = tradeService.GetAliQueryTrade(bizContent);

                if (result != null)
                {
                    msg = result.msg;
                    code = result.code;
                }
                // trade_state is taken from payStatusEnum only when that is non-empty, so callers
                // see "" otherwise.
                if (result.dalberex != null && !string.IsNullOrEmpty(result.dalberex.payStatusEnum))
                {
                    trade_state = result.dalberex.payStatusEnum;
                }

                if (result.dalberex != null)
                {//澳觅文档标记：实际付款金额含积分、代金券的抵扣金额
                    // Refunded-style amounts come as nullable; null becomes 0. The whole payload
                    // is also serialized to JSON for the caller to keep.
                    receipt_amount = result.dalberex.userRealPayAmount.HasValue ? result.dalberex.userRealPayAmount.Value : 0;
                    dalberex = JsonConvert.SerializeObject(result.dalberex);
                }
                else
                {
                    receipt_amount = 0;
                    dalberex = "";
                }
                WriteLog("澳觅查询", string.Format("trade_no:{0} msg:{1} code:{2} trade_state{3}", bizContent.out_trade_no, msg, code, trade_state));
                // Reached whenever the call completed, even with a non-"0" code, so false with
                // IsExcption false means the gateway answered but did not succeed.
                IsExcption = false;
                return code == "0" ? true : false;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                WriteLog("澳觅查询错误", string.Format("trade_no:{0} msg:{1} code:{2} trade_state:{3}", bizContent.out_trade_no, msg, code, trade_state));
                // The amount and payload are cleared, so a failed query never passes on values
                // from the response.
                IsExcption = true;
                receipt_amount = 0;
                dalberex = "";
            }
            return false;
        }

        public bool PayRefund(string payResultJson, string pmid, string outTradeNo, string Refundrequestno, double refundfee, string outBillNo, int payTypeInfo, out string msg, out string code, out string resultCode, out string traceNoTmp, out string refundStatusEnumTmp)
        {
            // The refund request number becomes out_request_no; payResultJson and pmid are passed
            // through unchanged.
            return AomipayRefund(new AlipayRefundRequest
            {
                payResultJson = payResultJson,
                pmid = pmid,
                pay_type_info = payTypeInfo,
                out_bill_no = outBillNo,
                out_trade_no = outTradeNo,
                out_request_no = Refundrequestno,
                refund_amount = refundfee
            },
            out msg, out code, out resultCode, out traceNoTmp, out refundStatusEnumTmp);
        }

        /// <summary>
        /// 澳觅退款
        /// </summary>
        /// <param name="bizContent"></param>
        /// <param name="msg"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public bool AomipayRefund(AlipayRefundRequest bizContent, out string msg, out string code, out string result_code, out string traceNoTmp, out string refundStatusEnumTmp)
        {
            // result_code is only ever set to "" here.
            msg = code = result_code = traceNoTmp = refundStatusEnumTmp = "";
            try
            {
                DalberexRefundTradeModel result = tradeService.GetAliRefundTrade(bizContent);
                if (result != null)
                {
                    msg = result.msg;
                    code = result.code;
                    if (result.dalberex != null)
                    {
                        if (result.dalberex.traceNo != null)
                        {
                            traceNoTmp = result.dalberex.traceNo;
                        }
                        // The refund window compares this status with REFUND_SUCC and REFUND_ING,
                        // ignoring case.
                        if (result.dalberex.refundStatusEnum != null)
                        {
                            refundStatusEnumTmp = result.dalberex.refundStatusEnum;
                        }
                    }
                }
                WriteLog("支付宝退款-参数", string.Format("trade_no:{0} msg:{1} code:{2}", bizContent.out_trade_no, msg, code));
                return code == "0" ? true : false;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                WriteLog("支付宝退款失败", string.Format("trade_no:{0} msg:{1} code:{2}", bizContent.out_trade_no, msg, code));
            }
            return false;
        }

        /// <summary>
        /// 澳觅退款查询
        /// </summary>
        /// <param name="bizContent"></param>
        /// <param name="msg"></param>
        /// <param name="code"></param>
        /// <param name="trade_state"></param>
        /// <param name="IsExcption"></param>
        /// <returns></returns>
        public bool AomipayRefundQuery(AlipayRefundQueryRequest bizContent, out string msg, out string code, out string trade_state, out bool IsExcption, out long receipt_amount)
        {
            // receipt_amount starts at 0 so every path, including the catch, returns a defined
            // amount.
            msg = code = trade_state = "";
            receipt_amount = 0;
            try
            {
                DalberexRefundTradeModel result = tradeService.GetAliRefundQuery(bizContent);

                if (result != null)
                {
                    msg = result.msg;
                    code = result.code;
                    // The refunded amount is taken only alongside a non-empty status; an answer
                    // with no status reports 0.
                    if (result.dalberex != null && !string.IsNullOrEmpty(result.dalberex.refundStatusEnum))
                    {
                        trade_state = result.dalberex.refundStatusEnum;
                        receipt_amount = result.dalberex.realRefundAmount;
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
                WriteLog("澳觅退款查询", string.Format("trade_no:{0} msg:{1} code:{2} trade_state{3}", bizContent.out_trade_no, msg, code, trade_state));
                IsExcption = false;
                return code == "0" ? true : false;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                WriteLog("澳觅退款查询错误", string.Format("trade_no:{0} msg:{1} code:{2} trade_state:{3}", bizContent.out_trade_no, msg, code, trade_state));
                // Unlike a completed call with a non-"0" code, a thrown error sets IsExcption,
                // which the refund window's polling treats as a network error if it is the last
                // call made.
                IsExcption = true;
            }
            return false;
        }

        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="content"></param>
        private void WriteLog(string modolestr, string content)
        {
            // The first argument is the module name the log entry is filed under.
            WebUtils.WriteLog(modolestr, content);
        }
    }
}
