// Stand-in for the cloud server's scan payments at the till: the cashier scans the pay code a
// payer's phone shows (AddPayerCode, ApiServer.MobilePay.cs) and the server starts a pay order of
// the mobile-pay orders for it: WeChat ("wx.payMicropay", amount in fen), Alipay ("ali.payTrade",
// in yuan; its Dalberex view for 007) or the pay centre ("payCenterPrePay", in fen). The order waits
// for the payer ("USERPAYING") until the payer confirms it on the phone (PayByCode, a test's own
// call); the till queries it ("wx.payOrderquery", "ali.queryTrade", "payCenterQueryOrder"),
// reverses it ("wx.payReverse", "ali.cancelTrade": closes it unpaid, refunds it in whole once paid)
// or refunds it ("payCenterRefund"; "wx.payRefund" and "ali.refundTrade" stand in MobilePay.cs and
// Payment.cs) and reads a refund back ("wx.refundQuery", "payCenterQueryRefund"). "getPrePayInfo"
// finds a paid order (or a used group-buy coupon, ApiServer.GroupBuy.cs) for the till to record.
// Mini-program payments of a bill (AddAppletPayment) are refunded by "appletRefund"; the Meituan
// QR pay order of a bill (AddMeituanAllinPayOrder; the bill's meituanAllinPayId in ApiServer.Table.cs
// counts those not closed) is closed by "cancelMeituanAllinPay".
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        /// <summary>The payer confirms on the phone the payment the till started with this pay code; false when none waits.</summary>
        public bool PayByCode(string authCode)
        {
            lock (sync)
            {
                var order = payOrders.Values.FirstOrDefault(o => o.AuthCode == authCode && !o.Paid && !o.Closed);
                if (order == null)
                    return false;
                order.Paid = true;
                return true;
            }
        }

        /// <summary>A guest paid a bill in the mini program; "appletRefund" refunds it.</summary>
        public void AddAppletPayment(string billId, string orderNo, double amount)
        {
            lock (sync)
                payOrders[orderNo] = new StubPayOrder { TradeNo = orderNo, Channel = "applet", BillNo = billId, TotalFen = ToFen(amount), Paid = true };
        }

        /// <summary>A guest opened the Meituan QR pay order of a bill; returns its code, which PayByScan pays.</summary>
        public string AddMeituanAllinPayOrder(string billNo, double amount)
        {
            lock (sync)
            {
                string tradeNo = "MT-" + billNo + "-" + (payOrders.Values.Count(o => o.Channel == "meituan" && o.BillNo == billNo) + 1);
                payOrders[tradeNo] = new StubPayOrder { TradeNo = tradeNo, Channel = "meituan", BillNo = billNo, TotalFen = ToFen(amount), CodeUrl = "meituan-allinpay:" + tradeNo };
                return "meituan-allinpay:" + tradeNo;
            }
        }

        /// <summary>Starts the order of a scanned pay code, or gives the refusal text.</summary>
        private StubPayOrder ScanPayOrder(string channel, string tradeNo, long fen, string authCode, string billNo, out string refusal, out bool badCode)
        {
            refusal = null;
            badCode = !payerCodes.ContainsKey(authCode ?? "") || payOrders.Values.Any(o => o.AuthCode == authCode);
            if (string.IsNullOrEmpty(tradeNo))
                refusal = "out_trade_no is required";
            else if (payOrders.ContainsKey(tradeNo))
                refusal = "out_trade_no " + tradeNo + " was already used";
            else if (fen <= 0)
                refusal = "the amount must be above 0";
            else if (badCode)
                refusal = "pay code " + authCode + " is unknown or was already used";
            if (refusal != null)
                return null;
            var order = new StubPayOrder { TradeNo = tradeNo, Channel = channel, TotalFen = fen, AuthCode = authCode, BillNo = billNo };
            payOrders[tradeNo] = order;
            return order;
        }

        private static string Yuan(long fen)
        {
            return (fen / 100.0).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>Refunds all that is left of a paid order and closes it; closes an unpaid one.</summary>
        private static void Reverse(StubPayOrder order)
        {
            if (order.Paid)
                order.RefundedFen = order.TotalFen;
            order.Closed = true;
        }

        // WeChat trade_state: NOTPAY, USERPAYING (a scanned pay code), SUCCESS, REFUND (refunded in part or whole), REVOKED (closed unpaid).
        private static string WxState(StubPayOrder o)
        {
            return o.Paid ? (o.RefundedFen > 0 ? "REFUND" : "SUCCESS") : o.Closed ? "REVOKED" : o.AuthCode != null ? "USERPAYING" : "NOTPAY";
        }

        // Alipay trade_status (TRADE_CLOSED: closed unpaid or refunded in whole), and its Dalberex payStatusEnum.
        private static string AliStatus(StubPayOrder o)
        {
            return o.Paid ? (o.RefundedFen == o.TotalFen ? "TRADE_CLOSED" : "TRADE_SUCCESS") : o.Closed ? "TRADE_CLOSED" : "WAIT_BUYER_PAY";
        }

        private static object Dalberex(StubPayOrder o)
        {
            return new
            {
                merchantOrderId = o.TradeNo,
                payOrderId = "C" + o.TradeNo,
                traceNo = "T" + o.TradeNo,
                payChannel = "ALIPAY",
                payStatusEnum = o.Paid ? (o.RefundedFen == o.TotalFen ? "REFUND_SUCC" : "PAY_SUCC") : o.Closed ? "PAY_CLOSED" : "PAY_ING",
                totalAmount = o.TotalFen,
                userRealPayAmount = o.Paid ? o.TotalFen : 0
            };
        }

        // Pay-centre transStatus: 1 paying, 3 closed unpaid, 4 paid, 5 refunded (in part or whole).
        private static object CenterOrder(StubPayOrder o)
        {
            string status = o.Paid ? (o.RefundedFen > 0 ? "5" : "4") : o.Closed ? "3" : "1";
            return JsonConvert.SerializeObject(new
            {
                requestId = o.TradeNo,
                transStatus = status,
                orderNo = "C" + o.TradeNo,
                finalOrderNo = "C" + o.TradeNo,
                bizOrderNo = o.TradeNo,
                payChannel = o.AuthCode != null && o.AuthCode.StartsWith("1") ? 1 : 2,
                receiptAmount = o.Paid ? o.TotalFen : 0,
                promotionDetail = "",
                amount = o.TotalFen
            });
        }

        private static object CenterRefund(StubPayOrder o, string refundNo)
        {
            return JsonConvert.SerializeObject(new { refundStatus = "4", refundOrderNo = "R" + refundNo, bizRefundOrderNo = refundNo, bizOrderNo = o.TradeNo, promotionDetail = "", receiptRefundAmount = o.Refunds[refundNo] });
        }

        void RegisterScanPay()
        {
            Handle("wx.payMicropay", biz =>
            {
                string refusal;
                bool badCode;
                var order = ScanPayOrder("wx", (string)biz["out_trade_no"], (long?)biz["total_fee"] ?? 0, (string)biz["auth_code"], (string)biz["out_bill_no"], out refusal, out badCode);
                if (order == null)
                    return new { code = badCode ? "AUTH_CODE_INVALID" : "PARAM_ERROR", msg = refusal, return_code = "SUCCESS", result_code = "FAIL" };
                return new { code = "USERPAYING", msg = "waiting for the payer to confirm", return_code = "SUCCESS", result_code = "FAIL", trade_state = "USERPAYING", total_fee = order.TotalFen.ToString() };
            });

            Handle("wx.payOrderquery", biz =>
            {
                var order = PayOrder("wx", biz);
                if (order == null)
                    return new { code = "ORDERNOTEXIST", msg = "no WeChat order " + biz["out_trade_no"], return_code = "SUCCESS", result_code = "FAIL", trade_state = (string)null, total_fee = (string)null };
                return new { code = "0", msg = "", return_code = "SUCCESS", result_code = "SUCCESS", trade_state = WxState(order), total_fee = order.TotalFen.ToString() };
            });

            Handle("wx.payReverse", biz =>
            {
                var order = PayOrder("wx", biz);
                if (order == null)
                    return new { code = "ORDERNOTEXIST", msg = "no WeChat order " + biz["out_trade_no"], result_code = "FAIL", recall = "N" };
                if (order.Closed || order.RefundedFen > 0)
                    return new { code = "TRADE_STATE_ERROR", msg = "order " + order.TradeNo + " is already closed or refunded", result_code = "FAIL", recall = "N" };
                Reverse(order);
                return new { code = "0", msg = "", result_code = "SUCCESS", recall = "N" };
            });

            Handle("wx.refundQuery", biz =>
            {
                string refundNo = (string)biz["out_refund_no"] ?? "";
                var order = payOrders.Values.FirstOrDefault(o => o.Channel == "wx" && o.Refunds.ContainsKey(refundNo));
                if (order == null)
                    return new { code = "REFUNDNOTEXIST", msg = "no WeChat refund " + refundNo };
                string fen = order.Refunds[refundNo].ToString();
                return new { code = "0", msg = "", refund_status_0 = "SUCCESS", refund_fee_0 = fen, settlement_refund_fee_0 = fen };
            });

            Handle("ali.payTrade", biz =>
            {
                string refusal;
                bool badCode;
                var order = ScanPayOrder("ali", (string)biz["out_trade_no"], ToFen((double?)biz["total_amount"] ?? 0), (string)biz["auth_code"], (string)biz["out_bill_no"], out refusal, out badCode);
                if (order == null)
                    return new { code = "40004", msg = refusal };
                return new { code = "10003", msg = "waiting for the payer to confirm", trade_status = AliStatus(order), dalberex = Dalberex(order) };
            });

            Handle("ali.queryTrade", biz =>
            {
                var order = PayOrder("ali", biz);
                if (order == null)
                    return new { code = "40004", msg = "TRADE_NOT_EXIST " + biz["out_trade_no"] };
                return new
                {
                    code = "0",
                    msg = "",
                    trade_status = AliStatus(order),
                    alipay = new { alipay_trade_query_response = new { total_amount = Yuan(order.TotalFen), receipt_amount = Yuan(order.Paid ? order.TotalFen : 0) } },
                    dalberex = Dalberex(order)
                };
            });

            // action: close (unpaid) or refund (paid).
            Handle("ali.cancelTrade", biz =>
            {
                var order = PayOrder("ali", biz);
                if (order == null)
                    return new { code = "40004", msg = "TRADE_NOT_EXIST " + biz["out_trade_no"], retry_flag = "N" };
                if (order.Closed || order.RefundedFen > 0)
                    return new { code = "40004", msg = "trade " + order.TradeNo + " is already closed or refunded", retry_flag = "N" };
                string action = order.Paid ? "refund" : "close";
                Reverse(order);
                return new { code = "0", msg = "", action = action, retry_flag = "N" };
            });

            Handle("payCenterPrePay", biz =>
            {
                string refusal;
                bool badCode;
                var order = ScanPayOrder("center", (string)biz["bizOrderNo"], (long?)biz["amount"] ?? 0, (string)biz["authCode"], (string)biz["out_bill_no"], out refusal, out badCode);
                if (order == null)
                    return new { code = "8008", msg = refusal };
                return new { code = "0", msg = "", bizData = CenterOrder(order) };
            });

            Handle("payCenterQueryOrder", biz =>
            {
                StubPayOrder order;
                if (!payOrders.TryGetValue((string)biz["bizOrderNo"] ?? "", out order) || order.Channel != "center")
                    return new { code = "ORDERNOTEXIST", msg = "no pay-centre order " + biz["bizOrderNo"] };
                return new { code = "0", msg = "", bizData = CenterOrder(order) };
            });

            Handle("payCenterRefund", biz =>
            {
                StubPayOrder order;
                long fen = (long?)biz["amount"] ?? 0;
                string refundNo = (string)biz["bizRefundOrderNo"] ?? "";
                if (!payOrders.TryGetValue((string)biz["bizOrderNo"] ?? "", out order) || order.Channel != "center" || !order.Paid)
                    return new { code = "8005", msg = "no paid pay-centre order " + biz["bizOrderNo"] };
                if (refundNo.Length == 0 || order.Refunds.ContainsKey(refundNo))
                    return new { code = "8007", msg = "refund number " + refundNo + " is missing or was already used" };
                if (fen <= 0 || order.RefundedFen + fen > order.TotalFen)
                    return new { code = "8006", msg = "refund " + fen + " exceeds the " + (order.TotalFen - order.RefundedFen) + " left of " + order.TradeNo };
                order.Refunds[refundNo] = fen;
                order.RefundedFen += fen;
                return new { code = "0", msg = "", bizData = CenterRefund(order, refundNo) };
            });

            Handle("payCenterQueryRefund", biz =>
            {
                string refundNo = (string)biz["bizRefundOrderNo"] ?? "";
                var order = payOrders.Values.FirstOrDefault(o => o.Channel == "center" && o.Refunds.ContainsKey(refundNo));
                if (order == null)
                    return new { code = "8009", msg = "no pay-centre refund " + refundNo };
                return new { code = "0", msg = "", bizData = CenterRefund(order, refundNo) };
            });

            // The paid order (by trade number, the channel's number or the pay code) or used coupon to record.
            Handle("getPrePayInfo", biz =>
            {
                string no = (string)biz["orderNo"] ?? "";
                var order = payOrders.Values.FirstOrDefault(o => o.Paid && (o.TradeNo == no || "C" + o.TradeNo == no || (o.AuthCode != null && o.AuthCode == no)));
                if (order != null)
                    return new { code = "0", msg = "", list = new[] { new { bizOrderNo = order.TradeNo, finalOrderNo = "C" + order.TradeNo, amount = (order.TotalFen - order.RefundedFen) / 100.0 } } };
                var coupon = groupCoupons.FirstOrDefault(c => c.Code == no && c.Used);
                if (coupon != null)
                    return new { code = "0", msg = "", list = new[] { new { bizOrderNo = coupon.Code, finalOrderNo = coupon.Code, amount = coupon.DealValue } } };
                StubTiktokCoupon tiktok;
                if (tiktokCoupons.TryGetValue(no, out tiktok) && tiktok.Verified)
                    return new { code = "0", msg = "", list = new[] { new { bizOrderNo = tiktok.EncryptedCode, finalOrderNo = tiktok.CertificateId, amount = tiktok.MarketPriceFen / 100.0 } } };
                return new { code = "1", msg = "no payment " + no };
            });

            // A mini-program payment of a bill refunded (amount in fen, else all that is left), or a
            // Meituan coupon used through it ("mtCoupon") cancelled.
            Handle("appletRefund", biz =>
            {
                if ((string)biz["type"] == "mtCoupon" || (string)biz["method"] == "mtCoupon")
                {
                    string refusal = CancelGroupCoupon((string)biz["outTradeNo"] ?? (string)biz["couponcode"], null);
                    return refusal == null ? new { code = "0", msg = "" } : new { code = "1", msg = refusal };
                }
                string billId = (string)biz["billId"] ?? (string)biz["billid"] ?? "";
                var order = payOrders.Values.FirstOrDefault(o => o.Channel == "applet" && o.BillNo == billId && o.RefundedFen < o.TotalFen);
                if (order == null)
                    return new { code = "1", msg = "no mini-program payment left to refund on bill " + billId };
                long fen = (long?)(biz["amount"] ?? biz["refundAmount"] ?? biz["totalFree"]) ?? order.TotalFen - order.RefundedFen;
                if (fen <= 0 || order.RefundedFen + fen > order.TotalFen)
                    return new { code = "1", msg = "refund " + fen + " exceeds the " + (order.TotalFen - order.RefundedFen) + " left on bill " + billId };
                order.Refunds[(string)biz["refundNo"] ?? "R" + (order.Refunds.Count + 1)] = fen;
                order.RefundedFen += fen;
                return new { code = "0", msg = "" };
            });

            // bizCode 0: closed now; 10: was closed before; 20: paid, so it is refunded instead.
            Handle("cancelMeituanAllinPay", biz =>
            {
                string billNo = (string)biz["billNo"] ?? "";
                var order = payOrders.Values.LastOrDefault(o => o.Channel == "meituan" && o.BillNo == billNo);
                if (order == null)
                    return new { code = "1", msg = "no Meituan pay order on bill " + billNo, list = (object)null };
                int bizCode = order.Paid ? 20 : order.Closed ? 10 : 0;
                string bizMsg = order.Paid ? "order " + order.TradeNo + " is paid: refund it" : "";
                if (!order.Paid)
                    order.Closed = true;
                return new { code = "0", msg = "", list = (object)new { code = "200", msg = "", content = new { bizCode, bizMsg } } };
            });
        }
    }
}
