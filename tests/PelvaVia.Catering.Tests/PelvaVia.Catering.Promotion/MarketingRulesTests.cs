using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Promotion;
using Xunit;

namespace PelvaVia.Catering.Tests.Promotion
{
    /// <summary>
    /// The promotion plug-in as the POS drives it: BasicsStaticInformationClass fetches the rules
    /// (Execute "getMarketingbaseinfo") from the API stand-in, and SettleAccountsKCMain hands it the
    /// fast-food request to discount (Register 1, Execute "GetKuaiCanPromotion").
    /// </summary>
    [Collection("Api")]
    public class MarketingRulesTests
    {
        // 60% to pay on a bill holding two MK1.
        private const string Campaign = "{\"pid\":71,\"rule_name\":\"two MK1\",\"role_rank\":0,\"sort\":1,\"source\":0,\"start_time\":\"2000-01-01 00:00:00\",\"end_time\":\"2099-12-31 23:59:59\"," +
            "\"trigger\":\"fix_dish\",\"trigger_mode\":1,\"trigger_data\":[{\"data\":[\"MK1\"],\"conditions\":{\"type\":\"by_qty\",\"value\":\"2\"}}]," +
            "\"type\":\"percentage_off\",\"type_data\":{\"type\":\"by_qty\",\"ruleData\":[{\"price\":\"60\"}]}}";

        private static bool added;

        public MarketingRulesTests(ApiFixture api)
        {
            AddCampaign(api);
        }

        internal static void AddCampaign(ApiFixture api)
        {
            if (added) return;
            added = true;
            api.Server.AddPromotion(Campaign);
        }

        /// <summary>The fast-food request as SettleAccountsKCMain.SetcheckOutPreviewCls builds it, with count MK1 at 25.00 and one MK2 at 10.00.</summary>
        internal static checkOutPreviewClass Order(double count)
        {
            var order = PosSteps.FastFoodOrder(null,
                new MenuClass { dishesNo = "MK1", dishesname = "MK1", count = count, price = 25, pricea = 25 },
                new MenuClass { dishesNo = "MK2", dishesname = "MK2", count = 1, price = 10, pricea = 10 });
            order.dsid = order.checkoutreq.dsid = -1;
            return order;
        }

        internal static checkOutPreviewClass Discounted(checkOutPreviewClass order)
        {
            var plugin = new PromotionMain();
            plugin.Register(new object[] { 1, order, null, new List<string>() });
            plugin.Execute("GetKuaiCanPromotion");
            return order;
        }

        [Fact]
        public void RulesFetchedThenAppliedToABillThatMeetsThem()
        {
            ModelsClass.promotionArray = "";
            new PromotionMain().Execute("getMarketingbaseinfo");
            Assert.Contains("two MK1", ModelsClass.promotionArray);

            var met = Discounted(Order(2));
            var summary = JObject.Parse((string)met.discountInfos)["summary"];
            Assert.Equal(5, met.dstype);
            Assert.Equal(60, (double)summary["total_price"]);
            Assert.Equal(20, (double)summary["promo_discount"]);

            var notMet = Discounted(Order(1));
            Assert.Equal("", notMet.discountInfos);
        }
    }
}
