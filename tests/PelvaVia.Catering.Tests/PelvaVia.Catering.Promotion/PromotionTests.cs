/*
 * Feeds promotion campaigns, written as JSON text, straight to Calculator with a small order and
 * checks the discounts it reports. Campaign builds one fix_dish rule triggered by two D1; tests
 * vary its rule type, trigger groups, time limits, role rank and member limit through string
 * replacement or the extra JSON placed after type_data. Rule prices are read in cents ("300" takes
 * 3.00 off a unit), and dish numbers carry a "_0" unit suffix. Each Calc call builds a fresh
 * Calculator, so no state passes between cases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelvaVia.Catering.Promotion;
using PelvaVia.Catering.Promotion.bean;
using Xunit;

namespace PelvaVia.Catering.Tests.Promotion
{
    // The POS's entry, PromotionMain (an IPlugger, whose interface names WPF's ContentControl), does
    // not load under Mono, so these go through the Calculator it calls, fed as it feeds it.
    public class PromotionTests
    {
        // One fix_dish campaign, triggered by 2 × D1; the order holds D1 at 25.00 and E1 at 10.00.
        static string Campaign(string type, string typeData, string extra = "", int roleRank = 0) =>
            "[{\"pid\":7,\"rule_name\":\"r\",\"role_rank\":" + roleRank + ",\"sort\":1,\"source\":0,\"start_time\":\"2000-01-01 00:00:00\",\"end_time\":\"2099-12-31 23:59:59\"," +
            "\"trigger\":\"fix_dish\",\"trigger_mode\":1,\"trigger_data\":[{\"data\":[\"D1\"],\"conditions\":{\"type\":\"by_qty\",\"value\":\"2\"}}]," +
            "\"type\":\"" + type + "\",\"type_data\":" + typeData + extra + "}]";

        /// <summary>
        /// Pays 60% of the matched units: two D1 at 25.00 cost 30.00 instead of 50.00, a 20.00
        /// discount.
        /// </summary>
        const string PayPercent60 = "{\"type\":\"by_qty\",\"ruleData\":[{\"price\":\"60\"}]}";

        // As PromotionMain.GetKuaiCanPromotion (026's quick-service checkout) calls the engine:
        // dishes keyed dishesno_dnid, channels 0 and 2, no separate manual data.
        static PromotionResult Calc(string campaigns, double d1Count, List<string> selected = null) =>
            Calc(campaigns, new List<DishesBean> {
                    new DishesBean { dishesno = "D1_0", dishesname = "d", orgprice = 25, count = d1Count },
                    new DishesBean { dishesno = "E1_0", dishesname = "e", orgprice = 10, count = 1 } }, selected);

        /// <summary>
        /// Channels 0 and 2, an empty OgnInfo and no manual rule data; a null selection becomes an
        /// empty list.
        /// </summary>
        static PromotionResult Calc(string campaigns, List<DishesBean> dishes, List<string> selected = null) =>
            new Calculator(new CalculatorParam
            {
                promotionInfo = campaigns, sourceList = new List<int> { 0, 2 }, ognInfo = new OgnInfo(), manualPromotionInfo = "",
                selectedPromotionIds = selected ?? new List<string>(), dishesList = dishes
            }).calc();

        /// <summary>
        /// Traced on two D1 and one E1, 60.00 in all: 3.00 off each D1 gives 6, 15.00 off the
        /// subtotal gives 15, a fixed 22.00 per D1 gives 2 × 3.00 = 6.
        /// </summary>
        [Theory]
        [InlineData("percentage_off", PayPercent60, 20)]
        [InlineData("discount_price", "{\"type\":\"by_qty\",\"ruleData\":[{\"price\":\"300\"}]}", 6)]
        [InlineData("discount_price", "{\"type\":\"by_subtotal\",\"ruleData\":[{\"price\":\"1500\"}]}", 15)]
        [InlineData("fixed_price", "{\"type\":\"by_qty\",\"ruleData\":[{\"price\":\"2200\"}]}", 6)]
        [InlineData("amount_discount", "{\"type\":\"fixed_price\",\"ruleData\":[{\"num\":\"2\",\"price\":\"2000\"}]}", 10)]
        public void Rule_DiscountsOrderThatMeetsIt_NotOneThatDoesNot(string type, string typeData, double expected)
        {
            // promo_price is the 60.00 bill less the discount.
            var met = Calc(Campaign(type, typeData), 2).summary;
            Assert.Equal(expected, met.promo_discount);
            Assert.Equal(60 - expected, met.promo_price);

            // One D1 falls short of the trigger's quantity of 2, so nothing is discounted.
            Assert.Equal(0, Calc(Campaign(type, typeData), 1).summary.promo_discount);
        }

        [Fact]
        public void Trigger_DoesNotTakeADishWhoseNumberOnlyBeginsWithTheTriggerDish()
        {
            // "D10_0" begins with "D1" but is another dish, and the test expects it not to trigger
            // the rule.
            var dishes = new List<DishesBean> { new DishesBean { dishesno = "D10_0", dishesname = "d10", orgprice = 25, count = 2 } };

            Assert.Equal(0, Calc(Campaign("percentage_off", PayPercent60), dishes).summary.promo_discount);
        }

        [Theory]
        [InlineData("discount_price", "1000")]
        [InlineData("fixed_price", "3500")]
        public void SubtotalRule_SpreadsItsTotalOverTheDishesToTheCent(string type, string price)
        {
            // 1 × D1 at 25.00 and 2 × E1 at 10.00 come to 35.00 after the rule: 11.67 a unit leaves a cent over.
            string campaign = Campaign(type, "{\"type\":\"by_subtotal\",\"ruleData\":[{\"price\":\"" + price + "\"}]}").Replace(
                "{\"data\":[\"D1\"],\"conditions\":{\"type\":\"by_qty\",\"value\":\"2\"}}",
                "{\"data\":[\"D1\"],\"conditions\":{\"type\":\"by_qty\",\"value\":\"1\"}},{\"data\":[\"E1\"],\"conditions\":{\"type\":\"by_qty\",\"value\":\"2\"}}");
            // 1 × 25.00 + 2 × 10.00 = 45.00; both rules bring it to 35.00, a 10.00 discount.
            var dishes = new List<DishesBean> {
                new DishesBean { dishesno = "D1_0", dishesname = "d", orgprice = 25, count = 1 },
                new DishesBean { dishesno = "E1_0", dishesname = "e", orgprice = 10, count = 2 } };

            Assert.Equal(10, Calc(campaign, dishes).summary.promo_discount);
            // Calculator writes new unit prices back into these DishesBean objects; an even 35.00
            // / 3 = 11.67 would sum to 35.01, so one unit must take the odd cent for the total to
            // be exactly 35.
            Assert.Equal(35, Math.Round(dishes.Sum(d => d.orgprice * d.count), 2));
        }

        [Theory]
        [InlineData("percentage_off", PayPercent60, 20)]
        [InlineData("discount_price", "{\"type\":\"by_qty\",\"ruleData\":[{\"price\":\"300\"}]}", 6)]
        [InlineData("fixed_price", "{\"type\":\"by_qty\",\"ruleData\":[{\"price\":\"2200\"}]}", 6)]
        public void PerUnitRule_MatchedByThreeGroups_DiscountsEachUnitOnce(string type, string typeData, double expected)
        {
            // Three groups of one D1 each; the order holds two D1.
            string one = "{\"data\":[\"D1\"],\"conditions\":{\"type\":\"by_qty\",\"value\":\"1\"}}";
            // Turns the single two-D1 group into three one-D1 groups; with only two D1 ordered,
            // the discount must equal the single-group case, each unit counted once.
            string campaign = Campaign(type, typeData).Replace(one.Replace("\"1\"}}", "\"2\"}}"), one + "," + one + "," + one);

            Assert.Equal(expected, Calc(campaign, 2).summary.promo_discount);
        }

        [Fact]
        public void FixedPricePerUnit_TakesNoMoreOfADishThanItHasLeft_WhileAnotherDishHasUnitsLeft()
        {
            // Three groups of one D1 and one of E1; the order holds two D1, so the third D1 group finds none left.
            string one = "{\"data\":[\"D1\"],\"conditions\":{\"type\":\"by_qty\",\"value\":\"1\"}}";
            // Adds an E1 group after three D1 groups; the expected 6 = 2 × (25.00 − 22.00), so the
            // third D1 group takes nothing.
            string campaign = Campaign("fixed_price", "{\"type\":\"by_qty\",\"ruleData\":[{\"price\":\"2200\"}]}")
                .Replace(one.Replace("\"1\"}}", "\"2\"}}"), one + "," + one + "," + one + "," + one.Replace("D1", "E1"));

            Assert.Equal(6, Calc(campaign, 2).summary.promo_discount);
        }

        [Fact]
        public void IncreaseBuy_OffersAddOnOnlyWhenTriggered()
        {
            // An add-on offer: at most one E1 may be added once D1 triggers the rule.
            string campaign = Campaign("increase_buy", "{\"type\":\"any\",\"ruleData\":[{\"key\":\"A\",\"name\":[\"e\"],\"dishes\":[\"E1\"],\"max_num\":\"1\",\"price\":100}]}");

            // The offer is listed as promo_type 2 with one add-on allowed and brings no discount
            // by itself.
            RuleExecutorResult met = Calc(campaign, 2).promotions.Single();
            Assert.Equal(2, met.promo_type);
            Assert.Equal(1, met.plus_num);
            Assert.Equal("E1", met.plus.Single().dishes.Single());
            Assert.Equal(0, met.promoDiscountPrice);

            // Below the trigger, the promotion is still listed, with takenNum 0.
            Assert.Equal(0, Calc(campaign, 1).promotions.Single().takenNum);
        }

        [Theory]
        [InlineData("date")]
        [InlineData("hours")]
        [InlineData("weekday")]
        public void TimeLimitedRule_OutsideItsTime_GivesNoDiscount(string limit)
        {
            DateTime now = DateTime.Now;
            // Each limit excludes now: an hour window starting an hour ahead, or only tomorrow's
            // weekday number as DayOfWeek gives it.
            string campaign = Campaign("percentage_off", PayPercent60,
                limit == "hours" ? ",\"time_limit\":{\"timeLimit\":\"hour\",\"timeLimitList\":[{\"start\":\"" + now.AddHours(1).ToString("HH:mm:ss") + "\",\"end\":\"" + now.AddHours(2).ToString("HH:mm:ss") + "\"}]}"
                : limit == "weekday" ? ",\"days_of_week\":[" + (int)now.AddDays(1).DayOfWeek + "]" : "");
            if (limit == "date")
                campaign = campaign.Replace("2099-12-31", now.AddDays(-1).ToString("yyyy-MM-dd"));

            Assert.Equal(0, Calc(campaign, 2).summary.promo_discount);
        }

        [Fact]
        public void ManualRule_AppliesOnlyWhenSelected()
        {
            // role_rank 1 makes the rule manual.
            string campaign = Campaign("percentage_off", PayPercent60, roleRank: 1);

            Assert.Equal(0, Calc(campaign, 2).summary.promo_discount);
            // Selecting pid "7" enables it; the same order without the selection gets nothing.
            Assert.Equal(20, Calc(campaign, 2, new List<string> { "7" }).summary.promo_discount);
        }

        [Fact]
        public void HighGradeCouponRule_ListingOneTemplateTwice_StillApplies()
        {
            // The member limit lists template T1 twice while the member holds one T1 coupon; the
            // duplicate must not stop the rule.
            string campaign = Campaign("percentage_off", PayPercent60,
                ",\"member\":{\"memberLimit\":\"highGradeCoupon\",\"highGradeCouponList\":[{\"template_id\":\"T1\"},{\"template_id\":\"T1\"}]}");
            var member = new MemberBean { cno = "m1", coupons = new List<PelvaVia.Catering.Models.HighGradeCouponBean> {
                new PelvaVia.Catering.Models.HighGradeCouponBean { template_id = "T1", coupon_ids = new[] { "c1" } } } };

            // Built inline rather than through Calc, because memberInfo has to be passed.
            var result = new Calculator(new CalculatorParam
            {
                promotionInfo = campaign, sourceList = new List<int> { 0, 2 }, ognInfo = new OgnInfo(), manualPromotionInfo = "",
                selectedPromotionIds = new List<string>(), memberInfo = member,
                dishesList = new List<DishesBean> {
                    new DishesBean { dishesno = "D1_0", dishesname = "d", orgprice = 25, count = 2 },
                    new DishesBean { dishesno = "E1_0", dishesname = "e", orgprice = 10, count = 1 } }
            }).calc();

            Assert.Equal(20, result.summary.promo_discount);
        }
    }
}
