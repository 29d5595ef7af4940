// Stand-in for the cloud server's take-out (e-commerce) orders (the maker's server, which takes
// them in from the delivery platforms): AddEcoOrder puts an order in as a platform would, and the
// platform's side adds riders and guests' part-refund requests the same way. The POS lists the
// orders ("getTakeOutBill", filtered as its window filters), reads and sets the shop's take-out
// settings ("getecoconfig", "setecoconfig"), accepts a new order ("receiveEcoOrder": an order with a
// sold-out dish answers 999, the abnormal order the cashier must confirm, until guqingflag "1" is
// sent), refuses or cancels one ("backEcoOrder", which also answers a guest's return request:
// ApiServer.TakeOutBack.cs), moves it on the platform ("orderService": 25 handed to delivery,
// 5 completed, 18 refused) and in the shop ("updateTakeOutBill"), sends it to a
// delivery service or calls the delivery back ("reSendDelivery" type 1, 2), reads its rider
// ("getOrderStatus") and answers a guest's part-refund request ("getecopartorder",
// "handleecopartorder": atype 18 agree, 22 refuse).
// Order states (tofbstatur): 0 new, 19 received, 25 handed to delivery, 5 completed, 18 refused.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        private class StubEcoOrder
        {
            public string OrderId, OutOrderId, CreateTime, ComputerIp;
            public string RiderName = "", RiderTel = "";
            public bool SoldOut, Paid;
            public int Source, DayIndex, Status, Delivery;
            public double BackAmount;
            public List<StubItem> Items = new List<StubItem>();
            public double Total { get { return Math.Round(Items.Sum(i => i.Count * i.Dish.Price), 2); } }
        }

        private class StubPartRefund
        {
            public string RefundId;
            public StubEcoOrder Order;
            public StubItem Item;
            public int State;
        }

        private readonly List<StubEcoOrder> ecoOrders = new List<StubEcoOrder>();
        private readonly List<StubPartRefund> partRefunds = new List<StubPartRefund>();
        private readonly Dictionary<int, string> deliveries = new Dictionary<int, string>();
        private int ecoOnline, ecoAutoReceive, ecoTakeOut;

        /// <summary>A platform's order the server holds, new; soldOut marks a sold-out dish in it.
        /// source: 5 Baidu, 9 Meituan, 10 Eleme, 3 other; items: dish number of the menu → count.</summary>
        public void AddEcoOrder(string orderId, string outOrderId, bool soldOut = false, int source = 10, bool paid = true, IDictionary<string, double> items = null)
        {
            lock (sync)
            {
                var order = new StubEcoOrder
                {
                    OrderId = orderId, OutOrderId = outOrderId, SoldOut = soldOut, Source = source, Paid = paid,
                    CreateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), DayIndex = ecoOrders.Count + 1
                };
                foreach (var item in items ?? new Dictionary<string, double>())
                    order.Items.Add(new StubItem { Dish = dishes.First(d => d.No == item.Key), Count = item.Value, DetailId = orderId + "-" + (order.Items.Count + 1) });
                ecoOrders.Add(order);
            }
        }

        /// <summary>A delivery service the shop can send its take-out orders with.</summary>
        public void AddDeliveryService(int deliveryType, string name)
        {
            lock (sync)
                deliveries[deliveryType] = name;
        }

        /// <summary>The platform's rider took the order.</summary>
        public void SetEcoRider(string outOrderId, string name, string tel)
        {
            lock (sync)
            {
                var order = ecoOrders.First(e => e.OutOrderId == outOrderId);
                order.RiderName = name;
                order.RiderTel = tel;
            }
        }

        /// <summary>The guest asks the platform to refund a part of the order: count of one dish.</summary>
        public void AskEcoPartRefund(string outOrderId, string refundId, string dishesNo, double count)
        {
            lock (sync)
            {
                var order = ecoOrders.First(e => e.OutOrderId == outOrderId);
                var line = order.Items.First(i => i.Dish.No == dishesNo);
                partRefunds.Add(new StubPartRefund { RefundId = refundId, Order = order, Item = new StubItem { Dish = line.Dish, Count = count, DetailId = line.DetailId } });
            }
        }

        private StubEcoOrder EcoOrder(JObject biz)
        {
            return ecoOrders.FirstOrDefault(e => e.OrderId == (string)biz["orderid"]);
        }

        // -11 (the window's "all") or any value below 0 matches every order.
        private static bool Matches(JObject biz, string field, int value)
        {
            int wanted = (int?)biz[field] ?? -11;
            return wanted < 0 || wanted == value;
        }

        void RegisterTakeOut()
        {
            Handle("getTakeOutBill", biz =>
            {
                string key = (string)biz["keyvalue"] ?? "";
                var list = ecoOrders.Where(o => Matches(biz, "orderSource", o.Source) && Matches(biz, "orderStatus", o.Status) && Matches(biz, "payType", o.Paid ? 1 : 0)
                    && (key.Length == 0 || o.OutOrderId.Contains(key) || o.OrderId.Contains(key) || o.DayIndex.ToString() == key));
                return new
                {
                    code = "0",
                    msg = "",
                    isautoreceive = ecoAutoReceive,
                    isonline = ecoOnline,
                    list = list.Select(o => new
                    {
                        id = o.OrderId, orderid = o.OrderId, outorderid = o.OutOrderId, daytofbid = o.DayIndex.ToString(), dayIndex = o.DayIndex.ToString(),
                        source = o.Source, tofbstatur = o.Status, ispaid = o.Paid ? 1 : 0, createtime = o.CreateTime, computerip = o.ComputerIp,
                        total = o.Total, totalprice = o.Total, endprice = o.Total, customerprice = o.Total, backamount = o.BackAmount,
                        ordertype = 1, isautodelivery = deliveries.Count > 0 ? 2 : 0, isnotificationdelivery = o.Delivery,
                        deliveryList = deliveries.Select(d => new { deliveryType = d.Key, deliveryName = d.Value }),
                        riderinformationname = o.RiderName, riderinformationtel = o.RiderTel, comment = "", contact = "", mobile = "", address = "",
                        items = o.Items.Select(i => new { itemid = i.Dish.Id.ToString(), dishsno = i.Dish.No, itemname = i.Dish.Name, itemcount = i.Count, price = i.Dish.Price, istoppings = 0 })
                    }).ToList()
                };
            });

            Handle("getecoconfig", biz => new { code = "0", msg = "", isonline = ecoOnline.ToString(), isautoreceive = ecoAutoReceive.ToString(), istakeout = ecoTakeOut });

            Handle("setecoconfig", biz =>
            {
                ecoOnline = (int?)biz["isonline"] ?? ecoOnline;
                ecoAutoReceive = (int?)biz["isautoreceive"] ?? ecoAutoReceive;
                ecoTakeOut = (int?)biz["istakeout"] ?? ecoTakeOut;
                return new { code = "0", msg = "" };
            });

            Handle("receiveEcoOrder", biz =>
            {
                var order = ecoOrders.FirstOrDefault(e => e.OutOrderId == (string)biz["outorderid"]);
                if (order == null)
                    return new { code = "6001", msg = "no order " + biz["outorderid"] };
                if (order.Status != 0)
                    return new { code = "6002", msg = "order " + order.OutOrderId + " is in state " + order.Status };
                if (order.SoldOut && (string)biz["guqingflag"] != "1")
                    return new { code = "999", msg = "order " + order.OutOrderId + " holds a sold-out dish", dishesExists = true, topExists = false };
                order.Status = 19;
                return new { code = "0", msg = "", dishesExists = false, topExists = false };
            });

            Handle("backEcoOrder", biz =>
            {
                var order = EcoOrder(biz);
                if (order == null)
                    return new { code = "6001", msg = "no order " + biz["orderid"] };
                // The answer to a guest's return request (ApiServer.TakeOutBack.cs): 22 refuses it, the order stands.
                var asked = ecoBacks.FirstOrDefault(b => b.Id == (string)biz["id"] && b.Order == order && b.State == 0);
                if (asked != null && (int?)biz["atype"] == 22)
                {
                    asked.State = 22;
                    return new { code = "0", msg = "" };
                }
                if (order.Status == 18)
                    return new { code = "6003", msg = "order " + order.OrderId + " is already back" };
                if (string.IsNullOrEmpty((string)biz["reason"]))
                    return new { code = "6004", msg = "a reason is required" };
                order.Status = 18;
                if (asked != null)
                    asked.State = 18;
                return new { code = "0", msg = "" };
            });

            // The platform's answer is in eco: success "false" with the order's state when the step is not allowed.
            Handle("orderService", biz =>
            {
                var order = EcoOrder(biz);
                if (order == null)
                    return new { code = "6001", msg = "no order " + biz["orderid"], eco = (object)null };
                string operation = (string)biz["operation"];
                int[] from = operation == "25" ? new[] { 19 } : operation == "5" ? new[] { 19, 25 } : operation == "18" ? new[] { 0, 19 } : null;
                if (from == null)
                    return new { code = "6005", msg = "unknown operation " + operation, eco = (object)null };
                if (!from.Contains(order.Status))
                    return new { code = "0", msg = "", eco = (object)new { success = "false", msg = "order " + order.OrderId + " is in state " + order.Status, orderstatus = order.Status.ToString() } };
                order.Status = int.Parse(operation);
                order.ComputerIp = (string)biz["computerip"];
                return new { code = "0", msg = "", eco = (object)new { success = "true", msg = "", orderstatus = operation } };
            });

            Handle("updateTakeOutBill", biz =>
            {
                var order = EcoOrder(biz);
                if (order == null)
                    return new { code = "6001", msg = "no order " + biz["orderid"] };
                order.Status = (int?)biz["tofbstatur"] ?? order.Status;
                order.ComputerIp = (string)biz["computerip"];
                return new { code = "0", msg = "" };
            });

            // type 1 sends a received order with a delivery service, type 2 calls that delivery back.
            Handle("reSendDelivery", biz =>
            {
                var order = EcoOrder(biz);
                int type = (int?)biz["type"] ?? 0, delivery = (int?)biz["deliveryType"] ?? 0;
                if (order == null)
                    return new { code = "6001", msg = "no order " + biz["orderid"] };
                if (type == 1)
                {
                    if (!deliveries.ContainsKey(delivery))
                        return new { code = "6006", msg = "no delivery service " + delivery };
                    if (order.Status != 19 && order.Status != 25)
                        return new { code = "6002", msg = "order " + order.OrderId + " is in state " + order.Status };
                    order.Delivery = delivery;
                    return new { code = "0", msg = "" };
                }
                if (type == 2)
                {
                    if (order.Delivery == 0 || order.Delivery != delivery)
                        return new { code = "6007", msg = "order " + order.OrderId + " was not sent with delivery service " + delivery };
                    order.Delivery = 0;
                    return new { code = "0", msg = "" };
                }
                return new { code = "6005", msg = "unknown type " + type };
            });

            Handle("getOrderStatus", biz =>
            {
                var order = ecoOrders.FirstOrDefault(e => e.OutOrderId == (string)biz["outOrderID"]);
                if (order == null)
                    return new { code = "6001", msg = "no order " + biz["outOrderID"], list = new object[0] };
                return new { code = "0", msg = "", list = new object[] { new { riderinformationname = order.RiderName, riderinformationtel = order.RiderTel } } };
            });

            // The first part-refund request not answered yet, or no list.
            Handle("getecopartorder", biz =>
            {
                var r = partRefunds.FirstOrDefault(p => p.State == 0);
                if (r == null)
                    return new { code = "0", msg = "", list = (object)null };
                return new
                {
                    code = "0",
                    msg = "",
                    list = (object)new
                    {
                        orderid = r.Order.OrderId, outorderid = r.Order.OutOrderId, refundId = r.RefundId, refundprice = r.Item.Count * r.Item.Dish.Price,
                        dayIndex = r.Order.DayIndex.ToString(), tofbstatur = r.Order.Status, source = r.Order.Source, mobile = "", atype = 0,
                        partItem = new[] { new { orderid = r.Order.OrderId, outorderid = r.Order.OutOrderId, itemname = r.Item.Dish.Name, originalprice = r.Item.Dish.Price, partcount = r.Item.Count } }
                    }
                };
            });

            Handle("handleecopartorder", biz =>
            {
                int atype = (int?)biz["atype"] ?? 0;
                var r = partRefunds.FirstOrDefault(p => p.RefundId == (string)biz["refundId"] && p.Order.OrderId == (string)biz["orderid"]);
                if (r == null)
                    return new { code = "6008", msg = "no part refund " + biz["refundId"] + " of order " + biz["orderid"] };
                if (r.State != 0)
                    return new { code = "6009", msg = "part refund " + r.RefundId + " is already answered" };
                if (atype != 18 && atype != 22)
                    return new { code = "6005", msg = "unknown answer " + atype };
                r.State = atype;
                if (atype == 18)
                    r.Order.BackAmount = Math.Round(r.Order.BackAmount + r.Item.Count * r.Item.Dish.Price, 2);
                return new { code = "0", msg = "" };
            });
        }
    }
}
