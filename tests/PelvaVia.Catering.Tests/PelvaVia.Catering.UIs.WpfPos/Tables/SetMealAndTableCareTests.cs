using System.Collections.Generic;
using System.Linq;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Service.Dishes;
using PelvaVia.Catering.Service.Table;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.dishes;
using Xunit;
using static PelvaVia.Catering.Tests.PosSteps;

namespace PelvaVia.Catering.Tests.Pos.Tables
{
    /// <summary>
    /// A set meal ordered with its chosen dishes, a table cleared after checkout and a
    /// type-0 combine with a free table, through the 039 services and 044 DishesMethodClass with
    /// the requests its windows build (isBlock false), against the API stand-in. Tables and dishes
    /// "SC…" are this file's.
    /// </summary>
    [Collection("Api")]
    public class SetMealAndTableCareTests
    {
        private readonly ApiFixture api;
        private static bool menuAdded;
        private readonly TableService tables = new TableService();

        public SetMealAndTableCareTests(ApiFixture api)
        {
            this.api = api;
            if (menuAdded) return;
            menuAdded = true;
            api.Server.AddDish("SC0", "Lunch set", 50, "Set meals");
            api.Server.AddDish("SC1", "Soup", 8, "Set meals");
            api.Server.AddDish("SC2", "Beef", 30, "Set meals");
            api.Server.AddDish("SC3", "Chicken", 25, "Set meals");
            // The back office's set: the soup comes with it, one of beef or chicken is chosen.
            api.Server.AddSetMealGroup("SC0", 0, "SC1");
            api.Server.AddSetMealGroup("SC0", 1, "SC2", "SC3");
        }

        // The set meal's head line and its dishes as DishesWindow.placeOrderDishesList sends them.
        private static placeOrderClassList[] SetMealOrder(int sets, IEnumerable<MenuClass> parts)
        {
            var lines = new List<placeOrderClassList> { new placeOrderClassList { dishesNo = "SC0", count = sets, packageFlag = 1, packageitemid = "" } };
            lines.AddRange(parts.Select(p => new placeOrderClassList
            {
                dishesNo = p.dishesNo, count = p.count, packageFlag = p.packageFlag, packageZfFlag = p.packageZfFlag,
                packageitemid = p.packageitemid, rpdid = p.rpdid, rpjiajiaAmount = p.rpjiajiaAmount, orderPracticeReqs = p.orderPractices
            }));
            return lines.ToArray();
        }

        [Fact]
        public void SetMealOrderedWithItsChosenDishes()
        {
            const int sets = 2;
            OpenTable(api, "SC-A", 2);
            Assert.True(PublicClass.DishesMenu_Load("SC-A", "", 1, false, 1));
            int setMealId = setRequestsClass.dihsesListKd.Single(d => d.dishesno == "SC0").dishesid;

            // DishesPackDetailsWindow for 2 sets: packDetailLoad puts each fixed dish at its count a
            // set times the sets, the guest picks the beef for both sets (grdOrderAdd); queding_Click
            // then adds every row no picked dish covers at the read's count.
            var reply = new DishesQueryService().GetPackageDetail(new dishesPackRequestsClass { pdid = setMealId, tableno = "SC-A", sellflag = 1, dningtype = 1 }, false);
            var detail = reply.list;
            var picked = detail.Where(d => d.pdtype == 1 || d.dishesno == "SC2").Select(d =>
            {
                var menu = DishesMethodClass.DishesPackReturnsClassToMenuClass(d, "", "");
                menu.count = d.pdtype == 1 ? d.count * sets : sets;
                return menu;
            }).ToList();
            var confirmed = picked.Concat(detail.Where(d => !picked.Any(m => m.dishesNo == d.dishesno && m.dnId == d.dnid && m.rpdid == d.rpdid))
                .Select(d => DishesMethodClass.DishesPackReturnsClassToMenuClass(d, "", ""))).ToList();
            // DishesWindow.PackDishesAddDetail (typeflag 0): the lines whose count isn't 0.
            var sent = confirmed.Select(m => dishesApiClass.PackDishesClass(m, 0, "1001", "", m.remark, m.remarkTemp, m.toppingsList)).Where(m => m.count != 0).ToList();
            var ordered = Order("SC-A", SetMealOrder(sets, sent));
            var bill = Bill("SC-A");
            var head = bill.list.Single(i => i.packageflag == 1);

            Assert.Equal("0", reply.code);
            Assert.Equal(new[] { "SC1:2", "SC2:2" }, sent.Select(m => m.dishesNo + ":" + m.count).OrderBy(s => s));
            Assert.Equal("0", ordered.code);
            Assert.Equal("SC0", head.dishesno);
            Assert.Equal(new[] { "SC1:2", "SC2:2" }, bill.list.Where(i => i.packageitemid == head.billdetailedid).Select(i => i.dishesno + ":" + i.count).OrderBy(s => s));
            Assert.Equal(100, bill.consume);
        }

        [Fact]
        public void TableClearedAfterCheckout()
        {
            api.Server.SetClearAfterCheckout(true);
            try
            {
                OpenTable(api, "SC-B", 2);
                Order("SC-B", Line("SC3", 1));
                CheckOut("SC-B", "1001", 25, Cash(25, 0));
                int afterCheckout = State("SC-B").tablestatus;
                var reopened = tables.OpenTable(new OpenTableRequestsClass { epno = "1001", member = 2, tableno = "SC-B", tables = 1 }, false);

                // MainWindow.CleanTable's request.
                var cleaned = tables.GetCleanTable(new cleanTableClass { epno = "1001", tableno = "SC-B" }, false);
                var again = tables.GetCleanTable(new cleanTableClass { epno = "1001", tableno = "SC-B" }, false);

                Assert.Equal(4, afterCheckout);
                Assert.NotEqual("0", reopened.code);
                Assert.Equal("0", cleaned.code);
                Assert.Equal(0, State("SC-B").tablestatus);
                Assert.NotEqual("0", again.code);
            }
            finally
            {
                api.Server.SetClearAfterCheckout(false);
            }
        }

        [Fact]
        public void TypeZeroCombineTakesAFreeTable()
        {
            string billId = OpenTable(api, "SC-C", 2).billid;
            Order("SC-C", Line("SC2", 1));
            api.Server.AddTable("SC-D", "Table SC-D");

            // CombineTableOriginal.btn_ok_Click: type 0 ("1人，0空"), the free SC-D joins SC-C's bill.
            var combined = tables.MergeTable(new MergeTableClass { epno = "1001", tableno = "SC-C", isplot = 0, type = 0, mergetablenolist = new List<string> { "SC-D" }, gathermode = 0 }, false);
            var opened = tables.OpenTable(new OpenTableRequestsClass { epno = "1001", member = 1, tableno = "SC-D", tables = 1 }, false);

            Assert.Equal("0", combined.code);
            Assert.Equal(billId, Bill("SC-C").billid);
            Assert.Equal(2, Bill("SC-C").tables);
            Assert.Equal(30, Bill("SC-C").consume);
            Assert.Equal(1, State("SC-D").tablestatus);
            Assert.Equal(billId, State("SC-D").billid);
            Assert.NotEqual("0", opened.code);
        }
    }
}
