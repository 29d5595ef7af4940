// Stand-in for the cloud server's methods that the terminal service (031, the handheld ordering
// devices) calls through its Api/BaseApi, on the same shop the POS's calls use: the operators of
// ApiServer.User.cs, the tables and bills of ApiServer.Table.cs, the menu of ApiServer.Dishes.cs
// ("login", "openTable", "orderDishes", "checkOut" are answered there). Here: the operators' rights,
// the device sessions, the menu and tables as the terminal reads them, and the bill operations of the
// handsets and the POS: change table, merge tables (also into a free table), return dishes, change
// guests and waiter, query the bill, lock a table's bill, hurry dishes, the kitchen states and
// weight of a bill line. List calls answer { code, msg, list }.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        /// <summary>Operator number → the right codes (pvno) of his role.</summary>
        private readonly Dictionary<string, List<string>> rights = new Dictionary<string, List<string>>();

        /// <summary>Device number → operator number, bound by a pad login ("login" useType 2) that names the device (cardNo).</summary>
        public Dictionary<string, string> DeviceSessions { get; } = new Dictionary<string, string>();

        /// <summary>Dishes whose name and price the waiter types in (temporary dishes).</summary>
        private readonly HashSet<string> temporaryDishes = new HashSet<string>();

        /// <summary>
        /// Tables locked ("useTable" useflag above 0) → the operator holding it and the bill locked. A
        /// lock holds only while its bill is open on the table, so a change of table and a checkout free it.
        /// </summary>
        private readonly Dictionary<string, KeyValuePair<string, StubBill>> tableLocks = new Dictionary<string, KeyValuePair<string, StubBill>>();

        /// <summary>Bill line (billdetailedid) → kitchen state: "hurried", "cooking", "cooked", or absent.</summary>
        public Dictionary<string, string> CookStates { get; } = new Dictionary<string, string>();

        /// <summary>infokey → the reply and request a handset's order stored ("setInfoKey").</summary>
        public Dictionary<string, string> InfoKeys { get; } = new Dictionary<string, string>();

        /// <summary>
        /// Reasons and requests ("getByDntype") the shop holds beside the return reason 01: dntype (7
        /// returning a dish, 6 giving one, 3 customers' requests), dnno, dnname.
        /// </summary>
        public List<Tuple<int, string, string>> Reasons { get; } = new List<Tuple<int, string, string>>();

        /// <summary>Gives an operator the rights (pvno codes) "login" and "getRoles" answer.</summary>
        public void SetRights(string loginNo, params string[] pvno)
        {
            lock (sync)
                rights[loginNo] = pvno.ToList();
        }

        /// <summary>Adds a temporary dish (name and price typed on the device) to the menu.</summary>
        public void AddTemporaryDish(string dishesNo, string name, string categoryName)
        {
            AddDish(dishesNo, name, 0, categoryName);
            lock (sync)
                temporaryDishes.Add(dishesNo);
        }

        /// <summary>The privilegeList of an operator, as "login" and "getRoles" answer it.</summary>
        internal List<object> Privileges(string loginNo)
        {
            List<string> codes;
            if (!rights.TryGetValue(loginNo ?? "", out codes))
                codes = new List<string>();
            return codes.Select((c, i) => (object)new { pvid = i + 1, pvno = c, pvname = c, pvstate = 0 }).ToList();
        }

        private static object TerminalList(object list)
        {
            return new { code = "0", msg = "操作成功", list = list };
        }

        private StubBill OpenBill(JObject biz, string field)
        {
            StubBill bill;
            bills.TryGetValue((string)biz[field] ?? "", out bill);
            return bill;
        }

        private StubItem BillLine(string detailId)
        {
            return bills.Values.SelectMany(b => b.Items).FirstOrDefault(i => i.DetailId == (detailId ?? ""));
        }

        /// <summary>The operator holding an open table's lock, or null.</summary>
        private string LockHolder(string tableNo)
        {
            KeyValuePair<string, StubBill> held;
            StubBill bill;
            return tableLocks.TryGetValue(tableNo, out held) && bills.TryGetValue(tableNo, out bill) && held.Value == bill ? held.Key : null;
        }

        /// <summary>
        /// The lines of a bill chosen by type: 1 category ids (rcid), 2 dish ids, 3 the whole bill,
        /// 4 bill line ids.
        /// </summary>
        private static List<StubItem> ChosenLines(StubBill bill, int type, JArray ids)
        {
            var list = (ids ?? new JArray()).Select(t => (string)t).ToList();
            return bill.Items.Where(i => type == 3 || list.Contains(type == 1 ? i.Dish.Rcid.ToString() : type == 2 ? i.Dish.Id.ToString() : i.DetailId)).ToList();
        }

        void RegisterTerminal()
        {
            Handle("getUserlist", biz => TerminalList(users.Values.Select(u => new { epid = u.Epid, epno = u.No, epname = u.Name, epcardno = u.CardNo, status = 0 }).ToList()));

            Handle("getSessionbl", biz =>
            {
                string device = (string)biz["deviceno"] ?? "", epno;
                if (!DeviceSessions.TryGetValue(device, out epno))
                    return new { code = "0", msg = "未登录", list = new object[0] };
                return TerminalList(new[] { new { deviceno = device, userno = epno, dltime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") } });
            });

            Handle("getRoles", biz =>
            {
                if (!users.ContainsKey((string)biz["epno"] ?? ""))
                    return new { code = "1", msg = "no operator " + biz["epno"], list = new object[0] };
                return TerminalList(Privileges((string)biz["epno"]));
            });

            Handle("changePwd", biz =>
            {
                StubUser user;
                if (!users.TryGetValue((string)biz["epno"] ?? "", out user) || user.Password != (string)biz["oldPwd"])
                    return new { code = "1", msg = "wrong old password" };
                if (string.IsNullOrEmpty((string)biz["pwd"]))
                    return new { code = "1", msg = "empty password" };
                user.Password = (string)biz["pwd"];
                return new { code = "0", msg = "" };
            });

            // One period the whole day.
            Handle("getPeriodTime", biz => TerminalList(new[] { new { pstid = 1, pstno = "01", pstname = "all day", dayvalue = "00:00", ptid = 1, ptname = "all day", isnoenable = 1, ptstarttime = "00:00" } }));

            // The tables of area blid (0: all).
            Handle("getTableByBlid", biz =>
            {
                int blid = (int?)biz["blid"] ?? 0;
                var area = tables.Keys.Where(t => blid == 0 || AreaId(t) == blid).ToList();
                return TerminalList(new[]
                {
                    new
                    {
                        emptytables = area.Count(t => !bills.ContainsKey(t)),
                        usetables = area.Count(t => bills.ContainsKey(t)),
                        list = area.Select(t => new { tableid = TableId(t), blid = AreaId(t), tableno = t, tablename = tables[t], status = 0, tablestatus = bills.ContainsKey(t) ? 1 : 0, isnoopentable = 1, order = TableId(t) }).ToList()
                    }
                });
            });

            // The menu as the terminal reads it: the device's dish number (mealorderno) is the dish number.
            Handle("getMenu", biz => TerminalList(new[]
            {
                new
                {
                    blid = 1, menuid = 1, menuname = "menu",
                    dishesList = dishes.Select(d => new
                    {
                        dishesid = d.Id, dishesno = d.No, mealorderno = d.No, dishesname = d.Name, rcid = d.Rcid, price = d.Price,
                        changnameflag = temporaryDishes.Contains(d.No) ? 1 : 0, changpriceflag = temporaryDishes.Contains(d.No) ? 1 : 0, packflag = SetMeal(d) ? 1 : 0,
                        menudishes = new object[0],
                        prices = new[] { new { menuid = 1, dishesid = d.Id, dnid = 1, dnname = "份", price = d.Price } },
                        practices = new object[0]
                    }).ToList()
                }
            }));

            // dntype 7: reasons for returning a dish; 6: for giving one; 3: customers' requests.
            Handle("getByDntype", biz => TerminalList(((int?)biz["dntype"] == 7
                ? new object[] { new { dnid = 1, dnno = "01", dnname = "wrong dish", dntype = 7 } }
                : new object[0]).Concat(Reasons.Where(r => r.Item1 == (int?)biz["dntype"])
                    .Select((r, i) => (object)new { dnid = 100 + i, dnno = r.Item2, dnname = r.Item3, order = i + 1, dntype = r.Item1 })).ToList()));

            Handle("getMenuPractice", biz => TerminalList(new object[0]));

            Handle("setInfoKey", biz =>
            {
                InfoKeys[(string)biz["infokey"] ?? ""] = (string)biz["feedback"] + "\r\n" + (string)biz["info"];
                return new { code = "0", msg = "" };
            });

            Handle("dishback", biz =>
            {
                StubBill bill = OpenBill(biz, "tableNo");
                if (bill == null)
                    return new { code = "2001", msg = "table " + biz["tableNo"] + " is not open" };
                foreach (JObject line in biz["backDishesList"] as JArray ?? new JArray())
                {
                    var items = bill.Items.Where(i => i.Dish.No == (string)line["dishesNo"]).ToList();
                    double count = (double?)line["count"] ?? 0;
                    if (count <= 0 || items.Sum(i => i.Count) < count)
                        return new { code = "2005", msg = "cannot return " + count + " of " + line["dishesNo"] };
                    foreach (var item in items)
                    {
                        double back = Math.Min(item.Count, count);
                        if (back > 0) KeepReturn(bill, item, back, biz);
                        item.Count -= back;
                        count -= back;
                    }
                    bill.Items.RemoveAll(i => i.Count <= 0);
                }
                return new { code = "0", msg = "退菜成功" };
            });

            Handle("changeTable", biz =>
            {
                StubBill bill = OpenBill(biz, "tableno");
                string to = (string)biz["changetableno"] ?? "";
                if (bill == null)
                    return new { code = "2001", msg = "table " + biz["tableno"] + " is not open" };
                if (!tables.ContainsKey(to))
                    return new { code = "3001", msg = "no table " + to };
                if (bills.ContainsKey(to))
                    return new { code = "3002", msg = "table " + to + " is already open" };
                bills.Remove(bill.TableNo);
                bill.TableNo = to;
                bills[to] = bill;
                return new { code = "0", msg = "换台成功" };
            });

            // Moves the bills of mergetablenolist onto the open bill of tableno; with type 0 the free
            // tables of the list join the bill as tables of it.
            Handle("mergeTable", biz =>
            {
                string tableNo = (string)biz["tableno"] ?? "";
                bool free = (int?)biz["type"] == 0;
                StubBill main = OpenBill(biz, "tableno");
                if (!tables.ContainsKey(tableNo) || main == null)
                    return new { code = "2001", msg = "table " + tableNo + " is not open" };
                var others = (biz["mergetablenolist"] as JArray ?? new JArray()).Select(t => (string)t).Distinct().ToList();
                if (others.Count == 0 || others.Any(t => t == tableNo || !tables.ContainsKey(t) || JoinedBill(t) != null || !free && !bills.ContainsKey(t)))
                    return new { code = "2001", msg = free ? "tables to merge must be free or open" : "tables to merge must be open" };
                foreach (string t in others)
                {
                    if (!bills.ContainsKey(t))
                    {
                        main.Joined.Add(t);
                        main.Tables++;
                        continue;
                    }
                    main.Items.AddRange(bills[t].Items);
                    main.Member += bills[t].Member;
                    main.Joined.AddRange(bills[t].Joined);
                    bills.Remove(t);
                }
                return new { code = "0", msg = "并台成功", resultAlready = main.Items.Select(i => PosLine(main, i)).ToList() };
            });

            Handle("updateTableBill", biz =>
            {
                StubBill bill = OpenBill(biz, "tableNo");
                if (bill == null)
                    return new { code = "2001", msg = "table " + biz["tableNo"] + " is not open" };
                bill.Member = (int?)biz["member"] ?? bill.Member;
                if (!string.IsNullOrEmpty((string)biz["useEpNo"]))
                    bill.EpNo = (string)biz["useEpNo"];
                bill.Message = (string)biz["message"] ?? bill.Message;
                bill.OrderTag = (string)biz["orderTag"] ?? bill.OrderTag;
                if ((int?)biz["tables"] > 0)
                    bill.Tables = (int)biz["tables"];
                return new { code = "0", msg = "修改成功" };
            });

            // The bill of an open table, as the terminal reads it (getMenuByTableModel).
            Handle("getMenuByTable", biz =>
            {
                StubBill bill = OpenBill(biz, "tableno");
                if (bill == null)
                    return new { code = "2001", msg = "table " + biz["tableno"] + " is not open", list = new object[0] };
                return TerminalList(new[]
                {
                    new
                    {
                        menuid = 1, tableno = bill.TableNo, tablename = tables[bill.TableNo], member = bill.Member, tables = 1,
                        billid = bill.BillId, billno = bill.BillNo, useepno = bill.EpNo, consume = bill.Total, totalconsume = bill.Total, dsid = 0,
                        list = bill.Items.Select(i => new
                        {
                            billdetailedid = i.DetailId, packageitemid = "", dishesid = i.Dish.Id, dishesno = i.Dish.No, mealorderno = i.Dish.No,
                            dishesname = i.Name, count = i.Count, czcount = i.Weight ?? i.Count, price = i.Free ? 0 : i.Price, rcid = i.Dish.Rcid, dnid = 1, dnname = "份",
                            practicename = "", packagezfflag = 0, isnoweighing = i.Weight.HasValue ? 1 : 0, toppings = i.Toppings ?? new JArray()
                        }).ToList()
                    }
                });
            });

            // Locks an open table's bill for its operator (useflag 1 to 3: ordering onto it, paying)
            // or frees the table (0), open or not.
            Handle("useTable", biz =>
            {
                string tableNo = (string)biz["tableno"] ?? "", epNo = (string)biz["useepno"] ?? "", holder = LockHolder(tableNo);
                if (!tables.ContainsKey(tableNo))
                    return new { code = "3001", msg = "no table " + tableNo };
                if (((int?)biz["useflag"] ?? 0) == 0)
                {
                    tableLocks.Remove(tableNo);
                    return new { code = "0", msg = "" };
                }
                if (!bills.ContainsKey(tableNo))
                    return new { code = "2001", msg = "table " + tableNo + " is not open" };
                if (holder != null && holder != epNo)
                    return new { code = "3004", msg = "bill of table " + tableNo + " is in use by " + holder };
                tableLocks[tableNo] = new KeyValuePair<string, StubBill>(epNo, bills[tableNo]);
                return new { code = "0", msg = "" };
            });

            // YDDD: opens a booked table, as "openTable" (ApiServer.Table.cs) opens one.
            Handle("yd_openTable", biz => handlers["openTable"](biz));

            // Hurrying dishes of an open table: the whole bill (ZZCC, type 3), the lines of categories
            // (CLCC, type 1) or of dishes (CPCC, type 2); the POS's "hurryDishes" names bill lines (type 4).
            Func<JObject, object> hurry = biz =>
            {
                StubBill bill = OpenBill(biz, "tableNo");
                if (bill == null)
                    return new { code = "2001", msg = "table " + biz["tableNo"] + " is not open" };
                var items = ChosenLines(bill, (int?)biz["type"] ?? 0, biz["list"] as JArray);
                if (items.Count == 0)
                    return new { code = "2006", msg = "nothing to hurry" };
                foreach (var i in items)
                {
                    i.Urged++;
                    CookStates[i.DetailId] = "hurried";
                }
                return new { code = "0", msg = "催菜成功" };
            };
            Handle("hurryOpenDishes", hurry);
            Handle("hurryDishes", hurry);

            // Kitchen states of a bill line (ZZKS start, ZZWC end, ZZQX cancel).
            Func<string, string, Func<JObject, object>> cook = (from, to) => biz =>
            {
                string id = (string)biz["billdetailedid"];
                if (BillLine(id) == null)
                    return new { code = "2007", msg = "no bill line " + id };
                string state;
                CookStates.TryGetValue(id, out state);
                if (from != null && state != from)
                    return new { code = "2008", msg = "bill line " + id + " is not " + from };
                if (to == null) CookStates.Remove(id); else CookStates[id] = to;
                return new { code = "0", msg = "" };
            };
            Handle("startCookDishes", cook(null, "cooking"));
            Handle("endCookDishes", cook("cooking", "cooked"));
            Handle("cleanCookDishes", cook("cooking", null));

            // CFCZ and the POS: the weight of a weighed dish's bill line, which prices it.
            Handle("weighingDishes", biz =>
            {
                string id = (string)biz["billdetailedId"];
                double count = (double?)biz["czCount"] ?? 0;
                if (BillLine(id) == null)
                    return new { code = "2007", msg = "no bill line " + id };
                if (count <= 0)
                    return new { code = "2003", msg = "weight must be above 0" };
                BillLine(id).Weight = count;
                return new { code = "0", msg = "" };
            });
        }
    }
}
