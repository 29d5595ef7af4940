using System.Linq;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.TakeOutFood;
using PelvaVia.Catering.Service.TakeOutFood;
using PelvaVia.Catering.UIs.WpfPos.TakeOutOnlineRetailers;
using Xunit;

namespace PelvaVia.Catering.Tests.Pos.TakeOut
{
    /// <summary>
    /// The take-out timer's steps (TakeOutOnlineRetailers/dTimerTickClass.dTimer10s_Tick, whose
    /// DispatcherTimer and popups are WPF) through the classes it calls: 026's TakeOutFoodApiClass
    /// and 039's TakeOutFoodService (isBlock false), against the API stand-in. Orders E9… are this file's.
    /// </summary>
    [Collection("Api")]
    public class TakeOutReturnTests
    {
        private readonly ApiFixture api;

        public TakeOutReturnTests(ApiFixture api)
        {
            this.api = api;
        }

        // A received order the guest takes back through the platform: the timer lists the shop's
        // orders (GetTakeOutBillList, -11) and the return requests (GetEcoBackOrder), matches the
        // request to its order by outorderid and, the cashier agreeing in the popup
        // (TakeOutFoodPopupChargebackClass → TakeOutbillCounterCheckout, whose call blocks behind a WPF
        // wait overlay, so its request is sent here: the request's id, the order, 18), the order is
        // refused and the request answered, no longer listed.
        [Fact]
        public void TakeOutOrderReturnedByThePlatformAndSeenByTheTimer()
        {
            api.Server.AddEcoOrder("E91", "EO-9101");
            var service = new TakeOutFoodService();
            service.Setecoconfig(new TakeOutFoodSettingClass { isonline = 1, istakeout = 1 }, false);
            service.ReceiveEcoOrder(new ReceiveEcoOrderRequestModel { outorderid = "EO-9101" }, false);
            api.Server.AskEcoBack("EO-9101", "B91");

            string msg = "";
            var orders = TakeOutFoodApiClass.GetTakeOutBillList(ref msg, -11);
            var asked = service.GetEcoBackOrder(false).list.Single(b => b.id == "B91");
            var order = orders.Single(o => o.outorderid == asked.outorderid);
            Assert.Equal("E91", order.orderid);

            var agreed = new backEcoOrderClass { id = asked.id, orderid = order.orderid, atype = 18, reason = "agreed" };
            Assert.Equal("0", service.GetBackEcoOrder(agreed, false).code);
            Assert.Equal(18, api.Server.EcoBackState("B91"));
            Assert.DoesNotContain(service.GetEcoBackOrder(false).list, b => b.id == "B91");
            Assert.Equal(18, TakeOutFoodApiClass.GetTakeOutBillList(ref msg, 18).Single(o => o.orderid == "E91").tofbstatur);
        }
    }
}
