/*
 * Runs the handset command classes directly. Each gets the two lines a device writes: a header
 * naming the command and device, then a fixed-column body. Each test checks the boolean result and
 * the reply lines. The constructor registers two operators with different rights and the tables,
 * then points the terminal API at the fixture's server. It refreshes the static operator and dish
 * caches that the command classes read, adding the dishes only when 931 is not yet cached. Each
 * test logs its own device in first, because a device that is not logged in is refused.
 */
using System.Collections.Generic;
using System.Linq;
using PelvaVia.Catering.UIs.WpfTerminal.Api;
using PelvaVia.Catering.UIs.WpfTerminal.Biz;
using TerminalCommon = PelvaVia.Catering.UIs.WpfTerminal.Api.Common;
using Xunit;
using static PelvaVia.Catering.Tests.PosSteps;

namespace PelvaVia.Catering.Tests.Terminal
{
    /// <summary>
    /// The handsets' commands through the Biz classes StartWindow's dispatch calls (the dispatch, the
    /// reading of TXT\T{n}.txt and writing of R{n}.txt are WPF code): requests as the device writes
    /// them, against the API stand-in. Tables 31x, operators 31x and devices 3xx are this file's.
    /// </summary>
    [Collection("Api")]
    public class TerminalBizTests
    {
        private readonly ApiFixture api;

        public TerminalBizTests(ApiFixture api)
        {
            this.api = api;
            api.Server.AddUser("311", "123", "Zhang");
            api.Server.SetRights("311", "Original", "ChangeTables", "SpotDishes", "ReturnDishesing", "Reminder", "BussingTables");
            // May open tables and order, not return dishes.
            api.Server.AddUser("312", "456", "Li");
            api.Server.SetRights("312", "Original", "SpotDishes");
            // 3160 has four significant digits, so its device form needs no leading zero, unlike
            // 0311 for table 311.
            foreach (string t in new[] { "311", "312", "313", "314", "315", "3160" })
                api.Server.AddTable(t, "T" + t);
            // As App.OnStartup (api_url) and StartWindow's start (the caches) do.
            TerminalCommon.ApiURL = api.Server.Url + "?";
            // The dish cache is read from the server. Finding 931 means an earlier instance
            // already added the dishes, so they are not added twice.
            if (!TerminalCommon.GetAllDishesList().Any(d => d.dishesno == "931"))
            {
                api.Server.AddTemporaryDish("931", "Market dish", "Terminal");
                api.Server.AddDish("932", "Fish soup", 20, "Terminal");
                api.Server.AddDish("933", "Greens", 12, "Terminal");
                api.Server.AddDish("934", "Tea", 5, "Terminal drinks");
                // Clearing the cache lets the GetAllDishesList call below load the dishes just
                // added.
                TerminalCommon.AllDishesList = null;
            }
            // Operators are reloaded so that 311 and 312 are known before any HandsetLogin.
            TerminalCommon.AllEpUserList = null;
            TerminalCommon.AllTables = null;
            TerminalCommon.GetAllEpUserList();
            TerminalCommon.GetAllDishesList();
        }

        private static bool KT(string device, string table, out List<string> r)
        {
            // The body is the table followed by " 04 311  ", exactly as the device writes it. The
            // reply lines come back through r.
            return new KT().Exec(new[] { "KT   " + device, table + " 04 311  " }, out r);
        }

        private static List<string> ZDCX(string device, string table)
        {
            List<string> r;
            // The table is padded with four spaces as on the device. The boolean result is
            // dropped; only the reply lines are checked.
            new ZDCX().Exec(new[] { "ZDCX " + device, table + "    " }, out r);
            return r;
        }

        /// <summary>TC line: table 0-6, dish 8-17, count 19-26, reason 33 (01 of getByDntype 7).</summary>
        private static string ReturnLine(string table, string dish, string count)
        {
            // Widths 8, 11 and 14 put the dish at column 8, the count at 8 + 11 = 19 and the
            // reason at 19 + 14 = 33.
            return TerminalCommon.StringPadRightChar(table, 8) + TerminalCommon.StringPadRightChar(dish, 11) + TerminalCommon.StringPadRightChar(count, 14) + "01";
        }

