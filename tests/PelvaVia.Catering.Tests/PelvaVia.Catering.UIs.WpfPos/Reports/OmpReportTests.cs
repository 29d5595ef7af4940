using System;
using System.Collections.Generic;
using System.Linq;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Report;
using PelvaVia.Catering.Models.Report.Omp;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Service.Report;
using Xunit;
using static PelvaVia.Catering.Tests.PosSteps;

namespace PelvaVia.Catering.Tests.Pos.Reports
{
    /// <summary>
    /// The OMP report window (026 Reports/OmpReportMain, opened for an OMP back office, backgroundType 1)
    /// through 039's OmpReportService with the requests the window builds, after a day of two table
    /// checkouts made through the POS's own classes: fish 2 x 30 and tea 3 x 5, one tea returned and one
    /// given, paid 70.00 in cash with 5.00 back; fish 1 x 30 paid by card.
    /// </summary>
    [Collection("Api")]
    public class OmpReportTests : IDisposable
    {
        private static readonly string Today = DateTime.Today.ToString("yyyy-MM-dd");
        private static string billA;
        private readonly OmpReportService reports = new OmpReportService();
        private readonly int backgroundType = Public.backgroundType;

        public OmpReportTests(ApiFixture api)
        {
            // An OMP back office's POS; its login keeps the shop's report schema and OMP organisation
            // (LoginWindow: merchantcode, thridognid), which the stand-in's login does not answer.
            Public.backgroundType = 1;
            Public.schema = "or-shop";
            Public.ognId = "OR";
            if (billA != null) return;
            Login(api, "OR01");
            api.Server.AddDish("OR1", "Steamed fish", 30, "OR Hot");
            api.Server.AddDish("OR2", "Jasmine tea", 5, "OR Drinks");
            billA = SettleTable(api, "OR-A", "OR01", new Dictionary<string, double> { { "OR1", 2 }, { "OR2", 3 } }, 65, new PaymentListItem { pmid = 91, pmtype = 1, pmname = "OR cash", price = 70, changeamount = 5 }, "OR2");
            SettleTable(api, "OR-B", "OR01", new Dictionary<string, double> { { "OR1", 1 } }, 30, new PaymentListItem { pmid = 92, pmtype = 2, pmname = "OR card", price = 30 });
        }

        public void Dispose()
        {
            Public.backgroundType = backgroundType;
        }

        // 营业日报, today (Lbl_Query_MouseDown queryflag 2, all business types, by meal period with none chosen):
        // the income by category is what was ordered before gifts, the takings by payment method what was paid less change
        // (the window shows the rows whose amount is not 0.00).
        [Fact]
        public void BusinessDailyShowsIncomeByCategoryAndTakingsByPaymentMethod()
        {
            var daily = reports.GetYyrbReport(new BusinessDailyRequests
            {
                beginTime = Today, endTime = Today, searchType = 0, businesstype = -1, blids = new List<int>(), querymode = 2, ptids = new List<int>(), IsViewReceiptAmount = 0
            });

            Assert.Equal("0", daily?.code);
            var day = daily.list.Single();
            Assert.NotNull(day.list4);
            Assert.Equal("OR Hot:90.00,OR Drinks:10.00", string.Join(",", day.list1.Where(r => r.amount != "0.00" && r.project.StartsWith("OR ")).Select(r => r.project + ":" + r.amount)));
            Assert.Equal("OR cash:65.00:1,OR card:30.00:1", string.Join(",", day.list3.Where(r => r.project.StartsWith("OR ")).Select(r => r.project + ":" + r.amount + ":" + r.frequency)));
        }

        // 账单查询 of today's history (queryflag 1), then a bill's row opens its details (GetBillInfoReport).
        [Fact]
        public void BillQueryListsTheBillAndItsDetails()
        {
            var bills = reports.GetZdcxReport(new billReportsRequests
            {
                committype = 1, type = 3, starttime = Today, endtime = Today, pmids = new List<int>(), billno = "", memberno = "", tableno = "", epno = Public.LoginNo,
                omp_epid = Public.omp_epid, shift = int.Parse(Public.Shift), blids = new List<int>(), shifts = new List<int>(), source = -100, businesstype = -1, packageflag = -1,
                ptids = new List<int>(), StaffMeal = "0"
            });

            Assert.Equal("0", bills?.code);
            var row = bills.list.Single(b => b.billid == billA);
            Assert.Equal(new object[] { "OR-A", 70.0, 65.0, "OR cash" }, new object[] { row.tableno, row.consumeamount, row.totalcollection, row.paymentList.Single().pmname });

            // The POS's language dictionary holds the two labels the details read.
            System.Windows.Application.Current.AddResource("str_strSpecialoffer", "Special offer");
            System.Windows.Application.Current.AddResource("str_Memberbenefits", "Member benefits");
            var details = reports.GetZdmxReport(new Omp_Zdmx_Report_RequestModel { ognid = row.ognid, billid = row.billid });

            Assert.Equal("0", details?.code);
            var bill = details.list.Single();
            Assert.Equal(row.billno, bill.billno);
            Assert.Equal(new[] { "Steamed fish:2:30:0", "Jasmine tea:1:5:0", "Jasmine tea:1:5:5" }, bill.list.Select(i => i.dishesname + ":" + i.count + ":" + i.price + ":" + i.discountamounts));
            Assert.Equal(new object[] { 70.0, 5.0 }, new object[] { bill.consume, bill.freeamount });
            Assert.Equal("OR cash:65.00", string.Join(",", bill.billpays.Select(p => p.pmname + ":" + p.billid)));
        }

        // 菜品销售 of today's settled bills (queryflag 3): the returned tea is not sold, the given one is, at nothing.
        [Fact]
        public void DishSalesCountWhatTheSettledBillsSold()
        {
            var sales = reports.GetCpxsReport(new reportsRequests
            {
                billtype = 1, type = 3, starttime = Today, endtime = Today, committype = 1, epno = Public.LoginNo, shift = int.Parse(Public.Shift),
                blids = new List<int>(), businesstype = -1, cdids = new List<int>(), rcids = new List<int>(), practiceids = new List<int>(), storecategoryids = new List<int>(),
                backremark = "", querymode = 2, shifts = new List<int>()
            });

            Assert.Equal("0", sales?.code);
            Assert.Equal("OR1:3:90,OR2:2:5", string.Join(",", sales.list.Where(r => r.dishesno.StartsWith("OR")).Select(r => r.dishesno + ":" + r.count + ":" + r.price)));
        }
    }
}
