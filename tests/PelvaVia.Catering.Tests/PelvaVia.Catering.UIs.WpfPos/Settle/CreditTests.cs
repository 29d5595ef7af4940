/*
 * Checks two ways of putting a bill on credit. The member test orders two ducks on table CR1,
 * previews and commits a deal on card CR1, and settles the table with one payment line that
 * carries the deal's biz_id as serial number and the preview's tcId. It then finds the bill in the
 * day's report and cancels the deal. The company test looks a credit customer up by keyword, which
 * returns null while Public.YunServerIP is unset. It then points that address at the test server
 * and commits charges against the customer's valid amount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.CreditAccount;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Service.Report;
using PelvaVia.Catering.Service.Table;
using PelvaVia.Catering.Service.Trade;
using Xunit;
using static PelvaVia.Catering.Tests.PosSteps;
using PosApi = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;

namespace PelvaVia.Catering.Tests.Pos.Settle
{
    /// <summary>
    /// Bills put on credit, as the settle window's credit panels do it: a member's credit
    /// (UserControls/MemberChargeAccount: dealPreview with payment_mode 12, dealCommit, then the
    /// checkout with pmid 801) and a company's account (UserControls/CreditAccount, sent to the
    /// licence's cloud address), through the POS's SettleAccounts.Api and 039's services (isBlock
    /// false) against the API stand-in. Tables and cards CR… are this file's.
    /// </summary>
    [Collection("Api")]
    public class CreditTests
    {
        private readonly ApiFixture api;

        /// <summary>
        /// xUnit passes in the fixture shared by every class in the "Api" collection, so dishes,
        /// cards and customers added here stay on the same server for the other tests.
        /// </summary>
        public CreditTests(ApiFixture api)
        {
            this.api = api;
        }

        [Fact]
        public void BillPutOnAMembersCreditIsOwedAndListedUntilTheDealIsCancelled()
        {
            api.Server.AddMemberCard("CR1", "13900000201", "Zhou", 1000);
            api.Server.AddDish("CRD1", "Duck", 26, "Credit");
            string billId = OpenTable(api, "CR1", 2).billid;
            Order("CR1", Line("CRD1", 2));
            string msg, code;

            // Amounts in the deal requests are the bill's 52.00 (2 × 26) times 100, the unit
            // MemberDebtFen reports; the biz_id CR1-DEAL ties the preview, commit, checkout line
            // and cancel together.
            var preview = PosApi.DealPreview(new DealPreviewRequest { cno = "CR1", biz_id = "CR1-DEAL", payment_amount = 5200, consume_amount = 5200, payment_mode = 12, cashier_id = "-1" }, out msg, out code, false);
            Assert.Equal(0, preview.errcode);
            Assert.Equal(0, PosApi.DealCommit(new DealCommitRequest { biz_id = "CR1-DEAL", verify_code = "" }, out msg, out code, false).errcode);
            // After the commit the whole 5200 is owed while the card's 1000 stays as it was, so
            // this deal runs on credit rather than on the balance.
            Assert.Equal(5200, api.Server.MemberDebtFen("CR1"));
            Assert.Equal(1000, api.Server.MemberBalanceFen("CR1"));

            // MemberChargeAccount.CheckOut: the whole bill as one 801 line naming the deal.
            var checkout = new TableService().SettleAccounts(new CheckOutRequest
            {
                tableno = "CR1", epno = "1001", amount = 52, memberno = "CR1",
                paymentlist = new List<PaymentListItem> { new PaymentListItem { pmid = 801, pmtype = 2, pmname = "member credit", memberno = "CR1", price = 52, originalamount = 52, serialno = "CR1-DEAL", tcid = preview.res.tcId } }
            }, false);
            Assert.Equal("0", checkout.code);
            string today = DateTime.Today.ToString("yyyy-MM-dd");
            // Limited to today and table CR1, and the bill is picked by the billid OpenTable
            // returned, so other bills from the shared server don't match.
            var report = new ReportService().GetBillReport(new billReportsRequests { committype = 1, type = 3, starttime = today, endtime = today, tableno = "CR1", billno = "", pmids = new List<int>() }, false);
            Assert.Equal("801:52", string.Join(",", report.list.Single(b => b.billid == billId).paymentList.Select(p => p.pmid + ":" + p.price)));

            // Cancelling brings the debt back to 0, and a second cancel of the same biz_id gets a
            // non-zero errcode, so a deal cancels only once.
            Assert.Equal(0, PosApi.DealCancel(new DealCancelRequest { biz_id = "CR1-DEAL" }, out msg, out code, false).errcode);
            Assert.Equal(0, api.Server.MemberDebtFen("CR1"));
            Assert.NotEqual(0, PosApi.DealCancel(new DealCancelRequest { biz_id = "CR1-DEAL" }, out msg, out code, false).errcode);
        }

        [Fact]
        public void BillChargedToACompanyOnlyWithTheCloudAddressAndWithinItsLimit()
        {
            api.Server.AddCreditCustomer(12, "Harbour Trading", "Ma", "13900000212", 100);
            var trade = new TradeService();
            var find = new QueryCustomerInfoRequest { keyword = "Harbour", ognno = Public.OgnNo };

            // No licence, no cloud address: nothing is sent.
            Assert.Null(trade.GetQueryCustomerInfo(find, false));

            // Only the host of the server URL is stored; the finally block puts the address back
            // as the first lookup found it, so later tests in the shared collection don't inherit
            // it.
            Public.YunServerIP = new Uri(api.Server.Url).Host;
            try
            {
                var customer = trade.GetQueryCustomerInfo(find, false);
                Assert.Equal("1000", customer.code);
                Assert.Equal(100, customer.data.Single().validamount);

                var charge = new GzDealCommitRequest { creditid = customer.data[0].creditid, ognno = Public.OgnNo, amount = 96, cashierno = "1001", billno = "CR-B1", billId = Guid.NewGuid().ToString() };
                // Before any commit the query for CR-B1 returns 1004; the first commit of 96
                // returns 1000, a repeat for the same bill returns 1007, and the query then
                // returns 1007 too.
                Assert.Equal("1004", trade.GetGzDealQuery(new GzDealQueryRequest { billno = "CR-B1", ognno = Public.OgnNo }, false).code);
                Assert.Equal("1000", trade.GetGzDealCommit(charge, false).code);
                Assert.Equal("1007", trade.GetGzDealCommit(charge, false).code);
                Assert.Equal("1007", trade.GetGzDealQuery(new GzDealQueryRequest { billno = "CR-B1", ognno = Public.OgnNo }, false).code);
                // The valid amount of 100 less the 96 committed leaves 4.
                Assert.Equal(4, trade.GetQueryCustomerInfo(find, false).data.Single().validamount);

                // A new bill number for 5 asks for more than the 4 left, so the commit returns
                // something other than 1000.
                charge.billno = "CR-B2";
                charge.amount = 5;
                Assert.NotEqual("1000", trade.GetGzDealCommit(charge, false).code);
            }
            finally
            {
                Public.YunServerIP = "";
            }
        }
    }
}
