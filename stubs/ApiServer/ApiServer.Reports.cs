// Stand-in for the cloud server's report queries of the POS's report windows (the maker's server;
// 026 Reports/ReportMain, OmpReportMain): the business income of a date range by category, discount
// and payment method ("getBusinessIncome"), dish sales, or the dishes returned or given, by dish
// ("getSaleReport", committype 1, 2, 3), the returned or given lines one by one ("getBackInfoReport",
// committype 1, 2), a bill's details with its lines and payments and whether its pre-bill was printed
// ("getBillInfoReport"; printflag 1 once "billPre" printed it, ApiServer.Reprint.cs), sales by
// period of the day ("salesStatisticsForPeriod"), and the dishes and cost departments to filter by
// ("getDishesForPosReport"; "costDepartment": the back office's rows, AddBackOfficeRow of
// ApiServer.Sync.cs). All are computed from the bills the stand-in holds:
// the settled ones with their payments (ApiServer.Report.cs) counted at their checkout time, the open
// ones (ApiServer.Table.cs), the lines given free on them, and the dishes returned from them, which
// "backDishes" and the terminal's "dishback" keep here (KeepReturn). billtype 1 takes the settled
// bills, 2 the open ones, 0 both; a date alone runs to the day's end. Bad dates are refused (7001).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        private class StubReturn
        {
            public StubBill Bill;
            /// <summary>The line as returned: its count is the count returned.</summary>
            public StubItem Item;
            public string Remark, User;
            public DateTime At = DateTime.Now;
        }

        private readonly List<StubReturn> returns = new List<StubReturn>();

        /// <summary>Keeps a return of count of a bill line, with its reason (the request line's, else the request's) and operator.</summary>
        private void KeepReturn(StubBill bill, StubItem item, double count, JObject request)
        {
            var line = item.Copy(item.DetailId, count);
            line.Weight = item.Weight;
            var asked = (request["backDishesList"] as JArray ?? new JArray()).FirstOrDefault(l => (string)l["billdetailedid"] == item.DetailId || (string)l["dishesNo"] == item.Dish.No);
            string remark = asked == null || string.IsNullOrEmpty((string)asked["remark"]) ? (string)request["remark"] : (string)asked["remark"];
            returns.Add(new StubReturn { Bill = bill, Item = line, Remark = remark, User = (string)request["backUser"] ?? (string)request["epno"] ?? bill.EpNo });
        }

        private static readonly object BadDates = new { code = "7001", msg = "the dates must be dates, the first not after the second" };

        /// <summary>The range of two date fields: none given is any time; a date alone runs to the day's end.</summary>
        private static bool Range(JObject biz, string fromField, string toField, out DateTime from, out DateTime to)
        {
            from = DateTime.MinValue;
            to = DateTime.MaxValue;
            string a = (string)biz[fromField], b = (string)biz[toField];
            if (string.IsNullOrWhiteSpace(a) && string.IsNullOrWhiteSpace(b))
                return true;
            if (!DateTime.TryParse(a, out from) || !DateTime.TryParse(b, out to))
                return false;
            if (b.Trim().Length <= 10)
                to = to.Date.AddDays(1).AddTicks(-1);
            return to >= from;
        }

        /// <summary>The bills settled in the range.</summary>
        private List<StubSettled> SettledIn(DateTime from, DateTime to)
        {
            return SettledBills().Where(s => s.PaidAt >= from && s.PaidAt <= to).ToList();
        }

        /// <summary>The bills settled in the range of a business type: table bills are eat-in (businesstype 0), the take-out types have none of them.</summary>
        private List<StubSettled> EatInSettledIn(JObject biz, DateTime from, DateTime to)
        {
            return ((int?)biz["businesstype"] ?? 0) > 0 ? new List<StubSettled>() : SettledIn(from, to);
        }

        /// <summary>The bills of a billtype (1 settled, 2 open, 0 both) in the range, with the time each counts at.</summary>
        private List<KeyValuePair<StubBill, DateTime>> BillsOf(int billtype, DateTime from, DateTime to)
        {
            var list = new List<KeyValuePair<StubBill, DateTime>>();
            if (billtype != 2)
                list.AddRange(SettledIn(from, to).Select(s => new KeyValuePair<StubBill, DateTime>(s.Bill, s.PaidAt)));
            if (billtype != 1)
                list.AddRange(bills.Values.Where(b => b.OpenedAt >= from && b.OpenedAt <= to).Select(b => new KeyValuePair<StubBill, DateTime>(b, b.OpenedAt)));
            return list;
        }

        /// <summary>True when the filter (a list or comma-separated text) is empty or names the value.</summary>
        private static bool In(string value, JToken filter)
        {
            var names = (filter is JArray ? filter.Select(t => (string)t) : new[] { filter != null && filter.Type == JTokenType.String ? (string)filter : "" })
                .SelectMany(n => (n ?? "").Split(',')).Where(n => n.Trim().Length > 0).ToList();
            return names.Count == 0 || names.Contains(value);
        }

        private static List<int> Ids(JToken list)
        {
            return (list as JArray ?? new JArray()).Select(t => (int)t).ToList();
        }

        /// <summary>A line's price before any gift or discount.</summary>
        private static double Gross(StubItem item)
        {
            var full = item.Copy(item.DetailId, item.Count);
            full.Weight = item.Weight;
            full.Free = false;
            full.Discount = 100;
            return full.Amount;
        }

        /// <summary>A bill by id or number: a settled one (paid) or an open one; null when none.</summary>
        private StubBill AnyBill(string id, string no, out StubSettled paid)
        {
            paid = SettledBills().FirstOrDefault(s => s.BillId == id || s.Bill.BillNo == no);
            return paid != null ? paid.Bill : bills.Values.FirstOrDefault(b => b.BillId == id || b.BillNo == no);
        }

        private StubCategory CategoryOf(StubDish dish)
        {
            return categories.FirstOrDefault(c => c.Rcid == dish.Rcid) ?? new StubCategory();
        }

        private string UserName(string epno)
        {
            return users.ContainsKey(epno ?? "") ? users[epno].Name : epno;
        }

        private static double Percent(double part, double whole)
        {
            return whole == 0 ? 0 : Math.Round(part * 100 / whole, 2);
        }

        /// <summary>Rows of the business income lists (BusinessIncomeBean1).</summary>
        private static List<object> IncomeRows<T>(IEnumerable<T> items, Func<T, string> project, Func<T, double> amount)
        {
            var groups = items.GroupBy(project).Select(g => new { project = g.Key, frequency = g.Count(), amount = Math.Round(g.Sum(amount), 2) }).ToList();
            double total = groups.Sum(g => g.amount);
            return groups.Select(g => (object)new { g.project, g.frequency, amount = Money(g.amount), percent = Percent(g.amount, total), pricediff = "0.00" }).ToList();
        }

        /// <summary>The table and guest figures of settled bills (BusinessIncomeBean2).</summary>
        private object IncomeFigures(List<StubSettled> paid)
        {
            double consume = paid.Sum(s => s.Total), taken = paid.Sum(Takings);
            int guests = paid.Sum(s => s.Bill.Member);
            return new
            {
                tablesCount = paid.Count, tablesPercent = Percent(paid.Count, tables.Count), tablesAverage = Money(paid.Count == 0 ? 0 : consume / paid.Count), tablesReal = Money(paid.Count == 0 ? 0 : taken / paid.Count),
                membersCount = guests, membersPercent = 0.0, membersAverage = Money(guests == 0 ? 0 : consume / guests), membersReal = Money(guests == 0 ? 0 : taken / guests),
                payliness = paid.Sum(s => s.Payments.Count),
                backDishesAmount = Money(returns.Where(r => paid.Any(s => s.Bill == r.Bill)).Sum(r => Gross(r.Item))), billsCount = paid.Count
            };
        }

        private static object DetailRow(StubBill bill, StubItem item, DateTime at, string remark, string epname)
        {
            return new
            {
                billid = bill.BillId, billno = bill.BillNo, tableno = bill.TableNo, waiterepname = bill.EpNo, dishesno = item.Dish.No, dishesname = item.Name,
                count = item.Count, price = item.Price, totalprice = Math.Round(Gross(item), 2), isnoweighing = item.Weight.HasValue ? 1 : 0, czcount = item.Weight ?? item.Count,
                counta = item.Count, ordertime = item.OrderedAt.ToString("yyyy-MM-dd HH:mm:ss"), backtime = at.ToString("yyyy-MM-dd HH:mm:ss"),
                backremark = remark, remark, epname
            };
        }

        void RegisterReports()
        {
            Handle("getBusinessIncome", biz =>
            {
                DateTime from, to;
                if (!Range(biz, "beginTime", "endTime", out from, out to))
                    return BadDates;
                var paid = EatInSettledIn(biz, from, to);
                var lines = paid.SelectMany(s => s.Bill.Items).ToList();
                var pays = paid.SelectMany(s => s.Payments).ToList();
                var discounts = lines.Where(i => i.Free).Select(i => new KeyValuePair<string, double>("赠菜", Gross(i)))
                    .Concat(lines.Where(i => !i.Free && i.Discount < 100).Select(i => new KeyValuePair<string, double>("单品折扣", Gross(i) - i.Amount)));
                return new
                {
                    code = "0",
                    msg = "",
                    list = new[]
                    {
                        new
                        {
                            list1 = IncomeRows(lines, i => CategoryOf(i.Dish).Name ?? "", Gross),
                            list2 = IncomeRows(discounts, d => d.Key, d => d.Value),
                            list3 = IncomeRows(pays, p => (string)p["pmname"] ?? "", p => Takings(p)),
                            list4 = new[] { IncomeFigures(paid) },
                            list5 = new object[0],
                            list6 = new object[0]
                        }
                    }
                };
            });

            // committype 1: what was sold (given lines too, at 0), 2: what was returned, 3: what was given; by dish
            // (2 and 3 of the operator, epnoKey, and reason, backremark, asked, as getBackInfoReport's lines).
            Handle("getSaleReport", biz =>
            {
                DateTime from, to;
                if (!Range(biz, "starttime", "endtime", out from, out to))
                    return BadDates;
                int committype = (int?)biz["committype"] ?? 1;
                var chosen = BillsOf((int?)biz["billtype"] ?? 0, from, to).Select(b => b.Key).ToList();
                var rcids = Ids(biz["rcids"]);
                string dishNo = (string)biz["dishesno"];
                IEnumerable<StubItem> lines = committype == 2
                    ? returns.Where(r => chosen.Contains(r.Bill) && In(r.Remark, biz["backremark"]) && In(r.User, biz["epnoKey"])).Select(r => r.Item)
                    : chosen.SelectMany(b => b.Items.Where(i => committype == 1 || i.Free && In(i.FreeMemo, biz["backremark"]) && In(b.EpNo, biz["epnoKey"])));
                var list = lines.Where(i => (rcids.Count == 0 || rcids.Contains(i.Dish.Rcid)) && (string.IsNullOrEmpty(dishNo) || i.Dish.No == dishNo))
                    .GroupBy(i => i.Dish).OrderBy(g => g.Key.Rcid).ThenBy(g => g.Key.Id).Select(g =>
                    {
                        double count = g.Sum(i => i.Count), price = Math.Round(g.Sum(i => committype == 1 ? i.Amount : Gross(i)), 2);
                        var category = CategoryOf(g.Key);
                        return new
                        {
                            fatherrcname = categories[0].Name, fatherrcno = categories[0].No, rcname = category.Name, dishesid = g.Key.Id, dishesno = g.Key.No, dishesname = g.Key.Name,
                            dnid = 1, dnname = "份", count, counta = count, czcount = count, isnoweighing = 0, price, avgprice = count == 0 ? 0 : Math.Round(price / count, 2)
                        };
                    }).ToList();
                return new { code = "0", msg = "", list };
            });

            // committype 1: the returned lines, 2: the given ones; epno and backremark filter by operator and reason.
            Handle("getBackInfoReport", biz =>
            {
                DateTime from, to;
                if (!Range(biz, "starttime", "endtime", out from, out to))
                    return BadDates;
                var chosen = BillsOf((int?)biz["billtype"] ?? 0, from, to).Select(b => b.Key).ToList();
                string dishNo = (string)biz["dishesno"];
                var list = ((int?)biz["committype"] == 2
                        ? chosen.SelectMany(b => b.Items.Where(i => i.Free).Select(i => new { bill = b, item = i, at = i.OrderedAt, remark = i.FreeMemo, user = b.EpNo }))
                        : returns.Where(r => chosen.Contains(r.Bill)).Select(r => new { bill = r.Bill, item = r.Item, at = r.At, remark = r.Remark, user = r.User }))
                    .Where(r => (string.IsNullOrEmpty(dishNo) || r.item.Dish.No == dishNo) && In(r.user, biz["epno"]) && In(r.remark, biz["backremark"]))
                    .Select(r => DetailRow(r.bill, r.item, r.at, r.remark, UserName(r.user))).ToList();
                return new { code = "0", msg = "", list };
            });

            Handle("getBillInfoReport", biz =>
            {
                string no = (string)biz["billno"];
                StubSettled paid;
                StubBill bill = AnyBill(null, no, out paid);
                if (bill == null)
                    return new { code = "7003", msg = "no bill " + no };
                var pays = paid == null ? new JArray() : paid.Payments;
                string paytime = paid == null ? "" : paid.PaidAt.ToString("yyyy-MM-dd HH:mm:ss");
                return new
                {
                    code = "0",
                    msg = "",
                    list = new[]
                    {
                        new
                        {
                            billno = bill.BillNo, tableno = bill.TableNo, tablename = TableName(bill.TableNo),
                            payuser = paid == null ? "" : UserName((string)paid.CheckOut["epno"] ?? bill.EpNo), useepname = UserName(bill.EpNo), tables = bill.Tables, member = bill.Member,
                            opentabletime = bill.OpenedAt.ToString("yyyy-MM-dd HH:mm:ss"), paytime, dishescount = bill.Items.Sum(i => i.Count),
                            printflag = PreBillPrinted(bill.BillId),
                            consume = Math.Round(bill.Items.Sum(Gross), 2), freeamount = Math.Round(bill.Items.Where(i => i.Free).Sum(Gross), 2),
                            dandiscountamount = Math.Round(bill.Items.Where(i => !i.Free).Sum(i => Gross(i) - i.Amount), 2),
                            changeamount = BillChange(bill), cash = paid == null ? 0 : Takings(paid),
                            list = bill.Items.Select(i => new
                            {
                                billdetailedid = i.DetailId, dishesno = i.Dish.No, dishesname = i.Name, count = i.Count, price = i.Price, discount = i.Discount,
                                useepname = UserName(bill.EpNo), waiterepname = UserName(bill.EpNo), ordertime = i.OrderedAt, remark = i.Remark,
                                isnoweighing = i.Weight.HasValue ? 1 : 0, czcount = i.Weight ?? i.Count, counta = i.Count, discountamounts = Math.Round(Gross(i) - i.Amount, 2)
                            }),
                            billpays = pays.Select((p, n) => new
                            {
                                billpayid = bill.BillId + "-P" + (n + 1), billid = bill.BillId, pmid = (int?)p["pmid"] ?? 0, pmname = (string)p["pmname"], pmtype = (int?)p["pmtype"] ?? 0,
                                amount = Takings(p), sourceamount = (double?)p["price"] ?? 0, changeamount = (double?)p["changeamount"] ?? 0, paytime, paydate = paytime
                            })
                        }
                    }
                };
            });

            // Bills settled in each period of the day (periodgranularity hours from startperiod to
            // endperiod) on the days asked, then their sum; rcids keeps to the bills and lines of those
            // categories. handletype 1 prints it.
            Handle("salesStatisticsForPeriod", biz =>
            {
                DateTime from, to;
                if (!Range(biz, "starttime", "endtime", out from, out to))
                    return BadDates;
                int start = Minutes((string)biz["startperiod"], 0), end = Minutes((string)biz["endperiod"], 0), step = 60 * Math.Max(1, (int?)biz["periodgranularity"] ?? 1);
                if (end == 0) end = 24 * 60; // the window's end hours run 0:00 to 23:00; 0:00 is the day's end
                var rcids = Ids(biz["rcids"]);
                var paid = EatInSettledIn(biz, from, to).Where(s => rcids.Count == 0 || s.Bill.Items.Any(i => rcids.Contains(i.Dish.Rcid))).ToList();
                Func<IEnumerable<StubSettled>, string, object> row = (some, period) =>
                {
                    var chosen = some.ToList();
                    var lines = chosen.SelectMany(s => s.Bill.Items).Where(i => rcids.Count == 0 || rcids.Contains(i.Dish.Rcid)).ToList();
                    double price = Math.Round(lines.Sum(i => i.Amount), 2);
                    return new { saleperiod = period, saleordercount = (double)chosen.Count, saledishescount = lines.Sum(i => i.Count), saleprice = price, saleorderavg = chosen.Count == 0 ? 0 : Math.Round(price / chosen.Count, 2) };
                };
                var list = new List<object>();
                for (int t = start; t < end; t += step)
                {
                    int next = Math.Min(end, t + step), at = t;
                    list.Add(row(paid.Where(s => s.PaidAt.TimeOfDay.TotalMinutes >= at && s.PaidAt.TimeOfDay.TotalMinutes < next), Clock(t) + "-" + Clock(next)));
                }
                var inPeriods = paid.Where(s => s.PaidAt.TimeOfDay.TotalMinutes >= start && s.PaidAt.TimeOfDay.TotalMinutes < end).ToList();
                if (inPeriods.Count == 0)
                    list.Clear();
                else
                    list.Add(row(inPeriods, "合计"));
                if ((int?)biz["handletype"] == 1)
                    return Print("salesStatisticsForPeriod", biz, list);
                return new { code = "0", msg = "", list };
            });

            Handle("getDishesForPosReport", biz => new
            {
                code = "0",
                msg = "",
                list = dishes.Select(d => new { dishesid = d.Id, dishesno = d.No, dishesname = d.Name, dishesnamee = d.Name, mnemonic = d.No, status = 1 }).ToList()
            });

            Handle("costDepartment", RowList("costDepartment"));
        }

        /// <summary>"8:00" as minutes of the day; empty gives the default.</summary>
        private static int Minutes(string clock, int empty)
        {
            if (string.IsNullOrWhiteSpace(clock))
                return empty;
            var parts = clock.Split(':');
            return int.Parse(parts[0]) * 60 + (parts.Length > 1 ? int.Parse(parts[1]) : 0);
        }

        private static string Clock(int minutes)
        {
            return minutes / 60 + ":" + (minutes % 60).ToString("00");
        }
    }
}
