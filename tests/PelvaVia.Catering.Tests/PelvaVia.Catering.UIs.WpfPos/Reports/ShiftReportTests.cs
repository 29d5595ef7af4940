/*
 * Runs cashier shifts through login, table checkout, a drawer withdrawal, the hand-over and its
 * print, and the shift's bill report, checking the amount each step sees. The constructor adds the
 * two dishes once per run, guarded by the static menuAdded. The hand-over test copies the current
 * shift from Public into PosApi's static fields before reading the book amount and handing over,
 * keeping the outgoing shift id for the print. The second test logs in two cashiers so that the
 * shift report holds only the second one's bill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Service.Operate;
using PelvaVia.Catering.Service.Report;
using PelvaVia.Catering.Service.Shifts;
using PelvaVia.Catering.UIs.PublicForms;
using Xunit;
using static PelvaVia.Catering.Tests.PosSteps;
using PosApi = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;

namespace PelvaVia.Catering.Tests.Pos.Reports
{
    /// <summary>
    /// A cashier's shift after a login, with the requests the POS's windows build (isBlock false):
    /// the hand-over (HandoverWindow, HandoverMsg), the drawer (RaiseBills), the member charge
    /// (MemberCharge) and the shift's bill report (ReportMain).
    /// </summary>
    [Collection("Api")]
    public class ShiftReportTests
    {
        private readonly ApiFixture api;
        private static bool menuAdded;

        public ShiftReportTests(ApiFixture api)
        {
            this.api = api;
            if (menuAdded) return;
            menuAdded = true;
            api.Server.AddDish("SH1", "Noodles", 12.5, "Shift");
            api.Server.AddDish("SH2", "Dumplings", 20, "Shift");
        }

        // A 45.00 bill paid with 50.00 cash, 5.00 given back (SettleAccountsMain).
        private string SettleTable(string tableNo)
        {
            // 2 x 12.5 + 20 = 45, paid with 50 cash and 5 given back, so 45 stays in the drawer.
            return PosSteps.SettleTable(api, tableNo, Public.LoginNo, new Dictionary<string, double> { { "SH1", 2 }, { "SH2", 1 } }, 45, Cash(50, 5));
        }

        [Fact]
        public void HandOverBookAmountShiftPaymentAndPrint()
        {
            Login(api, "2201");
            SettleTable("SH-A");
            // RaiseBills: 20.00 taken out of the drawer in cash.
            var withdrawal = new RaiseBillClass { waiterepid = Public.LoginNo, wmtype = 1, pmid = PublicClass.Cash_Pmid, payshift = int.Parse(Public.Shift), amount = 20, date = Public.paydate.ToString("yyyy-MM-dd") };
            // The withdrawal is booked against the current shift and pay date, lowering its cash.
            Assert.Equal("0", new OperateService().GetAddWithDrawMoneyService(withdrawal, false).code);
            // oldbillshiftid keeps the shift being handed over, because the hand-over moves
            // billshiftid on and the print must name the old shift.
            PosApi.billshiftid = PosApi.oldbillshiftid = Public.BillShiftid;
            PosApi.shift = Public.Shift;

            var row = BookAmount().Single();
            Assert.Equal(PublicClass.Cash_Pmid, row.pmid);
            // 45 kept from the checkout less the 20 withdrawn gives 25 in cash.
            Assert.Equal(25, row.amount);

            // The cashier counts 24, one less than the book amount of 25.
            var counted = new List<PaymentDetailsListItem> { new PaymentDetailsListItem { pmid = PublicClass.Cash_Pmid, pmname = "cash", pmtype = PublicClass.CASH_PAYMENT_TYPE_ID, chackamount = 24 } };
            var request = new ShiftPaymentRequest { billshiftid = PosApi.billshiftid, epno = Public.LoginNo, shift = PosApi.shift, paymentdetails = counted, type = 0 };
            string msg, code;
            List<ShiftPaymentReturn> next;
            // The first hand-over succeeds and returns a new shift id; repeating the same request
            // is refused.
            Assert.True(PosApi.ShiftPayment(request, out msg, out code, out next));
            Assert.NotEqual(PosApi.billshiftid, next[0].billshiftid);
            Assert.False(PosApi.ShiftPayment(request, out msg, out code, out next));

            var printed = new ShiftService().BillShiftPrint(new HandoverRequestsClass
            {
                epno = Public.LoginNo,
                billshiftid = PosApi.oldbillshiftid,
                paymentdetails = new List<paymentdetailsListItemForShiftPrint> { new paymentdetailsListItemForShiftPrint { pmid = PublicClass.Cash_Pmid, chackamount = 24, pmtype = PublicClass.CASH_PAYMENT_TYPE_ID } }
            }, false);

            Assert.Equal("0", printed.code);
            var printout = api.Server.Printouts.Last();
            Assert.Equal(PosApi.oldbillshiftid, (string)printout["billshiftid"]);
            // The printout keeps the book amount of 25 next to the counted 24, as the next check
            // shows.
            Assert.Equal(25, (double)printout["book"][0]["amount"]);
            Assert.Equal(24, (double)printout["counted"][0]["chackamount"]);
        }

        [Fact]
        public void MemberChargeAndShiftBillReportAfterLogin()
        {
            Login(api, "2203");
            SettleTable("SH-B");
            // A second cashier logs in after 2203 settled SH-B, so the shift report below covers
            // only this login's bill.
            Login(api, "2202");
            api.Server.AddMemberCard("SH100", "13900002202", "Zhao", 0);
            string billId = SettleTable("SH-C");
            // The charge raises the card's balance on the server but adds no bill, as the single
            // report row shows.
            ChargeInCash("SH100", 10000, "SHIFT2202");
            Assert.Equal(10000, api.Server.MemberBalanceFen("SH100"));

            // ReportMain's bill query of the shift (committype 1, type 1).
            var report = new ReportService().GetBillReport(new billReportsRequests
            {
                committype = 1, type = 1, epno = Public.LoginNo, shift = Int32.Parse(Public.Shift), tableno = "", billno = "", pmids = new List<int>(), shifts = new List<int>()
            }, false);

            Assert.Equal("0", report.code);
            var bill = report.list.Single();
            Assert.Equal(billId, bill.billid);
            Assert.Equal(45, bill.price);
            Assert.Equal(45, bill.totalcollection);
            // The cash row shows 45, the bill's price, not the 50 handed over.
            Assert.Equal("cash:45", string.Join(",", bill.paymentList.Select(p => p.pmname + ":" + p.price)));
        }
    }
}
