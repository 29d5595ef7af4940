/*
 * Drives a table's life through the POS table and dish services: opening, ordering with a practice
 * and a remark, returning dishes, switching, merging and weighing. Each step's reply code is
 * checked, then the bill the server reports afterwards. The constructor adds dishes TF1 (30) and
 * TF2 (2) only once, guarded by a static flag, because xUnit builds a new instance for each test.
 * Each test uses its own TF- tables, so no two tests touch the same bill. Opening, ordering and
 * bill reading go through the shared PosSteps helpers.
 */
using System.Collections.Generic;
using System.Linq;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Service.Dishes;
using PelvaVia.Catering.Service.Table;
using Xunit;
using static PelvaVia.Catering.Tests.PosSteps;

namespace PelvaVia.Catering.Tests.Pos.Tables
{
    /// <summary>
    /// The table work of the POS's dishes/ and OpenTable/ windows, through the 039 services
    /// with the requests those windows build, against the API stand-in (isBlock false: the windows'
    /// blocking path shows a WPF wait window).
    /// </summary>
    [Collection("Api")]
    public class TableFlowTests
    {
        private readonly ApiFixture api;
        /// <summary>
        /// Static so that only the first instance adds the dishes; later instances reuse the ones
        /// already on the collection's shared fixture server.
        /// </summary>
        private static bool menuAdded;

        public TableFlowTests(ApiFixture api)
        {
            this.api = api;
            if (menuAdded) return;
            menuAdded = true;
            api.Server.AddDish("TF1", "Fish", 30, "Tables");
            api.Server.AddDish("TF2", "Rice", 2, "Tables");
        }

        [Fact]
        public void OpenOrderWithPracticeAndRemarkThenReturnOne()
        {
            var opened = OpenTable(api, "TF-A", 2);
            // Fish carries a remark and a practice priced 0, so its bill line must echo both. Rice
            // is ordered twice so that one is left after a return.
            var ordered = Order("TF-A",
                Line("TF1", 1, "less salt", new disheprice { practiceid = 3, practicename = "steamed", price = 0 }),
                Line("TF2", 2));
            var fish = Bill("TF-A").list.Single(i => i.dishesno == "TF1");

            Assert.Equal("0", opened.code);
            Assert.Equal("TF-A", opened.tableno);
            Assert.Equal("0", ordered.code);
            Assert.Equal("less salt", fish.remark);
            Assert.Equal("steamed", fish.orderPractices.Single().practicename);

            // DishesOperation's return through dish.handle (BackSpellfood: back lines only).
            var rice = Bill("TF-A").list.Single(i => i.dishesno == "TF2");
            // Returns one of the two rice lines. The bill line is identified by its
            // billdetailedid, not by its dish number.
            var returned = new DishesOperateService().GetDishHandle(Back("TF-A", rice.billdetailedid, "TF2", 1), false);
            // Asks for 5 when only 1 rice is left, so the server must refuse and leave the bill as
            // it was.
            var tooMany = new DishesOperateService().GetDishHandle(Back("TF-A", rice.billdetailedid, "TF2", 5), false);
            var bill = Bill("TF-A");

            Assert.Equal("0", returned.code);
            Assert.NotEqual("0", tooMany.code);
            Assert.Equal(1, bill.list.Single(i => i.dishesno == "TF2").count);
            // 32 = one fish at 30 + one remaining rice at 2; the free practice adds nothing.
            Assert.Equal(32, bill.consume);
        }

        private static dishhandleClass Back(string tableNo, string billdetailedid, string dishesNo, double count)
        {
            // isAll 0 returns part of a single line, named by billdetailedid. Operator 1001 is
            // both the one returning and the one granting.
            return new dishhandleClass
            {
                backDishesReq = new backDishesRequestsClass
                {
                    tableNo = tableNo, isAll = 0, ptid = "0", backUser = "1001", grantUser = "1001", _packFlag = 0,
                    backDishesList = new List<backDishes> { new backDishes { billdetailedid = billdetailedid, dishesNo = dishesNo, count = count, remark = "wrong dish" } }
                }
            };
        }

        [Fact]
        public void OrderOnATableNotOpenIsRefused()
        {
            // The table exists but is never opened, so the order has no bill to join.
            api.Server.AddTable("TF-Z", "Table TF-Z");

            var ordered = Order("TF-Z", Line("TF1", 1));

            // DishesWindow clears the pending dishes only on "0" or "0010"; any other code keeps them.
            Assert.NotNull(ordered);
            Assert.NotEqual("0", ordered.code);
            Assert.NotEqual("0010", ordered.code);
            Assert.False(string.IsNullOrEmpty(ordered.msg));
            Assert.Null(Bill("TF-Z"));
        }

