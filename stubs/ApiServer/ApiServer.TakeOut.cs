// Stand-in for the cloud server's take-out (e-commerce) orders (the maker's server, which takes
// them in from the delivery platforms): AddEcoOrder puts an order in as a platform would;
// "receiveEcoOrder" accepts a new order by outorderid (an order with a sold-out dish answers 999,
// the abnormal order the cashier must confirm, until guqingflag "1" is sent); "backEcoOrder"
// refuses or cancels an order by orderid with a reason.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        private class StubEcoOrder
        {
            public string OrderId, OutOrderId, Reason;
            public bool SoldOut;
            public int BackType;
            public string State = "new";
        }

        private readonly List<StubEcoOrder> ecoOrders = new List<StubEcoOrder>();

        /// <summary>A platform's order the server holds, new; soldOut marks a sold-out dish in it.</summary>
        public void AddEcoOrder(string orderId, string outOrderId, bool soldOut = false)
        {
            lock (sync)
                ecoOrders.Add(new StubEcoOrder { OrderId = orderId, OutOrderId = outOrderId, SoldOut = soldOut });
        }

        void RegisterTakeOut()
        {
            Handle("receiveEcoOrder", biz =>
            {
                var order = ecoOrders.FirstOrDefault(e => e.OutOrderId == (string)biz["outorderid"]);
                if (order == null)
                    return new { code = "6001", msg = "no order " + biz["outorderid"] };
                if (order.State != "new")
                    return new { code = "6002", msg = "order " + order.OutOrderId + " is " + order.State };
                if (order.SoldOut && (string)biz["guqingflag"] != "1")
                    return new { code = "999", msg = "order " + order.OutOrderId + " holds a sold-out dish", dishesExists = true, topExists = false };
                order.State = "received";
                return new { code = "0", msg = "", dishesExists = false, topExists = false };
            });

            Handle("backEcoOrder", biz =>
            {
                var order = ecoOrders.FirstOrDefault(e => e.OrderId == (string)biz["orderid"]);
                if (order == null)
                    return new { code = "6001", msg = "no order " + biz["orderid"] };
                if (order.State == "back")
                    return new { code = "6003", msg = "order " + order.OrderId + " is already back" };
                if (string.IsNullOrEmpty((string)biz["reason"]))
                    return new { code = "6004", msg = "a reason is required" };
                order.State = "back";
                order.BackType = (int?)biz["atype"] ?? 0;
                order.Reason = (string)biz["reason"];
                return new { code = "0", msg = "" };
            });
        }
    }
}
