// Stand-in (see ApiServer.cs) for the cloud server's payment side that the plug-ins call:
// Dalberex (澳觅) refunds of 007 ("ali.refundTrade", "ali.refundQuery", of the paid Alipay orders of
// ApiServer.MobilePay.cs), the Tiktok group-buying
// coupons of 034 ("tiktok.fulfilmentPrepare/Verify/Query/Cancel"), the scan-code payments that
// 038 confirms ("payConfirm", "payConfirmTableList") and the day end of 037 ("logisticsdayend").
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        private class StubTiktokCoupon
        {
            public string Code, EncryptedCode, Title, VerifyId, CertificateId;
            public int PayFen, TicketFen;
            public long MarketPriceFen;
            public bool Verified;
        }

        private class StubScanPayment
        {
            public string TableNo, BillNo;
            public bool Confirmed;
        }

        private readonly Dictionary<string, StubTiktokCoupon> tiktokCoupons = new Dictionary<string, StubTiktokCoupon>();
        private readonly Dictionary<string, List<string>> tiktokTokens = new Dictionary<string, List<string>>();
        private readonly List<StubScanPayment> scanPayments = new List<StubScanPayment>();
        private int tiktokCount;

        /// <summary>The business day the next day end closes (yyyy-MM-dd).</summary>
        public string BusinessDate { get; private set; } = DateTime.Today.ToString("yyyy-MM-dd");

        /// <summary>Closed business days: date and number of bills paid in it.</summary>
        public List<KeyValuePair<string, int>> DayEnds { get; } = new List<KeyValuePair<string, int>>();

        /// <summary>A paid Dalberex (Alipay) payment the server holds, that "ali.refundTrade" can refund.</summary>
        public void AddDalberexPayment(string tradeNo, double amount)
        {
            lock (sync)
                payOrders[tradeNo] = new StubPayOrder { TradeNo = tradeNo, Channel = "ali", TotalFen = ToFen(amount), Paid = true };
        }

        /// <summary>A Tiktok coupon code that can be prepared and verified once.</summary>
        public void AddTiktokCoupon(string code, string title, int payFen, long marketPriceFen)
        {
            lock (sync)
            {
                tiktokCount++;
                tiktokCoupons[code] = new StubTiktokCoupon
                {
                    Code = code,
                    EncryptedCode = "enc-" + code,
                    Title = title,
                    PayFen = payFen,
                    TicketFen = payFen,
                    MarketPriceFen = marketPriceFen,
                    CertificateId = "C" + tiktokCount
                };
            }
        }

        /// <summary>A guest paid the bill of a table by scanning its code; the staff have to confirm it.</summary>
        public void AddScanPayment(string tableNo, string billNo)
        {
            lock (sync)
                scanPayments.Add(new StubScanPayment { TableNo = tableNo, BillNo = billNo });
        }

        private static long ToFen(double yuan)
        {
            return (long)Math.Round(yuan * 100, MidpointRounding.AwayFromZero);
        }

        void RegisterPayment()
        {
            // Refund of a paid Alipay order (ApiServer.MobilePay.cs), in part or whole; "40004" is the refusal the window reads.
            Handle("ali.refundTrade", biz =>
            {
                string tradeNo = (string)biz["out_trade_no"] ?? "";
                string requestNo = (string)biz["out_request_no"] ?? "";
                long fen = ToFen((double?)biz["refund_amount"] ?? 0);
                var payment = PayOrder("ali", biz);
                if (payment == null || !payment.Paid)
                    return new { code = "40004", msg = "no payment " + tradeNo };
                if (requestNo.Length == 0)
                    return new { code = "40004", msg = "no refund number" };
                if (fen <= 0 || payment.RefundedFen + fen > payment.TotalFen)
                    return new { code = "40004", msg = "refund " + fen + " exceeds the " + (payment.TotalFen - payment.RefundedFen) + " left of " + tradeNo };
                if (payment.Refunds.ContainsKey(requestNo))
                    return new { code = "40004", msg = "refund request " + requestNo + " was already made" };
                payment.Refunds[requestNo] = fen;
                payment.RefundedFen += fen;
                return new
                {
                    code = "0",
                    msg = "",
                    alipay = new { alipay_trade_refund_response = new { send_back_fee = Yuan(fen) } },
                    dalberex = new
                    {
                        refundId = "R" + tradeNo + "-" + payment.Refunds.Count,
                        merchantRefundNo = requestNo,
                        refundAmount = fen,
                        realRefundAmount = fen,
                        refundStatusEnum = "REFUND_SUCC",
                        traceNo = "T" + tradeNo,
                        resultCode = "0"
                    }
                };
            });

            Handle("ali.refundQuery", biz =>
            {
                string tradeNo = (string)biz["out_trade_no"] ?? "";
                string requestNo = (string)biz["out_request_no"] ?? "";
                long fen = 0;
                var payment = PayOrder("ali", biz);
                if (payment == null || !payment.Refunds.TryGetValue(requestNo, out fen))
                    return new { code = "40004", msg = "no refund " + requestNo + " of " + tradeNo };
                return new { code = "0", msg = "", alipay = new { alipay_trade_fastpay_refund_query_response = new { code = "10000", send_back_fee = Yuan(fen) } }, dalberex = new { merchantRefundNo = requestNo, refundAmount = fen, realRefundAmount = fen, refundStatusEnum = "REFUND_SUCC", resultCode = "0" } };
            });

            // Prepare looks a code up (plain or inside a scanned URL) and hands out a verify token.
            Handle("tiktok.fulfilmentPrepare", biz =>
            {
                string code = (string)biz["code"];
                string url = (string)biz["qrcode_url"];
                if (string.IsNullOrEmpty(code) && !string.IsNullOrEmpty(url))
                    code = url.Substring(url.LastIndexOf('/') + 1);
                StubTiktokCoupon coupon;
                if (string.IsNullOrEmpty(code) || !tiktokCoupons.TryGetValue(code, out coupon))
                    return new { code = "1", msg = "no coupon " + code };
                if (coupon.Verified)
                    return new { code = "1", msg = "coupon " + code + " was already used" };
                string token = "VT" + (tiktokTokens.Count + 1);
                tiktokTokens[token] = new List<string> { coupon.EncryptedCode };
                return new
                {
                    code = "0",
                    msg = "",
                    list = new
                    {
                        code = "0",
                        errcode = "0",
                        res = new
                        {
                            verify_token = token,
                            certificates = new[]
                            {
                                new
                                {
                                    encrypted_code = coupon.EncryptedCode,
                                    expire_time = 0,
                                    amount = new { original_amount = coupon.MarketPriceFen, pay_amount = coupon.PayFen, ticket_amount = coupon.TicketFen, merchant_ticket_amount = coupon.TicketFen },
                                    sku = new { sku_id = "S" + coupon.CertificateId, title = coupon.Title, market_price = coupon.MarketPriceFen, groupon_type = 1 }
                                }
                            }
                        }
                    }
                };
            });

            // Verify redeems the prepared codes of a token; a code redeemed before gets result 1.
            Handle("tiktok.fulfilmentVerify", biz =>
            {
                string token = (string)biz["verify_token"] ?? "";
                List<string> prepared;
                if (!tiktokTokens.TryGetValue(token, out prepared))
                    return new { code = "1", msg = "unknown verify_token " + token };
                var codes = ((JArray)biz["encrypted_codes"] ?? new JArray()).Select(c => (string)c).ToList();
                var results = new List<object>();
                foreach (string encrypted in codes)
                {
                    var coupon = tiktokCoupons.Values.FirstOrDefault(c => c.EncryptedCode == encrypted);
                    if (coupon == null || !prepared.Contains(encrypted))
                        results.Add(new { code = encrypted, result = 1, msg = "code not prepared with this token" });
                    else if (coupon.Verified)
                        results.Add(new { code = encrypted, result = 1, msg = "coupon " + coupon.Code + " was already used", origin_code = coupon.Code });
                    else
                    {
                        coupon.Verified = true;
                        coupon.VerifyId = "V" + coupon.CertificateId;
                        results.Add(new { code = encrypted, result = 0, msg = "", origin_code = coupon.Code, certificate_id = coupon.CertificateId, verify_id = coupon.VerifyId });
                    }
                }
                return new { code = "0", msg = "", list = new { code = "0", errcode = "0", res = new { verify_results = results } } };
            });

            Handle("tiktok.fulfilmentQuery", biz =>
            {
                string encrypted = (string)biz["encrypted_code"] ?? "";
                var coupon = tiktokCoupons.Values.FirstOrDefault(c => c.EncryptedCode == encrypted);
                if (coupon == null)
                    return new { code = "1", msg = "no coupon " + encrypted };
                return new
                {
                    code = "0",
                    msg = "",
                    list = new
                    {
                        code = "0",
                        errcode = "0",
                        res = new
                        {
                            certificate = new
                            {
                                encrypted_code = coupon.EncryptedCode,
                                status = coupon.Verified ? 2 : 1,
                                amount = new { original_amount = coupon.MarketPriceFen, pay_amount = coupon.PayFen, ticket_amount = coupon.TicketFen },
                                sku = new { title = coupon.Title, market_price = coupon.MarketPriceFen },
                                verify = coupon.Verified ? new { can_cancel = true, certificate_id = coupon.CertificateId, verify_id = coupon.VerifyId } : null
                            }
                        }
                    }
                };
            });

            // Cancel undoes a redemption, so the coupon can be used again.
            Handle("tiktok.fulfilmentCancel", biz =>
            {
                string verifyId = (string)biz["verify_id"] ?? "";
                string certificateId = (string)biz["certificate_id"] ?? "";
                var coupon = tiktokCoupons.Values.FirstOrDefault(c => c.Verified && c.VerifyId == verifyId && c.CertificateId == certificateId);
                if (coupon == null)
                    return new { code = "1", msg = "no redemption " + verifyId };
                coupon.Verified = false;
                coupon.VerifyId = null;
                return new { code = "0", msg = "", list = new { code = "0", errcode = "0" } };
            });

            Handle("payConfirm", biz =>
            {
                string tableNo = (string)biz["tableNo"] ?? "";
                string billNo = (string)biz["billNo"] ?? "";
                var payment = scanPayments.FirstOrDefault(p => p.TableNo == tableNo && p.BillNo == billNo);
                if (payment == null)
                    return new { code = "1", msg = "no scan-code payment of bill " + billNo + " on table " + tableNo };
                if (payment.Confirmed)
                    return new { code = "1", msg = "the payment of bill " + billNo + " is already confirmed" };
                payment.Confirmed = true;
                return new { code = "0", msg = "" };
            });

            Handle("payConfirmTableList", biz =>
            {
                bool confirmed = (bool?)biz["isConfirmed"] ?? false;
                return new
                {
                    code = "0",
                    msg = "",
                    list = scanPayments.Where(p => p.Confirmed == confirmed).Select(p => new { tableno = p.TableNo, billid = p.BillNo, tablename = TableName(p.TableNo) })
                };
            });

            // Day end: isend 0 asks whether the business day can close, isend 1 (with the
            // authorisation number in epno) closes it. Open tables block it with code "2".
            Handle("logisticsdayend", biz =>
            {
                int isEnd = (int?)biz["isend"] ?? 0;
                string epno = (string)biz["epno"] ?? "";
                int billCount = PaidBills.Count - DayEnds.Sum(d => d.Value);
                if (bills.Count > 0)
                    return new { code = "2", msg = "tables still open: " + string.Join(",", bills.Keys.OrderBy(k => k)), paydate = BusinessDate, billcount = billCount };
                if (isEnd == 0)
                    return new { code = "0", msg = "", paydate = BusinessDate, billcount = billCount };
                if (string.IsNullOrEmpty(epno))
                    return new { code = "1", msg = "closing the day needs an authorisation", paydate = BusinessDate, billcount = billCount };
                string closed = BusinessDate;
                DayEnds.Add(new KeyValuePair<string, int>(closed, billCount));
                BusinessDate = DateTime.ParseExact(closed, "yyyy-MM-dd", null).AddDays(1).ToString("yyyy-MM-dd");
                return new { code = "0", msg = "", paydate = closed, billcount = billCount };
            });
        }
    }
}
