using System.Linq;
using RENMELIA;
using Xunit;

namespace PelvaVia.Catering.Tests.PosRegister
{
    /// <summary>
    /// The POS registration plug-in's (004) calls through its ApiClass against the API stand-in:
    /// the store search by merchant code and the registration with the chosen store (isBlock
    /// false: ServiceClass always blocks, and the blocking path shows a WPF wait window).
    /// </summary>
    [Collection("Api")]
    public class PosRegistrationTests
    {
        private readonly ApiFixture api;

        public PosRegistrationTests(ApiFixture api)
        {
            this.api = api;
        }

        [Fact]
        public void ShopSearchListsTheMerchantsStores()
        {
            api.Server.AddShop("R100", "m1", "b1", "s1", "North Store", "NS");
            api.Server.AddShop("R100", "m1", "b1", "s2", "South Store", "SS");
            var service = new ApiClass();

            var found = service.shopSearch(new shopSearchRequestsModel { merchant_code = "R100" }, false);
            var unknown = service.shopSearch(new shopSearchRequestsModel { merchant_code = "R999" }, false);

            Assert.Equal("0", found.code);
            Assert.True(found.list.success);
            Assert.Equal(new[] { "North Store", "South Store" }, found.list.data.Select(s => s.shop_full_name));
            Assert.Equal("m1", found.list.data[0].merchant_id);
            Assert.False(unknown.list.success);
        }

        [Fact]
        public void RegistrationSendsTheChosenStore()
        {
            api.Server.AddShop("R200", "m2", "b2", "s21", "East Store", "ES", "shop.local", 2);
            var service = new ApiClass();
            var store = service.shopSearch(new shopSearchRequestsModel { merchant_code = "R200" }, false).list.data.Single();

            // The fields as the window (Registration) maps them from the chosen store.
            var ok = service.registerOrgInfo(new registerOrgInfoRequestsModel { accessDomain = store.access_domain, pos_type = store.pos_type, merchantId = store.merchant_id, brandId = store.brand_id, ognId = store.id, merchantCode = store.merchant_code }, false);
            var wrong = service.registerOrgInfo(new registerOrgInfoRequestsModel { merchantId = "m2", brandId = "b2", ognId = "s21", merchantCode = "R100" }, false);

            Assert.Equal("0", ok.code);
            Assert.NotEqual("0", wrong.code);
            var sent = api.Server.Registrations.Single(r => (string)r["ognId"] == "s21");
            Assert.Equal("shop.local", (string)sent["accessDomain"]);
            Assert.Equal(2, (int)sent["pos_type"]);
        }
    }
}
