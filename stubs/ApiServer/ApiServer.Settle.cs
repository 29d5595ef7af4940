// Stand-in for the cloud server's settlement (the maker's server): the fast-food bill previewed and
// checked out in one call ("previewOrCheckout": previewOrCheckout 1 previews, 2 and 3 check out),
// priced from the menu it holds, a checked-out bill kept as paid (FastFoodPaidBills) and a repeat answered "0010"
// (checked out on another device); and a member card paying part of a bill from its stored value
// in two steps: "dealPreview" holds the deal under its biz_id, "dealCommit" takes sub_balance
// (fen) off the card's balance held by ApiServer.Member.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        private class StubDeal
        {
            public string BizId, DealId, CardNo;
            public long SubFen;
            public bool Committed;
        }

        /// <summary>Checked-out fast-food bills, in order (apart from PaidBills, which the bill
        /// report pairs with the "checkOut" calls).</summary>
        public List<KeyValuePair<string, double>> FastFoodPaidBills { get; } = new List<KeyValuePair<string, double>>();
        private readonly Dictionary<string, StubDeal> deals = new Dictionary<string, StubDeal>();
        private int fastFoodCount;

        /// <summary>Adds a member card holding balanceFen of stored value.</summary>
        public void AddMemberCard(string cardNo, string phone, string name, long balanceFen)
        {
            lock (sync)
                members.Add(new StubMember { CardNo = cardNo, Phone = phone, Name = name, BalanceFen = balanceFen });
        }

        /// <summary>A member card's stored value, in fen.</summary>
        public long MemberBalanceFen(string cardNo)
        {
            lock (sync)
                return FindMember(cardNo).BalanceFen;
        }

        private static object Gateway(int errcode, string errmsg, object res = null)
        {
            return new { code = errcode.ToString(), msg = errmsg, list = new { errcode, errmsg, res } };
        }

        void RegisterSettle()
        {
            Handle("previewOrCheckout", biz =>
            {
                string billId = (string)biz["billid"];
                if (!string.IsNullOrEmpty(billId) && FastFoodPaidBills.Any(b => b.Key == billId))
                    return new { code = "0010", msg = "bill " + billId + " is already checked out" };
                var lines = new List<KeyValuePair<StubDish, double>>();
                foreach (var line in (JArray)biz["orderdishesreq"]?["dishesList"] ?? new JArray())
                {
                    string no = (string)line["dishesNo"];
                    var dish = dishes.FirstOrDefault(d => d.No == no);
                    if (dish == null)
                        return new { code = "2002", msg = "dish " + no + " is not on the menu" };
                    lines.Add(new KeyValuePair<StubDish, double>(dish, (double?)line["count"] ?? 0));
                }
                if (lines.Count == 0)
                    return new { code = "2003", msg = "no dishes ordered" };
                double total = Math.Round(lines.Sum(l => l.Key.Price * l.Value) + ((double?)biz["packing"] ?? 0), 2);
                if (string.IsNullOrEmpty(billId))
                    billId = "K" + (++fastFoodCount);
                int mode = (int?)biz["previewOrCheckout"] ?? 0;
                if (mode == 2 || mode == 3)
                {
                    var checkout = biz["checkoutreq"] as JObject ?? new JObject();
                    double amount = (double?)checkout["amount"] ?? 0;
                    if (Math.Abs(amount - total) > 0.005)
                        return new { code = "4001", msg = "amount " + amount + " differs from the bill total " + total };
                    double paid = ((JArray)checkout["paymentlist"] ?? new JArray()).Sum(p => ((double?)p["price"] ?? 0) - ((double?)p["changeamount"] ?? 0));
                    if (paid + 0.005 < amount)
                        return new { code = "4002", msg = "paid " + paid + " is less than " + amount };
                    FastFoodPaidBills.Add(new KeyValuePair<string, double>(billId, total));
                }
                else if (mode != 1)
                    return new { code = "4003", msg = "previewOrCheckout must be 1, 2 or 3" };
                return new
                {
                    code = "0",
                    msg = "",
                    list = new[]
                    {
                        new
                        {
                            billid = billId,
                            billno = (string)biz["billno"],
                            consume = total,
                            totalconsume = total,
                            list = lines.Select(l => new { dishesid = l.Key.Id, dishesno = l.Key.No, dishesname = l.Key.Name, count = l.Value, price = l.Key.Price })
                        }
                    },
                    gqlist = new object[0]
                };
            });

            Handle("dealPreview", biz =>
            {
                var m = FindMember((string)biz["cno"]);
                if (m == null)
                    return Gateway(5003, "no member " + biz["cno"]);
                string bizId = (string)biz["biz_id"];
                if (string.IsNullOrEmpty(bizId) || deals.ContainsKey(bizId))
                    return Gateway(5005, "biz_id is empty or used");
                long sub = (long?)biz["sub_balance"] ?? 0;
                if (sub < 0 || sub > ((long?)biz["consume_amount"] ?? 0))
                    return Gateway(5010, "sub_balance must be between 0 and consume_amount");
                if (sub > m.BalanceFen)
                    return Gateway(5009, "balance " + m.BalanceFen + " is less than " + sub);
                var deal = new StubDeal { BizId = bizId, DealId = "T" + (deals.Count + 1), CardNo = m.CardNo, SubFen = sub };
                deals[bizId] = deal;
                return Gateway(0, "", new { tcId = deal.DealId, verify_password = false, verify_sms = false, balance = (double)m.BalanceFen, credit = 0, coupons = new object[0] });
            });

            Handle("dealCommit", biz =>
            {
                StubDeal deal;
                if (!deals.TryGetValue((string)biz["biz_id"] ?? "", out deal))
                    return Gateway(5006, "no deal " + biz["biz_id"]);
                if (deal.Committed)
                    return Gateway(5007, "deal " + deal.BizId + " is already committed");
                var m = FindMember(deal.CardNo);
                if (m.BalanceFen < deal.SubFen)
                    return Gateway(5008, "balance is less than the deal");
                m.BalanceFen -= deal.SubFen;
                deal.Committed = true;
                return Gateway(0, "", new { deal_id = deal.DealId, stored_pay = deal.SubFen.ToString(), stored_sale_pay = "0", credit = "0", balance = m.BalanceFen.ToString() });
            });
        }
    }
}
