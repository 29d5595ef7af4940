// Stand-in for the cloud server's take-out returns (the maker's server, fed by the delivery
// platforms), on the orders of ApiServer.TakeOut.cs: AskEcoBack puts in a guest's request, through
// the platform, to take back a whole order. The POS's take-out timer lists the open requests
// ("eco.getBackorder"); the cashier answers one through "backEcoOrder" with its id (atype 18 agree:
// the order is refused; 22 refuse: the order stands); a request whose order the POS does not list is
// noted ("updateordernotice", which only checks it is open) and closed ("eco.updateBackorder"). Also the delivery slip of an order
// ("takeOutFoodBillDeliveryPrint"), kept in Printouts.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        private class StubEcoBack
        {
            public string Id;
            public StubEcoOrder Order;
            public int Type;
            /// <summary>0 open, 18 agreed, 22 refused, 1 closed without an answer.</summary>
            public int State;
        }

        private readonly List<StubEcoBack> ecoBacks = new List<StubEcoBack>();

        /// <summary>The guest asks the platform to take back the whole order; type as the platform sends it (the timer leaves type 4 aside).</summary>
        public void AskEcoBack(string outOrderId, string id, int type = 1)
        {
            lock (sync)
                ecoBacks.Add(new StubEcoBack { Id = id, Order = ecoOrders.First(e => e.OutOrderId == outOrderId), Type = type });
        }

        /// <summary>The state of a return request: 0 open, 18 agreed, 22 refused, 1 closed without an answer.</summary>
        public int EcoBackState(string id)
        {
            lock (sync)
                return ecoBacks.First(b => b.Id == id).State;
        }

        private StubEcoBack OpenEcoBack(JObject biz)
        {
            return ecoBacks.FirstOrDefault(b => b.Id == (string)biz["id"] && b.State == 0);
        }

        void RegisterTakeOutBack()
        {
            Handle("eco.getBackorder", biz => new
            {
                code = "0",
                msg = "",
                list = ecoBacks.Where(b => b.State == 0).Select(b => new { id = b.Id, outorderid = b.Order.OutOrderId, type = b.Type }).ToList()
            });

            Handle("updateordernotice", biz =>
            {
                if (OpenEcoBack(biz) == null)
                    return new { code = "6010", msg = "no open return request " + biz["id"] };
                return new { code = "0", msg = "" };
            });

            Handle("eco.updateBackorder", biz =>
            {
                var back = OpenEcoBack(biz);
                if (back == null)
                    return new { code = "6010", msg = "no open return request " + biz["id"] };
                back.State = 1;
                return new { code = "0", msg = "" };
            });

            Handle("takeOutFoodBillDeliveryPrint", biz =>
            {
                var order = EcoOrder(biz);
                if (order == null)
                    return new { code = "6001", msg = "no order " + biz["orderid"] };
                Printouts.Add(new JObject
                {
                    ["kind"] = "takeOutFoodBillDeliveryPrint", ["station"] = biz["computerip"], ["orderid"] = order.OrderId, ["outorderid"] = order.OutOrderId,
                    ["type"] = biz["type"], ["total"] = order.Total,
                    ["lines"] = new JArray(order.Items.Select(i => new JObject { ["dishesname"] = i.Dish.Name, ["count"] = i.Count, ["price"] = i.Dish.Price }))
                });
                return new { code = "0", msg = "" };
            });
        }
    }
}
