/*
 * Re-prices fast-food bills through previews after a dish is given free, a dish is returned, or a
 * repurchase offer is added. Each test makes its own bill id from a new Guid and previews through
 * FastFoodOrder and FastFoodPreview. The free and return requests carry a fresh preview request
 * that Again builds from the previous preview's lines, so the server changes the lines it has
 * already numbered. The dishes and the repurchase rule are registered once on the shared server,
 * guarded by a static flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Service.Dishes;
using PelvaVia.Catering.Service.FastFood;
using PelvaVia.Catering.UIs.WpfPos;
using Xunit;
using static PelvaVia.Catering.Tests.PosSteps;

namespace PelvaVia.Catering.Tests.Pos.Settle
{
    /// <summary>
    /// The fast-food settle window (SettleAccountsKCMain) giving a dish free and taking a
    /// dish back (setfastFoodFreeOrBackOrOrderClassVoid's request through 039's FastFoodService),
    /// and previewing an order with a repurchased line, found by the POS's BuyAgainBLL from the
    /// repurchase rules the menu call lists (KCFunctionApiClass's preview, isBlock false).
    /// </summary>
    [Collection("Api")]
    public class FastFoodTests
    {
        private readonly ApiFixture api;
        /// <summary>
        /// Static because xUnit builds a new instance for each test; tests in one collection run
        /// one after another, so only one constructor at a time reaches this check.
        /// </summary>
        private static bool menuAdded;

        public FastFoodTests(ApiFixture api)
        {
            this.api = api;
            if (menuAdded) return;
            menuAdded = true;
            api.Server.AddDish("FF1", "Burger", 20, "Fast food");
            api.Server.AddDish("FF2", "Cola", 8, "Fast food");
            // Rule 3201 ties FF2 to 2 of FF1 with 50, which the repurchase test shows as the cola
            // costing 4 of its 8.
            api.Server.AddBuyAgainRule(3201, "Cola at half price with two burgers", "FF1", 2, "FF2", 50);
        }

        // The window's lines after a preview: the server's detail ids, free flags and counts.
        private static checkOutPreviewClass Again(string billId, getMenuByTableModel bill)
        {
            // Each line is resent with alreadyorderdishes 1 and with its billdetailedid and
            // freeflag, so the next preview sees the lines as already ordered and keeps earlier
            // free flags; prices are not sent.
            return FastFoodOrder(billId, bill.list.Select(l => new MenuClass { dishesNo = l.dishesno, count = l.count, billdetailedid = l.billdetailedid, freeflag = l.freeflag, alreadyorderdishes = 1 }).ToArray());
        }

        [Fact]
        public void DishGivenFreeThenReturned()
        {
            string billId = Guid.NewGuid().ToString().ToLower();
            var bill = FastFoodPreview(FastFoodOrder(billId, new MenuClass { dishesNo = "FF1", count = 2, price = 20 }, new MenuClass { dishesNo = "FF2", count = 2, price = 8 }));
            // 2 × 20 + 2 × 8 = 56.
            Assert.Equal(56, bill.consume);
            var burgers = bill.list.Single(l => l.dishesno == "FF1");
            var colas = bill.list.Single(l => l.dishesno == "FF2");

            // The give button on an ordered line (OperateType 1, isAll 1).
            var give = new FreeOrBackOrOrderClass
            {
                freeDishesReqList = new List<GiveRemarkRequestsClass>
                {
                    new GiveRemarkRequestsClass { billdetailedId = burgers.billdetailedid, count = 2, isAll = 1, freeFlag = 1, freeUser = "1001", grantUser = "1001", freetype = 0 }
                },
                checkOutPreviewReq = Again(billId, bill)
            };
            var given = new FastFoodService().GetFastFoodFreeOrBack(give, false);
            Assert.Equal("0", given.code);
            bill = given.list.Single();
            // Both burgers given free leave only the colas: 2 × 8 = 16.
            Assert.Equal(16, bill.consume);
            Assert.Equal(1, bill.list.Single(l => l.billdetailedid == burgers.billdetailedid).freeflag);

            // setFreeOrBackOrOrderClass: one cola returned.
            var back = new FreeOrBackOrOrderClass
            {
                backDishesReq = new backDishesRequestsClass { backUser = "1001", grantUser = "1001", isAll = 0, ptid = "0", remark = "", tableNo = "KC", backDishesList = new List<backDishes> { new backDishes { billdetailedid = colas.billdetailedid, dishesNo = "FF2", count = 1 } } },
                freeDishesReqList = new List<GiveRemarkRequestsClass>(),
                checkOutPreviewReq = Again(billId, bill)
            };
            var returned = new FastFoodService().GetFastFoodFreeOrBack(back, false);
            Assert.Equal("0", returned.code);
            bill = returned.list.Single();
            // Returning one of the two colas leaves 8, since the burgers stay free through the
            // freeflag 1 that Again carried over.
            Assert.Equal(8, bill.consume);
            Assert.Equal(1, bill.list.Single(l => l.billdetailedid == colas.billdetailedid).count);
        }

        [Fact]
        public void RepurchasedLinePreviewedAtItsDiscount()
        {
            // The dishes window's menu call (PublicClass) and BuyAgainBLL's rules from it.
            var menu = new DishesQueryService().GetOrderDishes(new DishesMenuRequestsClass { tableno = "KC" }, false);
            // The menu call's rules and dishes are loaded into BuyAgainBLL before the burger line
            // is checked against them.
            BuyAgainBLL.RefrshBuyAgain(menu.buyagainList, menu.dishesList);
            // dishesId comes from the menu so the line matches the rule's FF1, and a count of 2
            // meets the rule's count.
            var burgers = new MenuClass { dishesId = menu.dishesList.Single(d => d.dishesno == "FF1").dishesid, dishesNo = "FF1", dnId = 1, count = 2, price = 20 };
            var offer = BuyAgainBLL.getBuyAgainCount(BuyAgainBLL.isBuy(burgers), new List<MenuClass> { burgers });
            // Two burgers allow one repurchased cola, and the offered dish comes back flagged with
            // buyagainflag 2.
            Assert.Equal(1, offer.maxCount);
            var cola = offer.selectDishes.Single().dishe;
            cola.count = 1;
            Assert.Equal(2, cola.buyagainflag);

            var bill = FastFoodPreview(FastFoodOrder(Guid.NewGuid().ToString().ToLower(), burgers, cola));

            // 2 × 20 + 1 × 4 = 44: the cola is priced at 50 of its 8.
            Assert.Equal(44, bill.consume);
            Assert.Equal(4, bill.list.Single(l => l.dishesno == "FF2").price);
            // A second cola at half price is more than two burgers give.
            var two = (MenuClass)cola.Clone();
            two.count = 2;
            string msg, code;
            List<getMenuByTableModel> list;
            List<getGqlist> soldOut;
            Assert.False(KCFunctionApiClass.ApicheckOutPreview(FastFoodOrder(Guid.NewGuid().ToString().ToLower(), burgers, two), out msg, out code, out list, out soldOut, false));
        }
    }
}
