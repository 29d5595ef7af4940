/*
 * Runs DishesQueryService.GetPromotion on a one-dish bill that already names promotion 71 and
 * carries a 5.00 discount on the whole bill. It then checks that the rewritten discountInfos still
 * lists that promotion and keeps the discount amount. The constructor puts the promotion plug-in
 * at the front of Public.Pluggers. Dispose takes it out and writes back the two static settings
 * captured in fields, so later tests see them as before.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Promotion;
using PelvaVia.Catering.Service.Dishes;
using Xunit;

namespace PelvaVia.Catering.Tests.Service
{
    /// <summary>
    /// DishesQueryService.GetPromotion on the fast-food till, with the promotion plug-in loaded as
    /// the POS loads it and its rules already fetched.
    /// </summary>
    public class PromotionSelectionTests : IDisposable
    {
        // A rule the bill below does not meet (it holds one MK2).
        private const string Rules = "[{\"pid\":71,\"rule_name\":\"two MK1\",\"role_rank\":0,\"sort\":1,\"source\":0,\"start_time\":\"2000-01-01 00:00:00\",\"end_time\":\"2099-12-31 23:59:59\"," +
            "\"trigger\":\"fix_dish\",\"trigger_mode\":1,\"trigger_data\":[{\"data\":[\"MK1\"],\"conditions\":{\"type\":\"by_qty\",\"value\":\"2\"}}]," +
            "\"type\":\"percentage_off\",\"type_data\":{\"type\":\"by_qty\",\"ruleData\":[{\"price\":\"60\"}]}}]";

        /// <summary>
        /// Read when the test instance is built, before the test overwrites Public.backgroundType,
        /// so Dispose can restore the earlier value.
        /// </summary>
        private readonly int backgroundType = Public.backgroundType;
        private readonly string promotionArray = ModelsClass.promotionArray;
        /// <summary>
        /// The constructor inserts this one tuple instance and Dispose removes it.
        /// </summary>
        private readonly Tuple<Type, string, string> plugger = new Tuple<Type, string, string>(typeof(PromotionMain), "PromotionControl", "Promotion");

        public PromotionSelectionTests()
        {
            // Before the test method compiles: the plug-in's IPlugger members name a WPF type.
            WpfStandIn.Install();
            // Index 0 places the promotion plug-in ahead of any plug-ins already registered.
            Public.Pluggers.Insert(0, plugger);
        }

        public void Dispose()
        {
            Public.Pluggers.Remove(plugger);
            Public.backgroundType = backgroundType;
            ModelsClass.promotionArray = promotionArray;
        }

        [Fact]
        public void BillWithAHalfPriceDiscountKeepsTheChosenPromotion()
        {
            Public.backgroundType = (int)Enums.backgroundType.快餐收银;
            // Rule 71 fires on two MK1, but the bill holds one MK2, so the rule's trigger is not
            // met.
            ModelsClass.promotionArray = Rules;
            // consume is 1 × 10.00. billDiscountlist holds the rule's pid 71, and discount_obj_pz
            // carries a 5.00 discount, half of 10.00.
            var bill = new getMenuByTableModel
            {
                consume = 10,
                list = new List<getMenuByTableMenuListItem> { new getMenuByTableMenuListItem { dishesno = "MK2", dishesname = "MK2", count = 1, pricea = 10 } },
                billDiscountlist = new List<int> { 71 },
                discountInfos = "{\"discount_obj_pz\":{\"discount_count\":1,\"discount_amount\":5}}"
            };

            new DishesQueryService().GetPromotion(0, bill);

            // GetPromotion leaves discountInfos as a JSON string. Parsing it shows pid "71" under
            // promotions[0] and discount_amount still 5.
            JObject details = JObject.Parse((string)bill.discountInfos);
            Assert.Equal("71", (string)details["promotions"][0]["pid"]);
            Assert.Equal(5, (double)details["discount_obj_pz"]["discount_amount"]);
        }
    }
}