        [Fact]
        public void OpenOrderTemporaryDishQueryAndReturnIt()
        {
            // Device 301 logs in as operator 311, whose rights cover every command this test
            // sends.
            HandsetLogin("301", "311", "123");
            List<string> r;
            Assert.True(KT("301", "0311", out r), string.Join("|", r));

            // LSC line: table 0-6, dish 8-12, name 19-32, count 34-37, price 39-42, wait flag 44, serial 67.
            string line = TerminalCommon.StringPadRightChar("0311", 8) + TerminalCommon.StringPadRightChar("00931", 11) + TerminalCommon.StringPadRightChar("时蔬", 15)
                + TerminalCommon.StringPadRightChar("2", 5) + TerminalCommon.StringPadRightChar("18", 5) + TerminalCommon.StringPadRightChar("0", 23) + "0000000001";
            orderDishes.orderDishesBizContent order;
            // LSC also returns the parsed order, so the test can check the value read from each
            // column.
            Assert.True(new LSC().Exec(new[] { "LSC  301", line }, out r, out order), string.Join("|", r));
            var meal = order.dishesList.Single();
            // The padded 0311 and 00931 are read back as 311 and 931, and the count and price as
            // doubles.
            Assert.Equal(new object[] { "311", "931", "时蔬", 2.0, 18.0 }, new object[] { order.tableNo, meal.dishesNo, meal.changDishesName, meal.count, meal.price });

            // The bill keeps the typed name and price: 2 × 18.
            var bill = ZDCX("301", "0311");
            Assert.Equal("ZDCX 301", bill[0]);
            Assert.StartsWith("311-T311", bill[1]);
            // The bill line shows the name typed on the device, count 2 and 36 = 2 × 18.
            Assert.Contains("时蔬        2     36", bill);
            Assert.Contains("消费合计          36", bill);

            Assert.True(new TC().Exec(new[] { "TC   301", ReturnLine("0311", "00931", "1") }, out r), string.Join("|", r));
            // The reply echoes the header, then a success line, then the dish's server name with
            // the count returned.
            Assert.Equal(new[] { "TC   301", "退菜成功", "Market dish 1盘" }, r);
            // One of the two is left: 1 × 18.
            Assert.Contains("时蔬        1     18", ZDCX("301", "0311"));
            // More than is left on the bill is refused by the server.
            Assert.False(new TC().Exec(new[] { "TC   301", ReturnLine("0311", "00931", "5") }, out r));
        }

        [Fact]
        public void OpenedTableIsNotOpenedTwiceAndChangesTable()
        {
            HandsetLogin("302", "311", "123");
            List<string> r;
            Assert.True(KT("302", "0312", out r), string.Join("|", r));
            // The second opening of the same table fails, and the server's message becomes the
            // first reply line.
            Assert.False(KT("302", "0312", out r));
            Assert.Contains("already open", r[0]);

            // HT body: the source 0312 padded to 8, then the target 0313.
            Assert.True(new HT().Exec(new[] { "HT   302", "0312    0313   " }, out r), string.Join("|", r));
            // The source no longer holds a bill, so it can be opened again.
            Assert.Equal("暂无账单数据", ZDCX("302", "0312")[1]);
            Assert.StartsWith("313-T313", ZDCX("302", "0313")[1]);
            Assert.True(KT("302", "0312", out r), string.Join("|", r));
        }

        [Fact]
        public void CommandWithoutTheRightIsRefused()
        {
            HandsetLogin("303", "312", "456");
            List<string> r;
            Assert.True(KT("303", "0314", out r), string.Join("|", r));
            // Operator 312 could open the table, but TC is refused. The reply holds only the
            // header and the no-right line.
            Assert.False(new TC().Exec(new[] { "TC   303", ReturnLine("0314", "00931", "1") }, out r));
            Assert.Equal(new[] { "TC   303", "无此权限" }, r);
        }

        [Fact]
        public void SoldOutDishIsListed()
        {
            HandsetLogin("304", "311", "123");
            List<string> r;

            // CFGQ "dish#count#operator": count 0 sells it out; GQLB lists what is sold out.
            Assert.True(new CFGQ().Exec(new[] { "CFGQ 304", "932#0#311" }, out r), string.Join("|", r));
            // GQLB takes an empty body. Its reply lists each sold-out dish by name after a heading
            // line.
            Assert.True(new GQLB().Exec(new[] { "GQLB 304", "" }, out r));
            Assert.Equal(new[] { "GQLB 304", "当前已沽清菜品:", "Fish soup" }, r);
        }

