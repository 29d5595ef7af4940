// Stand-in for the cloud server's menu (the maker's server): the categories and dishes it holds
// ("getMenuCategory", "getMenuCategory_v2", "shareTable_v2"), and ordering onto an open table
// ("orderDishes"), priced from the menu it holds, keeping each line's remark and practices.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        private class StubCategory
        {
            public int Rcid;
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
                var category = categories.FirstOrDefault(c => c.Name == categoryName);
                if (category == null)
                    categories.Add(category = new StubCategory { Rcid = categories.Count + 1, No = "C" + (categories.Count + 1), Name = categoryName });
                dishes.Add(new StubDish { Id = dishes.Count + 1, No = dishesNo, Name = name, Price = price, Rcid = category.Rcid });
            }
        }

        void RegisterDishes()
        {
            System.Func<JObject, object> menuCategories = biz => new
            {
                code = "0",
                msg = "",
                list = categories.Select(c => new { rcid = c.Rcid, rcno = c.No, rcname = c.Name, status = 1 })
            };
            Handle("getMenuCategory", menuCategories);
            Handle("getMenuCategory_v2", menuCategories);

            Handle("shareTable_v2", biz => new
            {
                code = "0",
                msg = "",
                dishesList = dishes.Select(d => new { dishesid = d.Id, dishesno = d.No, dishesname = d.Name, price = d.Price, rcid = d.Rcid })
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
                    items.Add(new StubItem { Dish = dish, Count = count, DetailId = bill.BillId + "-" + (bill.Items.Count + items.Count + 1), Remark = (string)line["remark"], Practices = line["orderPracticeReqs"] as JArray });
                }
                if (items.Count == 0)
                    return new { code = "2004", msg = "no dishes ordered" };
                bill.Items.AddRange(items);
                AddOrderPrintTasks(bill, items);
                return new { code = "0", msg = "", tableno = tableNo, orderBatch = (++orderBatches).ToString() };
            });
        }
    }
}
