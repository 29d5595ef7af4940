using System.Collections.Generic;
using System.Linq;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.DishesModel;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Service.Dishes;
using PelvaVia.Catering.Service.Operate;
using PelvaVia.Catering.Service.Table;
using PelvaVia.Catering.UIs.PublicForms;
using Xunit;
using static PelvaVia.Catering.Tests.PosSteps;

namespace PelvaVia.Catering.Tests.Pos.Tables
{
    /// <summary>
    /// The floor and dish jobs of the POS's OpenTable/, dishes/ and sold-out windows, through the 039
    /// services and 018 PublicClass with the requests those windows build (isBlock false), against
    /// the API stand-in. Tables and dishes "FL…" are this file's.
    /// </summary>
    [Collection("Api")]
    public class FloorTests
    {
        private readonly ApiFixture api;
        /// <summary>
        /// xUnit builds a new instance for each test, so this static flag keeps the constructor
        /// from adding the same dishes to the shared server again.
        /// </summary>
        private static bool menuAdded;
        private readonly TableService tables = new TableService();
        private readonly DishesOperateService dishesOperate = new DishesOperateService();

        public FloorTests(ApiFixture api)
        {
            this.api = api;
            if (menuAdded) return;
            menuAdded = true;
            api.Server.AddDish("FL1", "Duck", 40, "Floor");
            api.Server.AddDish("FL2", "Bun", 3, "Floor");
            api.Server.AddDish("FL3", "Plum juice", 6, "Floor");
        }

        [Fact]
        public void OpenTableAndItsMenuLoads()
        {
            var opened = OpenTable(api, "FL-A", 2);

            // OpenTableWindow.cs:868: the dishes window opens only when the menu loads.
            Assert.True(PublicClass.DishesMenu_Load("FL-A", "", 1, false, 1));
            Assert.Equal(opened.billid, setRequestsClass.tableInfoList[0].billid);
            // DishesMenu_Load fills setRequestsClass's static lists, so the table's bill and the
            // menu prices can be read from there after the call.
            Assert.Contains(setRequestsClass.dihsesListKd, d => d.dishesno == "FL1" && d.dishesPrices.Single().price == 40);
        }

        [Fact]
        public void ReturnAndGiveADish()
        {
            OpenTable(api, "FL-B", 2);
            Order("FL-B", Line("FL2", 4));
            // The four buns sit on one bill line, and the return and gift below both name that
            // line.
            string line = Bill("FL-B").list.Single().billdetailedid;

            // DishesOperation: the return (backDishes) and the gift (freeDishes) of a bill line.
            var returned = dishesOperate.GetBackDishes(new backDishesRequestsClass
            {
                tableNo = "FL-B", isAll = 0, ptid = "0", backUser = "1001", grantUser = "1001",
                backDishesList = new List<backDishes> { new backDishes { billdetailedid = line, dishesNo = "FL2", count = 1, remark = "wrong dish" } }
            }, false);
            // Gives 2 of the 3 buns left after the return.
            var given = dishesOperate.GetFreeDishes(new GiveRemarkRequestsClass { billdetailedId = line, count = 2, freeFlag = 1, freeUser = "1001", grantUser = "1001", remark = "birthday" }, false);
            var tooMany = dishesOperate.GetFreeDishes(new GiveRemarkRequestsClass { billdetailedId = line, count = 5, freeFlag = 1, freeUser = "1001", grantUser = "1001" }, false);
            var bill = Bill("FL-B");

            Assert.Equal("0", returned.code);
            Assert.Equal("0", given.code);
            Assert.NotEqual("0", tooMany.code);
            // 4 buns, minus 1 returned, leaves 3; giving 2 splits them into a paid line of 1
            // (freeflag 0) and a free line of 2 (freeflag 1).
            Assert.Equal(new[] { "0:1", "1:2" }, bill.list.Select(i => i.freeflag + ":" + i.count));
            // Only the paid bun is charged: 1 × 3 = 3.
            Assert.Equal(3, bill.consume);
        }

        [Fact]
        public void TransferADishToAnotherTable()
        {
            OpenTable(api, "FL-C", 2);
            Order("FL-C", Line("FL1", 2));
            OpenTable(api, "FL-D", 1);
            string line = Bill("FL-C").list.Single().billdetailedid;

            // DishOutTable.btn_ok_Click: lock the target, then move one duck in dish.handle.
            var locked = tables.SetUseTable(new BillTableUsingRequestsClass { tableno = "FL-D", group = "", useepno = "1001", computername = "", useflag = 1 }, false);
            // Moves one of the two ducks with isPlot 0. The target was locked first, as the window
            // does.
            var moved = dishesOperate.GetDishHandle(new dishhandleClass
            {
                transferDishesReq = new dishesOutRequestsClass
                {
                    isPlot = 0, sourceTableNo = "FL-C", targetTableNo = "FL-D", epNo = "1001",
                    transferdishes = new List<transferDishes> { new transferDishes { billdetailedid = line, count = 1, czcount = 0 } }
                }
            }, false);

            Assert.Equal("0", locked.code);
            Assert.Equal("0", moved.code);
            // Two ducks at 40, less the one moved, leaves 40 on the source bill.
            Assert.Equal(40, Bill("FL-C").consume);
            Assert.Equal("FL1:1", Bill("FL-D").list.Select(i => i.dishesno + ":" + i.count).Single());
        }

