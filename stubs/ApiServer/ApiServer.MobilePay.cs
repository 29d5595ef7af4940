// Stand-in for the cloud server's mobile-pay gateway (WeChat Pay and Alipay behind the maker's
// server): the terminal's handsets create a pay order whose QR code the guest scans ("unifiedorder"
// for WeChat, amount in fen; "precreateTrade" for Alipay, amount in yuan) and query it
// ("payOrderquery", "queryTrade"); the POS refunds a paid WeChat order ("wx.payRefund"). An order
// stays unpaid until the payer's side pays it (PayByScan, a test's own call). The payer's pay code
// is resolved to the payer's OpenID ("wx.authcodetoopenid", "payCenterAuthcodetoopenid", 019).
// The till's scans of a pay code start orders here too (ApiServer.ScanPay.cs).
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        private class StubPayOrder
        {
            public string TradeNo, Channel, CodeUrl, AuthCode, BillNo;
            public long TotalFen, RefundedFen;
            public bool Paid, Closed;
            public Dictionary<string, long> Refunds = new Dictionary<string, long>();
        }

        private readonly Dictionary<string, StubPayOrder> payOrders = new Dictionary<string, StubPayOrder>();
        private readonly Dictionary<string, string> payerCodes = new Dictionary<string, string>();

        /// <summary>The payer scans a pay order's QR code (its code_url) and pays it in full; false when there is nothing to pay.</summary>
        public bool PayByScan(string codeUrl)
        {
            lock (sync)
            {
                var order = payOrders.Values.FirstOrDefault(o => o.CodeUrl == codeUrl);
                if (order == null || order.Paid || order.Closed)
                    return false;
                order.Paid = true;
                return true;
            }
        }

        /// <summary>The pay code a payer's phone shows, which the server resolves to the payer's OpenID.</summary>
        public void AddPayerCode(string authCode, string openId)
        {
            lock (sync)
                payerCodes[authCode] = openId;
        }

        private object CreatePayOrder(string channel, string tradeNo, long fen, string codeUrl)
        {
            if (string.IsNullOrEmpty(tradeNo))
                return new { code = "8001", msg = "out_trade_no is required" };
            if (payOrders.ContainsKey(tradeNo))
                return new { code = "8002", msg = "out_trade_no " + tradeNo + " was already used" };
            if (fen <= 0)
                return new { code = "8003", msg = "the amount must be above 0" };
            payOrders[tradeNo] = new StubPayOrder { TradeNo = tradeNo, Channel = channel, TotalFen = fen, CodeUrl = codeUrl + tradeNo };
            return new { code = "0", msg = "", code_url = codeUrl + tradeNo };
        }

        private StubPayOrder PayOrder(string channel, Newtonsoft.Json.Linq.JObject biz)
        {
            StubPayOrder order;
            return payOrders.TryGetValue((string)biz["out_trade_no"] ?? "", out order) && order.Channel == channel ? order : null;
        }

        void RegisterMobilePay()
        {
            Handle("unifiedorder", biz => CreatePayOrder("wx", (string)biz["out_trade_no"], (long?)biz["total_fee"] ?? 0, "weixin://wxpay/bizpayurl?pr="));

            Handle("precreateTrade", biz => CreatePayOrder("ali", (string)biz["out_trade_no"], ToFen((double?)biz["total_fee"] ?? 0), "https://qr.alipay.com/"));

            Handle("payOrderquery", biz =>
            {
                var order = PayOrder("wx", biz);
                if (order == null)
                    return new { code = "8004", msg = "ORDERNOTEXIST " + biz["out_trade_no"], trade_state = "" };
                return new { code = "0", msg = "", trade_state = WxState(order), total_fee = order.TotalFen.ToString() };
            });

            Handle("queryTrade", biz =>
            {
                var order = PayOrder("ali", biz);
                if (order == null)
                    return new { code = "40004", msg = "TRADE_NOT_EXIST " + biz["out_trade_no"], trade_status = "" };
                return new { code = "0", msg = "", trade_status = AliStatus(order) };
            });

            Handle("wx.payRefund", biz =>
            {
                var order = PayOrder("wx", biz);
                long fen = (long?)biz["refund_fee"] ?? 0;
                string refundNo = (string)biz["out_refund_no"] ?? "";
                if (order == null || !order.Paid)
                    return new { code = "8005", msg = "no paid WeChat order " + biz["out_trade_no"], return_code = "FAIL" };
                if (fen <= 0 || order.RefundedFen + fen > order.TotalFen)
                    return new { code = "8006", msg = "refund " + fen + " exceeds the " + (order.TotalFen - order.RefundedFen) + " left of " + order.TradeNo, return_code = "FAIL" };
                if (order.Refunds.ContainsKey(refundNo))
                    return new { code = "8007", msg = "refund " + refundNo + " was already made", return_code = "FAIL" };
                order.Refunds[refundNo] = fen;
                order.RefundedFen += fen;
                return new { code = "0", msg = "", return_code = "SUCCESS", result_code = "SUCCESS", refund_fee = fen.ToString(), settlement_refund_fee = fen.ToString() };
            });

            Handle("wx.authcodetoopenid", biz =>
            {
                string openId;
                if (!payerCodes.TryGetValue((string)biz["authCode"] ?? "", out openId))
                    return new { code = "8008", msg = "unknown pay code " + biz["authCode"] };
                return new { code = "0", msg = "", openid = openId, sub_openid = openId };
            });

            Handle("payCenterAuthcodetoopenid", biz =>
            {
                string openId;
                if (!payerCodes.TryGetValue((string)biz["authCode"] ?? "", out openId))
                    return new { code = "8008", msg = "unknown pay code " + biz["authCode"] };
                return new { code = "0", msg = "", bizData = JsonConvert.SerializeObject(new { openid = openId, subOpenid = openId }) };
            });
        }
    }
}
