/*
 * Checks that ToppingBLL.setListToppings expands a portion's picked toppings for more portions,
 * counting a topping picked twice on its own each time.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace PelvaVia.Catering.Tests.Commons
{
    public class ToppingBLLTests
    {
        private static Toppings Topping(int tpid, string tpno)
        {
            return new Toppings { tpid = tpid, tpno = tpno, tpname = tpno, addprice = 2 };
        }

        [Fact]
        public void setListToppings_AToppingChosenTwiceApartIsExpandedOnce()
        {
            // Cheese, bacon, then cheese again, on one portion, as the cashier clicks them.
            var toppings = new List<Toppings> { Topping(1, "cheese"), Topping(2, "bacon"), Topping(1, "cheese") };

            // Cheese, picked twice, is expected 2 × 2 = 4 times and bacon 1 × 2 = 2 times.
            List<Toppings> two = ToppingBLL.setListToppings(toppings, 1, 2);

            Assert.Equal(4, two.Count(t => t.tpid == 1));
            Assert.Equal(2, two.Count(t => t.tpid == 2));
        }
    }
}