        [Fact]
        public void SwitchTableMovesTheBill()
        {
            // The bill id is kept to prove that the bill itself moves to TF-C rather than a new
            // one being opened there.
            string billId = OpenTable(api, "TF-B", 3).billid;
            Order("TF-B", Line("TF1", 1));
            api.Server.AddTable("TF-C", "Table TF-C");
            var tables = new TableService();

            // SwitchTableTarget.btn_ok_Click: lock the source, change, unlock the source.
            var locked = tables.SetUseTable(new BillTableUsingRequestsClass { tableno = "TF-B", group = "", useepno = "1001", computername = "", useflag = 2 }, false);
            var changed = tables.ChangeTable(new ChangeTableClass { epno = "1001", tableno = "TF-B", changetableno = "TF-C", isplot = 0 }, false);
            var released = tables.SetUseTable(new BillTableUsingRequestsClass { tableno = "TF-B", group = "", useepno = "1001", computername = "", useflag = 0 }, false);
            // TF-D is opened so that the second change targets a table that already holds a bill,
            // which must be refused.
            OpenTable(api, "TF-D", 1);
            var ontoOpen = tables.ChangeTable(new ChangeTableClass { epno = "1001", tableno = "TF-C", changetableno = "TF-D", isplot = 0 }, false);

            Assert.Equal("0", locked.code);
            Assert.Equal("0", changed.code);
            Assert.Equal("0", released.code);
            Assert.Null(Bill("TF-B"));
            Assert.Equal(billId, Bill("TF-C").billid);
            Assert.Equal("TF1", Bill("TF-C").list.Single().dishesno);
            Assert.NotEqual("0", ontoOpen.code);
        }

        [Fact]
        public void MergeTwoTablesJoinsTheBills()
        {
            OpenTable(api, "TF-E", 2);
            Order("TF-E", Line("TF1", 1));
            OpenTable(api, "TF-F", 3);
            Order("TF-F", Line("TF2", 4));
            // TF-G is added but never opened, to check merging with a table that has no bill.
            api.Server.AddTable("TF-G", "Table TF-G");

            // DishesWindow.MergeTable's request (pre-bill of a table group).
            var merged = new TableService().MergeTable(Merge("TF-E", "TF-F"), false);
            var notOpen = new TableService().MergeTable(Merge("TF-E", "TF-G"), false);
            var bill = Bill("TF-E");

            Assert.Equal("0", merged.code);
            Assert.Equal(new[] { "TF1:1", "TF2:4" }, bill.list.Select(i => i.dishesno + ":" + i.count).OrderBy(s => s));
            // 5 = TF-E's 2 guests + TF-F's 3 guests. 38 = 30 for the fish + 4 × 2 for the rice.
            Assert.Equal(5, bill.member);
            Assert.Equal(38, bill.consume);
            // Once TF-F's bill is joined into TF-E, it no longer exists on its own.
            Assert.Null(Bill("TF-F"));
            Assert.NotEqual("0", notOpen.code);
        }

        [Fact]
        public void BillTotalCountsPracticesAndWeight()
        {
            OpenTable(api, "TF-K", 2);
            // Two fish, each with spicy at 1.5, and one rice that is weighed afterwards.
            Order("TF-K", Line("TF1", 2, null, new disheprice { practiceid = 4, practicename = "spicy", price = 1.5, practiceamount = 1.5 }), Line("TF2", 1));
            string rice = Bill("TF-K").list.Single(i => i.dishesno == "TF2").billdetailedid;

            // DishesOperation's weighing of a line: rice is priced by its weight, 2.5 × 2.
            var weighed = new DishesOperateService().GetWeighingDishes(new weighingDishesRequestsClass { billdetailedId = rice, czCount = 2.5 }, false);

            Assert.Equal("0", weighed.code);
            // 68 = 60 for the fish + 3 for the practices + 5 for 2.5 units at 2. The weighed rice
            // line replaces its ordered count of 1 rather than adding to it.
            Assert.Equal(2 * 30 + 2 * 1.5 + 2.5 * 2, Bill("TF-K").consume);
        }

        private static MergeTableClass Merge(string tableNo, params string[] others)
        {
            // Uses type 1, the pre-bill merge of tables that are already open, unlike the type 0
            // combine with a free table.
            return new MergeTableClass { epno = "1001", tableno = tableNo, isplot = 0, type = 1, mergetablenolist = others.ToList(), gathermode = 0 };
        }
    }
}
