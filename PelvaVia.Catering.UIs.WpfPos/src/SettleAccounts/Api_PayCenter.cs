/*
 * Wraps the QR-code payment calls of tradeService for checkout: pay, cancel, pay query and cancel
 * query. Each method copies the service's msg and code to the caller and reads a status field from
 * the icbcpay payload. Status outputs start at a non-success default, so a missing payload reads
 * as not successful. Exceptions are caught, logged with out_trade_no and reported through msg,
 * with a method-specific code.
 */
using System;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Models.PayCenter;
using Newtonsoft.Json;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Service.Operate;
using PelvaVia.Catering.Service.Shifts;
using PelvaVia.Catering.Service.Table;
using PelvaVia.Catering.Service.Trade;
using PelvaVia.Catering.Service.BasicData;
namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    public static partial class Api
    {
        #region 工行e支付

        #region 二维码付款
        public static void ICBCQrcodePay(ICBCePayQrcodePayRequest request, out string msg, out string code, out int pay_status)
        {
            // pay_status starts at 2 and changes only when the payload carries a status. A
            // non-numeric status makes int.Parse throw, which lands in the catch below.
            pay_status = 2;
            try
            {
                msg = "";
                code = "";
                var res = tradeService.GetQrcodePay(request, false);
                if (res != null)
                {
                    msg = res.msg;
                    code = res.code;
                    if (res.icbcpay != null && res.icbcpay.pay_status != null)
                    {
                        pay_status = int.Parse(res.icbcpay.pay_status);//成功1  失败2
                    }

                }
            }
            catch (Exception err)
            {
                // Code "1" marks an exception in this method; ICBCQrcodeQuery uses "ex" for the
                // same case.
                code = "1";
                msg = err.Message;
                Api.WriteLogForPay("工银e支付付款失败", string.Format("trade_no:{0} msg:{1} code:{2}", request.out_trade_no, msg, code));
            }
        }
        #endregion
        #region 二维码撤销支付
        public static bool ICBCQrcodeReject(ICBCePayQrcodeRejectRequest request, out string msg, out string code, bool isBlock = true)
        {
            try
            {
                msg = "";
                code = "";
                // Success depends only on the payload return_code being "0". The service code is
                // passed out but not checked, and a null response or payload keeps the "-1"
                // default and returns false.
                string return_code = "-1";
                var res = tradeService.GetQrcodeReject(request, isBlock);
                if (res != null)
                {
                    msg = res.msg;
                    code = res.code;
                    if (res.icbcpay != null && res.icbcpay.return_code != null)
                    {
                        return_code = res.icbcpay.return_code; //撤销成功 0
                    }

                }
                if (return_code == "0")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception err)
            {
                code = "";
                msg = err.Message;
                Api.WriteLogForPay("工银e支付撤销失败", string.Format("trade_no:{0} msg:{1} code:{2}", request.out_trade_no, msg, code));
                return false;
            }
        }
        #endregion
        #region 二维码支付查询
        public static void ICBCQrcodeQuery(ICBCePayQrcodeQueryRequest request, out string msg, out string code, out int pay_status)
        {
            // Same flow as ICBCQrcodePay: pay_status defaults to 2, and a missing or null status
            // keeps it.
            pay_status = 2;
            try
            {
                msg = "";
                code = "";
                var res = tradeService.GetQrcodeQuery(request, false);
                if (res != null)
                {
                    msg = res.msg;
                    code = res.code;
                    if (res.icbcpay != null && res.icbcpay.pay_status != null)
                    {
                        pay_status = int.Parse(res.icbcpay.pay_status);//成功1  失败2
                    }

                }
            }
            catch (Exception err)
            {
                // An exception here yields code "ex", unlike the "1" used by ICBCQrcodePay.
                code = "ex";
                msg = err.Message;
                Api.WriteLogForPay("工银e支付查询失败", string.Format("trade_no:{0} msg:{1} code:{2}", request.out_trade_no, msg, code));
            }
        }
        #endregion

        #region 二维码撤销查询
        public static bool ICBCQrcodeRejectQuery(ICBCePayQrcodeRejectRequest request, out string msg, out string code, out int return_code, out bool IsExcption)
        {
            // Unlike ICBCQrcodeReject, the return value says whether the service code is "0", that
            // is, whether the query itself succeeded. The cancellation outcome goes to
            // return_code, which defaults to 2 when absent. IsExcption tells a thrown call apart
            // from a call that failed normally.
            return_code = 2;
            try
            {
                msg = "";
                code = "";
                var res = tradeService.GetQrcodeRejectQuery(request, false);
                if (res != null)
                {
                    msg = res.msg;
                    code = res.code;
                    if (res.icbcpay != null && res.icbcpay.return_code != null)
                    {
                        return_code = int.Parse(res.icbcpay.return_code);//撤销成功 0
                    }

                }
                IsExcption = false;
                if (code == "0")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception err)
            {
                IsExcption = true;
                code = "";
                msg = err.Message;
                // The log records "ex" as the code, while the caller receives an empty code.
                Api.WriteLogForPay("工银e支付查询失败", string.Format("trade_no:{0} msg:{1} code:{2}", request.out_trade_no, msg, "ex"));
                return false;
            }
        }
        #endregion
        #endregion
    }
}
