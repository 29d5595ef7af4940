// Stand-in for the maker's OMP report centre and the bucket it writes its report files to (026
// Reports/OmpReportMain through 039 OmpReportService and 027 OmpReportApi). The POS posts the report
// it wants as JSON to <ompReport_url>/ixletix-reportcenter/data/getUuidForOSSTask.do (ompReport_url
// is <stand-in>/omp-report): the report named by reportName is made from the stand-in's state, kept as
// the file <schema>/<date>/<returnType>/<uuid>.<returnType>, and its uuid answered (result.uuid); the
// bucket (oss_url is <stand-in>/oss) serves each kept file by GET at its path, a file not kept is not
// found (404). The reports read the bills settled on the days of queryParams' start..end
// (ApiServer.Report.cs) with their lines, the dishes returned from them and the lines given on them
// (ApiServer.Reports.cs), as the other reports do: the business daily (md_in_3_yyrb_rc), the bill query
// (md_in_3_zdcx) and a bill's details (md_ot_billdetail), the dish sales (ot_6_cpxshz), the returned
// dishes one by one (md_in_2_tchzdetail) and by dish (md_in_2_tchz, md_in_2_tchz_pl), the given ones
// one by one (md_in_5_zcmx) and by dish (md_5_zchz_cp). The table and fast-food bills are eat-in
// (businesstype 1); none is a take-away (2) or take-out (3) bill, nor of another order source. The
// filters are the report centre's clauses ("in ('1','2')"); those of what the stand-in keeps are
// applied (business type, bill number, table, payment method, member, shift, staff meal, category,
// dish, operator, reason), the others (meal periods, areas, dish kinds) it holds nothing for. Amounts
// are a line's price before gifts and discounts (consumption), what is left of it (the bill's total)
// and what was taken (the payments less change); shares are fractions of their section's sum.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        /// <summary>The values of a report centre clause, "in ('a','b')" or "fdi_payptid in(1,2)"; none for an empty one.</summary>
        private static List<string> ClauseValues(JToken clause)
        {
            string text = (string)clause ?? "";
            int open = text.IndexOf('('), close = text.LastIndexOf(')');
            if (open < 0 || close < open)
                return new List<string>();
            return text.Substring(open + 1, close - open - 1).Split(',').Select(v => v.Trim().Trim('\'')).Where(v => v.Length > 0).ToList();
        }

        /// <summary>True when the clause is empty or names the value.</summary>
        private static bool InClause(string value, JToken clause)
        {
            var values = ClauseValues(clause);
            return values.Count == 0 || values.Contains(value ?? "");
        }

        /// <summary>True when the dish filter (a dish's name or number) is empty or names the dish.</summary>
        private static bool DishAsked(StubDish dish, string asked)
        {
            return string.IsNullOrEmpty(asked) || asked == dish.Name || asked == dish.No;
        }

        /// <summary>The eat-in bills settled in the range, when the business type asked holds them.</summary>
        private List<StubSettled> OmpSettled(JObject query, DateTime from, DateTime to)
        {
            return InClause("1", query["businesstype"]) ? SettledIn(from, to) : new List<StubSettled>();
        }

        /// <summary>A settled bill's consumption: its lines before gifts and discounts; a fast-food bill's (its lines are kept apart) its total.</summary>
        private static double Consumption(StubSettled paid)
        {
            return paid.Bill.Items.Count == 0 ? paid.Total : Math.Round(paid.Bill.Items.Sum(Gross), 2);
        }

        /// <summary>The box charge of a fast-food bill (none on a staff meal or a table bill).</summary>
        private double Packing(StubSettled paid)
        {
            StubFastFood fastFood;
            return fastFoods.TryGetValue(paid.BillId, out fastFood) && !fastFood.StaffMeal ? fastFood.Packing : 0;
        }

        /// <summary>Rows of project, amount, share of whole and count (Omp_Yyrb_Report_DetailCollection).</summary>
        private static List<object> ShareRows<T>(IEnumerable<T> items, Func<T, string> project, Func<T, double> amount, double whole)
        {
            var groups = items.GroupBy(project).Select(g => new { project = g.Key, frequency = g.Count(), amount = Math.Round(g.Sum(amount), 2) }).ToList();
            return groups.Select(g => (object)new { g.project, g.amount, percent = Percent(g.amount, whole) / 100, g.frequency }).ToList();
        }

        /// <summary>A section's numbered slots (project1, amount1 …): each slot its name and the amounts it counts, its share of whole.</summary>
        private static JObject Slots(double whole, params Tuple<int, string, List<double>>[] slots)
        {
            var section = new JObject();
            foreach (var slot in slots)
            {
                section["project" + slot.Item1] = slot.Item2;
                section["frequency" + slot.Item1] = slot.Item3.Count;
                section["amount" + slot.Item1] = Math.Round(slot.Item3.Sum(), 2);
                section["percent" + slot.Item1] = Percent(slot.Item3.Sum(), whole) / 100;
            }
            return section;
        }

        private static Tuple<int, string, List<double>> Slot(int number, string name, IEnumerable<double> amounts)
        {
            return Tuple.Create(number, name, amounts.Where(a => a != 0).ToList());
        }

        /// <summary>Business daily: income by category and charge, discounts, takings by payment method, the tables' and guests' figures.</summary>
        private object DailyReport(JObject query, DateTime from, DateTime to)
        {
            var paid = OmpSettled(query, from, to);
            var lines = paid.SelectMany(s => s.Bill.Items).ToList();
            var pays = paid.SelectMany(s => s.Payments).ToList();
            double income = Math.Round(lines.Sum(Gross) + paid.Sum(Packing), 2), given = lines.Where(i => i.Free).Sum(Gross), cut = lines.Where(i => !i.Free).Sum(i => Gross(i) - i.Amount);
            var dishesinfo = Slots(income, Slot(3, "餐盒费", paid.Select(Packing)));
            dishesinfo["Detail_Collection"] = JArray.FromObject(ShareRows(lines, i => CategoryOf(i.Dish).Name ?? "", Gross, income));
            var figures = JObject.FromObject(IncomeFigures(paid));
            return new
            {
                dishesinfo,
                discountinfo = Slots(given + cut, Slot(12, "单品折扣", lines.Where(i => !i.Free).Select(i => Gross(i) - i.Amount)), Slot(11, "赠菜", lines.Where(i => i.Free).Select(Gross))),
                payinfo = new { Detail_Collection = ShareRows(pays, p => (string)p["pmname"] ?? "", Takings, paid.Sum(Takings)) },
                efficiency = new
                {
                    Detail_Collection = new[]
                    {
                        new
                        {
                            opentables = figures["tablesCount"], openingrate = (double)figures["tablesPercent"] / 100, tableaverageconsume = figures["tablesAverage"], tableaverageprice = figures["tablesReal"],
                            members = figures["membersCount"], memberaverageconsume = figures["membersAverage"], memberaverageprice = figures["membersReal"],
                            // the back checkouts of the bills settled in the range
                            paybackNum = ReopenedBills.Count(r => settled.Any(s => s.BillId == r.Key && s.PaidAt >= from && s.PaidAt <= to)),
                            refundAmount = figures["backDishesAmount"], ordernum = figures["billsCount"]
                        }
                    }
                }
            };
        }

        /// <summary>Bill query: the settled bills the filters keep, one row each.</summary>
        private object BillQueryReport(JObject query, DateTime from, DateTime to)
        {
            string billNo = (string)query["billno"], staff = (string)query["staffid"];
            string ognid = ClauseValues(query["ognid"]).FirstOrDefault() ?? "";
            var rows = OmpSettled(query, from, to).Where(s =>
                    (string.IsNullOrEmpty(billNo) || s.Bill.BillNo == billNo)
                    && InClause((string)s.CheckOut["tableno"] ?? s.Bill.TableNo, query["tableno"])
                    && InClause(s.Bill.MemberNo, query["memberno"])
                    && InClause(s.Shift == null ? "" : s.Shift.No.ToString(), query["shiftid"])
                    && (ClauseValues(query["payid"]).Count == 0 || s.Payments.Any(p => InClause((string)p["pmid"], query["payid"])))
                    && ClauseValues(query["ordersource"]).Count == 0 && ClauseValues(query["tatype"]).Count == 0
                    // staffid 1: the staff meals only, 2: the others
                    && (staff != "1" && staff != "2" || (staff == "1") == (fastFoods.ContainsKey(s.BillId) && fastFoods[s.BillId].StaffMeal)))
                .Select(s => new
                {
                    ognid, billid = s.BillId, billno = s.Bill.BillNo, tableno = (string)s.CheckOut["tableno"] ?? s.Bill.TableNo, totalconsum = Money(Consumption(s)), totalconsume = Money(Takings(s)),
                    paytime = s.PaidAt.ToString("yyyy-MM-dd HH:mm:ss"), paynames = string.Join(",", s.Payments.Select(p => (string)p["pmname"])), invoiceflag = 0
                }).ToList();
            return new { billinfos = new { Detail_Collection = rows } };
        }

        /// <summary>A bill's details: its figures and payments (pospaystr "name:amount,"), its lines by category.</summary>
        private object BillDetailReport(JObject query)
        {
            var paid = SettledBills().FirstOrDefault(s => s.BillId == (string)query["billid"]);
            if (paid == null)
                return new { };
            var bill = paid.Bill;
            var lines = bill.Items.GroupBy(i => i.Dish.Rcid).Select(g => new
            {
                dishestype = new
                {
                    Tablix1_RowGroup2_Collection = g.Select(i => new
                    {
                        dishesname = new
                        {
                            dishesname = i.Name, dishescount = new { dishescount = i.Count }, price = new { price = i.Price },
                            discount = new { discount = i.Free ? "赠菜" : i.Discount < 100 ? i.Discount + "%" : "" }, discountamounts = new { discountamounts = Math.Round(Gross(i) - i.Amount, 2) },
                            operatorer = new { operatorer = UserName(bill.EpNo) }, order = new { order = UserName(bill.EpNo) }, dttime = new { dttime = i.OrderedAt.ToString("yyyy-MM-dd HH:mm:ss") },
                            remark = new { remark = i.Remark ?? "" }, devicenumber = new { devicenumber = "" }
                        }
                    }).ToList()
                }
            }).ToList();
            return new
            {
                Table1 = new
                {
                    billno = bill.BillNo, tableno = (string)paid.CheckOut["tableno"] ?? bill.TableNo, payuser = UserName((string)paid.CheckOut["epno"] ?? bill.EpNo), useep = UserName(bill.EpNo),
                    tablenum = bill.Tables, membernum = bill.Member, datetime = bill.OpenedAt.ToString("yyyy-MM-dd HH:mm:ss"), paytime = paid.PaidAt.ToString("yyyy-MM-dd HH:mm:ss"),
                    dishesconsume = Math.Round(bill.Items.Sum(Gross), 2), packing = Packing(paid), teaamount = 0.0, serviceamount = 0.0, noconsume = 0.0, consume = Consumption(paid),
                    dandiscountamounts = Math.Round(bill.Items.Where(i => !i.Free).Sum(i => Gross(i) - i.Amount), 2), giveamounts = Math.Round(bill.Items.Where(i => i.Free).Sum(Gross), 2),
                    marketingamounts = 0.0, billzkamounts = 0.0, changeamount = BillChange(bill),
                    pospaystr = string.Concat(paid.Payments.Select(p => (string)p["pmname"] + ":" + Money(Takings(p)) + ",")), invoiceflag = 0, businesstype = 1, MembershipBenefitsAmount = 0.0
                },
                Tablix1 = new { Tablix1_RowGroup1_Collection = lines }
            };
        }

        /// <summary>Dish sales: what the settled bills sold (given lines at 0), by dish.</summary>
        private object DishSalesReport(JObject query, DateTime from, DateTime to)
        {
            string asked = ClauseValues(query["dishesname"]).FirstOrDefault();
            var rows = OmpSettled(query, from, to).SelectMany(s => s.Bill.Items)
                .Where(i => InClause(i.Dish.Rcid.ToString(), query["rcid"]) && DishAsked(i.Dish, asked))
                .GroupBy(i => i.Dish).OrderBy(g => g.Key.Rcid).ThenBy(g => g.Key.Id).Select(g =>
                {
                    double count = g.Sum(i => i.Count), amounts = Math.Round(g.Sum(i => i.Amount), 2);
                    var category = CategoryOf(g.Key);
                    return new
                    {
                        firstdishestype = categories.FirstOrDefault(c => c.Rcid == category.FatherId)?.Name ?? "", seconddishestype = category.Name, dishesno = g.Key.No, dishesname = g.Key.Name,
                        unit = "份", salesvolume = count, averageprice = count == 0 ? 0 : Math.Round(amounts / count, 2), amounts, storecategoryname = ""
                    };
                }).ToList();
            return new { dishestable = new { Detail_Collection = rows } };
        }

        /// <summary>The returned (given false) or given lines of the settled bills (a given one in a StubReturn too), kept to the operator, reason and dish asked.</summary>
        private List<StubReturn> ReturnedOrGiven(JObject query, DateTime from, DateTime to, bool given)
        {
            var paid = OmpSettled(query, from, to).Select(s => s.Bill).ToList();
            var lines = given
                ? paid.SelectMany(b => b.Items.Where(i => i.Free).Select(i => new StubReturn { Bill = b, Item = i, At = i.OrderedAt, Remark = i.FreeMemo, User = b.EpNo }))
                : returns.Where(r => paid.Contains(r.Bill));
            return lines.Where(l => In(l.User, query["waiterepid"]) && InClause(l.Remark, query["reason"]) && InClause(l.Remark, query["remark"])
                                    && DishAsked(l.Item.Dish, (string)query["dishesname"])).ToList();
        }

        /// <summary>The returned or given lines by category and dish: Tablix1_RowGroup1_Collection of the summaries, the given ones' leaf under praname.</summary>
        private object ByDish(List<StubReturn> lines, bool given)
        {
            var groups = lines.GroupBy(l => CategoryOf(l.Item.Dish).FatherId).Select(parent => new
            {
                frcname = new
                {
                    frcname = categories.FirstOrDefault(c => c.Rcid == parent.Key)?.Name ?? "",
                    Tablix1_rcname1_Collection = parent.GroupBy(l => l.Item.Dish).OrderBy(g => g.Key.Rcid).ThenBy(g => g.Key.Id).Select(g =>
                    {
                        var counts = new { counts = g.Sum(l => l.Item.Count).ToString() };
                        var amounts = new { amounts = Money(g.Sum(l => Gross(l.Item))) };
                        return new
                        {
                            rcname = CategoryOf(g.Key).Name,
                            dishesno = new
                            {
                                dishesno = g.Key.No,
                                dishesname = new
                                {
                                    dishesname = g.Key.Name,
                                    dnname = given ? (object)new { dnname = "份", praname = new { counts, amounts } } : new { dnname = "份", counts, amounts }
                                }
                            }
                        };
                    }).ToList()
                }
            }).ToList();
            return new { dishestable = new { Tablix1_RowGroup1_Collection = groups } };
        }

        void RegisterOmpReport()
        {
            Handle("omp-report/ixletix-reportcenter/data/getUuidForOSSTask.do", request =>
            {
                var query = JObject.Parse((string)request["queryParams"] ?? "{}");
                DateTime from, to;
                if (!Range(query, "start", "end", out from, out to))
                    return BadDates;
                string ognid = ClauseValues(query["ognid"]).FirstOrDefault() ?? "";
                object report;
                switch ((string)request["reportName"])
                {
                    case "md_in_3_yyrb_rc": report = DailyReport(query, from, to); break;
                    case "md_in_3_zdcx": report = BillQueryReport(query, from, to); break;
                    case "md_ot_billdetail": report = BillDetailReport(query); break;
                    case "ot_6_cpxshz": report = DishSalesReport(query, from, to); break;
                    case "md_in_2_tchzdetail":
                    case "md_in_5_zcmx":
                        bool given = (string)request["reportName"] == "md_in_5_zcmx";
                        var rows = ReturnedOrGiven(query, from, to, given).Select(l => new
                        {
                            waiter = UserName(l.Bill.EpNo), invoiceflag = 0, ognid, billid = l.Bill.BillId, billno = l.Bill.BillNo, tableno = l.Bill.TableNo, dishesname = l.Item.Name,
                            count = (int)l.Item.Count, givecount = l.Item.Count, peramount = l.Item.Price, averageprice = l.Item.Price, amount = Math.Round(Gross(l.Item), 2),
                            sendtime = l.Item.OrderedAt.ToString("yyyy-MM-dd HH:mm:ss"), recovetime = "", dbacktime = l.At.ToString("yyyy-MM-dd HH:mm:ss"), givefoodtime = l.At.ToString("yyyy-MM-dd HH:mm:ss"),
                            grant = UserName(l.User), certigier = UserName(l.User), remark = l.Remark ?? "", givereason = l.Remark ?? ""
                        }).ToList();
                        report = given
                            ? new { table1 = new { Detail_Collection = rows } }
                            : new { Table1 = new { Detail_Collection = rows } };
                        break;
                    case "md_in_2_tchz":
                    case "md_in_2_tchz_pl": report = ByDish(ReturnedOrGiven(query, from, to, false), false); break;
                    case "md_5_zchz_cp": report = ByDish(ReturnedOrGiven(query, from, to, true), true); break;
                    default: return new { code = "7101", msg = "no report " + request["reportName"] };
                }
                string uuid = Guid.NewGuid().ToString("N"), type = (string)request["returnType"];
                string text = JsonConvert.SerializeObject(report);
                Handle("oss/" + request["schema"] + "/" + request["date"] + "/" + type + "/" + uuid + "." + type, file => text);
                return new { code = "0", msg = "", result = new { uuid } };
            });
        }
    }
}