        [Fact]
        public void HurryByCategoryAndByDish()
        {
            HandsetLogin("305", "311", "123");
            List<string> r;
            Assert.True(KT("305", "0315", out r), string.Join("|", r));
            Order("315", Line("933", 1), Line("934", 2));
            // CLCC: the device's two-digit category codes (the last two of rcno) from column 8.
            string greens = TerminalCommon.getMClist.Single(c => c.rcname == "Terminal").rcno.Substring(1);

            // The category code starts at column 8 in a 10-wide field. Only 933 is in Terminal, so
            // tea is not hurried.
            Assert.True(new CLCC().Exec(new[] { "CLCC 305", TerminalCommon.StringPadRightChar("0315", 8) + TerminalCommon.StringPadRightChar(greens, 10) }, out r), string.Join("|", r));
            Assert.Equal(new[] { "933:1", "934:0" }, Urged("315"));
            // CPCC: one dish number from column 8.
            Assert.True(new CPCC().Exec(new[] { "CPCC 305", TerminalCommon.StringPadRightChar("0315", 8) + "00934" }, out r), string.Join("|", r));
            // CPCC hurries tea alone, and greens stays at 1.
            Assert.Equal(new[] { "933:1", "934:1" }, Urged("315"));
        }

        private static string[] Urged(string table)
        {
            // The table's bill lines as sorted "dish:urgedishcount" pairs, so the order of lines
            // doesn't matter.
            return Bill(table).list.Select(i => i.dishesno + ":" + i.urgedishcount).OrderBy(s => s).ToArray();
        }

        [Fact]
        public void CancelledTableOpensAgain()
        {
            HandsetLogin("306", "311", "123");
            List<string> r;
            Assert.True(KT("306", "3160", out r), string.Join("|", r));

            // CT sends the table number as typed on the device.
            Assert.True(new CT().Exec(new[] { "CT   306", "3160" }, out r), string.Join("|", r));
            // The second reply line is the typed table number followed by the success text.
            Assert.Equal("3160撤台成功", r[1]);
            Assert.True(KT("306", "3160", out r), string.Join("|", r));
        }

        [Fact]
        public void RightTakenAwayHoldsAtTheNextLogin()
        {
            api.Server.AddUser("317", "789", "Wang");
            api.Server.SetRights("317", "Original", "SpotDishes", "ReturnDishesing");
            TerminalCommon.AllEpUserList = null;
            TerminalCommon.GetAllEpUserList();
            // The new operator is in the cache before the first login, with ReturnDishesing still
            // granted.
            HandsetLogin("307", "317", "789");

            api.Server.SetRights("317", "Original", "SpotDishes");
            // The right is removed on the server before this second login, so the refusal below
            // depends on the login picking up the reduced rights.
            HandsetLogin("307", "317", "789");
            List<string> r;
            Assert.False(new TC().Exec(new[] { "TC   307", ReturnLine("0311", "00931", "1") }, out r));
            Assert.Equal(new[] { "TC   307", "无此权限" }, r);
        }

        [Fact]
        public void ShortUnknownDishNumberIsNotReturned()
        {
            HandsetLogin("308", "311", "123");
            List<string> r;
            // "99" matches no dish, so the command fails; only the echoed header is checked.
            Assert.False(new TC().Exec(new[] { "TC   308", ReturnLine("0311", "99", "1") }, out r));
            Assert.Equal("TC   308", r[0]);
        }

        [Fact]
        public void OrderWithoutDishLinesIsRefused()
        {
            HandsetLogin("309", "311", "123");
            List<string> r;
            orderDishes.orderDishesBizContent order;
            // With no body line at all, the reply is the single no-dishes line, without the header
            // echo.
            Assert.False(new LSC().Exec(new[] { "LSC  309" }, out r, out order));
            Assert.Equal(new[] { "没有菜品数据" }, r);
        }

        [Fact]
        public void DeviceNotLoggedInIsRefused()
        {
            List<string> r;
            // Device 399 never logged in, so KT fails and r[0] carries the device-login message.
            Assert.False(KT("399", "0314", out r));
            Assert.Equal("该工号已在其他设备登录，请重新登录", r[0]);
        }
    }
}
