/*
 * Exercises two order-building steps: BuyAgainBLL.addBuyAgainTap, which adds a buy-again program's
 * dishes and the chosen gift to an order passed by ref, and
 * DishesMethodClass.DishesClassToMenuClass, which turns a catalogue dish into an order row. Both
 * depend on static state (setRequestsClass.buyagainList and the getFormReturnsCls unit fields), so
 * each test sets that state before calling.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.BuyAgainModel;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using System.Collections.Generic;
using Xunit;

namespace PelvaVia.Catering.Tests.Commons
{
    public class BuyAgainBLLTests
    {
        /// <summary>
        /// Order row on unit id 1 with an empty topping list; count is how many the cashier picked.
        /// </summary>
        private static MenuClass Dish(int id, string no, double price, double count)
        {
            return new MenuClass { dishesId = id, dishesNo = no, dnId = 1, price = price, count = count, toppingsList = new List<Toppings>() };
        }

        [Fact]
        public void addBuyAgainTap_TheChosenGiftKeepsItsOwnDiscount()
        {
            // Buy one steak, get either a free soup (discount 0) or a half-price cake (discount 50).
            const int programid = 4201;
            // buyagainList is static and lives for the whole run, so any entry left for this
            // program id is removed before one is added, keeping a single match.
            setRequestsClass.buyagainList.RemoveAll(b => b.programid == programid);
            setRequestsClass.buyagainList.Add(new BuyAgainClass { programid = programid, favourabletype = 0 });
            var program = new BuyAgainBean
            {
                Count = 1,
                Programid = programid,
                BuyAgainName = "Steak deal",
                buyAgainOriginal = new List<BuyAgainOriginalBean> { new BuyAgainOriginalBean("S1", 1, 1) },
                BuyAgainGive = new List<BuyAgainGiveBean> { new BuyAgainGiveBean(0, 2, "G1", 1), new BuyAgainGiveBean(50, 3, "G2", 1) },
            };
            MenuClass soup = Dish(2, "G1", 12, 0);
            // Only the cake has a count of 1, so it is the gift chosen; the soup is offered but
            // not taken.
            MenuClass cake = Dish(3, "G2", 20, 1);
            cake.buyagaindiscount = 50;
            var shown = new BuyAgainShow
            {
                maxCount = 1,
                selectDishes = new List<BuyAgainDishes> { new BuyAgainDishes(soup, 0, program), new BuyAgainDishes(cake, 50, program) },
            };
            var order = new List<MenuClass> { Dish(1, "S1", 98, 1) };
            string newPackagedetailed = "";
            List<MenuClass> changed;

            // The order list is passed by ref and is expected to gain the gift row read below.
            BuyAgainBLL.addBuyAgainTap(ref order, "", ref newPackagedetailed, program, shown, out changed);

            MenuClass gift = order.Find(m => m.dishesNo == "G2");
            // The gift is expected to be flagged 2 and to keep its own 50 discount rather than the
            // soup's 0.
            Assert.Equal(2, gift.buyagainflag);
            Assert.Equal(50.0, gift.buyagaindiscount);
        }

        [Fact]
        public void DishesClassToMenuClass_TakeawayCommissionIsTheChosenUnits()
        {
            // A coffee sold as a cup (commission 1) or a jug (commission 3); the unit dialog picks the jug.
            var coffee = new DishesClass
            {
                dishesId = 7, dishesNo = "C7", dishesName = "Coffee", dishesDps = new List<disheprice>(),
                dishesdns = new List<MenuDishesPrice>
                {
                    new MenuDishesPrice { dnid = 1, dnname = "cup", price = 5, takeawaycommission = 1 },
                    new MenuDishesPrice { dnid = 2, dnname = "jug", price = 15, takeawaycommission = 3 },
                },
            };
            // These static fields hold the unit dialog's answer and are set before the conversion,
            // which is expected to take the second unit from them.
            getFormReturnsCls.raddnTabIndex = 2;
            getFormReturnsCls.raddnname = "jug";

            MenuClass row = DishesMethodClass.DishesClassToMenuClass(coffee, "", 0, 100, "", false, false, new List<disheprice>(), new List<Toppings>());

            Assert.Equal(2, row.dnId);
            // The jug's takeawaycommission of 3, not the cup's 1, is expected as takeawayPrice.
            Assert.Equal(3.0, row.takeawayPrice);
        }
    }
}
