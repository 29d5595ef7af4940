// Stand-in for the cloud server's operator accounts (the maker's server): "login" checks the
// operator it holds by number and password (useType "0", or "2" from a terminal) or by card number (any other useType)
// and answers the operator and store session the POS reads (getLoginModel.list[0]).
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        private class StubUser
        {
            public int Epid;
            public string No, Name, Password, CardNo;
        }

        private readonly Dictionary<string, StubUser> users = new Dictionary<string, StubUser>();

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
                return new
                {
                    code = "0",
                    msg = "",
                    list = new[]
                    {
                        new { epid = user.Epid, epno = user.No, username = user.Name, languageid = 1, language = "zh-CN", contury = "CN", privilegeList = Privileges(user.No) }
                    }
                };
            });
        }
    }
}
