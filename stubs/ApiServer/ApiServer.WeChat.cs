// Stand-in for the cloud server's WeChat orders (the maker's server, which takes them in from the
// guests' phones): AddWeixOrder places an order as a guest's phone does, and PayBillByWeChat pays a
// table's bill from the phone. The POS reads the orders waiting on a table ("weixorder.query"),
// accepts one as placed or as the cashier edited it ("weixorder.ok", editflag 1), accepts and prints
// it ("weixorder.print": the kitchen slips are the order call's) or refuses it ("weixorder.delete").
// An accepted order opens a free table for its guests and orders its dishes, through the tables and
// menu of ApiServer.Table.cs and ApiServer.Dishes.cs. A phone payment that does not settle the bill
// (the bill grew after the guest paid) leaves the bill open and marked: the POS reads it
// ("weixorder.findWrong") and retries its checkout ("weixorder.checkOutRetry": 10002 settled,
// 10001 the rest is to be settled at the till).
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        private class StubWeixOrder
        {
            public int Id, People;
            public string TableNo, Memo;
            public string State = "waiting";
            public List<StubItem> Lines = new List<StubItem>();
        }

        private class StubWeixCheckout
        {
            public string BillId;
            public double Paid;
        }

        private readonly List<StubWeixOrder> weixOrders = new List<StubWeixOrder>();
        private readonly Dictionary<string, StubWeixCheckout> weixCheckouts = new Dictionary<string, StubWeixCheckout>();

        /// <summary>A guest's phone orders dishes of the menu (dish number → count) on a table; returns the order's id.</summary>
        public int AddWeixOrder(string tableNo, int people, string memo, IDictionary<string, double> items)
        {
            lock (sync)
            {
                var order = new StubWeixOrder { Id = weixOrders.Count + 1, TableNo = tableNo, People = people, Memo = memo ?? "" };
                foreach (var item in items)
                    order.Lines.Add(new StubItem { Dish = dishes.First(d => d.No == item.Key), Count = item.Value, DetailId = "WX" + order.Id + "-" + (order.Lines.Count + 1), Remark = "" });
                weixOrders.Add(order);
                return order.Id;
            }
        }

        /// <summary>The guest pays the open bill of a table on the phone; true when that settled the bill.</summary>
        public bool PayBillByWeChat(string tableNo, double paid)
        {
            lock (sync)
            {
                if (!bills.ContainsKey(tableNo))
                    return false;
                string billId = bills[tableNo].BillId;
                if (WeixCheckOut(tableNo, paid))
                    return true;
                weixCheckouts[tableNo] = new StubWeixCheckout { BillId = billId, Paid = paid };
                return false;
            }
        }

        /// <summary>Checks the table's bill out with the phone's payment (WeChat, pmid 2).</summary>
        private bool WeixCheckOut(string tableNo, double paid)
        {
            var payment = new JObject { ["pmid"] = 2, ["pmtype"] = 3, ["pmname"] = "WeChat", ["price"] = paid };
            var result = JObject.FromObject(handlers["checkOut"](new JObject { ["tableno"] = tableNo, ["amount"] = bills[tableNo].Total, ["paymentlist"] = new JArray(payment) }));
            return (string)result["code"] == "0";
        }

        private bool WeixWaiting(string tableNo)
        {
            return weixOrders.Any(o => o.TableNo == tableNo && o.State == "waiting");
        }

        /// <summary>The failed phone checkout of the table's open bill, or null.</summary>
        private StubWeixCheckout WeixFailed(string tableNo)
        {
            StubWeixCheckout failed;
            StubBill bill;
            return weixCheckouts.TryGetValue(tableNo ?? "", out failed) && bills.TryGetValue(tableNo, out bill) && bill.BillId == failed.BillId ? failed : null;
        }

        private object WeixFailedBill(string tableNo, StubWeixCheckout failed)
        {
            return new { billid = failed.BillId, tableno = tableNo, tablename = tables[tableNo], meetmoney = bills[tableNo].Total, receivemoney = failed.Paid };
        }

        /// <summary>Opens the order's table when free and orders its lines there.</summary>
        private object AcceptWeixOrder(StubWeixOrder order, List<StubItem> lines, int people, string epno)
        {
            lines = lines.Where(l => l.Count > 0).ToList();
            if (lines.Count == 0)
                return new { code = "2004", msg = "no dishes ordered" };
            if (!bills.ContainsKey(order.TableNo))
            {
                var opened = JObject.FromObject(handlers["openTable"](new JObject { ["tableno"] = order.TableNo, ["member"] = people, ["epno"] = epno }));
                if ((string)opened["code"] != "0")
                    return opened.ToString();
            }
            var dishesList = new JArray(lines.Select(l => new JObject { ["dishesNo"] = l.Dish.No, ["count"] = l.Count, ["remark"] = l.Remark }));
            var ordered = JObject.FromObject(handlers["orderDishes"](new JObject { ["tableNo"] = order.TableNo, ["dishesList"] = dishesList }));
            if ((string)ordered["code"] != "0")
                return ordered.ToString();
            order.State = "accepted";
            return new { code = "0", msg = "" };
        }

        private StubWeixOrder WaitingWeixOrder(JObject biz)
        {
            return weixOrders.FirstOrDefault(o => o.Id == ((int?)biz["id"] ?? 0) && o.State == "waiting");
        }

        void RegisterWeChat()
        {
            Handle("weixorder.query", biz =>
            {
                string tableNo = (string)biz["tableno"] ?? "";
                var waiting = weixOrders.Where(o => o.TableNo == tableNo && o.State == "waiting").ToList();
                if (waiting.Count == 0)
                    return new { code = "7001", msg = "no WeChat order waiting on table " + tableNo };
                return new
                {
                    code = "0",
                    msg = "",
                    list = waiting.Select(o => new
                    {
                        id = o.Id, tableno = o.TableNo, people = o.People, ordermemo = o.Memo,
                        order_info = o.Lines.Select((l, i) => new { id = i + 1, uuid = l.DetailId, dishesno = l.Dish.No, dishesname = l.Dish.Name, count = l.Count, price = l.Dish.Price, remark = l.Remark, editflag = true, detailStatus = 0 })
                    }).ToList()
                };
            });

            // editflag 1: the lines, guests and memo as the cashier edited them (weixitem); else as placed.
            Handle("weixorder.ok", biz =>
            {
                var order = WaitingWeixOrder(biz);
                if (order == null)
                    return new { code = "7002", msg = "no WeChat order " + biz["id"] + " waiting" };
                if ((int?)biz["editflag"] != 1)
                    return AcceptWeixOrder(order, order.Lines, order.People, (string)biz["epno"]);
                var lines = new List<StubItem>();
                foreach (JObject line in biz["weixitem"] as JArray ?? new JArray())
                {
                    var dish = dishes.FirstOrDefault(d => d.No == (string)line["dishesno"]);
                    if (dish == null)
                        return new { code = "2002", msg = "dish " + line["dishesno"] + " is not on the menu" };
                    lines.Add(new StubItem { Dish = dish, Count = (double?)line["count"] ?? 0, Remark = (string)line["remark"] });
                }
                order.Memo = (string)biz["ordermemo"] ?? order.Memo;
                return AcceptWeixOrder(order, lines, (int?)biz["people"] ?? order.People, (string)biz["epno"]);
            });

            Handle("weixorder.print", biz =>
            {
                var order = WaitingWeixOrder(biz);
                if (order == null)
                    return new { code = "7002", msg = "no WeChat order " + biz["id"] + " waiting" };
                return AcceptWeixOrder(order, order.Lines, order.People, "");
            });

            Handle("weixorder.delete", biz =>
            {
                var order = WaitingWeixOrder(biz);
                if (order == null)
                    return new { code = "7002", msg = "no WeChat order " + biz["id"] + " waiting" };
                order.State = "refused";
                return new { code = "0", msg = "" };
            });

            Handle("weixorder.findWrong", biz =>
            {
                var failed = weixCheckouts.FirstOrDefault(c => c.Value.BillId == (string)biz["billid"] && WeixFailed(c.Key) != null);
                if (failed.Value == null)
                    return new { code = "7003", msg = "no failed WeChat checkout of bill " + biz["billid"] };
                return new { code = "0", msg = "", list = WeixFailedBill(failed.Key, failed.Value) };
            });

            Handle("weixorder.checkOutRetry", biz =>
            {
                string tableNo = (string)biz["tableno"] ?? "";
                var failed = WeixFailed(tableNo);
                if (failed == null)
                    return new { code = "7003", msg = "no failed WeChat checkout on table " + tableNo };
                var bill = WeixFailedBill(tableNo, failed);
                if (!WeixCheckOut(tableNo, failed.Paid))
                    return new { code = "10001", msg = "the WeChat payment " + failed.Paid + " does not cover the bill: settle the rest at the till", list = bill };
                weixCheckouts.Remove(tableNo);
                return new { code = "10002", msg = "", list = bill };
            });
        }
    }
}
