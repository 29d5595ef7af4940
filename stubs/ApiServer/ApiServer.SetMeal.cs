// Stand-in for the cloud server's set meals (the maker's server), on the menu of ApiServer.Dishes.cs:
// a set meal is a dish of the menu with groups of dishes the back office sets (AddSetMealGroup): a
// fixed group comes whole with the meal (pdtype 1), a choosable one has the guest pick its number of
// dishes (pdtype 2, rpdid the group). "getPackageDetail_v2" lists them, for the POS and the terminal
// alike, each with its count a set (a fixed dish's; 0 for a choosable one, which the set-meal window
// sends only when chosen). An order ("orderDishes") carries a set meal as its head line (packageFlag 1) followed by the
// dishes taken with it (packageZfFlag 1), checked against the groups; they go onto the bill under the
// head (packageitemid), at no price of their own.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        private class StubSetGroup
        {
            public int Id;
            /// <summary>0: every dish comes with the meal; above 0: this many are chosen for each meal.</summary>
            public double Choose;
            public List<StubDish> Dishes;
        }

        /// <summary>Set meal dish number → its groups.</summary>
        private readonly Dictionary<string, List<StubSetGroup>> setMeals = new Dictionary<string, List<StubSetGroup>>();

        /// <summary>
        /// Adds a group of dishes (of the menu) to the set meal setMealNo (a dish of the menu): choose 0
        /// a fixed group, one of each; otherwise the guest chooses that many of them.
        /// </summary>
        public void AddSetMealGroup(string setMealNo, int choose, params string[] dishNos)
        {
            lock (sync)
            {
                if (!dishes.Any(d => d.No == setMealNo) || dishNos.Any(n => !dishes.Any(d => d.No == n)))
                    throw new ArgumentException("set meal and its dishes must be on the menu");
                List<StubSetGroup> groups;
                if (!setMeals.TryGetValue(setMealNo, out groups))
                    setMeals[setMealNo] = groups = new List<StubSetGroup>();
                groups.Add(new StubSetGroup { Id = groups.Count + 1, Choose = choose, Dishes = dishNos.Select(n => dishes.First(d => d.No == n)).ToList() });
            }
        }

        private bool SetMeal(StubDish dish)
        {
            return setMeals.ContainsKey(dish.No);
        }

        /// <summary>
        /// Checks the set meals of an order (its lines and the items made of them, one for one): a
        /// head line (packageFlag 1) is followed by the dishes taken with it (packageZfFlag not 0), as
        /// the dishes window sends them; ties them to their head, or answers why not (null: done).
        /// </summary>
        private object SetMealLines(JArray lines, List<StubItem> items)
        {
            Func<int, bool> part = i => i < items.Count && (int?)lines[i]["packageFlag"] != 1 && ((int?)lines[i]["packageZfFlag"] ?? 0) != 0;
            for (int h = 0; h < items.Count; h++)
            {
                // A part with a packageitemid belongs to a line already on the bill (a meal mark's).
                if (part(h) && string.IsNullOrEmpty((string)lines[h]["packageitemid"]))
                    return new { code = "2011", msg = items[h].Dish.No + " is ordered as part of no set meal" };
                if ((int?)lines[h]["packageFlag"] != 1)
                    continue;
                StubItem head = items[h];
                if (!SetMeal(head.Dish))
                    return new { code = "2010", msg = head.Dish.No + " is not a set meal" };
                var groups = setMeals[head.Dish.No];
                var chosen = groups.ToDictionary(g => g, g => 0.0);
                for (; part(h + 1); h++)
                {
                    StubItem item = items[h + 1];
                    int rpdid = (int?)lines[h + 1]["rpdid"] ?? 0;
                    var group = groups.FirstOrDefault(g => g.Dishes.Contains(item.Dish) && (rpdid == 0 || g.Id == rpdid));
                    if (group == null)
                        return new { code = "2011", msg = item.Dish.No + " is not in set meal " + head.Dish.No };
                    if (group.Choose == 0 && item.Count != head.Count)
                        return new { code = "2011", msg = head.Count + " of " + item.Dish.No + " come with " + head.Count + " " + head.Dish.No };
                    chosen[group] += item.Count;
                    item.PackageOf = head;
                    item.Price = 0;
                }
                var wrong = groups.FirstOrDefault(g => Math.Abs(chosen[g] - Wanted(g) * head.Count) > 0.0001);
                if (wrong != null)
                    return new { code = "2011", msg = "group " + wrong.Id + " of " + head.Dish.No + " takes " + Wanted(wrong) * head.Count + " dishes, not " + chosen[wrong] };
                head.Package = true;
            }
            return null;
        }

        /// <summary>The number of dishes a group gives each set meal.</summary>
        private static double Wanted(StubSetGroup g)
        {
            return g.Choose == 0 ? g.Dishes.Count : g.Choose;
        }

        void RegisterSetMeal()
        {
            Handle("getPackageDetail_v2", biz =>
            {
                var meal = dishes.FirstOrDefault(d => d.Id == ((int?)biz["pdid"] ?? 0));
                if (meal == null || !SetMeal(meal))
                    return new { code = "2010", msg = "dish " + biz["pdid"] + " is not a set meal" };
                return TerminalList(setMeals[meal.No].SelectMany(g => g.Dishes.Select(d => new
                {
                    packaged = 0, pdid = meal.Id, dishesid = d.Id, dishesno = d.No, mealorderno = d.No, dishesname = d.Name, dnid = 1, dnname = "份",
                    count = g.Choose == 0 ? 1 : 0, czcount = 1, rpjiajiaamount = 0, pdtype = g.Choose == 0 ? 1 : 2, rpdid = g.Id, rpdtype = g.Choose == 0 ? 0 : 2,
                    maxcount = g.Choose == 0 ? 1 : g.Choose, mandatoryNum = g.Choose == 0 ? 1 : g.Choose, rpdname = "group " + g.Id,
                    price = d.Price, pricea = d.Price, rcId = d.Rcid, startnum = 1, sumnum = 1, guqingflag = SoldOutFlag(d.No),
                    packageitemid = "", packagedetailedid = "", dishesPractices = new object[0], tpids = new object[0]
                })).ToList());
            });
        }
    }
}
