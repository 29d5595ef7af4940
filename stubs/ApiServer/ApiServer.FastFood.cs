// Stand-in for the cloud server's fast-food bills (the maker's server). The bill a fast-food
// preview sends ("previewOrCheckout", ApiServer.Settle.cs) is kept with its number (the one sent,
// or a new one) and its lines, each under a detail id (billdetailedid: the one the POS sends back,
// or a new one). "fastFoodFreeOrBack" gives lines free (freeFlag 1) or takes the gift back (0),
// returns dishes (backDishesReq: the count comes off the line), discounts lines (discount percent),
// ends a line's repurchase (cancleBuyAgainReq) and answers the bill priced again. A line is priced
// at the menu price (less its discount), a free one at 0 and a repurchased one (buyagainflag 2) at
// its buyagaindiscount percent, which must be what a repurchase rule of the shop gives
// (AddBuyAgainRule, listed by "shareTable_v2" as buyagainList) for as many of the rule's dishes
// bought. "fastFoodCounterCheckout_v2" reopens a checked-out fast-food bill by its number and
// answers its lines and payments for the refund, "insertRefundRecords" takes the refunds made for
// bills settled or open, "deletedishes" the dishes deleted at the counter,
// and the fast-food function panel's layout is kept by type ("iUFunctionpanel", read back by
// "getFunctionpanel").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        private class StubFastFoodLine
        {
            public string DetailId;
            public StubDish Dish;
            public double Count, Discount = 100, LineDiscount = 100;
            public bool Free;
            public int BuyAgainFlag, ProgramId;
        }

        private class StubFastFood
        {
            public string BillId, BillNo;
            public bool StaffMeal;
            public double Packing;
            public List<StubFastFoodLine> Lines = new List<StubFastFoodLine>();
            public int LineCount;
        }

        private class StubBuyAgainRule
        {
            public int ProgramId, Count, Discount;
            public string Name;
            public StubDish Dish, Gift;
        }

        private readonly Dictionary<string, StubFastFood> fastFoods = new Dictionary<string, StubFastFood>();
        private readonly List<StubBuyAgainRule> buyAgainRules = new List<StubBuyAgainRule>();
        private readonly Dictionary<int, string> functionPanels = new Dictionary<int, string>();

        /// <summary>A repurchase rule: for every count of dishNo bought, one giftNo at discount percent.</summary>
        public void AddBuyAgainRule(int programId, string name, string dishNo, int count, string giftNo, int discount)
        {
            lock (sync)
                buyAgainRules.Add(new StubBuyAgainRule
                {
                    ProgramId = programId, Name = name, Count = count, Discount = discount,
                    Dish = dishes.First(d => d.No == dishNo), Gift = dishes.First(d => d.No == giftNo)
                });
        }

        /// <summary>The repurchase rules as the POS's BuyAgainClass reads them.</summary>
        private object BuyAgainList()
        {
            return buyAgainRules.Select(r => new
            {
                programid = r.ProgramId, programName = r.Name, favourabletype = 1, type = 1, Enable = 1,
                dishesId = r.Dish.Id, dishesno = r.Dish.No, dnid = 1, count = r.Count,
                benefitdishesid = r.Gift.Id, benefitdishesno = r.Gift.No, benefitdnid = 1, benefitvalue = r.Discount
            }).ToList();
        }

        /// <summary>Keeps the bill of a fast-food request (its orderdishesreq) under billId; null
        /// with the refusal when a dish is not on the menu or none is ordered.</summary>
        private StubFastFood KeepFastFood(string billId, JObject request, out object refusal)
        {
            StubFastFood kept;
            fastFoods.TryGetValue(billId, out kept);
            // A new number starts with the dining type sent (1 eat-in, 3 take-away), which the fast-food screen parses from its first digit.
            var bill = new StubFastFood
            {
                BillId = billId, BillNo = string.IsNullOrEmpty((string)request["billno"]) ? kept?.BillNo ?? (string)request["dningtype"] + DateTime.Now.ToString("yyyyMMdd") + (fastFoods.Count + 1).ToString("0000") : (string)request["billno"],
                LineCount = kept?.LineCount ?? 0,
                StaffMeal = (int?)(request["opentablereq"] as JObject)?["staffmealflag"] == 0, Packing = (double?)request["packing"] ?? 0
            };
            refusal = null;
            foreach (var line in (request["orderdishesreq"] as JObject)?["dishesList"] as JArray ?? new JArray())
            {
                string no = (string)line["dishesNo"], detailId = (string)line["billdetailedid"];
                var dish = dishes.FirstOrDefault(d => d.No == no);
                if (dish == null)
                {
                    refusal = new { code = "2002", msg = "dish " + no + " is not on the menu" };
                    return null;
                }
                bill.Lines.Add(new StubFastFoodLine
                {
                    DetailId = string.IsNullOrEmpty(detailId) ? billId + "-" + ++bill.LineCount : detailId, Dish = dish, Count = (double?)line["count"] ?? 0,
                    Free = (int?)line["freeflag"] == 1, BuyAgainFlag = (int?)line["buyagainflag"] ?? 0,
                    Discount = (int?)line["buyagainflag"] == 2 ? (double?)line["buyagaindiscount"] ?? 100 : 100, ProgramId = (int?)line["dsid"] ?? 0,
                    LineDiscount = (int?)line["dandiscountflag"] == 1 ? (double?)line["discount"] ?? 100 : 100
                });
            }
            if (bill.Lines.Count == 0)
            {
                refusal = new { code = "2003", msg = "no dishes ordered" };
                return null;
            }
            refusal = BuyAgainRefusal(bill.Lines);
            if (refusal != null)
                return null;
            fastFoods[billId] = bill;
            return bill;
        }

        /// <summary>A repurchased line needs a rule giving its dish at its discount, and the rule's dishes bought for it.</summary>
        private object BuyAgainRefusal(List<StubFastFoodLine> lines)
        {
            foreach (var gifts in lines.Where(l => l.BuyAgainFlag == 2).GroupBy(l => buyAgainRules.FirstOrDefault(r => r.Gift == l.Dish && r.Discount == l.Discount)))
            {
                if (gifts.Key == null)
                    return new { code = "4005", msg = gifts.First().Dish.Name + " at " + gifts.First().Discount + "% is no repurchase of the shop" };
                double bought = lines.Where(l => l.Dish == gifts.Key.Dish && l.BuyAgainFlag != 2 && !l.Free).Sum(l => l.Count);
                if (bought < gifts.Key.Count * gifts.Sum(g => g.Count))
                    return new { code = "4006", msg = gifts.Key.Name + " needs " + gifts.Key.Count + " " + gifts.Key.Dish.Name + " for each " + gifts.Key.Gift.Name };
            }
            return null;
        }

        private static double LinePrice(StubFastFood bill, StubFastFoodLine line)
        {
            return bill.StaffMeal || line.Free ? 0 : Math.Round(line.Dish.Price * line.Discount / 100 * line.LineDiscount / 100, 2);
        }

        private static double Consume(StubFastFood bill)
        {
            return Math.Round(bill.Lines.Sum(l => LinePrice(bill, l) * l.Count) + (bill.StaffMeal ? 0 : bill.Packing), 2);
        }

        /// <summary>The lines of a kept bill as the POS's getMenuByTableMenuListItem reads them; the counter
        /// rebuilds its grid from them (dishesApiClass.getMenuByTableMenuListItemToMenuClass reads the
        /// toppings: the stand-in keeps none on a fast-food line).</summary>
        private static IEnumerable<object> FastFoodLines(StubFastFood bill)
        {
            return bill.Lines.Select(l => new
            {
                billdetailedid = l.DetailId, dishesid = l.Dish.Id, dishesno = l.Dish.No, dishesname = l.Dish.Name, count = l.Count,
                price = LinePrice(bill, l), originalprice = l.Dish.Price, freeflag = l.Free ? 1 : 0, buyagainflag = l.BuyAgainFlag,
                buyagaindiscount = l.Discount, dsid = l.ProgramId, discount = l.LineDiscount, discountflag = l.LineDiscount < 100 ? 1 : 0, dandiscountflag = l.LineDiscount < 100 ? 1 : 0, alreadyorderdishes = 1,
                toppings = new object[0]
            });
        }

        void RegisterFastFood()
        {
            Handle("fastFoodFreeOrBack", biz =>
            {
                var request = biz["checkOutPreviewReq"] as JObject;
                string billId = (string)request?["billid"];
                if (string.IsNullOrEmpty(billId) || !fastFoods.ContainsKey(billId) || FastFoodPaidBills.Any(b => b.Key == billId))
                    return new { code = "2001", msg = "no open fast-food bill " + billId };
                object refusal;
                var bill = KeepFastFood(billId, request, out refusal);
                if (bill == null)
                    return refusal;
                var free = (biz["freeDishesReqList"] as JArray ?? new JArray()).Select(f => new { req = f, line = bill.Lines.FirstOrDefault(l => l.DetailId == (string)f["billdetailedId"]) }).ToList();
                var back = ((biz["backDishesReq"] as JObject)?["backDishesList"] as JArray ?? new JArray()).Select(b => new { req = b, line = bill.Lines.FirstOrDefault(l => l.DetailId == (string)b["billdetailedid"]) }).ToList();
                var cancel = biz["cancleBuyAgainReq"] as JObject;
                var cancelled = cancel == null ? null : bill.Lines.FirstOrDefault(l => l.DetailId == (string)cancel["billdetailedid"] && l.BuyAgainFlag != 0);
                // Discounts of toppings (dicounttype 1) leave the bill as it is: the stand-in prices no toppings.
                var discounts = (biz["discountDishesReq"] as JArray ?? new JArray()).Where(d => (int?)d["dicounttype"] != 1)
                    .Select(d => new { req = d, line = bill.Lines.FirstOrDefault(l => l.DetailId == (string)d["billdetailedId"]) }).ToList();
                if (free.Any(f => f.line == null) || back.Any(b => b.line == null) || discounts.Any(d => d.line == null) || cancel != null && cancelled == null)
                    return new { code = "2005", msg = "a line named is not on bill " + billId };
                if (back.Any(b => ((double?)b.req["count"] ?? 0) <= 0 || ((double?)b.req["count"] ?? 0) > b.line.Count))
                    return new { code = "2006", msg = "a returned count is not within its line's" };
                if (discounts.Any(d => ((double?)d.req["discount"] ?? -1) < 0 || ((double?)d.req["discount"] ?? -1) > 100))
                    return new { code = "2008", msg = "a discount must be between 0 and 100" };
                foreach (var f in free)
                    f.line.Free = (int?)f.req["freeFlag"] == 1;
                foreach (var d in discounts)
                    d.line.LineDiscount = (double)d.req["discount"];
                if (cancelled != null)
                {
                    cancelled.BuyAgainFlag = 0;
                    cancelled.Discount = 100;
                }
                foreach (var b in back)
                {
                    b.line.Count -= (double)b.req["count"];
                    if (b.line.Count <= 0) bill.Lines.Remove(b.line);
                }
                double consume = Consume(bill);
                return new
                {
                    code = "0",
                    msg = "",
                    list = new[] { new { billid = bill.BillId, billno = bill.BillNo, consume, totalconsume = consume, list = FastFoodLines(bill) } }
                };
            });

            Handle("fastFoodCounterCheckout_v2", biz =>
            {
                string billNo = (string)biz["billno"] ?? "";
                if (string.IsNullOrEmpty((string)biz["epno"]))
                    return new { code = "4021", msg = "no operator" };
                var paid = SettledBills().FirstOrDefault(s => s.Bill.BillNo == billNo && fastFoods.ContainsKey(s.BillId));
                if (paid == null)
                    return new { code = "4020", msg = "fast-food bill " + billNo + " is not checked out" };
                PaidBills.RemoveAll(b => b.Key == paid.BillId);
                ReopenedBills.Add(new KeyValuePair<string, string>(paid.BillId, (string)biz["remark"]));
                var bill = fastFoods[paid.BillId];
                return new
                {
                    code = "0",
                    msg = "",
                    paymentlist = paid.Payments,
                    list = new[] { new { billid = bill.BillId, billno = bill.BillNo, consume = Consume(bill), totalconsume = paid.Total, paymentlist = paid.Payments, list = FastFoodLines(bill) } }
                };
            });

            Handle("insertRefundRecords", biz =>
            {
                var records = (biz["list"] as JArray ?? new JArray()).Cast<JObject>().ToList();
                var known = settled.Select(s => s.Bill.BillNo).Concat(bills.Values.Select(b => b.BillNo)).Concat(fastFoods.Values.Select(f => f.BillNo)).ToList();
                var unknown = records.Where(r => !known.Contains((string)r["billno"])).Select(r => (string)r["billno"]).ToList();
                if (records.Count == 0 || unknown.Count > 0)
                    return new { code = "4022", msg = "no settled bill " + string.Join(",", unknown) };
                return new { code = "0", msg = "" };
            });

            Handle("deletedishes", biz =>
            {
                var lines = (biz["deleteDishesListReq"] as JArray ?? new JArray()).Cast<JObject>().ToList();
                double count;
                foreach (var l in lines)
                {
                    if (!dishes.Any(d => d.Id.ToString() == (string)l["dishesid"]))
                        return new { code = "2002", msg = "dish " + l["dishesid"] + " is not on the menu" };
                    if (!double.TryParse((string)l["count"], NumberStyles.Float, CultureInfo.InvariantCulture, out count) || count <= 0)
                        return new { code = "2003", msg = "count of " + l["dishesname"] + " must be above 0" };
                }
                if (lines.Count == 0)
                    return new { code = "2003", msg = "no dishes deleted" };
                return new { code = "0", msg = "" };
            });

            Handle("getFunctionpanel", biz =>
            {
                string config;
                functionPanels.TryGetValue((int?)biz["type"] ?? 0, out config);
                return new { code = "0", msg = "", list = config == null ? new string[0] : new[] { config } };
            });

            Handle("iUFunctionpanel", biz =>
            {
                string config = (string)biz["config"];
                if (string.IsNullOrWhiteSpace(config))
                    return new { code = "2007", msg = "no panel layout" };
                functionPanels[(int?)biz["type"] ?? 0] = config;
                return new { code = "0", msg = "" };
            });
        }
    }
}
