// Stand-in for the cloud server's menu (the maker's server): the categories and dishes it holds
// ("getMenuCategory", "getMenuCategory_v2"; each category under one top category, numbered "001" …),
// the menu of a table as the POS's dishes window loads it ("shareTable_v2": the table's bill, the
// dishes with their units, prices and sold-out state, the repurchase rules of ApiServer.FastFood.cs),
// and ordering onto an open table ("orderDishes"), priced from the menu it holds, or at the typed
// price and name of a temporary dish, keeping each line's remark, practices, toppings and waiting
// flag. A sold-out dish is refused; a dish sold to a count left takes the count off
// (ApiServer.SoldOut.cs); a set meal is checked and carries its dishes (ApiServer.SetMeal.cs).
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        private class StubCategory
        {
            public int Rcid, FatherId;
            public string No, Name;
        }

        private class StubDish
        {
            public int Id, Rcid;
            public string No, Name;
            public double Price;
        }

        private readonly List<StubCategory> categories = new List<StubCategory>();
        private readonly List<StubDish> dishes = new List<StubDish>();
        private int orderBatches;

        /// <summary>Adds a dish to the menu, under a category made on first use.</summary>
        public void AddDish(string dishesNo, string name, double price, string categoryName)
        {
            lock (sync)
            {
                if (categories.Count == 0)
                    categories.Add(new StubCategory { Rcid = 1, No = "1", Name = "Menu" });
                var category = categories.FirstOrDefault(c => c.Name == categoryName && c.FatherId > 0);
                if (category == null)
                    categories.Add(category = new StubCategory { Rcid = categories.Count + 1, FatherId = 1, No = categories.Count.ToString("000"), Name = categoryName });
                dishes.Add(new StubDish { Id = dishes.Count + 1, No = dishesNo, Name = name, Price = price, Rcid = category.Rcid });
            }
        }

        private bool Temporary(StubDish dish)
        {
            return temporaryDishes.Contains(dish.No);
        }

        void RegisterDishes()
        {
            System.Func<JObject, object> menuCategories = biz => new
            {
                code = "0",
                msg = "",
                list = categories.Select((c, i) => new
                {
                    rcid = c.Rcid, rcno = c.No, rcname = c.Name, status = 1, order = i, packflag = 0,
                    fatherid = c.FatherId, fatherno = c.FatherId > 0 ? categories[0].No : "", fathername = c.FatherId > 0 ? categories[0].Name : ""
                })
            };
            Handle("getMenuCategory", menuCategories);
            Handle("getMenuCategory_v2", menuCategories);

            // The table's entry (its bill when open) and the one menu of the shop; an empty menu
            // loads nothing.
            Handle("shareTable_v2", biz =>
            {
                StubBill bill;
                string tableNo = (string)biz["tableno"] ?? "";
                bills.TryGetValue(tableNo, out bill);
                return new
                {
                    code = "0",
                    msg = "",
                    list = new[]
                    {
                        new
                        {
                            menuid = 1, tableno = tableNo, tablename = TableName(tableNo),
                            billid = bill?.BillId, billno = bill?.BillNo, member = bill?.Member ?? 0, tablestatus = bill == null ? 0 : 1,
                            consume = bill?.Total ?? 0, totalconsume = bill?.Total ?? 0,
                            orderDishesList = bill == null ? new object[0] : bill.Items.Select(i => PosLine(bill, i)).ToArray(),
                            toppinggroups = new object[0], toppingselloffs = new object[0]
                        }
                    },
                    dishesList = dishes.Select(d => new
                    {
                        dishesid = d.Id, dishesno = d.No, dishesname = d.Name, price = d.Price, rcid = d.Rcid, menuid = 1, packflag = SetMeal(d) ? 1 : 0,
                        changepriceflag = Temporary(d) ? 1 : 0, changenameflag = Temporary(d) ? 1 : 0, guqingflag = SoldOutFlag(d.No),
                        dishesPractices = new object[0],
                        dishesPrices = new[] { new { dishesid = d.Id, menuid = 1, dnid = 1, dnname = "份", price = d.Price, pricea = d.Price, guqingflag = SoldOutFlag(d.No), salenum = soldOut.ContainsKey(d.No) ? soldOut[d.No] : 0 } }
                    }),
                    buyagainList = BuyAgainList(),
                    benefitList = new object[0]
                };
            });

            Handle("orderDishes", biz =>
            {
                StubBill bill;
                string tableNo = (string)biz["tableNo"];
                if (!bills.TryGetValue(tableNo ?? "", out bill))
                    return new { code = "2001", msg = "table " + tableNo + " is not open" };
                var items = new List<StubItem>();
                foreach (JObject line in (JArray)biz["dishesList"] ?? new JArray())
                {
                    var dish = dishes.FirstOrDefault(d => d.No == (string)line["dishesNo"]);
                    double count = (double?)line["count"] ?? 0;
                    if (dish == null)
                        return new { code = "2002", msg = "dish " + line["dishesNo"] + " is not on the menu" };
                    if (count <= 0)
                        return new { code = "2003", msg = "count of " + dish.No + " must be above 0" };
                    if (SoldOutLeft(dish.No) < items.Where(i => i.Dish == dish).Sum(i => i.Count) + count)
                        return new { code = "2009", msg = dish.Name + " is sold out" };
                    items.Add(OrderedLine(bill, dish, line, count));
                }
                if (items.Count == 0)
                    return new { code = "2004", msg = "no dishes ordered" };
                object refused = SetMealLines((JArray)biz["dishesList"], items);
                if (refused != null)
                    return refused;
                TakeSoldOut(items);
                bill.Items.AddRange(items);
                AddOrderPrintTasks(bill, items);
                return new { code = "0", msg = "", tableno = tableNo, orderBatch = (++orderBatches).ToString() };
            });
        }

        /// <summary>
        /// A line as ordered: a temporary dish keeps the price and name typed for it (the line's
        /// price and changDishesName, from the POS and the terminal alike).
        /// </summary>
        private StubItem OrderedLine(StubBill bill, StubDish dish, JObject line, double count)
        {
            return new StubItem
            {
                Dish = dish, Count = count, DetailId = bill.NextDetailId(), Remark = (string)line["remark"],
                Practices = line["orderPracticeReqs"] as JArray, Toppings = line["toppingorders"] as JArray,
                Wait = (int?)line["detailStatus"] ?? 0, MealMark = (int?)line["ismealmark"] == 1,
                Price = Temporary(dish) ? (double?)line["price"] ?? dish.Price : dish.Price,
                Name = Temporary(dish) && !string.IsNullOrEmpty((string)line["changDishesName"]) ? (string)line["changDishesName"] : dish.Name
            };
        }
    }
}
