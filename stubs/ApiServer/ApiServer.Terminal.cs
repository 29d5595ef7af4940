// Stand-in for the cloud server's methods that the terminal service (031, the handheld ordering
// devices) calls through its Api/BaseApi, on the same shop the POS's calls use: the operators of
// ApiServer.User.cs, the tables and bills of ApiServer.Table.cs, the menu of ApiServer.Dishes.cs
// ("login", "openTable", "orderDishes", "checkOut" are answered there). Here: the operators' rights,
// the device sessions, the menu and tables as the terminal reads them, and the bill operations of the
// handsets: change table, merge tables, return dishes, change guests and waiter, query the bill,
// lock a bill for paying. List calls answer { code, msg, list }.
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

        /// <summary>Tables locked for paying ("useTable" useflag 2 or 3) → the flag.</summary>
        private readonly Dictionary<string, int> tableLocks = new Dictionary<string, int>();

        /// <summary>Bill line (billdetailedid) → kitchen state: "hurried", "cooking", "cooked", or absent.</summary>
        public Dictionary<string, string> CookStates { get; } = new Dictionary<string, string>();

        /// <summary>Bill line (billdetailedid) → the weight (czCount) "weighingDishes" recorded.</summary>
        private readonly Dictionary<string, double> weighed = new Dictionary<string, double>();

        /// <summary>Dish number → sold-out limit ("setSellOf"): 0 sold out, above 0 the count left.</summary>
        private readonly Dictionary<string, int> soldOut = new Dictionary<string, int>();

        /// <summary>infokey → the reply and request a handset's order stored ("setInfoKey").</summary>
        public Dictionary<string, string> InfoKeys { get; } = new Dictionary<string, string>();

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

            Handle("getTableByBlid", biz => TerminalList(new[]
            {
                new
                {
                    emptytables = tables.Keys.Count(t => !bills.ContainsKey(t)),
                    usetables = tables.Keys.Count(t => bills.ContainsKey(t)),
                    list = tables.Select((t, i) => new { tableid = i + 1, blid = 1, tableno = t.Key, tablename = t.Value, status = 0, tablestatus = bills.ContainsKey(t.Key) ? 1 : 0, isnoopentable = 1, order = i }).ToList()
                }
            }));

            // The menu as the terminal reads it: the device's dish number (mealorderno) is the dish number.
            Handle("getMenu", biz => TerminalList(new[]
            {
                new
                {
                    blid = 1, menuid = 1, menuname = "menu",
                    dishesList = dishes.Select(d => new
                    {
                        dishesid = d.Id, dishesno = d.No, mealorderno = d.No, dishesname = d.Name, rcid = d.Rcid, price = d.Price,
                        changnameflag = temporaryDishes.Contains(d.No) ? 1 : 0, changpriceflag = temporaryDishes.Contains(d.No) ? 1 : 0,
                        menudishes = new object[0],
                        prices = new[] { new { menuid = 1, dishesid = d.Id, dnid = 1, dnname = "份", price = d.Price } },
                        practices = new object[0]
                    }).ToList()
                }
            }));

            // dntype 7: reasons for returning a dish; 3 and 6: customers' requests (none held).
            Handle("getByDntype", biz => TerminalList((int?)biz["dntype"] == 7
                ? new object[] { new { dnid = 1, dnno = "01", dnname = "wrong dish", dntype = 7 } }
                : new object[0]));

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

            Handle("mergeTable", biz =>
            {
                StubBill main = OpenBill(biz, "tableno");
                if (main == null)
                    return new { code = "2001", msg = "table " + biz["tableno"] + " is not open" };
                var others = (biz["mergetablenolist"] as JArray ?? new JArray()).Select(t => (string)t).ToList();
                if (others.Count == 0 || others.Any(t => t == main.TableNo || !bills.ContainsKey(t)))
                    return new { code = "2001", msg = "tables to merge must be open" };
                foreach (string t in others)
                {
                    main.Items.AddRange(bills[t].Items);
                    main.Member += bills[t].Member;
                    bills.Remove(t);
                }
                return new { code = "0", msg = "并台成功" };
            });

            Handle("updateTableBill", biz =>
            {
                StubBill bill = OpenBill(biz, "tableNo");
                if (bill == null)
                    return new { code = "2001", msg = "table " + biz["tableNo"] + " is not open" };
                bill.Member = (int?)biz["member"] ?? bill.Member;
                if (!string.IsNullOrEmpty((string)biz["useEpNo"]))
                    bill.EpNo = (string)biz["useEpNo"];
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
                            dishesname = i.Dish.Name, count = i.Count, czcount = weighed.ContainsKey(i.DetailId) ? weighed[i.DetailId] : i.Count, price = i.Dish.Price, rcid = i.Dish.Rcid, dnid = 1, dnname = "份",
                            practicename = "", packagezfflag = 0, isnoweighing = 0, toppings = new object[0]
                        }).ToList()
                    }
                });
            });

            // Locks an open table's bill for paying (useflag 2 or 3) or frees it (0).
            Handle("useTable", biz =>
            {
                string tableNo = (string)biz["tableno"] ?? "";
                int flag = (int?)biz["useflag"] ?? 0, held;
                if (!bills.ContainsKey(tableNo))
                    return new { code = "2001", msg = "table " + tableNo + " is not open" };
                if (flag != 0 && tableLocks.TryGetValue(tableNo, out held) && held != 0)
                    return new { code = "3004", msg = "bill of table " + tableNo + " is in use" };
                tableLocks[tableNo] = flag;
                return new { code = "0", msg = "" };
            });

            // YDDD: opens a booked table, as "openTable" (ApiServer.Table.cs) opens one.
            Handle("yd_openTable", biz => handlers["openTable"](biz));

            // Hurrying dishes of an open table (ZZCC, CLCC, CPCC, CT): every line of the listed dishes,
            // or the whole bill when the list is empty.
            Handle("hurryOpenDishes", biz =>
            {
                StubBill bill = OpenBill(biz, "tableNo");
                if (bill == null)
                    return new { code = "2001", msg = "table " + biz["tableNo"] + " is not open" };
                var nos = (biz["list"] as JArray ?? new JArray()).Select(t => (string)t).ToList();
                var items = bill.Items.Where(i => nos.Count == 0 || nos.Contains(i.Dish.No) || nos.Contains(i.DetailId)).ToList();
                if (items.Count == 0)
                    return new { code = "2006", msg = "nothing to hurry" };
                foreach (var i in items)
                    CookStates[i.DetailId] = "hurried";
                return new { code = "0", msg = "催菜成功" };
            });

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

            // CFCZ: the weight of a weighed dish's bill line.
            Handle("weighingDishes", biz =>
            {
                string id = (string)biz["billdetailedId"];
                double count = (double?)biz["czCount"] ?? 0;
                if (BillLine(id) == null)
                    return new { code = "2007", msg = "no bill line " + id };
                if (count <= 0)
                    return new { code = "2003", msg = "weight must be above 0" };
                weighed[id] = count;
                return new { code = "0", msg = "" };
            });

            // CFGQ: sold out (guqingflag 1) or a count left (guqingflag 4, value).
            Handle("setSellOf", biz =>
            {
                string no = (string)biz["dishesno"];
                if (!dishes.Any(d => d.No == no))
                    return new { code = "2002", msg = "dish " + no + " is not on the menu" };
                int left;
                soldOut[no] = (int?)biz["guqingflag"] == 4 && int.TryParse((string)biz["value"], out left) ? left : 0;
                return new { code = "0", msg = "" };
            });

            // GQLB: the sold-out dishes (list1, with the count left) and the day's sold-out list (list3).
            Handle("getSellOffDishes", biz =>
            {
                var items = soldOut.Select(o => dishes.First(d => d.No == o.Key))
                    .Select(d => new { dishesid = d.Id, dishesname = d.Name, dishesno = d.No, salenum = (int?)soldOut[d.No], periodsaleoff = 0, daysaleoff = 1, longsaleoff = 0, mnemonic = "" }).ToList();
                return TerminalList(new[] { new { list1 = items, list2 = new object[0], list3 = items } });
            });

            // BFZT: every table with its state (0 free, 1 open), guests and consumption, and its WeChat order
            // waiting (isweix) or failed phone checkout (iserror, ApiServer.WeChat.cs).
            Handle("tablestatus", biz => TerminalList(tables.Select((t, i) =>
            {
                StubBill bill;
                bills.TryGetValue(t.Key, out bill);
                return new
                {
                    tableid = i + 1, tableno = t.Key, tablename = t.Value, blid = 1, tablestatus = bill == null ? 0 : 1,
                    member = bill == null ? 0 : bill.Member, consume = bill == null ? 0 : bill.Total,
                    dishescount = bill == null ? 0 : bill.Items.Count, printflag = 0, remarkflag = 0, opentime = "",
                    billid = bill == null ? null : bill.BillId, isweix = WeixWaiting(t.Key) ? 1 : 0, iserror = WeixFailed(t.Key) == null ? 0 : 1
                };
            }).ToList()));
        }
    }
}
