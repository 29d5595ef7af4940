// Stand-in for the cloud server's look-ups and prints of member charges and deals (the maker's
// server), on the charges of ApiServer.Member.cs and the deals of ApiServer.Settle.cs: a charge by
// its trade number ("chargeDetailByBiz": status 1 committed, 2 previewed and not committed, 3 dropped
// or refunded), a deal by its deal id ("consumeView": status 2 committed, 1 not yet, 3 cancelled), the
// stored value a member paid in and the shop has not yet invoiced ("chargeReceiptstat") and an invoice
// of part of it ("chargeReceiptbatch"), the member who holds a coupon ("getc2uinfo": a coupon added
// with its owner, ApiServer.Coupon.cs), and the prints of a charge ("printCityPayment", by the charge
// number "chargeCommitOrCancle" gave), of a refunded charge ("printCityPaymentCancel", by its trade
// number) and of a grade change ("printMemberShipLevelChg"), kept in Printouts.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        /// <summary>Invoiced stored value: trade number → card and fen.</summary>
        private readonly Dictionary<string, KeyValuePair<string, long>> chargeReceipts = new Dictionary<string, KeyValuePair<string, long>>();

        /// <summary>The money (fen, without gifts) a member paid in by committed charges.</summary>
        private long PaidInFen(StubMember m)
        {
            return charges.Values.Where(c => c.CardNo == m.CardNo && c.State == "committed").Sum(c => c.MoneyFen);
        }

        private long InvoiceableFen(StubMember m)
        {
            return PaidInFen(m) - chargeReceipts.Values.Where(r => r.Key == m.CardNo).Sum(r => r.Value);
        }

        private static JObject ChargePrintout(string kind, JObject biz, StubCharge c)
        {
            return new JObject
            {
                ["kind"] = kind, ["station"] = biz["computerip"], ["epno"] = biz["epno"] ?? biz["payuserid"], ["cno"] = c.CardNo,
                ["bizid"] = c.BizId, ["businessno"] = c.DealId, ["money"] = c.MoneyFen / 100.0, ["gift"] = c.GiftFen / 100.0
            };
        }

        void RegisterMemberDeals()
        {
            // Type 1: a charge, as the charge window reads it.
            Handle("chargeDetailByBiz", biz =>
            {
                StubCharge c;
                if (!charges.TryGetValue((string)biz["tradeNumber"] ?? "", out c))
                    return Gateway(5006, "no charge " + biz["tradeNumber"]);
                int status = c.State == "committed" ? 1 : c.State == "pending" ? 2 : 3;
                return Gateway(0, "", new
                {
                    total_fee = c.MoneyFen + c.GiftFen, award_fee = c.GiftFen, award_credit = 0, charge_id = c.DealId, cno = c.CardNo,
                    biz_id = c.BizId, type = 1, status, award_coupons = new object[0]
                });
            });

            Handle("consumeView", biz =>
            {
                var deal = deals.Values.FirstOrDefault(d => d.DealId == (string)biz["deal_id"]);
                if (deal == null)
                    return Gateway(5006, "no deal " + biz["deal_id"]);
                var m = FindMember(deal.CardNo);
                return Gateway(0, "", new
                {
                    deal_id = deal.DealId, cno = deal.CardNo, biz_id = deal.BizId, type = 1, stored_pay = deal.SubFen, stored_sale_pay = deal.SaleFen,
                    credit_pay = deal.DebtFen, status = deal.Cancelled ? 3 : deal.Committed ? 2 : 1,
                    balance = m.BalanceFen.ToString(), credit = "0"
                });
            });

            Handle("chargeReceiptstat", biz =>
            {
                var m = FindMember((string)biz["cno"]);
                if (m == null)
                    return Gateway(5003, "no member " + biz["cno"]);
                return Gateway(0, "", new { cno = m.CardNo, user_total = PaidInFen(m), shop_total = InvoiceableFen(m) });
            });

            Handle("chargeReceiptbatch", biz =>
            {
                var m = FindMember((string)biz["cno"]);
                string bizId = (string)biz["biz_id"];
                long money = (long?)biz["money"] ?? 0;
                if (m == null)
                    return Gateway(5003, "no member " + biz["cno"]);
                if (string.IsNullOrEmpty(bizId) || chargeReceipts.ContainsKey(bizId))
                    return Gateway(5005, "biz_id is empty or used");
                if (money <= 0 || money > InvoiceableFen(m))
                    return Gateway(5019, "money must be above 0 and at most " + InvoiceableFen(m));
                chargeReceipts[bizId] = new KeyValuePair<string, long>(m.CardNo, money);
                return Gateway(0, "", new { result = "SUCCESS" });
            });

            Handle("getc2uinfo", biz =>
            {
                StubCoupon coupon;
                int cno;
                if (!coupons.TryGetValue((string)biz["c2u_id"] ?? "", out coupon) || coupon.Owner == null)
                    return new { code = "5018", msg = "no member holds " + biz["c2u_id"], list = (object)null };
                if (!int.TryParse(coupon.Owner, out cno))
                    return new { code = "5018", msg = "card " + coupon.Owner + " is not a number", list = (object)null };
                return new { code = "0", msg = "", list = (object)new { res = new { cno } } };
            });

            Handle("printCityPayment", biz =>
            {
                var c = charges.Values.FirstOrDefault(x => x.DealId == (string)biz["businessno"] && (x.State == "committed" || x.State == "refunded"));
                if (c == null)
                    return new { code = "5020", msg = "no charge " + biz["businessno"] + " to print" };
                var split = biz["splitPriceList"] as JArray;
                if ((int?)biz["invoiceSplit"] == 1 && (split == null || split.Any(p => (double)p <= 0) || Math.Abs(split.Sum(p => (double)p) * 100 - c.MoneyFen) > 0.5))
                    return new { code = "5021", msg = "the split amounts must be above 0 and add up to " + c.MoneyFen / 100.0 };
                var printout = ChargePrintout("printCityPayment", biz, c);
                printout["reprint"] = biz["reprint"];
                printout["split"] = split;
                Printouts.Add(printout);
                return new { code = "0", msg = "" };
            });

            // businessno: the trade number of the refunded charge (the window sends it so).
            Handle("printCityPaymentCancel", biz =>
            {
                StubCharge c;
                if (!charges.TryGetValue((string)biz["businessno"] ?? "", out c) || c.State != "refunded")
                    return new { code = "5020", msg = "no refunded charge " + biz["businessno"] + " to print" };
                Printouts.Add(ChargePrintout("printCityPaymentCancel", biz, c));
                return new { code = "0", msg = "" };
            });

            Handle("printMemberShipLevelChg", biz =>
            {
                var m = FindMember((string)biz["memberno"]);
                if (m == null)
                    return new { code = "5003", msg = "no member " + biz["memberno"] };
                Printouts.Add(new JObject
                {
                    ["kind"] = "printMemberShipLevelChg", ["station"] = biz["computerip"], ["epno"] = biz["chguserno"], ["cno"] = m.CardNo,
                    ["name"] = m.Name, ["grade"] = m.GradeName, ["chgamount"] = biz["chgamount"], ["chgtype"] = biz["chgtype"]
                });
                return new { code = "0", msg = "" };
            });
        }
    }
}
