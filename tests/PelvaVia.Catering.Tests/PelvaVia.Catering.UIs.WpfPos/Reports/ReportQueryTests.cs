/*
 * Settles two table bills once per test run, then checks the report queries and the dish-sales
 * print against them. The constructor runs before every test but seeds only while the static billA
 * is null, so the dishes, the two checkouts and the static settledAt times are shared by all
 * tests. All queries cover today only, and results are filtered by the RQ prefix because the
 * server is shared with other test classes. Sales builds the dish-sales request that
 * DishSalesCountSoldReturnedAndGiven sends with each committype.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Report;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Service.Dishes;
using PelvaVia.Catering.Service.Member;
using PelvaVia.Catering.Service.Report;
using PelvaVia.Catering.Service.StoredValues;
using PelvaVia.Catering.Service.Table;
using Xunit;
using static PelvaVia.Catering.Tests.PosSteps;

namespace PelvaVia.Catering.Tests.Pos.Reports
{
    /// <summary>
    /// The report windows' queries and prints (026 Reports/ReportMain, through 039's ReportService and
    /// MemberService as the windows call them, isBlock false) after a day of two table checkouts made
    /// through the POS's own classes: one bill with a dish returned and one given, paid in cash with
    /// change, the other by card; and two charges of a member card.
    /// </summary>
    [Collection("Api")]
    public class ReportQueryTests
    {
        private static readonly string Today = DateTime.Today.ToString("yyyy-MM-dd");
        /// <summary>
        /// Filled only during the one-time seeding; SalesByHourPutEachBillInItsHour counts these
        /// entries per hour as its expected bills.
        /// </summary>
        private static readonly List<DateTime> settledAt = new List<DateTime>();
        private static string billA;
        private readonly ReportService reports = new ReportService();
        private readonly ApiFixture api;

        public ReportQueryTests(ApiFixture api)
        {
            this.api = api;
            // Later constructions skip the seeding so the checkouts are not repeated and the
            // counts stay fixed.
            if (billA != null) return;
            api.Server.AddDish("RQ1", "Steamed fish", 30, "RQ Hot");
            api.Server.AddDish("RQ2", "Jasmine tea", 5, "RQ Drinks");
            // Fish 2 x 30 and tea 3 x 5; one tea returned, one given: 65.00, paid 70.00 cash, 5.00 back.
            billA = SettleTable(api, "RQ-A", "1001", new Dictionary<string, double> { { "RQ1", 2 }, { "RQ2", 3 } }, 65, new PaymentListItem { pmid = 81, pmtype = 1, pmname = "RQ cash", price = 70, changeamount = 5 }, "RQ2");
            // Taken just after each checkout returns, so each entry is the local time that bill
            // was settled.
            settledAt.Add(DateTime.Now);
            SettleTable(api, "RQ-B", "1001", new Dictionary<string, double> { { "RQ1", 1 } }, 30, new PaymentListItem { pmid = 82, pmtype = 2, pmname = "RQ card", price = 30 });
            settledAt.Add(DateTime.Now);
        }

        private reportsRequests Sales(int committype)
        {
            // Today's history of bills settled by cashier 1001, with empty category and shift
            // lists and blank dish number and return remark.
            return new reportsRequests { committype = committype, billtype = 1, type = 3, starttime = Today, endtime = Today, epno = "1001", rcids = new List<int>(), shifts = new List<int>(), dishesno = "", backremark = "" };
        }

        // ReportMain 营业日报: the takings by payment method (list3) are what the checkouts settled.
        [Fact]
        public void BusinessIncomeEqualsWhatWasSettledByPaymentMethod()
        {
            var income = reports.GetBusinessIncome(new BusinessDailyRequests { beginTime = Today, endTime = Today, searchType = 0, businesstype = 0, blids = new List<int>() }, false);

            Assert.Equal("0", income.code);
            // Rows are keyed by payment method name, so the cash row reads 70 paid less 5 change =
            // 65 from one checkout, and the card row 30 from one.
            var byMethod = income.list[0].list3.Where(r => r.project.StartsWith("RQ ")).ToDictionary(r => r.project, r => r.amount + " x" + r.frequency);
            Assert.Equal("65.00 x1", byMethod["RQ cash"]);
            Assert.Equal("30.00 x1", byMethod["RQ card"]);
        }

        // ReportMain 菜品销售 (committype 1) and its returned (2) and given (3) summaries.
        [Fact]
        public void DishSalesCountSoldReturnedAndGiven()
        {
            Func<int, string> counts = committype =>
            {
                var report = reports.GetSaleReport(Sales(committype), false);
                Assert.Equal("0", report.code);
                return string.Join(",", report.list.Where(r => r.dishesno.StartsWith("RQ")).Select(r => r.dishesno + ":" + r.count + ":" + r.price));
            };

            // Fish sold 2 on bill A plus 1 on bill B = 3 at 90; tea 3 ordered less 1 returned = 2
            // sold, yet its price is 5 because the given tea counts at nothing.
            Assert.Equal("RQ1:3:90,RQ2:2:5", counts(1));
            // The returned and the given summaries each hold the single tea.
            Assert.Equal("RQ2:1:5", counts(2));
            Assert.Equal("RQ2:1:5", counts(3));
        }

        // ReportMain 账单查询 → a bill's row opens 账单明细 (GetBillInfoReport by its bill number).
        [Fact]
        public void BillDetailsListItsLines()
        {
            var bills = reports.GetBillReport(new billReportsRequests { committype = 1, type = 3, starttime = Today, endtime = Today, tableno = "", billno = "", pmids = new List<int>() }, false);
            // The details are queried by bill number, so it is first read from the bill list by
            // billA's id.
            string billNo = bills.list.Single(b => b.billid == billA).billno;

            var details = reports.GetBillInfoReport(new billReportsDetailsRequests { billno = billNo }, false);

            Assert.Equal("0", details.code);
            var bill = details.list.Single();
            // The returned tea leaves no line; the two remaining teas are on separate lines, and
            // only the given one carries a discount amount.
            Assert.Equal(new[] { "RQ1:2:0", "RQ2:1:0", "RQ2:1:1" }, bill.list.Select(i => i.dishesno + ":" + i.count + ":" + (i.discountamounts > 0 ? 1 : 0)));
            Assert.Equal(5, bill.freeamount);
            // The payment amount is 65, what was kept, with the 5 given back shown separately.
            Assert.Equal("RQ cash:65:5", string.Join(",", bill.billpays.Select(p => p.pmname + ":" + p.amount + ":" + p.changeamount)));
            // An unknown bill number is answered with a failure code, not an empty list.
            Assert.NotEqual("0", reports.GetBillInfoReport(new billReportsDetailsRequests { billno = "no-such-bill" }, false).code);
        }

        // ReportMain 菜品时段销售: the fish's bills by hour of the day, then their sum.
        [Fact]
        public void SalesByHourPutEachBillInItsHour()
        {
            // The report filters by category id, so the RQ Hot id is looked up through the menu
            // categories.
            int fish = new DishesCategoryService().getMenuCategory_v2(false).list.Single(c => c.rcname == "RQ Hot").rcid;

            var report = reports.GetDishesTimeIntervalSale(new DishesTimeIntervalSaleRequestModel
            {
                starttime = Today, endtime = Today, startperiod = "0:00", endperiod = "24:00", periodgranularity = 1,
                rcids = new List<int> { fish }, storecategoryids = new List<int>(), businesstype = 0, handletype = 0
            }, false);

            Assert.Equal("0", report.code);
            // granularity 1 over 0:00 to 24:00 gives 24 hourly rows, plus one total row last,
            // hence 25.
            Assert.Equal(25, report.list.Count);
            for (int hour = 0; hour < 24; hour++)
                Assert.Equal(settledAt.Count(t => t.Hour == hour), report.list[hour].saleordercount);
            var total = report.list.Last();
            // The total row: 2 bills holding fish, 3 fish in all, 2 x 30 + 1 x 30 = 90.
            Assert.Equal(new object[] { 2.0, 3.0, 90.0 }, new object[] { total.saleordercount, total.saledishescount, total.saleprice });
        }

        // MemberCharge commits two charges; ReportMain 会员充值 lists them for the card.
        [Fact]
        public void MemberChargesListWhatWasCharged()
        {
            // The card starts at 0 so only the two charges below appear against it.
            api.Server.AddMemberCard("RQ100", "13900008100", "Lin", 0);
            foreach (var charge in new[] { new { id = "RQC1", money = 10000, gift = 1000 }, new { id = "RQC2", money = 5000, gift = 0 } })
            {
                var preview = new StoredValueService().GetChargePreview(new ChargePreviewRequest { cno = "RQ100", money = charge.money, reward_money = charge.gift, biz_id = charge.id }, false);
                Assert.True(preview?.code == "0", preview?.msg ?? "no preview");
                Assert.Equal("0", new MemberService().GetChargeCommitOrCancle(new ChargeCommitOrCancleRequest
                {
                    type = 1, memberno = "RQ100", epno = "1001", payuserid = "1001", pmid = 81, biz_id = preview.list.res.biz_id, serialno = preview.list.res.biz_id,
                    businessno = preview.list.res.deal_id, amount = charge.money / 100.0
                }, false).code);
            }

            var report = new MemberService().GetReportMemberCityPayment(new reportMemberCityPaymentRequest
            {
                queryScope = 2, startdate = Today, enddate = Today, memberno = "RQ100", epno = "1001", epnoList = new List<string> { "" }, pmids = new List<int>()
            }, false);

            Assert.True(report?.code == "0", report?.msg ?? "no report");
            // Charges are listed in the order made, with freemoney 1000 / 100 = 10 for the first
            // and 0 for the second.
            Assert.Equal(new[] { "RQ100:100:10:RQ cash", "RQ100:50:0:RQ cash" }, report.list.Select(r => r.memberno + ":" + r.amount + ":" + r.freemoney + ":" + r.pmname));
        }

        // ReportMain's print of the dish sales (dishesReportPrint): printed for the day, refused for an empty range.
        [Fact]
        public void OneReportPrinted()
        {
            var server = api.Server;
            var request = new reportPrintRequests { committype = 1, billtype = 1, type = 3, starttime = Today, endtime = Today, dishesno = "RQ1", computerip = "127.0.0.1", rcids = new List<int>() };

            // A successful print adds a printout on the server, the last of its list, holding the
            // dish rows filtered by dishesno RQ1.
            Assert.Equal("0", reports.DishesReportPrint(request, false).code);
            var printout = server.Printouts.Last();
            Assert.Equal("dishesReportPrint", (string)printout["kind"]);
            // RQ1 counts 3, the same as the sales report: 2 on bill A and 1 on bill B.
            Assert.Equal("RQ1:3", string.Join(",", printout["rows"].Select(r => (string)r["dishesno"] + ":" + (double)r["count"])));

            request.starttime = request.endtime = DateTime.Today.AddDays(-30).ToString("yyyy-MM-dd");
            // A day thirty days back holds no sales, so the print is refused and, as the next
            // check shows, no new printout is added.
            Assert.NotEqual("0", reports.DishesReportPrint(request, false).code);
            Assert.Same(printout, server.Printouts.Last());
        }
    }
}
