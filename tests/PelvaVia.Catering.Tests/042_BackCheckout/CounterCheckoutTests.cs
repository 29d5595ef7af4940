using System.Collections.Generic;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Service.Dishes;
using PelvaVia.Catering.Service.Table;
using PelvaVia.Catering.Service.Trade;
using Xunit;

namespace PelvaVia.Catering.Tests.BackCheckout
{
    /// <summary>
    /// The back checkout the plug-in 042 sends (BackSettleAccountReason.CounterCheckout: the bill id,
    /// the operator and the reason through TradeService.GetCounterCheckout), against a bill settled
    /// on the API stand-in. 042 itself doesn't compile yet (it names POS classes), so the call is
    /// made as it makes it.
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

        [Fact]
        public void SettledBillIsReopenedOnceAndAnOpenBillIsRefused()
        {
            api.Server.AddTable("BC1", "Back checkout");
            api.Server.AddDish("BC01", "Rice", 3, "Mains");
            var tables = new TableService();
            var opened = tables.OpenTable(new OpenTableRequestsClass { tableno = "BC1", member = 1, epno = "1001" }, false);
            new DishesOperateService().GetOrderDishesDetail(new placeOrderClass { tableNo = "BC1", dishesList = new List<placeOrderClassList> { new placeOrderClassList { dishesNo = "BC01", count = 2 } } }, false);

            var notSettled = CounterCheckout(opened.billid);
            tables.SettleAccounts(new CheckOutRequest { tableno = "BC1", amount = 6, paymentlist = new List<PaymentListItem> { new PaymentListItem { pmid = 1, price = 6 } } }, false);
            var reopened = CounterCheckout(opened.billid);
            var again = CounterCheckout(opened.billid);

            Assert.NotEqual("0", notSettled.code);
            Assert.Equal("0", reopened.code);
            Assert.Empty(reopened.paymentlist);
            Assert.Contains(new KeyValuePair<string, string>(opened.billid, "wrong dish"), api.Server.ReopenedBills);
            Assert.DoesNotContain(api.Server.PaidBills, b => b.Key == opened.billid);
            Assert.NotEqual("0", again.code);
        }
    }
}
