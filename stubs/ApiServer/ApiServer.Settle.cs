// Stand-in for the cloud server's settlement (the maker's server): the fast-food bill previewed and
// checked out in one call ("previewOrCheckout": previewOrCheckout 1 previews, 2 and 3 check out),
// its lines kept and priced as ApiServer.FastFood.cs says, a checked-out bill kept as paid
// among the settled bills (PaidBills, FastFoodPaidBills; the operator's shift, the day's count)
// and a repeat answered "0010" (checked out on another device). The request's promotion discount
// (discountInfos, as the 014 plug-in fills it) comes off the total, a staff meal (staffmealflag 0)
// is priced at 0, the table card number (fastfoodno) stays with the bill, and ordered dishes sold
// out beyond what is left (ApiServer.Terminal.cs's sold-out state) come back in gqlist.
// A member card pays part of a bill from its stored value in two steps: "dealPreview" holds the
// deal under its biz_id, "dealCommit" takes sub_balance (fen) off the card's balance held by
// ApiServer.Member.cs (its paid-in part, stored_sale_pay, in proportion to the charged money the card still holds); with payment_mode 12 (member credit) the deal takes nothing and the commit
// keeps payment_amount as the member's debt. "dealCancel" undoes a deal, committed or not. Either
// frees the card's lock on the deal (ApiServer.DealLock.cs).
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
            public long SubFen, DebtFen;
            /// <summary>The part of SubFen that was money paid in (not gifts): paid-in and gift value are spent in proportion.</summary>
            public long SaleFen;
            public bool Committed, Cancelled;
        }

        /// <summary>The checked-out fast-food bills among PaidBills, in order.</summary>
        public List<KeyValuePair<string, double>> FastFoodPaidBills { get { return PaidBills.Where(b => fastFoods.ContainsKey(b.Key)).ToList(); } }
        private readonly Dictionary<string, StubDeal> deals = new Dictionary<string, StubDeal>();
        private readonly Dictionary<string, string> fastFoodNos = new Dictionary<string, string>();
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

        /// <summary>What a member owes on credit (payment_mode 12 deals), in fen.</summary>
        public long MemberDebtFen(string cardNo)
        {
            lock (sync)
                return FindMember(cardNo).DebtFen;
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
                if (string.IsNullOrEmpty(billId))
                    billId = "K" + (++fastFoodCount);
                object refusal;
                var bill = KeepFastFood(billId, biz, out refusal);
                if (bill == null)
                    return refusal;
                var opening = biz["opentablereq"] as JObject ?? new JObject();
                bool staffMeal = bill.StaffMeal;
                double consume = Consume(bill);
                double discount = staffMeal ? 0 : PromotionDiscount(biz["discountInfos"]);
                if (discount < 0 || discount > consume)
                    return new { code = "4004", msg = "discount " + discount + " is not within the bill's " + consume };
                double total = Math.Round(consume - discount, 2);
                if (!string.IsNullOrEmpty((string)opening["fastfoodno"]))
                    fastFoodNos[billId] = (string)opening["fastfoodno"];
                string cardNo;
                fastFoodNos.TryGetValue(billId, out cardNo);
                var soldOutLines = bill.Lines.GroupBy(l => l.Dish).Where(g => SoldOutLeft(g.Key.No) < g.Sum(l => l.Count))
                    .Select(g => new { dishesNo = g.Key.No, dishesname = g.Key.Name, dishesId = g.Key.Id, dnId = 1 }).ToList();
                int mode = (int?)biz["previewOrCheckout"] ?? 0;
                if (mode == 2 || mode == 3)
                {
                    var checkout = biz["checkoutreq"] as JObject ?? new JObject();
                    double amount = (double?)checkout["amount"] ?? 0;
                    if (Math.Abs(amount - total) > 0.005)
                        return new { code = "4001", msg = "amount " + amount + " differs from the bill total " + total };
                    double paid = ((JArray)checkout["paymentlist"] ?? new JArray()).Sum(Takings);
                    if (paid + 0.005 < amount)
                        return new { code = "4002", msg = "paid " + paid + " is less than " + amount };
                    // Kept settled as a table checkout is, in the shift and the day's bills.
                    KeepSettled(new StubBill { BillId = billId, BillNo = bill.BillNo, TableNo = (string)biz["tableno"], EpNo = (string)biz["epno"], Member = (int?)opening["member"] ?? 1 }, checkout, total);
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
                            billno = bill.BillNo,
                            fastfoodno = cardNo,
                            notype = string.IsNullOrEmpty(cardNo) ? 1 : 2,
                            consume,
                            discountamount = discount,
                            dstype = (int?)biz["dstype"] ?? 0,
                            discountInfos = discount > 0 ? biz["discountInfos"] : null,
                            totalconsume = total,
                            list = FastFoodLines(bill)
                        }
                    },
                    gqlist = soldOutLines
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
                long sub = (long?)biz["sub_balance"] ?? 0, debt = 0;
                if (sub < 0 || sub > ((long?)biz["consume_amount"] ?? 0))
                    return Gateway(5010, "sub_balance must be between 0 and consume_amount");
                if (sub > m.BalanceFen)
                    return Gateway(5009, "balance " + m.BalanceFen + " is less than " + sub);
                if ((int?)biz["payment_mode"] == 12)
                {
                    debt = (long?)biz["payment_amount"] ?? 0;
                    if (sub != 0 || debt <= 0 || debt > ((long?)biz["consume_amount"] ?? 0))
                        return Gateway(5014, "a credit deal takes no stored value and payment_amount must be between 0 and consume_amount");
                }
                var deal = new StubDeal { BizId = bizId, DealId = "T" + (deals.Count + 1), CardNo = m.CardNo, SubFen = sub, DebtFen = debt };
                deals[bizId] = deal;
                return Gateway(0, "", new { tcId = deal.DealId, verify_password = memberPasswords.ContainsKey(m.CardNo), verify_sms = false, balance = (double)m.BalanceFen, credit = 0, coupons = new object[0] });
            });

            Handle("dealCommit", biz =>
            {
                StubDeal deal;
                if (!deals.TryGetValue((string)biz["biz_id"] ?? "", out deal))
                    return Gateway(5006, "no deal " + biz["biz_id"]);
                if (deal.Committed || deal.Cancelled)
                    return Gateway(5007, "deal " + deal.BizId + " is already " + (deal.Cancelled ? "cancelled" : "committed"));
                var m = FindMember(deal.CardNo);
                if (m.BalanceFen < deal.SubFen)
                    return Gateway(5008, "balance is less than the deal");
                long heldSale = PaidInFen(m) - deals.Values.Where(d => d.CardNo == m.CardNo && d.Committed && !d.Cancelled).Sum(d => d.SaleFen);
                deal.SaleFen = m.BalanceFen == 0 ? 0 : Math.Min(deal.SubFen, Math.Max(0, deal.SubFen * heldSale / m.BalanceFen));
                m.BalanceFen -= deal.SubFen;
                m.DebtFen += deal.DebtFen;
                deal.Committed = true;
                ReleaseLock(deal);
                return Gateway(0, "", new { deal_id = deal.DealId, stored_pay = deal.SubFen.ToString(), stored_sale_pay = deal.SaleFen.ToString(), credit = "0", balance = m.BalanceFen.ToString() });
            });

            Handle("dealCancel", biz =>
            {
                StubDeal deal;
                if (!deals.TryGetValue((string)biz["biz_id"] ?? "", out deal))
                    return Gateway(5006, "no deal " + biz["biz_id"]);
                if (deal.Cancelled)
                    return Gateway(5007, "deal " + deal.BizId + " is already cancelled");
                if (deal.Committed)
                {
                    var m = FindMember(deal.CardNo);
                    m.BalanceFen += deal.SubFen;
                    m.DebtFen -= deal.DebtFen;
                }
                deal.Cancelled = true;
                ReleaseLock(deal);
                return Gateway(0, "", new { result = "SUCCESS" });
            });
        }

        /// <summary>The promotion discount of a fast-food request: summary.promo_discount of its
        /// discountInfos, which the POS sends as JSON text (or empty).</summary>
        private static double PromotionDiscount(JToken discountInfos)
        {
            string text = discountInfos == null || discountInfos.Type == JTokenType.Null ? "" : discountInfos.Type == JTokenType.String ? (string)discountInfos : discountInfos.ToString();
            if (string.IsNullOrWhiteSpace(text))
                return 0;
            return (double?)JObject.Parse(text)["summary"]?["promo_discount"] ?? 0;
        }
    }
}
