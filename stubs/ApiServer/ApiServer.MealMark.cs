// Stand-in for the cloud server's buffet (meal-mark) tables (the maker's server), on the bills of
// ApiServer.Table.cs: the buffet standards the back office sets (AddBuffetStandard: a dish of the
// menu, and its crowds with their prices, AddBuffetCrowd), listed for a table ("getBuffetstandard");
// a bill's buffet guests are its meal-mark lines, one a crowd, at the crowd's price, read as the
// bill's buffet head ("buffet.tablebill.query", ApiServer.Tables.cs). A buffet table opens with them
// ("openTable", ApiServer.Table.cs); an à-la-carte bill turns buffet ("mealmark.modechange2mealmark") and back, its
// meal-mark lines dropped for a number of guests ("mealmark.modechange"); the guests are edited
// ("buffet.tablebill.edit": status 2 by crowd, a change of standard replacing them; status 1 the
// à-la-carte guests), and a crowd's guests given free, the gift taken back or discounted
// ("buffet.mealmarkdishes.edit": operationstatus 1, 0, 2). An uncleared or free table's state as
// the floor's ordering panel asks it ("mealmark.tablestatus") and ordering onto it, which opens a
// bill there ("mealmark.orderdishes").
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        private class StubCrowd
        {
            public int Id;
            public string Name;
            public double Price, MemberPrice;
        }

        /// <summary>Buffet standard (a dish of the menu) → its info and crowds.</summary>
        private readonly Dictionary<StubDish, KeyValuePair<string, List<StubCrowd>>> buffetStandards = new Dictionary<StubDish, KeyValuePair<string, List<StubCrowd>>>();
        private int crowdCount;

        /// <summary>Makes the dish dishesNo of the menu a buffet standard, described by info.</summary>
        public void AddBuffetStandard(string dishesNo, string info)
        {
            lock (sync)
            {
                var dish = dishes.FirstOrDefault(d => d.No == dishesNo);
                if (dish == null)
                    throw new ArgumentException("no dish " + dishesNo);
                buffetStandards[dish] = new KeyValuePair<string, List<StubCrowd>>(info, new List<StubCrowd>());
            }
        }

        /// <summary>Adds a crowd (say adults, children) to a buffet standard; answers its crowd id.</summary>
        public int AddBuffetCrowd(string dishesNo, string name, double price, double memberPrice)
        {
            lock (sync)
            {
                var crowd = new StubCrowd { Id = ++crowdCount, Name = name, Price = price, MemberPrice = memberPrice };
                buffetStandards.First(s => s.Key.No == dishesNo).Value.Value.Add(crowd);
                return crowd.Id;
            }
        }

        private static List<StubItem> MealMarks(StubBill bill)
        {
            return bill.Items.Where(i => i.MealMark).ToList();
        }

        private KeyValuePair<StubDish, List<StubCrowd>> Standard(int dishesId)
        {
            var s = buffetStandards.FirstOrDefault(b => b.Key.Id == dishesId);
            return new KeyValuePair<StubDish, List<StubCrowd>>(s.Key, s.Value.Value);
        }

        /// <summary>Sets the guests of a crowd on a bill (its meal-mark line made, changed or dropped).</summary>
        private void SetCrowd(StubBill bill, StubDish standard, StubCrowd crowd, int count)
        {
            var line = bill.Items.FirstOrDefault(i => i.MealMark && i.Crowd == crowd.Id && !i.Free);
            if (line == null && count > 0)
                bill.Items.Add(line = new StubItem { Dish = standard, Name = standard.Name + " " + crowd.Name, DetailId = bill.NextDetailId(), MealMark = true, Crowd = crowd.Id, Price = crowd.Price });
            if (line != null)
                line.Count = count;
            bill.Items.RemoveAll(i => i.MealMark && i.Count <= 0);
        }

        /// <summary>Checks a list of crowds ({crowdid or membertype, count or membernum}) of a standard; answers why not, or null.</summary>
        private static object CheckCrowds(KeyValuePair<StubDish, List<StubCrowd>> standard, IEnumerable<KeyValuePair<int, int>> counts)
        {
            if (standard.Key == null)
                return new { code = "5001", msg = "no such buffet standard" };
            var wrong = counts.FirstOrDefault(c => !standard.Value.Any(k => k.Id == c.Key));
            if (wrong.Key != 0)
                return new { code = "5003", msg = "crowd " + wrong.Key + " is not of " + standard.Key.Name };
            return null;
        }

        /// <summary>
        /// Reads a standard and its crowds' guests as the open-table and buffet-switch windows send
        /// them (mealmarkdishes: dishesid, crowdlist of crowdid and count); answers why not, or null
        /// and how they go onto a bill: a meal-mark line a crowd, the guests the bill's.
        /// </summary>
        private object MealMarkDishes(JToken mealMarkDishes, out Action<StubBill> buffet)
        {
            buffet = null;
            var standard = Standard((int?)mealMarkDishes?["dishesid"] ?? 0);
            var counts = (mealMarkDishes?["crowdlist"] as JArray ?? new JArray()).Select(c => new KeyValuePair<int, int>((int?)c["crowdid"] ?? 0, (int?)c["count"] ?? 0)).ToList();
            object refused = CheckCrowds(standard, counts);
            if (refused != null)
                return refused;
            if (counts.Any(c => c.Value < 0) || counts.Sum(c => c.Value) <= 0)
                return new { code = "5004", msg = "a buffet needs guests" };
            buffet = bill =>
            {
                foreach (var c in counts)
                    SetCrowd(bill, standard.Key, standard.Value.First(k => k.Id == c.Key), c.Value);
                bill.Member = counts.Sum(c => c.Value);
            };
            return null;
        }

        private object Crowd(StubDish standard, StubCrowd c, int order)
        {
            return new { crowdid = c.Id, dishesid = standard.Id, menuid = 1, price = c.Price, memberprice = c.MemberPrice, order = order, peoplename = c.Name, specialprice = 0, specialoffer = 0 };
        }

        /// <summary>
        /// The buffet head of a bill as the table and settle windows read it: status 2 a buffet (its
        /// guests by crowd, all unpaid), 1 à la carte.
        /// </summary>
        private object BuffetHead(StubBill bill)
        {
            var marks = MealMarks(bill);
            StubDish standard = marks.Select(i => i.Dish).FirstOrDefault();
            var crowds = standard != null && buffetStandards.ContainsKey(standard) ? buffetStandards[standard].Value : new List<StubCrowd>();
            int people = marks.Count > 0 ? (int)marks.Sum(i => i.Count) : bill.Member;
            return new
            {
                status = marks.Count > 0 ? 2 : 1, datetime = bill.OpenedAt.ToString("yyyy-MM-dd HH:mm:ss"), membernum = people, paynum = 0, nopaynum = people,
                meakmarknum = people, mealmarkid = standard?.Id ?? 0, mealmarkname = standard?.Name, price = standard?.Price ?? 0, tableNum = bill.Tables,
                buffetpeoples = crowds.Select((c, k) => new
                {
                    peopleid = c.Id, peoplename = c.Name, peoplenum = (int)marks.Where(i => i.Crowd == c.Id).Sum(i => i.Count), price = c.Price, pricea = c.Price,
                    memberprice = c.MemberPrice, order = k, specialprice = 0, specialoffer = 0
                }).Where(p => p.peoplenum > 0).ToList(),
                crowdlist = crowds.Select((c, k) => Crowd(standard, c, k)).ToList()
            };
        }

        void RegisterMealMark()
        {
            Handle("getBuffetstandard", biz =>
            {
                string tableNo = (string)biz["tableno"] ?? "";
                if (!tables.ContainsKey(tableNo))
                    return new { code = "3001", msg = "no table " + tableNo };
                return TerminalList(buffetStandards.Select((s, i) => new
                {
                    dishesid = s.Key.Id, dishesname = s.Key.Name, price = s.Key.Price, order = i, dishesinfo = s.Value.Key,
                    crowdlist = s.Value.Value.Select((c, k) => Crowd(s.Key, c, k)).ToList()
                }).ToList());
            });

            Handle("mealmark.modechange2mealmark", biz =>
            {
                StubBill bill = OpenBill(biz, "tableno");
                if (bill == null)
                    return new { code = "2001", msg = "table " + biz["tableno"] + " is not open" };
                if (MealMarks(bill).Count > 0)
                    return new { code = "5002", msg = "table " + bill.TableNo + " is a buffet already" };
                Action<StubBill> buffet;
                object refused = MealMarkDishes(biz["mealmarkdishes"], out buffet);
                if (refused != null)
                    return refused;
                buffet(bill);
                return new { code = "0", msg = "操作成功" };
            });

            Handle("mealmark.modechange", biz =>
            {
                StubBill bill = OpenBill(biz, "tablenum");
                int member = (int?)biz["membernum"] ?? 0;
                if (bill == null)
                    return new { code = "2001", msg = "table " + biz["tablenum"] + " is not open" };
                if (MealMarks(bill).Count == 0)
                    return new { code = "5005", msg = "table " + bill.TableNo + " is not a buffet" };
                if (member <= 0)
                    return new { code = "3003", msg = "number of guests must be above 0" };
                bill.Items.RemoveAll(i => i.MealMark);
                bill.Member = member;
                return new { code = "0", msg = "操作成功" };
            });

            Handle("buffet.tablebill.edit", biz =>
            {
                StubBill bill = OpenBill(biz, "tableno");
                if (bill == null)
                    return new { code = "2001", msg = "table " + biz["tableno"] + " is not open" };
                int member = (int?)biz["member"] ?? 0;
                if ((int?)biz["status"] != 2)
                {
                    if (MealMarks(bill).Count > 0 || member <= 0)
                        return new { code = "5005", msg = "table " + bill.TableNo + " is a buffet, or no guests given" };
                    bill.Member = member;
                    return new { code = "0", msg = "修改成功" };
                }
                var people = biz["buffetpeoples"] as JArray ?? new JArray();
                var current = MealMarks(bill);
                if (current.Count == 0 || people.Count == 0)
                    return new { code = "5005", msg = "table " + bill.TableNo + " is not a buffet, or no guests given" };
                var standard = Standard((int?)people[0]["mealmarkid"] ?? 0);
                var counts = people.Select(p => new KeyValuePair<int, int>((int?)p["membertype"] ?? 0, (int?)p["membernum"] ?? 0)).ToList();
                object refused = CheckCrowds(standard, counts);
                if (refused != null)
                    return refused;
                // The same standard: each crowd's change; another: the crowds anew.
                bool same = current.All(i => i.Dish == standard.Key);
                Func<int, int> now = crowd => (int)bill.Items.Where(i => i.MealMark && i.Crowd == crowd && !i.Free).Sum(i => i.Count);
                var after = counts.Select(c => new KeyValuePair<int, int>(c.Key, same ? now(c.Key) + c.Value : c.Value)).ToList();
                if (after.Any(c => c.Value < 0) || after.Sum(c => c.Value) + (same ? current.Where(i => !counts.Any(c => c.Key == i.Crowd)).Sum(i => (int)i.Count) : 0) <= 0)
                    return new { code = "5004", msg = "a buffet needs guests" };
                if (!same)
                    bill.Items.RemoveAll(i => i.MealMark);
                foreach (var c in after)
                    SetCrowd(bill, standard.Key, standard.Value.First(k => k.Id == c.Key), c.Value);
                bill.Member = member > 0 ? member : (int)MealMarks(bill).Sum(i => i.Count);
                return new { code = "0", msg = "修改成功" };
            });

            Handle("buffet.mealmarkdishes.edit", biz =>
            {
                StubBill bill = OpenBill(biz, "tableno");
                if (bill == null)
                    return new { code = "2001", msg = "table " + biz["tableno"] + " is not open" };
                int crowd = (int?)biz["crowid"] ?? 0, num = (int?)biz["num"] ?? 0, status = (int?)biz["operationstatus"] ?? -1;
                double discount = (double?)biz["discount"] ?? 100;
                // A gift taken back (0) is of the crowd's free line; a gift (1) or a discount (2) of its paid one.
                var line = bill.Items.FirstOrDefault(i => i.MealMark && (i.Crowd == crowd || i.Dish.Id == crowd) && i.Free == (status == 0));
                if (line == null)
                    return new { code = "2007", msg = "no buffet guests of crowd " + crowd + " to change on table " + bill.TableNo };
                if (status < 0 || status > 2 || num <= 0 || num > line.Count || discount < 0 || discount > 100)
                    return new { code = "2005", msg = "cannot change " + num + " of " + line.Count + " guests" };
                var part = line;
                if (num < line.Count)
                {
                    line.Count -= num;
                    bill.Items.Insert(bill.Items.IndexOf(line) + 1, part = line.Copy(bill.NextDetailId(), num));
                }
                part.Free = status == 1;
                part.FreeMemo = status == 1 ? (string)biz["reason"] : null;
                if (status == 2)
                {
                    part.Discount = discount;
                    part.DiscountReason = (string)biz["reason"];
                }
                return new { code = "0", msg = "操作成功" };
            });

            Handle("mealmark.tablestatus", biz =>
            {
                string tableNo = (string)biz["tableno"] ?? "";
                if (!tables.ContainsKey(tableNo))
                    return new { code = "3001", msg = "no table " + tableNo };
                StubBill bill;
                bills.TryGetValue(tableNo, out bill);
                return TerminalList(new[]
                {
                    new
                    {
                        possn = "", tableno = tableNo, mealmarkflag = buffetStandards.Count > 0 ? 1 : 0,
                        tablestatus = bill != null ? 1 : uncleared.Contains(tableNo) ? 4 : 0, opentime = bill?.OpenedAt.ToString("yyyy-MM-dd HH:mm:ss") ?? ""
                    }
                });
            });

            Handle("mealmark.orderdishes", biz =>
            {
                string tableNo = (string)biz["tableno"] ?? "";
                if (!tables.ContainsKey(tableNo))
                    return new { code = "3001", msg = "no table " + tableNo };
                if (bills.ContainsKey(tableNo) || JoinedBill(tableNo) != null)
                    return new { code = "3002", msg = "table " + tableNo + " is already open" };
                uncleared.Remove(tableNo);
                NewBill(tableNo, 1, (string)biz["epno"]);
                return new { code = "0", msg = "" };
            });
        }
    }
}
