using System.Collections.Generic;
using System.Reflection;
using CheckTheAmountOfGive;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using Xunit;

namespace PelvaVia.Catering.Tests.CheckTheAmountOfGive
{
    /// <summary>
    /// The free-amount rule of the plug-in 011, registered as the POS registers it (source type,
    /// order). Its Execute("checkGive") shows a WPF reminder in the same method, which Mono can't
    /// compile, so the amount is read from the rule's own method, getGiveAmount.
    /// </summary>
    public class GiveAmountTests
    {
        public GiveAmountTests()
        {
            // Before the test method compiles: the plug-in's IPlugger members name a WPF type.
            WpfStandIn.Install();
        }

        private static double GiveAmount(CheckTheAmountOfGiveMain plugin, List<MenuClass> dishes)
        {
            MethodInfo rule = typeof(CheckTheAmountOfGiveMain).GetMethod("getGiveAmount", BindingFlags.Instance | BindingFlags.NonPublic);
            return (double)rule.Invoke(plugin, new object[] { dishes });
        }

        [Fact]
        public void CountsOnlyFreeDishesWithTheirToppingsAndPractices()
        {
            var dishes = new List<MenuClass>
            {
                // 2 x 12.50, a free topping (receivable 3.00, add price 9.00), a practice 1.50 each: 31.00 (37.00 by add price)
                new MenuClass { pricea = 12.5, count = 2, freeflag = 1,
                    toppingsList = new List<Toppings> { new Toppings { isfree = 1, tpreceivableamount = 3, addprice = 9 } },
                    orderPractices = new List<disheprice> { new disheprice { practiceamount = 1.5 } } },
                // weighed 0.5 at 40.00; practice type 0 once (2.00), others by weight (4.00 x 0.5): 24.00
                new MenuClass { pricea = 40, isNoWeighing = 1, czCount = 0.5, count = 1, freeflag = 1,
                    orderPractices = new List<disheprice> { new disheprice { practicetype = 0, practiceamount = 2 }, new disheprice { practicetype = 1, practiceamount = 4 } } },
                // a set meal: price plus its surcharge: 32.00
                new MenuClass { packageFlag = 1, pricea = 30, count = 1, rpjiajiaAmount = 2, freeflag = 1 },
                // a set-meal member: only its surcharge, over the absolute count: 10.00
                new MenuClass { packageZfFlag = 1, pricea = 50, rpjiajiaAmount = 5, count = -2, freeflag = 1 },
                // not free, and meal-marked: nothing
                new MenuClass { pricea = 99, count = 1, freeflag = 0 },
                new MenuClass { pricea = 99, count = 1, freeflag = 1, mealmarkflag = 1 },
            };
            var plugin = new CheckTheAmountOfGiveMain();

            plugin.Register(0, null);
            Assert.Equal(97, GiveAmount(plugin, dishes));
            // Source type 1 (fast food) counts a topping by its add price.
            plugin.Register(1, null);
            Assert.Equal(103, GiveAmount(plugin, dishes));
        }

        // A set meal given whole: the check clones each dish taken with it as free (setMenuClsClone)
        // and counts it; a dish with no toppings (toppingsList null, as the bill sends it) too.
        [Fact]
        public void SetMealDishWithoutToppingsIsCounted()
        {
            var plugin = new CheckTheAmountOfGiveMain();
            plugin.Register(0, null);
            MethodInfo clone = typeof(CheckTheAmountOfGiveMain).GetMethod("setMenuClsClone", BindingFlags.Instance | BindingFlags.NonPublic);
            var part = (MenuClass)clone.Invoke(plugin, new object[] { new OrderDishesListClasss(), new MenuClass { packageZfFlag = 1, rpjiajiaAmount = 5, count = 1 } });

            Assert.Equal(5, GiveAmount(plugin, new List<MenuClass> { part }));
        }
    }
}
