using System;
using System.Collections.Generic;
using System.Linq;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Service.Operate;
using PelvaVia.Catering.Service.Report;
using PelvaVia.Catering.Service.Table;
using PelvaVia.Catering.Service.upgrade;
using Xunit;
using static PelvaVia.Catering.Tests.PosSteps;

namespace PelvaVia.Catering.Tests.Pos.Reports
{
    /// <summary>
    /// ReportMain's bill query (账单查询) after a table checkout through the POS's own classes: a bill's
    /// row opens its details (GetBillInfoReport, read as LoadBillInfoReport reads them) and its buttons
    /// print it again (Btn_byjz_Click the checkout bill, Btn_byyj_Click the pre-bill) through billPrint,
    /// the branch the window takes for a bill number that does not start with "2" (a take-out bill's).
    /// </summary>
    [Collection("Api")]
    public class BillReprintTests
    {
        private static readonly string Today = DateTime.Today.ToString("yyyy-MM-dd");
        private static bool menuAdded;
        private readonly ReportService reports = new ReportService();
        private readonly ApiFixture api;

        public BillReprintTests(ApiFixture api)
        {
            this.api = api;
            if (menuAdded) return;
            menuAdded = true;
            api.Server.AddDish("BR1", "Roast duck", 48, "BR Hot");
        }

        // A roast duck (48.00) ordered on a table opened for two, later paid 50.00 in cash, 2.00 back.
        private void OrderDuck(string tableNo)
        {
            Login(api, "3801");
            OpenTable(api, tableNo, 2, Public.LoginNo);
            Order(tableNo, Line("BR1", 1));
        }

        // The window's query (committype 2 type 0 the open bills, 1 and 3 the day's history) for the
        // table, then its row opened; billtype is what LoadBillInfoReport makes of the paytime.
        private getBillReportDetails Row(int committype, int type, string tableNo, out string billNo, out int billtype)
        {
            var bills = reports.GetBillReport(new billReportsRequests
            {
                committype = committype, type = type, starttime = type == 3 ? Today : null, endtime = type == 3 ? Today : null, tableno = tableNo, billno = "",
                epno = Public.LoginNo, shift = int.Parse(Public.Shift), pmids = new List<int>(), computerip = Public.LocalIpV4HostIP
            }, false);
            billNo = bills.list.Single().billno;
            var details = reports.GetBillInfoReport(new billReportsDetailsRequests { billno = billNo }, false);
            Assert.Equal("0", details.code);
            billtype = string.IsNullOrEmpty(details.list.Single().paytime) ? 1 : 2;
            return details.list.Single();
        }

        private static BillPrintRequests Reprint(string billNo, int billtype, int type)
        {
            return new BillPrintRequests { computerip = Public.LocalIpV4HostIP, epno = Public.LoginNo, billno = billNo, billtype = billtype, type = type, printtype = 0 };
        }

        // Btn_byjz_Click: the settled table bill's checkout bill (type 2) printed again, and accepted.
        [Fact]
        public void SettledTableBillIsReprintedFromTheBillReport()
        {
            OrderDuck("BR-1");
            CheckOut("BR-1", Public.LoginNo, 48, Cash(50, 2));
            string billNo;
            int billtype;
            Row(1, 3, "BR-1", out billNo, out billtype);

            Assert.NotEqual("2", billNo.Substring(0, 1));
            Assert.Equal(2, billtype);
            Assert.Equal("0", new OperateService().GetBillPrintService(Reprint(billNo, billtype, 2), false).code);
        }

        // LoadBillInfoReport enables the pre-bill reprint (btn_byyj) for printflag not 0 and notype 0:
        // not before the pre-bill is printed (MainWindow.rbquickPrint's billPre), then so once it was;
        // Btn_byyj_Click prints it again (type 1).
        [Fact]
        public void PreBillReprintIsAllowedOnceThePreBillWasPrinted()
        {
            OrderDuck("BR-2");
            string billNo;
            int billtype;
            Assert.Equal(0, Row(2, 0, "BR-2", out billNo, out billtype).printflag);
            Assert.Equal("0", new TableService().PrePayment(new billRequestClass
            {
                computerip = Public.LocalIpV4HostIP, epno = Public.LoginNo, tableno = "BR-2", discountreason = "", expandid = "history", memberno = "", membername = "", membergrade = ""
            }, false).code);
            CheckOut("BR-2", Public.LoginNo, 48, Cash(50, 2));

            var details = Row(1, 3, "BR-2", out billNo, out billtype);

            Assert.True(details.printflag != 0 && details.notype == 0);
            // 042's back checkout list (GetBillViewModelBind) enables it on the same two fields.
            var taken = new UpgradeAndSearchService().GetBillModel_v3(new GetBillClass { epno = Public.LoginNo, payshift = int.Parse(Public.Shift), paydate = Public.paydate.ToString("yyyy-MM-dd"), limit = 10, page = 1, tableno = "BR-2" }, false);
            var row = taken.list.Single().billlist.Single();
            Assert.True(row.printflag != 0 && row.notype == 0);
            Assert.NotEqual("2", billNo.Substring(0, 1));
            Assert.Equal("0", new OperateService().GetBillPrintService(Reprint(billNo, billtype, 1), false).code);
        }
    }
}
