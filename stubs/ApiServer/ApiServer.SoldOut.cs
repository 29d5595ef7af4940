// Stand-in for the cloud server's sold-out dishes (the maker's server), set by the POS's sold-out
// window and the terminal (CFGQ) with "setSellOf": guqingflag 1 (this meal), 2 (this period) and 3
// (long term) sell a dish out, 4 sells it to the count in value, 0 lifts it; the POS names the dish
// by dishesid, the terminal by dishesno. "getSellOffDishes" answers the menu with each dish's state
// (newlist, the POS) and the sold-out dishes (list2, the terminal); "getSellOffDishesOrpractice" the
// dishes of one kind of sold-out; "sellOffPrint" prints the sold-out list (kept in Printouts).
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        /// <summary>Dish number → sold-out limit ("setSellOf"): 0 sold out, above 0 the count left.</summary>
        private readonly Dictionary<string, int> soldOut = new Dictionary<string, int>();
        /// <summary>Dish number → the guqingflag it was sold out with (1 to 4).</summary>
        private readonly Dictionary<string, int> soldOutKinds = new Dictionary<string, int>();

        /// <summary>The count of a dish that may still be ordered.</summary>
        private double SoldOutLeft(string dishesNo)
        {
            int left;
            return soldOut.TryGetValue(dishesNo, out left) ? left : double.MaxValue;
        }

        /// <summary>A dish's guqingflag as the POS's menu reads it: -2 sold out, -3 sold to a count, 0 on sale.</summary>
        private int SoldOutFlag(string dishesNo)
        {
            int left;
            return !soldOut.TryGetValue(dishesNo, out left) ? 0 : left == 0 ? -2 : -3;
        }

        /// <summary>Takes ordered lines off the counts left; a count used up is sold out.</summary>
        private void TakeSoldOut(IEnumerable<StubItem> items)
        {
            foreach (var item in items.Where(i => soldOut.ContainsKey(i.Dish.No)))
                soldOut[item.Dish.No] = (int)System.Math.Max(0, soldOut[item.Dish.No] - item.Count);
        }

        private object SoldOutRow(StubDish d, int kind)
        {
            int left;
            bool held = soldOut.TryGetValue(d.No, out left);
            return new
            {
                dishesid = d.Id, dishesno = d.No, dishesname = d.Name, mnemonic = "", rcid = d.Rcid, dnid = 1, dnname = "份",
                guqingstaus = SoldOutFlag(d.No), salenum = left, limitsalenum = left, numsaleoff = left, type = kind, guqingtype = 1,
                menudishescosts = new[] { new { dishesid = d.Id, dnid = 1, dnname = "份", dishesidprice = d.Price, guqingstaus = SoldOutFlag(d.No), type = kind, salenum = left } },
                periodsaleoff = held && kind == 2 ? 1 : 0, daysaleoff = held && (kind == 1 || kind == 4) ? 1 : 0, longsaleoff = held && kind == 3 ? 1 : 0
            };
        }

        private List<object> SoldOutRows(int kind = 0)
        {
            return dishes.Where(d => soldOutKinds.ContainsKey(d.No) && (kind == 0 || soldOutKinds[d.No] == kind))
                .Select(d => SoldOutRow(d, soldOutKinds[d.No])).ToList();
        }

        void RegisterSoldOut()
        {
            Handle("setSellOf", biz =>
            {
                int id = (int?)biz["dishesid"] ?? 0, flag = (int?)biz["guqingflag"] ?? 0, left = 0;
                var dish = dishes.FirstOrDefault(d => id > 0 ? d.Id == id : d.No == (string)biz["dishesno"]);
                if (dish == null)
                    return new { code = "2002", msg = "dish " + (id > 0 ? id.ToString() : (string)biz["dishesno"]) + " is not on the menu" };
                if (flag < 0 || flag > 4 || flag == 4 && (!int.TryParse((string)biz["value"], out left) || left <= 0))
                    return new { code = "2010", msg = "no sold-out of kind " + flag + " with count " + biz["value"] };
                if (flag == 0)
                {
                    if (!soldOut.Remove(dish.No))
                        return new { code = "2011", msg = dish.Name + " is not sold out" };
                    soldOutKinds.Remove(dish.No);
                }
                else
                {
                    soldOut[dish.No] = left;
                    soldOutKinds[dish.No] = flag;
                }
                return new { code = "0", msg = "" };
            });

            // The POS reads list[0].newlist (every dish of the menu with its state), the terminal
            // list[0].list2 (the dishes sold out); practices (guqingtype 2) and toppings (3) are not held.
            Handle("getSellOffDishes", biz => (int?)biz["guqingtype"] == 2 || (int?)biz["guqingtype"] == 3 ? TerminalList(new object[0]) : TerminalList(new[]
            {
                new
                {
                    newlist = dishes.Select(d => SoldOutRow(d, soldOutKinds.ContainsKey(d.No) ? soldOutKinds[d.No] : 0)).ToList(),
                    list1 = SoldOutRows(), list2 = SoldOutRows(), list3 = SoldOutRows(1)
                }
            }));

            Handle("getSellOffDishesOrpractice", biz => TerminalList(SoldOutRows((int?)biz["type"] ?? 0)));

            Handle("sellOffPrint", biz =>
            {
                var names = dishes.Where(d => soldOut.ContainsKey(d.No)).Select(d => d.Name).ToList();
                if (names.Count == 0)
                    return new { code = "2012", msg = "no dish is sold out" };
                Printouts.Add(new JObject { ["kind"] = "sellOffPrint", ["station"] = biz["computerip"], ["epno"] = biz["epno"], ["dishes"] = new JArray(names) });
                return new { code = "0", msg = "" };
            });
        }
    }
}
