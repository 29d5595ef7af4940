using System;
using System.Collections.Generic;
using System.Linq;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Service.Table;
using PelvaVia.Catering.Service.Trade;
using PelvaVia.Catering.Service.upgrade;
using PelvaVia.Catering.UIs.PublicForms;
using Xunit;

namespace PelvaVia.Catering.Tests.BackCheckout
{
    /// <summary>
    /// The back checkout the plug-in 042 sends (BackSettleAccountReason.CounterCheckout: the bill id,
    /// the operator and the reason through TradeService.GetCounterCheckout), against a bill settled
    /// on the API stand-in, which answers the payments to refund; and MainControl's search box
    /// (getBillName, the settled bills' table names).
    /// </summary>
    [Collection("Api")]
    public class CounterCheckoutTests
    {
        private readonly ApiFixture api;

        public CounterCheckoutTests(ApiFixture api)
        {
            this.api = api;
        }

        private static PaymentListItemModel CounterCheckout(string billId)
        {
            return new TradeService().GetCounterCheckout(new CouCheckoutClass { billid = billId, epno = "1001", remark = "wrong dish", closeaccountsrefunt = 1 }, false);
        }

        /// <summary>
        /// Asks for today's settled bills whose table name matches the typed text, as the search
        /// box does. Only the presence of a table name in the list is checked.
        /// </summary>
        private static List<string> TableNames(string typed)
        {
            return new UpgradeAndSearchService().GetBillTableNameList(1, "1001", DateTime.Today.ToString("yyyy-MM-dd"), typed, false).list;
        }

        [Fact]
        public void SettledBillIsReopenedOnceAndAnOpenBillIsRefused()
        {
            api.Server.AddTable("BC1", "Back checkout");
            api.Server.AddDish("BC01", "Rice", 3, "Mains");
            var tables = new TableService();
            var opened = tables.OpenTable(new OpenTableRequestsClass { tableno = "BC1", member = 1, epno = "1001" }, false);
            PosSteps.Order("BC1", PosSteps.Line("BC01", 2));

            // Sent before checkout, while the bill is still open, so a non-zero code is expected.
            var notSettled = CounterCheckout(opened.billid);
            // The total of 6 is paid as 4 in cash and 2 by a mobile payment with a serial number.
            // The refund list is later read as pmid:price:serialno, giving 3:4: for cash and
            // 2:2:WX-BC1.
            PosSteps.CheckOut("BC1", "1001", 6, PosSteps.Cash(4, 0), new PaymentListItem { pmid = 2, pmtype = PublicClass.MOBILE_TYPE_ID, pmname = "wechat", price = 2, serialno = "WX-BC1" });
            Assert.Contains("Back checkout", TableNames("Back"));
            var reopened = CounterCheckout(opened.billid);
            // A second back checkout of the same, already reopened bill is expected to be refused.
            var again = CounterCheckout(opened.billid);

            Assert.NotEqual("0", notSettled.code);
            Assert.Equal("0", reopened.code);
            Assert.Equal("3:4:,2:2:WX-BC1", string.Join(",", reopened.paymentlist.Select(p => p.pmid + ":" + p.price + ":" + p.serialno)));
            // Once reopened, the bill no longer counts as settled, so its table drops out of the
            // search.
            Assert.DoesNotContain("Back checkout", TableNames("Back"));
            Assert.Contains(new KeyValuePair<string, string>(opened.billid, "wrong dish"), api.Server.ReopenedBills);
            Assert.DoesNotContain(api.Server.PaidBills, b => b.Key == opened.billid);
            Assert.NotEqual("0", again.code);
        }
    }
}