        [Fact]
        public void CancelAndCopyATable()
        {
            OpenTable(api, "FL-E", 3);
            Order("FL-E", Line("FL1", 1));
            OpenTable(api, "FL-F", 2);
            OpenTable(api, "FL-G", 1);
            Order("FL-G", Line("FL2", 2));
            api.Server.AddTable("FL-H", "Table FL-H");

            // CancelTable.btn_ok_Click and CopyTableTarget.CopyTable.
            var cancelled = tables.CancelTable(new RemoveTableClass { epno = "1001", tableno = "FL-F" }, false);
            // FL-E already has a duck ordered, so this cancel is expected to fail.
            var withDishes = tables.CancelTable(new RemoveTableClass { epno = "1001", tableno = "FL-E" }, false);
            // Copies FL-E's dishes and guests onto FL-G, which is already open, and onto FL-H,
            // which is not.
            var copied = tables.CopyTable(new CopyTableRequest { epno = "1001", grantepno = "1001", tableno = "FL-E", changetableno = new List<string> { "FL-G", "FL-H" }, isprint = 0 }, false);

            Assert.Equal("0", cancelled.code);
            Assert.Equal(0, State("FL-F").tablestatus);
            Assert.NotEqual("0", withDishes.code);
            Assert.Equal("0", copied.code);
            // FL-G's own 2 buns at 3 (6) plus the copied duck (40) give 46.
            Assert.Equal(46, Bill("FL-G").consume);
            // FL-H is opened by the copy with FL-E's 3 guests.
            Assert.Equal(3, Bill("FL-H").member);
            Assert.Equal(40, Bill("FL-H").consume);
        }

        [Fact]
        public void BookATableAndOpenIt()
        {
            api.Server.AddTable("FL-J", "Table FL-J");
            api.Server.AddTable("FL-K", "Table FL-K");
            api.Server.AddBooking("YD-FL1", "FL-J", "Wang", "13800000000", 4, "2026-01-01 18:00");
            api.Server.AddBooking("YD-FL2", "FL-K", "Zhao", "13900000000", 2, "2026-01-01 19:00");

            // The state is read before any opening, so it still shows the booking's status, order
            // number, name and guest count.
            var booked = State("FL-J");
            // An unknown booking number is refused and leaves the table booked for the real
            // opening below.
            var unknown = OpenTable(api, "FL-J", 4, resvOrder: "YD-NONE");
            var confirmed = tables.ConfirmYidingTables("FL-J", false);
            // Opens the table with the booking's own guest count and order number, after the
            // booking is confirmed.
            var opened = OpenTable(api, "FL-J", booked.yudingmembers, resvOrder: booked.resv_order);
            // BookingsWindow.btn_ok_Click: cancel (status 4) the other booking.
            var cancelled = dishesOperate.GetCancleOrders(new cancleOrderClass { resv_order = "YD-FL2", status = 4, tableno = "FL-K", epno = "1001" }, false);

            Assert.Equal(new object[] { 3, "YD-FL1", "Wang", 4 }, new object[] { booked.tablestatus, booked.resv_order, booked.yudingname, booked.yudingmembers });
            Assert.NotEqual("0", unknown.code);
            Assert.Equal("0", confirmed.code);
            Assert.Equal("0", opened.code);
            // After opening, the table moves from status 3 to 1.
            Assert.Equal(1, State("FL-J").tablestatus);
            Assert.Equal("0", cancelled.code);
            // Cancelling FL-K's booking returns that table to status 0.
            Assert.Equal(0, State("FL-K").tablestatus);
        }

        [Fact]
        public void SoldOutSetAndListed()
        {
            OpenTable(api, "FL-L", 2);
            // The sale-off call takes a dish id, not a dish number, so the id is taken from this
            // table's order menu.
            int juice = new DishesQueryService().GetOrderDishes(new DishesMenuRequestsClass { tableno = "FL-L" }, false).dishesList.Single(d => d.dishesno == "FL3").dishesid;

            // GuQingsWindow.ApiSetSaleOff (guqingflag 1: this meal), its lists and print.
            var set = new OperateService().GetSetSellOfService(new SaleOffRequests { epno = "1001", dishesid = juice, guqingflag = 1, dnids = new List<int> { 1 }, guqingtype = 1, value = "", value2 = "" }, false);
            var menu = new DishesQueryService().GetSaleOffDishes<ApiModel<SaleOffDishesByDishesDetail>>(new SaleOffInfoReq { guqingtype = 1 }, false);
            var thisMeal = new DishesQueryService().GetSaleOffDishesByOrpractice(new SaleOffInfoReq { type = 1 }, false);
            var printed = new PelvaVia.Catering.Service.Print.PrintService().GetSellOffPrint(new SellOffRequest { rcid = 0, epno = "1001", computerip = "" }, false);
            var ordered = Order("FL-L", Line("FL3", 1));

            Assert.Equal("0", set.code);
            // The test expects -2 here for the juice in the menu's sale-off list.
            Assert.Equal(-2, menu.list[0].newlist.Single(d => d.dishesid == juice).guqingstaus);
            Assert.Contains(thisMeal.list, d => d.dishesno == "FL3");
            Assert.Equal("0", printed.code);
            // Ordering the juice while it is sold out is expected to fail.
            Assert.NotEqual("0", ordered.code);

            // Lifting it (guqingflag 0) puts it back on sale.
            new OperateService().GetSetSellOfService(new SaleOffRequests { epno = "1001", dishesid = juice, guqingflag = 0, dnids = new List<int> { 1 }, guqingtype = 1 }, false);
            // The same order line that was refused above now goes through.
            Assert.Equal("0", Order("FL-L", Line("FL3", 1)).code);
        }
    }
}
