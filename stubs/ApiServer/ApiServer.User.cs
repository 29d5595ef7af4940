// Stand-in for the cloud server's operator accounts (the maker's server): "login" checks the
// operator it holds by number and password (useType "0", or "2" from a terminal) or by card number (any other useType)
// and answers the operator and store session the POS reads (getLoginModel.list[0]): his open shift
// (ApiServer.Shift.cs), the business day, his limits and settings. Also checking an operator
// ("user.validate"), his mode and language ("user.modeSetting"), his shortcut keys, the shop's
// navigation bar, and an authorisation by an operator who holds the right ("accredit").
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        private class StubUser
        {
            public int Epid;
            public string No, Name, Password, CardNo;
            public double MaxDiscount = 100, SingleGiveLimit, OrderGiveLimit;
            public int UserMode, LanguageId = 1;
            /// <summary>Function (pvno) → its shortcut key.</summary>
            public Dictionary<string, JObject> Keys = new Dictionary<string, JObject>();
        }

        private readonly Dictionary<string, StubUser> users = new Dictionary<string, StubUser>();
        private string navFirst = "", navMore = "";

        /// <summary>Sets an operator's lowest discount (percent) and his give limits per dish and per bill (0: none).</summary>
        public void SetLimits(string loginNo, double maxDiscount, double singleGiveLimit, double orderGiveLimit)
        {
            lock (sync)
            {
                var u = users[loginNo];
                u.MaxDiscount = maxDiscount;
                u.SingleGiveLimit = singleGiveLimit;
                u.OrderGiveLimit = orderGiveLimit;
            }
        }

        /// <summary>The operator with this number and password (or card number, when cardNo is given).</summary>
        private StubUser Check(string no, string password, string cardNo)
        {
            if (!string.IsNullOrEmpty(cardNo))
                return users.Values.FirstOrDefault(u => u.CardNo == cardNo);
            StubUser user;
            return users.TryGetValue(no ?? "", out user) && user.Password == password ? user : null;
        }

        /// <summary>Adds an operator the "login" call accepts.</summary>
        public void AddUser(string loginNo, string password, string name, string cardNo = null)
        {
            lock (sync)
                users[loginNo] = new StubUser { Epid = users.Count + 1, No = loginNo, Name = name, Password = password, CardNo = cardNo };
        }

        void RegisterUser()
        {
            Handle("login", biz =>
            {
                StubUser user = null;
                // "0": the POS's number and password; "2": the terminal's pad login, number and
                // password, from the device named in cardNo.
                string useType = (string)biz["useType"];
                if (useType == "0" || useType == "2")
                {
                    users.TryGetValue((string)biz["loginNo"] ?? "", out user);
                    if (user == null || user.Password != (string)biz["password"])
                        return new { code = "1001", msg = "wrong operator number or password" };
                }
                else
                {
                    foreach (var u in users.Values)
                        if (u.CardNo != null && u.CardNo == (string)biz["cardNo"]) user = u;
                    if (user == null)
                        return new { code = "1002", msg = "unknown card" };
                }
                if (useType == "2" && !string.IsNullOrEmpty((string)biz["cardNo"]))
                    DeviceSessions[(string)biz["cardNo"]] = user.No;
                KeepSnKey(user.No, (string)biz["snKey"]);
                bool fresh;
                var shift = OpenShift(user.No, out fresh);
                return new
                {
                    // 0105: the open shift is of an earlier business day and is to be closed.
                    code = shift.PayDate < DateTime.Today ? "0105" : "0",
                    msg = "",
                    list = new[]
                    {
                        new
                        {
                            epid = user.Epid, epno = user.No, username = user.Name, languageid = user.LanguageId,
                            language = new[] { "zh-CN", "zh-TW", "en-US" }[Math.Min(user.LanguageId, 3) - 1], contury = "CN",
                            privilegeList = Privileges(user.No), usermode = user.UserMode, maxdiscount = user.MaxDiscount,
                            singlegivelimit = user.SingleGiveLimit, ordergivelimit = user.OrderGiveLimit,
                            billshiftid = shift.Id, shift = shift.No.ToString(), type = fresh ? 1 : 0, stid = shift.Stid,
                            paydate = shift.PayDate, dayvalue = shift.PayDate, datetime = DateTime.Now
                        }
                    }
                };
            });

            Handle("user.validate", biz =>
            {
                var user = (int?)biz["type"] == 2 ? Check(null, null, (string)biz["cardno"] ?? "") : Check((string)biz["epno"], (string)biz["password"], null);
                if (user == null)
                    return new { code = "0402", msg = "wrong operator, password or card" };
                return new { code = "0", msg = "", list = new[] { new { epno = user.No, epname = user.Name, epcardno = user.CardNo } } };
            });

            Handle("user.modeSetting", biz =>
            {
                StubUser user;
                int mode = (int?)biz["usermode"] ?? -1, language = (int?)biz["languageid"] ?? 0;
                if (!users.TryGetValue((string)biz["epno"] ?? "", out user))
                    return new { code = "1003", msg = "no operator " + biz["epno"] };
                if (mode < 0 || mode > 2 || language < 1)
                    return new { code = "1004", msg = "usermode must be 0 to 2 and languageid above 0" };
                user.UserMode = mode;
                user.LanguageId = language;
                return new { code = "0", msg = "" };
            });

            // Type 0: number and password; 1: card; 3: number from a code the POS has read. The authoriser must hold the right.
            Handle("accredit", biz =>
            {
                int type = (int?)biz["type"] ?? 0;
                StubUser user = type == 1 ? Check(null, null, (string)biz["accreditCardNo"] ?? "")
                    : type == 3 ? (users.ContainsKey((string)biz["accreditNo"] ?? "") ? users[(string)biz["accreditNo"]] : null)
                    : Check((string)biz["accreditNo"], (string)biz["accreditPwd"], null);
                List<string> held;
                if (user == null)
                    return new { code = "0402", msg = "wrong authoriser, password or card" };
                if (!rights.TryGetValue(user.No, out held) || !held.Contains((string)biz["pvno"]))
                    return new { code = "0403", msg = user.No + " may not authorise " + biz["pvno"] };
                return new { code = "0", msg = "", discountceiling = user.MaxDiscount, singlegivelimit = user.SingleGiveLimit, ordergivelimit = user.OrderGiveLimit, accreditNo = user.No };
            });

            Handle("getUserQuickkeys", biz =>
            {
                StubUser user;
                if (!users.TryGetValue((string)biz["epno"] ?? "", out user))
                    return new { code = "1003", msg = "no operator " + biz["epno"], list = new object[0] };
                return new
                {
                    code = "0", msg = "",
                    list = user.Keys.Select(k => new { epid = user.Epid.ToString(), epno = user.No, pvno = k.Key, pvname = k.Key, keymodifiers = (string)k.Value["keymodifiers"], quickkeys = (string)k.Value["quickkeys"] }).ToArray<object>()
                };
            });

            // An empty key clears the function's key; a key another function holds is refused.
            Handle("setUserQuickkeys", biz =>
            {
                StubUser user;
                string pvno = (string)biz["pvno"], key = (string)biz["quickkeys"];
                if (!users.TryGetValue((string)biz["epno"] ?? "", out user) || string.IsNullOrEmpty(pvno))
                    return new { code = "1003", msg = "no operator " + biz["epno"] + " or function" };
                if (string.IsNullOrEmpty(key))
                {
                    user.Keys.Remove(pvno);
                    return new { code = "0", msg = "" };
                }
                if (user.Keys.Any(k => k.Key != pvno && (string)k.Value["quickkeys"] == key && (string)k.Value["keymodifiers"] == (string)biz["keymodifiers"]))
                    return new { code = "1007", msg = "key " + key + " is taken" };
                user.Keys[pvno] = biz;
                return new { code = "0", msg = "" };
            });

            Handle("deleteUserQuickkeys", biz =>
            {
                StubUser user;
                if (!users.TryGetValue((string)biz["epno"] ?? "", out user))
                    return new { code = "1003", msg = "no operator " + biz["epno"] };
                user.Keys.Clear();
                return new { code = "0", msg = "" };
            });

            // The bar's buttons as the POS parses them: numbers joined by commas.
            Handle("setNavigationbar", biz =>
            {
                string first = (string)biz["firstBars"] ?? "", more = (string)biz["moreBars"] ?? "";
                int n;
                if ((first + "," + more).Split(',').Any(b => b.Length > 0 && !int.TryParse(b, out n)))
                    return new { code = "1008", msg = "the bars must be numbers joined by commas" };
                navFirst = first;
                navMore = more;
                return new { code = "0", msg = "" };
            });
            Handle("getNavigationbar", biz => new { code = "0", msg = "", firstBars = navFirst, moreBars = navMore });
        }
    }
}
