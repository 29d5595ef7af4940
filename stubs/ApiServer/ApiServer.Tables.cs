// Stand-in for the cloud server's dish handling of the POS's dishes windows (the maker's server), on
// the bill lines of ApiServer.Table.cs: returning dishes ("backDishes"; each return is kept for the
// reports, KeepReturn in ApiServer.Reports.cs), giving them free or taking
// the gift back ("freeDishes", freeFlag 1 or 0; a part of a line given becomes a line of its own),
// the three together with moving dishes to another open table ("dish.handle": transferDishesReq,
// backDishesReq, freeDishesReqList, all checked before any is done), calling up waiting dishes and
// urging the others, of the whole bill or of categories ("openDishes"), a line's discount
// ("discountDishes", percent) and price ("changePrice"), the discount schemes the shop holds
// ("discountScheme": the back office's rows, AddBackOfficeRow of ApiServer.Sync.cs), and the buffet
// head of a bill, from its meal-mark lines ("buffet.tablebill.query", ApiServer.MealMark.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        private StubBill BillOfLine(string detailId)
        {
            return bills.Values.FirstOrDefault(b => b.Items.Any(i => i.DetailId == detailId));
        }

        /// <summary>Checks a return (backDishesRequestsClass); adds it to apply, or answers why not.</summary>
        private object Back(JObject back, List<Action> apply)
        {
            StubBill bill = OpenBill(back, "tableNo");
            if (bill == null)
                return new { code = "2001", msg = "table " + back["tableNo"] + " is not open" };
            var returns = new List<KeyValuePair<StubItem, double>>();
            foreach (JObject line in back["backDishesList"] as JArray ?? new JArray())
            {
                var item = bill.Items.FirstOrDefault(i => i.DetailId == (string)line["billdetailedid"]);
                double count = (double?)line["count"] ?? 0;
                if (item == null)
                    return new { code = "2007", msg = "no bill line " + line["billdetailedid"] + " on table " + bill.TableNo };
                if (count <= 0 || count > item.Count - returns.Where(r => r.Key == item).Sum(r => r.Value))
                    return new { code = "2005", msg = "cannot return " + count + " of " + item.Dish.No };
                returns.Add(new KeyValuePair<StubItem, double>(item, count));
            }
            if (returns.Count == 0)
                return new { code = "2004", msg = "no dishes returned" };
            apply.Add(() =>
            {
                foreach (var r in returns)
                {
                    KeepReturn(bill, r.Key, r.Value, back);
                    r.Key.Count -= r.Value;
                }
                bill.Items.RemoveAll(i => i.Count <= 0);
            });
            return null;
        }

        /// <summary>Checks a gift or its cancelling (GiveRemarkRequestsClass); adds it to apply, or answers why not.</summary>
        private object Give(JObject req, List<Action> apply)
        {
            string id = (string)req["billdetailedId"];
            StubBill bill = BillOfLine(id);
            if (bill == null)
                return new { code = "2007", msg = "no bill line " + id };
            var item = bill.Items.First(i => i.DetailId == id);
            bool give = (int?)req["freeFlag"] == 1;
            double count = give ? (double?)req["count"] ?? 0 : item.Count;
            if (give == item.Free)
                return new { code = "2013", msg = item.Name + (give ? " is already given" : " is not given") };
            if (count <= 0 || count > item.Count)
                return new { code = "2005", msg = "cannot give " + count + " of " + item.Dish.No };
            apply.Add(() =>
            {
                var line = item;
                if (count < item.Count)
                {
                    item.Count -= count;
                    bill.Items.Insert(bill.Items.IndexOf(item) + 1, line = item.Copy(bill.NextDetailId(), count));
                }
                line.Free = give;
                line.FreeMemo = give ? (string)req["remark"] : null;
            });
            return null;
        }

        /// <summary>Checks a move of dishes between open tables (dishesOutRequestsClass); adds it to apply, or answers why not.</summary>
        private object Transfer(JObject req, List<Action> apply)
        {
            StubBill source = OpenBill(req, "sourceTableNo"), target = OpenBill(req, "targetTableNo");
            if (source == null || target == null || source == target)
                return new { code = "2001", msg = "dishes move only between two open tables" };
            var moves = new List<KeyValuePair<StubItem, double>>();
            foreach (JObject line in req["transferdishes"] as JArray ?? new JArray())
            {
                var item = source.Items.FirstOrDefault(i => i.DetailId == (string)line["billdetailedid"]);
                double count = (double?)line["count"] ?? 0;
                if (item == null || count <= 0 || count > item.Count)
                    return new { code = "2005", msg = "cannot move " + count + " of bill line " + line["billdetailedid"] };
                moves.Add(new KeyValuePair<StubItem, double>(item, count));
            }
            if (moves.Count == 0)
                return new { code = "2004", msg = "no dishes moved" };
            apply.Add(() =>
            {
                foreach (var m in moves)
                {
                    if (m.Value < m.Key.Count)
                    {
                        m.Key.Count -= m.Value;
                        target.Items.Add(m.Key.Copy(target.NextDetailId(), m.Value));
                    }
                    else
                    {
                        source.Items.Remove(m.Key);
                        target.Items.Add(m.Key);
                    }
                }
            });
            return null;
        }

        /// <summary>Runs the checked changes when every part passed, else answers the first refusal.</summary>
        private static object Done(object refused, List<Action> apply, string msg)
        {
            if (refused != null)
                return refused;
            apply.ForEach(a => a());
            return new { code = "0", msg = msg };
        }

        void RegisterTables()
        {
            Handle("backDishes", biz =>
            {
                var apply = new List<Action>();
                return Done(Back(biz, apply), apply, "退菜成功");
            });

            Handle("freeDishes", biz =>
            {
                var apply = new List<Action>();
                return Done(Give(biz, apply), apply, "操作成功");
            });

            Handle("dish.handle", biz =>
            {
                var apply = new List<Action>();
                object refused = null;
                if (biz["transferDishesReq"] is JObject)
                    refused = Transfer((JObject)biz["transferDishesReq"], apply);
                if (refused == null && biz["backDishesReq"] is JObject)
                    refused = Back((JObject)biz["backDishesReq"], apply);
                foreach (JObject give in biz["freeDishesReqList"] as JArray ?? new JArray())
                    refused = refused ?? Give(give, apply);
                if (refused == null && apply.Count == 0)
                    refused = new { code = "2004", msg = "nothing to handle" };
                return Done(refused, apply, "操作成功");
            });

            Handle("openDishes", biz =>
            {
                StubBill bill = OpenBill(biz, "tableNo");
                if (bill == null)
                    return new { code = "2001", msg = "table " + biz["tableNo"] + " is not open" };
                var items = ChosenLines(bill, (int?)biz["isAll"] == 1 ? 3 : 1, biz["reportCategoryList"] as JArray);
                if (items.Count == 0)
                    return new { code = "2006", msg = "no dishes of these categories on table " + bill.TableNo };
                foreach (var i in items)
                {
                    if (i.Wait != 0) i.Wait = 0;
                    else i.Urged++;
                }
                return new { code = "0", msg = "起菜成功" };
            });

            Handle("discountDishes", biz =>
            {
                var item = BillLine((string)biz["billdetailedId"]);
                double discount = (double?)biz["discount"] ?? -1;
                if (item == null)
                    return new { code = "2007", msg = "no bill line " + biz["billdetailedId"] };
                if (discount < 0 || discount > 100)
                    return new { code = "2014", msg = "discount " + discount + " is not a percentage" };
                item.Discount = discount;
                item.DiscountReason = (string)biz["discountreason"];
                return new { code = "0", msg = "操作成功" };
            });

            Handle("changePrice", biz =>
            {
                var item = BillLine((string)biz["billdetailedid"]);
                double price = (double?)biz["price"] ?? -1;
                if (item == null)
                    return new { code = "2007", msg = "no bill line " + biz["billdetailedid"] };
                if (price < 0)
                    return new { code = "2015", msg = "price must not be below 0" };
                item.Price = price;
                return new { code = "0", msg = "操作成功" };
            });

            Handle("discountScheme", biz => OpenBill(biz, "tableno") == null
                ? new { code = "2001", msg = "table " + biz["tableno"] + " is not open" }
                : TerminalList(Rows("discountScheme")));

            Handle("buffet.tablebill.query", biz =>
            {
                StubBill bill = OpenBill(biz, "tableno");
                if (bill == null)
                    return new { code = "2001", msg = "table " + biz["tableno"] + " is not open" };
                return TerminalList(new[] { BuffetHead(bill) });
            });
        }
    }
}
