// Stand-in for the cloud server's A/B accounts (the maker's server; 026 Reports/ABReportMain and
// Setting): the share of each payment type kept in the B books ("getPaymenttypePercent", the payment
// types of the settled bills at 100 until "addPaymenttypePercent" sets them), the B bill report of a
// day built from the day's settled bills ("buildBillReportB": of the bills paid by each payment type,
// in order, those whose takings stay within the type's share of the day's takings of that type), read
// again ("getBillQuery") and uploaded ("billToProperty"; isContinue 1 uploads again), the state of the
// day's buttons ("btnUploadStatus"), the first day that has bills ("getBillQueryStartdate"), the
// B business of a date range by payment method ("getBusinessDaily") and its print ("businessIncomePrintB").
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        private class StubBReport
        {
            public List<StubSettled> Kept;
            public int Uploads;
        }

        private readonly Dictionary<int, double> bPercents = new Dictionary<int, double>();
        private readonly Dictionary<DateTime, StubBReport> bReports = new Dictionary<DateTime, StubBReport>();

        private object BRows(IEnumerable<StubSettled> kept)
        {
            return kept.Select(s => new
            {
                billid = s.BillId, billno = s.Bill.BillNo, tableid = s.Bill.TableNo, tableno = TableName(s.Bill.TableNo),
                price = s.Total, totalprice = Takings(s), consume = s.Total, noconsume = 0, excellent = Math.Round(s.Total - ((double?)s.CheckOut["amount"] ?? s.Total), 2),
                payname = string.Join(",", s.Payments.Select(p => (string)p["pmname"])), payptid = string.Join(",", s.Payments.Select(p => (int?)p["pmtype"] ?? 0))
            }).ToList();
        }

        private static bool Day(JObject biz, out DateTime day)
        {
            bool ok = DateTime.TryParse((string)biz["startdate"], out day);
            day = day.Date;
            return ok;
        }

        void RegisterABReport()
        {
            Handle("getPaymenttypePercent", biz =>
            {
                var types = SettledBills().SelectMany(s => s.Payments).GroupBy(p => (int?)p["pmtype"] ?? 0);
                double percent;
                return new
                {
                    code = "0",
                    msg = "",
                    list = types.OrderBy(t => t.Key).Select(t => new { pmtypeid = t.Key, pmtypename = (string)t.First()["pmname"], pmtypepercent = bPercents.TryGetValue(t.Key, out percent) ? percent : 100 }).ToList()
                };
            });

            Handle("addPaymenttypePercent", biz =>
            {
                var list = biz["list"] as JArray ?? new JArray();
                if (list.Count == 0 || list.Any(p => (double?)p["pmtypepercent"] < 0 || (double?)p["pmtypepercent"] > 100 || p["pmtypepercent"] == null))
                    return new { code = "7011", msg = "each payment type needs a percentage from 0 to 100" };
                foreach (var p in list)
                    bPercents[(int?)p["pmtypeid"] ?? 0] = (double)p["pmtypepercent"];
                return new { code = "0", msg = "" };
            });

            Handle("buildBillReportB", biz =>
            {
                DateTime day;
                if (!Day(biz, out day))
                    return new { code = "7012", msg = "startdate is required" };
                StubBReport built;
                if (bReports.TryGetValue(day, out built) && built.Uploads > 0)
                    return new { code = "7013", msg = "the report of " + day.ToString("yyyy-MM-dd") + " is uploaded" };
                var paid = SettledBills().Where(s => s.PaidAt.Date == day).ToList();
                if (paid.Count == 0)
                    return new { code = "7014", msg = "no bills settled on " + day.ToString("yyyy-MM-dd") };
                var kept = new List<StubSettled>();
                foreach (var type in paid.GroupBy(s => (int?)s.Payments.FirstOrDefault()?["pmtype"] ?? 0))
                {
                    double percent, share = (bPercents.TryGetValue(type.Key, out percent) ? percent : 100) / 100 * type.Sum(Takings), sum = 0;
                    foreach (var bill in type.Where(b => sum + Takings(b) <= share + 0.005))
                    {
                        sum += Takings(bill);
                        kept.Add(bill);
                    }
                }
                kept = paid.Where(kept.Contains).ToList();
                bReports[day] = new StubBReport { Kept = kept };
                return new { code = "0", msg = "", list = BRows(kept) };
            });

            Handle("getBillQuery", biz =>
            {
                DateTime day;
                StubBReport built;
                if (!Day(biz, out day) || !bReports.TryGetValue(day, out built))
                    return new { code = "7015", msg = "the report of " + biz["startdate"] + " is not built" };
                return new { code = "0", msg = "", list = BRows(built.Kept) };
            });

            Handle("billToProperty", biz =>
            {
                DateTime day;
                StubBReport built;
                if (!Day(biz, out day) || !bReports.TryGetValue(day, out built))
                    return new { code = "7015", msg = "the report of " + biz["startdate"] + " is not built" };
                if (built.Uploads > 0 && (int?)biz["isContinue"] != 1)
                    return new { code = "7013", msg = "the report of " + day.ToString("yyyy-MM-dd") + " is uploaded" };
                built.Uploads++;
                return new { code = "0", msg = "" };
            });

            Handle("btnUploadStatus", biz =>
            {
                DateTime day;
                if (!Day(biz, out day))
                    return new { code = "7012", msg = "startdate is required" };
                StubBReport built;
                bool made = bReports.TryGetValue(day, out built);
                return new
                {
                    code = "0",
                    msg = "",
                    list = new[] { new { isDishable = day > DateTime.Today ? 1 : 0, isDisplay = 1, btnSearchOrBuild = made ? 1 : 2, btnUpload = !made ? 0 : built.Uploads == 0 ? 1 : 2 } }
                };
            });

            Handle("getBillQueryStartdate", biz => new
            {
                code = "0",
                msg = "",
                list = new[] { new { startdate = (SettledBills().Select(s => (DateTime?)s.PaidAt.Date).Min() ?? DateTime.Today).ToString("yyyy-MM-dd") } }
            });

            Handle("getBusinessDaily", biz =>
            {
                DateTime from, to;
                if (!Range(biz, "startdate", "enddate", out from, out to))
                    return BadDates;
                var kept = bReports.Where(r => r.Key >= from.Date && r.Key <= to).SelectMany(r => r.Value.Kept).ToList();
                double taken = kept.Sum(Takings);
                var list = kept.SelectMany(s => s.Payments).GroupBy(p => (string)p["pmname"]).Select(g => new
                {
                    itemname = g.Key, occurcount = g.Count().ToString(), saleamount = Money(g.Sum(p => Takings(p))), saletotalamount = Money(taken),
                    salepercent = Percent(g.Sum(p => Takings(p)), taken).ToString("0.00"), itemtype = "3", businessIncomeBean2 = (object)null
                }).ToList();
                list.Add(new
                {
                    itemname = "", occurcount = "", saleamount = "", saletotalamount = Money(taken), salepercent = "", itemtype = "4",
                    businessIncomeBean2 = IncomeFigures(kept)
                });
                return new { code = "0", msg = "", list };
            });

            Handle("businessIncomePrintB", biz => PrintOf("businessIncomePrintB", "getBusinessDaily", biz, answer => answer["list"].Where(r => (string)r["itemtype"] != "4")));
        }
    }
}
